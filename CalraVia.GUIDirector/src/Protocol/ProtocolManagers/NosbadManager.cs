/*
 * Turns a requested operation type into the ordered list of protocol operations for a NOSBAD-type
 * device, and builds the device info object from its protocol settings.
 * CreateProtocolOperationInfos can wrap the main operation between two set-resources
 * pre-operations. For uploads and downloads it also attaches conversion tools and per-directory
 * rules, then returns the list in execution order. Both methods read the DeviceAttributes passed
 * to the constructor, and PIManager reuses them through base calls.
 */
using System;
using CalraVia.Protocol.ProtocolManager.Common.Model;
using CalraVia.Core.FileManagement;
using System.IO;
using CalraVia.Core.Utils;
using calravia.WSConfig.Common.StaticManagers;
using System.Collections.Generic;
using CalraVia.Protocol.ProtocolManager.Common;
using CalraVia.GUIDirector.Protocol.HttpOperations;
using CalraVia.Core.Exceptions;
using CalraVia.GUIDirector.Localization;
using CalraVia.GUIMasterCommon;
using System.Xml.XPath;
using CalraVia.GUIDirector.Model;
using CalraVia.GUIDirector.Protocol.ProtocolInfos;

namespace CalraVia.GUIDirector.Protocol.ProtocolManagers
{
    internal class NosbadManager : ProtocolManagerBase
    {
        internal NosbadManager(DeviceAttributes deviceAttributes)
        {
            DeviceAttributes = deviceAttributes;
        }

        /// <summary>
        /// Returns an empty list for unsupported types, otherwise one entry, or three when
        /// set-resources applies. Example: a Download with the static resources folder present
        /// yields PreOpUploadOperation, then Download, then PreOpUploadOperationWithoutResources.
        /// </summary>
        internal override List<ProtocolOperationInfo> CreateProtocolOperationInfos(OperationType operationType, List<BTFileInfo> fileList, List<ExtraFileRule> extraRules)
        {
            List<ProtocolOperationInfo> protocolOperations = new List<ProtocolOperationInfo>();

            //Step1: gestisco le pre-operazioni di setRisorse (le operazioni che precedono l'upload/download)
            string filename;
            // The extras definition decides whether this operation type needs a set-resources step
            // and, if so, supplies the resource file name through filename.
            bool isSetResourcesOperationNecessary = this.DeviceAttributes.ExtrasDefinition.IsSetResourcesMethodNeeded(operationType, out filename);
            bool operationHasSetResourcesOperation = false;

            //creo le due operazioni di set risorse che verranno aggiunte a quelle richieste di default e che precedono upload/download
            ProtocolOperationInfo setResProtocolOpInfoWithExtraWriting = null;
            ProtocolOperationInfo setResProtocolOpInfoWithoutExtraWriting = null;

            // Both the need and an existing static resources folder are required. If the folder is
            // missing, the pre-operations are skipped and only the main operation is returned.
            if (isSetResourcesOperationNecessary && Directory.Exists(DeviceAttributes.StaticResourcesFolder))
            {
                List<BTFileInfo> tempList = new List<BTFileInfo>();
                // Only the folder's existence is checked above, not the file at this path.
                string fullPath = Path.Combine(DeviceAttributes.StaticResourcesFolder, filename);

                BTFileInfo info = new BTFileInfo(fullPath, "<extra-archive-password>");
                info.CreateExtraXMLFileInfo();
                tempList.Add(info);

                //Step1.1: questa operazione comprende il file extra da inviare al dispositivo prima delle operazioni richieste
                setResProtocolOpInfoWithExtraWriting = new ProtocolOperationInfo(OperationType.PreOpUploadOperation, tempList);
                //Step1.2: questa operazione serve per imboccare il corretto flusso di operazioni senza extra da scrivere
                setResProtocolOpInfoWithoutExtraWriting = new ProtocolOperationInfo(OperationType.PreOpUploadOperationWithoutResources);

                // Steps 3 and 5 test this flag, not the two local objects, to decide whether the
                // wrapping pre-operations are added.
                operationHasSetResourcesOperation = true;
            }

            //Step2: operazioni richieste
            ProtocolOperationInfo pureProtocolOperation = null;

            //step 2.1: upload/download
            bool isUploadOperation = false;
            bool isDownloadOperation = false;

            // Connect is mapped to Identify, so both give the same operation code. Only Download,
            // Upload and UpdateFirmware carry fileList.
            switch (operationType)
            {
                case OperationType.Download:
                    pureProtocolOperation = new ProtocolOperationInfo(OperationType.Download, fileList, 5000);
                    isDownloadOperation = true;
                    break;

                case OperationType.Conf0Upload:
                    pureProtocolOperation = new ProtocolOperationInfo(OperationType.Conf0Upload);
                    // Conf0Upload is flagged as a download, so below it receives Tx conversions
                    // and Tx rules even though its operation carries no file list.
                    isDownloadOperation = true;
                    break;

                case OperationType.Connect:
                case OperationType.Identify:
                    pureProtocolOperation = new ProtocolOperationInfo(OperationType.Identify);
                    break;

                case OperationType.UpdateFirmware:
                    pureProtocolOperation = new ProtocolOperationInfo(OperationType.UpdateFirmware, fileList);
                    break;

                case OperationType.Upload:
                    isUploadOperation = true;
                    // Upload is the only case that also passes a folder, taken from
                    // AppFolderManager's download folder type.
                    pureProtocolOperation = new ProtocolOperationInfo(OperationType.Upload, fileList, 5000, AppFolderManager.GetFolder(FolderTypes.MyFileDownload));
                    break;

                default:
                    // Returning here also drops any set-resources operations prepared above, so
                    // unsupported types give an empty list even when resources are needed.
                    return new List<ProtocolOperationInfo>();
            }

            //step2.2: per ogni extra definition aggiungo le mie conversioni
            if (isUploadOperation || isDownloadOperation)
            {
                List<ExtraItemDefinitionForProtocolOperation> extras = DeviceAttributes.ExtrasDefinition.GetExtraItemDefinitionByType(operationType);
                // An upload runs Rx conversions; a Download or Conf0Upload runs Tx conversions.
                ConversionDirection convDir = isUploadOperation ? ConversionDirection.Rx : ConversionDirection.Tx;

                foreach (ExtraItemDefinitionForProtocolOperation extra in extras)
                {
                    ToolType toolType;

                    // Each extra directory gets one tool: DBConverter when the extra asks for
                    // database conversion, XmlToXml otherwise. Its conversion list is then
                    // registered in the same direction.
                    if (extra.DbConversion)
                    {
                        toolType = ToolType.DBConverter;
                    }
                    else
                    {
                        toolType = ToolType.XmlToXml;
                    }
                    pureProtocolOperation.SetExtraDirTools(extra.Dir, convDir, toolType);
                    pureProtocolOperation.SetExtraDirConversions(extra.Dir, extra.ConversionList, convDir);
                }
            }

            //step 2.2: operazioni di upload/download hanno tutte delle regole: in particolare quelle di download che hanno collegamento con il project
            if (isDownloadOperation && extraRules != null)
            {
                // Download-flagged operations register each directory's Tx action and
                // conf-dependence flag, while uploads below register only the Rx action. A null
                // rule list skips both steps.
                extraRules.ForEach(delegate(ExtraFileRule rule) { pureProtocolOperation.AddRuleTx(rule.Dir, rule.TxAction, rule.ConfDependent); });
            }

            if (isUploadOperation && extraRules != null)
            {
                extraRules.ForEach(delegate(ExtraFileRule rule) { pureProtocolOperation.AddRuleRx(rule.Dir, rule.RxAction); });
            }

            //Step3: aggiungo alla lista dei protocol info le mie operazioni di preparazione extra
            if (operationHasSetResourcesOperation)
            {
                // Order matters: the set-resources operation carrying the extra file goes before
                // the main operation, and the one without resources goes after it. PIManager finds
                // the first one by its PreOpUploadOperation code.
                protocolOperations.Add(setResProtocolOpInfoWithExtraWriting);
            }

            //Step4: aggiungo alla lista dei protocol info le mie operazioni di ritorno
            protocolOperations.Add(pureProtocolOperation);

            //Step5: aggiungo alla lista dei protocol info le mie operazioni di preparazione extra senza resources
            if (operationHasSetResourcesOperation)
            {
                protocolOperations.Add(setResProtocolOpInfoWithoutExtraWriting);
            }

            return protocolOperations;
        }

