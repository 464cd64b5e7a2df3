/*
 * Declares callbacks for a changed project file name, a changed project status and a modified
 * project XML.
 */
namespace calravia.WSConfig.Configurator.Managers
{
    internal delegate void ProjectFileNameChangedEventHandler(string fileName);
    internal delegate void ProjectFileStatusChangedEventHandler(ProjectStatus projectStatus);
    internal delegate void XMLModifiedEventHandler();
}
