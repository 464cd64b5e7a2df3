/*
 * Looks up a string by key across two TxtResourceManager instances held in static, caller-assigned
 * properties, delegating the search to BTUtil.GetStringFromMultipleDictionary.
 */
using System.Resources;
using System.Windows.Forms;
using CalraVia.Core.Utils;
using CalraVia.Core.Resources;

namespace CalraVia.SDC.Localization
{
    class Localize
    {
        internal static TxtResourceManager Master { get; set; }
        internal static TxtResourceManager SdcResourceManager { get; set; }

        internal static string GetString(string key)
        {
            return BTUtil.GetStringFromMultipleDictionary(key, Master, SdcResourceManager);
        }

    }
}
