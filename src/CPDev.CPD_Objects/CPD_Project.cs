using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using System.IO;
using System.Xml;
using System.Threading;

using CPDev.Public;

using CPDev.STComp04;
using CPDev.STComp05;
using CPDev.Editors.ST;
using CPDev.ConfigManager;
using CPDev.TreeItems;

using STVariable = CPDev.STComp04.STVariable;
using STTypeCat = CPDev.STComp04.STTypeCat;
using STTokenType = CPDev.STComp05.STTokenType;
using STArrayType = CPDev.STComp05.STArrayType;
using STBIStringType = CPDev.STComp05.STBIStringType;

namespace CPDev.CPD_Objects
{
    /// <summary>
    /// Container class for ST Application
    /// </summary>
    public class CPD_Project : CPD_Objs, ICPDev_ProjManip
    {
        /// <summary>
        /// Default technical name for POU section
        /// </summary>
        static public string DefaultPOUName = "POU";
        /// <summary>
        /// Default technical name for Global Variables section
        /// </summary>
        static public string DefaultGlVName = "Zmienne globalne";
        /// <summary>
        /// Default technical name for Task Configuration section
        /// </summary>
        static public string DefaultTskName = "Zadania";
        /// <summary>
        /// Default technical name for User Type collection
        /// </summary>
        static public string DefaultTypesName = "Types";

        /// <summary>
        /// State of the project compilation
        /// </summary>
        public enum CompilationProgressState
        {
            /// <summary>
            /// The values are explicit integers from 0 to 3. Inside this class only cpsUncompiled
            /// is used, as the starting value of isCorrectCompiledState.
            /// </summary>
            cpsUncompiled = 0,
            cpsInitialSuccess = 1,
            cpsIncrementFailure = 2,
            cpsIncrementSuccess = 3,
        }

        //----public fields-----------
        /// <summary>
        /// Identifier Namespace for POU section
        /// </summary>
        public IdentifierList POU;
        /// <summary>
        /// Identifier Namespace for Global VAR section
        /// </summary>
        public IdentifierList GlobVars;
        /// <summary>
        /// List of externally imported Libraries (Visible in editor)
        /// </summary>
        public ImportedPackages ImpLibs;
        /// <summary>
        /// Library that will be produced
        /// </summary>
        public STPackage ExpLib;
        /// <summary>
        /// Identifier Namespace for Task Configuration section
        /// </summary>
        public IdentifierList Tasks;

        /// <summary>
        /// Dirty marker for the project. SetModifiedFlag only ever ORs it on. LoadAppDocument sets
        /// it directly whenever a stored library reference had to be adjusted, and SaveAppDocument
        /// and ResetModifiedFlag clear it.
        /// </summary>
        public bool ModifiedFlag;

        /// <summary>
        /// Project name. It is the XML name attribute and the .cst LIBRARY directive, and it is
        /// also the namespace prefix of every item this class creates, which get PNazwa values of
        /// the form name.item. Changing it later does not rename the prefixes of items that already
        /// exist.
        /// </summary>
        public string NazwaProjektu;
        /// <summary>
        /// Free-text metadata stored as CDATA under METRIC on save. WriteMetricsFile reads the
        /// Length of each one whose flag is selected, so these fields must be non-null when those
        /// flags are passed.
        /// </summary>
        public string WersjaProjektu, ManagerProject, CompanyProject;
        /// <summary>
        /// Physical build number. The project file keeps it as an eight-digit hex string in
        /// OPTIONS/PV, and LoadAppDocument parses it back with base 16. WriteXMLMetrics writes it
        /// in decimal instead.
        /// </summary>
        public int PhysBuildVer;
        /// <summary>
        /// Path of the project file. LoadAppDocument hands its directory to the file name
        /// converter, and CheckProjectOutputPaths derives default output paths from it by changing
        /// the extension.
        /// </summary>
        public string FileLocation;
        /// <summary>
        /// Bit set of CPD_Flags if* values that chooses which fields go into the metrics output.
        /// The constructor turns on the creation date, compile date and physical version bits, and
        /// the value is saved as hex in OPTIONS/II.
        /// </summary>
        public int IncludeMetricInformation;
        /// <summary>
        /// DT_Created starts as the construction time and is replaced only when the loaded
        /// METRIC/CREATED value parses. DT_LastCompiled comes from OPTIONS/LC in the same way.
        /// </summary>
        public DateTime DT_Created, DT_LastCompiled;
        /// <summary>
        /// Path of the virtual machine description file. LoadAppDocument resolves it from
        /// OPTIONS/LCF, and both variable compile methods pass it to LoadInitialData, so global
        /// variable parsing depends on it.
        /// </summary>
        public string VMachineFileDescription;
        /// <summary>
        /// Written to OPTIONS/CREATOR on save and read back on load; a missing element loads as
        /// "1.0".
        /// </summary>
        public string CPDevCreatingVersion;
        /// <summary>
        /// Read from OPTIONS/LASTSAVEDWITH on load. SaveAppDocument writes the running program's
        /// version there instead of this field.
        /// </summary>
        public string CPDevSavingVersion;
        public string CPDevXMLFileVersion;
        /// <summary>
        /// Mirrors the used attribute of OPTIONS/PAL1131G, which is written as 1 or 0.
        /// </summary>
        public bool CPVisUsed;
        /// <summary>
        /// Both interfaces are set in the constructor to the same ProjectParserUpdater instance as
        /// fProjectParserUpdater.
        /// </summary>
        public ICPDev_CurrentProjectInfo ProjectParsed;
        public ICPDev_ProjectManager CurrentManager;

        /// <summary>
        /// Holds the tokenizer, parser and shared ParserArguments used by CompileStringAsVariable,
        /// CompileStringAsVariables and ApplyDynamicProperties. It also owns the temporary file
        /// name that is used as the parse source name.
        /// </summary>
        internal ProjectParserUpdater fProjectParserUpdater;
        internal IncrementalProjectCollector fProjectCollector;

        public int MaxCodeAddress, MaxDataAddress;

        /// <summary>
        /// User Type Section
        /// </summary>
        public IdentifierList UserTypes;

        /// <summary>
        /// Output file paths. LoadAppDocument keeps the stored values only when
        /// OverrideDefaultPaths is on and otherwise clears all four. CheckProjectOutputPaths fills
        /// any empty one from FileLocation.
        /// </summary>
        public string DCPFileLocation, XCPFileLocation, HCPFileLocation, CSTFileLocation;
        /// <summary>
        /// Mirrors the enabled attribute of OPTIONS/HCPFlags. A missing element or a non-integer
        /// value loads as false.
        /// </summary>
        public bool GenerateHDRInfo;

        /// <summary>
        /// Nesting depth set by BeginUpdateVariable and EndUpdateVariable. While it is above zero,
        /// the global variable API methods change the lists but skip the re-parse in
        /// ApplyDynamicProperties and report DEFERED instead.
        /// </summary>
        public int UpdateVariableLockCounter;

        /// <summary>
        /// One Instance Detection
        /// </summary>
        public Mutex oneInstanceHandle;
        /// <summary>
        /// Created unsignalled in the constructor.
        /// </summary>
        public ManualResetEvent projectCloneWaiter;

        public bool SaveAsEncrypted;
        public string OpenSaveText;
        public string AutoSaveTempFileName;

        /// <summary>
        /// Gates the DCP, XCP, HCP and CST path elements. They are written on save and read on load
        /// only while this is true.
        /// </summary>
        public bool OverrideDefaultPaths;
        public string Subject;
        /// <summary>
        /// Preprocessor define and undef text. It is stored as CDATA in OPTIONS/COMPILER and copied
        /// by Assign.
        /// </summary>
        public string CompilerDefinitions;
        public string CompilerUndefs;

        /// <summary>
        /// ST Programuser type section
        /// </summary>
        public CPD_TypeSection typeDeclarations;

        public string Description;

        /// <summary>
        /// Shell commands run around a build. Each list stays null until LoadAppDocument meets its
        /// first PRE or POST element, and SaveAppDocument writes a BUILD element only when at least
        /// one list exists.
        /// </summary>
        public List<CPDShellCommand> preBuildCommands;
        public List<CPDShellCommand> postBuildCommands;
        
        /// <summary>
        /// Filled by LoadAppDocument with each library whose loaded name, version or creation stamp
        /// differs from what the project file recorded, keyed by the library's disk file name. It
        /// stays null when no such library was seen.
        /// </summary>
        public List<KeyValuePair<string, STPackage>> obsoleteReferences;
        /// <summary>
        /// Build environment flags. They are loaded from the project XML with caller defaults,
        /// saved as the last child of PROJECT, and copied into the parser state by
        /// ApplyDynamicProperties.
        /// </summary>
        public BuildFlags BuildFlags;
        public CompilationProgressState isCorrectCompiledState = CompilationProgressState.cpsUncompiled;

        #region Global data set selection (gdx)
        /// <summary>
        /// Bit flags for the Flags argument of GetDataFromXmlSrc on a PROJECT element. They
        /// combine, so 6 (2 | 4) loads the POU and global lists but neither the name nor the tasks.
        /// </summary>
        public const int gdxsProjectName = 1;
        public const int gdxsPOUsList = 2;
        public const int gdxsGlobalList = 4;
        public const int gdxsTasksList = 8;
        #endregion
        #region Event Handler
        /// <summary>
        /// Asked to locate a file that cannot be found. LoadAppDocument calls it for the virtual
        /// machine description and passes it on to library loading.
        /// </summary>
        public event OnMissingLibFile MissingFileHandler;
        #endregion

        #region Hidden and protected fields

        /// <summary>
        /// List of CalleeBefore registered delegates
        /// </summary>
        protected List<ICPDev_ProjectClosedDelegate> FireAfterClosed;
        /// <summary>
        /// Parameters from CalleeBefore
        /// </summary>
        protected List<object> FireAfterClosed_Param;

        /// <summary>
        /// Cleared whenever SetModifiedFlag is called with true.
        /// </summary>
        internal bool isBuilt;
        internal bool hasErrors;
        #endregion

        /// <summary>
        /// Temporary file name used by the background parser
        /// </summary>
        public string BackgroundCodeFileName
        {
            // Forwards to the parser updater and yields an empty string when no updater exists.
            get
            {
                if (fProjectParserUpdater != null)
                {
                    return fProjectParserUpdater.BackgroundTempFileName;
                }
                return string.Empty;
            }
            // The assignment is dropped silently when no updater exists.
            set
            {
                if (fProjectParserUpdater != null)
                {
                    fProjectParserUpdater.BackgroundTempFileName = value;
                }
            }
        }

        #region Class Constructor

        /// <summary>
        /// Default constructor.
        /// </summary>
        public CPD_Project() : base()
        {
            // Each list is tied to this project as parent and given a context menu from
            // Program.MainForm, so the main form must exist before a project is constructed.
            // UserTypes gets neither an internal name nor a menu.
            POU = new IdentifierList();
            POU.SetParentCPD_Object(this);
            POU.InternalListName = DefaultPOUName;
            POU.SetPopupMenu(Program.MainForm.pmDocument_POUCtx);

            GlobVars = new IdentifierList();
            GlobVars.SetParentCPD_Object(this);
            GlobVars.InternalListName = DefaultGlVName;
            GlobVars.SetPopupMenu(Program.MainForm.pmGlobalVarsCtx);

            ImpLibs = new ImportedPackages();
            ImpLibs.SetParentCPD_Object(this);
            ImpLibs.SetPopupMenu(Program.MainForm.pmLibraryListCtx);

            Tasks = new IdentifierList();
            Tasks.InternalListName = DefaultTskName;
            Tasks.SetParentCPD_Object(this);
            Tasks.SetPopupMenu(Program.MainForm.pmDocument_TasksCtx);

            UserTypes = new IdentifierList();
            UserTypes.SetParentCPD_Object(this);

            PhysBuildVer = 0;
            DT_Created = DateTime.Now;
            // Default metrics selection; OPTIONS/II overwrites it when a project file is loaded.
            IncludeMetricInformation = (int)(CPD_Flags.ifDateCreated | CPD_Flags.ifDateCompile | CPD_Flags.ifPhysVer);
            // One updater serves as parser helper, ProjectParsed and CurrentManager, so all three
            // see the same parsing state.
            fProjectParserUpdater = new ProjectParserUpdater(this);
            ProjectParsed = fProjectParserUpdater;
            CurrentManager = fProjectParserUpdater;

            projectCloneWaiter = new ManualResetEvent(false);

            // Type section that holds all user TYPE declarations as one source text. It is shown
            // under the Types node and is written first after the library imports in the .cst
            // output.
            typeDeclarations = new CPD_TypeSection();
            typeDeclarations.PNazwa = "$CUSTOM_TYPES";
            typeDeclarations.SetParentCPD_Object(this);

            BuildFlags = new BuildFlags();

            // Queue for incremental compilation. Every access locks on this list object, so it
            // must not be replaced after construction.
            fNextCompileList = new List<CPD_Objs>();
        }

        /// <summary>
        /// Assignment
        /// </summary>
        /// <param name="src">Source</param>
        /// <param name="Flags">Flags depending on target type</param>
        public override void Assign(CPD_Objs src, int Flags)
        {
            // Copies only the name, version, manager, company, build number and compiler define
            // fields. The item lists, libraries, paths and flags of this project stay as they
            // were, and a source that is not a CPD_Project throws.
            CPD_Project prSrc = src as CPD_Project;
            if (prSrc == null) throw new Exception("Try to assign non CPD_Project to CPD_Project");
            NazwaProjektu = prSrc.NazwaProjektu;
            WersjaProjektu = prSrc.WersjaProjektu;
            ManagerProject = prSrc.ManagerProject;
            CompanyProject = prSrc.CompanyProject;
            PhysBuildVer = prSrc.PhysBuildVer;
            CompilerDefinitions = prSrc.CompilerDefinitions;
            CompilerUndefs = prSrc.CompilerUndefs;
        }
        #endregion

        /// <summary>
        /// Returns Tree (tree view) node icon id
        /// </summary>
        public override int ReturnClassID() { return clsid_Document; }
        /// <summary>
        /// Updates tree (tree view) nodes
        /// </summary>
        /// <param name="Kolekcja">Collection that contain parent nodes</param>
        /// <param name="Parent">Parent node (Parent of node collection)</param>
        /// <param name="IsUpdate">FALSE: create missed nodes / TRUE: Update existing one</param>
        public override void UpdateNodes(TreeNodeCollection Kolekcja, TreeNode Parent, bool IsUpdate)
        {
            // Ustal uniwersalne nazwy list
            POU.InternalListName = DefaultPOUName;
            GlobVars.InternalListName = DefaultGlVName;
            Tasks.InternalListName = DefaultTskName;

            // Update mode walks the existing children of Parent and refreshes each one whose Tag
            // is an identifier list, a package list or the type section. Children with other tags
            // are left alone.
            if (IsUpdate)
            {
                Parent.Text = NazwaProjektu;
                SetIconsForNode(Parent, clsid_Document);
                Parent.ContextMenuStrip = ReturnPopupMenu();

                TreeNode sub = Parent.FirstNode;
                while (sub != null)
                {
                    IdentifierList argList = sub.Tag as IdentifierList;
                    if (argList != null)
                    {
                        // Each child list refreshes its own existing node when IsUpdate is true,
                        // rather than adding new nodes.
                        argList.UpdateNodes(Kolekcja, sub, true);
                    }
                    ImportedPackages impLib = sub.Tag as ImportedPackages;
                    if (impLib != null)
                    {
                        impLib.UpdateNodes(Kolekcja, sub, true);
                    }
                    CPD_TypeSection typList = sub.Tag as CPD_TypeSection;
                    if (typList != null)
                    {
                        typList.UpdateNodes(Kolekcja, sub, true);
                    }
                    sub = sub.NextNode;
                }
            }
            else
            {
                TreeNode CurNode;

                // Create mode adds the project node and then its children in a fixed order: POUs,
                // globals, the Types node, tasks and libraries.
                CurNode = Kolekcja.Add(NazwaProjektu);
                CurNode.Tag = this;
                CurNode.ContextMenuStrip = ReturnPopupMenu();

                SetIconsForNode(CurNode, clsid_Document);

                POU.UpdateNodes(Kolekcja, CurNode, false);

                GlobVars.UpdateNodes(Kolekcja, CurNode, false);

                // CurNode is switched to the new Types node here. The task and library lists below
                // therefore use CurNode.Parent to attach to the project node rather than to Types.
                CurNode = CurNode.Nodes.Add(DefaultTypesName);
                CurNode.Tag = typeDeclarations;
                typeDeclarations.UpdateNodes(Kolekcja, CurNode, false);

                Tasks.UpdateNodes(Kolekcja, CurNode.Parent, false);

                ImpLibs.UpdateNodes(Kolekcja, CurNode.Parent, false);
            }
        }

        /// <summary>
        /// Variant of UpdateNodes for a types-only view. It handles the project node alone, uses
        /// the pmDocumentTypes menu in create mode, and adds no children.
        /// </summary>
        public void UpdateTypes(TreeNodeCollection Kolekcja, TreeNode Parent, bool IsUpdate)
        {
            // Ustal uniwersalne nazwy list
            POU.InternalListName = DefaultPOUName;
            GlobVars.InternalListName = DefaultGlVName;
            Tasks.InternalListName = DefaultTskName;

            if (IsUpdate)
            {
                Parent.Text = NazwaProjektu;
                SetIconsForNode(Parent, clsid_Document);
                Parent.ContextMenuStrip = ReturnPopupMenu();
            }
            else
            {
                TreeNode CurNode;

                CurNode = Kolekcja.Add(NazwaProjektu);
                CurNode.Tag = this;
                CurNode.ContextMenuStrip = Program.MainForm.pmDocumentTypes;

                SetIconsForNode(CurNode, clsid_Document);
            }
        }

        /// <summary>
        /// Displays property page
        /// </summary>
        /// <param name="parent">Caller form</param>
        /// <returns>
        ///	WinForms Dialog return code (eg. DialogResult.OK) 
        ///	if failure returns DialogResult.Cancel
        ///  </returns>
        public override DialogResult ShowPropPage(System.Windows.Forms.Form parent)
        {
            // The form is disposed when the dialog closes; edits reach this project only through
            // the form's own handling.
            using (CPD_ProjectForm CPD_Project_New = new CPD_ProjectForm())
            {
                CPD_Project_New.Item = this;
                CPD_Project_New.ProjectItem = this;
                CPD_Project_New.MoveDataToWindow();
                return CPD_Project_New.ShowDialog(parent);
            }
        }
        /// <summary>
        /// Gest  tree (tree view) node popup menu
        /// </summary>
        public override ContextMenuStrip ReturnPopupMenu()
        {
            return Program.MainForm.pmDocumentCtx;
        }

