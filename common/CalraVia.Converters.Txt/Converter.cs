using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;

namespace CalraVia.Converters.Txt
{
    /// <summary>
    /// Moves values between the project XML and the text files of a device (one "key=value" a
    /// line), both in the device's working folder, as a conversion node says:
    /// <c>&lt;txtConversion project="0\project.xml"&gt;&lt;item file="6\params.txt" key="name" xpath="/project/name"/&gt;...&lt;/txtConversion&gt;</c>.
    /// Download writes the project's values into the text files, Upload reads them back into the
    /// project. Both return "noerror", or what went wrong.
    /// </summary>
    public class Converter
    {
        public const string NoError = "noerror";

        private readonly XmlNode _conversionNode;

        /// <param name="deviceFolder">The folder of the device type the conversion belongs to (its files are all in the working folder).</param>
        public Converter(XmlNode conversionNode, string deviceFolder)
        {
            _conversionNode = conversionNode;
        }

        public string Upload(string workFolder)
        {
            return Run(workFolder, true);
        }

        public string Download(string workFolder)
        {
            return Run(workFolder, false);
        }

        private string Run(string workFolder, bool upload)
        {
            try
            {
                string projectFile = Path.Combine(workFolder, ((XmlElement)_conversionNode).GetAttribute("project"));
                XmlDocument project = new XmlDocument();
                project.Load(projectFile);
                Dictionary<string, Dictionary<string, string>> files = new Dictionary<string, Dictionary<string, string>>();
                foreach (XmlElement item in _conversionNode.SelectNodes("item"))
                {
                    string file = Path.Combine(workFolder, item.GetAttribute("file"));
                    if (!files.ContainsKey(file))
                    {
                        files[file] = upload ? Read(file) : new Dictionary<string, string>();
                    }
                    XmlNode node = project.SelectSingleNode(item.GetAttribute("xpath"));
                    if (node == null)
                    {
                        return "The project has no " + item.GetAttribute("xpath") + ".";
                    }
                    string value;
                    if (!upload)
                    {
                        files[file][item.GetAttribute("key")] = node.InnerText;
                    }
                    else if (files[file].TryGetValue(item.GetAttribute("key"), out value))
                    {
                        node.InnerText = value;
                    }
                }
                if (upload)
                {
                    project.Save(projectFile);
                }
                else
                {
                    foreach (KeyValuePair<string, Dictionary<string, string>> file in files)
                    {
                        Directory.CreateDirectory(Path.GetDirectoryName(file.Key));
                        List<string> lines = new List<string>();
                        foreach (KeyValuePair<string, string> value in file.Value)
                        {
                            lines.Add(value.Key + "=" + value.Value);
                        }
                        File.WriteAllLines(file.Key, lines);
                    }
                }
                return NoError;
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
        }

        private static Dictionary<string, string> Read(string file)
        {
            Dictionary<string, string> values = new Dictionary<string, string>();
            if (File.Exists(file))
            {
                foreach (string line in File.ReadAllLines(file))
                {
                    int separator = line.IndexOf('=');
                    if (separator > 0)
                    {
                        values[line.Substring(0, separator)] = line.Substring(separator + 1);
                    }
                }
            }
            return values;
        }
    }
}
