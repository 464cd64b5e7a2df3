/*
 * Tree node for the scenario programs of one control unit taken from the project's TempControl. It
 * works like the regular programs node but is bound to ScenarioPrograms and caps each type at 16.
 * InitNode resolves the unit by id and sets the tree count. BuildNode creates a grid in scenario
 * mode, so number edits are checked with CheckIfScenarioProgramNumberUsed, plus an item manager
 * whose Add and Add2 buttons create winter and summer scenario programs. DrawNode lays out both.
 * Every add or remove reports the modification, refreshes the button states and the tree count,
 * and updates the parent node's status.
 */
using System;
using System.Windows.Forms;
using CalraVia.GUI.CommonComponents.Grids;
using CalraVia.GUI.CommonComponents.Grids.Misc;
using CalraVia.Configurators.Common.Entities.WebPages;
using calravia.WSConfig.Common.StaticManagers;
using calravia.WSConfig.Configurator.StaticManagers;
using calravia.WSConfig.Configurator.Resources;
using calravia.WSConfig.Configurator.Resources.Languages;
using calravia.WSConfig.Configurator.Utilities;
using CalraVia.Core.Exceptions;
using CalraVia.Core.Validation.NodeListValidation;
using CalraVia.Core.Validation;

namespace calravia.WSConfig.Configurator.Nodes
{
    // Scenario programs management.
    class WebPagesTempControlUnitScenariosNode : BTTreeNode
    {
        #region Fields

        /// <summary>
        /// Per-type caps checked in UpdateItemManager. The winter value is also passed to the grid
        /// as maxNumber, which gives a Number list of 1 to 16.
        /// </summary>
        private const int _maxWinterPrograms = 16;
        private const int _maxSummerPrograms = 16;
        /// <summary>
        /// Name used for both the tree node and the grid; it differs from the name used by the
        /// regular programs node.
        /// </summary>
        private const string _name = "tempControlScenarios";
        private const string _imageKey = "scenarioPrgs";
        /// <summary>
        /// Created in BuildNode. The handlers and UpdateItemManager call it without a null check,
        /// so they need BuildNode to have run.
        /// </summary>
        private BTItemManager _itemManager;
        /// <summary>
        /// Set in InitNode; every count, add and grid binding in this node goes through it.
        /// </summary>
        private ControlUnit _data;
        private readonly int _idControlUnit;
        /// <summary>
        /// Looked up in every handler to call SetStatus; the cast requires the named node to be a
        /// WebPagesTempControlUnitNode.
        /// </summary>
        private readonly string _parentNodeName;

        #endregion

        #region Constructors

        /// <summary>
        /// Only stores the id and the parent name; the control unit itself is resolved later in
        /// InitNode.
        /// </summary>
        internal WebPagesTempControlUnitScenariosNode(
            int id,
            string parentNodeName)
            : base(_name,
                Lang.treeView_tempControlScenarios,
                _imageKey,
                AppHelper.TreeManager.GetTreeImage(_imageKey))
        {
            _idControlUnit = id;
            _parentNodeName = parentNodeName;
        }

        #endregion

        #region Interface for SetProjectData

        /// <summary>
        /// Returns null until BuildNode has created the grid.
        /// </summary>
        internal override IBTView View
        {
            get { return _view; }
        }

        #endregion

        #region Interface for GetNodeAttributesfrom SummaryPositionInfo

        /// <summary>
        /// Returns the attributes held by the base node, including the label that Draw uses as the
        /// grid caption.
        /// </summary>
        internal override NodeAttributes GetNodeAttributes()
        {
            return _nodeAtt;
        }

        #endregion

        #region Interface for GrpoupScrollMcBuilder

        /// <summary>
        /// Must run before BuildNode. Its errors are logged and rethrown as a BTException with the
        /// init error code. The tree count covers all scenario programs, winter and summer
        /// together.
        /// </summary>
        internal override void InitNode()
        {
            try
            {
                _data = AppHelper.GetProject().TempControl.GetControlUnitById(_idControlUnit);

                AppHelper.TreeManager.
                    SetTreeNodeElementNumber(this,
                        Lang.treeView_tempControlScenarios, _data.ScenarioPrograms.Count);
                ((WebPagesTempControlUnitNode)AppHelper.TreeManager.GetNodeFromName(_parentNodeName)).SetStatus();
            }
            catch (Exception ex)
            { LogManager.LogException(ex, "[WebPagesTempControlUnitScenariosNode][InitNode]"); throw new BTException((int)ErrorCodes.unableToInitNode); }
        }

