/*
 * Shows a library package's disk file read-only and lists its members in a details view with three
 * columns: name, kind, and either a variable's type or the member's comment. MoveDataToWindow
 * rebuilds the whole list from the STPackage item on each call. Clicking a column header switches
 * between ascending and descending order through a ListViewComparer.
 */
using System;
using System.Windows.Forms;
using CPDev.CPD_Objects;
using CPDev.STComp04;

namespace CPDev.TreeItems
{
    /// <summary>
    /// Library properties: the library file and the list of its contents.
    /// </summary>
    public class CPD_LibraryForm : CPD_DefaultPropPage
    {
        public enum CurrentOperation { coShowContentLib }

        public CurrentOperation WykOper;
        public ListView lvObjects;

        private TableLayoutPanel tlpMain;
        private Label lFile;
        private TextBox LibFile;
        private ColumnHeader chName, chKind, chDescr;
        /// <summary>
        /// Starts at Descending so that the first header click sorts ascending.
        /// </summary>
        private SortOrder lastOrder = SortOrder.Descending;

        public CPD_LibraryForm()
        {
            InitializeComponent();
        }

        public override void MoveDataToWindow()
        {
            STPackage lib = Item as STPackage;
            if (lib == null)
                return;
            // coShowContentLib is the only named value of CurrentOperation and the field's
            // default, so DisableFeatures receives true unless WykOper holds an unnamed value.
            DisableFeatures(WykOper == CurrentOperation.coShowContentLib);
            LibFile.Text = lib.Lib_DiskFileName;
            // BeginUpdate and EndUpdate stop the list from redrawing after each added row while it
            // is rebuilt.
            lvObjects.BeginUpdate();
            lvObjects.Items.Clear();
            foreach (STIdentificator sti in lib.Members.Lista)
            {
                ListViewItem lvi = lvObjects.Items.Add(sti.LNazwa);
                lvi.Tag = sti;
                // A disabled member passes its class ID negated, so class ID 3 becomes -3.
                CPD_Objs.SetIconsForItem(lvi, sti.DisabledItem ? -sti.ReturnClassID() : sti.ReturnClassID());
                lvi.SubItems.Add(STUtils.STTypeCatToString(sti.TypeCat));
                // For variables the third column shows the type text; for other members it shows
                // the user comment.
                if (sti is STVariable)
                    lvi.SubItems.Add((sti as STVariable).VarTypeAsString);
                else
                    lvi.SubItems.Add(sti.UserComment);
            }
            lvObjects.EndUpdate();
            base.MoveDataToWindow();
        }

        public override void LoadLanguageStrings()
        {
            base.LoadLanguageStrings();
            lFile.Text = CPDevShared.msg_c195 + ":";
            chName.Text = CPDevShared.msg_c205;
            chKind.Text = CPDevShared.msg_c041;
            chDescr.Text = CPDevShared.msg_c206;
        }

        private void lvObjects_ColumnClick(object sender, ColumnClickEventArgs e)
        {
            // One order is shared by all columns and toggled on every click, whichever column was
            // clicked, so moving to a new column after an ascending sort gives a descending sort.
            lastOrder = (lastOrder == SortOrder.Ascending) ? SortOrder.Descending : SortOrder.Ascending;
            // Assigning a new sorter makes the ListView sort its items right away.
            lvObjects.ListViewItemSorter = new ListViewComparer(e.Column, lastOrder);
        }

        private void InitializeComponent()
        {
            this.tlpMain = CreateFieldsPanel();
            this.LibFile = new TextBox();
            this.lvObjects = new ListView();
            this.chName = new ColumnHeader();
            this.chKind = new ColumnHeader();
            this.chDescr = new ColumnHeader();
            this.tlpMain.SuspendLayout();
            this.SuspendLayout();
            this.lFile = AddField(this.tlpMain, "File:", this.LibFile);
            this.LibFile.ReadOnly = true;
            AddField(this.tlpMain, String.Empty, this.lvObjects, null, true);
            this.chName.Width = 160;
            this.chKind.Width = 110;
            this.chDescr.Width = 140;
            this.lvObjects.Columns.AddRange(new ColumnHeader[] { this.chName, this.chKind, this.chDescr });
            this.lvObjects.FullRowSelect = true;
            this.lvObjects.View = View.Details;
            this.lvObjects.ColumnClick += new ColumnClickEventHandler(this.lvObjects_ColumnClick);
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.ClientSize = new System.Drawing.Size(500, 360);
            this.Controls.Add(this.tlpMain);
            this.Name = "CPD_LibraryForm";
            this.Controls.SetChildIndex(this.tlpMain, 0);
            this.tlpMain.ResumeLayout(false);
            this.tlpMain.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
