/*
 * Turns a BTEsu device's attributes into the objects the protocol layer runs on, and moves project
 * data to and from the zipped conf.xml that the device exchanges. The constructor stores the
 * DeviceAttributes that the instance methods read. CreateSingleDeviceInfo builds a BTESU2 or
 * BTESU3 device info, and CreateProtocolOperationInfos wraps a requested operation in a single
 * ProtocolOperationInfo. On download, the project is converted to XML, written as conf.xml and
 * zipped together with the extra project files. On upload, conf.zip is unzipped, and conf.xml is
 * either converted back through the device's Conf2Prj file or loaded as it is. Each temporary
 * folder is deleted in a finally block, so the cleanup also runs when a step throws or returns
 * early.
 */
using CalraVia.GUIDirector.DataFlow;
using CalraVia.GUIMasterCommon;
using CalraVia.Core.Utils;
using calravia.WSConfig.Common.StaticManagers;
using CalraVia.GUIDirector.Localization;
using CalraVia.GUIDirector.Protocol.ProtocolInfos;
using CalraVia.Protocol.ProtocolManager;
using CalraVia.Protocol.ProtocolManager.Common.Model;
using CalraVia.Core.FileManagement;
using CalraVia.Core.Exceptions;
using CalraVia.Protocol.ProtocolManager.Model;
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using CalraVia.Converters.XmlToXml;
using CalraVia.Core.Resources;
using CalraVia.Protocol.ProtocolManager.Common;


namespace CalraVia.GUIDirector.Protocol.ProtocolManagers
{
    internal class BTEsuManager : ProtocolManagerBase
    {
        internal BTEsuManager(DeviceAttributes deviceAttributes)
        {
            // Instance overrides read this object. CreateSingleDeviceInfo expects its
            // ProtocolInformations to be a BTEsuProtocolInfos and its Protocol to be BTEsu2 or
            // BTEsu3.
            DeviceAttributes = deviceAttributes;
        }

