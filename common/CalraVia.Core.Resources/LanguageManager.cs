/*
 * Finds a module's string table file and loads it into an in-memory lookup whose texts
 * BTResourceManager's GetString returns or wraps for the TextID display.
 */
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace CalraVia.Core.Resources
{
    /// <summary>
    /// Loads a module's string table for a language: the text file
    /// &lt;dllPath&gt;\&lt;resName&gt;\&lt;stringsName&gt;.txt, one "key=text" a line. A language without a
    /// table of its own gets the English one.
    /// </summary>
    public static class LanguageManager
    {
        private const string _defaultLangCode = "en";

        public static TxtResourceManager InitLanguage(string resName, string stringsName, string langCode, string dllPath)
        {
            string file = Path.Combine(Path.Combine(dllPath, resName), stringsName + ".txt");
            // The fallback applies only when the name ends in '.' plus the language code, e.g.
            // "Strings.de" with "de"; whether the English file exists is not checked.
            if (!File.Exists(file) && stringsName.EndsWith("." + langCode))
            {
                // Cuts off the code and appends "en": "Strings.de" (10 characters) minus 2 gives
                // "Strings.", then "Strings.en".
                string defaultName = stringsName.Substring(0, stringsName.Length - langCode.Length) + _defaultLangCode;
                file = Path.Combine(Path.Combine(dllPath, resName), defaultName + ".txt");
            }
            return new TextTable(file);
        }

        private class TextTable : BTResourceManager
        {
            private readonly Dictionary<string, string> _texts = new Dictionary<string, string>();

            public TextTable(string file)
            {
                foreach (string line in File.ReadAllLines(file))
                {
                    int separator = line.IndexOf('=');
                    // Lines without '=' or starting with it are skipped; the key is trimmed but
                    // the text is not, and a repeated key keeps its last text.
                    if (separator > 0)
                    {
                        _texts[line.Substring(0, separator).Trim()] = line.Substring(separator + 1);
                    }
                }
            }

            protected override string GetText(string name, CultureInfo culture)
            {
                string text;
                // The culture is ignored, and null for an absent key lets BTResourceManager show
                // NOSTRING.
                return _texts.TryGetValue(name, out text) ? text : null;
            }
        }
    }
}
