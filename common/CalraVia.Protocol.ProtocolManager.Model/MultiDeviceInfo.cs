using System.Collections.Generic;
using CalraVia.Protocol.ProtocolManager.Common;
using CalraVia.Protocol.ProtocolManager.Common.Model;

namespace CalraVia.Protocol.ProtocolManager.Model
{
    /// <summary>
    /// The devices of one protocol run, the protocol they speak and the links allowed.
    /// </summary>
    public class MultiDeviceInfo
    {
        private readonly List<SingleDeviceInfo> _deviceInfos = new List<SingleDeviceInfo>();

        public bool DebugMode { get; set; }
        public ManagedProtocolProvider ManagedProtocolProvider { get; set; }
        public SupportedProtocol DefaultAllowedProtocols { get; set; }

        public IEnumerable<SingleDeviceInfo> DeviceInfos
        {
            get { return _deviceInfos; }
        }

        public void AddDevice(SingleDeviceInfo deviceInfo)
        {
            _deviceInfos.Add(deviceInfo);
        }
    }
}
