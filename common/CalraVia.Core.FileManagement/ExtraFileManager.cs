using System.Collections.Generic;
using System.IO;
using CalraVia.Core.Utils;

namespace CalraVia.Core.FileManagement
{
    /// <summary>
    /// Builds "extra" files: password-protected archives of a folder's files plus their
    /// extra.xml descriptor.
    /// </summary>
    public static class ExtraFileManager
    {
        /// <summary>
        /// Writes info as extra.xml into xmlFolder and packs it with the files directly in
        /// sourceFolder into outputFolder\&lt;Type&gt;_&lt;Id&gt;.xtr, replacing it; returns
        /// that path.
        /// </summary>
        public static string BuildExtraFile(string sourceFolder, string xmlFolder, string outputFolder, string pwd, ExtraXmlInfo info)
        {
            string descriptor = Path.Combine(xmlFolder, ExtraXmlInfo.FileName);
            info.Save(descriptor);
            List<BTUtil.MyZipEntry> entries = new List<BTUtil.MyZipEntry>();
            foreach (string file in Directory.GetFiles(sourceFolder))
            {
                if (Path.GetFileName(file) != ExtraXmlInfo.FileName)
                {
                    entries.Add(new BTUtil.MyZipEntry(file, ""));
                }
            }
            entries.Add(new BTUtil.MyZipEntry(descriptor, ""));
            string extraFile = Path.Combine(outputFolder, string.Format("{0}_{1}.xtr", info.Type, info.Id));
            BTUtil.Zip(extraFile, pwd, entries);
            return extraFile;
        }
    }
}
