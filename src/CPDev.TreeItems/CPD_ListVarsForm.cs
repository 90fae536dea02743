/*
 * Shows variables in an editable grid in one of two modes. In global mode (localVars null) it
 * lists the STVariable entries of MasterItem with address, initial value and comment columns. In
 * local mode it lists a list handed in by the caller, with name and type only. Each row's Tag
 * holds the variable object it came from, so writing back can tell edited rows from new ones.
 * HasErrors checks the names before AssignVarsToProject writes the rows back, and
 * GetSelectedLocalVars reads the selection in local mode.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using CPDev.CPD_Objects;
using CPDev.STComp04;
using LocalVariable = CPDev.STComp05.STVariable;

namespace CPDev.TreeItems
{
    /// <summary>
    /// List of variables in a grid: the project's global variables or a given set of local ones.
    /// </summary>
    public class CPD_ListVarsForm : CPD_DefaultPropPage
    {
        public CPD_Project MasterProject;
        public IdentifierList MasterItem;
        /// <summary>
        /// Null selects global mode. Otherwise it is the caller's own list, which
        /// AssignVarsToProject clears and refills.
        /// </summary>
        private List<LocalVariable> localVars;

        private DataGridView dgvVars;
        private DataGridViewTextBoxColumn colName, colType, colAddress, colInitValue, colComment;

        public CPD_ListVarsForm()
        {
            InitializeComponent();
        }

        public override void MoveDataToWindow()
        {
            // Clearing localVars switches to global mode, even if a local list was shown before.
            localVars = null;
            FillGrid();
            base.MoveDataToWindow();
        }

        public void MoveDataToWindow(List<LocalVariable> vars)
        {
            // The list is kept by reference, so later write-backs change this same list object of
            // the caller.
            localVars = vars;
            FillGrid();
            base.MoveDataToWindow();
        }

        private void FillGrid()
        {
            dgvVars.Rows.Clear();
            // Address, initial value and comment are shown only in global mode; local rows fill
            // only name and type.
            colAddress.Visible = colInitValue.Visible = colComment.Visible = localVars == null;
            if (localVars != null)
                foreach (LocalVariable v in localVars)
                    dgvVars.Rows[dgvVars.Rows.Add(((CPDev.STComp05.STIdentifier)v).Nazwa, v.VarTypeAsString)].Tag = v;
            else if (MasterItem != null)
                foreach (STIdentificator sti in MasterItem.Lista)
                {
                    // Only STVariable entries get rows; other identifiers in the list are skipped,
                    // so they are never edited or removed here.
                    STVariable v = sti as STVariable;
                    if (v != null)
                        dgvVars.Rows[dgvVars.Rows.Add(v.LNazwa, v.VarTypeAsString, v.IsLocated ? v.VarLocDescr : null, v.InitValue, v.UserComment)].Tag = v;
                }
        }

        private static string CellText(DataGridViewRow row, DataGridViewColumn col)
        {
            // A null cell becomes an empty string and surrounding spaces are trimmed, so empty
            // cells compare equal to empty stored values.
            return Convert.ToString(row.Cells[col.Index].Value).Trim();
        }

        public override bool HasErrors(bool hide_err)
        {
            // Commits the cell still being edited so its text is checked too.
            dgvVars.EndEdit();
            foreach (DataGridViewRow row in dgvVars.Rows)
            {
                if (row.IsNewRow)
                    continue;
                // Checks run in order: empty, invalid identifier, duplicate. The first failing row
                // ends the loop, so only one error is reported.
                string name = CellText(row, colName), err = null;
                if (name.Length == 0)
                    err = CPDevShared.msg_c114;
                else if (!CPDev.STComp05.STUtils.IsValidIdentificatorName(name))
                    err = String.Format(CPDevShared.msg_c115, name);
                else if (NameUsedElsewhere(name, row))
                    err = String.Format(CPDevShared.msg_c116, name);
                if (err != null)
                {
                    if (!hide_err)
                    {
                        // Moves the user to the offending name before showing the message.
                        dgvVars.CurrentCell = row.Cells[colName.Index];
                        MessageBox.Show(this, err, CPDevShared.gCPDevUserError, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                    return true;
                }
            }
            // The base checks run only when every row passed.
            return base.HasErrors(hide_err);
        }

        private bool NameUsedElsewhere(string name, DataGridViewRow current)
        {
            // Case is ignored with the current culture: rows "Speed" and "SPEED" both count as
            // duplicates.
            foreach (DataGridViewRow row in dgvVars.Rows)
                if (row != current && !row.IsNewRow && name.Equals(CellText(row, colName), StringComparison.CurrentCultureIgnoreCase))
                    return true;
            // In global mode a name also clashes with any POU or task name of the project; in
            // local mode only the grid is checked.
            if (localVars == null && MasterProject != null)
                foreach (IdentifierList list in new IdentifierList[] { MasterProject.POU, MasterProject.Tasks })
                    foreach (STIdentificator sti in list.Lista)
                        if (name.Equals(sti.LNazwa, StringComparison.CurrentCultureIgnoreCase))
                            return true;
            return false;
        }

        /// <summary>Writes the rows back: to the local variable list, or as added, changed and removed globals of the project.</summary>
        public void AssignVarsToProject()
        {
            if (localVars != null)
            {
                // Rebuilds the list in grid order. Rows tagged with a variable reuse it and
                // untagged rows get a new one. Variables whose rows were deleted drop out because
                // nothing re-adds them.
                localVars.Clear();
                foreach (DataGridViewRow row in dgvVars.Rows)
                    if (!row.IsNewRow)
                    {
                        LocalVariable lv = row.Tag as LocalVariable ?? new LocalVariable();
                        ((CPDev.STComp05.STIdentifier)lv).Nazwa = CellText(row, colName);
                        lv.VarTypeAsString = CellText(row, colType);
                        // Tagging the new object makes a second call reuse it instead of creating
                        // another.
                        row.Tag = lv;
                        localVars.Add(lv);
                    }
                return;
            }
            // Global write-back needs both the project and the list; without them nothing is
            // written.
            if (MasterProject == null || MasterItem == null)
                return;
            List<STIdentificator> kept = new List<STIdentificator>();
            foreach (DataGridViewRow row in dgvVars.Rows)
            {
                if (row.IsNewRow)
                    continue;
                STVariable v = row.Tag as STVariable;
                if (v == null)
                {
                    // An untagged row is a new global. It gets the project name plus ".VAR" as
                    // parent name and is marked global. It is appended to MasterItem at once and
                    // then added to kept, so the removal step below leaves it.
                    v = new STVariable();
                    v.PNazwa = MasterProject.NazwaProjektu + ".VAR";
                    v.SetParentCPD_Object(MasterProject);
                    v.VarVisibility = STVariable.vvGlobal;
                    MasterItem.Lista.Add(v);
                    row.Tag = v;
                }
                kept.Add(v);
                string name = CellText(row, colName), type = CellText(row, colType), addr = CellText(row, colAddress),
                    init = CellText(row, colInitValue), comment = CellText(row, colComment);
                // The row is skipped only when a declaration exists and all five cells equal the
                // stored values. Null values count as empty, and the address counts as empty when
                // the variable is not located. Any other row is rewritten, its declaration
                // regenerated and the project marked modified.
                if (v.PhysCodeKbd != null && name == v.LNazwa && type == v.VarTypeAsString && addr == (v.IsLocated ? v.VarLocDescr ?? String.Empty : String.Empty)
                    && init == (v.InitValue ?? String.Empty) && comment == (v.UserComment ?? String.Empty))
                    continue;
                v.LNazwa = name;
                v.VarTypeAsString = type;
                // Whether an address was entered is passed as the condition for the vvHardware
                // visibility bit.
                CPD_Objs.SetBitSet(ref v.VarVisibility, addr.Length > 0, STVariable.vvHardware);
                v.VarLocDescr = addr;
                v.MemLocCalc = new CPDev.STComp05.STVarLocale();
                v.MemLocCalc.CodeDeclare = addr;
                // Empty text means no initial value: the flag goes false and InitValue null.
                v.HasInitValue = init.Length > 0;
                v.InitValue = v.HasInitValue ? init : null;
                v.UserComment = comment;
                // Must follow all the assignments above, since the declaration is built from the
                // updated fields.
                v.PhysCodeKbd = MasterProject.CreateSTVariableDeclaration(v);
                MasterProject.SetModifiedFlag(true);
            }
            // Removes every STVariable not in kept, that is, one whose row was deleted. The
            // modified flag is set only if something was removed.
            if (MasterItem.Lista.RemoveAll(sti => sti is STVariable && !kept.Contains(sti)) > 0)
                MasterProject.SetModifiedFlag(true);
        }

        /// <summary>The local variables of the rows selected in the grid.</summary>
        public SCPDev_VarInfo[] GetSelectedLocalVars()
        {
            List<SCPDev_VarInfo> sel = new List<SCPDev_VarInfo>();
            // Global mode returns an empty array. Selected rows without a local variable in their
            // Tag are skipped.
            if (localVars != null)
                foreach (DataGridViewRow row in dgvVars.SelectedRows)
                {
                    LocalVariable lv = row.Tag as LocalVariable;
                    if (lv == null)
                        continue;
                    SCPDev_VarInfo vi = new SCPDev_VarInfo();
                    vi.UserVarName = ((CPDev.STComp05.STIdentifier)lv).Nazwa;
                    vi.UserTypeName = lv.VarTypeAsString;
                    // The visibility value is cast straight to VarVarFlags.
                    vi.VariableFlags = (VarVarFlags)lv.VarVisibility;
                    sel.Add(vi);
                }
            return sel.ToArray();
        }

        public override void LoadLanguageStrings()
        {
            base.LoadLanguageStrings();
            this.Text = CPDevShared.CPD_PropPageTitle;
            colName.HeaderText = CPDevShared.msg_c205;
            colType.HeaderText = CPDevShared.msg_c041;
            colAddress.HeaderText = CPDevShared.PastCompileView_dgvcVarLocIndex_HeaderText;
            // Trailing colons are stripped so label texts fit as column headers.
            colInitValue.HeaderText = CPDevShared.msg_c214.TrimEnd(':');
            colComment.HeaderText = CPDevShared.msg_c215.TrimEnd(':');
        }

        protected override void OnVisibleChanged(EventArgs e)
        {
            // Fills the grid when the page first appears without data moved in, which always uses
            // global mode.
            if (Visible && !DataMoved)
                MoveDataToWindow();
            base.OnVisibleChanged(e);
        }

        /// <summary>
        /// Full-row selection makes SelectedRows return whole rows for GetSelectedLocalVars. The
        /// comment column fills the remaining width.
        /// </summary>
        private void InitializeComponent()
        {
            this.dgvVars = new DataGridView();
            this.colName = new DataGridViewTextBoxColumn();
            this.colType = new DataGridViewTextBoxColumn();
            this.colAddress = new DataGridViewTextBoxColumn();
            this.colInitValue = new DataGridViewTextBoxColumn();
            this.colComment = new DataGridViewTextBoxColumn();
            ((System.ComponentModel.ISupportInitialize)(this.dgvVars)).BeginInit();
            this.SuspendLayout();
            this.colName.HeaderText = "Name";
            this.colType.HeaderText = "Type";
            this.colAddress.HeaderText = "Address";
            this.colInitValue.HeaderText = "Initial value";
            this.colComment.HeaderText = "Comment";
            this.colComment.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            this.dgvVars.Columns.AddRange(new DataGridViewColumn[] { this.colName, this.colType, this.colAddress, this.colInitValue, this.colComment });
            this.dgvVars.Dock = DockStyle.Fill;
            this.dgvVars.Name = "dgvVars";
            this.dgvVars.RowHeadersWidth = 24;
            this.dgvVars.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.ClientSize = new System.Drawing.Size(640, 360);
            this.Controls.Add(this.dgvVars);
            this.Name = "CPD_ListVarsForm";
            this.Controls.SetChildIndex(this.dgvVars, 0);
            ((System.ComponentModel.ISupportInitialize)(this.dgvVars)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
