using System;
using System.Windows.Forms;

namespace CalraVia.GUI.CommonComponents
{
    /// <summary>A text box taking only digits, for a whole number from Minimum to Maximum.</summary>
    public class NumericTextBox : TextBox
    {
        public const int LowerLimit3ByteUnsigned = 0;
        public const int UpperLimit3ByteUnsigned = 16777215;

        public NumericTextBox(int minimum, int maximum)
        {
            Minimum = minimum;
            Maximum = maximum;
            MaxLength = maximum.ToString().Length;
        }

        public int Minimum { get; private set; }

        public int Maximum { get; private set; }

        /// <summary>The number, or null when the box is empty; out of range throws ArgumentException.</summary>
        public int? Value
        {
            get
            {
                if (Text.Length == 0) return null;
                int value;
                if (!int.TryParse(Text, out value) || value < Minimum || value > Maximum) throw new ArgumentException(string.Format("Enter a number from {0} to {1}.", Minimum, Maximum));
                return value;
            }
        }

        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            if (!char.IsControl(e.KeyChar) && !char.IsDigit(e.KeyChar)) e.Handled = true;
            base.OnKeyPress(e);
        }
    }
}
