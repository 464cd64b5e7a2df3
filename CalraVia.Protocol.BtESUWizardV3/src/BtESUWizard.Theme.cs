/*
 * Applies the theme held in a static property, shared by all wizards, to a wizard form through the
 * partial ApplyTheme method.
 */
using System.Windows.Forms;
using CalraVia.GUI.Template.v2;

namespace CalraVia.Protocol.BtESUWizardV3
{
    public partial class BtESUWizard
    {
        /// <summary>The application's theme, applied to the wizard window.</summary>
        public static BTThemeParser ThemeParser { get; set; }

        partial void ApplyTheme(Form form)
        {
            // With no theme set, nothing is applied and the form keeps its own look.
            if (ThemeParser != null)
            {
                ThemeParser.ApplyTheme(form);
            }
        }
    }
}
