/*
 * Coordinates the configurator's project lifecycle and its device operations through one shared
 * controller instance. GetInstance builds the instance once from the forms and managers it is
 * given. Its constructor hooks their events, so file-name, status, validity and progress changes
 * reach the status bar, and tree selections build and draw the selected node. New, open, upload,
 * firmware update, download and exit (when asked to) first go through SavingProcess, which may
 * prompt to save and can stop the action through the cancel flag it writes into shared fields.
 * Device work goes through RunProtocolOperation, which packs application settings into an XML
 * request, runs the embedded protocol wizard over the current owner form and reads back whether it
 * completed. After an open or an upload, InitProject rebuilds the model, the tree and the validity
 * state on top of the newly loaded project.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using CalraVia.Configurators.Common.Entities;
using CalraVia.Core;
using CalraVia.Core.Exceptions;
using CalraVia.Core.Resources;
using CalraVia.Core.Utils;
using CalraVia.Core.Validation.NodeListValidation;
using CalraVia.GUI.CommonComponents.Grids.Resources.Icons;
using CalraVia.GUI.CommonComponents.Misc;
using CalraVia.Protocol.BtESUWizardV3;
using CalraVia.Protocol.BtESUWizardV3.Parameters;
using CalraVia.Protocol.BtESUWizardV3.Utility;
using calravia.WSConfig.Common.StaticManagers;
using calravia.WSConfig.Configurator.Nodes;
using calravia.WSConfig.Configurator.Resources.Languages;
using calravia.WSConfig.Configurator.StaticManagers;
using calravia.WSConfig.Configurator.Utilities;

namespace calravia.WSConfig.Configurator.Managers
{
    /// <summary>
    /// Singleton whose one instance is held in _instance. The static members (MainFormRef,
    /// MultiDeviceInfo and the RunProtocolOperation overloads) work without an instance and share
    /// their state with it.
    /// </summary>
    internal class AppController
    {
        #region Singleton

        /// <summary>
        /// Set on the first GetInstance call and cleared by ReleaseInstance. While it is set, later
        /// GetInstance calls return it unchanged and ignore their arguments.
        /// </summary>
        private static AppController _instance;

        #endregion Singleton

        #region Private Members

        /// <summary>
        /// Static because the static RunProtocolOperation hands it to the wizard as owner. The
        /// action methods overwrite it through MainFormRef with the form that started them, so
        /// later cursor changes, cross-thread invokes, save dialogs and wizard runs all use that
        /// form.
        /// </summary>
        private static Form _mainForm;
        private readonly StartMenuForm _startMenuForm;
        private readonly StatusBarManager _statusbarManager;
        private readonly TreeViewManager _treeViewManager;
        private readonly ProjectValidationManager _projectValidationManager;
        private readonly ProjectFileManager _projectFileManager;
        private readonly EmailNotificationManager _emailNotificationManager;
        /// <summary>
        /// Each SavingProcess call writes these two fields through its out parameters, and every
        /// caller reads them immediately afterwards to decide whether to go on.
        /// </summary>
        private bool _saveDlgResponseIsCancel;
        private bool _saveDlgResponseIsNo;
        /// <summary>
        /// Updated by PrjValidityRecalculated. DownloadExtraAndConfAction refuses to run while this
        /// is false, and it stays at its default false until the first validation result arrives.
        /// </summary>
        private bool _isCurrentProjectValid;

        #endregion Private Members

        /// <summary>
        /// Static, so code without an instance can read or replace the form that owns cursors,
        /// invokes and the protocol wizard.
        /// </summary>
        public static Form MainFormRef
        {
            get { return _mainForm; }
            set { _mainForm = value; }
        }


        #region Constructors

        /// <summary>
        /// Private, so instances come only from GetInstance. The collaborators are stored first and
        /// the events are hooked at the end, so the handlers never see unset fields.
        /// </summary>
        private AppController(MainForm mainForm, StartMenuForm startMenuForm, StatusBarManager statusbarManager, TreeViewManager treeViewManager, ProjectValidationManager projectValidationManager, ProjectFileManager projectFileManager, EmailNotificationManager emailNotificationManager)
        {
            _mainForm = mainForm;
            _startMenuForm = startMenuForm;
            _statusbarManager = statusbarManager;
            _treeViewManager = treeViewManager;
            _projectFileManager = projectFileManager;
            _projectValidationManager = projectValidationManager;
            _emailNotificationManager = emailNotificationManager;
            AssignEventhandlers();
        }

        #endregion Constructors

        #region Public Methods

        /// <summary>
        /// Only the first call's arguments are used. After ReleaseInstance, the next call builds a
        /// fresh instance from its own arguments.
        /// </summary>
        internal static AppController GetInstance(MainForm mainForm, StartMenuForm startMenuForm, StatusBarManager statusbarManager, TreeViewManager treeViewManager, DataAreaManager dataAreaManager, ProjectValidationManager projectValidationManager, ProjectFileManager projectFileManager, EmailNotificationManager emailNotificationManager)
        {
            if (_instance == null)
            {
                return _instance = new AppController(mainForm, startMenuForm, statusbarManager, treeViewManager, projectValidationManager, projectFileManager, emailNotificationManager);
            }
            return _instance;
        }

        /// <summary>
        /// Drops the stored instance so that the next GetInstance call constructs a new one.
        /// </summary>
        internal static void ReleaseInstance()
        {
            _instance = null;
        }

        #endregion Public Methods

        #region Private methods

        /// <summary>
        /// Each source is checked for null, so the controller can be built with only some
        /// collaborators. Text changes on both forms go to the same handler.
        /// </summary>
        private void AssignEventhandlers()
        {
            if (_mainForm != null)
            {
                ((MainForm)_mainForm).TextChanged += _textChanged;
                ((MainForm)_mainForm).StartRotatingProgress += _mainForm_StartRotatingProgress;
                ((MainForm)_mainForm).StopRotatingProgress += _mainForm_StopRotatingProgress;
            }

            if (_startMenuForm != null)
            {
                _startMenuForm.TextChanged += _textChanged;
            }

            if (_projectFileManager != null)
            {
                _projectFileManager.ProjectFileStatusChanged += _projectFileManager_ProjectFileStatusChanged;
                _projectFileManager.ProjectFileNameChanged += _projectFileManager_ProjectFileNameChanged;
            }

            if (_projectValidationManager != null)
            {
                _projectValidationManager.StartProgress += _projectValidityManager_StartProgress;
                _projectValidationManager.StopProgress += _projectValidityManager_StopProgress;
                _projectValidationManager.ReportProgress += _projectValidityManager_ReportProgress;
                _projectValidationManager.PrjValidityRecalculated += _projectValidationManager_PrjValidityRecalculated;
            }

            if (_treeViewManager != null)
            {
                _treeViewManager.TreeViewAfterSelected += _treeViewManager_TreeViewAfterSelected;
            }
        }

        /// <summary>
        /// Build runs only while the node's View is still null, so a view is created on first
        /// selection and then reused. Drawing happens on every selection. Failures are logged and
        /// shown instead of propagating to the tree.
        /// </summary>
        private void _treeViewManager_TreeViewAfterSelected(BTTreeNode node)
        {
            try
            {
                if (node.View == null)
                {
                    _treeViewManager.SelectedNode.BuildNode();
                }
                _treeViewManager.SelectedNode.DrawNode();
            }
            catch (Exception ex)
            {
                ExceptionManager.Manage(ex, "[AppController][DrawTreeNode]");
            }
        }

        /// <summary>
        /// With no status bar this returns before the flag is touched, so the download gate keeps
        /// its previous value.
        /// </summary>
        private void _projectValidationManager_PrjValidityRecalculated(NodeListStatus nodeListStatus)
        {
            if (_statusbarManager == null)
                return;

            _isCurrentProjectValid = !nodeListStatus.HasErrors();
            _statusbarManager.UpdateValidityIcon(nodeListStatus);
        }

        private void _projectValidityManager_ReportProgress(int value)
        {
            if (_statusbarManager == null)
                return;

            _statusbarManager.ReportProgress(value);
        }

        /// <summary>
        /// These delegate types let the progress handlers call themselves again on the UI thread.
        /// </summary>
        private delegate void StopProgressCallBack();

        /// <summary>
        /// Validation may raise this from a worker thread. In that case the method marshals itself
        /// onto the form's thread with a blocking Invoke and returns. The second call, now on the
        /// UI thread, restores the default cursor and stops the status-bar wait.
        /// </summary>
        private void _projectValidityManager_StopProgress()
        {
            if (_mainForm.InvokeRequired)
            {
                var call = new StopProgressCallBack(_projectValidityManager_StopProgress);
                _mainForm.Invoke(call);
                return;
            }

            if (_statusbarManager == null)
                return;

            _mainForm.Cursor = Cursors.Default;
            _statusbarManager.StopProgressWait();
        }

        private delegate void StartProgressCallBack(int value);

        /// <summary>
        /// Same pattern as the stop handler, with value passed through Invoke's argument list to
        /// the repeated call. On the UI thread it shows the wait cursor and starts the status-bar
        /// wait with value.
        /// </summary>
        private void _projectValidityManager_StartProgress(int value)
        {
            if (_mainForm.InvokeRequired)
            {
                var call = new StartProgressCallBack(_projectValidityManager_StartProgress);
                _mainForm.Invoke(call, value);
                return;
            }

            if (_statusbarManager == null)
                return;

            _mainForm.Cursor = Cursors.WaitCursor;
            _statusbarManager.StartProgressWait(value);
        }

        /// <summary>
        /// Name changes and status changes both go through UpdateStatusBar: here the status is
        /// Undefined, and in the status handler below the name is null.
        /// </summary>
        private void _projectFileManager_ProjectFileNameChanged(string fileName)
        {
            _statusbarManager.UpdateStatusBar(ProjectStatus.Undefined, fileName);
        }

        private void _projectFileManager_ProjectFileStatusChanged(ProjectStatus projectStatus)
        {
            _statusbarManager.UpdateStatusBar(projectStatus, null);
        }

        /// <summary>
        /// Raised when the text of either form changes. It refreshes the status bar's language id
        /// and then calls ResetFileNameWithChecks.
        /// </summary>
        private void _textChanged()
        {
            _statusbarManager.SetLanguageId();
            _projectFileManager.ResetFileNameWithChecks();
        }

        private void _mainForm_StopRotatingProgress()
        {
            _statusbarManager.StopRotatingBar();
        }

        private void _mainForm_StartRotatingProgress()
        {
            _statusbarManager.StartRotatingBar();
        }

        /// <summary>
        /// The three overloads differ only in their defaults: redraw is true and doAllChecks is
        /// false unless given. Validation always starts from the tree's current SelectedNode.
        /// </summary>
        public void CheckProjectValidity(object sender)
        {
            _projectValidationManager.RecalculatePrjValidity(_treeViewManager.SelectedNode, true, false);
        }

        public void CheckProjectValidity(object sender, bool redrawRequired)
        {
            _projectValidationManager.RecalculatePrjValidity(_treeViewManager.SelectedNode, redrawRequired, false);
        }

        public void CheckProjectValidity(object sender, bool redrawRequired, bool doAllChecks)
        {
            _projectValidationManager.RecalculatePrjValidity(_treeViewManager.SelectedNode, redrawRequired, doAllChecks);
        }

        /// <summary>
        /// Only Cancel at the save prompt stops here. A No answer, or a save error
        /// (canProceedOnError is true), still opens the new-project dialog over _mainForm.
        /// </summary>
        internal void NewProject()
        {
            SavingProcess(out _saveDlgResponseIsCancel, out _saveDlgResponseIsNo, true,
                          false, true);
            if (_saveDlgResponseIsCancel)
                return;

            var form = new NewProjectForm(_mainForm, false);
            form.ShowDialog();
        }

        /// <summary>
        /// InitProjectProcess builds the project model and tree view behind the wait form first.
        /// The app folders are then initialised, the nodes are built on the UI thread, the root is
        /// selected, and a full validity check (doAllChecks true) runs. A failed build shows its
        /// error and stops there. The finally block restores
        /// both cursors even when a step throws. The exception itself still reaches the caller.
        /// </summary>
        internal void InitProject(string projectName)
        {
            try
            {
                var bgOpDelegate = new BackgroundOperationDelegate(InitProjectProcess);
                string message = Lang.progressForm_pleaseWait;
                // InitProjectProcess runs on a background worker behind a wait form and receives
                // projectName as args[0].
                MyOperationResult result = AppHelper.StartWaitFormWork(bgOpDelegate, message, projectName);
                if (result.OperationResult == Result.Error)
                {
                    MessageBox.Show(result.Message, AppAttributes.SoftwareFriendlyName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }

                // Folder setup comes after the result check, so it runs only for a project that
                // built without error.
                AppFolderManager.InitAppFolders(FolderTypes.WaterShedProj);

                // Both forms are repainted before the wait cursor goes up for the node build on
                // the calling thread.
                AppHelper.AppStartMenuForm.Refresh();
                AppHelper.AppMainForm.Refresh();
                AppHelper.AppStartMenuForm.Cursor = Cursors.WaitCursor;
                AppHelper.AppMainForm.Cursor = Cursors.WaitCursor;

                // BuildNodes runs here after the worker has already run InitNodes and
                // BuildTreeView. After SafeSelectRootNode, the full validation below starts from
                // the tree's SelectedNode.
                AppHelper.TreeManager.BuildNodes();
                AppHelper.TreeManager.SafeSelectRootNode();

                _projectValidationManager.RecalculatePrjValidity(_treeViewManager.SelectedNode, true, true);
            }
            finally
            {
                AppHelper.AppStartMenuForm.Cursor = Cursors.Default;
                AppHelper.AppMainForm.Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// Worker body for StartWaitFormWork. Progress is reported as 35, 65 and 100 after the
        /// three stages, and the worker then pauses 500 ms before returning true. Any failure
        /// becomes an Error result whose message is looked up from ErrorCodes in the language
        /// resources. Returning false instead of throwing lets InitProject show that message.
        /// </summary>
        private bool InitProjectProcess(Form parentForm, object[] args, BackgroundWorker worker, DoWorkEventArgs e)
        {
            try
            {
                _projectFileManager.BuildProject((string)args[0]);
                worker.ReportProgress(35);
                _treeViewManager.InitNodes();
                worker.ReportProgress(65);
                _treeViewManager.BuildTreeView();
                worker.ReportProgress(100);
                System.Threading.Thread.Sleep(500);

                return true;
            }
            catch (Exception ex)
            {
                string message = ErrorManager.GetErrorMessage(ex, Lang.ResXResourceManager, typeof(ErrorCodes));
                e.Result = new MyOperationResult(Result.Error, message);
                return false;
            }
        }

        /// <summary>
        /// No confirmation and canProceedOnError false: per SavingProcess this saves even an
        /// unmodified project, and a save error is reported as a cancel. The flags are not checked
        /// afterwards.
        /// </summary>
        internal void SaveProject(bool isSaveAs)
        {
            SavingProcess(out _saveDlgResponseIsCancel, out _saveDlgResponseIsNo, false,
                          isSaveAs, false);
        }

        /// <summary>
        /// Returns false when the save prompt is cancelled or Open reports failure, and true once
        /// the project has been loaded. InitProject gets an empty string as the project name. The
        /// file name and the saved status are applied after it. The start menu is swapped for the
        /// main form only when openInMainForm is set and the main form is hidden.
        /// </summary>
        internal bool OpenProject(bool openInMainForm)
        {
            SavingProcess(out _saveDlgResponseIsCancel, out _saveDlgResponseIsNo, true,
                          false, true);
            if (_saveDlgResponseIsCancel)
                return false;

            string openedFile;
            if (_projectFileManager.Open(out openedFile))
            {
                InitProject(String.Empty);
                _projectFileManager.SetFileName(openedFile);
                _projectFileManager.SetSavedProjectStatus();
                if (openInMainForm && !AppHelper.AppMainForm.Visible)
                {
                    AppHelper.AppStartMenuForm.Hide();
                    AppHelper.AppMainForm.Show();
                }
            }
            else
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Both outputs start false. With a confirmation prompt, an unmodified project returns at
        /// once. Without one (Save and Save As), it saves even when unmodified. If the save throws,
        /// the error is shown; canProceedOnError true then leaves cancel false, so the caller goes
        /// on. Otherwise the error is reported as a cancel.
        /// </summary>
        private void SavingProcess(out bool dialogResponseIsCancel, out bool dialogResponseIsNo,
                                   bool isConfirmAsked, bool isSaveAs, bool canProceedOnError)
        {
            // Out parameters must be assigned on every path, including the early returns below.
            dialogResponseIsCancel = false;
            dialogResponseIsNo = false;

            if (!_projectFileManager.IsModified())
            {
                if (isConfirmAsked)
                {
                    return;
                }
            }

            try
            {
                // Save may prompt, and its answers are passed back unchanged. A No answer leaves
                // cancel false, so callers that test only cancel carry on without saving.
                _projectFileManager.Save(_mainForm, isConfirmAsked, isSaveAs,
                                         out dialogResponseIsCancel,
                                         out dialogResponseIsNo);
                if (dialogResponseIsCancel)
                {
                    return;
                }
            }
            catch (Exception ex)
            {
                ExceptionManager.Manage(ex, "[AppController][SavingProcess]");
                if (!canProceedOnError)
                {
                    dialogResponseIsCancel = true;
                    return;
                }
                // The reset is needed because Save writes through the same out references and may
                // have set cancel to true before it threw.
                dialogResponseIsCancel = false;
            }
        }

        /// <summary>
        /// Static device list used by every RunProtocolOperation call that does not pass its own.
        /// On uploads, the FileListRx of each listed device can be overwritten with what the wizard
        /// reports.
        /// </summary>
        private static List<MultiDeviceInfo> _multiDeviceInfo = new List<MultiDeviceInfo>();

        public static List<MultiDeviceInfo> MultiDeviceInfo
        {
            get { return AppController._multiDeviceInfo; }
            set { AppController._multiDeviceInfo = value; }
        }

        /// <summary>
        /// Receives the cancel result of the firmware, download and device-info actions.
        /// </summary>
        private static bool _operationCancelled = false;

        /// <summary>
        /// After the save prompt, the extra-file lists are reset and the upload wizard runs. A run
        /// that was cancelled or did not complete stops before anything is opened. On success, the
        /// result is opened in OnUpload mode, its extra files are handled, and the project is left
        /// with no file name, marked not saved and modified. If the main form is hidden, the form
        /// that started the action is hidden and the main form is shown.
        /// </summary>
        internal void UploadAction(Form sender, bool checkProjectStatus)
        {
            AppController.MainFormRef = sender;

            SavingProcess(out _saveDlgResponseIsCancel, out _saveDlgResponseIsNo, true, false, true);
            if (_saveDlgResponseIsCancel) return;

            ExtraFilesManager.InitFileManagementLists();

            bool canceled;
            RunProtocolOperation(OperationType.UPLOAD, out canceled);
            if (canceled) return;

            string openedFile;
            if (_projectFileManager.Open(ProjectFileManager.OpenProjectMode.OnUpload, out openedFile))
            {
                ExtraFilesManager.ManageUploadedExtraFiles();

                InitProject(String.Empty);
                _projectFileManager.ResetFileName();
                _projectFileManager.SetNotSavedProjectStatus();
                _projectFileManager.SetModifiedProjectStatus();
                if (!AppHelper.AppMainForm.Visible)
                {
                    AppController.MainFormRef.Hide();
                    AppHelper.AppMainForm.Show();
                }
            }
        }

        /// <summary>
        /// The project is not opened or changed. Only the save prompt and the firmware wizard run.
        /// </summary>
        internal void UpdateFirmwareAction(Form sender, bool checkProjectStatus)
        {
            AppController.MainFormRef = sender;
            SavingProcess(out _saveDlgResponseIsCancel, out _saveDlgResponseIsNo, true, false, true);
            if (_saveDlgResponseIsCancel) return;

            RunProtocolOperation(OperationType.UPDATE_FW, out _operationCancelled);
        }

        /// <summary>
        /// An invalid project is refused before anything else, using the flag from the last
        /// validation. Unlike the other actions, a No answer at the save prompt also ends the
        /// download.
        /// </summary>
        internal void DownloadExtraAndConfAction(Form sender, bool checkProjectStatus)
        {
            if (!_isCurrentProjectValid)
            {
                MessageBox.Show(Lang.mainForm_message_projectNotValid, AppAttributes.SoftwareFriendlyName,
                   MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            AppController.MainFormRef = sender;
            SavingProcess(out _saveDlgResponseIsCancel, out _saveDlgResponseIsNo, true, false, true);
            if (_saveDlgResponseIsCancel || _saveDlgResponseIsNo) return;

            _emailNotificationManager.PrepareForDownload();

            bool cancelDownload;
            // The extra-file setup can cancel on its own. Returning then skips writing conf.xml
            // and building the zip list.
            ExtraFilesManager.SetupExtraFilesToDownload(out cancelDownload);
            if (cancelDownload) return;

            // The project in hand as conf.xml, where the configuration is zipped from (as Save writes it).
            ProjectXMLManager.GetInstance().Save();
            // A new list for each download, so entries from an earlier download do not carry over.
            AppAttributes.ConfZipContent = new List<CalraVia.Core.Utils.BTUtil.MyZipEntry>();
            var confFile = new CalraVia.Core.Utils.BTUtil.MyZipEntry(Path.Combine(AppFolderManager.GetFolder(FolderTypes.WaterShedConf), AppAttributes.ConfXml),
                                          "");
            AppAttributes.ConfZipContent.Add(confFile);

            // The wave file from the conf folder is added only when an answer service exists and
            // its AnsweringService string differs from "0". Otherwise the zip holds conf.xml
            // alone.
            if (AppHelper.GetProject().AnswerService != null
                && AppHelper.GetProject().AnswerService.Service.AnsweringService != "0")
            {
                confFile = new CalraVia.Core.Utils.BTUtil.MyZipEntry(
                    Path.Combine(AppFolderManager.GetFolder(FolderTypes.WaterShedConf), "messaggio.wav"),
                    "");
                AppAttributes.ConfZipContent.Add(confFile);
            }
            // Called only after ConfZipContent is complete.
            ExtraFilesManager.AddConfToDownloadListFile();

            RunProtocolOperation(OperationType.DOWNLOAD, out _operationCancelled);
        }

        /// <summary>
        /// Runs the device-info wizard over the given form, with no save prompt and no validity
        /// check.
        /// </summary>
        internal void RequestDeviceInfoAction(Form form)
        {
            AppController.MainFormRef = form;
            RunProtocolOperation(OperationType.REQUEST_DEVICE_INFO, out _operationCancelled);
        }

        /// <summary>
        /// Maps each known operation to its localized wizard title. Only DOWNLOAD also needs the
        /// time zone, read from the current project's clock. Any other operation type passes
        /// through with an empty title and an empty time zone.
        /// </summary>
        public static void RunProtocolOperation(OperationType optype, out bool cancelledOperation)
        {
            string title = string.Empty;
            bool timeZoneNeeded = false;

            switch (optype)
            {
                case OperationType.REQUEST_DEVICE_INFO:
                    title = Lang.protocolOp_ReqDeviceInfo;
                    break;

                case OperationType.DOWNLOAD:
                    title = Lang.protocolOp_Dwn;
                    timeZoneNeeded = true;
                    break;

                case OperationType.UPLOAD:
                    title = Lang.protocolOp_Upl;
                    break;
                case OperationType.UPDATE_FW:
                    title = Lang.protocolOp_UpdFw;
                    break;

            }

            string timeZone = string.Empty;
            if (timeZoneNeeded)
                timeZone = AppHelper.GetProject().Clock.TimeZone;

            RunProtocolOperation(optype, title, timeZone, out cancelledOperation);
        }

       

        /// <summary>
        /// Uses the shared static MultiDeviceInfo list.
        /// </summary>
        public static void RunProtocolOperation(OperationType optype, string title, string timeZone, out bool cancelledOperation)
        {
            RunProtocolOperation(optype, title, timeZone, out cancelledOperation, MultiDeviceInfo);
        }

        /// <summary>
        /// Builds the wizard's XML request from application-wide settings, the credentials in
        /// AppAttributes and the USB and serial timing values. It adds one entry per device in
        /// mDevInfo and runs the wizard over _mainForm. The results are then read from the same
        /// helper.
        /// </summary>
        public static void RunProtocolOperation(OperationType optype, string title, string timeZone, out bool cancelledOperation, List<MultiDeviceInfo> mDevInfo)
        {
            cancelledOperation = false;
            var protocol = new BtESUWizard();

            var xmlHelper = new XMLHelper(title, GenericUtilities.AppLanguage, AppAttributes.Brand,
                                          AppFolderManager.GetFolder(FolderTypes.WorkArea),
                                          AppFolderManager.GetFolder(FolderTypes.Configurations),
                                          AppAttributes.ManagedFirmwareVersion,
                                          AppAttributes.WatershedVer,
                                          AppAttributes.BTESU2Ver,
                                          AppAttributes.RequestUploadVer,
                                          AppAttributes.ZipConfFileName,
                                          AppFolderManager.GetFolder(FolderTypes.Log),
                                          (short) LogManager.GetLogLevel(),
                                          AppAttributes.RebootMinDelay,
                                          GlobalProperties.GetCheckMode(), timeZone,
                                          AppAttributes.UsbVidsPids,
                                          string.Empty
                );

            xmlHelper.SetPasswords(AppAttributes.ConfPwd,
                                   AppAttributes.ZipFrwPassword,
                                   AppAttributes.Ftp_user_uploadCfg, AppAttributes.Ftp_pwd_uploadCfg,
                                   AppAttributes.Ftp_user_downloadCfg, AppAttributes.Ftp_pwd_downloadCfg,
                                   AppAttributes.Ftp_user_updateFw, AppAttributes.Ftp_pwd_updateFw,
                                   AppAttributes.Ftp_user_ConfRecovery, AppAttributes.Ftp_pwd_ConfRecovery,
                                   AppAttributes.Ftp_user_UpdateRecovery, AppAttributes.Ftp_pwd_UpdateRecovery);

            xmlHelper.SetDevice(AppAttributes.DeviceCodeEthOpen,
                                AppAttributes.DeviceCodeUSB,
                                AppAttributes.DeviceID,
                                AppAttributes.UsbSerialTransferResultTimeoutFactor,
                                AppAttributes.UsbSerialDefaultReadTimeout,
                                AppAttributes.UsbSerialTxDelay,
                                AppAttributes.RetryDelayOnReboot,
                                AppAttributes.SerialOpenPortRetry,
                                AppAttributes.SerialOpenPortDelayOnRetry);
            xmlHelper.Operation = optype;
            
            xmlHelper.DefaultAllowedProtocols = AppAttributes.AllowedProtocols;
            xmlHelper.CustomChecks = AppAttributes.CustomChecks;
            
            foreach (MultiDeviceInfo m in mDevInfo)
            {
                xmlHelper.AddMultiDeviceInfo(m);
            }

            // ThemeParser is a static property of BtESUWizard, so it is assigned before each run.
            BtESUWizard.ThemeParser = GenericUtilities.ThemeParser;

            protocol.RunEmbedded(_mainForm, title, xmlHelper.GetXmlDocument());

            bool operationCompleteOk;
            int restartRequiredAtEnd;
            string wmLogo;
            string wmOffline;
            List<MultiDeviceInfo> transferredInfo;

            // Of these results, only the completion flag and, for uploads, the transferred device
            // list affect what this method does.
            xmlHelper.GetOperationResults(out operationCompleteOk,
                                          out restartRequiredAtEnd,
                                          out wmLogo,
                                          out wmOffline,
                                          out transferredInfo);

            // Each transferred device is matched by Id against the requested list. A match takes
            // the received file list, and a device with no matching Id is skipped. For example,
            // requested Ids 1 and 2 with transferred Ids 2 and 3 change only device 2's
            // FileListRx.
            if (optype == OperationType.UPLOAD)
            {
                foreach (MultiDeviceInfo uploadedDevice in transferredInfo)
                {
                    MultiDeviceInfo requestedDevice;
                    requestedDevice = mDevInfo.Find(delegate(MultiDeviceInfo devInfo) { return devInfo.Id == uploadedDevice.Id; });
                    if (requestedDevice != null)
                    {
                        requestedDevice.FileListRx = uploadedDevice.FileListRx;
                    }
                }

            }

            // Any run not reported as complete, whether aborted or failed, counts as cancelled for
            // the caller.
            cancelledOperation = !operationCompleteOk;
        }

        /// <summary>
        /// Returns false only when the save prompt is cancelled. Otherwise the app folders are
        /// released, Application.Exit is called and the method returns true.
        /// </summary>
        internal bool Exit(bool doAskSaving)
        {
            if (doAskSaving)
            {
                SavingProcess(out _saveDlgResponseIsCancel, out _saveDlgResponseIsNo, true, false, true);
                if (_saveDlgResponseIsCancel)
                {
                    return false;
                }
            }
            AppFolderManager.UninitAppFolders();
            Application.Exit();
            return true;
        }

        /// <summary>
        /// The code is stored with underscores as the app language and converted to hyphens for the
        /// culture, so "en-US" becomes AppLanguage "en_US" and culture "en-US". Right-to-left is
        /// turned on only when the UI culture equals the entry stored under "ar". The theme is
        /// applied to the given form and also to the main form when it is a different form.
        /// </summary>
        internal void SetLanguage(string languageCode, Form form)
        {
            GenericUtilities.AppLanguage = languageCode.Replace('-', '_');

            Thread.CurrentThread.CurrentUICulture = GenericUtilities.GetCulture(languageCode.Replace('_', '-'));
            GenericUtilities.ThemeParser.RightToLeft = Thread.CurrentThread.CurrentUICulture ==
                                                       GenericUtilities.CultureHT["ar"];
            GenericUtilities.ThemeParser.ApplyTheme(form);

            if (AppHelper.AppMainForm != null && !(form is MainForm))
            {
                GenericUtilities.ThemeParser.ApplyTheme(AppHelper.AppMainForm);
            }

            // Saved with the separator exactly as it was passed in.
            IniFileManager.SetLanguage(languageCode);

            // On the main form, the tree is rebuilt in the new language and the project is fully
            // revalidated. This repeats InitProject's tree steps without loading the file or
            // initialising folders.
            if (form is MainForm)
            {
                _treeViewManager.InitNodes();
                _treeViewManager.BuildTreeView();
                AppHelper.TreeManager.BuildNodes();
                AppHelper.TreeManager.SafeSelectRootNode();
                _projectValidationManager.RecalculatePrjValidity(_treeViewManager.SelectedNode, true, true);
            }
        }

        #endregion Private methods
    }
}
