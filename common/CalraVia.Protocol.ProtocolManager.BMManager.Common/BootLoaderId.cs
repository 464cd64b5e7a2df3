namespace CalraVia.Protocol.ProtocolManager.BMManager.Common
{
    /// <summary>
    /// The bootloader tool a device's USB transfers go through, by its name.
    /// </summary>
    public class BootLoaderId
    {
        public BootLoaderId(string id)
        {
            Id = id;
        }

        public string Id { get; private set; }

        public override string ToString()
        {
            return Id;
        }
    }
}
