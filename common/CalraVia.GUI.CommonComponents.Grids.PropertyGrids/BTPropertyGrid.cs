using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using CalraVia.Core.Utils;
using CalraVia.Core.Validation.NodeListValidation;
using CalraVia.GUI.CommonComponents.Grids.Resources.Icons;
using VisualHint.SmartPropertyGrid;

namespace CalraVia.GUI.CommonComponents.Grids.PropertyGrids
{
    /// <summary>
    /// The property grid of a tree node. It keeps the node's status (errors by property id) and,
    /// once drawn, shows the warning image beside each property whose tag is in warning or error.
    /// In a change handler, PreviousValue holds the property's value from before the change.
    /// </summary>
    public abstract class BTPropertyGrid : VisualHint.SmartPropertyGrid.PropertyGrid, IBTView
    {
        public const string LIST = "list";
        public const string BUTTON = "button";
        public const string MASKEDEDIT = "maskededit";
        private const string WarningKey = "BTPropertyGrid.Warning";
        private static Image _warningImage = GridIcons.Warning;
        private readonly Dictionary<Property, string> _values = new Dictionary<Property, string>();
        private bool _marksPending;

        protected BTPropertyGrid(string nodeName, ImageList imageList)
        {
            Name = nodeName;
            ImageList = imageList ?? new ImageList();
            Dock = DockStyle.Fill;
            CurrentNodeStatus = new NodeStatus();
        }

        /// <summary>The id of the property being appended.</summary>
        public int Id { get; set; }

        public PropertyEnumerator RootEnum { get; set; }

        public string PreviousValue { get; set; }

        /// <summary>The node's status, kept between checks.</summary>
        public NodeStatus CurrentNodeStatus { get; private set; }

        /// <summary>The image lists of list values (PropertyValue.ImageList).</summary>
        public ImageList[] ImageListValues { get; set; }

        public BTPropertyTag PrpTag { get; set; }

        public bool GridContainsFocus
        {
            get { return ContainsFocus; }
        }

        /// <summary>The image shown beside properties in warning or error.</summary>
        public static void SetWarningImage(Image image)
        {
            _warningImage = image;
        }

        public abstract void SetData(object data);

        /// <summary>Empties the grid; the subclasses then append the node's properties.</summary>
        public virtual void Draw(string nodeLabel)
        {
            Clear();
            _values.Clear();
            _marksPending = true;
            if (IsHandleCreated) BeginInvoke(new MethodInvoker(ShowMarks));
        }

        public abstract bool CheckValidity(ValidityCheckModes validityCheckMode, out NodeStatus nodeStatus);

        /// <summary>Appends a property as the grid does, keeping it for its mark and its previous value.</summary>
        public new PropertyEnumerator AppendManagedProperty(PropertyEnumerator parent, int id, string name, Type type, object value, string comment)
        {
            PropertyEnumerator propertyEnum = base.AppendManagedProperty(parent, id, name, type, value, comment);
            _values[propertyEnum.Property] = ValueText(propertyEnum.Property);
            return propertyEnum;
        }

        /// <summary>Adds an icon, sized size times the default 16 pixels, to the value image list listIndex.</summary>
        public void FillValuesIcons(Image icon, int listIndex, int size)
        {
            ImageListValues[listIndex].ImageSize = new Size(16 * size, 16 * size);
            ImageListValues[listIndex].Images.Add(icon);
        }

        protected override void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            TakePreviousValue(e.PropertyEnum.Property);
            base.OnPropertyChanged(e);
        }

        /// <summary>As OnPropertyChanged; a trackbar value is first rounded to a multiple of step.</summary>
        protected void OnPropertyChangedForTrackbar(PropertyChangedEventArgs e, int step, string display)
        {
            Property property = e.PropertyEnum.Property;
            TakePreviousValue(property);
            if (property.Feel == GetRegisteredFeel("trackbar"))
            {
                int rounded = BTUtil.RoundValue(display, step);
                if (rounded.ToString() != display) property.Value.SetValue(rounded);
            }
            base.OnPropertyChanged(e);
        }

        private static string ValueText(Property property)
        {
            return Convert.ToString(property.Value.GetValue());
        }

        /// <summary>Sets PreviousValue; the property's value is taken again once the change is handled.</summary>
        private void TakePreviousValue(Property property)
        {
            string previous;
            PreviousValue = _values.TryGetValue(property, out previous) ? previous : null;
            MethodInvoker keep = delegate { if (_values.ContainsKey(property)) _values[property] = ValueText(property); };
            if (IsHandleCreated) BeginInvoke(keep);
            else keep();
        }

        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            if (_marksPending) BeginInvoke(new MethodInvoker(ShowMarks));
        }

        /// <summary>Runs once the subclass has drawn (after the Draw call returns).</summary>
        private void ShowMarks()
        {
            if (!_marksPending || IsDisposed) return;
            _marksPending = false;
            if (!ImageList.Images.ContainsKey(WarningKey)) ImageList.Images.Add(WarningKey, _warningImage);
            foreach (Property property in _values.Keys)
            {
                if (GridsUtil.GetStatusFromTag(property.Tag) != PropertyStatusTags.PropertyNormal)
                    property.ImageIndex = ImageList.Images.IndexOfKey(WarningKey);
            }
        }
    }
}
