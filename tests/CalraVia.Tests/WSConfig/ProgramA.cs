using System;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using calravia.WSConfig;
using calravia.WSConfig.Configurator.Utilities;
using CalraVia.Configurators.WSConfig.NodeParser;
using CalraVia.Core.Utils;
using Xunit;

namespace CalraVia.Tests.WSConfig
{
    /// <summary>
    /// Program A started once per test run as its Main starts it, on its own UI thread, which
    /// keeps running its message loop: the splash loads the application and hands over to the
    /// configurator, which shows the start menu. Tests run their steps on that thread.
    /// </summary>
    public sealed class ProgramA
    {
        private static readonly Lazy<ProgramA> _instance = new Lazy<ProgramA>(() => new ProgramA());

        public static ProgramA Instance
        {
            get { return _instance.Value; }
        }

        private ProgramA()
        {
            ManualResetEventSlim shown = new ManualResetEventSlim();
            Exception failure = null;
            Thread ui = new Thread(delegate ()
            {
                System.Windows.Forms.Timer poll = new System.Windows.Forms.Timer { Interval = 100 };
                poll.Tick += delegate
                {
                    if (AppHelper.AppStartMenuForm != null && AppHelper.AppStartMenuForm.Visible)
                    {
                        poll.Stop();
                        shown.Set();
                    }
                };
                poll.Start();
                try
                {
                    ReadAttributesAsMainDoes();
                    Application.Run(new SplashForm(true));
                }
                catch (Exception ex)
                {
                    failure = ex;
                    shown.Set();
                }
            });
            ui.SetApartmentState(ApartmentState.STA);
            ui.IsBackground = true;
            ui.Start();
            if (!shown.Wait(TimeSpan.FromSeconds(60)) || failure != null)
            {
                throw new InvalidOperationException("Program A did not reach its start menu", failure);
            }
        }

        /// <summary>
        /// Main's first steps: appParams.xml out of the shipped appParams.dll, the attributes and
        /// the node and entity lists read, the file removed. Main takes appParams.dll from the
        /// process's startup folder, which under the test host is the host's own; here it is the
        /// folder of WSConfig.exe, where the build puts it.
        /// </summary>
        private static void ReadAttributesAsMainDoes()
        {
            string exeFolder = Path.GetDirectoryName(typeof(SplashForm).Assembly.Location);
            string xml = Path.Combine(exeFolder, "appParams.xml");
            using (Stream stream = Assembly.LoadFile(Path.Combine(exeFolder, "appParams.dll")).GetManifestResourceStream("appParams.xml"))
            {
                BTUtil.Copy(stream, xml);
            }
            try
            {
                Type splash = typeof(SplashForm);
                BindingFlags flags = BindingFlags.NonPublic | BindingFlags.Static;
                splash.GetField("_appAttributesHT", flags).SetValue(null, splash.GetMethod("GetAppAttributes", flags).Invoke(null, null));
                splash.GetField("_nodes", flags).SetValue(null, BTConfigNodesParser.GetInstance().GetNodeList());
                splash.GetField("_entities", flags).SetValue(null, BTConfigNodesParser.GetInstance().GetEntityList());
            }
            finally
            {
                File.Delete(xml);
            }
        }

        /// <summary>Runs a step on the program's UI thread.</summary>
        public T Run<T>(Func<T> step)
        {
            return (T)AppHelper.AppStartMenuForm.Invoke(step);
        }

        public void Run(Action step)
        {
            AppHelper.AppStartMenuForm.Invoke(step);
        }
    }

    [CollectionDefinition("ProgramA")]
    public class ProgramACollection
    {
    }
}
