/*
 * Edits the project's camera pages as tabs, each holding a grid of cameras. InitNode takes the
 * camera page collection from the project, and BuildNode then creates the grid, a tab strip
 * (PageManager) and a button bar (ItemManager) and wires their events. DrawNode places those three
 * controls in the work area. Each handler changes the page data first, then rebinds or refetches
 * the grid, reports the project as modified and calls UpdateItemManager so the buttons match the
 * page and camera limits. InitNode must run before BuildNode, and BuildNode before DrawNode,
 * because each one uses what the previous one set up.
 */
using System.Windows.Forms;
using CalraVia.Configurators.Common.Entities.WebPages;
using CalraVia.Core.Exceptions;
using CalraVia.GUI.CommonComponents.Grids;
using CalraVia.GUI.CommonComponents.Grids.GridEXes;
using CalraVia.GUI.CommonComponents.Grids.Misc;
using calravia.WSConfig.Common;
using calravia.WSConfig.Common.StaticManagers;
using calravia.WSConfig.Configurator.Project;
using calravia.WSConfig.Configurator.Resources.Languages;
using calravia.WSConfig.Configurator.StaticManagers;
using calravia.WSConfig.Configurator.Utilities;
using DevComponents.DotNetBar;
using Janus.Windows.GridEX;

namespace calravia.WSConfig.Configurator.Nodes
{
    ///<summary> Node defining the OMZ cameras</summary>
    internal class WebPagesCamerasOmzNode : BTTreeNode
    {
        #region Constants
        /// <summary>
        /// UpdateItemManager compares the selected page's camera count to this value and disables
        /// the remove buttons when the page has exactly one camera.
        /// </summary>
        private const int _minItemNumberOnPage = 1;
        /// <summary>
        /// When the selected page holds exactly this many cameras, UpdateItemManager disables both
        /// add buttons.
        /// </summary>
        private const int _maxItemNumberOnPage = 8;
        private const int _minPageNumber = 0;
        /// <summary>
        /// When the page count equals this value, UpdateItemManager disables the add-page button.
        /// </summary>
        private const int _maxPageNumber = 9;
        private const string _name = "cameras";
        private const string _imageKey = "cameras";
        #endregion

        #region Fields
        /// <summary>
        /// Every handler indexes Pages with PageManager.SelectedPageIndex, so the tab order and the
        /// page order in this collection must stay the same.
        /// </summary>
        protected WSConfigProject.CamerasOmzNode _data;
        #endregion

        #region Constructors
        internal WebPagesCamerasOmzNode()
            : base(_name, Lang.treeView_cameras, _imageKey, AppHelper.TreeManager.GetTreeImage(_imageKey))
        { }
        #endregion

        #region Properties
        /// <summary>
        /// Returns null until BuildNode has created the grid.
        /// </summary>
        internal override IBTView View { get { return _view; } }
        private BTItemManager ItemManager { get; set; }
        private BTPageManager PageManager { get; set; }
        #endregion

        #region Public methods
        internal override NodeAttributes GetNodeAttributes()
        {
            return _nodeAtt;
        }

        /// <summary>
        /// Any failure while reading the project is logged and rethrown as a BTException with the
        /// unableToInitNode code.
        /// </summary>
        internal override void InitNode()
        {
            try
            {
                _data = AppHelper.GetProject().CamerasOmz;
            }
            catch (System.Exception ex)
            {
                LogManager.LogException(ex, "[WebPagesCamerasOmzNode][InitNode]");
                throw new BTException((int)ErrorCodes.unableToInitNode);
            }
        }

