/*
 * A conversion control that compares the text of one XPath node with an expected value.
 */
using System.Xml;

namespace CalraVia.GUIDirector.Model.Conversion
{
    internal class XPathControl : ConversionControl
    {
        internal string Key { get; set; }
        internal string Value { get; set; }

        /// <summary>
        /// False when Value or doc is null, or when Key matches no node. Otherwise it compares the
        /// first matching node's InnerText with Value exactly, case included.
        /// </summary>
        internal bool Check(XmlDocument doc)
        {
            if (Value == null || doc == null)
            {
                return false;
            }
            var node = doc.SelectSingleNode(Key);
            return node != null && Value.Equals(node.InnerText);
        }
    }
}
