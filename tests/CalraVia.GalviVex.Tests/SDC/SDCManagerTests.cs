using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using CalraVia.Core.Exceptions;
using CalraVia.SDC;
using CalraVia.SDC.Model;
using CalraVia.SDC.Utility;
using CalraVia.SdcComponent.Interfaces;
using Xunit;

namespace CalraVia.Tests.SDC
{
    public class SDCManagerTests
    {
        private const string _component = "type=\"CalraVia.Tests.SDC.TestComponent, CalraVia.GalviVex.Tests\"";

        private static SDCManager Create(string steps)
        {
            string folder = Path.Combine(Path.GetTempPath(), "sdc-" + Guid.NewGuid());
            Directory.CreateDirectory(folder);
            File.WriteAllText(Path.Combine(folder, "sdc.xml"), "<sdc type=\"Tab\">" + steps + "</sdc>");
            return new SDCManager(null, "BrandX", "App", folder, folder, "sdc.xml", null, "it", false, 0, null);
        }

        private static SDCManager CreateThree()
        {
            return Create("<step name=\"Parameters\"><column type=\"Splitter\" width=\"30%\" minSize=\"100\" startWidth=\"200\">" +
                          "<component id=\"1\" " + _component + " xmlfilename=\"tree.xml\"/>" +
                          "<component id=\"2\" " + _component + " linkedTo=\"1\"/></column>" +
                          "<column width=\"250px\"><component id=\"3\" " + _component + "/></column></step>" +
                          "<step name=\"Empty\"/>");
        }

        [Fact]
        public void TheSdcXmlIsReadIntoStepsOfColumns()
        {
            List<Step> steps = CreateThree().Steps;

            Assert.Equal(new[] { "Parameters", "Empty" }, steps.Select(step => step.Name));
            Assert.Same(steps[1], SDCUtility.GetStepFromIndex(1, steps));
            Column splitter = steps[0].Columns[0];
            Assert.Equal(new object[] { ColumnType.Splitter, WidthType.Percentage, 30, 100, 200 },
                         new object[] { splitter.Type, splitter.WidthType, splitter.Width, splitter.MinSize, splitter.StartWidth });
            Column normal = steps[0].Columns[1];
            Assert.Equal(new object[] { ColumnType.Normal, WidthType.Fixed, 250 }, new object[] { normal.Type, normal.WidthType, normal.Width });
            Assert.Equal("tree.xml", splitter.Configurations[0].Attributes["xmlfilename"]);
            Assert.Empty(steps[1].Columns);
        }

        [Fact]
        public void AWidthWithoutUnitIsRefused()
        {
            BTException ex = Assert.Throws<BTException>(() => Create("<step><column width=\"250\"/></step>"));
            Assert.Equal("The column width \"250\" is not correct: it must be a number of pixels (\"200px\") or a percentage (\"50%\").", ex.Message);
        }

        [Fact]
        public void TheComponentsTakeTheProjectAndTheirEventsGoToTheHostAndTheLinkedComponents()
        {
            SDCManager sdc = CreateThree();
            sdc.CreateComponents();
            TestComponent[] components = sdc.Components.Cast<TestComponent>().ToArray();
            Assert.Equal(new[] { 1, 2, 3 }, sdc.GetSDCComponentsId());
            Assert.Equal("BrandX", components[2].Brand);

            XmlDocument project = new XmlDocument();
            project.LoadXml("<prj><items><item id=\"4\"/><item id=\"9\"/><item/></items></prj>");
            sdc.SetProjectXml(project, SetProjectXmlAction.Init);
            sdc.SetProjectXml(project, 2, SetProjectXmlAction.Refresh);
            components[1].Raise("AddNode");
            components[0].Raise("NodeClicked");
            // Refresh goes to the sending component only.
            Assert.Equal(new[] { "Init", "OpenProjectAction", "AddNode" }, components[0].Received);
            Assert.Equal(new[] { "Init", "OpenProjectAction", "Refresh", "NodeClicked" }, components[1].Received);
            Assert.Equal(new[] { "Init", "OpenProjectAction" }, components[2].Received);

            int modifiedBy = 0;
            sdc.ProjectModified += (sender, managerId, xml) => modifiedBy = managerId;
            components[2].Modify(project);
            Assert.Equal(3, modifiedBy);
            Assert.Equal(new[] { "10", "11" }, new[] { components[0].NextRid(), components[1].NextRid() });
            Hashtable descriptions = sdc.GetLeafDescriptionMapping();
            Assert.Equal(new[] { "Name 1", "Name 2", "Name 3" }, (List<string>)descriptions["/prj/name"]);
        }
    }
}
