/*
 * Grid over a list of Zone objects that shows an editable description and a computed address
 * column. SetData stores the list. Draw binds it, builds columns from the Zone properties and
 * reshapes them in FormatGrid: the raw Address is hidden and an unbound "Params" column is added,
 * whose text is filled per row from the project's TempControl. Description edits are validated
 * before they are accepted. Address changes go through a ComboBoxForm picker opened by the Params
 * ellipsis button and are checked for collisions against the TempControlNode before being written
 * to the Zone. Every accepted change reports the project as modified.
 */
using System;
using CalraVia.Configurators.Common.Entities.WebPages;
using CalraVia.Core.Exceptions;
using CalraVia.Core.Validation;
using CalraVia.Core.Validation.NodeListValidation;
using CalraVia.GUI.CommonComponents.Grids;
using calravia.WSConfig.Common.StaticManagers;
using static calravia.WSConfig.Configurator.Project.WSConfigProject;
using calravia.WSConfig.Configurator.Resources.Languages;
using calravia.WSConfig.Configurator.Utilities;
using Janus.Windows.GridEX;

namespace calravia.WSConfig.Configurator.Nodes
{
    internal class WebPagesTempZonesGridEx : WSGridEx
    {
        /// <summary>
        /// Zones shown by the grid, or null when SetData receives anything other than a
        /// List&lt;Zone&gt;.
        /// </summary>
        private System.Collections.Generic.List<Zone> _nodeValue;
        /// <summary>
        /// Set for the duration of Draw. While it is set, OnFormattingRow skips filling the Params
        /// text.
        /// </summary>
        private bool _lockDraw;

        /// <summary>
        /// Upper bound of the address range offered by the picker, whose lower bound is 1.
        /// </summary>
        private readonly int _maxNumber;
        /// <summary>
        /// Used to check whether a newly chosen address is already taken.
        /// </summary>
        private readonly TempControlNode _tempControlNode;

        internal WebPagesTempZonesGridEx(string nodeName, System.Windows.Forms.ImageList imageList, int maxNumber, TempControlNode tempControlNode)
            : base(nodeName, imageList)
        {
            _maxNumber = maxNumber;
            _tempControlNode = tempControlNode;
        }

        public override void SetData(object data)
        {
            try
            {
                // The "as" cast yields null rather than throwing for a wrong type. A null list
                // makes Draw clear the grid structure.
                _nodeValue = data as System.Collections.Generic.List<Zone>;
            }
            catch (Exception ex)
            {
                LogManager.LogException(ex, "[WebPagesTempZonesGridEx][SetData]");
                throw new BTException((int)StaticManagers.ErrorCodes.unableToSetValueNode);
            }
        }

        public override void Draw(string nodeLabel)
        {
            try
            {
                _lockDraw = true;

                if (_nodeValue != null)
                {
                    // Binding comes first so that RetrieveStructure can create the Address and
                    // Description columns that FormatGrid then modifies.
                    SetDataBinding(_nodeValue, "");
                    RetrieveStructure();
                    FormatGrid();

                    RootTable.Caption = nodeLabel;
                    RootTable.ImageIndex = 0;
                }
                else
                {
                    ClearStructure();
                }
            }
            catch (Exception ex)
            {
                LogManager.LogException(ex, "[WebPagesTempZonesGridEx][Draw]");
                throw new BTException((int)StaticManagers.ErrorCodes.unableToDrawView);
            }
            finally
            {
                // The lock is released before Refresh so the rows formatted by the refresh receive
                // their Params text. This also runs when drawing fails.
                _lockDraw = false;
                Refresh();
            }
        }

        private void FormatGrid()
        {
            // The raw Address is hidden and shown through the Params column instead.
            RootTable.Columns["Address"].Visible = false;
            RootTable.Columns["Description"].Visible = true;
            // Params is not a Zone property. Its cell text is written in OnFormattingRow.
            var paramsColumn = new GridEXColumn("Params");
            RootTable.Columns.AddRange(new[] { paramsColumn });
            RootTable.Columns["Description"].Caption = Lang.genericText_description;
            RootTable.Columns["Params"].Caption = Lang.genericText_address;
            RootTable.Columns["Description"].Width = 30;
            RootTable.Columns["Description"].Position = 1;
            RootTable.Columns["Params"].Position = 2;
            RootTable.Columns["Description"].EditType = EditType.TextBox;
            // Descriptions are limited to 15 characters in the editor.
            RootTable.Columns["Description"].MaxLength = 15;
            // The ellipsis button appears on mouse-over, and its click is handled by
            // OnColumnButtonClick.
            RootTable.Columns["Params"].EditType = EditType.TextBoxButton;
            RootTable.Columns["Params"].ButtonStyle = ButtonStyle.Ellipsis;
            RootTable.Columns["Params"].ButtonDisplayMode = CellButtonDisplayMode.OnMouseOver;
            RootTable.Columns["Params"].TextAlignment = TextAlignment.Center;
        }

