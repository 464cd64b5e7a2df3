using System.Collections;
using System.IO;
using CalraVia.GUI.Template.v2;
using calravia.WSConfig.Common.StaticManagers;

namespace CalraVia.GUIDirector.Utilities
{
    internal static class GenericUtilities
    {
        /// <summary>The application's theme, from theme.zip beside the program; set by InitThemeParser.</summary>
        internal static BTThemeParser ThemeParser { get; private set; }

        internal static void InitThemeParser()
        {
            ThemeParser = BTThemeParser.CreateInstance(AppAttributes.SoftwareFriendlyName, AppFolderManager.CreateMyTempFolderName(), "theme.zip",
                AppFolderManager.AppDataFolder, AppFolderManager.GetFolder(FolderTypes.AppLog), (short)LogManager.GetLogLevel(), LogComponentLevels.Error);
        }

        /// <summary>The attributes the main window shows: softwareFriendlyName, brand, version, language, appLanguages.</summary>
        internal static Hashtable GetAppAttributes()
        {
            Hashtable attributes = new Hashtable();
            attributes.Add("softwareFriendlyName", AppAttributes.SoftwareFriendlyName);
            attributes.Add("brand", AppAttributes.Brand);
            attributes.Add("version", AppAttributes.Version);
            attributes.Add("language", AppAttributes.Language);
            attributes.Add("appLanguages", AppAttributes.AppLanguages);
            return attributes;
        }
    }
}
