using System.Globalization;

namespace CalraVia.Core.Resources
{
    /// <summary>
    /// Base of the application's string dictionaries: a text looked up by its key, in the current
    /// UI culture unless a culture is given.
    /// </summary>
    public abstract class TxtResourceManager
    {
        public string GetString(string name)
        {
            return GetString(name, null);
        }

        public abstract string GetString(string name, CultureInfo culture);
    }
}
