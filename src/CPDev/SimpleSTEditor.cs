/*
 * Edits the structured-text source of one project element in a child window with two tab pages: a
 * read-only view that shows the code as coloured HTML in a browser, and an edit page with a rich
 * text box. The window starts locked, and LockContents swaps the pages; on locking it first writes
 * the text back through StoreDataToMaster and then rebuilds the HTML from the stored code. The
 * HTML passes through a temp file owned by this instance: GenerateHtmlSTText writes it, the
 * browser is pointed at its file URL, and the file is deleted when the form closes. When the
 * auto-validation setting is on, storing splits the code into parts, makes the part assigned to
 * LNazwa unique in the project, and rewrites the element and the text box if that part changed.
 */
using System;
using System.IO;
using System.Drawing.Printing;
using System.Collections.Generic;
using System.ComponentModel;
using System.Text;
using System.Windows.Forms;

using CPDev;
using CPDev.Public;
using CPDev.Editors.ST;
using CPDev.STComp04;
using CPDev.STComp05;
using CPDev.ConfigManager;

namespace CPDev
{
  /// <summary>
  /// Editor window for an STIdentificator element. ShowingElementIdentificator and MasterDocument
  /// are read again from DisplayElement and MasterProject on each load and store, so they follow
  /// whatever the base class currently holds.
  /// </summary>
  public class SimpleSTEditor : CPDIChild
  {
    /// <summary>
    /// Path of the HTML preview file. Its GUID part uses the "N" format, so each editor instance
    /// writes its own file and two open editors do not overwrite each other.
    /// </summary>
    string LocalCodeHTMLFileName;

    string NavigateCodeURL;

    /// <summary>
    /// Owning project, or null when MasterProject is not a CPD_Project; the auto-validation branch
    /// of StoreDataToMaster calls methods on it.
    /// </summary>
    public CPDev.CPD_Objects.CPD_Project MasterDocument;

    /// <summary>
    /// The setter stores null for any object that is not an STIdentificator, so reading the
    /// property back can give null even after a non-null assignment.
    /// </summary>
    public CPDev.CPD_Objects.CPD_Objs ShowingElement { get { return ShowingElementIdentificator; } set { ShowingElementIdentificator = value as STIdentificator; } }

    public STIdentificator ShowingElementIdentificator;

    /// <summary>
    /// Provider shared by all instances, created on the first call to GetEditorProvider.
    /// </summary>
    static CPDevLangEditorCompiler fEditorProvider = null;

    /// <summary>
    /// The two Leave handlers rebuild the preview from unsaved text only while this is true.
    /// </summary>
    bool PartialUpdate;

    private System.ComponentModel.IContainer components = null;


    public SimpleSTEditor()
    {

      InitializeComponent();

      // The view page is the starting state; STEditor_Load removes the edit tab to match it.
      IsContentLocked = true;

      LocalCodeHTMLFileName = Program.MakeFileName(Path.GetTempPath(), "dcode$" + Guid.NewGuid().ToString("N") + ".html");

      NavigateCodeURL = "file://" + LocalCodeHTMLFileName.Replace(':', '|');

      // Must follow InitializeComponent, because it attaches handlers to the menu items and
      // navigates webBrowser1, which are created there.
      this.UserIntializeComponents();
    }

    /// <summary>
    /// Routes hover events of the insert menu items to the main form's status-bar hint, then writes
    /// a blank white page to the temp file and opens it. The browser therefore shows an existing
    /// file before any code has been coloured. Program.MainForm must exist when the constructor
    /// runs.
    /// </summary>
    public void UserIntializeComponents()
    {
      this.wstawToolStripMenuItem1.MouseEnter += new System.EventHandler(Program.MainForm.SetToolStatusHint);
      this.miInsertKeyword.MouseEnter += new System.EventHandler(Program.MainForm.SetToolStatusHint);
      this.typToolStripMenuItem1.MouseEnter += new System.EventHandler(Program.MainForm.SetToolStatusHint);
      this.nowaDeklaracjaToolStripMenuItem1.MouseEnter += new System.EventHandler(Program.MainForm.SetToolStatusHint);
      this.miInsertOperator.MouseEnter += new System.EventHandler(Program.MainForm.SetToolStatusHint);
      this.operandToolStripMenuItem1.MouseEnter += new System.EventHandler(Program.MainForm.SetToolStatusHint);
      this.miInsertFunction.MouseEnter += new System.EventHandler(Program.MainForm.SetToolStatusHint);
      this.blokFunkcjonalnyToolStripMenuItem1.MouseEnter += new System.EventHandler(Program.MainForm.SetToolStatusHint);
      this.wstawToolStripMenuItem1.MouseLeave += new System.EventHandler(Program.MainForm.ClearBottomHint);
      this.miInsertKeyword.MouseLeave += new System.EventHandler(Program.MainForm.ClearBottomHint);
      this.typToolStripMenuItem1.MouseLeave += new System.EventHandler(Program.MainForm.ClearBottomHint);
      this.nowaDeklaracjaToolStripMenuItem1.MouseLeave += new System.EventHandler(Program.MainForm.ClearBottomHint);
      this.miInsertOperator.MouseLeave += new System.EventHandler(Program.MainForm.ClearBottomHint);
      this.operandToolStripMenuItem1.MouseLeave += new System.EventHandler(Program.MainForm.ClearBottomHint);
      this.miInsertFunction.MouseLeave += new System.EventHandler(Program.MainForm.ClearBottomHint);
      this.blokFunkcjonalnyToolStripMenuItem1.MouseLeave += new System.EventHandler(Program.MainForm.ClearBottomHint);


      // This StreamWriter overload replaces any existing content of the file.
      StreamWriter fstream = new StreamWriter(LocalCodeHTMLFileName);

      fstream.Write(@"<html><body bgcolor=""#FFFFFF""></body></html>");

      fstream.Close();


      this.webBrowser1.Navigate(NavigateCodeURL);
    }


