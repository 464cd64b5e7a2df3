/*
 * Shows the project's external probe zones in a grid, with buttons to add, remove one and remove
 * all. InitNode must run before BuildNode: it takes the project's temperature control data, and
 * BuildNode reads that data to create the grid, the buttons and the count in the tree label. Each
 * button handler changes the zone list, either through the data object or through a grid delete.
 * Each then reports the modification, resets the button states and updates the tree count. Each
 * also asks the node named "tempControlMain" to refresh its status. The grid allows deletion only
 * while a remove handler is running.
 */
namespace calravia.WSConfig.Configurator.Nodes
{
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
    using System;
    using System.Windows.Forms;

    /// <summary>
    /// Tree node listing the external temperature probe zones in a grid, with add, remove and
    /// remove-all buttons, capped at nine zones.
    /// </summary>
    internal class WebPagesTempExternalProbesNode : BTTreeNode
    {
        #region Fields

        /// <summary>
        /// Upper bound passed to the grid and used by UpdateItemManager to disable adding.
        /// </summary>
        private const int _maxZones = 9;
        /// <summary>
        /// One string is used as the node name, as the grid name and, through _imageKey, as the
        /// tree image key.
        /// </summary>
        private const String _name = "externalProbes";
        private const String _imageKey = "externalProbes";

        /// <summary>
        /// Created in BuildNode. UpdateItemManager and the handlers use it, so they cannot run
        /// until BuildNode has run.
        /// </summary>
        private BTItemManager _itemManager;

        /// <summary>
        /// Assigned in InitNode. BuildNode and every handler read ExternalProbesZones from it, so
        /// calling them before InitNode would dereference null.
        /// </summary>
        private TempControlNode _data;

        #endregion Fields

        #region Constructors

        internal WebPagesTempExternalProbesNode()
            : base(
                _name, Lang.treeView_externalProbes, _imageKey, AppHelper.TreeManager.GetTreeImage(_imageKey))
        {
        }

        #endregion Constructors

        #region Properties

        internal override IBTView View
        {
            get { return this._view; }
        }

        #endregion Properties

        #region Methods

        internal override NodeAttributes GetNodeAttributes()
        {
            return this._nodeAtt;
        }

        internal override void InitNode()
        {
            try
            {
                // Works on the project's temperature control data directly, so grid changes edit
                // the project.
                this._data = AppHelper.GetProject().TempControl;
            }
            catch (Exception ex)
            {
                LogManager.LogException(ex, "[WebPagesTempExternalProbesNode][InitNode]");
                // The caught exception is logged with this location tag, and callers receive only
                // the unableToInitNode error code.
                throw new BTException((int)ErrorCodes.unableToInitNode);
            }


        }

        internal override void BuildNode()
        {
            try
            {
                // Build grid with zones from node.
                this._view = new WebPagesTempExternalProbesGridEx(_name, _imageList,
                                                                  _maxZones,
                                                                  _data);
                // The grid shows the project's own zone list; add and delete act on it, and the
                // count shown in the tree is read back from it.
                this._view.SetData(this._data.ExternalProbesZones);


                // Init item manager.
                this._itemManager = new BTItemManager(BTItemManager.VisibleButtons.AddButton |
                                                      BTItemManager.VisibleButtons.RemoveButton |
                                                      BTItemManager.VisibleButtons.RemoveAllButton);
                // Only the add, remove and remove-all tooltips are set. The empty strings fill the
                // slots of buttons this node does not show.
                this._itemManager.SetToolTipTexts(
                    Lang.itemManager_zone_add_toolTip,
                    String.Empty,
                    Lang.itemManager_zone_remove_toolTip,
                    Lang.itemManager_zone_removeAll_toolTip,
                    String.Empty,
                    String.Empty,
                    String.Empty,
                    String.Empty);

                // The tree label shows the zone count, and the main temperature control node
                // refreshes its status after each change to the list.
                AppHelper.TreeManager.SetTreeNodeElementNumber(
                    this,
                    Lang.treeView_externalProbes,
                    this._data.ExternalProbesZones.Count);

                ((WebPagesTempControlNode)AppHelper.TreeManager.GetNodesFromName("tempControlMain")[0])
                    .SetStatus();

                // Assign event handlers
                UpdateItemManager();
                // UpdateItemManager has already run at this point, so an empty list starts with
                // Remove disabled and a full list starts with Add disabled, before any click can
                // arrive.
                this.AssignEventhandlers();
                this._view.Draw(this._nodeAtt.Label);
            }
            catch
            {
                // Any exception during the build is replaced by the unableToBuildNode code and
                // passed to ExceptionManager with this location tag.
                ExceptionManager.Manage(new BTException((int)ErrorCodes.unableToBuildNode),
                                        "[WebPagesTempExternalProbesNode][BuildNode]");
            }
        }

        /// <summary>
        /// Each BuildNode creates a new item manager, so these subscriptions belong to that
        /// instance.
        /// </summary>
        private void AssignEventhandlers()
        {
            this._itemManager.AddClick += this._itemManager_AddClick;
            this._itemManager.RemoveClick += this._itemManager_RemoveClick;
            this._itemManager.RemoveAllClick += this._itemManager_RemoveAllClick;
        }

        private void _itemManager_AddClick(object sender, EventArgs e)
        {
            // The zone is added to the project data, not to the grid. Refetch makes the grid read
            // the bound list again so that the new row appears.
            this._data.AddExternalProbeZone();

            ((GridEX)(BTGridEx)this._view).Refetch();
            // Marks the project as changed. Add, Remove and Remove All each do this after editing
            // the list.
            AppHelper.GetProject().ReportModifications();

            UpdateItemManager();
            // The count is read from the data after the change, so the label matches the list. For
            // example, adding to four zones shows five.
            AppHelper.TreeManager.SetTreeNodeElementNumber(
                this,
                Lang.treeView_externalProbes,
                this._data.ExternalProbesZones.Count);

            ((WebPagesTempControlNode)AppHelper.TreeManager.GetNodesFromName("tempControlMain")[0])
                .SetStatus();
        }

