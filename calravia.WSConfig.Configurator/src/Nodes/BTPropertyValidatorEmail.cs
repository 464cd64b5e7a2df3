/*
 * Validates an e-mail address entered in a property grid. Null passes, the value is trimmed, and
 * an empty value passes only when the constructor allowed it. Any other value must pass the shared
 * e-mail check, or Message is set to the e-mail error and the check fails.
 */
using CalraVia.Core.Validation;
using calravia.WSConfig.Configurator.Resources.Languages;
using VisualHint.SmartPropertyGrid;


namespace calravia.WSConfig.Configurator.Nodes
{
    class BTPropertyValidatorEmail : PropertyValidatorBase
    {
        readonly private bool _canBeEmpty;

        public BTPropertyValidatorEmail(bool canBeEmpty)
        {
            _canBeEmpty = canBeEmpty;
        }

        public override bool Check(object value, bool modify)
        {
            // Null value
            if (value == null) return true;
            // Remove space before and after value to be checked
            string itemToCheck = ((string)value);
            itemToCheck = itemToCheck.Trim();
            // Check can be empty property
            if (itemToCheck == string.Empty && _canBeEmpty) return true;
            // Check descrption
            if (!Validator.CheckEmail(itemToCheck))
            {
                Message = Lang.validator_message_errorEmail;
                return false;
            }
            return true;
        }
    }
}