    void STEditor_Load(object sender, EventArgs e)
    {
      // Passes through the property, so an element that is not an STIdentificator leaves this
      // field null.
      ShowingElementIdentificator = ShowingElement as STIdentificator;

      // Only reports the problem; loading continues with a null element.
      if (ShowingElementIdentificator == null)
      {
        Program.MainForm.ReportMessage(new MessageNotifier(MessageNotifier.mnType.Error, CPDev.Public.CPDevShared.msg_c078));
      }

      // Hidden because the content starts locked; LockContents(false) adds the page back.
      this.tabControl1.TabPages.Remove(this.tpSTCodeEdit);

      this.LoadLanguageStrings();
    }

    /// <summary>
    /// Replaces the designer's fixed captions and tooltips with the shared localized strings.
    /// </summary>
    public override void LoadLanguageStrings()
    {
      base.LoadLanguageStrings();

      tpSTCodeView.Text = CPDev.Public.CPDevShared.msg_c088;

      tpSTCodeEdit.Text = CPDev.Public.CPDevShared.msg_c089;

      this.WindowMenu.Text = CPDev.Public.CPDevShared.msg_c090;     // P&rojekt

      this.wstawToolStripMenuItem1.Text = CPDev.Public.CPDevShared.msg_c091;           // "Ws&taw";

      this.wstawToolStripMenuItem1.ToolTipText = CPDev.Public.CPDevShared.msg_c092;    // "Wykonuje operacje na tekscie";


      this.miInsertKeyword.Text = CPDev.Public.CPDevShared.msg_c093;          // "Słowo kluczowe";

      this.miInsertKeyword.ToolTipText = CPDev.Public.CPDevShared.msg_c094;   // "Wstawia wybrane słowo kluczowe";

      this.typToolStripMenuItem1.Text = CPDev.Public.CPDevShared.msg_c041;    // = "Typ";

      this.typToolStripMenuItem1.ToolTipText = CPDev.Public.CPDevShared.msg_c096;    // = "Wstawia deklarację typu" ;

      this.nowaDeklaracjaToolStripMenuItem1.Text = CPDev.Public.CPDevShared.msg_c097;  // = "Nowa deklaracja";

      this.nowaDeklaracjaToolStripMenuItem1.ToolTipText = CPDev.Public.CPDevShared.msg_c098; // = "Deklaruje nową zmienną, obiekt, stałą ...";


      this.miInsertOperator.Text = CPDev.Public.CPDevShared.msg_c099;         // = "Operator";

      this.miInsertOperator.ToolTipText = CPDev.Public.CPDevShared.msg_c100;  // = "Wstawia wybrany operator";

      this.operandToolStripMenuItem1.Text = CPDev.Public.CPDevShared.msg_c101;// = "Operand";

      this.miInsertFunction.Text = CPDev.Public.CPDevShared.msg_c102;         // = "Funkcja";

      this.miInsertFunction.ToolTipText = CPDev.Public.CPDevShared.msg_c103;  // = "Wstawia wywołanie wybranej funkcji";

      this.blokFunkcjonalnyToolStripMenuItem1.Text = CPDev.Public.CPDevShared.msg_c104;  // = "Blok funkcjonalny";

      this.blokFunkcjonalnyToolStripMenuItem1.ToolTipText = CPDev.Public.CPDevShared.msg_c105; // = "Wstawia wywołanie wybranego bloku funkcjonalnego"
    }

    /// <summary>
    /// Sets DocumentText directly without touching the temp file, so the file keeps its earlier
    /// content until the next GenerateHtmlSTText.
    /// </summary>
    public void ClearAllDataInForm()
    {
      this.webBrowser1.DocumentText = @"<html><body bgcolor=""#FFFFFF""></body></html>";

      this.richTextBox1.Text = string.Empty;
    }
    
