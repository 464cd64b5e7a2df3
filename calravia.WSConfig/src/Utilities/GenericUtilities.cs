/*
 * Prepares the application at startup: folders, support-file lists, the log file and level, a
 * fixed set of UI cultures, and the language and right-to-left layout read from the ini file. It
 * also gives access to shared parsers. InitApplication runs these steps in order. ReadIniFile
 * needs the culture table that InitCultureList and then InitCultureHT build, and it triggers the
 * lazy creation of the theme parser. InitAppAttributes copies an XML resource embedded in a DLL
 * next to the executable into the startup folder, and RemoveAppAttributesFile deletes that copy.
 * All state is static and shared across the process.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.IO;
using System.Globalization;
using calravia.WSConfig.Common.StaticManagers;
using calravia.WSConfig.Configurator.Managers;
using CalraVia.Core.Utils;
using CalraVia.Configurators.WSConfig.NodeParser;
using System.Threading;
using CalraVia.GUI.Template.v2;
using CalraVia.GUI.Plugins.Common;
using System.Windows.Forms;

namespace calravia.WSConfig.Utilities
{
    internal class GenericUtilities
    {
        /// <summary>
        /// Stays null until InitCultureList runs, so CultureList also returns null before
        /// InitApplication.
        /// </summary>
        static List<CultureInfo> _cultureList;
        /// <summary>
        /// Keyed by CultureInfo.Name, for example "zh-CN" or "it", and built from _cultureList by
        /// InitCultureHT.
        /// </summary>
        static Hashtable _cultureHT;
        static BTThemeParser _themeParser;
        public static XmlPropertiesFileParser PropertyParser
        {
            get
            {
                // Looks up the parser from the executing assembly's folder on every access; this
                // property keeps no cached copy.
                return XmlPropertiesFileParser.GetAppParamsParserInstance(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location));
            }
        }
        public static BTConfigNodesParser ConfigNodesParser
        {
            get
            {
                return BTConfigNodesParser.GetInstance();
            }
        }
        public static BTThemeParser ThemeParser
        {
            get
            {
                if (_themeParser == null)
                {
                    // Created on first access only. The current GlobalProperties.BtESUlog is
                    // passed in at that moment. Within InitApplication, first access happens in
                    // ReadIniFile after any ini log level has been applied, so the parser receives
                    // the final level.
                    _themeParser = CalraVia.GUI.Template.v2.BTThemeParser.CreateInstance(AppAttributes.SoftwareFriendlyName,
                            AppFolderManager.GetFolder(FolderTypes.AppTempUnzip),
                            "theme.zip",
                            Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location),
                            AppFolderManager.GetFolder(FolderTypes.AppLog),
                            (short)GlobalProperties.BtESUlog, 
                            CalraVia.GUI.Template.v2.LogComponentLevels.Error);
                    // Plugins are given this same instance, so later changes such as RightToLeft
                    // are visible to them.
                    PluginManagerBase.ThemeParser = _themeParser;
                }
                return _themeParser;
            }
        }
        internal static List<CultureInfo> CultureList
        {
            get
            {
                return _cultureList;
            }
        }

        /// <summary>
        /// Order matters: folders must exist before the log file and the Config-folder ini are
        /// used, and the culture table must be built before ReadIniFile looks up the language.
        /// The /LOG level (logLevel) is set before ReadIniFile, which applies the ini level only
        /// when no level is set, and creates the theme parser.
        /// </summary>
        internal static void InitApplication(int logLevel)
        {
            //Inizializzo il nome del software
            AppFolderManager.SwFriendlyNameWithVersion = AppAttributes.SoftwareNameWithVersion;
            AppFolderManager.Brand = AppAttributes.Brand;
            AppFolderManager.InitAppFolders();
            //Inizializzo i file di supporto
            ExtraFilesManager.InitFileManagementLists();

            LogManager.CreateLogFile();
            ActivateLogs(logLevel);

            InitCultureList();
            InitCultureHT();

            ReadIniFile();
        }
        internal static CultureInfo GetCulture(string name)
        {
            // The Hashtable indexer returns null for a name not in the table, which is what the
            // fallback in ReadIniFile depends on. Calling this before InitCultureHT fails because
            // _cultureHT is still null.
            return _cultureHT[name] as CultureInfo;
        }
        static void InitCultureList()
        {
            // Each call replaces the list rather than appending to an earlier one.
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
        static void InitCultureHT()
        {
            string tempStr;
            try
            {
                // Hashtable.Add throws on a duplicate name. The catch below rethrows with every
                // name listed, as in "it | fr | en | ... ".
                _cultureHT = new Hashtable();
                foreach (CultureInfo culture in CultureList)
                {
                    _cultureHT.Add(culture.Name, culture);
                }
            }
            catch (Exception e)
            {
                tempStr = "";
                foreach (CultureInfo culture in CultureList)
                {
                    tempStr += culture.Name + " | "; 
                }
                throw new Exception("Some cultureInfo keys duplicated:\n" + tempStr, e);
            }
        }
        /// <summary>
        /// Read the Ini file, creating the default entries if missing
        /// </summary>
        static void ReadIniFile()
        {
            // The ini lives in the Config folder, which InitAppFolders must already have set up.
            IniFileManager.CreateIni(Path.Combine(AppFolderManager.GetFolder(FolderTypes.Config), AppAttributes.IniFileName));

            // Defaults are written only when an entry is missing, so values already in the ini are
            // kept.
            if (!IniFileManager.HasEntry("Localization", "Language")) 
            {
                IniFileManager.SetValue("Localization", "Language", "en");
            }
            if (!IniFileManager.HasEntry("Log", "level"))
            {
                IniFileManager.SetValue("Log", "level", "0");
            }
            
            // A level of 0 means nothing was set from the command line. For example, /LOG absent
            // and ini level "3" gives ActivateLogs(3). An ini value of "abc" fails TryParse, so
            // the level stays 0.
            if (LogManager.GetLogLevel() == 0)
            {
                if (IniFileManager.HasEntry("Log", "level"))
                {
                    string logvalue = IniFileManager.GetValue("Log", "level");
                    int logLevel;
                    if (logvalue != "0" && Int32.TryParse(logvalue, out logLevel))
                    {
                        ActivateLogs(logLevel);
                    }
                }
            }
            // The ini may store "zh_CN"; the table key is "zh-CN".
            // An unlisted language falls back to the default "en".
            Thread.CurrentThread.CurrentUICulture = GetCulture(IniFileManager.GetLanguage().Replace('_', '-')) ?? GetCulture("en");
            // This is a reference comparison on object. It works because GetCulture returns the
            // same instance that is stored in the table, so a language of "ar" selects
            // right-to-left.
            if (Thread.CurrentThread.CurrentUICulture == _cultureHT["ar"])
            {
                // This can be the first access of ThemeParser, which creates the parser at this
                // point.
                ThemeParser.RightToLeft = true;
            } else {
                ThemeParser.RightToLeft = false;
            }
        }
        
        internal static void ActivateLogs(int level)
        {
            // Stored globally before the logger is updated; ThemeParser reads this value when it
            // is created.
            GlobalProperties.BtESUlog = level;

            LogManager.SetLogLevel(level);
            // Log file parameters are set again on every level change, using the software name and
            // the AppLog folder.
            LogManager.SetLogFileParams(AppAttributes.SoftwareFriendlyName, AppFolderManager.GetFolder(FolderTypes.AppLog));
        }
        public static void InitAppAttributes()
        {
            string assemblyAttributesLocation = Path.Combine(Application.StartupPath, AppAttributes.AppParamsDllName);
            // Loads the parameters DLL from the executable's folder by its full path.
            Assembly asm = Assembly.LoadFile(assemblyAttributesLocation);
            // The resource name and the output file name are the same. GetManifestResourceStream
            // returns null if the resource is not embedded.
            Stream fileStream = asm.GetManifestResourceStream(AppAttributes.AppParamsXmlName);
            string xmlParamsLocation = Path.Combine(Application.StartupPath, AppAttributes.AppParamsXmlName);
            BTUtil.Copy(fileStream, xmlParamsLocation);
        }
        public static void RemoveAppAttributesFile()
        {
            string paramsFileLocation = Path.Combine(System.Windows.Forms.Application.StartupPath, AppAttributes.AppParamsXmlName);
            // The file is only deleted when it exists, so calling this without a prior
            // InitAppAttributes does nothing.
            if (System.IO.File.Exists(paramsFileLocation))
            {
                    BTUtil.SafeDeleteFile(paramsFileLocation);
            }
        }
    }
}
