using System.Windows.Forms;

namespace CalraVia.GalviVex.Gui
{
    /// <summary>
    /// The component's control: it holds the dynamic grid and the property grid, filling it, of
    /// which the manager shows one at a time.
    /// </summary>
    internal class GalviVex : UserControl
    {
        internal GalviVex()
        {
            Dock = DockStyle.Fill;
        }

        internal void AddControl(Control control)
        {
            control.Dock = DockStyle.Fill;
            Controls.Add(control);
        }

        internal bool GetInvokeRequired()
        {
            return InvokeRequired;
        }
    }
}
