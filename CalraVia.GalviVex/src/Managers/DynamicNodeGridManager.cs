/*
 * Edits one DynamicNode at a time in a container that holds three child components: a grid
 * manager, a tab strip manager and an item-manager button bar. Draw binds the node and rebuilds
 * the tabs, the grid, the column widths and the comment panel. After that, events from the child
 * components turn into changes on the node: adding, removing and moving items, adding, renaming
 * and removing pages, and editing cells. Each change is then re-raised as one of this class's own
 * events for saving, validation, plugins, logging and project-modified notices. Every handler
 * reads the node stored by Draw, so Draw must run before user input reaches them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Janus.Windows.GridEX;

using CalraVia.GalviVex.Gui;
using CalraVia.GalviVex.Gui.DynamicGrid;
using CalraVia.GalviVex.Gui.DynamicGrid.GridEx;
using CalraVia.GalviVex.Gui.DynamicGrid.Managers;
using CalraVia.GalviVex.Model;
using CalraVia.GalviVex.Parser;
using CalraVia.GalviVex.Localization;
using CalraVia.GUI.CommonComponents.Grids.Misc;

using CalraVia.Core.Validation.ProjectsValidity;
using CalraVia.Core.Exceptions;

namespace CalraVia.GalviVex.Managers
{
    /// <summary>
    /// Owns its three child managers and the container control, and releases all of them in
    /// Dispose.
    /// </summary>
    internal sealed class DynamicNodeGridManager : IGalviVexControl
    {
        /// <summary>
        /// Static, so every instance shares it. AddPageClick appends each generated page name, and
        /// RemovePageClick empties the whole list rather than removing one name.
        /// </summary>
        public static List<string> currentlyUsedPageNames = new List<string>();

        #region === EVENT HANDLERS ===

        /// <summary>
        /// Raised through RaiseSaveDynamicNode with the current node, a WriteDynAction and an
        /// optional entity (null for structural changes).
        /// </summary>
        internal event SaveDynamicNodeCallback SaveDynamicNode;
        /// <summary>
        /// Receives the node's Nid, its entity count after the change and the isModified flag from
        /// ReportCountChanged.
        /// </summary>
        internal event DynamicNodeCountChangedEventHandlerCallback DynamicNodeCountChanged;
        internal event EventHandler ProjectModified;
        internal event GridEntityAddedCallback GridEntityAdded;
        internal event PropertyModifiedCallback PropertyModified;
        /// <summary>
        /// Validation callback. CellUpdating calls it with false as the last argument before a
        /// value is committed, and UpdateDynamicEntityColumnValue calls it with true after the
        /// value is written.
        /// </summary>
        internal event FormalCheckRequiredCallback FormalCheckRequired;
        internal event LogRequiredEventHandler LogRequired;
        internal event LogExceptionRequiredEventHandler LogExceptionRequired;
        internal event TemplatedNodeAddRequestedCallback TemplatedNodeAddRequested;
        internal event TemplatedNodeRemovedRequestedCallback TemplatedNodeRemovedRequested;
        internal event PluginCallRequiredCallback PluginCallRequired;
        internal event AddItemToExternalEntityCallback AddItemToExternalEntity;
        internal event LinkedNodeRemoveRequestedCallback LinkedNodeRemoveRequested;
        internal event EntitiesRemovedCallback EntitiesRemoved;
        /// <summary>
        /// Returns the new entity. AddItemClick passes the node, true and the id of the current
        /// page, or null when the node has no managed pages.
        /// </summary>
        internal event GridEntityCreationRequestedCallback GridEntityCreationRequested;
        /// <summary>
        /// Used for failures wrapped in BTException. Simple log messages go through
        /// LogExceptionRequired instead.
        /// </summary>
        internal event LogExceptionRequiredEventHandler LogAndCollectExceptionRequired;

        #endregion

        #region === FIELDS ===

        private ItemManagerManager _theItemManagerInstance = null;
        private TabManager _theTabManagerInstance = null;
        private PMGridManager _theGridManagerInstance = null;
        /// <summary>
        /// The node last passed to Draw, or null before the first Draw. Most handlers use it
        /// without a null check. GridSizeChanged and ResetSelectedTabPage are the exceptions.
        /// </summary>
        private DynamicNode _getNode = null;

        /// <summary>
        /// Container that hosts the grid, the tab strip and the item-manager control, added in that
        /// order by the constructor.
        /// </summary>
        private DynamicNodeGrid _grid;
        #endregion

        /// <summary>
        /// Constructor
        /// </summary>
        internal DynamicNodeGridManager(PGImagesContainer imgCont, bool showHelp, bool canReorderTabs)
        {
            _theItemManagerInstance = new ItemManagerManager();
            _theGridManagerInstance = new PMGridManager(imgCont);
            _theTabManagerInstance = new TabManager(canReorderTabs);
            
            _grid = new DynamicNodeGrid();
            
            // When help is hidden, the comment texts are cleared as well as the panel being
            // hidden.
            if (!showHelp)
            {
                _grid.HideHelpPanel();
                _grid.ResetComments();
            }
            
            _grid.AddControl(_theGridManagerInstance.Grid, 0, 0);
            _grid.AddControl(_theTabManagerInstance.TabManagerInstance, 0, 1);
            _grid.AddControl(_theItemManagerInstance.ItemManagerControl, 0, 2);

            // Handlers are wired last, once all three child managers exist. AssignEventHandler
            // skips any manager that is null.
            AssignEventHandler();
        }

        internal void UpdateGridEx()
        {
            _theGridManagerInstance.Grid.UpdateData();
        }

        /// <summary>
        /// Handlers are detached first, while the child managers are still referenced, because
        /// UnssignEventHandler needs them. Each field is then set to null after disposal, so a
        /// second call finds nothing left to dispose.
        /// </summary>
        internal void Dispose()
        {
            
            UnssignEventHandler();
            
            if (_grid != null)
            {
                _grid.Dispose();
                _grid = null;
            }
            if (_theGridManagerInstance != null)
            {
                _theGridManagerInstance.Dispose();
                _theGridManagerInstance = null;
            }

            if (_theItemManagerInstance != null)
            {
                _theItemManagerInstance.Dispose();
                _theItemManagerInstance = null;
            }

            if (_theTabManagerInstance != null)
            {
                _theTabManagerInstance.Dispose();
                _theTabManagerInstance = null;
            }
        }

        internal void SetVisibility(bool visible)
        {
            _grid.Visible = visible;
        }

        internal void ChangeLanguage()
        {
            // Only the item manager is relocalized here. The null check lets this run safely after
            // Dispose.
            if (null != _theItemManagerInstance) { _theItemManagerInstance.ChangeLanguage(); }
        }

        internal void SetTabPageSelected(PMTabPage tpage)
        {
            // Page Order counts from 1 but the tab strip index counts from 0, so a page with Order
            // 3 selects index 2.
            _theTabManagerInstance.SelectedPageIndex = tpage.Order - 1;
        }

        private void ResetSelectedTabPage()
        {
            if(null != _getNode)
            {
                _getNode.ResetSelectedPage();
            }
        }

        #region === Node drawing ===
        /// <summary>
        /// Rebuilds the whole view for a node. The order of steps matters. The item manager is set
        /// up first, because the tab strip's visibility is read from it. Pages and their index map
        /// come next, then the selected tab. After that the grid draws and its column widths are
        /// computed and applied. Last come the comments, the button states and the enabled state.
        /// The clearNeeded argument is not read.
        /// </summary>
        internal void Draw(DynamicNode node, bool clearNeeded)
        {
            this._getNode = node;

            // If the node's editing settings hide the item manager, only its add, move and remove
            // buttons are hidden. Otherwise the editing parameters are applied before the manager
            // is re-initialized.
            if (!_getNode.Editing.IsItemManagerVisible)
            {
                SetItemManagerButtonsVisibility(false);
            }
            else
            {
                _theItemManagerInstance.SetEditingParameters(_getNode.Editing);
                _theItemManagerInstance.ReInitItemManager();
            }

            _theTabManagerInstance.ResetPageManager();
            // Read after the item manager has been configured, so the tab strip shows only when
            // that manager reports that it manages tab pages.
            _theTabManagerInstance.TabManagerInstance.Visible = _theItemManagerInstance.AreTabPagesManaged;
            
            // A node without pages skips tab building, so the tab strip stays empty after the
            // reset above.
            if (0 != _getNode.GetNumberOfPages())
            {
                List<PMTabPage> tabPages = _getNode.GetTabPagesSorted();

                // Maps each tab strip position, in sorted order, to its page id. For example,
                // sorted pages with ids 7 and 3 give {0:7, 1:3}. The node receives this map before
                // GetPageIndexFromId runs below.
                Dictionary<int, int> tabIndexTabIdDict = new Dictionary<int, int>();
                
                int idx = 0;
                List<string> pageNames = new List<string>();
                foreach (PMTabPage p in tabPages)
                {
                    pageNames.Add(p.Name);
                    tabIndexTabIdDict.Add(idx++, p.Id);
                }
                node.SetTabIndexTabIdDictionaries(tabIndexTabIdDict);

                _theTabManagerInstance.AddPages(pageNames);

                // If no page is selected yet, the first page becomes selected. That call can still
                // return null, which the next check handles.
                PMTabPage tab = _getNode.GetSelectedPage();
                if (null == tab) tab = _getNode.SetFirstTabPageSelected();
                if(null != tab)
                {
                    _theTabManagerInstance.SetSelectedPageIndex(_getNode.GetPageIndexFromId(tab.Id));
                }
            }

            // The grid is drawn before column widths are calculated and applied, and the widths
            // are calculated from the model before they are set for the node.
            _theTabManagerInstance.Refresh();
            _theGridManagerInstance.Draw(_getNode);
            _theGridManagerInstance.CalculateColumnWidth(_getNode.EntityModel);
            _theGridManagerInstance.SetColumnsWidth(_getNode);
            // Shows the description and comment of the node's model as a whole.
            // CommentPanelChanged later replaces them with the texts of a single column.
            _grid.SetComments(_getNode.EntityModel.GetDescription(), _getNode.EntityModel.GetComment());
            SetButtonsEnabled();

            // Enabled state is applied after SetButtonsEnabled, so a disabled node also disables
            // both the grid and the item manager.
            _theGridManagerInstance.SetEnabled(node.Enabled);
            _theItemManagerInstance.SetEnabled(node.Enabled);
        }
        #endregion

        internal Control GetControl()
        {
            return _grid;
        }

        #region === PMGridManager Event Handler ===
        /// <summary>
        /// Re-raises child log requests as this manager's own events, with this manager as the
        /// sender.
        /// </summary>
        private void _theGridManagerInstance_LogRequired(object sender, string message)
        {
            Log(message);
        }

        private void _theGridManagerInstance_LogExceptionRequired(object sender, string sourceDescription, Exception ex)
        {
            LogException(sourceDescription, ex);
        }

        /// <summary>
        /// Records which cell has focus, so that AddItemClick and RemoveItems can move focus to the
        /// same column on another entity. A null column, or a row that does not map to an entity,
        /// is ignored. Failures are logged and not rethrown.
        /// </summary>
        private void _theGridManagerInstance_CurrentCellChanged(GridEXRow row, GridEXColumn column)
        {
            try
            {
                if (null == column) return;
                GridEntity gEnt;
                if (DynamicGridUtility.GetGridEntity(row, out gEnt))
                {
                    GridCellEntity gCell = gEnt.GetEntityByColumnTag(column.Key);
                    _getNode.SetFocusedEntity(gCell);
                }
            }
            catch (Exception ex)
            {
                LogException("[DynamicNodeGridManager][_theGridManagerInstance_CurrentCellChanged]", ex);
            }

        }

        /// <summary>
        /// Converts the selected grid rows into entities and stores them in the node's grid status.
        /// </summary>
        private void _theGridManagerInstance_SelectedRowsChanged(List<GridEXRow> selectedRows)
        {
            _getNode.GetGridStatus.SelectedItems = DynamicGridUtility.GetEntitiesFromRows(selectedRows);
        }

        /// <summary>
        /// Checks a value before the grid commits it. A null value is checked as an empty string.
        /// Returns the validity result, with the error text taken from the ValidityItem, or null
        /// when none comes back. It needs a FormalCheckRequired subscriber; without one it throws.
        /// </summary>
        private bool _theGridManagerInstance_CellUpdating(GridCellEntity nttColumn, object value, out string errorDescription)
        {
            if (null != FormalCheckRequired)
            {
                if (null == value) value = string.Empty;
                ValidityItem validityItem;
                bool valid = FormalCheckRequired(nttColumn, value, out validityItem, false);
                errorDescription = null == validityItem ? null : validityItem.ItemValidityDescription;
                return valid;
            }
            else
            {
                throw new Exception("");
            }
        }

        /// <summary>
        /// Only column senders are handled. The column's Key picks its model from the node, and
        /// that model's description and comment fill the comment panel.
        /// </summary>
        private void _theGridManagerInstance_CommentPanelChanged(object sender, EventArgs e)
        {
            if (!(sender is GridEXColumn))
                return;

            GridEXColumn column = sender as GridEXColumn;

			GridCellEntityModel cellEntityModel = _getNode.EntityModel.GetColumnModel(column.Key); 
            string description = cellEntityModel.GetDescription();
            string comment = cellEntityModel.GetComment();

            _grid.SetComments(description, comment);
        }

        /// <summary>
        /// Disabled cells ignore double-clicks. Otherwise the cell's value is incremented and
        /// reported as a modification, which raises PropertyModified, a ModifyXml save and
        /// ProjectModified. The grid is then refreshed to show the new value.
        /// </summary>
        private void _theGridManagerInstance_CellDoubleClicked(GridEntity row, GridCellEntity cell)
        {
            try
            {
                if (!cell.Enabled) return;
                cell.IncrementValue();

                ManagePropertyModification(row, cell);
                _theGridManagerInstance.Refresh();
            }
            catch (Exception ex)
            {
                LogException("[DynamicNodeGridManager][_theGridManagerInstance_CellDoubleClicked]", ex);
            }
        }

		/// <summary>
		/// Failures while writing the value are logged, not rethrown, so the grid event does not
		/// fail.
		/// </summary>
		private void _theGridManagerInstance_CellUpdated(String columnKey, GridEntity ntt, String value)
        {
            try
            {
                UpdateDynamicEntityColumnValue(ntt, columnKey, value);
            }
            catch (Exception ex)
            {
                LogException("[DynamicNodeGridManager][_theGridManagerInstance_CellUpdated]", ex);
            }
        }

        /// <summary>
        /// Saves the width of every column in the model, not just the one that was resized.
        /// </summary>
        private void _theGridManagerInstance_ColumnResized(object sender, EventArgs e)
        {
            SaveColumnWidth();
        }

        /// <summary>
        /// Ignored before the first Draw. Clearing AreColumnWidthInited makes CalculateColumnWidth
        /// compute widths again for the new grid size.
        /// </summary>
        private void _theGridManagerInstance_GridSizeChanged(object sender, EventArgs e)
        {
            if (null == _getNode)
                return;

            _getNode.EntityModel.AreColumnWidthInited = false;
            _theGridManagerInstance.CalculateColumnWidth(_getNode.EntityModel);
        }

        /// <summary>
        /// Get a value by calling an external plugin
        /// </summary>
        private void _theGridManagerInstance_PluginCallRequired(GridEXRow currentRow, GridEXColumn currentColumn)
        {
            // Nothing happens when there is no subscriber, when the row maps to no entity, or when
            // the plugin returns false.
            if (null == PluginCallRequired)
                return;

			GridEntity entity;
			if (!DynamicGridUtility.GetGridEntity(currentRow, out entity))
				return;
			
            
            GridCellEntity cellEntity = entity.GetEntityByColumnTag(currentColumn.Key);

            string updatedValue, updatedDescription;
            if (!PluginCallRequired(cellEntity, out updatedValue, out updatedDescription))
			{
                return;
			}

            // Update value and description
            cellEntity.Value = updatedValue;
            // The cell shows the plugin's description as its text, while the entity stores the
            // returned value.
            currentRow.Cells[currentColumn.Index].Text = updatedDescription;
            
            // The value is applied again to the entity the node holds under the same id. That
            // entity and its updated cell are what get reported as modified.
            GridEntity actualEntity = _getNode.GetEntity(entity.Id);
			GridCellEntity actualCell = _getNode.UpdateGridCellEntityValueByColumnTag(actualEntity, cellEntity.Value, cellEntity.ColumnTag);
            ManagePropertyModification(actualEntity, actualCell);
        }

        /// <summary>
        /// Passes the move-arrow states from the grid to the item manager, then recomputes all
        /// button states.
        /// </summary>
        private void _theGridManagerInstance_ArrowEnabledChanged(bool enableUp, bool enableDown)
        {
            _theItemManagerInstance.SetMoveUpButtonEnabling(enableUp);
            _theItemManagerInstance.SetMoveDownButtonEnabling(enableDown);
            SetButtonsEnabled();
        }
        #endregion

        #region === TabManager Event Handler ===
        /// <summary>
        /// The tab index comes with the event; the node maps it to its page id. After the selection
        /// changes, the grid is redrawn to show only the entities of that page.
        /// </summary>
        private void _theTabManagerInstance_SelectedIndexChanged(object sender, PageManagerEventArgs e)
        {
            _getNode.SetSelectedPage(_getNode.GetPageIdFromIndex(e.SelectedId));
            _theGridManagerInstance.Draw(_getNode);
        }

        private void _theTabManagerInstance_PageMoved(DevComponents.DotNetBar.TabStripTabMovedEventArgs e)
        {
            // Reorders the node's pages using the tab strip's old and new indexes, then saves the
            // node and marks the project modified.
            _getNode.ChangeTabPageIndex(e.OldIndex, e.NewIndex);
            SetButtonsEnabled();
            RaiseEvents(true, true);
        }
        #endregion

        #region === ItemManager Event Handler ===
        private void _theItemManagerInstance_RemoveClick(object sender, EventArgs e)
        {
            // False removes the selected rows. RemoveItems asks the user to confirm first.
            RemoveItems(false);
        }

        private void _theItemManagerInstance_RemoveAllClick(object sender, EventArgs e)
        {
            // True removes every entity on the current page, or in the whole node when it has no
            // managed pages.
            RemoveItems(true);
        }

        private void _theItemManagerInstance_AddItemClick(object sender, EventArgs e)
        {
            try
            {
                int? tabId = null;
                // When the node manages pages, the new item goes to the page under the selected
                // tab. Otherwise tabId stays null.
                if (_getNode.ManageTabPages())
                {
                    int currTabId = _getNode.GetPageIdFromIndex(_theTabManagerInstance.SelectedPageIndex);
                    PMTabPage currPage = _getNode.GetTabPage(currTabId);
                    tabId = currPage.Id;
                }

                GridEntity newEntity = null;
                if (null != GridEntityCreationRequested){
                    // The subscriber creates the entity and returns it. The second argument is
                    // passed as true.
                    newEntity = GridEntityCreationRequested(_getNode, true, tabId);
                }

                //check that currently selected entity has the same format:
                _getNode.ResetSelectedEntities();
                GridCellEntity currentlySelectedEntity = _getNode.GetFocusedEntity();
                if (null != currentlySelectedEntity)
                {
                    // The new entity is focused on the same column as the cell that had focus
                    // before.
                    GridCellEntity desiredEntity = newEntity.GetEntityByColumnTag(currentlySelectedEntity.ColumnTag);
                    _getNode.SetFocusedEntity(desiredEntity);
                }

                // Since the selection was reset above, the new entity becomes the only selected
                // item.
                _getNode.AddSelectedEntity(newEntity);
                if (GridEntityAdded != null) GridEntityAdded(_getNode, newEntity);
                // Events follow a fixed order: GridEntityAdded, an AddXml save, the
                // external-entity call (only if the node has an OnAddOrRemoveItem event), the
                // count report, the templated-node request (only with an OnAddItem event, using
                // the new id as a string), and ProjectModified.
                RaiseSaveDynamicNode(WriteDynAction.AddXml, newEntity);

                if (null != AddItemToExternalEntity){
                    NodeEvent eventAdd = _getNode.GetEventByType(EventType.OnAddOrRemoveItem);
                    if (null != eventAdd)
                        AddItemToExternalEntity(_getNode, eventAdd, newEntity);
                }

                ReportCountChanged(true);

                if (null != TemplatedNodeAddRequested)
                {
                    NodeEvent eventAddItem = _getNode.GetEventByType(EventType.OnAddItem);
                    if (null != eventAddItem)
                        TemplatedNodeAddRequested(_getNode, eventAddItem, newEntity.Id.ToString());
                }

                RaiseProjectModified();
            }
            catch (System.Exception ex)
            {
                // Exceptions that are not BTException are wrapped in one, so every failure reaches
                // LogAndCollectExceptionRequired in the same form.
                BTException btEx = ex is BTException ? ex as BTException : new BTException("Unable to create the item", ex);
                LogAndCollectException(btEx, "[DynamicNodeGridManager][TheItemManagerInstanceAddItemClick]"); 
            }
		}
        
        private void _theItemManagerInstance_RenamePageClick(object sender, EventArgs e)
        {
            // Finds the page behind the selected tab through the node's index-to-id map. If no
            // page is found, nothing is renamed.
            int currTabId = _getNode.GetPageIdFromIndex(_theTabManagerInstance.SelectedPageIndex);
            PMTabPage currPage = _getNode.GetTabPage(currTabId);
            if (null == currPage) return;
            PageNameForm form = new PageNameForm(currPage.Name);
            //NOTE: MUST BE MODAL
            form.ShowDialog();
            // Only Cancel discards the edit. Any other result applies the entered name, then saves
            // the node and marks the project modified.
            if (form.DialogResult == DialogResult.Cancel)
                return;
            
            currPage.Name = form.PageName;

            RaiseEvents(true, true);
        }

        private void _theItemManagerInstance_RemovePageClick(object sender, EventArgs e)
        {
            // The shared name list is cleared before the page lookup, so it is emptied even when
            // no page is found.
            currentlyUsedPageNames.Clear();

            int currTabId = _getNode.GetPageIdFromIndex(_theTabManagerInstance.SelectedPageIndex);
            PMTabPage currPage = _getNode.GetTabPage(currTabId);
            if (null == currPage) return;
            // The page is removed before its entities. Then the selection is reset and the node
            // picks a new selected page if one is needed. After that come the save,
            // ProjectModified and the count report, and finally the tab strip is invalidated so it
            // repaints.
            _getNode.RemoveTabPage(currTabId);
            _getNode.RemoveAllEntitiesOfPage(currTabId);
            _getNode.ResetSelectedPage();
            _getNode.SetSelectedTabPageIfNecessary();

            RaiseEvents(true, true);
            ReportCountChanged(true);

            _theTabManagerInstance.TabManagerInstance.Invalidate();
        }

        private void _theItemManagerInstance_MoveUpClick(object sender, EventArgs e)
        {
            MoveRows(RowMoveDirection.Up);
        }

        private void _theItemManagerInstance_MoveDownClick(object sender, EventArgs e)
        {
            MoveRows(RowMoveDirection.Down);
        }

        /// <summary>
        /// The tab manager supplies the name, and the node supplies the next id and order. The page
        /// is marked selected before it is added, and the name is recorded in the shared list only
        /// after the events have been raised.
        /// </summary>
        private void _theItemManagerInstance_AddPageClick(object sender, EventArgs e)
        {
            try
            {
                string pageName = _theTabManagerInstance.GetNextPageName();
                PMTabPage newPage = new PMTabPage(_getNode.GetNextTabId(), pageName, _getNode.GetNextTabOrder());
                _getNode.SetSelectedPage(newPage);
                _getNode.AddTabPage(newPage);
                RaiseEvents(true, true);
                
                currentlyUsedPageNames.Add(pageName);
            }
            catch (System.Exception ex)
            {
                BTException btEx = ex is BTException ? ex as BTException : new BTException("Unable to add the page", ex);
                LogAndCollectException(btEx, "[DynamicNodeGridManager][TheItemManagerInstanceAddPageClick]");
            }
        }
        #endregion

        /// <summary>
        /// Subscribes to the three child managers, skipping any that is null. UnssignEventHandler
        /// detaches the same handlers.
        /// </summary>
        private void AssignEventHandler()
        {
            if (null != _theGridManagerInstance)
            {
                _theGridManagerInstance.ArrowEnabledChanged += new ArrowEnabledChangedEventHandler(_theGridManagerInstance_ArrowEnabledChanged);
                _theGridManagerInstance.PluginCallRequired += new CellActionEventHandler(_theGridManagerInstance_PluginCallRequired);
                _theGridManagerInstance.CellUpdated += new CellUpdatedEventHandler(_theGridManagerInstance_CellUpdated);
                _theGridManagerInstance.CellDoubleClicked += new CellDoubleClickActionEventHandler(_theGridManagerInstance_CellDoubleClicked);
                _theGridManagerInstance.CommentPanelChanged += new EventHandler(_theGridManagerInstance_CommentPanelChanged);
                _theGridManagerInstance.GridSizeChanged += new EventHandler(_theGridManagerInstance_GridSizeChanged);
                _theGridManagerInstance.ColumnResized += new EventHandler(_theGridManagerInstance_ColumnResized);
                _theGridManagerInstance.CellUpdating += new UpdatingTheCellEventHandler(_theGridManagerInstance_CellUpdating);
                _theGridManagerInstance.SelectedRowsChanged += new SelectedRowsChangedEventHandler(_theGridManagerInstance_SelectedRowsChanged);
                _theGridManagerInstance.CurrentCellChanged += new CellActionEventHandler(_theGridManagerInstance_CurrentCellChanged);
                _theGridManagerInstance.LogExceptionRequired += new LogExceptionRequiredEventHandler(_theGridManagerInstance_LogExceptionRequired);
                _theGridManagerInstance.LogRequired += new LogRequiredEventHandler(_theGridManagerInstance_LogRequired);
            }

            if (null != _theItemManagerInstance)
            {
                _theItemManagerInstance.AddItemClick += new System.EventHandler(this._theItemManagerInstance_AddItemClick);
                _theItemManagerInstance.AddPageClick += new System.EventHandler(this._theItemManagerInstance_AddPageClick);
                _theItemManagerInstance.MoveDownClick += new System.EventHandler(this._theItemManagerInstance_MoveDownClick);
                _theItemManagerInstance.MoveUpClick += new System.EventHandler(this._theItemManagerInstance_MoveUpClick);
                _theItemManagerInstance.RemoveClick += new System.EventHandler(this._theItemManagerInstance_RemoveClick);
                _theItemManagerInstance.RemoveAllClick += new System.EventHandler(this._theItemManagerInstance_RemoveAllClick);
                _theItemManagerInstance.RemovePageClick += new System.EventHandler(this._theItemManagerInstance_RemovePageClick);
                _theItemManagerInstance.RenamePageClick += new System.EventHandler(this._theItemManagerInstance_RenamePageClick);
            }

            if (null != _theTabManagerInstance)
            {
                _theTabManagerInstance.PageMoved += new TabManagerPageMovedEventHandler(_theTabManagerInstance_PageMoved);
                _theTabManagerInstance.SelectedIndexChanged += new TabManagerEventHandler(_theTabManagerInstance_SelectedIndexChanged);
            }
            
        }

        /// <summary>
        /// A newly created delegate can remove an earlier subscription because delegates compare
        /// equal when they have the same target and method.
        /// </summary>
        private void UnssignEventHandler()
        {
            if (null != _theGridManagerInstance)
            {
                _theGridManagerInstance.ArrowEnabledChanged -= new ArrowEnabledChangedEventHandler(_theGridManagerInstance_ArrowEnabledChanged);
                _theGridManagerInstance.PluginCallRequired -= new CellActionEventHandler(_theGridManagerInstance_PluginCallRequired);
                _theGridManagerInstance.CellUpdated -= new CellUpdatedEventHandler(_theGridManagerInstance_CellUpdated);
                _theGridManagerInstance.CellDoubleClicked -= new CellDoubleClickActionEventHandler(_theGridManagerInstance_CellDoubleClicked);
                _theGridManagerInstance.CommentPanelChanged -= new EventHandler(_theGridManagerInstance_CommentPanelChanged);
                _theGridManagerInstance.GridSizeChanged -= new EventHandler(_theGridManagerInstance_GridSizeChanged);
                _theGridManagerInstance.ColumnResized -= new EventHandler(_theGridManagerInstance_ColumnResized);
                _theGridManagerInstance.SelectedRowsChanged -= new SelectedRowsChangedEventHandler(_theGridManagerInstance_SelectedRowsChanged);
                _theGridManagerInstance.CurrentCellChanged -= new CellActionEventHandler(_theGridManagerInstance_CurrentCellChanged);
                _theGridManagerInstance.LogExceptionRequired -= new LogExceptionRequiredEventHandler(_theGridManagerInstance_LogExceptionRequired);
                _theGridManagerInstance.LogRequired -= new LogRequiredEventHandler(_theGridManagerInstance_LogRequired);
            }

            if (null != _theItemManagerInstance)
            {
                _theItemManagerInstance.AddItemClick -= new System.EventHandler(this._theItemManagerInstance_AddItemClick);
                _theItemManagerInstance.AddPageClick -= new System.EventHandler(this._theItemManagerInstance_AddPageClick);
                _theItemManagerInstance.MoveDownClick -= new System.EventHandler(this._theItemManagerInstance_MoveDownClick);
                _theItemManagerInstance.MoveUpClick -= new System.EventHandler(this._theItemManagerInstance_MoveUpClick);
                _theItemManagerInstance.RemoveClick -= new System.EventHandler(this._theItemManagerInstance_RemoveClick);
                _theItemManagerInstance.RemoveAllClick -= new System.EventHandler(this._theItemManagerInstance_RemoveAllClick);
                _theItemManagerInstance.RemovePageClick -= new System.EventHandler(this._theItemManagerInstance_RemovePageClick);
                _theItemManagerInstance.RenamePageClick -= new System.EventHandler(this._theItemManagerInstance_RenamePageClick);
            }

            if (null != _theTabManagerInstance)
            {
                _theTabManagerInstance.PageMoved -= new TabManagerPageMovedEventHandler(_theTabManagerInstance_PageMoved);
                _theTabManagerInstance.SelectedIndexChanged -= new TabManagerEventHandler(_theTabManagerInstance_SelectedIndexChanged);
            }

        }

        #region === Utility Method ===
        /// <summary>
        /// Shows a Yes/No warning box and returns true only when the user chooses Yes.
        /// </summary>
        private static bool AskConfirmToUser(string message, string caption)
        {
            DialogResult dr = MessageBox.Show(message, caption, MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation);
            return dr == DialogResult.Yes;
        }

        /// <summary>
        /// Asks for confirmation, with a message that depends on removeAll. If declined, nothing
        /// changes. The ids are collected before the node removes them, and the same list goes to
        /// the templated-node, linked-node and EntitiesRemoved events. Each of the first two fires
        /// only if the node defines the matching event.
        /// </summary>
        private void RemoveItems(bool removeAll)
        {
            try
            {
                string confirmMessage = Localize.GetString(removeAll ? "GalviVex.ConfirmDeleteAllItems" : "GalviVex.ConfirmDeleteItems");
                if (!DynamicNodeGridManager.AskConfirmToUser(confirmMessage, CalraVia.GalviVex.Utility.GalviVexUtility.ApplicationName))
                    return;
                
                List<int> selectedIds = GetSelectedEntityIds(removeAll);
               
                _getNode.RemoveEntities(selectedIds);
                
                if (null != TemplatedNodeRemovedRequested)
                {
                    NodeEvent eventRemoveItem = _getNode.GetEventByType(EventType.OnRemoveItem);
                    if (null != eventRemoveItem)
                        TemplatedNodeRemovedRequested(_getNode, eventRemoveItem, selectedIds);
                }
                if (null != LinkedNodeRemoveRequested)
                {
                    NodeEvent eventAddOrRemoveItem = _getNode.GetEventByType(EventType.OnAddOrRemoveItem);
                    if (null != eventAddOrRemoveItem)
                        LinkedNodeRemoveRequested(_getNode, eventAddOrRemoveItem, selectedIds);
                }

				String currentlyFocusedColumnKey = null;
				Int32 selectableItemId = -1;
				Boolean currentlyFocusedColumnExists = false;

				
				// For a partial removal, the focused column and the entity to select next are
				// captured, so focus can move to the same column on that entity once the selection
				// is cleared.
				if(!removeAll)
				{
                    GridCellEntity currentGCell = _getNode.GetFocusedEntity();
                    currentlyFocusedColumnExists = null != currentGCell;
					currentlyFocusedColumnKey = currentlyFocusedColumnExists? currentGCell.ColumnTag : null;

					selectableItemId = _getNode.GetNextSelectedEntityOnRemove(selectedIds);
				}

                _getNode.ResetSelectedEntities();
				_getNode.ResetFocusedEntity();

				// selectableItemId starts at -1 and only positive ids count, so a partial removal
				// with no next entity leaves nothing selected.
				if(!removeAll && selectableItemId > 0)
				{
					GridEntity entity = _getNode.GetEntity(selectableItemId);
					if(null != entity)
					{
                        _getNode.AddSelectedEntity(entity);
						if(currentlyFocusedColumnExists)
						{
							_getNode.SetFocusedEntity(entity.GetEntityByColumnTag(currentlyFocusedColumnKey));
						}
					}
				}

                SetButtonsEnabled();

                RaiseEntitiesRemoved(selectedIds);
                // ProjectModified is raised but no save is requested, and the count is reported
                // afterwards.
                RaiseEvents(true, false);
                ReportCountChanged(true);

            }
            catch (System.Exception ex)
            {
                BTException btEx = ex is BTException ? ex as BTException : new BTException("Unable to remove items", ex);
                LogAndCollectException(btEx, "[DynamicNodeGridManager][RemoveItems]");
            }
        }

        private void SaveColumnWidth()
        {
            // Copies the grid's current width for each column model, matched by ColumnTag, into
            // that model.
            _getNode.EntityModel.ColumnList.ForEach(
                delegate(GridCellEntityModel columnModel) { columnModel.ColumnWidth = _theGridManagerInstance.GetColumnWidth(columnModel.ColumnTag); }
                );
		}

        /// <summary>
        /// With removeAll, returns every id on the current page when the node manages pages, or
        /// every id in the node otherwise. Without it, returns the ids of the selected grid rows
        /// and skips rows that carry no entity id. No selection gives an empty list.
        /// </summary>
        private List<int> GetSelectedEntityIds(bool removeAll)
        {
            if (removeAll)
            {
                if (_getNode.ManageTabPages())
                {
                    int currTabId = _getNode.GetPageIdFromIndex(_theTabManagerInstance.SelectedPageIndex);
                    return _getNode.GetAllEntityIdsInPage(currTabId);
                }
                else
                {
                    return _getNode.GetEntityIds();     //return all entity ids
                }
            }

            List<int> result = new List<int>();
            foreach (GridEXRow row in _theGridManagerInstance.GetSelectedRows())
            {
                int entityId;
                if (!DynamicGridUtility.TryGetGridEntityId(row, out entityId)) continue;

                result.Add(entityId);
            }
			return result;
		}

        private void ManagePropertyModification(GridEntity row, GridCellEntity col)
        {
            
            // The two-argument overload always raises PropertyModified when it has a subscriber.
            ManagePropertyModification(row, col, true);
        }

        /// <summary>
        /// The node's modification events are fetched even when PropertyModified is not raised. The
        /// ModifyXml save for the row and ProjectModified are raised in either case.
        /// </summary>
        private void ManagePropertyModification(GridEntity row, GridCellEntity col, Boolean raiseEvents)
        {
            List<NodeEvent> modificationEvents = _getNode.GetModificationNodeEvents();
            if (null != PropertyModified)
            {
                if(raiseEvents)
                {
                    PropertyModified(_getNode, col, modificationEvents);
                }
            }
            RaiseEvents(true, true, WriteDynAction.ModifyXml, row);
        }

        private void SetButtonsEnabled()
        {
            try
            {
                // Button states depend on the node and on whether any grid row is selected.
                // Failures are logged so callers such as Draw continue.
                _theItemManagerInstance.SetButtonsEnabled(_getNode, _theGridManagerInstance.IsARowSelected());
            }
            catch (System.Exception ex)
            {
                LogException("[DynamicNodeGridManager][SetButtonsEnabled]", ex);
            }
        }
        
        /// <summary>
        /// Structural changes pass WriteDynAction.NotSpecified and no entity to the save event.
        /// </summary>
        private void RaiseEvents(bool raiseProjectModified, bool raiseSaveDynamicNode)
        {
            RaiseEvents(raiseProjectModified, raiseSaveDynamicNode, WriteDynAction.NotSpecified, null);
        }

        private void RaiseEvents(bool raiseProjectModified, bool raiseSaveDynamicNode, WriteDynAction writeDynAction, GridEntity ntt)
        {
            // The save event is raised before ProjectModified.
            if (raiseSaveDynamicNode) RaiseSaveDynamicNode(writeDynAction, ntt);
            if (raiseProjectModified) RaiseProjectModified();
        }

        private void RaiseProjectModified()
        {
            if (null != ProjectModified) ProjectModified(this, null);
        }
        private void RaiseEntitiesRemoved(List<int> removedIds)
        {
            if (null != EntitiesRemoved) EntitiesRemoved(_getNode, removedIds);
        }

        private void RaiseSaveDynamicNode(WriteDynAction writeDynAction, GridEntity ntt)
        { 
            if(null != SaveDynamicNode) SaveDynamicNode(_getNode, writeDynAction, ntt);
        }

        private void ReportCountChanged(bool isModified)
        {
            // The count is read from the node after the change, so it already reflects any
            // additions or removals.
            if (null != DynamicNodeCountChanged) DynamicNodeCountChanged(_getNode.Nid, _getNode.GetNumberOfEntities(), isModified);
        }

        /// <summary>
        /// Rows are handed over in the order they will move. For Up, the order is ascending by
        /// position; for Down, it is descending. For example, rows at positions 2 and 3 moving down
        /// are passed as 3 then 2, so the row nearest the destination moves first.
        /// </summary>
        private void MoveRows(RowMoveDirection direction)
        {
            try
            {
                // sort selected grid rows
                var rows = _theGridManagerInstance.GetSelectedRows().OrderBy(r => r.Position);
                if (direction == RowMoveDirection.Down) rows = rows.OrderByDescending(r => r.Position);

                // re-order nodes before re-order the grid
                List<int> movingRows = new List<int>();
                rows.ToList<GridEXRow>().ForEach(row =>
                {
                    GridEntity ntt ;
                    if (!DynamicGridUtility.GetGridEntity(row, out ntt)) return;
                    movingRows.Add(ntt.Id);
                });

                // The node is reordered first. The grid is then redrawn from the node, so the grid
                // and the model stay in the same order.
                _getNode.SwitchEntitiesOrder(movingRows, direction == RowMoveDirection.Down);
                _theGridManagerInstance.Draw(_getNode);

                RaiseEvents(true, true);
            }
            catch (System.Exception ex)
            {
                BTException btEx = ex is BTException ? ex as BTException : new BTException("Unable to move the row", ex);
                LogAndCollectException(btEx, "[DynamicNodeGridManager][MoveRows]");
            }
        }

        private void UpdateDynamicEntityColumnValue(GridEntity ntt, string columnKey, string value)
        {
            // The value is written to the node before validation. Only the ValidityItem from the
            // check is kept, stored on the cell, and the modification is reported whatever the
            // result.
            GridCellEntity gridCellEntityAffected = _getNode.UpdateGridCellEntityValueByColumnTag(ntt, value, columnKey);
            if (null != FormalCheckRequired)
            {
                ValidityItem validityItem;
                FormalCheckRequired(gridCellEntityAffected, value, out validityItem, true);
                
                gridCellEntityAffected.FormalValidity = validityItem;
            }
            ManagePropertyModification(ntt, gridCellEntityAffected);
            _theGridManagerInstance.Refresh();
        }
        #endregion

        #region Log Method
        public void Log (string message)
        {
            if (null != LogRequired)
                LogRequired(this, message);
        }
        
        private void LogException(string sourceDescription, Exception ex)
        {
            if (null != LogExceptionRequired)
                LogExceptionRequired(this, sourceDescription, ex);
        }

        /// <summary>
        /// Takes the exception first, but passes the source description first to the event.
        /// </summary>
        private void LogAndCollectException(System.Exception ex, string sourceDescription)
        {
            if (LogAndCollectExceptionRequired != null)
                LogAndCollectExceptionRequired(this, sourceDescription, ex);
        }
        #endregion

        #region items manager helpers
        private void SetItemManagerVisible(bool visible)
        {
            _theItemManagerInstance.ItemManagerControl.Visible = visible;
        }

        /// <summary>
        /// Hides the add, add-page, move-up, move-down and remove buttons. Rename, remove-page and
        /// remove-all are not changed here.
        /// </summary>
        private void SetItemManagerButtonsVisibility(bool visible)
        {
            _theItemManagerInstance.ItemManagerControl.SetAddButtonVisibility(visible);
            _theItemManagerInstance.ItemManagerControl.SetAddPageButtonVisibility(visible);
            _theItemManagerInstance.ItemManagerControl.SetMoveDownButtonVisibility(visible);
            _theItemManagerInstance.ItemManagerControl.SetMoveUpButtonVisibility(visible);
            _theItemManagerInstance.ItemManagerControl.SetRemoveButtonVisibility(visible);
        }
        #endregion

        /// <summary>
        /// True when the container or any child manager needs a call marshalled to its UI thread,
        /// so callers should Invoke before using this manager.
        /// </summary>
        public bool GetInvokeRequired()
        {
            return _grid.InvokeRequired 
                || _theGridManagerInstance.GetInvokeRequired() 
                || _theItemManagerInstance.GetInvokeRequired() 
                || _theTabManagerInstance.GetInvokeRequired();
        }
    }
}
