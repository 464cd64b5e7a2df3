// Stand-in for VisualHint SmartPropertyGrid (VisualHint.SmartPropertyGrid): properties, their
// values, looks, feels, validators and the event args.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;

namespace VisualHint.SmartPropertyGrid
{
    /// <summary>Points at one property of a grid.</summary>
    public class PropertyEnumerator
    {
        internal PropertyEnumerator(Property property)
        {
            Property = property;
        }

        public Property Property { get; private set; }

        /// <summary>The enumerator over visible properties starting here; all properties show.</summary>
        public PropertyEnumerator GetVisibleDeepEnumerator()
        {
            return this;
        }
    }

    /// <summary>A category (no Value) or a property of a grid.</summary>
    public class Property
    {
        private string _displayName;
        private string _comment;
        private int _imageIndex = -1;
        private Font _font;

        internal Property(PropertyGrid grid, Property parent, int id, string displayName, string comment, PropertyValue value)
        {
            Grid = grid;
            Parent = parent;
            Id = id;
            _displayName = displayName;
            _comment = comment;
            Value = value;
            Enabled = true;
            Children = new List<Property>();
            Enumerator = new PropertyEnumerator(this);
            if (value != null) value.Owner = this;
        }

        internal PropertyGrid Grid { get; private set; }

        internal Property Parent { get; private set; }

        internal List<Property> Children { get; private set; }

        internal PropertyEnumerator Enumerator { get; private set; }

        internal bool Enabled { get; set; }

        /// <summary>Enabled, and every category above it enabled.</summary>
        internal bool EnabledInTree
        {
            get { return Enabled && (Parent == null || Parent.EnabledInTree); }
        }

        internal int Depth
        {
            get { return Parent == null ? 0 : Parent.Depth + 1; }
        }

        /// <summary>The image drawn beside the value, from the value's image list.</summary>
        internal Image ValueImage { get; set; }

        public int Id { get; private set; }

        public string DisplayName
        {
            get { return _displayName; }
            set { _displayName = value; Grid.ShowProperty(this); }
        }

        /// <summary>Shown under the grid while the property is selected.</summary>
        public string Comment
        {
            get { return _comment; }
            set { _comment = value; Grid.ShowProperty(this); }
        }

        /// <summary>The in-place editor ("edit" at first); none leaves the value read-only.</summary>
        public PropertyFeel Feel { get; set; }

        public object Tag { get; set; }

        /// <summary>The font of the property's row (null: the grid's).</summary>
        public Font Font
        {
            get { return _font; }
            set { _font = value; Grid.ShowProperty(this); }
        }

        public PropertyValue Value { get; private set; }

        /// <summary>Index of the property's image in the grid's ImageList.</summary>
        public int ImageIndex
        {
            get { return _imageIndex; }
            set { _imageIndex = value; Grid.ShowProperty(this); }
        }

        public PropertyLook Look
        {
            get { return Value.Look; }
            set { Value.Look = value; }
        }
    }

    /// <summary>
    /// A property's value: kept by the property (managed) or read from and written to a member of
    /// a target object, through the member's type converter.
    /// </summary>
    public class PropertyValue
    {
        private readonly Type _type;
        private readonly object _target;
        private readonly PropertyDescriptor _member;
        private object _value;
        private PropertyLook _look;
        private ImageList _imageList;

        internal PropertyValue(Type type, object value)
        {
            _type = type;
            _value = Parse(value);
        }

        internal PropertyValue(object target, PropertyDescriptor member)
        {
            _target = target;
            _member = member;
            _type = member.PropertyType;
        }

        internal Property Owner { get; set; }

        public PropertyLook Look
        {
            get { return _look; }
            set { _look = value; Show(); }
        }

        /// <summary>Checks a value the user enters before it is taken.</summary>
        public PropertyValidatorBase Validator { get; set; }

        /// <summary>Images beside the value: the one at the index of the value in the displayed values.</summary>
        public ImageList ImageList
        {
            get { return _imageList; }
            set { _imageList = value; Show(); }
        }

        public Size ImageSize { get; set; }

        public string DisplayStringWithoutLook
        {
            get
            {
                object value = GetValue();
                if (_member != null && _member.Converter.CanConvertTo(Context, typeof(string)))
                    return Convert.ToString(_member.Converter.ConvertTo(Context, CultureInfo.CurrentCulture, value, typeof(string)));
                return Convert.ToString(value, CultureInfo.CurrentCulture);
            }
        }

        public string DisplayString
        {
            get { return _look == null ? DisplayStringWithoutLook : _look.Format(DisplayStringWithoutLook); }
        }

        private ITypeDescriptorContext Context
        {
            get { return new DescriptorContext(_target, _member); }
        }

        public object GetValue()
        {
            return _member != null ? _member.GetValue(_target) : _value;
        }

        /// <summary>Sets the value from code: no validation, no PropertyChanged.</summary>
        public void SetValue(object value)
        {
            Store(Parse(value));
            Show();
        }

        internal void Store(object value)
        {
            if (_member != null) _member.SetValue(_target, value);
            else _value = value;
        }

