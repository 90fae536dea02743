/*
 * Edits one Structured Text element of a project in a form split into two panes: variable
 * declarations above and code body below. Each pane has a view page, a web browser showing
 * syntax-coloured HTML written to its own temporary file, and an edit page holding a rich text
 * box. LoadDataFromMaster tokenizes the element's text, splits it into the two boxes and renders
 * both previews. LockContents switches between view and edit pages, and when it locks it writes
 * the joined text back through StoreDataToMaster. The form starts locked, and both temporary files
 * are deleted when it closes.
 */
using System;
using System.Windows.Forms;
using System.IO;
using CPDev.STComp04;
using CPDev.STComp05;
using CPDev.CPD_Objects;
using CPDev.ConfigManager;
using CPDev.Public;
using STUtils = CPDev.STComp05.STUtils;

namespace CPDev
{
    /// <summary>
    /// MDI child editor bound to an STIdentificator through DisplayElement, with MasterProject as
    /// its owning project.
    /// </summary>
    public class STEditor : CPDIChild
    {
        /// <summary>
        /// Absolute temp-file paths of the two HTML previews; GenerateHtmlSTText overwrites them
        /// and the browsers reload them by navigating again.
        /// </summary>
        string LocalVarHTMLFileName;
        string LocalCodeHTMLFileName;
        /// <summary>
        /// File URLs of the preview files, built once in the constructor and reused by every
        /// refresh.
        /// </summary>
        string NavigateVarURL;
        string NavigateCodeURL;
        /// <summary>
        /// When true, leaving an edit page refreshes only that page's preview.
        /// </summary>
        bool PartialUpdate;
        
        public CPD_Project MasterDocument;
        public CPD_Objs ShowingElement;
        /// <summary>
        /// Reports a change if either box changed; assigning a value sets both boxes' flags.
        /// </summary>
        public override bool Modified { get { return richTextBox1.Modified || richTextBox2.Modified; } set { richTextBox1.Modified = richTextBox2.Modified = value; } }
        
        public STEditor()
        {
            InitializeComponent();
            // Starts in view mode, matching STEditor_Load, which removes both edit pages.
            IsContentLocked = true;
    		//
			// prepare dynamic html files to display .ST
    		//
            LocalVarHTMLFileName = Program.MakeFileName(Path.GetTempPath(), "dvar$"+Guid.NewGuid().ToString("N")+".html");
            NavigateVarURL = "file://"+LocalVarHTMLFileName.Replace(':','|');
            LocalCodeHTMLFileName = Program.MakeFileName(Path.GetTempPath(), "dcode$"+Guid.NewGuid().ToString("N")+".html");
            NavigateCodeURL = "file://"+LocalCodeHTMLFileName.Replace(':','|');
            // Must run after both file names are set, because it writes to those files.
            UserIntializeComponents();
        }

        /// <summary>
        /// Wires hover hints on the insert menu to the main form's status bar, then writes a blank
        /// white page to each preview file and points each browser at it, so later refreshes only
        /// rewrite and re-navigate.
        /// </summary>
        public void UserIntializeComponents()
        {
            wstawToolStripMenuItem1.MouseEnter += Program.MainForm.SetToolStatusHint;
            miInsertKeyword.MouseEnter += Program.MainForm.SetToolStatusHint;
            typToolStripMenuItem1.MouseEnter += Program.MainForm.SetToolStatusHint;
            nowaDeklaracjaToolStripMenuItem1.MouseEnter += Program.MainForm.SetToolStatusHint;
            miInsertOperator.MouseEnter += Program.MainForm.SetToolStatusHint;
            operandToolStripMenuItem1.MouseEnter += Program.MainForm.SetToolStatusHint;
            miInsertFunction.MouseEnter += Program.MainForm.SetToolStatusHint;
            blokFunkcjonalnyToolStripMenuItem1.MouseEnter += Program.MainForm.SetToolStatusHint;
            wstawToolStripMenuItem1.MouseLeave += Program.MainForm.ClearBottomHint;
            miInsertKeyword.MouseLeave += Program.MainForm.ClearBottomHint;
            typToolStripMenuItem1.MouseLeave += Program.MainForm.ClearBottomHint;
            nowaDeklaracjaToolStripMenuItem1.MouseLeave += Program.MainForm.ClearBottomHint;
            miInsertOperator.MouseLeave += Program.MainForm.ClearBottomHint;
            operandToolStripMenuItem1.MouseLeave += Program.MainForm.ClearBottomHint;
            miInsertFunction.MouseLeave += Program.MainForm.ClearBottomHint;
            blokFunkcjonalnyToolStripMenuItem1.MouseLeave += Program.MainForm.ClearBottomHint;
            StreamWriter file1 = new StreamWriter(LocalVarHTMLFileName);
            file1.Write("<html><body bgcolor=\"#FFFFFF\"></body></html>");
            file1.Close();
            webBrowser1.Navigate(NavigateVarURL);
            StreamWriter file2 = new StreamWriter(LocalCodeHTMLFileName);
            file2.Write("<html><body bgcolor=\"#FFFFFF\"></body></html>");
            file2.Close();
            webBrowser2.Navigate(NavigateCodeURL);
        }