        /// <summary>
        /// Adds Task section (from Menu)
        /// </summary>
        /// <param name="ParentLockForm">Caller form</param>
        /// <returns>TRUE if operation succesful</returns>
        public bool AddNewTask(Form ParentLockForm)
        {
            // A new task gets a placeholder name under the project prefix. It is appended to
            // Tasks, and the project marked modified, only when its property page returns OK.
            STTask STtask = new STTask();
            STtask.PNazwa = NazwaProjektu + ".TASK"; //Wartość przejściowa
            STtask.SetParentCPD_Object(this);

            if (STtask.ShowPropPage(ParentLockForm) == DialogResult.OK)
            {
                SetModifiedFlag(true);
                Tasks.Lista.Add(STtask);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Creates content for export (.cpdev, plain xml)
        /// </summary>
        /// <param name="doc">Xml document for generate purposes</param>
        /// <param name="parent">Xml parent element</param>
        /// <returns>Current element</returns>
        public override XmlElement SetDataToXmlSrc(XmlDocument doc, XmlElement parent)
        {
            // Writes only the PROJECT element with its name and the POU, global and task lists.
            // Metadata, libraries, types and build settings are handled by SaveAppDocument.
            XmlElement Current = doc.CreateElement("PROJECT");
            XmlAttribute CurrentAttr = doc.CreateAttribute("name");
            CurrentAttr.Value = NazwaProjektu;
            Current.Attributes.Append(CurrentAttr);

            if (parent == null)
                doc.AppendChild(Current);
            else
                parent.AppendChild(Current);

            POU.SetDataToXmlSrc(doc, Current);
            GlobVars.SetDataToXmlSrc(doc, Current);
            Tasks.SetDataToXmlSrc(doc, Current);

            return Current;
        }

        /// <summary>
        /// Adds Program section (from Menu)
        /// </summary>
        /// <param name="ParentLockForm">Caller form</param>
        /// <returns>TRUE if operation succesful</returns>
        public bool AddNewProgram(Form ParentLockForm)
        {
            STProgram LPrg;
            return AddNewProgram(ParentLockForm, out LPrg);
        }

        /// <summary>
        /// Adds Program section (from Menu)
        /// </summary>
        /// <param name="ParentLockForm">Caller form</param>
        /// <param name="NewPrg">Newly created program</param>
        /// <returns>TRUE if operation succesful</returns>
        public bool AddNewProgram(Form ParentLockForm, out STProgram NewPrg)
        {
            // The new program defaults to ST with the default ST editor provider. It is added to
            // POU and the project marked modified only when the property page returns OK.
            NewPrg = new STProgram();
            NewPrg.PNazwa = NazwaProjektu + ".PRG"; //Wartość przejściowa
            NewPrg.SetParentCPD_Object(this);
            NewPrg.DefinedSourceLanguage = (int)LanguageIDs.LANGUAGE_ID_ST;
            NewPrg.EditorCompilerGUID = DefaultSTEditorProvider.GetEditorProvider().CPDevEditorGUID;

            // A missing setting reads as 1, so the initial program skeleton is filled in unless
            // the user config sets Global.UseAutoPreFillST to 0.
            if (ConfigManager.ConfigManager.DefaultUsr.ReadConfigInt("Global.UseAutoPreFillST", 1) != 0)
            {
                NewPrg.PhysCodeKbd = InitialCodeValues.PrepareInitialProgramCode(NewPrg.Nazwa);
            }

            if (NewPrg.ShowPropPage(ParentLockForm) == DialogResult.OK)
            {
                SetModifiedFlag(true);
                POU.Lista.Add(NewPrg);
                return true;
            }
            // On cancel the caller receives null, so the discarded program cannot be reused by
            // mistake.
            NewPrg = null;
            return false;
        }

        /// <summary>
        /// Usuwa element z projektu (z Menu)
        /// </summary>
        public bool RemoveItemFromProject(Form ParentLockForm, STIdentificator STident, out bool Canceled)
        {
            // Asks for confirmation, with No as the default button. Declining sets Canceled and
            // returns false. Accepting removes the item from every list that holds it and returns
            // whether anything was removed, which tells the caller a rebuild is needed.
            if (MessageBox.Show(ParentLockForm,
                string.Format(CPDevShared.msg_c044, STComp04.STUtils.STTypeCatToString(STident.TypeCat), STident.PNazwa),
                CPDevShared.msg_c107,
                MessageBoxButtons.YesNo,
                MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button2) == DialogResult.Yes)
            {
                SetModifiedFlag(true);
                Canceled = false;
                bool bRebuildNeed = false;
                // The same object is searched for in each list in turn; a removal in one list does
                // not stop the later searches.
                int findIndex = POU.Lista.IndexOf(STident);
                if (findIndex != -1)
                {
                    POU.Lista.RemoveAt(findIndex);
                    // Removing a program also drops it from the call list of every task; each
                    // Tasks entry is cast to STTask here.
                    foreach (STIdentificator tsk in Tasks.Lista) (tsk as STTask).CallProgram.Remove(STident as STProgram);
                    bRebuildNeed = true;
                }
                // 2.
                findIndex = GlobVars.Lista.IndexOf(STident);
                if (findIndex != -1)
                {
                    GlobVars.Lista.RemoveAt(findIndex);
                    bRebuildNeed = true;
                }
                // 3.
                findIndex = Tasks.Lista.IndexOf(STident);
                if (findIndex != -1)
                {
                    Tasks.Lista.RemoveAt(findIndex);
                    bRebuildNeed = true;
                }
                // 4.
                if (STident.TypeCat == STTypeCat.tcPackage)
                {
                    // For a package, every program it contains is first unlinked from all tasks,
                    // adding one warning line per removed call, before the package itself leaves
                    // ImpLibs.
                    findIndex = ImpLibs.ImpPkgList.IndexOf(STident as STPackage);
                    if (findIndex != -1)
                    {
                        StringBuilder warningBuilder = null;
                        foreach (STIdentificator dlStiPkg in ImpLibs.ImpPkgList[findIndex].Members.Lista)
                        {
                            if (dlStiPkg.TypeCat != STTypeCat.tcProgram)
                            {
                                continue;
                            }

                            // Iteruj tasks
                            for (int i = 0; i < Tasks.Lista.Count; )
                            {
                                // The task index advances only when the current task no longer
                                // calls the program, so repeated calls are all removed. A task
                                // calling P twice loses one call per pass, and the third pass
                                // finds none and moves on.
                                STTask tsk = Tasks.Lista[i] as STTask;
                                // Iteruj call program
                                int findIndexInTask = tsk.CallProgram.IndexOf(dlStiPkg as STProgram);
                                if (findIndexInTask != -1)
                                {
                                    if (warningBuilder == null)
                                    {
                                        // The warning text is created only on the first removed
                                        // call; after that it gets one formatted line per task and
                                        // program pair.
                                        warningBuilder = new StringBuilder(CPDevShared.msg_c108);
                                    }
                                    warningBuilder.AppendFormat(CPDevShared.msg_c109, tsk.PNazwa, dlStiPkg.PNazwa);
                                    tsk.CallProgram.RemoveAt(findIndexInTask);
                                    // Zostaw i++
                                }
                                else
                                {
                                    ++i;
                                }
                            }
                        }
                        // postprocess
                        if (warningBuilder != null)
                        {
                            MessageBox.Show(ParentLockForm,
                                warningBuilder.ToString(),
                                CPDevShared.msg_c110,
                                MessageBoxButtons.OK,
                                MessageBoxIcon.Warning);
                        }
                        // The package is removed only after all its programs were unlinked, so no
                        // task is left calling into it.
                        ImpLibs.ImpPkgList.RemoveAt(findIndex);
                        bRebuildNeed = true;
                    }
                }
                return bRebuildNeed;
            }
            Canceled = true;
            return false;
        }

        /// <summary>
        /// Asigns data from Xml element to current object
        /// </summary>
        /// <param name="elm">Xml element where are authoritative data</param>
        /// <param name="Flags">Flags defines which parts of data should be included to conversion</param>
        public override bool GetDataFromXmlSrc(XmlDocument doc, XmlElement elm, int Flags)
        {
            // A PROJECT element loads the lists chosen in Flags. The other element names come from
            // a paste: a temporary item is created, loaded from the element, shown in its property
            // page and registered on OK. Any of these names returns true even when the user
            // cancels the page; unknown names return false.
            switch (elm.Name)
            {
                case "PROJECT":

                    if ((Flags & gdxsProjectName) != 0)
                        NazwaProjektu = elm.GetAttribute("name");
                    // Every ID_LIST child is passed with flag 1 to each list selected in Flags.
                    foreach (XmlElement listBlk in elm.SelectNodes("ID_LIST"))
                    {
                        if ((Flags & gdxsPOUsList) != 0)
                            POU.GetDataFromXmlSrc(doc, listBlk, 1);
                        if ((Flags & gdxsGlobalList) != 0)
                            GlobVars.GetDataFromXmlSrc(doc, listBlk, 1);
                        if ((Flags & gdxsTasksList) != 0)
                            Tasks.GetDataFromXmlSrc(doc, listBlk, 1);
                    }

                    return true;

                #region 'postpoze' - obsługa wklejania
                case "VARIABLE":
                    STVariable stvar = new STVariable();
                    stvar.SetParentCPD_Object(this);
                    // Temporary name under the project prefix; the property page is where the real
                    // name is given.
                    stvar.PNazwa = string.Format("{0}.{1}", NazwaProjektu, "TMP_001");
                    stvar.GetDataFromXmlSrc(doc, elm, -1); // All params from xml (eg. DeclVisibility)
                    // The pasted declaration is parsed first so the page shows derived fields such
                    // as type and address. Its messages go to a list that is then discarded.
                    UpdateVariableFromSource(stvar, new LocationList());

                    if (stvar.ShowPropPage(Program.MainForm) == DialogResult.OK)
                    {
                        // Registration sits inside the OK branch, so cancelling the page leaves
                        // the global list unchanged.
                        GlobVars.RegisterIdentifier(stvar, NazwaProjektu); // must succeed due to reason that property page checks for unique naming
                    }
                    // Set on every path through a paste case, whether or not the item was
                    // registered.
                    Program.MainForm.DisablePostPaste = true;
                    return true;
                case "PROGRAM":
                    STProgram prgm = new STProgram();
                    prgm.SetParentCPD_Object(this);
                    prgm.PNazwa = string.Format("{0}.{1}", NazwaProjektu, "TMP_001");
                    // Unlike the variable case, programs, functions and function blocks are not
                    // parsed before their page is shown.
                    prgm.GetDataFromXmlSrc(doc, elm, -1); // All params from xml (eg. DeclVisibility)

                    if (prgm.ShowPropPage(Program.MainForm) == DialogResult.OK)
                    {
                        POU.RegisterIdentifier(prgm, NazwaProjektu); // must succeed due to reason that property page checks for unique naming
                    }
                    Program.MainForm.DisablePostPaste = true;
                    return true;
                case "FUNCTION":
                    STFunction func = new STFunction();
                    func.SetParentCPD_Object(this);
                    func.PNazwa = string.Format("{0}.{1}", NazwaProjektu, "TMP_001");
                    func.GetDataFromXmlSrc(doc, elm, -1);

                    if (func.ShowPropPage(Program.MainForm) == DialogResult.OK)
                    {
                        POU.RegisterIdentifier(func, NazwaProjektu);
                    }
                    Program.MainForm.DisablePostPaste = true;
                    return true;

                case "FUNCTION_BLOCK":
                    STFunctionBlock fblk = new STFunctionBlock();
                    fblk.SetParentCPD_Object(this);
                    fblk.PNazwa = string.Format("{0}.{1}", NazwaProjektu, "TMP_001");
                    fblk.GetDataFromXmlSrc(doc, elm, -1);

                    if (fblk.ShowPropPage(Program.MainForm) == DialogResult.OK)
                    {
                        POU.RegisterIdentifier(fblk, NazwaProjektu);
                    }
                    Program.MainForm.DisablePostPaste = true;
                    return true;
                #endregion
            }
            return false;
        }

        /// <summary>
        /// General loading function for projects loaded from cpdev files
        /// </summary>
        /// <param name="th_doc">XML Document with CPDev data structure</param>
        /// <param name="xmlElement">Root node reference (null can be if we created document)</param>
        /// <param name="Infos">Collection where errors are logged</param>
        /// <param name="FNameConvert">File name convertion for project</param>
        /// <param name="defaultEnvFlags"></param>
        /// <returns>True if operation succesful</returns>
        public bool LoadAppDocument(XmlDocument th_doc, XmlElement xmlElement, LocationList Infos, FileNameConvert FNameConvert, BuildFlags defaultEnvFlags)
        {
            #region Project Verify
            // Set when a library cannot be loaded. Loading goes on and the flag only adds a
            // closing warning, so the method still returns true.
            bool bLStop = false;
            // Gives the converter the project's own directory before any stored path is unfolded.
            // This is skipped when no project path is known.
            if (FNameConvert != null && !string.IsNullOrEmpty(FileLocation)) FNameConvert.ProjectDir = Path.GetDirectoryName(Path.GetFullPath(FileLocation));
            if (xmlElement == null)
            {
                // Without an explicit element, the PROJECT node is looked up under the configured
                // document root.
                xmlElement = th_doc.SelectSingleNode(ConfigManager.ConfigManager.ROM.gCPDevRootConst + "/PROJECT") as XmlElement;
            }
            if (xmlElement == null || !xmlElement.Name.Equals("PROJECT"))
            {
                // A missing or misnamed root ends loading here, returning the result of
                // ReportError.
                return Infos.ReportError(0, CPDevShared.Messages__Parser_E1FD);
            }
            #endregion Project Verify
            #region Project Load
            NazwaProjektu = xmlElement.GetAttribute("name");

            // Each METRIC child is optional; an absent one leaves the current field value.
            XmlElement metricBlk = xmlElement.SelectSingleNode("METRIC/COMPANY") as XmlElement;
            if (metricBlk != null)
            {
                CompanyProject = ExtractTextContent(metricBlk);
            }
            metricBlk = xmlElement.SelectSingleNode("METRIC/MANAGER") as XmlElement;
            if (metricBlk != null)
            {
                ManagerProject = ExtractTextContent(metricBlk);
            }
            metricBlk = xmlElement.SelectSingleNode("METRIC/VERSION") as XmlElement;
            if (metricBlk != null)
            {
                WersjaProjektu = ExtractTextContent(metricBlk);
            }
            metricBlk = xmlElement.SelectSingleNode("METRIC/SUBJECT") as XmlElement;
            if (metricBlk != null)
            {
                Subject = ExtractTextContent(metricBlk);
            }
            metricBlk = xmlElement.SelectSingleNode("METRIC/DESCRIPTION") as XmlElement;
            if (metricBlk != null)
            {
                Description = ExtractTextContent(metricBlk);
            }
            metricBlk = xmlElement.SelectSingleNode("METRIC/CREATED") as XmlElement;
            if (metricBlk != null)
            {
                DateTime dtHelper;
                // The date is taken only when DateTimeFromXml reports success, so a malformed date
                // keeps the construction-time value.
                if (DateTimeFromXml(metricBlk, out dtHelper))
                {
                    DT_Created = dtHelper;
                }
            }

            metricBlk = xmlElement.SelectSingleNode("OPTIONS/PV") as XmlElement;
            if (metricBlk != null)
            {
                // Convert.ToInt32 with base 16 reads the hex written by SaveAppDocument; for
                // example, 0000000A gives 10. It throws on text that is not hex, and nothing in
                // this method catches that.
                PhysBuildVer = System.Convert.ToInt32(metricBlk.GetAttribute("value"), 16);
            }
            metricBlk = xmlElement.SelectSingleNode("OPTIONS/II") as XmlElement;
            if (metricBlk != null)
            {
                IncludeMetricInformation = System.Convert.ToInt32(metricBlk.GetAttribute("value"), 16);
            }
            // A missing HCPFlags element and an unreadable enabled attribute both turn header info
            // generation off.
            metricBlk = xmlElement.SelectSingleNode("OPTIONS/HCPFlags") as XmlElement;
            if (metricBlk != null)
            {
                int intValue;
                if (int.TryParse(metricBlk.GetAttribute("enabled"), out intValue))
                    GenerateHDRInfo = (intValue != 0);
                else
                    GenerateHDRInfo = false;
            }
            else
                GenerateHDRInfo = false;
            // Unlike HCPFlags, a missing PAL1131G element leaves CPVisUsed unchanged.
            metricBlk = xmlElement.SelectSingleNode("OPTIONS/PAL1131G") as XmlElement;
            if (metricBlk != null)
            {
                int intValue;
                if (int.TryParse(metricBlk.GetAttribute("used"), out intValue))
                    CPVisUsed = (intValue != 0);
                else
                    CPVisUsed = false;
            }
            metricBlk = xmlElement.SelectSingleNode("OPTIONS/LC") as XmlElement;
            if (metricBlk != null)
            {
                DateTime dtHelper;
                if (DateTimeFromXml(metricBlk, out dtHelper))
                {
                    DT_LastCompiled = dtHelper;
                }
            }
            // Resolves the virtual machine description path. ABSOLUTE is stored first even if no
            // file exists there. Because bCheckAppVars is always true, APPVARS is then tried in
            // every case and wins whenever its unfolded path exists. ENVVARS is tried only when
            // neither earlier step found a file.
            metricBlk = xmlElement.SelectSingleNode("OPTIONS/LCF") as XmlElement;
            if (metricBlk != null)
            {
                bool bCheckAppVars = true;
                XmlElement LBlk1 = metricBlk.SelectSingleNode("./ABSOLUTE") as XmlElement;
                string sCheckPath = null;
                bool bIsWrong = true;
                if (LBlk1 != null)
                {
                    // The absolute text becomes the current value before its existence is checked,
                    // so it survives as the fallback when every later step fails.
                    VMachineFileDescription = sCheckPath = LBlk1.InnerText;
                }
                if (sCheckPath != null && File.Exists(sCheckPath))
                {
                    VMachineFileDescription = sCheckPath;
                    bIsWrong = false;
                }
                if (bIsWrong || bCheckAppVars)
                {
                    LBlk1 = metricBlk.SelectSingleNode("./APPVARS") as XmlElement;
                    if (LBlk1 != null)
                    {
                        // If the APPVARS element is absent, sCheckPath still holds the absolute
                        // text, and that text is what gets unfolded.
                        sCheckPath = LBlk1.InnerText;
                    }
                    if (sCheckPath != null && FNameConvert != null)
                    {
                        sCheckPath = FNameConvert.UnfoldApplicationVariable(sCheckPath);
                        if (File.Exists(sCheckPath))
                        {
                            VMachineFileDescription = sCheckPath;
                            bIsWrong = false;
                        }
                    }
                }
                if (bIsWrong)
                {
                    LBlk1 = metricBlk.SelectSingleNode("./ENVVARS") as XmlElement;
                    if (LBlk1 != null)
                    {
                        sCheckPath = LBlk1.InnerText;
                    }
                    if (sCheckPath != null && FNameConvert != null)
                    {
                        sCheckPath = FNameConvert.UnfoldEnvironmentVariable(sCheckPath);
                        if (File.Exists(sCheckPath))
                        {
                            VMachineFileDescription = sCheckPath;
                            bIsWrong = false;
                            // The hint about using the environment-based path is reported only
                            // when Global.OverrideMWSFromProject is 0 in the user config.
                            if (ConfigManager.ConfigManager.DefaultUsr.ReadConfigInt(
                                "Global.OverrideMWSFromProject", 0) == 0)
                            {
                                Infos.ReportHint(0, CPDevShared.msg_c275);
                            }
                        }
                    }
                }
                // When no candidate exists and the config does not override, the handler may
                // supply a path through the ref argument. If it declines, a warning is logged and
                // the last stored text stays.
                if (bIsWrong && ConfigManager.ConfigManager.DefaultUsr.ReadConfigInt(
                    "Global.OverrideMWSFromProject", 0) == 0 && MissingFileHandler != null)
                {
                    // show popup from here
                    string sOldFile = VMachineFileDescription;
                    if (MissingFileHandler(ref sOldFile))
                    {
                        VMachineFileDescription = sOldFile;
                    }
                    else
                    {
                        Infos.ReportWarning(CPDevShared.msg_c276);
                    }
                }
            }

            // Projects without a CREATOR element are treated as created by version 1.0.
            metricBlk = xmlElement.SelectSingleNode("OPTIONS/CREATOR") as XmlElement;
            if (metricBlk != null)
            {
                CPDevCreatingVersion = ExtractTextContentEx(metricBlk);
            }
            else
            {
                CPDevCreatingVersion = "1.0";
            }
            metricBlk = xmlElement.SelectSingleNode("OPTIONS/LASTSAVEDWITH") as XmlElement;
            if (metricBlk != null)
            {
                CPDevSavingVersion = ExtractTextContentEx(metricBlk);
            }

            // A missing or non-integer enabled attribute turns overriding off, which in turn
            // clears all four output paths below.
            metricBlk = xmlElement.SelectSingleNode("OPTIONS/OverrideDefaultPaths") as XmlElement;
            if (metricBlk != null)
            {
                int intValue;
                if (int.TryParse(metricBlk.GetAttribute("enabled"), out intValue))
                    OverrideDefaultPaths = (intValue != 0);
                else
                    OverrideDefaultPaths = false;
            }
            else
                OverrideDefaultPaths = false;

            if (OverrideDefaultPaths)
            {
                // DCP path resolution tries ABSOLUTE, then APPVARS through
                // UnfoldApplicationVariable, then ENVVARS through UnfoldEnvironmentVariable,
                // stopping at the first path CheckValidPath accepts. An exception reported by
                // CheckValidPath becomes a warning at position -2. If all three fail, the path is
                // cleared with a warning.
                metricBlk = xmlElement.SelectSingleNode("OPTIONS/DCP") as XmlElement;
                if (metricBlk != null)
                {
                    bool bIsWrong = true;
                    XmlElement LBlk1 = metricBlk.SelectSingleNode("./ABSOLUTE") as XmlElement;
                    string sCheckPath = null;
                    Exception exCheckPath;

                    if (LBlk1 != null)
                    {
                        sCheckPath = LBlk1.InnerText;
                    }
                    if (sCheckPath != null)
                    {
                        if (CheckValidPath(sCheckPath, out exCheckPath))
                        {
                            DCPFileLocation = sCheckPath;
                            bIsWrong = false;
                        }
                        else if (exCheckPath != null)
                        {
                            Infos.ReportWarning(-2,
                                string.Format(CPDevShared.msg_a171,
                                "DCP/ABSOLUTE", exCheckPath.GetType().FullName, exCheckPath.Message));
                        }
                    }
                    // When APPVARS is absent, the previous candidate text is unfolded again, since
                    // sCheckPath keeps its last value.
                    if (bIsWrong)
                    {
                        LBlk1 = metricBlk.SelectSingleNode("./APPVARS") as XmlElement;
                        if (LBlk1 != null)
                        {
                            sCheckPath = LBlk1.InnerText;
                        }
                        if (sCheckPath != null && FNameConvert != null)
                        {
                            sCheckPath = FNameConvert.UnfoldApplicationVariable(sCheckPath);
                            if (CheckValidPath(sCheckPath, out exCheckPath))
                            {
                                DCPFileLocation = sCheckPath;
                                bIsWrong = false;
                            }
                            else if (exCheckPath != null)
                            {
                                Infos.ReportWarning(-2,
                                    string.Format(CPDevShared.msg_a171,
                                    "DCP/APPVARS", exCheckPath.GetType().FullName, exCheckPath.Message));
                            }
                        }
                    }
                    if (bIsWrong)
                    {
                        LBlk1 = metricBlk.SelectSingleNode("./ENVVARS") as XmlElement;
                        if (LBlk1 != null)
                        {
                            sCheckPath = LBlk1.InnerText;
                        }
                        if (sCheckPath != null && FNameConvert != null)
                        {
                            sCheckPath = FNameConvert.UnfoldEnvironmentVariable(sCheckPath);
                            if (CheckValidPath(sCheckPath, out exCheckPath))
                            {
                                DCPFileLocation = sCheckPath;
                                bIsWrong = false;
                            }
                            else if (exCheckPath != null)
                            {
                                Infos.ReportWarning(-2,
                                    string.Format(CPDevShared.msg_a171,
                                    "DCP/ENVVARS", exCheckPath.GetType().FullName, exCheckPath.Message));
                            }
                        }
                    }
                    if (bIsWrong)
                    {
                        Infos.ReportWarning(
                            string.Format(CPDevShared.msg_c324, "*.dcp"));
                        DCPFileLocation = null;
                    }
                }
                // XCP path, resolved with the same three-step chain and warnings as the DCP path.
                metricBlk = xmlElement.SelectSingleNode("OPTIONS/XCP") as XmlElement;
                if (metricBlk != null)
                {
                    bool bIsWrong = true;
                    XmlElement LBlk1 = metricBlk.SelectSingleNode("./ABSOLUTE") as XmlElement;
                    string sCheckPath = null;
                    Exception exCheckPath;

                    if (LBlk1 != null)
                    {
                        sCheckPath = LBlk1.InnerText;
                    }
                    if (sCheckPath != null)
                    {
                        if (CheckValidPath(sCheckPath, out exCheckPath))
                        {
                            XCPFileLocation = sCheckPath;
                            bIsWrong = false;
                        }
                        else if (exCheckPath != null)
                        {
                            Infos.ReportWarning(-2,
                                string.Format(CPDevShared.msg_a171,
                                "XCP/ABSOLUTE", exCheckPath.GetType().FullName, exCheckPath.Message));
                        }
                    }
                    if (bIsWrong)
                    {
                        LBlk1 = metricBlk.SelectSingleNode("./APPVARS") as XmlElement;
                        if (LBlk1 != null)
                        {
                            sCheckPath = LBlk1.InnerText;
                        }
                        if (sCheckPath != null && FNameConvert != null)
                        {
                            sCheckPath = FNameConvert.UnfoldApplicationVariable(sCheckPath);
                            if (CheckValidPath(sCheckPath, out exCheckPath))
                            {
                                XCPFileLocation = sCheckPath;
                                bIsWrong = false;
                            }
                            else if (exCheckPath != null)
                            {
                                Infos.ReportWarning(-2,
                                    string.Format(CPDevShared.msg_a171,
                                    "XCP/APPVARS", exCheckPath.GetType().FullName, exCheckPath.Message));
                            }
                        }
                    }
                    if (bIsWrong)
                    {
                        LBlk1 = metricBlk.SelectSingleNode("./ENVVARS") as XmlElement;
                        if (LBlk1 != null)
                        {
                            sCheckPath = LBlk1.InnerText;
                        }
                        if (sCheckPath != null && FNameConvert != null)
                        {
                            sCheckPath = FNameConvert.UnfoldEnvironmentVariable(sCheckPath);
                            if (CheckValidPath(sCheckPath, out exCheckPath))
                            {
                                XCPFileLocation = sCheckPath;
                                bIsWrong = false;
                            }
                            else if (exCheckPath != null)
                            {
                                Infos.ReportWarning(-2,
                                    string.Format(CPDevShared.msg_a171,
                                    "XCP/ENVVARS", exCheckPath.GetType().FullName, exCheckPath.Message));
                            }
                        }
                    }
                    if (bIsWrong)
                    {
                        Infos.ReportWarning(
                            string.Format(CPDevShared.msg_c324, "*.xcp"));
                        XCPFileLocation = null;
                    }
                }
                // HCP path, resolved with the same three-step chain as the DCP path.
                metricBlk = xmlElement.SelectSingleNode("OPTIONS/HCP") as XmlElement;
                if (metricBlk != null)
                {
                    bool bIsWrong = true;
                    XmlElement LBlk1 = metricBlk.SelectSingleNode("./ABSOLUTE") as XmlElement;
                    string sCheckPath = null;
                    Exception exCheckPath;

                    if (LBlk1 != null)
                    {
                        sCheckPath = LBlk1.InnerText;
                    }
                    if (sCheckPath != null)
                    {
                        if (CheckValidPath(sCheckPath, out exCheckPath))
                        {
                            HCPFileLocation = sCheckPath;
                            bIsWrong = false;
                        }
                        else if (exCheckPath != null)
                        {
                            Infos.ReportWarning(-2,
                                string.Format(CPDevShared.msg_a171,
                                "HCP/ABSOLUTE", exCheckPath.GetType().FullName, exCheckPath.Message));
                        }
                    }
                    if (bIsWrong)
                    {
                        LBlk1 = metricBlk.SelectSingleNode("./APPVARS") as XmlElement;
                        if (LBlk1 != null)
                        {
                            sCheckPath = LBlk1.InnerText;
                        }
                        if (sCheckPath != null && FNameConvert != null)
                        {
                            sCheckPath = FNameConvert.UnfoldApplicationVariable(sCheckPath);
                            if (CheckValidPath(sCheckPath, out exCheckPath))
                            {
                                HCPFileLocation = sCheckPath;
                                bIsWrong = false;
                            }
                            else if (exCheckPath != null)
                            {
                                Infos.ReportWarning(-2,
                                    string.Format(CPDevShared.msg_a171,
                                    "HCP/APPVARS", exCheckPath.GetType().FullName, exCheckPath.Message));
                            }
                        }
                    }
                    if (bIsWrong)
                    {
                        LBlk1 = metricBlk.SelectSingleNode("./ENVVARS") as XmlElement;
                        if (LBlk1 != null)
                        {
                            sCheckPath = LBlk1.InnerText;
                        }
                        if (sCheckPath != null && FNameConvert != null)
                        {
                            sCheckPath = FNameConvert.UnfoldEnvironmentVariable(sCheckPath);
                            if (CheckValidPath(sCheckPath, out exCheckPath))
                            {
                                HCPFileLocation = sCheckPath;
                                bIsWrong = false;
                            }
                            else if (exCheckPath != null)
                            {
                                Infos.ReportWarning(-2,
                                    string.Format(CPDevShared.msg_a171,
                                    "HCP/ENVVARS", exCheckPath.GetType().FullName, exCheckPath.Message));
                            }
                        }
                    }
                    if (bIsWrong)
                    {
                        Infos.ReportWarning(
                            string.Format(CPDevShared.msg_c324, "*.hcp"));
                        HCPFileLocation = null;
                    }
                }

                // CST path, resolved with the same three-step chain as the DCP path.
                metricBlk = xmlElement.SelectSingleNode("OPTIONS/CST") as XmlElement;
                if (metricBlk != null)
                {
                    bool bIsWrong = true;
                    XmlElement LBlk1 = metricBlk.SelectSingleNode("./ABSOLUTE") as XmlElement;
                    string sCheckPath = null;
                    Exception exCheckPath;

                    if (LBlk1 != null)
                    {
                        sCheckPath = LBlk1.InnerText;
                    }
                    if (sCheckPath != null)
                    {
                        if (CheckValidPath(sCheckPath, out exCheckPath))
                        {
                            CSTFileLocation = sCheckPath;
                            bIsWrong = false;
                        }
                        else if (exCheckPath != null)
                        {
                            Infos.ReportWarning(-2,
                                string.Format(CPDevShared.msg_a171,
                                "CST/ABSOLUTE", exCheckPath.GetType().FullName, exCheckPath.Message));
                        }
                    }
                    if (bIsWrong)
                    {
                        LBlk1 = metricBlk.SelectSingleNode("./APPVARS") as XmlElement;
                        if (LBlk1 != null)
                        {
                            sCheckPath = LBlk1.InnerText;
                        }
                        if (sCheckPath != null && FNameConvert != null)
                        {
                            sCheckPath = FNameConvert.UnfoldApplicationVariable(sCheckPath);
                            if (CheckValidPath(sCheckPath, out exCheckPath))
                            {
                                CSTFileLocation = sCheckPath;
                                bIsWrong = false;
                            }
                            else if (exCheckPath != null)
                            {
                                Infos.ReportWarning(-2,
                                    string.Format(CPDevShared.msg_a171,
                                    "CST/APPVARS", exCheckPath.GetType().FullName, exCheckPath.Message));
                            }
                        }
                    }
                    if (bIsWrong)
                    {
                        LBlk1 = metricBlk.SelectSingleNode("./ENVVARS") as XmlElement;
                        if (LBlk1 != null)
                        {
                            sCheckPath = LBlk1.InnerText;
                        }
                        if (sCheckPath != null && FNameConvert != null)
                        {
                            sCheckPath = FNameConvert.UnfoldEnvironmentVariable(sCheckPath);
                            if (CheckValidPath(sCheckPath, out exCheckPath))
                            {
                                CSTFileLocation = sCheckPath;
                                bIsWrong = false;
                            }
                            else if (exCheckPath != null)
                            {
                                Infos.ReportWarning(-2,
                                    string.Format(CPDevShared.msg_a171,
                                    "CST/ENVVARS", exCheckPath.GetType().FullName, exCheckPath.Message));
                            }
                        }
                    }
                    if (bIsWrong)
                    {
                        Infos.ReportWarning(
                            string.Format(CPDevShared.msg_c324, "*.cst"));
                        CSTFileLocation = null;
                    }
                }
            }
            else
            {
                // Without the override every output path is cleared, so CheckProjectOutputPaths
                // later derives them from FileLocation.
                CSTFileLocation = null;
                HCPFileLocation = null;
                DCPFileLocation = null;
                XCPFileLocation = null;
            }

            // Define and undef text are taken only when present; absent elements keep earlier
            // values.
            metricBlk = xmlElement.SelectSingleNode("OPTIONS/COMPILER/DEFINE") as XmlElement;
            if (metricBlk != null)
            {
                CompilerDefinitions = ExtractTextContentEx(metricBlk);
            }
            metricBlk = xmlElement.SelectSingleNode("OPTIONS/COMPILER/UNDEF") as XmlElement;
            if (metricBlk != null)
            {
                CompilerUndefs = ExtractTextContentEx(metricBlk);
            }
            // Each PRE element becomes one pre-build command. CheckCode is parsed with
            // bool.TryParse, so an absent or unreadable value yields false.
            foreach (XmlElement item in xmlElement.SelectNodes("OPTIONS/BUILD/PRE"))
            {
                if (item != null)
                {
                    if (preBuildCommands == null)
                    {
                        preBuildCommands = new List<CPDShellCommand>();
                    }
                    CPDShellCommand cshc = new CPDShellCommand();
                    cshc.command = ExtractTextContentEx(item);
                    bool.TryParse(item.GetAttribute("CheckCode"), out cshc.checkNonZeroReturn);
                    preBuildCommands.Add(cshc);
                }
            }
            // POST elements are read the same way into postBuildCommands, keeping file order.
            foreach (XmlElement item in xmlElement.SelectNodes("OPTIONS/BUILD/POST"))
            {
                if (item != null)
                {
                    if (postBuildCommands == null)
                    {
                        postBuildCommands = new List<CPDShellCommand>();
                    }
                    CPDShellCommand cshc = new CPDShellCommand();
                    cshc.command = ExtractTextContentEx(item);
                    bool.TryParse(item.GetAttribute("CheckCode"), out cshc.checkNonZeroReturn);
                    postBuildCommands.Add(cshc);
                }
            }

            #endregion Project Load

            #region Library Load
            // For each referenced library, this resolves its file, loads it, compares it with what
            // the project recorded, and then keeps only the members the project imported.
            foreach (XmlElement item in xmlElement.SelectNodes("LIBRARY/PKG"))
            {
                if (item != null)
                {
                    STPackage stpkgLib = new STPackage();
                    string sAttrLName = item.GetAttribute("name");
                    int iAttrLVer;
                    // A bad version attribute is reported, but loading continues with version 0,
                    // which then also shows up as a version mismatch.
                    if (!int.TryParse(item.GetAttribute("version"), out iAttrLVer))
                    {
                        Infos.ReportError(CPDevShared.Messages__Parser_E1FE);
                    }
                    DateTime dtCreated = new DateTime();
                    XmlElement LBlk1 = item.SelectSingleNode("CREATED") as XmlElement;
                    // CREATED is optional. A present but unreadable date only warns, and dtCreated
                    // keeps its default value.
                    if (LBlk1 != null && !DateTimeFromXml(LBlk1, out dtCreated))
                    {
                        Infos.ReportWarning(string.Format(
                            CPDevShared.Messages__Parser_W06F, sAttrLName, item.GetAttribute("filename")));
                    }
                    // The stored filename is tried as is first. Since SaveAppDocument writes only
                    // the file name, this existence check resolves a bare name against the
                    // process's current directory.
                    stpkgLib.Lib_DiskFileName = item.GetAttribute("filename");
                    // If library doesn't exist and unfold functions are available ... (ex. CPDev.CPDCompilerSP.dll)
                    if (!File.Exists(stpkgLib.Lib_DiskFileName) && FNameConvert != null)
                    {
                        // foundIt stays true while no file has been found and turns false once
                        // APPVARS or ENVVARS yields an existing file; that stops the ENVVARS step.
                        bool foundIt = true;
                        LBlk1 = item.SelectSingleNode("APPVARS") as XmlElement;
                        if (LBlk1 != null)
                        {
                            string sCheckIt = LBlk1.InnerText;
                            if (!string.IsNullOrEmpty(sCheckIt))
                            {
                                sCheckIt = FNameConvert.UnfoldApplicationVariable(sCheckIt);
                                if (File.Exists(sCheckIt))
                                {
                                    stpkgLib.Lib_DiskFileName = sCheckIt;
                                    foundIt = false;
                                }
                            }
                        }
                        if (foundIt)
                        {
                            LBlk1 = item.SelectSingleNode("ENVVARS") as XmlElement;
                            if (LBlk1 != null)
                            {
                                string sCheckIt = LBlk1.InnerText;
                                if (!string.IsNullOrEmpty(sCheckIt))
                                {
                                    sCheckIt = FNameConvert.UnfoldEnvironmentVariable(sCheckIt);
                                    if (File.Exists(sCheckIt))
                                    {
                                        // Falling back to the environment-based path is reported
                                        // as a hint naming both paths.
                                        Infos.ReportHint(0, string.Format(CPDevShared.msg_c296,
                                            sCheckIt, stpkgLib.Lib_DiskFileName));
                                        stpkgLib.Lib_DiskFileName = sCheckIt;
                                        foundIt = false;
                                    }
                                }
                            }
                        }
                    }
                    // Loading reads the library's full member list; the filtering by IMP entries
                    // comes after the checks below.
                    if (stpkgLib.LoadBrowseAppLibrary(stpkgLib.Lib_DiskFileName, Infos, MissingFileHandler))
                    {
                        // A resolved path that differs from the recorded filename marks the
                        // project modified, so the next save records the new location.
                        if (!stpkgLib.Lib_DiskFileName.Equals(item.GetAttribute("filename"), StringComparison.CurrentCulture))
                        {
                            ModifiedFlag = true;
                        }
                        // Fails when the package name clashes with a project POU, global or task,
                        // or when ImpLibs refuses it. Either way an error is logged and the
                        // project is marked modified.
                        if (!AddOrUpdateLib(stpkgLib))
                        {
                            Infos.ReportError(string.Format(CPDevShared.Messages__Parser_E1FF,
                                stpkgLib.PNazwa, stpkgLib.Lib_DiskFileName, NazwaProjektu));
                            ModifiedFlag = true;
                        }
                        bool bObsoleteReference = false;
                        // Name, version and creation stamp mismatches are all warnings that mark
                        // the reference as obsolete. The name is compared ignoring case, and the
                        // stamp is checked only when CREATED was present.
                        if (!stpkgLib.PNazwa.Equals(sAttrLName, StringComparison.CurrentCultureIgnoreCase))
                        {
                            Infos.ReportWarning(
                                string.Format(CPDevShared.Messages__Parser_W070, sAttrLName,
                                stpkgLib.PNazwa, stpkgLib.Lib_DiskFileName));
                            bObsoleteReference = true;
                        }
                        if (stpkgLib.MyVersionStamp != iAttrLVer)
                        {
                            Infos.ReportWarning(
                                string.Format(CPDevShared.Messages__Parser_W071, iAttrLVer,
                                stpkgLib.PNazwa, stpkgLib.Lib_DiskFileName));
                            ModifiedFlag = true;
                            bObsoleteReference = true;
                        }
                        if (item.SelectSingleNode("CREATED") != null && stpkgLib.CreatedStamp != dtCreated)
                        {
                            Infos.ReportWarning(
                                string.Format(CPDevShared.Messages__Parser_W072, STComp05.STUtils.DateTimeToString(dtCreated),
                                stpkgLib.PNazwa, stpkgLib.Lib_DiskFileName));
                            bObsoleteReference = true;
                        }
                        // Obsolete references are collected lazily for later handling; loading
                        // carries on with the library as found on disk.
                        if (bObsoleteReference)
                        {
                            if (obsoleteReferences == null)
                            {
                                obsoleteReferences = new List<KeyValuePair<string, STPackage>>();
                            }
                            obsoleteReferences.Add(new KeyValuePair<string, STPackage>(stpkgLib.Lib_DiskFileName, stpkgLib));
                        }

                        // Import function
                        IdentifierList importedIdl = new IdentifierList();
                        // Each IMP entry names one member the project used. A missing member is an
                        // error. A member whose kind differs from its type tag is an error but is
                        // still imported, and an unknown tag only warns.
                        foreach (XmlElement imp in item.SelectNodes("IMP"))
                        {
                            if (imp != null)
                            {
                                // Members are found by local name in the package's full member
                                // list, before that list is replaced.
                                STIdentificator findIt = stpkgLib.Members.QueryLIdentifier(imp.GetAttribute("name"), null);
                                if (findIt == null)
                                {
                                    Infos.ReportError(string.Format(
                                        CPDevShared.Messages__Parser_E200, imp.GetAttribute("name")));
                                    // one of references disappeared ??
                                    ModifiedFlag = true;
                                }
                                else
                                {
                                    switch (imp.GetAttribute("type"))
                                    {
                                        case "FUN":
                                            if (findIt.TypeCat != STTypeCat.tcUserFunction)
                                            {
                                                Infos.ReportError(string.Format(
                                                    CPDevShared.Messages__Parser_E201, findIt.PNazwa));
                                                // one of references no longer users function
                                                ModifiedFlag = true;
                                            }
                                            break;
                                        case "PRG":
                                            if (findIt.TypeCat != STTypeCat.tcProgram)
                                            {
                                                Infos.ReportError(string.Format(
                                                    CPDevShared.Messages__Parser_E201, findIt.PNazwa));
                                                // one of references no longer users prog
                                                ModifiedFlag = true;
                                            }
                                            break;
                                        case "FBLK":
                                            if (findIt.TypeCat != STTypeCat.tcFunctionBlock)
                                            {
                                                Infos.ReportError(string.Format(
                                                    CPDevShared.Messages__Parser_E201, findIt.PNazwa));
                                                // one of references no longer users fblk
                                                ModifiedFlag = true;
                                            }
                                            break;
                                        case "VAR":
                                            if (findIt.TypeCat != STTypeCat.tcVariable)
                                            {
                                                Infos.ReportError(string.Format(
                                                    CPDevShared.Messages__Parser_E201, findIt.PNazwa));
                                                // one of references no longer users gvar
                                                ModifiedFlag = true;
                                            }
                                            break;
                                        case "STRU":
                                            if (findIt.TypeCat != STTypeCat.tcStructType)
                                            {
                                                Infos.ReportError(string.Format(
                                                    CPDevShared.Messages__Parser_E201, findIt.PNazwa));
                                                ModifiedFlag = true;
                                            }
                                            break;
                                        case "ARR":
                                            if (findIt.TypeCat != STTypeCat.tcArrayType)
                                            {
                                                Infos.ReportError(string.Format(
                                                    CPDevShared.Messages__Parser_E201, findIt.PNazwa));
                                                ModifiedFlag = true;
                                            }
                                            break;
                                        case "STRG":
                                            if (findIt.TypeCat != STTypeCat.tcStringType)
                                            {
                                                Infos.ReportError(string.Format(
                                                    CPDevShared.Messages__Parser_E201, findIt.PNazwa));
                                                ModifiedFlag = true;
                                            }
                                            break;
                                        default:
                                            Infos.ReportWarning(string.Format(
                                                CPDevShared.Messages__Parser_W073, findIt.PNazwa));
                                            break;
                                    }
                                    // Registration under the package name rejects duplicates; a
                                    // rejected one is logged and marks the project modified.
                                    if (!importedIdl.RegisterIdentifier(findIt, stpkgLib.PNazwa))
                                    {
                                        Infos.ReportError(string.Format(
                                            CPDevShared.Messages__Parser_E202, findIt.Nazwa, stpkgLib.PNazwa));
                                        ModifiedFlag = true;
                                    }
                                }
                            }
                        }
                        // Replaces the full browse result with just the imported members.
                        stpkgLib.Members = importedIdl; // We must not allow append from directly browse result
                    }
                    else
                    {
                        // An unloadable library stops nothing immediately. It sets bLStop so a
                        // closing warning follows, and it marks the project modified.
                        Infos.ReportError(string.Format(CPDevShared.Messages__Parser_E203,
                            sAttrLName, stpkgLib.Lib_DiskFileName));
                        bLStop = true;
                        ModifiedFlag = true;
                    }
                }
            }
            #endregion Library Load

            #region POU Load
            // POU items are read after libraries, and tasks after both, because the task section
            // looks programs up in both.
            foreach (XmlElement item in xmlElement.SelectNodes("POU/ITEM"))
            {
                if (item != null)
                {
                    // Language tags map to their IDs. Any other text goes through ParseInteger
                    // with 1 as fallback, and the value 1 is then read as "not given" and turned
                    // into ST for every item kind below.
                    int defLang = 1; // If not given take it as default

                    switch (item.GetAttribute("lang"))
                    {
                        case "ST":
                            defLang = (int)LanguageIDs.LANGUAGE_ID_ST;
                            break;
                        case "IL":
                            defLang = (int)LanguageIDs.LANGUAGE_ID_IL;
                            break;
                        case "FBD":
                            defLang = (int)LanguageIDs.LANGUAGE_ID_FBD;
                            break;
                        case "LD":
                            defLang = (int)LanguageIDs.LANGUAGE_ID_LD;
                            break;
                        case "SFC":
                            defLang = (int)LanguageIDs.LANGUAGE_ID_SFC;
                            break;
                        case "VMASM":
                            defLang = (int)LanguageIDs.LANGUAGE_ID_ASM;
                            break;
                        default:
                            defLang = ParseInteger(item.GetAttribute("lang"), 1);
                            break;
                    }

                    // Change will not extinct data in app document
                    bool bSetDisabledFlag = false;
                    int iNbool;
                    // disabled is numeric; a missing or non-integer value leaves the item enabled.
                    if (int.TryParse(item.GetAttribute("disabled"), out iNbool))
                    {
                        bSetDisabledFlag = (iNbool != 0);
                    }
                    string sVirtualFolder = item.GetAttribute("virtualFolder");
                    // Items are appended to POU directly, without RegisterIdentifier, so no
                    // uniqueness check happens during load. An empty editor attribute falls back
                    // to PAL1131.ST, and the EDITOR child holds editor-specific data.
                    switch (item.GetAttribute("type"))
                    {
                        case "FBLK":
                            STFunctionBlock fblk = new STFunctionBlock();
                            fblk.PNazwa = string.Format("{0}.{1}", NazwaProjektu, item.GetAttribute("name"));
                            fblk.PhysCodeKbd = ExtractTextContent(item);
                            if (defLang == 1)
                            {
                                defLang = (int)LanguageIDs.LANGUAGE_ID_ST;
                            }
                            fblk.DefinedSourceLanguage = defLang;
                            POU.Lista.Add(fblk);
                            fblk.SetParentCPD_Object(this);
                            fblk.EditorCompilerGUID = item.GetAttribute("editor");
                            if (string.IsNullOrEmpty(fblk.EditorCompilerGUID))
                            {
                                fblk.EditorCompilerGUID = "PAL1131.ST";
                            }
                            fblk.EditorSupportData = ExtractTextContentEx(
                                item.SelectSingleNode("./EDITOR"));
                            fblk.DisabledItem = bSetDisabledFlag;
                            fblk.VirtualFolder = sVirtualFolder;
                            break;
                        case "PRG":
                            STProgram prog = new STProgram();
                            prog.PNazwa = string.Format("{0}.{1}", NazwaProjektu, item.GetAttribute("name"));
                            prog.PhysCodeKbd = ExtractTextContent(item);
                            if (defLang == 1)
                            {
                                defLang = (int)LanguageIDs.LANGUAGE_ID_ST;
                            }
                            prog.DefinedSourceLanguage = defLang;
                            POU.Lista.Add(prog);
                            prog.SetParentCPD_Object(this);
                            prog.EditorCompilerGUID = item.GetAttribute("editor");
                            if (string.IsNullOrEmpty(prog.EditorCompilerGUID))
                            {
                                prog.EditorCompilerGUID = "PAL1131.ST";
                            }
                            prog.EditorSupportData = ExtractTextContentEx(
                                item.SelectSingleNode("./EDITOR"));
                            prog.DisabledItem = bSetDisabledFlag;
                            prog.VirtualFolder = sVirtualFolder;
                            break;
                        case "FUN":
                            STFunction func = new STFunction();
                            func.PNazwa = string.Format("{0}.{1}", NazwaProjektu, item.GetAttribute("name"));
                            func.PhysCodeKbd = ExtractTextContent(item);
                            if (defLang == 1)
                            {
                                defLang = (int)LanguageIDs.LANGUAGE_ID_ST;
                            }
                            func.DefinedSourceLanguage = defLang;
                            POU.Lista.Add(func);
                            func.SetParentCPD_Object(this);
                            func.EditorCompilerGUID = item.GetAttribute("editor");
                            if (string.IsNullOrEmpty(func.EditorCompilerGUID))
                            {
                                func.EditorCompilerGUID = "PAL1131.ST";
                            }
                            func.EditorSupportData = ExtractTextContentEx(
                                item.SelectSingleNode("./EDITOR"));
                            func.DisabledItem = bSetDisabledFlag;
                            func.VirtualFolder = sVirtualFolder;
                            break;
                        // Unknown item types are skipped with a warning.
                        default:
                            Infos.ReportWarning(string.Format(
                                CPDevShared.Messages__Parser_W074, item.GetAttribute("type")));
                            break;
                    }
                }
            }
            #endregion POU Load

            #region Global Load
            // Only VAR items are read; items of other types are skipped without a message.
            foreach (XmlElement item in xmlElement.SelectNodes("GLOBAL/ITEM"))
            {
                // Change will not extinct data in app document
                bool bSetDisabledFlag = false;
                int iNbool;
                if (int.TryParse(item.GetAttribute("disabled"), out iNbool))
                {
                    bSetDisabledFlag = (iNbool != 0);
                }
                string sVirtualFolder = item.GetAttribute("virtualFolder");
                switch (item.GetAttribute("type"))
                {
                    case "VAR":
                        STVariable var = new STVariable();
                        var.PNazwa = string.Format("{0}.{1}", NazwaProjektu, item.GetAttribute("name"));
                        var.PhysCodeKbd = ExtractTextContent(item);
                        try
                        {
                            // flags is read as hex. Any exception from Convert, such as one for an
                            // unreadable value, falls back to the global flag alone.
                            var.VarVisibility = System.Convert.ToInt32(item.GetAttribute("flags"), 16);
                        }
                        catch (Exception)
                        {
                            var.VarVisibility = (int)(CPD_Flags.efGlobal);
                        }
                        // Added straight to the list, so duplicate names in the file are not
                        // detected here.
                        GlobVars.Lista.Add(var);
                        var.SetParentCPD_Object(this);
                        var.DisabledItem = bSetDisabledFlag;
                        var.VirtualFolder = sVirtualFolder;
                        break;
                }
            }
            #endregion Global Load

            #region Task Load
            // Tasks come last because their program references are resolved against the POU list
            // and the imported libraries filled above.
            foreach (XmlElement item in xmlElement.SelectNodes("TASK/ITEM"))
            {
                switch (item.GetAttribute("type"))
                {
                    case "TSK":
                        STTask stask = new STTask();
                        stask.PNazwa = string.Format("{0}.{1}", NazwaProjektu, item.GetAttribute("name"));
                        // An unparsable loop_kind becomes 0, and an interval that fails to parse
                        // becomes 200.
                        if (!int.TryParse(item.GetAttribute("loop_kind"), out stask.TaskType))
                        {
                            stask.TaskType = 0;
                        }
                        // Under install behaviour 1, loop kind 1 is downgraded to 0 and a warning
                        // entry is added directly to Infos.
                        if (stask.TaskType == 1 && ConfigManager.ConfigManager.ROM.ReadConfigInt("INSTALL.Behaviour", 0) == 1)
                        {
                            stask.TaskType = 0;
                            LocationInfo LIn = new LocationInfo();
                            LIn.Kind = CompilerReport.MessageWarning;
                            LIn.Position = 0;
                            LIn.Description = string.Format(CPDevShared.msg_c298, stask.PNazwa);
                            Infos.Items.Add(LIn);
                        }
                        if (!int.TryParse(item.GetAttribute("interval"), out stask.TimeInterval))
                        {
                            stask.TimeInterval = 200;
                        }
                        string sTemporary = ExtractTextContent(item);
                        if (sTemporary != null && sTemporary.Length > 0)
                        {
                            // The body lists called programs one per line. Blank lines are
                            // skipped, so the trailing newline written by SaveAppDocument adds
                            // nothing.
                            string[] callProgLst = sTemporary.Split(new char[] { '\n' });
                            foreach (string lstProgName in callProgLst)
                            {
                                string sLstProgName = lstProgName;
                                if (sLstProgName != null)
                                {
                                    sLstProgName = sLstProgName.Trim();
                                    if (sLstProgName.Length > 0)
                                    {
                                        // Lookup tries the project namespace first, then each
                                        // imported library in list order, taking the first match.
                                        // A name found nowhere is only warned about.
                                        STIdentificator LIdf = POU.QueryIdentifierInNamespaces(sLstProgName,
                                            new string[] { NazwaProjektu });
                                        if (LIdf == null)
                                        {
                                            #region Search in libraries for matching program POU
                                            foreach (STPackage LPkg in ImpLibs.ImpPkgList)
                                            {
                                                LIdf = LPkg.Members.QueryLIdentifier(sLstProgName, null);
                                                if (LIdf != null)
                                                {
                                                    stask.CallProgram.Add(LIdf as STProgram);
                                                    break;
                                                }
                                            }
                                            #endregion Search in libraries for matching program POU

                                            if (LIdf == null)
                                            {
                                                Infos.ReportWarning(string.Format(
                                                    CPDevShared.Messages__Parser_W075, sLstProgName, stask.PNazwa));
                                            }
                                        }
                                        else
                                        {
                                            stask.CallProgram.Add(LIdf as STProgram);
                                        }
                                    }
                                }
                            }
                        }
                        // Each task is added even when some of its program names were not found.
                        Tasks.Lista.Add(stask);
                        stask.SetParentCPD_Object(this);
                        break;
                }
            }
            #endregion Task Load

            #region Types Load
            // Each USER_TYPES element replaces the type text, so with several elements the last
            // one wins.
            foreach (XmlElement item in xmlElement.SelectNodes("USER_TYPES"))
            {
                typeDeclarations.PhysCodeKbd = ExtractTextContentEx(item);
            }
            #endregion Types Load

            #region Export Load
            // Optional export package. Its members are looked up by name in this project's own
            // lists, copied into fresh objects and registered under the package name.
            XmlNode expBlk = xmlElement.SelectSingleNode("EXPORT/PKG");
            if (expBlk != null)
            {
                XmlElement XElm = expBlk as XmlElement;
                if (XElm != null)
                {
                    // A version that fails to parse is reported, and MyVersionStamp is left at 0
                    // by TryParse.
                    STPackage expPkg = new STPackage();
                    expPkg.PNazwa = XElm.GetAttribute("name");
                    if (!int.TryParse(XElm.GetAttribute("version"), out expPkg.MyVersionStamp))
                    {
                        Infos.ReportError(CPDevShared.Messages__Parser_E1FE);
                    }

                    expPkg.Lib_DiskFileName = XElm.GetAttribute("filename");
                    expPkg.CopyrightString = XElm.SelectSingleNode("COPYRIGHT").InnerText;
                    expPkg.MenuPath = XElm.SelectSingleNode("MENU_PATH").InnerText;
                    expPkg.TargetConfigFile = XElm.SelectSingleNode("TARGET_CFG")?.InnerText;

                    IdentifierList expList = new IdentifierList();
                    foreach (XmlElement imp in XElm.SelectNodes("IMP"))
                    {
                        if (imp != null)
                        {
                            STIdentificator findIt = null;
                            switch (imp.GetAttribute("type"))
                            {
                                case "FUN":
                                case "PRG":
                                case "FBLK":
                                case "STRU":
                                case "ARR":
                                case "STRG":
                                    // Function, program, block and type tags are all looked up in
                                    // POU; VAR is looked up in the global list.
                                    findIt = POU.QueryLIdentifier(imp.GetAttribute("name"), null);
                                    break;
                                case "VAR":
                                    findIt = GlobVars.QueryLIdentifier(imp.GetAttribute("name"), null);
                                    break;
                                default:
                                    Infos.ReportWarning(string.Format(
                                        CPDevShared.Messages__Parser_W073, imp.GetAttribute("type")));
                                    break;
                            }
                            if (findIt != null)
                            {
                                // Copy constructors
                                if (findIt is STFunction)
                                {
                                    // Exported members are copies made through Assign, so the
                                    // export list does not share objects with POU or GlobVars.
                                    STFunction f = new STFunction();
                                    f.Assign(findIt, -1);
                                    findIt = f;
                                }
                                else if (findIt is STFunctionBlock)
                                {
                                    STFunctionBlock f = new STFunctionBlock();
                                    f.Assign(findIt, -1);
                                    findIt = f;
                                }
                                else if (findIt is STProgram)
                                {
                                    STProgram f = new STProgram();
                                    f.Assign(findIt, -1);
                                    findIt = f;
                                }
                                else if (findIt is STVariable)
                                {
                                    STVariable f = new STVariable();
                                    f.Assign(findIt, -1);
                                    findIt = f;
                                }
                                else if (findIt is CPD_TypeSection)
                                {
                                    CPD_TypeSection f = new CPD_TypeSection();
                                    f.Assign(findIt, -1);
                                    findIt = f;
                                }

                                // Register
                                if (!expList.RegisterIdentifier(findIt, expPkg.PNazwa))
                                {
                                    Infos.ReportError(string.Format(
                                        CPDevShared.Messages__Parser_E202, findIt.Nazwa, expPkg.PNazwa));
                                    ModifiedFlag = true;
                                }
                            }
                            else
                            {
                                Infos.ReportError(string.Format(
                                    CPDevShared.Messages__Parser_E202, imp.GetAttribute("name"), expPkg.PNazwa));
                                ModifiedFlag = true;
                            }
                        }
                    }
                    // The registered copies become the package's whole member list.
                    expPkg.Members = expList; // (Not Merge because export list is created)
                    ExpLib = expPkg;
                }
            }
            #endregion    
            #region Build-Env Load
            // Build settings load last; defaultEnvFlags supplies whatever the file does not
            // contain.
            BuildFlags.LoadFromXml(xmlElement, defaultEnvFlags);
            #endregion

            // bLStop only adds this warning; the method returns true whenever the PROJECT element
            // was found.
            if (bLStop)
            {
                Infos.ReportWarning(CPDevShared.Messages__Parser_W076);
            }
            return true;
        }

        #region Global Variable Support

        /// <summary>
        /// Refresh global variable after changes made
        /// </summary>
        /// <param name="stvar">Variable to be checked</param>
        /// <param name="Infos">Collection to log information to</param>
        /// <returns>True if operation successful</returns>
        public bool UpdateVariableFromSource(STVariable stvar, LocationList Infos)
        {
            // Parses the variable's declaration text with the shared parser arguments. On success
            // it copies the first parsed variable's address, name, initial value, size,
            // visibility, comment and type back into stvar. More than one declared variable only
            // warns, while zero is an error.
            string[] errList;
            if (CompileStringAsVariable(stvar.PhysCodeKbd, fProjectParserUpdater.ProjectArg, out errList))
            {
                int numOfItems = fProjectParserUpdater.ProjectArg.ParsedVars.Count;
                if (numOfItems == 0)
                {
                    // No information were built ! Parsing fault (unknown whether declaration fails)
                    return Infos.ReportError(string.Format(CPDevShared.Messages__Parser_E204,
                        stvar.PNazwa));
                }
                if (numOfItems > 1)
                {
                    Infos.ReportWarning(string.Format(CPDevShared.Messages__Parser_W077,
                        stvar.PNazwa));
                }
                // Only the first parsed variable is used; a second name in the same block is
                // ignored after the warning above.
                CPDev.STComp05.STVariable stva = fProjectParserUpdater.ProjectArg
                    .ParsedVars[0];
                stvar.MemLocCalc = stva.fMemLocale;
                if (stva.fMemLocale != null)
                {
                    stvar.VarLocDescr = stva.fMemLocale.CodeDeclare;
                }
                else
                {
                    stvar.VarLocDescr = null;
                }
                stvar.PNazwa = stva.PNazwa;
                stvar.HasInitValue = (stva.fInitTokens != null);
                if (stvar.HasInitValue)
                    stvar.InitValue = stva.fInitTokens.ToTextStr(true);
                else
                    stvar.InitValue = null;
                stvar.AllocBytes = stva.fAllocSize;
                stvar.VarVisibility = stva.VarVisibility;
                stvar.UserComment = stva.UserComment;
                int typeResolution;
                // The type is stored under its shortest name that is still unique in the parsed
                // root.
                stvar.VarTypeAsString = fProjectParserUpdater.ProjectArg.GlobalRoot
                    .ShortestUniqueTypeName(stva.VarType, out typeResolution);
                return true;
            }
            else
            {
                // On failure, each parser message is reported as an error after a warning naming
                // the variable.
                Infos.ReportWarning(string.Format(CPDevShared.Messages__Parser_W078, stvar.PNazwa));
                for (int i = 0; i < errList.Length; ++i)
                {
                    Infos.ReportError(errList[i]);
                }
            }
            return false;
        }

        #endregion

        #region Project Export
        /// <summary>
        /// Turns a rooted path into one relative to folder by way of URIs; for example,
        /// C:\a\b\lib.dcp against C:\a gives b\lib.dcp. Unrooted paths are returned unchanged. The
        /// trailing separator makes the folder URI count as a directory, and unescaping turns
        /// sequences such as %20 back into characters.
        /// </summary>
        string GetRelativePath(string filespec, string folder)
        {
            if (Path.IsPathRooted(filespec))
            {
                Uri pathUri = new Uri(filespec);
                // Folders must end in a slash
                if (!folder.EndsWith(Path.DirectorySeparatorChar.ToString()))
                {
                    folder += Path.DirectorySeparatorChar;
                }
                Uri folderUri = new Uri(folder);
                return Uri.UnescapeDataString(folderUri.MakeRelativeUri(pathUri).ToString().Replace('/', Path.DirectorySeparatorChar));
            }
            return filespec;
        }

        /// <summary>
        /// Exports application project method
        /// </summary>
        /// <param name="doc">XML document that should be appended</param>
        /// <param name="parent">XML parent element</param>
        public void SaveAppDocument(XmlDocument doc, XmlElement parent, FileNameConvert FNameConvert)
        {
            // Builds the PROJECT element with metadata, options, libraries, POUs, globals, tasks,
            // types, the export package and build flags, then clears ModifiedFlag; writing the
            // document to disk is up to the caller. Relative paths are computed against the
            // process's current directory, not the project file's directory.
            string FileDir = Directory.GetCurrentDirectory();
            XmlElement Current = doc.CreateElement("PROJECT");
            XmlAttribute CurrentAttr = doc.CreateAttribute("name");
            CurrentAttr.Value = NazwaProjektu;
            Current.Attributes.Append(CurrentAttr);

            // METRYKA
            XmlElement Blok1 = doc.CreateElement("METRIC");

            // Metadata strings go into CDATA sections so their text is kept verbatim.
            XmlElement Blok2 = doc.CreateElement("COMPANY");
            Blok2.AppendChild(CreateCDataSection(doc, Blok2, CompanyProject));
            Blok1.AppendChild(Blok2);

            Blok2 = doc.CreateElement("MANAGER");
            Blok2.AppendChild(CreateCDataSection(doc, Blok2, ManagerProject));
            Blok1.AppendChild(Blok2);

            Blok2 = doc.CreateElement("VERSION");
            Blok2.AppendChild(CreateCDataSection(doc, Blok2, WersjaProjektu));
            Blok1.AppendChild(Blok2);

            Blok2 = doc.CreateElement("SUBJECT");
            Blok2.AppendChild(CreateCDataSection(doc, Blok2, Subject));
            Blok1.AppendChild(Blok2);

            Blok2 = doc.CreateElement("DESCRIPTION");
            Blok2.AppendChild(CreateCDataSection(doc, Blok2, Description));
            Blok1.AppendChild(Blok2);

            Blok2 = DateTimeToXml(doc, "CREATED", DT_Created);
            Blok1.AppendChild(Blok2);

            Current.AppendChild(Blok1);
            // OPCJE
            Blok1 = doc.CreateElement("OPTIONS");

            Blok2 = doc.CreateElement("PV");
            CurrentAttr = doc.CreateAttribute("value");
            // Written as eight hex digits, the form that LoadAppDocument parses back with base 16.
            CurrentAttr.Value = STComp04.STUtils.IntToHex(PhysBuildVer, 8);
            Blok2.Attributes.Append(CurrentAttr);
            Blok1.AppendChild(Blok2);

            Blok2 = doc.CreateElement("II");
            CurrentAttr = doc.CreateAttribute("value");
            // The metrics selection is also saved as eight hex digits.
            CurrentAttr.Value = STComp04.STUtils.IntToHex(IncludeMetricInformation, 8);
            Blok2.Attributes.Append(CurrentAttr);
            Blok1.AppendChild(Blok2);

            Blok2 = doc.CreateElement("PAL1131G");
            CurrentAttr = doc.CreateAttribute("used");
            CurrentAttr.Value = CPVisUsed ? "1" : "0";
            Blok2.Attributes.Append(CurrentAttr);
            Blok1.AppendChild(Blok2);

            Blok2 = DateTimeToXml(doc, "LC", DT_LastCompiled);
            Blok1.AppendChild(Blok2);

            Blok2 = doc.CreateElement("LCF");
            XmlElement Blok3; // virt machine file
            Blok3 = doc.CreateElement("ABSOLUTE");
            // The VM description path is always written as ABSOLUTE. APPVARS and ENVVARS carry the
            // same relative text and differ only in how LoadAppDocument unfolds them.
            Blok3.InnerText = VMachineFileDescription;
            Blok2.AppendChild(Blok3);
            if (FNameConvert != null)
            {
                Blok3 = doc.CreateElement("APPVARS");
                Blok3.InnerText = GetRelativePath(VMachineFileDescription, FileDir);
                Blok2.AppendChild(Blok3);
                Blok3 = doc.CreateElement("ENVVARS");
                Blok3.InnerText = GetRelativePath(VMachineFileDescription, FileDir);
                Blok2.AppendChild(Blok3);
            }
            Blok1.AppendChild(Blok2);

            Blok2 = doc.CreateElement("CREATOR");
            Blok2.InnerText = CPDevCreatingVersion;
            Blok1.AppendChild(Blok2);

            Blok2 = doc.CreateElement("LASTSAVEDWITH");
            // Records the running program's version, not CPDevSavingVersion.
            Blok2.InnerText = Program.PhysBuildVersion;
            Blok1.AppendChild(Blok2);

            // Output paths are written only when overriding is on and the path is not empty.
            if (OverrideDefaultPaths)
            {
                if (!string.IsNullOrEmpty(DCPFileLocation))
                {
                    Blok2 = doc.CreateElement("DCP");
                    Blok3 = doc.CreateElement("ABSOLUTE");
                    Blok3.InnerText = DCPFileLocation;
                    Blok2.AppendChild(Blok3);
                    if (FNameConvert != null)
                    {
                        Blok3 = doc.CreateElement("APPVARS");
                        Blok3.InnerText = GetRelativePath(DCPFileLocation, FileDir);
                        Blok2.AppendChild(Blok3);
                        Blok3 = doc.CreateElement("ENVVARS");
                        Blok3.InnerText = GetRelativePath(DCPFileLocation, FileDir);
                        Blok2.AppendChild(Blok3);
                    }
                    Blok1.AppendChild(Blok2);
                }
                if (!string.IsNullOrEmpty(XCPFileLocation))
                {
                    Blok2 = doc.CreateElement("XCP");
                    Blok3 = doc.CreateElement("ABSOLUTE");
                    Blok3.InnerText = XCPFileLocation;
                    Blok2.AppendChild(Blok3);
                    if (FNameConvert != null)
                    {
                        Blok3 = doc.CreateElement("APPVARS");
                        Blok3.InnerText = GetRelativePath(XCPFileLocation, FileDir);
                        Blok2.AppendChild(Blok3);
                        Blok3 = doc.CreateElement("ENVVARS");
                        Blok3.InnerText = GetRelativePath(XCPFileLocation, FileDir);
                        Blok2.AppendChild(Blok3);
                    }
                    Blok1.AppendChild(Blok2);
                }
                if (!string.IsNullOrEmpty(HCPFileLocation))
                {
                    Blok2 = doc.CreateElement("HCP");
                    Blok3 = doc.CreateElement("ABSOLUTE");
                    Blok3.InnerText = HCPFileLocation;
                    Blok2.AppendChild(Blok3);
                    if (FNameConvert != null)
                    {
                        Blok3 = doc.CreateElement("APPVARS");
                        Blok3.InnerText = GetRelativePath(HCPFileLocation, FileDir);
                        Blok2.AppendChild(Blok3);
                        Blok3 = doc.CreateElement("ENVVARS");
                        Blok3.InnerText = GetRelativePath(HCPFileLocation, FileDir);
                        Blok2.AppendChild(Blok3);
                    }
                    Blok1.AppendChild(Blok2);
                }
                if (!string.IsNullOrEmpty(CSTFileLocation))
                {
                    Blok2 = doc.CreateElement("CST");
                    Blok3 = doc.CreateElement("ABSOLUTE");
                    Blok3.InnerText = CSTFileLocation;
                    Blok2.AppendChild(Blok3);
                    if (FNameConvert != null)
                    {
                        Blok3 = doc.CreateElement("APPVARS");
                        Blok3.InnerText = GetRelativePath(CSTFileLocation, FileDir);
                        Blok2.AppendChild(Blok3);
                        Blok3 = doc.CreateElement("ENVVARS");
                        Blok3.InnerText = GetRelativePath(CSTFileLocation, FileDir);
                        Blok2.AppendChild(Blok3);
                    }
                    Blok1.AppendChild(Blok2);
                }
            }

            // These flag elements are always written, as 1 or 0, matching the integer parse on
            // load.
            Blok2 = doc.CreateElement("HCPFlags");
            CurrentAttr = doc.CreateAttribute("enabled");
            CurrentAttr.Value = GenerateHDRInfo ? "1" : "0";
            Blok2.Attributes.Append(CurrentAttr);
            Blok1.AppendChild(Blok2);

            Blok2 = doc.CreateElement("OverrideDefaultPaths");
            CurrentAttr = doc.CreateAttribute("enabled");
            CurrentAttr.Value = OverrideDefaultPaths ? "1" : "0";
            Blok2.Attributes.Append(CurrentAttr);
            Blok1.AppendChild(Blok2);

            XmlElement Blok4 = doc.CreateElement("COMPILER");
            Blok2 = doc.CreateElement("DEFINE");
            Blok2.AppendChild(CreateCDataSection(doc, Blok2, CompilerDefinitions));
            Blok4.AppendChild(Blok2);
            Blok2 = doc.CreateElement("UNDEF");
            Blok2.AppendChild(CreateCDataSection(doc, Blok2, CompilerUndefs));
            Blok4.AppendChild(Blok2);
            Blok1.AppendChild(Blok4);

            // BUILD CUSTOMIZATION

            if (preBuildCommands != null || postBuildCommands != null)
            {
                // BUILD is written only when at least one command list exists. CheckCode is
                // written as True or False, which bool.TryParse reads back.
                Blok4 = doc.CreateElement("BUILD");
                if (preBuildCommands != null)
                {
                    foreach (CPDShellCommand shc in preBuildCommands)
                    {
                        Blok2 = doc.CreateElement("PRE");
                        Blok2.AppendChild(CreateCDataSection(doc, Blok2, shc.command));
                        CurrentAttr = doc.CreateAttribute("CheckCode");
                        CurrentAttr.Value = shc.checkNonZeroReturn ? bool.TrueString : bool.FalseString;
                        Blok2.Attributes.Append(CurrentAttr);
                        Blok4.AppendChild(Blok2);
                    }
                }
                if (postBuildCommands != null)
                {
                    foreach (CPDShellCommand shc in postBuildCommands)
                    {
                        Blok2 = doc.CreateElement("POST");
                        Blok2.AppendChild(CreateCDataSection(doc, Blok2, shc.command));
                        CurrentAttr = doc.CreateAttribute("CheckCode");
                        CurrentAttr.Value = shc.checkNonZeroReturn ? bool.TrueString : bool.FalseString;
                        Blok2.Attributes.Append(CurrentAttr);
                        Blok4.AppendChild(Blok2);
                    }
                }
                Blok1.AppendChild(Blok4);
            }

            // SET INTO APP ROOT
            Current.AppendChild(Blok1);

            if (parent == null)
                doc.AppendChild(Current);
            else
                parent.AppendChild(Current);

            // LIBRARIES
            Blok1 = doc.CreateElement("LIBRARY");
            // Each imported library is saved with its creation stamp, name, version and bare file
            // name, plus relative path hints when a converter is given, followed by one IMP per
            // kept member.
            foreach (STPackage pkg in ImpLibs.ImpPkgList)
            {
                XmlElement Blok2b = doc.CreateElement("PKG");

                XmlElement Blok3lc = DateTimeToXml(doc, "CREATED", pkg.CreatedStamp);
                Blok2b.AppendChild(Blok3lc);

                CurrentAttr = doc.CreateAttribute("name");
                CurrentAttr.Value = pkg.PNazwa;
                Blok2b.Attributes.Append(CurrentAttr);

                CurrentAttr = doc.CreateAttribute("version");
                CurrentAttr.Value = Convert.ToString(pkg.MyVersionStamp);
                Blok2b.Attributes.Append(CurrentAttr);

                CurrentAttr = doc.CreateAttribute("filename");
                // Only the file name is stored here; the folder survives only in the APPVARS and
                // ENVVARS hints.
                CurrentAttr.Value = Path.GetFileName(pkg.Lib_DiskFileName);
                Blok2b.Attributes.Append(CurrentAttr);
                if (FNameConvert != null)
                {
                    Blok3lc = doc.CreateElement("APPVARS");
                    Blok3lc.InnerText = GetRelativePath(pkg.Lib_DiskFileName, FileDir);
                    Blok2b.AppendChild(Blok3lc);
                    Blok3lc = doc.CreateElement("ENVVARS");
                    Blok3lc.InnerText = GetRelativePath(pkg.Lib_DiskFileName, FileDir);
                    Blok2b.AppendChild(Blok3lc);
                }

                foreach (STIdentificator fmti in pkg.Members.Lista)
                {
                    XmlElement Blok3i = doc.CreateElement("IMP");
                    XmlAttribute Blok3a = doc.CreateAttribute("name");
                    Blok3a.Value = fmti.LNazwa;
                    Blok3i.Attributes.Append(Blok3a);

                    Blok3a = doc.CreateAttribute("type");
                    // Type tags mirror the ones LoadAppDocument checks. Kinds outside the seven
                    // listed are written as UNKNOWN, which loading reports as an unknown tag.
                    switch (fmti.TypeCat)
                    {
                        case STTypeCat.tcVariable:
                            Blok3a.Value = "VAR";
                            break;
                        case STTypeCat.tcUserFunction:
                            Blok3a.Value = "FUN";
                            break;
                        case STTypeCat.tcFunctionBlock:
                            Blok3a.Value = "FBLK";
                            break;
                        case STTypeCat.tcProgram:
                            Blok3a.Value = "PRG";
                            break;
                        case STTypeCat.tcStructType:
                            Blok3a.Value = "STRU";
                            break;
                        case STTypeCat.tcArrayType:
                            Blok3a.Value = "ARR";
                            break;
                        case STTypeCat.tcStringType:
                            Blok3a.Value = "STRG";
                            break;
                        default:
                            Blok3a.Value = "UNKNOWN";
                            break;
                    }
                    Blok3i.Attributes.Append(Blok3a);
                    Blok2b.AppendChild(Blok3i);
                }
                Blok1.AppendChild(Blok2b);
            }
            Current.AppendChild(Blok1);

            // POU
            Blok1 = doc.CreateElement("POU");
            foreach (STIdentificator fsti in POU.Lista)
            {
                // Items flagged CrFrXMLSrc are not written.
                if (!fsti.CrFrXMLSrc)
                {
                    Blok2 = doc.CreateElement("ITEM");
                    XmlAttribute atra = doc.CreateAttribute("lang");
                    // Languages without a tag are written as their number, which the default
                    // branch on load parses back.
                    switch (fsti.DefinedSourceLanguage)
                    {
                        case (int)LanguageIDs.LANGUAGE_ID_ST:
                            atra.Value = "ST";
                            break;
                        case (int)LanguageIDs.LANGUAGE_ID_IL:
                            atra.Value = "IL";
                            break;
                        case (int)LanguageIDs.LANGUAGE_ID_FBD:
                            atra.Value = "FBD";
                            break;
                        case (int)LanguageIDs.LANGUAGE_ID_LD:
                            atra.Value = "LD";
                            break;
                        case (int)LanguageIDs.LANGUAGE_ID_SFC:
                            atra.Value = "SFC";
                            break;
                        case (int)LanguageIDs.LANGUAGE_ID_ASM:
                            atra.Value = "VMASM";
                            break;
                        default:
                            atra.Value = string.Format("{0}", fsti.DefinedSourceLanguage);
                            break;
                    }
                    Blok2.Attributes.Append(atra);
                    atra = doc.CreateAttribute("disabled");
                    atra.Value = fsti.DisabledItem ? "1" : "0";
                    Blok2.Attributes.Append(atra);

                    Blok2.AppendChild(CreateCDataSection(doc, Blok2, fsti.PhysCodeKbd));

                    // Only function blocks, programs and functions get type and name attributes;
                    // other kinds are written without them and are then skipped by the loader's
                    // type switch.
                    switch (fsti.TypeCat)
                    {
                        case STTypeCat.tcFunctionBlock:
                            STFunctionBlock cur_fblk = (fsti as STFunctionBlock);
                            // Item Type
                            CurrentAttr = doc.CreateAttribute("type");
                            CurrentAttr.Value = "FBLK";
                            Blok2.Attributes.Append(CurrentAttr);
                            CurrentAttr = doc.CreateAttribute("name");
                            CurrentAttr.Value = cur_fblk.LNazwa;
                            Blok2.Attributes.Append(CurrentAttr);
                            break;
                        case STTypeCat.tcProgram:
                            STProgram cur_prog = (fsti as STProgram);
                            // Item Type
                            CurrentAttr = doc.CreateAttribute("type");
                            CurrentAttr.Value = "PRG";
                            Blok2.Attributes.Append(CurrentAttr);
                            CurrentAttr = doc.CreateAttribute("name");
                            CurrentAttr.Value = cur_prog.LNazwa;
                            Blok2.Attributes.Append(CurrentAttr);
                            break;
                        case STTypeCat.tcUserFunction:
                            STFunction cur_func = (fsti as STFunction);
                            // Item Type
                            CurrentAttr = doc.CreateAttribute("type");
                            CurrentAttr.Value = "FUN";
                            Blok2.Attributes.Append(CurrentAttr);
                            CurrentAttr = doc.CreateAttribute("name");
                            CurrentAttr.Value = cur_func.LNazwa;
                            Blok2.Attributes.Append(CurrentAttr);
                            break;
                    }
                    atra = doc.CreateAttribute("editor");
                    atra.Value = fsti.EditorCompilerGUID;
                    Blok2.Attributes.Append(atra);
                    // Virtual Folder
                    CurrentAttr = doc.CreateAttribute("virtualFolder");
                    CurrentAttr.Value = fsti.VirtualFolder;
                    Blok2.Attributes.Append(CurrentAttr);

                    // Editor Specific Data
                    Blok3 = doc.CreateElement("EDITOR");
                    Blok3.AppendChild(CreateCDataSection(doc, Blok3, fsti.EditorSupportData));
                    Blok2.AppendChild(Blok3);
                    // Jeszcze ogon szczególny
                    Blok1.AppendChild(Blok2);
                }
            }
            Current.AppendChild(Blok1);

            // GLOBAL
            Blok1 = doc.CreateElement("GLOBAL");
            // Globals keep their declaration text as CDATA, and their visibility flags are written
            // as eight hex digits to match the hex parse on load.
            foreach (STIdentificator fsti in GlobVars.Lista)
            {
                if (!fsti.CrFrXMLSrc)
                {
                    Blok2 = doc.CreateElement("ITEM");
                    Blok2.AppendChild(CreateCDataSection(doc, Blok2, fsti.PhysCodeKbd));
                    if (fsti.TypeCat == STTypeCat.tcVariable)
                    {
                        STVariable cur_glb = (fsti as STVariable);
                        // Item Type
                        CurrentAttr = doc.CreateAttribute("type");
                        CurrentAttr.Value = "VAR";
                        Blok2.Attributes.Append(CurrentAttr);
                        CurrentAttr = doc.CreateAttribute("name");
                        CurrentAttr.Value = cur_glb.LNazwa;
                        Blok2.Attributes.Append(CurrentAttr);
                        CurrentAttr = doc.CreateAttribute("flags");
                        CurrentAttr.Value = string.Format("{0:X08}", cur_glb.VarVisibility);
                        Blok2.Attributes.Append(CurrentAttr);
                    }
                    XmlAttribute disabledStatus = doc.CreateAttribute("disabled");
                    disabledStatus.Value = fsti.DisabledItem ? "1" : "0";
                    Blok2.Attributes.Append(disabledStatus);
                    // Virtual Folder
                    CurrentAttr = doc.CreateAttribute("virtualFolder");
                    CurrentAttr.Value = fsti.VirtualFolder;
                    Blok2.Attributes.Append(CurrentAttr);

                    // Jeszcze ogon szczególny
                    Blok1.AppendChild(Blok2);
                }
            }
            Current.AppendChild(Blok1);

            // TASK SECTION
            Blok1 = doc.CreateElement("TASK");
            // Only entries whose TypeCat is tcTask get attributes and a body; any other entry is
            // written as an empty ITEM.
            foreach (STIdentificator fsti in Tasks.Lista)
            {
                if (!fsti.CrFrXMLSrc)
                {
                    Blok2 = doc.CreateElement("ITEM");
                    if (fsti.TypeCat == STTypeCat.tcTask)
                    {
                        STTask cur_task = (fsti as STTask);
                        // Item Type
                        CurrentAttr = doc.CreateAttribute("type");
                        CurrentAttr.Value = "TSK";
                        Blok2.Attributes.Append(CurrentAttr);
                        CurrentAttr = doc.CreateAttribute("name");
                        CurrentAttr.Value = cur_task.LNazwa;
                        Blok2.Attributes.Append(CurrentAttr);

                        // Each called program's local name is followed by a newline; the loader
                        // resolves these names again in the project namespace.
                        StringBuilder progRefs = new StringBuilder();
                        for (int i = 0; i < cur_task.CallProgram.Count; ++i)
                        {
                            progRefs.Append(cur_task.CallProgram[i].LNazwa);
                            progRefs.Append("\n");
                        }
                        Blok2.AppendChild(CreateCDataSection(doc, Blok2, progRefs.ToString()));

                        // Kind and interval are written as decimal attributes; on load,
                        // int.TryParse reads them back with 0 and 200 as fallbacks.
                        CurrentAttr = doc.CreateAttribute("loop_kind");
                        CurrentAttr.Value = cur_task.TaskType.ToString();
                        Blok2.Attributes.Append(CurrentAttr);
                        CurrentAttr = doc.CreateAttribute("interval");
                        CurrentAttr.Value = cur_task.TimeInterval.ToString();
                        Blok2.Attributes.Append(CurrentAttr);
                    }
                    // Jeszcze ogon szczególny
                    Blok1.AppendChild(Blok2);
                }
            }
            Current.AppendChild(Blok1);

            // USER_TYPES is always written, even when the type text is empty.
            Blok1 = doc.CreateElement("USER_TYPES");
            Blok1.AppendChild(CreateCDataSection(doc, Blok1, typeDeclarations.PhysCodeKbd));
            Current.AppendChild(Blok1);

            // Blok EXPORT JEŚLI ISTNIEJE
            if (ExpLib != null)
            {
                // Unlike imported libraries, the export package keeps its full filename. MENU_PATH
                // is a plain text node, and TARGET_CFG is written only when it has non-whitespace
                // text.
                Blok1 = doc.CreateElement("EXPORT");
                Blok2 = doc.CreateElement("PKG");

                STPackage expPkg = ExpLib;
                XmlElement expBlk;
                expBlk = DateTimeToXml(doc, "CREATED", expPkg.CreatedStamp);
                Blok2.AppendChild(expBlk);

                CurrentAttr = doc.CreateAttribute("name");
                CurrentAttr.Value = expPkg.PNazwa;
                Blok2.Attributes.Append(CurrentAttr);

                CurrentAttr = doc.CreateAttribute("version");
                CurrentAttr.Value = Convert.ToString(expPkg.MyVersionStamp);
                Blok2.Attributes.Append(CurrentAttr);

                CurrentAttr = doc.CreateAttribute("filename");
                CurrentAttr.Value = expPkg.Lib_DiskFileName;
                Blok2.Attributes.Append(CurrentAttr);

                expBlk = doc.CreateElement("COPYRIGHT");
                expBlk.AppendChild(CreateCDataSection(doc, expBlk, expPkg.CopyrightString));
                Blok2.AppendChild(expBlk);

                expBlk = doc.CreateElement("MENU_PATH");
                expBlk.AppendChild(doc.CreateTextNode(expPkg.MenuPath));
                Blok2.AppendChild(expBlk);

                foreach (STIdentificator fmti in expPkg.Members.Lista)
                {
                    XmlElement Blok3i = doc.CreateElement("IMP");
                    XmlAttribute Blok3a = doc.CreateAttribute("name");
                    Blok3a.Value = fmti.LNazwa;
                    Blok3i.Attributes.Append(Blok3a);

                    Blok3a = doc.CreateAttribute("type");
                    switch (fmti.TypeCat)
                    {
                        case STTypeCat.tcVariable:
                            Blok3a.Value = "VAR";
                            break;
                        case STTypeCat.tcUserFunction:
                            Blok3a.Value = "FUN";
                            break;
                        case STTypeCat.tcFunctionBlock:
                            Blok3a.Value = "FBLK";
                            break;
                        case STTypeCat.tcProgram:
                            Blok3a.Value = "PRG";
                            break;
                        case STTypeCat.tcStructType:
                            Blok3a.Value = "STRU";
                            break;
                        case STTypeCat.tcArrayType:
                            Blok3a.Value = "ARR";
                            break;
                        case STTypeCat.tcStringType:
                            Blok3a.Value = "STRG";
                            break;
                        default:
                            Blok3a.Value = "UNKNOWN";
                            break;
                    }
                    Blok3i.Attributes.Append(Blok3a);
                    Blok2.AppendChild(Blok3i);
                }
                if (!string.IsNullOrWhiteSpace(expPkg.TargetConfigFile))
                {
                    string sTCFgValue = expPkg.TargetConfigFile;
                    if (sTCFgValue != null)
                    {
                        XmlElement Blok3i = doc.CreateElement("TARGET_CFG");
                        Blok3i.AppendChild(doc.CreateTextNode(sTCFgValue));
                        Blok2.AppendChild(Blok3i);
                    }
                }
                Blok1.AppendChild(Blok2);
                Current.AppendChild(Blok1);
            }

            // Blok Build Environment Flags
            Current.AppendChild(BuildFlags.SaveToXml(doc));

            // Leave
            ModifiedFlag = false;
        }
        #endregion

        #region User Need Add
        /// <summary>
        /// Adds user function block declaration to project
        /// </summary>
        /// <param name="ParentLockForm">Caller form</param>
        /// <returns>TRUE if operation succesful</returns>
        public bool AddNewFunctionBlock(Form ParentLockForm)
        {
            STFunctionBlock LFBlk;
            return AddNewFunctionBlock(ParentLockForm, out LFBlk);
        }
        /// <summary>
        /// Dodaje blok funkcyjny użytkownika do projektu
        /// </summary>
        /// <param name="ParentLockForm">Formatka wywołująca (formatka blokująca)</param>
        /// <param name="LFBlk">Blok funkcyjny użytkownika</param>
        /// <returns>TRUE jeśli operacja dodawania się powiodła</returns>
        public bool AddNewFunctionBlock(Form ParentLockForm, out STFunctionBlock LFBlk)
        {
            // Same flow as AddNewProgram: ST by default, an optional skeleton, added to POU only
            // on OK, and the out value set to null on cancel.
            LFBlk = new STFunctionBlock();
            LFBlk.PNazwa = NazwaProjektu + ".FB"; //Wartość przejściowa
            LFBlk.SetParentCPD_Object(this);
            LFBlk.DefinedSourceLanguage = (int)LanguageIDs.LANGUAGE_ID_ST;
            LFBlk.EditorCompilerGUID = DefaultSTEditorProvider.GetEditorProvider().CPDevEditorGUID;

            if (ConfigManager.ConfigManager.DefaultUsr.ReadConfigInt(
                "Global.UseAutoPreFillST", 1) != 0)
            {
                LFBlk.PhysCodeKbd = InitialCodeValues.PrepareInitialFunBlockCode(LFBlk.LNazwa);
            }

            if (LFBlk.ShowPropPage(ParentLockForm) == DialogResult.OK)
            {
                SetModifiedFlag(true);
                POU.Lista.Add(LFBlk);
                return true;
            }
            LFBlk = null;
            return false;
        }

        /// <summary>
        /// Adds user function declaration to project
        /// </summary>
        /// <param name="ParentLockForm">Caller form</param>
        /// <returns>TRUE if operation succesful</returns>
        public bool AddNewFunction(Form ParentLockForm)
        {
            STFunction LFun;
            return AddNewFunction(ParentLockForm, out LFun);
        }

        /// <summary>
        /// Dodaje funkcję użytkownika do projektu
        /// </summary>
        /// <param name="ParentLockForm">Formatka wywołująca (formatka blokująca)</param>
        /// <param name="LFun">Funkcja użytkownika</param>
        /// <returns>TRUE jeśli operacja dodawania się powiodła</returns>
        public bool AddNewFunction(Form ParentLockForm, out STFunction LFun)
        {
            // Same flow for functions; the skeleton is built from the placeholder name before the
            // page lets the user rename it.
            LFun = new STFunction();
            LFun.PNazwa = NazwaProjektu + ".FUN"; //Wartość przejściowa
            LFun.SetParentCPD_Object(this);
            LFun.DefinedSourceLanguage = (int)LanguageIDs.LANGUAGE_ID_ST;
            LFun.EditorCompilerGUID = DefaultSTEditorProvider.GetEditorProvider().CPDevEditorGUID;

            if (ConfigManager.ConfigManager.DefaultUsr.ReadConfigInt(
                "Global.UseAutoPreFillST", 1) != 0)
            {
                LFun.PhysCodeKbd = InitialCodeValues.PrepareInitialFunctionCode(LFun.Nazwa);
            }

            if (LFun.ShowPropPage(ParentLockForm) == DialogResult.OK)
            {
                SetModifiedFlag(true);
                POU.Lista.Add(LFun);
                return true;
            }
            LFun = null;
            return false;
        }

        /// <summary>
        /// Adds global variable to project
        /// </summary>
        /// <param name="ParentLockForm">Caller form</param>
        /// <returns>TRUE if operation succesful</returns>
        public bool AddNewGlobalVar(Form ParentLockForm)
        {
            STVariable Lvar;
            return AddNewGlobalVar(ParentLockForm, out Lvar);
        }

        /// <summary>
        /// Checks a name against the local names in POU, globals and tasks, ignoring case.
        /// skipIdent is skipped by reference so an item may keep its own name. Libraries and user
        /// types are not checked here; AddOrUpdateLib adds this check for package names.
        /// </summary>
        public override bool IsUniqueIdentifier(string qUid, CPD_Objs skipIdent)
        {
            foreach (STIdentificator ptr in POU.Lista)
            {
                if (!ReferenceEquals(skipIdent, ptr) && qUid.Equals(ptr.LNazwa, StringComparison.CurrentCultureIgnoreCase))
                    return false;
            }
            foreach (STIdentificator ptr in GlobVars.Lista)
            {
                if (!ReferenceEquals(skipIdent, ptr) && qUid.Equals(ptr.LNazwa, StringComparison.CurrentCultureIgnoreCase))
                    return false;
            }
            foreach (STIdentificator ptr in Tasks.Lista)
            {
                if (!ReferenceEquals(skipIdent, ptr) && qUid.Equals(ptr.LNazwa, StringComparison.CurrentCultureIgnoreCase))
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Adds global variable to project
        /// </summary>
        /// <param name="ParentLockForm">Caller form</param>
        /// <returns>TRUE if operation succesful</returns>
        public bool AddNewGlobalVar(Form ParentLockForm, out STVariable Lvar)
        {
            // The placeholder name and the global flag are set before the page is shown; the
            // variable is added only on OK.
            Lvar = new STVariable();
            Lvar.PNazwa = NazwaProjektu + ".VAR"; //Wartość przejściowa
            Lvar.SetParentCPD_Object(this);
            SetBitSet(ref Lvar.VarVisibility, true, (int)CPD_Flags.efGlobal);

            if (Lvar.ShowPropPage(ParentLockForm) == DialogResult.OK)
            {
                SetModifiedFlag(true);
                GlobVars.Lista.Add(Lvar);
                return true;
            }
            Lvar = null;
            return false;
        }

        #endregion

        #region Build Extensions

        #region CST File render code

        /// <summary>
        /// Writes .cst file content (by using custom text writer
        /// )
        /// </summary>
        /// <param name="swr">Output text writer</param>
        /// <returns>Collection if errors if any found</returns>
        public LocationList WriteCSTFile(StreamWriter swr)
        {
            // Writes the whole project with no change list, closes the stream and discards the
            // mapping.
            List<Map_FileLine_POU> LFMap;
            return WriteCSTFileEx(swr, out LFMap);
        }

        /// <summary>
        /// Writes .cst file content (by using custom text writer)
        /// Same as WriteCSTFile method with outmap table getter
        /// </summary>
        /// <param name="swr">Output text writer</param>
        /// <param name="Mapping">Output table containing line mapping to items info</param>
        /// <returns>Collection if errors if any found</returns>
        public LocationList WriteCSTFileEx(StreamWriter swr, out List<Map_FileLine_POU> Mapping)
        {
            return WriteCSTFileEx(swr, out Mapping, true);
        }

        /// <summary>
        /// Writes .cst file content (by using custom text writer)
        /// Same as WriteCSTFile method with outmap table getter
        /// </summary>
        /// <param name="swr">Output text writer</param>
        /// <param name="Mapping">Output table containing line mapping to items info</param>
        /// <param name="ShouldCloseStream">Should this functions call close method for specified <paramref name="swr"/> parameter</param>
        /// <returns>Collection if errors if any found</returns>
        public LocationList WriteCSTFileEx(StreamWriter swr, out List<Map_FileLine_POU> Mapping,
            bool ShouldCloseStream)
        {
            return WriteCSTFileEx(swr, out Mapping, ShouldCloseStream, null);
        }
        /// <summary>
        /// Writes the .cst text and records, for each emitted item, the zero-based range of lines
        /// it occupies, so LineIdx must be advanced once for every line written. With chgMap null
        /// the whole project is written. Otherwise only the libraries, types, globals, POUs and
        /// tasks contained in chgMap are written, while the frame lines always are.
        /// </summary>
        public LocationList WriteCSTFileEx(StreamWriter swr, out List<Map_FileLine_POU> Mapping,
            bool ShouldCloseStream, List<CPD_Objs> chgMap)
        {
            // Zero-based index of the line about to be written.
            int LineIdx = 0;
            LocationList LIf = new LocationList();
            // Mapping starts empty and receives one entry per emitted item, in output order.
            Mapping = new List<Map_FileLine_POU>();

            /* 
             * Incrementacja musi działać następująco
            * index = 0;
            * row_to_write[index]++; // (postcrementation i++)
            * fputs(..., text);
            * fputs(..., text);
            * fputs(...,text);
            * 
            * Jedyna dopuszczalna forma to krok w kroku z jednym zapisem na wiersz
            */

            // Main preamble
            swr.WriteLine(String.Format("(*$LIBRARY {0}*)", NazwaProjektu));
            ++LineIdx;
            #region Libraries mapping
            Map_FileLine_POU LfmPreamble = new Map_FileLine_POU();
            LfmPreamble.MinRange = 0;
            LfmPreamble.MaxRange = 0;
            LfmPreamble.ItemContent = this;
            Mapping.Add(LfmPreamble);

            foreach (STPackage LImpLib in ImpLibs.ImpPkgList)
            {
                #region 'Mapping' of import directive
                // In change-list mode, libraries not in the list are left out.
                if (NotInList(chgMap, LImpLib)) // Project diff
                    continue;

                Map_FileLine_POU Lfm = new Map_FileLine_POU();
                Lfm.MinRange = LineIdx;

                swr.WriteLine("(*$IMPORT {0}", LImpLib.PNazwa);
                ++LineIdx;
                swr.WriteLine("filename: '{0}'", LImpLib.Lib_DiskFileName);
                ++LineIdx;
                swr.WriteLine("version: '{0}.{1}.{2}.{3}'",
                    (LImpLib.MyVersionStamp >> 24) & 0xFF,
                    (LImpLib.MyVersionStamp >> 16) & 0xFF,
                    (LImpLib.MyVersionStamp >> 8) & 0xFF,
                    LImpLib.MyVersionStamp & 0xFF);
                ++LineIdx;
                swr.WriteLine("timestamp: '{0}'", STComp05.STUtils.DateTimeToString(LImpLib.CreatedStamp));
                ++LineIdx;
                // Members are listed by kind, one line per non-empty kind. The shared list is
                // cleared after each line so kinds do not mix.
                List<string> listRow = new List<string>();
                foreach (STIdentificator fsti in LImpLib.Members.Lista)
                {
                    if (fsti.TypeCat == STTypeCat.tcVariable)
                    {
                        listRow.Add(fsti.LNazwa);
                    }
                }
                if (listRow.Count > 0)
                {
                    swr.WriteLine("vars: {0}", string.Join(", ", listRow.ToArray()));
                    ++LineIdx;
                    listRow.Clear(); // After write clear this list
                }
                foreach (STIdentificator fsti in LImpLib.Members.Lista)
                {
                    if (fsti.TypeCat == STTypeCat.tcUserFunction)
                    {
                        listRow.Add(fsti.LNazwa);
                    }
                }
                if (listRow.Count > 0)
                {
                    swr.WriteLine("funs: {0}", string.Join(", ", listRow.ToArray()));
                    ++LineIdx;
                    listRow.Clear(); // After write clear this list
                }
                foreach (STIdentificator fsti in LImpLib.Members.Lista)
                {
                    if (fsti.TypeCat == STTypeCat.tcFunctionBlock)
                    {
                        listRow.Add(fsti.LNazwa);
                    }
                }
                if (listRow.Count > 0)
                {
                    swr.WriteLine("fblks: {0}", string.Join(", ", listRow.ToArray()));
                    ++LineIdx;
                    listRow.Clear(); // After write clear this list
                }
                foreach (STIdentificator fsti in LImpLib.Members.Lista)
                {
                    if (fsti.TypeCat == STTypeCat.tcProgram)
                    {
                        listRow.Add(fsti.LNazwa);
                    }
                }
                if (listRow.Count > 0)
                {
                    swr.WriteLine("prgs: {0}", string.Join(", ", listRow.ToArray()));
                    ++LineIdx;
                    listRow.Clear(); // After write clear this list
                }

                swr.WriteLine("*)");
                // The library's range ends on the closing *) line, and LineIdx then moves past it.
                Lfm.MaxRange = LineIdx;
                ++LineIdx;
                Lfm.ItemContent = LImpLib;
                Mapping.Add(Lfm);
                #endregion 'Mapping' of import directive
            }
            #endregion Libraries mapping

            #region STPackage declarations
            // User types are written only when there is text and, in change-list mode, only when
            // the section is listed.
            if (typeDeclarations != null && !string.IsNullOrEmpty(typeDeclarations.PhysCodeKbd))
            {
                if (!NotInList(chgMap, typeDeclarations))
                {
                    Map_FileLine_POU Lfm = new Map_FileLine_POU();
                    Lfm.MinRange = LineIdx;
                    Lfm.ItemContent = typeDeclarations;
                    swr.Write(typeDeclarations.PhysCodeKbd);
                    // CalcLineOffset receives LineIdx by reference so the index follows the line
                    // breaks inside the written text.
                    STTokenizer.CalcLineOffset(typeDeclarations.PhysCodeKbd, ref LineIdx);
                    // WriteLine(swr.NewLine) emits two line ends: one ends the item's last line
                    // and one adds a blank line. The two increments below match them, and the
                    // first one fixes MaxRange.
                    swr.WriteLine(swr.NewLine);
                    ++LineIdx;
                    Lfm.MaxRange = LineIdx;
                    Mapping.Add(Lfm);
                    ++LineIdx;
                }
            }
            #endregion STPackage declarations

            #region Global Var Prepare
            // Section banner line, counted like every other written line.
            swr.WriteLine("(* GLOBAL VARIABLES *)");
            ++LineIdx;

            foreach (STIdentificator lSti in GlobVars.Lista)
            {
                // Disabled globals are left out of the output entirely.
                if (lSti.DisabledItem)
                    continue;

                if (NotInList(chgMap, lSti))
                    continue;

                Map_FileLine_POU LFMap = new Map_FileLine_POU();
                LFMap.MinRange = LineIdx;
                LFMap.ItemContent = lSti;
                // Non-variable entries in the global list are warned about but still written.
                if (lSti.TypeCat != STTypeCat.tcVariable)
                {
                    LIf.ReportWarning(LineIdx, string.Format(
                        CPDevShared.msg_c045, lSti.PNazwa));
                }

                // An item loaded from XML source, or one without text, contributes only the blank
                // separator lines but still gets a mapping entry.
                if (!lSti.CrFrXMLSrc && lSti.PhysCodeKbd != null)
                {
                    swr.Write(lSti.PhysCodeKbd);
                    STTokenizer.CalcLineOffset(lSti.PhysCodeKbd, ref LineIdx);
                }
                swr.WriteLine(swr.NewLine);

                ++LineIdx;
                LFMap.MaxRange = LineIdx;
                Mapping.Add(LFMap);
                ++LineIdx;
            }

            #endregion Global Var Prepare

            #region POU Prepare
            // POUs are written in three passes, all functions first, then all function blocks,
            // then all programs, whatever their order in POU.
            swr.WriteLine("(* USER POUs *)");
            ++LineIdx;
            foreach (STIdentificator lSti in POU.Lista)
            {
                if (lSti.DisabledItem) // Disabled entry is skipped
                    continue;

                if (lSti.TypeCat != STTypeCat.tcUserFunction) // Not Function idx skip
                    continue;

                if (NotInList(chgMap, lSti))
                    continue;

                Map_FileLine_POU LFMap = new Map_FileLine_POU();
                LFMap.MinRange = LineIdx;
                LFMap.ItemContent = lSti;

                if (!lSti.CrFrXMLSrc && lSti.PhysCodeKbd != null)
                {
                    swr.Write(lSti.PhysCodeKbd);
                    STTokenizer.CalcLineOffset(lSti.PhysCodeKbd, ref LineIdx);
                }
                swr.WriteLine(swr.NewLine);

                ++LineIdx;
                LFMap.MaxRange = LineIdx;
                Mapping.Add(LFMap);
                ++LineIdx;
            }
            foreach (STIdentificator lSti in POU.Lista)
            {
                if (lSti.DisabledItem) // Disabled entry is skipped
                    continue;

                if (lSti.TypeCat != STTypeCat.tcFunctionBlock) // Not Function Block idx skip
                    continue;

                if (NotInList(chgMap, lSti))
                    continue;

                Map_FileLine_POU LFMap = new Map_FileLine_POU();
                LFMap.MinRange = LineIdx;
                LFMap.ItemContent = lSti;

                if (!lSti.CrFrXMLSrc && lSti.PhysCodeKbd != null)
                {
                    swr.Write(lSti.PhysCodeKbd);
                    STTokenizer.CalcLineOffset(lSti.PhysCodeKbd, ref LineIdx);
                }
                swr.WriteLine(swr.NewLine);

                ++LineIdx;
                LFMap.MaxRange = LineIdx;
                Mapping.Add(LFMap);
                ++LineIdx;
            }
            foreach (STIdentificator lSti in POU.Lista)
            {
                if (lSti.DisabledItem) // Disabled entry is skipped
                    continue;

                if (lSti.TypeCat != STTypeCat.tcProgram) // Not Program idx skip
                    continue;

                if (NotInList(chgMap, lSti))
                    continue;

                Map_FileLine_POU LFMap = new Map_FileLine_POU();
                LFMap.MinRange = LineIdx;
                LFMap.ItemContent = lSti;

                if (!lSti.CrFrXMLSrc && lSti.PhysCodeKbd != null)
                {
                    swr.Write(lSti.PhysCodeKbd);
                    STTokenizer.CalcLineOffset(lSti.PhysCodeKbd, ref LineIdx);
                }
                swr.WriteLine(swr.NewLine);

                ++LineIdx;
                LFMap.MaxRange = LineIdx;
                Mapping.Add(LFMap);
                ++LineIdx;
            }
            #endregion POU Prepare

            #region Task Prepare
            // The task directive is collected in a builder so it can be dropped in change-list
            // mode when no task was selected; LineIdx counts its lines either way.
            StringBuilder taskBuilder = new StringBuilder();
            bool bHasTask = false;
            taskBuilder.AppendLine("(*$TASKS ");
            ++LineIdx;

            foreach (STIdentificator lSti in Tasks.Lista)
            {
                if (NotInList(chgMap, lSti))
                    continue;
                bHasTask = true;
                Map_FileLine_POU LFMap = new Map_FileLine_POU();
                LFMap.MinRange = LineIdx;
                LFMap.ItemContent = lSti;

                taskBuilder.AppendLine(string.Format(".TASK {0}", lSti.Nazwa));
                ++LineIdx;
                taskBuilder.AppendLine(string.Format(".LOOPPARAM {0} {1}",
                    (lSti as STTask).TaskType,
                    (lSti as STTask).TimeInterval));
                ++LineIdx;

                foreach (STProgram psti in (lSti as STTask).CallProgram) // Program Index
                {
                    if (psti.DisabledItem) // Disabled entry is skipped
                    {
                        // A disabled program in a task's call list is left out, with a hint at the
                        // current line.
                        LIf.ReportHint(LineIdx, string.Format(CPDevShared.msg_c368,
                            lSti.Nazwa, psti.Nazwa));
                        continue;
                    }
                    taskBuilder.AppendLine(psti.Nazwa);
                    ++LineIdx;
                }

                taskBuilder.AppendLine(".END_TASK");
                ++LineIdx;
                LFMap.MaxRange = LineIdx;
                Mapping.Add(LFMap);
            }
            taskBuilder.AppendLine("*)");
            ++LineIdx;
            // Full output always writes the task block, even an empty one. Change-list output
            // writes it only when a task was included.
            if (chgMap != null)
            {
                if (bHasTask)
                {
                    swr.Write(taskBuilder.ToString());
                }
            }
            else
            {
                swr.Write(taskBuilder.ToString());
            }
            #endregion Task Prepare

            // The closing directive; ImportProjFromCSTFile accepts it and does nothing with it.
            swr.WriteLine("(*$END_LIBRARY*)");
            ++LineIdx;
            // The writer is flushed even when the caller keeps the stream open.
            swr.Flush();
            if (ShouldCloseStream)
                swr.Close();
            return LIf;
        }

        /// <summary>
        /// A null change list means every item is wanted.
        /// </summary>
        private bool NotInList(List<CPD_Objs> chgMap, CPD_Objs item)
        {
            if (chgMap == null)
                return false;
            return chgMap.IndexOf(item) == -1;
        }

        #endregion 

        #region Metrics .cpm file
        /// <summary>
        /// Writes a binary metrics file: three int header fields (marker, length, Flags), then the
        /// fields selected in Flags in a fixed order. Strings are raw characters followed by a zero
        /// byte, dates are DateTime ticks, and the build number is an int. Any exception is shown
        /// in a message box and yields false.
        /// </summary>
        public bool WriteMetricsFile(string output_file, int Flags)
        {
            BinaryWriter bwr = null;
            try
            {
                bwr = new BinaryWriter(new FileStream(output_file,
                    FileMode.Create), Encoding.Default);

                // Length calculation
                int iLengthCalculate = 4;
                // The length starts at 4 and adds each selected field's size: a string's character
                // count plus one for the terminator, 8 per date, 4 for the build number. With
                // version "1.0" and the build number selected, it comes to 4 + 4 + 4 = 12.
                if (((int)CPD_Flags.ifWersja & Flags) != 0) iLengthCalculate += WersjaProjektu.Length+1;
                if (((int)CPD_Flags.ifComany & Flags) != 0) iLengthCalculate += CompanyProject.Length + 1;
                if (((int)CPD_Flags.ifManager & Flags) != 0) iLengthCalculate += ManagerProject.Length + 1;
                if (((int)CPD_Flags.ifDateCreated & Flags) != 0) iLengthCalculate += 8;
                if (((int)CPD_Flags.ifDateCompile & Flags) != 0) iLengthCalculate += 8;
                if (((int)CPD_Flags.ifPhysVer & Flags) != 0) iLengthCalculate += 4;

                // Header part
                bwr.Write((int)0x48445043); // 'CPDH'
                bwr.Write(iLengthCalculate);
                bwr.Write(Flags);
                
                // Element part
                if (((int)CPD_Flags.ifWersja & Flags) != 0)
                {
                    bwr.Write(WersjaProjektu.ToCharArray(), 0, WersjaProjektu.Length);
                    bwr.Write((byte)0);
                }
                if (((int)CPD_Flags.ifComany & Flags) != 0)
                {
                    bwr.Write(CompanyProject.ToCharArray(), 0, CompanyProject.Length);
                    bwr.Write((byte)0);
                }
                if (((int)CPD_Flags.ifManager & Flags) != 0)
                {
                    bwr.Write(ManagerProject.ToCharArray(), 0, ManagerProject.Length);
                    bwr.Write((byte)0);
                }
                if (((int)CPD_Flags.ifDateCreated & Flags) != 0)
                {
                    bwr.Write(DT_Created.Ticks);
                }
                if (((int)CPD_Flags.ifDateCompile & Flags) != 0)
                {
                    bwr.Write(DT_LastCompiled.Ticks);
                }
                if (((int)CPD_Flags.ifPhysVer & Flags) != 0)
                {
                    bwr.Write(PhysBuildVer);
                }
                bwr.Flush();
                bwr.Close();                
                
                return true;
            }
            catch (Exception exc)
            {
                System.Windows.Forms.MessageBox.Show(exc.Message,
                    ConfigManager.ConfigManager.ROM.gCPDevRootConstFriendlyName,
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
            finally
            {
                // finally closes the writer on the exception path as well; BinaryWriter.Close may
                // be called more than once.
                if (bwr != null)
                    bwr.Close();
            }
        }

        /// <summary>
        /// A package is added or replaced only when its name does not clash with a project POU,
        /// global or task.
        /// </summary>
        public bool AddOrUpdateLib(STPackage nw_pkg)
        {
            return IsUniqueIdentifier(nw_pkg.PNazwa, null) && ImpLibs.AddOrReplaceLib(nw_pkg);
        }
        #endregion Metrics .cpm file

        #endregion Build Extensions

        #region Functional Extensions

        /// <summary>
        /// Adds infomration from this instance to xml document
        /// </summary>
        /// <param name="Doc">Document to io update</param>
        /// <param name="Parent">Should be set to null</param>
        /// <returns>Element added to tree root</returns>
        public XmlElement WriteXMLMetrics(XmlDocument Doc, XmlElement Parent)
        {
            // Builds an INFO element with the export time (now), company, manager, version,
            // creation date, build number in decimal and last compile date, and attaches it to
            // Parent or to the document itself.
            XmlElement Current = Doc.CreateElement("INFO");

            // Save Dates (Create, Modify, Export)
            XmlElement Blok = DateTimeToXml(Doc, "DT_EXPORT", System.DateTime.Now);
            Current.AppendChild(Blok);

            // Blok METRYKA - Dane ząmieszczone w metryce projektu
            Blok = Doc.CreateElement("COMPANY");
            Blok.AppendChild(CreateCDataSection(Doc, Blok, CompanyProject));
            Current.AppendChild(Blok);

            Blok = Doc.CreateElement("MANAGER");
            Blok.AppendChild(CreateCDataSection(Doc, Blok, ManagerProject));
            Current.AppendChild(Blok);

            Blok = Doc.CreateElement("VERSION");
            Blok.AppendChild(CreateCDataSection(Doc, Blok, WersjaProjektu));
            Current.AppendChild(Blok);

            Blok = DateTimeToXml(Doc, "CREATED", DT_Created);
            Current.AppendChild(Blok);

            Blok = Doc.CreateElement("PHYSVER");
            XmlAttribute CurrentAttr = Doc.CreateAttribute("value");
            CurrentAttr.Value = PhysBuildVer.ToString();
            Blok.Attributes.Append(CurrentAttr);
            Current.AppendChild(Blok);

            Blok = DateTimeToXml(Doc, "LAST_COMPILED", DT_LastCompiled);
            Current.AppendChild(Blok);

            // Sumowanie w głównym drzewie XML
            if (Parent == null)
                Doc.AppendChild(Current);
            else
                Parent.AppendChild(Current);
            return Current;
        }

        #endregion Functional Extensions

        #region Project Import
        /// <summary>
        /// Installs projects delete menu
        /// </summary>
        /// <param name="MenuRozw">Root delete popup menu</param>
        public void InstallDelMenu(System.Windows.Forms.ToolStripItemCollection MenuRozw)
        {
            // Adds one submenu each for POUs, globals, tasks and libraries. The global list is
            // capped at 50 entries, while the others are unlimited.
            ToolStripMenuItem curros = MenuRozw.Add(POU.InternalListName) as ToolStripMenuItem;
            curros.Tag = POU;
            InstallCollection(curros.DropDownItems, POU, Int32.MaxValue);
            curros = MenuRozw.Add(GlobVars.InternalListName) as ToolStripMenuItem;
            curros.Tag = GlobVars;
            InstallCollection(curros.DropDownItems, GlobVars, 50);
            curros = MenuRozw.Add(Tasks.InternalListName) as ToolStripMenuItem;
            curros.Tag = Tasks;
            InstallCollection(curros.DropDownItems, Tasks, Int32.MaxValue);
            curros = MenuRozw.Add(ImportedPackages.DefaultNodeText) as ToolStripMenuItem;
            curros.Tag = ImpLibs;
            ImpLibs.InstallCollection(curros.DropDownItems, Program.MainForm.DeleteTreeItemHandler);
        }

        internal void InstallCollection(System.Windows.Forms.ToolStripItemCollection MenuRozw, IdentifierList LstObj, int LimitCount)
        {
            // Each item gets the main form's delete handler. The counter is checked after adding,
            // so with LimitCount 50 the 51st item is still added before the loop stops and a
            // disabled "..." entry, tagged with the collection, is appended. A list of exactly 51
            // items therefore also shows the "..." entry.
            int scanCount = 0;
            EventHandler eh = Program.MainForm.DeleteTreeItemHandler;
            foreach (STIdentificator curSti in LstObj.Lista)
            {
                ToolStripMenuItem curros = MenuRozw.Add(curSti.LNazwa) as ToolStripMenuItem;
                curros.Tag = curSti;
                curros.Click += eh;
                ++scanCount;
                if (scanCount > LimitCount)
                {
                    scanCount = -1;
                    break;
                }
            }
            if (scanCount == -1)
            {
                ToolStripMenuItem curros = MenuRozw.Add("...") as ToolStripMenuItem;
                curros.Tag = MenuRozw;
                curros.Enabled = false;
            }
        }

        internal bool UninstallCollection(System.Windows.Forms.ToolStripItemCollection MenuRozw, IdentifierList LstObj)
        {
            // Removes every item that belongs to LstObj or is the "..." marker. A selected item,
            // possibly the one being clicked, is removed but not disposed. The return value says
            // whether any item was selected.
            bool bDstr = false;
            for (int i = 0; i < MenuRozw.Count; )
            {
                ToolStripItem checkMenuItem = MenuRozw[i];
                bDstr |= checkMenuItem.Selected;
                if (LstObj.Lista.IndexOf(checkMenuItem.Tag as STIdentificator) != -1)
                {
                    MenuRozw.RemoveAt(i);
                    if (!checkMenuItem.Selected)
                        checkMenuItem.Dispose();
                    continue;
                }
                if (checkMenuItem.Tag == MenuRozw)
                {
                    MenuRozw.RemoveAt(i);
                    if (!checkMenuItem.Selected)
                        checkMenuItem.Dispose();
                    continue;
                }
                ++i;
            }
            return bDstr;
        }

        /// <summary>
        /// Uninstall delete menu from projects
        /// </summary>
        /// <param name="MenuRozw">Root popup menu</param>
        public void UninstallDelMenu(System.Windows.Forms.ToolStripItemCollection MenuRozw)
        {
            // Each submenu whose children had no selection is removed and disposed; otherwise the
            // collection is queued in LaterRemoveCollections. ItemWasRemoved stops the later tag
            // checks and keeps the index in place after a removal.
            for (int i = 0; i < MenuRozw.Count; )
            {
                bool ItemWasRemoved;
                ToolStripItem checkMenuItem = MenuRozw[i];

                // if item was executed from its parent
                // double dispose cause exception
                ItemWasRemoved = false;
                if (checkMenuItem.Tag == POU)
                {
                    if (!UninstallCollection(((checkMenuItem as ToolStripMenuItem).DropDownItems), POU))
                    {
                        ItemWasRemoved = true;
                        MenuRozw.RemoveAt(i);
                        checkMenuItem.Dispose();
                    }
                    else
                    {   // Add to collection for faster processing
                        Program.MainForm.LaterRemoveCollections.Add(MenuRozw);
                    }
                }
                if (!ItemWasRemoved && checkMenuItem.Tag == GlobVars)
                {
                    if (!UninstallCollection(((checkMenuItem as ToolStripMenuItem).DropDownItems), GlobVars))
                    {
                        ItemWasRemoved = true;
                        MenuRozw.RemoveAt(i);
                        checkMenuItem.Dispose();
                    }
                    else
                    {   // Add to collection for faster processing
                        Program.MainForm.LaterRemoveCollections.Add(MenuRozw);
                    }
                }
                if (!ItemWasRemoved && checkMenuItem.Tag == Tasks)
                {
                    if (!UninstallCollection(((checkMenuItem as ToolStripMenuItem).DropDownItems), Tasks))
                    {
                        ItemWasRemoved = true;
                        MenuRozw.RemoveAt(i);
                        checkMenuItem.Dispose();
                    }
                    else
                    {   // Add to collection for faster processing
                        Program.MainForm.LaterRemoveCollections.Add(MenuRozw);
                    }
                }
                if (!ItemWasRemoved && checkMenuItem.Tag == ImpLibs)
                {
                    if (!ImpLibs.UninstallCollection((checkMenuItem as ToolStripMenuItem).DropDownItems))
                    {
                        ItemWasRemoved = true;
                        MenuRozw.RemoveAt(i);
                        checkMenuItem.Dispose();
                    }
                    else
                    {   // Add to collection for faster processing
                        Program.MainForm.LaterRemoveCollections.Add(MenuRozw);
                    }
                }

                if (!ItemWasRemoved)
                    ++i;
            }
        }


        /// <summary>
        /// STPackage project importer from .cst
        /// </summary>
        /// <param name="FileName">Source file path</param>
        /// <param name="Errors">Output collection of errors</param>
        /// <returns>True if operation successful</returns>
        public bool ImportProjFromCSTFile(string FileName, List<MessageNotifier> Errors)
        {
            #region Initialize internal structures
            // Builds project items from .cst text. It tokenizes the file, wraps it in LIBRARY
            // directives if it has none, and walks the important tokens, handling IMPORT, LIBRARY,
            // TASKS and END_LIBRARY directives and PROGRAM, FUNCTION, FUNCTION_BLOCK, TYPE and
            // VAR_GLOBAL blocks. Problems go to Errors, and only an exception makes it return
            // false.
            int scannerFlags = Program.MainForm.GetScannerFlagsSetting();
            STTokenizer LTok = new STTokenizer(scannerFlags);
            STParser LAnali = new STParser();
            // These keywords and the end directive mark where collecting the trailing text after a
            // POU or global block stops.
            string[] StopKeywords = { "PROGRAM", "FUNCTION_BLOCK", "FUNCTION", "VAR_GLOBAL", "TYPE", "(*$END_LIBRARY*)" };
            #endregion

            try
            {
                TokenList Tokens;
                using (FileStream fs = new FileStream(FileName, FileMode.Open, FileAccess.Read))
                    Tokens = LTok.TokenizeSTStream(fs);
                // An empty token stream skips all processing, and the method still returns true.
                if (Tokens.AdjustToZeroItem())
                {
                    if (Tokens.it.Typ == STTokenType.TypWinDispComments ||
                        Tokens.it.Typ == STTokenType.TypWinDispWhitespace)
                    {
                        // Leading comments or whitespace are skipped; a file that contains nothing
                        // else only warns.
                        if (!Tokens.NextImportant()) // Go to the next important token
                        {
                            Errors.Add(new MessageNotifier(MessageNotifier.mnType.mnWarning,
                                string.Format(CPDevShared.Messages__Parser_W079, FileName)));
                        }
                    }

                    bool work = Tokens.GetSafeListItem(Tokens.nit) != null;
                    if (work)
                    {
                        // Do custom look that text was parsed as app library
                        bool hasLib = false;
                        // A LIBRARY directive anywhere in the token list counts.
                        foreach (BasicToken tk in Tokens.Lista)
                        {
                            if (tk.Typ == STTokenType.TypWinDispSpecialDirectives)
                            {
                                if (LAnali.CheckIsDirective(tk, "LIBRARY", true))
                                {
                                    hasLib = true;
                                    break;
                                }
                            }
                        }
                        // A file without one gets a LIBRARY ImpProj directive at the start and
                        // END_LIBRARY at the end, and the cursor is reset to the new first token.
                        if (!hasLib)
                        {
                            BasicToken irrLibNameTok = new BasicToken("(*$LIBRARY ImpProj*)",
                                STTokenType.TypWinDispSpecialDirectives, -1);
                            BasicToken irrLibEndTok = new BasicToken("(*$END_LIBRARY*)",
                                STTokenType.TypWinDispSpecialDirectives, -1);
                            Tokens.Lista.Insert(0, irrLibNameTok);
                            Tokens.Lista.Add(irrLibEndTok);
                            Tokens.AdjustToZeroItem();
                        }
                    }

                    do
                    {
                        #region import section (first highest priority)
                        switch (Tokens.it.Typ)
                        {
                            case STTokenType.TypWinDispSpecialDirectives:
                                if (LAnali.CheckIsDirective(Tokens.it, "IMPORT", true))
                                {
                                    #region lib import directive
                                    // Remove(0, 10) drops the ten characters of "(*$IMPORT ", and
                                    // the next Remove drops the closing *). The rest is split into
                                    // lines and trimmed.
                                    string sLibParam =
                                        Tokens.it.Tekst.Remove(0, 10);
                                    string[] LibParams =
                                        sLibParam.Remove(sLibParam.Length - 2, 2).Split(new char[] { '\n' });
                                    for (int j = 0; j < LibParams.Length; ++j)
                                    {
                                        if (!string.IsNullOrEmpty(LibParams[j]))
                                        {
                                            LibParams[j] = LibParams[j].Trim();
                                        }
                                    }
                                    DateTime dtSta = new DateTime();
                                    string sFNam = null, sVars = null, sFBlk = null, sFun = null, sPrg = null, sTim = null;
                                    string sNname = null;
                                    int iVer = -1;
                                    // A first line without a colon is the library name. Later
                                    // lines are key: value pairs with case-insensitive keys, and a
                                    // repeated key only warns and keeps the first value.
                                    for (int j = 0; j < LibParams.Length; ++j)
                                    {
                                        string lpRow = LibParams[j];
                                        if (string.IsNullOrEmpty(lpRow))
                                            continue;
                                        int colonIndex = lpRow.IndexOf(':');
                                        // On a later line without a colon the whole row becomes
                                        // the key, which normally ends in the unknown-entry
                                        // warning.
                                        if (colonIndex == -1)
                                        {
                                            if (j == 0)
                                            {
                                                sNname = lpRow;
                                                continue;
                                            }
                                            else colonIndex = lpRow.Length;
                                        }
                                        switch (lpRow.Substring(0, colonIndex).ToLower())
                                        {
                                            case "filename":
                                                if (string.IsNullOrEmpty(sFNam))
                                                {
                                                    sFNam = lpRow.Substring(colonIndex + 1).Trim();
                                                    // Surrounding single quotes, as written by
                                                    // WriteCSTFileEx, are stripped repeatedly.
                                                    while (sFNam.StartsWith("'"))
                                                        sFNam = sFNam.Substring(1);
                                                    while (sFNam.EndsWith("'"))
                                                        sFNam = sFNam.Substring(0, sFNam.Length - 1);
                                                }
                                                else
                                                {
                                                    Errors.Add(new MessageNotifier(MessageNotifier.mnType.mnWarning,
                                                        string.Format(CPDevShared.Messages__Parser_W07A,
                                                        lpRow.Substring(0, colonIndex))));
                                                }
                                                break;
                                            case "version":
                                                if (iVer == -1)
                                                {
                                                    string sVer = lpRow.Substring(colonIndex + 1).Trim();
                                                    while (sVer.StartsWith("'"))
                                                        sVer = sVer.Substring(1);
                                                    while (sVer.EndsWith("'"))
                                                        sVer = sVer.Substring(0, sVer.Length - 1);
                                                    string[] LpVals = sVer.Split(new char[] { '.' });
                                                    int iCtxVer = 24;
                                                    iVer = 0;
                                                    for (int k = 0; k < LpVals.Length; ++k)
                                                    {
                                                        if (string.IsNullOrEmpty(LpVals[k]))
                                                            continue;
                                                        int iTemporaryVar;
                                                        if (int.TryParse(LpVals[k], out iTemporaryVar))
                                                        {
                                                            iVer |= iTemporaryVar << iCtxVer;
                                                            iCtxVer -= 8;
                                                        }
                                                        else
                                                        {
                                                            Errors.Add(new MessageNotifier(MessageNotifier.mnType.mnWarning,
                                                                string.Format(CPDevShared.Messages__Parser_W07B,
                                                                LpVals[k])));
                                                        }
                                                    }
                                                }
                                                else
                                                {
                                                    Errors.Add(new MessageNotifier(MessageNotifier.mnType.mnWarning,
                                                        string.Format(CPDevShared.Messages__Parser_W07A,
                                                        lpRow.Substring(0, colonIndex))));
                                                }
                                                break;
                                            case "vars":
                                                if (string.IsNullOrEmpty(sVars))
                                                {
                                                    sVars = lpRow.Substring(colonIndex + 1).Trim();
                                                }
                                                else
                                                {
                                                    Errors.Add(new MessageNotifier(MessageNotifier.mnType.mnWarning,
                                                        string.Format(CPDevShared.Messages__Parser_W07A,
                                                        lpRow.Substring(0, colonIndex))));
                                                }
                                                break;
                                            case "funs":
                                                if (string.IsNullOrEmpty(sFun))
                                                {
                                                    sFun = lpRow.Substring(colonIndex + 1).Trim();
                                                }
                                                else
                                                {
                                                    Errors.Add(new MessageNotifier(MessageNotifier.mnType.mnWarning,
                                                        string.Format(CPDevShared.Messages__Parser_W07A,
                                                        lpRow.Substring(0, colonIndex))));
                                                }
                                                break;
                                            case "fblks":
                                                if (string.IsNullOrEmpty(sFBlk))
                                                {
                                                    sFBlk = lpRow.Substring(colonIndex + 1).Trim();
                                                }
                                                else
                                                {
                                                    Errors.Add(new MessageNotifier(MessageNotifier.mnType.mnWarning,
                                                        string.Format(CPDevShared.Messages__Parser_W07A,
                                                        lpRow.Substring(0, colonIndex))));
                                                }
                                                break;
                                            case "prgs":
                                                if (string.IsNullOrEmpty(sPrg))
                                                {
                                                    sPrg = lpRow.Substring(colonIndex + 1).Trim();
                                                }
                                                else
                                                {
                                                    Errors.Add(new MessageNotifier(MessageNotifier.mnType.mnWarning,
                                                        string.Format(CPDevShared.Messages__Parser_W07A,
                                                        lpRow.Substring(0, colonIndex))));
                                                }
                                                break;
                                            case "timestamp":
                                                if (string.IsNullOrEmpty(sTim))
                                                {
                                                    sTim = lpRow.Substring(colonIndex + 1).Trim();
                                                    while (sTim.StartsWith("'"))
                                                        sTim = sTim.Substring(1);
                                                    while (sTim.EndsWith("'"))
                                                        sTim = sTim.Substring(0, sTim.Length - 1);
                                                    // The timestamp is split on dots, dashes and colons
                                                    // into year, month, day, hour, minute, second and
                                                    // millisecond. Missing or unreadable parts warn and
                                                    // default to 1 for the date parts and 0 for the
                                                    // rest, so a date-only value gets a midnight time.
                                                    // Values the DateTime constructor rejects throw and
                                                    // end the import through the outer catch.
                                                    string[] TmParts = sTim.Split(new char[] { '.', '-', ':' });
                                                    int[] TmVals = new int[7];
                                                    for (int k = 0; k < TmVals.Length; ++k)
                                                    {
                                                        bool bIsParsed = false;
                                                        if (k < TmParts.Length && !string.IsNullOrEmpty(TmParts[k]))
                                                            bIsParsed = int.TryParse(TmParts[k], out TmVals[k]);
                                                        if (!bIsParsed)
                                                        {
                                                            Errors.Add(new MessageNotifier(MessageNotifier.mnType.mnWarning,
                                                                string.Format(CPDevShared.Messages__Parser_W07C,
                                                                k < TmParts.Length ? TmParts[k] : sTim)));
                                                            TmVals[k] = k < 3 ? 1 : 0;
                                                        }
                                                    }
                                                    // Prepare date time
                                                    dtSta = new DateTime(TmVals[0], TmVals[1], TmVals[2], TmVals[3], TmVals[4], TmVals[5], TmVals[6]);
                                                }
                                                else
                                                {
                                                    Errors.Add(new MessageNotifier(MessageNotifier.mnType.mnWarning,
                                                        string.Format(CPDevShared.Messages__Parser_W07A,
                                                        lpRow.Substring(0, colonIndex))));
                                                }
                                                break;
                                            default:
                                                Errors.Add(new MessageNotifier(MessageNotifier.mnType.mnWarning,
                                                    string.Format(CPDevShared.Messages__Parser_W07D, lpRow)));
                                                break;
                                        }
                                    }

                                    // A missing name or filename is an error, but loading is still
                                    // attempted.
                                    if (string.IsNullOrEmpty(sNname))
                                    {
                                        Errors.Add(new MessageNotifier(MessageNotifier.mnType.mnError,
                                            string.Format(CPDevShared.Messages__Parser_E205)));
                                    }
                                    if (string.IsNullOrEmpty(sFNam))
                                    {
                                        Errors.Add(new MessageNotifier(MessageNotifier.mnType.mnError,
                                            string.Format(CPDevShared.Messages__Parser_E206)));
                                    }

                                    // Proceed package
                                    STPackage stpkgLib = new STPackage();
                                    // The package is parented to the project before loading, then
                                    // registered through AddOrReplaceLib, without the project-name
                                    // clash check that AddOrUpdateLib adds.
                                    stpkgLib.SetParentCPD_Object(this);
                                    LocationList stpLct = new LocationList();
                                    if (stpkgLib.LoadBrowseAppLibrary(sFNam, stpLct, MissingFileHandler))
                                    {
                                        if (!ImpLibs.AddOrReplaceLib(stpkgLib))
                                        {
                                            Errors.Add(new MessageNotifier(MessageNotifier.mnType.mnError,
                                                string.Format(CPDevShared.Messages__Parser_E207, stpkgLib.PNazwa, stpkgLib.Lib_DiskFileName)));
                                        }
                                        // Name, version and stamp differences are reported: a name
                                        // mismatch as an error, the other two as warnings. The
                                        // stamp is compared only when a timestamp was given.
                                        if (!stpkgLib.PNazwa.Equals(sNname, StringComparison.CurrentCultureIgnoreCase))
                                        {
                                            Errors.Add(new MessageNotifier(MessageNotifier.mnType.mnError,
                                                string.Format(CPDevShared.Messages__Parser_E208, sNname, stpkgLib.PNazwa, stpkgLib.Lib_DiskFileName)));
                                        }
                                        if (stpkgLib.MyVersionStamp != iVer)
                                        {
                                            Errors.Add(new MessageNotifier(MessageNotifier.mnType.mnWarning,
                                                string.Format(CPDevShared.Messages__Parser_W07E, iVer, stpkgLib.MyVersionStamp, stpkgLib.Lib_DiskFileName)));
                                        }
                                        if (!string.IsNullOrEmpty(sTim) &&
                                            stpkgLib.CreatedStamp != dtSta)
                                        {
                                            Errors.Add(new MessageNotifier(MessageNotifier.mnType.mnWarning,
                                                string.Format(CPDevShared.Messages__Parser_W07F, STComp05.STUtils.DateTimeToString(dtSta), STComp05.STUtils.DateTimeToString(stpkgLib.CreatedStamp), stpkgLib.Lib_DiskFileName)));
                                        }
                                        // Listed members are looked up by name and kept in a new
                                        // list. A missing one is an error; one of the wrong kind
                                        // is an error but is still kept; duplicates are rejected
                                        // by registration.
                                        IdentifierList structList = new IdentifierList();
                                        if (!string.IsNullOrEmpty(sVars))
                                        {
                                            foreach (string vpName in sVars.Split(new char[] { ',' }))
                                            {
                                                string vpNameTrimmed = vpName;
                                                if (!string.IsNullOrEmpty(vpNameTrimmed))
                                                {
                                                    vpNameTrimmed = vpNameTrimmed.Trim();
                                                    if (!string.IsNullOrEmpty(vpNameTrimmed))
                                                    {
                                                        STIdentificator si_vp = stpkgLib.Members.QueryLIdentifier(vpNameTrimmed, null);
                                                        if (si_vp == null)
                                                        {
                                                            Errors.Add(new MessageNotifier(MessageNotifier.mnType.mnError,
                                                                string.Format(CPDevShared.Messages__Parser_E209, vpNameTrimmed)));
                                                        }
                                                        else
                                                        {
                                                            if (si_vp.TypeCat != STTypeCat.tcVariable)
                                                            {
                                                                Errors.Add(new MessageNotifier(MessageNotifier.mnType.mnError,
                                                                    string.Format(CPDevShared.Messages__Parser_E20A, si_vp.PNazwa)));
                                                            }
                                                            if (!structList.RegisterIdentifier(si_vp, stpkgLib.PNazwa))
                                                            {
                                                                Errors.Add(new MessageNotifier(MessageNotifier.mnType.mnError,
                                                                    string.Format(CPDevShared.Messages__Parser_E20B, si_vp.Nazwa, stpkgLib.PNazwa)));
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                        if (!string.IsNullOrEmpty(sFun))
                                        {
                                            foreach (string vpName in sFun.Split(new char[] { ',' }))
                                            {
                                                string vpNameTrimmed = vpName;
                                                if (!string.IsNullOrEmpty(vpNameTrimmed))
                                                {
                                                    vpNameTrimmed = vpNameTrimmed.Trim();
                                                    if (!string.IsNullOrEmpty(vpNameTrimmed))
                                                    {
                                                        STIdentificator si_vp = stpkgLib.Members.QueryLIdentifier(vpNameTrimmed, null);
                                                        if (si_vp == null)
                                                        {
                                                            Errors.Add(new MessageNotifier(MessageNotifier.mnType.mnError,
                                                                string.Format(CPDevShared.Messages__Parser_E209, vpNameTrimmed)));
                                                        }
                                                        else
                                                        {
                                                            if (si_vp.TypeCat != STTypeCat.tcUserFunction)
                                                            {
                                                                Errors.Add(new MessageNotifier(MessageNotifier.mnType.mnError,
                                                                    string.Format(CPDevShared.Messages__Parser_E20A, si_vp.PNazwa)));
                                                            }
                                                            if (!structList.RegisterIdentifier(si_vp, stpkgLib.PNazwa))
                                                            {
                                                                Errors.Add(new MessageNotifier(MessageNotifier.mnType.mnError,
                                                                    string.Format(CPDevShared.Messages__Parser_E20B, si_vp.Nazwa, stpkgLib.PNazwa)));
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                        if (!string.IsNullOrEmpty(sFBlk))
                                        {
                                            foreach (string vpName in sFBlk.Split(new char[] { ',' }))
                                            {
                                                string vpNameTrimmed = vpName;
                                                if (!string.IsNullOrEmpty(vpNameTrimmed))
                                                {
                                                    vpNameTrimmed = vpNameTrimmed.Trim();
                                                    if (!string.IsNullOrEmpty(vpNameTrimmed))
                                                    {
                                                        STIdentificator si_vp = stpkgLib.Members.QueryLIdentifier(vpNameTrimmed, null);
                                                        if (si_vp == null)
                                                        {
                                                            Errors.Add(new MessageNotifier(MessageNotifier.mnType.mnError,
                                                                string.Format(CPDevShared.Messages__Parser_E209, vpNameTrimmed)));
                                                        }
                                                        else
                                                        {
                                                            if (si_vp.TypeCat != STTypeCat.tcFunctionBlock)
                                                            {
                                                                Errors.Add(new MessageNotifier(MessageNotifier.mnType.mnError,
                                                                    string.Format(CPDevShared.Messages__Parser_E20A, si_vp.PNazwa)));
                                                            }
                                                            if (!structList.RegisterIdentifier(si_vp, stpkgLib.PNazwa))
                                                            {
                                                                Errors.Add(new MessageNotifier(MessageNotifier.mnType.mnError,
                                                                    string.Format(CPDevShared.Messages__Parser_E20B, si_vp.Nazwa, stpkgLib.PNazwa)));
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                        if (!string.IsNullOrEmpty(sPrg))
                                        {
                                            foreach (string vpName in sPrg.Split(new char[] { ',' }))
                                            {
                                                string vpNameTrimmed = vpName;
                                                if (!string.IsNullOrEmpty(vpNameTrimmed))
                                                {
                                                    vpNameTrimmed = vpNameTrimmed.Trim();
                                                    if (!string.IsNullOrEmpty(vpNameTrimmed))
                                                    {
                                                        STIdentificator si_vp = stpkgLib.Members.QueryLIdentifier(vpNameTrimmed, null);
                                                        if (si_vp == null)
                                                        {
                                                            Errors.Add(new MessageNotifier(MessageNotifier.mnType.mnError,
                                                                string.Format(CPDevShared.Messages__Parser_E209, vpNameTrimmed)));
                                                        }
                                                        else
                                                        {
                                                            if (si_vp.TypeCat != STTypeCat.tcProgram)
                                                            {
                                                                Errors.Add(new MessageNotifier(MessageNotifier.mnType.mnError,
                                                                    string.Format(CPDevShared.Messages__Parser_E20A, si_vp.PNazwa)));
                                                            }
                                                            if (!structList.RegisterIdentifier(si_vp, stpkgLib.PNazwa))
                                                            {
                                                                Errors.Add(new MessageNotifier(MessageNotifier.mnType.mnError,
                                                                    string.Format(CPDevShared.Messages__Parser_E20B, si_vp.Nazwa, stpkgLib.PNazwa)));
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                        // The package keeps only the members named in the
                                        // directive.
                                        stpkgLib.Members = structList; // We must not allow append from directly browse result
                                    }
                                    else
                                    {
                                        Errors.Add(new MessageNotifier(MessageNotifier.mnType.mnError,
                                            string.Format(CPDevShared.Messages__Parser_E20C, sNname, stpkgLib.Lib_DiskFileName)));
                                    }
                                    #endregion lib import directive
                                }
                                else if (LAnali.CheckIsDirective(Tokens.it, "LIBRARY", true))
                                {
                                    #region arhitectual loads from src controlling directives
                                    // Remove(0, 11) drops "(*$LIBRARY " and the next Remove drops
                                    // *), and a valid identifier becomes the project name. Later
                                    // items take this name as their prefix, so the directive has
                                    // to come before them; WriteCSTFileEx writes it first.
                                    string sPrjName =
                                        Tokens.it.Tekst.Remove(0, 11);
                                    sPrjName = sPrjName.Remove(sPrjName.Length - 2, 2);
                                    if (STComp05.STUtils.IsValidIdentificatorName(sPrjName))
                                    {
                                        NazwaProjektu = sPrjName;
                                    }
                                    else
                                    {
                                        Errors.Add(new MessageNotifier(MessageNotifier.mnType.mnError,
                                            string.Format(CPDevShared.Messages__Parser_E20D, sPrjName)));
                                    }
                                    #endregion arhitectual loads from src controlling directives
                                }
                                else if (LAnali.CheckIsDirective(Tokens.it, "END_LIBRARY", false))
                                {
                                }
                                else if (LAnali.CheckIsDirective(Tokens.it, "TASKS", true))
                                {
                                    #region task creation
                                    // The text after TASKS is read line by line. .TASK opens a
                                    // task, .LOOPPARAM sets its kind and interval, plain lines
                                    // name programs it calls, and .END_TASK appends it to Tasks,
                                    // directly and without a uniqueness check.
                                    string tskBlock = Tokens.it.Tekst.Substring(Tokens.it.Tekst.IndexOf("TASKS") + 5);
                                    string[] tskBlkParams = tskBlock.Remove(tskBlock.Length - 2, 2).Split(new char[] { '\n' }); // string ends in *)
                                    STTask cur_tsk = null;
                                    // Task count before this block, used afterwards to warn when
                                    // nothing was added.
                                    int tasksBefore = Tasks.Lista.Count;
                                    for (int trow = 0; trow < tskBlkParams.Length; ++trow)
                                    {
                                        string bTmp = tskBlkParams[trow];
                                        if (bTmp == null) continue;
                                        bTmp = bTmp.Trim();
                                        if (bTmp.Length == 0)
                                            continue;
                                        if (bTmp.StartsWith(".TASK "))
                                        {
                                            string tsktmp = bTmp.Substring(6);
                                            tsktmp = tsktmp.Trim();
                                            // A second .TASK before .END_TASK is ignored with a
                                            // warning, and the open task keeps its name.
                                            if (cur_tsk == null)
                                            {
                                                cur_tsk = new STTask();
                                                cur_tsk.SetParentCPD_Object(this);
                                                cur_tsk.PNazwa = string.Format("{0}.{1}", NazwaProjektu, tsktmp);
                                            }
                                            else
                                            {
                                                Errors.Add(new MessageNotifier(MessageNotifier.mnType.mnWarning,
                                                    string.Format(CPDevShared.Messages__Parser_W080, tsktmp)));
                                            }
                                        }
                                        else if (bTmp.StartsWith(".LOOPPARAM "))
                                        {
                                            if (cur_tsk == null)
                                            {
                                                Errors.Add(new MessageNotifier(MessageNotifier.mnType.mnError,
                                                    CPDevShared.Messages__Parser_E20E));
                                                continue;
                                            }
                                            // Split on spaces and line ends. After empty pieces
                                            // are skipped, piece 0 is the .LOOPPARAM word itself,
                                            // piece 1 is the task kind and piece 2 is the
                                            // interval.
                                            string[] LoopParams = bTmp.Split(new char[] { ' ', '\r', '\n' });
                                            int paramLoopId = 0;
                                            foreach (string parm in LoopParams)
                                            {
                                                if (string.IsNullOrEmpty(parm))
                                                    continue;
                                                if (paramLoopId == 1)
                                                {
                                                    if (!int.TryParse(parm, out cur_tsk.TaskType))
                                                    {
                                                        Errors.Add(new MessageNotifier(MessageNotifier.mnType.mnWarning,
                                                            string.Format(CPDevShared.Messages__Parser_W081, parm)));
                                                    }
                                                }
                                                else if (paramLoopId == 2)
                                                {
                                                    if (!int.TryParse(parm, out cur_tsk.TimeInterval))
                                                    {
                                                        Errors.Add(new MessageNotifier(MessageNotifier.mnType.mnWarning,
                                                            string.Format(CPDevShared.Messages__Parser_W081, parm)));
                                                    }
                                                }
                                                ++paramLoopId;
                                            }
                                        }
                                        else if (bTmp.StartsWith(".END_TASK"))
                                        {
                                            if (cur_tsk != null)
                                            {
                                                Tasks.Lista.Add(cur_tsk);
                                                cur_tsk = null;
                                            }
                                            else
                                            {
                                                Errors.Add(new MessageNotifier(MessageNotifier.mnType.mnWarning,
                                                    CPDevShared.Messages__Parser_W082));
                                            }
                                        }
                                        else if (bTmp.StartsWith("."))
                                        {
                                            Errors.Add(new MessageNotifier(MessageNotifier.mnType.mnWarning,
                                                string.Format(CPDevShared.Messages__Parser_W083, bTmp)));
                                        }
                                        else
                                        {
                                            // Program names resolve first in the project
                                            // namespace, then in imported libraries in list order.
                                            // An unknown name, or a program line outside any open
                                            // task, is an error.
                                            STIdentificator idns = POU.QueryIdentifierInNamespaces(bTmp,
                                                new string[] { NazwaProjektu });
                                            STProgram l_Program = null;
                                            if (idns == null)
                                            {
                                                foreach (STPackage LPkg in ImpLibs.ImpPkgList)
                                                {
                                                    idns = LPkg.Members.QueryLIdentifier(bTmp, null);
                                                    l_Program = idns as STProgram;
                                                    if (l_Program != null)
                                                    {
                                                        break;
                                                    }
                                                }
                                            }
                                            else
                                            {
                                                l_Program = idns as STProgram;
                                            }
                                            if (l_Program != null)
                                            {
                                                if (cur_tsk != null)
                                                {
                                                    cur_tsk.CallProgram.Add(l_Program);
                                                }
                                                else
                                                {
                                                    Errors.Add(new MessageNotifier(MessageNotifier.mnType.mnError,
                                                        string.Format(CPDevShared.Messages__Parser_E20F, l_Program.PNazwa)));
                                                }
                                            }
                                            else
                                            {
                                                Errors.Add(new MessageNotifier(MessageNotifier.mnType.mnError,
                                                    string.Format(CPDevShared.Messages__Parser_E210, bTmp)));
                                            }
                                        }
                                    }
                                    // A TASKS block that yields no task at all only warns.
                                    if (Tasks.Lista.Count == tasksBefore)
                                    {
                                        Errors.Add(new MessageNotifier(MessageNotifier.mnType.mnWarning,
                                            CPDevShared.Messages__Parser_W084));
                                    }
                                    #endregion task creation
                                }
                                else
                                {
                                    Errors.Add(new MessageNotifier(MessageNotifier.mnType.mnWarning,
                                        string.Format(CPDevShared.Messages__Parser_W085, Tokens.it.Tekst)));
                                }
                                break;
                            case STTokenType.TypWinDispKeywords:
                                #region Variable apperance
                                switch (Tokens.it.Tekst.ToUpper())
                                {
                                    case "FUNCTION":
                                        // Collects tokens from FUNCTION up to, but not including,
                                        // END_FUNCTION and appends that keyword by hand. It then
                                        // keeps taking trailing tokens until a stop keyword or
                                        // directive, and PrevTo steps back one so the outer
                                        // NextImportant reaches that token.
                                        STFunction func = new STFunction();
                                        StringBuilder functionSourceBuilder = new StringBuilder();
                                        do
                                        {
                                            functionSourceBuilder.Append(Tokens.it.Tekst);
                                        }
                                        while (Tokens.NextTo() && !
                                            Tokens.it.Tekst.Equals("END_FUNCTION", StringComparison.CurrentCultureIgnoreCase));
                                        functionSourceBuilder.Append("END_FUNCTION");
                                        while (Tokens.NextTo() && !
                                            STComp04.STUtils.IsInStringArray(Tokens.it.Tekst, StopKeywords, StringComparison.CurrentCultureIgnoreCase) &&
                                            Tokens.it.Typ != STTokenType.TypWinDispSpecialDirectives)
                                        {
                                            functionSourceBuilder.Append(Tokens.it.Tekst);
                                        }
                                        Tokens.PrevTo(); // revert possible overstepped read
                                        func.PhysCodeKbd = functionSourceBuilder.ToString();

                                        // Special Step (Function dicked late var declarations)
                                        string localsBlock, codeBlock;
                                        // The collected text is split to get the function name and
                                        // return type, the only parts used here.
                                        STLangHelper.Function_SplitToParts(func.PhysCodeKbd, scannerFlags,
                                            out localsBlock, out string f_name, out codeBlock, out string f_resTyp,
                                            out string varsBlock);
                                        func.PNazwa = string.Format("{0}.{1}", NazwaProjektu, f_name);
                                        func.ReturnTypeAsString = f_resTyp;

                                        func.SetParentCPD_Object(this);
                                        // A failed registration, for example for a duplicate name,
                                        // is reported as an error.
                                        if (!POU.RegisterIdentifier(func, NazwaProjektu))
                                        {
                                            Errors.Add(new MessageNotifier(MessageNotifier.mnType.mnError,
                                                string.Format(CPDevShared.Messages__Parser_E211, func.PNazwa)));
                                        }
                                        break;
                                    case "PROGRAM":
                                        // Programs and function blocks are collected the same way
                                        // as functions, and only the name is taken from the split.
                                        STProgram prog = new STProgram();
                                        StringBuilder programSourceBuilder = new StringBuilder();
                                        do
                                        {
                                            programSourceBuilder.Append(Tokens.it.Tekst);
                                        }
                                        while (Tokens.NextTo() && !
                                            Tokens.it.Tekst.Equals("END_PROGRAM", StringComparison.CurrentCultureIgnoreCase));
                                        programSourceBuilder.Append("END_PROGRAM");
                                        while (Tokens.NextTo() && !
                                            STComp04.STUtils.IsInStringArray(Tokens.it.Tekst, StopKeywords, StringComparison.CurrentCultureIgnoreCase) &&
                                            Tokens.it.Typ != STTokenType.TypWinDispSpecialDirectives)
                                        {
                                            programSourceBuilder.Append(Tokens.it.Tekst);
                                        }
                                        Tokens.PrevTo(); // revert possible overstepped read
                                        prog.PhysCodeKbd = programSourceBuilder.ToString();

                                        // Special Step (Function dicked late var declarations)
                                        string f_locals, f_code, f_name_p;
                                        STLangHelper.Program_SplitToParts(prog.PhysCodeKbd, scannerFlags,
                                            out f_locals, out f_name_p, out f_code);
                                        prog.PNazwa = string.Format("{0}.{1}", NazwaProjektu, f_name_p);

                                        prog.SetParentCPD_Object(this);
                                        if (!POU.RegisterIdentifier(prog, NazwaProjektu))
                                        {
                                            Errors.Add(new MessageNotifier(MessageNotifier.mnType.mnError,
                                                string.Format(CPDevShared.Messages__Parser_E211, prog.PNazwa)));
                                        }
                                        break;
                                    case "FUNCTION_BLOCK":
                                        STFunctionBlock fblk = new STFunctionBlock();
                                        StringBuilder fblockSourceBuilder = new StringBuilder();
                                        do
                                        {
                                            fblockSourceBuilder.Append(Tokens.it.Tekst);
                                        }
                                        while (Tokens.NextTo() && !
                                            Tokens.it.Tekst.Equals("END_FUNCTION_BLOCK", StringComparison.CurrentCultureIgnoreCase));
                                        fblockSourceBuilder.Append("END_FUNCTION_BLOCK");
                                        while (Tokens.NextTo() && !
                                            STComp04.STUtils.IsInStringArray(Tokens.it.Tekst, StopKeywords, StringComparison.CurrentCultureIgnoreCase) &&
                                            Tokens.it.Typ != STTokenType.TypWinDispSpecialDirectives)
                                        {
                                            fblockSourceBuilder.Append(Tokens.it.Tekst);
                                        }
                                        Tokens.PrevTo(); // revert possible overstepped read
                                        fblk.PhysCodeKbd = fblockSourceBuilder.ToString();

                                        // Special Step (Function dicked late var declarations)
                                        string f_interface, f_code_fb, f_name_fb;
                                        STLangHelper.FBlock_SplitToParts(fblk.PhysCodeKbd, scannerFlags,
                                            out f_interface, out f_name_fb, out f_code_fb);
                                        fblk.PNazwa = string.Format("{0}.{1}", NazwaProjektu, f_name_fb);

                                        fblk.SetParentCPD_Object(this);
                                        if (!POU.RegisterIdentifier(fblk, NazwaProjektu))
                                        {
                                            Errors.Add(new MessageNotifier(MessageNotifier.mnType.mnError,
                                                string.Format(CPDevShared.Messages__Parser_E211, fblk.PNazwa)));
                                        }
                                        break;
                                    case "TYPE":
                                        // TYPE blocks are appended to the existing type text, each
                                        // closed by END_TYPE and a line break, so every TYPE block
                                        // in the file ends up in one section. No trailing text is
                                        // collected in this case.
                                        StringBuilder typeSourceBuilder = new StringBuilder(typeDeclarations.PhysCodeKbd);
                                        do
                                        {
                                            typeSourceBuilder.Append(Tokens.it.Tekst);
                                        }
                                        while (Tokens.NextTo() && !
                                            Tokens.it.Tekst.Equals("END_TYPE", StringComparison.CurrentCultureIgnoreCase));
                                        typeDeclarations.PhysCodeKbd = typeSourceBuilder.Append("END_TYPE\r\n").ToString();
                                        break;
                                    case "VAR_GLOBAL":
                                        // A VAR_GLOBAL block becomes one variable named after the
                                        // first identifier token inside it, so a block declaring
                                        // several variables is kept under the first name.
                                        STVariable glbvar = new STVariable();
                                        glbvar.PNazwa = string.Empty;
                                        StringBuilder glbvarSourceBuilder = new StringBuilder();
                                        do
                                        {
                                            if (Tokens.it.Typ == STTokenType.TypWinDispIdentificators &&
                                                string.IsNullOrEmpty(glbvar.PNazwa))
                                            {
                                                glbvar.PNazwa = string.Format("{0}.{1}", NazwaProjektu, Tokens.it.Tekst);
                                            }
                                            glbvarSourceBuilder.Append(Tokens.it.Tekst);
                                        }
                                        while (Tokens.NextTo() && !
                                            Tokens.it.Tekst.Equals("END_VAR", StringComparison.CurrentCultureIgnoreCase));
                                        glbvarSourceBuilder.Append("END_VAR");
                                        while (Tokens.NextTo() && !
                                            STComp04.STUtils.IsInStringArray(Tokens.it.Tekst, StopKeywords, StringComparison.CurrentCultureIgnoreCase) &&
                                            Tokens.it.Typ != STTokenType.TypWinDispSpecialDirectives)
                                        {
                                            glbvarSourceBuilder.Append(Tokens.it.Tekst);
                                        }
                                        Tokens.PrevTo(); // revert possible overstepped read
                                        glbvar.PhysCodeKbd = glbvarSourceBuilder.ToString();
                                        // The type name is the first non-empty piece after the
                                        // first colon, split with the variable form's separators.
                                        // A block without a colon leaves the type unset.
                                        int typePosSpacer = glbvar.PhysCodeKbd.IndexOf(':');
                                        if (typePosSpacer > -1)
                                        {
                                            // Extract Type Name
                                            foreach (string tnm in glbvar.PhysCodeKbd.Substring(typePosSpacer + 1)
                                                .Split(CPD_VariableForm.prv_separators))
                                            {
                                                if (tnm == null)
                                                    continue;
                                                if (tnm.Trim().Length > 0)
                                                {
                                                    glbvar.VarTypeAsString = tnm.Trim();
                                                    break;
                                                }
                                            }
                                        }

                                        glbvar.SetParentCPD_Object(this);
                                        if (!GlobVars.RegisterIdentifier(glbvar, NazwaProjektu))
                                        {
                                            Errors.Add(new MessageNotifier(MessageNotifier.mnType.mnError,
                                                string.Format(CPDevShared.Messages__Parser_E211, glbvar.PNazwa)));
                                        }
                                        break;
                                    default:
                                        break;
                                }
                                #endregion Variable apperance
                                break;
                            // Comments and whitespace between blocks are ignored; any other token
                            // kind only warns.
                            case STTokenType.TypWinDispComments:
                            case STTokenType.TypWinDispWhitespace:
                                break;
                            default:
                                Errors.Add(new MessageNotifier(MessageNotifier.mnType.mnWarning,
                                    string.Format(CPDevShared.Messages__Parser_W086, Tokens.it.Tekst)));
                                break;
                        }
                        #endregion
                    } while (Tokens.NextImportant());
                }
            }
            catch (Exception exc)
            {
                // Any exception, including a file that cannot be opened, ends the import with an
                // error and false. Items added so far stay in the project.
                Errors.Add(new MessageNotifier(MessageNotifier.mnType.mnError,
                    string.Format(CPDevShared.Messages__Parser_E212, exc.Message)));
                return false;
            }
            return true;
        }
        #endregion

        /// <summary>
        /// Adds or alters programmable device library
        /// </summary>
        /// <param name="sti">STPackage page</param>
        public void AddOrAlterLib(STPackage sti)
        {
            // Matches packages by name, ignoring case. For an existing package, only members whose
            // local name is still free are added and re-parented to it. Otherwise the new package
            // is appended and the project is marked modified.
            for (int i = 0; i < ImpLibs.ImpPkgList.Count; ++i)
            {
                STPackage cur = ImpLibs.ImpPkgList[i];
                if (cur.PNazwa.Equals(sti.PNazwa, StringComparison.CurrentCultureIgnoreCase))
                {
                    foreach (STIdentificator curSti in sti.Members.Lista)
                    {
                        if (cur.Members.IsUniqueIdentifier(curSti.LNazwa, null))
                        {
                            cur.Members.RegisterIdentifier(curSti, cur.PNazwa);
                            curSti.SetParentCPD_Object(cur);
                        }
                    }
                    return;
                }
            }
            sti.SetParentCPD_Object(this);
            ImpLibs.ImpPkgList.Add(sti); // No STPackage was found no replacement was performed
            SetModifiedFlag(true);
        }


        /// <summary>
        /// Replaces identifier by name with other identificator
        /// </summary>
        /// <param name="NewReplacement">New item</param>
        /// <returns>State of replace operation</returns>
        public bool ReplaceByNameItemInProject(STIdentificator NewReplacement)
        {
            // Stan operacji
            bool bIsOkOperation = false;
            // Gdzie dokonaliśmy operacji
            // -1: nigdzie
            //  0: oryginał?!
            //  1: POU
            //  2: GLOBAL
            //  3: TASK
            int kindOfOperation = 0;
            // Numer iteratora
            int currentItemIdx = 0;

            // kindOfOperation names the list the replacement belongs to: 1 for POU, 2 for globals,
            // 3 for tasks; any other type leaves 0. The scans below stop at the first name match
            // across POU, globals and tasks, in that order.
            if (NewReplacement is STVariable)
            {
                kindOfOperation = 2;
            }
            else if (NewReplacement is STProgram || NewReplacement is STFunction || NewReplacement is STFunctionBlock)
            {
                kindOfOperation = 1;
            }
            else if (NewReplacement is STTask)
            {
                kindOfOperation = 3;
            }

            // Scan Programs, Functions, Function Blocks
            while (!bIsOkOperation && currentItemIdx < POU.Lista.Count)
            {
                // A match in the replacement's own list is replaced in place, and the kind is set
                // to -1 so it is not registered again; a match in another list is removed. For
                // example, a variable X replacing program X removes the program from POU and then
                // registers X in GlobVars.
                if (POU.Lista[currentItemIdx].Nazwa.Equals(NewReplacement.Nazwa, StringComparison.CurrentCultureIgnoreCase))
                {
                    bIsOkOperation = true;
                    if (kindOfOperation == 1)
                    {
                        POU.Lista[currentItemIdx] = NewReplacement;
                        kindOfOperation = -1;
                    }
                    else POU.Lista.RemoveAt(currentItemIdx);
                }
                else
                {
                    ++currentItemIdx;
                }
            }

            currentItemIdx = 0;
            // Scan Global Variables
            while (!bIsOkOperation && currentItemIdx < GlobVars.Lista.Count)
            {
                if (GlobVars.Lista[currentItemIdx].Nazwa.Equals(NewReplacement.Nazwa, StringComparison.CurrentCultureIgnoreCase))
                {
                    bIsOkOperation = true;
                    if (kindOfOperation == 2)
                    {
                        GlobVars.Lista[currentItemIdx] = NewReplacement;
                        kindOfOperation = -1;
                    }
                    else GlobVars.Lista.RemoveAt(currentItemIdx);
                }
                else
                {
                    ++currentItemIdx;
                }
            }

            currentItemIdx = 0;
            // Scan Tasks
            while (!bIsOkOperation && currentItemIdx < Tasks.Lista.Count)
            {
                if (Tasks.Lista[currentItemIdx].Nazwa.Equals(NewReplacement.Nazwa, StringComparison.CurrentCultureIgnoreCase))
                {
                    bIsOkOperation = true;
                    if (kindOfOperation == 3)
                    {
                        Tasks.Lista[currentItemIdx] = NewReplacement;
                        kindOfOperation = -1;
                    }
                    else Tasks.Lista.RemoveAt(currentItemIdx);
                }
                else
                {
                    ++currentItemIdx;
                }
            }

            // Reached even without any match, so an unmatched replacement is still registered into
            // its list while the method returns false. With kind 0, nothing is registered.
            NewReplacement.SetParentCPD_Object(this);
            switch (kindOfOperation)
            {
                case 1:
                    POU.RegisterIdentifier(NewReplacement, NazwaProjektu);
                    break;
                case 2:
                    GlobVars.RegisterIdentifier(NewReplacement, NazwaProjektu);
                    break;
                case 3:
                    Tasks.RegisterIdentifier(NewReplacement, NazwaProjektu);
                    break;
            }

            return bIsOkOperation;
        }

        /// <summary>
        /// Compiles variable declaration in string into parser structures
        /// </summary>
        /// <param name="STDeclaration">Declaration code</param>
        /// <param name="parg">Parser common arguments</param>
        /// <param name="ErrorList">Error list</param>
        /// <returns>TRUE if parsing performed without errors</returns>
        public bool CompileStringAsVariable(string STDeclaration,
            STParser.ParserArguments parg, out string[] ErrorList)
        {
            // Resets parg's source info, error list, root and case stack, tokenizes the
            // declaration and decides whether it is a VAR or VAR_GLOBAL block. It then registers
            // elementary types, loads the VM description, prepares tokens and parses one variable
            // block. ErrorList stays null on success and holds prefixed messages otherwise.
            ErrorList = null;
            parg.SourceInfo = new SrcCodeInfo(SrcCodeInfo.SourceType.stSourceText);
            // The background temp file name stands in as the source name in messages.
            parg.SourceInfo.NazwaPliku = fProjectParserUpdater.BackgroundTempFileName;
            parg.Errors = new LocationList();
            parg.GlobalRoot = new IdentRoot();
            parg.CaseItems = new Stack<STParser.CaseSTLangItem>();
            parg.GlobalRoot.Lista.Clear(); // Clear List

            parg.Errors.Items.Clear();

            parg.Tokens = fProjectParserUpdater.ProjectTokenizer.TokenizeSTStream(
                STDeclaration.ToCharArray(), 0); // Może prywatna instancja ?
            parg.CurrentPrefix = NazwaProjektu;
            parg.InitFlag = 0;
            parg.BeginKeyword = "VAR";
            // ** Force to be VAR or VAR_GLOBAL block ** // 
            if (parg.Tokens.AdjustToZeroItem())
            {
                // A leading VAR or VAR_GLOBAL keyword sets the block kind; VAR_GLOBAL also sets
                // the global init flag.
                bool bKeywordAtStart = false;
                if (parg.Tokens.it.Typ == STTokenType.TypWinDispKeywords)
                {
                    if (parg.Tokens.it.Tekst.Equals("VAR_GLOBAL", StringComparison.CurrentCultureIgnoreCase)
                        || parg.Tokens.it.Tekst.Equals("VAR", StringComparison.CurrentCultureIgnoreCase))
                    {
                        parg.BeginKeyword = parg.Tokens.it.Tekst;
                        parg.InitFlag = parg.Tokens.it.Tekst.Equals("VAR_GLOBAL", StringComparison.CurrentCultureIgnoreCase)
                            ? (int)CPD_Flags.efGlobal : 0;
                        bKeywordAtStart = true;
                    }
                }
                // Otherwise the first VAR or VAR_GLOBAL anywhere decides, and finding VAR keeps
                // the defaults already set. The cursor is then reset to the first token.
                if (!bKeywordAtStart && parg.Tokens.SeekToKeywords(new string[] { "VAR_GLOBAL", "VAR" }))
                {
                    if (parg.Tokens.it.Tekst.Equals("VAR_GLOBAL", StringComparison.CurrentCultureIgnoreCase))
                    {
                        parg.BeginKeyword = "VAR_GLOBAL";
                        parg.InitFlag = (int)CPD_Flags.efGlobal;
                    }
                }
                parg.Tokens.AdjustToZeroItem();
            }
            // ****************************************** //

            parg.ClearVarTypes();
            // The three steps run in order and short-circuit, so a failure to load the VM
            // description skips parsing and returns its messages.
            if (fProjectParserUpdater.ProjectParser.RegisterElementaryTypes(
                parg.GlobalRoot, parg.Errors) &&
                fProjectParserUpdater.ProjectParser.LoadInitialData(
                VMachineFileDescription, parg.GlobalRoot, parg.Errors) &&
                fProjectParserUpdater.ProjectParser.PrepareTokensBeforeParsing(parg))
            {
                parg.CurrentPrefix = NazwaProjektu;
                // Collecting and type resolution are always on; a VAR_GLOBAL block adds the global
                // flag.
                int parseFlags = STParser.pfCollect | STParser.pfResolveTypes;
                if (parg.BeginKeyword.Equals("VAR_GLOBAL", StringComparison.CurrentCultureIgnoreCase))
                {
                    parseFlags |= STParser.pfGlobal;
                }

                if (fProjectParserUpdater.ProjectParser.ParseVariableBlock_Level1(
                    parg, parseFlags))
                {
                    return true;
                }
                ErrorList = ErrorGroupToString(parg.Errors);
            }
            else
            {
                ErrorList = ErrorGroupToString(parg.Errors);
            }
            return false;
        }

        /// <summary>
        /// Parse string content as variable with special option to return variable list
        /// </summary>
        /// <param name="STDeclaration">Declaration to be parsed</param>
        /// <param name="parg">Parser options</param>
        /// <param name="ErrorList">Returned error list</param>
        /// <returns>True if parse succeeded</returns>
        public bool CompileStringAsVariables(string STDeclaration,
            STParser.ParserArguments parg, out LocationList ErrorList)
        {
            // Like CompileStringAsVariable, but it accepts any mix of blocks through
            // AutoTokenDriver, skips the VAR keyword detection, and hands back the LocationList
            // itself, filled whether or not parsing succeeded.
            ErrorList = new LocationList();
            parg.SourceInfo = new SrcCodeInfo(SrcCodeInfo.SourceType.stSourceText);
            parg.SourceInfo.NazwaPliku = fProjectParserUpdater.BackgroundTempFileName;
            parg.Errors = ErrorList;
            parg.GlobalRoot = new IdentRoot();
            parg.CaseItems = new Stack<STParser.CaseSTLangItem>();
            parg.GlobalRoot.Lista.Clear(); // Clear List

            parg.Tokens = fProjectParserUpdater.ProjectTokenizer.TokenizeSTStream(
                STDeclaration.ToCharArray(), 0); // Może prywatna instancja  ?
            parg.CurrentPrefix = NazwaProjektu;

            parg.ClearVarTypes();
            if (fProjectParserUpdater.ProjectParser.RegisterElementaryTypes(
                parg.GlobalRoot, parg.Errors) &&
                fProjectParserUpdater.ProjectParser.LoadInitialData(
                VMachineFileDescription, parg.GlobalRoot, parg.Errors) &&
                fProjectParserUpdater.ProjectParser.PrepareTokensBeforeParsing(parg))
            {
                parg.CurrentPrefix = NazwaProjektu;
                if (fProjectParserUpdater.ProjectParser.AutoTokenDriver(parg))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Converts failures, hints and warnings into prefixed strings, keeping their order;
        /// entries of any other kind are dropped.
        /// </summary>
        public string[] ErrorGroupToString(LocationList Errors)
        {
            List<string> res = new List<string>();
            int msi = Errors.Items.Count;
            for (int i = 0; i < msi; ++i)
            {
                LocationInfo LIg = Errors.Items[i];
                switch (LIg.Kind)
                {
                    case CompilerReport.MessageFailure:
                        res.Add(string.Format("{0} {1}", CPDevShared.msg_c132, LIg.Description));
                        break;
                    case CompilerReport.MessageHint:
                        res.Add(string.Format("{0} {1}", CPDevShared.msg_c134, LIg.Description));
                        break;
                    case CompilerReport.MessageWarning:
                        res.Add(string.Format("{0} {1}", CPDevShared.msg_c133, LIg.Description));
                        break;
                }
            }
            return res.ToArray();
        }
        public void ApplyDynamicProperties(LocationList lif)
        {
            // Copies the current BuildFlags into the shared tokenizer and parser arguments first,
            // so this happens even when there are no globals.
            fProjectParserUpdater.ProjectTokenizer.TokenizerOptions =
                this.BuildFlags.ScannerFlags;
            fProjectParserUpdater.ProjectArg.OtherFlags =
                this.BuildFlags.CompilerFlags;
            fProjectParserUpdater.ProjectArg.TokenizerFlags =
                this.BuildFlags.ScannerFlags;
            fProjectParserUpdater.ProjectArg.GeneratorFlags =
                this.BuildFlags.CodeGeneratorFlags;
            fProjectParserUpdater.ProjectArg.OptimizeLevel =
                this.BuildFlags.CodeOptimizationLevel;



            // With no globals nothing is parsed, and lif gets nothing.
            if (GlobVars.Lista.Count == 0)
                return; // Nothing may be done

            // All global declarations are joined into one text, one per line, and parsed on a copy
            // of the project arguments so the shared parser state is not changed.
            StringBuilder sb = new StringBuilder();
            foreach (STIdentificator entr in GlobVars.Lista)
            {
                if (entr is STVariable)
                {
                    sb.AppendFormat("{0}\r\n", (entr as STVariable).PhysCodeKbd);
                }
            }

            LocationList ErrorList;
            STParser.ParserArguments parg = fProjectParserUpdater.ProjectArg.MakeCopy();
            if (CompileStringAsVariables(sb.ToString(), parg, out ErrorList))
            {
                var nwVar = parg.GlobalRoot.GetGlobalVarListEx(1);

                foreach (CPDev.STComp05.STVariable nwVari in nwVar)
                {
                    // Each parsed variable is matched by name to an existing global, whose derived
                    // fields are then overwritten. Parsed names with no matching global are
                    // ignored.
                    STVariable current = GlobVars.QueryLIdentifier(nwVari.Nazwa, null) as STVariable;
                    if (current != null)
                    {
                        current.MemLocCalc = nwVari.fMemLocale;
                        if (nwVari.fMemLocale != null)
                            current.VarLocDescr = nwVari.fMemLocale.CodeDeclare;
                        else
                            current.VarLocDescr = null;
                        current.PNazwa = nwVari.PNazwa;
                        current.HasInitValue = (nwVari.fInitTokens != null);
                        if (current.HasInitValue)
                            current.InitValue = nwVari.fInitTokens.ToTextStr(true);
                        else
                            current.InitValue = null;
                        current.AllocBytes = nwVari.fAllocSize;
                        current.VarVisibility = nwVari.VarVisibility;
                        current.UserComment = nwVari.UserComment;
                        // Unresolved types keep their text, arrays and strings are rebuilt as full
                        // declarations, and everything else uses the shortest unique type name.
                        if (nwVari.VarType == null)
                            current.VarTypeAsString = nwVari.VarTypeAsString;
                        else
                        {
                            int typeResolution;
                            switch (nwVari.VarType.TypeCat)
                            {
                                case CPDev.STComp05.STTypeCat.tcArrayType:
                                    {
                                        STArrayType stat = nwVari.VarType as STArrayType;
                                        if (stat == null) break;
                                        current.VarTypeAsString = stat.MakeArrayDeclaration(
                                            parg);
                                        break;
                                    }
                                case CPDev.STComp05.STTypeCat.tcStringType:
                                    {
                                        STBIStringType stat = nwVari.VarType as STBIStringType;
                                        if (stat == null) break;
                                        current.VarTypeAsString = stat.MakeStringDeclaration(
                                            parg);
                                        break;
                                    }
                                default:
                                    current.VarTypeAsString = parg.GlobalRoot
                                        .ShortestUniqueTypeName(nwVari.VarType, out typeResolution);
                                    break;
                            }
                        }
                    }
                }
            }
            // Parser messages are added to lif whether or not parsing succeeded.
            lif.AppendItems(ErrorList);
        }
        public bool ImportProjFromPLCOpenFile(string FileName, List<MessageNotifier> Errors)
        {
            System.Xml.XmlDocument LXDoc = new System.Xml.XmlDocument();
            // A null resolver stops the document from fetching external resources such as DTDs.
            LXDoc.XmlResolver = null;
            try
            {
                LXDoc.Load(FileName);

                XmlNamespaceManager nsManager = new XmlNamespaceManager(LXDoc.NameTable);
                // The prefix mytemp is bound to the PLCopen TC6 namespace for all queries below.
                nsManager.AddNamespace("mytemp", "http://www.plcopen.org/xml/tc6.xsd");

                // Only a root element named project is accepted.
                if (!LXDoc.DocumentElement.Name.Equals("project", StringComparison.Ordinal))
                {
                    Errors.Add(new MessageNotifier(MessageNotifier.mnType.mnError,
                        CPDevShared.msg_c264));
                    return false;
                }

                // Select selected nodes
                XmlElement LBlk1 = LXDoc.SelectSingleNode("/mytemp:project/mytemp:fileHeader", nsManager) as XmlElement;
                // fileHeader supplies company, product version and creation time. XmlConvert
                // throws on a missing or malformed date, which ends the import through the catch.
                if (LBlk1 != null)
                {
                    string sCName = LBlk1.GetAttribute("companyName");
                    string sCURL = LBlk1.GetAttribute("companyURL");
                    // Company name and URL form one string, with the URL in parentheses;
                    // contentHeader later appends the organization after a slash.
                    CompanyProject = string.Format("{0} ({1})", sCName, sCURL);
                    WersjaProjektu = LBlk1.GetAttribute("productVersion");
                    DT_Created = XmlConvert.ToDateTime(LBlk1.GetAttribute("creationDateTime"), XmlDateTimeSerializationMode.Unspecified);
                }

                LBlk1 = LXDoc.SelectSingleNode("/mytemp:project/mytemp:contentHeader", nsManager) as XmlElement;
                // contentHeader has to be read before the POUs because it sets NazwaProjektu, the
                // prefix of every created item. It also extends version and company and sets the
                // author as manager.
                if (LBlk1 != null)
                {
                    NazwaProjektu = LBlk1.GetAttribute("name");
                    string sVersion = LBlk1.GetAttribute("version");
                    if (!string.IsNullOrEmpty(sVersion))
                    {
                        WersjaProjektu = string.Format("{0} / {1}", WersjaProjektu, sVersion);
                    }
                    DT_LastCompiled = XmlConvert.ToDateTime(LBlk1.GetAttribute("modificationDateTime"), XmlDateTimeSerializationMode.Unspecified);
                    CompanyProject = string.Format("{0} / {1}", CompanyProject, LBlk1.GetAttribute("organization"));
                    ManagerProject = LBlk1.GetAttribute("author");
                }

                LBlk1 = LXDoc.SelectSingleNode("/mytemp:project/mytemp:types", nsManager) as XmlElement;
                if (LBlk1 != null)
                {
                    // Only program and functionBlock POUs are imported. Each one is registered
                    // first, then its ST source is built from the interface sections and the body.
                    foreach (XmlNode curOPU in LBlk1.SelectNodes("./mytemp:pous/mytemp:pou", nsManager))
                    {
                        LBlk1 = curOPU as XmlElement;
                        if (LBlk1 != null)
                        {
                            STIdentificator cur_ST_POU = null;
                            string sPouType = LBlk1.GetAttribute("pouType");
                            StringBuilder sbSource = new StringBuilder();
                            if (sPouType.Equals("program", StringComparison.Ordinal))
                            {
                                cur_ST_POU = new STProgram();
                                cur_ST_POU.PNazwa = string.Format("{0}.{1}", NazwaProjektu, LBlk1.GetAttribute("name"));
                                // A failed registration only warns, and the POU is still filled
                                // in.
                                if (!POU.RegisterIdentifier(cur_ST_POU, NazwaProjektu))
                                {
                                    Errors.Add(new MessageNotifier(MessageNotifier.mnType.mnWarning,
                                        string.Format(CPDevShared.msg_c266, cur_ST_POU.PNazwa)));
                                }
                                cur_ST_POU.SetParentCPD_Object(this);
                                // The source starts with the header line; the variable sections,
                                // the body and the closing keyword are appended after it.
                                sbSource.AppendFormat("PROGRAM {0}\r\n", cur_ST_POU.Nazwa);
                            }
                            else if (sPouType.Equals("functionBlock", StringComparison.Ordinal))
                            {
                                cur_ST_POU = new STFunctionBlock();
                                cur_ST_POU.PNazwa = string.Format("{0}.{1}", NazwaProjektu, LBlk1.GetAttribute("name"));
                                if (!POU.RegisterIdentifier(cur_ST_POU, NazwaProjektu))
                                {
                                    Errors.Add(new MessageNotifier(MessageNotifier.mnType.mnWarning,
                                        string.Format(CPDevShared.msg_c270, cur_ST_POU.PNazwa)));
                                }
                                cur_ST_POU.SetParentCPD_Object(this);
                                sbSource.AppendFormat("FUNCTION_BLOCK {0}\r\n", cur_ST_POU.Nazwa);
                            }
                            else
                            {
                                Errors.Add(new MessageNotifier(MessageNotifier.mnType.mnWarning,
                                        string.Format(CPDevShared.msg_c265, sPouType)));
                                continue;
                            }

                            // Each interface section becomes a VAR block that is opened and closed
                            // only when it has variables.
                            XmlNodeList lvar = LBlk1.SelectNodes("./mytemp:interface/mytemp:inputVars/mytemp:variable", nsManager);
                            if (lvar.Count > 0)
                                sbSource.Append("\r\nVAR_INPUT\r\n");
                            foreach (XmlNode ixmlCurOPU in lvar)
                            {
                                XmlElement xmlCurOPU = ixmlCurOPU as XmlElement;
                                if (xmlCurOPU != null)
                                {
                                    STVariable stCurOut = PLCOpenExtractVar(xmlCurOPU, nsManager, cur_ST_POU.PNazwa,
                                        (int)CPD_Flags.efInput, Errors);
                                    if (stCurOut.HasInitValue)
                                        sbSource.AppendFormat("  {0} : {1} := {2};\r\n", stCurOut.Nazwa,
                                            stCurOut.VarTypeAsString, stCurOut.InitValue);
                                    else
                                        sbSource.AppendFormat("  {0} : {1};\r\n", stCurOut.Nazwa,
                                            stCurOut.VarTypeAsString);
                                }
                            }
                            if (lvar.Count > 0)
                                sbSource.Append("END_VAR\r\n");

                            lvar = LBlk1.SelectNodes("./mytemp:interface/mytemp:inOutVars/mytemp:variable", nsManager);
                            if (lvar.Count > 0)
                                sbSource.Append("\r\nVAR_IN_OUT\r\n");
                            foreach (XmlNode ixmlCurOPU in lvar)
                            {
                                XmlElement xmlCurOPU = ixmlCurOPU as XmlElement;
                                if (xmlCurOPU != null)
                                {
                                    STVariable stCurOut = PLCOpenExtractVar(xmlCurOPU, nsManager, cur_ST_POU.PNazwa,
                                        (int)CPD_Flags.efInput, Errors);
                                    if (stCurOut.HasInitValue)
                                        sbSource.AppendFormat("  {0} : {1} := {2};\r\n", stCurOut.Nazwa,
                                            stCurOut.VarTypeAsString, stCurOut.InitValue);
                                    else
                                        sbSource.AppendFormat("  {0} : {1};\r\n", stCurOut.Nazwa,
                                            stCurOut.VarTypeAsString);
                                }
                            }
                            if (lvar.Count > 0)
                                sbSource.Append("END_VAR\r\n");

                            lvar = LBlk1.SelectNodes("./mytemp:interface/mytemp:outputVars/mytemp:variable", nsManager);
                            if (lvar.Count > 0)
                                sbSource.Append("\r\nVAR_OUTPUT\r\n");
                            foreach (XmlNode ixmlCurOPU in lvar)
                            {
                                XmlElement xmlCurOPU = ixmlCurOPU as XmlElement;
                                if (xmlCurOPU != null)
                                {
                                    STVariable stCurOut = PLCOpenExtractVar(xmlCurOPU, nsManager, cur_ST_POU.PNazwa,
                                        (int)CPD_Flags.efInput, Errors);
                                    if (stCurOut.HasInitValue)
                                        sbSource.AppendFormat("  {0} : {1} := {2};\r\n", stCurOut.Nazwa,
                                            stCurOut.VarTypeAsString, stCurOut.InitValue);
                                    else
                                        sbSource.AppendFormat("  {0} : {1};\r\n", stCurOut.Nazwa,
                                            stCurOut.VarTypeAsString);
                                }
                            }
                            if (lvar.Count > 0)
                                sbSource.Append("END_VAR\r\n");

                            lvar = LBlk1.SelectNodes("./mytemp:interface/mytemp:globalVars/mytemp:variable", nsManager);
                            if (lvar.Count > 0)
                                sbSource.Append("\r\nVAR_EXTERNAL\r\n");
                            foreach (XmlNode ixmlCurOPU in lvar)
                            {
                                XmlElement xmlCurOPU = ixmlCurOPU as XmlElement;
                                if (xmlCurOPU != null)
                                {
                                    STVariable stCurOut = PLCOpenExtractVar(xmlCurOPU, nsManager, NazwaProjektu,
                                        (int)CPD_Flags.efGlobal, Errors);
                                    sbSource.AppendFormat("  {0} : {1};\r\n", stCurOut.Nazwa, stCurOut.VarTypeAsString);
                                    // Registering
                                    stCurOut.SetParentCPD_Object(this);
                                    // Each entry of globalVars is also registered as a project
                                    // global, with standalone VAR_GLOBAL source so it can be
                                    // parsed on its own like other globals.
                                    if (stCurOut.HasInitValue)
                                        stCurOut.PhysCodeKbd = string.Format("VAR_GLOBAL\r\n  {0} : {1} := {2};\r\nEND_VAR",
                                            stCurOut.Nazwa, stCurOut.VarTypeAsString,
                                            stCurOut.InitValue);
                                    else
                                        stCurOut.PhysCodeKbd = string.Format("VAR_GLOBAL\r\n  {0} : {1};\r\nEND_VAR",
                                            stCurOut.Nazwa, stCurOut.VarTypeAsString);
                                    if (!GlobVars.RegisterIdentifier(stCurOut, NazwaProjektu))
                                    {
                                        Errors.Add(new MessageNotifier(MessageNotifier.mnType.mnWarning,
                                        string.Format(CPDevShared.msg_c267, stCurOut.PNazwa)));
                                    }
                                }
                            }
                            if (lvar.Count > 0)
                                sbSource.Append("END_VAR\r\n");

                            lvar = LBlk1.SelectNodes("./mytemp:interface/mytemp:localVars/mytemp:variable", nsManager);
                            if (lvar.Count > 0)
                                sbSource.Append("\r\nVAR\r\n");
                            foreach (XmlNode ixmlCurOPU in lvar)
                            {
                                XmlElement xmlCurOPU = ixmlCurOPU as XmlElement;
                                if (xmlCurOPU != null)
                                {
                                    STVariable stCurOut = PLCOpenExtractVar(xmlCurOPU, nsManager, cur_ST_POU.PNazwa,
                                        0x00000000, Errors);
                                    if (stCurOut.HasInitValue)
                                        sbSource.AppendFormat("  {0} : {1} := {2};\r\n", stCurOut.Nazwa,
                                            stCurOut.VarTypeAsString, stCurOut.InitValue);
                                    else
                                        sbSource.AppendFormat("  {0} : {1};\r\n", stCurOut.Nazwa,
                                            stCurOut.VarTypeAsString);
                                }
                            }
                            if (lvar.Count > 0)
                                sbSource.Append("END_VAR\r\n");

                            // External variables are declared in the POU but, unlike globalVars,
                            // are not registered as project globals.
                            lvar = LBlk1.SelectNodes("./mytemp:interface/mytemp:externalVars/mytemp:variable", nsManager);
                            if (lvar.Count > 0)
                                sbSource.Append("\r\nVAR_EXTERNAL\r\n");
                            foreach (XmlNode ixmlCurOPU in lvar)
                            {
                                XmlElement xmlCurOPU = ixmlCurOPU as XmlElement;
                                if (xmlCurOPU != null)
                                {
                                    STVariable stCurOut = PLCOpenExtractVar(xmlCurOPU, nsManager, NazwaProjektu,
                                        (int)CPD_Flags.efExternal, Errors);
                                    sbSource.AppendFormat("  {0} : {1};\r\n", stCurOut.Nazwa, stCurOut.VarTypeAsString);
                                }
                            }
                            if (lvar.Count > 0)
                                sbSource.Append("END_VAR\r\n");

                            // Temporary variables are written as an ordinary VAR block.
                            lvar = LBlk1.SelectNodes("./mytemp:interface/mytemp:tempVars/mytemp:variable", nsManager);
                            if (lvar.Count > 0)
                                sbSource.Append("\r\nVAR\r\n");
                            foreach (XmlNode ixmlCurOPU in lvar)
                            {
                                XmlElement xmlCurOPU = ixmlCurOPU as XmlElement;
                                if (xmlCurOPU != null)
                                {
                                    STVariable stCurOut = PLCOpenExtractVar(xmlCurOPU, nsManager, cur_ST_POU.PNazwa,
                                        0x00000000, Errors);
                                    if (stCurOut.HasInitValue)
                                        sbSource.AppendFormat("  {0} : {1} := {2};\r\n", stCurOut.Nazwa,
                                            stCurOut.VarTypeAsString, stCurOut.InitValue);
                                    else
                                        sbSource.AppendFormat("  {0} : {1};\r\n", stCurOut.Nazwa,
                                            stCurOut.VarTypeAsString);
                                }
                            }
                            if (lvar.Count > 0)
                                sbSource.Append("END_VAR\r\n");



                            sbSource.Append("\r\n");
                            // The body's first child names the language, ST or IL, and its text is
                            // copied verbatim; other languages are marked unknown with a warning.
                            XmlNode xmlnd_tmpbody = LBlk1.SelectSingleNode("./mytemp:body", nsManager);
                            if (xmlnd_tmpbody != null)
                            {
                                string editorName = xmlnd_tmpbody.FirstChild.Name;

                                sbSource.Append(xmlnd_tmpbody.FirstChild.InnerText);

                                if (editorName.Equals("ST", StringComparison.Ordinal))
                                {
                                    cur_ST_POU.DefinedSourceLanguage = (int)LanguageIDs.LANGUAGE_ID_ST;
                                }
                                else if (editorName.Equals("IL", StringComparison.Ordinal))
                                {
                                    cur_ST_POU.DefinedSourceLanguage = (int)LanguageIDs.LANGUAGE_ID_IL;
                                }
                                else
                                {
                                    cur_ST_POU.DefinedSourceLanguage = (int)LanguageIDs.LANGUAGE_ID_UNK;
                                    Errors.Add(new MessageNotifier(MessageNotifier.mnType.mnWarning,
                                        string.Format(CPDevShared.msg_c268, editorName, cur_ST_POU.Nazwa)));

                                }
                            }

                            // The closing keyword matches the POU kind chosen above.
                            if (sPouType.Equals("program", StringComparison.Ordinal))
                            {
                                sbSource.Append("\r\nEND_PROGRAM");
                            }
                            else if (sPouType.Equals("functionBlock", StringComparison.Ordinal))
                            {
                                sbSource.Append("\r\nEND_FUNCTION_BLOCK");
                            }
                            else
                            {
                                Errors.Add(new MessageNotifier(MessageNotifier.mnType.mnWarning,
                                        string.Format(CPDevShared.msg_c265, sPouType)));

                            }

                            cur_ST_POU.PhysCodeKbd = sbSource.ToString();
                        }
                    }
                }
                // Each task element in any configuration resource becomes an STTask that calls the
                // programs named by the type attributes of its pouInstance children.
                foreach (XmlNode curTask in LXDoc.SelectNodes(
                    "/mytemp:project/mytemp:instances/mytemp:configurations/mytemp:configuration/mytemp:resource/mytemp:task",
                    nsManager))
                {
                    XmlElement xmlTask = curTask as XmlElement;
                    if (xmlTask != null)
                    {
                        STTask sti = new STTask();
                        sti.PNazwa = string.Format("{0}.{1}", NazwaProjektu, xmlTask.GetAttribute("name"));

                        foreach (XmlNode curTskPrg in xmlTask.SelectNodes("./mytemp:pouInstance", nsManager))
                        {
                            XmlElement xmlTskPrg = curTskPrg as XmlElement;
                            if (xmlTskPrg != null)
                            {
                                // Program names are looked up by local name in POU only; unknown
                                // names only warn.
                                STProgram l_prog = POU.QueryLIdentifier(xmlTskPrg.GetAttribute("type"), null) as STProgram;
                                if (l_prog != null)
                                {
                                    sti.CallProgram.Add(l_prog);
                                }
                                else
                                {
                                    Errors.Add(new MessageNotifier(MessageNotifier.mnType.mnWarning,
                                        string.Format(CPDevShared.msg_c271, xmlTskPrg.GetAttribute("type"))));
                                }
                            }
                        }
                        sti.SetParentCPD_Object(this);
                        // A duplicate task name only warns.
                        if (!Tasks.RegisterIdentifier(sti, NazwaProjektu))
                        {
                            Errors.Add(new MessageNotifier(MessageNotifier.mnType.mnWarning,
                                string.Format(CPDevShared.msg_c272, sti.PNazwa)));
                        }
                    }
                }
                return true;
            }
            catch (Exception e)
            {
                Errors.Add(new MessageNotifier(MessageNotifier.mnType.mnError,
                    string.Format("{0} - {1}", CPDevShared.msg_b011, e.Message)));
                return false;
            }
        }

        /// <summary>
        /// Builds a detached STVariable for one PLCopen variable: its name under ParentPrefix, the
        /// given flags, the type and, if present, a simple initial value. Other initial value forms
        /// are warned about and replaced by placeholder text.
        /// </summary>
        STVariable PLCOpenExtractVar(XmlElement XmlVariableRoot, XmlNamespaceManager nsManager,
            string ParentPrefix, int InitVariableFlags, List<MessageNotifier> ErrorList)
        {
            STVariable stCurOut = new STVariable();
            stCurOut.PNazwa = string.Format("{0}.{1}", ParentPrefix, XmlVariableRoot.GetAttribute("name"));
            stCurOut.VarVisibility |= InitVariableFlags;
            XmlNode LBlk2 = XmlVariableRoot.SelectSingleNode("./mytemp:type", nsManager);
            // The type element's first child name is the type, for example INT; a derived type
            // carries its name in an attribute instead.
            stCurOut.VarTypeAsString = LBlk2.FirstChild.Name;
            if (stCurOut.VarTypeAsString.Equals("derived", StringComparison.Ordinal))
                stCurOut.VarTypeAsString = (LBlk2.FirstChild as XmlElement).GetAttribute("name");

            LBlk2 = XmlVariableRoot.SelectSingleNode("./mytemp:initialValue", nsManager);
            if (LBlk2 != null)
            {
                // Only simpleValue initial values are converted, with the value attribute copied
                // as text.
                if (LBlk2.FirstChild.Name.Equals("simpleValue", StringComparison.Ordinal))
                {
                    stCurOut.InitValue = (LBlk2.FirstChild as XmlElement).GetAttribute("value");
                    stCurOut.HasInitValue = true;
                }
                else
                {
                    ErrorList.Add(new MessageNotifier(MessageNotifier.mnType.mnWarning,
                        string.Format(CPDevShared.msg_c269, LBlk2.FirstChild.Name, stCurOut.PNazwa)));

                    stCurOut.HasInitValue = true; // Dirty write fix
                    stCurOut.InitValue = "<non convertable>";
                }
            }
            else
            {
                stCurOut.InitValue = null;
                stCurOut.HasInitValue = false;
            }
            return stCurOut;
        }

        public bool AddGlobalVariable(ref SCPDev_VarInfo newVar, out string errorMessage)
        {
            // Adds one global from the API structure: its flags plus the global bit, type,
            // optional address, initial value and folder, and then the generated ST declaration.
            // Unless updates are deferred, it re-parses all globals and returns the outcome as an
            // OK or ERROR message.
            STVariable LVar = new STVariable();
            LVar.PNazwa = string.Format("{0}.{1}", NazwaProjektu, newVar.UserVarName);
            LVar.SetParentCPD_Object(this);
            LVar.VarVisibility = (int)newVar.VariableFlags;

            LVar.UserComment = newVar.Comment;
            CPD_Objs.SetBitSet(ref LVar.VarVisibility, true, (int)CPD_Flags.efGlobal);

            // Test if it is unique
            if (!this.IsUniqueIdentifier(newVar.UserVarName, LVar))
            {
                // Names are compared, ignoring case, against POUs, globals and tasks; a clash
                // returns before anything changes.
                errorMessage = "Variable with the same name exists.";
                return false;
            }

            LVar.VarTypeAsString = newVar.UserTypeName;
            // An address is attached only when the hfGVAccess bit is set in the given flags.
            if (CPD_Objs.HasBitSet((int)newVar.VariableFlags, (int)CPD_Flags.hfGVAccess))
            {
                LVar.MemLocCalc = new STVarLocale();
                LVar.MemLocCalc.CodeDeclare = newVar.UserAddress;
            }
            if (!string.IsNullOrEmpty(newVar.UserInitValue))
            {
                LVar.HasInitValue = true;
                LVar.InitValue = newVar.UserInitValue;
            }
            LVar.VirtualFolder = newVar.VirtualFolder;
            // The ST text is generated after all fields are set, because
            // CreateSTVariableDeclaration reads them.
            LVar.PhysCodeKbd = CreateSTVariableDeclaration(LVar);
            SetModifiedFlag(true);
            // The variable is in the list before the re-parse, so ApplyDynamicProperties refreshes
            // it with parser-derived values.
            GlobVars.Lista.Add(LVar);

            // Block for postcheckup
            {
                StringBuilder sbErrDescr = new StringBuilder();
                bool bError = false;
                // Without a lock the whole global list is re-parsed now; with one, the result is
                // reported as DEFERED for EndUpdateVariable to handle.
                if (UpdateVariableLockCounter == 0)
                {
                    LocationList lif = new LocationList();
                    ApplyDynamicProperties(lif);
                    // Block for postcheckup creation
                    foreach (var item in lif.Items)
                    {
                        // Only failures count as errors; warnings and hints are just listed in the
                        // message.
                        bError |= item.Kind == CompilerReport.MessageFailure;
                        if (sbErrDescr.Length != 0) sbErrDescr.Append('\n');
                        sbErrDescr.Append(item.Description);
                    }
                    // Global Vars Modified
                    Program.MainForm.ExecContentChangedForCtrl(this);
                }
                else { sbErrDescr.Append("DEFERED"); }
                if (bError)
                    sbErrDescr.Insert(0, "ERROR ");
                else
                    sbErrDescr.Insert(0, "OK ");

                errorMessage = sbErrDescr.ToString();
                return !bError;
            }
        }

        public bool ChangeGlobalVariableParam(SCPDev_VarInfo oldVar, SCPDev_VarInfo newVar, out string errorMessage)
        {
            // Finds the global by its current name, ignoring case. It rewrites name, flags, type,
            // address, comment, initial value and folder from newVar, regenerates the ST text, and
            // then re-parses as AddGlobalVariable does.
            bool bErrors = false;
            StringBuilder sbErrDescr = new StringBuilder();
            bool bFoundItem = false;
            STVariable currentItem = null;
            foreach (STIdentificator sti in GlobVars.Lista)
            {
                currentItem = sti as STVariable;
                if (currentItem == null)
                    continue; // found another class

                if (currentItem.Nazwa.Equals(oldVar.UserVarName, StringComparison.CurrentCultureIgnoreCase))
                {
                    bFoundItem = true;
                    break;
                }
                else currentItem = null;
            }

            if (currentItem == null)
            {
                bErrors = true;
                if (!bFoundItem)
                    sbErrDescr.AppendFormat("{0}Variable name not found", sbErrDescr.Length == 0 ? string.Empty : "\n");

                errorMessage = sbErrDescr.ToString();
                return false;
            }

            #region preapare new variable
            // Test if it is unique
            if (!this.IsUniqueIdentifier(newVar.UserVarName, currentItem))
            {
                // The uniqueness check skips the variable itself, so changing only other fields
                // keeps the name valid.
                errorMessage = "Variable with the same name already exists.";
                return false;
            }

            // A rename keeps the project prefix.
            currentItem.PNazwa = string.Format("{0}.{1}", NazwaProjektu, newVar.UserVarName);
            currentItem.SetParentCPD_Object(this);
            // The global bit is always added to the given flags.
            currentItem.VarVisibility = (int)newVar.VariableFlags | (int)CPD_Flags.efGlobal;

            currentItem.VarTypeAsString = newVar.UserTypeName;
            if (CPD_Objs.HasBitSet((int)newVar.VariableFlags, (int)CPD_Flags.hfGVAccess))
            {
                currentItem.MemLocCalc = new STVarLocale();
                currentItem.MemLocCalc.CodeDeclare = newVar.UserAddress;
            }
            currentItem.UserComment = newVar.Comment;
            currentItem.HasInitValue = !string.IsNullOrEmpty(newVar.UserInitValue);
            currentItem.InitValue = currentItem.HasInitValue ? newVar.UserInitValue : null;
            currentItem.VirtualFolder = newVar.VirtualFolder;
            currentItem.PhysCodeKbd = CreateSTVariableDeclaration(currentItem);
            SetModifiedFlag(true);
            #endregion

            // Same deferral rule as in AddGlobalVariable: the re-parse runs only when no update
            // lock is held.
            if (UpdateVariableLockCounter == 0)
            {
                LocationList lif = new LocationList();
                ApplyDynamicProperties(lif);
                foreach (var item in lif.Items)
                {
                    bErrors |= item.Kind == CompilerReport.MessageFailure;
                    if (sbErrDescr.Length != 0) sbErrDescr.Append('\n');
                    sbErrDescr.Append(item.Description);
                }

                // Global Vars Modified
                Program.MainForm.ExecContentChangedForCtrl(this);
            }
            else
            {
                sbErrDescr.Append("DEFERED");
            }
            if (bErrors)
                sbErrDescr.Insert(0, "ERROR ");
            else
                sbErrDescr.Insert(0, "OK ");

            errorMessage = sbErrDescr.ToString();
            return !bErrors;
        }

        public bool DeleteGlobalVariable(SCPDev_VarInfo oldVar, out string errorMessage)
        {
            bool bErrors = false;
            StringBuilder sbErrDescr = new StringBuilder();
            bool bFoundItem = false;
            STVariable currentItem = null;
            // The project is marked modified before the lookup, even if the name is not found.
            SetModifiedFlag(true);

            foreach (STIdentificator sti in GlobVars.Lista)
            {
                currentItem = sti as STVariable;
                if (currentItem == null)
                    continue; // found another class

                if (currentItem.Nazwa.Equals(oldVar.UserVarName, StringComparison.CurrentCultureIgnoreCase))
                {
                    bFoundItem = true;
                    break;
                }
                else currentItem = null;
            }

            if (currentItem == null)
            {
                bErrors = true;
            }
            else
            {
                // A name that is not found is an error, and then no re-parse follows.
                bErrors = !GlobVars.Lista.Remove(currentItem);
            }
            if (!bFoundItem)
                sbErrDescr.AppendFormat("{0}Variable name not found", sbErrDescr.Length == 0 ? string.Empty : "\n");

            if (!bErrors)
            {
                // Block for postcheckup
                if (UpdateVariableLockCounter == 0)
                {
                    LocationList lif = new LocationList();
                    ApplyDynamicProperties(lif);
                    bErrors = false;
                    // Block for postcheckup creation
                    foreach (var item in lif.Items)
                    {
                        bErrors |= item.Kind == CompilerReport.MessageFailure;
                        if (sbErrDescr.Length != 0) sbErrDescr.Append('\n');
                        sbErrDescr.Append(item.Description);
                    }
                    // Global Vars Modified
                    Program.MainForm.ExecContentChangedForCtrl(this);
                }
                else { sbErrDescr.Append("DEFERED"); }
            }
            if (bErrors)
                sbErrDescr.Insert(0, "ERROR ");
            else
                sbErrDescr.Insert(0, "OK");

            errorMessage = sbErrDescr.ToString();
            return !bErrors;
        }

        public bool AddGlobalVariables(SCPDev_VarInfo[] newVars, out string errorMessage)
        {
            // Adds a batch of globals, each also flagged with efCMultipGVApi, so their
            // declarations carry the channel marker. A name already in the project, including one
            // added earlier in the same batch, stops the batch and removes the variables added so
            // far. Otherwise one re-parse covers them all.
            List<STVariable> nwVars = new List<STVariable>();

            for (int i = 0; i < newVars.Length; ++i)
            {
                SCPDev_VarInfo newVar = newVars[i];
                STVariable LVar = new STVariable();
                LVar.PNazwa = string.Format("{0}.{1}", NazwaProjektu, newVar.UserVarName);
                LVar.SetParentCPD_Object(this);
                LVar.VarVisibility = (int)newVar.VariableFlags;
                LVar.UserComment = newVar.Comment;
                LVar.HasInitValue = !string.IsNullOrEmpty(newVar.UserInitValue);
                LVar.InitValue = LVar.HasInitValue ? newVar.UserInitValue : null;
                CPD_Objs.SetBitSet(ref LVar.VarVisibility, true,
                    (int)CPD_Flags.efGlobal | (int)CPD_Flags.efCMultipGVApi);
                
                // Test if it is unique
                if (!this.IsUniqueIdentifier(newVar.UserVarName, LVar))
                {
                    // The rollback removes only this batch's variables; the modified flag set for
                    // earlier ones stays.
                    errorMessage = string.Format("ERROR Variable with name '{0}' already exists.", newVar.UserVarName);
                    // Rollback and exit
                    foreach (STVariable ptr in nwVars)
                        GlobVars.Lista.Remove(ptr);
                    return false;
                }

                LVar.VarTypeAsString = newVar.UserTypeName;
                LVar.VirtualFolder = newVar.VirtualFolder;
                if (CPD_Objs.HasBitSet((int)newVar.VariableFlags, (int)CPD_Flags.hfGVAccess))
                {
                    LVar.MemLocCalc = new STVarLocale();
                    LVar.MemLocCalc.CodeDeclare = newVar.UserAddress;
                }
                LVar.PhysCodeKbd = CreateSTVariableDeclaration(LVar);
                nwVars.Add(LVar);
                GlobVars.Lista.Add(LVar);
                SetModifiedFlag(true);
            }
            bool bErrors = false;
            StringBuilder sbErrDescr = new StringBuilder();
            if (UpdateVariableLockCounter == 0)
            {
                LocationList lif = new LocationList();
                ApplyDynamicProperties(lif);
                foreach (var item in lif.Items)
                {
                    bErrors |= item.Kind == CompilerReport.MessageFailure;
                    if (sbErrDescr.Length != 0) sbErrDescr.Append('\n');
                    sbErrDescr.Append(item.Description);
                }
                // Global Vars Modified
                Program.MainForm.ExecContentChangedForCtrl(this);
            }
            else { sbErrDescr.Append("DEFERED"); }
            // An empty message becomes just ERROR or OK; otherwise the prefix is followed by a
            // space.
            if (bErrors)
            {
                if (sbErrDescr.Length == 0)
                    sbErrDescr.Append("ERROR");
                else
                    sbErrDescr.Insert(0, "ERROR ");
            }
            else
            {
                if (sbErrDescr.Length == 0)
                    sbErrDescr.Append("OK");
                else
                    sbErrDescr.Insert(0, "OK ");
            }
            errorMessage = sbErrDescr.ToString();
            return !bErrors;
        }

        public bool DeleteGlobalVariables(SCPDev_VarInfo[] oldVars, out string errorMessage)
        {
            // Deletes each named global. A name that is not found adds a message and makes the
            // result an error, but later names are still processed, and only a fully successful
            // batch triggers the re-parse.
            bool bErrors = false;
            SetModifiedFlag(true);
            StringBuilder sbErrDescr = new StringBuilder();
            for (int i = 0; i < oldVars.Length; ++i)
            {
                SCPDev_VarInfo oldVar = oldVars[i];

                bool bFoundItem = false;
                STVariable currentItem = null;

                foreach (STIdentificator sti in GlobVars.Lista)
                {
                    currentItem = sti as STVariable;
                    if (currentItem == null)
                        continue; // found another class

                    if (currentItem.Nazwa.Equals(oldVar.UserVarName, StringComparison.CurrentCultureIgnoreCase))
                    {
                        bFoundItem = true;
                        break;
                    }
                    else currentItem = null;
                }

                if (currentItem == null)
                {
                    bErrors = true;
                }
                else
                {
                    // bErrors accumulates with OR, so one failed removal marks the whole batch.
                    bErrors |= !GlobVars.Lista.Remove(currentItem);
                }
                if (!bFoundItem)
                    sbErrDescr.AppendFormat("{0}Variable name not found",
                        sbErrDescr.Length == 0 ? string.Empty : "\n");
            }
            if (!bErrors)
            {
                if (UpdateVariableLockCounter == 0)
                {
                    LocationList lif = new LocationList();
                    ApplyDynamicProperties(lif);
                    bErrors = false;
                    // Block for postcheckup creation
                    foreach (var item in lif.Items)
                    {
                        bErrors |= item.Kind == CompilerReport.MessageFailure;
                        if (sbErrDescr.Length != 0) sbErrDescr.Append('\n');
                        sbErrDescr.Append(item.Description);
                    }
                    // Global Vars Modified
                    Program.MainForm.ExecContentChangedForCtrl(this);
                }
                else { sbErrDescr.Append("DEFERED"); }
            }
            if (bErrors)
            {
                sbErrDescr.Insert(0, "ERROR ");
            }
            else
            {
                if (sbErrDescr.Length == 0)
                    sbErrDescr.Append("OK");
                else
                    sbErrDescr.Insert(0, "OK ");
            }
            errorMessage = sbErrDescr.ToString();
            return !bErrors;
        }

        /// <summary>
        /// Registers closed project notification
        /// </summary>
        /// <param name="notify">predicate</param>
        /// <param name="Param">predicate object parameter</param>
        public void RegisterProcAfterClose(ICPDev_ProjectClosedDelegate notify, object Param)
        {
            // The delegate and parameter lists are created together and grow in step, so index i
            // pairs a delegate with its parameter.
            if (FireAfterClosed == null)
            {
                FireAfterClosed = new List<ICPDev_ProjectClosedDelegate>();
                FireAfterClosed_Param = new List<object>();
            }
            FireAfterClosed.Add(notify);
            FireAfterClosed_Param.Add(Param);
        }

        /// <summary>
        /// Sets modified flag. Modified flag resets on export called
        /// </summary>
        /// <param name="mask">Mask to enable flag when flag was not detected</param>
        public void SetModifiedFlag(bool mask)
        {
            // Setting the flag also clears isBuilt; passing false changes nothing, since the flag
            // is only ORed.
            if (mask) isBuilt = false;
            ModifiedFlag |= mask;
        }

        /// <summary>
        /// Resets modified Flag
        /// </summary>
        public void ResetModifiedFlag()
        {
            ModifiedFlag = false;
        }

        internal void NotifyProjectClosedByUser()
        {
            if (FireAfterClosed != null)
            {
                // Delegates run in registration order; taking the smaller count guards against the
                // two lists differing in length.
                int j = Math.Min(FireAfterClosed.Count, FireAfterClosed_Param.Count);
                for (int i = 0; i < j; ++i)
                {
                    FireAfterClosed[i].Invoke(this, FireAfterClosed_Param[i]);
                }
            }
        }

        #region Begin/Update Manual dll Interface Block
        public void BeginUpdateVariable()
        {
            // Raises the lock so changes through the global variable API are applied without
            // re-parsing until the matching EndUpdateVariable.
            UpdateVariableLockCounter++;
        }

        public bool EndUpdateVariable(out string errorMessage)
        {
            bool bErrorExit;
            StringBuilder sbErrDescr = new StringBuilder();
            // The counter never drops below zero, so an extra call does not create a negative
            // lock.
            if (UpdateVariableLockCounter > 0) {
                UpdateVariableLockCounter--;
            }
            // On reaching zero all globals are re-parsed, and bErrorExit is inverted afterwards so
            // that from here on it means success. If other locks remain, the method returns false
            // with a message saying so.
            if (UpdateVariableLockCounter == 0)
            {
                LocationList lif = new LocationList();
                ApplyDynamicProperties(lif);
                bErrorExit = false;
                // Block for postcheckup creation
                foreach (var item in lif.Items)
                {
                    bErrorExit |= item.Kind == CompilerReport.MessageFailure;
                    if (sbErrDescr.Length != 0) sbErrDescr.Append('\n');
                    sbErrDescr.Append(item.Description);
                }
                // Global Vars Modified
                Program.MainForm.ExecContentChangedForCtrl(this);
                bErrorExit = !bErrorExit;
            } else {
                bErrorExit = false;
                sbErrDescr.Append("Other lock exists");
            }
            // Here true means success, so the OK prefix goes with it, and a result with no
            // messages is just OK.
            if (bErrorExit)
            {
                if (sbErrDescr.Length == 0)
                    sbErrDescr.Append("OK");
                else
                    sbErrDescr.Insert(0, "OK ");
            }
            else
            {
                sbErrDescr.Insert(0, "ERROR ");
            }
            errorMessage = sbErrDescr.ToString();
            return bErrorExit;
        }

        /// <summary>
        /// Returns the current nesting depth of update locks; zero means changes are applied
        /// immediately.
        /// </summary>
        public int GetUpdateVariableStatus()
        {
            return UpdateVariableLockCounter;
        }
        #endregion

        /// <summary>
        /// Builds ST source declaration of a global variable
        /// </summary>
        /// <param name="LVar">Variable to declare</param>
        /// <returns>Declaration source text</returns>
        internal string CreateSTVariableDeclaration(STVariable LVar)
        {
            // Builds the one-variable block used as a global's source text. For a retained global
            // INT named Speed with initial value 5, it produces VAR_GLOBAL RETAIN, a line break,
            // then Speed : INT := 5; followed by END_VAR.
            StringBuilder sb = new StringBuilder();
            if (CPD_Objs.HasBitSet(LVar.VarVisibility, (int)CPD_Flags.efGlobal))
                sb.Append("VAR_GLOBAL ");
            else
                sb.Append("VAR ");

            // Only one qualifier is written, in the priority order CONSTANT, then RETAIN, then the
            // channel marker.
            if (CPD_Objs.HasBitSet(LVar.VarVisibility, (int)CPD_Flags.efIsConstant))
                sb.Append("CONSTANT ");
            else if (CPD_Objs.HasBitSet(LVar.VarVisibility, (int)CPD_Flags.efRetain))
                sb.Append("RETAIN ");
            else if (CPD_Objs.HasBitSet(LVar.VarVisibility, (int)CPD_Flags.efCMultipGVApi))
                sb.Append("(*$CHANNEL*) ");

            // Input and output marker directives are added only for globals.
            if (CPD_Objs.HasBitSet(LVar.VarVisibility, (int)CPD_Flags.efGlobal))
            {
                if (CPD_Objs.HasBitSet(LVar.VarVisibility, (int)CPD_Flags.efInput))
                    sb.Append("(*$INPUTMARK*) ");
                if (CPD_Objs.HasBitSet(LVar.VarVisibility, (int)CPD_Flags.efOutput))
                    sb.Append("(*$OUTPUTMARK*) ");
            }
            
            // The name starts on its own line, indented by one space.
            sb.Append("\r\n ");
            sb.Append(LVar.LNazwa);
            // The AT clause needs the hfGVAccess bit and a declared location; a leading % is added
            // when the stored address lacks one.
            if (CPD_Objs.HasBitSet(LVar.VarVisibility, (int)CPD_Flags.hfGVAccess) &&
                LVar.MemLocCalc != null && LVar.MemLocCalc.CodeDeclare != null)
            {
                sb.Append(" AT ");
                if (!LVar.MemLocCalc.CodeDeclare.StartsWith("%"))
                    sb.Append('%'); // prefix never present in source box
                sb.Append(LVar.MemLocCalc.CodeDeclare);
            }
            if (!string.IsNullOrEmpty(LVar.UserComment))
            {
                // A user comment becomes a COMMENT directive placed between the name and the type.
                sb.AppendFormat(" (*$COMMENT {0}*)", LVar.UserComment);
            }
            sb.Append(" : ");
            sb.Append(LVar.VarTypeAsString);
            if (!string.IsNullOrEmpty(LVar.InitValue))
            {
                sb.Append(" := ");
                sb.Append(LVar.InitValue);
            }
            sb.Append(";");

            sb.Append("\r\nEND_VAR\r\n");
            return sb.ToString();
        }

        public IEnumerable<SCPDev_VarInfo> GetGlobalVariables()
        {
            // Reports each global's name, type and, when set, initial value; flags, address,
            // comment and folder are not filled in.
            List<SCPDev_VarInfo> oLstVar = new List<SCPDev_VarInfo>();
            foreach (STIdentificator sti in this.GlobVars.Lista)
            {
                STVariable stv = sti as STVariable;
                // Entries in the global list that are not variables are skipped.
                if (stv != null)
                {
                    SCPDev_VarInfo oVarInfo = new SCPDev_VarInfo();
                    oVarInfo.UserVarName = stv.Nazwa;
                    oVarInfo.UserTypeName = stv.VarTypeAsString;
                    // New implementation that not uses PhysCodeKbd
                    if (stv.HasInitValue)
                    {
                        oVarInfo.UserInitValue = stv.InitValue;
                    }
                    oLstVar.Add(oVarInfo);
                }
            }
            return oLstVar;
        }

        // Aspekty pojedynczej kompilacji

        private List<CPD_Objs> fNextCompileList;
        /// <summary>
        /// Queues an element for the next incremental compilation
        /// </summary>
        /// <param name="mobj">Modified element</param>
        public void AddElementForNextIncrementalCompilation(CPD_Objs mobj)
        {
            // Adding the same object twice keeps a single entry.
            lock(fNextCompileList)
            {
                if (fNextCompileList.IndexOf(mobj) == -1)
                {
                    fNextCompileList.Add(mobj);
                }
            }
        }
        /// <summary>
        /// Retrives list of elements that de;iberatly have been pushed for modification
        /// </summary>
        /// <returns></returns>
        internal List<CPD_Objs> ObtainAndClearElementsForNextIncrementalCompilation()
        {
            // Copies and clears under one lock, so an item queued concurrently lands either in
            // this snapshot or in the next one.
            List<CPD_Objs> mList;
            lock(fNextCompileList)
            {
                mList = new List<CPD_Objs>(fNextCompileList);
                fNextCompileList.Clear();
            }
            return mList;
        }

        /// <summary>
        /// Clears elements for next incremental compilation
        /// </summary>
        public void ClearElementsForNextIncrementalCompilation()
        {
            // Drops all queued items under the same lock that guards adding and taking.
            lock (fNextCompileList)
            {
                fNextCompileList.Clear();        
            }
        }

        /// <summary>
        /// If compilation was interrupted, currently processed collection consider rebuildless
        /// iteration steps
        /// </summary>
        /// <param name="elems">Rebuild items</param>
        internal void ReturnForNextIteration(List<CPD_Objs> elems)
        {
            // Requeues items from an interrupted compilation without duplicating items queued in
            // the meantime; null or empty input does nothing.
            if (elems == null || elems.Count == 0)
                return;
            lock(fNextCompileList)
            {
                foreach (CPD_Objs item in elems)
                {
                    if (fNextCompileList.IndexOf(item) == -1)
                    {
                        fNextCompileList.Add(item);
                    }
                }
            }
        }

        /// <summary>
        /// Fills each empty output path from FileLocation with the matching extension, so
        /// demo.cpdev gives demo.cst, demo.xcp, demo.hcp and demo.dcp. Paths that are already set
        /// stay as they are.
        /// </summary>
        public void CheckProjectOutputPaths()
        {
            if (string.IsNullOrEmpty(CSTFileLocation))
            {
                CSTFileLocation = System.IO.Path.ChangeExtension(FileLocation, ".cst");
            }
            if (string.IsNullOrEmpty(XCPFileLocation))
            {
                XCPFileLocation = System.IO.Path.ChangeExtension(FileLocation, ".xcp");
            }
            if (string.IsNullOrEmpty(HCPFileLocation))
            {
                HCPFileLocation = System.IO.Path.ChangeExtension(FileLocation, ".hcp");
            }
            if (string.IsNullOrEmpty(DCPFileLocation))
            {
                DCPFileLocation = System.IO.Path.ChangeExtension(FileLocation, ".dcp");
            }
        }
    }
}
