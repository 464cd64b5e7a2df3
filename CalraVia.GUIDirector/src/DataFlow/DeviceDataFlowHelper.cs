using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using CalraVia.Core.Exceptions;
using CalraVia.Core.FileManagement;
using CalraVia.Core.Utils;
using CalraVia.GUIDirector.Localization;
using CalraVia.GUIDirector.Model;
using CalraVia.GUIDirector.Model.Conversion;
using CalraVia.GUIDirector.Protocol;
using CalraVia.GUIDirector.Utilities;
using CalraVia.GUIMasterCommon;
using calravia.WSConfig.Common.StaticManagers;
using XmlConverter = CalraVia.Converters.XmlToXml.Converter;

namespace CalraVia.GUIDirector.DataFlow
{
    /// <summary>
    /// The project of one device. It lives in the device's folders: the working folder holds one
    /// folder per device folder of the project (the project XML in the project's, as project.xml),
    /// the exchange folder the extras (&lt;dir&gt;.xtz, password BTDefinitions.XTR_FILE_PASSWORD_PROTECTION)
    /// built from them for the device. A device project file is a zip (the password of its
    /// extension, else the application's project password) of those extras.
    /// </summary>
    internal class DeviceDataFlowHelper : IDisposable
    {
        private readonly Guid _guid;
        private readonly DeviceAttributes _deviceAttributes;
        private readonly string _folder;
        private XmlDocument _projectXml;
        private string _fileName;

        internal DeviceDataFlowHelper(Guid guid, DeviceAttributes deviceAttributes)
        {
            _guid = guid;
            _deviceAttributes = deviceAttributes;
            _folder = AppFolderManager.CreateMyTempFolderName();
            BTUtil.CreateFolder(GetWorkingFolder);
            BTUtil.CreateFolder(GetTempFolder);
            BTUtil.CreateFolder(GetExchangeFolder);
            Status = ProjectStatus.NotSaved;
        }

        /// <summary>Raised when the project XML is replaced or its name changes.</summary>
        internal event Action<DeviceDataFlowHelper> ProjectXmlChanged;
        internal event Action<DeviceDataFlowHelper, string> ProjectNameChanged;
        /// <summary>Raised when the project's file or status changes.</summary>
        internal event Action<DeviceDataFlowHelper> FileChanged;

        internal string GetWorkingFolder
        {
            get { return Path.Combine(_folder, "Work"); }
        }

        internal string GetTempFolder
        {
            get { return Path.Combine(_folder, "Temp"); }
        }

        internal string GetExchangeFolder
        {
            get { return Path.Combine(_folder, "Exchange"); }
        }

        /// <summary>The device folder of the project XML.</summary>
        internal string GetProjectExtraDir
        {
            get { return _deviceAttributes.ExtrasDefinition.ProjectDefinition.ProjectXmlDir; }
        }

        internal string GetProjectXmlFullPath
        {
            get { return Path.Combine(GetWorkingFolder, GetProjectExtraDir, "project.xml"); }
        }

        internal ProjectStatus Status { get; private set; }

        /// <summary>Whether the project has been saved to (or opened from) a file.</summary>
        internal bool IsSaved
        {
            get { return _fileName != null; }
        }

        /// <summary>The project file's name, or the localized name of a new project.</summary>
        internal string FileName
        {
            get { return _fileName == null ? Localize.GetString("newProject") : Path.GetFileName(_fileName); }
        }

        internal bool HasErrors { get; private set; }

        /// <summary>A device on its way out of the plant (a new project replacing it), left out of the plant's lists.</summary>
        internal bool IsTemporary { get; set; }

        internal DeviceAttributes GetDeviceAttributes()
        {
            return _deviceAttributes;
        }

        internal Guid GetGuid()
        {
            return _guid;
        }

        internal XmlDocument GetProjectXml()
        {
            return _projectXml;
        }

        internal void SetProjectXml(XmlDocument projectXml)
        {
            string oldName;
            GetProjectName(out oldName);
            _projectXml = projectXml;
            string name;
            if (GetProjectName(out name) && name != oldName && ProjectNameChanged != null)
            {
                ProjectNameChanged(this, name);
            }
            if (ProjectXmlChanged != null)
            {
                ProjectXmlChanged(this);
            }
        }

        internal void SaveProjectXml()
        {
            BTUtil.CreateFolder(Path.GetDirectoryName(GetProjectXmlFullPath));
            _projectXml.Save(GetProjectXmlFullPath);
        }

