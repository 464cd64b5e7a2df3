// Stand-in for the GUIMaster module (calravia.GUIMaster): the main window, whose menu commands come to the director as events.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using CalraVia.BTValidityManagerWpf;
using CalraVia.GUI.DeviceSelector;
using CalraVia.GUI.PlantManager;
using CalraVia.GUI.PlantManager.GUI;
using CalraVia.GUI.Template.v2;
using CalraVia.GUI.UPNPSearcher;
using CalraVia.GUIMasterCommon;
using CalraVia.SDC;

namespace calravia.GUIMaster
{
    /// <summary>
    /// The main window of the configurator. Its menu has, by mode, the device project's or the
    /// plant's commands, the device operations, the tools, the languages of the application
    /// attributes ("appLanguages", ';'-separated) and About; each command raises its event with
    /// what the director needs (a file name, the save-as flag...). ActiveMenuItems, when given,
    /// names the commands shown. Closing asks to save a project that is not saved.
    /// </summary>
    public class GUIMaster
    {
        private readonly MainForm _form = new MainForm();
        private readonly Dictionary<string, ToolStripMenuItem> _commands = new Dictionary<string, ToolStripMenuItem>();
        private readonly List<string> _activeMenuItems;
        private readonly GuiMasterVisualMode _visualMode;
        private readonly string _softwareName;
        private readonly bool _textId;
        private SDCManager _sdc;
        private string _fileName = string.Empty;
        private ProjectStatus _status = ProjectStatus.Saved;
        private bool _plantMenuHidden;
        private bool _saveRequested;
        private DeviceSelectionMode _selection = DeviceSelectionMode.None;