        internal override SingleDeviceInfo CreateSingleDeviceInfo()
        {
            // The as cast yields null when ProtocolInformations is of another type, and every read
            // below depends on it.
            BTEsuProtocolInfos btEsuProtocolInfos = DeviceAttributes.ProtocolInformations as BTEsuProtocolInfos;
            BTESUBaseDeviceInfo btesu = null;
            // Only BTEsu2 and BTEsu3 produce a device info. The assignments that follow rely on
            // one of these two cases.
            switch (DeviceAttributes.Protocol)
            {
                case ManagedProtocolProvider.BTEsu2:
                    btesu = new BTESU2SingleDeviceInfo();
                    break;
                case ManagedProtocolProvider.BTEsu3:
                    btesu = new BTESU3SingleDeviceInfo();
                    break;
            }

            btesu.BTESU2Ver = btEsuProtocolInfos.Btesu2Ver;
            btesu.ManagedFirmwareVersion = btEsuProtocolInfos.ManagedFirmwareVersion;
            btesu.RequestUploadVer = btEsuProtocolInfos.RequestUploadVer;
            btesu.UsbVidsPids = btEsuProtocolInfos.UsbVIdsPids;
            btesu.WatershedVer = btEsuProtocolInfos.WatershedVer;
            btesu.BorderLineVersion = btEsuProtocolInfos.BorderLineVersion;
            // The single configured custom check is wrapped in an array of one element, for
            // example 3 becomes { 3 }.
            btesu.CustomChecks = new int[] { btEsuProtocolInfos.CustomCheck };
            // The reference is assigned, so the device info and the protocol infos share one
            // dictionary.
            btesu.CustomChecksParameters = btEsuProtocolInfos.CustomChecksParameters;

            // Restore files come from the device's CfgRestoreFolder, together with a fixed name
            // argument and the application's project password.
            btesu.SetCfgRestoreFiles(DeviceAttributes.CfgRestoreFolder,
                                        "btxtrpsw",
                                        AppAttributes.ProjectPassword, true);
            // The Ethernet and USB device codes are converted to ObjectModel values before being
            // stored alongside the device ID.
            btesu.SetDeviceCodes(ObjectModel.FromValue(btEsuProtocolInfos.DeviceCodeEthOpen),
                                    ObjectModel.FromValue(btEsuProtocolInfos.DeviceCodeUSB),
                                    btEsuProtocolInfos.DeviceID);
            btesu.ObjectModels = btEsuProtocolInfos.ObjectModelList;
            btesu.SetPasswords(btEsuProtocolInfos.ConfPwd, btEsuProtocolInfos.ServicePackPassword,
                                btEsuProtocolInfos.Ftp_user_uploadCfg, btEsuProtocolInfos.Ftp_pwd_uploadCfg,
                                btEsuProtocolInfos.Ftp_user_downloadCfg, btEsuProtocolInfos.Ftp_pwd_downloadCfg,
                                btEsuProtocolInfos.Ftp_user_updateFw, btEsuProtocolInfos.Ftp_pwd_updateFw,
                                btEsuProtocolInfos.Ftp_user_ConfRecovery, btEsuProtocolInfos.Ftp_pwd_ConfRecovery,
                                btEsuProtocolInfos.Ftp_user_UpdateRecovery, btEsuProtocolInfos.Ftp_pwd_UpdateRecovery);

            // BTESU2 takes all seven USB and serial tuning values, and BTESU3 takes only the two
            // reboot delays. In both calls RetryDelayOnReboot comes before RebootMinDelay, so the
            // argument order must match the receiving methods.
            if (btesu is BTESU2SingleDeviceInfo)
                (btesu as BTESU2SingleDeviceInfo).SetTuningParameters(btEsuProtocolInfos.UsbSerialTransferResultTimeoutFactor,
                                                            btEsuProtocolInfos.UsbSerialDefaultReadTimeout,
                                                            btEsuProtocolInfos.UsbSerialTxDelay,
                                                            btEsuProtocolInfos.RetryDelayOnReboot,
                                                            btEsuProtocolInfos.RebootMinDelay,
                                                            btEsuProtocolInfos.SerialOpenPortRetry,
                                                            btEsuProtocolInfos.SerialOpenPortDelayOnRetry);
            else if (btesu is BTESU3SingleDeviceInfo)
                (btesu as BTESU3SingleDeviceInfo).SetTuningParameters(btEsuProtocolInfos.RetryDelayOnReboot,
                                                            btEsuProtocolInfos.RebootMinDelay);

            // Only BTESU3 gets the RNDIS subnet address, mask and host address.
            if (btesu is BTESU3SingleDeviceInfo)
                (btesu as BTESU3SingleDeviceInfo).SetRNDISData(btEsuProtocolInfos.SubnetworkAddress,
                                                               btEsuProtocolInfos.SubnetworkNetMask,
                                                                  btEsuProtocolInfos.SubnetworkHostAddress);


            return btesu;

        }
        
        /// <summary>
        /// Always returns a list holding exactly one operation info. extraRules may be null for
        /// Upload and Download, where no rules are added. UpdateFirmware and ShowModbusChannel
        /// store it as given, including null.
        /// </summary>
        internal override List<ProtocolOperationInfo> CreateProtocolOperationInfos(OperationType operationType,
                                                                  List<BTFileInfo> fileList, List<ExtraFileRule> extraRules)
        {
            ProtocolOperationInfo res;
            switch (operationType)
            {
                case OperationType.Upload:
                    // Upload passes the value 5 * 1000 = 5000 and sends received files to the
                    // application's UploadedFiles folder.
                    res = new ProtocolOperationInfo(OperationType.Upload, fileList, 5 * 1000);
                    res.CodeBaseForUploadedFiles = AppFolderManager.GetFolder(FolderTypes.UploadedFiles);
                    // Each extra rule becomes a receive rule built from its Dir and RxAction.
                    if (extraRules != null)
                        extraRules.ForEach(rule => res.AddRuleRx(rule.Dir, rule.RxAction));
                    break;
                case OperationType.Exec:
                    res = new ProtocolOperationInfo(OperationType.Exec);
                    break;
                case OperationType.Download:
                    res = new ProtocolOperationInfo(OperationType.Download, fileList, 5 * 1000);
                    // Each extra rule becomes a transmit rule built from Dir, TxAction and
                    // ConfDependent.
                    if (extraRules != null)
                        extraRules.ForEach(rule => res.AddRuleTx(rule.Dir, rule.TxAction, rule.ConfDependent));
                    break;
                case OperationType.Connect:
                    res = new ProtocolOperationInfo(OperationType.Connect);
                    break;
                case OperationType.UpdateFirmware:
                    // No 5000 value is passed here, and the rule list is attached whole instead of
                    // being added rule by rule.
                    res = new ProtocolOperationInfo(OperationType.UpdateFirmware, fileList);
                    res.XtrFilesRulesTx = extraRules;
                    break;
                case OperationType.ShowModbusChannel:
                    res = new ProtocolOperationInfo(OperationType.ShowModbusChannel, fileList);
                    res.XtrFilesRulesTx = extraRules;
                    break;
                default:
                    // Exec and Connect carry no files. Any operation type not listed above throws
                    // NotSupportedException.
                    throw new System.NotSupportedException();
            }

            return new List<ProtocolOperationInfo>() { res };
        }
        
