namespace CalraVia.Core.Utils
{
    public static class BTDefinitions
    {
        /// <summary>
        /// The password of the extra files (.xtz) exchanged with the devices; the same as the
        /// extra archive password placeholder that the project's sources carry.
        /// </summary>
        public const string XTR_FILE_PASSWORD_PROTECTION = "<extra-archive-password>";
    }
}
