/*
 * Grid views for web-page node lists, built on BTGridEx and the Janus GridEX: a shared themed base
 * plus grids for OmzCamera, TempControl and Automation lists. A caller hands a list to SetData,
 * then Draw binds it, retrieves the column structure and formats the columns; any failure is
 * logged and rethrown as a BTException with an error code. Cell edits are checked in
 * OnUpdatingCell, a rejected value is put back to its initial value, and only accepted changes
 * reach the project's ReportModifications. Header clicks sort the bound list in place and refetch
 * the rows. CheckValidity resets the node status and reports the node as valid.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using calravia.WSConfig.Configurator.Utilities;
using calravia.WSConfig.Common.StaticManagers;
using CalraVia.Configurators.Common.Entities.WebPages;
using CalraVia.GUI.CommonComponents.Grids;
using CalraVia.GUI.CommonComponents;
using CalraVia.GUI.CommonComponents.Grids.GridEXes;
using Janus.Windows.GridEX;
using Lang = calravia.WSConfig.Configurator.Resources.Languages.Lang;
using CalraVia.Core.Exceptions;
using CalraVia.Core.Validation;
using CalraVia.Core.Validation.NodeListValidation;

namespace calravia.WSConfig.Configurator.Nodes
{
    /// <summary>
    /// Base for the web-page grids; it adds the theme, column headers and a number-aware address
    /// comparison that subclasses use in their sort comparers.
    /// </summary>
    internal abstract class WSGridEx : BTGridEx
    {
        #region WSGridEx (CTor)

        protected WSGridEx(string nodeName, ImageList imageList)
            : base(nodeName, imageList)
        {
            // The theme is applied in the constructor, so each subclass grid is themed before any
            // data is bound.
            Utilities.GenericUtilities.ThemeParser.ApplyTheme(this);
            TableHeaders = InheritableBoolean.True;
        }

        #endregion

        #region CheckValidity

        [Obsolete]
        public sealed override bool CheckValidity()
        {
            throw new NotImplementedException();
        }

        #endregion

        /// <summary>
        /// Orders two addresses for an address column's sort: as numbers when both are numbers, so
        /// "9" comes before "10", otherwise as strings.
        /// </summary>
        protected static int CompareAddresses(string x, string y, SortOrder order)
        {
            // Descending order is produced by swapping the arguments rather than negating the
            // result. Any order other than Ascending swaps them, including SortOrder.None.
            if (order != SortOrder.Ascending)
            {
                string swap = x;
                x = y;
                y = swap;
            }
            int xNumber, yNumber;
            // When both values parse, they are compared as integers, so "9" vs "10" in ascending
            // order gives 9.CompareTo(10) < 0, and in descending order the swap gives
            // 10.CompareTo(9) > 0. If either value fails to parse, such as "9" vs "A1", a
            // culture-sensitive string comparison is used instead. The && means yNumber is only
            // read when both parses succeed.
            return int.TryParse(x, out xNumber) && int.TryParse(y, out yNumber) ? xNumber.CompareTo(yNumber) : x.CompareTo(y);
        }
    }

    /// <summary>
    /// Grid over a List&lt;OmzCamera&gt; that shows the Description and Address columns read-only,
    /// and lets the user sort the list by either column from its header.
    /// </summary>
    internal class WebPagesCamerasOmzGridEx : WSGridEx
    {
        #region Fields

        /// <summary>
        /// Set to true for the length of Draw and cleared in its finally block.
        /// </summary>
        private bool _lockDraw;
        /// <summary>
        /// The same list object the caller passed to SetData, not a copy, so header sorts reorder
        /// the caller's list.
        /// </summary>
        private List<OmzCamera> _nodeValue;
        /// <summary>
        /// Last sort direction for each column, kept apart: clicking Address leaves _descSortOrder
        /// as it was, so the next Description click carries on from its own earlier state.
        /// </summary>
        private SortOrder _descSortOrder = SortOrder.None;
        private SortOrder _addressSortOrder = SortOrder.None;

        #endregion

        #region WebPagesCamerasOmzGridEx (CTor)

        internal WebPagesCamerasOmzGridEx(string nodeName, ImageList imageList)
            : base(nodeName, imageList)
        {
        }

        #endregion

        #region SetData

        public override void SetData(object data)
        {
            try
            {
                // The as cast gives null for any value that is not a List<OmzCamera>, including
                // null. The next Draw then clears the grid instead of binding.
                _nodeValue = data as List<OmzCamera>;
            }
            catch (Exception ex)
            {
                LogManager.LogException(ex, "[WebPagesCamerasOmzGridEx][SetData]");
                throw new BTException((int)StaticManagers.ErrorCodes.unableToSetValueNode);
            }
        }

        #endregion

        #region Draw

        public override void Draw(string nodeLabel)
        {
            try
            {
                // Draw runs these steps in order: bind the list, RetrieveStructure builds columns
                // from it, and only then can FormatGrid look up the "Description" and "Address"
                // columns by name.
                _lockDraw = true;

                if (_nodeValue != null)
                {
                    SetDataBinding(_nodeValue, string.Empty);
                    RetrieveStructure();
                    FormatGrid();
                    RootTable.Caption = nodeLabel;
                    RootTable.ImageIndex = 0;
                }
                else
                {
                    // With no list, the columns are removed, so a grid that showed an earlier list
                    // is left empty.
                    ClearStructure();
                }
            }
            catch (Exception ex)
            {
                LogManager.LogException(ex, "[WebPagesCamerasOmzGridEx][Draw]");
                throw new BTException((int)StaticManagers.ErrorCodes.unableToDrawView);
            }
            finally
            {
                // The finally block clears the flag and refreshes even when drawing failed and a
                // BTException is on its way out.
                _lockDraw = false;
                this.Refresh();
            }
        }

        #endregion

        #region FormatGrid

        /// <summary>
        /// Other columns that RetrieveStructure creates are not hidden here. Both shown columns are
        /// NoEdit, with widths of 50 and 100 and positions 0 and 1.
        /// </summary>
        private void FormatGrid()
        {
            RootTable.Columns["Description"].Visible = true;
            RootTable.Columns["Address"].Visible = true;

            RootTable.Columns["Description"].Caption = Lang.genericText_description;
            RootTable.Columns["Address"].Caption = Lang.genericText_address;

            RootTable.Columns["Description"].Width = 50;
            RootTable.Columns["Address"].Width = 100;

            RootTable.Columns["Description"].Position = 0;
            RootTable.Columns["Address"].Position = 1;

            RootTable.Columns["Description"].EditType = EditType.NoEdit;
            RootTable.Columns["Description"].MaxLength = 15;

            RootTable.Columns["Address"].EditType = EditType.NoEdit;
            RootTable.Columns["Address"].MaxLength = 60;
        }

        #endregion

        #region OnFormattingRow 

        /// <summary>
        /// Calls the BTGridEx row-formatting handler directly, skipping any override in this class
        /// or in subclasses.
        /// </summary>
        protected void BaseOnFormattingRow(RowLoadEventArgs e)
        {
            base.OnFormattingRow(e);
        }

        #endregion

        #region OnUpdatingCell
        protected override void OnUpdatingCell(UpdatingCellEventArgs e)
        {
            base.OnUpdatingCell(e);

            // An edit that leaves the value unchanged returns before validation, so no
            // modification is reported.
            if (object.Equals(e.Value, e.InitialValue))
            {
                return;
            }

            if (e.Column == RootTable.Columns["Description"])
            {
                // A description has to pass CheckGenericDescription and must not be blank after
                // trimming. A value made only of spaces is rejected even if the validator accepts
                // it.
                if (!CalraVia.Core.Validation.Validator.CheckGenericDescription
                    (e.Value.ToString())
                    || e.Value.ToString().Trim() == string.Empty)
                {
                    MessageBox.Show(
                        Lang.genericText_message_descriptionNotValid,
                        AppAttributes.SoftwareFriendlyName, MessageBoxButtons.OK, MessageBoxIcon.Error);

                    // Putting InitialValue back cancels the edit in the cell. Returning here skips
                    // ReportModifications.
                    e.Value = e.InitialValue;
                    return;
                }
            }
            else if (e.Column == RootTable.Columns["Address"])
            {
                // An address has to pass CheckUrl and must not be blank after trimming.
                if (!CalraVia.Core.Validation.Validator.CheckUrl(e.Value.ToString())
                    || e.Value.ToString().Trim() == string.Empty)
                {
                    MessageBox.Show(
                        Lang.validator_message_errorAddress,
                        AppAttributes.SoftwareFriendlyName, MessageBoxButtons.OK, MessageBoxIcon.Error);

                    e.Value = e.InitialValue;
                    return;
                }
            }

            // Reached only when the value changed and passed the check for its column. Changes in
            // any other column are reported without a check.
            AppHelper.GetProject().ReportModifications();
        } 
        #endregion

        #region IStructureRuleChecker Members

        public override bool CheckValidity(ValidityCheckModes validityCheckMode,
                                    out NodeStatus nodeStatus)
        {
            // Reuses CurrentNodeStatus. Mode All calls ResetAll, and any other mode calls
            // ResetDependent. The result is true in every mode, so this grid never flags its node
            // as invalid.
            nodeStatus = CurrentNodeStatus;

            switch (validityCheckMode)
            {
                case ValidityCheckModes.All:
                    nodeStatus.ResetAll();
                    break;
                default:
                    nodeStatus.ResetDependent();
                    break;
            }

            return true;
        }

        #endregion

        protected override void OnColumnHeaderClick(ColumnActionEventArgs e)
        {
            base.OnColumnHeaderClick(e);

            // Clicks on any other header leave the sort state and the sort indicators untouched.
            if (e.Column != RootTable.Columns["Description"] && e.Column != RootTable.Columns["Address"])
                return;

            // All indicators are cleared first, so only the column just sorted shows an arrow.
            foreach (GridEXColumn gridExColumn in RootTable.Columns)
            {
                gridExColumn.SortIndicator = SortIndicator.None;
            }

            if (e.Column == RootTable.Columns["Description"])
            {
                // The field is updated before Sort because CompareDesc reads it during the sort.
                // If these two lines were swapped, the sort would use the previous direction. The
                // indicator shows Ascending only when the new order is Ascending; any other value
                // shows Descending.
                _descSortOrder = SwitchSortOrder(_descSortOrder);
                _nodeValue.Sort(CompareDesc);
                RootTable.Columns["Description"].SortIndicator = _descSortOrder == SortOrder.Ascending
                                                                     ? SortIndicator.Ascending
                                                                     : SortIndicator.Descending;
            }
            if (e.Column == RootTable.Columns["Address"])
            {
                _addressSortOrder = SwitchSortOrder(_addressSortOrder);
                _nodeValue.Sort(CompareAddress);
                RootTable.Columns["Address"].SortIndicator = _addressSortOrder == SortOrder.Ascending
                                                                 ? SortIndicator.Ascending
                                                                 : SortIndicator.Descending;
            }
            // Refetch reloads the rows from the list that was just reordered. The new order
            // changes the project data, so it is reported as a modification.
            Refetch();
            AppHelper.GetProject().ReportModifications();
        }

        /// <summary>
        /// Comparison&lt;OmzCamera&gt; passed to List.Sort; it reverses the operands when
        /// _descSortOrder is not Ascending.
        /// </summary>
        private int CompareDesc(OmzCamera x, OmzCamera y)
        {
            if (_descSortOrder == SortOrder.Ascending)
            {
                return x.Description.CompareTo(y.Description);
            }
            return y.Description.CompareTo(x.Description);
        }

        /// <summary>
        /// Plain string comparison of Address, so in ascending order "10" sorts before "9", unlike
        /// CompareAddresses.
        /// </summary>
        private int CompareAddress(OmzCamera x, OmzCamera y)
        {
            if (_addressSortOrder == SortOrder.Ascending)
            {
                return x.Address.CompareTo(y.Address);
            }
            return y.Address.CompareTo(x.Address);
        }
    }

    /// <summary>
    /// Grid over a List&lt;TempControl&gt;. It shows Description, object type, command type and an
    /// added "Params" column holding the OMZ number. Params is checked against the number range and
    /// against addresses already used in the project.
    /// </summary>
    internal class WebPagesTempControlOmzGridEx : WSGridEx
    {
        #region Fields

        /// <summary>
        /// True while Draw binds and formats, so OnFormattingRow skips filling Params during that
        /// time.
        /// </summary>
        private bool _lockDraw;
        /// <summary>
        /// Direction of the last sort on Description and on Params, each starting at None and kept
        /// separately.
        /// </summary>
        private SortOrder _descSortOrder = SortOrder.None;
        private SortOrder _addressSortOrder = SortOrder.None;

        #endregion

        #region NodeValue (Protected Property)

        /// <summary>
        /// Holds the list reference from SetData. Only this class can replace it, while subclasses
        /// can read it.
        /// </summary>
        protected List<TempControl> NodeValue { get; private set; }

        #endregion

        #region WebPagesTempControlOmzGridEx (CTor)

        internal WebPagesTempControlOmzGridEx(string nodeName, ImageList imageList)
            : base(nodeName, imageList)
        {
        }

        #endregion

        #region SetData

        public override void SetData(object data)
        {
            try
            {
                // A value of another type leaves NodeValue null, so Draw then clears the grid.
                NodeValue = data as List<TempControl>;
            }
            catch (Exception ex)
            {
                LogManager.LogException(ex, "[WebPagesTempControlOmzGridEx][SetData]");
                throw new BTException((int)StaticManagers.ErrorCodes.unableToSetValueNode);
            }
        }

        #endregion

        #region Draw

        public override void Draw(string nodeLabel)
        {
            try
            {
                // FormatGrid must run after RetrieveStructure, because it looks columns up by name
                // and adds Params to the columns that were retrieved.
                _lockDraw = true;

                if (NodeValue != null)
                {
                    SetDataBinding(NodeValue, string.Empty);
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
                LogManager.LogException(ex, "[WebPagesTempControlOmzGridEx][Draw]");
                throw new BTException((int)StaticManagers.ErrorCodes.unableToDrawView);
            }
            finally
            {
                _lockDraw = false;
                this.Refresh();
            }
        }

        #endregion

        #region FormatGrid

        private void FormatGrid()
        {
            // Every retrieved column is hidden first, so only the columns set visible below and
            // the added Params column are shown.
            foreach (GridEXColumn c in RootTable.Columns)
            {
                c.Visible = false;
            }

            RootTable.Columns["Description"].Visible = true;
            RootTable.Columns["OmzType"].Visible = true;
            RootTable.Columns["ObjectType"].Visible = true;

            // Params is created here rather than retrieved from the data, so its cell text comes
            // from OnFormattingRow and its edits are written back by OnUpdatingCell.
            GridEXColumn param = new GridEXColumn("Params");
            RootTable.Columns.AddRange(new GridEXColumn[]
                                                               {
                                                                   param
                                                               });

            RootTable.Columns["Description"].Caption = Lang.genericText_description;
            RootTable.Columns["Params"].Caption = Lang.genericText_address;
            RootTable.Columns["OmzType"].Caption = Lang.gridEx_tempControl_commandType_caption;
            RootTable.Columns["ObjectType"].Caption = Lang.gridEx_tempControl_objectType_caption;

            RootTable.Columns["Description"].Width = 100;
            RootTable.Columns["OmzType"].Width = 70;
            RootTable.Columns["ObjectType"].Width = 120;

            // Sets the column order Description, ObjectType, Params, OmzType, from 1 to 4.
            RootTable.Columns["Description"].Position = 1;
            RootTable.Columns["ObjectType"].Position = 2;
            RootTable.Columns["Params"].Position = 3;
            RootTable.Columns["OmzType"].Position = 4;

            RootTable.Columns["Description"].EditType = EditType.NoEdit;
            RootTable.Columns["Description"].MaxLength = 15;

            RootTable.Columns["Params"].EditType = EditType.NoEdit;
            // Params accepts at most 8 digits, with a space as the mask prompt.
            RootTable.Columns["Params"].InputMask = "99999999";
            RootTable.Columns["Params"].MaskPrompt = ' ';
            RootTable.Columns["Params"].MaxLength = 8;

            // OmzType is a combo box with two choices, Presence and Action; the stored value is
            // the OmzAddressTypes member and the text comes from the language resources.
            RootTable.Columns["OmzType"].EditType = EditType.ComboBox;
            RootTable.Columns["OmzType"].HasValueList = true;
            RootTable.Columns["OmzType"].ValueList.Add(new GridEXValueListItem(OmzAddressTypes.Presence, Lang.gridEx_tempControl_type_list_index1));
            RootTable.Columns["OmzType"].ValueList.Add(new GridEXValueListItem(OmzAddressTypes.Action, Lang.gridEx_tempControl_type_list_index2));

            // ObjectType offers six OmzTempControlTypes values: Rgb, Lock, LightSwitch, and
            // AutomationUp, Down and Stop.
            RootTable.Columns["ObjectType"].EditType = EditType.ComboBox;
            RootTable.Columns["ObjectType"].HasValueList = true;
            RootTable.Columns["ObjectType"].ValueList.Add(new GridEXValueListItem(OmzTempControlTypes.Rgb, Lang.gridEx_tempControl_objType_list_index1));
            RootTable.Columns["ObjectType"].ValueList.Add(new GridEXValueListItem(OmzTempControlTypes.Lock, Lang.gridEx_tempControl_objType_list_index2));
            RootTable.Columns["ObjectType"].ValueList.Add(new GridEXValueListItem(OmzTempControlTypes.LightSwitch, Lang.gridEx_tempControl_objType_list_index3));
            RootTable.Columns["ObjectType"].ValueList.Add(new GridEXValueListItem(OmzTempControlTypes.AutomationUp, Lang.gridEx_tempControl_objType_list_index4));
            RootTable.Columns["ObjectType"].ValueList.Add(new GridEXValueListItem(OmzTempControlTypes.AutomationDown, Lang.gridEx_tempControl_objType_list_index5));
            RootTable.Columns["ObjectType"].ValueList.Add(new GridEXValueListItem(OmzTempControlTypes.AutomationStop, Lang.gridEx_tempControl_objType_list_index6));
        }

        #endregion

        #region OnFormattingRow 

        protected override void OnFormattingRow(RowLoadEventArgs e)
        {
            base.OnFormattingRow(e);

            // Skipped while Draw holds _lockDraw, so Params is only filled by formatting that
            // happens outside Draw's binding steps.
            if (_lockDraw)
                return;

            // Params shows the OMZ number worked out from the row's TempControl by GetOmzNumber.
            e.Row.Cells["Params"].Text = ((TempControl)e.Row.DataRow).GetOmzNumber();
        }

        #endregion

        #region OnUpdatingCell 

        protected override void OnUpdatingCell(UpdatingCellEventArgs e)
        {
            base.OnUpdatingCell(e);

            // Unchanged values return at once, without any check and without reporting a
            // modification.
            if (object.Equals(e.Value, e.InitialValue))
            {
                return;
            }

            if (e.Column == RootTable.Columns["Description"])
            {
                if (!CalraVia.Core.Validation.Validator.CheckGenericDescription
                    (e.Value.ToString())
                    || e.Value.ToString().Trim() == string.Empty)
                {
                    MessageBox.Show(
                        Lang.genericText_message_descriptionNotValid,
                        AppAttributes.SoftwareFriendlyName, MessageBoxButtons.OK, MessageBoxIcon.Error);

                    e.Value = e.InitialValue;
                    return;
                }
            }
            // When the command type changes, the row's current OMZ number paired with the new type
            // must not already be used in the project's web pages. The row checked is the first
            // selected item, not e.Row.
            if (e.Column == RootTable.Columns["OmzType"]
                && AppHelper.GetProject().WebPages.CheckIfOmzAddressUsed(((TempControl)SelectedItems[0].GetRow().DataRow).GetOmzNumber(), (OmzAddressTypes)e.Value) && !object.Equals(e.Value, e.InitialValue))
            {
                MessageBox.Show(
                    Lang.mainForm_message_addressAlreadyUsed,
                    AppAttributes.SoftwareFriendlyName, MessageBoxButtons.OK, MessageBoxIcon.Error);

                e.Value = e.InitialValue;
                return;
            }
            if (e.Column == RootTable.Columns["Params"])
            {
                int omzNumber;
                // Text that does not parse as an int, which includes text beyond int range, is
                // rejected, as is any number above UpperLimit3ByteUnsigned. The error message
                // shows both the lower and the upper limit.
                if (!int.TryParse(e.Value.ToString(), out omzNumber) || omzNumber > NumericTextBox.UpperLimit3ByteUnsigned)
                {
                    MessageBox.Show(
                        Lang.validator_message_errorFormalAddressFormat(NumericTextBox.LowerLimit3ByteUnsigned, NumericTextBox.UpperLimit3ByteUnsigned),
                        AppAttributes.SoftwareFriendlyName, MessageBoxButtons.OK, MessageBoxIcon.Error);

                    e.Value = e.InitialValue;
                    return;
                }
                // A number that is in range must not already be used with the row's current OMZ
                // type.
                if (AppHelper.GetProject().WebPages.CheckIfOmzAddressUsed(e.Value.ToString(), ((TempControl)SelectedItems[0].GetRow().DataRow).GetOmzType())
                    && !object.Equals(e.Value, e.InitialValue))
                {
                    MessageBox.Show(
                        Lang.mainForm_message_addressAlreadyUsed,
                        AppAttributes.SoftwareFriendlyName, MessageBoxButtons.OK, MessageBoxIcon.Error);

                    e.Value = e.InitialValue;
                    return;
                }
                ((TempControl)SelectedItems[0].GetRow().DataRow).SetOmzNumber(e.Value.ToString(), ((TempControl)SelectedItems[0].GetRow().DataRow).OmzType);
            }

            // Reached for accepted Description, OmzType and Params edits, and for changes in any
            // other column.
            AppHelper.GetProject().ReportModifications();
        }
        #endregion

        #region OnEditingCell

        protected override void OnEditingCell(EditingCellEventArgs e)
        {
            base.OnEditingCell(e);
            // Params has no bound value, so when editing begins the editor is loaded with the
            // row's current OMZ number from GetOmzNumber.
            if (e.Column == RootTable.Columns["Params"])
            {
                e.Value = ((TempControl)CurrentRow.DataRow).GetOmzNumber();
            }
        }

        #endregion 

        #region IStructureRuleChecker Members

        public override bool CheckValidity(ValidityCheckModes validityCheckMode,
                                    out NodeStatus nodeStatus)
        {
            // Same reset as the other grids: ResetAll for mode All, ResetDependent otherwise, and
            // always valid.
            nodeStatus = CurrentNodeStatus;

            switch (validityCheckMode)
            {
                case ValidityCheckModes.All:
                    nodeStatus.ResetAll();
                    break;
                default:
                    nodeStatus.ResetDependent();
                    break;
            }

            return true;
        }

        #endregion

        protected override void OnColumnHeaderClick(ColumnActionEventArgs e)
        {
            base.OnColumnHeaderClick(e);

            // Only the Description and Params headers sort. Params is sorted through its OMZ
            // number, since it has no bound value of its own.
            if (e.Column != RootTable.Columns["Description"] && e.Column != RootTable.Columns["Params"])
                return;

            foreach (GridEXColumn gridExColumn in RootTable.Columns)
            {
                gridExColumn.SortIndicator = SortIndicator.None;
            }

            if (e.Column == RootTable.Columns["Description"])
            {
                // The direction is updated before Sort, because the comparers read these fields
                // while sorting.
                _descSortOrder = SwitchSortOrder(_descSortOrder);
                NodeValue.Sort(CompareDesc);
                RootTable.Columns["Description"].SortIndicator = _descSortOrder == SortOrder.Ascending
                                                                     ? SortIndicator.Ascending
                                                                     : SortIndicator.Descending;
            }
            if (e.Column == RootTable.Columns["Params"])
            {
                _addressSortOrder = SwitchSortOrder(_addressSortOrder);
                NodeValue.Sort(CompareAddress);
                RootTable.Columns["Params"].SortIndicator = _addressSortOrder == SortOrder.Ascending
                                                                 ? SortIndicator.Ascending
                                                                 : SortIndicator.Descending;
            }
            // Refetch shows the reordered list, and the reorder is reported as a project
            // modification.
            Refetch();
            AppHelper.GetProject().ReportModifications();
        }

        private int CompareDesc(TempControl x, TempControl y)
        {
            if (_descSortOrder == SortOrder.Ascending)
            {
                return x.Description.CompareTo(y.Description);
            }
            return y.Description.CompareTo(x.Description);
        }

        /// <summary>
        /// Sorts numerically through CompareAddresses when both OMZ numbers parse, so "9" comes
        /// before "10" in ascending order.
        /// </summary>
        private int CompareAddress(TempControl x, TempControl y)
        {
            return CompareAddresses(x.GetOmzNumber(), y.GetOmzNumber(), _addressSortOrder);
        }
    }

    /// <summary>
    /// Grid over a List&lt;Automation&gt;. It shows Description and a Params column whose ellipsis
    /// button opens an address picker, and the chosen address is stored in the row's Automation.
    /// </summary>
    internal class WebPagesAutomationGridEx : WSGridEx
    {
        #region Fields

        /// <summary>
        /// True during Draw, so OnFormattingRow leaves Params empty while the grid is being bound.
        /// </summary>
        private bool _lockDraw;

        #endregion

        #region NodeValue (Protected Property)

        protected List<Automation> NodeValue { get; private set; }

        #endregion

        #region WebPagesAutomationGridEx (CTor)

        internal WebPagesAutomationGridEx(string nodeName, ImageList imageList)
            : base(nodeName, imageList)
        {
        }

        #endregion

        #region SetData

        public override void SetData(object data)
        {
            try
            {
                // A value of any other type, or null, makes the next Draw clear the grid.
                NodeValue = data as List<Automation>;
            }
            catch (Exception ex)
            {
                LogManager.LogException(ex, "[WebPagesAutomationGridEx][SetData]");
                throw new BTException((int)StaticManagers.ErrorCodes.unableToSetValueNode);
            }
        }

        #endregion

        #region Draw

        public override void Draw(string nodeLabel)
        {
            try
            {
                // The list is bound first, then structure is retrieved and FormatGrid runs. The
                // flag is always cleared in finally, even if a step throws.
                _lockDraw = true;

                if (NodeValue != null)
                {
                    SetDataBinding(NodeValue, string.Empty);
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
                LogManager.LogException(ex, "[WebPagesAutomationGridEx][Draw]");
                throw new BTException((int)StaticManagers.ErrorCodes.unableToDrawView);
            }
            finally
            {
                _lockDraw = false;
                this.Refresh();
            }
        }

        #endregion

        #region FormatGrid

        private void FormatGrid()
        {
            // All retrieved columns are hidden, leaving Description and the added Params column as
            // the only ones shown.
            foreach (GridEXColumn c in RootTable.Columns)
            {
                c.Visible = false;
            }

            RootTable.Columns["Description"].Visible = true;

            GridEXColumn param = new GridEXColumn("Params");
            RootTable.Columns.AddRange(new GridEXColumn[]
                                                               {
                                                                   param
                                                               });


            RootTable.Columns["Description"].Caption = Lang.genericText_description;
            RootTable.Columns["Params"].Caption = Lang.genericText_parameters;

            RootTable.Columns["Description"].Width = 40;

            RootTable.Columns["Description"].Position = 1;
            RootTable.Columns["Params"].Position = 2;

            RootTable.Columns["Description"].EditType = EditType.NoEdit;
            RootTable.Columns["Description"].MaxLength = 15;

            // Params is a text box with an ellipsis button shown on the current row only. Clicking
            // that button runs OnColumnButtonClick.
            RootTable.Columns["Params"].EditType = EditType.TextBox;
            RootTable.Columns["Params"].ButtonStyle = ButtonStyle.Ellipsis;
            RootTable.Columns["Params"].ButtonDisplayMode = CellButtonDisplayMode.CurrentRow;
            RootTable.Columns["Params"].TextAlignment = TextAlignment.Near;
        }

        #endregion

        #region OnFormattingRow 

        /// <summary>
        /// Runs the BTGridEx handler directly, skipping the Params text that this class's override
        /// fills in.
        /// </summary>
        protected void BaseOnFormattingRow(RowLoadEventArgs e)
        {
            base.OnFormattingRow(e);
        }

        protected override void OnFormattingRow(RowLoadEventArgs e)
        {
            base.OnFormattingRow(e);

            if (_lockDraw)
                return;

            // Params shows a description that the project's Automation data builds from the row's
            // Automation, so it follows the row's Address.
            e.Row.Cells["Params"].Text = AppHelper.GetProject().Automation.GetDescriptionFormAddress(e.Row.DataRow as Automation);
        }

        #endregion

        #region OnUpdatingCell
        /// <summary>
        /// Runs the BTGridEx update handler without this class's description check and without
        /// reporting a modification.
        /// </summary>
        protected void BaseOnUpdatingCell(UpdatingCellEventArgs e)
        {
            base.OnUpdatingCell(e);
        }

        protected override void OnUpdatingCell(UpdatingCellEventArgs e)
        {
            base.OnUpdatingCell(e);

            // Unchanged values return at once, so nothing is checked and no modification is
            // reported.
            if (object.Equals(e.Value, e.InitialValue))
            {
                return;
            }
            if (e.Column == RootTable.Columns["Description"])
            {
                // A description must pass CheckGenericDescription and must not be blank after
                // trimming. Otherwise the initial value is put back.
                if (!CalraVia.Core.Validation.Validator.CheckGenericDescription
                    (e.Value.ToString())
                    || e.Value.ToString().Trim() == string.Empty)
                {
                    MessageBox.Show(
                        Lang.genericText_message_descriptionNotValid,
                        AppAttributes.SoftwareFriendlyName, MessageBoxButtons.OK, MessageBoxIcon.Error);

                    e.Value = e.InitialValue;
                    return;
                }
            }

            AppHelper.GetProject().ReportModifications();
        }

        protected override void OnCellValueChanged(ColumnActionEventArgs e)
        {
            base.OnCellValueChanged(e);
            // A combo-box change is committed at once with UpdateData, without waiting for the
            // user to leave the cell.
            if (e.Column.EditType == EditType.ComboBox)
            {
                UpdateData();
            }
        }

        #endregion

        #region OnColumnButtonClick

        protected override void OnColumnButtonClick(ColumnActionEventArgs e)
        {
            base.OnColumnButtonClick(e);

            // The picker is built with the application language, the resource text id, the current
            // log level and the PointToPoint address type.
            CalraVia.GUI.CommonComponents.Plugins.AutomationAddress.AutomationAddressUtility automationUtility = new CalraVia.GUI.CommonComponents.Plugins.AutomationAddress.AutomationAddressUtility(
                       Utilities.GenericUtilities.AppLanguage,
                       ((CalraVia.Core.Resources.BTResourceManager)Lang.ResXResourceManager).TextID,
                       LogManager.GetLogLevel(),
                       CalraVia.GUI.CommonComponents.Plugins.AutomationAddress.AddressType.PointToPoint,
                       false,
                       false, 
                       true);

            // The picker starts from the selected row's GetWhere value.
            automationUtility.SetValues(new ArrayList { ((Automation)SelectedItems[0].GetRow().DataRow).GetWhere() });
            automationUtility.Show();

            // On Cancel, the row and the project are left unchanged.
            if (automationUtility.GetResponse() == CalraVia.GUI.Plugins.Common.Response.Cancel)
            {
                return;
            }

            // The picked value becomes the address behind the "*2*0*" prefix; for example, a pick
            // of "15" gives "*2*0*15".
            var automationAdress = automationUtility.GetValues()[0].ToString();

            // Choosing the row's current address again returns before the lights check, so the row
            // does not collide with its own address and no modification is reported.
            if (((Automation)SelectedItems[0].GetRow().DataRow).Address == string.Format("*2*0*{0}", automationAdress)) 
            {
                return;
            }

            // An address already used by a light is refused with an error, and the row keeps its
            // old address.
            if (AppHelper.GetProject().Lights.CheckIfLightAddressUsed(
                string.Format("*2*0*{0}", automationAdress)))
            {
                MessageBox.Show(
                    Lang.gridEx_automation_message_addressAlreadyUsedInLights,
                    AppAttributes.SoftwareFriendlyName, MessageBoxButtons.OK, MessageBoxIcon.Error);

                return;
            }

            ((Automation)SelectedItems[0].GetRow().DataRow).Address =
                string.Format("*2*0*{0}", automationAdress);
            // After the new address is stored, the change is reported and the grid is refreshed so
            // Params shows the new description.
            AppHelper.GetProject().ReportModifications();
            this.Refresh();
        }
        #endregion

        #region IStructureRuleChecker Members

        public override bool CheckValidity(ValidityCheckModes validityCheckMode,
                                    out NodeStatus nodeStatus)
        {
            // Resets the status with ResetAll for mode All and ResetDependent otherwise, and
            // always reports the node as valid.
            nodeStatus = CurrentNodeStatus;

            switch (validityCheckMode)
            {
                case ValidityCheckModes.All:
                    nodeStatus.ResetAll();
                    break;
                default:
                    nodeStatus.ResetDependent();
                    break;
            }

            return true;
        }

        #endregion
    }
}
