using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;
using CalraVia.Core.Resources;
using ICSharpCode.SharpZipLib.Core;
using ICSharpCode.SharpZipLib.Zip;

namespace CalraVia.Core.Utils
{
    /// <summary>
    /// File, folder, zip and XML helpers. Zip archives are password protected (ZipCrypto) when a
    /// password is given; opening one with a wrong password throws a ZipException.
    /// </summary>
    public static class BTUtil
    {
        [Flags]
        public enum DeleteOptions
        {
            /// <summary>The files directly in the folder.</summary>
            DeleteFiles = 1,
            /// <summary>The subfolders, with their contents.</summary>
            DeleteFolders = 2,
            /// <summary>The files of the folder and of all its subfolders; the subfolders stay.</summary>
            RecursiveFiles = 4,
            /// <summary>The folder itself, with everything in it.</summary>
            DeleteFolder = 8
        }

        public enum XMLSupportedEncoding
        {
            UTF8,
            ISO88591
        }

        /// <summary>
        /// A file to put in an archive: its path on disk, and the folder inside the archive
        /// ("" for the root).
        /// </summary>
        public class MyZipEntry
        {
            public MyZipEntry(string filePath, string zipFolder)
            {
                FilePath = filePath;
                ZipFolder = zipFolder;
            }

            public string FilePath { get; private set; }
            public string ZipFolder { get; private set; }
        }

        /// <summary>
        /// Writes the stream to the file, replacing it.
        /// </summary>
        public static void Copy(Stream source, string filePath)
        {
            using (FileStream target = File.Create(filePath))
            {
                source.CopyTo(target);
            }
        }

        public static void CreateFolder(string folder)
        {
            Directory.CreateDirectory(folder);
        }

        /// <summary>
        /// Deletes the file if it exists, even when it is read-only.
        /// </summary>
        public static void SafeDeleteFile(string filePath)
        {
            if (File.Exists(filePath))
            {
                File.SetAttributes(filePath, FileAttributes.Normal);
                File.Delete(filePath);
            }
        }

        /// <summary>
        /// Deletes the folder and its contents if it exists.
        /// </summary>
        public static void SafeDeleteDirectory(string folder)
        {
            if (Directory.Exists(folder))
            {
                foreach (string file in Directory.GetFiles(folder, "*", SearchOption.AllDirectories))
                {
                    File.SetAttributes(file, FileAttributes.Normal);
                }
                Directory.Delete(folder, true);
            }
        }

        /// <summary>
        /// Empties the folder as the options say.
        /// </summary>
        internal static void ClearFolder(string folder, DeleteOptions options)
        {
            if (!Directory.Exists(folder))
            {
                return;
            }
            if ((options & DeleteOptions.DeleteFolder) != 0)
            {
                SafeDeleteDirectory(folder);
                return;
            }
            if ((options & (DeleteOptions.DeleteFiles | DeleteOptions.RecursiveFiles)) != 0)
            {
                SearchOption scope = (options & DeleteOptions.RecursiveFiles) != 0 ? SearchOption.AllDirectories : SearchOption.TopDirectoryOnly;
                foreach (string file in Directory.GetFiles(folder, "*", scope))
                {
                    SafeDeleteFile(file);
                }
            }
            if ((options & DeleteOptions.DeleteFolders) != 0)
            {
                foreach (string subFolder in Directory.GetDirectories(folder))
                {
                    SafeDeleteDirectory(subFolder);
                }
            }
        }

        /// <summary>
        /// Copies the files directly in sourceFolder that match the pattern into destFolder,
        /// replacing files of the same name.
        /// </summary>
        public static void CopyFiles(string sourceFolder, string destFolder, string pattern)
        {
            Directory.CreateDirectory(destFolder);
            foreach (string file in Directory.GetFiles(sourceFolder, pattern))
            {
                File.Copy(file, Path.Combine(destFolder, Path.GetFileName(file)), true);
            }
        }

        /// <summary>
        /// Joins character ranges into one expression that a whole text must match, e.g.
        /// "[\u0000-\u007F]" and "\u0400-\u04FF" give "^[\u0000-\u007F\u0400-\u04FF]*$".
        /// </summary>
        public static string ConvertToSingleRegExpr(List<string> ranges)
        {
            StringBuilder expression = new StringBuilder("^[");
            foreach (string range in ranges)
            {
                string inner = range.Trim();
                if (inner.StartsWith("^[") && inner.EndsWith("]*$"))
                {
                    inner = inner.Substring(1, inner.Length - 3);
                }
                expression.Append(inner.StartsWith("[") && inner.EndsWith("]") ? inner.Substring(1, inner.Length - 2) : inner);
            }
            return expression.Append("]*$").ToString();
        }

        /// <summary>
        /// Rounds a numeric text to the nearest multiple of step, e.g. ("47", 10) gives 50.
        /// </summary>
        public static int RoundValue(string value, int step)
        {
            return (int)Math.Round(int.Parse(value) / (double)step, MidpointRounding.AwayFromZero) * step;
        }

        /// <summary>
        /// Saves the document in the given encoding, with a matching XML declaration.
        /// </summary>
        public static void WriteXMLToFile(XmlDocument document, string filePath, XMLSupportedEncoding encoding, bool indent)
        {
            XmlWriterSettings settings = new XmlWriterSettings();
            settings.Encoding = encoding == XMLSupportedEncoding.ISO88591 ? Encoding.GetEncoding("ISO-8859-1") : new UTF8Encoding(false);
            settings.Indent = indent;
            using (XmlWriter writer = XmlWriter.Create(filePath, settings))
            {
                document.Save(writer);
            }
        }

