/*
 * Edits one STVariable on a property page. MoveDataToWindow copies the item's name, type,
 * location, comment, flag bits and initial value into the controls, and fills the type list from
 * the parsed project. StoreDataFromWindow writes those values back into the item. While the user
 * edits, each handler rebuilds an ST VAR block with CreateSTDeclaration and shows it in STVarDecl,
 * but only when its own control has focus, so values set from code during loading never overwrite
 * the item's stored declaration text. HasErrors reads my_parent, which only MoveDataToWindow sets,
 * so loading must come before validation.
 */
using System;
using System.Windows.Forms;
using CPDev;
using CPDev.Public;
using CPDev.CPD_Objects;
using CPDev.ConfigManager;
using CPDev.STComp04;
using CPDev.STComp05;
using System.Text;
using STVariable = CPDev.STComp04.STVariable;

namespace CPDev.TreeItems
{
	public class CPD_VariableForm : CPD_DefaultPropPage
   {
      /// <summary>
      /// Set from the item's parent in MoveDataToWindow. HasErrors reports an internal error while
      /// it is null. Type listing and the uniqueness check run only when it is a CPD_Project.
      /// </summary>
      public CPD_Objs my_parent = null;

      private System.ComponentModel.IContainer components = null;
      private System.Windows.Forms.GroupBox groupBox1;
      private System.Windows.Forms.CheckBox vaHardware;
      private System.Windows.Forms.CheckBox vaGlobal;
      private System.Windows.Forms.CheckBox vaRetain;
      private System.Windows.Forms.CheckBox vaConstant;
      private System.Windows.Forms.Label label3;
      private System.Windows.Forms.TextBox VarLocation;
      private System.Windows.Forms.GroupBox groupBox2;
      private AxSTCPD_Edit.AxSTCPD_Editor STVarDecl;
      private System.Windows.Forms.Label UserCommentLabel;
      private System.Windows.Forms.TextBox VarComment;
      private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
      private System.Windows.Forms.TextBox InitialValueText;
      private System.Windows.Forms.CheckBox InitValueCheckBox;
      private System.Windows.Forms.Label label1;
      private System.Windows.Forms.TextBox VarName;
      private System.Windows.Forms.Label label2;
      private System.Windows.Forms.ComboBox VarType;
      private System.Windows.Forms.CheckBox vaChannel;
      private System.Windows.Forms.CheckBox vaOutputMark;
      private System.Windows.Forms.CheckBox vaInputMark;

