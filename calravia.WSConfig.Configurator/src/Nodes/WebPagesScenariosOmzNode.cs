/*
 * The OMZ variant of the scenarios node. It reuses the base node's data, tab handling,
 * button-state rules and handlers, but builds an OMZ grid. It shows move-up and move-down buttons
 * instead of the second add button, and it allows the tabs to be reordered. The move handlers
 * shift the first selected scenario within the selected page and keep the moved row selected.
 * PageMoved reorders the data pages to follow the tab strip and rebinds the grid.
 */
using System;
using System.Windows.Forms;
using CalraVia.Configurators.Common.Entities.WebPages;
using DevComponents.DotNetBar;
using calravia.WSConfig.Configurator.Resources.Languages;
using calravia.WSConfig.Configurator.Utilities;
using CalraVia.GUI.CommonComponents.Grids.Misc;
using CalraVia.GUI.CommonComponents.Grids;
using calravia.WSConfig.Configurator.Project;
using CalraVia.Core.Exceptions;
using CalraVia.Core.Validation.NodeListValidation;
using CalraVia.GUI.CommonComponents.Grids.GridEXes;
using CalraVia.Configurators.Common.Entities;
using calravia.WSConfig.Configurator.StaticManagers;
using static calravia.WSConfig.Configurator.Project.WSConfigProject;
using calravia.WSConfig.Common.StaticManagers;
using Janus.Windows.GridEX;

namespace calravia.WSConfig.Configurator.Nodes
{
    internal class WebPagesScenariosOmzNode : WebPagesScenariosNode
    {
        /// <summary>
        /// This constant has the same value as the base class's private name, which is not visible
        /// here.
        /// </summary>
        private const string _name = "scenarios";

        /// <summary>
        /// Follows the base sequence. The inherited Add handler still chooses the scenario kind
        /// from the runtime type of _data, not from this node's type.
        /// </summary>
        internal override void BuildNode()
        {
            try
            {
                _view = new WebPagesScenariosOmzGridEx(_name, _imageList);
                if (_data.Pages.Count > 0) { _view.SetData(_data.Pages[0].Items); }

                ItemManager =
                    new BTItemManager
                    (
                        BTItemManager.VisibleButtons.AddButton |
                        BTItemManager.VisibleButtons.RemoveAllButton |
                        BTItemManager.VisibleButtons.RemoveButton |
                        BTItemManager.VisibleButtons.AddTabButton |
                        BTItemManager.VisibleButtons.RemoveTabButton |
                        BTItemManager.VisibleButtons.RenameTabButton |
                        BTItemManager.VisibleButtons.MoveUpButton |
                        BTItemManager.VisibleButtons.MoveDownButton
                    );

                PageManager = new BTPageManager();

                // The second tooltip is empty because the second add button is not shown; the move
                // tooltips come last.
                ItemManager.SetToolTipTexts
                    (
                        Lang.itemManager_scenario_add_toolTip,
                        string.Empty,
                        Lang.itemManager_scenario_remove_toolTip,
                        Lang.itemManager_scenario_removeAll_toolTip,
                        Lang.itemManager_addPage_toolTip,
                        Lang.itemManager_removePage_toolTip,
                        Lang.itemManager_renamePage_toolTip,
                        string.Empty,
                        Lang.itemManager_moveUp_toolTip,
                        Lang.itemManager_moveDown_toolTip
                    );

                AppHelper.TreeManager.SetTreeNodeElementNumber(this, Lang.treeView_scenarios, _data.Pages.Count);

                InitPageManager();
                UpdateItemManager();

                AssignEventhandlers();
                // The move handlers are added after the base subscriptions, so AssignEventhandlers
                // must still be called only once.
                ItemManager.MoveUpClick += new BTItemManager.EventHandler(ItemManager_MoveUpClick);
                ItemManager.MoveDownClick += new BTItemManager.EventHandler(ItemManager_MoveDownClick);

                // Tab reordering is enabled only after the tabs have been filled from the data.
                PageManager.PageMoved += new BTPageManager.PageMovedEventHandler(PageManager_PageMoved);
                PageManager.CanReorderTabs = true;

                _view.Draw(_nodeAtt.Label);
            }
            catch
            {
                ExceptionManager.Manage
                    (
                        new BTException((int)ErrorCodes.unableToBuildNode),
                        "[WebPagesScenariosOmzNode][BuildNode]"
                    );
            }
        }

        /// <summary>
        /// After the data is reordered, the grid is bound to the page at the tab's new index,
        /// redrawn, and a modification is reported.
        /// </summary>
        void PageManager_PageMoved(object sender, DevComponents.DotNetBar.TabStripTabMovedEventArgs e)
        {
            _data.MovePage(e.NewIndex, e.OldIndex);
            _view.SetData(_data.Pages[e.NewIndex].Items);

            _view.Draw(_nodeAtt.Label);

            AppHelper.GetProject().ReportModifications();
        }

        /// <summary>
        /// Does nothing when no row is selected. The first selected row's data is cast to
        /// PPTScenario, and this cast throws for any other type.
        /// </summary>
        private void ItemManager_MoveDownClick(object sender, EventArgs e)
        {
            if (((GridEX)_view).SelectedItems.Count == 0) { return; }

            PPTScenario pptScenario = 
                (PPTScenario)((GridEX)_view).SelectedItems[0].GetRow().DataRow;

            int selectedPosition = ((GridEX)_view).SelectedItems[0].Position;

            bool executionResult = 
                _data.Pages[PageManager.SelectedPageIndex].MoveDownScenario(pptScenario);

            // When the page refuses the move, the grid and the selection are left as they are.
            if (!executionResult) { return; }

            ((GridEX)_view).Refetch();
            ((GridEX)_view).SelectedItems.Clear();
            ((GridEX)_view).SelectedItems.Add(selectedPosition + 1);

            AppHelper.GetProject().ReportModifications();
            UpdateItemManager();
        }

        /// <summary>
        /// Mirror of ItemManager_MoveDownClick, moving the scenario up one place.
        /// </summary>
        private void ItemManager_MoveUpClick(object sender, EventArgs e)
        {
            if (((GridEX)_view).SelectedItems.Count == 0) { return; }

            PPTScenario pptScenario = 
                (PPTScenario)((GridEX)_view).SelectedItems[0].GetRow().DataRow;

            int selectedPosition = ((GridEX)_view).SelectedItems[0].Position;

            bool executionResult = 
                _data.Pages[PageManager.SelectedPageIndex].MoveUpScenario(pptScenario);

            if (!executionResult) { return; }

            ((GridEX)_view).Refetch();
            ((GridEX)_view).SelectedItems.Clear();
            ((GridEX)_view).SelectedItems.Add(selectedPosition - 1);

            AppHelper.GetProject().ReportModifications();
            UpdateItemManager();
        }
    }
}
