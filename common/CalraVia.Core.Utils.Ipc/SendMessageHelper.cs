using System;
using System.Diagnostics;
using System.IO;
using System.Text;

namespace CalraVia.Core.Utils.Ipc
{
    /// <summary>
    /// Marks a running instance under a caption so another process can find it. Portable form of
    /// a captioned marker window: a file in the temp folder, named after the caption, holding the
    /// process id of its owner.
    /// </summary>
    public static class SendMessageHelper
    {
        /// <summary>
        /// Marks this process under caption; the marker lasts while the returned object is kept.
        /// </summary>
        public static CommunicationSubClass CreateWindowTitle(string caption)
        {
            return new CommunicationSubClass(GetMarkerPath(caption));
        }

        /// <summary>
        /// The id (&gt; 0) of another live process marked under caption, else 0. className is
        /// not used.
        /// </summary>
        public static int FindWindow(string className, string caption)
        {
            string path = GetMarkerPath(caption);
            int processId;
            try
            {
                if (!File.Exists(path) || !int.TryParse(File.ReadAllText(path).Trim(), out processId))
                {
                    return 0;
                }
                if (processId == Process.GetCurrentProcess().Id)
                {
                    return 0;
                }
                using (Process process = Process.GetProcessById(processId))
                {
                    return process.HasExited ? 0 : processId;
                }
            }
            catch (ArgumentException)
            {
                // No process has that id any more: the marker is stale.
                return 0;
            }
        }

        internal static string GetMarkerPath(string caption)
        {
            StringBuilder name = new StringBuilder("calravia-ipc-");
            foreach (char c in caption)
            {
                name.Append(char.IsLetterOrDigit(c) ? c : '_');
            }
            return Path.Combine(Path.GetTempPath(), name.Append(".pid").ToString());
        }
    }
}
