/*
 * Edits a task: its name, loop kind, cycle interval and the programs it calls. MoveDataToWindow
 * lists the task's called programs checked and in their current order, then appends the project's
 * other programs unchecked. StoreDataFromWindow rebuilds CallProgram from the checked items in
 * list order, so a newly checked program is called after the programs listed above it.
 * LoadLanguageStrings refills the loop-kind list with translated texts and keeps the selection.
 */
using System;
using System.Windows.Forms;
using CPDev.CPD_Objects;
using CPDev.STComp04;

namespace CPDev.TreeItems
{
    /// <summary>
    /// Task properties: name, loop kind, cycle interval and the programs the task calls (in calling order).
    /// </summary>
    public class CPD_TaskForm : CPD_DefaultPropPage
    {
        private TableLayoutPanel tlpMain;
        private Label lName, lLoopType, lInterval;
        private TextBox TaskName;
        private ComboBox LoopType;
        private NumericUpDown Interval;
        private CheckedListBox CalledPrograms;

        public CPD_TaskForm()
        {
            InitializeComponent();
        }

        public override void MoveDataToWindow()
        {
            STTask myItem = Item as STTask;
            if (myItem == null)
                return;
            TaskName.Text = myItem.LNazwa;
            // TaskType indexes the three loop kinds; a negative or too-large value falls back to
            // 0. For example, TaskType 5 selects index 0.
            LoopType.SelectedIndex = (myItem.TaskType >= 0 && myItem.TaskType < LoopType.Items.Count) ? myItem.TaskType : 0;
            // Clamped because NumericUpDown throws when Value is outside Minimum (0 by default) to
            // Maximum. For example, -10 shows as 0.
            Interval.Value = Math.Max(Interval.Minimum, Math.Min(Interval.Maximum, myItem.TimeInterval));
            CalledPrograms.Items.Clear();
            foreach (STProgram prg in myItem.CallProgram)
                CalledPrograms.Items.Add(prg, true);
            // Without a project, only the already called programs are listed.
            CPD_Project prj = FindProject();
            if (prj != null)
                foreach (STIdentificator sti in prj.POU.Lista)
                    if (sti is STProgram && !myItem.CallProgram.Contains(sti as STProgram))
                        CalledPrograms.Items.Add(sti, false);
            base.MoveDataToWindow();
        }

        public override bool HasErrors(bool hide_err)
        {
            return HasNameErrors(TaskName.Text, hide_err) || base.HasErrors(hide_err);
        }

        public override void StoreDataFromWindow()
        {
            STTask myItem = Item as STTask;
            if (myItem == null)
                return;
            myItem.LNazwa = TaskName.Text;
            myItem.TaskType = LoopType.SelectedIndex;
            // Maximum is int.MaxValue, so the cast cannot overflow.
            myItem.TimeInterval = (int)Interval.Value;
            // CheckedItems keeps list order, so the new calling order is the order of checked
            // rows.
            myItem.CallProgram.Clear();
            foreach (object prg in CalledPrograms.CheckedItems)
                myItem.CallProgram.Add(prg as STProgram);
            base.StoreDataFromWindow();
        }

        public override void LoadLanguageStrings()
        {
            base.LoadLanguageStrings();
            this.Text = CPDevShared.CPD_PropPageTitle;
            lName.Text = CPDevShared.msg_c038;
            lLoopType.Text = CPDevShared.msg_c037;
            lInterval.Text = CPDevShared.PastCompileView_dgvcTaskCycle_HeaderText + " [ms]:";
            // Clearing the items resets the selection, so it is saved and restored. This relies on
            // the translated list having the same three kinds in the same order as the designer
            // list.
            int sel = LoopType.SelectedIndex;
            LoopType.Items.Clear();
            LoopType.Items.AddRange(new object[] { CPDevShared.msg_c172, CPDevShared.msg_c173, CPDevShared.msg_c171 });
            LoopType.SelectedIndex = sel;
        }

        private void CalledPrograms_Format(object sender, ListControlConvertEventArgs e)
        {
            // Shows each entry's LNazwa instead of the object's ToString text.
            e.Value = (e.ListItem as STIdentificator).LNazwa;
        }

        private void InitializeComponent()
        {
            this.tlpMain = CreateFieldsPanel();
            this.TaskName = new TextBox();
            this.LoopType = new ComboBox();
            this.Interval = new NumericUpDown();
            this.CalledPrograms = new CheckedListBox();
            ((System.ComponentModel.ISupportInitialize)(this.Interval)).BeginInit();
            this.tlpMain.SuspendLayout();
            this.SuspendLayout();
            this.lName = AddField(this.tlpMain, "Name:", this.TaskName);
            this.lLoopType = AddField(this.tlpMain, "Type:", this.LoopType);
            this.LoopType.DropDownStyle = ComboBoxStyle.DropDownList;
            this.LoopType.Items.AddRange(new object[] { "Cyclic", "Continuous", "Single run" });
            this.lInterval = AddField(this.tlpMain, "Cycle [ms]:", this.Interval);
            this.Interval.Maximum = int.MaxValue;
            AddField(this.tlpMain, "Programs:", this.CalledPrograms, null, true);
            this.CalledPrograms.CheckOnClick = true;
            this.CalledPrograms.FormattingEnabled = true;
            this.CalledPrograms.Format += new ListControlConvertEventHandler(this.CalledPrograms_Format);
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.ClientSize = new System.Drawing.Size(460, 320);
            this.Controls.Add(this.tlpMain);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.Name = "CPD_TaskForm";
            this.Controls.SetChildIndex(this.tlpMain, 0);
            ((System.ComponentModel.ISupportInitialize)(this.Interval)).EndInit();
            this.tlpMain.ResumeLayout(false);
            this.tlpMain.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
