/*
 * Exercises the ST editors of the main form on a fresh copy of the sample project. Each test finds
 * a POU by name, opens its editor through OpenEditorFor and changes the text in one of the
 * editor's text boxes. It then checks what reaches the POU's PhysCodeKbd, the modified flags, the
 * project tree, the message list or the saved file. Values under Global.* are written before the
 * project opens and decide which editor class appears and whether it starts locked. Each test
 * closes the project through Close, most of them in a finally block, so the next test starts with
 * no project open.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using CPDev.Public;
using CPDev.STComp04;
using Xunit;

namespace CPDev.Tests
{
    public class EditorTests
    {
        /// <summary>
        /// Yields every TextBoxBase below c depth first, each box before its own descendants and
        /// siblings in Controls order; c itself is not tested. Callers use Single where the editor
        /// holds one box, and First with a text filter where it may hold more.
        /// </summary>
        static IEnumerable<TextBoxBase> Boxes(Control c)
        {
            foreach (Control k in c.Controls)
            {
                if (k is TextBoxBase t) yield return t;
                // The recursion runs for every child, boxes included, so a box nested inside
                // another box is found as well.
                foreach (TextBoxBase t2 in Boxes(k)) yield return t2;
            }
        }

        /// <summary>
        /// Single throws when no STIdentificator, or more than one, in the project's POU list has
        /// exactly this Nazwa; entries of other types are skipped by OfType.
        /// </summary>
        static STIdentificator Pou(MDIForm main, string name)
        {
            return main.CurrentProject.POU.Lista.OfType<STIdentificator>().Single(p => p.Nazwa == name);
        }

        /// <summary>
        /// Clears every MDI child's Modified flag before closing it and then clears the project's
        /// flag, so CloseProject has no unsaved change to stop on; the cast throws if a child is
        /// not a CPDIChild.
        /// </summary>
        static void Close(MDIForm main)
        {
            foreach (Form f in main.MdiChildren)
            {
                ((CPDIChild)f).Modified = false;
                f.Close();
            }
            // Reset after the children close, so the flag is clear at the moment CloseProject
            // runs, and its result is asserted.
            main.CurrentProject.ResetModifiedFlag();
            Assert.True(main.CloseProject());
        }

        /// <summary>
        /// Each case pairs a value for Global.UseColorizedST with the class name of the editor it
        /// must open, from 0 for SimpleSTEditor up to 3 for STDoubleColorized.
        /// </summary>
        [Theory]
        [InlineData(0, "SimpleSTEditor")]
        [InlineData(1, "STEditor")]
        [InlineData(2, "STColorized")]
        [InlineData(3, "STDoubleColorized")]
        public void EachEditorOpensEditsAndStoresEveryPouKind(int kind, string editor)
        {
            MDIForm main = App.Main;
            // Written before the project opens, so every editor opened below is created under this
            // setting.
            ConfigManager.ConfigManager.DefaultUsr.WriteConfigInt("Global.UseColorizedST", kind);
            Assert.True(main.OpenProjectFile(App.CopySample()));
            try
            {
                // Each pair is a POU name and a statement in its body, and the comment is inserted
                // right after that statement; the three pairs cover a program, a function block
                // and a function.
                foreach (string[] pc in new[] { new[] { "Main", "Lamp := Blink.Out;" }, new[] { "Blinker", "Out := NOT Out;" }, new[] { "Clamp", "Clamp := LIMIT_INT" } })
                {
                    STIdentificator sti = Pou(main, pc[0]);
                    // With the same GUID on every POU, the editor class must follow the config
                    // value, as the next assertion checks; the second test shows a stored GUID
                    // choosing an editor without any config write.
                    sti.EditorCompilerGUID = "PAL1131.ST";
                    CPDIChild child = main.OpenEditorFor(sti);
                    Assert.Equal(editor, child.GetType().Name);
                    // Asking again for the same POU must hand back the open child instead of a
                    // second window.
                    Assert.Same(child, main.OpenEditorFor(sti));
                    Assert.False(child.Modified);
                    // The box holding the statement is the one edited; First is used because an
                    // editor may hold more than one box.
                    TextBoxBase box = Boxes(child).First(b => b.Text.Contains(pc[1]));
                    // Puts an empty selection just past the statement. For Lamp := Blink.Out;
                    // found at index i, the caret goes to i + 18, and setting SelectedText inserts
                    // the comment there.
                    box.Select(box.Text.IndexOf(pc[1]) + pc[1].Length, 0);
                    box.SelectedText = " (* edited *)";
                    // The edit alone marks the child modified; StoreDataToMaster then copies the
                    // box text into the POU, where the next asserts read it back.
                    Assert.True(child.Modified);
                    Assert.True(child.StoreDataToMaster());
                    Assert.Contains(pc[1] + " (* edited *)", sti.PhysCodeKbd);
                    // The header keyword must match the POU's class: PROGRAM Main for STProgram,
                    // FUNCTION Clamp for STFunction and FUNCTION_BLOCK Blinker otherwise; leading
                    // whitespace is trimmed first.
                    Assert.StartsWith(sti is STProgram ? "PROGRAM Main" : sti is STFunction ? "FUNCTION Clamp" : "FUNCTION_BLOCK Blinker", sti.PhysCodeKbd.TrimStart());
                    // Storing into a POU also marks the whole project modified.
                    Assert.True(main.CurrentProject.ModifiedFlag);
                }
            }
            finally
            {
                Close(main);
            }
        }

        /// <summary>
        /// With no config write, the sample's own GUID on Main must open STColorized. The test then
        /// edits the text, inserts two templates from the menu, undoes two typed characters and
        /// saves, checking that the file holds the box text.
        /// </summary>
        [Fact]
        public void PouGuidNamesTheEditorAndSaveWritesTheEditToTheFile()
        {
            MDIForm main = App.Main;
            string file = App.CopySample();
            Assert.True(main.OpenProjectFile(file));
            STIdentificator sti = Pou(main, "Main");
            Assert.Equal("GALROLIN.ST-I2", sti.EditorCompilerGUID);
            // The form is shown before the editor opens; this test and the completion test are the
            // only ones that show it.
            main.Show();
            CPDIChild child = main.OpenEditorFor(sti);
            Assert.Equal("STColorized", child.GetType().Name);
            TextBoxBase box = Boxes(child).Single();
            box.Text = box.Text.Replace("Lamp := Blink.Out;", "Lamp := NOT Blink.Out;");
            // Insert > Template > ife, then > for from the menu (MakeCodePaste), keys typed at the cursor mark, then Ctrl+Z
            ToolStripMenuItem templates = (ToolStripMenuItem)child.GetType().GetField("miCodeSnipset", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(child);
            // WndProc is looked up on Control and invoked on the box, so the virtual call reaches
            // the box's own override; ProcessCmdKey is looked up on the box's runtime type.
            MethodInfo wndProc = typeof(Control).GetMethod("WndProc", BindingFlags.Instance | BindingFlags.NonPublic), cmdKey = box.GetType().GetMethod("ProcessCmdKey", BindingFlags.Instance | BindingFlags.NonPublic);
            // Clicks the templates submenu item for key, then sends each character of typed as a
            // character message, pumping messages after each one so it is handled before the next.
            Action<string, string> template = (key, typed) =>
            {
                // The key is matched together with a trailing space, so ife cannot match a longer
                // key that merely starts with it; Single fails on no match or several.
                templates.DropDownItems.OfType<ToolStripMenuItem>().Single(i => i.Text.StartsWith(key + " ")).PerformClick();
                foreach (char c in typed)
                {
                    wndProc.Invoke(box, new object[] { Message.Create(box.Handle, 0x0102 /* WM_CHAR */, (IntPtr)c, IntPtr.Zero) });
                    Application.DoEvents();
                }
            };
            // The caret sits at the start of END_PROGRAM, so the template lands just before it;
            // that is why the expected text runs END_IF;END_PROGRAM with no line break between
            // them.
            box.Select(box.Text.IndexOf("END_PROGRAM"), 0);
            template("ife", "Start");
            // The typed Start must have replaced the cursor mark in the IF condition, leaving the
            // THEN and ELSE branches empty.
            Assert.EndsWith("\nIF Start THEN\n\nELSE\n\nEND_IF;END_PROGRAM\n", box.Text);
            // 5 is the length of THEN plus the line feed, so the caret lands at the start of the
            // line after the first THEN, and the FOR template goes inside the IF branch.
            box.Select(box.Text.IndexOf("THEN\n") + 5, 0);
            template("for", "Jdx");
            // Jdx has replaced the FOR template's mark, while the bounds 0 TO 10 come from the
            // template itself.
            Assert.EndsWith("\nIF Start THEN\nFOR Jdx := 0 TO 10 DO\n\nEND_FOR;\nELSE\n\nEND_IF;END_PROGRAM\n", box.Text);
            // Each Ctrl+Z must be reported as handled. The check below expects the two undos to
            // take back the last two typed characters, turning Jdx into Jd and then into J.
            for (int i = 0; i < 2; i++)
            {
                Assert.True((bool)cmdKey.Invoke(box, new object[] { new Message(), Keys.Control | Keys.Z }));
                Application.DoEvents();
            }
            Assert.Contains("\nFOR J := 0 TO 10 DO\n", box.Text);
            Assert.True(child.Modified);
            // Saving clears the child's Modified flag, so the editor text reaches the file without
            // the test calling StoreDataToMaster.
            Assert.True(main.SaveProject(false));
            Assert.False(child.Modified);
            Assert.Contains("Lamp := NOT Blink.Out;", System.IO.File.ReadAllText(file));
            // The file is compared after turning CRLF into LF, since the box text checked above
            // uses LF line ends.
            Assert.Contains(box.Text, System.IO.File.ReadAllText(file).Replace("\r\n", "\n"));
            Close(main);
        }

        [Fact]
        public void HeaderRenameRenamesTheItemUniquelyWithAWarning()
        {
            MDIForm main = App.Main;
            // Value 2 gives STColorized, whose single box is taken with Single below.
            ConfigManager.ConfigManager.DefaultUsr.WriteConfigInt("Global.UseColorizedST", 2);
            Assert.True(main.OpenProjectFile(App.CopySample()));
            try
            {
                STIdentificator fb = Pou(main, "Blinker");
                // A second editor stays open on Main so the test can check that the rename leaves
                // it unmodified.
                CPDIChild other = main.OpenEditorFor(Pou(main, "Main"));
                CPDIChild child = main.OpenEditorFor(fb);
                TextBoxBase box = Boxes(child).Single();
                // Blinker's header is renamed to Clamp, a name the function already holds.
                box.Text = box.Text.Replace("FUNCTION_BLOCK Blinker", "FUNCTION_BLOCK Clamp");
                // Counted before storing, so exactly one new warning can be asserted.
                int msgs = main.lvMessages.Items.Count;
                Assert.True(child.StoreDataToMaster());
                // Storing takes the name from the header but makes it unique: the item's name
                // starts with Clamp yet differs from it, and the stored header is rewritten to
                // match.
                Assert.NotEqual("Clamp", fb.Nazwa);
                Assert.StartsWith("Clamp", fb.Nazwa);
                Assert.Contains("FUNCTION_BLOCK " + fb.Nazwa, fb.PhysCodeKbd);
                Assert.Equal(msgs + 1, main.lvMessages.Items.Count);
                // Nodes[0].Nodes[0] is the POU folder under the project root. Its node for the
                // item must show the new name, and no node there may still read Blinker.
                Assert.Contains(main.tvPOU.Nodes[0].Nodes[0].Nodes.Cast<TreeNode>(), n => n.Text == fb.Nazwa);
                Assert.DoesNotContain(main.tvPOU.Nodes[0].Nodes[0].Nodes.Cast<TreeNode>(), n => n.Text == "Blinker");
                Assert.False(other.Modified);
            }
            finally
            {
                Close(main);
            }
        }

        [Fact]
        public void LockedEditorIsReadOnlyAndLockingStoresTheText()
        {
            MDIForm main = App.Main;
            // 0 makes editors open locked; the finally block writes 1 back so that later tests,
            // which edit without unlocking, get editable boxes.
            ConfigManager.ConfigManager.DefaultUsr.WriteConfigInt("Global.UseAutoUnlockEdit", 0);
            Assert.True(main.OpenProjectFile(App.CopySample()));
            try
            {
                STIdentificator sti = Pou(main, "Main");
                CPDIChild child = main.OpenEditorFor(sti);
                TextBoxBase box = Boxes(child).Single();
                Assert.True(child.IsContentLocked && box.ReadOnly);
                child.LockContents(false);
                Assert.False(box.ReadOnly);
                box.Text = box.Text.Replace("Lamp := Blink.Out;", "Lamp := TRUE;");
                // Locking again makes the box read-only and stores its text into the POU, with no
                // StoreDataToMaster call.
                child.LockContents(true);
                Assert.True(box.ReadOnly);
                Assert.Contains("Lamp := TRUE;", sti.PhysCodeKbd);
            }
            finally
            {
                ConfigManager.ConfigManager.DefaultUsr.WriteConfigInt("Global.UseAutoUnlockEdit", 1);
                Close(main);
            }
        }

        [Fact]
        public void CompletionAtTheStartOfALineOpensTheList()
        {
            MDIForm main = App.Main;
            Assert.True(main.OpenProjectFile(App.CopySample()));
            main.Show();
            try
            {
                TextBoxBase box = Boxes(main.OpenEditorFor(Pou(main, "Main"))).Single();
                // The +1 skips the line feed, so the caret sits at the first column of the Lamp
                // line.
                box.Select(box.Text.IndexOf("\nLamp := Blink.Out;") + 1, 0);
                // ShowPrime and the list field fIns are non-public, so both are reached by
                // reflection; after the call, the list must offer the global Lamp.
                box.GetType().GetMethod("ShowPrime", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(box, null);
                Assert.Contains("Lamp", (List<string>)box.GetType().GetField("fIns", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(box));
            }
            finally
            {
                Close(main);
            }
        }

        [Fact]
        public void CompletionDataOffersGlobalsFunctionsAndFbParameters()
        {
            MDIForm main = App.Main;
            Assert.True(main.OpenProjectFile(App.CopySample()));
            try
            {
                STIdentificator sti = Pou(main, "Main");
                main.OpenEditorFor(sti);
                ICPDev_CurrentProjectInfo info = main.CurrentProject.ProjectParsed;
                string[] globals = info.GetAllGlobalVarsInfo().Select(v => v.UserVarName).ToArray();
                // Subset checks that all four names are among the project's globals; other globals
                // may exist.
                Assert.Subset(new HashSet<string>(globals), new HashSet<string> { "StartButton", "Lamp", "Level", "MaxCount" });
                Assert.Contains(info.GetAllFunctionInfo(), f => f.UserFuncName == "Clamp" && f.ImplMethod == FuncImplType.UserImplemented_1 && f.Parameters.Length == 3);
                // Locals are parsed from Main's stored code and must come back in declaration
                // order.
                SCPDev_VarInfo[] locals = info.GetLocalVarCtxInfo(sti.PhysCodeKbd).ToArray();
                Assert.Equal(new[] { "Timer1", "Counter1", "Blink" }, locals.Select(v => v.UserVarName));
                SCPDev_FBlkInfo[] fbs = info.GetAllFuncBlockInfo().ToArray();
                // A local's PhysTypeName is matched to a block's PhysFBlkName to find its type.
                // Timer1's block has inputs IN and PT and outputs Q and ET, and Blink's block has
                // the single output Out.
                SCPDev_FBlkInfo ton = fbs.Single(f => f.PhysFBlkName == locals[0].PhysTypeName);
                Assert.Equal(new[] { "IN", "PT" }, ton.InputPar.Select(p => p.UserVarName));
                Assert.Equal(new[] { "Q", "ET" }, ton.OutputPar.Select(p => p.UserVarName));
                SCPDev_FBlkInfo blink = fbs.Single(f => f.PhysFBlkName == locals[2].PhysTypeName);
                Assert.Equal("Out", blink.OutputPar.Single().UserVarName);
            }
            finally
            {
                Close(main);
            }
        }

        [Fact]
        public void PrintPreviewShowsThePagesTheTextNeeds()
        {
            MDIForm main = App.Main;
            Assert.True(main.OpenProjectFile(App.CopySample()));
            try
            {
                STIdentificator sti = Pou(main, "Main");
                // 120 short comment lines, enough for several pages, are stored as the POU's code
                // before its editor opens.
                string[] lines = Enumerable.Range(1, 120).Select(i => "(* line " + i + " *)").ToArray();
                sti.PhysCodeKbd = string.Join("\r\n", lines);
                CPDIChild child = main.OpenEditorFor(sti);
                // The same document prints twice, so the second run must start again from the
                // first line and give the same page count.
                using (PrintDocument pd = child.CreatePreviewDocument())
                    for (int run = 0; run < 2; run++)
                    {
                        PreviewPrintController preview = new PreviewPrintController();
                        pd.PrintController = preview;
                        pd.Print();
                        PreviewPageInfo[] pages = preview.GetPreviewPageInfo();
                        // Built from the size of the first previewed page, it supplies the content
                        // rectangle and code font for the expected count.
                        PrintDocSettings pds = new PrintDocSettings(new Rectangle(Point.Empty, pages[0].PhysicalSize), main.CurrentProject);
                        using (Graphics g = Graphics.FromImage(pages[0].Image))
                        {
                            // One line's height, wrapped to the content width and capped at 50
                            // units, plus 5.
                            float step = g.MeasureString(lines[0], pds.printCodeFont, new SizeF(pds.content.Width, 50f)).Height + 5f;
                            // Lines per page are the content height less two font heights, divided
                            // by the step and rounded up. For example, a height of 1000, a font
                            // height of 15 and a step of 20 give 970 / 20 = 48.5, so 49.
                            int perPage = (int)Math.Ceiling((pds.content.Height - 2f * pds.printCodeFont.GetHeight(g)) / step);
                            // Integer ceiling of 120 lines over perPage: with 49 per page, (120 +
                            // 48) / 49 = 3 pages.
                            Assert.Equal((lines.Length + perPage - 1) / perPage, pages.Length);
                        }
                    }
            }
            finally
            {
                Close(main);
            }
        }
    }
}
