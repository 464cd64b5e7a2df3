// Stand-in for Janus GridEX (Janus.Windows.GridEX): rows, cells, the selection and the event args.
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;

namespace Janus.Windows.GridEX
{
    /// <summary>A row: one item of the bound list.</summary>
    public class GridEXRow
    {
        private readonly Dictionary<GridEXColumn, GridEXCell> _cells = new Dictionary<GridEXColumn, GridEXCell>();

        internal GridEXRow(GridEX grid, int position, object dataRow)
        {
            Grid = grid;
            Position = position;
            DataRow = dataRow;
            Cells = new GridEXCellCollection(this);
        }

        internal GridEX Grid { get; private set; }

        /// <summary>Set while the row's formatting is out of date.</summary>
        internal bool Unformatted { get; set; }

        public int Position { get; private set; }

        /// <summary>The list item the row shows.</summary>
        public object DataRow { get; private set; }

        public GridEXCellCollection Cells { get; private set; }

        internal GridEXCell Cell(GridEXColumn column)
        {
            if (column == null) return null;
            GridEXCell cell;
            if (!_cells.TryGetValue(column, out cell)) _cells[column] = cell = new GridEXCell(this, column);
            return cell;
        }
    }

    public class GridEXCellCollection
    {
        private readonly GridEXRow _row;

        internal GridEXCellCollection(GridEXRow row)
        {
            _row = row;
        }

        /// <summary>The cell of the column with this key, or null.</summary>
        public GridEXCell this[string key]
        {
            get { return _row.Grid.RootTable == null ? null : _row.Cell(_row.Grid.RootTable.Columns[key]); }
        }

        public GridEXCell this[GridEXColumn column]
        {
            get { return _row.Cell(column); }
        }

        public GridEXCell this[int index]
        {
            get { return _row.Cell(_row.Grid.RootTable.Columns[index]); }
        }
    }

    /// <summary>A cell: the value of its row's item for its column, and how it is shown.</summary>
    public class GridEXCell
    {
        private object _value;
        private string _text;
        private Image _image;

        internal GridEXCell(GridEXRow row, GridEXColumn column)
        {
            Row = row;
            Column = column;
        }

        public GridEXRow Row { get; private set; }

        public GridEXColumn Column { get; private set; }

        public object Value
        {
            get { return Column.Property != null ? Column.Property.GetValue(Row.DataRow) : _value; }
            set
            {
                if (Column.Property != null) Column.Property.SetValue(Row.DataRow, GridEX.ConvertTo(value, Column.Property.PropertyType));
                else _value = value;
                _text = null;
                Row.Grid.ShowCell(this);
            }
        }

        /// <summary>The text shown: the one set, else the value (through the value list).</summary>
        public string Text
        {
            get
            {
                if (_text != null) return _text;
                object value = Value;
                GridEXValueListItem item = Column.HasValueList ? Column.FindItem(value) : null;
                return item != null ? item.Text : System.Convert.ToString(value);
            }
            set { _text = value; Row.Grid.ShowCell(this); }
        }

        public Image Image
        {
            get { return _image; }
            set { _image = value; Row.Grid.ShowCell(this); }
        }

        public GridEXFormatStyle FormatStyle { get; set; }

        internal void ResetText()
        {
            _text = null;
        }
    }

    /// <summary>The selected rows, by position.</summary>
    public class GridEXSelectedItemCollection : IEnumerable<GridEXSelectedItem>
    {
        private readonly GridEX _grid;

        internal GridEXSelectedItemCollection(GridEX grid)
        {
            _grid = grid;
        }

        private List<GridEXSelectedItem> Items
        {
            get { return _grid.SelectedPositions().Select(p => new GridEXSelectedItem(_grid, p)).ToList(); }
        }

        public int Count
        {
            get { return _grid.SelectedPositions().Count; }
        }

        public GridEXSelectedItem this[int index]
        {
            get { return Items[index]; }
        }

        /// <summary>Selects the row at this position; the first selected row becomes current.</summary>
        public void Add(int position)
        {
            _grid.SelectRow(position);
        }

        public void Clear()
        {
            _grid.ClearSelection();
        }

        public IEnumerator<GridEXSelectedItem> GetEnumerator()
        {
            return Items.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    public class GridEXSelectedItem
    {
        private readonly GridEX _grid;

        internal GridEXSelectedItem(GridEX grid, int position)
        {
            _grid = grid;
            Position = position;
        }

        public int Position { get; private set; }

        public GridEXRow GetRow()
        {
            return _grid.GetRows()[Position];
        }
    }

    public class RowLoadEventArgs : System.EventArgs
    {
        public RowLoadEventArgs(GridEXRow row)
        {
            Row = row;
        }

        public GridEXRow Row { get; private set; }
    }

    public class RowActionEventArgs : System.EventArgs
    {
        public RowActionEventArgs(GridEXRow row)
        {
            Row = row;
        }

        public GridEXRow Row { get; private set; }
    }

    public class ColumnActionEventArgs : System.EventArgs
    {
        public ColumnActionEventArgs(GridEXColumn column)
        {
            Column = column;
        }

        public GridEXColumn Column { get; private set; }
    }

    /// <summary>Raised before a cell is edited; Value is what the editor starts with.</summary>
    public class EditingCellEventArgs : CancelEventArgs
    {
        public EditingCellEventArgs(GridEXColumn column, object value)
        {
            Column = column;
            Value = value;
        }

        public GridEXColumn Column { get; private set; }

        public object Value { get; set; }
    }

    /// <summary>Raised before an edited value is written; Value may be changed or Cancel set.</summary>
    public class UpdatingCellEventArgs : CancelEventArgs
    {
        public UpdatingCellEventArgs(GridEXColumn column, object value, object initialValue)
        {
            Column = column;
            Value = value;
            InitialValue = initialValue;
        }

        public GridEXColumn Column { get; private set; }

        public object Value { get; set; }

        public object InitialValue { get; private set; }
    }

    public class CurrentCellChangingEventArgs : CancelEventArgs
    {
    }
}
