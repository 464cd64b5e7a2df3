namespace calravia.WSConfig.Common.StaticManagers
{
    /// <summary>
    /// The application's folders; AppFolderManager maps each to its path (several names share
    /// one folder where the program's steps hand files over through it).
    /// </summary>
    public enum FolderTypes
    {
        App,
        Config,
        AppLog,
        Log,
        configMessages,
        AppSoftwareActiveMessageFolder,
        ResourcesProject,
        Extra,
        AppTempFolder,
        Temp,
        TempFiles,
        AppTempUnzip,
        Xml,
        VaultProject,
        TlsTrustFileBuffer,
        WorkArea,
        WaterShedProj,
        AppSoftwareFolder,
        OldConfiguration,
        Project,
        Vault,
        Configurations,
        AppRecordFolder,
        NewConfiguration,
        WaterShedConf,
        /// <summary>Where the localizer leaves its extras.</summary>
        LocalizerExtras,
        /// <summary>The folder the application and its modules are installed in.</summary>
        ModuleBasePath,
        /// <summary>Where a protocol run puts the files it receives.</summary>
        Upload,
        UploadedFiles,
        MyFileDownload,
        /// <summary>Where a language package is unpacked.</summary>
        TempPackages
    }
}
