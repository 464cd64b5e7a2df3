using System;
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

        /// <summary>
        /// Packs the files directly in sourceFolder, with info as extra.xml, into
        /// outputFolder\&lt;Dir&gt;.xtz, replacing it; returns that path.
        /// </summary>
        public static string BuildExtraFile(string sourceFolder, string outputFolder, string pwd, ExtraXmlInfo info)
        {
            return BuildExtraFile(sourceFolder, outputFolder, pwd, info, false, false, "*");
        }

        /// <summary>The extra of the folder dir (its name and folder both dir).</summary>
        public static string BuildExtraFile(string sourceFolder, string outputFolder, string pwd, string dir)
        {
            return BuildExtraFile(sourceFolder, outputFolder, pwd, new ExtraXmlInfo { Name = dir, Dir = dir });
        }

        /// <summary>
        /// As BuildExtraFile(sourceFolder, outputFolder, pwd, info), packing the files that match
        /// the pattern; with subFolders those of the sub-folders too, under their folder; with
        /// deleteSources the packed files are deleted.
        /// </summary>
        public static string BuildExtraFile(string sourceFolder, string outputFolder, string pwd, ExtraXmlInfo info, bool subFolders, bool deleteSources, string pattern)
        {
            string extraFile = Path.Combine(outputFolder, info.Dir + ".xtz");
            string xmlFolder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            List<BTUtil.MyZipEntry> entries = new List<BTUtil.MyZipEntry>();
            foreach (string file in Directory.GetFiles(sourceFolder, pattern, subFolders ? SearchOption.AllDirectories : SearchOption.TopDirectoryOnly))
            {
                string folder = Path.GetDirectoryName(file).Substring(sourceFolder.TrimEnd(Path.DirectorySeparatorChar).Length).TrimStart(Path.DirectorySeparatorChar);
                if (Path.GetFileName(file) != ExtraXmlInfo.FileName && Path.GetFullPath(file) != Path.GetFullPath(extraFile))
                {
                    entries.Add(new BTUtil.MyZipEntry(file, folder));
                }
            }
            try
            {
                BTUtil.CreateFolder(xmlFolder);
                info.Save(Path.Combine(xmlFolder, ExtraXmlInfo.FileName));
                entries.Add(new BTUtil.MyZipEntry(Path.Combine(xmlFolder, ExtraXmlInfo.FileName), ""));
                BTUtil.Zip(extraFile, pwd, entries);
            }
            finally
            {
                BTUtil.SafeDeleteDirectory(xmlFolder);
            }
            if (deleteSources)
            {
                entries.ForEach(entry => BTUtil.SafeDeleteFile(entry.FilePath));
            }
            return extraFile;
        }

        /// <summary>The descriptor of the extra file.</summary>
        public static ExtraXmlInfo GetExtraXmlInfo(string pwd, string extraFile)
        {
            BTFileInfo info = new BTFileInfo(extraFile, pwd);
            info.CreateExtraXMLFileInfo();
            return info.ExtraXmlInfo;
        }

        /// <summary>
        /// Extracts the extra's files into destFolder, keeping their folders; extra.xml only with
        /// withDescriptor.
        /// </summary>
        public static void GetExtraContent(BTFileInfo extra, string destFolder, string pwd, bool withDescriptor)
        {
            BTUtil.CreateFolder(destFolder);
            BTUtil.UnzipAll(extra.FullPath, pwd, destFolder);
            if (!withDescriptor)
            {
                BTUtil.SafeDeleteFile(Path.Combine(destFolder, ExtraXmlInfo.FileName));
            }
        }
    }
}
