/*
 * Represents one temperature control unit in the configurator tree. InitNode looks the unit up by
 * its id in the project's TempControl data, sets the label's font from the unit's contents and
 * creates the child nodes. BuildNode and DrawNode handle the node's own view, a generic property
 * grid, and CheckValidity passes the check to that grid. The zones child finds this node by name
 * and calls SetStatus after changing its list, so InitNode must have run first to set _data.
 */
using System.Drawing;
using CalraVia.Configurators.Common.Entities.WebPages;
using CalraVia.Core;
using CalraVia.Core.Validation;
using CalraVia.Core.Validation.NodeListValidation;
using CalraVia.Core.Exceptions;
using CalraVia.GUI.CommonComponents.Grids;
using calravia.WSConfig.Common.StaticManagers;
using calravia.WSConfig.Configurator.Project;
using calravia.WSConfig.Configurator.Resources.Languages;
using calravia.WSConfig.Configurator.StaticManagers;
using calravia.WSConfig.Configurator.Utilities;

namespace calravia.WSConfig.Configurator.Nodes
{

    class WebPagesTempControlUnitNode : BTDynamicTreeNode
    {
        #region Private Members
        private const string _name = "tempControlUnit";
        /// <summary>
        /// Chosen at construction; BuildSubNodes uses it to decide whether a scenarios child is
        /// added.
        /// </summary>
        private readonly  WSConfigProject.TempControlNode.ControlUnitTypes _controlUnitType;
        /// <summary>
        /// Set only by InitNode; SetStatus reads it without a null check.
        /// </summary>
        private ControlUnit _data;
        private readonly int _id;
        #endregion
        #region Constructors
        internal WebPagesTempControlUnitNode(int id, string nodeName, string imageKey,  WSConfigProject.TempControlNode.ControlUnitTypes controlUnitTypes)
            : base(id, _name, nodeName, imageKey,
                   AppHelper.TreeManager.GetTreeImage(imageKey))
        {
            _controlUnitType = controlUnitTypes;
            _id = id;
        }
        #endregion

        #region Public Methods
        internal override IBTView View
        {
            get { return _view; }
        }
        internal override NodeAttributes GetNodeAttributes()
        {
            return _nodeAtt;
        }
        internal void SetStatus()
        {
            // Bold when any of the three lists has items. For example, 0 zones, 2 programs and 0
            // scenario programs gives Bold; all three empty gives Regular.
            if (_data.Zones.Count > 0 || _data.Programs.Count > 0
                || _data.ScenarioPrograms.Count > 0)
            {
                AppHelper.TreeManager.SetTreeNodeFontStyle(GetNodeAttributes().Name, FontStyle.Bold);
            }
            else
            {
                AppHelper.TreeManager.SetTreeNodeFontStyle(GetNodeAttributes().Name, FontStyle.Regular);
            }
        }
        internal override void InitNode()
        {
            try
            {
                // Calling SetStatus and BuildSubNodes before this lookup would fail, because both
                // rely on _data or on the unit it came from.
                _data = AppHelper.GetProject().TempControl.GetControlUnitById(_id);
                SetStatus();
                BuildSubNodes();

            }
            catch (System.Exception ex)
            {
                LogManager.LogException(ex, "[WebPagesTempControlUnitNode][InitNode]");
                // The original exception is only logged; callers get a BTException carrying the
                // init error code.
                throw new BTException((int)ErrorCodes.unableToInitNode);
            }
        }
        private void BuildSubNodes()
        {
            // Returns early once children exist, so a repeated InitNode does not add duplicate
            // zones, programs or scenarios nodes.
            if (_subNodes != null && _subNodes.Count > 0) return;

            _subNodes = new System.Collections.Generic.List<BTTreeNode>();
            // Each child gets this unit's Id and this node's name, and uses the name to find this
            // node again through the tree manager.
            BTTreeNode zones = new WebPagesTempControlUnitZonesNode(Id, GetNodeAttributes().Name);
            _subNodes.Add(zones);
            SubNodeAdded(this, zones, false);
            BTTreeNode programs = new WebPagesTempControlUnitProgramsNode(Id, GetNodeAttributes().Name);
            _subNodes.Add(programs);
            SubNodeAdded(this, programs, false);
            // Only Zones99 units get a third, scenarios child; every other type ends up with zones
            // and programs only.
            if (_controlUnitType == WSConfigProject.TempControlNode.ControlUnitTypes.Zones99)
            {
                BTTreeNode scenarios = new WebPagesTempControlUnitScenariosNode(Id, GetNodeAttributes().Name);
                _subNodes.Add(scenarios);
                SubNodeAdded(this, scenarios, false);
            }
        }
        internal override void BuildNode()
        {
            try
            {
                _view = new GenericPropertyGrid(_name, string.Empty, _imageList);
                _view.Draw(_nodeAtt.Label);
            }
            catch
            {
                ExceptionManager.Manage(new BTException((int)ErrorCodes.unableToBuildNode), "[WebPagesTempControlUnitNode][BuildNode]");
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
                ExceptionManager.Manage(new BTException((int)ErrorCodes.unableToDrawNode), "[WebPagesTempControlUnitNode][DrawNode]");
            }
        }
        internal override bool CheckValidity(ValidityCheckModes validityCheckMode, out NodeStatus nodeStatus)
        {
            try
            {
                // Builds the view on demand so validation can run on a node that has never been
                // displayed.
                if (_view == null) BuildNode();
                return _view.CheckValidity(validityCheckMode, out nodeStatus);

            }
            catch (System.Exception ex)
            {
                LogManager.LogException(ex, "[WebPagesTempControlUnitNode][DoCrossChecks]");
                throw new BTException((int)ErrorCodes.unableToCheckNode);
            }
        }

        internal override void DefineNodeDependencies()
        {
        }
        #endregion

    }
}