        public GUIMaster(BTThemeParser themeParser, Hashtable appAttributes, bool textId, bool validityManagerPresent, List<string> activeMenuItems,
                         SDCManager sdc, ValidityManager validityManager, GuiMasterVisualMode visualMode, string imagePath,
                         UPNPSearcherManager searcher, PlantManagerManager plantManager, DeviceSelectorManager selector)
        {
            _activeMenuItems = activeMenuItems ?? new List<string>();
            _visualMode = visualMode;
            _sdc = sdc;
            _textId = textId;
            _softwareName = Convert.ToString(appAttributes["softwareFriendlyName"]);
            bool multi = visualMode == GuiMasterVisualMode.MultiConfigurator;
            ToolStripMenuItem file = Menu("File");
            if (multi)
            {
                Command(file, "NewPlant", "New plant", () => Raise(NewPlantRequested, null));
                Command(file, "OpenPlant", "Open plant...", () => Raise(OpenPlantRequested, null));
                Command(file, "SavePlant", "Save plant", () => Raise(SavePlantRequested, false));
                Command(file, "SavePlantAs", "Save plant as...", () => Raise(SavePlantRequested, true));
            }
            else
            {
                Command(file, "NewProject", "New project", () => Raise(NewProjectRequested, null));
                Command(file, "SaveProject", "Save project", () => Raise(ExportDeviceRequested, new List<bool> { false, false }));
            }
            Command(file, "ImportDevice", "Import device project...", () => Raise(ImportDeviceRequested, null));
            Command(file, "ExportDevice", "Export device project...", () => Raise(ExportDeviceRequested, new List<bool> { true, false }));
            Command(file, "Exit", "Exit", () => _form.Close());
            ToolStripMenuItem device = Menu("Device");
            if (multi)
            {
                Command(device, "ConfigureDevice", "Configure", () => Raise(ConfigureDeviceRequested, null));
                Command(device, "RemoveDevice", "Remove", () => Raise(RemoveDeviceRequested, null));
            }
            Command(device, "Download", "Download", () => Raise(DownloadRequested, null));
            Command(device, "Upload", "Upload", () => Raise(UploadRequested, null));
            Command(device, "DeviceInfo", "Device information", () => Raise(DeviceInfoRequested, null));
            Command(device, "UpdateFirmware", "Update firmware", () => Raise(UpdateFirmwareRequested, null));
            ToolStripMenuItem tools = Menu("Tools");
            Command(tools, "ImportMhz", "Import MHZ data...", ImportMhz);
            Command(tools, "CSVExport", "Export CSV", () => Raise(CSVExportRequested, null));
            ToolStripMenuItem languages = Command(tools, "Language", "Language", null);
            foreach (string language in Convert.ToString(appAttributes["appLanguages"]).Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
            {
                string code = language;
                ToolStripMenuItem item = new ToolStripMenuItem(code) { Name = "language_" + code, Checked = code == Convert.ToString(appAttributes["language"]) };
                item.Click += delegate { ChangeLanguage(languages, item, code); };
                languages.DropDownItems.Add(item);
            }
            Command(Menu("Help"), "About", "About", () => Raise(AppInfoRequested, null));
            if (!string.IsNullOrEmpty(imagePath) && File.Exists(imagePath))
            {
                _form.BackgroundImage = Image.FromFile(imagePath);
            }
            if (validityManagerPresent && validityManager != null)
            {
                _form.ShowValidity(validityManager.ValidityManagerGUI);
            }
            if (multi)
            {
                _form.AddWpfControlToMainPanel(plantManager._BTPlantManagerGUI);
                _form.AddSearcher(searcher.UPNPSearcherUserControlGUI);
                _form.AddSelector(selector.DeviceSelectorGUI);
            }
            _form.FormClosing += FormClosing;
            _form.FormClosed += delegate { Raise(GUIClosed, _saveRequested); };
            if (themeParser != null) themeParser.ApplyTheme(_form);
            UpdateTitle();
            SetCommandStatus();
        }

        public event EventHandler<bool> GUIClosed;
        public event EventHandler<Exception> ErrorCollected;
        public event Func<object, string, bool> GUILanguageChanged;
        public event Func<object, bool> ConfirmLanguageChangedRequested;
        public event EventHandler<List<GenericTreeItem>> ModBasNodesVisibilityChanged;
        public event EventHandler<object> AppInfoRequested;
        public event EventHandler<object> BeginMonitoringRequested;
        public event EventHandler<object> StopMonitoringRequested;
        public event EventHandler<object> ChangeDeviceRequested;
        public event EventHandler<object> DeviceInfoRequested;
        public event EventHandler<object> DownloadRequested;
        public event EventHandler<object> UploadRequested;
        public event EventHandler<object> UpdateFirmwareRequested;
        public event EventHandler<object> ImportRequested;
        public event EventHandler<object> NewProjectRequested;
        public event EventHandler<object> OpenProjectRequested;
        public event EventHandler<object> SaveProjectRequested;
        public event EventHandler<object> PrintToFileRequested;
        public event EventHandler<object> CSVExportRequested;
        public event EventHandler<object> TestSelectionAndRunSelected;
        public event EventHandler<object> ActivateLoggingRequested;
        public event EventHandler<object> NewPlantRequested;
        public event EventHandler<object> OpenPlantRequested;
        public event EventHandler<object> SavePlantRequested;
        public event EventHandler<object> ConfigureDeviceRequested;
        public event EventHandler<object> AddDeviceRequested;
        public event EventHandler<object> RemoveDeviceRequested;
        public event EventHandler<object> ExportDeviceRequested;
        public event EventHandler<object> ImportDeviceRequested;

        public MainForm GetGuiMasterForm()
        {
            return _form;
        }

        public void Show()
        {
            _form.Show();
        }

        public void Dispose()
        {
            _form.Dispose();
        }

        /// <summary>Shows the commands that ActiveMenuItems names (all when it names none) and enables them for what is shown.</summary>
        public void SetCommandStatus()
        {
            bool sdcShown = _visualMode == GuiMasterVisualMode.MonoConfigurator || _plantMenuHidden;
            bool selected = _selection != DeviceSelectionMode.None || _visualMode == GuiMasterVisualMode.MonoConfigurator;
            foreach (KeyValuePair<string, ToolStripMenuItem> command in _commands)
            {
                command.Value.Visible = _activeMenuItems.Count == 0 || _activeMenuItems.Contains(command.Key);
                switch (command.Key)
                {
                    case "NewPlant":
                    case "OpenPlant":
                    case "SavePlant":
                    case "SavePlantAs":
                    case "ImportDevice":
                    case "RemoveDevice":
                        command.Value.Enabled = !_plantMenuHidden;
                        break;
                    case "ConfigureDevice":
                        command.Value.Enabled = !_plantMenuHidden && _selection == DeviceSelectionMode.Single;
                        break;
                    case "ExportDevice":
                        command.Value.Enabled = sdcShown || _selection == DeviceSelectionMode.Single;
                        break;
                    case "Download":
                    case "Upload":
                    case "DeviceInfo":
                    case "UpdateFirmware":
                        command.Value.Enabled = selected;
                        break;
                    case "ImportMhz":
                    case "CSVExport":
                        command.Value.Enabled = sdcShown;
                        break;
                }
            }
        }

        public void EnablePlantMenu(DeviceSelectionMode selection)
        {
            _selection = selection;
            SetCommandStatus();
        }

        /// <summary>Hides the plant's commands while a device is configured, and shows them again.</summary>
        public void HidePlantManagerMenu(bool hide)
        {
            _plantMenuHidden = hide;
            if (!hide)
            {
                _form.AddWpfControlToMainPanel(null);
            }
            SetCommandStatus();
        }

        public void SetSDCVisible()
        {
            if (_sdc != null)
            {
                _form.AddWpfControlToMainPanel(_sdc.Sdc);
            }
        }

        public void SetSdcModule(SDCManager sdc)
        {
            _sdc = sdc;
            SetSDCVisible();
        }

        public void SetDeviceInformations(object deviceAttributes)
        {
            _form.DeviceLabel.Text = Convert.ToString(deviceAttributes);
        }

        public void ResetDeviceInformations()
        {
            _form.DeviceLabel.Text = string.Empty;
        }

        public void SetProjectStatus(ProjectStatus status)
        {
            _status = status;
            UpdateTitle();
        }

        public void SetFileName(string fileName)
        {
            _fileName = fileName ?? string.Empty;
            UpdateTitle();
        }

        public void SetProjectValidity(bool isValid)
        {
            _form.ValidityLabel.Text = isValid ? "Valid" : "Not valid";
        }

        private ToolStripMenuItem Menu(string text)
        {
            ToolStripMenuItem menu = new ToolStripMenuItem(text) { Name = "menu" + text };
            _form.MenuBar.Items.Add(menu);
            return menu;
        }

        private ToolStripMenuItem Command(ToolStripMenuItem menu, string id, string text, Action action)
        {
            ToolStripMenuItem item = new ToolStripMenuItem(_textId ? "[" + id + "] " + text : text) { Name = id };
            if (action != null)
            {
                item.Click += delegate
                {
                    try
                    {
                        action();
                    }
                    catch (Exception ex)
                    {
                        Raise(ErrorCollected, ex);
                    }
                };
            }
            menu.DropDownItems.Add(item);
            _commands[id] = item;
            return item;
        }

        private void Raise<T>(EventHandler<T> handler, T param)
        {
            if (handler != null) handler(this, param);
        }

        private void ImportMhz()
        {
            using (OpenFileDialog dialog = new OpenFileDialog { Filter = "MHZ (*.mhz)|*.mhz" })
            {
                if (dialog.ShowDialog(_form) == DialogResult.OK) Raise(ImportRequested, dialog.FileName);
            }
        }

        private void ChangeLanguage(ToolStripMenuItem languages, ToolStripMenuItem item, string code)
        {
            if (item.Checked || (ConfirmLanguageChangedRequested != null && !ConfirmLanguageChangedRequested(this)))
            {
                return;
            }
            if (GUILanguageChanged == null || GUILanguageChanged(this, code))
            {
                foreach (ToolStripMenuItem other in languages.DropDownItems)
                {
                    other.Checked = other == item;
                }
            }
        }

        private void FormClosing(object sender, FormClosingEventArgs e)
        {
            _saveRequested = false;
            if (e.CloseReason != CloseReason.UserClosing || _status == ProjectStatus.Saved)
            {
                return;
            }
            DialogResult answer = MessageBox.Show(_form, "Save before closing?", _softwareName, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
            e.Cancel = answer == DialogResult.Cancel;
            _saveRequested = answer == DialogResult.Yes;
        }

        private void UpdateTitle()
        {
            _form.Text = (string.IsNullOrEmpty(_fileName) ? string.Empty : _fileName + (_status == ProjectStatus.Saved ? string.Empty : " *") + " - ") + _softwareName;
            _form.FileLabel.Text = _fileName;
        }
    }
}
