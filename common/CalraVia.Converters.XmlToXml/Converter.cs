using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Xml.XPath;
using System.Xml.Xsl;
using CalraVia.Core.FileManagement;
using CalraVia.Core.Logging;
using CalraVia.Core.Resources;

namespace CalraVia.Converters.XmlToXml
{
    /// <summary>
    /// Converts an XML file by a rules file. The rules file is an XSLT 1.0 stylesheet; its root may
    /// carry the attribute <c>cv:control="XPath"</c> (xmlns:cv="urn:calravia:conversion", with
    /// exclude-result-prefixes="cv"), and then the rules apply only to a document for which that
    /// XPath is true, e.g. <c>cv:control="configuratore/creator_sw/ver_sw = '2.0.0'"</c>. The converted document
    /// replaces the file of the input's name in the output folder, in the stylesheet's xsl:output
    /// encoding.
    /// </summary>
    public class Converter
    {
        public const string ControlNamespace = "urn:calravia:conversion";

        private string _inputXml;
        private string _outputFolder;
        private string _rulesFile;

        public static Logger Logger { private get; set; }

        /// <summary>The output goes to the input's folder, replacing the input.</summary>
        public void Init(string inputXml, string rulesFile, BTResourceManager resources)
        {
            Init(inputXml, Path.GetDirectoryName(inputXml), rulesFile, resources);
        }

        public void Init(string inputXml, string outputFolder, string rulesFile, BTResourceManager resources)
        {
            _inputXml = inputXml;
            _outputFolder = outputFolder;
            _rulesFile = rulesFile;
        }

        /// <summary>Whether the rules apply to the input.</summary>
        public bool Control()
        {
            XmlDocument rules = new XmlDocument();
            rules.Load(_rulesFile);
            string control = rules.DocumentElement.GetAttribute("control", ControlNamespace);
            return control.Length == 0
                || (bool)new XPathDocument(_inputXml).CreateNavigator().Evaluate("boolean(" + control + ")");
        }

        /// <summary>The converted file, or none when the rules do not apply.</summary>
        public List<BTFileInfo> Convert()
        {
            List<BTFileInfo> converted = new List<BTFileInfo>();
            if (!Control())
            {
                Log("[Converter] " + _rulesFile + " does not apply to " + _inputXml);
                return converted;
            }
            XslCompiledTransform transform = new XslCompiledTransform();
            transform.Load(_rulesFile);
            MemoryStream output = new MemoryStream();
            using (XmlWriter writer = XmlWriter.Create(output, transform.OutputSettings))
            {
                transform.Transform(_inputXml, writer);
            }
            string name = Path.GetFileName(_inputXml);
            File.WriteAllBytes(Path.Combine(_outputFolder, name), output.ToArray());
            Log("[Converter] " + _inputXml + " converted by " + _rulesFile);
            converted.Add(new BTFileInfo(_outputFolder, name, null, false));
            return converted;
        }

        private static void Log(string message)
        {
            if (Logger != null)
            {
                Logger.Log(message);
            }
        }
    }
}
