/*
 * Drives a plant through program B's editing steps and reads the validation results back from the
 * window: the rows of the validityList ListView, each device's HasErrors flag and the validity
 * text in the status strip. Two web-server devices are first made to collide on MAC address and
 * project name, then both are mended, then one device's own project-name rule is broken. For that
 * last fault, the private ProjectValidityGroup field is read directly to see where the fault is
 * filed.
 */
using System.Linq;
using System.Windows.Forms;
using CalraVia.Core.Validation.ProjectsValidity;
using Xunit;

namespace CalraVia.Tests.GUIDirector
{
    [Collection("ProgramB")]
    public class ValidationTests
    {
        private readonly ProgramB _program = ProgramB.Instance;

        [Fact]
        public void TheRulesOfThePlantTheProjectsAndEachDeviceMarkTheirDevicesUntilMended()
        {
            _program.NewPlant();
            _program.AddDevice("WebServer");
            _program.AddDevice("WebServer");
            _program.Edit(0, "MacAddress", "00:11:22:33:44:55");
            // No project name has been set, yet the projects rule fires below, so the two new
            // devices start with equal project names.
            _program.Edit(1, "MacAddress", "00:11:22:33:44:55");

            // The plant shows the faults of the plant's rules and of the rules across its projects.
            Assert.Equal(new[]
            {
                "Plant | plant/device | Two devices have the same MAC address.", "Plant | plant/device | Two devices have the same MAC address.",
                "Projects | projects/project | Two projects have the same name.", "Projects | projects/project | Two projects have the same name."
            }, Faults().OrderBy(f => f));
            Assert.Equal(new[] { true, true }, _program.Devices.Select(d => d.HasErrors));
            Assert.Equal("Not valid", Validity());

            _program.Edit(1, "MacAddress", "00:11:22:33:44:66");
            _program.Edit(1, "ProjectName", "Office");
            Assert.Empty(Faults());
            Assert.Equal(new[] { false, false }, _program.Devices.Select(d => d.HasErrors));
            Assert.Equal("Valid", Validity());

            // A device's own rules: its faults stay with the device, in its dictionary's words.
            _program.Edit(1, "ProjectName", " ");
            Assert.Equal(new[] { false, true }, _program.Devices.Select(d => d.HasErrors));
            // ValidityItems.Count > 0 picks the one entry that holds a fault; Single throws if
            // none or several do.
            ProjectValidity device = _program.Run(() => _program.Field<ProjectValidityGroup>("_projectValidityGroup").ProjectValidities.Single(v => v.ValidityItems.Count > 0));
            Assert.Equal(new object[] { ProjectValidityGroup.DeviceOwnerId, _program.Devices[1].Guid, "The project has no name." },
                new object[] { device.OwnerId, device.Guids.Single(), device.ValidityItems.Single().ItemValidityDescription });
        }

        private string[] Faults()
        {
            // Each row joins its sub-item texts with " | ", the form of the expected strings
            // above; the first assertion sorts them because row order is not part of the check.
            return _program.Run(() => _program.Control<ListView>("validityList").Items.Cast<ListViewItem>()
                .Select(i => string.Join(" | ", i.SubItems.Cast<ListViewItem.ListViewSubItem>().Select(s => s.Text))).ToArray());
        }

        private string Validity()
        {
            return _program.Run(() => _program.Control<StatusStrip>("status").Items["validity"].Text);
        }
    }
}
