/*
 * Base dialog for editing one project tree item. The caller sets Item, and on Load the page copies
 * the item into its controls once, guarded by DataMoved, then applies translated captions. OK
 * first runs HasErrors and leaves the dialog open if it reports a problem. Otherwise it calls
 * StoreDataFromWindow, which marks the owning project modified, and closes with DialogResult.OK.
 * Subclasses override these hooks, call the base versions, and lay out their fields with
 * CreateFieldsPanel and AddField.
 */
using System;
using System.Windows.Forms;
using CPDev.CPD_Objects;

namespace CPDev.TreeItems
{
    /// <summary>
    /// Base of the property pages: holds the edited item and the OK/Cancel keys.
    /// </summary>
    public class CPD_DefaultPropPage : Form
    {
        public CPD_Objs Item;
        /// <summary>
        /// Set by the base MoveDataToWindow. Load then skips the copy if a caller already filled
        /// the controls, so edits are not overwritten.
        /// </summary>
        protected bool DataMoved;

        private Panel ButtonsPanel;
        private Button OKButton;
        private Button CancelBtn;

        public CPD_DefaultPropPage()
        {
            InitializeComponent();
        }

        public virtual void CPD_DefaultPropPage_Load(object sender, EventArgs e)
        {
            if (Item != null && !DataMoved)
                MoveDataToWindow();
            LoadLanguageStrings();
        }

        /// <summary>
        /// Overrides must call this base, or Load copies the data a second time.
        /// </summary>
        public virtual void MoveDataToWindow()
        {
            DataMoved = true;
        }

        public virtual void StoreDataFromWindow()
        {
            // Subclasses write their fields into Item before calling this, so the project is
            // flagged only after the item changed.
            CPD_Project prj = FindProject();
            if (prj != null)
                prj.SetModifiedFlag(true);
        }

        public virtual bool HasErrors(bool hide_err)
        {
            return false;
        }

        public virtual void LoadLanguageStrings()
        {
            OKButton.Text = CPDevShared.CPDev_OK_Const;
            CancelBtn.Text = CPDevShared.CPDev_Cancel_Const;
        }

        public virtual void HideForMDIChild()
        {
            ButtonsPanel.Visible = false;
        }

        /// <summary>Greys out the OK ("Save") key, e.g. for items of a library.</summary>
        public void DisableFeatures(bool DisableOKKey)
        {
            OKButton.Enabled = !DisableOKKey;
        }

        protected CPD_Project FindProject()
        {
            CPD_Objs obj = Item;
            // Climbs parents until a CPD_Project. The result is null when Item is null or has no
            // project ancestor.
            while (obj != null && !(obj is CPD_Project))
                obj = obj.GetParentCPD_Object();
            return obj as CPD_Project;
        }

        /// <summary>Refuses an empty, invalid or (within the project) duplicate name of the item.</summary>
        protected bool HasNameErrors(string name, bool hide_err)
        {
            CPD_Project prj = FindProject();
            string err = null;
            // The first failing check decides the single message shown. Uniqueness is skipped when
            // the item is the project itself.
            if (String.IsNullOrEmpty(name))
                err = CPDevShared.CPD_ProjectItem_InvalidName;
            else if (!STComp05.STUtils.IsValidIdentificatorName(name))
                err = String.Format(CPDevShared.msg_c125, name);
            else if (prj != null && prj != Item && !prj.IsUniqueIdentifier(name, Item))
                err = String.Format(CPDevShared.msg_a158, name);
            if (err != null && !hide_err)
                MessageBox.Show(this, err, CPDevShared.gCPDevUserError, MessageBoxButtons.OK, MessageBoxIcon.Error);
            return err != null;
        }

        protected static TableLayoutPanel CreateFieldsPanel()
        {
            TableLayoutPanel tlp = new TableLayoutPanel();
            tlp.Dock = DockStyle.Fill;
            tlp.Padding = new Padding(8);
            tlp.ColumnCount = 3;
            tlp.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            tlp.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            tlp.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            return tlp;
        }

        /// <summary>Adds a row "label: field [extra]"; a filling row takes the free height.</summary>
        protected static Label AddField(TableLayoutPanel tlp, string text, Control field, Control extra = null, bool fill = false)
        {
            Label label = new Label();
            label.AutoSize = true;
            label.Anchor = fill ? AnchorStyles.Top | AnchorStyles.Right : AnchorStyles.Right;
            label.Text = text;
            // RowCount++ yields the old count, which is the index of the new row.
            int row = tlp.RowCount++;
            tlp.RowStyles.Add(fill ? new RowStyle(SizeType.Percent, 100F) : new RowStyle(SizeType.AutoSize));
            field.Anchor = fill ? AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right : AnchorStyles.Left | AnchorStyles.Right;
            tlp.Controls.Add(label, 0, row);
            tlp.Controls.Add(field, 1, row);
            if (extra != null)
                tlp.Controls.Add(extra, 2, row);
            else
                tlp.SetColumnSpan(field, 2);
            return label;
        }

        private void OKButton_Click(object sender, EventArgs e)
        {
            // On errors the dialog stays open, because DialogResult is not set.
            if (HasErrors(false))
                return;
            StoreDataFromWindow();
            DialogResult = DialogResult.OK;
        }

        /// <summary>
        /// Buttons sit in a strip docked at the bottom. Enter triggers OK and Esc triggers Cancel.
        /// </summary>
        private void InitializeComponent()
        {
            this.ButtonsPanel = new System.Windows.Forms.Panel();
            this.OKButton = new System.Windows.Forms.Button();
            this.CancelBtn = new System.Windows.Forms.Button();
            this.ButtonsPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // ButtonsPanel
            // 
            this.ButtonsPanel.Controls.Add(this.OKButton);
            this.ButtonsPanel.Controls.Add(this.CancelBtn);
            this.ButtonsPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.ButtonsPanel.Name = "ButtonsPanel";
            this.ButtonsPanel.Size = new System.Drawing.Size(460, 45);
            this.ButtonsPanel.TabIndex = 100;
            // 
            // OKButton
            // 
            this.OKButton.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            this.OKButton.Location = new System.Drawing.Point(292, 11);
            this.OKButton.Name = "OKButton";
            this.OKButton.Size = new System.Drawing.Size(75, 23);
            this.OKButton.TabIndex = 0;
            this.OKButton.Text = "OK";
            this.OKButton.Click += new System.EventHandler(this.OKButton_Click);
            // 
            // CancelBtn
            // 
            this.CancelBtn.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            this.CancelBtn.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.CancelBtn.Location = new System.Drawing.Point(373, 11);
            this.CancelBtn.Name = "CancelBtn";
            this.CancelBtn.Size = new System.Drawing.Size(75, 23);
            this.CancelBtn.TabIndex = 1;
            this.CancelBtn.Text = "Cancel";
            // 
            // CPD_DefaultPropPage
            // 
            this.AcceptButton = this.OKButton;
            this.CancelButton = this.CancelBtn;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(460, 248);
            this.Controls.Add(this.ButtonsPanel);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ShowInTaskbar = false;
            this.Name = "CPD_DefaultPropPage";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Load += new System.EventHandler(this.CPD_DefaultPropPage_Load);
            this.ButtonsPanel.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
