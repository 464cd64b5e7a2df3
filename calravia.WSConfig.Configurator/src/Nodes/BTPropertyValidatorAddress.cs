/*
 * Validates the text typed into an address property of the settings grid, either as a single
 * number or as one end of a range whose other end sits in a second grid property. Check trims the
 * text, rejects it if empty, and parses it as an unsigned integer; for a range it also parses the
 * partner property's display string. Each number is tested against LowerValue and UpperValue
 * through Validator, and range ends are then passed as an ordered lower/upper pair to
 * Validator.CheckIfValidInterval. On each failure a localized text is stored in the static
 * PropertyValidatorBase.Message and false is returned, while null input passes.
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
    internal class BTPropertyValidatorAddress : PropertyValidatorBase
    {
        #region Properties

        /// <summary>
        /// Limits handed to Validator.CheckNumericValue for each parsed number and quoted, as
        /// decimal text, in the error messages.
        /// </summary>
        private ulong   _lowerValue;
        private ulong   _upperValue;
        /// <summary>
        /// Grid entry holding the other end of a range. It is read only in Lower and Upper modes,
        /// so validators for those modes must come from the five-argument constructor.
        /// </summary>
        private PropertyEnumerator  _secondPropEnum;
        /// <summary>
        /// Selects whether the edited value stands alone or is the lower or upper end of a range.
        /// </summary>
        private AddressBound        _addressBound;

        public ulong LowerValue
        {
            get
            {
                return this._lowerValue;
            }
            set
            {
                this._lowerValue = value;
            }
        }

        public ulong UpperValue
        {
            get
            {
                return this._upperValue;
            }
            set
            {
                this._upperValue = value;
            }
        }

        public PropertyEnumerator SecondPropEnum
        {
            get
            {
                return this._secondPropEnum;
            }
            set
            {
                this._secondPropEnum = value;
            }
        }

        public AddressBound AddressBound
        {
            get
            {
                return this._addressBound;
            }
            set
            {
                this._addressBound = value;
            }
        }
        #endregion

        #region CTor
        /// <summary>
        /// Builds a validator for a standalone address. SecondPropEnum stays unset, which Single
        /// mode never reads.
        /// </summary>
        public BTPropertyValidatorAddress(PropertyEnumerator propEnum, ulong lowerValue, ulong upperValue)
            :
            base(propEnum)
        {
            this.LowerValue = lowerValue;
            this.UpperValue = upperValue;

            this.AddressBound = AddressBound.Single;
        }

        public BTPropertyValidatorAddress(PropertyEnumerator propEnum, 
                                          ulong lowerValue, 
                                          ulong upperValue, 
                                          AddressBound addressbound, 
                                          PropertyEnumerator secondPropEnum)
            :
            base(propEnum)
        {
            this.LowerValue     = lowerValue;
            this.UpperValue     = upperValue;
            this.AddressBound   = addressbound;
            this.SecondPropEnum = secondPropEnum;
        }
        #endregion

        #region IPropertyValidator Members

        /// <summary>
        /// The value is cast to string, so the grid must hand in text; modify is not consulted.
        /// </summary>
        public override bool Check(object value, bool modify)
        {
            if (value == null)  return true;

            string lowerdispstr = string.Empty;
            string upperdispstr = string.Empty;

            string dispvalue = (string)value;
            dispvalue = dispvalue.Trim();

            // Bound texts for the messages, e.g. limits 1 and 254 give "1" and "254".
            string[] limitvalues = new string[2];
            limitvalues[0] = LowerValue.ToString();
            limitvalues[1] = UpperValue.ToString();

            // Check empty value for address
            if (dispvalue == string.Empty)
            {
                PropertyValidatorBase.Message = Lang.validator_message_errorEmptyValue;

                return (false);
            }

            switch (this.AddressBound)
            {
                // A single value finishes inside this case. Re-printing the parsed number before
                // the range check normalizes it, so "007" is checked as "7".
                case AddressBound.Single:
                    // Non-numeric text or values beyond the unsigned range fail the parse and
                    // are reported as a format error rather than raising an exception.
                    ulong singleint;
                    if (!ulong.TryParse(dispvalue, out singleint) ||
                        !Validator.CheckNumericValue(singleint.ToString(),
                                                     LowerValue,
                                                     UpperValue))
                    {
                        PropertyValidatorBase.Message = Lang.validator_message_errorFormalAddressFormat(limitvalues[0], limitvalues[1]);

                        return false;
                    }
                    return true;

                // The edited value is the lower end and the partner property supplies the upper
                // end.
                case AddressBound.Lower:
                    ulong lowerint;
                    ulong lowerComparame;
                    if (!ulong.TryParse(dispvalue, out lowerint) ||
                        !ulong.TryParse(this.SecondPropEnum.Property.Value.DisplayString.Trim(), out lowerComparame))
                    {
                        PropertyValidatorBase.Message = Lang.validator_message_errorFormalRangeFormat(limitvalues[0], limitvalues[1]);

                        return false;
                    }
                    lowerdispstr = lowerint.ToString();

                    upperdispstr = lowerComparame.ToString();
                    break;

                // Roles swap here: the partner property gives the lower end and the edited value
                // the upper end. Editing "80" against a partner showing "20" yields the pair "20",
                // "80".
                case AddressBound.Upper:
                    ulong upperComparame;
                    ulong upperint;
                    if (!ulong.TryParse(this.SecondPropEnum.Property.Value.DisplayString.Trim(), out upperComparame) ||
                        !ulong.TryParse(dispvalue, out upperint))
                    {
                        PropertyValidatorBase.Message = Lang.validator_message_errorFormalRangeFormat(limitvalues[0], limitvalues[1]);

                        return false;
                    }
                    lowerdispstr       = upperComparame.ToString();

                    upperdispstr       = upperint.ToString();
                    break;
            }

            // Both ends must each lie within LowerValue..UpperValue before their order is tested.
            if (!Validator.CheckNumericValue(lowerdispstr, LowerValue, UpperValue) ||
                !Validator.CheckNumericValue(upperdispstr, LowerValue, UpperValue))
            {
                PropertyValidatorBase.Message = Lang.validator_message_errorFormalRangeFormat(limitvalues[0], limitvalues[1]);

                return false;
            }

            // Arguments go lower first, upper second, matching the roles set in the switch.
            if (!Validator.CheckIfValidInterval(lowerdispstr, upperdispstr))
            {
                PropertyValidatorBase.Message = Lang.validator_message_errorFormalRange2;

                return false;
            }

            return true;
        }

        #endregion
    }
}
