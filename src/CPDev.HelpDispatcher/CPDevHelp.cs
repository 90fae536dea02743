using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Windows.Forms;

namespace CPDev.HelpDispatcher
{
    /// <summary>Opens the PDF help (Global.HelpPathRoot) at a topic or a searched word with the configured viewer.</summary>
    public static class CPDevHelp
    {
        static int? fViewer;

        /// <summary>0 = Adobe Reader, 1 = SumatraPDF (Global.SumatraExecutable), 2 = the shell's PDF program.</summary>
        public static int UseSumatraPDFBrowser
        {
            get { return fViewer ?? ConfigManager.ConfigManager.DefaultUsr.ReadConfigInt("Global.UseSumatraPDFBrowser", 2); }
            set { fViewer = value; }
        }

        /// <summary>An ordinal keyword names a topic of the help; any other is a word searched in it.</summary>
        public static bool GotoContextHelp(string keyword, StringComparison cmp, CultureInfo culture, string helpTitleWindow)
        {
            return GotoHelpEx(keyword, culture, helpTitleWindow, cmp == StringComparison.Ordinal ? 1 : 0);
        }

        /// <summary>mode 1: topic is a named destination of the PDF; mode 0: topic is searched.</summary>
        public static bool GotoHelpEx(string topic, CultureInfo culture, string helpTitleWindow, int mode)
        {
            string file = HelpFile(culture);
            try
            {
                File.OpenRead(file).Close();
                ProcessStartInfo psi;
                switch (UseSumatraPDFBrowser)
                {
                    case 0:
                        psi = new ProcessStartInfo("AcroRd32.exe", String.Format("/A \"{0}={1}\" \"{2}\"", mode == 1 ? "nameddest" : "search", topic, file));
                        break;
                    case 1:
                        string exe = ConfigManager.ConfigManager.DefaultUsr.ReadConfigString("Global.SumatraExecutable", "?");
                        psi = new ProcessStartInfo(exe == "?" || exe == "" ? "SumatraPDF.exe" : exe,
                            String.Format("-reuse-instance {0} \"{1}\" \"{2}\"", mode == 1 ? "-named-dest" : "-search", topic, file));
                        break;
                    default:
                        psi = new ProcessStartInfo(file);
                        break;
                }
                psi.UseShellExecute = true;
                Process.Start(psi);
                return true;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, helpTitleWindow, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }
        }

        /// <summary>Global.HelpPathRoot is the PDF itself or its folder holding CPDev_&lt;language&gt;.pdf or CPDev.pdf.</summary>
        static string HelpFile(CultureInfo culture)
        {
            string root = ConfigManager.ConfigManager.DefaultUsr.ReadConfigString("Global.HelpPathRoot", FileNameConvert.AppDirVar);
            root = Program.MainForm.EnvironmentVars.UnfoldApplicationVariable(root == "?" || root == "" ? FileNameConvert.AppDirVar : root);
            if (root.EndsWith(".pdf", StringComparison.OrdinalIgnoreCase))
                return root;
            string localized = Path.Combine(root, "CPDev_" + culture.TwoLetterISOLanguageName + ".pdf");
            return File.Exists(localized) ? localized : Path.Combine(root, "CPDev.pdf");
        }
    }
}
