namespace CPDev
{
    partial class CPDevConfig
    {
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CPDevConfig));
            this.panel1 = new System.Windows.Forms.Panel();
            this.button2 = new System.Windows.Forms.Button();
            this.button1 = new System.Windows.Forms.Button();
            this.tabControl1 = new System.Windows.Forms.TabControl();
            this.tpDefaultsProj = new System.Windows.Forms.TabPage();
            this.gbDefLibraries = new System.Windows.Forms.GroupBox();
            this.DelLibItem = new System.Windows.Forms.Button();
            this.AddLibItem = new System.Windows.Forms.Button();
            this.cbUseAutoAddLibrary = new System.Windows.Forms.CheckBox();
            this.lbAutoAddLibs = new System.Windows.Forms.ListBox();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.button3 = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.textBox1 = new System.Windows.Forms.TextBox();
            this.tpEditors = new System.Windows.Forms.TabPage();
            this.gbAutoSave = new System.Windows.Forms.GroupBox();
            this.tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
            this.cbAutoSaveDuringCompilation = new System.Windows.Forms.CheckBox();
            this.cbSaveAllProjectsEveryMin = new System.Windows.Forms.CheckBox();
            this.tbAutoSaveMinutes = new System.Windows.Forms.TextBox();
            this.groupBox4 = new System.Windows.Forms.GroupBox();
            this.cbAutoSynEditItem = new System.Windows.Forms.CheckBox();
            this.cbAutoAllowEditCode = new System.Windows.Forms.CheckBox();
            this.cbAutoSyncNames = new System.Windows.Forms.CheckBox();
            this.cbAutoMakeDefST = new System.Windows.Forms.CheckBox();
            this.label8 = new System.Windows.Forms.Label();
            this.TypeSTEditor = new System.Windows.Forms.ListBox();
            this.tpColors = new System.Windows.Forms.TabPage();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.lbTokenTypes = new System.Windows.Forms.ListBox();
            this.TextAtribGB = new System.Windows.Forms.GroupBox();
            this.cbUnderl = new System.Windows.Forms.CheckBox();
            this.cbItalic = new System.Windows.Forms.CheckBox();
            this.cbBold = new System.Windows.Forms.CheckBox();
            this.gbDefOptGroupBox = new System.Windows.Forms.GroupBox();
            this.DefaultBChB = new System.Windows.Forms.CheckBox();
            this.DefaultFChB = new System.Windows.Forms.CheckBox();
            this.gbSTEdFontColor = new System.Windows.Forms.GroupBox();
            this.cbxFontColor = new System.Windows.Forms.ComboBox();
            this.NoneChBF = new System.Windows.Forms.CheckBox();
            this.DefChBF = new System.Windows.Forms.CheckBox();
            this.gbSTEdBgrColor = new System.Windows.Forms.GroupBox();
            this.cbxBgrColor = new System.Windows.Forms.ComboBox();
            this.NoneChBB = new System.Windows.Forms.CheckBox();
            this.DefChBB = new System.Windows.Forms.CheckBox();
            this.axSTCPD_Editor1 = new AxSTCPD_Edit.AxSTCPD_Editor();
            this.panel2 = new System.Windows.Forms.Panel();
            this.TabularEmulateSpace = new System.Windows.Forms.Label();
            this.TabularEmulateLabel = new System.Windows.Forms.Label();
            this.STColorTabSize = new System.Windows.Forms.TextBox();
            this.gbEditorOptions = new System.Windows.Forms.GroupBox();
            this.SelectAdvEditOpt = new System.Windows.Forms.Button();
            this.SelectFontBtn = new System.Windows.Forms.Button();
            this.tpUInterface = new System.Windows.Forms.TabPage();
            this.gbLastFileList = new System.Windows.Forms.GroupBox();
            this.cbFollowWithNewMessages = new System.Windows.Forms.CheckBox();
            this.cbVariableHexAddres = new System.Windows.Forms.CheckBox();
            this.cbVariableComment = new System.Windows.Forms.CheckBox();
            this.cbLogicalAddress = new System.Windows.Forms.CheckBox();
            this.cbPhysicalAddress = new System.Windows.Forms.CheckBox();
            this.ExpandVarLabel = new System.Windows.Forms.Label();
            this.cbShowTreeType = new System.Windows.Forms.CheckBox();
            this.cbUseDefaultMWSpec = new System.Windows.Forms.CheckBox();
            this.cbShouldAskToOpenReport = new System.Windows.Forms.CheckBox();
            this.cbClearRecentList = new System.Windows.Forms.CheckBox();
            this.cbUseBoldFontForCurrentProject = new System.Windows.Forms.CheckBox();
            this.RecentFileListEntries = new System.Windows.Forms.NumericUpDown();
            this.lsLastOpenFileText = new System.Windows.Forms.Label();
            this.tpCompiler = new System.Windows.Forms.TabPage();
            this.gbAdditionalColumns = new System.Windows.Forms.GroupBox();
            this.cbShowCommentOnVarColumn = new System.Windows.Forms.CheckBox();
            this.cbShowFullName = new System.Windows.Forms.CheckBox();
            this.cbShowINTOUCHColumninReport = new System.Windows.Forms.CheckBox();
            this.cbShowSMCColumninReport = new System.Windows.Forms.CheckBox();
            this.gbCompilerOptions = new System.Windows.Forms.GroupBox();
            this.flPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this.cbAlignGlobalDataToMultiplyItSize = new System.Windows.Forms.CheckBox();
            this.cbAlignLocalDataToMultiplyItSize = new System.Windows.Forms.CheckBox();
            this.cbEnableFenixilleOutput = new System.Windows.Forms.CheckBox();
            this.cbSkipBadPOUsInCompilation = new System.Windows.Forms.CheckBox();
            this.cbAllowCppCommentsInST = new System.Windows.Forms.CheckBox();
            this.cbAllowToUseNestedComments = new System.Windows.Forms.CheckBox();
            this.cbAllowForLocalVarsOutput = new System.Windows.Forms.CheckBox();
            this.cbGVCompabilityWithStd = new System.Windows.Forms.CheckBox();
            this.cbKeepIdentsInUpperCase = new System.Windows.Forms.CheckBox();
            this.cbUseDINTinsteadofINT = new System.Windows.Forms.CheckBox();
            this.cbDoNotCheckAllBlockInputs = new System.Windows.Forms.CheckBox();
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this.lblUseMaximumErrors = new System.Windows.Forms.Label();
            this.tbMaximumAmountOfErrors = new System.Windows.Forms.TextBox();
            this.cbAllowForBitAccess = new System.Windows.Forms.CheckBox();
            this.cbTakeTypeDeclarationFirst = new System.Windows.Forms.CheckBox();
            this.cbDeleteGlobalShadowVars = new System.Windows.Forms.CheckBox();
            this.cbUseOverlayMaps = new System.Windows.Forms.CheckBox();
            this.flOptimizationLevel = new System.Windows.Forms.FlowLayoutPanel();
            this.OptimizationLevelLabel = new System.Windows.Forms.Label();
            this.OptimizationLevelSpin = new System.Windows.Forms.NumericUpDown();
            this.flPanelCompilerDefaults = new System.Windows.Forms.FlowLayoutPanel();
            this.chkSetDefaultCompilerFlags = new System.Windows.Forms.CheckBox();
            this.bResetCompilerDefaults = new System.Windows.Forms.Button();
            this.tpDebugInfo = new System.Windows.Forms.TabPage();
            this.gbDCPContents = new System.Windows.Forms.GroupBox();
            this.flPanel2 = new System.Windows.Forms.FlowLayoutPanel();
            this.cbDCPRemoveVMASM = new System.Windows.Forms.CheckBox();
            this.cbDCPIncludeSourceInfo = new System.Windows.Forms.CheckBox();
            this.cbDCPIncludeSourceQuotation = new System.Windows.Forms.CheckBox();
            this.flowLayoutPanel2 = new System.Windows.Forms.FlowLayoutPanel();
            this.chkSetDefaultDebugFlags = new System.Windows.Forms.CheckBox();
            this.bResetDebugDefaults = new System.Windows.Forms.Button();
            this.tpHelpConfig = new System.Windows.Forms.TabPage();
            this.rbUseShellExecAsHelpDisp = new System.Windows.Forms.RadioButton();
            this.rbUseAdobeReaderAsHelpDisp = new System.Windows.Forms.RadioButton();
            this.rbUseSumatraAsHelpDisp = new System.Windows.Forms.RadioButton();
            this.lSumatraExecutable = new System.Windows.Forms.Label();
            this.lHelpPathRoot = new System.Windows.Forms.Label();
            this.textBox3 = new System.Windows.Forms.TextBox();
            this.chDisplayHelpAsMDI = new System.Windows.Forms.CheckBox();
            this.textBox2 = new System.Windows.Forms.TextBox();
            this.tabPagePrinter = new System.Windows.Forms.TabPage();
            this.domainUpDownMarginBottom = new System.Windows.Forms.DomainUpDown();
            this.domainUpDownMarginTop = new System.Windows.Forms.DomainUpDown();
            this.domainUpDownMarginRight = new System.Windows.Forms.DomainUpDown();
            this.domainUpDownMarginLeft = new System.Windows.Forms.DomainUpDown();
            this.checkBoxIsUpdate = new System.Windows.Forms.CheckBox();
            this.groupBox7 = new System.Windows.Forms.GroupBox();
            this.label9 = new System.Windows.Forms.Label();
            this.numericUpDownUserScale = new System.Windows.Forms.NumericUpDown();
            this.comboBoxFitType = new System.Windows.Forms.ComboBox();
            this.checkBoxIsTable = new System.Windows.Forms.CheckBox();
            this.groupBox5 = new System.Windows.Forms.GroupBox();
            this.comboBoxPaperSize = new System.Windows.Forms.ComboBox();
            this.label6 = new System.Windows.Forms.Label();
            this.radioButtonLandscape = new System.Windows.Forms.RadioButton();
            this.radioButtonPortrait = new System.Windows.Forms.RadioButton();
            this.groupBox6 = new System.Windows.Forms.GroupBox();
            this.checkBoxIsTitle = new System.Windows.Forms.CheckBox();
            this.checkBoxIsVersion = new System.Windows.Forms.CheckBox();
            this.checkBoxIsPou = new System.Windows.Forms.CheckBox();
            this.checkBoxIsAuthor = new System.Windows.Forms.CheckBox();
            this.checkBoxIsCompany = new System.Windows.Forms.CheckBox();
            this.checkBoxIsDate = new System.Windows.Forms.CheckBox();
            this.checkBoxIsPageNumber = new System.Windows.Forms.CheckBox();
            this.checkBoxIsProject = new System.Windows.Forms.CheckBox();
            this.checkBoxIsFilename = new System.Windows.Forms.CheckBox();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.numericUpDownMarginBottom = new System.Windows.Forms.NumericUpDown();
            this.label2 = new System.Windows.Forms.Label();
            this.numericUpDownMarginTop = new System.Windows.Forms.NumericUpDown();
            this.numericUpDownPadding = new System.Windows.Forms.NumericUpDown();
            this.numericUpDownMarginRight = new System.Windows.Forms.NumericUpDown();
            this.numericUpDownMarginLeft = new System.Windows.Forms.NumericUpDown();
            this.label18 = new System.Windows.Forms.Label();
            this.label15 = new System.Windows.Forms.Label();
            this.label17 = new System.Windows.Forms.Label();
            this.label16 = new System.Windows.Forms.Label();
            this.checkBoxIsBoder = new System.Windows.Forms.CheckBox();
            this.colorDialog1 = new System.Windows.Forms.ColorDialog();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.panel1.SuspendLayout();
            this.tabControl1.SuspendLayout();
            this.tpDefaultsProj.SuspendLayout();
            this.gbDefLibraries.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.tpEditors.SuspendLayout();
            this.gbAutoSave.SuspendLayout();
            this.tableLayoutPanel2.SuspendLayout();
            this.groupBox4.SuspendLayout();
            this.tpColors.SuspendLayout();
            this.groupBox3.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            this.TextAtribGB.SuspendLayout();
            this.gbDefOptGroupBox.SuspendLayout();
            this.gbSTEdFontColor.SuspendLayout();
            this.gbSTEdBgrColor.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.axSTCPD_Editor1)).BeginInit();
            this.panel2.SuspendLayout();
            this.gbEditorOptions.SuspendLayout();
            this.tpUInterface.SuspendLayout();
            this.gbLastFileList.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.RecentFileListEntries)).BeginInit();
            this.tpCompiler.SuspendLayout();
            this.gbAdditionalColumns.SuspendLayout();
            this.gbCompilerOptions.SuspendLayout();
            this.flPanel1.SuspendLayout();
            this.flowLayoutPanel1.SuspendLayout();
            this.flOptimizationLevel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.OptimizationLevelSpin)).BeginInit();
            this.flPanelCompilerDefaults.SuspendLayout();
            this.tpDebugInfo.SuspendLayout();
            this.gbDCPContents.SuspendLayout();
            this.flPanel2.SuspendLayout();
            this.flowLayoutPanel2.SuspendLayout();
            this.tpHelpConfig.SuspendLayout();
            this.tabPagePrinter.SuspendLayout();
            this.groupBox7.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownUserScale)).BeginInit();
            this.groupBox5.SuspendLayout();
            this.groupBox6.SuspendLayout();
            this.groupBox2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownMarginBottom)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownMarginTop)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownPadding)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownMarginRight)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownMarginLeft)).BeginInit();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.button2);
            this.panel1.Controls.Add(this.button1);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panel1.Location = new System.Drawing.Point(0, 381);
            this.panel1.Margin = new System.Windows.Forms.Padding(4);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(837, 52);
            this.panel1.TabIndex = 1;
            // 
            // button2
            // 
            this.button2.Anchor = ((System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Bottom));
            this.button2.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.button2.Location = new System.Drawing.Point(469, 10);
            this.button2.Margin = new System.Windows.Forms.Padding(4);
            this.button2.Name = "button2";
            this.button2.Size = new System.Drawing.Size(128, 32);
            this.button2.TabIndex = 8;
            this.button2.Text = "Anuluj";
            this.button2.UseVisualStyleBackColor = true;
            this.button2.Click += new System.EventHandler(this.button2_Click);
            // 
            // button1
            // 
            this.button1.Anchor = ((System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Bottom));
            this.button1.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.button1.Location = new System.Drawing.Point(241, 10);
            this.button1.Margin = new System.Windows.Forms.Padding(4);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(128, 32);
            this.button1.TabIndex = 7;
            this.button1.Text = "OK";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new System.EventHandler(this.button1_Click);
            // 
            // tabControl1
            // 
            this.tabControl1.Controls.Add(this.tpDefaultsProj);
            this.tabControl1.Controls.Add(this.tpEditors);
            this.tabControl1.Controls.Add(this.tpColors);
            this.tabControl1.Controls.Add(this.tpUInterface);
            this.tabControl1.Controls.Add(this.tpCompiler);
            this.tabControl1.Controls.Add(this.tpDebugInfo);
            this.tabControl1.Controls.Add(this.tpHelpConfig);
            this.tabControl1.Controls.Add(this.tabPagePrinter);
            this.tabControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabControl1.Location = new System.Drawing.Point(0, 0);
            this.tabControl1.Margin = new System.Windows.Forms.Padding(4);
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            this.tabControl1.Size = new System.Drawing.Size(837, 381);
            this.tabControl1.TabIndex = 0;
            // 
            // tpDefaultsProj
            // 
            this.tpDefaultsProj.Controls.Add(this.gbDefLibraries);
            this.tpDefaultsProj.Controls.Add(this.groupBox1);
            this.tpDefaultsProj.Location = new System.Drawing.Point(4, 25);
            this.tpDefaultsProj.Margin = new System.Windows.Forms.Padding(4);
            this.tpDefaultsProj.Name = "tpDefaultsProj";
            this.tpDefaultsProj.Padding = new System.Windows.Forms.Padding(4);
            this.tpDefaultsProj.Size = new System.Drawing.Size(829, 352);
            this.tpDefaultsProj.TabIndex = 5;
            this.tpDefaultsProj.Text = "Projekty";
            this.tpDefaultsProj.UseVisualStyleBackColor = true;
            // 
            // gbDefLibraries
            // 
            this.gbDefLibraries.Controls.Add(this.DelLibItem);
            this.gbDefLibraries.Controls.Add(this.AddLibItem);
            this.gbDefLibraries.Controls.Add(this.cbUseAutoAddLibrary);
            this.gbDefLibraries.Controls.Add(this.lbAutoAddLibs);
            this.gbDefLibraries.Dock = System.Windows.Forms.DockStyle.Top;
            this.gbDefLibraries.Location = new System.Drawing.Point(4, 154);
            this.gbDefLibraries.Margin = new System.Windows.Forms.Padding(4);
            this.gbDefLibraries.Name = "gbDefLibraries";
            this.gbDefLibraries.Padding = new System.Windows.Forms.Padding(4);
            this.gbDefLibraries.Size = new System.Drawing.Size(821, 148);
            this.gbDefLibraries.TabIndex = 1;
            this.gbDefLibraries.TabStop = false;
            this.gbDefLibraries.Text = "Domyœlne biblioteki";
            // 
            // DelLibItem
            // 
            this.DelLibItem.Location = new System.Drawing.Point(724, 108);
            this.DelLibItem.Margin = new System.Windows.Forms.Padding(4);
            this.DelLibItem.Name = "DelLibItem";
            this.DelLibItem.Size = new System.Drawing.Size(28, 27);
            this.DelLibItem.TabIndex = 3;
            this.DelLibItem.Text = "-";
            this.DelLibItem.UseVisualStyleBackColor = true;
            this.DelLibItem.Click += new System.EventHandler(this.DelLibItem_Click);
            // 
            // AddLibItem
            // 
            this.AddLibItem.Location = new System.Drawing.Point(724, 23);
            this.AddLibItem.Margin = new System.Windows.Forms.Padding(4);
            this.AddLibItem.Name = "AddLibItem";
            this.AddLibItem.Size = new System.Drawing.Size(28, 27);
            this.AddLibItem.TabIndex = 2;
            this.AddLibItem.Text = "+";
            this.AddLibItem.UseVisualStyleBackColor = true;
            this.AddLibItem.Click += new System.EventHandler(this.AddLibItem_Click);
            // 
            // cbUseAutoAddLibrary
            // 
            this.cbUseAutoAddLibrary.AutoSize = true;
            this.cbUseAutoAddLibrary.CheckAlign = System.Drawing.ContentAlignment.TopCenter;
            this.cbUseAutoAddLibrary.Checked = true;
            this.cbUseAutoAddLibrary.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbUseAutoAddLibrary.Location = new System.Drawing.Point(8, 38);
            this.cbUseAutoAddLibrary.Margin = new System.Windows.Forms.Padding(4);
            this.cbUseAutoAddLibrary.Name = "cbUseAutoAddLibrary";
            this.cbUseAutoAddLibrary.Size = new System.Drawing.Size(133, 66);
            this.cbUseAutoAddLibrary.TabIndex = 0;
            this.cbUseAutoAddLibrary.Text = "Importuj wybrane\r\nbiblioteki do nowych\r\nprojektów:";
            this.cbUseAutoAddLibrary.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.cbUseAutoAddLibrary.UseVisualStyleBackColor = true;
            // 
            // lbAutoAddLibs
            // 
            this.lbAutoAddLibs.FormattingEnabled = true;
            this.lbAutoAddLibs.ItemHeight = 16;
            this.lbAutoAddLibs.Location = new System.Drawing.Point(161, 18);
            this.lbAutoAddLibs.Margin = new System.Windows.Forms.Padding(4);
            this.lbAutoAddLibs.Name = "lbAutoAddLibs";
            this.lbAutoAddLibs.SelectionMode = System.Windows.Forms.SelectionMode.MultiExtended;
            this.lbAutoAddLibs.Size = new System.Drawing.Size(553, 116);
            this.lbAutoAddLibs.TabIndex = 1;
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.button3);
            this.groupBox1.Controls.Add(this.label1);
            this.groupBox1.Controls.Add(this.textBox1);
            this.groupBox1.Dock = System.Windows.Forms.DockStyle.Top;
            this.groupBox1.Location = new System.Drawing.Point(4, 4);
            this.groupBox1.Margin = new System.Windows.Forms.Padding(4);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Padding = new System.Windows.Forms.Padding(4);
            this.groupBox1.Size = new System.Drawing.Size(821, 150);
            this.groupBox1.TabIndex = 0;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Ustawienia ogólne";
            // 
            // button3
            // 
            this.button3.Location = new System.Drawing.Point(724, 50);
            this.button3.Margin = new System.Windows.Forms.Padding(4);
            this.button3.Name = "button3";
            this.button3.Size = new System.Drawing.Size(44, 28);
            this.button3.TabIndex = 2;
            this.button3.Text = "...";
            this.button3.UseVisualStyleBackColor = true;
            this.button3.Click += new System.EventHandler(this.button3_Click);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(39, 30);
            this.label1.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(284, 16);
            this.label1.TabIndex = 0;
            this.label1.Text = "Domyœlny plik specyfikacji Maszyny Wirtualnej";
            // 
            // textBox1
            // 
            this.textBox1.Location = new System.Drawing.Point(43, 54);
            this.textBox1.Margin = new System.Windows.Forms.Padding(4);
            this.textBox1.Name = "textBox1";
            this.textBox1.Size = new System.Drawing.Size(672, 22);
            this.textBox1.TabIndex = 1;
            // 
            // tpEditors
            // 
            this.tpEditors.Controls.Add(this.gbAutoSave);
            this.tpEditors.Controls.Add(this.groupBox4);
            this.tpEditors.Location = new System.Drawing.Point(4, 25);
            this.tpEditors.Margin = new System.Windows.Forms.Padding(4);
            this.tpEditors.Name = "tpEditors";
            this.tpEditors.Padding = new System.Windows.Forms.Padding(4);
            this.tpEditors.Size = new System.Drawing.Size(829, 352);
            this.tpEditors.TabIndex = 1;
            this.tpEditors.Text = "Edycyjne";
            this.tpEditors.UseVisualStyleBackColor = true;
            // 
            // gbAutoSave
            // 
            this.gbAutoSave.Controls.Add(this.tableLayoutPanel2);
            this.gbAutoSave.Dock = System.Windows.Forms.DockStyle.Top;
            this.gbAutoSave.Location = new System.Drawing.Point(4, 162);
            this.gbAutoSave.Margin = new System.Windows.Forms.Padding(4);
            this.gbAutoSave.Name = "gbAutoSave";
            this.gbAutoSave.Padding = new System.Windows.Forms.Padding(4);
            this.gbAutoSave.Size = new System.Drawing.Size(821, 90);
            this.gbAutoSave.TabIndex = 1;
            this.gbAutoSave.TabStop = false;
            this.gbAutoSave.Text = "Automatyczne zapisywanie";
            // 
            // tableLayoutPanel2
            // 
            this.tableLayoutPanel2.ColumnCount = 2;
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 52.96053F));
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 47.03947F));
            this.tableLayoutPanel2.Controls.Add(this.cbAutoSaveDuringCompilation, 0, 0);
            this.tableLayoutPanel2.Controls.Add(this.cbSaveAllProjectsEveryMin, 0, 1);
            this.tableLayoutPanel2.Controls.Add(this.tbAutoSaveMinutes, 1, 1);
            this.tableLayoutPanel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel2.Location = new System.Drawing.Point(4, 19);
            this.tableLayoutPanel2.Margin = new System.Windows.Forms.Padding(4);
            this.tableLayoutPanel2.Name = "tableLayoutPanel2";
            this.tableLayoutPanel2.RowCount = 2;
            this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel2.Size = new System.Drawing.Size(813, 67);
            this.tableLayoutPanel2.TabIndex = 2;
            // 
            // cbAutoSaveDuringCompilation
            // 
            this.cbAutoSaveDuringCompilation.AutoSize = true;
            this.tableLayoutPanel2.SetColumnSpan(this.cbAutoSaveDuringCompilation, 2);
            this.cbAutoSaveDuringCompilation.Location = new System.Drawing.Point(4, 4);
            this.cbAutoSaveDuringCompilation.Margin = new System.Windows.Forms.Padding(4);
            this.cbAutoSaveDuringCompilation.Name = "cbAutoSaveDuringCompilation";
            this.cbAutoSaveDuringCompilation.Size = new System.Drawing.Size(309, 20);
            this.cbAutoSaveDuringCompilation.TabIndex = 0;
            this.cbAutoSaveDuringCompilation.Text = "Automatycznie zapisuj projekt przed kompilacj¹";
            this.cbAutoSaveDuringCompilation.UseVisualStyleBackColor = true;
            // 
            // cbSaveAllProjectsEveryMin
            // 
            this.cbSaveAllProjectsEveryMin.AutoSize = true;
            this.cbSaveAllProjectsEveryMin.Checked = true;
            this.cbSaveAllProjectsEveryMin.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbSaveAllProjectsEveryMin.Location = new System.Drawing.Point(4, 37);
            this.cbSaveAllProjectsEveryMin.Margin = new System.Windows.Forms.Padding(4);
            this.cbSaveAllProjectsEveryMin.Name = "cbSaveAllProjectsEveryMin";
            this.cbSaveAllProjectsEveryMin.Size = new System.Drawing.Size(387, 20);
            this.cbSaveAllProjectsEveryMin.TabIndex = 1;
            this.cbSaveAllProjectsEveryMin.Text = "Automatycznie zapisuj projekty po nastêpuj¹cej liczbie minut:";
            this.cbSaveAllProjectsEveryMin.UseVisualStyleBackColor = true;
            // 
            // tbAutoSaveMinutes
            // 
            this.tbAutoSaveMinutes.Location = new System.Drawing.Point(434, 37);
            this.tbAutoSaveMinutes.Margin = new System.Windows.Forms.Padding(4);
            this.tbAutoSaveMinutes.Name = "tbAutoSaveMinutes";
            this.tbAutoSaveMinutes.Size = new System.Drawing.Size(59, 22);
            this.tbAutoSaveMinutes.TabIndex = 2;
            // 
            // groupBox4
            // 
            this.groupBox4.Controls.Add(this.cbAutoSynEditItem);
            this.groupBox4.Controls.Add(this.cbAutoAllowEditCode);
            this.groupBox4.Controls.Add(this.cbAutoSyncNames);
            this.groupBox4.Controls.Add(this.cbAutoMakeDefST);
            this.groupBox4.Controls.Add(this.label8);
            this.groupBox4.Controls.Add(this.TypeSTEditor);
            this.groupBox4.Dock = System.Windows.Forms.DockStyle.Top;
            this.groupBox4.Location = new System.Drawing.Point(4, 4);
            this.groupBox4.Margin = new System.Windows.Forms.Padding(4);
            this.groupBox4.Name = "groupBox4";
            this.groupBox4.Padding = new System.Windows.Forms.Padding(4);
            this.groupBox4.Size = new System.Drawing.Size(821, 158);
            this.groupBox4.TabIndex = 0;
            this.groupBox4.TabStop = false;
            this.groupBox4.Text = "Edytor jêzyka ST";
            // 
            // cbAutoSynEditItem
            // 
            this.cbAutoSynEditItem.AutoSize = true;
            this.cbAutoSynEditItem.Checked = true;
            this.cbAutoSynEditItem.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbAutoSynEditItem.Location = new System.Drawing.Point(361, 123);
            this.cbAutoSynEditItem.Margin = new System.Windows.Forms.Padding(4);
            this.cbAutoSynEditItem.Name = "cbAutoSynEditItem";
            this.cbAutoSynEditItem.Size = new System.Drawing.Size(299, 20);
            this.cbAutoSynEditItem.TabIndex = 5;
            this.cbAutoSynEditItem.Text = "Synchronizowanie nazw sk³adników po edycji";
            this.cbAutoSynEditItem.UseVisualStyleBackColor = true;
            // 
            // cbAutoAllowEditCode
            // 
            this.cbAutoAllowEditCode.AutoSize = true;
            this.cbAutoAllowEditCode.Checked = true;
            this.cbAutoAllowEditCode.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbAutoAllowEditCode.Location = new System.Drawing.Point(361, 95);
            this.cbAutoAllowEditCode.Margin = new System.Windows.Forms.Padding(4);
            this.cbAutoAllowEditCode.Name = "cbAutoAllowEditCode";
            this.cbAutoAllowEditCode.Size = new System.Drawing.Size(337, 20);
            this.cbAutoAllowEditCode.TabIndex = 4;
            this.cbAutoAllowEditCode.Text = "Automatyczne odblokowywanie sk³adnika do edycji";
            this.cbAutoAllowEditCode.UseVisualStyleBackColor = true;
            // 
            // cbAutoSyncNames
            // 
            this.cbAutoSyncNames.AutoSize = true;
            this.cbAutoSyncNames.Checked = true;
            this.cbAutoSyncNames.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbAutoSyncNames.Location = new System.Drawing.Point(361, 66);
            this.cbAutoSyncNames.Margin = new System.Windows.Forms.Padding(4);
            this.cbAutoSyncNames.Name = "cbAutoSyncNames";
            this.cbAutoSyncNames.Size = new System.Drawing.Size(309, 20);
            this.cbAutoSyncNames.TabIndex = 3;
            this.cbAutoSyncNames.Text = "Automatyczna synchronizacja nazw sk³adników";
            this.cbAutoSyncNames.UseVisualStyleBackColor = true;
            // 
            // cbAutoMakeDefST
            // 
            this.cbAutoMakeDefST.AutoSize = true;
            this.cbAutoMakeDefST.Checked = true;
            this.cbAutoMakeDefST.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbAutoMakeDefST.Location = new System.Drawing.Point(361, 38);
            this.cbAutoMakeDefST.Margin = new System.Windows.Forms.Padding(4);
            this.cbAutoMakeDefST.Name = "cbAutoMakeDefST";
            this.cbAutoMakeDefST.Size = new System.Drawing.Size(364, 20);
            this.cbAutoMakeDefST.TabIndex = 2;
            this.cbAutoMakeDefST.Text = "Automatyczne uzupe³nianie nowych sk³adników projektu";
            this.cbAutoMakeDefST.UseVisualStyleBackColor = true;
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.Location = new System.Drawing.Point(12, 26);
            this.label8.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(133, 16);
            this.label8.TabIndex = 0;
            this.label8.Text = "Domyœlny tryb pracy:";
            // 
            // TypeSTEditor
            // 
            this.TypeSTEditor.FormattingEnabled = true;
            this.TypeSTEditor.ItemHeight = 16;
            this.TypeSTEditor.Items.AddRange(new object[] {
            "Pojedynczy prosty",
            "Pojedynczy kolorowany",
            "Podwójny prosty",
            "Podwójny kolorowany"});
            this.TypeSTEditor.Location = new System.Drawing.Point(8, 52);
            this.TypeSTEditor.Margin = new System.Windows.Forms.Padding(4);
            this.TypeSTEditor.Name = "TypeSTEditor";
            this.TypeSTEditor.Size = new System.Drawing.Size(316, 84);
            this.TypeSTEditor.TabIndex = 1;
            // 
            // tpColors
            // 
            this.tpColors.Controls.Add(this.groupBox3);
            this.tpColors.Location = new System.Drawing.Point(4, 25);
            this.tpColors.Margin = new System.Windows.Forms.Padding(4);
            this.tpColors.Name = "tpColors";
            this.tpColors.Padding = new System.Windows.Forms.Padding(4);
            this.tpColors.Size = new System.Drawing.Size(829, 352);
            this.tpColors.TabIndex = 2;
            this.tpColors.Text = "Kolory";
            this.tpColors.UseVisualStyleBackColor = true;
            // 
            // groupBox3
            // 
            this.groupBox3.Controls.Add(this.tableLayoutPanel1);
            this.groupBox3.Dock = System.Windows.Forms.DockStyle.Fill;
            this.groupBox3.Location = new System.Drawing.Point(4, 4);
            this.groupBox3.Margin = new System.Windows.Forms.Padding(4);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Padding = new System.Windows.Forms.Padding(4);
            this.groupBox3.Size = new System.Drawing.Size(821, 344);
            this.groupBox3.TabIndex = 0;
            this.groupBox3.TabStop = false;
            this.groupBox3.Text = "Schemat kolorów edytora ST";
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 4;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel1.Controls.Add(this.lbTokenTypes, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.TextAtribGB, 1, 0);
            this.tableLayoutPanel1.Controls.Add(this.gbDefOptGroupBox, 1, 2);
            this.tableLayoutPanel1.Controls.Add(this.gbSTEdFontColor, 0, 3);
            this.tableLayoutPanel1.Controls.Add(this.gbSTEdBgrColor, 0, 4);
            this.tableLayoutPanel1.Controls.Add(this.axSTCPD_Editor1, 3, 0);
            this.tableLayoutPanel1.Controls.Add(this.panel2, 1, 1);
            this.tableLayoutPanel1.Controls.Add(this.gbEditorOptions, 2, 0);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(4, 19);
            this.tableLayoutPanel1.Margin = new System.Windows.Forms.Padding(4);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 5;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 32F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 10F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 18F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 20F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 20F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 25F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(813, 321);
            this.tableLayoutPanel1.TabIndex = 6;
            // 
            // lbTokenTypes
            // 
            this.lbTokenTypes.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lbTokenTypes.FormattingEnabled = true;
            this.lbTokenTypes.ItemHeight = 16;
            this.lbTokenTypes.Location = new System.Drawing.Point(4, 4);
            this.lbTokenTypes.Margin = new System.Windows.Forms.Padding(4);
            this.lbTokenTypes.Name = "lbTokenTypes";
            this.tableLayoutPanel1.SetRowSpan(this.lbTokenTypes, 3);
            this.lbTokenTypes.Size = new System.Drawing.Size(136, 183);
            this.lbTokenTypes.TabIndex = 0;
            this.lbTokenTypes.SelectedIndexChanged += new System.EventHandler(this.lbTokenTypes_SelectedIndexChanged);
            this.lbTokenTypes.Format += new System.Windows.Forms.ListControlConvertEventHandler(this.lbTokenTypes_Format);
            // 
            // TextAtribGB
            // 
            this.TextAtribGB.Controls.Add(this.cbUnderl);
            this.TextAtribGB.Controls.Add(this.cbItalic);
            this.TextAtribGB.Controls.Add(this.cbBold);
            this.TextAtribGB.Dock = System.Windows.Forms.DockStyle.Left;
            this.TextAtribGB.Location = new System.Drawing.Point(148, 4);
            this.TextAtribGB.Margin = new System.Windows.Forms.Padding(4);
            this.TextAtribGB.Name = "TextAtribGB";
            this.TextAtribGB.Padding = new System.Windows.Forms.Padding(4);
            this.TextAtribGB.Size = new System.Drawing.Size(143, 94);
            this.TextAtribGB.TabIndex = 1;
            this.TextAtribGB.TabStop = false;
            this.TextAtribGB.Text = "Atrybuty tekstu";
            // 
            // cbUnderl
            // 
            this.cbUnderl.AutoSize = true;
            this.cbUnderl.Location = new System.Drawing.Point(16, 62);
            this.cbUnderl.Margin = new System.Windows.Forms.Padding(4);
            this.cbUnderl.Name = "cbUnderl";
            this.cbUnderl.Size = new System.Drawing.Size(103, 20);
            this.cbUnderl.TabIndex = 2;
            this.cbUnderl.Text = "Podkreœlony";
            this.cbUnderl.UseVisualStyleBackColor = true;
            this.cbUnderl.Click += new System.EventHandler(this.cbUnderl_Click);
            // 
            // cbItalic
            // 
            this.cbItalic.AutoSize = true;
            this.cbItalic.Location = new System.Drawing.Point(16, 41);
            this.cbItalic.Margin = new System.Windows.Forms.Padding(4);
            this.cbItalic.Name = "cbItalic";
            this.cbItalic.Size = new System.Drawing.Size(90, 20);
            this.cbItalic.TabIndex = 1;
            this.cbItalic.Text = "Pochylony";
            this.cbItalic.UseVisualStyleBackColor = true;
            this.cbItalic.Click += new System.EventHandler(this.cbItalic_Click);
            // 
            // cbBold
            // 
            this.cbBold.AutoSize = true;
            this.cbBold.Location = new System.Drawing.Point(16, 18);
            this.cbBold.Margin = new System.Windows.Forms.Padding(4);
            this.cbBold.Name = "cbBold";
            this.cbBold.Size = new System.Drawing.Size(96, 20);
            this.cbBold.TabIndex = 0;
            this.cbBold.Text = "Pogrubiony";
            this.cbBold.UseVisualStyleBackColor = true;
            this.cbBold.Click += new System.EventHandler(this.cbBold_Click);
            // 
            // gbDefOptGroupBox
            // 
            this.tableLayoutPanel1.SetColumnSpan(this.gbDefOptGroupBox, 2);
            this.gbDefOptGroupBox.Controls.Add(this.DefaultBChB);
            this.gbDefOptGroupBox.Controls.Add(this.DefaultFChB);
            this.gbDefOptGroupBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gbDefOptGroupBox.Location = new System.Drawing.Point(148, 138);
            this.gbDefOptGroupBox.Margin = new System.Windows.Forms.Padding(4);
            this.gbDefOptGroupBox.Name = "gbDefOptGroupBox";
            this.gbDefOptGroupBox.Padding = new System.Windows.Forms.Padding(4);
            this.gbDefOptGroupBox.Size = new System.Drawing.Size(300, 49);
            this.gbDefOptGroupBox.TabIndex = 2;
            this.gbDefOptGroupBox.TabStop = false;
            this.gbDefOptGroupBox.Text = "Przywracanie domyœlnych parametrów";
            // 
            // DefaultBChB
            // 
            this.DefaultBChB.AutoSize = true;
            this.DefaultBChB.Location = new System.Drawing.Point(167, 22);
            this.DefaultBChB.Margin = new System.Windows.Forms.Padding(4);
            this.DefaultBChB.Name = "DefaultBChB";
            this.DefaultBChB.Size = new System.Drawing.Size(50, 20);
            this.DefaultBChB.TabIndex = 1;
            this.DefaultBChB.Text = "T³o";
            this.DefaultBChB.UseVisualStyleBackColor = true;
            // 
            // DefaultFChB
            // 
            this.DefaultFChB.AutoSize = true;
            this.DefaultFChB.Location = new System.Drawing.Point(16, 22);
            this.DefaultFChB.Margin = new System.Windows.Forms.Padding(4);
            this.DefaultFChB.Name = "DefaultFChB";
            this.DefaultFChB.Size = new System.Drawing.Size(82, 20);
            this.DefaultFChB.TabIndex = 0;
            this.DefaultFChB.Text = "Czcionka";
            this.DefaultFChB.UseVisualStyleBackColor = true;
            // 
            // gbSTEdFontColor
            // 
            this.tableLayoutPanel1.SetColumnSpan(this.gbSTEdFontColor, 3);
            this.gbSTEdFontColor.Controls.Add(this.cbxFontColor);
            this.gbSTEdFontColor.Controls.Add(this.NoneChBF);
            this.gbSTEdFontColor.Controls.Add(this.DefChBF);
            this.gbSTEdFontColor.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gbSTEdFontColor.Location = new System.Drawing.Point(4, 195);
            this.gbSTEdFontColor.Margin = new System.Windows.Forms.Padding(4);
            this.gbSTEdFontColor.Name = "gbSTEdFontColor";
            this.gbSTEdFontColor.Padding = new System.Windows.Forms.Padding(4);
            this.gbSTEdFontColor.Size = new System.Drawing.Size(444, 56);
            this.gbSTEdFontColor.TabIndex = 3;
            this.gbSTEdFontColor.TabStop = false;
            this.gbSTEdFontColor.Text = "Kolor czcionki";
            // 
            // cbxFontColor
            // 
            this.cbxFontColor.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.cbxFontColor.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbxFontColor.FormattingEnabled = true;
            this.cbxFontColor.Items.AddRange(new object[] {
            "Black",
            "Maroon",
            "Green",
            "Olive",
            "Navy",
            "Purple",
            "Teal",
            "Gray",
            "Silver",
            "Red",
            "Lime",
            "Yellow",
            "Blue",
            "Fuchsia",
            "Aqua",
            "Light Gray",
            "Dark Gray",
            "White",
            "Inny"});
            this.cbxFontColor.Location = new System.Drawing.Point(9, 18);
            this.cbxFontColor.Margin = new System.Windows.Forms.Padding(4);
            this.cbxFontColor.Name = "cbxFontColor";
            this.cbxFontColor.Size = new System.Drawing.Size(232, 23);
            this.cbxFontColor.TabIndex = 0;
            this.cbxFontColor.DrawItem += new System.Windows.Forms.DrawItemEventHandler(this.cbxFontColor_DrawItem);
            this.cbxFontColor.SelectionChangeCommitted += new System.EventHandler(this.cbxFontColor_SelectionChangeCommitted);
            // 
            // NoneChBF
            // 
            this.NoneChBF.AutoSize = true;
            this.NoneChBF.Location = new System.Drawing.Point(368, 21);
            this.NoneChBF.Margin = new System.Windows.Forms.Padding(4);
            this.NoneChBF.Name = "NoneChBF";
            this.NoneChBF.Size = new System.Drawing.Size(55, 20);
            this.NoneChBF.TabIndex = 2;
            this.NoneChBF.Text = "Brak";
            this.NoneChBF.UseVisualStyleBackColor = true;
            this.NoneChBF.Click += new System.EventHandler(this.NoneChBF_Click);
            // 
            // DefChBF
            // 
            this.DefChBF.AutoSize = true;
            this.DefChBF.Location = new System.Drawing.Point(255, 21);
            this.DefChBF.Margin = new System.Windows.Forms.Padding(4);
            this.DefChBF.Name = "DefChBF";
            this.DefChBF.Size = new System.Drawing.Size(87, 20);
            this.DefChBF.TabIndex = 1;
            this.DefChBF.Text = "Domyœlny";
            this.DefChBF.UseVisualStyleBackColor = true;
            this.DefChBF.Click += new System.EventHandler(this.DefChBF_Click);
            // 
            // gbSTEdBgrColor
            // 
            this.tableLayoutPanel1.SetColumnSpan(this.gbSTEdBgrColor, 3);
            this.gbSTEdBgrColor.Controls.Add(this.cbxBgrColor);
            this.gbSTEdBgrColor.Controls.Add(this.NoneChBB);
            this.gbSTEdBgrColor.Controls.Add(this.DefChBB);
            this.gbSTEdBgrColor.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gbSTEdBgrColor.Location = new System.Drawing.Point(4, 259);
            this.gbSTEdBgrColor.Margin = new System.Windows.Forms.Padding(4);
            this.gbSTEdBgrColor.Name = "gbSTEdBgrColor";
            this.gbSTEdBgrColor.Padding = new System.Windows.Forms.Padding(4);
            this.gbSTEdBgrColor.Size = new System.Drawing.Size(444, 58);
            this.gbSTEdBgrColor.TabIndex = 4;
            this.gbSTEdBgrColor.TabStop = false;
            this.gbSTEdBgrColor.Text = "Kolor t³a";
            // 
            // cbxBgrColor
            // 
            this.cbxBgrColor.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.cbxBgrColor.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbxBgrColor.FormattingEnabled = true;
            this.cbxBgrColor.Items.AddRange(new object[] {
            "Black",
            "Maroon",
            "Green",
            "Olive",
            "Navy",
            "Purple",
            "Teal",
            "Gray",
            "Silver",
            "Red",
            "Lime",
            "Yellow",
            "Blue",
            "Fuchsia",
            "Aqua",
            "Light Gray",
            "Dark Gray",
            "White",
            "Inny"});
            this.cbxBgrColor.Location = new System.Drawing.Point(9, 18);
            this.cbxBgrColor.Margin = new System.Windows.Forms.Padding(4);
            this.cbxBgrColor.Name = "cbxBgrColor";
            this.cbxBgrColor.Size = new System.Drawing.Size(232, 23);
            this.cbxBgrColor.TabIndex = 0;
            this.cbxBgrColor.DrawItem += new System.Windows.Forms.DrawItemEventHandler(this.cbxFontColor_DrawItem);
            this.cbxBgrColor.SelectionChangeCommitted += new System.EventHandler(this.cbxBgrColor_SelectionChangeCommitted);
            // 
            // NoneChBB
            // 
            this.NoneChBB.AutoSize = true;
            this.NoneChBB.Location = new System.Drawing.Point(368, 21);
            this.NoneChBB.Margin = new System.Windows.Forms.Padding(4);
            this.NoneChBB.Name = "NoneChBB";
            this.NoneChBB.Size = new System.Drawing.Size(55, 20);
            this.NoneChBB.TabIndex = 2;
            this.NoneChBB.Text = "Brak";
            this.NoneChBB.UseVisualStyleBackColor = true;
            this.NoneChBB.Click += new System.EventHandler(this.NoneChBB_Click);
            // 
            // DefChBB
            // 
            this.DefChBB.AutoSize = true;
            this.DefChBB.Location = new System.Drawing.Point(255, 21);
            this.DefChBB.Margin = new System.Windows.Forms.Padding(4);
            this.DefChBB.Name = "DefChBB";
            this.DefChBB.Size = new System.Drawing.Size(87, 20);
            this.DefChBB.TabIndex = 1;
            this.DefChBB.Text = "Domyœlny";
            this.DefChBB.UseVisualStyleBackColor = true;
            this.DefChBB.Click += new System.EventHandler(this.DefChBB_Click);
            // 
            // axSTCPD_Editor1
            // 
            this.axSTCPD_Editor1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.axSTCPD_Editor1.Location = new System.Drawing.Point(456, 4);
            this.axSTCPD_Editor1.Margin = new System.Windows.Forms.Padding(4);
            this.axSTCPD_Editor1.Name = "axSTCPD_Editor1";
            this.axSTCPD_Editor1.OcxState = ((System.Windows.Forms.AxHost.State)(resources.GetObject("axSTCPD_Editor1.OcxState")));
            this.tableLayoutPanel1.SetRowSpan(this.axSTCPD_Editor1, 5);
            this.axSTCPD_Editor1.Size = new System.Drawing.Size(353, 313);
            this.axSTCPD_Editor1.TabIndex = 5;
            // 
            // panel2
            // 
            this.tableLayoutPanel1.SetColumnSpan(this.panel2, 2);
            this.panel2.Controls.Add(this.TabularEmulateSpace);
            this.panel2.Controls.Add(this.TabularEmulateLabel);
            this.panel2.Controls.Add(this.STColorTabSize);
            this.panel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel2.Location = new System.Drawing.Point(144, 102);
            this.panel2.Margin = new System.Windows.Forms.Padding(0);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(308, 32);
            this.panel2.TabIndex = 6;
            // 
            // TabularEmulateSpace
            // 
            this.TabularEmulateSpace.AutoSize = true;
            this.TabularEmulateSpace.Location = new System.Drawing.Point(245, 6);
            this.TabularEmulateSpace.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.TabularEmulateSpace.Name = "TabularEmulateSpace";
            this.TabularEmulateSpace.Size = new System.Drawing.Size(44, 16);
            this.TabularEmulateSpace.TabIndex = 9;
            this.TabularEmulateSpace.Text = "spacji";
            // 
            // TabularEmulateLabel
            // 
            this.TabularEmulateLabel.AutoSize = true;
            this.TabularEmulateLabel.Location = new System.Drawing.Point(16, 6);
            this.TabularEmulateLabel.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.TabularEmulateLabel.Name = "TabularEmulateLabel";
            this.TabularEmulateLabel.Size = new System.Drawing.Size(124, 16);
            this.TabularEmulateLabel.TabIndex = 8;
            this.TabularEmulateLabel.Text = "Rozmiar tabulatora:";
            // 
            // STColorTabSize
            // 
            this.STColorTabSize.Location = new System.Drawing.Point(167, 2);
            this.STColorTabSize.Margin = new System.Windows.Forms.Padding(4);
            this.STColorTabSize.Name = "STColorTabSize";
            this.STColorTabSize.Size = new System.Drawing.Size(56, 22);
            this.STColorTabSize.TabIndex = 7;
            this.STColorTabSize.Text = "8";
            this.STColorTabSize.Leave += new System.EventHandler(this.UpdateSpaceSize);
            // 
            // gbEditorOptions
            // 
            this.gbEditorOptions.Controls.Add(this.SelectAdvEditOpt);
            this.gbEditorOptions.Controls.Add(this.SelectFontBtn);
            this.gbEditorOptions.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gbEditorOptions.Location = new System.Drawing.Point(299, 4);
            this.gbEditorOptions.Margin = new System.Windows.Forms.Padding(4);
            this.gbEditorOptions.Name = "gbEditorOptions";
            this.gbEditorOptions.Padding = new System.Windows.Forms.Padding(4);
            this.gbEditorOptions.Size = new System.Drawing.Size(149, 94);
            this.gbEditorOptions.TabIndex = 7;
            this.gbEditorOptions.TabStop = false;
            this.gbEditorOptions.Text = "Opcje";
            // 
            // SelectAdvEditOpt
            // 
            this.SelectAdvEditOpt.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.SelectAdvEditOpt.Location = new System.Drawing.Point(17, 55);
            this.SelectAdvEditOpt.Margin = new System.Windows.Forms.Padding(4);
            this.SelectAdvEditOpt.Name = "SelectAdvEditOpt";
            this.SelectAdvEditOpt.Size = new System.Drawing.Size(124, 28);
            this.SelectAdvEditOpt.TabIndex = 9;
            this.SelectAdvEditOpt.Text = "Zaaw. opcje...";
            this.SelectAdvEditOpt.UseVisualStyleBackColor = true;
            this.SelectAdvEditOpt.Click += new System.EventHandler(this.ShowAdvEditorOptDlg);
            // 
            // SelectFontBtn
            // 
            this.SelectFontBtn.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.SelectFontBtn.Location = new System.Drawing.Point(17, 20);
            this.SelectFontBtn.Margin = new System.Windows.Forms.Padding(4);
            this.SelectFontBtn.Name = "SelectFontBtn";
            this.SelectFontBtn.Size = new System.Drawing.Size(124, 28);
            this.SelectFontBtn.TabIndex = 8;
            this.SelectFontBtn.Text = "Czcionka...";
            this.SelectFontBtn.UseVisualStyleBackColor = true;
            this.SelectFontBtn.Click += new System.EventHandler(this.SelectFontBtn_Click);
            // 
            // tpUInterface
            // 
            this.tpUInterface.Controls.Add(this.gbLastFileList);
            this.tpUInterface.Location = new System.Drawing.Point(4, 25);
            this.tpUInterface.Margin = new System.Windows.Forms.Padding(4);
            this.tpUInterface.Name = "tpUInterface";
            this.tpUInterface.Padding = new System.Windows.Forms.Padding(4);
            this.tpUInterface.Size = new System.Drawing.Size(829, 352);
            this.tpUInterface.TabIndex = 3;
            this.tpUInterface.Text = "Ró¿ne";
            this.tpUInterface.UseVisualStyleBackColor = true;
            // 
            // gbLastFileList
            // 
            this.gbLastFileList.Controls.Add(this.cbFollowWithNewMessages);
            this.gbLastFileList.Controls.Add(this.cbVariableHexAddres);
            this.gbLastFileList.Controls.Add(this.cbVariableComment);
            this.gbLastFileList.Controls.Add(this.cbLogicalAddress);
            this.gbLastFileList.Controls.Add(this.cbPhysicalAddress);
            this.gbLastFileList.Controls.Add(this.ExpandVarLabel);
            this.gbLastFileList.Controls.Add(this.cbShowTreeType);
            this.gbLastFileList.Controls.Add(this.cbUseDefaultMWSpec);
            this.gbLastFileList.Controls.Add(this.cbShouldAskToOpenReport);
            this.gbLastFileList.Controls.Add(this.cbClearRecentList);
            this.gbLastFileList.Controls.Add(this.cbUseBoldFontForCurrentProject);
            this.gbLastFileList.Controls.Add(this.RecentFileListEntries);
            this.gbLastFileList.Controls.Add(this.lsLastOpenFileText);
            this.gbLastFileList.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gbLastFileList.Location = new System.Drawing.Point(4, 4);
            this.gbLastFileList.Margin = new System.Windows.Forms.Padding(4);
            this.gbLastFileList.Name = "gbLastFileList";
            this.gbLastFileList.Padding = new System.Windows.Forms.Padding(4);
            this.gbLastFileList.Size = new System.Drawing.Size(821, 344);
            this.gbLastFileList.TabIndex = 1;
            this.gbLastFileList.TabStop = false;
            this.gbLastFileList.Text = "Ogólne";
            // 
            // cbFollowWithNewMessages
            // 
            this.cbFollowWithNewMessages.AutoSize = true;
            this.cbFollowWithNewMessages.Location = new System.Drawing.Point(12, 171);
            this.cbFollowWithNewMessages.Margin = new System.Windows.Forms.Padding(4);
            this.cbFollowWithNewMessages.Name = "cbFollowWithNewMessages";
            this.cbFollowWithNewMessages.Size = new System.Drawing.Size(405, 20);
            this.cbFollowWithNewMessages.TabIndex = 6;
            this.cbFollowWithNewMessages.Text = "Przewijaj do ostatniego zg³oszonego komunikatu w dolnej liœcie";
            this.cbFollowWithNewMessages.UseVisualStyleBackColor = true;
            // 
            // cbVariableHexAddres
            // 
            this.cbVariableHexAddres.AutoSize = true;
            this.cbVariableHexAddres.Location = new System.Drawing.Point(164, 233);
            this.cbVariableHexAddres.Margin = new System.Windows.Forms.Padding(4);
            this.cbVariableHexAddres.Name = "cbVariableHexAddres";
            this.cbVariableHexAddres.Size = new System.Drawing.Size(139, 20);
            this.cbVariableHexAddres.TabIndex = 12;
            this.cbVariableHexAddres.Text = "Adres fizyczny MW";
            this.cbVariableHexAddres.UseVisualStyleBackColor = true;
            // 
            // cbVariableComment
            // 
            this.cbVariableComment.AutoSize = true;
            this.cbVariableComment.Location = new System.Drawing.Point(597, 204);
            this.cbVariableComment.Margin = new System.Windows.Forms.Padding(4);
            this.cbVariableComment.Name = "cbVariableComment";
            this.cbVariableComment.Size = new System.Drawing.Size(146, 20);
            this.cbVariableComment.TabIndex = 11;
            this.cbVariableComment.Text = "Komentarz zmiennej";
            this.cbVariableComment.UseVisualStyleBackColor = true;
            // 
            // cbLogicalAddress
            // 
            this.cbLogicalAddress.AutoSize = true;
            this.cbLogicalAddress.Location = new System.Drawing.Point(449, 204);
            this.cbLogicalAddress.Margin = new System.Windows.Forms.Padding(4);
            this.cbLogicalAddress.Name = "cbLogicalAddress";
            this.cbLogicalAddress.Size = new System.Drawing.Size(115, 20);
            this.cbLogicalAddress.TabIndex = 10;
            this.cbLogicalAddress.Text = "Adres logiczny";
            this.cbLogicalAddress.UseVisualStyleBackColor = true;
            // 
            // cbPhysicalAddress
            // 
            this.cbPhysicalAddress.AutoSize = true;
            this.cbPhysicalAddress.Location = new System.Drawing.Point(304, 204);
            this.cbPhysicalAddress.Margin = new System.Windows.Forms.Padding(4);
            this.cbPhysicalAddress.Name = "cbPhysicalAddress";
            this.cbPhysicalAddress.Size = new System.Drawing.Size(112, 20);
            this.cbPhysicalAddress.TabIndex = 9;
            this.cbPhysicalAddress.Text = "Adres fizyczny";
            this.cbPhysicalAddress.UseVisualStyleBackColor = true;
            // 
            // ExpandVarLabel
            // 
            this.ExpandVarLabel.AutoSize = true;
            this.ExpandVarLabel.Location = new System.Drawing.Point(9, 206);
            this.ExpandVarLabel.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.ExpandVarLabel.Name = "ExpandVarLabel";
            this.ExpandVarLabel.Size = new System.Drawing.Size(136, 16);
            this.ExpandVarLabel.TabIndex = 7;
            this.ExpandVarLabel.Text = "Wyœwietlaj w drzewie:";
            // 
            // cbShowTreeType
            // 
            this.cbShowTreeType.AutoSize = true;
            this.cbShowTreeType.Location = new System.Drawing.Point(164, 204);
            this.cbShowTreeType.Margin = new System.Windows.Forms.Padding(4);
            this.cbShowTreeType.Name = "cbShowTreeType";
            this.cbShowTreeType.Size = new System.Drawing.Size(107, 20);
            this.cbShowTreeType.TabIndex = 8;
            this.cbShowTreeType.Text = "Typ zmiennej";
            this.cbShowTreeType.UseVisualStyleBackColor = true;
            // 
            // cbUseDefaultMWSpec
            // 
            this.cbUseDefaultMWSpec.AutoSize = true;
            this.cbUseDefaultMWSpec.Checked = true;
            this.cbUseDefaultMWSpec.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbUseDefaultMWSpec.Location = new System.Drawing.Point(13, 143);
            this.cbUseDefaultMWSpec.Margin = new System.Windows.Forms.Padding(4);
            this.cbUseDefaultMWSpec.Name = "cbUseDefaultMWSpec";
            this.cbUseDefaultMWSpec.Size = new System.Drawing.Size(515, 20);
            this.cbUseDefaultMWSpec.TabIndex = 5;
            this.cbUseDefaultMWSpec.Text = "Zast¹p plik specyfikacji Maszyny Wirtualnej projektu plikiem domyœlnym programu";
            this.cbUseDefaultMWSpec.UseVisualStyleBackColor = true;
            // 
            // cbShouldAskToOpenReport
            // 
            this.cbShouldAskToOpenReport.AutoSize = true;
            this.cbShouldAskToOpenReport.Checked = true;
            this.cbShouldAskToOpenReport.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbShouldAskToOpenReport.Location = new System.Drawing.Point(13, 114);
            this.cbShouldAskToOpenReport.Margin = new System.Windows.Forms.Padding(4);
            this.cbShouldAskToOpenReport.Name = "cbShouldAskToOpenReport";
            this.cbShouldAskToOpenReport.Size = new System.Drawing.Size(277, 20);
            this.cbShouldAskToOpenReport.TabIndex = 4;
            this.cbShouldAskToOpenReport.Text = "Pytaj przed otwarciem zapisanego raportu";
            this.cbShouldAskToOpenReport.UseVisualStyleBackColor = true;
            // 
            // cbClearRecentList
            // 
            this.cbClearRecentList.AutoSize = true;
            this.cbClearRecentList.Location = new System.Drawing.Point(13, 58);
            this.cbClearRecentList.Margin = new System.Windows.Forms.Padding(4);
            this.cbClearRecentList.Name = "cbClearRecentList";
            this.cbClearRecentList.Size = new System.Drawing.Size(273, 20);
            this.cbClearRecentList.TabIndex = 2;
            this.cbClearRecentList.Text = "Wyczyœæ listê ostatnio otwieranych plików";
            this.cbClearRecentList.UseVisualStyleBackColor = true;
            // 
            // cbUseBoldFontForCurrentProject
            // 
            this.cbUseBoldFontForCurrentProject.AutoSize = true;
            this.cbUseBoldFontForCurrentProject.Checked = true;
            this.cbUseBoldFontForCurrentProject.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbUseBoldFontForCurrentProject.Location = new System.Drawing.Point(13, 86);
            this.cbUseBoldFontForCurrentProject.Margin = new System.Windows.Forms.Padding(4);
            this.cbUseBoldFontForCurrentProject.Name = "cbUseBoldFontForCurrentProject";
            this.cbUseBoldFontForCurrentProject.Size = new System.Drawing.Size(300, 20);
            this.cbUseBoldFontForCurrentProject.TabIndex = 3;
            this.cbUseBoldFontForCurrentProject.Text = "Wyró¿niaj nazwê aktywnego projektu dla POU";
            this.cbUseBoldFontForCurrentProject.UseVisualStyleBackColor = true;
            // 
            // RecentFileListEntries
            // 
            this.RecentFileListEntries.Location = new System.Drawing.Point(295, 28);
            this.RecentFileListEntries.Margin = new System.Windows.Forms.Padding(4);
            this.RecentFileListEntries.Name = "RecentFileListEntries";
            this.RecentFileListEntries.Size = new System.Drawing.Size(56, 22);
            this.RecentFileListEntries.TabIndex = 1;
            // 
            // lsLastOpenFileText
            // 
            this.lsLastOpenFileText.AutoSize = true;
            this.lsLastOpenFileText.Location = new System.Drawing.Point(8, 31);
            this.lsLastOpenFileText.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lsLastOpenFileText.Name = "lsLastOpenFileText";
            this.lsLastOpenFileText.Size = new System.Drawing.Size(260, 16);
            this.lsLastOpenFileText.TabIndex = 0;
            this.lsLastOpenFileText.Text = "Liczba pozycji ostatnio otwieranych plików:";
            // 
            // tpCompiler
            // 
            this.tpCompiler.Controls.Add(this.gbAdditionalColumns);
            this.tpCompiler.Controls.Add(this.gbCompilerOptions);
            this.tpCompiler.Location = new System.Drawing.Point(4, 25);
            this.tpCompiler.Margin = new System.Windows.Forms.Padding(4);
            this.tpCompiler.Name = "tpCompiler";
            this.tpCompiler.Padding = new System.Windows.Forms.Padding(4);
            this.tpCompiler.Size = new System.Drawing.Size(829, 352);
            this.tpCompiler.TabIndex = 6;
            this.tpCompiler.Text = "Kompilator";
            this.tpCompiler.UseVisualStyleBackColor = true;
            // 
            // gbAdditionalColumns
            // 
            this.gbAdditionalColumns.Controls.Add(this.cbShowCommentOnVarColumn);
            this.gbAdditionalColumns.Controls.Add(this.cbShowFullName);
            this.gbAdditionalColumns.Controls.Add(this.cbShowINTOUCHColumninReport);
            this.gbAdditionalColumns.Controls.Add(this.cbShowSMCColumninReport);
            this.gbAdditionalColumns.Dock = System.Windows.Forms.DockStyle.Top;
            this.gbAdditionalColumns.Location = new System.Drawing.Point(4, 262);
            this.gbAdditionalColumns.Margin = new System.Windows.Forms.Padding(4);
            this.gbAdditionalColumns.Name = "gbAdditionalColumns";
            this.gbAdditionalColumns.Padding = new System.Windows.Forms.Padding(4);
            this.gbAdditionalColumns.Size = new System.Drawing.Size(821, 86);
            this.gbAdditionalColumns.TabIndex = 7;
            this.gbAdditionalColumns.TabStop = false;
            this.gbAdditionalColumns.Text = "Dodatkowe kolumny raportu kompilacji";
            // 
            // cbShowCommentOnVarColumn
            // 
            this.cbShowCommentOnVarColumn.AutoSize = true;
            this.cbShowCommentOnVarColumn.Checked = true;
            this.cbShowCommentOnVarColumn.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbShowCommentOnVarColumn.Location = new System.Drawing.Point(444, 52);
            this.cbShowCommentOnVarColumn.Margin = new System.Windows.Forms.Padding(4);
            this.cbShowCommentOnVarColumn.Name = "cbShowCommentOnVarColumn";
            this.cbShowCommentOnVarColumn.Size = new System.Drawing.Size(146, 20);
            this.cbShowCommentOnVarColumn.TabIndex = 8;
            this.cbShowCommentOnVarColumn.Text = "Komentarz zmiennej";
            this.cbShowCommentOnVarColumn.UseVisualStyleBackColor = true;
            // 
            // cbShowFullName
            // 
            this.cbShowFullName.AutoSize = true;
            this.cbShowFullName.Checked = true;
            this.cbShowFullName.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbShowFullName.Location = new System.Drawing.Point(444, 23);
            this.cbShowFullName.Margin = new System.Windows.Forms.Padding(4);
            this.cbShowFullName.Name = "cbShowFullName";
            this.cbShowFullName.Size = new System.Drawing.Size(162, 20);
            this.cbShowFullName.TabIndex = 7;
            this.cbShowFullName.Text = "Pe³na nazwa zmiennej";
            this.cbShowFullName.UseVisualStyleBackColor = true;
            // 
            // cbShowINTOUCHColumninReport
            // 
            this.cbShowINTOUCHColumninReport.AutoSize = true;
            this.cbShowINTOUCHColumninReport.Location = new System.Drawing.Point(8, 52);
            this.cbShowINTOUCHColumninReport.Margin = new System.Windows.Forms.Padding(4);
            this.cbShowINTOUCHColumninReport.Name = "cbShowINTOUCHColumninReport";
            this.cbShowINTOUCHColumninReport.Size = new System.Drawing.Size(220, 20);
            this.cbShowINTOUCHColumninReport.TabIndex = 6;
            this.cbShowINTOUCHColumninReport.Text = "Adresy InTouch sterownika SMC";
            this.cbShowINTOUCHColumninReport.UseVisualStyleBackColor = true;
            // 
            // cbShowSMCColumninReport
            // 
            this.cbShowSMCColumninReport.AutoSize = true;
            this.cbShowSMCColumninReport.Checked = true;
            this.cbShowSMCColumninReport.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbShowSMCColumninReport.Location = new System.Drawing.Point(8, 23);
            this.cbShowSMCColumninReport.Margin = new System.Windows.Forms.Padding(4);
            this.cbShowSMCColumninReport.Name = "cbShowSMCColumninReport";
            this.cbShowSMCColumninReport.Size = new System.Drawing.Size(221, 20);
            this.cbShowSMCColumninReport.TabIndex = 5;
            this.cbShowSMCColumninReport.Text = "Adresy Modbus sterownika SMC";
            this.cbShowSMCColumninReport.UseVisualStyleBackColor = true;
            // 
            // gbCompilerOptions
            // 
            this.gbCompilerOptions.Controls.Add(this.flPanel1);
            this.gbCompilerOptions.Dock = System.Windows.Forms.DockStyle.Top;
            this.gbCompilerOptions.Location = new System.Drawing.Point(4, 4);
            this.gbCompilerOptions.Margin = new System.Windows.Forms.Padding(4);
            this.gbCompilerOptions.Name = "gbCompilerOptions";
            this.gbCompilerOptions.Padding = new System.Windows.Forms.Padding(4);
            this.gbCompilerOptions.Size = new System.Drawing.Size(821, 258);
            this.gbCompilerOptions.TabIndex = 5;
            this.gbCompilerOptions.TabStop = false;
            this.gbCompilerOptions.Text = "Opcje kompilatora";
            // 
            // flPanel1
            // 
            this.flPanel1.AutoScroll = true;
            this.flPanel1.Controls.Add(this.cbAlignGlobalDataToMultiplyItSize);
            this.flPanel1.Controls.Add(this.cbAlignLocalDataToMultiplyItSize);
            this.flPanel1.Controls.Add(this.cbEnableFenixilleOutput);
            this.flPanel1.Controls.Add(this.cbSkipBadPOUsInCompilation);
            this.flPanel1.Controls.Add(this.cbAllowCppCommentsInST);
            this.flPanel1.Controls.Add(this.cbAllowToUseNestedComments);
            this.flPanel1.Controls.Add(this.cbAllowForLocalVarsOutput);
            this.flPanel1.Controls.Add(this.cbGVCompabilityWithStd);
            this.flPanel1.Controls.Add(this.cbKeepIdentsInUpperCase);
            this.flPanel1.Controls.Add(this.cbUseDINTinsteadofINT);
            this.flPanel1.Controls.Add(this.cbDoNotCheckAllBlockInputs);
            this.flPanel1.Controls.Add(this.flowLayoutPanel1);
            this.flPanel1.Controls.Add(this.cbAllowForBitAccess);
            this.flPanel1.Controls.Add(this.cbTakeTypeDeclarationFirst);
            this.flPanel1.Controls.Add(this.cbDeleteGlobalShadowVars);
            this.flPanel1.Controls.Add(this.cbUseOverlayMaps);
            this.flPanel1.Controls.Add(this.flOptimizationLevel);
            this.flPanel1.Controls.Add(this.flPanelCompilerDefaults);
            this.flPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.flPanel1.FlowDirection = System.Windows.Forms.FlowDirection.TopDown;
            this.flPanel1.Location = new System.Drawing.Point(4, 19);
            this.flPanel1.Margin = new System.Windows.Forms.Padding(4);
            this.flPanel1.Name = "flPanel1";
            this.flPanel1.Size = new System.Drawing.Size(813, 235);
            this.flPanel1.TabIndex = 6;
            this.flPanel1.WrapContents = false;
            // 
            // cbAlignGlobalDataToMultiplyItSize
            // 
            this.cbAlignGlobalDataToMultiplyItSize.AutoSize = true;
            this.cbAlignGlobalDataToMultiplyItSize.Location = new System.Drawing.Point(4, 4);
            this.cbAlignGlobalDataToMultiplyItSize.Margin = new System.Windows.Forms.Padding(4);
            this.cbAlignGlobalDataToMultiplyItSize.Name = "cbAlignGlobalDataToMultiplyItSize";
            this.cbAlignGlobalDataToMultiplyItSize.Size = new System.Drawing.Size(457, 20);
            this.cbAlignGlobalDataToMultiplyItSize.TabIndex = 0;
            this.cbAlignGlobalDataToMultiplyItSize.Text = "Wyrównaj adresy zmiennych globalnych do wielokrotnoœci ich rozmiarów";
            this.cbAlignGlobalDataToMultiplyItSize.UseVisualStyleBackColor = true;
            // 
            // cbAlignLocalDataToMultiplyItSize
            // 
            this.cbAlignLocalDataToMultiplyItSize.AutoSize = true;
            this.cbAlignLocalDataToMultiplyItSize.Location = new System.Drawing.Point(4, 32);
            this.cbAlignLocalDataToMultiplyItSize.Margin = new System.Windows.Forms.Padding(4);
            this.cbAlignLocalDataToMultiplyItSize.Name = "cbAlignLocalDataToMultiplyItSize";
            this.cbAlignLocalDataToMultiplyItSize.Size = new System.Drawing.Size(448, 20);
            this.cbAlignLocalDataToMultiplyItSize.TabIndex = 1;
            this.cbAlignLocalDataToMultiplyItSize.Text = "Wyrównaj adresy zmiennych lokalnych do wielokrotnoœci ich rozmiarów";
            this.cbAlignLocalDataToMultiplyItSize.UseVisualStyleBackColor = true;
            // 
            // cbEnableFenixilleOutput
            // 
            this.cbEnableFenixilleOutput.AutoSize = true;
            this.cbEnableFenixilleOutput.Enabled = false;
            this.cbEnableFenixilleOutput.Location = new System.Drawing.Point(4, 60);
            this.cbEnableFenixilleOutput.Margin = new System.Windows.Forms.Padding(4);
            this.cbEnableFenixilleOutput.Name = "cbEnableFenixilleOutput";
            this.cbEnableFenixilleOutput.Size = new System.Drawing.Size(478, 20);
            this.cbEnableFenixilleOutput.TabIndex = 2;
            this.cbEnableFenixilleOutput.Text = "Generowanie informacji dla œledzenia wykonywania programu przez Fenixile";
            this.cbEnableFenixilleOutput.UseVisualStyleBackColor = true;
            // 
            // cbSkipBadPOUsInCompilation
            // 
            this.cbSkipBadPOUsInCompilation.AutoSize = true;
            this.cbSkipBadPOUsInCompilation.Location = new System.Drawing.Point(4, 88);
            this.cbSkipBadPOUsInCompilation.Margin = new System.Windows.Forms.Padding(4);
            this.cbSkipBadPOUsInCompilation.Name = "cbSkipBadPOUsInCompilation";
            this.cbSkipBadPOUsInCompilation.Size = new System.Drawing.Size(318, 20);
            this.cbSkipBadPOUsInCompilation.TabIndex = 3;
            this.cbSkipBadPOUsInCompilation.Text = "Pomijaj b³êdne obiekty POU podczas kompilacji";
            this.cbSkipBadPOUsInCompilation.UseVisualStyleBackColor = true;
            // 
            // cbAllowCppCommentsInST
            // 
            this.cbAllowCppCommentsInST.AutoSize = true;
            this.cbAllowCppCommentsInST.Checked = true;
            this.cbAllowCppCommentsInST.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbAllowCppCommentsInST.Location = new System.Drawing.Point(4, 116);
            this.cbAllowCppCommentsInST.Margin = new System.Windows.Forms.Padding(4);
            this.cbAllowCppCommentsInST.Name = "cbAllowCppCommentsInST";
            this.cbAllowCppCommentsInST.Size = new System.Drawing.Size(685, 20);
            this.cbAllowCppCommentsInST.TabIndex = 4;
            this.cbAllowCppCommentsInST.Text = "Zezwalaj na u¿ywanie jednolinijkowych komentarzy z C++ (//) w kodzie jêzyka ST (s" +
    "poza standardu IEC 61131-3)";
            this.cbAllowCppCommentsInST.UseVisualStyleBackColor = true;
            // 
            // cbAllowToUseNestedComments
            // 
            this.cbAllowToUseNestedComments.AutoSize = true;
            this.cbAllowToUseNestedComments.Checked = true;
            this.cbAllowToUseNestedComments.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbAllowToUseNestedComments.Location = new System.Drawing.Point(4, 144);
            this.cbAllowToUseNestedComments.Margin = new System.Windows.Forms.Padding(4);
            this.cbAllowToUseNestedComments.Name = "cbAllowToUseNestedComments";
            this.cbAllowToUseNestedComments.Size = new System.Drawing.Size(445, 20);
            this.cbAllowToUseNestedComments.TabIndex = 5;
            this.cbAllowToUseNestedComments.Text = "Zezwalaj na u¿ywanie zagnie¿d¿onych komentarzy w kodzie jêzyka ST";
            this.cbAllowToUseNestedComments.UseVisualStyleBackColor = true;
            // 
            // cbAllowForLocalVarsOutput
            // 
            this.cbAllowForLocalVarsOutput.AutoSize = true;
            this.cbAllowForLocalVarsOutput.Location = new System.Drawing.Point(4, 172);
            this.cbAllowForLocalVarsOutput.Margin = new System.Windows.Forms.Padding(4);
            this.cbAllowForLocalVarsOutput.Name = "cbAllowForLocalVarsOutput";
            this.cbAllowForLocalVarsOutput.Size = new System.Drawing.Size(450, 20);
            this.cbAllowForLocalVarsOutput.TabIndex = 6;
            this.cbAllowForLocalVarsOutput.Text = "Generowanie informacji do œledzenia zmiennych lokalnych w programie";
            this.cbAllowForLocalVarsOutput.UseVisualStyleBackColor = true;
            // 
            // cbGVCompabilityWithStd
            // 
            this.cbGVCompabilityWithStd.AutoSize = true;
            this.cbGVCompabilityWithStd.Location = new System.Drawing.Point(4, 200);
            this.cbGVCompabilityWithStd.Margin = new System.Windows.Forms.Padding(4);
            this.cbGVCompabilityWithStd.Name = "cbGVCompabilityWithStd";
            this.cbGVCompabilityWithStd.Size = new System.Drawing.Size(517, 20);
            this.cbGVCompabilityWithStd.TabIndex = 7;
            this.cbGVCompabilityWithStd.Text = "Wymuszaj interpretacjê zmiennych globalnych zgodnie ze standardem IEC 61131-3";
            this.cbGVCompabilityWithStd.UseVisualStyleBackColor = true;
            // 
            // cbKeepIdentsInUpperCase
            // 
            this.cbKeepIdentsInUpperCase.AutoSize = true;
            this.cbKeepIdentsInUpperCase.Checked = true;
            this.cbKeepIdentsInUpperCase.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbKeepIdentsInUpperCase.Location = new System.Drawing.Point(4, 228);
            this.cbKeepIdentsInUpperCase.Margin = new System.Windows.Forms.Padding(4);
            this.cbKeepIdentsInUpperCase.Name = "cbKeepIdentsInUpperCase";
            this.cbKeepIdentsInUpperCase.Size = new System.Drawing.Size(679, 20);
            this.cbKeepIdentsInUpperCase.TabIndex = 8;
            this.cbKeepIdentsInUpperCase.Text = "Utrzymuj nazwy identyfikatorów pisane du¿ymi literami (w³¹czyæ w celu kompatybil" +
    "noœci ze starszymi wersjami)";
            this.cbKeepIdentsInUpperCase.UseVisualStyleBackColor = true;
            // 
            // cbUseDINTinsteadofINT
            // 
            this.cbUseDINTinsteadofINT.AutoSize = true;
            this.cbUseDINTinsteadofINT.Location = new System.Drawing.Point(4, 256);
            this.cbUseDINTinsteadofINT.Margin = new System.Windows.Forms.Padding(4);
            this.cbUseDINTinsteadofINT.Name = "cbUseDINTinsteadofINT";
            this.cbUseDINTinsteadofINT.Size = new System.Drawing.Size(264, 20);
            this.cbUseDINTinsteadofINT.TabIndex = 9;
            this.cbUseDINTinsteadofINT.Text = "Traktuj domyœlne litera³y INT jako DINT";
            this.cbUseDINTinsteadofINT.UseVisualStyleBackColor = true;
            // 
            // cbDoNotCheckAllBlockInputs
            // 
            this.cbDoNotCheckAllBlockInputs.AutoSize = true;
            this.cbDoNotCheckAllBlockInputs.Location = new System.Drawing.Point(4, 284);
            this.cbDoNotCheckAllBlockInputs.Margin = new System.Windows.Forms.Padding(4);
            this.cbDoNotCheckAllBlockInputs.Name = "cbDoNotCheckAllBlockInputs";
            this.cbDoNotCheckAllBlockInputs.Size = new System.Drawing.Size(393, 20);
            this.cbDoNotCheckAllBlockInputs.TabIndex = 10;
            this.cbDoNotCheckAllBlockInputs.Text = "Nie sprawdzaj u¿ycia wszystkich wejœæ bloków funkcjonalnych";
            this.cbDoNotCheckAllBlockInputs.UseVisualStyleBackColor = true;
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.Controls.Add(this.lblUseMaximumErrors);
            this.flowLayoutPanel1.Controls.Add(this.tbMaximumAmountOfErrors);
            this.flowLayoutPanel1.Location = new System.Drawing.Point(4, 312);
            this.flowLayoutPanel1.Margin = new System.Windows.Forms.Padding(4);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            this.flowLayoutPanel1.Size = new System.Drawing.Size(760, 32);
            this.flowLayoutPanel1.TabIndex = 12;
            // 
            // lblUseMaximumErrors
            // 
            this.lblUseMaximumErrors.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.lblUseMaximumErrors.AutoSize = true;
            this.lblUseMaximumErrors.Location = new System.Drawing.Point(4, 7);
            this.lblUseMaximumErrors.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblUseMaximumErrors.Name = "lblUseMaximumErrors";
            this.lblUseMaximumErrors.Size = new System.Drawing.Size(344, 16);
            this.lblUseMaximumErrors.TabIndex = 12;
            this.lblUseMaximumErrors.Text = "Maksymalna liczba b³êdów zg³aszana przez kompilator:";
            // 
            // tbMaximumAmountOfErrors
            // 
            this.tbMaximumAmountOfErrors.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.tbMaximumAmountOfErrors.Location = new System.Drawing.Point(356, 4);
            this.tbMaximumAmountOfErrors.Margin = new System.Windows.Forms.Padding(4);
            this.tbMaximumAmountOfErrors.Name = "tbMaximumAmountOfErrors";
            this.tbMaximumAmountOfErrors.Size = new System.Drawing.Size(125, 22);
            this.tbMaximumAmountOfErrors.TabIndex = 11;
            // 
            // cbAllowForBitAccess
            // 
            this.cbAllowForBitAccess.AutoSize = true;
            this.cbAllowForBitAccess.Location = new System.Drawing.Point(4, 352);
            this.cbAllowForBitAccess.Margin = new System.Windows.Forms.Padding(4);
            this.cbAllowForBitAccess.Name = "cbAllowForBitAccess";
            this.cbAllowForBitAccess.Size = new System.Drawing.Size(418, 20);
            this.cbAllowForBitAccess.TabIndex = 13;
            this.cbAllowForBitAccess.Text = "Zezwalaj na stosowanie bitowego dostêpu do prostych zmiennych";
            this.cbAllowForBitAccess.UseVisualStyleBackColor = true;
            // 
            // cbTakeTypeDeclarationFirst
            // 
            this.cbTakeTypeDeclarationFirst.AutoSize = true;
            this.cbTakeTypeDeclarationFirst.Location = new System.Drawing.Point(4, 380);
            this.cbTakeTypeDeclarationFirst.Margin = new System.Windows.Forms.Padding(4);
            this.cbTakeTypeDeclarationFirst.Name = "cbTakeTypeDeclarationFirst";
            this.cbTakeTypeDeclarationFirst.Size = new System.Drawing.Size(343, 20);
            this.cbTakeTypeDeclarationFirst.TabIndex = 14;
            this.cbTakeTypeDeclarationFirst.Text = "Wymuszaj interpretacjê typów na pocz¹tku kompilacji";
            this.cbTakeTypeDeclarationFirst.UseVisualStyleBackColor = true;
            // 
            // cbDeleteGlobalShadowVars
            // 
            this.cbDeleteGlobalShadowVars.AutoSize = true;
            this.cbDeleteGlobalShadowVars.Location = new System.Drawing.Point(4, 408);
            this.cbDeleteGlobalShadowVars.Margin = new System.Windows.Forms.Padding(4);
            this.cbDeleteGlobalShadowVars.Name = "cbDeleteGlobalShadowVars";
            this.cbDeleteGlobalShadowVars.Size = new System.Drawing.Size(374, 20);
            this.cbDeleteGlobalShadowVars.TabIndex = 21;
            this.cbDeleteGlobalShadowVars.Text = "U¿yj jednozadaniowej optymalizacji zmiennych globalnych";
            this.cbDeleteGlobalShadowVars.UseVisualStyleBackColor = true;
            // 
            // cbUseOverlayMaps
            // 
            this.cbUseOverlayMaps.AutoSize = true;
            this.cbUseOverlayMaps.Location = new System.Drawing.Point(4, 436);
            this.cbUseOverlayMaps.Margin = new System.Windows.Forms.Padding(4);
            this.cbUseOverlayMaps.Name = "cbUseOverlayMaps";
            this.cbUseOverlayMaps.Size = new System.Drawing.Size(348, 20);
            this.cbUseOverlayMaps.TabIndex = 22;
            this.cbUseOverlayMaps.Text = "U¿yj scalania zmiennych lokalnych (eksperymentalne)";
            this.cbUseOverlayMaps.UseVisualStyleBackColor = true;
            // 
            // flOptimizationLevel
            // 
            this.flOptimizationLevel.AutoSize = true;
            this.flOptimizationLevel.Controls.Add(this.OptimizationLevelLabel);
            this.flOptimizationLevel.Controls.Add(this.OptimizationLevelSpin);
            this.flOptimizationLevel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.flOptimizationLevel.Location = new System.Drawing.Point(3, 463);
            this.flOptimizationLevel.Name = "flOptimizationLevel";
            this.flOptimizationLevel.Size = new System.Drawing.Size(762, 30);
            this.flOptimizationLevel.TabIndex = 20;
            // 
            // OptimizationLevelLabel
            // 
            this.OptimizationLevelLabel.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.OptimizationLevelLabel.AutoSize = true;
            this.OptimizationLevelLabel.Location = new System.Drawing.Point(4, 7);
            this.OptimizationLevelLabel.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.OptimizationLevelLabel.Name = "OptimizationLevelLabel";
            this.OptimizationLevelLabel.Size = new System.Drawing.Size(137, 16);
            this.OptimizationLevelLabel.TabIndex = 5;
            this.OptimizationLevelLabel.Text = "Poziom optymalizacji:";
            // 
            // OptimizationLevelSpin
            // 
            this.OptimizationLevelSpin.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.OptimizationLevelSpin.Location = new System.Drawing.Point(149, 4);
            this.OptimizationLevelSpin.Margin = new System.Windows.Forms.Padding(4);
            this.OptimizationLevelSpin.Maximum = new decimal(new int[] {
            5,
            0,
            0,
            0});
            this.OptimizationLevelSpin.Name = "OptimizationLevelSpin";
            this.OptimizationLevelSpin.Size = new System.Drawing.Size(56, 22);
            this.OptimizationLevelSpin.TabIndex = 6;
            // 
            // flPanelCompilerDefaults
            // 
            this.flPanelCompilerDefaults.AutoSize = true;
            this.flPanelCompilerDefaults.Controls.Add(this.chkSetDefaultCompilerFlags);
            this.flPanelCompilerDefaults.Controls.Add(this.bResetCompilerDefaults);
            this.flPanelCompilerDefaults.Dock = System.Windows.Forms.DockStyle.Fill;
            this.flPanelCompilerDefaults.Location = new System.Drawing.Point(3, 499);
            this.flPanelCompilerDefaults.Name = "flPanelCompilerDefaults";
            this.flPanelCompilerDefaults.Size = new System.Drawing.Size(762, 64);
            this.flPanelCompilerDefaults.TabIndex = 19;
            // 
            // chkSetDefaultCompilerFlags
            // 
            this.chkSetDefaultCompilerFlags.AutoSize = true;
            this.flPanelCompilerDefaults.SetFlowBreak(this.chkSetDefaultCompilerFlags, true);
            this.chkSetDefaultCompilerFlags.Location = new System.Drawing.Point(3, 3);
            this.chkSetDefaultCompilerFlags.Name = "chkSetDefaultCompilerFlags";
            this.chkSetDefaultCompilerFlags.Size = new System.Drawing.Size(323, 20);
            this.chkSetDefaultCompilerFlags.TabIndex = 18;
            this.chkSetDefaultCompilerFlags.Text = "Ustaw jako opcje domyœlne dla nowych projektów";
            this.toolTip1.SetToolTip(this.chkSetDefaultCompilerFlags, "Uses the above option settings as default for new projects");
            this.chkSetDefaultCompilerFlags.UseVisualStyleBackColor = true;
            // 
            // bResetCompilerDefaults
            // 
            this.bResetCompilerDefaults.AutoSize = true;
            this.bResetCompilerDefaults.Location = new System.Drawing.Point(3, 35);
            this.bResetCompilerDefaults.Name = "bResetCompilerDefaults";
            this.bResetCompilerDefaults.Size = new System.Drawing.Size(170, 26);
            this.bResetCompilerDefaults.TabIndex = 17;
            this.bResetCompilerDefaults.Text = "Reset to defaults";
            this.toolTip1.SetToolTip(this.bResetCompilerDefaults, "Resets current project to default settings ");
            this.bResetCompilerDefaults.UseVisualStyleBackColor = true;
            this.bResetCompilerDefaults.Click += new System.EventHandler(this.bResetCompilerDefaults_Click);
            // 
            // tpDebugInfo
            // 
            this.tpDebugInfo.Controls.Add(this.gbDCPContents);
            this.tpDebugInfo.Location = new System.Drawing.Point(4, 25);
            this.tpDebugInfo.Margin = new System.Windows.Forms.Padding(4);
            this.tpDebugInfo.Name = "tpDebugInfo";
            this.tpDebugInfo.Padding = new System.Windows.Forms.Padding(4);
            this.tpDebugInfo.Size = new System.Drawing.Size(829, 352);
            this.tpDebugInfo.TabIndex = 9;
            this.tpDebugInfo.Text = "Debug";
            this.tpDebugInfo.UseVisualStyleBackColor = true;
            // 
            // gbDCPContents
            // 
            this.gbDCPContents.Controls.Add(this.flPanel2);
            this.gbDCPContents.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gbDCPContents.Location = new System.Drawing.Point(4, 4);
            this.gbDCPContents.Margin = new System.Windows.Forms.Padding(4);
            this.gbDCPContents.Name = "gbDCPContents";
            this.gbDCPContents.Padding = new System.Windows.Forms.Padding(4);
            this.gbDCPContents.Size = new System.Drawing.Size(821, 344);
            this.gbDCPContents.TabIndex = 1;
            this.gbDCPContents.TabStop = false;
            this.gbDCPContents.Text = "DCP contents";
            // 
            // flPanel2
            // 
            this.flPanel2.Controls.Add(this.cbDCPRemoveVMASM);
            this.flPanel2.Controls.Add(this.cbDCPIncludeSourceInfo);
            this.flPanel2.Controls.Add(this.cbDCPIncludeSourceQuotation);
            this.flPanel2.Controls.Add(this.flowLayoutPanel2);
            this.flPanel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.flPanel2.FlowDirection = System.Windows.Forms.FlowDirection.TopDown;
            this.flPanel2.Location = new System.Drawing.Point(4, 19);
            this.flPanel2.Margin = new System.Windows.Forms.Padding(4);
            this.flPanel2.Name = "flPanel2";
            this.flPanel2.Size = new System.Drawing.Size(813, 321);
            this.flPanel2.TabIndex = 1;
            // 
            // cbDCPRemoveVMASM
            // 
            this.cbDCPRemoveVMASM.AutoSize = true;
            this.cbDCPRemoveVMASM.Location = new System.Drawing.Point(4, 4);
            this.cbDCPRemoveVMASM.Margin = new System.Windows.Forms.Padding(4);
            this.cbDCPRemoveVMASM.Name = "cbDCPRemoveVMASM";
            this.cbDCPRemoveVMASM.Size = new System.Drawing.Size(232, 20);
            this.cbDCPRemoveVMASM.TabIndex = 0;
            this.cbDCPRemoveVMASM.Text = "Removes VMASM code from DCP";
            this.cbDCPRemoveVMASM.UseVisualStyleBackColor = true;
            // 
            // cbDCPIncludeSourceInfo
            // 
            this.cbDCPIncludeSourceInfo.AutoSize = true;
            this.cbDCPIncludeSourceInfo.Location = new System.Drawing.Point(4, 32);
            this.cbDCPIncludeSourceInfo.Margin = new System.Windows.Forms.Padding(4);
            this.cbDCPIncludeSourceInfo.Name = "cbDCPIncludeSourceInfo";
            this.cbDCPIncludeSourceInfo.Size = new System.Drawing.Size(222, 20);
            this.cbDCPIncludeSourceInfo.TabIndex = 1;
            this.cbDCPIncludeSourceInfo.Text = "Include source information marks";
            this.cbDCPIncludeSourceInfo.UseVisualStyleBackColor = true;
            // 
            // cbDCPIncludeSourceQuotation
            // 
            this.cbDCPIncludeSourceQuotation.AutoSize = true;
            this.cbDCPIncludeSourceQuotation.Location = new System.Drawing.Point(4, 60);
            this.cbDCPIncludeSourceQuotation.Margin = new System.Windows.Forms.Padding(4);
            this.cbDCPIncludeSourceQuotation.Name = "cbDCPIncludeSourceQuotation";
            this.cbDCPIncludeSourceQuotation.Size = new System.Drawing.Size(172, 20);
            this.cbDCPIncludeSourceQuotation.TabIndex = 2;
            this.cbDCPIncludeSourceQuotation.Text = "Include source quotation";
            this.cbDCPIncludeSourceQuotation.UseVisualStyleBackColor = true;
            // 
            // flowLayoutPanel2
            // 
            this.flowLayoutPanel2.AutoSize = true;
            this.flowLayoutPanel2.Controls.Add(this.chkSetDefaultDebugFlags);
            this.flowLayoutPanel2.Controls.Add(this.bResetDebugDefaults);
            this.flowLayoutPanel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.flowLayoutPanel2.Location = new System.Drawing.Point(3, 87);
            this.flowLayoutPanel2.Name = "flowLayoutPanel2";
            this.flowLayoutPanel2.Size = new System.Drawing.Size(505, 64);
            this.flowLayoutPanel2.TabIndex = 19;
            // 
            // chkSetDefaultDebugFlags
            // 
            this.chkSetDefaultDebugFlags.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.chkSetDefaultDebugFlags.AutoSize = true;
            this.flowLayoutPanel2.SetFlowBreak(this.chkSetDefaultDebugFlags, true);
            this.chkSetDefaultDebugFlags.Location = new System.Drawing.Point(3, 3);
            this.chkSetDefaultDebugFlags.Name = "chkSetDefaultDebugFlags";
            this.chkSetDefaultDebugFlags.Size = new System.Drawing.Size(323, 20);
            this.chkSetDefaultDebugFlags.TabIndex = 18;
            this.chkSetDefaultDebugFlags.Text = "Ustaw jako opcje domyœlne dla nowych projektów";
            this.toolTip1.SetToolTip(this.chkSetDefaultDebugFlags, "Uses the above option settings as default for new projects");
            this.chkSetDefaultDebugFlags.UseVisualStyleBackColor = true;
            // 
            // bResetDebugDefaults
            // 
            this.bResetDebugDefaults.AutoSize = true;
            this.bResetDebugDefaults.Location = new System.Drawing.Point(3, 35);
            this.bResetDebugDefaults.Name = "bResetDebugDefaults";
            this.bResetDebugDefaults.Size = new System.Drawing.Size(170, 26);
            this.bResetDebugDefaults.TabIndex = 17;
            this.bResetDebugDefaults.Text = "Reset to defaults";
            this.toolTip1.SetToolTip(this.bResetDebugDefaults, "Resets current project to default settings ");
            this.bResetDebugDefaults.UseVisualStyleBackColor = true;
            this.bResetDebugDefaults.Click += new System.EventHandler(this.bResetDebugDefaults_Click);
            // 
            // tpHelpConfig
            // 
            this.tpHelpConfig.Controls.Add(this.rbUseShellExecAsHelpDisp);
            this.tpHelpConfig.Controls.Add(this.rbUseAdobeReaderAsHelpDisp);
            this.tpHelpConfig.Controls.Add(this.rbUseSumatraAsHelpDisp);
            this.tpHelpConfig.Controls.Add(this.lSumatraExecutable);
            this.tpHelpConfig.Controls.Add(this.lHelpPathRoot);
            this.tpHelpConfig.Controls.Add(this.textBox3);
            this.tpHelpConfig.Controls.Add(this.chDisplayHelpAsMDI);
            this.tpHelpConfig.Controls.Add(this.textBox2);
            this.tpHelpConfig.Location = new System.Drawing.Point(4, 25);
            this.tpHelpConfig.Margin = new System.Windows.Forms.Padding(4);
            this.tpHelpConfig.Name = "tpHelpConfig";
            this.tpHelpConfig.Size = new System.Drawing.Size(829, 352);
            this.tpHelpConfig.TabIndex = 7;
            this.tpHelpConfig.Text = "Pomoc";
            this.tpHelpConfig.UseVisualStyleBackColor = true;
            // 
            // rbUseShellExecAsHelpDisp
            // 
            this.rbUseShellExecAsHelpDisp.AutoSize = true;
            this.rbUseShellExecAsHelpDisp.Location = new System.Drawing.Point(15, 231);
            this.rbUseShellExecAsHelpDisp.Margin = new System.Windows.Forms.Padding(4);
            this.rbUseShellExecAsHelpDisp.Name = "rbUseShellExecAsHelpDisp";
            this.rbUseShellExecAsHelpDisp.Size = new System.Drawing.Size(520, 20);
            this.rbUseShellExecAsHelpDisp.TabIndex = 8;
            this.rbUseShellExecAsHelpDisp.TabStop = true;
            this.rbUseShellExecAsHelpDisp.Text = "U¿ywaj systemowej aplikacji do otwierania plików PDF w celu wyœwietlania pomocy";
            this.rbUseShellExecAsHelpDisp.UseVisualStyleBackColor = true;
            // 
            // rbUseAdobeReaderAsHelpDisp
            // 
            this.rbUseAdobeReaderAsHelpDisp.AutoSize = true;
            this.rbUseAdobeReaderAsHelpDisp.Location = new System.Drawing.Point(15, 203);
            this.rbUseAdobeReaderAsHelpDisp.Margin = new System.Windows.Forms.Padding(4);
            this.rbUseAdobeReaderAsHelpDisp.Name = "rbUseAdobeReaderAsHelpDisp";
            this.rbUseAdobeReaderAsHelpDisp.Size = new System.Drawing.Size(324, 20);
            this.rbUseAdobeReaderAsHelpDisp.TabIndex = 7;
            this.rbUseAdobeReaderAsHelpDisp.TabStop = true;
            this.rbUseAdobeReaderAsHelpDisp.Text = "U¿ywaj Adobe Reader jako wyœwietlacza pomocy";
            this.rbUseAdobeReaderAsHelpDisp.UseVisualStyleBackColor = true;
            // 
            // rbUseSumatraAsHelpDisp
            // 
            this.rbUseSumatraAsHelpDisp.AutoSize = true;
            this.rbUseSumatraAsHelpDisp.Checked = true;
            this.rbUseSumatraAsHelpDisp.Location = new System.Drawing.Point(15, 175);
            this.rbUseSumatraAsHelpDisp.Margin = new System.Windows.Forms.Padding(4);
            this.rbUseSumatraAsHelpDisp.Name = "rbUseSumatraAsHelpDisp";
            this.rbUseSumatraAsHelpDisp.Size = new System.Drawing.Size(311, 20);
            this.rbUseSumatraAsHelpDisp.TabIndex = 6;
            this.rbUseSumatraAsHelpDisp.TabStop = true;
            this.rbUseSumatraAsHelpDisp.Text = "U¿ywaj SumatraPDF jako wyœwietlacza pomocy";
            this.rbUseSumatraAsHelpDisp.UseVisualStyleBackColor = true;
            // 
            // lSumatraExecutable
            // 
            this.lSumatraExecutable.AutoSize = true;
            this.lSumatraExecutable.Location = new System.Drawing.Point(11, 150);
            this.lSumatraExecutable.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lSumatraExecutable.Name = "lSumatraExecutable";
            this.lSumatraExecutable.Size = new System.Drawing.Size(195, 16);
            this.lSumatraExecutable.TabIndex = 5;
            this.lSumatraExecutable.Text = "Plik wykonywalny SumatraPDF:";
            // 
            // lHelpPathRoot
            // 
            this.lHelpPathRoot.AutoSize = true;
            this.lHelpPathRoot.Location = new System.Drawing.Point(11, 60);
            this.lHelpPathRoot.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lHelpPathRoot.Name = "lHelpPathRoot";
            this.lHelpPathRoot.Size = new System.Drawing.Size(119, 16);
            this.lHelpPathRoot.TabIndex = 4;
            this.lHelpPathRoot.Text = "Katalog z pomoc¹:";
            // 
            // textBox3
            // 
            this.textBox3.Location = new System.Drawing.Point(241, 146);
            this.textBox3.Margin = new System.Windows.Forms.Padding(4);
            this.textBox3.Name = "textBox3";
            this.textBox3.Size = new System.Drawing.Size(553, 22);
            this.textBox3.TabIndex = 2;
            // 
            // chDisplayHelpAsMDI
            // 
            this.chDisplayHelpAsMDI.AutoSize = true;
            this.chDisplayHelpAsMDI.Checked = true;
            this.chDisplayHelpAsMDI.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chDisplayHelpAsMDI.Location = new System.Drawing.Point(15, 118);
            this.chDisplayHelpAsMDI.Margin = new System.Windows.Forms.Padding(4);
            this.chDisplayHelpAsMDI.Name = "chDisplayHelpAsMDI";
            this.chDisplayHelpAsMDI.Size = new System.Drawing.Size(371, 20);
            this.chDisplayHelpAsMDI.TabIndex = 1;
            this.chDisplayHelpAsMDI.Text = "Wyœwietlaj okno pomocy jako potomne wewn¹trz aplikacji";
            this.chDisplayHelpAsMDI.UseVisualStyleBackColor = true;
            // 
            // textBox2
            // 
            this.textBox2.Location = new System.Drawing.Point(241, 57);
            this.textBox2.Margin = new System.Windows.Forms.Padding(4);
            this.textBox2.Name = "textBox2";
            this.textBox2.Size = new System.Drawing.Size(553, 22);
            this.textBox2.TabIndex = 0;
            // 
            // tabPagePrinter
            // 
            this.tabPagePrinter.Controls.Add(this.domainUpDownMarginBottom);
            this.tabPagePrinter.Controls.Add(this.domainUpDownMarginTop);
            this.tabPagePrinter.Controls.Add(this.domainUpDownMarginRight);
            this.tabPagePrinter.Controls.Add(this.domainUpDownMarginLeft);
            this.tabPagePrinter.Controls.Add(this.checkBoxIsUpdate);
            this.tabPagePrinter.Controls.Add(this.groupBox7);
            this.tabPagePrinter.Controls.Add(this.checkBoxIsTable);
            this.tabPagePrinter.Controls.Add(this.groupBox5);
            this.tabPagePrinter.Controls.Add(this.groupBox6);
            this.tabPagePrinter.Controls.Add(this.groupBox2);
            this.tabPagePrinter.Location = new System.Drawing.Point(4, 25);
            this.tabPagePrinter.Margin = new System.Windows.Forms.Padding(4);
            this.tabPagePrinter.Name = "tabPagePrinter";
            this.tabPagePrinter.Size = new System.Drawing.Size(829, 352);
            this.tabPagePrinter.TabIndex = 8;
            this.tabPagePrinter.Text = "Page setup";
            this.tabPagePrinter.UseVisualStyleBackColor = true;
            // 
            // domainUpDownMarginBottom
            // 
            this.domainUpDownMarginBottom.Location = new System.Drawing.Point(717, 164);
            this.domainUpDownMarginBottom.Margin = new System.Windows.Forms.Padding(4);
            this.domainUpDownMarginBottom.Name = "domainUpDownMarginBottom";
            this.domainUpDownMarginBottom.Size = new System.Drawing.Size(77, 22);
            this.domainUpDownMarginBottom.TabIndex = 23;
            this.domainUpDownMarginBottom.Text = "2.0 cm";
            this.domainUpDownMarginBottom.Visible = false;
            // 
            // domainUpDownMarginTop
            // 
            this.domainUpDownMarginTop.Location = new System.Drawing.Point(632, 164);
            this.domainUpDownMarginTop.Margin = new System.Windows.Forms.Padding(4);
            this.domainUpDownMarginTop.Name = "domainUpDownMarginTop";
            this.domainUpDownMarginTop.Size = new System.Drawing.Size(77, 22);
            this.domainUpDownMarginTop.TabIndex = 22;
            this.domainUpDownMarginTop.Text = "2.0 cm";
            this.domainUpDownMarginTop.Visible = false;
            // 
            // domainUpDownMarginRight
            // 
            this.domainUpDownMarginRight.Location = new System.Drawing.Point(717, 132);
            this.domainUpDownMarginRight.Margin = new System.Windows.Forms.Padding(4);
            this.domainUpDownMarginRight.Name = "domainUpDownMarginRight";
            this.domainUpDownMarginRight.Size = new System.Drawing.Size(77, 22);
            this.domainUpDownMarginRight.TabIndex = 21;
            this.domainUpDownMarginRight.Text = "1.5 cm";
            this.domainUpDownMarginRight.Visible = false;
            // 
            // domainUpDownMarginLeft
            // 
            this.domainUpDownMarginLeft.Location = new System.Drawing.Point(632, 132);
            this.domainUpDownMarginLeft.Margin = new System.Windows.Forms.Padding(4);
            this.domainUpDownMarginLeft.Name = "domainUpDownMarginLeft";
            this.domainUpDownMarginLeft.Size = new System.Drawing.Size(77, 22);
            this.domainUpDownMarginLeft.TabIndex = 20;
            this.domainUpDownMarginLeft.Text = "2.5 cm";
            this.domainUpDownMarginLeft.Visible = false;
            // 
            // checkBoxIsUpdate
            // 
            this.checkBoxIsUpdate.AutoSize = true;
            this.checkBoxIsUpdate.Checked = true;
            this.checkBoxIsUpdate.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBoxIsUpdate.Location = new System.Drawing.Point(15, 322);
            this.checkBoxIsUpdate.Margin = new System.Windows.Forms.Padding(4);
            this.checkBoxIsUpdate.Name = "checkBoxIsUpdate";
            this.checkBoxIsUpdate.Size = new System.Drawing.Size(250, 20);
            this.checkBoxIsUpdate.TabIndex = 19;
            this.checkBoxIsUpdate.Text = "Update settings upon printing session";
            this.checkBoxIsUpdate.UseVisualStyleBackColor = true;
            // 
            // groupBox7
            // 
            this.groupBox7.Controls.Add(this.label9);
            this.groupBox7.Controls.Add(this.numericUpDownUserScale);
            this.groupBox7.Controls.Add(this.comboBoxFitType);
            this.groupBox7.Location = new System.Drawing.Point(620, 4);
            this.groupBox7.Margin = new System.Windows.Forms.Padding(4);
            this.groupBox7.Name = "groupBox7";
            this.groupBox7.Padding = new System.Windows.Forms.Padding(4);
            this.groupBox7.Size = new System.Drawing.Size(196, 121);
            this.groupBox7.TabIndex = 18;
            this.groupBox7.TabStop = false;
            this.groupBox7.Text = "Printing scale";
            // 
            // label9
            // 
            this.label9.AutoSize = true;
            this.label9.Location = new System.Drawing.Point(8, 64);
            this.label9.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(99, 16);
            this.label9.TabIndex = 18;
            this.label9.Text = "User scale (%):";
            // 
            // numericUpDownUserScale
            // 
            this.numericUpDownUserScale.Increment = new decimal(new int[] {
            5,
            0,
            0,
            0});
            this.numericUpDownUserScale.Location = new System.Drawing.Point(119, 62);
            this.numericUpDownUserScale.Margin = new System.Windows.Forms.Padding(4);
            this.numericUpDownUserScale.Maximum = new decimal(new int[] {
            200,
            0,
            0,
            0});
            this.numericUpDownUserScale.Name = "numericUpDownUserScale";
            this.numericUpDownUserScale.Size = new System.Drawing.Size(69, 22);
            this.numericUpDownUserScale.TabIndex = 17;
            this.numericUpDownUserScale.Value = new decimal(new int[] {
            100,
            0,
            0,
            0});
            // 
            // comboBoxFitType
            // 
            this.comboBoxFitType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxFitType.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.comboBoxFitType.FormattingEnabled = true;
            this.comboBoxFitType.Items.AddRange(new object[] {
            "Original size",
            "Fit to page horizontally",
            "Fit to page vertically",
            "Fit to page size",
            "User scale"});
            this.comboBoxFitType.Location = new System.Drawing.Point(8, 22);
            this.comboBoxFitType.Margin = new System.Windows.Forms.Padding(4);
            this.comboBoxFitType.Name = "comboBoxFitType";
            this.comboBoxFitType.Size = new System.Drawing.Size(179, 24);
            this.comboBoxFitType.TabIndex = 13;
            this.comboBoxFitType.SelectedIndexChanged += new System.EventHandler(this.comboBoxFitType_SelectedIndexChanged);
            // 
            // checkBoxIsTable
            // 
            this.checkBoxIsTable.AutoSize = true;
            this.checkBoxIsTable.Checked = true;
            this.checkBoxIsTable.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBoxIsTable.Location = new System.Drawing.Point(11, 171);
            this.checkBoxIsTable.Margin = new System.Windows.Forms.Padding(4);
            this.checkBoxIsTable.Name = "checkBoxIsTable";
            this.checkBoxIsTable.Size = new System.Drawing.Size(117, 20);
            this.checkBoxIsTable.TabIndex = 12;
            this.checkBoxIsTable.Text = "Draw title block";
            this.checkBoxIsTable.UseVisualStyleBackColor = true;
            // 
            // groupBox5
            // 
            this.groupBox5.Controls.Add(this.comboBoxPaperSize);
            this.groupBox5.Controls.Add(this.label6);
            this.groupBox5.Controls.Add(this.radioButtonLandscape);
            this.groupBox5.Controls.Add(this.radioButtonPortrait);
            this.groupBox5.Location = new System.Drawing.Point(420, 4);
            this.groupBox5.Margin = new System.Windows.Forms.Padding(4);
            this.groupBox5.Name = "groupBox5";
            this.groupBox5.Padding = new System.Windows.Forms.Padding(4);
            this.groupBox5.Size = new System.Drawing.Size(192, 121);
            this.groupBox5.TabIndex = 6;
            this.groupBox5.TabStop = false;
            this.groupBox5.Text = "Paper/Orientation";
            // 
            // comboBoxPaperSize
            // 
            this.comboBoxPaperSize.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxPaperSize.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.comboBoxPaperSize.FormattingEnabled = true;
            this.comboBoxPaperSize.Items.AddRange(new object[] {
            "A3",
            "A4",
            "A5",
            "Letter"});
            this.comboBoxPaperSize.Location = new System.Drawing.Point(95, 22);
            this.comboBoxPaperSize.Margin = new System.Windows.Forms.Padding(4);
            this.comboBoxPaperSize.Name = "comboBoxPaperSize";
            this.comboBoxPaperSize.Size = new System.Drawing.Size(88, 24);
            this.comboBoxPaperSize.TabIndex = 20;
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(8, 26);
            this.label6.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(75, 16);
            this.label6.TabIndex = 35;
            this.label6.Text = "Paper size:";
            // 
            // radioButtonLandscape
            // 
            this.radioButtonLandscape.AutoSize = true;
            this.radioButtonLandscape.Location = new System.Drawing.Point(8, 87);
            this.radioButtonLandscape.Margin = new System.Windows.Forms.Padding(4);
            this.radioButtonLandscape.Name = "radioButtonLandscape";
            this.radioButtonLandscape.Size = new System.Drawing.Size(94, 20);
            this.radioButtonLandscape.TabIndex = 1;
            this.radioButtonLandscape.Text = "Landscape";
            this.radioButtonLandscape.UseVisualStyleBackColor = true;
            // 
            // radioButtonPortrait
            // 
            this.radioButtonPortrait.AutoSize = true;
            this.radioButtonPortrait.Checked = true;
            this.radioButtonPortrait.Location = new System.Drawing.Point(8, 58);
            this.radioButtonPortrait.Margin = new System.Windows.Forms.Padding(4);
            this.radioButtonPortrait.Name = "radioButtonPortrait";
            this.radioButtonPortrait.Size = new System.Drawing.Size(68, 20);
            this.radioButtonPortrait.TabIndex = 0;
            this.radioButtonPortrait.TabStop = true;
            this.radioButtonPortrait.Text = "Portrait";
            this.radioButtonPortrait.UseVisualStyleBackColor = true;
            // 
            // groupBox6
            // 
            this.groupBox6.Controls.Add(this.checkBoxIsTitle);
            this.groupBox6.Controls.Add(this.checkBoxIsVersion);
            this.groupBox6.Controls.Add(this.checkBoxIsPou);
            this.groupBox6.Controls.Add(this.checkBoxIsAuthor);
            this.groupBox6.Controls.Add(this.checkBoxIsCompany);
            this.groupBox6.Controls.Add(this.checkBoxIsDate);
            this.groupBox6.Controls.Add(this.checkBoxIsPageNumber);
            this.groupBox6.Controls.Add(this.checkBoxIsProject);
            this.groupBox6.Controls.Add(this.checkBoxIsFilename);
            this.groupBox6.Location = new System.Drawing.Point(7, 199);
            this.groupBox6.Margin = new System.Windows.Forms.Padding(4);
            this.groupBox6.Name = "groupBox6";
            this.groupBox6.Padding = new System.Windows.Forms.Padding(4);
            this.groupBox6.Size = new System.Drawing.Size(543, 114);
            this.groupBox6.TabIndex = 7;
            this.groupBox6.TabStop = false;
            this.groupBox6.Text = "Title block fields";
            // 
            // checkBoxIsTitle
            // 
            this.checkBoxIsTitle.AutoSize = true;
            this.checkBoxIsTitle.Checked = true;
            this.checkBoxIsTitle.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBoxIsTitle.Location = new System.Drawing.Point(8, 23);
            this.checkBoxIsTitle.Margin = new System.Windows.Forms.Padding(4);
            this.checkBoxIsTitle.Name = "checkBoxIsTitle";
            this.checkBoxIsTitle.Size = new System.Drawing.Size(72, 20);
            this.checkBoxIsTitle.TabIndex = 8;
            this.checkBoxIsTitle.Text = "Subject";
            this.checkBoxIsTitle.UseVisualStyleBackColor = true;
            // 
            // checkBoxIsVersion
            // 
            this.checkBoxIsVersion.AutoSize = true;
            this.checkBoxIsVersion.Checked = true;
            this.checkBoxIsVersion.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBoxIsVersion.Location = new System.Drawing.Point(145, 52);
            this.checkBoxIsVersion.Margin = new System.Windows.Forms.Padding(4);
            this.checkBoxIsVersion.Name = "checkBoxIsVersion";
            this.checkBoxIsVersion.Size = new System.Drawing.Size(116, 20);
            this.checkBoxIsVersion.TabIndex = 19;
            this.checkBoxIsVersion.Text = "Project version";
            this.checkBoxIsVersion.UseVisualStyleBackColor = true;
            // 
            // checkBoxIsPou
            // 
            this.checkBoxIsPou.AutoSize = true;
            this.checkBoxIsPou.Checked = true;
            this.checkBoxIsPou.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBoxIsPou.Location = new System.Drawing.Point(292, 52);
            this.checkBoxIsPou.Margin = new System.Windows.Forms.Padding(4);
            this.checkBoxIsPou.Name = "checkBoxIsPou";
            this.checkBoxIsPou.Size = new System.Drawing.Size(93, 20);
            this.checkBoxIsPou.TabIndex = 18;
            this.checkBoxIsPou.Text = "POU name";
            this.checkBoxIsPou.UseVisualStyleBackColor = true;
            // 
            // checkBoxIsAuthor
            // 
            this.checkBoxIsAuthor.AutoSize = true;
            this.checkBoxIsAuthor.Checked = true;
            this.checkBoxIsAuthor.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBoxIsAuthor.Location = new System.Drawing.Point(416, 52);
            this.checkBoxIsAuthor.Margin = new System.Windows.Forms.Padding(4);
            this.checkBoxIsAuthor.Name = "checkBoxIsAuthor";
            this.checkBoxIsAuthor.Size = new System.Drawing.Size(65, 20);
            this.checkBoxIsAuthor.TabIndex = 17;
            this.checkBoxIsAuthor.Text = "Author";
            this.checkBoxIsAuthor.UseVisualStyleBackColor = true;
            // 
            // checkBoxIsCompany
            // 
            this.checkBoxIsCompany.AutoSize = true;
            this.checkBoxIsCompany.Checked = true;
            this.checkBoxIsCompany.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBoxIsCompany.Location = new System.Drawing.Point(292, 23);
            this.checkBoxIsCompany.Margin = new System.Windows.Forms.Padding(4);
            this.checkBoxIsCompany.Name = "checkBoxIsCompany";
            this.checkBoxIsCompany.Size = new System.Drawing.Size(85, 20);
            this.checkBoxIsCompany.TabIndex = 16;
            this.checkBoxIsCompany.Text = "Company";
            this.checkBoxIsCompany.UseVisualStyleBackColor = true;
            // 
            // checkBoxIsDate
            // 
            this.checkBoxIsDate.AutoSize = true;
            this.checkBoxIsDate.Checked = true;
            this.checkBoxIsDate.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBoxIsDate.Location = new System.Drawing.Point(292, 80);
            this.checkBoxIsDate.Margin = new System.Windows.Forms.Padding(4);
            this.checkBoxIsDate.Name = "checkBoxIsDate";
            this.checkBoxIsDate.Size = new System.Drawing.Size(56, 20);
            this.checkBoxIsDate.TabIndex = 10;
            this.checkBoxIsDate.Text = "Date";
            this.checkBoxIsDate.UseVisualStyleBackColor = true;
            // 
            // checkBoxIsPageNumber
            // 
            this.checkBoxIsPageNumber.AutoSize = true;
            this.checkBoxIsPageNumber.Checked = true;
            this.checkBoxIsPageNumber.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBoxIsPageNumber.Location = new System.Drawing.Point(416, 80);
            this.checkBoxIsPageNumber.Margin = new System.Windows.Forms.Padding(4);
            this.checkBoxIsPageNumber.Name = "checkBoxIsPageNumber";
            this.checkBoxIsPageNumber.Size = new System.Drawing.Size(108, 20);
            this.checkBoxIsPageNumber.TabIndex = 9;
            this.checkBoxIsPageNumber.Text = "Page number";
            this.checkBoxIsPageNumber.UseVisualStyleBackColor = true;
            // 
            // checkBoxIsProject
            // 
            this.checkBoxIsProject.AutoSize = true;
            this.checkBoxIsProject.Checked = true;
            this.checkBoxIsProject.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBoxIsProject.Location = new System.Drawing.Point(8, 52);
            this.checkBoxIsProject.Margin = new System.Windows.Forms.Padding(4);
            this.checkBoxIsProject.Name = "checkBoxIsProject";
            this.checkBoxIsProject.Size = new System.Drawing.Size(106, 20);
            this.checkBoxIsProject.TabIndex = 7;
            this.checkBoxIsProject.Text = "Project name";
            this.checkBoxIsProject.UseVisualStyleBackColor = true;
            // 
            // checkBoxIsFilename
            // 
            this.checkBoxIsFilename.AutoSize = true;
            this.checkBoxIsFilename.Checked = true;
            this.checkBoxIsFilename.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBoxIsFilename.Location = new System.Drawing.Point(8, 80);
            this.checkBoxIsFilename.Margin = new System.Windows.Forms.Padding(4);
            this.checkBoxIsFilename.Name = "checkBoxIsFilename";
            this.checkBoxIsFilename.Size = new System.Drawing.Size(83, 20);
            this.checkBoxIsFilename.TabIndex = 6;
            this.checkBoxIsFilename.Text = "Filename";
            this.checkBoxIsFilename.UseVisualStyleBackColor = true;
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.numericUpDownMarginBottom);
            this.groupBox2.Controls.Add(this.label2);
            this.groupBox2.Controls.Add(this.numericUpDownMarginTop);
            this.groupBox2.Controls.Add(this.numericUpDownPadding);
            this.groupBox2.Controls.Add(this.numericUpDownMarginRight);
            this.groupBox2.Controls.Add(this.numericUpDownMarginLeft);
            this.groupBox2.Controls.Add(this.label18);
            this.groupBox2.Controls.Add(this.label15);
            this.groupBox2.Controls.Add(this.label17);
            this.groupBox2.Controls.Add(this.label16);
            this.groupBox2.Controls.Add(this.checkBoxIsBoder);
            this.groupBox2.Location = new System.Drawing.Point(7, 4);
            this.groupBox2.Margin = new System.Windows.Forms.Padding(4);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Padding = new System.Windows.Forms.Padding(4);
            this.groupBox2.Size = new System.Drawing.Size(405, 121);
            this.groupBox2.TabIndex = 4;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Border margins";
            // 
            // numericUpDownMarginBottom
            // 
            this.numericUpDownMarginBottom.DecimalPlaces = 1;
            this.numericUpDownMarginBottom.Increment = new decimal(new int[] {
            1,
            0,
            0,
            65536});
            this.numericUpDownMarginBottom.Location = new System.Drawing.Point(317, 55);
            this.numericUpDownMarginBottom.Margin = new System.Windows.Forms.Padding(4);
            this.numericUpDownMarginBottom.Maximum = new decimal(new int[] {
            25,
            0,
            0,
            65536});
            this.numericUpDownMarginBottom.Name = "numericUpDownMarginBottom";
            this.numericUpDownMarginBottom.Size = new System.Drawing.Size(80, 22);
            this.numericUpDownMarginBottom.TabIndex = 15;
            this.numericUpDownMarginBottom.Value = new decimal(new int[] {
            2,
            0,
            0,
            0});
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(212, 90);
            this.label2.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(91, 16);
            this.label2.TabIndex = 17;
            this.label2.Text = "Padding (cm):";
            // 
            // numericUpDownMarginTop
            // 
            this.numericUpDownMarginTop.DecimalPlaces = 1;
            this.numericUpDownMarginTop.Increment = new decimal(new int[] {
            1,
            0,
            0,
            65536});
            this.numericUpDownMarginTop.Location = new System.Drawing.Point(101, 55);
            this.numericUpDownMarginTop.Margin = new System.Windows.Forms.Padding(4);
            this.numericUpDownMarginTop.Maximum = new decimal(new int[] {
            25,
            0,
            0,
            65536});
            this.numericUpDownMarginTop.Name = "numericUpDownMarginTop";
            this.numericUpDownMarginTop.Size = new System.Drawing.Size(80, 22);
            this.numericUpDownMarginTop.TabIndex = 15;
            this.numericUpDownMarginTop.Value = new decimal(new int[] {
            20,
            0,
            0,
            65536});
            // 
            // numericUpDownPadding
            // 
            this.numericUpDownPadding.DecimalPlaces = 1;
            this.numericUpDownPadding.Increment = new decimal(new int[] {
            1,
            0,
            0,
            65536});
            this.numericUpDownPadding.Location = new System.Drawing.Point(316, 87);
            this.numericUpDownPadding.Margin = new System.Windows.Forms.Padding(4);
            this.numericUpDownPadding.Maximum = new decimal(new int[] {
            10,
            0,
            0,
            65536});
            this.numericUpDownPadding.Name = "numericUpDownPadding";
            this.numericUpDownPadding.Size = new System.Drawing.Size(80, 22);
            this.numericUpDownPadding.TabIndex = 16;
            this.numericUpDownPadding.Value = new decimal(new int[] {
            5,
            0,
            0,
            65536});
            // 
            // numericUpDownMarginRight
            // 
            this.numericUpDownMarginRight.DecimalPlaces = 1;
            this.numericUpDownMarginRight.Increment = new decimal(new int[] {
            1,
            0,
            0,
            65536});
            this.numericUpDownMarginRight.Location = new System.Drawing.Point(317, 23);
            this.numericUpDownMarginRight.Margin = new System.Windows.Forms.Padding(4);
            this.numericUpDownMarginRight.Maximum = new decimal(new int[] {
            25,
            0,
            0,
            65536});
            this.numericUpDownMarginRight.Name = "numericUpDownMarginRight";
            this.numericUpDownMarginRight.Size = new System.Drawing.Size(80, 22);
            this.numericUpDownMarginRight.TabIndex = 15;
            this.numericUpDownMarginRight.Value = new decimal(new int[] {
            25,
            0,
            0,
            65536});
            // 
            // numericUpDownMarginLeft
            // 
            this.numericUpDownMarginLeft.DecimalPlaces = 1;
            this.numericUpDownMarginLeft.Increment = new decimal(new int[] {
            1,
            0,
            0,
            65536});
            this.numericUpDownMarginLeft.Location = new System.Drawing.Point(101, 23);
            this.numericUpDownMarginLeft.Margin = new System.Windows.Forms.Padding(4);
            this.numericUpDownMarginLeft.Maximum = new decimal(new int[] {
            25,
            0,
            0,
            65536});
            this.numericUpDownMarginLeft.Name = "numericUpDownMarginLeft";
            this.numericUpDownMarginLeft.Size = new System.Drawing.Size(80, 22);
            this.numericUpDownMarginLeft.TabIndex = 14;
            this.numericUpDownMarginLeft.Value = new decimal(new int[] {
            25,
            0,
            0,
            65536});
            // 
            // label18
            // 
            this.label18.AutoSize = true;
            this.label18.Location = new System.Drawing.Point(212, 60);
            this.label18.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label18.Name = "label18";
            this.label18.Size = new System.Drawing.Size(82, 16);
            this.label18.TabIndex = 3;
            this.label18.Text = "Bottom (cm):";
            // 
            // label15
            // 
            this.label15.AutoSize = true;
            this.label15.Location = new System.Drawing.Point(8, 26);
            this.label15.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label15.Name = "label15";
            this.label15.Size = new System.Drawing.Size(61, 16);
            this.label15.TabIndex = 0;
            this.label15.Text = "Left (cm):";
            // 
            // label17
            // 
            this.label17.AutoSize = true;
            this.label17.Location = new System.Drawing.Point(8, 58);
            this.label17.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label17.Name = "label17";
            this.label17.Size = new System.Drawing.Size(65, 16);
            this.label17.TabIndex = 2;
            this.label17.Text = "Top (cm):";
            // 
            // label16
            // 
            this.label16.AutoSize = true;
            this.label16.Location = new System.Drawing.Point(212, 26);
            this.label16.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label16.Name = "label16";
            this.label16.Size = new System.Drawing.Size(71, 16);
            this.label16.TabIndex = 1;
            this.label16.Text = "Right (cm):";
            // 
            // checkBoxIsBoder
            // 
            this.checkBoxIsBoder.AutoSize = true;
            this.checkBoxIsBoder.Checked = true;
            this.checkBoxIsBoder.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBoxIsBoder.Location = new System.Drawing.Point(12, 89);
            this.checkBoxIsBoder.Margin = new System.Windows.Forms.Padding(4);
            this.checkBoxIsBoder.Name = "checkBoxIsBoder";
            this.checkBoxIsBoder.Size = new System.Drawing.Size(101, 20);
            this.checkBoxIsBoder.TabIndex = 5;
            this.checkBoxIsBoder.Text = "Draw border";
            this.checkBoxIsBoder.UseVisualStyleBackColor = true;
            // 
            // CPDevConfig
            // 
            this.AcceptButton = this.button1;
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.button2;
            this.ClientSize = new System.Drawing.Size(837, 433);
            this.Controls.Add(this.tabControl1);
            this.Controls.Add(this.panel1);
            this.Margin = new System.Windows.Forms.Padding(4);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "CPDevConfig";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Load += new System.EventHandler(this.CPDevConfig_Load);
            this.panel1.ResumeLayout(false);
            this.tabControl1.ResumeLayout(false);
            this.tpDefaultsProj.ResumeLayout(false);
            this.gbDefLibraries.ResumeLayout(false);
            this.gbDefLibraries.PerformLayout();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.tpEditors.ResumeLayout(false);
            this.gbAutoSave.ResumeLayout(false);
            this.tableLayoutPanel2.ResumeLayout(false);
            this.tableLayoutPanel2.PerformLayout();
            this.groupBox4.ResumeLayout(false);
            this.groupBox4.PerformLayout();
            this.tpColors.ResumeLayout(false);
            this.groupBox3.ResumeLayout(false);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.TextAtribGB.ResumeLayout(false);
            this.TextAtribGB.PerformLayout();
            this.gbDefOptGroupBox.ResumeLayout(false);
            this.gbDefOptGroupBox.PerformLayout();
            this.gbSTEdFontColor.ResumeLayout(false);
            this.gbSTEdFontColor.PerformLayout();
            this.gbSTEdBgrColor.ResumeLayout(false);
            this.gbSTEdBgrColor.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.axSTCPD_Editor1)).EndInit();
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            this.gbEditorOptions.ResumeLayout(false);
            this.tpUInterface.ResumeLayout(false);
            this.gbLastFileList.ResumeLayout(false);
            this.gbLastFileList.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.RecentFileListEntries)).EndInit();
            this.tpCompiler.ResumeLayout(false);
            this.gbAdditionalColumns.ResumeLayout(false);
            this.gbAdditionalColumns.PerformLayout();
            this.gbCompilerOptions.ResumeLayout(false);
            this.flPanel1.ResumeLayout(false);
            this.flPanel1.PerformLayout();
            this.flowLayoutPanel1.ResumeLayout(false);
            this.flowLayoutPanel1.PerformLayout();
            this.flOptimizationLevel.ResumeLayout(false);
            this.flOptimizationLevel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.OptimizationLevelSpin)).EndInit();
            this.flPanelCompilerDefaults.ResumeLayout(false);
            this.flPanelCompilerDefaults.PerformLayout();
            this.tpDebugInfo.ResumeLayout(false);
            this.gbDCPContents.ResumeLayout(false);
            this.flPanel2.ResumeLayout(false);
            this.flPanel2.PerformLayout();
            this.flowLayoutPanel2.ResumeLayout(false);
            this.flowLayoutPanel2.PerformLayout();
            this.tpHelpConfig.ResumeLayout(false);
            this.tpHelpConfig.PerformLayout();
            this.tabPagePrinter.ResumeLayout(false);
            this.tabPagePrinter.PerformLayout();
            this.groupBox7.ResumeLayout(false);
            this.groupBox7.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownUserScale)).EndInit();
            this.groupBox5.ResumeLayout(false);
            this.groupBox5.PerformLayout();
            this.groupBox6.ResumeLayout(false);
            this.groupBox6.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownMarginBottom)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownMarginTop)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownPadding)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownMarginRight)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownMarginLeft)).EndInit();
            this.ResumeLayout(false);

        }
    }
}
