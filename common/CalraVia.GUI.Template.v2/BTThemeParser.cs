using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using CalraVia.Core.Utils;

namespace CalraVia.GUI.Template.v2
{
    /// <summary>What the theme parser writes to its log.</summary>
    public enum LogComponentLevels
    {
        Error
    }

    /// <summary>
    /// The application's theme: the styles of theme.xml in the theme zip, each for the controls
    /// whose Tag is the style's tag, e.g.
    /// <c>&lt;theme&gt;&lt;style tag="splash/label" backColor="#FFFFFF" foreColor="Navy" font="Tahoma, 8.25pt, style=Bold"/&gt;&lt;/theme&gt;</c>.
    /// Colours are HTML colours, fonts as the font converter reads them; each attribute is optional.
    /// </summary>
    public class BTThemeParser
    {
        public const string ThemeFileName = "theme.xml";
        private readonly Dictionary<string, ThemeStyle> _styles = new Dictionary<string, ThemeStyle>();
        private readonly string _logFile;

        private BTThemeParser(string logFile)
        {
            _logFile = logFile;
        }

        /// <summary>Lays controls out right to left (Arabic).</summary>
        public bool RightToLeft { get; set; }

        /// <summary>
        /// Unzips zipFolder/zipName into tempFolder and reads its theme.xml. With a log level above
        /// zero, errors go to appName_theme.log in logFolder.
        /// </summary>
        public static BTThemeParser CreateInstance(string appName, string tempFolder, string zipName, string zipFolder, string logFolder,
            short logLevel, LogComponentLevels logComponentLevel)
        {
            BTThemeParser parser = new BTThemeParser(logLevel > 0 ? Path.Combine(logFolder, appName + "_theme.log") : null);
            try
            {
                BTUtil.UnzipAll(Path.Combine(zipFolder, zipName), null, tempFolder);
                XmlDocument document = new XmlDocument();
                document.Load(Path.Combine(tempFolder, ThemeFileName));
                foreach (XmlElement style in document.DocumentElement.SelectNodes("style"))
                    parser._styles[style.GetAttribute("tag")] = new ThemeStyle(style);
            }
            catch (Exception ex)
            {
                parser.Log(ex);
                throw;
            }
            return parser;
        }

        /// <summary>Styles the control and all it holds by their tags, and sets the reading order.</summary>
        public void ApplyTheme(Control control)
        {
            control.RightToLeft = RightToLeft ? System.Windows.Forms.RightToLeft.Yes : System.Windows.Forms.RightToLeft.No;
            Form form = control as Form;
            if (form != null) form.RightToLeftLayout = RightToLeft;
            Apply(control);
        }

        private void Apply(Control control)
        {
            ThemeStyle style;
            string tag = control.Tag as string;
            if (tag != null && _styles.TryGetValue(tag, out style)) Try(delegate { style.Apply(control); });
            foreach (Control child in control.Controls)
                Apply(child);
        }

        /// <summary>A style a control cannot take (e.g. a transparent colour) is logged and skipped.</summary>
        private void Try(MethodInvoker apply)
        {
            try
            {
                apply();
            }
            catch (ArgumentException ex)
            {
                Log(ex);
            }
        }

        private void Log(Exception ex)
        {
            if (_logFile != null) File.AppendAllText(_logFile, DateTime.Now + " [BTThemeParser] " + ex.Message + Environment.NewLine);
        }
    }
}
