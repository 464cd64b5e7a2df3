// Stand-in for Janus edit controls (Janus.Windows.EditControls): the combo box, built on a
// ComboBox whose items each pair a shown text with a value.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Janus.Windows.UI;

namespace Janus.Windows.EditControls
{
    public enum ComboStyle
    {
        DropDownList = 1
    }

    public class UIComboBox : ComboBox
    {
        private ComboStyle _comboStyle;

        public UIComboBox()
        {
            Items = new UIComboBoxItemCollection(this);
        }

        public new UIComboBoxItemCollection Items { get; private set; }

        public ComboStyle ComboStyle
        {
            get { return _comboStyle; }
            set { _comboStyle = value; DropDownStyle = value == ComboStyle.DropDownList ? ComboBoxStyle.DropDownList : ComboBoxStyle.DropDown; }
        }

        public new UIComboBoxItem SelectedItem
        {
            get { return base.SelectedItem as UIComboBoxItem; }
            set { base.SelectedItem = value; }
        }

        /// <summary>The selected item's value; setting it selects the first item with that value.</summary>
        public new object SelectedValue
        {
            get { return SelectedItem == null ? null : SelectedItem.Value; }
            set { SelectedItem = Items.FirstOrDefault(i => Equals(i.Value, value)); }
        }

        internal ComboBox.ObjectCollection BaseItems
        {
            get { return base.Items; }
        }

        /// <summary>
        /// Office2007ColorScheme and VisualStyle are only stored here and leave the look of a plain
        /// ComboBox, whereas the Janus combo box draws itself in the style they name.
        /// </summary>
        public Office2007ColorScheme Office2007ColorScheme { get; set; }

        public VisualStyle VisualStyle { get; set; }
    }

    public class UIComboBoxItem
    {
        public UIComboBoxItem(string text, object value)
        {
            Text = text;
            Value = value;
        }

        public string Text { get; private set; }

        public object Value { get; private set; }

        public override string ToString()
        {
            return Text;
        }
    }

    public class UIComboBoxItemCollection : IEnumerable<UIComboBoxItem>
    {
        private readonly UIComboBox _owner;

        internal UIComboBoxItemCollection(UIComboBox owner)
        {
            _owner = owner;
        }

        public int Count
        {
            get { return _owner.BaseItems.Count; }
        }

        public UIComboBoxItem this[int index]
        {
            get { return (UIComboBoxItem)_owner.BaseItems[index]; }
        }

        /// <summary>Adds an item shown by the value's text.</summary>
        public UIComboBoxItem Add(object value)
        {
            return Add(System.Convert.ToString(value), value);
        }

        public UIComboBoxItem Add(string text, object value)
        {
            UIComboBoxItem item = new UIComboBoxItem(text, value);
            _owner.BaseItems.Add(item);
            return item;
        }

        public void Remove(UIComboBoxItem item)
        {
            _owner.BaseItems.Remove(item);
        }

        public IEnumerator<UIComboBoxItem> GetEnumerator()
        {
            return _owner.BaseItems.Cast<UIComboBoxItem>().GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
