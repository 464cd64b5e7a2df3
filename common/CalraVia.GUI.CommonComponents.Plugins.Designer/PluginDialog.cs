using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using CalraVia.GUI.Template.Forms;
using CalraVia.GUI.Template.v2;

namespace CalraVia.GUI.CommonComponents.Plugins.Designer
{
    /// <summary>A plugin's dialog: labelled fields, then OK and Cancel. OK closes only once Accept reads valid values.</summary>
    public class PluginDialog : BTForm
    {
        private const int Gap = 8;
        private readonly List<Label> _labels = new List<Label>();
        private readonly List<Control> _fields = new List<Control>();
        private readonly FlowLayoutPanel _buttons = new FlowLayoutPanel { AutoSize = true, WrapContents = false };

        public PluginDialog(BTThemeParser themeParser, string title)
            : base(themeParser)
        {
            Text = title;
            Button ok = new Button { Text = "OK" };
            Button cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
            ok.Click += delegate { TakeValues(); };
            _buttons.Controls.AddRange(new Control[] { ok, cancel });
            Controls.Add(_buttons);
            AcceptButton = ok;
            CancelButton = cancel;
        }

        /// <summary>Reads the fields' values; throws ArgumentException with the message to show if they are not valid.</summary>
        public Func<ArrayList> Accept { get; set; }

        /// <summary>The values read when the user confirmed.</summary>
        public ArrayList Values { get; private set; }

        public void AddField(string label, Control field)
        {
            _labels.Add(new Label { Text = label, AutoSize = true });
            _fields.Add(field);
            Controls.Add(_labels[_labels.Count - 1]);
            Controls.Add(field);
        }

        /// <summary>A row of fields, e.g. the four parts of an IP address with separators.</summary>
        public static Control Row(params Control[] parts)
        {
            FlowLayoutPanel row = new FlowLayoutPanel { AutoSize = true, WrapContents = false, Margin = Padding.Empty };
            foreach (Control part in parts)
            {
                if (part is TextBox) part.Width = 40;
                row.Controls.Add(part);
            }
            return row;
        }

        /// <summary>Lays the labels in a column, their fields beside them and the buttons below; the dialog takes their size.</summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            PerformLayout();
            int left = Gap * 2 + _labels.Select(l => l.PreferredWidth).DefaultIfEmpty(0).Max(), top = Gap, right = 0;
            for (int i = 0; i < _fields.Count; i++)
            {
                _fields[i].Bounds = new Rectangle(left, top, Math.Max(_fields[i].Width, _fields[i].PreferredSize.Width), _fields[i].PreferredSize.Height);
                _labels[i].Location = new Point(Gap, top + (_fields[i].Height - _labels[i].PreferredHeight) / 2);
                top += _fields[i].Height + Gap;
                right = Math.Max(right, _fields[i].Right);
            }
            _buttons.Location = new Point(Gap, top);
            ClientSize = new Size(Math.Max(right, _buttons.Right) + Gap, _buttons.Bottom + Gap);
        }

        private void TakeValues()
        {
            try
            {
                Values = Accept();
                DialogResult = DialogResult.OK;
            }
            catch (ArgumentException ex)
            {
                MessageBox.Show(this, ex.Message, Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
    }
}
