/*
 * Describes where a conversion output goes: an optional subfolder Dir and an optional file Name
 * under a base path.
 */
using System;
using System.IO;
using CalraVia.Core.Utils;

namespace CalraVia.GUIDirector.Model.Conversion
{
    internal class OutputFile : ConversionFile
    {
        internal string Dir { get; set; }

        /// <summary>
        /// A null or empty Name means the output is a folder rather than a file.
        /// </summary>
        internal bool IsAFolder
        {
            get { return String.IsNullOrEmpty(Name); }
        }

        internal OutputFile(string id, string name) : base(id, name)
        {
        }

        internal OutputFile(string id, string name, string dir) :
            this(id, name)
        {
            Dir = dir;
        }

        /// <summary>
        /// Joins path, Dir and Name, skipping whichever is empty, and creates the subfolder only
        /// when both are set. For example, path out, Dir d and Name f give out\d\f after out\d is
        /// created.
        /// </summary>
        internal string GetOutputFileName(string path)
        {
            if (String.IsNullOrEmpty(Name) && String.IsNullOrEmpty(Dir))
            {
                return path;
            }
            if (String.IsNullOrEmpty(Name))
            {
                return Path.Combine(path, Dir);
            }
            
            if (String.IsNullOrEmpty(Dir))
            {
                return Path.Combine(path, Name);
            }
            string newFolder = Path.Combine(path, Dir);
            BTUtil.CreateFolder(newFolder);
            return Path.Combine(newFolder, Name);
        }
    }
}
