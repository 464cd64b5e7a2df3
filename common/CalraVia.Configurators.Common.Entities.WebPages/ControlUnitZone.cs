namespace CalraVia.Configurators.Common.Entities.WebPages
{
    /// <summary>
    /// A zone of a control unit. Address is the zone number padded to two digits ("07"); Fancoil
    /// is "0" or "1".
    /// </summary>
    public class ControlUnitZone
    {
        public enum TypeOfZones
        {
            Heating,
            Conditioning,
            Both
        }

        public enum TypeOfProgram
        {
            Winter,
            Summer
        }

        public ControlUnitZone(string description, int address)
        {
            Description = description;
            Address = address.ToString().PadLeft(2, '0');
            Fancoil = "0";
        }

        public string Description { get; set; }

        public string Address { get; set; }

        public TypeOfZones Type { get; set; }

        public string Fancoil { get; set; }
    }
}
