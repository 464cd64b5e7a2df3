using System.Collections.Generic;
using System.IO;
using System.Xml;

namespace CalraVia.Core.Utils
{
    /// <summary>
    /// Reads values by XPath from an XML properties file, e.g. appParams.xml. The file is read
    /// once, so values stay available after it is deleted.
    /// </summary>
    public class XmlPropertiesFileParser
    {
        private const string AppParamsFileName = "appParams.xml";

        private static XmlPropertiesFileParser _appParamsParser;

        private readonly string _filePath;
        private readonly XmlDocument _document = new XmlDocument();

        private XmlPropertiesFileParser(string filePath)
        {
            _filePath = filePath;
            _document.Load(filePath);
        }

        /// <summary>
        /// The parser of appParams.xml in folder, loaded on the first call for that folder.
        /// </summary>
        public static XmlPropertiesFileParser GetAppParamsParserInstance(string folder)
        {
            string filePath = Path.GetFullPath(Path.Combine(folder, AppParamsFileName));
            if (_appParamsParser == null || _appParamsParser._filePath != filePath)
            {
                _appParamsParser = new XmlPropertiesFileParser(filePath);
            }
            return _appParamsParser;
        }

        /// <summary>
        /// The attribute of the element as a boolean, or defaultValue when it is missing or is not
        /// "true"/"false" (in any case).
        /// </summary>
        public static bool GetAttributeValueFromXMLNode(XmlElement element, string attributeName, bool defaultValue)
        {
            bool value;
            return bool.TryParse(element.GetAttribute(attributeName), out value) ? value : defaultValue;
        }

        /// <summary>
        /// The text of the node, or null when there is no such node.
        /// </summary>
        public string GetProperty(string xpath)
        {
            XmlNode node = _document.SelectSingleNode(xpath);
            return node == null ? null : node.InnerText;
        }

        /// <summary>
        /// The node's text as a number; throws when the node is missing or not a number.
        /// </summary>
        public int GetIntProperty(string xpath)
        {
            return int.Parse(GetProperty(xpath));
        }

        /// <summary>
        /// The node's text as a number, or defaultValue when the node is missing or not a number.
        /// </summary>
        public int GetIntProperty(string xpath, int defaultValue)
        {
            int value;
            return int.TryParse(GetProperty(xpath), out value) ? value : defaultValue;
        }

        /// <summary>
        /// The values of attributeName on the child elements of the node, in document order;
        /// empty when the node is missing. E.g. ("appParams/protocol/usbVidsPids", "value") over
        /// &lt;usbVidsPids&gt;&lt;item value="..."/&gt;&lt;/usbVidsPids&gt;.
        /// </summary>
        public List<string> GetNodeChildrenAttributeValueList(string xpath, string attributeName)
        {
            List<string> values = new List<string>();
            XmlNode node = _document.SelectSingleNode(xpath);
            if (node != null)
            {
                foreach (XmlNode child in node.ChildNodes)
                {
                    XmlAttribute attribute = child.Attributes == null ? null : child.Attributes[attributeName];
                    if (attribute != null)
                    {
                        values.Add(attribute.Value);
                    }
                }
            }
            return values;
        }
    }
}