        void STEditor_Load(object sender, EventArgs e)
        {
    	    // The edit pages are taken out at load and re-added by LockContents(false); tab pages
    	    // are kept as fields so they can be swapped in and out.
    	    tabControl1.TabPages.Remove(tpSTVarEdit);
    	    tabControl2.TabPages.Remove(tpSTCodeEdit);
    	    LoadLanguageStrings();
        }

    	/// <summary>
    	/// Also sets text on edit pages that may currently be detached, so they show the right
    	/// language when re-added.
    	/// </summary>
    	public override void LoadLanguageStrings()
    	{
    	    base.LoadLanguageStrings();
            tpSTVarView.Text = CPDevShared.msg_c088;
    		tpSTVarEdit.Text = CPDevShared.msg_c089;
            tpSTCodeView.Text = CPDevShared.msg_c088;
    		WindowMenu.Text = CPDevShared.msg_c090;
    		wstawToolStripMenuItem1.Text = CPDevShared.msg_c091;
    		wstawToolStripMenuItem1.ToolTipText = CPDevShared.msg_c092;
    		miInsertKeyword.Text = CPDevShared.msg_c093;
    		miInsertKeyword.ToolTipText = CPDevShared.msg_c094;
    		typToolStripMenuItem1.Text = CPDevShared.msg_c041;
    		typToolStripMenuItem1.ToolTipText = CPDevShared.msg_c096;
    		nowaDeklaracjaToolStripMenuItem1.Text = CPDevShared.msg_c097;
    		nowaDeklaracjaToolStripMenuItem1.ToolTipText = CPDevShared.msg_c098;
    		miInsertOperator.Text = CPDevShared.msg_c099;
    		miInsertOperator.ToolTipText = CPDevShared.msg_c100;
    		operandToolStripMenuItem1.Text = CPDevShared.msg_c101;
            miInsertFunction.Text = CPDevShared.msg_c102;
    		miInsertFunction.ToolTipText = CPDevShared.msg_c103;
    		blokFunkcjonalnyToolStripMenuItem1.Text = CPDevShared.msg_c104;
    		blokFunkcjonalnyToolStripMenuItem1.ToolTipText = CPDevShared.msg_c105;
    		tpSTCodeEdit.Text = CPDevShared.msg_c089;
    	}
    	
        /// <summary>
        /// Blanks the browsers through DocumentText without touching the temp files; the next
        /// ColorizeItems rewrites those files and navigates back to them.
        /// </summary>
        public void ClearAllDataInForm()
        {
            webBrowser1.DocumentText = "<html><body bgcolor=\"#FFFFFF\"></body></html>";
            webBrowser2.DocumentText = "<html><body bgcolor=\"#FFFFFF\"></body></html>";
            richTextBox1.Text = "";
            richTextBox2.Text = "";
        }
        		
        
        /// <summary>
        /// Tokenizes the text as a Partial stream, since each box holds only a fragment, turns the
        /// tokens into coloured HTML and overwrites the file as UTF-8.
        /// </summary>
        public void GenerateHtmlSTText(string ST, string Fname)
        {
            TokenList tokens = new STTokenizer().TokenizeSTStream(ST.ToCharArray(), STTokenizer.TokStreamType.Partial);
            System.Text.StringBuilder HtmlCode;
            STUtils.ProduceHTMLStream(tokens, true, out HtmlCode);
            StreamWriter file1 = new StreamWriter(Fname,false,System.Text.Encoding.UTF8);
            file1.Write(HtmlCode.ToString());
            file1.Close();
        }
        
