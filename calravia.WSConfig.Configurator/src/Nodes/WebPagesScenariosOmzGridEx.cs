/*
 * Shows scenarios for a WebPages-only system, with the PPTScenario Number edited directly as an
 * address. Draw binds the inherited list and applies this class's own layout; this layout adds an
 * unbound "Params" column and has no Type column. The row formatting and update handlers go
 * through the base's BaseOnFormattingRow and BaseOnUpdatingCell, so the parent's icon, parameter
 * description and description check do not run. Edited addresses are checked for range and for
 * reuse as the Scenario omz type before they are stored. Clicking the Description or Params header
 * sorts the list in place.
 */
using System;
using System.Windows.Forms;

using Janus.Windows.GridEX;
using Janus.Data;

using CalraVia.Core;
using CalraVia.Core.Exceptions;
using CalraVia.Core.Validation;
using CalraVia.Configurators.Common.Entities;
using CalraVia.Configurators.Common.Entities.WebPages;
using CalraVia.GUI.Template.Forms;
using CalraVia.GUI.CommonComponents;
using calravia.WSConfig.Common.StaticManagers;
using calravia.WSConfig.Configurator.Resources.Languages;
using calravia.WSConfig.Configurator.Utilities;

namespace calravia.WSConfig.Configurator.Nodes
{
	/// <summary>
	/// Griglia studiata per gestire gli scenari di un impianto "solo WebPages"
	/// </summary>
	internal class WebPagesScenariosOmzGridEx : WebPagesScenariosGridEx
	{
		#region Variables

		/// <summary>
		/// The parent's flag is private, so this grid keeps its own flag to stop Params formatting
		/// while Draw runs.
		/// </summary>
		private bool _lockDraw = false;
		
		/// <summary>
		/// One sort order per sortable column, flipped by SwitchSortOrder on each header click.
		/// </summary>
		private SortOrder _descSortOrder;
		private SortOrder _addressSortOrder;

		#endregion

		#region Constructors

		internal WebPagesScenariosOmzGridEx(string nodeName, ImageList imageList) : base(nodeName, imageList)
		{
		}

		#endregion

		#region Public methods

		/// <summary>
		/// Overridden because the parent's FormatGrid is private and would build the parent's
		/// layout. Failures are logged and thrown again as a BTException.
		/// </summary>
		public override void Draw(string nodeLabel)
		{
			try
			{
				_lockDraw = true;

				if(NodeValue != null)
				{
					SetDataBinding(NodeValue, "");

					RetrieveStructure();
					FormatGrid();

					RootTable.Caption		= nodeLabel;
					RootTable.ImageIndex	= 0;
				}
				else
					ClearStructure();
			}
			catch(Exception ex)
			{
				LogManager.LogException(ex, "[WebPagesScenariosOmzGridEx][Draw]");
				throw new BTException((int)StaticManagers.ErrorCodes.unableToDrawView);
			}
			finally
			{
				_lockDraw = false;
				
				Refresh();
			}
		}
		
		#endregion

		#region Private methods

		private void FormatGrid()
		{
			// Unlike the parent, this does not hide the other columns that RetrieveStructure built
			// first; it only makes sure Description is visible.
			RootTable.Columns["Description"].Visible	= true;
			
			GridEXColumn gridExParamsColumn	= new GridEXColumn("Params");

			RootTable.Columns.AddRange(new GridEXColumn[] {gridExParamsColumn});

			RootTable.Columns["Description"].Caption	= Lang.genericText_description;
			RootTable.Columns["Params"].Caption			= Lang.genericText_address;

			RootTable.Columns["Description"].Width	= 50;

			RootTable.Columns["Description"].Position	= 0;
			RootTable.Columns["Params"].Position		= 1;

			RootTable.Columns["Description"].EditType	= EditType.TextBox;
			RootTable.Columns["Description"].MaxLength	= 15;
			RootTable.Columns["Description"].AllowSort	= true;
			// Allows at most eight digit positions; the range is checked in OnUpdatingCell.
			RootTable.Columns["Params"].EditType		= EditType.TextBox; //E necessario impostare a TextBox quando si vuole formattare la cella col comando UpdatingCell
			RootTable.Columns["Params"].InputMask		= "99999999";
			RootTable.Columns["Params"].MaskPrompt		= ' ';
			RootTable.Columns["Params"].MaxLength		= 8;
		}

