using System;

namespace CalraVia.Configurators.Common.Entities.WebPages
{
    /// <summary>
    /// A temperature zone that no control unit drives; Address is its two-digit number ("07").
    /// </summary>
    public class Zone
    {
        public Zone(string description, int address)
        {
            Description = description;
            Address = address.ToString().PadLeft(2, '0');
        }

        public string Description { get; set; }

        public string Address { get; set; }
    }

    /// <summary>
    /// An external temperature probe: Address is its probe number (1-9, unpadded), SensorAddress
    /// the sensor it reads, empty until set.
    /// </summary>
    public class ExternalProbe : Zone
    {
        public ExternalProbe(string description, int address) : this(description, address, String.Empty)
        {
        }

        public ExternalProbe(string description, int address, string sensorAddress) : base(description, address)
        {
            Address = address.ToString();
            SensorAddress = sensorAddress;
        }

        public string SensorAddress { get; set; }
    }
}
