/*
 * Builds the application's modules according to AppAttributes.VisualMode, wires their events
 * together and routes every user command between them and the shared PlantDataFlowHelper. The
 * private constructor, reached only through GetInstance, initialises resources and the data flow.
 * In MonoConfigurator mode it then opens a default project for one device; in MultiConfigurator
 * mode it sets up the plant manager, the network searcher and the device selector. Validation runs
 * in a loop: Validate feeds SDC custom errors and SVM results into _projectValidityGroup, and that
 * group's events push the results to the validity manager, the GUI master, the SDC and each
 * device. In multi mode, ConfigureDevice swaps the main panel to an SDC for one device, and the
 * SdcClosed handler swaps back to the plant manager. Fatal errors go through CollectException,
 * which by default disposes every module and exits.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;
using System.Windows.Forms;
using System.Reflection;
using System.Collections;


using CalraVia.Core;
using CalraVia.Core.Validation.ProjectsValidity;
using CalraVia.Core.Utils;
using calravia.WSConfig.Common.StaticManagers;
using CalraVia.Core.Resources;
using CalraVia.Core.ParametersManagement;


using CalraVia.GUIMasterCommon;
using CalraVia.GUI.Plugins.Common;
using CalraVia.Core.FileManagement;
using CalraVia.Core.Exceptions;
using CalraVia.GUI.PlantManager.Model;
using CalraVia.GUI.PlantManager;
using CalraVia.GUI.PlantManager.GUI;
using CalraVia.GUI.UPNPSearcher;
using CalraVia.GUI.DeviceSelector;
using CalraVia.SDC;
using CalraVia.SdcComponent.Interfaces;
using CalraVia.BTValidityManagerWpf;
using CalraVia.Protocol.ProtocolManager.Common;
using CalraVia.Protocol.ProtocolManager.Common.Model;
using CalraVia.Protocol.ProtocolManager;
using Device = CalraVia.GUI.PlantManager.Model.Device;

using CalraVia.GUI.CommonComponents;

using calravia.GUIMaster;
using CalraVia.GUIDirector.Utilities;
using CalraVia.GUIDirector.Factories;
using CalraVia.GUIDirector.BabelFishDataImport;

using BTValidationItem = CalraVia.Core.Validation.ProjectsValidity.ValidityItem;
using CalraVia.GUIDirector.Managers;
using CalraVia.GUIDirector.DataFlow;
using CalraVia.GUIDirector.Localization;
using CalraVia.GUIDirector.Protocol;

namespace CalraVia.GUIDirector
{
    /// <summary>
    /// Class devoted to create and event-manage all the modules used by GUIDirector
    /// It create all the modules in the right order needed by GUIDirector flow.
    /// It assign all the events related to each module.
    /// </summary>
    internal class ModuleCreator
    {
        #region ..::Modules:..
        /// <summary>
        /// Startup splash form. The constructor refreshes it at its end, and HideSplashForm hides
        /// it when the GUI master is first shown.
        /// </summary>
        private readonly SplashForm _splash;

        /// <summary>
        /// Localizer singleton, fetched in InitLocalizerManagerInstance, driven by LaunchLocalizer
        /// and set to null in Dispose.
        /// </summary>
        private LocalizerManager _localizationManager;

        /// <summary>
        /// Project editor for the current device. In MonoConfigurator mode it is created once at
        /// startup. In MultiConfigurator mode it is rebuilt on each ConfigureDevice and disposed
        /// when the SDC closes, so it is null while the plant manager is shown; that is why most
        /// handlers null-check it.
        /// </summary>
        private SDCManager _sdcModule;
        /// <summary>
        /// Assigned only when AppAttributes.ValidityManagerPresent is true. When it is null,
        /// Validate only refreshes the SDC custom errors.
        /// </summary>
        private CalraVia.SVM.SVM _svmModule;
        /// <summary>
        /// Created unconditionally by CreateValidityManagerModule. It receives the whole validity
        /// group and the list of owner ids that decides which errors are currently displayed.
        /// </summary>
        private ValidityManager _validityManager;
        /// <summary>
        /// Main window module, built last in CreateModules because its factory takes the other
        /// modules as arguments.
        /// </summary>
        private calravia.GUIMaster.GUIMaster _guiMasterModule;
        /// <summary>
        /// This field and the next two are created only in MultiConfigurator mode. Their being null
        /// is how several handlers (for example ImportDeviceRequested and GetSelectedDevices) tell
        /// MonoConfigurator mode apart.
        /// </summary>
        private UPNPSearcherManager _UPNPSearcherManager;
        private PlantManagerManager _plantManagerManager;
        private DeviceSelectorManager _deviceSelectorManager;

        /// <summary>
        /// Singleton that runs upload, download, firmware update and device-info operations. It is
        /// released in DisposeProtocolHelperMultiConfigurator.
        /// </summary>
        private ProtocolHelperMultiConfigurator _protocolHelperMultiConfigurator;
        #endregion

        #region ..:Private member attributes:..

        /// <summary>
        /// Lazily created instance, guarded by _lockObj in GetInstance and cleared by
        /// ReleaseInstance.
        /// </summary>
        private static ModuleCreator _instance;

        /// <summary>
        /// True once InitComponents has succeeded on the current _sdcModule. CreateSdcModule sets
        /// it back to false, so each new SDC instance is initialised exactly once.
        /// </summary>
        private bool _sdcInited;

        /// <summary>
        /// Shared data-flow singleton holding the plant and one DeviceDataFlowHelper per device
        /// Guid. The Guid set by SetCurrentGuid selects which helper and attributes
        /// CurrentDeviceDataFlowHelper and CurrentDeviceAttribute return.
        /// </summary>
        private PlantDataFlowHelper _multiProjectDataFlow;
        /// <summary>
        /// Aggregates ProjectValidity items from the SVM, the SDC custom errors and the UPNP
        /// searcher. Its modified event forwards the whole group to the validity manager.
        /// </summary>
        private readonly ProjectValidityGroup _projectValidityGroup;

        /// <summary>
        /// Assigned only in the constructor's MonoConfigurator branch. CreateModules reads its
        /// folder and SDC XML name, and NewProjectRequested reads its device type to build a new
        /// helper.
        /// </summary>
        private DeviceAttributes _deviceAttributes;
        #endregion
        
        #region ..::Constructor:..
        /// <summary>
        /// The order of steps matters. Resource managers come first because every factory reads
        /// Localize.ApplicationResourceManager. In mono mode the device helper must be current
        /// before CreateModules, because CreateSdcModule returns without building anything when
        /// CurrentDeviceDataFlowHelper is null.
        /// </summary>
        private ModuleCreator(SplashForm splash)
        {
            // Any exception during startup ends up in CollectException with exit enabled, so a
            // failed start closes the application.
            try
            {
                _splash = splash;

                // Both resource managers must load before any Localize.GetString call; the catch
                // block checks them before using a localized message.
                Localize.InitResManager();
                AppAttributes.InitResManagers();
                _protocolHelperMultiConfigurator = ProtocolHelperMultiConfigurator.GetInstance();
                // The group and its handler are created before any module exists. The handler
                // null-checks _validityManager, so early modifications are simply dropped.
                _projectValidityGroup = new ProjectValidityGroup();
                _projectValidityGroup.ProjectValidityGroupModified += _projectValidityGroup_ProjectValidityGroupModified;

                _multiProjectDataFlow = PlantDataFlowHelper.GetInstance();
                // Data-flow events are attached before the mono branch opens the default project,
                // so the file-name and status changes it raises reach the handlers.
                AssignDataFlowEvents();

                InitLocalizerManagerInstance();

                // In mono mode there is exactly one device: a fresh Guid gets a helper of the
                // first device type, becomes current and receives its default project.
                if (AppAttributes.VisualMode == GuiMasterVisualMode.MonoConfigurator)
                {
                    _deviceAttributes = AppAttributes.FirstDeviceAttributes;
                    Guid guid = Guid.NewGuid();
                    DeviceDataFlowHelper helper = _multiProjectDataFlow.CreateDeviceDataFlowHelper(guid, _deviceAttributes.DeviceType.DeviceType);
                    _multiProjectDataFlow.SetCurrentGuid(guid);
                    // This must follow SetCurrentGuid, because GetResourceManager reads the
                    // current device's resources.
                    Localize.SetCurrentDeviceRM(_multiProjectDataFlow.GetResourceManager());
                    _multiProjectDataFlow.OpenDefaultProject(helper);
                }

                // Modules must exist before ManageEvent attaches their handlers. SDC events are
                // attached separately, inside CreateAndInitSdcModule.
                CreateModules();
                ManageEvent();

                // Chooses the initial validity scope and first screen for each mode; any other
                // mode skips both.
                switch (AppAttributes.VisualMode)
                {
                    case GuiMasterVisualMode.MonoConfigurator:

                        if (_validityManager != null)
                        {
                            // Shows device-owned errors plus each SDC component's own errors. For
                            // example, device owner id plus components 3 and 7 gives the list
                            // [DeviceOwnerId, 3, 7].
                            List<int> defModules = new List<int>{ProjectValidityGroup.DeviceOwnerId};
                            if (_sdcModule != null)
                                defModules.AddRange(_sdcModule.GetSDCComponentsId());
                            _validityManager.SetActiveConfiguration(defModules);
                        }
                        // Pushes the device attributes to the GUI, then loads the default project
                        // into the SDC, marks it not saved and validates; the boolean result is
                        // not used here.
                        SetGuiMasterDeviceAttributes(_deviceAttributes);
                        AfterOpenProjectOperations(true);
                        break;

                    case GuiMasterVisualMode.MultiConfigurator:

                        // Multi mode starts with plant-level errors only: plant, network and
                        // multi-project owners.
                        _validityManager.SetActiveConfiguration(new List<int> { ProjectValidityGroup.PlantOwnerId, ProjectValidityGroup.NetworkOwnerId, ProjectValidityGroup.MultiProjectOwnerId });

                        // Passing true skips the save prompt, since no plant exists yet. The
                        // network search starts once the plant is empty.
                        NewPlant(true);
                        StartNetworkSearch();
                        break;

                    default: break;
                }
                _splash.Refresh();
                // Menu states are refreshed last, after the project status and validity are known.
                SetMenuStatus();
            }
            catch (Exception exc)
            {
                // The user message falls back in steps: a BTException is shown as it is; otherwise
                // a localized message is used when both resource managers loaded; otherwise a
                // fixed English text is used, because GetString may not work.
                LogManager.LogException(exc, "[ModuleCreator][ModuleCreator]");
                if (exc is BTException)
                    CollectException(this, exc);
                else if (Localize.CommonResManager != null && Localize.ApplicationResourceManager != null)
                    CollectException(this, new BTException(Localize.GetString("err.UnableInitModules")));
                else
                    CollectException(this, new BTException("Error in Module Creator"));
            }
        }




        /// <summary>
        /// The searcher exists only in MultiConfigurator mode, so in mono mode this does nothing.
        /// </summary>
        private void StartNetworkSearch()
        {
            if (_UPNPSearcherManager != null)
                _UPNPSearcherManager.NetworkSearch();
        }
        #endregion

        #region ..::data flow events:..

        /// <summary>
        /// Must attach exactly the handlers that UnssignDataFlowEvents detaches, so that Dispose
        /// leaves no subscription on the singleton behind.
        /// </summary>
        private void AssignDataFlowEvents()
        {
            if (_multiProjectDataFlow == null)
                return;

            _multiProjectDataFlow.PlantFileNameChanged += _multiProjectDataFlow_PlantFileNameChanged;
            _multiProjectDataFlow.PlantFileStatusChanged += _multiProjectDataFlow_PlantFileStatusChanged;

            _multiProjectDataFlow.DevicesListChanged += _multiProjectDataFlow_DevicesListChanged;

            _multiProjectDataFlow.ProjectFileNameChanged += _multiProjectDataFlow_ProjectFileNameChanged;
            _multiProjectDataFlow.ProjectFileStatusChanged += _multiProjectDataFlow_ProjectFileStatusChanged;

            _multiProjectDataFlow.DeviceServicePackMissing += _multiProjectDataFlow_DeviceServicePackMissing;
            _multiProjectDataFlow.ProjectXmlModified += _multiProjectDataFlow_ProjectXmlModified;
            _multiProjectDataFlow.ProjectNameModified += _multiProjectDataFlow_ProjectNameModified;
        }

        /// <summary>
        /// Mirror of AssignDataFlowEvents, called from Dispose before the data-flow singleton is
        /// released.
        /// </summary>
        private void UnssignDataFlowEvents()
        {
            if (_multiProjectDataFlow == null)
                return;

            _multiProjectDataFlow.PlantFileNameChanged -= _multiProjectDataFlow_PlantFileNameChanged;
            _multiProjectDataFlow.PlantFileStatusChanged -= _multiProjectDataFlow_PlantFileStatusChanged;

            _multiProjectDataFlow.DevicesListChanged -= _multiProjectDataFlow_DevicesListChanged;

            _multiProjectDataFlow.ProjectFileNameChanged -= _multiProjectDataFlow_ProjectFileNameChanged;
            _multiProjectDataFlow.ProjectFileStatusChanged -= _multiProjectDataFlow_ProjectFileStatusChanged;

            _multiProjectDataFlow.DeviceServicePackMissing -= _multiProjectDataFlow_DeviceServicePackMissing;
            _multiProjectDataFlow.ProjectXmlModified -= _multiProjectDataFlow_ProjectXmlModified;
            _multiProjectDataFlow.ProjectNameModified -= _multiProjectDataFlow_ProjectNameModified;
        }

        /// <summary>
        /// Refreshes the validity manager's list of projects with errors, renames the device in the
        /// plant manager and copies the device back into the plant data. Without a validity manager
        /// all three steps are skipped.
        /// </summary>
        private void _multiProjectDataFlow_ProjectNameModified(Guid guid, string projectName)
        {
            if (_validityManager == null)
                return;
            _validityManager.SetProjectNameWithErrors(_multiProjectDataFlow.GetProjectNameWithErrors());

            if (_plantManagerManager != null)
                _plantManagerManager.SetProjectName(guid, projectName);

            UpdateDeviceOnPlantXml(guid);
        }

        /// <summary>
        /// The device is first synchronised into the plant XML. With validation enabled, Validate
        /// runs and redraws the SDC indirectly through ValidationPerformed; otherwise the SDC is
        /// only redrawn.
        /// </summary>
        private void _multiProjectDataFlow_ProjectXmlModified(Guid guid, XmlDocument project)
        {
            UpdateDeviceOnPlantXml(guid);
            if (AppAttributes.ValidityManagerPresent)
            {
                Validate();
                return;
            }

            if (_sdcModule != null)
                _sdcModule.ReDraw();
        }

        /// <summary>
        /// Copies the plant manager's current view of the device into the data flow. This does
        /// nothing in MonoConfigurator mode, where no plant manager exists.
        /// </summary>
        private void UpdateDeviceOnPlantXml(Guid guid)
        {
            if (_multiProjectDataFlow == null || _plantManagerManager == null)
                return;
            _multiProjectDataFlow.UpdateDevice(_plantManagerManager.GetDevice(guid));
        }

        /// <summary>
        /// Plant and project status changes both drive the same GUI status display.
        /// </summary>
        private void _multiProjectDataFlow_PlantFileStatusChanged(ProjectStatus projectStatus)
        {
            SetProjectStatus(projectStatus);
        }

        /// <summary>
        /// Plant and project file names share one title slot in the GUI master.
        /// </summary>
        private void _multiProjectDataFlow_PlantFileNameChanged(string fileName)
        {
            SetFileName(fileName);
        }

        /// <summary>
        /// Rebuilds the whole plant manager list from the data flow's device list on each change.
        /// </summary>
        private void _multiProjectDataFlow_DevicesListChanged(List<PlantDevice> devices)
        {
            if (_plantManagerManager == null)
                return;
            _plantManagerManager.SetItemsSource(CreatePlantManagerDataSource(devices));
        }

        /// <summary>
        /// The main form owns the dialog, so it stays modal to the application window.
        /// </summary>
        private void _multiProjectDataFlow_DeviceServicePackMissing(string deviceType)
        {
            MessageBox.Show(_guiMasterModule.GetGuiMasterForm(), Localize.GetString("message.missingServicePack", deviceType), AppAttributes.SoftwareFriendlyName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }

        /// <summary>
        /// The Guid is ignored, so any device's status change updates the single status display.
        /// </summary>
        private void _multiProjectDataFlow_ProjectFileStatusChanged(ProjectStatus projectStatus, Guid guid)
        {
            SetProjectStatus(projectStatus);
        }

        /// <summary>
        /// As with status, the Guid is not used; the latest project name change wins.
        /// </summary>
        private void _multiProjectDataFlow_ProjectFileNameChanged(string fileName, Guid guid)
        {
            SetFileName(fileName);
        }

        /// <summary>
        /// Lets the GUI master recompute which commands are enabled from its own state.
        /// </summary>
        private void SetMenuStatus()
        {
            if (_guiMasterModule == null)
                return;
            _guiMasterModule.SetCommandStatus();
        }
        #endregion

        #region ..:Helpers methods:..

        /// <summary>
        /// Returns false when the SDC or GUI is missing, or when the localizer is cancelled. The
        /// 61KO address and node styles are reset before the project XML is loaded, so nothing from
        /// the previous project carries over. The XML is loaded only if the device manages a
        /// project file. With isOnNew the project is marked not saved and its file name reset.
        /// Validation runs before the localizer, so a cancelled localizer still leaves a loaded,
        /// validated project.
        /// </summary>
        private bool AfterOpenProjectOperations(bool isOnNew)
        {
            if (_sdcModule == null || _guiMasterModule == null)
                return false;

            var attributes = _multiProjectDataFlow.CurrentDeviceAttribute;
            _sdcModule.Reset61KOSysAddress();
            _sdcModule.ResetNodeStyleToDefault();

            if(attributes.ManageProjectFile && _multiProjectDataFlow.CurrentDeviceDataFlowHelper != null)
                _sdcModule.SetProjectXml(_multiProjectDataFlow.CurrentDeviceDataFlowHelper.GetProjectXml(), SetProjectXmlAction.Init);

            GoToFirstSdcStep();
            SetWorkingFolder();

            if (isOnNew)
            {
                _multiProjectDataFlow.SetNotSavedProjectStatus();
                _multiProjectDataFlow.ResetFileName();
            }

            _guiMasterModule.SetSDCVisible();
            Validate();

            if (attributes.LocalizerPresent && !LaunchLocalizer())
                return false;
            return true;
        }

        /// <summary>
        /// Gives the SVM the SDC's leaf description mapping. It is called after InitComponents and
        /// after every SDC language change, so the SVM holds the mapping for the current language.
        /// </summary>
        private void SetLeafDescriptionsOnSVM()
        {
            if (_svmModule == null || _sdcModule == null)
                return;
            _svmModule.HtLeafDescription = _sdcModule.GetLeafDescriptionMapping();
        }

        /// <summary>
        /// Step 0 is the SDC's first step; both project loads and new projects start there.
        /// </summary>
        private void GoToFirstSdcStep()
        {
            if (_sdcModule != null)
                _sdcModule.GoToStep(0);
        }

        /// <summary>
        /// Reads the working folder from the current device helper, so a current helper must exist
        /// whenever an SDC does.
        /// </summary>
        private void SetWorkingFolder()
        {
            if (_sdcModule != null)
                _sdcModule.SetWorkingFolder(_multiProjectDataFlow.CurrentDeviceDataFlowHelper.GetWorkingFolder);
        }

        /// <summary>
        /// Initialisation runs once per SDC instance, but the theme is reapplied on every call. An
        /// initialisation failure is logged, shown and closes the application; the return then
        /// skips both the flag and the theme.
        /// </summary>
        private void InitSdcComponents()
        {
            if (_sdcModule == null)
                return;

            if (!_sdcInited)
            {
                try
                {
                    _sdcModule.InitComponents();
                    SetLeafDescriptionsOnSVM();
                }
                catch (Exception exc)
                {
                    LogManager.Log(exc.Message);
                    MessageBox.Show(exc.Message, AppAttributes.SoftwareFriendlyName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    CloseApplication();
                    return;
                }
                _sdcInited = true;
            }

            GenericUtilities.ThemeParser.ApplyTheme(_sdcModule.Sdc);
        }
 
        /// <summary>
        /// SVM and validity manager are built first. Then the mode-specific modules are built, and
        /// the GUI master comes last because its factory receives the SDC, validity manager,
        /// searcher, plant manager and selector references (null where a mode lacks them).
        /// </summary>
        private void CreateModules()
        {
            CreateSVMModule();
            CreateValidityManagerModule();
                                   
            switch (AppAttributes.VisualMode){
                    case GuiMasterVisualMode.MultiConfigurator:
                        CreateDeviceSelectorManagerModule();
                        CreateUPNPSearcherManagerModule();
                        CreatePlantManagerManagerModule();
                       
                        break;
                    case GuiMasterVisualMode.MonoConfigurator:
                        // In mono mode the SDC is created, wired and initialised at startup, using
                        // the device helper the constructor already made current.
                        CreateAndInitSdcModule(_deviceAttributes.DeviceFolder , _deviceAttributes.SdcXmlFileName);
                        break;
            }
            CreateGuiMasterModule();                    
        }

        /// <summary>
        /// An empty or null image path is passed through unchanged; otherwise it is resolved under
        /// the app data folder. For example, an image path of "logo.png" becomes
        /// AppDataFolder\logo.png.
        /// </summary>
        private void CreateGuiMasterModule()
        {
            GUIMasterFactory factory = new GUIMasterFactory();
            _guiMasterModule = (calravia.GUIMaster.GUIMaster)(factory.GetModule(GenericUtilities.ThemeParser,
                GenericUtilities.GetAppAttributes(),
                AppAttributes.TextID,
                AppAttributes.ValidityManagerPresent,
                AppAttributes.ActiveMenuItems, 
                _sdcModule, 
                _validityManager, 
                AppAttributes.VisualMode,
                string.IsNullOrEmpty(AppAttributes.ImagePath) 
                    ? AppAttributes.ImagePath 
                    : Path.Combine(AppFolderManager.AppDataFolder, AppAttributes.ImagePath),
                _UPNPSearcherManager,
                _plantManagerManager,
                _deviceSelectorManager));

            // Both known modes set the form width to 1200; other modes keep the factory's default
            // width.
            switch (AppAttributes.VisualMode)
            {
                case GuiMasterVisualMode.MultiConfigurator:
                    _guiMasterModule.GetGuiMasterForm().Width = 1200;
                    break;
                case GuiMasterVisualMode.MonoConfigurator:
                    _guiMasterModule.GetGuiMasterForm().Width = 1200;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Built regardless of ValidityManagerPresent, using the application resources, language,
        /// module folder, log level and theme.
        /// </summary>
        private void CreateValidityManagerModule()
        {
            ValidityManagerFactory factory = new ValidityManagerFactory();
            _validityManager = (ValidityManager)(factory.GetModule(Localize.ApplicationResourceManager,
                                                                   AppAttributes.Language,
                                                                   AppFolderManager.GetFolder(FolderTypes.ModuleBasePath),
                                                                   LogManager.GetLogLevel(),
                                                                   GenericUtilities.ThemeParser,
                                                                   AppAttributes.DictOwnerIdDescriptionKey));
        }

        /// <summary>
        /// Skipped entirely when validation is disabled. Null XML names stay null instead of going
        /// to Path.Combine, which throws on a null argument.
        /// </summary>
        private void CreateSVMModule()
        {
            if (!AppAttributes.ValidityManagerPresent)
                return;

            string plantRulesXml = AppAttributes.PlantRulesXml == null ? null : Path.Combine(AppFolderManager.AppDataFolder, AppAttributes.PlantRulesXml);
            string multiProjectValidationXml = AppAttributes.MultiProjectValidationXml == null ? null : Path.Combine(AppFolderManager.AppDataFolder, AppAttributes.MultiProjectValidationXml);

            SVMFactory factory = new SVMFactory();
            _svmModule = (CalraVia.SVM.SVM)(factory.GetModule(plantRulesXml,
                                                 multiProjectValidationXml,
                                                 AppAttributes.GetDeviceTypeRules(),
                                                 AppAttributes.GetDeviceTypeResManagers(),
                                                 AppAttributes.Language,
                                                 Localize.ApplicationResourceManager));
        }

        /// <summary>
        /// Search validation results join the shared validity group. Double-clicking a found device
        /// reuses the selector's handler, so both panels add devices the same way.
        /// </summary>
        private void CreateUPNPSearcherManagerModule()
        {
            UPNPSearcherFactory factory = new UPNPSearcherFactory();

            _UPNPSearcherManager = (UPNPSearcherManager)(factory.GetModule(
                                                 Localize.ApplicationResourceManager,
                                                 AppAttributes.Language,
                                                 AppFolderManager.GetFolder(FolderTypes.ModuleBasePath),
                                                 LogManager.GetLogLevel(),
                                                 GenericUtilities.ThemeParser));

            _UPNPSearcherManager.ValidationCompleted += UPNPSearcherUserControlGUI_ValidationCompleted;
            _UPNPSearcherManager.OnDeviceDoubleClick +=_deviceSelectorManager_OnDeviceDoubleClick;
        }

        /// <summary>
        /// The selector reads the same plant manager XML as the plant manager, resolved under the
        /// app data folder.
        /// </summary>
        private void CreateDeviceSelectorManagerModule()
        {
            DeviceSelectorFactory factory = new DeviceSelectorFactory();

            _deviceSelectorManager = (DeviceSelectorManager)(factory.GetModule(
                                                 Localize.ApplicationResourceManager,
                                                 AppAttributes.Language,
                                                 AppFolderManager.GetFolder(FolderTypes.ModuleBasePath),
                                                 LogManager.GetLogLevel(),
                                                 Path.Combine(AppFolderManager.AppDataFolder, AppAttributes.PlantManagerXmlFileName),
                                                 GenericUtilities.ThemeParser,
                                                 AppFolderManager.AppDataFolder));

            _deviceSelectorManager.OnDeviceDoubleClick += _deviceSelectorManager_OnDeviceDoubleClick;
        }

        /// <summary>
        /// Network validation results are merged into the group like any other source, which raises
        /// the group's modified event.
        /// </summary>
        private void UPNPSearcherUserControlGUI_ValidationCompleted(ProjectValidity projectValidity)
        {

            _projectValidityGroup.SetProjectValidity(projectValidity);
        }
       
        /// <summary>
        /// Plant manager events are attached later, by AssignPlantManagerEvents in ManageEvent.
        /// </summary>
        private void CreatePlantManagerManagerModule()
        {
            PlantManagerFactory factory = new PlantManagerFactory();

            _plantManagerManager = (PlantManagerManager)(factory.GetModule(
                                                 Localize.ApplicationResourceManager,
                                                 AppAttributes.Language,
                                                 AppFolderManager.GetFolder(FolderTypes.ModuleBasePath),
                                                 LogManager.GetLogLevel(),
                                                 Path.Combine(AppFolderManager.AppDataFolder, AppAttributes.PlantManagerXmlFileName),
                                                 GenericUtilities.ThemeParser,
                                                 AppFolderManager.AppDataFolder));


        }
        /// <summary>
        /// Create a SDC module
        /// </summary>
        private void CreateSdcModule(string basePath , string sdcXmlFileName)
        {
            // Returns without touching the existing SDC when there is no current device helper.
            // Otherwise the old SDC is disposed, with its events detached, before the new one is
            // built from the current helper's working folder and the current device resource
            // manager. This is why SetEnvironment must run first in multi mode.
            SDCFactory sdcFactory = new SDCFactory();

            DeviceDataFlowHelper helper = _multiProjectDataFlow.CurrentDeviceDataFlowHelper;
            if (helper == null)
                return;
            DisposeSdcModule();

            _sdcModule = (SDCManager)(sdcFactory.GetModule(GenericUtilities.ThemeParser,
                AppAttributes.Brand,
                AppAttributes.SoftwareFriendlyName,
                basePath,
                helper.GetWorkingFolder,
                sdcXmlFileName,
                Localize.GetCurrentDeviceRM(),
                AppAttributes.Language,
                AppAttributes.TextID,
                LogManager.GetLogLevel(),
                LogManager.MyLogger));

            // The new instance has not been initialised yet, so InitSdcComponents must run on it.
            _sdcModule.LocalizationStrings = AppAttributes.LocalizatorRegExps;
            _sdcInited = false;
        }

        /// <summary>
        /// Mono-only overload: it relies on _deviceAttributes, which is set only in that mode.
        /// </summary>
        private void CreateSdcModule()
        {
           CreateSdcModule(_deviceAttributes.DeviceFolder, _deviceAttributes.SdcXmlFileName);
        }

        /// <summary>
        /// Returns false when no device is current or the user cancels. On success the localizer's
        /// extra file goes to the exchange folder, and the chosen language is written back to the
        /// device before the linguistic group is recalculated from it.
        /// </summary>
        private bool LaunchLocalizer()
        {
            if (_multiProjectDataFlow.CurrentDeviceAttribute == null)
                return false;
            _localizationManager.SetDeviceAttributes(_multiProjectDataFlow.CurrentDeviceAttribute);
            _localizationManager.DeviceLang = _multiProjectDataFlow.GetDeviceLanguage();
            _localizationManager.DevicePackageId = _multiProjectDataFlow.GetDevicePackageId(); 

            bool cancelled;
            BTFileInfo fileInfoExtra;
            _localizationManager.LaunchLocalizer(out cancelled,null, out fileInfoExtra);

            if (cancelled)
                return false;
            _multiProjectDataFlow.SaveExtraToExchangeFolder(fileInfoExtra);

            _multiProjectDataFlow.SetDeviceLanguage(_localizationManager.DeviceLang);
            _multiProjectDataFlow.SetLinguisticGroup();
            return true;
        }

        /// <summary>
        /// Custom SDC errors enter the group before the SVM runs. The SVM checks the plant XML and
        /// validation items, and reports back through its ValidatyItemReady and ValidationPerformed
        /// events instead of returning a result.
        /// </summary>
        private void Validate()
        {
            UpdateCustomErrors(); 
            
            if (_svmModule != null)
                _svmModule.Validate(_multiProjectDataFlow.GetPlantXml(),
                                     _multiProjectDataFlow.GetValidationItems());
        }

        /// <summary>
        /// Each custom error is re-tagged with only the current device Guid, so it is attributed to
        /// the device open in the SDC. Then it replaces that error's earlier entry in the group.
        /// </summary>
        private void UpdateCustomErrors()
        {
            if (_sdcModule != null)
                _sdcModule.GetCustomErrors().ForEach(projectValidity =>
                    {
                        projectValidity.ResetGuids();
                        projectValidity.AddGuid(_multiProjectDataFlow.GetCurrentGuid());
                        _projectValidityGroup.SetProjectValidity(projectValidity);
                    });
        }

        #endregion

        #region ..:Exposed methods and properties:..
        /// <summary>
        /// The splash is hidden first so the two windows never overlap. Nothing is shown if the GUI
        /// master failed to build.
        /// </summary>
        internal void ShowGUIMaster()
        {
            if (_guiMasterModule != null)
            {
                HideSplashForm();
                _guiMasterModule.Show();
            }
        }
        /// <summary>
        /// Fetched in the constructor before the mono branch, so LaunchLocalizer always has a
        /// manager.
        /// </summary>
        private void InitLocalizerManagerInstance()
        {
            _localizationManager = LocalizerManager.GetInstance();
        }
        #region ..::Helper methods:..
        private void HideSplashForm()
        {
            if (_splash != null)
                _splash.Hide();
        }
        #endregion
        #endregion

        #region ..:Exposed methods and properties (Singleton behaviour):..

        /// <summary>
        /// Locking makes concurrent first calls create a single instance. Later calls ignore their
        /// splashForm argument and return the existing one.
        /// </summary>
        private static readonly object _lockObj = new object();
        internal static ModuleCreator GetInstance(SplashForm splashForm)
        {
            lock (_lockObj)
                return _instance ?? (_instance = new ModuleCreator(splashForm));
        }

        /// <summary>
        /// Clears the reference without disposing anything, so the next GetInstance runs the whole
        /// constructor again.
        /// </summary>
        internal static void ReleaseInstance()
        {
            _instance = null;
        }


        #endregion

        #region ..::Event Mgmt:..

        /* EVENTI DA MODULO GUIMASTER */
        private void _guiMasterModule_BeginMonitoringRequested(object sender, object param)
        {
        }

        /// <summary>
        /// Opens a second splash form modally as an about box. Failures are shown without closing
        /// the application.
        /// </summary>
        private void _guiMasterModule_AppInfoRequested(object sender, object param)
        {
            try
            {
                new SplashForm(false).ShowDialog();
            }
            catch (Exception exc)
            {
                CollectException(sender, exc, false);
            }
        }

        /// <summary>
        /// Converts the GUI tree items into status values before handing them to the SDC; without
        /// an SDC the change is dropped.
        /// </summary>
        private void _guiMasterModule_ModBasNodesVisibilityChanged(object sender, List<GenericTreeItem> nodes)
        {
            if (_sdcModule != null)
                _sdcModule.SetGuiItemsStatus(ModbusUtilities.GetTreeNodeStatus(nodes));
        }

        /// <summary>
        /// Returns true without asking when confirmation is not configured; otherwise only OK
        /// returns true and Cancel returns false.
        /// </summary>
        private bool _guiMasterModule_ConfirmLanguageChangedRequested(object param)
        {
            if (!AppAttributes.ChangeLanguageRequireUserConfirmation)
                return true;

            string message = Localize.GetString("messages.areYouSureToChangeLanguage.Text");
            string title = Localize.GetString("messages.areYouSureToChangeLanguage.Caption");
                
            DialogResult dialogResult = MessageBox.Show(null, message, title, MessageBoxButtons.OKCancel, MessageBoxIcon.Exclamation);
            return dialogResult == DialogResult.OK; 
        }

        /// <summary>
        /// In mono mode only the current device project is saved; in multi mode the whole plant is
        /// saved. The out results are not read, and CloseApplication runs after the save call
        /// returns. Errors use the exiting CollectException overload.
        /// </summary>
        private void _guiMasterModule_GUIClosed(object sender, bool isSaveRequested)
        {
            try
            {
                if (isSaveRequested)
                {
                    bool isCancel;
                    bool isOk;
                    if (AppAttributes.IsMonoConfigurator())
                    {
                        DeviceDataFlowHelper helper = _multiProjectDataFlow.CurrentDeviceDataFlowHelper;
                        helper.Save(sender as Control, false, out isCancel, out isOk);
                    }
                    else
                        SavePlant(false, false, out isCancel, out isOk);
                }
                    
                CloseApplication();
            }
            catch (Exception exc)
            {
                CollectException(sender, exc);
            }
        }

        /// <summary>
        /// Exports to the user's documents folder through the SDC; this assumes an SDC exists.
        /// </summary>
        private void _guiMasterModule_CSVExportRequested(object sender, object param)
        {
            _sdcModule.ExportCSV(AppFolderManager.MyDocumentsFolder);
        }

        /// <summary>
        /// Returns true on success and false after an error, and that error path also closes the
        /// application. Application resources switch first and throw if they cannot load. The
        /// device resources switch only while a device is current; an empty Guid means none. Then
        /// each existing module gets the new language, and the SVM re-validates so its messages
        /// follow the language. An unsaved project's file name is reset last.
        /// </summary>
        private bool  _guiMasterModule_GUILanguageChanged(object sender, string languageCode)
        {
            try
            {
                if (!Localize.TryInitResManager(languageCode))
                    throw new BTException(Localize.GetString("err.UnableInitResourceManager"));

                AppAttributes.InitResManagers();
                DialogsManager.ChangeLanguage();

                if (!_multiProjectDataFlow.GetCurrentGuid().Equals(Guid.Empty))
                    Localize.SetCurrentDeviceRM(_multiProjectDataFlow.CurrentDeviceAttribute.DeviceType);

                ChangeSdcLanguage(languageCode);

                if (_validityManager != null)
                {
                    _validityManager.ChangeLanguage(languageCode, Localize.ApplicationResourceManager);
                }

                if (_UPNPSearcherManager != null)
                {
                    _UPNPSearcherManager.ChangeLanguage(languageCode, Localize.ApplicationResourceManager);
                    _UPNPSearcherManager.UPNPSearcherUserControlGUI.Validate();
                }

                if (_deviceSelectorManager != null)
                {
                    _deviceSelectorManager.ChangeLanguage(languageCode, Localize.ApplicationResourceManager);
                }

                if (_plantManagerManager != null)
                {
                    _plantManagerManager.ChangeLanguage(languageCode, Localize.ApplicationResourceManager);
                }

                if (_svmModule != null)
                {
                    _svmModule.SetDeviceTypeResourceManager(AppAttributes.GetDeviceTypeResManagers());
                    _svmModule.ChangeLanguage(languageCode, Localize.ApplicationResourceManager);
                    Validate();
                }

                if(_multiProjectDataFlow != null)
                {
                    _multiProjectDataFlow.ChangeLanguage();
                    if (!_multiProjectDataFlow.IsSaved())
                        _multiProjectDataFlow.ResetFileName();
                }
                return true;
            }
            catch (Exception exc)
            {
                CollectException(this, exc);
                return false;
            }
        }

        /// <summary>
        /// Updates the SDC language and then the SVM leaf descriptions, keeping the two in the same
        /// language.
        /// </summary>
        private void ChangeSdcLanguage(string languageCode)
        {
            if (_sdcModule != null)
                _sdcModule.ChangeLanguage(languageCode, Localize.GetCurrentDeviceRM());
            SetLeafDescriptionsOnSVM();
        }

        /// <summary>
        /// Mono mode targets the current device without an operation check. Multi mode needs a
        /// selection that passes the firmware check, which shows its own warning when it fails. The
        /// helper gets no file dictionary, and the completion flag is not used.
        /// </summary>
        private void _guiMasterModule_UpdateFirmwareRequested(object sender, object param)
        {
            List<Device> devices;
            if (AppAttributes.IsMonoConfigurator())
            {
                devices = new List<Device> { new Device(_multiProjectDataFlow.GetCurrentGuid()) };
            }
            else
            {
                devices = GetSelectedDevices();
                if (devices == null || devices.Count == 0)
                    return;

                string missingParameter;
                if (!CheckIfOperationIsAllowed(OperationType.UpdateFirmware, devices, true, out missingParameter))
                    return;
            }


            _protocolHelperMultiConfigurator.InitializeMultiDeviceInfo(devices, OperationType.UpdateFirmware, null, _multiProjectDataFlow);

            bool isComplete;
            _protocolHelperMultiConfigurator.UpdateFwWorkingMode(_guiMasterModule.GetGuiMasterForm(), out isComplete);
        }

        /// <summary>
        /// Check if curr device has default values so you can download from it
        /// </summary>
        /// <param name="operationType"></param>
        /// <param name="devices"></param>
        /// <param name="showError"></param>
        /// <returns></returns>
        private bool CheckIfOperationIsAllowed(OperationType operationType, List<Device> devices, bool showError, out string missingParameter)
        {
            if (!ProtocolOperationChecks.CheckIfOperationIsAllowed(operationType, devices, out missingParameter))
            {
                if (showError)
                {
                    if (String.IsNullOrEmpty(missingParameter))
                    {
                        string message = Localize.GetString("protocolOperation.defaultMessage");
                        missingParameter = string.Format(message, operationType);
                    }
                    ShowMessageBoxForOperationNotAllowed(missingParameter, operationType);
                }
                return false;
            }
            return true;
        }

        /// <summary>
        /// The localized template receives the missing parameter and the operation type, in that
        /// order.
        /// </summary>
        private void ShowMessageBoxForOperationNotAllowed(string missingParameter, OperationType operationType)
        {
            string messageText = Localize.GetString("protocolOperation.missingParameter");
            string message = string.Format(messageText, missingParameter, operationType);
            MessageBox.Show(_guiMasterModule.GetGuiMasterForm(), message, AppAttributes.SoftwareFriendlyName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }

        private void _guiMasterModule_StopMonitoringRequested(object sender, object param)
        {
        }

        private void _guiMasterModule_SaveProjectRequested(object sender, object param)
        {

        }

        private void _guiMasterModule_PrintToFileRequested(object sender, object param)
        {

        }

        private void _guiMasterModule_OpenProjectRequested(object sender, object param)
        {

        }

        /// <summary>
        /// The old device is kept until the new one is fully open, so a failure can fall back to
        /// it. If the project is modified and the user agrees, the current device is exported
        /// first. The new helper uses the mono device type. On success the old Guid is removed; on
        /// failure the new Guid is removed and the old one becomes current again, and the error is
        /// shown without exiting.
        /// </summary>
        private void _guiMasterModule_NewProjectRequested(object sender, object param)
        {
            var baseGuidToKill = _multiProjectDataFlow.GetCurrentGuid();
            var nextGuid = Guid.NewGuid();
            try
            {
                // standard operations before operations on plant
                if (_multiProjectDataFlow.IsModified())
                {
                    if (AskIfUserWantToSaveTheProject())
                    {
                        // Export reads two flags from the list, and both are false here.
                        List<bool> allProjects = new List<bool>();
                        allProjects.Add(false);
                        allProjects.Add(false);
                        _guiMasterModule_ExportDeviceRequested(null, allProjects);
                    }
                }

                // Flags the old helper as temporary while the replacement is built; RemoveGuid
                // deletes it only after AfterOpenProjectOperations succeeds.
                _multiProjectDataFlow.SetDeviceDataFlowHelperTemporary(baseGuidToKill, true);

                var currentDeviceDataFlowHelper = _multiProjectDataFlow.CreateDeviceDataFlowHelper(nextGuid, _deviceAttributes.DeviceType.DeviceType);
                _multiProjectDataFlow.SetCurrentGuid(nextGuid);
                Localize.SetCurrentDeviceRM(_multiProjectDataFlow.GetResourceManager());
                _multiProjectDataFlow.OpenDefaultProject(currentDeviceDataFlowHelper);
                _multiProjectDataFlow.ResetFileName();
                _multiProjectDataFlow.SetNotSavedProjectStatus();
                AfterOpenProjectOperations(true);

                RemoveGuid(baseGuidToKill);
            }
            catch (Exception exc)
            {
                RemoveGuid(nextGuid);

                _multiProjectDataFlow.SetCurrentGuid(baseGuidToKill);
                CollectException(this, exc, false);
            }
        }


        /// <summary>
        /// Clears the device's validity entries and pushes the reduced group to the validity
        /// manager before the device leaves the data flow.
        /// </summary>
        private void RemoveGuid(Guid guid)
        {
            _projectValidityGroup.RemoveGuid(guid);
            if (_validityManager != null)
                _validityManager.ProjectValidated(_projectValidityGroup);
            _multiProjectDataFlow.RemoveDevice(guid);
        }

        private static bool AskIfUserWantToSaveTheProject()
        {
            return AskSomethingToUser("askSaveProject");
        }

        /// <summary>
        /// Returns false without any dialog when the plant is unmodified, so callers skip saving.
        /// </summary>
        private bool AskIfUserWantToSaveThePlant()
        {
            if (_multiProjectDataFlow.IsPlantModified())
                return AskSomethingToUser("askSavePlant");
            return false;
        }

        /// <summary>
        /// Only Yes returns true. Underscores in the application name become spaces in the caption,
        /// so "My_App" shows as "My App".
        /// </summary>
        private static bool AskSomethingToUser(string textKey)
        {
            DialogResult dialogResult = MessageBox.Show(Localize.GetString(textKey),
                AppAttributes.SoftwareFriendlyName.Replace('_', ' '),
                MessageBoxButtons.YesNo,
                MessageBoxIcon.Warning);
            return dialogResult == DialogResult.Yes;
        }

        /// <summary>
        /// Returns an empty string when the device defines no MHZ folder or no device is current.
        /// Otherwise it returns a fixed file name inside that folder under the working folder; for
        /// example, working folder C:\Work and folder "bf" give C:\Work\bf\mhz.mhz.
        /// </summary>
        private string GetImportedMhzFileName()
        {
            string mhzDir = _multiProjectDataFlow.CurrentDeviceAttribute.BabelfishMHZDir;
            if (mhzDir == null)
                return string.Empty;

            DeviceDataFlowHelper currentDeviceDataFlowHelper = _multiProjectDataFlow.CurrentDeviceDataFlowHelper;
            if (currentDeviceDataFlowHelper == null)
                return string.Empty;
            string workFolder = Path.Combine(currentDeviceDataFlowHelper.GetWorkingFolder, mhzDir);

            return Path.Combine(workFolder, "mhz.mhz");
        }

        /// <summary>
        /// Does nothing for devices whose import style is None. param must be the source file path.
        /// After the copy, the import is applied to the current project XML: the SDC gets the new
        /// system address and the updated project, the project is marked modified and validation
        /// runs. Any failure is shown without exiting.
        /// </summary>
        private void _guiMasterModule_ImportRequested(object sender, object param)
        {
            BabelFishStyle bfMgrStyle = _multiProjectDataFlow.CurrentDeviceAttribute.BabelFishManagerStyle;
            if (bfMgrStyle == BabelFishStyle.None)
                return;

            try
            {
                string mhzFileName = GetImportedMhzFileName();
                // Overwrites any earlier import. An empty target path from GetImportedMhzFileName
                // throws here, which ends up in the catch below.
                BTUtil.CreateFolder(Path.GetDirectoryName(mhzFileName));
                File.Copy((string)param, mhzFileName, true);

                DeviceDataFlowHelper currentDeviceDataFlowHelper = _multiProjectDataFlow.CurrentDeviceDataFlowHelper;
                if (currentDeviceDataFlowHelper == null)
                    return;
                string namePath = currentDeviceDataFlowHelper.GetDeviceAttributes().ProjectNamePath;

                // The factory may return null for a style or project it cannot handle, and then
                // the import stops after the file copy.
                BabelFishManager bfManager = BabelFishManagerFactory.GetBabelFishManager(currentDeviceDataFlowHelper.GetProjectXml(), bfMgrStyle, currentDeviceDataFlowHelper.GetTempFolder, namePath);
                if (bfManager == null)
                    return;
                bfManager.SetMhzFile(mhzFileName);
                bfManager.ManageDataImport();

                _sdcModule.Set61KOSysAddress(bfManager.SysAddress61);

                currentDeviceDataFlowHelper.SetProjectXml(bfManager.GetProject());
                currentDeviceDataFlowHelper.SetModifiedProjectStatus();
                _sdcModule.SetProjectXml(currentDeviceDataFlowHelper.GetProjectXml(), SetProjectXmlAction.Update);
                Validate();
                bfManager.Dispose();
            }
            catch (Exception exc)
            {
                CollectException(this, exc, false);
            }
        }


        /// <summary>
        /// In multi mode every selected device is checked three times in sequence: first project
        /// errors, then plant errors, then multi-project errors. The first hit stops with one
        /// message. In mono mode the whole group must be valid.
        /// </summary>
        private void _guiMasterModule_DownloadRequested(object sender, object param)
        {
            if (AppAttributes.VisualMode == GuiMasterVisualMode.MultiConfigurator)
            {
                List<Guid> guids = GetSelectedDeviceGuids();
                foreach (Guid guid in guids)
                {
                    if (!_projectValidityGroup.HasDeviceProjectErrors(guid))
                        continue;
                    MessageBox.Show(_guiMasterModule.GetGuiMasterForm(), Localize.GetString("message.downloadNotAllowedIfErrors"), AppAttributes.SoftwareFriendlyName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return;
                }

                foreach (Guid guid in guids)
                {
                    if (!_projectValidityGroup.HasDevicePlantErrors(guid))
                        continue;
                    MessageBox.Show(_guiMasterModule.GetGuiMasterForm(), Localize.GetString("message.downloadNotAllowedIfErrors"), AppAttributes.SoftwareFriendlyName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return;
                }

                foreach (Guid guid in guids)
                {
                    if (!_projectValidityGroup.HasDeviceMultiProjectErrors(guid))
                        continue;
                    MessageBox.Show(_guiMasterModule.GetGuiMasterForm(), Localize.GetString("message.downloadNotAllowedIfErrors"), AppAttributes.SoftwareFriendlyName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return;
                }
            }
            else
            {
                if (!_projectValidityGroup.IsValid())
                {
                    MessageBox.Show(_guiMasterModule.GetGuiMasterForm(), Localize.GetString("message.downloadNotAllowedIfErrors"), AppAttributes.SoftwareFriendlyName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return;
                }
            }

            // Without a plant manager this gets an empty list, so mono mode falls back to the
            // current device.
            List<Device> devices = GetSelectedDevices();
            if (devices == null)
                return;
            if (devices.Count == 0 && AppAttributes.VisualMode == GuiMasterVisualMode.MonoConfigurator)
                devices.Add(new Device(_multiProjectDataFlow.GetCurrentGuid()));
            string missingParameter;
            if (!CheckIfOperationIsAllowed(OperationType.Download, devices, true, out missingParameter))
                return;

            // The temporary folder receives the per-device extra files built for the download. The
            // finally block deletes it whether the download succeeds, fails or throws.
            string dir = AppFolderManager.CreateMyTempFolderName();
            try
            {
                BTUtil.CreateFolder(dir);

                Dictionary<Guid, BTFileInfo> guidBTFileInfoListForDownload;
                // Produces, for each device Guid, the file info to send; the result is passed
                // straight to InitializeMultiDeviceInfo.
                _protocolHelperMultiConfigurator.SetupExtraForDownloadOperation(devices, _multiProjectDataFlow, dir, out guidBTFileInfoListForDownload);

                _protocolHelperMultiConfigurator.InitializeMultiDeviceInfo(devices, OperationType.Download, guidBTFileInfoListForDownload, _multiProjectDataFlow);

                bool isOk;
                _protocolHelperMultiConfigurator.DownloadConfiguration(_guiMasterModule.GetGuiMasterForm(), out isOk);

                if (!isOk)
                    return; 
            }
            finally
            {
                 BTUtil.SafeDeleteDirectory(dir);
            }
        }

        /// <summary>
        /// The wait cursor is restored in the finally block on every exit path. Mono mode offers to
        /// export a modified project and then uploads the current device. Multi mode needs a
        /// selection that passes the upload check.
        /// </summary>
        private void _guiMasterModule_UploadRequested(object sender, object param)
        {
            Form form = _guiMasterModule.GetGuiMasterForm();
            try
            {
                if (form != null)
                    form.Cursor = Cursors.WaitCursor;
                List<Device> devices;
                if (AppAttributes.IsMonoConfigurator())
                {
                    devices = new List<Device> { new Device(_multiProjectDataFlow.GetCurrentGuid()) };
                    if (_multiProjectDataFlow.IsModified())
                    {
                        if (AskIfUserWantToSaveTheProject())
                        {
                            List<bool> allProjects = new List<bool>();
                            allProjects.Add(false);
                            allProjects.Add(false);
                            _guiMasterModule_ExportDeviceRequested(null, allProjects);
                        }
                    }
                }
                else
                {
                    devices = GetSelectedDevices();
                    if (devices == null || devices.Count == 0)
                        return; 
                    string missingParameter;
                    if (!CheckIfOperationIsAllowed(OperationType.Upload, devices, true, out missingParameter))
                        return;
                }
                // Initialisation errors are translated through ErrorManager with the device
                // resources and ErrorCodes, then shown. The upload does not start.
                try
                {
                    _protocolHelperMultiConfigurator.InitializeMultiDeviceInfo(devices, OperationType.Upload, null, _multiProjectDataFlow);
                }
                catch (Exception exception)
                {
                    MessageBox.Show(_guiMasterModule.GetGuiMasterForm(), ErrorManager.GetErrorMessage(exception, Localize.GetCurrentDeviceRM(), typeof(ErrorCodes)), AppAttributes.SoftwareFriendlyName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }

                XmlDocument prj;
                bool isComplete = _protocolHelperMultiConfigurator.UploadConfiguration(_guiMasterModule.GetGuiMasterForm(), _multiProjectDataFlow, out prj);
                // Only mono mode uses the uploaded project. On a complete upload it replaces the
                // SDC content, drops the file name and is marked not saved, and the localizer runs
                // if the device has one.
                if (AppAttributes.IsMonoConfigurator())
                {
                    if (isComplete)
                    {
                        _sdcModule.SetProjectXml(prj, SetProjectXmlAction.Init);
                        _multiProjectDataFlow.ResetFileName();
                        _multiProjectDataFlow.SetNotSavedProjectStatus();
                        if (_multiProjectDataFlow.CurrentDeviceAttribute.LocalizerPresent && !LaunchLocalizer())
                            return;
                    }
                }

            }
            finally
            {
                if (form != null)
                    form.Cursor = Cursors.Default;
            }
        }


        /// <summary>
        /// Uses the Connect operation, which carries no files. Mono mode queries the current
        /// device; multi mode queries the checked selection. The results are joined one per line
        /// and shown only when at least one entry returns.
        /// </summary>
        private void _guiMasterModule_DeviceInfoRequested(object sender, object param)
        {
            List<Device> devices;
            if (AppAttributes.IsMonoConfigurator())
            {
                devices = new List<Device> { new Device(_multiProjectDataFlow.GetCurrentGuid()) };
            }
            else
            {
                devices = GetSelectedDevices();
                if (devices == null || devices.Count == 0)
                    return;

                string missingParameter;
                if (!CheckIfOperationIsAllowed(OperationType.Connect, devices, true, out missingParameter))
                    return;
            }



            _protocolHelperMultiConfigurator.InitializeMultiDeviceInfo(devices,OperationType.Connect, null, _multiProjectDataFlow);

            bool isComplete;
            List<DeviceInformation> devicesInformation = _protocolHelperMultiConfigurator.RequestDeviceInfos(_guiMasterModule.GetGuiMasterForm(), out isComplete);
            if (devicesInformation.Count > 0)
                MessageBox.Show(_guiMasterModule.GetGuiMasterForm(), string.Join(Environment.NewLine, devicesInformation), AppAttributes.SoftwareFriendlyName, MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        /// <summary>
        /// Keeps the input order and swaps every entry whose extra XML folder equals projectXmlDir
        /// (ordinal string comparison) for projectFileInfo. For example, folders [cfg, extra] with
        /// projectXmlDir "cfg" give [projectFileInfo, extra], and two "cfg" entries would both be
        /// replaced.
        /// </summary>
        private static List<BTFileInfo> ReplaceConfigurationBTFileInfo(IEnumerable<BTFileInfo> inputList, BTFileInfo projectFileInfo, string projectXmlDir)
        {
            List<BTFileInfo> retVal = new List<BTFileInfo>();
            foreach (BTFileInfo btFileInfo in inputList)
            {
                if (btFileInfo.ExtraXmlInfo.Dir.Equals(projectXmlDir))
                {
                    retVal.Add(projectFileInfo);
                }
                else
                {
                    retVal.Add(btFileInfo);
                }
            }
            return retVal;
        }

        /// <summary>
        /// Chooses the helper's file list for each operation; any other enum value throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        private static List<BTFileInfo> GetFileListForOperation(OperationType operationType, DeviceDataFlowHelper deviceDataFlowHelper)
        {
            List<BTFileInfo> list;
            switch (operationType)
            {
                case OperationType.Upload:
                    list = deviceDataFlowHelper.GetBTFileInfoListForUpload();
                    break;
                // Connect transfers no files, so the list is null and not empty.
                case OperationType.Connect:
                    list = null;
                    break;
                case OperationType.Download:
                    list = deviceDataFlowHelper.GetBTFileInfoListForDownload();
                    break;
                case OperationType.UpdateFirmware:
                    list = deviceDataFlowHelper.GetBTFileInfoListForFwUpdate();
                    break;
                default:
                    throw new ArgumentOutOfRangeException("operationType");
            }
            return list;
        }

        /// <summary>
        /// Same mapping as GetFileListForOperation, but reads the device's extra-file rules.
        /// </summary>
        private static List<ExtraFileRule> GetExtraFileRulesForOperation(OperationType operationType, DeviceAttributes deviceAttributes)
        {
            List<ExtraFileRule> list;
            switch (operationType)
            {
                case OperationType.Upload:
                    list = deviceAttributes.ExtrasDefinition.GetRulesForUpload();
                    break;
                // Connect has no extra file rules, so the list is null.
                case OperationType.Connect:
                    list = null;
                    break;
                case OperationType.Download:
                    list = deviceAttributes.ExtrasDefinition.GetRulesForDownload();
                    break;
                case OperationType.UpdateFirmware:
                    list = deviceAttributes.ExtrasDefinition.GetRulesForFwUpdate();
                    break;
                default:
                    throw new ArgumentOutOfRangeException("operationType");
            }
            return list;
        }

        private void _guiMasterModule_ChangeDeviceRequested(object sender, object param)
        {
        }

        /// <summary>
        /// Uses the exiting overload, so a GUI-reported error closes the application.
        /// </summary>
        private void _guiMasterModule_ErrorCollected(object sender, Exception exception)
        {
            CollectException(sender, exception);
        }

        private void _guiMasterModule_ActivateLoggingRequested(object sender, object param)
        {

        }

        private void _guiMasterModule_TestSelectionAndRunSelected(object sender, object param)
        {
        }
        
        private void _guiMasterModule_NewPlantRequested(object sender, object param)
        {
            NewPlant();
        }

        private void _guiMasterModule_OpenPlantRequested(object sender, object param)
        {
            OpenPlant();
        }

        /// <summary>
        /// Copies each plant device into a new Device with the same Guid, including identity,
        /// network and both PE and PI address-range fields. The order is preserved, and an empty
        /// input gives an empty source.
        /// </summary>
        private static IEnumerable<Device> CreatePlantManagerDataSource(List<PlantDevice> devices)
        {
            List<Device> itemsSource = new List<Device>();
            devices.ForEach(dev => itemsSource.Add(new Device(dev.Guid)
            {
                Id = dev.DeviceId,
                DeviceType = dev.DeviceType,
                MacAddress = dev.MacAddress,
                PasswordOpen = dev.PasswordOpen,
                ProjectName = dev.ProjectName,
                ServicePack = dev.ServicePack,
                IPAddress = dev.IPAddress,

                PEEnabled = dev.PEEnabled,
                PEBaseAddress = dev.PEBaseAddress,
                PELowAddress = dev.PELowAddress,
                PEHighAddress = dev.PEHighAddress,

                PIEnabled = dev.PIEnabled,
                PIBaseAddress = dev.PIBaseAddress,
                PILowAddress = dev.PILowAddress,
                PIHighAddress = dev.PIHighAddress
            }));

            return itemsSource;
        }

        /// <summary>
        /// A modified plant can be saved first; the outcome of the save dialog does not block the
        /// open. Validation runs only after a successful open. A BTException shows its own text,
        /// and other errors show a localized generic warning without exiting.
        /// </summary>
        private void OpenPlant()
        {
            bool cancel;
            bool no;
            if (AskIfUserWantToSaveThePlant())
                SavePlant(false, false, out cancel, out no);

            try
            {
                bool response = _multiProjectDataFlow.OpenPlant(AppAttributes.SoftwareFriendlyName, _guiMasterModule.GetGuiMasterForm(), out cancel, out no);
                if (!response)
                    return;

                Validate();
            }
            catch (Exception exc)
            {
                string exMessage = exc is BTException ? ((BTException)exc).Message : Localize.GetString("err.unableOpenPlant");

                MessageBox.Show(_guiMasterModule.GetGuiMasterForm(), exMessage, AppAttributes.SoftwareFriendlyName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        /// <summary>
        /// isStart skips the save prompt for the constructor's initial empty plant. Every new plant
        /// is validated at once.
        /// </summary>
        private void NewPlant(bool isStart)
        {
            if (!isStart && AskIfUserWantToSaveThePlant())
            {
                bool cancel, no;
                SavePlant(false, false, out cancel, out no);
            }
            _multiProjectDataFlow.NewPlant();
            Validate();
        }

        private void NewPlant()
        {
            NewPlant(false);
        }

        /// <summary>
        /// param must be a boxed bool meaning Save As; any other type makes the cast throw.
        /// </summary>
        private void _guiMasterModule_SavePlantRequested(object sender, object param)
        {
            bool isSaveAs = (bool)param;
            bool cancel, no;
            SavePlant(false, isSaveAs, out cancel, out no);
        }

        /// <summary>
        /// The project name goes unchanged to the data flow together with the main form as dialog
        /// owner.
        /// </summary>
        private void SavePlant(string projectName, bool isConfirmAsked, bool isSaveAs, out bool dialogResponseIsCancel, out bool dialogResponseIsNo)
        {
            _multiProjectDataFlow.SavePlant(projectName, _guiMasterModule.GetGuiMasterForm(), isConfirmAsked, isSaveAs, out dialogResponseIsCancel, out dialogResponseIsNo);
        }

        /// <summary>
        /// Uses the application friendly name as the default project name.
        /// </summary>
        private void SavePlant(bool isConfirmAsked, bool isSaveAs, out bool dialogResponseIsCancel, out bool dialogResponseIsNo)
        {
            SavePlant(AppAttributes.SoftwareFriendlyName, isConfirmAsked, isSaveAs, out dialogResponseIsCancel, out dialogResponseIsNo);
        }
        
        private void _guiMasterModule_ConfigureDeviceRequested(object sender, object param)
        {
            DoConfigureDevice();
        }

        private void DoConfigureDevice()
        {
            DoConfigureDevice(GetSelectedDeviceGuid());
        }

        /// <summary>
        /// An empty Guid, which is what no selection or no plant manager produces, does nothing.
        /// The cursor stays busy for the whole configuration and is restored in the finally block.
        /// </summary>
        private void DoConfigureDevice(Guid deviceGuid)
        {
            if (deviceGuid == Guid.Empty)
                return;
            MainForm f = null;
            if (_guiMasterModule != null)
                f = _guiMasterModule.GetGuiMasterForm();
            try
            {
                if (f != null)
                    f.Cursor = Cursors.WaitCursor;
                ConfigureDevice(deviceGuid);
            }
            finally
            {
                if (f != null)
                    f.Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// SetEnvironment must come first, because CreateSdcModule reads the current helper and the
        /// current resource manager. The SDC then gets the project and only this device's validity
        /// subset before the panel swap. Failures are shown without exiting.
        /// </summary>
        private void ConfigureDevice(Guid deviceGuid)
        {
            try
            {
                DeviceAttributes attribute = SetEnvironment(deviceGuid);
                CreateAndInitSdcModule(attribute.DeviceFolder, attribute.SdcXmlFileName);

                SetProjectXmlOnSdc();
                _sdcModule.ProjectValidated(_projectValidityGroup.GetProjectValidityGroupByGuid(deviceGuid));
                ShowSdc();
            }
            catch (Exception exc)
            {
                CollectException(this, exc, false);
            }
        }

        /// <summary>
        /// Makes the device current, then loads its resources and GUI information. The returned
        /// attributes supply the SDC folder and XML name.
        /// </summary>
        private DeviceAttributes SetEnvironment(Guid deviceGuid)
        {
            _multiProjectDataFlow.SetCurrentGuid(deviceGuid);
            Localize.SetCurrentDeviceRM(_multiProjectDataFlow.GetResourceManager());
            DeviceAttributes attribute = _multiProjectDataFlow.CurrentDeviceAttribute;
            SetGuiMasterDeviceAttributes(attribute);
            return attribute;
        }

        private void SetGuiMasterDeviceAttributes(DeviceAttributes deviceAttributes)
        {
            if (_guiMasterModule == null)
                return;
            _guiMasterModule.SetDeviceInformations(deviceAttributes);
        }

        private void ResetGuiMasterDeviceAttributes()
        {
            if (_guiMasterModule == null)
                return;
            _guiMasterModule.ResetDeviceInformations();
        }

        /// <summary>
        /// Undoes SetEnvironment: clears the data-flow environment, the device resources and the
        /// GUI device information.
        /// </summary>
        private void ResetEnvironment()
        {
            _multiProjectDataFlow.ClearEnvironment(false);
            Localize.ResetCurrentDeviceRM();
            ResetGuiMasterDeviceAttributes();
        }

        /// <summary>
        /// Events are attached before initialisation, so the SDC is fully wired once InitComponents
        /// finishes.
        /// </summary>
        private void CreateAndInitSdcModule(string deviceFolder, string sdcXmlFileName)
        {
            CreateSdcModule(deviceFolder, sdcXmlFileName);
            AssignSdcEvents();
            InitSdcComponents();
        }

        /// <summary>
        /// Without a current helper the SDC keeps its previous content, but it still returns to the
        /// first step.
        /// </summary>
        private void SetProjectXmlOnSdc()
        {
            if (_multiProjectDataFlow.CurrentDeviceDataFlowHelper != null)
                _sdcModule.SetProjectXml(_multiProjectDataFlow.CurrentDeviceDataFlowHelper.GetProjectXml(), SetProjectXmlAction.Init);
            GoToFirstSdcStep();
        }

        /// <summary>
        /// Replaces the plant view with the SDC, removes the searcher and selector panels,
        /// refreshes the title and status, validates, and narrows the validity manager to device
        /// errors for the current Guid only.
        /// </summary>
        private void ShowSdc()
        {
            if (_guiMasterModule == null)
                return;
            _guiMasterModule.HidePlantManagerMenu(true);
            _guiMasterModule.GetGuiMasterForm().Width = 1200;
            _guiMasterModule.SetSdcModule(_sdcModule);
            _guiMasterModule.GetGuiMasterForm().RemoveSearcher();
            _guiMasterModule.GetGuiMasterForm().RemoveSelector();
            _multiProjectDataFlow.UpdateFileNameAndStatus();
            Validate();
            if (_validityManager != null)
                _validityManager.SetActiveConfiguration(new List<int> { ProjectValidityGroup.DeviceOwnerId }, _multiProjectDataFlow.GetCurrentGuid());
        }
        
        /// <summary>
        /// Reverses ShowSdc: restores the plant manager control, searcher and selector, and returns
        /// the validity scope to the three plant-level owners with no device Guid, plus the names
        /// of projects that have errors. All three multi-mode modules must exist.
        /// </summary>
        private void ShowPlantManager()
        {
            if (_guiMasterModule == null)
                return;
            _guiMasterModule.HidePlantManagerMenu(false);
            _guiMasterModule.GetGuiMasterForm().Width = 1200;
        
            _guiMasterModule.GetGuiMasterForm().AddWpfControlToMainPanel(_plantManagerManager._BTPlantManagerGUI);
        
            _guiMasterModule.GetGuiMasterForm().AddSearcher(_UPNPSearcherManager.UPNPSearcherUserControlGUI);
        
        
            _guiMasterModule.GetGuiMasterForm().AddSelector(_deviceSelectorManager.DeviceSelectorGUI);

            _multiProjectDataFlow.UpdateFileNameAndStatus();
        
            if (_validityManager != null)
            {
                List<string> projectsName = _multiProjectDataFlow.GetProjectNameWithErrors();
                _validityManager.SetActiveConfiguration(new List<int> { ProjectValidityGroup.PlantOwnerId, ProjectValidityGroup.NetworkOwnerId, ProjectValidityGroup.MultiProjectOwnerId }, Guid.Empty,
                    projectsName);
            }
        }

        private void _guiMasterModule_AddDeviceRequested(object sender, object param)
        {
        }

        /// <summary>
        /// Drops of anything other than a Device are ignored.
        /// </summary>
        private void _plantManagerManager_OnDeviceDrop(object sender, object param)
        {
            if (!(param is Device))
                return;

            AddDevice(param as Device, null, AddDeviceMode.DragDrop);
        }



        /// <summary>
        /// Without a plant manager (mono mode), a modified project can be exported first. Then a
        /// file is imported into the current device, and AfterOpenProjectOperations(false) keeps
        /// the imported file name and status.
        /// </summary>
        private void _guiMasterModule_ImportDeviceRequested(object sender, object param)
        {
            // operazioni standard prima di operazioni sul prospetto
            DialogsManager.Update(_deviceAttributes);

            if (_plantManagerManager == null)
            {
                if (_multiProjectDataFlow.IsModified())
                {
                    if (AskIfUserWantToSaveTheProject())
                    {
                        List<bool> allProjects = new List<bool>();
                        allProjects.Add(false);
                        allProjects.Add(false);
                        _guiMasterModule_ExportDeviceRequested(null, allProjects);
                    }
                }

                bool proceed = _multiProjectDataFlow.Import(_guiMasterModule.GetGuiMasterForm(),_multiProjectDataFlow.GetCurrentGuid());

                if (proceed)
                    AfterOpenProjectOperations(false);

                return;
            }

            // Multi mode: the chosen file is matched against each configured device type, and the
            // first match wins. No match shows a warning. Otherwise the plant manager supplies a
            // base device of that type, which is added in Import mode with the file name.
            bool cancel;
            string fileName = DialogsManager.OpenPrj(out cancel);
            if (cancel)
                return;

            DeviceAttributes deviceAttributes = null;

            foreach (DeviceAttributes dev in AppAttributes.GetDeviceAttributes())
            {
                if (DeviceDataFlowHelper.IsPrjFileRelatedToDevice(fileName, dev))
                {
                    deviceAttributes = dev;
                    break;
                }
            }

            if (deviceAttributes == null)
            {
                MessageBox.Show(null, string.Format(Localize.GetString("err.PrjFileNotManagedByApplication"), fileName), AppAttributes.SoftwareFriendlyName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            Device base_device;
            if (_plantManagerManager != null)
            {
                if (!_plantManagerManager.GetBaseDevice(deviceAttributes.DeviceType.DeviceType, out base_device, true)) return;

                AddDevice(base_device, fileName, AddDeviceMode.Import);
            }
        }


        /// <summary>
        /// Accepts only DeviceInfo parameters and needs a plant manager. A null conversion result
        /// aborts; otherwise the device is added as if it had been dropped.
        /// </summary>
        private void _deviceSelectorManager_OnDeviceDoubleClick(object sender, object param)
        {
            if (param == null)
                return;

            if (!(param is calravia.GUIMaster.Common.DeviceInfo))
                return;

            if (_plantManagerManager == null)
                return;

            Device device = _plantManagerManager.AddDeviceFromDeviceInfo((calravia.GUIMaster.Common.DeviceInfo)param, true);
            if (device == null)
                return;

            AddDevice(device, null, AddDeviceMode.DragDrop);
        }

        /// <summary>
        /// Defaults are filled in before the device reaches the plant manager and the data flow, so
        /// both see the same values. Validation then covers the new device.
        /// </summary>
        private void AddDevice(Device device, string fileName, AddDeviceMode addDeviceMode)
        {
            SetDeviceDefaultValues(device);
            _plantManagerManager.AddDevice(device);

            _multiProjectDataFlow.AddDevice(device, fileName, addDeviceMode);
            Validate(); 

        }

        /// <summary>
        /// Only null or empty fields get the fixed defaults; values already set are kept.
        /// </summary>
        private void SetDeviceDefaultValues(Device device)
        {
            if(string.IsNullOrEmpty(device.MacAddress))
                device.MacAddress = "00:00:00:00:00:00";
            if(string.IsNullOrEmpty(device.PasswordOpen))
                device.PasswordOpen = "12345";
        }

        /// <summary>
        /// Removes the device from both views, then revalidates.
        /// </summary>
        private void RemoveDevice(Guid guid)
        {
            _plantManagerManager.RemoveDevice(guid);
            _multiProjectDataFlow.RemoveDevice(guid);
            Validate(); 
        }

        /// <summary>
        /// Each selected device is removed in turn, so validation runs once per removed device.
        /// </summary>
        private void _guiMasterModule_RemoveDeviceRequested(object sender, object param)
        {
            List <Guid> guids = GetSelectedDeviceGuids();
            foreach (Guid guid in guids)
            {
                RemoveDevice(guid); 
            }
            
        }

        /// <summary>
        /// Without a plant manager this returns an empty list rather than null, so callers can fall
        /// back to the current device.
        /// </summary>
        private List<Guid> GetSelectedDeviceGuids()
        {
            if (_plantManagerManager != null)
                return _plantManagerManager.GetSelectedDeviceGuids();
            return new List<Guid>();
        }

        private List<Device> GetSelectedDevices()
        {
            if (_plantManagerManager != null)
                return _plantManagerManager.GetSelectedDevices();
            return new List<Device>();
        }

        /// <summary>
        /// Guid.Empty means no selection, and DoConfigureDevice then does nothing.
        /// </summary>
        private Guid GetSelectedDeviceGuid()
        {
            if (_plantManagerManager != null)
                return _plantManagerManager.GetSelectedDeviceGuid();
            return Guid.Empty;
        }
       
        /// <summary>
        /// Exports only when exactly one device is targeted; in mono mode an empty selection means
        /// the current device. param must be a bool list with at least two entries, which are
        /// passed as Export's two flags. For example, two selected devices in multi mode export
        /// nothing.
        /// </summary>
        private void _guiMasterModule_ExportDeviceRequested(object sender, object param)
        {
            List<Guid> guids = GetSelectedDeviceGuids();

            if (guids == null)
                return;
            if (guids.Count == 0 && AppAttributes.VisualMode == GuiMasterVisualMode.MonoConfigurator)
                guids.Add(_multiProjectDataFlow.GetCurrentGuid());

            if (guids.Count != 1)
                return;
            _multiProjectDataFlow.Export(_guiMasterModule.GetGuiMasterForm(), guids[0], ((List<bool>)param)[0], ((List<bool>)param)[1]); 
        }
       
        private void SetProjectStatus(ProjectStatus projectStatus)
        {
            if (_guiMasterModule != null)
                _guiMasterModule.SetProjectStatus(projectStatus);
        }

        private void SetFileName(string fileName)
        {
            if (_guiMasterModule != null)
                _guiMasterModule.SetFileName(fileName);
        }

       

     
        /// <summary>
        /// Converts the parameter tree to a hashtable for the SDC's value update; nothing happens
        /// without an SDC.
        /// </summary>
        private void _protocolManager_ParametersUpdated(CalraVia.Core.ParametersManagement.ParametersTree pars)
        {
            if (_sdcModule != null)
                _sdcModule.UpdateValues(pars.ToHashtable());
        }

        /// <summary>
        /// Each group change replaces the validity manager's whole view of the group.
        /// </summary>
        private void _projectValidityGroup_ProjectValidityGroupModified(ProjectValidityGroup projectValidityGroup)
        {
            if (_validityManager != null)
                _validityManager.ProjectValidated(projectValidityGroup);
        }

     
        /// <summary>
        /// Each item from the SVM is merged into the shared group, which raises the group's
        /// modified event.
        /// </summary>
        private void _svmModule_ValidatyItemReady(ProjectValidity projectValidity)
        {
            _projectValidityGroup.SetProjectValidity(projectValidity);
        }

       
        /// <summary>
        /// Runs after the SVM finishes. The GUI gets the overall validity, the SDC gets only the
        /// current device's subset, each device's flags are refreshed, and the validity manager's
        /// list of projects with errors is updated.
        /// </summary>
        private void _svmModule_ValidationPerformed()
        {
            if (_guiMasterModule != null)
                _guiMasterModule.SetProjectValidity(_projectValidityGroup.IsValid());

            if (_sdcModule != null)
                _sdcModule.ProjectValidated(_projectValidityGroup.GetProjectValidityGroupByGuid(_multiProjectDataFlow.GetCurrentGuid()));

            UpdateDeviceValidityStatus();

            _validityManager.SetProjectNameWithErrors(_multiProjectDataFlow.GetProjectNameWithErrors());
        }

        /// <summary>
        /// Clears one owner's items, so a fresh validation pass does not mix with stale results.
        /// </summary>
        private void _svmModule_ResetValidityItemNeeded(object sender, int ownerId)
        {
            _projectValidityGroup.ResetValidityItem(ownerId);
        }

        /// <summary>
        /// For each device Guid in the data flow, the helper receives only the project-error flag,
        /// but the plant manager receives the any-error flag. A device with only plant errors is
        /// marked invalid in the plant view while its project still counts as valid.
        /// </summary>
        private void UpdateDeviceValidityStatus()
        {
            _multiProjectDataFlow.GetGuids().ForEach(delegate(Guid guid)
            {
                bool hasDeviceSomeErrors = _projectValidityGroup.HasDeviceSomeErrors(guid);
                bool hasDeviceProjectErrors = _projectValidityGroup.HasDeviceProjectErrors(guid);
                DeviceDataFlowHelper dataFlowHelper = _multiProjectDataFlow.GetDeviceDataFlowHelper(guid);
                if (dataFlowHelper != null)
                {
                    dataFlowHelper.SetProjectValidity(hasDeviceProjectErrors);
                }

                if (_plantManagerManager != null)
                    _plantManagerManager.SetDeviceValidity(guid, hasDeviceSomeErrors);
            });
        }

        private void _svmModule_ErrorCollected(object sender, Exception exception)
        {
            CollectException(sender, exception);
        }

        /// <summary>
        /// The message names the sender when one is given. With a current helper, the SDC refreshes
        /// only the component identified by managerId, and the helper stores the XML and becomes
        /// modified; without one the change is only logged.
        /// </summary>
        private void _sdcModule_ProjectModified(object sender, int managerId, XmlDocument projectXml)
        {
            string message = sender == null
                                 ? string.Format("ProjectModified event raised by sdcComponent with id {0}", managerId)
                                 : string.Format("ProjectModified event raised by sdcComponent {0}.(id={1})", sender, managerId);
            LogManager.Log(message);
            DeviceDataFlowHelper dataFlowHelper = _multiProjectDataFlow.CurrentDeviceDataFlowHelper;
            if (dataFlowHelper != null)
            {
                _sdcModule.SetProjectXml(projectXml,managerId, SetProjectXmlAction.Refresh);
                dataFlowHelper.SetProjectXml(projectXml);
                dataFlowHelper.SetModifiedProjectStatus();
            }
        }


        private object _sdcModule_GetDataForControlEvent(object arg)
        {
            return null;
        }

        /// <summary>
        /// Every save attempt the SDC asks about is allowed.
        /// </summary>
        private bool _sdcModule_TrySavingRequired()
        {
            return true; 
        }

        private void _sdcModule_ErrorCollected(object sender, Exception exception)
        {
            CollectException(sender, exception);
        }

        /// <summary>
        /// The project name is read before ResetEnvironment clears the current device. Then the SDC
        /// is disposed and the plant view returns.
        /// </summary>
        private void _sdcModule_SdcClosed(object sender, EventArgs e)
        {
            UpdateDeviceProjectName();
            ResetEnvironment();
            DisposeSdcModule();
            ShowPlantManager();
        }

        /// <summary>
        /// Does nothing when the helper reports no project name; otherwise it renames the device
        /// entry in the plant manager by its Guid.
        /// </summary>
        private void UpdateDeviceProjectName()
        {
            string projectName;
            if (!_multiProjectDataFlow.CurrentDeviceDataFlowHelper.GetProjectName(out projectName))
                return;
            Guid guid = _multiProjectDataFlow.CurrentDeviceDataFlowHelper.GetGuid();
            _plantManagerManager.UpdateDeviceProjectName(guid, projectName);
        }

        /// <summary>
        /// Double-clicking a validity item lets the SDC handle that item; while no SDC is open it
        /// is ignored.
        /// </summary>
        private void BTValidityGUI_validityItemDoubleClickEventHandler(BTValidationItem item)
        {
            if (_sdcModule != null)
                _sdcModule.ValidityItemDoubleClick(item);
        }
        #endregion

        #region ..::Helper methods:..
        /// <summary>
        /// All modules are disposed before Application.Exit ends the message loop.
        /// </summary>
        private void CloseApplication()
        {
            Dispose();
            Application.Exit();
        }

        /// <summary>
        /// Each module is detached and released, and the module singletons are released so a later
        /// start would build fresh ones. The data flow detaches its events before its singleton is
        /// released and disposed. The ModuleCreator instance itself is not released here.
        /// </summary>
        private void Dispose()
        {
            _localizationManager = null;
            DisposeSdcModule();
            DisposeSvmModule();

            if (_validityManager != null)
            {
                UnassignValidityManagerEvents();
                _validityManager = null;
            }

            DisposeGuiMasterModule();

            if (_multiProjectDataFlow != null)
            {
                UnssignDataFlowEvents();
                PlantDataFlowHelper.ReleaseInstance();
                _multiProjectDataFlow.Dispose();
                _multiProjectDataFlow = null;
            }

            DisposeProtocolHelperMultiConfigurator();

            if (_plantManagerManager != null)
            {
                PlantManagerManager.ReleaseInstance();
                _plantManagerManager.Dispose();
                UnassignPlantManagerEvents();
                _plantManagerManager = null;
            }

            DisposeSearcher();
        }

        /// <summary>
        /// Releases only the searcher singleton; the field keeps its reference.
        /// </summary>
        private void DisposeSearcher()
        {
            UPNPSearcherManager.ReleaseInstance();
        }

        private void DisposeProtocolHelperMultiConfigurator()
        {
            ProtocolHelperMultiConfigurator.ReleaseInstance();
            _protocolHelperMultiConfigurator = null;
        }

        /// <summary>
        /// Events are detached before Dispose. Nulling the field makes repeated calls do nothing.
        /// </summary>
        private void DisposeGuiMasterModule()
        {
            if (_guiMasterModule == null)
                return;
            UnassignGuiMasterEvents();
            _guiMasterModule.Dispose();
            _guiMasterModule = null;
        }

        /// <summary>
        /// Same pattern as DisposeGuiMasterModule: detach, dispose, null; a second call does
        /// nothing.
        /// </summary>
        private void DisposeSvmModule()
        {
            if (_svmModule == null)
                return;
            UnassignSvmEvents();
            _svmModule.Dispose();
            _svmModule = null;
        }

        /// <summary>
        /// Also called by CreateSdcModule before each rebuild, so the old SDC's handlers never fire
        /// after it is replaced.
        /// </summary>
        private void DisposeSdcModule()
        {
            if (_sdcModule == null)
                return;
            UnassignSdcEvents();
            _sdcModule.Dispose();
            _sdcModule = null;
        }

        /// <summary>
        /// Attaches handlers for every module built at startup, and each Assign method skips a
        /// module that is absent. SDC events are not attached here, because the SDC can be rebuilt;
        /// CreateAndInitSdcModule attaches them.
        /// </summary>
        private void ManageEvent()
        {

            AssignSvmEvents();
            AssignValidityManagerEvents();
            AssignProtocolEvents();
            AssignGuiMasterEvents();
            AssignPlantManagerEvents();
        }

        private void AssignProtocolEvents()
        {
        }

        private void UnassignProtocolEvents()
        {
        }

        /// <summary>
        /// Must stay in step with UnassignPlantManagerEvents, which Dispose calls.
        /// </summary>
        private void AssignPlantManagerEvents()
        {
            if (_plantManagerManager == null)
                return;
            _plantManagerManager.OnProjectNameChanged += _plantManagerManager_OnProjectNameChanged;
            _plantManagerManager.OnDeviceDrop += _plantManagerManager_OnDeviceDrop;
            _plantManagerManager.OnDeviceSelectionChanged += _plantManagerManager_OnDeviceSelectionChanged;
            _plantManagerManager.OnDevicePropertyChanged += _plantManagerManager_OnDevicePropertyChanged;
            _plantManagerManager.OnConfigureDeviceButtonClicked += _plantManagerManager_OnConfigureDeviceButtonClicked;
        }

        private void UnassignPlantManagerEvents()
        {
            if (_plantManagerManager == null)
                return;
            _plantManagerManager.OnProjectNameChanged -= _plantManagerManager_OnProjectNameChanged;
            _plantManagerManager.OnDeviceDrop -= _plantManagerManager_OnDeviceDrop;
            _plantManagerManager.OnDeviceSelectionChanged -= _plantManagerManager_OnDeviceSelectionChanged;
            _plantManagerManager.OnDevicePropertyChanged -= _plantManagerManager_OnDevicePropertyChanged;
            _plantManagerManager.OnConfigureDeviceButtonClicked -= _plantManagerManager_OnConfigureDeviceButtonClicked;
        }

        /// <summary>
        /// Renames made in the plant manager are written into the data flow, which raises
        /// ProjectNameModified back here.
        /// </summary>
        private void _plantManagerManager_OnProjectNameChanged(object sender, Guid guid ,string projectName)
        {
            _multiProjectDataFlow.SetProjectName(guid, projectName);
        }

        /// <summary>
        /// param must be a Device; the cast throws otherwise. The change is copied into the plant
        /// data and revalidated.
        /// </summary>
        private void _plantManagerManager_OnDevicePropertyChanged(object sender, object param)
        {
            _multiProjectDataFlow.UpdateDevice((Device)param);
            Validate();
        }

        private void _plantManagerManager_OnConfigureDeviceButtonClicked(object sender, Guid guid)
        {
            DoConfigureDevice(guid);
        }

        /// <summary>
        /// The GUI enables plant menu items according to the selection mode the plant manager
        /// reports.
        /// </summary>
        private void _plantManagerManager_OnDeviceSelectionChanged(object sender, DeviceSelectionMode deviceSelectionMode)
        {
            _guiMasterModule.EnablePlantMenu(deviceSelectionMode);
        }

        /// <summary>
        /// Attached only when validation is enabled, even though the validity manager is always
        /// created.
        /// </summary>
        private void AssignValidityManagerEvents()
        {
            if (AppAttributes.ValidityManagerPresent && _validityManager != null)
                _validityManager.VMValidityItemDoubleClick += BTValidityGUI_validityItemDoubleClickEventHandler;
        }

        private void UnassignValidityManagerEvents()
        {
            if (AppAttributes.ValidityManagerPresent && _validityManager != null)
                _validityManager.VMValidityItemDoubleClick -= BTValidityGUI_validityItemDoubleClickEventHandler;
        }

        /// <summary>
        /// Called on each SDC rebuild through CreateAndInitSdcModule; UnassignSdcEvents removes the
        /// same five handlers.
        /// </summary>
        private void AssignSdcEvents()
        {
            if (_sdcModule ==null)
                return;

            _sdcModule.ErrorCollected += _sdcModule_ErrorCollected;
            _sdcModule.TrySavingRequired += _sdcModule_TrySavingRequired;
            _sdcModule.GetDataForControlEvent += _sdcModule_GetDataForControlEvent;
            _sdcModule.ProjectModified += _sdcModule_ProjectModified;
            _sdcModule.SdcClosed += _sdcModule_SdcClosed;
        }

        private void UnassignSdcEvents()
        {
            if (_sdcModule == null)
                return;

            _sdcModule.ErrorCollected -= _sdcModule_ErrorCollected;
            _sdcModule.TrySavingRequired -= _sdcModule_TrySavingRequired;
            _sdcModule.GetDataForControlEvent -= _sdcModule_GetDataForControlEvent;
            _sdcModule.ProjectModified -= _sdcModule_ProjectModified;
            _sdcModule.SdcClosed -= _sdcModule_SdcClosed;
        }

        /// <summary>
        /// Skipped when validation is disabled, since then no SVM exists.
        /// </summary>
        private void AssignSvmEvents()
        {
            if (_svmModule == null)
                return;

            _svmModule.ValidatyItemReady += _svmModule_ValidatyItemReady;
            _svmModule.ValidationPerformed += _svmModule_ValidationPerformed;
            _svmModule.ErrorCollected += _svmModule_ErrorCollected;
            _svmModule.ResetValidityItemNeeded += _svmModule_ResetValidityItemNeeded;
        }

        private void UnassignSvmEvents()
        {
            if (_svmModule == null)
                return;

            _svmModule.ValidatyItemReady -= _svmModule_ValidatyItemReady;
            _svmModule.ValidationPerformed -= _svmModule_ValidationPerformed;
            _svmModule.ErrorCollected -= _svmModule_ErrorCollected;
            _svmModule.ResetValidityItemNeeded -= _svmModule_ResetValidityItemNeeded;
        }

        /// <summary>
        /// All command events are attached in one place. UnassignGuiMasterEvents must list the same
        /// handlers so that Dispose leaves none attached.
        /// </summary>
        private void AssignGuiMasterEvents()
        {
            if (_guiMasterModule != null)
            {
                _guiMasterModule.GUIClosed += _guiMasterModule_GUIClosed;
                _guiMasterModule.ErrorCollected += _guiMasterModule_ErrorCollected;

                _guiMasterModule.GUILanguageChanged += _guiMasterModule_GUILanguageChanged;

                #region ..:: Command Events ::..

                _guiMasterModule.AppInfoRequested += _guiMasterModule_AppInfoRequested;
                _guiMasterModule.BeginMonitoringRequested += _guiMasterModule_BeginMonitoringRequested;
                _guiMasterModule.ChangeDeviceRequested += _guiMasterModule_ChangeDeviceRequested;
                _guiMasterModule.DeviceInfoRequested += _guiMasterModule_DeviceInfoRequested;
                _guiMasterModule.DownloadRequested += _guiMasterModule_DownloadRequested;
                _guiMasterModule.ImportRequested += _guiMasterModule_ImportRequested;
                _guiMasterModule.NewProjectRequested += _guiMasterModule_NewProjectRequested;
                _guiMasterModule.OpenProjectRequested += _guiMasterModule_OpenProjectRequested;
                _guiMasterModule.PrintToFileRequested += _guiMasterModule_PrintToFileRequested;
                _guiMasterModule.SaveProjectRequested += _guiMasterModule_SaveProjectRequested;
                _guiMasterModule.StopMonitoringRequested += _guiMasterModule_StopMonitoringRequested;
                _guiMasterModule.UpdateFirmwareRequested += _guiMasterModule_UpdateFirmwareRequested;
                _guiMasterModule.UploadRequested += _guiMasterModule_UploadRequested;
                _guiMasterModule.ModBasNodesVisibilityChanged += _guiMasterModule_ModBasNodesVisibilityChanged;
                _guiMasterModule.CSVExportRequested += _guiMasterModule_CSVExportRequested;
                _guiMasterModule.ConfirmLanguageChangedRequested += _guiMasterModule_ConfirmLanguageChangedRequested;
                _guiMasterModule.TestSelectionAndRunSelected += _guiMasterModule_TestSelectionAndRunSelected;
                _guiMasterModule.ActivateLoggingRequested += _guiMasterModule_ActivateLoggingRequested;
                _guiMasterModule.NewPlantRequested += _guiMasterModule_NewPlantRequested;
                _guiMasterModule.OpenPlantRequested += _guiMasterModule_OpenPlantRequested;
                _guiMasterModule.SavePlantRequested += _guiMasterModule_SavePlantRequested;
                _guiMasterModule.ConfigureDeviceRequested += _guiMasterModule_ConfigureDeviceRequested;
                _guiMasterModule.AddDeviceRequested += _guiMasterModule_AddDeviceRequested;
                _guiMasterModule.RemoveDeviceRequested += _guiMasterModule_RemoveDeviceRequested;
                _guiMasterModule.ExportDeviceRequested += _guiMasterModule_ExportDeviceRequested;
                _guiMasterModule.ImportDeviceRequested += _guiMasterModule_ImportDeviceRequested;
                #endregion
            }
        }

        private void UnassignGuiMasterEvents()
        {
            if (_guiMasterModule != null)
            {
                _guiMasterModule.GUIClosed -= _guiMasterModule_GUIClosed;
                _guiMasterModule.ErrorCollected -= _guiMasterModule_ErrorCollected;
                _guiMasterModule.GUILanguageChanged -= _guiMasterModule_GUILanguageChanged;

                #region ..:: Command Events ::..

                _guiMasterModule.AppInfoRequested -= _guiMasterModule_AppInfoRequested;
                _guiMasterModule.BeginMonitoringRequested -= _guiMasterModule_BeginMonitoringRequested;
                _guiMasterModule.ChangeDeviceRequested -= _guiMasterModule_ChangeDeviceRequested;
                _guiMasterModule.DeviceInfoRequested -= _guiMasterModule_DeviceInfoRequested;
                _guiMasterModule.DownloadRequested -= _guiMasterModule_DownloadRequested;
                _guiMasterModule.ImportRequested -= _guiMasterModule_ImportRequested;
                _guiMasterModule.NewProjectRequested -= _guiMasterModule_NewProjectRequested;
                _guiMasterModule.OpenProjectRequested -= _guiMasterModule_OpenProjectRequested;
                _guiMasterModule.PrintToFileRequested -= _guiMasterModule_PrintToFileRequested;
                _guiMasterModule.SaveProjectRequested -= _guiMasterModule_SaveProjectRequested;
                _guiMasterModule.StopMonitoringRequested -= _guiMasterModule_StopMonitoringRequested;
                _guiMasterModule.UpdateFirmwareRequested -= _guiMasterModule_UpdateFirmwareRequested;
                _guiMasterModule.UploadRequested -= _guiMasterModule_UploadRequested;
                _guiMasterModule.ModBasNodesVisibilityChanged -= _guiMasterModule_ModBasNodesVisibilityChanged;
                _guiMasterModule.CSVExportRequested -= _guiMasterModule_CSVExportRequested;
                _guiMasterModule.ConfirmLanguageChangedRequested -= _guiMasterModule_ConfirmLanguageChangedRequested;
                _guiMasterModule.TestSelectionAndRunSelected -= _guiMasterModule_TestSelectionAndRunSelected;
                _guiMasterModule.ActivateLoggingRequested -= _guiMasterModule_ActivateLoggingRequested;
                _guiMasterModule.NewPlantRequested -= _guiMasterModule_NewPlantRequested;
                _guiMasterModule.OpenPlantRequested -= _guiMasterModule_OpenPlantRequested;
                _guiMasterModule.SavePlantRequested -= _guiMasterModule_SavePlantRequested;
                _guiMasterModule.ConfigureDeviceRequested -= _guiMasterModule_ConfigureDeviceRequested;
                _guiMasterModule.AddDeviceRequested -= _guiMasterModule_AddDeviceRequested;
                _guiMasterModule.RemoveDeviceRequested -= _guiMasterModule_RemoveDeviceRequested;
                _guiMasterModule.ExportDeviceRequested -= _guiMasterModule_ExportDeviceRequested;
                _guiMasterModule.ImportDeviceRequested -= _guiMasterModule_ImportDeviceRequested;

                
                #endregion
            }
        }

        /// <summary>
        /// This overload always exits after showing the error.
        /// </summary>
        private void CollectException(object sender, Exception exception)
        {
            CollectException(sender, exception, true);
        }

        /// <summary>
        /// A null sender throws instead of showing anything. The title falls back to "Error" if
        /// localization throws. The message comes from ErrorManager with the application resources,
        /// and the application closes only when exitApplication is true.
        /// </summary>
        private void CollectException(object sender, Exception exception, bool exitApplication)
        {
            if (sender == null)
                throw new ArgumentNullException("sender");

            string title;
            try
            {
                title = Localize.GetString("err.error");
            }
            catch
            {
                title = "Error";
            }
            MessageBox.Show(ErrorManager.GetErrorMessage(exception,Localize.ApplicationResourceManager), title, MessageBoxButtons.OK, MessageBoxIcon.Error);

            if (exitApplication)
                CloseApplication();
        }
        #endregion
    }
}
