/*
 * Checks ImportProject on four inputs. These are a CST built from the sample after its XML was
 * given a second task, a PLCopen XML file written on the fly, an unrelated XML file, and a
 * hand-written CST whose task section has a misplaced line. In these tests the first argument is
 * true for the XML files and false for the CST files. Each test reads the resulting lists back as
 * sorted names through Names. It ends with Close, which clears the modified flag before asserting
 * that the project closes.
 */
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using CPDev.CPD_Objects;
using CPDev.Public;
using CPDev.STComp04;
using Xunit;

namespace CPDev.Tests
{
    public class ImportTests
    {
        /// <summary>
        /// Sorted, so the asserts hold whatever order the import put the items in.
        /// </summary>
        static string[] Names(IdentifierList list)
        {
            return list.Lista.Select(i => i.LNazwa).OrderBy(n => n).ToArray();
        }

        static void Close(MDIForm main)
        {
            // ?. skips the reset when no project is open.
            main.CurrentProject?.ResetModifiedFlag();
            Assert.True(main.CloseProject());
        }

        [Fact]
        public void BuiltCstWithTwoTasksImportsIntoNewProject()
        {
            MDIForm main = App.Main;
            string file = App.CopySample();
            XmlDocument doc = new XmlDocument();
            doc.Load(file);
            // The first task item keeps its settings but is made to call only Main. A deep clone
            // named Slow, with loop_kind 1 and interval 500, calls Monitor and is appended beside
            // it.
            XmlElement task = (XmlElement)doc.SelectSingleNode("//TASK/ITEM");
            task.FirstChild.Value = "Main\r\n";
            XmlElement slow = (XmlElement)task.CloneNode(true);
            slow.SetAttribute("name", "Slow");
            slow.SetAttribute("loop_kind", "1");
            slow.SetAttribute("interval", "500");
            slow.FirstChild.Value = "Monitor\r\n";
            task.ParentNode.AppendChild(slow);
            doc.Save(file);
            Assert.True(main.OpenProjectFile(file));
            // Building writes the CST, and its location is read before the project closes.
            Assert.True(main.BuildProject(true));
            string cst = main.CurrentProject.CSTFileLocation;
            Close(main);

            // Importing the CST must recreate the POUs, globals, STRUCT type, library and both
            // tasks, with loop_kind and interval read back as TaskType 1 and TimeInterval 500.
            Assert.True(main.ImportProject(false, cst));
            CPD_Project p = main.CurrentProject;
            Assert.Equal(new[] { "Blinker", "Clamp", "Main", "Monitor" }, Names(p.POU));
            Assert.Equal(new[] { "Lamp", "Level", "MaxCount", "StartButton" }, Names(p.GlobVars));
            Assert.Contains("Setpoint : STRUCT", p.typeDeclarations.PhysCodeKbd);
            Assert.Equal("Basic_blocks", p.ImpLibs.ImpPkgList.Single().PNazwa);
            Assert.Equal(new[] { "MainTask", "Slow" }, Names(p.Tasks));
            STTask t = (STTask)p.Tasks.Lista.Single(i => i.LNazwa == "Slow");
            Assert.Equal("Monitor", t.CallProgram.Single().LNazwa);
            Assert.Equal(1, t.TaskType);
            Assert.Equal(500, t.TimeInterval);
            Assert.Equal("Main", ((STTask)p.Tasks.Lista.Single(i => i.LNazwa == "MainTask")).CallProgram.Single().LNazwa);
            // The task section carried in the CST must not be left inside Monitor's code.
            Assert.DoesNotContain("TASKS", p.POU.Lista.Single(i => i.LNazwa == "Monitor").PhysCodeKbd);
            Assert.Equal(p, main.tvPOU.Nodes[0].Tag);
            Close(main);
        }

