// Stand-in for DevComponents DotNetBar (DevComponents.DotNetBar): the Office 2007 styled form, a
// plain Form.
using System.Windows.Forms;

namespace DevComponents.DotNetBar
{
    public class Office2007Form : Form
    {
        /// <summary>Whether the caption would use glass; the stand-in draws the usual caption.</summary>
        public bool EnableGlass { get; set; }
    }
}
