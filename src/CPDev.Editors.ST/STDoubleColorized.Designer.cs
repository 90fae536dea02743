namespace CPDev.Editors.ST
{
partial class STDoubleColorized
{
	/// <summary>
	/// Required designer variable.
	/// </summary>
	private System.ComponentModel.IContainer components = null;
	
	/// <summary>
	/// Clean up any resources being used.
	/// </summary>
	/// 
	protected override void Dispose(bool disposing)
	{
		if (disposing)
		{
			if (components != null)
				components.Dispose();
		}
		base.Dispose(disposing);
	}
		#region Windows Form Designer generated code

	/// <summary>
	/// Required method for Designer support - do not modify
	/// the contents of this method with the code editor.
	/// </summary>
	private void InitializeComponent()
	{
        System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(STDoubleColorized));
        this.Spliter = new System.Windows.Forms.SplitContainer();
        this.STVarDecl = new AxSTCPD_Edit.AxSTCPD_Editor();
        this.STCodeDecl = new AxSTCPD_Edit.AxSTCPD_Editor();
        this.Spliter.Panel1.SuspendLayout();
        this.Spliter.Panel2.SuspendLayout();
        this.Spliter.SuspendLayout();
        ((System.ComponentModel.ISupportInitialize)(this.STVarDecl)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(this.STCodeDecl)).BeginInit();
        this.SuspendLayout();
        // 
        // Spliter
        // 
        this.Spliter.Dock = System.Windows.Forms.DockStyle.Fill;
        this.Spliter.Location = new System.Drawing.Point(0, 0);
        this.Spliter.Name = "Spliter";
        this.Spliter.Orientation = System.Windows.Forms.Orientation.Horizontal;
        // 
        // Spliter.Panel1
        // 
        this.Spliter.Panel1.Controls.Add(this.STVarDecl);
        this.Spliter.Panel2.Controls.Add(this.STCodeDecl);
        this.Spliter.Size = new System.Drawing.Size(472, 377);
        this.Spliter.SplitterDistance = 132;
        this.Spliter.TabIndex = 0;
        // 
        // STVarDecl
        // 
        this.STVarDecl.Dock = System.Windows.Forms.DockStyle.Fill;
        this.STVarDecl.Location = new System.Drawing.Point(0, 0);
        this.STVarDecl.Name = "STVarDecl";
        this.STVarDecl.OcxState = ((System.Windows.Forms.AxHost.State)(resources.GetObject("STVarDecl.OcxState")));
        this.STVarDecl.Size = new System.Drawing.Size(472, 132);
        this.STVarDecl.TabIndex = 0;
        this.STVarDecl.OnEditorKeyDown += new AxSTCPD_Edit.ISTCPD_EditorEvents_OnEditorKeyDownEventHandler(this.STVarDecl_OnEditorKeyDown);
        // 
        // STCodeDecl
        // 
        this.STCodeDecl.Dock = System.Windows.Forms.DockStyle.Fill;
        this.STCodeDecl.Location = new System.Drawing.Point(0, 0);
        this.STCodeDecl.Name = "STCodeDecl";
        this.STCodeDecl.OcxState = ((System.Windows.Forms.AxHost.State)(resources.GetObject("STCodeDecl.OcxState")));
        this.STCodeDecl.Size = new System.Drawing.Size(472, 241);
        this.STCodeDecl.TabIndex = 0;
        this.STCodeDecl.OnEditorKeyDown += new AxSTCPD_Edit.ISTCPD_EditorEvents_OnEditorKeyDownEventHandler(this.STCodeDecl_OnEditorKeyDown);
        // 
        // STDoubleColorized
        // 
        this.ClientSize = new System.Drawing.Size(472, 377);
        this.Controls.Add(this.Spliter);
        this.Name = "STDoubleColorized";
        this.Load += new System.EventHandler(this.STDoubleColorized_Load);
        this.Spliter.Panel1.ResumeLayout(false);
        this.Spliter.Panel2.ResumeLayout(false);
        this.Spliter.ResumeLayout(false);
        ((System.ComponentModel.ISupportInitialize)(this.STVarDecl)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this.STCodeDecl)).EndInit();
        this.ResumeLayout(false);
	}
	#endregion
}
}
