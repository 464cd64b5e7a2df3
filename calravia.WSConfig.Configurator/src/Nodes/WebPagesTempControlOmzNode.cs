/*
 * Extends the temperature-control node with paged editing. The data holds a list of pages, each
 * with its own temperature-control items, shown as tabs in a page manager next to a grid bound to
 * the selected page's items. BuildNode binds the grid to page 0, fills the tabs and sets button
 * states, and only then subscribes handlers, so selecting the first tab does not reach the
 * selection handler. Each edit handler changes the data model first, then refreshes the grid or
 * tabs, reports the project as modified and calls UpdateItemManager. UpdateItemManager enforces
 * the page and item limits by enabling or disabling buttons.
 */
using System.Windows.Forms;
using calravia.WSConfig.Configurator.Utilities;
using calravia.WSConfig.Configurator.Resources.Languages;
using calravia.WSConfig.Configurator.StaticManagers;
using CalraVia.Configurators.Common.Entities.WebPages;
using CalraVia.Core.Exceptions;
using CalraVia.GUI.CommonComponents.Grids;
using CalraVia.GUI.CommonComponents.Grids.GridEXes;
using CalraVia.GUI.CommonComponents.Grids.Misc;
using calravia.WSConfig.Common.StaticManagers;
using Janus.Windows.GridEX;
using System;
using DevComponents.DotNetBar;
using static calravia.WSConfig.Configurator.Project.WSConfigProject;

namespace calravia.WSConfig.Configurator.Nodes
{
  internal class WebPagesTempControlOmzNode : WebPagesTempControlNode
  {
    private const int _minItemNumberOnPage = 1;
    /// <summary>
    /// Upper limit of items per page; UpdateItemManager disables adding once a page holds this
    /// many.
    /// </summary>
    private const int _maxItemNumberOnPage = 10;
    private const int _minPageNumber = 0;
    /// <summary>
    /// Compared with the page count in UpdateItemManager: at 9 pages the add-page button is
    /// disabled.
    /// </summary>
    private const int _maxPageNumber = 9;
    private const string _name = "tempControlMain";

    /// <summary>
    /// Hides the base _data field; InitNode sets the base's too, which the base's SetStatus reads.
    /// </summary>
    protected TempControlOmzNode _data;
    /// <summary>
    /// Both managers are created in BuildNode; the handlers and UpdateItemManager expect them to
    /// exist.
    /// </summary>
    protected BTItemManager ItemManager { get; set;}
    protected BTPageManager PageManager { get; set; }


    #region Properties
    internal override IBTView View
    {
      get
      {
        return _view;
      }
    }
    #endregion

    #region Overrides
    internal override NodeAttributes GetNodeAttributes()
    {
      return _nodeAtt;
    }


    internal override void InitNode()
    {
      try {
        // Runs the base init first so the hidden base field is filled too. The cast with as yields
        // null when the project's temperature-control object is not a TempControlOmzNode.
        base.InitNode();
        _data = AppHelper.GetProject().TempControl
          as TempControlOmzNode;
      } catch (Exception exception) {
        LogManager.
          LogException(exception, "[WebPagesTempControlOmzNode][InitNode]");
        throw new BTException((int)ErrorCodes.unableToInitNode);
      }
    }

    /// <summary>
    /// Build node view and item manager
    /// </summary>
    internal override void BuildNode()
    {
      try {
        _view = new WebPagesTempControlOmzGridEx(_name, _imageList);
        // With no pages the grid is left unbound.
        if (_data.Pages.Count > 0) {
          _view.SetData(_data.Pages[0].Items);
        }
        ItemManager = new BTItemManager(
          BTItemManager.VisibleButtons.AddButton |
          BTItemManager.VisibleButtons.RemoveButton |
          BTItemManager.VisibleButtons.AddTabButton |
          BTItemManager.VisibleButtons.RemoveTabButton |
          BTItemManager.VisibleButtons.RenameTabButton |
          BTItemManager.VisibleButtons.MoveUpButton |
          BTItemManager.VisibleButtons.MoveDownButton);
        // Created empty; InitPageManager adds one tab per data page.
        PageManager = new BTPageManager();
        ItemManager.
          SetToolTipTexts(
            Lang.itemManager_tempControl_add_toolTip,
            String.Empty,
            Lang.itemManager_tempControl_remove_toolTip,
            Lang.itemManager_tempControl_removeAll_toolTip,
            Lang.itemManager_addPage_toolTip,
            Lang.itemManager_removePage_toolTip,
            Lang.itemManager_renamePage_toolTip,
            String.Empty,
            Lang.itemManager_moveUp_toolTip,
            Lang.itemManager_moveDown_toolTip);
        // The tree label counts pages, not items.
        AppHelper.TreeManager.SetTreeNodeElementNumber(
          this,
          Lang.treeView_tempControl,
          _data.Pages.Count);
        // Order matters here. Tabs must exist before UpdateItemManager reads the selected index.
        // AssignEventhandlers comes after InitPageManager, so selecting tab 0 there does not run
        // the selection handler; the grid was already bound to page 0 above.
        InitPageManager();
        UpdateItemManager();
        AssignEventhandlers();
        _view.Draw(_nodeAtt.Label);
        // Tab reordering is switched on last; moves reach the data through PageMoved.
        PageManager.CanReorderTabs = true;
      } catch {
        ExceptionManager.Manage(
          new BTException((int)ErrorCodes.unableToBuildNode),
          "[WebPagesTempControlOmzNode][BuildNode]");
      }
    }


