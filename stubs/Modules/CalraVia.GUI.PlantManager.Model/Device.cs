// Stand-in for the plant manager module (CalraVia.GUI.PlantManager): a device of the plant, one row of its grid.
using System;

namespace CalraVia.GUI.PlantManager.Model
{
    public class Device
    {
        public Device(Guid guid)
        {
            Guid = guid;
        }

        public Guid Guid { get; private set; }
        public string DeviceType { get; set; }
        public string Id { get; set; }
        public string ProjectName { get; set; }
        public string MacAddress { get; set; }
        public string IPAddress { get; set; }
        public string PasswordOpen { get; set; }
        public string ServicePack { get; set; }
        public bool PEEnabled { get; set; }
        public int PEBaseAddress { get; set; }
        public int PELowAddress { get; set; }
        public int PEHighAddress { get; set; }
        public bool PIEnabled { get; set; }
        public int PIBaseAddress { get; set; }
        public int PILowAddress { get; set; }
        public int PIHighAddress { get; set; }

        /// <summary>Whether the validation found errors about the device.</summary>
        public bool HasErrors { get; set; }
    }
}
