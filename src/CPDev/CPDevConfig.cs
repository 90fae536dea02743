/*
 * Options dialog that turns its controls' state into user configuration entries and, when a
 * project is attached, into that project's build options. On OK it first checks that the VM spec
 * path opens, then writes each option through ConfigManager.ConfigManager.DefaultUsr, packing
 * groups of checkboxes into integer bit masks. Compiler, code generator, debug info and
 * optimization settings go to CurrentProject.BuildFlags when a project is set, and become stored
 * defaults only when chkSetDefaultCompilerFlags or chkSetDefaultDebugFlags is checked. All writes
 * stay pending until CommitCachedChanges near the end of the OK handler. Cancel aborts the cached
 * changes, copies SavedFlags back into the project and reloads application Settings. Input errors
 * show a message and set DialogResult to None so the dialog stays open.
 */
namespace CPDev
{
    using System;
    using System.Text;
    using System.Windows.Forms;
    using System.IO;
    using System.ComponentModel;
    using System.Resources;
    using ConfigManager;
    using CPDev.CPD_Objects;
    using CPDev.STComp05;
    using Microsoft.Win32.SafeHandles;
    using System.Diagnostics.CodeAnalysis;
    using CPDev.HelpDispatcher;

    public partial class CPDevConfig : System.Windows.Forms.Form
    {
        CustomDispColor[] CustomColors;
        CustomDispColor[] DefaultColors;
        string[] DisplayColorNames;
        uint[] DisplayArgbColors;   //Array da lista de cores padrão do Visual Studio.NET
        /// <summary>
        /// Build flags that button2_Click copies back into CurrentProject.BuildFlags on cancel;
        /// while it is null, cancel leaves the project's flags as the OK handler or anything else
        /// left them.
        /// </summary>
        BuildFlags SavedFlags;

        #region FieldDeclarions
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Button button2;
        private System.Windows.Forms.Button button1;
        private System.Windows.Forms.TabControl tabControl1;
        private System.Windows.Forms.TabPage tpEditors;
        private System.Windows.Forms.GroupBox groupBox4;
        private System.Windows.Forms.ListBox TypeSTEditor;
        private System.Windows.Forms.TabPage tpColors;
        private System.Windows.Forms.CheckBox cbAutoMakeDefST;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.CheckBox cbAutoSyncNames;
        private System.Windows.Forms.GroupBox groupBox3;
        private System.Windows.Forms.TabPage tpUInterface;
        private System.Windows.Forms.GroupBox gbLastFileList;
        private System.Windows.Forms.CheckBox cbAutoAllowEditCode;
        private System.Windows.Forms.TabPage tpDefaultsProj;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Button button3;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox textBox1;
        private System.Windows.Forms.GroupBox gbDefLibraries;
        private System.Windows.Forms.Button AddLibItem;
        private System.Windows.Forms.CheckBox cbUseAutoAddLibrary;
        private System.Windows.Forms.ListBox lbAutoAddLibs;
        private System.Windows.Forms.Button DelLibItem;
        private System.Windows.Forms.CheckBox cbAutoSynEditItem;
        private System.Windows.Forms.TabPage tpCompiler;
        private System.Windows.Forms.GroupBox gbCompilerOptions;
        private System.Windows.Forms.GroupBox gbAdditionalColumns;
        private System.Windows.Forms.CheckBox cbShowINTOUCHColumninReport;
        private System.Windows.Forms.CheckBox cbShowSMCColumninReport;
        private System.Windows.Forms.CheckBox cbAlignLocalDataToMultiplyItSize;
        private System.Windows.Forms.CheckBox cbAlignGlobalDataToMultiplyItSize;
        private System.Windows.Forms.CheckBox cbEnableFenixilleOutput;
        private System.Windows.Forms.CheckBox cbSkipBadPOUsInCompilation;
        internal System.Windows.Forms.CheckBox cbClearRecentList;
        internal System.Windows.Forms.CheckBox cbUseBoldFontForCurrentProject;
        private System.Windows.Forms.NumericUpDown RecentFileListEntries;
        private System.Windows.Forms.Label lsLastOpenFileText;
        private System.Windows.Forms.CheckBox cbAllowCppCommentsInST;
        private System.Windows.Forms.CheckBox cbAllowToUseNestedComments;

