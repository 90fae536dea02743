/*
 * Edits a project's name, descriptive fields, target description file and optional output paths.
 * MoveDataToWindow fills the controls, takes ProjectItem from Item when none was set, and refills
 * the target choices from GlobalDataSources.TargetList. HasErrors reports a missing project and
 * checks the name field through HasNameErrors. StoreDataFromWindow writes the values back; when
 * the name has changed, it first rewrites the prefix of every POU, global variable and task
 * identifier. The override checkbox enables the three path boxes, and paths are stored only while
 * it is checked.
 */
using System;
using System.Windows.Forms;
using CPDev.CPD_Objects;

namespace CPDev.TreeItems
{
    /// <summary>
    /// Project properties: name, metric, target description file and output paths.
    /// </summary>
    public class CPD_ProjectForm : CPD_DefaultPropPage
    {
        /// <summary>
        /// Public so that a caller can assign it. Otherwise MoveDataToWindow takes it from Item,
        /// and once it is set it is not replaced.
        /// </summary>
        public CPD_Project ProjectItem;

        private TableLayoutPanel tlpMain;
        private Label lName, lCompany, lManager, lVersion, lDescription;
        private TextBox ProjName, ProjCompany, ProjManager, ProjVersion, ProjDescription, XCPPath, DCPPath, CSTPath;
        private ComboBox TargetFile;
        private Button TargetBrowse;
        private CheckBox OverridePaths;

        public CPD_ProjectForm()
        {
            InitializeComponent();
        }

        public override void MoveDataToWindow()
        {
            // A project that was already assigned wins over Item. If neither is a CPD_Project, the
            // controls stay untouched.
            if (ProjectItem == null)
                ProjectItem = Item as CPD_Project;
            if (ProjectItem == null)
                return;
            ProjName.Text = ProjectItem.NazwaProjektu;
            ProjCompany.Text = ProjectItem.CompanyProject;
            ProjManager.Text = ProjectItem.ManagerProject;
            ProjVersion.Text = ProjectItem.WersjaProjektu;
            ProjDescription.Text = ProjectItem.Description;
            // Cleared first so that repeated calls do not duplicate entries. Text is set after
            // filling, so a target file that is not in the list still appears in the editable box.
            TargetFile.Items.Clear();
            foreach (string target in GlobalDataSources.TargetList)
                TargetFile.Items.Add(target);
            TargetFile.Text = ProjectItem.VMachineFileDescription;
            OverridePaths.Checked = ProjectItem.OverrideDefaultPaths;
            XCPPath.Text = ProjectItem.XCPFileLocation;
            DCPPath.Text = ProjectItem.DCPFileLocation;
            CSTPath.Text = ProjectItem.CSTFileLocation;
            // Called directly because setting Checked to its current value raises no
            // CheckedChanged, which would leave the path boxes' enabled state stale.
            OverridePaths_CheckedChanged(this, EventArgs.Empty);
            base.MoveDataToWindow();
        }

