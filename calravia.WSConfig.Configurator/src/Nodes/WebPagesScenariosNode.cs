/*
 * A tree node that shows the project's scenarios as tabbed pages, each page holding a grid of
 * scenario items. InitNode takes the scenarios data from the project, and BuildNode then reads it
 * to create the grid view, the button bar (ItemManager) and the tab strip (PageManager), so
 * InitNode must run first. BuildNode also fills one tab per page, sets the button states and wires
 * the handlers. DrawNode must run after BuildNode, because it places the grid, tab strip and
 * buttons in the area. Every handler changes the page of _data at PageManager.SelectedPageIndex,
 * refreshes the grid, reports a modification to the project and recomputes the button states
 * through UpdateItemManager.
 */
using System;
using System.Windows.Forms;
using CalraVia.Configurators.Common.Entities.WebPages;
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
using DevComponents.DotNetBar;
using Janus.Windows.GridEX;

namespace calravia.WSConfig.Configurator.Nodes
{
    internal class WebPagesScenariosNode : BTTreeNode
    {
        #region Constants
        // note that page numbers etc. are zero-based in our case
        private const int _minItemNumberOnPage = 1;
        /// <summary>
        /// Item limit per page that UpdateItemManager checks: when a page holds this many items,
        /// both add buttons are disabled.
        /// </summary>
        private const int _maxItemNumberOnPage = 10;
        private const int _minPageNumber = 0;
        /// <summary>
        /// UpdateItemManager compares the page count with this value: at 9 pages the add-page
        /// button is disabled.
        /// </summary>
        private const int _maxPageNumber = 9;

        private const string _name = "scenarios";
        private const string _imageKey = "scenarios";
        #endregion

        #region Members
        /// <summary>
        /// Scenarios data from the project, set in InitNode and shared with the subclass;
        /// _itemManager_AddClick checks its runtime type to choose which kind of scenario to
        /// create.
        /// </summary>
        protected calravia.WSConfig.Configurator.Project.WSConfigProject.ScenariosNode _data;
        #endregion

        #region Constructors
        internal WebPagesScenariosNode()
            : base
            (_name,
            Lang.treeView_scenarios,
            _imageKey,
            AppHelper.TreeManager.GetTreeImage(_imageKey))
        { }
        #endregion

        #region BTNode Members
        /// <summary>
        /// Returns the grid built in BuildNode, so it is only available after BuildNode has run.
        /// </summary>
        internal override IBTView View
        {
            get { return _view; }
        }

        protected BTItemManager ItemManager
        {
            get;
            set;
        }

        protected BTPageManager PageManager
        {
            get;
            set;
        }

        internal override NodeAttributes GetNodeAttributes()
        {
            return _nodeAtt;
        }

        internal override void InitNode()
        {
            try
            {
                // The original exception is only logged; the BTException that is thrown carries
                // just the init error code.
                _data = AppHelper.GetProject().Scenarios;
            }
            catch (Exception ex)
            {
                LogManager.LogException(ex, "[WebPagesScenariosNode][InitNode]");
                throw new BTException((int)ErrorCodes.unableToInitNode);
            }
        }

        internal override void BuildNode()
        {
            try
            {
                _view = new WebPagesScenariosGridEx(_name, _imageList);
                // At first the grid shows only the first page's items; with no pages the grid gets
                // no data here.
                if (_data.Pages.Count > 0) { _view.SetData(_data.Pages[0].Items); }

                // The button flags are OR-ed together; this node shows no move-up or move-down
                // buttons.
                ItemManager =
                    new BTItemManager
                    (
                        BTItemManager.VisibleButtons.AddButton |
                        BTItemManager.VisibleButtons.RemoveAllButton |
                        BTItemManager.VisibleButtons.RemoveButton |
                        BTItemManager.VisibleButtons.AddItem2 |
                        BTItemManager.VisibleButtons.AddTabButton |
                        BTItemManager.VisibleButtons.RemoveTabButton |
                        BTItemManager.VisibleButtons.RenameTabButton
                    );

                PageManager = new BTPageManager();

                // The tooltip texts are passed by position, with an empty text in last place.
                ItemManager.SetToolTipTexts
                    (
                        Lang.itemManager_scenario_add_toolTip,
                        Lang.itemManager_scenario_add2_toolTip,
                        Lang.itemManager_scenario_remove_toolTip,
                        Lang.itemManager_scenario_removeAll_toolTip,
                        Lang.itemManager_addPage_toolTip,
                        Lang.itemManager_removePage_toolTip,
                        Lang.itemManager_renamePage_toolTip,
                        string.Empty
                    );

                // The tree label shows the page count next to the node text.
                AppHelper.TreeManager.SetTreeNodeElementNumber(this, Lang.treeView_scenarios, _data.Pages.Count);

                // InitPageManager must run before UpdateItemManager, because UpdateItemManager
                // reads SelectedPageIndex, and InitPageManager sets it to 0 when pages exist.
                InitPageManager();
                UpdateItemManager();

                // Handlers are attached only after the tabs are filled, so any
                // SelectedIndexChanged raised during setup reaches no handler of this node.
                AssignEventhandlers();

                _view.Draw(_nodeAtt.Label);
            }
            catch
            {
                // The caught exception is not passed on; ExceptionManager receives a new
                // BTException with the build error code and the method tag.
                ExceptionManager.Manage
                    (
                        new BTException((int)ErrorCodes.unableToBuildNode),
                        "[WebPagesScenariosNode][BuildNode]"
                    );
            }
        }