		public CPD_VariableForm()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}
      public override void MoveDataToWindow()
      {
         STVariable MyItem = this.Item as STVariable;

         // Any Item that is not an STVariable is treated the same as null, and the form is left
         // untouched.
         if (MyItem == null)  return; // Item może być nullem

         this.my_parent = this.Item.GetParentCPD_Object();
         VarName.Text               = MyItem.LNazwa;
         
         STVarDecl.ShowText         = MyItem.PhysCodeKbd;

         // A stored type string takes priority; otherwise the type is parsed out of the
         // declaration text.
         if (!String.IsNullOrEmpty(MyItem.VarTypeAsString))
         {
           this.VarType.Text = MyItem.VarTypeAsString;
         }
         else if (MyItem.PhysCodeKbd != null)
         {
           // The type is the first non-blank token after the first colon. For " x :
           // INT;\r\nEND_VAR", the text after the colon splits on prv_separators into "", "INT",
           // ... and gives "INT".
           int nColonIndex = MyItem.PhysCodeKbd.IndexOf(':');
           if (nColonIndex > -1)
           {
             string[] Splited = MyItem.PhysCodeKbd.Substring(nColonIndex + 1).Split(prv_separators);
             foreach (string oneElement in Splited)
             {
               if ((oneElement != null) && (oneElement.Trim().Length > 0))
               {
                 this.VarType.Text = oneElement.Trim();
                 break;
               }
             }
           }
         }

         // The global bit decides both which types are offered and whether the input/output marks
         // are shown.
         bool isGlobalVariable = CPD_Objs.HasBitSet(MyItem.VarVisibility, (int)CPD_Flags.efGlobal);
         vaGlobal.Checked           = isGlobalVariable;

			// filling combo box with variable type:
			CPD_Project Project = my_parent as CPD_Project;
         if (Project != null)
         {
            if (Project.ProjectParsed != null)
            foreach (SCPDev_TypeInfo oneTypeInfo in Project.ProjectParsed.GetAllUserTypeInfo())
				{
               // Type names containing '?' or '$' are never offered in the list.
               if (oneTypeInfo.UserTypeName.IndexOf('?') != -1 || oneTypeInfo.UserTypeName.IndexOf('$') != -1) continue;
               // Global variables are offered only basic, structured and alias types; any other
               // variable gets every listed type.
               if (isGlobalVariable)
               {
                  if ((oneTypeInfo.TypeCategory == VarTypeTypes.iecBasicType) ||
                      (oneTypeInfo.TypeCategory == VarTypeTypes.iecStructuredType) ||
                      (oneTypeInfo.TypeCategory == VarTypeTypes.iecTypeAlias))
                  {
                     VarType.Items.Add(oneTypeInfo.UserTypeName);
                  }
               }
               else
               {
                  VarType.Items.Add(oneTypeInfo.UserTypeName);
               }
				}
			}

         VarLocation.Text           = MyItem.VarLocDescr;
         VarComment.Text            = MyItem.UserComment;

         // flags:
         vaHardware.Checked         = CPD_Objs.HasBitSet(MyItem.VarVisibility, (int)CPD_Flags.hfGVAccess);
         vaRetain.Checked           = CPD_Objs.HasBitSet(MyItem.VarVisibility, (int)CPD_Flags.efRetain);
         vaConstant.Checked         = CPD_Objs.HasBitSet(MyItem.VarVisibility, (int)CPD_Flags.efIsConstant);
         vaChannel.Checked          = CPD_Objs.HasBitSet(MyItem.VarVisibility, (int)CPD_Flags.efCMultipGVApi);
         if (isGlobalVariable)
         {
           vaInputMark.Visible = true;
           vaOutputMark.Visible = true;

           // If both bits are set, input wins and output is shown unchecked.
           vaInputMark.Checked = CPD_Objs.HasBitSet(MyItem.VarVisibility, (int)CPD_Flags.efInput);
           if (vaInputMark.Checked)
           { vaOutputMark.Checked = false; }
           else
           {
             vaOutputMark.Checked = CPD_Objs.HasBitSet(MyItem.VarVisibility, (int)CPD_Flags.efOutput);
           }
         }
         else
         {
           vaInputMark.Visible = false;
           vaOutputMark.Visible = false;
         }


			// A null or empty initial value leaves the box unchecked; checking it also enables
			// InitialValueText through its handler.
			if (String.IsNullOrEmpty(MyItem.InitValue))
			{
				this.InitValueCheckBox.Checked = false;
				this.InitialValueText.Text = String.Empty;
			}
			else
			{
				this.InitValueCheckBox.Checked = true;
				this.InitialValueText.Text = MyItem.InitValue;
			}


         STVarDecl.ShowText = MyItem.PhysCodeKbd;
            

         base.MoveDataToWindow ();
      }

      public override void StoreDataFromWindow ()
      {
         STVariable MyItem = this.Item as STVariable;

         if (MyItem == null)  return; // Item może być nullem

         MyItem.LNazwa =  VarName.Text;
         // The declaration is taken from the editor as shown, whether it was generated by
         // CreateSTDeclaration or typed there.
         MyItem.PhysCodeKbd = STVarDecl.ShowText;
         MyItem.VarTypeAsString = VarType.Text;
         MyItem.VarLocDescr = VarLocation.Text;
         MyItem.UserComment = VarComment.Text;

         CPD_Objs.SetBitSet(ref MyItem.VarVisibility, vaHardware.Checked, (int)CPD_Flags.hfGVAccess);
         CPD_Objs.SetBitSet(ref MyItem.VarVisibility, vaRetain.Checked, (int)CPD_Flags.efRetain);
         CPD_Objs.SetBitSet(ref MyItem.VarVisibility, vaConstant.Checked, (int)CPD_Flags.efIsConstant);
         CPD_Objs.SetBitSet(ref MyItem.VarVisibility, vaGlobal.Checked , (int)CPD_Flags.efGlobal);
         CPD_Objs.SetBitSet(ref MyItem.VarVisibility, vaChannel.Checked, (int)CPD_Flags.efCMultipGVApi);

         // Input and output bits are written only for global variables; for others they keep their
         // earlier values.
         if (vaGlobal.Checked)
         {
           CPD_Objs.SetBitSet(ref MyItem.VarVisibility, vaInputMark.Checked, (int)CPD_Flags.efInput);
           CPD_Objs.SetBitSet(ref MyItem.VarVisibility, vaOutputMark.Checked, (int)CPD_Flags.efOutput);
         }

			if (InitValueCheckBox.Checked)
			{
				MyItem.InitValue = this.InitialValueText.Text;
			}
			else
			{
				// Unchecking stores null, which MoveDataToWindow reads back as no initial value.
				MyItem.InitValue = null;
			}
         base.StoreDataFromWindow();
      }
      /// <summary>
      /// Checks run in a fixed order and stop at the first failure: item, parent, empty name,
      /// identifier syntax, then uniqueness. Each failure returns true, and a message box appears
      /// only when hide_err is false.
      /// </summary>
      public override bool HasErrors(bool hide_err)
      {
         STVariable MyItem = this.Item as STVariable;

         if (MyItem == null) {
            if (!hide_err)
               MessageBox.Show(CPDevShared.msg_c112, CPDevShared.gCPDevInternalError, MessageBoxButtons.OK, MessageBoxIcon.Error);
            return true;
         }
         if (this.my_parent == null) {
            if (!hide_err)
               MessageBox.Show(CPDevShared.msg_c113, CPDevShared.gCPDevInternalError, MessageBoxButtons.OK, MessageBoxIcon.Error);
            return true;
         }
			if (VarName.Text == null || VarName.Text.Length == 0)
			{
				if (!hide_err)
					MessageBox.Show(CPDevShared.msg_c114, CPDevShared.gCPDevUserError, MessageBoxButtons.OK, MessageBoxIcon.Error); 
				return true;
			}

		   if (!CPDev.STComp05.STUtils.IsValidIdentificatorName(VarName.Text))
		   {
			   if (!hide_err)
				   MessageBox.Show(String.Format(CPDevShared.msg_c115, VarName.Text), CPDevShared.gCPDevUserError, MessageBoxButtons.OK, MessageBoxIcon.Error); 
			   return true;
		   }
		   CPD_Project proj = this.my_parent as CPD_Project;
         if (proj != null)
         {
            CPD_Project Project = my_parent as CPD_Project;
            if (Project != null)
            {
               // The uniqueness check runs only when the parent is a project, and it receives
               // MyItem along with the name.
               if (!Project.IsUniqueIdentifier(VarName.Text, MyItem))
               {
                  if (!hide_err)
                  {
                     MessageBox.Show(String.Format(CPDevShared.msg_c116, VarName.Text), CPDevShared.gCPDevUserError, MessageBoxButtons.OK, MessageBoxIcon.Error);
                  }
                  return true;
               }
            }
         }

         // All local checks passed, so the base class gives the final answer.
         return base.HasErrors (hide_err);
      }

