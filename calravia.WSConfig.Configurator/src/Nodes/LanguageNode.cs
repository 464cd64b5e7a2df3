/*
 * Tree node for the language setting, shown in a LanguagePropertyGrid. BuildNode creates the grid,
 * gives it the project's language data and draws it. DrawNode redraws the grid and places it in
 * the main area, and CheckValidity forwards to the grid. InitNode and DefineNodeDependencies do
 * nothing.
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
    internal class LanguageNode : BTTreeNode
    {
        #region fields

        /// <summary>
        /// The same string serves as node name and image key; the key also names the grid and
        /// selects the tree image.
        /// </summary>
        private const string _name = @"language";
        private const string _imageKey = @"language";

        #endregion fields

        #region constructors

        internal LanguageNode()
            : base(LanguageNode._name,
                Lang.treeView_language,
                LanguageNode._imageKey,
                AppHelper.TreeManager.GetTreeImage(LanguageNode._imageKey))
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
                _view = new LanguagePropertyGrid(LanguageNode._imageKey, _imageList);
                // Data is set before the first Draw, which builds the grid from it.
                _view.SetData(AppHelper.GetProject().Language);
                _view.Draw(_nodeAtt.Label);
            }
            catch
            {
                // Failures are reported and not rethrown, so _view may stay null, and a later
                // DrawNode then reports unableToDrawNode.
                ExceptionManager.Manage(new BTException((int)ErrorCodes.unableToBuildNode), "[LanguageNode][BuildNode]");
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
                ExceptionManager.Manage(new BTException((int)ErrorCodes.unableToDrawNode), "[LanguageNode][DrawNode]");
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
                // The grid's result and status are returned unchanged; any exception is logged and
                // replaced with unableToCheckNode.
                return _view.CheckValidity(validityCheckMode, out nodeStatus);
            }
            catch (Exception exception)
            {
                LogManager.LogException(exception, "[LanguageNode][DoCrossChecks]");
                throw new BTException((int)ErrorCodes.unableToCheckNode);
            }
        }

        internal override void DefineNodeDependencies()
        {
        }

        #endregion BTTreeNode members
    }
}