        private System.Windows.Forms.GroupBox gbDefOptGroupBox;
        private System.Windows.Forms.CheckBox DefaultBChB;
        private System.Windows.Forms.CheckBox DefaultFChB;
        private System.Windows.Forms.GroupBox TextAtribGB;
        private System.Windows.Forms.CheckBox cbUnderl;
        private System.Windows.Forms.CheckBox cbItalic;
        private System.Windows.Forms.CheckBox cbBold;
        private System.Windows.Forms.GroupBox gbSTEdFontColor;
        private System.Windows.Forms.ComboBox cbxFontColor;
        private System.Windows.Forms.CheckBox NoneChBF;
        private System.Windows.Forms.CheckBox DefChBF;
        private System.Windows.Forms.GroupBox gbSTEdBgrColor;
        private System.Windows.Forms.ComboBox cbxBgrColor;
        private System.Windows.Forms.CheckBox NoneChBB;
        private System.Windows.Forms.CheckBox DefChBB;
        private System.Windows.Forms.ColorDialog colorDialog1;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.ListBox lbTokenTypes;
        private AxSTCPD_Edit.AxSTCPD_Editor axSTCPD_Editor1;
        private System.Windows.Forms.CheckBox cbShouldAskToOpenReport;
        private System.Windows.Forms.CheckBox cbUseDefaultMWSpec;
        private System.Windows.Forms.CheckBox cbVariableComment;
        private System.Windows.Forms.CheckBox cbLogicalAddress;
        private System.Windows.Forms.CheckBox cbPhysicalAddress;
        private System.Windows.Forms.Label ExpandVarLabel;
        private System.Windows.Forms.CheckBox cbShowTreeType;
        private System.Windows.Forms.CheckBox cbVariableHexAddres;
        private System.Windows.Forms.FlowLayoutPanel flPanel1;
        private System.Windows.Forms.CheckBox cbAllowForLocalVarsOutput;
        private System.Windows.Forms.CheckBox cbFollowWithNewMessages;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.Label TabularEmulateSpace;
        private System.Windows.Forms.Label TabularEmulateLabel;
        private System.Windows.Forms.TextBox STColorTabSize;
        private System.Windows.Forms.GroupBox gbEditorOptions;
        private System.Windows.Forms.Button SelectAdvEditOpt;
        private System.Windows.Forms.Button SelectFontBtn;
        private System.Windows.Forms.CheckBox cbShowFullName;
        private CheckBox cbShowCommentOnVarColumn;
        private CheckBox cbGVCompabilityWithStd;
        private TabPage tpHelpConfig;
        private TextBox textBox2;
        private Label lHelpPathRoot;
        private TextBox textBox3;
        private CheckBox chDisplayHelpAsMDI;
        private Label lSumatraExecutable;
        private GroupBox gbAutoSave;
        private TableLayoutPanel tableLayoutPanel2;
        private CheckBox cbAutoSaveDuringCompilation;
        private CheckBox cbSaveAllProjectsEveryMin;
        private TextBox tbAutoSaveMinutes;
        private CheckBox cbKeepIdentsInUpperCase;
        private CheckBox cbUseDINTinsteadofINT;
        private CheckBox cbDoNotCheckAllBlockInputs;
        private FlowLayoutPanel flowLayoutPanel1;
        private Label lblUseMaximumErrors;
        private TextBox tbMaximumAmountOfErrors;
        private CheckBox cbAllowForBitAccess;
        private CheckBox cbTakeTypeDeclarationFirst;
        private TabPage tabPagePrinter;
        private ComboBox comboBoxFitType;
        private CheckBox checkBoxIsTable;
        private GroupBox groupBox6;
        private CheckBox checkBoxIsDate;
        private CheckBox checkBoxIsPageNumber;
        private CheckBox checkBoxIsTitle;
        private CheckBox checkBoxIsProject;
        private CheckBox checkBoxIsFilename;
        private GroupBox groupBox5;
        private RadioButton radioButtonLandscape;
        private RadioButton radioButtonPortrait;
        private GroupBox groupBox2;
        private Label label18;
        private Label label15;
        private Label label17;
        private Label label16;
        private CheckBox checkBoxIsBoder;
        private NumericUpDown numericUpDownMarginBottom;
        private NumericUpDown numericUpDownMarginTop;
        private NumericUpDown numericUpDownMarginRight;
        private NumericUpDown numericUpDownMarginLeft;
        private Label label2;
        private NumericUpDown numericUpDownPadding;
        private GroupBox groupBox7;
        private Label label6;
        private Label label9;
        private NumericUpDown numericUpDownUserScale;
        private ComboBox comboBoxPaperSize;
        private CheckBox checkBoxIsUpdate;
        private CheckBox checkBoxIsPou;
        private CheckBox checkBoxIsAuthor;
        private CheckBox checkBoxIsCompany;
        private CheckBox checkBoxIsVersion;
        private DomainUpDown domainUpDownMarginBottom;
        private DomainUpDown domainUpDownMarginTop;
        private DomainUpDown domainUpDownMarginRight;
        private DomainUpDown domainUpDownMarginLeft;
        private RadioButton rbUseShellExecAsHelpDisp;
        private RadioButton rbUseAdobeReaderAsHelpDisp;
        private RadioButton rbUseSumatraAsHelpDisp;
        private TabPage tpDebugInfo;
        private GroupBox gbDCPContents;
        private CheckBox cbDCPRemoveVMASM;
        private CheckBox cbDCPIncludeSourceInfo;
        private FlowLayoutPanel flPanel2;
        private CheckBox cbDCPIncludeSourceQuotation;
        private FlowLayoutPanel flPanelCompilerDefaults;
        private CheckBox chkSetDefaultCompilerFlags;
        private Button bResetCompilerDefaults;
        private FlowLayoutPanel flowLayoutPanel2;
        private CheckBox chkSetDefaultDebugFlags;
        private Button bResetDebugDefaults;
        private FlowLayoutPanel flOptimizationLevel;
        private Label OptimizationLevelLabel;
        private NumericUpDown OptimizationLevelSpin;
        private CheckBox cbDeleteGlobalShadowVars;
        private CheckBox cbUseOverlayMaps;
        private ToolTip toolTip1;
        #endregion;
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Project whose BuildFlags the OK handler edits in place. While it is null, the compiler,
        /// code generator and debug masks start from the stored user defaults instead of project
        /// values, and no project-side change is made. Only the setter is public, so outside code
        /// can attach a project but not read it back through this form.
        /// </summary>
        public CPDev.CPD_Objects.CPD_Project CurrentProject { private get; set; }

