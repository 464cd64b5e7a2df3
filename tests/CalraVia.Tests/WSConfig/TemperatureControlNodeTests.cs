/*
 * Drives the temperature-control part of the shared ProgramA configurator through its UI, as a
 * user would. Every test begins with NewProject, because all tests share one running program.
 * Steps run on the program's UI thread inside P.Run. A step that opens modal dialogs gets its own
 * P.Run, together with the answers for those dialogs, and the list that Run returns is compared
 * with the expected message texts. The helpers find the data area's single grid and the item
 * manager's buttons by caption, and they change cells, rows and column buttons the way the grid's
 * own events would. Tests that switch GenericUtilities.ConfigEntities to Omz variants restore the
 * list in a finally block.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using calravia.WSConfig.Configurator;
using calravia.WSConfig.Configurator.Nodes;
using calravia.WSConfig.Configurator.Resources.Languages;
using calravia.WSConfig.Configurator.Utilities;
using CalraVia.Configurators.Common.Entities.WebPages;
using CalraVia.GUI.CommonComponents.Grids.Misc;
using Janus.Windows.GridEX;
using Xunit;
using AppAttributes = calravia.WSConfig.Configurator.AppAttributes;

namespace CalraVia.Tests.WSConfig
{
    /// <summary>
    /// The temperature-control nodes as a user reaches them: the node selected in the tree, its
    /// grid's cells and buttons, the item manager's buttons, the dialogs answered.
    /// </summary>
    [Collection("ProgramA")]
    public class TemperatureControlNodeTests
    {
        private static readonly ProgramA P = ProgramA.Instance;

        [Fact]
        public void ControlUnitsAreNeverMixedAndBuildTheirSubTreesWhichKeepTheirNumbersOnSaveAndReopen()
        {
            P.NewProject("units");
            // A unique file in the temp folder; a pattern such as "*.ext" becomes ".ext" when its
            // leading '*' is trimmed.
            string file = Path.Combine(Path.GetTempPath(), "units-" + Guid.NewGuid().ToString("N") + AppAttributes.ProjectFileExtension.TrimStart('*'));
            try
            {
                P.Run(delegate
                {
                    P.Select("controlUnits");
                    Assert.IsType<WebPagesTempControlUnitsGridEx>(Grid());
                    // "++" adds a 4-zone unit; the ids count up from 0.
                    Click("++");
                    Click("++");
                    List<ControlUnit> units = Project().ControlUnits;
                    Assert.Equal(new[] { 0, 1 }, units.Select(u => u.Id));
                    Assert.All(units, u => Assert.IsType<ControlUnit4Zones>(u));
                    // A 4-zone unit has zones and programs, no scenarios; the 99-zone unit button
                    // is off while 4-zone units are there.
                    Assert.Equal(new[] { "controlUnits.tempControlUnit0.zones", "controlUnits.tempControlUnit0.programs" }, Children("controlUnits.tempControlUnit0"));
                    // Labels count from one, so the unit with id 1 is shown as number 2.
                    Assert.Equal(Lang.genericText_controlUnit4ZonesFormat(2), Tree("controlUnits.tempControlUnit1").Text);
                    Assert.False(Button("+").Enabled);
                    Click("++");
                    Click("++");
                    // Two more units reach the cap, which this test expects to be four.
                    Assert.Equal(AppAttributes.MaxControlUnit4Zones, units.Count);
                    Assert.False(Button("++").Enabled);
                    // Row 3 is the last unit; removing it also removes its tree node and turns
                    // "++" back on.
                    SelectRow(Grid(), 3);
                    Click("-");
                    Assert.Equal(3, units.Count);
                    Assert.Null(Tree("controlUnits.tempControlUnit3"));
                    Assert.Equal(3, Tree("controlUnits").Nodes.Count);
                    Assert.True(Button("++").Enabled);
                    // Two more removals leave the unit with id 0, as the reopened project shows.
                    Click("-");
                    Click("-");
                });
                // Saved and opened again, the units keep their numbers (ids and labels).
                P.Click("_saveAs", UiProgram.File(file));
                P.Click("_open", UiProgram.File(file), UiProgram.Leave);
                P.Run(delegate
                {
                    Assert.Equal(new[] { 0 }, Project().ControlUnits.Select(u => u.Id));
                    Assert.Equal(Lang.genericText_controlUnit4ZonesFormat(1), Tree("controlUnits.tempControlUnit0").Text);
                    P.Select("controlUnits");
                });
                // "--" removes every unit only after the confirmation is answered Yes; that
                // confirmation is the only message shown.
                List<string> confirm = P.Run(() => Click("--"), UiProgram.Press(DialogResult.Yes));
                Assert.Equal(new[] { Lang.mainForm_message_confirmCancel }, confirm);
                P.Run(delegate
                {
                    Assert.Empty(Project().ControlUnits);
                    Assert.Null(Tree("controlUnits.tempControlUnit0"));
                    // With no 4-zone unit left, the 99-zone add button is on again.
                    Click("+");
                    // One 99-zone unit, with scenarios; then neither add button.
                    Assert.IsType<ControlUnit99Zones>(Project().ControlUnits.Single());
                    Assert.Equal(new[] { "controlUnits.tempControlUnit0.zones", "controlUnits.tempControlUnit0.programs", "controlUnits.tempControlUnit0.tempControlScenarios" },
                        Children("controlUnits.tempControlUnit0"));
                    Assert.False(Button("+").Enabled);
                    Assert.False(Button("++").Enabled);
                });
            }
            finally
            {
                File.Delete(file);
            }
        }

        [Fact]
        public void ZonesOfAUnitAreEditedCappedAndTheirAddressRefusedWhenUsed()
        {
            P.NewProject("zones");
            P.Run(delegate
            {
                P.Select("controlUnits");
                // Two 4-zone units, so the second one's zones can meet the first one's addresses.
                Click("++");
                Click("++");
                P.Select("controlUnits.tempControlUnit0.zones");
                Assert.IsType<WebPagesTempControlUnitZonesGridEx>(Grid());
                // Each "+" adds one zone; after four, the button turns off.
                for (int i = 0; i < 4; i++) Click("+");
                // The first zone takes the first free address, the others follow it; 4 at most.
                Assert.Equal(new[] { "01", "02", "03", "04" }, Zones(0).Select(z => z.Address));
                Assert.False(Button("+").Enabled);
                SetCell(Grid(), 0, "Description", "Kitchen");
                // List cells are set by their display text; this entry maps to TypeOfZones.Both,
                // and "yes" for Fancoil is stored as "1".
                SetCell(Grid(), 0, "Type", Lang.gridEx_zones_type_list_index3);
                SetCell(Grid(), 0, "Fancoil", Lang.genericText_yes);
                Assert.Equal("Kitchen", Zones(0)[0].Description);
                Assert.Equal(ControlUnitZone.TypeOfZones.Both, Zones(0)[0].Type);
                Assert.Equal("1", Zones(0)[0].Fancoil);
            });
            // A description of only a space is refused with a message answered OK, and the cell
            // keeps its default, as the check below shows.
            List<string> refused = P.Run(() => SetCell(Grid(), 1, "Description", " "), UiProgram.Press(DialogResult.OK));
            Assert.Equal(new[] { Lang.genericText_message_descriptionNotValid }, refused);
            // A 4-zone unit's address is changed only while it has one zone.
            refused = P.Run(() => ColumnButton(Grid(), 0, "Params"), UiProgram.Press(DialogResult.OK));
            Assert.Equal(new[] { Lang.mainForm_message_cantChangeZone }, refused);
            P.Run(delegate
            {
                // Zone 1's default description is the one-based format for 2, which the refused
                // edit left in place.
                Assert.Equal(Lang.description_controlUnitZonesFormat(2), Zones(0)[1].Description);
                P.Select("controlUnits.tempControlUnit1.zones");
                Click("+");
                // Unit 1's first zone takes 05, the first address after unit 0's 01 to 04.
                Assert.Equal("05", Zones(1)[0].Address);
            });
            // Addresses 3..6 meet the other unit's 3 and 4; 9..12 are free.
            refused = P.Run(() => ColumnButton(Grid(), 0, "Params"), ProgramA.Choose(3), UiProgram.Press(DialogResult.OK));
            Assert.Equal(Lang.mainForm_message_addressAlreadyUsed, refused.Last());
            // Address 9 is accepted, so only the picker needs an answer.
            P.Run(() => ColumnButton(Grid(), 0, "Params"), ProgramA.Choose(9));
            P.Run(() => P.Select("controlUnits.tempControlUnit0.zones"));
            // "--" asks for confirmation before removing all of unit 0's zones.
            P.Run(() => Click("--"), UiProgram.Press(DialogResult.Yes));
            P.Run(delegate
            {
                Assert.Equal("09", Zones(1)[0].Address);
                Assert.Empty(Zones(0));
                // An empty grid allows no delete and turns its "-" button off.
                Assert.Equal(InheritableBoolean.False, Grid().AllowDelete);
                Assert.False(Button("-").Enabled);
            });
        }

        [Fact]
        public void ProgramsAreThreeEachSeasonWithUniqueNumbers()
        {
            P.NewProject("programs");
            P.Run(delegate
            {
                P.Select("controlUnits");
                // One 4-zone unit, whose programs node this test edits.
                Click("++");
                P.Select("controlUnits.tempControlUnit0.programs");
                Assert.IsType<WebPagesTempControlUnitProgramsGridEx>(Grid());
                // "+" adds programs numbered 1 to 3, then turns off; "++" programs start again at
                // 1, because numbers are counted per season.
                for (int i = 0; i < 3; i++) Click("+");
                Click("++");
                Click("++");
                ControlUnit unit = Project().ControlUnits[0];
                Assert.Equal(new[] { 1, 2, 3, 1, 2 }, unit.Programs.Select(p => p.Number));
                Assert.False(Button("+").Enabled);
                // A third "++" program takes 3, and after it "++" turns off too.
                Click("++");
                Assert.False(Button("++").Enabled);
                // Row 5 is the "++" program numbered 3; removing it frees that number.
                SelectRow(Grid(), 5);
                Click("-");
                SetCell(Grid(), 4, "Description", "Summer night");
                Assert.Equal("Summer night", unit.Programs[4].Description);
            });
            // Summer 2 can not take summer 1's number; the third number is free again.
            List<string> refused = P.Run(() => SetCell(Grid(), 4, "Number", "1"), UiProgram.Press(DialogResult.OK));
            Assert.Equal(new[] { Lang.mainForm_message_addressAlreadyUsed }, refused);
            // An empty description is refused just as a blank one is.
            refused = P.Run(() => SetCell(Grid(), 4, "Description", ""), UiProgram.Press(DialogResult.OK));
            Assert.Equal(new[] { Lang.genericText_message_descriptionNotValid }, refused);
            // Number 3, freed by the removal above, is accepted without a message.
            P.Run(() => SetCell(Grid(), 4, "Number", "3"));
            P.Run(() => Assert.Equal(3, Project().ControlUnits[0].Programs[4].Number));
            // "--" clears the programs of both seasons once confirmed.
            P.Run(() => Click("--"), UiProgram.Press(DialogResult.Yes));
            P.Run(delegate
            {
                Assert.Empty(Project().ControlUnits[0].Programs);
                Assert.Equal(InheritableBoolean.False, Grid().AllowDelete);
            });
        }

        [Fact]
        public void ScenarioProgramsOfThe99ZoneUnitAreSixteenEachSeasonWithUniqueNumbers()
        {
            P.NewProject("scenarios");
            P.Run(delegate
            {
                P.Select("controlUnits");
                // "+" on controlUnits adds the 99-zone unit, the only kind with a scenarios node.
                Click("+");
                P.Select("controlUnits.tempControlUnit0.tempControlScenarios");
                // Sixteen scenario programs fill the first season, and then "+" turns off.
                for (int i = 0; i < 16; i++) Click("+");
                Assert.False(Button("+").Enabled);
                Click("++");
                Click("++");
                // The two "++" programs follow in rows 16 and 17 and are numbered 1 and 2 again.
                Assert.Equal(18, Project().ControlUnits[0].ScenarioPrograms.Count);
                Assert.Equal(new[] { 1, 2 }, Project().ControlUnits[0].ScenarioPrograms.Skip(16).Select(p => p.Number));
            });
            // Row 17 cannot take 1, which row 16 of its season holds.
            List<string> refused = P.Run(() => SetCell(Grid(), 17, "Number", "1"), UiProgram.Press(DialogResult.OK));
            Assert.Equal(new[] { Lang.mainForm_message_addressAlreadyUsed }, refused);
            // 16 is accepted for row 17 because numbers only clash within a season, and this
            // season holds just 1 and 2.
            P.Run(() => SetCell(Grid(), 17, "Number", "16"));
            P.Run(() => Assert.Equal(16, Project().ControlUnits[0].ScenarioPrograms[17].Number));
            P.Run(() => Click("--"), UiProgram.Press(DialogResult.Yes));
            P.Run(delegate
            {
                Assert.Empty(Project().ControlUnits[0].ScenarioPrograms);
                Assert.Equal(InheritableBoolean.False, Grid().AllowDelete);
            });
        }

        [Fact]
        public void NotControlledZonesTakeEveryAddressUpTo99()
        {
            P.NewProject("notControlled");
            P.Run(delegate
            {
                P.Select("notControlledZones");
                Assert.IsType<WebPagesTempZonesGridEx>(Grid());
                // 99 clicks use every address from "01" to "99"; the last zone gets "99" and "+"
                // turns off.
                for (int i = 0; i < 99; i++) Click("+");
                Assert.Equal(99, Project().NotControlledZones.Count);
                Assert.Equal("99", Project().NotControlledZones[98].Address);
                Assert.False(Button("+").Enabled);
                SetCell(Grid(), 0, "Description", "Garage");
                Assert.Equal("Garage", Project().NotControlledZones[0].Description);
            });
            // Address 50 is already taken by another zone, so the picker's choice is refused.
            List<string> refused = P.Run(() => ColumnButton(Grid(), 0, "Params"), ProgramA.Choose(50), UiProgram.Press(DialogResult.OK));
            Assert.Equal(Lang.mainForm_message_addressAlreadyUsed, refused.Last());
            // Every address used: a zone of the 99-zone unit finds none.
            P.Run(delegate
            {
                P.Select("controlUnits");
                Click("+");
                P.Select("controlUnits.tempControlUnit0.zones");
            });
            // Once every address is used, adding a 99-zone unit's zone shows a message and adds
            // nothing.
            refused = P.Run(() => Click("+"), UiProgram.Press(DialogResult.OK));
            Assert.Equal(new[] { Lang.mainForm_message_everyAddressUsed }, refused);
            P.Run(delegate
            {
                Assert.Empty(Zones(0));
                P.Select("notControlledZones");
                // Removing the zone in row 0 frees address "01", which the next new zone then
                // takes.
                SelectRow(Grid(), 0);
                Click("-");
                P.Select("controlUnits.tempControlUnit0.zones");
                Click("+");
                Assert.Equal("01", Zones(0)[0].Address);
            });
        }

        [Fact]
        public void ExternalProbesAreNineWithUniqueAddresses()
        {
            P.NewProject("probes");
            P.Run(delegate
            {
                P.Select("externalProbes");
                Assert.IsType<WebPagesTempExternalProbesGridEx>(Grid());
                // Probes get one-digit addresses from "1" to "9", with no leading zero; the ninth
                // turns "+" off.
                for (int i = 0; i < 9; i++) Click("+");
                Assert.Equal(new[] { "1", "2", "3", "4", "5", "6", "7", "8", "9" }, Project().ExternalProbesZones.Select(z => z.Address));
                Assert.False(Button("+").Enabled);
                // Row 8 holds address 9; removing it frees 9 for the Params change below.
                SelectRow(Grid(), 8);
                Click("-");
                SetCell(Grid(), 0, "Description", "Outside");
                Assert.Equal("Outside", Project().ExternalProbesZones[0].Description);
            });
            // 5 belongs to another probe and is refused; 9 is accepted.
            List<string> refused = P.Run(() => ColumnButton(Grid(), 0, "Params"), ProgramA.Choose(5), UiProgram.Press(DialogResult.OK));
            Assert.Equal(Lang.mainForm_message_addressAlreadyUsed, refused.Last());
            P.Run(() => ColumnButton(Grid(), 0, "Params"), ProgramA.Choose(9));
            P.Run(() => Assert.Equal("9", Project().ExternalProbesZones[0].Address));
        }

        [Fact]
        public void OmzTemperatureControlPagesAreEditedAndKeepTheDiagnosticsOnSaveAndReopen()
        {
            List<string> entities = GenericUtilities.ConfigEntities;
            // The entity list is switched before NewProject, so the new project is built with the
            // Omz temperature, lights and automation nodes.
            GenericUtilities.ConfigEntities = entities.Select(e => e == "tempControl" || e == "lights" || e == "automation" ? e + "Omz" : e).ToList();
            string file = Path.Combine(Path.GetTempPath(), "omz-" + Guid.NewGuid().ToString("N") + AppAttributes.ProjectFileExtension.TrimStart('*'));
            try
            {
                P.NewProject("omz");
                P.Run(delegate
                {
                    P.Select("tempControlMain");
                    Assert.IsType<WebPagesTempControlOmzGridEx>(Grid());
                    // "+P" adds a page and "+" adds items to it; each new item is a presence item.
                    Click("+P");
                    Click("+");
                    Click("+");
                    List<TempControl> items = OmzProject().Pages[0].Items;
                    // The first three items are numbered 0, 1 and 2.
                    Assert.Equal(new[] { "0", "1", "2" }, items.Select(t => t.GetOmzNumber()));
                    Assert.All(items, t => Assert.Equal(OmzAddressTypes.Presence, t.OmzType));
                    // Item 1 becomes an action item with a lock object type, both set by their
                    // list texts.
                    SetCell(Grid(), 1, "OmzType", Lang.gridEx_tempControl_type_list_index2);
                    SetCell(Grid(), 1, "ObjectType", Lang.gridEx_tempControl_objType_list_index2);
                    Assert.Equal(OmzAddressTypes.Action, items[1].OmzType);
                    Assert.Equal(OmzTempControlTypes.Lock, items[1].ObjectType);
                    // Presence items now hold 0 and 2, so the new presence item takes 1.
                    Click("+");
                    Assert.Equal("1", items[3].GetOmzNumber());
                });
                // The number 1 is taken as an action by item 2.
                List<string> refused = P.Run(() => SetCell(Grid(), 3, "OmzType", Lang.gridEx_tempControl_type_list_index2), UiProgram.Press(DialogResult.OK));
                Assert.Equal(new[] { Lang.mainForm_message_addressAlreadyUsed }, refused);
                // "P..." opens the page-name dialog, which is answered with the new name.
                P.Run(() => Click("P..."), Rename("Ground floor"));
                P.Run(delegate
                {
                    Assert.Equal("Ground floor", OmzProject().Pages[0].Description);
                    TempControl first = OmzProject().Pages[0].Items[0];
                    // "v" moves the selected row down one place, so the first item ends up at
                    // index 1.
                    SelectRow(Grid(), 0);
                    Click("v");
                    Assert.Same(first, OmzProject().Pages[0].Items[1]);
                    // Four items plus six make ten, the page's cap, and "+" turns off.
                    for (int i = 0; i < 6; i++) Click("+");
                    Assert.False(Button("+").Enabled);
                    // A page added and then removed leaves the single original page.
                    Click("+P");
                    Click("-P");
                    Assert.Single(OmzProject().Pages);
                    P.Select("emailNotification");
                    // The diagnostics setting sits on the e-mail notification node, but it is
                    // stored on the temperature node.
                    SetDiagnostics(1);
                    Assert.Equal("1", Project().TemperatureControlDiagnostics);
                });
                P.Click("_saveAs", UiProgram.File(file));
                P.Click("_open", UiProgram.File(file), UiProgram.Leave);
                P.Run(delegate
                {
                    // The diagnostics value and the page's ten items both survive the save and the
                    // reopen.
                    Assert.Equal("1", Project().TemperatureControlDiagnostics);
                    Assert.Equal(10, OmzProject().Pages.Single().Items.Count);
                    P.Select("tempControlMain");
                    // Removing the last page leaves no page selected.
                    Click("-P");
                    Assert.Empty(OmzProject().Pages);
                    Assert.False(Button("+").Enabled);
                });
            }
            finally
            {
                // Restores the entity list even when an assertion fails, so later tests get the
                // shipped nodes.
                GenericUtilities.ConfigEntities = entities;
                File.Delete(file);
            }
        }

        [Fact]
        public void TheTemperatureNodeFollowsItsOwnEntityFlagNotTheAutomationOne()
        {
            List<string> entities = GenericUtilities.ConfigEntities;
            // Only automation is switched to Omz here; the temperature entity keeps its shipped
            // name.
            GenericUtilities.ConfigEntities = entities.Select(e => e == "automation" ? "automationOmz" : e).ToList();
            try
            {
                P.NewProject("automationOmz");
                P.Select("tempControlMain");
                P.Run(delegate
                {
                    // The temperature main node shows a property grid, not the Omz items grid.
                    Assert.IsType<GenericPropertyGrid>(ProgramA.All(AppHelper.AppMainForm.dataArea).OfType<GenericPropertyGrid>().Single());
                    P.Select("externalProbes");
                    Click("+");
                    // After a probe is added, the temperature node is shown in bold.
                    Assert.True(Tree("tempControlMain").NodeFont.Bold);
                });
            }
            finally
            {
                GenericUtilities.ConfigEntities = entities;
            }
        }

        private static calravia.WSConfig.Configurator.Project.WSConfigProject.TempControlNode Project()
        {
            // Read again on every call, so after an open it refers to the reopened project.
            return AppHelper.GetProject().TempControl;
        }

        private static calravia.WSConfig.Configurator.Project.WSConfigProject.TempControlOmzNode OmzProject()
        {
            // The cast holds only while the Omz temperature entity is in use.
            return (calravia.WSConfig.Configurator.Project.WSConfigProject.TempControlOmzNode)Project();
        }

        private static List<ControlUnitZone> Zones(int unit)
        {
            // Looks the unit up by its id, which is not its row position.
            return Project().GetControlUnitById(unit).Zones;
        }

        private static GridEX Grid()
        {
            // Single throws unless the data area holds exactly one grid.
            return ProgramA.All(AppHelper.AppMainForm.dataArea).OfType<GridEX>().Single();
        }

        private static Button Button(string text)
        {
            // The buttons sit in the item manager's first child control and are matched by their
            // caption, such as "+", "++", "-" or "--".
            return ProgramA.All(AppHelper.AppMainForm.dataArea).OfType<BTItemManager>().Single().Controls[0].Controls.OfType<Button>().Single(b => b.Text == text);
        }

        /// <summary>A click on the item manager's button, which must be on.</summary>
        private static void Click(string text)
        {
            Button button = Button(text);
            Assert.True(button.Enabled, text + " is off");
            button.PerformClick();
        }

        /// <summary>The tree's node of the program's node of the name, or null when there is none.</summary>
        private static TreeNode Tree(string name)
        {
            BTTreeNode node = AppHelper.TreeManager.GetNodeFromName(name);
            // Returns null when the program has no node of that name, so removed nodes can be
            // checked with Assert.Null.
            return node == null ? null : node.GetNodeAttributes().TreeNodeImpl;
        }

        private static string[] Children(string name)
        {
            // The names of the direct child nodes, in tree order.
            return Tree(name).Nodes.Cast<TreeNode>().Select(n => n.Name).ToArray();
        }

        private static DataGridView Cells(GridEX grid)
        {
            return grid.Controls.OfType<DataGridView>().Single();
        }

        private static void SelectRow(GridEX grid, int row)
        {
            DataGridView cells = Cells(grid);
            // DataGridView refuses a hidden cell as its current cell, so the row's first visible
            // cell is used.
            cells.CurrentCell = cells.Rows[row].Cells.Cast<DataGridViewCell>().First(c => c.Visible);
        }

        /// <summary>A cell of the row typed in (or chosen from its list, by text).</summary>
        private static void SetCell(GridEX grid, int row, string column, object value)
        {
            // The row is made current first, so the grid's handlers see the edit on the selected
            // row.
            SelectRow(grid, row);
            Cells(grid).Rows[row].Cells[column].Value = value;
        }

        /// <summary>A click on the cell's button.</summary>
        private static void ColumnButton(GridEX grid, int row, string column)
        {
            SelectRow(grid, row);
            // Calls the grid's own column-button handler with that column's event arguments, as a
            // click on the cell's button would.
            typeof(GridEX).GetMethod("OnColumnButtonClick", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(grid, new object[] { new ColumnActionEventArgs(grid.RootTable.Columns[column]) });
        }

        /// <summary>Answers the page-name dialog with the name and OK.</summary>
        private static Action<Form> Rename(string name)
        {
            return form =>
            {
                ProgramA.All(form).OfType<TextBox>().Single().Text = name;
                ProgramA.All(form).OfType<Button>().Single(b => b.Text == Lang.genericText_ok).PerformClick();
            };
        }

        /// <summary>The e-mail notification grid's temperature diagnostics row set to off (0) or on (1).</summary>
        private static void SetDiagnostics(int index)
        {
            VisualHint.SmartPropertyGrid.PropertyGrid grid = ProgramA.All(AppHelper.AppMainForm.dataArea).OfType<VisualHint.SmartPropertyGrid.PropertyGrid>().Single();
            grid.SelectProperty(grid.FindProperty(13));
            ComboBox list = (ComboBox)grid.InPlaceControl;
            list.SelectedIndex = index;
            // Setting SelectedIndex in code does not raise SelectionChangeCommitted, so its
            // handler is called directly to commit the choice.
            typeof(ComboBox).GetMethod("OnSelectionChangeCommitted", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(list, new object[] { EventArgs.Empty });
        }
    }
}
