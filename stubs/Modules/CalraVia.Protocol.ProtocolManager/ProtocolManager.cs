// Stand-in for the protocol manager module (CalraVia.Protocol.ProtocolManager): runs device operations against the device (CalraVia.Stubs.Device).
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using CalraVia.Core.FileManagement;
using CalraVia.Core.Utils;
using CalraVia.GUI.Template.v2;
using CalraVia.Protocol.ProtocolManager.Common;
using CalraVia.Protocol.ProtocolManager.Common.Model;
using CalraVia.Protocol.ProtocolManager.Model;
using CalraVia.Stubs.Device;
using calravia.WSConfig.Common.StaticManagers;

namespace CalraVia.Protocol.ProtocolManager
{
    /// <summary>
    /// Runs each device's operations, in order, in a window that logs the steps. The device is
    /// the one that answers (CalraVia.Stubs.Device); it must be reachable by an allowed link and,
    /// in CheckModes.Normal, answer with the device's code and id. Files move after a login: a
    /// BTESU gateway's account of the operation, any other device's open password (asked for when
    /// the plant has none). A download sends each file to its extra's device folder (the
    /// configuration to the root); an upload brings the root's files (the configuration) and the
    /// folders of the receive rules into the upload folder; Connect and Identify read the
    /// identity; a firmware update sends the service pack, else the first file, as the firmware
    /// the program manages (ManagedFirmwareVersion), which in CheckModes.Normal must be no downgrade.
    /// </summary>
    public class ProtocolManager
    {
        public void LaunchGUI(Form parent, BTThemeParser themeParser, string softwareName, string language, string brand, string uploadFolder,
                              MultiDeviceInfo multiDeviceInfo, UPNPSelectionMode selectionMode, string logFolder, short logLevel, string timeZone,
                              CheckModes checkMode, bool showDetails, bool closeOnSuccess, out bool completedOk)
        {
            bool ok = false;
            using (Form window = new Form { Text = brand + " " + softwareName, ClientSize = new Size(520, 300), StartPosition = FormStartPosition.CenterParent, Tag = "standardForm/mainOffice2007Form" })
            {
                ListBox log = new ListBox { Dock = DockStyle.Fill, Name = "log" };
                Button close = new Button { Text = "Close", Dock = DockStyle.Bottom, Enabled = false, DialogResult = DialogResult.OK };
                window.Controls.Add(log);
                window.Controls.Add(close);
                Action<string> step = delegate(string text)
                {
                    log.Items.Add(text);
                    log.TopIndex = log.Items.Count - 1;
                    log.Refresh();
                    if (logLevel > 0)
                    {
                        Directory.CreateDirectory(logFolder);
                        File.AppendAllText(Path.Combine(logFolder, "ProtocolManager.log"), DateTime.Now.ToString("s") + " " + text + Environment.NewLine);
                    }
                };
                window.Shown += delegate
                {
                    ok = multiDeviceInfo.DeviceInfos.Any();
                    foreach (SingleDeviceInfo deviceInfo in multiDeviceInfo.DeviceInfos)
                    {
                        ok &= Run(window, deviceInfo, multiDeviceInfo.DefaultAllowedProtocols, uploadFolder, timeZone, checkMode, step);
                    }
                    step(ok ? "Completed." : "Not completed.");
                    close.Enabled = true;
                    if (ok && closeOnSuccess) window.Close();
                };
                if (themeParser != null) themeParser.ApplyTheme(window);
                window.ShowDialog(parent);
            }
            completedOk = ok;
        }

        private static bool Run(Form window, SingleDeviceInfo deviceInfo, SupportedProtocol allowed, string uploadFolder, string timeZone, CheckModes checkMode, Action<string> step)
        {
            ProtocolOperationInfo current = null;
            try
            {
                step("Looking for the device...");
                Device device = Device.Find();
                if (device == null)
                {
                    throw new IOException("No device found.");
                }
                if (!allowed.HasFlag(device.Link == "USB" ? SupportedProtocol.SupportedProtocolUsb : SupportedProtocol.SupportedProtocolEthernet))
                {
                    throw new InvalidOperationException("The device is connected by " + device.Link + ", which may not be used here.");
                }
                Core.Utils.ObjectModel code = device.Link == "USB" ? deviceInfo.DeviceCodeUsb : deviceInfo.DeviceCodeEthOpen;
                List<string> codes = (deviceInfo.ObjectModels ?? new List<Core.Utils.ObjectModel>()).Concat(new[] { code }).Where(m => m != null).Select(m => m.RawValue).ToList();
                if (checkMode == CheckModes.Normal && (!codes.Contains(device["code"]) || device["id"] != deviceInfo.DeviceId))
                {
                    throw new InvalidOperationException("The device is not one this program configures (hardware validation).");
                }
                foreach (ProtocolOperationInfo operation in deviceInfo.Operations)
                {
                    current = operation;
                    step(operation.OpCode + "...");
                    Run(window, device, deviceInfo, operation, uploadFolder, timeZone, checkMode, step);
                    operation.CompletedWithSuccess = true;
                }
                return true;
            }
            catch (Exception ex)
            {
                if (current != null) current.Message = ex.Message;
                step("Failed: " + ex.Message);
                return false;
            }
        }

