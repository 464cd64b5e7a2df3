/*
 * Tree node for the IP enabling list, a project collection of address ranges edited through a
 * property grid and an add/remove button bar. InitNode binds the project's collection, and
 * BuildNode then creates the grid, the button bar and the count in the tree caption, so InitNode
 * must come first. Each add, remove or clear changes the collection, then rebuilds the grid
 * through ReDraw and selects the row nearest the change. It also flags the project as modified and
 * refreshes the count in the tree. The Add button is disabled once ten ranges exist, and the
 * remove buttons while none exist.
 */
using System;
using System.Windows.Forms;

using CalraVia.Core;
using CalraVia.Core.Exceptions;
using CalraVia.Core.Validation.NodeListValidation;
using CalraVia.GUI.CommonComponents.Grids;
using CalraVia.GUI.CommonComponents.Grids.Misc;
using CalraVia.GUI.CommonComponents.Grids.PropertyGrids;

using calravia.WSConfig.Common.StaticManagers;
using static calravia.WSConfig.Configurator.Project.WSConfigProject;
using calravia.WSConfig.Configurator.Resources;
using calravia.WSConfig.Configurator.Resources.Languages;
using calravia.WSConfig.Configurator.StaticManagers;
using calravia.WSConfig.Configurator.Utilities;

namespace calravia.WSConfig.Configurator.Nodes
{
    internal class IPEnablingNode : BTTreeNode
    {
        #region fields

        private const int _minItemNumber = 0;
        /// <summary>
        /// UpdateButtons compares the range count with this value to disable Add.
        /// </summary>
        private const int _maxItemNumber = 10;

        private const string _name = @"ipenabling";
        private const string _imageKey = @"ipenabling";


        /// <summary>
        /// Button bar created in BuildNode; its three click events are wired to the handlers below.
        /// </summary>
        private BTItemManager _itemManager;
        /// <summary>
        /// Project collection bound by InitNode; ReDraw hands it to the grid again after every
        /// change.
        /// </summary>
        private IpEnablingNode _data;

        #endregion fields

        #region constructors

        internal IPEnablingNode()
            : base(IPEnablingNode._name,
                Lang.treeView_ipEnabling,
                IPEnablingNode._imageKey,
                AppHelper.TreeManager.GetTreeImage(IPEnablingNode._imageKey))
        {
            // The arrow image is added to the image list this node passes to its grid, whose range
            // rows use ImageIndex 1.
            _imageList.Images.Add(GenericRes.itemArrow);
        }

        #endregion constructors

        #region properties

        internal override IBTView View
        {
            get
            {
                return _view;
            }
        }

        #endregion properties

        #region BTTreeNode members

        internal override NodeAttributes GetNodeAttributes()
        {
            return _nodeAtt;
        }

        internal override void InitNode()
        {
            try
            {
                _data = AppHelper.GetProject().IpEnabling;
            }
            catch (Exception exception)
            {
                LogManager.LogException(exception, "[IPEnablingNode][InitNode]");
                throw new BTException((int)ErrorCodes.unableToInitNode);
            }
        }

        internal override void BuildNode()
        {
            try
            {
                // create the view
                _view = new IPEnablingPropertyGrid(IPEnablingNode._imageKey, _imageList);
                // The first binding takes the project's collection directly; later redraws pass
                // _data instead.
                _view.SetData(AppHelper.GetProject().IpEnabling);

                _itemManager = new BTItemManager(BTItemManager.VisibleButtons.AddButton | BTItemManager.VisibleButtons.RemoveButton | BTItemManager.VisibleButtons.RemoveAllButton);
                // Tooltips are given only for add, remove and remove-all, which are the three
                // visible buttons.
                _itemManager.SetToolTipTexts(Lang.itemManager_range_add_toolTip, String.Empty, Lang.itemManager_range_remove_toolTip, Lang.itemManager_range_removeAll_toolTip, String.Empty, String.Empty, String.Empty, String.Empty);

                // Shows the current range count next to the node caption; each handler below
                // repeats this after changing the list.
                AppHelper.TreeManager.SetTreeNodeElementNumber(this, Lang.treeView_ipEnabling, _data.Count, false);

                AssignEventhandlers();
                _view.Draw(_nodeAtt.Label);


            }
            catch
            {
                // Any failure is reported and not rethrown, which can leave the node partly built.
                ExceptionManager.Manage(new BTException((int)ErrorCodes.unableToBuildNode), "[IPEnablingNode][BuildNode]");
            }
        }

        #region event handlers

        private void AssignEventhandlers()
        {
            _itemManager.AddClick += new BTItemManager.EventHandler(_itemManager_AddClick);
            _itemManager.RemoveClick += new BTItemManager.EventHandler(_itemManager_RemoveClick);
            _itemManager.RemoveAllClick += new BTItemManager.EventHandler(_itemManager_RemoveAllClick);
        }

