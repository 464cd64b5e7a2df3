/*
 * Tree node for the Ethernet settings, pairing an EthernetPropertyGrid bound to the project's Lan
 * data with an item manager that shows only a populate button. BuildNode creates both and
 * subscribes to the button, so it must run before DrawNode, which places the grid and the item
 * manager side by side in the work area. Clicking populate writes a fixed set of LAN defaults into
 * the project, rechecks validity, rebinds and redraws the grid, and reports the modification.
 * Build and draw failures go to ExceptionManager, while validity-check failures are logged and
 * rethrown as BTException.
 */
using System;
using CalraVia.GUI.CommonComponents.Grids;
using CalraVia.GUI.CommonComponents.Grids.Misc;
using CalraVia.Configurators.Common.Entities.Misc;
using calravia.WSConfig.Common.StaticManagers;
using calravia.WSConfig.Configurator.Resources.Languages;
using calravia.WSConfig.Configurator.Utilities;
using calravia.WSConfig.Configurator.StaticManagers;

namespace calravia.WSConfig.Configurator.Nodes
{
    internal class EthernetNode : BTTreeNode
    {
        private const string _name     = "ethernet";
        private const string _imageKey = "ethernet";
        /// <summary>
        /// Created in BuildNode with only the POPULATE button visible.
        /// </summary>
        private BTItemManager _itemManager;

        internal EthernetNode()
            :
                        base(_name,
                                 Lang.treeView_ethernet,
                                 _imageKey,
                                 AppHelper.TreeManager.GetTreeImage(_imageKey))
        {
        }


        internal override CalraVia.GUI.CommonComponents.Grids.IBTView View
        {
            get
            {
                return _view;
            }
        }


        internal override NodeAttributes GetNodeAttributes()
        {
            return _nodeAtt;
        }


        internal override void InitNode()
        {
            ;
        }


        internal override void BuildNode()
        {
            try
            {
                #region Builds grid
                _view = new EthernetPropertyGrid(_name, _imageList);
                _view.SetData(AppHelper.GetProject().Lan);

                _itemManager = new BTItemManager(BTItemManager.VisibleButtons.POPULATE);
                // Only the last tooltip text is filled, for the populate button; the other slots
                // are blank.
                _itemManager.SetToolTipTexts(string.Empty, 
                                             string.Empty, 
                                             string.Empty, 
                                             string.Empty, 
                                             string.Empty, 
                                             string.Empty, 
                                             string.Empty, 
                                             Lang.itemManager_ethernet_default_toolTip);
                #endregion

                AssignEventhandlers();

                // Draw
                _view.Draw(_nodeAtt.Label);
            }
            catch
            {
                ExceptionManager.Manage(new CalraVia.Core.Exceptions.BTException((int)ErrorCodes.unableToBuildNode), "[EthernetNode][BuildNode]");
            }
        }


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
                ExceptionManager.Manage(new CalraVia.Core.Exceptions.BTException((int)ErrorCodes.unableToDrawNode), "[EthernetNode][DrawNode]");
            }
        }

        /// <summary>
        /// Rebinds the grid to the current Lan object and redraws it. The finally block restores
        /// the default cursor even when rebinding fails.
        /// </summary>
        private void ReDraw()
        {
            try
            {
                AppHelper.AppMainForm.Cursor = System.Windows.Forms.Cursors.WaitCursor;

                _view.SetData(AppHelper.GetProject().Lan);

                DrawNode();
            }
            finally
            {
                AppHelper.AppMainForm.Cursor = System.Windows.Forms.Cursors.Default;
            }

        }

        #region Command handlers
        /// <summary>
        /// Called once per BuildNode, each time on the newly created item manager.
        /// </summary>
        private void AssignEventhandlers()
        {
            _itemManager.PopulateClick                  += new BTItemManager.EventHandler(_itemManager_PopulateClick);
        }

        private void _itemManager_PopulateClick(object sender, EventArgs e)
        {
            AppHelper.GetProject().Lan.IpAddress.SetValues(192, 168, 1, 35);
            AppHelper.GetProject().Lan.SubNetmask.SetValues(255, 255, 255, 0);
            AppHelper.GetProject().Lan.IpRouter.SetValues( 192, 168, 1, 1);
            AppHelper.GetProject().Lan.PrimaryDNS     = new IPAddress(string.Empty, true);
            AppHelper.GetProject().Lan.SecondaryDNS   = new IPAddress(string.Empty, true);

            // Validity is rechecked for this node before the grid is rebound and redrawn, and
            // modifications are reported last.
            AppHelper.Controller.CheckProjectValidity(this);
            this.ReDraw();

            AppHelper.GetProject().ReportModifications();
        }
        #endregion


        internal override bool CheckValidity(ValidityCheckModes validityCheckMode, 
                                             out CalraVia.Core.Validation.NodeListValidation.NodeStatus nodeStatus)
        {
            try
            {
                // Result and status come from the grid; the original exception is only logged.
                return _view.CheckValidity(validityCheckMode, out nodeStatus);
            }
            catch (System.Exception ex)
            {
                LogManager.LogException(ex, "[EthernetNode][DoCrossChecks]");
                throw new CalraVia.Core.Exceptions.BTException((int)ErrorCodes.unableToCheckNode);
            }
        }


        internal override void DefineNodeDependencies()
        {
            ;
        }
    }
}
