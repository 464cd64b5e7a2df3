// Stand-in for Janus GridEX (Janus.Windows.GridEX): the table, its columns and value lists.
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Janus.Windows.GridEX
{
    /// <summary>The grid's table: a caption with an image and the columns.</summary>
    public class GridEXTable
    {
        private string _caption = string.Empty;
        private int _imageIndex = -1;

        public GridEXTable()
        {
            Columns = new GridEXColumnCollection(this);
        }

        internal GridEX Grid { get; set; }

        public GridEXColumnCollection Columns { get; private set; }

        public string Caption
        {
            get { return _caption; }
            set { _caption = value; if (Grid != null) Grid.HeaderChanged(); }
        }

        public int ImageIndex
        {
            get { return _imageIndex; }
            set { _imageIndex = value; if (Grid != null) Grid.HeaderChanged(); }
        }
    }

    public class GridEXColumnCollection : IEnumerable<GridEXColumn>
    {
        private readonly List<GridEXColumn> _items = new List<GridEXColumn>();
        private readonly GridEXTable _table;

        internal GridEXColumnCollection(GridEXTable table)
        {
            _table = table;
        }

        /// <summary>The column with this key, or null.</summary>
        public GridEXColumn this[string key]
        {
            get { return _items.Find(c => c.Key == key); }
        }

        public GridEXColumn this[int index]
        {
            get { return _items[index]; }
        }

        public int Count
        {
            get { return _items.Count; }
        }

        internal int IndexOf(GridEXColumn column)
        {
            return _items.IndexOf(column);
        }

        public void Add(GridEXColumn column)
        {
            AddRange(new[] { column });
        }

        public void AddRange(GridEXColumn[] columns)
        {
            foreach (GridEXColumn column in columns)
            {
                column.Table = _table;
                _items.Add(column);
            }
            if (_table.Grid != null) _table.Grid.StructureChanged();
        }

        public void Clear()
        {
            _items.Clear();
            if (_table.Grid != null) _table.Grid.StructureChanged();
        }

        public IEnumerator<GridEXColumn> GetEnumerator()
        {
            return _items.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    /// <summary>
    /// A column. Its cells read and write the property of the row items named by its key; a key
    /// that names no property makes an unbound column whose cells keep their own values.
    /// </summary>
    public class GridEXColumn
    {
        private string _caption;
        private bool _visible = true;
        private int _width = 100;
        private int _position = -1;
        private EditType _editType;
        private int _maxLength;
        private bool _hasValueList;
        private GridEXValueListItemCollection _valueList;
        private TextAlignment _textAlignment;
        private SortIndicator _sortIndicator;
        private bool _allowSort = true;

        public GridEXColumn(string key)
        {
            Key = key;
            _caption = key;
        }

        public string Key { get; private set; }

        internal GridEXTable Table { get; set; }

        /// <summary>The item property the column shows, null when unbound.</summary>
        internal PropertyDescriptor Property { get; set; }

        /// <summary>The grid column that shows this column.</summary>
        internal DataGridViewColumn View { get; set; }

        private GridEX Grid
        {
            get { return Table == null ? null : Table.Grid; }
        }

        public int Index
        {
            get { return Table == null ? -1 : Table.Columns.IndexOf(this); }
        }

        public string Caption
        {
            get { return _caption; }
            set { _caption = value; if (View != null) View.HeaderText = value; }
        }

        public bool Visible
        {
            get { return _visible; }
            set { _visible = value; if (View != null) View.Visible = value; }
        }

        /// <summary>The column's share of the grid's width.</summary>
        public int Width
        {
            get { return _width; }
            set { _width = value; if (View != null) View.FillWeight = System.Math.Max(1, value); }
        }

        /// <summary>The column's place from the left.</summary>
        public int Position
        {
            get { return View != null ? View.Index : _position; }
            set { _position = value; ViewChanged(); }
        }

        /// <summary>The place set through Position, -1 if none.</summary>
        internal int PositionSet
        {
            get { return _position; }
        }

        public EditType EditType
        {
            get { return _editType; }
            set { _editType = value; ViewChanged(); }
        }

        public int MaxLength
        {
            get { return _maxLength; }
            set { _maxLength = value; ViewChanged(); }
        }

        /// <summary>Mask an edited text must fit ('9' a digit or blank, ...).</summary>
        public string InputMask { get; set; }

        public char MaskPrompt { get; set; }

        public bool HasValueList
        {
            get { return _hasValueList; }
            set { _hasValueList = value; ViewChanged(); }
        }

        /// <summary>The values the cells may take, each shown by its text.</summary>
        public GridEXValueListItemCollection ValueList
        {
            get { return _valueList ?? (_valueList = new GridEXValueListItemCollection(this)); }
        }

        public ButtonStyle ButtonStyle { get; set; }

        public CellButtonDisplayMode ButtonDisplayMode { get; set; }

        public TextAlignment TextAlignment
        {
            get { return _textAlignment; }
            set { _textAlignment = value; if (View != null) View.DefaultCellStyle.Alignment = Alignment(); }
        }

        /// <summary>The sort arrow shown in the column's header.</summary>
        public SortIndicator SortIndicator
        {
            get { return _sortIndicator; }
            set { _sortIndicator = value; if (View != null) View.HeaderCell.SortGlyphDirection = Glyph(); }
        }

        /// <summary>Whether the header shows the sort arrow; the header click handlers sort.</summary>
        public bool AllowSort
        {
            get { return _allowSort; }
            set { _allowSort = value; if (View != null) View.SortMode = SortMode(); }
        }

        internal DataGridViewColumnSortMode SortMode()
        {
            return _allowSort ? DataGridViewColumnSortMode.Programmatic : DataGridViewColumnSortMode.NotSortable;
        }

        internal void ViewChanged()
        {
            if (Grid != null) Grid.ColumnChanged(this);
        }

        internal DataGridViewContentAlignment Alignment()
        {
            return _textAlignment == TextAlignment.Center ? DataGridViewContentAlignment.MiddleCenter
                : _textAlignment == TextAlignment.Far ? DataGridViewContentAlignment.MiddleRight
                : DataGridViewContentAlignment.MiddleLeft;
        }

        internal SortOrder Glyph()
        {
            return _sortIndicator == SortIndicator.Ascending ? SortOrder.Ascending
                : _sortIndicator == SortIndicator.Descending ? SortOrder.Descending : SortOrder.None;
        }

        /// <summary>The value list item holding this value, or null.</summary>
        internal GridEXValueListItem FindItem(object value)
        {
            if (_valueList == null) return null;
            foreach (GridEXValueListItem item in _valueList)
                if (Equals(item.Value, value)) return item;
            return null;
        }
    }

    public class GridEXValueListItem
    {
        public GridEXValueListItem(object value, string text)
            : this(value, text, null)
        {
        }

        public GridEXValueListItem(object value, string text, string imageKey)
        {
            Value = value;
            Text = text;
            ImageKey = imageKey;
        }

        public object Value { get; private set; }

        public string Text { get; private set; }

        /// <summary>Key of the item's image in the grid's ImageList.</summary>
        public string ImageKey { get; private set; }

        public override string ToString()
        {
            return Text;
        }
    }

    public class GridEXValueListItemCollection : IEnumerable<GridEXValueListItem>
    {
        private readonly List<GridEXValueListItem> _items = new List<GridEXValueListItem>();
        private readonly GridEXColumn _column;

        internal GridEXValueListItemCollection(GridEXColumn column)
        {
            _column = column;
        }

        public void Add(GridEXValueListItem item)
        {
            _items.Add(item);
            _column.ViewChanged();
        }

        public void Add(object value, string text, string imageKey)
        {
            Add(new GridEXValueListItem(value, text, imageKey));
        }

        public IEnumerator<GridEXValueListItem> GetEnumerator()
        {
            return _items.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    /// <summary>How a cell, or the selection, looks.</summary>
    public class GridEXFormatStyle
    {
        public Color BackColor { get; set; }

        public ImageHorizontalAlignment ImageHorizontalAlignment { get; set; }
    }
}
