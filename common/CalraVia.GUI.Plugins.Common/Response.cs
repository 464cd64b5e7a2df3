namespace CalraVia.GUI.Plugins.Common
{
    /// <summary>
    /// How the user closed a plugin's dialog.
    /// </summary>
    public enum Response
    {
        Ok,
        Cancel
    }
}
