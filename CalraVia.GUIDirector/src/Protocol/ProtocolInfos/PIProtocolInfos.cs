/*
 * Extends ProtocolInfos with plain settable properties for a device ID, a bootloader tool ID and
 * four password strings; it only holds values and runs no logic of its own.
 */
using CalraVia.Core.Exceptions;
using CalraVia.Core.FileManagement;
using CalraVia.GUIMasterCommon;
using CalraVia.Protocol.ProtocolManager.Common.Model;
using CalraVia.Protocol.ProtocolManager.BMManager.Common;

namespace CalraVia.GUIDirector.Protocol.ProtocolInfos
{
    internal class PIProtocolInfos : ProtocolInfos
    {
        public string DeviceID { get; set; }

        public BootLoaderId BootloaderToolId { get; set; }

        public string ConfPwd { get; set; }

        public string DefaultPwd { get; set; }

        public string ExtraPwd { get; set; }

        public string ServicePackPassword { get; set; }
    }
}
