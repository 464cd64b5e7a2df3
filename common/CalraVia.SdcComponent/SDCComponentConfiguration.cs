using System.Collections.Generic;

namespace CalraVia.SdcComponent
{
    /// <summary>
    /// A component's entry in the SDC XML: every attribute of its element by name (id, type,
    /// xmlfilename, linkedTo, ...).
    /// </summary>
    public class SDCComponentConfiguration
    {
        public SDCComponentConfiguration(Dictionary<string, string> attributes)
        {
            Attributes = attributes;
        }

        public Dictionary<string, string> Attributes { get; private set; }
    }
}
