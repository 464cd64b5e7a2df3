/*
 * Central error reporting: an exception is logged with a location tag, turned into a user-facing
 * message and shown in an error box titled with the application's friendly name.
 */
using System.Threading;
using System.Windows.Forms;
using CalraVia.Core.Exceptions;
using calravia.WSConfig.Common.StaticManagers;

namespace calravia.WSConfig.Configurator.StaticManagers
{
    internal class ExceptionManager
    {
        internal static void Manage(System.Exception ex, string location)
        {
            LogManager.LogException(ex, location);
            string message = ErrorCodeManager.GetErrorMessage(ex);

            MessageBox.Show(message, AppAttributes.SoftwareFriendlyName,
                            MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        /// <summary>
        /// Matches the ThreadException handler signature, so it can be attached there to send those
        /// exceptions through Manage.
        /// </summary>
        internal static void ThreadExceptionHandler(object sender, ThreadExceptionEventArgs e)
        {
            Manage(e.Exception, "[ExceptionManager][ThreadExceptionHandler]");
        }
    }
}