    /// <summary>
    /// Tokenizes the text with the Partial stream type, turns the tokens into HTML with
    /// STUtils.ProduceHTMLStream, and writes the result as UTF-8 to Fname. It does not refresh the
    /// browser; every caller navigates afterwards.
    /// </summary>
    public void GenerateHtmlSTText(string ST, string Fname)
    {
      STTokenizer fTokenizer = new STTokenizer();

      IList<TokenIDStringPair> CodeAsTokens = fTokenizer.TokenizeSTStream(ST.ToCharArray(), STTokenizer.TokStreamType.Partial);

      StringBuilder HTMLOut;

      CPDev.STComp05.STUtils.ProduceHTMLStream(CodeAsTokens, true, out HTMLOut);

      // The false argument overwrites the file instead of appending to it.
      StreamWriter fstream = new StreamWriter(Fname, false, Encoding.UTF8);

      fstream.Write(HTMLOut.ToString());

      fstream.Close();

    }
    
    /// <summary>
    /// Fills the text box and the HTML preview from the element's stored code.
    /// ShowingElementIdentificator must be non-null; LoadDataFromMaster checks this before calling,
    /// LockContents does not.
    /// </summary>
    public void ColorizeItems()
    {
      this.richTextBox1.Text = ShowingElementIdentificator.PhysCodeKbd;

      this.GenerateHtmlSTText(ShowingElementIdentificator.PhysCodeKbd, LocalCodeHTMLFileName);

      this.webBrowser1.Navigate(NavigateCodeURL);
    }

