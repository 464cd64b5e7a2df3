using System.Linq;
using System.Windows.Forms;
using CalraVia.GUIDirector.Localization;

namespace CalraVia.GUIDirector.Utilities
{
    /// <summary>
    /// The file dialogs of device project files and plant files. The project files offered are
    /// those of the device type set by Update (of every device type when none is set).
    /// </summary>
    internal static class DialogsManager
    {
        private static DeviceAttributes _deviceAttributes;
        private static string _projectFilter;
        private static string _plantFilter;

        /// <summary>Builds the dialogs' filters again in the current language.</summary>
        internal static void ChangeLanguage()
        {
            string extensions = string.Join(";", (_deviceAttributes == null ? AppAttributes.GetDeviceAttributes() : new[] { _deviceAttributes })
                .Select(device => device.ProjectFileExtensions.GetExtensionsForDialog()).Where(e => e.Length > 0).Distinct());
            _projectFilter = string.Format("{0} ({1})|{1}", Localize.GetString("dialog.projectFiles"), extensions);
            _plantFilter = string.Format("{0} (*.{1})|*.{1}", Localize.GetString("dialog.plantFiles"), AppAttributes.PlantFileExtension);
        }

        internal static void Update(DeviceAttributes deviceAttributes)
        {
            _deviceAttributes = deviceAttributes;
            ChangeLanguage();
        }

        /// <summary>The device project file the user picks; cancel when none.</summary>
        internal static string OpenPrj(out bool cancel)
        {
            return Open(_projectFilter, Localize.GetString("dialog.openProject"), out cancel);
        }

        /// <summary>Where the user saves the device project, of the device type's first extension.</summary>
        internal static string SavePrj(DeviceAttributes deviceAttributes, string fileName, IWin32Window owner, out bool cancel)
        {
            Update(deviceAttributes);
            return Save(_projectFilter, deviceAttributes.ProjectFileExtensions.GetExtensionsForDialog().Split(';')[0].TrimStart('*', '.'), fileName, owner, out cancel);
        }

        internal static string OpenPlant(string title, IWin32Window owner, out bool cancel)
        {
            ChangeLanguage();
            return Open(_plantFilter, title, out cancel, owner);
        }

        internal static string SavePlant(string fileName, IWin32Window owner, out bool cancel)
        {
            ChangeLanguage();
            return Save(_plantFilter, AppAttributes.PlantFileExtension, fileName, owner, out cancel);
        }

        private static string Open(string filter, string title, out bool cancel, IWin32Window owner = null)
        {
            using (OpenFileDialog dialog = new OpenFileDialog { Filter = filter, Title = title })
            {
                cancel = dialog.ShowDialog(owner) != DialogResult.OK;
                return cancel ? null : dialog.FileName;
            }
        }

        private static string Save(string filter, string extension, string fileName, IWin32Window owner, out bool cancel)
        {
            using (SaveFileDialog dialog = new SaveFileDialog { Filter = filter, DefaultExt = extension, FileName = fileName })
            {
                cancel = dialog.ShowDialog(owner) != DialogResult.OK;
                return cancel ? null : dialog.FileName;
            }
        }
    }
}
