/*
 * Shows a list of lights in a Janus GridEX with description, omz address, command type and dimmer
 * columns, and checks each edit before keeping it. Draw binds the list and rebuilds the columns
 * with FormatGrid while _lockDraw stops per-row formatting. After that, OnFormattingRow fills the
 * unbound "Params" cell from each Light's omz number. OnEditingCell loads that number into the
 * editor, and OnUpdatingCell checks descriptions and checks addresses and types against the
 * project, putting back the old value when a check fails. Clicking the Description or Params
 * header toggles that column's order, sorts the bound list in place and refetches the rows.
 */
using System;
using System.Windows.Forms;

using Janus.Windows.GridEX;
using Janus.Data;

using CalraVia.Core;
using CalraVia.Core.Exceptions;
using CalraVia.Core.Validation;
using CalraVia.GUI.Template.Forms;
using CalraVia.GUI.CommonComponents;
using CalraVia.Configurators.Common.Entities;
using CalraVia.Configurators.Common.Entities.WebPages;
using CalraVia.GUI.Plugins.Common;
using calravia.WSConfig.Common.StaticManagers;
using calravia.WSConfig.Configurator.Resources.Languages;
using calravia.WSConfig.Configurator.Utilities;

namespace calravia.WSConfig.Configurator.Nodes
{
	/// <summary>
	/// Griglia studiata per WebPages puro, con gestione omz
	/// </summary>
	internal class WebPagesLightsOmzGridEx : WebPagesLightsGridEx
	{
		#region Variables

		/// <summary>
		/// True only while Draw binds and rebuilds the columns, so OnFormattingRow does not touch
		/// the "Params" cell before FormatGrid has added it.
		/// </summary>
		private bool _lockDraw = false;
		
		/// <summary>
		/// One sort order per sortable column, starting at SortOrder's default value; each header
		/// click flips the clicked column's order with SwitchSortOrder.
		/// </summary>
		private SortOrder _descSortOrder;
		private SortOrder _addressSortOrder;

		#endregion

		#region Costructors

		internal WebPagesLightsOmzGridEx(string nodeName, ImageList imageList) : base(nodeName, imageList)
		{
			// Adds images to the shared ImageList under the keys that the Dimmer value list items
			// use in FormatGrid.
			base.ImageList.Images.Add("disabled", calravia.WSConfig.Configurator.Resources.GenericRes.disabled);
			base.ImageList.Images.Add("dimmer", calravia.WSConfig.Configurator.Resources.GenericRes.dimmer);
		}

		#endregion

		#region Public methods

		/// <summary>
		/// Binds NodeValue and formats the grid, or clears the grid when there is no list. Any
		/// failure is logged and thrown again as a BTException with the unableToDrawView code.
		/// </summary>
		public override void Draw(string nodeLabel)
		{
			try
			{
				_lockDraw = true;

				if(NodeValue != null)
				{
					SetDataBinding(NodeValue, "");
					
					// FormatGrid looks up the Description, Dimmer and OmzType columns by name, so
					// they must already exist from RetrieveStructure.
					RetrieveStructure();
					FormatGrid();

					RootTable.Caption		= nodeLabel;
					// Uses the first image of the ImageList for the table caption.
					RootTable.ImageIndex	= 0;
				}
				else
					ClearStructure();
			}
			catch(Exception ex)
			{
				LogManager.LogException(ex, "[WebPagesLightsOmzGridEx][Draw]");
				throw new BTException((int)StaticManagers.ErrorCodes.unableToDrawView);
			}
			finally
			{
				// The flag is cleared before Refresh so that formatting during the repaint is not
				// suppressed, even when Draw failed.
				_lockDraw = false;

				Refresh();
			}
		}

		#endregion

		#region Private methods