    /// <summary>
    /// Writes the text box back into the element, marks the project modified when the text box has
    /// edits, optionally normalizes the element's name, then clears the edit flag before the base
    /// store runs.
    /// </summary>
    public override bool StoreDataToMaster()
    {
      MasterDocument = this.MasterProject as CPDev.CPD_Objects.CPD_Project;

      // Uses the filtering property, so a non-ST display element leaves the field null, and the
      // PhysCodeKbd assignment below needs it non-null.
      ShowingElement = this.DisplayElement as STIdentificator;

      // Modified reads richTextBox1.Modified, so only edits made in the text box set the project's
      // flag.
      if (this.Modified)
      {
        if (MasterDocument != null)
        {
          MasterDocument.ModifiedFlag = true;
        }
      }

      // The text is copied back whether or not it was edited.
      ShowingElementIdentificator.PhysCodeKbd = this.richTextBox1.Text;

      // The setting defaults to 1, so auto-validation runs unless the configuration sets it to 0.
      if (ConfigManager.ConfigManager.DefaultUsr.ReadConfigInt("Global.UseAutoEdVal", 1) != 0)
      {
        // The class ID selects the splitter; any other ID skips the switch and goes straight to
        // clearing the edit flag.
        int ctrlCID = ShowingElementIdentificator.ReturnClassID();

        switch (ctrlCID)
        {
          case CPDev.CPD_Objects.CPD_Objs.clsid_FunctionBlock:
            {
              string Head, RBody, Vars;
 
              // The parent form must implement ICPDevAppMainWindow; the compiler setting read
              // through it is passed to the splitter.
              ICPDevAppMainWindow mwin = this.ParentForm as ICPDevAppMainWindow;
              int lang_settings = mwin.GetCompilerSettingForProject((int)CommonTypes.Language_1, MasterDocument);

              // RBody receives the part that is later compared with Nazwa and stored in LNazwa;
              // Head and Vars are the parts around it.
              STLangHelper.FBlock_SplitToParts(ShowingElementIdentificator.PhysCodeKbd, lang_settings, out Head, out RBody, out Vars);

              if (!string.IsNullOrEmpty(RBody))
              {
                // IsUniqueIdentifier is passed the element itself, and IncreaseItemNumber is
                // applied repeatedly until the check passes. The warning then reports the old
                // Nazwa together with the new value.
                if (!MasterDocument.IsUniqueIdentifier(RBody, ShowingElementIdentificator))
                {
                  do
                  {
                    RBody = CPDev.STComp04.STUtils.IncreaseItemNumber(RBody);
                  }
                  while (!MasterDocument.IsUniqueIdentifier(RBody, ShowingElementIdentificator));

                  Program.MainForm.ReportMessage(new MessageNotifier(MessageNotifier.mnType.Warning, string.Format(CPDevShared.msg_a103, ShowingElementIdentificator.Nazwa, RBody)));
                }
              }

              // If no name part was found or it equals the current Nazwa, the text stays as copied
              // from the text box.
              if (string.IsNullOrEmpty(RBody) || RBody.Equals(ShowingElementIdentificator.Nazwa))
              {
                break;
              }

              ShowingElementIdentificator.LNazwa = RBody;

              // Rebuilds the code from the parts with the possibly renumbered name, shows it in
              // the text box, and notifies the main form that the element's content changed.
              ShowingElementIdentificator.PhysCodeKbd = CPDev.STComp04.STUtils.StrMergeNotNull(new string[] { Head, RBody, Vars });

              this.richTextBox1.Text = ShowingElementIdentificator.PhysCodeKbd;

              Program.MainForm.ExecContentChangedForCtrl(ShowingElementIdentificator);
            }
            break;
          case CPDev.CPD_Objects.CPD_Objs.clsid_Function:
            {
              string FName, RBody, M2CParams, ReturnType, Vars;

              ICPDevAppMainWindow mwin = this.ParentForm as ICPDevAppMainWindow;
              int lang_settings = mwin.GetCompilerSettingForProject((int)CommonTypes.Language_1, MasterDocument);
              // The function splitter returns five parts; the code is later rebuilt from them in
              // the order FName, RBody, Vars, ReturnType, M2CParams.
              STLangHelper.Function_SplitToParts(ShowingElementIdentificator.PhysCodeKbd, lang_settings, out FName, out RBody, out Vars, out ReturnType, out M2CParams);

              if (!string.IsNullOrEmpty(RBody))
              {
                if (!MasterDocument.IsUniqueIdentifier(RBody, ShowingElementIdentificator))
                {
                  do
                  {
                    RBody = CPDev.STComp04.STUtils.IncreaseItemNumber(RBody);
                  }
                  while (!MasterDocument.IsUniqueIdentifier(RBody, ShowingElementIdentificator));

                  Program.MainForm.ReportMessage(new MessageNotifier(MessageNotifier.mnType.Warning, string.Format(CPDevShared.msg_a103, ShowingElementIdentificator.Nazwa, RBody)));
                }
              }

              // Applied before the unchanged-name check, so a new return type is stored even when
              // the name stays the same. The element is cast to STFunction on the basis of its
              // class ID.
              if (!string.IsNullOrEmpty(ReturnType))
              {
                (ShowingElementIdentificator as STFunction).ReturnTypeAsString = ReturnType;
              }
              
              if (string.IsNullOrEmpty(RBody) || RBody.Equals(ShowingElementIdentificator.Nazwa))
              {
                break;
              }

              ShowingElementIdentificator.LNazwa = RBody;

              ShowingElementIdentificator.PhysCodeKbd = CPDev.STComp04.STUtils.StrMergeNotNull(new string[] { FName, RBody, Vars, ReturnType, M2CParams });

              this.richTextBox1.Text = ShowingElementIdentificator.PhysCodeKbd;

              Program.MainForm.ExecContentChangedForCtrl(ShowingElementIdentificator);
            }
            break;
          case CPDev.CPD_Objects.CPD_Objs.clsid_Program:
            {
              string RBody, Vars, DirectVars;

              ICPDevAppMainWindow mwin = this.ParentForm as ICPDevAppMainWindow;
              int lang_settings = mwin.GetCompilerSettingForProject((int)CommonTypes.Language_1, MasterDocument);
              // For a program the parts come back as Vars, RBody, DirectVars, and that order is
              // used again when rebuilding at the merge below.
              STLangHelper.Program_SplitToParts(ShowingElementIdentificator.PhysCodeKbd, lang_settings, out Vars, out RBody, out DirectVars);

              if (!string.IsNullOrEmpty(RBody))
              {
                if (!MasterDocument.IsUniqueIdentifier(RBody, ShowingElementIdentificator))
                {
                  do
                  {
                    RBody = CPDev.STComp04.STUtils.IncreaseItemNumber(RBody);
                  }
                  while (!MasterDocument.IsUniqueIdentifier(RBody, ShowingElementIdentificator));

                  Program.MainForm.ReportMessage(new MessageNotifier(MessageNotifier.mnType.Warning, string.Format(CPDevShared.msg_a103, ShowingElementIdentificator.Nazwa, RBody)));
                }
              }
              
              if (string.IsNullOrEmpty(RBody) || RBody.Equals(ShowingElementIdentificator.Nazwa))
              {
                break;
              }

              ShowingElementIdentificator.LNazwa = RBody;

              ShowingElementIdentificator.PhysCodeKbd = CPDev.STComp04.STUtils.StrMergeNotNull(new string[] { Vars, RBody, DirectVars });

              this.richTextBox1.Text = ShowingElementIdentificator.PhysCodeKbd;

              Program.MainForm.ExecContentChangedForCtrl(ShowingElementIdentificator);
            }
            break;
        }
      }

      // Cleared after any rewrite of the text box, so Modified reads false once the store has
      // finished.
      this.richTextBox1.Modified = false;

      return base.StoreDataToMaster();
    }

    /// <summary>
    /// Clears both views first; returns false without filling them when the display element is not
    /// an STIdentificator.
    /// </summary>
    public override bool LoadDataFromMaster()
    {
      MasterDocument = this.MasterProject as CPDev.CPD_Objects.CPD_Project;

      ShowingElement = this.DisplayElement as STIdentificator;

      this.ClearAllDataInForm();

      if (ShowingElementIdentificator != null)
      {

        this.ColorizeItems();

        return true;
      }
      
      return false;
    }

