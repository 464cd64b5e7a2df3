using System;
using System.Windows.Forms;
using CalraVia.Configurators.Common.Entities.WebPages;
using CalraVia.Core;
using CalraVia.Core.Exceptions;
using CalraVia.GUI.CommonComponents.Grids;
using CalraVia.GUI.CommonComponents.Grids.Misc;
using CalraVia.GUI.CommonComponents.Grids.PropertyGrids;
using calravia.WSConfig.Common.StaticManagers;
using calravia.WSConfig.Configurator.Project;
using static calravia.WSConfig.Configurator.Project.WSConfigProject;
using calravia.WSConfig.Configurator.Resources.Languages;
using calravia.WSConfig.Configurator.StaticManagers;
using calravia.WSConfig.Configurator.Utilities;

namespace calravia.WSConfig.Configurator.Nodes
{
	/// <summary>
	/// Web pages cameras node.
	/// </summary>
	internal class WebPagesCamerasNode : BTTreeNode
	{
		/// <summary>
		/// Maximum cameras per system.
		/// </summary>
		private const int _maxCameras = 20;

		/// <summary>
		/// Node name.
		/// </summary>
		private const string _name = "cameras";

		/// <summary>
		/// Image key.
		/// </summary>
		private const string _imageKey = "cameras";

		/// <summary>
		/// Item manager.
		/// </summary>
		private BTItemManager _itemManager;

		/// <summary>
		/// Data.
		/// </summary>
		private WSConfigProject.CamerasNode _data;



		/// <summary>
		/// Constructor.
		/// </summary>
		internal WebPagesCamerasNode() : base(WebPagesCamerasNode._name, Resources.Languages.Lang.treeView_cameras,
			WebPagesCamerasNode._imageKey, AppHelper.TreeManager.GetTreeImage(WebPagesCamerasNode._imageKey))
		{ this._imageList.Images.Add(calravia.WSConfig.Configurator.Resources.GenericRes.itemArrow); }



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
			// InitNode must run before BuildNode: BuildNode reads the camera count from _data and
			// would fail while it is null.
			try
			{ this._data = AppHelper.GetProject().Cameras; }
			catch (Exception e)
			{
				LogManager.LogException(e, "[WebPagesCamerasNode][InitNode]");
				throw new BTException((int)ErrorCodes.unableToInitNode); 
			}
		}

		/// <summary>
		/// Node build.
		/// </summary>
		internal override void BuildNode()
		{
			try
			{
				//Create control.
				this._view = new WebPagesCamerasPropertyGrid(WebPagesCamerasNode._name, this._imageList);
				this._view.SetData(this._data);

				//Create item managers.
				this._itemManager = new BTItemManager(BTItemManager.VisibleButtons.AddButton |
					BTItemManager.VisibleButtons.RemoveButton | BTItemManager.VisibleButtons.RemoveAllButton);

				//Tooltips.
				this._itemManager.SetToolTipTexts(Lang.itemManager_camera_add_toolTip, "", Lang.itemManager_camera_remove_toolTip, Lang.itemManager_camera_removeAll_toolTip,
					"", "", "", "");

				// The tree label shows the camera count. Every handler that adds or removes
				// cameras sets it again afterwards.
				AppHelper.TreeManager.SetTreeNodeElementNumber(this, Lang.treeView_cameras, this._data.GetCameras.Count);

				// Button states are set before the handlers are attached and before the first
				// draw, so an empty list starts with Remove disabled and a full list starts with
				// Add disabled.
				this.UpdateItemManager();
				this.AssignEventhandlers();

				//Load the control.
				this._view.Draw(this._nodeAtt.Label);
			}
			catch
			{ ExceptionManager.Manage(new BTException((int)ErrorCodes.unableToBuildNode), "[WebPagesCamerasNode][BuildNode]"); }
		}

		/// <summary>
		/// Re draw.
		/// </summary>
		private void ReDraw(int index)
		{
			try
			{
				// The wait cursor is restored in finally, so an exception during redraw cannot
				// leave it showing.
				AppHelper.AppMainForm.Cursor = Cursors.WaitCursor;
				this._view.SetData(this._data);
				this.DrawNode();
				((BTPropertyGrid)this._view).Focus();
				// After the last camera is removed, index equals Count, so the selection moves
				// back one row. For example, removing index 4 from five cameras leaves four, and
				// row 3 is selected. Property ids are the camera index offset by 128 for selection
				// and by 32768 for scrolling.
				int selIndex = (index == this._data.GetCameras.Count) ? index - 1 : index;
				// None left (all removed): there is no row to select, FindProperty gives null.
				if (selIndex < 0) { return; }
				((BTPropertyGrid)this._view).SelectProperty(((BTPropertyGrid)this.View).FindProperty(selIndex + WebPagesCamerasPropertyGrid.BitDescription).GetVisibleDeepEnumerator());
				((BTPropertyGrid)this._view).EnsureVisible(((BTPropertyGrid)this.View).FindProperty(selIndex + WebPagesCamerasPropertyGrid.BitLevel).GetVisibleDeepEnumerator());
			}
			finally
			{ AppHelper.AppMainForm.Cursor = Cursors.Default; }
		}

