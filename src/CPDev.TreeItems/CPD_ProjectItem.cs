/*
 * Property page for choosing an item's kind, name, source language and editor within a project.
 * PrepareLists fills the type combo with the integer codes 1 to 3, and the language combo with ST
 * plus every other language ID offered by the main window's editor/compilers. The Format handlers
 * turn those integers and editor objects into display text. A user's choice of language refills
 * the editor combo through FindEditorsForLanguage. HasErrors checks the fields in a fixed order,
 * stops at the first failure and optionally shows a message. MainWnd is assigned only in
 * PrepareLists, so PrepareLists must run before FindEditorsForLanguage.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using CPDev.CPD_Objects;
using CPDev.Public;
using CPDev.STComp05;

namespace CPDev.TreeItems
{
    public class CPD_ProjectItem : CPD_DefaultPropPage
    {
        #region Atributes

        /// <summary>
        /// Stays null until PrepareLists assigns it from Program.MainForm.
        /// </summary>
        protected ICPDevAppMainWindow MainWnd; // Referencja to CPDev GUI

        /// <summary>
        /// Must be set by the caller before validation. If it is null, HasErrors reports an
        /// internal error and the name-uniqueness check never runs.
        /// </summary>
        public CPD_Project MasterProject;

        private System.ComponentModel.IContainer components = null;
        private TableLayoutPanel tlpMain;
        private Label ObjectType;
        private Label ObjectName;
        private Label LanguageLabel;
        private Label SourceEditor;
        public ComboBox ObjectTypeCombo;
        public TextBox ObjectNameText;
        public ComboBox LanguageCombo;
        public ComboBox EditorCombo;
        private Panel panel1;

        #endregion


        #region Constructors

        public CPD_ProjectItem()
            : base()
        {
            InitializeComponent();
        }


        #endregion



        #region Methods / Functions
        

        public override void CPD_DefaultPropPage_Load(object sender, EventArgs e)
        {
            // Fields are copied into the controls only when the base page holds an item.
            if (Item != null)
                MoveDataToWindow();

            // Runs after MoveDataToWindow and replaces the designer's label texts with the shared
            // strings.
            LoadLanguageStrings();
        }



        public override void MoveDataToWindow()
        {
            base.MoveDataToWindow();
        }




        public override void LoadLanguageStrings()
        {
            base.LoadLanguageStrings();
            
            ObjectType.Text = CPDevShared.CPD_ProjectItem_ObjectType_Text;
            ObjectName.Text = CPDevShared.CPD_ProjectItem_ObjectName_Text;
            LanguageLabel.Text = CPDevShared.CPD_ProjectItem_LanguageLabel_Text;
            SourceEditor.Text = CPDevShared.CPD_ProjectItem_SourceEditor_Text;
        }





        /// <summary>
        /// List items are the boxed ints added in PrepareLists. Codes 1, 2 and 3 show program,
        /// function and function block, and any other int shows the msg_c150 text.
        /// </summary>
        private void ObjectTypeCombo_Format(object sender, ListControlConvertEventArgs e)
        {
            switch ((int)e.ListItem)
            {
                case 1:
                    e.Value = CPDevShared.CPD_ProjectItem_Program_constant;
                    break;
                case 2:
                    e.Value = CPDevShared.CPD_ProjectItem_Function_constant;
                    break;
                case 3:
                    e.Value = CPDevShared.CPD_ProjectItem_FunctionBlock_constant;
                    break;
                default:
                    e.Value = CPDevShared.msg_c150;
                    break;
            }
        }


        public void PrepareLists()
        {
            // Set up lists
            ObjectTypeCombo.Items.Clear();
            // The combo stores codes rather than text, so ObjectTypeCombo_Format supplies the
            // visible names.
            ObjectTypeCombo.Items.Add(1);
            ObjectTypeCombo.Items.Add(2);
            ObjectTypeCombo.Items.Add(3);




            MainWnd = Program.MainForm;

            // ST is always listed first. IndexOf skips IDs already present, so each ID appears
            // once, in order of first appearance; for example, compilers for ST, FBD and FBD give
            // [ST, FBD].
            var supported_langauges = new List<int>();
            supported_langauges.Add((int)LanguageIDs.LANGUAGE_ID_ST);
            foreach (CPDev.Public.CPDevLangEditorCompiler comp in MainWnd.CPDevEditorCompilers())
            {
                if (supported_langauges.IndexOf(comp.SupportedLanguageID) == -1)
                    supported_langauges.Add(comp.SupportedLanguageID);
            }



            // The list is rebuilt with nothing selected, so SelectedItem stays null until the user
            // or calling code selects a language.
            LanguageCombo.Items.Clear();
            foreach (var lang in supported_langauges)
            {
                LanguageCombo.Items.Add(lang);
            }
        }




        private void LanguageCombo_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Reacts only while the combo has focus, so a SelectedIndex set from code does not
            // refill the editors; code that sets the language must call FindEditorsForLanguage
            // itself.
            if (LanguageCombo.Focused)
                FindEditorsForLanguage();
        }



        public void FindEditorsForLanguage()
        {
            // Requires a selected language, because unboxing a null SelectedItem to int throws. It
            // also requires MainWnd to have been set by PrepareLists.
            int lang_sel = (int)LanguageCombo.SelectedItem;

            EditorCombo.Items.Clear();
            foreach (CPDev.Public.CPDevLangEditorCompiler comp in MainWnd.CPDevEditorCompilers())
            {
                if (comp.SupportedLanguageID == lang_sel)
                    EditorCombo.Items.Add(comp);
            }

            // The combo is enabled even when no editor matches. In that case SelectedItem stays
            // null and HasErrors reports that no editor is selected.
            EditorCombo.Enabled = true;

            // Select default
            if (EditorCombo.Items.Count > 0)
                EditorCombo.SelectedIndex = 0;
        }



        /// <summary>
        /// Any ID outside the listed cases is shown as its decimal number.
        /// </summary>
        private void LanguageCombo_Format(object sender, ListControlConvertEventArgs e)
        {
            switch ((int)e.ListItem)
            {
                case (int)LanguageIDs.LANGUAGE_ID_ASM: e.Value = "VMASM"; break;
                case (int)LanguageIDs.LANGUAGE_ID_C: e.Value = CPDevShared.CPDevConfig_DefChBB_Text; break;
                case (int)LanguageIDs.LANGUAGE_ID_FBD: e.Value = "FBD"; break;
                case (int)LanguageIDs.LANGUAGE_ID_IL: e.Value = "IL"; break;
                case (int)LanguageIDs.LANGUAGE_ID_LD: e.Value = "LD"; break;
                case (int)LanguageIDs.LANGUAGE_ID_SFC: e.Value = "SFC"; break;
                case (int)LanguageIDs.LANGUAGE_ID_ST: e.Value = "ST"; break;
                case (int)LanguageIDs.LANGUAGE_ID_UNK: e.Value = CPDevShared.msg_c237; break; // Nieznany
                default:
                    e.Value = string.Format("{0}", e.ListItem);
                    break;
            }
        }



        /// <summary>
        /// Returns true at the first failed check, in this order: type, empty name, identifier
        /// syntax, master project, uniqueness, language, editor. When hide_err is true, it
        /// validates without showing any message box.
        /// </summary>
        public override bool HasErrors(bool hide_err)
        {
            if (ObjectTypeCombo.SelectedItem == null)
            {
                if (!hide_err)
                    MessageBox.Show(this, CPDevShared.CPD_ProjectItem_NoTypeSelected, CPDevShared.gCPDevUserError, MessageBoxButtons.OK, MessageBoxIcon.Stop);
                return true;
            }

            if (string.IsNullOrEmpty(ObjectNameText.Text))
            {
                if (!hide_err)
                    MessageBox.Show(this, CPDevShared.CPD_ProjectItem_InvalidName, CPDevShared.gCPDevUserError, MessageBoxButtons.OK, MessageBoxIcon.Stop);
                return true;
            }

            if (!STUtils.IsValidIdentificatorName(ObjectNameText.Text, false, false))
            {
                if (!hide_err)
                    MessageBox.Show(this, CPDevShared.CPD_ProjectItem_InvalidName, CPDevShared.gCPDevUserError, MessageBoxButtons.OK, MessageBoxIcon.Stop);
                return true;
            }


            if (MasterProject == null)
            {
                if (!hide_err)
                    MessageBox.Show(this, CPDevShared.CPD_ProjectItem_InternalNoMaster, CPDevShared.gCPDevInternalError, MessageBoxButtons.OK, MessageBoxIcon.Stop);
                return true;
            }


            if (!MasterProject.IsUniqueIdentifier(ObjectNameText.Text, Item)) 
            {
                if (!hide_err)
                    MessageBox.Show(string.Format(CPDevShared.msg_a158, ObjectNameText.Text), CPDevShared.gCPDevUserError, MessageBoxButtons.OK, MessageBoxIcon.Stop);
                return true;
            }

            if (LanguageCombo.SelectedItem == null)
            {
                if (!hide_err)
                    MessageBox.Show(this, CPDevShared.CPD_ProjectItem_NoLanguageSelected, CPDevShared.gCPDevUserError, MessageBoxButtons.OK, MessageBoxIcon.Stop);
                return true;
            }


            if (EditorCombo.SelectedItem == null)
            {
                if (!hide_err)
                    MessageBox.Show(this, CPDevShared.CPD_ProjectItem_NoEditorSelected, CPDevShared.gCPDevUserError, MessageBoxButtons.OK, MessageBoxIcon.Stop);
                return true;
            }




            // All local checks passed, so the result comes from the base page's checks.
            return base.HasErrors(hide_err);
        }

        private void EditorCombo_Format(object sender, ListControlConvertEventArgs e)
        {
            // Items that are not CPDevLangEditorCompiler objects display the text "Error".
            var comp = e.ListItem as CPDevLangEditorCompiler;
            if (comp != null)
                e.Value = comp.DisplayName;
            else
                e.Value = "Error";
        }
        #endregion


        #region Designer

        /// <summary>
        /// Releases the designer component container before the base form disposes its own
        /// resources.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.tlpMain = new System.Windows.Forms.TableLayoutPanel();
            this.SourceEditor = new System.Windows.Forms.Label();
            this.EditorCombo = new System.Windows.Forms.ComboBox();
            this.LanguageCombo = new System.Windows.Forms.ComboBox();
            this.LanguageLabel = new System.Windows.Forms.Label();
            this.ObjectName = new System.Windows.Forms.Label();
            this.ObjectNameText = new System.Windows.Forms.TextBox();
            this.ObjectTypeCombo = new System.Windows.Forms.ComboBox();
            this.ObjectType = new System.Windows.Forms.Label();
            this.panel1 = new System.Windows.Forms.Panel();
            this.tlpMain.SuspendLayout();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // tlpMain
            // 
            this.tlpMain.ColumnCount = 2;
            this.tlpMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 30F));
            this.tlpMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 70F));
            this.tlpMain.Controls.Add(this.SourceEditor, 0, 4);
            this.tlpMain.Controls.Add(this.EditorCombo, 1, 4);
            this.tlpMain.Controls.Add(this.LanguageCombo, 1, 3);
            this.tlpMain.Controls.Add(this.LanguageLabel, 0, 3);
            this.tlpMain.Controls.Add(this.ObjectName, 0, 2);
            this.tlpMain.Controls.Add(this.ObjectNameText, 1, 2);
            this.tlpMain.Controls.Add(this.ObjectTypeCombo, 1, 1);
            this.tlpMain.Controls.Add(this.ObjectType, 0, 1);
            this.tlpMain.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tlpMain.Location = new System.Drawing.Point(0, 0);
            this.tlpMain.Margin = new System.Windows.Forms.Padding(20);
            this.tlpMain.Name = "tlpMain";
            this.tlpMain.RowCount = 6;
            this.tlpMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 10F));
            this.tlpMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 20F));
            this.tlpMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 20F));
            this.tlpMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 20F));
            this.tlpMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 20F));
            this.tlpMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 10F));
            this.tlpMain.Size = new System.Drawing.Size(456, 199);
            this.tlpMain.TabIndex = 2;
            // 
            // SourceEditor
            // 
            this.SourceEditor.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.SourceEditor.AutoSize = true;
            this.SourceEditor.Location = new System.Drawing.Point(93, 149);
            this.SourceEditor.Name = "SourceEditor";
            this.SourceEditor.Size = new System.Drawing.Size(40, 13);
            this.SourceEditor.TabIndex = 6;
            this.SourceEditor.Text = "Edytor:";
            // 
            // EditorCombo
            // 
            this.EditorCombo.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.EditorCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.EditorCombo.Enabled = false;
            this.EditorCombo.FormattingEnabled = true;
            this.EditorCombo.Location = new System.Drawing.Point(139, 145);
            this.EditorCombo.Name = "EditorCombo";
            this.EditorCombo.Size = new System.Drawing.Size(218, 21);
            this.EditorCombo.TabIndex = 7;
            this.EditorCombo.Format += new System.Windows.Forms.ListControlConvertEventHandler(this.EditorCombo_Format);
            // 
            // LanguageCombo
            // 
            this.LanguageCombo.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.LanguageCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.LanguageCombo.FormattingEnabled = true;
            this.LanguageCombo.Location = new System.Drawing.Point(139, 106);
            this.LanguageCombo.Name = "LanguageCombo";
            this.LanguageCombo.Size = new System.Drawing.Size(218, 21);
            this.LanguageCombo.TabIndex = 5;
            this.LanguageCombo.SelectedIndexChanged += new System.EventHandler(this.LanguageCombo_SelectedIndexChanged);
            this.LanguageCombo.Format += new System.Windows.Forms.ListControlConvertEventHandler(this.LanguageCombo_Format);
            // 
            // LanguageLabel
            // 
            this.LanguageLabel.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.LanguageLabel.AutoSize = true;
            this.LanguageLabel.Location = new System.Drawing.Point(50, 110);
            this.LanguageLabel.Name = "LanguageLabel";
            this.LanguageLabel.Size = new System.Drawing.Size(83, 13);
            this.LanguageLabel.TabIndex = 4;
            this.LanguageLabel.Text = "Jêzyk Ÿród³owy:";
            // 
            // ObjectName
            // 
            this.ObjectName.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.ObjectName.AutoSize = true;
            this.ObjectName.Location = new System.Drawing.Point(52, 71);
            this.ObjectName.Name = "ObjectName";
            this.ObjectName.Size = new System.Drawing.Size(81, 13);
            this.ObjectName.TabIndex = 2;
            this.ObjectName.Text = "Nazwa obiektu:";
            // 
            // ObjectNameText
            // 
            this.ObjectNameText.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.ObjectNameText.Location = new System.Drawing.Point(139, 67);
            this.ObjectNameText.Name = "ObjectNameText";
            this.ObjectNameText.Size = new System.Drawing.Size(218, 20);
            this.ObjectNameText.TabIndex = 3;
            // 
            // ObjectTypeCombo
            // 
            this.ObjectTypeCombo.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.ObjectTypeCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.ObjectTypeCombo.FormattingEnabled = true;
            this.ObjectTypeCombo.Location = new System.Drawing.Point(139, 28);
            this.ObjectTypeCombo.Name = "ObjectTypeCombo";
            this.ObjectTypeCombo.Size = new System.Drawing.Size(218, 21);
            this.ObjectTypeCombo.TabIndex = 1;
            this.ObjectTypeCombo.Format += new System.Windows.Forms.ListControlConvertEventHandler(this.ObjectTypeCombo_Format);
            // 
            // ObjectType
            // 
            this.ObjectType.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.ObjectType.AutoSize = true;
            this.ObjectType.Location = new System.Drawing.Point(67, 32);
            this.ObjectType.Name = "ObjectType";
            this.ObjectType.Size = new System.Drawing.Size(66, 13);
            this.ObjectType.TabIndex = 0;
            this.ObjectType.Text = "Typ obiektu:";
            // 
            // panel1
            // 
            this.panel1.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.panel1.Controls.Add(this.tlpMain);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(460, 203);
            this.panel1.TabIndex = 3;
            // 
            // CPD_ProjectItem
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(460, 248);
            this.Controls.Add(this.panel1);
            this.Name = "CPD_ProjectItem";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "";
            this.Controls.SetChildIndex(this.panel1, 0);
            this.tlpMain.ResumeLayout(false);
            this.tlpMain.PerformLayout();
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
