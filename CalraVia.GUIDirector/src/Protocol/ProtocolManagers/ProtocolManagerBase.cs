/*
 * Defines the contract every protocol manager implements and holds project-file helpers shared
 * among them. Subclasses build device info and operation lists. The helpers run the text and XML
 * conversions on the project, package the result as a password-protected extra archive, or unzip
 * such an archive to read its project.xml. A static lookup picks an operation by code from a built
 * list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CalraVia.Protocol.ProtocolManager.Common.Model;
using CalraVia.GUIDirector.DataFlow;
using CalraVia.Core.Utils;
using calravia.WSConfig.Common.StaticManagers;
using CalraVia.Core.FileManagement;
using CalraVia.GUIDirector.Localization;
using System.Windows;
using System.Net.NetworkInformation;
using CalraVia.GUI.PlantManager.Model;
using CalraVia.Protocol.ProtocolManager.Common;
using CalraVia.GUIDirector.Protocol.HttpOperations;
using System.IO;
using System.Xml;
using CalraVia.GUIMasterCommon;
using CalraVia.GUI.Plugins.Common;

namespace CalraVia.GUIDirector.Protocol.ProtocolManagers
{
    //Classe base per i protocol manager: specifica la firma delle operazioni
    internal abstract class ProtocolManagerBase
    {
        internal abstract SingleDeviceInfo CreateSingleDeviceInfo();
        internal abstract List<ProtocolOperationInfo> CreateProtocolOperationInfos(OperationType operationType, List<BTFileInfo> fileList, List<ExtraFileRule> extraRules);
        /// <summary>
        /// Set by subclass constructors and read by the conversion helpers here, so it must be
        /// assigned before any of them run.
        /// </summary>
        protected DeviceAttributes DeviceAttributes { get; set; }

        public DeviceDataFlowHelper DeviceDataFlowHelper { get; set; }

        internal virtual void ExtractConfExtraContent(BTFileInfo confExtra, out XmlDocument projectXml)
        {
            projectXml = null;
            // A fresh temporary folder receives the unzipped content and is deleted in finally,
            // even when unzip or load throws. If an exception escapes, the caller gets no
            // document.
            string myTempFolder = AppFolderManager.CreateMyTempFolderName();

            try
            {
                BTUtil.CreateFolder(myTempFolder);
                BTUtil.Unzip(confExtra.FullPath, "<extra-archive-password>", myTempFolder, string.Empty, false);
                string projectFilePath = Path.Combine(myTempFolder, "project.xml");
                projectXml = new XmlDocument();
                // A null resolver keeps Load from fetching external DTDs or entities that
                // project.xml references.
                projectXml.XmlResolver = null;
                projectXml.Load(projectFilePath);
            }
            finally
            {
                BTUtil.SafeDeleteDirectory(myTempFolder);
            }
        }

        //Metodi per la preparazione dei dati di upload/download
        internal virtual void ExecPrjConversionForDownload(DeviceDataFlowHelper deviceDataFlowHelper, string tmpFolder, out BTFileInfo projectFileInfo)
        {
            XmlDocument projectXml;
            ConvertProjectForDownload(deviceDataFlowHelper, out projectXml);

            //Create extra file content
            string projectExtraPath = Path.Combine(tmpFolder, new Random().Next().ToString());
            BTUtil.CreateFolder(projectExtraPath);
            string projectXmlFullPath = Path.Combine(projectExtraPath, "project.xml");
            projectXml.Save(projectXmlFullPath);

            //Create extra file
            string dir = deviceDataFlowHelper.GetProjectExtraDir;
            ExtraXmlInfo extraXmlInfo = new ExtraXmlInfo() { Name = dir, Dir = dir };
            // The archive is built from that subfolder, using the data-flow helper's project extra
            // directory as both its name and its dir. Its returned path becomes the result.
            string projectFullPath = ExtraFileManager.BuildExtraFile(projectExtraPath, projectExtraPath, "<extra-archive-password>", extraXmlInfo);
            //Create BTFileInfo
            projectFileInfo = new BTFileInfo(projectFullPath, "<extra-archive-password>");
            projectFileInfo.CreateExtraXMLFileInfo();
        }

        /// <summary>
        /// Dato il tipo di operazione e la lista di tutte le operazioni possibili, ricava l'operazione
        /// </summary>
        /// <param name="protocolOperationInfos"></param>
        /// <param name="opType"></param>
        /// <returns></returns>
        internal static ProtocolOperationInfo GetOperationInfoByType(List<ProtocolOperationInfo> protocolOperationInfos, OperationType opType)
        {
            // Null or empty input returns null. Otherwise the method returns the first operation
            // with a matching OpCode, or null when none matches.
            if (protocolOperationInfos == null || protocolOperationInfos.Count == 0)
            {
                return null;
            }

            IEnumerable<ProtocolOperationInfo> matchingOperations = protocolOperationInfos.Where((ProtocolOperationInfo protocolOp) => { return protocolOp.OpCode == opType; });
            List<ProtocolOperationInfo> lpo = matchingOperations.ToList();
            return lpo.Count > 0 ? lpo[0] : null;
        }

        internal void ConvertProjectForDownload(DeviceDataFlowHelper deviceDataFlowHelper, out XmlDocument projectXml)
        {
            XmlDocument txtConverted;
            // The text conversion runs first and its output feeds the download XML conversion, so
            // these two steps cannot be swapped.
            ConversionsRunner.ExecTxtConversionForDownload(deviceDataFlowHelper, DeviceAttributes, out txtConverted);
            XmlDocument xmlConverted;
            //Esegui conversione project per Download
            ConversionsRunner.ExecXmlConversion(DeviceAttributes, ConversionsRunner.ConversionType.Download, txtConverted, out xmlConverted);

            projectXml = new XmlDocument();
            // Reloading from OuterXml hands the caller a separate document rather than the
            // converter's own instance.
            projectXml.LoadXml(xmlConverted.OuterXml);
        }
    }
}
