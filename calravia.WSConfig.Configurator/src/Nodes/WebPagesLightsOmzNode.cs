/*
 * Extends the lights node with reordering. Its BuildNode replaces the base one, using the OMZ
 * lights grid and an item bar that also shows Move up and Move down, and it turns on drag
 * reordering of page tabs. It keeps the base handlers from AssignEventhandlers and adds handlers
 * that move a light within the selected page or move a whole page, each reporting the project as
 * modified.
 */
using System;
using calravia.WSConfig.Configurator.Resources.Languages;
using calravia.WSConfig.Configurator.StaticManagers;
using CalraVia.Core.Exceptions;
using CalraVia.GUI.CommonComponents.Grids.GridEXes;
using calravia.WSConfig.Configurator.Utilities;
using CalraVia.Configurators.Common.Entities.WebPages;
using CalraVia.GUI.CommonComponents.Grids.Misc;
using calravia.WSConfig.Configurator.Project;
using Janus.Windows.GridEX;
using DevComponents.DotNetBar;

namespace calravia.WSConfig.Configurator.Nodes
{
	class WebPagesLightsOmzNode: WebPagesLightsNode
	{
		/// <summary>
		/// Same value as the base constant, which is private and so not visible here; it names the
		/// grid view.
		/// </summary>
		private const string _name						= "lights";

		internal override void BuildNode()
		{
			try
			{
				// Creating the grid
				_view			= new WebPagesLightsOmzGridEx(_name, _imageList);
				if (_data.Pages.Count > 0)
				{
					_view.SetData(_data.Pages[0].Items);
				}

				ItemManager = new BTItemManager(BTItemManager.VisibleButtons.AddButton |
					BTItemManager.VisibleButtons.RemoveButton |
					BTItemManager.VisibleButtons.RemoveAllButton |
					BTItemManager.VisibleButtons.AddTabButton |
					BTItemManager.VisibleButtons.RemoveTabButton |
					BTItemManager.VisibleButtons.RenameTabButton |
					BTItemManager.VisibleButtons.MoveUpButton |
					BTItemManager.VisibleButtons.MoveDownButton);
				PageManager = new BTPageManager();
				ItemManager.SetToolTipTexts(Lang.itemManager_light_add_toolTip, string.Empty, Lang.itemManager_light_remove_toolTip, Lang.itemManager_light_removeAll_toolTip, Lang.itemManager_addPage_toolTip, Lang.itemManager_removePage_toolTip, Lang.itemManager_renamePage_toolTip, string.Empty, Lang.itemManager_moveUp_toolTip, Lang.itemManager_moveDown_toolTip);
				AppHelper.TreeManager.SetTreeNodeElementNumber(this, Lang.treeView_lights, _data.Pages.Count);
				InitPageManager();
				UpdateItemManager();

				AssignEventhandlers();

				// Attached after the base handlers, and like them, each call of BuildNode adds
				// another subscription.
				ItemManager.MoveUpClick += new BTItemManager.EventHandler(ItemManager_MoveUpClick);
				ItemManager.MoveDownClick += new BTItemManager.EventHandler(ItemManager_MoveDownClick);

				PageManager.PageMoved += new BTPageManager.PageMovedEventHandler(PageManager_PageMoved);
				// Lets the user drag tabs, which raises PageMoved.
				PageManager.CanReorderTabs = true;

				// Populating the grid
				_view.Draw(_nodeAtt.Label);

			}
			catch
			{
				ExceptionManager.Manage(new BTException((int)ErrorCodes.unableToBuildNode), "[WebPagesLightsOmzNode][BuildNode]");
			}
		}

		private void PageManager_PageMoved(object sender, DevComponents.DotNetBar.TabStripTabMovedEventArgs e)
		{
			// Reorders _data.Pages to match the dragged tab, passing the new index before the old
			// one, then binds the grid to the page now at the new index.
			_data.MovePage(e.NewIndex, e.OldIndex);
			_view.SetData(_data.Pages[e.NewIndex].Items);
			_view.Draw(_nodeAtt.Label);
			AppHelper.GetProject().ReportModifications();

		}

		private void ItemManager_MoveDownClick(object sender, EventArgs e)
		{
			// With no selected row there is nothing to move; only the first selected row is used.
			if (((GridEX)_view).SelectedItems.Count == 0)
			{
				return;
			}
			Light selectedLight = (Light)((GridEX)_view).SelectedItems[0].GetRow().DataRow;
			
			int oldSelectedElementIndex = ((GridEX)_view).SelectedItems[0].Position;
		
			
			bool resultOk = _data.Pages[PageManager.SelectedPageIndex].MoveDownLight(selectedLight);
			// A false result from the page means the light was not moved, so the grid and the
			// selection stay as they were.
			if (!resultOk)
			{
				return;
			}
			((BTGridEx)_view).Refetch();
			((GridEX)_view).SelectedItems.Clear();
			((GridEX)_view).SelectedItems.Add(oldSelectedElementIndex + 1);
			AppHelper.GetProject().ReportModifications();
			UpdateItemManager();
			
		}

		private void ItemManager_MoveUpClick(object sender, EventArgs e)
		{
			if (((GridEX)_view).SelectedItems.Count == 0)
			{
				return;
			}
			Light selectedLight = (Light)((GridEX)_view).SelectedItems[0].GetRow().DataRow;
			
			int oldSelectedElementIndex = ((GridEX)_view).SelectedItems[0].Position;
		
			
			bool resultOk = _data.Pages[PageManager.SelectedPageIndex].MoveUpLight(selectedLight);
			if (!resultOk)
			{
				return;
			}
			((BTGridEx)_view).Refetch();
			((GridEX)_view).SelectedItems.Clear();
			((GridEX)_view).SelectedItems.Add(oldSelectedElementIndex - 1);
			AppHelper.GetProject().ReportModifications();
			UpdateItemManager();
		}

		
	}
}
