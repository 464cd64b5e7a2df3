// Stand-in for VisualHint SmartPropertyGrid (VisualHint.SmartPropertyGrid): the property grid,
// built on a DataGridView with in-place editors and a comment area.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace VisualHint.SmartPropertyGrid
{
    /// <summary>
    /// Shows categories and properties, one row each, with the selected property's comment below.
    /// A selected enabled property with a feel gets its in-place editor (InPlaceControl). An
    /// entered value goes through the value's validator (a failed check shows its Message and
    /// keeps the old value), is stored, and then PropertyChanged is raised.
    /// </summary>
    public class PropertyGrid : UserControl
    {
        private const int MarginColumn = 0, NameColumn = 1, ValueColumn = 2;
        private static readonly string[] FeelNames = { "edit", "editpwd", "maskededit", "list", "button", "trackbar", "datetime" };
        private readonly DataGridView _view = new DataGridView();
        private readonly Label _comment = new Label();
        private readonly ToolTip _tip = new ToolTip();
        private readonly List<Property> _roots = new List<Property>();
        private readonly Dictionary<string, PropertyFeel> _feels = FeelNames.ToDictionary(n => n, n => new PropertyFeel(n));
        private Control _editor;
        private Property _edited;
        private object _initial;
        private bool _busy;
        private Font _bold;

        public PropertyGrid()
        {
            _view.Dock = DockStyle.Fill;
            _view.AllowUserToAddRows = false;
            _view.AllowUserToDeleteRows = false;
            _view.AllowUserToResizeRows = false;
            _view.RowHeadersVisible = false;
            _view.ColumnHeadersVisible = false;
            _view.ReadOnly = true;
            _view.MultiSelect = false;
            _view.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            _view.BackgroundColor = SystemColors.Window;
            _view.CellBorderStyle = DataGridViewCellBorderStyle.SingleHorizontal;
            _view.Columns.Add(new DataGridViewTextBoxColumn { Width = 20, Resizable = DataGridViewTriState.False });
            _view.Columns.Add(new DataGridViewTextBoxColumn { Width = 160 });
            _view.Columns.Add(new DataGridViewTextBoxColumn { AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill });
            _comment.Dock = DockStyle.Bottom;
            _comment.Height = 52;
            _comment.Padding = new Padding(4);
            Controls.Add(_view);
            Controls.Add(_comment);
            // Made now: Mono's grid moves its current cell when a child first asks for it.
            BindingContext = new BindingContext();
            _view.CurrentCellChanged += (s, e) => ShowEditor();
            _view.CellPainting += PaintCell;
            _view.Scroll += (s, e) => PlaceEditor();
            _view.SizeChanged += (s, e) => PlaceEditor();
            _view.ColumnWidthChanged += (s, e) => PlaceEditor();
        }

        public event EventHandler<PropertyChangedEventArgs> PropertyChanged;

        public event EventHandler<DisplayedValuesNeededEventArgs> DisplayedValuesNeeded;

        public event EventHandler<PropertyButtonClickedEventArgs> PropertyButtonClicked;

        /// <summary>The images of the properties (Property.ImageIndex).</summary>
        public ImageList ImageList { get; set; }

        /// <summary>Width of the left column, where the properties' images show; 0 hides it.</summary>
        public int LeftColumnWidth
        {
            get { return _view.Columns[MarginColumn].Visible ? _view.Columns[MarginColumn].Width : 0; }
            set
            {
                _view.Columns[MarginColumn].Visible = value > 0;
                if (value > 0) _view.Columns[MarginColumn].Width = value;
            }
        }

        /// <summary>Whether the comment area under the grid shows.</summary>
        public bool CommentsVisibility
        {
            get { return _comment.Visible; }
            set { _comment.Visible = value; }
        }

        /// <summary>The in-place editor of the selected property, or null.</summary>
        public Control InPlaceControl
        {
            get { return _editor; }
        }

        public PropertyEnumerator SelectedPropertyEnumerator
        {
            get { return Selected == null ? null : Selected.Enumerator; }
        }

        private Property Selected
        {
            get { return _view.CurrentRow == null ? null : _view.CurrentRow.Tag as Property; }
        }

        public PropertyEnumerator AppendRootCategory(int id, string name)
        {
            return Append(null, new Property(this, null, id, name, null, null));
        }

        public PropertyEnumerator AppendSubCategory(PropertyEnumerator parent, int id, string name)
        {
            return Append(parent.Property, new Property(this, parent.Property, id, name, null, null));
        }

        /// <summary>Appends a property keeping its own value of the given type; its feel is "edit".</summary>
        public PropertyEnumerator AppendManagedProperty(PropertyEnumerator parent, int id, string name, Type type, object value, string comment)
        {
            return Append(parent.Property, new Property(this, parent.Property, id, name, comment, new PropertyValue(type, value)));
        }

        /// <summary>Appends a property showing and setting the named member of the target.</summary>
        public PropertyEnumerator AppendProperty(PropertyEnumerator parent, int id, string name, object target, string memberName, string comment)
        {
            PropertyDescriptor member = TypeDescriptor.GetProperties(target)[memberName];
            return Append(parent.Property, new Property(this, parent.Property, id, name, comment, new PropertyValue(target, member)));
        }

        /// <summary>The first property (in display order) with this id, or null.</summary>
        public PropertyEnumerator FindProperty(int id)
        {
            Property found = All().FirstOrDefault(p => p.Id == id);
            return found == null ? null : found.Enumerator;
        }

        /// <summary>Enables or disables a property and, through it, everything below it.</summary>
        public void EnableProperty(PropertyEnumerator propertyEnum, bool enable)
        {
            propertyEnum.Property.Enabled = enable;
            foreach (Property property in All().Where(p => IsWithin(p, propertyEnum.Property)))
                ShowProperty(property);
            if (_edited != null && !_edited.EnabledInTree) CloseEditor(false);
        }

        /// <summary>The feel registered under a name ("edit", "list", ...), or null.</summary>
        public PropertyFeel GetRegisteredFeel(string name)
        {
            PropertyFeel feel;
            return _feels.TryGetValue(name, out feel) ? feel : null;
        }

        public void SelectProperty(PropertyEnumerator propertyEnum)
        {
            int row = RowOf(propertyEnum.Property);
            if (row >= 0) _view.CurrentCell = _view.Rows[row].Cells[NameColumn];
        }

        public void EnsureVisible(PropertyEnumerator propertyEnum)
        {
            int row = RowOf(propertyEnum.Property);
            if (row >= 0 && !_view.Rows[row].Displayed) _view.FirstDisplayedScrollingRowIndex = row;
        }

        /// <summary>Removes every category and property.</summary>
        public void Clear()
        {
            CloseEditor(false);
            _roots.Clear();
            _busy = true;
            try
            {
                _view.Rows.Clear();
            }
            finally
            {
                _busy = false;
            }
            ShowComment(null);
        }

        protected virtual void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            if (PropertyChanged != null) PropertyChanged(this, e);
        }

        protected virtual void OnDisplayedValuesNeeded(DisplayedValuesNeededEventArgs e)
        {
            if (DisplayedValuesNeeded != null) DisplayedValuesNeeded(this, e);
        }

        protected virtual void OnPropertyButtonClicked(PropertyButtonClickedEventArgs e)
        {
            if (PropertyButtonClicked != null) PropertyButtonClicked(this, e);
        }

        /// <summary>Shows a property's row (name, value, state) again.</summary>
        internal void ShowProperty(Property property)
        {
            int row = RowOf(property);
            if (row < 0) return;
            DataGridViewRow line = _view.Rows[row];
            bool category = property.Value == null;
            line.Cells[NameColumn].Value = property.DisplayName;
            line.Cells[ValueColumn].Value = category ? string.Empty : property.Value.DisplayString;
            line.Cells[NameColumn].Style.Padding = new Padding(property.Depth * 12, 0, 0, 0);
            line.DefaultCellStyle.ForeColor = property.EnabledInTree ? SystemColors.ControlText : SystemColors.GrayText;
            if (category)
            {
                line.DefaultCellStyle.BackColor = SystemColors.Control;
                line.DefaultCellStyle.Font = _bold ?? (_bold = new Font(Font, FontStyle.Bold));
            }
            else
            {
                line.DefaultCellStyle.Font = property.Font;
            }
            property.ValueImage = category || property.Value.ImageList == null ? null
                : ImageAt(property.Value.ImageList, Array.IndexOf(DisplayedValues(property).Select(v => Convert.ToString(v)).ToArray(), property.Value.DisplayStringWithoutLook));
            _view.InvalidateRow(row);
            if (property == Selected) ShowComment(property);
            if (property == _edited && !_busy) ShowEditorValue();
        }

        private PropertyEnumerator Append(Property parent, Property property)
        {
            int row = parent == null ? _view.Rows.Count : RowOf(LastWithin(parent)) + 1;
            (parent == null ? _roots : parent.Children).Add(property);
            if (property.Value != null) property.Feel = GetRegisteredFeel("edit");
            _busy = true;
            try
            {
                _view.Rows.Insert(row, 1);
                _view.Rows[row].Tag = property;
            }
            finally
            {
                _busy = false;
            }
            ShowProperty(property);
            PlaceEditor();
            return property.Enumerator;
        }

        private IEnumerable<Property> All()
        {
            return _view.Rows.Cast<DataGridViewRow>().Select(r => (Property)r.Tag);
        }

        private static bool IsWithin(Property property, Property ancestor)
        {
            for (Property p = property; p != null; p = p.Parent)
                if (p == ancestor) return true;
            return false;
        }

        private static Property LastWithin(Property property)
        {
            while (property.Children.Count > 0) property = property.Children[property.Children.Count - 1];
            return property;
        }

        private int RowOf(Property property)
        {
            for (int i = 0; i < _view.Rows.Count; i++)
                if (_view.Rows[i].Tag == property) return i;
            return -1;
        }

        private static Image ImageAt(ImageList images, int index)
        {
            return images != null && index >= 0 && index < images.Images.Count ? images.Images[index] : null;
        }

        /// <summary>The texts a list property offers (enum names, or none, unless a handler sets them).</summary>
        private object[] DisplayedValues(Property property)
        {
            DisplayedValuesNeededEventArgs args = new DisplayedValuesNeededEventArgs(property.Enumerator);
            Type type = property.Value.GetValue() == null ? null : property.Value.GetValue().GetType();
            if (type != null && type.IsEnum) args.DisplayedValues = Enum.GetNames(type);
            OnDisplayedValuesNeeded(args);
            return args.DisplayedValues ?? new object[0];
        }

        private void ShowComment(Property property)
        {
            _comment.Text = property == null ? string.Empty : property.DisplayName + Environment.NewLine + property.Comment;
        }

        private void ShowEditor()
        {
            if (_busy) return;
            CloseEditor(true);
            Property property = Selected;
            ShowComment(property);
            if (property == null || property.Value == null || property.Feel == null || !property.EnabledInTree) return;
            Control editor = MakeEditor(property);
            _edited = property;
            _editor = editor;
            ShowEditorValue();
            _busy = true;
            try
            {
                _view.Controls.Add(editor);
                PlaceEditor();
            }
            finally
            {
                _busy = false;
            }
            if (_view.ContainsFocus && _editor == editor) editor.Focus();
        }

        private Control MakeEditor(Property property)
        {
            switch (property.Feel.Name)
            {
                case "list":
                    PropInPlaceList list = new PropInPlaceList();
                    list.Items.AddRange(DisplayedValues(property));
                    list.SelectionChangeCommitted += (s, e) => Commit(property, Convert.ToString(list.SelectedItem));
                    return list;
                case "button":
                    Panel panel = new Panel();
                    TextBox shown = new TextBox { Dock = DockStyle.Fill, ReadOnly = true, BorderStyle = BorderStyle.None };
                    Button button = new Button { Dock = DockStyle.Right, Width = 22, Text = "..." };
                    button.Click += (s, e) => ClickButton(property);
                    panel.Controls.Add(shown);
                    panel.Controls.Add(button);
                    return panel;
                case "trackbar":
                    PropertyValidatorMinMax range = property.Value.Validator as PropertyValidatorMinMax;
                    TrackBar track = new TrackBar { AutoSize = false, TickStyle = TickStyle.None, Minimum = range == null ? 0 : range.Min, Maximum = range == null ? 100 : range.Max };
                    track.ValueChanged += (s, e) => Commit(property, track.Value);
                    return track;
                case "datetime":
                    DateTimePicker picker = new DateTimePicker();
                    picker.ValueChanged += (s, e) => Commit(property, picker.Value);
                    return picker;
                default:
                    PropertyMaskedEditLook mask = property.Look as PropertyMaskedEditLook;
                    TextBoxBase text;
                    if (property.Feel.Name == "maskededit" && mask != null)
                        text = new MaskedTextBox { Mask = mask.Mask, PromptChar = mask.PromptChar, TextMaskFormat = MaskFormat.IncludeLiterals };
                    else
                        text = new TextBox { UseSystemPasswordChar = property.Feel.Name == "editpwd" || property.Look is PropertyPasswordLook };
                    text.BorderStyle = BorderStyle.None;
                    // Enter is the editor's: the grid under it would take it for its own move.
                    text.PreviewKeyDown += (s, e) => e.IsInputKey |= e.KeyCode == Keys.Enter;
                    text.KeyDown += (s, e) =>
                    {
                        if (e.KeyCode == Keys.Enter) Commit(property, text.Text);
                        if (e.KeyCode == Keys.Escape) ShowEditorValue();
                    };
                    text.Leave += (s, e) => Commit(property, text.Text);
                    return text;
            }
        }

        /// <summary>Puts the edited property's value into its editor.</summary>
        private void ShowEditorValue()
        {
            if (_editor == null) return;
            bool busy = _busy;
            _busy = true;
            try
            {
                string shown = _edited.Value.DisplayStringWithoutLook;
                PropInPlaceList list = _editor as PropInPlaceList;
                TrackBar track = _editor as TrackBar;
                DateTimePicker picker = _editor as DateTimePicker;
                if (list != null)
                {
                    list.SelectedIndex = list.Items.Cast<object>().Select(i => Convert.ToString(i)).ToList().IndexOf(shown);
                    _initial = shown;
                }
                else if (track != null)
                {
                    int value;
                    track.Value = int.TryParse(shown, out value) ? Math.Max(track.Minimum, Math.Min(track.Maximum, value)) : track.Minimum;
                    _initial = track.Value;
                }
                else if (picker != null)
                {
                    if (_edited.Value.GetValue() is DateTime) picker.Value = (DateTime)_edited.Value.GetValue();
                    _initial = picker.Value;
                }
                else
                {
                    Control text = _editor is Panel ? _editor.Controls[0] : _editor;
                    text.Text = _editor is Panel ? _edited.Value.DisplayString : shown;
                    _initial = text.Text;
                }
            }
            finally
            {
                _busy = busy;
            }
        }

        private void PlaceEditor()
        {
            if (_editor == null) return;
            int row = RowOf(_edited);
            Rectangle cell = row < 0 ? Rectangle.Empty : _view.GetCellDisplayRectangle(ValueColumn, row, true);
            _editor.Visible = !cell.IsEmpty;
            if (_editor is TextBoxBase) cell = new Rectangle(cell.X + 2, cell.Y + 3, cell.Width - 3, cell.Height - 4);
            _editor.Bounds = cell;
        }

        private void CloseEditor(bool commit)
        {
            if (_editor == null) return;
            if (commit && _editor is TextBoxBase) Commit(_edited, _editor.Text);
            // A change handled by redrawing the grid has closed the editor already.
            if (_editor == null) return;
            Control editor = _editor;
            _editor = null;
            _edited = null;
            // The keyboard stays in the grid: Mono leaves it nowhere when the focused editor goes.
            if (editor.ContainsFocus) _view.Focus();
            _view.Controls.Remove(editor);
            editor.Dispose();
        }

        /// <summary>Validates, stores and announces a value entered in the editor.</summary>
        private void Commit(Property property, object input)
        {
            if (_busy || property != _edited || Equals(input, _initial)) return;
            _busy = true;
            try
            {
                PropertyValue value = property.Value;
                string refused = null;
                object parsed = null;
                try
                {
                    if (value.Validator != null && !value.Validator.Check(input, true)) refused = PropertyValidatorBase.Message ?? "The value is not valid.";
                    else parsed = value.Parse(input);
                }
                catch (Exception e)
                {
                    refused = e.Message;
                }
                if (refused != null)
                {
                    _tip.Show(refused, _editor, 0, _editor.Height, 4000);
                }
                else
                {
                    value.Store(parsed);
                    _initial = input;
                    ShowProperty(property);
                    OnPropertyChanged(new PropertyChangedEventArgs(property.Enumerator));
                }
            }
            finally
            {
                _busy = false;
            }
            if (RowOf(property) >= 0) ShowProperty(property);
        }

        private void ClickButton(Property property)
        {
            PropertyButtonClickedEventArgs args = new PropertyButtonClickedEventArgs(property.Enumerator);
            OnPropertyButtonClicked(args);
            ShowProperty(property);
            if (args.PropertyChanged) OnPropertyChanged(new PropertyChangedEventArgs(property.Enumerator));
        }

        /// <summary>Draws the property's image in the left column and the value's image by its value.</summary>
        private void PaintCell(object sender, DataGridViewCellPaintingEventArgs e)
        {
            if (e.RowIndex < 0 || e.ColumnIndex == NameColumn) return;
            Property property = (Property)_view.Rows[e.RowIndex].Tag;
            Image image = e.ColumnIndex == MarginColumn ? ImageAt(ImageList, property.ImageIndex) : property.ValueImage;
            if (image == null) return;
            e.Paint(e.ClipBounds, DataGridViewPaintParts.Background | DataGridViewPaintParts.Border | DataGridViewPaintParts.SelectionBackground);
            Size size = property.Value != null && !property.Value.ImageSize.IsEmpty ? property.Value.ImageSize : new Size(16, 16);
            size = new Size(Math.Min(size.Width, e.CellBounds.Height - 2), Math.Min(size.Height, e.CellBounds.Height - 2));
            int x = e.ColumnIndex == MarginColumn ? e.CellBounds.X + (e.CellBounds.Width - size.Width) / 2 : e.CellBounds.X + 2;
            e.Graphics.DrawImage(image, new Rectangle(x, e.CellBounds.Y + (e.CellBounds.Height - size.Height) / 2, size.Width, size.Height));
            if (e.ColumnIndex == ValueColumn)
            {
                bool selected = (e.State & DataGridViewElementStates.Selected) != 0;
                Rectangle text = new Rectangle(x + size.Width + 3, e.CellBounds.Y, e.CellBounds.Right - x - size.Width - 3, e.CellBounds.Height);
                TextRenderer.DrawText(e.Graphics, Convert.ToString(e.FormattedValue), e.CellStyle.Font, text,
                    selected ? e.CellStyle.SelectionForeColor : e.CellStyle.ForeColor, TextFormatFlags.VerticalCenter | TextFormatFlags.Left | TextFormatFlags.EndEllipsis);
            }
            e.Handled = true;
        }
    }
}
