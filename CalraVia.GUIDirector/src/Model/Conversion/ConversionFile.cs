/*
 * Models the files that take part in a conversion. The base type holds Id and Name, and an input
 * file may also sit inside an extra archive that is opened with a password.
 */
namespace CalraVia.GUIDirector.Model.Conversion
{
    internal class ConversionFile
    {
        internal string Id { get; set; }
        internal string Name { get; set; }

        internal ConversionFile(string id, string name)
        {
            Id = id;
            Name = name;
        }
    }

    internal class InputFile : ConversionFile
    {
        internal string Dir { get; set; }
        internal string DirPwd { get; set; }

        internal InputFile(string id, string name) : base(id, name)
        {
        }

        internal InputFile(string id, string name, string dir, string dirPwd) :
            this(id, name)
        {
            Dir = dir;
            DirPwd = dirPwd;
        }

        /// <summary>
        /// Counts as inside an extra only when both Dir and DirPwd are set; either one alone is
        /// treated as a plain file.
        /// </summary>
        internal bool IsExtra()
        {
            return DirPwd != null && Dir != null;
        }

        /// <summary>
        /// Name must not be null; true for a wildcard name such as "*.xml".
        /// </summary>
        internal bool ContainsJollyChars
        {
            get { return Name.Contains("*"); }
        }

        /// <summary>
        /// For a plain file, returns extractFolder joined with Name. Otherwise it opens the extra
        /// named by Dir in extractFolder with DirPwd, extracts its content into tmpFolder and
        /// returns the path of Name there, for example tmpFolder\data.xml.
        /// </summary>
        internal string GetInputFileName(string extractFolder, string tmpFolder)
        {
            if (!IsExtra())
            {
                return System.IO.Path.Combine(extractFolder, Name);
            }
            var info = new CalraVia.Core.FileManagement.BTFileInfo(System.IO.Path.Combine(extractFolder, Dir), DirPwd);
            info.CreateExtraXMLFileInfo();
            CalraVia.Core.FileManagement.ExtraFileManager.GetExtraContent(info, tmpFolder, DirPwd, false);
            return System.IO.Path.Combine(tmpFolder, Name);
        }
    }
}
