/*
 * A tree node with no editable data of its own. BuildNode creates a generic property grid with an
 * empty description and draws it with the node label. DrawNode redraws that grid and hands it to
 * the area manager for display. Validation is delegated to the grid, and InitNode and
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
    class NetworkNode : BTTreeNode
    {
        private const String _name = "network";
        private const String _imageKey = "network";

        /// <summary>
        /// The internal name and the image key are the same string; the key also fetches the tree
        /// icon passed to the base constructor.
        /// </summary>
        internal NetworkNode()
            : base(_name, Lang.treeView_networkConnections, _imageKey,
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
                _view = new GenericPropertyGrid(_name, String.Empty,
                    _imageList);
                // Drawing right after construction fills the grid before DrawNode is first called.
                _view.Draw(_nodeAtt.Label);
            }
            catch
            {
                ExceptionManager.Manage(new BTException(
                    (int)ErrorCodes.unableToBuildNode), "[NetworkNode][BuildNode]");
            }
        }

        internal override void DrawNode()
        {
            try
            {
                // DrawNode needs the _view that BuildNode sets; if it is missing, the failure is
                // reported through ExceptionManager instead of thrown.
                _view.Draw(_nodeAtt.Label);
                AppHelper.AreaManager.DrawGrid(_view, 0,
                    0, 3);
            }
            catch
            {
                ExceptionManager.Manage(new BTException(
                    (int)ErrorCodes.unableToDrawNode), "[NetworkNode][DrawNode]");
            }
        }

        internal override bool CheckValidity(ValidityCheckModes validityCheckMode, out NodeStatus nodeStatus)
        {
            try
            {
                // Errors from the grid are logged and turned into an unableToCheckNode
                // BTException, which the caller must handle.
                return _view.CheckValidity(validityCheckMode, out nodeStatus); ;
            }
            catch (Exception ex)
            {

                LogManager.LogException(ex, "[NetworkNode][DoCrossChecks]");
                throw new BTException((int)ErrorCodes.unableToCheckNode);
            }
        }

        internal override void DefineNodeDependencies()
        {

        }
    }
}
