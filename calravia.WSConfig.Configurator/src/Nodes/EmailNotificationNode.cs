using System;
using CalraVia.Core.Exceptions;
using CalraVia.GUI.CommonComponents.Grids.PropertyGrids;
using CalraVia.GUI.Plugins.Common;
using calravia.WSConfig.Common.StaticManagers;
using calravia.WSConfig.Configurator.Project;
using static calravia.WSConfig.Configurator.Project.WSConfigProject;
using calravia.WSConfig.Configurator.StaticManagers;
using calravia.WSConfig.Configurator.Utilities;

namespace calravia.WSConfig.Configurator.Nodes
{
	/// <summary>
	/// Email notification node.
	/// </summary>
	internal class EmailNotificationNode : BTTreeNode
	{
		/// <summary>
		/// Node name.
		/// </summary>
		private const string _name = "emailNotification";

		/// <summary>
		/// Image key.
		/// </summary>
		private const string _imageKey = "emailNotification";



		/// <summary>
		/// Constructor.
		/// </summary>
		internal EmailNotificationNode() : base(EmailNotificationNode._name, Resources.Languages.Lang.treeView_emailNotification,
			EmailNotificationNode._imageKey, AppHelper.TreeManager.GetTreeImage(EmailNotificationNode._imageKey)) { }



		/// <summary>
		/// View.
		/// </summary>
		internal override CalraVia.GUI.CommonComponents.Grids.IBTView View
		{
			get { return this._view; }
		}



		/// <summary>
		/// Retreieves node attributes.
		/// </summary>
		/// <returns>node attributes</returns>
		internal override NodeAttributes GetNodeAttributes()
		{
			return this._nodeAtt;
		}

		/// <summary>
		/// Node initialisation.
		/// </summary>
		internal override void InitNode()
		{
		}

		/// <summary>
		/// Node build.
		/// </summary>
		internal override void BuildNode()
		{
			// BuildNode creates the view; View, DrawNode and CheckValidity dereference it, so they
			// assume BuildNode ran first. A failure is handed to ExceptionManager and not
			// rethrown, which leaves the view null or half set up.
			try
			{
				this._view = new EmailNotificationPropertyGrid(EmailNotificationNode._name, this._imageList, AppHelper.GetProject().TempControl);
				// The project's e-mail settings are bound before Draw, so the first draw shows the
				// current project values.
				this._view.SetData(AppHelper.GetProject().Email);
				this._view.Draw(this._nodeAtt.Label);
			}
			catch
			{ ExceptionManager.Manage(new BTException((int)ErrorCodes.unableToBuildNode), "[EmailNotificationNode][BuildNode]"); }
		}

		/// <summary>
		/// Node drawing.
		/// </summary>
		internal override void DrawNode()
		{
			try
			{
				// Retrieves refreshed data from project.
				this._view.Draw(this._nodeAtt.Label);
				
				//Call areamanager.
				AppHelper.AreaManager.DrawGrid(this._view, 0, 0, 3);
			}
			catch
			{ ExceptionManager.Manage(new BTException((int)ErrorCodes.unableToDrawNode), "[EmailNotificationNode][DrawNode]"); }
		}

		/// <summary>
		/// Validity check.
		/// </summary>
		/// <param name="validityCheckMode">validity check mode</param>
		/// <param name="nodeStatus">node status</param>
		/// <returns>true if any change has been done</returns>
		internal override bool CheckValidity(CalraVia.GUI.CommonComponents.Grids.ValidityCheckModes validityCheckMode,
			out CalraVia.Core.Validation.NodeListValidation.NodeStatus nodeStatus)
		{
			// Validation is delegated to the view. Any failure is logged and replaced by a
			// BTException, so callers see only code 1106.
			try
			{ return this._view.CheckValidity(validityCheckMode, out nodeStatus); }
			catch (Exception e)
			{
				LogManager.LogException(e, "[EmailNotificationNode][DoCrossChecks]");
				throw new BTException((int)ErrorCodes.unableToCheckNode);
			}
		}

		/// <summary>
		/// Defines creation dependencies.
		/// </summary>
		internal override void DefineNodeDependencies()
		{
			// The list is cleared first so repeated calls do not add the same dependency twice.
			this._depNodes.Clear();
            // The answering machine node is optional. When none exists the node has no
            // dependencies, and only the first node with that name is used.
            if (AppHelper.TreeManager.GetNodesFromName("answerMachine").Count != 0)
			{
                BTTreeNode answerMachineNode = AppHelper.TreeManager.GetNodesFromName("answerMachine")[0];
				this._depNodes.Add(answerMachineNode);
			}
		}

	}
}
