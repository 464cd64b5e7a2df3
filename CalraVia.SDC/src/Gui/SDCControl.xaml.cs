/*
 * Supplies a framed panel with minimize and close images along its top and forwards their mouse
 * clicks and resizes as internal events. The parameterless constructor builds the XAML content,
 * tags the layout grid and loads both images from resources. The SDCMode constructor runs it first
 * and then always hides minimize, and in Static mode also collapses both images. Clicks go from
 * the image handlers through CloseSdc or MinimizeSdc to the Closed and Minimized events, while
 * size changes of the control area fan out to three size events.
 */
namespace CalraVia.SDC.Gui {
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Ink;
    using System.Windows.Input;
    using System.Windows.Media.Animation;
    using CalraVia.SDC.Manager;
    using System.Windows.Media.Imaging;
    
    
    /// <summary>
    /// SDCControl
    /// </summary>
    public partial class SDCControl : UserControl
    {
        /// <summary>
        /// SDCControl Constructor
        /// </summary>
        public SDCControl()
        {
            InitializeComponent();
            InitTags();
            // Pack-style relative URIs of the form /Assembly;component/path read the images from
            // the resources compiled into the SDC assembly.
            minimize.Source = new BitmapImage(new Uri("/SDC;component/Resources/riduci.png", UriKind.Relative));
            close.Source = new BitmapImage(new Uri("/SDC;component/Resources/chiudi.png", UriKind.Relative));
        }


        public SDCControl(SDCMode mode) : this()
        {
            // Hidden keeps the minimize image's layout space; in Static mode HideButtonsRow then
            // switches it to Collapsed, which gives that space up along with close's.
            HideMinimizeButton();
            if (mode == SDCMode.Static)
            {
                HideButtonsRow();
            }
        }


        private void InitTags()
        {
            SDCLayoutPanel.Tag = @"grids/WPFGrid"; 

        }

        private void HideButtonsRow()
        {
            minimize.Visibility = System.Windows.Visibility.Collapsed;
            close.Visibility = System.Windows.Visibility.Collapsed;
        }


        /// <summary>
        /// CloseSdc
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">e</param>
        private void CloseSdc(object sender, MouseButtonEventArgs e)
        {
            // Closed receives the mouse event arguments typed as EventArgs, so subscribers that
            // need the button details must cast e back to MouseButtonEventArgs.
            if (Closed != null)
            {
                Closed(sender, e);
            }

        }

        /// <summary>
        /// MinimizeSdc
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">e</param>
        private void MinimizeSdc(object sender, MouseButtonEventArgs e)
        {
            if (Minimized != null)
            {
                Minimized(sender, e);
            }
        }

        /// <summary>
        /// HideMinimizeButton
        /// </summary>
        internal void HideMinimizeButton()
        {
            minimize.Visibility = System.Windows.Visibility.Hidden;
        }

        /// <summary>
        /// minimize_MouseLeftButtonDown
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">e</param>
        private void minimize_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            MinimizeSdc(sender, e);
        }

        /// <summary>
        /// close_MouseLeftButtonDown
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">e</param>
        private void close_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            CloseSdc(sender, e);
        }

        private void ControlArea_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            if(ControlAreaSizeChanged != null)
            {
                ControlAreaSizeChanged(sender, e);
            }
            // A resize that changes both dimensions raises all three events in the order area,
            // width, height; each gets SizeChangedEventArgs, castable for NewSize and
            // PreviousSize.
            if (ControlWidthChanged != null && e.WidthChanged)
            {
                ControlWidthChanged(sender, e);
            }
            if (ControlHeightChanged != null && e.HeightChanged)
            {
                ControlHeightChanged(sender, e);
            }
        }

        #region Events handlers
        #region Event Closed
        internal event EventHandler Closed;
        #endregion

        #region Event Minimized
        internal event EventHandler Minimized;
        #endregion

        #region Event ControlAreaSizeChanged
        internal event EventHandler ControlAreaSizeChanged;
        #endregion 

        #region Event ControlWidthChanged
        internal event EventHandler ControlWidthChanged;
        #endregion

        #region Event ControlHeightChanged
        internal event EventHandler ControlHeightChanged;
        #endregion
        #endregion
    }
}