        public CPDevConfig()
        {
            //
            // Necessário para Windows Form Designer support
            //
            InitializeComponent();
        }

        /// <summary>
        /// Chains to the default constructor so the controls exist before tabControl1 is touched.
        /// It then opens the dialog on the tab whose Name key equals selectedTab; a null or empty
        /// argument, or a name IndexOfKey cannot find (it returns -1), leaves the tab that
        /// InitializeComponent selected.
        /// </summary>
        public CPDevConfig( string selectedTab )
            :this()
        {
            if( !string.IsNullOrEmpty( selectedTab ) )
            {
                int selTabIndex = this.tabControl1.TabPages.IndexOfKey( selectedTab );
                if( selTabIndex != -1 )
                {
                    this.tabControl1.SelectedIndex = selTabIndex;
                }
            }
        }

        /// <summary>
        /// Browse button for the VM spec file. The dialog starts from the path already in textBox1
        /// and refuses files or folders that do not exist because of CheckFileExists and
        /// CheckPathExists. Only an OK result copies the chosen path back; Cancel leaves textBox1
        /// as it was.
        /// </summary>
        private void button3_Click(object sender, System.EventArgs e)
        {
            OpenFileDialog ofd =new OpenFileDialog();

            ofd.CheckFileExists=true;
            ofd.CheckPathExists=true;

            ofd.FileName=textBox1.Text;
            ofd.Filter = CPDevShared.msg_b001;

            ofd.DefaultExt=CPDevShared.msg_b036;


            // If the first ShowDialog throws while seeded with the textBox1 text as FileName, the
            // dialog is shown a second time with an empty FileName. An exception from that second
            // attempt is not caught here and goes to the caller.
            try
            {
                if(ofd.ShowDialog()==DialogResult.OK)
                {
                    textBox1.Text=ofd.FileName;
                }
            }
            catch(Exception)
            {
                ofd.FileName= string.Empty;
                if(ofd.ShowDialog()==DialogResult.OK)
                {
                    textBox1.Text=ofd.FileName;
                }
            }
        }

