namespace CalraVia.GalviVex.Gui
{
    /// <summary>
    /// A part of the component's control that logs through the component and is driven from the
    /// control's thread.
    /// </summary>
    internal interface IGalviVexControl
    {
        void Log(string message);
        bool GetInvokeRequired();
    }
}