		protected override void OnFormattingRow(RowLoadEventArgs e)
		{
			BaseOnFormattingRow(e);

			if(_lockDraw) return;

			// Every row is cast to PPTScenario, and its Number is shown as the address.
			e.Row.Cells["Params"].Text = ((PPTScenario) e.Row.DataRow).Number;
		}

		protected override void OnUpdatingCell(UpdatingCellEventArgs e)
		{
			BaseOnUpdatingCell(e);

			//Non agisco sul db se non ho cambiato effettivamente qualcosa
			if(object.Equals(e.Value, e.InitialValue))
				return;

			// An empty, whitespace-only or invalid description is refused, and the cell is put
			// back.
			if(e.Column == RootTable.Columns["Description"] &&
				(!Validator.CheckGenericDescription(e.Value.ToString()) || e.Value.ToString().Trim() == string.Empty))
			{
				MessageBox.Show(Lang.genericText_message_descriptionNotValid, AppAttributes.SoftwareFriendlyName, MessageBoxButtons.OK, MessageBoxIcon.Error);
				e.Value = e.InitialValue;
				return;
			}
	
			if(e.Column == RootTable.Columns["Params"])
			{
				// The text must parse as an int no greater than UpperLimit3ByteUnsigned and must
				// not already be used as a Scenario omz address. It is then stored in Number as
				// typed, with no padding, so "5" stays "5".
				int address;
				if(!int.TryParse(e.Value.ToString(), out address) || address > NumericTextBox.UpperLimit3ByteUnsigned)
				{
					MessageBox.Show(Lang.validator_message_errorFormalAddressFormat(NumericTextBox.LowerLimit3ByteUnsigned, NumericTextBox.UpperLimit3ByteUnsigned), AppAttributes.SoftwareFriendlyName, MessageBoxButtons.OK, MessageBoxIcon.Error);
					e.Value = e.InitialValue;
					return;
				}

				if(AppHelper.GetProject().WebPages.CheckIfOmzAddressUsed(e.Value.ToString(), OmzAddressTypes.Scenario) && !object.Equals(e.Value, e.InitialValue))
				{
					MessageBox.Show(Lang.mainForm_message_addressAlreadyUsed, AppAttributes.SoftwareFriendlyName, MessageBoxButtons.OK, MessageBoxIcon.Error);
					e.Value = e.InitialValue;
					return;
				}

				((PPTScenario) SelectedItems[0].GetRow().DataRow).Number = e.Value.ToString();
			}

			// Reached only by accepted changes, which are reported as project modifications.
			AppHelper.GetProject().ReportModifications();
		}

		protected override void OnEditingCell(EditingCellEventArgs e)
		{
			base.OnEditingCell(e);

			// The unbound cell has no value of its own, so the editor starts from the current
			// row's Number.
			if(e.Column == RootTable.Columns["Params"])
				e.Value = ((PPTScenario) CurrentRow.DataRow).Number;
		}

		#endregion

		#region Events

		protected override void OnColumnHeaderClick(ColumnActionEventArgs e)
		{		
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
				// Flipped before Sort because the comparers read the order while they compare.
				_descSortOrder = SwitchSortOrder(_descSortOrder);
                NodeValue.Sort(new Comparison<Scenario>(CompareDesc));
				RootTable.Columns["Description"].SortIndicator = (_descSortOrder == SortOrder.Ascending ? SortIndicator.Ascending : SortIndicator.Descending);
			}

			if(e.Column == RootTable.Columns["Params"])
			{
				_addressSortOrder = SwitchSortOrder(_addressSortOrder);
                NodeValue.Sort(new Comparison<Scenario>(CompareAddress));
				RootTable.Columns["Params"].SortIndicator = (_addressSortOrder == SortOrder.Ascending ? SortIndicator.Ascending : SortIndicator.Descending);
			}

			// Refetch shows the list in its new order, and the change in order is reported as a
			// modification.
			Refetch();
			AppHelper.GetProject().ReportModifications();
		}

        private int CompareDesc(Scenario x, Scenario y)
		{
			// For descending order the operands are swapped.
			if(_descSortOrder == SortOrder.Ascending)
				return x.Description.CompareTo(y.Description);

			return y.Description.CompareTo(x.Description);
		}

        /// <summary>
        /// Rows are cast to PPTScenario, so this assumes the list holds only PPT scenarios.
        /// </summary>
        private int CompareAddress(Scenario x, Scenario y)
		{
			// Passes the two Number strings, with the current order, to the inherited
			// CompareAddresses.
			return CompareAddresses(((PPTScenario) x).Number, ((PPTScenario) y).Number, _addressSortOrder);
		}
		#endregion
	}
}