        /// <summary>
        /// Exceptions here are not rethrown; they are turned into a BTException for
        /// ExceptionManager.Manage, so a failed build does not stop the caller.
        /// </summary>
        internal override void BuildNode()
        {
            try
            {
				// Grid
                _view = new WebPagesTempControlUnitProgramsGridEx(_name, _imageList, _maxWinterPrograms, _data, true);
                // Passing true puts the grid into scenario mode for number checks. SetData then
                // hands over the unit's own ScenarioPrograms list, so later adds and removals show
                // up through the grid.
                _view.SetData(_data.ScenarioPrograms);

				// ItemManager
                _itemManager = new BTItemManager(BTItemManager.VisibleButtons.Both);
                _itemManager.SetToolTipTexts(
                    Lang.itemManager_program_add_toolTip, Lang.itemManager_program_add2_toolTip,
                    Lang.itemManager_program_remove_toolTip, Lang.itemManager_program_removeAll_toolTip,
                    string.Empty, string.Empty, string.Empty, string.Empty);
                // Button states are set from the current counts before any click handler can fire.
                UpdateItemManager();

                // Handlers
                AssignEventhandlers();

                // Draw
                _view.Draw(_nodeAtt.Label);
            }
            catch 
            { ExceptionManager.Manage(new BTException((int)ErrorCodes.unableToBuildNode), "[WebPagesTempControlUnitScenariosNode][BuildNode]"); }
        }

        private void AssignEventhandlers()
        {
            _itemManager.AddClick += _itemManager_AddClick;
            _itemManager.Add2Click += _itemManager_Add2Click;
            _itemManager.RemoveClick += _itemManager_RemoveClick;
            _itemManager.RemoveAllClick += _itemManager_RemoveAllClick;
        }

        private void _itemManager_AddClick(object sender, System.EventArgs e)
        {
            // The description number counts all scenario programs plus one. For example, with 5
            // winter and 2 summer scenarios the new winter scenario is formatted with 8. Refetch
            // makes the grid re-read the bound list.
            _data.AddScenarioProgram(Lang.description_controlUnitScenarioFormat(_data.ScenarioPrograms.Count + 1), ControlUnitZone.TypeOfProgram.Winter);
            ((Janus.Windows.GridEX.GridEX)_view).Refetch();
            AppHelper.GetProject().ReportModifications();

            // item manager
            UpdateItemManager();

            // node name - update tree node number
            AppHelper.TreeManager.
                SetTreeNodeElementNumber(this,
                    Lang.treeView_tempControlScenarios, _data.ScenarioPrograms.Count);

            // icon status update for parent node
            ((WebPagesTempControlUnitNode)AppHelper.TreeManager.GetNodeFromName(_parentNodeName)).SetStatus();
        }

        /// <summary>
        /// Same as the winter add, but creates a summer scenario program, enabled only while summer
        /// count is below _maxSummerPrograms.
        /// </summary>
        private void _itemManager_Add2Click(object sender, System.EventArgs e)
        {
            // The description number again counts both types, so a summer scenario added after 4
            // winter ones and no summer ones is formatted with 5.
            _data.AddScenarioProgram(Lang.description_controlUnitScenarioFormat(_data.ScenarioPrograms.Count + 1), ControlUnitZone.TypeOfProgram.Summer);
            ((Janus.Windows.GridEX.GridEX)_view).Refetch();
            AppHelper.GetProject().ReportModifications();

            // item manager
            UpdateItemManager();

            // node name - update tree node number
            AppHelper.TreeManager.
                SetTreeNodeElementNumber(this,
                    Lang.treeView_tempControlScenarios, _data.ScenarioPrograms.Count);

            // icon status update for parent node
            ((WebPagesTempControlUnitNode)AppHelper.TreeManager.GetNodeFromName(_parentNodeName)).SetStatus();
        }

        /// <summary>
        /// AllowDelete is switched on only around the Delete of the selected rows, and the finally
        /// switches it off again on every exit. Exceptions propagate to the caller.
        /// </summary>
        private void _itemManager_RemoveClick(object sender, System.EventArgs e)
        {
            try
            {
                ((Janus.Windows.GridEX.GridEX)_view).AllowDelete = Janus.Windows.GridEX.InheritableBoolean.True;
                ((Janus.Windows.GridEX.GridEX)_view).Delete();
                AppHelper.GetProject().ReportModifications();

                UpdateItemManager();

                // node name - update tree node number
                AppHelper.TreeManager.
                    SetTreeNodeElementNumber(this,
                        Lang.treeView_tempControlScenarios, _data.ScenarioPrograms.Count);

                // icon status update for parent node
                ((WebPagesTempControlUnitNode)AppHelper.TreeManager.GetNodeFromName(_parentNodeName)).SetStatus();
            }
            finally { ((Janus.Windows.GridEX.GridEX)_view).AllowDelete = Janus.Windows.GridEX.InheritableBoolean.False; }
        }

