/*
 * Builds and manages the tree node that edits lights grouped into pages. InitNode takes the lights
 * section of the current project, and BuildNode then creates the grid view, a page tab manager and
 * an item button bar and wires their events. Each button handler changes the page list or the
 * lights of the selected page in the project data, refreshes the grid, reports the project as
 * modified and calls UpdateItemManager to set the buttons from the new counts. The selected page
 * index in PageManager links the tabs to _data.Pages, and the handlers read it before indexing the
 * data. InitNode must run before BuildNode, and BuildNode before DrawNode.
 */
using System;
using System.Windows.Forms;
using CalraVia.Configurators.Common.Entities;
using CalraVia.Configurators.Common.Entities.Misc;
using CalraVia.Configurators.Common.Entities.WebPages;
using CalraVia.Core;
using CalraVia.Core.Exceptions;
using CalraVia.Core.Validation;
using CalraVia.GUI.CommonComponents.Grids;
using CalraVia.GUI.CommonComponents.Grids.GridEXes;
using CalraVia.GUI.CommonComponents.Grids.Misc;
using Janus.Windows.GridEX;
using Janus.Windows.GridEX.EditControls;
using calravia.WSConfig.Common.StaticManagers;
using calravia.WSConfig.Configurator.Project;
using calravia.WSConfig.Configurator.Nodes;
using calravia.WSConfig.Configurator.Resources.Languages;
using calravia.WSConfig.Configurator.StaticManagers;
using calravia.WSConfig.Configurator.Utilities;

namespace calravia.WSConfig.Configurator.Nodes
{
	internal class WebPagesLightsNode : BTTreeNode
	{
		/// <summary>
		/// Lights section of the project, set by InitNode. Its Pages list is indexed in step with
		/// the tabs of PageManager.
		/// </summary>
		protected WSConfigProject.LightsNode _data;

		private const int _minItemNumberOnPage			= 1;
		/// <summary>
		/// UpdateItemManager disables adding lights once the selected page holds this many items.
		/// </summary>
		private const int _maxItemNumberOnPage			= 10;
		private const int _minPageNumber				= 0;	
		/// <summary>
		/// UpdateItemManager disables adding pages once the page count equals this value.
		/// </summary>
		private const int _maxPageNumber				= 9;	
		private const string _name						= "lights";
		private const string _imageKey					= "lights";

		protected BTItemManager ItemManager { get; set; }
		protected BTPageManager PageManager { get; set; }

		#region Constructors
		/// <summary>
		/// The same key names the node and picks its tree image.
		/// </summary>
		internal WebPagesLightsNode() : base(_name, Lang.treeView_lights, _imageKey, AppHelper.TreeManager.GetTreeImage(_imageKey))
		{
		}
		#endregion


		/// <summary>
		/// Restituisce la view associata a questo nodo
		/// </summary>
		internal override IBTView View
		{
			get
			{
				return _view;
			}
		}


		/// <summary>
		/// Restituisce gli attributi di questo nodo
		/// </summary>
		internal override NodeAttributes GetNodeAttributes()
		{
			return _nodeAtt;
		}


		/// <summary>
		/// Implements the abstract method to prepare this node
		/// </summary>
		internal override void InitNode()
		{
			try 
			{
				_data				= AppHelper.GetProject().Lights;
			}
			catch(Exception ex) 
			{
				LogManager.LogException(ex, "[WebPagesLightsNode][InitNode]");
				// A failure is logged with the original exception and replaced by a BTException
				// that carries only the error code.
				throw new BTException((int)ErrorCodes.unableToInitNode);
			}
		}


