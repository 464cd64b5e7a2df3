/*
 * Splits an Open frame into WHO, WHAT and WHERE, shows them as three text boxes and rebuilds the
 * frame from them when the dialog is confirmed. Fields strips the terminator and splits the rest
 * on '*'. Edit and GetDescription both read the frame through Fields. Subclasses change the
 * frame's end through Terminator.
 */
using System;
using System.Collections;
using System.Linq;
using System.Windows.Forms;
using CalraVia.GUI.CommonComponents.Plugins.Designer;
using CalraVia.GUI.Plugins.Common;

namespace CalraVia.GUI.CommonComponents.Plugins.OpenFrame
{
    /// <summary>
    /// Edits an Open command frame "*WHO*WHAT*WHERE##" (e.g. "*1*1*01##") field by field; each
    /// field holds digits and '#'.
    /// </summary>
    public class OpenFrameUtility : PluginManagerBase
    {
        private readonly bool _readOnly;
        private readonly bool _whoEditable;
        private readonly bool _whatEditable;
        private string _descriptionTemplate;

        public OpenFrameUtility(string lang, bool textId, int logLevel, bool readOnly, bool whoEditable = true, bool whatEditable = true)
            : base(lang, textId, logLevel)
        {
            _readOnly = readOnly;
            _whoEditable = whoEditable;
            _whatEditable = whatEditable;
        }

        protected override string Title
        {
            get { return "Open"; }
        }

        /// <summary>The frame's end ("##" for Open).</summary>
        protected virtual string Terminator
        {
            get { return "##"; }
        }

        /// <summary>The description's text, with {0} WHO, {1} WHAT and {2} WHERE.</summary>
        public void SetDescriptionTemplate(string template)
        {
            _descriptionTemplate = template;
        }

        /// <summary>The frame put in the template, or the frame itself.</summary>
        public override string GetDescription()
        {
            // The string array is passed as Format's argument array, so {0} to {2} take WHO, WHAT
            // and WHERE.
            return _descriptionTemplate == null ? FirstValue() : string.Format(_descriptionTemplate, Fields());
        }

        protected override Func<ArrayList> Edit(PluginDialog dialog)
        {
            string[] fields = Fields();
            string[] names = { "WHO", "WHAT", "WHERE" };
            bool[] editable = { _whoEditable, _whatEditable, true };
            TextBox[] boxes = new TextBox[3];
            for (int i = 0; i < boxes.Length; i++)
            {
                // WHERE is always editable unless readOnly, which locks all three boxes.
                boxes[i] = new TextBox { Text = fields[i], ReadOnly = _readOnly || !editable[i] };
                dialog.AddField(names[i], boxes[i]);
            }
            return delegate
            {
                // An empty field is rejected as well as any character that is not a digit or '#'.
                if (boxes.Any(b => b.Text.Length == 0 || b.Text.Any(c => !char.IsDigit(c) && c != '#')))
                    throw new ArgumentException("WHO, WHAT and WHERE each take digits and '#'.");
                // Boxes "1", "1" and "01" give "*1*1*01##".
                return new ArrayList { "*" + string.Join("*", boxes.Select(b => b.Text).ToArray()) + Terminator };
            };
        }

        /// <summary>WHO, WHAT and WHERE of the frame ("" where missing).</summary>
        private string[] Fields()
        {
            string frame = FirstValue();
            if (frame.EndsWith(Terminator)) frame = frame.Substring(0, frame.Length - Terminator.Length);
            string[] parts = frame.Split('*');
            // Part 0 is the text before the first '*' and is skipped. For "*1*1*01##", the split
            // gives "", "1", "1", "01". Missing parts become "", and parts after the third are
            // dropped.
            return Enumerable.Range(1, 3).Select(i => i < parts.Length ? parts[i] : string.Empty).ToArray();
        }
    }
}
