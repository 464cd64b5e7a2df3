using System.Collections.Generic;
using System.Xml;
using CalraVia.Core.FileManagement;
using CalraVia.Protocol.BtESUWizardV3.Parameters;
using calravia.WSConfig.Common.StaticManagers;

namespace CalraVia.Protocol.BtESUWizardV3.Utility
{
    /// <summary>
    /// Builds the wizard's request XML and reads back the results the wizard writes into it:
    /// &lt;btesuWizard title language brand operation checkMode timeZone logLevel logFolder
    ///     workArea configurations confFileName firmwareFile managedFirmwareVersion watershedVer
    ///     btesu2Ver requestUploadVer rebootMinDelay allowedProtocols&gt;
    ///   &lt;usbVidPid value/&gt;* &lt;customCheck value/&gt;* &lt;passwords conf zipFrw/&gt;
    ///   &lt;ftp name user pwd/&gt;* (uploadCfg, downloadCfg, updateFw, confRecovery, updateRecovery)
    ///   &lt;device codeEthOpen codeUSB id + the serial/USB tuning values/&gt;
    ///   &lt;multiDevice id&gt; &lt;restore folder extraPwd confPwd/&gt;
    ///     &lt;tx folder name pwd extra action [dir confDependent]/&gt;* &lt;rx conf="true"|dir action type/&gt;*
    ///   &lt;results completedOk restartRequiredAtEnd wmLogo wmOffline message&gt;
    ///     &lt;info name value/&gt;* (the device's identity) &lt;multiDevice id&gt;&lt;file folder name pwd extra&gt;[&lt;extra .../&gt;]
    /// </summary>
    public class XMLHelper
    {
        private readonly XmlDocument _document = new XmlDocument();
        private readonly XmlElement _root;

        public XMLHelper(string title, string language, string brand, string workAreaFolder, string configurationsFolder,
                         string managedFirmwareVersion, string watershedVer, string btesu2Ver, string requestUploadVer,
                         string zipConfFileName, string logFolder, short logLevel, int rebootMinDelay, CheckModes checkMode,
                         string timeZone, IEnumerable<string> usbVidsPids, string firmwareFile)
        {
            _root = (XmlElement)_document.AppendChild(_document.CreateElement("btesuWizard"));
            Set(_root, "title", title, "language", language, "brand", brand, "workArea", workAreaFolder,
                "configurations", configurationsFolder, "managedFirmwareVersion", managedFirmwareVersion,
                "watershedVer", watershedVer, "btesu2Ver", btesu2Ver, "requestUploadVer", requestUploadVer,
                "confFileName", zipConfFileName, "logFolder", logFolder, "logLevel", logLevel.ToString(),
                "rebootMinDelay", rebootMinDelay.ToString(), "checkMode", checkMode.ToString(), "timeZone", timeZone,
                "firmwareFile", firmwareFile);
            foreach (string usbVidPid in usbVidsPids ?? new string[0])
            {
                Set(Add("usbVidPid"), "value", usbVidPid);
            }
        }

        public OperationType Operation
        {
            set { _root.SetAttribute("operation", value.ToString()); }
        }

        /// <summary>The links the device may be reached by, e.g. "USB,ETH"; empty allows any.</summary>
        public string DefaultAllowedProtocols
        {
            set { _root.SetAttribute("allowedProtocols", value); }
        }

        public int[] CustomChecks
        {
            set
            {
                foreach (int check in value ?? new int[0])
                {
                    Set(Add("customCheck"), "value", check.ToString());
                }
            }
        }

        public void SetPasswords(string confPwd, string zipFrwPassword, string userUploadCfg, string pwdUploadCfg,
                                 string userDownloadCfg, string pwdDownloadCfg, string userUpdateFw, string pwdUpdateFw,
                                 string userConfRecovery, string pwdConfRecovery, string userUpdateRecovery, string pwdUpdateRecovery)
        {
            Set(Add("passwords"), "conf", confPwd, "zipFrw", zipFrwPassword);
            Set(Add("ftp"), "name", "uploadCfg", "user", userUploadCfg, "pwd", pwdUploadCfg);
            Set(Add("ftp"), "name", "downloadCfg", "user", userDownloadCfg, "pwd", pwdDownloadCfg);
            Set(Add("ftp"), "name", "updateFw", "user", userUpdateFw, "pwd", pwdUpdateFw);
            Set(Add("ftp"), "name", "confRecovery", "user", userConfRecovery, "pwd", pwdConfRecovery);
            Set(Add("ftp"), "name", "updateRecovery", "user", userUpdateRecovery, "pwd", pwdUpdateRecovery);
        }

