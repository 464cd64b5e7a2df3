// Stand-in for Janus UI status bar (Janus.Windows.UI.StatusBar): a StatusStrip whose panels are
// found by key and show a text, an image or a progress bar.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Janus.Windows.UI.StatusBar
{
    public enum StatusBarPanelType
    {
        Text,
        ProgressBar
    }

    public class UIStatusBar : StatusStrip
    {
        public UIStatusBar()
        {
            Panels = new UIStatusBarPanelCollection(this);
        }

        public UIStatusBarPanelCollection Panels { get; private set; }
    }

    public class UIStatusBarPanelCollection
    {
        private readonly UIStatusBar _bar;

        internal UIStatusBarPanelCollection(UIStatusBar bar)
        {
            _bar = bar;
        }

        /// <summary>The panel with this key, or null.</summary>
        public UIStatusBarPanel this[string key]
        {
            get { return _bar.Items[key] as UIStatusBarPanel; }
        }

        public void Add(UIStatusBarPanel panel)
        {
            _bar.Items.Add(panel);
        }
    }

    public class UIStatusBarPanel : ToolStripStatusLabel
    {
        private int _value;
        private int _maxValue = 100;

        /// <summary>The key the panel is found by.</summary>
        public string Key
        {
            get { return Name; }
            set { Name = value; }
        }

        public StatusBarPanelType PanelType { get; set; }

        public int ProgressBarValue
        {
            get { return _value; }
            set { _value = value; Invalidate(); }
        }

        public int ProgressBarMaxValue
        {
            get { return _maxValue; }
            set { _maxValue = value; Invalidate(); }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            if (PanelType != StatusBarPanelType.ProgressBar)
            {
                base.OnPaint(e);
                return;
            }
            Rectangle bounds = new Rectangle(2, 3, Width - 5, Height - 7);
            e.Graphics.DrawRectangle(SystemPens.ControlDark, bounds);
            int filled = _maxValue <= 0 ? 0 : (int)((long)(bounds.Width - 1) * Math.Max(0, Math.Min(_value, _maxValue)) / _maxValue);
            e.Graphics.FillRectangle(SystemBrushes.Highlight, bounds.X + 1, bounds.Y + 1, filled, bounds.Height - 1);
        }
    }
}