        public override bool HasErrors(bool hide_err)
        {
            // A missing project counts as an error, and the message box is shown only when
            // hide_err is false.
            if (ProjectItem == null)
            {
                if (!hide_err)
                    MessageBox.Show(this, CPDevShared.msg_c112, CPDevShared.gCPDevInternalError, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return true;
            }
            // Short-circuits: base.HasErrors runs only when the name has no errors.
            return HasNameErrors(ProjName.Text, hide_err) || base.HasErrors(hide_err);
        }

        public override void StoreDataFromWindow()
        {
            // The comparison must come before NazwaProjektu is overwritten below. Each
            // identifier's PNazwa is passed through RenamePrefixIdentifier with the new name only
            // when the name really changed.
            if (ProjectItem.NazwaProjektu != ProjName.Text)
                foreach (STComp04.IdentifierList list in new STComp04.IdentifierList[] { ProjectItem.POU, ProjectItem.GlobVars, ProjectItem.Tasks })
                    foreach (STComp04.STIdentificator sti in list.Lista)
                        sti.PNazwa = STComp04.IdentifierList.RenamePrefixIdentifier(sti.PNazwa, ProjName.Text);
            ProjectItem.NazwaProjektu = ProjName.Text;
            ProjectItem.CompanyProject = ProjCompany.Text;
            ProjectItem.ManagerProject = ProjManager.Text;
            ProjectItem.WersjaProjektu = ProjVersion.Text;
            ProjectItem.Description = ProjDescription.Text;
            ProjectItem.VMachineFileDescription = TargetFile.Text;
            ProjectItem.OverrideDefaultPaths = OverridePaths.Checked;
            // With the checkbox cleared, all three paths are stored as null and anything typed in
            // the disabled boxes is dropped.
            ProjectItem.XCPFileLocation = OverridePaths.Checked ? XCPPath.Text : null;
            ProjectItem.DCPFileLocation = OverridePaths.Checked ? DCPPath.Text : null;
            ProjectItem.CSTFileLocation = OverridePaths.Checked ? CSTPath.Text : null;
            base.StoreDataFromWindow();
        }

        public override void LoadLanguageStrings()
        {
            base.LoadLanguageStrings();
            this.Text = CPDevShared.CPD_PropPageTitle;
            lName.Text = CPDevShared.msg_c194 + ":";
            lCompany.Text = CPDevShared.msg_c188 + ":";
            lManager.Text = CPDevShared.msg_c189 + ":";
            lVersion.Text = CPDevShared.msg_c190 + ":";
            lDescription.Text = CPDevShared.msg_c206 + ":";
        }

        private void OverridePaths_CheckedChanged(object sender, EventArgs e)
        {
            XCPPath.Enabled = DCPPath.Enabled = CSTPath.Enabled = OverridePaths.Checked;
        }

        private void TargetBrowse_Click(object sender, EventArgs e)
        {
            using (OpenFileDialog dlg = new OpenFileDialog())
            {
                // LCF files come first; the second entry shows all files.
                dlg.Filter = "LCF (*.lcf)|*.lcf|*.*|*.*";
                // The dialog opens at the current entry, and Cancel leaves the text as it was.
                dlg.FileName = TargetFile.Text;
                if (dlg.ShowDialog(this) == DialogResult.OK)
                    TargetFile.Text = dlg.FileName;
            }
        }

        /// <summary>
        /// Only the first five labels are kept in fields and re-texted by LoadLanguageStrings; the
        /// target, checkbox and path captions set here are not.
        /// </summary>
        private void InitializeComponent()
        {
            this.tlpMain = CreateFieldsPanel();
            this.ProjName = new TextBox();
            this.ProjCompany = new TextBox();
            this.ProjManager = new TextBox();
            this.ProjVersion = new TextBox();
            this.ProjDescription = new TextBox();
            this.TargetFile = new ComboBox();
            this.TargetBrowse = new Button();
            this.OverridePaths = new CheckBox();
            this.XCPPath = new TextBox();
            this.DCPPath = new TextBox();
            this.CSTPath = new TextBox();
            this.tlpMain.SuspendLayout();
            this.SuspendLayout();
            this.lName = AddField(this.tlpMain, "Project name:", this.ProjName);
            this.lCompany = AddField(this.tlpMain, "Company:", this.ProjCompany);
            this.lManager = AddField(this.tlpMain, "Manager:", this.ProjManager);
            this.lVersion = AddField(this.tlpMain, "Version:", this.ProjVersion);
            this.lDescription = AddField(this.tlpMain, "Description:", this.ProjDescription);
            AddField(this.tlpMain, "Target description:", this.TargetFile, this.TargetBrowse);
            this.TargetBrowse.Text = "...";
            this.TargetBrowse.Size = new System.Drawing.Size(30, 21);
            this.TargetBrowse.Click += new EventHandler(this.TargetBrowse_Click);
            AddField(this.tlpMain, String.Empty, this.OverridePaths);
            this.OverridePaths.Text = "Own output paths";
            this.OverridePaths.CheckedChanged += new EventHandler(this.OverridePaths_CheckedChanged);
            AddField(this.tlpMain, "Code (.xcp):", this.XCPPath);
            AddField(this.tlpMain, "Debug map (.dcp):", this.DCPPath);
            AddField(this.tlpMain, "Source (.cst):", this.CSTPath);
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.ClientSize = new System.Drawing.Size(520, 340);
            this.Controls.Add(this.tlpMain);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.Name = "CPD_ProjectForm";
            this.Controls.SetChildIndex(this.tlpMain, 0);
            this.tlpMain.ResumeLayout(false);
            this.tlpMain.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
