/*
 * Shows and edits the five addresses of a LAN node in a property grid and checks them: address,
 * subnet mask, router, primary DNS and secondary DNS. SetData copies the node's five address
 * objects into a table keyed 1 to 5. Those keys are also the grid property ids that Draw creates,
 * so SetData must run before Draw. Values change only through each row's button: the handler opens
 * an address dialog, writes the result into the table and the cell, re-checks the project and
 * flags it as modified. CheckValidity requires an address and a mask, and in full mode reports an
 * address and router that fall in different subnets.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using VisualHint.SmartPropertyGrid;

using CalraVia.Core;
using CalraVia.Core.Exceptions;
using CalraVia.Core.Resources;
using CalraVia.Configurators.Common.Entities.Misc;
using CalraVia.GUI.CommonComponents.Grids;
using CalraVia.GUI.CommonComponents.Grids.PropertyGrids;
using CalraVia.GUI.CommonComponents.Plugins.IPAddress;

using calravia.WSConfig.Common.StaticManagers;
using static calravia.WSConfig.Configurator.Project.WSConfigProject;
using calravia.WSConfig.Configurator.Resources.Languages;
using calravia.WSConfig.Configurator.StaticManagers;
using calravia.WSConfig.Configurator.Utilities;

namespace calravia.WSConfig.Configurator.Nodes
{
    /// <summary>
    /// EthernetPropertyGrid class
    /// </summary>
    internal class EthernetPropertyGrid : WSPropertyGrid
    {
        #region fields

        /// <summary>
        /// Address objects of the current node, keyed by grid property id: 1 address, 2 subnet
        /// mask, 3 router, 4 primary DNS, 5 secondary DNS. Draw, the button handler and
        /// CheckValidity all index the table with these ids and cast each entry to IPAddress.
        /// </summary>
        private Hashtable _valueHT;

        internal EthernetPropertyGrid(string nodeName, ImageList imageList)
            : base(nodeName, imageList)
        {
        }

        #endregion fields

        #region WSPropertyGrid members

        public override void SetData(object data)
        {
            try
            {
                // A null argument and an object of another type both become null here and lead to
                // the exception below.
                LanNode lanNode = (data as LanNode);
                if (lanNode == null)
                {
                    throw new Exception("nodeValue is null");
                }
                // A new table on each call drops the values of any node shown before.
                _valueHT = new Hashtable();
                _valueHT.Add(1, lanNode.IpAddress);
                _valueHT.Add(2, lanNode.SubNetmask);
                _valueHT.Add(3, lanNode.IpRouter);
                _valueHT.Add(4, lanNode.PrimaryDNS);
                _valueHT.Add(5, lanNode.SecondaryDNS);
            }
            catch (Exception exception)
            {
                // Every failure in the block, the null check above included, is logged and
                // replaced by a BTException carrying unableToSetValueNode.
                LogManager.LogException(exception, "[EthernetPropertyGrid][SetData]");
                throw new BTException((int)ErrorCodes.unableToSetValueNode);
            }
        }

        public override void Draw(string nodeLabel)
        {
            try
            {
                base.Draw(nodeLabel);
                //create a root category tagged as generic
                RootEnum = AppendRootCategory(-1, nodeLabel);
                // The root category uses id -1, so it cannot clash with the field ids 1 to 5.
                RootEnum.Property.Comment = Lang.prpGrid_ethernet_comment;
                RootEnum.Property.ImageIndex = 0;
                //field 1: ipAddress
                Id = 1;
                // Each row shows its address as the formatted string; if SetData has not filled
                // the table, this lookup fails and the catch below reports unableToDrawView.
                PropertyEnumerator enumerator = AppendManagedProperty(RootEnum, Id, Lang.prpGrid_ethernet_ipAddress_title, typeof(string), ((IPAddress)_valueHT[Id]).GetFormattedValue(), Lang.prpGrid_ethernet_ipAddress_comment);
                // add PrpTag
                PrpTag = GridsUtil.GetTagFromStatus(CurrentNodeStatus, Id);
                enumerator.Property.Tag = PrpTag;
                // Only the address row (1) and the router row (3) take their tag from the node's
                // current validation status; when that status is not normal, its message replaces
                // the row comment so the user sees why the field is flagged.
                enumerator.Property.Comment = (PrpTag.PrpStatus != PropertyStatusTags.PropertyNormal) ? PrpTag.Message : enumerator.Property.Comment;
                // set the button feel
                enumerator.Property.Feel = GetRegisteredFeel("button");
                //field 2: subnetMask
                Id = 2;
                enumerator = AppendManagedProperty(RootEnum, Id, Lang.prpGrid_ethernet_subnetMask_title, typeof(string), ((IPAddress)_valueHT[Id]).GetFormattedValue(), Lang.prpGrid_ethernet_subnetMask_comment);
                // The subnet mask row, like the two DNS rows, always gets the normal tag, so Draw
                // never marks it from the node status, even though CheckValidity can record an
                // empty mask under id 2.
                enumerator.Property.Tag = PropertyStatusTags.PropertyNormal;
                // set the button feel
                enumerator.Property.Feel = GetRegisteredFeel("button");
                //field 3: ipRouter
                Id = 3;
                enumerator = AppendManagedProperty(RootEnum, Id, Lang.prpGrid_ethernet_ipRouter_title, typeof(string), ((IPAddress)_valueHT[Id]).GetFormattedValue(), Lang.prpGrid_ethernet_ipRouter_comment);
                // add PrpTag
                PrpTag = GridsUtil.GetTagFromStatus(CurrentNodeStatus, Id);
                enumerator.Property.Tag = PrpTag;
                enumerator.Property.Comment = (PrpTag.PrpStatus != PropertyStatusTags.PropertyNormal) ? PrpTag.Message : enumerator.Property.Comment;
                // set the button feel
                enumerator.Property.Feel = GetRegisteredFeel("button");
                //field 4: primaryDNS
                Id = 4;
                enumerator = AppendManagedProperty(RootEnum, Id, Lang.prpGrid_ethernet_primaryDNS_title, typeof(string), ((IPAddress)_valueHT[Id]).GetFormattedValue(), Lang.prpGrid_ethernet_primaryDNS_comment);
                enumerator.Property.Tag = PropertyStatusTags.PropertyNormal;
                // set the button feel
                enumerator.Property.Feel = GetRegisteredFeel("button");
                //field 5: secondaryDNS
                Id = 5;
                enumerator = AppendManagedProperty(RootEnum, Id, Lang.prpGrid_ethernet_secondaryDNS_title, typeof(string), ((IPAddress)_valueHT[Id]).GetFormattedValue(), Lang.prpGrid_ethernet_secondaryDNS_comment);
                enumerator.Property.Tag = PropertyStatusTags.PropertyNormal;
                // set the button feel
                enumerator.Property.Feel = GetRegisteredFeel("button");
            }
            catch (Exception exception)
            {
                LogManager.LogException(exception, "[EthernetPropertyGrid][Draw]");
                // Draw failures are logged and surfaced only as unableToDrawView.
                throw new BTException((int)ErrorCodes.unableToDrawView);
            }
        }

        /// <summary>
        /// The base handler is not called, so no base processing runs for changed properties; the
        /// table is updated only by the button handler.
        /// </summary>
        protected override void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            return;
        }

        protected override void OnPropertyButtonClicked(PropertyButtonClickedEventArgs e)
        {
            int id = -1;
            try
            {
                base.OnPropertyButtonClicked(e);
                id = e.PropertyEnum.Property.Id;
                // The fourth argument is 1 for the subnet mask row (id 2) and 0 for the others,
                // and the last argument is true only for the router and DNS rows (ids 3 to 5), the
                // same rows that may be left empty below.
                IPAddressUtility ipAddressUtility = new IPAddressUtility(GenericUtilities.AppLanguage, ((BTResourceManager)Lang.ResXResourceManager).TextID, LogManager.GetLogLevel(), ((id == 2) ? 1 : 0), "192.168.1.24", false, (id > 2) && true);
                ArrayList values = new ArrayList();
                values.Add(((IPAddress)_valueHT[id]).GetFormattedValue());
                ipAddressUtility.SetValues(values);
                ipAddressUtility.Show();
                // Cancel leaves the table, the cell and the project untouched.
                if (ipAddressUtility.GetResponse() == CalraVia.GUI.Plugins.Common.Response.Cancel)
                {
                    return;
                }
                string newValue = ipAddressUtility.GetValues()[0] as string;
                if (newValue == null)
                {
                    // Thrown into the catch below, which reports unableToChangeValueNode.
                    throw new Exception("newValue is null");
                }
                // router and DNS addresses may be empty
                if ((newValue == string.Empty) && (id > 2))
                {
                    ((IPAddress)_valueHT[id]).SetEmpty();
                }
                else
                {
                    string[] rawValue = newValue.Split('.');
                    ((IPAddress)_valueHT[id]).SetValues(int.Parse(rawValue[0]), int.Parse(rawValue[1]), int.Parse(rawValue[2]), int.Parse(rawValue[3]));
                }
                // The cell is written only after the table, so a parse failure leaves both holding
                // the old value.
                e.PropertyEnum.Property.Value.SetValue(newValue);
                e.PropertyChanged = true;
                AppHelper.Controller.CheckProjectValidity(this);
                AppHelper.GetProject().ReportModifications();
            }
            catch
            {
                // Every failure is reported through ExceptionManager instead of being rethrown,
                // and the selected tree node is then redrawn.
                ExceptionManager.Manage(new BTException((int)ErrorCodes.unableToChangeValueNode), "[EthernetPropertyGrid][OnPropertyButtonClicked]");
                AppHelper.TreeManager.SelectedNode.DrawNode();
            }
        }

        #endregion IPropertyGrid members

        #region IValidationHandler members

        /// <summary>
        /// Verify values themselves and coexist consistency
        /// </summary>
        /// <param name="validityCheckMode">validity check mode</param>
        /// <param name="nodeStatus">output parameter containing the node integrity, if error or warning.</param>
        /// <returns>true if everything is ok</returns>
        public override bool CheckValidity(ValidityCheckModes validityCheckMode, out CalraVia.Core.Validation.NodeListValidation.NodeStatus nodeStatus)
        {
            // The node's own status object is handed out and reset: full mode clears everything,
            // and any other mode clears only the dependent entries.
            nodeStatus = CurrentNodeStatus;
            if (validityCheckMode == ValidityCheckModes.All)
            {
                nodeStatus.ResetAll();
            }
            else
            {
                nodeStatus.ResetDependent();
            }

            // do the validity check: ip address and subnet mask must be filled
            if (validityCheckMode == ValidityCheckModes.All)
            {
                // The field checks run only in full mode; in other modes the method just resets
                // the status and returns true.
                string errorMessage;
                Property property;

                property = FindProperty(1).Property;
                // An empty formatted address counts as missing; errors are keyed by the property
                // id as text, for example "1".
                if (((IPAddress)_valueHT[1]).GetFormattedValue() == string.Empty)
                {
                    errorMessage = Lang.validator_message_errorEmptyValue;
                    nodeStatus.AddErrorInternal(property.Id.ToString(), errorMessage);
                }
                property = FindProperty(2).Property;
                if (((IPAddress)_valueHT[2]).GetFormattedValue() == string.Empty)
                {
                    errorMessage = Lang.validator_message_errorEmptyValue;
                    nodeStatus.AddErrorInternal(property.Id.ToString(), errorMessage);
                }
                // property points at the address row again, so a subnet error below is recorded
                // under id 1 as well as under the router id 3.
                property = FindProperty(1).Property;
                // is the ipRouter value on the same subnet
                Property propertyIpRouter = FindProperty(3).Property;

                // ignore cases where one of the values is empty

                string[] rawIpAddress = ((IPAddress)_valueHT[1]).GetFormattedValue().Split('.');
                string[] rawSubNetMask = ((IPAddress)_valueHT[2]).GetFormattedValue().Split('.');
                string[] rawIpRouter = ((IPAddress)_valueHT[3]).GetFormattedValue().Split('.');
                bool boolResult = true;
                // If the router, the address or the mask is empty, the subnet comparison is
                // skipped and the method returns at once, keeping any empty-value errors recorded
                // above.
                if ((((IPAddress)_valueHT[3]).GetFormattedValue() == string.Empty)
                    || (((IPAddress)_valueHT[1]).GetFormattedValue() == string.Empty)
                    || (((IPAddress)_valueHT[2]).GetFormattedValue() == string.Empty))
                {
                    return true;
                }
                for (int u = 0; u <= rawSubNetMask.GetUpperBound(0); u++)
                {
                    int temp = int.Parse(rawSubNetMask[u]);
                    if ((int.Parse(rawIpAddress[u]) & temp) != (int.Parse(rawIpRouter[u]) & temp))
                    {
                        boolResult = false;
                        break;
                    }
                }
                // A mismatch marks both the address row and the router row with the same message.
                if (boolResult == false)
                {
                    errorMessage = Lang.validator_message_errorEthernet;
                    nodeStatus.AddErrorInternal(property.Id.ToString(), errorMessage);
                    nodeStatus.AddErrorInternal(propertyIpRouter.Id.ToString(), errorMessage);
                }
            }

            // Always returns true; problems are reported only through the errors recorded in
            // nodeStatus.
            return true;
        }

        #endregion IValidationHandler members
    }
}
