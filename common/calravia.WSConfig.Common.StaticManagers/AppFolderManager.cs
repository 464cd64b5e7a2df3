using System;
using System.Collections.Generic;
using System.IO;
using CalraVia.Core.Utils;

namespace calravia.WSConfig.Common.StaticManagers
{
    /// <summary>
    /// The application's folders, under &lt;ApplicationData&gt;\&lt;Brand&gt;\&lt;SwFriendlyNameWithVersion&gt;:
    ///   (root)                 App
    ///   Config                 Config (app.ini)
    ///   Log                    AppLog, Log
    ///   Messages               configMessages, AppSoftwareActiveMessageFolder, ResourcesProject
    ///   Extra                  Extra
    ///   Temp                   AppTempFolder (the session's folders, removed by UninitAppFolders)
    ///   Temp\Files             Temp, TempFiles (files being prepared for the device)
    ///   Temp\Unzip             AppTempUnzip
    ///   Temp\Xml               Xml
    ///   Temp\Vault             VaultProject, TlsTrustFileBuffer (the project's TLS trust file)
    ///   Temp\Work              WorkArea, WaterShedProj
    ///   Temp\Work\Software     AppSoftwareFolder, OldConfiguration, Project, Vault, Configurations
    ///                          (an opened or uploaded project's files; what goes to the device)
    ///   Temp\Work\Record       AppRecordFolder, NewConfiguration, WaterShedConf (what a save packs)
    ///   Extra\Localizer        LocalizerExtras
    ///   Temp\Packages          TempPackages
    ///   Temp\Upload            Upload, UploadedFiles, MyFileDownload (what a protocol run receives)
    /// and ModuleBasePath, the application's own folder.
    /// </summary>
    public static class AppFolderManager
    {
        private static readonly Dictionary<FolderTypes, string> _subFolders = new Dictionary<FolderTypes, string>
        {
            { FolderTypes.App, "" },
            { FolderTypes.Config, "Config" },
            { FolderTypes.AppLog, "Log" },
            { FolderTypes.Log, "Log" },
            { FolderTypes.configMessages, "Messages" },
            { FolderTypes.AppSoftwareActiveMessageFolder, "Messages" },
            { FolderTypes.ResourcesProject, "Messages" },
            { FolderTypes.Extra, "Extra" },
            { FolderTypes.AppTempFolder, "Temp" },
            { FolderTypes.Temp, Path.Combine("Temp", "Files") },
            { FolderTypes.TempFiles, Path.Combine("Temp", "Files") },
            { FolderTypes.AppTempUnzip, Path.Combine("Temp", "Unzip") },
            { FolderTypes.Xml, Path.Combine("Temp", "Xml") },
            { FolderTypes.VaultProject, Path.Combine("Temp", "Vault") },
            { FolderTypes.TlsTrustFileBuffer, Path.Combine("Temp", "Vault") },
            { FolderTypes.WorkArea, Path.Combine("Temp", "Work") },
            { FolderTypes.WaterShedProj, Path.Combine("Temp", "Work") },
            { FolderTypes.AppSoftwareFolder, Path.Combine("Temp", "Work", "Software") },
            { FolderTypes.OldConfiguration, Path.Combine("Temp", "Work", "Software") },
            { FolderTypes.Project, Path.Combine("Temp", "Work", "Software") },
            { FolderTypes.Vault, Path.Combine("Temp", "Work", "Software") },
            { FolderTypes.Configurations, Path.Combine("Temp", "Work", "Software") },
            { FolderTypes.AppRecordFolder, Path.Combine("Temp", "Work", "Record") },
            { FolderTypes.NewConfiguration, Path.Combine("Temp", "Work", "Record") },
            { FolderTypes.WaterShedConf, Path.Combine("Temp", "Work", "Record") },
            { FolderTypes.LocalizerExtras, Path.Combine("Extra", "Localizer") },
            { FolderTypes.TempPackages, Path.Combine("Temp", "Packages") },
            { FolderTypes.Upload, Path.Combine("Temp", "Upload") },
            { FolderTypes.UploadedFiles, Path.Combine("Temp", "Upload") },
            { FolderTypes.MyFileDownload, Path.Combine("Temp", "Upload") },
            { FolderTypes.ModuleBasePath, AppDomain.CurrentDomain.BaseDirectory }
        };

        public static string Brand { get; set; }
        public static string SwFriendlyNameWithVersion { get; set; }

        private static string Root
        {
            get
            {
                return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
                                    Brand, SwFriendlyNameWithVersion);
            }
        }

        /// <summary>The folder of the data the application ships with (its own folder).</summary>
        public static string AppDataFolder
        {
            get { return AppDomain.CurrentDomain.BaseDirectory; }
        }

        public static string MyDocumentsFolder
        {
            get { return Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments); }
        }

        /// <summary>A new folder name in the session's temp folder; the folder is not created.</summary>
        public static string CreateMyTempFolderName()
        {
            return Path.Combine(GetFolder(FolderTypes.AppTempFolder), Guid.NewGuid().ToString("N"));
        }

        public static string GetFolder(FolderTypes folderType)
        {
            return Path.Combine(Root, _subFolders[folderType]);
        }

        /// <summary>
        /// Creates every folder that is missing.
        /// </summary>
        public static void InitAppFolders()
        {
            foreach (FolderTypes folderType in _subFolders.Keys)
            {
                BTUtil.CreateFolder(GetFolder(folderType));
            }
        }

        /// <summary>
        /// Creates the folder and the folders under it that are missing.
        /// </summary>
        public static void InitAppFolders(FolderTypes folderType)
        {
            string folder = GetFolder(folderType);
            foreach (FolderTypes other in _subFolders.Keys)
            {
                string path = GetFolder(other);
                if (path == folder || path.StartsWith(folder + Path.DirectorySeparatorChar))
                {
                    BTUtil.CreateFolder(path);
                }
            }
        }

        /// <summary>
        /// Removes the session's folders (Temp and all under it).
        /// </summary>
        public static void UninitAppFolders()
        {
            BTUtil.SafeDeleteDirectory(GetFolder(FolderTypes.AppTempFolder));
        }

        public static void ClearFolder(FolderTypes folderType, BTUtil.DeleteOptions options)
        {
            BTUtil.ClearFolder(GetFolder(folderType), options);
        }
    }
}
