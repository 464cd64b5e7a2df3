/*
 * Tree node for the regular programs of one control unit taken from the project's TempControl,
 * pairing a programs grid with an add/remove button bar. InitNode must run first: it looks up the
 * unit by id, sets the element count in the tree label and updates the parent node's status.
 * BuildNode then creates the grid bound to the unit's Programs list and the item manager with its
 * handlers, and DrawNode places both in the work area. Add creates a winter program, Add2 a summer
 * one, and Remove and RemoveAll delete the selected or all grid rows. After each change the
 * handlers report the modification, recompute the button states, refresh the tree count and call
 * SetStatus on the parent node.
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
    // Programs management.
    class WebPagesTempControlUnitProgramsNode : BTTreeNode
    {
        #region Fields

        /// <summary>
        /// Caps on winter and summer programs; reaching one disables its add button in
        /// UpdateItemManager. The winter cap is also passed to the grid as its Number range, so
        /// numbers run from 1 to 3.
        /// </summary>
        private const int _maxWinterPrograms = 3;
        private const int _maxSummerPrograms = 3;
        private const string _name = "programs";
        private const string _imageKey = "programs";
        /// <summary>
        /// Created in BuildNode. Every handler and UpdateItemManager use it, so BuildNode must have
        /// run before any of them.
        /// </summary>
        private BTItemManager _itemManager;
        /// <summary>
        /// Set by InitNode and read by BuildNode and every handler.
        /// </summary>
        private ControlUnit _data;
        private readonly int _idControlUnit;
        /// <summary>
        /// Name used to find the parent node in the tree. The cast in each handler requires that
        /// node to be a WebPagesTempControlUnitNode.
        /// </summary>
        private readonly string _parentNodeName;

        #endregion

        #region Constructors

        /// <summary>
        /// Registers the node under its fixed name and image key. The id and the parent name are
        /// only stored here and are used later by InitNode and the handlers.
        /// </summary>
        internal WebPagesTempControlUnitProgramsNode(
            int id,
            string parentNodeName)
            : base(_name,
                Lang.treeView_programs,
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

        internal override NodeAttributes GetNodeAttributes()
        {
            return _nodeAtt;
        }

        #endregion

        #region Interface for GrpoupScrollMcBuilder

        /// <summary>
        /// Errors are logged and rethrown as a BTException with the init error code. The tree count
        /// covers winter and summer programs together.
        /// </summary>
        internal override void InitNode()
        {
            try
            {
                _data = AppHelper.GetProject().TempControl.GetControlUnitById(_idControlUnit);

                AppHelper.TreeManager.
                    SetTreeNodeElementNumber(this,
                        Lang.treeView_programs, _data.Programs.Count);
                ((WebPagesTempControlUnitNode)AppHelper.TreeManager.GetNodeFromName(_parentNodeName)).SetStatus();
            }
            catch (Exception ex)
            { LogManager.LogException(ex, "[WebPagesTempControlUnitProgramsNode][InitNode]"); throw new BTException((int)ErrorCodes.unableToInitNode); }
        }

        /// <summary>
        /// Needs _data from InitNode. Failures are not rethrown: any exception becomes a
        /// BTException that is passed to ExceptionManager.Manage.
        /// </summary>
        internal override void BuildNode()
        {
            try
            {
                // Grid
                _view = new WebPagesTempControlUnitProgramsGridEx(_name, _imageList, _maxWinterPrograms, _data, false);
                // The grid keeps a reference to the unit's own Programs list, which is why the add
                // handlers only need Refetch to show new entries.
                _view.SetData(_data.Programs);

				// ItemManager
                _itemManager = new BTItemManager(BTItemManager.VisibleButtons.Both);
                _itemManager.SetToolTipTexts(
                    Lang.itemManager_program_add_toolTip, Lang.itemManager_program_add2_toolTip,
                    Lang.itemManager_program_remove_toolTip, Lang.itemManager_program_removeAll_toolTip,
                    string.Empty, string.Empty, string.Empty, string.Empty);
                // Sets the initial button states from the current counts, before the click
                // handlers are attached.
                UpdateItemManager();

                // Handlers
                AssignEventhandlers();

                // Draw
                _view.Draw(_nodeAtt.Label);
            }
            catch
            { ExceptionManager.Manage(new BTException((int)ErrorCodes.unableToBuildNode), "[WebPagesTempControlUnitProgramsNode][BuildNode]"); }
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
            // The description number is the total count of both types plus one. For example, with
            // one winter and one summer program the new winter program's description is formatted
            // with 3. Refetch then re-reads the bound list so the new row appears.
            _data.AddProgram(Lang.description_controlUnitProgramsFormat(_data.Programs.Count + 1), ControlUnitZone.TypeOfProgram.Winter);
            ((Janus.Windows.GridEX.GridEX)_view).Refetch();
            AppHelper.GetProject().ReportModifications();

            // item manager
            UpdateItemManager();

            // node name - update tree node number
            AppHelper.TreeManager.
                SetTreeNodeElementNumber(this,
                    Lang.treeView_programs, _data.Programs.Count);

            // icon status update for parent node
            ((WebPagesTempControlUnitNode)AppHelper.TreeManager.GetNodeFromName(_parentNodeName)).SetStatus();
        }

        private void _itemManager_Add2Click(object sender, System.EventArgs e)
        {
            // Same sequence as the winter add, but summer is the type passed to AddProgram; the
            // description number still counts both types.
            _data.AddProgram(Lang.description_controlUnitProgramsFormat(_data.Programs.Count + 1), ControlUnitZone.TypeOfProgram.Summer);
            ((Janus.Windows.GridEX.GridEX)_view).Refetch();
            AppHelper.GetProject().ReportModifications();

            // item manager
            UpdateItemManager();

            // node name - update tree node number
            AppHelper.TreeManager.
                SetTreeNodeElementNumber(this,
                    Lang.treeView_programs, _data.Programs.Count);

            // icon status update for parent node
            ((WebPagesTempControlUnitNode)AppHelper.TreeManager.GetNodeFromName(_parentNodeName)).SetStatus();
        }

        /// <summary>
        /// Deleting is enabled on the grid only while this handler runs. Delete removes the
        /// selected rows, and the finally sets AllowDelete back to False even if a later step
        /// throws. Exceptions are not caught here.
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
                        Lang.treeView_programs, _data.Programs.Count);

                // icon status update for parent node
                ((WebPagesTempControlUnitNode)AppHelper.TreeManager.GetNodeFromName(_parentNodeName)).SetStatus();
            }
            finally { ((Janus.Windows.GridEX.GridEX)_view).AllowDelete = Janus.Windows.GridEX.InheritableBoolean.False; }
        }

        private void _itemManager_RemoveAllClick(object sender, System.EventArgs e)
        {
            // Asks for a Yes/No confirmation first; on No nothing changes.
            if (MessageBox.Show(Lang.mainForm_message_confirmCancel, AppAttributes.SoftwareFriendlyName, MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation) == DialogResult.Yes)
            {
                try
                {
                    ((Janus.Windows.GridEX.GridEX)_view).AllowDelete = Janus.Windows.GridEX.InheritableBoolean.True;

                    // Every row is added to the selection by its position, so the single Delete
                    // call that follows removes all of them.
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
                            Lang.treeView_programs, _data.Programs.Count);

                    // icon status update for parent node
                    ((WebPagesTempControlUnitNode)AppHelper.TreeManager.GetNodeFromName(_parentNodeName)).SetStatus();
                }
                finally
                { ((Janus.Windows.GridEX.GridEX)_view).AllowDelete = Janus.Windows.GridEX.InheritableBoolean.False; }
            }
        }

        /// <summary>
        /// Needs BuildNode to have run. It redraws the grid from the current data and then places
        /// the grid and then the item manager through the area manager. Failures go to
        /// ExceptionManager.Manage instead of propagating.
        /// </summary>
        internal override void DrawNode()
        {
            try
            {
                _view.Draw(_nodeAtt.Label);
                AppHelper.AreaManager.DrawGrid(_view, 0, 0, 2);
                AppHelper.AreaManager.DrawItemManager(_itemManager, 0, 1, 1);
            }
            catch { ExceptionManager.Manage(new BTException((int)ErrorCodes.unableToDrawNode), "[WebPagesTempControlUnitProgramsNode][DrawNode]"); }
        }

        /// <summary>
        /// Starts with all buttons on and then switches some off from the counts: Remove when there
        /// are no programs, Add2 when summer programs equal _maxSummerPrograms, and Add when winter
        /// programs equal _maxWinterPrograms. Example: 3 winter and 1 summer leave Add off and Add2
        /// and Remove on; an empty list leaves both adds on and Remove off.
        /// </summary>
        private void UpdateItemManager()
        {
            _itemManager.SetAddButtonEnabling(true);
            _itemManager.SetAdd2ButtonEnabling(true);
            _itemManager.SetRemoveButtonsEnabling(true);

            if (_data.Programs.Count == 0)
            {
                _itemManager.SetAddButtonEnabling(true);
                _itemManager.SetAdd2ButtonEnabling(true);
                _itemManager.SetRemoveButtonsEnabling(false);
            }
            if (_data.CountPrograms(ControlUnitZone.TypeOfProgram.Summer) == _maxSummerPrograms)
            {
                _itemManager.SetAdd2ButtonEnabling(false);
                _itemManager.SetRemoveButtonsEnabling(true);
            }
            if (_data.CountPrograms(ControlUnitZone.TypeOfProgram.Winter) == _maxWinterPrograms)
            {
                _itemManager.SetAddButtonEnabling(false);
                _itemManager.SetRemoveButtonsEnabling(true);
            }
        }

        /// <summary>
        /// Builds the node first if it was never shown, so nodes the user never opened can still be
        /// checked. The result comes from the grid's CheckValidity, which always returns true.
        /// Errors are logged and rethrown as a BTException with the check error code.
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
            { LogManager.LogException(ex, "[WebPagesTempControlUnitProgramsNode][DoCrossChecks]"); throw new BTException((int)ErrorCodes.unableToCheckNode); }
        }

        internal override void DefineNodeDependencies()
        {
            // does nothing in this node
        }
        #endregion
    }
}