      /// <summary>
      /// Tworzy deklarację zmiennej w języku ST na podstawie ustawień okna.
      /// </summary>
      public string CreateSTDeclaration()
      {
         // Builds the text from the controls alone. For example, global, retain, name Motor,
         // address MW10, type INT and initial value 5 give "VAR_GLOBAL RETAIN \r\n Motor AT %MW10
         // : INT := 5;\r\nEND_VAR\r\n".
         StringBuilder pkbd = new StringBuilder();

         if (vaGlobal.Checked)
            pkbd.Append("VAR_GLOBAL ");
         else
            pkbd.Append("VAR ");
         // At most one of CONSTANT, RETAIN or the channel marker is emitted, in that priority,
         // even if several boxes are checked.
         if (vaConstant.Checked)
            pkbd.Append("CONSTANT ");
         else if (vaRetain.Checked)
            pkbd.Append("RETAIN ");
         else if (vaChannel.Checked)
            pkbd.Append("(*$CHANNEL*) ");

         // Input/output markers appear only in global declarations, matching StoreDataFromWindow.
         if (vaGlobal.Checked)
         {
           if (vaInputMark.Checked)
             pkbd.Append("(*$INPUTMARK*) ");

           if (vaOutputMark.Checked)
             pkbd.Append("(*$OUTPUTMARK*) ");
         }

         pkbd.Append("\r\n ");
         pkbd.Append(VarName.Text);
         if (vaHardware.Checked)
         {
            pkbd.Append(" AT ");
            // The '%' prefix is added only when missing: "MW10" becomes "%MW10", and "%MW10" stays
            // as it is.
            if (!VarLocation.Text.StartsWith("%"))
               pkbd.Append('%');
            pkbd.Append(VarLocation.Text);
         }
       if (!String.IsNullOrEmpty(VarComment.Text))
       {
         pkbd.AppendFormat(" (*$COMMENT {0}*)", VarComment.Text);
       }
       pkbd.Append(" : ");
         pkbd.Append(VarType.Text);

         if (InitValueCheckBox.Checked)
         {
            pkbd.Append(" := ");
            pkbd.Append(InitialValueText.Text);
         }

         pkbd.Append(";");
         pkbd.Append("\r\nEND_VAR\r\n");

         return pkbd.ToString();
      }

      /// <summary>
      /// Each handler is guarded by Focused, so text set from code in MoveDataToWindow does not
      /// replace the loaded declaration.
      /// </summary>
      private void VarName_TextChanged(object sender, System.EventArgs e)
      {
         if (VarName.Focused)
            STVarDecl.ShowText = CreateSTDeclaration();
      }

      private void vaConstant_CheckedChanged(object sender, System.EventArgs e)
      {
         // Checking Constant clears Retain, Hardware and Channel. Their handlers fire, but those
         // controls are not focused, so they neither cascade further nor rebuild the declaration;
         // this handler rebuilds it once.
         if (vaConstant.Checked && vaConstant.Focused)   
         { 
            vaRetain.Checked= false; 
            vaHardware.Checked = false;
            vaChannel.Checked = false;
         }
         if (vaConstant.Focused)
            STVarDecl.ShowText = CreateSTDeclaration();
      }

