/*
 * Edits two remote access settings, a sense channel and a signalization actuator address, each
 * shown under its own category as an enabled/disabled list plus a value entry. An empty string in
 * the node means the setting is off: Draw derives each enable list from that and greys out the
 * value entry, and OnPropertyChanged writes an empty string or a default value when an enable list
 * changes. The channel is chosen from a nine-entry list and stored as its 1-based number. The
 * actuator address is picked in an AutomationAddressUtility window opened by the property's
 * button. SetData must run before Draw, and each change is reported to the project.
 */
using System;
using System.Collections;

using System.Windows.Forms;
using VisualHint.SmartPropertyGrid;
using CalraVia.GUI.CommonComponents.Grids.PropertyGrids;
using CalraVia.GUI.CommonComponents.Grids;
using calravia.WSConfig.Configurator.Resources;
using calravia.WSConfig.Configurator.Resources.Languages;
using calravia.WSConfig.Configurator.StaticManagers;
using calravia.WSConfig.Configurator.Utilities;
using static calravia.WSConfig.Configurator.Project.WSConfigProject;
using calravia.WSConfig.Common.StaticManagers;
using CalraVia.Core.Exceptions;
using CalraVia.GUI.CommonComponents.Plugins.AutomationAddress;
using CalraVia.Core.Resources;
using CalraVia.GUI.Plugins.Common;
using CalraVia.Core.Validation.NodeListValidation;
using System.Drawing;

namespace calravia.WSConfig.Configurator.Nodes
{
    class RemoteAccessPropertyGrid : WSPropertyGrid
    {
        /// <summary>
        /// Node being edited, set by SetData; its RemoteAccessChannel and RemoteAccessActuator are
        /// empty while the matching setting is disabled.
        /// </summary>
        private calravia.WSConfig.Configurator.Project.WSConfigProject.RemoteAccessNode _nodeValue;

        /// <summary>
        /// Channel written when sense is enabled; it matches the first entry of the nine-entry
        /// channel list.
        /// </summary>
        private const String DefaultAccessChannel = "1";
        /// <summary>
        /// Address written when signalization is enabled; the user can then change it through the
        /// button.
        /// </summary>
        private const String DefaultAccessActuator = "0101";

        public RemoteAccessPropertyGrid(string nodeName, ImageList imageList)
            : base(nodeName, imageList)
        {
            ImageListValues = new ImageList[1];  // only one combo on route 

            for (int i = 0; i < ImageListValues.Length; i++)
            {
                ImageListValues[i] = new ImageList();
            }
            // Disabled is added before enabled, the same order as the two-entry enable lists built
            // in OnDisplayedValuesNeeded.
            FillValuesIcons(GenericRes.disabled, 0, 1);
            FillValuesIcons(GenericRes.enabled, 0, 1);
        }


        public override void SetData(Object data)
        {
            try
            {
                // `as` yields null for another type, so both null and wrong-type data end in a
                // logged unableToSetValueNode BTException.
                _nodeValue = data as calravia.WSConfig.Configurator.Project.WSConfigProject.RemoteAccessNode;

                if (_nodeValue == null)
                {
                    throw new Exception("nodeValue is null");
                }
            }
            catch (Exception ex)
            {
                LogManager.LogException(ex, "[RemoteAccessPropertyGrid][SetData]");
                throw new BTException((int)ErrorCodes.unableToSetValueNode);
            }
        }

