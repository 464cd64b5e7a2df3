namespace CalraVia.Core.Utils
{
    /// <summary>
    /// A device object model: the code a device answers with, as configured (RawValue).
    /// </summary>
    public class ObjectModel
    {
        private ObjectModel(string rawValue)
        {
            RawValue = rawValue;
        }

        public string RawValue { get; private set; }

        /// <summary>The model for the configured code; null when there is none.</summary>
        public static ObjectModel FromValue(string rawValue)
        {
            return string.IsNullOrEmpty(rawValue) ? null : new ObjectModel(rawValue);
        }
    }
}
