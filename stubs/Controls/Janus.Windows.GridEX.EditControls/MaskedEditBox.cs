// Stand-in for Janus GridEX edit controls (Janus.Windows.GridEX.EditControls): the edit box, built
// on a TextBox (its callers set no mask).
using System.Windows.Forms;

namespace Janus.Windows.GridEX.EditControls
{
    public class MaskedEditBox : TextBox
    {
        /// <summary>Whether the text keeps a mask's literals; there is no mask here.</summary>
        public bool IncludeLiterals { get; set; }

        public Office2007ColorScheme Office2007ColorScheme { get; set; }

        public VisualStyle VisualStyle { get; set; }
    }
}