        public override void Draw(string nodeLabel)
        {
            try
            {
                base.Draw(nodeLabel);
                RootEnum = AppendRootCategory(-1, nodeLabel);
                RootEnum.Property.Comment = Lang.prpGrid_remoteAccess_comment;
                RootEnum.Property.ImageIndex = 0;


                ///////////////////////////
                // sub group actuator SENSE DEVICE
                // Remote Access actuator SENSE set 

                Id = 1;
                // Ids 1 to 6 are assigned in order here. The RemoteAccessPgId cases in
                // OnDisplayedValuesNeeded and OnPropertyChanged act only when their values equal
                // these Ids.
                PropertyEnumerator remAcSensNodeEnum = AppendRootCategory(Id, Lang.prpGrid_remoteAccess_act_header);
                remAcSensNodeEnum.Property.Tag = PropertyStatusTags.PropertyNormal;

                // A null or empty channel counts as disabled: the enable entry then shows the
                // disabled text and the value entry is greyed out.
                bool DisabledRaChan = (String.IsNullOrEmpty(_nodeValue.RemoteAccessChannel));

                Id = 2;
                PropertyEnumerator SensePropEnum = AppendManagedProperty(remAcSensNodeEnum, Id,
                    Lang.prpGrid_remoteAccess_act_enable_title, typeof(String),
                    (DisabledRaChan) ? Lang.genericText_disabled : Lang.genericText_enabled,
                    Lang.prpGrid_remoteAccess_act_enable_comment);
                SensePropEnum.Property.Tag = PropertyStatusTags.PropertyNormal;
                // Both enable entries share the one image list built in the constructor.
                SensePropEnum.Property.Value.ImageList = ImageListValues[0];
                SensePropEnum.Property.Value.ImageSize = new Size(16, 16);
                SensePropEnum.Property.Feel = GetRegisteredFeel("list");


                Id = 3;
                SensePropEnum = AppendManagedProperty(remAcSensNodeEnum, Id,
                    Lang.prpGrid_remoteAccess_act_value_title, typeof(String),
                    _nodeValue.FromXmlAccessChannel(),
                    Lang.prpGrid_remoteAccess_act_value_comment);
                SensePropEnum.Property.Tag = PropertyStatusTags.PropertyNormal;
                // The list feel makes the grid ask OnDisplayedValuesNeeded for the nine channel
                // entries.
                SensePropEnum.Property.Feel = GetRegisteredFeel("list");

                if (DisabledRaChan)
                {
                    EnableProperty(SensePropEnum, false);
                }
                /////////////////////////////////////////////

                ///////////////////////////
                // sub group actuator SIGNALIZATION DEVICE
                // Remote Access actuator SIGNALIZATION set 
                Id = 4;
                remAcSensNodeEnum = AppendRootCategory(Id, Lang.prpGrid_remoteAccess_sign_header);
                remAcSensNodeEnum.Property.Tag = PropertyStatusTags.PropertyNormal;


                // The actuator follows the same rule: a null or empty address shows the disabled
                // text and greys out the address entry.
                bool DisabledActuator = (String.IsNullOrEmpty(_nodeValue.RemoteAccessActuator));

                Id = 5;
                SensePropEnum = AppendManagedProperty(remAcSensNodeEnum, Id,
                    Lang.prpGrid_remoteAccess_sign_enable_title, typeof(String),
                    (DisabledActuator) ? Lang.genericText_disabled : Lang.genericText_enabled,
                    Lang.prpGrid_remoteAccess_sign_enable_comment);
                SensePropEnum.Property.Tag = PropertyStatusTags.PropertyNormal;
                SensePropEnum.Property.Value.ImageList = ImageListValues[0];
                SensePropEnum.Property.Value.ImageSize = new Size(16, 16);
                SensePropEnum.Property.Feel = GetRegisteredFeel("list");


                Id = 6;
                SensePropEnum = AppendManagedProperty(remAcSensNodeEnum, Id,
                    Lang.prpGrid_remoteAccess_sign_value_title, typeof(String),
                    _nodeValue.FromXmlAccessActuator(),
                    Lang.prpGrid_remoteAccess_sign_value_comment);
                SensePropEnum.Property.Tag = PropertyStatusTags.PropertyNormal;
                // The actuator address has no list; the button feel routes its edits to
                // OnPropertyButtonClicked.
                SensePropEnum.Property.Feel = GetRegisteredFeel("button");

                if (DisabledActuator)
                {
                    EnableProperty(SensePropEnum, false);
                }
                /////////////////////////////////////////////
            }
            catch (Exception ex)
            {
                LogManager.LogException(ex, "[RemoteAccessPropertyGrid][Draw]");
                throw new BTException((int)ErrorCodes.unableToDrawView);
            }
        }


