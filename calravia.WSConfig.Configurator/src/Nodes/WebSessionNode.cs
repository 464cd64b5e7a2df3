using System;
using System.Windows.Forms;
using CalraVia.Core;
using CalraVia.Core.Exceptions;
using CalraVia.GUI.CommonComponents.Grids;
using CalraVia.Core.Validation.NodeListValidation;
using calravia.WSConfig.Configurator.StaticManagers;
using calravia.WSConfig.Configurator.Utilities;
using static calravia.WSConfig.Configurator.Project.WSConfigProject;
using VisualHint.SmartPropertyGrid;
using CalraVia.GUI.CommonComponents.Grids.PropertyGrids;

namespace calravia.WSConfig.Configurator.Nodes
{
	/// <summary>
	/// Nodo WebSession
	/// </summary>
	internal class WebSessionNode : BTTreeNode
	{
		/// <summary>
		/// The same string is the node's key and its image key.
		/// </summary>
		private const string _name = "webSession";
		private const string _imageKey = "webSession";

		internal WebSessionNode() : base (_name, Resources.Languages.Lang.treeView_webSession, _imageKey, AppHelper.TreeManager.GetTreeImage(_imageKey)) {}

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
			// SetData must run before Draw. SetData rejects a null session object, and Draw reads
			// its timeout.
			try
			{
				// create the node object
				_view = new WebSessionPropertyGrid(_name, _imageList);

				// pass the data to the node object
				_view.SetData(AppHelper.GetProject().ToSession);

				// draw the node grids
				_view.Draw(_nodeAtt.Label);
			}
			catch
			{
				// manage the error
				ExceptionManager.Manage(new BTException ((int)ErrorCodes.unableToBuildNode), "[WebSessionNode][BuildNode]");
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
				ExceptionManager.Manage(new BTException ((int)ErrorCodes.unableToDrawNode), "[WebSessionNode][DrawNode]");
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
				calravia.WSConfig.Common.StaticManagers.LogManager.LogException(ex, "[WebSessionNode][DoCrossChecks]");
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
	/// WebSession Grid implementation
	/// </summary>
	internal class WebSessionPropertyGrid : WSPropertyGrid
	{
		#region zone data
		/// <summary>
		/// Holds the project's ToSession instance, so edits are written to it.
		/// </summary>
		private ToSessionNode _nodeValue;
		#endregion

		#region zone property grid
		/// <summary>
		/// Constructor
		/// </summary>
		internal WebSessionPropertyGrid(string nodeName, ImageList imageList) : base (nodeName, imageList) {}

		/// <summary>
		/// Method used by a node to pass its data
		/// </summary>
		public override void SetData(object data)
		{
			try
			{
				_nodeValue = data as ToSessionNode;

				// A null here is turned into a SetDataError at once, so Draw never runs against a
				// missing session.
				if (_nodeValue == null)
					throw new Exception("nodeValue is null");
			}
			catch(Exception ex)
			{
				calravia.WSConfig.Common.StaticManagers.LogManager.LogException(ex, "[WebSessionPropertyGrid][SetData]");
				throw new BTException ((int)ErrorCodes.unableToSetValueNode);
			}
		}

		/// <summary>
		/// WebSession property grid drawing
		/// </summary>
		public override void Draw(string nodeLabel)
		{
			try
			{
				// use the base class method
				base.Draw (nodeLabel);

				// root category
				RootEnum = base.AppendRootCategory (-1, nodeLabel);
				RootEnum.Property.Comment = Resources.Languages.Lang.prpGrid_webSession_comment;
				RootEnum.Property.ImageIndex = 0;

				// id must be increased here!!
				Id = 1;

				// The timeout is property 1, matching case 1 in both event handlers.
				PropertyEnumerator pEnum;

				// session timeout
				pEnum = base.AppendManagedProperty(RootEnum, Id, Resources.Languages.Lang.prpGrid_webSession_timeout_title, typeof(string), this._nodeValue.FromXmlSessionTimeout(), Resources.Languages.Lang.prpGrid_webSession_timeout_comment);
				pEnum.Property.Tag = PropertyStatusTags.PropertyNormal;
				// The "list" feel makes the cell a drop-down filled by OnDisplayedValuesNeeded.
				pEnum.Property.Feel = base.GetRegisteredFeel("list");
			}
			catch (Exception ex)
			{
				calravia.WSConfig.Common.StaticManagers.LogManager.LogException(ex, "[WebSessionPropertyGrid][Draw]");
				throw new BTException ((int)ErrorCodes.unableToDrawView);
			}
		}

		/// <summary>
		/// DisplayedValuesNeeded event management
		/// </summary>
		protected override void OnDisplayedValuesNeeded(DisplayedValuesNeededEventArgs e)
		{
			try
			{
				// etraper events
				base.OnDisplayedValuesNeeded(e);

				int idPropClicked = e.PropertyEnum.Property.Id;
				// Properties other than 1 get a null list.
				string[] values = null;

				// manage the property click
				switch(idPropClicked)
				{
					case 1:	
						// The order of these four entries (1, 2, 5 and 15 minutes) defines the
						// indexes 0 to 3 passed to ToXmlSessionTimeout. Reordering them changes
						// the stored value.
						values = new string[4] {Resources.Languages.Lang.genericText_minFormat(1), Resources.Languages.Lang.genericText_minFormat(2), Resources.Languages.Lang.genericText_minFormat(5), Resources.Languages.Lang.genericText_minFormat(15)};
						break;
					default:
						break;
				}

				e.DisplayedValues = values;
			}
			catch(BTException ex)
			{
				// Only BTException is caught here; any other exception leaves the handler
				// unchanged.
				calravia.WSConfig.Common.StaticManagers.LogManager.LogException(ex, "[WebSessionPropertyGrid][OnDisplayedValuesNeeded]");
				throw new BTException((int)ErrorCodes.unableToDrawView);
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
					if (e.PropertyEnum.Property.Tag.ToString() == "PropertyError")
						koTagged = true;

					switch(idPropClicked)
					{
						case 1:	
							// The stored value comes from the in-place list's selected index, not
							// from propValue. Picking "5" stores index 2. This cast assumes the
							// list editor is still the active in-place control.
							this._nodeValue.ToXmlSessionTimeout(((PropInPlaceList) this.InPlaceControl).SelectedIndex);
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
				ExceptionManager.Manage(new BTException((int)ErrorCodes.unableToChangeValueNode), "[WebSessionPropertyGrid][OnPropertyChanged]");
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