        [Fact]
        public void PlcOpenFileImportsPousGlobalsAndTask()
        {
            MDIForm main = App.Main;
            string file = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".xml");
            File.WriteAllText(file, @"<?xml version=""1.0"" encoding=""utf-8""?>
<project xmlns=""http://www.plcopen.org/xml/tc6.xsd"" xmlns:xhtml=""http://www.w3.org/1999/xhtml"">
  <fileHeader companyName=""ACME"" productName=""x"" productVersion=""1.0"" creationDateTime=""2024-05-01T10:20:30""/>
  <contentHeader name=""Plant"" version=""2"" modificationDateTime=""2024-05-02T11:00:00.5""/>
  <types><dataTypes/><pous>
    <pou name=""Run"" pouType=""program"">
      <interface>
        <localVars><variable name=""n""><type><INT/></type><initialValue><simpleValue value=""3""/></initialValue></variable></localVars>
        <globalVars><variable name=""Speed""><type><REAL/></type></variable></globalVars>
      </interface>
      <body><ST><xhtml:p>n := Twice(n);</xhtml:p></ST></body>
    </pou>
    <pou name=""Edge"" pouType=""functionBlock"">
      <interface><inputVars><variable name=""x""><type><BOOL/></type></variable></inputVars>
        <outputVars><variable name=""q""><type><BOOL/></type></variable></outputVars></interface>
      <body><ST><xhtml:p>q := x;</xhtml:p></ST></body>
    </pou>
    <pou name=""Twice"" pouType=""function"">
      <interface><returnType><INT/></returnType>
        <inputVars><variable name=""a""><type><INT/></type></variable></inputVars></interface>
      <body><ST><xhtml:p>Twice := a * 2;</xhtml:p></ST></body>
    </pou>
  </pous></types>
  <instances><configurations><configuration name=""C""><resource name=""R"">
    <task name=""Cyclic"" interval=""T#100ms"" priority=""1""><pouInstance name=""i"" type=""Run""/></task>
  </resource></configuration></configurations></instances>
</project>");
            // Run and Edge are kept. Twice, a function, is left out, with a message formatted from
            // msg_c265 for the word function.
            Assert.True(main.ImportProject(true, file));
            CPD_Project p = main.CurrentProject;
            Assert.Equal(new[] { "Edge", "Run" }, Names(p.POU));
            // Each imported POU must have the new project as its parent.
            Assert.All(p.POU.Lista, i => Assert.Same(p, i.GetParentCPD_Object()));
            Assert.Contains(main.lvMessages.Items.Cast<ListViewItem>(), i => i.Text.Contains(string.Format(CPDevShared.msg_c265, "function")));
            // The global declared inside Run's interface becomes the project's only global.
            Assert.Equal(new[] { "Speed" }, Names(p.GlobVars));
            STTask t = (STTask)p.Tasks.Lista.Single();
            Assert.Equal("Cyclic", t.LNazwa);
            // The task's pouInstance of type Run becomes its call of the Run program.
            Assert.Equal("Run", t.CallProgram.Single().LNazwa);
            Close(main);
        }

        [Fact]
        public void WrongFileGivesMessageAndKeepsProject()
        {
            MDIForm main = App.Main;
            Assert.True(main.OpenProjectFile(App.CopySample()));
            CPD_Project p = main.CurrentProject;
            string file = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".xml");
            File.WriteAllText(file, "<other/>");
            // An XML file of another kind is refused, and the open project stays as it was.
            Assert.False(main.ImportProject(true, file));
            Assert.Same(p, main.CurrentProject);
            Assert.Equal("Sample", p.NazwaProjektu);
            // Exactly one message, the refusal, is added, and the project is not marked modified.
            Assert.Single(main.lvMessages.Items);
            Assert.False(p.ModifiedFlag);
            Close(main);
        }

        [Fact]
        public void LoopParamOutsideTaskGivesMessageAndEachTaskIsKept()
        {
            MDIForm main = App.Main;
            string file = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".cst");
            File.WriteAllText(file, "PROGRAM P\nVAR x : INT; END_VAR\nx := 1;\nEND_PROGRAM\n(*$TASKS \n.LOOPPARAM 1 10\n.TASK A\nP\n.END_TASK\n.TASK B\n.END_TASK\n*)\n");
            // The .LOOPPARAM line comes before any .TASK, so the import reports
            // Messages__Parser_E20E yet still succeeds.
            Assert.True(main.ImportProject(false, file));
            CPD_Project p = main.CurrentProject;
            Assert.Contains(main.lvMessages.Items.Cast<ListViewItem>(), i => i.Text.Contains(CPDevShared.Messages__Parser_E20E));
            // Both tasks are kept, and A still calls P.
            Assert.Equal(new[] { "A", "B" }, Names(p.Tasks));
            Assert.Equal("P", ((STTask)p.Tasks.Lista[0]).CallProgram.Single().LNazwa);
            Close(main);
        }
    }
}
