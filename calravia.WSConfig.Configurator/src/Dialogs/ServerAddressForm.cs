/*
 * Edits a server address as an IP address or a host name, chosen with two radio buttons above a
 * single text box. Each radio or text change reruns IsValid, which checks the trimmed text against
 * the chosen kind. Accept builds a new ServerAddressValue, so the object passed in is left
 * unchanged when the dialog is cancelled.
 */
using System.Text.RegularExpressions;
using System.Windows.Forms;
using calravia.WSConfig.Configurator.Resources.Languages;

namespace calravia.WSConfig.Configurator.Dialogs
{
    /// <summary>Edits a server address, given as an IP address or as a host name.</summary>
    internal class ServerAddressForm : DialogForm
    {
        private readonly RadioButton _radioIP = new RadioButton { AutoSize = true };
        private readonly RadioButton _radioName = new RadioButton { AutoSize = true };
        private readonly TextBox _textBoxAddress = new TextBox { Width = 220 };

        internal ServerAddressForm(ServerAddressValue value)
            : base(Lang.serverAddressForm_groupBox_text, Lang.serverAddressForm_help_text)
        {
            GetServerAddressValue = value;
            _radioIP.Text = Lang.serverAddressForm_caption_ipAddress;
            _radioName.Text = Lang.serverAddressForm_caption_serverName;
            _radioIP.Checked = value.Mode == ServerAddressValue.ServerAddressModes.IP;
            // Any mode other than IP checks the name button, so exactly one button starts checked.
            _radioName.Checked = !_radioIP.Checked;
            _textBoxAddress.Text = value.Value;
            AddField(null, _radioIP);
            AddField(null, _radioName);
            AddField(null, _textBoxAddress);
            // Only _radioIP is hooked: both buttons share one container, so checking either one
            // also changes _radioIP.
            _radioIP.CheckedChanged += UpdateOK;
            _textBoxAddress.TextChanged += UpdateOK;
        }

        /// <summary>The address given, or on OK the one typed.</summary>
        internal ServerAddressValue GetServerAddressValue { get; private set; }

        protected override bool IsValid()
        {
            string address = _textBoxAddress.Text.Trim();
            // Host names are dot-separated labels of letters, digits and hyphens that neither
            // start nor end with a hyphen, so "mail-1.example.com" passes while "-mail", "a..b"
            // and empty text fail.
            return _radioIP.Checked ? ServerAddressValue.IsIPAddress(address)
                : Regex.IsMatch(address, @"^[A-Za-z0-9]([A-Za-z0-9-]*[A-Za-z0-9])?(\.[A-Za-z0-9]([A-Za-z0-9-]*[A-Za-z0-9])?)*$");
        }

        protected override bool Accept()
        {
            GetServerAddressValue = new ServerAddressValue(_radioIP.Checked ? ServerAddressValue.ServerAddressModes.IP
                : ServerAddressValue.ServerAddressModes.Name, _textBoxAddress.Text.Trim());
            return true;
        }
    }
}