        private static void Run(Form window, Device device, SingleDeviceInfo deviceInfo, ProtocolOperationInfo operation, string uploadFolder, string timeZone, CheckModes checkMode, Action<string> step)
        {
            switch (operation.OpCode)
            {
                case OperationType.Download:
                case OperationType.Init:
                case OperationType.PreOpUploadOperation:
                    Login(window, device, deviceInfo, "downloadCfg");
                    foreach (BTFileInfo file in operation.FileListTx)
                    {
                        step("Sending " + file.Name + "...");
                        device.Put(file.ExtraXmlInfo == null ? string.Empty : file.ExtraXmlInfo.Dir, file.FullPath);
                    }
                    if (operation.OpCode == OperationType.Download && !string.IsNullOrEmpty(timeZone))
                    {
                        device.Set("timeZone", timeZone);
                    }
                    break;
                case OperationType.Upload:
                    Login(window, device, deviceInfo, "uploadCfg");
                    string target = Path.Combine(operation.CodeBaseForUploadedFiles ?? uploadFolder, deviceInfo.Guid.ToString("N"));
                    Core.Utils.BTUtil.SafeDeleteDirectory(target);
                    foreach (string name in device.Files(string.Empty))
                    {
                        step("Receiving " + name + "...");
                        device.Get(string.Empty, name, target);
                        operation.FileListRx.Add(new BTFileInfo(Path.Combine(target, name), null) { FileType = BTFileInfo.BTFileType.XmlFileBinaryFormat });
                    }
                    foreach (ExtraFileRule rule in operation.XtrFilesRulesRx)
                    {
                        foreach (string name in device.Files(rule.Dir))
                        {
                            step("Receiving " + rule.Dir + "/" + name + "...");
                            device.Get(rule.Dir, name, Path.Combine(target, rule.Dir));
                            operation.FileListRx.Add(new BTFileInfo(Path.Combine(target, rule.Dir, name), null) { ExtraXmlInfo = new ExtraXmlInfo { Dir = rule.Dir, Name = name } });
                        }
                    }
                    break;
                case OperationType.Connect:
                case OperationType.Identify:
                    deviceInfo.DeviceInformation = new DeviceInformation(deviceInfo.Guid, device.Identity);
                    break;
                case OperationType.UpdateFirmware:
                    string image = !string.IsNullOrEmpty(deviceInfo.ServicePackFullPath) ? deviceInfo.ServicePackFullPath
                                 : operation.FileListTx.Select(file => file.FullPath).FirstOrDefault();
                    if (image == null)
                    {
                        throw new FileNotFoundException("There is no firmware to send.");
                    }
                    if (checkMode == CheckModes.Normal && VersionsHelper.CompareVersions(device["fwVersion"], deviceInfo.ManagedFirmwareVersion, VersionsHelper.PrecisionRequired.All) == VersionsHelper.CheckResult.CheckFailed)
                    {
                        throw new InvalidOperationException("The device runs firmware " + device["fwVersion"] + ": " + deviceInfo.ManagedFirmwareVersion + " would be a downgrade.");
                    }
                    Login(window, device, deviceInfo, "updateFw");
                    step("Updating the firmware...");
                    device.UpdateFirmware(image, deviceInfo.ManagedFirmwareVersion);
                    deviceInfo.DeviceInformation = new DeviceInformation(deviceInfo.Guid, device.Identity);
                    break;
            }
        }

        private static void Login(Form window, Device device, SingleDeviceInfo deviceInfo, string account)
        {
            BTESUBaseDeviceInfo btesu = deviceInfo as BTESUBaseDeviceInfo;
            if (btesu != null)
            {
                device.Login(btesu.FtpAccounts[account].Key, btesu.FtpAccounts[account].Value);
                return;
            }
            if (string.IsNullOrEmpty(deviceInfo.OpenPassword))
            {
                deviceInfo.OpenPassword = AskPassword(window);
            }
            device.Login("open", deviceInfo.OpenPassword);
        }

        private static string AskPassword(Form window)
        {
            using (Form dialog = new Form { Text = "Open password", ClientSize = new Size(260, 60), FormBorderStyle = FormBorderStyle.FixedDialog, StartPosition = FormStartPosition.CenterParent })
            {
                TextBox password = new TextBox { Dock = DockStyle.Top, UseSystemPasswordChar = true, Name = "password" };
                Button ok = new Button { Text = "OK", Dock = DockStyle.Bottom, DialogResult = DialogResult.OK };
                dialog.Controls.Add(password);
                dialog.Controls.Add(ok);
                dialog.AcceptButton = ok;
                return dialog.ShowDialog(window) == DialogResult.OK ? password.Text : null;
            }
        }
    }
}
