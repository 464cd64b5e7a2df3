/*
 * Checks the state program B reaches at start, through the shared ProgramB instance: the visual
 * mode, the caption of the shown window, the entries of two list boxes, and the temp folder and
 * friendly name the folder manager reports. Every read of a control or folder goes through
 * program.Run, and its result is compared on the test's side.
 */
using System.IO;
using System.Linq;
using System.Windows.Forms;
using CalraVia.GUIDirector;
using CalraVia.GUIMasterCommon;
using calravia.WSConfig.Common.StaticManagers;
using Xunit;

namespace CalraVia.Tests.GUIDirector
{
    /// <summary>
    /// The xUnit collection keeps these tests from running in parallel with the other ProgramB
    /// tests, which share the single instance.
    /// </summary>
    [Collection("ProgramB")]
    public class StartTests
    {
        [Fact]
        public void StartShowsANewPlantWithTheCatalogueAndTheDeviceFoundOnTheNetwork()
        {
            // GUIDirector.xml names the multi-configurator: the splash hands over to the plant
            // window, a new plant, the device types of the catalogue, the network search.
            ProgramB program = ProgramB.Instance;

            Assert.Equal(GuiMasterVisualMode.MultiConfigurator, AppAttributes.VisualMode);
            Assert.Equal("New plant * - CalraVia_Plant, devices: 0", program.Shown);
            Assert.Equal(new[] { "Web server", "Control unit", "Touch panel" },
                program.Run(() => program.Control<ListBox>("deviceSelector").Items.Cast<object>().Select(i => i.ToString()).ToArray()));
            Assert.Equal(new[] { "WS3 (00:11:22:33:44:55, 127.0.0.1)" },
                program.Run(() => program.Control<ListBox>("foundDevices").Items.Cast<object>().Select(i => i.ToString()).ToArray()));
            Assert.True(program.Run(() => Directory.Exists(AppFolderManager.GetFolder(FolderTypes.AppTempFolder)) && AppFolderManager.SwFriendlyNameWithVersion == "CalraVia_Plant 1.0.0"));
        }
    }
}
