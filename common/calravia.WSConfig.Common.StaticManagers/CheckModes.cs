namespace calravia.WSConfig.Common.StaticManagers
{
    /// <summary>
    /// How strictly device operations are checked: Normal (all checks; the default), NoLicense
    /// (/NOCHECK: firmware and hardware checks bypassed) and Service (/NOCHECKPLUS: as NoLicense,
    /// and an Ethernet download of a configuration file is allowed).
    /// </summary>
    public enum CheckModes
    {
        Normal,
        NoLicense,
        Service
    }
}
