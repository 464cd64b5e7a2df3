/*
 * Shows a list of control-unit programs in an editable Janus grid and checks edits before they
 * reach the data. The owning node hands over the list through SetData. Draw then binds the list
 * and reads its structure, and FormatGrid adds the image-only Type column, the captions, widths
 * and order, and the 1 to _maxNumber choice list for Number. While Draw runs, _lockDraw makes
 * OnFormattingRow skip its per-row work. OnUpdatingCell rejects blank or invalid descriptions and
 * program numbers already used in the control unit for the same winter or summer type, restoring
 * the old value; accepted changes call ReportModifications on the project.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Janus.Windows.GridEX;
using System.Windows.Forms;
using System.Drawing;
using calravia.WSConfig.Common.StaticManagers;
using calravia.WSConfig.Common;
using calravia.WSConfig.Configurator.Resources.Languages;
using calravia.WSConfig.Configurator.Resources;
using calravia.WSConfig.Configurator.Utilities;
using CalraVia.Configurators.Common.Entities.WebPages;
using CalraVia.Core.Exceptions;
using CalraVia.Core.Validation.NodeListValidation;
using CalraVia.Core.Validation;
using CalraVia.GUI.CommonComponents.Grids;

namespace calravia.WSConfig.Configurator.Nodes
{
    class WebPagesTempControlUnitProgramsGridEx : WSGridEx
    {
        /// <summary>
        /// Bound list. It stays null when SetData receives anything other than a
        /// List&lt;ControlUnitProgram&gt;, because of the as cast, and Draw then clears the grid
        /// instead of binding.
        /// </summary>
        private List<ControlUnitProgram> _nodeValue;
        /// <summary>
        /// True only while Draw rebinds and reformats, and OnFormattingRow returns right after its
        /// base call while it is set. Draw clears it in its finally, so a failed draw does not
        /// leave row formatting switched off.
        /// </summary>
        private bool _lockDraw;
        /// <summary>
        /// Highest entry in the Number combo. With 3 the list holds 1, 2 and 3; with 0 or less it
        /// stays empty.
        /// </summary>
        private readonly int _maxNumber;
        /// <summary>
        /// Control unit asked whether a program number is already in use.
        /// </summary>
        private readonly ControlUnit _controlUnit;
        /// <summary>
        /// Chooses which uniqueness check OnUpdatingCell runs: scenario program numbers when true,
        /// regular program numbers when false.
        /// </summary>
        private readonly bool _isScenario;

        internal WebPagesTempControlUnitProgramsGridEx(
            string nodeName,
            ImageList imageList,
            int maxNumber,
            ControlUnit controlUnit,
            bool isScenario)
            : base(nodeName, imageList)
        {
            _maxNumber = maxNumber;
            _controlUnit = controlUnit;
            _isScenario = isScenario;
        }

        #region SetData and Draw methods

        /// <summary>
        /// Only keeps the reference; nothing is shown until Draw is called.
        /// </summary>
        public override void SetData(object data)
        {
            try
            {
                _nodeValue = data as List<ControlUnitProgram>;
            }
            catch (Exception ex)
            { LogManager.LogException(ex, "[WebPagesTempControlUnitProgramsGridEx][SetData]"); throw new BTException((int)StaticManagers.ErrorCodes.unableToSetValueNode); }
        }

        /// <summary>
        /// Any failure is logged and rethrown as a BTException with the draw error code; the
        /// finally still clears _lockDraw and refreshes the control.
        /// </summary>
        public override void Draw(string nodeLabel)
        {
            try
            {
                _lockDraw = true;

                if (_nodeValue != null)
                {
                    // has to call SetDataBinding method because refresh in SetData method hasn't sense (NodeValue = null at first call)
                    SetDataBinding(_nodeValue, "");
                    RetrieveStructure();
                    // Must come after RetrieveStructure, because FormatGrid looks up the
                    // Description and Number columns by key and these only exist once the
                    // structure has been read from the bound items.
                    FormatGrid();

                    RootTable.Caption = nodeLabel;
                    RootTable.ImageIndex = 0; // folder image
                }
                else
                    ClearStructure();
            }
            catch (Exception ex)
            { LogManager.LogException(ex, "[WebPagesTempControlUnitProgramsGridEx][Draw]"); throw new BTException((int)StaticManagers.ErrorCodes.unableToDrawView); }
            finally { _lockDraw = false; Refresh(); }
        }

        private void FormatGrid()
        {
            // add non existing columns
            var type = new GridEXColumn("Type");
            // Type is added by hand and carries no bound value; OnFormattingRow fills it with an
            // image.
            RootTable.Columns.AddRange(new[] { type });

            RootTable.Columns["Type"].Caption = Lang.genericText_type;
            RootTable.Columns["Description"].Caption = Lang.genericText_description;
            RootTable.Columns["Number"].Caption = Lang.genericText_number;

            RootTable.Columns["Description"].Width = 50;
            RootTable.Columns["Type"].Width = 5;
            RootTable.Columns["Number"].Width = 30;

            // The resulting left-to-right order is Type, Description, Number.
            RootTable.Columns["Description"].Position = 1;
            RootTable.Columns["Number"].Position = 2;
            RootTable.Columns["Type"].Position = 0;

            // EditType
            RootTable.Columns["Type"].EditType = EditType.NoEdit;
            RootTable.Columns["Description"].EditType = EditType.TextBox;
            // Caps typing at 15 characters; the content itself is still checked in OnUpdatingCell.
            RootTable.Columns["Description"].MaxLength = 15;
            RootTable.Columns["Number"].EditType = EditType.ComboBox;

            // Number list
            RootTable.Columns["Number"].HasValueList = true;
            // Value and display text are the same number, for example 2 and "2", so the bound
            // Number receives the integer that was picked.
            for (int i = 1; i <= _maxNumber; i++)
                RootTable.Columns["Number"].ValueList.Add(i, i.ToString(), "light");
        }
        #endregion

        #region Events
        /// <summary>
        /// Winter programs get the winter image in the Type cell and every other row gets the
        /// summer one, left-aligned through a new format style created for each row.
        /// </summary>
        protected override void OnFormattingRow(RowLoadEventArgs e)
        {
            base.OnFormattingRow(e);
            if (_lockDraw) return;

            GridEXFormatStyle infoStyle = new GridEXFormatStyle();
            infoStyle.ImageHorizontalAlignment = ImageHorizontalAlignment.Near;
            e.Row.Cells["Type"].FormatStyle = infoStyle;

            if (e.Row.DataRow is ControlUnitWinterProgram)
                e.Row.Cells["Type"].Image = GenericRes.winter;
            else
                e.Row.Cells["Type"].Image = GenericRes.summer;
        }

        protected override void OnUpdatingCell(UpdatingCellEventArgs e)
        {
            base.OnUpdatingCell(e);

            // Unchanged values leave here, so they show no message and report no modification.
            if (object.Equals(e.Value, e.InitialValue)) return;

            // Description
            if (e.Column == RootTable.Columns["Description"])
            {
                // A description fails when the validator rejects it or when it is blank or only
                // spaces. The old value is restored and the method returns before reporting a
                // change.
                if ((!Validator.CheckGenericDescription(e.Value.ToString())) || (e.Value.ToString().Trim() == string.Empty))
                {
                    MessageBox.Show(Lang.genericText_message_descriptionNotValid, AppAttributes.SoftwareFriendlyName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    e.Value = e.InitialValue;
                    return;
                }
            }
            // Number
            if (e.Column == RootTable.Columns["Number"])
            {
                // The program type given to the check comes from the first selected row's data
                // item: winter for ControlUnitWinterProgram, summer otherwise. The number comes
                // from int.Parse of the picked value. On a clash the old number is restored and
                // nothing is reported.
                if (_isScenario)
                {
                    if (_controlUnit.CheckIfScenarioProgramNumberUsed(int.Parse(e.Value.ToString()),
                        (SelectedItems[0].GetRow().DataRow is ControlUnitWinterProgram) ? ControlUnitZone.TypeOfProgram.Winter : ControlUnitZone.TypeOfProgram.Summer))
                    {
                        MessageBox.Show(Lang.mainForm_message_addressAlreadyUsed, AppAttributes.SoftwareFriendlyName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                        e.Value = e.InitialValue;
                        return;
                    }
                }
                else
                {
                    if (_controlUnit.CheckIfProgramNumberUsed(int.Parse(e.Value.ToString()),
                        (SelectedItems[0].GetRow().DataRow is ControlUnitWinterProgram) ? ControlUnitZone.TypeOfProgram.Winter : ControlUnitZone.TypeOfProgram.Summer))
                    {
                        MessageBox.Show(Lang.mainForm_message_addressAlreadyUsed, AppAttributes.SoftwareFriendlyName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                        e.Value = e.InitialValue;
                        return;
                    }
                }

            }
            
            // Reached only when the value changed and passed the checks for its column; changes in
            // other columns are reported without any check.
            AppHelper.GetProject().ReportModifications();
        }

        protected override void OnCellValueChanged(ColumnActionEventArgs e)
        {
            base.OnCellValueChanged(e);
            // Only Number uses a ComboBox here, so picking a number calls UpdateData right after
            // the value changes.
            if (e.Column.EditType == EditType.ComboBox)
                UpdateData();
        } 
        #endregion

        #region Validation

        /// <summary>
        /// The grid has nothing to validate. For ValidityCheckModes.All it resets every flag of the
        /// node status, otherwise only the dependent ones, and it always returns true.
        /// </summary>
        public override bool CheckValidity(ValidityCheckModes validityCheckMode, out NodeStatus nodeStatus)
        {
            nodeStatus = CurrentNodeStatus;

            if (validityCheckMode == ValidityCheckModes.All)
                nodeStatus.ResetAll();
            else
                nodeStatus.ResetDependent();

            return true;
        }
        #endregion
    }
}