        internal override SingleDeviceInfo CreateSingleDeviceInfo()
        {
            // The as cast yields null when ProtocolInformations is not a NOSBADProtocolInfos. The
            // next member access then throws NullReferenceException.
            NOSBADProtocolInfos nosbadProtoCol = (DeviceAttributes.ProtocolInformations as NOSBADProtocolInfos);

            NOSBADSingleDeviceInfo nosbadDeviceInfo = new NOSBADSingleDeviceInfo();
            nosbadDeviceInfo.SetDeviceCodes(null, Core.Utils.ObjectModel.FromValue(nosbadProtoCol.DeviceCodeUSB), nosbadProtoCol.DeviceID);
            nosbadDeviceInfo.ObjectModels = nosbadProtoCol.ObjectModelList;

            //Step1: bootloaders info
            nosbadDeviceInfo.BootloaderVid = nosbadProtoCol.UsbVIdsPids[0].Split(new char[] { ';' })[0];
            // With a first entry "X;Y", BootloaderVid becomes "X" and BootloaderPid becomes "Y".
            // Without a ';', the index 1 access throws IndexOutOfRangeException.
            nosbadDeviceInfo.BootloaderPid = nosbadProtoCol.UsbVIdsPids[0].Split(new char[] { ';' })[1];
            nosbadDeviceInfo.BootloaderToolId = nosbadProtoCol.BootloaderToolId;
            nosbadDeviceInfo.BootloaderDeviceGuid = nosbadProtoCol.BootloaderGuid;

            //Step2: other infos
            nosbadDeviceInfo.ManagedFirmwareVersion = nosbadProtoCol.ManagedFirmwareVersion;
            // Passwords, firmware version and borderline version come from the protocol info,
            // while UploadInfoNode and DllCommandExtension are read from DeviceAttributes.
            nosbadDeviceInfo.ServicePackPassword = nosbadProtoCol.ServicePackPassword;
            nosbadDeviceInfo.ConfPwd = nosbadProtoCol.ConfPwd;
            nosbadDeviceInfo.UploadInfoNode = this.DeviceAttributes.UploadInfoNode;
            nosbadDeviceInfo.DllCommandExtension = this.DeviceAttributes.DllCommandExtension;

            nosbadDeviceInfo.BorderLineVersion = nosbadProtoCol.BorderLineVersion;

            return nosbadDeviceInfo;
        }
    }
}
