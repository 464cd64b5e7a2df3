using System;
using System.Collections;
using System.Collections.Generic;
using CalraVia.Core.Utils;

namespace calravia.WSConfig.Configurator
{
    /// <summary>
    /// The configurator's application attributes: those of appParams.xml, handed over by the exe as
    /// a hashtable (see Init), and the constants of this program.
    /// </summary>
    internal static class AppAttributes
    {
        #region Constants
        /// <summary>The project XML inside the project file and the device configuration.</summary>
        internal const string ConfXml = "conf.xml";
        /// <summary>The assembly next to the exe holding the default project (resource ConfXml).</summary>
        internal const string ResourcesDllName = "appResources.dll";
        /// <summary>The project file pattern for the file dialogs.</summary>
        internal const string ProjectFileExtension = "*.wsc";
        /// <summary>Password of a project file (a zip).</summary>
        internal const string ProjectPassword = "WSConfigPrj";
        /// <summary>
        /// Password of the configuration zip sent to the device; the same as the project's, since an
        /// upload opens the zip the device sends back as a project.
        /// </summary>
        internal const string DefaultPwd = ProjectPassword;
        /// <summary>Password of the extra files (e-mail settings) sent to and read from the device.</summary>
        internal const string ExtraPwd = "WSConfigExtra";
        /// <summary>The configuration zip the device receives and sends back.</summary>
        internal const string ZipConfFileName = "conf.zip";
        /// <summary>Milliseconds between the attempts to reach a rebooting device.</summary>
        internal const int RetryDelayOnReboot = 2000;
        /// <summary>Extra checks of the wizard this program asks for: none.</summary>
        internal static readonly int[] CustomChecks = new int[0];
        #endregion

        /// <summary>What the next download zips into ZipConfFileName.</summary>
        internal static List<BTUtil.MyZipEntry> ConfZipContent = new List<BTUtil.MyZipEntry>();

        #region From appParams
        internal static string Brand { get; private set; }
        internal static string SoftwareFriendlyName { get; private set; }
        /// <summary>"v.r.b".</summary>
        internal static string AppVersion { get; private set; }
        internal static string AppLanguages { get; private set; }
        internal static string DeviceFriendlyName { get; private set; }
        internal static string DeviceID { get; private set; }
        internal static string DeviceCodeEthOpen { get; private set; }
        internal static string DeviceCodeUSB { get; private set; }
        internal static int UsbSerialTransferResultTimeoutFactor { get; private set; }
        internal static int UsbSerialDefaultReadTimeout { get; private set; }
        internal static int UsbSerialTxDelay { get; private set; }
        internal static int SerialOpenPortRetry { get; private set; }
        internal static int SerialOpenPortDelayOnRetry { get; private set; }
        internal static string WatershedVer { get; private set; }
        internal static string ManagedFirmwareVersion { get; private set; }
        internal static string BTESU2Ver { get; private set; }
        internal static string RequestUploadVer { get; private set; }
        /// <summary>The links the device may be reached by, e.g. "USB,ETH".</summary>
        internal static string AllowedProtocols { get; private set; }
        internal static int RebootMinDelay { get; private set; }
        internal static IEnumerable<string> UsbVidsPids { get; private set; }
        internal static string ConfPwd { get; private set; }
        internal static string ZipFrwPassword { get; private set; }
        internal static string Ftp_user_uploadCfg { get; private set; }
        internal static string Ftp_pwd_uploadCfg { get; private set; }
        internal static string Ftp_user_downloadCfg { get; private set; }
        internal static string Ftp_pwd_downloadCfg { get; private set; }
        internal static string Ftp_user_updateFw { get; private set; }
        internal static string Ftp_pwd_updateFw { get; private set; }
        internal static string Ftp_user_ConfRecovery { get; private set; }
        internal static string Ftp_pwd_ConfRecovery { get; private set; }
        internal static string Ftp_user_UpdateRecovery { get; private set; }
        internal static string Ftp_pwd_UpdateRecovery { get; private set; }
        internal static int MaxControlUnit4Zones { get; private set; }
        internal static int MaxWindDetector { get; private set; }
        internal static int MaxLuxLevelDetector { get; private set; }
        #endregion

        /// <summary>
        /// Takes the attributes from the exe's hashtable (keys as appParams names them). Numbers may
        /// come as text or as int; a missing number is 0.
        /// </summary>
        internal static void Init(Hashtable ht)
        {
            Brand = (string)ht["brand"];
            SoftwareFriendlyName = (string)ht["softwareFriendlyName"];
            AppVersion = (string)ht["applicationVersion"];
            AppLanguages = (string)ht["appLanguages"];
            DeviceFriendlyName = (string)ht["deviceFriendlyName"];
            DeviceID = (string)ht["deviceID"];
            DeviceCodeEthOpen = (string)ht["deviceCodeEthOpen"];
            DeviceCodeUSB = (string)ht["deviceCodeUSB"];
            UsbSerialTransferResultTimeoutFactor = Convert.ToInt32(ht["usbSerialTransferResultTimeoutFactor"]);
            UsbSerialDefaultReadTimeout = Convert.ToInt32(ht["usbSerialDefaultReadTimeout"]);
            UsbSerialTxDelay = Convert.ToInt32(ht["usbSerialTxDelay"]);
            SerialOpenPortRetry = Convert.ToInt32(ht["serialOpenPortRetry"]);
            SerialOpenPortDelayOnRetry = Convert.ToInt32(ht["serialOpenPortDelayOnRetry"]);
            WatershedVer = (string)ht["watershedVer"];
            ManagedFirmwareVersion = (string)ht["managedFirmwareVersion"];
            BTESU2Ver = (string)ht["btesu2Ver"];
            RequestUploadVer = (string)ht["requestUploadVer"];
            AllowedProtocols = (string)ht["supportedProtocols"];
            RebootMinDelay = Convert.ToInt32(ht["rebootMinDelay"]);
            UsbVidsPids = (IEnumerable<string>)ht["usbVidsPids"];
            ConfPwd = (string)ht["confPwd"];
            ZipFrwPassword = (string)ht["zipFrwPassword"];
            Ftp_user_uploadCfg = (string)ht["ftp_user_uploadCfg"];
            Ftp_pwd_uploadCfg = (string)ht["ftp_pwd_uploadCfg"];
            Ftp_user_downloadCfg = (string)ht["ftp_user_downloadCfg"];
            Ftp_pwd_downloadCfg = (string)ht["ftp_pwd_downloadCfg"];
            Ftp_user_updateFw = (string)ht["ftp_user_updateFw"];
            Ftp_pwd_updateFw = (string)ht["ftp_pwd_updateFw"];
            Ftp_user_ConfRecovery = (string)ht["ftp_user_ConfRecovery"];
            Ftp_pwd_ConfRecovery = (string)ht["ftp_pwd_ConfRecovery"];
            Ftp_user_UpdateRecovery = (string)ht["ftp_user_UpdateRecovery"];
            Ftp_pwd_UpdateRecovery = (string)ht["ftp_pwd_UpdateRecovery"];
            MaxControlUnit4Zones = Convert.ToInt32(ht["maxControlUnit4Zones"]);
            MaxWindDetector = Convert.ToInt32(ht["maxWindDetector"]);
            MaxLuxLevelDetector = Convert.ToInt32(ht["maxLuxLevelDetector"]);
        }
    }
}
