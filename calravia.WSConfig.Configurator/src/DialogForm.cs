/*
 * Builds the base window for the configurator's small dialogs: a fixed tool window with a help
 * panel and a fields table inside a group box, a disabled splitter, and an OK/Cancel row along the
 * bottom. Subclasses add rows with AddField, override IsValid to control whether OK is enabled,
 * override Accept to take their values, and hook their controls' change events to UpdateOK. OK
 * closes the dialog with DialogResult.OK only when Accept returns true; Cancel and Escape close it
 * with DialogResult.Cancel. OnLoad sets OK's first state before the theme is applied.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using calravia.WSConfig.Configurator.Resources.Languages;
using calravia.WSConfig.Configurator.Utilities;
using Janus.Windows.EditControls;

namespace calravia.WSConfig.Configurator
{
    /// <summary>
    /// The layout the configurator's small dialogs share (as PageNameForm's): a group box with a
    /// help panel and the dialog's fields, and OK and Cancel below. OK is enabled while IsValid
    /// holds and closes the dialog when Accept does; Enter is OK and Escape Cancel.
    /// </summary>
    internal class DialogForm : DevComponents.DotNetBar.Office2007Form
    {
        protected readonly UIButton uiButtonOK = new UIButton();
        private readonly UIButton uiButtonCancel = new UIButton();
        /// <summary>
        /// Two columns: a row with a caption puts the caption in the first column and the control
        /// in the second, while a row without a caption spans both; AutoSize lets the table grow
        /// row by row.
        /// </summary>
        private readonly TableLayoutPanel _fields = new TableLayoutPanel { Dock = DockStyle.Top, ColumnCount = 2, AutoSize = true };

        protected DialogForm(string groupBoxText, string helpText)
        {
            Text = AppAttributes.SoftwareFriendlyName;
            Tag = "standardForm/mainOffice2007Form";
            EnableGlass = false;
            FormBorderStyle = FormBorderStyle.FixedToolWindow;
            ControlBox = false;
            KeyPreview = true;
            StartPosition = FormStartPosition.CenterScreen;
            // Starting height that AddField grows; one field whose control is 20 pixels high makes
            // the dialog 200 + 20 + 8 = 228 pixels tall.
            ClientSize = new Size(380, 200);

            // The single percent column takes all the spare width, which pushes the two buttons
            // into columns 1 and 2 at the right.
            TableLayoutPanel tableLayoutPanelCtrl = new TableLayoutPanel { Dock = DockStyle.Bottom, Height = 50, ColumnCount = 3, Tag = "standardForm/tableLayoutPanel" };
            tableLayoutPanelCtrl.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100f));
            foreach (UIButton button in new[] { uiButtonOK, uiButtonCancel })
            {
                button.Size = new Size(100, 25);
                button.Anchor = AnchorStyles.None;
                tableLayoutPanelCtrl.Controls.Add(button);
            }
            tableLayoutPanelCtrl.SetColumn(uiButtonOK, 1);
            tableLayoutPanelCtrl.SetColumn(uiButtonCancel, 2);
            uiButtonOK.Text = Lang.genericText_ok;
            uiButtonCancel.Text = Lang.genericText_cancel;
            // A false result from Accept leaves the dialog open with the user's values still in
            // place.
            uiButtonOK.Click += delegate { if (Accept()) { DialogResult = DialogResult.OK; Close(); } };
            uiButtonCancel.Click += delegate { DialogResult = DialogResult.Cancel; Close(); };
            // Escape reaches Cancel through CancelButton; Enter is handled in OnKeyPress because
            // no AcceptButton is set.
            CancelButton = uiButtonCancel;

            Panel panelHelp = new Panel { Dock = DockStyle.Top, Height = 50, BorderStyle = BorderStyle.FixedSingle, Tag = "standardForm/panelInfo" };
            panelHelp.Controls.Add(new Label { Text = helpText, Dock = DockStyle.Fill, Padding = new Padding(5) });
            UIGroupBox uiGroupBox = new UIGroupBox { Text = groupBoxText, Dock = DockStyle.Fill, Padding = new Padding(10), Tag = "standardForm/groupBox" };
            uiGroupBox.Controls.Add(_fields);
            // Added after _fields, so with both docked to the top it is docked first and ends up
            // above the fields.
            uiGroupBox.Controls.Add(panelHelp);
            Panel panel = new Panel { Dock = DockStyle.Fill, Padding = new Padding(20, 15, 20, 15) };
            panel.Controls.Add(uiGroupBox);
            // Docking runs from the last control added: the button row takes the bottom edge
            // first, the splitter sits just above it, and the panel fills the rest.
            Controls.Add(panel);
            Controls.Add(new Splitter { Dock = DockStyle.Bottom, Height = 3, Enabled = false, BackColor = Color.FromArgb(255, 102, 34), Tag = "standardForm/splitter" });
            Controls.Add(tableLayoutPanelCtrl);
        }

        /// <summary>Adds a row with a caption (none if null) and its control.</summary>
        protected void AddField(string caption, Control control)
        {
            control.Anchor = AnchorStyles.Left | AnchorStyles.Right;
            if (caption != null)
            {
                _fields.Controls.Add(new Label { Text = caption, AutoSize = true, Anchor = AnchorStyles.Left });
            }
            _fields.Controls.Add(control);
            // A field without a caption spans both columns so that it gets the full width.
            _fields.SetColumnSpan(control, caption == null ? 2 : 1);
            // Grows the form by the row's height plus an 8-pixel margin so every row added still
            // fits.
            ClientSize = new Size(ClientSize.Width, ClientSize.Height + control.Height + 8);
        }

        protected virtual bool IsValid()
        {
            return true;
        }

        /// <summary>Takes the dialog's values on OK; false keeps the dialog open.</summary>
        protected virtual bool Accept()
        {
            return true;
        }

        protected void UpdateOK(object sender, EventArgs e)
        {
            // Has the EventHandler signature so subclasses can attach it directly to their
            // controls' change events.
            uiButtonOK.Enabled = IsValid();
        }

        protected override void OnLoad(EventArgs e)
        {
            // No change event has fired yet, so OK gets its first state here, before the theme is
            // applied to the finished controls.
            UpdateOK(this, e);
            GenericUtilities.ThemeParser.ApplyTheme(this);
            base.OnLoad(e);
        }

        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            // IsValid, not OK's state: a number field takes its typed text when it is read.
            if (e.KeyChar == '\r' && IsValid())
            {
                // Handled stops Enter from also reaching the focused control.
                e.Handled = true;
                // Runs the same handler as a click, so Accept still decides whether the dialog
                // closes.
                uiButtonOK.PerformClick();
            }
            base.OnKeyPress(e);
        }
    }
}
