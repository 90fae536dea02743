/*
 * Hosts one Structured Text element in two ActiveX editors stacked in a split container:
 * declarations in the upper one and implementation code in the lower. LoadDataFromMaster tokenizes
 * the element's PhysCodeKbd text and splits it between the editors, and StoreDataToMaster joins
 * both texts back into that single field. Editors start read-only; LockContents toggles that and
 * writes the text back when locking. Editor appearance comes from configuration both on load and
 * on configuration change. The help menu entry and the editor-provider descriptor are static,
 * created on first use and shared by every instance.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Printing;
using System.Windows.Forms;

using CPDev;
using CPDev.CPD_Objects;
using CPDev.Public;
using CPDev.STComp05;
using CPDev.STComp04;

using AxSTCPD_Edit;

namespace CPDev.Editors.ST
{
	public class CodeTemplateMenuItem
	{
		public string ShortKey;			// klucz wejściowy
		public string UserComment;		// Komentarz
		public string CursorPos;		// pozycja kursora po wstawieniu kodu
		public string CodeToInsert;		// właściwy kod do wstawienia
		public System.Windows.Forms.ToolStripMenuItem MenuEntry;		// Wpis w menu (jak link zwrotny)

		public CodeTemplateMenuItem()
		{
		}

	}

	public partial class STDoubleColorized : CPDIChild
	{
		public CPD_Project MasterDocument;
		public CPD_Objs    ShowingElement;

		private System.Windows.Forms.SplitContainer Spliter;
		private AxSTCPD_Edit.AxSTCPD_Editor STVarDecl;

		private static System.Windows.Forms.ToolStripMenuItem miHelpProvider = null;

		private AxSTCPD_Edit.AxSTCPD_Editor STCodeDecl;

		static CPDevLangEditorCompiler fEditorProvider = null;

		public STDoubleColorized()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			//
			// dodatkowe inicjalizacje
			STCodeDecl.ReadOnly = 1;
			// The ActiveX ReadOnly property takes 1 or 0 rather than a bool; both editors stay
			// locked until LockContents(false) runs.
			STVarDecl.ReadOnly = 1;
		}

		/// <summary>
		/// Writes the text back only when DisplayElement is an STIdentificator, and marks the
		/// project modified if either editor changed.
		/// </summary>
		public override bool StoreDataToMaster()
		{
			MasterDocument = MasterProject as CPD_Project;
			ShowingElement = DisplayElement as STIdentificator;

			if (Modified && MasterDocument != null)
				MasterDocument.ModifiedFlag = true;

			if (ShowingElement != null)
				if (DisplayElement is STIdentificator)
				{
					STIdentificator Obj = DisplayElement as STIdentificator;

					Obj.PhysCodeKbd = STVarDecl.ShowText;
					// A line break is forced between the two texts so the last declaration line
					// cannot merge with the first code line; e.g. "END_VAR" and "x := 1;" become
					// "END_VAR\r\nx := 1;".
					if (!Obj.PhysCodeKbd.EndsWith("\r\n"))
						Obj.PhysCodeKbd += "\r\n";
					Obj.PhysCodeKbd += STCodeDecl.ShowText;
				}


			return base.StoreDataToMaster();
		}

		/// <summary>
		/// Returns true for any STIdentificator, even when no project or default tokenizer is
		/// available and the editors are left unchanged; returns false otherwise.
		/// </summary>
		public override bool LoadDataFromMaster()
		{
			MasterDocument = MasterProject as CPD_Project;
			ShowingElement = DisplayElement as STIdentificator;

			if (DisplayElement != null)
				if (DisplayElement is STIdentificator)
				{
					STIdentificator Obj = DisplayElement as STIdentificator;

					if (MasterDocument != null)
						if (MDIForm.DefaultTokenizer != null)
						{
							STComp05.TokenList dcr;
							STComp05.TokenList dcc;

							// Tokenizes the text as a standalone stream, then
							// SplitTokensToDeclImpl divides the tokens into a declaration list and
							// an implementation list.
							STComp05.TokenList tlSour = MDIForm.DefaultTokenizer.TokenizeSTStream(Obj.PhysCodeKbd.ToCharArray(), STTokenizer.TokStreamType.StandAlone);

							// If the split fails, the whole text goes to the code editor and the
							// declaration editor keeps whatever it showed before.
							if (STComp05.STUtils.SplitTokensToDeclImpl(tlSour, MDIForm.DefaultTokenizer.TokenizerOptions, out dcr, out dcc))
							{
								STVarDecl.ShowText = dcr.ToTextStr(false);
								STCodeDecl.ShowText = dcc.ToTextStr(false);
							}
							else
								STCodeDecl.ShowText = tlSour.ToTextStr(false);
						}
					return true;
				}

			return false;
		}

		public override void LockContents(bool Lock_Unlock)
		{
			base.LockContents(Lock_Unlock);

			// Locking stores the text first so edits reach the element before the editors turn
			// read-only.
			if (Lock_Unlock)
			{ // zablokuj
				StoreDataToMaster();
				STCodeDecl.ReadOnly = 1;
				STVarDecl.ReadOnly = 1;
			}
            else
			{ // odblokuj
				STCodeDecl.ReadOnly = 0;
				STVarDecl.ReadOnly = 0;
			}
		}

		#region actions & handlers

		/// <summary>
		/// Toggles focus between the editors; if neither has focus, nothing happens.
		/// </summary>
		private void SwitchCtx_Click(object sender, EventArgs e)
		{
			if (STVarDecl.Focused)
				STCodeDecl.Focus();
			else
				if (STCodeDecl.Focused)
					STVarDecl.Focus();
		}

		private void STDoubleColorized_Load(object sender, EventArgs e)
		{
			SetEditorParameters(STCodeDecl);
			SetEditorParameters(STVarDecl);
		}

		/// <summary>
		/// Static so the same configuration can be applied to any ST editor. Settings are read from
		/// the user configuration with the given defaults, except the installation behaviour value,
		/// which is read from ROM.
		/// </summary>
		public static void SetEditorParameters(AxSTCPD_Edit.AxSTCPD_Editor edt)
		{
			// najpierw wartości domyślne
			// z profilu instalacji
			edt.HighlightSet = ConfigManager.ConfigManager.DefaultUsr.ReadConfigString("Global.STHighLightSet", "$00002080, clNone, 1, 0, 0|clGreen, clNone, 0, 1, 0|clOlive, $00F0F0F0, 0, 0, 0|$00F0F0F0, $00AA0D04, 0, 0, 0|clNone, clNone, 0, 0, 0|$0000AFAF, clWhite, 0, 0, 0|$1040A0, clSilver, 0, 0, 0|clBlue, clNone, 1, 0, 0|clNavy, clNone, 0, 0, 0|$00004000, clAqua, 0, 0, 0|clSilver, clBlack, 0, 0, 0|clGray, $00D0D0D0, 0, 0, 0|clYellow, clTeal, 0, 0, 0|clGray, clYellow, 0, 0, 0|clNone, clNone, 0, 0, 0");

			// z profilu użytkownika
			int behaviour = ConfigManager.ConfigManager.ROM.ReadConfigInt("INSTALL.Behaviour", 0);
			// opcje edytora
			int vtemp;

			// ustawianie właściwości edytora ST hosta
			vtemp = 0;
			// Each enabled option sets one bit of the syntax options mask: 1, 2, 4, 8 and 16 in
			// order. With the defaults and a behaviour other than 2, only the first two are on,
			// giving 3; behaviour 2 turns the last one on by default, giving 19.
			if (ConfigManager.ConfigManager.DefaultUsr.ReadConfigInt("Global.AllowUseCppCommentsInST", 1) != 0)     vtemp |= 1;
			if (ConfigManager.ConfigManager.DefaultUsr.ReadConfigInt("Global.AllowUseNestedComments", 1) != 0)       vtemp |= 2;
			if (ConfigManager.ConfigManager.DefaultUsr.ReadConfigInt("Global.STColorizedColorizeSpecProc", 0) != 0) vtemp |= 4;
			if (ConfigManager.ConfigManager.DefaultUsr.ReadConfigInt("Global.STColorizedColorizeVerifCond", 0) != 0) vtemp |= 8;
			if (ConfigManager.ConfigManager.DefaultUsr.ReadConfigInt("STColorized.UseFINTinSTSyntax", ((behaviour == 2) ? 1 : 0)) != 0) vtemp |= 16;

			edt.DisplaySTSyntaxOptions = (STCPD_Edit.TxSTSyntaxOptions)vtemp;

			edt.PrimeProposalWidth = ConfigManager.ConfigManager.DefaultUsr.ReadConfigInt("Global.STPrimeProposalWidth", 260);
			edt.SecondShortCutKey = string.Empty;
			edt.PrimeTimerInterval = ConfigManager.ConfigManager.DefaultUsr.ReadConfigInt("Global.STPrimeProposalAutoDelay", 1000);

			// ustawianie parametrów czcionki
			edt.HighlightFontString = ConfigManager.ConfigManager.DefaultUsr.ReadConfigString("Global.STColorized_Font", "\"Courier New\",-13,1");
			edt.EmuTabSize = ConfigManager.ConfigManager.DefaultUsr.ReadConfigInt("Global.STColorized_TabSize", 4);
			edt.EditorOptions = ConfigManager.ConfigManager.DefaultUsr.ReadConfigString("Global.STColorized_SynEditOptions", "eoAutoIndent,eoDragDropEditing,eoEnhanceEndKey,eoGroupUndo,eoScrollPastEol,eoShowScrollHint,eoSmartTabDelete,eoSmartTabs,eoTabsToSpaces");
		}

		/// <summary>
		/// Reapplies configuration to both editors so changed settings take effect in an already
		/// open window.
		/// </summary>
		public override void NotifyUserConfigurationChanged()
		{
			SetEditorParameters(STCodeDecl);
			SetEditorParameters(STVarDecl);

			base.NotifyUserConfigurationChanged();
		}

		#endregion

        /// <summary>
        /// Reports modified if either editor's flag is nonzero; setting writes the same value to
        /// both editors.
        /// </summary>
        public override bool Modified
        {
            get
            {
				return (STVarDecl.ModifiedFlag != 0 || STCodeDecl.ModifiedFlag != 0);
            }
            set
            {
				if (value)
				{
					STVarDecl.ModifiedFlag = 1;
					STCodeDecl.ModifiedFlag = 1;
				}
				else
				{
					STVarDecl.ModifiedFlag = 0;
					STCodeDecl.ModifiedFlag = 0;
				}
            }
        }

        /// <summary>
        /// Shows an information message box instead of printing; the printer arguments are not
        /// used.
        /// </summary>
        public override void DoPrintCurrentDocumentEx(bool ShowSelectPrinterDialog, PrinterSettings ps, PrintDocument pdoc)
        {
            MessageBox.Show(CPDevShared.msg_a116, ConfigManager.ConfigManager.ROM.gCPDevRootConstFriendlyName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
        }

		// przepinanie aktywności edytorów
		private void STVarDecl_OnEditorKeyDown(object sender, ISTCPD_EditorEvents_OnEditorKeyDownEvent e)
		{
			// Tab with shift state 4 moves focus to the code editor; the handler below does the
			// reverse, so that combination switches between the two panes.
			if (e.key == (int)Keys.Tab &&
				e.shiftState == 4)
			{
				STCodeDecl.Focus();
			}
		}

		private void STCodeDecl_OnEditorKeyDown(object sender, ISTCPD_EditorEvents_OnEditorKeyDownEvent e)
		{
			if (e.key == (int)Keys.Tab &&
				e.shiftState == 4)
			{
				STVarDecl.Focus();
			}
		}

		#region Helper routines

        /// <summary>
        /// Created on first access and reused by every instance, so the insertion and removal below
        /// refer to the same menu item object.
        /// </summary>
        public static System.Windows.Forms.ToolStripMenuItem HelpMenuEntry
        {
            get
            {
                if (miHelpProvider == null)
                {
                    miHelpProvider = new System.Windows.Forms.ToolStripMenuItem();
                    miHelpProvider.Text = CPDevShared.msg_c309;
                    miHelpProvider.Click += new EventHandler(miHelpShowShortCuts);
					miHelpProvider.ShortcutKeys = Keys.F1 | Keys.Control | Keys.Alt;
                }
                return miHelpProvider;
            }
        }

		private static void miHelpShowShortCuts(object sender, EventArgs e)
        {
            HelpDispatcher.CPDevHelp.GotoContextHelp("STDoubleColorized_shortcuts", StringComparison.Ordinal, CPDevShared.Culture, CPDevShared.HelpTitleWindow);
        }

        /// <summary>
        /// Inserts the help entry at position 2 of the last top-level menu's drop-down;
        /// ReleaseKbdShcut removes it by reference.
        /// </summary>
        private void SetKeyboardShcut(object sender, EventArgs e)
        {
            // dodaj pozycję do menu pomocy
            if (Program.MainForm.MainMenuStrip.Items.Count > 0)
                ((ToolStripMenuItem)Program.MainForm.MainMenuStrip.Items[Program.MainForm.MainMenuStrip.Items.Count - 1]).DropDownItems.Insert(2, STDoubleColorized.HelpMenuEntry);
        }

        private void ReleaseKbdShcut(object sender, EventArgs e)
        {
            // usuń pozycję do menu pomocy
            if (Program.MainForm.MainMenuStrip.Items.Count > 0)
                ((ToolStripMenuItem)Program.MainForm.MainMenuStrip.Items[Program.MainForm.MainMenuStrip.Items.Count - 1]).DropDownItems.Remove(STDoubleColorized.miHelpProvider);
        }

		/// <summary>
		/// Builds the editor descriptor on first call and returns the same instance afterwards; the
		/// display name is the fourth '|'-separated field of ConfigEditorNames.
		/// </summary>
		public static CPDevLangEditorCompiler GetEditorProvider()
		{
			if (fEditorProvider == null)
			{
				fEditorProvider = new CPDevLangEditorCompiler();
				fEditorProvider.EditorAssemblyClassName = typeof(STDoubleColorized).FullName;
				fEditorProvider.EditorAssemblyModuleName = null;
				fEditorProvider.CPDevEditorGUID = "PAL1131.ST-I3";
				fEditorProvider.SupportedLanguageID = PLCLanguagesID.ST;
				fEditorProvider.DisplayName = CPDevShared.ConfigEditorNames.Split('|')[3];
			}
			return fEditorProvider;
		}

		#endregion
	}
}
