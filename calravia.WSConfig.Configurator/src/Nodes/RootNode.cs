using System;
using System.Windows.Forms;

using CalraVia.Core;
using CalraVia.Core.Exceptions;
using CalraVia.Core.Validation.NodeListValidation;
using CalraVia.GUI.CommonComponents.Grids;
using CalraVia.GUI.CommonComponents.Grids.PropertyGrids;
using CalraVia.GUI.Plugins.Common;

using VisualHint.SmartPropertyGrid;

using calravia.WSConfig.Configurator.StaticManagers;
using calravia.WSConfig.Configurator.Utilities;

namespace calravia.WSConfig.Configurator.Nodes
{
	/// <summary>
	/// Summary description for RootNode.
	/// </summary>
	internal class RootNode : BTTreeNode
	{
		/// <summary>
		/// The same string is the node's key and its image key, so renaming one without the other
		/// breaks the tree icon lookup.
		/// </summary>
		private const string _name = "root";
		private const string _imageKey = "root";

		/// <summary>
		/// The label is read from the project once, at construction. Later renames reach the tree
		/// through ChangeTreeRootLabel in the grid, not through this constructor.
		/// </summary>
		internal RootNode() : base (_name, AppHelper.GetProject().ProjectName, _imageKey, AppHelper.TreeManager.GetTreeImage(_imageKey)) {}

		internal override IBTView View
		{
			get {return _view;}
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
			// Failures here are handed to ExceptionManager instead of being rethrown. If this
			// fails, _view can stay null and later DrawNode or CheckValidity calls will fail.
			try
			{
				// create the node object
				_view = new RootPropertyGrid(_name, _imageList);

				// draw the node grids
				_view.Draw(_nodeAtt.Label);
			}
			catch
			{
				// manage the error
				ExceptionManager.Manage(new BTException ((int)ErrorCodes.unableToBuildNode), "[RootNode][BuildNode]");
			}
		}

