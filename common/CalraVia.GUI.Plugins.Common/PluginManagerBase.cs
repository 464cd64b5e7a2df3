using System.Collections;
using System.Collections.Generic;
using System.Xml;

namespace CalraVia.GUI.Plugins.Common
{
    /// <summary>
    /// Base of the value-editor plugins: a dialog that edits a value (Show), tells how it was
    /// closed (GetResponse), takes and gives back the values, and describes the value in words.
    /// </summary>
    public abstract class PluginManagerBase
    {
        /// <summary>
        /// Hands the plugin its declared parameters and where its value lives: the project, the
        /// value's XPath in it, and the application's folders. Plugins that need none of it keep
        /// this empty body.
        /// </summary>
        public virtual void Init(IDictionary<string, string> parameters, XmlDocument project, string absolutePath, string basePath, string workingFolder, string dir, string tmpFolder)
        {
        }

        public abstract void Show();
        public abstract Response GetResponse();
        public abstract void SetValues(ArrayList values);
        public abstract ArrayList GetValues();
        public abstract string GetDescription();
    }
}
