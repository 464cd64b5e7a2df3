/*
 * Drives the tree node that edits automation entries grouped into pages. InitNode takes the
 * project's automation data, and BuildNode must run after it because it reads that data; BuildNode
 * creates the grid, the page tabs and the item button bar and wires their events. Each button or
 * tab handler changes the page list held in _data, rebinds or refetches the grid, and reports the
 * project as modified. Each then calls UpdateItemManager, which recomputes which buttons are
 * enabled from the page count, the selected tab and the item count of the selected page. The
 * selected tab index is the shared key into _data.Pages for every item operation.
 */
using System;
using System.Windows.Forms;
using CalraVia.Configurators.Common.Entities.WebPages;
using CalraVia.Core.Exceptions;
using CalraVia.GUI.CommonComponents.Grids;
using CalraVia.GUI.CommonComponents.Grids.GridEXes;
using CalraVia.GUI.CommonComponents.Grids.Misc;
using calravia.WSConfig.Common.StaticManagers;
using calravia.WSConfig.Configurator.Project;
using calravia.WSConfig.Configurator.Resources.Languages;
using calravia.WSConfig.Configurator.StaticManagers;
using calravia.WSConfig.Configurator.Utilities;
using Janus.Windows.GridEX;

namespace calravia.WSConfig.Configurator.Nodes
{
    /// <summary>
    /// Base node for the automation pages; WebPagesAutomationOmzNode reuses its handlers and
    /// button-state logic and overrides only BuildNode.
    /// </summary>
    internal class WebPagesAutomationNode : BTTreeNode
    {
        private const int _minItemNumberOnPage = 1;
        /// <summary>
        /// Upper bound on items per page: UpdateItemManager disables both add buttons once the
        /// selected page holds exactly this many items.
        /// </summary>
        private const int _maxItemNumberOnPage = 10;

        private const int _minPageNumber = 0;
        /// <summary>
        /// When the page count equals this value, UpdateItemManager disables the add-page button.
        /// </summary>
        private const int _maxPageNumber = 9;

        private const string _name = "automation";
        private const string _imageKey = "automation";

        /// <summary>
        /// Project automation data loaded by InitNode; its Pages list is what the grid, the tabs
        /// and the tree label count all reflect.
        /// </summary>
        protected Project.WSConfigProject.AutomationNode _data;

        protected BTItemManager ItemManager { get; set; }
        protected BTPageManager PageManager { get; set; }

        internal WebPagesAutomationNode()
            : base(_name, Lang.treeView_automation, _imageKey, AppHelper.TreeManager.GetTreeImage(_imageKey))
        {
        }

        internal override IBTView View
        {
            get { return _view; }
        }

        internal override NodeAttributes GetNodeAttributes()
        {
            return _nodeAtt;
        }

        internal override void InitNode()
        {
            try
            {
                _data = AppHelper.GetProject().Automation;
            }
            catch (Exception exc)
            {
                LogManager.LogException(exc,"[WebPagesAutomationNode][InitNode]");
                // Any failure while reading the project is logged with the original exception,
                // then replaced by a coded BTException for the caller.
                throw new BTException((int)ErrorCodes.unableToInitNode);
            }
        }

        internal override void BuildNode()
        {
            try
            {
                // The grid starts with the first page's items; with no pages it is drawn without
                // data until a page is added.
                _view = new WebPagesAutomationGridEx(_name, _imageList);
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
                                                );

                PageManager = new BTPageManager();

                ItemManager.SetToolTipTexts(Lang.itemManager_automation_add_toolTip,
                                            "",
                                            Lang.itemManager_automation_remove_toolTip,
                                            Lang.itemManager_automation_removeAll_toolTip,
                                            Lang.itemManager_addPage_toolTip,
                                            Lang.itemManager_removePage_toolTip,
                                            Lang.itemManager_renamePage_toolTip,
                                            "");

                // The tree label shows the page count, not the number of automation items; the
                // add-page and remove-page handlers refresh it the same way.
                AppHelper.TreeManager.SetTreeNodeElementNumber(this, Lang.treeView_automation, _data.Pages.Count);

                
                // Tabs are filled before UpdateItemManager so the button states see the selected
                // tab. Handlers are attached only afterwards, so any selection event raised while
                // the tabs are filled does not reach _pageManager_SelectedIndexChanged.
                InitPageManager();
                UpdateItemManager();

                AssignEventhandlers();

                _view.Draw(_nodeAtt.Label);
            }
            catch
            {
                // Errors are not rethrown here; they are passed to the exception manager with the
                // node's context tag.
                ExceptionManager.Manage(new BTException((int)ErrorCodes.unableToBuildNode),
                    "[WebPagesAutomationNode][BuildNode]");
            }
        }


