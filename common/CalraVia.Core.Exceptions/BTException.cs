using System;

namespace CalraVia.Core.Exceptions
{
    /// <summary>
    /// An application error carrying a numeric code; the code names a member of the caller's
    /// error-code enum, whose "err_" text the error managers show. A text-only exception has
    /// code -1 (undefined).
    /// </summary>
    public class BTException : Exception
    {
        public BTException()
        {
            ErrorCode = -1;
        }

        public BTException(string message, Exception innerException)
            : base(message, innerException)
        {
            ErrorCode = -1;
        }

        public BTException(int errorCode)
            : base("Error code " + errorCode)
        {
            ErrorCode = errorCode;
        }

        public BTException(int errorCode, string message)
            : base(message)
        {
            ErrorCode = errorCode;
        }

        public BTException(string message)
            : base(message)
        {
            ErrorCode = -1;
        }

        /// <summary>A text-only exception raised in source (e.g. "[Class][Method]").</summary>
        public BTException(string source, string message)
            : base(message)
        {
            Source = source;
            ErrorCode = -1;
        }

        public int ErrorCode { get; private set; }
    }
}
