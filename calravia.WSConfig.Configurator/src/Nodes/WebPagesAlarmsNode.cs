/*
 * Shows the project's alarm list in a grid on a tree node, with an item manager whose buttons add
 * auxiliary alarms, add zone alarms, remove the selection or remove everything. InitNode must run
 * first to load the project's alarms data; BuildNode then creates the grid bound to that data,
 * creates the item manager, wires its click handlers and shows the alarm count on the tree label.
 * DrawNode places the grid and the item manager in the main area. Every edit handler follows the
 * same path: change the data, report the project as modified, recompute which buttons are enabled
 * and refresh the tree count.
 */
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
using System.Windows.Forms;
using Janus.Windows.GridEX;

namespace calravia.WSConfig.Configurator.Nodes
{
    ///<summary>  Node WbPages>Alarms</summary>
    internal class WebPagesAlarmsNode : BTTreeNode
    {
        #region Constants
        /// <summary>
        /// Auxiliary limit: UpdateItemManager disables the Add button when the auxiliary count
        /// equals this value exactly, for example at 9 auxiliaries.
        /// </summary>
        private const int _maxAuxiliaries = 9;
        /// <summary>
        /// Zone limit: the Add2 button is disabled when the zone count equals this value, for
        /// example at 8 zones.
        /// </summary>
        private const int _maxZones = 8;
        /// <summary>
        /// Serves both as the tree node name passed to the base and as the grid's name in
        /// BuildNode.
        /// </summary>
        private const string _name = "alarms";
        private const string _imageKey = "alarms";
        #endregion

        #region Fields
        /// <summary>
        /// Created in BuildNode, so UpdateItemManager, DrawNode and the click handlers need
        /// BuildNode to have run first.
        /// </summary>
        protected BTItemManager _itemManager;
        /// <summary>
        /// Loaded by InitNode from the current project; both the grid and the button limits read
        /// from it.
        /// </summary>
        protected WSConfigProject.AlarmsNode _data;
        #endregion

        #region Constructors
        internal WebPagesAlarmsNode()
            : base(_name, Lang.treeView_alarms, _imageKey, AppHelper.TreeManager.GetTreeImage(_imageKey))
        { }
        #endregion

        #region Properties
        /// <summary>
        /// Returns the grid created in BuildNode.
        /// </summary>
        internal override IBTView View { get { return _view; } }
        #endregion

        #region Public methods
        internal override NodeAttributes GetNodeAttributes()
        {
            return _nodeAtt;
        }

        internal override void InitNode()
        {
            try
            {
                // Any failure is logged here and rethrown as a BTException carrying only the
                // unableToInitNode code.
                _data = AppHelper.GetProject().Alarms;
            }
            catch (System.Exception ex)
            {
                LogManager.LogException(ex, "[WebPagesAlarmsNode][InitNode]");
                throw new BTException((int)ErrorCodes.unableToInitNode);
            }
        }

        internal override void BuildNode()
        {
            try
            {
                // Create the view and set its data
                _view = new WebPagesAlarmsGridEx(_name, _imageList, _data);

                // The grid gets the whole alarms node in its constructor and the alarm list itself
                // as its data, so Refetch in the handlers picks up changes made directly on _data.
                _view.SetData(_data.Alarms);
                
                // Create the item manager
                _itemManager = new BTItemManager((BTItemManager.VisibleButtons.AddButton | BTItemManager.VisibleButtons.AddItem2 | BTItemManager.VisibleButtons.RemoveButton | BTItemManager.VisibleButtons.RemoveAllButton));
                _itemManager.SetToolTipTexts(Lang.itemManager_alarm_add_toolTip, Lang.itemManager_alarm_add2_toolTip, Lang.itemManager_remove_toolTip, Lang.itemManager_removeAll_toolTip, string.Empty, string.Empty, string.Empty, string.Empty);

                // The tree label shows the number of alarms, for example 3 alarms after three
                // adds.
                AppHelper.TreeManager.SetTreeNodeElementNumber(this, Lang.treeView_alarms, _data.Alarms.Count);

                // Must come after the item manager is created, because it sets that manager's
                // buttons from the current counts.
                UpdateItemManager();
                AssignEventhandlers();

                // Draw the object
                _view.Draw(_nodeAtt.Label);
            }
            catch
            {
                // Unlike InitNode, a build failure is not rethrown; it goes to ExceptionManager
                // with the unableToBuildNode code.
                ExceptionManager.Manage(
                    new BTException((int)ErrorCodes.unableToBuildNode),
                    "[WebPagesAlarmsNode][BuildNode]");
            }
        }

        protected void AssignEventhandlers()
        {
            // AddClick adds auxiliaries and Add2Click adds zones, matching the two add tooltips
            // set in BuildNode.
            _itemManager.AddClick += new BTItemManager.EventHandler(_itemManager_AddClick);
            _itemManager.Add2Click += new BTItemManager.EventHandler(_itemManager_Add2Click);
            _itemManager.RemoveClick += new BTItemManager.EventHandler(_itemManager_RemoveClick);
            _itemManager.RemoveAllClick += new BTItemManager.EventHandler(_itemManager_RemoveAllClick);
        }
        #endregion

        #region Private methods
        private void _itemManager_AddClick(object sender, System.EventArgs e)
        {
            // No limit is checked here; the maximum holds only because UpdateItemManager disables
            // the Add button once it is reached.
            _data.AddAuxiliary();
            ((BTGridEx)_view).Refetch();
            AppHelper.GetProject().ReportModifications();
            UpdateItemManager();
            AppHelper.TreeManager.SetTreeNodeElementNumber(this, Lang.treeView_alarms, _data.Alarms.Count);
        }

