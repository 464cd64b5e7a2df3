/*
 * Rebuilds the grid for one DynamicNode on each Draw. It makes columns from the column models and
 * a DataTable of string values plus one object column carrying each GridEntity, then binds the
 * table and restores the previous selection. While _drawing is set, selection and current-cell
 * notifications from the grid are swallowed, and Draw raises a single selection change when done.
 * Refresh only rewrites values into the table built by the last Draw. Column widths are worked out
 * once per model by CalculateColumnWidth and pushed to the grid by SetColumnsWidth.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using CalraVia.GalviVex.Gui.DynamicGrid.GridEx;
using CalraVia.GalviVex.Model;
using Janus.Windows.GridEX;

namespace CalraVia.GalviVex.Gui.DynamicGrid.Managers
{
    /// <summary>
    /// Draws a grid node in a PMGrid: one column per column model (keyed by its column tag), one
    /// row per GridEntity of the node (of the selected page when the node has pages), and the
    /// hidden column holding each row's GridEntity. It passes the grid's edits, clicks and
    /// selection on as the node's terms.
    /// </summary>
    internal class PMGridManager
    {
        internal event ArrowEnabledChangedEventHandler ArrowEnabledChanged;
        /// <summary>
        /// Raised by the grid's property button, which MakeColumn gives to plugin columns; the row
        /// passed is the grid's current row.
        /// </summary>
        internal event CellActionEventHandler PluginCallRequired;
        internal event CellUpdatedEventHandler CellUpdated;
        internal event CellDoubleClickActionEventHandler CellDoubleClicked;
        internal event EventHandler CommentPanelChanged;
        internal event EventHandler GridSizeChanged;
        internal event EventHandler ColumnResized;
        /// <summary>
        /// With several handlers the last one's result counts; with none, Grid_CellUpdating accepts
        /// every value.
        /// </summary>
        internal event UpdatingTheCellEventHandler CellUpdating;
        internal event SelectedRowsChangedEventHandler SelectedRowsChanged;
        internal event CellActionEventHandler CurrentCellChanged;
        internal event LogExceptionRequiredEventHandler LogExceptionRequired;
        internal event LogRequiredEventHandler LogRequired;

        private readonly PGImagesContainer _images;
        /// <summary>
        /// Null until the first Draw and replaced by each Draw; Refresh writes into it.
        /// </summary>
        private DataTable _table;
        /// <summary>
        /// True only inside Draw's rebuild, so grid events caused by clearing and rebinding reach
        /// no listener.
        /// </summary>
        private bool _drawing;

        internal PMGridManager(PGImagesContainer images)
        {
            _images = images;
            Grid = new PMGrid();
            Grid.CurrentCellHasChanged += Grid_CurrentCellHasChanged;
            // Selection changes during Draw are dropped; Draw raises one itself once the rows are
            // back.
            Grid.SelectionHasChanged += delegate { if (!_drawing) RaiseSelectionChanged(); };
            Grid.CellHasUpdated += delegate(string key, GridEntity row, string value) { if (CellUpdated != null) CellUpdated(key, row, value); };
            Grid.PropertyButtonClicked += delegate(GridEXColumn column) { if (PluginCallRequired != null) PluginCallRequired(Grid.CurrentRow, column); };
            Grid.FormattingRowEvent += delegate(RowLoadEventArgs e) { FormatRow(e.Row); };
            Grid.CellEditing += Grid_CellEditing;
            Grid.CellUpdating += Grid_CellUpdating;
            Grid.CellDoubleClicked += Grid_CellDoubleClicked;
            Grid.SizeChanged += delegate(object sender, EventArgs e) { if (GridSizeChanged != null) GridSizeChanged(sender, e); };
        }

        internal PMGrid Grid { get; private set; }

        internal void Draw(DynamicNode node)
        {
            // Copied before the grid is cleared, so the same GridEntity objects can be selected
            // again after the rebuild.
            List<GridEntity> selected = new List<GridEntity>(node.GetGridStatus.SelectedItems);
            _drawing = true;
            try
            {
                Grid.ClearGrid();
                _table = new DataTable();
                foreach (GridCellEntityModel model in node.EntityModel.ColumnList)
                {
                    Grid.AddColumn(MakeColumn(model));
                    _table.Columns.Add(model.ColumnTag, typeof(string));
                }
                // Added after the model columns, hidden and not editable; its table column is
                // typed object so it holds the GridEntity itself.
                Grid.AddColumn(new GridEXColumn(DynamicGridUtility.DynamicEntityColumn) { Visible = false, EditType = EditType.NoEdit });
                _table.Columns.Add(DynamicGridUtility.DynamicEntityColumn, typeof(object));
                PMTabPage page = node.GetSelectedPage();
                // Without pages every entity is shown; with pages only the selected page's
                // entities are shown, sorted, and none when no page is selected.
                List<GridEntity> rows = !node.ManageTabPages() ? node.GetGridEntities(true)
                    : page == null ? new List<GridEntity>() : node.GetAllEntitiesInPageSorted(page.Id);
                foreach (GridEntity row in rows)
                {
                    DataRow dataRow = _table.NewRow();
                    // Each cell lands in the column named by its tag, which must be one of the
                    // model's tags, since the DataRow indexer throws on an unknown name.
                    row.Entities.ForEach(cell => dataRow[cell.ColumnTag] = cell.Value);
                    dataRow[DynamicGridUtility.DynamicEntityColumn] = row;
                    _table.Rows.Add(dataRow);
                }
                Grid.SetDataBinding(_table, string.Empty);
                Grid.SelectedItems.Clear();
                // Rows are reselected by position when their hidden GridEntity was in the copied
                // selection, compared with List.Contains.
                foreach (GridEXRow row in Grid.GetRows().Where(r => selected.Contains(r.Cells[DynamicGridUtility.DynamicEntityColumn].Value as GridEntity)))
                {
                    Grid.SelectedItems.Add(row.Position);
                }
            }
            finally
            {
                _drawing = false;
            }
            if (LogRequired != null) LogRequired(this, string.Format("[PMGridManager][Draw] node {0}: {1} rows", node.Nid, Grid.GetRows().Length));
            // Raised after _drawing is cleared, so listeners get one selection and arrow update
            // for the new rows.
            RaiseSelectionChanged();
        }

        /// <summary>
        /// Shares the grid's width among the visible columns, once per model: fixed columns take
        /// their pixels, percentage columns their share, auto columns the rest in equal parts.
        /// </summary>
        internal void CalculateColumnWidth(GridEntityModel model)
        {
            // The flag makes this run once per model; later resizes of the grid keep the widths
            // computed first.
            if (model.AreColumnWidthInited)
            {
                return;
            }
            List<GridCellEntityModel> columns = model.ColumnList.Where(c => c.Visible).ToList();
            int total = Grid.ClientSize.Width;
            int used = 0;
            foreach (GridCellEntityModel column in columns.Where(c => c.WidthType != ColumnWidthType.Auto))
            {
                // Fixed columns take DefaultColumnWidth pixels, and percentage columns take a
                // share of the client width: 25 percent of 800 pixels gives 200.
                column.ColumnWidth = column.WidthType == ColumnWidthType.Fixed ? column.DefaultColumnWidth : total * column.DefaultColumnWidth / 100;
                used += column.ColumnWidth;
            }
            List<GridCellEntityModel> auto = columns.Where(c => c.WidthType == ColumnWidthType.Auto).ToList();
            // Auto columns split what is left equally, never below 40: 800 less 300 used, over two
            // columns, gives 250 each. With no auto column the lambda never runs, so nothing is
            // divided by zero.
            auto.ForEach(c => c.ColumnWidth = Math.Max(40, (total - used) / auto.Count));
            model.AreColumnWidthInited = true;
        }

        internal void SetColumnsWidth(DynamicNode node)
        {
            foreach (GridCellEntityModel model in node.EntityModel.ColumnList)
            {
                GridEXColumn column = Grid.GetColumn(model.ColumnTag);
                // Columns missing from the grid are skipped, and a width of zero or less leaves
                // the grid's own width.
                if (column != null && model.ColumnWidth > 0)
                {
                    column.Width = model.ColumnWidth;
                }
            }
        }

        internal int GetColumnWidth(string columnTag)
        {
            GridEXColumn column = Grid.GetColumn(columnTag);
            return column == null ? 0 : column.Width;
        }

        internal void SetEnabled(bool enabled)
        {
            Grid.Enabled = enabled;
        }

        /// <summary>
        /// Shows the rows' values again, after the model changed them (edits, rules).
        /// </summary>
        internal void Refresh()
        {
            if (_table == null)
            {
                return;
            }
            // Values are copied from the entities into the existing DataRows; rows added to or
            // removed from the node since the last Draw are not picked up here.
            foreach (DataRow dataRow in _table.Rows)
            {
                ((GridEntity)dataRow[DynamicGridUtility.DynamicEntityColumn]).Entities.ForEach(cell => dataRow[cell.ColumnTag] = cell.Value);
            }
            Grid.Refresh();
        }

        internal IEnumerable<GridEXRow> GetSelectedRows()
        {
            return Grid.SelectedItems.Select(item => item.GetRow()).ToList();
        }

        internal bool IsARowSelected()
        {
            return Grid.SelectedItems.Count > 0;
        }

        internal bool GetInvokeRequired()
        {
            return Grid.InvokeRequired;
        }

        internal void Dispose()
        {
            Grid.DoDispose();
        }

        /// <summary>
        /// List columns choose among their items, plugin columns are set through their button only,
        /// disabled columns are not edited.
        /// </summary>
        private GridEXColumn MakeColumn(GridCellEntityModel model)
        {
            GridEXColumn column = new GridEXColumn(model.ColumnTag) { Caption = model.GetDescription(), Visible = model.Visible };
            ListContent list = model.Content as ListContent;
            // Disabled is checked first, so a disabled plugin or list column gets no button and no
            // value list.
            if (!model.Enabled)
            {
                column.EditType = EditType.NoEdit;
            }
            else if (model.Content.Type == ModelEntityType.Plugin)
            {
                column.EditType = EditType.NoEdit;
                column.ButtonStyle = ButtonStyle.Ellipsis;
            }
            else if (list != null)
            {
                column.EditType = EditType.DropDownList;
                column.HasValueList = true;
                foreach (ListItem item in list.List)
                {
                    // Each image is added once to the grid's ImageList under its Img key; the
                    // value list refers to it by that key, or by null when there is no image.
                    Image image = _images.GetImage(item.Img);
                    if (image != null && !Grid.ImageList.Images.ContainsKey(item.Img))
                    {
                        Grid.ImageList.Images.Add(item.Img, image);
                    }
                    column.ValueList.Add(item.Value, item.Text, image == null ? null : item.Img);
                }
            }
            return column;
        }

        /// <summary>
        /// Plugin cells show the plugin's description, hidden cells nothing; cells in error are
        /// marked.
        /// </summary>
        private void FormatRow(GridEXRow row)
        {
            GridEntity entity;
            if (!DynamicGridUtility.GetGridEntity(row, out entity))
            {
                return;
            }
            foreach (GridCellEntity cell in entity.Entities)
            {
                try
                {
                    GridEXCell gridCell = row.Cells[cell.ColumnTag];
                    // Visible list cells keep the text the value list shows for their value; other
                    // cells get GetValueDescription, and hidden cells stay blank.
                    if (!(cell.Content is ListContent) || !cell.Visible)
                    {
                        gridCell.Text = cell.Visible ? cell.GetValueDescription() : string.Empty;
                    }
                    // Any status but Ok gets a MistyRose background; Ok sets the style to null,
                    // clearing a mark from an earlier format.
                    gridCell.FormatStyle = cell.ParameterStatus == EntityStatus.Ok ? null : new GridEXFormatStyle { BackColor = Color.MistyRose };
                }
                catch (Exception ex)
                {
                    if (LogExceptionRequired != null) LogExceptionRequired(this, "[PMGridManager][FormatRow]", ex);
                }
            }
        }

        private void Grid_CurrentCellHasChanged(object sender, EventArgs e)
        {
            if (_drawing)
            {
                return;
            }
            // The column is passed as the sender of CommentPanelChanged, and only when there is a
            // current column.
            if (CurrentCellChanged != null) CurrentCellChanged(Grid.CurrentRow, Grid.CurrentColumn);
            if (CommentPanelChanged != null && Grid.CurrentColumn != null) CommentPanelChanged(Grid.CurrentColumn, EventArgs.Empty);
        }

        private void Grid_CellEditing(EditingCellEventArgs e, GridEXRow row)
        {
            GridCellEntity cell = DynamicGridUtility.GetCellEntity(row, e.Column);
            // Editing is cancelled for disabled or read-only cells; a row without a GridEntity, or
            // a column without a cell, is not cancelled.
            e.Cancel = cell != null && (!cell.Enabled || cell.ReadOnly);
        }

        private bool Grid_CellUpdating(GridCellEntity cell, object value, out string errorDescription)
        {
            // Set first because the out parameter must be assigned even when no handler runs.
            errorDescription = null;
            return CellUpdating == null || CellUpdating(cell, value, out errorDescription);
        }

        private void Grid_CellDoubleClicked(GridEXRow row, GridEXColumn column)
        {
            GridEntity entity;
            if (CellDoubleClicked != null && DynamicGridUtility.GetGridEntity(row, out entity))
            {
                CellDoubleClicked(entity, entity.GetEntityByColumnTag(column.Key));
            }
        }

        /// <summary>
        /// The selected rows, and whether they can move up or down within the rows shown.
        /// </summary>
        private void RaiseSelectionChanged()
        {
            List<GridEXRow> rows = GetSelectedRows().ToList();
            if (SelectedRowsChanged != null) SelectedRowsChanged(rows);
            if (ArrowEnabledChanged != null)
            {
                bool any = rows.Count > 0;
                // With five rows shown and positions 0 and 2 selected, up is false since the
                // minimum is 0, and down is true since 2 is below 4; with no selection both are
                // false.
                ArrowEnabledChanged(any && rows.Min(r => r.Position) > 0, any && rows.Max(r => r.Position) < Grid.GetRows().Length - 1);
            }
        }
    }
}
