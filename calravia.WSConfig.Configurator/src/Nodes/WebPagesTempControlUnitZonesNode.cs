/*
 * Provides the tree node that lists the zones of one temperature control unit, together with the
 * grid that edits them. The node looks up its unit by id in the project's TempControl data each
 * time it needs it. It binds the grid directly to the unit's Zones list and adds an item manager
 * with add, remove and remove-all buttons. After each add or delete it updates the zone count in
 * the tree, the parent's bold state and the button enabling, and reports the change to the
 * project. The grid hides the raw Address column, shows a computed Params text per row, rejects
 * invalid descriptions and changes a zone's address through a dialog checked against the addresses
 * already used. InitNode must run before BuildNode, because BuildNode relies on _data and
 * _maxZones.
 */
using System;
using System.Collections.Generic;
using CalraVia.Configurators.Common.Entities.WebPages;
using CalraVia.Core;
using CalraVia.Core.Validation;
using CalraVia.Core.Validation.NodeListValidation;
using CalraVia.Core.Exceptions;
using CalraVia.GUI.CommonComponents.Grids;
using CalraVia.GUI.CommonComponents.Grids.GridEXes;
using CalraVia.GUI.CommonComponents.Grids.Misc;
using calravia.WSConfig.Common.StaticManagers;
using calravia.WSConfig.Configurator.Project;
using calravia.WSConfig.Configurator.Resources;
using calravia.WSConfig.Configurator.Resources.Languages;
using calravia.WSConfig.Configurator.StaticManagers;
using calravia.WSConfig.Configurator.Utilities;
using Janus.Windows.GridEX;

namespace calravia.WSConfig.Configurator.Nodes
{
    class WebPagesTempControlUnitZonesNode : BTTreeNode
    {
        #region Private Members
        private const string _name = "zones";
        private const string _imageKey = "zones";

        /// <summary>
        /// Upper bound for this unit's zone count, either 99 or 4; UpdateItemManager disables Add
        /// when the count equals it.
        /// </summary>
        private int _maxZones;
        private BTItemManager _itemManager;
        /// <summary>
        /// Holds the whole TempControl node, not one unit; the unit is fetched again through
        /// GetControlUnitById on each use.
        /// </summary>
        private WSConfigProject.TempControlNode _data;
        /// <summary>
        /// Used with TreeManager.GetNodeFromName to reach the parent unit node, which is cast and
        /// asked to refresh its font via SetStatus.
        /// </summary>
        private readonly string _parentNodeName;
        private readonly int _idControlUnit;
        #endregion

        #region Constructors
        internal WebPagesTempControlUnitZonesNode(int id, string parentNodeName)
            : base(_name, Lang.treeView_zones, _imageKey,
                   AppHelper.TreeManager.GetTreeImage(_imageKey))
        {
            _idControlUnit = id;
            _parentNodeName = parentNodeName;
        }
        #endregion

        #region Public Methods
        internal override IBTView View
        {
            get { return _view; }
        }
        internal override NodeAttributes GetNodeAttributes()
        {
            return _nodeAtt;
        }
        internal override void InitNode()
        {
            try
            {
                // A ControlUnit99Zones gets 99; a unit of any other class falls to the else branch
                // and gets 4.
                if (AppHelper.GetProject().TempControl.GetControlUnitById(_idControlUnit) is ControlUnit99Zones)
                {
                    _maxZones = 99;
                }
                else
                {
                    _maxZones = 4;
                }
                _data = AppHelper.GetProject().TempControl;
                // Shows the current zone count in the node label, then lets the parent re-evaluate
                // whether it should be bold.
                AppHelper.TreeManager.SetTreeNodeElementNumber(this, Lang.treeView_zones, _data.GetControlUnitById(_idControlUnit).Zones.Count);
                ((WebPagesTempControlUnitNode)AppHelper.TreeManager.GetNodeFromName(_parentNodeName)).SetStatus();
            }
            catch (Exception ex)
            {
                LogManager.LogException(ex, "[WebPagesTempControlUnitZonesNode][InitNode]");
                throw new BTException((int)ErrorCodes.unableToInitNode);
            }
        }
        internal override void BuildNode()
        {
            try
            {
                // The last argument is true only for a ControlUnit4Zones; the grid uses it to
                // restrict address changes and in the address-used check.
                _view = new WebPagesTempControlUnitZonesGridEx(_name, _imageList,
                    _data, AppHelper.GetProject().TempControl.GetControlUnitById(_idControlUnit),
                    AppHelper.GetProject().TempControl.GetControlUnitById(_idControlUnit) is ControlUnit4Zones);
                
                // The project's own Zones list is passed, so grid edits and deletions act directly
                // on the project data.
                _view.SetData(_data.GetControlUnitById(_idControlUnit).Zones);

                _itemManager =
                    new BTItemManager(BTItemManager.VisibleButtons.AddButton | BTItemManager.VisibleButtons.RemoveButton | BTItemManager.VisibleButtons.RemoveAllButton);
                _itemManager.SetToolTipTexts(Lang.itemManager_zone_add_toolTip, string.Empty,
                    Lang.itemManager_zone_remove_toolTip, Lang.itemManager_zone_removeAll_toolTip,
                    string.Empty, string.Empty, string.Empty, string.Empty);
                // Needs _maxZones and _data from InitNode to choose the initial button states.
                UpdateItemManager();

                // Handlers are attached to the item manager created just above; a new BuildNode
                // creates a new manager and attaches them again.
                AssignEventhandlers();

                _view.Draw(_nodeAtt.Label);
            }
            catch
            {
                ExceptionManager.Manage(new BTException((int)ErrorCodes.unableToBuildNode), "[WebPagesTempControlUnitZonesNode][BuildNode]");
            }
        }

