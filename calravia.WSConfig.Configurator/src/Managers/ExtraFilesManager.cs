using System;
using System.Collections.Generic;
using System.IO;

using CalraVia.Configurators.Common;
using CalraVia.Core.Exceptions;
using CalraVia.Core.FileManagement;
using CalraVia.Core.Utils;
using CalraVia.Protocol.BtESUWizardV3;
using CalraVia.Protocol.BtESUWizardV3.Parameters.ExtraFileRule;

using calravia.WSConfig.Common.StaticManagers;
using calravia.WSConfig.Configurator.Resources;
using calravia.WSConfig.Configurator.StaticManagers;

namespace calravia.WSConfig.Configurator.Managers
{
    /// <summary>
    /// Relativamente ai files extra di post-produzione, prima di inviare la configurazione al dispositivo devono essere caricati nella lista dei files da inviare
    /// tutti i files da "spedire" e preparate le relative regole.
    /// Questa classe si occupa di preparare la lista dei files da scaricare in caso di caricamento da diverissimo. 
    /// Inoltre si occupa anche di elaborare i files scaricati dal dispositivo mediante il protocollo.
    /// </summary>
    public class ExtraFilesManager
    {
        #region Events

        public static event WaitEventHandler StartWait;
        public static event WaitEventHandler StopWait;

        #endregion Events

        #region Fields

        public static ExtraXmlInfo EmailExtraXmlInfo;

        #endregion Fields

        #region Methods

        #region FileManagement lists

        /// <summary>
        /// Fills the single email extra descriptor. Its Dir, "6", is the key that matches received
        /// files in ManageUploadedExtraFiles and the folder used for both the receive rule and the
        /// send entry.
        /// </summary>
        static void DefineManagedExtras()
        {
            //EmailExtraXmlInfo
            EmailExtraXmlInfo = new ExtraXmlInfo();
            EmailExtraXmlInfo.Id = "1";
            EmailExtraXmlInfo.Dir = "6";
            EmailExtraXmlInfo.Name = "Default";
            EmailExtraXmlInfo.Type = "email";
            EmailExtraXmlInfo.Ver = "2.0.0";
            EmailExtraXmlInfo.SwName = AppAttributes.SoftwareFriendlyName;
            EmailExtraXmlInfo.SwVer = AppAttributes.AppVersion;
        }

        /// <summary>
        /// Initialization of file lists
        /// </summary>
        public static void InitFileManagementLists()
        {
            // The one MultiDeviceInfo entry is created with index 0. Every other method here reads
            // only MultiDeviceInfo[0], so the list must hold that entry before any of them runs.
            int i = 0;

            // Must come before ResetRxFileList, which reads EmailExtraXmlInfo.Dir and assigns the
            // descriptor to the receive rule.
            ExtraFilesManager.DefineManagedExtras();

            AppController.MultiDeviceInfo.Clear();
            AppController.MultiDeviceInfo.Add(new MultiDeviceInfo(i));
            ResetTxFileList();
            ResetRxFileList();
        }

        /// <summary>
        /// Resetta la regole di download dei files dal device.
        /// Viene chiamata all'inizio, dopo l'upload da device e dopo aver processato i files scaricati.
        /// </summary>
        private static void ResetRxFileList()
        {
            // The receive list is rebuilt from scratch: the configuration file rule first, then
            // the email extra rule with DownloadDelete.
            AppController.MultiDeviceInfo[0].ResetRxFileList();
            AppController.MultiDeviceInfo[0].SetCfgFileRxConf();

            BTFileInfo xmlExtraEmail = new BTFileInfo();
            xmlExtraEmail.ExtraXmlInfo = EmailExtraXmlInfo;
            AppController.MultiDeviceInfo[0].SetCfgFileRx(xmlExtraEmail, RxActionVal.DownloadDelete, EmailExtraXmlInfo.Dir);
        }

        /// <summary>
        /// Resetta la lista dei files da scaricare sul device tramite il protocollo.
        /// Viene chiamata all'inizio dell'applicazione e dopo ogni azione che coinvolge files extra.
        /// </summary>
        private static void ResetTxFileList()
        {
            AppController.MultiDeviceInfo[0].SetCfgRestoreFiles(AppFolderManager.GetFolder(FolderTypes.Extra), AppAttributes.ExtraPwd, AppAttributes.ConfPwd, true);
        }

        #endregion FileManagement lists

