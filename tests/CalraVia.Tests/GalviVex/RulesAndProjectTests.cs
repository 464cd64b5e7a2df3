using System.IO;
using System.Xml;
using CalraVia.Core.Exceptions;
using CalraVia.GalviVex.Events;
using CalraVia.GalviVex.Model;
using CalraVia.GalviVex.Parser;
using Xunit;

namespace CalraVia.Tests.GalviVex
{
    public class RulesAndProjectTests
    {
        private const string Config = @"<parametersManager><nodes>
  <node id='1'><categories><category id='c1' tag='General'/></categories>
    <parameters dataSource='prj/general'>
      <parameter id='p2' idCat='c1' type='List' leaf='mode'><default>0</default><list><list-item text='Off' value='0'/><list-item text='On' value='1'/></list></parameter>
      <parameter id='p3' idCat='c1' leaf='name'/>{0}
    </parameters></node>
  <node id='2'><style><view mode='grd'/><editing><tabPages/></editing></style>
    <parameters dataSource='prj/zones'><entity id='zone'>
      <col key='COL1' colName='Name' leaf='name' widthType='auto'/>
      <col key='COL2' colName='Kind' type='Int' leaf='kind' widthType='auto'/>
      <col key='COL3' colName='Extra' leaf='x/y/x/z' widthType='auto'><default>d</default></col>
    </entity></parameters></node>
</nodes><event-declarations>
  <event id='hide-property' priority='1' target='p3' origin='p2' conditionOp='=' conditionValue='0'/>
  <event id='set-property-value' priority='2' target='COL1' entityId='zone' targetValue='Zone {{[COL2]*10+1}}'>
    <origins><origin><type>parameter</type><leaf dynamic='true'>COL2</leaf><conditionOp>gt</conditionOp><conditionValue>0</conditionValue></origin></origins>
  </event>
</event-declarations></parametersManager>";

        private const string Project = @"<prj><general><mode>0</mode><name>Home</name></general><zones>
  <tabPage name='P1'><item id='1'><name>n1</name><kind>0</kind></item></tabPage>
  <tabPage name='P2'><item id='2'><name>n2</name><kind>2</kind></item><item id='3'><name>n3</name><kind>0</kind></item></tabPage>
</zones></prj>";

        private static Entities Load(string extraParameter, XmlDocument project)
        {
            Entities model = new Entities(null);
            XmlDocument config = new XmlDocument();
            config.LoadXml(string.Format(Config, extraParameter));
            PGImagesContainer images = new PGImagesContainer("gvtest", Path.GetTempPath());
            XMLParametersParser.ParseXMLParametersFile(model, images, config, Path.GetTempPath(), true, false);
            images.Dispose();
            System.Collections.Generic.List<OnItemAddEventArg> cascades;
            XMLConfParser.ReadProjectXml(model, project, out cascades);
            return model;
        }

        [Fact]
        public void InitRulesHideParametersAndSetRowValuesWrittenInPlace()
        {
            XmlDocument project = new XmlDocument();
            project.LoadXml(Project);
            Entities model = Load("", project);
            EventsRunner.GridCellEntityModifiedByEvent += (id, node, ev, cell, text) => { };

            EventsManager.ExecAllInit(1, 1, model, project);

            Assert.False(model.GetParameter("p3").Visible);
            Assert.Equal("n1", model.GetGridEntity("zone", 1).GetGridCellEntityByKey("COL1").Value);
            Assert.Equal("Zone 21", model.GetGridEntity("zone", 2).GetGridCellEntityByKey("COL1").Value);
            XmlNodeList page2 = project.SelectNodes("prj/zones/tabPage[2]/item");
            Assert.Equal(new[] { "Zone 21", "n3" }, new[] { page2[0].SelectSingleNode("name").InnerText, page2[1].SelectSingleNode("name").InnerText });
            Assert.Equal("d", page2[0].SelectSingleNode("x/y/x/z").InnerText);
        }

        [Fact]
        public void PageRenameAndMoveAreWrittenIntoTheProject()
        {
            XmlDocument project = new XmlDocument();
            project.LoadXml(Project);
            Entities model = Load("", project);
            DynamicNode grid = model.GetDynamicNode("2");
            grid.GetTabPage(1).Name = "Renamed";
            grid.ChangeTabPageIndex(1, 0);

            XMLConfParser.WriteDynamicNodeToXml(project, grid, model);

            XmlNodeList pages = project.SelectNodes("prj/zones/tabPage");
            Assert.Equal("P2", pages[0].Attributes["name"].Value);
            Assert.Equal("Renamed", pages[1].Attributes["name"].Value);
            Assert.Equal("n1", pages[1].SelectSingleNode("item[@id=1]/name").InnerText);
        }

        [Fact]
        public void AnInvalidParameterIsRefusedWithItsMessage()
        {
            XmlDocument project = new XmlDocument();
            project.LoadXml(Project);
            BTException ex = Assert.Throws<BTException>(() => Load("<parameter id='p4' idCat='c1' type='TrackBar' leaf='t'><params min='0' isPercentage='true'/></parameter>", project));
            Assert.Equal("Invalid trackbar max, max value not specified", ex.Message);
        }
    }
}
