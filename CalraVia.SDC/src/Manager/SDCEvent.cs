namespace CalraVia.SDC.Manager
{
    public enum SDCMode
    {
        /// <summary>
        /// Default value, meaning no mode has been chosen.
        /// </summary>
        Undefined,
        /// <summary>
        /// IN SDC, ogni cookie ha un identificativo fisso di activity 
        /// Esempio di activity [Administrator/Jollyloader] Touch&amp;View [Administrator/MHOME]
        /// </summary>
        Static,
        /// <summary>
        /// IN SDC, ogni cookie ha un identificativo che viene settato a tempo di esecuzione 
        /// e passato come parametro all’avvio del SDC
        /// </summary>
        Dynamic,
    }



    internal enum SDCStyle
    {
        Unknown,
        SingleStep,
        Tab,
        /// <summary>
        /// Wizard is set explicitly to 4, so stored or compared numeric values must keep it there.
        /// </summary>
        Wizard = 4,
    }

    /// <summary>
    /// Returns whether the move to pageNumber may go ahead.
    /// </summary>
    internal delegate bool PageChangingEventHandler(int pageNumber);
}
