/*
 * Fills the settings dialog from the user configuration store and, when a project is open, from
 * that project's build flags, then handles the dialog's library-list and token-colour events. The
 * load handler first sets every caption through LoadLanguageStrings, because later steps depend on
 * the lists and captions it resets. Each setting is read with its own default and shown in a
 * control, and packed integers are split over groups of check boxes. The loaded colour styles go
 * into CustomColors, which backs the token list box. Selecting a token syncs the colour and style
 * controls through the DisplayArgbColors table, and style changes go back to the preview editor.
 */
#region Using directives
using System;
using System.Windows.Forms;
using System.Diagnostics;

using CPDev;
using CPDev.ConfigManager;
using CPDev.STComp05;
using CPDev.ProcDCP;
using CPDev.CPD_Objects;
using CPDev.HelpDispatcher;

#endregion

namespace CPDev
{
  public partial class CPDevConfig : System.Windows.Forms.Form
  {
    #region Configuration

    /// <summary>
    /// Runs when the form loads. It reads settings in a fixed order and writes them into controls
    /// without saving anything, so the controls start out showing what is stored. Compiler,
    /// code-generator and debug flags come from CurrentProject.BuildFlags when a project is open,
    /// and otherwise from the global config keys.
    /// </summary>
    private void CPDevConfig_Load(object sender, System.EventArgs e)
    {
      // This must run first: it refills TypeSTEditor, which the index check below depends on, and
      // it resets the group-box captions that get the project name appended at the end.
      LoadLanguageStrings();
      // The snapshot is created only when none exists yet and a project is open, so loading the
      // form again keeps the first copy of the project's flags.
      if (SavedFlags == null && CurrentProject != null)
        (SavedFlags = new BuildFlags()).Assign(CurrentProject.BuildFlags);
      // Ladujemy configi bie¿¹ce do kontrolek...
      //
      string sTemps = ConfigManager.ConfigManager.DefaultUsr.ReadConfigString("Global.DefaultVMSpec", String.Empty);

      // An empty or missing value skips the unfolding and leaves the text box empty.
      if (!string.IsNullOrEmpty(sTemps))
      {
        // Attempt to unfold application variables
        sTemps = Program.MainForm.EnvironmentVars.UnfoldApplicationVariable(sTemps);
      }

      textBox1.Text = sTemps;
      int iWhichEditor = ConfigManager.ConfigManager.DefaultUsr.ReadConfigInt("Global.UseColorizedST", 1);

      // A stored -1 is replaced by 1, and the 1 is written back, so the next load reads a real
      // index.
      if (iWhichEditor == -1)
      {
        iWhichEditor = 1;
        ConfigManager.ConfigManager.DefaultUsr.WriteConfigInt("Global.UseColorizedST", 1);
      }

      // The count here comes from the names LoadLanguageStrings split from ConfigEditorNames. An
      // index past the end falls back to 0; for example, with two names a stored 5 selects item 0.
      if (iWhichEditor < TypeSTEditor.Items.Count)
        TypeSTEditor.SelectedIndex = iWhichEditor;
      else
        TypeSTEditor.SelectedIndex = 0;

      RecentFileListEntries.Value = ConfigManager.ConfigManager.DefaultUsr.ReadConfigInt("Global.RFL_MaxEntries", 16);
      // The open project's own optimisation level takes precedence over the global default of 5.
      OptimizationLevelSpin.Value = (CurrentProject == null) ? ConfigManager.ConfigManager.DefaultUsr.ReadConfigInt("Global.OptimizationLevel", 5) : CurrentProject.BuildFlags.CodeOptimizationLevel;
      cbAutoMakeDefST.Checked = (ConfigManager.ConfigManager.DefaultUsr.ReadConfigInt("Global.UseAutoPreFillST", 1) != 0);
      cbAutoSyncNames.Checked = (ConfigManager.ConfigManager.DefaultUsr.ReadConfigInt("Global.UseAutoUpdatePropName", 1) != 0);
      cbAutoAllowEditCode.Checked = (ConfigManager.ConfigManager.DefaultUsr.ReadConfigInt("Global.UseAutoUnlockEdit", 1) != 0);
      cbUseAutoAddLibrary.Checked = (ConfigManager.ConfigManager.DefaultUsr.ReadConfigInt("Global.UseAutoIncludeLibs", 1) != 0);
      cbAutoSynEditItem.Checked = (ConfigManager.ConfigManager.DefaultUsr.ReadConfigInt("Global.UseAutoEdVal", 1) != 0);
      textBox2.Text = ConfigManager.ConfigManager.DefaultUsr.ReadConfigString("Global.HelpPathRoot", "?");
      cbShowSMCColumninReport.Checked = (ConfigManager.ConfigManager.DefaultUsr.ReadConfigInt("Global.ShowSMCModbusAddressInReport", 1) != 0);
      cbShowINTOUCHColumninReport.Checked = (ConfigManager.ConfigManager.DefaultUsr.ReadConfigInt("Global.ShowIntouchModbusAddressInReport", 0) != 0);
      cbUseBoldFontForCurrentProject.Checked = (ConfigManager.ConfigManager.DefaultUsr.ReadConfigInt("Global.UseBoldFontForCurrentProject", 1) != 0);
      cbAllowCppCommentsInST.Checked = (ConfigManager.ConfigManager.DefaultUsr.ReadConfigInt("Global.AllowUseCppCommentsInST", 1) != 0);
      cbAllowToUseNestedComments.Checked = (ConfigManager.ConfigManager.DefaultUsr.ReadConfigInt("Global.AllowUseNestedComments", 1) != 0);

      cbShouldAskToOpenReport.Checked = (ConfigManager.ConfigManager.DefaultUsr.ReadConfigInt("Global.ShouldAskToOpenSavedReport", 1) != 0);

      cbUseDefaultMWSpec.Checked = (ConfigManager.ConfigManager.DefaultUsr.ReadConfigInt("Global.OverrideMWSFromProject", 0) != 0);
      chDisplayHelpAsMDI.Checked = (ConfigManager.ConfigManager.DefaultUsr.ReadConfigInt("Global.ShowHelpAsMDIChild", 1) != 0);
      cbFollowWithNewMessages.Checked = (ConfigManager.ConfigManager.DefaultUsr.ReadConfigInt("Global.FollowReportList", 0) != 0);
      cbShowFullName.Checked = (ConfigManager.ConfigManager.DefaultUsr.ReadConfigInt("Global.ShowFullNameInReport", 1) != 0);
      cbShowCommentOnVarColumn.Checked = (ConfigManager.ConfigManager.DefaultUsr.ReadConfigInt("Global.ShowCommentInReport", 1) != 0);
      textBox3.Text = ConfigManager.ConfigManager.DefaultUsr.ReadConfigString("Global.SumatraExecutable", "?");

      // 1 selects Sumatra and 2 selects shell execution, which is the default. Any other value,
      // including 0, selects the Adobe Reader option.
      int HelpDisplayType = ConfigManager.ConfigManager.DefaultUsr.ReadConfigInt("Global.UseSumatraPDFBrowser", 2);
      switch (HelpDisplayType)
      {
        case 1: rbUseSumatraAsHelpDisp.Checked = true; break;
        case 2: rbUseShellExecAsHelpDisp.Checked = true; break;
        default: rbUseAdobeReaderAsHelpDisp.Checked = true; break;
      }

      cbAutoSaveDuringCompilation.Checked = (ConfigManager.ConfigManager.DefaultUsr.ReadConfigInt("Global.SaveBeforeCompilation", 0) != 0);
      cbSaveAllProjectsEveryMin.Checked = (ConfigManager.ConfigManager.DefaultUsr.ReadConfigInt("Global.AutoSaveAfterTime", 1) != 0);
      cbKeepIdentsInUpperCase.Checked = (ConfigManager.ConfigManager.DefaultUsr.ReadConfigInt("Global.KeepIdentsInUpCase", 1) != 0);
      cbUseDINTinsteadofINT.Checked = (ConfigManager.ConfigManager.DefaultUsr.ReadConfigInt("Global.INTLiteralsAreDINT", 0) != 0);
      cbDoNotCheckAllBlockInputs.Checked = (ConfigManager.ConfigManager.DefaultUsr.ReadConfigInt("Global.FBInputsAreNotMandatory", 0) != 0);

      // The list is cleared first so that loading the form again does not duplicate entries.
      lbAutoAddLibs.Items.Clear();

      string sTempLibs = ConfigManager.ConfigManager.DefaultUsr.ReadConfigString("Global.AutoIncludeLibrary", "?");
      // Entries are separated by '|', and empty pieces are dropped, so "a.lib||b.lib|" gives two
      // items. The default "?" is not empty and shows up as a single "?" entry.
      string[] aTempLibs = sTempLibs.Split(new char[] { '|' });

      foreach (string it in aTempLibs)
      {
        if (!string.IsNullOrEmpty(it))
          lbAutoAddLibs.Items.Add(it);
      }

      // Compiler Options - ///////////////////////////////////////////////////////////////////////////////
      //
      int sCompilerFlags = (CurrentProject == null) ? ConfigManager.ConfigManager.DefaultUsr.ReadConfigInt("Global.STComp05DefOpt", 13617) : CurrentProject.BuildFlags.CompilerFlags;

      // This box is inverted: it is checked when mask 8 is not reported set, unlike the boxes that
      // follow.
      cbAlignGlobalDataToMultiplyItSize.Checked = !CPD_Objs.HasBitSet(sCompilerFlags, 8);
      cbAlignLocalDataToMultiplyItSize.Checked = CPD_Objs.HasBitSet(sCompilerFlags, 16);
      cbEnableFenixilleOutput.Checked = CPD_Objs.HasBitSet(sCompilerFlags, 2);
      cbSkipBadPOUsInCompilation.Checked = CPD_Objs.HasBitSet(sCompilerFlags, 1);
      cbAllowForLocalVarsOutput.Checked = CPD_Objs.HasBitSet(sCompilerFlags, 32);
      cbGVCompabilityWithStd.Checked = CPD_Objs.HasBitSet(sCompilerFlags, 1024);
      // This assignment comes after the one from Global.FBInputsAreNotMandatory, so the box ends
      // up showing mask 2048 of the compiler flags.
      cbDoNotCheckAllBlockInputs.Checked = CPD_Objs.HasBitSet(sCompilerFlags, 2048);

      cbAllowForBitAccess.Checked = CPD_Objs.HasBitSet(sCompilerFlags, 4096);
      cbTakeTypeDeclarationFirst.Checked = CPD_Objs.HasBitSet(sCompilerFlags, 8192);

      string sEditorTokenColors = ConfigManager.ConfigManager.DefaultUsr.ReadConfigString("Global.STHighLightSet", "$00002080, clNone, 1, 0, 0|clGreen, clNone, 0, 1, 0|clOlive, $00F0F0F0, 0, 0, 0|$00F0F0F0, $00AA0D04, 0, 0, 0|clNone, clNone, 0, 0, 0|$0000AFAF, clWhite, 0, 0, 0|$1040A0, clSilver, 0, 0, 0|clBlue, clNone, 1, 0, 0|clNavy, clNone, 0, 0, 0|$00004000, clAqua, 0, 0, 0|clSilver, clBlack, 0, 0, 0|clGray, $00D0D0D0, 0, 0, 0|clYellow, clTeal, 0, 0, 0|clGray, clYellow, 0, 0, 0|clNone, clNone, 0, 0, 0");
      // The preview editor gets the raw style string, and the sample text below shows each token
      // kind in those styles.
      axSTCPD_Editor1.HighlightSet = sEditorTokenColors;
      axSTCPD_Editor1.ShowText = CPDevShared.CPDevConfig_STColorizedSTSample;


      // Od razu do tablicy...
      //
      CustomColors = ParseColorString(sEditorTokenColors, CPDevShared.CPDevConfig_STColorizedTokenNames);

      // DefaultColors is parsed from the same literal used above as the config default. Both calls
      // get the same token-name list, and the loop below pairs entries by position.
      DefaultColors = ParseColorString("$00002080, clNone, 1, 0, 0|clGreen, clNone, 0, 1, 0|clOlive, $00F0F0F0, 0, 0, 0|$00F0F0F0, $00AA0D04, 0, 0, 0|clNone, clNone, 0, 0, 0|$0000AFAF, clWhite, 0, 0, 0|$1040A0, clSilver, 0, 0, 0|clBlue, clNone, 1, 0, 0|clNavy, clNone, 0, 0, 0|$00004000, clAqua, 0, 0, 0|clSilver, clBlack, 0, 0, 0|clGray, $00D0D0D0, 0, 0, 0|clYellow, clTeal, 0, 0, 0|clGray, clYellow, 0, 0, 0|clNone, clNone, 0, 0, 0", CPDevShared.CPDevConfig_STColorizedTokenNames);
	  
      // A parsed entry marked IsNewProperty takes its style from the default at the same index.
      // The flag is then cleared so the entry is not treated as new again.
      for (int iTemps = 0; iTemps < CustomColors.Length; iTemps++)
      {
        if (CustomColors[iTemps].IsNewProperty == true)
        {
          CustomColors[iTemps].AssignStyle(DefaultColors[iTemps]);
          CustomColors[iTemps].IsNewProperty = false;
        }
      }

      // DisplayColorNames and DisplayArgbColors are matched by index: a combo box index picks both
      // the shown name and the ARGB value.
      DisplayColorNames = CPDevShared.CPDevConfigRegionalStdColors.Split(new char[] { ',' });
      // There are 19 entries, indexes 0 to 18. 0xFFC0C0C0 appears at 8 and 15, and 0xFF808080 at 7
      // and 16. Array.IndexOf returns the first match, so those colours select 8 or 7.
      DisplayArgbColors = new uint[] { 0xFF000000, 0xFF800000, 0xFF008000, 0xFF808000, 0xFF000080, 
                                       0xFF800080, 0xFF008080, 0xFF808080, 0xFFC0C0C0, 0xFFff0000,
                                       0xFF00ff00, 0xFFffff00, 0xFF0000ff, 0xFFff00ff, 0xFF00ffff,
                                       0xFFC0C0C0, 0xFF808080, 0xFFFFFFFF, 0xFF404040
                                     };

      // Zwiazanie
      //
      lbTokenTypes.Items.Clear();

      // The list holds the CustomDispColor objects themselves, so lbTokenTypes.SelectedIndex
      // indexes CustomColors directly. Their text comes from lbTokenTypes_Format.
      lbTokenTypes.Items.AddRange(CustomColors);

      cbxFontColor.Items.Clear();

      cbxFontColor.Items.AddRange(DisplayColorNames);

      cbxBgrColor.Items.Clear();

      cbxBgrColor.Items.AddRange(DisplayColorNames);


      // Idziemy dalej 
      //
      int sCodeGenFlags = (CurrentProject == null) ? ConfigManager.ConfigManager.DefaultUsr.ReadConfigInt("Global.CodeGeneratorFlags", 1) :
                                                              CurrentProject.BuildFlags.CodeGeneratorFlags;
      //
      cbDeleteGlobalShadowVars.Checked = CPD_Objs.HasBitSet(sCodeGenFlags, 1);
      // Each box shows one mask of the code-generator flags. No box reads mask 2 here.
      cbUseOverlayMaps.Checked = CPD_Objs.HasBitSet(sCodeGenFlags, 4);



      // A teraz Debug Info Generation - PCD file...
      //
      int sDbgGenFlags = (CurrentProject == null) ? ConfigManager.ConfigManager.DefaultUsr.ReadConfigInt("Global.DebugInfoGenFlags", 0) :
                                                              (Int32)CurrentProject.BuildFlags.DebugInfoGenFlags;
      //
      cbDCPRemoveVMASM.Checked = CPD_Objs.HasBitSet(sDbgGenFlags, 1);
      // The debug-info flags are cast to Int32 from the project's BuildFlags so they share the
      // same bit test as the global value.
      cbDCPIncludeSourceInfo.Checked = CPD_Objs.HasBitSet(sDbgGenFlags, 4);
      cbDCPIncludeSourceQuotation.Checked = CPD_Objs.HasBitSet(sDbgGenFlags, 8);

      // A tutaj elementy zwiazane z VarsTreeContainer
      //
      int sVarContainerFlags = ConfigManager.ConfigManager.DefaultUsr.ReadConfigInt("Global.VarContainerFlags", 0x0F);

      // The default 0x0F covers masks 1, 2, 4 and 8 but not 16, so by default every box here is
      // checked except the hex-address one.
      cbShowTreeType.Checked = CPD_Objs.HasBitSet(sVarContainerFlags, 1);
      cbPhysicalAddress.Checked = CPD_Objs.HasBitSet(sVarContainerFlags, 2);
      cbLogicalAddress.Checked = CPD_Objs.HasBitSet(sVarContainerFlags, 4);
      cbVariableComment.Checked = CPD_Objs.HasBitSet(sVarContainerFlags, 8);
      cbVariableHexAddres.Checked = CPD_Objs.HasBitSet(sVarContainerFlags, 16);

      // Wykrywanie i odbior aktualnego fontu dla editora STCPD_Edit
      //
      string sSTCPD_FontString = ConfigManager.ConfigManager.DefaultUsr.ReadConfigString("Global.STColorized_Font",
                                                                          "\"Courier New\",-13,1");
      // The font is applied only when a non-empty string comes back. Otherwise the editor keeps
      // its current font.
      if (!string.IsNullOrEmpty(sSTCPD_FontString))
        axSTCPD_Editor1.HighlightFontString = sSTCPD_FontString;

      // I jeszcze TabSize
      //
      STColorTabSize.Text = ConfigManager.ConfigManager.DefaultUsr.ReadConfigInt("Global.STColorized_TabSize", 4).ToString();
      // The same key is read twice: once as text for the tab-size box and once as the number
      // applied to the preview editor.
      axSTCPD_Editor1.EmuTabSize = ConfigManager.ConfigManager.DefaultUsr.ReadConfigInt("Global.STColorized_TabSize", 4);
      // A i jeszcze ostatni "drobiazg"
      //
      axSTCPD_Editor1.EditorOptions = ConfigManager.ConfigManager.DefaultUsr.ReadConfigString("Global.STColorized_SynEditOptions",
                                      "eoAutoIndent,eoDragDropEditing,eoEnhanceEndKey,eoGroupUndo,eoScrollPastEol,eoShowScrollHint,eoSmartTabDelete,eoSmartTabs,eoTabsToSpaces");

      // A z najtrudniejszym na sam koniec (czyt:opcje autozapisu)
      //
      tbAutoSaveMinutes.Text = ConfigManager.ConfigManager.DefaultUsr.ReadConfigInt("Global.AutoSaveInterval", 10).ToString();

      // Na samym koncu obsluga MaximumAmountOfErrors
      //
      tbMaximumAmountOfErrors.Text = ConfigManager.ConfigManager.DefaultUsr.ReadConfigString("CPDev.STComp05.MaximumNumberOfErrors", "100");

      // Each stored margin is multiplied by 0.0254 and cast to decimal; the default 20 becomes
      // 0.508. A result outside the control's Minimum to Maximum range makes the NumericUpDown
      // setter throw.
      numericUpDownMarginLeft.Value = (decimal)(0.0254 * ConfigManager.ConfigManager.DefaultUsr.ReadConfigInt("CPDev.Printing.MarginLeft", 20));
      numericUpDownMarginRight.Value = (decimal)(0.0254 * ConfigManager.ConfigManager.DefaultUsr.ReadConfigInt("CPDev.Printing.MarginRight", 20));
      numericUpDownMarginTop.Value = (decimal)(0.0254 * ConfigManager.ConfigManager.DefaultUsr.ReadConfigInt("CPDev.Printing.MarginTop", 20));
      numericUpDownMarginBottom.Value = (decimal)(0.0254 * ConfigManager.ConfigManager.DefaultUsr.ReadConfigInt("CPDev.Printing.MarginBottom", 20));
      numericUpDownPadding.Value = (decimal)(0.0254 * ConfigManager.ConfigManager.DefaultUsr.ReadConfigInt("CPDev.Printing.Padding", 10));
      // The stored number goes straight to SelectedIndex without a range check, unlike
      // TypeSTEditor above.
      comboBoxPaperSize.SelectedIndex = ConfigManager.ConfigManager.DefaultUsr.ReadConfigInt("CPDev.Printing.PaperSize", 1);
      // Both radio buttons read the same Orientation value, so exactly one is checked: a value
      // above 0 means landscape, and 0 or below means portrait.
      radioButtonPortrait.Checked = ConfigManager.ConfigManager.DefaultUsr.ReadConfigInt("CPDev.Printing.Orientation", 0) > 0 ? false : true;
      radioButtonLandscape.Checked = ConfigManager.ConfigManager.DefaultUsr.ReadConfigInt("CPDev.Printing.Orientation", 0) > 0 ? true : false;
      comboBoxFitType.SelectedIndex = ConfigManager.ConfigManager.DefaultUsr.ReadConfigInt("CPDev.Printing.FitType", 0);
      // The scale is stored as a factor and shown as a percentage: 1.0 gives 100 and 0.75 gives
      // 75. The int cast drops any fraction.
      numericUpDownUserScale.Value = (int)(100.0 * ConfigManager.ConfigManager.DefaultUsr.ReadConfigDouble("CPDev.Printing.UserScale", 1.0));


      // Each box tests one bit from 0x0001 to 0x0800. All twelve lie inside the default 0x0fff, so
      // every box is checked by default.
      int cBoxes = ConfigManager.ConfigManager.DefaultUsr.ReadConfigInt("CPDev.Printing.CheckBoxes", 0x0fff);
      checkBoxIsBoder.Checked = (cBoxes & 0x0001) > 0;
      checkBoxIsTable.Checked = (cBoxes & 0x0002) > 0;
      checkBoxIsTitle.Checked = (cBoxes & 0x0004) > 0;
      checkBoxIsCompany.Checked = (cBoxes & 0x0008) > 0;
      checkBoxIsProject.Checked = (cBoxes & 0x0010) > 0;
      checkBoxIsVersion.Checked = (cBoxes & 0x0020) > 0;
      checkBoxIsPou.Checked = (cBoxes & 0x0040) > 0;
      checkBoxIsAuthor.Checked = (cBoxes & 0x0080) > 0;
      checkBoxIsFilename.Checked = (cBoxes & 0x0100) > 0;
      checkBoxIsDate.Checked = (cBoxes & 0x0200) > 0;
      checkBoxIsPageNumber.Checked = (cBoxes & 0x0400) > 0;
      checkBoxIsUpdate.Checked = (cBoxes & 0x0800) > 0;

      // With no project open, both "set default" boxes are checked and disabled. With a project
      // open, they start unchecked and can be changed, and the reset buttons appear.
      chkSetDefaultCompilerFlags.Enabled = (CurrentProject != null);
      chkSetDefaultCompilerFlags.Checked = (CurrentProject == null);
      chkSetDefaultDebugFlags.Enabled = (CurrentProject != null);
      chkSetDefaultDebugFlags.Checked = (CurrentProject == null);
      bResetCompilerDefaults.Visible = (CurrentProject != null);
      bResetDebugDefaults.Visible = (CurrentProject != null);

      if (CurrentProject != null)
      {
        // The project name is appended to captions that LoadLanguageStrings has just reset, so
        // repeated loads do not stack names.
        gbCompilerOptions.Text += ": " + CurrentProject.NazwaProjektu;
        gbDCPContents.Text += ": " + CurrentProject.NazwaProjektu;
      }
    }

