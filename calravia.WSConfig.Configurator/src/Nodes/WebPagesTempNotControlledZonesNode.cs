/*
 * Manages the zones without temperature control, kept in the NotControlledZones list of the
 * project's shared TempControl data, through a zone grid and an item manager with add, remove and
 * remove-all buttons. InitNode only captures the TempControl object, which BuildNode needs, so
 * InitNode must run first. BuildNode creates a WebPagesTempZonesGridEx limited to 99 and hands it
 * the same TempControl object so the grid can check address collisions. Each handler changes the
 * list, reports the modification, recalculates the buttons and updates the count label and the
 * status of the "tempControlMain" node. Unlike the control units node, this node builds no child
 * nodes.
 */
using System;
using System.Windows.Forms;
using CalraVia.Configurators.Common.Entities.WebPages;
using CalraVia.Core.Exceptions;
using CalraVia.Core.Validation;
using CalraVia.Core.Validation.NodeListValidation;
using CalraVia.GUI.CommonComponents.Grids;
using CalraVia.GUI.CommonComponents.Grids.GridEXes;
using CalraVia.GUI.CommonComponents.Grids.Misc;
using calravia.WSConfig.Common.StaticManagers;
using static calravia.WSConfig.Configurator.Project.WSConfigProject;
using calravia.WSConfig.Configurator.Resources.Languages;
using Janus.Windows.GridEX;
using calravia.WSConfig.Configurator.StaticManagers;
using calravia.WSConfig.Configurator.Utilities;

namespace calravia.WSConfig.Configurator.Nodes
{
    internal class WebPagesTempNotControlledZonesNode : BTTreeNode
    {
        /// <summary>
        /// Used twice: as the maximum number of zones in the list and as the top address the grid's
        /// picker offers.
        /// </summary>
        private const int _maxZones = 99;

        private const string _name = "notControlledZones";
        private const string _imageKey = "notControlledZones";

        private BTItemManager _itemManager;

        /// <summary>
        /// Shared project temperature control object, whose NotControlledZones list is shown and
        /// counted.
        /// </summary>
        private TempControlNode _data;       

        /// <summary>
        /// Ctor.
        /// </summary>
        internal WebPagesTempNotControlledZonesNode() : base(
            _name,
            Lang.treeView_notControlledZones,
            _imageKey,
            AppHelper.TreeManager.GetTreeImage(_imageKey))
        {
        }

