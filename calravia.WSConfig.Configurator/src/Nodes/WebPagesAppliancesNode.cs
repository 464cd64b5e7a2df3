/*
 * Ties the project's appliance list to the tree and its editing area. InitNode must run before
 * BuildNode, because BuildNode hands the list read from the project to a new
 * WebPagesAppliancesPropertyGrid and then draws it. The grid and this node hold the same
 * AppliancesNode object, so description edits in the grid and the add and remove clicks here both
 * change the project data directly. Each click changes the list, redraws and reselects a row,
 * reports the project as modified, resets the buttons and refreshes the count shown in the tree.
 */
using System;
using System.Windows.Forms;
using CalraVia.Core;
using CalraVia.Core.Exceptions;
using CalraVia.Core.Validation.NodeListValidation;
using CalraVia.GUI.CommonComponents.Grids;
using CalraVia.GUI.CommonComponents.Grids.Misc;
using CalraVia.GUI.CommonComponents.Grids.PropertyGrids;
using calravia.WSConfig.Common.StaticManagers;
using static calravia.WSConfig.Configurator.Project.WSConfigProject;
using calravia.WSConfig.Configurator.Resources;
using calravia.WSConfig.Configurator.Resources.Languages;
using calravia.WSConfig.Configurator.StaticManagers;
using calravia.WSConfig.Configurator.Utilities;
using VisualHint.SmartPropertyGrid;

namespace calravia.WSConfig.Configurator.Nodes
{
	/// <summary>
	/// Appliances node of the tree.
	/// </summary>
	internal class WebPagesAppliancesNode : BTTreeNode
	{
		#region Constant Member Variables

		/// <summary>
		/// Upper limit checked by UpdateItemManager; when the count reaches exactly this value, the
		/// Add button is disabled.
		/// </summary>
		private const int _maxAppliances = 8;
		private const string _name = "appliances";
		private const string _imageKey = "appliances";

		#endregion

		#region Private Members

		// Members.
		private BTItemManager _itemManager;
		/// <summary>
		/// The same object is passed to the grid through SetData, so grid edits write straight into
		/// it.
		/// </summary>
		private AppliancesNode _data;

		#endregion

		#region Constructors

		internal WebPagesAppliancesNode() : base(_name, Lang.treeView_appliances, _imageKey, AppHelper.TreeManager.GetTreeImage(_imageKey))
        {
			_imageList.Images.Add(Resources.GenericRes.itemArrow);
		}

        #endregion

        #region Tree node interface implementation

		internal override IBTView View
		{
			get { return _view; }
		}

		internal override NodeAttributes GetNodeAttributes()
		{
			return _nodeAtt;
		}

		#endregion

		#region Methods
		
		/// <summary>
		/// Properties node initialization.
		/// </summary>
		internal override void InitNode()
		{
			try
			{
				// Read project to return proper configuration view.
				_data = AppHelper.GetProject().Appliances;
			}
			catch (Exception ex)
			{
				// Log exception.
				LogManager.LogException(ex, "[WebPagesAppliancesNode][InitNode]");

				// Throw BTException.
				throw new BTException((int)ErrorCodes.unableToInitNode);
			}
		}

		/// <summary>
		/// Method to build node view.
		/// </summary>
		internal override void BuildNode()
		{
			// BuildNode does not rethrow: failures are passed to ExceptionManager, so the node can
			// be left without a view or item manager.
			try
			{
				// Create a grid according to the node type.
				_view = new WebPagesAppliancesPropertyGrid(_name, _imageList);

				// Give data to view.
				_view.SetData(_data);

				// Create item manager.
				_itemManager = new BTItemManager(BTItemManager.VisibleButtons.AddButton | BTItemManager.VisibleButtons.RemoveButton | BTItemManager.VisibleButtons.RemoveAllButton);
				_itemManager.SetToolTipTexts(Lang.itemManager_appliance_add_toolTip, string.Empty, Lang.itemManager_appliance_remove_toolTip,
					Lang.itemManager_appliance_removeAll_toolTip, string.Empty, string.Empty, string.Empty, string.Empty);

				// Shows the current appliance count in the tree label; every list change below
				// repeats this call.
				AppHelper.TreeManager.SetTreeNodeElementNumber(this, Lang.treeView_appliances, _data.GetAppliances.Count);

				// Set item manager button enabling.
				UpdateItemManager();

				// Assign event handlers.
				AssignEventhandlers();

                // Add main grid for node.
                _view.Draw(_nodeAtt.Label);
			}
			catch
			{
                ExceptionManager.Manage(new BTException((int)ErrorCodes.unableToBuildNode),
                                        "[WebPagesAppliancesNode][BuildNode]");
			}
		}

