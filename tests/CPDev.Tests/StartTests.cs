using System;
using System.Diagnostics;
using System.IO;
using System.Xml;
using Xunit;

namespace CPDev.Tests
{
    public class StartTests
    {
        readonly string home = Path.Combine(Path.GetTempPath(), "cpdev-start-" + Guid.NewGuid().ToString("N"));

        int Run(params string[] args)
        {
            ProcessStartInfo psi = new ProcessStartInfo("mono", "\"" + Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "CPDev.exe") + "\" " + string.Join(" ", args)) { UseShellExecute = false, RedirectStandardError = true };
            psi.EnvironmentVariables["XDG_CONFIG_HOME"] = home;
            using (Process p = Process.Start(psi))
            {
                string err = p.StandardError.ReadToEnd();
                Assert.True(p.WaitForExit(60000), "no window may stay open");
                Assert.True(p.ExitCode == 0, err);
                return p.ExitCode;
            }
        }

        string Setting(string key)
        {
            XmlDocument doc = new XmlDocument();
            doc.Load(Path.Combine(home, "CPDev", "CPDev.settings.xml"));
            return doc.SelectSingleNode("//KEY[@name='" + key + "']")?.InnerText;
        }

        [Fact]
        public void QuietExitEndsWithoutWindow()
        {
            Assert.Equal(0, Run("--quiet", "--exit"));
        }

        [Fact]
        public void SettingSurvivesRestartAndResetRestoresDefault()
        {
            Assert.Equal(0, Run("--set-save-exit", "Global.RFL_MaxEntries=7"));
            Assert.Equal(0, Run("--quiet", "--exit"));
            Assert.Equal("7", Setting("Global.RFL_MaxEntries"));
            Assert.Equal(0, Run("--resetconfig"));
            Assert.Null(Setting("Global.RFL_MaxEntries"));
            Assert.NotNull(Setting("Global.DefaultVMSpec"));
        }
    }
}
