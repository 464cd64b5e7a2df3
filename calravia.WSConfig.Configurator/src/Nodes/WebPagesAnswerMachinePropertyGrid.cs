/*
 * Shows an answer-service node in a property grid and writes the user's edits back to it. SetData
 * must run before Draw, which reads the stored node to build fixed rows with ids 1 to 7 under
 * categories -1, 0, 10, 20 and 30. For each entrance panel it adds a subcategory and three rows
 * whose ids are the panel index plus 128, 256 or 512. List rows get their choices from
 * OnDisplayedValuesNeeded; OnPropertyChanged maps the chosen index back into the node, and
 * OnPropertyButtonClicked opens dialogs for the address and message rows. The same id scheme lets
 * GetSelectedItemIndex recover the panel index from the selected row.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using VisualHint.SmartPropertyGrid;
using calravia.WSConfig.Configurator.Resources.Languages;
using calravia.WSConfig.Configurator.Utilities;
using calravia.WSConfig.Configurator.Project;
using calravia.WSConfig.Configurator.StaticManagers;
using calravia.WSConfig.Common.StaticManagers;
using CalraVia.GUI.Plugins.Common;
using CalraVia.GUI.CommonComponents.Plugins.AutomationAddress;

namespace calravia.WSConfig.Configurator.Nodes
{
    internal class WebPagesAnswerMachinePropertyGrid : WSPropertyGrid
    {
        /// <summary>
        /// Holds the three flag values in the order address, camera, level. GetSelectedItemIndex
        /// tests them in this order and returns on the first match.
        /// </summary>
        private readonly List<int> _bitArray = new List<int>();
        /// <summary>
        /// Added to a panel's zero-based index to form the id of its address row, for example 128 +
        /// 2 = 130 for the third panel. A panel index below 128 stays clear of all three bits, so
        /// subtracting the bit gives the index back.
        /// </summary>
        internal const int BitAddress = 128;
        /// <summary>
        /// Offset for a panel's camera-presence row, for example 256 + 0 = 256 for the first panel.
        /// </summary>
        internal const int BitSurvCamPresence = 256;
        /// <summary>
        /// Offset for a panel's level row, for example 512 + 1 = 513 for the second panel.
        /// </summary>
        internal const int BitLevel = 512;

        /// <summary>
        /// Declared inside the class, so within it the name EventHandler means this delegate and
        /// not System.EventHandler.
        /// </summary>
        internal delegate void EventHandler(object sender, EnablingChangedEventArgs e);
        /// <summary>
        /// Raised from OnPropertyChanged when row 1 changes, carrying the new AnsweringService
        /// string ("0" or "1").
        /// </summary>
        internal event EventHandler EnablingChanged;

        /// <summary>
        /// Node being edited. It is set by SetData and read and written by every draw and edit path
        /// below.
        /// </summary>
        private WSConfigProject.AnswerServiceNode _nodeValue;
        
        /// <summary>
        /// Initializes a new instance of the <see cref="WebPagesAnswerMachinePropertyGrid"/> class.
        /// </summary>
        /// <param name="nodeName">Name of the node.</param>
        /// <param name="imageList">The image list.</param>
        internal WebPagesAnswerMachinePropertyGrid(string nodeName, ImageList imageList)
            : base(nodeName, imageList)
        {
            // One image list is created, and every row with icons points at index 0.
            ImageListValues = new ImageList[1];
            for (int i = 0; i < ImageListValues.Length; i++)
            {
                ImageListValues[i] = new ImageList();
            }
            // Icons go in the order disabled, then enabled. This matches the two-entry
            // disabled/enabled lists built in OnDisplayedValuesNeeded.
            FillValuesIcons(calravia.WSConfig.Configurator.Resources.GenericRes.disabled, 0, 1);
            FillValuesIcons(calravia.WSConfig.Configurator.Resources.GenericRes.enabled, 0, 1);
            _bitArray.Add(BitAddress);
            _bitArray.Add(BitSurvCamPresence);
            _bitArray.Add(BitLevel);
        }

        /// <summary>
        /// Sets the data.
        /// </summary>
        /// <param name="data">The data.</param>
        public override void SetData(object data)
        {
            try
            {
                // The as cast leaves the field null when data is some other type. Draw then fails
                // at its first node read and reports unableToDrawView.
                _nodeValue = data as WSConfigProject.AnswerServiceNode;
            }
            catch (Exception ex)
            {
                LogManager.LogException(ex, "[WebPagesAnswerMachinePropertyGrid][SetData]");
                throw new CalraVia.Core.Exceptions.BTException((int)ErrorCodes.unableToSetValueNode);
            }
        }

        /// <summary>
        /// Draws this instance.
        /// </summary>
        public override void Draw(string nodeLabel)
        {
            try
            {
                // The base draw runs first. The rows below are then appended to whatever it has
                // set up.
                base.Draw(nodeLabel);
                //root
                RootEnum = AppendRootCategory(-1, nodeLabel);
                RootEnum.Property.Comment = Lang.prpGrid_webPagesAnswerMachine_comment;
                RootEnum.Property.ImageIndex = 0;
                // Id is a running value shared with the base class. Each assignment names the
                // category or row appended next, and the handlers below switch on these numbers.
                Id = 1;
                // Any AnsweringService value other than "0" shows as enabled. OnPropertyChanged
                // stores the list index, so 0 is disabled and 1 is enabled.
                PropertyEnumerator prpEnum = AppendManagedProperty(RootEnum, Id, Lang.prpGrid_webPagesAnswerMachine_amEnabling_title, typeof(string), _nodeValue.Service.AnsweringService == "0" ? Lang.genericText_disabled : Lang.genericText_enabled, Lang.prpGrid_webPagesAnswerMachine_amEnabling_comment);
                prpEnum.Property.Tag = CalraVia.GUI.CommonComponents.Grids.PropertyGrids.PropertyStatusTags.PropertyNormal;
                prpEnum.Property.Value.ImageSize = new System.Drawing.Size(16, 16);
                prpEnum.Property.Value.ImageList = ImageListValues[0];
                // The LIST feel makes this a drop-down, whose entries OnDisplayedValuesNeeded
                // supplies for id 1.
                prpEnum.Property.Feel = GetRegisteredFeel(LIST);

                Id = 0;
                RootEnum = AppendRootCategory(Id, Lang.prpGrid_webPagesAnswerMachine_activationAuxiliary_header);
                RootEnum.Property.Tag = CalraVia.GUI.CommonComponents.Grids.PropertyGrids.PropertyStatusTags.PropertyNormal;
                Id = 2;
                // The auxiliary output counts as enabled only while AddressLight is not empty.
                // Case 2 of OnPropertyChanged sets it to empty or "11" to match.
                prpEnum = AppendManagedProperty(RootEnum, Id, Lang.prpGrid_webPagesAnswerMachine_enabling_title, typeof(string), _nodeValue.AddressLight == string.Empty ? Lang.genericText_disabled : Lang.genericText_enabled, Lang.prpGrid_webPagesAnswerMachine_enabling_comment);
                prpEnum.Property.Tag = CalraVia.GUI.CommonComponents.Grids.PropertyGrids.PropertyStatusTags.PropertyNormal;
                prpEnum.Property.Value.ImageSize = new System.Drawing.Size(16, 16);
                prpEnum.Property.Value.ImageList = ImageListValues[0];
                prpEnum.Property.Feel = GetRegisteredFeel(LIST);
                Id = 3;
                // Shows the current Aux value through the same format used for the nine list
                // entries. No image list is attached, so this row has no icon.
                prpEnum = AppendManagedProperty(RootEnum, Id, Lang.prpGrid_webPagesAnswerMachine_auxiliaryActivation_title, typeof(string), Lang.prpGrid_webPagesAnswerMachine_auxiliaryActivation_listFormat(_nodeValue.Aux), Lang.prpGrid_webPagesAnswerMachine_auxiliaryActivation_comment);
                prpEnum.Property.Tag = CalraVia.GUI.CommonComponents.Grids.PropertyGrids.PropertyStatusTags.PropertyNormal;
                prpEnum.Property.Value.ImageSize = new System.Drawing.Size(16, 16);
                prpEnum.Property.Feel = GetRegisteredFeel(LIST);
                Id = 4;
                // The BUTTON feel routes clicks on this row to case 4 of OnPropertyButtonClicked,
                // which edits AddressLight.
                prpEnum = AppendManagedProperty(RootEnum, Id, Lang.prpGrid_webPagesAnswerMachine_address_title, typeof(string), _nodeValue.FromXmlAddress(), Lang.prpGrid_webPagesAnswerMachine_address_comment);
                prpEnum.Property.Tag = CalraVia.GUI.CommonComponents.Grids.PropertyGrids.PropertyStatusTags.PropertyNormal;
                prpEnum.Property.Feel = GetRegisteredFeel(BUTTON);

                Id = 10;
                RootEnum = AppendRootCategory(Id, Lang.prpGrid_webPagesAnswerMachine_presentationMessage_header);
                RootEnum.Property.Tag = CalraVia.GUI.CommonComponents.Grids.PropertyGrids.PropertyStatusTags.PropertyNormal;
                Id = 5;
                // The button on the message row opens MessageForm through case 5 of
                // OnPropertyButtonClicked.
                prpEnum = AppendManagedProperty(RootEnum, Id, Lang.prpGrid_webPagesAnswerMachine_message_title, typeof(string), _nodeValue.Message, Lang.prpGrid_webPagesAnswerMachine_message_comment);
                prpEnum.Property.Tag = CalraVia.GUI.CommonComponents.Grids.PropertyGrids.PropertyStatusTags.PropertyNormal;
                prpEnum.Property.Feel = GetRegisteredFeel(BUTTON);

                Id = 20;
                RootEnum = AppendRootCategory(Id, Lang.prpGrid_webPagesAnswerMachine_numberOfPhotos_header);
                RootEnum.Property.Tag = CalraVia.GUI.CommonComponents.Grids.PropertyGrids.PropertyStatusTags.PropertyNormal;
                Id = 6;
                // The photo count is shown through FromXmlNFoto. Edits go back through ToXmlNFoto
                // with the chosen list index from 0 to 3.
                prpEnum = AppendManagedProperty(RootEnum, Id, Lang.prpGrid_webPagesAnswerMachine_numberOfPhotos_title, typeof(string), _nodeValue.FromXmlNFoto(), Lang.prpGrid_webPagesAnswerMachine_numberOfPhotos_comment);
                prpEnum.Property.Tag = CalraVia.GUI.CommonComponents.Grids.PropertyGrids.PropertyStatusTags.PropertyNormal;
                prpEnum.Property.Value.ImageSize = new System.Drawing.Size(16, 16);
                prpEnum.Property.Feel = GetRegisteredFeel(LIST);

                Id = 30;
                RootEnum = AppendRootCategory(Id, Lang.prpGrid_webPagesAnswerMachine_emailService_header);
                RootEnum.Property.Tag = CalraVia.GUI.CommonComponents.Grids.PropertyGrids.PropertyStatusTags.PropertyNormal;
                Id = 7;
                // EmailSentEthernet "0" shows as disabled and anything else as enabled.
                prpEnum = AppendManagedProperty(RootEnum, Id, Lang.prpGrid_webPagesAnswerMachine_emailForw_title, typeof(string), _nodeValue.EmailSentEthernet == "0" ? Lang.genericText_disabled : Lang.genericText_enabled, Lang.prpGrid_webPagesAnswerMachine_emailForw_comment);
                prpEnum.Property.Tag = CalraVia.GUI.CommonComponents.Grids.PropertyGrids.PropertyStatusTags.PropertyNormal;
                prpEnum.Property.Value.ImageSize = new System.Drawing.Size(16, 16);
                prpEnum.Property.Value.ImageList = ImageListValues[0];
                prpEnum.Property.Feel = GetRegisteredFeel(LIST);

                // Id 40 is the category that the enabling switch turns on and off together with 0,
                // 10, 20 and 30.
                RootEnum = AppendRootCategory(40, Lang.prpGrid_webPagesAnswerMachine_entrancePanels_header);
                int i = -1;
                PropertyEnumerator tmpEnum;
                int maskValue;
                foreach (CalraVia.Configurators.Common.Entities.WebPages.EntrancePanel entrancePanel in _nodeValue.EntrancePanels)
                {
                    // Panel subcategories take ids 0, 1, 2 and so on. The header shows Id + 1, so
                    // the first panel reads as 1.
                    Id = ++i;
                    tmpEnum = AppendSubCategory(RootEnum, Id, string.Format(Lang.prpGrid_webPagesAnswerMachine_entrancePanel_header, Id + 1));
                    tmpEnum.Property.Tag = CalraVia.GUI.CommonComponents.Grids.PropertyGrids.PropertyStatusTags.PropertyNormal;
                    tmpEnum.Property.ImageIndex = 1;

                    // The row id is the panel index plus 128. OnPropertyChanged and
                    // GetSelectedItemIndex subtract 128 to find the panel.
                    maskValue = Id + BitAddress;
                    prpEnum = AppendManagedProperty(tmpEnum, maskValue, Lang.prpGrid_webPagesAnswerMachine_entrancePanel_address_title, typeof(string), entrancePanel.Address, Lang.prpGrid_webPagesAnswerMachine_entrancePanel_address_comment);
                    prpEnum.Property.Tag = CalraVia.GUI.CommonComponents.Grids.PropertyGrids.PropertyStatusTags.PropertyNormal;
                    prpEnum.Property.Feel = GetRegisteredFeel(MASKEDEDIT);
                    // The "99" mask allows two digit positions, padded with spaces. This is why
                    // OnPropertyChanged trims and left-pads the typed value.
                    prpEnum.Property.Value.Look = new PropertyMaskedEditLook("99", ' ');
                    prpEnum.Property.Value.Validator = new BTPropertyValidatorAddress(prpEnum, 0, 95);
                    
                    maskValue = Id + BitSurvCamPresence;
                    // SurvCameraPresence "0" shows as no and anything else as yes. This matches
                    // the no/yes list, whose index is stored back directly.
                    prpEnum = AppendManagedProperty(tmpEnum, maskValue, Lang.prpGrid_webPagesAnswerMachine_entrancePanel_survCameraPresence_title, typeof(string), entrancePanel.SurvCameraPresence == "0" ? Lang.genericText_no : Lang.genericText_yes, Lang.prpGrid_webPagesAnswerMachine_entrancePanel_survCameraPresence_comment);
                    prpEnum.Property.Tag = CalraVia.GUI.CommonComponents.Grids.PropertyGrids.PropertyStatusTags.PropertyNormal;
                    prpEnum.Property.Value.ImageSize = new System.Drawing.Size(16, 16);
                    prpEnum.Property.Value.ImageList = ImageListValues[0];
                    prpEnum.Property.Feel = GetRegisteredFeel(LIST);

                    maskValue = Id + BitLevel;
                    // Level "0" shows as private riser and any other value as public. Edits store
                    // "2" for public (list index 0) and "0" for private (index 1).
                    prpEnum = AppendManagedProperty(tmpEnum, maskValue, Lang.prpGrid_webPagesAnswerMachine_entrancePanel_level_title, typeof(string), entrancePanel.Level == "0" ? Lang.genericText_privateRiser : Lang.genericText_publicRiser, Lang.prpGrid_webPagesAnswerMachine_entrancePanel_level_comment);
                    prpEnum.Property.Tag = CalraVia.GUI.CommonComponents.Grids.PropertyGrids.PropertyStatusTags.PropertyNormal;
                    prpEnum.Property.Value.ImageSize = new System.Drawing.Size(16, 16);
                    prpEnum.Property.Feel = GetRegisteredFeel(LIST);
                }
                // The five categories follow the answering service switch. They are enabled only
                // when AnsweringService is not "0".
                EnableProperty(FindProperty(0), _nodeValue.Service.AnsweringService != "0" ? true : false);
                EnableProperty(FindProperty(10), _nodeValue.Service.AnsweringService != "0" ? true : false);
                EnableProperty(FindProperty(20), _nodeValue.Service.AnsweringService != "0" ? true : false);
                EnableProperty(FindProperty(30), _nodeValue.Service.AnsweringService != "0" ? true : false);
                EnableProperty(FindProperty(40), _nodeValue.Service.AnsweringService != "0" ? true : false);
                // Rows 3 and 4 are blanked when no AddressLight is set. This replaces the values
                // given to them when they were appended above.
                FindProperty(3).Property.Value.SetValue(_nodeValue.AddressLight == string.Empty ? string.Empty : Lang.prpGrid_webPagesAnswerMachine_auxiliaryActivation_listFormat(_nodeValue.Aux));
                FindProperty(4).Property.Value.SetValue(_nodeValue.AddressLight == string.Empty ? string.Empty : _nodeValue.FromXmlAddress());

                // Rows 3 and 4 are re-enabled from AddressLight only while the service is on.
                // Otherwise their disabled parent category already governs them.
                if (_nodeValue.Service.AnsweringService != "0")
                {
                    EnableProperty(FindProperty(3), _nodeValue.AddressLight == string.Empty ? false : true);
                    EnableProperty(FindProperty(4), _nodeValue.AddressLight == string.Empty ? false : true);
                }
            }
            catch (Exception ex)
            {
                // Any failure while building the grid is logged and rethrown as a BTException
                // carrying unableToDrawView.
                LogManager.LogException(ex, "[WebPagesAnswerMachinePropertyGrid][Draw]");
                throw new CalraVia.Core.Exceptions.BTException((int)ErrorCodes.unableToDrawView);
            }
        }

        #region Events Handling Methods

        /// <summary>
        /// Called when [displayed values needed].
        /// </summary>
        /// <param name="e">The <see cref="VisualHint.SmartPropertyGrid.DisplayedValuesNeededEventArgs"/> instance containing the event data.</param>
        protected override void OnDisplayedValuesNeeded(DisplayedValuesNeededEventArgs e)
        {
            try
            {
                // Builds the drop-down choices for a list row from its id. The list index the user
                // picks is what OnPropertyChanged stores, so the order of entries is part of the
                // data format.
                base.OnDisplayedValuesNeeded(e);
                string[] tmpArray;
                int i = e.PropertyEnum.Property.Id;
                switch (i)
                {
                    // Ids 1, 2 and 7 share disabled/enabled, so index 0 means off and index 1
                    // means on.
                    case 1:
                    case 2:
                    case 7:
                        tmpArray = new string[2];
                        tmpArray[0] = Lang.genericText_disabled;
                        tmpArray[1] = Lang.genericText_enabled;
                        break;
                    // Nine entries are formatted from 1 to 9. Picking index k stores Aux as k + 1,
                    // for example index 0 gives "1" and index 8 gives "9".
                    case 3:
                        tmpArray = new string[9];
                        for (int j = 1; j <= 9; j++)
                        {
                            tmpArray[j - 1] = Lang.prpGrid_webPagesAnswerMachine_auxiliaryActivation_listFormat(j);
                        }
                        break;
                    // Ids 10, 11 and 13 get off/on. None of these ids is a list row built by Draw
                    // here, since 10 is a category id.
                    case 10:
                    case 11:
                    case 13:
                        tmpArray = new string[2];
                        tmpArray[0] = Lang.genericText_off;
                        tmpArray[1] = Lang.genericText_on;
                        break;
                    // Four entries are formatted with 1, 4, 8 and 16. The chosen index from 0 to 3
                    // is passed to ToXmlNFoto.
                    case 6:
                        tmpArray = new string[4];
                        tmpArray[0] = Lang.prpGrid_webPagesAnswerMachine_auxiliaryActivation_list_index1Format(1);
                        tmpArray[1] = Lang.prpGrid_webPagesAnswerMachine_auxiliaryActivation_list_index234Format(4);
                        tmpArray[2] = Lang.prpGrid_webPagesAnswerMachine_auxiliaryActivation_list_index234Format(8);
                        tmpArray[3] = Lang.prpGrid_webPagesAnswerMachine_auxiliaryActivation_list_index234Format(16);
                        break;
                    default:
                        // Panel rows are recognised by their flag bit. Camera is tested before
                        // level, and an address row (bit 128 only) reaches the final return.
                        if ((i & BitSurvCamPresence) == BitSurvCamPresence)
                        {
                            tmpArray = new string[2];
                            tmpArray[0] = Lang.genericText_no;
                            tmpArray[1] = Lang.genericText_yes;
                        }
                        else if ((i & BitLevel) == BitLevel)
                        {
                            tmpArray = new string[2];
                            // Public riser comes first, so index 0 stores Level "2" and index 1
                            // stores "0" in OnPropertyChanged.
                            tmpArray[0] = Lang.genericText_publicRiser;
                            tmpArray[1] = Lang.genericText_privateRiser;
                        }
                        else
                        {
                            // Leaves e.DisplayedValues as the base handler set it. This covers the
                            // masked address rows and any other id.
                            return;
                        }
                        break;
                }
                e.DisplayedValues = tmpArray;
            }
            catch (CalraVia.Core.Exceptions.BTException btEx)
            {
                // Only BTException is caught here and rethrown with unableToDrawView. Other
                // exceptions pass to the caller unchanged.
                LogManager.LogException(btEx, "[WebPagesAnswerMachinePropertyGrid][OnDisplayedValuesNeeded]");
                throw new CalraVia.Core.Exceptions.BTException((int)ErrorCodes.unableToDrawView);
            }
        }

        /// <summary>
        /// Called when [property changed].
        /// </summary>
        /// <param name="e">The <see cref="VisualHint.SmartPropertyGrid.PropertyChangedEventArgs"/> instance containing the event data.</param>
        protected override void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            try
            {
                // Maps an edited row back into the node by its id. List rows read the in-place
                // list's SelectedIndex rather than the displayed text.
                base.OnPropertyChanged(e);
                int propId = e.PropertyEnum.Property.Id;
                // Non-string values become null, and the next check then skips all handling.
                string nValue = e.PropertyEnum.Property.Value.GetValue() as string;
                bool isModified = false;
                bool isTreeRedrawNeeded = false;
                // PreviousValue holds the row's value before the edit. It is compared as a string,
                // so re-picking the same entry changes nothing.
                if(nValue != PreviousValue && nValue != null)
                {
                    // A row that was flagged as an error requests a tree-node redraw after a
                    // successful change, so the node's status marker can be refreshed.
                    if ((CalraVia.GUI.CommonComponents.Grids.PropertyGrids.PropertyStatusTags)e.PropertyEnum.Property.Tag == CalraVia.GUI.CommonComponents.Grids.PropertyGrids.PropertyStatusTags.PropertyError)
                        isTreeRedrawNeeded = true;
                    switch (propId)
                    {
                        case 1:
                            // The list index is stored as text, for example index 1 gives
                            // AnsweringService "1".
                            _nodeValue.Service.AnsweringService = ((PropInPlaceList)InPlaceControl).SelectedIndex.ToString();
                            EnableProperty(FindProperty(0), ((PropInPlaceList)InPlaceControl).SelectedIndex == 0 ? false : true);
                            EnableProperty(FindProperty(10), ((PropInPlaceList)InPlaceControl).SelectedIndex == 0 ? false : true);
                            EnableProperty(FindProperty(20), ((PropInPlaceList)InPlaceControl).SelectedIndex == 0 ? false : true);
                            EnableProperty(FindProperty(30), ((PropInPlaceList)InPlaceControl).SelectedIndex == 0 ? false : true);
                            EnableProperty(FindProperty(40), ((PropInPlaceList)InPlaceControl).SelectedIndex == 0 ? false : true);
                            // When switching on, rows 3 and 4 stay disabled unless an AddressLight
                            // is already set, the same rule Draw applies.
                            if (((PropInPlaceList)InPlaceControl).SelectedIndex == 1)
                            {
                                EnableProperty(FindProperty(3), _nodeValue.AddressLight == string.Empty ? false : true);
                                EnableProperty(FindProperty(4), _nodeValue.AddressLight == string.Empty ? false : true);
                            }
                            // Invoked without a null check, so a handler must be attached before
                            // this row can change. Without one, the call throws and the catch
                            // below reports it.
                            EnablingChanged(this, new EnablingChangedEventArgs(_nodeValue.Service.AnsweringService));
                            isModified = true;
                            break;
                        case 2:
                            // Enabling sets Aux "1" and a default AddressLight "11". Disabling
                            // clears both to "0" and empty.
                            _nodeValue.Aux = ((PropInPlaceList)InPlaceControl).SelectedIndex == 0 ? "0" : "1";
                            _nodeValue.AddressLight = ((PropInPlaceList)InPlaceControl).SelectedIndex == 0 ? string.Empty : "11";
                            // Row 3 shows the first list entry and row 4 shows the default address
                            // description. Both are blanked and greyed when disabled.
                            FindProperty(3).Property.Value.SetValue(((PropInPlaceList)InPlaceControl).SelectedIndex == 0 ? string.Empty : Lang.prpGrid_webPagesAnswerMachine_auxiliaryActivation_listFormat(_nodeValue.Aux));
                            FindProperty(4).Property.Value.SetValue(((PropInPlaceList)InPlaceControl).SelectedIndex == 0 ? string.Empty : _nodeValue.FromXmlAddress());
                            EnableProperty(FindProperty(3), ((PropInPlaceList)InPlaceControl).SelectedIndex == 0 ? false : true);
                            EnableProperty(FindProperty(4), ((PropInPlaceList)InPlaceControl).SelectedIndex == 0 ? false : true);
                            isModified = true;
                            break;
                        case 3:
                            // Converts the zero-based list index to the stored number, for example
                            // 2 gives "3".
                            _nodeValue.Aux = (((PropInPlaceList)InPlaceControl).SelectedIndex + 1).ToString();
                            isModified = true;
                            break;
                        case 6:
                            _nodeValue.ToXmlNFoto(((PropInPlaceList)InPlaceControl).SelectedIndex);
                            isModified = true;
                            break;
                        case 7:
                            _nodeValue.EmailSentEthernet = ((PropInPlaceList)InPlaceControl).SelectedIndex.ToString();
                            // Turning e-mail forwarding on here also switches on the project-wide
                            // e-mail setting. Turning it off leaves that setting as it is.
                            if (_nodeValue.EmailSentEthernet == "1")
                            {
                                AppHelper.GetProject().Email.Enabling = "1";
                            }
                            isModified = true;
                            break;
                        default:
                            int tmpId;
                            // Panel rows are decoded by bit. Each test removes its offset to find
                            // the panel index, for example 130 - 128 = 2.
                            if ((propId & BitAddress) == BitAddress)
                            {
                                tmpId = propId - BitAddress;
                                // The typed address is checked against the panel's current Level
                                // before it is stored. An empty entry makes int.Parse throw, and
                                // the catch below reports it.
                                if (_nodeValue.CheckIfEntrancePanelAddressUsed(int.Parse(nValue), _nodeValue.EntrancePanels[tmpId].Level))
                                {
                                    Show();
                                    System.Windows.Forms.MessageBox.Show(Lang.mainForm_message_addressAlreadyUsed, AppAttributes.SoftwareFriendlyName, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                                    // A duplicate address is refused. The old value is put back
                                    // and the handler returns before anything is recorded as
                                    // modified.
                                    e.PropertyEnum.Property.Value.SetValue(PreviousValue);
                                    return;
                                }
                                // The stored address is trimmed and padded to two digits, so "5 "
                                // becomes "05". The cell is then set to the same text.
                                _nodeValue.EntrancePanels[tmpId].Address = nValue.Trim().PadLeft(2, '0');
                                //update
                                e.PropertyEnum.Property.Value.SetValue(nValue.Trim().PadLeft(2, '0'));
                                isModified = true;
                            }
                            if ((propId & BitSurvCamPresence) == BitSurvCamPresence)
                            {
                                int tmpId2 = propId - BitSurvCamPresence;
                                // Stores the list index as text: 0 for no, 1 for yes.
                                _nodeValue.EntrancePanels[tmpId2].SurvCameraPresence = ((PropInPlaceList)InPlaceControl).SelectedIndex.ToString();
                                isModified = true;
                            }
                            if ((propId & BitLevel) == BitLevel)
                            {
                                int tmpId3 = propId - BitLevel;
                                //controllo doppi indirizzi 
                                if (_nodeValue.CheckIfEntrancePanelAddressUsed(int.Parse(_nodeValue.EntrancePanels[tmpId3].Address), ((PropInPlaceList)InPlaceControl).SelectedIndex == 0 ? "2" : "0"))
                                {
                                    Show();
                                    System.Windows.Forms.MessageBox.Show(Lang.mainForm_message_addressAlreadyUsed, AppAttributes.SoftwareFriendlyName, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                                    e.PropertyEnum.Property.Value.SetValue(PreviousValue);
                                    return;
                                }
                                // Index 0 (public riser) becomes "2" and index 1 (private) becomes
                                // "0". Draw reads "0" as private and anything else as public.
                                _nodeValue.EntrancePanels[tmpId3].Level = ((PropInPlaceList)InPlaceControl).SelectedIndex == 0 ? "2" : "0";
                                isModified = true;
                            }
                            break;
                    }
                }
                if (isModified)
                {
                    // The trimmed value becomes the baseline for the next comparison.
                    PreviousValue = nValue.Trim();
                    AppHelper.TreeManager.SelectedNode.ChangedPropertyId = propId;
                    // After recording which property changed, the project is revalidated and
                    // flagged as modified.
                    AppHelper.Controller.CheckProjectValidity(this);
                    AppHelper.GetProject().ReportModifications();

                    // The tree node is redrawn only if the row had been in error and the grid
                    // holds focus.
                    if (isTreeRedrawNeeded && GridContainsFocus)
                    {
                        AppHelper.TreeManager.SelectedNode.DrawNode();
                    }
                }
            }
            catch (Exception)
            {
                // Any failure is handed to ExceptionManager with unableToChangeValueNode and not
                // rethrown.
                ExceptionManager.Manage(new CalraVia.Core.Exceptions.BTException((int)ErrorCodes.unableToChangeValueNode), "[WebPagesAnswerMachinePropertyGrid][OnPropertyChanged]");
            }
        }

        /// <summary>
        /// Called when [property button clicked].
        /// </summary>
        /// <param name="e">The <see cref="VisualHint.SmartPropertyGrid.PropertyButtonClickedEventArgs"/> instance containing the event data.</param>
        protected override void OnPropertyButtonClicked(PropertyButtonClickedEventArgs e)
        {
            try
            { 
                base.OnPropertyButtonClicked(e);
                int propId = e.PropertyEnum.Property.Id;
                switch (propId)
                {
                    case 4:
                        // Opens the automation-address tool for a light address, seeded with the
                        // node's current AddressLight as its only value.
                        AutomationAddressUtility automationAddress = new AutomationAddressUtility(GenericUtilities.AppLanguage, ((CalraVia.Core.Resources.BTResourceManager)Lang.ResXResourceManager).TextID, LogManager.GetLogLevel(), AddressType.Light, true, false, true);
                        ArrayList list = new ArrayList();
                        list.Add(_nodeValue.AddressLight);
                        automationAddress.SetValues(list);
                        automationAddress.Show();
                        // A cancel leaves AddressLight and the row untouched.
                        if (automationAddress.GetResponse() == CalraVia.GUI.Plugins.Common.Response.Cancel) return;
                        string addressLight = automationAddress.GetValues()[0] as string;
                        if (addressLight == null)
                        {
                            // A missing value is raised as an exception. The catch below then
                            // reports it and redraws the tree node.
                            throw new Exception("newValue is null");
                        }
                        _nodeValue.AddressLight = addressLight;
                        // The row shows the tool's description of the address while the node keeps
                        // the raw value. Setting PropertyChanged tells the grid the value changed.
                        e.PropertyEnum.Property.Value.SetValue(automationAddress.GetDescription());
                        e.PropertyChanged = true;
                        AppHelper.GetProject().ReportModifications();
                        break;
                    case 5:
                        string oldValue = _nodeValue.Message;
                        // MessageForm is shown modally with the current message. A cancel, an
                        // unchanged name or a null name leaves the node as it was.
                        MessageForm form = new MessageForm(_nodeValue.Message);
                        form.ShowDialog();
                        if (form.DialogResult == DialogResult.Cancel) return;
                        if (form.MessageName == oldValue || form.MessageName == null) { return; }
                        _nodeValue.Message = form.MessageName;
                        e.PropertyEnum.Property.Value.SetValue(form.MessageName);
                        e.PropertyChanged = true;
                        AppHelper.GetProject().ReportModifications();
                        break;
                }
            }
            catch
            {
                // Failures in either dialog path are reported without rethrowing, and the selected
                // tree node is redrawn.
                ExceptionManager.Manage(new CalraVia.Core.Exceptions.BTException((int)ErrorCodes.unableToChangeValueNode), "[WebPagesAnswerMachinePropertyGrid][OnPropertyButtonClicked]");
                AppHelper.TreeManager.SelectedNode.DrawNode();
            }
        }

        /// <summary>
        /// Returns the zero-based entrance panel index behind the selected row, or null. For
        /// example, a selected id of 258 matches the 256 bit and returns 2.
        /// </summary>
        internal int? GetSelectedItemIndex()
        {
            // Id -1 is the first root category. Panel ids are decoded back to the panel index; the
            // other ids are the fixed rows (0 to 40), which the panels' headers (0 to 9) reuse, so
            // they name no panel.
            int index = ((PropertyEnumerator)SelectedPropertyEnumerator).Property.Id;
            if (index == -1)
                return null;
            foreach (int tmpBitAddr in _bitArray)
            {
                if ((index & tmpBitAddr) == tmpBitAddr)
                {
                    return index - tmpBitAddr;
                }
            }
            return null;
        }

        #endregion

        #region ValidityChecking Members

        public override bool CheckValidity(CalraVia.GUI.CommonComponents.Grids.ValidityCheckModes validityCheckMode, out CalraVia.Core.Validation.NodeListValidation.NodeStatus nodeStatus)
        {
            // Starts from the grid's current status object. It resets all of it in All mode, and
            // only the dependent part otherwise.
            nodeStatus = CurrentNodeStatus;
            if (validityCheckMode == CalraVia.GUI.CommonComponents.Grids.ValidityCheckModes.All)
            {
                nodeStatus.ResetAll();
            }
            else //Weak
            {
                nodeStatus.ResetDependent();
            }

            // No checks are made here, so the result is true in every mode.
            return true;
        }

        #endregion
    }
}