        internal override void ExecPrjConversionForDownload(DeviceDataFlowHelper deviceDataFlowHelper, string tmpFolder,
            out BTFileInfo projectFileInfo)
             {
                 XmlDocument converterResultDoc;
                 // The project is first converted to an XmlDocument, which is then written out as
                 // conf.xml.
                 ConvertProjectForDownload(deviceDataFlowHelper, out converterResultDoc);

                 // A subfolder named after a random non-negative int, such as tmpFolder\12345,
                 // keeps this download's files apart from other content of tmpFolder.
                 string dir = Path.Combine(tmpFolder, new Random().Next().ToString());
                 BTUtil.CreateFolder(dir);

                 string confFile = Path.Combine(dir, "conf.xml");
                 BTUtil.WriteXMLToFile(converterResultDoc, confFile, BTUtil.XMLSupportedEncoding.UTF8, false);

                 string extraPrjDir = Path.Combine(deviceDataFlowHelper.GetWorkingFolder, deviceDataFlowHelper.GetProjectExtraDir);

                 // Every file from the project's extra folder is placed next to conf.xml so that
                 // the zip below picks it up.
                 BTUtil.CopyFiles(extraPrjDir, dir, "*.*");

                 // extra.xml is removed before zipping, so it is the only extra file left out of
                 // conf.zip.
                 BTUtil.SafeDeleteFile(Path.Combine(dir, "extra.xml"));

                 string outZip = Path.Combine(dir, "conf.zip");
                 // Packs every file now in the subfolder into conf.zip, using the same fixed
                 // string argument as the other zip and unzip calls in this class.
                 BTUtil.Zip(outZip, "calravia", dir, "*.*");

                 projectFileInfo = new BTFileInfo(outZip, "calravia");
                 projectFileInfo.CreateExtraXMLFileInfo();
        }

