using System.Collections;
using System.Collections.Generic;
using CalraVia.BTValidityManagerWpf;
using CalraVia.Core.Logging;
using CalraVia.Core.Resources;
using CalraVia.GUI.DeviceSelector;
using CalraVia.GUI.PlantManager;
using CalraVia.GUI.Template.v2;
using CalraVia.GUI.UPNPSearcher;
using CalraVia.GUIMasterCommon;
using CalraVia.SDC;

namespace CalraVia.GUIDirector.Factories
{
    // One factory per module: GetModule builds the module with the director's settings. The
    // modules live in the application's folder (moduleBasePath), which the program references
    // them from; lang and logLevel are the settings of modules that take no more.

    internal class GUIMasterFactory
    {
        /// <summary>
        /// Every argument is passed straight through, in the same order, to the GUIMaster
        /// constructor.
        /// </summary>
        internal object GetModule(BTThemeParser themeParser, Hashtable appAttributes, bool textId, bool validityManagerPresent, List<string> activeMenuItems,
                                  SDCManager sdc, ValidityManager validityManager, GuiMasterVisualMode visualMode, string imagePath,
                                  UPNPSearcherManager searcher, PlantManagerManager plantManager, DeviceSelectorManager selector)
        {
            return new calravia.GUIMaster.GUIMaster(themeParser, appAttributes, textId, validityManagerPresent, activeMenuItems, sdc, validityManager,
                                                     visualMode, imagePath, searcher, plantManager, selector);
        }
    }

    internal class ValidityManagerFactory
    {
        /// <summary>
        /// ValidityManager is built from only the resource manager, the theme and the owner keys.
        /// The other parameters keep the signature alike across the module factories.
        /// </summary>
        internal object GetModule(TxtResourceManager resourceManager, string lang, string moduleBasePath, int logLevel, BTThemeParser themeParser,
                                  Dictionary<int, string> ownerIdDescriptionKeys)
        {
            return new ValidityManager(resourceManager, themeParser, ownerIdDescriptionKeys);
        }
    }

    internal class SVMFactory
    {
        internal object GetModule(string plantRulesXml, string multiProjectValidationXml, Dictionary<string, string> deviceTypeRules,
                                  Dictionary<string, TxtResourceManager> deviceTypeResManagers, string lang, TxtResourceManager resourceManager)
        {
            return new CalraVia.SVM.SVM(plantRulesXml, multiProjectValidationXml, deviceTypeRules, deviceTypeResManagers, lang, resourceManager);
        }
    }

    internal class UPNPSearcherFactory
    {
        internal object GetModule(TxtResourceManager resourceManager, string lang, string moduleBasePath, int logLevel, BTThemeParser themeParser)
        {
            // This is obtained through GetInstance instead of being constructed, unlike the device
            // selector.
            return UPNPSearcherManager.GetInstance(resourceManager, themeParser);
        }
    }

    internal class DeviceSelectorFactory
    {
        internal object GetModule(TxtResourceManager resourceManager, string lang, string moduleBasePath, int logLevel, string plantManagerXml,
                                  BTThemeParser themeParser, string appDataFolder)
        {
            return new DeviceSelectorManager(resourceManager, plantManagerXml, themeParser);
        }
    }

    internal class PlantManagerFactory
    {
        internal object GetModule(TxtResourceManager resourceManager, string lang, string moduleBasePath, int logLevel, string plantManagerXml,
                                  BTThemeParser themeParser, string appDataFolder)
        {
            // This is also obtained through GetInstance, with the plant manager XML.
            return PlantManagerManager.GetInstance(resourceManager, plantManagerXml, themeParser);
        }
    }

    internal class SDCFactory
    {
        internal object GetModule(BTThemeParser themeParser, string brand, string softwareName, string basePath, string workingFolder, string sdcXmlFileName,
                                  TxtResourceManager deviceResourceManager, string lang, bool textId, int logLevel, Logger logger)
        {
            // SDC gets the device's resource manager, not the director's, along with the logger
            // and log level.
            return new SDCManager(themeParser, brand, softwareName, basePath, workingFolder, sdcXmlFileName, deviceResourceManager, lang, textId, logLevel, logger);
        }
    }
}