    /// <summary>
    /// Wires every item-manager button and the page manager's selection and move events to the
    /// handlers below.
    /// </summary>
    protected void AssignEventhandlers()
    {
      ItemManager.AddClick +=
        new BTItemManager.EventHandler(_itemManager_AddClick);
      ItemManager.RemoveClick +=
        new BTItemManager.EventHandler(_itemManager_RemoveClick);
      ItemManager.RemoveAllClick +=
        new BTItemManager.EventHandler(_itemManager_RemoveAllClick);
      ItemManager.AddPageClick +=
        new BTItemManager.EventHandler(_itemManager_AddPageClick);
      ItemManager.RemovePageClick +=
        new BTItemManager.EventHandler(_itemManager_RemovePageClick);
      ItemManager.RenamePageClick +=
        new BTItemManager.EventHandler(_itemManager_RenamePageClick);
      PageManager.SelectedIndexChanged +=
        new BTPageManager.EventHandler(_pageManager_SelectedIndexChanged);
      ItemManager.MoveUpClick +=
        new BTItemManager.EventHandler(this.ItemManager_MoveUpClick);
      ItemManager.MoveDownClick +=
        new BTItemManager.EventHandler(this.ItemManager_MoveDownClick);
      PageManager.PageMoved +=
        new BTPageManager.PageMovedEventHandler(this.PageManager_PageMoved);
    }

    #region Event Handlers
    private void PageManager_PageMoved(object sender, TabStripTabMovedEventArgs e)
    {
      // The model is reordered to match the tab move. The grid is then rebound to the page now at
      // NewIndex, which is the moved page.
      _data.MovePage(e.NewIndex, e.OldIndex);
      _view.SetData(_data.Pages[e.NewIndex].Items);
      _view.Draw(_nodeAtt.Label);
      AppHelper.GetProject().ReportModifications();
    }
    private void _itemManager_AddClick(object sender, EventArgs e)
    {
      // The default description numbers the new item one past the page's current count. For
      // example, a page holding 3 items gets a description formatted with 4.
      TempControl item = new TempControl(
        Lang.description_tempControlFormat(_data.Pages[PageManager.SelectedPageIndex].Items.Count + 1));
      // The address is the first free temperature-probe address across the project's web pages.
      item.Address = AppHelper.GetProject().WebPages.GetFirstFreeAddress(OmzAddressTypes.TEMPERATURA_PROBE);
      // Needs a selected page; UpdateItemManager disables Add when no tab is selected or no pages
      // exist.
      _data.Pages[PageManager.SelectedPageIndex].AddTempControl(item);
      ((BTGridEx)_view).Refetch();
      AppHelper.GetProject().ReportModifications();
      UpdateItemManager();
    }

    private void _itemManager_RemoveClick(object sender, EventArgs e)
    {
      // Grid deletion is allowed only for this call; finally switches it off again even if Delete
      // throws.
      try {
        ((BTGridEx)_view).AllowDelete = InheritableBoolean.True;
        ((BTGridEx)_view).Delete();
        AppHelper.GetProject().ReportModifications();
        UpdateItemManager();
      } finally {
        ((BTGridEx)_view).AllowDelete = InheritableBoolean.False;
      }
    }