        private void _itemManager_RemoveClick(object sender, EventArgs e)
        {
            // Deletion is switched on only for the Delete call. The finally block turns it off
            // again even if Delete throws, so the grid stays read-only for deletes outside this
            // handler.
            try
            {
                ((GridEX)(BTGridEx)this._view).AllowDelete = InheritableBoolean.True;
                ((GridEX)(BTGridEx)this._view).Delete();

                // Reported even when Delete had nothing selected to remove.
                AppHelper.GetProject().ReportModifications();

                UpdateItemManager();
                AppHelper.TreeManager.SetTreeNodeElementNumber(
                    this,
                    Lang.treeView_externalProbes,
                    this._data.ExternalProbesZones.Count);

                ((WebPagesTempControlNode)AppHelper.TreeManager.GetNodesFromName("tempControlMain")[0])
                    .SetStatus();
            }
            finally
            {
                ((GridEX)(BTGridEx)this._view).AllowDelete = InheritableBoolean.False;
            }
        }

        private void _itemManager_RemoveAllClick(object sender, EventArgs e)
        {
            // Removing all zones asks for confirmation first; answering no leaves everything
            // unchanged.
            if (MessageBox.Show(Lang.mainForm_message_confirmCancel,
                                AppAttributes.SoftwareFriendlyName,
                                MessageBoxButtons.YesNo,
                                MessageBoxIcon.Exclamation) == DialogResult.Yes)
            {
                // Uses the same enable-then-reset pattern as Remove, so AllowDelete is False again
                // however this block ends.
                try
                {
                    ((GridEX)(BTGridEx)this._view).AllowDelete = InheritableBoolean.True;

                    // Every row is selected so that the single Delete call removes them all.
                    foreach (GridEXRow row in ((GridEX)(BTGridEx)this._view).GetRows())
                    {
                        ((GridEX)(BTGridEx)this._view).SelectedItems.Add(row.Position);
                    }

                    ((GridEX)(BTGridEx)this._view).Delete();
                    // The count, the buttons and the main node status below are read only after
                    // the rows are gone, so an emptied list shows zero and disables Remove.
                    AppHelper.GetProject().ReportModifications();

                    UpdateItemManager();
                    AppHelper.TreeManager.SetTreeNodeElementNumber(
                        this,
                        Lang.treeView_externalProbes,
                        this._data.ExternalProbesZones.Count);

                    ((WebPagesTempControlNode)AppHelper.TreeManager.GetNodesFromName("tempControlMain")[0]).SetStatus();
                }
                finally
                {
                    ((GridEX)(BTGridEx)this._view).AllowDelete = InheritableBoolean.False;
                }
            }
        }

        /// <summary>
        /// Called from outside this class. It redraws the grid with the current label and places
        /// the grid and the item manager in the main area.
        /// </summary>
        internal override void DrawNode()
        {
            try
            {
                this._view.Draw(_nodeAtt.Label);
                // Draw in Area.
                AppHelper.AreaManager.DrawGrid(this._view, 0, 0, 2);
                AppHelper.AreaManager.DrawItemManager(this._itemManager, 0, 1, 1);
            }
            catch
            {
                // A drawing failure becomes the unableToDrawNode code and is passed to
                // ExceptionManager, not rethrown.
                ExceptionManager.Manage(new BTException((int)ErrorCodes.unableToDrawNode),
                                        "[WebPagesTempExternalProbesNode][DrawNode]");
            }
        }

        /// <summary>
        /// Both buttons start enabled. With no zones only adding stays on; at nine zones only
        /// removing stays on.
        /// </summary>
        private void UpdateItemManager()
        {
            // Example: with three zones neither check below matches, so both buttons stay enabled.
            // With nine zones only Remove stays enabled.
            this._itemManager.SetAddButtonEnabling(true);
            this._itemManager.SetRemoveButtonsEnabling(true);

            // A count of zero and a count of nine cannot both be true, so at most one of these
            // branches changes the defaults.
            if (_data.ExternalProbesZones.Count == 0)
            {
                this._itemManager.SetAddButtonEnabling(true);
                this._itemManager.SetRemoveButtonsEnabling(false);
            }
            // Only the button state enforces the limit. AddExternalProbeZone is called without any
            // count check in this class.
            if (_data.ExternalProbesZones.Count == _maxZones)
            {
                this._itemManager.SetAddButtonEnabling(false);
                this._itemManager.SetRemoveButtonsEnabling(true);
            }
        }

        /// <summary>
        /// Validity is decided by the grid view; any failure is logged and rethrown as a
        /// cross-check error.
        /// </summary>
        internal override bool CheckValidity(ValidityCheckModes validityCheckMode, out NodeStatus nodeStatus)
        {
            try
            {
                // Both the returned flag and nodeStatus come from the grid view. This node adds no
                // checks of its own.
                return _view.CheckValidity(validityCheckMode, out nodeStatus);
            }
            catch (Exception ex)
            {
                LogManager.LogException(ex, "[WebPagesTempExternalProbesNode][DoCrossChecks]");
                throw new BTException((int)ErrorCodes.unableToCheckNode);
            }
        }

        /// <summary>
        /// This node declares no dependencies on other nodes, so the body is empty.
        /// </summary>
        internal override void DefineNodeDependencies()
        {
        }

        #endregion Methods
    }
}