        private void AssignEventhandlers()
        {
            _itemManager.AddClick += new BTItemManager.EventHandler(_itemManager_AddClick);
            _itemManager.RemoveClick += new BTItemManager.EventHandler(_itemManager_RemoveClick);
            _itemManager.RemoveAllClick += new BTItemManager.EventHandler(_itemManager_RemoveAllClick);
        }
        private void _itemManager_AddClick(object sender, EventArgs e)
        {
            try
            {
                // The second argument is true exactly when the unit has no zones yet.
                _data.AddControlUnitZone(_data.GetControlUnitById(_idControlUnit), 
                    _data.GetControlUnitById(_idControlUnit).Zones.Count == 0);
                AppHelper.TreeManager.SetTreeNodeElementNumber(this, Lang.treeView_zones, _data.GetControlUnitById(_idControlUnit).Zones.Count);
                ((WebPagesTempControlUnitNode)AppHelper.TreeManager.
                        GetNodeFromName(_parentNodeName)).SetStatus();
            }
            catch
            {
                // Any exception from the add or the refresh steps shows this single message, and
                // the return skips the grid refetch and the modification report.
                System.Windows.Forms.MessageBox.Show(Lang.mainForm_message_everyAddressUsed, AppAttributes.SoftwareFriendlyName,
                                                     System.Windows.Forms.MessageBoxButtons.OK,
                                                     System.Windows.Forms.MessageBoxIcon.Error);
                return;
            }

            ((BTGridEx)_view).Refetch();
            // Reached only after a successful add, after Refetch has shown the new zone in the
            // grid.
            AppHelper.GetProject().ReportModifications();
            UpdateItemManager();
        }
        /// <summary>
        /// Deletion in the grid is enabled only for this call; the finally block sets AllowDelete
        /// back to False even if Delete or a later step throws, and exceptions still propagate.
        /// </summary>
        private void _itemManager_RemoveClick(object sender, EventArgs e)
        {
            try
            {
                ((BTGridEx)_view).AllowDelete = InheritableBoolean.True;
                ((BTGridEx)_view).Delete();
                // Because the grid is bound to the Zones list, the count read a few lines below
                // already reflects the deletion.
                AppHelper.GetProject().ReportModifications();
                UpdateItemManager();
                AppHelper.TreeManager.SetTreeNodeElementNumber(this, Lang.treeView_zones, _data.GetControlUnitById(_idControlUnit).Zones.Count);
                ((WebPagesTempControlUnitNode)AppHelper.TreeManager.
                        GetNodeFromName(_parentNodeName)).SetStatus();
            }
            finally
            {
                ((BTGridEx)_view).AllowDelete = InheritableBoolean.False;
            }
        }
        private void _itemManager_RemoveAllClick(object sender, EventArgs e)
        {
            // Nothing is removed unless the user answers Yes.
            if (System.Windows.Forms.MessageBox.Show(Lang.mainForm_message_confirmCancel, AppAttributes.SoftwareFriendlyName,
                                                     System.Windows.Forms.MessageBoxButtons.YesNo,
                                                     System.Windows.Forms.MessageBoxIcon.Warning) ==
                System.Windows.Forms.DialogResult.Yes)
            {
                try
                {
                    ((BTGridEx)_view).AllowDelete = InheritableBoolean.True;
                    // Selects every row position so that the single Delete call below removes all
                    // zones; AllowDelete is restored in finally.
                    foreach (GridEXRow row in ((BTGridEx)_view).GetRows())
                    {
                        ((BTGridEx)_view).SelectedItems.Add(row.Position);
                    }
                    ((BTGridEx)_view).Delete();
                    AppHelper.GetProject().ReportModifications();
                    UpdateItemManager();
                    AppHelper.TreeManager.SetTreeNodeElementNumber(this, Lang.treeView_zones, _data.GetControlUnitById(_idControlUnit).Zones.Count);
                    ((WebPagesTempControlUnitNode)AppHelper.TreeManager.
                        GetNodeFromName(_parentNodeName)).SetStatus();
                }
                finally
                {
                    ((BTGridEx)_view).AllowDelete = InheritableBoolean.False;
                }
            }
        }
        internal override void DrawNode()
        {
            try
            {
                _view.Draw(_nodeAtt.Label);
                // The grid and the item manager are placed side by side through the area manager.
                AppHelper.AreaManager.DrawGrid(_view, 0, 0, 2);
                AppHelper.AreaManager.DrawItemManager(_itemManager, 0, 1, 1);
            }
            catch
            {
                ExceptionManager.Manage(new BTException((int)ErrorCodes.unableToDrawNode), "[WebPagesTempControlUnitZonesNode][DrawNode]");
            }
        }
        /// <summary>
        /// Starts from both buttons enabled and then applies two overrides. With 0 zones only Add
        /// stays enabled. When the count equals _maxZones, for example 4 zones on a 4-zone unit,
        /// only the remove buttons stay enabled.
        /// </summary>
        private void UpdateItemManager()
        {
            _itemManager.SetAddButtonEnabling(true);
            _itemManager.SetRemoveButtonsEnabling(true);

            if (_data.GetControlUnitById(_idControlUnit).Zones.Count == 0)
            {
                _itemManager.SetAddButtonEnabling(true);
                _itemManager.SetRemoveButtonsEnabling(false);
            }

            // Compares with equality, so the Add button is disabled only when the count is exactly
            // _maxZones.
            if (_data.GetControlUnitById(_idControlUnit).Zones.Count == _maxZones)
            {
                _itemManager.SetAddButtonEnabling(false);
                _itemManager.SetRemoveButtonsEnabling(true);
            }
        }
        internal override bool CheckValidity(ValidityCheckModes validityCheckMode, out NodeStatus nodeStatus)
        {
            try
            {
                // Builds the grid on demand when validation runs before the node has been shown.
                if (_view == null) BuildNode();
                return _view.CheckValidity(validityCheckMode, out nodeStatus);

            }
            catch (Exception ex)
            {
                LogManager.LogException(ex, "[WebPagesTempControlUnitZonesNode][DoCrossChecks]");
                throw new BTException((int)ErrorCodes.unableToCheckNode);
            }  
        }

