namespace CalraVia.Protocol.BtESUWizardV3.Parameters.ExtraFileRule
{
    /// <summary>
    /// What a download does with a file sent to the device.
    /// </summary>
    public enum TxActionVal
    {
        /// <summary>Stored in its device folder, replacing the file of the same name.</summary>
        DownloadOverwrite
    }

    /// <summary>
    /// What an upload does with the files of a device folder.
    /// </summary>
    public enum RxActionVal
    {
        /// <summary>Brought into the local folder after the files received before are deleted.</summary>
        DownloadDelete
    }
}
