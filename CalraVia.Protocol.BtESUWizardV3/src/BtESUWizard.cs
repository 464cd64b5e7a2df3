using System.Windows.Forms;
using System.Xml;

namespace CalraVia.Protocol.BtESUWizardV3
{
    /// <summary>
    /// Runs a device operation in a modal wizard window. The request XML (built by
    /// Utility.XMLHelper) says what to do; the results are written back into it.
    /// </summary>
    public partial class BtESUWizard : IBtESUWizard
    {
        /// <summary>Runs the request saved in the file and saves it back with the results.</summary>
        public void RunEmbedded(string formCaption, string xmlCfgFilePath)
        {
            XmlDocument request = new XmlDocument();
            request.Load(xmlCfgFilePath);
            RunEmbedded(null, formCaption, request);
            request.Save(xmlCfgFilePath);
        }

        /// <summary>Returns when the window closes, the results written into request.</summary>
        public void RunEmbedded(Form owner, string title, XmlDocument request)
        {
            using (WizardForm form = new WizardForm(title, new WizardOperation(request)))
            {
                ApplyTheme(form);
                form.ShowDialog(owner);
            }
        }

        /// <summary>Themes the window with ThemeParser (BtESUWizard.Theme.cs).</summary>
        partial void ApplyTheme(Form form);
    }
}