        /// <summary>
        /// Splits the download file list: the item whose extra XML Dir equals the project XML dir
        /// is held back, and all other items go into newFileListTx. If several items match, the
        /// last one wins. Returns false when no project item exists or project.xml was not written.
        /// In that case newFileListTx still holds the other items but no conf.zip. On success,
        /// conf.zip is written to outputFolder and appended to the list.
        /// </summary>
        [Obsolete]
        internal static bool CreateConfZip(DeviceDataFlowHelper deviceDataFlowHelper, string outputFolder, out List<BTFileInfo> newFileListTx)
        {
            List<BTFileInfo> prjTx = deviceDataFlowHelper.GetBTFileInfoListForDownload();
            DeviceAttributes dev = deviceDataFlowHelper.GetDeviceAttributes();

            string tmpDir = AppFolderManager.CreateMyTempFolderName();
            string tmpPrj = Path.Combine(tmpDir, "project.xml");
            string tmpConf = Path.Combine(tmpDir, "conf.xml");
            string destinationConf = Path.Combine(outputFolder, "conf.zip");
            
            BTFileInfo prjInfoTx = null;
            try
            {
                Directory.CreateDirectory(tmpDir);
                newFileListTx = new List<BTFileInfo>();

                foreach (BTFileInfo item in prjTx)
                {
                    if (item.ExtraXmlInfo.Dir.Equals(dev.ExtrasDefinition.ProjectDefinition.ProjectXmlDir))
                        prjInfoTx = item;
                    else
                        newFileListTx.Add(item);
                }

                XmlDocument _converterResultDoc;

                ConversionsRunner.ExecTxtConversionForDownload(deviceDataFlowHelper, dev, out _converterResultDoc);

                _converterResultDoc.Save(tmpPrj);

                if (prjInfoTx == null)
                    return false;

                bool isOk = File.Exists(tmpPrj);

                if (!isOk)
                    return false;



                // When the device folder contains a Prj2Conf conversion file, its first output
                // becomes conf.xml. Otherwise project.xml is copied as conf.xml without changes.
                string conversionFileName = Path.Combine(dev.DeviceFolder, dev.Prj2ConfFileName);

                if (File.Exists(conversionFileName))
                {
                    Converter converter = new Converter();
                    converter.Init(tmpPrj, conversionFileName, Localize.ApplicationResourceManager);

                    List<BTFileInfo> convList = converter.Convert();

                    File.Copy(convList[0].FullPath, tmpConf);
                }
                else
                    File.Copy(tmpPrj, tmpConf);

                 
                // Only conf.xml is packed, and project.xml stays out of the zip.
                BTUtil.Zip(destinationConf, "calravia", tmpDir, "conf.xml");

                BTFileInfo fiConf = new BTFileInfo(destinationConf, "calravia");
                fiConf.CreateExtraXMLFileInfo();

                newFileListTx.Add(fiConf);

                return true;
            }
            finally
            {
                // Runs on the early false returns as well, so tmpDir never outlives the call.
                // conf.zip lives in outputFolder and is kept.
                BTUtil.SafeDeleteDirectory(tmpDir);
            }
        }

        /// <summary>
        /// Follows the same pipeline as CreateConfZip without touching any file list: the project
        /// is converted to XML, mapped through Prj2Conf when that file exists, and only conf.xml is
        /// zipped. The zip goes to a random subfolder of outputFolder, which survives the deletion
        /// of tmpDir.
        /// </summary>
        [Obsolete]
        internal static void ExecProjectConversionForDownload(DeviceDataFlowHelper deviceDataFlowHelper, DeviceAttributes deviceAttributes, string outputFolder, out BTFileInfo projectFileInfo)
        {
            string tmpDir = AppFolderManager.CreateMyTempFolderName();
            string tmpPrj = Path.Combine(tmpDir, "project.xml");
            string tmpConf = Path.Combine(tmpDir, "conf.xml");

            //----------------------------------------------
            //  Create a temp folder
            //----------------------------------------------
            try
            {
                Directory.CreateDirectory(tmpDir);
                XmlDocument _converterResultDoc;
                //----------------------------------------------
                //  Perform conversion from txt2xml
                //----------------------------------------------
                ConversionsRunner.ExecTxtConversionForDownload(deviceDataFlowHelper, deviceAttributes, out _converterResultDoc);
                //----------------------------------------------
                //  Save project.xml 
                //----------------------------------------------
                _converterResultDoc.Save(tmpPrj);

                string conversionFileName = Path.Combine(deviceAttributes.DeviceFolder, deviceAttributes.Prj2ConfFileName);
                ////----------------------------------------------
                ////  Perform conversion from prj >> conf
                ////----------------------------------------------
                if (File.Exists(conversionFileName))
                {
                    Converter converter = new Converter();
                    converter.Init(tmpPrj, conversionFileName, Localize.ApplicationResourceManager);

                    List<BTFileInfo> convList = converter.Convert();

                    // Only the first file produced by the converter is used as conf.xml.
                    File.Copy(convList[0].FullPath, tmpConf);
                }
                else
                    File.Copy(tmpPrj, tmpConf);



                ////----------------------------------------------
                ////  Create a subfolder for the next zip file
                ////----------------------------------------------


                string subFolder = Path.Combine(outputFolder, new Random().Next().ToString());
                BTUtil.CreateFolder(subFolder);


                //----------------------------------------------
                //  Create the zip file
                //----------------------------------------------
                string outputFileZIP = Path.Combine(subFolder, "conf.zip");
                BTUtil.Zip(outputFileZIP, "calravia", tmpDir, "conf.xml");

                projectFileInfo = new BTFileInfo(outputFileZIP, "calravia");
                projectFileInfo.CreateExtraXMLFileInfo();
            }
            finally
            {
                BTUtil.SafeDeleteDirectory(tmpDir);
            }

        }