    /// <summary>
    /// Selects ReqSet in the combo box, with -1 meaning "use Def". An index at or past the item
    /// count selects 0. With three items, ReqSet 5 gives 0, and ReqSet -1 with Def 2 gives 2.
    /// </summary>
    private void SetComboIndex(ComboBox cb, int ReqSet, int Def)
    {
      if (ReqSet == -1)
        ReqSet = Def;

      if (ReqSet < cb.Items.Count)
        cb.SelectedIndex = ReqSet;
      else
        cb.SelectedIndex = 0;
    }

    /// <summary>
    /// Sets every caption from the CPDevShared strings. It also rebuilds the TypeSTEditor items,
    /// whose count limits the editor index accepted in the load handler.
    /// </summary>
    private void LoadLanguageStrings()
    {
      // Jak narazie z grubej rury do konfiguracji....
      //

      TypeSTEditor.Items.Clear();
      // Editor names are separated by '|', and each piece becomes one item in order, so the stored
      // index points at the piece in that position.
      TypeSTEditor.Items.AddRange(CPDevShared.ConfigEditorNames.Split(new char[] { '|' }));

      this.Text = CPDevShared.CPDevConfig_Text;

      button2.Text = CPDevShared.CPDev_Cancel_Const;
      button1.Text = CPDevShared.CPDev_OK_Const;

      groupBox1.Text = CPDevShared.CPDevConfig_groupBox1_Text;
      label1.Text = CPDevShared.CPDevConfig_label1_Text;
      tpEditors.Text = CPDevShared.CPDevConfig_tpEditors_Text;
      groupBox4.Text = CPDevShared.CPDevConfig_groupBox4_Text;
      cbAutoSyncNames.Text = CPDevShared.CPDevConfig_cbAutoSyncNames_Text;
      cbAutoMakeDefST.Text = CPDevShared.CPDevConfig_cbAutoMakeDefST_Text;
      cbAutoAllowEditCode.Text = CPDevShared.CPDevConfg_cbAutoAllowEdit_Text;
      label8.Text = CPDevShared.CPDevConfig_label8_Text;
      tpColors.Text = CPDevShared.CPDevConfig_tpColors_Text;
      groupBox3.Text = CPDevShared.CPDevConfig_groupBox3_Text;

      tpUInterface.Text = CPDevShared.CPDevConfig_tpUInterface_Text;
      gbLastFileList.Text = CPDevShared.CPDevConfig_gbLastFileList_Text;
      lsLastOpenFileText.Text = CPDevShared.CPDevConfig_lsLastOpenFileText_Text;
      cbClearRecentList.Text = CPDevShared.CPDevConfig_cbClearRecentList_Text;

      gbDefLibraries.Text = CPDevShared.Config_gbDefLibraries_Text;
      cbUseAutoAddLibrary.Text = CPDevShared.Config_cbUseAutoAddLibrary_Text;
      OptimizationLevelLabel.Text = CPDevShared.Config_OptimizationLevelLabel_Text;

      tpDefaultsProj.Text = CPDevShared.CPDevConfig_tpDefaultsProjText;
      cbAutoSynEditItem.Text = CPDevShared.msg_c210;
      cbShowSMCColumninReport.Text = CPDevShared.CPDevConfig_cbShowSMCColumninReport_Text;
      cbShowINTOUCHColumninReport.Text = CPDevShared.CPDevConfig_cbShowINTOUCHColumninReport_Text;
      gbAdditionalColumns.Text = CPDevShared.CPDevConfig_gbAdditionalColumns_Text;

      tpCompiler.Text = CPDevShared.CPDevConfig_tpCompiler_Text;
      gbCompilerOptions.Text = CPDevShared.CPDev_Config_gbCompilerOptions_Text;
      cbAlignGlobalDataToMultiplyItSize.Text = CPDevShared.CPDev_Config_cbAlignGlobalDataToMultiplyItSize_Text;
      cbAlignLocalDataToMultiplyItSize.Text = CPDevShared.CPDev_Config_cbAlignLocalDataToMultiplyItSize_Text;
      cbEnableFenixilleOutput.Text = CPDevShared.CPDev_Config_cbEnableFenixilleOutput_Text;
      cbSkipBadPOUsInCompilation.Text = CPDevShared.CPDev_Config_cbSkipBadPOUsInCompilation_Text;

      cbUseBoldFontForCurrentProject.Text = CPDevShared.CPDevConfig_cbUseBoldFontForCurrentProject_Text;
      cbAllowCppCommentsInST.Text = CPDevShared.CPDevConfig_cbAllowCppCommentsInST_Text;
      cbAllowToUseNestedComments.Text = CPDevShared.CPDevConfig_cbAllowToUseNestedComments_Text;

      TextAtribGB.Text = CPDevShared.CPDevConfig_TextAtribGB_Text;
      cbBold.Text = CPDevShared.CPDevConfig_cbBold_Text;
      cbItalic.Text = CPDevShared.CPDevConfig_cbItalic_Text;
      cbUnderl.Text = CPDevShared.CPDevConfig_cbUnderl_Text;
      gbDefOptGroupBox.Text = CPDevShared.CPDevConfig_gbDefOptGroupBox_Text;
      DefaultFChB.Text = CPDevShared.CPDevConfig_DefaultFChB_Text;
      DefaultBChB.Text = CPDevShared.CPDevConfig_DefaultBChB_Text;
      gbSTEdFontColor.Text = CPDevShared.CPDevConfig_gbSTEdFontColor_Text;
      DefChBF.Text = CPDevShared.CPDevConfig_DefChBF_Text;
      NoneChBF.Text = CPDevShared.CPDevConfig_NoneChBF_Text;
      gbSTEdBgrColor.Text = CPDevShared.CPDevConfig_gbSTEdBgrColor_Text;
      DefChBB.Text = CPDevShared.CPDevConfig_DefChBB_Text;
      NoneChBB.Text = CPDevShared.CPDevConfig_NoneChBB_Text;

      cbShouldAskToOpenReport.Text = CPDevShared.CPDevConfig_cbShouldAskToOpenReport_Text;
      cbUseDefaultMWSpec.Text = CPDevShared.Config_cbUseDefaultMWSpec;
      cbDeleteGlobalShadowVars.Text = CPDevShared.CPDevConfig_cbDeleteGlobalShadowVars_Text;
      cbUseOverlayMaps.Text = CPDevShared.CPDevConfig_cbUseOverlayMaps_Text;
      cbShowTreeType.Text = CPDevShared.CPDevConfig_cbShowTreeType_Text;
      ExpandVarLabel.Text = CPDevShared.CPDevConfig_ExpandVarLabel_Text;
      cbPhysicalAddress.Text = CPDevShared.CPDevConfig_cbPhysicalAddress_Text;
      cbLogicalAddress.Text = CPDevShared.CPDevConfig_cbLogicalAddress_Text;
      cbVariableComment.Text = CPDevShared.CPDevConfig_cbVariableComment_Text;
      cbVariableHexAddres.Text = CPDevShared.CPDevConfig_cbVariableHexAddres_Text;
      cbAllowForLocalVarsOutput.Text = CPDevShared.CPDevConfig_cbAllowForLocalVarsOutput_Text;
      cbFollowWithNewMessages.Text = CPDevShared.CPDevConfig_cbFollowWithNewMessages_Text;

      SelectFontBtn.Text = CPDevShared.CPDevConfig_SelectFontBtn_Text;
      TabularEmulateLabel.Text = CPDevShared.CPDevConfig_TabularEmulateLabel_Text;
      TabularEmulateSpace.Text = CPDevShared.CPDevConfig_TabularEmulateSpace_Text;
      gbEditorOptions.Text = CPDevShared.CPDevConfig_gbEditorOptions_Text;
      SelectAdvEditOpt.Text = CPDevShared.CPDevConfig_SelectAdvEditOpt_Text;
      cbShowCommentOnVarColumn.Text = CPDevShared.CPDevConfig_cbShowCommentOnVarColumn_Text;
      cbShowFullName.Text = CPDevShared.CPDevConfig_cbShowFullName_Text;
      cbGVCompabilityWithStd.Text = CPDevShared.CPDevConfig_cbGVCompabilityWithStd_Text;

      tpHelpConfig.Text = CPDevShared.CPDevConfig_tpHelpConfig_Text;
      lHelpPathRoot.Text = CPDevShared.CPDevConfig_lHelpPathRoot_Text;
      chDisplayHelpAsMDI.Text = CPDevShared.CPDevConfig_chDisplayHelpAsMDI_Text;
      rbUseSumatraAsHelpDisp.Text = CPDevShared.CPDevConfig_cbUseSumatraAsHelpDisp_Text;
      rbUseAdobeReaderAsHelpDisp.Text = CPDevShared.CPDevConfig_rbUseAdobeReaderAsHelpDisp_Text;
      rbUseShellExecAsHelpDisp.Text = CPDevShared.CPDevConfig_rbUseShellExecAsHelpDisp_Text;
      lSumatraExecutable.Text = CPDevShared.CPDevConfig_lSumatraExecutable_Text;

      gbAutoSave.Text = CPDevShared.CPDevConfig_gbAutoSave_Text;
      cbAutoSaveDuringCompilation.Text = CPDevShared.CPDevConfig_cbAutoSaveDuringCompilation_Text;
      cbSaveAllProjectsEveryMin.Text = CPDevShared.CPDevConfig_cbSaveAllProjectsEveryMin_Text;

      cbKeepIdentsInUpperCase.Text = CPDevShared.msg_c335;
      cbUseDINTinsteadofINT.Text = CPDevShared.msg_c336;
      cbDoNotCheckAllBlockInputs.Text = CPDevShared.CPDevConfig_cbDoNotCheckAllBlockInputs_Text;
      lblUseMaximumErrors.Text = CPDevShared.CPDevConfig_lblUseMaximumErrors_Text;

      cbAllowForBitAccess.Text = CPDevShared.CPDevConfig_cbAllowForBitAccess_Text;
      cbTakeTypeDeclarationFirst.Text = CPDevShared.CPDevConfig_cbTakeTypeDeclarationFirst_Text;

      gbDCPContents.Text = CPDevShared.CPDevConfig_gbDCPContents_Text;

      // Both check boxes share one caption, and both reset buttons share another.
      chkSetDefaultCompilerFlags.Text = chkSetDefaultDebugFlags.Text = CPDevShared.CPDevConfig_chkSetDefaultFlags_Text;
      bResetCompilerDefaults.Text = bResetDebugDefaults.Text = CPDevShared.CPDevConfig_bResetDebugDefaults_Text;

    }