        protected override void OnDisplayedValuesNeeded(DisplayedValuesNeededEventArgs e)
        {
            try
            {
                base.OnDisplayedValuesNeeded(e);

                int id = e.PropertyEnum.Property.Id;

                string[] list;
                int i;

                // Only the two enable entries and the channel value get lists; any other Id,
                // including the actuator address, leaves DisplayedValues unset.
                switch (id)
                {
                    #region Remote Access Sense
                    case (int)RemoteAccessPgId.RemAcSenseEnable:
                        // Index 0 is disabled and index 1 is enabled; OnPropertyChanged relies on
                        // index 0 meaning disabled.
                        list = new string[2];
                        list[0] = Lang.genericText_disabled;
                        list[1] = Lang.genericText_enabled;
                        e.DisplayedValues = list;
                        break;

                    case (int)RemoteAccessPgId.RemAcSenseValue:
                        // Entry i shows channel i + 1, so the list covers channels 1 to 9 and
                        // index 2 stands for channel 3.
                        list = new String[9];
                        for (i = 0; i < list.Length; i++)
                        {
                            list[i] = Lang.prpGrid_remoteAccess_act_value_listFormat(i + 1);
                        }
                        e.DisplayedValues = list;
                        break;
                    #endregion

                    #region Remote Access Signalization
                    case (int)RemoteAccessPgId.RemAcSignEnable:
                        list = new string[2];
                        list[0] = Lang.genericText_disabled;
                        list[1] = Lang.genericText_enabled;
                        e.DisplayedValues = list;
                        break;
                    #endregion

                    default:
                        break;
                }
            }
            catch (BTException ex)
            {
                // Only BTException is caught and replaced by an unableToDrawView BTException;
                // other exception types pass through unchanged.
                LogManager.LogException(ex, "[RemoteAccessPropertyGrid][OnDisplayedValuesNeeded]");
                throw new BTException((int)ErrorCodes.unableToDrawView);
            }
        }


        #region Event managements

        protected override void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            try
            {
                base.OnPropertyChanged(e);

                int id = e.PropertyEnum.Property.Id;

                String propvalue = e.PropertyEnum.Property.Value.GetValue() as String;

                bool projectModified = false;
                bool repaintGridContainer = false;

                // Reselecting the shown value is ignored; PreviousValue is updated only once a
                // handled change marks the project modified.
                if (propvalue != PreviousValue)
                {
                    // When the changed entry is tagged as in error, the node is fully redrawn
                    // after the change, which clears the error display.
                    if (e.PropertyEnum.Property.Tag.ToString() == "PropertyError")
                    {
                        repaintGridContainer = true;
                    }

                    switch (id)
                    {
                        #region Remote Access Sense
                        case (int)RemoteAccessPgId.RemAcSenseEnable:

                            // Disabling clears the channel, then blanks and greys out the value
                            // entry so the grid matches the node.
                            if (((PropInPlaceList)InPlaceControl).SelectedIndex == 0)
                            {
                                _nodeValue.RemoteAccessChannel = String.Empty;

                                // Disabled
                                FindProperty((int)RemoteAccessPgId.RemAcSenseValue).Property.Value.SetValue(String.Empty);
                                EnableProperty(FindProperty((int)RemoteAccessPgId.RemAcSenseValue), false);
                            }
                            else
                            {
                                // Enabling always starts from DefaultAccessChannel, because
                                // disabling cleared the earlier channel; the value entry shows it
                                // and becomes editable again.
                                _nodeValue.RemoteAccessChannel = DefaultAccessChannel;

                                FindProperty((int)RemoteAccessPgId.RemAcSenseValue).Property.Value.SetValue(_nodeValue.FromXmlAccessChannel());
                                EnableProperty(FindProperty((int)RemoteAccessPgId.RemAcSenseValue), true);
                            }
                            projectModified = true;
                            break;
                        case (int)RemoteAccessPgId.RemAcSenseValue:
                            // The list index is stored as a 1-based number: picking the fourth
                            // entry, index 3, stores "4".
                            _nodeValue.RemoteAccessChannel = (((PropInPlaceList)InPlaceControl).SelectedIndex + 1).ToString();

                            projectModified = true;
                            break;
                        #endregion

                        #region Remote Access Sign
                        case (int)RemoteAccessPgId.RemAcSignEnable:

                            if (((PropInPlaceList)InPlaceControl).SelectedIndex == 0)
                            {
                                // As with sense, disabling empties the actuator address, then
                                // blanks and greys out its entry.
                                _nodeValue.RemoteAccessActuator = String.Empty;

                                // Disabled
                                FindProperty((int)RemoteAccessPgId.RemAcSignValue).Property.Value.SetValue(String.Empty);
                                EnableProperty(FindProperty((int)RemoteAccessPgId.RemAcSignValue), false);
                            }
                            else
                            {
                                // Enabling sets DefaultAccessActuator and shows it through
                                // FromXmlAccessActuator; any further change goes through the
                                // button.
                                _nodeValue.RemoteAccessActuator = DefaultAccessActuator;

                                FindProperty((int)RemoteAccessPgId.RemAcSignValue).Property.Value.SetValue(_nodeValue.FromXmlAccessActuator());
                                EnableProperty(FindProperty((int)RemoteAccessPgId.RemAcSignValue), true);
                            }
                            projectModified = true;
                            break;
                        #endregion

                        // The actuator address Id has no case here, because its value is set in
                        // OnPropertyButtonClicked.
                        default:
                            break;
                    }
                }

                if (projectModified)
                {
                    PreviousValue = propvalue;

                    // The changed Id is stored on the selected tree node before the project is
                    // told about the modification.
                    AppHelper.TreeManager.SelectedNode.ChangedPropertyId = id;
                    AppHelper.GetProject().ReportModifications();

                    // A redraw happens only when an error-tagged entry was corrected and the grid
                    // has focus.
                    if (repaintGridContainer && GridContainsFocus)
                    {
                        AppHelper.TreeManager.SelectedNode.DrawNode();
                    }
                }
            }
            catch (Exception)
            {
                // Errors are reported through ExceptionManager and not rethrown, so they stay
                // inside the event handler.
                ExceptionManager.Manage(new BTException(
                    (int)ErrorCodes.unableToChangeValueNode), "[RemoteAccessPropertyGrid][OnPropertyChanged]");
            }
        }

