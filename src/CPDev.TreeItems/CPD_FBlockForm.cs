/*
 * Property dialog for a function block whose name appears both in a name box and inside its source
 * text. With auto-update on, leaving the code editor splits the code around the name found in it.
 * The text before and after the name is kept in PredIdentName and SuccIdentName, and the found
 * name goes into the name box. Editing the name box afterwards rebuilds the code from those parts
 * and the new name. MoveDataToWindow runs one split on load, so a name edit can rebuild the code
 * from the start.
 */
using System;
using System.Windows.Forms;
using CPDev.CPD_Objects;
using CPDev.STComp05;

namespace CPDev.TreeItems
{
    /// <summary>
    /// Function block properties: the name and the code, the name inside the code kept in step with the name field.
    /// </summary>
    public class CPD_FBlockForm : CPD_DefaultPropPage
    {
        /// <summary>
        /// Set on load. While it is null, AutoUpdateName is false and no splitting or rebuilding
        /// happens.
        /// </summary>
        public CPD_Project my_parent = null;
        /// <summary>
        /// Null until the first split, and replaced by every later split.
        /// </summary>
        protected string PredIdentName, SuccIdentName;

        protected TableLayoutPanel tlpMain;
        protected Label lName, lCode;
        protected TextBox ItemName;
        protected AxSTCPD_Edit.AxSTCPD_Editor ItemCode;

        public CPD_FBlockForm()
        {
            InitializeComponent();
        }

        public override void MoveDataToWindow()
        {
            // An item that is not an STIdentificator leaves the form empty and DataMoved unset.
            STComp04.STIdentificator myItem = Item as STComp04.STIdentificator;
            if (myItem == null)
                return;
            ItemName.Text = myItem.LNazwa;
            ItemCode.ShowText = myItem.PhysCodeKbd;
            my_parent = FindProject();
            // Inside a package, OK is disabled.
            DisableFeatures(myItem.GetParentCPD_Object() is STComp04.STPackage);
            ItemCode_Leave(this, EventArgs.Empty);
            base.MoveDataToWindow();
        }

        public override bool HasErrors(bool hide_err)
        {
            // Short-circuits, so base checks run only when the name is valid.
            return HasNameErrors(ItemName.Text, hide_err) || base.HasErrors(hide_err);
        }

        public override void StoreDataFromWindow()
        {
            STComp04.STIdentificator myItem = Item as STComp04.STIdentificator;
            if (myItem == null)
                return;
            myItem.LNazwa = ItemName.Text;
            myItem.PhysCodeKbd = ItemCode.ShowText;
            base.StoreDataFromWindow();
        }

        public override void LoadLanguageStrings()
        {
            base.LoadLanguageStrings();
            this.Text = CPDevShared.CPD_PropPageTitle;
            lName.Text = CPDevShared.msg_c038;
            lCode.Text = CPDevShared.msg_c046;
        }

        protected bool AutoUpdateName
        {
            // The config value is read with 1 as its default. A value of 0 turns syncing off.
            get { return my_parent != null && ConfigManager.ConfigManager.DefaultUsr.ReadConfigInt("Global.UseAutoUpdatePropName", 1) != 0; }
        }

        protected int LanguageSetting()
        {
            CPDev.Public.ICPDevAppMainWindow mo = this.Owner as CPDev.Public.ICPDevAppMainWindow;
            // Without the main window as owner, 0 is passed as the language setting.
            return (mo != null) ? mo.GetCompilerSettingForProject(1, my_parent) : 0;
        }

        /// <summary>Splits the code around the item name; returns the name found in it.</summary>
        protected virtual string SplitCode(string code)
        {
            string name;
            STLangHelper.FBlock_SplitToParts(code, LanguageSetting(), out PredIdentName, out name, out SuccIdentName);
            return name;
        }

        protected virtual string MergeCode()
        {
            return STComp04.STUtils.StrMergeNotNull(new string[] { PredIdentName, ItemName.Text, SuccIdentName });
        }

        protected void ItemPart_TextChanged(object sender, EventArgs e)
        {
            // Before any split, the parts are null, so typing cannot overwrite the code.
            if (AutoUpdateName && PredIdentName != null)
                ItemCode.ShowText = MergeCode();
        }

        protected virtual void ItemCode_Leave(object sender, EventArgs e)
        {
            if (!AutoUpdateName)
                return;
            string name = SplitCode(ItemCode.ShowText);
            // An empty found name leaves the box unchanged, though the stored parts were still
            // replaced. Setting the box fires ItemPart_TextChanged, which rebuilds the code from
            // the new parts.
            if (!String.IsNullOrEmpty(name))
                ItemName.Text = name;
        }

        /// <summary>
        /// SetChildIndex 0 makes the fill panel dock last, so it takes the space above the bottom
        /// button strip. The highlight set is read from config with a built-in fallback.
        /// </summary>
        private void InitializeComponent()
        {
            this.tlpMain = CreateFieldsPanel();
            this.ItemName = new TextBox();
            this.ItemCode = new AxSTCPD_Edit.AxSTCPD_Editor();
            ((System.ComponentModel.ISupportInitialize)(this.ItemCode)).BeginInit();
            this.tlpMain.SuspendLayout();
            this.SuspendLayout();
            this.lName = AddField(this.tlpMain, "Name:", this.ItemName);
            this.ItemName.TextChanged += new EventHandler(this.ItemPart_TextChanged);
            this.lCode = AddField(this.tlpMain, "Code:", this.ItemCode, null, true);
            this.ItemCode.Name = "ItemCode";
            this.ItemCode.Leave += new EventHandler(this.ItemCode_Leave);
            this.ItemCode.HighlightSet = ConfigManager.ConfigManager.DefaultUsr.ReadConfigString("Global.STHighLightSet", "$00002080, clNone, 1, 0, 0|clGreen, clNone, 0, 1, 0|clOlive, $00F0F0F0, 0, 0, 0|$00F0F0F0, $00AA0D04, 0, 0, 0|clNone, clNone, 0, 0, 0|$0000AFAF, clWhite, 0, 0, 0|$1040A0, clSilver, 0, 0, 0|clBlue, clNone, 1, 0, 0|clNavy, clNone, 0, 0, 0|$00004000, clAqua, 0, 0, 0|clSilver, clBlack, 0, 0, 0|clGray, $00D0D0D0, 0, 0, 0|clYellow, clTeal, 0, 0, 0|clGray, clYellow, 0, 0, 0|clNone, clNone, 0, 0, 0");
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.ClientSize = new System.Drawing.Size(560, 400);
            this.Controls.Add(this.tlpMain);
            this.Name = "CPD_FBlockForm";
            this.Controls.SetChildIndex(this.tlpMain, 0);
            ((System.ComponentModel.ISupportInitialize)(this.ItemCode)).EndInit();
            this.tlpMain.ResumeLayout(false);
            this.tlpMain.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