        /// <summary>
        /// Rebuilds both previews from the current box contents; re-navigating is what makes each
        /// browser reload the rewritten file.
        /// </summary>
        public void ColorizeItems()
        {
            GenerateHtmlSTText(richTextBox1.Text, LocalVarHTMLFileName);
            webBrowser1.Navigate(NavigateVarURL);
            GenerateHtmlSTText(richTextBox2.Text, LocalCodeHTMLFileName);
            webBrowser2.Navigate(NavigateCodeURL);
        }
        
        /// <summary>
        /// Joins declarations and code back into the element's single text, inserting CRLF only
        /// when missing. Example: "VAR x:INT; END_VAR" plus "x:=1;" becomes "VAR x:INT;
        /// END_VAR\r\nx:=1;". Any other kind of element is left unchanged, but the base store still
        /// runs.
        /// </summary>
        public override bool StoreDataToMaster()
        {
            MasterDocument = MasterProject as CPD_Project;
            ShowingElement = DisplayElement as STIdentificator;
            if (ShowingElement!=null && ShowingElement is STIdentificator)
            {
                STIdentificator CurFunction = ShowingElement as STIdentificator;
                CurFunction.PhysCodeKbd = richTextBox1.Text;
                if (!CurFunction.PhysCodeKbd.EndsWith("\r\n"))
                    CurFunction.PhysCodeKbd += "\r\n";
                CurFunction.PhysCodeKbd += richTextBox2.Text;
            }
            return base.StoreDataToMaster();
        }

        /// <summary>
        /// Tokenizes the whole stored text as a StandAlone stream and splits it into declaration
        /// and implementation tokens. If no split is found, all text goes to the code box and the
        /// declaration box stays empty. Without a project or default tokenizer both boxes stay
        /// empty, yet it still returns true. It returns false only when the element is not an
        /// STIdentificator.
        /// </summary>
        public override bool LoadDataFromMaster()
        {
            MasterDocument = MasterProject as CPD_Project;
            ShowingElement = DisplayElement as STIdentificator;
            ClearAllDataInForm();
            if (ShowingElement!=null && ShowingElement is STIdentificator)
            {
                STIdentificator CurFunction = ShowingElement as STIdentificator;
                if ((MasterDocument!=null)&&(MDIForm.DefaultTokenizer!=null))
                {
                    TokenList FullST = MDIForm.DefaultTokenizer.TokenizeSTStream(CurFunction.PhysCodeKbd.ToCharArray(), STTokenizer.TokStreamType.StandAlone);
                    TokenList VarDeclsTokens, CodeTokens;
                    bool DidSplit = STUtils.SplitTokensToDeclImpl(FullST, MDIForm.DefaultTokenizer.TokenizerOptions, out VarDeclsTokens, out CodeTokens);
                    if (DidSplit)
                    {
                        richTextBox1.Text = VarDeclsTokens.ToTextStr(false);
                        richTextBox2.Text = CodeTokens.ToTextStr(false);
                    }
                    else
                        richTextBox2.Text = FullST.ToTextStr(false);
                }
                ColorizeItems();
                return true;
            }
            return false;
        }

        public override void LockContents(bool Lock_Unlock)
        {
              // The base call runs first, and only then are the pages swapped.
              base.LockContents(Lock_Unlock);
            if (Lock_Unlock)
            {
                // Locking commits the edits to the element and regenerates both previews before
                // the edit pages disappear.
                StoreDataToMaster();
                ColorizeItems();
                // lokuj
                if (!tabControl1.TabPages.Contains(tpSTVarView)) tabControl1.TabPages.Add(tpSTVarView);
                tabControl1.TabPages.Remove(tpSTVarEdit);
                if (!tabControl2.TabPages.Contains(tpSTCodeView)) tabControl2.TabPages.Add(tpSTCodeView);
                tabControl2.TabPages.Remove(tpSTCodeEdit);
            }
            else
            {
                // otwórz blokadê
                if (!tabControl1.TabPages.Contains(tpSTVarEdit)) tabControl1.TabPages.Add(tpSTVarEdit);
                if (!tabControl2.TabPages.Contains(tpSTCodeEdit)) tabControl2.TabPages.Add(tpSTCodeEdit);
                tabControl1.TabPages.Remove(tpSTVarView);
                tabControl2.TabPages.Remove(tpSTCodeView);
            }
            // Mono shows a re-added page only when the selection changes
            tabControl1.SelectedIndex = tabControl2.SelectedIndex = -1;
            tabControl1.SelectedIndex = tabControl2.SelectedIndex = 0;
        }

