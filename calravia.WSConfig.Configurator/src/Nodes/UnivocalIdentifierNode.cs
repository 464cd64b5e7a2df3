using System;
using System.Windows.Forms;
using CalraVia.Core;
using CalraVia.Core.Exceptions;
using CalraVia.GUI.CommonComponents.Grids;
using CalraVia.GUI.CommonComponents.Grids.PropertyGrids;
using CalraVia.Core.Validation.NodeListValidation;
using calravia.WSConfig.Configurator.StaticManagers;
using calravia.WSConfig.Configurator.Utilities;
using static calravia.WSConfig.Configurator.Project.WSConfigProject;

using VisualHint.SmartPropertyGrid;
 
namespace calravia.WSConfig.Configurator.Nodes
{
	/// <summary>
	/// UnivocalIdentifier Node
	/// </summary>
	internal class UnivocalIdentifierNode : BTTreeNode
	{
		/// <summary>
		/// The same string is the node's key and its image key.
		/// </summary>
		private const string _name = "univocalIdentifier";
		private const string _imageKey = "univocalIdentifier";

		internal UnivocalIdentifierNode() : base (_name, Resources.Languages.Lang.treeView_univocalIdentifier, _imageKey, AppHelper.TreeManager.GetTreeImage(_imageKey)) {}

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
			// SetData must run before Draw, because Draw reads GatewayIdentifier from the stored
			// value.
			try
			{
				// create the node object
				_view = new UnivocalIdentifierPropertyGrid(_name, _imageList);

				// pass the data to the node object
				_view.SetData(AppHelper.GetProject().KeyObjects);

				// draw the node grids
				_view.Draw(_nodeAtt.Label);
			}
			catch
			{
				// manage the error
				ExceptionManager.Manage(new BTException ((int)ErrorCodes.unableToBuildNode), "[UnivocalIdentifierNode][BuildNode]");
			}
		}

		/// <summary>
		/// Draws the node
		/// </summary>
		internal override void DrawNode()
		{
			// draw or redraw the node 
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
				ExceptionManager.Manage(new BTException ((int)ErrorCodes.unableToDrawNode), "[UnivocalIdentifierNode][DrawNode]");
			}
		}

		/// <summary>
		/// Performs node-level cross-checks
		/// </summary>
		internal override bool CheckValidity(ValidityCheckModes validityCheckMode, out NodeStatus nodeStatus)
		{
			try
			{
				// Detail is logged here; callers only receive a CheckValidityError.
				return _view.CheckValidity(validityCheckMode, out nodeStatus);
			}
			catch(Exception ex)
			{
				calravia.WSConfig.Common.StaticManagers.LogManager.LogException(ex, "[univocalIdentifierNode][DoCrossChecks]");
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

	/// <summary>
	/// UnivocalIdentifier Grid implementation
	/// </summary>
	internal class UnivocalIdentifierPropertyGrid : WSPropertyGrid
	{
		#region zone data
		/// <summary>
		/// Holds the project's KeyObjects instance itself, so edits are written to that object.
		/// </summary>
		private KeyObjectsNode value;
		
		#endregion

		#region zone property grid
		/// <summary>
		/// Constructor
		/// </summary>
		internal UnivocalIdentifierPropertyGrid(string nodeName, ImageList imageList) : base (nodeName, imageList) {}

		/// <summary>
		/// Method used by a node to pass its data
		/// </summary>
		public override void SetData(object data)
		{
			try
			{
				// The "as" cast yields null for data of another type, with no exception. A null
				// value then fails in Draw.
				value = data as KeyObjectsNode;
			}
			catch(Exception ex)
			{
				calravia.WSConfig.Common.StaticManagers.LogManager.LogException(ex, "[UnivocalIdentifierPropertyGrid][SetData]");
				throw new BTException ((int)ErrorCodes.unableToSetValueNode);
			}
		}

		/// <summary>
		/// UnivocalIdentifier property grid drawing
		/// </summary>
		public override void Draw(string nodeLabel)
		{
			try
			{
				// use the base class method
				base.Draw (nodeLabel);

				// root category
				RootEnum = base.AppendRootCategory (-1, nodeLabel);
				RootEnum.Property.Comment = string.Empty;
				RootEnum.Property.ImageIndex = 0;

				// id must be increased here!!
				Id = 1;

				// The gateway id is property 1, matching case 1 in OnPropertyChanged.
				PropertyEnumerator pEnum;
				
				// gateway id
				pEnum = base.AppendManagedProperty(RootEnum, Id, Resources.Languages.Lang.prpGrid_univocalIdentifier_gatewayId_title, typeof(string), value.GatewayIdentifier, Resources.Languages.Lang.prpGrid_univocalIdentifier_gatewayId_comment);
				pEnum.Property.Tag = PropertyStatusTags.PropertyNormal;
				pEnum.Property.Feel = base.GetRegisteredFeel("maskededit");
				// The mask accepts up to five digits, with a space as the empty-slot prompt.
				pEnum.Property.Value.Look = new PropertyMaskedEditLook("99999", ' ');
				// The validator bounds the value to 0..10000. The mask alone would let 99999
				// through.
				pEnum.Property.Value.Validator = new BTPropertyValidatorAddress(pEnum, 0, 10000);
			}
			catch (Exception ex)
			{
				calravia.WSConfig.Common.StaticManagers.LogManager.LogException(ex, "[UnivocalIdentifierPropertyGrid][Draw]");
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

				bool changed = false, koTagged = false;
				int idPropClicked = e.PropertyEnum.Property.Id;
				string propValue = e.PropertyEnum.Property.Value.GetValue() as string;

				// Unchanged values are ignored, so no modification is reported.
				if (propValue != this.PreviousValue)
				{
					// get the cell tag
					if ((PropertyStatusTags) e.PropertyEnum.Property.Tag == PropertyStatusTags.PropertyError)
						koTagged = true;

					switch(idPropClicked)
					{
						case 1:
							// Round-tripping through int.Parse normalizes the text: mask padding
							// and leading zeros are dropped, so "00042" is stored as "42". Blank
							// or non-numeric input throws and ends in the catch below, leaving the
							// project unchanged.
							AppHelper.GetProject().KeyObjects.GatewayIdentifier = int.Parse(propValue).ToString();
							changed = true;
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
					// Every accepted edit marks the project as modified.
					AppHelper.GetProject().ReportModifications();

					// draw the node to update the property tag
					if (koTagged && this.GridContainsFocus)
						AppHelper.TreeManager.SelectedNode.DrawNode();
				}
			}
			catch(Exception)
			{
				// Failures are reported and not rethrown, so the grid event never escapes to the
				// UI.
				ExceptionManager.Manage(new BTException((int)ErrorCodes.unableToChangeValueNode), "[UnivocalIdentifierPropertyGrid][OnPropertyChanged]");
			}
		}

		/// <summary>
		/// Cross-checks evaluation entry point
		/// </summary>
		public override bool CheckValidity(ValidityCheckModes validityCheckMode, out NodeStatus nodeStatus)
		{
			// A save request clears all status flags; other modes clear only the dependent ones.
			// The grid always reports valid.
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
