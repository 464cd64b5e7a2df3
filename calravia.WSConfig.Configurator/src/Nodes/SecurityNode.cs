using System;
using System.Windows.Forms;
using CalraVia.Core;
using CalraVia.Core.Exceptions;
using CalraVia.GUI.CommonComponents.Grids;
using CalraVia.Core.Validation.NodeListValidation;
using calravia.WSConfig.Configurator.StaticManagers;
using calravia.WSConfig.Configurator.Utilities;

namespace calravia.WSConfig.Configurator.Nodes
{
	/// <summary>
	/// Nodo Security
	/// </summary>
	internal class SecurityNode : BTTreeNode
	{
		/// <summary>
		/// The same string is the node's key and its image key.
		/// </summary>
		private const string _name = "security";
		private const string _imageKey = "security";

		/// <summary>
		/// The label comes from the localized resources, so it follows the UI language and not the
		/// project.
		/// </summary>
		internal SecurityNode() : base (_name, Resources.Languages.Lang.treeView_security, _imageKey, AppHelper.TreeManager.GetTreeImage(_imageKey)) {}

		/// <summary>
		/// Main view propriety
		/// </summary>
		internal override IBTView View
		{
			get {return _view;}
		}

		/// <summary>
		/// Returns node attributes structure
		/// </summary>
		internal override NodeAttributes GetNodeAttributes()
		{
			return _nodeAtt;
		}

		/// <summary>
		/// Init node method
		/// </summary>
		internal override void InitNode()
		{
		}

		/// <summary>
		/// Creates node visualization 
		/// </summary>
		internal override void BuildNode()
		{
			// A plain group node: a generic grid with no data and an empty description. Failures
			// are handled by ExceptionManager, not rethrown.
			try
			{
				// create the node object
				_view = new GenericPropertyGrid(_name, string.Empty, _imageList);

				// draw the node grids
				_view.Draw(_nodeAtt.Label);
			}
			catch
			{
				// manage the error
				ExceptionManager.Manage(new BTException ((int)ErrorCodes.unableToBuildNode), "[SecurityNode][BuildNode]");
			}
		}

		/// <summary>
		/// Draws the node
		/// </summary>
		internal override void DrawNode()
		{
			// draw or redraw the node grids
			try
			{
				// draw the node grids
				_view.Draw(_nodeAtt.Label);

				// draw the view in the right panel
				AppHelper.AreaManager.DrawGrid(_view, 0, 0, (int)ConfiguratorForm.ViewIndexCodes.Node);
			}
			catch 
			{
				// manage the error
				ExceptionManager.Manage(new BTException ((int)ErrorCodes.unableToDrawNode), "[SecurityNode][DrawNode]");
			}
		}

		/// <summary>
		/// Performs node-level cross-checks
		/// </summary>
		internal override bool CheckValidity(ValidityCheckModes validityCheckMode, out NodeStatus nodeStatus)
		{
			// Detail is logged here; callers only receive a CheckValidityError.
			try
			{
				return _view.CheckValidity(validityCheckMode, out nodeStatus);
			}
			catch(Exception ex)
			{
				calravia.WSConfig.Common.StaticManagers.LogManager.LogException(ex, "[SecurityNode][DoCrossChecks]");
				throw new BTException((int)ErrorCodes.unableToCheckNode);
			}
		}

		/// <summary>
		/// Define node dependencies
		/// </summary>
		internal override void DefineNodeDependencies()
		{
		}
	}
}