        /// <summary>
        /// Refreshes just the declaration preview when focus leaves its edit page.
        /// </summary>
        void tpSTVarEdit_Leave(object sender, EventArgs e)
        {
            if (PartialUpdate)
            {
                GenerateHtmlSTText(richTextBox1.Text, LocalVarHTMLFileName);
                webBrowser1.Navigate(NavigateVarURL);
            }
        }
        
        /// <summary>
        /// Each file gets its own try, so a failure on the code preview does not stop deletion of
        /// the declaration preview. An IOException is reported as a warning naming the file,
        /// followed by an info message with the exception text.
        /// </summary>
        void STEditor_FormClosed(object sender, FormClosedEventArgs e)
        {
            try {File.Delete(LocalCodeHTMLFileName);}
              catch (IOException er)
              {
                Program.MainForm.ReportMessage(new MessageNotifier(MessageNotifier.mnType.Warning, string.Format(CPDevShared.msg_c079, LocalCodeHTMLFileName)));
                Program.MainForm.ReportMessage(new MessageNotifier(MessageNotifier.mnType.Info, string.Format(CPDevShared.msg_c080, er.Message)));
              }
            try {File.Delete(LocalVarHTMLFileName);}
              catch (IOException er)
              {
                Program.MainForm.ReportMessage(new MessageNotifier(MessageNotifier.mnType.Warning, string.Format(CPDevShared.msg_c079, LocalVarHTMLFileName)));
                Program.MainForm.ReportMessage(new MessageNotifier(MessageNotifier.mnType.Info, string.Format(CPDevShared.msg_c080, er.Message)));
              }
        }
        
        /// <summary>
        /// Counterpart of tpSTVarEdit_Leave for the code pane.
        /// </summary>
        void tpSTCodeEdit_Leave(object sender, EventArgs e)
        {
            if (PartialUpdate)
            {
                GenerateHtmlSTText(richTextBox2.Text, LocalCodeHTMLFileName);
                webBrowser2.Navigate(NavigateCodeURL);
            }
        }
        
        /// <summary>
        /// Works only when editing is allowed and one of the two boxes has focus; otherwise it
        /// shows a message. The chosen keyword is inserted at the caret of whichever box has focus
        /// after the dialog closes.
        /// </summary>
        void miInsertKeywordClick(object sender, EventArgs e)
        {
            if (CanEditContent())
            {
                if (richTextBox1.Focused || richTextBox2.Focused)
                {
                    UserDialogForm dlg = new UserDialogForm();
                    dlg.Text=CPDevShared.msg_c081;
                    dlg.label1.Text=CPDevShared.msg_c082;
                    dlg.listBox1.Items.AddRange(STCharConsts.STKeyWords);
                    if (dlg.ShowDialog()==DialogResult.OK)
                    {
                        if (richTextBox1.Focused)
                            PasteToRichEditor(dlg.listBox1.SelectedItem.ToString(), richTextBox1,0);
                        if (richTextBox2.Focused)
                            PasteToRichEditor(dlg.listBox1.SelectedItem.ToString(), richTextBox2,0);
                   }
                    dlg.Dispose();
               }
               else MessageBox.Show(CPDevShared.msg_c083);
            }
        }
        
