/*
 * Tree node for the clock settings, showing a ClockPropertyGrid bound to the project's Clock data.
 * BuildNode creates and fills the grid, so it has to run before DrawNode or CheckValidity, which
 * both use _view. Failures while building or drawing go to ExceptionManager with a node error
 * code. A failure during the validity check is logged and rethrown as a BTException.
 */
using CalraVia.GUI.CommonComponents.Grids;

using calravia.WSConfig.Common.StaticManagers;
using calravia.WSConfig.Configurator.Resources.Languages;
using calravia.WSConfig.Configurator.Utilities;
using calravia.WSConfig.Configurator.Project;
using calravia.WSConfig.Configurator.StaticManagers;

namespace calravia.WSConfig.Configurator.Nodes
{
    internal class ClockNode : BTTreeNode
    {
        private const string _name     = "clock";
        private const string _imageKey = "clock";

        internal ClockNode()
            :
            base(_name,
                 Lang.treeView_clock,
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


        /// <summary>
        /// The clock node needs no setup step and declares no dependencies, so this and
        /// DefineNodeDependencies are empty.
        /// </summary>
        internal override void InitNode()
        {
            ;
        }


        /// <summary>
        /// Each call replaces the grid with a fresh one bound to the current project Clock object.
        /// </summary>
        internal override void BuildNode()
        {
            try
            {
                _view = new ClockPropertyGrid(_name, _imageList);
                _view.SetData(AppHelper.GetProject().Clock);

                // Draw
                _view.Draw(_nodeAtt.Label);
            }
            catch
            {
                ExceptionManager.Manage(new CalraVia.Core.Exceptions.BTException((int)ErrorCodes.unableToBuildNode), "[ClockNode][BuildNode]");
            }
        }


        internal override void DrawNode()
        {
            try
            {
                _view.Draw(_nodeAtt.Label);

                // Hands the freshly drawn grid to the area manager for placement in the work area.
                AppHelper.AreaManager.DrawGrid(_view, 0, 0, 3);
            }
            catch
            {
                ExceptionManager.Manage(new CalraVia.Core.Exceptions.BTException((int)ErrorCodes.unableToDrawNode), "[ClockNode][DrawNode]");
            }
        }


        internal override bool CheckValidity(ValidityCheckModes validityCheckMode, 
                                             out CalraVia.Core.Validation.NodeListValidation.NodeStatus nodeStatus)
        {
            try
            {
                // The result and status come entirely from the grid. The original exception is
                // only logged and is not attached to the thrown BTException.
                return _view.CheckValidity(validityCheckMode, out nodeStatus);
            }
            catch (System.Exception ex)
            {
                LogManager.LogException(ex, "[ClockNode][DoCrossChecks]");
                throw new CalraVia.Core.Exceptions.BTException((int)ErrorCodes.unableToCheckNode);
            }
        }


        internal override void DefineNodeDependencies()
        {
            ;
        }
    }
}
