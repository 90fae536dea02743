/*
 * Project lifecycle of the main window. Menus and context menus are built once, and creating,
 * opening and importing a project all end in SetProject, which sets CurrentProject, reapplies
 * dynamic properties, updates the parser and rebuilds the tree. CloseProject guards every
 * replacement: it closes the child windows and offers to save a modified project. It returns false
 * on cancel, and callers then stop. ExecContentChangedForCtrl is the shared refresh after edits:
 * it marks the project modified, queues the changed element for incremental compilation and
 * refreshes the tree. It also reloads the editors that hold no unsaved edits.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using CPDev.CPD_Objects;
using CPDev.Public;
using CPDev.STComp04;
using CPDev.STComp05;
using STVariable = CPDev.STComp04.STVariable;

namespace CPDev
{
    public partial class MDIForm
    {
        /// <summary>
        /// Null while no project is open.
        /// </summary>
        public CPD_Project CurrentProject;
        internal RecentMenuList RecentFiles;
        const string ProjectFilter = "CPDev project (*.cpdev)|*.cpdev|All files (*.*)|*.*";

        void BuildMenus()
        {
            // UpdateCommandStates addresses entries of this menu by index, so Save, Save as and
            // Close must stay at positions 2 to 4.
            AddItem(miFile.DropDownItems, "&New project...", (s, e) => NewProject(), Keys.Control | Keys.N);
            AddItem(miFile.DropDownItems, "&Open project...", (s, e) => OpenProjectDialog(), Keys.Control | Keys.O);
            AddItem(miFile.DropDownItems, "&Save project", (s, e) => SaveProject(false), Keys.Control | Keys.S);
            AddItem(miFile.DropDownItems, "Save project &as...", (s, e) => SaveProject(true));
            AddItem(miFile.DropDownItems, "&Close project", (s, e) => CloseProject());
            miFile.DropDownItems.Add(new ToolStripSeparator());
            AddItem(miFile.DropDownItems, "Import from &ST (.cst)...", (s, e) => ImportProject(false));
            AddItem(miFile.DropDownItems, "Import from PLCopen &XML...", (s, e) => ImportProject(true));
            miFile.DropDownItems.Add(new ToolStripSeparator());
            AddItem(miFile.DropDownItems, "&Print...", (s, e) => PrintActiveChild(), Keys.Control | Keys.P);
            AddItem(miFile.DropDownItems, "Print pre&view...", (s, e) => PreviewActiveChild());
            AddItem(miFile.DropDownItems, "E&xit", (s, e) => Close());
            RecentFiles = new RecentMenuList(ConfigManager.ConfigManager.DefaultUsr.ReadConfigInt("Global.RFL_MaxEntries", 16), "&Recent projects");
            RecentFiles.LoadConfFromString(ConfigManager.ConfigManager.DefaultUsr.ReadConfigString("Global.RFL_List", string.Empty));
            // Count - 1 is the position of Exit, the last item at this point, so the recent list
            // goes just above it.
            RecentFiles.InstallAtMenu(miFile, miFile.DropDownItems.Count - 1, true, true);
            RecentFiles.OnOpenFile += RecentFiles_OnOpenFile;

            AddItem(miEdit.DropDownItems, "Cu&t", (s, e) => DoXCVActionOnObject(ActiveControlTarget(), XCVAction.Cut));
            AddItem(miEdit.DropDownItems, "&Copy", (s, e) => DoXCVActionOnObject(ActiveControlTarget(), XCVAction.Copy));
            AddItem(miEdit.DropDownItems, "&Paste", (s, e) => DoXCVActionOnObject(ActiveControlTarget(), XCVAction.Paste));
            AddItem(miEdit.DropDownItems, "&Lock / unlock editor", (s, e) => { if (ActiveMdiChild is CPDIChild c) c.LockContents(!c.IsContentLocked); }, Keys.Control | Keys.L);
            // A placeholder item gives the submenu something to open. Its real entries are built
            // by InstallDeleteMenu on every opening.
            miDelete = AddItem(miEdit.DropDownItems, "&Delete", null);
            miDelete.DropDownItems.Add("...");
            miDelete.DropDownOpening += (s, e) => InstallDeleteMenu();

            ToolStripMenuItem miAddPrg = AddItem(miProject.DropDownItems, "Add &program...", (s, e) => ProjectCommand(p => p.AddNewProgram(this)));
            AddItem(miProject.DropDownItems, "Add function &block...", (s, e) => ProjectCommand(p => p.AddNewFunctionBlock(this)));
            AddItem(miProject.DropDownItems, "Add &function...", (s, e) => ProjectCommand(p => p.AddNewFunction(this)));
            AddItem(miProject.DropDownItems, "Add &global variable...", (s, e) => ProjectCommand(p => p.AddNewGlobalVar(this)));
            AddItem(miProject.DropDownItems, "Add &task...", (s, e) => ProjectCommand(p => p.AddNewTask(this)));
            AddItem(miProject.DropDownItems, "&New POU...", (s, e) => NewPOU());
            AddItem(miProject.DropDownItems, "Add &library...", (s, e) => AddLibrary());
            miProject.DropDownItems.Add(new ToolStripSeparator());
            AddItem(miProject.DropDownItems, "P&roperties...", (s, e) => ShowSelectedProperties());
            miProject.DropDownItems.Add(new ToolStripSeparator());
            AddItem(miProject.DropDownItems, "B&uild", (s, e) => BuildProject(false), Keys.F9);
            AddItem(miProject.DropDownItems, "R&ebuild all", (s, e) => BuildProject(true), Keys.Control | Keys.F9);
            AddItem(miProject.DropDownItems, "Compilation &report", (s, e) => ShowCompilationReport());
            AddItem(miProject.DropDownItems, "Global &variable list...", (s, e) => ShowVariableList());
            AddItem(miProject.DropDownItems, "Go &online / offline", (s, e) => ToggleOnline());

            AddItem(miTools.DropDownItems, "&Options...", (s, e) => ShowOptions(null));

            AddItem(miWindow.DropDownItems, "&Cascade", (s, e) => LayoutMdi(MdiLayout.Cascade));
            AddItem(miWindow.DropDownItems, "Tile &horizontally", (s, e) => LayoutMdi(MdiLayout.TileHorizontal));
            AddItem(miWindow.DropDownItems, "Tile &vertically", (s, e) => LayoutMdi(MdiLayout.TileVertical));

            AddItem(miHelp.DropDownItems, "&Contents", (s, e) => HelpDispatcher.CPDevHelp.GotoHelpEx("H1", CPDevShared.Culture, CPDevShared.HelpTitleWindow, 1), Keys.F1);
            AddItem(miHelp.DropDownItems, "&About...", (s, e) => Program.AboutInstancer_instance.ShowAboutBox(this, Program.BuildDateTime));

            // Each kind of tree node gets its own context menu. The Reorder entries open the
            // selected node's properties page, just as Properties does.
            pmDocumentCtx = NewContextMenu(CtxItem("Properties...", ShowSelectedProperties), CtxItem("Add program...", () => ProjectCommand(p => p.AddNewProgram(this))),
                CtxItem("Add task...", () => ProjectCommand(p => p.AddNewTask(this))), CtxItem("Build", () => BuildProject(false)));
            pmDocument_POUCtx = NewContextMenu(CtxItem("Add program...", () => ProjectCommand(p => p.AddNewProgram(this))),
                CtxItem("Add function block...", () => ProjectCommand(p => p.AddNewFunctionBlock(this))),
                CtxItem("Add function...", () => ProjectCommand(p => p.AddNewFunction(this))), CtxItem("New POU...", NewPOU), CtxItem("Reorder...", ShowSelectedProperties));
            pmGlobalVarsCtx = NewContextMenu(CtxItem("Add global variable...", () => ProjectCommand(p => p.AddNewGlobalVar(this))),
                CtxItem("Variable list...", ShowVariableList), CtxItem("Reorder...", ShowSelectedProperties));
            pmDocument_TasksCtx = NewContextMenu(CtxItem("Add task...", () => ProjectCommand(p => p.AddNewTask(this))), CtxItem("Reorder...", ShowSelectedProperties));
            pmLibraryListCtx = NewContextMenu(CtxItem("Add library...", AddLibrary));
            pmDocumentTypes = NewContextMenu(CtxItem("Properties...", ShowSelectedProperties));
            pmPropertyCtx = NewContextMenu(CtxItem("Open", () => OpenSelectedNode()), CtxItem("Properties...", ShowSelectedProperties),
                CtxItem("Copy", () => DoXCVActionOnObject(tvPOU, XCVAction.Copy)), CtxItem("Delete", DeleteSelectedNode));
            pmSingleGlobVarCtx = NewContextMenu(CtxItem("Properties...", ShowSelectedProperties),
                CtxItem("Copy", () => DoXCVActionOnObject(tvPOU, XCVAction.Copy)), CtxItem("Delete", DeleteSelectedNode));
            pmLibraryPropertyCtx = NewContextMenu(CtxItem("Library contents...", ShowSelectedProperties), CtxItem("Delete", DeleteSelectedNode));
            pmVirtualFolderCtx = NewContextMenu(CtxItem("Paste", () => DoXCVActionOnObject(tvPOU, XCVAction.Paste)));
            pmVirtualFolderCtx.Text = "Folder";
        }

        ToolStripMenuItem CtxItem(string text, Action act)
        {
            // The event arguments are dropped so that plain actions can serve as click handlers.
            return new ToolStripMenuItem(text, null, (s, e) => act());
        }

        void UpdateCommandStates()
        {
            bool open = CurrentProject != null;
            // Every Project menu item, separators included, is enabled only while a project is
            // open.
            foreach (ToolStripItem it in miProject.DropDownItems) it.Enabled = open;
            miDelete.Enabled = open;
            // Indexes 2 to 4 are Save project, Save project as and Close project, as added in
            // BuildMenus; an item inserted before them shifts which entries this disables.
            for (int i = 2; i < 5; i++) miFile.DropDownItems[i].Enabled = open;
            // With a project open, the caption is the product name, the project name, " *" while
            // modified and " [online]" while Online is set; for example, a modified online
            // Project1 ends in "- Project1 * [online]". With no project open, the caption is the
            // product name alone.
            Text = open ? string.Format("{0} - {1}{2}", ConfigManager.ConfigManager.ROM.gCPDevRootConstFriendlyName, CurrentProject.NazwaProjektu,
                CurrentProject.ModifiedFlag ? " *" : "") + (Online != null ? " [online]" : "") : ConfigManager.ConfigManager.ROM.gCPDevRootConstFriendlyName;
        }

        /// <summary>Refreshes the tree, the open views and the caption after a change of the project or one of its items.</summary>
        public void ExecContentChangedForCtrl(CPD_Objs changed)
        {
            // A null change only refreshes the tree and views; it does not mark the project
            // modified.
            if (CurrentProject != null && changed != null)
            {
                CurrentProject.SetModifiedFlag(true);
                CurrentProject.AddElementForNextIncrementalCompilation(changed);
                // Dynamic properties are reapplied with a fresh message list that is not shown, so
                // anything reported here is discarded.
                CurrentProject.ApplyDynamicProperties(new LocationList());
                UpdateProjectParser(CurrentProject);
            }
            RefreshProjectTree();
            foreach (Form f in MdiChildren)
                if (f is CPDIChild child && child.MasterProject == CurrentProject)
                {
                    // An editor whose content name no longer matches its item's name, for example
                    // after a rename, is set up again.
                    if (child.DisplayElement is STIdentificator sti && child.ContentName != sti.Nazwa) SetupEditor(child, sti);
                    // Only unmodified editors reload from the project, so unsaved typing is kept.
                    // Modified is cleared afterwards in case the reload itself set it.
                    if (!child.Modified) { child.LoadDataFromMaster(); child.Modified = false; }
                }
        }

        void RefreshProjectTree()
        {
            tvPOU.BeginUpdate();
            // An empty tree is filled from scratch and its root is expanded. Otherwise the
            // existing nodes are updated in place from the root. Callers that clear Nodes first
            // therefore force the full rebuild.
            if (CurrentProject == null)
                tvPOU.Nodes.Clear();
            else if (tvPOU.Nodes.Count == 0)
            {
                CurrentProject.UpdateNodes(tvPOU.Nodes, null, false);
                tvPOU.Nodes[0].Expand();
            }
            else
                CurrentProject.UpdateNodes(tvPOU.Nodes, tvPOU.Nodes[0], true);
            // A new bold Font is created on each refresh while the option is on; null makes the
            // root use the tree's own font.
            if (tvPOU.Nodes.Count > 0)
                tvPOU.Nodes[0].NodeFont = ConfigManager.ConfigManager.DefaultUsr.ReadConfigInt("Global.UseBoldFontForCurrentProject", 1) != 0 ?
                    new System.Drawing.Font(tvPOU.Font, System.Drawing.FontStyle.Bold) : null;
            tvPOU.EndUpdate();
            UpdateCommandStates();
        }

        /// <summary>
        /// Returns false without any dialog while the application is exiting. Otherwise the user
        /// picks a replacement, and the ref parameter receives it only on OK.
        /// </summary>
        bool AskMissingFile(ref string FileName)
        {
            if (Program.ApplicationExitFlag) return false;
            using (OpenFileDialog dlg = new OpenFileDialog())
            {
                dlg.Title = FileName;
                dlg.FileName = Path.GetFileName(FileName.Replace('\\', Path.DirectorySeparatorChar));
                if (dlg.ShowDialog(this) != DialogResult.OK) return false;
                FileName = dlg.FileName;
                return true;
            }
        }

        CPD_Project CreateProject()
        {
            CPD_Project prj = new CPD_Project();
            prj.CPDevCreatingVersion = Program.PhysBuildVersion;
            // Every project created here reports missing files through AskMissingFile, so the user
            // is asked to locate them.
            prj.MissingFileHandler += AskMissingFile;
            return prj;
        }

        void ShowLocations(LocationList infos)
        {
            foreach (LocationInfo li in infos.Items)
                ReportMessage(new MessageNotifier(CPD_Objs.mnTypeFrom(li.Kind), li.Description));
        }

        void SetProject(CPD_Project prj)
        {
            CurrentProject = prj;
            if (prj != null)
            {
                prj.ApplyDynamicProperties(new LocationList());
                UpdateProjectParser(prj);
            }
            // The selection is dropped and the tree emptied, so RefreshProjectTree rebuilds it
            // from the new project instead of updating the old nodes.
            tvPOU.SelectedNode = null;
            tvPOU.Nodes.Clear();
            RefreshProjectTree();
            // With no project, the status message receives null.
            SetStatusMessage(prj?.FileLocation);
        }

        void NewProject()
        {
            if (!CloseProject()) return;
            // ProjectDir is cleared so that the library paths below are not resolved against the
            // previous project's folder.
            EnvironmentVars.ProjectDir = null;
            CPD_Project prj = CreateProject();
            prj.NazwaProjektu = "Project1";
            // The first entry of TargetList is preselected, or null when the list is empty.
            prj.VMachineFileDescription = GlobalDataSources.TargetList.Count > 0 ? GlobalDataSources.TargetList[0] : null;
            // Cancelling the properties page drops the new project, and the previous project is
            // already closed by then.
            if (prj.ShowPropPage(this) != DialogResult.OK) return;
            if (ConfigManager.ConfigManager.DefaultUsr.ReadConfigInt("Global.UseAutoIncludeLibs", 1) != 0)
            {
                LocationList infos = new LocationList();
                // The setting is a '|'-separated list; empty entries and the default "?" are
                // skipped, so "a.lib||?" loads only a.lib. Load failures are collected in infos
                // and shown afterwards.
                foreach (string lib in ConfigManager.ConfigManager.DefaultUsr.ReadConfigString("Global.AutoIncludeLibrary", "?").Split('|'))
                    if (lib.Length > 0 && lib != "?")
                        LoadLibraryInto(prj, EnvironmentVars.UnfoldApplicationVariable(lib), infos);
                ShowLocations(infos);
            }
            // The new project is flagged modified, so closing it asks to save it.
            prj.SetModifiedFlag(true);
            SetProject(prj);
        }

        void OpenProjectDialog()
        {
            using (OpenFileDialog dlg = new OpenFileDialog { Filter = ProjectFilter })
                if (dlg.ShowDialog(this) == DialogResult.OK)
                    OpenProjectFile(dlg.FileName);
        }

        bool RecentFiles_OnOpenFile(string FileName, out bool RemoveIfFalse)
        {
            // RemoveIfFalse is set only when the file no longer exists. A file that exists but
            // fails to open keeps its entry.
            RemoveIfFalse = !File.Exists(FileName);
            return !RemoveIfFalse && OpenProjectFile(FileName);
        }

        public bool OpenProjectFile(string fileName)
        {
            if (!CloseProject()) return false;
            LocationList infos = new LocationList();
            CPD_Project prj = CreateProject();
            bool ok;
            try
            {
                XmlDocument doc = new XmlDocument();
                doc.Load(fileName);
                // The current directory moves to the project folder before loading, so relative
                // paths met during loading resolve there.
                Directory.SetCurrentDirectory(Path.GetDirectoryName(fileName));
                prj.FileLocation = fileName;
                ok = prj.LoadAppDocument(doc, null, infos, EnvironmentVars, new BuildFlags());
            }
            catch (Exception ex)
            {
                // Any exception, for example from unreadable XML, becomes an error in infos, and
                // ok takes the return value of ReportError.
                ok = infos.ReportError(0, fileName + ": " + ex.Message);
            }
            ShowLocations(infos);
            // On failure the old project is already closed and nothing replaces it.
            if (!ok) return false;
            prj.FileLocation = fileName;
            // The modified flag is reset so that a freshly opened project does not ask to be
            // saved.
            prj.ResetModifiedFlag();
            SetProject(prj);
            RecentFiles.RegisterFileMenu(fileName, StringComparison.OrdinalIgnoreCase);
            return true;
        }

        public bool SaveProject(bool askName)
        {
            if (CurrentProject == null) return false;
            string fileName = CurrentProject.FileLocation;
            // The dialog appears for Save as, or when the project has never been saved; the
            // project name is proposed as the file name.
            if (askName || string.IsNullOrEmpty(fileName))
                using (SaveFileDialog dlg = new SaveFileDialog { Filter = ProjectFilter, DefaultExt = "cpdev", FileName = CurrentProject.NazwaProjektu })
                {
                    if (dlg.ShowDialog(this) != DialogResult.OK) return false;
                    fileName = dlg.FileName;
                }
            // Editors are stored only after a file name is settled, so cancelling the dialog
            // changes nothing.
            StoreModifiedEditors();
            try
            {
                XmlDocument doc;
                XmlElement root;
                CreateCPDevXMLDocument(out doc, out root);
                // The current directory and FileLocation point at the target before
                // SaveAppDocument runs, in the same order used for loading.
                Directory.SetCurrentDirectory(Path.GetDirectoryName(fileName));
                CurrentProject.FileLocation = fileName;
                CurrentProject.SaveAppDocument(doc, root, EnvironmentVars);
                doc.Save(fileName);
            }
            catch (Exception ex)
            {
                // On error the user sees the message, false is returned, and the modified flag
                // stays set.
                MessageBox.Show(this, ex.Message, fileName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
            CurrentProject.ResetModifiedFlag();
            RecentFiles.RegisterFileMenu(fileName, StringComparison.OrdinalIgnoreCase);
            UpdateCommandStates();
            SetStatusMessage(fileName);
            return true;
        }

        /// <summary>Closes the project, asking to save it when modified; false when the user cancels.</summary>
        public bool CloseProject()
        {
            if (CurrentProject == null) return true;
            // The children are closed in turn. A child that is not disposed afterwards refused to
            // close, and the whole close stops with the remaining windows still open.
            foreach (Form f in MdiChildren)
            {
                f.Close();
                if (!f.IsDisposed) return false;
            }
            if (CurrentProject.ModifiedFlag)
            {
                DialogResult dr = MessageBox.Show(this, string.Format(CPDevShared.msg_a100, CurrentProject.NazwaProjektu),
                    CPDevShared.msg_a098, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
                // Cancel, or Yes followed by a failed or cancelled save, keeps the project open;
                // No discards the changes.
                if (dr == DialogResult.Cancel || (dr == DialogResult.Yes && !SaveProject(false))) return false;
            }
            CurrentProject.NotifyProjectClosedByUser();
            // An online session is ended through ToggleOnline, so Online is null once no project
            // is open.
            if (Online != null) ToggleOnline();
            SetProject(null);
            lvMessages.Items.Clear();
            return true;
        }

        void MDIForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // The main window stays open when the project close is cancelled. The recent list is
            // written only when the close goes ahead.
            if (!CloseProject())
            {
                e.Cancel = true;
                return;
            }
            ConfigManager.ConfigManager.DefaultUsr.WriteConfigString("Global.RFL_List", RecentFiles.SaveConfToString());
        }

        CPD_Objs SelectedObject
        {
            // Null when nothing is selected or when the node's Tag is not a project object.
            get { return tvPOU.SelectedNode == null ? null : tvPOU.SelectedNode.Tag as CPD_Objs; }
        }

        void tvPOU_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Delete) DeleteSelectedNode();
            else if (e.KeyCode == Keys.Enter) OpenSelectedNode();
        }

        void tvPOU_NodeMouseDoubleClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            // The double-clicked node is selected first because OpenSelectedNode works on the
            // current selection.
            tvPOU.SelectedNode = e.Node;
            OpenSelectedNode();
        }

    }
}
