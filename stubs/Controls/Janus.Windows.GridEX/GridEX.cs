// Stand-in for Janus GridEX (Janus.Windows.GridEX): the grid control, built on a DataGridView.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;

namespace Janus.Windows.GridEX
{
    /// <summary>
    /// Shows one row per item of the bound list and the columns of RootTable. An edited cell runs
    /// EditingCell, CellValueChanged (while the editor changes), then, if its value changed,
    /// UpdatingCell (may change the value or cancel), writes the value to the item, then formats
    /// the row again and runs CellUpdated.
    /// A row is formatted (FormattingRow) when first painted, on Refresh and on Refetch.
    /// </summary>
    public class GridEX : UserControl
    {
        private const int ButtonWidth = 18;
        private readonly DataGridView _view = new DataGridView();
        private readonly Panel _header = new Panel();
        private readonly List<GridEXRow> _rows = new List<GridEXRow>();
        private GridEXTable _rootTable;
        private IList _list;
        private PropertyDescriptorCollection _properties;
        private ImageList _imageList;
        private InheritableBoolean _tableHeaders;
        private CellSelectionMode _cellSelectionMode;
        private EditMode _editMode;
        private int _loading;
        private bool _onButton;
        private bool _rowEdited;
        private int _rebuilds;
        private Point _hover = new Point(-1, -1);

        public GridEX()
        {
            _view.Dock = DockStyle.Fill;
            _view.AllowUserToAddRows = false;
            _view.AllowUserToDeleteRows = false;
            _view.AllowUserToResizeRows = false;
            _view.RowHeadersVisible = false;
            _view.MultiSelect = true;
            _view.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            _view.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            _view.BackgroundColor = SystemColors.Window;
            _header.Dock = DockStyle.Top;
            _header.Height = 22;
            _header.Visible = false;
            _header.Paint += PaintHeader;
            Controls.Add(_view);
            Controls.Add(_header);
            // Made now: Mono's grid moves its current cell when a combo cell first asks for it.
            BindingContext = new BindingContext();
            SelectedItems = new GridEXSelectedItemCollection(this);
            SelectedFormatStyle = new GridEXFormatStyle { BackColor = SystemColors.Highlight };
            _view.CellBeginEdit += ViewCellBeginEdit;
            _view.CurrentCellDirtyStateChanged += ViewDirtyStateChanged;
            _view.CellValueChanged += ViewCellValueChanged;
            _view.CellEndEdit += ViewCellEndEdit;
            _view.CellValidating += ViewCellValidating;
            _view.RowValidating += ViewRowValidating;
            _view.CurrentCellChanged += ViewCurrentCellChanged;
            _view.SelectionChanged += (s, e) => { if (_loading == 0) OnSelectionChanged(e); };
            _view.ColumnHeaderMouseClick += (s, e) => OnColumnHeaderClick(new ColumnActionEventArgs(ColumnOf(e.ColumnIndex)));
            _view.CellMouseDown += (s, e) => _onButton = OnButton(e.ColumnIndex, e.RowIndex, e.X);
            _view.CellMouseClick += ViewCellMouseClick;
            _view.CellDoubleClick += (s, e) => { if (Row(e.RowIndex) != null) OnRowDoubleClick(new RowActionEventArgs(Row(e.RowIndex))); };
            _view.CellMouseEnter += (s, e) => Hover(new Point(e.ColumnIndex, e.RowIndex));
            _view.CellMouseLeave += (s, e) => Hover(new Point(-1, -1));
            _view.RowPrePaint += ViewRowPrePaint;
            _view.CellFormatting += ViewCellFormatting;
            _view.CellPainting += ViewCellPainting;
            _view.DataError += (s, e) => e.ThrowException = false;
            _view.Leave += (s, e) => { if (UpdateOnLeave) UpdateData(); };
        }

        public GridEXTable RootTable
        {
            get { return _rootTable; }
            set
            {
                if (_rootTable != null) _rootTable.Grid = null;
                _rootTable = value;
                if (value != null) value.Grid = this;
                StructureChanged();
                HeaderChanged();
            }
        }

        /// <summary>True shows a bar with the table's image and caption above the grid.</summary>
        public InheritableBoolean TableHeaders
        {
            get { return _tableHeaders; }
            set { _tableHeaders = value; _header.Visible = value == InheritableBoolean.True; }
        }

