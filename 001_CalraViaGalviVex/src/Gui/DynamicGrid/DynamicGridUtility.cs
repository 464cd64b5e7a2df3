using CalraVia.Core.Exceptions;

namespace CalraVia.GalviVex.Gui.DynamicGrid
{
    internal static class DynamicGridUtility
    {
        /// <summary>
        /// Asks the host for a new row id, unique in the whole project.
        /// </summary>
        internal static event NextRidRequiredEventHandler NextRidRequired;

        internal static int GetNumHandlerNextRidEv()
        {
            return NextRidRequired == null ? 0 : NextRidRequired.GetInvocationList().Length;
        }

        internal static string GetNextRid()
        {
            if (NextRidRequired == null)
            {
                throw new BTException("No row id provider");
            }
            return NextRidRequired();
        }
    }
}
