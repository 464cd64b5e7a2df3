/*
 * Holds the connection and configuration settings of a Modbus device as plain fields: session,
 * password, address, protocol type, baud rate and configuration file path.
 */
using CalraVia.GUIDirector.Protocol.ProtocolManagers;

namespace CalraVia.GUIDirector.Protocol.ProtocolInfos
{
    internal class ModbusProtocolInfos: ProtocolInfos
    {
        internal int WorkingSession;
        internal string WorkingSessionPassword;
        internal string DeviceAddress;
        internal string ProtocolType;
        internal string Bauderate;
        internal string ConfFilePath;
    }
}