        /// <summary>
        /// Inserts at the caret by replacing the whole Text, so any selected text stays in place.
        /// The caret ends paramOffset characters before the end of the insert: "ab" with the caret
        /// at 1 and "IF" gives "aIFb" with the caret at 3, or at 2 when paramOffset is 1.
        /// </summary>
        public static void PasteToRichEditor(string Tekst, RichTextBox box, int paramOffset)
        {
            int x = box.SelectionStart;
            box.Text = box.Text.Insert(x, Tekst);
            box.SelectionStart = x+Tekst.Length-paramOffset;
        }
        
        
        /// <summary>
        /// The list holds the five word operators followed by the symbolic ones. The choice is
        /// padded with spaces, so "AND" inserts " AND ", keeping it apart from neighbouring
        /// identifiers.
        /// </summary>
        void miInsertOperator_Click(object sender, EventArgs e)
        {
            if (CanEditContent())
            {
                if (richTextBox1.Focused || richTextBox2.Focused)
                {
                    UserDialogForm dlg = new UserDialogForm();
                    dlg.Text=CPDevShared.msg_c084;
                    dlg.label1.Text=CPDevShared.msg_c085;
                    dlg.listBox1.Items.AddRange(new string[] {"AND", "OR", "XOR", "MOD", "NOT"});
                    dlg.listBox1.Items.AddRange(STCharConsts.STOperators);
                    if (dlg.ShowDialog()==DialogResult.OK)
                    {
                        if (richTextBox1.Focused)
                            PasteToRichEditor(" "+dlg.listBox1.SelectedItem.ToString()+" ", richTextBox1,0);
                        if (richTextBox2.Focused)
                            PasteToRichEditor(" "+dlg.listBox1.SelectedItem.ToString()+" ", richTextBox2,0);
                   }
                    dlg.Dispose();
               }
               else MessageBox.Show(CPDevShared.msg_c083);
            }
        }
        
        /// <summary>
        /// Shows a warning box and inserts nothing; the dialog is created and disposed without
        /// being displayed.
        /// </summary>
        void miInsertFunction_Click(object sender, EventArgs e)
        {
            if (CanEditContent())
            {
                if (richTextBox1.Focused || richTextBox2.Focused)
                {
                    UserDialogForm dlg = new UserDialogForm();
                    dlg.Text=CPDevShared.msg_c086;
                    dlg.label1.Text=CPDevShared.msg_c087;
                    MessageBox.Show(CPDevShared.msg_d000,CPDevShared.msg_d001,MessageBoxButtons.OK,MessageBoxIcon.Warning);
                    dlg.Dispose();
                }
                else MessageBox.Show(CPDevShared.msg_c083);
            }
        }
        