		/// <summary>
		/// Implements the abstract method to build this node
		/// </summary>
		internal override void BuildNode()
		{
			try
			{
				// Creating the grid
				_view			= new WebPagesLightsGridEx(_name, _imageList);
				// A project with no pages leaves the grid without data; otherwise the first page
				// is shown, matching the selection that InitPageManager makes.
				if(_data.Pages.Count > 0)
				{
					_view.SetData(_data.Pages[0].Items);
				}	

				ItemManager = new BTItemManager(BTItemManager.VisibleButtons.AddButton | 
					BTItemManager.VisibleButtons.RemoveButton | 
					BTItemManager.VisibleButtons.RemoveAllButton | 
					BTItemManager.VisibleButtons.AddTabButton | 
					BTItemManager.VisibleButtons.RemoveTabButton | 
					BTItemManager.VisibleButtons.RenameTabButton);
				PageManager = new BTPageManager();
				ItemManager.SetToolTipTexts(Lang.itemManager_light_add_toolTip, string.Empty, Lang.itemManager_light_remove_toolTip, Lang.itemManager_light_removeAll_toolTip, Lang.itemManager_addPage_toolTip, Lang.itemManager_removePage_toolTip, Lang.itemManager_renamePage_toolTip, string.Empty);
				AppHelper.TreeManager.SetTreeNodeElementNumber(this, Lang.treeView_lights, _data.Pages.Count);
				// Tabs are filled before UpdateItemManager, which reads the selected page index.
				// They are also filled before AssignEventhandlers, so selecting page 0 during
				// setup does not reach _pageManager_SelectedIndexChanged.
				InitPageManager();
				UpdateItemManager();

				AssignEventhandlers();


				// Populating the grid
				_view.Draw(_nodeAtt.Label);

			}
			catch
			{
				// A failure while building is reported through ExceptionManager and not rethrown,
				// so any members assigned before the failure stay as they are.
				ExceptionManager.Manage(new BTException((int)ErrorCodes.unableToBuildNode), "[WebPagesLightsNode][BuildNode]");
			}
		}


		/// <summary>
		/// Subscribes the node's handlers to the item bar and the page tabs. Each call adds another
		/// subscription, so calling it twice makes each click run its handler twice.
		/// </summary>
		protected void AssignEventhandlers()
		{
			ItemManager.AddClick        += new BTItemManager.EventHandler(_itemManager_AddClick);
			ItemManager.RemoveClick     += new BTItemManager.EventHandler(_itemManager_RemoveClick);
			ItemManager.RemoveAllClick  += new BTItemManager.EventHandler(_itemManager_RemoveAllClick);
			ItemManager.AddPageClick    += new BTItemManager.EventHandler(_itemManager_AddPageClick);
			ItemManager.RemovePageClick += new BTItemManager.EventHandler(_itemManager_RemovePageClick);
			ItemManager.RenamePageClick += new BTItemManager.EventHandler(_itemManager_RenamePageClick);
			PageManager.SelectedIndexChanged += new BTPageManager.EventHandler(_pageManager_SelectedIndexChanged);
		}


		private void _itemManager_AddClick(object sender, EventArgs e)
		{			
			// Only OMZ lights data gets an address: the first free output address across the
			// project's web pages. Both branches name the light from the item count plus one, so a
			// page holding 3 lights gets a new light described with 4.
			if(_data is WSConfigProject.LightsOmzNode)
			{
				Light newLight = new Light(Lang.description_lightsFormat(_data.Pages[PageManager.SelectedPageIndex].Items.Count + 1));
				newLight.Address = AppHelper.GetProject().WebPages.GetFirstFreeAddress(CalraVia.Configurators.Common.Entities.WebPages.OmzAddressTypes.Output);
				_data.Pages[PageManager.SelectedPageIndex].AddLight(newLight);
			}
			else
			{
				Light newLight = new Light(Lang.description_lightsFormat(_data.Pages[PageManager.SelectedPageIndex].Items.Count + 1));
				_data.Pages[PageManager.SelectedPageIndex].AddLight(newLight);
			}
			((BTGridEx)_view).Refetch();
			AppHelper.GetProject().ReportModifications();
			UpdateItemManager();
		}


		private void _itemManager_RemoveClick(object sender, EventArgs e)
		{
            // Deleting through the grid is allowed only inside this handler, and the finally block
            // turns it off again even when Delete throws. Delete acts on the rows currently
            // selected in the grid.
            try
            {
   				((BTGridEx)_view).AllowDelete = InheritableBoolean.True;
                ((BTGridEx) _view).Delete();
				AppHelper.GetProject().ReportModifications();
				UpdateItemManager();
            }
            finally
            {
            	((BTGridEx)_view).AllowDelete = InheritableBoolean.False;
            }			
		}


