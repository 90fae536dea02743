namespace CPDev.TreeItems
{
    partial class CPD_ListOrderForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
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
            this.ListNameLabel = new System.Windows.Forms.Label();
            this.ListNameTextBox = new System.Windows.Forms.TextBox();
            this.ObjectOrderLabel = new System.Windows.Forms.Label();
            this.lvListItems = new System.Windows.Forms.ListView();
            this.chItemName = new System.Windows.Forms.ColumnHeader();
            this.chItemDesc = new System.Windows.Forms.ColumnHeader();
            this.UpButton = new System.Windows.Forms.Button();
            this.DownButton = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // ListNameLabel
            // 
            this.ListNameLabel.AutoSize = true;
            this.ListNameLabel.Location = new System.Drawing.Point(4, 14);
            this.ListNameLabel.Name = "ListNameLabel";
            this.ListNameLabel.Size = new System.Drawing.Size(63, 13);
            this.ListNameLabel.TabIndex = 0;
            this.ListNameLabel.Text = "Nazwa listy:";
            // 
            // ListNameTextBox
            // 
            this.ListNameTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.ListNameTextBox.Location = new System.Drawing.Point(73, 11);
            this.ListNameTextBox.Name = "ListNameTextBox";
            this.ListNameTextBox.ReadOnly = true;
            this.ListNameTextBox.Size = new System.Drawing.Size(375, 20);
            this.ListNameTextBox.TabIndex = 1;
            // 
            // ObjectOrderLabel
            // 
            this.ObjectOrderLabel.AutoSize = true;
            this.ObjectOrderLabel.Location = new System.Drawing.Point(4, 50);
            this.ObjectOrderLabel.Name = "ObjectOrderLabel";
            this.ObjectOrderLabel.Size = new System.Drawing.Size(119, 13);
            this.ObjectOrderLabel.TabIndex = 2;
            this.ObjectOrderLabel.Text = "Kolejność obiektów listy";
            // 
            // lvListItems
            // 
            this.lvListItems.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.lvListItems.CheckBoxes = true;
            this.lvListItems.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.chItemName,
            this.chItemDesc});
            this.lvListItems.FullRowSelect = true;
            this.lvListItems.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.lvListItems.HideSelection = false;
            this.lvListItems.Location = new System.Drawing.Point(8, 73);
            this.lvListItems.Name = "lvListItems";
            this.lvListItems.ShowGroups = false;
            this.lvListItems.Size = new System.Drawing.Size(384, 118);
            this.lvListItems.TabIndex = 3;
            this.lvListItems.UseCompatibleStateImageBehavior = false;
            this.lvListItems.View = System.Windows.Forms.View.Details;
            // 
            // chItemName
            // 
            this.chItemName.Text = "Nazwa";
            this.chItemName.Width = 200;
            // 
            // chItemDesc
            // 
            this.chItemDesc.Text = "Opis";
            this.chItemDesc.Width = 140;
            // 
            // UpButton
            // 
            this.UpButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.UpButton.Location = new System.Drawing.Point(398, 87);
            this.UpButton.Name = "UpButton";
            this.UpButton.Size = new System.Drawing.Size(50, 23);
            this.UpButton.TabIndex = 4;
            this.UpButton.Text = "W &górę";
            this.UpButton.UseVisualStyleBackColor = true;
            this.UpButton.Click += new System.EventHandler(this.UpButton_Click);
            // 
            // DownButton
            // 
            this.DownButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.DownButton.Location = new System.Drawing.Point(398, 156);
            this.DownButton.Name = "DownButton";
            this.DownButton.Size = new System.Drawing.Size(50, 23);
            this.DownButton.TabIndex = 5;
            this.DownButton.Text = "W &dół";
            this.DownButton.UseVisualStyleBackColor = true;
            this.DownButton.Click += new System.EventHandler(this.DownButton_Click);
            // 
            // CPD_ListOrderForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.ClientSize = new System.Drawing.Size(460, 248);
            this.Controls.Add(this.DownButton);
            this.Controls.Add(this.UpButton);
            this.Controls.Add(this.lvListItems);
            this.Controls.Add(this.ObjectOrderLabel);
            this.Controls.Add(this.ListNameTextBox);
            this.Controls.Add(this.ListNameLabel);
            this.Name = "CPD_ListOrderForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Load += new System.EventHandler(this.CPD_ListOrderForm_Load);
            this.Controls.SetChildIndex(this.ListNameLabel, 0);
            this.Controls.SetChildIndex(this.ListNameTextBox, 0);
            this.Controls.SetChildIndex(this.ObjectOrderLabel, 0);
            this.Controls.SetChildIndex(this.lvListItems, 0);
            this.Controls.SetChildIndex(this.UpButton, 0);
            this.Controls.SetChildIndex(this.DownButton, 0);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label ListNameLabel;
        private System.Windows.Forms.TextBox ListNameTextBox;
        private System.Windows.Forms.Label ObjectOrderLabel;
        private System.Windows.Forms.ListView lvListItems;
        private System.Windows.Forms.Button UpButton;
        private System.Windows.Forms.Button DownButton;
        private System.Windows.Forms.ColumnHeader chItemName;
        private System.Windows.Forms.ColumnHeader chItemDesc;


    }
}
