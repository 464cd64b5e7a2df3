/*
 * Stores project file conversions keyed by extension Id, at most one conversion per Id.
 */
using System.Collections.Generic;

namespace CalraVia.GUIDirector.Model
{
    internal class ProjectFileConversions
    {
        readonly Dictionary<string, ProjectFileConversion> _prjFileConversions;

        internal ProjectFileConversions()
        {
            _prjFileConversions = new Dictionary<string, ProjectFileConversion>();
        }

        /// <summary>
        /// Returns false and keeps the existing entry when the ExtensionId is already present; a
        /// null ExtensionId throws ArgumentNullException.
        /// </summary>
        internal bool AddProjectFileConversion(ProjectFileConversion prjFileConversion)
        {
            if (!_prjFileConversions.ContainsKey(prjFileConversion.ExtensionId))
            {
                _prjFileConversions.Add(prjFileConversion.ExtensionId, prjFileConversion);
                return true;
            }
            return false;
        }

        internal ProjectFileConversion GetConversion(string extensionId)
        {
            // An unknown extension id gives null rather than throwing.
            if (!_prjFileConversions.ContainsKey(extensionId))
            {
                return null;
            }
            return _prjFileConversions[extensionId];
        }
    }
}
