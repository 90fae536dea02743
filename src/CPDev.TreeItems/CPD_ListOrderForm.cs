/*
 * Shows an identifier list's items in a checkable list view so the user can reorder them and
 * switch each one on or off, then writes the result back to the list. MoveDataToWindow fills one
 * row per entry of MasterItem.Lista and stores the entry in the row's Tag. The Up and Down buttons
 * only rearrange rows. StoreDataFromWindow then walks the rows in their new order and rewrites
 * Lista from the tags and checkboxes. MoveDataToWindow must run first, because it sets MasterItem.
 */
using System;
using System.Windows.Forms;

namespace CPDev.TreeItems {

    public partial class CPD_ListOrderForm : CPD_DefaultPropPage {

        public CPDev.STComp04.IdentifierList MasterItem;
        public CPDev.CPD_Objects.CPD_Project my_parent;

        public CPD_ListOrderForm()
        {
            InitializeComponent();
        }

        public override void LoadLanguageStrings()
        {
            base.LoadLanguageStrings();
            this.Text = CPDevShared.msg_c202;
            ListNameLabel.Text = CPDevShared.msg_c203;
            ObjectOrderLabel.Text = CPDevShared.msg_c204;
            chItemName.Text = CPDevShared.msg_c205;
            chItemDesc.Text = CPDevShared.msg_c206;
            UpButton.Text = CPDevShared.msg_c207;
            DownButton.Text = CPDevShared.msg_c208;
        }

        private void CPD_ListOrderForm_Load(object sender, EventArgs e)
        {
            LoadLanguageStrings();
        }

        public override void MoveDataToWindow()
        {
            // When Item is not an IdentifierList, this returns before base.MoveDataToWindow and
            // leaves the view empty.
            MasterItem = Item as CPDev.STComp04.IdentifierList;
            if (MasterItem == null)
                return;

            lvListItems.BeginUpdate();
            ListNameTextBox.Text = MasterItem.InternalListName;
            lvListItems.SmallImageList = Program.MainForm.MessageNotiferIcons;
            my_parent = MasterItem.GetParentCPD_Object() as CPD_Objects.CPD_Project;
            foreach (var item in MasterItem.Lista)
            {
                int cid = item.ReturnClassID();
                ListViewItem lvi = lvListItems.Items.Add(item.Nazwa, -1);
                // A checked box means the item is enabled. Disabled items get the negated class
                // ID, so SetIconsForItem can pick a different icon for them.
                lvi.Checked = !item.DisabledItem;
                lvi.Tag = item;
                if (item.DisabledItem)
                    CPD_Objects.CPD_Objs.SetIconsForItem(lvi, -cid);
                else
                    CPD_Objects.CPD_Objs.SetIconsForItem(lvi, cid);
                // Only these four class IDs get a description; any other kind leaves the second
                // column blank.
                switch (cid)
                {
                    case CPD_Objects.CPD_Objs.clsid_Function:
                        lvi.SubItems.Add(CPDevShared.msg_c144);
                        break;
                    case CPD_Objects.CPD_Objs.clsid_FunctionBlock:
                        lvi.SubItems.Add(CPDevShared.msg_c145);
                        break;
                    case CPD_Objects.CPD_Objs.clsid_Program:
                        lvi.SubItems.Add(CPDevShared.msg_c146);
                        break;
                    case CPD_Objects.CPD_Objs.clsid_Variable:
                        lvi.SubItems.Add(CPDevShared.msg_c209);
                        break;
                }
            }
            lvListItems.EndUpdate();
            base.MoveDataToWindow();
        }

        public override bool HasErrors(bool hide_err)
        {
            return false;
        }

        public override void StoreDataFromWindow()
        {
            if (MasterItem == null)
                return;
            // Rows are only moved, never added or removed, so row i lines up with Lista[i].
            for (int i = 0; i < lvListItems.Items.Count; i++)
            {
                ListViewItem lvi = lvListItems.Items[i];
                CPDev.STComp04.STIdentificator item = MasterItem.Lista[i];
                // This compares references. A different object at row i means the rows were
                // reordered, so ForceNewOrder is raised and the slot is overwritten. In both
                // branches the enabled state comes from the checkbox.
                if (item != lvi.Tag as CPDev.STComp04.STIdentificator)
                {
                    MasterItem.ForceNewOrder = true;
                    MasterItem.Lista[i] = lvi.Tag as CPDev.STComp04.STIdentificator;
                    MasterItem.Lista[i].DisabledItem = !lvi.Checked;
                }
                else
                    item.DisabledItem = !lvi.Checked;
            }
            base.StoreDataFromWindow();
        }

        private void UpButton_Click(object sender, EventArgs e)
        {
            ListView.SelectedIndexCollection selitems = lvListItems.SelectedIndices;
            // Moves each selected row one step up. A selected row never swaps with a selected
            // neighbour. For example, with rows 0 and 1 selected, row 0 has no row above it and
            // row 1's neighbour is selected, so the block stays where it is.
            if (selitems.Count > 1)
                foreach (int i in selitems)
                {
                    InternalMoveUp(i);
                }
            else if (selitems.Count == 1)
                InternalMoveUp(selitems[0]);
        }

        /// <summary>
        /// Swaps row p with row p-1 when that row exists and is not selected. For p = 3: row 3 is
        /// removed, takes slot 2, and the old row 2 is reinserted at index 3.
        /// </summary>
        private void InternalMoveUp(int p)
        {
            int i = p;
            i--;
            if ((i >= 0) && (i < lvListItems.Items.Count) && !lvListItems.Items[i].Selected)
            {
                ListViewItem lvi = lvListItems.Items[i];
                ListViewItem lvi2 = lvListItems.Items[p];
                lvListItems.Items.RemoveAt(p);
                lvListItems.Items[i] = lvi2;
                lvListItems.Items.Insert(p, lvi);
            }
        }

        private void DownButton_Click(object sender, EventArgs e)
        {
            ListView.SelectedIndexCollection selitems = lvListItems.SelectedIndices;
            if (selitems.Count > 1)
            {
                // Walks the selected rows from last to first, mirroring the Up case, so the lower
                // rows move before the rows above them.
                for (int i = (selitems.Count - 1); i >= 0; i--)
                {
                    InternalMoveDown(selitems[i]);
                }
            }
            else if (selitems.Count == 1)
                InternalMoveDown(selitems[0]);
        }

        /// <summary>
        /// Swaps row p with row p+1 under the same conditions. For p = 1: row 2 is removed, takes
        /// slot 1, and the old row 1 is reinserted at index 2.
        /// </summary>
        private void InternalMoveDown(int p)
        {
            int i = p;
            i++;
            if ((i >= 0) && (i < lvListItems.Items.Count) && !lvListItems.Items[i].Selected)
            {
                ListViewItem lvi = lvListItems.Items[p];
                ListViewItem lvi2 = lvListItems.Items[i];
                lvListItems.Items.RemoveAt(i);
                lvListItems.Items[p] = lvi2;
                lvListItems.Items.Insert(i, lvi);
            }
        }
    }
}
