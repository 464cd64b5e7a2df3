/*
 * Shows a list of scenarios with a type icon, a description and a parameters cell edited through a
 * dialog. SetData stores the list and Draw binds it and builds the columns. OnFormattingRow then
 * fills "Params" with a description from the project's scenario collection and picks the icon from
 * the row's type. The ellipsis button opens the OpenFrame plugin for a StandardScenario and a
 * number dialog for any other row, which is cast to PPTScenario; it writes the result into the row
 * object and reports the change. NodeValue, BaseOnFormattingRow and BaseOnUpdatingCell are there
 * for subclasses that replace this class's handlers but still need WSGridEx's.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using System.Windows.Forms;

using Janus.Windows.GridEX;
using Janus.Windows.GridEX.EditControls;
using Janus.Data;

using CalraVia.Core;
using CalraVia.Core.Exceptions;
using CalraVia.Core.Validation.NodeListValidation;
using CalraVia.Core.Validation;
using CalraVia.Configurators.Common.Entities;
using CalraVia.Configurators.Common.Entities.WebPages;
using CalraVia.GUI.Template.Forms;
using CalraVia.GUI.Plugins.Common;
using CalraVia.GUI.CommonComponents.Grids;
using CalraVia.GUI.CommonComponents.Plugins.OpenFrame;
using calravia.WSConfig.Common.StaticManagers;
using calravia.WSConfig.Configurator.Resources.Languages;
using calravia.WSConfig.Configurator.Utilities;

namespace calravia.WSConfig.Configurator.Nodes
{
	/// <summary>
	/// Griglia studiata per gestire Scenari standard del LightingController e PPTScenari
	/// </summary>
	internal class WebPagesScenariosGridEx : WSGridEx
	{
		#region Variables

		/// <summary>
		/// Private, so subclasses keep their own flag. While set, OnFormattingRow leaves the Params
		/// and Type cells alone.
		/// </summary>
		private bool _lockDraw = false;

		/// <summary>
		/// Null when SetData gets something other than a List&lt;Scenario&gt;.
		/// </summary>
		private List<Scenario> _nodeValue;

		#endregion

		#region Property

		/// <summary>
		/// Read-only; subclasses bind and sort this same list.
		/// </summary>
		protected List<Scenario> NodeValue
		{
			get { return _nodeValue; }
		}

		#endregion

		#region Costructors

		internal WebPagesScenariosGridEx(string nodeName, ImageList imageList) : base(nodeName, imageList)
		{
		}

		#endregion

		#region Generic Methods

		public override void SetData(object data)
		{
			try
			{
				// The "as" cast gives null instead of throwing on a wrong type, and Draw then
				// clears the grid.
				_nodeValue = data as List<Scenario>;
			}
			catch(Exception ex)
			{
				LogManager.LogException(ex, "[WebPagesScenariosGridEx][SetData]");
				throw new BTException((int)StaticManagers.ErrorCodes.unableToSetValueNode);
			}
		}

		#endregion

		#region Public methods

		public override void Draw(string nodeLabel)
		{
			try
			{
				_lockDraw = true;

				// Binds the list and lays out the columns, or clears the grid when there is no
				// list. Failures are logged and thrown again as a BTException.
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
				LogManager.LogException(ex, "[WebPagesScenariosGridEx][Draw]");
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
			// Hides every column that RetrieveStructure built. "Type" and "Params" are unbound,
			// and OnFormattingRow fills them.
			foreach (GridEXColumn column in RootTable.Columns)
				column.Visible = false;
			
			GridEXColumn    gridExTypeColumn	= new GridEXColumn("Type");
			RootTable.Columns["Description"].Visible = true;
			GridEXColumn	gridExParamsColumn	= new GridEXColumn("Params");

			RootTable.Columns.AddRange(new GridEXColumn[] {gridExTypeColumn, gridExParamsColumn});

			RootTable.Columns["Description"].Caption	= Lang.genericText_description;
			RootTable.Columns["Params"].Caption			= Lang.genericText_parameters;
			RootTable.Columns["Type"].Caption			= Lang.genericText_type;

			RootTable.Columns["Type"].Width = 10;
			RootTable.Columns["Description"].Width	= 50;

			// The read-only Type icon comes first, then description and parameters.
			RootTable.Columns["Type"].Position = 0;
			RootTable.Columns["Description"].Position	= 1;
			RootTable.Columns["Params"].Position		= 2;
			
			RootTable.Columns["Type"].EditType = EditType.NoEdit;
			RootTable.Columns["Description"].EditType	= EditType.TextBox;
			RootTable.Columns["Description"].MaxLength	= 15;
			// Params is edited only through its ellipsis button, which shows on the current row
			// and is handled in OnColumnButtonClick.
			RootTable.Columns["Params"].EditType		= EditType.TextBoxButton;
			RootTable.Columns["Params"].ButtonStyle		= ButtonStyle.Ellipsis;
			RootTable.Columns["Params"].ButtonDisplayMode	= CellButtonDisplayMode.CurrentRow;
			RootTable.Columns["Params"].TextAlignment = TextAlignment.Near;
		}

		/// <summary>
		/// Calls WSGridEx's handler directly, so a subclass can skip this class's Params and Type
		/// formatting.
		/// </summary>
		protected void BaseOnFormattingRow(RowLoadEventArgs e)
		{
			base.OnFormattingRow(e);
		}

		protected override void OnFormattingRow(RowLoadEventArgs e)
		{
			base.OnFormattingRow(e);

			if(_lockDraw) return;

			// The text comes from the project's scenario collection, looked up with the row's
			// scenario.
			e.Row.Cells["Params"].Text = AppHelper.GetProject().Scenarios.GetDescriptionFormAddress(e.Row.DataRow as Scenario);

			// A new style is made for each row to center the icon.
			GridEXFormatStyle gridExFormatStyle = new GridEXFormatStyle();
			gridExFormatStyle.ImageHorizontalAlignment = ImageHorizontalAlignment.Center;
			e.Row.Cells["Type"].FormatStyle = gridExFormatStyle;
			// StandardScenario rows get one icon and every other row gets the second one.
			if(e.Row.DataRow is StandardScenario)
				e.Row.Cells["Type"].Image = calravia.WSConfig.Configurator.Resources.GenericRes.scenario;
			else
				e.Row.Cells["Type"].Image = calravia.WSConfig.Configurator.Resources.GenericRes.scenario2;
		}

		/// <summary>
		/// Calls WSGridEx's handler directly, so a subclass can skip this class's checks.
		/// </summary>
		protected void BaseOnUpdatingCell(UpdatingCellEventArgs e)
		{
			base.OnUpdatingCell(e);
		}

		protected override void OnUpdatingCell(UpdatingCellEventArgs e)
		{
			base.OnUpdatingCell(e);

			//Non agisco sul db se non ho cambiato effettivamente qualcosa
			if(object.Equals(e.Value, e.InitialValue))
				return;

			// Only Description is checked here; any other changed value is accepted and reported.
			if(e.Column == RootTable.Columns["Description"] &&
				(!Validator.CheckGenericDescription(e.Value.ToString()) || e.Value.ToString().Trim() == string.Empty))
			{
				MessageBox.Show(Lang.genericText_message_descriptionNotValid, AppAttributes.SoftwareFriendlyName, MessageBoxButtons.OK, MessageBoxIcon.Error);
				e.Value = e.InitialValue;
				return;
			}

			AppHelper.GetProject().ReportModifications();
		}

		protected override void OnCellValueChanged(ColumnActionEventArgs e)
		{
			base.OnCellValueChanged(e);
			// For drop-down columns, UpdateData is called as soon as the value changes.
			if(e.Column.EditType == EditType.DropDownList)
			{
				UpdateData();
			}
		}

		protected override void OnColumnButtonClick(ColumnActionEventArgs e)
		{
			base.OnColumnButtonClick(e);
			
			// The button acts on the first selected row.
			if(SelectedItems[0].GetRow().DataRow as Scenario is StandardScenario)
			{
				//Nuova gestione del plugin openframe
				OpenFrameUtility openFrameManager = new OpenFrameUtility(GenericUtilities.AppLanguage, Lang.ResXResourceManager.TextID, LogManager.GetLogLevel(), false, true, true);
				// The plugin gets the scenario's current UnitAddress as its only value.
				openFrameManager.SetValues(new System.Collections.ArrayList( new object[] { ((StandardScenario) SelectedItems[0].GetRow().DataRow).UnitAddress}));
					openFrameManager.Show(); 

				//Se chiudo la finestra con annulla o premo ESC non devo fare niente
				if(openFrameManager.GetResponse() == Response.Cancel)
					return;

				//Estraggo il risultato del plugin
				string standardScenario = openFrameManager.GetValues()[0].ToString();

				// An unchanged result returns before anything is reported.
				if(((StandardScenario) SelectedItems[0].GetRow().DataRow).UnitAddress == standardScenario)
					return;
						
				((StandardScenario) SelectedItems[0].GetRow().DataRow).UnitAddress = standardScenario;
			}
			else
			{
				// The current Number is parsed with int.Parse and passed to the dialog together
				// with the bounds 1 and 255.
				ComboBoxForm comboBoxForm = new ComboBoxForm(int.Parse(((PPTScenario) SelectedItems[0].GetRow().DataRow).Number), 1, 255, Lang.gridEx_scenarios_number_groupBox_text, Lang.gridEx_scenarios_number_help_text);

				comboBoxForm.ShowDialog();

				//Se chiudo la finestra con annulla o premo ESC non devo fare niente
				if(comboBoxForm.DialogResult == DialogResult.Cancel)
					return;

				// The chosen number is padded to two digits: 7 becomes "07", while 123 stays
				// "123".
				string pptAddress = comboBoxForm.Value.ToString().PadLeft(2, '0');
				
				//Non reagisco se non ho cambiato effettivamente l'indirizzo ppt
				if(((PPTScenario) SelectedItems[0].GetRow().DataRow).Number == pptAddress)
					return;

				((PPTScenario) SelectedItems[0].GetRow().DataRow).Number = pptAddress;
			}
			

			// Reached only after a row's value has changed; Refresh redraws its Params text.
			AppHelper.GetProject().ReportModifications();
			
			Refresh();
		}

		/// <summary>
		/// Checks nothing. Depending on the mode, it resets all of the node status or only the
		/// dependent part, and it always returns true.
		/// </summary>
		public override bool CheckValidity(ValidityCheckModes validityCheckMode, out NodeStatus nodeStatus)
		{
			nodeStatus = CurrentNodeStatus;

			if(validityCheckMode == CalraVia.GUI.CommonComponents.Grids.ValidityCheckModes.All)
				nodeStatus.ResetAll();
			else
				nodeStatus.ResetDependent();

			return true;
		}

		#endregion
	}
}
