/*
 * Decides whether an operation may start for a set of devices by checking required device fields.
 * On failure it returns the localized name of the first missing field.
 */
using System.Collections.Generic;
using System.Text;


using CalraVia.GUI.PlantManager.Model;
using CalraVia.Protocol.ProtocolManager.Common.Model;
using CalraVia.GUIDirector.Localization;

namespace CalraVia.GUIDirector.Protocol
{
    internal static class ProtocolOperationChecks
    {
        internal static bool CheckIfOperationIsAllowed(OperationType operationType, List<Device> devices, out string missingParameter)
        {
            bool checkServicePack = false;

            // Only Conf0Upload requires a service pack; every other type skips that check.
            switch (operationType)
            {
                case OperationType.Conf0Upload:
                    checkServicePack = true;
                    break;
            }

            return CommonCheckIfOperationIsAllowed(devices, checkServicePack, out missingParameter);
        }

        //Metodi privati: altri casi specifici o generali
        private static bool CommonCheckIfOperationIsAllowed(List<Device> devices, bool checkServicePack, out string missingParameter)
        {
            missingParameter = null;

            bool checkMacAddress = true;
            bool checkPasswordOpen = true;

            //sono nel caso di operazioni verso singolo: verifico solo se per i parametri richiesti per l'operazione
            //è stato assegnato un valore valido. Altrimenti non mi curo dei parametri (li chiediamo in un secondo momento
            //prima di eseguire la vera operazione)
            if (devices.Count == 1)
            {
                // With exactly one device, MAC address and open password are not required here.
                // With several devices, both must be set on each one.
                checkMacAddress = false;
                checkPasswordOpen = false;
            }

            // Stops at the first failing device and returns its missing parameter. An empty list
            // passes, and a null list throws at Count.
            foreach (Device device in devices)
            {
                if (!CommonCheckIfOperationIsAllowed(device, checkMacAddress, checkPasswordOpen, checkServicePack, out missingParameter))
                {
                    return false;
                }
            }

            return true;
        }

        private static bool CommonCheckIfOperationIsAllowed(Device device, bool checkMacAddress, bool checkPasswordOpen, bool checkServicePack, out string missingParameter)
        {
            missingParameter = null;

            if (device == null)
            {
                // A null device fails with missingParameter left null, so a false result does not
                // always come with a name.
                return false;
            }

            // Checks run in the order MAC address, open password, service pack, so only the first
            // missing one is reported.
            if (checkMacAddress && string.IsNullOrEmpty(device.MacAddress))
            {
                missingParameter = Localize.GetString("macAddress");
                return false;
            }

            if (checkPasswordOpen && string.IsNullOrEmpty(device.PasswordOpen))
            {
                missingParameter = Localize.GetString("passwordOpen");
                return false;
            }

            if (checkServicePack && string.IsNullOrEmpty(device.ServicePack))
            {
                missingParameter = Localize.GetString("servicePack");
                return false;
            }

            return true;
        }
    }
}
