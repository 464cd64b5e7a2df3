/*
 * Shows the temperature control units held in the project's shared TempControl data as a grid,
 * with child tree nodes and an item manager whose buttons add a 99-zone unit, add a 4-zone unit,
 * remove the selected rows or remove all of them. InitNode must run before BuildNode: it takes the
 * TempControl object and builds one child node per unit on the tree view's thread. BuildNode then
 * binds the grid to the ControlUnits list and wires the buttons. Each add or remove handler
 * follows the same sequence: change the data, refresh the grid and tree, report the project as
 * modified, re-evaluate the buttons, update the count label and refresh the status of the
 * "tempControlMain" node. UpdateItemManager caps each unit type and prevents mixing the two types.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using CalraVia.Configurators.Common.Entities.WebPages;
using CalraVia.Core.Exceptions;
using CalraVia.Core.Validation.NodeListValidation;
using CalraVia.GUI.CommonComponents.Grids;
using CalraVia.GUI.CommonComponents.Grids.GridEXes;
using CalraVia.GUI.CommonComponents.Grids.Misc;
using calravia.WSConfig.Common.StaticManagers;
using static calravia.WSConfig.Configurator.Project.WSConfigProject;
using calravia.WSConfig.Configurator.Resources.Languages;
using calravia.WSConfig.Configurator.StaticManagers;
using calravia.WSConfig.Configurator.Utilities;
using Janus.Windows.GridEX;

namespace calravia.WSConfig.Configurator.Nodes
{
    internal class WebPagesTempControlUnitsNode : BTDynamicTreeNode
    {
        /// <summary>
        /// Cap for 99-zone units. Once one exists, UpdateItemManager disables both add buttons.
        /// </summary>
        private const int _maxControlUnit99Zones = 1;

        private const string _name = "controlUnits";
        private const string _imageKey = "controlUnits";

        /// <summary>
        /// Cap for 4-zone units. It is read once from AppAttributes when the node is constructed
        /// and is compared in UpdateItemManager.
        /// </summary>
        private readonly int _maxControlUnit4Zones;

        private BTItemManager _itemManager;

        /// <summary>
        /// Project-wide temperature control object. Its ControlUnits list is given to the grid, and
        /// the list is counted again after every add or remove.
        /// </summary>
        private TempControlNode _data;       

        /// <summary>
        /// Ctor.
        /// </summary>
        internal WebPagesTempControlUnitsNode() 
            : base(-1, _name, Lang.treeView_controlUnits, _imageKey, AppHelper.TreeManager.GetTreeImage(_imageKey))
        {
            _maxControlUnit4Zones = AppAttributes.MaxControlUnit4Zones;
        }

        internal override CalraVia.GUI.CommonComponents.Grids.IBTView View
        {
            get { return _view; }
        }

        /// <summary>
        /// Method used to get the node attributes.
        /// </summary>
        internal override NodeAttributes GetNodeAttributes()
        {
            return _nodeAtt;
        }

        /// <summary>
        /// Method used to initialize the node.
        /// </summary>
        internal override void InitNode()
        {
            try
            {
                // Assigned before SafeBuildSubNodes, which iterates _data.ControlUnits to create
                // the child nodes.
                _data = AppHelper.GetProject().TempControl;

                SafeBuildSubNodes();
            }
            catch (Exception ex)
            {
                // The original exception is only logged. Callers receive a BTException carrying
                // the unableToInitNode code.
                LogManager.LogException(ex, "[WebPagesTempControlUnitsNode][InitNode]");
                throw new BTException((int)ErrorCodes.unableToInitNode);
            }
        }

        /// <summary>
        /// Method used to initialize the items of the node.
        /// </summary>
        internal override void BuildNode()
        {
            try
            {
                // View
                _view = new WebPagesTempControlUnitsGridEx(_name, _imageList);
                // The grid works directly on the ControlUnits list of the shared data object.
                _view.SetData(_data.ControlUnits);
                //Item manager
                _itemManager = new BTItemManager(BTItemManager.VisibleButtons.AddButton | BTItemManager.VisibleButtons.AddItem2 | BTItemManager.VisibleButtons.RemoveAndRemoveAll);
                // Tooltips are given in the order add, second add, remove, remove all. The four
                // trailing empty strings belong to buttons this node does not show.
                _itemManager.SetToolTipTexts(Lang.itemManager_controlUnit_add_toolTip, Lang.itemManager_controlUnit_add2_toolTip, Lang.itemManager_controlUnit_remove_toolTip, Lang.itemManager_controlUnit_removeAll_toolTip, string.Empty, string.Empty, string.Empty, string.Empty);
                // The tree label shows the unit count next to the node text.
                AppHelper.TreeManager.SetTreeNodeElementNumber(this, Lang.treeView_controlUnits, _data.ControlUnits.Count);
                ((WebPagesTempControlNode)AppHelper.TreeManager.GetNodesFromName("tempControlMain")[0]).SetStatus();
                UpdateItemManager();
                // Each BuildNode call creates a new BTItemManager, so wiring the handlers here
                // does not stack them on an earlier instance.
                AssignEventhandlers();

                _view.Draw(_nodeAtt.Label);
            }
            catch
            {
                // Failures are reported through ExceptionManager and are not rethrown, unlike
                // InitNode, which throws to its caller.
                ExceptionManager.Manage(new BTException((int)ErrorCodes.unableToBuildNode), "[WebPagesTempControlUnitsNode][BuildNode]");
            }
        }

        #region Dynamic building methods

        /// <summary>
        /// Delegate used to marshal SafeBuildSubNodes onto the tree view's UI thread.
        /// </summary>
        private delegate void SafeBuildSubNodesNodeCallBack();
        /// <summary>
        /// If called off the UI thread, this method re-runs itself on the tree view through a
        /// synchronous Invoke. On the UI thread it creates one WebPagesTempControlUnitNode per
        /// control unit.
        /// </summary>
        private void SafeBuildSubNodes()
        {
            SafeBuildSubNodesNodeCallBack safeBuildSubNodesNodeCallBack;

            if (AppHelper.TreeManager.GetTreeView.InvokeRequired)
            {
                safeBuildSubNodesNodeCallBack = new SafeBuildSubNodesNodeCallBack(SafeBuildSubNodes);
                AppHelper.TreeManager.GetTreeView.Invoke(safeBuildSubNodesNodeCallBack);
            }
            else
            {
                // Children already exist, so they are not created a second time. An existing but
                // empty list does not stop the rebuild.
                if (_subNodes != null && _subNodes.Count > 0)
                    return;

                _subNodes = new List<BTTreeNode>();

                // A 99-zone unit gets the fixed label and the "controlUnit99" image. A 4-zone unit
                // gets a numbered label using Id + 1, so Id 0 is shown as unit 1.
                foreach (var controlUnit in _data.ControlUnits)
                {
                    var wpTempControlUnitNode = new WebPagesTempControlUnitNode(
                                                        controlUnit.Id,
                                                        controlUnit is ControlUnit99Zones ? Lang.genericText_controlUnit99Zones : Lang.genericText_controlUnit4ZonesFormat(controlUnit.Id + 1),
                                                        controlUnit is ControlUnit99Zones ? "controlUnit99" : "controlUnit4",
                                                        controlUnit is ControlUnit99Zones ? TempControlNode.ControlUnitTypes.Zones99 : TempControlNode.ControlUnitTypes.Zones4
                                                        );
                    _subNodes.Add(wpTempControlUnitNode);
                    SubNodeAdded(this, wpTempControlUnitNode, false);
                }

                // The node is expanded so the newly added children are visible.
                _nodeAtt.TreeNodeImpl.Expand();
            }
        }
        #endregion

        private void AssignEventhandlers()
        {
            _itemManager.AddClick += _itemManager_AddClick;
            _itemManager.Add2Click += _itemManager_Add2Click;
            _itemManager.RemoveClick += _itemManager_RemoveClick;
            _itemManager.RemoveAllClick += _itemManager_RemoveAllClick;
        }

        /// <summary>
        /// The first add button always creates a 99-zone unit. Whether it is clickable is decided
        /// by UpdateItemManager.
        /// </summary>
        void _itemManager_AddClick(object sender, EventArgs e)
        {
            _data.AddControlUnit(TempControlNode.ControlUnitTypes.Zones99);

            ((BTGridEx)_view).Refetch();
            // The tree is refreshed after the data changes so the child nodes can follow the
            // updated ControlUnits list.
            AppHelper.TreeManager.RefreshNodesAfterDynamicChange(this);
            AppHelper.GetProject().ReportModifications();


            // Buttons are re-evaluated straight after the change so the caps and the no-mix rule
            // apply at once.
            UpdateItemManager();
            AppHelper.TreeManager.SetTreeNodeElementNumber(this, Lang.treeView_controlUnits, _data.ControlUnits.Count);
            ((WebPagesTempControlNode)AppHelper.TreeManager.GetNodesFromName("tempControlMain")[0]).SetStatus();
        }

        /// <summary>
        /// The second add button always creates a 4-zone unit.
        /// </summary>
        void _itemManager_Add2Click(object sender, EventArgs e)
        {
            _data.AddControlUnit(TempControlNode.ControlUnitTypes.Zones4);

            ((BTGridEx)_view).Refetch();
            AppHelper.TreeManager.RefreshNodesAfterDynamicChange(this);
            AppHelper.GetProject().ReportModifications();

            UpdateItemManager();
            AppHelper.TreeManager.SetTreeNodeElementNumber(this, Lang.treeView_controlUnits, _data.ControlUnits.Count);
            ((WebPagesTempControlNode)AppHelper.TreeManager.GetNodesFromName("tempControlMain")[0]).SetStatus();
        }

        /// <summary>
        /// Deletion is allowed on the grid only for the duration of this call. The finally block
        /// turns it off again even if Delete throws, so rows cannot be deleted directly in the grid
        /// at other times.
        /// </summary>
        void _itemManager_RemoveClick(object sender, EventArgs e)
        {
            try
            {
                ((BTGridEx)_view).AllowDelete = InheritableBoolean.True;
                ((BTGridEx)_view).Delete();
                AppHelper.TreeManager.RefreshNodesAfterDynamicChange(this);
                AppHelper.GetProject().ReportModifications();

                UpdateItemManager();
                AppHelper.TreeManager.SetTreeNodeElementNumber(this, Lang.treeView_controlUnits, _data.ControlUnits.Count);
                ((WebPagesTempControlNode)AppHelper.TreeManager.GetNodesFromName("tempControlMain")[0]).SetStatus();
            }
            finally
            {
                ((BTGridEx)_view).AllowDelete = InheritableBoolean.False;
            }
        }

        /// <summary>
        /// Asks for confirmation first. It then selects every row and deletes them as one
        /// selection, with the same temporary AllowDelete handling as single removal.
        /// </summary>
        void _itemManager_RemoveAllClick(object sender, EventArgs e)
        {
            if(MessageBox.Show(Lang.mainForm_message_confirmCancel, AppAttributes.SoftwareFriendlyName, MessageBoxButtons.YesNo, MessageBoxIcon.Warning)
                == DialogResult.Yes)
            {
                try
                {
                    ((BTGridEx)_view).AllowDelete = InheritableBoolean.True;
                    // Every row position is added to the selection so that the following Delete
                    // removes them all.
                    foreach (var row in ((BTGridEx)_view).GetRows())
                        ((BTGridEx)_view).SelectedItems.Add(row.Position);

                    ((BTGridEx)_view).Delete();
                    AppHelper.TreeManager.RefreshNodesAfterDynamicChange(this);
                    AppHelper.GetProject().ReportModifications();

                    UpdateItemManager();
                    AppHelper.TreeManager.SetTreeNodeElementNumber(this, Lang.treeView_controlUnits, _data.ControlUnits.Count);
                    ((WebPagesTempControlNode)AppHelper.TreeManager.GetNodesFromName("tempControlMain")[0]).SetStatus();
                }
                finally
                {
                    ((BTGridEx)_view).AllowDelete = InheritableBoolean.False;
                }
            }
        }

        #region Drawing methods

        /// <summary>
        /// Method used for repainting the node on the form.
        /// </summary>
        internal override void DrawNode()
        {
            try
            {
                _view.Draw(_nodeAtt.Label);

                AppHelper.AreaManager.DrawGrid(_view, 0, 0, 2);
                AppHelper.AreaManager.DrawItemManager(_itemManager, 0, 1, 1);
            }
            catch
            {
                ExceptionManager.Manage(new BTException((int)ErrorCodes.unableToDrawNode), "[WebPagesTempControlUnitsNode][DrawNode]");
            }
        }

        /// <summary>
        /// All buttons start enabled and later rules override earlier ones. Example: one 99-zone
        /// unit reaches its cap of 1, so both adds are disabled and remove stays on. Example: one
        /// 4-zone unit below the 4-zone cap disables only the 99-zone add, leaving the 4-zone add
        /// and remove enabled.
        /// </summary>
        private void UpdateItemManager()
        {
            _itemManager.SetAddButtonEnabling(true);
            _itemManager.SetAdd2ButtonEnabling(true);
            _itemManager.SetRemoveButtonsEnabling(true);

            // With no units there is nothing to remove, while both add buttons stay available.
            if (_data.ControlUnits.Count == 0)
            {
                _itemManager.SetAddButtonEnabling(true);
                _itemManager.SetAdd2ButtonEnabling(true);
                _itemManager.SetRemoveButtonsEnabling(false);
            }
            // Reaching the cap of either type disables both add buttons.
            if (_data.CountControlUnits(TempControlNode.ControlUnitTypes.Zones99) == _maxControlUnit99Zones
                || _data.CountControlUnits(TempControlNode.ControlUnitTypes.Zones4) == _maxControlUnit4Zones)
            {
                _itemManager.SetAddButtonEnabling(false);
                _itemManager.SetAdd2ButtonEnabling(false);
                _itemManager.SetRemoveButtonsEnabling(true);
            }

            // We can not mix the two control unit types
            if (_data.CountControlUnits(TempControlNode.ControlUnitTypes.Zones99) > 0)
            {
                _itemManager.SetAdd2ButtonEnabling(false); // Disable adding of 4 zones control unit
            }
            // A 4-zone unit blocks the 99-zone add through the same no-mix rule.
            if (_data.CountControlUnits(TempControlNode.ControlUnitTypes.Zones4) > 0)
            {
                _itemManager.SetAddButtonEnabling(false); // Disable adding of 99 zones control unit
            }
        }
        #endregion

        #region Validity check methods

        /// <summary>
        /// Validity is decided entirely by the grid view. Any failure is logged and turned into an
        /// unableToCheckNode BTException.
        /// </summary>
        internal override bool CheckValidity(ValidityCheckModes validityCheckMode, out NodeStatus nodeStatus)
        {
            try
            {
                return _view.CheckValidity(validityCheckMode, out nodeStatus);
            }
            catch (Exception ex)
            {
                LogManager.LogException(ex, "[WebPagesTempControlUnitsNode][DoCrossChecks]");
                throw new BTException((int)ErrorCodes.unableToCheckNode);
            }
        }
        #endregion

        internal override void DefineNodeDependencies()
        {
        }
    }
}