        /// <summary>Only while True does Delete remove rows.</summary>
        public InheritableBoolean AllowDelete { get; set; }

        /// <summary>Images of the table header (by index) and of value list items (by key).</summary>
        public ImageList ImageList
        {
            get { return _imageList ?? (_imageList = new ImageList()); }
            set { _imageList = value; HeaderChanged(); }
        }

        public GridEXSelectedItemCollection SelectedItems { get; private set; }

        /// <summary>An empty BackColor leaves selected cells unmarked.</summary>
        public GridEXFormatStyle SelectedFormatStyle { get; private set; }

        /// <summary>UseSelectedFormattingStyle marks the current cell even when selected cells are not.</summary>
        public FocusCellDisplayMode FocusCellDisplayMode { get; set; }

        public CellSelectionMode CellSelectionMode
        {
            get { return _cellSelectionMode; }
            set
            {
                _cellSelectionMode = value;
                _view.SelectionMode = value == CellSelectionMode.SingleCell ? DataGridViewSelectionMode.CellSelect : DataGridViewSelectionMode.FullRowSelect;
            }
        }

        /// <summary>
        /// This stub stores this value but never reads it, and the view keeps MultiSelect on
        /// whatever it holds. In Janus GridEX this property decides whether one row or several can
        /// be selected.
        /// </summary>
        public SelectionMode SelectionMode { get; set; }

        /// <summary>True writes a pending edit when the grid loses the focus.</summary>
        public bool UpdateOnLeave { get; set; }

        public UpdateMode UpdateMode { get; set; }

        /// <summary>SingleClick starts editing as soon as a cell is entered.</summary>
        public EditMode EditMode
        {
            get { return _editMode; }
            set
            {
                _editMode = value;
                _view.EditMode = value == EditMode.SingleClick ? DataGridViewEditMode.EditOnEnter : DataGridViewEditMode.EditOnKeystrokeOrF2;
            }
        }

        public GridEXRow CurrentRow
        {
            get { return _view.CurrentCell == null ? null : Row(_view.CurrentCell.RowIndex); }
        }

        public GridEXColumn CurrentColumn
        {
            get { return _view.CurrentCell == null ? null : ColumnOf(_view.CurrentCell.ColumnIndex); }
        }

        /// <summary>Binds the grid to a list or list source (callers name no member); its rows are read at once.</summary>
        public void SetDataBinding(object dataSource, string dataMember)
        {
            // The dataMember argument is not read in this stub, whereas Janus GridEX uses it to
            // pick which list within the source to show. Here the list is either the source's
            // IListSource list or the source itself as an IList, and any other source leaves the
            // grid with no rows.
            IListSource source = dataSource as IListSource;
            _list = source != null ? source.GetList() : dataSource as IList;
            ITypedList typed = _list as ITypedList;
            Type item = _list == null ? null : _list.GetType().GetInterfaces().Where(i => i.IsGenericType && i.GetGenericTypeDefinition() == typeof(IList<>))
                .Select(i => i.GetGenericArguments()[0]).FirstOrDefault() ?? (_list.Count > 0 ? _list[0].GetType() : null);
            _properties = typed != null ? typed.GetItemProperties(null) : item != null ? TypeDescriptor.GetProperties(item) : null;
            BindColumns();
            Refetch();
        }

        /// <summary>Makes a new RootTable with one column per property of the bound items.</summary>
        public void RetrieveStructure()
        {
            GridEXTable table = new GridEXTable();
            if (_properties != null)
            {
                foreach (PropertyDescriptor property in _properties)
                    table.Columns.Add(new GridEXColumn(property.Name) { Caption = property.DisplayName });
            }
            RootTable = table;
        }

        public void ClearStructure()
        {
            RootTable = null;
        }

        /// <summary>Reads the rows again from the bound list, keeping the current position.</summary>
        public void Refetch()
        {
            int current = _view.CurrentCell == null ? -1 : _view.CurrentCell.RowIndex;
            _rows.Clear();
            if (_list != null)
            {
                for (int i = 0; i < _list.Count; i++)
                    _rows.Add(new GridEXRow(this, i, _list[i]));
            }
            RebuildRows();
            _rows.ForEach(FormatRow);
            if (current >= 0 && _rows.Count > 0) SetCurrentRow(Math.Min(current, _rows.Count - 1));
        }