		private void _itemManager_RemoveAllClick(object sender, EventArgs e)
		{
			// Asks for confirmation first; answering No leaves the page untouched.
			if (MessageBox.Show(Lang.mainForm_message_confirmCancel, AppAttributes.SoftwareFriendlyName, MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.Yes)
			{
				try
				{
					((BTGridEx) _view).AllowDelete = InheritableBoolean.True;
					// Every row position is added to the selection, so one Delete call removes all
					// lights of the shown page.
					foreach(GridEXRow row in ((BTGridEx) _view).GetRows())
					{
						((BTGridEx) _view).SelectedItems.Add(row.Position);
					}
					((BTGridEx) _view).Delete();
					AppHelper.GetProject().ReportModifications();
					UpdateItemManager();
				}
				finally
				{
					((BTGridEx)_view).AllowDelete = InheritableBoolean.False;
				}
			}
			
		}


		private void _itemManager_AddPageClick(object sender, EventArgs e)
		{
			// The new page is added to both the data and the tabs. The selected page's items are
			// then bound to the grid, and the add handler inserts a first light, so the page
			// starts with one item and its Remove buttons start disabled.
			_data.AddPage(Lang.genericText_page);
			PageManager.AddPage(Lang.genericText_page);
			_view.SetData(_data.Pages[PageManager.SelectedPageIndex].Items);
			_itemManager_AddClick(this, null);
			_view.Draw(_nodeAtt.Label);
			((BTGridEx)_view).Refetch();
			AppHelper.GetProject().ReportModifications();
			UpdateItemManager();
			// The tree label shows the page count, so it is refreshed after the page list changes.
			AppHelper.TreeManager.SetTreeNodeElementNumber(this, Lang.treeView_lights, _data.Pages.Count);
		}

	
		private void _itemManager_RemovePageClick(object sender, EventArgs e)
		{
			// The data page is removed at the selected tab's index before the tab itself is
			// removed, which keeps _data.Pages and the tabs aligned.
			_data.RemovePage(PageManager.SelectedPageIndex);
			PageManager.RemovePage();
			// The grid is unbound and redrawn empty only when the last page is gone. When pages
			// remain, the grid is not rebound here.
			if(_data.Pages.Count == 0)
			{
				_view.SetData(null);
				_view.Draw(_nodeAtt.Label);
				((BTGridEx)_view).Refetch();
			}
			AppHelper.GetProject().ReportModifications();
			UpdateItemManager();
			AppHelper.TreeManager.SetTreeNodeElementNumber(this, Lang.treeView_lights, _data.Pages.Count);
		}


		private void _itemManager_RenamePageClick(object sender, EventArgs e)
		{
			PageNameForm pageForm = new PageNameForm(PageManager.SelectedPageName, false);
			pageForm.ShowDialog();
			// Cancelling the dialog leaves both the data and the tab name unchanged and reports no
			// modification.
			if(pageForm.DialogResult == DialogResult.Cancel)
			{
				return;
			}
			_data.Pages[PageManager.SelectedPageIndex].Description = pageForm.PageName;
			PageManager.RenameSelectedPage(pageForm.PageName);
			AppHelper.GetProject().ReportModifications();
		}


		private void _pageManager_SelectedIndexChanged(object sender, PageManagerEventArgs e)
		{
			// An index of -1 means no tab is selected. The grid then keeps its previous data, but
			// it is still redrawn and the buttons are still updated.
			if(PageManager.SelectedPageIndex != -1)
			{
				_view.SetData(_data.Pages[PageManager.SelectedPageIndex].Items);
			}
			_view.Draw(_nodeAtt.Label);
			UpdateItemManager();
		}


		/// <summary>
		/// Puts the relevant view element in the working area
		/// </summary>
		internal override void DrawNode()
		{
			try
			{
				_view.Draw(_nodeAtt.Label);
				// The grid goes in row 0, the page tabs in row 1 and the item buttons in row 2,
				// each across the full width.
				AppHelper.AreaManager.DrawGrid(_view, 0, 0, BTAreaManager.CellSpan.Full);
				AppHelper.AreaManager.DrawPageManager(PageManager, 0, 1, BTAreaManager.CellSpan.Full);
				AppHelper.AreaManager.DrawItemManager(ItemManager, 0, 2, BTAreaManager.CellSpan.Full);
			}
			catch
			{
				ExceptionManager.Manage(new BTException((int)ErrorCodes.unableToDrawNode), "[WebPagesLightsNode][DrawNode]");
			}
		}


		protected void InitPageManager()
		{
			// Adds one tab per data page in the same order, so tab index i stands for
			// _data.Pages[i].
			foreach (LightsInnerWebPage page in _data.Pages)
			{
				PageManager.AddPage(page.Description);
			}
			if(_data.Pages.Count > 0)
			{
				PageManager.SelectedPageIndex = 0;
			}
		}


		protected void UpdateItemManager()
		{
			// The page buttons start enabled and are then narrowed by the page count, while the
			// item buttons depend on the selected page.
			ItemManager.SetAddPageButtonEnabling(true);
			ItemManager.SetRemovePageButtonEnabling(true);
			ItemManager.SetRenamePageButtonEnabling(PageManager.SelectedPageIndex != -1 && _data.Pages.Count != 0);

			// With 0 pages, only Add page stays on, and the else branch turns all item buttons
			// off. With 9 pages, Add page goes off.
			if(_data.Pages.Count == 0)
			{
				ItemManager.SetAddPageButtonEnabling(true);
				ItemManager.SetRemovePageButtonEnabling(false);
			}
			else if(_data.Pages.Count == _maxPageNumber)
			{
				ItemManager.SetAddPageButtonEnabling(false);
				ItemManager.SetRemovePageButtonEnabling(true);
			}
			if(PageManager.SelectedPageIndex != -1 && _data.Pages.Count != 0)
			{
				ItemManager.SetAddButtonEnabling(true);
				ItemManager.SetAdd2ButtonEnabling(true);
				ItemManager.SetRemoveButtonsEnabling(true);
				// A page with a single light cannot lose it, so Remove and Remove all are off; a
				// page with 10 lights has Add off. In other cases Move up and Move down keep the
				// state set by an earlier call.
				if(_data.Pages[PageManager.SelectedPageIndex].Items.Count == 1)
				{
					ItemManager.SetAddButtonEnabling(true);
					ItemManager.SetAdd2ButtonEnabling(true);
					ItemManager.SetMoveUpButtonEnabling(true);
					ItemManager.SetMoveDownButtonEnabling(true);
					ItemManager.SetRemoveButtonsEnabling(false);
				}
				else if (_data.Pages[PageManager.SelectedPageIndex].Items.Count == _maxItemNumberOnPage)
				{
					ItemManager.SetAddButtonEnabling(false);
					ItemManager.SetAdd2ButtonEnabling(false);
					ItemManager.SetRemoveButtonsEnabling(true);
				}
			}
			else
			{
				ItemManager.SetAddButtonEnabling(false);
				ItemManager.SetAdd2ButtonEnabling(false);
				ItemManager.SetMoveUpButtonEnabling(false);
				ItemManager.SetMoveDownButtonEnabling(false);
				ItemManager.SetRemoveButtonsEnabling(false);
			}
		}


		internal override bool CheckValidity(ValidityCheckModes validityCheckMode, out CalraVia.Core.Validation.NodeListValidation.NodeStatus nodeStatus)
		{
			try
			{
				// calling the view (grid) validity method
				return _view.CheckValidity(validityCheckMode, out nodeStatus);
			}
			catch (Exception ex)
			{
				LogManager.LogException(ex, "[WebPagesLightsNode][DoCrossChecks]");
				throw new BTException((int)ErrorCodes.unableToCheckNode);
			}
		}


		/// <summary>
		/// This node declares no dependencies on other nodes.
		/// </summary>
		internal override void DefineNodeDependencies()
		{
		}
	}
}
