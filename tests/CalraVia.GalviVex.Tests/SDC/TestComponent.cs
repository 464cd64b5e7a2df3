using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Xml;
using CalraVia.Core.Logging;
using CalraVia.Core.Resources;
using CalraVia.GUI.Template.v2;
using CalraVia.SdcComponent;
using CalraVia.SdcComponent.Interfaces;

namespace CalraVia.Tests.SDC
{
    /// <summary>
    /// A component that records what the SDC hands it, for the SDC XML of the tests.
    /// </summary>
    public class TestComponent : SDCComponent, IManageProject, ILinkable
    {
        public readonly List<string> Received = new List<string>();

        public TestComponent(string applicationName, SDCComponentConfiguration configuration, string language, string basePath,
                             string workingFolder, bool textId, BTThemeParser themeParser, Logger logger, TxtResourceManager callerResourceManager)
            : base(applicationName, configuration, language, basePath, workingFolder, textId, themeParser, logger, callerResourceManager)
        {
        }

        public string Brand { get; set; }

        public override UserControl TheControl
        {
            get { return null; }
        }

        public override void Init()
        {
            Received.Add("Init");
        }

        public override void SetWorkingFolder(string workingFolder)
        {
        }

        public override void SetMHZFile(string mhzFullPath)
        {
        }

        public override void Draw()
        {
        }

        public override void Dispose()
        {
        }

        public override object ManageEvent(string eventType, Dictionary<string, object> parameters)
        {
            Received.Add(eventType);
            return null;
        }

        public void SetProjectXml(XmlDocument projectXml, SetProjectXmlAction action)
        {
            Received.Add(action.ToString());
        }

        public Hashtable GetLeafDescription()
        {
            return new Hashtable { { "/prj/name", new List<string> { "Name " + Id } } };
        }

        public void SetData(object data)
        {
        }

        public int? GetLinkedComponentId()
        {
            string linkedTo;
            return Configuration.Attributes.TryGetValue("linkedTo", out linkedTo) ? int.Parse(linkedTo) : (int?)null;
        }

        public void Modify(XmlDocument projectXml)
        {
            RaiseProjectModifiedEvent(this, Id, projectXml);
        }

        public void Raise(string eventType)
        {
            RaiseEvent(eventType, new Dictionary<string, object>());
        }

        public string NextRid()
        {
            return RaiseRidRequiredEvent();
        }
    }
}
