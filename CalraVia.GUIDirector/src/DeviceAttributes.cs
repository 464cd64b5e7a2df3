/*
 * Turns one device element of the application XML into a DeviceAttributes, with a
 * DeviceTypeDefinition holding its type name and raw codes string. The constructor reads simple
 * attributes first, then builds the extras, project file extensions, conversions and protocol
 * infos from child elements. The order of those reads matters: DeviceFolder must be set before any
 * path is combined with it, and Protocol must be set before the protocol infos are built, because
 * it picks their concrete type. Missing or malformed required values throw during construction, so
 * no half-filled instance is returned.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml;
using CalraVia.Core.Resources;
using CalraVia.Core.Utils;
using CalraVia.GUIDirector.BabelFishDataImport;
using CalraVia.GUIDirector.Model;
using CalraVia.GUIDirector.Model.Conversion;
using CalraVia.GUIDirector.Protocol;
using CalraVia.GUIDirector.Protocol.ProtocolInfos;
using CalraVia.Protocol.ProtocolManager.BMManager.Common;
using CalraVia.Protocol.ProtocolManager.Common;
using CalraVia.Protocol.ProtocolManager.Common.Model;

namespace CalraVia.GUIDirector
{
    /// <summary>
    /// A device type: its name and the codes its devices answer with ("code1;code2").
    /// </summary>
    internal class DeviceTypeDefinition
    {
        /// <summary>
        /// The codes string is kept exactly as given, for example "c1;c2"; it is not split or
        /// checked here.
        /// </summary>
        internal DeviceTypeDefinition(string deviceType, string codes)
        {
            DeviceType = deviceType;
            Codes = codes;
        }

        internal string DeviceType { get; private set; }
        internal string Codes { get; private set; }

        public override string ToString()
        {
            // Returns the codes string, not the type name, so two definitions with the same codes
            // print alike.
            return Codes;
        }
    }

    /// <summary>
    /// A device type of the application XML, its files in its folder:
    /// <code>
    /// &lt;device type="" codes="c1;c2" friendlyName="" protocol="BTEsu2|BTEsu3|NosBad|PiDevice" folder=""
    ///         sdcXml="" defaultProject="" rules="" conf2Prj="" prj2Conf="" firmware="" servicePack=""
    ///         manageProjectFile="true" localizer="false" babelFishStyle="None|Parameters" mhzDir="" projectNamePath=""
    ///         languageNode="" cfgRestoreFolder="" staticResources="" dllCommandExtension="" uploadInfoNode=""&gt;
    ///   &lt;projectFiles&gt;              the device project files, by extension, and their conversions
    ///     &lt;extension id="" name="ext" password=""/&gt;
    ///     &lt;conversion extensionId=""&gt;&lt;checkFile&gt;inputs, controls&lt;/checkFile&gt;&lt;manageFile&gt;inputs, controls,
    ///       &lt;outputFile id="" name="" dir=""/&gt;&lt;conversionDefinition type="XmlToXml" rulesFile=""/&gt;&lt;/manageFile&gt;&lt;/conversion&gt;
    ///     (inputs: &lt;inputFile id="" name="" dir="x.xtz" dirPwd=""/&gt;; controls: &lt;xpathControl id="" key="XPath" value=""/&gt;)
    ///   &lt;/projectFiles&gt;
    ///   &lt;txtConversionUp&gt;, &lt;txtConversionDwn&gt;    the text conversions (CalraVia.Converters.Txt) of upload and download
    ///   &lt;extras projectXmlDir="0"&gt;
    ///     &lt;extra dir=""/&gt;             the device folders the project has (the project XML in projectXmlDir)
    ///     &lt;operation type="Upload" setResources="file.xtz"&gt;&lt;extra dir="" dbConversion="false"&gt;&lt;conversion&gt;rules&lt;/conversion&gt;&lt;/extra&gt;&lt;/operation&gt;
    ///     &lt;rule dir="" operations="Upload Download UpdateFirmware" rx="DownloadDelete" tx="DownloadOverwrite" confDependent="false"/&gt;
    ///   &lt;/extras&gt;
    ///   &lt;protocol supportedProtocols="SupportedProtocolAll" managedFirmwareVersion="" ...&gt;  the protocol infos: each
    ///     attribute sets the member of its name; &lt;objectModel value=""/&gt;, &lt;usbVidPid value="vid;pid"/&gt;,
    ///     &lt;customCheckParameter name="" value=""/&gt;
    ///     and (BTESU3) the attributes subnetworkAddress, subnetworkNetMask, subnetworkHostAddress
    /// &lt;/device&gt;
    /// </code>
    /// Its dictionary is the folder's Languages\device.&lt;language&gt;.txt (English when the language has none).
    /// </summary>
    internal class DeviceAttributes
    {
        /// <summary>
        /// XmlElement.GetAttribute returns an empty string for a missing attribute, so plain string
        /// members become "" rather than null unless they are passed through the null-if-empty
        /// helper or File.
        /// </summary>
        internal DeviceAttributes(XmlElement device, string baseFolder)
        {
            DeviceType = new DeviceTypeDefinition(device.GetAttribute("type"), device.GetAttribute("codes"));
            FriendlyName = device.GetAttribute("friendlyName");
            // Enum.Parse is case-sensitive and throws on an empty or unknown value, so every
            // device element needs a valid protocol attribute.
            Protocol = (ManagedProtocolProvider)Enum.Parse(typeof(ManagedProtocolProvider), device.GetAttribute("protocol"));
            // Must run before File at the next lines and before ReadProjectFiles, which both
            // combine paths with DeviceFolder; an absolute folder attribute replaces baseFolder
            // under Path.Combine.
            DeviceFolder = Path.Combine(baseFolder, device.GetAttribute("folder"));
            SdcXmlFileName = device.GetAttribute("sdcXml");
            DefaultProjectFile = File(device, "defaultProject");
            RulesFile = File(device, "rules");
            FirmwareFile = File(device, "firmware");
            ServicePackFile = File(device, "servicePack");
            Conf2PrjFileName = device.GetAttribute("conf2Prj");
            Prj2ConfFileName = device.GetAttribute("prj2Conf");
            // Only the exact lowercase text "true" enables these flags; "True" or "1" leave them
            // false.
            ManageProjectFile = device.GetAttribute("manageProjectFile") == "true";
            LocalizerPresent = device.GetAttribute("localizer") == "true";
            // A missing babelFishStyle gives None, but a present yet empty or unknown value makes
            // Enum.Parse throw.
            BabelFishManagerStyle = device.HasAttribute("babelFishStyle") ? (BabelFishStyle)Enum.Parse(typeof(BabelFishStyle), device.GetAttribute("babelFishStyle")) : BabelFishStyle.None;
            BabelfishMHZDir = AppAttributes.NullIfEmpty(device.GetAttribute("mhzDir"));
            ProjectNamePath = AppAttributes.NullIfEmpty(device.GetAttribute("projectNamePath"));
            LanguageNodePath = AppAttributes.NullIfEmpty(device.GetAttribute("languageNode"));
            CfgRestoreFolder = File(device, "cfgRestoreFolder");
            StaticResourcesFolder = File(device, "staticResources");
            DllCommandExtension = device.GetAttribute("dllCommandExtension");
            UploadInfoNode = device.GetAttribute("uploadInfoNode");
            // SelectSingleNode returns null when the child is absent, so these conversion nodes
            // may stay null.
            TxtConversionNodeUp = device.SelectSingleNode("txtConversionUp");
            TxtConversionNodeDwn = device.SelectSingleNode("txtConversionDwn");
            ExtrasDefinition = new ExtrasDefinition((XmlElement)device.SelectSingleNode("extras"));
            ReadProjectFiles(device.SelectSingleNode("projectFiles"));
            // The protocol element is required: ReadProtocolInfos reads its attributes with no
            // null check.
            ProtocolInformations = ReadProtocolInfos((XmlElement)device.SelectSingleNode("protocol"));
        }

        internal DeviceTypeDefinition DeviceType { get; private set; }
        internal string FriendlyName { get; private set; }
        internal ManagedProtocolProvider Protocol { get; private set; }
        internal ProtocolInfos ProtocolInformations { get; private set; }
        internal string DeviceFolder { get; private set; }
        internal string SdcXmlFileName { get; private set; }
        internal string DefaultProjectFile { get; private set; }
        /// <summary>The SVM rules of the device's project.</summary>
        internal string RulesFile { get; private set; }
        /// <summary>The firmware a firmware update sends when the device has no service pack.</summary>
        internal string FirmwareFile { get; private set; }
        /// <summary>The service pack a device of the plant gets; told missing when the file is not there.</summary>
        internal string ServicePackFile { get; private set; }
        internal string Conf2PrjFileName { get; private set; }
        internal string Prj2ConfFileName { get; private set; }
        internal XmlNode TxtConversionNodeUp { get; private set; }
        internal XmlNode TxtConversionNodeDwn { get; private set; }
        internal bool ManageProjectFile { get; private set; }
        internal bool LocalizerPresent { get; private set; }
        internal BabelFishStyle BabelFishManagerStyle { get; private set; }
        internal string BabelfishMHZDir { get; private set; }
        /// <summary>The XPath of the project's name in the project XML.</summary>
        internal string ProjectNamePath { get; private set; }
        /// <summary>The XPath of the element whose attributes hold the device's language and language package.</summary>
        internal string LanguageNodePath { get; private set; }
        internal string CfgRestoreFolder { get; private set; }
        internal string StaticResourcesFolder { get; private set; }
        internal string DllCommandExtension { get; private set; }
        internal string UploadInfoNode { get; private set; }
        internal ExtrasDefinition ExtrasDefinition { get; private set; }
        internal ProjectFileExtensions ProjectFileExtensions { get; private set; }
        internal ProjectFileConversions ProjectFileConversions { get; private set; }

        public override string ToString()
        {
            return FriendlyName;
        }

        /// <summary>
        /// Loads the "device.&lt;language&gt;" text file from the Languages folder under
        /// DeviceFolder, for example "device.it" for "it". The result is cast to BTResourceManager,
        /// so any other manager type throws InvalidCastException before TextID is set.
        /// </summary>
        internal TxtResourceManager LoadResourceManager(string language, bool textId)
        {
            BTResourceManager resourceManager = (BTResourceManager)LanguageManager.InitLanguage("Languages", "device." + language, language, DeviceFolder);
            resourceManager.TextID = textId;
            return resourceManager;
        }

        private string File(XmlElement device, string attribute)
        {
            // A missing attribute gives null, an empty one gives DeviceFolder itself, and an
            // absolute path wins over DeviceFolder. With folder "C:\App\Dev1" and
            // firmware="fw.bin" the result is "C:\App\Dev1\fw.bin".
            return device.HasAttribute(attribute) ? Path.Combine(DeviceFolder, device.GetAttribute(attribute)) : null;
        }

        private void ReadProjectFiles(XmlNode projectFiles)
        {
            // Both collections are created before the null check, so a device without projectFiles
            // ends with empty, non-null collections.
            ProjectFileExtensions = new ProjectFileExtensions();
            ProjectFileConversions = new ProjectFileConversions();
            if (projectFiles == null)
            {
                return;
            }
            // Extensions are read before conversions. A conversion refers to its extension only by
            // the extensionId string, which is not matched against these ids here.
            foreach (XmlElement extension in projectFiles.SelectNodes("extension"))
            {
                ProjectFileExtensions.AddProjectFileExtension(new ProjectFileExtension { Id = extension.GetAttribute("id"), Name = extension.GetAttribute("name"), Password = extension.GetAttribute("password") });
            }
            foreach (XmlElement conversion in projectFiles.SelectNodes("conversion"))
            {
                ManageFiles manageFiles = new ManageFiles();
                // Each manageFile element becomes one ManageFile. Its outputFile and
                // conversionDefinition children are required, since GetAttribute is called on them
                // without a null check.
                foreach (XmlElement manage in conversion.SelectNodes("manageFile"))
                {
                    XmlElement output = (XmlElement)manage.SelectSingleNode("outputFile");
                    XmlElement definition = (XmlElement)manage.SelectSingleNode("conversionDefinition");
                    // Only the rules file is combined with DeviceFolder. The output and input
                    // names and dirs are stored as written.
                    manageFiles.AddManagedFile(new ManageFile
                    {
                        InputFiles = ReadInputFiles(manage),
                        ConversionControls = ReadControls(manage),
                        OutputFile = new OutputFile(output.GetAttribute("id"), output.GetAttribute("name"), output.GetAttribute("dir")),
                        ConversionDefinition = new ConversionDefinition
                        {
                            ConversionType = (ConversionDefinitionType)Enum.Parse(typeof(ConversionDefinitionType), definition.GetAttribute("type")),
                            RulesFile = Path.Combine(DeviceFolder, definition.GetAttribute("rulesFile"))
                        }
                    });
                }
                // checkFile is optional and gives a null CheckFile when absent, while ManageFiles
                // is always set, even when it holds no entries.
                XmlNode check = conversion.SelectSingleNode("checkFile");
                ProjectFileConversions.AddProjectFileConversion(new ProjectFileConversion
                {
                    ExtensionId = conversion.GetAttribute("extensionId"),
                    CheckFile = check == null ? null : new CheckFile { InputFiles = ReadInputFiles(check), ConversionControls = ReadControls(check) },
                    ManageFiles = manageFiles
                });
            }
        }

        /// <summary>
        /// Collects the inputFile children of parent in document order. It returns an empty
        /// collection when there are none.
        /// </summary>
        private static InputFiles ReadInputFiles(XmlNode parent)
        {
            InputFiles files = new InputFiles();
            foreach (XmlElement file in parent.SelectNodes("inputFile"))
            {
                // The dir attribute picks the constructor. With dir, dirPwd is passed too and is
                // "" when missing; without dir, only id and name are used.
                files.AddInputFile(file.HasAttribute("dir")
                    ? new InputFile(file.GetAttribute("id"), file.GetAttribute("name"), file.GetAttribute("dir"), file.GetAttribute("dirPwd"))
                    : new InputFile(file.GetAttribute("id"), file.GetAttribute("name")));
            }
            return files;
        }

        /// <summary>
        /// Each xpathControl's id, key and value are copied as strings, with "" for any missing
        /// attribute.
        /// </summary>
        private static ConversionControls ReadControls(XmlNode parent)
        {
            ConversionControls controls = new ConversionControls();
            foreach (XmlElement control in parent.SelectNodes("xpathControl"))
            {
                controls.AddConversionControl(new XPathControl { Id = control.GetAttribute("id"), Key = control.GetAttribute("key"), Value = control.GetAttribute("value") });
            }
            return controls;
        }

        /// <summary>The protocol's infos: each attribute of the protocol element sets the member of its name.</summary>
        private ProtocolInfos ReadProtocolInfos(XmlElement protocol)
        {
            ProtocolInfos infos;
            // NosBad and PiDevice get their own infos. Every other provider value, BTEsu2 and
            // BTEsu3 included, falls to the BTEsu infos.
            switch (Protocol)
            {
                case ManagedProtocolProvider.NosBad:
                    infos = new NOSBADProtocolInfos();
                    break;
                case ManagedProtocolProvider.PiDevice:
                    infos = new PIProtocolInfos();
                    break;
                default:
                    infos = new BTEsuProtocolInfos();
                    break;
            }
            // Each attribute name is matched case-insensitively to a public or non-public instance
            // field or property of the concrete infos type, so supportedProtocols sets a member
            // named SupportedProtocols. Attributes with no matching member, and read-only
            // properties, are skipped silently. The subnetwork attributes also pass through here
            // and set a member only if one of that name exists.
            foreach (XmlAttribute attribute in protocol.Attributes)
            {
                MemberInfo member = infos.GetType().GetMember(attribute.Name, MemberTypes.Field | MemberTypes.Property,
                    BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.IgnoreCase).FirstOrDefault();
                FieldInfo field = member as FieldInfo;
                PropertyInfo property = member as PropertyInfo;
                // A value that Convert cannot turn into the member's type throws and stops the
                // whole construction.
                if (field != null) field.SetValue(infos, Convert(attribute.Value, field.FieldType));
                else if (property != null && property.CanWrite) property.SetValue(infos, Convert(attribute.Value, property.PropertyType), null);
            }
            // Set for every protocol type after the attribute loop, in document order. It is an
            // empty list when there are no objectModel elements.
            infos.ObjectModelList = protocol.SelectNodes("objectModel").Cast<XmlElement>().Select(model => ObjectModel.FromValue(model.GetAttribute("value"))).ToList();
            // The values stay unsplit "vid;pid" strings. Only NOSBAD and BTEsu infos receive them;
            // PI infos do not.
            string[] usbVidsPids = protocol.SelectNodes("usbVidPid").Cast<XmlElement>().Select(id => id.GetAttribute("value")).ToArray();
            NOSBADProtocolInfos nosbad = infos as NOSBADProtocolInfos;
            if (nosbad != null)
            {
                nosbad.UsbVIdsPids = usbVidsPids;
            }
            BTEsuProtocolInfos btesu = infos as BTEsuProtocolInfos;
            if (btesu != null)
            {
                btesu.UsbVIdsPids = usbVidsPids;
                // Missing subnetwork attributes reach SetRNDISData as empty strings.
                btesu.SetRNDISData(protocol.GetAttribute("subnetworkAddress"), protocol.GetAttribute("subnetworkNetMask"), protocol.GetAttribute("subnetworkHostAddress"));
                // ToDictionary throws ArgumentException when two customCheckParameter elements
                // share a name.
                btesu.CustomChecksParameters = protocol.SelectNodes("customCheckParameter").Cast<XmlElement>().ToDictionary(p => p.GetAttribute("name"), p => p.GetAttribute("value"));
            }
            return infos;
        }

        /// <summary>
        /// BootLoaderId is built from the raw text, and enums go through case-sensitive Enum.Parse.
        /// Anything else uses Convert.ChangeType with the current culture, so "12" becomes 12 for
        /// an int and "true" becomes true for a bool.
        /// </summary>
        private static object Convert(string value, Type type)
        {
            if (type == typeof(BootLoaderId)) return new BootLoaderId(value);
            if (type.IsEnum) return Enum.Parse(type, value);
            return System.Convert.ChangeType(value, type);
        }
    }
}
