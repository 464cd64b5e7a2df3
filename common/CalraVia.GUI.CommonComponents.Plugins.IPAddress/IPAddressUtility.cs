/*
 * Builds a dialog of four octet boxes for one IPv4 address or subnet mask and returns a reader
 * that turns them back into a dotted string. Edit fills the boxes from the current value and lays
 * them out as one row. The returned delegate runs when OK is pressed and rejects missing or
 * out-of-range octets with ArgumentException, which the dialog shows. For a mask it also checks
 * the bit pattern.
 */
using System;
using System.Collections;
using System.Linq;
using CalraVia.GUI.CommonComponents.Plugins.Designer;
using CalraVia.GUI.Plugins.Common;

namespace CalraVia.GUI.CommonComponents.Plugins.IPAddress
{
    /// <summary>
    /// Edits one IPv4 address ("192.168.1.35"), or with mode 1 a subnet mask. An empty address
    /// starts from defaultIp, unless allowEmpty lets it stay empty.
    /// </summary>
    public class IPAddressUtility : PluginManagerBase
    {
        private readonly bool _isMask;
        private readonly string _defaultIp;
        private readonly bool _readOnly;
        private readonly bool _allowEmpty;

        public IPAddressUtility(string lang, bool textId, int logLevel, int mode, string defaultIp, bool readOnly, bool allowEmpty)
            : base(lang, textId, logLevel)
        {
            _isMask = mode == 1;
            _defaultIp = defaultIp;
            _readOnly = readOnly;
            _allowEmpty = allowEmpty;
        }

        protected override string Title
        {
            get { return _isMask ? "Subnet mask" : "IP address"; }
        }

        public override string GetDescription()
        {
            return FirstValue();
        }

        protected override Func<ArrayList> Edit(PluginDialog dialog)
        {
            // Only an address falls back to defaultIp. An empty mask, or an empty address with
            // allowEmpty, opens with empty boxes.
            string value = FirstValue().Length == 0 && !_isMask && !_allowEmpty ? _defaultIp : FirstValue();
            string[] parts = value.Split('.');
            NumericTextBox[] octets = new NumericTextBox[4];
            for (int i = 0; i < octets.Length; i++)
                octets[i] = new NumericTextBox(0, 255) { Text = parts.Length == 4 ? parts[i] : string.Empty, ReadOnly = _readOnly };
            dialog.AddField(Title, PluginDialog.Row(octets[0], Dot(), octets[1], Dot(), octets[2], Dot(), octets[3]));
            return delegate
            {
                int?[] numbers = octets.Select(o => o.Value).ToArray();
                if (_allowEmpty && numbers.All(n => n == null)) return new ArrayList { string.Empty };
                if (numbers.Any(n => n == null)) throw new ArgumentException("Enter the four numbers of the address.");
                uint bits = numbers.Aggregate(0u, (all, n) => all << 8 | (uint)n.Value);
                if (_isMask && (~bits & (~bits + 1)) != 0) throw new ArgumentException("A subnet mask is a run of ones followed by zeros, e.g. 255.255.255.0.");
                // The string is rebuilt from the parsed numbers, so leading zeros are dropped:
                // "010" becomes "10".
                return new ArrayList { string.Join(".", numbers.Select(n => n.Value.ToString()).ToArray()) };
            };
        }

        private static System.Windows.Forms.Label Dot()
        {
            return new System.Windows.Forms.Label { Text = ".", AutoSize = true };
        }
    }
}