        /// <summary>
        /// OK handler. The order of steps matters: the VM spec path is proven openable before any
        /// setting is written, so a bad path returns through the catch blocks with nothing written.
        /// Simple options are written next, then the bit masks, then three numeric text boxes are
        /// parsed. A parse failure returns after the earlier writes were issued and after
        /// CurrentProject was changed, but before CommitCachedChanges runs. Only a full pass
        /// reaches the commit, the Settings save and Close.
        /// </summary>
        private void button1_Click(object sender, System.EventArgs e)
        {
            try
            {
                // The StreamReader opened below throws FileNotFoundException,
                // DirectoryNotFoundException or ArgumentException for an empty path. Those
                // exceptions skip every write and land in the handlers at the end of the method,
                // so the rest of the method runs only when the file can be opened and read.
                string pathToVMSpec = string.Empty;

                //Além de evitar um NullPointerException, verificar se o arquivo existe
                //evita o problema de um caminho vazio ou somente #Spaces ser salvo.

                //Valida o arquivo de máquina virtual antigo,
              
                pathToVMSpec = textBox1.Text;

                // Trimming turns a path of only spaces into an empty string. An empty path then
                // falls back to the value already stored under Global.DefaultVMSpec, and that
                // fallback path is the one checked and written back.
                if (!string.IsNullOrEmpty(pathToVMSpec))
                    pathToVMSpec = pathToVMSpec.Trim();

                //Se o caminho estiver vazio o caminho salvo é restaurado
                if (string.IsNullOrEmpty(pathToVMSpec))
                    pathToVMSpec = ConfigManager.ConfigManager.DefaultUsr.ReadConfigString("Global.DefaultVMSpec", pathToVMSpec);

                //Carrega o arquivo apenas para verificação de que existe.
                //Apenas a referência ao stream de leitura é suficiente.
                StreamReader vmStream = new StreamReader(pathToVMSpec);

                //Consegue ler o stream antes de fechar (confirma existencia)
                vmStream.Read();

                //Finaliza o stream para continuar o programa (limpa a máquina cliente)
                vmStream.Close();

                //Salva o arquivo sempre se ele existir.
                ConfigManager.ConfigManager.DefaultUsr.WriteConfigString("Global.DefaultVMSpec", pathToVMSpec);

                // The selected index is stored as it is, so -1 is written when no entry in
                // TypeSTEditor is selected.
                ConfigManager.ConfigManager.DefaultUsr.WriteConfigInt("Global.UseColorizedST", TypeSTEditor.SelectedIndex);
                ConfigManager.ConfigManager.DefaultUsr.WriteConfigInt("Global.RFL_MaxEntries", (int)RecentFileListEntries.Value);

                // The optimization level becomes a stored default only under
                // chkSetDefaultCompilerFlags. The statement after this block copies it into
                // CurrentProject whenever a project is attached, whatever that checkbox says.
                if( this.chkSetDefaultCompilerFlags.Checked )
                {
                    //
                    // Save Optimization Level before committing to registry.
                    //
                    ConfigManager.ConfigManager.DefaultUsr.WriteConfigInt( "Global.OptimizationLevel", ( int )this.OptimizationLevelSpin.Value );
                }

                //
                // Apply optimization level to the current project right away.
                //
                if( CurrentProject != null)
                    CurrentProject.BuildFlags.CodeOptimizationLevel = ( int )this.OptimizationLevelSpin.Value;

                // Each plain checkbox option is stored under its own key as 1 when checked and 0
                // when unchecked; readers of these keys see integers, not booleans.
                ConfigManager.ConfigManager.DefaultUsr.WriteConfigInt("Global.UseAutoPreFillST", cbAutoMakeDefST.Checked?1:0);
                ConfigManager.ConfigManager.DefaultUsr.WriteConfigInt("Global.UseAutoUpdatePropName", cbAutoSyncNames.Checked?1:0);

                ConfigManager.ConfigManager.DefaultUsr.WriteConfigInt("Global.UseAutoUnlockEdit", cbAutoAllowEditCode.Checked ? 1 : 0);
                ConfigManager.ConfigManager.DefaultUsr.WriteConfigInt("Global.UseAutoIncludeLibs", cbUseAutoAddLibrary.Checked ? 1 : 0);
                ConfigManager.ConfigManager.DefaultUsr.WriteConfigInt("Global.UseAutoEdVal", cbAutoSynEditItem.Checked ? 1 : 0);
                // The help path here, and the executable path in textBox3 further down, are stored
                // exactly as typed: no trimming and no existence check, unlike the VM spec path.
                ConfigManager.ConfigManager.DefaultUsr.WriteConfigString("Global.HelpPathRoot", this.textBox2.Text);

                ConfigManager.ConfigManager.DefaultUsr.WriteConfigInt("Global.ShowSMCModbusAddressInReport", cbShowSMCColumninReport.Checked ? 1 : 0);
                ConfigManager.ConfigManager.DefaultUsr.WriteConfigInt("Global.ShowIntouchModbusAddressInReport", cbShowINTOUCHColumninReport.Checked ? 1 : 0);
                ConfigManager.ConfigManager.DefaultUsr.WriteConfigInt("Global.UseBoldFontForCurrentProject", cbUseBoldFontForCurrentProject.Checked ? 1 : 0);
                ConfigManager.ConfigManager.DefaultUsr.WriteConfigInt("Global.AllowUseCppCommentsInST", cbAllowCppCommentsInST.Checked ? 1 : 0);
                ConfigManager.ConfigManager.DefaultUsr.WriteConfigInt("Global.AllowUseNestedComments", cbAllowToUseNestedComments.Checked ? 1 : 0);
                ConfigManager.ConfigManager.DefaultUsr.WriteConfigInt("Global.ShouldAskToOpenSavedReport", cbShouldAskToOpenReport.Checked ? 1 : 0);

                ConfigManager.ConfigManager.DefaultUsr.WriteConfigInt("Global.OverrideMWSFromProject", cbUseDefaultMWSpec.Checked ? 1 : 0);

                ConfigManager.ConfigManager.DefaultUsr.WriteConfigInt("Global.ShowHelpAsMDIChild", chDisplayHelpAsMDI.Checked? 1 : 0);

                ConfigManager.ConfigManager.DefaultUsr.WriteConfigInt("Global.FollowReportList", cbFollowWithNewMessages.Checked ? 1 : 0);
                ConfigManager.ConfigManager.DefaultUsr.WriteConfigInt("Global.ShowFullNameInReport", cbShowFullName.Checked ? 1 : 0);
                ConfigManager.ConfigManager.DefaultUsr.WriteConfigInt("Global.ShowCommentInReport", cbShowCommentOnVarColumn.Checked ? 1 : 0);

                ConfigManager.ConfigManager.DefaultUsr.WriteConfigString( "Global.SumatraExecutable", textBox3.Text );

                // Maps the three help-viewer radio buttons to one stored code:
                // rbUseSumatraAsHelpDisp gives 1, rbUseShellExecAsHelpDisp gives 2 and
                // rbUseAdobeReaderAsHelpDisp gives 0. The first checked button in that order wins,
                // and with none checked the initial 2 stands.
                int procmgr = 2;
                if (this.rbUseSumatraAsHelpDisp.Checked)
                    procmgr = 1;

                else if (this.rbUseShellExecAsHelpDisp.Checked)
                    procmgr = 2;

                else if (this.rbUseAdobeReaderAsHelpDisp.Checked)
                    procmgr = 0;     //Depreciated Legacy Option... Kept for backward compatibility

                // The code is stored and also assigned to CPDevHelp.UseSumatraPDFBrowser, so the
                // new viewer choice applies to help requests in this session without re-reading
                // the configuration.
                ConfigManager.ConfigManager.DefaultUsr.WriteConfigInt("Global.UseSumatraPDFBrowser", procmgr );
                CPDevHelp.UseSumatraPDFBrowser = procmgr;

                ConfigManager.ConfigManager.DefaultUsr.WriteConfigInt("Global.SaveBeforeCompilation", cbAutoSaveDuringCompilation.Checked ? 1 : 0);
                ConfigManager.ConfigManager.DefaultUsr.WriteConfigInt("Global.AutoSaveAfterTime", cbSaveAllProjectsEveryMin.Checked ? 1 : 0);
                ConfigManager.ConfigManager.DefaultUsr.WriteConfigInt("Global.KeepIdentsInUpCase", cbKeepIdentsInUpperCase.Checked ? 1 : 0);
                ConfigManager.ConfigManager.DefaultUsr.WriteConfigInt("Global.INTLiteralsAreDINT", cbUseDINTinsteadofINT.Checked ? 1 : 0);

                // This checkbox is stored under its own key here and is also packed into bit 2048
                // of the compiler flags below, so both places must change together.
                ConfigManager.ConfigManager.DefaultUsr.WriteConfigInt("Global.FBInputsAreNotMandatory", cbDoNotCheckAllBlockInputs.Checked ? 1 : 0);


                // The library list is written before the numeric checks, so an early return
                // further down leaves this write pending along with all the others.
                this.SaveAutoAddItems();

                //
                // Compiler Flags
                //
                //
                int Flags = CurrentProject == null ? ConfigManager.ConfigManager.DefaultUsr.ReadConfigInt("Global.STComp05DefOpt", 13617 ) : CurrentProject.BuildFlags.CompilerFlags;
                //Turn Flag On/Off if CheckBox Value is Off/On
                CPD_Objs.SetBitSet( ref Flags, !cbAlignGlobalDataToMultiplyItSize.Checked, 8 ); //Inverted
                // Flags starts from CurrentProject's CompilerFlags, or from the stored default
                // when no project is attached, so any bit no checkbox here covers keeps its
                // earlier value. Each call passes one checkbox state and a single-bit mask. The
                // global-alignment box on the line above is passed negated, so bit 8 follows the
                // opposite of that checkbox; every other box is passed directly.
                CPD_Objs.SetBitSet( ref Flags, cbAlignLocalDataToMultiplyItSize.Checked,   16 );
                CPD_Objs.SetBitSet( ref Flags, cbEnableFenixilleOutput.Checked,            2 );
                CPD_Objs.SetBitSet( ref Flags, cbSkipBadPOUsInCompilation.Checked,         1 );
                CPD_Objs.SetBitSet( ref Flags, cbAllowForLocalVarsOutput.Checked,          32 );
                CPD_Objs.SetBitSet( ref Flags, cbGVCompabilityWithStd.Checked,             1024 );
                CPD_Objs.SetBitSet( ref Flags, cbDoNotCheckAllBlockInputs.Checked,         2048 );
                CPD_Objs.SetBitSet( ref Flags, cbAllowForBitAccess.Checked,                4096 );
                CPD_Objs.SetBitSet( ref Flags, cbTakeTypeDeclarationFirst.Checked,         8192 );

                // The finished mask goes to the stored default only when
                // chkSetDefaultCompilerFlags is checked, and to the project whenever one is
                // attached. With no project and the box unchecked, these compiler choices are
                // computed but written nowhere.
                if( this.chkSetDefaultCompilerFlags.Checked )
                    ConfigManager.ConfigManager.DefaultUsr.WriteConfigInt( "Global.STComp05DefOpt", Flags );

                if( CurrentProject != null )
                    CurrentProject.BuildFlags.CompilerFlags = Flags;

                //
                // Code Generator Options
                //
                Flags = CurrentProject == null ? ConfigManager.ConfigManager.DefaultUsr.ReadConfigInt( "Global.CodeGeneratorFlags", 1 ) : CurrentProject.BuildFlags.CodeGeneratorFlags;
                //Turn Flag On/Off if CheckBox Value is Off/On
                CPD_Objs.SetBitSet( ref Flags, cbDeleteGlobalShadowVars.Checked,   1 );  
                // Code generator flags follow the same pattern with bits 1 and 4. They start from
                // the project or from the stored default (1 when absent), and they are gated by
                // the same chkSetDefaultCompilerFlags box, not by a box of their own.
                CPD_Objs.SetBitSet( ref Flags, cbUseOverlayMaps.Checked,           4 );     

                if( this.chkSetDefaultCompilerFlags.Checked )
                    ConfigManager.ConfigManager.DefaultUsr.WriteConfigInt( "Global.CodeGeneratorFlags", Flags );

                if( CurrentProject != null )
                    CurrentProject.BuildFlags.CodeGeneratorFlags = Flags;

                //
                // DCP Contents Information
                //
                Flags = CurrentProject == null ? ConfigManager.ConfigManager.DefaultUsr.ReadConfigInt("Global.DebugInfoGenFlags", 0 ) : ( int )CurrentProject.BuildFlags.DebugInfoGenFlags;
                // Debug info flags use bits 1, 4 and 8, and a separate box,
                // chkSetDefaultDebugFlags, decides whether they become the stored default. The
                // project holds them as the DebugContents enum, so the mask is cast to int on the
                // way in and back on the way out.
                CPD_Objs.SetBitSet(ref Flags, cbDCPRemoveVMASM.Checked,            1);
                CPD_Objs.SetBitSet(ref Flags, cbDCPIncludeSourceInfo.Checked,       4);
                CPD_Objs.SetBitSet(ref Flags, cbDCPIncludeSourceQuotation.Checked,  8);

                if( this.chkSetDefaultDebugFlags.Checked )
                    ConfigManager.ConfigManager.DefaultUsr.WriteConfigInt( "Global.DebugInfoGenFlags", Flags );

                if( CurrentProject != null )
                    CurrentProject.BuildFlags.DebugInfoGenFlags = ( DebugContents )Flags;

                // Unlike the masks above, the variable-view flags always start from the stored
                // user value (15 when absent) and are always written back. No project value is
                // read or changed.
                Flags=ConfigManager.ConfigManager.DefaultUsr.ReadConfigInt("Global.VarContainerFlags", 15);
                CPD_Objs.SetBitSet(ref Flags, cbShowTreeType.Checked, 1);
                CPD_Objs.SetBitSet(ref Flags, cbPhysicalAddress.Checked, 2);
                CPD_Objs.SetBitSet(ref Flags, cbLogicalAddress.Checked, 4);
                CPD_Objs.SetBitSet(ref Flags, cbVariableComment.Checked, 8);
                CPD_Objs.SetBitSet(ref Flags, cbVariableHexAddres.Checked, 16);

                ConfigManager.ConfigManager.DefaultUsr.WriteConfigInt("Global.VarContainerFlags", Flags);

                // The highlight set is built by GetFinalColors from the states of DefaultFChB and
                // DefaultBChB. The font string is read straight from the preview editor control,
                // so whatever font it currently shows is what gets saved.
                ConfigManager.ConfigManager.DefaultUsr.WriteConfigString("Global.STHighLightSet", GetFinalColors(DefaultFChB.Checked, DefaultBChB.Checked));
                ConfigManager.ConfigManager.DefaultUsr.WriteConfigString("Global.STColorized_Font", axSTCPD_Editor1.HighlightFontString);

                // Flags is reused as the parse target. Non-numeric tab text shows an error, puts
                // focus on the box and returns with DialogResult set to None, which keeps the
                // dialog open so the user can correct it.
                if(!int.TryParse(STColorTabSize.Text,out Flags))
                {
                    MessageBox.Show(this, CPDevShared.CPDevConfig_InvalidTextAsTab, CPDevShared.gCPDevUserError, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    this.STColorTabSize.Focus();
                    DialogResult = DialogResult.None;
                    return;
                }

                // When the typed tab size differs from the editor's EmuTabSize, the typed value is
                // stored only if STColorTabSize still has focus; otherwise the editor's value is
                // stored. Example: the editor is at 4 and the box says 8; with the box focused 8
                // is stored, and with focus elsewhere 4 is stored.
                if( Flags != axSTCPD_Editor1.EmuTabSize )
                {
                    if( STColorTabSize.Focused )
                        ConfigManager.ConfigManager.DefaultUsr.WriteConfigInt( "Global.STColorized_TabSize", Flags );
                    else
                        ConfigManager.ConfigManager.DefaultUsr.WriteConfigInt( "Global.STColorized_TabSize", axSTCPD_Editor1.EmuTabSize );
                }
                else // The Tab didn't change so we just update it
                    ConfigManager.ConfigManager.DefaultUsr.WriteConfigInt( "Global.STColorized_TabSize", Flags );

                /******************************************************************************/
                /*                            Save editor options                             */
                /******************************************************************************/

                ConfigManager.ConfigManager.DefaultUsr.WriteConfigString("Global.STColorized_SynEditOptions", axSTCPD_Editor1.EditorOptions);

                /**************************************************************/
                /*                                                            */
                /*                                                            */
                /*                    Save autosave config                    */
                /*                                                            */
                /**************************************************************/
                if(!int.TryParse(this.tbAutoSaveMinutes.Text,out Flags))
                {
                    MessageBox.Show(this, CPDevShared.CPDevConfig_InvalidTextAsMinutes, CPDevShared.gCPDevUserError, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    this.tbAutoSaveMinutes.Focus();
                    DialogResult = DialogResult.None;
                    return;
                }

                // The parsed minutes are stored as typed, with no range applied, so 0 or a
                // negative number is written unchanged.
                ConfigManager.ConfigManager.DefaultUsr.WriteConfigInt( "Global.AutoSaveInterval", Flags );

                //
                //Max error count
                //
                if( !int.TryParse( this.tbMaximumAmountOfErrors.Text, out Flags ) )
                {
                    // The same early-return pattern as the tab size. The parsed count stays in
                    // Flags and is written as the first step of the loop below.
                    MessageBox.Show( this, CPDevShared.CPDevConfig_InvalidTextAsNumberOfErrors, CPDevShared.gCPDevUserError, MessageBoxButtons.OK, MessageBoxIcon.Hand );
                    this.tbMaximumAmountOfErrors.Focus();
                    DialogResult = DialogResult.None;
                    return;
                }

                // Print options are packed one bit per checkbox, from border at 1 up to the update
                // box at 2048, with each box ORed in on its own. Example: border, title and date
                // checked give 1 + 4 + 512 = 517.
                int PrnCheckBoxes = 0;
                if( this.checkBoxIsBoder.Checked )
                    PrnCheckBoxes |= 1;

                if( this.checkBoxIsTable.Checked )
                    PrnCheckBoxes |= 2;

                if( this.checkBoxIsTitle.Checked )
                    PrnCheckBoxes |= 4;

                if( this.checkBoxIsCompany.Checked )
                    PrnCheckBoxes |= 8;

                if( this.checkBoxIsProject.Checked )
                    PrnCheckBoxes |= 16;

                if( this.checkBoxIsVersion.Checked )
                    PrnCheckBoxes |= 32;

                if( this.checkBoxIsPou.Checked )
                    PrnCheckBoxes |= 64;

                if( this.checkBoxIsAuthor.Checked )
                    PrnCheckBoxes |= 128;

                if( this.checkBoxIsFilename.Checked )
                    PrnCheckBoxes |= 256;

                if( this.checkBoxIsDate.Checked )
                    PrnCheckBoxes |= 512;

                if( this.checkBoxIsPageNumber.Checked )
                    PrnCheckBoxes |= 1024;

                if( this.checkBoxIsUpdate.Checked )
                    PrnCheckBoxes |= 2048;

                bool IsConfigChangeSuccessfull = true;
                // The body runs exactly once: a successful commit ends the loop through its
                // condition, and a failed one leaves through the break. Flags still holds the
                // maximum error count parsed above.
                do
                {
                    ConfigManager.ConfigManager.DefaultUsr.WriteConfigInt( "CPDev.STComp05.MaximumNumberOfErrors", Flags );

                    // Margin and padding spin values are divided by 0.0254 and truncated to int.
                    // Example: a value of 10 gives 393.70…, stored as 393.
                    ConfigManager.ConfigManager.DefaultUsr.WriteConfigInt("CPDev.Printing.MarginLeft",   ( int )( ( double )this.numericUpDownMarginLeft.Value / 0.0254 ) );
                    ConfigManager.ConfigManager.DefaultUsr.WriteConfigInt("CPDev.Printing.MarginRight",  ( int )( ( double )this.numericUpDownMarginRight.Value / 0.0254 ) );
                    ConfigManager.ConfigManager.DefaultUsr.WriteConfigInt("CPDev.Printing.MarginTop",    ( int )( ( double )this.numericUpDownMarginTop.Value / 0.0254 ) );
                    ConfigManager.ConfigManager.DefaultUsr.WriteConfigInt("CPDev.Printing.MarginBottom", ( int )( ( double )this.numericUpDownMarginBottom.Value / 0.0254 ) );
                    ConfigManager.ConfigManager.DefaultUsr.WriteConfigInt("CPDev.Printing.Padding",      ( int )( ( double )this.numericUpDownPadding.Value / 0.0254 ) );
                    // SelectedIndex is stored raw for both combo boxes, so the order of their
                    // items must match whatever reads these keys; -1 is stored when nothing is
                    // selected.
                    ConfigManager.ConfigManager.DefaultUsr.WriteConfigInt("CPDev.Printing.PaperSize",    this.comboBoxPaperSize.SelectedIndex );
                    ConfigManager.ConfigManager.DefaultUsr.WriteConfigInt("CPDev.Printing.Orientation",  ( this.radioButtonLandscape.Checked ) ? 1 : 0 );
                    ConfigManager.ConfigManager.DefaultUsr.WriteConfigInt("CPDev.Printing.FitType",      this.comboBoxFitType.SelectedIndex );
                    // The scale spin is stored as a fraction, not a percentage: 150 becomes 1.5
                    // and 100 becomes 1.0.
                    ConfigManager.ConfigManager.DefaultUsr.WriteConfigDouble("CPDev.Printing.UserScale", ( double )this.numericUpDownUserScale.Value / 100.0 );
                    ConfigManager.ConfigManager.DefaultUsr.WriteConfigInt("CPDev.Printing.CheckBoxes",   PrnCheckBoxes );

                    // Every write issued above is persisted by this one call. A false result leads
                    // to a message that lists what ReportUnsavedChanges returns.
                    IsConfigChangeSuccessfull = ConfigManager.ConfigManager.DefaultUsr.CommitCachedChanges();

                    if( !IsConfigChangeSuccessfull )
                    {
                        // the changes stay cached: in effect now, saved again when CPDev closes
                        MessageBox.Show( this, string.Format( CPDevShared.CPDevConfig_SettingsNotSaved, ConfigManager.ConfigManager.DefaultUsr.ReportUnsavedChanges() ), CPDevShared.gCPDevUserError, MessageBoxButtons.OK, MessageBoxIcon.Hand );
                        break;
                    }
                }
                while( !IsConfigChangeSuccessfull );

                // Application Settings are saved and the form closes whether or not the commit
                // succeeded, because the break only leaves the loop and does not skip these lines.
                CPDev.Properties.Settings.Default.Save();
                Close();
            }
            catch(FileNotFoundException ex1)
            {
                // The catch blocks cover the VM spec check. Each one keeps the dialog open with
                // DialogResult None and shows the textBox1 text along with the exception message,
                // under a caption built from the product's friendly name.
                DialogResult = DialogResult.None;
                MessageBox.Show(string.Format(CPDevShared.msg_b002, textBox1.Text, ex1.Message), string.Format(CPDevShared.msg_b003, ConfigManager.ConfigManager.ROM.gCPDevRootConstFriendlyName), MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
            catch(ArgumentException ex2)
            {
                DialogResult = DialogResult.None;
                // An empty path, including an empty stored fallback, makes the StreamReader
                // constructor throw ArgumentException, which lands here.
                MessageBox.Show(string.Format(CPDevShared.msg_b004, textBox1.Text, ex2.Message), string.Format(CPDevShared.msg_b003, ConfigManager.ConfigManager.ROM.gCPDevRootConstFriendlyName), MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
            catch(DirectoryNotFoundException ex3)
            {
                DialogResult = DialogResult.None;
                MessageBox.Show(string.Format(CPDevShared.msg_b005, textBox1.Text, ex3.Message), string.Format(CPDevShared.msg_b003, ConfigManager.ConfigManager.ROM.gCPDevRootConstFriendlyName), MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
            catch(IOException ex4)
            {
                // FileNotFoundException and DirectoryNotFoundException both derive from
                // IOException. Their handlers must stay above this one; otherwise this general
                // handler would catch them first and their specific messages would never be shown.
                DialogResult = DialogResult.None;
                MessageBox.Show(string.Format(CPDevShared.msg_b006, textBox1.Text, ex4.Message), string.Format(CPDevShared.msg_b003, ConfigManager.ConfigManager.ROM.gCPDevRootConstFriendlyName), MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
        }

        /// <summary>
        /// Joins the non-empty entries of lbAutoAddLibs with '|' into one string and stores it.
        /// Example: items "A", "" and "B" give "A|B", and an empty list stores an empty string. The
        /// bar is added before each kept entry except the first, so skipped blanks never leave
        /// doubled, leading or trailing bars.
        /// </summary>
        private void SaveAutoAddItems()
        {
            StringBuilder SB = new StringBuilder();
            foreach( string S in this.lbAutoAddLibs.Items )
            {
                if( !string.IsNullOrEmpty( S ) )
                {
                    if( SB.Length > 0 )
                        SB.Append( '|' );

                    SB.Append( S );
                }
            }

            ConfigManager.ConfigManager.DefaultUsr.WriteConfigString( "Global.AutoIncludeLibrary", SB.ToString() );
        }

        /// <summary>
        /// Cancel handler. It asks DefaultUsr to abort its cached changes, including any left
        /// pending by an OK click that returned early. It copies SavedFlags, when set, back into
        /// CurrentProject.BuildFlags, because the OK handler edits the project's flags directly
        /// rather than through the cache. Finally it reloads application Settings from their saved
        /// values.
        /// </summary>
        private void button2_Click(object sender, System.EventArgs e)
        {
            ConfigManager.ConfigManager.DefaultUsr.AbortCachedChanges();
            if (SavedFlags != null) CurrentProject.BuildFlags.Assign(SavedFlags);
            CPDev.Properties.Settings.Default.Reload();
        }
    }
}
