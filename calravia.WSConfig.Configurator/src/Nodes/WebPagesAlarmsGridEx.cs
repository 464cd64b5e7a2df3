/*
 * Shows a list of Alarm objects in a Janus grid with three columns: a type icon, an editable
 * description, and a parameters cell that opens AlarmsForm from its ellipsis button. SetData
 * stores the list and Draw binds it, so SetData must run first. _lockDraw holds back per-row
 * formatting while the grid is being rebound. Description edits are checked before the project is
 * told of a change. For AlarmsOmzNode only, clicking the Description or Params header sorts the
 * bound list in place, with a separate toggled order kept for each of the two columns.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using CalraVia.Configurators.Common.Entities.WebPages;
using CalraVia.Core;
using CalraVia.Core.Exceptions;
using CalraVia.Core.Validation;
using CalraVia.GUI.CommonComponents.Grids;
using Janus.Windows.GridEX;
using calravia.WSConfig.Configurator.Project;
using static calravia.WSConfig.Configurator.Project.WSConfigProject;
using calravia.WSConfig.Configurator.Resources;
using calravia.WSConfig.Configurator.Resources.Languages;
using calravia.WSConfig.Configurator.StaticManagers;
using calravia.WSConfig.Configurator.Utilities;

namespace calravia.WSConfig.Configurator.Nodes
{
	/// <summary>
	/// Web pages alarms grid ex.
	/// </summary>
	internal class WebPagesAlarmsGridEx : WSGridEx
	{
		/// <summary>
		/// Node value.
		/// </summary>
		private List<Alarm> _nodeValue;

		/// <summary>
		/// Lock draw.
		/// </summary>
		private bool _lockDraw;

		/// <summary>
		/// Alarms node.
		/// </summary>
		private readonly AlarmsNode _alarmsNode;

		/// <summary>
		/// Sort orders.
		/// </summary>
		private SortOrder _descSortOrder, _addressSortOrder;



		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="nodeName">node name</param>
		/// <param name="imageList">node image list</param>
		/// <param name="alarmsNode">alarms node</param>
		internal WebPagesAlarmsGridEx(string nodeName, ImageList imageList, AlarmsNode alarmsNode) : base(nodeName, imageList)
		{ this._alarmsNode = alarmsNode; }



		/// <summary>
		///  Sets data.
		/// </summary>
		/// <param name="data">data</param>
		public override void SetData(object data)
		{
			// The as cast does not throw on a wrong type; it yields null, and Draw then clears the
			// grid instead of binding it.
			try
			{ this._nodeValue = data as List<Alarm>; }
			catch (Exception e)
			{
				calravia.WSConfig.Common.StaticManagers.LogManager.LogException(e, "[WebPagesAlarmsGridEx][SetData]");
				throw new BTException((int)ErrorCodes.unableToSetValueNode);
			}
		}

		/// <summary>
		/// Draws content.
		/// </summary>
		/// <param name="nodeLabel">node label</param>
		public override void Draw(string nodeLabel)
		{
			try
			{
				// While this flag is set, OnFormattingRow returns early, so rows are not formatted
				// during rebinding and column setup. The finally block clears it even when binding
				// fails, then repaints.
				this._lockDraw = true;
				if (this._nodeValue != null)
				{
					// The list itself is bound, not a copy, so edits in the grid and the in-place
					// sorts in OnColumnHeaderClick change the project's alarms directly.
					this.SetDataBinding(this._nodeValue, "");
					// Builds columns from the bound data; FormatGrid then looks them up by name,
					// so it must run after this.
					this.RetrieveStructure();
					this.FormatGrid();
					this.RootTable.Caption = nodeLabel;
					this.RootTable.ImageIndex = 0;
				}
				else
				{ this.ClearStructure(); }
			}
			catch (Exception e)
			{
				calravia.WSConfig.Common.StaticManagers.LogManager.LogException(e, "[WebPagesAlarmsGridEx][Draw]");
				throw new BTException((int)ErrorCodes.unableToDrawView);
			}
			finally
			{
				this._lockDraw = false;
				this.Refresh();
			}
		}

		/// <summary>
		/// Formats grid.
		/// </summary>
		private void FormatGrid()
		{
			// Type and Params are added here as extra columns; their cell contents are set for
			// each row in OnFormattingRow.
			GridEXColumn columnIcon = new GridEXColumn("Type");
			this.RootTable.Columns["Description"].Visible = true;
			// Number stays hidden; its value reaches the user through the Params text.
			this.RootTable.Columns["Number"].Visible = false;
			GridEXColumn columnParams = new GridEXColumn("Params");
			this.RootTable.Columns.AddRange(new GridEXColumn[] { columnIcon, columnParams });
			this.RootTable.Columns["Type"].Caption = Lang.genericText_type;
			this.RootTable.Columns["Description"].Caption = Lang.genericText_description;
			// The Params header reads "address" for AlarmsOmzNode and "parameters" for every other
			// alarms node.
			this.RootTable.Columns["Params"].Caption = this._alarmsNode is AlarmsOmzNode ? Lang.genericText_address : Lang.genericText_parameters;
			this.RootTable.Columns["Type"].Width = 5;
			this.RootTable.Columns["Description"].Width = 30;
			this.RootTable.Columns["Params"].Width = 30;
			this.RootTable.Columns["Type"].Position = 0;
			this.RootTable.Columns["Description"].Position = 1;
			this.RootTable.Columns["Params"].Position = 2;
			this.RootTable.Columns["Type"].EditType = EditType.NoEdit;
			this.RootTable.Columns["Description"].EditType = EditType.TextBox;
			// Descriptions are cut to 25 characters at entry; OnUpdatingCell checks their content.
			this.RootTable.Columns["Description"].MaxLength = 25;
			this.RootTable.Columns["Params"].ButtonStyle = ButtonStyle.Ellipsis;
			// The ellipsis shows only in the current cell, and clicking it raises
			// OnColumnButtonClick.
			this.RootTable.Columns["Params"].ButtonDisplayMode = CellButtonDisplayMode.CurrentCell;
			this.RootTable.Columns["Params"].TextAlignment = TextAlignment.Center;
		}

		/// <summary>
		/// On formatting row.
		/// </summary>
		/// <param name="e">args</param>
		protected override void OnFormattingRow(RowLoadEventArgs e)
		{
			base.OnFormattingRow(e);
			// Skipped while Draw holds the lock, as explained above.
			if (this._lockDraw)
			{ return; }
			// Changes parameters .
			e.Row.Cells["Params"].Text = AppHelper.GetProject().Alarms.GetDescriptionFromParams(e.Row.DataRow as Alarm);

			//Generic texts.
			GridEXFormatStyle formatStyle = new GridEXFormatStyle();
			formatStyle.ImageHorizontalAlignment = ImageHorizontalAlignment.Center;
			e.Row.Cells["Type"].FormatStyle = formatStyle;
			// Auxiliary rows get the auxiliary icon; every other alarm gets the zone icon.
			if (e.Row.DataRow is Auxiliary)
			{ e.Row.Cells["Type"].Image = GenericRes.auxiliary; }
			else
			{ e.Row.Cells["Type"].Image = GenericRes.alarmZone; }
		}

		/// <summary>
		/// On updating cell.
		/// </summary>
		/// <param name="e">args</param>
		protected override void OnUpdatingCell(UpdatingCellEventArgs e)
		{
			base.OnUpdatingCell(e);
			// An unchanged value neither runs validation nor marks the project as modified.
			if (object.Equals(e.Value, e.InitialValue))
			{ return; }
			if (e.Column == this.RootTable.Columns["Description"])
			{
				// A value is rejected if the validator fails it or if it is blank after trimming;
				// "   " is restored to its initial value and no change is reported.
				if (!Validator.CheckGenericDescription(e.Value.ToString()) || e.Value.ToString().Trim() == string.Empty)
				{
					MessageBox.Show(Lang.genericText_message_descriptionNotValid, AppAttributes.SoftwareFriendlyName, MessageBoxButtons.OK, MessageBoxIcon.Hand);
					e.Value = e.InitialValue;
					return;
				}
			}
			// Any other accepted edit, in any column, also marks the project as modified.
			AppHelper.GetProject().ReportModifications();
		}

		/// <summary>
		/// On cell value changed.
		/// </summary>
		/// <param name="e">args</param>
		protected override void OnCellValueChanged(ColumnActionEventArgs e)
		{
			base.OnCellValueChanged(e);
			// Only checkbox columns push their value into the data at once; other columns commit
			// through the normal update path.
			if (e.Column.EditType == EditType.CheckBox)
			{ this.UpdateData(); }
		}

		/// <summary>
		/// When button is clicked.
		/// </summary>
		/// <param name="e">event args</param>
		protected override void OnColumnButtonClick(ColumnActionEventArgs e)
		{
			base.OnColumnButtonClick(e);
			// The dialog edits the selected row's Alarm in place. Its third argument is true for
			// AlarmsOmzNode or when the "alarmsF453" entity is enabled.
			AlarmsForm alarmsCoversForm = new AlarmsForm((Alarm)this.SelectedItems[0].GetRow().DataRow, this._alarmsNode, (this._alarmsNode is AlarmsOmzNode ||
				Utilities.GenericUtilities.CheckIfEntityEnabled("alarmsF453")));
			alarmsCoversForm.ShowDialog();
			// On Cancel nothing is reported and the grid is not refreshed.
			if (alarmsCoversForm.DialogResult == DialogResult.Cancel)
			{ return; }
			//Updatind description with the possible new number.
			if ((Alarm)this.SelectedItems[0].GetRow().DataRow is Auxiliary)
			{ ((Alarm)this.SelectedItems[0].GetRow().DataRow).Description = this._alarmsNode.GetDefaultDescriptionFromNumber(int.Parse(((Alarm)this.SelectedItems[0].GetRow().DataRow).Number)); }

			AppHelper.GetProject().ReportModifications();
			this.Refresh();
		}

		/// <summary>
		/// Validity check.
		/// </summary>
		/// <param name="validityCheckMode">validity check mode</param>
		/// <param name="nodeStatus">node status</param>
		/// <returns>true if any change has been done</returns>
		public override bool CheckValidity(ValidityCheckModes validityCheckMode, out CalraVia.Core.Validation.NodeListValidation.NodeStatus nodeStatus)
		{
			// Only resets the current status. No row is ever flagged here, and the method always
			// returns true.
			nodeStatus = this.CurrentNodeStatus;
			if (validityCheckMode == ValidityCheckModes.All)
			{ nodeStatus.ResetAll(); }
			else
			{ nodeStatus.ResetDependent(); }
			return true;
		}

		/// <summary>
		/// On column header click.
		/// </summary>
		/// <param name="e">args</param>
		protected override void OnColumnHeaderClick(ColumnActionEventArgs e)
		{
			base.OnColumnHeaderClick(e);
			// Other node types keep the base header-click behaviour and do no custom sorting.
			if (!(this._alarmsNode is AlarmsOmzNode))
			{ return; }
			//Check columns to be changed.
			if (e.Column != this.RootTable.Columns["Description"] &&
				e.Column != this.RootTable.Columns["Params"])
			{ return; }
			//First reset sorting.
			foreach (GridEXColumn col in this.RootTable.Columns)
			{ col.SortIndicator = SortIndicator.None; }
			//Sort and reimposte.
			if (e.Column == this.RootTable.Columns["Description"])
			{
				// The stored order is switched before sorting because CompareDesc reads this
				// field. The Params order keeps its own last state.
				this._descSortOrder = this.SwitchSortOrder(this._descSortOrder);
				// List.Sort reorders the project's list itself. That is why a sort is reported as
				// a modification below.
				this._nodeValue.Sort(this.CompareDesc);
				this.RootTable.Columns["Description"].SortIndicator = this._descSortOrder == SortOrder.Ascending ? SortIndicator.Ascending : SortIndicator.Descending;
			}
			if (e.Column == this.RootTable.Columns["Params"])
			{
				this._addressSortOrder = this.SwitchSortOrder(this._addressSortOrder);
				this._nodeValue.Sort(this.CompareAddress);
				this.RootTable.Columns["Params"].SortIndicator = this._addressSortOrder == SortOrder.Ascending ? SortIndicator.Ascending : SortIndicator.Descending;
			}
			// Refreshes grid.
			this.Refetch();
			// Refetch reloads the rows in the new order; the change is then reported, since the
			// saved alarm order has changed.
			AppHelper.GetProject().ReportModifications();
		}

		/// <summary>
		/// Compare desc.
		/// </summary>
		/// <param name="x">x</param>
		/// <param name="y">y</param>
		/// <returns>compare result</returns>
		private int CompareDesc(Alarm x, Alarm y)
		{
			// For descending order the operands are swapped rather than the result negated.
			if (this._descSortOrder == SortOrder.Ascending)
			{ return x.Description.CompareTo(y.Description); }
			else
			{ return y.Description.CompareTo(x.Description); }
		}

		/// <summary>
		/// Compare address.
		/// </summary>
		/// <param name="x">x</param>
		/// <param name="y">y</param>
		/// <returns>compare result</returns>
		private int CompareAddress(Alarm x, Alarm y)
		{
			// Both Number strings and the current address order are handed to CompareAddresses,
			// which decides the direction.
			return CompareAddresses(x.Number, y.Number, this._addressSortOrder);
		}

	}
}
