/*
 * Builds and runs multi-device protocol sessions. A single shared instance holds one
 * MultiDeviceInfo, which callers fill with one SingleDeviceInfo per device and its protocol
 * operations, then hand to the protocol manager's GUI. The usual order is
 * InitializeMultiDeviceInfo (which resets the session itself), then one of the upload, download,
 * device-info or firmware calls; each of these runs ExecProtocolOperation on that same object. For
 * downloads, SetupExtraForDownloadOperation first produces the converted project files that
 * InitializeMultiDeviceInfo puts at the head of each device's file list. After an upload, each
 * device that finished all its operations has its received files unpacked, its project converted
 * and its data-flow folders refilled.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using CalraVia.Core.Exceptions;
using CalraVia.Core.FileManagement;
using CalraVia.Core.Utils;
using calravia.WSConfig.Common.StaticManagers;
using CalraVia.GUIDirector.DataFlow;
using CalraVia.GUIDirector.Protocol.ProtocolManagers;
using CalraVia.GUIDirector.Utilities;
using CalraVia.GUIMasterCommon;
using CalraVia.Protocol.ProtocolManager;
using CalraVia.Protocol.ProtocolManager.Common;
using CalraVia.Protocol.ProtocolManager.Common.Model;
using CalraVia.Protocol.ProtocolManager.Model;
using CalraVia.GUI.PlantManager.Model;
using System.Windows.Forms;
using System.Linq;

namespace CalraVia.GUIDirector.Protocol
{
    /// <summary>
    /// Process-wide singleton. The constructor is private, so GetInstance is the only way in, and
    /// all callers share one session object until it is reset or the instance is released.
    /// </summary>
    internal class ProtocolHelperMultiConfigurator
    {
        /// <summary>
        /// Guards only the lazy creation in GetInstance.
        /// </summary>
        private static readonly object _lockObj = new object();

        private static ProtocolHelperMultiConfigurator _instance;

        /// <summary>
        /// Created once per instance and used by ExecProtocolOperation for every GUI session.
        /// </summary>
        private readonly CalraVia.Protocol.ProtocolManager.ProtocolManager _protocolManager;

        /// <summary>
        /// ResetMultiDeviceInfo replaces this object rather than clearing it. A reference taken
        /// earlier through the MultiDeviceInfo property therefore keeps pointing at the previous
        /// session's data.
        /// </summary>
        private MultiDeviceInfo _multiDeviceInfo;

        internal MultiDeviceInfo MultiDeviceInfo
        {
            get
            {
                return _multiDeviceInfo;
            }
        }

        internal static ProtocolHelperMultiConfigurator GetInstance()
        {
            lock (_lockObj)
            {
                // The first call creates the instance; later calls return that same one until
                // ReleaseInstance clears it.
                return _instance ?? (_instance = new ProtocolHelperMultiConfigurator());
            }
        }

        internal static void ReleaseInstance()
        {
            // The next GetInstance call builds a fresh object, with a new protocol manager and an
            // empty session.
            _instance = null;
        }

        private ProtocolHelperMultiConfigurator()
        {
            _protocolManager = new CalraVia.Protocol.ProtocolManager.ProtocolManager();
            _multiDeviceInfo = new MultiDeviceInfo();
            // Debug mode is read here and again on each reset, so a change in global properties
            // only affects sessions built afterwards.
            _multiDeviceInfo.DebugMode = GlobalProperties.GetDebugMode();
        }
    
        /// <summary>
        /// Records the device and sets the session's protocol provider from its concrete type. The
        /// four checks are independent, so every add overwrites the provider: adding a BTESU2
        /// device and then a NOSBAD one leaves NosBad. A device of none of the four types is still
        /// added, but the provider stays as it was.
        /// </summary>
        internal void AddSingleDeviceInfo(SingleDeviceInfo singleDeviceInfo)
        {
            if (singleDeviceInfo is BTESU2SingleDeviceInfo)
            {
                _multiDeviceInfo.ManagedProtocolProvider = ManagedProtocolProvider.BTEsu2;
            }
            if (singleDeviceInfo is BTESU3SingleDeviceInfo)
            {
                _multiDeviceInfo.ManagedProtocolProvider = ManagedProtocolProvider.BTEsu3;
            }
            if (singleDeviceInfo is NOSBADSingleDeviceInfo)
            {
                _multiDeviceInfo.ManagedProtocolProvider = ManagedProtocolProvider.NosBad;
            }
            if (singleDeviceInfo is PISingleDeviceInfo)
            {
                _multiDeviceInfo.ManagedProtocolProvider = ManagedProtocolProvider.PiDevice;
            }
            _multiDeviceInfo.AddDevice(singleDeviceInfo);
        }

        #region Operazioni di alto livello dell'upload/download

        #region Creazione di informazioni sulle operazioni di protocollo

        [Obsolete]
        private static List<ProtocolOperationInfo> CreateProtocolOperationInfo(DeviceDataFlowHelper deviceDataFlowHelper, DeviceAttributes deviceAttributes, OperationType operationType, 
            List<BTFileInfo> fileList, List<ExtraFileRule> extraRules)
        {
            switch (deviceAttributes.Protocol)
            {
                case ManagedProtocolProvider.BTEsu2:
                case ManagedProtocolProvider.BTEsu3:
                    return new List<ProtocolOperationInfo>()
                                {
                                    CreateBTESUProtocolOperationInfo(operationType, fileList, extraRules)
                                };
                case ManagedProtocolProvider.NosBad:
                    return CreateNOSBADProtocolOperationInfo(operationType, fileList, extraRules, deviceDataFlowHelper.GetExchangeFolder, deviceAttributes.StaticResourcesFolder);
                default:
                    throw new NotImplementedException();
            }
        }

        [Obsolete]
        private static List<ProtocolOperationInfo> CreateNOSBADProtocolOperationInfo(OperationType operationType,
            List<BTFileInfo> fileList, List<ExtraFileRule> extraRules, string exchangeFolder, string staticResourcesFolder)
        {
            List<ProtocolOperationInfo> operationInfos = new List<ProtocolOperationInfo>();
            switch (operationType)
            {
                case OperationType.Download:
                    {
                        List<BTFileInfo> extraFileListForInit = new List<BTFileInfo>();
                        string locExtraFileName = Path.Combine(exchangeFolder, string.Format("{0}.xtz", "loc"));
                        if (File.Exists(locExtraFileName))
                        {
                            BTFileInfo locFileInfo = new BTFileInfo(locExtraFileName, BTDefinitions.XTR_FILE_PASSWORD_PROTECTION);
                            locFileInfo.CreateExtraXMLFileInfo();
                            extraFileListForInit.Add(locFileInfo);
                        }
                        if (Directory.Exists(staticResourcesFolder))
                        {
                            string[] extraFilesList = Directory.GetFiles(staticResourcesFolder, "*.xtz", SearchOption.TopDirectoryOnly);
                            foreach (string fullPathXtzFile in extraFilesList)
                            {
                                BTFileInfo extraFileInfo = new BTFileInfo(fullPathXtzFile, BTDefinitions.XTR_FILE_PASSWORD_PROTECTION);
                                extraFileInfo.CreateExtraXMLFileInfo();
                                extraFileListForInit.Add(extraFileInfo);
                            }
                        }
                        ProtocolOperationInfo beginningOperation = new ProtocolOperationInfo(OperationType.Init, extraFileListForInit);
                        ProtocolOperationInfo downloadOperation = new ProtocolOperationInfo(OperationType.Download, fileList, 5000);
                        if (extraRules != null)
                        {
                            extraRules.ForEach(rule => downloadOperation.AddRuleTx(rule.Dir, rule.TxAction, rule.ConfDependent));
                        }
                        ProtocolOperationInfo endingOperation = new ProtocolOperationInfo(OperationType.Finalize);
                        operationInfos.Add(beginningOperation);
                        operationInfos.Add(downloadOperation);
                        operationInfos.Add(endingOperation);
                        break;
                    }
                case OperationType.UpdateFirmware:
                    {
                        ProtocolOperationInfo updateFwOperation = new ProtocolOperationInfo(OperationType.UpdateFirmware);
                        operationInfos.Add(updateFwOperation);
                        break;
                    }
            }
            return operationInfos;
        }

        [Obsolete]
        private static ProtocolOperationInfo CreateBTESUProtocolOperationInfo(OperationType operationType, List<BTFileInfo> fileList,
            List<ExtraFileRule> extraRules)
        {
            switch (operationType)
            {
                case OperationType.Upload:
                    {
                        ProtocolOperationInfo uploadOperation = new ProtocolOperationInfo(OperationType.Upload, fileList, 5000);
                        uploadOperation.CodeBaseForUploadedFiles = AppFolderManager.GetFolder(FolderTypes.Upload);
                        if (extraRules != null)
                        {
                            extraRules.ForEach(rule => uploadOperation.AddRuleRx(rule.Dir, rule.RxAction));
                        }
                        return uploadOperation;
                    }
                case OperationType.Connect:
                    {
                        return new ProtocolOperationInfo(OperationType.Connect);
                    }
                case OperationType.Download:
                    {
                        ProtocolOperationInfo downloadOperation = new ProtocolOperationInfo(OperationType.Download, fileList, 5000);
                        if (extraRules != null)
                        {
                            extraRules.ForEach(rule => downloadOperation.AddRuleTx(rule.Dir, rule.TxAction, rule.ConfDependent));
                        }
                        return downloadOperation;
                    }
                case OperationType.UpdateFirmware:
                    {
                        ProtocolOperationInfo updateFwOperation = new ProtocolOperationInfo(OperationType.UpdateFirmware, fileList);
                        updateFwOperation.XtrFilesRulesTx = extraRules;
                        return updateFwOperation;
                    }
                default:
                    throw new NotImplementedException();
            }
        }

        #endregion

        /// <summary>
        /// Starts a new session object. Devices, operations and allowed protocols from the previous
        /// session are dropped, and debug mode is read again.
        /// </summary>
        internal void ResetMultiDeviceInfo()
        {
            _multiDeviceInfo = new MultiDeviceInfo();
            _multiDeviceInfo.DebugMode = GlobalProperties.GetDebugMode();
        }

        /// <summary>
        /// Overwrites the protocols the GUI may use for this session. InitializeMultiDeviceInfo can
        /// call it twice, and the second call wins.
        /// </summary>
        internal void SetAllowedProtocol(SupportedProtocol protocol)
        {
            _multiDeviceInfo.DefaultAllowedProtocols = protocol;
        }

        /// <summary>
        /// Exactly one device allows every protocol. Any other count, zero included, allows
        /// Ethernet only.
        /// </summary>
        internal static SupportedProtocol CreateDefaultAllowedProtocol(int numberOfDevices, OperationType operationType)
        {
            if (numberOfDevices == 1)
            {
                return SupportedProtocol.SupportedProtocolAll;
            }
            return SupportedProtocol.SupportedProtocolEthernet;
        }

        /// <summary>
        /// Copies a plant device's connection identity (guid, MAC and IP addresses, open password,
        /// service pack path) onto the protocol-level device record.
        /// </summary>
        private static void SetCommonSingleDeviceInfoProperties(SingleDeviceInfo singleDeviceInfo, Guid guid, string macAddress, string ipAddress, string passwordOpen,
            string servicePackFullPath)
        {
            singleDeviceInfo.Guid = guid;
            singleDeviceInfo.MacAddress = macAddress;
            singleDeviceInfo.IpAddress = ipAddress;
            singleDeviceInfo.OpenPassword = passwordOpen;
            singleDeviceInfo.ServicePackFullPath = servicePackFullPath;
        }
        #endregion

        #region Comunicazione con sirius



        /// <summary>
        /// Runs the upload session, then post-processes every device whose operations all
        /// succeeded; devices that failed are passed over. The returned flag is the GUI's overall
        /// result and is not changed by the post-processing. An exception while processing one
        /// device ends the loop for the remaining devices, after that device's scratch folder has
        /// been deleted. projectXml stays null unless the app runs as mono-configurator.
        /// </summary>
        internal bool UploadConfiguration(Form parent, PlantDataFlowHelper plantDataFlowHelper, out XmlDocument projectXml)
        {
            projectXml = null;
            bool operationsCorrectlyCompleted = ExecProtocolOperation(parent);
            // Iterates the same session object the GUI has just filled with results.
            foreach (SingleDeviceInfo singleDeviceInfo in this.MultiDeviceInfo.DeviceInfos)
            {
                if (singleDeviceInfo.AllOperationsCompletedWithSuccess())
                {
                    // Each device gets its own scratch folder, which the finally block removes
                    // whether processing succeeds or throws.
                    string myTmpFolder = AppFolderManager.CreateMyTempFolderName();
                    try
                    {
                        BTUtil.CreateFolder(myTmpFolder);
                        Guid deviceGuid = singleDeviceInfo.Guid;
                        DeviceDataFlowHelper deviceDataFlowHelper = plantDataFlowHelper.GetDeviceDataFlowHelper(deviceGuid);
                        DeviceAttributes deviceAttributes = deviceDataFlowHelper.GetDeviceAttributes();
                        ProtocolManagerBase pmb = GetProtocolManagerBaseInstance(deviceAttributes);
                        // Received files are read from this device's Upload operation.
                        ProtocolOperationInfo operationInfo = ProtocolManagerBase.GetOperationInfoByType(singleDeviceInfo.Operations, OperationType.Upload);
                        BTFileInfo projectFile = null;
                        // The project is the received file in binary XML format, or the one whose
                        // extra directory is "0"; if several match, the last one wins. Every other
                        // received file is copied, overwriting any existing copy, into the scratch
                        // folder so it can be rebuilt as data-flow content.
                        foreach (BTFileInfo fileInfo in operationInfo.FileListRx)
                        {
                            //estrai il progetto
                            if (fileInfo.FileType == BTFileInfo.BTFileType.XmlFileBinaryFormat || fileInfo.ExtraXmlInfo.Dir == "0")
                            {
                                projectFile = fileInfo;
                            }
                            else //non è il progetto quindi sposta il file nella cartella temporanea
                            {
                                string file = Path.GetFileName(fileInfo.FullPath);
                                string newLoc = Path.Combine(myTmpFolder, file);
                                File.Copy(fileInfo.FullPath, newLoc, true);
                            }
                        }

                        // Without a project file the device cannot be rebuilt, so processing stops
                        // with an exception.
                        if (projectFile == null)
                        {
                            throw new BTException("", "cannot find project file into uploaded files!");
                        }

                        //Rinomina gli extra nei corrispettivi nomi contenuti
                        RenameExtrasWithDir(myTmpFolder);
                        //Estrai progetto dal file delle operazioni
                        XmlDocument docXmlUploadedConfiguration;
                        // The device's protocol manager reads the configuration XML out of the
                        // project file. The conversion step that follows is driven by the device
                        // attributes and produces the document used from here on.
                        pmb.ExtractConfExtraContent(projectFile, out docXmlUploadedConfiguration);                       
                        XmlDocument docXmlUploadedConfigurationConverted;
                        ConversionsRunner.ExecXmlConversion(deviceAttributes, ConversionsRunner.ConversionType.Upload, 
                            docXmlUploadedConfiguration, out docXmlUploadedConfigurationConverted);                        

                        // Must run before FillDataFlowFoldersFromProjectExtras. It packs the
                        // converted project.xml into an extra, with the scratch folder as the
                        // target, next to the renamed extras, so the fill step sees the project
                        // together with them.
                        CreateProjectExtra(myTmpFolder, docXmlUploadedConfigurationConverted, deviceDataFlowHelper.GetProjectExtraDir);
                        // Reads the scratch folder, which now holds the renamed extras plus the
                        // project extra, into the device's data-flow folders.
                        deviceDataFlowHelper.FillDataFlowFoldersFromProjectExtras(myTmpFolder);
                        // Text conversion runs last, on the folders that were just filled.
                        ConversionsRunner.ExecTxtConversionForUpload(deviceDataFlowHelper, deviceAttributes);
                        if (AppAttributes.IsMonoConfigurator())
                        {
                            // In mono-configurator mode the caller receives the project as rebuilt
                            // in the data flow.
                            projectXml = deviceDataFlowHelper.GetProjectXml();
                        }
                    }
                    finally
                    {
                        BTUtil.SafeDeleteDirectory(myTmpFolder);
                    }
                }
            }
            return operationsCorrectlyCompleted;
        }

        /// <summary>
        /// Only runs the session. Files and rules must already have been set up through
        /// SetupExtraForDownloadOperation and InitializeMultiDeviceInfo.
        /// </summary>
        internal void DownloadConfiguration(Form parent, out bool operationCorrectlyCompleted)
        {
            operationCorrectlyCompleted = ExecProtocolOperation(parent);
        }

        /// <summary>
        /// Runs the session, then returns the device information the GUI filled in, in device
        /// order. Devices that reported none are omitted, so the list can be shorter than the
        /// device count, or empty.
        /// </summary>
        internal List<DeviceInformation> RequestDeviceInfos(Form parent, out bool operationCorrectlyCompleted)
        {
            operationCorrectlyCompleted = ExecProtocolOperation(parent);
            return _multiDeviceInfo.DeviceInfos.Where(info => info.DeviceInformation != null).Select(info => info.DeviceInformation).ToList();
        }

        /// <summary>
        /// The body matches RequestDeviceInfos. What actually runs is decided by the operations
        /// placed in the session before the call.
        /// </summary>
        internal List<DeviceInformation> UpdateFwWorkingMode(Form parent, out bool operationCorrectlyCompleted)
        {
            operationCorrectlyCompleted = ExecProtocolOperation(parent);
            return _multiDeviceInfo.DeviceInfos.Where(info => info.DeviceInformation != null).Select(info => info.DeviceInformation).ToList();
        }

        /// <summary>
        /// Hands the whole session object to the protocol manager's GUI, together with theme,
        /// names, language, brand, upload and log folders, log level, time zone, check mode and the
        /// device-selection mode, and returns the GUI's completion flag. Per-device outcomes are
        /// afterwards read by callers from that same session object.
        /// </summary>
        private bool ExecProtocolOperation(Form parent)
        {
            // With no manager, the result is reported as a failed operation.
            if (_protocolManager == null)
            {
                return false;
            }

            bool operationsCorrectlyCompleted;

            _protocolManager.LaunchGUI(parent, 
                                       GenericUtilities.ThemeParser,
                                       AppAttributes.SoftwareFriendlyName,
                                       AppAttributes.Language, 
                                       AppAttributes.Brand,                      
                                       AppFolderManager.GetFolder(FolderTypes.Upload),
                                       _multiDeviceInfo,
                                       GetUPNPSelectionMode(),
                                       AppFolderManager.GetFolder(FolderTypes.Log), 
                                       (short)LogManager.GetLogLevel(),
                                       AppAttributes.TimeZone,
                                       GlobalProperties.GetCheckMode(),
										false,
                                       true,
                                        out operationsCorrectlyCompleted);
            return operationsCorrectlyCompleted;
        }
        #endregion

        #region Script Calling and related function
        /// <summary>
        /// Renames each .xtz in the folder after the directory recorded inside it, so a file whose
        /// extra info has Dir "3" becomes "3.xtz". If two files carry the same Dir, File.Move
        /// throws because the target already exists.
        /// </summary>
        private static void RenameExtrasWithDir(string path)
        {
            DirectoryInfo dir = new DirectoryInfo(path);
            FileInfo[] files = dir.GetFiles("*.xtz");
            foreach (FileInfo file in files)
            {
                ExtraXmlInfo extraXmlInfo = ExtraFileManager.GetExtraXmlInfo(BTDefinitions.XTR_FILE_PASSWORD_PROTECTION, file.FullName);
                string directory = extraXmlInfo.Dir;
                string newFilen = Path.Combine(path, string.Format("{0}.xtz", directory));
                File.Move(file.FullName, newFilen);
            }
        }

        [Obsolete]
        private static void CreateProjectExtra(string path, bool deleteProjectXml, string projectExtraDir)
        {
            string projectXmlFullFileName = Path.Combine(path, "project.xml");
            if (!File.Exists(projectXmlFullFileName))
            {
                return;
            }

            string tempDir = Path.Combine(path, new Random().Next().ToString());
            string tempPathOfXmlProject = Path.Combine(tempDir, projectExtraDir);            
            try
            {
                BTUtil.CreateFolder(tempDir);
                BTUtil.CreateFolder(tempPathOfXmlProject); //Ora è di 2 livelli                
                File.Copy(projectXmlFullFileName, Path.Combine(tempPathOfXmlProject, "project.xml"));
                ExtraFileManager.BuildExtraFile(tempPathOfXmlProject, path, BTDefinitions.XTR_FILE_PASSWORD_PROTECTION, projectExtraDir);                                
            }
            finally
            {
                if (deleteProjectXml)
                {
                    File.Delete(projectXmlFullFileName);
                }
                if (Directory.Exists(tempDir))
                {
                    BTUtil.SafeDeleteDirectory(tempDir);
                }
            }
        }

        /// <summary>
        /// Writes the XML to tmpFolder/&lt;random number&gt;/projectExtraDir/project.xml, then
        /// builds an extra from that innermost folder, with tmpFolder as the target and
        /// projectExtraDir as its directory name. The random-named parent keeps the build area
        /// apart from the extras already in tmpFolder. The finally block deletes it even if saving
        /// or packing fails.
        /// </summary>
        private static void CreateProjectExtra(string tmpFolder, XmlDocument projectXml, string projectExtraDir)
        {            
            string creationExtraDir = Path.Combine(tmpFolder, new Random().Next().ToString());
            string creationProjectDir = Path.Combine(creationExtraDir, projectExtraDir);
            try
            {
                BTUtil.CreateFolder(creationExtraDir);
                BTUtil.CreateFolder(creationProjectDir); //Ora è di 2 livelli
                string newFullPathProjectXml = Path.Combine(creationProjectDir, "project.xml");
                projectXml.Save(newFullPathProjectXml);
                ExtraFileManager.BuildExtraFile(creationProjectDir, tmpFolder, BTDefinitions.XTR_FILE_PASSWORD_PROTECTION, projectExtraDir);
            }
            finally
            {                
                if (Directory.Exists(creationExtraDir))
                {
                    BTUtil.SafeDeleteDirectory(creationExtraDir);
                }
            }
        }

        /// <summary>
        /// In mono-configurator mode the device picker allows one device; otherwise it allows
        /// several.
        /// </summary>
        private static UPNPSelectionMode GetUPNPSelectionMode()
        {
            if (AppAttributes.IsMonoConfigurator())
            {
                return UPNPSelectionMode.OnlyOne;
            }
            return UPNPSelectionMode.Moltiple; 
        }
        #endregion

        #region Multi-device

        /// <summary>
        /// Rebuilds the session from scratch for the given devices. Devices without a data-flow
        /// helper are skipped, but they still count toward the default allowed protocol. The first
        /// kept device then replaces that default with its own supported protocols. The count-based
        /// value therefore survives only when every device is skipped: with three devices the
        /// session starts as Ethernet and ends as whatever the first kept device supports.
        /// </summary>
        internal void InitializeMultiDeviceInfo(ICollection<Device> devices, OperationType operationType, Dictionary<Guid, BTFileInfo> projectFileInfos, PlantDataFlowHelper multiProjectDataFlow)
        {
            ResetMultiDeviceInfo();
            SetAllowedProtocol(CreateDefaultAllowedProtocol(devices.Count, operationType));
            bool isFirstDevice = true;
            foreach (Device device in devices)
            {
                Guid guid = device.Guid;
                DeviceDataFlowHelper deviceDataFlowHelper = multiProjectDataFlow.GetDeviceDataFlowHelper(guid);
                if (deviceDataFlowHelper != null)
                {
                    DeviceAttributes deviceAttributes = deviceDataFlowHelper.GetDeviceAttributes();
                    // Null for Connect.
                    List<BTFileInfo> fileList = GetFileListForOperation(operationType, deviceDataFlowHelper);
                    //Aggiungi o sovrascrivi la configurazione
                    if (projectFileInfos != null && projectFileInfos.ContainsKey(guid))
                    {
                        // A prepared project file replaces whatever entry the list already had in
                        // the project directory, and is placed first.
                        fileList = ReplaceOrAddConfigurationBTFileInfo(fileList, projectFileInfos[guid], deviceAttributes.ExtrasDefinition.ProjectDefinition.ProjectXmlDir);
                    }
                    List<ExtraFileRule> rulesExtras = GetExtraFileRulesForOperation(operationType, deviceDataFlowHelper.GetDeviceAttributes());
                    ProtocolManagerBase protocolManagerBase = GetProtocolManagerBaseInstance(deviceAttributes);
                    // Set on this fresh manager before it builds the device record and its
                    // operations.
                    protocolManagerBase.DeviceDataFlowHelper = deviceDataFlowHelper;
                    SingleDeviceInfo singleDeviceInfo = protocolManagerBase.CreateSingleDeviceInfo();
                    SetCommonSingleDeviceInfoProperties(singleDeviceInfo, guid, device.MacAddress, device.IPAddress, device.PasswordOpen, device.ServicePack);
                    List<ProtocolOperationInfo> protocolOperationInfos = protocolManagerBase.CreateProtocolOperationInfos(operationType, fileList, rulesExtras);
                    foreach (ProtocolOperationInfo protocolOperationInfo in protocolOperationInfos)
                    {
                        singleDeviceInfo.AddOperation(protocolOperationInfo);
                    }
                    // Added only after its operations are attached; this also updates the
                    // session's provider from the device's type.
                    AddSingleDeviceInfo(singleDeviceInfo);
                    if (isFirstDevice)
                    {
                        SetAllowedProtocol(deviceAttributes.ProtocolInformations.SupportedProtocols);
                        isFirstDevice = false;
                    }
                }
            }
        }

        /// <summary>
        /// For each device, lets its protocol manager convert the project for download into
        /// myTmpFolder, and records any resulting file under the device guid. Devices that yield no
        /// file are absent from the map. A device listed twice makes Dictionary.Add throw
        /// ArgumentException if both passes produce a file.
        /// </summary>
        internal void SetupExtraForDownloadOperation(List<Device> devices, PlantDataFlowHelper multiProjectDataFlow, string myTmpFolder, out Dictionary<Guid, BTFileInfo> projectFileInfos)
        {
            projectFileInfos = new Dictionary<Guid, BTFileInfo>();
            foreach (Device device in devices)
            { 
                Guid guid = device.Guid;
                DeviceDataFlowHelper deviceDataFlowHelper = multiProjectDataFlow.GetDeviceDataFlowHelper(guid);
                ProtocolManagerBase protocolManagerBase = GetProtocolManagerBaseInstance(deviceDataFlowHelper.GetDeviceAttributes());
                BTFileInfo newProjectFile;
                protocolManagerBase.ExecPrjConversionForDownload(deviceDataFlowHelper, myTmpFolder, out newProjectFile);
                if (newProjectFile != null)
                {
                    projectFileInfos.Add(guid, newProjectFile);
                }
                // Runs for every device, whether or not a project file was produced.
                deviceDataFlowHelper.CreateExtrasInExchangeFolder(true);
            }
        }

        #endregion

        #region: Helpers

        /// <summary>
        /// A new manager is built on every call, so state set on one instance, such as
        /// DeviceDataFlowHelper, is not seen by later calls. BTEsu2 and BTEsu3 share one manager
        /// class; any other provider throws NotImplementedException.
        /// </summary>
        private static ProtocolManagerBase GetProtocolManagerBaseInstance(DeviceAttributes deviceAttributes)
        {
            switch (deviceAttributes.Protocol)
            {
                case ManagedProtocolProvider.BTEsu2:
                case ManagedProtocolProvider.BTEsu3:
                    return new BTEsuManager(deviceAttributes);
                case ManagedProtocolProvider.NosBad:
                    return new NosbadManager(deviceAttributes);
                case ManagedProtocolProvider.PiDevice:
                    return new PIManager(deviceAttributes);
                default:
                    throw new NotImplementedException();
            }
        }

        /// <summary>
        /// Connect sends no files and yields null. Upload, Download and UpdateFirmware each ask the
        /// data-flow helper for their own list; any other type throws NotImplementedException.
        /// </summary>
        private static List<BTFileInfo> GetFileListForOperation(OperationType operationType, DeviceDataFlowHelper deviceDataFlowHelper)
        {
            List<BTFileInfo> fileList;
            switch (operationType)
            {
                case OperationType.Upload:
                    fileList = deviceDataFlowHelper.GetBTFileInfoListForUpload();
                    break;
                case OperationType.Connect:
                    fileList = null;
                    break;
                case OperationType.Download:
                    fileList = deviceDataFlowHelper.GetBTFileInfoListForDownload();
                    break;
                case OperationType.UpdateFirmware:
                    fileList = deviceDataFlowHelper.GetBTFileInfoListForFwUpdate();
                    break;
                default:
                    throw new NotImplementedException();
            }
            return fileList;
        }

        /// <summary>
        /// Drops every entry whose extra directory equals projectXmlDir (ordinal, case-sensitive),
        /// keeps the rest in their original order and inserts the project file at the front. With A
        /// (Dir "0") and B (Dir "2") and projectXmlDir "0", the result is [project, B]. If nothing
        /// matched, the project is simply added first.
        /// </summary>
        private static List<BTFileInfo> ReplaceOrAddConfigurationBTFileInfo(IEnumerable<BTFileInfo> inputList, BTFileInfo projectFileInfo, string projectXmlDir)
        {
            List<BTFileInfo> output = new List<BTFileInfo>();
            foreach (BTFileInfo fileInfo in inputList)
            {
                if (!fileInfo.ExtraXmlInfo.Dir.Equals(projectXmlDir))
                {
                    output.Add(fileInfo);
                }
            }
            output.Insert(0, projectFileInfo);
            return output;
        }

        /// <summary>
        /// Mirrors GetFileListForOperation: Connect has no rules and yields null, and unhandled
        /// types throw.
        /// </summary>
        private static List<ExtraFileRule> GetExtraFileRulesForOperation(OperationType operationType, DeviceAttributes deviceAttributes)
        {
            List<ExtraFileRule> rules;
            switch (operationType)
            {
                case OperationType.Upload:
                    rules = deviceAttributes.ExtrasDefinition.GetRulesForUpload();
                    break;
                case OperationType.Connect:
                    rules = null;
                    break;
                case OperationType.Download:
                    rules = deviceAttributes.ExtrasDefinition.GetRulesForDownload();
                    break;
                case OperationType.UpdateFirmware:
                    rules = deviceAttributes.ExtrasDefinition.GetRulesForFwUpdate();
                    break;
                default:
                    throw new NotImplementedException();
            }
            return rules;
        }
        #endregion
    }
}
