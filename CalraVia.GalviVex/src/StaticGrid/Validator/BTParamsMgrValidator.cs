using System;
using System.ComponentModel;
using System.Globalization;
using CalraVia.Core.Validation.ProjectsValidity;
using CalraVia.GalviVex.Gui.StaticGrid.PropGrid;
using CalraVia.GalviVex.Managers;
using CalraVia.GalviVex.Model;
using CalraVia.GalviVex.StaticGrid.Converter;
using VisualHint.SmartPropertyGrid;

namespace CalraVia.GalviVex.StaticGrid.Validator
{
    /// <summary>
    /// Refuses an entered value that fails the parameter's formal check, with the check's message;
    /// the text entered is first turned into the value stored (a list text into its value).
    /// </summary>
    internal class BTParamsMgrValidator : PropertyValidatorBase
    {
        private readonly PGParametersManager _grid;
        private readonly Parameter _parameter;

        internal BTParamsMgrValidator(PGParametersManager grid, PropertyEnumerator propertyEnum, Parameter parameter)
            : base(propertyEnum)
        {
            _grid = grid;
            _parameter = parameter;
        }

        public override bool Check(object value, bool modify)
        {
            ValidityItem item;
            object stored = FromText(new ParamsMgrConverter(), _parameter, value);
            if (ValidatorManager.DoFormalCheck(_parameter, stored, _grid.Model.LocalizationStrings, out item, false))
            {
                return true;
            }
            Message = item.ItemValidityDescription;
            return false;
        }

        /// <summary>
        /// The value the converter gives for the text entered, the parameter being the instance.
        /// </summary>
        internal static object FromText(TypeConverter converter, Parameter parameter, object value)
        {
            return converter.ConvertFrom(new ParameterContext(parameter), CultureInfo.CurrentCulture, value);
        }

        private sealed class ParameterContext : ITypeDescriptorContext
        {
            internal ParameterContext(Parameter parameter)
            {
                Instance = parameter;
            }

            public object Instance { get; private set; }

            public IContainer Container
            {
                get { return null; }
            }

            public PropertyDescriptor PropertyDescriptor
            {
                get { return null; }
            }

            public bool OnComponentChanging()
            {
                return true;
            }

            public void OnComponentChanged()
            {
            }

            public object GetService(Type serviceType)
            {
                return null;
            }
        }
    }
}
