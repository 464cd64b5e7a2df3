using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;
using CalraVia.Core.FileManagement;
using CalraVia.Core.Utils;
using CalraVia.Protocol.BtESUWizardV3.Parameters;
using CalraVia.Protocol.BtESUWizardV3.Utility;
using CalraVia.Stubs.Device;
using calravia.WSConfig.Common.StaticManagers;

namespace CalraVia.Protocol.BtESUWizardV3
{
    /// <summary>
    /// Runs the operation that a request XML (see XMLHelper) describes against the device and
    /// writes the results into the request. CheckModes.Normal keeps every check: hardware
    /// validation, firmware validation, no firmware downgrade, no configuration download over
    /// Ethernet. NoLicense (/NOCHECK) lifts them but the last; Service (/NOCHECKPLUS) lifts all.
    /// A firmware package is a zip (the request's zipFrw password) holding the image and
    /// firmware.xml: &lt;firmware&gt;&lt;version/&gt;&lt;deviceId/&gt;&lt;/firmware&gt;.
    /// </summary>
    internal class WizardOperation
    {
        private readonly XmlElement _request;
        private readonly CheckModes _checkMode;
        private XmlElement _results;
        private Device _device;
        private Action<string> _status;

        internal WizardOperation(XmlDocument request)
        {
            _request = request.DocumentElement;
            Operation = (OperationType)Enum.Parse(typeof(OperationType), Attr("operation"));
            _checkMode = (CheckModes)Enum.Parse(typeof(CheckModes), Attr("checkMode"));
            FirmwareFile = Attr("firmwareFile");
        }

        internal OperationType Operation { get; private set; }

        /// <summary>The firmware package an update sends; the user chooses it when the request names none.</summary>
        internal string FirmwareFile { get; set; }

        internal bool CompletedOk { get; private set; }

        /// <summary>
        /// Runs the operation, reporting each step to status; returns the text to show at the end.
        /// </summary>
        internal string Run(Action<string> status)
        {
            _status = status;
            XmlNode old = _request.SelectSingleNode("results");
            if (old != null)
            {
                _request.RemoveChild(old);
            }
            _results = Add(_request, "results");
            try
            {
                string text = RunSteps();
                CompletedOk = true;
                XMLHelper.Set(_results, "completedOk", "true", "wmLogo", _device["wmLogo"], "wmOffline", _device["wmOffline"]);
                Log(text);
                return text;
            }
            catch (Exception ex)
            {
                XMLHelper.Set(_results, "completedOk", "false", "message", ex.Message);
                Log("Failed: " + ex.Message);
                return "The operation failed: " + ex.Message;
            }
        }

        private string RunSteps()
        {
            Step(Operation + ": looking for the device...");
            _device = Device.Find();
            if (_device == null)
            {
                throw new IOException("No device found.");
            }
            string allowed = Attr("allowedProtocols").ToUpperInvariant();
            if (allowed.Length > 0 && Array.IndexOf(allowed.Split(',', ';', ' '), _device.Link.ToUpperInvariant()) < 0)
            {
                throw new InvalidOperationException("The device is connected by " + _device.Link + ", which this program may not use.");
            }
            XmlElement expected = (XmlElement)_request.SelectSingleNode("device");
            string code = expected.GetAttribute(_device.Link == "USB" ? "codeUSB" : "codeEthOpen");
            if (_checkMode == CheckModes.Normal && (_device["code"] != code || _device["id"] != expected.GetAttribute("id")))
            {
                throw new InvalidOperationException("The device is not one this program configures (hardware validation).");
            }
            switch (Operation)
            {
                case OperationType.DOWNLOAD:
                    return Download();
                case OperationType.UPLOAD:
                    return Upload();
                case OperationType.UPDATE_FW:
                    return UpdateFirmware();
                default:
                    StringBuilder text = new StringBuilder();
                    foreach (KeyValuePair<string, string> item in _device.Identity)
                    {
                        XMLHelper.Set(Add(_results, "info"), "name", item.Key, "value", item.Value);
                        text.AppendLine(item.Key + ": " + item.Value);
                    }
                    return text.ToString();
            }
        }

        private string Download()
        {
            XmlNodeList files = _request.SelectNodes("multiDevice/tx");
            foreach (XmlElement tx in files)
            {
                if (tx.GetAttribute("extra") != "true" && _device.Link == "ETH" && _checkMode != CheckModes.Service)
                {
                    throw new InvalidOperationException("A configuration file cannot be downloaded over Ethernet.");
                }
            }
            Login("downloadCfg");
            foreach (XmlElement tx in files)
            {
                Step("Sending " + tx.GetAttribute("name") + "...");
                _device.Put(tx.GetAttribute("dir"), Path.Combine(tx.GetAttribute("folder"), tx.GetAttribute("name")));
            }
            if (Attr("timeZone").Length > 0)
            {
                _device.Set("timeZone", Attr("timeZone"));
            }
            return "The configuration has been sent to the device.";
        }

