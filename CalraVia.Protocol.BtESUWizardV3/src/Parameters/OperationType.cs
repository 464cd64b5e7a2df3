namespace CalraVia.Protocol.BtESUWizardV3.Parameters
{
    /// <summary>
    /// What the wizard does with the device.
    /// </summary>
    public enum OperationType
    {
        /// <summary>Sends the configuration and the extra files to the device.</summary>
        DOWNLOAD,
        /// <summary>Brings the configuration and the extra files back from the device.</summary>
        UPLOAD,
        /// <summary>Replaces the device's firmware with a firmware package.</summary>
        UPDATE_FW,
        /// <summary>Shows the device's identity.</summary>
        REQUEST_DEVICE_INFO
    }
}
