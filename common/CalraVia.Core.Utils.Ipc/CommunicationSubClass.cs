using System;
using System.Diagnostics;
using System.IO;

namespace CalraVia.Core.Utils.Ipc
{
    /// <summary>
    /// The marker of a running instance (see SendMessageHelper); removed when the process exits.
    /// </summary>
    public class CommunicationSubClass
    {
        private readonly string _markerPath;

        internal CommunicationSubClass(string markerPath)
        {
            _markerPath = markerPath;
            File.WriteAllText(markerPath, Process.GetCurrentProcess().Id.ToString());
            AppDomain.CurrentDomain.ProcessExit += delegate { BTUtil.SafeDeleteFile(_markerPath); };
        }
    }
}
