using System;

namespace CalraVia.GUIDirector.DataFlow
{
    /// <summary>How a device came into the plant: dropped (or picked) with a new project, or with a project file imported.</summary>
    internal enum AddDeviceMode
    {
        DragDrop,
        Import
    }

    /// <summary>A device of the plant, as the plant file keeps it.</summary>
    internal class PlantDevice
    {
        internal PlantDevice(Guid guid)
        {
            Guid = guid;
        }

        internal Guid Guid { get; private set; }
        internal string DeviceType { get; set; }
        internal string DeviceId { get; set; }
        internal string ProjectName { get; set; }
        internal string MacAddress { get; set; }
        internal string IPAddress { get; set; }
        internal string PasswordOpen { get; set; }
        internal string ServicePack { get; set; }
        internal bool PEEnabled { get; set; }
        internal int PEBaseAddress { get; set; }
        internal int PELowAddress { get; set; }
        internal int PEHighAddress { get; set; }
        internal bool PIEnabled { get; set; }
        internal int PIBaseAddress { get; set; }
        internal int PILowAddress { get; set; }
        internal int PIHighAddress { get; set; }
    }
}
