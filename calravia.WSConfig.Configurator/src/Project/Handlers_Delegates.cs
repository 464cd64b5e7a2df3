/*
 * Declares parameterless callbacks for a modified project and for populated project zones.
 */
namespace calravia.WSConfig.Configurator.Project
{
    public delegate void ProjectModifiedEventHandler();
    internal delegate void ProjectZonesPopulatedEventHandler();
}
