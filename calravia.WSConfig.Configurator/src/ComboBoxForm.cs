/*
 * Shows a drop-down of every whole number from min to max in the shared dialog layout. Each change
 * of the selection reruns UpdateOK, so OK is enabled only while a number is picked, and Value
 * reads that number back as an int.
 */
using System.Windows.Forms;

namespace calravia.WSConfig.Configurator
{
    /// <summary>Picks a whole number from min to max, starting at the current one.</summary>
    internal class ComboBoxForm : DialogForm
    {
        private readonly ComboBox _comboBox = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Width = 120 };

        internal ComboBoxForm(int value, int min, int max, string groupBoxText, string helpText)
            : base(groupBoxText, helpText)
        {
            for (int i = min; i <= max; i++)
            {
                _comboBox.Items.Add(i);
            }
            // A value outside min to max matches no item, so nothing is selected and OK starts
            // disabled.
            _comboBox.SelectedItem = value;
            AddField(null, _comboBox);
            _comboBox.SelectedIndexChanged += UpdateOK;
        }

        internal int Value
        {
            get { return (int)_comboBox.SelectedItem; }
        }

        protected override bool IsValid()
        {
            return _comboBox.SelectedItem != null;
        }
    }
}
