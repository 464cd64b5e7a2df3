/*
 * A dialog with one text box for an Open frame: OpenAddress returns the text with surrounding
 * spaces trimmed, and IsValid checks that text against the frame pattern.
 */
using System.Text.RegularExpressions;
using System.Windows.Forms;
using calravia.WSConfig.Configurator.Resources.Languages;

namespace calravia.WSConfig.Configurator
{
    /// <summary>Edits one Open frame, e.g. "*1*1*01##": fields of digits and '#' each after a '*'.</summary>
    internal class OpenForm : DialogForm
    {
        private readonly TextBox _textBoxOpen = new TextBox { Width = 220 };

        internal OpenForm()
            : base(Lang.openForm_groupBox_text, Lang.openForm_help_text)
        {
            AddField(Lang.openForm_label_open_text, _textBoxOpen);
            _textBoxOpen.TextChanged += UpdateOK;
        }

        internal string OpenAddress
        {
            get { return _textBoxOpen.Text.Trim(); }
        }

        internal void SetValue(string open)
        {
            _textBoxOpen.Text = open;
        }

        protected override bool IsValid()
        {
            // One or more fields, each a '*' followed by one or more digits or '#'. "*1*1*01##"
            // passes, but "*1**2" (an empty field) and "1*2" (no leading '*') fail.
            return Regex.IsMatch(OpenAddress, @"^(\*[0-9#]+)+$");
        }
    }
}
