/*
 * Builds the sample project through MDIForm.BuildProject and checks what a build leaves: .cst,
 * .xcp and .dcp files beside the project, the CompilationProgressState, the messages in lvMessages
 * and the PastCompileView report. Code is changed either by setting PhysCodeKbd and calling
 * ExecContentChangedForCtrl, or by editing an open editor and marking it Modified. After that the
 * project is rebuilt. Some tests check whether the next BuildProject(false) reports an incremental
 * or a full result. Settings written to the shared user config are put back, so later tests see
 * the defaults the sample expects.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using AxSTCPD_Edit;
using CPDev.CPD_Objects;
using CPDev.Public;
using CPDev.STComp04;
using CPDev.Viewers;
using Xunit;

namespace CPDev.Tests
{
    public class BuildTests
    {
        /// <summary>
        /// Opens the file in the shared main window and fails the test if it can't.
        /// </summary>
        static MDIForm Open(string file)
        {
            MDIForm m = App.Main;
            Assert.True(m.OpenProjectFile(file));
            return m;
        }

        /// <summary>
        /// The modified flag is reset first so that closing does not stop at the save prompt.
        /// </summary>
        static void Close(MDIForm m)
        {
            m.CurrentProject.ResetModifiedFlag();
            Assert.True(m.CloseProject());
        }

        /// <summary>
        /// Matches Nazwa exactly; Single throws when no POU, or more than one, has the name.
        /// </summary>
        static STIdentificator Pou(MDIForm m, string name)
        {
            return m.CurrentProject.POU.Lista.Single(i => i.Nazwa == name);
        }

        /// <summary>
        /// Depth-first search: each child is tested and then searched before its next sibling, so
        /// the first match in that order wins; returns null if none matches.
        /// </summary>
        static T Find<T>(Control c, string name = null) where T : Control
        {
            foreach (Control x in c.Controls)
            {
                if (x is T t && (name == null || x.Name == name)) return t;
                T r = Find<T>(x, name);
                if (r != null) return r;
            }
            return null;
        }

        /// <summary>
        /// Polls up to 50 times at 100 ms, about 5 s, for the file to appear. If it never does,
        /// ReadAllText throws.
        /// </summary>
        static string ReadWhenWritten(string file)
        {
            for (int i = 0; i < 50 && !File.Exists(file); i++) Thread.Sleep(100);
            return File.ReadAllText(file);
        }

        /// <summary>
        /// A first build writes the three output files named after the project and reaches
        /// cpsInitialSuccess. It also opens exactly one report window.
        /// </summary>
        [Fact]
        public void BuildWritesCstXcpDcpBesideTheProjectAndShowsTheReport()
        {
            string file = App.CopySample();
            MDIForm m = Open(file);
            CPD_Project p = m.CurrentProject;
            Assert.True(m.BuildProject(false));
            Assert.Contains("PROGRAM Monitor", ReadWhenWritten(Path.ChangeExtension(file, ".cst")));
            Assert.True(new FileInfo(Path.ChangeExtension(file, ".xcp")).Length > 0);
            string dcp = File.ReadAllText(Path.ChangeExtension(file, ".dcp"));
            Assert.Contains("PName=\"SAMPLE.MAIN.TIMER1\"", dcp);
            // The year attribute of LAST_COMPILED must equal the year of the clock when the test
            // runs.
            Assert.Contains("<LAST_COMPILED year=\"" + DateTime.Now.Year + "\"", dcp);
            Assert.Equal(CPD_Project.CompilationProgressState.cpsInitialSuccess, p.isCorrectCompiledState);
            Assert.Single(m.MdiChildren.OfType<PastCompileView>());
            Close(m);
        }

        /// <summary>
        /// An undeclared name in Main fails the incremental build. Double-clicking the message
        /// opens Main's editor at the error, and after fixing the text in the editor the
        /// incremental build succeeds.
        /// </summary>
        [Fact]
        public void ErrorInOnePouOpensItAtItsLineAndTheEditorFixBuildsIncrementally()
        {
            string file = App.CopySample();
            MDIForm m = Open(file);
            CPD_Project p = m.CurrentProject;
            STIdentificator main = Pou(m, "Main");
            Assert.True(m.BuildProject(false));
            string good = main.PhysCodeKbd;
            // Adds a second line after the Lamp assignment that reads the undeclared Undef1.
            main.PhysCodeKbd = good.Replace("Lamp := Blink.Out;", "Lamp := Blink.Out;\r\nLamp := Undef1;");
            // Marks Main as changed, which is what makes the next BuildProject(false) incremental.
            m.ExecContentChangedForCtrl(main);
            Assert.False(m.BuildProject(false));
            Assert.Equal(CPD_Project.CompilationProgressState.cpsIncrementFailure, p.isCorrectCompiledState);
            ListViewItem msg = m.lvMessages.Items.Cast<ListViewItem>().Single(i => i.Text.Contains("Undef1"));
            MDIForm.BuildMessage bm = (MDIForm.BuildMessage)msg.Tag;
            Assert.Same(main, bm.Item);
            // The message's Line is 10 and the editor's YCoord after the double-click is 11, one
            // more.
            Assert.Equal(10, bm.Line);

            m.Show();
            m.OpenEditorFor(main);
            // A second editor is maximized so that another editor is open when the message is
            // double-clicked.
            m.OpenEditorFor(Pou(m, "Blinker")).WindowState = FormWindowState.Maximized;
            msg.Selected = true;
            m.lvMessages_DoubleClick(m.lvMessages, EventArgs.Empty);
            CPDIChild ed = m.MdiChildren.OfType<CPDIChild>().Single(c => c.DisplayElement == main);
            AxSTCPD_Editor ax = Find<AxSTCPD_Editor>(ed);
            Assert.Equal(11, ax.YCoord);
            m.Hide();

            // Restores the good code with PV changed to 12; setting Modified makes the build take
            // the editor's text.
            ax.ShowText = good.Replace("PV := 10", "PV := 12");
            ed.Modified = true;
            Assert.True(m.BuildProject(false));
            Assert.Equal(CPD_Project.CompilationProgressState.cpsIncrementSuccess, p.isCorrectCompiledState);
            // PUSHI 12 in the .dcp shows that the editor text was compiled.
            Assert.Contains("PUSHI 12", File.ReadAllText(p.DCPFileLocation));
            Assert.True(m.BuildProject(true));
            Assert.Equal(CPD_Project.CompilationProgressState.cpsInitialSuccess, p.isCorrectCompiledState);
            Close(m);
        }

        [Fact]
        public void ProgramChangeOfAnIncrementalBuildStoppedAtTheErrorLimitIsBuiltNextTime()
        {
            MDIForm m = Open(App.CopySample());
            CPD_Project p = m.CurrentProject;
            STIdentificator main = Pou(m, "Main");
            Assert.True(m.BuildProject(false));
            // With the error limit at 1, a change of Main that is pending when the build stops
            // early must still be compiled on the next build. The finally block restores the limit
            // to 100 for the other tests.
            ConfigManager.ConfigManager.DefaultUsr.WriteConfigInt("CPDev.STComp05.MaximumNumberOfErrors", 1);
            try
            {
                // CompilerUndefs "1X" produces an error naming '1X'.
                p.CompilerUndefs = "1X";
                main.PhysCodeKbd = main.PhysCodeKbd.Replace("PV := 10", "PV := 12");
                m.ExecContentChangedForCtrl(main);
                Assert.False(m.BuildProject(false));
                Assert.Contains(m.lvMessages.Items.Cast<ListViewItem>(), i => i.Text.Contains("'1X'"));
                p.CompilerUndefs = "";
                Assert.True(m.BuildProject(false));
                Assert.Contains("PUSHI 12", File.ReadAllText(p.DCPFileLocation));
            }
            finally
            {
                ConfigManager.ConfigManager.DefaultUsr.WriteConfigInt("CPDev.STComp05.MaximumNumberOfErrors", 100);
            }
            Close(m);
        }

        /// <summary>
        /// Changing the POU list itself, here by disabling Monitor, makes the next build leave
        /// Monitor out of the .dcp.
        /// </summary>
        [Fact]
        public void ChangeOfAListBuildsTheWholeProject()
        {
            MDIForm m = Open(App.CopySample());
            CPD_Project p = m.CurrentProject;
            Assert.True(m.BuildProject(false));
            Assert.Contains("PName=\"SAMPLE.MONITOR\"", File.ReadAllText(p.DCPFileLocation));
            Pou(m, "Monitor").DisabledItem = true;
            // The list p.POU is reported as changed instead of one POU.
            m.ExecContentChangedForCtrl(p.POU);
            Assert.True(m.BuildProject(false));
            Assert.DoesNotContain("PName=\"SAMPLE.MONITOR\"", File.ReadAllText(p.DCPFileLocation));
            Close(m);
        }

        /// <summary>
        /// An IF without END_IF in Clamp fails the first build and leaves the state cpsUncompiled,
        /// with a message tagged with Clamp. Restoring the text without calling
        /// ExecContentChangedForCtrl still builds to cpsInitialSuccess.
        /// </summary>
        [Fact]
        public void FailedFullBuildLeavesTheProjectUncompiled()
        {
            MDIForm m = Open(App.CopySample());
            CPD_Project p = m.CurrentProject;
            STIdentificator clamp = Pou(m, "Clamp");
            string good = clamp.PhysCodeKbd;
            clamp.PhysCodeKbd = good.Replace("END_FUNCTION", "IF IN THEN\r\nEND_FUNCTION");
            Assert.False(m.BuildProject(false));
            Assert.Equal(CPD_Project.CompilationProgressState.cpsUncompiled, p.isCorrectCompiledState);
            Assert.Contains(m.lvMessages.Items.Cast<ListViewItem>(), i => (i.Tag as MDIForm.BuildMessage)?.Item == clamp);
            clamp.PhysCodeKbd = good;
            Assert.True(m.BuildProject(false));
            Assert.Equal(CPD_Project.CompilationProgressState.cpsInitialSuccess, p.isCorrectCompiledState);
            Close(m);
        }

        /// <summary>
        /// Cell 0 is the short name, 1 the full name, 2 the address, 3 the size and 4 the type.
        /// ToDictionary throws if two rows share a short name.
        /// </summary>
        [Fact]
        public void ReportListsExpandedGlobalsTasksAndMemoryAndSavesThemAsHtml()
        {
            string file = App.CopySample();
            // Inserts a VAR item before the closing GLOBAL tag with a Setpoint, a 2x2 array of
            // Setpoint, three TONs and two UINTs.
            File.WriteAllText(file, File.ReadAllText(file).Replace("    </GLOBAL>",
                "      <ITEM type=\"VAR\" name=\"SP\" flags=\"00004000\" disabled=\"0\" virtualFolder=\"\"><![CDATA[VAR_GLOBAL\r\n SP : Setpoint;\r\n" +
                " Mat : ARRAY[0..1, 1..2] OF Setpoint;\r\n Tmr : ARRAY[1..3] OF TON;\r\n U : ARRAY[1..2] OF UINT;\r\nEND_VAR\r\n]]></ITEM>\r\n    </GLOBAL>"));
            MDIForm m = Open(file);
            Assert.True(m.BuildProject(false));
            PastCompileView v = m.MdiChildren.OfType<PastCompileView>().Single();
            DataGridView vars = Find<DataGridView>(v, "dgvVariablesList");
            Dictionary<string, DataGridViewRow> rows = vars.Rows.Cast<DataGridViewRow>().ToDictionary(r => (string)r.Cells[0].Value);
            int sp = int.Parse((string)rows["SP"].Cells[2].Value), mat = int.Parse((string)rows["MAT"].Cells[2].Value);
            // VALID is the field 2 bytes into SP, has size 1 and type $DEFAULT.BOOL.
            Assert.Equal(new object[] { "SAMPLE.SP.VALID", (sp + 2).ToString(), "1", "$DEFAULT.BOOL" }, rows["SP.VALID"].Cells.Cast<DataGridViewCell>().Skip(1).Take(4).Select(c => c.Value));
            // MAT has 4 elements and size 16, so each element takes 4 bytes.
            Assert.Equal("16", rows["MAT"].Cells[3].Value);
            // Row-major order [0,1], [0,2], [1,1], [1,2] puts [1, 2] fourth: 3 elements × 4 =
            // offset 12, and its VALID at 12 + 2 = 14.
            Assert.Equal((mat + 12).ToString(), rows["MAT[1, 2]"].Cells[2].Value);
            Assert.Equal((mat + 14).ToString(), rows["MAT[1, 2].VALID"].Cells[2].Value);
            Assert.Equal("0", rows["STARTBUTTON"].Cells[2].Value);
            int tmr = int.Parse((string)rows["TMR[1]"].Cells[2].Value), ton = int.Parse((string)rows["TMR[1]"].Cells[3].Value);
            Assert.True(ton > 0);
            // The third TON lies 2 × ton past the first, and IN shares its address, so IN is at
            // offset 0.
            Assert.Equal((tmr + 2 * ton).ToString(), rows["TMR[3]"].Cells[2].Value);
            Assert.Equal((tmr + 2 * ton).ToString(), rows["TMR[3].IN"].Cells[2].Value);
            Assert.Equal(new object[] { (int.Parse((string)rows["U[1]"].Cells[2].Value) + 2).ToString(), "2" }, rows["U[2]"].Cells.Cast<DataGridViewCell>().Skip(2).Take(2).Select(c => c.Value));
            Assert.DoesNotContain(m.lvMessages.Items.Cast<ListViewItem>(), i => i.Text.Contains("size"));
            DataGridViewRow task = Find<DataGridView>(v, "dgvTaskView").Rows[0];
            Assert.Equal(new object[] { "MAINTASK", "SAMPLE.MAINTASK", CPDevShared.msg_c172, "100 ms" }, task.Cells.Cast<DataGridViewCell>().Select(c => c.Value));
            // The report's code area used equals the .xcp size in bytes.
            Assert.Equal(new FileInfo(m.CurrentProject.XCPFileLocation).Length.ToString(), Find<TextBox>(v, "CodeAreaUsedValue").Text);

            // The view is notified while full names are off. The setting is then restored without
            // notifying, so the HTML below still uses short names.
            ConfigManager.ConfigManager.DefaultUsr.WriteConfigInt("Global.ShowFullNameInReport", 0);
            v.NotifyUserConfigurationChanged();
            ConfigManager.ConfigManager.DefaultUsr.WriteConfigInt("Global.ShowFullNameInReport", 1);
            StringWriter html = new StringWriter();
            // The private CreateHtmlDocumentToPrint writes into a memory stream, which is flushed
            // and rewound before reading.
            using (StreamWriter sw = new StreamWriter(new MemoryStream()))
            {
                MethodInfo write = typeof(PastCompileView).GetMethod("CreateHtmlDocumentToPrint", BindingFlags.NonPublic | BindingFlags.Instance);
                write.Invoke(v, new object[] { sw, false });
                sw.Flush();
                sw.BaseStream.Position = 0;
                html.Write(new StreamReader(sw.BaseStream).ReadToEnd());
            }
            Assert.Contains("<td>MAT[0, 2].VALUE</td>", html.ToString());
            Assert.Contains("<td>MAINTASK</td>", html.ToString());
            Assert.DoesNotContain("<td>SAMPLE.SP.VALID</td>", html.ToString());
            Close(m);
        }

        /// <summary>
        /// A checked pre-build command that exits with 3 stops the build before any .xcp is written
        /// and reports "exit 3: exit code 3". Unchecked, the build goes on, and the post-build
        /// command writes post.txt in the project's folder.
        /// </summary>
        [Fact]
        public void FailingCheckedPreBuildCommandStopsTheBuild()
        {
            string file = App.CopySample();
            MDIForm m = Open(file);
            CPD_Project p = m.CurrentProject;
            p.preBuildCommands = new List<CPDShellCommand> { new CPDShellCommand { command = "exit 3", checkNonZeroReturn = true } };
            p.postBuildCommands = new List<CPDShellCommand> { new CPDShellCommand { command = "echo done > post.txt", checkNonZeroReturn = true } };
            Assert.False(m.BuildProject(false));
            Assert.False(File.Exists(Path.ChangeExtension(file, ".xcp")));
            Assert.Contains(m.lvMessages.Items.Cast<ListViewItem>(), i => i.Text == "exit 3: exit code 3");
            p.preBuildCommands[0].checkNonZeroReturn = false;
            Assert.True(m.BuildProject(false));
            Assert.True(File.Exists(Path.Combine(Path.GetDirectoryName(file), "post.txt")));
            Close(m);
        }

        /// <summary>
        /// Level becomes DINT, and Monitor is also changed. Main was not edited, yet its VMASM
        /// loads Level's address from the new .dcp, and the state afterwards is cpsInitialSuccess.
        /// </summary>
        [Fact]
        public void ChangeOfAGlobalsTypeReachesThePousThatUseIt()
        {
            MDIForm m = Open(App.CopySample());
            CPD_Project p = m.CurrentProject;
            Assert.True(m.BuildProject(false));
            STIdentificator level = p.GlobVars.Lista.Single(i => i.Nazwa == "Level"), monitor = Pou(m, "Monitor");
            level.PhysCodeKbd = level.PhysCodeKbd.Replace("INT", "DINT");
            m.ExecContentChangedForCtrl(level);
            monitor.PhysCodeKbd = monitor.PhysCodeKbd.Replace("FALSE", "TRUE");
            m.ExecContentChangedForCtrl(monitor);
            Assert.True(m.BuildProject(false));
            XmlDocument dcp = new XmlDocument();
            dcp.Load(p.DCPFileLocation);
            XmlElement v = (XmlElement)dcp.SelectSingleNode("//GLOBAL/VAR[@PName='SAMPLE.LEVEL']");
            // DINT takes 4 bytes.
            Assert.Equal("4", v.GetAttribute("Size"));
            Assert.Contains("LDA " + v.GetAttribute("Addr"), dcp.SelectSingleNode("//POU[@PName='SAMPLE.MAIN']/VMASM").InnerText);
            Assert.Equal(CPD_Project.CompilationProgressState.cpsInitialSuccess, p.isCorrectCompiledState);
            Close(m);
        }
    }
}
