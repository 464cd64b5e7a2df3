using System;

namespace calravia.WSConfig.Configurator.Utilities
{
    internal class EnablingChangedEventArgs : EventArgs
    {
        internal string value;
        /// <summary>
        /// Constructor of the argument of the event raised when the TextBox enable changes
        /// </summary>
        /// <param name="value">value of the Textbox</param>
        internal EnablingChangedEventArgs(string value)
        {
            // Holds the text box value at the time its enabled state changed.
            this.value = value;
        }
    }
}
