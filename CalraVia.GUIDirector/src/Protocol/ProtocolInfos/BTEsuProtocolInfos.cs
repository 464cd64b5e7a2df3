/*
 * Holds the settings for one BTEsu device: identifiers, version strings, USB and serial timing
 * values, passwords, FTP credentials for each operation, RNDIS subnet addresses and a custom check
 * with its parameters. The fields are written from outside the class.
 * BTEsuManager.CreateSingleDeviceInfo reads them and copies them into a BTESU2 or BTESU3 device
 * info, choosing which groups to pass by the device generation.
 */
using System.Collections.Generic;
using CalraVia.GUIDirector.Protocol.ProtocolManagers;

namespace CalraVia.GUIDirector.Protocol.ProtocolInfos
{
    internal class BTEsuProtocolInfos : ProtocolInfos
    {
        internal string DeviceID;
        internal string[] UsbVIdsPids;
        internal string WatershedVer;
        internal string Btesu2Ver;
        internal string RequestUploadVer;
        /// <summary>
        /// BTESU2 device info receives all seven timing and retry values from here down to
        /// SerialOpenPortDelayOnRetry. BTESU3 receives only RetryDelayOnReboot and RebootMinDelay.
        /// </summary>
        internal int UsbSerialTransferResultTimeoutFactor;
        internal int UsbSerialDefaultReadTimeout;
        internal int UsbSerialTxDelay;
        internal int RebootMinDelay;
        internal int RetryDelayOnReboot;
        internal int SerialOpenPortRetry;
        internal int SerialOpenPortDelayOnRetry;
        internal string ConfPwd;
        internal string DefaultPwd;
        internal string ExtraPwd;
        internal string ServicePackPassword;
        internal string Ftp_user_uploadCfg;
        internal string Ftp_pwd_uploadCfg;
        internal string Ftp_user_downloadCfg;
        internal string Ftp_pwd_downloadCfg;
        internal string Ftp_user_updateFw;
        internal string Ftp_pwd_updateFw;
        internal string Ftp_user_ConfRecovery;
        internal string Ftp_pwd_ConfRecovery;
        internal string Ftp_user_UpdateRecovery;
        internal string Ftp_pwd_UpdateRecovery;

        //############# RNDIS_PARAMETERS
        public void SetRNDISData(string subnetworkAddress, string subnetworkNetMask, string subnetworkHostAddress)
        {
            // The three RNDIS values can only be set together through this method, and the public
            // properties only read them. BTEsuManager passes them only to a BTESU3 device info.
            _subnetworkAddress = subnetworkAddress;
            _subnetworkNetMask = subnetworkNetMask;
            _subnetworkHostAddress = subnetworkHostAddress;
        }

        private string _subnetworkAddress;
        public string SubnetworkAddress { get { return _subnetworkAddress; } }

        private string _subnetworkNetMask;
        public string SubnetworkNetMask { get { return _subnetworkNetMask; } }

        private string _subnetworkHostAddress;
        public string SubnetworkHostAddress { get { return _subnetworkHostAddress; } }
        
        private int _custCheck;
        public int CustomCheck
        {
            get { return _custCheck; }
            set { _custCheck = value; }
        }

        /// <summary>
        /// Starts as an empty dictionary, so readers get a non-null value unless the setter assigns
        /// null. BTEsuManager hands this same instance to the device info.
        /// </summary>
        private Dictionary<string, string> _customChecksParameters = new Dictionary<string, string>();
        public Dictionary<string, string> CustomChecksParameters
        {
            get { return _customChecksParameters; }
            set { _customChecksParameters = value; }
        }
    }
}