        /// <summary>The project's name, from the device type's name path; false when it has none.</summary>
        internal bool GetProjectName(out string projectName)
        {
            XmlNode node = _projectXml == null || _deviceAttributes.ProjectNamePath == null ? null : _projectXml.SelectSingleNode(_deviceAttributes.ProjectNamePath);
            projectName = node == null ? null : node.InnerText;
            return node != null;
        }

        internal void SetProjectName(string projectName)
        {
            XmlNode node = _projectXml == null || _deviceAttributes.ProjectNamePath == null ? null : _projectXml.SelectSingleNode(_deviceAttributes.ProjectNamePath);
            if (node != null && node.InnerText != projectName)
            {
                node.InnerText = projectName;
                SetModifiedProjectStatus();
                if (ProjectNameChanged != null) ProjectNameChanged(this, projectName);
                if (ProjectXmlChanged != null) ProjectXmlChanged(this);
            }
        }

        /// <summary>The value of the attribute of the project's language element (null when it has none).</summary>
        internal string GetLanguageAttribute(string name)
        {
            XmlElement language = _projectXml == null || _deviceAttributes.LanguageNodePath == null ? null : _projectXml.SelectSingleNode(_deviceAttributes.LanguageNodePath) as XmlElement;
            return language == null || !language.HasAttribute(name) ? null : language.GetAttribute(name);
        }

        /// <summary>Sets attributes of the project's language element, creating it along its path.</summary>
        internal void SetLanguageAttributes(Dictionary<string, string> values)
        {
            if (_deviceAttributes.LanguageNodePath == null)
            {
                return;
            }
            XmlNode node = _projectXml;
            foreach (string step in _deviceAttributes.LanguageNodePath.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries))
            {
                node = node.SelectSingleNode(step) ?? node.AppendChild(_projectXml.CreateElement(step));
            }
            foreach (KeyValuePair<string, string> value in values)
            {
                ((XmlElement)node).SetAttribute(value.Key, value.Value ?? string.Empty);
            }
            SetModifiedProjectStatus();
            SetProjectXml(_projectXml);
        }

        internal void SetModifiedProjectStatus()
        {
            SetStatus(ProjectStatus.Modified);
        }

        internal void SetStatus(ProjectStatus status)
        {
            Status = status;
            OnFileChanged();
        }

        internal void SetNotSavedProjectStatus()
        {
            SetStatus(ProjectStatus.NotSaved);
        }

        internal void ResetFileName()
        {
            _fileName = null;
            OnFileChanged();
        }

        /// <summary>hasErrors: whether the validation found errors in the project.</summary>
        internal void SetProjectValidity(bool hasErrors)
        {
            HasErrors = hasErrors;
        }

        /// <summary>The device type's default project, in place of what the working folder held.</summary>
        internal void OpenDefaultProject()
        {
            ClearWorkingFolder();
            _deviceAttributes.ExtrasDefinition.ProjectDefinition.ExtraDefinitions.ForEach(extra => BTUtil.CreateFolder(Path.Combine(GetWorkingFolder, extra.Dir)));
            XmlDocument project = new XmlDocument();
            project.Load(_deviceAttributes.DefaultProjectFile);
            _fileName = null;
            SetProjectXml(project);
            CreateExtrasInExchangeFolder(true);
            SetNotSavedProjectStatus();
        }

        /// <summary>
        /// Saves the project to its file, asking for one when it has none or with saveAs; cancel
        /// when the user declines, ok once saved.
        /// </summary>
        internal void Save(Control owner, bool saveAs, out bool cancel, out bool ok)
        {
            ok = false;
            cancel = false;
            string fileName = _fileName;
            if (saveAs || fileName == null)
            {
                string projectName;
                fileName = DialogsManager.SavePrj(_deviceAttributes, GetProjectName(out projectName) ? projectName : string.Empty, owner, out cancel);
                if (cancel)
                {
                    return;
                }
            }
            WriteProjectFile(fileName);
            _fileName = fileName;
            SetStatus(ProjectStatus.Saved);
            ok = true;
        }

        /// <summary>Opens the device project file in place of the project.</summary>
        internal void Open(string fileName)
        {
            if (!IsPrjFileRelatedToDevice(fileName, _deviceAttributes))
            {
                throw new BTException((int)ErrorCodes.ProjectFileNotValid, string.Format(Localize.GetString("err.PrjFileNotManagedByApplication"), fileName));
            }
            string extractFolder = Path.Combine(GetTempFolder, Guid.NewGuid().ToString("N"));
            try
            {
                BTUtil.UnzipAll(fileName, GetPassword(fileName, _deviceAttributes), extractFolder);
                ConvertProjectFile(fileName, extractFolder);
                ClearWorkingFolder();
                FillDataFlowFoldersFromProjectExtras(extractFolder);
                CreateExtrasInExchangeFolder(true);
            }
            finally
            {
                BTUtil.SafeDeleteDirectory(extractFolder);
            }
            _fileName = fileName;
            SetStatus(ProjectStatus.Saved);
        }

