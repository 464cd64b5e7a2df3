/*
 * Holds static state for the whole application: the supported cultures, a lookup from culture name
 * to culture, the current UI language code, the enabled node and entity keys, and the theme
 * parser. InitApplication is the startup sequence. It prepares the folders, builds the culture
 * list and the lookup, chooses the language, adds the configuration XML to the zip content, and
 * then creates the forms and managers through AppHelper. GetCulture depends on that run. The
 * enabled-key checks need ConfigNodes and ConfigEntities to be assigned first, because nothing
 * here sets them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using calravia.WSConfig.Common.StaticManagers;
using calravia.WSConfig.Configurator.Managers;
using calravia.WSConfig.Configurator.Nodes;
using calravia.WSConfig.Configurator.Project;
using calravia.WSConfig.Configurator.Resources;
using calravia.WSConfig.Configurator.Resources.Languages;
using CalraVia.Core;
using CalraVia.Core.Utils;
using CalraVia.GUI.CommonComponents.Grids.PropertyGrids;
using CalraVia.GUI.Template.v2;

namespace calravia.WSConfig.Configurator.Utilities
{
    class GenericUtilities
    {
        #region Public Properties...
        public static List<string> ConfigNodes { set; get; }
        public static List<string> ConfigEntities { set; get; }
        public static BTThemeParser ThemeParser
        {
            //private variable
            get { return _themeParser; }
            set { _themeParser = value; }
        }
        #endregion

        #region Private Fields...

        private static BTThemeParser _themeParser = null;
        private static List<CultureInfo> _cultureList;
        private static string _appLanguage;
        private static Hashtable _cultureHT;

        #endregion

        #region internal Properties...
        internal static List<CultureInfo>  CultureList
        {
            get { return _cultureList; }
        }

        internal static string AppLanguage
        {
            get { return _appLanguage; }
            set { _appLanguage = value; }
        }
        internal static Hashtable CultureHT
        {
            get { return _cultureHT; }
        }
        #endregion

        #region internal Methods...
        internal static bool CheckIfEntityEnabled(string key)
        {
            // Uses an exact, case-sensitive match and throws if ConfigEntities was never assigned;
            // CheckIfNodeEnabled behaves the same way for ConfigNodes.
            return ConfigEntities.Exists(delegate(string e) { return e == key; });
        }
        internal static bool CheckIfNodeEnabled(string key)
        {
            return ConfigNodes.Exists(delegate(string e) { return e == key; });
        }

        /// <summary>
        /// Inits static objects
        /// </summary>
        internal static void InitApplication()
        {
            // Folders init
            AppFolderManager.InitAppFolders();
            // Culture list
            InitCultureList();
            // Must follow InitCultureList because the lookup is filled from that list.
            InitCultureHT();
            // App Language
            _appLanguage = _cultureList.Exists(cl => cl.Name == Thread.CurrentThread.CurrentUICulture.Name)  
                ? Thread.CurrentThread.CurrentUICulture.Name : Thread.CurrentThread.CurrentUICulture.Parent.Name;
            // Example: a UI culture of fr-FR is not in the list, so its parent fr is chosen; zh-CN
            // is in the list and is kept, then becomes zh_CN, the underscore form that
            // CheckLanguageAvailability also uses.
            _appLanguage = _appLanguage.Replace('-', '_');
            //// all files managementlists
            ExtraFilesManager.InitFileManagementLists();
            //// Conf Folders files added
            BTUtil.MyZipEntry zipEntry = new BTUtil.MyZipEntry(
                Path.Combine(AppFolderManager.GetFolder(FolderTypes.App), AppAttributes.ConfXml), "");
            // Adds the configuration XML from the application folder to the shared zip content
            // list.
            AppAttributes.ConfZipContent.Add(zipEntry);
            //// Application manager init
            AppHelper.InitManagers(new MainForm(), new StartMenuForm());
            BTPropertyGrid.SetWarningImage(GenericRes.warning);
        }

        internal static CultureInfo GetCulture(string name)
        {
            // Hashtable returns null for an unknown key and the as cast keeps it null, so callers
            // get null rather than an exception; keys are hyphenated culture names such as zh-CN,
            // not the underscore form of AppLanguage.
            return (CultureHT[name] as CultureInfo);
        }

        internal static bool CheckLanguageAvailability(string name)
        {
            // Hyphens become underscores before the lookup, so zh-CN and zh_CN are both checked as
            // zh_CN.
            return  AppAttributes.AppLanguages.Contains(name.Replace('-', '_'));
        }

        #endregion

        #region Private Methods...
       
        private static void InitCultureList()
        {
            // Seventeen cultures are listed here; they should stay in step with the cases in
            // GetLanguageNameFromCode.
            _cultureList = new List<CultureInfo>();
            CultureList.Add(new CultureInfo("it"));
            CultureList.Add(new CultureInfo("fr"));
            CultureList.Add(new CultureInfo("en"));
            CultureList.Add(new CultureInfo("de"));
            CultureList.Add(new CultureInfo("es"));
            CultureList.Add(new CultureInfo("nl"));
            CultureList.Add(new CultureInfo("pt"));
            CultureList.Add(new CultureInfo("ar"));
            CultureList.Add(new CultureInfo("zh-CN"));
            CultureList.Add(new CultureInfo("zh-TW"));
            CultureList.Add(new CultureInfo("el"));
            CultureList.Add(new CultureInfo("hr"));
            CultureList.Add(new CultureInfo("hu"));
            CultureList.Add(new CultureInfo("pl"));
            CultureList.Add(new CultureInfo("ru"));
            CultureList.Add(new CultureInfo("sl"));
            CultureList.Add(new CultureInfo("tr"));
        }

        private static void InitCultureHT()
        {
            _cultureHT = new Hashtable();
            foreach(CultureInfo ci in CultureList)
            {
                // Hashtable.Add throws on a duplicate key, so a culture listed twice in
                // InitCultureList would make startup fail.
                CultureHT.Add(ci.Name, ci);
            }
        }

        internal static string GetLanguageNameFromCode(string languageCode)
        {
            // Expects hyphenated codes as stored in CultureList; an underscore form such as zh_CN,
            // or any unknown code, returns an empty string.
            switch (languageCode)
            {
                case "it": return Lang.mainForm_caption_italian;
                case "fr": return Lang.mainForm_caption_french;
                case "en": return Lang.mainForm_caption_english;
                case "de": return Lang.mainForm_caption_german;
                case "es": return Lang.mainForm_caption_spanish;
                case "nl": return Lang.mainForm_caption_flemish;
                case "pt": return Lang.mainForm_caption_portuguese;
                case "ar": return Lang.mainForm_caption_arabic;
                case "zh-CN": return Lang.mainForm_caption_simplifiedChinese;
                case "zh-TW": return Lang.mainForm_caption_traditionalChinese;
                case "el": return Lang.mainForm_caption_greek;
                case "hr": return Lang.mainForm_caption_croatian;
                case "hu": return Lang.mainForm_caption_hungarian;
                case "pl": return Lang.mainForm_caption_polish;
                case "ru": return Lang.mainForm_caption_russian;
                case "sl": return Lang.mainForm_caption_slovenian;
                case "tr": return Lang.mainForm_caption_turkish;
                default: return string.Empty;
             }

        }
        #endregion

    }
}