        /// <summary>
        /// Exceptions are not rethrown here; they are passed to ExceptionManager, so a failure can
        /// leave the node only partly built.
        /// </summary>
        internal override void BuildNode()
        {
            try
            {
                // Create the view and set its data
                _view = new WebPagesCamerasOmzGridEx(_name, _imageList);
                // Only the first page is bound at first, which matches InitPageManager selecting
                // tab 0; with no pages the grid gets no data.
                if (_data.Pages.Count > 0) _view.SetData(_data.Pages[0].Items);

                ItemManager = new BTItemManager((BTItemManager.VisibleButtons.AddButton | BTItemManager.VisibleButtons.RemoveButton | 
                    BTItemManager.VisibleButtons.AddTabButton | 
                    BTItemManager.VisibleButtons.RemoveTabButton | BTItemManager.VisibleButtons.RenameTabButton | 
                    BTItemManager.VisibleButtons.MoveUpButton | BTItemManager.VisibleButtons.MoveDownButton));

                PageManager = new BTPageManager();
                ItemManager.SetToolTipTexts(Lang.itemManager_camera_add_toolTip, string.Empty,
                Lang.itemManager_camera_remove_toolTip, Lang.itemManager_camera_removeAll_toolTip,
                Lang.itemManager_addPage_toolTip, Lang.itemManager_removePage_toolTip,
                Lang.itemManager_renamePage_toolTip, string.Empty, Lang.itemManager_moveUp_toolTip, Lang.itemManager_moveDown_toolTip);

                // The number shown on the tree node is the page count, not the camera count.
                AppHelper.TreeManager.SetTreeNodeElementNumber(this, Lang.treeView_cameras, _data.Pages.Count);
                
                // InitPageManager must run before UpdateItemManager, which reads
                // SelectedPageIndex. The event handlers are attached afterwards, so selecting tab
                // 0 during setup does not call _pageManager_SelectedIndexChanged.
                InitPageManager();
                UpdateItemManager();
                AssignEventhandlers();

                // The move handlers are attached here rather than in AssignEventhandlers.
                ItemManager.MoveUpClick += new BTItemManager.EventHandler(ItemManager_MoveUpClick);
                ItemManager.MoveDownClick += new BTItemManager.EventHandler(ItemManager_MoveDownClick);
                PageManager.PageMoved += new BTPageManager.PageMovedEventHandler(PageManager_PageMoved);
                PageManager.CanReorderTabs = true;

                // Draw object
                _view.Draw(_nodeAtt.Label);
            }
            catch
            {
                ExceptionManager.Manage(
                    new BTException((int)ErrorCodes.unableToBuildNode),
                    "[WebPagesCamerasOmzNode][BuildNode]");
            }
        }

        /// <summary>
        /// Connects the add, remove, page and tab-selection events to the handlers below; BuildNode
        /// calls it once.
        /// </summary>
        protected void AssignEventhandlers()
        {
            ItemManager.AddClick += new BTItemManager.EventHandler(_itemManager_AddClick);
            ItemManager.RemoveClick += new BTItemManager.EventHandler(_itemManager_RemoveClick);
            ItemManager.RemoveAllClick += new BTItemManager.EventHandler(_itemManager_RemoveAllClick);
            ItemManager.AddPageClick += new BTItemManager.EventHandler(_itemManager_AddPageClick);
            ItemManager.RemovePageClick += new BTItemManager.EventHandler(_itemManager_RemovePageClick);
            ItemManager.RenamePageClick += new BTItemManager.EventHandler(_itemManager_RenamePageClick);
            PageManager.SelectedIndexChanged += new BTPageManager.EventHandler(_pageManager_SelectedIndexChanged);
        }

        // Called when we reorder camera tabs
        private void PageManager_PageMoved(object sender, TabStripTabMovedEventArgs e)
        {
            // The new index is passed first. The grid is then rebound to the page now at NewIndex,
            // which is the tab that was dragged.
            _data.MovePage(e.NewIndex, e.OldIndex);
            _view.SetData(_data.Pages[e.NewIndex].Items);
            _view.Draw(_nodeAtt.Label);
            AppHelper.GetProject().ReportModifications();
        }
        #endregion