        /// <summary>
        /// Ignores the printer arguments and only shows an information message.
        /// </summary>
        public override void DoPrintCurrentDocumentEx(bool ShowSelectPrinterDialog, System.Drawing.Printing.PrinterSettings ps, System.Drawing.Printing.PrintDocument pdoc)
        {
          MessageBox.Show(CPDevShared.msg_a116, ConfigManager.ConfigManager.ROM.gCPDevRootConstFriendlyName, MessageBoxButtons.OK, MessageBoxIcon.Information);
        }
        /// <summary>
        /// Single descriptor shared by all editors, created on first request.
        /// </summary>
        static CPDevLangEditorCompiler fEditorProvider;
        /// <summary>
        /// Registers this form's class name, its identifier string and the ST language ID. The
        /// display name is the second '|'-separated field of ConfigEditorNames.
        /// </summary>
        public static CPDevLangEditorCompiler GetEditorProvider()
        {
            if (fEditorProvider == null)
            {
                fEditorProvider = new CPDevLangEditorCompiler();
                fEditorProvider.EditorAssemblyClassName = typeof(STEditor).FullName;
                fEditorProvider.EditorAssemblyModuleName = null;
                fEditorProvider.CPDevEditorGUID = "GALROLIN.ST-I1";
                fEditorProvider.SupportedLanguageID = PLCLanguagesID.ST;
                fEditorProvider.DisplayName = CPDevShared.ConfigEditorNames.Split('|')[1];
            }
            return fEditorProvider;
        }

        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Releases the designer container when one exists, then lets the base form dispose its
        /// controls.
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
        /// Builds a horizontal split with declaration tabs on top (208 px) and code tabs below.
        /// Each tab control holds a browser view page and a rich-text edit page. The hidden
        /// WindowMenu sits on the code view page as MainMenuStrip, and its Insert item merges at
        /// index 4. The Type, New declaration, Operand and Function block items are disabled and
        /// have no handlers.
        /// </summary>
        private void InitializeComponent()
        {
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.tabControl1 = new System.Windows.Forms.TabControl();
            this.tpSTVarView = new System.Windows.Forms.TabPage();
            this.webBrowser1 = new System.Windows.Forms.WebBrowser();
            this.tpSTVarEdit = new System.Windows.Forms.TabPage();
            this.richTextBox1 = new System.Windows.Forms.RichTextBox();
            this.tabControl2 = new System.Windows.Forms.TabControl();
            this.tpSTCodeView = new System.Windows.Forms.TabPage();
            this.webBrowser2 = new System.Windows.Forms.WebBrowser();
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
            this.tpSTCodeEdit = new System.Windows.Forms.TabPage();
            this.richTextBox2 = new System.Windows.Forms.RichTextBox();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.tabControl1.SuspendLayout();
            this.tpSTVarView.SuspendLayout();
            this.tpSTVarEdit.SuspendLayout();
            this.tabControl2.SuspendLayout();
            this.tpSTCodeView.SuspendLayout();
            this.WindowMenu.SuspendLayout();
            this.tpSTCodeEdit.SuspendLayout();
            this.SuspendLayout();
            // 
            // splitContainer1
            // 
            this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer1.Location = new System.Drawing.Point(0, 0);
            this.splitContainer1.Name = "splitContainer1";
            this.splitContainer1.Orientation = System.Windows.Forms.Orientation.Horizontal;
            this.splitContainer1.Panel1.Controls.Add(this.tabControl1);
            this.splitContainer1.Panel2.Controls.Add(this.tabControl2);
            this.splitContainer1.Size = new System.Drawing.Size(631, 462);
            this.splitContainer1.SplitterDistance = 208;
            this.splitContainer1.TabIndex = 0;
            // 
            // tabControl1
            // 
            this.tabControl1.Alignment = System.Windows.Forms.TabAlignment.Bottom;
            this.tabControl1.Controls.Add(this.tpSTVarView);
            this.tabControl1.Controls.Add(this.tpSTVarEdit);
            this.tabControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabControl1.Location = new System.Drawing.Point(0, 0);
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            this.tabControl1.Size = new System.Drawing.Size(631, 208);
            this.tabControl1.TabIndex = 0;
            // 
            // tpSTVarView
            // 
            this.tpSTVarView.Controls.Add(this.webBrowser1);
            this.tpSTVarView.Location = new System.Drawing.Point(4, 4);
            this.tpSTVarView.Name = "tpSTVarView";
            this.tpSTVarView.Padding = new System.Windows.Forms.Padding(3);
            this.tpSTVarView.Size = new System.Drawing.Size(623, 182);
            this.tpSTVarView.TabIndex = 0;
            this.tpSTVarView.Text = "Podgl¹d";
            this.tpSTVarView.UseVisualStyleBackColor = true;
            // 
            // webBrowser1
            // 
            this.webBrowser1.AllowWebBrowserDrop = false;
            this.webBrowser1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.webBrowser1.IsWebBrowserContextMenuEnabled = false;
            this.webBrowser1.Location = new System.Drawing.Point(3, 3);
            this.webBrowser1.MinimumSize = new System.Drawing.Size(20, 20);
            this.webBrowser1.Name = "webBrowser1";
            this.webBrowser1.Size = new System.Drawing.Size(617, 176);
            this.webBrowser1.TabIndex = 0;
            this.webBrowser1.WebBrowserShortcutsEnabled = false;
            // 
            // tpSTVarEdit
            // 
            this.tpSTVarEdit.Controls.Add(this.richTextBox1);
            this.tpSTVarEdit.Location = new System.Drawing.Point(4, 4);
            this.tpSTVarEdit.Name = "tpSTVarEdit";
            this.tpSTVarEdit.Size = new System.Drawing.Size(623, 182);
            this.tpSTVarEdit.TabIndex = 2;
            this.tpSTVarEdit.Text = "Edycja";
            this.tpSTVarEdit.UseVisualStyleBackColor = true;
            this.tpSTVarEdit.Leave += new System.EventHandler(this.tpSTVarEdit_Leave);
            // 
            // richTextBox1
            // 
            this.richTextBox1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.richTextBox1.Font = new System.Drawing.Font("Courier New", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.richTextBox1.Location = new System.Drawing.Point(0, 0);
            this.richTextBox1.Name = "richTextBox1";
            this.richTextBox1.Size = new System.Drawing.Size(623, 182);
            this.richTextBox1.TabIndex = 0;
            this.richTextBox1.Text = "";
            // 
            // tabControl2
            // 
            this.tabControl2.Alignment = System.Windows.Forms.TabAlignment.Bottom;
            this.tabControl2.Controls.Add(this.tpSTCodeView);
            this.tabControl2.Controls.Add(this.tpSTCodeEdit);
            this.tabControl2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabControl2.Location = new System.Drawing.Point(0, 0);
            this.tabControl2.Name = "tabControl2";
            this.tabControl2.SelectedIndex = 0;
            this.tabControl2.Size = new System.Drawing.Size(631, 250);
            this.tabControl2.TabIndex = 0;
            // 
            // tpSTCodeView
            // 
            this.tpSTCodeView.Controls.Add(this.webBrowser2);
            this.tpSTCodeView.Controls.Add(this.WindowMenu);
            this.tpSTCodeView.Location = new System.Drawing.Point(4, 4);
            this.tpSTCodeView.Name = "tpSTCodeView";
            this.tpSTCodeView.Padding = new System.Windows.Forms.Padding(3);
            this.tpSTCodeView.Size = new System.Drawing.Size(623, 224);
            this.tpSTCodeView.TabIndex = 0;
            this.tpSTCodeView.Text = "Podgl¹d";
            this.tpSTCodeView.UseVisualStyleBackColor = true;
            // 
            // webBrowser2
            // 
            this.webBrowser2.AllowWebBrowserDrop = false;
            this.webBrowser2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.webBrowser2.IsWebBrowserContextMenuEnabled = false;
            this.webBrowser2.Location = new System.Drawing.Point(3, 3);
            this.webBrowser2.MinimumSize = new System.Drawing.Size(20, 20);
            this.webBrowser2.Name = "webBrowser2";
            this.webBrowser2.Size = new System.Drawing.Size(617, 218);
            this.webBrowser2.TabIndex = 0;
            this.webBrowser2.WebBrowserShortcutsEnabled = false;
            // 
            // WindowMenu
            // 
            this.WindowMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.wstawToolStripMenuItem1});
            this.WindowMenu.Location = new System.Drawing.Point(3, 3);
            this.WindowMenu.Name = "WindowMenu";
            this.WindowMenu.Size = new System.Drawing.Size(617, 24);
            this.WindowMenu.TabIndex = 1;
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
            this.miInsertKeyword.Text = "S³owo kluczowe";
            this.miInsertKeyword.ToolTipText = "Wstawia wybrane s³owo kluczowe";
            this.miInsertKeyword.Click += new System.EventHandler(this.miInsertKeywordClick);
            // 
            // typToolStripMenuItem1
            // 
            this.typToolStripMenuItem1.Enabled = false;
            this.typToolStripMenuItem1.Name = "typToolStripMenuItem1";
            this.typToolStripMenuItem1.Size = new System.Drawing.Size(168, 22);
            this.typToolStripMenuItem1.Text = "Typ";
            this.typToolStripMenuItem1.ToolTipText = "Wstawia deklaracjê typu";
            // 
            // nowaDeklaracjaToolStripMenuItem1
            // 
            this.nowaDeklaracjaToolStripMenuItem1.Enabled = false;
            this.nowaDeklaracjaToolStripMenuItem1.Name = "nowaDeklaracjaToolStripMenuItem1";
            this.nowaDeklaracjaToolStripMenuItem1.Size = new System.Drawing.Size(168, 22);
            this.nowaDeklaracjaToolStripMenuItem1.Text = "Nowa deklaracja";
            this.nowaDeklaracjaToolStripMenuItem1.ToolTipText = "Deklaruje now¹ zmienn¹, obiekt, sta³¹ ...";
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
            this.miInsertFunction.ToolTipText = "Wstawia wywo³anie wybranej funkcji";
            this.miInsertFunction.Click += new System.EventHandler(this.miInsertFunction_Click);
            // 
            // blokFunkcjonalnyToolStripMenuItem1
            // 
            this.blokFunkcjonalnyToolStripMenuItem1.Enabled = false;
            this.blokFunkcjonalnyToolStripMenuItem1.Name = "blokFunkcjonalnyToolStripMenuItem1";
            this.blokFunkcjonalnyToolStripMenuItem1.Size = new System.Drawing.Size(168, 22);
            this.blokFunkcjonalnyToolStripMenuItem1.Text = "Blok funkcjonalny";
            this.blokFunkcjonalnyToolStripMenuItem1.ToolTipText = "Wstawia wywo³anie wybranego bloku funkcjonalnego";
            // 
            // tpSTCodeEdit
            // 
            this.tpSTCodeEdit.Controls.Add(this.richTextBox2);
            this.tpSTCodeEdit.Location = new System.Drawing.Point(4, 4);
            this.tpSTCodeEdit.Name = "tpSTCodeEdit";
            this.tpSTCodeEdit.Padding = new System.Windows.Forms.Padding(3);
            this.tpSTCodeEdit.Size = new System.Drawing.Size(623, 224);
            this.tpSTCodeEdit.TabIndex = 1;
            this.tpSTCodeEdit.Text = "Edycja";
            this.tpSTCodeEdit.UseVisualStyleBackColor = true;
            this.tpSTCodeEdit.Leave += new System.EventHandler(this.tpSTCodeEdit_Leave);
            // 
            // richTextBox2
            // 
            this.richTextBox2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.richTextBox2.Font = new System.Drawing.Font("Courier New", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.richTextBox2.Location = new System.Drawing.Point(3, 3);
            this.richTextBox2.Name = "richTextBox2";
            this.richTextBox2.Size = new System.Drawing.Size(617, 218);
            this.richTextBox2.TabIndex = 0;
            this.richTextBox2.Text = "";
            // 
            // STEditor
            // 
            this.ClientSize = new System.Drawing.Size(631, 462);
            this.Controls.Add(this.splitContainer1);
            this.MainMenuStrip = this.WindowMenu;
            this.Name = "STEditor";
            this.Load += new System.EventHandler(this.STEditor_Load);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.STEditor_FormClosed);
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            this.splitContainer1.ResumeLayout(false);
            this.tabControl1.ResumeLayout(false);
            this.tpSTVarView.ResumeLayout(false);
            this.tpSTVarEdit.ResumeLayout(false);
            this.tabControl2.ResumeLayout(false);
            this.tpSTCodeView.ResumeLayout(false);
            this.tpSTCodeView.PerformLayout();
            this.WindowMenu.ResumeLayout(false);
            this.WindowMenu.PerformLayout();
            this.tpSTCodeEdit.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Designer-created controls. The tab pages are kept as fields because LockContents removes
        /// and re-adds them.
        /// </summary>
        private System.Windows.Forms.SplitContainer splitContainer1;
        private System.Windows.Forms.TabControl tabControl1;
        private System.Windows.Forms.TabPage tpSTVarView;
        private System.Windows.Forms.TabPage tpSTVarEdit;
        private System.Windows.Forms.WebBrowser webBrowser1;
        private System.Windows.Forms.RichTextBox richTextBox1;
        private System.Windows.Forms.TabControl tabControl2;
        private System.Windows.Forms.TabPage tpSTCodeView;
        private System.Windows.Forms.TabPage tpSTCodeEdit;
        private System.Windows.Forms.WebBrowser webBrowser2;
        private System.Windows.Forms.RichTextBox richTextBox2;
        private System.Windows.Forms.MenuStrip WindowMenu;
        private System.Windows.Forms.ToolStripMenuItem wstawToolStripMenuItem1;
        private System.Windows.Forms.ToolStripMenuItem miInsertKeyword;
        private System.Windows.Forms.ToolStripMenuItem typToolStripMenuItem1;
        private System.Windows.Forms.ToolStripMenuItem nowaDeklaracjaToolStripMenuItem1;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator22;
        private System.Windows.Forms.ToolStripMenuItem miInsertOperator;
        private System.Windows.Forms.ToolStripMenuItem operandToolStripMenuItem1;
        private System.Windows.Forms.ToolStripMenuItem miInsertFunction;
        private System.Windows.Forms.ToolStripMenuItem blokFunkcjonalnyToolStripMenuItem1;
    }
}
