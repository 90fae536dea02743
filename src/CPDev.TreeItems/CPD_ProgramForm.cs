/*
 * Provides a property page that edits one STProgram: its name goes in a text box and its code goes
 * in an editor control. MoveDataToWindow fills both controls from the item and records the owning
 * CPD_Project. HasErrors validates the entered name, and StoreDataFromWindow writes both values
 * back. While auto-update is on, the name box and the code are kept in step: leaving the editor
 * splits the code into prefix, name and suffix, and editing the name rebuilds the code from the
 * saved prefix and suffix around the new name.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using CPDev.ConfigManager;
using CPDev.CPD_Objects;
using CPDev.Public;
using CPDev.STComp05;

namespace CPDev.TreeItems
{
	public class CPD_ProgramForm : CPD_DefaultPropPage
	{
        /// <summary>
        /// Prefix and suffix of the code around the program name, taken from the last split; they
        /// stay null until a split runs, and ProgNameChg places the current name between them.
        /// </summary>
        public string PredIdentName, SuccIdentName;
        
        /// <summary>
        /// Set by MoveDataToWindow. While it is null, HasErrors reports an error and the name/code
        /// synchronisation does nothing; it is also passed to the compiler-setting lookup in
        /// SplitToParts.
        /// </summary>
        public CPD_Project my_parent = null;

        /// <summary>
        /// Lets a caller turn off name/code synchronisation whatever the
        /// "Global.UseAutoUpdatePropName" setting says.
        /// </summary>
        public bool EnableAutoUpdatePropName = true;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
       	private Label label2;
        private TextBox ProgrName;
        private Label label1;
        private AxSTCPD_Edit.AxSTCPD_Editor ProgrCode;

        public CPD_ProgramForm()
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
        }

		public override void MoveDataToWindow()
		{
            CPDev.STComp04.STProgram myItem = base.Item as CPDev.STComp04.STProgram;
            if (myItem == null) return;
            ProgrName.Text = myItem.LNazwa;
            ProgrCode.ShowText = myItem.PhysCodeKbd;
            this.my_parent = myItem.GetParentCPD_Object() as CPD_Project;
            if (EnableAutoUpdatePropName)
            {
                if ((ConfigManager.ConfigManager.DefaultUsr.ReadConfigInt("Global.UseAutoUpdatePropName", 1) != 0) &&
                    (this.my_parent != null)) 
                {
                    string programName;
                    // Prefers the name parsed from the code over the stored LNazwa, so the page
                    // opens with a name that matches the code; an empty parsed name keeps the
                    // stored one.
                    this.SplitToParts(this.ProgrCode.ShowText, out PredIdentName, out programName, out SuccIdentName);
                    // Setting the text fires ProgNameChg, which rebuilds the editor text from the
                    // parts just split, using the same name.
                    if (!string.IsNullOrEmpty(programName)) this.ProgrName.Text = programName;
                }
            }
            base.MoveDataToWindow();
        }

        /// <summary>
        /// Checks run in order and stop at the first failure, which returns true; the message box
        /// appears only when hide_err is false.
        /// </summary>
        public override bool HasErrors(bool hide_err)
        {
            CPDev.STComp04.STProgram myItem = base.Item as CPDev.STComp04.STProgram;
            if (myItem == null)
            {
                if (!hide_err) MessageBox.Show(CPDevShared.msg_c122, CPDevShared.gCPDevInternalError, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return true;
            }
            if (this.my_parent == null)
            {
                if (!hide_err) MessageBox.Show(CPDevShared.msg_c113, CPDevShared.gCPDevInternalError, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return true;
            }
            if ((this.ProgrName.Text == null) || (this.ProgrName.Text.Length == 0))
            {
                if (!hide_err) MessageBox.Show(CPDevShared.msg_c124, CPDevShared.gCPDevUserError, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return true;
            }
            if (!STUtils.IsValidIdentificatorName(this.ProgrName.Text))
            {
                if (!hide_err) MessageBox.Show(String.Format(CPDevShared.msg_c125, this.ProgrName.Text), CPDevShared.gCPDevUserError, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return true;
            }
            // Any identifier returned for this name, looked up with the item itself passed along,
            // is reported as a clash.
            CPDev.STComp04.STIdentificator testIdent = this.my_parent.POU.QueryLIdentifier(this.ProgrName.Text, myItem);
            if (testIdent != null)
            {
                if (!hide_err) MessageBox.Show(String.Format(CPDevShared.msg_c126, this.ProgrName.Text), CPDevShared.gCPDevUserError, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return true;
            }
            // The base checks run only when every check above has passed.
            return base.HasErrors(hide_err);
        }

        public override void StoreDataFromWindow()
		{
            CPDev.STComp04.STProgram myItem = base.Item as CPDev.STComp04.STProgram;
            // Does nothing when the item is not an STProgram; HasErrors is not called here.
            if (myItem == null) return;
            myItem.LNazwa = this.ProgrName.Text;
            myItem.PhysCodeKbd = ProgrCode.ShowText;
            base.StoreDataFromWindow();
        }

        private void CPD_ProgramForm_Load(object sender, EventArgs e)
        {
            LoadLanguageStrings();
            // The highlight set comes from the user configuration, with a built-in default string
            // when the key is missing.
            ProgrCode.HighlightSet = CPDev.ConfigManager.ConfigManager.DefaultUsr.ReadConfigString("Global.STHighLightSet", "$00002080, clNone, 1, 0, 0|clGreen, clNone, 0, 1, 0|clOlive, $00F0F0F0, 0, 0, 0|$00F0F0F0, $00AA0D04, 0, 0, 0|clNone, clNone, 0, 0, 0|$0000AFAF, clWhite, 0, 0, 0|$1040A0, clSilver, 0, 0, 0|clBlue, clNone, 1, 0, 0|clNavy, clNone, 0, 0, 0|$00004000, clAqua, 0, 0, 0|clSilver, clBlack, 0, 0, 0|clGray, $00D0D0D0, 0, 0, 0|clYellow, clTeal, 0, 0, 0|clGray, clYellow, 0, 0, 0|clNone, clNone, 0, 0, 0");
        }

        public override void LoadLanguageStrings()
        {
            base.LoadLanguageStrings();
            label2.Text = CPDevShared.msg_c046;
            label1.Text = CPDevShared.msg_c047;
            this.Text = CPDevShared.msg_c048;
        }

        public void SplitToParts(string MergedCode, out string PredCode, out string IdentName, out string SuccCode)
        {
            // The compiler setting is taken from whichever of ParentForm or Owner implements
            // ICPDevAppMainWindow; when neither does, 0 is passed on.
            CPDev.Public.ICPDevAppMainWindow mo = this.ParentForm as CPDev.Public.ICPDevAppMainWindow;
            if (mo == null) mo = this.Owner as CPDev.Public.ICPDevAppMainWindow;
            int comp_num = (mo != null) ? mo.GetCompilerSettingForProject(1, this.my_parent) : 0;
            STLangHelper.Program_SplitToParts(MergedCode, comp_num, out PredCode, out IdentName, out SuccCode);
        }

        private void ProgrName_Enter(object sender, EventArgs e)
        {
            // Zeby zapewnic poprawne dzialanie sprawdzania nazwy programu, lancuch w polu z nazwa musi byc zgodny z predikatami. Dlatego musi byc uruchomiony handler leave w polu obcego tekstu. Sa kolejno: Enter, CodeChanged i Leave.
            ProgrCode_Leave(sender, e);
        }

        private void ProgNameChg(object sender, EventArgs e)
        {
            if (EnableAutoUpdatePropName)
            {
                if ((ConfigManager.ConfigManager.DefaultUsr.ReadConfigInt("Global.UseAutoUpdatePropName", 1) != 0) &&
                    (this.my_parent != null))
                {
                    // Each change to the name box rewrites the whole editor text, so the prefix
                    // and suffix must come from a split of the current code, or stale text
                    // replaces the user's edits.
                    ProgrCode.ShowText = CPDev.STComp04.STUtils.StrMergeNotNull(new string[] { PredIdentName, this.ProgrName.Text, SuccIdentName });
                }
            }
        }

        private void ProgrCode_Leave(object sender, EventArgs e)
        {
            if (EnableAutoUpdatePropName)
            {
                if ((ConfigManager.ConfigManager.DefaultUsr.ReadConfigInt("Global.UseAutoUpdatePropName", 1) != 0) &&
                    (this.my_parent != null)) 
                {
                    string programName;
                    // Called from ProgrName_Enter as well, so the saved prefix and suffix are
                    // refreshed before any typing in the name box.
                    this.SplitToParts(this.ProgrCode.ShowText, out PredIdentName, out programName, out SuccIdentName);
                    if (!string.IsNullOrEmpty(programName)) this.ProgrName.Text = programName;
                }
            }
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                if(components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }
        #region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CPD_ProgramForm));
            this.label2 = new System.Windows.Forms.Label();
            this.ProgrName = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.ProgrCode = new AxSTCPD_Edit.AxSTCPD_Editor();
            ((System.ComponentModel.ISupportInitialize)(this.ProgrCode)).BeginInit();
            this.SuspendLayout();
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(12, 56);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(76, 13);
            this.label2.TabIndex = 8;
            this.label2.Text = "Kod programu:";
            // 
            // ProgrName
            // 
            this.ProgrName.Location = new System.Drawing.Point(116, 12);
            this.ProgrName.Name = "ProgrName";
            this.ProgrName.Size = new System.Drawing.Size(398, 20);
            this.ProgrName.TabIndex = 7;
            this.ProgrName.Enter += new System.EventHandler(this.ProgrName_Enter);
            this.ProgrName.TextChanged += new System.EventHandler(this.ProgNameChg);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(12, 15);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(90, 13);
            this.label1.TabIndex = 6;
            this.label1.Text = "Nazwa programu:";
            // 
            // ProgrCode
            // 
            this.ProgrCode.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.ProgrCode.Location = new System.Drawing.Point(12, 80);
            this.ProgrCode.Name = "ProgrCode";
            this.ProgrCode.OcxState = ((System.Windows.Forms.AxHost.State)(resources.GetObject("ProgrCode.OcxState")));
            this.ProgrCode.Size = new System.Drawing.Size(501, 212);
            this.ProgrCode.TabIndex = 9;
            this.ProgrCode.Leave += new System.EventHandler(this.ProgrCode_Leave);
            // 
            // CPD_ProgramForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.ClientSize = new System.Drawing.Size(526, 347);
            this.Controls.Add(this.ProgrCode);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.ProgrName);
            this.Controls.Add(this.label1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Name = "CPD_ProgramForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "W³aœciwoœci programu";
            this.Load += new System.EventHandler(this.CPD_ProgramForm_Load);
            this.Controls.SetChildIndex(this.label1, 0);
            this.Controls.SetChildIndex(this.ProgrName, 0);
            this.Controls.SetChildIndex(this.label2, 0);
            this.Controls.SetChildIndex(this.ProgrCode, 0);
            ((System.ComponentModel.ISupportInitialize)(this.ProgrCode)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
		#endregion        
    }
}
