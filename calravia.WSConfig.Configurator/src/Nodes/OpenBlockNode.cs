/*
 * Shows the project's open block in a property grid. BuildNode creates the grid and loads the
 * data, DrawNode places it in the work area, and CheckValidity hands the check to the grid.
 * BuildNode must run first, because the other two use the view it creates. Build and draw failures
 * go to the exception manager, while a failed check is logged and rethrown as a BTException.
 */
using System;
using System.Windows.Forms;
using calravia.WSConfig.Configurator.Utilities;
using calravia.WSConfig.Configurator.Resources.Languages;
using CalraVia.GUI.CommonComponents.Grids;
using calravia.WSConfig.Configurator.Project;
using CalraVia.Core.Exceptions;
using CalraVia.Core.Validation.NodeListValidation;
using calravia.WSConfig.Configurator.StaticManagers;
using calravia.WSConfig.Common.StaticManagers;
using static calravia.WSConfig.Configurator.Project.WSConfigProject;

namespace calravia.WSConfig.Configurator.Nodes
{
    /// <summary>
    /// Tree node that shows the project's open block in a property grid; it has no pages and no
    /// item manager.
    /// </summary>
    internal class OpenBlockNode : BTTreeNode
    {
        #region Constants
        private const string _name = "openBlock";
        private const string _imageKey = "openBlock";
        #endregion

        #region Constructors
        internal OpenBlockNode()
            : base
            (_name,
            Lang.treeView_openBlock,
            _imageKey,
            AppHelper.TreeManager.GetTreeImage(_imageKey))
        { }
        #endregion

        #region BTNode Members

        internal override IBTView View
        {
            // This stays null until BuildNode has run.
            get { return _view; }
        }

        internal override NodeAttributes GetNodeAttributes()
        {
            // This returns the same attributes whose Label is drawn in BuildNode and DrawNode.
            return _nodeAtt;
        }

        /// <summary>
        /// No setup is needed; the data is read from the project in BuildNode.
        /// </summary>
        internal override void InitNode()
        {/* do nothing */}

        internal override void BuildNode()
        {
            try
            {
                // Each call builds a new grid and drops the previous view.
                _view = new OpenBlockPropertyGrid(_name, _imageList);
                _view.SetData(AppHelper.GetProject().OpenBlock);

                _view.Draw(_nodeAtt.Label);
            }
            catch
            {
                // Any failure here is reported rather than rethrown, so _view can be left null. A
                // later DrawNode then fails inside its own try and is reported the same way.
                ExceptionManager.Manage
                    (
                        new BTException((int)ErrorCodes.unableToBuildNode),
                        "[OpenBlockNode][BuildNode]"
                    );
            }
        }

        internal override void DrawNode()
        {
            try
            {
                _view.Draw(_nodeAtt.Label);
                // The property grid spans 3 rows of the area, since no other controls share it.
                AppHelper.AreaManager.DrawGrid(_view, 0, 0, 3);
            }
            catch
            {
                ExceptionManager.Manage
                    (
                        new BTException((int)ErrorCodes.unableToDrawNode),
                        "[OpenBlockNode][DrawNode]"
                    );
            }
        }

        internal override bool CheckValidity(ValidityCheckModes validityCheckMode, out NodeStatus nodeStatus)
        {
            try
            {
                return _view.CheckValidity(validityCheckMode, out nodeStatus);
            }
            catch (Exception ex)
            {
                LogManager.LogException(ex, "[OpenBlockNode][DoCrossChecks]");
                // The original exception is only logged, so callers see just the generic
                // check-failure code.
                throw new BTException((int)ErrorCodes.unableToCheckNode);
            }
        }
        /// <summary>
        /// This node declares no dependencies on other nodes.
        /// </summary>
        internal override void DefineNodeDependencies()
        {/* do nothing */}
        #endregion
    }
}
