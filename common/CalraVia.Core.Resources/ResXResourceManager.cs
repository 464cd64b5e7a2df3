using System.Globalization;
using System.Reflection;
using System.Resources;

namespace CalraVia.Core.Resources
{
    /// <summary>
    /// A dictionary over the .resx resources embedded in an assembly (and its satellite
    /// assemblies), e.g. base name "calravia.WSConfig.Configurator.Resources.Languages.Lang".
    /// </summary>
    public class ResXResourceManager : BTResourceManager
    {
        private readonly ResourceManager _resourceManager;

        public ResXResourceManager(string baseName, Assembly assembly)
        {
            _resourceManager = new ResourceManager(baseName, assembly);
        }

        protected override string GetText(string name, CultureInfo culture)
        {
            return _resourceManager.GetString(name, culture);
        }
    }
}
