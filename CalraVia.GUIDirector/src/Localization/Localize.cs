using System.IO;
using CalraVia.Core.Resources;
using CalraVia.Core.Utils;
using calravia.WSConfig.Common.StaticManagers;

namespace CalraVia.GUIDirector.Localization
{
    /// <summary>
    /// The application's dictionaries in the current language: its own (Languages\app.&lt;language&gt;.txt)
    /// and the common one (Languages\common.&lt;language&gt;.txt, English where the language has none)
    /// beside the program; and the dictionary of the current device's type.
    /// </summary>
    internal static class Localize
    {
        private static TxtResourceManager _currentDeviceRM;

        internal static BTResourceManager ApplicationResourceManager { get; private set; }
        internal static BTResourceManager CommonResManager { get; private set; }

        internal static void InitResManager()
        {
            if (!TryInitResManager(AppAttributes.Language))
            {
                throw new FileNotFoundException("No dictionary for the language " + AppAttributes.Language);
            }
        }

        /// <summary>Loads the dictionaries of the language and makes it the application's; false when it has none.</summary>
        internal static bool TryInitResManager(string language)
        {
            string folder = AppFolderManager.AppDataFolder;
            if (!File.Exists(Path.Combine(folder, "Languages", "app." + language + ".txt")))
            {
                return false;
            }
            BTResourceManager application = (BTResourceManager)LanguageManager.InitLanguage("Languages", "app." + language, language, folder);
            BTResourceManager common = (BTResourceManager)LanguageManager.InitLanguage("Languages", "common." + language, language, folder);
            application.TextID = common.TextID = AppAttributes.TextID;
            ApplicationResourceManager = application;
            CommonResManager = common;
            AppAttributes.Language = language;
            return true;
        }

        /// <summary>The text of the key (from the application's dictionary, else the common one), formatted with args.</summary>
        internal static string GetString(string key, params object[] args)
        {
            string text = BTUtil.GetStringFromMultipleDictionary(key, ApplicationResourceManager, CommonResManager);
            return args == null || args.Length == 0 ? text : string.Format(text, args);
        }

        internal static void SetCurrentDeviceRM(TxtResourceManager resourceManager)
        {
            _currentDeviceRM = resourceManager;
        }

        internal static void SetCurrentDeviceRM(DeviceTypeDefinition deviceType)
        {
            AppAttributes.GetDeviceTypeResManagers().TryGetValue(deviceType.DeviceType, out _currentDeviceRM);
        }

        internal static TxtResourceManager GetCurrentDeviceRM()
        {
            return _currentDeviceRM;
        }

        internal static void ResetCurrentDeviceRM()
        {
            _currentDeviceRM = null;
        }
    }
}
