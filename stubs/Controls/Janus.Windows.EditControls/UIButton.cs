// Stand-in for Janus edit controls (Janus.Windows.EditControls): the button, built on a Button.
using System.Drawing;
using System.Windows.Forms;
using Janus.Windows.UI;

namespace Janus.Windows.EditControls
{
    public enum ImageHorizontalAlignment
    {
        Near,
        Center
    }

    public class UIButton : Button
    {
        private static readonly ToolTip Tips = new ToolTip();
        private Image _image;
        private Size _imageSize;
        private ImageHorizontalAlignment _imageAlignment;
        private string _toolTipText;

        public UIButton()
        {
            ShowFocusRectangle = true;
            ImageAlign = ContentAlignment.MiddleLeft;
        }

        /// <summary>The image, drawn at ImageSize when that is set.</summary>
        public new Image Image
        {
            get { return _image; }
            set { _image = value; ShowImage(); }
        }

        public Size ImageSize
        {
            get { return _imageSize; }
            set { _imageSize = value; ShowImage(); }
        }

        public ImageHorizontalAlignment ImageHorizontalAlignment
        {
            get { return _imageAlignment; }
            set
            {
                _imageAlignment = value;
                ImageAlign = value == ImageHorizontalAlignment.Center ? ContentAlignment.MiddleCenter : ContentAlignment.MiddleLeft;
            }
        }

        public bool ShowFocusRectangle { get; set; }

        public string ToolTipText
        {
            get { return _toolTipText; }
            set { _toolTipText = value; Tips.SetToolTip(this, value); }
        }

        /// <summary>
        /// Office2007ColorScheme and VisualStyle are only stored here and change nothing on screen,
        /// whereas the Janus button draws itself in the style they name.
        /// </summary>
        public Office2007ColorScheme Office2007ColorScheme { get; set; }

        public VisualStyle VisualStyle { get; set; }

        protected override bool ShowFocusCues
        {
            get { return ShowFocusRectangle && base.ShowFocusCues; }
        }

        private void ShowImage()
        {
            base.Image = _image == null || _imageSize.IsEmpty ? _image : new Bitmap(_image, _imageSize);
        }
    }
}
