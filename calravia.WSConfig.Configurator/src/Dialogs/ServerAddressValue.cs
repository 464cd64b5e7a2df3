using System.Net.Sockets;

namespace calravia.WSConfig.Configurator.Dialogs
{
    /// <summary>A server address and whether it is an IP address or a host name.</summary>
    internal class ServerAddressValue
    {
        internal enum ServerAddressModes
        {
            IP,
            Name
        }

        internal ServerAddressValue(ServerAddressModes mode, string value)
        {
            Mode = mode;
            Value = value;
        }

        internal ServerAddressModes Mode { get; private set; }

        internal string Value { get; private set; }

        /// <summary>Four dotted numbers from 0 to 255, e.g. "192.168.1.10".</summary>
        internal static bool IsIPAddress(string value)
        {
            System.Net.IPAddress address;
            return value != null && value.Split('.').Length == 4 && System.Net.IPAddress.TryParse(value, out address)
                && address.AddressFamily == AddressFamily.InterNetwork;
        }
    }
}