    /// <summary>
    /// Locking stores the text before colouring, so the preview is built from the code just saved;
    /// unlocking only swaps the visible page and stores nothing.
    /// </summary>
    public override void LockContents(bool Lock_Unlock)
    {
      base.LockContents(Lock_Unlock);

      if (Lock_Unlock)
      {
        this.StoreDataToMaster();

        this.ColorizeItems();

        // The IndexOf check keeps the page from being added twice when the lock state is set
        // again.
        if (this.tabControl1.TabPages.IndexOf(this.tpSTCodeView) == -1)
        {
          this.tabControl1.TabPages.Add(this.tpSTCodeView);
        }

        this.tabControl1.TabPages.Remove(this.tpSTCodeEdit);
        this.tabControl1.SelectedIndex = -1;
        this.tabControl1.SelectedTab = this.tpSTCodeView;
      }
      else
      {
        if (this.tabControl1.TabPages.IndexOf(this.tpSTCodeEdit) == -1)
        {
          this.tabControl1.TabPages.Add(this.tpSTCodeEdit);
        }

        this.tabControl1.TabPages.Remove(this.tpSTCodeView);
        this.tabControl1.SelectedIndex = -1;
        this.tabControl1.SelectedTab = this.tpSTCodeEdit;
      }
    }


    /// <summary>
    /// Rebuilds the preview from the current text box content, including unsaved edits, without
    /// storing it in the element.
    /// </summary>
    private void tpSTVarEdit_Leave(object sender, EventArgs e)
    {
      if (PartialUpdate)
      {
        GenerateHtmlSTText(richTextBox1.Text, LocalCodeHTMLFileName);

        this.webBrowser1.Navigate(NavigateCodeURL);
      }
    }


    /// <summary>
    /// Only IOException is caught; it is reported as a warning with the file path plus an
    /// information message with the exception text.
    /// </summary>
    void STEditor_FormClosed(object sender, FormClosedEventArgs e)
    {
      try
      {
        System.IO.File.Delete(LocalCodeHTMLFileName);
      }
      catch (System.IO.IOException Exc)
      {
        Program.MainForm.ReportMessage(new MessageNotifier(MessageNotifier.mnType.Warning, string.Format(CPDevShared.msg_c079, LocalCodeHTMLFileName)));
        Program.MainForm.ReportMessage(new MessageNotifier(MessageNotifier.mnType.Information, string.Format(CPDevShared.msg_c080, Exc.Message)));
      }
    }

    /// <summary>
    /// Same steps as tpSTVarEdit_Leave: the preview is rebuilt from unsaved text only when
    /// PartialUpdate is set.
    /// </summary>
    private void tpSTCodeEdit_Leave(object sender, EventArgs e)
    {
      if (PartialUpdate)
      {
        GenerateHtmlSTText(this.richTextBox1.Text, LocalCodeHTMLFileName);

        this.webBrowser1.Navigate(NavigateCodeURL);
      }
    }

    /// <summary>
    /// Needs CanEditContent and keyboard focus in the text box; without focus a message is shown
    /// instead. Focus is checked again after the dialog closes, and the choice is inserted only if
    /// the text box still has it.
    /// </summary>
    private void miInsertKeywordClick(object sender, EventArgs e)
    {
      if (this.CanEditContent())
      {
        if (richTextBox1.Focused)
        {
          UserDialogForm userDialogForm1 = new UserDialogForm();

          userDialogForm1.Text = CPDevShared.msg_c081; // "Słowo kluczowe";

          userDialogForm1.label1.Text = CPDevShared.msg_c082; // "Wybierz słowo kluczowe z listy";

          userDialogForm1.listBox1.Items.AddRange(STCharConsts.STKeyWords);

          if ((userDialogForm1.ShowDialog() == DialogResult.OK) && (richTextBox1.Focused))
          {
            PasteToRichEditor(userDialogForm1.listBox1.SelectedItem.ToString(), richTextBox1, 0);
          }
          userDialogForm1.Dispose();
        }
        else
        {
          MessageBox.Show(CPDevShared.msg_c083); //"Tekst nie był edytowany";
        }
      }
    }

    /// <summary>
    /// Inserts at SelectionStart by rebuilding the whole Text, so selected text is kept and the
    /// insertion goes at its start. The caret ends paramOffset characters before the end of the
    /// insertion: with the caret at 5, Tekst " AND " (5 characters) and offset 0, it ends at 10.
    /// </summary>
    public static void PasteToRichEditor(string Tekst, RichTextBox box, int paramOffset)
    {
      int SelStart = box.SelectionStart;

      box.Text = box.Text.Insert(SelStart, Tekst);

      box.SelectionStart = SelStart + Tekst.Length - paramOffset;
    }

    private void miInsertOperator_Click(object sender, EventArgs e)
    {
      if (this.CanEditContent())
      {
        if (richTextBox1.Focused)
        {
          UserDialogForm userDialogForm1 = new UserDialogForm();

          userDialogForm1.Text = CPDevShared.msg_c084; // "Operator";

          userDialogForm1.label1.Text = CPDevShared.msg_c085; // "Wybierz operator z listy";

          // The five word operators are listed first, followed by the entries of STOperators.
          userDialogForm1.listBox1.Items.AddRange(new string[] { "AND", "OR", "XOR", "MOD", "NOT" });

          userDialogForm1.listBox1.Items.AddRange(STCharConsts.STOperators);

          if ((userDialogForm1.ShowDialog() == DialogResult.OK) && (richTextBox1.Focused))
          {
            // The chosen operator is wrapped in one space on each side before insertion.
            PasteToRichEditor(string.Format(" {0} ", userDialogForm1.listBox1.SelectedItem.ToString()), richTextBox1, 0);
          }
          userDialogForm1.Dispose();
        }
        else
        {
          MessageBox.Show(CPDevShared.msg_c083); //"Tekst nie był edytowany";
        }
      }
    }

