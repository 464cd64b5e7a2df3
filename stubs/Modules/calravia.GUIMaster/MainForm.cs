// Stand-in for the GUIMaster module (calravia.GUIMaster): the main window, with its menu, its panels and its status bar.
using System.Windows.Forms;

namespace calravia.GUIMaster
{
    /// <summary>
    /// The main window: the menu, the searcher and the selector on the left, the plant or the
    /// device configurator in the middle, the faults below, the state in the status bar.
    /// </summary>
    public class MainForm : Form
    {
        private readonly Panel _mainPanel = new Panel { Dock = DockStyle.Fill, Name = "mainPanel" };
        private readonly SplitContainer _left = new SplitContainer { Dock = DockStyle.Left, Width = 240, Orientation = Orientation.Horizontal, Name = "leftPanel" };
        private readonly Panel _bottom = new Panel { Dock = DockStyle.Bottom, Height = 150, Name = "validityPanel" };

        internal MainForm()
        {
            Tag = "standardForm/mainOffice2007Form";
            Height = 760;
            StartPosition = FormStartPosition.CenterScreen;
            MenuBar = new MenuStrip { Name = "menu" };
            Status = new StatusStrip { Name = "status" };
            FileLabel = new ToolStripStatusLabel { Name = "fileName", Spring = true, TextAlign = System.Drawing.ContentAlignment.MiddleLeft };
            DeviceLabel = new ToolStripStatusLabel { Name = "device" };
            ValidityLabel = new ToolStripStatusLabel { Name = "validity" };
            Status.Items.AddRange(new ToolStripItem[] { FileLabel, DeviceLabel, ValidityLabel });
            Controls.Add(_mainPanel);
            Controls.Add(_bottom);
            Controls.Add(_left);
            Controls.Add(MenuBar);
            Controls.Add(Status);
            MainMenuStrip = MenuBar;
            _left.Visible = false;
        }

        internal MenuStrip MenuBar { get; private set; }
        internal StatusStrip Status { get; private set; }
        internal ToolStripStatusLabel FileLabel { get; private set; }
        internal ToolStripStatusLabel DeviceLabel { get; private set; }
        internal ToolStripStatusLabel ValidityLabel { get; private set; }

        /// <summary>Shows the control (the plant manager's view, or the device configurator) in the middle.</summary>
        public void AddWpfControlToMainPanel(object control)
        {
            Show(_mainPanel, (Control)control);
        }

        public void AddSearcher(Control searcher)
        {
            Show(_left.Panel1, searcher);
            _left.Visible = true;
        }

        public void AddSelector(Control selector)
        {
            Show(_left.Panel2, selector);
            _left.Visible = true;
        }

        public void RemoveSearcher()
        {
            _left.Panel1.Controls.Clear();
            _left.Visible = _left.Panel2.Controls.Count > 0;
        }

        public void RemoveSelector()
        {
            _left.Panel2.Controls.Clear();
            _left.Visible = _left.Panel1.Controls.Count > 0;
        }

        internal void ShowValidity(Control validity)
        {
            Show(_bottom, validity);
        }

        private static void Show(Control panel, Control control)
        {
            panel.Controls.Clear();
            if (control != null)
            {
                control.Dock = DockStyle.Fill;
                panel.Controls.Add(control);
            }
        }
    }
}
