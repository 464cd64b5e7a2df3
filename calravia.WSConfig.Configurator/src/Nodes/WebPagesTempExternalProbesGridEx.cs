using System;
using System.Collections.Generic;
using System.Windows.Forms;
using CalraVia.Configurators.Common.Entities.WebPages;
using CalraVia.Core.Exceptions;
using CalraVia.Core.Validation;
using CalraVia.GUI.CommonComponents.Grids;
using calravia.WSConfig.Common.StaticManagers;
using static calravia.WSConfig.Configurator.Project.WSConfigProject;
using calravia.WSConfig.Configurator.Resources.Languages;
using calravia.WSConfig.Configurator.Utilities;
using CalraVia.Core.Validation.NodeListValidation;
using Janus.Windows.GridEX;

namespace calravia.WSConfig.Configurator.Nodes
{
	/// <summary>
	/// Grid for external Probes.
	/// </summary>
	internal class WebPagesTempExternalProbesGridEx : WSGridEx
	{
		#region Private Members

		// Members.
		private List<ExternalProbe> _nodeValue;
		/// <summary>
		/// Raised for the whole of Draw so OnFormattingRow skips the zone lookup while the grid is
		/// being rebound; the finally block always clears it again.
		/// </summary>
		private bool _lockDraw;

		/// <summary>
		/// Upper bound passed to the address picker; the lower bound is fixed at 1.
		/// </summary>
		private readonly int _maxNumber;

		/// <summary>
		/// Asked whether a new probe address is already taken before the change is stored.
		/// </summary>
		private readonly TempControlNode _tempControlNode;

		#endregion

		#region Constructors

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="nodeName">Node Name.</param>
		/// <param name="imageList">Image list for icons.</param>
		/// <param name="maxNumber">Maximum number of Probes.</param>
		/// <param name="tempControlNode"></param>
		internal WebPagesTempExternalProbesGridEx(string nodeName, ImageList imageList, int maxNumber, TempControlNode tempControlNode)
			: base(nodeName, imageList)
		{
			this._maxNumber = maxNumber;
			this._tempControlNode = tempControlNode;
		}

		#endregion

		#region Methods
		
		/// <summary>
		/// Set the data for the node.
		/// </summary>
		/// <param name="data">Data.</param>
		public override void SetData(Object data)
		{
			// The "as" cast yields null for data that is not a probe list rather than throwing,
			// and Draw then clears the grid.
			try
			{
				// Set the data.
				this._nodeValue = data as List<ExternalProbe>;
			}
			catch (Exception ex)
			{
				// Log exception.
				LogManager.LogException(ex, "[WebPagesTempExternalProbesGridEx][SetData]");

				// Throw BTException.
				throw new BTException((int)StaticManagers.ErrorCodes.unableToSetValueNode);
			}
		}

		/// <summary>
		/// Draw the bound grid.
		/// </summary>
		/// <param name="nodeLabel">Node label.</param>
		public override void Draw(string nodeLabel)
		{
			try
			{
				// Lock the draw.
				_lockDraw = true;

				// Is the bound grid not null?
				if (_nodeValue != null)
				{
					// Bind the data to gridEx and retrieve the structure.
					SetDataBinding(_nodeValue, "");
					// Must follow SetDataBinding, since FormatGrid looks up columns by name and
					// they exist only once the structure is retrieved.
					RetrieveStructure();

					// Format the grid.
					FormatGrid();

					// Draw caption only for the root node.
					RootTable.Caption = nodeLabel;
					RootTable.ImageIndex = 0;
				}
				else
				{
					// Clear the structure.
					ClearStructure();
				}
			}
			catch (Exception ex)
			{
				// Log exception.
				LogManager.LogException(ex, "[WebPagesTempExternalProbesGridEx][Draw]");

				// Throw BTException.
				throw new BTException((int)StaticManagers.ErrorCodes.unableToDrawView);
			}
			finally
			{
				// Unlock the draw.
				_lockDraw = false;

				// Repaint the grid.
				Refresh();
			}
		}


		/// <summary>
		/// Format the grid.
		/// </summary>
		private void FormatGrid()
		{
			// Set the visibility of the columns.
			RootTable.Columns["Address"].Visible = false;
			RootTable.Columns["Description"].Visible = true;
			// The Params column is unbound: its text is filled per row in OnFormattingRow and its
			// button opens the address picker.
			GridEXColumn paramsColumn = new GridEXColumn("Params");
			RootTable.Columns.AddRange(new[] { paramsColumn });
			RootTable.Columns["SensorAddress"].Visible = false;

			// Set the caption.
			RootTable.Columns["Description"].Caption = Lang.genericText_description;
			// The hidden Address value is shown through Params, so Params carries the address
			// caption.
			RootTable.Columns["Params"].Caption = Lang.genericText_address;
			RootTable.Columns["SensorAddress"].Caption = Lang.genericText_sensorAddress;

			// Set the column width.
			RootTable.Columns["Description"].Width = 60;

			// Set the column position.
			RootTable.Columns["Description"].Position = 1;
			// Position 0 is left to whatever column comes first in the retrieved structure.
			RootTable.Columns["Params"].Position = 2;

			// Set the column edit types.
			RootTable.Columns["Description"].EditType = EditType.TextBox;
			// Matches the 15-character limit of the description mask used for appliances.
			RootTable.Columns["Description"].MaxLength = 15;
			// NoEdit keeps the address from being typed in; it can only be changed through the
			// button, where the duplicate check runs.
			RootTable.Columns["Params"].EditType = EditType.NoEdit;
			RootTable.Columns["Params"].ButtonStyle = Janus.Windows.GridEX.ButtonStyle.Ellipsis;
			RootTable.Columns["Params"].ButtonDisplayMode = Janus.Windows.GridEX.CellButtonDisplayMode.Image;
			RootTable.Columns["Params"].TextAlignment = Janus.Windows.GridEX.TextAlignment.Near;
		}