        internal override void DefineNodeDependencies()
        {
        }
        #endregion

    }

    /// <summary>
    /// Grid bound to a List of ControlUnitZone; it formats the columns, computes address text per
    /// row and handles edits and address changes.
    /// </summary>
    class WebPagesTempControlUnitZonesGridEx : WSGridEx
    {
        #region Private Members
        private List<ControlUnitZone> _nodeValue;
        /// <summary>
        /// True while Draw rebuilds the binding and structure, so OnFormattingRow skips computing
        /// the Params text; the Refresh in finally runs after the flag is cleared.
        /// </summary>
        private bool _lockDraw;
        private readonly WSConfigProject.TempControlNode _tempControlNode;
        private readonly ControlUnit _controlUnit;
        private readonly bool _isControlUnit4Zones;
        #endregion

        #region Constructors
        internal WebPagesTempControlUnitZonesGridEx(string nodeName, 
            System.Windows.Forms.ImageList imageList,
            WSConfigProject.TempControlNode tempControlNode, ControlUnit controlUnit, bool isControlUnit4Zones)
            : base(nodeName, imageList)
        {
            _tempControlNode = tempControlNode;
            _isControlUnit4Zones = isControlUnit4Zones;
            _controlUnit = controlUnit;
            // These keys are the image keys given to the Type and Fancoil value list items in
            // FormatGrid.
            ImageList.Images.Add("disabled", GenericRes.disabled);
            ImageList.Images.Add("enabled", GenericRes.enabled);
            ImageList.Images.Add("heating", GenericRes.heating);
            ImageList.Images.Add("conditioning", GenericRes.conditioning);
            ImageList.Images.Add("both", GenericRes.both);
        }
        #endregion

