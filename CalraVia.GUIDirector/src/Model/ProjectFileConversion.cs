/*
 * Ties a project file extension Id to its check and managed-file conversion settings.
 */
using CalraVia.GUIDirector.Model.Conversion;

namespace CalraVia.GUIDirector.Model
{
    internal class ProjectFileConversion
    {   
        internal string ExtensionId { get; set; }
        internal CheckFile CheckFile { get; set; }
        internal ManageFiles ManageFiles { get; set; }
    }
}
