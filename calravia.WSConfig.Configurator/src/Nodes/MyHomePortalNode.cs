/*
 * Shows and edits the project's My Home Portal settings as a tree node with a property grid and an
 * item manager. InitNode fetches the data, BuildNode creates the grid and the add and remove
 * buttons and wires their events, and DrawNode places both in the data area. Grid edits write
 * straight into the project data and report the project as modified, while the buttons change the
 * auxiliary list and redraw. The enabling mode controls both the grid's editable categories and
 * the buttons; the grid raises EnablingChanged so the node can refresh the buttons.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using CalraVia.Core.Exceptions;
using CalraVia.Core.Validation.NodeListValidation;
using CalraVia.GUI.CommonComponents.Grids;
using CalraVia.GUI.CommonComponents.Grids.Misc;
using CalraVia.GUI.CommonComponents.Grids.PropertyGrids;
using VisualHint.SmartPropertyGrid;
using calravia.WSConfig.Common.StaticManagers;
using calravia.WSConfig.Configurator.Resources;
using calravia.WSConfig.Configurator.Resources.Languages;
using calravia.WSConfig.Configurator.StaticManagers;
using calravia.WSConfig.Configurator.Utilities;

namespace calravia.WSConfig.Configurator.Nodes
{
    /// <summary>
    /// Tree node of the My Home Portal service: its enabling, connection parameters and the
    /// auxiliaries the portal watches, which the buttons add and remove.
    /// </summary>
    internal class MyHomePortalNode : BTTreeNode
    {
        private const string _name = "myHomePortal";
        private const string _imageKey = "myHomePortal";

        /// <summary>Portal auxiliary numbers run from 1 to 9, so there are at most nine.</summary>
        private const int _maxAuxiliaries = 9;

        /// <summary>
        /// Created in BuildNode; UpdateItemManager uses it, so the node must be built before its
        /// auxiliaries can change.
        /// </summary>
        private BTItemManager _itemManager;
        /// <summary>
        /// The same object is handed to the grid, so edits from either side change the project's
        /// data directly.
        /// </summary>
        private Project.WSConfigProject.MyHomePortalNode _data;

        internal MyHomePortalNode()
            : base(_name, Lang.treeview_myHomePortal, _imageKey, AppHelper.TreeManager.GetTreeImage(_imageKey))
        {
            // Index 1 of the node's images, which the grid shows on each auxiliary header; index 0
            // is the node's icon.
            _imageList.Images.Add(GenericRes.itemArrow);
        }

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
            // Only fetches the reference; BuildNode then relies on _data being set.
            _data = AppHelper.GetProject().MyHomePortal;
        }

        internal override void BuildNode()
        {
            try
            {
                _view = new MyHomePortalPropertyGrid(_name, _imageList);
                _view.SetData(_data);
                _itemManager = new BTItemManager(BTItemManager.VisibleButtons.AddButton | BTItemManager.VisibleButtons.RemoveButton
                                                 | BTItemManager.VisibleButtons.RemoveAllButton);
                _itemManager.SetToolTipTexts(string.Empty, string.Empty, Lang.itemManager_remove_toolTip,
                                             Lang.itemManager_removeAll_toolTip, string.Empty, string.Empty, string.Empty, string.Empty);
                // Sets the buttons' first state from the loaded mode and count before the handlers
                // are attached.
                UpdateItemManager();
                _itemManager.AddClick += _itemManager_AddClick;
                _itemManager.RemoveClick += _itemManager_RemoveClick;
                _itemManager.RemoveAllClick += _itemManager_RemoveAllClick;
                ((MyHomePortalPropertyGrid)_view).EnablingChanged += delegate { UpdateItemManager(); };
                _view.Draw(_nodeAtt.Label);
            }
            catch
            {
                // Build failures are reported through ExceptionManager instead of propagating to
                // the tree.
                ExceptionManager.Manage(new BTException((int)ErrorCodes.unableToBuildNode), "[MyHomePortalNode][BuildNode]");
            }
        }

        private void _itemManager_AddClick(object sender, EventArgs e)
        {
            // Reached only while fewer than nine auxiliaries exist, because UpdateItemManager
            // disables Add at the limit.
            _data.AddAuxiliary();
            AuxiliariesChanged();
        }

        private void _itemManager_RemoveClick(object sender, EventArgs e)
        {
            // The selection may be an auxiliary's header or its number; any other selection, or
            // none, does nothing.
            int index = ((MyHomePortalPropertyGrid)_view).GetSelectedAuxiliaryIndex();
            if (index < 0)
                return;
            // Later auxiliaries shift down one place; removing index 1 of three turns the old
            // index 2 into index 1, with ids 129 and 257 after the redraw.
            _data.Auxiliaries.RemoveAt(index);
            AuxiliariesChanged();
        }

        private void _itemManager_RemoveAllClick(object sender, EventArgs e)
        {
            // Only an explicit Yes clears the list; any other answer leaves every auxiliary in
            // place.
            if (MessageBox.Show(Lang.mainForm_message_confirmCancel, AppAttributes.SoftwareFriendlyName, MessageBoxButtons.YesNo,
                                MessageBoxIcon.Warning) != DialogResult.Yes)
                return;
            _data.Auxiliaries.Clear();
            AuxiliariesChanged();
        }

        private void AuxiliariesChanged()
        {
            // The redraw rebuilds the grid ids from the list's new indexes; the project is then
            // marked modified and the buttons and tree count are refreshed.
            DrawNode();
            AppHelper.GetProject().ReportModifications();
            UpdateItemManager();
        }

        /// <summary>The buttons work only while the portal is enabled; the tree shows the auxiliaries' count.</summary>
        private void UpdateItemManager()
        {
            // "0" is the disabled mode, stored from the grid's list index; any other value counts
            // as enabled.
            bool enabled = _data.PortalEnablingMode != "0";
            // Add works below the limit: with 8 auxiliaries it is enabled, with 9 it is disabled.
            _itemManager.SetAddButtonEnabling(enabled && _data.Auxiliaries.Count < _maxAuxiliaries);
            _itemManager.SetRemoveButtonsEnabling(enabled && _data.Auxiliaries.Count > 0);
            // The tree label shows how many auxiliaries there are.
            AppHelper.TreeManager.SetTreeNodeElementNumber(this, Lang.treeview_myHomePortal, _data.Auxiliaries.Count);
        }

        internal override void DrawNode()
        {
            try
            {
                // Redraws the grid from the current data before it is placed in the data area.
                _view.Draw(_nodeAtt.Label);
                AppHelper.AreaManager.DrawGrid(_view, 0, 0, 2);
                AppHelper.AreaManager.DrawItemManager(_itemManager, 0, 1, 1);
            }
            catch
            {
                ExceptionManager.Manage(new BTException((int)ErrorCodes.unableToDrawNode), "[MyHomePortalNode][DrawNode]");
            }
        }

        internal override bool CheckValidity(ValidityCheckModes validityCheckMode, out NodeStatus nodeStatus)
        {
            // The grid holds the node's status, so the check is handed to it.
            return _view.CheckValidity(validityCheckMode, out nodeStatus);
        }

        /// <summary>
        /// Leaves DepNodes empty: no other node is checked again when the portal changes.
        /// </summary>
        internal override void DefineNodeDependencies()
        {
        }
    }

    /// <summary>
    /// Property grid of the portal. Ids: 1 enabling, 2 and 7 the category headers, 3 to 6 the
    /// connection parameters; an auxiliary's index plus 128 is its header, plus 256 its number.
    /// </summary>
    internal class MyHomePortalPropertyGrid : WSPropertyGrid
    {
        /// <summary>
        /// With at most nine auxiliaries, header ids run from 128 to 136 and number ids from 256 to
        /// 264, which keeps them clear of the fixed ids 1 to 7.
        /// </summary>
        private const int BitAuxiliary = 0x80;
        private const int BitNumber = 0x100;

        /// <summary>
        /// The node's own data object; property changes write straight into it.
        /// </summary>
        private Project.WSConfigProject.MyHomePortalNode _nodeValue;

        internal event EventHandler EnablingChanged;

        internal MyHomePortalPropertyGrid(string nodeName, ImageList imageList)
            : base(nodeName, imageList)
        {
            // Disabled then enabled, the order of the enabling list.
            ImageListValues = new[] { new ImageList() };
            FillValuesIcons(GenericRes.disabled, 0, 1);
            FillValuesIcons(GenericRes.enabled, 0, 1);
        }

        public override void SetData(object data)
        {
            _nodeValue = data as Project.WSConfigProject.MyHomePortalNode;
            // Null or any other type is rejected with a BTException, so Draw can rely on
            // _nodeValue being set.
            if (_nodeValue == null)
                throw new BTException((int)ErrorCodes.unableToSetValueNode);
        }

        public override void Draw(string nodeLabel)
        {
            try
            {
                base.Draw(nodeLabel);
                // Id -1 falls outside both auxiliary ranges, so selecting the root makes
                // GetSelectedAuxiliaryIndex return -1.
                RootEnum = AppendRootCategory(-1, nodeLabel);
                RootEnum.Property.Comment = Lang.prpGrid_myHomePortal_comment;
                RootEnum.Property.ImageIndex = 0;
                // Uses the same mode test as the node, so the grid and the buttons agree on
                // whether the portal is enabled.
                bool enabled = _nodeValue.PortalEnablingMode != "0";
                PropertyEnumerator propEnum = Append(RootEnum, 1, Lang.prpGrid_myHomePortal_enabling_title,
                                                     enabled ? Lang.genericText_enabled : Lang.genericText_disabled,
                                                     Lang.prpGrid_myHomePortal_enabling_comment, LIST);
                // Shows the disabled or enabled icon next to the list value.
                propEnum.Property.Value.ImageList = ImageListValues[0];
                propEnum.Property.Value.ImageSize = new Size(16, 16);

                PropertyEnumerator category = AppendRootCategory(2, Lang.prpGrid_myHomePortal_connectionParams_header);
                Append(category, 3, Lang.prpGrid_myHomePortal_contract_title, _nodeValue.Contract,
                       Lang.prpGrid_myHomePortal_contract_comment, "edit");
                Append(category, 4, Lang.prpGrid_myHomePortal_mhwebAddress_title, _nodeValue.MHWEBAddress,
                       Lang.prpGrid_myHomePortal_mhwebAddress_comment, "edit");
                // Only the e-mail field gets a validator; the other connection values accept any
                // text.
                Append(category, 5, Lang.prpGrid_myHomePortal_mhwebEmail_title, _nodeValue.MHWEBEmail,
                       Lang.prpGrid_myHomePortal_mhwebEmail_comment, "edit").Property.Value.Validator = new BTPropertyValidatorEmail(true);
                Append(category, 6, Lang.prpGrid_myHomePortal_smtpServerAddress_title, _nodeValue.SMTPServerAddress,
                       Lang.prpGrid_myHomePortal_smtpServerAddress_comment, "edit");

                PropertyEnumerator auxiliaries = AppendRootCategory(7, Lang.prpGrid_myHomePortal_auxiliaries_header);
                for (int i = 0; i < _nodeValue.Auxiliaries.Count; i++)
                {
                    // Header id is 128 + i and its caption counts from 1, so the first auxiliary
                    // has id 128 and header 1.
                    propEnum = AppendSubCategory(auxiliaries, i + BitAuxiliary, Lang.prpGrid_myHomePortal_auxiliary_headerFormat(i + 1));
                    propEnum.Property.ImageIndex = 1;
                    // Number id is 256 + i; its drop-down offers 1 to 9 through
                    // OnDisplayedValuesNeeded.
                    Append(propEnum, i + BitNumber, Lang.prpGrid_myHomePortal_auxiliary_number_title, _nodeValue.Auxiliaries[i].Number,
                           Lang.prpGrid_myHomePortal_auxiliary_number_comment, LIST);
                }
                // While the portal is off, both categories keep their values but cannot be edited.
                EnableProperty(category, enabled);
                EnableProperty(auxiliaries, enabled);
            }
            catch (Exception ex)
            {
                // Logged, then rethrown as a BTException, which BuildNode and DrawNode catch and
                // report.
                LogManager.LogException(ex, "[MyHomePortalPropertyGrid][Draw]");
                throw new BTException((int)ErrorCodes.unableToDrawView);
            }
        }

        private PropertyEnumerator Append(PropertyEnumerator parent, int id, string title, string value, string comment, string feel)
        {
            // Every value is held as a string; the feel chooses the editor, "edit" for free text
            // or LIST for a drop-down.
            PropertyEnumerator propEnum = AppendManagedProperty(parent, id, title, typeof(string), value, comment);
            propEnum.Property.Tag = PropertyStatusTags.PropertyNormal;
            propEnum.Property.Feel = GetRegisteredFeel(feel);
            return propEnum;
        }

        /// <summary>The index of the auxiliary whose header or number is selected; -1 if none is.</summary>
        internal int GetSelectedAuxiliaryIndex()
        {
            int id = SelectedPropertyEnumerator == null ? -1 : SelectedPropertyEnumerator.Property.Id;
            // Number ids are tested first because they are the larger range: 258 gives 2, 130
            // gives 2, and 5 gives -1.
            return id >= BitNumber ? id - BitNumber : id >= BitAuxiliary ? id - BitAuxiliary : -1;
        }

        protected override void OnDisplayedValuesNeeded(DisplayedValuesNeededEventArgs e)
        {
            base.OnDisplayedValuesNeeded(e);
            // The choices are listed in mode order, so the selected list index equals the mode
            // that gets stored.
            if (e.PropertyEnum.Property.Id == 1)
                e.DisplayedValues = new[] { Lang.genericText_disabled, Lang.genericText_enabled };
            else if (e.PropertyEnum.Property.Id >= BitNumber)
                e.DisplayedValues = new[] { "1", "2", "3", "4", "5", "6", "7", "8", "9" };
        }

        protected override void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            try
            {
                base.OnPropertyChanged(e);
                int id = e.PropertyEnum.Property.Id;
                string value = e.PropertyEnum.Property.Value.GetValue() as string;
                // A value equal to PreviousValue is skipped, so no modification is reported for
                // it.
                if (value == PreviousValue)
                    return;
                switch (id)
                {
                    case 1:
                        // The list index is the mode: "0" disabled, "1" enabled.
                        _nodeValue.PortalEnablingMode = ((PropInPlaceList)InPlaceControl).SelectedIndex.ToString();
                        // Ids 2 and 7 are the connection and auxiliary categories, which follow
                        // the new mode.
                        EnableProperty(FindProperty(2), _nodeValue.PortalEnablingMode != "0");
                        EnableProperty(FindProperty(7), _nodeValue.PortalEnablingMode != "0");
                        break;
                    case 3:
                        _nodeValue.Contract = value;
                        break;
                    case 4:
                        _nodeValue.MHWEBAddress = value;
                        break;
                    case 5:
                        _nodeValue.MHWEBEmail = value;
                        break;
                    case 6:
                        _nodeValue.SMTPServerAddress = value;
                        break;
                    // Every other id is taken as an auxiliary number, at id minus 256; 258 writes
                    // to auxiliary 2.
                    default:
                        _nodeValue.Auxiliaries[id - BitNumber].Number = value;
                        break;
                }
                // Recorded so that receiving the same value again is ignored.
                PreviousValue = value;
                // Records on the selected tree node which property was changed last.
                AppHelper.TreeManager.SelectedNode.ChangedPropertyId = id;
                AppHelper.GetProject().ReportModifications();
                // Raised after the data has been updated, so the node's buttons read the new mode.
                if (id == 1 && EnablingChanged != null)
                    EnablingChanged(this, EventArgs.Empty);
            }
            catch (Exception)
            {
                ExceptionManager.Manage(new BTException((int)ErrorCodes.unableToChangeValueNode),
                                        "[MyHomePortalPropertyGrid][OnPropertyChanged]");
            }
        }

        /// <summary>The portal's values have no rules: a full check clears the status, any other its dependent errors.</summary>
        public override bool CheckValidity(ValidityCheckModes validityCheckMode, out NodeStatus nodeStatus)
        {
            // Whichever reset is applied, the check returns true in every mode.
            nodeStatus = CurrentNodeStatus;
            if (validityCheckMode == ValidityCheckModes.All)
                nodeStatus.ResetAll();
            else
                nodeStatus.ResetDependent();
            return true;
        }
    }
}