    private void miInsertFunction_Click(object sender, EventArgs e)
    {
      if (this.CanEditContent())
      {
        if (richTextBox1.Focused)
        {
          MessageBox.Show(CPDevShared.msg_d000 /*"Ta opcja jeszcze nie jest dostępna"*/, CPDevShared.msg_d001 /*"Informacja"*/,
            MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }
        else
        {
          MessageBox.Show(CPDevShared.msg_c083); //"Tekst nie był edytowany";
        }
      }
    }

    /// <summary>
    /// Edit state is kept only in the text box's own Modified flag.
    /// </summary>
    public override bool Modified
    {
      get
      {
        return this.richTextBox1.Modified;
      }

      set
      {
        this.richTextBox1.Modified = value;
      }
    }

    public override void DoPrintCurrentDocumentEx(bool ShowSelectPrinterDialog, PrinterSettings ps, PrintDocument pdoc)
    {
      MessageBox.Show(CPDevShared.msg_a116, ConfigManager.ConfigManager.ROM.gCPDevRootConstFriendlyName,
        MessageBoxButtons.OK, MessageBoxIcon.Asterisk);

    }

    /// <summary>
    /// Creates the provider once and returns the same object afterwards. It registers this class by
    /// full type name, with a null module name, a fixed editor GUID and the ST language.
    /// </summary>
    public static CPDevLangEditorCompiler GetEditorProvider()
    {
      if (fEditorProvider == null)
      {
        fEditorProvider = new CPDevLangEditorCompiler();

        fEditorProvider.EditorAssemblyClassName = typeof(SimpleSTEditor).FullName;

        fEditorProvider.EditorAssemblyModuleName = null;       // This File

        fEditorProvider.CPDevEditorGUID = "PAL1131.ST-I0";

        fEditorProvider.SupportedLanguageID = PLCLanguagesID.ST;

        // Takes the first '|'-separated entry: "A|B" gives "A".
        fEditorProvider.DisplayName = CPDevShared.ConfigEditorNames.Split('|')[0];

      }
      return fEditorProvider;
    }

    /// <summary>
    /// ContentType 1, 2 and 3 set the window title from the project and element names and, for a
    /// new element, load a starting template into the text box; any other value changes neither.
    /// </summary>
    public override bool SetupContent(int LanguageCode, string ProjectName, string ContentName, int ContentType, bool NewElement)
    {
      switch (ContentType)
      {
        case 1: // program

          this.Text = string.Format(CPDevShared.msg_a017, string.Format("{0}.{1}", ProjectName, ContentName));


          if (NewElement)
          {
            this.richTextBox1.Text = InitialCodeValues.PrepareInitialProgramCode(ContentName);
          }

          break;


        case 2: // function
          this.Text = string.Format(CPDevShared.msg_a018, string.Format("{0}.{1}", ProjectName, ContentName));

          if (NewElement)
          {
            this.richTextBox1.Text = InitialCodeValues.PrepareInitialFunctionCode(ContentName);
          }

          break;


        case 3: // function block
          this.Text = string.Format(CPDevShared.msg_a019, string.Format("{0}.{1}", ProjectName, ContentName));

          if (NewElement)
          {
            this.richTextBox1.Text = InitialCodeValues.PrepareInitialFunBlockCode(ContentName);
          }

          break;
      }

      // Returns true only for the ST language code, but the title and template above are applied
      // whatever the code is.
      return (LanguageCode == (int)LanguageIDs.LANGUAGE_ID_ST);
    }

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
    protected override void Dispose(bool disposing)
    {
      // Releases the designer component container only when disposing from managed code.
      if (disposing && (components != null))
        components.Dispose();

      base.Dispose(disposing);
    }

    #region Windows Form Designer generated code

    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      this.tabControl1 = new System.Windows.Forms.TabControl();
      this.tpSTCodeView = new System.Windows.Forms.TabPage();
      this.webBrowser1 = new System.Windows.Forms.WebBrowser();
      this.tpSTCodeEdit = new System.Windows.Forms.TabPage();
      this.richTextBox1 = new System.Windows.Forms.RichTextBox();
      this.WindowMenu = new System.Windows.Forms.MenuStrip();
      this.wstawToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
      this.miInsertKeyword = new System.Windows.Forms.ToolStripMenuItem();
      this.typToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
      this.nowaDeklaracjaToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
      this.toolStripSeparator22 = new System.Windows.Forms.ToolStripSeparator();
      this.miInsertOperator = new System.Windows.Forms.ToolStripMenuItem();
      this.operandToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
      this.miInsertFunction = new System.Windows.Forms.ToolStripMenuItem();
      this.blokFunkcjonalnyToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
      this.tabControl1.SuspendLayout();
      this.tpSTCodeView.SuspendLayout();
      this.tpSTCodeEdit.SuspendLayout();
      this.WindowMenu.SuspendLayout();
      this.SuspendLayout();
      // 
      // tabControl1
      // 
      this.tabControl1.Alignment = System.Windows.Forms.TabAlignment.Bottom;
      this.tabControl1.Controls.Add(this.tpSTCodeView);
      this.tabControl1.Controls.Add(this.tpSTCodeEdit);
      this.tabControl1.Dock = System.Windows.Forms.DockStyle.Fill;
      this.tabControl1.Location = new System.Drawing.Point(0, 0);
      this.tabControl1.Name = "tabControl1";
      this.tabControl1.SelectedIndex = 0;
      this.tabControl1.Size = new System.Drawing.Size(631, 462);
      this.tabControl1.TabIndex = 0;
      // 
      // tpSTCodeView
      // 
      this.tpSTCodeView.Controls.Add(this.webBrowser1);
      this.tpSTCodeView.Location = new System.Drawing.Point(4, 4);
      this.tpSTCodeView.Name = "tpSTCodeView";
      this.tpSTCodeView.Padding = new System.Windows.Forms.Padding(3);
      this.tpSTCodeView.Size = new System.Drawing.Size(623, 436);
      this.tpSTCodeView.TabIndex = 0;
      this.tpSTCodeView.Text = "Podgląd";
      this.tpSTCodeView.UseVisualStyleBackColor = true;
      // 
      // webBrowser1
      // 
      this.webBrowser1.Dock = System.Windows.Forms.DockStyle.Fill;
      this.webBrowser1.Location = new System.Drawing.Point(3, 3);
      this.webBrowser1.MinimumSize = new System.Drawing.Size(20, 20);
      this.webBrowser1.Name = "webBrowser1";
      this.webBrowser1.Size = new System.Drawing.Size(617, 430);
      this.webBrowser1.TabIndex = 0;
      // 
      // tpSTCodeEdit
      // 
      this.tpSTCodeEdit.Controls.Add(this.richTextBox1);
      this.tpSTCodeEdit.Location = new System.Drawing.Point(4, 4);
      this.tpSTCodeEdit.Name = "tpSTCodeEdit";
      this.tpSTCodeEdit.Padding = new System.Windows.Forms.Padding(3);
      this.tpSTCodeEdit.Size = new System.Drawing.Size(623, 436);
      this.tpSTCodeEdit.TabIndex = 1;
      this.tpSTCodeEdit.Text = "Edycja";
      this.tpSTCodeEdit.UseVisualStyleBackColor = true;
      // 
      // richTextBox1
      // 
      this.richTextBox1.AcceptsTab = true;
      this.richTextBox1.AutoWordSelection = true;
      this.richTextBox1.DetectUrls = false;
      this.richTextBox1.Dock = System.Windows.Forms.DockStyle.Fill;
      this.richTextBox1.Font = new System.Drawing.Font("Courier New", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
      this.richTextBox1.Location = new System.Drawing.Point(3, 3);
      this.richTextBox1.Name = "richTextBox1";
      this.richTextBox1.Size = new System.Drawing.Size(617, 430);
      this.richTextBox1.TabIndex = 0;
      this.richTextBox1.Text = "";
      this.richTextBox1.WordWrap = false;
      // 
      // WindowMenu
      // 
      this.WindowMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.wstawToolStripMenuItem1});
      this.WindowMenu.Location = new System.Drawing.Point(0, 0);
      this.WindowMenu.Name = "WindowMenu";
      this.WindowMenu.Size = new System.Drawing.Size(631, 24);
      this.WindowMenu.TabIndex = 2;
      this.WindowMenu.Text = "P&rojekt";
      this.WindowMenu.Visible = false;
      // 
      // wstawToolStripMenuItem1
      // 
      this.wstawToolStripMenuItem1.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.miInsertKeyword,
            this.typToolStripMenuItem1,
            this.nowaDeklaracjaToolStripMenuItem1,
            this.toolStripSeparator22,
            this.miInsertOperator,
            this.operandToolStripMenuItem1,
            this.miInsertFunction,
            this.blokFunkcjonalnyToolStripMenuItem1});
      this.wstawToolStripMenuItem1.MergeAction = System.Windows.Forms.MergeAction.Insert;
      this.wstawToolStripMenuItem1.MergeIndex = 4;
      this.wstawToolStripMenuItem1.Name = "wstawToolStripMenuItem1";
      this.wstawToolStripMenuItem1.Size = new System.Drawing.Size(52, 20);
      this.wstawToolStripMenuItem1.Text = "Ws&taw";
      this.wstawToolStripMenuItem1.ToolTipText = "Wykonuje operacje na tekscie";
      // 
      // miInsertKeyword
      // 
      this.miInsertKeyword.Name = "miInsertKeyword";
      this.miInsertKeyword.Size = new System.Drawing.Size(168, 22);
      this.miInsertKeyword.Text = "Słowo kluczowe";
      this.miInsertKeyword.ToolTipText = "Wstawia wybrane słowo kluczowe";
      this.miInsertKeyword.Click += new System.EventHandler(this.miInsertKeywordClick);
      // 
      // typToolStripMenuItem1
      // 
      this.typToolStripMenuItem1.Enabled = false;
      this.typToolStripMenuItem1.Name = "typToolStripMenuItem1";
      this.typToolStripMenuItem1.Size = new System.Drawing.Size(168, 22);
      this.typToolStripMenuItem1.Text = "Typ";
      this.typToolStripMenuItem1.ToolTipText = "Wstawia deklarację typu";
      // 
      // nowaDeklaracjaToolStripMenuItem1
      // 
      this.nowaDeklaracjaToolStripMenuItem1.Enabled = false;
      this.nowaDeklaracjaToolStripMenuItem1.Name = "nowaDeklaracjaToolStripMenuItem1";
      this.nowaDeklaracjaToolStripMenuItem1.Size = new System.Drawing.Size(168, 22);
      this.nowaDeklaracjaToolStripMenuItem1.Text = "Nowa deklaracja";
      this.nowaDeklaracjaToolStripMenuItem1.ToolTipText = "Deklaruje nową zmienną, obiekt, stałą ...";
      // 
      // toolStripSeparator22
      // 
      this.toolStripSeparator22.Name = "toolStripSeparator22";
      this.toolStripSeparator22.Size = new System.Drawing.Size(165, 6);
      // 
      // miInsertOperator
      // 
      this.miInsertOperator.Name = "miInsertOperator";
      this.miInsertOperator.Size = new System.Drawing.Size(168, 22);
      this.miInsertOperator.Text = "Operator";
      this.miInsertOperator.ToolTipText = "Wstawia wybrany operator";
      this.miInsertOperator.Click += new System.EventHandler(this.miInsertOperator_Click);
      // 
      // operandToolStripMenuItem1
      // 
      this.operandToolStripMenuItem1.Enabled = false;
      this.operandToolStripMenuItem1.Name = "operandToolStripMenuItem1";
      this.operandToolStripMenuItem1.Size = new System.Drawing.Size(168, 22);
      this.operandToolStripMenuItem1.Text = "Operand";
      // 
      // miInsertFunction
      // 
      this.miInsertFunction.Name = "miInsertFunction";
      this.miInsertFunction.Size = new System.Drawing.Size(168, 22);
      this.miInsertFunction.Text = "Funkcja";
      this.miInsertFunction.ToolTipText = "Wstawia wywołanie wybranej funkcji";
      this.miInsertFunction.Click += new System.EventHandler(this.miInsertFunction_Click);
      // 
      // blokFunkcjonalnyToolStripMenuItem1
      // 
      this.blokFunkcjonalnyToolStripMenuItem1.Enabled = false;
      this.blokFunkcjonalnyToolStripMenuItem1.Name = "blokFunkcjonalnyToolStripMenuItem1";
      this.blokFunkcjonalnyToolStripMenuItem1.Size = new System.Drawing.Size(168, 22);
      this.blokFunkcjonalnyToolStripMenuItem1.Text = "Blok funkcjonalny";
      this.blokFunkcjonalnyToolStripMenuItem1.ToolTipText = "Wstawia wywołanie wybranego bloku funkcjonalnego";
      // 
      // SimpleSTEditor
      // 
      this.ClientSize = new System.Drawing.Size(631, 462);
      this.Controls.Add(this.WindowMenu);
      this.Controls.Add(this.tabControl1);
      this.Name = "SimpleSTEditor";
      this.Load += new System.EventHandler(this.STEditor_Load);
      this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.STEditor_FormClosed);
      this.tabControl1.ResumeLayout(false);
      this.tpSTCodeView.ResumeLayout(false);
      this.tpSTCodeEdit.ResumeLayout(false);
      this.WindowMenu.ResumeLayout(false);
      this.WindowMenu.PerformLayout();
      this.ResumeLayout(false);
      this.PerformLayout();

    }

    #endregion

    private TabControl tabControl1;
    private TabPage tpSTCodeView;
    private TabPage tpSTCodeEdit;
    /// <summary>
    /// Shows the temp HTML file, or a blank page set directly by ClearAllDataInForm.
    /// </summary>
    private WebBrowser webBrowser1;
    /// <summary>
    /// Holds the editable code; its Modified flag is the form's Modified property.
    /// </summary>
    private RichTextBox richTextBox1;
    private MenuStrip WindowMenu;
    private ToolStripMenuItem wstawToolStripMenuItem1;
    private ToolStripMenuItem miInsertKeyword;
    private ToolStripMenuItem typToolStripMenuItem1;
    private ToolStripMenuItem nowaDeklaracjaToolStripMenuItem1;
    private ToolStripSeparator toolStripSeparator22;
    private ToolStripMenuItem miInsertOperator;
    private ToolStripMenuItem operandToolStripMenuItem1;
    private ToolStripMenuItem miInsertFunction;
    private ToolStripMenuItem blokFunkcjonalnyToolStripMenuItem1;
  }
}
