using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using CalraVia.Core.Exceptions;
using CalraVia.Core.Resources;
using CalraVia.Core.Utils;
using CalraVia.GUI.Template.v2;
using calravia.WSConfig.Common.StaticManagers;
using calravia.WSConfig.Configurator.Resources.Languages;
using calravia.WSConfig.Configurator.StaticManagers;
using calravia.WSConfig.Configurator.Utilities;

namespace calravia.WSConfig.Configurator
{
    /// <summary>
    /// The configurator's entry point, called by the exe once its splash has read the application
    /// parameters.
    /// </summary>
    public static class WSConfigurator
    {
        /// <summary>Raised by the about menu item; the exe shows its about box.</summary>
        public static event EventHandler AboutRequested;

        /// <summary>
        /// Hands over the theme, the application attributes, the /TEXTID mode and the enabled nodes
        /// and entities, builds the forms and managers and shows the start menu without blocking.
        /// Returns 0, or the error code of the step that failed.
        /// </summary>
        public static int Start(BTThemeParser themeParser, Hashtable appAttributes, bool textId, List<string> nodes, List<string> entities)
        {
            try
            {
                GenericUtilities.ThemeParser = themeParser;
                AppAttributes.Init(appAttributes);
                ((BTResourceManager)Lang.ResXResourceManager).TextID = textId;
                GenericUtilities.ConfigNodes = nodes;
                GenericUtilities.ConfigEntities = entities;
                Application.ThreadException += ExceptionManager.ThreadExceptionHandler;

                GenericUtilities.InitApplication();
                // The folders made, a Messages folder with no message (a new user's) gets the one
                // shipped in appResources.dll: the message window offers the folder's messages and
                // copies the first for a new one.
                string messages = AppFolderManager.GetFolder(FolderTypes.configMessages);
                if (Directory.GetFiles(messages).Length == 0)
                {
                    using (Stream wav = Assembly.LoadFile(Path.Combine(Application.StartupPath, AppAttributes.ResourcesDllName)).GetManifestResourceStream("messaggio.wav"))
                    {
                        BTUtil.Copy(wav, Path.Combine(messages, "messaggio.wav"));
                    }
                }
                AppHelper.AppStartMenuForm.Show();
                return 0;
            }
            catch (Exception ex)
            {
                LogManager.LogException(ex, "[WSConfigurator][Start]");
                BTException btEx = ex as BTException;
                return btEx != null && btEx.ErrorCode > 0 ? btEx.ErrorCode : (int)ErrorCodes.internalError;
            }
        }

        internal static void ShowAbout(Form sender)
        {
            if (AboutRequested != null)
            {
                AboutRequested(sender, EventArgs.Empty);
            }
        }
    }
}
