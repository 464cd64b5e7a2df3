using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Xml;
using CalraVia.Core.Exceptions;

namespace CalraVia.GUI.Plugins.Common.Reflection
{
    /// <summary>
    /// The plugins a configuration declares, as &lt;plugin type="..." assembly="x.dll"
    /// class="Namespace.Class"/&gt;, with the assembly files looked up in one folder.
    /// </summary>
    public class PluginReflectionHelper
    {
        private readonly string _assemblyFolder;
        private readonly Dictionary<string, PluginDefinition> _definitions = new Dictionary<string, PluginDefinition>();

        public PluginReflectionHelper(string assemblyFolder, XmlNodeList pluginsXml)
        {
            _assemblyFolder = assemblyFolder;
            foreach (XmlElement plugin in pluginsXml)
            {
                PluginDefinition definition = new PluginDefinition(plugin.GetAttribute("type"), plugin.GetAttribute("assembly"), plugin.GetAttribute("class"));
                _definitions[definition.Type] = definition;
            }
        }

        public PluginDefinition GetPluginDefinition(string pluginType)
        {
            PluginDefinition definition;
            if (!_definitions.TryGetValue(pluginType, out definition))
            {
                throw new BTException(string.Format("The plugin type '{0}' is not declared", pluginType));
            }
            return definition;
        }

        /// <summary>
        /// A new object of the plugin's class, made with its constructor without arguments.
        /// </summary>
        public PluginManagerBase CreateInstance(PluginDefinition definition)
        {
            Assembly assembly = Assembly.LoadFrom(Path.Combine(_assemblyFolder, definition.AssemblyFile));
            return (PluginManagerBase)Activator.CreateInstance(assembly.GetType(definition.ClassName, true));
        }
    }
}
