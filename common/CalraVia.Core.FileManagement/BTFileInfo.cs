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
        public BTFileInfo()
        {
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
        public bool IsExtra { get; set; }
        public ExtraXmlInfo ExtraXmlInfo { get; set; }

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
