namespace CPDev.Editors.ST
{
    partial class STColorized
    {
        private System.ComponentModel.IContainer components = null;

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(STColorized));
            this.panel1 = new System.Windows.Forms.Panel();
            this.axSTCPD_Editor1 = new AxSTCPD_Edit.AxSTCPD_Editor();
            this.cmEditHelper = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.miCutEditor = new System.Windows.Forms.ToolStripMenuItem();
            this.miCopyEditor = new System.Windows.Forms.ToolStripMenuItem();
            this.miPasteEditor = new System.Windows.Forms.ToolStripMenuItem();
            this.miSep0 = new System.Windows.Forms.ToolStripSeparator();
            this.miSetBookmarks = new System.Windows.Forms.ToolStripMenuItem();
            this.misBookmark0 = new System.Windows.Forms.ToolStripMenuItem();
            this.misBookmark1 = new System.Windows.Forms.ToolStripMenuItem();
            this.misBookmark2 = new System.Windows.Forms.ToolStripMenuItem();
            this.misBookmark3 = new System.Windows.Forms.ToolStripMenuItem();
            this.misBookmark4 = new System.Windows.Forms.ToolStripMenuItem();
            this.misBookmark5 = new System.Windows.Forms.ToolStripMenuItem();
            this.misBookmark6 = new System.Windows.Forms.ToolStripMenuItem();
            this.misBookmark7 = new System.Windows.Forms.ToolStripMenuItem();
            this.misBookmark8 = new System.Windows.Forms.ToolStripMenuItem();
            this.misBookmark9 = new System.Windows.Forms.ToolStripMenuItem();
            this.miGotoBookmark = new System.Windows.Forms.ToolStripMenuItem();
            this.migBookmark0 = new System.Windows.Forms.ToolStripMenuItem();
            this.migBookmark1 = new System.Windows.Forms.ToolStripMenuItem();
            this.migBookmark2 = new System.Windows.Forms.ToolStripMenuItem();
            this.migBookmark3 = new System.Windows.Forms.ToolStripMenuItem();
            this.migBookmark4 = new System.Windows.Forms.ToolStripMenuItem();
            this.migBookmark5 = new System.Windows.Forms.ToolStripMenuItem();
            this.migBookmark6 = new System.Windows.Forms.ToolStripMenuItem();
            this.migBookmark7 = new System.Windows.Forms.ToolStripMenuItem();
            this.migBookmark8 = new System.Windows.Forms.ToolStripMenuItem();
            this.migBookmark9 = new System.Windows.Forms.ToolStripMenuItem();
            this.InsertableWindowMenu = new System.Windows.Forms.MenuStrip();
            this.miInsertCustomCode = new System.Windows.Forms.ToolStripMenuItem();
            this.miInsertKeyword = new System.Windows.Forms.ToolStripMenuItem();
            this.miInsertType = new System.Windows.Forms.ToolStripMenuItem();
            this.miCodeSnipset = new System.Windows.Forms.ToolStripMenuItem();
            this.miDoAutoComplete = new System.Windows.Forms.ToolStripMenuItem();
            this.miSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.miCompleteFBCall = new System.Windows.Forms.ToolStripMenuItem();
            this.miFunctionBlockParam = new System.Windows.Forms.ToolStripMenuItem();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.axSTCPD_Editor1)).BeginInit();
            this.cmEditHelper.SuspendLayout();
            this.InsertableWindowMenu.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.axSTCPD_Editor1);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(583, 381);
            this.panel1.TabIndex = 0;
            // 
            // axSTCPD_Editor1
            // 
            this.axSTCPD_Editor1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.axSTCPD_Editor1.Location = new System.Drawing.Point(0, 0);
            this.axSTCPD_Editor1.Name = "axSTCPD_Editor1";
            this.axSTCPD_Editor1.OcxState = ((System.Windows.Forms.AxHost.State)(resources.GetObject("axSTCPD_Editor1.OcxState")));
            this.axSTCPD_Editor1.Size = new System.Drawing.Size(583, 381);
            this.axSTCPD_Editor1.TabIndex = 0;
            this.axSTCPD_Editor1.OnShowCtx += new AxSTCPD_Edit.ISTCPD_EditorEvents_OnShowCtxEventHandler(this.axSTCPD_Editor1_OnShowCtx);
            this.axSTCPD_Editor1.OnContextHelp += new AxSTCPD_Edit.ISTCPD_EditorEvents_OnContextHelpEventHandler(this.axSTCPD_Editor1_OnContextHelp);
            this.axSTCPD_Editor1.OnEditorMouseCursor += new AxSTCPD_Edit.ISTCPD_EditorEvents_OnEditorMouseCursorEventHandler(this.axSTCPD_Editor1_OnEditorMouseCursor);
            this.axSTCPD_Editor1.OnSecondClose += new System.EventHandler(this.axSTCPD_Editor1_OnSecondClose);
            // 
            // cmEditHelper
            // 
            this.cmEditHelper.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.miCutEditor,
            this.miCopyEditor,
            this.miPasteEditor,
            this.miSep0,
            this.miSetBookmarks,
            this.miGotoBookmark});
            this.cmEditHelper.Name = "cmEditHelper";
            this.cmEditHelper.Size = new System.Drawing.Size(161, 120);
            // 
            // miCutEditor
            // 
            this.miCutEditor.Name = "miCutEditor";
            this.miCutEditor.Size = new System.Drawing.Size(160, 22);
            this.miCutEditor.Text = "Cut";
            this.miCutEditor.Click += new System.EventHandler(this.miCutEditor_Click);
            // 
            // miCopyEditor
            // 
            this.miCopyEditor.Name = "miCopyEditor";
            this.miCopyEditor.Size = new System.Drawing.Size(160, 22);
            this.miCopyEditor.Text = "Copy";
            this.miCopyEditor.Click += new System.EventHandler(this.miCopyEditor_Click);
            // 
            // miPasteEditor
            // 
            this.miPasteEditor.Name = "miPasteEditor";
            this.miPasteEditor.Size = new System.Drawing.Size(160, 22);
            this.miPasteEditor.Text = "Paste";
            this.miPasteEditor.Click += new System.EventHandler(this.miPasteEditor_Click);
            // 
            // miSep0
            // 
            this.miSep0.Name = "miSep0";
            this.miSep0.Size = new System.Drawing.Size(157, 6);
            // 
            // miSetBookmarks
            // 
            this.miSetBookmarks.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.misBookmark0,
            this.misBookmark1,
            this.misBookmark2,
            this.misBookmark3,
            this.misBookmark4,
            this.misBookmark5,
            this.misBookmark6,
            this.misBookmark7,
            this.misBookmark8,
            this.misBookmark9});
            this.miSetBookmarks.Name = "miSetBookmarks";
            this.miSetBookmarks.Size = new System.Drawing.Size(160, 22);
            this.miSetBookmarks.Text = "&Set bookmark";
            this.miSetBookmarks.DropDownOpening += new System.EventHandler(this.CheckPlacements);
            // 
            // misBookmark0
            // 
            this.misBookmark0.Name = "misBookmark0";
            this.misBookmark0.Size = new System.Drawing.Size(152, 22);
            this.misBookmark0.Text = "Bookmark &0";
            this.misBookmark0.Click += new System.EventHandler(this.SetBookmarkAtCurrentPos);
            // 
            // misBookmark1
            // 
            this.misBookmark1.Name = "misBookmark1";
            this.misBookmark1.Size = new System.Drawing.Size(152, 22);
            this.misBookmark1.Text = "Bookmark &1";
            this.misBookmark1.Click += new System.EventHandler(this.SetBookmarkAtCurrentPos);
            // 
            // misBookmark2
            // 
            this.misBookmark2.Name = "misBookmark2";
            this.misBookmark2.Size = new System.Drawing.Size(152, 22);
            this.misBookmark2.Text = "Bookmark &2";
            this.misBookmark2.Click += new System.EventHandler(this.SetBookmarkAtCurrentPos);
            // 
            // misBookmark3
            // 
            this.misBookmark3.Name = "misBookmark3";
            this.misBookmark3.Size = new System.Drawing.Size(152, 22);
            this.misBookmark3.Text = "Bookmark &3";
            this.misBookmark3.Click += new System.EventHandler(this.SetBookmarkAtCurrentPos);
            // 
            // misBookmark4
            // 
            this.misBookmark4.Name = "misBookmark4";
            this.misBookmark4.Size = new System.Drawing.Size(152, 22);
            this.misBookmark4.Text = "Bookmark &4";
            this.misBookmark4.Click += new System.EventHandler(this.SetBookmarkAtCurrentPos);
            // 
            // misBookmark5
            // 
            this.misBookmark5.Name = "misBookmark5";
            this.misBookmark5.Size = new System.Drawing.Size(152, 22);
            this.misBookmark5.Text = "Bookmark &5";
            this.misBookmark5.Click += new System.EventHandler(this.SetBookmarkAtCurrentPos);
            // 
            // misBookmark6
            // 
            this.misBookmark6.Name = "misBookmark6";
            this.misBookmark6.Size = new System.Drawing.Size(152, 22);
            this.misBookmark6.Text = "Bookmark &6";
            this.misBookmark6.Click += new System.EventHandler(this.SetBookmarkAtCurrentPos);
            // 
            // misBookmark7
            // 
            this.misBookmark7.Name = "misBookmark7";
            this.misBookmark7.Size = new System.Drawing.Size(152, 22);
            this.misBookmark7.Text = "Bookmark &7";
            this.misBookmark7.Click += new System.EventHandler(this.SetBookmarkAtCurrentPos);
            // 
            // misBookmark8
            // 
            this.misBookmark8.Name = "misBookmark8";
            this.misBookmark8.Size = new System.Drawing.Size(152, 22);
            this.misBookmark8.Text = "Bookmark &8";
            this.misBookmark8.Click += new System.EventHandler(this.SetBookmarkAtCurrentPos);
            // 
            // misBookmark9
            // 
            this.misBookmark9.Name = "misBookmark9";
            this.misBookmark9.Size = new System.Drawing.Size(152, 22);
            this.misBookmark9.Text = "Bookmark &9";
            this.misBookmark9.Click += new System.EventHandler(this.SetBookmarkAtCurrentPos);
            // 
            // miGotoBookmark
            // 
            this.miGotoBookmark.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.migBookmark0,
            this.migBookmark1,
            this.migBookmark2,
            this.migBookmark3,
            this.migBookmark4,
            this.migBookmark5,
            this.migBookmark6,
            this.migBookmark7,
            this.migBookmark8,
            this.migBookmark9});
            this.miGotoBookmark.Name = "miGotoBookmark";
            this.miGotoBookmark.Size = new System.Drawing.Size(160, 22);
            this.miGotoBookmark.Text = "&Go to bookmark";
            this.miGotoBookmark.DropDownOpening += new System.EventHandler(this.CheckPlacements);
            // 
            // migBookmark0
            // 
            this.migBookmark0.Name = "migBookmark0";
            this.migBookmark0.Size = new System.Drawing.Size(152, 22);
            this.migBookmark0.Text = "Bookmark &0";
            this.migBookmark0.Click += new System.EventHandler(this.GotoToBookmark);
            // 
            // migBookmark1
            // 
            this.migBookmark1.Name = "migBookmark1";
            this.migBookmark1.Size = new System.Drawing.Size(152, 22);
            this.migBookmark1.Text = "Bookmark &1";
            this.migBookmark1.Click += new System.EventHandler(this.GotoToBookmark);
            // 
            // migBookmark2
            // 
            this.migBookmark2.Name = "migBookmark2";
            this.migBookmark2.Size = new System.Drawing.Size(152, 22);
            this.migBookmark2.Text = "Bookmark &2";
            this.migBookmark2.Click += new System.EventHandler(this.GotoToBookmark);
            // 
            // migBookmark3
            // 
            this.migBookmark3.Name = "migBookmark3";
            this.migBookmark3.Size = new System.Drawing.Size(152, 22);
            this.migBookmark3.Text = "Bookmark &3";
            this.migBookmark3.Click += new System.EventHandler(this.GotoToBookmark);
            // 
            // migBookmark4
            // 
            this.migBookmark4.Name = "migBookmark4";
            this.migBookmark4.Size = new System.Drawing.Size(152, 22);
            this.migBookmark4.Text = "Bookmark &4";
            this.migBookmark4.Click += new System.EventHandler(this.GotoToBookmark);
            // 
            // migBookmark5
            // 
            this.migBookmark5.Name = "migBookmark5";
            this.migBookmark5.Size = new System.Drawing.Size(152, 22);
            this.migBookmark5.Text = "Bookmark &5";
            this.migBookmark5.Click += new System.EventHandler(this.GotoToBookmark);
            // 
            // migBookmark6
            // 
            this.migBookmark6.Name = "migBookmark6";
            this.migBookmark6.Size = new System.Drawing.Size(152, 22);
            this.migBookmark6.Text = "Bookmark &6";
            this.migBookmark6.Click += new System.EventHandler(this.GotoToBookmark);
            // 
            // migBookmark7
            // 
            this.migBookmark7.Name = "migBookmark7";
            this.migBookmark7.Size = new System.Drawing.Size(152, 22);
            this.migBookmark7.Text = "Bookmark &7";
            this.migBookmark7.Click += new System.EventHandler(this.GotoToBookmark);
            // 
            // migBookmark8
            // 
            this.migBookmark8.Name = "migBookmark8";
            this.migBookmark8.Size = new System.Drawing.Size(152, 22);
            this.migBookmark8.Text = "Bookmark &8";
            this.migBookmark8.Click += new System.EventHandler(this.GotoToBookmark);
            // 
            // migBookmark9
            // 
            this.migBookmark9.Name = "migBookmark9";
            this.migBookmark9.Size = new System.Drawing.Size(152, 22);
            this.migBookmark9.Text = "Bookmark &9";
            this.migBookmark9.Click += new System.EventHandler(this.GotoToBookmark);
            // 
            // InsertableWindowMenu
            // 
            this.InsertableWindowMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.miInsertCustomCode});
            this.InsertableWindowMenu.Location = new System.Drawing.Point(0, 0);
            this.InsertableWindowMenu.Name = "InsertableWindowMenu";
            this.InsertableWindowMenu.Size = new System.Drawing.Size(583, 24);
            this.InsertableWindowMenu.TabIndex = 2;
            this.InsertableWindowMenu.Visible = false;
            // 
            // miInsertCustomCode
            // 
            this.miInsertCustomCode.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.miInsertKeyword,
            this.miInsertType,
            this.miCodeSnipset,
            this.miSeparator1,
            this.miCompleteFBCall,
            this.miFunctionBlockParam});
            this.miInsertCustomCode.MergeAction = System.Windows.Forms.MergeAction.Insert;
            this.miInsertCustomCode.MergeIndex = 3;
            this.miInsertCustomCode.Name = "miInsertCustomCode";
            this.miInsertCustomCode.Size = new System.Drawing.Size(52, 20);
            this.miInsertCustomCode.Text = "W&staw";
            this.miInsertCustomCode.ToolTipText = "Zarz¹dza aktualnie edytowanym kodem";
            this.miInsertCustomCode.MouseLeave += new System.EventHandler(this.miInsertCustomCode_MouseLeave);
            this.miInsertCustomCode.MouseEnter += new System.EventHandler(this.miInsertCustomCode_MouseEnter);
            this.miInsertCustomCode.MouseLeave += new System.EventHandler(this.miInsertCustomCode_MouseLeave);
            // 
            // miInsertKeyword
            // 
            this.miInsertKeyword.Name = "miInsertKeyword";
            this.miInsertKeyword.ShortcutKeys = ((System.Windows.Forms.Keys)(((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.Shift) 
            | System.Windows.Forms.Keys.K)));
            this.miInsertKeyword.Size = new System.Drawing.Size(228, 22);
            this.miInsertKeyword.Text = "S³owo &kluczowe";
            this.miInsertKeyword.ToolTipText = "Wstawia s³owo kluczowe";
            this.miInsertKeyword.MouseLeave += new System.EventHandler(this.miInsertCustomCode_MouseLeave);
            this.miInsertKeyword.MouseEnter += new System.EventHandler(this.miInsertCustomCode_MouseEnter);
            this.miInsertKeyword.Click += new System.EventHandler(this.miInsertKeyword_Click);
            // 
            // miInsertType
            // 
            this.miInsertType.Name = "miInsertType";
            this.miInsertType.ShortcutKeys = ((System.Windows.Forms.Keys)(((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.Shift) 
            | System.Windows.Forms.Keys.T)));
            this.miInsertType.Size = new System.Drawing.Size(228, 22);
            this.miInsertType.Text = "&Typ zmiennej";
            this.miInsertType.ToolTipText = "Wstawia nazwê typu";
            this.miInsertType.MouseLeave += new System.EventHandler(this.miInsertCustomCode_MouseLeave);
            this.miInsertType.MouseEnter += new System.EventHandler(this.miInsertCustomCode_MouseEnter);
            this.miInsertType.Click += new System.EventHandler(this.typToolStripMenuItem1_Click);
            // 
            // miCodeSnipset
            // 
            this.miCodeSnipset.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.miDoAutoComplete});
            this.miCodeSnipset.Name = "miCodeSnipset";
            this.miCodeSnipset.Size = new System.Drawing.Size(228, 22);
            this.miCodeSnipset.Text = "&Szablon";
            this.miCodeSnipset.ToolTipText = "Wstawia kod z uprzednio zdefiniowanego szablonu";
            this.miCodeSnipset.MouseLeave += new System.EventHandler(this.miInsertCustomCode_MouseLeave);
            this.miCodeSnipset.MouseEnter += new System.EventHandler(this.miInsertCustomCode_MouseEnter);
            // 
            // miDoAutoComplete
            // 
            this.miDoAutoComplete.Name = "miDoAutoComplete";
            this.miDoAutoComplete.ShortcutKeys = ((System.Windows.Forms.Keys)(((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.Shift) 
            | System.Windows.Forms.Keys.W)));
            this.miDoAutoComplete.Size = new System.Drawing.Size(201, 22);
            this.miDoAutoComplete.Text = "&Uzupe³nij";
            this.miDoAutoComplete.ToolTipText = "Uaktywnia uzupe³nienie szablonu";
            this.miDoAutoComplete.MouseLeave += new System.EventHandler(this.miInsertCustomCode_MouseLeave);
            this.miDoAutoComplete.MouseEnter += new System.EventHandler(this.miInsertCustomCode_MouseEnter);
            this.miDoAutoComplete.Click += new System.EventHandler(this.miDoAutoComplete_Click);
            // 
            // miSeparator1
            // 
            this.miSeparator1.Name = "miSeparator1";
            this.miSeparator1.Size = new System.Drawing.Size(225, 6);
            // 
            // miCompleteFBCall
            // 
            this.miCompleteFBCall.Name = "miCompleteFBCall";
            this.miCompleteFBCall.ShortcutKeys = ((System.Windows.Forms.Keys)(((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.Shift) 
            | System.Windows.Forms.Keys.S)));
            this.miCompleteFBCall.Size = new System.Drawing.Size(228, 22);
            this.miCompleteFBCall.Text = "Wywo³aj &blok";
            this.miCompleteFBCall.ToolTipText = "Uzupe³nia bie¿¹c¹ nazwê o wywo³anie jej instancji";
            this.miCompleteFBCall.MouseLeave += new System.EventHandler(this.miInsertCustomCode_MouseLeave);
            this.miCompleteFBCall.MouseEnter += new System.EventHandler(this.miInsertCustomCode_MouseEnter);
            this.miCompleteFBCall.Click += new System.EventHandler(this.miCompleteFBCall_Click);
            // 
            // miFunctionBlockParam
            // 
            this.miFunctionBlockParam.Name = "miFunctionBlockParam";
            this.miFunctionBlockParam.ShortcutKeys = ((System.Windows.Forms.Keys)(((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.Shift) 
            | System.Windows.Forms.Keys.P)));
            this.miFunctionBlockParam.Size = new System.Drawing.Size(228, 22);
            this.miFunctionBlockParam.Text = "&Parametry";
            this.miFunctionBlockParam.ToolTipText = "Wyœwietla informacje dotycz¹ce parametrów";
            this.miFunctionBlockParam.MouseLeave += new System.EventHandler(this.miInsertCustomCode_MouseLeave);
            this.miFunctionBlockParam.MouseEnter += new System.EventHandler(this.miInsertCustomCode_MouseEnter);
            this.miFunctionBlockParam.Click += new System.EventHandler(this.miFunctionBlockParam_Click);
            // 
            // STColorized
            // 
            this.ClientSize = new System.Drawing.Size(583, 381);
            this.ContextMenuStrip = this.cmEditHelper;
            this.Controls.Add(this.InsertableWindowMenu);
            this.Controls.Add(this.panel1);
            this.Name = "STColorized";
            this.ShowInTaskbar = false;
            this.Deactivate += new System.EventHandler(this.ReleaseKbdShcut);
            this.Load += new System.EventHandler(this.STColorized_Load);
            this.Activated += new System.EventHandler(this.SetKeyboardShcut);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.STColorized_FormClosed);
            this.panel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.axSTCPD_Editor1)).EndInit();
            this.cmEditHelper.ResumeLayout(false);
            this.InsertableWindowMenu.ResumeLayout(false);
            this.InsertableWindowMenu.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private System.Windows.Forms.Panel panel1;
        private AxSTCPD_Edit.AxSTCPD_Editor axSTCPD_Editor1;
        private System.Windows.Forms.MenuStrip InsertableWindowMenu;
        private System.Windows.Forms.ToolStripMenuItem miInsertCustomCode;
        private System.Windows.Forms.ToolStripMenuItem miInsertKeyword;
        private System.Windows.Forms.ToolStripMenuItem miInsertType;
        private System.Windows.Forms.ToolStripMenuItem miCodeSnipset;
        private System.Windows.Forms.ToolStripMenuItem miDoAutoComplete;
        private System.Windows.Forms.ToolStripSeparator miSeparator1;
        private System.Windows.Forms.ToolStripMenuItem miCompleteFBCall;
        private System.Windows.Forms.ToolStripMenuItem miFunctionBlockParam;
        private System.Windows.Forms.ContextMenuStrip cmEditHelper;
        private System.Windows.Forms.ToolStripMenuItem miCutEditor;
        private System.Windows.Forms.ToolStripMenuItem miCopyEditor;
        private System.Windows.Forms.ToolStripMenuItem miPasteEditor;
        private System.Windows.Forms.ToolStripSeparator miSep0;
        private System.Windows.Forms.ToolStripMenuItem miSetBookmarks;
        private System.Windows.Forms.ToolStripMenuItem misBookmark0;
        private System.Windows.Forms.ToolStripMenuItem misBookmark1;
        private System.Windows.Forms.ToolStripMenuItem misBookmark2;
        private System.Windows.Forms.ToolStripMenuItem misBookmark3;
        private System.Windows.Forms.ToolStripMenuItem misBookmark4;
        private System.Windows.Forms.ToolStripMenuItem misBookmark5;
        private System.Windows.Forms.ToolStripMenuItem misBookmark6;
        private System.Windows.Forms.ToolStripMenuItem misBookmark7;
        private System.Windows.Forms.ToolStripMenuItem misBookmark8;
        private System.Windows.Forms.ToolStripMenuItem misBookmark9;
        private System.Windows.Forms.ToolStripMenuItem miGotoBookmark;
        private System.Windows.Forms.ToolStripMenuItem migBookmark0;
        private System.Windows.Forms.ToolStripMenuItem migBookmark1;
        private System.Windows.Forms.ToolStripMenuItem migBookmark2;
        private System.Windows.Forms.ToolStripMenuItem migBookmark3;
        private System.Windows.Forms.ToolStripMenuItem migBookmark4;
        private System.Windows.Forms.ToolStripMenuItem migBookmark5;
        private System.Windows.Forms.ToolStripMenuItem migBookmark6;
        private System.Windows.Forms.ToolStripMenuItem migBookmark7;
        private System.Windows.Forms.ToolStripMenuItem migBookmark8;
        private System.Windows.Forms.ToolStripMenuItem migBookmark9;
        private System.Windows.Forms.ToolTip toolTip1;
    }
}