        /// <summary>
        /// Each call adds subscriptions and removes none, so BuildNode calls it once for each new
        /// ItemManager and PageManager.
        /// </summary>
        protected void AssignEventhandlers()
        {
            ItemManager.AddClick += new BTItemManager.EventHandler(_itemManager_AddClick);
            ItemManager.Add2Click += new BTItemManager.EventHandler(_itemManager_Add2Click);
            ItemManager.RemoveClick += new BTItemManager.EventHandler(_itemManager_RemoveClick);
            ItemManager.RemoveAllClick += new BTItemManager.EventHandler(_itemManager_RemoveAllClick);
            ItemManager.AddPageClick += new BTItemManager.EventHandler(_itemManager_AddPageClick);
            ItemManager.RemovePageClick += new BTItemManager.EventHandler(_itemManager_RemovePageClick);
            ItemManager.RenamePageClick += new BTItemManager.EventHandler(_itemManager_RenamePageClick);

            PageManager.SelectedIndexChanged += new BTPageManager.EventHandler(_pageManager_SelectedIndexChanged);
        }

        /// <summary>
        /// The scenario kind follows the runtime type of _data: an OMZ scenarios node gets a
        /// PPTScenario numbered with the project's first free OMZ scenario address, and any other
        /// gets a StandardScenario. The description is numbered Items.Count + 1, so a page with 3
        /// items gets description 4. A tab must be selected, and UpdateItemManager disables Add
        /// when none is.
        /// </summary>
        private void _itemManager_AddClick(object sender, EventArgs e)
        {
            // check for OMZ
            if (_data is calravia.WSConfig.Configurator.Project.WSConfigProject.ScenariosOmzNode)
            {
                PPTScenario pptScenario =
                    new PPTScenario(Lang.description_scenariosFormat(_data.Pages[PageManager.SelectedPageIndex].Items.Count + 1));

                pptScenario.Number =
                    AppHelper.GetProject().WebPages.GetFirstFreeAddress(OmzAddressTypes.Scenario);

                _data.Pages[PageManager.SelectedPageIndex].AddScenario(pptScenario);
            }
            else
            {
                StandardScenario standardScenario =
                    new StandardScenario(Lang.description_scenariosFormat(_data.Pages[PageManager.SelectedPageIndex].Items.Count + 1));

                _data.Pages[PageManager.SelectedPageIndex].AddScenario(standardScenario);
            }

            ((GridEX)_view).Refetch();
            // The grid is refetched before the modification is reported and the buttons are
            // recomputed, so the item-count limits see the new item.
            AppHelper.GetProject().ReportModifications();
            UpdateItemManager();
        }

        /// <summary>
        /// Always adds a PPTScenario, whatever the type of _data, and assigns it no Number.
        /// </summary>
        private void _itemManager_Add2Click(object sender, EventArgs e)
        {
            PPTScenario pptScenario =
                new PPTScenario(Lang.description_scenariosFormat(_data.Pages[PageManager.SelectedPageIndex].Items.Count + 1));

            _data.Pages[PageManager.SelectedPageIndex].AddScenario(pptScenario);
            
            ((GridEX)_view).Refetch();
            AppHelper.GetProject().ReportModifications();
            UpdateItemManager();
        }

