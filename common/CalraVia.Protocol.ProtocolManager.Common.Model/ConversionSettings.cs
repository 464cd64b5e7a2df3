namespace CalraVia.Protocol.ProtocolManager.Common.Model
{
    /// <summary>Which way an extra's conversion runs: on what comes in (Rx) or goes out (Tx).</summary>
    public enum ConversionDirection
    {
        Rx,
        Tx
    }

    /// <summary>The tool that converts an extra folder's content.</summary>
    public enum ToolType
    {
        DBConverter,
        XmlToXml
    }

    /// <summary>The links a device may be reached by.</summary>
    [System.Flags]
    public enum SupportedProtocol
    {
        SupportedProtocolUsb = 1,
        SupportedProtocolEthernet = 2,
        SupportedProtocolAll = SupportedProtocolUsb | SupportedProtocolEthernet
    }
}