		/// <summary>
		/// Concrete instancing of the CommonComponents.Grids.BoundBtGridex.OnFormattingRow method.
		/// </summary>
		/// <param name="e">Row load event argument.</param>
		protected override void OnFormattingRow(Janus.Windows.GridEX.RowLoadEventArgs e)
		{
			// Call the base method.
			base.OnFormattingRow(e);

			// Is the draw locked?
			if (_lockDraw)
			{
				// Rows formatted during Draw keep their bound text until the final Refresh formats
				// them again with the lock cleared.
				return;
			}

			// Set the zone description.
			e.Row.Cells["Params"].Text = AppHelper.GetProject().TempControl.GetZoneDescriptionFromAddress((Zone)(e.Row.DataRow as ExternalProbe));
		}

		/// <summary>
		/// Rejects an empty or invalid description by restoring the old value, and reports every
		/// other accepted change to the project.
		/// </summary>
		protected override void OnUpdatingCell(Janus.Windows.GridEX.UpdatingCellEventArgs e)
		{
			base.OnUpdatingCell(e);

			// Return if the value has not been changed.
			if (object.Equals(e.Value, e.InitialValue))
			{
				return;
			}

			// Check if the changed column is the description.
			if (e.Column == RootTable.Columns["Description"])
			{
				// Check valid only for contitional or normal scenarios.
				if (!Validator.CheckGenericDescription(e.Value.ToString()) || e.Value.ToString().Trim() == string.Empty)
				{
					MessageBox.Show(Lang.genericText_message_descriptionNotValid, AppAttributes.SoftwareFriendlyName, MessageBoxButtons.OK, MessageBoxIcon.Error);
					// Putting back the initial value cancels the edit without leaving the cell in
					// error.
					e.Value = e.InitialValue;
					return;
				}
			}

			// Reached for accepted description edits and for edits to any other column.
			AppHelper.GetProject().ReportModifications();
		}

		protected override void OnCellValueChanged(Janus.Windows.GridEX.ColumnActionEventArgs e)
		{
			base.OnCellValueChanged(e);
			
			// Update the grid.
			if (e.Column.EditType == Janus.Windows.GridEX.EditType.CheckBox)
			{
				// Checkbox edits are pushed to the data source at once instead of waiting for the
				// row to lose focus.
				UpdateData();
			}
		}

		/// <summary>
		/// Opens the address picker for the first selected row and stores the new address only if
		/// it differs and is not used by another probe.
		/// </summary>
		protected override void OnColumnButtonClick(Janus.Windows.GridEX.ColumnActionEventArgs e)
		{
			// Call the base method.
			base.OnColumnButtonClick(e);

			// The stored address is a string and must parse as an integer, or int.Parse throws
			// here.
			ComboBoxForm form = new ComboBoxForm(int.Parse(((Zone)SelectedItems[0].GetRow().DataRow).Address), 1, _maxNumber,
			                                     Lang.gridEx_zones_address_groupBox_text, Lang.gridEx_zones_address_help_text);

			form.ShowDialog();
			if (form.DialogResult == DialogResult.Cancel)
			{
				return;
			}

			string previousAddress = ((Zone) SelectedItems[0].GetRow().DataRow).Address;
			string newAddress = form.Value.ToString();
			// Choosing the same address again is not a change, so nothing is reported.
			if (int.Parse(previousAddress) == int.Parse(newAddress)) return;

			if(_tempControlNode.CheckIfExternalProbeAddressUsed(int.Parse(newAddress)))
			{
				MessageBox.Show(Lang.mainForm_message_addressAlreadyUsed, AppAttributes.SoftwareFriendlyName, MessageBoxButtons.OK, MessageBoxIcon.Error);
				// The row keeps its old address when the new one is in use.
				return;
			}

			((ExternalProbe)SelectedItems[0].GetRow().DataRow).Address = newAddress;
			AppHelper.GetProject().ReportModifications();

			// Repaints so the Params cell shows the zone description for the new address.
			this.Refresh();
		}

		/// <summary>
		/// Always returns true; it only resets the node status according to the mode.
		/// </summary>
		public override bool CheckValidity(ValidityCheckModes validityCheckMode, out NodeStatus nodeStatus)
		{
			// Initialize the node status.
			nodeStatus = CurrentNodeStatus;

			// Reset if necessary.
			if (validityCheckMode == ValidityCheckModes.All)
			{
				nodeStatus.ResetAll();
			}
			else
			{
				nodeStatus.ResetDependent();
			}

			// Return.
			return true;
		}

		#endregion
	}
}
