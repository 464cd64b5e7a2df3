/*
 * Holds managed-file entries in the order they were added.
 */
using System.Collections.Generic;

namespace CalraVia.GUIDirector.Model.Conversion
{

    internal class ManageFiles
    {
        readonly List<ManageFile> _managedFiles;

        internal List<ManageFile> GetManagedFiles
        {
            // Returns the underlying list itself, so callers can change its contents directly.
            get { return _managedFiles; }
        }

        internal ManageFiles()
        {
            _managedFiles = new List<ManageFile>();
        }

        internal void AddManagedFile(ManageFile manageFile)
        {
            _managedFiles.Add(manageFile);
        }
    }
}
