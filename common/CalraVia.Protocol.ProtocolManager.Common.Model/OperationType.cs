namespace CalraVia.Protocol.ProtocolManager.Common.Model
{
    /// <summary>
    /// What an operation of the protocol manager does with a device.
    /// </summary>
    public enum OperationType
    {
        /// <summary>Brings the configuration and the extras back from the device.</summary>
        Upload,
        /// <summary>Sends the configuration and the extras to the device.</summary>
        Download,
        /// <summary>Replaces the device's firmware.</summary>
        UpdateFirmware,
        /// <summary>Connects to the device and reads its identity (the device information).</summary>
        Connect,
        /// <summary>Reads the device's identity.</summary>
        Identify,
        /// <summary>Sends the files that prepare a download.</summary>
        Init,
        /// <summary>Ends a sequence of operations.</summary>
        Finalize,
        /// <summary>Has the device run its configuration.</summary>
        Exec,
        ShowModbusChannel,
        /// <summary>Sends the device's base configuration (needs a service pack).</summary>
        Conf0Upload,
        /// <summary>Sends the resources the device needs before the operation.</summary>
        PreOpUploadOperation,
        /// <summary>Leaves the resource step without sending anything.</summary>
        PreOpUploadOperationWithoutResources
    }
}