        #region Private methods
        private void _itemManager_AddClick(object sender, System.EventArgs e)
        {
            // The description is numbered from the current count plus one; for example, a page
            // holding 3 cameras gets a new camera described with 4.
            OmzCamera data = new OmzCamera(Lang.description_camerasFormat(_data.Pages[PageManager.SelectedPageIndex].Items.Count + 1));
            _data.Pages[PageManager.SelectedPageIndex].AddCamera(data);
            // Note that _view is equal to _data.Pages[PageManager.SelectedPageIndex].Items so no need to change the data source
            ((BTGridEx)_view).Refetch();
            AppHelper.GetProject().ReportModifications();
            UpdateItemManager();
        }

        /// <summary>
        /// Deleting is switched on only for the length of this call; the finally block switches it
        /// off again whether or not Delete throws.
        /// </summary>
        private void _itemManager_RemoveClick(object sender, System.EventArgs e)
        {
            try
            {
                ((BTGridEx)_view).AllowDelete = InheritableBoolean.True;
                ((BTGridEx)_view).Delete();
                AppHelper.GetProject().ReportModifications();
                UpdateItemManager();
            }
            finally
            {
                ((BTGridEx)_view).AllowDelete = InheritableBoolean.False;
		    }
	    }

        private void _itemManager_RemoveAllClick(object sender, System.EventArgs e)
        {
            // Any answer other than Yes leaves the page unchanged.
            if (MessageBox.Show(Lang.mainForm_message_confirmCancel, AppAttributes.SoftwareFriendlyName,
                     MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation) != DialogResult.Yes) return;

            try
            {
                ((BTGridEx)_view).AllowDelete = InheritableBoolean.True;
                // Every row is selected by position before Delete, so the whole page is emptied in
                // one call.
                foreach (GridEXRow row in ((BTGridEx)_view).GetRows()) ((BTGridEx)_view).SelectedItems.Add(row.Position);
                ((BTGridEx)_view).Delete();
                AppHelper.GetProject().ReportModifications();
                UpdateItemManager();
            }
            finally
            {
                ((BTGridEx)_view).AllowDelete = InheritableBoolean.False;
            }
        }

        // Called when the Add page function is selected in the item manager
        private void _itemManager_AddPageClick(object sender, System.EventArgs e)
        {
            // The page is added to the data and to the tab strip with the same name, which keeps
            // both lists in step. The grid is then bound to whichever page the tab strip reports
            // as selected.
            _data.AddPage(Lang.genericText_page);
            PageManager.AddPage(Lang.genericText_page);
            _view.SetData(_data.Pages[PageManager.SelectedPageIndex].Items);

            // Add a record to the new page
            _itemManager_AddClick(this, null); 
            _view.Draw(_nodeAtt.Label);
            ((BTGridEx)_view).Refetch();

            AppHelper.GetProject().ReportModifications();
            UpdateItemManager();
            // Refreshes the page count shown on the tree node.
            AppHelper.TreeManager.SetTreeNodeElementNumber(this, Lang.treeView_cameras, _data.Pages.Count);
        }

        // Called when the Remove page function is selected in the item manager
        private void _itemManager_RemovePageClick(object sender, System.EventArgs e)
        {
            // The data page is removed before the tab, while SelectedPageIndex still points at the
            // page being removed.
            _data.RemovePage(PageManager.SelectedPageIndex);
            PageManager.RemovePage();

            // With no pages left, the grid is cleared so it does not keep showing the rows of the
            // removed page.
            if (_data.Pages.Count == 0)
            {
                _view.SetData(null);
                _view.Draw(_nodeAtt.Label);
                ((BTGridEx)_view).Refetch();
            }

            AppHelper.GetProject().ReportModifications();
            UpdateItemManager();
            AppHelper.TreeManager.SetTreeNodeElementNumber(this, Lang.treeView_cameras, _data.Pages.Count);
        }

