using System;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using calravia.WSConfig.Configurator.Managers;
using calravia.WSConfig.Configurator.Resources.Languages;
using calravia.WSConfig.Configurator.Utilities;
using Janus.Windows.UI.StatusBar;

namespace calravia.WSConfig.Configurator
{
    /// <summary>
    /// The configurator's window: the menu, the project tree, the data area where the selected
    /// node's views are drawn, and the status bar.
    /// </summary>
    internal class MainForm : DevComponents.DotNetBar.Office2007Form
    {
        internal readonly TreeView treeView = new TreeView { Dock = DockStyle.Fill, HideSelection = false };
        /// <summary>One column; rows: the view, the page manager, the item manager (ConfiguratorForm.ViewIndexCodes).</summary>
        internal readonly TableLayoutPanel dataArea = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 1, RowCount = 3 };
        internal readonly UIStatusBar uiStatusBar = new UIStatusBar();

        private readonly MenuStrip _menu = new MenuStrip();
        private readonly ToolStripMenuItem _file, _new, _open, _save, _saveAs, _exit, _tools, _download, _upload, _updateFrw,
            _requestInfo, _language, _info, _appInfo;

        internal new event TextChangedEventHandler TextChanged;
        internal event StartStopRotatingProgressEventHandler StartRotatingProgress;
        internal event StartStopRotatingProgressEventHandler StopRotatingProgress;

        internal MainForm()
        {
            Tag = "standardForm/mainOffice2007Form";
            EnableGlass = false;
            Size = new Size(1000, 700);
            StartPosition = FormStartPosition.CenterScreen;

            _new = Item(delegate { AppHelper.Controller.NewProject(); });
            _open = Item(delegate { AppHelper.Controller.OpenProject(true); });
            _save = Item(delegate { AppHelper.Controller.SaveProject(false); });
            _saveAs = Item(delegate { AppHelper.Controller.SaveProject(true); });
            _exit = Item(delegate { Close(); });
            _file = Menu(_new, _open, _save, _saveAs, new ToolStripSeparator(), _exit);
            _download = Item(delegate { AppHelper.Controller.DownloadExtraAndConfAction(this, true); });
            _upload = Item(delegate { AppHelper.Controller.UploadAction(this, true); });
            _updateFrw = Item(delegate { AppHelper.Controller.UpdateFirmwareAction(this, true); });
            _requestInfo = Item(delegate { AppHelper.Controller.RequestDeviceInfoAction(this); });
            _tools = Menu(_download, _upload, _updateFrw, _requestInfo);
            _language = Menu();
            AddLanguageItems(_language.DropDownItems, this);
            _appInfo = Item(delegate { WSConfigurator.ShowAbout(this); });
            _info = Menu(_appInfo);
            _menu.Items.AddRange(new ToolStripItem[] { _file, _tools, _language, _info });

            dataArea.RowStyles.Add(new RowStyle(SizeType.Percent, 100f));
            dataArea.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            dataArea.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            // Most nodes with an item manager draw a two-row view and the manager in the view's second row,
            // where Mono lays it under the view: as .NET does, a control in a row the view spans goes below it.
            dataArea.Layout += delegate
            {
                int below = dataArea.Controls.Count > 0 ? dataArea.GetRowSpan(dataArea.Controls[0]) : 0;
                foreach (Control control in dataArea.Controls)
                    if (dataArea.GetRow(control) > 0 && dataArea.GetRow(control) < below) dataArea.SetRow(control, below);
            };
            SplitContainer split = new SplitContainer { Dock = DockStyle.Fill, FixedPanel = FixedPanel.Panel1 };
            split.Panel1.Controls.Add(treeView);
            split.Panel2.Controls.Add(dataArea);

            // The panels size themselves: a fixed-size item makes the strip as tall as two.
            foreach (string key in new[] { "FileName", "FileStatus", "ProjectValidity", "LanguageId" })
            {
                uiStatusBar.Panels.Add(new UIStatusBarPanel { Key = key });
            }
            uiStatusBar.Panels.Add(new UIStatusBarPanel { Key = "ProgressBar", PanelType = StatusBarPanelType.ProgressBar, Padding = new Padding(75, 0, 75, 0) });

            Controls.Add(split);
            split.SplitterDistance = 260;
            Controls.Add(uiStatusBar);
            Controls.Add(_menu);
            MainMenuStrip = _menu;

            // The wait of the extra-file preparation shows as the status bar's rotating progress.
            ExtraFilesManager.StartWait += delegate { if (StartRotatingProgress != null) StartRotatingProgress(); };
            ExtraFilesManager.StopWait += delegate { if (StopRotatingProgress != null) StopRotatingProgress(); };

            GenericUtilities.ThemeParser.ApplyTheme(this);

            // The project's worker fills the tree through TreeViewManager, which hands its calls to
            // the UI thread by InvokeRequired: the tree's handle is made here, on the UI thread,
            // before a project is built from the start menu with this form not yet shown.
            IntPtr treeHandle = treeView.Handle;
        }

