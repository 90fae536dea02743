/*
 * Project-level commands of the main window. Each command first checks that a project is open and
 * stores modified editors. It then runs the change and, only if that took effect, calls
 * ExecContentChangedForCtrl to mark the project modified and refresh the tree and views. Deleting
 * either the selected tree node or the item held in a menu entry's Tag goes through DeleteItem,
 * which closes that item's editors and forces a full tree rebuild.
 */
using System;
using System.Windows.Forms;
using CPDev.CPD_Objects;
using CPDev.Public;
using CPDev.STComp04;
using CPDev.STComp05;

namespace CPDev
{
    public partial class MDIForm
    {
        void ProjectCommand(Func<CPD_Project, bool> command)
        {
            if (CurrentProject == null) return;
            StoreModifiedEditors();
            if (command(CurrentProject))
                ExecContentChangedForCtrl(CurrentProject);
        }

        void ShowSelectedProperties()
        {
            CPD_Objs obj = SelectedObject ?? CurrentProject;
            if (obj == null) return;
            StoreModifiedEditors();
            if (obj.ShowPropPage(this) == DialogResult.OK)
                ExecContentChangedForCtrl(obj);
        }

        void InstallDeleteMenu()
        {
            if (CurrentProject == null) return;
            // The Delete submenu is rebuilt from scratch each time it opens: the earlier
            // collections are cleared and the project's items are uninstalled before new ones are
            // installed, so entries from a previous opening do not pile up.
            foreach (ToolStripItemCollection col in LaterRemoveCollections) col.Clear();
            LaterRemoveCollections.Clear();
            CurrentProject.UninstallDelMenu(miDelete.DropDownItems);
            miDelete.DropDownItems.Clear();
            CurrentProject.InstallDelMenu(miDelete.DropDownItems);
        }

        public void DeleteTreeItemHandler(object sender, EventArgs e)
        {
            DeleteItem((sender as ToolStripItem)?.Tag as STIdentificator);
        }

        void DeleteSelectedNode()
        {
            DeleteItem(SelectedObject as STIdentificator);
        }

        void DeleteItem(STIdentificator item)
        {
            if (CurrentProject == null || item == null) return;
            StoreModifiedEditors();
            bool canceled;
            if (CurrentProject.RemoveItemFromProject(this, item, out canceled))
            {
                // Editors showing the removed item are closed. The tree is emptied so that
                // RefreshProjectTree takes its full-rebuild branch instead of updating nodes that
                // still point at the removed item.
                foreach (Form f in MdiChildren)
                    if (f is CPDIChild child && child.DisplayElement == item)
                        f.Close();
                tvPOU.Nodes.Clear();
                ExecContentChangedForCtrl(CurrentProject);
            }
        }

        bool LoadLibraryInto(CPD_Project prj, string fileName, LocationList infos)
        {
            STPackage pkg = new STPackage();
            pkg.SetParentCPD_Object(prj);
            // The package is attached to the project before loading. A load failure returns false
            // and leaves the project's library list unchanged. AskMissingFile lets the user locate
            // files the library refers to.
            if (!pkg.LoadBrowseAppLibrary(fileName, infos, AskMissingFile)) return false;
            prj.AddOrAlterLib(pkg);
            return true;
        }

        void AddLibrary()
        {
            if (CurrentProject == null) return;
            using (OpenFileDialog dlg = new OpenFileDialog { Filter = string.Format(CPDevShared.msg_c025, ConfigManager.ConfigManager.ROM.gCPDevRootConstFriendlyName) })
            {
                if (dlg.ShowDialog(this) != DialogResult.OK) return;
                LocationList infos = new LocationList();
                StoreModifiedEditors();
                if (LoadLibraryInto(CurrentProject, dlg.FileName, infos))
                    ExecContentChangedForCtrl(CurrentProject);
                // Messages gathered while loading are shown whether the load succeeded or not.
                ShowLocations(infos);
            }
        }
    }
}
