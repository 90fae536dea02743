/*
 * Tests that start CPDev.exe itself, each run under mono with XDG_CONFIG_HOME pointing at a fresh
 * temporary folder, so the settings file it writes can be read back as XML. Run requires every
 * start to exit within a minute with exit code 0; the mutex test instead runs the executable in a
 * second AppDomain while a thread holds the mutex.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using System.Xml;
using Xunit;

namespace CPDev.Tests
{
    public class StartTests
    {
        /// <summary>
        /// A new folder name for each test instance, so runs never share settings.
        /// </summary>
        readonly string home = Path.Combine(Path.GetTempPath(), "cpdev-start-" + Guid.NewGuid().ToString("N"));

        void Run(params string[] args)
        {
            ProcessStartInfo psi = new ProcessStartInfo("mono", "\"" + Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "CPDev.exe") + "\" " + string.Join(" ", args)) { UseShellExecute = false, RedirectStandardError = true };
            psi.EnvironmentVariables["XDG_CONFIG_HOME"] = home;
            using (Process p = Process.Start(psi))
            {
                // Standard error is read asynchronously before waiting, so a full pipe cannot
                // stall the child process.
                Task<string> err = p.StandardError.ReadToEndAsync();
                bool ended = p.WaitForExit(60000);
                // After 60 seconds the process is killed, and the assertion fails with its
                // message.
                if (!ended) p.Kill();
                Assert.True(ended, "no window may stay open");
                Assert.True(p.ExitCode == 0, err.Result);
            }
        }

        string Setting(string key)
        {
            XmlDocument doc = new XmlDocument();
            doc.Load(Path.Combine(home, "CPDev", "CPDev.settings.xml"));
            // Returns the text of the KEY element whose name attribute matches, or null when there
            // is no such key.
            return doc.SelectSingleNode("//KEY[@name='" + key + "']")?.InnerText;
        }

        [Fact]
        public void SettingSurvivesRestartAndResetRestoresDefault()
        {
            Run("--set-save-exit", "Global.RFL_MaxEntries=7");
            // A second plain start and exit must keep the value written by the first run.
            Run("--quiet", "--exit");
            Assert.Equal("7", Setting("Global.RFL_MaxEntries"));
            Run("--resetconfig");
            // After --resetconfig the key is gone, while Global.DefaultVMSpec is still present.
            Assert.Null(Setting("Global.RFL_MaxEntries"));
            Assert.NotNull(Setting("Global.DefaultVMSpec"));
        }

        [Fact]
        public void StartsWithARecentListShorterThanItsCount()
        {
            // The list's count field says 3 but only one entry follows, and the next start must
            // still exit cleanly.
            Run("--set-save-exit", "Global.RFL_List=3,/tmp/a.cpdev,0");
            Run("--quiet", "--exit");
        }

        [Fact]
        public void StartWaitsForAnotherStartHoldingItsMutex()
        {
            // mono keeps named mutexes per process: the first start is a thread here, the second an AppDomain
            ManualResetEvent held = new ManualResetEvent(false);
            // The thread signals once it owns the mutex, then holds it for 500 ms, so the second
            // start begins while the mutex is taken and has to wait for it.
            Thread first = new Thread(() => { using (Mutex m = new Mutex(true, "CPDev.RomCreator")) { held.Set(); Thread.Sleep(500); m.ReleaseMutex(); } });
            first.Start();
            held.WaitOne();
            string cfg = Environment.GetEnvironmentVariable("XDG_CONFIG_HOME");
            AppDomain second = AppDomain.CreateDomain("second");
            try
            {
                Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", home);
                second.ExecuteAssembly(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "CPDev.exe"), new[] { "--quiet", "--exit" });
            }
            finally
            {
                // The finally block restores the environment variable, unloads the domain and
                // joins the thread, even when the start fails.
                Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", cfg);
                AppDomain.Unload(second);
                first.Join();
            }
        }
    }
}
