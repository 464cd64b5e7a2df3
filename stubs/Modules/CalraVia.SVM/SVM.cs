// Stand-in for the SVM module (CalraVia.SVM): the validation of a plant and of its devices' projects by rules files.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using CalraVia.Core.Resources;
using CalraVia.Core.Validation.ProjectsValidity;

namespace CalraVia.SVM
{
    public delegate void ValidityItemReadyEventHandler(ProjectValidity projectValidity);
    public delegate void ValidationPerformedEventHandler();

    /// <summary>A device of the plant to validate: its type, its project and the project's name.</summary>
    public class SVMValidationItem
    {
        public Guid Guid { get; set; }
        public string DeviceType { get; set; }
        public string ProjectName { get; set; }
        public XmlDocument Project { get; set; }
    }

    /// <summary>
    /// Validates the plant XML by the plant rules, the devices' projects together by the
    /// multi-project rules (on <c>&lt;projects&gt;&lt;project guid="" type="" name=""&gt;...project...&lt;/project&gt;&lt;/projects&gt;</c>),
    /// and each device's project by its type's rules. A rules file:
    /// <c>&lt;rules&gt;&lt;rule for="XPath" test="XPath" message="key"/&gt;...&lt;/rules&gt;</c>: for each node
    /// that "for" selects (the document when absent) the test must be true, else the fault's text is
    /// the message key's (from the application's dictionary, or the device type's for device
    /// rules); a node's guid attribute names the device it concerns.
    /// </summary>
    public class SVM
    {
        private readonly string _plantRulesXml;
        private readonly string _multiProjectValidationXml;
        private readonly Dictionary<string, string> _deviceTypeRules;
        private Dictionary<string, TxtResourceManager> _deviceTypeResourceManagers;
        private TxtResourceManager _resourceManager;

        public SVM(string plantRulesXml, string multiProjectValidationXml, Dictionary<string, string> deviceTypeRules,
                   Dictionary<string, TxtResourceManager> deviceTypeResourceManagers, string language, TxtResourceManager resourceManager)
        {
            _plantRulesXml = plantRulesXml;
            _multiProjectValidationXml = multiProjectValidationXml;
            _deviceTypeRules = deviceTypeRules;
            _deviceTypeResourceManagers = deviceTypeResourceManagers;
            _resourceManager = resourceManager;
        }

        public event ValidityItemReadyEventHandler ValidatyItemReady;
        public event ValidationPerformedEventHandler ValidationPerformed;
        public event EventHandler<Exception> ErrorCollected;
        public event EventHandler<int> ResetValidityItemNeeded;

        /// <summary>The descriptions of the project's values by their path (lists of texts), to say where a fault is.</summary>
        public Hashtable HtLeafDescription { private get; set; }

        public void SetDeviceTypeResourceManager(Dictionary<string, TxtResourceManager> deviceTypeResourceManagers)
        {
            _deviceTypeResourceManagers = deviceTypeResourceManagers;
        }

        public void ChangeLanguage(string language, TxtResourceManager resourceManager)
        {
            _resourceManager = resourceManager;
        }

