using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using CalraVia.GalviVex.Localization;
using CalraVia.GalviVex.Model;
using CalraVia.GUI.CommonComponents.Grids.GridEXes;
using CalraVia.GUI.CommonComponents.Grids;
using Janus.Windows.GridEX;
using DevComponents.DotNetBar;

namespace CalraVia.GalviVex.Gui.DynamicGrid.GridEx
{
    /// <summary>
    /// New class for managing grids used in dynamic manager
    /// </summary>
    internal class PMGrid : BTGridEx
    {
        #region Declare Events

        /// <summary>
        /// Declarations: Event When a Cell has Updated in the Collection's Node.
        /// </summary>
        internal event CellUpdatedEventHandler CellHasUpdated;
        /// <summary>
        /// Declarations: Event When a Column Button has been Clicked in the Grid.
        /// </summary>
        internal event ColumnActionEventHandler PropertyButtonClicked;
        /// <summary>
        /// Declarations: Manages the Event When a Row Formatting is needed.
        /// </summary>
        internal event RowFormattingEventHandler FormattingRowEvent;

        /// <summary>
        /// Declarations: Event When the Selected Cell is going to entry in EditMode.
        /// </summary>
        internal event GridManagerEditingCellEventHandler CellEditing;
        /// <summary>
        /// Declarations: Event When a Cell has been modified and is loosing focus.
        /// </summary>
        internal event UpdatingTheCellEventHandler CellUpdating;
        /// <summary>
        /// Declarations: Event When the selected cell is double clicked.
        /// </summary>
        internal event CellActionEventHandler CellDoubleClicked;

        /// <summary>
        /// Declarations: Event When the selected cell has changed in the grid
        /// </summary>
        internal event EventHandler CurrentCellHasChanged;
        /// <summary>
        /// Declarations: Event When the selected row has changed in the grid
        /// </summary>
        internal event EventHandler SelectionHasChanged;

        #endregion

        #region Declare Properties

        /// <summary>
        /// Rebuilt on every invalid edit, then handed to the tooltip for this grid as its content.
        /// </summary>
        private SuperTooltipInfo _info;

        /// <summary>
        /// A single tooltip instance owned by the grid, reused for every validation warning.
        /// </summary>
        private readonly SuperTooltip _toolTip = new SuperTooltip();

        #endregion

        #region Declare Constructors

        /// <summary>
        /// Construct a new grid
        /// </summary>
        internal PMGrid()
        {
            // An empty back color leaves a selected row looking unselected, so only the focus cell
            // shows the selection style set next.
            SelectedFormatStyle.BackColor = Color.Empty;
            FocusCellDisplayMode = FocusCellDisplayMode.UseSelectedFormattingStyle;
            CellSelectionMode = CellSelectionMode.SingleCell;
            SelectionMode = Janus.Windows.GridEX.SelectionMode.MultipleSelection;
            // Commits the pending cell edit when the grid loses focus, so validation in
            // OnUpdatingCell also runs then.
            UpdateOnLeave = true;
            UpdateMode = UpdateMode.UpdateCellBuffer;
            // One click enters edit mode, so editing events can fire on the first click into a
            // cell.
            EditMode = EditMode.SingleClick;

            // UserPaint and OptimizedDoubleBuffer together with this style paint through one
            // off-screen buffer.
            SetStyle(ControlStyles.AllPaintingInWmPaint, true); //avoids the 'flickering' when redraw
            SetStyle(ControlStyles.UserPaint, true);
            SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
        }

        /// <summary>
        /// Construct a new grid manager node
        /// </summary>
        /// <param name="nodeName">Name of node.</param>
        /// <param name="imageList">List of images.</param>
        protected PMGrid(string nodeName, ImageList imageList) :
            base(nodeName, imageList)
        {
           
        }

        #endregion Declare Constructors

        #region Propagate inherited Events

        /// <summary>
        /// The base call runs before the custom event so that handlers see the grid's updated
        /// current cell.
        /// </summary>
        protected override void OnCurrentCellChanged(EventArgs e)
        {
            base.OnCurrentCellChanged(e);
            if (CurrentCellHasChanged != null)
            {
                CurrentCellHasChanged(this, e);
            }
        }

        protected override void OnFormattingRow(RowLoadEventArgs e)
        {
            base.OnFormattingRow(e);
            if (FormattingRowEvent != null)
            {
                FormattingRowEvent(e);
            }
        }

        /// <summary>
        /// A checkbox change is pushed to the data at once through UpdateData; other edit types
        /// wait for the normal update.
        /// </summary>
        protected override void OnCellValueChanged(ColumnActionEventArgs e)
        {
            base.OnCellValueChanged(e);

            if (e.Column.EditType == EditType.CheckBox)
            {
                // refresh needed
                UpdateData();
            }
        }

        protected override void OnUpdatingRecord(CancelEventArgs e)
        {
            base.OnUpdatingRecord(e);
        }

        protected override void OnCellEdited(ColumnActionEventArgs e)
        {
            base.OnCellEdited(e);
        }

        /// <summary>
        /// Reports the committed value as text, or an empty string when the cell holds null,
        /// together with the row's entity.
        /// </summary>
        protected override void OnCellUpdated(ColumnActionEventArgs e)
        {
            base.OnCellUpdated(e);
            string newValue = string.Empty;

            if (CurrentRow.Cells[e.Column].Value != null)
            {
                newValue = CurrentRow.Cells[e.Column].Value.ToString();
            }

            // Relies on a "dynamic_entity" column in the row holding the GridEntity; without it
            // the value is null.
            GridEntity gridEntity = CurrentRow.Cells["dynamic_entity"].Value as GridEntity;

            if (CellHasUpdated != null)
            {
                CellHasUpdated(e.Column.Key, gridEntity, newValue);
            }
        }

