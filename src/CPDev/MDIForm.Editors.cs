/*
 * Finds editor providers by reflection and keeps their descriptors in EditorCompilers. The
 * descriptors come from this program's own types and from each .dll in the application folder,
 * sorted by GUID. FindEditor maps a POU's editor GUID to one of these descriptors. OpenEditorFor
 * either activates the editor already showing a POU or creates a new one from the descriptor's
 * assembly and class name, then fills it from the project. NewPOU adds a POU chosen in a dialog
 * and opens it through the same path. UpdateProjectParser feeds the whole project's ST text to the
 * project's parser before an editor opens. LoadExternalModules must have run before any editor can
 * be found.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Printing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;
using CPDev.CPD_Objects;
using CPDev.Editors.ST;
using CPDev.Public;
using CPDev.STComp04;
using CPDev.TreeItems;

namespace CPDev
{
    public partial class MDIForm
    {
        /// <summary>
        /// Descriptors gathered by LoadExternalModules and kept sorted by CPDevEditorGUID;
        /// FindEditor searches only this list, so nothing can be opened while it is empty.
        /// </summary>
        readonly List<CPDevLangEditorCompiler> EditorCompilers = new List<CPDevLangEditorCompiler>();

        /// <summary>Collects the editor descriptors: every public static GetEditorProvider() of this program's classes
        /// and of the .dll files in the program's folder (their descriptors name the file as EditorAssemblyModuleName).</summary>
        public void LoadExternalModules()
        {
            // Clearing first lets a repeated call rebuild the list without duplicates.
            EditorCompilers.Clear();
            // A null module name marks an editor class of this program; OpenEditorFor then creates
            // it from the executing assembly instead of loading a file.
            AddEditorProviders(Assembly.GetExecutingAssembly(), null);
            // Each .dll is scanned on its own: a file that fails to load, or whose types or
            // provider throw, is reported in the message list and the remaining files are still
            // scanned.
            foreach (string dll in Directory.GetFiles(FileNameConvert.AppDir, "*.dll"))
                try { AddEditorProviders(Assembly.LoadFrom(dll), dll); }
                catch (Exception ex) { ReportMessage(new MessageNotifier(MessageNotifier.mnType.mnError, string.Format("{0}: {1}", Path.GetFileName(dll), ex.Message))); }
            // An ordinal sort gives a fixed order whatever order the files were listed in; this
            // matters for FindEditor's suffix fallback, where the first match in list order wins.
            EditorCompilers.Sort((a, b) => string.CompareOrdinal(a.CPDevEditorGUID, b.CPDevEditorGUID));
        }

        void AddEditorProviders(Assembly module, string moduleName)
        {
            foreach (Type t in module.GetTypes())
            {
                // A type qualifies only with a public static parameterless GetEditorProvider
                // returning exactly CPDevLangEditorCompiler, and only if the type itself derives
                // from CPDIChild; all other types are skipped.
                MethodInfo mi = t.GetMethod("GetEditorProvider", BindingFlags.Public | BindingFlags.Static, null, Type.EmptyTypes, null);
                if (mi != null && mi.ReturnType == typeof(CPDevLangEditorCompiler) && typeof(CPDIChild).IsAssignableFrom(t))
                {
                    CPDevLangEditorCompiler ed = (CPDevLangEditorCompiler)mi.Invoke(null, null);
                    // Overwrites whatever the provider set, so the descriptor records its origin:
                    // null for this program, else the full .dll path that OpenEditorFor passes to
                    // Assembly.LoadFrom.
                    ed.EditorAssemblyModuleName = moduleName;
                    EditorCompilers.Add(ed);
                }
            }
        }

        /// <summary>
        /// Returns the list object itself, so a caller sees later reloads.
        /// </summary>
        public IEnumerable<CPDevLangEditorCompiler> CPDevEditorCompilers()
        {
            return EditorCompilers;
        }

        /// <summary>The editor an item's GUID names; for the generic ST ids the one Global.UseColorizedST selects.</summary>
        CPDevLangEditorCompiler FindEditor(string guid)
        {
            // An empty id or either generic ST id becomes "-I" plus the user setting
            // Global.UseColorizedST, so with the default setting of 1 the lookup is for "-I1".
            if (string.IsNullOrEmpty(guid) || guid == "PAL1131.ST" || guid == "GALROLIN.ST")
                guid = "-I" + ConfigManager.ConfigManager.DefaultUsr.ReadConfigInt("Global.UseColorizedST", 1);
            // An exact GUID match wins; otherwise the first GUID in sorted order that ends with
            // the id is used, e.g. "-I1" matches any GUID ending in "-I1". The result is null when
            // nothing matches.
            return EditorCompilers.Find(c => c.CPDevEditorGUID == guid) ?? EditorCompilers.Find(c => c.CPDevEditorGUID.EndsWith(guid));
        }

        void OpenSelectedNode()
        {
            STIdentificator sti = SelectedObject as STIdentificator;
            // Only programs, function blocks and functions open an editor; any other selected
            // object shows its properties instead.
            if (sti is STProgram || sti is STFunctionBlock || sti is STFunction)
                OpenEditorFor(sti);
            else if (SelectedObject != null)
                ShowSelectedProperties();
        }

        /// <summary>Opens (or activates) the editor of a POU.</summary>
        internal CPDIChild OpenEditorFor(STIdentificator sti)
        {
            // An editor already showing this very POU object is brought to the front rather than
            // opening a second one.
            foreach (Form f in MdiChildren)
                if (f is CPDIChild open && open.DisplayElement == sti)
                {
                    open.Activate();
                    return open;
                }
            // The parser is refreshed before the editor is created, so its completion lists
            // reflect the project's current code.
            UpdateProjectParser(CurrentProject);
            CPDevLangEditorCompiler ed = FindEditor(sti.EditorCompilerGUID);
            if (ed == null || !(sti is STProgram || sti is STFunctionBlock || sti is STFunction)) return null;
            // The editor form is created from the descriptor's class name, looked up in this
            // program's assembly for built-in editors or in the .dll the descriptor came from; the
            // class needs a public parameterless constructor.
            CPDIChild child = (CPDIChild)Activator.CreateInstance((ed.EditorAssemblyModuleName == null ? Assembly.GetExecutingAssembly() : Assembly.LoadFrom(ed.EditorAssemblyModuleName)).GetType(ed.EditorAssemblyClassName));
            child.MasterProject = CurrentProject;
            child.DisplayElement = sti;
            child.MdiParent = this;
            SetupEditor(child, sti);
            child.LoadDataFromMaster();
            child.Show();
            // Cleared after loading and showing, so the freshly opened editor counts as unchanged.
            child.Modified = false;
            // Editing starts unlocked only while Global.UseAutoUnlockEdit is non-zero (default 1);
            // a value of 0 opens the editor locked.
            child.LockContents(ConfigManager.ConfigManager.DefaultUsr.ReadConfigInt("Global.UseAutoUnlockEdit", 1) == 0);
            return child;
        }

        /// <summary>Gives an editor its POU's name and kind: caption, close prompt, the name in the code's header.</summary>
        void SetupEditor(CPDIChild child, STIdentificator sti)
        {
            // Kind code: 1 for a program, 2 for a function, 3 for anything else (a function
            // block). The language id is always ST here, whatever the POU's DefinedSourceLanguage.
            child.SetupContent((int)LanguageIDs.LANGUAGE_ID_ST, CurrentProject.NazwaProjektu, sti.Nazwa, sti is STProgram ? 1 : sti is STFunction ? 2 : 3, false);
        }

        /// <summary>Re-parses the project's code for the editors' completion lists (globals, functions, FB types).</summary>
        internal bool UpdateProjectParser(CPD_Project p)
        {
            // The whole project is written into memory as one ST text with Windows line ends in
            // the system's default encoding; the line-to-POU map is not used here.
            MemoryStream ms = new MemoryStream();
            StreamWriter sw = new StreamWriter(ms, System.Text.Encoding.Default) { NewLine = "\r\n" };
            List<Map_FileLine_POU> map;
            p.WriteCSTFileEx(sw, out map, false);
            sw.Flush();
            // Rewinds to the start, so the parser reads everything just written rather than
            // starting at the end of the stream.
            ms.Seek(0, SeekOrigin.Begin);
            return p.CurrentManager.UpdateContentsFromStream(ms);
        }

        /// <summary>Project > New POU: type, name, language and editor from CPD_ProjectItem, then the POU with its template code.</summary>
        void NewPOU()
        {
            // Does nothing when no project is open.
            if (CurrentProject == null) return;
            CPD_ProjectItem dlg = new CPD_ProjectItem();
            dlg.MasterProject = CurrentProject;
            dlg.PrepareLists();
            // The first object type and the first language are preselected before
            // FindEditorsForLanguage fills the editor choices for that language.
            dlg.ObjectTypeCombo.SelectedIndex = 0;
            dlg.LanguageCombo.SelectedIndex = 0;
            dlg.FindEditorsForLanguage();
            // Cancelling only disposes the dialog; no POU is created.
            if (dlg.ShowDialog(this) != DialogResult.OK) { dlg.Dispose(); return; }
            string name = dlg.ObjectNameText.Text;
            // Template code is filled in unless Global.UseAutoPreFillST is 0; in that case the POU
            // starts with null code.
            bool preFill = ConfigManager.ConfigManager.DefaultUsr.ReadConfigInt("Global.UseAutoPreFillST", 1) != 0;
            STIdentificator pou;
            // The selected item is the kind code: 1 gives a program, 2 a function, any other value
            // a function block. SetupEditor uses the same coding.
            switch ((int)dlg.ObjectTypeCombo.SelectedItem)
            {
                case 1: pou = new STProgram { PhysCodeKbd = preFill ? InitialCodeValues.PrepareInitialProgramCode(name) : null }; break;
                case 2: pou = new STFunction { PhysCodeKbd = preFill ? InitialCodeValues.PrepareInitialFunctionCode(name) : null }; break;
                default: pou = new STFunctionBlock { PhysCodeKbd = preFill ? InitialCodeValues.PrepareInitialFunBlockCode(name) : null }; break;
            }
            // The full name is the project name, a dot and the entered name, e.g. project "Proj"
            // and name "Main" give "Proj.Main".
            pou.PNazwa = CurrentProject.NazwaProjektu + "." + name;
            pou.SetParentCPD_Object(CurrentProject);
            pou.DefinedSourceLanguage = (int)dlg.LanguageCombo.SelectedItem;
            // Every dialog choice is read before Dispose below; EditorCombo must hold a selected
            // CPDevLangEditorCompiler, or the cast fails.
            pou.EditorCompilerGUID = ((CPDevLangEditorCompiler)dlg.EditorCombo.SelectedItem).CPDevEditorGUID;
            dlg.Dispose();
            // The POU is added and the tree updated before it is opened, so OpenEditorFor's parser
            // refresh already sees the new POU.
            CurrentProject.POU.Lista.Add(pou);
            ExecContentChangedForCtrl(pou);
            OpenEditorFor(pou);
        }

        /// <summary>
        /// Edit commands go to the focused control of the active child window; when no child has
        /// focus, they go to the project tree.
        /// </summary>
        Control ActiveControlTarget()
        {
            Form f = ActiveMdiChild;
            if (f != null && f.ContainsFocus) return f.ActiveControl;
            return tvPOU;
        }

        void PrintActiveChild()
        {
            CPDIChild child = ActiveMdiChild as CPDIChild;
            if (child == null) return;
            // Prints with a fresh PrintDocument's default printer settings; the document is
            // disposed once the child has printed.
            using (PrintDocument pd = new PrintDocument())
                child.DoPrintCurrentDocumentEx(true, pd.PrinterSettings, pd);
        }

        void PreviewActiveChild()
        {
            CPDIChild child = ActiveMdiChild as CPDIChild;
            if (child == null) return;
            // The child supplies the preview document; both it and the dialog are disposed when
            // the modal preview closes.
            using (PrintDocument pd = child.CreatePreviewDocument())
            using (PrintPreviewDialog dlg = new PrintPreviewDialog { Document = pd })
                dlg.ShowDialog(this);
        }
    }
}
