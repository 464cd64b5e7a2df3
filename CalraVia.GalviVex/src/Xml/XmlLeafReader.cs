using System.Xml;

namespace CalraVia.GalviVex.Xml
{
    internal static class XmlLeafReader
    {
        /// <summary>
        /// The trimmed content of the project node at the XPath, or null when there is no project or
        /// no such node.
        /// </summary>
        internal static string Read(XmlDocument projectXml, string xpath)
        {
            XmlNode node = projectXml == null ? null : projectXml.SelectSingleNode(xpath);
            return node == null ? null : node.InnerXml.Trim();
        }
    }
}
