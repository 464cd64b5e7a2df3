/*
 * Hands out unique integer IDs from a static registry that every caller in the process shares. An
 * ID can be reserved directly with SetBusyID, or GetNewID can generate one that skips every
 * reserved value. Clear resets both the counter and the registry.
 */
using System;
using System.Collections.Generic;
using CalraVia.Core.Exceptions;
using calravia.WSConfig.Configurator.StaticManagers;

namespace calravia.WSConfig.Configurator.Utilites
{
    class TicketManager
    {
        private static readonly object thisLock = new object();
        private static readonly List<int> usedTickets = new List<int>();
        private static int _id;

        internal static void Clear()
        {
            _id = 0;
            usedTickets.Clear();
        }
        internal static void SetBusyID(int id) 
        {
            lock (thisLock) 
            {
                // Reserving an ID that is already taken throws with idDuplicated.
                if(usedTickets.Contains(id))
                    throw new BTException((int)ErrorCodes.idDuplicated);
                usedTickets.Add(id);
            }
        }
 
        internal static int GetNewID() 
        {
            lock (thisLock)
            {
                // Example: with _id at 0 and IDs 1 and 2 reserved, the loop stops at 3.
                do
                {
                    _id++;
                }
                while (usedTickets.Contains(_id));
                // The nested lock is taken by the same thread, so it does not block.
                SetBusyID(_id);
                return _id;
            }
        }
    }
}