		/// <summary>
		/// Rebuilds the grid and selects the row at or next to index, so the focus stays near the
		/// changed item.
		/// </summary>
		private void ReDraw(int index)
		{
			try
			{
				AppHelper.AppMainForm.Cursor = Cursors.WaitCursor;
				_view.SetData(_data);
				DrawNode();
				((BTPropertyGrid)_view).Focus();
				// After removing the last row, index equals the new count and the previous row is
				// chosen; for example, with 3 items, removing index 2 leaves 2 items and selects
				// row 1, whose description has id 1 + 0x80 = 129.
				int tempIndex = (index == _data.GetAppliances.Count) ? index - 1 : index;
				// None left (all removed): there is no row to select, FindProperty gives null.
				if (tempIndex < 0) return;
				((BTPropertyGrid)_view).SelectProperty(((BTPropertyGrid)View).FindProperty(tempIndex + WebPagesAppliancesPropertyGrid.BitDescription).GetVisibleDeepEnumerator());
			}
			finally
			{
				// Runs on the early return too, so the wait cursor is always cleared.
				AppHelper.AppMainForm.Cursor = Cursors.Default;
			}
		}

		/// <summary>
		/// Assing eventhandlers to node items.
		/// </summary>
		private void AssignEventhandlers()
		{
			// Item Manager.
			_itemManager.AddClick += _itemManager_AddClick;
			_itemManager.RemoveClick += _itemManager_RemoveClick;
			_itemManager.RemoveAllClick += _itemManager_RemoveAllClick;
		}
		
		private void _itemManager_AddClick(object sender, EventArgs e)
		{
			_data.AddAppliance();
			// Passes the new last index, so the freshly added appliance is selected.
			ReDraw(_data.GetAppliances.Count - 1);
			AppHelper.GetProject().ReportModifications();
			UpdateItemManager();
			AppHelper.TreeManager.SetTreeNodeElementNumber(this, Lang.treeView_appliances, _data.GetAppliances.Count);
		}

		private void _itemManager_RemoveClick(object sender, EventArgs e)
		{
			// Null when the root category is selected; both a group row (id n) and its description
			// row (id n + 0x80) map to item n.
			int? index = ((WebPagesAppliancesPropertyGrid)_view).GetSelectedItemIndex();
			if (index == null) return;

			// Removal happens before ReDraw, so ReDraw sees the reduced count when it chooses the
			// row to select.
			_data.GetAppliances.RemoveAt(index.Value);
			ReDraw(index.Value);
			AppHelper.GetProject().ReportModifications();
			UpdateItemManager();
			AppHelper.TreeManager.SetTreeNodeElementNumber(this, Lang.treeView_appliances, _data.GetAppliances.Count);
		}

		private void _itemManager_RemoveAllClick(object sender, EventArgs e)
		{
			// The list is cleared only after the user answers Yes.
			if (MessageBox.Show(Lang.mainForm_message_confirmCancel, AppAttributes.SoftwareFriendlyName, MessageBoxButtons.YesNo, MessageBoxIcon.Warning) ==
				DialogResult.Yes)
			{
				// Update and save project.
				_data.GetAppliances.Clear();
				// With an empty list, index 0 equals the count, so tempIndex becomes -1 and
				// nothing is selected.
				ReDraw(0);
				AppHelper.GetProject().ReportModifications();
				UpdateItemManager();
				AppHelper.TreeManager.SetTreeNodeElementNumber(this, Lang.treeView_appliances, _data.GetAppliances.Count);
			}
		}

        /// <summary>
        /// Draws the node area.
        /// </summary>
        internal override void DrawNode()
        {
            try
            {
                // Set the property grid.
                _view.Draw(_nodeAtt.Label);
                // The grid is redrawn before it is placed in the area, so the area shows the
                // current data.
                AppHelper.AreaManager.DrawGrid(_view, 0, 0, 2);
                AppHelper.AreaManager.DrawItemManager(_itemManager, 0, 1, 1);
            }
            catch
            {
                // Manage exception.
                ExceptionManager.Manage(new BTException((int)ErrorCodes.unableToDrawNode),
                                        "[WebPagesAppliancesNode][DrawNode]");
            }
        }

		private void UpdateItemManager()
		{
			// Both buttons are enabled first, so the checks below only need to switch off the side
			// that no longer applies.
			_itemManager.SetAddButtonEnabling(true);
			_itemManager.SetRemoveButtonsEnabling(true);
			// With no appliances there is nothing to remove.
			if (_data.GetAppliances.Count == 0)
			{
				_itemManager.SetAddButtonEnabling(true);
				_itemManager.SetRemoveButtonsEnabling(false);
			}
			// With 8 appliances, Add is disabled; Remove stays enabled.
			if (_data.GetAppliances.Count == _maxAppliances)
			{
				_itemManager.SetAddButtonEnabling(false);
				_itemManager.SetRemoveButtonsEnabling(true);
			}
		}


        /// <summary>
        /// Check data validity.
        /// </summary>
        /// <returns>Data is valid or not.</returns>
        internal override bool CheckValidity(ValidityCheckModes validityCheckMode, out NodeStatus nodeStatus)
        {
            // The grid's check resets the node status and always reports valid; exceptions are
            // logged and rethrown as a check failure.
            try
            {
                // Verify validity for view.
				return _view.CheckValidity(validityCheckMode, out nodeStatus);
            }
			catch (Exception ex)
            {
                // Log exception.
                LogManager.LogException(ex, "[WebPagesAppliancesNode][DoCrossChecks]");

                // Throw BTException.
                throw new BTException((int)ErrorCodes.unableToCheckNode);
            }
        }

		internal override void DefineNodeDependencies()
		{
		}
		
		#endregion
	}
}
