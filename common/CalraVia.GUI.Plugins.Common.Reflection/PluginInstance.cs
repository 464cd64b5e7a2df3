using System.Collections.Generic;
using System.Xml;

namespace CalraVia.GUI.Plugins.Common.Reflection
{
    /// <summary>
    /// One use of a declared plugin, with the parameters of that use (&lt;par name="..."
    /// value="..."/&gt;). With PluginUseSetValues (the default) the value is handed to the plugin;
    /// otherwise the plugin reads it from the project itself.
    /// </summary>
    public class PluginInstance
    {
        private readonly PluginDefinition _definition;
        private readonly PluginReflectionHelper _helper;

        public PluginInstance(PluginDefinition definition, XmlNodeList pluginPars, PluginReflectionHelper helper)
        {
            _definition = definition;
            _helper = helper;
            Parameters = new Dictionary<string, string>();
            foreach (XmlElement par in pluginPars)
            {
                Parameters[par.GetAttribute("name")] = par.GetAttribute("value");
            }
            PluginUseSetValues = true;
        }

        public Dictionary<string, string> Parameters { get; private set; }
        public bool PluginUseSetValues { get; set; }

        public PluginManagerBase CreatePlugin()
        {
            return _helper.CreateInstance(_definition);
        }
    }
}