        /// <summary>
        /// Returns false with prj null for a file that is not a zip. For a zip, prj comes from the
        /// Conf2Prj conversion when that succeeds, or else from the raw conf.xml. Any other failure
        /// surfaces as a BTException.
        /// </summary>
        private static bool ExtractProjectXmlFromConfZip(BTFileInfo conf, out XmlDocument prj, DeviceAttributes deviceAttributes)
        {
            prj = null;

            if (conf.FileType != BTFileInfo.BTFileType.Zip)
                return false;

            string tmpDir = null;
            // Keeps drawing names until one is non-empty and does not exist yet, so the unzip
            // never lands in a folder that already exists.
            while (String.IsNullOrEmpty(tmpDir) || Directory.Exists(tmpDir))
                tmpDir = AppFolderManager.CreateMyTempFolderName();

            try
            {
                BTUtil.CreateFolder(tmpDir);
                BTUtil.Unzip(conf.FullPath, "calravia", tmpDir, string.Empty, false);
                string fullFileName = Path.Combine(tmpDir, "conf.xml");

                XmlDocument convertedPrj_xmlDoc;
                // A false result covers both a missing Conf2Prj file and a conversion that
                // produced no files. Either way, the raw conf.xml is loaded instead.
                bool converted = ExecXmlConversionForUpload(deviceAttributes, fullFileName, out convertedPrj_xmlDoc);
                if (converted)
                {
                    prj = convertedPrj_xmlDoc;
                }
                else
                {
                    prj = new XmlDocument();
                    prj.Load(fullFileName);
                }

                return true;
            }
            catch (Exception ex)
            {
                // A BTException passes through unchanged. Any other exception is replaced by the
                // localized conversion error, and its own message is dropped.
                if (ex is BTException)
                    throw ex;

                throw new BTException(Localize.GetString("err.UnableConvertConf2Prj"));
            }
            finally
            {
                BTUtil.SafeDeleteDirectory(tmpDir);

            }
        }

        /// <summary>
        /// Unzips the archive and loads conf.xml as it is, with no conversion. There is no catch,
        /// so unzip or load errors reach the caller, and the temporary folder is still removed.
        /// </summary>
        internal override void ExtractConfExtraContent(BTFileInfo confExtra, out XmlDocument projectXml)
        {
            projectXml = null;
            string tmpDir = AppFolderManager.CreateMyTempFolderName();

            try
            {
                BTUtil.CreateFolder(tmpDir);
                BTUtil.Unzip(confExtra.FullPath, "calravia", tmpDir, string.Empty, false);
                string fullFileName = Path.Combine(tmpDir, "conf.xml");

                projectXml = new XmlDocument();
                projectXml.Load(fullFileName);
            }
            finally
            {
                BTUtil.SafeDeleteDirectory(tmpDir);

            }
        }

        /// <summary>
        /// Returns false with convertedPrj null when the device folder has no Conf2Prj file. It
        /// also returns false, but with an empty non-null XmlDocument, when the converter produces
        /// no files. Otherwise the first converted file is loaded.
        /// </summary>
        [Obsolete]
        private static bool ExecXmlConversionForUpload(DeviceAttributes deviceAttributes, string confXmlFileName, out XmlDocument convertedPrj)
        {
            convertedPrj = null;

            string conversionFileName = Path.Combine(deviceAttributes.DeviceFolder, deviceAttributes.Conf2PrjFileName);
            if (!File.Exists(conversionFileName))
                return false;

            Converter converter = new Converter();
            converter.Init(confXmlFileName, conversionFileName, Localize.ApplicationResourceManager);

            List<BTFileInfo> convList = converter.Convert();

            convertedPrj = new XmlDocument();
            if (convList.Count != 0)
            {
                convertedPrj.Load(convList[0].FullPath);
                return true;
            }
            return false;
        }
    }

}
