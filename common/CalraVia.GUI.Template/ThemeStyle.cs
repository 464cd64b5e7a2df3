/*
 * Reads one theme style element into an optional back colour, fore colour and font, and copies
 * onto a control only those the element set. A missing attribute leaves Color.Empty or a null
 * Font, and Apply skips it.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;

namespace CalraVia.GUI.Template
{
    /// <summary>A style of the theme (see BTThemeParser): colours and font, each optional.</summary>
    public class ThemeStyle
    {
        public ThemeStyle(XmlElement style)
        {
            BackColor = ReadColor(style, "backColor");
            ForeColor = ReadColor(style, "foreColor");
            // A value such as "Tahoma, 8.25pt, style=Bold" is parsed culture-independently; a
            // malformed one throws and fails the whole theme load.
            if (style.HasAttribute("font")) Font = (Font)TypeDescriptor.GetConverter(typeof(Font)).ConvertFromInvariantString(style.GetAttribute("font"));
        }

        public Color BackColor { get; private set; }

        public Color ForeColor { get; private set; }

        public Font Font { get; private set; }

        public void Apply(Control control)
        {
            if (!BackColor.IsEmpty) control.BackColor = BackColor;
            if (!ForeColor.IsEmpty) control.ForeColor = ForeColor;
            if (Font != null) control.Font = Font;
        }

        private static Color ReadColor(XmlElement style, string attribute)
        {
            return style.HasAttribute(attribute) ? ColorTranslator.FromHtml(style.GetAttribute(attribute)) : Color.Empty;
        }
    }
}
