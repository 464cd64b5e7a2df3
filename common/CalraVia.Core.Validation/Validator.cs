using System;
using System.Text.RegularExpressions;

namespace CalraVia.Core.Validation
{
    /// <summary>
    /// Format rules for the values the user types in.
    /// </summary>
    public static class Validator
    {
        /// <summary>
        /// A description: any text without control characters and without &lt; &gt; &amp; " \,
        /// which the device's pages cannot show.
        /// </summary>
        public static bool CheckGenericDescription(string text)
        {
            return text != null && !Regex.IsMatch(text, "[\\p{Cc}<>&\"\\\\]");
        }

        public static bool CheckEmail(string text)
        {
            return text != null && Regex.IsMatch(text, "^[^@\\s]+@[^@\\s]+\\.[^@\\s.]+$");
        }

        /// <summary>
        /// A whole number from min to max.
        /// </summary>
        public static bool CheckNumericValue(string text, ulong min, ulong max)
        {
            ulong value;
            return ulong.TryParse(text, out value) && value >= min && value <= max;
        }

        /// <summary>
        /// Two whole numbers, the first not above the second.
        /// </summary>
        public static bool CheckIfValidInterval(string lower, string upper)
        {
            ulong low, high;
            return ulong.TryParse(lower, out low) && ulong.TryParse(upper, out high) && low <= high;
        }

        /// <summary>
        /// The device's OPEN password: digits only, four at least.
        /// </summary>
        public static bool CheckOpenPassword(string text)
        {
            return text != null && Regex.IsMatch(text, "^[0-9]{4,}$");
        }

        /// <summary>
        /// Letters, digits, spaces, '-', '_' and '.'.
        /// </summary>
        public static bool CheckProjectName(string text)
        {
            return text != null && Regex.IsMatch(text, "^[\\p{L}\\p{N} _.\\-]+$");
        }

        /// <summary>
        /// An absolute network address such as http://host/path.
        /// </summary>
        public static bool CheckUrl(string text)
        {
            Uri uri;
            return Uri.TryCreate(text, UriKind.Absolute, out uri) && !uri.IsFile && uri.Host.Length > 0;
        }
    }
}
