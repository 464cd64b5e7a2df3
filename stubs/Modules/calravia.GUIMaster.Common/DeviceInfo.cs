// Stand-in for the GUIMaster module's common types (calravia.GUIMaster.Common): a device the device selector offers or the network search found.
namespace calravia.GUIMaster.Common
{
    public class DeviceInfo
    {
        /// <summary>The device type of the plant manager's catalogue, or the code the device answers with.</summary>
        public string DeviceType { get; set; }
        public string Code { get; set; }
        public string Name { get; set; }
        public string MacAddress { get; set; }
        public string IPAddress { get; set; }

        public override string ToString()
        {
            return string.IsNullOrEmpty(MacAddress) ? Name : string.Format("{0} ({1}, {2})", Name, MacAddress, IPAddress);
        }
    }
}
