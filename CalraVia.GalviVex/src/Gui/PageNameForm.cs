/*
 * Shows a fixed-size dialog holding one text box, filled with a tab page's current name, over OK
 * and Cancel buttons; the caller reads PageName after the dialog closes.
 */
using System;
using System.Windows.Forms;
using CalraVia.GalviVex.Localization;

namespace CalraVia.GalviVex.Gui
{
    /// <summary>
    /// Asks the new name of a tab page, starting from its current one; OK with an empty name is
    /// refused.
    /// </summary>
    internal class PageNameForm : Form
    {
        private readonly TextBox _name = new TextBox { Dock = DockStyle.Top };

        internal PageNameForm(string currentName)
        {
            Text = Localize.GetString("RenameTab");
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = MaximizeBox = ShowInTaskbar = false;
            ClientSize = new System.Drawing.Size(280, 60);
            Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK };
            Button cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
            FlowLayoutPanel buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 32 };
            // With right-to-left flow, the first button added sits rightmost, so Cancel ends up to
            // the right of OK.
            buttons.Controls.Add(cancel);
            buttons.Controls.Add(ok);
            Controls.Add(buttons);
            Controls.Add(_name);
            // Enter presses OK and Escape presses Cancel.
            AcceptButton = ok;
            CancelButton = cancel;
            _name.Text = currentName;
            // A name of only spaces, e.g. "   ", trims to length 0 and disables OK.
            _name.TextChanged += delegate { ok.Enabled = _name.Text.Trim().Length > 0; };
        }

        internal string PageName
        {
            // Trimmed the same way as the enable test.
            get { return _name.Text.Trim(); }
        }
    }
}