        public void SetDevice(string deviceCodeEthOpen, string deviceCodeUSB, string deviceID,
                              int usbSerialTransferResultTimeoutFactor, int usbSerialDefaultReadTimeout, int usbSerialTxDelay,
                              int retryDelayOnReboot, int serialOpenPortRetry, int serialOpenPortDelayOnRetry)
        {
            Set(Add("device"), "codeEthOpen", deviceCodeEthOpen, "codeUSB", deviceCodeUSB, "id", deviceID,
                "usbSerialTransferResultTimeoutFactor", usbSerialTransferResultTimeoutFactor.ToString(),
                "usbSerialDefaultReadTimeout", usbSerialDefaultReadTimeout.ToString(),
                "usbSerialTxDelay", usbSerialTxDelay.ToString(), "retryDelayOnReboot", retryDelayOnReboot.ToString(),
                "serialOpenPortRetry", serialOpenPortRetry.ToString(),
                "serialOpenPortDelayOnRetry", serialOpenPortDelayOnRetry.ToString());
        }

        public void AddMultiDeviceInfo(MultiDeviceInfo multiDeviceInfo)
        {
            _root.AppendChild(_document.ImportNode(multiDeviceInfo.Element, true));
        }

        public XmlDocument GetXmlDocument()
        {
            return _document;
        }

        /// <summary>
        /// The outcome the wizard wrote; an operation that did not run (closed before it started)
        /// did not complete.
        /// </summary>
        public void GetOperationResults(out bool completedOk, out int restartRequiredAtEnd, out string wmLogo,
                                        out string wmOffline, out List<MultiDeviceInfo> transferred)
        {
            XmlElement results = (XmlElement)_root.SelectSingleNode("results") ?? _document.CreateElement("results");
            completedOk = results.GetAttribute("completedOk") == "true";
            int.TryParse(results.GetAttribute("restartRequiredAtEnd"), out restartRequiredAtEnd);
            wmLogo = results.GetAttribute("wmLogo");
            wmOffline = results.GetAttribute("wmOffline");
            transferred = new List<MultiDeviceInfo>();
            foreach (XmlElement device in results.SelectNodes("multiDevice"))
            {
                MultiDeviceInfo info = new MultiDeviceInfo(int.Parse(device.GetAttribute("id")));
                foreach (XmlElement file in device.SelectNodes("file"))
                {
                    BTFileInfo fileInfo = new BTFileInfo(file.GetAttribute("folder"), file.GetAttribute("name"),
                                                         file.GetAttribute("pwd"), file.GetAttribute("extra") == "true");
                    XmlElement extra = (XmlElement)file.SelectSingleNode("extra");
                    if (extra != null)
                    {
                        fileInfo.ExtraXmlInfo = new ExtraXmlInfo
                        {
                            Id = extra.GetAttribute("id"), Dir = extra.GetAttribute("dir"), Name = extra.GetAttribute("name"),
                            Type = extra.GetAttribute("type"), Ver = extra.GetAttribute("ver"),
                            SwName = extra.GetAttribute("swName"), SwVer = extra.GetAttribute("swVer")
                        };
                    }
                    info.FileListRx.Add(fileInfo);
                }
                transferred.Add(info);
            }
        }

        private XmlElement Add(string name)
        {
            return (XmlElement)_root.AppendChild(_document.CreateElement(name));
        }

        /// <summary>Sets name/value pairs as attributes (null as "").</summary>
        internal static XmlElement Set(XmlElement element, params string[] pairs)
        {
            for (int i = 0; i < pairs.Length; i += 2)
            {
                element.SetAttribute(pairs[i], pairs[i + 1] ?? string.Empty);
            }
            return element;
        }
    }
}
