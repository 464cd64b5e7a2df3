using System.ComponentModel;
using CalraVia.GalviVex.Model;
using VisualHint.SmartPropertyGrid;

namespace CalraVia.GalviVex.StaticGrid.Validator
{
    /// <summary>
    /// The range of a trackbar parameter: the text entered ("50%") is turned into the value stored
    /// through the converter, then checked against min and max. The trackbar takes its range from
    /// here.
    /// </summary>
    internal class BTPropertyValidatorMinMax : PropertyValidatorMinMax
    {
        private readonly TypeConverter _converter;
        private readonly Parameter _parameter;

        internal BTPropertyValidatorMinMax(int min, int max, TypeConverter converter, Parameter parameter, Property property)
            : base(null, min, max)
        {
            _converter = converter;
            _parameter = parameter;
        }

        public override bool Check(object value, bool modify)
        {
            return base.Check(BTParamsMgrValidator.FromText(_converter, _parameter, value), modify);
        }
    }
}