        /// <summary>Sets the captions in the interface language.</summary>
        internal void SetText()
        {
            Text = AppAttributes.SoftwareFriendlyName;
            _file.Text = Lang.mainForm_caption_file;
            _new.Text = Lang.mainForm_caption_new;
            _open.Text = Lang.mainForm_caption_open;
            _save.Text = Lang.mainForm_caption_save;
            _saveAs.Text = Lang.mainForm_caption_saveAs;
            _exit.Text = Lang.mainForm_caption_exit;
            _tools.Text = Lang.mainForm_caption_tools;
            _download.Text = Lang.mainForm_caption_download;
            _upload.Text = Lang.mainForm_caption_upload;
            _updateFrw.Text = Lang.mainForm_caption_updateFrw;
            _requestInfo.Text = Lang.mainForm_caption_requestInfo;
            _info.Text = Lang.mainForm_caption_info;
            _appInfo.Text = Lang.mainForm_caption_appInfo;
            _language.Text = Lang.mainForm_caption_language;
            SetLanguageItems(_language.DropDownItems);
            if (TextChanged != null)
            {
                TextChanged();
            }
        }

        /// <summary>
        /// The language items, one per culture of the list, shown where the application offers it:
        /// a pick sets the language from the form and redraws the texts of both windows.
        /// </summary>
        internal static void AddLanguageItems(ToolStripItemCollection items, Form form)
        {
            foreach (CultureInfo culture in GenericUtilities.CultureList)
            {
                string code = culture.Name.Replace('-', '_');
                ToolStripMenuItem item = Item(delegate
                {
                    AppHelper.Controller.SetLanguage(code, form);
                    AppHelper.AppMainForm.SetText();
                    AppHelper.AppStartMenuForm.SetText();
                });
                item.Tag = code;
                item.Visible = GenericUtilities.CheckLanguageAvailability(code);
                items.Add(item);
            }
        }

        /// <summary>The language items' captions, the current language checked.</summary>
        internal static void SetLanguageItems(ToolStripItemCollection items)
        {
            foreach (ToolStripMenuItem item in items)
            {
                string code = (string)item.Tag;
                item.Text = GenericUtilities.GetLanguageNameFromCode(code.Replace('_', '-'));
                item.Checked = code == GenericUtilities.AppLanguage;
            }
        }

        /// <summary>Leaving the configurator (the close box or Exit) asks to save first; No exit when cancelled.</summary>
        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            if (e.CloseReason != CloseReason.ApplicationExitCall && !AppHelper.Controller.Exit(true))
            {
                e.Cancel = true;
            }
            base.OnFormClosing(e);
        }

        internal static ToolStripMenuItem Item(EventHandler click)
        {
            ToolStripMenuItem item = new ToolStripMenuItem();
            item.Click += click;
            return item;
        }

        private static ToolStripMenuItem Menu(params ToolStripItem[] items)
        {
            ToolStripMenuItem menu = new ToolStripMenuItem();
            menu.DropDownItems.AddRange(items);
            return menu;
        }
    }

    /// <summary>The data area's layout as the nodes draw in it.</summary>
    internal static class ConfiguratorForm
    {
        internal enum ViewIndexCodes
        {
            /// <summary>A node's only view spans all three rows.</summary>
            Node = 3
        }
    }
}
