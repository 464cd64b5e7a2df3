namespace CalraVia.SdcComponent.Interfaces
{
    /// <summary>
    /// Why a project XML is handed to the SDC and its components. The host (GUIDirector) passes
    /// Init, Update and Refresh; the SDC hands Init on to its components as OpenProjectAction.
    /// </summary>
    public enum SetProjectXmlAction
    {
        /// <summary>A project has been loaded into the SDC.</summary>
        Init,
        /// <summary>The project has been changed from outside (e.g. a data import).</summary>
        Update,
        /// <summary>A component has changed the project; the others follow.</summary>
        Refresh,
        /// <summary>A project has been opened: the components build their views from scratch.</summary>
        OpenProjectAction,
        NewProjectAction,
        /// <summary>As OpenProjectAction, but the controls are not redrawn.</summary>
        OpenProjectAction_loadOnly
    }
}