        /// <summary>
        /// The grid keeps AllowDelete off. It is switched on only around this Delete of the
        /// selected rows, and the finally block switches it off again even if Delete throws.
        /// </summary>
        private void _itemManager_RemoveClick(object sender, EventArgs e)
        {
            try
            {
                ((GridEX)_view).AllowDelete = Janus.Windows.GridEX.InheritableBoolean.True;
                ((GridEX)_view).Delete();
                AppHelper.GetProject().ReportModifications();

                UpdateItemManager();
            }
            finally
            {
                ((GridEX)_view).AllowDelete = Janus.Windows.GridEX.InheritableBoolean.False;
            }
        }

        private void _itemManager_RemoveAllClick(object sender, EventArgs e)
        {
            // Nothing is removed unless the user answers Yes.
            if (MessageBox.Show
                    (
                        Lang.mainForm_message_confirmCancel,
                        AppAttributes.SoftwareFriendlyName,
                        MessageBoxButtons.YesNo,
                        MessageBoxIcon.Exclamation
                    ) == DialogResult.Yes)
            {
                try
                {
                    ((GridEX)_view).AllowDelete = Janus.Windows.GridEX.InheritableBoolean.True;
                    // Selects every row by its position, so the single Delete that follows removes
                    // them all.
                    foreach (Janus.Windows.GridEX.GridEXRow gridExRow in ((GridEX)_view).GetRows())
                    {
                        ((GridEX)_view).SelectedItems.Add(gridExRow.Position);
                    }
                    ((GridEX)_view).Delete();

                    AppHelper.GetProject().ReportModifications();

                    UpdateItemManager();
                }
                finally
                {
                    ((GridEX)_view).AllowDelete = Janus.Windows.GridEX.InheritableBoolean.False;
                }
            }
        }

        /// <summary>
        /// The data page and the tab are added one after the other, both with the generic page
        /// name, which keeps page indices and tab indices aligned.
        /// </summary>
        private void _itemManager_AddPageClick(object sender, EventArgs e)
        {
            _data.AddPage(Lang.genericText_page);
            PageManager.AddPage(Lang.genericText_page);
            // Binds the grid to the page at SelectedPageIndex as it stands after the tab was
            // added.
            _view.SetData(_data.Pages[PageManager.SelectedPageIndex].Items);

            // Called directly, with no event args, so that the page gets a first scenario on the
            // page now selected.
            _itemManager_AddClick(this, null);

            _view.Draw(_nodeAtt.Label);
            ((GridEX)_view).Refetch();

            AppHelper.GetProject().ReportModifications();

            UpdateItemManager();
            // Refreshes the page count shown in the tree label.
            AppHelper.TreeManager.SetTreeNodeElementNumber(this, Lang.treeView_scenarios, _data.Pages.Count);
        }

        /// <summary>
        /// Removes the data page first and then its tab. Both use the index selected before the
        /// removal.
        /// </summary>
        private void _itemManager_RemovePageClick(object sender, EventArgs e)
        {
            _data.RemovePage(PageManager.SelectedPageIndex);
            PageManager.RemovePage();

            // When the last page is gone, the grid is unbound and redrawn so that no rows of the
            // removed page remain.
            if (_data.Pages.Count == 0)
            {
                _view.SetData(null);
                _view.Draw(_nodeAtt.Label);
                ((GridEX)_view).Refetch();
            }
            AppHelper.GetProject().ReportModifications();

            UpdateItemManager();
            AppHelper.TreeManager.SetTreeNodeElementNumber(this, Lang.treeView_scenarios, _data.Pages.Count);
        }

        /// <summary>
        /// The dialog opens with the selected tab's name.
        /// </summary>
        private void _itemManager_RenamePageClick(object sender, EventArgs e)
        {
            PageNameForm pageNameForm = 
                new PageNameForm(PageManager.SelectedPageName, false);

            pageNameForm.ShowDialog();

            // Cancel leaves both the data and the tab unchanged.
            if (pageNameForm.DialogResult == DialogResult.Cancel) { return; }
            
            // The page description and the tab text are updated together so they stay the same.
            _data.Pages[PageManager.SelectedPageIndex].Description = pageNameForm.PageName;
            PageManager.RenameSelectedPage(pageNameForm.PageName);

            AppHelper.GetProject().ReportModifications();
        }

        private void _pageManager_SelectedIndexChanged(object sender, PageManagerEventArgs e)
        {
            // An index of -1 means no tab is selected; the grid then keeps its current data but is
            // still redrawn, and the buttons are updated.
            if (PageManager.SelectedPageIndex != -1)
            {
                _view.SetData(_data.Pages[PageManager.SelectedPageIndex].Items);
            }

            _view.Draw(_nodeAtt.Label);

            UpdateItemManager();
        }