        // Remote Access Actuator is an Informative Device 
        protected override void OnPropertyButtonClicked(PropertyButtonClickedEventArgs e)
        {
            try
            {
                base.OnPropertyButtonClicked(e);

                // The utility gets the application language, the resource text Id and the current
                // log level, and is set to Informative addresses.
                AutomationAddressUtility automAddressUtil = new AutomationAddressUtility(
                    GenericUtilities.AppLanguage,
                    ((BTResourceManager)Lang.ResXResourceManager).TextID,
                    LogManager.GetLogLevel(),
                    AddressType.Informative,
                    true, false, true);

                // The current address is passed as a one-element list, and the answer is read back
                // from the first element.
                ArrayList currentValue = new ArrayList();
                currentValue.Add(_nodeValue.RemoteAccessActuator);

                automAddressUtil.SetValues(currentValue);

                automAddressUtil.Show();

                // Cancel returns before anything is written, so the node and the grid keep the old
                // address.
                if (automAddressUtil.GetResponse() == Response.Cancel)
                {
                    return;
                }

                // A null or non-string first value, or an empty result, sends control to the catch
                // block, which reports the error and redraws the node.
                string newValue = (automAddressUtil.GetValues()[0]) as string;
                if (newValue == null)
                {
                    throw new Exception("newValue is null");
                }

                // The node stores the raw address, while the grid entry is given the utility's
                // description of it.
                _nodeValue.RemoteAccessActuator = newValue;

                // update property grid value
                e.PropertyEnum.Property.Value.SetValue(automAddressUtil.GetDescription());
                e.PropertyChanged = true;
                AppHelper.GetProject().ReportModifications();
            }
            catch
            {
                ExceptionManager.Manage(new BTException(
                    (int)ErrorCodes.unableToChangeValueNode), "[RemoteAccessPropertyGrid][OnPropertyButtonClicked]");
                AppHelper.TreeManager.SelectedNode.DrawNode();
            }
        }
        #endregion

        public override bool CheckValidity(ValidityCheckModes validityCheckMode, out NodeStatus nodeStatus)
        {
            // Fixed or ReadOnly fields are always OK, but they are tested in case of project only: this reduces the CheckValidity time
            nodeStatus = CurrentNodeStatus;

            // An All check clears every status flag, any other mode only the dependent ones, and
            // the method always returns true.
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
    }
}
