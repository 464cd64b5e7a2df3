using System;
using System.Collections.Generic;
using System.Text;

namespace CalraVia.Protocol.ProtocolManager.Common.Model
{
    /// <summary>
    /// What a device reported about itself (its identity values, by name).
    /// </summary>
    public class DeviceInformation
    {
        public DeviceInformation(Guid guid, Dictionary<string, string> values)
        {
            Guid = guid;
            Values = values;
        }

        public Guid Guid { get; private set; }
        public Dictionary<string, string> Values { get; private set; }

        /// <summary>One "name: value" line per value.</summary>
        public override string ToString()
        {
            StringBuilder text = new StringBuilder();
            foreach (KeyValuePair<string, string> value in Values)
            {
                text.AppendLine(value.Key + ": " + value.Value);
            }
            return text.ToString();
        }
    }
}
