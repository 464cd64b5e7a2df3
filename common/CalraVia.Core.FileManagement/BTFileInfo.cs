using System;
using System.IO;
using CalraVia.Core.Utils;

namespace CalraVia.Core.FileManagement
{
    /// <summary>
    /// A file to transfer to or from a device: where it is, its archive password, and, for an
    /// extra file, its descriptor.
    /// </summary>
    public class BTFileInfo
    {
        /// <summary>What the file holds: a zip archive, a device configuration, or other.</summary>
        public enum BTFileType
        {
            Other,
            Zip,
            XmlFileBinaryFormat
        }

        private bool? _isExtra;

        public BTFileInfo()
        {
        }

        /// <summary>The file at fullPath; a ".zip" file is of type Zip.</summary>
        public BTFileInfo(string fullPath, string pwd)
        {
            Folder = Path.GetDirectoryName(fullPath);
            Name = Path.GetFileName(fullPath);
            Pwd = pwd;
            FileType = string.Equals(Path.GetExtension(fullPath), ".zip", StringComparison.OrdinalIgnoreCase) ? BTFileType.Zip : BTFileType.Other;
        }

        public BTFileInfo(string folder, string name, string pwd, bool isExtra)
        {
            Folder = folder;
            Name = name;
            Pwd = pwd;
            IsExtra = isExtra;
        }

        public string Folder { get; set; }
        public string Name { get; set; }
        public string Pwd { get; set; }
        public BTFileType FileType { get; set; }
        public ExtraXmlInfo ExtraXmlInfo { get; set; }

        public string FullPath
        {
            get { return Path.Combine(Folder, Name); }
        }

        /// <summary>Until set, an extra is told by its name: an .xtz or .xtr file.</summary>
        public bool IsExtra
        {
            get { return _isExtra ?? (Name != null && (Name.EndsWith(".xtz", StringComparison.OrdinalIgnoreCase) || Name.EndsWith(".xtr", StringComparison.OrdinalIgnoreCase))); }
            set { _isExtra = value; }
        }

        /// <summary>
        /// As CreateExtraXMLFileInfo(workFolder), in a work folder of its own that is removed after.
        /// </summary>
        public void CreateExtraXMLFileInfo()
        {
            string workFolder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            try
            {
                BTUtil.CreateFolder(workFolder);
                CreateExtraXMLFileInfo(workFolder);
            }
            finally
            {
                BTUtil.SafeDeleteDirectory(workFolder);
            }
        }

        /// <summary>
        /// Reads the descriptor out of the archive Folder\Name (password Pwd), extracting
        /// extra.xml into workFolder. An archive without one is not an extra.
        /// </summary>
        public void CreateExtraXMLFileInfo(string workFolder)
        {
            string descriptor = Path.Combine(workFolder, ExtraXmlInfo.FileName);
            BTUtil.SafeDeleteFile(descriptor);
            BTUtil.UnzipSingleFile(Path.Combine(Folder, Name), Pwd, workFolder, ExtraXmlInfo.FileName, false, true);
            IsExtra = File.Exists(descriptor);
            ExtraXmlInfo = IsExtra ? ExtraXmlInfo.Load(descriptor) : null;
        }
    }
}
