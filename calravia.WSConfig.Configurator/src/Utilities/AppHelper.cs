/*
 * Keeps static references to the main form, the start menu form and each manager singleton, so the
 * rest of the configurator can reach them from one place. InitManagers must run before any getter
 * or GetProject is used, because the fields start out null. It creates the managers in dependency
 * order and hands them to the controller. UninitManagers releases every singleton and clears every
 * field, after which the getters return null again. StartWaitFormWork runs a background delegate
 * behind a modal progress dialog and returns that dialog's result.
 */
using System;
using calravia.WSConfig.Configurator.Managers;
using calravia.WSConfig.Configurator.Project;
using CalraVia.GUI.CommonComponents.Misc;

namespace calravia.WSConfig.Configurator.Utilities
{
    class AppHelper
    {

        #region Private Fields...
        private static StatusBarManager _statusBarManager;
        private static ProjectFileManager _projectFileManager;
        private static ProjectXMLManager _projectXMLManager;
        private static TreeViewManager _treeViewManager;
        private static DataAreaManager _dataAreaManager;
        private static ProjectValidationManager _projectValidationManager;
        private static EmailNotificationManager _emailNotificationManager;
        private static AppController _appController;
        private static MainForm _mainForm;
        private static StartMenuForm _startMenuForm;
        #endregion

        #region internal Properties...
        internal static AppController Controller
        {
            get { return _appController; }
        }

        internal static MainForm AppMainForm
        {
            get { return _mainForm; }
        }

        internal static DataAreaManager AreaManager
        {
            get { return _dataAreaManager; }
        }

        internal static TreeViewManager TreeManager
        {
            get { return _treeViewManager; }
        }

        internal static StartMenuForm AppStartMenuForm
        {
            get { return _startMenuForm; }
        }

        public static EmailNotificationManager EmailManager
        {
            get
            {
                return _emailNotificationManager;
            }
        }
        #endregion

        #region internal Methods...
        /// <summary>
        /// Inits all managers
        /// </summary>
        /// <param name="mainForm"></param>
        internal static void InitManagers(MainForm mainForm, StartMenuForm startMenuForm)
        {
            _mainForm = mainForm;
            _startMenuForm = startMenuForm;

            // The status bar, tree view and data area managers are bound to controls of the given
            // main form, so the form must already be constructed.
            _statusBarManager = StatusBarManager.GetInstance(mainForm.uiStatusBar);
            _projectXMLManager = ProjectXMLManager.GetInstance();
            _emailNotificationManager = EmailNotificationManager.GetInstance();
            // The XML and email managers are created first because the file manager receives both
            // of them.
            _projectFileManager = ProjectFileManager.GetInstance(_projectXMLManager, _emailNotificationManager);
            _treeViewManager = TreeViewManager.GetInstance(mainForm.treeView);
            _dataAreaManager = DataAreaManager.GetInstance(mainForm.dataArea);
            _projectValidationManager = ProjectValidationManager.GetInstance();
            // The controller is built last and receives both forms and every manager except the
            // XML manager.
            _appController = AppController.GetInstance(mainForm,startMenuForm, _statusBarManager,
                _treeViewManager, _dataAreaManager, _projectValidationManager, _projectFileManager, _emailNotificationManager);
            _mainForm.SetText();
            _startMenuForm.SetText();

        }

        /// <summary>
        /// Destroys all Managers
        /// </summary>
        internal static void UninitManagers()
        {

            StatusBarManager.ReleaseInstance();
            ProjectXMLManager.ReleaseInstance();
            ProjectFileManager.ReleaseInstance();
            TreeViewManager.ReleaseInstance();
            DataAreaManager.ReleaseInstance();
            ProjectValidationManager.ReleaseInstance();
            EmailNotificationManager.ReleaseInstance();
            AppController.ReleaseInstance();

            // The fields are cleared after release so that the getters stop returning the released
            // instances.
            _statusBarManager = null;
            _projectXMLManager = null;
            _projectFileManager = null;
            _treeViewManager = null;
            _dataAreaManager = null;
            _projectValidationManager = null;
            _emailNotificationManager = null;
            _appController = null;
            _mainForm = null;
            _startMenuForm = null;
        }

        /// <summary>
        /// Gets the current project
        /// </summary>
        /// <returns>the current project</returns>
        internal static WSConfigProject GetProject()
        {
            // Throws NullReferenceException when called before InitManagers or after
            // UninitManagers, because the field is null at those times.
            return _projectXMLManager.GetProject();
        }


        internal static MyOperationResult StartWaitFormWork(BackgroundOperationDelegate dlg, string message, params object[] args)
        {
            try
            {
                ProgressForm prForm = new ProgressForm(GenericUtilities.ThemeParser,dlg, _mainForm, message, args);

                // ShowDialog blocks until the progress form closes, with the main form as its
                // owner; Result is read only after that.
                prForm.ShowDialog(_mainForm);
                return prForm.Result;
            }
            catch (Exception)
            {

                // A bare throw rethrows the exception with its original stack trace.
                throw;
            }

        }


        #endregion
    }
}
