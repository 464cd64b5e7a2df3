using CalraVia.Core.Resources;
using CalraVia.Core.Utils;

namespace CalraVia.GalviVex.Localization
{
    /// <summary>
    /// The texts of the component: the host's dictionary first (Master), then the component's own
    /// (Localize.resx); a key that neither has is shown as it is.
    /// </summary>
    internal static class Localize
    {
        internal static TxtResourceManager Master { get; set; }
        internal static TxtResourceManager GalviVexResourceManager { get; set; }

        internal static string GetString(string key)
        {
            return BTUtil.GetStringFromMultipleDictionary(key, Master, GalviVexResourceManager);
        }

        /// <summary>
        /// The text with its {0}, {1}... placeholders filled from args.
        /// </summary>
        internal static string GetString(string key, params object[] args)
        {
            return string.Format(GetString(key), args);
        }
    }
}
