/*
 * Specialises the NOSBAD manager for PI-type devices. It builds a device info with fewer fields.
 * For uploads, it adds the exchange folder's loc.xtz to the outgoing files of the set-resources
 * pre-operation that the base method creates.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using CalraVia.Core.FileManagement;
using CalraVia.Core.Utils;
using CalraVia.GUIDirector.DataFlow;
using CalraVia.GUIDirector.Localization;
using CalraVia.GUIDirector.Model;
using CalraVia.GUIDirector.Protocol.HttpOperations;
using CalraVia.GUIDirector.Protocol.ProtocolInfos;
using CalraVia.GUIMasterCommon;
using CalraVia.Protocol.ProtocolManager.Common;
using CalraVia.Protocol.ProtocolManager.Common.Model;
using CalraVia.Protocol.ProtocolManager.BMManager.Common;
using CalraVia.Core.Exceptions;
using System.Xml.XPath;
using System.IO;

namespace CalraVia.GUIDirector.Protocol.ProtocolManagers
{
    internal class PIManager : NosbadManager
    {
        internal PIManager(DeviceAttributes deviceAttributes)
            : base(deviceAttributes)
        {
        }

        /// <summary>
        /// Unlike the base version, this copies no bootloader VID, PID or GUID, no upload info
        /// node, no command extension and no borderline version. ProtocolInformations must be a
        /// PIProtocolInfos, or the as cast leaves null and the next line throws.
        /// </summary>
        internal override SingleDeviceInfo CreateSingleDeviceInfo()
        {
            PIProtocolInfos piProtocolInfos = (DeviceAttributes.ProtocolInformations as PIProtocolInfos);

            PISingleDeviceInfo piDeviceInfo = new PISingleDeviceInfo();
            piDeviceInfo.SetDeviceCodes(null, Core.Utils.ObjectModel.FromValue(piProtocolInfos.DeviceCodeUSB), piProtocolInfos.DeviceID);
            piDeviceInfo.ObjectModels = piProtocolInfos.ObjectModelList;
            piDeviceInfo.BootloaderToolId = piProtocolInfos.BootloaderToolId;

            piDeviceInfo.ManagedFirmwareVersion = piProtocolInfos.ManagedFirmwareVersion;
            piDeviceInfo.ServicePackPassword = piProtocolInfos.ServicePackPassword;
            piDeviceInfo.ConfPwd = piProtocolInfos.ConfPwd;

            return piDeviceInfo;
        }

        internal override List<ProtocolOperationInfo> CreateProtocolOperationInfos(OperationType operationType, List<BTFileInfo> fileList, List<ExtraFileRule> extraRules)
        {
            List<ProtocolOperationInfo> retValues = base.CreateProtocolOperationInfos(operationType, fileList, extraRules);

            //Al ritorno di un'operazione di upload su PI devo riallineare
            //i path di scrittura degli xtz di ritorno
            switch (operationType)
            {
                case OperationType.Upload:
                    // First throws InvalidOperationException when the base list holds no
                    // PreOpUploadOperation, which happens whenever the base method skipped
                    // set-resources for this upload.
                    ProtocolOperationInfo protOpInfo = retValues.First((ProtocolOperationInfo op) =>
                    {
                        return op.OpCode == OperationType.PreOpUploadOperation;
                    });

                    //Step4: gestisco la provenienza del file
                    string fullPath = Directory.GetFiles(DeviceDataFlowHelper.GetExchangeFolder, "loc.xtz").First();
                    BTFileInfo xtzToUpload = new BTFileInfo(fullPath, "<extra-archive-password>");
                    xtzToUpload.CreateExtraXMLFileInfo();

                    //l'unica discrepanza col caso normale è qui: conf/loc.xtz
                    protOpInfo.FileListTx.Add(xtzToUpload);
                    break;
            }

            return retValues;
        }
    }
}