    #endregion

    #region Obsluga buttonow i list aplikacji bibliotek do przygotowania do kompilatora

    /// <summary>
    /// Lets the user pick one or more existing files and appends every chosen path to the library
    /// list. It does not check for duplicates.
    /// </summary>
    private void AddLibItem_Click(object sender, EventArgs e)
    {
      OpenFileDialog aOFD = new OpenFileDialog();
      aOFD.CheckFileExists = true;
      aOFD.CheckPathExists = true;
      aOFD.FileName = string.Empty;
      // The filter pattern comes from msg_c025, with the product's friendly name put into it.
      aOFD.Filter = string.Format(CPDevShared.msg_c025, ConfigManager.ConfigManager.ROM.gCPDevRootConstFriendlyName);
      aOFD.Multiselect = true;

      if (aOFD.ShowDialog() == DialogResult.OK)
      {
        lbAutoAddLibs.Items.AddRange(aOFD.FileNames);
      }
      // Dispose runs on both the OK and the cancel path, since it comes after the if.
      aOFD.Dispose();
    }

    private void DelLibItem_Click(object sender, EventArgs e)
    {
      ListBox.SelectedObjectCollection aLBSOC = lbAutoAddLibs.SelectedItems;

      // SelectedItems reflects the list as it changes: each removal shrinks it, so the loop stops
      // once no selected item is left. Reading index 0 each time avoids skipping items as the
      // positions shift.
      while (aLBSOC.Count > 0)
      {
        lbAutoAddLibs.Items.Remove(aLBSOC[0]);
      }
    }

