// Stand-in for the BTLocalizer module (calravia.common.BTLocalizer): the dialog where the user picks a device's language package and language.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using BTLocalizerGUI.LocalizerWCF;
using CalraVia.Core.Utils;
using CalraVia.GUI.Template.v2;

namespace calravia.common.BTLocalizer
{
    public interface ILocalizationGUILauncher
    {
        OperationResult GetResult();
    }

    /// <summary>
    /// Offers the language packages (.lpz, password "&lt;lpz-password&gt;") in the localizer's
    /// extras folder that fit one of the devices: loc.xml =
    /// <c>&lt;loc id="" name="" version="V.R.B"&gt;&lt;device code="" fw=""/&gt;&lt;language id=""&gt;&lt;range&gt;[...]&lt;/range&gt;&lt;/language&gt;&lt;file name=""/&gt;&lt;/loc&gt;</c>
    /// (fw, when given, the device firmware version the package is for). On OK the package's
    /// files are extracted into the temporary packages folder.
    /// </summary>
    public class LocalizationGUILauncher : ILocalizationGUILauncher
    {
        private const string LpzPassword = "<lpz-password>";
        private OperationResult _result = new OperationResult { Success = true };
        private bool _cancelled;
        private LPZFile _selectedLpz;
        private SupportedLanguage _selectedLanguage;

        public OperationResult GetResult()
        {
            return _result;
        }

        public void ShowDialogCancelButton(BTThemeParser themeParser, string brand, string title, Form owner, int width, int height, List<Device> devices,
                                           string packageId, string language, string firmwareVersion, string tempPackagesFolder, string localizerExtrasFolder,
                                           string applicationLanguage, string logPath, bool allDevices)
        {
            List<LPZFile> packages = new List<LPZFile>();
            Directory.CreateDirectory(localizerExtrasFolder);
            foreach (string file in Directory.GetFiles(localizerExtrasFolder, "*.lpz"))
            {
                XmlDocument loc = ReadLoc(file, tempPackagesFolder);
                bool fits = loc.DocumentElement.SelectNodes("device").Cast<XmlElement>().Any(d => devices.Any(device => device.Code == d.GetAttribute("code"))
                                                                                              && (!d.HasAttribute("fw") || d.GetAttribute("fw") == firmwareVersion));
                if (fits || allDevices) packages.Add(ToLpz(file, loc));
            }
            using (Form dialog = new Form { Text = brand + " - " + title, ClientSize = new Size(Math.Max(width, 300), Math.Min(height, 160)), FormBorderStyle = FormBorderStyle.FixedDialog, StartPosition = FormStartPosition.CenterParent })
            {
                ComboBox packageBox = new ComboBox { Dock = DockStyle.Top, DropDownStyle = ComboBoxStyle.DropDownList, Name = "packages" };
                ComboBox languageBox = new ComboBox { Dock = DockStyle.Top, DropDownStyle = ComboBoxStyle.DropDownList, Name = "languages", DisplayMember = "Id" };
                Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Bottom };
                Button cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Dock = DockStyle.Bottom };
                dialog.Controls.AddRange(new Control[] { languageBox, packageBox, ok, cancel });
                dialog.AcceptButton = ok;
                dialog.CancelButton = cancel;
                packageBox.SelectedIndexChanged += delegate
                {
                    LPZFile lpz = (LPZFile)packageBox.SelectedItem;
                    languageBox.Items.Clear();
                    languageBox.Items.AddRange(lpz.SupportedLanguages.ToArray());
                    languageBox.SelectedItem = lpz.SupportedLanguages.FirstOrDefault(l => l.Id == language) ?? lpz.SupportedLanguages.FirstOrDefault();
                };
                packageBox.Items.AddRange(packages.ToArray());
                packageBox.SelectedItem = packages.FirstOrDefault(p => p.PackageID == packageId) ?? packages.FirstOrDefault();
                if (themeParser != null) themeParser.ApplyTheme(dialog);
                _cancelled = dialog.ShowDialog(owner) != DialogResult.OK;
                _selectedLpz = _cancelled ? null : (LPZFile)packageBox.SelectedItem;
                _selectedLanguage = _cancelled ? null : (SupportedLanguage)languageBox.SelectedItem;
            }
            if (_selectedLpz != null)
            {
                Run(delegate
                {
                    foreach (FileForDevice file in _selectedLpz.FilesForDevice)
                    {
                        BTUtil.UnzipSingleFile(_selectedLpz.Path, LpzPassword, tempPackagesFolder, file.Name);
                    }
                });
            }
        }

        public bool Cancel()
        {
            return _cancelled;
        }

        public bool IsBusy()
        {
            return false;
        }

        public bool HasBeenSelectedLPZ()
        {
            return _selectedLpz != null;
        }

        public LPZFile getSelectedLPZ()
        {
            return Run(() => _selectedLpz);
        }

        public SupportedLanguage getSelectedLanguage()
        {
            return Run(() => _selectedLanguage);
        }

        /// <summary>The package's first language.</summary>
        public SupportedLanguage getDefaultLanguage(LPZFile lpz)
        {
            return Run(() => lpz.SupportedLanguages.First());
        }

        private static XmlDocument ReadLoc(string lpz, string workFolder)
        {
            string folder = Path.Combine(workFolder, Guid.NewGuid().ToString("N"));
            try
            {
                BTUtil.UnzipSingleFile(lpz, LpzPassword, folder, "loc.xml");
                XmlDocument loc = new XmlDocument();
                loc.Load(Path.Combine(folder, "loc.xml"));
                return loc;
            }
            finally
            {
                BTUtil.SafeDeleteDirectory(folder);
            }
        }

        private static LPZFile ToLpz(string file, XmlDocument loc)
        {
            XmlElement root = loc.DocumentElement;
            List<SupportedLanguage> languages = root.SelectNodes("language").Cast<XmlElement>()
                .Select(l => new SupportedLanguage { Id = l.GetAttribute("id"), UnicodeRange = l.SelectNodes("range").Cast<XmlNode>().Select(r => r.InnerText).ToList() }).ToList();
            return new LPZFile
            {
                Path = file,
                PackageID = root.GetAttribute("id"),
                PackageName = root.GetAttribute("name"),
                PackageVersion = root.GetAttribute("version"),
                SupportedLanguages = languages,
                UnicodeRangeList = languages.SelectMany(l => l.UnicodeRange).Distinct().ToList(),
                FilesForDevice = root.SelectNodes("file").Cast<XmlElement>().Select(f => new FileForDevice { Name = f.GetAttribute("name") }).ToList()
            };
        }

        private T Run<T>(Func<T> call)
        {
            T value = default(T);
            Run(delegate { value = call(); });
            return value;
        }

        /// <summary>Runs the call, keeping its outcome for GetResult.</summary>
        private void Run(Action call)
        {
            try
            {
                call();
                _result = new OperationResult { Success = true };
            }
            catch (Exception ex)
            {
                _result = new OperationResult { Success = false, Message = ex.Message, StackTrace = ex.StackTrace };
            }
        }
    }
}
