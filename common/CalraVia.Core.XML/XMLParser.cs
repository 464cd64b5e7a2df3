using System.Text.RegularExpressions;

namespace CalraVia.Core.XML
{
    public static class XMLParser
    {
        /// <summary>
        /// Joins path pieces into a clean XPath: repeated slashes inside the path become one and a
        /// trailing slash is dropped, e.g. "/prj/zones//item/" gives "/prj/zones/item". A leading
        /// "//" stays.
        /// </summary>
        public static string FormatXPath(string xpath)
        {
            return Regex.Replace(xpath, "(?<=.)/{2,}", "/").TrimEnd('/');
        }
    }
}
