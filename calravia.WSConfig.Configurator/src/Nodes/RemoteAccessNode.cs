/*
 * A tree node that shows remote access settings. BuildNode creates a RemoteAccessPropertyGrid,
 * gives it the project's RemoteAccess data and draws it. DrawNode redraws that grid and passes it
 * to the area manager for display. Validation is delegated to the grid, and InitNode and
 * DefineNodeDependencies do nothing.
 */
using System;

using CalraVia.Core.Exceptions;
using CalraVia.GUI.CommonComponents.Grids;
using calravia.WSConfig.Configurator.Resources;
using calravia.WSConfig.Configurator.Resources.Languages;
using calravia.WSConfig.Configurator.StaticManagers;
using calravia.WSConfig.Configurator.Utilities;
using calravia.WSConfig.Common.StaticManagers;
using CalraVia.Core.Validation.NodeListValidation;


namespace calravia.WSConfig.Configurator.Nodes
{
    class RemoteAccessNode : BTTreeNode
    {
        private const String _name = "remoteAccess";
        private const String _imageKey = "remoteAccess";

        internal RemoteAccessNode()
            : base(_name, Lang.treeView_remoteAccess, _imageKey,
            AppHelper.TreeManager.GetTreeImage(_imageKey))
        {
        }

        internal override IBTView View
        {
            get { return _view; }
        }

        internal override NodeAttributes GetNodeAttributes()
        {
            return _nodeAtt;
        }

        internal override void InitNode()
        {
        }

        internal override void BuildNode()
        {
            try
            {
                _view = new RemoteAccessPropertyGrid(_name, _imageList);
                // SetData must come before Draw, because Draw reads the channel and actuator from
                // the stored node. A null RemoteAccess makes SetData throw, which is reported here
                // and leaves the grid undrawn.
                _view.SetData(AppHelper.GetProject().RemoteAccess);
                _view.Draw(_nodeAtt.Label);
            }
            catch
            {
                ExceptionManager.Manage(new BTException(
                    (int)ErrorCodes.unableToBuildNode), "[RemoteAccessNode][BuildNode]");
            }
        }

        internal override void DrawNode()
        {
            try
            {
                // Redrawing rereads the channel and actuator from the node. It needs the _view
                // from BuildNode; otherwise the error goes to ExceptionManager.
                _view.Draw(_nodeAtt.Label);
                AppHelper.AreaManager.DrawGrid(_view, 0,
                    0, 3);
            }
            catch
            {
                ExceptionManager.Manage(new BTException(
                    (int)ErrorCodes.unableToDrawNode), "[RemoteAccessNode][DrawNode]");
            }
        }

        internal override bool CheckValidity(ValidityCheckModes validityCheckMode, out NodeStatus nodeStatus)
        {
            try
            {
                // Grid errors are logged and rethrown as an unableToCheckNode BTException for the
                // caller.
                return _view.CheckValidity(validityCheckMode, out nodeStatus); ;
            }
            catch (Exception ex)
            {

                LogManager.LogException(ex, "[RemoteAccessNode][DoCrossChecks]");
                throw new BTException((int)ErrorCodes.unableToCheckNode);
            }
        }

        internal override void DefineNodeDependencies()
        {

        }
    }
}