        // Called when the Rename page function is selected in the item manager
        private void _itemManager_RenamePageClick(object sender, System.EventArgs e)
        {
            // The dialog opens with the current tab name filled in.
            PageNameForm renameForm = new PageNameForm(PageManager.SelectedPageName, false);
            renameForm.ShowDialog();

            // Only Cancel stops the rename; any other dialog result applies the name to both the
            // data and the tab.
            if (renameForm.DialogResult == DialogResult.Cancel) return;
            _data.Pages[PageManager.SelectedPageIndex].Description = renameForm.PageName;
            PageManager.RenameSelectedPage(renameForm.PageName);

            AppHelper.GetProject().ReportModifications();
        }

        /// <summary>
        /// Rebinds the grid to the newly selected page and recomputes which buttons are enabled.
        /// </summary>
        private void _pageManager_SelectedIndexChanged(object sender, PageManagerEventArgs e)
        {
            // -1: the last page was removed and no tab is left.
            if (PageManager.SelectedPageIndex != -1) _view.SetData(_data.Pages[PageManager.SelectedPageIndex].Items);
            // The grid is redrawn even when no page is bound.
            _view.Draw(_nodeAtt.Label);
            UpdateItemManager();
        }
        
        /// <summary>
        /// Uses only the first selected row. Its position is saved before the move so the selection
        /// can follow the camera.
        /// </summary>
        private void ItemManager_MoveDownClick(object sender, System.EventArgs e)
        {
            if (((BTGridEx)_view).SelectedItems.Count == 0)
            {
                return;
            }
            OmzCamera data = (OmzCamera)((BTGridEx)_view).SelectedItems[0].GetRow().DataRow;
			int position = ((BTGridEx)_view).SelectedItems[0].Position;
            // MoveDownCamera returns false when the camera was not moved; in that case nothing is
            // refreshed or reported.
            bool condition = _data.Pages[PageManager.SelectedPageIndex].MoveDownCamera(data);
            if (!condition)
            {
                return;
            }
            ((BTGridEx)_view).Refetch();
            ((BTGridEx)_view).SelectedItems.Clear();
            ((BTGridEx)_view).SelectedItems.Add(position + 1);
            // The selection was set to position + 1 above; for example, a camera at row 2 ends up
            // selected at row 3.
            AppHelper.GetProject().ReportModifications();
            UpdateItemManager();
        }
        
        /// <summary>
        /// Mirrors ItemManager_MoveDownClick: the first selected camera moves up one place and the
        /// selection follows it to position - 1.
        /// </summary>
        private void ItemManager_MoveUpClick(object sender, System.EventArgs e)
        {
            if (((BTGridEx)_view).SelectedItems.Count == 0)
            {
                return;
            }
            OmzCamera data = (OmzCamera)((BTGridEx)_view).SelectedItems[0].GetRow().DataRow;
			int position = ((BTGridEx)_view).SelectedItems[0].Position;
            // When MoveUpCamera returns false, the grid, the selection and the project state are
            // left as they were.
            bool condition = _data.Pages[PageManager.SelectedPageIndex].MoveUpCamera(data);
            if (!condition)
            {
                return;
            }
            ((BTGridEx)_view).Refetch();
            ((BTGridEx)_view).SelectedItems.Clear();
            ((BTGridEx)_view).SelectedItems.Add(position - 1);
            AppHelper.GetProject().ReportModifications();
            UpdateItemManager();
        }
        #endregion

        #region Draw node methods
        /// <summary>
        /// Redraws the grid, then passes the grid, tab strip and button bar to the area manager at
        /// second arguments 0, 1 and 2. Errors are reported with the unableToDrawNode code.
        /// </summary>
        internal override void DrawNode()
        {
            try
            {
                // Draw the grid
                _view.Draw(_nodeAtt.Label);

                // Assign grid and Item managers to Global Area
                AppHelper.AreaManager.DrawGrid(_view, 0, 0, 1);
                AppHelper.AreaManager.DrawPageManager(PageManager, 0, 1, 1);
                AppHelper.AreaManager.DrawItemManager(ItemManager, 0, 2, 1);
            }
            catch
            {
                ExceptionManager.Manage(
                    new BTException((int)ErrorCodes.unableToDrawNode),
                    "[WebPagesCamerasOmzNode][DrawNode]");
            }
        }
        #endregion

