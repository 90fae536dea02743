namespace CPDev.TreeItems
{
	partial class CPD_AnySTForm
	{
		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.Panel ReqPanel;
		internal System.Windows.Forms.Label label1;
		public AxSTCPD_Edit.AxSTCPD_Editor STCodeDeclare;
		
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}
		
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CPD_AnySTForm));
			this.ReqPanel = new System.Windows.Forms.Panel();
			this.label1 = new System.Windows.Forms.Label();
			this.STCodeDeclare = new AxSTCPD_Edit.AxSTCPD_Editor();
			this.ReqPanel.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.STCodeDeclare)).BeginInit();
			this.SuspendLayout();
			// 
			// ReqPanel
			// 
			this.ReqPanel.Controls.Add(this.label1);
			this.ReqPanel.Controls.Add(this.STCodeDeclare);
			this.ReqPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.ReqPanel.Location = new System.Drawing.Point(0, 0);
			this.ReqPanel.Name = "ReqPanel";
			this.ReqPanel.Size = new System.Drawing.Size(460, 203);
			this.ReqPanel.TabIndex = 4;
			// 
			// label1
			// 
			this.label1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
			| System.Windows.Forms.AnchorStyles.Left) 
			| System.Windows.Forms.AnchorStyles.Right)));
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(12, 7);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(119, 13);
			this.label1.TabIndex = 5;
			this.label1.Text = "Deklaracja w jêzyku ST";
			// 
			// STCodeDeclare
			// 
			this.STCodeDeclare.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
			| System.Windows.Forms.AnchorStyles.Left) 
			| System.Windows.Forms.AnchorStyles.Right)));
			this.STCodeDeclare.Location = new System.Drawing.Point(12, 23);
			this.STCodeDeclare.Name = "STCodeDeclare";
			this.STCodeDeclare.OcxState = ((System.Windows.Forms.AxHost.State)(resources.GetObject("STCodeDeclare.OcxState")));
			this.STCodeDeclare.Size = new System.Drawing.Size(436, 172);
			this.STCodeDeclare.TabIndex = 4;
			// 
			// CPD_AnySTForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.ClientSize = new System.Drawing.Size(460, 248);
			this.Controls.Add(this.ReqPanel);
			this.Name = "CPD_AnySTForm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Load += new System.EventHandler(this.CPD_AnySTForm_Load);
			this.Controls.SetChildIndex(this.ReqPanel, 0);
			this.ReqPanel.ResumeLayout(false);
			this.ReqPanel.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.STCodeDeclare)).EndInit();
			this.ResumeLayout(false);
		}
	}
}
