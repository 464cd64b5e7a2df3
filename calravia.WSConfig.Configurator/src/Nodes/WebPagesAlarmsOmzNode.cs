/*
 * Builds the alarms node for web pages: a grid bound to the project's alarm list, plus an item
 * manager whose buttons add, remove, clear and reorder alarms. BuildNode sets everything up once.
 * The move handlers then change the alarm order in the data model, refetch the grid and reselect
 * the row so the selection follows the moved alarm, then report the project as modified.
 */
using calravia.WSConfig.Configurator.Utilities;
using calravia.WSConfig.Configurator.Resources.Languages;
using calravia.WSConfig.Configurator.StaticManagers;
using CalraVia.Configurators.Common.Entities.WebPages;
using CalraVia.Core.Exceptions;
using CalraVia.GUI.CommonComponents.Grids.GridEXes;
using CalraVia.GUI.CommonComponents.Grids.Misc;
using System;

namespace calravia.WSConfig.Configurator.Nodes
{
  internal class WebPagesAlarmsOmzNode : WebPagesAlarmsNode
  {
    private const String _name = "alarms";

    /// <summary>
    /// Build node view and item manager
    /// </summary>
    internal override void BuildNode()
    {
      try {
        // The grid receives the whole data object as well as the alarm list bound on the next
        // line.
        _view = new WebPagesAlarmsGridEx(_name, _imageList, _data);
        _view.SetData(_data.Alarms);
        // No page buttons are shown, so the four page-related tooltip slots below get empty
        // strings; the slot order matches the one used by the temperature-control node.
        _itemManager = new BTItemManager(
          BTItemManager.VisibleButtons.AddButton |
          BTItemManager.VisibleButtons.AddItem2 |
          BTItemManager.VisibleButtons.RemoveButton |
          BTItemManager.VisibleButtons.RemoveAllButton |
          BTItemManager.VisibleButtons.MoveUpButton |
          BTItemManager.VisibleButtons.MoveDownButton);
        _itemManager.SetToolTipTexts(
          Lang.itemManager_alarm_add_toolTip,
          Lang.itemManager_alarm_add2_toolTip,
          Lang.itemManager_remove_toolTip,
          Lang.itemManager_removeAll_toolTip,
          String.Empty,
          String.Empty,
          String.Empty,
          String.Empty,
          Lang.itemManager_moveUp_toolTip,
          Lang.itemManager_moveDown_toolTip);
        // The tree label shows the alarm count taken at build time.
        AppHelper.TreeManager.SetTreeNodeElementNumber(
          this,
          Lang.treeView_alarms,
          _data.Alarms.Count);
        UpdateItemManager();
        AssignEventhandlers();
        // Move up/down subscriptions are added in this class on top of whatever
        // AssignEventhandlers wires.
        _itemManager.MoveUpClick += new BTItemManager.EventHandler(this.ItemManager_MoveUpClick);
        _itemManager.MoveDownClick += new BTItemManager.EventHandler(this.ItemManager_MoveDownClick);
        _view.Draw(_nodeAtt.Label);
      } catch {
        ExceptionManager.Manage(
          new BTException((int)ErrorCodes.unableToBuildNode),
          "[WebPagesAlarmsOmzNode][BuildNode]");
      }
    }

    #region Event Handlers
    private void ItemManager_MoveDownClick(object sender, EventArgs e)
    {
      // Only the first selected row is moved; with no selection nothing happens.
      if (((BTGridEx)_view).SelectedItems.Count == 0) return;
      Alarm alarm = (Alarm)((BTGridEx)_view).SelectedItems[0].GetRow().DataRow;
      int position = ((BTGridEx)_view).SelectedItems[0].Position;
      // A false result means the model did not move the alarm, so the grid, the selection and the
      // modified flag stay untouched.
      bool result = _data.MoveDownAlarm(alarm);
      if (!result) return;
      ((BTGridEx)_view).Refetch();
      ((BTGridEx)_view).SelectedItems.Clear();
      ((BTGridEx)_view).SelectedItems.Add(position+1);
      AppHelper.GetProject().ReportModifications();
      UpdateItemManager();
    }

    private void ItemManager_MoveUpClick(object sender, EventArgs e)
    {
      if (((BTGridEx)_view).SelectedItems.Count == 0) return;
      Alarm alarm = (Alarm)((BTGridEx)_view).SelectedItems[0].GetRow().DataRow;
      int position = ((BTGridEx)_view).SelectedItems[0].Position;
      bool result = _data.MoveUpAlarm(alarm);
      if (!result) return;
      ((BTGridEx)_view).Refetch();
      ((BTGridEx)_view).SelectedItems.Clear();
      ((BTGridEx)_view).SelectedItems.Add(position - 1);
      AppHelper.GetProject().ReportModifications();
      UpdateItemManager();
    }
    #endregion
  }
}