        protected override void OnFormattingRow(RowLoadEventArgs e)
        {
            base.OnFormattingRow(e);

            if (_lockDraw)
                return;

            // The text comes from the TempControl of the current project, looked up per row for
            // the bound Zone.
            e.Row.Cells["Params"].Text = AppHelper.GetProject().TempControl.GetZoneDescriptionFromAddress(e.Row.DataRow as Zone);
        }

        protected override void OnUpdatingCell(UpdatingCellEventArgs e)
        {
            base.OnUpdatingCell(e);

            // An unchanged value skips both the validation and the modification report.
            if (object.Equals(e.Value, e.InitialValue))
                return;

            if (e.Column == RootTable.Columns["Description"])
            {
                // A description that fails the generic check, or is blank after trimming such as "
                // ", is rejected and the cell reverts to its initial value.
                if (!Validator.CheckGenericDescription(e.Value.ToString()) || e.Value.ToString().Trim() == string.Empty)
                {
                    System.Windows.Forms.MessageBox.Show(Lang.genericText_message_descriptionNotValid, AppAttributes.SoftwareFriendlyName, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                    e.Value = e.InitialValue;
                    return;
                }
            }

            // Any other changed cell is accepted and reported as a modification.
            AppHelper.GetProject().ReportModifications();
        }

        protected override void OnCellValueChanged(ColumnActionEventArgs e)
        {
            base.OnCellValueChanged(e);

            // Checkbox edits are pushed to the data immediately through UpdateData.
            if (e.Column.EditType == EditType.CheckBox)
            {
                UpdateData();
            }
        }

        protected override void OnColumnButtonClick(ColumnActionEventArgs e)
        {
            base.OnColumnButtonClick(e);

            // The picker starts at the selected zone's stored address parsed as a number, for
            // example "07" gives 7, and allows values from 1 to _maxNumber.
            var form = new ComboBoxForm(
                                        int.Parse(((Zone)SelectedItems[0].GetRow().DataRow).Address),
                                        1,
                                        _maxNumber,
                                        Lang.gridEx_zones_address_groupBox_text,
                                        Lang.gridEx_zones_address_help_text
                                        );
            // Shown modally, so the code below runs only after the dialog closes.
            form.ShowDialog();

            if (form.DialogResult == System.Windows.Forms.DialogResult.Cancel)
                return;

            var oldValue = ((Zone)SelectedItems[0].GetRow().DataRow).Address;
            // The chosen number is padded to two digits, for example 7 becomes "07", so it matches
            // the stored format in the string comparison.
            var newValue = form.Value.ToString().PadLeft(2, '0');
            if (oldValue == newValue)
                return;

            // If another zone already uses the address, the zone keeps its old value and an error
            // is shown.
            if (_tempControlNode.CheckIfZoneAddressUsed(int.Parse(newValue), false))
            {
                ((Zone)SelectedItems[0].GetRow().DataRow).Address = oldValue;
                System.Windows.Forms.MessageBox.Show(Lang.mainForm_message_addressAlreadyUsed, AppAttributes.SoftwareFriendlyName, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                return;
            }

            ((Zone)SelectedItems[0].GetRow().DataRow).Address = newValue;

            AppHelper.GetProject().ReportModifications();
            // Refresh redraws the rows so the Params text shows the new address.
            Refresh();
        }        

        #region Validity check methods

        /// <summary>
        /// Always returns true. In All mode every status flag is reset, otherwise only the
        /// dependent ones are reset.
        /// </summary>
        public override bool CheckValidity(ValidityCheckModes validityCheckMode, out NodeStatus nodeStatus)
        {
            nodeStatus = CurrentNodeStatus;

            if (validityCheckMode == ValidityCheckModes.All)
            {
                nodeStatus.ResetAll();
                return true;
            }

            nodeStatus.ResetDependent();
            return true;
        }
        #endregion
    }
}
