using System;
using System.Collections.Generic;
using System.Linq;
using CalraVia.Core.Utils;
using CalraVia.Protocol.ProtocolManager.BMManager.Common;

namespace CalraVia.Protocol.ProtocolManager.Common.Model
{
    /// <summary>
    /// One device of a protocol run: how to recognise and reach it, the operations to run on it
    /// in order and, after the run, what it reported.
    /// </summary>
    public class SingleDeviceInfo
    {
        public SingleDeviceInfo()
        {
            Operations = new List<ProtocolOperationInfo>();
        }

        public Guid Guid { get; set; }
        public string MacAddress { get; set; }
        public string IpAddress { get; set; }
        public string OpenPassword { get; set; }
        public string ServicePackFullPath { get; set; }
        public string ManagedFirmwareVersion { get; set; }
        public List<ObjectModel> ObjectModels { get; set; }
        public List<ProtocolOperationInfo> Operations { get; private set; }

        /// <summary>The device codes it answers with over Ethernet and over USB (null: not by that link).</summary>
        public ObjectModel DeviceCodeEthOpen { get; private set; }
        public ObjectModel DeviceCodeUsb { get; private set; }
        public string DeviceId { get; private set; }

        /// <summary>Set by the run: the identity the device reported.</summary>
        public DeviceInformation DeviceInformation { get; set; }

        public void SetDeviceCodes(ObjectModel deviceCodeEthOpen, ObjectModel deviceCodeUsb, string deviceId)
        {
            DeviceCodeEthOpen = deviceCodeEthOpen;
            DeviceCodeUsb = deviceCodeUsb;
            DeviceId = deviceId;
        }

        public void AddOperation(ProtocolOperationInfo operation)
        {
            Operations.Add(operation);
        }

        public bool AllOperationsCompletedWithSuccess()
        {
            return Operations.All(operation => operation.CompletedWithSuccess);
        }
    }

    /// <summary>
    /// A BTESU gateway: its protocol versions, USB ids ("vid;pid"), custom checks, the files that
    /// restore its configuration, and the passwords and file-transfer accounts of each operation.
    /// </summary>
    public class BTESUBaseDeviceInfo : SingleDeviceInfo
    {
        public string BTESU2Ver { get; set; }
        public string RequestUploadVer { get; set; }
        public string WatershedVer { get; set; }
        public string BorderLineVersion { get; set; }
        public string[] UsbVidsPids { get; set; }
        public int[] CustomChecks { get; set; }
        public Dictionary<string, string> CustomChecksParameters { get; set; }

        public string CfgRestoreFolder { get; private set; }
        public string CfgRestorePwd { get; private set; }
        public string ProjectPwd { get; private set; }
        public bool CfgRestoreEnabled { get; private set; }
        public string ConfPwd { get; private set; }
        public string ServicePackPwd { get; private set; }

        /// <summary>The file-transfer accounts by operation name (uploadCfg, downloadCfg, updateFw, ConfRecovery, UpdateRecovery): user and password.</summary>
        public Dictionary<string, KeyValuePair<string, string>> FtpAccounts { get; private set; }

        public void SetCfgRestoreFiles(string folder, string pwd, string projectPwd, bool enabled)
        {
            CfgRestoreFolder = folder;
            CfgRestorePwd = pwd;
            ProjectPwd = projectPwd;
            CfgRestoreEnabled = enabled;
        }

        public void SetPasswords(string confPwd, string servicePackPwd, string userUploadCfg, string pwdUploadCfg,
                                 string userDownloadCfg, string pwdDownloadCfg, string userUpdateFw, string pwdUpdateFw,
                                 string userConfRecovery, string pwdConfRecovery, string userUpdateRecovery, string pwdUpdateRecovery)
        {
            ConfPwd = confPwd;
            ServicePackPwd = servicePackPwd;
            FtpAccounts = new Dictionary<string, KeyValuePair<string, string>>
            {
                { "uploadCfg", new KeyValuePair<string, string>(userUploadCfg, pwdUploadCfg) },
                { "downloadCfg", new KeyValuePair<string, string>(userDownloadCfg, pwdDownloadCfg) },
                { "updateFw", new KeyValuePair<string, string>(userUpdateFw, pwdUpdateFw) },
                { "ConfRecovery", new KeyValuePair<string, string>(userConfRecovery, pwdConfRecovery) },
                { "UpdateRecovery", new KeyValuePair<string, string>(userUpdateRecovery, pwdUpdateRecovery) }
            };
        }
    }

    /// <summary>
    /// A BTESU2 gateway, reached over USB-serial: transfer timeouts and delays (ms), the reboot
    /// delays and the port-open retries.
    /// </summary>
    public class BTESU2SingleDeviceInfo : BTESUBaseDeviceInfo
    {
        public int[] TuningParameters { get; private set; }

        public void SetTuningParameters(int transferResultTimeoutFactor, int defaultReadTimeout, int txDelay, int retryDelayOnReboot,
                                        int rebootMinDelay, int serialOpenPortRetry, int serialOpenPortDelayOnRetry)
        {
            TuningParameters = new[] { transferResultTimeoutFactor, defaultReadTimeout, txDelay, retryDelayOnReboot, rebootMinDelay, serialOpenPortRetry, serialOpenPortDelayOnRetry };
        }
    }

    /// <summary>
    /// A BTESU3 gateway, reached over RNDIS (network over USB): the reboot delays and the
    /// subnetwork it offers.
    /// </summary>
    public class BTESU3SingleDeviceInfo : BTESUBaseDeviceInfo
    {
        public int RetryDelayOnReboot { get; private set; }
        public int RebootMinDelay { get; private set; }
        public string SubnetworkAddress { get; private set; }
        public string SubnetworkNetMask { get; private set; }
        public string SubnetworkHostAddress { get; private set; }

        public void SetTuningParameters(int retryDelayOnReboot, int rebootMinDelay)
        {
            RetryDelayOnReboot = retryDelayOnReboot;
            RebootMinDelay = rebootMinDelay;
        }

        public void SetRNDISData(string subnetworkAddress, string subnetworkNetMask, string subnetworkHostAddress)
        {
            SubnetworkAddress = subnetworkAddress;
            SubnetworkNetMask = subnetworkNetMask;
            SubnetworkHostAddress = subnetworkHostAddress;
        }
    }

    /// <summary>
    /// A NOSBAD device, reached over USB through its bootloader.
    /// </summary>
    public class NOSBADSingleDeviceInfo : SingleDeviceInfo
    {
        public string BootloaderVid { get; set; }
        public string BootloaderPid { get; set; }
        public BootLoaderId BootloaderToolId { get; set; }
        public string BootloaderDeviceGuid { get; set; }
        public string ServicePackPassword { get; set; }
        public string ConfPwd { get; set; }
        /// <summary>Where in the uploaded project the device's data goes.</summary>
        public string UploadInfoNode { get; set; }
        public string DllCommandExtension { get; set; }
        public string BorderLineVersion { get; set; }
    }

    /// <summary>
    /// A PI device, reached over USB through its bootloader tool.
    /// </summary>
    public class PISingleDeviceInfo : SingleDeviceInfo
    {
        public BootLoaderId BootloaderToolId { get; set; }
        public string ServicePackPassword { get; set; }
        public string ConfPwd { get; set; }
    }
}