        /// <summary>
        /// Packs the files directly in folder that match any of the ';'-separated patterns
        /// (e.g. "conf.xml;*.wav") into a new archive at the archive root.
        /// </summary>
        public static void Zip(string zipFilePath, string password, string folder, string patterns)
        {
            List<MyZipEntry> entries = new List<MyZipEntry>();
            List<string> added = new List<string>();
            foreach (string pattern in patterns.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
            {
                foreach (string file in Directory.GetFiles(folder, pattern.Trim()))
                {
                    if (!added.Contains(file) && !string.Equals(Path.GetFullPath(file), Path.GetFullPath(zipFilePath), StringComparison.OrdinalIgnoreCase))
                    {
                        added.Add(file);
                        entries.Add(new MyZipEntry(file, ""));
                    }
                }
            }
            Zip(zipFilePath, password, entries);
        }

        /// <summary>
        /// Packs the listed files into a new archive, each in its folder inside the archive.
        /// </summary>
        public static void Zip(string zipFilePath, string password, List<MyZipEntry> entries)
        {
            using (ZipOutputStream zip = new ZipOutputStream(File.Create(zipFilePath)))
            {
                zip.Password = string.IsNullOrEmpty(password) ? null : password;
                foreach (MyZipEntry entry in entries)
                {
                    string name = Path.GetFileName(entry.FilePath);
                    if (!string.IsNullOrEmpty(entry.ZipFolder))
                    {
                        name = entry.ZipFolder.Replace('\\', '/').TrimEnd('/') + "/" + name;
                    }
                    ZipEntry zipEntry = new ZipEntry(ZipEntry.CleanName(name));
                    zipEntry.DateTime = File.GetLastWriteTime(entry.FilePath);
                    zip.PutNextEntry(zipEntry);
                    using (FileStream source = File.OpenRead(entry.FilePath))
                    {
                        source.CopyTo(zip);
                    }
                    zip.CloseEntry();
                }
            }
        }

        /// <summary>
        /// Extracts every entry into destFolder, keeping the archive's folders and replacing
        /// existing files.
        /// </summary>
        public static void UnzipAll(string zipFilePath, string password, string destFolder)
        {
            Extract(zipFilePath, password, destFolder, delegate(string name) { return true; }, null, true, true);
        }

        /// <summary>
        /// Extracts the entry whose file name is fileName. keepPaths keeps the entry's folder
        /// inside the archive; without overwrite an existing file is left as it is.
        /// </summary>
        public static void UnzipSingleFile(string zipFilePath, string password, string destFolder, string fileName, bool keepPaths, bool overwrite)
        {
            Extract(zipFilePath, password, destFolder,
                    delegate(string name) { return string.Equals(Path.GetFileName(name), fileName, StringComparison.OrdinalIgnoreCase); },
                    null, keepPaths, overwrite);
        }

        public static void UnzipSingleFile(string zipFilePath, string password, string destFolder, string fileName)
        {
            UnzipSingleFile(zipFilePath, password, destFolder, fileName, false, true);
        }

        /// <summary>
        /// Extracts the entries whose name ends with extension (all entries when it is empty),
        /// replacing existing files.
        /// </summary>
        public static void Unzip(string zipFilePath, string password, string destFolder, string extension, bool keepPaths)
        {
            Unzip(zipFilePath, password, destFolder, null, extension, keepPaths, true);
        }

        /// <summary>
        /// Extracts the entries whose name ends with extension (all entries when it is empty),
        /// under destFileName when one is given, else under their own names.
        /// </summary>
        public static void Unzip(string zipFilePath, string password, string destFolder, string destFileName, string extension, bool keepPaths, bool overwrite)
        {
            Extract(zipFilePath, password, destFolder,
                    delegate(string name) { return string.IsNullOrEmpty(extension) || name.EndsWith(extension, StringComparison.OrdinalIgnoreCase); },
                    string.IsNullOrEmpty(destFileName) ? null : destFileName, keepPaths, overwrite);
        }

        private static void Extract(string zipFilePath, string password, string destFolder, Predicate<string> select,
                                    string destFileName, bool keepPaths, bool overwrite)
        {
            using (ZipInputStream zip = new ZipInputStream(File.OpenRead(zipFilePath)))
            {
                zip.Password = string.IsNullOrEmpty(password) ? null : password;
                byte[] buffer = new byte[4096];
                ZipEntry entry;
                while ((entry = zip.GetNextEntry()) != null)
                {
                    if (!entry.IsFile || !select(entry.Name))
                    {
                        continue;
                    }
                    string name = destFileName ?? (keepPaths ? entry.Name : Path.GetFileName(entry.Name));
                    string target = Path.Combine(destFolder, name.Replace('/', Path.DirectorySeparatorChar));
                    if (File.Exists(target) && !overwrite)
                    {
                        continue;
                    }
                    // Read in full first, so a wrong password leaves no file behind.
                    using (MemoryStream content = new MemoryStream())
                    {
                        StreamUtils.Copy(zip, content, buffer);
                        Directory.CreateDirectory(Path.GetDirectoryName(target));
                        File.WriteAllBytes(target, content.ToArray());
                    }
                }
            }
        }

        /// <summary>
        /// The text of the key from the first dictionary that has one (null dictionaries are
        /// skipped), or the key itself when none has it.
        /// </summary>
        public static string GetStringFromMultipleDictionary(string key, params TxtResourceManager[] dictionaries)
        {
            foreach (TxtResourceManager dictionary in dictionaries)
            {
                string text = dictionary == null ? null : dictionary.GetString(key);
                if (!string.IsNullOrEmpty(text))
                {
                    return text;
                }
            }
            return key;
        }
    }
}