      private void vaRetain_CheckedChanged(object sender, System.EventArgs e)
      {
         // Retain excludes Constant and Channel but may be combined with an address.
         if (vaRetain.Focused && vaRetain.Checked)
         { 
            vaConstant.Checked = false; 
            vaChannel.Checked = false;
         }
         if (vaRetain.Focused)
            STVarDecl.ShowText = CreateSTDeclaration();
      }

		private void vaGlobal_CheckedChanged(object sender, System.EventArgs e)
		{
		   if (vaGlobal.Focused)
		      STVarDecl.ShowText = CreateSTDeclaration();
		}

      private void vaHardware_CheckedChanged(object sender, System.EventArgs e)
      {
         // Enabling is done outside the focus check, so loading values from code also updates the
         // location box.
         VarLocation.Enabled = vaHardware.Checked;
         if (vaHardware.Focused)
         {
            if (vaHardware.Checked)
               vaConstant.Checked= false;

            // When the user toggles the box in either direction and the location is blank, "0000"
            // is filled in; CreateSTDeclaration then writes it as "%0000".
            if (VarLocation.Text.Trim().Length == 0)
               VarLocation.Text = "0000";

            STVarDecl.ShowText = CreateSTDeclaration();
         }
      }

      private void VarLocation_TextChanged(object sender, System.EventArgs e)
      {
         if (VarLocation.Focused)
            STVarDecl.ShowText = CreateSTDeclaration();
      }

      private void VarType_TextChanged(object sender, System.EventArgs e)
      {
         if (VarType.Focused)
            STVarDecl.ShowText = CreateSTDeclaration();
      }

      /// <summary>
      /// Captions are applied first, then the editor's highlight set and read-only state are read
      /// from user configuration.
      /// </summary>
      private void CPD_VariableForm_Load(object sender, System.EventArgs e)
      {
         LoadLanguageStrings();
         // The long string is only the default used when the configuration key is absent.
         STVarDecl.HighlightSet = ConfigManager.ConfigManager.DefaultUsr.ReadConfigString("Global.STHighLightSet", "$00002080, clNone, 1, 0, 0|clGreen, clNone, 0, 1, 0|clOlive, $00F0F0F0, 0, 0, 0|$00F0F0F0, $00AA0D04, 0, 0, 0|clNone, clNone, 0, 0, 0|$0000AFAF, clWhite, 0, 0, 0|$1040A0, clSilver, 0, 0, 0|clBlue, clNone, 1, 0, 0|clNavy, clNone, 0, 0, 0|$00004000, clAqua, 0, 0, 0|clSilver, clBlack, 0, 0, 0|clGray, $00D0D0D0, 0, 0, 0|clYellow, clTeal, 0, 0, 0|clGray, clYellow, 0, 0, 0|clNone, clNone, 0, 0, 0");
         // The integer setting, 0 by default, is passed straight to the editor's ReadOnly.
         STVarDecl.ReadOnly = ConfigManager.ConfigManager.DefaultUsr.ReadConfigInt("Global.AdvancedUserMode", 0);
      }

      /// <summary>
      /// The base captions are loaded first, and then each control's text here is replaced with a
      /// shared localized string.
      /// </summary>
      public override void LoadLanguageStrings()
      {
         base.LoadLanguageStrings();
         label1.Text = CPDevShared.msg_c038;//"Nazwa:";
         groupBox1.Text = CPDevShared.msg_c028;//"Parametry zmiennej";
         vaHardware.Text = CPDevShared.msg_c032;//"Adres:";
         vaGlobal.Text = CPDevShared.msg_c033;//"Globalna";
         vaRetain.Text = CPDevShared.msg_c034;//"Podtrzymywana";
         vaConstant.Text = CPDevShared.msg_c035;//"Stała";
         label3.Text = CPDevShared.msg_c036;//"Atrybuty:";
         label2.Text = CPDevShared.msg_c037;//"Typ:";
       groupBox2.Text = CPDevShared.CPD_IECDeclaration;// "Deklaracja w języku ST";
         this.Text = CPDevShared.globalVariablePropertyText;
         InitValueCheckBox.Text = CPDevShared.msg_c214;
         UserCommentLabel.Text = CPDevShared.msg_c215;
         vaChannel.Text = CPDevShared.msg_c310;//Kanał
         vaInputMark.Text = CPDevShared.CPD_VariableForm_vaInputMark_Text;
         vaOutputMark.Text = CPDevShared.CPD_VariableForm_vaOutputMark_Text;
      }

