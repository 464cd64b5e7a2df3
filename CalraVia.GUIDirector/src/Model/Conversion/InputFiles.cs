/*
 * Holds input files keyed by Id and keeps the first file added for each Id.
 */
using System.Collections.Generic;
using System.Linq;

namespace CalraVia.GUIDirector.Model.Conversion
{
    internal class InputFiles
    {
        readonly Dictionary<string, InputFile> _inputFiles;

        internal InputFiles()
        {
            _inputFiles = new Dictionary<string, InputFile>();
        }

        internal void AddInputFile(InputFile inputFile)
        {
            // A null Id or an Id already present is ignored without notice, so the first file
            // added stays.
            if (inputFile.Id == null || _inputFiles.ContainsKey(inputFile.Id))
            {
                return;
            }
            _inputFiles.Add(inputFile.Id, inputFile);
        }

        internal List<InputFile> GetFiles
        {
            get
            {
                // Builds a new list on every call, so changing it does not change the collection.
                return _inputFiles.Values.ToList();
            }
        }

        internal InputFile GetFile(string id)
        {
            // An unknown id gives null; a null id throws ArgumentNullException from the
            // dictionary.
            if (!_inputFiles.ContainsKey(id))
            {
                return null;
            }
            return _inputFiles[id];
        }

        internal InputFile GetFirstFile()
        {
            if (GetNumberOfFiles <= 0)
            {
                return null;
            }

            // Returns the first entry in the dictionary's enumeration order; the check above gives
            // null when the collection is empty.
            return _inputFiles.First().Value;
        }

        internal int GetNumberOfFiles
        {
            get { return _inputFiles.Count; }
        }
    }
}