        private void _itemManager_RemoveAllClick(object sender, EventArgs e)
        {
            // Clearing needs a Yes on the confirmation; No leaves everything as it was.
            if (MessageBox.Show(Lang.mainForm_message_confirmCancel, AppAttributes.SoftwareFriendlyName, MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation) == DialogResult.Yes)
            {
                _data.Clear();
                // ReDraw(0) on an empty list computes index -1 and returns before selecting
                // anything.
                ReDraw(0);
                AppHelper.GetProject().ReportModifications();
                AppHelper.TreeManager.SetTreeNodeElementNumber(this, Lang.treeView_ipEnabling, _data.Count, false);
            }
        }

        private void _itemManager_RemoveClick(object sender, EventArgs e)
        {
            // Null when the root category is selected; otherwise the zero-based position of the
            // selected range, whether its header or its value row is selected.
            int? itemIndex = (_view as IPEnablingPropertyGrid).GetSelectedRangeIndex();
            if (itemIndex == null)
            {
                return;
            }
            // The range at that position is removed and ReDraw selects the same position, which
            // now holds the next range. For example, removing index 2 of three ranges leaves two,
            // and ReDraw(2) moves back to index 1.
            _data.RemoveAt(itemIndex.Value);
            ReDraw(itemIndex.Value);
            AppHelper.GetProject().ReportModifications();
            AppHelper.TreeManager.SetTreeNodeElementNumber(this, Lang.treeView_ipEnabling, _data.Count, false);
        }

        private void _itemManager_AddClick(object sender, EventArgs e)
        {
            try
            {
                // A failure here or in the steps after it is reported with the noMoreFreeAddress
                // code, and the remaining steps are skipped.
                _data.Add();
                // The new range is last, so Count - 1 selects it.
                ReDraw(_data.Count - 1);
                AppHelper.GetProject().ReportModifications();
                AppHelper.TreeManager.SetTreeNodeElementNumber(this, Lang.treeView_ipEnabling, _data.Count, false);
            }
            catch
            {
                ExceptionManager.Manage(new BTException((int)ErrorCodes.noMoreFreeAddress), "[IPEnablingNode][_itemManager_AddClick]");
            }
        }

        #endregion event handlers

        #endregion BTTreeNode members

        #region public members

        internal override void DrawNode()
        {
            try
            {
                _view.Draw(_nodeAtt.Label);
                AppHelper.AreaManager.DrawGrid(_view, 0, 0, 2);
                AppHelper.AreaManager.DrawItemManager(_itemManager, 0, 2, 1);

                // Button states follow the count on every draw, so they are current after each add
                // or remove.
                UpdateButtons(_data.Count);
            }
            catch
            {
                ExceptionManager.Manage(new BTException((int)ErrorCodes.unableToDrawNode), "[IPEnablingNode][DrawNode]");
            }
        }

        private void UpdateButtons(int itemNumber)
        {
            // Remove and remove-all are enabled or disabled together, disabled only when the list
            // is empty.
            if (itemNumber == 0)
            {
                _itemManager.SetRemoveButtonsEnabling(false);
            }
            else
            {
                _itemManager.SetRemoveButtonsEnabling(true);
            }
            // Add is disabled only when the count equals the maximum.
            if (itemNumber == IPEnablingNode._maxItemNumber)
            {
                _itemManager.SetAddButtonEnabling(false);
            }
            else
            {
                _itemManager.SetAddButtonEnabling(true);
            }
        }

        #endregion public members

        private void ReDraw(int index)
        {
            try
            {
                // The finally block restores the cursor even when a step throws; exceptions are
                // not caught here and reach the calling handler.
                AppHelper.AppMainForm.Cursor = Cursors.WaitCursor;
                // The grid is rebound to the current list before DrawNode rebuilds its rows and
                // button states.
                _view.SetData(_data);
                DrawNode();
                ((BTPropertyGrid)_view).Focus();
                // An index equal to the count points past the end after a removal, so it is moved
                // back one.
                int newIndex = ((index == _data.Count) ? (index - 1) : index);
                // None left (all removed): there is no range to select, FindProperty gives null.
                if (newIndex < 0) return;
                ((BTPropertyGrid)_view).SelectProperty((((BTPropertyGrid)View).FindProperty(newIndex)).GetVisibleDeepEnumerator());
                ((BTPropertyGrid)_view).EnsureVisible((((BTPropertyGrid)View).FindProperty(newIndex + IPEnablingPropertyGrid.BitRangeValue)).GetVisibleDeepEnumerator());
            }
            finally
            {
                AppHelper.AppMainForm.Cursor = Cursors.Default;
            }
        }

        #region IValidationHandler members

        internal override bool CheckValidity(ValidityCheckModes validityCheckMode, out NodeStatus nodeStatus)
        {
            try
            {
                // Validation is left to the grid; exceptions are logged and replaced with
                // unableToCheckNode.
                return _view.CheckValidity(validityCheckMode, out nodeStatus);
            }
            catch (Exception exception)
            {
                LogManager.LogException(exception, "[IPEnablingNode][DoCrossChecks]");
                throw new BTException((int)ErrorCodes.unableToCheckNode);
            }
        }

        #endregion IValidationHandler members

        internal override void DefineNodeDependencies()
        {
        }
    }
}
