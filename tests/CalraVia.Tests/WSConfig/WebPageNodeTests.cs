/*
 * Drives the configurator's web page nodes through ProgramA and checks the project data and the
 * messages that result. Each test builds a new project, either plain or with the OMZ lists set up
 * by Omz, and selects a node by name. It then clicks the item manager's buttons by index and works
 * the node's view: GridEX cells, property grid properties, and dialogs answered by callbacks
 * handed to A.Run. A.Run's result is a sequence of the message texts shown, compared with the
 * expected ones. The helpers look their controls up afresh on each call, since selecting a node or
 * making a new project replaces the view. Omz swaps the static GenericUtilities lists, and Dispose
 * puts them back so later tests start from the usual lists.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using calravia.WSConfig.Common.StaticManagers;
using calravia.WSConfig.Configurator;
using calravia.WSConfig.Configurator.Nodes;
using calravia.WSConfig.Configurator.Project;
using calravia.WSConfig.Configurator.Resources.Languages;
using calravia.WSConfig.Configurator.Utilities;
using CalraVia.Configurators.Common.Entities.WebPages;
using CalraVia.GUI.CommonComponents.Grids.Misc;
using Janus.Windows.EditControls;
using Janus.Windows.GridEX;
using VisualHint.SmartPropertyGrid;
using PropertyGrid = VisualHint.SmartPropertyGrid.PropertyGrid;
using Xunit;

namespace CalraVia.Tests.WSConfig
{
    /// <summary>
    /// The web pages' tree nodes: each view opens when its node is selected, its edits land in the
    /// project, its buttons add, remove, move and page, and what its code refuses is refused with
    /// its message.
    /// </summary>
    [Collection("ProgramA")]
    public class WebPageNodeTests : IDisposable
    {
        // The item manager's buttons, in their order.
        private const int Add = 0, Add2 = 1, Remove = 2, RemoveAll = 3, AddPage = 4, RemovePage = 5, RenamePage = 6, MoveUp = 8, MoveDown = 9;

        /// <summary>
        /// The single shared ProgramA; the "ProgramA" collection keeps xUnit from running these
        /// tests in parallel with others in that collection, which all drive the same instance.
        /// </summary>
        private static ProgramA A
        {
            get { return ProgramA.Instance; }
        }

        /// <summary>
        /// Read anew from AppHelper on each access, so after A.NewProject it is the new project; a
        /// reference taken before NewProject would still point to the old one.
        /// </summary>
        private static WSConfigProject Project
        {
            get { return AppHelper.GetProject(); }
        }

        /// <summary>
        /// The home page node exists only in the OMZ node list, which is why this test starts with
        /// Omz rather than a plain new project.
        /// </summary>
        [Fact]
        public void HomePageAddsDetectorsUpToTheirMaximumAndRefusesAnAddressOutOfRangeOrUsed()
        {
            // The detectors' addresses are checked against the OMZ pages'.
            Omz("home");
            A.Select("homePage");
            WebPagesHomePageGridEx grid = A.Run(() => (WebPagesHomePageGridEx)AppHelper.TreeManager.SelectedNode.View);
            // As shipped, one wind and one lux-level detector at most.
            Click(Add);
            Assert.False(A.Run(() => Button(Add).Enabled));
            Assert.True(A.Run(() => Button(Add2).Enabled));
            Click(Add2);
            Assert.False(A.Run(() => Button(Add2).Enabled));
            // The same list instance is checked after the later Remove, so the project changes
            // this list in place.
            List<Detector> detectors = Project.HomePage.Detectors;
            Detector wind = Assert.IsType<WindDetector>(detectors[0]);
            Assert.IsType<LuxLevelDetector>(detectors[1]);

            // The value goes in as a string; Convert.ToInt32 lets the check pass whether the
            // address is kept as a number or as text.
            A.Run(() => Edit(grid, 0, "Address", "123"));
            Assert.Equal(123, Convert.ToInt32(detectors[0].Address));
            // 16777216 is one past the top of the range 0 to 16777215, so the range message shows
            // and OK closes it.
            Assert.Equal(new[] { Lang.validator_message_errorFormalAddressFormat(0, 16777215) },
                A.Run(() => Edit(grid, 1, "Address", "16777216"), UiProgram.Press(DialogResult.OK)));
            // 123 is already the wind detector's address, so the lux-level detector's row is
            // refused and keeps its earlier address.
            Assert.Equal(new[] { Lang.mainForm_message_addressAlreadyUsed },
                A.Run(() => Edit(grid, 1, "Address", "123"), UiProgram.Press(DialogResult.OK)));
            Assert.NotEqual(123, Convert.ToInt32(detectors[1].Address));

            // No row is picked here: the last Edit made row 1 current, so Remove takes the
            // lux-level detector, leaves only the wind detector, and turns Add2 back on.
            Click(Remove);
            Assert.Equal(new[] { wind }, detectors);
            Assert.True(A.Run(() => Button(Add2).Enabled));
        }

        /// <summary>
        /// The scenarios node in a plain project: pages of standard and PPT scenarios.
        /// </summary>
        [Fact]
        public void ScenariosPagesHoldTenScenariosUpToNinePagesAndAPptScenarioTakesItsNumber()
        {
            A.NewProject("scenarios");
            A.Select("scenarios");
            WSConfigProject.ScenariosNode data = Project.Scenarios;
            // With no page yet, Add is off; AddPage both makes the first page and puts one
            // standard scenario on it.
            Assert.False(A.Run(() => Button(Add).Enabled));
            Click(AddPage);
            Assert.IsType<StandardScenario>(Assert.Single(Assert.Single(data.Pages).Items));
            Click(Add2);
            PPTScenario ppt = Assert.IsType<PPTScenario>(data.Pages[0].Items[1]);
            // Eight more clicks, i from 2 to 9, bring the page to 10 items, after which both add
            // buttons are off.
            for (int i = 2; i < 10; i++) Click(Add);
            Assert.Equal(10, data.Pages[0].Items.Count);
            Assert.False(A.Run(() => Button(Add).Enabled));
            Assert.False(A.Run(() => Button(Add2).Enabled));

            GridEX grid = A.Run(() => (GridEX)AppHelper.TreeManager.SelectedNode.View);
            A.Run(() => Edit(grid, 1, "Description", "Night"));
            Assert.Equal("Night", ppt.Description);
            // A description of blanks only is refused, and the earlier "Night" stays.
            Assert.Equal(new[] { Lang.genericText_message_descriptionNotValid },
                A.Run(() => Edit(grid, 1, "Description", "   "), UiProgram.Press(DialogResult.OK)));
            Assert.Equal("Night", ppt.Description);
            // The Params cell's button opens a chooser, answered with 42; the scenario keeps the
            // number as the string "42".
            A.Run(() => ClickCell(grid, 1, "Params"), ProgramA.Choose(42));
            Assert.Equal("42", ppt.Number);

            // Eight more pages make 9, the most AddPage allows; removing one turns it back on.
            for (int i = 1; i < 9; i++) Click(AddPage);
            Assert.Equal(9, data.Pages.Count);
            Assert.False(A.Run(() => Button(AddPage).Enabled));
            Click(RemovePage);
            Assert.Equal(8, data.Pages.Count);
            Assert.True(A.Run(() => Button(AddPage).Enabled));
        }

        [Fact]
        public void LightsTakeAnAddressOfTheirOwnAndRefuseBlinkingWithTheDimmerOrAnAutomationAddress()
        {
            A.NewProject("lights");
            // The automation is put straight into the project before the lights node is selected,
            // so the lights view sees its address when checking.
            Project.Automation.AddPage("Gates");
            Project.Automation.Pages[0].AddAutomation(new Automation("Gate") { Address = "*2*0*45" });
            A.Select("lights");
            Click(AddPage);
            Light light = Assert.Single(Assert.Single(Project.Lights.Pages).Items);
            GridEX grid = A.Run(() => (GridEX)AppHelper.TreeManager.SelectedNode.View);

            // Where(2, 3) answers the address dialog with room 2 and point 3, which gives the
            // light "*1*0*23".
            A.Run(() => ClickCell(grid, 0, "Params"), Where(2, 3));
            Assert.Equal("*1*0*23", light.Address);
            // Room 4 and point 5 would give "*1*0*45", whose last part matches the automation's
            // "*2*0*45", so it is refused; only the last message shown is checked.
            Assert.Equal(Lang.gridEx_lights_message_addressAlreadyUsedInAutomation,
                A.Run(() => ClickCell(grid, 0, "Params"), Where(4, 5), UiProgram.Press(DialogResult.OK)).Last());
            Assert.Equal("*1*0*23", light.Address);

            // The blinking list entry made from 1.5 is stored as "22".
            A.Run(() => Edit(grid, 0, "Blinking", Lang.gridEx_lights_blinking_listFormat(1.5)));
            Assert.Equal("22", light.Blinking);
            // Choosing a dimmer sets it to "1" and also resets blinking to "0"; after that,
            // blinking is refused for as long as the dimmer is set.
            A.Run(() => Edit(grid, 0, "Dimmer", Lang.gridEx_lights_dimmer_list_index1));
            Assert.Equal("1", light.Dimmer);
            Assert.Equal("0", light.Blinking);
            Assert.Equal(new[] { Lang.gridEx_lights_message_cantSetBlinking },
                A.Run(() => Edit(grid, 0, "Blinking", Lang.gridEx_lights_blinking_listFormat(1.5)), UiProgram.Press(DialogResult.OK)));
            Assert.Equal("0", light.Blinking);

            // Nine more Adds make 10 lights, the most a page allows; one Remove leaves 9 and turns
            // Add back on.
            for (int i = 1; i < 10; i++) Click(Add);
            Assert.False(A.Run(() => Button(Add).Enabled));
            Click(Remove);
            Assert.Equal(9, Project.Lights.Pages[0].Items.Count);
            Assert.True(A.Run(() => Button(Add).Enabled));
        }

        [Fact]
        public void AutomationTakesAPointToPointAddressNotUsedByLights()
        {
            A.NewProject("automation");
            Project.Lights.AddPage("Hall");
            // The light is put straight into the project, so its "*1*0*45" is already in use when
            // the automation view checks addresses.
            Project.Lights.Pages[0].AddLight(new Light("Lamp") { Address = "*1*0*45" });
            A.Select("automation");
            Click(AddPage);
            Automation automation = Assert.Single(Assert.Single(Project.Automation.Pages).Items);
            GridEX grid = A.Run(() => (GridEX)AppHelper.TreeManager.SelectedNode.View);

            // Room 2, point 3 give the automation "*2*0*23"; point-to-point addresses start with
            // "*2*0*" where lights' start with "*1*0*".
            A.Run(() => ClickCell(grid, 0, "Params"), Where(2, 3));
            Assert.Equal("*2*0*23", automation.Address);
            Assert.Equal(Lang.gridEx_automation_message_addressAlreadyUsedInLights,
                A.Run(() => ClickCell(grid, 0, "Params"), Where(4, 5), UiProgram.Press(DialogResult.OK)).Last());
            Assert.Equal("*2*0*23", automation.Address);

            // The same limits as lights: 10 items per page and 9 pages, and RemovePage on the
            // ninth leaves 8.
            for (int i = 1; i < 10; i++) Click(Add);
            Assert.False(A.Run(() => Button(Add).Enabled));
            for (int i = 1; i < 9; i++) Click(AddPage);
            Assert.False(A.Run(() => Button(AddPage).Enabled));
            Click(RemovePage);
            Assert.Equal(8, Project.Automation.Pages.Count);
        }

        [Fact]
        public void AnsweringMachineOnceInServiceTakesTenEntrancePanelsWithAddressesOfTheirOwn()
        {
            A.NewProject("answering");
            A.Select("answerMachine");
            WSConfigProject.AnswerServiceNode data = Project.AnswerService;
            // The answering machine's view is a property grid, and its properties are found by
            // numeric id.
            PropertyGrid grid = A.Run(() => (PropertyGrid)AppHelper.TreeManager.SelectedNode.View);
            // Add stays off until property 1 turns the answering service on.
            Assert.False(A.Run(() => Button(Add).Enabled));
            A.Run(() => Enter(grid, 1, Lang.genericText_enabled));
            Assert.Equal("1", data.Service.AnsweringService);
            Assert.False(A.Run(() => Button(Remove).Enabled));

            // Enabling property 2 stores "11" in AddressLight.
            A.Run(() => Enter(grid, 2, Lang.genericText_enabled));
            Assert.Equal("11", data.AddressLight);
            // Enabling property 7 sets EmailSentEthernet and also switches on the project's
            // e-mail.
            A.Run(() => Enter(grid, 7, Lang.genericText_enabled));
            Assert.Equal("1", data.EmailSentEthernet);
            Assert.Equal("1", Project.Email.Enabling);

            // The message is picked in MessageForm among the message files.
            string welcome = Path.Combine(AppFolderManager.GetFolder(FolderTypes.configMessages), "welcome.wav");
            // A small file is written into the messages folder so that MessageForm lists it; the
            // finally block deletes it even when an assertion fails.
            File.WriteAllBytes(welcome, new byte[] { 82, 73, 70, 70, 36, 0, 0, 0, 87, 65, 86, 69 });
            try
            {
                // Property 5's button opens MessageForm; the callback picks the file by its text
                // in the combo box and presses OK, and the file name is stored as the message.
                A.Run(() => Press(grid, 5), dialog =>
                {
                    UIComboBox messages = ProgramA.All(dialog).OfType<UIComboBox>().First(c => c.Name == "uiComboBoxMessages");
                    messages.SelectedItem = messages.Items.First(i => i.Text == "welcome.wav");
                    ProgramA.All(dialog).OfType<UIButton>().First(b => b.Name == "uiButtonOK").PerformClick();
                });
                Assert.Equal("welcome.wav", data.Message);
            }
            finally
            {
                File.Delete(welcome);
            }

            // Ten Adds give the most panels allowed, and Add turns off.
            for (int i = 0; i < 10; i++) Click(Add);
            Assert.Equal(10, data.EntrancePanels.Count);
            Assert.False(A.Run(() => Button(Add).Enabled));
            // Panel properties are numbered by index: 128 plus the index for the address, and 256
            // plus the index for the property used to select that panel's row.
            A.Run(() => Enter(grid, 128 + 2, "42"));
            Assert.Equal("42", data.EntrancePanels[2].Address);
            // "42" is already panel 2's address, so panel 3 is refused with the address-in-use
            // message.
            Assert.Equal(new[] { Lang.mainForm_message_addressAlreadyUsed },
                A.Run(() => Enter(grid, 128 + 3, "42"), UiProgram.Press(DialogResult.OK)));
            Assert.NotEqual("42", data.EntrancePanels[3].Address);

            // Remove takes the panel whose row is selected, and no panel for another row.
            EntrancePanel third = data.EntrancePanels[2];
            // With 10 panels, removing the one at index 2 leaves 9.
            A.Run(() => grid.SelectProperty(grid.FindProperty(256 + 2)));
            Click(Remove);
            Assert.DoesNotContain(third, data.EntrancePanels);
            // Property 5 is not a panel's row, so the next Remove still leaves 9 panels.
            A.Run(() => grid.SelectProperty(grid.FindProperty(5)));
            Click(Remove);
            Assert.Equal(9, data.EntrancePanels.Count);
            Assert.True(A.Run(() => Button(Add).Enabled));
            // Remove all asks first; answering Yes empties the list.
            A.Run(() => Button(RemoveAll).PerformClick(), UiProgram.Press(DialogResult.Yes));
            Assert.Empty(data.EntrancePanels);
        }

        [Fact]
        public void OmzCamerasPagesHoldEightUrlCamerasThatMoveAndAPageGoes()
        {
            // The OMZ cameras node exists only with the OMZ lists.
            Omz("cameras");
            A.Select("cameras");
            WSConfigProject.CamerasOmzNode data = Project.CamerasOmz;
            Click(AddPage);
            // AddPage brings one camera, and seven Adds bring the page to 8, the most allowed.
            for (int i = 1; i < 8; i++) Click(Add);
            List<OmzCamera> cameras = Assert.Single(data.Pages).Items;
            Assert.Equal(8, cameras.Count);
            Assert.False(A.Run(() => Button(Add).Enabled));

            GridEX grid = A.Run(() => (GridEX)AppHelper.TreeManager.SelectedNode.View);
            A.Run(() => Edit(grid, 0, "Address", "http://gate.example/video"));
            Assert.Equal("http://gate.example/video", cameras[0].Address);
            // A camera address must be a full address, so the bare word "gate" is refused with the
            // address message.
            Assert.Equal(new[] { Lang.validator_message_errorAddress },
                A.Run(() => Edit(grid, 1, "Address", "gate"), UiProgram.Press(DialogResult.OK)));
            OmzCamera gate = cameras[0];
            // Row 0 is made current, so MoveDown moves that camera to index 1 and MoveUp brings it
            // back; the same object is checked each time.
            A.Run(() => Pick(grid, 0));
            Click(MoveDown);
            Assert.Same(gate, cameras[1]);
            Click(MoveUp);
            Assert.Same(gate, cameras[0]);

            // Eight more pages make 9, the most allowed; nine RemovePage clicks then empty the
            // list, and with no page left Add is off.
            for (int i = 1; i < 9; i++) Click(AddPage);
            Assert.False(A.Run(() => Button(AddPage).Enabled));
            for (int i = 0; i < 9; i++) Click(RemovePage);
            Assert.Empty(data.Pages);
            Assert.False(A.Run(() => Button(Add).Enabled));
        }

        [Fact]
        public void AppliancesUpToEightTakeTheirDescriptionsAndGo()
        {
            A.NewProject("appliances");
            A.Select("appliances");
            // The project's list itself, so the adds and removals below show up in it.
            List<Appliance> appliances = Project.Appliances.GetAppliances;
            PropertyGrid grid = A.Run(() => (PropertyGrid)AppHelper.TreeManager.SelectedNode.View);
            for (int i = 0; i < 8; i++) Click(Add);
            Assert.Equal(8, appliances.Count);
            Assert.False(A.Run(() => Button(Add).Enabled));

            // Description properties are 128 plus the appliance's index; the description is
            // trimmed before the check, since the stored text may carry padding.
            A.Run(() => Enter(grid, 128 + 1, "Oven"));
            Assert.Equal("Oven", appliances[1].Description.Trim());
            // A blank description is refused without a dialog to answer; the refusal is read from
            // PropertyValidatorBase.Message, and the earlier "Oven" stays.
            A.Run(() => Enter(grid, 128 + 1, " "));
            Assert.Equal("Oven", appliances[1].Description.Trim());
            Assert.Equal(Lang.validator_message_errorDescription, PropertyValidatorBase.Message);

            // Selecting the appliance's property makes it the one Remove takes.
            A.Run(() => grid.SelectProperty(grid.FindProperty(128 + 1)));
            Click(Remove);
            Assert.DoesNotContain(appliances, a => a.Description.Trim() == "Oven");
            Assert.True(A.Run(() => Button(Add).Enabled));
            // Remove all is answered Yes and empties the list.
            A.Run(() => Button(RemoveAll).PerformClick(), UiProgram.Press(DialogResult.Yes));
            Assert.Empty(appliances);
        }

        [Fact]
        public void CamerasUpToTwentyTakeAnAddressUnusedOnTheirRiser()
        {
            A.NewProject("cameras");
            A.Select("cameras");
            List<Camera> cameras = Project.Cameras.GetCameras;
            PropertyGrid grid = A.Run(() => (PropertyGrid)AppHelper.TreeManager.SelectedNode.View);
            // Twenty Adds reach the most cameras allowed, and Add turns off.
            for (int i = 0; i < 20; i++) Click(Add);
            Assert.Equal(20, cameras.Count);
            Assert.False(A.Run(() => Button(Add).Enabled));

            // Camera properties are numbered by index: 256 plus the index for the address, and 512
            // plus the index for the brightness.
            A.Run(() => Enter(grid, 256 + 1, "42"));
            Assert.Equal("42", cameras[1].Address);
            // "42" is already camera 1's address, so camera 2 is refused and keeps its own.
            Assert.Equal(new[] { Lang.mainForm_message_addressAlreadyUsed },
                A.Run(() => Enter(grid, 256 + 2, "42"), UiProgram.Press(DialogResult.OK)));
            Assert.NotEqual("42", cameras[2].Address);
            // Brightness is entered through Enter, which sets a trackbar's value when that is the
            // in-place control.
            A.Run(() => Enter(grid, 512 + 1, "70"));
            Assert.Equal("70", cameras[1].Brightness);

            Camera second = cameras[1];
            // Selecting camera 1's address property makes it the one Remove takes.
            A.Run(() => grid.SelectProperty(grid.FindProperty(256 + 1)));
            Click(Remove);
            Assert.DoesNotContain(second, cameras);
            Assert.True(A.Run(() => Button(Add).Enabled));
            A.Run(() => Button(RemoveAll).PerformClick(), UiProgram.Press(DialogResult.Yes));
            Assert.Empty(cameras);
        }

        [Fact]
        public void AlarmsTakeNineAuxiliariesAndEightZonesNumberedInAlarmsFormOnce()
        {
            A.NewProject("alarms");
            A.Select("alarms");
            WSConfigProject.AlarmsNode data = Project.Alarms;
            GridEX grid = A.Run(() => (GridEX)AppHelper.TreeManager.SelectedNode.View);
            // Add adds auxiliaries, numbered in order, so the second is "2".
            Click(Add);
            Click(Add);
            Alarm second = data.Alarms[1];
            Assert.Equal("2", second.Number);

            // Choosing "1" in AlarmsForm, already the first alarm's number, is refused; the
            // address-in-use message is the second one shown.
            Assert.Equal(Lang.mainForm_message_addressAlreadyUsed,
                A.Run(() => ClickCell(grid, 1, "Params"), Number("1"), UiProgram.Press(DialogResult.OK))[1]);
            Assert.Equal("2", second.Number);
            // Choosing the free number 5 takes it and also replaces the description with the
            // default for that number.
            A.Run(() => ClickCell(grid, 1, "Params"), Number("5"));
            Assert.Equal("5", second.Number);
            Assert.Equal(data.GetDefaultDescriptionFromNumber(5), second.Description);

            // Seven more Adds make 9 auxiliaries, the limit; eight Add2 clicks make 8 zones, the
            // zone limit.
            for (int i = 2; i < 9; i++) Click(Add);
            Assert.False(A.Run(() => Button(Add).Enabled));
            for (int i = 0; i < 8; i++) Click(Add2);
            Assert.False(A.Run(() => Button(Add2).Enabled));
            Assert.Equal(8, data.CountAlarms(WSConfigProject.AlarmsNode.AlarmTypes.Zone));
            // Row 1 is made current so Remove takes the second alarm, which turns Add back on.
            A.Run(() => Pick(grid, 1));
            Click(Remove);
            Assert.DoesNotContain(second, data.Alarms);
            Assert.True(A.Run(() => Button(Add).Enabled));
        }

        [Fact]
        public void OmzScenariosTakeNumbersOfTheirOwnAndMove()
        {
            Omz("scenariosOmz");
            A.Select("scenarios");
            // On the OMZ scenarios node, AddPage brings a PPT scenario and Add brings a second,
            // each with its own number.
            Click(AddPage);
            Click(Add);
            List<Scenario> scenarios = Assert.Single(Project.Scenarios.Pages).Items;
            PPTScenario first = (PPTScenario)scenarios[0], second = (PPTScenario)scenarios[1];
            Assert.NotEqual(first.Number, second.Number);
            GridEX grid = A.Run(() => (GridEX)AppHelper.TreeManager.SelectedNode.View);

            // Here the number is typed into the Params cell, not chosen in a dialog.
            A.Run(() => Edit(grid, 1, "Params", "77"));
            Assert.Equal("77", second.Number);
            Assert.Equal(new[] { Lang.mainForm_message_addressAlreadyUsed },
                A.Run(() => Edit(grid, 0, "Params", "77"), UiProgram.Press(DialogResult.OK)));
            // The range is 0 to 16777215, so 16777216 is refused just as the used 77 is, and the
            // first scenario keeps its number.
            Assert.Equal(new[] { Lang.validator_message_errorFormalAddressFormat(0, 16777215) },
                A.Run(() => Edit(grid, 0, "Params", "16777216"), UiProgram.Press(DialogResult.OK)));
            Assert.NotEqual("77", first.Number);
            // Row 0 is current, so MoveDown swaps the two scenarios.
            A.Run(() => Pick(grid, 0));
            Click(MoveDown);
            Assert.Equal(new[] { second, first }, scenarios);
        }

        [Fact]
        public void OmzLightsAndAutomationTakeNumbersNotUsedByEachOther()
        {
            Omz("lightsOmz");
            A.Select("lights");
            Click(AddPage);
            Light light = Assert.Single(Assert.Single(Project.Lights.Pages).Items);
            GridEX lights = A.Run(() => (GridEX)AppHelper.TreeManager.SelectedNode.View);
            // The OMZ number is typed into Params and read back with GetOmzNumber.
            A.Run(() => Edit(lights, 0, "Params", "300"));
            Assert.Equal("300", light.GetOmzNumber());
            // A cleared address, only the mask's blanks, is refused with the range message.
            Assert.Equal(new[] { Lang.validator_message_errorFormalAddressFormat(0, 16777215) },
                A.Run(() => Edit(lights, 0, "Params", "        "), UiProgram.Press(DialogResult.OK)));
            Assert.Equal("300", light.GetOmzNumber());

            // The second node is selected within the same project, so the lights' numbers stay in
            // place while automation is worked.
            A.Select("automation");
            Click(AddPage);
            Click(Add);
            List<Automation> automation = Assert.Single(Project.Automation.Pages).Items;
            GridEX grid = A.Run(() => (GridEX)AppHelper.TreeManager.SelectedNode.View);
            // Automation 1 takes 301; automation 0 is refused the same number and keeps its own.
            A.Run(() => Edit(grid, 1, "Params", "301"));
            Assert.Equal("301", automation[1].GetOmzNumber());
            Assert.Equal(new[] { Lang.mainForm_message_addressAlreadyUsed },
                A.Run(() => Edit(grid, 0, "Params", "301"), UiProgram.Press(DialogResult.OK)));
            Assert.NotEqual("301", automation[0].GetOmzNumber());
            Automation moved = automation[1];
            // Row 1 is current, so MoveUp moves that automation to index 0.
            A.Run(() => Pick(grid, 1));
            Click(MoveUp);
            Assert.Same(moved, automation[0]);
        }

        [Fact]
        public void OmzAlarmsMove()
        {
            Omz("alarmsOmz");
            A.Select("alarms");
            // Add adds an auxiliary and Add2 adds a zone, so the zone is at index 1 and can move
            // up and back down.
            Click(Add);
            Click(Add2);
            List<Alarm> alarms = Project.Alarms.Alarms;
            Alarm zone = Assert.IsType<AlarmZone>(alarms[1]);
            GridEX grid = A.Run(() => (GridEX)AppHelper.TreeManager.SelectedNode.View);
            A.Run(() => Pick(grid, 1));
            Click(MoveUp);
            Assert.Same(zone, alarms[0]);
            Click(MoveDown);
            Assert.Same(zone, alarms[1]);
        }

        [Fact]
        public void EveryNodesItemManagerShowsAllItsButtonsBelowItsViewInsideTheDataArea()
        {
            // A 99-zone control unit brings its zones, programs and scenarios nodes.
            A.NewProject("buttons");
            // Adding a control unit under controlUnits brings further nodes into the tree.
            A.Select("controlUnits");
            Click(Add);
            // The plain tree with its control unit shows 16 item managers; the OMZ tree made by
            // Omz shows 12.
            Assert.Equal(16, A.Run(ButtonsShowBelowTheView));
            Omz("buttonsOmz");
            Assert.Equal(12, A.Run(ButtonsShowBelowTheView));
        }

        /// <summary>
        /// Selects every node of the tree in turn, as a click on it does; where the node shows an
        /// item manager, each of its visible buttons must lie, on the screen, whole within the bar
        /// and the data area and clear of the node's view (drawn at the top row). Returns the
        /// number of item managers seen.
        /// </summary>
        private static int ButtonsShowBelowTheView()
        {
            // The data area is a table layout; the node's view sits in its top row and the item
            // manager below it.
            TableLayoutPanel area = AppHelper.AppMainForm.dataArea;
            Func<Control, System.Drawing.Rectangle> onScreen = c => c.RectangleToScreen(c.ClientRectangle);
            int managers = 0;
            // Works over a copy of the node collection taken before any node is selected.
            foreach (BTTreeNode node in AppHelper.TreeManager.NodeCollection.ToList())
            {
                // Setting the tree view's selected node shows that node's view as a click on it
                // does.
                AppHelper.TreeManager.GetTreeView.SelectedNode = node.GetNodeAttributes().TreeNodeImpl;
                // SingleOrDefault throws if a node shows more than one item manager; a node with
                // none is skipped.
                BTItemManager manager = ProgramA.All(area).OfType<BTItemManager>().SingleOrDefault();
                if (manager == null) continue;
                managers++;
                System.Drawing.Rectangle view = onScreen(area.Controls.Cast<Control>().Single(c => area.GetRow(c) == 0));
                // Only the visible buttons in the manager's first child control are checked.
                foreach (Button button in manager.Controls[0].Controls.OfType<Button>().Where(b => b.Visible))
                {
                    System.Drawing.Rectangle place = onScreen(button);
                    // The failure message names the node and button and gives every rectangle, so
                    // a misplaced button can be found.
                    Assert.True(onScreen(manager).Contains(place) && onScreen(area).Contains(place) && !view.IntersectsWith(place),
                        node.GetNodeAttributes().Name + ": button " + button.Text + " at " + place + ", bar " + onScreen(manager) + ", view " + view + ", area " + onScreen(area));
                }
            }
            return managers;
        }

        /// <summary>
        /// A new project with the OMZ variants of the web pages, as an OMZ device's lists would
        /// have them: the entity flags of scenarios, lights, automation, temperature control,
        /// alarms and cameras switched to their "Omz" keys, the home page (whose detectors take
        /// OMZ addresses) added, and no tree nodes for the control units, not-controlled zones
        /// and external probes (the non-OMZ temperature control's).
        /// The lists are put back when the test ends.
        /// </summary>
        private void Omz(string name)
        {
            ProgramA program = A;
            // The current lists are captured so that _restore can put them back; Dispose calls it
            // after the test.
            List<string> entities = GenericUtilities.ConfigEntities, nodes = GenericUtilities.ConfigNodes;
            _restore = delegate
            {
                GenericUtilities.ConfigEntities = entities;
                GenericUtilities.ConfigNodes = nodes;
            };
            string[] omz = { "scenarios", "lights", "automation", "tempControl", "alarms", "cameras" };
            // For example, "lights" becomes "lightsOmz" and "homePage" is added at the end;
            // entities not in the array stay as they are.
            GenericUtilities.ConfigEntities = entities.Select(e => omz.Contains(e) ? e + "Omz" : e).Concat(new[] { "homePage" }).ToList();
            // The node list drops three nodes and adds the home page.
            GenericUtilities.ConfigNodes = nodes.Except(new[] { "controlUnits", "notControlledZones", "externalProbes" }).Concat(new[] { "homePage" }).ToList();
            // The project is made only after the lists are swapped, so it is built from the OMZ
            // lists.
            A.NewProject(name);
        }

        /// <summary>
        /// Set only by Omz; tests that never call it leave it null, and Dispose then does nothing.
        /// </summary>
        private Action _restore;

        public void Dispose()
        {
            // xUnit makes a new instance for each test and disposes it afterwards, so the lists
            // are put back after every test that changed them.
            if (_restore != null) _restore();
        }

        /// <summary>The on-screen item manager's button.</summary>
        private static Button Button(int index)
        {
            // Single throws unless exactly one item manager is on the main form; the index counts
            // the buttons in its first child control, in the order of the constants above.
            BTItemManager manager = ProgramA.All(AppHelper.AppMainForm).OfType<BTItemManager>().Single();
            return (Button)manager.Controls[0].Controls[index];
        }

        private static void Click(int index)
        {
            // The click goes through A.Run like every other UI action in these tests.
            A.Run(() => Button(index).PerformClick());
        }

        /// <summary>Clicks the button of a grid's cell, the row becoming the current one.</summary>
        private static void ClickCell(GridEX grid, int row, string column)
        {
            // The GridEX holds one DataGridView; making the cell current first sets the row the
            // click applies to.
            DataGridView view = grid.Controls.OfType<DataGridView>().Single();
            view.CurrentCell = view.Rows[row].Cells[column];
            // OnColumnButtonClick is not public, so it is called through reflection with the
            // column's event arguments, as a click on the cell's button would raise it.
            typeof(GridEX).GetMethod("OnColumnButtonClick", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(grid, new object[] { new ColumnActionEventArgs(grid.RootTable.Columns[column]) });
        }

        /// <summary>Answers the actuator address plugin's dialog with the room (A) and point (PL).</summary>
        private static Action<Form> Where(int room, int point)
        {
            return dialog =>
            {
                // The dialog's numeric fields come in control order: the first takes the room and
                // the second the point.
                List<TextBox> fields = ProgramA.All(dialog).OfType<CalraVia.GUI.CommonComponents.NumericTextBox>().Cast<TextBox>().ToList();
                fields[0].Text = room.ToString();
                fields[1].Text = point.ToString();
                // The OK button is found by its text.
                ProgramA.All(dialog).OfType<Button>().First(b => b.Text == "OK").PerformClick();
            };
        }

        /// <summary>Selects a property grid's property and presses its button.</summary>
        private static void Press(PropertyGrid grid, int id)
        {
            grid.SelectProperty(grid.FindProperty(id));
            // The selected property's in-place control must hold exactly one button; Single throws
            // otherwise.
            grid.InPlaceControl.Controls.OfType<Button>().Single().PerformClick();
        }

        /// <summary>Selects a property grid's property and enters the value (typed, or chosen from its list).</summary>
        private static void Enter(PropertyGrid grid, int id, string value)
        {
            grid.SelectProperty(grid.FindProperty(id));
            // The value is entered according to the kind of in-place control shown.
            PropInPlaceList list = grid.InPlaceControl as PropInPlaceList;
            TrackBar track = grid.InPlaceControl as TrackBar;
            if (track != null)
            {
                // A trackbar takes the value parsed as an integer, so value must be a number
                // there.
                track.Value = int.Parse(value);
            }
            else if (list != null)
            {
                // IndexOf gives -1 when no item has that text.
                list.SelectedIndex = list.Items.IndexOf(value);
                // Setting SelectedIndex alone does not count as a user's choice, so the commit
                // handler is called through reflection.
                typeof(ComboBox).GetMethod("OnSelectionChangeCommitted", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(list, new object[] { EventArgs.Empty });
            }
            else
            {
                // A text editor takes the text, and then an Enter key-down commits it.
                grid.InPlaceControl.Text = value;
                typeof(Control).GetMethod("OnKeyDown", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(grid.InPlaceControl, new object[] { new KeyEventArgs(Keys.Enter) });
            }
        }

        /// <summary>Answers AlarmsForm: the number chosen, then OK.</summary>
        private static Action<Form> Number(string number)
        {
            return dialog =>
            {
                // The number is set as the combo box's SelectedValue, so it must match one of the
                // numbers it offers.
                ProgramA.All(dialog).OfType<Janus.Windows.EditControls.UIComboBox>().First(c => c.Name == "uiComboBoxNumber").SelectedValue = number;
                ProgramA.All(dialog).OfType<Janus.Windows.EditControls.UIButton>().First(b => b.Name == "uiButtonOK").PerformClick();
            };
        }

        /// <summary>Makes a grid's row the current (selected) one, as a click on it does.</summary>
        private static void Pick(GridEX grid, int row)
        {
            DataGridView view = grid.Controls.OfType<DataGridView>().Single();
            // Only the current cell changes; no cell value is touched, so Remove and the move
            // buttons act on this row.
            view.CurrentCell = view.Rows[row].Cells["Description"];
        }

        /// <summary>Types a value into a grid's cell, the row becoming the current one.</summary>
        private static void Edit(GridEX grid, int row, string column, object value)
        {
            DataGridView view = grid.Controls.OfType<DataGridView>().Single();
            view.CurrentCell = view.Rows[row].Cells[column];
            // The cell is made current before its value is set, so the value lands on the row that
            // becomes current.
            view.Rows[row].Cells[column].Value = value;
        }
    }
}
