using System.Windows.Forms;

namespace CalraVia.SDC
{
    /// <summary>
    /// Rappresenta il delegato dell'evento richiesta dati ad un componente
    /// </summary>
    /// <param name="arg">identificatatore del componente</param>
    /// <returns>valore rimandato dal componente</returns>
    public delegate object GetDataForControlEventHandler(object arg);

    /// <summary>
    /// Returns whether a save was possible when one is required.
    /// </summary>
    public delegate bool TrySaveRequiredEventHandler();
}