        /// <summary>Shows the items' values again and formats every row.</summary>
        public override void Refresh()
        {
            _rows.ForEach(FormatRow);
            base.Refresh();
        }

        /// <summary>Writes a pending cell edit to its item.</summary>
        public void UpdateData()
        {
            if (_view.IsCurrentCellDirty) _view.CommitEdit(DataGridViewDataErrorContexts.Commit);
        }

        public GridEXRow[] GetRows()
        {
            return _rows.ToArray();
        }

        /// <summary>Removes the selected rows' items from the bound list, if AllowDelete is True.</summary>
        public void Delete()
        {
            if (AllowDelete != InheritableBoolean.True || _list == null) return;
            foreach (GridEXRow row in SelectedPositions().Select(p => _rows[p]).ToList())
                _list.Remove(row.DataRow);
            Refetch();
        }

        /// <summary>The cell's rectangle in this control.</summary>
        public Rectangle GetCellBounds(int rowPosition, GridEXColumn column)
        {
            Rectangle bounds = _view.GetCellDisplayRectangle(column.View.Index, rowPosition, false);
            bounds.Offset(_view.Location);
            return bounds;
        }

        /// <summary>Enter ends an edit; if the edit's handlers drew the rows again, the view's own move to the next row (of the old rows) is stopped.</summary>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            if (keyData == Keys.Enter && _view.IsCurrentCellInEditMode)
            {
                int rebuilds = _rebuilds;
                _view.EndEdit();
                if (rebuilds != _rebuilds) return true;
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        /// <summary>
        /// Like each On method below, this is empty and raises no event, so only a subclass that
        /// overrides it is told. Janus GridEX raises public events such as FormattingRow,
        /// UpdatingCell and CellUpdated, which other code can handle without deriving.
        /// </summary>
        protected virtual void OnFormattingRow(RowLoadEventArgs e)
        {
        }

        protected virtual void OnEditingCell(EditingCellEventArgs e)
        {
        }

        protected virtual void OnCellValueChanged(ColumnActionEventArgs e)
        {
        }

        protected virtual void OnUpdatingCell(UpdatingCellEventArgs e)
        {
        }

        protected virtual void OnCellUpdated(ColumnActionEventArgs e)
        {
        }

        protected virtual void OnCellEdited(ColumnActionEventArgs e)
        {
        }

        protected virtual void OnUpdatingRecord(CancelEventArgs e)
        {
        }

        protected virtual void OnColumnButtonClick(ColumnActionEventArgs e)
        {
        }

        protected virtual void OnColumnHeaderClick(ColumnActionEventArgs e)
        {
        }

        protected virtual void OnCurrentCellChanging(CurrentCellChangingEventArgs e)
        {
        }

        protected virtual void OnCurrentCellChanged(EventArgs e)
        {
        }

        protected virtual void OnSelectionChanged(EventArgs e)
        {
        }

        protected virtual void OnRowDoubleClick(RowActionEventArgs e)
        {
        }

        internal static object ConvertTo(object value, Type type)
        {
            if (value == null || type.IsInstanceOfType(value)) return value;
            Type target = Nullable.GetUnderlyingType(type) ?? type;
            if (value is string) return TypeDescriptor.GetConverter(target).ConvertFromString((string)value);
            if (target.IsEnum) return Enum.ToObject(target, value);
            return Convert.ChangeType(value, target, CultureInfo.CurrentCulture);
        }

        internal void HeaderChanged()
        {
            _header.Invalidate();
        }

        internal void StructureChanged()
        {
            BindColumns();
            StopEdit();
            _loading++;
            try
            {
                _view.Rows.Clear();
                _view.Columns.Clear();
                if (_rootTable != null)
                {
                    // Columns are laid out in their places (Position), others keeping their order.
                    List<GridEXColumn> order = _rootTable.Columns.ToList();
                    foreach (GridEXColumn column in _rootTable.Columns.Where(c => c.PositionSet >= 0).OrderBy(c => c.PositionSet))
                    {
                        order.Remove(column);
                        order.Insert(Math.Min(column.PositionSet, order.Count), column);
                    }
                    foreach (GridEXColumn column in order)
                        _view.Columns.Add(MakeView(column));
                }
            }
            finally
            {
                _loading--;
            }
            RebuildRows();
        }

        /// <summary>Shows a column again after its place, editing or value list changed.</summary>
        internal void ColumnChanged(GridEXColumn column)
        {
            if (column.View != null && column.View.DataGridView == _view) StructureChanged();
        }

        /// <summary>Puts a cell's value (text, choice or check) into the grid.</summary>
        internal void ShowCell(GridEXCell cell)
        {
            DataGridViewColumn view = cell.Column.View;
            int position = cell.Row.Position;
            if (view == null || view.DataGridView != _view || position >= _view.Rows.Count || _rows[position] != cell.Row) return;
            object shown;
            if (view is DataGridViewCheckBoxColumn) shown = IsTrue(cell.Value);
            else if (view is DataGridViewComboBoxColumn) shown = cell.Column.FindItem(cell.Value);
            else shown = cell.Text;
            _loading++;
            try
            {
                _view.Rows[position].Cells[view.Index].Value = shown;
            }
            finally
            {
                _loading--;
            }
        }

        internal List<int> SelectedPositions()
        {
            return _view.SelectedCells.Cast<DataGridViewCell>().Select(c => c.RowIndex).Distinct().OrderBy(p => p).ToList();
        }

        internal void SelectRow(int position)
        {
            if (position < 0 || position >= _view.Rows.Count) return;
            if (SelectedPositions().Count == 0) SetCurrentRow(position);
            if (_view.SelectionMode == DataGridViewSelectionMode.FullRowSelect) _view.Rows[position].Selected = true;
            else if (_view.CurrentCell != null) _view.Rows[position].Cells[_view.CurrentCell.ColumnIndex].Selected = true;
        }

        internal void ClearSelection()
        {
            _view.ClearSelection();
        }

        private void SetCurrentRow(int position)
        {
            DataGridViewColumn column = _view.CurrentCell != null && _view.Columns[_view.CurrentCell.ColumnIndex].Visible
                ? _view.Columns[_view.CurrentCell.ColumnIndex] : _view.Columns.GetFirstColumn(DataGridViewElementStates.Visible);
            if (column != null) _view.CurrentCell = _view.Rows[position].Cells[column.Index];
        }

        private void BindColumns()
        {
            if (_rootTable == null) return;
            foreach (GridEXColumn column in _rootTable.Columns)
                column.Property = _properties == null ? null : _properties.Find(column.Key, false);
        }

        /// <summary>Drops a pending edit (Mono's grid may begin one as rows are added) before the rows are shown again, so its editor writes nothing.</summary>
        private void StopEdit()
        {
            if (!_view.IsCurrentCellInEditMode) return;
            _loading++;
            try
            {
                _view.CancelEdit();
                _view.EndEdit();
            }
            finally
            {
                _loading--;
            }
        }

        private void RebuildRows()
        {
            _rebuilds++;
            StopEdit();
            _loading++;
            try
            {
                _view.Rows.Clear();
                if (_view.Columns.Count > 0 && _rows.Count > 0) _view.Rows.Add(_rows.Count);
                StopEdit();
                foreach (GridEXRow row in _rows)
                {
                    row.Unformatted = true;
                    ShowRow(row);
                }
            }
            finally
            {
                _loading--;
            }
        }

        private void ShowRow(GridEXRow row)
        {
            if (_rootTable == null) return;
            foreach (GridEXColumn column in _rootTable.Columns)
                ShowCell(row.Cell(column));
        }

        private void FormatRow(GridEXRow row)
        {
            row.Unformatted = false;
            if (_rootTable == null) return;
            foreach (GridEXColumn column in _rootTable.Columns)
                row.Cell(column).ResetText();
            OnFormattingRow(new RowLoadEventArgs(row));
            ShowRow(row);
            if (row.Position < _view.Rows.Count) _view.InvalidateRow(row.Position);
        }

        private DataGridViewColumn MakeView(GridEXColumn column)
        {
            DataGridViewColumn view;
            if (column.EditType == EditType.CheckBox)
            {
                view = new DataGridViewCheckBoxColumn();
            }
            else if (column.HasValueList && (column.EditType == EditType.ComboBox || column.EditType == EditType.DropDownList))
            {
                DataGridViewComboBoxColumn list = new DataGridViewComboBoxColumn();
                list.DisplayStyle = DataGridViewComboBoxDisplayStyle.Nothing;
                foreach (GridEXValueListItem item in column.ValueList)
                    list.Items.Add(item);
                view = list;
            }
            else
            {
                view = new DataGridViewTextBoxColumn { MaxInputLength = column.MaxLength > 0 ? column.MaxLength : 32767 };
            }
            view.Tag = column;
            view.Name = column.Key;
            view.HeaderText = column.Caption;
            view.Visible = column.Visible;
            view.FillWeight = Math.Max(1, column.Width);
            view.ReadOnly = column.EditType == EditType.NoEdit;
            view.SortMode = column.SortMode();
            view.HeaderCell.SortGlyphDirection = column.Glyph();
            view.DefaultCellStyle.Alignment = column.Alignment();
            column.View = view;
            return view;
        }

        private GridEXRow Row(int index)
        {
            return index >= 0 && index < _rows.Count ? _rows[index] : null;
        }

        private GridEXColumn ColumnOf(int index)
        {
            return index >= 0 && index < _view.Columns.Count ? _view.Columns[index].Tag as GridEXColumn : null;
        }

        private static bool IsTrue(object value)
        {
            try
            {
                return value != null && Convert.ToBoolean(value, CultureInfo.InvariantCulture);
            }
            catch (FormatException)
            {
                return false;
            }
        }

        /// <summary>Turns what the grid holds for an edited cell into the column's value.</summary>
        private static bool TryParse(GridEXColumn column, object shown, out object value)
        {
            value = null;
            GridEXValueListItem item = shown as GridEXValueListItem;
            if (item == null && column.View is DataGridViewComboBoxColumn)
                item = column.ValueList.FirstOrDefault(i => i.Text == Convert.ToString(shown));
            if (item != null || column.View is DataGridViewComboBoxColumn)
            {
                value = item == null ? null : item.Value;
                return item != null;
            }
            if (shown is bool)
            {
                value = shown;
                return true;
            }
            string text = Convert.ToString(shown);
            if (!string.IsNullOrEmpty(column.InputMask))
            {
                MaskedTextProvider mask = new MaskedTextProvider(column.InputMask);
                if (column.MaskPrompt != '\0') mask.PromptChar = column.MaskPrompt;
                if (!mask.Set(text)) return false;
                text = mask.ToString(false, true);
            }
            if (column.Property == null)
            {
                value = text;
                return true;
            }
            try
            {
                value = ConvertTo(text, column.Property.PropertyType);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        private void ViewCellBeginEdit(object sender, DataGridViewCellCancelEventArgs e)
        {
            GridEXColumn column = ColumnOf(e.ColumnIndex);
            GridEXRow row = Row(e.RowIndex);
            if (column == null || row == null || _onButton)
            {
                e.Cancel = true;
                return;
            }
            GridEXCell cell = row.Cell(column);
            EditingCellEventArgs args = new EditingCellEventArgs(column, cell.Value);
            OnEditingCell(args);
            e.Cancel = args.Cancel;
            if (!args.Cancel && !Equals(args.Value, cell.Value))
            {
                _loading++;
                try
                {
                    DataGridViewColumn view = column.View;
                    _view.Rows[e.RowIndex].Cells[e.ColumnIndex].Value = view is DataGridViewCheckBoxColumn ? IsTrue(args.Value)
                        : view is DataGridViewComboBoxColumn ? (object)column.FindItem(args.Value) : Convert.ToString(args.Value);
                }
                finally
                {
                    _loading--;
                }
            }
        }

        private void ViewDirtyStateChanged(object sender, EventArgs e)
        {
            if (_view.IsCurrentCellDirty && CurrentColumn != null) OnCellValueChanged(new ColumnActionEventArgs(CurrentColumn));
        }

        private void ViewCellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            GridEXColumn column = ColumnOf(e.ColumnIndex);
            GridEXRow row = Row(e.RowIndex);
            if (_loading > 0 || column == null || row == null) return;
            GridEXCell cell = row.Cell(column);
            object value;
            if (!TryParse(column, _view.Rows[e.RowIndex].Cells[e.ColumnIndex].Value, out value) || Equals(value, cell.Value))
            {
                ShowCell(cell);
                return;
            }
            UpdatingCellEventArgs args = new UpdatingCellEventArgs(column, value, cell.Value);
            OnUpdatingCell(args);
            try
            {
                if (!args.Cancel) cell.Value = args.Value;
            }
            catch (Exception)
            {
                args.Cancel = true;
            }
            if (args.Cancel)
            {
                ShowCell(cell);
                return;
            }
            _rowEdited = true;
            FormatRow(row);
            OnCellUpdated(new ColumnActionEventArgs(column));
        }

        private void ViewCellEndEdit(object sender, DataGridViewCellEventArgs e)
        {
            GridEXRow row = Row(e.RowIndex);
            if (row == null || ColumnOf(e.ColumnIndex) == null) return;
            ShowRow(row);
            OnCellEdited(new ColumnActionEventArgs(ColumnOf(e.ColumnIndex)));
        }

        private void ViewCellValidating(object sender, DataGridViewCellValidatingEventArgs e)
        {
            if (_loading > 0) return;
            CurrentCellChangingEventArgs args = new CurrentCellChangingEventArgs();
            OnCurrentCellChanging(args);
            e.Cancel = args.Cancel;
        }

        private void ViewRowValidating(object sender, DataGridViewCellCancelEventArgs e)
        {
            if (!_rowEdited || _loading > 0) return;
            _rowEdited = false;
            CancelEventArgs args = new CancelEventArgs();
            OnUpdatingRecord(args);
            e.Cancel = args.Cancel;
        }

        private void ViewCurrentCellChanged(object sender, EventArgs e)
        {
            _view.Invalidate();
            OnCurrentCellChanged(e);
        }

        private void ViewCellMouseClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            bool click = _onButton && OnButton(e.ColumnIndex, e.RowIndex, e.X);
            _onButton = false;
            if (click) OnColumnButtonClick(new ColumnActionEventArgs(ColumnOf(e.ColumnIndex)));
        }

        private void Hover(Point cell)
        {
            if (_hover.Y >= 0 && _hover.Y < _view.Rows.Count) _view.InvalidateRow(_hover.Y);
            _hover = cell;
            if (_hover.Y >= 0 && _hover.Y < _view.Rows.Count) _view.InvalidateRow(_hover.Y);
        }

        private bool ButtonShown(GridEXColumn column, int row, int index)
        {
            if (column.ButtonStyle != ButtonStyle.Ellipsis && column.EditType != EditType.TextBoxButton) return false;
            DataGridViewCell current = _view.CurrentCell;
            switch (column.ButtonDisplayMode)
            {
                case CellButtonDisplayMode.CurrentCell:
                    return current != null && current.RowIndex == row && current.ColumnIndex == index;
                case CellButtonDisplayMode.CurrentRow:
                    return current != null && current.RowIndex == row;
                case CellButtonDisplayMode.OnMouseOver:
                    return _hover == new Point(index, row);
                default:
                    return true;
            }
        }

        private bool OnButton(int index, int row, int x)
        {
            GridEXColumn column = ColumnOf(index);
            return column != null && Row(row) != null && ButtonShown(column, row, index) && x >= _view.Columns[index].Width - ButtonWidth - 1;
        }

        private void ViewRowPrePaint(object sender, DataGridViewRowPrePaintEventArgs e)
        {
            GridEXRow row = Row(e.RowIndex);
            if (row != null && row.Unformatted) FormatRow(row);
        }

        private void ViewCellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            GridEXColumn column = ColumnOf(e.ColumnIndex);
            GridEXRow row = Row(e.RowIndex);
            if (column == null || row == null) return;
            GridEXFormatStyle style = row.Cell(column).FormatStyle;
            if (style != null && !style.BackColor.IsEmpty) e.CellStyle.BackColor = style.BackColor;
            DataGridViewCell current = _view.CurrentCell;
            bool focus = FocusCellDisplayMode == FocusCellDisplayMode.UseSelectedFormattingStyle && current != null
                && current.RowIndex == e.RowIndex && current.ColumnIndex == e.ColumnIndex;
            if (!SelectedFormatStyle.BackColor.IsEmpty)
            {
                e.CellStyle.SelectionBackColor = SelectedFormatStyle.BackColor;
            }
            else if (!focus)
            {
                e.CellStyle.SelectionBackColor = e.CellStyle.BackColor;
                e.CellStyle.SelectionForeColor = e.CellStyle.ForeColor;
            }
        }

