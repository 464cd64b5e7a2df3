using System;

namespace CalraVia.Configurators.Common.Entities.Misc
{
    /// <summary>
    /// A dotted IPv4 address of the LAN settings, or empty (not set).
    /// </summary>
    public class IPAddress
    {
        private int[] _bytes;

        /// <summary>
        /// Reads "a.b.c.d" (leading zeros allowed); an empty value leaves the address empty.
        /// canBeEmpty is true for the DNS servers; the grid's validity check refuses the others
        /// empty.
        /// </summary>
        public IPAddress(string value, bool canBeEmpty)
        {
            if (value.Trim() != String.Empty)
            {
                string[] parts = value.Split('.');
                SetValues(Int32.Parse(parts[0]), Int32.Parse(parts[1]), Int32.Parse(parts[2]), Int32.Parse(parts[3]));
            }
        }

        public void SetValues(int first, int second, int third, int fourth)
        {
            _bytes = new int[] { first, second, third, fourth };
        }

        public void SetEmpty()
        {
            _bytes = null;
        }

        /// <summary>
        /// "192.168.1.35", or "" when empty.
        /// </summary>
        public string GetFormattedValue()
        {
            return _bytes == null ? String.Empty : String.Join(".", Array.ConvertAll(_bytes, delegate(int b) { return b.ToString(); }));
        }
    }
}