		/// <summary>
		/// Redraws the whole grid from current data, then asks the area manager to show it in the
		/// node view slot at position 0,0.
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
				ExceptionManager.Manage(new BTException ((int)ErrorCodes.unableToDrawNode), "[RootNode][DrawNode]");
			}
		}

		/// <summary>
		/// Errors are logged with their detail and rethrown as a generic CheckValidityError, so
		/// callers only see the BTException type.
		/// </summary>
		internal override bool CheckValidity(ValidityCheckModes validityCheckMode, out NodeStatus nodeStatus)
		{
			try
			{
				return _view.CheckValidity(validityCheckMode, out nodeStatus);
			}
			catch(Exception ex)
			{
				calravia.WSConfig.Common.StaticManagers.LogManager.LogException(ex, "[RootNode][DoCrossChecks]");
				throw new BTException ((int)ErrorCodes.unableToCheckNode);
			}
		}

		internal override void DefineNodeDependencies()
		{
		}
	}

	/// <summary>
	/// Root Grid implementation
	/// </summary>
	internal class RootPropertyGrid : WSPropertyGrid
	{
		#region zone property grid
		/// <summary>
		/// Constructor
		/// </summary>
		internal RootPropertyGrid(string nodeName, ImageList imageList) : base (nodeName, imageList) {}

		/// <summary>
		/// Method used by a node to pass its data
		/// </summary>
		public override void SetData(object data)
		{
		}

		/// <summary>
		/// Root property grid drawing
		/// </summary>
		public override void Draw(string nodeLabel)
		{
			// Draw rebuilds the grid from scratch, so it can be called again after an undo or a
			// rename without duplicating rows.
			try
			{
				// use the base class method
				base.Draw (nodeLabel);

				// root category
				RootEnum = base.AppendRootCategory (-1, AppHelper.GetProject().ProjectName);
				// The root category has no help text and always uses the first image of the list.
				RootEnum.Property.Comment = string.Empty;
				RootEnum.Property.ImageIndex = 0;

				// id must be increased here!!
				Id = 1;

				// Property ids start at 1 and must match the case labels in OnPropertyChanged.
				PropertyEnumerator pEnum;

				// project name
				pEnum = base.AppendManagedProperty(RootEnum, Id, Resources.Languages.Lang.prpGrid_rootProjectName_title, typeof(string), AppHelper.GetProject().ProjectName, Resources.Languages.Lang.prpGrid_rootProjectName_comment);
				pEnum.Property.Tag = PropertyStatusTags.PropertyNormal;
				pEnum.Property.Feel = base.GetRegisteredFeel("maskededit");
				// The mask allows at most 20 characters, one C per position, with a space as the
				// empty-slot prompt.
				pEnum.Property.Value.Look = new PropertyMaskedEditLook("CCCCCCCCCCCCCCCCCCCC", ' ');
				pEnum.Property.Value.Validator = new BTPropertyValidatorProjectName();
			}
			catch (Exception ex)
			{
				calravia.WSConfig.Common.StaticManagers.LogManager.LogException(ex, "[RootPropertyGrid][Draw]");
				throw new BTException ((int)ErrorCodes.unableToDrawView);
			}
		}

		/// <summary>
		/// PropertyChanged event management
		/// </summary>
		protected override void OnPropertyChanged(PropertyChangedEventArgs e)
		{
			try
			{
				// etraper events
				base.OnPropertyChanged(e);

				// koTagged records whether the cell was flagged invalid before this edit, so the
				// grid can be redrawn to clear the flag.
				bool changed = false, koTagged = false;
				int idPropClicked = e.PropertyEnum.Property.Id;
				string propValue = e.PropertyEnum.Property.Value.GetValue() as string;

				// Unchanged values are ignored, which avoids reporting a modification when the
				// user leaves a cell without editing it.
				if (propValue != this.PreviousValue)
				{
					// get the cell tag
					if (e.PropertyEnum.Property.Tag.ToString() == "PropertyError")
						koTagged = true;

					switch(idPropClicked)
					{
						case 1:	
							// A rename updates the project, the selected node's label, the tree
							// root text and the grid header. All four must stay in step.
							AppHelper.GetProject().ProjectName = propValue;
							changed = true;
							
							// update the project structure for the all node
							AppHelper.TreeManager.SelectedNode.GetNodeAttributes().Label = propValue;
							AppHelper.TreeManager.ChangeTreeRootLabel(propValue);

							// update also the RootEnum displayed value
							this.RootEnum.Property.DisplayName = propValue;
							break;
						default:
							break;
					}
				}

				if (changed)
				{
					// update the static value for handling re-drawing after undo
					this.PreviousValue = propValue;

					// report node change
					AppHelper.TreeManager.SelectedNode.ChangedPropertyId = idPropClicked;
					// Every accepted edit marks the project as modified, which is how the rest of
					// the program learns about unsaved changes.
					AppHelper.GetProject().ReportModifications();

					// draw the node to update the property tag
					if (koTagged && this.GridContainsFocus)
						AppHelper.TreeManager.SelectedNode.DrawNode();
				}
			}
			catch(Exception)
			{
				// Any failure is reported through ExceptionManager and not rethrown, so the grid
				// event never escapes to the UI loop.
				ExceptionManager.Manage(new BTException((int)ErrorCodes.unableToChangeValueNode), "[RootPropertyGrid][OnPropertyChanged]");
			}
		}

		/// <summary>
		/// Cross-checks evaluation entry point
		/// </summary>
		public override bool CheckValidity(ValidityCheckModes validityCheckMode, out NodeStatus nodeStatus)
		{
			// A save request clears all status flags; other modes clear only the dependent ones.
			// This node has no checks of its own, so it always reports valid.
			nodeStatus = this.CurrentNodeStatus;
	
			// do checks
			if (validityCheckMode == ValidityCheckModes.All)
				nodeStatus.ResetAll();
			else
				nodeStatus.ResetDependent();

			return true;
		}

		#endregion
	
	}
}
