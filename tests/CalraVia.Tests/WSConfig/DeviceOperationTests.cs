/*
 * Runs program A's device operations end to end from its menus, against a device described by
 * device.xml in a temp folder whose path is published through CALRAVIA_DEVICE_DIR for the test's
 * lifetime. The constructor writes a USB device with code A1 and firmware 3.0.0 and points the
 * variable at its folder. Dispose restores the variable and the check mode, and brings the main
 * window back to the front. Each test clicks a menu item, answers the wizard with the Wizard
 * helper, which records the final message, and then inspects the files the operation left in the
 * device folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using calravia.WSConfig.Common.StaticManagers;
using calravia.WSConfig.Configurator;
using calravia.WSConfig.Configurator.Managers;
using calravia.WSConfig.Configurator.Resources.Languages;
using calravia.WSConfig.Configurator.Utilities;
using CalraVia.Core.Utils;
using Xunit;

namespace CalraVia.Tests.WSConfig
{
    /// <summary>
    /// Download, upload, firmware update and device information from program A's menus, through
    /// the wizard, against the device stand-in in a folder of this test (CALRAVIA_DEVICE_DIR): a
    /// USB device that the program configures, running firmware 3.0.0.
    /// </summary>
    [Collection("ProgramA")]
    public class DeviceOperationTests : IDisposable
    {
        private readonly ProgramA _program = ProgramA.Instance;
        /// <summary>
        /// xUnit builds a new instance per test, so every test gets the folder from
        /// UiProgram.EmptyFolder anew.
        /// </summary>
        private readonly string _device = UiProgram.EmptyFolder(Path.Combine(Path.GetTempPath(), "programA-device"));
        /// <summary>
        /// The previous value is kept so that Dispose can put it back; if it was unset, null
        /// removes the variable again.
        /// </summary>
        private readonly string _setting = Environment.GetEnvironmentVariable("CALRAVIA_DEVICE_DIR");
        /// <summary>
        /// Tests that change the check mode rely on Dispose restoring this value.
        /// </summary>
        private readonly CheckModes _checkMode = GlobalProperties.GetCheckMode();

        public DeviceOperationTests()
        {
            Device("USB", "A1", "3.0.0");
            Environment.SetEnvironmentVariable("CALRAVIA_DEVICE_DIR", _device);
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("CALRAVIA_DEVICE_DIR", _setting);
            GlobalProperties.SetCheckMode(_checkMode);
            // Several tests leave the start menu in front; the main window is brought back for the
            // next test.
            _program.Run(delegate
            {
                AppHelper.AppStartMenuForm.Hide();
                AppHelper.AppMainForm.Show();
            });
        }

        [Fact]
        public void DownloadSendsTheProjectInConfZipAndTheEmailExtraToTheDevice()
        {
            _program.NewProject("Kitchen");
            List<string> shown = new List<string>();

            _program.Click("_download", Wizard(shown, null));

            Assert.Equal("The configuration has been sent to the device.", shown.Single());
            string conf = UiProgram.EmptyFolder(Path.Combine(_device, "conf"));
            // conf.zip is protected with AppAttributes.DefaultPwd; it is unpacked into a conf
            // subfolder of the device folder so the project name can be read.
            BTUtil.UnzipAll(Path.Combine(_device, "files", "conf.zip"), AppAttributes.DefaultPwd, conf);
            // In the next assertion, Substring skips _device plus 7 characters (separator,
            // "files", separator), leaving paths relative to the files folder.
            Assert.Equal("Kitchen", Xml(Path.Combine(conf, AppAttributes.ConfXml), "configuratore/setup/generale/nome"));
            // The e-mail settings go as the extra file of device folder 6.
            Assert.Equal(new[] { "6", Path.Combine("6", "email_1.xtr"), "conf.zip" },
                         Directory.GetFileSystemEntries(Path.Combine(_device, "files"), "*", SearchOption.AllDirectories).Select(f => f.Substring(_device.Length + 7)).OrderBy(f => f));
        }

        [Fact]
        public void UploadFromTheStartMenuOpensTheDeviceConfigurationAsAnUnnamedModifiedProject()
        {
            _program.NewProject("Kitchen");
            List<string> shown = new List<string>();
            _program.Click("_download", Wizard(shown, null));
            // Renaming the project after the download makes the upload visible: the name must come
            // back as the downloaded Kitchen.
            _program.Run(() => AppHelper.GetProject().ProjectName = "Hall");
            StartMenu();

            _program.Click("_upload", Wizard(shown, null), UiProgram.Leave);

            // shown[0] holds the download's message from above; index 1 is the upload's.
            Assert.Equal("The configuration has been received from the device.", shown[1]);
            Assert.True(_program.Run(() => AppHelper.AppMainForm.Visible && !AppHelper.AppStartMenuForm.Visible));
            Assert.Equal("Kitchen", _program.Run(() => AppHelper.GetProject().ProjectName));
            Assert.Equal(Lang.genericText_projectNotSaved, _program.Run(() => AppHelper.AppMainForm.uiStatusBar.Panels["FileName"].Text));
            // The uploaded project must count as modified and not saved, so it is read as an
            // unnamed project that needs saving.
            ProjectFileManager files = ProjectFileManager.GetInstance(null, null);
            Assert.True(_program.Run(() => files.IsModified() && !files.IsSaved()));
        }

        [Fact]
        public void FirmwareUpdateFromTheStartMenuReplacesTheDeviceFirmwareAndVersion()
        {
            _program.NewProject("Kitchen");
            StartMenu();
            List<string> shown = new List<string>();

            // The package is for version 3.1.0 and device id 42, the id in device.xml, so both the
            // version check and the device check pass on the 3.0.0 device.
            _program.Click("_updateFrw", Wizard(shown, Firmware("3.1.0", "42")));

            Assert.Equal("The device now runs firmware 3.1.0.", shown.Single());
            Assert.Equal("3.1.0", Identity("fwVersion"));
            // web.bin holds the text that Firmware wrote, so its content names the installed
            // version.
            Assert.Equal("image 3.1.0", File.ReadAllText(Path.Combine(_device, "firmware", "web.bin")));
        }

        [Fact]
        public void DeviceInformationFromEitherMenuShowsTheIdentityInAWindowOverThatMenu()
        {
            _program.NewProject("Kitchen");
            List<string> shown = new List<string>();
            List<Form> owners = new List<Form>();
            // Each answer records the dialog's owner first, to check which menu form the window
            // sits over.
            Action<Form> wizard = dialog => { owners.Add(dialog.Owner); Wizard(shown, null)(dialog); };

            StartMenu();
            _program.Click("_requestInfo", wizard);
            _program.Run(delegate { AppHelper.AppStartMenuForm.Hide(); AppHelper.AppMainForm.Show(); });
            _program.Click("_requestInfo", wizard);

            Assert.Equal(new Form[] { AppHelper.AppStartMenuForm, AppHelper.AppMainForm }, owners);
            // The identity has one line per field; replacing the newlines with "|" makes it
            // comparable as a single string.
            Assert.Equal("id: 42|code: A1|mac: 00:11:22:33:44:55|fwVersion: 3.0.0|", shown[0].Replace(Environment.NewLine, "|"));
            Assert.Equal(shown[0], shown[1]);
        }

        [Fact]
        public void TheDefaultCheckModeRefusesAFirmwareDowngradeAnotherFirmwareAndAnotherDeviceAndNoCheckLiftsThat()
        {
            _program.NewProject("Kitchen");
            List<string> shown = new List<string>();
            // Three refusals follow under the default mode: 3.1.0 on a 3.2.0 device is a
            // downgrade, id 7 does not match the device's 42, and code B9 is not a device the
            // program configures.
            Device("USB", "A1", "3.2.0");
            _program.Click("_updateFrw", Wizard(shown, Firmware("3.1.0", "42")));
            _program.Click("_updateFrw", Wizard(shown, Firmware("3.3.0", "7")));
            Device("USB", "B9", "3.2.0");
            _program.Click("_updateFrw", Wizard(shown, Firmware("3.3.0", "42")));
            // No firmware folder means none of the three refused updates wrote anything.
            Assert.False(Directory.Exists(Path.Combine(_device, "firmware")));

            // Under NoLicense the downgrade with a foreign id goes through, even on the B9 device.
            GlobalProperties.SetCheckMode(CheckModes.NoLicense);
            _program.Click("_updateFrw", Wizard(shown, Firmware("3.1.0", "7")));

            Assert.Equal(new[]
            {
                "The operation failed: The device runs firmware 3.2.0: 3.1.0 would be a downgrade.",
                "The operation failed: The firmware is not valid for this device (firmware validation).",
                "The operation failed: The device is not one this program configures (hardware validation).",
                "The device now runs firmware 3.1.0.",
            }, shown);
            Assert.Equal("3.1.0", Identity("fwVersion"));
        }

        [Fact]
        public void AConfigurationIsDownloadedOverEthernetOnlyUnderNoCheckPlus()
        {
            _program.NewProject("Kitchen");
            List<string> shown = new List<string>();
            // An Ethernet device: the download is refused under the default mode and under
            // NoLicense, and accepted only once the mode is Service.
            Device("ETH", "A1", "3.0.0");
            _program.Click("_download", Wizard(shown, null));
            GlobalProperties.SetCheckMode(CheckModes.NoLicense);
            _program.Click("_download", Wizard(shown, null));
            Assert.False(Directory.Exists(Path.Combine(_device, "files")));

            GlobalProperties.SetCheckMode(CheckModes.Service);
            _program.Click("_download", Wizard(shown, null));

            // Repeat(..., 2) matches the two refused attempts, followed by the accepted one.
            Assert.Equal(Enumerable.Repeat("The operation failed: A configuration file cannot be downloaded over Ethernet.", 2)
                         .Concat(new[] { "The configuration has been sent to the device." }), shown);
            Assert.True(File.Exists(Path.Combine(_device, "files", "conf.zip")));
        }

        [Fact]
        public void WithNoDeviceAtTheNamedPlaceAnUploadLeavesTheProjectInHand()
        {
            _program.NewProject("Kitchen");
            List<string> shown = new List<string>();
            // Without device.xml no device is found at the folder, and the upload fails without
            // replacing the project.
            File.Delete(Path.Combine(_device, "device.xml"));

            _program.Click("_upload", Wizard(shown, null));

            Assert.Equal("The operation failed: No device found.", shown.Single());
            Assert.Equal("Kitchen", _program.Run(() => AppHelper.GetProject().ProjectName));
        }

        /// <summary>The start menu in front, as at the program's start.</summary>
        private void StartMenu()
        {
            _program.Run(delegate { AppHelper.AppMainForm.Hide(); AppHelper.AppStartMenuForm.Show(); });
        }

        /// <summary>
        /// Answers the wizard: with a firmware file, chooses it and starts; keeps the message the
        /// window shows at the end and closes it with its Close button.
        /// </summary>
        private static Action<Form> Wizard(List<string> shown, string firmware)
        {
            return dialog =>
            {
                // Only a firmware update needs a file and the start button; for other operations
                // the message is read as soon as the dialog appears.
                if (firmware != null)
                {
                    dialog.Controls["firmwareFileTextBox"].Text = firmware;
                    ((Button)dialog.Controls["startButton"]).PerformClick();
                }
                shown.Add(dialog.Controls["messageLabel"].Text);
                ((Button)dialog.Controls["closeButton"]).PerformClick();
            };
        }

        /// <summary>A firmware package, as the maker ships it: the image and its manifest, zipped with the firmware password.</summary>
        private string Firmware(string version, string deviceId)
        {
            string folder = UiProgram.EmptyFolder(Path.Combine(Path.GetTempPath(), "programA-firmware"));
            File.WriteAllText(Path.Combine(folder, "web.bin"), "image " + version);
            File.WriteAllText(Path.Combine(folder, "firmware.xml"), "<firmware><version>" + version + "</version><deviceId>" + deviceId + "</deviceId></firmware>");
            // The package lands beside the device folder, with one file name per version, so
            // packages of different versions can exist side by side.
            string package = Path.Combine(_device, "..", "programA-firmware-" + version + ".zip");
            // Only the two files in the ";"-separated list go into the package.
            BTUtil.Zip(package, AppAttributes.ZipFrwPassword, folder, "web.bin;firmware.xml");
            return package;
        }

        /// <summary>The device's link, code and firmware version; it has the program's file-transfer accounts.</summary>
        private void Device(string link, string code, string fwVersion)
        {
            // Rewriting device.xml changes the device mid-test; the id and MAC stay fixed at 42
            // and 00:11:22:33:44:55, the values the information test expects.
            File.WriteAllText(Path.Combine(_device, "device.xml"), "<device link='" + link + "'><id>42</id><code>" + code + "</code>" +
                "<mac>00:11:22:33:44:55</mac><fwVersion>" + fwVersion + "</fwVersion>" +
                "<account user='" + AppAttributes.Ftp_user_downloadCfg + "' pwd='" + AppAttributes.Ftp_pwd_downloadCfg + "'/>" +
                "<account user='" + AppAttributes.Ftp_user_uploadCfg + "' pwd='" + AppAttributes.Ftp_pwd_uploadCfg + "'/>" +
                "<account user='" + AppAttributes.Ftp_user_updateFw + "' pwd='" + AppAttributes.Ftp_pwd_updateFw + "'/></device>");
        }

        private string Identity(string key)
        {
            // For example, "fwVersion" reads device/fwVersion.
            return Xml(Path.Combine(_device, "device.xml"), "device/" + key);
        }

        private static string Xml(string file, string xpath)
        {
            XmlDocument document = new XmlDocument();
            document.Load(file);
            // SelectSingleNode returns null for a missing path, so a missing element ends in a
            // NullReferenceException rather than a failed assertion.
            return document.SelectSingleNode(xpath).InnerText;
        }
    }
}