        public void Validate(XmlDocument plantXml, List<SVMValidationItem> items)
        {
            try
            {
                List<ProjectValidity> validities = new List<ProjectValidity>();
                Check(_plantRulesXml, plantXml, ProjectValidityGroup.PlantOwnerId, Guid.Empty, _resourceManager, validities);
                XmlDocument projects = new XmlDocument();
                projects.AppendChild(projects.CreateElement("projects"));
                foreach (SVMValidationItem item in items)
                {
                    XmlElement project = projects.CreateElement("project");
                    project.SetAttribute("guid", item.Guid.ToString());
                    project.SetAttribute("type", item.DeviceType);
                    project.SetAttribute("name", item.ProjectName);
                    if (item.Project != null && item.Project.DocumentElement != null) project.AppendChild(projects.ImportNode(item.Project.DocumentElement, true));
                    projects.DocumentElement.AppendChild(project);
                    string rules;
                    TxtResourceManager deviceResourceManager;
                    if (item.Project != null && _deviceTypeRules != null && _deviceTypeRules.TryGetValue(item.DeviceType, out rules))
                    {
                        _deviceTypeResourceManagers.TryGetValue(item.DeviceType, out deviceResourceManager);
                        Check(rules, item.Project, ProjectValidityGroup.DeviceOwnerId, item.Guid, deviceResourceManager ?? _resourceManager, validities);
                    }
                }
                Check(_multiProjectValidationXml, projects, ProjectValidityGroup.MultiProjectOwnerId, Guid.Empty, _resourceManager, validities);
                foreach (int owner in new[] { ProjectValidityGroup.DeviceOwnerId, ProjectValidityGroup.PlantOwnerId, ProjectValidityGroup.MultiProjectOwnerId })
                {
                    if (ResetValidityItemNeeded != null) ResetValidityItemNeeded(this, owner);
                }
                foreach (ProjectValidity validity in validities)
                {
                    if (ValidatyItemReady != null) ValidatyItemReady(validity);
                }
                if (ValidationPerformed != null) ValidationPerformed();
            }
            catch (Exception ex)
            {
                if (ErrorCollected != null) ErrorCollected(this, ex);
            }
        }

        public void Dispose()
        {
        }

        /// <summary>Adds the faults, one validity per owner and device, the device named by guid or else by the node.</summary>
        private void Check(string rulesFile, XmlDocument document, int ownerId, Guid guid, TxtResourceManager texts, List<ProjectValidity> validities)
        {
            if (string.IsNullOrEmpty(rulesFile))
            {
                return;
            }
            XmlDocument rules = new XmlDocument();
            rules.Load(rulesFile);
            foreach (XmlElement rule in rules.DocumentElement.SelectNodes("rule"))
            {
                XmlNodeList nodes = rule.HasAttribute("for") ? document.SelectNodes(rule.GetAttribute("for")) : null;
                foreach (XmlNode node in nodes == null ? (IEnumerable)new XmlNode[] { document } : nodes)
                {
                    if ((bool)node.CreateNavigator().Evaluate("boolean(" + rule.GetAttribute("test") + ")"))
                    {
                        continue;
                    }
                    XmlAttribute nodeGuid = node.Attributes == null ? null : node.Attributes["guid"];
                    Guid device = guid != Guid.Empty || nodeGuid == null ? guid : new Guid(nodeGuid.Value);
                    ProjectValidity validity = validities.Find(v => v.OwnerId == ownerId && (device == Guid.Empty ? v.Guids.Count == 0 : v.Guids.Contains(device)));
                    if (validity == null)
                    {
                        validity = new ProjectValidity(ownerId);
                        if (device != Guid.Empty) validity.AddGuid(device);
                        validities.Add(validity);
                    }
                    string path = PathOf(node);
                    string text = texts == null ? null : texts.GetString(rule.GetAttribute("message"));
                    // The path stays the item's, for the components to find the value; its descriptions name it in the text.
                    List<string> where = HtLeafDescription == null ? null : HtLeafDescription[path] as List<string>;
                    validity.ValidityItems.Add(new ValidityItem(path, (where == null ? string.Empty : string.Join(", ", where) + ": ")
                        + (string.IsNullOrEmpty(text) ? rule.GetAttribute("message") : text)));
                }
            }
        }

        /// <summary>The node's path from the document's element, as the components' data sources write it (project/general/name).</summary>
        private static string PathOf(XmlNode node)
        {
            string path = string.Empty;
            for (; node != null && node.NodeType == XmlNodeType.Element; node = node.ParentNode)
            {
                path = "/" + node.Name + path;
            }
            return path.Length == 0 ? "/" : path.Substring(1);
        }
    }
}
