/*
 * Builds a read-only report on a compiled project from its .dcp XML file and shows it in a child
 * window with four parts: project info, the variable list with derived addresses, memory usage and
 * the task list. RefreshContentItem does all the reading: it first gathers the TYPE entries into a
 * map, and that map drives how each VAR row is filled in and expanded into array elements and
 * struct members through UnfoldType. CalcVariableAddresses turns a byte address and size into the
 * two address columns. The filled controls are the only source for the HTML that is printed or
 * saved. The file's timestamps are stored at load, so activating the window or a recompile notice
 * reloads the report only when the file has changed.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using System.Drawing;
using System.Drawing.Printing;

using CPDev.CPD_Objects;
using STIdentificator = CPDev.STComp04.STIdentificator;
using CPDev.ConfigManager;
using CPDev.Public;
using CPDev.STComp05;

namespace CPDev.Viewers
{
    /// <summary>
    /// Child window for the report. It also implements ProjectStateChanged so it can recheck the
    /// .dcp file after a recompile.
    /// </summary>
    public class PastCompileView : CPDev.CPDIChild, CPDev.Public.ProjectStateChanged
    {
        /// <summary>
        /// Only builds the controls. The report stays empty until LoadDataFromMaster or the refresh
        /// button runs RefreshContentItem.
        /// </summary>
        public PastCompileView()
        {
            InitializeComponent();
        }

        #region Callers
        /// <summary>
        /// Picks up the project and display element from the host, then fills the report.
        /// RefreshContentItem already calls LoadLanguageStrings, so the else branch is there only
        /// so a window with no project still gets its translated captions.
        /// </summary>
        public override bool LoadDataFromMaster()
        {
            // A null result here, when the host's project is not a CPD_Project, leaves the view
            // empty.
            MasterDocument = this.MasterProject as CPDev.CPD_Objects.CPD_Project;
            // ShowingElement gets the display element when it is an STIdentificator, and null
            // otherwise.
            ShowingElement = this.DisplayElement as STIdentificator;

            if (MasterDocument != null)
                this.RefreshContentItem();
            else
                LoadLanguageStrings();

            return base.LoadDataFromMaster();
        }

        /// <summary>
        /// Copies the localized captions onto every label, button, group box and column header. The
        /// HTML export reads these same Text and HeaderText values, so the captions set here also
        /// become the headings of the printed or saved report.
        /// </summary>
        public override void LoadLanguageStrings()
        {
            base.LoadLanguageStrings();

            // Main label
            this.ReportCompiledProject.Text = CPDevShared.PastCompileView_ReportCompiledProject_Text;
            this.CloseWindowButton.Text = CPDevShared.PastCompileView_CloseWindowButton_Text;

            // Variable list
            this.gbVarListOpaq.Text = CPDevShared.PastCompileView_gbVarListOpaq_Text;
            this.dgvcVarName.HeaderText = CPDevShared.PastCompileView_dgvcVarName_HeaderText;
            this.dgvcFVarName.HeaderText = CPDevShared.PastCompileView_dgvcFVarName_HeaderText;
            this.dgvcVarLocIndex.HeaderText = CPDevShared.PastCompileView_dgvcVarLocIndex_HeaderText;
            this.dgvcVarSize.HeaderText = CPDevShared.PastCompileView_dgvcVarSize_HeaderText;
            this.dgvcVarType.HeaderText = CPDevShared.msg_c041; // Typ

            // Memory usage information
            this.gbAreaInfo.Text = CPDevShared.PastCompileView_gbAreaInfo_Text;
            this.DataAreaUsedSpace.Text = CPDevShared.PastCompileView_DataAreaUsedSpace_Text;
            this.CodeAreaUsedSpace.Text = CPDevShared.PastCompileView_CodeAreaUsedSpace_Text;

            // Tasks configuration
            this.gbTaskSpaceInfo.Text = CPDevShared.PastCompileView_groupBox1_Text;
            this.dgvcTaskName.HeaderText = CPDevShared.PastCompileView_dgvcTaskName_HeaderText;
            // The full task name column reuses the full variable name header string, so both grids
            // show the same caption.
            this.dgvcFTaskName.HeaderText = CPDevShared.PastCompileView_dgvcFVarName_HeaderText;
            this.dgvcTaskType.HeaderText = CPDevShared.PastCompileView_dgvcTaskType_HeaderText;
            this.dgvcTaskCycle.HeaderText = CPDevShared.PastCompileView_dgvcTaskCycle_HeaderText;
            this.dgvcModbusSMC.HeaderText = CPDevShared.PastCompileView_dgvcModbusSMC_HeaderText;
            this.dgvcModbusIntouch.HeaderText = CPDevShared.PastCompileView_dgvcModbusIntouch_HeaderText;
            this.dgvCommentOnVar.HeaderText = CPDevShared.PastCompileView_dgvcColumnComment;

            this.RefreshWindowButton.Text = CPDevShared.PastCompileView_RefreshWindowButton_Text;

            // Project info
            this.gbStdProjectInfo.Text = CPDevShared.msg_c184;
            this.chNameItem.Text = CPDevShared.msg_c185;
            this.chValueItem.Text = CPDevShared.msg_c186;

            this.SaveWindowButton.Text = CPDevShared.PastCompileView_SaveWindowButton_Text;

            // Controller memory usage
            this.PercCodeAreaUsedSpace.Text = CPDevShared.PastCompileView_PercCodeAreaUsedSpace_Text;
            this.PercDataAreaUsedSpace.Text = CPDevShared.PastCompileView_PercDataAreaUsedSpace_Text;
        }

        /// <summary>
        /// Shows or hides the optional variable columns from user settings. The keys and defaults
        /// match the ones InitializeComponent reads, so the grid looks the same at startup and
        /// after a settings change. Hidden columns are also left out of the HTML export.
        /// </summary>
        public override void NotifyUserConfigurationChanged()
        {
            base.NotifyUserConfigurationChanged();

            this.dgvcFVarName.Visible = ConfigManager.ConfigManager.DefaultUsr.ReadConfigInt("Global.ShowFullNameInReport", 1) != 0;
            this.dgvCommentOnVar.Visible = ConfigManager.ConfigManager.DefaultUsr.ReadConfigInt("Global.ShowCommentInReport", 1) != 0;
            this.dgvcModbusIntouch.Visible = ConfigManager.ConfigManager.DefaultUsr.ReadConfigInt("Global.ShowIntouchModbusAddressInReport", 0) != 0;
            this.dgvcModbusSMC.Visible = ConfigManager.ConfigManager.DefaultUsr.ReadConfigInt("Global.ShowSMCModbusAddressInReport", 1) != 0;
        }

        /// <summary>
        /// Rebuilds the whole report from the .dcp file. All grids, the list view and the memory
        /// boxes are emptied first, so an early return or an exception leaves only what was added
        /// before it. The order is project rows, then the TYPE map, VAR rows, tasks, memory map and
        /// INFO rows.
        /// </summary>
        private void RefreshContentItem()
        {
            this.LoadLanguageStrings();

            this.dgvVariablesList.Rows.Clear();
            this.dgvTaskView.Rows.Clear();
            this.lvProjectInfo.Items.Clear();
            // Clearing the four memory text boxes keeps figures from a previous load from
            // surviving when this load stops early.
            this.CodeAreaUsedValue.Text = this.DataAreaUsedValue.Text = this.PercCodeAreaUsedValue.Text = this.PercDataAreaUsedValue.Text = String.Empty;

            // With no project or no project file location there is no path to derive the .dcp file
            // from, so the view stays cleared.
            if (MasterDocument == null)
                return;

            if (MasterDocument.FileLocation == null)
                return;

            #region DCPInfo

            this.AddNameValuePair(CPDevShared.msg_c194, MasterDocument.NazwaProjektu);
            this.AddNameValuePair(CPDevShared.msg_c195, MasterDocument.FileLocation);

            List<string> packageList = new List<string>();
            // Collects the Nazwa of every imported package and joins them with ", ". Three
            // packages give "A, B, C", and no packages give an empty value row.
            foreach (CPDev.STComp04.STPackage package in MasterDocument.ImpLibs.ImpPkgList)
            {
                packageList.Add(package.Nazwa);
            }
            AddNameValuePair(CPDevShared.msg_c196, string.Join(", ", packageList.ToArray()));

            XmlDocument xdoc = new XmlDocument();
            try
            {
                // With no explicit DCPFileLocation, the .dcp path has the project file's folder
                // and base name with the extension swapped to .dcp.
                if (String.IsNullOrEmpty(MasterDocument.DCPFileLocation))
                    ShowedFileName = System.IO.Path.ChangeExtension(MasterDocument.FileLocation, ".dcp");
                else
                    ShowedFileName = MasterDocument.DCPFileLocation;

                // A missing file or malformed XML throws here and goes to the catch at the end,
                // which shows msg_a078 with the exception text.
                xdoc.Load(ShowedFileName);

                // The creation and last-write times are stored right after a successful load.
                // CheckForFileChanging compares against them later to decide whether to reload.
                LastFileCreated = System.IO.File.GetCreationTime(ShowedFileName);
                LastFileWritten = System.IO.File.GetLastWriteTime(ShowedFileName);

                // The root element name comes from configuration. A file whose root does not match
                // is reported as a user error, and nothing more is read from it.
                XmlElement xroot = (xdoc.SelectSingleNode(ConfigManager.ConfigManager.ROM.gCPDevRootConst) as XmlElement);
                if (xroot == null)
                {
                    MessageBox.Show(String.Format(CPDevShared.msg_a006, ShowedFileName, ConfigManager.ConfigManager.ROM.gCPDevRootConstFriendlyName),
                        CPDevShared.gCPDevUserError,
                        MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }

                String DCPVersion = xroot.GetAttribute("version");
                // Only format versions starting with "1." are accepted. For example "1.0" and
                // "1.7" pass, while "2.0" or a missing version attribute show msg_a007 and stop.
                if (String.IsNullOrEmpty(DCPVersion) || !DCPVersion.StartsWith("1."))
                {
                    MessageBox.Show(String.Format(CPDevShared.msg_a007, ShowedFileName), CPDevShared.gCPDevUserError, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }

                Boolean ParsedOk;

                // First pass: every GLOBAL/TYPE element becomes an STArrayType or STStructType in
                // Implement, keyed by its PName. The VAR pass then treats any variable whose PType
                // is a key here as composite.
                XmlNodeList TypeNodes = xdoc.SelectNodes("/" + ConfigManager.ConfigManager.ROM.gCPDevRootConst + "/TARGET/GLOBAL/TYPE");
                Dictionary<String, STIdentifier> Implement = new Dictionary<String, STIdentifier>();
                foreach (XmlNode TypeNode in TypeNodes)
                {
                    xroot = TypeNode as XmlElement;
                    if (xroot == null)
                        continue;

                    String TypeStatus = xroot.GetAttribute("Status");
                    String TypeName = xroot.GetAttribute("PName");
                    // ParsedOk is reset for each type and collects every TryParse with &=, so one
                    // bad number marks the whole type. Int32.TryParse sets its out field to 0 on
                    // failure.
                    ParsedOk = true;

                    if (TypeStatus == null)
                    {
                        Program.MainForm.ReportMessage(new MessageNotifier(MessageNotifier.mnType.Warning, String.Format(CPDevShared.msg_c299, TypeStatus, TypeName)));
                        continue;
                    }
                    switch (TypeStatus)
                    {
                        case "array":
                            STArrayType aTyp = new STArrayType();
                            aTyp.Nazwa = xroot.GetAttribute("LName");
                            // The array's total byte size comes from Size. The element type is
                            // kept only as the PTypeOf text, which UnfoldType later looks up in
                            // the same map.
                            ParsedOk &= Int32.TryParse(xroot.GetAttribute("Size"), out aTyp.fAllocSize);
                            aTyp.TypeOfAsString = xroot.GetAttribute("PTypeOf");

                            foreach (XmlElement LevelElem in xroot.SelectNodes("./DIMENSIONS/LEVEL"))
                            {
                                // Each LEVEL gives one dimension with its number and inclusive
                                // bounds. A level "LoBound=0 UpBound=9" stands for ten elements.
                                STArrayLevel Level = new STArrayLevel(0);
                                ParsedOk &= Int32.TryParse(LevelElem.GetAttribute("No"), out Level.LevelNo);
                                ParsedOk &= Int32.TryParse(LevelElem.GetAttribute("LoBound"), out Level.LowBoundAsInt);
                                ParsedOk &= Int32.TryParse(LevelElem.GetAttribute("UpBound"), out Level.UprBoundAsInt);
                                aTyp.Levels.Add(Level);
                            }
                            // ReorderParameters runs once all levels are added and before the type
                            // is registered in the map.
                            aTyp.ReorderParameters();
                            // Dictionary.Add throws on a second TYPE with the same PName. That
                            // exception reaches the outer catch and stops the rest of the report.
                            Implement.Add(TypeName, aTyp);
                            if (!ParsedOk)
                                Program.MainForm.ReportMessage(new MessageNotifier(MessageNotifier.mnType.Warning, String.Format(CPDevShared.msg_c300, TypeStatus, TypeName)));
                            break;
                        case "struct type":
                            STStructType sTyp = new STStructType();
                            sTyp.Nazwa = xroot.GetAttribute("LName");
                            ParsedOk &= Int32.TryParse(xroot.GetAttribute("Size"), out sTyp.fAllocSize);

                            // Each FIELD becomes a member with its order number, type name, size
                            // and byte offset. The offset is stored relative to the struct, and
                            // UnfoldType later adds it to the variable's base address.
                            foreach (XmlElement FieldElem in xroot.SelectNodes("./FIELDS/FIELD"))
                            {
                                STVariable Member = new STVariable();
                                Member.Nazwa = FieldElem.GetAttribute("LName");
                                Member.VarTypeAsString = FieldElem.GetAttribute("PType");
                                ParsedOk &= Int32.TryParse(FieldElem.GetAttribute("No"), out Member.OrderNumber);

                                Member.fMemLocale = new STVarLocale();
                                ParsedOk &= Int32.TryParse(FieldElem.GetAttribute("ParentOffset"), out Member.fMemLocale.OffsetVaue);
                                Member.fMemLocale.OffsetRelTo = sTyp;
                                ParsedOk &= Int32.TryParse(FieldElem.GetAttribute("Size"), out Member.fAllocSize);

                                // If RegisterMember refuses a member, only warning msg_c303 is
                                // issued and the remaining fields are still read.
                                if (!sTyp.RegisterMember(Member))
                                    Program.MainForm.ReportMessage(new MessageNotifier(MessageNotifier.mnType.Warning, String.Format(CPDevShared.msg_c303, Member.Nazwa, sTyp.Nazwa)));
                            }
                            Implement.Add(TypeName, sTyp);
                            break;
                        // A Status other than "array" or "struct type" is reported and left out of
                        // Implement. Variables of that type then go through the plain branch
                        // below.
                        default:
                            Program.MainForm.ReportMessage(new MessageNotifier(MessageNotifier.mnType.Warning, String.Format(CPDevShared.msg_c299, TypeStatus, TypeName)));
                            break;
                    }
                }

                // Second pass: one grid row for each GLOBAL/VAR element. A composite variable's
                // row is followed at once by the rows for its elements or members.
                foreach (XmlNode VarNode in xdoc.SelectNodes("/" + ConfigManager.ConfigManager.ROM.gCPDevRootConst + "/TARGET/GLOBAL/VAR"))
                {
                    xroot = VarNode as XmlElement;
                    if (xroot == null)
                        continue;

                    String AsumableAdress = xroot.GetAttribute("Addr");
                    String Size = xroot.GetAttribute("Size");
                    // Addr is parsed as hexadecimal and Size as decimal, so Addr "1A" becomes byte
                    // address 26. Text that is not a number throws FormatException and ends the
                    // report through the outer catch.
                    int Address = Convert.ToInt32(AsumableAdress, 16);
                    int SizeVar = Convert.ToInt32(Size);

                    // "?" stays in both address columns only when the variable's type is in
                    // Implement but is neither an array nor a struct.
                    string SMCAdres = "?";
                    string MBAdres = "?";
                    String VType = xroot.GetAttribute("PType");
                    String LocalName = xroot.GetAttribute("LName");
                    string ParentName = xroot.GetAttribute("PName");

                    if (Implement.ContainsKey(VType) == true)
                    {
                        // The Type attribute is the default display type. Arrays replace it with
                        // the declaration from DeclareArrayType, and structs with the struct
                        // category string.
                        String ItsAType = xroot.GetAttribute("Type");
                        switch (Implement[VType].TypeCat)
                        {
                            case STTypeCat.stArray:
                                ItsAType = DeclareArrayType(Implement[VType] as STArrayType);
                                // Composite variables get their category name instead of numeric
                                // addresses, because only their scalar parts have usable register
                                // addresses.
                                MBAdres = SMCAdres = STUtils.STTypeCatToString(STTypeCat.stArray);
                                break;
                            case STTypeCat.stStruct:
                                String DecoratedStructure = STUtils.STTypeCatToString(STTypeCat.stStruct);
                                SMCAdres = DecoratedStructure;
                                MBAdres = DecoratedStructure;
                                ItsAType = DecoratedStructure;
                                break;
                            default:
                                break;
                        }

                        // The row's values are positional and must follow the column order set in
                        // InitializeComponent: name, full name, address, size, type, SMC column,
                        // Intouch column, comment.
                        this.dgvVariablesList.Rows.Add(new object[] { 
                                LocalName, ParentName, 
                                Address.ToString(), SizeVar.ToString(), ItsAType, 
                                SMCAdres, MBAdres,
                                GetVariableComment(xdoc, ParentName) });

                        // The expanded rows go directly after the parent row, so each element sits
                        // under its variable until the user sorts the grid.
                        UnfoldType(this.dgvVariablesList.Rows, ParentName, LocalName, Address, SizeVar, VType, Implement);
                    }
                    else
                    {
                        // Scalar variables get both address strings from their byte address and
                        // size. For example address 20 with size 2 gives 4010 and 44011.
                        CalcVariableAddresses(Address, SizeVar, out SMCAdres, out MBAdres);

                        this.dgvVariablesList.Rows.Add(new object[] { 
                                xroot.GetAttribute("LName"), xroot.GetAttribute("PName"), 
                                Address.ToString(), SizeVar.ToString(), xroot.GetAttribute("Type"),
                                SMCAdres, MBAdres,
                                GetVariableComment(xdoc, ParentName) });
                    }
                }

                // One row per task: name, full name, loop type text, and the cycle built from the
                // Cycle and CycleUnit attributes joined by a space. For example, 100 and ms give
                // "100 ms".
                foreach (XmlNode Task in xdoc.SelectNodes("/" + ConfigManager.ConfigManager.ROM.gCPDevRootConst + "/TARGET/TASKS/TASK"))
                {
                    xroot = Task as XmlElement;
                    if (xroot == null)
                        continue;

                    this.dgvTaskView.Rows.Add(new object[] {  
                        xroot.GetAttribute("LName"), xroot.GetAttribute("PName"),
                        MakeLoopTypeName(xroot.GetAttribute("LoopType")), String.Format("{0} {1}", xroot.GetAttribute("Cycle"), xroot.GetAttribute("CycleUnit")) });
                }

                // Each MEMORY_MAP with a child file element fills either the code or the data
                // boxes. If the file holds two maps of the same Type, the later one overwrites the
                // earlier.
                foreach (XmlNode Node in xdoc.SelectNodes("/" + ConfigManager.ConfigManager.ROM.gCPDevRootConst + "/TARGET/MEMORY_MAP"))
                {
                    xroot = Node as XmlElement;
                    if (xroot == null)
                        continue;

                    XmlElement xFileElement = xroot.SelectSingleNode("file") as XmlElement;
                    if (xFileElement == null)
                        continue;

                    Int32 MemElemnSize;

                    switch (xroot.GetAttribute("Type"))
                    {
                        case "code":
                            this.CodeAreaUsedValue.Text = xFileElement.GetAttribute("Size");
                            // The percentage is worked out only when Size parses and the project's
                            // limit is nonzero, which avoids dividing by zero. For example, 1024
                            // bytes of 4096 gives "25.00". The decimal separator comes from the ST
                            // formatter, and any other case shows msg_c305.
                            if (Int32.TryParse(this.CodeAreaUsedValue.Text, out MemElemnSize) && MasterDocument.MaxCodeAddress != 0)
                                this.PercCodeAreaUsedValue.Text = String.Format(STUtils.getSTDecimalFormatter(), "{0:F2}", (100.0f * MemElemnSize) / MasterDocument.MaxCodeAddress);
                            else
                                this.PercCodeAreaUsedValue.Text = CPDevShared.msg_c305;
                            break;
                        case "data":
                            this.DataAreaUsedValue.Text = xFileElement.GetAttribute("Size");
                            if (Int32.TryParse(this.DataAreaUsedValue.Text, out MemElemnSize) && MasterDocument.MaxDataAddress != 0)
                                this.PercDataAreaUsedValue.Text = String.Format(STUtils.getSTDecimalFormatter(), "{0:F2}", (100.0f * MemElemnSize) / MasterDocument.MaxDataAddress);
                            else
                                this.PercDataAreaUsedValue.Text = CPDevShared.msg_c305;
                            break;
                    }
                }

                // Optional INFO children each add one project-info row, in this fixed order. Dates
                // are added only when DateTimeFromXml succeeds and are shown as long date followed
                // by long time.
                xroot = xdoc.SelectSingleNode("/" + ConfigManager.ConfigManager.ROM.gCPDevRootConst + "/TARGET/INFO") as XmlElement;
                if (xroot != null)
                {
                    XmlElement xElem;
                    DateTime MyDate;

                    xElem = xroot.SelectSingleNode("DT_EXPORT") as XmlElement;
                    if (xElem != null && CPD_Objs.DateTimeFromXml(xElem, out MyDate))
                        AddNameValuePair(CPDevShared.msg_c187, String.Format("{0} {1}", MyDate.ToLongDateString(), MyDate.ToLongTimeString()));

                    xElem = xroot.SelectSingleNode("COMPANY") as XmlElement;
                    if (xElem != null)
                        AddNameValuePair(CPDevShared.msg_c188, CPD_Objs.ExtractTextContent(xElem));

                    xElem = xroot.SelectSingleNode("MANAGER") as XmlElement;
                    if (xElem != null)
                        AddNameValuePair(CPDevShared.msg_c189, CPD_Objs.ExtractTextContent(xElem));

                    xElem = xroot.SelectSingleNode("VERSION") as XmlElement;
                    if (xElem != null)
                        AddNameValuePair(CPDevShared.msg_c190, CPD_Objs.ExtractTextContent(xElem));

                    xElem = xroot.SelectSingleNode("CREATED") as XmlElement;
                    if (xElem != null && CPD_Objs.DateTimeFromXml(xElem, out MyDate))
                        AddNameValuePair(CPDevShared.msg_c191, String.Format("{0} {1}", MyDate.ToLongDateString(), MyDate.ToLongTimeString()));

                    xElem = xroot.SelectSingleNode("LAST_COMPILED") as XmlElement;
                    if (xElem != null && CPD_Objs.DateTimeFromXml(xElem, out MyDate))
                        AddNameValuePair(CPDevShared.msg_c192, String.Format("{0} {1}", MyDate.ToLongDateString(), MyDate.ToLongTimeString()));
                    
                    xElem = xroot.SelectSingleNode("PHYSVER") as XmlElement;
                    if (xElem != null)
                        AddNameValuePair(CPDevShared.msg_c193, xElem.GetAttribute("value"));
                }

                // The columns are resized after all rows exist, so the widths fit the longest name
                // and value.
                this.chNameItem.AutoResize(ColumnHeaderAutoResizeStyle.ColumnContent);
                this.chValueItem.AutoResize(ColumnHeaderAutoResizeStyle.ColumnContent);
            }
            catch (Exception ex)
            {
                // Any exception in the whole load, including bad numbers and duplicate type names,
                // ends up here. Rows added before the failure stay visible.
                MessageBox.Show(String.Format(CPDevShared.msg_a078, ex.Message), ConfigManager.ConfigManager.ROM.gCPDevRootConstFriendlyName,
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

            #endregion DCPInfo
        }

        /// <summary>
        /// Finds the DATA_MAP object whose ObjType is VAR and whose PName matches, and returns the
        /// text of its COMMENT child. It returns an empty string when no such object exists. Only
        /// top-level variables are looked up, so expanded element and member rows carry an empty
        /// comment.
        /// </summary>
        public String GetVariableComment(XmlDocument xdoc, String PName)
        {
            String XPRule = String.Format("/" + ConfigManager.ConfigManager.ROM.gCPDevRootConst + "/TARGET/DATA_MAP/OBJ[@ObjType=\"VAR\" and @PName=\"{0}\"]", PName);
            XmlNode xVarrNode = xdoc.SelectSingleNode(XPRule);

            if (xVarrNode != null)
            {
                xVarrNode = xVarrNode.SelectSingleNode("./COMMENT");
                return CPD_Objs.ExtractTextContentEx(xVarrNode);
            }

            return String.Empty;
        }

        /// <summary>
        /// Builds the declaration text for an array type. For levels 0..9 and 1..3 of $DEFAULT.INT
        /// the result is "ARRAY[0..9, 1..3] OF $DEFAULT.INT". An array with no levels gives
        /// "ARRAY[] OF" followed by the element type.
        /// </summary>
        string DeclareArrayType(STArrayType ar)
        {
            StringBuilder ssb = new StringBuilder();
            ssb.Append("ARRAY[");
            for (int i = 0; i < ar.Levels.Count; i++)
            {
                STArrayLevel el = ar.Levels[i];
                ssb.AppendFormat("{0}..{1}, ", el.LowBoundAsInt, el.UprBoundAsInt);
            }
            if (ar.Levels.Count > 0)
                ssb.Remove(ssb.Length - 2, 2);     //Remove: [Space] Final comma
            ssb.AppendFormat("] OF {0}", ar.TypeOfAsString);
            return ssb.ToString();
        }

        /// <summary>
        /// Adds grid rows for every part of a composite variable at the given base address and
        /// recurses into parts that are themselves composite. Local and full names are extended
        /// together, with "[i, j]" for array elements and ".Field" for struct members, so nested
        /// parts get names such as "Var[1].X".
        /// </summary>
        public void UnfoldType(DataGridViewRowCollection RowCol, String PName, String LName, Int32 Addr, Int32 Size, String VType, Dictionary<String, STIdentifier> Implement)
        {
            // A type name missing from the map gets a warning and adds no rows.
            if (Implement.ContainsKey(VType) == false)
            {
                Program.MainForm.ReportMessage(new MessageNotifier(MessageNotifier.mnType.Warning,
                    String.Format(CPDevShared.msg_c302, VType)));
                return;
            }

            STAbstractType atyp = Implement[VType] as STAbstractType;
            STTypeCat tyCat = atyp.TypeCat;
            switch (tyCat)
            {
                case STTypeCat.stArray:
                    {
                        STArrayType arTyp = atyp as STArrayType;
                        // The element type counts as composite when its name is a key in
                        // Implement. Such elements take their size from the registered type and
                        // are expanded recursively.
                        Boolean ElemTypeRefType = Implement.ContainsKey(arTyp.TypeOfAsString);
                        // The iterator array holds one current index per dimension. ResetDimension
                        // with -1 sets every index to its lower bound and returns true, so the
                        // loop below always runs at least once.
                        Int32[] IteratorValues = new Int32[arTyp.Levels.Count];
                        Boolean ValidIterator = ResetDimension(-1, ref IteratorValues, arTyp.Levels);

                        Int32 CurretElementAddr = Addr;
                        Int32 ElemTypeSize = 0;
                        if (ElemTypeRefType == true)
                        {
                            STAbstractType RefiningType = Implement[arTyp.TypeOfAsString] as STAbstractType;
                            if (RefiningType != null)
                                ElemTypeSize = RefiningType.fAllocSize;
                            else
                                Program.MainForm.ReportMessage(new MessageNotifier(MessageNotifier.mnType.Warning,
                                    String.Format(CPDevShared.msg_c301, arTyp.TypeOfAsString, PName)));
                        }
                        else
                            switch (arTyp.TypeOfAsString)
                            {
                                case "$DEFAULT.REAL":
                                case "$DEFAULT.DWORD":
                                case "$DEFAULT.DINT":
                                case "$DEFAULT.UDINT":
                                case "$DEFAULT.TIME":
                                case "$DEFAULT.DATE":
                                case "$DEFAULT.TIME_OF_DAY":
                                    ElemTypeSize = 4;
                                    break;
                                case "$DEFAULT.BYTE":
                                case "$DEFAULT.BOOL":
                                case "$DEFAULT.SINT":
                                case "$DEFAULT.USINT":
                                    ElemTypeSize = 1;
                                    break;
                                case "$DEFAULT.INT":
                                case "$DEFAULT.UINT":
                                case "$DEFAULT.WORD":
                                    ElemTypeSize = 2;
                                    break;
                                case "$DEFAULT.LREAL":
                                case "$DEFAULT.LWORD":
                                case "$DEFAULT.LINT":
                                case "$DEFAULT.ULINT":
                                case "$DEFAULT.DATE_AND_TIME":
                                    ElemTypeSize = 8;
                                    break;
                                default:
                                    Program.MainForm.ReportMessage(new MessageNotifier(MessageNotifier.mnType.Warning,
                                        String.Format(CPDevShared.msg_c301, arTyp.TypeOfAsString, PName)));
                                    break;
                            }

                        // Visits elements with the last index changing fastest, at one
                        // ElemTypeSize step per element. For example, INT elements of ARRAY[1..2,
                        // 0..1] at address 100 get [1, 0]@100, [1, 1]@102, [2, 0]@104 and [2,
                        // 1]@106.
                        while (ValidIterator)
                        {
                            String DimenForLocName = MakeDimensString(IteratorValues);
                            String FormatedLocName = String.Format("{0}{1}", LName, DimenForLocName);
                            String FormatedCompName = String.Format("{0}{1}", PName, DimenForLocName);

                            String SMC, MB;
                            // Addresses are first worked out from the element size. For composite
                            // elements they are then replaced by the category name, the same way
                            // as for top-level composite variables.
                            CalcVariableAddresses(CurretElementAddr, ElemTypeSize, out SMC, out MB);
                            if (ElemTypeRefType == true)
                                SMC = MB = STUtils.STTypeCatToString(Implement[arTyp.TypeOfAsString].TypeCat);

                            RowCol.Add(new object[]{
                                FormatedLocName, FormatedCompName, 
                                CurretElementAddr.ToString(), ElemTypeSize.ToString(), arTyp.TypeOfAsString, 
                                SMC, MB, String.Empty });

                            // Recursion uses the element's own names and address, so its members'
                            // offsets are added to the element address.
                            if (ElemTypeRefType == true)
                                UnfoldType(RowCol, FormatedCompName, FormatedLocName, CurretElementAddr, ElemTypeSize, arTyp.TypeOfAsString, Implement);

                            CurretElementAddr += ElemTypeSize;
                            ValidIterator = NextAtDimension(arTyp.Levels.Count - 1, ref IteratorValues, arTyp.Levels);
                        }
                        break;
                    }
                case STTypeCat.stStruct:
                    {
                        STStructType strTyp = atyp as STStructType;

                        // Members are visited in the order GetMember returns them. Each member's
                        // address is the variable's base address plus its stored offset, so base
                        // 100 with offset 4 gives 104.
                        for (int i = 0; i < strTyp.MembersCount; i++)
                        {
                            STVariable Value = strTyp.GetMember(i) as STVariable;
                            Boolean ElemTypeRefType = Implement.ContainsKey(Value.VarTypeAsString);
                            String FormatedLocName = String.Format("{0}.{1}", LName, Value.Nazwa);
                            String FormatedCompName = String.Format("{0}.{1}", PName, Value.Nazwa);

                            String SMC, MB;
                            Int32 ValueAddr = Addr + Value.fMemLocale.OffsetVaue;
                            CalcVariableAddresses(ValueAddr, Value.fAllocSize, out SMC, out MB);
                            if (ElemTypeRefType == true)
                                SMC = MB = STUtils.STTypeCatToString(Implement[Value.VarTypeAsString].TypeCat);

                            RowCol.Add(new object[]{
                                FormatedLocName, FormatedCompName, 
                                ValueAddr.ToString(), Value.fAllocSize.ToString(), Value.VarTypeAsString, 
                                SMC, MB, String.Empty });

                            if (ElemTypeRefType == true)
                                UnfoldType(RowCol, FormatedCompName, FormatedLocName, ValueAddr, Value.fAllocSize, Value.VarTypeAsString, Implement);
                        }
                        break;
                    }
                // Any other type category gets the same warning as a missing type and adds no
                // rows.
                default:
                    {
                        Program.MainForm.ReportMessage(new MessageNotifier(MessageNotifier.mnType.Warning,
                            String.Format(CPDevShared.msg_c302, VType)));
                        break;
                    }
            }
        }

        /// <summary>
        /// Formats the current indices as a subscript. Indices 2 and 0 give "[2, 0]", and an empty
        /// array gives "[]".
        /// </summary>
        String MakeDimensString(int[] IteratorValues)
        {
            StringBuilder ssb = new StringBuilder();
            ssb.Append('[');
            for (int i = 0; i < IteratorValues.Length; i++)
                ssb.AppendFormat("{0}, ", IteratorValues[i]);
            if (IteratorValues.Length > 0)
            ssb.Remove(ssb.Length - 2, 2); //Remove: [comma][space]
            ssb.Append(']');

            return ssb.ToString();
        }

        /// <summary>
        /// With -1 it sets every index to its lower bound. With a valid dimension number it resets
        /// only that index and returns true. An out-of-range number returns false, which ends the
        /// reset loop in NextAtDimension.
        /// </summary>
        Boolean ResetDimension(Int32 DimenNo, ref Int32[] IteratorValues, List<STArrayLevel> list)
        {
            if (DimenNo == -1)
            {
                for (int i = 0; i < list.Count; i++)
                    IteratorValues[i] = list[i].LowBoundAsInt;
                return true;
            }
            else
                if (DimenNo < list.Count && DimenNo < IteratorValues.Length)
                {
                    IteratorValues[DimenNo] = list[DimenNo].LowBoundAsInt;
                    return true;
                }
                else
                    return false;
        }

        /// <summary>
        /// Advances the iterator like an odometer and returns false once every combination has been
        /// visited. The given index is incremented. If it passes its upper bound, it and all later
        /// indices go back to their lower bounds and the carry moves to the previous dimension. A
        /// carry out of dimension 0 reaches -1 and returns false.
        /// </summary>
        Boolean NextAtDimension(Int32 DimenNo, ref Int32[] IteratorValues, List<STArrayLevel> list)
        {
            if (DimenNo == -1)
                return false;
            else
                if (DimenNo < list.Count && DimenNo < IteratorValues.Length)
                {
                    IteratorValues[DimenNo]++;

                    if (IteratorValues[DimenNo] > list[DimenNo].UprBoundAsInt)
                    {
                        // The empty-bodied loop resets dimensions DimenNo, DimenNo+1 and onward
                        // until ResetDimension reports an index out of range.
                        for (Int32 DmnNo = DimenNo; ResetDimension(DmnNo, ref IteratorValues, list); DmnNo++) ;
                        return NextAtDimension(DimenNo - 1, ref IteratorValues, list);
                    }
                    else
                        return true;
                }
                else
                    return false;
        }

        /// <summary>
        /// Adds one project-info row, with the name in the first column and the value as its
        /// subitem.
        /// </summary>
        private void AddNameValuePair(String NameKey, String ValueKey)
        {
            this.lvProjectInfo.Items.Add(NameKey).SubItems.Add(ValueKey);
        }

        /// <summary>
        /// Turns the numeric LoopType attribute into display text: 0 gives msg_c172, 1 gives
        /// msg_c173 and 2 gives msg_c171. Text that is not a number, or any other number, shows
        /// warning msg_c177 and falls back to the text for 0.
        /// </summary>
        String MakeLoopTypeName(String TaskType)
        {
            Int32 TaskTypeAsInt;

            if (Int32.TryParse(TaskType, out TaskTypeAsInt) == false)
            {
                MessageBox.Show(CPDevShared.msg_c177, CPDevShared.gCPDevInternalError,
                    MessageBoxButtons.OK, MessageBoxIcon.Warning);
                TaskTypeAsInt = 0;
            }

            switch (TaskTypeAsInt)
            {
                case 0:
                    return CPDevShared.msg_c172;
                case 2:
                    return CPDevShared.msg_c171;
                case 1:
                    return CPDevShared.msg_c173;
                default:
                    MessageBox.Show(CPDevShared.msg_c177, CPDevShared.gCPDevInternalError, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return CPDevShared.msg_c172;
            }
        }

        #endregion Callers

        #region Overrides
        #region ForcingUse
        /// <summary>
        /// Passes true to the base class whatever the caller asks for, so the report's contents
        /// stay locked.
        /// </summary>
        public override void LockContents(bool Lock_Unlock)
        {
            base.LockContents(true);
        }
        #endregion ForcingUse
        #endregion Overrides

        #region Event handlers
        private void CloseWindowButton_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Reloads the report from the .dcp file whether or not its timestamps have changed.
        /// </summary>
        private void RefreshWindowButton_Click(object sender, EventArgs e)
        {
            RefreshContentItem();
        }

        /// <summary>
        /// Prints by writing the report as HTML to a temporary file and handing that file to the
        /// shared HTML printing routine. While another print is running it only shows msg_c252.
        /// </summary>
        public override void DoPrintCurrentDocumentEx(Boolean ShowSelectPrinterDialog, PrinterSettings ps, PrintDocument pdoc)
        {
            if (Program.BusyPrinting())
            {
                MessageBox.Show(Program.MainForm, CPDevShared.msg_c252, ConfigManager.ConfigManager.ROM.gCPDevRootConstFriendlyName, 
                    MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            String TempName = MDIForm.CreateTempFileName("ieprint", "html");

            // The writer is flushed and closed before printing, so the printing routine reads a
            // complete file.
            System.IO.StreamWriter bild = new System.IO.StreamWriter(new System.IO.FileStream(TempName, System.IO.FileMode.Create), Encoding.UTF8);
            CreateHtmlDocumentToPrint(bild, true);
            bild.Flush();
            bild.Close();

            if (Program.PrintHTMLDocument(TempName, ShowSelectPrinterDialog) == false)
            {
                MessageBox.Show(Program.MainForm, CPDevShared.msg_c253, ConfigManager.ConfigManager.ROM.gCPDevRootConstFriendlyName, 
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
        }

        /// <summary>
        /// Writes the report as one HTML page with four fieldsets in screen order: project info,
        /// variables, memory usage and tasks. A build and date footer closes the page. PrintOrSave
        /// picks the printed (true) or saved (false) timestamp text. Cell values are HTML-encoded
        /// on the way out.
        /// </summary>
        private void CreateHtmlDocumentToPrint(System.IO.StreamWriter bild, Boolean PrintOrSave)
        {
            bild.Write(@"<!DOCTYPE HTML PUBLIC "" -//W3C//DTD HTML 4.01 Transitional//EN"">
<html>
 <head>
  <meta http-equiv=""content-type"" content=""text/html; charset=UTF-8"">
  <title>");
            bild.Write(String.Format("CPDev - {0}", System.Net.WebUtility.HtmlEncode(this.Text)));
            bild.Write(@"</title>
  <style type=""text/css"">
   <!-- 
    BODY { background: #FFFFFF; font-family: 'Times New Roman'; font-size: 12px;}
    TH { background: #FFFFFF; font-family: 'Verdana'; font-size: 12px;} 
    TABLE { border-width:1px; border-style:None; border-collapse:collapse; border-top: 1px; border-top-style: solid; border-bottom: 1px; border-bottom-style: solid; border-left: 1px; border-left-style: solid; border-right: 1px; border-right-style: solid;}
    .big { background: #FFFFFF; font-family: 'Verdana'; font-size: 12px;}
    .src { background: #FFFFFF; font-family: 'Verdana'; font-size: x-small;}
    .trans { background: #FFFFFF; font-family: 'Courier New'; font-size: x-small;}
    .bdy { background: #FFFFFF; font-family: 'Times New Roman'; font-size: 14px;}
   -->
  </style>
 </head>
 <body class=""big""><div align=""center"" style=""padding-bottom: 2px;"">");

            bild.Write(System.Net.WebUtility.HtmlEncode(this.Text.Trim()));
            bild.Write(@"</div><br><div><FIELDSET><LEGEND>");

            bild.Write(this.gbStdProjectInfo.Text);
            bild.Write(@"</LEGEND><div style=""padding-left: 4px; padding-right: 4px; padding-top: 4px; padding-bottom: 4px;""><br>
");
            bild.Write(@"<table align=""center"" width=""98%"" border=""1"" cellspacing=""0"" cellpadding=""0"" bordercolor=""#404040""><tr>");
            for (int i = 0; i < this.lvProjectInfo.Columns.Count; i++)
                bild.Write(String.Format("<th>{0}</th>", this.lvProjectInfo.Columns[i].Text));
            bild.Write(@"</tr>");
            for (int i = 0; i < this.lvProjectInfo.Items.Count; i++)
            {
                bild.Write(@"<tr class=""src"">");
                ListViewItem item = this.lvProjectInfo.Items[i];
                for (int j = 0; j < item.SubItems.Count; j++)
                    bild.Write(String.Format("<td>{0}</td>", System.Net.WebUtility.HtmlEncode(item.SubItems[j].Text)));

                bild.Write(@"</tr>");
            }
            bild.Write(@"</table></div>");
            bild.Write(@"</FIELDSET></div>
");
            bild.Write(@"<div class=""big""><br><br></div>
");
            bild.Write(@"<div><FIELDSET><LEGEND>");

            bild.Write(this.gbVarListOpaq.Text);
            bild.Write(@"</LEGEND><div style=""padding-left: 4px; padding-right: 4px; padding-top: 4px; padding-bottom: 4px;""><br>
");
            bild.Write(@"<table align=""center"" width=""98%"" border=""1"" cellspacing=""0"" cellpadding=""0"" bordercolor=""#606060""><tr>");
            // Only visible variable columns are written. The cells in each row are filtered by the
            // same Visible test, so header and cell counts stay in line.
            for (int i = 0; i < this.dgvVariablesList.Columns.Count; i++)
                if (this.dgvVariablesList.Columns[i].Visible == true)
                    bild.Write(String.Format("<th>{0}</th>", this.dgvVariablesList.Columns[i].HeaderText));
            bild.Write(@"</tr>");
            for (int i = 0; i < this.dgvVariablesList.Rows.Count; i++)
            {
                bild.Write(@"<tr class=""src"">");
                DataGridViewRow row = this.dgvVariablesList.Rows[i];
                for (int j = 0; j < row.Cells.Count; j++)
                    if (row.Cells[j].Visible == true)
                        bild.Write(String.Format("<td>{0}</td>", System.Net.WebUtility.HtmlEncode(Convert.ToString(row.Cells[j].Value))));

                bild.Write(@"</tr>");
            }
            bild.Write(@"</table></div>");
            bild.Write(@"</FIELDSET></div>
");
            bild.Write(@"<div class=""big""><br><br></div>
");
            bild.Write(@"<div><FIELDSET><LEGEND>");

            bild.Write(this.gbAreaInfo.Text);
            bild.Write(@"</LEGEND><br>");
            bild.Write(String.Format(@"<div><span class=""bdy"">{0}</span> <span class=""trans"">{1}</span></div>
", this.CodeAreaUsedSpace.Text, this.CodeAreaUsedValue.Text));
            bild.Write(String.Format(@"<div><span class=""bdy"">{0}</span> <span class=""trans"">{1}</span></div>
", this.PercCodeAreaUsedSpace.Text, this.PercCodeAreaUsedValue.Text));
            bild.Write(String.Format(@"<div><span class=""bdy"">{0}</span> <span class=""trans"">{1}</span></div>
", this.DataAreaUsedSpace.Text, this.DataAreaUsedValue.Text));
            bild.Write(String.Format(@"<div><span class=""bdy"">{0}</span> <span class=""trans"">{1}</span></div>
", this.PercDataAreaUsedSpace.Text, this.PercDataAreaUsedValue.Text));

            bild.Write(@"</FIELDSET></div>
");
            bild.Write(@"<div class=""big""><br><br></div>
");
            bild.Write(@"<div><FIELDSET><LEGEND>");

            bild.Write(this.gbTaskSpaceInfo.Text);
            bild.Write(@"</LEGEND><div style=""padding-left: 4px; padding-right: 4px; padding-top: 4px; padding-bottom: 4px;""><br>
");
            bild.Write(@"<table align=""center"" width=""98%"" border=""1"" cellspacing=""0"" cellpadding=""0"" bordercolor=""#606060""><tr>");
            // The task table is written with all of its columns, because none of them can be
            // hidden by settings.
            for (int i = 0; i < this.dgvTaskView.Columns.Count; i++)
                bild.Write(String.Format("<th>{0}</th>", this.dgvTaskView.Columns[i].HeaderText));
            bild.Write(@"</tr>");
            for (int i = 0; i < this.dgvTaskView.Rows.Count; i++)
            {
                bild.Write(@"<tr class=""src"">");
                DataGridViewRow row = this.dgvTaskView.Rows[i];
                for (int j = 0; j < row.Cells.Count; j++)
                    bild.Write(String.Format("<td>{0}</td>", System.Net.WebUtility.HtmlEncode(Convert.ToString(row.Cells[j].Value))));

                bild.Write(@"</tr>");
            }
            bild.Write(@"</table></div>");
            bild.Write(@"</FIELDSET></div>
<br>
");

            bild.Write(@"<div align=""left"" style=""padding-bottom: 2px; padding-top: 5px;"">");
            // The footer names the program's build version pair, the build time and the configured
            // product name.
            bild.Write(String.Format(CPDevShared.PastCompileView_PrintSummaryText, String.Format("{0}/{1}", Program.BuildVersion, Program.PhysBuildVersion), Program.BuildDateTime, ConfigManager.ConfigManager.ROM.gCPDevRootConstFriendlyName));
            bild.Write(@"<br>");

            if (PrintOrSave)
                bild.Write(String.Format(CPDevShared.PastCompileView_PrintedDateTimeText, System.DateTime.Now));
            else
                bild.Write(String.Format(CPDevShared.PastCompileView_SavedDateTimeText, System.DateTime.Now));
            bild.Write("</div>");

            bild.Write(@"
 </body>
</html>");
        }

        /// <summary>
        /// Saves the same HTML as printing uses. The file name defaults to the project file's path
        /// with a .html extension, and an existing file of that name is overwritten.
        /// </summary>
        private void SaveWindowButton_Click(object sender, EventArgs e)
        {
            SvdFileDialog.Filter = CPDevShared.msg_c250;
            SvdFileDialog.DefaultExt = "html";
            SvdFileDialog.FileName = System.IO.Path.ChangeExtension(MasterDocument.FileLocation, ".html");

            if (SvdFileDialog.ShowDialog(Program.MainForm) == DialogResult.OK)
            {
                System.IO.StreamWriter bild = new System.IO.StreamWriter(SvdFileDialog.FileName, false, Encoding.UTF8);
                CreateHtmlDocumentToPrint(bild, false);
                bild.Close();

                // Unless the ShouldAskToOpenSavedReport setting is 0, the user is asked whether to
                // open the saved file, with No as the default button.
                if (ConfigManager.ConfigManager.DefaultUsr.ReadConfigInt("Global.ShouldAskToOpenSavedReport", 1) != 0)
                {
                    DialogResult DlgResult = MessageBox.Show(Program.MainForm, CPDevShared.msg_c251, ConfigManager.ConfigManager.ROM.gCPDevRootConstFriendlyName,
                        MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2);

                    if (DlgResult == DialogResult.Yes)
                    {
                        // UseShellExecute lets the system open the .html file with its associated
                        // program.
                        System.Diagnostics.Process prc = new System.Diagnostics.Process();
                        prc.StartInfo.UseShellExecute = true;
                        prc.StartInfo.FileName = SvdFileDialog.FileName;
                        prc.StartInfo.WindowStyle = System.Diagnostics.ProcessWindowStyle.Normal;

                        // With the debug setting on, the process details are passed to the main
                        // form before the process starts.
                        if (ConfigManager.ConfigManager.DefaultUsr.ReadConfigInt("Global.Debug_DisplayStartedProcess", 0) != 0)
                            Program.MainForm.DiagnoseStartProcess(prc, "PastCompileView::SaveWindowButton_Click");

                        // Failure to start the associated program raises Win32Exception, which
                        // only shows a message. The saved file is kept.
                        try
                        {
                            prc.Start();
                        }
                        catch (System.ComponentModel.Win32Exception ex)
                        {
                            MessageBox.Show(Program.MainForm, String.Format(CPDevShared.StartProcessWin32ExMsg, prc.StartInfo.FileName, ex.Message),
                                String.Format(CPDevShared.gCPDevConstErrConf, ConfigManager.ConfigManager.ROM.gCPDevRootConstFriendlyName),
                                MessageBoxButtons.OK, MessageBoxIcon.Error);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Runs whenever the window is activated, so a .dcp file rewritten by another compile is
        /// picked up when the user returns to the window.
        /// </summary>
        private void PastCompileView_MdiChildActivate(object sender, EventArgs e)
        {
            CheckForFileChanging();
        }

        /// <summary>
        /// Reloads the report when the .dcp file's creation or last-write time differs from the
        /// values stored at the last load. Before any load has set ShowedFileName, it does nothing.
        /// </summary>
        public void CheckForFileChanging()
        {
            if (String.IsNullOrEmpty(ShowedFileName))
                return;

            DateTime newLastFileCreatedChecker = System.IO.File.GetCreationTime(ShowedFileName);
            DateTime newLastFileWrittenChecker = System.IO.File.GetLastWriteTime(ShowedFileName);
            if ((this.LastFileCreated != newLastFileCreatedChecker) || (this.LastFileWritten != newLastFileWrittenChecker))
                RefreshContentItem();
        }

        /// <summary>
        /// Sorts the address columns by their first number instead of as text, so "20" comes before
        /// "100". Cells with no digits, such as category names, count as -1 and sort first. Other
        /// columns keep the grid's default comparison.
        /// </summary>
        private void dgvVariablesList_SortCompare(object sender, DataGridViewSortCompareEventArgs e)
        {
            if (e.Column == this.dgvcVarLocIndex || e.Column == this.dgvcModbusSMC || e.Column == this.dgvcModbusIntouch)
            {
                Int32 st;
                if (!Int32.TryParse(LeadingNumber(e.CellValue1), out st))
                    st = -1;

                Int32 nd;
                if (!Int32.TryParse(LeadingNumber(e.CellValue2), out nd))
                    nd = -1;

                if (st < nd)
                    e.SortResult = -1;
                else
                    if (st == nd)
                        e.SortResult = 0;
                    else
                        e.SortResult = 1;

                e.Handled = true;
            }
            else
                e.Handled = false;
        }

        /// <summary>
        /// Returns the first run of digits in the cell text, or an empty string when there is none.
        /// "! 4010 - x" gives "4010", and "7004, 7005" gives "7004".
        /// </summary>
        static String LeadingNumber(Object CellValue)
        {
            return System.Text.RegularExpressions.Regex.Match(Convert.ToString(CellValue), @"\d+").Value;
        }

        /// <summary>
        /// Convenience overload that drops the extra output array.
        /// </summary>
        public Boolean CalcVariableAddresses(Int32 Address, Int32 Size, out String SMCAdress, out String MBAdress)
        {
            String[] UserInfo;
            return CalcVariableAddresses(Address, Size, out SMCAdress, out MBAdress, out UserInfo);
        }

        /// <summary>
        /// Turns a byte address and size into the two address strings shown in the grid. The result
        /// is false when the size is not 1, 2 or 4, or the address is misaligned for its size.
        /// Misaligned results keep their numbers but are wrapped as "! n - msg_c304".
        /// </summary>
        public Boolean CalcVariableAddresses(Int32 Address, Int32 Size, out String SMCAdress, out String MBAdress, out String[] CustomVariables)
        {
            Int32 calcedAddr;
            Boolean isValidAddr = true;                                 //Domyslnie wszytsko po ok

            switch (Size)
            {
                // Single bytes map one to one. Address 10 gives 10 and 40011.
                case 1:
                    calcedAddr = Address;
                    SMCAdress = Convert.ToString(calcedAddr, 10);             //Muszę to tak robić, bo przy bocie -2 = 0xFFFE zamias 65534
                    MBAdress = String.Format("{0}", calcedAddr + 40001);
                    break;
                case 2:
                    // Two-byte values use one register per two bytes above 4000. Address 20 gives
                    // 4010 and 44011. Odd address 21 also divides down to 4010 but is marked as
                    // misaligned.
                    calcedAddr = (Address / 2) + 4000;
                    SMCAdress = Convert.ToString(calcedAddr, 10);             //Muszę to tak robić, bo przy bocie -2 = 0xFFFE zamias 65534
                    MBAdress = String.Format("{0}", calcedAddr + 40001);

                    if ((Address & 0x0001) != 0)                        //Jezeli ostatni bit jest ustawiony to znaczy, że adres jest nieparzysty
                    {
                        SMCAdress = String.Format("! {0} - {1}", SMCAdress, CPDevShared.msg_c304);
                        MBAdress = String.Format("! {0} - {1}", MBAdress, CPDevShared.msg_c304);
                        isValidAddr = false;
                    }

                    break;
                case 4:
                    // Four-byte values take two consecutive registers above 7000. Address 8 gives
                    // "7004, 7005" and "47005, 47006". Address 6 gives 7003 but is marked because
                    // it is not a multiple of 4.
                    calcedAddr = (Address / 2) + 7000;
                    SMCAdress = String.Format("{0}, {1}", calcedAddr, calcedAddr + 1);
                    MBAdress = String.Format("{0}, {1}", calcedAddr + 40001, calcedAddr + 40002);

                    if ((Address % 4) != 0)                             //Jezeli liczba nei jest podzielna przez 4
                    {
                        SMCAdress = String.Format("! {0} - {1}", SMCAdress, CPDevShared.msg_c304);
                        MBAdress = String.Format("! {0} - {1}", MBAdress, CPDevShared.msg_c304);
                        isValidAddr = false;
                    }

                    break;
                default:
                    // Any other size, including 8-byte types and the 0 size of unknown array
                    // elements, gets the same text in both columns.
                    SMCAdress = MBAdress = String.Format("Variable size: {0} not supported. ", Size);
                    isValidAddr = false;
                    break;
            }

            // CustomVariables is set to null on every path.
            CustomVariables = null;
            return isValidAddr;
        }
        #endregion Event handlers

        #region Fields and Properties
        /// <summary>
        /// Project the report was built from. RefreshContentItem needs it for the file location,
        /// packages and memory limits, and the save dialog needs it for its default file name.
        /// </summary>
        public CPD_Project MasterDocument;
        /// <summary>
        /// Set in LoadDataFromMaster, and not read anywhere else in this class.
        /// </summary>
        public CPD_Objs ShowingElement;

        /// <summary>
        /// Timestamps of the .dcp file taken at the last successful XML load, for comparison in
        /// CheckForFileChanging.
        /// </summary>
        DateTime LastFileCreated, LastFileWritten;
        /// <summary>
        /// Path of the .dcp file the report was last read from. It stays null until a refresh gets
        /// far enough to work out the path.
        /// </summary>
        String ShowedFileName;
        #endregion Fields and Properties

        #region Interfaces
        #region ProjectStateChanged Members

        /// <summary>
        /// Called after a recompile. It reloads the report only if the .dcp file's timestamps have
        /// changed.
        /// </summary>
        public void NotifyProjectRecompiled(Object project)
        {
            CheckForFileChanging();
        }

        #endregion
        #endregion Interfaces

        #region Windows Form Designer generated code
        /// <summary>
        /// Holds the designer's disposable components, which Dispose releases.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Releases the designer's components only on an explicit dispose, then lets the base class
        /// finish.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates and lays out the controls and wires up the click, sort and activation handlers.
        /// The optional variable columns read their Visible state from the same settings as
        /// NotifyUserConfigurationChanged. The order of the variable grid's columns is the order
        /// the row arrays in RefreshContentItem and UnfoldType rely on.
        /// </summary>
        private void InitializeComponent()
        {
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            this.ReportCompiledProject = new System.Windows.Forms.Label();
            this.dataGridViewTextBoxColumn1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn2 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.SvdFileDialog = new System.Windows.Forms.SaveFileDialog();
            this.ButtonPanel = new System.Windows.Forms.Panel();
            this.SaveWindowButton = new System.Windows.Forms.Button();
            this.RefreshWindowButton = new System.Windows.Forms.Button();
            this.CloseWindowButton = new System.Windows.Forms.Button();
            this.gbTaskSpaceInfo = new System.Windows.Forms.GroupBox();
            this.dgvTaskView = new System.Windows.Forms.DataGridView();
            this.dgvcTaskName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dgvcFTaskName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dgvcTaskType = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dgvcTaskCycle = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.gbAreaInfo = new System.Windows.Forms.GroupBox();
            this.tlPanel2 = new System.Windows.Forms.TableLayoutPanel();
            this.PercDataAreaUsedValue = new System.Windows.Forms.TextBox();
            this.CodeAreaUsedValue = new System.Windows.Forms.TextBox();
            this.DataAreaUsedSpace = new System.Windows.Forms.Label();
            this.DataAreaUsedValue = new System.Windows.Forms.TextBox();
            this.CodeAreaUsedSpace = new System.Windows.Forms.Label();
            this.PercCodeAreaUsedSpace = new System.Windows.Forms.Label();
            this.PercDataAreaUsedSpace = new System.Windows.Forms.Label();
            this.PercCodeAreaUsedValue = new System.Windows.Forms.TextBox();
            this.scMainSpliter1 = new System.Windows.Forms.SplitContainer();
            this.gbStdProjectInfo = new System.Windows.Forms.GroupBox();
            this.lvProjectInfo = new System.Windows.Forms.ListView();
            this.chNameItem = new System.Windows.Forms.ColumnHeader();
            this.chValueItem = new System.Windows.Forms.ColumnHeader();
            this.gbVarListOpaq = new System.Windows.Forms.GroupBox();
            this.dgvVariablesList = new System.Windows.Forms.DataGridView();
            this.dgvcVarName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dgvcFVarName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dgvcVarLocIndex = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dgvcVarSize = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dgvcVarType = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dgvcModbusSMC = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dgvcModbusIntouch = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dgvCommentOnVar = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ButtonPanel.SuspendLayout();
            this.gbTaskSpaceInfo.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgvTaskView)).BeginInit();
            this.gbAreaInfo.SuspendLayout();
            this.tlPanel2.SuspendLayout();
            this.scMainSpliter1.Panel1.SuspendLayout();
            this.scMainSpliter1.Panel2.SuspendLayout();
            this.scMainSpliter1.SuspendLayout();
            this.gbStdProjectInfo.SuspendLayout();
            this.gbVarListOpaq.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgvVariablesList)).BeginInit();
            this.SuspendLayout();
            // 
            // ReportCompiledProject
            // 
            this.ReportCompiledProject.BackColor = System.Drawing.SystemColors.Highlight;
            this.ReportCompiledProject.Dock = System.Windows.Forms.DockStyle.Top;
            this.ReportCompiledProject.Font = new System.Drawing.Font("Verdana", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.ReportCompiledProject.ForeColor = System.Drawing.SystemColors.HighlightText;
            this.ReportCompiledProject.Location = new System.Drawing.Point(0, 0);
            this.ReportCompiledProject.Name = "ReportCompiledProject";
            this.ReportCompiledProject.Size = new System.Drawing.Size(603, 27);
            this.ReportCompiledProject.TabIndex = 8;
            this.ReportCompiledProject.Text = "Raport projektu";
            this.ReportCompiledProject.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // dataGridViewTextBoxColumn1
            // 
            this.dataGridViewTextBoxColumn1.HeaderText = "Modbus SMC";
            this.dataGridViewTextBoxColumn1.Name = "dataGridViewTextBoxColumn1";
            this.dataGridViewTextBoxColumn1.ReadOnly = true;
            // 
            // dataGridViewTextBoxColumn2
            // 
            this.dataGridViewTextBoxColumn2.HeaderText = "Modbus INTOUCH";
            this.dataGridViewTextBoxColumn2.Name = "dataGridViewTextBoxColumn2";
            this.dataGridViewTextBoxColumn2.ReadOnly = true;
            this.dataGridViewTextBoxColumn2.Visible = false;
            this.dataGridViewTextBoxColumn2.Width = 120;
            // 
            // ButtonPanel
            // 
            this.ButtonPanel.Controls.Add(this.SaveWindowButton);
            this.ButtonPanel.Controls.Add(this.RefreshWindowButton);
            this.ButtonPanel.Controls.Add(this.CloseWindowButton);
            this.ButtonPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.ButtonPanel.Location = new System.Drawing.Point(0, 455);
            this.ButtonPanel.Name = "ButtonPanel";
            this.ButtonPanel.Size = new System.Drawing.Size(603, 41);
            this.ButtonPanel.TabIndex = 10;
            // 
            // SaveWindowButton
            // 
            this.SaveWindowButton.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.SaveWindowButton.Location = new System.Drawing.Point(249, 9);
            this.SaveWindowButton.Name = "SaveWindowButton";
            this.SaveWindowButton.Size = new System.Drawing.Size(105, 23);
            this.SaveWindowButton.TabIndex = 12;
            this.SaveWindowButton.Text = "Zapisz do pliku...";
            this.SaveWindowButton.UseVisualStyleBackColor = true;
            this.SaveWindowButton.Click += new System.EventHandler(this.SaveWindowButton_Click);
            // 
            // RefreshWindowButton
            // 
            this.RefreshWindowButton.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.RefreshWindowButton.Location = new System.Drawing.Point(121, 9);
            this.RefreshWindowButton.Name = "RefreshWindowButton";
            this.RefreshWindowButton.Size = new System.Drawing.Size(75, 23);
            this.RefreshWindowButton.TabIndex = 10;
            this.RefreshWindowButton.Text = "Odœwie¿";
            this.RefreshWindowButton.UseVisualStyleBackColor = true;
            this.RefreshWindowButton.Click += new System.EventHandler(this.RefreshWindowButton_Click);
            // 
            // CloseWindowButton
            // 
            this.CloseWindowButton.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.CloseWindowButton.Location = new System.Drawing.Point(407, 9);
            this.CloseWindowButton.Name = "CloseWindowButton";
            this.CloseWindowButton.Size = new System.Drawing.Size(75, 23);
            this.CloseWindowButton.TabIndex = 11;
            this.CloseWindowButton.Text = "Zamknij";
            this.CloseWindowButton.UseVisualStyleBackColor = true;
            this.CloseWindowButton.Click += new System.EventHandler(this.CloseWindowButton_Click);
            // 
            // gbTaskSpaceInfo
            // 
            this.gbTaskSpaceInfo.Controls.Add(this.dgvTaskView);
            this.gbTaskSpaceInfo.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.gbTaskSpaceInfo.Location = new System.Drawing.Point(0, 336);
            this.gbTaskSpaceInfo.Name = "gbTaskSpaceInfo";
            this.gbTaskSpaceInfo.Size = new System.Drawing.Size(603, 119);
            this.gbTaskSpaceInfo.TabIndex = 11;
            this.gbTaskSpaceInfo.TabStop = false;
            this.gbTaskSpaceInfo.Text = "Lista zadañ sterownika";
            // 
            // dgvTaskView
            // 
            this.dgvTaskView.AllowUserToAddRows = false;
            this.dgvTaskView.AllowUserToDeleteRows = false;
            this.dgvTaskView.AllowUserToOrderColumns = true;
            this.dgvTaskView.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgvTaskView.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.dgvcTaskName,
            this.dgvcFTaskName,
            this.dgvcTaskType,
            this.dgvcTaskCycle});
            this.dgvTaskView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dgvTaskView.Location = new System.Drawing.Point(3, 16);
            this.dgvTaskView.Name = "dgvTaskView";
            this.dgvTaskView.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dgvTaskView.Size = new System.Drawing.Size(597, 100);
            this.dgvTaskView.StandardTab = true;
            this.dgvTaskView.TabIndex = 7;
            // 
            // dgvcTaskName
            // 
            this.dgvcTaskName.HeaderText = "Nazwa";
            this.dgvcTaskName.Name = "dgvcTaskName";
            this.dgvcTaskName.ReadOnly = true;
            // 
            // dgvcFTaskName
            // 
            this.dgvcFTaskName.HeaderText = "Pe³na Nazwa";
            this.dgvcFTaskName.Name = "dgvcFTaskName";
            this.dgvcFTaskName.ReadOnly = true;
            // 
            // dgvcTaskType
            // 
            this.dgvcTaskType.HeaderText = "Typ zadania";
            this.dgvcTaskType.Name = "dgvcTaskType";
            this.dgvcTaskType.ReadOnly = true;
            // 
            // dgvcTaskCycle
            // 
            dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            this.dgvcTaskCycle.DefaultCellStyle = dataGridViewCellStyle1;
            this.dgvcTaskCycle.HeaderText = "Czas cyklu";
            this.dgvcTaskCycle.Name = "dgvcTaskCycle";
            this.dgvcTaskCycle.ReadOnly = true;
            // 
            // gbAreaInfo
            // 
            this.gbAreaInfo.Controls.Add(this.tlPanel2);
            this.gbAreaInfo.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.gbAreaInfo.Location = new System.Drawing.Point(0, 257);
            this.gbAreaInfo.Name = "gbAreaInfo";
            this.gbAreaInfo.Size = new System.Drawing.Size(603, 79);
            this.gbAreaInfo.TabIndex = 12;
            this.gbAreaInfo.TabStop = false;
            this.gbAreaInfo.Text = "U¿ycie pamiêci";
            // 
            // tlPanel2
            // 
            this.tlPanel2.ColumnCount = 5;
            this.tlPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 25.33334F));
            this.tlPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 14F));
            this.tlPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 14.16667F));
            this.tlPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 32.83334F));
            this.tlPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 13.66667F));
            this.tlPanel2.Controls.Add(this.PercDataAreaUsedValue, 4, 1);
            this.tlPanel2.Controls.Add(this.CodeAreaUsedValue, 1, 0);
            this.tlPanel2.Controls.Add(this.DataAreaUsedSpace, 3, 0);
            this.tlPanel2.Controls.Add(this.DataAreaUsedValue, 4, 0);
            this.tlPanel2.Controls.Add(this.CodeAreaUsedSpace, 0, 0);
            this.tlPanel2.Controls.Add(this.PercCodeAreaUsedSpace, 0, 1);
            this.tlPanel2.Controls.Add(this.PercDataAreaUsedSpace, 3, 1);
            this.tlPanel2.Controls.Add(this.PercCodeAreaUsedValue, 1, 1);
            this.tlPanel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tlPanel2.Location = new System.Drawing.Point(3, 16);
            this.tlPanel2.Name = "tlPanel2";
            this.tlPanel2.RowCount = 2;
            this.tlPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tlPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tlPanel2.Size = new System.Drawing.Size(597, 60);
            this.tlPanel2.TabIndex = 11;
            // 
            // PercDataAreaUsedValue
            // 
            this.PercDataAreaUsedValue.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.PercDataAreaUsedValue.Location = new System.Drawing.Point(517, 35);
            this.PercDataAreaUsedValue.Name = "PercDataAreaUsedValue";
            this.PercDataAreaUsedValue.ReadOnly = true;
            this.PercDataAreaUsedValue.Size = new System.Drawing.Size(77, 20);
            this.PercDataAreaUsedValue.TabIndex = 12;
            // 
            // CodeAreaUsedValue
            // 
            this.CodeAreaUsedValue.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.CodeAreaUsedValue.Location = new System.Drawing.Point(154, 5);
            this.CodeAreaUsedValue.Name = "CodeAreaUsedValue";
            this.CodeAreaUsedValue.ReadOnly = true;
            this.CodeAreaUsedValue.Size = new System.Drawing.Size(77, 20);
            this.CodeAreaUsedValue.TabIndex = 7;
            // 
            // DataAreaUsedSpace
            // 
            this.DataAreaUsedSpace.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.DataAreaUsedSpace.AutoSize = true;
            this.DataAreaUsedSpace.Location = new System.Drawing.Point(356, 8);
            this.DataAreaUsedSpace.Name = "DataAreaUsedSpace";
            this.DataAreaUsedSpace.Size = new System.Drawing.Size(155, 13);
            this.DataAreaUsedSpace.TabIndex = 8;
            this.DataAreaUsedSpace.Text = "Zu¿ycie pamiêci danych (bajty):";
            // 
            // DataAreaUsedValue
            // 
            this.DataAreaUsedValue.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.DataAreaUsedValue.Location = new System.Drawing.Point(517, 5);
            this.DataAreaUsedValue.Name = "DataAreaUsedValue";
            this.DataAreaUsedValue.ReadOnly = true;
            this.DataAreaUsedValue.Size = new System.Drawing.Size(77, 20);
            this.DataAreaUsedValue.TabIndex = 9;
            // 
            // CodeAreaUsedSpace
            // 
            this.CodeAreaUsedSpace.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.CodeAreaUsedSpace.AutoSize = true;
            this.CodeAreaUsedSpace.Location = new System.Drawing.Point(3, 8);
            this.CodeAreaUsedSpace.Name = "CodeAreaUsedSpace";
            this.CodeAreaUsedSpace.Size = new System.Drawing.Size(144, 13);
            this.CodeAreaUsedSpace.TabIndex = 6;
            this.CodeAreaUsedSpace.Text = "Zu¿ycie pamiêci kodu (bajty):";
            // 
            // PercCodeAreaUsedSpace
            // 
            this.PercCodeAreaUsedSpace.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.PercCodeAreaUsedSpace.AutoSize = true;
            this.PercCodeAreaUsedSpace.Location = new System.Drawing.Point(3, 38);
            this.PercCodeAreaUsedSpace.Name = "PercCodeAreaUsedSpace";
            this.PercCodeAreaUsedSpace.Size = new System.Drawing.Size(130, 13);
            this.PercCodeAreaUsedSpace.TabIndex = 10;
            this.PercCodeAreaUsedSpace.Text = "Zu¿ycie pamiêci kodu (%):";
            // 
            // PercDataAreaUsedSpace
            // 
            this.PercDataAreaUsedSpace.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.PercDataAreaUsedSpace.AutoSize = true;
            this.PercDataAreaUsedSpace.Location = new System.Drawing.Point(370, 38);
            this.PercDataAreaUsedSpace.Name = "PercDataAreaUsedSpace";
            this.PercDataAreaUsedSpace.Size = new System.Drawing.Size(141, 13);
            this.PercDataAreaUsedSpace.TabIndex = 11;
            this.PercDataAreaUsedSpace.Text = "Zu¿ycie pamiêci danych (%):";
            // 
            // PercCodeAreaUsedValue
            // 
            this.PercCodeAreaUsedValue.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.PercCodeAreaUsedValue.Location = new System.Drawing.Point(154, 35);
            this.PercCodeAreaUsedValue.Name = "PercCodeAreaUsedValue";
            this.PercCodeAreaUsedValue.ReadOnly = true;
            this.PercCodeAreaUsedValue.Size = new System.Drawing.Size(77, 20);
            this.PercCodeAreaUsedValue.TabIndex = 13;
            // 
            // scMainSpliter1
            // 
            this.scMainSpliter1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.scMainSpliter1.Location = new System.Drawing.Point(0, 27);
            this.scMainSpliter1.Name = "scMainSpliter1";
            this.scMainSpliter1.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // scMainSpliter1.Panel1
            // 
            this.scMainSpliter1.Panel1.Controls.Add(this.gbStdProjectInfo);
            // 
            // scMainSpliter1.Panel2
            // 
            this.scMainSpliter1.Panel2.Controls.Add(this.gbVarListOpaq);
            this.scMainSpliter1.Size = new System.Drawing.Size(603, 230);
            this.scMainSpliter1.SplitterDistance = 90;
            this.scMainSpliter1.TabIndex = 14;
            // 
            // gbStdProjectInfo
            // 
            this.gbStdProjectInfo.Controls.Add(this.lvProjectInfo);
            this.gbStdProjectInfo.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gbStdProjectInfo.Location = new System.Drawing.Point(0, 0);
            this.gbStdProjectInfo.Name = "gbStdProjectInfo";
            this.gbStdProjectInfo.Size = new System.Drawing.Size(603, 90);
            this.gbStdProjectInfo.TabIndex = 1;
            this.gbStdProjectInfo.TabStop = false;
            this.gbStdProjectInfo.Text = "Informacje o projekcie";
            // 
            // lvProjectInfo
            // 
            this.lvProjectInfo.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.chNameItem,
            this.chValueItem});
            this.lvProjectInfo.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lvProjectInfo.FullRowSelect = true;
            this.lvProjectInfo.Location = new System.Drawing.Point(3, 16);
            this.lvProjectInfo.Name = "lvProjectInfo";
            this.lvProjectInfo.Size = new System.Drawing.Size(597, 71);
            this.lvProjectInfo.TabIndex = 0;
            this.lvProjectInfo.UseCompatibleStateImageBehavior = false;
            this.lvProjectInfo.View = System.Windows.Forms.View.Details;
            // 
            // chNameItem
            // 
            this.chNameItem.Text = "Nazwa w³aœciwoœci";
            // 
            // chValueItem
            // 
            this.chValueItem.Text = "Wartoœæ w³aœciwoœci";
            // 
            // gbVarListOpaq
            // 
            this.gbVarListOpaq.Controls.Add(this.dgvVariablesList);
            this.gbVarListOpaq.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gbVarListOpaq.Location = new System.Drawing.Point(0, 0);
            this.gbVarListOpaq.Name = "gbVarListOpaq";
            this.gbVarListOpaq.Size = new System.Drawing.Size(603, 136);
            this.gbVarListOpaq.TabIndex = 14;
            this.gbVarListOpaq.TabStop = false;
            this.gbVarListOpaq.Text = "Lista zmiennych po kompilacji";
            // 
            // dgvVariablesList
            // 
            this.dgvVariablesList.AllowUserToAddRows = false;
            this.dgvVariablesList.AllowUserToDeleteRows = false;
            this.dgvVariablesList.AllowUserToOrderColumns = true;
            this.dgvVariablesList.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgvVariablesList.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.dgvcVarName,
            this.dgvcFVarName,
            this.dgvcVarLocIndex,
            this.dgvcVarSize,
            this.dgvcVarType,
            this.dgvcModbusSMC,
            this.dgvcModbusIntouch,
            this.dgvCommentOnVar});
            this.dgvVariablesList.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dgvVariablesList.Location = new System.Drawing.Point(3, 16);
            this.dgvVariablesList.Name = "dgvVariablesList";
            this.dgvVariablesList.ReadOnly = true;
            this.dgvVariablesList.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dgvVariablesList.Size = new System.Drawing.Size(597, 117);
            this.dgvVariablesList.StandardTab = true;
            this.dgvVariablesList.TabIndex = 1;
            this.dgvVariablesList.SortCompare += new System.Windows.Forms.DataGridViewSortCompareEventHandler(this.dgvVariablesList_SortCompare);
            // 
            // dgvcVarName
            // 
            this.dgvcVarName.HeaderText = "Nazwa";
            this.dgvcVarName.Name = "dgvcVarName";
            this.dgvcVarName.ReadOnly = true;
            // 
            // dgvcFVarName
            // 
            this.dgvcFVarName.HeaderText = "Pe³na Nazwa";
            this.dgvcFVarName.Name = "dgvcFVarName";
            this.dgvcFVarName.ReadOnly = true;
            this.dgvcFVarName.Visible = ConfigManager.ConfigManager.DefaultUsr.ReadConfigInt("Global.ShowFullNameInReport", 1) != 0;
            // 
            // dgvcVarLocIndex
            // 
            this.dgvcVarLocIndex.HeaderText = "Adres";
            this.dgvcVarLocIndex.Name = "dgvcVarLocIndex";
            this.dgvcVarLocIndex.ReadOnly = true;
            // 
            // dgvcVarSize
            // 
            dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            this.dgvcVarSize.DefaultCellStyle = dataGridViewCellStyle2;
            this.dgvcVarSize.HeaderText = "Rozmiar";
            this.dgvcVarSize.Name = "dgvcVarSize";
            this.dgvcVarSize.ReadOnly = true;
            this.dgvcVarSize.Width = 50;
            // 
            // dgvcVarType
            // 
            this.dgvcVarType.HeaderText = "Typ";
            this.dgvcVarType.Name = "dgvcVarType";
            this.dgvcVarType.ReadOnly = true;
            // 
            // dgvcModbusSMC
            // 
            this.dgvcModbusSMC.HeaderText = "Modbus SMC";
            this.dgvcModbusSMC.Name = "dgvcModbusSMC";
            this.dgvcModbusSMC.ReadOnly = true;
            this.dgvcModbusSMC.Visible = ConfigManager.ConfigManager.DefaultUsr.ReadConfigInt("Global.ShowSMCModbusAddressInReport", 1) != 0;
            // 
            // dgvcModbusIntouch
            // 
            this.dgvcModbusIntouch.HeaderText = "Modbus INTOUCH";
            this.dgvcModbusIntouch.Name = "dgvcModbusIntouch";
            this.dgvcModbusIntouch.ReadOnly = true;
            this.dgvcModbusIntouch.Visible = ConfigManager.ConfigManager.DefaultUsr.ReadConfigInt("Global.ShowIntouchModbusAddressInReport", 0) != 0;
            this.dgvcModbusIntouch.Width = 120;
            // 
            // dgvCommentOnVar
            // 
            this.dgvCommentOnVar.HeaderText = "Komentarz";
            this.dgvCommentOnVar.Name = "dgvCommentOnVar";
            this.dgvCommentOnVar.ReadOnly = true;
            this.dgvCommentOnVar.Visible = ConfigManager.ConfigManager.DefaultUsr.ReadConfigInt("Global.ShowCommentInReport", 1) != 0;
            // 
            // PastCompileView
            // 
            this.ClientSize = new System.Drawing.Size(603, 496);
            this.Controls.Add(this.scMainSpliter1);
            this.Controls.Add(this.gbAreaInfo);
            this.Controls.Add(this.gbTaskSpaceInfo);
            this.Controls.Add(this.ButtonPanel);
            this.Controls.Add(this.ReportCompiledProject);
            this.Name = "PastCompileView";
            this.Activated += new System.EventHandler(this.PastCompileView_MdiChildActivate);
            this.ButtonPanel.ResumeLayout(false);
            this.gbTaskSpaceInfo.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dgvTaskView)).EndInit();
            this.gbAreaInfo.ResumeLayout(false);
            this.tlPanel2.ResumeLayout(false);
            this.tlPanel2.PerformLayout();
            this.scMainSpliter1.Panel1.ResumeLayout(false);
            this.scMainSpliter1.Panel2.ResumeLayout(false);
            this.scMainSpliter1.ResumeLayout(false);
            this.gbStdProjectInfo.ResumeLayout(false);
            this.gbVarListOpaq.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dgvVariablesList)).EndInit();
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.Label ReportCompiledProject;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn1;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn2;
        /// <summary>
        /// Its filter, default extension and file name are set again before each save.
        /// </summary>
        private System.Windows.Forms.SaveFileDialog SvdFileDialog;
        private System.Windows.Forms.Panel ButtonPanel;
        private System.Windows.Forms.Button SaveWindowButton;
        private System.Windows.Forms.Button RefreshWindowButton;
        private System.Windows.Forms.Button CloseWindowButton;
        private System.Windows.Forms.GroupBox gbTaskSpaceInfo;
        private System.Windows.Forms.DataGridView dgvTaskView;
        private System.Windows.Forms.DataGridViewTextBoxColumn dgvcTaskName;
        private System.Windows.Forms.DataGridViewTextBoxColumn dgvcFTaskName;
        private System.Windows.Forms.DataGridViewTextBoxColumn dgvcTaskType;
        private System.Windows.Forms.DataGridViewTextBoxColumn dgvcTaskCycle;
        private System.Windows.Forms.GroupBox gbAreaInfo;
        private System.Windows.Forms.TextBox DataAreaUsedValue;
        private System.Windows.Forms.Label DataAreaUsedSpace;
        private System.Windows.Forms.TextBox CodeAreaUsedValue;
        private System.Windows.Forms.Label CodeAreaUsedSpace;
        private System.Windows.Forms.SplitContainer scMainSpliter1;
        private System.Windows.Forms.GroupBox gbStdProjectInfo;
        private System.Windows.Forms.ListView lvProjectInfo;
        private System.Windows.Forms.ColumnHeader chNameItem;
        private System.Windows.Forms.ColumnHeader chValueItem;
        private System.Windows.Forms.GroupBox gbVarListOpaq;
        /// <summary>
        /// Rows are filled positionally in the column order set in InitializeComponent, and sorted
        /// through dgvVariablesList_SortCompare.
        /// </summary>
        private System.Windows.Forms.DataGridView dgvVariablesList;
        private System.Windows.Forms.TableLayoutPanel tlPanel2;
        private System.Windows.Forms.Label PercCodeAreaUsedSpace;
        private System.Windows.Forms.Label PercDataAreaUsedSpace;
        private System.Windows.Forms.TextBox PercDataAreaUsedValue;
        private System.Windows.Forms.TextBox PercCodeAreaUsedValue;
        private System.Windows.Forms.DataGridViewTextBoxColumn dgvcVarName;
        private System.Windows.Forms.DataGridViewTextBoxColumn dgvcFVarName;
        private System.Windows.Forms.DataGridViewTextBoxColumn dgvcVarLocIndex;
        private System.Windows.Forms.DataGridViewTextBoxColumn dgvcVarSize;
        private System.Windows.Forms.DataGridViewTextBoxColumn dgvcVarType;
        private System.Windows.Forms.DataGridViewTextBoxColumn dgvcModbusSMC;
        private System.Windows.Forms.DataGridViewTextBoxColumn dgvcModbusIntouch;
        private System.Windows.Forms.DataGridViewTextBoxColumn dgvCommentOnVar;
        #endregion
    }
}
