namespace CalraVia.GUI.Plugins.Common.Reflection
{
    /// <summary>
    /// A declared plugin: its type name, the assembly file holding it and its class.
    /// </summary>
    public class PluginDefinition
    {
        public PluginDefinition(string type, string assemblyFile, string className)
        {
            Type = type;
            AssemblyFile = assemblyFile;
            ClassName = className;
        }

        public string Type { get; private set; }
        public string AssemblyFile { get; private set; }
        public string ClassName { get; private set; }
    }
}
