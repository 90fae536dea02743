/*
 * Runs the project-editing API, the global-variable list window and the online hover tips of the
 * main window against a fresh copy of the sample project. Each test opens its copy through the
 * shared App.Main and changes globals through ICPDev_ProjManip, the CPD_Project batch calls or the
 * CPD_ListVarsForm grid. It then checks the tree view, the in-memory list or the GLOBAL element of
 * the saved file. Because the window is shared, every test ends with CloseProject, and tests that
 * don't save reset the modified flag first.
 */
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;
using CPDev.CPD_Objects;
using CPDev.Public;
using CPDev.STComp04;
using CPDev.TreeItems;
using Xunit;

namespace CPDev.Tests
{
    public class ApiTests
    {
        /// <summary>
        /// Returns the inner XML of the first GLOBAL element in document order, so asserts can look
        /// for declaration text such as "Speed2 AT %MD4 : REAL;".
        /// </summary>
        static string SavedGlobals(string file)
        {
            XmlDocument doc = new XmlDocument();
            doc.Load(file);
            return doc.SelectSingleNode("//GLOBAL").InnerXml;
        }

        /// <summary>
        /// Adds Speed, turns it into Speed2 REAL at %MD4, and deletes Lamp. It then checks that a
        /// second delete of Lamp fails with an "ERROR" message and that adding "speed2" is refused
        /// even though only the case differs.
        /// </summary>
        [Fact]
        public void ApiAddsChangesAndDeletesGlobal()
        {
            MDIForm main = App.Main;
            string file = App.CopySample();
            Assert.True(main.OpenProjectFile(file));
            ICPDev_ProjManip api = main.CurrentProject;
            SCPDev_VarInfo v = new SCPDev_VarInfo { UserVarName = "Speed", UserTypeName = "INT", UserInitValue = "5" };
            // On success the message starts with "OK"; the message is also passed to Assert.True
            // so a failure shows it.
            Assert.True(api.AddGlobalVariable(ref v, out string msg), msg);
            Assert.StartsWith("OK", msg);
            SCPDev_VarInfo n = new SCPDev_VarInfo { UserVarName = "Speed2", UserTypeName = "REAL", UserAddress = "MD4", VariableFlags = (VarVarFlags)0x08 };
            Assert.True(api.ChangeGlobalVariableParam(v, n, out msg), msg);
            Assert.True(api.DeleteGlobalVariable(new SCPDev_VarInfo { UserVarName = "Lamp" }, out msg), msg);
            Assert.False(api.DeleteGlobalVariable(new SCPDev_VarInfo { UserVarName = "Lamp" }, out msg));
            Assert.StartsWith("ERROR", msg);
            // Speed2 must appear among the grandchildren of the first tree root, so the change
            // reaches the tree and not only the project data.
            Assert.Contains(main.tvPOU.Nodes[0].Nodes.Cast<TreeNode>().SelectMany(t => t.Nodes.Cast<TreeNode>()), t => t.Text == "Speed2");
            Assert.True(main.SaveProject(false));
            string saved = SavedGlobals(file);
            Assert.Contains("Speed2 AT %MD4 : REAL;", saved);
            Assert.DoesNotContain("Lamp", saved);
            SCPDev_VarInfo twice = new SCPDev_VarInfo { UserVarName = "speed2", UserTypeName = "INT" };
            Assert.False(api.AddGlobalVariable(ref twice, out msg));
            // The file's order is kept: Lamp is gone and the changed variable stays last, where
            // Speed was appended.
            Assert.Equal(new[] { "StartButton", "Level", "MaxCount", "Speed2" }, api.GetGlobalVariables().Select(g => g.UserVarName));
            Assert.True(main.CloseProject());
        }

        /// <summary>
        /// Between BeginUpdateVariable and EndUpdateVariable, changes report DEFERED as the last
        /// word of the message, yet a successful add already shows its declaration text in
        /// GlobVars.
        /// </summary>
        [Fact]
        public void BatchWithDuplicateRollsBackAndDeleteReportsEarlierMiss()
        {
            MDIForm main = App.Main;
            Assert.True(main.OpenProjectFile(App.CopySample()));
            CPD_Project p = main.CurrentProject;
            p.BeginUpdateVariable();
            Assert.True(p.AddGlobalVariables(new[] { new SCPDev_VarInfo { UserVarName = "A1", UserTypeName = "INT", UserAddress = "MW2", VariableFlags = (VarVarFlags)0x08 } }, out string msg));
            Assert.Equal("DEFERED", msg.Trim().Split(' ').Last());
            Assert.Contains("A1 AT %MW2 : INT;", p.GlobVars.Lista.Last().PhysCodeKbd);
            // B1 is new but Lamp already exists, so the whole batch fails and B1 is left out as
            // well.
            Assert.False(p.AddGlobalVariables(new[] { new SCPDev_VarInfo { UserVarName = "B1", UserTypeName = "INT" }, new SCPDev_VarInfo { UserVarName = "Lamp", UserTypeName = "INT" } }, out msg));
            Assert.DoesNotContain(p.GlobVars.Lista, g => g.LNazwa == "B1");
            // The first name, Nope, does not exist, so the batch returns false even though Level
            // does.
            Assert.False(p.DeleteGlobalVariables(new[] { new SCPDev_VarInfo { UserVarName = "Nope" }, new SCPDev_VarInfo { UserVarName = "Level" } }, out msg));
            // Status is 1 while an update is open and 0 after EndUpdateVariable.
            Assert.Equal(1, p.GetUpdateVariableStatus());
            Assert.True(p.EndUpdateVariable(out msg), msg);
            Assert.Equal(0, p.GetUpdateVariableStatus());
            p.ResetModifiedFlag();
            Assert.True(main.CloseProject());
        }

