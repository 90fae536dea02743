using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using CPDev;
using Xunit;
using Xunit.Sdk;

[assembly: CollectionBehavior(DisableTestParallelization = true)]
[assembly: CPDev.Tests.CloseLeftProject]

namespace CPDev.Tests
{
    /// <summary>The program as Program.Main joins it: both settings stores, the main window, the target list, the editors.</summary>
    static class App
    {
        /// <summary>
        /// Each run gets its own settings folder, so values the tests write (such as error limits)
        /// stay out of other runs.
        /// </summary>
        public static readonly string SettingsHome = Path.Combine(Path.GetTempPath(), "cpdev-tests-" + Guid.NewGuid().ToString("N"));
        static MDIForm main;

        /// <summary>
        /// Created on first use only, and shared by every test. This is why the tests run one at a
        /// time.
        /// </summary>
        public static MDIForm Main
        {
            get
            {
                if (main == null)
                {
                    Directory.CreateDirectory(SettingsHome);
                    // Set before either settings store is initialized.
                    Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", SettingsHome);
                    ConfigManager.ConfigManager.ROM.InitializeConfigManager();
                    ConfigManager.ConfigManager.DefaultUsr.InitializeConfigManager();
                    // CloseLeftProjectAttribute finds the window through Program.MainForm.
                    Program.MainForm = main = new MDIForm();
                    GlobalDataSources.UpdateTargetList();
                    main.LoadExternalModules();
                }
                return main;
            }
        }

        public static string DataDir
        {
            get { return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data"); }
        }

        /// <summary>Copies the sample project and its library folder to a new folder; returns the project file.</summary>
        public static string CopySample()
        {
            // Each call uses a fresh folder, so builds write their output beside a private copy
            // and File.Copy never meets an existing file.
            string dir = Path.Combine(Path.GetTempPath(), "cpdev-sample-" + Guid.NewGuid().ToString("N"));
            foreach (string f in Directory.GetFiles(DataDir, "*", SearchOption.AllDirectories))
            {
                // Keeps the path relative to Data: ".../Data/Examples/Sample.cpdev" becomes
                // "Examples/Sample.cpdev" under dir.
                string to = Path.Combine(dir, f.Substring(DataDir.Length + 1));
                Directory.CreateDirectory(Path.GetDirectoryName(to));
                File.Copy(f, to);
            }
            return Path.Combine(dir, "Examples", "Sample.cpdev");
        }
    }

    /// <summary>After each test: a project a test left open (e.g. after a failed assert) is closed without the save prompt.</summary>
    [AttributeUsage(AttributeTargets.Assembly)]
    class CloseLeftProjectAttribute : BeforeAfterTestAttribute
    {
        public override void After(MethodInfo methodUnderTest)
        {
            MDIForm main = Program.MainForm;
            if (main == null || main.CurrentProject == null) return;
            foreach (Form f in main.MdiChildren)
                if (f is CPDIChild child) child.Modified = false;
            main.CurrentProject.ResetModifiedFlag();
            main.CloseProject();
        }
    }
}