		private void FormatGrid()
		{
			// Hides every column that RetrieveStructure built, then shows only the ones this grid
			// needs.
			foreach (GridEXColumn column in RootTable.Columns)
				column.Visible = false;

			RootTable.Columns["Description"].Visible	= true;
			RootTable.Columns["Dimmer"].Visible			= true;
			RootTable.Columns["OmzType"].Visible		= true;

			//Colonna fittizia per gestire l'indirizzo omz
			GridEXColumn gridExOmzNumberColumn	= new GridEXColumn("Params");

			// "Params" is not bound to a property. OnFormattingRow writes its text, OnEditingCell
			// loads its editor and OnUpdatingCell saves it into the Light.
			RootTable.Columns.AddRange(new GridEXColumn[] {gridExOmzNumberColumn});

			RootTable.Columns["Description"].Caption	= Lang.genericText_description;
			RootTable.Columns["Params"].Caption			= Lang.genericText_address;
			RootTable.Columns["OmzType"].Caption		= Lang.gridEx_lights_commandType_caption;
			RootTable.Columns["Dimmer"].Caption			= Lang.gridEx_lights_dimmer_caption;

			RootTable.Columns["Description"].Width	= 100;
			RootTable.Columns["OmzType"].Width		= 70;
			RootTable.Columns["Dimmer"].Width		= 70;

			// Description comes first, then address, command type and dimmer.
			RootTable.Columns["Description"].Position	= 1;
			RootTable.Columns["Params"].Position		= 2;
			RootTable.Columns["OmzType"].Position		= 3;
			RootTable.Columns["Dimmer"].Position		= 4;

			RootTable.Columns["Description"].EditType	= EditType.TextBox;
			RootTable.Columns["Description"].MaxLength	= 15;

			RootTable.Columns["Params"].EditType		= EditType.TextBox; //E necessario impostare a TextBox quando si vuole formattare la cella col comando UpdatingCell
			// The mask and MaxLength allow at most eight digit positions with a blank prompt. The
			// numeric range is checked in OnUpdatingCell.
			RootTable.Columns["Params"].InputMask		= "99999999";
			RootTable.Columns["Params"].MaskPrompt		= ' ';
			RootTable.Columns["Params"].MaxLength		= 8;

			RootTable.Columns["OmzType"].EditType		= EditType.DropDownList;
			RootTable.Columns["OmzType"].HasValueList	= true;
			// The drop-down stores an OmzAddressTypes value and shows the localized text, with
			// three choices.
			RootTable.Columns["OmzType"].ValueList.Add(new GridEXValueListItem(OmzAddressTypes.LightChl1, Lang.gridEx_lights_type_list_index1));
			RootTable.Columns["OmzType"].ValueList.Add(new GridEXValueListItem(OmzAddressTypes.LightChl2, Lang.gridEx_lights_type_list_index2));
			RootTable.Columns["OmzType"].ValueList.Add(new GridEXValueListItem(OmzAddressTypes.BcaLight,  Lang.gridEx_lights_type_list_index3));

			RootTable.Columns["Dimmer"].EditType		= EditType.DropDownList;
			RootTable.Columns["Dimmer"].HasValueList	= true;
			// Dimmer values are the strings "0" and "1", each with the image key added in the
			// constructor.
			RootTable.Columns["Dimmer"].ValueList.Add(new GridEXValueListItem("0",  Lang.genericText_notEnabled, "disabled"));
			RootTable.Columns["Dimmer"].ValueList.Add(new GridEXValueListItem("1",  Lang.genericText_enabled,    "dimmer"));
		}

		protected override void OnFormattingRow(RowLoadEventArgs e)
		{
			BaseOnFormattingRow(e);

			if(_lockDraw) return;

			// Every row is cast to Light; the cell shows its omz number as text.
			e.Row.Cells["Params"].Text = ((Light) e.Row.DataRow).GetOmzNumber();
		}

