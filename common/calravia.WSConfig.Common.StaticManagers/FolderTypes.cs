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
        WaterShedConf
    }
}
