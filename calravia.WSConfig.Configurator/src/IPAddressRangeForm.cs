using System.Windows.Forms;
using calravia.WSConfig.Configurator.Resources.Languages;

namespace calravia.WSConfig.Configurator
{
    /// <summary>
    /// Edits a range of IP addresses, each of the four numbers as "from-to" or one value, e.g.
    /// "1-255.0-255.0-255.1-254".
    /// </summary>
    internal class IPAddressRangeForm : DialogForm
    {
        private readonly NumericUpDown[] _from = new NumericUpDown[4];
        private readonly NumericUpDown[] _to = new NumericUpDown[4];

        internal IPAddressRangeForm()
            : base(Lang.ipAddressRangeForm_groupBox_text, Lang.ipAddressRangeForm_help_text)
        {
            for (int i = 0; i < 4; i++)
            {
                FlowLayoutPanel row = new FlowLayoutPanel { AutoSize = true, WrapContents = false };
                _from[i] = new Number { Maximum = 255, Width = 60 };
                _to[i] = new Number { Maximum = 255, Width = 60 };
                row.Controls.AddRange(new Control[] { _from[i], new Label { Text = "-", AutoSize = true, Anchor = AnchorStyles.Left }, _to[i] });
                AddField((i + 1) + ".", row);
                _from[i].ValueChanged += UpdateOK;
                _to[i].ValueChanged += UpdateOK;
            }
        }

        /// <summary>The range, "n" for a number whose bounds are equal.</summary>
        internal string AddressRange
        {
            get
            {
                string[] parts = new string[4];
                for (int i = 0; i < 4; i++)
                {
                    parts[i] = _from[i].Value == _to[i].Value ? _from[i].Value.ToString() : _from[i].Value + "-" + _to[i].Value;
                }
                return string.Join(".", parts);
            }
        }

        internal void SetValue(string range)
        {
            string[] parts = range.Split('.');
            for (int i = 0; i < 4; i++)
            {
                string[] bounds = parts[i].Split('-');
                _from[i].Value = decimal.Parse(bounds[0]);
                _to[i].Value = decimal.Parse(bounds[bounds.Length - 1]);
            }
        }

        protected override bool IsValid()
        {
            for (int i = 0; i < 4; i++)
            {
                if (_from[i].Value > _to[i].Value)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// A number field whose next edit counts after it has written its own text. Mono's
        /// NumericUpDown leaves ChangingText set when that text is unchanged (when it is made, and
        /// after each edit it takes), and then takes the next change, the user's, for its own: a
        /// number typed in one stroke over a field's text was shown but never became its value.
        /// </summary>
        private sealed class Number : NumericUpDown
        {
            protected override void UpdateEditText()
            {
                base.UpdateEditText();
                ChangingText = false;
            }
        }
    }
}