		private void InitValueCheckBox_CheckedChanged(object sender, EventArgs e)
		{
			// Enabling tracks the checkbox even when it is changed from code, so a loaded initial
			// value stays editable.
			this.InitialValueText.Enabled = this.InitValueCheckBox.Checked;
			if (InitValueCheckBox.Focused)
			{
				STVarDecl.ShowText = CreateSTDeclaration();
			}
		}

      private void InitValue_TextChanged(object sender, EventArgs e)
      {
         if (InitialValueText.Focused)
         {
            STVarDecl.ShowText = CreateSTDeclaration();
         }
      }

      private void VarComment_TextChanged(object sender, EventArgs e)
      {
         if (VarComment.Focused)
         {
            STVarDecl.ShowText = CreateSTDeclaration();
         }
      }

      /// <summary>
      /// Channel excludes Retain and Constant; as with the other flags, unchecking the others from
      /// code does not rebuild the declaration twice.
      /// </summary>
      private void vaChannel_CheckedChanged(object sender, EventArgs e)
      {
         if (vaChannel.Focused)
         {
            if (vaChannel.Checked)
            {
               vaRetain.Checked = false;
               vaConstant.Checked = false;
            }
            STVarDecl.ShowText = CreateSTDeclaration();
         }
      }

      /// <summary>
      /// Input and output marks are kept mutually exclusive when the user toggles them.
      /// </summary>
      private void vaInputMark_CheckedChanged(object sender, EventArgs e)
      {
        if (vaInputMark.Focused)
        {
          if (vaInputMark.Checked)
          {
            vaOutputMark.Checked = false;
          }

          STVarDecl.ShowText = CreateSTDeclaration();
        }
      }

      /// <summary>
      /// Mirror of the input handler: checking output clears input before the declaration is
      /// rebuilt.
      /// </summary>
      private void vaOutputMark_CheckedChanged(object sender, EventArgs e)
      {
        if (vaOutputMark.Focused)
        {
          if (vaOutputMark.Checked)
          {
            vaInputMark.Checked = false;
          }

          STVarDecl.ShowText = CreateSTDeclaration();
        }
      }

