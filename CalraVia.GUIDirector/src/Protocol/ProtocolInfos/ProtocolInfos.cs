/*
 * Holds the protocol-support description shared by subclasses: friendly name, firmware version,
 * supported protocols, a borderline version and two device codes. When ObjectModelList has at
 * least one entry, both device codes come from that entry's RawValue instead of the stored values.
 */
using System.Collections.Generic;
using CalraVia.Core.Exceptions;
using CalraVia.GUIMasterCommon;
using CalraVia.Protocol.ProtocolManager.Common.Model;
using CalraVia.Core.Utils;

namespace CalraVia.GUIDirector.Protocol.ProtocolInfos
{
    internal abstract class ProtocolInfos
    {
        public List<ObjectModel> ObjectModelList;

        private string _deviceCodeUSB;

        private string _deviceCodeEthOpen;

        protected ProtocolInfos()
        {
            BorderLineVersion = null;
        }

        public string DeviceFriendlyName { get; set; }

        public string ManagedFirmwareVersion { get; set; }

        public SupportedProtocol SupportedProtocols { get; set; }

        public string BorderLineVersion { get; set; }

        /// <summary>
        /// Setting always stores the value, but it is returned only while ObjectModelList is null
        /// or empty. With a list whose first RawValue is "X", both DeviceCodeUSB and
        /// DeviceCodeEthOpen read "X".
        /// </summary>
        public string DeviceCodeUSB
        {
            get
            {
                if(!IsObjectModelListDefined())
                {
                    return _deviceCodeUSB;                    
                }
                return GetDefaultObjectModel().RawValue;
            }
            set { _deviceCodeUSB = value; }
        }

        public string DeviceCodeEthOpen
        {
            get 
            {
                if (!IsObjectModelListDefined())
                {
                    return _deviceCodeEthOpen;
                }
                return GetDefaultObjectModel().RawValue;
            }
            set { _deviceCodeEthOpen = value; }
        }

        /// <summary>
        /// Returns null for a null or empty list. The device-code getters never reach that case,
        /// because they check the list first.
        /// </summary>
        private ObjectModel GetDefaultObjectModel()
        {
            if (IsObjectModelListDefined())
            {
                return ObjectModelList[0];
            }
            return null;
        }

        public bool IsObjectModelListDefined()
        {
            return ObjectModelList != null && ObjectModelList.Count > 0;
        }
    }
}
