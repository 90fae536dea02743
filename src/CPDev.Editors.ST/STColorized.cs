/*
 * An editor window for Structured Text source that hosts an ActiveX text control and keeps its
 * text in step with one project element. Load fills the template submenu from an XML file.
 * LoadDataFromMaster and StoreDataToMaster move text between the control and the element; on store
 * the name declared in the code is checked against the project and given a new number until it is
 * unique. Editor events and menu commands build completion and hint lists from the project parser
 * in the shared gAllNames, gAllDescr and bufor scratch fields. Printing paginates the editor text,
 * and online mode shows live variable values in tooltips.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;
using System.Text;
using System.IO;
using System.Text.RegularExpressions;
using CPDev.Public;
using CPDev.CPD_Objects;
using CPDev.ConfigManager;
using CPDev.HelpDispatcher;
using CPSim;
using CPDev.STComp05;
using CPDev.STComp04;
using STTypeCat = CPDev.STComp04.STTypeCat;

namespace CPDev.Editors.ST
{
	public partial class STColorized : CPDIChild
	{
		/// <summary>
		/// Default value for the editor's HighlightSet, used by NotifyUserConfigurationChanged when
		/// "Global.STHighLightSet" is not in the user configuration. Entries are separated by '|'
		/// and each holds five comma-separated values, which the control reads as they stand.
		/// </summary>
		public const string InitialColorizedColors = "$00002080, clNone, 1, 0, 0|" +
			"clGreen, clNone, 0, 1, 0|" +
			"clOlive, $00F0F0F0, 0, 0, 0|" +
			"$00F0F0F0, $00AA0D04, 0, 0, 0|" +
			"clNone, clNone, 0, 0, 0|" +
			"$0000AFAF, clWhite, 0, 0, 0|" +
			"$1040A0, clSilver, 0, 0, 0|" +
			"clBlue, clNone, 1, 0, 0|" +
			"clNavy, clNone, 0, 0, 0|" +
			"$00004000, clAqua, 0, 0, 0|" +
			"clSilver, clBlack, 0, 0, 0|" +
			"clGray, $00D0D0D0, 0, 0, 0|" +
			"clYellow, clTeal, 0, 0, 0|" +
			"clGray, clYellow, 0, 0, 0|" +
			"clNone, clNone, 0, 0, 0";


        /// <summary>
        /// Spellings accepted as true for a template NAME/LCID element's "default" attribute; Load
        /// compares against them ignoring case.
        /// </summary>
        private static readonly string[] AllTrueForms = new string[] { "1", "yes", "true" };		

        /// <summary>
        /// Project that owns the edited element; set in Load and again at each StoreDataToMaster.
        /// Null stops completion, the insert commands and the store.
        /// </summary>
        public CPD_Project MasterDocument;

        /// <summary>
        /// Same object as ShowingElementIdentificator, held under its base CPD_Objs type.
        /// </summary>
        public CPD_Objs ShowingElement;

        /// <summary>
        /// Element whose code the editor shows; PhysCodeKbd is the text that goes in and out of the
        /// control.
        /// </summary>
        public STIdentificator ShowingElementIdentificator;

        /// <summary>
        /// Code templates read from the XML file in Load, in file order; stays null when no file is
        /// configured or loading fails before the list is made.
        /// </summary>
        List<CodeTemplateMenuItem> CodeSnipset;

        /// <summary>
        /// Separator placed once in the template submenu between the fixed autocomplete command and
        /// the first loaded template.
        /// </summary>
        ToolStripSeparator CodeSnipsetSeparator;

        /// <summary>
        /// Set when the type list is opened so that only the next close of the secondary list saves
        /// its width to the configuration.
        /// </summary>
        bool NextCloseHandlesWidth;

        /// <summary>
        /// Scratch lists shared by the proposal builders. Entries are paired by index: the name at
        /// position i is the text the control inserts and the description at i is the markup row
        /// shown for it, so every Add to one must be matched by an Add to the other.
        /// </summary>
        List<string> gAllNames = new List<string>();
        List<string> gAllDescr = new List<string>();

        /// <summary>
        /// Reused builder for one description row at a time; each use empties it first with
        /// Remove(0, Length).
        /// </summary>
        StringBuilder bufor = new StringBuilder();

        /// <summary>
        /// Builds the designer controls, starts the editor read-only (LockContents(false) clears
        /// this later), applies the current user configuration and tags the bookmark items.
        /// </summary>
        public STColorized()
        {
            // Wymagane dla obsługi projektanta Windows Forms
            InitializeComponent();
            axSTCPD_Editor1.ReadOnly = 1;
            // Option value handed to the control as it stands.
            axSTCPD_Editor1.ProposalOptions = 1908;
            // Column layout for the main proposal list; the runs of X are given to the control as
            // column templates.
            axSTCPD_Editor1.ProposalColumns = "Output_parameter_,[],XXXXXXXXXXXXXXXXXXXXXXXXXXXXXXX,[],XXXXXXXX,[]";
            // Pushes highlight colours, syntax options, font, tab size and proposal settings into
            // the control before the window is first shown.
            NotifyUserConfigurationChanged();
            // Each Set and Go to bookmark item gets its position (0 to 9) as Tag.
            // SetBookmarkAtCurrentPos, GotoToBookmark and CheckPlacements cast Tag back to int to
            // pick the bookmark slot, so these loops must run before any of those handlers.
            for (int i = 0; i < miSetBookmarks.DropDownItems.Count; i++)
            {
                miSetBookmarks.DropDownItems[i].Tag = i;
            }
            for (int i = 0; i < miGotoBookmark.DropDownItems.Count; i++)
            {
                miGotoBookmark.DropDownItems[i].Tag = i;
            }
        }

        /// <summary>
        /// Binds the window to its project and element, then loads the code templates. A missing
        /// identifier is reported as critical, but loading continues.
        /// </summary>
        void STColorized_Load(object sender, EventArgs e)
        {
            MasterDocument = MasterProject as CPD_Project;
            ShowingElement = DisplayElement as STComp04.STIdentificator;
            ShowingElementIdentificator = ShowingElement as STIdentificator;
            if (ShowingElementIdentificator == null)
                Program.MainForm.ReportMessage(new MessageNotifier(MessageNotifier.mnType.mnCritical, CPDevShared.msg_c106));

            //utworzenie szablonu
            axSTCPD_Editor1.ParentEditorWindowHandle = Program.MainForm.Handle.ToInt32();

            // "?" works as a sentinel: ReadConfigString returns it only when
            // "CPDev.ST.STColorized.TemplateFile" is absent, and in that case the else branch only
            // posts an information message.
            string path = "?";
            String fsPath = ConfigManager.ConfigManager.DefaultUsr.ReadConfigString("CPDev.ST.STColorized.TemplateFile", path);
            if (!path.Equals(fsPath, StringComparison.Ordinal))
            {
                // Expands application variables in the configured path before the file is opened.
                path = Program.MainForm.EnvironmentVars.UnfoldApplicationVariable(fsPath);
                try
                {
                    XmlDocument docxml = new XmlDocument();
                    // With no resolver, the XML loader does not fetch external DTDs or entities
                    // the template file may refer to.
                    docxml.XmlResolver = null;

                    docxml.Load(path);
                    // Each ITEM under ST_TEMPLATES below the configured root element becomes one
                    // template.
                    XmlNodeList ieLst = docxml.SelectNodes(ConfigManager.ConfigManager.ROM.gCPDevRootConst + "/ST_TEMPLATES/ITEM");
                    // Any exception in this block is reported as critical. Templates already added
                    // to the list and menu before the failure stay in place.
                    CodeSnipset = new List<CodeTemplateMenuItem>(ieLst.Count);
                    foreach (XmlNode iNode in ieLst)
                    {
                        XmlElement iElement = iNode as XmlElement;
                        if (iElement != null)
                        {
                            CodeTemplateMenuItem tio = new CodeTemplateMenuItem();

                            // SHORT_KEY is the word matched by the autocomplete command,
                            // CURSOR_POS the marker string where the caret lands after insertion,
                            // and CODE the text inserted.
                            tio.ShortKey = CPD_Objs.ExtractTextContentEx(iElement.SelectSingleNode("SHORT_KEY"));
                            tio.CursorPos = CPD_Objs.ExtractTextContentEx(iElement.SelectSingleNode("CURSOR_POS"));
                            tio.CodeToInsert = CPD_Objs.ExtractTextContentEx(iElement.SelectSingleNode("CODE"));
                            // Every localized description under NAME is checked to choose the text
                            // shown in the menu.
                            XmlNodeList jeLst = iElement.SelectNodes("./NAME/LCID");
                            //i teraz sprawdz komentarz, ktory korzysta z tego

                            int lcidValue = 0;

                            for (int j = 0; j < jeLst.Count; j++)
                            {
                                XmlElement jeElem = jeLst[j] as XmlElement;
                                if (jeElem != null)
                                {
                                    int lcidParsed = STComp05.STUtils.TryParseInteger(jeElem.GetAttribute("value"));
                                    // An exact LCID match is the best result, so the loop stops at
                                    // once.
                                    if (lcidParsed == CPDevShared.Culture.LCID)
                                    {
                                        tio.UserComment = CPD_Objs.ExtractTextContentEx(jeElem);
                                        lcidValue = 2; //najlepiej dopasowany
                                        break;
                                    }

                                    // sprawdz czy wartosci languageID roznia sie tylko w polozeniu od prawej strony
                                    if ((lcidParsed & 0x3FF) == (CPDevShared.Culture.LCID & 0x3FF))
                                    {
                                        tio.UserComment = CPD_Objs.ExtractTextContentEx(jeElem);
                                        lcidValue = 1; //dopasowal sie sam jezyk, bez regionu
                                    } else
                                    {
                                        // An entry marked default is used only while no language
                                        // match has been found. A later language match or exact
                                        // match still replaces it, and a later default entry
                                        // replaces an earlier default entry.
                                        if (STComp05.STUtils.IsInStringArray(jeElem.GetAttribute("default"), AllTrueForms, StringComparison.CurrentCultureIgnoreCase) && (lcidValue == 0))
                                        {
                                            tio.UserComment = CPD_Objs.ExtractTextContentEx(jeElem);
                                        }

                                    }
                                }
                            }

                            tio.MenuEntry = new ToolStripMenuItem();
                            // The menu text puts the short key first, then the chosen description;
                            // UserComment stays unset when no NAME entry matched and none was
                            // marked default.
                            tio.MenuEntry.Text = String.Format("{0}     {1}", tio.ShortKey, tio.UserComment);
                            tio.MenuEntry.Click += new EventHandler(this.WykonajWstawienieKodu);
                            // The list is still empty only before the first template, so the
                            // separator is added to the submenu once, after the fixed autocomplete
                            // item.
                            if (CodeSnipset.Count == 0)
                            {
                                if (CodeSnipsetSeparator == null)
                                    CodeSnipsetSeparator = new ToolStripSeparator();
                                miCodeSnipset.DropDownItems.Add(CodeSnipsetSeparator);
                            }
                            miCodeSnipset.DropDownItems.Add(tio.MenuEntry);
                            CodeSnipset.Add(tio);
                        }
                    }
                } catch (Exception xd)
                {
                    Program.MainForm.ReportMessage(new MessageNotifier(MessageNotifier.mnType.mnCritical,
                        String.Format(CPDevShared.msg_c238, xd.Message)));
                }

            } else
            {
                Program.MainForm.ReportMessage(new MessageNotifier(MessageNotifier.mnType.mnInformation, CPDevShared.msg_c273));
            }
        }

        /// <summary>
        /// Takes every loaded template entry and the separator back out of the template submenu,
        /// then closes the control's find/replace dialog.
        /// </summary>
        void STColorized_FormClosed(object sender, FormClosedEventArgs e)
        {
            // jezeli CodeSnipset != null , to trzeba usunac wszystkie elementy
            if (CodeSnipset != null)
            {
                // Goes from the front until the list is empty, so CodeSnipset is emptied along
                // with the menu.
                while (CodeSnipset.Count > 0)
                {
                    miCodeSnipset.DropDownItems.Remove(CodeSnipset[0].MenuEntry);
                    CodeSnipset.RemoveAt(0);
                }

                if (CodeSnipsetSeparator != null)
                    miCodeSnipset.DropDownItems.Remove(CodeSnipsetSeparator);
            }

            int SgRetVal;
            axSTCPD_Editor1.InternalFindReplaceDlg(2 /* Jezeli dialog jest widoczny , to go ukryj */,
                String.Empty, String.Empty, out SgRetVal);
            // The second call, with code 0, runs only when the first call returned a nonzero
            // result.
            if (SgRetVal != 0)
                axSTCPD_Editor1.InternalFindReplaceDlg(0 /* na koniec skasuj dialog jezeli jest widoczny */,
                    String.Empty, String.Empty, out SgRetVal);
        }


        /// <summary>
        /// Click handler for every template menu entry. It finds the template whose MenuEntry is
        /// the clicked item by reference and pastes it; clicks from other items do nothing.
        /// </summary>
        public void WykonajWstawienieKodu(object sender, EventArgs e)
        {
            if (CodeSnipset != null)
            {
                for (int i = 0; i < CodeSnipset.Count; i++)
                {
                    CodeTemplateMenuItem currItem = CodeSnipset[i];
                    if (currItem.MenuEntry == sender)
                    {
                        MakeCodePaste(currItem);
                        return;
                    }
                }
            }

        }

        /// <summary>
        /// Copies the editor text into the element and marks the project modified. When the
        /// "Global.UseAutoEdVal" setting is on (default 1), it also makes the declared POU name
        /// unique in the project and writes it back. It clears the control's modified flag only
        /// when a project is present; ShowingElementIdentificator must already be set by Load or
        /// SetupContent.
        /// </summary>
        public override bool StoreDataToMaster()
        {
            MasterDocument = MasterProject as CPD_Project;
            ShowingElement = DisplayElement as STComp04.STIdentificator;

            // The project flag is raised before the null check, from the control's flag, so an
            // edit is never lost by clearing ModifiedFlag further down.
            if (Modified && (MasterDocument != null))
                MasterDocument.ModifiedFlag = true;

            if (MasterDocument == null)
                return false;

            ShowingElementIdentificator.PhysCodeKbd = axSTCPD_Editor1.ShowText;
            if (ConfigManager.ConfigManager.DefaultUsr.ReadConfigInt("Global.UseAutoEdVal", 1) != 0)
            {
                // The split routine is chosen by the element's class id; classes other than the
                // three below keep their text with no name check.
                int typid = ShowingElementIdentificator.ReturnClassID();
                switch (typid)
                {
                    case CPD_Objs.clsid_FunctionBlock:
                        {
                            string kPrfx;
                            string kCode;
                            string kSufx;

                            int kLangSettings = ((ParentForm as ICPDevAppMainWindow).GetCompilerSettingForProject((int)CommonTypes.Language_1, MasterDocument));
                            // Splits the text into the part before the name (kPrfx), the declared
                            // name (kSufx) and the rest (kCode), using the project's
                            // first-language compiler setting.
                            STLangHelper.FBlock_SplitToParts(ShowingElementIdentificator.PhysCodeKbd, kLangSettings, out kPrfx, out kSufx, out kCode);

                            // When another project identifier already has the declared name,
                            // IncreaseItemNumber is applied over and over until IsUniqueIdentifier
                            // accepts the result. The user is then warned with the old and new
                            // names.
                            if (!String.IsNullOrEmpty(kSufx) && !MasterDocument.IsUniqueIdentifier(kSufx, ShowingElementIdentificator))
                            {
                                do
                                {
                                    kSufx = STComp04.STUtils.IncreaseItemNumber(kSufx);
                                } while (!MasterDocument.IsUniqueIdentifier(kSufx, ShowingElementIdentificator));
                                Program.MainForm.ReportMessage(new MessageNotifier(MessageNotifier.mnType.mnWarning,
                                    String.Format(CPDevShared.msg_a103, ShowingElementIdentificator.Nazwa, kSufx)));

                            }
                            // A name that differs from the stored one (changed by the user or
                            // renumbered above) is renamed on the element. The text is rebuilt
                            // from its parts and shown again, and the main form is told that the
                            // element changed.
                            if (!String.IsNullOrEmpty(kSufx) && !kSufx.Equals(ShowingElementIdentificator.Nazwa))
                            {
                                ShowingElementIdentificator.LNazwa = kSufx;
                                ShowingElementIdentificator.PhysCodeKbd = STComp04.STUtils.StrMergeNotNull(kPrfx, kSufx, kCode);
                                axSTCPD_Editor1.ShowText = ShowingElementIdentificator.PhysCodeKbd;
                                Program.MainForm.ExecContentChangedForCtrl(ShowingElementIdentificator);
                            }
                        }
                        break;
                    case CPD_Objs.clsid_Function:
                        {
                            String kPrfx;
                            String kCode;
                            String kSufx;
                            String kRetType;
                            String kVarDecl;

                            int kLangSettings = ((ParentForm as ICPDevAppMainWindow).GetCompilerSettingForProject((int)CommonTypes.Language_1, MasterDocument));
                            // Functions have two more parts, the variable declarations and the
                            // return type, and the merge puts them back in this order: prefix,
                            // name, declarations, return type, code.
                            STLangHelper.Function_SplitToParts(ShowingElementIdentificator.PhysCodeKbd, kLangSettings, out kPrfx, out kSufx, out kVarDecl, out kRetType, out kCode);

                            if (!String.IsNullOrEmpty(kSufx) && !MasterDocument.IsUniqueIdentifier(kSufx, ShowingElementIdentificator))
                            {
                                do
                                {
                                    kSufx = STComp04.STUtils.IncreaseItemNumber(kSufx);
                                } while (!MasterDocument.IsUniqueIdentifier(kSufx, ShowingElementIdentificator));
                                Program.MainForm.ReportMessage(new MessageNotifier(MessageNotifier.mnType.mnWarning,
                                    String.Format(CPDevShared.msg_a103, ShowingElementIdentificator.Nazwa, kSufx)));

                            }
                            // A return type found in the text is stored on the element even when
                            // the name stays the same.
                            if (!String.IsNullOrEmpty(kRetType))
                                (ShowingElementIdentificator as STComp04.STFunction).ReturnTypeAsString = kRetType;
                            
                            // Unlike the block and program cases, an empty but non-null name
                            // enters the Equals test. When no name was found at all (null), the
                            // main form is still told the content changed.
                            if (kSufx != null)
                            {
                                if (!kSufx.Equals(ShowingElementIdentificator.Nazwa))
                                {
                                    ShowingElementIdentificator.LNazwa = kSufx;
                                    ShowingElementIdentificator.PhysCodeKbd = STComp04.STUtils.StrMergeNotNull(kPrfx, kSufx, kVarDecl, kRetType, kCode);
                                    axSTCPD_Editor1.ShowText = ShowingElementIdentificator.PhysCodeKbd;
                                    Program.MainForm.ExecContentChangedForCtrl(ShowingElementIdentificator);
                                }
                            } else
                                Program.MainForm.ExecContentChangedForCtrl(ShowingElementIdentificator);
                        }
                        break;
                    case CPD_Objs.clsid_Program:
                        {
                            string kPrfx;
                            string kCode;
                            string kSufx;

                            int kLangSettings = ((ParentForm as ICPDevAppMainWindow).GetCompilerSettingForProject((int)CommonTypes.Language_1, MasterDocument));
                            STLangHelper.Program_SplitToParts(ShowingElementIdentificator.PhysCodeKbd, kLangSettings, out kPrfx, out kSufx, out kCode);

                            if (!String.IsNullOrEmpty(kSufx) && !MasterDocument.IsUniqueIdentifier(kSufx, ShowingElementIdentificator))
                            {
                                do
                                {
                                    kSufx = STComp04.STUtils.IncreaseItemNumber(kSufx);
                                } while (!MasterDocument.IsUniqueIdentifier(kSufx, ShowingElementIdentificator));
                                Program.MainForm.ReportMessage(new MessageNotifier(MessageNotifier.mnType.mnWarning,
                                    String.Format(CPDevShared.msg_a103, ShowingElementIdentificator.Nazwa, kSufx)));

                            }
                            if (!String.IsNullOrEmpty(kSufx) && !kSufx.Equals(ShowingElementIdentificator.Nazwa))
                            {
                                ShowingElementIdentificator.LNazwa = kSufx;
                                ShowingElementIdentificator.PhysCodeKbd = STComp04.STUtils.StrMergeNotNull(kPrfx, kSufx, kCode);
                                axSTCPD_Editor1.ShowText = ShowingElementIdentificator.PhysCodeKbd;
                                Program.MainForm.ExecContentChangedForCtrl(ShowingElementIdentificator);
                            }
                        }
                        break;
                }
            }

            // The text is now stored, so the control no longer reports unsaved changes.
            axSTCPD_Editor1.ModifiedFlag = 0;
            return base.StoreDataToMaster();
        }

        /// <summary>
        /// Puts the element's stored code into the control. Returns false and leaves the control as
        /// it is when no element is bound.
        /// </summary>
        public override bool LoadDataFromMaster()
        {
            if (ShowingElementIdentificator != null)
            {
                axSTCPD_Editor1.ShowText = ShowingElementIdentificator.PhysCodeKbd;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Locking pushes the text to the project first, then makes the control read-only;
        /// unlocking only makes it editable again.
        /// </summary>
        public override void LockContents(bool Lock_Unlock)
        {
            base.LockContents(Lock_Unlock);
            if (Lock_Unlock)
            {
                // podczas wchodzenia w tryb bez modyfikacji , nastapi automatycznie wypchniecie tekstu
                StoreDataToMaster();
                axSTCPD_Editor1.ReadOnly = 1;
            }
            else
                axSTCPD_Editor1.ReadOnly = 0;
        }

        /// <summary>
        /// Bridges the control's integer ModifiedFlag to a bool: any nonzero value reads as true,
        /// and writing stores 1 or 0.
        /// </summary>
        public override bool Modified
        {
            set
            {
                if (value)
                    axSTCPD_Editor1.ModifiedFlag = 1;
                else
                    axSTCPD_Editor1.ModifiedFlag = 0;
                
            }

            get { return axSTCPD_Editor1.ModifiedFlag != 0; }

        }

        /// <summary>
        /// Returns the run of word characters, as defined by STCharConsts.ReadAheadChars, that
        /// surrounds the position just before CursorPos. It gives back null or empty input
        /// unchanged.
        /// </summary>
        private string ReadAheadCusor(string LineString, int CursorPos)
        {
            if (String.IsNullOrEmpty(LineString))
                return LineString;

            int Prefix = CursorPos - LineString.Length;
            int CurrPos = CursorPos;

            // When the cursor is past the end of the line, Prefix + 1 spaces are appended so that
            // index CursorPos exists. For example "abc" with CursorPos 5 gets 3 spaces, length 6,
            // and reading starts at index 5.
            if (Prefix > 0)
            {
                // w celu latwiejszego programowania przedluz linie o znak odstepu
                LineString = String.Format("{0}{1}", LineString, new string(' ', Prefix + 1));
            }else
            {
                // Inside the line, scanning starts at the character just before the cursor.
                CurrPos = CursorPos - 1;
            }

            // wyznaczyc zakres odczytu i odczytac slowo
            while ((CurrPos > 0) && STCharConsts.ReadAheadChars(LineString[CurrPos])) CurrPos--;
            // Steps back onto the first word character when the left scan stopped on a non-word
            // character. It also turns an index of -1 (CursorPos 0) into 0, because the while test
            // checks CurrPos > 0 before reading.
            if ((CurrPos < 0) || !STCharConsts.ReadAheadChars(LineString[CurrPos])) CurrPos++;

            int EndPos = CurrPos;
            Prefix = 0;
            // Counts word characters to the right to get the length of the run, kept in Prefix. A
            // start on a non-word character gives length 0 and an empty string.
            while ((EndPos < LineString.Length) && STCharConsts.ReadAheadChars(LineString[EndPos]))
            {
                EndPos++;
                Prefix++;
            }

            // wyznacz i zwroc tekst pomiedzy pozycjami 
            return LineString.Substring(CurrPos, Prefix);
        }

        /// <summary>
        /// Picks the colour code for a variable's kind in proposal markup. When several flags are
        /// set, input wins over output and output over in-out; no flag gives the local-variable
        /// colour.
        /// </summary>
        private string ColorVarFromFlags(VarVarFlags ZmFlag)
        {
            if ((ZmFlag & VarVarFlags.CtxInputParameter) != 0)
                return "$0080FF";
            else if ((ZmFlag & VarVarFlags.CtxOutputParameter) != 0)
                return "$008000";
            else if ((ZmFlag & VarVarFlags.CtxInOutParameter) != 0)
                return "$00FF00";
            else
                return "$008080";

        }

        /// <summary>
        /// Label text for a variable's kind, chosen with the same precedence as ColorVarFromFlags
        /// so that label and colour always agree.
        /// </summary>
        private string NameVarFromFlags(VarVarFlags ZmFlag)
        {
            if ((ZmFlag & VarVarFlags.CtxInputParameter) != 0)
                return "Input parameter";
            else if ((ZmFlag & VarVarFlags.CtxOutputParameter) != 0)
                return "Output parameter";
            else if ((ZmFlag & VarVarFlags.CtxInOutParameter) != 0)
                return "In-out parameter";
            else
                return "Local variable";

        }

        /// <summary>
        /// Fills the control's completion request with local variables, globals and functions from
        /// the parsed project. Each name goes to completeList and a matching markup row to
        /// displayList, at the same position.
        /// </summary>
        private void axSTCPD_Editor1_OnShowCtx(object sender, AxSTCPD_Edit.ISTCPD_EditorEvents_OnShowCtxEvent e)
        {
            if (MasterDocument != null)
            {
                // An invalid current word does not stop the proposal in itself. It is cancelled
                // only when the word is empty and the text before the cursor parses as a
                // floating-point literal, so typing "12." shows no list.
                if (!STComp05.STUtils.IsValidIdentificatorName(e.currWord))
                {
                    // patrze co jest na pozycji wskaznika , sprobuj odczytac w przod liczbe , zmierzyc ja i jezeli zmierzona to
                    // nie pokazuj podpowiedzi

                    bool leaveItAlone = false;
                    if (String.IsNullOrEmpty(e.currWord))
                    {
                        // posInLine - 1 is passed as the cursor, and ReadAheadCusor looks one more
                        // place to the left, at the character before that.
                        string oneWord = ReadAheadCusor(e.line, e.posInLine - 1);
                        if (STComp05.STUtils.IsValidIdentificatorName(oneWord))
                        {
                            leaveItAlone = false;
                        }
                        else if (String.IsNullOrEmpty(oneWord))
                            // odczytano pustkowie - nie mozna zaproponowac 
                            leaveItAlone = false;
                        else
                        {
                            // jezeli to liczba, to nie proponuj
                            double dblval;
                            // Without a project parser, a number cannot be recognised and the
                            // proposal goes ahead.
                            if ((MasterDocument.fProjectParserUpdater.ProjectParser != null) &&
                                MasterDocument.fProjectParserUpdater.ProjectParser.ParseFloatI(oneWord, out dblval, MasterDocument.fProjectParserUpdater.ProjectArg.GlobalRoot))
                                leaveItAlone = true;
                        }
                    }
                    if (leaveItAlone)
                    {
                        axSTCPD_Editor1.PrimeProposalCancel();
                        return;
                    }
                }

                // The scratch lists hold the result of the previous request, so they are emptied
                // before this one.
                gAllNames.Clear();
                gAllDescr.Clear();

                // Local variables of the text now in the control. The '?' filter drops internal
                // names so the user never sees them.
                foreach (SCPDev_VarInfo vari in MasterDocument.ProjectParsed.GetLocalVarCtxInfo(axSTCPD_Editor1.ShowText))
                {
					if (vari.UserVarName.IndexOf('?') == -1) // remove temporary vars
					{
                    gAllNames.Add(vari.UserVarName);
                    // Doubled braces are String.Format escapes that become the control's
                    // single-brace markup, so a row reads like "\color{...}Local variable
                    // \color{$0}\column{}\style{+b}x\style{-b} : ...". Arguments 0 to 4 are name,
                    // type, colour, kind label and comment.
                    gAllDescr.Add(String.Format(@"\color{{{2}}}{3} \color{{$0}}\column{{}}\style{{+b}}{0}\style{{-b}} : \color{{$C00000}}{1} \color{{$404040}}\style{{+i}}{4}\style{{-i}}", vari.UserVarName, vari.UserTypeName, ColorVarFromFlags(vari.VariableFlags), NameVarFromFlags(vari.VariableFlags), vari.Comment));
                }
                }

                // Globals visible in the local context and then all project globals are added in
                // turn; no de-duplication is done between the two lists.
                foreach (SCPDev_VarInfo vari in MasterDocument.ProjectParsed.GetGlobalVarInLocalCtxInfo(axSTCPD_Editor1.ShowText))
                {
					if (vari.UserVarName.IndexOf('?') == -1) // remove temporary vars
					{
                        gAllNames.Add(vari.UserVarName);
                        gAllDescr.Add(String.Format(@"\color{{$800000}}Global variable \color{{$0}}\column{{}}\style{{+b}}{0}\style{{-b}} : \color{{$C00000}}{1} \color{{$404040}}\style{{+i}}{2}\style{{-i}}", vari.UserVarName, vari.UserTypeName, vari.Comment));
                    }
                }

                foreach (SCPDev_VarInfo vari in MasterDocument.ProjectParsed.GetAllGlobalVarsInfo())
                {
					if (vari.UserVarName.IndexOf('?') == -1) // remove temporary vars
					{
                        gAllNames.Add(vari.UserVarName);
						gAllDescr.Add(String.Format(@"\color{{$800000}}Global variable \color{{$0}}\column{{}}\style{{+b}}{0}\style{{-b}} : \color{{$C00000}}{1} \color{{$404040}}\style{{+i}}{2}\style{{-i}}", vari.UserVarName, vari.UserTypeName, vari.Comment));
                    }
                }

                foreach (SCPDev_FuncInfo vari in MasterDocument.ProjectParsed.GetAllFunctionInfo())
                {

                    // Built by appending instead of String.Format, so the markup here uses single
                    // braces.
                    bufor.Remove(0, bufor.Length);
                    gAllNames.Add(vari.UserFuncName);
					switch(vari.ImplMethod)
					{
						case FuncImplType.BuiltIn_0: bufor.Append(@"\color{$008000}Build-in function"); break;
						case FuncImplType.InLineC_2: bufor.Append(@"\color{$004000}In-line function"); break;
						case FuncImplType.UserImplemented_1: bufor.Append(@"\color{$00C000}User function"); break;
						default: bufor.Append(@"\color{$C08000}Function"); break;
					}
                    bufor.Append(@" \color{$0}\column{}\style{+b}");
                    bufor.Append(vari.UserFuncName);
                    bufor.Append(@"\style{-b}(");

                    // Adds the parameter types separated by commas, with '*' after the last one
                    // when the function takes a variable number of arguments. For example ADD with
                    // two INT parameters and MultiArg set shows "ADD(INT, INT*):" followed by its
                    // return type.
                    for (int j= 0; j < vari.Parameters.Length; j++)
                    {
                        var jVari = vari.Parameters[j];
                        if (j > 0)
                        {
                            bufor.Append(", ");
                        }
                        bufor.Append(jVari.UserTypeName);
                    }
                    if (vari.MultiArg)
                        bufor.Append('*');
                    bufor.AppendFormat(@"):\color{{$C00000}}{0}\color{{$0}}; \color{{$404040}}\style{{+i}}{1}\style{{-i}}", vari.UserReturnTypeName, vari.Comment);
                    gAllDescr.Add(bufor.ToString());
                }

                // The control reads both lists as comma texts; they were built in step, so row i
                // of the display list describes entry i of the completion list.
                e.completeList = RecentMenuList.TStringList_GetCommaText(gAllNames);
                e.displayList = RecentMenuList.TStringList_GetCommaText(gAllDescr);

            }

        }

        /// <summary>
        /// Opens context help for the word under the cursor with its surrounding white space
        /// trimmed, matched ignoring case in the current culture.
        /// </summary>
        private void axSTCPD_Editor1_OnContextHelp(object sender, AxSTCPD_Edit.ISTCPD_EditorEvents_OnContextHelpEvent e)
        {
            // przygotuj nazwe slowa do predyktora . Moze to byc predyktor wewnatrz pliku CHM lub na stronie internetowej
            CPDevHelp.GotoContextHelp(e.currWord.Trim(), StringComparison.CurrentCultureIgnoreCase, CPDevShared.Culture, CPDevShared.HelpTitleWindow);
        }

        /// <summary>
        /// Saves the width the user gave the main proposal list; NotifyUserConfigurationChanged
        /// reads it back for the next window.
        /// </summary>
        public override void DestroyWindowNotifyProcedure()
        {
            // zapamietaj w konfiguracji szerokosc panelu
            ConfigManager.ConfigManager.DefaultUsr.WriteConfigInt("Global.STPrimeProposalWidth", axSTCPD_Editor1.PrimeProposalWidth);
            ConfigManager.ConfigManager.DefaultUsr.CommitCachedChanges();

            base.DestroyWindowNotifyProcedure();
        }

        /// <summary>
        /// Opens the secondary list with every ST keyword. Display rows are built in gAllDescr, and
        /// the completion list is joined straight from STKeyWords so the two stay in the same
        /// order; gAllNames is left as it was.
        /// </summary>
        private void miInsertKeyword_Click(object sender, EventArgs e)
        {
            gAllDescr.Clear();
            foreach (string skeyWord in STCharConsts.STKeyWords) gAllDescr.Add(String.Format(@"\color{{$800000}}Keyword \color{{$0}}\column{{}}\style{{+b}}{0}\style{{-b}}", skeyWord));

            axSTCPD_Editor1.SecondPoprosalColumns = "Keyword__,[],XXXXXXXXXXXXXXXXXXXXX,[]";
            // NextCloseHandlesWidth is not set here, so resizing this list is not remembered.
            axSTCPD_Editor1.SecondProposalExecute(RecentMenuList.TStringList_GetCommaText(gAllDescr), string.Join(",",STCharConsts.STKeyWords), STCPD_Edit.TxProposalType.ptEditorBottomRight, 0, 0);
        }

        /// <summary>
        /// Opens the secondary list with the project's user types, each shown with a label for its
        /// category. Returns without a list when there is no project or no parse result.
        /// </summary>
        private void typToolStripMenuItem1_Click(object sender, EventArgs e)
        {
            if (MasterDocument == null) return;
            if (MasterDocument.ProjectParsed == null) return;

            gAllNames.Clear();
            gAllDescr.Clear();
            foreach (SCPDev_TypeInfo stype in MasterDocument.ProjectParsed.GetAllUserTypeInfo())
            {
			// Types whose names contain '?' or '$' are internal and left out of both lists.
			if((stype.UserTypeName.IndexOf('?')==-1) && (stype.UserTypeName.IndexOf('$') == -1))
			{
                gAllNames.Add(stype.UserTypeName);
                bufor.Remove(0, bufor.Length);
                switch (stype.TypeCategory)
                {
                    case VarTypeTypes.BAT00: bufor.Append(@"\color{$008000}Build-in type"); break;
                    case VarTypeTypes.FBK06: bufor.Append(@"\color{$00C000}Function block"); break;
                    case VarTypeTypes.ALI04: bufor.Append(@"\color{$C08000}Alias"); break;
                    case VarTypeTypes.ALL01: bufor.Append(@"\color{$40C000}Array"); break;
                    case VarTypeTypes.LIB07: bufor.Append(@"\color{$C04000}Library"); break;
                    case VarTypeTypes.STT02: bufor.Append(@"\color{$C00000}Struct"); break;
                    default: bufor.Append(@"\color{$80C000}Other type"); break;
                }
                bufor.Append(@" \color{$0}\column{}\style{+b}");
                bufor.Append(stype.UserTypeName);
                bufor.Append(@"\style{-b}\column{}\style{+i}\color{$404040}");
                bufor.Append(stype.Comment);
                bufor.Append(@"\color{$0}");
                gAllDescr.Add(bufor.ToString());
            }
            }
            // Restores the saved width and arms OnSecondClose to save it again when this list
            // closes.
            axSTCPD_Editor1.SecondProposalWidth = ConfigManager.ConfigManager.DefaultUsr.ReadConfigInt("Global.STSecondProposalWidth", 260);
            NextCloseHandlesWidth = true;
            // The middle column template is one X per character of the longest type name plus two;
            // a longest name of 6 characters gives 8 X.
            axSTCPD_Editor1.SecondPoprosalColumns = String.Format("Function_block_,[],{0},[],XXXXXXXXXXXXXXX,[]", new string('X', STComp05.STUtils.CalcMaxLen(gAllNames) + 2));
            axSTCPD_Editor1.SecondProposalExecute(RecentMenuList.TStringList_GetCommaText(gAllDescr), RecentMenuList.TStringList_GetCommaText(gAllNames), STCPD_Edit.TxProposalType.ptEditorBottomRight, 0, 0);
        }

        /// <summary>
        /// Replaces the designer's built-in captions and tooltips with strings in the current
        /// language.
        /// </summary>
        public override void LoadLanguageStrings()
        {
            base.LoadLanguageStrings();

            miInsertCustomCode.Text = CPDevShared.STColorized_miInsertCustomCode_Text;
            miInsertCustomCode.ToolTipText = CPDevShared.STColorized_miInsertCustomCode_ToolTipText;
            miInsertKeyword.Text = CPDevShared.STColorized_miInsertKeyword_Text;
            miInsertKeyword.ToolTipText = CPDevShared.STColorized_miInsertKeyword_ToolTipText;
            miInsertType.Text = CPDevShared.STColorized_miInsertType_Text;
            miInsertType.ToolTipText = CPDevShared.STColorized_miInsertType_ToolTipText;
            miCodeSnipset.Text = CPDevShared.STColorized_miCodeSnipset_Text;
            miCodeSnipset.ToolTipText = CPDevShared.STColorized_miCodeSnipset_ToolTipText;
            miDoAutoComplete.Text = CPDevShared.STColorized_miDoAutoComplete_Text;
            miDoAutoComplete.ToolTipText = CPDevShared.STColorized_miDoAutoComplete_ToolTipText;
            miCompleteFBCall.Text = CPDevShared.STColorized_miCompleteFBCall_Text;
            miCompleteFBCall.ToolTipText = CPDevShared.STColorized_miCompleteFBCall_ToolTipText;
            miFunctionBlockParam.Text = CPDevShared.STColorized_miFunctionBlockParam_Text;
            miFunctionBlockParam.ToolTipText = CPDevShared.STColorized_miFunctionBlockParam_ToolTipText;

            miCutEditor.Text = CPDevShared.cutMenu;
            miCutEditor.ToolTipText = CPDevShared.cutToolStripMenuItem_ToolTipText;
            miCopyEditor.Text = CPDevShared.copyMenu;
            miCopyEditor.ToolTipText = CPDevShared.copyToolStripMenuItem_ToolTipText;
            miPasteEditor.Text = CPDevShared.pasteMenu;
            miPasteEditor.ToolTipText = CPDevShared.pasteToolStripMenuItem_ToolTipText;
        }

        /// <summary>
        /// Runs when the secondary list closes. The width is saved only when the type list armed
        /// NextCloseHandlesWidth; clearing the flag keeps keyword and hint lists from overwriting
        /// it.
        /// </summary>
        private void axSTCPD_Editor1_OnSecondClose(object sender, EventArgs e)
        {
            // przypadek gdy lista warunkowych podpowiedzi jest zamykana 
            if (NextCloseHandlesWidth)
            {
                ConfigManager.ConfigManager.DefaultUsr.WriteConfigInt("Global.STSecondProposalWidth", axSTCPD_Editor1.SecondProposalWidth);
                ConfigManager.ConfigManager.DefaultUsr.CommitCachedChanges();
                NextCloseHandlesWidth = false;
            }
        }

        /// <summary>
        /// Hover handler for all insert-menu items: the main form shows the item's hint in its
        /// status area.
        /// </summary>
        private void miInsertCustomCode_MouseEnter(object sender, EventArgs e)
        {
            Program.MainForm.SetToolStatusHint(sender, e);
        }

        private void miInsertCustomCode_MouseLeave(object sender, EventArgs e)
        {
            Program.MainForm.ClearBottomHint(sender, e);
        }

        /// <summary>
        /// Inserts text at the caret by rebuilding the whole control text and leaves the caret just
        /// after the insertion. For example with "AB", caret 1 and "x" the result is "AxB" with
        /// caret 2.
        /// </summary>
        private void InsertThisCode(string CodeToInsert)
        {
            StringBuilder ShowTextBldr = new StringBuilder();
            ShowTextBldr.Append(axSTCPD_Editor1.ShowText);
            int NewIndex = axSTCPD_Editor1.TextCursorIndex;
            ShowTextBldr.Insert(NewIndex, CodeToInsert);
            axSTCPD_Editor1.ShowText = ShowTextBldr.ToString();
            axSTCPD_Editor1.TextCursorIndex = NewIndex + CodeToInsert.Length;

        }

        /// <summary>
        /// Direct access to the control's text, with no change to the element or the modified
        /// flags.
        /// </summary>
        public string ShowText
        {
            get { return axSTCPD_Editor1.ShowText; }
            set { axSTCPD_Editor1.ShowText = value; }
        }

        /// <summary>
        /// Maps the control's integer ReadOnly to bool: nonzero reads as true, and true writes 1.
        /// </summary>
        public bool ReadOnly
        {
            get { return axSTCPD_Editor1.ReadOnly != 0; }
            set { axSTCPD_Editor1.ReadOnly = value ? 1 : 0; }
        }

        /// <summary>
        /// Pastes a template and puts the caret where the CursorPos marker was; the marker itself
        /// is not inserted. The part before the marker goes in first, then the part after it at the
        /// new caret, and then the caret goes back to the join point.
        /// </summary>
        private void MakeCodePaste(CodeTemplateMenuItem cti)
        {
            int Prefix = cti.CodeToInsert.IndexOf(cti.CursorPos);
            // With no marker the whole template counts as the before part, and the caret ends
            // after it.
            if (Prefix < 0) Prefix = cti.CodeToInsert.Length;
            int pIndex = axSTCPD_Editor1.TextCursorIndex;
            if (Prefix > 0) 
                InsertThisCode(cti.CodeToInsert.Substring(0, Prefix));
            // When the marker is missing, Prefix equals Length, so this test fails and nothing is
            // inserted twice. For example with "IF | THEN" and marker "|": Prefix 3, "IF " then "
            // THEN" are inserted, and the caret ends at start + 3, between them.
            if (Prefix < cti.CodeToInsert.Length - cti.CursorPos.Length)
                InsertThisCode(cti.CodeToInsert.Substring(Prefix + cti.CursorPos.Length));
            pIndex = pIndex + Prefix;
            axSTCPD_Editor1.TextCursorIndex = pIndex;
        }

        /// <summary>
        /// Expands the word under the caret into a template. Short keys that equal the word
        /// (ignoring case) come first; only when none exists are keys that start with the word
        /// tried.
        /// </summary>
        private void miDoAutoComplete_Click(object sender, EventArgs e)
        {
            String kWord = axSTCPD_Editor1.Current_Word;
            if (String.IsNullOrEmpty(kWord) || (MasterDocument == null))
                return;
            if (CodeSnipset != null)
            {
                List<CodeTemplateMenuItem> FoundedList2 = new List<CodeTemplateMenuItem>();

                for (int i = 0; i < CodeSnipset.Count; i++)
                {
                    if (CodeSnipset[i].ShortKey.Equals(kWord, StringComparison.CurrentCultureIgnoreCase))
                    {
                        FoundedList2.Add(CodeSnipset[i]);
                    }
                }

                if (FoundedList2.Count == 0)
                {
                    for (int i = 0; i < CodeSnipset.Count; i++)
                    {
                        if (CodeSnipset[i].ShortKey.StartsWith(kWord, StringComparison.CurrentCultureIgnoreCase))
                        {
                            FoundedList2.Add(CodeSnipset[i]);
                        }
                    }
                }


                int FoundedListCount = FoundedList2.Count;

                // No match puts a not-found message in the status bar. Exactly one match deletes
                // the typed word and pastes that template. Two or more only list the candidate
                // keys; for example "i" against keys "if" and "ifelse" ends with "if, ifelse" in
                // the status bar.
                switch(FoundedListCount)
                {
                    case 0:
                        Program.MainForm.SetStatusMessage(String.Format(CPDevShared.msg_c240, kWord));
                        return;
                    case 1:
                        // ten jeden jedyny ma sie wstawic
                        axSTCPD_Editor1.Current_Word = String.Empty; // usun stare slowo 
                        MakeCodePaste(FoundedList2[0]);
                        Program.MainForm.SetStatusMessage(String.Empty);
                        return;
                }

                StringBuilder kMess = new StringBuilder();

                kMess.Append(CPDevShared.msg_c239);
                for (int i = 0; i < FoundedList2.Count;i++)
                {
                    if (i != 0)
                        kMess.Append(", ");
                    kMess.Append(FoundedList2[i].ShortKey);
                }
                
                Program.MainForm.SetStatusMessage(kMess.ToString());

            }

        }

        /// <summary>
        /// Inserts a full call argument list for the function block instance named under the caret,
        /// for example "(IN := , PT := 100, Q =&gt; , ET =&gt; );". Inputs come first with their
        /// initial values, then in-out parameters, then outputs with "=&gt;".
        /// </summary>
        private void miCompleteFBCall_Click(object sender, EventArgs e)
        {

            if (MasterDocument == null)
                return;

            String kWord = axSTCPD_Editor1.Current_Word;
            if (String.IsNullOrEmpty(kWord) || (MasterDocument == null))
                return;

            SCPDev_VarInfo mVarInfo = new SCPDev_VarInfo();
            SCPDev_FBlkInfo mFBlkInfo = new SCPDev_FBlkInfo();

            // Found works as a stage counter: 0 means no local variable has the name, 1 means the
            // variable exists but its type matched no function block, and 2 means both were found.
            // Only the first matching variable is used.
            int Found = 0;
            foreach (SCPDev_VarInfo vari in MasterDocument.ProjectParsed.GetLocalVarCtxInfo(axSTCPD_Editor1.ShowText))
                if (vari.UserVarName.Equals(kWord, StringComparison.CurrentCultureIgnoreCase))
                {
                    mVarInfo = vari;
                    Found++;
                    foreach (SCPDev_FBlkInfo fbi in MasterDocument.ProjectParsed.GetAllFuncBlockInfo())
                        if (mVarInfo.PhysTypeName.Equals(fbi.PhysFBlkName))
                        {
                            mFBlkInfo = fbi;
                            Found++;
                            break;
                        }
                    break;
                }

            if (Found == 0)
            {
                Program.MainForm.SetStatusMessage(String.Format(CPDevShared.msg_c241, kWord));
                return;
            }

            if (Found == 1)
            {
                Program.MainForm.SetStatusMessage(String.Format(CPDevShared.msg_c242, mVarInfo.PhysTypeName));
                return;
            }


            StringBuilder kLine = new StringBuilder();
            kLine.Append("(");
            int i;
            for (i = 0; i < mFBlkInfo.InputPar.Length; i++)
            {
                if (i != 0) kLine.Append(", ");
                if ((mFBlkInfo.InputPar[i].VariableFlags & VarVarFlags.CtxHasInitValue) != 0)
                    kLine.AppendFormat("{0} := {1}", mFBlkInfo.InputPar[i].UserVarName, mFBlkInfo.InputPar[i].UserInitValue);
                else
                    kLine.AppendFormat("{0} := ", mFBlkInfo.InputPar[i].UserVarName);
            }

            // Adds the comma between inputs and the later groups. When there are inputs and
            // outputs but no in-out parameters, this is the only comma between them, since i is 0
            // again after the empty in-out loop.
            if (i != 0 && mFBlkInfo.InOutPar.Length + mFBlkInfo.OutputPar.Length != 0) kLine.Append(", ");

            for (i = 0; i < mFBlkInfo.InOutPar.Length; i++)
            {
                if (i != 0) kLine.Append(", ");
                kLine.AppendFormat("{0} := ", mFBlkInfo.InOutPar[i].UserVarName);
            }

            // Adds the comma between in-out parameters and outputs, only when both groups are
            // non-empty.
            if (i != 0 && mFBlkInfo.OutputPar.Length != 0) kLine.Append(", ");

            for (i = 0; i < mFBlkInfo.OutputPar.Length; i++)
            {
                if (i != 0) kLine.Append(", ");
                kLine.AppendFormat("{0} => ", mFBlkInfo.OutputPar[i].UserVarName);
            }

            kLine.Append(");");

            // The text goes in at the control's caret, so it follows the instance name when the
            // caret is at the end of that name.
            axSTCPD_Editor1.InsertAtCursor(kLine.ToString());
            Program.MainForm.SetStatusMessage(String.Empty);
        }

        /// <summary>
        /// Shows a hint panel describing the name under the caret. For a local function block
        /// instance it lists the block's parameters; if no local variable has the name, it lists
        /// every function of that name with its parameters.
        /// </summary>
        private void miFunctionBlockParam_Click(object sender, EventArgs e)
        {
            String kWord = axSTCPD_Editor1.Current_Word;
            if (String.IsNullOrEmpty(kWord) || (MasterDocument == null))
                return;

            SCPDev_VarInfo mVarInfo = new SCPDev_VarInfo();
            SCPDev_FBlkInfo mFBlkInfo = new SCPDev_FBlkInfo();

            // Same lookup and Found stages (0, 1, 2) as miCompleteFBCall_Click.
            int Found = 0;
            foreach (SCPDev_VarInfo vari in MasterDocument.ProjectParsed.GetLocalVarCtxInfo(axSTCPD_Editor1.ShowText))
                if (vari.UserVarName.Equals(kWord, StringComparison.CurrentCultureIgnoreCase))
                {
                    mVarInfo = vari;
                    Found++;
                    foreach (SCPDev_FBlkInfo fbi in MasterDocument.ProjectParsed.GetAllFuncBlockInfo())
                        if (mVarInfo.PhysTypeName.Equals(fbi.PhysFBlkName))
                        {
                            mFBlkInfo = fbi;
                            Found++;
                            break;
                        }
                    break;
                }

            List<string> gFBlkDecl = new List<string>();

            if (Found == 0)
            {
                // Each function whose name matches ignoring case adds a block of lines. Found is
                // set to 3 after the first, so a dashed separator is placed before every further
                // match.
                foreach (SCPDev_FuncInfo vari in MasterDocument.ProjectParsed.GetAllFunctionInfo())
                    if (kWord.Equals(vari.UserFuncName, StringComparison.CurrentCultureIgnoreCase))
                    {
                        if (Found == 3)
                            gFBlkDecl.Add("-----------------------------------------");
                        gFBlkDecl.Add(String.Format(@"\style{{+b}}{0}\style{{-b}} : \color{{$C00000}}{1}\color{{$0}};", vari.PhysFuncName, vari.UserReturnTypeName));
                        gFBlkDecl.Add(String.Format(@"\style{{+i}}\color{{$404040}}{0}\style{{-i}}\color{{$0}}", vari.Comment));
                        gFBlkDecl.Add(@" ");
                        gFBlkDecl.Add(CPDevShared.msg_c243);
                        for (int i = 0; i < vari.Parameters.Length; i++)
                        {
                            SCPDev_VarInfo kVar = vari.Parameters[i];
                            gFBlkDecl.Add(String.Format(@"\style{{+b}}{0}\style{{-b}} : \color{{$C00000}}{1} \color{{$404040}}\style{{+i}}{2}\style{{-i}}\color{{$0}}", kVar.UserVarName, kVar.UserTypeName, kVar.Comment));
                        }
                        Found = 3;
                    }
                if (Found == 3)
                {
                    DoShowHint(gFBlkDecl);
                    return;
                }
                else
                {
                    Program.MainForm.SetStatusMessage(String.Format(CPDevShared.msg_c244, kWord));
                    return;
                }
            }

            if (Found == 1)
            {
                Program.MainForm.SetStatusMessage(String.Format(CPDevShared.msg_c242, mVarInfo.PhysTypeName));
                return;
            }

            // Hint body: block name and comment, then sections for inputs without initial value,
            // inputs with initial value, in-out parameters and outputs. Each section has a blank
            // line and a heading and is left out when empty.
            gFBlkDecl.Add(String.Format(@"\style{{+b}}{0}\style{{-b}}\color{{$0}}", mFBlkInfo.PhysFBlkName));
            gFBlkDecl.Add(String.Format(@"\style{{+i}}\color{{$404040}}{0}\style{{-i}}\color{{$0}}", mFBlkInfo.Comment));

            if (mFBlkInfo.InputPar.Length > 0)
            {
				gFBlkDecl.Add(@" ");
                gFBlkDecl.Add(CPDevShared.msg_c245);
                // Marks that some inputs carry initial values; those are kept back from the first
                // section and listed after it with ":= value".
                bool Wystapilo = false;
                for (int i = 0; i < mFBlkInfo.InputPar.Length; i++)
                {
                    if ((mFBlkInfo.InputPar[i].VariableFlags & VarVarFlags.CtxHasInitValue) == 0)
                        gFBlkDecl.Add(String.Format(@"\style{{+b}}{0}\style{{-b}} : \color{{$C00000}}{1} \color{{$404040}}\style{{+i}}{2}\style{{-i}}\color{{$0}}", mFBlkInfo.InputPar[i].UserVarName, mFBlkInfo.InputPar[i].UserTypeName, mFBlkInfo.InputPar[i].Comment));
                    else
                        Wystapilo = true;
                }

                if (Wystapilo)
                {
					gFBlkDecl.Add(@" ");
                    gFBlkDecl.Add(CPDevShared.msg_c246);
                    for (int i = 0; i < mFBlkInfo.InputPar.Length; i++)
                    {
                        if ((mFBlkInfo.InputPar[i].VariableFlags & VarVarFlags.CtxHasInitValue) != 0)
                            gFBlkDecl.Add(String.Format(@"\style{{+b}}{0}\style{{-b}} : \color{{$C00000}}{1}\color{{$0}} := {3} \color{{$404040}}\style{{+i}}{2}\style{{-i}}\color{{$0}}", mFBlkInfo.InputPar[i].UserVarName, mFBlkInfo.InputPar[i].UserTypeName, mFBlkInfo.InputPar[i].Comment, mFBlkInfo.InputPar[i].UserInitValue));
                    }
                }
            }

            if (mFBlkInfo.InOutPar.Length > 0)
            {
				gFBlkDecl.Add(@" ");
                gFBlkDecl.Add(CPDevShared.msg_c247);
                for (int i = 0; i < mFBlkInfo.InOutPar.Length; i++)
                {
                    gFBlkDecl.Add(String.Format(@"\style{{+b}}{0}\style{{-b}} : \color{{$C00000}}{1} \color{{$404040}}\style{{+i}}{2}\style{{-i}}\color{{$0}}", mFBlkInfo.InOutPar[i].UserVarName, mFBlkInfo.InOutPar[i].UserTypeName, mFBlkInfo.InOutPar[i].Comment));
                }
            }

            if (mFBlkInfo.OutputPar.Length > 0)
            {
				gFBlkDecl.Add(@" ");
                gFBlkDecl.Add(CPDevShared.msg_c248);
                for (int i = 0; i < mFBlkInfo.OutputPar.Length; i++)
                {
                    gFBlkDecl.Add(String.Format(@"\style{{+b}}{0}\style{{-b}} : \color{{$C00000}}{1} \color{{$404040}}\style{{+i}}{2}\style{{-i}}\color{{$0}}", mFBlkInfo.OutputPar[i].UserVarName, mFBlkInfo.OutputPar[i].UserTypeName, mFBlkInfo.OutputPar[i].Comment));
                }
            }

            DoShowHint(gFBlkDecl);
            Program.MainForm.SetStatusMessage(String.Empty);
        }

        /// <summary>
        /// Shows lines in the secondary list as a hint under the word, passing the same comma text
        /// as both display and completion list. The single column is one X per character of the
        /// longest line plus three, and the width is 10 units per character of that template, so a
        /// longest line of 20 gives 23 X, a 26-character template and width 260.
        /// </summary>
        private void DoShowHint(List<string> HintLines)
        {
            string jText = RecentMenuList.TStringList_GetCommaText(HintLines);
            string pText = String.Format("{0},[]", new string('X', STComp05.STUtils.CalcMaxLen(HintLines) + 3));
            axSTCPD_Editor1.SecondPoprosalColumns = pText;
            axSTCPD_Editor1.SecondProposalWidth = (pText.Length) * 10;
            axSTCPD_Editor1.SecondProposalExecute(jText, jText, STCPD_Edit.TxProposalType.ptHintUnderWord, 0, 0);
        }

        /// <summary>
        /// Prints by writing the editor text as HTML to a temporary file and handing that file to
        /// the program's HTML printing. A print already running stops this with an information box,
        /// and a failed print shows an error box.
        /// </summary>
        public override void DoPrintCurrentDocumentEx(bool ShowSelectPrinterDialog, System.Drawing.Printing.PrinterSettings ps,
                                                      System.Drawing.Printing.PrintDocument pdoc)
        {
            if (Program.BusyPrinting())
            {
                MessageBox.Show(Program.MainForm, CPDevShared.msg_c252, ConfigManager.ConfigManager.ROM.gCPDevRootConstFriendlyName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            String tempFilePath = MDIForm.CreateTempFileName("ieprint", "html");
            using (StreamWriter eStr = new StreamWriter(new FileStream(tempFilePath, FileMode.Create), Encoding.UTF8))
            {
                CreateHtmlDocumentToPrint(eStr);
                eStr.Flush();
                eStr.Close();
            }
            if (!Program.PrintHTMLDocument(tempFilePath, ShowSelectPrinterDialog))
            {
                MessageBox.Show(Program.MainForm, CPDevShared.msg_c253, ConfigManager.ConfigManager.ROM.gCPDevRootConstFriendlyName, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

        }

        /// <summary>
        /// Writes nothing when no project tokenizer is available, so the printed file is then
        /// empty.
        /// </summary>
        private void CreateHtmlDocumentToPrint(StreamWriter bild)
        {
            if ((MasterDocument != null) && (MasterDocument.fProjectParserUpdater != null) && (MasterDocument.fProjectParserUpdater.ProjectTokenizer != null))
            {
                StringBuilder sb;
                // Tokenizes the editor text as a partial ST stream and turns the tokens into HTML
                // through ProduceHTMLStream.
                STComp05.STUtils.ProduceHTMLStream(MasterDocument.fProjectParserUpdater.ProjectTokenizer.TokenizeSTStream(axSTCPD_Editor1.ShowText.ToCharArray(), STTokenizer.TokStreamType.Partial), true, out sb);
                bild.Write(sb.ToString());
            }
        }

        /// <summary>
        /// Page state for the print callbacks: 0 means the lines are not yet read, 1 means lines
        /// remain to print, 2 means all are printed and further pages return no content.
        /// </summary>
        int printState = 0;

        /// <summary>
        /// Starts a print run: resets the state machine and lets the settings choose a code font
        /// for the editor lines, with carriage returns removed.
        /// </summary>
        public override void CurrentPOU_PrintSettings(object sender, System.Drawing.Printing.PrintPageEventArgs e, CPDev.Public.PrintDocSettings pds)
        {
            // zresetuj aktualny stan maszyny
            printState = 0;
            pds.FitCodeFont(e.Graphics, axSTCPD_Editor1.ShowText.Replace("\r", string.Empty).Split(new char[] { '\n' }));
            base.CurrentPOU_PrintSettings(sender, e, pds);
        }

        /// <summary>
        /// Editor lines split on '\n' after carriage returns are removed; read on the first page of
        /// a run.
        /// </summary>
        string[] printLines;

        /// <summary>
        /// Index of the next line to print; it carries over between pages.
        /// </summary>
        int printLinesNum;

        /// <summary>
        /// Prints one page of editor lines and sets HasMorePages while lines remain. The return
        /// value is the same flag.
        /// </summary>
        public override bool CurrentPOU_PrintPage(object sender, System.Drawing.Printing.PrintPageEventArgs e, CPDev.Public.PrintDocSettings pds)
        {
            
            // ustaw obszar ciecia rysowania dla calego dokumentu przez nastepne metody
            e.Graphics.Clip = new Region(Rectangle.Inflate(pds.border, 1, 1));

            if (pds.IsBorder)
                e.Graphics.DrawRectangle(pds.borderPen, pds.border);

            // Lines are measured with the content width and a height of 50 units as layout area.
            SizeF leSize = new SizeF((float)pds.content.Width, 50.0f);
            SizeF meas;
            if ((printState == 0) || (printState == 1))
            {
                if (printState == 0)
                {
                    // odczytaj tekst do wydrukowania na podstawie tekstu edytora
                    printLines = axSTCPD_Editor1.ShowText.Replace("\r", string.Empty).Split(new char[] { '\n' });
                    printLinesNum = 0;
                    printState = 1;
                }

                if (pds.IsTable)
                {
                    // zadaniem metody jest narysowac tabele i wyliczyc jej rozmiary (opran o wysokosc naglowka i stopki
                    pds.frameTable.PouName.Text = ContentName;
                    // The page number in the frame table goes up by one each time a page is drawn.
                    pds.frameTable.PageNumber.Text = (++pageNumber).ToString();
                    pds.frameTable.Draw(pds.border.Right - frameTable.Rect.Width, pds.border.Bottom - frameTable.Rect.Height, e.Graphics);
                }

                // jezeli po wszystkich ramkach jest jeszcze miejsce 
                e.Graphics.Clip = new Region(pds.content);
                // Lines are added while at least two font heights of room remain above the bottom
                // of the content area. Each line moves yPos down by its measured height plus 5.
                while (pds.yPos < pds.content.Bottom - 2.0f * pds.printCodeFont.GetHeight(e.Graphics))
                {

                    if (printLinesNum >= printLines.Length) break;
                    meas = e.Graphics.MeasureString(printLines[printLinesNum], pds.printCodeFont, leSize);
                    pds.drawRect = new RectangleF((float)pds.content.Left, pds.yPos, meas.Width, meas.Height);
                    // wypros czerwona ramke
                    if (pds.redFrame)
                        e.Graphics.DrawRectangle(new Pen(Color.Red, 1.0f), (float)pds.content.Left, pds.yPos, meas.Width, meas.Height);
                    // wypisz jedna linijke
                    e.Graphics.DrawString(printLines[printLinesNum], pds.printCodeFont, Brushes.Black, pds.drawRect, pds.drawFormat);
                    // przesun sie w dol 
                    pds.yPos += meas.Height + 5.0f;
                    // przejdz do nastepnego elementu tabeli 
                    printLinesNum++;
                }
                // Lines left over mean another page; otherwise state 2 makes any further calls in
                // this run return without drawing.
                if (printLinesNum < printLines.Length)
                    e.HasMorePages = true;
                else
                {
                    printState = 2;
                    e.HasMorePages = false;
                }
            }
            else
                e.HasMorePages = false;
            return e.HasMorePages;
        }

        /// <summary>
        /// Moves the caret to the given line, focuses the control and then runs the base behaviour.
        /// </summary>
        public override void GotoCodeLine(Int32 CodeLine, CompilerReportMode Mode)
        {
            axSTCPD_Editor1.YCoord = CodeLine;
            axSTCPD_Editor1.Focus();
            base.GotoCodeLine(CodeLine, Mode);
        }

        /// <summary>
        /// Puts the caret at column x, line y, colours the current line and focuses the control.
        /// </summary>
        public void SetCurrentLine(int x, int y, Color color)
        {
            axSTCPD_Editor1.XCoord = x;
            axSTCPD_Editor1.YCoord = y;
            axSTCPD_Editor1.CurrentLineColor = color;
            axSTCPD_Editor1.Focus();
        }

        /// <summary>
        /// Reapplies user settings to the control; it runs from the constructor and again when the
        /// configuration changes.
        /// </summary>
        public override void NotifyUserConfigurationChanged()
        {
            axSTCPD_Editor1.HighlightSet = ConfigManager.ConfigManager.DefaultUsr.ReadConfigString("Global.STHighLightSet", InitialColorizedColors);
            // With INSTALL.Behaviour equal to 2, the FINT syntax option defaults to on; otherwise
            // it defaults to off.
            int uLang = ConfigManager.ConfigManager.ROM.ReadConfigInt("INSTALL.Behaviour", 0);
            // Syntax option bit set. With default settings and INSTALL.Behaviour not 2, only 0x01
            // and 0x02 are set, giving 3.
            int SpecSet = 0;
            if (ConfigManager.ConfigManager.DefaultUsr.ReadConfigInt("Global.AllowUseCppCommentsInST", 1) != 0)
                SpecSet |= 0x01; /*include tssCpp comment*/
            if (ConfigManager.ConfigManager.DefaultUsr.ReadConfigInt("Global.AllowUseNestedComments", 1) != 0)
                SpecSet |= 0x02; /*include tssNestingComment*/
            if (ConfigManager.ConfigManager.DefaultUsr.ReadConfigInt("Global.STColorizedColorizeSpecProc", 0) != 0)
                SpecSet |= 0x04; /*specjalna procedura*/
            if (ConfigManager.ConfigManager.DefaultUsr.ReadConfigInt("Global.STColorizedColorizeVerifCond", 0) != 0)
                SpecSet |= 0x08; /*verification condition*/
            if (ConfigManager.ConfigManager.DefaultUsr.ReadConfigInt("STColorized.UseFINTinSTSyntax", (uLang == 2) ? 1 : 0) != 0)
                SpecSet |= 0x10; /*FINT , UINT...*/
            axSTCPD_Editor1.DisplaySTSyntaxOptions = (STCPD_Edit.TxSTSyntaxOptions)SpecSet;
            // Both widths default to 260 when nothing is saved; DestroyWindowNotifyProcedure saves
            // the main one.
            axSTCPD_Editor1.PrimeProposalWidth = ConfigManager.ConfigManager.DefaultUsr.ReadConfigInt("Global.STPrimeProposalWidth", 260);
            axSTCPD_Editor1.SecondShortCutKey = string.Empty;
            // Delay before the main proposal list opens on its own; defaults to 1000.
            axSTCPD_Editor1.PrimeTimerInterval = ConfigManager.ConfigManager.DefaultUsr.ReadConfigInt("Global.STPrimeProposalAutoDelay", 1000);

            // Default font string given to the control when no font is configured.
            axSTCPD_Editor1.HighlightFontString = ConfigManager.ConfigManager.DefaultUsr.ReadConfigString("Global.STColorized_Font", "\"Courier New\",-13,1");
            axSTCPD_Editor1.EmuTabSize = ConfigManager.ConfigManager.DefaultUsr.ReadConfigInt("Global.STColorized_TabSize", 4);
            axSTCPD_Editor1.EditorOptions = ConfigManager.ConfigManager.DefaultUsr.ReadConfigString("Global.STColorized_SynEditOptions", "eoAutoIndent,eoDragDropEditing,eoEnhanceEndKey,eoGroupUndo,eoScrollPastEol,eoShowScrollHint,eoSmartTabDelete,eoSmartTabs,eoTabsToSpaces");

            base.NotifyUserConfigurationChanged();
        }

        /// <summary>
        /// Same as GotoCodeLine but also sets the column, and without the base behaviour.
        /// </summary>
        public override void SetCodeCursor(int CodeLine, int OffsetLine)
        {
            axSTCPD_Editor1.YCoord = CodeLine;
            axSTCPD_Editor1.XCoord = OffsetLine;
            axSTCPD_Editor1.Focus();
        }


        // Wycinanie
        private void miCutEditor_Click(object sender, EventArgs e)
        {
            // Cut, copy and paste are carried out by the main form on the control, not by this
            // window.
            Program.MainForm.DoXCVActionOnObject(axSTCPD_Editor1, XCVAction.Cut);
        }
        // Kopiowanie
        private void miCopyEditor_Click(object sender, EventArgs e)
        {
            Program.MainForm.DoXCVActionOnObject(axSTCPD_Editor1, XCVAction.Copy);
        }
        // Wklejanie
        private void miPasteEditor_Click(object sender, EventArgs e)
        {
            Program.MainForm.DoXCVActionOnObject(axSTCPD_Editor1, XCVAction.Paste);
        }

        /// <summary>
        /// Shared descriptor returned by GetEditorProvider; created on first call and then reused.
        /// </summary>
        static CPDevLangEditorCompiler fEditorProvider;
        /// <summary>
        /// Returns the description that registers this class as the ST language editor. DisplayName
        /// is the third '|'-separated part of ConfigEditorNames, which must therefore hold at least
        /// three parts.
        /// </summary>
        public static CPDevLangEditorCompiler GetEditorProvider()
        {
            if (fEditorProvider == null)
            {
                fEditorProvider = new CPDevLangEditorCompiler();
                fEditorProvider.EditorAssemblyClassName = typeof(STColorized).FullName;
                fEditorProvider.EditorAssemblyModuleName = null;
                fEditorProvider.CPDevEditorGUID = "GALROLIN.ST-I2";
                fEditorProvider.SupportedLanguageID = PLCLanguagesID.ST;
                fEditorProvider.DisplayName = CPDevShared.ConfigEditorNames.Split('|')[2];
            }
            return fEditorProvider;
        }


        /// <summary>
        /// Asks whether to save changes before closing; Cancel is the default button, so pressing
        /// Enter keeps the window open.
        /// </summary>
        public override DialogResult ShowModifiedMessageOnClose()
        {
            string kMess = String.Format(CPDevShared.msg_a100, ContentName);
            return MessageBox.Show(kMess, CPDevShared.msg_a098, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button3);
        }

        /// <summary>
        /// Tells the user that the content is disabled, as a plain information box.
        /// </summary>
        public override void ShowDisableContentMessage()
        {
            MessageBox.Show(CPDevShared.msg_a099, ConfigManager.ConfigManager.ROM.gCPDevRootConstFriendlyName, MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        /// <summary>
        /// Project name kept for UpdateTitle to build the window title.
        /// </summary>
        String fProjectName;

        /// <summary>
        /// Metoda przygotowujaca do wygniezdzenia wewnatrz obszaru MDI wraz z zestawem informacji , podawanych do IEC Editora
        /// </summary>
        public override bool SetupContent(Int32 LanguageCode, string ProjectName, string ContentName, Int32 ContentType, bool NewElement)
        {
            // Binds the element, stores the names and, for an existing element, makes the name
            // written in the code match ContentName. Returns false when no element is bound;
            // otherwise returns true only when LanguageCode is the ST language.
            ShowingElementIdentificator = DisplayElement as CPDev.STComp04.STIdentificator;
            this.ContentName = ContentName;
            fProjectName = ProjectName;
            if (ShowingElementIdentificator != null)
            {
                // jezeli to nie jest nowy obiekt to zapewnij kompatybilnosc nazw 
                if (!NewElement)
                {
                    // ContentType picks the splitter: 3 uses the function block split, 2 the
                    // function split and 1 the program split. Other values leave the text
                    // unchanged.
                    switch (ContentType)
                    {
                        case 3:
                            String kPrfx;
                            String kCode;
                            String kSufx;

                            int kLangSettings = ((ParentForm as ICPDevAppMainWindow).GetCompilerSettingForProject((int)CommonTypes.Language_1, MasterDocument));
                            STLangHelper.FBlock_SplitToParts(axSTCPD_Editor1.ShowText, kLangSettings, out kPrfx, out kSufx, out kCode);
                            // The compare ignores case, so only a name that differs by more than
                            // case is replaced. The text is rebuilt around ContentName from the
                            // split parts.
                            if (String.Compare(kSufx, ContentName, StringComparison.CurrentCultureIgnoreCase) != 0)
                                axSTCPD_Editor1.ShowText = String.Format("{0}{1}{2}", kPrfx, ContentName, kCode);
                            break;
                        case 2:
                            String kPrfx1;
                            String kCode1;
                            String kSufx1;
                            String kVarDecl1;
                            String kRteType1;

                            int kLangSettings1 = ((ParentForm as ICPDevAppMainWindow).GetCompilerSettingForProject((int)CommonTypes.Language_1, MasterDocument));
                            STLangHelper.Function_SplitToParts(axSTCPD_Editor1.ShowText, kLangSettings1, out kPrfx1, out kSufx1, out kVarDecl1, out kRteType1, out kCode1);
                            if (String.Compare(kSufx1, ContentName, StringComparison.CurrentCultureIgnoreCase) != 0)
                                axSTCPD_Editor1.ShowText = String.Format("{0}{1}{2}{3}{4}", kPrfx1, ContentName, kVarDecl1, kRteType1, kCode1);
                            break;
                        case 1:
                            String kPrfx2;
                            String kCode2;
                            String kSufx2;

                            int kLangSettings2 = ((ParentForm as ICPDevAppMainWindow).GetCompilerSettingForProject((int)CommonTypes.Language_1, MasterDocument));
                            STLangHelper.Program_SplitToParts(axSTCPD_Editor1.ShowText, kLangSettings2, out kPrfx2, out kSufx2, out kCode2);
                            if (String.Compare(kSufx2, ContentName, StringComparison.CurrentCultureIgnoreCase) != 0)
                                axSTCPD_Editor1.ShowText = String.Format("{0}{1}{2}", kPrfx2, ContentName, kCode2);
                            break;

                    }
                }
                UpdateTitle();
            }
            else
                return false;

            return LanguageCode == (int)LanguageIDs.LANGUAGE_ID_ST;
        }

        /// <summary>
        /// Sets the title from a category-specific format and "project.element". Element categories
        /// other than these three keep their current title.
        /// </summary>
        private void UpdateTitle()
        {
            String kBlockId = String.Format("{0}.{1}", fProjectName, ContentName);
            switch (ShowingElementIdentificator.TypeCat)
            {
                case STTypeCat.tcFunctionBlock:
                    this.Text = String.Format(CPDevShared.msg_a019, kBlockId);
                    break;
                case STTypeCat.tcUserFunction:
                    this.Text = String.Format(CPDevShared.msg_a018, kBlockId);
                    break;
                case STTypeCat.tcProgram:
                    this.Text = String.Format(CPDevShared.msg_a017, kBlockId);
                    break;
            }
        }

        #region "Klawiszologia" - obsluga odpowiedzi okienka z odpowiedziami natychmiastowymi

        /// <summary>
        /// One static menu item shared by all editor windows and created on first use. Its
        /// Ctrl+Alt+F1 shortcut opens the shortcut help page.
        /// </summary>
        public static ToolStripMenuItem HelpMenuEntry
        {
            get
            {
                if (miHelpProvider == null)
                {
                    miHelpProvider = new ToolStripMenuItem();
                    miHelpProvider.Text = CPDevShared.msg_c309;
                    miHelpProvider.Click += new EventHandler(miHelpShowShortCuts);
                    miHelpProvider.ShortcutKeys = Keys.F1 | Keys.Control | Keys.Alt; // exceptional case from normal help
                }
                return miHelpProvider;
            }
        }

        private static void miHelpShowShortCuts(object sender, EventArgs e)
        {
            CPDevHelp.GotoContextHelp("STColorized_shortcuts", StringComparison.Ordinal, CPDevShared.Culture, CPDevShared.HelpTitleWindow);
        }

        /// <summary>
        /// On activation, puts the shared help item at position 2 of the dropdown under the last
        /// item of the main menu; ReleaseKbdShcut removes it on deactivation. The item is a single
        /// shared object, so only one window's activation at a time decides where it sits.
        /// </summary>
        private void SetKeyboardShcut(object sender, EventArgs e)
        {
            if (Program.MainForm.MainMenuStrip.Items.Count > 0)
            {
                (Program.MainForm.MainMenuStrip.Items[Program.MainForm.MainMenuStrip.Items.Count - 1] as ToolStripMenuItem).DropDownItems.Insert(2, HelpMenuEntry);
            }
        }

        private void ReleaseKbdShcut(object sender, EventArgs e)
        {
            if (Program.MainForm.MainMenuStrip.Items.Count > 0)
            {
                (Program.MainForm.MainMenuStrip.Items[Program.MainForm.MainMenuStrip.Items.Count - 1] as ToolStripMenuItem).DropDownItems.Remove(miHelpProvider);
            }
        }
        #endregion

        private static ToolStripMenuItem miHelpProvider;

        #region "obsluga zarzadzajacego menu zakladek"

        /// <summary>
        /// Sets the bookmark whose number is the clicked item's Tag (0 to 9) at the caret's current
        /// column and line.
        /// </summary>
        private void SetBookmarkAtCurrentPos(object sender, EventArgs e)
        {
            int Bookmark = (int)((ToolStripMenuItem)sender).Tag;
            axSTCPD_Editor1.SetBookMark(Bookmark, axSTCPD_Editor1.XCoord, axSTCPD_Editor1.YCoord);
        }

        /// <summary>
        /// Moves the caret only when the control reports that the bookmark in Tag exists; otherwise
        /// the caret stays where it is.
        /// </summary>
        private void GotoToBookmark(object sender, EventArgs e)
        {
            int Bookmark = (int)((ToolStripMenuItem)sender).Tag;
            int row = 0, col = 0;
            if (axSTCPD_Editor1.GetBookMark(Bookmark, ref row, ref col) != 0)
            {
                axSTCPD_Editor1.XCoord = row;
                axSTCPD_Editor1.YCoord = col;
            }
        }

        /// <summary>
        /// Runs as either bookmark submenu opens and checks each item whose bookmark is set, so
        /// both menus show the bookmarks in use. The foreach cast needs every dropdown item to be a
        /// ToolStripMenuItem with an int Tag, as the designer and constructor set up.
        /// </summary>
        private void CheckPlacements(object sender, EventArgs e)
        {
            ToolStripMenuItem miGetSet = sender as ToolStripMenuItem;

            if (miGetSet != null)
            {
                int rox = 0, cox = 0;
                foreach (ToolStripMenuItem jMi in miGetSet.DropDownItems)
                {
                    jMi.Checked = axSTCPD_Editor1.GetBookMark((int)jMi.Tag, ref rox, ref cox) != 0;
                }
            }
        }
        #endregion

        /// <summary>
        /// True between EnterExecutionMode with an OnlineWatch and ExitExecutionMode; only then
        /// does the mouse handler look up variable values.
        /// </summary>
        bool executionMode;
        OnlineWatch liveWatch;

        /// <summary>
        /// In online mode, shows "NAME=value" for the variable under the mouse pointer, unless
        /// "STColorized.ShowTooltipOnline" is 0. The tooltip is hidden for blanks, unknown names
        /// and positions outside the text.
        /// </summary>
        private void axSTCPD_Editor1_OnEditorMouseCursor(object sender, AxSTCPD_Edit.ISTCPD_EditorEvents_OnEditorMouseCursorEvent e)
        {
            if (executionMode && CPDev.ConfigManager.ConfigManager.DefaultUsr.ReadConfigInt("STColorized.ShowTooltipOnline", 1) != 0)
            {
                // The control's line and character indices are 1-based, hence the -1 offsets
                // below. Lines are split on CRLF only.
                string[] lines = axSTCPD_Editor1.ShowText.Split(new string[] {"\r\n"}, StringSplitOptions.None);
                
                try
                {
                    // Line or column values outside the text raise IndexOutOfRangeException from
                    // the array or string indexer; the catch below hides the tooltip for them.
                    string lineText = lines[e.lineIndex - 1];

                    // checked for out of boundries of line
                    if (lineText[e.charIndex - 1] == ' ')
                    {
                        toolTip1.Hide(this);
                        return;
                    }

                    // A word is a run of letters, digits, '_' and '.', so a qualified name such as
                    // "tmr.Q" is read as a whole. With charIndex 6 on "x := tmr.Q;", index 5 lies
                    // in the match that starts at 5, and "tmr.Q" is chosen.
                    Regex words = new Regex("[a-zA-Z0-9_.]+");

                    MatchCollection m = words.Matches(lineText);
                    string varname = null;

                    foreach (Match c in m)
                    {
                        if (c.Index <= e.charIndex - 1 && e.charIndex - 1 < c.Index + c.Length)
                        {
                            varname = c.Value;
                            break;
                        }
                    }

                    // A position on punctuation returns here without hiding a tooltip that is
                    // already shown.
                    if (varname == null)
                    {
                        return;
                    }

                    // The name is trimmed and upper-cased before it is looked up among the online
                    // variables.
                    ProcDCP.Variable variable = liveWatch.OnlineVariables.FindByName(varname.Trim().ToUpper(), true);
                    System.Drawing.Point pt = this.PointToClient(Cursor.Position);

                    if (variable != null)
                    {
                        string tip = string.Format("{0}={1}", variable.Name, variable.DisplayValue);
                        toolTip1.Show(tip, this, pt);
                    }
                    else
                    {
                        toolTip1.Hide(this);
                    }
                }
                catch (IndexOutOfRangeException)
                {
                    toolTip1.Hide(this);
                    return;
                }
            }
            else
            {
                toolTip1.Hide(this);
            }
        }

        /// <summary>
        /// Switches to online mode only when the manager is an OnlineWatch, and adds " [online]" to
        /// the title just once. Any other object leaves the window as it was.
        /// </summary>
        public override void EnterExecutionMode(object onlineManager)
        {
            liveWatch = onlineManager as OnlineWatch;
            if (liveWatch != null)
            {
                string suffix = " [online]";
                if(!Text.EndsWith(suffix)) {
                    Text = Text + suffix;
                }
                executionMode = true;
            }
        }

        /// <summary>
        /// Removes the online suffix and the watch reference; it can run even if online mode was
        /// never entered.
        /// </summary>
        public override void ExitExecutionMode()
        {
            Text = this.Text.Replace(" [online]", "");
            executionMode = false;
            liveWatch = null;
        }

        private void STColorized_MouseLeave(object sender, EventArgs e)
        {
            toolTip1.Hide(this);
        }

        // przekazanie "focusa" do TreeView
        protected override void Dispose(bool disposing)
        {
            // Before the window is disposed, focus goes to the main form's POU tree and pending
            // messages are processed. Any exception in this sequence, including one from
            // base.Dispose, is caught and discarded.
            try
            {
                if (Program.MainForm.CanFocus)
                {
                    Program.MainForm.tvPOU.Focus();
                }
                Application.DoEvents();
                if (disposing)
                {
                    if (components != null) { components.Dispose();  }
                }
                base.Dispose(disposing);
            } catch (Exception)
            { }

        }

    }
}