        /// <summary>Paints cells that show an image or a button; others paint as usual.</summary>
        private void ViewCellPainting(object sender, DataGridViewCellPaintingEventArgs e)
        {
            GridEXColumn column = ColumnOf(e.ColumnIndex);
            GridEXRow row = Row(e.RowIndex);
            if (column == null || row == null || column.View is DataGridViewCheckBoxColumn) return;
            GridEXCell cell = row.Cell(column);
            Image image = cell.Image;
            GridEXValueListItem item = column.HasValueList ? column.FindItem(cell.Value) : null;
            if (image == null && item != null && item.ImageKey != null && _imageList != null) image = _imageList.Images[item.ImageKey];
            bool button = ButtonShown(column, e.RowIndex, e.ColumnIndex);
            if (image == null && !button) return;
            e.Paint(e.ClipBounds, DataGridViewPaintParts.Background | DataGridViewPaintParts.Border | DataGridViewPaintParts.SelectionBackground);
            Rectangle bounds = new Rectangle(e.CellBounds.X + 2, e.CellBounds.Y, e.CellBounds.Width - 4, e.CellBounds.Height - 1);
            if (button)
            {
                Rectangle box = new Rectangle(e.CellBounds.Right - ButtonWidth - 1, e.CellBounds.Y + 1, ButtonWidth, e.CellBounds.Height - 3);
                if (column.ButtonDisplayMode != CellButtonDisplayMode.UseTextFormat) ControlPaint.DrawButton(e.Graphics, box, ButtonState.Normal);
                TextRenderer.DrawText(e.Graphics, "...", e.CellStyle.Font, box, SystemColors.ControlText);
                bounds.Width -= ButtonWidth;
            }
            string text = Convert.ToString(e.FormattedValue);
            if (image != null)
            {
                int size = Math.Min(16, bounds.Height - 2);
                bool center = text.Length == 0 && cell.FormatStyle != null && cell.FormatStyle.ImageHorizontalAlignment == ImageHorizontalAlignment.Center;
                int x = center ? bounds.X + (bounds.Width - size) / 2 : bounds.X;
                e.Graphics.DrawImage(image, new Rectangle(x, bounds.Y + (bounds.Height - size) / 2, size, size));
                bounds.Width -= x + size + 2 - bounds.X;
                bounds.X = x + size + 2;
            }
            bool selected = (e.State & DataGridViewElementStates.Selected) != 0;
            TextFormatFlags flags = TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis | TextFormatFlags.NoPrefix
                | (column.TextAlignment == TextAlignment.Center ? TextFormatFlags.HorizontalCenter
                : column.TextAlignment == TextAlignment.Far ? TextFormatFlags.Right : TextFormatFlags.Left);
            TextRenderer.DrawText(e.Graphics, text, e.CellStyle.Font, bounds, selected ? e.CellStyle.SelectionForeColor : e.CellStyle.ForeColor, flags);
            e.Handled = true;
        }

        private void PaintHeader(object sender, PaintEventArgs e)
        {
            if (_rootTable == null) return;
            int x = 4;
            if (_imageList != null && _rootTable.ImageIndex >= 0 && _rootTable.ImageIndex < _imageList.Images.Count)
            {
                e.Graphics.DrawImage(_imageList.Images[_rootTable.ImageIndex], new Rectangle(x, (_header.Height - 16) / 2, 16, 16));
                x += 20;
            }
            using (Font bold = new Font(Font, FontStyle.Bold))
            {
                TextRenderer.DrawText(e.Graphics, _rootTable.Caption, bold, new Rectangle(x, 0, _header.Width - x, _header.Height),
                    SystemColors.ControlText, TextFormatFlags.VerticalCenter | TextFormatFlags.Left);
            }
        }
    }
}
