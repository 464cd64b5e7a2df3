using System.Diagnostics;
using System.IO;
using calravia.WSConfig.Configurator.Utilities;
using Xunit;
using Configurator = calravia.WSConfig.Configurator;

namespace CalraVia.Tests.WSConfig
{
    [Collection("ProgramA")]
    public class StartTests
    {
        private static readonly string ExeFolder = Path.GetDirectoryName(typeof(calravia.WSConfig.SplashForm).Assembly.Location);

        [Fact]
        public void StartReadsTheShippedAttributesAndShowsTheStartMenu()
        {
            // The attributes come from the shipped appParams.dll, through the splash to the
            // configurator's Start.
            ProgramA program = ProgramA.Instance;

            Assert.Equal("WSConfig", Configurator.AppAttributes.SoftwareFriendlyName);
            Assert.Equal("3.7.120", Configurator.AppAttributes.AppVersion);
            Assert.Contains("lights", Configurator.Utilities.GenericUtilities.ConfigEntities);
            Assert.True(program.Run(() => AppHelper.AppStartMenuForm.Visible));
            Assert.False(program.Run(() => AppHelper.AppMainForm.Visible));
        }

        [Fact]
        public void StartShowsTheStartMenuAndASecondStartExitsAtOnce()
        {
            Process first = RunWSConfig(ExeFolder);
            try
            {
                // The start menu is the window captioned with the software's name.
                Assert.True(WaitForWindow("\"WSConfig\"", 60000));
                Process second = RunWSConfig(ExeFolder);
                Assert.True(second.WaitForExit(20000));
                Assert.Equal(0, second.ExitCode);
                Assert.False(first.HasExited);
            }
            finally
            {
                if (!first.HasExited) first.Kill();
            }
        }

        [Fact]
        public void StartWithoutAppParamsStops()
        {
            string folder = Path.Combine(Path.GetTempPath(), "wsconfig-noparams");
            Directory.CreateDirectory(folder);
            foreach (string file in Directory.GetFiles(ExeFolder))
            {
                if (Path.GetFileName(file) != "appParams.dll")
                {
                    File.Copy(file, Path.Combine(folder, Path.GetFileName(file)), true);
                }
            }
            Process start = RunWSConfig(folder);
            Assert.True(start.WaitForExit(20000));
            Assert.NotEqual(0, start.ExitCode);
        }

        private static bool WaitForWindow(string name, int timeout)
        {
            Stopwatch watch = Stopwatch.StartNew();
            while (watch.ElapsedMilliseconds < timeout)
            {
                Process list = Process.Start(new ProcessStartInfo("xwininfo", "-root -tree") { UseShellExecute = false, RedirectStandardOutput = true });
                string windows = list.StandardOutput.ReadToEnd();
                list.WaitForExit();
                if (windows.Contains(name)) return true;
                System.Threading.Thread.Sleep(500);
            }
            return false;
        }

        private static Process RunWSConfig(string folder)
        {
            ProcessStartInfo info = new ProcessStartInfo("mono", "\"" + Path.Combine(folder, "WSConfig.exe") + "\"")
            {
                UseShellExecute = false,
                RedirectStandardError = true,
                RedirectStandardOutput = true
            };
            Process process = Process.Start(info);
            process.StandardError.ReadToEndAsync();
            process.StandardOutput.ReadToEndAsync();
            return process;
        }
    }
}
