namespace CalraVia.GUIMasterCommon
{
    /// <summary>
    /// How the configurator shows itself: one device opened at once, or a plant of devices.
    /// </summary>
    public enum GuiMasterVisualMode
    {
        MonoConfigurator,
        MultiConfigurator
    }
}
