/*
 * Tests the director's jobs on a device whose SDC has been built: importing an mhz archive,
 * exporting scenarios as CSV, naming the parameter behind a fault, and taking a localizer package
 * into the project. Each test starts a new plant, adds devices through the device selector's
 * double-click handler, configures one row with ProgramB.Configure and then calls a director
 * handler on the program's UI thread. Each test closes the device in a finally block, so the next
 * test in the collection starts with no current device. Zip builds the archives those handlers
 * read, inside a folder that is emptied for each test instance.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using BTLocalizerGUI.LocalizerWCF;
using CalraVia.Core.Utils;
using CalraVia.Core.Validation.ProjectsValidity;
using CalraVia.GUIDirector.DataFlow;
using CalraVia.GUIMasterCommon;
using CalraVia.SDC;
using CalraVia.SdcComponent.Interfaces;
using calravia.WSConfig.Common.StaticManagers;
using Xunit;

namespace CalraVia.Tests.GUIDirector
{
    /// <summary>The jobs of a device being configured (its SDC built, see ProgramB.Configure).</summary>
    [Collection("ProgramB")]
    public class ConfiguredDeviceTests
    {
        /// <summary>
        /// The one program shared by the whole run; the "ProgramB" collection runs these tests one
        /// at a time because they all drive the same windows and static state.
        /// </summary>
        private readonly ProgramB _program = ProgramB.Instance;
        /// <summary>
        /// xUnit builds a new instance for each test, so this folder is emptied before every test
        /// and holds only that test's archives and their parts.
        /// </summary>
        private readonly string _folder = ProgramB.EmptyFolder(Path.Combine(Path.GetTempPath(), "programB-configured"));

        /// <summary>
        /// Read only inside _program.Run, so the read happens on the program's thread with the
        /// program's static values in force.
        /// </summary>
        private static DeviceDataFlowHelper Current
        {
            get { return PlantDataFlowHelper.GetInstance().CurrentDeviceDataFlowHelper; }
        }

        [Fact]
        public void MhzDataImportedReplacesTheProjectsValues()
        {
            // A null password makes an archive with no password; the test checks only the name and
            // the mode that come from mhz.xml.
            string mhz = Zip("data.mhz", null, "mhz.xml", "<mhz name='Imported' sysAddress61='61'><value path='/project/general/mode'>1</value><value path='/project/none'>x</value></mhz>");
            _program.NewPlant();
            _program.AddDevice("WebServer");
            _program.Configure(0);
            try
            {
                // The handler gets the archive's path as its parameter, as the GUIMaster module's
                // import event passes it.
                _program.Raise("_guiMasterModule_ImportRequested", this, mhz);

                // The name "Imported" and the mode "1" are joined with a space, which gives
                // "Imported 1".
                Assert.Equal("Imported 1", _program.Run(() => Current.GetProjectXml().SelectSingleNode("/project/general/name").InnerText + " " + Current.GetProjectXml().SelectSingleNode("/project/general/mode").InnerText));
                Assert.True(_program.Run(() => File.Exists(Path.Combine(Current.GetWorkingFolder, "mhz", "mhz.mhz")) && Current.Status == ProjectStatus.Modified));
                // Devices reads the plant grid, so this shows that the imported name also reaches
                // the plant's row.
                Assert.Equal("Imported", _program.Devices[0].ProjectName);
            }
            finally
            {
                _program.CloseDevice();
            }
        }

        [Fact]
        public void TheScenariosAreExportedAsCsvToTheDocuments()
        {
            _program.NewPlant();
            _program.AddDevice("WebServer");
            _program.AddDevice("TouchPanel");
            _program.Configure(0);
            // The export is expected in the user's documents folder, not in the device's working
            // folder.
            string csv = Path.Combine(AppFolderManager.MyDocumentsFolder, "scenarios.csv");
            try
            {
                // The scenario file in the working folder gives the first device two scenarios, in
                // this order.
                _program.Run(() => File.WriteAllLines(Path.Combine(Current.GetWorkingFolder, "scenarios.txt"), new[] { "Morning", "Night" }));

                _program.Raise("_guiMasterModule_CSVExportRequested", this, null);

                // Each line is address;number;name: numbering starts at 1 in file order, and the
                // first field is empty in this test.
                Assert.Equal(new[] { ";1;Morning", ";2;Night" }, File.ReadAllLines(csv));
            }
            finally
            {
                // The file is deleted before the second device is configured, so the File.Exists
                // check below sees only what that export writes.
                File.Delete(csv);
                _program.CloseDevice();
            }

            // A device whose parameters hold no scenarios has none to export.
            _program.Configure(1);
            try
            {
                _program.Raise("_guiMasterModule_CSVExportRequested", this, null);
                // The second device, a TouchPanel, has no scenarios, so its export writes no file
                // at all.
                Assert.False(File.Exists(csv));
            }
            finally
            {
                _program.CloseDevice();
            }
        }

        [Fact]
        public void AFaultOfTheDevicesRulesNamesItsParameterWhichTheSdcShowsOnDoubleClick()
        {
            _program.NewPlant();
            _program.AddDevice("WebServer");
            _program.Configure(0);
            try
            {
                // As InitSdcComponents does once the SDC is shown; the SDC's view (WPF) is left out.
                _program.Run(() => _program.Invoke("SetLeafDescriptionsOnSVM"));
                // A name that is only a space is what the device's rule reports as a project with
                // no name.
                _program.Edit(0, "ProjectName", " ");

                // Single fails unless the edit leaves exactly one item in the device owner's
                // group.
                ValidityItem item = _program.Run(() => _program.Field<ProjectValidityGroup>("_projectValidityGroup").ProjectValidities
                    .Single(v => v.OwnerId == ProjectValidityGroup.DeviceOwnerId).ValidityItems.Single());
                Assert.Equal(new[] { "project/general/name", "Name: The project has no name." }, new[] { item.AbsolutePath, item.ItemValidityDescription });
                // The double-click's SDC finds the component and the node that show the value.
                object node = null;
                // Exactly one SDC component handles validity items; it returns the node that shows
                // the value through the out argument.
                Assert.True(_program.Run(() => _program.Field<SDCManager>("_sdcModule").Components.OfType<IManageValidationResult>().Single().DoesManageValidityItem(item, out node)));
                Assert.Equal("1", node);
            }
            finally
            {
                _program.CloseDevice();
            }
        }

        [Fact]
        public void TheLocalizersPackageAndLanguageGoIntoTheProject()
        {
            _program.NewPlant();
            _program.AddDevice("TouchPanel");
            // The folder is looked up inside Run, because AppFolderManager holds the program's
            // brand and name only during a step.
            string extras = _program.Run(() => ProgramB.EmptyFolder(AppFolderManager.GetFolder(FolderTypes.LocalizerExtras)));
            string texts = Zip("texts.zip", string.Empty, "texts.txt", "hello");
            // The package holds loc.xml and texts.zip under a password: package id 7, version
            // 1.2.3, the languages en and it.
            Zip(Path.Combine(extras, "latin.lpz"), "<lpz-password>", "loc.xml", "<loc id='7' name='Latin' version='1.2.3'><device code='PI1'/>" +
                "<language id='en'><range>[a-z]</range></language><language id='it'><range>[a-z]</range><range>[àè]</range></language><file name='texts.zip'/></loc>", texts);
            _program.Configure(0);
            try
            {
                // Cancelled, the project stays as it was.
                bool launched = true;
                // Cancelling the localizer dialog makes LaunchLocalizer return false, and the
                // project keeps its default language.
                _program.Run(() => launched = (bool)_program.Invoke("LaunchLocalizer"), ProgramB.Leave, ProgramB.Press(DialogResult.Cancel));
                Assert.False(launched);
                Assert.Equal("<language language=\"en\" />", _program.Run(() => Current.GetProjectXml().SelectSingleNode("/project/language").OuterXml));

                // The dialog is answered by choosing the it language in its list and closing it
                // with OK.
                _program.Run(() => launched = (bool)_program.Invoke("LaunchLocalizer"), ProgramB.Leave, dialog =>
                {
                    ComboBox languages = (ComboBox)dialog.Controls.Find("languages", true)[0];
                    languages.SelectedItem = languages.Items.Cast<SupportedLanguage>().Single(l => l.Id == "it");
                    dialog.DialogResult = DialogResult.OK;
                });

                Assert.True(launched);
                // The version 1.2.3 is split into vv, rr and bb; group and packageId come from the
                // package's name and id, and languages counts its two language elements.
                Assert.Equal("<language language=\"it\" group=\"Latin\" packageId=\"7\" vv=\"1\" rr=\"2\" bb=\"3\" languages=\"2\" />",
                    _program.Run(() => Current.GetProjectXml().SelectSingleNode("/project/language").OuterXml));
                // The names are sorted so the comparison does not depend on the order in which the
                // file system lists them.
                Assert.Equal(new[] { "extra.xml", "loc.xml", "texts.txt" }, _program.Run(() => Directory.GetFiles(Path.Combine(Current.GetWorkingFolder, "loc")).Select(Path.GetFileName).OrderBy(f => f).ToArray()));
                Assert.True(_program.Run(() => File.Exists(Path.Combine(Current.GetExchangeFolder, "loc.xtz"))));
            }
            finally
            {
                _program.CloseDevice();
            }
        }

        /// <summary>A zip of the file with the content (and of the files), with the password.</summary>
        private string Zip(string name, string password, string file, string content, params string[] files)
        {
            // Path.GetFileName keeps the parts folder inside _folder even when name is a full
            // path, as it is for the package.
            string parts = ProgramB.EmptyFolder(Path.Combine(_folder, Path.GetFileName(name) + ".parts"));
            File.WriteAllText(Path.Combine(parts, file), content);
            // The extra files come first and the written file comes last.
            List<BTUtil.MyZipEntry> entries = files.Concat(new[] { Path.Combine(parts, file) }).Select(f => new BTUtil.MyZipEntry(f, string.Empty)).ToList();
            BTUtil.Zip(Path.Combine(_folder, name), password, entries);
            // Path.Combine returns name itself when name is rooted, so the package is zipped
            // straight into the extras folder.
            return Path.Combine(_folder, name);
        }
    }
}
