/*
 * Validates description text entered in a property grid. Null passes, and the value is trimmed; an
 * empty value passes only if the constructor allowed it. An optional length range is then checked,
 * and the text must pass the shared description check. On failure, Message gets the matching
 * error.
 */
using CalraVia.Core.Validation;
using calravia.WSConfig.Configurator.Resources.Languages;
using VisualHint.SmartPropertyGrid;

namespace calravia.WSConfig.Configurator.Nodes
{
    class BTPropertyValidatorDescription : PropertyValidatorBase
    {
        readonly private bool _canBeEmpty;
        readonly private int _minLenght;
        readonly private int _maxLenght;

        public BTPropertyValidatorDescription(bool canBeEmpty)
        {
            _canBeEmpty = canBeEmpty;
        }

        public BTPropertyValidatorDescription(bool canBeEmpty, int minLenght, int maxLenght)
        {
            _canBeEmpty = canBeEmpty;
            _minLenght = minLenght;
            _maxLenght = maxLenght;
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
            //  Check lenght
            if (_minLenght != 0 && _maxLenght != 0)
            {
                if (itemToCheck.Length < _minLenght || itemToCheck.Length > _maxLenght)
                {
                    Message = Lang.validator_message_errorDescriptionLenghtFormat(_minLenght, _maxLenght);
                    return false;
                }
            }
            // Check description
            if (!Validator.CheckGenericDescription(itemToCheck) || itemToCheck == string.Empty)
            {
                Message = Lang.validator_message_errorDescription;
                return false;
            }
            return true;
        }
    }
}