        protected void AssignEventhandlers()
        {
            ItemManager.AddClick += _itemManager_AddClick;
            ItemManager.RemoveClick += _itemManager_RemoveClick;
            ItemManager.RemoveAllClick += _itemManager_RemoveAllClick;
            ItemManager.AddPageClick += _itemManager_AddPageClick;
            ItemManager.RemovePageClick += _itemManager_RemovePageClick;
            ItemManager.RenamePageClick += _itemManager_RenamePageClick;

            PageManager.SelectedIndexChanged += _pageManager_SelectedIndexChanged;
        }

        private void _itemManager_AddClick(object sender, EventArgs e)
        {
            // Omz-type project data needs each new automation to get the first free address of the
            // AutNebBinEmb type from the web pages; otherwise only the description is set.
            if (_data is Project.WSConfigProject.AutomationOmzNode)
            {
                // The description is numbered from the current item count plus one, e.g. a page
                // with 3 items gives the new entry number 4.
                Automation automation =
                    new Automation(Lang.description_automationFormat(_data.Pages[PageManager.SelectedPageIndex].Items.Count + 1))
                        {
                            Address =
                                AppHelper.GetProject().WebPages.GetFirstFreeAddress(OmzAddressTypes.AutNebBinEmb)
                        };

                _data.Pages[PageManager.SelectedPageIndex].AddAutomation(automation);
            }
            else
            {
                Automation automation =
                    new Automation(Lang.description_automationFormat(
                        _data.Pages[PageManager.SelectedPageIndex].Items.Count + 1));

                _data.Pages[PageManager.SelectedPageIndex].AddAutomation(automation);
            }


            ((GridEX)((BTGridEx)_view)).Refetch();
            // After the grid refetch shows the new row, the change is reported and the button
            // states are recomputed, so reaching 10 items disables the add buttons.
            AppHelper.GetProject().ReportModifications();
            UpdateItemManager();
        }

        /// <summary>
        /// Deletes the rows currently selected in the grid. The grid normally refuses deletes, so
        /// AllowDelete is switched on only for this call, and the finally block switches it back
        /// even if Delete throws.
        /// </summary>
        private void _itemManager_RemoveClick(object sender, EventArgs e)
        {
            try
            {
                ((GridEX)((BTGridEx)_view)).AllowDelete = InheritableBoolean.True;
                ((GridEX)((BTGridEx)_view)).Delete();
                AppHelper.GetProject().ReportModifications();
                UpdateItemManager();
            }
            finally
            {
                ((GridEX)((BTGridEx)_view)).AllowDelete = InheritableBoolean.False;
            }
        }

        /// <summary>
        /// Asks for confirmation, then selects every grid row by position and deletes them in one
        /// Delete call, using the same temporary AllowDelete switch as single removal.
        /// </summary>
        private void _itemManager_RemoveAllClick(object sender, EventArgs e)
        {
            if (MessageBox.Show(Lang.mainForm_message_confirmCancel,
                                AppAttributes.SoftwareFriendlyName,
                                MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.Yes)
            {
                try
                {
                    ((GridEX)((BTGridEx)_view)).AllowDelete = InheritableBoolean.True;

                    // Every row's position is added to the existing selection, so the following
                    // Delete covers the whole page.
                    foreach (GridEXRow row in ((GridEX)((BTGridEx)_view)).GetRows())
                    {
                        ((GridEX)((BTGridEx)_view)).SelectedItems.Add(row.Position);
                    }

                    ((GridEX)((BTGridEx)_view)).Delete();
                    AppHelper.GetProject().ReportModifications();
                    UpdateItemManager();
                }
                finally
                {
                    ((GridEX)((BTGridEx)_view)).AllowDelete = InheritableBoolean.False;
                }
            }
        }

        /// <summary>
        /// Adds a page to the data and a tab to the page manager, then binds the grid to the page
        /// the manager now reports as selected. It then calls the add handler directly, so a new
        /// page starts with one item, and with one item UpdateItemManager keeps the remove buttons
        /// disabled.
        /// </summary>
        private void _itemManager_AddPageClick(object sender, EventArgs e)
        {
            _data.AddPage(Lang.genericText_page);
            PageManager.AddPage(Lang.genericText_page);
            _view.SetData(_data.Pages[PageManager.SelectedPageIndex].Items);
            _itemManager_AddClick(this, null);
            _view.Draw(_nodeAtt.Label);
            ((GridEX)((BTGridEx)_view)).Refetch();
            AppHelper.GetProject().ReportModifications();
            UpdateItemManager();

            // Keeps the tree label's page count in step with the new page.
            AppHelper.TreeManager.SetTreeNodeElementNumber(this, Lang.treeView_automation, _data.Pages.Count);
        }

        private void _itemManager_RemovePageClick(object sender, EventArgs e)
        {
            // The data page is removed first, while the selected index still points at the page to
            // delete; the tab is removed afterwards.
            _data.RemovePage(PageManager.SelectedPageIndex);
            PageManager.RemovePage();

            // With no pages left, the grid is unbound and redrawn empty, and UpdateItemManager
            // then disables the item buttons and page removal.
            if (_data.Pages.Count == 0)
            {
                _view.SetData(null);
                _view.Draw(_nodeAtt.Label);
                ((GridEX)((BTGridEx)_view)).Refetch();
            }
            AppHelper.GetProject().ReportModifications();
            UpdateItemManager();

            AppHelper.TreeManager.SetTreeNodeElementNumber(this, Lang.treeView_automation, _data.Pages.Count);

        }

        /// <summary>
        /// Opens the page-name dialog prefilled with the selected tab's name. On Cancel nothing
        /// changes; otherwise both the data page's Description and the tab text take the new name.
        /// </summary>
        private void _itemManager_RenamePageClick(object sender, EventArgs e)
        {
            PageNameForm pageNameForm = new PageNameForm(PageManager.SelectedPageName, false);
            pageNameForm.ShowDialog();

            if (pageNameForm.DialogResult == DialogResult.Cancel)
            {
                return;
            }

            _data.Pages[PageManager.SelectedPageIndex].Description = pageNameForm.PageName;
            PageManager.RenameSelectedPage(pageNameForm.PageName);
            AppHelper.GetProject().ReportModifications();
        }

        private void _pageManager_SelectedIndexChanged(object sender, PageManagerEventArgs e)
        {
            // An index of -1 means no tab is selected; the grid then keeps its previous data but
            // is still redrawn and the buttons recomputed.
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
                _view.Draw(_nodeAtt.Label);
                // The grid, the page tabs and the item buttons are drawn in that order, with the
                // second position argument set to 0, 1 and 2 respectively.
                AppHelper.AreaManager.DrawGrid(_view, 0, 0, 1);
                AppHelper.AreaManager.DrawPageManager(PageManager, 0, 1, 1);
                AppHelper.AreaManager.DrawItemManager(ItemManager, 0, 2, 1);
            }
            catch
            {
                ExceptionManager.Manage(new BTException((int)ErrorCodes.unableToDrawNode),
                    "[WebPagesAutomationNode][DrawNode]");
            }
        }