        /// <summary>
        /// Grid column 0 holds the name and column 3 the initial value. Row 2 is Level and row 1 is
        /// Lamp, in file order, with the new-row placeholder skipped.
        /// </summary>
        [Fact]
        public void VariableListEditReachesSavedProject()
        {
            MDIForm main = App.Main;
            string file = App.CopySample();
            Assert.True(main.OpenProjectFile(file));
            CPD_ListVarsForm frm = new CPD_ListVarsForm { MasterProject = main.CurrentProject, MasterItem = main.CurrentProject.GlobVars };
            frm.MoveDataToWindow();
            DataGridView grid = frm.Controls.OfType<DataGridView>().Single();
            Assert.Equal(new object[] { "StartButton", "Lamp", "Level", "MaxCount" }, grid.Rows.Cast<DataGridViewRow>().Where(r => !r.IsNewRow).Select(r => r.Cells[0].Value));
            grid.Rows[2].Cells[3].Value = "7";
            // Renaming Lamp to Level duplicates a name, so HasErrors(true) reports it until the
            // name is made unique.
            grid.Rows[1].Cells[0].Value = "Level";
            Assert.True(frm.HasErrors(true));
            grid.Rows[1].Cells[0].Value = "Lamp2";
            Assert.False(frm.HasErrors(true));
            // Writes the grid back into the project, which sets ModifiedFlag so SaveProject writes
            // the change.
            frm.AssignVarsToProject();
            Assert.True(main.CurrentProject.ModifiedFlag);
            Assert.True(main.SaveProject(false));
            string saved = SavedGlobals(file);
            Assert.Contains("Level : INT := 7;", saved);
            Assert.Contains("Lamp2 : BOOL;", saved);
            Assert.True(main.CloseProject());
        }

        /// <summary>The tip that hovering the mouse over the text shows in an ST editor, or null.</summary>
        static string Hover(CPDIChild child, string text)
        {
            // Searches nested controls for the editor by name; Single throws if there is none or
            // more than one.
            TextBoxBase box = (TextBoxBase)child.Controls.Find("axSTCPD_Editor1", true).Single();
            // Index + 1 places the point inside the first match rather than on its edge.
            System.Drawing.Point pt = box.GetPositionFromCharIndex(box.Text.IndexOf(text) + 1);
            // The protected OnMouseMove is called through reflection, as if the mouse moved 1
            // pixel inside that point.
            typeof(Control).GetMethod("OnMouseMove", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(box, new object[] { new MouseEventArgs(MouseButtons.None, 0, pt.X + 1, pt.Y + 1, 0) });
            ToolTip tip = (ToolTip)child.GetType().GetField("toolTip1", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(child);
            Control shown = (Control)typeof(ToolTip).GetField("tooltip_window", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(tip);
            // Only a visible tip window counts, so null means no tip was shown.
            return shown.Visible ? shown.Text : null;
        }

        /// <summary>
        /// With a built project and Main's editor open, the first ToggleOnline adds " [online]" to
        /// the editor title and makes hovering MaxCount show "MAXCOUNT=8". The second toggle clears
        /// main.Online, removes the suffix and stops the tips.
        /// </summary>
        [Fact]
        public void OnlineEditorShowsValuesOfTheBuildUntilOffline()
        {
            MDIForm main = App.Main;
            Assert.True(main.OpenProjectFile(App.CopySample()));
            Assert.True(main.BuildProject(true));
            CPDIChild child = main.OpenEditorFor(main.CurrentProject.POU.Lista.Single(p => p.LNazwa == "Main"));
            main.ToggleOnline();
            Assert.EndsWith(" [online]", child.Text);
            Assert.Equal("MAXCOUNT=8", Hover(child, "MaxCount);"));
            main.ToggleOnline();
            Assert.Null(main.Online);
            Assert.DoesNotContain("[online]", child.Text);
            Assert.Null(Hover(child, "Level :="));
            child.Close();
            main.CurrentProject.ResetModifiedFlag();
            Assert.True(main.CloseProject());
        }
    }
}
