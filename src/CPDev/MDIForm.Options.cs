/*
 * Applies the options dialog and runs the autosave timer. After OK, the settings are re-read into
 * the recent-file list, the tokenizer, the target list and the autosave timer. The open project is
 * flagged modified and queued for a full recompilation, and every open editor is told the
 * configuration changed. ApplyAutoSave re-reads its settings on each call, and AutoSave saves only
 * a project that already has a file.
 */
using System;
using System.Windows.Forms;

namespace CPDev
{
    public partial class MDIForm
    {
        void ShowOptions(string tab)
        {
            CPDevConfig dlg = tab == null ? new CPDevConfig() : new CPDevConfig(tab);
            dlg.CurrentProject = CurrentProject;
            // Program.ConfigForm points at the dialog only while it is shown; it is reset after
            // the dialog closes, whatever its result.
            Program.ConfigForm = dlg;
            if (dlg.ShowDialog(this) == DialogResult.OK)
            {
                if (dlg.cbClearRecentList.Checked) RecentFiles.UnInstall();
                RecentFiles.MaxEntry = ConfigManager.ConfigManager.DefaultUsr.ReadConfigInt("Global.RFL_MaxEntries", 16);
                DefaultTokenizer.TokenizerOptions = GetScannerFlagsSetting();
                GlobalDataSources.UpdateTargetList();
                ApplyAutoSave();
                if (CurrentProject != null)
                {
                    CurrentProject.SetModifiedFlag(true);
                    // the compiler reads its options as it compiles: the next build compiles the whole project
                    CurrentProject.AddElementForNextIncrementalCompilation(CurrentProject);
                }
                foreach (Form f in MdiChildren)
                    if (f is CPDIChild child) child.NotifyUserConfigurationChanged();
                RefreshProjectTree();
            }
            Program.ConfigForm = null;
            dlg.Dispose();
        }

        internal readonly Timer AutoSaveTimer = new Timer();

        /// <summary>Global.AutoSaveAfterTime: while on, a modified project that has its file is saved every Global.AutoSaveInterval minutes.</summary>
        internal void ApplyAutoSave()
        {
            int minutes = ConfigManager.ConfigManager.DefaultUsr.ReadConfigInt("Global.AutoSaveInterval", 10);
            AutoSaveTimer.Enabled = false;
            if (minutes > 0 && ConfigManager.ConfigManager.DefaultUsr.ReadConfigInt("Global.AutoSaveAfterTime", 1) != 0)
            {
                // Minutes are multiplied as a long and clamped to int.MaxValue; for example, 10
                // minutes gives 600000 ms. An interval of 0 or less, or the option switched off,
                // leaves the timer stopped.
                AutoSaveTimer.Interval = (int)Math.Min(minutes * 60000L, int.MaxValue);
                AutoSaveTimer.Start();
            }
        }

        void AutoSave()
        {
            if (CurrentProject != null && !string.IsNullOrEmpty(CurrentProject.FileLocation) &&
                (CurrentProject.ModifiedFlag || Array.Exists(MdiChildren, f => f is CPDIChild c && c.Modified)))
                SaveProject(false);
        }
    }
}