        internal override void DrawNode()
        {
            try
            {
                // The grid is redrawn before the grid, tab strip and buttons are placed in the
                // area, in that order.
                _view.Draw(_nodeAtt.Label);

                AppHelper.AreaManager.DrawGrid(_view, 0, 0, 1);
                AppHelper.AreaManager.DrawPageManager(PageManager, 0, 1, 1);
                AppHelper.AreaManager.DrawItemManager(ItemManager, 0, 2, 1);
            }
            catch
            {
                ExceptionManager.Manage
                    (
                        new BTException((int)ErrorCodes.unableToDrawNode),
                        "[WebPagesScenariosNode][DrawNode]"
                    );
            }
        }

        /// <summary>
        /// Adds one tab per data page, in data order, titled with the page description, and selects
        /// the first tab when at least one page exists.
        /// </summary>
        protected void InitPageManager()
        {
            foreach (ScenariosInnerWebPage scenariosInnerWebPage in _data.Pages)
            {
                PageManager.AddPage(scenariosInnerWebPage.Description);
            }
            if (_data.Pages.Count > 0)
            {
                PageManager.SelectedPageIndex = 0;
            }
        }

        /// <summary>
        /// Page buttons: Rename needs a selected tab and at least one page. With no pages, Remove
        /// Page is off, and at _maxPageNumber pages (9), Add Page is off. Item buttons: all are on
        /// when a tab is selected and all are off otherwise.
        /// </summary>
        protected void UpdateItemManager()
        {
            ItemManager.SetAddPageButtonEnabling(true);
            ItemManager.SetRemovePageButtonEnabling(true);
            ItemManager.SetRenamePageButtonEnabling
                (PageManager.SelectedPageIndex != -1 && _data.Pages.Count != 0);

            if (_data.Pages.Count == 0)
            {
                ItemManager.SetAddPageButtonEnabling(true);
                ItemManager.SetRemovePageButtonEnabling(false);
            }
            else
            {
                // For example, with 9 pages Add Page is disabled and Remove Page stays enabled.
                if (_data.Pages.Count == _maxPageNumber)
                {
                    ItemManager.SetAddPageButtonEnabling(false);
                    ItemManager.SetRemovePageButtonEnabling(true);
                    ItemManager.SetRemovePageButtonEnabling(true);
                }
            }

            if (PageManager.SelectedPageIndex != -1 && _data.Pages.Count != 0)
            {
                ItemManager.SetAddButtonEnabling(true);
                ItemManager.SetAdd2ButtonEnabling(true);
                ItemManager.SetMoveUpButtonEnabling(true);
                ItemManager.SetMoveDownButtonEnabling(true);
                ItemManager.SetRemoveButtonsEnabling(true);

                // A page with one item cannot have it removed, so a page never drops below one
                // scenario through these buttons. A page with 10 items disables both add buttons.
                if (_data.Pages[PageManager.SelectedPageIndex].Items.Count == 1)
                {
                    ItemManager.SetAddButtonEnabling(true);
                    ItemManager.SetAdd2ButtonEnabling(true);
                    ItemManager.SetRemoveButtonsEnabling(false);
                }
                else
                    if (_data.Pages[PageManager.SelectedPageIndex].Items.Count == _maxItemNumberOnPage)
                    {
                        ItemManager.SetAddButtonEnabling(false);
                        ItemManager.SetAdd2ButtonEnabling(false);
                        ItemManager.SetRemoveButtonsEnabling(true);
                    }
            }
            else
            {
                ItemManager.SetAddButtonEnabling(false);
                ItemManager.SetAdd2ButtonEnabling(false);
                ItemManager.SetMoveUpButtonEnabling(false);
                ItemManager.SetMoveDownButtonEnabling(false);
                ItemManager.SetRemoveButtonsEnabling(false);
            }
        }

        internal override bool CheckValidity(ValidityCheckModes validityCheckMode, out NodeStatus nodeStatus)
        {
            try
            {
                // The check itself is done by the grid; errors are logged and rethrown as a
                // BTException with the check error code.
                return _view.CheckValidity(validityCheckMode, out nodeStatus);
            }
            catch (Exception ex)
            {
                LogManager.LogException(ex, "[WebPagesScenariosNode][DoCrossChecks]");
                throw new BTException((int)ErrorCodes.unableToCheckNode);
            }
        }

        /// <summary>
        /// The node declares no dependencies on other nodes.
        /// </summary>
        internal override void DefineNodeDependencies()
        {/* do nothing */}
        #endregion
    }
}
