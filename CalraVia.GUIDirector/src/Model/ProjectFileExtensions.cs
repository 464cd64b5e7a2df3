/*
 * Stores project file extensions by Id. It builds a file-dialog filter from their names and maps a
 * file name back to the extension Ids whose name matches its extension.
 */
using System.Linq;
using System.Collections.Generic;
using System.IO;

namespace CalraVia.GUIDirector.Model
{
    internal class ProjectFileExtensions
    {
        readonly Dictionary<string, ProjectFileExtension> _prjFileExtensions;

        internal ProjectFileExtensions()
        {
            _prjFileExtensions = new Dictionary<string, ProjectFileExtension>();
        }

        internal bool AddProjectFileExtension(ProjectFileExtension prjFileExtension)
        {
            // A duplicate Id returns false and leaves the first entry in place.
            if (!_prjFileExtensions.ContainsKey(prjFileExtension.Id))
            {
                _prjFileExtensions.Add(prjFileExtension.Id, prjFileExtension);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Joins the distinct names, in enumeration order, as *.name entries separated by ';'. For
        /// example, names prj, cfg and prj give "*.prj;*.cfg", and with no extensions the result is
        /// an empty string.
        /// </summary>
        internal string GetExtensionsForDialog()
        {
            IEnumerable<string> resNames = _prjFileExtensions.Values.Select(extension => extension.Name);
            IEnumerable<string> distinct = resNames.ToList().Distinct();
            string resul = string.Empty;
            foreach (string s in distinct)
            {
                string toAdd = string.Format("*.{0}", s);
                if (string.IsNullOrEmpty(resul))
                {
                    resul = toAdd;
                }
                else
                {
                    resul = string.Format("{0};{1}", resul, toAdd);
                }
            }
            return resul;
        }

        /// <summary>
        /// Several extensions may share a Name, so more than one Id can come back. The match is
        /// case-sensitive: "a.prj" matches Name prj but "a.PRJ" does not.
        /// </summary>
        internal List<string> GetExtensionIdsByFileName(string fileName)
        {
            try
            {
                // A null or empty name, a name without an extension and any exception all give an
                // empty list rather than an error.
                if (string.IsNullOrEmpty(fileName))
                {
                    return new List<string>();
                }
                string fileExtension = Path.GetExtension(fileName);
                return _prjFileExtensions.Values
                    .Where(extension => fileExtension.Equals("." + extension.Name))
                    .Select(extension => extension.Id)
                    .ToList();
            }
            catch
            {
                return new List<string>();
            }
        }

        internal ProjectFileExtension GetExtension(string extensionId)
        {
            // An unknown extension id gives null rather than throwing.
            if (!_prjFileExtensions.ContainsKey(extensionId))
            {
                return null;
            }
            return _prjFileExtensions[extensionId];
        }
    }
}
