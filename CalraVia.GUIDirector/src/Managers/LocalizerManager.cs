/*
 * Runs the BTLocalizer package-selection dialog behind a modal progress form. It then turns the
 * user's choice into application-wide language settings and a localization extra. LaunchLocalizer
 * shows the progress form, whose background worker calls LoadLocalizer, which calls
 * ManageLocalization. That method moves itself onto the form's thread, shows the dialog, copies
 * the selected package's name, version, language count and unicode expressions into AppAttributes,
 * and picks or builds the extra that LaunchLocalizer hands back. SetDeviceAttributes must be
 * called before LaunchLocalizer, and GetInstance supplies the one shared manager.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;
using calravia.common.BTLocalizer;
using CalraVia.Core.Exceptions;
using CalraVia.Core.FileManagement;
using CalraVia.Core.Resources;
using CalraVia.Core.Utils;
using calravia.WSConfig.Common.StaticManagers;
using CalraVia.GUI.CommonComponents.Misc;
using CalraVia.GUIDirector.Localization;
using CalraVia.GUIDirector.Utilities;
using CalraVia.GUIMasterCommon;
using BTLocalizerGUI.LocalizerWCF;

namespace CalraVia.GUIDirector.Managers
{
    /// <summary>
    /// Manager per gestire tutte le operazioni di localizzazione dell'interfaccia grafica.
    /// </summary>
    internal class LocalizerManager
    {
        /// <summary>
        /// Matches ManageLocalization's signature, so that method can be passed to Control.Invoke
        /// and rerun on the progress form's thread.
        /// </summary>
        public delegate void SafeCallLocalizer(BackgroundWorker worker, DoWorkEventArgs e);

        /// <summary>
        /// Password used to open the selected LPZ archive when loc.xml is extracted from it.
        /// </summary>
        private const string LpzPassword = "<lpz-password>";
        /// <summary>
        /// Password given to every extra this class uses, both when an extra is taken from the
        /// package and when one is packed from its files.
        /// </summary>
        private const string ExtraPassword = "<extra-password>";

        /// <summary>
        /// Created on the first GetInstance call; ReleaseInstance drops it, so the next GetInstance
        /// starts with fresh fields.
        /// </summary>
        private static LocalizerManager _instance;
        private List<BTFileInfo> _returnedFiles = new List<BTFileInfo>();
        private static readonly object _lockObj = new object();
        /// <summary>
        /// Replaced on each run; after the dialog closes, ManageLocalization asks it for the cancel
        /// state, busy state and selected package and language.
        /// </summary>
        private LocalizationGUILauncher _launcher;
        /// <summary>
        /// Supplies the device type codes and the firmware version passed to the dialog;
        /// ManageLocalization reads it without a null check.
        /// </summary>
        private DeviceAttributes _deviceAttributes;
        private string _deviceLang;

        /// <summary>
        /// Lingua selezionata dall'utente dal BTLocalizer
        /// </summary>
        public string DeviceLang
        {
            // Passed to the dialog as the preselected language, and overwritten with the chosen
            // language's Id after a successful selection.
            get { return _deviceLang; }
            set { _deviceLang = value; }
        }

        private string _devicePackageId;

        /// <summary>
        /// Id di package selezionato dall'utente dal BTLocalizer
        /// </summary>
        public string DevicePackageId
        {
            // Passed to the dialog as the preselected package; nothing in this class changes it
            // after a selection.
            get { return _devicePackageId; }
            set { _devicePackageId = value; }
        }

        /// <summary>
        /// Restituisce l'unica istanza della classe.
        /// </summary>
        /// <returns></returns>
        internal static LocalizerManager GetInstance()
        {
            // The lock makes concurrent first calls share one instance instead of each creating
            // its own.
            lock (_lockObj)
            {
                return _instance ?? (_instance = new LocalizerManager());
            }
        }


        /// <summary>
        /// Resetta la classe
        /// </summary>
        internal static void ReleaseInstance()
        {
            // The next GetInstance builds a new manager, so DeviceLang, DevicePackageId and the
            // device attributes start unset again.
            _instance = null;
        }

        /// <summary>
        /// Operazione che si occupa del lancio del BTLocalizer
        /// </summary>
        /// <param name="cancel"></param>
        /// <param name="parent"></param>
        /// <param name="localizerExtra"></param>
        /// 
        internal void LaunchLocalizer(out bool cancel, Form parent, out BTFileInfo localizerExtra)
        {
            // cancel stays false only when the progress form reports neither Cancel nor Error.
            cancel = false;
            // LoadLocalizer is the background operation the progress form runs while the wait
            // message is shown.
            BackgroundOperationDelegate dlg = LoadLocalizer;
            MyOperationResult res = StartWaitFormWork(dlg, Localize.GetString("pleaseWait_Localizer"), parent, null);


            if (res.OperationResult == Result.Cancel)
            {
                // L'utente ha premuto il bottone di Cancel
                // Esco e non faccio nulla.
                cancel = true;
            }
            // On Error the form's message is shown modally over parent and then cancel is set, so
            // the caller treats a failure like a cancel.
            if (res.OperationResult == Result.Error)
            {
                MessageBox.Show(parent, res.Message, Localize.GetString("err.error"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                cancel = true;
            }
            // Returned whatever the outcome; ManageLocalization resets the field to null before
            // showing the dialog, so a cancelled selection yields null.
            localizerExtra = _localizerExtra;
        }

        /// <summary>
        /// Static so that ManageLocalization can reach the form StartWaitFormWork created; each
        /// launch replaces it.
        /// </summary>
        private static ProgressForm _progressForm;

        /// <summary>
        /// Creo una pagina di Wait 
        /// </summary>
        /// <param name="dlg"></param>
        /// <param name="message"></param>
        /// <param name="parent"></param>
        /// <param name="args"></param>
        private static MyOperationResult StartWaitFormWork(BackgroundOperationDelegate dlg, string message, Form parent, params object[] args)
        {
            try
            {
                // Assigned before ShowDialog because the worker started by the form reads _progressForm.
                _progressForm = new ProgressForm(GenericUtilities.ThemeParser, dlg, parent, message, args);

                // ShowDialog returns only when the form closes, so Result is read after that.
                _progressForm.ShowDialog(parent);

                return _progressForm.Result;

            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Extra from the last ManageLocalization run, either taken from the package or built from
        /// its files; null when neither happened.
        /// </summary>
        private BTFileInfo _localizerExtra;

        /// <summary>
        /// Worker che lancia il Localizer
        /// </summary>
        /// <param name="parentForm"></param>
        /// <param name="args"></param>
        /// <param name="worker"></param>
        /// <param name="e"></param>
        /// <returns></returns>
        private bool LoadLocalizer(Form parentForm, object[] args, BackgroundWorker worker, DoWorkEventArgs e)
        {
            // First progress step; ManageLocalization continues from 30 up to 100.
            worker.ReportProgress(20);
            _launcher = new LocalizationGUILauncher();
            // The outcome travels in e.Result, which ManageLocalization sets; the true returned
            // here does not reflect it.
            ManageLocalization(worker, e);
            return true;
        }

        /// <summary>
        /// Collapses unicode ranges into single expressions. The package-level list becomes one
        /// expression built from all its entries, and each language with two or more ranges gets
        /// one combined entry. Languages with null, empty or one-entry lists keep them as they are.
        /// </summary>
        private static void ConvertUnicodeRanges(LPZFile selectedLPZ)
        {
            List<string> list = new List<string> { BTUtil.ConvertToSingleRegExpr(selectedLPZ.UnicodeRangeList) };
            foreach (SupportedLanguage lang in selectedLPZ.SupportedLanguages)
            {
                if (null == lang.UnicodeRange || lang.UnicodeRange.Count <= 1)
                {
                    continue;
                }

                lang.UnicodeRange = new List<string> { BTUtil.ConvertToSingleRegExpr(lang.UnicodeRange) };
            }

            // The combined package expression was computed from the original entries before the
            // loop and replaces the list only here.
            selectedLPZ.UnicodeRangeList = list;
        }

        /// <summary>
        /// Gestisce la localizzazione.
        /// </summary>
        /// <param name="worker"></param>
        private void ManageLocalization(BackgroundWorker worker, DoWorkEventArgs e)
        {
            // The localizer dialog must run on the progress form's thread, so the worker
            // re-invokes this method there. Invoke rethrows exceptions from the marshalled call,
            // and a failure ends the worker with it, so that the progress form reports an error.
            if (_progressForm.InvokeRequired)
            {
                bool res = false;
                while (!res)
                {
                    try
                    {
                        SafeCallLocalizer sc = ManageLocalization;
                        _progressForm.Invoke(sc, new object[] { worker, e });
                        res = true;
                    }
                    catch (Exception)
                    {
                        throw;
                    }
                }
                // Once the marshalled run has completed, the worker-thread call has nothing left
                // to do.
                return;
            }
            LogManager.Log("********** [LocalizerManager][ManageLocalization](Start) **********");

            // Empties the temp package folder so that files left by an earlier run are not scanned
            // as extras or packed into the new extra with *.*.
            AppFolderManager.ClearFolder(FolderTypes.TempPackages, BTUtil.DeleteOptions.DeleteFolder);
            // Reset so that a cancel or failure below does not hand back the extra from a previous
            // run.
            _localizerExtra = null;

            // Success is the default; each early exit below replaces it with Cancel.
            e.Result = new MyOperationResult(Result.Success);

            worker.ReportProgress(30);

            List<Device> devices = new List<Device>();
            // DeviceType may hold several codes separated by ';', and each becomes one Device; for
            // example "A;B" yields two devices with codes A and B.
            string[] devSplit = _deviceAttributes.DeviceType.ToString().Split(';');
            for (int i = 0; i < devSplit.Length; i++)
            {
                Device dev = new Device { Code = devSplit[i] };
                devices.Add(dev);
            }

            worker.ReportProgress(50);

            LogManager.Log("Istanzio il Localizer");
            _launcher = new LocalizationGUILauncher();
            string title = Localize.GetString("app.LocalizerForm.title");
            string logPath = AppFolderManager.GetFolder(FolderTypes.Log);

            LogManager.Log("Avvio l'interfaccia grafica di BTLocalizer");


            // The firmware version is padded to two digits, so "5" becomes "05" while "12" stays.
            // The log folder is passed only when the log level is above zero, otherwise an empty
            // string is passed.
            _launcher.ShowDialogCancelButton(GenericUtilities.ThemeParser,
                                                 AppAttributes.Brand,
                                                 title,
                                                 null,
                                                 AppAttributes.DialogStandardSize.Width + 50,
                                                 AppAttributes.DialogStandardSize.Height,
                                                 devices,
                                                 DevicePackageId,
                                                 DeviceLang,
                                                 _deviceAttributes.ProtocolInformations.ManagedFirmwareVersion.PadLeft(2, '0'),
                                                 AppFolderManager.GetFolder(FolderTypes.TempPackages),
                                                 AppFolderManager.GetFolder(FolderTypes.LocalizerExtras),
                                                 AppAttributes.Language,

                                                 (LogManager.GetLogLevel() > 0) ? logPath : string.Empty, false);


            // Cancel, a busy launcher and a missing LPZ selection all end the run as Cancel rather
            // than Error, with no extra and AppAttributes unchanged.
            if (_launcher.Cancel())
            {
                LogManager.Log("L'utente ha selezionato Cancel. L'extra di localizzazione non cambia");
                e.Result = new MyOperationResult(Result.Cancel);
                return;
            }
            if (_launcher.IsBusy())
            {
                LogManager.Log("Launcher.IsBusy");
                e.Result = new MyOperationResult(Result.Cancel);
                return;
            }

            if (!_launcher.HasBeenSelectedLPZ())
            {
                LogManager.Log("Nessun LPZ selezionato con BTLocalizer");
                e.Result = new MyOperationResult(Result.Cancel);
                return;
            }

            worker.ReportProgress(60);

            // CheckOperationResult follows each launcher call and throws a BTException if that
            // call failed, so the run ends as an error before any setting changes.
            LPZFile selectedLPZ = _launcher.getSelectedLPZ();
            CheckOperationResult(_launcher);
            SupportedLanguage selectedLingue = _launcher.getSelectedLanguage();
            CheckOperationResult(_launcher);
            _launcher.getDefaultLanguage(selectedLPZ);
            CheckOperationResult(_launcher);

            //Converto le unicode range in liste di caratteri coerenti
            ConvertUnicodeRanges(selectedLPZ);

            //Devo aprire la lista di tutti i linguaggi e inserire tutte le espressioni regolari nella lista
            //delle espressioni regolari, che serve per i LIMITS. 
            List<string> expressions = new List<string>();
            // Gathers distinct expressions in first-seen order. This must run after
            // ConvertUnicodeRanges, so each language contributes its combined expression; a
            // language without ranges, which ConvertUnicodeRanges leaves as it is, gives none.
            foreach (SupportedLanguage lingua in selectedLPZ.SupportedLanguages)
            {
                if (null == lingua.UnicodeRange)
                {
                    continue;
                }

                foreach (string re in lingua.UnicodeRange)
                {
                    if (!expressions.Contains(re))
                    {
                        expressions.Add(re);
                    }
                }
            }

            // Replaces the application's expression list with this package's, so no expression
            // from an earlier package remains.
            AppAttributes.LocalizatorRegExps = expressions;

            AppAttributes.LanguageGroup = selectedLPZ.PackageName;
            // PackageVersion needs at least three dot-separated parts, otherwise the indexing
            // below throws. For example "2.1.7" gives VV 2, RR 1 and BB 7, and any fourth part is
            // ignored.
            string[] packageVerSplit = selectedLPZ.PackageVersion.Split('.');
            AppAttributes.LanguagePackageId = selectedLPZ.PackageID;
            AppAttributes.LangGroupVV = packageVerSplit[0];
            AppAttributes.LangGroupRR = packageVerSplit[1];
            AppAttributes.LangGroupBB = packageVerSplit[2];

            // Stored as text; for example, five supported languages give "5".
            AppAttributes.LanguageNum = selectedLPZ.SupportedLanguages.Count.ToString();

            // Remembered so that the next dialog opens on the language just chosen.
            DeviceLang = selectedLingue.Id;

            worker.ReportProgress(70);

            // Extracts only loc.xml from the LPZ into the temp package folder, the same folder
            // where the device files are looked up and later packed.
            BTUtil.UnzipSingleFile(selectedLPZ.Path, LpzPassword, AppFolderManager.GetFolder(FolderTypes.TempPackages), "loc.xml");

            //Controllo che la LPZ sia costituita da una sola extra
            LogManager.Log("Cerco fra tutti i file tornati dal Localizer la presenza di un extra.");

            bool isExtra = false;
            List<string> fileList = new List<string>();
            // Each listed file is looked up in the temp package folder. If several are extras the
            // last one wins, and once any extra is found the other files are not packed.
            foreach (FileForDevice f in selectedLPZ.FilesForDevice)
            {
                BTFileInfo testExtra = new BTFileInfo();
                testExtra.Folder = AppFolderManager.GetFolder(FolderTypes.TempPackages);
                testExtra.Name = f.Name;

                LogManager.Log(">>> Trovato File {0}", testExtra.FullPath);

                if (testExtra.IsExtra)
                {
                    // An extra found in the package is used as it is, with the extra password,
                    // instead of building one.
                    testExtra.Pwd = ExtraPassword;
                    testExtra.CreateExtraXMLFileInfo(AppFolderManager.GetFolder(FolderTypes.Extra));
                    LogManager.Log(string.Format(">>>>>> Il file {0} \u00E8 un extra. L'extra viene salvato.", testExtra.FullPath));
                    _localizerExtra = testExtra;
                    isExtra = true;
                    continue;
                }
                fileList.Add(f.Name);
                LogManager.Log(string.Format(">>>>>> Il file {0} non \u00E8 un extra", testExtra.FullPath));
            }

            // An extra is built only when the package had no extra and at least one other file;
            // with no files at all, _localizerExtra stays null.
            if (!isExtra && fileList.Count > 0)
            {
                string inputFolder = AppFolderManager.GetFolder(FolderTypes.TempPackages);
                // Input, temporary and output folders are the same, so the unzipped content and
                // the built extra all land in the temp package folder.
                string tmpFolder = inputFolder;
                string outputFolder = inputFolder;

                foreach (string file in fileList)
                {
                    string inputFilename = Path.Combine(tmpFolder, file);
                    string ext = Path.GetExtension(inputFilename);
                    // Only names whose extension is exactly ".zip" are unzipped, so ".ZIP" is
                    // skipped; other files stay as they are and are packed as found.
                    if (ext != null && !ext.Equals(".zip")) continue;

                    // Each archive is expanded in place and then deleted, so its content, not the
                    // archive, gets packed.
                    BTUtil.UnzipAll(inputFilename, string.Empty, inputFolder);
                    BTUtil.SafeDeleteFile(inputFilename);
                }

                // Describes the built extra: folder and name "loc", with the package's id and
                // version.
                ExtraXmlInfo locZipInfo = new ExtraXmlInfo
                {
                    Dir = "loc",
                    Name = "loc",
                    Id = selectedLPZ.PackageID,
                    Ver = selectedLPZ.PackageVersion,
                };

                // Packs every file in the temp package folder that matches *.*, loc.xml included,
                // into a new extra with the extra password, and returns its file name.
                string localizerExtraFilename = ExtraFileManager.BuildExtraFile(tmpFolder, outputFolder,
                    ExtraPassword, locZipInfo, false, false, "*.*");


                // The built extra becomes the one LaunchLocalizer hands back.
                _localizerExtra = new BTFileInfo(localizerExtraFilename, ExtraPassword);
                _localizerExtra.CreateExtraXMLFileInfo(AppFolderManager.GetFolder(FolderTypes.Extra));
            }

            LogManager.Log("********** [LocalizerManager][ManageLocalization](END) **********");
            worker.ReportProgress(100);
        }

        internal List<BTFileInfo> GetFiles()
        {
            // Returns the list itself rather than a copy, so a caller's changes show up in the
            // manager.
            return _returnedFiles;
        }

        /// <summary>
        /// Reads the launcher's current result. When it reports failure, throws a BTException
        /// carrying the launcher's message and stack trace; otherwise returns the result.
        /// </summary>
        private static OperationResult CheckOperationResult(ILocalizationGUILauncher launcher)
        {
            OperationResult resLpzSelection = launcher.GetResult();
            if (!resLpzSelection.Success)
            {
                throw new BTException(Localize.GetString("err.errorDuringLocalizerCommunication", resLpzSelection.Message, resLpzSelection.StackTrace));
            }
            return resLpzSelection;
        }

        /// <summary>
        /// Must be called before LaunchLocalizer, since ManageLocalization reads the device type
        /// and firmware version from these attributes.
        /// </summary>
        public void SetDeviceAttributes(DeviceAttributes deviceAttributes)
        {
            _deviceAttributes = deviceAttributes;
        }


    }
}