        #region Protected methods
        /// <summary>
        /// Adds one tab per data page, in order, so a tab's index equals its page's index.
        /// </summary>
        protected void InitPageManager()
        {
            foreach (CameraInnerWebPage item in _data.Pages)
                PageManager.AddPage(item.Description);
            if (_data.Pages.Count > 0) PageManager.SelectedPageIndex = 0;
        }

        /// <summary>
        /// Recomputes which buttons are enabled from the page count and from the camera count on
        /// the selected page. With 4 cameras, every item button is on; with 1 camera, the remove
        /// buttons are off; with 8 cameras, both add buttons are off.
        /// </summary>
        protected void UpdateItemManager()
        {
            // Reset to default
            ItemManager.SetAddPageButtonEnabling(true);
            ItemManager.SetRemovePageButtonEnabling(true);

            // Rename needs a selected tab and at least one page.
            ItemManager.SetRenamePageButtonEnabling((PageManager.SelectedPageIndex != -1) && (_data.Pages.Count != 0));

            // With no pages, only adding a page is allowed. At 9 pages, adding a page is blocked
            // but removing one is still allowed.
            if (_data.Pages.Count == 0)
            {
                ItemManager.SetAddPageButtonEnabling(true);
                ItemManager.SetRemovePageButtonEnabling(false);
            }
            else if (_data.Pages.Count == _maxPageNumber)
            {
                ItemManager.SetAddPageButtonEnabling(false);
                ItemManager.SetRemovePageButtonEnabling(true);
            }

            // If a page is selected
            if ((PageManager.SelectedPageIndex != -1) && (_data.Pages.Count != 0))
            {
                ItemManager.SetAddButtonEnabling(true);
                ItemManager.SetAdd2ButtonEnabling(true);
                ItemManager.SetMoveUpButtonEnabling(true);
                ItemManager.SetMoveDownButtonEnabling(true);

                ItemManager.SetRemoveButtonsEnabling(true);

                // One row must be present
                if (_data.Pages[PageManager.SelectedPageIndex].Items.Count == _minItemNumberOnPage)
                {
                    ItemManager.SetAddButtonEnabling(true);
                    ItemManager.SetAdd2ButtonEnabling(true);
                    ItemManager.SetRemoveButtonsEnabling(false);
                }

                if (_data.Pages[PageManager.SelectedPageIndex].Items.Count == _maxItemNumberOnPage)
                {
                    ItemManager.SetAddButtonEnabling(false);
                    ItemManager.SetAdd2ButtonEnabling(false);
                    ItemManager.SetRemoveButtonsEnabling(true);
                }
            }
            else
            {
                // With no page selected there is no page for the item buttons to act on, so all of
                // them are disabled.
                ItemManager.SetAddButtonEnabling(false);
                ItemManager.SetAdd2ButtonEnabling(false);
                ItemManager.SetMoveUpButtonEnabling(false);
                ItemManager.SetMoveDownButtonEnabling(false);
                ItemManager.SetRemoveButtonsEnabling(false);
            }
        }
        #endregion

        #region IBTNodeValidation methods
        /////<summary> Executes validation of the Node</summary>
        internal override bool CheckValidity(ValidityCheckModes validityCheckMode, out CalraVia.Core.Validation.NodeListValidation.NodeStatus nodeStatus)
        {
            try
            {
                // Validation is delegated to the grid. An exception is logged and rethrown as a
                // BTException with the unableToCheckNode code.
                return _view.CheckValidity(validityCheckMode, out nodeStatus);
            }
            catch (System.Exception ex)
            {
                LogManager.LogException(ex, "[WebPagesCamerasOmzNode][DoCrossChecks]");
                throw new BTException((int)ErrorCodes.unableToCheckNode);
            }
        }
        #endregion

        #region Check cross validity methods
        /// <summary>
        /// The node declares no dependencies on other nodes.
        /// </summary>
        internal override void DefineNodeDependencies()
        {
            // do nothing
        }
        #endregion
    }
}