        /// <summary>
        /// Unpacks the extras in the folder (and copies its folders, the output of conversions) into
        /// the working folder, then takes the project XML from there.
        /// </summary>
        internal void FillDataFlowFoldersFromProjectExtras(string folder)
        {
            foreach (string extra in Directory.GetFiles(folder, "*.xtz"))
            {
                ExtraXmlInfo info = ExtraFileManager.GetExtraXmlInfo(BTDefinitions.XTR_FILE_PASSWORD_PROTECTION, extra);
                string target = Path.Combine(GetWorkingFolder, info.Dir);
                BTUtil.SafeDeleteDirectory(target);
                ExtraFileManager.GetExtraContent(new BTFileInfo(extra, BTDefinitions.XTR_FILE_PASSWORD_PROTECTION), target, BTDefinitions.XTR_FILE_PASSWORD_PROTECTION, true);
            }
            foreach (string output in Directory.GetDirectories(folder))
            {
                BTUtil.CopyFiles(output, Path.Combine(GetWorkingFolder, Path.GetFileName(output)), "*");
            }
            XmlDocument project = new XmlDocument();
            project.Load(GetProjectXmlFullPath);
            SetProjectXml(project);
        }

        /// <summary>Builds the extras for the device from the working folder, replacing (with clear: in place of) those there.</summary>
        internal void CreateExtrasInExchangeFolder(bool clear)
        {
            if (clear)
            {
                Array.ForEach(Directory.GetFiles(GetExchangeFolder), BTUtil.SafeDeleteFile);
            }
            CreateExtras(GetExchangeFolder);
        }

        /// <summary>Takes the extra (e.g. the localizer's) into the project: its content into its device folder, and among the extras for the device.</summary>
        internal void SaveExtraToExchangeFolder(BTFileInfo extra)
        {
            string target = Path.Combine(GetWorkingFolder, extra.ExtraXmlInfo.Dir);
            BTUtil.SafeDeleteDirectory(target);
            ExtraFileManager.GetExtraContent(extra, target, extra.Pwd, true);
            ExtraFileManager.BuildExtraFile(target, GetExchangeFolder, BTDefinitions.XTR_FILE_PASSWORD_PROTECTION, extra.ExtraXmlInfo);
            SetModifiedProjectStatus();
        }

        internal List<BTFileInfo> GetBTFileInfoListForUpload()
        {
            return new List<BTFileInfo>();
        }

        /// <summary>The extras for the device.</summary>
        internal List<BTFileInfo> GetBTFileInfoListForDownload()
        {
            return Directory.GetFiles(GetExchangeFolder, "*.xtz").Select(file =>
            {
                BTFileInfo info = new BTFileInfo(file, BTDefinitions.XTR_FILE_PASSWORD_PROTECTION);
                info.CreateExtraXMLFileInfo();
                return info;
            }).ToList();
        }

        /// <summary>The device type's firmware, when it has one.</summary>
        internal List<BTFileInfo> GetBTFileInfoListForFwUpdate()
        {
            List<BTFileInfo> files = new List<BTFileInfo>();
            if (_deviceAttributes.FirmwareFile != null && File.Exists(_deviceAttributes.FirmwareFile))
            {
                files.Add(new BTFileInfo(_deviceAttributes.FirmwareFile, null));
            }
            return files;
        }

        /// <summary>Writes the project's extras, zipped, to the file.</summary>
        internal void WriteProjectFile(string fileName)
        {
            string folder = Path.Combine(GetTempFolder, Guid.NewGuid().ToString("N"));
            try
            {
                BTUtil.CreateFolder(folder);
                CreateExtras(folder);
                BTUtil.Zip(fileName, GetPassword(fileName, _deviceAttributes), folder, "*.xtz");
            }
            finally
            {
                BTUtil.SafeDeleteDirectory(folder);
            }
        }

        public void Dispose()
        {
            BTUtil.SafeDeleteDirectory(_folder);
        }

