/*
 * Each test gets a new plant with one WebServer device at row 0, built in the constructor.
 * Operations run on the selected rows against the device folder that ProgramB's device reads:
 * device.xml plus the files, firmware and conf subfolders. Device rewrites device.xml with another
 * code or firmware version and an added firmware account. Dispose writes back the device.xml read
 * at the start and deletes the subfolders, so the next test finds the device as ProgramB created
 * it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using CalraVia.Core.FileManagement;
using CalraVia.Core.Utils;
using CalraVia.GUIDirector.DataFlow;
using calravia.WSConfig.Common.StaticManagers;
using Xunit;

namespace CalraVia.Tests.GUIDirector
{
    /// <summary>
    /// The device operations on the plant's selected devices, through the protocol manager and
    /// the device (the fixture's Ethernet web server, left after each test as it was found).
    /// </summary>
    [Collection("ProgramB")]
    public class ProtocolJobTests : IDisposable
    {
        private readonly ProgramB _program = ProgramB.Instance;
        /// <summary>
        /// The fixture's device.xml, read before the test changes anything, used as the base for
        /// Device and written back by Dispose.
        /// </summary>
        private readonly string _identity;
        private readonly string _files;

        public ProtocolJobTests()
        {
            _identity = File.ReadAllText(Path.Combine(_program.DeviceFolder, "device.xml"));
            _files = Path.Combine(_program.DeviceFolder, "files");
            // Cleared before the test, so a files folder left by an earlier test cannot decide the
            // Directory.Exists and entry-list assertions.
            BTUtil.SafeDeleteDirectory(_files);
            _program.NewPlant();
            _program.AddDevice("WebServer");
        }

        public void Dispose()
        {
            File.WriteAllText(Path.Combine(_program.DeviceFolder, "device.xml"), _identity);
            BTUtil.SafeDeleteDirectory(_files);
            // The firmware folder holds what a firmware update writes, and conf is where tests
            // unpack or stage configurations. Both are deleted so later existence checks start
            // from nothing.
            BTUtil.SafeDeleteDirectory(Path.Combine(_program.DeviceFolder, "firmware"));
            BTUtil.SafeDeleteDirectory(Path.Combine(_program.DeviceFolder, "conf"));
        }

        [Fact]
        public void OnSeveralDevicesADeviceWithoutMacAddressOrOpenPasswordIsRefused()
        {
            // The second device lands at row 1, after the constructor's device at row 0.
            _program.AddDevice("WebServer");
            _program.Edit(1, "ProjectName", "Hall");
            // An empty MAC address on one of two selected devices blocks the run before anything
            // is sent: no files folder appears.
            _program.Edit(1, "MacAddress", "");
            _program.Select(0, 1);
            // Single(): the refusal is the only dialog of the step, answered OK.
            Assert.Equal("MAC address is missing: the operation Download cannot start.", _program.Click("Download", ProgramB.Press(DialogResult.OK)).Single());
            Assert.False(Directory.Exists(_files));

            _program.Edit(1, "MacAddress", "00:11:22:33:44:56");
            // Row 1 now has a MAC address, but row 0 has no open password; the message for the
            // DeviceInfo command names the operation Connect.
            _program.Edit(0, "PasswordOpen", "");
            _program.Select(0, 1);
            Assert.Equal("Open password is missing: the operation Connect cannot start.", _program.Click("DeviceInfo", ProgramB.Press(DialogResult.OK)).Single());

            // A device on its own needs neither here.
            _program.Select(0);
            // With one device selected, row 0's empty open password no longer blocks, and the
            // reply starts with the id 42 from device.xml.
            Assert.StartsWith("id: 42", _program.Click("DeviceInfo", ProgramB.Press(DialogResult.OK)).Single());
        }

        [Fact]
        public void DownloadSendsTheConfigurationConvertedInConfZipAndTheExtrasToTheDevice()
        {
            _program.Edit(0, "ProjectName", "Kitchen");
            _program.Select(0);

            // A successful download opens no dialog, so the list of dialog texts is empty.
            Assert.Empty(_program.Click("Download"));

            string conf = ProgramB.EmptyFolder(Path.Combine(_program.DeviceFolder, "conf"));
            // conf.zip is unpacked with the password the test also uses when building one in the
            // upload test.
            BTUtil.UnzipAll(Path.Combine(_files, "conf.zip"), "calravia", conf);
            // The project name Kitchen and the WebServer default mode 0 and language en reach
            // conf.xml, whose root is marked with the device type.
            Assert.Equal("<name>Kitchen</name><mode>0</mode><lang>en</lang>", Xml(Path.Combine(conf, "conf.xml"), "/conf[@device='WebServer']").InnerXml);
            // The extra of folder 6 carries the project's values that the text conversion wrote.
            ExtraFileManager.GetExtraContent(new BTFileInfo(Path.Combine(_files, "6", "6.xtz"), BTDefinitions.XTR_FILE_PASSWORD_PROTECTION), conf, BTDefinitions.XTR_FILE_PASSWORD_PROTECTION, false);
            // params.txt comes from the unpacked extra 6 and repeats the project's mode 0.
            Assert.Equal("mode=0", File.ReadAllText(Path.Combine(conf, "params.txt")).Trim());
            // Exactly two entries reach the device: folder 6 and conf.zip.
            Assert.Equal(new[] { "6", "conf.zip" }, Directory.GetFileSystemEntries(_files).Select(Path.GetFileName).OrderBy(n => n));
        }

        [Fact]
        public void UploadTurnsTheDeviceConfigurationIntoTheDeviceProject()
        {
            string conf = ProgramB.EmptyFolder(Path.Combine(_program.DeviceFolder, "conf"));
            // The device's configuration as it would sit on the device: name Hall, mode 5,
            // language it.
            File.WriteAllText(Path.Combine(conf, "conf.xml"), "<conf device='WebServer'><name>Hall</name><mode>5</mode><lang>it</lang></conf>");
            BTUtil.CreateFolder(_files);
            BTUtil.Zip(Path.Combine(_files, "conf.zip"), "calravia", conf, "conf.xml");
            // Folder 6 is created inside conf only after the zip was made, and the zip takes
            // conf.xml alone, so the extra's source does not end up in conf.zip.
            string six = ProgramB.EmptyFolder(Path.Combine(conf, "6"));
            // The mode 7 differs from conf.xml's 5, so the result shows which source sets the
            // project's mode.
            File.WriteAllText(Path.Combine(six, "params.txt"), "mode=7");
            // Packed as extra 6 into files/6, the same layout a download leaves.
            ExtraFileManager.BuildExtraFile(six, ProgramB.EmptyFolder(Path.Combine(_files, "6")), BTDefinitions.XTR_FILE_PASSWORD_PROTECTION, "6");
            _program.Select(0);

            Assert.Empty(_program.Click("Upload"));

            Assert.Equal("Hall", _program.Devices[0].ProjectName);
            Guid guid = _program.Devices[0].Guid;
            // The expected project has name Hall and language it from conf.xml, and mode 7 from
            // params.txt overriding conf.xml's 5.
            XmlDocument project = _program.Run(() => PlantDataFlowHelper.GetInstance().GetDeviceDataFlowHelper(guid).GetProjectXml());
            // Conf2Prj gives the name and language, the text conversion the mode of folder 6.
            Assert.Equal("<general><name>Hall</name><mode>7</mode></general><language language=\"it\" />", project.SelectSingleNode("/project[@type='WebServer']").InnerXml);
        }

        [Fact]
        public void DeviceInformationShowsWhatTheDeviceReports()
        {
            _program.Select(0);

            // The reply text is split on Environment.NewLine into one entry per reported line.
            string[] shown = _program.Click("DeviceInfo", ProgramB.Press(DialogResult.OK)).Single().Split(new[] { Environment.NewLine }, StringSplitOptions.None);
            // Subset lets the reply hold more lines than these four.
            Assert.Subset(new HashSet<string>(shown), new HashSet<string> { "id: 42", "code: WS3", "mac: 00:11:22:33:44:55", "fwVersion: 3.0.0" });
        }

        [Fact]
        public void FirmwareUpdateSendsTheServicePackAsTheFirmwareTheProgramManages()
        {
            string servicePack = ServicePack();
            // The device reports 2.0.0, below the 3.0.0 the test expects after the update.
            Device("WS3", "2.0.0");
            _program.Edit(0, "ServicePack", servicePack);
            _program.Select(0);

            Assert.Empty(_program.Click("UpdateFirmware"));

            Assert.Equal("ws3 image", File.ReadAllText(Path.Combine(_program.DeviceFolder, "firmware", "ws3.bin")));
            // The device's firmware version is read back from device.xml after the update.
            Assert.Equal("3.0.0", Xml(Path.Combine(_program.DeviceFolder, "device.xml"), "device/fwVersion").InnerText);
        }

        [Fact]
        public void TheDefaultCheckModeRefusesAnotherDeviceAndAFirmwareDowngrade()
        {
            // The log collects the window steps of both failed runs in turn; log[log.Count - 2] is
            // the second-to-last step of the latest run.
            List<string> log = new List<string>();
            // Code XX1 instead of the fixture's WS3, so the hardware check fails.
            Device("XX1", "3.0.0");
            _program.Select(0);
            _program.Click("DeviceInfo", Failed(log));
            Assert.Equal("Failed: The device is not one this program configures (hardware validation).", log[log.Count - 2]);

            // The device runs 3.1.0, above the 3.0.0 the update would install.
            Device("WS3", "3.1.0");
            _program.Edit(0, "ServicePack", ServicePack());
            _program.Select(0);
            _program.Click("UpdateFirmware", Failed(log));
            Assert.Equal("Failed: The device runs firmware 3.1.0: 3.0.0 would be a downgrade.", log[log.Count - 2]);
            // The refused update wrote nothing: no firmware folder exists.
            Assert.False(Directory.Exists(Path.Combine(_program.DeviceFolder, "firmware")));

            // /NOCHECKPLUS (for this step only) lifts the rule.
            Assert.Empty(_program.Run(() =>
            {
                // ProgramB restores its saved static state after each step, so Service mode holds
                // for this Run only and later steps are back in the default check mode.
                GlobalProperties.SetCheckMode(CheckModes.Service);
                // The handler is called directly rather than through the menu, with no dialog
                // answers; the empty list from Run means no window stayed open.
                _program.Invoke("_guiMasterModule_UpdateFirmwareRequested", this, null);
            }));
            // With the check lifted, the device now reports 3.0.0 although it ran 3.1.0 before.
            Assert.Equal("3.0.0", Xml(Path.Combine(_program.DeviceFolder, "device.xml"), "device/fwVersion").InnerText);
        }

        /// <summary>The device answers with the code and runs the firmware version; it has the firmware update's account.</summary>
        private void Device(string code, string fwVersion)
        {
            XmlDocument device = new XmlDocument();
            device.LoadXml(_identity);
            device.SelectSingleNode("device/code").InnerText = code;
            device.SelectSingleNode("device/fwVersion").InnerText = fwVersion;
            // The account is appended after the accounts already in device.xml.
            XmlElement account = (XmlElement)device.DocumentElement.AppendChild(device.CreateElement("account"));
            account.SetAttribute("user", "fw");
            account.SetAttribute("pwd", "fw-pwd");
            device.Save(Path.Combine(_program.DeviceFolder, "device.xml"));
        }

        /// <summary>A service pack file, as a user picks it for the device.</summary>
        private string ServicePack()
        {
            string file = Path.Combine(ProgramB.EmptyFolder(Path.Combine(Path.GetTempPath(), "programB-firmware")), "ws3.bin");
            File.WriteAllText(file, "ws3 image");
            return file;
        }

        /// <summary>Answers the protocol manager's window that a failed run leaves open: keeps its steps, closes it.</summary>
        private static Action<Form> Failed(List<string> log)
        {
            return window =>
            {
                // Only the window's direct children are searched for the ListBox named log;
                // Single() requires exactly one.
                log.AddRange(window.Controls.Find("log", false).OfType<ListBox>().Single().Items.Cast<string>());
                // Closing the window lets the step end.
                window.Close();
            };
        }

        private static XmlNode Xml(string file, string xpath)
        {
            XmlDocument document = new XmlDocument();
            document.Load(file);
            // Gives null when nothing matches, so a caller's InnerXml or InnerText would then
            // throw.
            return document.SelectSingleNode(xpath);
        }
    }
}
