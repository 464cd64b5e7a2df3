using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Xml;
using CalraVia.GUI.CommonComponents.Plugins.Designer;
using CalraVia.GUI.Template.v2;

namespace CalraVia.GUI.Plugins.Common
{
    /// <summary>
    /// A plugin: a dialog editing values. SetValues gives the values shown, Show lets the user
    /// change them; on OK GetValues gives the new ones and GetResponse is Ok, else the values stay
    /// and GetResponse is Cancel. GetDescription describes the current values in words.
    /// </summary>
    public abstract class PluginManagerBase
    {
        private ArrayList _values = new ArrayList();
        private Response _response = Response.Cancel;

        /// <summary>
        /// The plugins take the application's language, text-id mode and log level; their dialogs
        /// show short fixed labels (the Open protocol's names where there are some).
        /// </summary>
        protected PluginManagerBase(string lang, bool textId, int logLevel)
        {
        }

        /// <summary>
        /// Hands the plugin its declared parameters and where its value lives: the project, the
        /// value's XPath in it, and the application's folders. Plugins that need none of it keep
        /// this empty body.
        /// </summary>
        public virtual void Init(IDictionary<string, string> parameters, XmlDocument project, string absolutePath, string basePath, string workingFolder, string dir, string tmpFolder)
        {
        }

        /// <summary>The theme of the plugins' dialogs.</summary>
        public static BTThemeParser ThemeParser { get; set; }

        public void SetValues(ArrayList values)
        {
            _values = new ArrayList(values);
        }

        public ArrayList GetValues()
        {
            return _values;
        }

        public Response GetResponse()
        {
            return _response;
        }

        public abstract string GetDescription();

        /// <summary>Shows the dialog until the user confirms valid values or cancels.</summary>
        public void Show()
        {
            using (PluginDialog dialog = new PluginDialog(ThemeParser, Title))
            {
                dialog.Accept = Edit(dialog);
                _response = dialog.ShowDialog() == DialogResult.OK ? Response.Ok : Response.Cancel;
                if (_response == Response.Ok) _values = dialog.Values;
            }
        }

        protected abstract string Title { get; }

        /// <summary>Adds the fields showing the values to the dialog; returns how to read them back (throwing ArgumentException if invalid).</summary>
        protected abstract Func<ArrayList> Edit(PluginDialog dialog);

        /// <summary>The first value as text ("" if none).</summary>
        protected string FirstValue()
        {
            return _values.Count == 0 || _values[0] == null ? string.Empty : _values[0].ToString();
        }
    }
}
