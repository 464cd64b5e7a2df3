/*
 * Builds the start window: seven buttons stacked in a one-column table. Each click hands off to
 * the application controller, a new-project dialog, the language menu or Close. The constructor
 * sets no captions, so SetText must run before the form is seen; it fills them from Lang,
 * refreshes the language items and raises TextChanged. Closing asks the controller and is
 * cancelled when it refuses.
 */
using System.Drawing;
using System.Windows.Forms;
using calravia.WSConfig.Configurator.Resources.Languages;
using calravia.WSConfig.Configurator.Utilities;
using Janus.Windows.EditControls;

namespace calravia.WSConfig.Configurator
{
    /// <summary>
    /// The first window: a new project, open a project, upload one from the device, the device's
    /// firmware update and information, the language, exit. A project opened here replaces it
    /// with the main form.
    /// </summary>
    internal class StartMenuForm : DevComponents.DotNetBar.Office2007Form
    {
        private readonly UIButton _new = new UIButton(), _open = new UIButton(), _upload = new UIButton(),
            _updateFrw = new UIButton(), _requestInfo = new UIButton(), _language = new UIButton(), _exit = new UIButton();
        /// <summary>The language items, shown under the Language button (Mono shows no drop-down of an item on no menu).</summary>
        private readonly ContextMenuStrip _languageMenu = new ContextMenuStrip();

        /// <summary>
        /// Hides Form.TextChanged with a parameterless event raised only at the end of SetText.
        /// Subscribers must attach through this type, not through the base Form event.
        /// </summary>
        internal new event TextChangedEventHandler TextChanged;

        internal StartMenuForm()
        {
            Tag = "standardForm/mainOffice2007Form";
            EnableGlass = false;
            FormBorderStyle = FormBorderStyle.FixedSingle;
            MaximizeBox = false;
            StartPosition = FormStartPosition.CenterScreen;
            // 390 fits seven 40-pixel buttons with 5-pixel margins above and below (7 × 50 = 350)
            // plus 20 pixels of padding top and bottom. 360 minus 80 of side padding leaves each
            // button 280 wide.
            ClientSize = new Size(360, 390);

            TableLayoutPanel panel = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 1, Padding = new Padding(40, 20, 40, 20), Tag = "standardForm/tableLayoutPanel" };
            // The single column takes the buttons in array order, so this order is their
            // top-to-bottom order on screen.
            foreach (UIButton button in new[] { _new, _open, _upload, _updateFrw, _requestInfo, _language, _exit })
            {
                button.Dock = DockStyle.Fill;
                button.Height = 40;
                button.Margin = new Padding(0, 5, 0, 5);
                panel.Controls.Add(button);
            }
            Controls.Add(panel);

            _new.Click += delegate { new NewProjectForm(this, true).ShowDialog(); };
            _open.Click += delegate { AppHelper.Controller.OpenProject(true); };
            _upload.Click += delegate { AppHelper.Controller.UploadAction(this, true); };
            _updateFrw.Click += delegate { AppHelper.Controller.UpdateFirmwareAction(this, true); };
            _requestInfo.Click += delegate { AppHelper.Controller.RequestDeviceInfoAction(this); };
            _exit.Click += delegate { Close(); };
            // Builds the language items once; SetText later only refreshes them through
            // SetLanguageItems.
            MainForm.AddLanguageItems(_languageMenu.Items, this);
            // Point(0, Height) in the button's own coordinates is its bottom-left corner, so the
            // menu opens just under the button.
            _language.Click += delegate { _languageMenu.Show(_language, new Point(0, _language.Height)); };

            // Runs last, once the panel and every button are on the form, so all of them are
            // present when the theme is applied.
            GenericUtilities.ThemeParser.ApplyTheme(this);
        }

        internal void SetText()
        {
            Text = AppAttributes.SoftwareFriendlyName;
            _new.Text = Lang.mainForm_caption_new;
            _open.Text = Lang.mainForm_caption_open;
            _upload.Text = Lang.mainForm_caption_upload;
            _updateFrw.Text = Lang.mainForm_caption_updateFrw;
            _requestInfo.Text = Lang.mainForm_caption_requestInfo;
            _exit.Text = Lang.mainForm_caption_exit;
            _language.Text = Lang.mainForm_caption_language;
            MainForm.SetLanguageItems(_languageMenu.Items);
            // Null when nothing has subscribed, in which case nothing is raised.
            if (TextChanged != null)
            {
                TextChanged();
            }
        }

        /// <summary>Closing the start menu (the close box or Exit) leaves the configurator.</summary>
        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            // A close started by Application.Exit passes without asking. Any other close (the
            // close box, the Exit button, a shutdown) calls Exit(true), and a false answer keeps
            // the form open.
            if (e.CloseReason != CloseReason.ApplicationExitCall && !AppHelper.Controller.Exit(true))
            {
                e.Cancel = true;
            }
            // Runs even when the close is cancelled, so FormClosing subscribers still run and see
            // e.Cancel.
            base.OnFormClosing(e);
        }
    }
}