        private void _itemManager_RemoveAllClick(object sender, System.EventArgs e)
        {
            // Nothing is removed unless the user answers Yes.
            if (MessageBox.Show(Lang.mainForm_message_confirmCancel, AppAttributes.SoftwareFriendlyName, MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation) == DialogResult.Yes)
            {
                try
                {
                    ((Janus.Windows.GridEX.GridEX)_view).AllowDelete = Janus.Windows.GridEX.InheritableBoolean.True;

                    // Selects every row by position so that one Delete call removes them all; the
                    // tree count then drops to zero.
                    foreach (Janus.Windows.GridEX.GridEXRow row in ((Janus.Windows.GridEX.GridEX)_view).GetRows())
                    {
                        ((Janus.Windows.GridEX.GridEX)_view).SelectedItems.Add(row.Position);
                    }
                    ((Janus.Windows.GridEX.GridEX)_view).Delete();
                    AppHelper.GetProject().ReportModifications();

                    UpdateItemManager();

                    // node name - update tree node number
                    AppHelper.TreeManager.
                        SetTreeNodeElementNumber(this,
                            Lang.treeView_tempControlScenarios, _data.ScenarioPrograms.Count);

                    // icon status update for parent node
                    ((WebPagesTempControlUnitNode)AppHelper.TreeManager.GetNodeFromName(_parentNodeName)).SetStatus();
                }
                finally
                { ((Janus.Windows.GridEX.GridEX)_view).AllowDelete = Janus.Windows.GridEX.InheritableBoolean.False; }
            }
        }

        /// <summary>
        /// Needs BuildNode to have run. It redraws the grid and places the grid and then the item
        /// manager through the area manager; errors are handed to ExceptionManager.Manage.
        /// </summary>
        internal override void DrawNode()
        {
            try
            {
                _view.Draw(_nodeAtt.Label);
                AppHelper.AreaManager.DrawGrid(_view, 0, 0, 2);
                AppHelper.AreaManager.DrawItemManager(_itemManager, 0, 1, 1);
            }
            catch { ExceptionManager.Manage(new BTException((int)ErrorCodes.unableToDrawNode), "[WebPagesTempControlUnitScenariosNode][DrawNode]"); }
        }

        /// <summary>
        /// Turns all buttons on and then switches some off: Remove for an empty list, Add2 when
        /// summer scenarios equal 16, and Add when winter scenarios equal 16. Example: 16 summer
        /// and 0 winter leave Add2 off and Add and Remove on.
        /// </summary>
        private void UpdateItemManager()
        {
            _itemManager.SetAddButtonEnabling(true);
            _itemManager.SetAdd2ButtonEnabling(true);
            _itemManager.SetRemoveButtonsEnabling(true);

            if (_data.ScenarioPrograms.Count == 0)
            {
                _itemManager.SetAddButtonEnabling(true);
                _itemManager.SetAdd2ButtonEnabling(true);
                _itemManager.SetRemoveButtonsEnabling(false);
            }
            if (_data.CountScenarioPrograms(ControlUnitZone.TypeOfProgram.Summer) == _maxSummerPrograms)
            {
                _itemManager.SetAdd2ButtonEnabling(false);
                _itemManager.SetRemoveButtonsEnabling(true);
            }
            if (_data.CountScenarioPrograms(ControlUnitZone.TypeOfProgram.Winter) == _maxWinterPrograms)
            {
                _itemManager.SetAddButtonEnabling(false);
                _itemManager.SetRemoveButtonsEnabling(true);
            }
        }

        /// <summary>
        /// Builds the node lazily when the grid does not exist yet, then returns the grid's result,
        /// which is always true. Errors are logged and rethrown as a BTException with the check
        /// error code.
        /// </summary>
        internal override bool CheckValidity(ValidityCheckModes validityCheckMode, out NodeStatus nodeStatus)
        {
            try
            {
                if (_view == null)
                    BuildNode();

                return _view.CheckValidity(validityCheckMode, out nodeStatus);
            }
            catch (Exception ex)
            { LogManager.LogException(ex, "[WebPagesTempControlUnitScenariosNode][DoCrossChecks]"); throw new BTException((int)ErrorCodes.unableToCheckNode); }
        }

        internal override void DefineNodeDependencies()
        {
            // does nothing in this node
        }
        #endregion
    }
}
