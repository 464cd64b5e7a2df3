// Stand-in for DevComponents DotNetBar (DevComponents.DotNetBar): the rich tooltip, built on a
// ToolTip that shows a header line above the body.
using System.ComponentModel;
using System.Linq;
using System.Drawing;
using System.Windows.Forms;

namespace DevComponents.DotNetBar
{
    public enum eTooltipColor
    {
        Yellow
    }

    public class SuperTooltipInfo
    {
        public SuperTooltipInfo(string headerText, string footerText, string bodyText, Image bodyImage, Image footerImage, eTooltipColor color)
        {
            HeaderText = headerText;
            FooterText = footerText;
            BodyText = bodyText;
            BodyImage = bodyImage;
            FooterImage = footerImage;
            Color = color;
        }

        public string HeaderText { get; private set; }

        public string FooterText { get; private set; }

        public string BodyText { get; private set; }

        public Image BodyImage { get; private set; }

        public Image FooterImage { get; private set; }

        public eTooltipColor Color { get; private set; }

        internal string Text
        {
            get { return string.Join("\n", new[] { HeaderText, BodyText, FooterText }.Where(t => !string.IsNullOrEmpty(t))); }
        }
    }

    /// <summary>
    /// Shows a control's tooltip when the mouse rests on it while Enabled, and at a given point on
    /// ShowTooltip for TooltipDuration seconds, whether Enabled or not.
    /// </summary>
    public class SuperTooltip : Component
    {
        private readonly ToolTip _tip = new ToolTip();
        private readonly ToolTip _shown = new ToolTip();
        private bool _enabled = true;
        private Control _control;
        private SuperTooltipInfo _info;

        public SuperTooltip()
        {
            TooltipDuration = 20;
        }

        public int TooltipDuration { get; set; }

        /// <summary>Whether the tip is moved to stay on screen; ToolTip always does.</summary>
        public bool CheckTooltipPosition { get; set; }

        public bool AntiAlias { get; set; }

        /// <summary>Whether ShowTooltip places the tip below the control instead of at the point.</summary>
        public bool PositionBelowControl { get; set; }

        public string LicenseKey { get; set; }

        public bool Enabled
        {
            get { return _enabled; }
            set { _enabled = value; Hover(); }
        }

        public void SetSuperTooltip(Control control, SuperTooltipInfo info)
        {
            if (_control != null && _control != control) _tip.SetToolTip(_control, null);
            _control = control;
            _info = info;
            Hover();
        }

        /// <summary>Shows the control's tooltip at a point of the screen.</summary>
        public void ShowTooltip(Control control, Point screenPoint)
        {
            if (_info == null || control != _control) return;
            Point at = PositionBelowControl ? new Point(0, control.Height) : control.PointToClient(screenPoint);
            _shown.Show(_info.Text, control, at, TooltipDuration * 1000);
        }

        private void Hover()
        {
            if (_control != null) _tip.SetToolTip(_control, _enabled && _info != null ? _info.Text : null);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _tip.Dispose();
                _shown.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