        /// <summary>
        /// Whether the file is a project file of the device type: of one of its extensions and, where
        /// the extension has a check, passing it.
        /// </summary>
        internal static bool IsPrjFileRelatedToDevice(string fileName, DeviceAttributes deviceAttributes)
        {
            foreach (string extensionId in deviceAttributes.ProjectFileExtensions.GetExtensionIdsByFileName(fileName))
            {
                ProjectFileConversion conversion = deviceAttributes.ProjectFileConversions.GetConversion(extensionId);
                if (conversion == null || conversion.CheckFile == null)
                {
                    return true;
                }
                string folder = AppFolderManager.CreateMyTempFolderName();
                try
                {
                    BTUtil.UnzipAll(fileName, deviceAttributes.ProjectFileExtensions.GetExtension(extensionId).Password, folder);
                    if (Check(conversion.CheckFile.ConversionControls, conversion.CheckFile.InputFiles, folder))
                    {
                        return true;
                    }
                }
                catch (Exception ex)
                {
                    LogManager.LogException(ex, "[DeviceDataFlowHelper][IsPrjFileRelatedToDevice]");
                }
                finally
                {
                    BTUtil.SafeDeleteDirectory(folder);
                }
            }
            return false;
        }

        private void ClearWorkingFolder()
        {
            BTUtil.SafeDeleteDirectory(GetWorkingFolder);
            BTUtil.CreateFolder(GetWorkingFolder);
        }

        /// <summary>Builds the project's extras from the working folder into the folder.</summary>
        internal void CreateExtras(string outputFolder)
        {
            SaveProjectXml();
            foreach (string dir in Directory.GetDirectories(GetWorkingFolder))
            {
                string descriptor = Path.Combine(dir, ExtraXmlInfo.FileName);
                ExtraXmlInfo info = File.Exists(descriptor) ? ExtraXmlInfo.Load(descriptor) : new ExtraXmlInfo { Name = Path.GetFileName(dir), Dir = Path.GetFileName(dir) };
                ExtraFileManager.BuildExtraFile(dir, outputFolder, BTDefinitions.XTR_FILE_PASSWORD_PROTECTION, info);
            }
        }

        /// <summary>Runs the conversions of the file's extension whose controls pass, in order.</summary>
        private void ConvertProjectFile(string fileName, string extractFolder)
        {
            foreach (string extensionId in _deviceAttributes.ProjectFileExtensions.GetExtensionIdsByFileName(fileName))
            {
                ProjectFileConversion conversion = _deviceAttributes.ProjectFileConversions.GetConversion(extensionId);
                foreach (ManageFile manage in conversion == null ? new List<ManageFile>() : conversion.ManageFiles.GetManagedFiles)
                {
                    if (!Check(manage.ConversionControls, manage.InputFiles, extractFolder))
                    {
                        continue;
                    }
                    string tmpFolder = Path.Combine(extractFolder, Guid.NewGuid().ToString("N"));
                    BTUtil.CreateFolder(tmpFolder);
                    XmlConverter converter = new XmlConverter();
                    converter.Init(manage.InputFiles.GetFirstFile().GetInputFileName(extractFolder, tmpFolder), manage.ConversionDefinition.RulesFile, Localize.ApplicationResourceManager);
                    string converted = converter.Convert()[0].FullPath;
                    string output = manage.OutputFile.GetOutputFileName(extractFolder);
                    File.Copy(converted, manage.OutputFile.IsAFolder ? Path.Combine(output, Path.GetFileName(converted)) : output, true);
                    BTUtil.SafeDeleteDirectory(tmpFolder);
                }
            }
        }

        /// <summary>Whether every control passes on its input file.</summary>
        private static bool Check(ConversionControls controls, InputFiles inputs, string extractFolder)
        {
            string tmpFolder = Path.Combine(extractFolder, Guid.NewGuid().ToString("N"));
            try
            {
                BTUtil.CreateFolder(tmpFolder);
                foreach (XPathControl control in controls.GetConversionControls.OfType<XPathControl>())
                {
                    XmlDocument input = new XmlDocument();
                    input.Load(inputs.GetFile(control.Id).GetInputFileName(extractFolder, tmpFolder));
                    if (!control.Check(input))
                    {
                        return false;
                    }
                }
                return true;
            }
            finally
            {
                BTUtil.SafeDeleteDirectory(tmpFolder);
            }
        }

        private static string GetPassword(string fileName, DeviceAttributes deviceAttributes)
        {
            ProjectFileExtension extension = deviceAttributes.ProjectFileExtensions.GetExtensionIdsByFileName(fileName)
                .Select(id => deviceAttributes.ProjectFileExtensions.GetExtension(id)).FirstOrDefault(e => !string.IsNullOrEmpty(e.Password));
            return extension == null ? AppAttributes.ProjectPassword : extension.Password;
        }

        private void OnFileChanged()
        {
            if (FileChanged != null)
            {
                FileChanged(this);
            }
        }
    }
}