		protected override void OnUpdatingCell(UpdatingCellEventArgs e)
		{
			BaseOnUpdatingCell(e);

			//Non agisco sul db se non ho cambiato effettivamente qualcosa
			if(object.Equals(e.Value, e.InitialValue))
				return;

			// An empty, whitespace-only or invalid description is refused with a message, and the
			// cell goes back to its initial value.
			if(e.Column == RootTable.Columns["Description"])
			{
				if((!Validator.CheckGenericDescription(e.Value.ToString()) || e.Value.ToString().Trim() == string.Empty))
				{
					MessageBox.Show(Lang.genericText_message_descriptionNotValid, AppAttributes.SoftwareFriendlyName, MessageBoxButtons.OK, MessageBoxIcon.Error);
					e.Value  = e.InitialValue;
					return;
				}
			}

			// A new command type is refused when the selected light's current omz number is
			// already used with that type.
			if(e.Column == RootTable.Columns["OmzType"])
				if(AppHelper.GetProject().WebPages.CheckIfOmzAddressUsed(((Light) SelectedItems[0].GetRow().DataRow).GetOmzNumber(), (OmzAddressTypes) e.Value) && !object.Equals(e.Value, e.InitialValue))
				{
					MessageBox.Show(Lang.mainForm_message_addressAlreadyUsed, AppAttributes.SoftwareFriendlyName, MessageBoxButtons.OK, MessageBoxIcon.Error);
					e.Value = e.InitialValue;
					return;
				}
	
			// The text must parse as an int no greater than UpperLimit3ByteUnsigned; for example
			// "12a" fails to parse and is refused. If it passes and the address is free for the
			// light's current type, it is saved with SetOmzNumber, keeping the existing OmzType.
			if(e.Column == RootTable.Columns["Params"])
			{
				int omzNumber;
				if(!int.TryParse(e.Value.ToString(), out omzNumber) || omzNumber > NumericTextBox.UpperLimit3ByteUnsigned)
				{
					MessageBox.Show(Lang.validator_message_errorFormalAddressFormat(NumericTextBox.LowerLimit3ByteUnsigned, NumericTextBox.UpperLimit3ByteUnsigned), AppAttributes.SoftwareFriendlyName, MessageBoxButtons.OK, MessageBoxIcon.Error);
					e.Value = e.InitialValue;
					return;
				}

				if(AppHelper.GetProject().WebPages.CheckIfOmzAddressUsed(e.Value.ToString(), ((Light) SelectedItems[0].GetRow().DataRow).GetOmzType()) && !object.Equals(e.Value, e.InitialValue))
				{
					MessageBox.Show(Lang.mainForm_message_addressAlreadyUsed, AppAttributes.SoftwareFriendlyName, MessageBoxButtons.OK, MessageBoxIcon.Error);
					e.Value = e.InitialValue;
					return;
				}

				((Light) SelectedItems[0].GetRow().DataRow).SetOmzNumber(e.Value.ToString(), ((Light) SelectedItems[0].GetRow().DataRow).OmzType);
			}

			// Reached only by accepted changes in any column, which are reported as project
			// modifications.
			AppHelper.GetProject().ReportModifications();
		}

		protected override void OnEditingCell(EditingCellEventArgs e)
		{
			base.OnEditingCell(e);

			// The unbound Params cell has no value of its own, so the editor starts from the
			// current row's omz number.
			if(e.Column == RootTable.Columns["Params"])
				e.Value = ((Light) CurrentRow.DataRow).GetOmzNumber();
		}

		#endregion

		#region Events

		protected override void OnColumnHeaderClick(ColumnActionEventArgs e)
		{		
			// Headers other than Description and Params get only the base handling.
			base.OnColumnHeaderClick(e);

			//Se non ho cliccato su una delle intestazioni previste, non mi interessa
			if(e.Column != RootTable.Columns["Description"] && e.Column != RootTable.Columns["Params"])
				return;

			// Clears every indicator so that only the clicked column shows one.
			foreach(GridEXColumn column in RootTable.Columns)
				column.SortIndicator = SortIndicator.None;

			//Gestione ordinamento della lista
			if(e.Column == RootTable.Columns["Description"])
			{
				// The order is flipped before Sort because CompareDesc reads _descSortOrder while
				// it compares.
				_descSortOrder = SwitchSortOrder(_descSortOrder);
				NodeValue.Sort(new Comparison<Light>(CompareDesc));
				RootTable.Columns["Description"].SortIndicator = (_descSortOrder == SortOrder.Ascending ? SortIndicator.Ascending : SortIndicator.Descending);
			}

			if(e.Column == RootTable.Columns["Params"])
			{
				_addressSortOrder = SwitchSortOrder(_addressSortOrder);
				NodeValue.Sort(new Comparison<Light>(CompareAddress));
				RootTable.Columns["Params"].SortIndicator = (_addressSortOrder == SortOrder.Ascending ? SortIndicator.Ascending : SortIndicator.Descending);
			}

			// The bound list was sorted in place, so Refetch reloads the rows in the new order,
			// and the change in order is reported as a modification.
			Refetch();
			AppHelper.GetProject().ReportModifications();
		}

		private int CompareDesc(Light x, Light y)
		{
			// For descending order the operands are swapped, which reverses the string comparison.
			if(_descSortOrder == SortOrder.Ascending)
				return x.Description.CompareTo(y.Description);

			return y.Description.CompareTo(x.Description);
		}

		private int CompareAddress(Light x, Light y)
		{
			// Passes the two omz numbers as strings, with the current order, to the inherited
			// CompareAddresses.
			return CompareAddresses(x.GetOmzNumber(), y.GetOmzNumber(), _addressSortOrder);
		}

		#endregion
	}
}