        #region Uploading files
        /// <summary>
        /// Processes the extra files upload from device
        /// </summary>
        public static void ManageUploadedExtraFiles()
        {
            string file;
            //------------------------------
            foreach (MultiDeviceInfo deviceInfo in AppController.MultiDeviceInfo)
            {
                foreach (BTFileInfo rxFileInfo in deviceInfo.FileListRx)
                {
                    if (rxFileInfo.IsExtra)
                    {
                        // Only extra files whose archive exists locally and whose Dir equals the
                        // email descriptor's Dir are unpacked. Other extras are ignored.
                        file = Path.Combine(rxFileInfo.Folder, rxFileInfo.Name);
                        if (File.Exists(file) &&
                            rxFileInfo.ExtraXmlInfo.Dir == EmailExtraXmlInfo.Dir)
                        {
                            // Both the mail configuration and the certificate are extracted into
                            // the project folder using the extra-file password.
                            BTUtil.UnzipSingleFile(file, AppAttributes.ExtraPwd, AppFolderManager.GetFolder(FolderTypes.Project), "mail.conf", false, true);
                            //The pem file has always the same name, so there's no destination file name
                            BTUtil.Unzip(file, AppAttributes.ExtraPwd, AppFolderManager.GetFolder(FolderTypes.Project), String.Empty, ".pem", false, true);
                        }
                    }
                }
            }

            // Restores the receive rules after processing, so the next upload uses the same rules.
            ResetRxFileList();
        }
        #endregion Uploading files

        #region Downloading files

        /// <summary>
        /// Setup dei files extra da trasferire al dispositivo
        /// </summary>
        public static void SetupExtraFilesToDownload(out bool Cancel)
        {
            //..resetta la lista dei files da spedire
            ResetTxFileList();
            // Cancel is always set to false in this method.
            Cancel = false;
            List<BTFileInfo> extraFiles2BSent = new List<BTFileInfo>();

            // The wait events are raised in try/finally, so StopWait fires even when building the
            // email file throws. The exception then propagates before any send entry is added.
            try
            {
                if (StartWait != null)
                {
                    StartWait(null, null);
                }

                //----------------------------------------
                BTFileInfo emailExtraFileInfo;
                string emailFilePath;

                string tempPath = AppFolderManager.GetFolder(FolderTypes.Temp);

                emailFilePath = ExtraFileManager.BuildExtraFile(tempPath,
                                                            AppFolderManager.GetFolder(FolderTypes.Xml),
                                                            AppFolderManager.GetFolder(FolderTypes.Project), AppAttributes.ExtraPwd, EmailExtraXmlInfo);

                // The file is flagged as extra, and its descriptor is read from the project
                // folder. The loop below needs fileInfo.ExtraXmlInfo.Dir from it.
                emailExtraFileInfo = new BTFileInfo(Path.GetDirectoryName(emailFilePath), Path.GetFileName(emailFilePath), AppAttributes.ExtraPwd, true);
                emailExtraFileInfo.CreateExtraXMLFileInfo(AppFolderManager.GetFolder(FolderTypes.Project));
                extraFiles2BSent.Add(emailExtraFileInfo);
            }
            finally
            {
                if (StopWait != null)
                {
                    StopWait(null, null);
                }
            }
            // Send entries are added only after the wait indicator has stopped. Each one
            // overwrites on the device and goes to its descriptor's Dir.
            foreach (BTFileInfo fileInfo in extraFiles2BSent)
            {
                AppController.MultiDeviceInfo[0].SetCfgFileTx(fileInfo, TxActionVal.DownloadOverwrite, true, fileInfo.ExtraXmlInfo.Dir);
            }           
        }

        /// <summary>
        /// Aggiunge alla lista dei files da trasferire il file di configurazione principale: config.xml
        /// </summary>
        public static void AddConfToDownloadListFile()
        {
            string filePath = Path.Combine(AppFolderManager.GetFolder(FolderTypes.Project), AppAttributes.ZipConfFileName);
            // The same DefaultPwd is used both to zip and to describe the file, so the password
            // sent with the entry opens this archive.
            BTUtil.Zip(filePath, AppAttributes.DefaultPwd, AppAttributes.ConfZipContent);

            // The final false marks the configuration archive as not extra, unlike the email file.
            BTFileInfo fileToSend = new BTFileInfo(AppFolderManager.GetFolder(FolderTypes.Project), AppAttributes.ZipConfFileName, AppAttributes.DefaultPwd, false);
            AppController.MultiDeviceInfo[0].SetCfgFileTx(fileToSend, TxActionVal.DownloadOverwrite);
        }

        #endregion Downloading files
        #endregion Methods
    }
}