        /// <summary>
        /// The configuration lands in the configurations folder, the extras of a device folder in
        /// its sub-folder of the same name; the results list them per device.
        /// </summary>
        private string Upload()
        {
            Login("uploadCfg");
            string target = Attr("configurations");
            foreach (XmlElement multiDevice in _request.SelectNodes("multiDevice"))
            {
                XmlElement received = XMLHelper.Set(Add(_results, "multiDevice"), "id", multiDevice.GetAttribute("id"));
                XmlElement restore = (XmlElement)multiDevice.SelectSingleNode("restore") ?? _request.OwnerDocument.CreateElement("restore");
                foreach (XmlElement rx in multiDevice.SelectNodes("rx"))
                {
                    if (rx.GetAttribute("conf") == "true")
                    {
                        Step("Receiving the configuration...");
                        _device.Get(string.Empty, Attr("confFileName"), target);
                        AddFile(received, new BTFileInfo(target, Attr("confFileName"), restore.GetAttribute("confPwd"), false));
                        continue;
                    }
                    string dir = rx.GetAttribute("dir");
                    string folder = Path.Combine(target, dir);
                    BTUtil.SafeDeleteDirectory(folder);
                    foreach (string name in _device.Files(dir))
                    {
                        Step("Receiving " + name + "...");
                        _device.Get(dir, name, folder);
                        BTFileInfo file = new BTFileInfo(folder, name, restore.GetAttribute("extraPwd"), true);
                        file.CreateExtraXMLFileInfo(Attr("workArea"));
                        if (file.IsExtra && (rx.GetAttribute("type").Length == 0 || rx.GetAttribute("type") == file.ExtraXmlInfo.Type))
                        {
                            AddFile(received, file);
                        }
                    }
                }
            }
            return "The configuration has been received from the device.";
        }

        private string UpdateFirmware()
        {
            if (!File.Exists(FirmwareFile))
            {
                throw new FileNotFoundException("Choose an existing firmware file.");
            }
            string work = Path.Combine(Attr("workArea"), "firmware");
            BTUtil.SafeDeleteDirectory(work);
            Step("Reading the firmware package...");
            try
            {
                BTUtil.UnzipAll(FirmwareFile, _request.SelectSingleNode("passwords/@zipFrw").Value, work);
            }
            catch (Exception ex)
            {
                throw new InvalidDataException("The firmware file cannot be opened: " + ex.Message);
            }
            string manifest = Path.Combine(work, "firmware.xml");
            if (!File.Exists(manifest))
            {
                throw new InvalidDataException("The file is not a firmware package.");
            }
            XmlDocument firmware = new XmlDocument();
            firmware.Load(manifest);
            File.Delete(manifest);
            string version = Text(firmware, "firmware/version");
            // A version compared with itself passes only when it is a well-formed version.
            bool validVersion = VersionsHelper.CompareVersions(version, version, VersionsHelper.PrecisionRequired.All) == VersionsHelper.CheckResult.CheckPassed;
            if (_checkMode == CheckModes.Normal && (!validVersion || Text(firmware, "firmware/deviceId") != _device["id"]))
            {
                throw new InvalidDataException("The firmware is not valid for this device (firmware validation).");
            }
            if (_checkMode == CheckModes.Normal
                && VersionsHelper.CompareVersions(_device["fwVersion"], version, VersionsHelper.PrecisionRequired.All) == VersionsHelper.CheckResult.CheckFailed)
            {
                throw new InvalidOperationException("The device runs firmware " + _device["fwVersion"] + ": " + version + " would be a downgrade.");
            }
            string[] images = Directory.GetFiles(work);
            if (images.Length != 1)
            {
                throw new InvalidDataException("The firmware package must hold one image.");
            }
            Login("updateFw");
            Step("Updating the firmware...");
            _device.UpdateFirmware(images[0], version);
            _results.SetAttribute("restartRequiredAtEnd", "1");
            return "The device now runs firmware " + version + ".";
        }

        private void Login(string account)
        {
            XmlElement ftp = (XmlElement)_request.SelectSingleNode("ftp[@name='" + account + "']");
            _device.Login(ftp.GetAttribute("user"), ftp.GetAttribute("pwd"));
        }

        private static void AddFile(XmlElement device, BTFileInfo file)
        {
            XmlElement element = XMLHelper.Set(Add(device, "file"), "folder", file.Folder, "name", file.Name, "pwd", file.Pwd,
                                               "extra", XmlConvert.ToString(file.IsExtra));
            ExtraXmlInfo info = file.ExtraXmlInfo;
            if (info != null)
            {
                XMLHelper.Set(Add(element, "extra"), "id", info.Id, "dir", info.Dir, "name", info.Name, "type", info.Type,
                              "ver", info.Ver, "swName", info.SwName, "swVer", info.SwVer);
            }
        }

        private static string Text(XmlDocument document, string xpath)
        {
            XmlNode node = document.SelectSingleNode(xpath);
            return node == null ? string.Empty : node.InnerText;
        }

        private static XmlElement Add(XmlElement parent, string name)
        {
            return (XmlElement)parent.AppendChild(parent.OwnerDocument.CreateElement(name));
        }

        private string Attr(string name)
        {
            return _request.GetAttribute(name);
        }

        private void Step(string text)
        {
            Log(text);
            _status(text);
        }

        /// <summary>With a log level above 0, the steps go to BtESUWizard.log in the request's log folder.</summary>
        private void Log(string text)
        {
            int level;
            if (int.TryParse(Attr("logLevel"), out level) && level > 0)
            {
                Directory.CreateDirectory(Attr("logFolder"));
                File.AppendAllText(Path.Combine(Attr("logFolder"), "BtESUWizard.log"), DateTime.Now.ToString("s") + " " + text + Environment.NewLine);
            }
        }
    }
}
