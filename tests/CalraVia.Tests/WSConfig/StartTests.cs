/*
 * Starts WSConfig in two ways and checks how it comes up. One way is the shared in-process
 * ProgramA instance, whose attributes and start-menu title are read directly. The other is a
 * separate `mono WSConfig.exe` process, watched from outside through its exit code and through the
 * X windows that `xwininfo` lists. The collection attribute puts these tests in the "ProgramA"
 * collection, so xUnit runs them one after another with the other tests that drive the same
 * program.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Xunit;
using Configurator = calravia.WSConfig.Configurator;

namespace CalraVia.Tests.WSConfig
{
    [Collection("ProgramA")]
    public class StartTests
    {
        /// <summary>
        /// The folder of the built WSConfig.exe, which is the assembly holding SplashForm; the
        /// separate processes are started from it.
        /// </summary>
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
            // Shown gets " and the main form" appended only when the main form is visible, so an
            // exact match means the start menu came up alone.
            Assert.Equal("WSConfig", program.Shown);
        }

        [Fact]
        public void StartShowsTheStartMenuAndASecondStartExitsAtOnce()
        {
            // The starts have a temp folder of their own (the instance's marker), apart from this
            // process's program.
            string temp = UiProgram.EmptyFolder(Path.Combine(Path.GetTempPath(), "wsconfig-instance"));
            // The quotes limit the match to a window name that is exactly "WSConfig" as xwininfo
            // prints it. Windows already open, such as ProgramA's own start menu, are counted
            // first so they are not taken for the new process's window.
            int before = CountWindows("\"WSConfig\"");
            Process first = RunWSConfig(ExeFolder, temp);
            try
            {
                // The start menu is the window captioned with the software's name.
                Assert.True(WaitFor(() => CountWindows("\"WSConfig\"") > before, 60000));
                // The second process gets the same TMPDIR as the first, so both see the same
                // instance folder.
                Process second = RunWSConfig(ExeFolder, temp);
                Assert.True(second.WaitForExit(20000));
                Assert.Equal(0, second.ExitCode);
                Assert.False(first.HasExited);
            }
            finally
            {
                // Kills the first process when an assertion fails, so it does not outlive the
                // test.
                if (!first.HasExited) first.Kill();
            }
        }

        [Fact]
        public void StartWithoutAppParamsStops()
        {
            string folder = Path.Combine(Path.GetTempPath(), "wsconfig-noparams");
            Directory.CreateDirectory(folder);
            // Copies only the top-level files of the exe folder. Overwriting lets later runs reuse
            // the same folder.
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

        /// <summary>
        /// Checks the condition at once, then every 500 ms until it holds or the timeout (in ms)
        /// has passed; with 60000 that is about 120 checks.
        /// </summary>
        private static bool WaitFor(Func<bool> condition, int timeout)
        {
            Stopwatch watch = Stopwatch.StartNew();
            while (watch.ElapsedMilliseconds < timeout)
            {
                if (condition()) return true;
                System.Threading.Thread.Sleep(500);
            }
            return false;
        }

        private static int CountWindows(string name)
        {
            // `xwininfo -root -tree` prints one line per window, so counting the matching lines
            // counts the windows.
            Process list = Process.Start(new ProcessStartInfo("xwininfo", "-root -tree") { UseShellExecute = false, RedirectStandardOutput = true });
            string windows = list.StandardOutput.ReadToEnd();
            list.WaitForExit();
            return windows.Split('\n').Count(line => line.Contains(name));
        }

        private static Process RunWSConfig(string folder, string temp = null)
        {
            ProcessStartInfo info = new ProcessStartInfo("mono", "\"" + Path.Combine(folder, "WSConfig.exe") + "\"")
            {
                UseShellExecute = false,
                RedirectStandardError = true,
                RedirectStandardOutput = true
            };
            // With no temp folder given, the child uses this process's temp path.
            info.EnvironmentVariables["TMPDIR"] = temp ?? Path.GetTempPath();
            Process process = Process.Start(info);
            // Both output pipes are drained in the background so the child never blocks on a full
            // pipe buffer.
            process.StandardError.ReadToEndAsync();
            process.StandardOutput.ReadToEndAsync();
            return process;
        }
    }
}
