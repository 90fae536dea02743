using System.Windows.Forms;

namespace CPDev
{
    public partial class MDIForm
    {
        void ShowOptions(string tab)
        {
            CPDevConfig dlg = tab == null ? new CPDevConfig() : new CPDevConfig(tab);
            dlg.CurrentProject = CurrentProject;
            Program.ConfigForm = dlg;
            if (dlg.ShowDialog(this) == DialogResult.OK)
            {
                if (dlg.cbClearRecentList.Checked) RecentFiles.UnInstall();
                RecentFiles.MaxEntry = ConfigManager.ConfigManager.DefaultUsr.ReadConfigInt("Global.RFL_MaxEntries", 16);
                DefaultTokenizer.TokenizerOptions = GetScannerFlagsSetting();
                if (CurrentProject != null) CurrentProject.SetModifiedFlag(true);
                // the compiler reads its options as it compiles: the next build compiles the whole project
                if (CurrentProject != null) CurrentProject.AddElementForNextIncrementalCompilation(CurrentProject);
                foreach (Form f in MdiChildren)
                    if (f is CPDIChild child) child.NotifyUserConfigurationChanged();
                RefreshProjectTree();
            }
            Program.ConfigForm = null;
            dlg.Dispose();
        }
    }
}
