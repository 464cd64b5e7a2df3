using System;

namespace CalraVia.Configurators.Common.Entities.WebPages
{
    /// <summary>
    /// Kinds of Omz address. The single values are the types an item is stored with; Output,
    /// AutNebBinEmb and TEMPERATURA_PROBE are masks of the types a new light, automation or
    /// temperature item may take (GetFirstFreeAddress tries each type of the mask in turn).
    /// </summary>
    [Flags]
    public enum OmzAddressTypes
    {
        Point = 1,
        Scenario = 2,
        LightChl1 = 4,
        LightChl2 = 8,
        BcaLight = 16,
        fixedAddress = 32,
        chosenAddress = 64,
        numberedAddress = 128,
        Presence = 256,
        Action = 512,
        Output = LightChl1 | LightChl2 | BcaLight,
        AutNebBinEmb = fixedAddress | chosenAddress | numberedAddress,
        TEMPERATURA_PROBE = Presence | Action
    }

    /// <summary>
    /// The object an Omz temperature-control item acts on.
    /// </summary>
    public enum OmzTempControlTypes
    {
        Rgb,
        Lock,
        LightSwitch,
        AutomationUp,
        AutomationDown,
        AutomationStop
    }
}
