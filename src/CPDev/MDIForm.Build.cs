/*
 * Builds the current project from the main MDI window. It saves if needed and pulls modified
 * editors into the project. It then runs pre-build commands, compiles fully or incrementally
 * through the project's IncrementalProjectCollector, generates code, shows messages and runs
 * post-build commands. The collector stays on the project between builds, so incremental builds
 * reuse the state of the last full one. Compiler positions are mapped back to a POU and line
 * through Map_FileLine_POU ranges. That mapping is kept in the message item's Tag so a
 * double-click can open the spot.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows.Forms;
using CPDev.CPD_Objects;
using CPDev.Public;
using CPDev.STComp04;
using CPDev.STComp05;
using CPDev.Viewers;

namespace CPDev
{
    public partial class MDIForm
    {
        /// <summary>A compiler message with the POU and the line in it that it belongs to.</summary>
        internal class BuildMessage
        {
            /// <summary>
            /// Item stays null when the position falls in no mapped range; Line is zero-based
            /// within that item.
            /// </summary>
            public STIdentificator Item;
            public int Line;
        }

        /// <summary>Runs pre- or post-build commands; false when one that must succeed returns non-zero.</summary>
        bool RunShellCommands(List<CPDShellCommand> commands)
        {
            // A null list counts as success.
            if (commands == null) return true;
            foreach (CPDShellCommand cmd in commands)
            {
                if (string.IsNullOrEmpty(cmd.command)) continue;
                // Windows NT uses cmd /c with the command as is. Elsewhere it uses /bin/sh -c with
                // the command quoted and inner quotes escaped, e.g. echo "hi" becomes "echo
                // \"hi\"".
                bool windows = Environment.OSVersion.Platform == PlatformID.Win32NT;
                Process prc = new Process();
                prc.StartInfo = new ProcessStartInfo(windows ? "cmd.exe" : "/bin/sh", (windows ? "/c " : "-c ") + (windows ? cmd.command : "\"" + cmd.command.Replace("\"", "\\\"") + "\""));
                prc.StartInfo.UseShellExecute = false;
                // Runs in the project file's folder, which is why BuildProject makes sure the
                // project has a file first.
                prc.StartInfo.WorkingDirectory = System.IO.Path.GetDirectoryName(CurrentProject.FileLocation);
                DiagnoseStartProcess(prc, "Build");
                ReportMessage(new MessageNotifier(MessageNotifier.mnType.mnProgress, cmd.command));
                using (prc)
                try
                {
                    prc.Start();
                    prc.WaitForExit();
                    // A non-zero exit is an error that stops the remaining commands when
                    // checkNonZeroReturn is set. Otherwise it is a warning and the next command
                    // runs.
                    if (prc.ExitCode != 0)
                    {
                        ReportMessage(new MessageNotifier(cmd.checkNonZeroReturn ? MessageNotifier.mnType.mnError : MessageNotifier.mnType.mnWarning,
                            string.Format("{0}: exit code {1}", cmd.command, prc.ExitCode)));
                        if (cmd.checkNonZeroReturn) return false;
                    }
                }
                catch (Exception ex)
                {
                    // An exception, such as a failure to start, always stops the commands,
                    // whatever checkNonZeroReturn says.
                    ReportMessage(new MessageNotifier(MessageNotifier.mnType.mnError, cmd.command + ": " + ex.Message));
                    return false;
                }
            }
            return true;
        }

        /// <summary>Stores the modified editors into the project and queues their elements for the next incremental build.</summary>
        internal void StoreModifiedEditors()
        {
            foreach (Form f in MdiChildren)
                if (f is CPDIChild child && child.Modified)
                {
                    // The element is queued before the editor stores its data.
                    if (child.DisplayElement is CPD_Objs changed && CurrentProject != null) CurrentProject.AddElementForNextIncrementalCompilation(changed);
                    child.StoreDataToMaster();
                }
        }

        /// <summary>Project > Build: full (rebuild, first build, project changed as a whole) or incremental compilation, then code generation.</summary>
        public bool BuildProject(bool rebuild)
        {
            CPD_Project p = CurrentProject;
            if (p == null) return false;
            // Saves when configured or when the project has no file yet; a failed or cancelled
            // save aborts the build.
            if (ConfigManager.ConfigManager.DefaultUsr.ReadConfigInt("Global.SaveBeforeCompilation", 0) != 0 || string.IsNullOrEmpty(p.FileLocation))
                if (!SaveProject(false)) return false;
            // Editors are stored first so the compiler sees their unsaved text.
            StoreModifiedEditors();
            lvMessages.Items.Clear();
            p.CheckProjectOutputPaths();
            if (!RunShellCommands(p.preBuildCommands))
            {
                SetStatusMessage("Build failed");
                return false;
            }
            Cursor = Cursors.WaitCursor;
            bool ok;
            IncrementalProjectCollector col = p.fProjectCollector;
            List<Map_FileLine_POU> map;
            // Reading empties the project's queue, so the next line hands the elements back when
            // building incrementally.
            List<CPD_Objs> pending = p.ObtainAndClearElementsForNextIncrementalCompilation();
            // only programs and tasks build incrementally: a global, a type, a function (block) or a library is bound into the code of the POUs that use it
            bool full = rebuild || col == null || p.isCorrectCompiledState == CPD_Project.CompilationProgressState.cpsUncompiled || pending.Exists(o => !(o is STProgram || o is STTask));
            if (!full) p.ReturnForNextIteration(pending);
            try
            {
                if (full)
                {
                    // A full build replaces the collector, discarding incremental state. Phase 0
                    // loads the machine description and settings, and phase 1 compiles the whole
                    // project.
                    col = p.fProjectCollector = new IncrementalProjectCollector();
                    col.fProjectParser = CreateParserInstance();
                    col.fCodeGen = new VMCodeGenerator();
                    ok = col.BuildProjectPhase0(p.VMachineFileDescription, p.CSTFileLocation, GetCompilerSettingForProject(2, p),
                        GetCompilerSettingForProject(1, p), GetCompilerSettingForProject(4, p), GetCompilerSettingForProject(3, p));
                    p.MaxDataAddress = col.fProjectArg.MaxDataAddress;
                    p.MaxCodeAddress = col.fProjectArg.MaxCodeAddress;
                    ok = ok && col.BuildProjectPhase1(p);
                    map = col.Phase1List;
                }
                else
                {
                    // An incremental build runs phase 2 on the existing collector with its own
                    // position map.
                    ok = col.BuildProjectPhase2(p);
                    map = col.Phase2List;
                }
                // The timestamp is set before code generation and restored on failure, keeping the
                // last successful time.
                DateTime last = p.DT_LastCompiled;
                p.DT_LastCompiled = DateTime.Now;
                ok = ok && col.GenerateCode(p);
                if (!ok) p.DT_LastCompiled = last;
            }
            finally
            {
                // The cursor is restored even if a phase throws; the exception then skips the
                // messages.
                Cursor = Cursors.Default;
            }
            // Messages are shown whether or not the build succeeded.
            ShowCompilerMessages(col.fProjectArg.Errors, map);
            // Post-build commands run only after success, and their failure fails the build.
            if (ok) ok = RunShellCommands(p.postBuildCommands);
            // A failed full build returns to uncompiled, which forces a full build next time. A
            // failed incremental build keeps the collector.
            p.isCorrectCompiledState = ok ? (full ? CPD_Project.CompilationProgressState.cpsInitialSuccess : CPD_Project.CompilationProgressState.cpsIncrementSuccess) :
                (full ? CPD_Project.CompilationProgressState.cpsUncompiled : CPD_Project.CompilationProgressState.cpsIncrementFailure);
            if (ok)
            {
                p.isBuilt = true;
                ReportMessage(new MessageNotifier(MessageNotifier.mnType.mnInformation, string.Format("{0}: {1}", p.NazwaProjektu, p.XCPFileLocation)));
                ShowCompilationReport();
            }
            SetStatusMessage(ok ? "Build succeeded" : "Build failed");
            return ok;
        }

        void ShowCompilerMessages(LocationList errors, List<Map_FileLine_POU> map)
        {
            foreach (LocationInfo li in errors.Items)
            {
                MessageNotifier.mnType t = CPD_Objs.mnTypeFrom(li.Kind);
                BuildMessage bm = new BuildMessage();
                if (map != null && li.Position >= 0)
                    foreach (Map_FileLine_POU m in map)
                        if (li.Position >= m.MinRange && li.Position <= m.MaxRange && m.ItemContent is STIdentificator sti)
                        {
                            bm.Item = sti;
                            bm.Line = li.Position - m.MinRange;
                        }
                string text = bm.Item != null ? string.Format("{0} ({1}): {2}", bm.Item.PNazwa, bm.Line + 1, li.Description) : li.Description;
                ReportMessage(new MessageNotifier(t, text));
                // Relies on ReportMessage having just appended the item at the end of the list.
                lvMessages.Items[lvMessages.Items.Count - 1].Tag = bm;
            }
        }

        internal void lvMessages_DoubleClick(object sender, EventArgs e)
        {
            if (lvMessages.SelectedItems.Count == 0) return;
            BuildMessage bm = lvMessages.SelectedItems[0].Tag as BuildMessage;
            if (bm == null || bm.Item == null) return;
            // GotoCodeLine is given the one-based line.
            CPDIChild child = OpenEditorFor(bm.Item);
            if (child != null)
                child.GotoCodeLine(bm.Line + 1);
        }

        void ShowCompilationReport()
        {
            if (CurrentProject == null) return;
            // An open report window is notified and activated instead of opening another.
            foreach (Form f in MdiChildren)
                if (f is PastCompileView pcv)
                {
                    ((ProjectStateChanged)pcv).NotifyProjectRecompiled(CurrentProject);
                    pcv.Activate();
                    return;
                }
            PastCompileView view = new PastCompileView();
            view.MasterProject = CurrentProject;
            view.MdiParent = this;
            view.SetupContent((int)LanguageIDs.LANGUAGE_ID_ST, CurrentProject.NazwaProjektu, CPDevShared.PastCompileView_ReportCompiledProject_Text, 0, false);
            view.LoadDataFromMaster();
            view.Show();
        }
    }
}
