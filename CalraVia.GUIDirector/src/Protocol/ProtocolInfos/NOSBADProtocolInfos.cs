/*
 * Holds the protocol settings of a NOSBAD-type device: its identity, USB identifiers, bootloader
 * identity and several passwords. The protocol manager reads these settings when it builds the
 * per-device info.
 */
using System.Collections.Generic;
using CalraVia.GUIDirector.Model;
using CalraVia.GUIDirector.Localization;
using CalraVia.Protocol.ProtocolManager.BMManager.Common;

namespace CalraVia.GUIDirector.Protocol.ProtocolInfos
{
    internal class NOSBADProtocolInfos : ProtocolInfos
    {
        public string DeviceID
        {
            get;
            set;
        }

        public List<NOSBADProtocolModules> NOSBADModules;

        /// <summary>
        /// NosbadManager.CreateSingleDeviceInfo reads only the first entry. It splits that entry on
        /// ';' and takes part 0 as the bootloader VID and part 1 as the PID, so the entry must
        /// contain at least one ';'.
        /// </summary>
        public string[] UsbVIdsPids
        {
            get;
            set;
        }

        public BootLoaderId BootloaderToolId
        {
            get;
            set;
        }

        public string BootloaderGuid
        {
            get;
            set;
        }

        public string DeviceType;

        public string DllCommandExtension
        {
            get;
            set;
        }

        public string ProjectXpath;

        public string ConfPwd
        {
            get;
            set;
        }

        public string DefaultPwd
        {
            get;
            set;
        }

        public string ExtraPwd
        {
            get;
            set;
        }

        /// <summary>
        /// E' la password del service pack per il device corrente
        /// (preso per il device corrente dal device protocol list)
        /// </summary>
        public string ServicePackPassword
        {
            get;
            set;
        }
    }
}
