/*
 * Lets the user type a path or pick one with a browse button, which opens a file dialog filtered
 * to .pem files and starts at the current text. FileName returns the trimmed text, so a blank box
 * gives an empty name. IsValid is not overridden, so OK stays enabled.
 */
using System.Windows.Forms;
using calravia.WSConfig.Configurator.Resources.Languages;

namespace calravia.WSConfig.Configurator.Dialogs
{
    /// <summary>Chooses the e-mail server's TLS trust file (.pem); an empty name means none.</summary>
    internal class SelectFileForm : DialogForm
    {
        private readonly TextBox _textBoxFile = new TextBox { Width = 190 };

        internal SelectFileForm(string fileName)
            : base(Lang.selectFileForm_groupBox_text, Lang.selectFileForm_help_text)
        {
            _textBoxFile.Text = fileName;
            Button browse = new Button { Text = "...", Width = 30 };
            browse.Click += delegate
            {
                // The box changes only when the user confirms the file dialog; cancelling it keeps
                // the text already typed.
                OpenFileDialog dialog = new OpenFileDialog { Filter = Lang.selectFileForm_saveFileDialog_filterFormat("*.pem"), FileName = _textBoxFile.Text };
                if (dialog.ShowDialog(this) == DialogResult.OK)
                {
                    _textBoxFile.Text = dialog.FileName;
                }
            };
            FlowLayoutPanel row = new FlowLayoutPanel { AutoSize = true, WrapContents = false };
            row.Controls.AddRange(new Control[] { _textBoxFile, browse });
            AddField(Lang.selectFileForm_label_file_text, row);
        }

        internal string FileName
        {
            get { return _textBoxFile.Text.Trim(); }
        }
    }
}