        #region Overridings
        public override void SetData(object data)
        {
            try
            {
                // The as cast yields null instead of throwing when data is not a List of
                // ControlUnitZone; Draw then clears the structure.
                _nodeValue = data as List<ControlUnitZone>;
            }
            catch (Exception ex)
            {
                LogManager.LogException(ex, "[WebPagesTempControlUnitZonesGridEx][SetData]");
                throw new BTException((int)ErrorCodes.unableToSetValueNode);
            }
        }
        public override void Draw(string nodeLabel)
        {
            try
            {
                _lockDraw = true;
                if (_nodeValue != null)
                {
                    SetDataBinding(_nodeValue, "");
                    // RetrieveStructure creates columns from the bound objects; FormatGrid then
                    // expects the Address, Description, Type and Fancoil columns to exist.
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
                LogManager.LogException(ex, "[WebPagesTempControlUnitZonesGridEx][Draw]");
                throw new BTException((int)ErrorCodes.unableToDrawView);
            }
            finally
            {
                _lockDraw = false;
                Refresh();
            }
        }
        #endregion
        #region Grid Look customizations
        private void FormatGrid()
        {
            // Address stays hidden; the unbound Params column added below displays it through
            // OnFormattingRow and edits it through its ellipsis button.
            RootTable.Columns["Address"].Visible = false;
            RootTable.Columns["Description"].Visible = true;

            GridEXColumn paramsColumn = new GridEXColumn("Params");
            RootTable.Columns.AddRange(new GridEXColumn[] { paramsColumn });
            RootTable.Columns["Description"].Caption = Lang.genericText_description;
            // Params carries the address caption even though it is a computed column.
            RootTable.Columns["Params"].Caption = Lang.genericText_address;
            RootTable.Columns["Type"].Caption = Lang.genericText_type;
            RootTable.Columns["Fancoil"].Caption = Lang.gridEx_zones_fancoil_caption;
            RootTable.Columns["Description"].Width = 25;
            RootTable.Columns["Params"].Width = 40;
            RootTable.Columns["Type"].Width = 15;
            RootTable.Columns["Fancoil"].Width = 15;
            RootTable.Columns["Description"].Position = 1;
            RootTable.Columns["Params"].Position = 2;
            RootTable.Columns["Type"].Position = 3;
            RootTable.Columns["Fancoil"].Position = 4;

            RootTable.Columns["Description"].EditType = EditType.TextBox;
            // Limits typed descriptions to 15 characters before OnUpdatingCell validates them.
            RootTable.Columns["Description"].MaxLength = 15;
            RootTable.Columns["Params"].EditType = EditType.ComboBox;
            RootTable.Columns["Params"].ButtonStyle = ButtonStyle.Ellipsis;
            RootTable.Columns["Params"].ButtonDisplayMode = CellButtonDisplayMode.OnMouseOver;
            RootTable.Columns["Params"].TextAlignment = TextAlignment.Far;
            RootTable.Columns["Type"].EditType = EditType.ComboBox;
            RootTable.Columns["Type"].HasValueList = true;
            // Maps each TypeOfZones value to a localized text and one of the images added in the
            // constructor.
            RootTable.Columns["Type"].ValueList.Add(new GridEXValueListItem(ControlUnitZone.TypeOfZones.Heating,
                                                    Lang.gridEx_zones_type_list_index1, "heating"));
            RootTable.Columns["Type"].ValueList.Add(new GridEXValueListItem(ControlUnitZone.TypeOfZones.Conditioning,
                                                    Lang.gridEx_zones_type_list_index2, "conditioning"));
            RootTable.Columns["Type"].ValueList.Add(new GridEXValueListItem(ControlUnitZone.TypeOfZones.Both,
                                                    Lang.gridEx_zones_type_list_index3, "both"));
            RootTable.Columns["Fancoil"].EditType = EditType.ComboBox;
            RootTable.Columns["Fancoil"].HasValueList = true;
            // Fancoil values are the strings "0" and "1", shown as no and yes.
            RootTable.Columns["Fancoil"].ValueList.Add(new GridEXValueListItem("0",
                                                    Lang.genericText_no, "disabled"));
            RootTable.Columns["Fancoil"].ValueList.Add(new GridEXValueListItem("1",
                                                    Lang.genericText_yes, "enabled"));
        }
        protected override void OnFormattingRow(RowLoadEventArgs e)
        {
            base.OnFormattingRow(e);
            if (_lockDraw) return;

            // The address text comes from the project, computed from the row's ControlUnitZone.
            e.Row.Cells["Params"].Text = 
                AppHelper.GetProject().TempControl.
                        GetZoneDescriptionFromAddress(e.Row.DataRow as ControlUnitZone);
        }
        protected override void OnUpdatingCell(UpdatingCellEventArgs e)
        {
            base.OnUpdatingCell(e);
            // An unchanged value returns without reporting a modification.
            if (object.Equals(e.Value, e.InitialValue)) return;

            if (e.Column == RootTable.Columns["Description"])
            {
                // A description is rejected when the validator refuses it or when it is blank
                // after trimming; the cell reverts to its initial value.
                if (!Validator.CheckGenericDescription(e.Value.ToString())
                    || e.Value.ToString().Trim() == string.Empty)
                {
                    System.Windows.Forms.MessageBox.Show(Lang.genericText_message_descriptionNotValid,
                                                         AppAttributes.SoftwareFriendlyName,
                                                         System.Windows.Forms.MessageBoxButtons.OK,
                                                         System.Windows.Forms.MessageBoxIcon.Error);
                    e.Value = e.InitialValue;
                    return;
                }
            }
            // Every accepted change, in any column, marks the project as modified.
            AppHelper.GetProject().ReportModifications();
        }
        protected override void OnCellValueChanged(ColumnActionEventArgs e)
        {
            base.OnCellValueChanged(e);
            // Combo box columns call UpdateData as soon as their value changes, so Type and
            // Fancoil selections reach the bound zone without leaving the cell.
            if (e.Column.EditType == EditType.ComboBox)
            {
                UpdateData();
            }
        }
        protected override void OnColumnButtonClick(ColumnActionEventArgs e)
        {
            base.OnColumnButtonClick(e);

            // On a 4-zone unit the address can only be changed while the unit has at most one
            // zone; with 2 or more an error is shown and nothing changes.
            if (_isControlUnit4Zones && _controlUnit.Zones.Count > 1)
            {
                System.Windows.Forms.MessageBox.Show(Lang.mainForm_message_cantChangeZone,
                                                     AppAttributes.SoftwareFriendlyName,
                                                     System.Windows.Forms.MessageBoxButtons.OK,
                                                     System.Windows.Forms.MessageBoxIcon.Error);
                return;
            }

            // Works on the first selected row; the dialog starts at the current address parsed as
            // an integer and offers the range 1 to 99.
            ComboBoxForm form = new ComboBoxForm(int.Parse(((ControlUnitZone)SelectedItems[0].GetRow().DataRow).Address), 1, 99,
                                               Lang.gridEx_zones_address_groupBox_text, Lang.gridEx_zones_address_help_text);
            form.ShowDialog();
            if (form.DialogResult == System.Windows.Forms.DialogResult.Cancel) return;

            string oldAddress = ((ControlUnitZone) SelectedItems[0].GetRow().DataRow).Address;
            // Padded to two digits to match the stored form, e.g. 7 becomes "07", so the equality
            // test with oldAddress works.
            string newAddress = form.Value.ToString().PadLeft(2,'0');

            if (oldAddress == newAddress) return;
            ((ControlUnitZone)SelectedItems[0].GetRow().DataRow).Address = "-100";

            // The row's address has already been replaced before this check; if the new address is
            // in use, the old address is put back and the change is abandoned.
            if (_tempControlNode.CheckIfZoneAddressUsed(int.Parse(newAddress), _isControlUnit4Zones))
            {
                ((ControlUnitZone)SelectedItems[0].GetRow().DataRow).Address = oldAddress;
                System.Windows.Forms.MessageBox.Show(Lang.mainForm_message_addressAlreadyUsed,
                                                     AppAttributes.SoftwareFriendlyName,
                                                     System.Windows.Forms.MessageBoxButtons.OK,
                                                     System.Windows.Forms.MessageBoxIcon.Error);
                return;
            }

            ((ControlUnitZone)SelectedItems[0].GetRow().DataRow).Address = newAddress;
            // Refresh reformats the rows so the Params text shows the new address.
            AppHelper.GetProject().ReportModifications();
            Refresh();
        }

        public override bool CheckValidity(ValidityCheckModes validityCheckMode, out NodeStatus nodeStatus)
        {
            // Never reports an error: it resets the current status, all of it in All mode and only
            // the dependent part otherwise, and returns true.
            nodeStatus = CurrentNodeStatus;

            if (validityCheckMode == ValidityCheckModes.All)
            {
                nodeStatus.ResetAll();
            }
            else
            {
                nodeStatus.ResetDependent();
            }

            return true;
        } 
        #endregion
    }
}
