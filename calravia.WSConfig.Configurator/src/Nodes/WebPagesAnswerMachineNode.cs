/*
 * Lets the user edit the answering service's list of entrance panels in a property grid, with add,
 * remove and remove-all buttons beside it. InitNode takes the project's AnswerService object, and
 * BuildNode then builds the grid and the item manager around that same object, so InitNode must
 * run first. Each button handler changes the EntrancePanels list in place, then redraws and
 * reselects a row, reports the project as modified, refreshes the button states and updates the
 * count shown in the tree. Button states depend on whether the service is switched off, on an
 * empty list and on the ten-panel limit.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using VisualHint.SmartPropertyGrid;
using CalraVia.GUI.CommonComponents.Grids.PropertyGrids;
using CalraVia.Configurators.Common.Entities;
using CalraVia.Configurators.Common.Entities.WebPages;
using CalraVia.GUI.CommonComponents.Grids;
using CalraVia.GUI.CommonComponents.Grids.Misc;
using calravia.WSConfig.Configurator.Utilities;
using CalraVia.Core.Validation.NodeListValidation;
using static calravia.WSConfig.Configurator.Project.WSConfigProject;
using CalraVia.Core.Exceptions;
using calravia.WSConfig.Configurator.StaticManagers;
using System.Windows.Forms;
using calravia.WSConfig.Configurator.Resources;
using calravia.WSConfig.Configurator.Resources.Languages;
using calravia.WSConfig.Common.StaticManagers;

namespace calravia.WSConfig.Configurator.Nodes
{
    class WebPagesAnswerMachineNode : BTTreeNode
    {
        /// <summary>
        /// Upper limit on entrance panels; when the count reaches it, UpdateItemManager disables
        /// the add button.
        /// </summary>
        private const int _maxEntrancePanels = 10;

        private const string _name = "answerMachine";
        private const string _imageKey = _name;

        BTItemManager _itemManager;

        /// <summary>
        /// The single data object for this node; the grid is bound to it with SetData, so handlers
        /// edit it directly and then rebind.
        /// </summary>
        AnswerServiceNode _data;

        internal WebPagesAnswerMachineNode()
            : base(_name, Lang.treeview_answerMachine, _imageKey, AppHelper.TreeManager.GetTreeImage(_name))
        {
            // The arrow image goes into the node's image list, which BuildNode passes to the grid.
            _imageList.Images.Add(GenericRes.itemArrow);
        }

        internal override CalraVia.GUI.CommonComponents.Grids.IBTView View
        {
            get { return _view; }
        }

        internal override NodeAttributes GetNodeAttributes()
        {
            return _nodeAtt;
        }

        /// <summary>
        /// Any failure while fetching the data is logged and rethrown as a BTException with
        /// unableToInitNode.
        /// </summary>
        internal override void InitNode()
        {
            try
            {
                _data = AppHelper.GetProject().AnswerService;
            }
            catch (Exception catchEx)
            {
                LogManager.LogException( catchEx, "[WebPagesAnswerMachineNode][InitNode]" );
                throw new BTException( (int)ErrorCodes.unableToInitNode );
            }
        }

        internal override void BuildNode()
        {
            try
            {
                _view = new WebPagesAnswerMachinePropertyGrid(_name, _imageList);
                _view.SetData(_data);

                // Only the add, remove and remove-all buttons are shown.
                _itemManager = new BTItemManager( BTItemManager.VisibleButtons.AddButton
                    | BTItemManager.VisibleButtons.RemoveAllButton
                    | BTItemManager.VisibleButtons.RemoveButton );
                // Only the add, remove and remove-all tooltips get text; the other slots get empty
                // strings.
                _itemManager.SetToolTipTexts(
                    Lang.itemManager_answerMachine_add_toolTip, string.Empty,
                    Lang.itemManager_answerMachine_remove_toolTip, Lang.itemManager_answerMachine_removeAll_toolTip,
                    string.Empty, string.Empty,
                    string.Empty, string.Empty);

                // The tree label shows the current panel count next to the node's name.
                AppHelper.TreeManager.SetTreeNodeElementNumber(this, Lang.treeview_answerMachine, _data.EntrancePanels.Count);

                // Sets the starting button states before any event handler is wired.
                UpdateItemManager();

                AssignEventhandlers();
                _view.Draw(_nodeAtt.Label);
            }

            catch
            {
                // Failures are reported through ExceptionManager and not rethrown, unlike in
                // InitNode.
                ExceptionManager.Manage(new BTException((int)ErrorCodes.unableToBuildNode), "[WebPagesAnswerMachineNode][BuildNode]");
            }
        }

        /// <summary>
        /// Rebinds and redraws the grid, then selects the row at index, or the row before it if
        /// index is now past the end.
        /// </summary>
        private void ReDraw(int index)
        {
            try
            {
                // The finally block restores the default cursor even if finding or selecting a
                // property throws.
                AppHelper.AppMainForm.Cursor = Cursors.WaitCursor;

                _view.SetData(_data);
                DrawNode();

                ((BTPropertyGrid)_view).Focus();

                // With 3 panels, removing index 2 leaves Count 2, so row 1 is selected. Removing
                // index 0 leaves Count 2, so row 0 is selected, which now holds the panel that
                // moved up. After a clear, ReDraw(0) with Count 0 gives -1. A row's properties are
                // found by adding the row to the BitAddress or BitLevel offset.
                int selIndex = ( index == _data.EntrancePanels.Count ? index - 1 : index );
                // None left (all removed): there is no row to select, FindProperty gives null.
                if( selIndex < 0 ) return;
                ((BTPropertyGrid)_view).SelectProperty( ((BTPropertyGrid)View).FindProperty( selIndex + WebPagesAnswerMachinePropertyGrid.BitAddress ).GetVisibleDeepEnumerator() );
                ((BTPropertyGrid)_view).EnsureVisible( ((BTPropertyGrid)View).FindProperty( selIndex + WebPagesAnswerMachinePropertyGrid.BitLevel ).GetVisibleDeepEnumerator() );
            }
            finally
            {
                AppHelper.AppMainForm.Cursor = Cursors.Default;
            }
        }

        private void AssignEventhandlers()
        {
            _itemManager.AddClick += new BTItemManager.EventHandler(_itemManager_AddClick);
            _itemManager.RemoveClick += new BTItemManager.EventHandler(_itemManager_RemoveClick);
            _itemManager.RemoveAllClick += new BTItemManager.EventHandler(_itemManager_RemoveAllClick);
            ((WebPagesAnswerMachinePropertyGrid)_view).EnablingChanged += new WebPagesAnswerMachinePropertyGrid.EventHandler(WebPagesAnswerMachineNode_EnablingChanged);
        }

        /// <summary>
        /// The service was switched: the buttons follow its new value, the empty and the full
        /// limits, as in UpdateItemManager.
        /// </summary>
        void WebPagesAnswerMachineNode_EnablingChanged(object sender, EnablingChangedEventArgs e)
        {
            // Switching the service on or off changes which buttons UpdateItemManager allows.
            UpdateItemManager();
        }

        void _itemManager_AddClick(object sender, EventArgs e)
        {
            _data.AddEntrancePanel();
            // Selects the last row after the add.
            ReDraw(_data.EntrancePanels.Count - 1);
            AppHelper.GetProject().ReportModifications();
            UpdateItemManager();
            AppHelper.TreeManager.SetTreeNodeElementNumber(this, Lang.treeview_answerMachine, _data.EntrancePanels.Count);
        }

        void _itemManager_RemoveClick(object sender, EventArgs e)
        {
            // With no row selected, nothing is removed and the view is left as is.
            int? selIndex = ((WebPagesAnswerMachinePropertyGrid)_view).GetSelectedItemIndex();
            if( ! selIndex.HasValue )
            {
                return;
            }
            _data.EntrancePanels.RemoveAt(selIndex.Value);
            ReDraw( selIndex.Value );
            AppHelper.GetProject().ReportModifications();
            UpdateItemManager();
            AppHelper.TreeManager.SetTreeNodeElementNumber(this, Lang.treeview_answerMachine, _data.EntrancePanels.Count);
        }

        void _itemManager_RemoveAllClick(object sender, EventArgs e)
        {
            // The list is cleared only if the user answers Yes.
            if (MessageBox.Show(Lang.mainForm_message_confirmCancel, AppAttributes.SoftwareFriendlyName, MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.Yes)
            {
                _data.EntrancePanels.Clear();
                // Passing 0 to ReDraw with an empty list makes ReDraw skip the row selection.
                ReDraw(0);
                AppHelper.GetProject().ReportModifications();
                UpdateItemManager();
                AppHelper.TreeManager.SetTreeNodeElementNumber(this, Lang.treeview_answerMachine, _data.EntrancePanels.Count);
            }
        }


        internal override void DrawNode()
        {
            try
            {
                // Redraws the grid and then places both the grid and the item manager in the main
                // area.
                _view.Draw(_nodeAtt.Label);

                AppHelper.AreaManager.DrawGrid(_view, 0, 0, 2);
                AppHelper.AreaManager.DrawItemManager( _itemManager, 0, 1, 1);
            }
            
            catch
            {
                ExceptionManager.Manage(new BTException((int)ErrorCodes.unableToDrawNode), "[WebPagesAnswerMachineNode][DrawNode]");
            }
        }

        /// <summary>
        /// If the service is "0", every button is disabled whatever the count. Otherwise an empty
        /// list enables only add, exactly 10 panels enables only the remove buttons, and any other
        /// count enables both.
        /// </summary>
        private void UpdateItemManager()
        {
            if( _data.Service.AnsweringService == "0" )
            {
                _itemManager.SetAddButtonEnabling(false);
                _itemManager.SetRemoveButtonsEnabling(false);
                return;
            }
            _itemManager.SetAddButtonEnabling( true );
            _itemManager.SetRemoveButtonsEnabling(true);
            if(  _data.EntrancePanels.Count == 0 )
            {
                _itemManager.SetAddButtonEnabling(true);
                _itemManager.SetRemoveButtonsEnabling(false);
            }
            if (_data.EntrancePanels.Count == _maxEntrancePanels)
            {
                _itemManager.SetAddButtonEnabling(false);
                _itemManager.SetRemoveButtonsEnabling(true);
            }
        }

        internal override bool CheckValidity(ValidityCheckModes validityCheckMode, out NodeStatus nodeStatus)
        {
            try
            {
                // Validation is left to the grid. Exceptions are logged and rethrown as
                // unableToCheckNode.
                return _view.CheckValidity(validityCheckMode, out nodeStatus);
            }
            catch (Exception catchEx)
            {
                LogManager.LogException(catchEx, "[WebPagesAnswerMachineNode][DoCrossChecks]");
                throw new BTException((int)ErrorCodes.unableToCheckNode);
            }
        }

        /// <summary>
        /// This node declares no dependencies on other nodes.
        /// </summary>
        internal override void DefineNodeDependencies()
        {
        }
    }
}
