using System;
using System.Windows;
using System.Windows.Controls;

namespace CalraVia.GUI.CommonComponents.Buttons
{
    /// <summary>A square WPF button of the navigation bars; a click raises ButtonClicked.</summary>
    public class ButtonSquare : Button
    {
        public ButtonSquare()
        {
            Width = Height = 32;
            Margin = new Thickness(2);
        }

        public event EventHandler ButtonClicked;

        public bool Enabled
        {
            get { return IsEnabled; }
            set { IsEnabled = value; }
        }

        /// <summary>A hidden button leaves no gap in its bar.</summary>
        public bool Visible
        {
            get { return Visibility == Visibility.Visible; }
            set { Visibility = value ? Visibility.Visible : Visibility.Collapsed; }
        }

        protected override void OnClick()
        {
            base.OnClick();
            if (ButtonClicked != null) ButtonClicked(this, EventArgs.Empty);
        }
    }
}
