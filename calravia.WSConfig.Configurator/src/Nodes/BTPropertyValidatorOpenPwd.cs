/*
 * Validates an open password typed in the grid. Null passes, and blank text after trimming fails
 * with an empty-value message. Otherwise the text must satisfy Validator.CheckOpenPassword, and a
 * failure stores its own message in the static PropertyValidatorBase.Message.
 */
using System;
using VisualHint.SmartPropertyGrid;

using CalraVia.Core.Exceptions;
using CalraVia.Core.Validation;

using calravia.WSConfig.Common.StaticManagers;
using calravia.WSConfig.Configurator.Utilities;
using calravia.WSConfig.Configurator.Resources.Languages;

namespace calravia.WSConfig.Configurator.Nodes
{
    internal class BTPropertyValidatorOpenPwd : PropertyValidatorBase
    {
        #region IPropertyValidator Members

        public override bool Check(object value, bool modify)
        {
            if (value == null) return true;

            // Leading and trailing spaces are removed first, so only the trimmed text is checked.
            string dispvalue = (string)value;
            dispvalue        = dispvalue.Trim();

            if (dispvalue == string.Empty)
            {
                PropertyValidatorBase.Message = Lang.validator_message_errorEmptyValue;

                return (false);
            }

            if (!Validator.CheckOpenPassword(dispvalue))
            {
                PropertyValidatorBase.Message = Lang.validator_message_errorOpenPassword;

                return (false);
            }

            return (true);
        }

        #endregion
    }
}
