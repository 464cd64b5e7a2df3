using System.Collections;
using System.Collections.Generic;
using System.Xml;
using CalraVia.GalviVex.Model;
using CalraVia.GUI.Plugins.Common;
using CalraVia.GUI.Plugins.Common.Reflection;

namespace CalraVia.GalviVex.Managers
{
    /// <summary>
    /// Makes the plugins of plugin values and passes values between them and the model.
    /// </summary>
    internal static class PluginManager
    {
        /// <summary>
        /// Makes the plugin of every plugin parameter and grid cell, with its value.
        /// </summary>
        internal static void InitPluginsUtility(Entities model, XmlDocument projectXml, string basePath, string workFolder, string tmpFolder)
        {
            model.GetEntities(ModelEntityType.Plugin).ForEach(e => InitPlugin(e, projectXml, basePath, workFolder, tmpFolder));
        }

        /// <summary>
        /// The same for the parameters with the ids given only.
        /// </summary>
        internal static void InitPluginsUtility(Entities model, List<string> pids, XmlDocument projectXml, string basePath, string workFolder, string tmpFolder)
        {
            foreach (string pid in pids)
            {
                Parameter parameter = model.GetParameter(pid);
                if (parameter != null && parameter.IsPlugin())
                {
                    InitPlugin(parameter, projectXml, basePath, workFolder, tmpFolder);
                }
            }
        }

        internal static PluginManagerBase CreatePlugin(PluginInstance pluginInstance, XmlDocument projectXml, string absPath, string basePath, string workFolder, string dir, string tmpFolder)
        {
            PluginManagerBase plugin = pluginInstance.CreatePlugin();
            plugin.Init(pluginInstance.Parameters, projectXml, absPath, basePath, workFolder, dir, tmpFolder);
            return plugin;
        }

        /// <summary>
        /// Hands the value to the entity's plugin, unless the plugin reads it from the project.
        /// </summary>
        internal static void SetPluginValue(ModelEntity entity)
        {
            PluginContent content = entity.Content as PluginContent;
            if (content != null && content.Plugin != null && content.PluginInstance.PluginUseSetValues)
            {
                content.Plugin.SetValues(new ArrayList { entity.Value });
            }
        }

        /// <summary>
        /// The value chosen in the entity's plugin.
        /// </summary>
        internal static string GetPluginValue(ModelEntity entity)
        {
            ArrayList values = ((PluginContent)entity.Content).Plugin.GetValues();
            return values.Count == 0 ? null : values[0] as string;
        }

        private static void InitPlugin(ModelEntity entity, XmlDocument projectXml, string basePath, string workFolder, string tmpFolder)
        {
            PluginContent content = entity.Content as PluginContent;
            if (content == null)
            {
                return;
            }
            content.Plugin = CreatePlugin(content.PluginInstance, projectXml, entity.GetAbsolutePath(), basePath, workFolder, entity.Dir, tmpFolder);
            SetPluginValue(entity);
        }
    }
}
