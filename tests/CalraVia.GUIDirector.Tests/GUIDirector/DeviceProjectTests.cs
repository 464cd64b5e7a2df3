/*
 * Tests exporting and importing device projects through the single ProgramB instance. Each test
 * starts from a new plant, then drives menu commands or director handlers on the program's UI
 * thread. ProgramB.File answers a file dialog and ProgramB.Press answers a message box, and Click
 * returns the texts of the dialogs a step opened, in order. Project files for import are built on
 * disk by ProjectFile.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using CalraVia.Core.FileManagement;
using CalraVia.Core.Utils;
using CalraVia.GUIDirector.DataFlow;
using Xunit;

namespace CalraVia.Tests.GUIDirector
{
    /// <summary>
    /// The shared collection has parallelization disabled, so no other test changes the one plant
    /// these tests replace and inspect.
    /// </summary>
    [Collection("ProgramB")]
    public class DeviceProjectTests
    {
        private readonly ProgramB _program = ProgramB.Instance;
        /// <summary>
        /// xUnit creates a new class instance for each test, so the folder is emptied before every
        /// test and a file left by an earlier test cannot be imported by mistake.
        /// </summary>
        private readonly string _folder = ProgramB.EmptyFolder(Path.Combine(Path.GetTempPath(), "programB-projects"));

        [Fact]
        public void ADeviceProjectExportedAndSavedImportsAsANewDeviceOfItsType()
        {
            string file = Path.Combine(_folder, "hall.wsp");
            _program.NewPlant();
            // A device picked in the selector comes with its type's default project.
            _program.AddDevice("WebServer");
            _program.Edit(0, "ProjectName", "Hall");
            // The device is selected before the export command; the test expects the export to
            // take the project of this selected row.
            _program.Select(0);
            _program.Click("ExportDevice", ProgramB.File(file));

            _program.Click("ImportDevice", ProgramB.File(file));
            // The import adds a second device rather than replacing the first, so both rows carry
            // the exported name Hall.
            Assert.Equal(new[] { "Hall", "Hall" }, _program.Devices.Select(d => d.ProjectName));
            Assert.Equal("WebServer", _program.Devices[1].DeviceType);

            // Saving the imported project writes it to its file, nothing asked.
            _program.Edit(1, "ProjectName", "Hall 2");
            _program.Select(1);
            // The director's export handler is called directly with two false flags and no dialog
            // answers; the next import reading Hall 2 shows the same file was overwritten without
            // a file dialog.
            _program.Raise("_guiMasterModule_ExportDeviceRequested", this, new List<bool> { false, false });
            _program.Click("ImportDevice", ProgramB.File(file));
            // Row 2 is the third device, imported from the file as it stands after the second
            // export.
            Assert.Equal("Hall 2", _program.Devices[2].ProjectName);
        }

        [Fact]
        public void AnOldFormatProjectIsConvertedOnImport()
        {
            // A version 1 project has name and mode directly under project; the test expects the
            // import to move both into a general element of a version 2 project.
            string file = ProjectFile("old.ws1", "wsp-pwd", "<project type='WebServer' version='1'><name>Old</name><mode>1</mode></project>");
            _program.NewPlant();

            _program.Click("ImportDevice", ProgramB.File(file));

            Assert.Equal("Old", _program.Devices.Single().ProjectName);
            // GetValidationItems()[0] is the only device's entry, read inside Run so it happens on
            // the program's UI thread.
            Assert.Equal("<general><name>Old</name><mode>1</mode></general>",
                _program.Run(() => PlantDataFlowHelper.GetInstance().GetValidationItems()[0].Project.SelectSingleNode("/project[@version='2']/general").OuterXml));
        }

        [Fact]
        public void AProjectFileOfNoDeviceTypeIsRefused()
        {
            // This file is packed exactly like the old-format one, so its refusal can only come
            // from its extension or its project content (type ControlUnit, version 2).
            string file = ProjectFile("unit.wsp", "wsp-pwd", "<project type='ControlUnit' version='2'><general><name>Unit</name></general></project>");
            _program.NewPlant();

            List<string> texts = _program.Click("ImportDevice", ProgramB.File(file), ProgramB.Press(DialogResult.OK));

            // Index 1 is the second dialog text: the first belongs to the file dialog answered by
            // ProgramB.File, the second is the error answered OK.
            Assert.Equal(file + " is not a project file of this program.", texts[1]);
            Assert.Empty(_program.Devices);
        }

        /// <summary>A device project file: the extra of folder 0 holding the project, zipped with the password.</summary>
        private string ProjectFile(string name, string password, string project)
        {
            // Layout on disk: name.parts/0/project.xml; folder 0 is packed into an extra with id 0
            // inside the parts folder.
            string parts = ProgramB.EmptyFolder(Path.Combine(_folder, name + ".parts"));
            string dir = Directory.CreateDirectory(Path.Combine(parts, "0")).FullName;
            File.WriteAllText(Path.Combine(dir, "project.xml"), project);
            ExtraFileManager.BuildExtraFile(dir, parts, BTDefinitions.XTR_FILE_PASSWORD_PROTECTION, "0");
            // Only the *.xtz extras of the parts folder go into the outer zip, so project.xml is
            // reachable only through the extra.
            BTUtil.Zip(Path.Combine(_folder, name), password, parts, "*.xtz");
            return Path.Combine(_folder, name);
        }
    }
}
