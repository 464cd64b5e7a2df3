/*
 * Runs project conversions for upload and download. The device overload picks a rules file from
 * the device folder by direction. The XML-to-XML converter then works on a copy of the input saved
 * in a temporary folder, and when no rules file exists or the converter produces nothing, the
 * result is a copy of the input. The text conversions save the data-flow helper's project XML, run
 * the text converter in the helper's working folder and reload the project file afterwards,
 * deleting that file whatever the outcome.
 */
using System;
using System.IO;
using System.Xml;
using CalraVia.Core.Resources;
using CalraVia.Core.Utils;
using calravia.WSConfig.Common.StaticManagers;
using CalraVia.GUIDirector.DataFlow;
using CalraVia.GUIDirector.Localization;
using CalraVia.GUIMasterCommon;
using TxtConverter = CalraVia.Converters.Txt.Converter;
using XmlConverter = CalraVia.Converters.XmlToXml.Converter;

namespace CalraVia.GUIDirector.Protocol
{
    internal static class ConversionsRunner
    {
        /// <summary>
        /// Direction of a conversion; it decides which rules file the device XML conversion uses.
        /// </summary>
        internal enum ConversionType
        {
            Upload,
            Download
        }


        internal static void ExecXmlConversion(DeviceAttributes deviceAttributes,
               ConversionType conversionType,
               XmlDocument inputXml,
               out XmlDocument convertedPrj)
        {
            string rulesFileName;
            // Upload uses the Conf2Prj rules file; Download, and any other value, uses Prj2Conf.
            switch (conversionType)
            {
                case ConversionType.Upload:
                    rulesFileName = Path.Combine(deviceAttributes.DeviceFolder, deviceAttributes.Conf2PrjFileName);
                    break;
                default:
                    rulesFileName = Path.Combine(deviceAttributes.DeviceFolder, deviceAttributes.Prj2ConfFileName);
                    break;
            }

            // Without a rules file the input is copied through its OuterXml, so the caller gets a
            // separate document, not the input object.
            if (!File.Exists(rulesFileName))
            {
                convertedPrj = new XmlDocument();
                convertedPrj.LoadXml(inputXml.OuterXml);
                return;
            }

            ExecXmlConversion(rulesFileName, inputXml, out convertedPrj);
        }

        /// <summary>
        /// Esegue la conversione XML applicando il file di Rules rulesFileName
        /// </summary>
        /// <param name="rulesFileName"></param>
        /// <param name="inputXml"></param>
        /// <param name="convertedPrj"></param>
        internal static void ExecXmlConversion(String rulesFileName,
               XmlDocument inputXml,
               out XmlDocument convertedPrj)
        {
            // Each call gets its own temp folder, which the finally block removes even when the
            // conversion throws.
            string workFolder = AppFolderManager.CreateMyTempFolderName();
            try
            {
                #region Preparazione dell'ambiente di lavoro

                BTUtil.CreateFolder(workFolder);

                string inputFile = Path.Combine(workFolder, "tmpXml.xml");
                // The converter reads its input from a file, so the document is saved there first.
                inputXml.Save(inputFile);
                #endregion

                XmlConverter.Logger = LogManager.MyLogger;
                var converter = new XmlConverter();
                converter.Init(inputFile,
                    rulesFileName,
                    (BTResourceManager)Localize.ApplicationResourceManager);
                // Convert returns a list of produced files, and only the first one is used.
                var converted = converter.Convert();
                
                convertedPrj = new XmlDocument();

                // With no output, the result is a copy of the input, as when no rules file exists.
                if (converted.Count == 0)
                {
                    convertedPrj = new XmlDocument();
                    convertedPrj.LoadXml(inputXml.OuterXml);
                }
                else
                {
                    convertedPrj = new XmlDocument();
                    // Loaded into memory here, before the finally block deletes the work folder.
                    convertedPrj.Load(converted[0].FullPath);
                }

            }
            finally
            {
                BTUtil.SafeDeleteDirectory(workFolder);
            }
        }

        internal static bool ExecTxtConversionForUpload(DeviceDataFlowHelper deviceDataFlowHelper, DeviceAttributes deviceAttributes)
        {
            // Returns false without touching any file when no upload text-conversion node is
            // configured or no helper is given.
            if (deviceAttributes.TxtConversionNodeUp == null || deviceDataFlowHelper == null)
            {
                return false;
            }
            try
            {
                // The text converter works on files, so the current project XML is written to disk
                // first.
                deviceDataFlowHelper.SaveProjectXml();

                string workFolder = deviceDataFlowHelper.GetWorkingFolder;

                var txtConverter = new TxtConverter(deviceAttributes.TxtConversionNodeUp, deviceAttributes.DeviceFolder);

                var converterResult = txtConverter.Upload(workFolder);

                // A null result, or any result other than "noerror" compared ignoring case, counts
                // as failure, and the helper's project XML is left as it was.
                if (converterResult == null || !converterResult.ToLower().Equals("noerror"))
                {
                    return false;
                }

                var projectXml = new XmlDocument();
                projectXml.Load(deviceDataFlowHelper.GetProjectXmlFullPath);
                // On success, the reloaded file replaces the helper's project XML.
                deviceDataFlowHelper.SetProjectXml(projectXml);

                return true;
            }
            finally
            { 
                
                // Runs on success, failure and exception alike, so the saved project file is
                // removed whatever the outcome.
                BTUtil.SafeDeleteFile(deviceDataFlowHelper.GetProjectXmlFullPath);
            }
        }


        internal static bool ExecTxtConversionForDownload(DeviceDataFlowHelper deviceDataFlowHelper, DeviceAttributes deviceAttributes, out XmlDocument projectXml)
        {
            // Assigned first, so a false return still hands the caller the helper's unconverted
            // project XML.
            projectXml = deviceDataFlowHelper.GetProjectXml();

            // With no download node, returns false before anything is saved.
            if (deviceAttributes.TxtConversionNodeDwn == null)
            {
                return false;
            }

            try
            {
                deviceDataFlowHelper.SaveProjectXml();

                string workFolder = deviceDataFlowHelper.GetWorkingFolder;

                var txtConverter = new TxtConverter(deviceAttributes.TxtConversionNodeDwn, deviceAttributes.DeviceFolder);

                var converterResult = txtConverter.Download(workFolder);

                // Same success test as the upload path: a null or non-"noerror" result gives
                // false.
                if (converterResult == null || !converterResult.ToLower().Equals("noerror"))
                {
                    return false;
                }

                projectXml = new XmlDocument();
                // Unlike the upload path, the converted document is returned through projectXml
                // and is not stored back into the helper.
                projectXml.Load(deviceDataFlowHelper.GetProjectXmlFullPath);

                return true;
            }
            finally
            {
                // Removed whatever the outcome, as in the upload path.
                BTUtil.SafeDeleteFile(deviceDataFlowHelper.GetProjectXmlFullPath);
            }
        }
    }
}
