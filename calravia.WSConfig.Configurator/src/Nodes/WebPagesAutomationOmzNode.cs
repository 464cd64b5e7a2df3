/*
 * Adds reordering of items within a page and of page tabs to the automation node. Its BuildNode
 * repeats the base setup with the Omz grid, the move up and move down buttons and their tooltips,
 * and attaches the base handlers through AssignEventhandlers. It then adds its own move handlers
 * and enables tab dragging. Each move handler changes the order in _data first, then rebinds or
 * refetches the grid and reports the modification.
 */
using System;
using CalraVia.Configurators.Common.Entities.WebPages;
using CalraVia.Core.Exceptions;
using CalraVia.GUI.CommonComponents.Grids.GridEXes;
using CalraVia.GUI.CommonComponents.Grids.Misc;
using calravia.WSConfig.Configurator.Resources.Languages;
using calravia.WSConfig.Configurator.Utilities;
using calravia.WSConfig.Configurator.Project;

namespace calravia.WSConfig.Configurator.Nodes
{
    internal class WebPagesAutomationOmzNode : WebPagesAutomationNode
    {
        private const string _name = "automation";

        internal override void BuildNode()
        {
            try
            {
                _view = new WebPagesAutomationOmzGridEx(_name, _imageList);
                if (_data.Pages.Count > 0)
                {
                    _view.SetData(_data.Pages[0].Items);
                }

                ItemManager = new BTItemManager(BTItemManager.VisibleButtons.AddButton
                    | BTItemManager.VisibleButtons.RemoveButton
                    | BTItemManager.VisibleButtons.RemoveAllButton
                    | BTItemManager.VisibleButtons.AddTabButton
                    | BTItemManager.VisibleButtons.RemoveTabButton
                    | BTItemManager.VisibleButtons.RenameTabButton
                    | BTItemManager.VisibleButtons.MoveUpButton
                    | BTItemManager.VisibleButtons.MoveDownButton
                    );

                PageManager = new BTPageManager();

                ItemManager.SetToolTipTexts(
                    Lang.itemManager_automation_add_toolTip,
                    "",
                    Lang.itemManager_automation_remove_toolTip,
                    Lang.itemManager_automation_removeAll_toolTip,
                    Lang.itemManager_addPage_toolTip,
                    Lang.itemManager_removePage_toolTip,
                    Lang.itemManager_renamePage_toolTip,
                    "",
                    Lang.itemManager_moveUp_toolTip,
                    Lang.itemManager_moveDown_toolTip
                    );

                AppHelper.TreeManager.SetTreeNodeElementNumber(this, Lang.treeView_automation, _data.Pages.Count);


                InitPageManager();
                UpdateItemManager();

                AssignEventhandlers();

                // The move handlers are attached after the base ones, and tab reordering is
                // switched on after PageMoved has its handler, which keeps _data in step with the
                // tabs.
                ItemManager.MoveUpClick += ItemManager_MoveUpClick;
                ItemManager.MoveDownClick += ItemManager_MoveDownClick;

                PageManager.PageMoved += PageManager_PageMoved;
                PageManager.CanReorderTabs = true;

                _view.Draw(_nodeAtt.Label);
            }
            catch
            {
                StaticManagers.ExceptionManager.Manage(new BTException((int)StaticManagers.ErrorCodes.unableToBuildNode),
                    "[WebPagesAutomationOmzNode][BuildNode]");
            }
        }


        /// <summary>
        /// Mirrors a dragged tab in the page data and shows the moved page's items. For example,
        /// dragging the first tab to third place gives OldIndex 0 and NewIndex 2, and the grid then
        /// shows the page now at index 2.
        /// </summary>
        private void PageManager_PageMoved(object sender, DevComponents.DotNetBar.TabStripTabMovedEventArgs e)
        {
            _data.MovePage(e.NewIndex, e.OldIndex);
            _view.SetData(_data.Pages[e.NewIndex].Items);
            _view.Draw(_nodeAtt.Label);
            AppHelper.GetProject().ReportModifications();
        }

        /// <summary>
        /// Moves the first selected item one place down within the selected page; without a
        /// selection nothing happens.
        /// </summary>
        private void ItemManager_MoveDownClick(object sender, EventArgs e)
        {
            if (((BTGridEx)_view).SelectedItems.Count == 0)
            {
                return;
            }

            Automation item = (Automation)((BTGridEx)_view).SelectedItems[0].GetRow().DataRow;
            // The grid position is read before the refetch because the selection is cleared
            // afterwards and must be rebuilt from this value.
            int gridExItemIndex = ((BTGridEx)_view).SelectedItems[0].Position;

            bool moved = _data.Pages[PageManager.SelectedPageIndex].MoveDownAutomation(item);

            // A false result leaves the grid and project untouched. Otherwise the grid is
            // refetched and the selection moved one row down to follow the item, e.g. from
            // position 2 to 3.
            if (!moved)
            {
                return;
            }

            ((BTGridEx)_view).Refetch();
            ((BTGridEx)_view).SelectedItems.Clear();
            ((BTGridEx)_view).SelectedItems.Add(gridExItemIndex + 1);
            AppHelper.GetProject().ReportModifications();
            UpdateItemManager();
        }

        /// <summary>
        /// Same steps as moving down, but the page's MoveUpAutomation is used and the selection
        /// follows the item one row up, e.g. from position 2 to 1.
        /// </summary>
        private void ItemManager_MoveUpClick(object sender, EventArgs e)
        {
            if (((BTGridEx)_view).SelectedItems.Count == 0)
            {
                return;
            }

            Automation item = (Automation)((BTGridEx)_view).SelectedItems[0].GetRow().DataRow;
            int gridExItemIndex = ((BTGridEx)_view).SelectedItems[0].Position;

            bool moved = _data.Pages[PageManager.SelectedPageIndex].MoveUpAutomation(item);

            if (!moved)
            {
                return;
            }

            ((BTGridEx)_view).Refetch();
            ((BTGridEx)_view).SelectedItems.Clear();
            ((BTGridEx)_view).SelectedItems.Add(gridExItemIndex - 1);
            AppHelper.GetProject().ReportModifications();
            UpdateItemManager();
        }
    }
}
