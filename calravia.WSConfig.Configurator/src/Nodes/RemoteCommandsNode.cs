/*
 * A tree node with no editable data of its own. BuildNode only creates a generic property grid
 * with an empty description. The grid is first drawn with the node label when DrawNode runs, and
 * DrawNode then hands it to the area manager for display. Validation is delegated to the grid, and
 * InitNode and DefineNodeDependencies do nothing.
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
    class RemoteCommandsNode : BTTreeNode
    {
        /// <summary>
        /// The internal name and the image key are the same string; the key also fetches the tree
        /// icon passed to the base constructor.
        /// </summary>
        private const String _name = "remoteCommands";
        private const String _imageKey = "remoteCommands";

        internal RemoteCommandsNode()
            : base(_name, Lang.treeView_remoteCommands, _imageKey,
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
                // The grid is not drawn here, so it shows nothing until DrawNode runs.
                _view = new GenericPropertyGrid(_name, String.Empty,
                    _imageList);
            }
            catch
            {
                ExceptionManager.Manage(new BTException(
                    (int)ErrorCodes.unableToBuildNode), "[RemoteCommandsNode][BuildNode]");
            }
        }

        internal override void DrawNode()
        {
            try
            {
                // DrawNode needs the _view from BuildNode; any failure, including a missing view,
                // is reported through ExceptionManager and not thrown.
                _view.Draw(_nodeAtt.Label);
                AppHelper.AreaManager.DrawGrid(_view, 0,
                    0, 3);
            }
            catch
            {
                ExceptionManager.Manage(new BTException(
                    (int)ErrorCodes.unableToDrawNode), "[RemoteCommandsNode][DrawNode]");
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

                LogManager.LogException(ex, "[RemoteCommandsNode][DoCrossChecks]");
                throw new BTException((int)ErrorCodes.unableToCheckNode);
            }
        }

        internal override void DefineNodeDependencies()
        {

        }
    }
}
