/*
 * Holds the application-wide settings as static properties, filled by Load from the application
 * XML and read by the rest of the program. Load reads the application element's attributes, the
 * menu items, the validity owners and the device list. Each device element becomes a
 * DeviceAttributes built with the XML's folder, and every later lookup by type
 * (GetDeviceAttributes, GetDeviceTypeRules, InitResManagers) works off that one list.
 * InitResManagers must run after Load, and after Language and TextID hold their final values,
 * because it builds one dictionary per device type in that language. Load does not set the
 * language-group properties; they only store values assigned elsewhere.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Xml;
using CalraVia.Core.Resources;
using CalraVia.GUIMasterCommon;
using calravia.WSConfig.Common.StaticManagers;

namespace CalraVia.GUIDirector
{
    /// <summary>
    /// The application's attributes, read by Load from the application XML (GUIDirector.xml,
    /// shipped beside the program; the device folders are relative to its folder, the plant's
    /// files and the image to the application's folder):
    /// <code>
    /// &lt;appParams&gt;
    ///   &lt;application brand="" softwareFriendlyName="" version="V.R.B" visualMode="MonoConfigurator|MultiConfigurator"
    ///                language="en" appLanguages="en;it" validityManagerPresent="true" changeLanguageRequireUserConfirmation="true"
    ///                imagePath="" plantRulesXml="" multiProjectValidationXml="" plantManagerXml="" plantFileExtension=""
    ///                timeZone="" projectPassword="" dialogWidth="" dialogHeight=""/&gt;
    ///   &lt;menu&gt;&lt;item&gt;command&lt;/item&gt;...&lt;/menu&gt;                the main window's commands (none: all)
    ///   &lt;validityOwners&gt;&lt;owner id="-101" key=""/&gt;...&lt;/validityOwners&gt;  the validity owners' description keys
    ///   &lt;devices&gt;&lt;device .../&gt;...&lt;/devices&gt;                   the device types (see DeviceAttributes); the first one
    ///                                                       is the device of the MonoConfigurator
    /// &lt;/appParams&gt;
    /// </code>
    /// The language attributes (LanguageGroup...) hold what the localizer chose last.
    /// </summary>
    internal static class AppAttributes
    {
        /// <summary>
        /// Filled by Load in file order and cleared first, so a second Load replaces the device
        /// types instead of appending to them.
        /// </summary>
        private static readonly List<DeviceAttributes> _devices = new List<DeviceAttributes>();
        /// <summary>
        /// Per-device-type dictionaries keyed by device type; it stays empty until InitResManagers
        /// replaces it with a new dictionary.
        /// </summary>
        private static Dictionary<string, TxtResourceManager> _deviceTypeResManagers = new Dictionary<string, TxtResourceManager>();

        internal static string Brand { get; set; }
        internal static string SoftwareFriendlyName { get; set; }
        internal static string Version { get; set; }
        internal static GuiMasterVisualMode VisualMode { get; set; }
        internal static string Language { get; set; }
        internal static string AppLanguages { get; set; }
        /// <summary>
        /// Load does not read this from the XML; InitResManagers passes it to each device's
        /// LoadResourceManager together with Language.
        /// </summary>
        internal static bool TextID { get; set; }
        internal static bool ValidityManagerPresent { get; set; }
        internal static bool ChangeLanguageRequireUserConfirmation { get; set; }
        /// <summary>
        /// The inner text of each menu item, in document order; it is an empty list when the menu
        /// has no items.
        /// </summary>
        internal static List<string> ActiveMenuItems { get; set; }
        internal static string ImagePath { get; set; }
        internal static string PlantRulesXml { get; set; }
        internal static string MultiProjectValidationXml { get; set; }
        internal static string PlantManagerXmlFileName { get; set; }
        internal static string PlantFileExtension { get; set; }
        /// <summary>
        /// Maps a validity owner id to its description key, as built by Load.
        /// </summary>
        internal static Dictionary<int, string> DictOwnerIdDescriptionKey { get; set; }
        internal static Size DialogStandardSize { get; set; }
        internal static string TimeZone { get; set; }
        internal static string ProjectPassword { get; set; }
        internal static List<string> LocalizatorRegExps { get; set; }
        internal static string LanguageGroup { get; set; }
        internal static string LanguagePackageId { get; set; }
        internal static string LangGroupVV { get; set; }
        internal static string LangGroupRR { get; set; }
        internal static string LangGroupBB { get; set; }
        internal static string LanguageNum { get; set; }

        /// <summary>
        /// The attributes of the first device element, which is the MonoConfigurator's device; null
        /// when the XML lists no devices.
        /// </summary>
        internal static DeviceAttributes FirstDeviceAttributes
        {
            get { return _devices.FirstOrDefault(); }
        }

        /// <summary>
        /// Reads everything in one pass. A missing appParams/application element throws at the
        /// first GetAttribute. visualMode, dialogWidth and dialogHeight must parse, so an empty or
        /// unknown value throws and leaves only the properties assigned up to that point.
        /// </summary>
        internal static void Load(string applicationXml)
        {
            XmlDocument document = new XmlDocument();
            document.Load(applicationXml);
            // The XML's own folder, made absolute even when the path given is relative, and passed
            // to each DeviceAttributes below.
            string folder = Path.GetDirectoryName(Path.GetFullPath(applicationXml));
            XmlElement application = (XmlElement)document.SelectSingleNode("appParams/application");
            Brand = application.GetAttribute("brand");
            SoftwareFriendlyName = application.GetAttribute("softwareFriendlyName");
            Version = application.GetAttribute("version");
            // Enum.Parse matches names case-sensitively and also accepts a numeric string; an
            // empty or unknown value throws.
            VisualMode = (GuiMasterVisualMode)Enum.Parse(typeof(GuiMasterVisualMode), application.GetAttribute("visualMode"));
            Language = application.GetAttribute("language");
            AppLanguages = application.GetAttribute("appLanguages");
            // Only the exact lowercase text "true" counts, so "True" or "1" reads as false.
            ValidityManagerPresent = application.GetAttribute("validityManagerPresent") == "true";
            ChangeLanguageRequireUserConfirmation = application.GetAttribute("changeLanguageRequireUserConfirmation") == "true";
            // An absent or empty attribute is stored as null, so callers can test these three
            // paths for null, while the other strings stay empty instead.
            ImagePath = NullIfEmpty(application.GetAttribute("imagePath"));
            PlantRulesXml = NullIfEmpty(application.GetAttribute("plantRulesXml"));
            MultiProjectValidationXml = NullIfEmpty(application.GetAttribute("multiProjectValidationXml"));
            PlantManagerXmlFileName = application.GetAttribute("plantManagerXml");
            PlantFileExtension = application.GetAttribute("plantFileExtension");
            TimeZone = application.GetAttribute("timeZone");
            ProjectPassword = application.GetAttribute("projectPassword");
            // int.Parse throws on an absent (empty) width or height, so both attributes are
            // required.
            DialogStandardSize = new Size(int.Parse(application.GetAttribute("dialogWidth")), int.Parse(application.GetAttribute("dialogHeight")));
            ActiveMenuItems = document.SelectNodes("appParams/menu/item").Cast<XmlNode>().Select(item => item.InnerText).ToList();
            // A repeated owner id makes ToDictionary throw, and a non-numeric id fails in
            // int.Parse.
            DictOwnerIdDescriptionKey = document.SelectNodes("appParams/validityOwners/owner").Cast<XmlElement>()
                .ToDictionary(owner => int.Parse(owner.GetAttribute("id")), owner => owner.GetAttribute("key"));
            _devices.Clear();
            foreach (XmlElement device in document.SelectNodes("appParams/devices/device"))
            {
                _devices.Add(new DeviceAttributes(device, folder));
            }
        }

        internal static bool IsMonoConfigurator()
        {
            return VisualMode == GuiMasterVisualMode.MonoConfigurator;
        }

        internal static IEnumerable<DeviceAttributes> GetDeviceAttributes()
        {
            return _devices;
        }

        /// <summary>The attributes of the device type; null for a type the application lacks.</summary>
        internal static DeviceAttributes GetDeviceAttributes(string deviceType)
        {
            // Matches the type name with an ordinal, case-sensitive comparison; if the XML repeats
            // a type, the first device with it wins.
            return _devices.FirstOrDefault(device => device.DeviceType.DeviceType == deviceType);
        }

        /// <summary>Loads each device type's dictionary in the current language.</summary>
        internal static void InitResManagers()
        {
            // Builds a new dictionary on each call, so calling it again after Language changes
            // picks up the new language; two devices with the same type make ToDictionary throw.
            _deviceTypeResManagers = _devices.ToDictionary(device => device.DeviceType.DeviceType, device => device.LoadResourceManager(Language, TextID));
        }

        internal static Dictionary<string, TxtResourceManager> GetDeviceTypeResManagers()
        {
            return _deviceTypeResManagers;
        }

        /// <summary>The validation rules file of each device type that has one.</summary>
        internal static Dictionary<string, string> GetDeviceTypeRules()
        {
            // Devices without a rules file are skipped, and a repeated type throws here as well.
            return _devices.Where(device => device.RulesFile != null).ToDictionary(device => device.DeviceType.DeviceType, device => device.RulesFile);
        }

        /// <summary>
        /// For example, "" and null both give null, while "a.png" comes back unchanged.
        /// </summary>
        internal static string NullIfEmpty(string value)
        {
            return string.IsNullOrEmpty(value) ? null : value;
        }
    }
}
