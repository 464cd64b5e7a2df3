/*
 * Validates a project name entered in the grid. It returns false with a localized message in the
 * static PropertyValidatorBase.Message when the trimmed text is empty or is rejected by
 * Validator.CheckProjectName.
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
    internal class BTPropertyValidatorProjectName : PropertyValidatorBase
    {

        #region IPropertyValidator Members

        public override bool Check(object value, bool modify)
        {
            // A null value is accepted without a check; any other value must be a string, as the
            // cast below requires.
            if (value == null) return true;

            string dispvalue = (string)value;
            dispvalue = dispvalue.Trim();

            // Check empty value
            if (dispvalue == string.Empty)
            {
                PropertyValidatorBase.Message = Lang.validator_message_errorEmptyValue;

                return (false);
            }

            // Check valid characters
            if (!Validator.CheckProjectName(dispvalue))
            {
                PropertyValidatorBase.Message = Lang.validator_message_errorProjectName;

                return (false);
            }

            return (true);
        }
        #endregion
    }
}
