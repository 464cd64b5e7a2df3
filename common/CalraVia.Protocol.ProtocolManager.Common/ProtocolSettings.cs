namespace CalraVia.Protocol.ProtocolManager.Common
{
    /// <summary>The protocol the devices of a run speak.</summary>
    public enum ManagedProtocolProvider
    {
        BTEsu2,
        BTEsu3,
        NosBad,
        PiDevice
    }

    /// <summary>How many devices the user may pick from those found (Moltiple: several).</summary>
    public enum UPNPSelectionMode
    {
        OnlyOne,
        Moltiple
    }
}