    #endregion

    #region Obsluga listy kolorow i znakow edytora w CPDev.

    /// <summary>
    /// Shows each CustomDispColor in the list by its TokenType instead of the object's default
    /// string.
    /// </summary>
    private void lbTokenTypes_Format(object sender, ListControlConvertEventArgs e)
    {
      e.Value = (e.ListItem as CustomDispColor).TokenType;
    }

    private void lbTokenTypes_SelectedIndexChanged(object sender, System.EventArgs e)
    {
      // ToArgb returns a signed int, so it is cast to uint to compare with the table entries.
      // Black gives -16777216, which becomes 0xFF000000 and selects index 0.
      uint sTemp = (uint)CustomColors[lbTokenTypes.SelectedIndex].Foreground.ToArgb();
      int sTemps = Array.IndexOf(DisplayArgbColors, sTemp);

      // A colour not in the table selects index 18, the last entry.
      if (sTemps == -1)
        cbxFontColor.SelectedIndex = 18;
      else
        cbxFontColor.SelectedIndex = sTemps;

      cbxFontColor.Invalidate(true);

      sTemp = (uint)CustomColors[lbTokenTypes.SelectedIndex].Background.ToArgb();
      sTemps = Array.IndexOf(DisplayArgbColors, sTemp);

      if (sTemps == -1)
        cbxBgrColor.SelectedIndex = 18;
      else
        cbxBgrColor.SelectedIndex = sTemps;

      cbxBgrColor.Invalidate(true);

      cbBold.Checked = CustomColors[lbTokenTypes.SelectedIndex].IsBold;
      cbItalic.Checked = CustomColors[lbTokenTypes.SelectedIndex].IsItalic;
      cbUnderl.Checked = CustomColors[lbTokenTypes.SelectedIndex].IsUnderline;

      // Each flag box is cleared first and set only when its flag is true. A default or "none"
      // colour also clears the matching combo selection made above, so no colour name is shown.
      DefChBF.Checked = false;
      if(CustomColors[lbTokenTypes.SelectedIndex].IsDefaultF == true)
      {
        DefChBF.Checked = true;
        cbxFontColor.SelectedIndex = -1;
      }

      DefChBB.Checked = false;
      if(CustomColors[lbTokenTypes.SelectedIndex].IsDefaultB == true)
      {
        DefChBB.Checked = true;
        cbxBgrColor.SelectedIndex = -1;
      }

      NoneChBF.Checked = false;
      if(CustomColors[lbTokenTypes.SelectedIndex].IsNoneF == true)
      {
        NoneChBF.Checked = true;
        cbxFontColor.SelectedIndex = -1;
      }

      NoneChBB.Checked = false;
      if(CustomColors[lbTokenTypes.SelectedIndex].IsNoneB == true)
      {
        NoneChBB.Checked = true;
        cbxBgrColor.SelectedIndex = -1;
      }


    }

    // Opcje tekstu
    //
    private void cbBold_Click(object sender, System.EventArgs e)
    {
      // Nothing happens while no token is selected, because the index would be -1.
      if (lbTokenTypes.SelectedIndex==-1) return;

      // The flag is flipped rather than copied from cbBold.Checked, so the stored style and the
      // box must stay in step through the selection handler.
      CustomColors[lbTokenTypes.SelectedIndex].IsBold = !CustomColors[lbTokenTypes.SelectedIndex].IsBold;

      // After each change, the preview editor gets the string from GetCurrentColorString through
      // the same HighlightSet property set at load.
      axSTCPD_Editor1.HighlightSet = GetCurrentColorString();
    }

    #endregion
  }

}