    private void _itemManager_RemoveAllClick(object sender, EventArgs e)
    {
      // All items are removed only after the user answers Yes.
      if (MessageBox.Show(
           Lang.mainForm_message_confirmCancel,
           AppAttributes.SoftwareFriendlyName,
           MessageBoxButtons.YesNo,
           MessageBoxIcon.Warning) == DialogResult.Yes) {
        try {
          ((BTGridEx)_view).AllowDelete = InheritableBoolean.True;
          // Every row is added to the selection so that the single Delete call removes them all.
          foreach (GridEXRow row in ((BTGridEx)_view).GetRows()) {
            ((BTGridEx)_view).SelectedItems.Add(row.Position);
          }
          ((BTGridEx)_view).Delete();
          AppHelper.GetProject().ReportModifications();
          UpdateItemManager();
        } finally {
          ((BTGridEx)_view).AllowDelete = InheritableBoolean.False;
        }
      }
    }

    private void _itemManager_AddPageClick(object sender, EventArgs e)
    {
      // The same generic name is given to the data page and the new tab, keeping both lists
      // aligned by index.
      _data.AddPage(Lang.genericText_page);
      PageManager.AddPage(Lang.genericText_page);
      // Binds to whichever page the page manager reports as selected after the add.
      _view.SetData(_data.Pages[PageManager.SelectedPageIndex].Items);
      // Each new page starts with one item, added through the normal add handler, which also
      // refetches and reports modifications.
      _itemManager_AddClick(this, null);
      _view.Draw(_nodeAtt.Label);
      ((BTGridEx)_view).Refetch();
      AppHelper.GetProject().ReportModifications();
      UpdateItemManager();
      // Refreshes the page count shown in the tree.
      AppHelper.TreeManager.SetTreeNodeElementNumber(
          this,
          Lang.treeView_tempControl,
          _data.Pages.Count);
    }

    private void _itemManager_RemovePageClick(object sender, EventArgs e)
    {
      // The data page is removed using the selected index, read before the tab itself is removed.
      _data.RemovePage(PageManager.SelectedPageIndex);
      PageManager.RemovePage();
      // With the last page gone the grid is unbound and redrawn empty.
      if (_data.Pages.Count == 0) {
        _view.SetData(null);
        _view.Draw(_nodeAtt.Label);
        ((BTGridEx)_view).Refetch();
      }
      AppHelper.GetProject().ReportModifications();
      UpdateItemManager();
      AppHelper.TreeManager.SetTreeNodeElementNumber(
          this,
          Lang.treeView_tempControl,
          _data.Pages.Count);
    }

    private void _itemManager_RenamePageClick(object sender, EventArgs e)
    {
      // The dialog is prefilled with the current tab name.
      PageNameForm form = new PageNameForm(
        PageManager.SelectedPageName,
        false);
      form.ShowDialog();
      // Cancel leaves both the data page and the tab unchanged; otherwise both receive the new
      // name.
      if (form.DialogResult == DialogResult.Cancel) return;
      _data.Pages[PageManager.SelectedPageIndex].Description =
        form.PageName;
      PageManager.RenameSelectedPage(form.PageName);
      AppHelper.GetProject().ReportModifications();
    }

    private void _pageManager_SelectedIndexChanged(
      object sender, PageManagerEventArgs e)
    {
      // Rebinds the grid to the items of the newly selected page; -1 means no tab is selected.
      if (PageManager.SelectedPageIndex != -1)
        _view.SetData(_data.Pages[PageManager.SelectedPageIndex].Items);
      _view.Draw(_nodeAtt.Label);
      UpdateItemManager();
    }

    private void ItemManager_MoveDownClick(object sender, EventArgs e)
    {
      if (((BTGridEx)_view).SelectedItems.Count == 0) return;
      TempControl item = (TempControl)((BTGridEx)_view).SelectedItems[0].GetRow().DataRow;
      int position = ((BTGridEx)_view).SelectedItems[0].Position; // fetch this value before Refetch
      // A false result means the item was not moved, so nothing is refetched, reselected or
      // reported.
      bool result = _data.Pages[PageManager.SelectedPageIndex].MoveDownTempControl(item);
      if (!result) return;
      ((BTGridEx)_view).Refetch();
      ((BTGridEx)_view).SelectedItems.Clear();
      ((BTGridEx)_view).SelectedItems.Add(position + 1);
      AppHelper.GetProject().ReportModifications();
      UpdateItemManager();
    }

    private void ItemManager_MoveUpClick(object sender, EventArgs e)
    {
      if (((BTGridEx)_view).SelectedItems.Count == 0) return;
      TempControl item = (TempControl)((BTGridEx)_view).SelectedItems[0].GetRow().DataRow;
      int position = ((BTGridEx)_view).SelectedItems[0].Position; // fetch this value before Refetch
      bool result = _data.Pages[PageManager.SelectedPageIndex].MoveUpTempControl(item);
      if (!result) return;
      ((BTGridEx)_view).Refetch();
      ((BTGridEx)_view).SelectedItems.Clear();
      ((BTGridEx)_view).SelectedItems.Add(position-1);
      AppHelper.GetProject().ReportModifications();
      UpdateItemManager();
    }
    #endregion

