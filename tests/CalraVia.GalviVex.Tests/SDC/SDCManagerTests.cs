/*
 * Tests SDCManager through a disposable Device fixture. The fixture points the manager at the
 * WebServer folder beside the test assembly, works in a fresh temp folder and shows the single
 * created component in a WinForms form. Its ProjectModified handler records the manager id and
 * feeds the XML straight back with Refresh, so an edit typed in the property grid comes back into
 * view. A third test writes malformed sdc.xml files and checks the messages of the constructor and
 * of CreateComponents.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using CalraVia.Core.Exceptions;
using CalraVia.Core.Logging;
using CalraVia.GalviVex;
using CalraVia.GalviVex.Gui.StaticGrid.PropGrid;
using CalraVia.SDC;
using CalraVia.SdcComponent.Interfaces;
using CalraVia.Tests.GalviVex;
using Xunit;

namespace CalraVia.Tests.SDC
{
    /// <summary>
    /// The SDC as program B joins it, on the shipped WebServer device (copied beside the tests): built
    /// on the device's folder, its components created from sdc.xml, the project handed over, and
    /// what a component modified handed back to it (ModuleCreator's part). Its view needs WPF and is left out.
    /// </summary>
    public class SDCManagerTests
    {
        /// <summary>
        /// Resolved from the test assembly's location, so the tests need a WebServer folder
        /// deployed next to the built DLL; project.xml is loaded from it too.
        /// </summary>
        private static readonly string WebServer = Path.Combine(Path.GetDirectoryName(typeof(SDCManagerTests).Assembly.Location), "WebServer");

        private sealed class Device : IDisposable
        {
            /// <summary>
            /// A new GUID per instance keeps each test's working folder apart; Dispose deletes it
            /// recursively.
            /// </summary>
            internal readonly string Folder = Path.Combine(Path.GetTempPath(), "sdc-" + Guid.NewGuid());
            internal readonly XmlDocument Project = new XmlDocument();
            internal readonly List<int> ModifiedBy = new List<int>();
            internal readonly Form Form = new Form { Width = 600, Height = 400 };
            internal readonly SDCManager Sdc;

            internal Device()
            {
                Directory.CreateDirectory(Folder);
                Sdc = new SDCManager(null, "BrandX", "App", WebServer, Folder, "sdc.xml", null, "en", false, 0, new Logger(null, 0));
                // ModifiedBy lets a test assert which component reported a change; the XML is then
                // returned to the manager with Refresh, the hand-back the second test checks.
                Sdc.ProjectModified += (sender, managerId, xml) =>
                {
                    ModifiedBy.Add(managerId);
                    Sdc.SetProjectXml(xml, managerId, SetProjectXmlAction.Refresh);
                };
                Sdc.CreateComponents();
                Project.Load(Path.Combine(WebServer, "project.xml"));
                Sdc.SetProjectXml(Project, SetProjectXmlAction.Init);
                // Single() requires the shipped sdc.xml to yield exactly one component; its
                // control then fills the 600×400 form.
                Sdc.Components.Single().TheControl.Dock = DockStyle.Fill;
                Form.Controls.Add(Sdc.Components.Single().TheControl);
                Form.Show();
                // DoEvents lets the shown form process its pending messages before the tests
                // search it for the property grid.
                Application.DoEvents();
            }

            internal PGParametersManager Pg
            {
                // Searches the form's control tree with the GalviVex tests' helper and takes the
                // first PGParametersManager; First throws if none is found.
                get { return GalviVexManagerTests.Find<PGParametersManager>(Form).First(); }
            }

            internal string[] Properties()
            {
                // A row whose property has no value is listed bare, so a category reads "General"
                // while a field reads "Name=Web server".
                return Pg.PropList.Select(p => p.Property.DisplayName + (p.Property.Value == null ? "" : "=" + p.Property.Value.DisplayString)).ToArray();
            }

            internal void Select(string name)
            {
                // First throws when no property has that display name.
                Pg.SelectProperty(Pg.PropList.First(p => p.Property.DisplayName == name));
                Application.DoEvents();
            }

            public void Dispose()
            {
                // SDCManager.Dispose loads its view's (WPF) type: the components go as it disposes them.
                Sdc.Components.ForEach(component => component.Dispose());
                Form.Dispose();
                Directory.Delete(Folder, true);
            }
        }

        [Fact]
        public void TheShippedSdcXmlCreatesGalviVexWhichShowsTheProject()
        {
            using (Device device = new Device())
            {
                Assert.Equal(new[] { 1 }, device.Sdc.GetSDCComponentsId());
                Assert.IsType<GalviVexManager>(device.Sdc.Components.Single());
                Assert.Equal(new[] { "General", "Name=Web server", "Mode=Off", "Scenarios=Not set" }, device.Properties());
                Hashtable descriptions = device.Sdc.GetLeafDescriptionMapping();
                Assert.Equal(new[] { "Name" }, (List<string>)descriptions["project/general/name"]);
            }
        }

        [Fact]
        public void AnEditInGalviVexComesOutOfProjectModifiedAndIsHandedBackToIt()
        {
            using (Device device = new Device())
            {
                device.Select("Name");
                device.Pg.InPlaceControl.Text = "Office";
                device.Select("Mode");

                // Selecting Mode moves off Name, which commits the typed text: exactly one
                // ProjectModified, from component 1.
                Assert.Equal(new[] { 1 }, device.ModifiedBy);
                Assert.Equal("Office", device.Project.SelectSingleNode("project/general/name").InnerText);
                Assert.Contains("Name=Office", device.Properties());
            }
        }

        [Fact]
        public void AColumnWidthWithoutUnitOrAComponentOfNoKnownTypeIsRefused()
        {
            string folder = Path.Combine(Path.GetTempPath(), "sdc-" + Guid.NewGuid());
            Directory.CreateDirectory(folder);
            File.WriteAllText(Path.Combine(folder, "sdc.xml"), "<sdc type=\"Tab\"><step><column width=\"250\"/></step></sdc>");
            // Width 250 has neither "px" nor "%", so the constructor itself rejects the file,
            // before CreateComponents is reached.
            BTException ex = Assert.Throws<BTException>(() => new SDCManager(null, "BrandX", "App", folder, folder, "sdc.xml", null, "en", false, 0, null));
            Assert.Equal("The column width \"250\" is not correct: it must be a number of pixels (\"200px\") or a percentage (\"50%\").", ex.Message);

            File.WriteAllText(Path.Combine(folder, "sdc.xml"), "<sdc><step><column width=\"100%\"><component id=\"1\" type=\"CalraVia.GalviVex.None, CalraVia.GalviVex\"/></column></step></sdc>");
            // With a valid width the constructor succeeds; the unknown component type fails only
            // when CreateComponents tries to resolve it.
            SDCManager sdc = new SDCManager(null, "BrandX", "App", folder, folder, "sdc.xml", null, "en", false, 0, null);
            ex = Assert.Throws<BTException>(() => sdc.CreateComponents());
            Assert.Equal("The SDC component \"CalraVia.GalviVex.None, CalraVia.GalviVex\" cannot be created: its type is not found.", ex.Message);
            Directory.Delete(folder, true);
        }
    }
}
