using System;
using System.IO;
using CalraVia.Core.Logging;

namespace calravia.WSConfig.Common.StaticManagers
{
    /// <summary>
    /// The application's log file. Level 0 (the default) logs nothing; a higher level logs
    /// messages and exceptions. The file is &lt;AppLog folder&gt;\&lt;SwFriendlyNameWithVersion&gt;.log
    /// until SetLogFileParams names another.
    /// </summary>
    public static class LogManager
    {
        private static readonly object _lock = new object();
        private static int _logLevel;
        private static string _logFile;

        /// <summary>
        /// Starts a new log file in the application's log folder.
        /// </summary>
        public static void CreateLogFile()
        {
            lock (_lock)
            {
                _logFile = Path.Combine(AppFolderManager.GetFolder(FolderTypes.AppLog), AppFolderManager.SwFriendlyNameWithVersion + ".log");
                Directory.CreateDirectory(Path.GetDirectoryName(_logFile));
                File.WriteAllText(_logFile, string.Empty);
            }
        }

        /// <summary>
        /// Logs from now on to folder\appName.log, appending.
        /// </summary>
        public static void SetLogFileParams(string appName, string folder)
        {
            lock (_lock)
            {
                Directory.CreateDirectory(folder);
                _logFile = Path.Combine(folder, appName + ".log");
            }
        }

        public static int GetLogLevel()
        {
            return _logLevel;
        }

        public static void SetLogLevel(int level)
        {
            _logLevel = level;
        }

        public static void Log(string message)
        {
            Write(message);
        }

        public static void Log(string format, params object[] args)
        {
            Write(string.Format(format, args));
        }

        /// <summary>A logger to the same file at the same level, for the components.</summary>
        public static Logger MyLogger
        {
            get { return new Logger(_logFile, _logLevel); }
        }

        /// <summary>
        /// Logs the exception, with its stack, under the location tag, e.g. "[Class][Method]".
        /// </summary>
        public static void LogException(Exception ex, string location)
        {
            Write(location + " " + ex);
        }

        private static void Write(string text)
        {
            lock (_lock)
            {
                if (_logLevel > 0 && _logFile != null)
                {
                    File.AppendAllText(_logFile, string.Format("{0:yyyy-MM-dd HH:mm:ss.fff} {1}{2}", DateTime.Now, text, Environment.NewLine));
                }
            }
        }
    }
}
