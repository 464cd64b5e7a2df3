using System;
using System.Collections.Generic;
using System.IO;

namespace calravia.WSConfig.Common.StaticManagers
{
    /// <summary>
    /// The application's ini file (app.ini): "[Section]" lines followed by "key=value" lines.
    /// Sections and keys match without regard to case.
    /// </summary>
    public static class IniFileManager
    {
        private const string LanguageSection = "Localization";
        private const string LanguageKey = "Language";

        private static string _iniFile;

        /// <summary>
        /// Uses the ini file at path from now on, creating it empty when it is missing.
        /// </summary>
        public static void CreateIni(string path)
        {
            _iniFile = path;
            if (!File.Exists(path))
            {
                File.WriteAllText(path, string.Empty);
            }
        }

        public static bool HasEntry(string section, string key)
        {
            return GetValue(section, key) != null;
        }

        /// <summary>
        /// The value of the key, or null when the section has no such key.
        /// </summary>
        public static string GetValue(string section, string key)
        {
            List<string> lines = new List<string>(File.ReadAllLines(_iniFile));
            int index = FindKey(lines, section, key);
            return index < 0 ? null : lines[index].Substring(lines[index].IndexOf('=') + 1).Trim();
        }

        /// <summary>
        /// Sets the key, adding the key or the section where missing, and saves the file.
        /// </summary>
        public static void SetValue(string section, string key, string value)
        {
            List<string> lines = new List<string>(File.ReadAllLines(_iniFile));
            string entry = key + "=" + value;
            int index = FindKey(lines, section, key);
            if (index >= 0)
            {
                lines[index] = entry;
            }
            else
            {
                int sectionIndex = lines.FindIndex(delegate(string l) { return IsSection(l, section); });
                if (sectionIndex < 0)
                {
                    lines.Add("[" + section + "]");
                    lines.Add(entry);
                }
                else
                {
                    lines.Insert(sectionIndex + 1, entry);
                }
            }
            File.WriteAllLines(_iniFile, lines.ToArray());
        }

        /// <summary>
        /// The language code stored in [Localization] Language, e.g. "en" or "zh_CN".
        /// </summary>
        public static string GetLanguage()
        {
            return GetValue(LanguageSection, LanguageKey);
        }

        public static void SetLanguage(string languageCode)
        {
            SetValue(LanguageSection, LanguageKey, languageCode);
        }

        private static bool IsSection(string line, string section)
        {
            return string.Equals(line.Trim(), "[" + section + "]", StringComparison.OrdinalIgnoreCase);
        }

        private static int FindKey(List<string> lines, string section, string key)
        {
            bool inSection = false;
            for (int i = 0; i < lines.Count; i++)
            {
                string line = lines[i].Trim();
                if (line.StartsWith("["))
                {
                    inSection = IsSection(line, section);
                }
                else if (inSection && line.Contains("=")
                         && string.Equals(line.Substring(0, line.IndexOf('=')).Trim(), key, StringComparison.OrdinalIgnoreCase))
                {
                    return i;
                }
            }
            return -1;
        }
    }
}
