// Stand-in for the BTLocalizer module's service contracts (BTLocalizerGUI.LocalizerWCF): what the localizer hands back.
using System.Collections.Generic;

namespace BTLocalizerGUI.LocalizerWCF
{
    /// <summary>A device the language packages are chosen for, by its code.</summary>
    public class Device
    {
        public string Code { get; set; }
    }

    /// <summary>The outcome of the localizer's last call.</summary>
    public class OperationResult
    {
        public bool Success { get; set; }
        public string Message { get; set; }
        public string StackTrace { get; set; }
    }

    public class SupportedLanguage
    {
        public string Id { get; set; }
        /// <summary>The character ranges the language's texts use.</summary>
        public List<string> UnicodeRange { get; set; }
    }

    public class FileForDevice
    {
        public string Name { get; set; }
    }

    /// <summary>A language package (.lpz): a zip holding loc.xml, which describes it, and the files it gives the device.</summary>
    public class LPZFile
    {
        public string Path { get; set; }
        public string PackageID { get; set; }
        public string PackageName { get; set; }
        /// <summary>"V.R.B".</summary>
        public string PackageVersion { get; set; }
        public List<SupportedLanguage> SupportedLanguages { get; set; }
        /// <summary>The character ranges of all its languages.</summary>
        public List<string> UnicodeRangeList { get; set; }
        public IEnumerable<FileForDevice> FilesForDevice { get; set; }

        public override string ToString()
        {
            return PackageName + " " + PackageVersion;
        }
    }
}
