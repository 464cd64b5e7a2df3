using System.Globalization;

namespace CalraVia.Core.Resources
{
    /// <summary>
    /// A dictionary with the /TEXTID display: when TextID is on, every text shows its key
    /// beside it, and "NOSTRING" stands for a key the dictionary of the language lacks.
    /// </summary>
    public abstract class BTResourceManager : TxtResourceManager
    {
        public bool TextID { get; set; }

        public override string GetString(string name, CultureInfo culture)
        {
            string text = GetText(name, culture);
            if (!TextID)
            {
                return text;
            }
            return string.Format("[{0}] {1}", name, text ?? "NOSTRING");
        }

        /// <summary>
        /// The text of the key, or null when the dictionary has none.
        /// </summary>
        protected abstract string GetText(string name, CultureInfo culture);
    }
}
