/*
 * Drives the plant commands (save as, save, open and new) together with device removal. Results
 * are read from the window title, where " *" marks unsaved changes, and from the grid's device
 * rows. The second test opens a plain-text file and checks that the refused open leaves a new,
 * unsaved plant. Saving that plant must ask for a file and leave the earlier saved plant file
 * untouched.
 */
using System.IO;
using System.Linq;
using System.Windows.Forms;
using CalraVia.GUIDirector.DataFlow;
using Xunit;

namespace CalraVia.Tests.GUIDirector
{
    [Collection("ProgramB")]
    public class PlantTests
    {
        private readonly ProgramB _program = ProgramB.Instance;

        [Fact]
        public void APlantSavedWithItsDevicesOpensAgainAfterOneIsRemoved()
        {
            string file = Path.Combine(ProgramB.EmptyFolder(Path.Combine(Path.GetTempPath(), "programB-plant")), "home.plz");
            _program.NewPlant();
            _program.AddDevice("WebServer");
            _program.AddDevice("ControlUnit");
            Assert.Equal(new[] { "Web server", "Control unit" }, _program.Devices.Select(d => d.ProjectName));
            // A device without a MAC address or open password gets the defaults.
            Assert.Equal("00:00:00:00:00:00 12345", _program.Devices[0].MacAddress + " " + _program.Devices[0].PasswordOpen);

            _program.Click("SavePlantAs", ProgramB.File(file));
            // After the save the title carries the file name and no asterisk.
            Assert.Equal("home.plz - CalraVia_Plant", _program.Run(() => _program.Window.Text));

            _program.Select(0);
            _program.Click("RemoveDevice");
            Assert.Equal(new[] { "Control unit" }, _program.Devices.Select(d => d.ProjectName));
            // The removal marks the plant changed, so the asterisk is back.
            Assert.Equal("home.plz * - CalraVia_Plant", _program.Run(() => _program.Window.Text));

            // The removal is not saved (asked first), the plant is read back from its file.
            Assert.Equal("The plant has changed. Save it?", _program.Click("OpenPlant", ProgramB.Press(DialogResult.No), ProgramB.File(file))[0]);
            // The first dialog was the save question, answered No; the file dialog followed it,
            // and the open restored both devices from the file.
            Assert.Equal(new[] { "WebServer", "ControlUnit" }, _program.Devices.Select(d => d.DeviceType));
            // The reopened first device still carries its default project name, Web server, read
            // from the data flow helper on the UI thread.
            Assert.Equal("Web server", _program.Run(() => PlantDataFlowHelper.GetInstance().GetValidationItems()[0].Project.SelectSingleNode("/project/general/name").InnerText));

            // Saved to its file, nothing asked; opened again, nothing asked.
            _program.Select(1);
            _program.Click("RemoveDevice");
            _program.Click("SavePlant");
            // Only a file answer is given, so the test expects SavePlant to overwrite home.plz
            // without a dialog, and OpenPlant to ask nothing either since the plant was just
            // saved.
            _program.Click("OpenPlant", ProgramB.File(file));
            Assert.Equal(new[] { "WebServer" }, _program.Devices.Select(d => d.DeviceType));

            _program.Click("NewPlant");
            Assert.Empty(_program.Devices);
        }

        [Fact]
        public void AFileThatIsNoPlantIsRefused()
        {
            string folder = ProgramB.EmptyFolder(Path.Combine(Path.GetTempPath(), "programB-noplant"));
            string file = Path.Combine(folder, "other.plz"), saved = Path.Combine(folder, "home.plz");
            // Plain text, so the file cannot be read as a zipped plant.
            File.WriteAllText(file, "no zip");
            _program.NewPlant();
            _program.AddDevice("WebServer");
            _program.Click("SavePlantAs", ProgramB.File(saved));
            // These bytes are compared at the end, to show that neither the refused open nor the
            // later save wrote to home.plz.
            byte[] plant = File.ReadAllBytes(saved);

            // Last() is the final dialog of the step, the error message answered OK; the plant was
            // saved just before, so no save question comes first.
            Assert.Equal("The plant cannot be opened.", _program.Click("OpenPlant", ProgramB.File(file), ProgramB.Press(DialogResult.OK)).Last());
            // The failed open leaves a new unsaved plant instead of keeping home.plz as the
            // current file.
            Assert.Equal("New plant * - CalraVia_Plant", _program.Run(() => _program.Window.Text));

            // As after a new plant: a save asks for the file, the plant's file stays as it was.
            _program.Click("SavePlant", ProgramB.File(Path.Combine(folder, "new.plz")));
            Assert.True(File.Exists(Path.Combine(folder, "new.plz")));
            Assert.Equal(plant, File.ReadAllBytes(saved));
        }
    }
}
