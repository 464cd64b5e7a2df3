using System.Globalization;
using System.Reflection;
using System.Resources;

namespace CalraVia.Core.Resources
{
    /// <summary>
    /// A dictionary over the .resx resources embedded in an assembly (and its satellite
    /// assemblies), e.g. base name "calravia.WSConfig.Configurator.Resources.Languages.Lang".
    /// Texts are in the given culture, else in the current UI culture.
    /// </summary>
    public class ResXResourceManager : BTResourceManager
    {
        private readonly ResourceManager _resourceManager;
        private readonly CultureInfo _culture;

        public ResXResourceManager(string baseName, Assembly assembly)
            : this(baseName, assembly, null)
        {
        }

        public ResXResourceManager(string baseName, Assembly assembly, CultureInfo culture)
        {
            _resourceManager = new ResourceManager(baseName, assembly);
            _culture = culture;
        }

        protected override string GetText(string name, CultureInfo culture)
        {
            return _resourceManager.GetString(name, culture ?? _culture);
        }
    }
}
