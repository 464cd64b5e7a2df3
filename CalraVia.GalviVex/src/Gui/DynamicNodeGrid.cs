/*
 * Lays out a grid node's page: a one-column TableLayoutPanel fills the control, and a fixed-height
 * help panel docks at the bottom with a bold description over a comment. Callers place controls
 * into layout cells with AddControl and set the help text with SetComments.
 */
using System.Drawing;
using System.Windows.Forms;

namespace CalraVia.GalviVex.Gui
{
    /// <summary>
    /// The page of a grid node: the grid over the page tabs and the item buttons (one column,
    /// three rows), with the help of the focused column (description and comment) below.
    /// </summary>
    internal class DynamicNodeGrid : UserControl
    {
        private readonly TableLayoutPanel _layout = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 1, RowCount = 3 };
        private readonly Panel _help = new Panel { Dock = DockStyle.Bottom, Height = 52, Padding = new Padding(4) };
        private readonly Label _description = new Label { Dock = DockStyle.Top, Height = 18 };
        private readonly Label _comment = new Label { Dock = DockStyle.Fill };

        internal DynamicNodeGrid()
        {
            _layout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
            // Row 0 takes all the height left over, while rows 1 and 2 take only what their
            // controls need.
            _layout.RowStyles.Add(new RowStyle(SizeType.Percent, 100));
            _layout.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            _layout.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            _description.Font = new Font(Font, FontStyle.Bold);
            // Added before the description because WinForms docks the last-added control first, so
            // the description takes the top and the comment fills the rest; _help follows _layout
            // for the same reason.
            _help.Controls.Add(_comment);
            _help.Controls.Add(_description);
            Controls.Add(_layout);
            Controls.Add(_help);
        }

        internal void AddControl(Control control, int column, int row)
        {
            control.Dock = DockStyle.Fill;
            _layout.Controls.Add(control, column, row);
        }

        internal void HideHelpPanel()
        {
            _help.Visible = false;
        }

        internal void ResetComments()
        {
            SetComments(string.Empty, string.Empty);
        }

        internal void SetComments(string description, string comment)
        {
            _description.Text = description;
            _comment.Text = comment;
        }
    }
}
