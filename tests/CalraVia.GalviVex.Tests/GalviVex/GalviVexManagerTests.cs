/*
 * Tests GalviVexManager against the parameters configuration in Config and the project in
 * ProjectXml, both written or loaded per test. Host runs the manager through the SDC's order of
 * calls: build it from the configuration, hook RidRequired and ErrorCollected, Init, hand over the
 * project with OpenProjectAction, Draw, then show its control in a form. Every ProjectModified is
 * handed back with Refresh. The tests work the static property grid and the dynamic grid as a user
 * would: through in-place editors, key messages, protected handlers raised by reflection, button
 * clicks and tab drags. They check both what the grids show and the XmlDocument Project, which the
 * manager edits in place. Host.Errors gathers the errors the manager reports, and most tests
 * expect it to stay empty.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Xml;
using CalraVia.Core.Exceptions;
using CalraVia.Core.Logging;
using CalraVia.Core.Validation.ProjectsValidity;
using CalraVia.GalviVex;
using CalraVia.GalviVex.Gui.DynamicGrid;
using CalraVia.GalviVex.Gui.DynamicGrid.GridEx;
using CalraVia.GalviVex.Gui.StaticGrid.PropGrid;
using CalraVia.GUI.CommonComponents.Grids.Misc;
using CalraVia.SdcComponent;
using CalraVia.SdcComponent.Interfaces;
using DevComponents.DotNetBar;
using Xunit;

namespace CalraVia.Tests.GalviVex
{
    /// <summary>
    /// GalviVexManager as the SDC joins it: built from its configuration, Init, the project handed
    /// over, drawn in a window; the project it modifies is handed back to it (Refresh).
    /// </summary>
    public class GalviVexManagerTests
    {
        /// <summary>
        /// A format string: {0} adds a parameter to node 1, {1} inserts templates after the nodes,
        /// and {2} sets maxCycle. Doubled braces stand for the literal braces of a regular
        /// expression or an expression. Node 1 is a property grid over prj/general and node 2 a
        /// paged grid over prj/zones. The rules hide p3 when p2 is 0, show it when p2 is 1, and set
        /// COL1 when COL2 is greater than 0.
        /// </summary>
        private const string Config = @"<parametersManager showHelp='true' canReorderTabs='true'><nodes>
  <node id='1'><categories><category id='c1' tag='General'/></categories>
    <parameters dataSource='prj/general'>
      <parameter id='p1' idCat='c1' tag='Name' leaf='name' regExp='^[A-Z]' regExpMsg='Capital first'/>
      <parameter id='p2' idCat='c1' type='List' tag='Mode' leaf='mode'><default>0</default><list><list-item text='Off' value='0'/><list-item text='On' value='1'/></list></parameter>
      <parameter id='p3' idCat='c1' tag='Note' leaf='note'/>
      <parameter id='p4' idCat='c1' type='EditorScenari' leaf='scenarios' projectName='scen.txt'/>{0}
    </parameters></node>
  <node id='2'><style><view mode='grd'/><editing isItemManagerVisible='true' allowAddOrRemoveItem='true'><tabPages allowRename='true'/></editing></style>
    <parameters dataSource='prj/zones'><entity id='zone' tag='Zones'>
      <col key='COL1' colName='Name' leaf='name' widthType='auto' regExp='^.{{0,8}}$' regExpMsg='at most 8 characters'><default>Zone</default></col>
      <col key='COL2' colName='Kind' type='Int' leaf='kind' widthType='auto'><default>0</default></col>
      <col key='COL3' colName='Extra' leaf='x/y/x/z' widthType='auto'><default>d</default></col>
    </entity></parameters></node>
</nodes>{1}<event-declarations maxCycle='{2}'>
  <event id='hide-property' priority='1' target='p3' origin='p2' conditionOp='=' conditionValue='0'/>
  <event id='show-property' priority='1' target='p3' origin='p2' conditionOp='=' conditionValue='1'/>
  <event id='set-property-value' priority='2' target='COL1' entityId='zone' targetValue='Zone {{[COL2]*10+1}}'>
    <origins><origin><type>parameter</type><leaf dynamic='true'>COL2</leaf><conditionOp>gt</conditionOp><conditionValue>0</conditionValue></origin></origins>
  </event>
</event-declarations></parametersManager>";

        /// <summary>
        /// {0} is the project name. Mode 0 makes the hide rule apply when the project opens. No
        /// item has the x/y/x/z leaf, so the Extra column shows its default, d.
        /// </summary>
        private const string ProjectXml = @"<prj><general><name>{0}</name><mode>0</mode><note>n</note><scenarios/></general><devices><item id='9'><type>lamp</type><power>40</power></item></devices><zones>
  <tabPage name='P1'><item id='1'><name>n1</name><kind>0</kind></item></tabPage>
  <tabPage name='P2'><item id='2'><name>n2</name><kind>0</kind></item><item id='3'><name>n3</name><kind>0</kind></item></tabPage>
</zones></prj>";

        /// <summary>
        /// Builds, shows and disposes one manager per test, and keeps the project, the folder and
        /// the reported errors together.
        /// </summary>
        private sealed class Host : IDisposable
        {
            /// <summary>
            /// A new folder for each host, so that tests never share configuration files.
            /// </summary>
            internal readonly string Folder = Path.Combine(Path.GetTempPath(), "gv-" + Guid.NewGuid());
            internal readonly XmlDocument Project = new XmlDocument();
            internal readonly List<Exception> Errors = new List<Exception>();
            internal readonly Form Form = new Form { Width = 700, Height = 500 };
            internal GalviVexManager Gv;
            /// <summary>
            /// Starts at 100, so the first row id handed out is 101, which
            /// RowsAndPagesAreAddedRemovedAndMovedInTheProject expects.
            /// </summary>
            private int _rid = 100;

            internal Host(string parameter = "", string name = "Home", string templates = "", int maxCycle = 10)
            {
                Directory.CreateDirectory(Folder);
                File.WriteAllText(Path.Combine(Folder, "params.xml"), string.Format(Config, parameter, templates, maxCycle));
                SDCComponentConfiguration configuration = new SDCComponentConfiguration(new Dictionary<string, string> { { "id", "7" }, { "xmlfilename", "params.xml" } });
                Gv = new GalviVexManager("App", configuration, "en", Folder, Folder, false, null, new Logger(null, 0), null);
                // Each request increments the counter first, giving 101, then 102, and so on.
                Gv.RidRequired += () => (++_rid).ToString();
                Gv.ErrorCollected += (sender, ex) => Errors.Add(ex);
                Gv.Init();
                // Hooked after Init, so only changes made once the project is open get fed back,
                // as a Refresh.
                Gv.ProjectModified += (sender, id, xml) => Gv.SetProjectXml(xml, SetProjectXmlAction.Refresh);
                Project.LoadXml(string.Format(ProjectXml, name));
                // The document is passed by reference; Xml reads this same object, so it sees the
                // manager's edits with no copy taken.
                Gv.SetProjectXml(Project, SetProjectXmlAction.OpenProjectAction);
                Gv.Draw();
                Form.Controls.Add(Gv.TheControl);
                Form.Show();
                // Lets the form create and lay out its controls before the tests look them up.
                Application.DoEvents();
            }

            internal PGParametersManager Pg
            {
                get { return Find<PGParametersManager>(Gv.TheControl).First(); }
            }

            internal PMGrid Grid
            {
                get { return Find<PMGrid>(Gv.TheControl).First(); }
            }

            internal string[] Properties()
            {
                // A property with no value, such as a category, shows only its name, so "General"
                // appears on its own.
                return Pg.PropList.Select(p => p.Property.DisplayName + (p.Property.Value == null ? "" : "=" + p.Property.Value.DisplayString)).ToArray();
            }

            internal string Rows()
            {
                // Only visible columns are read, and only the rows of the selected page; cells are
                // joined with commas and rows with "|".
                return string.Join("|", Grid.GetRows().Select(r => string.Join(",", Grid.RootTable.Columns.Where(c => c.Visible).Select(c => r.Cells[c].Text))));
            }

            internal string Xml(string xpath)
            {
                // Returns the inner texts of every matching node joined with "|", or an empty
                // string when nothing matches.
                return string.Join("|", Project.SelectNodes(xpath).Cast<XmlNode>().Select(n => n.InnerText));
            }

            internal void ShowNode(string nodeId)
            {
                // The same event the SDC sends when a node of its tree is clicked; it switches the
                // manager to that node's grid.
                Gv.ManageEvent("NodeClicked", new Dictionary<string, object> { { "selectedNode", nodeId } });
                Application.DoEvents();
            }

            /// <summary>Enters a text in a property, as typed and confirmed with Enter.</summary>
            internal void EnterProperty(string name, string text)
            {
                // Selecting the property opens its in-place editor, which Pg.InPlaceControl then
                // returns.
                Pg.SelectProperty(Pg.PropList.First(p => p.Property.DisplayName == name));
                Control editor = Pg.InPlaceControl;
                editor.Text = text;
                // OnKeyDown is protected, so it is called by reflection; Enter confirms the typed
                // text.
                Raise(editor, "OnKeyDown", new KeyEventArgs(Keys.Enter));
            }

            internal void ChooseProperty(string name, string text)
            {
                Pg.SelectProperty(Pg.PropList.First(p => p.Property.DisplayName == name));
                ComboBox list = (ComboBox)Pg.InPlaceControl;
                list.SelectedItem = text;
                // Setting SelectedItem from code does not raise SelectionChangeCommitted, so its
                // handler is called directly to act as the user's choice.
                Raise(list, "OnSelectionChangeCommitted", EventArgs.Empty);
            }

            /// <summary>Clicks a cell, types a text and presses Enter, the key going to the cell's editor as from the keyboard.</summary>
            internal void EditCell(int row, int column, string text)
            {
                // The PMGrid draws its rows through an inner DataGridView, which is what takes the
                // edit.
                DataGridView view = Find<DataGridView>(Grid).First();
                System.Drawing.Rectangle cell = view.GetCellDisplayRectangle(column, row, false);
                Cursor.Position = view.PointToScreen(new System.Drawing.Point(cell.X + cell.Width / 2, cell.Y + cell.Height / 2));
                view.CurrentCell = view.Rows[row].Cells[column];
                view.BeginEdit(true);
                Control editor = view.EditingControl;
                editor.Text = text;
                // 0x100 is the Windows key-down message. Passing it through PreProcessMessage lets
                // the grid handle Enter as it does with a real key press, ending the edit.
                Message key = Message.Create(editor.Handle, 0x100, (IntPtr)Keys.Enter, IntPtr.Zero);
                editor.PreProcessMessage(ref key);
                Application.DoEvents();
            }

            internal void SelectRow(int row)
            {
                // The grid's selection holds row indexes, so this leaves exactly this row
                // selected.
                Grid.SelectedItems.Clear();
                Grid.SelectedItems.Add(row);
                Application.DoEvents();
            }

            /// <summary>Clicks an item button; a dialog it opens is answered by answer.</summary>
            internal void Click(string button, Action<Form> answer = null)
            {
                // PerformClick does not return while a modal dialog is open, so the timer, ticking
                // on the dialog's message loop every 100 ms, is what finds the dialog and answers
                // it.
                Timer timer = new Timer { Interval = 100 };
                timer.Tick += delegate
                {
                    Form dialog = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f != Form && f.Modal);
                    // Without an answer the tick does nothing, and the timer is disposed once the
                    // click returns.
                    if (dialog != null && answer != null)
                    {
                        timer.Stop();
                        answer(dialog);
                    }
                };
                timer.Start();
                // The item manager's first child holds the command buttons, which are found by
                // their text.
                Find<BTItemManager>(Gv.TheControl).First().Controls[0].Controls.Cast<Button>().First(b => b.Text == button).PerformClick();
                timer.Dispose();
                Application.DoEvents();
            }

            internal TabStrip Tabs
            {
                get { return Find<BTPageManager>(Gv.TheControl).First().UiTab; }
            }

            public void Dispose()
            {
                Gv.Dispose();
                Form.Dispose();
                // Disposed in this order: the manager, then its form, then the folder holding its
                // configuration.
                Directory.Delete(Folder, true);
            }
        }

        /// <summary>The controls of the type below the parent, at any depth.</summary>
        internal static IEnumerable<T> Find<T>(Control parent) where T : Control
        {
            // Depth first, and each control comes before its own children.
            foreach (Control control in parent.Controls)
            {
                if (control is T) yield return (T)control;
                foreach (T found in Find<T>(control)) yield return found;
            }
        }

        private static void Raise(Control control, string method, EventArgs e)
        {
            // The method is looked up with exactly the argument's type, so an overload with other
            // parameters is not picked.
            control.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic, null, new[] { e.GetType() }, null).Invoke(control, new object[] { e });
            Application.DoEvents();
        }

        [Fact]
        public void TheParametersXmlIsParsedIntoTheStaticGridAndTheDynamicGrids()
        {
            using (Host host = new Host())
            {
                // Note is missing because mode is 0, so the hide rule applied when the project
                // opened.
                Assert.Equal(new[] { "General", "Name=Home", "Mode=Off", "Scenarios=Not set" }, host.Properties());

                // Node 2 shows the paged grid and hides the property grid.
                host.ShowNode("2");
                Assert.True(host.Grid.Visible);
                Assert.False(host.Pg.Visible);
                Assert.Equal(new[] { "Name", "Kind", "Extra" }, host.Grid.RootTable.Columns.Where(c => c.Visible).Select(c => c.Caption));
                Assert.Equal(new[] { "P1", "P2" }, host.Tabs.Tabs.Select(t => t.Text));
                // Only page P1 is shown, with its single item; Extra shows the default d.
                Assert.Equal("n1,0,d", host.Rows());
                // Index 1 selects page P2, which holds items 2 and 3.
                host.Tabs.SelectedTabIndex = 1;
                Application.DoEvents();
                Assert.Equal("n2,0,d|n3,0,d", host.Rows());
                Assert.Empty(host.Errors);
            }
        }

        [Fact]
        public void EditedValuesAreWrittenIntoTheProjectInPlace()
        {
            using (Host host = new Host())
            {
                // Confirming writes the value straight into the project's name element.
                host.EnterProperty("Name", "Office");
                Assert.Equal("Office", host.Xml("prj/general/name"));

                host.ShowNode("2");
                host.Tabs.SelectedTabIndex = 1;
                Application.DoEvents();
                // Row 0, column 2 is the Extra cell of item 2 on page P2.
                host.EditCell(0, 2, "e2");
                Assert.Equal("n2,0,e2|n3,0,d", host.Rows());
                Assert.Equal("2|3", host.Xml("prj/zones/tabPage[2]/item/@id"));
                // The missing leaf path x/y/x/z is created under item 2 to hold the value.
                Assert.Equal("e2", host.Xml("prj/zones/tabPage[2]/item[@id=2]/x/y/x/z"));
                Assert.Empty(host.Errors);
            }
        }

        [Fact]
        public void RulesAndExpressionsShowHideAndRefreshItems()
        {
            using (Host host = new Host())
            {
                // Mode On writes 1, and the show rule makes Note appear again.
                host.ChooseProperty("Mode", "On");
                Assert.Equal("1", host.Xml("prj/general/mode"));
                Assert.Contains("Note=n", host.Properties());
                host.ChooseProperty("Mode", "Off");
                Assert.DoesNotContain("Note=n", host.Properties());

                host.ShowNode("2");
                // Kind 2 is greater than 0, so the expression gives 2*10+1 = 21 and sets the name
                // to "Zone 21".
                host.EditCell(0, 1, "2");
                Assert.Equal("Zone 21,2,d", host.Rows());
                Assert.Equal("Zone 21", host.Xml("prj/zones/tabPage[1]/item[@id=1]/name"));
                Assert.Empty(host.Errors);
            }

            // With no limit of passes, the init rules end once a pass leaves the project as it
            // was, though the hiding rule still holds.
            string[] unlimited = null;
            // maxCycle 0 sets no limit on passes; the host is built on a background thread so that
            // a rule loop that never ends fails the Join after 60 seconds instead of blocking the
            // whole run.
            System.Threading.Thread opening = new System.Threading.Thread(() => { using (Host host = new Host(maxCycle: 0)) unlimited = host.Properties(); }) { IsBackground = true };
            opening.Start();
            Assert.True(opening.Join(TimeSpan.FromSeconds(60)));
            Assert.DoesNotContain("Note=n", unlimited);
        }

        [Fact]
        public void RowsAndPagesAreAddedRemovedAndMovedInTheProject()
        {
            using (Host host = new Host())
            {
                host.ShowNode("2");
                // The new row takes the column defaults and row id 101 from RidRequired.
                host.Click("+");
                Assert.Equal("n1,0,d|Zone,0,d", host.Rows());
                Assert.Equal("1|101", host.Xml("prj/zones/tabPage[1]/item/@id"));
                host.SelectRow(1);
                // The up button swaps the selected row with the one above it, both on screen and
                // in the project.
                host.Click("^");
                Assert.Equal("Zone|n1", host.Xml("prj/zones/tabPage[1]/item/name"));
                host.SelectRow(1);
                // Removing a row asks for confirmation, answered Yes.
                host.Click("-", dialog => dialog.DialogResult = DialogResult.Yes);
                Assert.Equal("Zone", host.Xml("prj/zones/tabPage[1]/item/name"));

                host.Click("+P");
                // The page added by +P is then named Garden through the dialog of P..., and it is
                // added after P1 and P2.
                host.Click("P...", dialog => { Find<TextBox>(dialog).First().Text = "Garden"; dialog.DialogResult = DialogResult.OK; });
                Assert.Equal("P1|P2|Garden", host.Xml("prj/zones/tabPage/@name"));
                // Dragging the third tab onto the first moves the Garden page first in the project
                // too.
                DragTab(host.Tabs, 2, 0);
                Assert.Equal("Garden|P1|P2", host.Xml("prj/zones/tabPage/@name"));
                host.Tabs.SelectedTabIndex = 2;
                Application.DoEvents();
                // After the drag, index 2 is P2, so removing it also drops its items n2 and n3,
                // leaving only Zone.
                host.Click("-P");
                Assert.Equal("Garden|P1", host.Xml("prj/zones/tabPage/@name"));
                Assert.Equal("Zone", host.Xml("prj/zones/tabPage/item/name"));
                Assert.Empty(host.Errors);
            }
        }

        /// <summary>Drags the tab at from over the tab at to.</summary>
        private static void DragTab(TabStrip tabs, int from, int to)
        {
            System.Drawing.Rectangle source = tabs.GetTabRect(from), target = tabs.GetTabRect(to);
            // Each point lies 2 pixels inside its tab: the button goes down on the source tab,
            // moves to the target tab and is released there.
            Raise(tabs, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, source.X + 2, source.Y + 2, 0));
            Raise(tabs, "OnMouseMove", new MouseEventArgs(MouseButtons.Left, 0, target.X + 2, target.Y + 2, 0));
            Raise(tabs, "OnMouseUp", new MouseEventArgs(MouseButtons.Left, 1, target.X + 2, target.Y + 2, 0));
        }

        [Fact]
        public void SelectCaseItemsBecomeNodesWrittenIntoTheDocumentGiven()
        {
            // The template builds node 3 for each prj/devices item whose type is lamp; the project
            // has one such item, id 9.
            using (Host host = new Host(templates: "<Templates><Template template_id='t1'><node id='3'><categories><category id='c3' tag='Device'/></categories>" +
                "<parameters dataSource='prj/devices' leaf='type' value='lamp'><parameter id='p6' idCat='c3' tag='Power' leaf='power'/></parameters></node></Template></Templates>"))
            {
                host.ShowNode("3_1");
                Assert.Equal(new[] { "Device", "Power=40" }, host.Properties());
                XmlDocument other = new XmlDocument();
                other.LoadXml("<prj><devices><item id='9'><type>lamp</type></item></devices></prj>");

                // The other document has the lamp item but no power, so anything found there was
                // written from the node's values.
                host.Gv.WriteScNodes(other);

                Assert.Equal("40", other.SelectSingleNode("prj/devices/item/power").InnerText);
            }
        }

        [Fact]
        public void FormalErrorsAreCustomErrorsAndRefusedEntries()
        {
            // The name "home" fails the ^[A-Z] rule from the moment the project opens.
            using (Host host = new Host(name: "home"))
            {
                // The item gives the leaf's path and a description made of the tag, a colon and
                // the rule's message.
                ValidityItem item = host.Gv.GetCustomErrors().ValidityItems.Single();
                Assert.Equal(new[] { "prj/general/name", "Name: Capital first" }, new[] { item.AbsolutePath, item.ItemValidityDescription });
                object nodeId;
                Assert.True(host.Gv.DoesManageValidityItem(item, out nodeId));
                Assert.Equal("1", nodeId);
                // Double-clicked in the list of faults (the SDC has shown the component's step): its node and parameter are shown.
                host.ShowNode("2");
                // Node 2 is shown first, so this checks that the double-click switches back to
                // node 1 and selects Name.
                host.Gv.ValidityItemDoubleClicked(item);
                Assert.True(host.Pg.Visible);
                Assert.Equal("Name", host.Pg.SelectedPropertyEnumerator.Property.DisplayName);

                // A value that fails the rule is refused, and the project keeps "home".
                host.EnterProperty("Name", "office");
                Assert.Equal("home", host.Xml("prj/general/name"));
                host.EnterProperty("Name", "Office");
                Assert.Empty(host.Gv.GetCustomErrors().ValidityItems);

                host.ShowNode("2");
                // Greenhouse1 has 11 characters, more than the 8 that ^.{0,8}$ allows, so it is
                // not written and a tip shows the message.
                host.EditCell(0, 0, "Greenhouse1");
                Assert.Equal("n1", host.Xml("prj/zones/tabPage[1]/item/name"));
                Assert.True(Shown("Name: at most 8 characters"));
            }
        }

        /// <summary>Whether a window on the screen shows the text within two seconds (a tip is a window of its own).</summary>
        private static bool Shown(string text)
        {
            // Polls for up to two seconds, handling messages on each pass so the tip can appear.
            for (DateTime end = DateTime.Now.AddSeconds(2); DateTime.Now < end; Application.DoEvents())
            {
                // xwininfo lists every X window with its id and its quoted name; a match keeps the
                // id of a window whose name contains the text.
                foreach (Match window in Regex.Matches(Run("xwininfo", "-root -tree"), @"(0x[0-9a-f]+) ""[^""]*" + Regex.Escape(text)))
                {
                    // Only a window whose state is IsViewable counts as shown, so a listed but
                    // hidden tip does not.
                    if (Run("xwininfo", "-id " + window.Groups[1].Value).Contains("IsViewable")) return true;
                }
            }
            return false;
        }

        private static string Run(string file, string arguments)
        {
            using (Process process = Process.Start(new ProcessStartInfo(file, arguments) { UseShellExecute = false, RedirectStandardOutput = true }))
            {
                // The output is read to the end before WaitForExit, so a full output pipe cannot
                // make the two processes wait on each other.
                string output = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                return output;
            }
        }

        [Fact]
        public void TheScenariosAreExportedAsCsv()
        {
            using (Host host = new Host())
            {
                string mhz = Path.Combine(host.Folder, "mhz.mhz");
                File.WriteAllLines(mhz, new[] { "Morning", "Night" });
                host.Gv.SetMHZFile(mhz);
                // The address 61 becomes the first field of every line.
                host.Gv.Set61KOSysAddress("61");

                host.Gv.ExportCSV(host.Folder);

                // One line per line of the mhz file, numbered from 1.
                Assert.Equal(new[] { "61;1;Morning", "61;2;Night" }, File.ReadAllLines(Path.Combine(host.Folder, "scen.csv")));
            }
        }

        [Fact]
        public void LeafDescriptionsNameTheParametersOfEachLeaf()
        {
            using (Host host = new Host())
            {
                // The keys are leaf paths, and each value is the list of the tags of the
                // parameters on that leaf.
                Hashtable descriptions = host.Gv.GetLeafDescription();

                Assert.Equal(new[] { "Name" }, (List<string>)descriptions["prj/general/name"]);
                Assert.Equal(new[] { "Mode" }, (List<string>)descriptions["prj/general/mode"]);
            }
        }

        [Fact]
        public void AnInvalidParametersXmlIsRefusedWithItsMessage()
        {
            string folder = Path.Combine(Path.GetTempPath(), "gv-" + Guid.NewGuid());
            Directory.CreateDirectory(folder);
            SDCComponentConfiguration configuration = new SDCComponentConfiguration(new Dictionary<string, string> { { "id", "7" }, { "xmlfilename", "params.xml" } });
            // The root element is never closed, so the file is not well-formed XML.
            File.WriteAllText(Path.Combine(folder, "params.xml"), "<parametersManager>");
            BTException ex = Assert.Throws<BTException>(() => new GalviVexManager("App", configuration, "en", folder, folder, false, null, new Logger(null, 0), null));
            Assert.Equal(string.Format("The configuration file {0} is not a valid XML file", Path.Combine(folder, "params.xml")), ex.Message);
            // The refused instance had already taken the static row-id event, which no other instance
            // would take then: it is emptied, as a new process would have it.
            typeof(DynamicGridUtility).GetField("NextRidRequired", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);

            // A TrackBar parameter with a min but no max.
            File.WriteAllText(Path.Combine(folder, "params.xml"), string.Format(Config, "<parameter id='p5' idCat='c1' type='TrackBar' leaf='t'><params min='0' isPercentage='true'/></parameter>", "", 10));
            GalviVexManager gv = new GalviVexManager("App", configuration, "en", folder, folder, false, null, new Logger(null, 0), null);
            List<Exception> errors = new List<Exception>();
            gv.ErrorCollected += (sender, e) => errors.Add(e);
            // Init reports the error through ErrorCollected and does not throw.
            gv.Init();
            gv.Dispose();
            Assert.Equal("Invalid trackbar max, max value not specified", errors.Single().Message);
            Directory.Delete(folder, true);
        }
    }
}