        internal override IBTView View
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
                // Only the data is captured here. The grid and buttons are created later in
                // BuildNode.
                _data = AppHelper.GetProject().TempControl;
            }
            catch (Exception ex)
            {
                LogManager.LogException(ex, "[WebPagesTempNotControlledZonesNode][InitNode]");
                // The cause is only logged. Callers see unableToInitNode.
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
                _view = new WebPagesTempZonesGridEx(_name, _imageList, _maxZones, _data);
                // The grid is bound to the NotControlledZones list.
                _view.SetData(_data.NotControlledZones);
                //Item manager
                _itemManager = new BTItemManager(BTItemManager.VisibleButtons.AddButton | BTItemManager.VisibleButtons.RemoveAndRemoveAll);
                // The second tooltip slot is empty because this node has no second add button.
                _itemManager.SetToolTipTexts(Lang.itemManager_zone_add_toolTip, string.Empty, Lang.itemManager_zone_remove_toolTip, Lang.itemManager_zone_removeAll_toolTip, string.Empty, string.Empty, string.Empty, string.Empty);
                // The tree label shows how many zones are not controlled.
                AppHelper.TreeManager.SetTreeNodeElementNumber(this, Lang.treeView_notControlledZones, _data.NotControlledZones.Count);
                ((WebPagesTempControlNode)AppHelper.TreeManager.GetNodesFromName("tempControlMain")[0]).SetStatus();
                UpdateItemManager();
                AssignEventhandlers();

                // Draws the grid with the node label as its caption.
                _view.Draw(_nodeAtt.Label);
            }
            catch
            {
                // Build failures are reported and swallowed rather than rethrown.
                ExceptionManager.Manage(new BTException((int)ErrorCodes.unableToBuildNode), "[WebPagesTempNotControlledZonesNode][BuildNode]");
            }
        }

        private void AssignEventhandlers()
        {
            _itemManager.AddClick += _itemManager_AddClick;
            _itemManager.RemoveClick += _itemManager_RemoveClick;
            _itemManager.RemoveAllClick += _itemManager_RemoveAllClick;
        }

        /// <summary>
        /// Any exception from AddNotControlledZone is treated as meaning no free address is left.
        /// The handler then shows that message and returns before the grid refetch and the
        /// modification report.
        /// </summary>
        void _itemManager_AddClick(object sender, EventArgs e)
        {
            try
            {
                _data.AddNotControlledZone();
                // The count label and main status are updated only once the add has succeeded.
                AppHelper.TreeManager.SetTreeNodeElementNumber(this, Lang.treeView_notControlledZones, _data.NotControlledZones.Count);
                ((WebPagesTempControlNode)AppHelper.TreeManager.GetNodesFromName("tempControlMain")[0]).SetStatus();
            }
            catch (Exception)
            {
                MessageBox.Show(Lang.mainForm_message_everyAddressUsed, AppAttributes.SoftwareFriendlyName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            ((BTGridEx)_view).Refetch();
            // The project is flagged as modified only after a successful add.
            AppHelper.GetProject().ReportModifications();

            UpdateItemManager();
        }

        /// <summary>
        /// Enables grid deletion only while removing the selected rows. The finally block turns it
        /// off again even if Delete throws.
        /// </summary>
        void _itemManager_RemoveClick(object sender, EventArgs e)
        {
            try
            {
                ((BTGridEx)_view).AllowDelete = InheritableBoolean.True;
                ((BTGridEx)_view).Delete();
                // Marks the project modified once the grid has removed the selected rows.
                AppHelper.GetProject().ReportModifications();

                UpdateItemManager();
                AppHelper.TreeManager.SetTreeNodeElementNumber(this, Lang.treeView_notControlledZones, _data.NotControlledZones.Count);
                ((WebPagesTempControlNode)AppHelper.TreeManager.GetNodesFromName("tempControlMain")[0]).SetStatus();
            }
            finally
            {
                ((BTGridEx)_view).AllowDelete = InheritableBoolean.False;
            }
        }

        /// <summary>
        /// After confirmation, every row is selected and removed in a single Delete call.
        /// </summary>
        void _itemManager_RemoveAllClick(object sender, EventArgs e)
        {
            if (MessageBox.Show(Lang.mainForm_message_confirmCancel, AppAttributes.SoftwareFriendlyName, MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.Yes)
            {
                try
                {
                    ((BTGridEx)_view).AllowDelete = InheritableBoolean.True;
                    // Each row's position is added to the selection so the whole list is deleted.
                    foreach (var row in ((BTGridEx)_view).GetRows())
                        ((BTGridEx)_view).SelectedItems.Add(row.Position);

                    ((BTGridEx)_view).Delete();
                    AppHelper.GetProject().ReportModifications();

                    UpdateItemManager();
                    AppHelper.TreeManager.SetTreeNodeElementNumber(this, Lang.treeView_notControlledZones, _data.NotControlledZones.Count);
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
                ExceptionManager.Manage(new BTException((int)ErrorCodes.unableToDrawNode), "[WebPagesTempNotControlledZonesNode][DrawNode]");
            }
        }

        /// <summary>
        /// Both buttons start enabled, and later rules override earlier ones. Example: with 0
        /// zones, remove is disabled. With 99 zones, add is disabled and remove stays on.
        /// </summary>
        private void UpdateItemManager()
        {
            _itemManager.SetAddButtonEnabling(true);
            _itemManager.SetRemoveButtonsEnabling(true);

            if (_data.NotControlledZones.Count == 0)
            {
                _itemManager.SetAddButtonEnabling(true);
                _itemManager.SetRemoveButtonsEnabling(false);
            }
            if (_data.NotControlledZones.Count == _maxZones)
            {
                _itemManager.SetAddButtonEnabling(false);
                _itemManager.SetRemoveButtonsEnabling(true);
            }
        }
        #endregion

        #region Validity check methods

        /// <summary>
        /// Delegates to the grid view. Failures are logged and rethrown as unableToCheckNode.
        /// </summary>
        internal override bool CheckValidity(ValidityCheckModes validityCheckMode, out NodeStatus nodeStatus)
        {
            try
            {
                return _view.CheckValidity(validityCheckMode, out nodeStatus);
            }
            catch (Exception ex)
            {
                LogManager.LogException(ex, "[WebPagesTempNotControlledZonesNode][DoCrossChecks]");
                throw new BTException((int)ErrorCodes.unableToCheckNode);
            }
        }
        #endregion

        internal override void DefineNodeDependencies()
        {
        }
    }
}