		/// <summary>
		/// Assigns event handlers.
		/// </summary>
		private void AssignEventhandlers()
		{
			this._itemManager.AddClick += new BTItemManager.EventHandler(this._itemManager_AddClick);
			this._itemManager.RemoveClick += new BTItemManager.EventHandler(this._itemManager_RemoveClick);
			this._itemManager.RemoveAllClick += new BTItemManager.EventHandler(this._itemManager_RemoveAllClick);
		}

		/// <summary>
		/// Camera add click.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void _itemManager_AddClick(object sender, EventArgs e)
		{
			// The new camera is appended, so Count - 1 is its index and the redraw selects it.
			this._data.AddCamera();
			this.ReDraw(this._data.GetCameras.Count - 1);
			AppHelper.GetProject().ReportModifications();
			this.UpdateItemManager();
			AppHelper.TreeManager.SetTreeNodeElementNumber(this, Lang.treeView_cameras, this._data.GetCameras.Count);
		}

		/// <summary>
		/// Camera remove click.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void _itemManager_RemoveClick(object sender, EventArgs e)
		{
			// With nothing selected, Remove does nothing and no modification is reported.
			int? selIndex = ((WebPagesCamerasPropertyGrid)this._view).GetSelectedItemIndex();
			if (selIndex == null)
			{ return; }
			// The removed index is passed to ReDraw so the row that moves into its place gets
			// selected.
			this._data.GetCameras.RemoveAt(selIndex.Value);
			this.ReDraw(selIndex.Value);
			AppHelper.GetProject().ReportModifications();
			this.UpdateItemManager();
			AppHelper.TreeManager.SetTreeNodeElementNumber(this, Lang.treeView_cameras, this._data.GetCameras.Count);
		}

		/// <summary>
		/// Camera remove all click.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void _itemManager_RemoveAllClick(object sender, EventArgs e)
		{
			// Removing all cameras asks for confirmation first. Answering No leaves the list and
			// the modified flag unchanged.
			if (MessageBox.Show(Lang.mainForm_message_confirmCancel, AppAttributes.SoftwareFriendlyName,
				MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.Yes)
			{
				this._data.GetCameras.Clear();
				this.ReDraw(0);
				AppHelper.GetProject().ReportModifications();
				this.UpdateItemManager();
				AppHelper.TreeManager.SetTreeNodeElementNumber(this, Lang.treeView_cameras, this._data.GetCameras.Count);
			}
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
				AppHelper.AreaManager.DrawGrid(this._view, 0, 0, 2);
				// The grid occupies two layout rows and the item manager sits in the second.
				AppHelper.AreaManager.DrawItemManager(this._itemManager, 0, 1, 1);
			}
			catch
			{ ExceptionManager.Manage(new BTException((int)ErrorCodes.unableToDrawNode), "[WebPagesCamerasNode][DrawNode]"); }
		}

		/// <summary>
		/// Updates item manager button state.
		/// </summary>
		private void UpdateItemManager()
		{
			// Both buttons start enabled. The checks below only narrow this at the two ends of the
			// 0 to 20 range.
			this._itemManager.SetAddButtonEnabling(true);
			this._itemManager.SetRemoveButtonsEnabling(true);

			//First.
			if (this._data.GetCameras.Count == WebPagesCamerasNode._maxCameras - WebPagesCamerasNode._maxCameras)
			{
				// The expression _maxCameras - _maxCameras is zero, so this case is an empty list:
				// nothing to remove, Add still allowed.
				this._itemManager.SetAddButtonEnabling(true);
				this._itemManager.SetRemoveButtonsEnabling(false);
			}
			//Last.
			if (this._data.GetCameras.Count == WebPagesCamerasNode._maxCameras)
			{
				// At 20 cameras Add is disabled. Only the buttons enforce this limit; AddCamera
				// itself is not checked here.
				this._itemManager.SetAddButtonEnabling(false);
				this._itemManager.SetRemoveButtonsEnabling(true);
			}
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
			try
			{ return this._view.CheckValidity(validityCheckMode, out nodeStatus); }
			catch (Exception e)
			{
				LogManager.LogException(e, "[WebPagesCamerasNode][DoCrossChecks]");
				throw new BTException((int)ErrorCodes.unableToCheckNode);
			}

		}

		/// <summary>
		/// Defines creation dependencies.
		/// </summary>
		internal override void DefineNodeDependencies()
		{
		}

	}
}
