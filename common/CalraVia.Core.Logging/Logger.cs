using System;
using System.IO;

namespace CalraVia.Core.Logging
{
    /// <summary>
    /// A log file that a module hands to its components. Level 0 logs nothing; a higher level
    /// logs messages and exceptions, each line with its time.
    /// </summary>
    public class Logger
    {
        private readonly object _lock = new object();
        private readonly string _logFile;
        private readonly int _level;

        public Logger(string logFile, int level)
        {
            _logFile = logFile;
            _level = level;
        }

        public int GetLevel()
        {
            return _level;
        }

        public void Log(string message)
        {
            lock (_lock)
            {
                if (_level > 0 && _logFile != null)
                {
                    File.AppendAllText(_logFile, string.Format("{0:yyyy-MM-dd HH:mm:ss.fff} {1}{2}", DateTime.Now, message, Environment.NewLine));
                }
            }
        }

        /// <summary>
        /// Logs the exception, with its stack, under the source, e.g. "[Class][Method]".
        /// </summary>
        public void LogException(string sourceDescription, Exception ex)
        {
            Log(sourceDescription + " " + ex);
        }
    }
}
