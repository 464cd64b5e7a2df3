/*
 * Tree node for the general parameters entry, which only shows a captioned grid with no editable
 * fields. BuildNode creates a GenericPropertyGrid and draws it with the node label. DrawNode
 * redraws it and places it in the main area, and CheckValidity forwards to the grid. InitNode and
 * DefineNodeDependencies do nothing, and no data is set on the grid.
 */
using System;

using CalraVia.Core;
using CalraVia.Core.Exceptions;
using CalraVia.Core.Validation.NodeListValidation;
using CalraVia.GUI.CommonComponents.Grids;

using calravia.WSConfig.Common.StaticManagers;
using calravia.WSConfig.Configurator.Resources.Languages;
using calravia.WSConfig.Configurator.StaticManagers;
using calravia.WSConfig.Configurator.Utilities;

namespace calravia.WSConfig.Configurator.Nodes
{
    internal class GeneralParametersNode : BTTreeNode
    {
        #region fields

        /// <summary>
        /// The same string serves as node name and image key; the key also names the grid and
        /// selects the tree image in the constructor.
        /// </summary>
        private const string _name = @"generalParameters";
        private const string _imageKey = @"generalParameters";

        #endregion fields

        #region constructors

        internal GeneralParametersNode()
            : base(GeneralParametersNode._name,
                Lang.treeView_generalParameters,
                GeneralParametersNode._imageKey,
                AppHelper.TreeManager.GetTreeImage(GeneralParametersNode._imageKey))
        {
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

        internal override void InitNode()
        {
        }

        internal override void BuildNode()
        {
            try
            {
                // create the view
                _view = new GenericPropertyGrid(GeneralParametersNode._imageKey, String.Empty, _imageList);
                _view.Draw(_nodeAtt.Label);
            }
            catch
            {
                // Failures are reported and not rethrown, so _view can stay null, and a later
                // DrawNode then fails inside its own try and reports unableToDrawNode.
                ExceptionManager.Manage(new BTException((int)ErrorCodes.unableToBuildNode), "[GeneralParametersNode][BuildNode]");
            }
        }

        internal override void DrawNode()
        {
            try
            {
                _view.Draw(_nodeAtt.Label);
                AppHelper.AreaManager.DrawGrid(_view, 0, 0, 3);
            }
            catch
            {
                ExceptionManager.Manage(new BTException((int)ErrorCodes.unableToDrawNode), "[GeneralParametersNode][DrawNode]");
            }
        }

        internal override NodeAttributes GetNodeAttributes()
        {
            return _nodeAtt;
        }

        internal override bool CheckValidity(ValidityCheckModes validityCheckMode, out NodeStatus nodeStatus)
        {
            try
            {
                // The grid's status and result are returned as they are; any exception is logged
                // and replaced by unableToCheckNode.
                return _view.CheckValidity(validityCheckMode, out nodeStatus);
            }
            catch (Exception exception)
            {
                LogManager.LogException(exception, "[GeneralParametersNode][DoCrossChecks]");
                throw new BTException((int)ErrorCodes.unableToCheckNode);
            }
        }

        internal override void DefineNodeDependencies()
        {
        }

        #endregion BTTreeNode members
    }
}