        protected override void OnColumnButtonClick(ColumnActionEventArgs e)
        {
            base.OnColumnButtonClick(e);
            if (PropertyButtonClicked != null)
            {
                PropertyButtonClicked(e.Column);
            }
        }

        protected override void OnSelectionChanged(EventArgs e)
        {
            base.OnSelectionChanged(e);
            if (SelectionHasChanged != null)
            {
                SelectionHasChanged(this, e);
            }
        }

        protected override void OnCurrentCellChanging(CurrentCellChangingEventArgs e)
        {
            base.OnCurrentCellChanging(e);
        }

        protected override void OnEditingCell(EditingCellEventArgs e)
        {
            base.OnEditingCell(e);
            if (CellEditing != null)
            {
                CellEditing(e, CurrentRow);
            }
        }

        /// <summary>
        /// Validates the pending value before it is written to the cell and cancels the update when
        /// it is rejected.
        /// </summary>
        protected override void OnUpdatingCell(UpdatingCellEventArgs e)
        {
            base.OnUpdatingCell(e);

            try
            {
                // Reads the cell entity of the row being edited, so CurrentRow must still be that
                // row here.
                GridCellEntity gridCell = DynamicGridUtility.GetCellEntity(CurrentRow, e.Column);

                // Starts as false, so with no CellUpdating subscriber every edit is rejected and
                // the warning is shown.
                bool isCellValid = false;

                string errorMessages = null;

                if (CellUpdating != null)
                {
                    isCellValid = CellUpdating(gridCell, e.Value, out errorMessages);
                }

                if (isCellValid == false)
                {
                    // Show a Tooltip invalid
                    Rectangle cellRect = GetCellBounds(CurrentRow.Position, e.Column);

                    // The tooltip is placed in screen coordinates, so the client-relative cell
                    // rectangle is moved to the screen.
                    cellRect = new Rectangle(PointToScreen(cellRect.Location), cellRect.Size);

                    string tipTitle = Localize.GetString("GalviVex.Validation.NotFormallyCorrect");
                    string tipTextSub = string.Empty;
                    string tipText = errorMessages;

                    Image tipImageColorTable = null;
                    Image tipImageSize = null;

                    _info = new SuperTooltipInfo(tipTitle, tipTextSub, tipText, tipImageColorTable, tipImageSize, eTooltipColor.Yellow);

                    _toolTip.SetSuperTooltip(this, _info);

                    // Show the tool tip
                    _toolTip.TooltipDuration = 3;
                    _toolTip.CheckTooltipPosition = false;
                    _toolTip.AntiAlias = false;
                    _toolTip.PositionBelowControl = false;
                    _toolTip.LicenseKey = "YOUR-DOTNETBAR-LICENSE-KEY";

                    // Anchors the balloon at the bottom-left corner of the cell so it appears just
                    // under the edited value.
                    Point p = new Point(cellRect.Left, cellRect.Bottom);

                    _toolTip.ShowTooltip(this, p);
                    // Disabling after the explicit show stops the tooltip from reappearing on
                    // later hovers over the grid.
                    _toolTip.Enabled = false;
                }
                else
                {
                    if (_toolTip != null)
                        _toolTip.Enabled = false;
                }

                // Cancelling keeps the old value and leaves the user in the invalid cell.
                e.Cancel = !isCellValid;
            }
            catch
            {
            }

        }

        /// <summary>
        /// Only edit types that DoesEditTypeManageDoubleClick accepts raise CellDoubleClicked;
        /// other double clicks only reach the base handler.
        /// </summary>
        protected override void OnRowDoubleClick(RowActionEventArgs e)
        {
            base.OnRowDoubleClick(e);

            // Avoid the case in which the current cell is null and verify if the type of the cell manage the DoubleClick event.
            if (CurrentColumn == null || !DynamicGridUtility.DoesEditTypeManageDoubleClick(CurrentColumn.EditType))
                return;

            // Fires the event to open the associated special editor when the cell boad is double clicked.
            if (CellDoubleClicked != null)
            {
                CellDoubleClicked(e.Row, CurrentColumn);
            }
        }

        #endregion


        #region Declare Methods

        /// <summary>
        /// Adds a new Column to the Grid.
        /// </summary>
        /// <param name="column">Column to be added at the Grid</param>
        internal void AddColumn(GridEXColumn column)
        {
            // Columns added before a RootTable exists are silently dropped.
            if (RootTable != null)
            {
                RootTable.Columns.Add(column);
            }
        }

        /// <summary>
        /// Clear the grid and delete all it's colomns.
        /// </summary>
        internal void ClearGrid()
        {
            // Clears the Data Source assigned
            ClearStructure();

            // Re-Create the RootTable to bind new entities assigned in the following Data Source setted.
            RootTable = new GridEXTable();

            // Clear All the existing columns assigned to the RootTable.
            RootTable.Columns.Clear();
        }

        /// <summary>
        /// Gets the specified Column.
        /// </summary>
        /// <param name="key">Name of the column to recover.</param>
        /// <returns>Column corresponding to the given name.</returns>
        internal GridEXColumn GetColumn(string key)
        {
            // Returns null when there is no RootTable.
            if (RootTable != null)
            {
                return RootTable.Columns[key];
            }

            return null;
        }

        /// <summary>
        /// Dispose all elements within this user grid.
        /// </summary>
        internal void DoDispose()
        {
            Dispose();
        }

        #endregion
    }
}