      /// <summary>
      /// Disposes the designer component container, then the base form.
      /// </summary>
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
      /// Creates and lays out the controls. vaGlobal starts checked and disabled, while VarLocation
      /// and InitialValueText start disabled until their checkboxes enable them. Every checkbox and
      /// text field has its change event wired to a handler that may rebuild the declaration.
      /// </summary>
      private void InitializeComponent()
      {
         System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CPD_VariableForm));
         this.groupBox1 = new System.Windows.Forms.GroupBox();
         this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
         this.label3 = new System.Windows.Forms.Label();
         this.vaConstant = new System.Windows.Forms.CheckBox();
         this.vaRetain = new System.Windows.Forms.CheckBox();
         this.vaGlobal = new System.Windows.Forms.CheckBox();
         this.vaHardware = new System.Windows.Forms.CheckBox();
         this.VarLocation = new System.Windows.Forms.TextBox();
         this.VarComment = new System.Windows.Forms.TextBox();
         this.UserCommentLabel = new System.Windows.Forms.Label();
         this.InitValueCheckBox = new System.Windows.Forms.CheckBox();
         this.label1 = new System.Windows.Forms.Label();
         this.VarName = new System.Windows.Forms.TextBox();
         this.label2 = new System.Windows.Forms.Label();
         this.VarType = new System.Windows.Forms.ComboBox();
         this.InitialValueText = new System.Windows.Forms.TextBox();
         this.vaChannel = new System.Windows.Forms.CheckBox();
         this.groupBox2 = new System.Windows.Forms.GroupBox();
         this.STVarDecl = new AxSTCPD_Edit.AxSTCPD_Editor();
         this.vaInputMark = new System.Windows.Forms.CheckBox();
         this.vaOutputMark = new System.Windows.Forms.CheckBox();
         this.groupBox1.SuspendLayout();
         this.tableLayoutPanel1.SuspendLayout();
         this.groupBox2.SuspendLayout();
         ((System.ComponentModel.ISupportInitialize)(this.STVarDecl)).BeginInit();
         this.SuspendLayout();
         // 
         // groupBox1
         // 
         this.groupBox1.Controls.Add(this.tableLayoutPanel1);
         this.groupBox1.Dock = System.Windows.Forms.DockStyle.Top;
         this.groupBox1.Location = new System.Drawing.Point(0, 0);
         this.groupBox1.Name = "groupBox1";
         this.groupBox1.Size = new System.Drawing.Size(581, 151);
         this.groupBox1.TabIndex = 0;
         this.groupBox1.TabStop = false;
         this.groupBox1.Text = "Parametry zmiennej";
         // 
         // tableLayoutPanel1
         // 
         this.tableLayoutPanel1.ColumnCount = 6;
         this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 12.66533F));
         this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 13.99965F));
         this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 20.66948F));
         this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 15.33931F));
         this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 16.66385F));
         this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 20.66238F));
         this.tableLayoutPanel1.Controls.Add(this.vaOutputMark, 4, 2);
         this.tableLayoutPanel1.Controls.Add(this.vaInputMark, 3, 2);
         this.tableLayoutPanel1.Controls.Add(this.label3, 0, 1);
         this.tableLayoutPanel1.Controls.Add(this.vaConstant, 1, 1);
         this.tableLayoutPanel1.Controls.Add(this.vaRetain, 2, 1);
         this.tableLayoutPanel1.Controls.Add(this.vaGlobal, 3, 1);
         this.tableLayoutPanel1.Controls.Add(this.vaHardware, 4, 1);
         this.tableLayoutPanel1.Controls.Add(this.VarLocation, 5, 1);
         this.tableLayoutPanel1.Controls.Add(this.VarComment, 4, 3);
         this.tableLayoutPanel1.Controls.Add(this.UserCommentLabel, 3, 3);
         this.tableLayoutPanel1.Controls.Add(this.InitValueCheckBox, 0, 3);
         this.tableLayoutPanel1.Controls.Add(this.label1, 0, 0);
         this.tableLayoutPanel1.Controls.Add(this.VarName, 1, 0);
         this.tableLayoutPanel1.Controls.Add(this.label2, 3, 0);
         this.tableLayoutPanel1.Controls.Add(this.VarType, 4, 0);
         this.tableLayoutPanel1.Controls.Add(this.InitialValueText, 2, 3);
         this.tableLayoutPanel1.Controls.Add(this.vaChannel, 1, 2);
         this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
         this.tableLayoutPanel1.Location = new System.Drawing.Point(3, 16);
         this.tableLayoutPanel1.Name = "tableLayoutPanel1";
         this.tableLayoutPanel1.RowCount = 4;
         this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 25F));
         this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 25F));
         this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 25F));
         this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 25F));
         this.tableLayoutPanel1.Size = new System.Drawing.Size(575, 132);
         this.tableLayoutPanel1.TabIndex = 0;
         // 
         // label3
         // 
         this.label3.Anchor = System.Windows.Forms.AnchorStyles.Right;
         this.label3.AutoSize = true;
         this.label3.Location = new System.Drawing.Point(21, 59);
         this.label3.Name = "label3";
         this.tableLayoutPanel1.SetRowSpan(this.label3, 2);
         this.label3.Size = new System.Drawing.Size(48, 13);
         this.label3.TabIndex = 4;
         this.label3.Text = "Atrybuty:";
         // 
         // vaConstant
         // 
         this.vaConstant.Anchor = System.Windows.Forms.AnchorStyles.None;
         this.vaConstant.AutoSize = true;
         this.vaConstant.Location = new System.Drawing.Point(86, 41);
         this.vaConstant.Name = "vaConstant";
         this.vaConstant.Size = new System.Drawing.Size(52, 17);
         this.vaConstant.TabIndex = 5;
         this.vaConstant.Text = "Sta³a";
         this.vaConstant.UseVisualStyleBackColor = true;
         this.vaConstant.CheckedChanged += new System.EventHandler(this.vaConstant_CheckedChanged);
         // 
         // vaRetain
         // 
         this.vaRetain.Anchor = System.Windows.Forms.AnchorStyles.None;
         this.vaRetain.AutoSize = true;
         this.vaRetain.Location = new System.Drawing.Point(161, 41);
         this.vaRetain.Name = "vaRetain";
         this.vaRetain.Size = new System.Drawing.Size(100, 17);
         this.vaRetain.TabIndex = 6;
         this.vaRetain.Text = "Podtrzymywana";
         this.vaRetain.UseVisualStyleBackColor = true;
         this.vaRetain.CheckedChanged += new System.EventHandler(this.vaRetain_CheckedChanged);
         // 
         // vaGlobal
         // 
         this.vaGlobal.Anchor = System.Windows.Forms.AnchorStyles.Right;
         this.vaGlobal.AutoSize = true;
         this.vaGlobal.Checked = true;
         this.vaGlobal.CheckState = System.Windows.Forms.CheckState.Checked;
         this.vaGlobal.Enabled = false;
         this.vaGlobal.Location = new System.Drawing.Point(287, 41);
         this.vaGlobal.Name = "vaGlobal";
         this.vaGlobal.Size = new System.Drawing.Size(68, 17);
         this.vaGlobal.TabIndex = 7;
         this.vaGlobal.Text = "Globalna";
         this.vaGlobal.UseVisualStyleBackColor = true;
         this.vaGlobal.CheckedChanged += new System.EventHandler(this.vaGlobal_CheckedChanged);
         // 
         // vaHardware
         // 
         this.vaHardware.Anchor = System.Windows.Forms.AnchorStyles.Right;
         this.vaHardware.AutoSize = true;
         this.vaHardware.Location = new System.Drawing.Point(394, 41);
         this.vaHardware.Name = "vaHardware";
         this.vaHardware.Size = new System.Drawing.Size(56, 17);
         this.vaHardware.TabIndex = 8;
         this.vaHardware.Text = "Adres:";
         this.vaHardware.UseVisualStyleBackColor = true;
         this.vaHardware.CheckedChanged += new System.EventHandler(this.vaHardware_CheckedChanged);
         // 
         // VarLocation
         // 
         this.VarLocation.Anchor = System.Windows.Forms.AnchorStyles.None;
         this.VarLocation.Enabled = false;
         this.VarLocation.Location = new System.Drawing.Point(466, 39);
         this.VarLocation.Name = "VarLocation";
         this.VarLocation.Size = new System.Drawing.Size(95, 20);
         this.VarLocation.TabIndex = 9;
         this.VarLocation.TextChanged += new System.EventHandler(this.VarLocation_TextChanged);
         // 
         // VarComment
         // 
         this.VarComment.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
         this.tableLayoutPanel1.SetColumnSpan(this.VarComment, 2);
         this.VarComment.Font = new System.Drawing.Font("Courier New", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
         this.VarComment.Location = new System.Drawing.Point(361, 104);
         this.VarComment.Name = "VarComment";
         this.VarComment.Size = new System.Drawing.Size(211, 22);
         this.VarComment.TabIndex = 13;
         this.VarComment.TextChanged += new System.EventHandler(this.VarComment_TextChanged);
         // 
         // UserCommentLabel
         // 
         this.UserCommentLabel.Anchor = System.Windows.Forms.AnchorStyles.Right;
         this.UserCommentLabel.AutoSize = true;
         this.UserCommentLabel.Location = new System.Drawing.Point(295, 109);
         this.UserCommentLabel.Name = "UserCommentLabel";
         this.UserCommentLabel.Size = new System.Drawing.Size(60, 13);
         this.UserCommentLabel.TabIndex = 12;
         this.UserCommentLabel.Text = "Komentarz:";
         // 
         // InitValueCheckBox
         // 
         this.InitValueCheckBox.Anchor = System.Windows.Forms.AnchorStyles.Right;
         this.InitValueCheckBox.AutoSize = true;
         this.tableLayoutPanel1.SetColumnSpan(this.InitValueCheckBox, 2);
         this.InitValueCheckBox.Location = new System.Drawing.Point(19, 107);
         this.InitValueCheckBox.Name = "InitValueCheckBox";
         this.InitValueCheckBox.Size = new System.Drawing.Size(130, 17);
         this.InitValueCheckBox.TabIndex = 10;
         this.InitValueCheckBox.Text = "Wartoœæ pocz¹tkowa:";
         this.InitValueCheckBox.UseVisualStyleBackColor = true;
         this.InitValueCheckBox.CheckedChanged += new System.EventHandler(this.InitValueCheckBox_CheckedChanged);
         // 
         // label1
         // 
         this.label1.Anchor = System.Windows.Forms.AnchorStyles.Right;
         this.label1.AutoSize = true;
         this.label1.Location = new System.Drawing.Point(26, 10);
         this.label1.Name = "label1";
         this.label1.Size = new System.Drawing.Size(43, 13);
         this.label1.TabIndex = 0;
         this.label1.Text = "Nazwa:";
         // 
         // VarName
         // 
         this.VarName.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
         this.tableLayoutPanel1.SetColumnSpan(this.VarName, 2);
         this.VarName.Font = new System.Drawing.Font("Courier New", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
         this.VarName.Location = new System.Drawing.Point(75, 5);
         this.VarName.Name = "VarName";
         this.VarName.Size = new System.Drawing.Size(192, 22);
         this.VarName.TabIndex = 1;
         this.VarName.TextChanged += new System.EventHandler(this.VarName_TextChanged);
         // 
         // label2
         // 
         this.label2.Anchor = System.Windows.Forms.AnchorStyles.Right;
         this.label2.AutoSize = true;
         this.label2.Location = new System.Drawing.Point(327, 10);
         this.label2.Name = "label2";
         this.label2.Size = new System.Drawing.Size(28, 13);
         this.label2.TabIndex = 2;
         this.label2.Text = "Typ:";
         // 
         // VarType
         // 
         this.VarType.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
         this.tableLayoutPanel1.SetColumnSpan(this.VarType, 2);
         this.VarType.Font = new System.Drawing.Font("Courier New", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
         this.VarType.FormattingEnabled = true;
         this.VarType.Location = new System.Drawing.Point(361, 4);
         this.VarType.Name = "VarType";
         this.VarType.Size = new System.Drawing.Size(211, 24);
         this.VarType.TabIndex = 3;
         this.VarType.TextChanged += new System.EventHandler(this.VarType_TextChanged);
         // 
         // InitialValueText
         // 
         this.InitialValueText.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
         this.InitialValueText.Enabled = false;
         this.InitialValueText.Font = new System.Drawing.Font("Courier New", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
         this.InitialValueText.Location = new System.Drawing.Point(155, 104);
         this.InitialValueText.Name = "InitialValueText";
         this.InitialValueText.Size = new System.Drawing.Size(112, 22);
         this.InitialValueText.TabIndex = 11;
         this.InitialValueText.TextChanged += new System.EventHandler(this.InitValue_TextChanged);
         // 
         // vaChannel
         // 
         this.vaChannel.Anchor = System.Windows.Forms.AnchorStyles.None;
         this.vaChannel.AutoSize = true;
         this.vaChannel.Location = new System.Drawing.Point(84, 74);
         this.vaChannel.Name = "vaChannel";
         this.vaChannel.Size = new System.Drawing.Size(55, 17);
         this.vaChannel.TabIndex = 14;
         this.vaChannel.Text = "Kana³";
         this.vaChannel.UseVisualStyleBackColor = true;
         this.vaChannel.CheckedChanged += new System.EventHandler(this.vaChannel_CheckedChanged);
         // 
         // groupBox2
         // 
         this.groupBox2.Controls.Add(this.STVarDecl);
         this.groupBox2.Dock = System.Windows.Forms.DockStyle.Fill;
         this.groupBox2.Location = new System.Drawing.Point(0, 151);
         this.groupBox2.Name = "groupBox2";
         this.groupBox2.Size = new System.Drawing.Size(581, 137);
         this.groupBox2.TabIndex = 1;
         this.groupBox2.TabStop = false;
         this.groupBox2.Text = "Deklaracja w jêzyku ST";
         // 
         // STVarDecl
         // 
         this.STVarDecl.Dock = System.Windows.Forms.DockStyle.Fill;
         this.STVarDecl.Location = new System.Drawing.Point(3, 16);
         this.STVarDecl.Name = "STVarDecl";
         this.STVarDecl.OcxState = ((System.Windows.Forms.AxHost.State)(resources.GetObject("STVarDecl.OcxState")));
         this.STVarDecl.Size = new System.Drawing.Size(575, 118);
         this.STVarDecl.TabIndex = 0;
         // 
         // vaInputMark
         // 
         this.vaInputMark.Anchor = System.Windows.Forms.AnchorStyles.None;
         this.vaInputMark.AutoSize = true;
         this.vaInputMark.Location = new System.Drawing.Point(282, 74);
         this.vaInputMark.Name = "vaInputMark";
         this.vaInputMark.Size = new System.Drawing.Size(64, 17);
         this.vaInputMark.TabIndex = 15;
         this.vaInputMark.Text = "Wejœcie";
         this.vaInputMark.UseVisualStyleBackColor = true;
         this.vaInputMark.CheckedChanged += new System.EventHandler(this.vaInputMark_CheckedChanged);
         // 
         // vaOutputMark
         // 
         this.vaOutputMark.Anchor = System.Windows.Forms.AnchorStyles.None;
         this.vaOutputMark.AutoSize = true;
         this.vaOutputMark.Location = new System.Drawing.Point(374, 74);
         this.vaOutputMark.Name = "vaOutputMark";
         this.vaOutputMark.Size = new System.Drawing.Size(63, 17);
         this.vaOutputMark.TabIndex = 16;
         this.vaOutputMark.Text = "Wyjœcie";
         this.vaOutputMark.UseVisualStyleBackColor = true;
         this.vaOutputMark.CheckedChanged += new System.EventHandler(this.vaOutputMark_CheckedChanged);
         // 
         // CPD_VariableForm
         // 
         this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
         this.ClientSize = new System.Drawing.Size(581, 333);
         this.Controls.Add(this.groupBox2);
         this.Controls.Add(this.groupBox1);
         this.Name = "CPD_VariableForm";
         this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
         this.Load += new System.EventHandler(this.CPD_VariableForm_Load);
         this.Controls.SetChildIndex(this.groupBox1, 0);
         this.Controls.SetChildIndex(this.groupBox2, 0);
         this.groupBox1.ResumeLayout(false);
         this.tableLayoutPanel1.ResumeLayout(false);
         this.tableLayoutPanel1.PerformLayout();
         this.groupBox2.ResumeLayout(false);
         ((System.ComponentModel.ISupportInitialize)(this.STVarDecl)).EndInit();
         this.ResumeLayout(false);
      }
      #endregion

      /// <summary>
      /// Characters that end the type token when the type is parsed from the declaration text after
      /// the colon.
      /// </summary>
      internal static char[] prv_separators = new char[] { ' ', '\n', '\r', '\0', ';', '%' };
	}
}
