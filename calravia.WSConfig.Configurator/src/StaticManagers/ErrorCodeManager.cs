using System;
using System.Text;
using System.Resources;
using calravia.WSConfig.Configurator.Resources.Languages;

using CalraVia.Core.Exceptions;

namespace calravia.WSConfig.Configurator.StaticManagers
{
	/// <summary>
	/// Manages the provided exceptions, extracting the associated fiendly text.
	/// </summary>
	internal class ErrorCodeManager
	{

		/// <summary>
		/// BTExceptions whose code is defined in ErrorCodes get their localized "err_" text.
		/// Undefined codes and all other exceptions fall back to the generic internal-error format.
		/// </summary>
		internal static string GetErrorMessage(Exception ex)
		{
			if (ex is BTException)
			{
				if (Enum.IsDefined(typeof(ErrorCodes), ((BTException)ex).ErrorCode))
				{
					return Lang.ResXResourceManager.GetString(GetErrorCodeText((BTException)ex));
				}

				return Lang.genericText_internalErrorFormat(((BTException)ex).ErrorCode);
			}

			if (ex is NotImplementedException)
			{
				return Lang.genericText_internalErrorFormat(ex.Message);
			}

			// Exceptions that are neither BTException nor NotImplementedException show their stack
			// trace rather than their message.
			return Lang.genericText_internalErrorFormat(ex.StackTrace);
		}

		internal static string GetErrorMessage(ErrorCodes errorCode)
		{
			if (Enum.IsDefined(typeof(ErrorCodes), errorCode))
			{
				return Lang.ResXResourceManager.GetString("err_" + errorCode);
			}

			return Lang.genericText_internalErrorFormat((int)errorCode);
		}

		
		/// <summary>
		/// The resource key is "err_" plus the enum member name. A code defined as
		/// unableToSaveProject gives "err_unableToSaveProject".
		/// </summary>
		private static string GetErrorCodeText(BTException ex)
		{
			return "err_" + (ErrorCodes)ex.ErrorCode;
		}
		
	}
	
	
}