        private void _itemManager_Add2Click(object sender, System.EventArgs e)
        {
            // Zone counterpart of the auxiliary add; its limit likewise depends on Add2 being
            // disabled at the maximum.
            _data.AddZone();
            ((BTGridEx)_view).Refetch();
            AppHelper.GetProject().ReportModifications();
            UpdateItemManager();
            AppHelper.TreeManager.SetTreeNodeElementNumber(this, Lang.treeView_alarms, _data.Alarms.Count);
        }

        private void _itemManager_RemoveClick(object sender, System.EventArgs e)
        {
            // Deletion is allowed only for this call: the grid deletes the rows the user selected,
            // and the finally block sets AllowDelete back to False even if Delete throws.
            try
            {
                ((BTGridEx)_view).AllowDelete = InheritableBoolean.True;
                ((BTGridEx)_view).Delete();
                AppHelper.GetProject().ReportModifications();
                UpdateItemManager();
                AppHelper.TreeManager.SetTreeNodeElementNumber(this, Lang.treeView_alarms, _data.Alarms.Count);
            }
            finally
            {
                ((BTGridEx)_view).AllowDelete = InheritableBoolean.False;
            }
        }

        private void _itemManager_RemoveAllClick(object sender, System.EventArgs e)
        {
            // Any answer other than Yes leaves the alarm list unchanged.
            if (MessageBox.Show(Lang.mainForm_message_confirmCancel, AppAttributes.SoftwareFriendlyName,
                     MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation) != DialogResult.Yes) return;

            try
            {
                ((BTGridEx)_view).AllowDelete = InheritableBoolean.True;
                // Selecting every row by its position lets a single Delete call remove all of
                // them.
                foreach (GridEXRow row in ((BTGridEx)_view).GetRows())
                {
                    ((BTGridEx)_view).SelectedItems.Add(row.Position);
                }
                ((BTGridEx)_view).Delete();
                AppHelper.GetProject().ReportModifications();
                UpdateItemManager();
                AppHelper.TreeManager.SetTreeNodeElementNumber(this, Lang.treeView_alarms, _data.Alarms.Count);
            }
            finally
            {
                ((BTGridEx)_view).AllowDelete = InheritableBoolean.False;
            }
        }
        #endregion
        #region Draw node methods
        internal override void DrawNode()
        {
            try
            {
                // Draw the grid
                _view.Draw(_nodeAtt.Label);

                // Assign grid and item manager to Global Area
                AppHelper.AreaManager.DrawGrid(_view, 0, 0, 2);
                AppHelper.AreaManager.DrawItemManager(_itemManager, 0, 1, 1);
            }
            catch
            {
                ExceptionManager.Manage(
                    new BTException((int)ErrorCodes.unableToDrawNode),
                    "[WebPagesAlarmsNode][DrawNode]");
            }
        }
        #endregion

        #region Protected methods
        /// <summary>
        /// All buttons are first enabled and then narrowed down. With 0 alarms, both add buttons
        /// stay on and the remove buttons go off. With 9 auxiliaries and 3 zones, Add goes off
        /// while Add2 and the remove buttons stay on. Because the limit checks use equality, a
        /// count above a limit would leave its add button enabled.
        /// </summary>
        protected void UpdateItemManager()
        {
            // Reset to default
            _itemManager.SetAddButtonEnabling(true);
            _itemManager.SetAdd2ButtonEnabling(true);
            _itemManager.SetRemoveButtonsEnabling(true);

            // An empty list has nothing to remove, so only the remove buttons are turned off here.
            if (_data.Alarms.Count == 0)
            {
                _itemManager.SetAddButtonEnabling(true);
                _itemManager.SetAdd2ButtonEnabling(true);
                _itemManager.SetRemoveButtonsEnabling(false);
            }

            if (_data.CountAlarms(WSConfigProject.AlarmsNode.AlarmTypes.Auxiliary) == _maxAuxiliaries)
            {
                _itemManager.SetAddButtonEnabling(false);
                _itemManager.SetRemoveButtonsEnabling(true);
            }

            if (_data.CountAlarms(WSConfigProject.AlarmsNode.AlarmTypes.Zone) == _maxZones)
            {
                _itemManager.SetAdd2ButtonEnabling(false);
                _itemManager.SetRemoveButtonsEnabling(true);
            }
        }
        #endregion

        #region IBTNodeValidation methods
        /////<summary> Executes validation of the Node</summary>
        internal override bool CheckValidity(ValidityCheckModes validityCheckMode, out CalraVia.Core.Validation.NodeListValidation.NodeStatus nodeStatus)
        {
            try
            {
                // The grid performs the validation itself; any exception is logged and rethrown
                // with the unableToCheckNode code.
                return _view.CheckValidity(validityCheckMode, out nodeStatus);
            }
            catch (System.Exception ex)
            {
                LogManager.LogException(ex, "[WebPagesAlarmsNode][DoCrossChecks]");
                throw new BTException((int)ErrorCodes.unableToCheckNode);
            }
        }
        #endregion

        #region Check cross validity methods
        /// <summary>
        /// This node declares no cross-node dependencies.
        /// </summary>
        internal override void DefineNodeDependencies()
        {
            // Do nothing
        }
        #endregion
    }
}