        /// <summary>Turns an entered value (text or typed) into a value of the property's type.</summary>
        internal object Parse(object input)
        {
            if (input == null || (_member == null && _type.IsInstanceOfType(input))) return input;
            TypeConverter converter = _member != null ? _member.Converter : TypeDescriptor.GetConverter(_type);
            if (converter.CanConvertFrom(Context, input.GetType()))
                return converter.ConvertFrom(Context, CultureInfo.CurrentCulture, input);
            return Convert.ChangeType(input, _type, CultureInfo.CurrentCulture);
        }

        private void Show()
        {
            if (Owner != null) Owner.Grid.ShowProperty(Owner);
        }

        private sealed class DescriptorContext : ITypeDescriptorContext
        {
            public DescriptorContext(object instance, PropertyDescriptor descriptor)
            {
                Instance = instance;
                PropertyDescriptor = descriptor;
            }

            public IContainer Container
            {
                get { return null; }
            }

            public object Instance { get; private set; }

            public PropertyDescriptor PropertyDescriptor { get; private set; }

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

    /// <summary>How a value is shown.</summary>
    public abstract class PropertyLook
    {
        internal abstract string Format(string text);
    }

    /// <summary>Shows the value through a mask; the masked-edit feel edits it with that mask.</summary>
    public class PropertyMaskedEditLook : PropertyLook
    {
        public PropertyMaskedEditLook(string mask, char promptChar)
        {
            Mask = mask;
            PromptChar = promptChar;
        }

        internal string Mask { get; private set; }

        internal char PromptChar { get; private set; }

        internal MaskedTextProvider Provider()
        {
            MaskedTextProvider provider = new MaskedTextProvider(Mask);
            provider.PromptChar = PromptChar;
            return provider;
        }

        internal override string Format(string text)
        {
            MaskedTextProvider provider = Provider();
            return provider.Set(text) ? provider.ToDisplayString() : text;
        }
    }

    /// <summary>Shows the value as stars.</summary>
    public class PropertyPasswordLook : PropertyLook
    {
        internal override string Format(string text)
        {
            return new string('*', text.Length);
        }
    }

    /// <summary>An in-place editor registered under a name (see PropertyGrid.GetRegisteredFeel).</summary>
    public class PropertyFeel
    {
        internal PropertyFeel(string name)
        {
            Name = name;
        }

        internal string Name { get; private set; }
    }

    /// <summary>The drop-down list editor of the "list" feel.</summary>
    public class PropInPlaceList : ComboBox
    {
        public PropInPlaceList()
        {
            DropDownStyle = ComboBoxStyle.DropDownList;
        }
    }

    /// <summary>Checks an entered value; a failed check sets Message, which the grid shows.</summary>
    public abstract class PropertyValidatorBase
    {
        protected PropertyValidatorBase()
        {
        }

        protected PropertyValidatorBase(PropertyEnumerator propertyEnum)
        {
            PropertyEnum = propertyEnum;
        }

        internal PropertyEnumerator PropertyEnum { get; private set; }

        public static string Message { get; set; }

        /// <summary>True if the value (as entered: text for text editors) may be taken.</summary>
        public abstract bool Check(object value, bool modify);
    }

    /// <summary>Takes whole numbers from Min to Max; also the range of the trackbar feel.</summary>
    public class PropertyValidatorMinMax : PropertyValidatorBase
    {
        public PropertyValidatorMinMax(PropertyEnumerator propertyEnum, int min, int max)
            : base(propertyEnum)
        {
            Min = min;
            Max = max;
        }

        internal int Min { get; private set; }

        internal int Max { get; private set; }

        public override bool Check(object value, bool modify)
        {
            int number;
            if (int.TryParse(Convert.ToString(value, CultureInfo.CurrentCulture).Trim(), out number) && number >= Min && number <= Max)
                return true;
            Message = string.Format(CultureInfo.CurrentCulture, "The value must be a whole number from {0} to {1}.", Min, Max);
            return false;
        }
    }

    public class PropertyChangedEventArgs : EventArgs
    {
        public PropertyChangedEventArgs(PropertyEnumerator propertyEnum)
        {
            PropertyEnum = propertyEnum;
        }

        public PropertyEnumerator PropertyEnum { get; private set; }
    }

    /// <summary>Asks for the texts a list property offers.</summary>
    public class DisplayedValuesNeededEventArgs : EventArgs
    {
        public DisplayedValuesNeededEventArgs(PropertyEnumerator propertyEnum)
        {
            PropertyEnum = propertyEnum;
        }

        public PropertyEnumerator PropertyEnum { get; private set; }

        public object[] DisplayedValues { get; set; }
    }

    /// <summary>Raised by the button feel; set PropertyChanged when the value was changed.</summary>
    public class PropertyButtonClickedEventArgs : EventArgs
    {
        public PropertyButtonClickedEventArgs(PropertyEnumerator propertyEnum)
        {
            PropertyEnum = propertyEnum;
        }

        public PropertyEnumerator PropertyEnum { get; private set; }

        public bool PropertyChanged { get; set; }
    }
}
