/*
 * Turns a descriptor into an XML file and back: Save writes the root element and its seven
 * children in a fixed order, and Load reads each child back by name into a new object. The two
 * methods agree only through the element names, so a name changed in one must be changed in the
 * other. Load expects the root and all seven children to be present.
 */
using System.Xml;

namespace CalraVia.Core.FileManagement
{
    /// <summary>
    /// The descriptor of an "extra" file (a post-production archive sent to a device folder),
    /// stored inside the archive as extra.xml:
    /// &lt;extra&gt;&lt;id/&gt;&lt;dir/&gt;&lt;name/&gt;&lt;type/&gt;&lt;ver/&gt;&lt;swName/&gt;&lt;swVer/&gt;&lt;/extra&gt;.
    /// </summary>
    public class ExtraXmlInfo
    {
        public const string FileName = "extra.xml";

        public string Id { get; set; }
        /// <summary>The device folder the extra goes to, e.g. "6".</summary>
        public string Dir { get; set; }
        public string Name { get; set; }
        public string Type { get; set; }
        public string Ver { get; set; }
        public string SwName { get; set; }
        public string SwVer { get; set; }

        internal void Save(string filePath)
        {
            XmlDocument document = new XmlDocument();
            XmlElement root = document.CreateElement("extra");
            document.AppendChild(root);
            // The arrays are paired by index, so values[i] is written under names[i].
            string[] names = { "id", "dir", "name", "type", "ver", "swName", "swVer" };
            string[] values = { Id, Dir, Name, Type, Ver, SwName, SwVer };
            for (int i = 0; i < names.Length; i++)
            {
                // A null property is written as an empty element, so after Load it comes back as
                // an empty string, not null.
                root.AppendChild(document.CreateElement(names[i])).InnerText = values[i] ?? string.Empty;
            }
            document.Save(filePath);
        }

        public static ExtraXmlInfo Load(string filePath)
        {
            XmlDocument document = new XmlDocument();
            document.Load(filePath);
            XmlNode root = document.SelectSingleNode("extra");
            ExtraXmlInfo info = new ExtraXmlInfo();
            info.Id = root.SelectSingleNode("id").InnerText;
            info.Dir = root.SelectSingleNode("dir").InnerText;
            info.Name = root.SelectSingleNode("name").InnerText;
            info.Type = root.SelectSingleNode("type").InnerText;
            info.Ver = root.SelectSingleNode("ver").InnerText;
            info.SwName = root.SelectSingleNode("swName").InnerText;
            info.SwVer = root.SelectSingleNode("swVer").InnerText;
            return info;
        }
    }
}