        /// <summary>
        /// Creates one tab per data page in list order, so tab index and page index match, and
        /// selects the first tab when there is any page.
        /// </summary>
        protected void InitPageManager()
        {
            foreach (AutomationInnerWebPage page in _data.Pages)
            {
                PageManager.AddPage(page.Description);
            }

            if (_data.Pages.Count > 0)
            {
                PageManager.SelectedPageIndex = 0;
            }
        }

        /// <summary>
        /// Recomputes every button's enabled state from scratch: defaults are set first, then
        /// page-count and item-count limits override them. Examples: 0 pages turns add page on and
        /// remove page, rename and all item buttons off; 9 pages turns add page off. A selected
        /// page with 1 item turns the remove buttons off, and one with 10 items turns the add
        /// buttons off.
        /// </summary>
        protected void UpdateItemManager()
        {
            ItemManager.SetAddPageButtonEnabling(true);
            ItemManager.SetRemovePageButtonEnabling(true);
            ItemManager.SetRenamePageButtonEnabling(PageManager.SelectedPageIndex != -1 && _data.Pages.Count != 0);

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

            if (PageManager.SelectedPageIndex != -1 && _data.Pages.Count != 0)
            {
                ItemManager.SetAddButtonEnabling(true);
                ItemManager.SetAdd2ButtonEnabling(true);
                ItemManager.SetMoveUpButtonEnabling(true);
                ItemManager.SetMoveDownButtonEnabling(true);
                ItemManager.SetRemoveButtonsEnabling(true);

                if (_data.Pages[PageManager.SelectedPageIndex].Items.Count == 1)
                {
                    ItemManager.SetAddButtonEnabling(true);
                    ItemManager.SetAdd2ButtonEnabling(true);
                    ItemManager.SetRemoveButtonsEnabling(false);
                }
                else if (_data.Pages[PageManager.SelectedPageIndex].Items.Count == _maxItemNumberOnPage)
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

        /// <summary>
        /// Validation is delegated to the grid view; any exception is logged and replaced by a
        /// coded BTException.
        /// </summary>
        internal override bool CheckValidity(ValidityCheckModes validityCheckMode, out CalraVia.Core.Validation.NodeListValidation.NodeStatus nodeStatus)
        {
            try
            {
                return _view.CheckValidity(validityCheckMode, out nodeStatus);
            }
            catch (Exception exc)
            {
                LogManager.LogException(exc, "[WebPagesAutomationNode][DoCrossChecks]");
                throw new BTException((int)ErrorCodes.unableToCheckNode);
            }
        }

        /// <summary>
        /// No dependencies on other nodes are declared.
        /// </summary>
        internal override void DefineNodeDependencies()
        {
        }
    }
}
