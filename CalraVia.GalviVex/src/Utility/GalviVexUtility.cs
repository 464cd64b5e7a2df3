using System;
using System.Globalization;
using System.Linq;
using System.Xml;
using CalraVia.Core.Resources;
using CalraVia.GalviVex.Localization;
using CalraVia.GUI.Plugins.Common.Reflection;
using CalraVia.GUI.Template.v2;

namespace CalraVia.GalviVex.Utility
{
    /// <summary>
    /// Settings shared by the whole component, set by the host through GalviVexManager.
    /// </summary>
    internal static class GalviVexUtility
    {
        internal static string LangCode { get; set; }
        internal static bool TextId { get; set; }
        internal static int LogLevel { get; set; }
        internal static string ApplicationName { get; set; }
        internal static string BasePath { get; set; }
        internal static string WorkingFolder { get; set; }
        internal static string TmpFolder { get; set; }
        internal static XmlDocument ProjectXml { get; set; }
        internal static PluginReflectionHelper PluginsHelper { get; set; }
        internal static BTThemeParser ThemeParser { get; set; }

        /// <summary>
        /// The component's own texts in the language, e.g. "it" or "en_GB".
        /// </summary>
        internal static BTResourceManager CreateResourceManager(string lang)
        {
            CultureInfo culture = string.IsNullOrEmpty(lang) ? null : new CultureInfo(lang.Replace('_', '-'));
            return new ResXResourceManager(typeof(Localize).FullName, typeof(Localize).Assembly, culture);
        }

        /// <summary>
        /// The type named in the configuration, in any case, e.g. "numericList"; Undefined for a
        /// name that is no type.
        /// </summary>
        internal static ModelEntityType ConvertType(string typeName)
        {
            string name = Enum.GetNames(typeof(ModelEntityType)).FirstOrDefault(n => n.Equals(typeName, StringComparison.OrdinalIgnoreCase));
            return name == null ? ModelEntityType.Undefined : (ModelEntityType)Enum.Parse(typeof(ModelEntityType), name);
        }
    }
}
