// Stand-in for Janus edit controls (Janus.Windows.EditControls): the group box, built on a GroupBox.
using System.ComponentModel;
using System.Windows.Forms;
using Janus.Windows.UI;
using Janus.Windows.UI.Dock;

namespace Janus.Windows.EditControls
{
    public class UIGroupBox : GroupBox, ISupportInitialize
    {
        public Office2007ColorScheme Office2007ColorScheme { get; set; }

        public PanelVisualStyle VisualStyle { get; set; }

        public void BeginInit()
        {
            SuspendLayout();
        }

        public void EndInit()
        {
            ResumeLayout();
        }
    }
}