    internal override void DrawNode()
    {
      try {
        _view.Draw(_nodeAtt.Label);
        // The three controls are placed one after another in the work area, grid first, then tabs,
        // then buttons.
        AppHelper.AreaManager.DrawGrid(_view, 0, 0, 1);
        AppHelper.AreaManager.DrawPageManager(
          PageManager,
          0, 1, 1);
        AppHelper.AreaManager.DrawItemManager(
          ItemManager,
          0, 2, 1);
      } catch {
        ExceptionManager.Manage(
          new BTException((int)ErrorCodes.unableToDrawNode),
          "[WebPagesTempControlOmzNode][DrawNode]");
      }
    }
    #endregion

    #region Protected member functions
    /// <summary>
    /// Adds one tab per data page in the same order, so tab index and page index match. The first
    /// tab is selected when any page exists.
    /// </summary>
    protected void InitPageManager()
    {
      foreach (TempControlInnerWebPage wp in _data.Pages) {
        PageManager.AddPage(wp.Description);
      }
      if (_data.Pages.Count > 0) {
        PageManager.SelectedPageIndex = 0;
      }
    }
    protected void UpdateItemManager()
    {
      // Page buttons start enabled and are then restricted. Rename needs a selected tab and at
      // least one page.
      ItemManager.SetAddPageButtonEnabling(true);
      ItemManager.SetRemovePageButtonEnabling(true);
      ItemManager.SetRenamePageButtonEnabling(
        PageManager.SelectedPageIndex != -1 &&
        _data.Pages.Count != 0);
      // With no pages, remove-page is off. With exactly 9 pages, add-page is off.
      if (_data.Pages.Count == 0) {
        ItemManager.SetAddPageButtonEnabling(true);
        ItemManager.SetRemovePageButtonEnabling(false);
      } else if (_data.Pages.Count == _maxPageNumber) {
        ItemManager.SetAddPageButtonEnabling(false);
        ItemManager.SetRemovePageButtonEnabling(true);
      }
      // Item buttons need a selected tab on an existing page; otherwise all of them are disabled
      // below.
      if (PageManager.SelectedPageIndex != -1
          && _data.Pages.Count != 0) {
        ItemManager.SetAddButtonEnabling(true);
        ItemManager.SetAdd2ButtonEnabling(true);
        ItemManager.SetMoveUpButtonEnabling(true);
        ItemManager.SetMoveDownButtonEnabling(true);
        ItemManager.SetRemoveButtonsEnabling(true);
        // A page with one item keeps the remove buttons off, so its last item cannot be removed. A
        // page with 10 items turns adding off and removing on.
        if (_data.Pages[PageManager.SelectedPageIndex].
              Items.Count == 1) {
          ItemManager.SetAddButtonEnabling(true);
          ItemManager.SetAdd2ButtonEnabling(true);
          ItemManager.SetRemoveButtonsEnabling(false);
        } else if (_data.Pages[PageManager.SelectedPageIndex].
                     Items.Count == _maxItemNumberOnPage) {
          ItemManager.SetAddButtonEnabling(false);
          ItemManager.SetAdd2ButtonEnabling(false);
          ItemManager.SetRemoveButtonsEnabling(true);
        }
      } else {
        ItemManager.SetAddButtonEnabling(false);
        ItemManager.SetAdd2ButtonEnabling(false);
        ItemManager.SetMoveUpButtonEnabling(false);
        ItemManager.SetMoveDownButtonEnabling(false);
        ItemManager.SetRemoveButtonsEnabling(false);
      }
    }
    #endregion

    #region Check validity and dependencies
    /// <summary>
    /// Perform cross checks on the node view
    /// </summary>
    internal override bool CheckValidity(
      ValidityCheckModes validityCheckMode,
      out CalraVia.Core.Validation.NodeListValidation.NodeStatus nodeStatus)
    {
      try {
        // As in the base, validity comes from the view; failures are logged and rethrown as
        // unableToCheckNode.
        return _view.CheckValidity(validityCheckMode, out nodeStatus);
      } catch (Exception exception) {
        LogManager.
          LogException(exception, "[WebPagesTempControlOmzNode][DoCrossChecks]");
        throw new BTException((int)ErrorCodes.unableToCheckNode);
      }
    }


    /// <summary>
    /// No dependencies on other nodes are declared.
    /// </summary>
    internal override void DefineNodeDependencies()
    {
    }
    #endregion
  }
}
