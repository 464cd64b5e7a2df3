/*
 * Presents the temperature-control section of the web pages as a tree node whose view is a generic
 * property grid. InitNode must run before SetStatus, since it loads the data object that SetStatus
 * reads. BuildNode creates the grid and DrawNode places it in the work area. Init and
 * validity-check failures are logged and rethrown as BTException codes, while build and draw
 * failures are passed to ExceptionManager.
 */
using calravia.WSConfig.Common.StaticManagers;
using static calravia.WSConfig.Configurator.Project.WSConfigProject;
using calravia.WSConfig.Configurator.Resources.Languages;
using calravia.WSConfig.Configurator.StaticManagers;
using calravia.WSConfig.Configurator.Utilities;
using CalraVia.Core.Exceptions;
using CalraVia.GUI.CommonComponents.Grids;
using System;
using System.Drawing;

namespace calravia.WSConfig.Configurator.Nodes
{
  internal class WebPagesTempControlNode : BTTreeNode
  {
    private const string _name = "tempControlMain";
    private const string _imageKey = "tempControl";

    /// <summary>
    /// Set by InitNode and null until then. The subclass hides this field with its own but still
    /// calls this InitNode, so SetStatus keeps working there.
    /// </summary>
    private TempControlNode _data;

    /// <summary>
    /// Passes the internal name, localized label, image key and the tree image looked up by that
    /// key to the base node.
    /// </summary>
    internal WebPagesTempControlNode()
      : base(
          _name,
          Lang.treeView_tempControl,
          _imageKey,
          AppHelper.TreeManager.GetTreeImage(_imageKey))
    {
    }

    #region Properties
    internal override IBTView View
    {
      get
      {
        return _view;
      }
    }
    #endregion

    #region Overrides
    internal override NodeAttributes GetNodeAttributes()
    {
      return _nodeAtt;
    }

    /// <summary>
    /// Show the node in bold when it holds any control unit, external probe or not controlled zone
    /// </summary>
    internal void SetStatus()
    {
      // The node turns bold as soon as any of the three lists has an entry, for example one
      // control unit and no zones. It stays regular only when all three are empty.
      if (_data.ControlUnits.Count > 0 ||
          _data.ExternalProbesZones.Count > 0 ||
          _data.NotControlledZones.Count > 0) {
        AppHelper.TreeManager.SetTreeNodeFontStyle(
          GetNodeAttributes().Name,
          FontStyle.Bold);
        return;
      }
      AppHelper.TreeManager.SetTreeNodeFontStyle(
        GetNodeAttributes().Name,
        FontStyle.Regular);
    }

    internal override void InitNode()
    {
      try {
        _data = AppHelper.GetProject().TempControl;
      } catch (Exception exception) {
        LogManager.
          LogException(exception, "[WebPagesTempControlNode][InitNode]");
        throw new BTException((int)ErrorCodes.unableToInitNode);
      }
    }

    /// <summary>
    /// Build node view
    /// </summary>
    internal override void BuildNode()
    {
      try {
        // Unlike the subclass, this node builds no item manager, only the property grid.
        _view = new GenericPropertyGrid(_name, String.Empty, _imageList);
        _view.Draw(_nodeAtt.Label);
      } catch {
        ExceptionManager.Manage(
          new BTException((int)ErrorCodes.unableToBuildNode),
          "[WebPagesTempControlNode][BuildNode]");
      }
    }

    internal override void DrawNode()
    {
      try {
        // The label is redrawn before the grid is placed in the work area.
        _view.Draw(_nodeAtt.Label);
        AppHelper.AreaManager.DrawGrid(_view, 0, 0, 3);
      } catch {
        ExceptionManager.Manage(
          new BTException((int)ErrorCodes.unableToDrawNode),
          "[WebPagesTempControlNode][DrawNode]");
      }
    }
    #endregion

    #region Check validity and dependencies
    internal override bool CheckValidity(
      ValidityCheckModes validityCheckMode,
      out CalraVia.Core.Validation.NodeListValidation.NodeStatus nodeStatus)
    {
      try {
        // Validity is decided entirely by the view; any exception becomes unableToCheckNode after
        // logging.
        return _view.CheckValidity(validityCheckMode, out nodeStatus);
      } catch (Exception exception) {
        LogManager.
          LogException(exception, "[WebPagesTempControlNode][DoCrossChecks]");
        throw new BTException((int)ErrorCodes.unableToCheckNode);
      }
    }

    /// <summary>
    /// This node declares no dependencies on other nodes.
    /// </summary>
    internal override void DefineNodeDependencies()
    {
    }
    #endregion
  }
}
