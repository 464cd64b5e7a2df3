/*
 * Keeps the plant: a list of device projects (DeviceDataFlowHelper, one per guid), a matching list
 * of PlantDevice records carrying the plant manager's values, the current guid, and the plant file
 * with its status. GetInstance shares one instance. Devices enter through AddDevice (a new or
 * imported project) or OpenPlant, and leave through RemoveDevice or ClearEnvironment. Every helper
 * created here is wired to the handlers, so a device change can mark the plant modified and update
 * its record's name. The file name and status reach listeners through events, taken from the
 * current device when there is one and from the plant otherwise. SavePlant and OpenPlant pass
 * everything through a temporary folder zipped with the application's project password.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using CalraVia.Core.Exceptions;
using CalraVia.Core.FileManagement;
using CalraVia.Core.Resources;
using CalraVia.Core.Utils;
using CalraVia.GUIDirector.Localization;
using CalraVia.GUIDirector.Utilities;
using CalraVia.GUIMasterCommon;
using CalraVia.SVM;
using calravia.WSConfig.Common.StaticManagers;
using Device = CalraVia.GUI.PlantManager.Model.Device;

namespace CalraVia.GUIDirector.DataFlow
{
    /// <summary>
    /// The plant: its devices (each with the project of its DeviceDataFlowHelper, by guid), the
    /// current device, and the plant file. A plant file is a zip (the application's project
    /// password) of plant.xml (GetPlantXml) and, in a folder per device guid, the device's extras.
    /// The file name and status reported are the current device's, else the plant's.
    /// </summary>
    internal class PlantDataFlowHelper
    {
        /// <summary>
        /// Guards the lazy creation in GetInstance.
        /// </summary>
        private static readonly object _lockObj = new object();
        private static PlantDataFlowHelper _instance;
        /// <summary>
        /// Device projects looked up by guid; a temporary helper stays in this list, but GetGuids,
        /// GetProjectNameWithErrors and GetValidationItems skip it.
        /// </summary>
        private readonly List<DeviceDataFlowHelper> _helpers = new List<DeviceDataFlowHelper>();
        /// <summary>
        /// The records written into plant.xml; a helper made only through
        /// CreateDeviceDataFlowHelper has no record here.
        /// </summary>
        private readonly List<PlantDevice> _devices = new List<PlantDevice>();
        /// <summary>
        /// Guid.Empty means no device is current, so reporting falls back to the plant.
        /// </summary>
        private Guid _currentGuid = Guid.Empty;
        private string _plantFile;
        /// <summary>
        /// A new plant starts as NotSaved, becomes Modified on device changes, and becomes Saved
        /// after OpenPlant or SavePlant.
        /// </summary>
        private ProjectStatus _plantStatus = ProjectStatus.NotSaved;

        private PlantDataFlowHelper()
        {
        }

        internal event Action<string> PlantFileNameChanged;
        internal event Action<ProjectStatus> PlantFileStatusChanged;
        internal event Action<List<PlantDevice>> DevicesListChanged;
        internal event Action<string, Guid> ProjectFileNameChanged;
        internal event Action<ProjectStatus, Guid> ProjectFileStatusChanged;
        internal event Action<string> DeviceServicePackMissing;
        internal event Action<Guid, XmlDocument> ProjectXmlModified;
        internal event Action<Guid, string> ProjectNameModified;

        /// <summary>
        /// Created on the first call under the lock; later calls return the same instance until
        /// ReleaseInstance.
        /// </summary>
        internal static PlantDataFlowHelper GetInstance()
        {
            lock (_lockObj)
            {
                return _instance ?? (_instance = new PlantDataFlowHelper());
            }
        }

        /// <summary>
        /// Drops the shared instance so the next GetInstance creates an empty one; it does not call
        /// Dispose, so the old helpers' folders remain unless Dispose ran first.
        /// </summary>
        internal static void ReleaseInstance()
        {
            _instance = null;
        }

        /// <summary>
        /// Looked up on each access; null when no helper has the current guid, which includes
        /// Guid.Empty.
        /// </summary>
        internal DeviceDataFlowHelper CurrentDeviceDataFlowHelper
        {
            get { return GetDeviceDataFlowHelper(_currentGuid); }
        }

        internal DeviceAttributes CurrentDeviceAttribute
        {
            get { return CurrentDeviceDataFlowHelper == null ? null : CurrentDeviceDataFlowHelper.GetDeviceAttributes(); }
        }

        /// <summary>A new device project of the type, with no project yet.</summary>
        internal DeviceDataFlowHelper CreateDeviceDataFlowHelper(Guid guid, string deviceType)
        {
            // An unknown type is rejected before the DeviceDataFlowHelper constructor creates any
            // working folders.
            DeviceAttributes deviceAttributes = AppAttributes.GetDeviceAttributes(deviceType);
            if (deviceAttributes == null)
            {
                throw new BTException((int)ErrorCodes.UnknownDeviceType, Localize.GetString("err.unknownDeviceType", deviceType));
            }
            DeviceDataFlowHelper helper = new DeviceDataFlowHelper(guid, deviceAttributes);
            // Wiring the events here lets each device change reach the plant: file and status
            // changes, a replaced project XML as ProjectXmlModified, and name changes.
            helper.FileChanged += Helper_FileChanged;
            helper.ProjectXmlChanged += h => { if (ProjectXmlModified != null) ProjectXmlModified(h.GetGuid(), h.GetProjectXml()); };
            helper.ProjectNameChanged += Helper_ProjectNameChanged;
            // Added without a PlantDevice record, because AddDevice and OpenPlant add the record
            // separately.
            _helpers.Add(helper);
            return helper;
        }

        internal DeviceDataFlowHelper GetDeviceDataFlowHelper(Guid guid)
        {
            return _helpers.FirstOrDefault(helper => helper.GetGuid() == guid);
        }

        internal void SetCurrentGuid(Guid guid)
        {
            _currentGuid = guid;
        }

        internal Guid GetCurrentGuid()
        {
            return _currentGuid;
        }

        internal List<Guid> GetGuids()
        {
            // Temporary helpers are left out.
            return _helpers.Where(helper => !helper.IsTemporary).Select(helper => helper.GetGuid()).ToList();
        }

        /// <summary>The dictionary of the current device's type.</summary>
        internal TxtResourceManager GetResourceManager()
        {
            TxtResourceManager resourceManager = null;
            if (CurrentDeviceAttribute != null)
            {
                // TryGetValue leaves null when InitResManagers has not loaded this type.
                AppAttributes.GetDeviceTypeResManagers().TryGetValue(CurrentDeviceAttribute.DeviceType.DeviceType, out resourceManager);
            }
            return resourceManager;
        }

        internal void OpenDefaultProject(DeviceDataFlowHelper helper)
        {
            helper.OpenDefaultProject();
        }

        internal void SetDeviceDataFlowHelperTemporary(Guid guid, bool temporary)
        {
            DeviceDataFlowHelper helper = GetDeviceDataFlowHelper(guid);
            if (helper != null)
            {
                helper.IsTemporary = temporary;
            }
        }

        /// <summary>Adds the device to the plant with a new project (DragDrop) or the project file (Import).</summary>
        internal void AddDevice(Device device, string fileName, AddDeviceMode addDeviceMode)
        {
            DeviceDataFlowHelper helper = CreateDeviceDataFlowHelper(device.Guid, device.DeviceType);
            // The record takes the plant manager's values first; its ProjectName is set below from
            // the opened project.
            PlantDevice plantDevice = new PlantDevice(device.Guid) { DeviceType = device.DeviceType };
            Copy(device, plantDevice);
            if (addDeviceMode == AddDeviceMode.Import)
            {
                // Open throws for a file that does not belong to this device type, before the
                // record is added to _devices.
                helper.Open(fileName);
            }
            else
            {
                helper.OpenDefaultProject();
                // A new project takes the name typed in the plant manager; SetProjectName marks it
                // Modified, so NotSaved is restored afterwards.
                helper.SetProjectName(device.ProjectName);
                helper.SetNotSavedProjectStatus();
            }
            string projectName;
            // The project's own name wins when its type has a name path, otherwise the plant
            // manager's name is kept; for example, an imported project named Line2 gives Line2
            // even if the device said Line1.
            plantDevice.ProjectName = helper.GetProjectName(out projectName) ? projectName : device.ProjectName;
            string servicePack = helper.GetDeviceAttributes().ServicePackFile;
            // With a listener subscribed, a configured service pack file that does not exist is
            // only reported; otherwise the configured path fills ServicePack when the plant
            // manager left it empty.
            if (servicePack != null && !File.Exists(servicePack) && DeviceServicePackMissing != null)
            {
                DeviceServicePackMissing(device.DeviceType);
            }
            else if (servicePack != null && string.IsNullOrEmpty(plantDevice.ServicePack))
            {
                plantDevice.ServicePack = servicePack;
            }
            _devices.Add(plantDevice);
            // Each added device makes the plant Modified, and listeners receive a copy of the new
            // list.
            SetPlantStatus(ProjectStatus.Modified);
            OnDevicesListChanged();
        }

        internal void RemoveDevice(Guid guid)
        {
            DeviceDataFlowHelper helper = GetDeviceDataFlowHelper(guid);
            if (helper != null)
            {
                // Removed from the list before Dispose deletes its folders, so later lookups by
                // this guid return null.
                _helpers.Remove(helper);
                helper.Dispose();
            }
            if (_currentGuid == guid)
            {
                _currentGuid = Guid.Empty;
            }
            // The status and list events fire only when a record was removed; a guid that has only
            // a helper is dropped without them.
            if (_devices.RemoveAll(device => device.Guid == guid) > 0)
            {
                SetPlantStatus(ProjectStatus.Modified);
                OnDevicesListChanged();
            }
        }

        /// <summary>Takes the plant manager's values of the device; the plant is modified when one changed.</summary>
        internal void UpdateDevice(Device device)
        {
            // A null device or an unknown guid changes nothing.
            PlantDevice plantDevice = device == null ? null : _devices.FirstOrDefault(d => d.Guid == device.Guid);
            // Copy returns true only when a copied value differs, so repeating an update with the
            // same values leaves the plant status alone.
            if (plantDevice != null && Copy(device, plantDevice))
            {
                SetPlantStatus(ProjectStatus.Modified);
            }
            // The name is compared separately because Copy does not touch ProjectName.
            if (plantDevice != null && device.ProjectName != plantDevice.ProjectName)
            {
                SetProjectName(device.Guid, device.ProjectName);
            }
        }

        /// <summary>
        /// Updates the record directly, then the helper; the helper raises ProjectNameChanged only
        /// when its name node exists and differs, and Helper_ProjectNameChanged then writes the
        /// same name to the record again.
        /// </summary>
        internal void SetProjectName(Guid guid, string projectName)
        {
            PlantDevice plantDevice = _devices.FirstOrDefault(d => d.Guid == guid);
            if (plantDevice != null)
            {
                plantDevice.ProjectName = projectName;
            }
            DeviceDataFlowHelper helper = GetDeviceDataFlowHelper(guid);
            if (helper != null)
            {
                helper.SetProjectName(projectName);
            }
        }

        /// <summary>The names of the projects the validation found errors in.</summary>
        internal List<string> GetProjectNameWithErrors()
        {
            // Falls back to the file name when the project's type has no name path; for example,
            // an unsaved project without one shows the localized new-project name.
            return _helpers.Where(helper => !helper.IsTemporary && helper.HasErrors).Select(helper =>
            {
                string name;
                return helper.GetProjectName(out name) ? name : helper.FileName;
            }).ToList();
        }

        /// <summary>
        /// &lt;plant&gt;&lt;device guid="" type="" id="" project="" mac="" ip="" passwordOpen="" servicePack=""
        /// peEnabled="" peBaseAddress="" peLowAddress="" peHighAddress="" piEnabled="" piBaseAddress=""
        /// piLowAddress="" piHighAddress=""/&gt;...&lt;/plant&gt;
        /// </summary>
        internal XmlDocument GetPlantXml()
        {
            XmlDocument plant = new XmlDocument();
            XmlElement root = (XmlElement)plant.AppendChild(plant.CreateElement("plant"));
            foreach (PlantDevice device in _devices)
            {
                XmlElement element = (XmlElement)root.AppendChild(plant.CreateElement("device"));
                // Flat name/value pairs read two at a time below; XmlConvert writes booleans as
                // true/false and integers in invariant form, which is what ReadDevice parses back.
                string[] values =
                {
                    "guid", device.Guid.ToString(), "type", device.DeviceType, "id", device.DeviceId, "project", device.ProjectName,
                    "mac", device.MacAddress, "ip", device.IPAddress, "passwordOpen", device.PasswordOpen, "servicePack", device.ServicePack,
                    "peEnabled", XmlConvert.ToString(device.PEEnabled), "peBaseAddress", XmlConvert.ToString(device.PEBaseAddress),
                    "peLowAddress", XmlConvert.ToString(device.PELowAddress), "peHighAddress", XmlConvert.ToString(device.PEHighAddress),
                    "piEnabled", XmlConvert.ToString(device.PIEnabled), "piBaseAddress", XmlConvert.ToString(device.PIBaseAddress),
                    "piLowAddress", XmlConvert.ToString(device.PILowAddress), "piHighAddress", XmlConvert.ToString(device.PIHighAddress)
                };
                for (int i = 0; i < values.Length; i += 2)
                {
                    // A null value becomes an empty attribute, so every device element carries all
                    // sixteen attributes.
                    element.SetAttribute(values[i], values[i + 1] ?? string.Empty);
                }
            }
            return plant;
        }

        internal List<SVMValidationItem> GetValidationItems()
        {
            // ProjectName stays null when the project has no name path.
            return _helpers.Where(helper => !helper.IsTemporary).Select(helper =>
            {
                string name;
                helper.GetProjectName(out name);
                return new SVMValidationItem { Guid = helper.GetGuid(), DeviceType = helper.GetDeviceAttributes().DeviceType.DeviceType, ProjectName = name, Project = helper.GetProjectXml() };
            }).ToList();
        }

        /// <summary>Whether the current device's project (the plant, with none current) has changed since it was saved.</summary>
        internal bool IsModified()
        {
            // For example, with device A current and its status Saved, this is false even when the
            // plant itself is Modified.
            return (CurrentDeviceDataFlowHelper == null ? _plantStatus : CurrentDeviceDataFlowHelper.Status) == ProjectStatus.Modified;
        }

        internal bool IsPlantModified()
        {
            return _plantStatus == ProjectStatus.Modified;
        }

        /// <summary>Whether the current device's project (the plant, with none current) has a file.</summary>
        internal bool IsSaved()
        {
            return CurrentDeviceDataFlowHelper == null ? _plantFile != null : CurrentDeviceDataFlowHelper.IsSaved;
        }

        internal void SetNotSavedProjectStatus()
        {
            // Requires a current device.
            CurrentDeviceDataFlowHelper.SetNotSavedProjectStatus();
        }

        internal void ResetFileName()
        {
            if (CurrentDeviceDataFlowHelper != null)
            {
                // With a device current, only that device's file name is reset and the plant file
                // stays.
                CurrentDeviceDataFlowHelper.ResetFileName();
                return;
            }
            _plantFile = null;
            UpdateFileNameAndStatus();
        }

        /// <summary>Reports the file name and status shown: the current device's, else the plant's.</summary>
        internal void UpdateFileNameAndStatus()
        {
            DeviceDataFlowHelper helper = CurrentDeviceDataFlowHelper;
            if (helper != null)
            {
                // Reuses the helper handler, which reports here because this helper is the current
                // one.
                Helper_FileChanged(helper);
                return;
            }
            // A plant without a file shows the localized new-plant name.
            if (PlantFileNameChanged != null) PlantFileNameChanged(_plantFile == null ? Localize.GetString("newPlant") : Path.GetFileName(_plantFile));
            if (PlantFileStatusChanged != null) PlantFileStatusChanged(_plantStatus);
        }

        /// <summary>Reports the file names again, in the current language.</summary>
        internal void ChangeLanguage()
        {
            // Reporting again re-localizes the names, because the new-plant and new-project names
            // come from Localize.
            UpdateFileNameAndStatus();
        }

        internal string GetDeviceLanguage()
        {
            // Null when the project has no language element or attribute; requires a current
            // device.
            return CurrentDeviceDataFlowHelper.GetLanguageAttribute("language");
        }

        internal string GetDevicePackageId()
        {
            return CurrentDeviceDataFlowHelper.GetLanguageAttribute("packageId");
        }

        internal void SetDeviceLanguage(string language)
        {
            // Creates the language element along its path when it is missing and marks the project
            // Modified.
            CurrentDeviceDataFlowHelper.SetLanguageAttributes(new Dictionary<string, string> { { "language", language } });
        }

        /// <summary>Writes the language package the localizer chose into the current device's project.</summary>
        internal void SetLinguisticGroup()
        {
            // SetLanguageAttributes writes a null AppAttributes value as an empty attribute.
            CurrentDeviceDataFlowHelper.SetLanguageAttributes(new Dictionary<string, string>
            {
                { "group", AppAttributes.LanguageGroup }, { "packageId", AppAttributes.LanguagePackageId }, { "vv", AppAttributes.LangGroupVV },
                { "rr", AppAttributes.LangGroupRR }, { "bb", AppAttributes.LangGroupBB }, { "languages", AppAttributes.LanguageNum }
            });
        }

        /// <summary>Takes the extra into the current device's project; nothing for none.</summary>
        internal void SaveExtraToExchangeFolder(BTFileInfo extra)
        {
            if (extra != null)
            {
                CurrentDeviceDataFlowHelper.SaveExtraToExchangeFolder(extra);
            }
        }

        internal void NewPlant()
        {
            // Disposes every device project before the plant is reset.
            ClearEnvironment(true);
            _plantFile = null;
            SetPlantStatus(ProjectStatus.NotSaved);
            OnDevicesListChanged();
        }

        /// <summary>Opens the plant file the user picks in place of the plant; false when none is picked.</summary>
        internal bool OpenPlant(string title, Form owner, out bool cancel, out bool no)
        {
            no = false;
            // The dialog sets cancel; no stays false in this overload.
            string fileName = DialogsManager.OpenPlant(title, owner, out cancel);
            if (cancel)
            {
                return false;
            }
            OpenPlant(fileName);
            return true;
        }

        /// <summary>Opens the plant file in place of the plant.</summary>
        internal void OpenPlant(string fileName)
        {
            string folder = AppFolderManager.CreateMyTempFolderName();
            try
            {
                // A failure here or while loading devices goes to the catch, which replaces
                // everything with a new empty plant.
                BTUtil.UnzipAll(fileName, AppAttributes.ProjectPassword, folder);
                XmlDocument plant = new XmlDocument();
                plant.Load(Path.Combine(folder, "plant.xml"));
                // The old devices are removed before the file's devices are created, so their
                // guids cannot collide with the new ones.
                ClearEnvironment(true);
                foreach (XmlElement element in plant.DocumentElement.SelectNodes("device"))
                {
                    // ReadDevice throws on a bad guid, or on a boolean or integer attribute that
                    // XmlConvert cannot parse, such as an empty peBaseAddress.
                    PlantDevice device = ReadDevice(element);
                    DeviceDataFlowHelper helper = CreateDeviceDataFlowHelper(device.Guid, device.DeviceType);
                    // SavePlant zipped each device's extras under a folder named by its guid; an
                    // unknown type throws in CreateDeviceDataFlowHelper.
                    helper.FillDataFlowFoldersFromProjectExtras(Path.Combine(folder, device.Guid.ToString()));
                    // Freshly loaded projects count as saved; the status change fires FileChanged,
                    // but Saved does not mark the plant Modified.
                    helper.SetStatus(ProjectStatus.Saved);
                    _devices.Add(device);
                }
            }
            catch (Exception ex)
            {
                LogManager.LogException(ex, "[PlantDataFlowHelper][OpenPlant]");
                NewPlant();
                // A BTException is rethrown as it is; any other failure becomes a generic
                // plant-not-valid error.
                throw ex as BTException ?? new BTException((int)ErrorCodes.PlantFileNotValid, Localize.GetString("err.unableOpenPlant"));
            }
            finally
            {
                BTUtil.SafeDeleteDirectory(folder);
            }
            // Reached only on success, because the catch always throws.
            _plantFile = fileName;
            SetPlantStatus(ProjectStatus.Saved);
            OnDevicesListChanged();
        }

        /// <summary>
        /// Saves the plant to its file, asking for one when it has none or with saveAs; with
        /// isConfirmAsked the user is asked first (no: not saved; cancel: neither).
        /// </summary>
        internal void SavePlant(string title, Form owner, bool isConfirmAsked, bool isSaveAs, out bool cancel, out bool no)
        {
            cancel = no = false;
            if (isConfirmAsked)
            {
                // Yes goes on to save; No and Cancel return with the matching flag set.
                DialogResult answer = MessageBox.Show(owner, Localize.GetString("askSavePlant"), title, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
                no = answer == DialogResult.No;
                cancel = answer == DialogResult.Cancel;
                if (no || cancel)
                {
                    return;
                }
            }
            string fileName = _plantFile;
            if (isSaveAs || fileName == null)
            {
                // A plant dialog gets no suggested name.
                fileName = DialogsManager.SavePlant(string.Empty, owner, out cancel);
                if (cancel)
                {
                    return;
                }
            }
            SavePlant(fileName);
        }

        /// <summary>Writes the plant to the file, which becomes the plant's.</summary>
        internal void SavePlant(string fileName)
        {
            string folder = AppFolderManager.CreateMyTempFolderName();
            try
            {
                BTUtil.CreateFolder(folder);
                // plant.xml goes at the zip root and each device's extras go under its guid, which
                // is the layout OpenPlant reads back.
                GetPlantXml().Save(Path.Combine(folder, "plant.xml"));
                List<BTUtil.MyZipEntry> entries = new List<BTUtil.MyZipEntry> { new BTUtil.MyZipEntry(Path.Combine(folder, "plant.xml"), string.Empty) };
                foreach (PlantDevice device in _devices)
                {
                    string deviceFolder = Path.Combine(folder, device.Guid.ToString());
                    BTUtil.CreateFolder(deviceFolder);
                    // Each record must have a helper; CreateExtras first writes the project XML
                    // into the helper's working folder.
                    GetDeviceDataFlowHelper(device.Guid).CreateExtras(deviceFolder);
                    entries.AddRange(Directory.GetFiles(deviceFolder).Select(file => new BTUtil.MyZipEntry(file, device.Guid.ToString())));
                }
                BTUtil.Zip(fileName, AppAttributes.ProjectPassword, entries);
            }
            finally
            {
                BTUtil.SafeDeleteDirectory(folder);
            }
            // Devices are marked Saved only after the zip is written; if zipping throws, the
            // statuses and the plant file stay as they were.
            _devices.ForEach(device => GetDeviceDataFlowHelper(device.Guid).SetStatus(ProjectStatus.Saved));
            _plantFile = fileName;
            SetPlantStatus(ProjectStatus.Saved);
        }

        /// <summary>Opens the project file the user picks into the device; false when none is picked or it cannot be opened.</summary>
        internal bool Import(Form owner, Guid guid)
        {
            bool cancel;
            string fileName = DialogsManager.OpenPrj(out cancel);
            if (cancel)
            {
                return false;
            }
            try
            {
                // Also throws when no helper has the guid; the catch turns any failure into a
                // warning message.
                GetDeviceDataFlowHelper(guid).Open(fileName);
                return true;
            }
            catch (Exception ex)
            {
                LogManager.LogException(ex, "[PlantDataFlowHelper][Import]");
                MessageBox.Show(owner, ErrorManager.GetErrorMessage(ex, Localize.ApplicationResourceManager), AppAttributes.SoftwareFriendlyName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }
        }

        /// <summary>Saves the device's project to its file (to a file the user picks with isSaveAs); with isConfirmAsked the user is asked first.</summary>
        internal void Export(Form owner, Guid guid, bool isSaveAs, bool isConfirmAsked)
        {
            // Any answer other than Yes skips saving.
            if (isConfirmAsked && MessageBox.Show(owner, Localize.GetString("askSaveProject"), AppAttributes.SoftwareFriendlyName, MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
            {
                return;
            }
            bool cancel, ok;
            // The cancel and ok results are discarded.
            GetDeviceDataFlowHelper(guid).Save(owner, isSaveAs, out cancel, out ok);
        }

        /// <summary>No device is current any more; with removeDevices the plant's devices go too.</summary>
        internal void ClearEnvironment(bool removeDevices)
        {
            // Without removeDevices only the current selection is cleared, and the plant's name
            // and status are then reported.
            _currentGuid = Guid.Empty;
            if (removeDevices)
            {
                _helpers.ForEach(helper => helper.Dispose());
                _helpers.Clear();
                _devices.Clear();
            }
            UpdateFileNameAndStatus();
        }

        internal void Dispose()
        {
            // Deletes each device's folders; the PlantDevice records stay.
            _helpers.ForEach(helper => helper.Dispose());
            _helpers.Clear();
        }

        private void Helper_FileChanged(DeviceDataFlowHelper helper)
        {
            Guid guid = helper.GetGuid();
            // Only a Modified status of a device that has a record marks the plant; Saved,
            // NotSaved or a helper without a record leaves it unchanged.
            if (helper.Status == ProjectStatus.Modified && _devices.Any(device => device.Guid == guid))
            {
                SetPlantStatus(ProjectStatus.Modified);
            }
            // Changes to other devices are not reported, so the shown name and status follow the
            // current device.
            if (guid != _currentGuid)
            {
                return;
            }
            if (ProjectFileNameChanged != null) ProjectFileNameChanged(helper.FileName, guid);
            if (ProjectFileStatusChanged != null) ProjectFileStatusChanged(helper.Status, guid);
        }

        private void Helper_ProjectNameChanged(DeviceDataFlowHelper helper, string projectName)
        {
            // Keeps the record's project name, written as plant.xml's project attribute, in step
            // with the project XML.
            PlantDevice device = _devices.FirstOrDefault(d => d.Guid == helper.GetGuid());
            if (device != null)
            {
                device.ProjectName = projectName;
            }
            if (ProjectNameModified != null)
            {
                ProjectNameModified(helper.GetGuid(), projectName);
            }
        }

        private void SetPlantStatus(ProjectStatus status)
        {
            _plantStatus = status;
            // Reported immediately only when the plant is what is shown; with a device current,
            // the status is just stored.
            if (CurrentDeviceDataFlowHelper == null)
            {
                UpdateFileNameAndStatus();
            }
        }

        private void OnDevicesListChanged()
        {
            if (DevicesListChanged != null)
            {
                // Listeners get a copy, so later changes to _devices do not alter the list they
                // hold.
                DevicesListChanged(new List<PlantDevice>(_devices));
            }
        }

        /// <summary>Copies the plant manager's values; true when one changed.</summary>
        private static bool Copy(Device device, PlantDevice plantDevice)
        {
            string before = Describe(plantDevice);
            plantDevice.DeviceId = device.Id;
            plantDevice.MacAddress = device.MacAddress;
            plantDevice.IPAddress = device.IPAddress;
            plantDevice.PasswordOpen = device.PasswordOpen;
            plantDevice.ServicePack = device.ServicePack;
            plantDevice.PEEnabled = device.PEEnabled;
            plantDevice.PEBaseAddress = device.PEBaseAddress;
            plantDevice.PELowAddress = device.PELowAddress;
            plantDevice.PEHighAddress = device.PEHighAddress;
            plantDevice.PIEnabled = device.PIEnabled;
            plantDevice.PIBaseAddress = device.PIBaseAddress;
            plantDevice.PILowAddress = device.PILowAddress;
            plantDevice.PIHighAddress = device.PIHighAddress;
            return before != Describe(plantDevice);
        }

        private static string Describe(PlantDevice d)
        {
            // ProjectName and DeviceType are not part of this text, so a change to either does not
            // count here.
            return string.Join("|", d.DeviceId, d.MacAddress, d.IPAddress, d.PasswordOpen, d.ServicePack, d.PEEnabled, d.PEBaseAddress, d.PELowAddress,
                               d.PEHighAddress, d.PIEnabled, d.PIBaseAddress, d.PILowAddress, d.PIHighAddress);
        }

        private static PlantDevice ReadDevice(XmlElement element)
        {
            // new Guid throws on a missing or malformed guid attribute.
            return new PlantDevice(new Guid(element.GetAttribute("guid")))
            {
                DeviceType = element.GetAttribute("type"),
                DeviceId = element.GetAttribute("id"),
                ProjectName = element.GetAttribute("project"),
                MacAddress = element.GetAttribute("mac"),
                IPAddress = element.GetAttribute("ip"),
                PasswordOpen = element.GetAttribute("passwordOpen"),
                ServicePack = element.GetAttribute("servicePack"),
                PEEnabled = XmlConvert.ToBoolean(element.GetAttribute("peEnabled")),
                PEBaseAddress = XmlConvert.ToInt32(element.GetAttribute("peBaseAddress")),
                PELowAddress = XmlConvert.ToInt32(element.GetAttribute("peLowAddress")),
                PEHighAddress = XmlConvert.ToInt32(element.GetAttribute("peHighAddress")),
                PIEnabled = XmlConvert.ToBoolean(element.GetAttribute("piEnabled")),
                PIBaseAddress = XmlConvert.ToInt32(element.GetAttribute("piBaseAddress")),
                PILowAddress = XmlConvert.ToInt32(element.GetAttribute("piLowAddress")),
                PIHighAddress = XmlConvert.ToInt32(element.GetAttribute("piHighAddress"))
            };
        }
    }
}
