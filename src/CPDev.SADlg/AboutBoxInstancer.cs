/*
 * Builds one small window showing the product name, build and compiler versions, and a text line.
 * The window is used either as a modeless splash screen with a progress bar or as a modal about
 * box with an OK button. The splash sequence is OpenSplashScreenWindow, then any number of
 * ProgressSplashScreenWindow calls, then CloseSplashScreenWindow; ReplaceSplashScreenContent
 * rebuilds the splash from scratch. Every CreateBox call replaces TextLabel, so that field always
 * points at the label of the window built most recently.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;

namespace CPDev.SADlg
{
    /// <summary>The about box; at start it serves as the splash screen with a progress bar.</summary>
    public class AboutBoxInstancer
    {
        Form SplashWindow;
        Label TextLabel;
        ProgressBar Progress;

        /// <summary>
        /// A nonzero behaviour appends a suffix to the version line; for example, 3 gives ",
        /// variant 3". lcid selects the culture whose English name appears in that line.
        /// </summary>
        Form CreateBox(int behaviour, int lcid, bool splash)
        {
            Form f = new Form();
            f.FormBorderStyle = splash ? FormBorderStyle.None : FormBorderStyle.FixedDialog;
            f.StartPosition = FormStartPosition.CenterScreen;
            f.ClientSize = new Size(420, 170);
            f.ShowInTaskbar = !splash;
            f.MaximizeBox = f.MinimizeBox = false;
            f.BackColor = Color.White;
            string product = ConfigManager.ConfigManager.ROM.gCPDevRootConstFriendlyName;
            f.Text = product;
            Label title = new Label { Text = product, Font = new Font(FontFamily.GenericSansSerif, 20, FontStyle.Bold), Location = new Point(16, 12), AutoSize = true };
            Label version = new Label
            {
                Text = string.Format(CultureInfo.InvariantCulture, "v. {0} ({1}), ST compiler {2:X8}, {3}", Program.BuildVersion, Program.PhysBuildVersion,
                    STComp05.STParser.CompilerVersion, new CultureInfo(lcid).EnglishName) + (behaviour != 0 ? ", variant " + behaviour : ""),
                Location = new Point(18, 56), AutoSize = true
            };
            TextLabel = new Label { Location = new Point(18, 86), Size = new Size(384, 36) };
            f.Controls.AddRange(new Control[] { title, version, TextLabel });
            if (splash)
            {
                // The scale runs from 0 to 10000, and ProgressSplashScreenWindow clamps incoming
                // values into it.
                Progress = new ProgressBar { Location = new Point(18, 130), Size = new Size(384, 18), Maximum = 10000 };
                f.Controls.Add(Progress);
            }
            else
            {
                Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Location = new Point(327, 130) };
                f.Controls.Add(ok);
                f.AcceptButton = f.CancelButton = ok;
            }
            return f;
        }

        public void OpenSplashScreenWindow(int installBehaviour, int uiLcid, string text, int progress)
        {
            SplashWindow = CreateBox(installBehaviour, uiLcid, true);
            SplashWindow.Show();
            ProgressSplashScreenWindow(text, progress);
        }

        public void ReplaceSplashScreenContent(int installBehaviour, int lcid, string text, int progress)
        {
            // The old form is closed and disposed first, so the new splash gets fresh controls and
            // shared fields.
            CloseSplashScreenWindow();
            OpenSplashScreenWindow(installBehaviour, lcid, text, progress);
        }

        public void ProgressSplashScreenWindow(string text, int progress)
        {
            // Does nothing when no splash is open, so callers need not track whether one was
            // shown.
            if (SplashWindow == null) return;
            TextLabel.Text = text;
            // The value is clamped to the bar's range; for example, 12000 becomes 10000 and -5
            // becomes 0.
            Progress.Value = Math.Max(0, Math.Min(Progress.Maximum, progress));
            SplashWindow.Refresh();
            // Refresh repaints at once and DoEvents pumps pending window messages, so the splash
            // updates even while the calling thread does not return to the message loop.
            Application.DoEvents();
        }

        public void CloseSplashScreenWindow()
        {
            if (SplashWindow == null) return;
            // Setting the field to null afterwards turns later progress and close calls into
            // no-ops.
            SplashWindow.Close();
            SplashWindow.Dispose();
            SplashWindow = null;
        }

        public void ShowAboutBox(IWin32Window owner, string text)
        {
            // The install table's INSTALL.Behaviour setting defaults to 0, which shows no variant
            // suffix. The using block disposes the form once the modal dialog closes.
            using (Form f = CreateBox(ConfigManager.ConfigManager.ROM.ReadConfigInt("INSTALL.Behaviour", 0), CPDevShared.Culture.LCID, false))
            {
                // This must follow CreateBox, because CreateBox has just replaced TextLabel with
                // this form's label.
                TextLabel.Text = text;
                f.ShowDialog(owner);
            }
        }
    }
}
