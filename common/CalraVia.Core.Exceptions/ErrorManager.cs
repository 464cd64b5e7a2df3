using System;
using CalraVia.Core.Resources;

namespace CalraVia.Core.Exceptions
{
    /// <summary>
    /// Turns an exception into the text shown to the user.
    /// </summary>
    public static class ErrorManager
    {
        /// <summary>
        /// The text of an exception whose code names no error-code enum: its message, with the
        /// messages of the exceptions that caused it.
        /// </summary>
        public static string GetErrorMessage(Exception ex, TxtResourceManager resourceManager)
        {
            string text = ex.Message;
            for (Exception inner = ex.InnerException; inner != null; inner = inner.InnerException)
            {
                text += Environment.NewLine + inner.Message;
            }
            return text;
        }

        /// <summary>
        /// A BTException whose code is a member of errorCodesType gets the resource text
        /// "err_" + member name; any other exception, or a code without text, gets its message.
        /// </summary>
        public static string GetErrorMessage(Exception ex, TxtResourceManager resourceManager, Type errorCodesType)
        {
            BTException btEx = ex as BTException;
            if (btEx != null && Enum.IsDefined(errorCodesType, btEx.ErrorCode))
            {
                string text = resourceManager.GetString("err_" + Enum.GetName(errorCodesType, btEx.ErrorCode));
                if (!string.IsNullOrEmpty(text))
                {
                    return text;
                }
            }
            return ex.Message;
        }
    }
}
