/*
 * Exercises the sample project's item pages and menus. Tests open a fresh copy through WithSample
 * and drive forms by reading their non-public controls with F and pressing their buttons. Modal
 * dialogs are answered through Answering, whose timer acts while the dialog's own message loop
 * runs. Items a page needs but the project lacks are built by New, which only sets the project as
 * their parent. Results are checked in the item lists, in the tree under tvPOU, and in the XML
 * that Saved writes and reads back.
 */
using System;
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
    /// <summary>Item management: the property pages' code (never shown) and the project's add, delete-menu, reorder and library methods.</summary>
    public class ItemTests
    {
        /// <summary>
        /// Walks from the object's runtime type up through its base classes, because GetField on
        /// one type does not return private fields declared on a base. The most derived match wins,
        /// a missing name throws MissingFieldException, and a wrong T throws on the cast.
        /// </summary>
        static T F<T>(object o, string name)
        {
            for (Type t = o.GetType(); t != null; t = t.BaseType)
            {
                FieldInfo fi = t.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
                if (fi != null) return (T)fi.GetValue(o);
            }
            throw new MissingFieldException(name);
        }

        static void MoveUp(CPD_ListOrderForm f, int index)
        {
            // InternalMoveUp is non-public, so it is invoked by reflection with the index of the
            // row to move.
            typeof(CPD_ListOrderForm).GetMethod("InternalMoveUp", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(f, new object[] { index });
        }

        /// <summary>
        /// Runs body on a freshly opened copy of the sample. The finally block clears the flag and
        /// closes the project even when an assertion fails, without asserting the close result.
        /// </summary>
        static void WithSample(Action<MDIForm, CPD_Project> body)
        {
            MDIForm main = App.Main;
            Assert.True(main.OpenProjectFile(App.CopySample()));
            try
            {
                body(main, main.CurrentProject);
            }
            finally
            {
                main.CurrentProject.ResetModifiedFlag();
                main.CloseProject();
            }
        }

        static XmlDocument Saved(MDIForm main)
        {
            // The save must succeed, and the file it wrote is then loaded so tests read what
            // reached disk.
            Assert.True(main.SaveProject(false));
            XmlDocument doc = new XmlDocument();
            doc.Load(main.CurrentProject.FileLocation);
            return doc;
        }

        static T New<T>(CPD_Project prj, string temp) where T : STIdentificator, new()
        {
            // The item gets the project as parent and a PNazwa made of the project name, a dot and
            // temp, but it is added to no list; callers add it themselves or hand it to a page.
            T item = new T();
            item.PNazwa = prj.NazwaProjektu + "." + temp;
            item.SetParentCPD_Object(prj);
            return item;
        }

        static string[] Texts(TreeNode n)
        {
            // Only the node's direct children are listed.
            return n.Nodes.Cast<TreeNode>().Select(c => c.Text).ToArray();
        }

        static ToolStripMenuItem MenuItem(ToolStripItemCollection items, string text)
        {
            return items.OfType<ToolStripMenuItem>().Single(i => i.Text == text);
        }

        /// <summary>Runs a command; each modal window it opens is handed to answer (from a timer), which closes it.</summary>
        static void Answering(Action command, Action<Form> answer)
        {
            // A Windows Forms timer ticks on the UI thread, so its ticks still run while command
            // blocks inside a modal dialog's message loop. Every 50 ms, the last visible modal
            // form in OpenForms is handed to answer, which must close it or it is handed over
            // again on the next tick. Disposing the timer after command returns stops it.
            using (Timer t = new Timer { Interval = 50 })
            {
                t.Tick += (s, e) =>
                {
                    Form f = Application.OpenForms.Cast<Form>().LastOrDefault(o => o.Modal && o.Visible);
                    if (f != null) answer(f);
                };
                t.Start();
                command();
            }
        }

        [Fact]
        public void ProjectMenuAddsEachKindThroughItsPage()
        {
            WithSample((main, prj) =>
            {
                ToolStripItemCollection project = MenuItem(main.MainMenuStrip.Items, "&Project").DropDownItems;
                // Each row gives the Project menu entry, the field name of the page's name box,
                // and the name typed there before OK.
                foreach (string[] c in new[] { new[] { "Add &program...", "ProgrName", "Pump" }, new[] { "Add function &block...", "ItemName", "Valve" },
                    new[] { "Add &function...", "ItemName", "Scale" }, new[] { "Add &global variable...", "VarName", "Flow" },
                    new[] { "Add &task...", "TaskName", "Fast" } })
                    Answering(MenuItem(project, c[0]).PerformClick, f =>
                    {
                        F<TextBox>(f, c[1]).Text = c[2];
                        F<Button>(f, "OKButton").PerformClick();
                    });
                // The three new POUs follow the sample's five, in program, function block and
                // function order; the global and the task go to their own lists.
                Assert.Equal(new[] { typeof(STProgram), typeof(STFunctionBlock), typeof(STFunction) }, prj.POU.Lista.Skip(5).Select(p => p.GetType()));
                // The tree lists POUs in its own order, with Diagnostics as a folder node that the
                // new items follow; Nodes[1] holds globals and Nodes[3] holds tasks.
                Assert.Equal(new[] { "Clamp", "Blinker", "Main", "Diagnostics", "Pump", "Valve", "Scale" }, Texts(main.tvPOU.Nodes[0].Nodes[0]));
                Assert.Equal(new[] { "StartButton", "Outputs", "MaxCount", "Flow" }, Texts(main.tvPOU.Nodes[0].Nodes[1]));
                Assert.Equal(new[] { "MainTask", "Fast" }, Texts(main.tvPOU.Nodes[0].Nodes[3]));
                Assert.True(prj.ModifiedFlag);
            });
        }

        /// <summary>
        /// Every bad name must make HasErrors(true) report an error, with the name as the failure
        /// message. The item's own name must then pass, so an item never clashes with itself.
        /// </summary>
        static void Refuses(CPD_DefaultPropPage f, TextBox name, string own, params string[] bad)
        {
            foreach (string s in bad)
            {
                name.Text = s;
                Assert.True(f.HasErrors(true), s);
            }
            name.Text = own;
            Assert.False(f.HasErrors(true), own);
        }

        [Fact]
        public void EveryPageRefusesAnEmptyDuplicateOrInvalidName()
        {
            WithSample((main, prj) =>
            {
                STIdentificator blinker = prj.POU.Lista.Single(p => p.LNazwa == "Blinker");
                using (CPD_FBlockForm f = new CPD_FBlockForm { Item = blinker })
                {
                    f.MoveDataToWindow();
                    // Bad names cover empty, a leading digit, another POU's name in different
                    // case, a global and a task, so names must be unique across POUs, globals and
                    // tasks regardless of case.
                    Refuses(f, F<TextBox>(f, "ItemName"), "Blinker", "", "1abc", "clamp", "Lamp", "MainTask");
                }
                using (CPD_ProgramForm f = new CPD_ProgramForm { Item = prj.POU.Lista.Single(p => p.LNazwa == "Main") })
                {
                    f.MoveDataToWindow();
                    Refuses(f, F<TextBox>(f, "ProgrName"), "Main", "", "a b", "Blinker");
                    // Typing a new name rewrites the header of the code shown on the page to
                    // PROGRAM Mixer.
                    F<TextBox>(f, "ProgrName").Text = "Mixer";
                    AxSTCPD_Edit.AxSTCPD_Editor code = F<AxSTCPD_Edit.AxSTCPD_Editor>(f, "ProgrCode");
                    Assert.StartsWith("PROGRAM Mixer\r\n", code.ShowText);
                    Assert.EndsWith("END_PROGRAM", code.ShowText.TrimEnd());
                    code.ShowText = code.ShowText.Replace("PROGRAM Mixer", "PROGRAM Pump");
                    // Entering the name box reads the name back from an edited header, so a header
                    // changed to Pump puts Pump in the box.
                    typeof(CPD_ProgramForm).GetMethod("ProgrName_Enter", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(f, new object[] { null, EventArgs.Empty });
                    Assert.Equal("Pump", F<TextBox>(f, "ProgrName").Text);
                }
                using (CPD_VariableForm f = new CPD_VariableForm { Item = prj.GlobVars.Lista[0] })
                {
                    f.MoveDataToWindow();
                    // lamp clashes with the global Lamp despite the case, and Main clashes with a
                    // program.
                    Refuses(f, F<TextBox>(f, "VarName"), "StartButton", "", "9x", "lamp", "Main");
                }
                // A task that is in no list yet. Its name Fast is accepted, while empty, the
                // reserved word END_VAR and the existing MainTask are refused.
                using (CPD_TaskForm f = new CPD_TaskForm { Item = New<STTask>(prj, "TASK") })
                {
                    f.MoveDataToWindow();
                    Refuses(f, F<TextBox>(f, "TaskName"), "Fast", "", "END_VAR", "MainTask");
                }
                using (CPD_ProjectItem f = new CPD_ProjectItem { MasterProject = prj })
                {
                    // The lists must be prepared, an object type and language chosen, and the
                    // editors for it found before the name check runs; MAIN clashes with the
                    // program Main.
                    f.PrepareLists();
                    f.ObjectTypeCombo.SelectedIndex = 0;
                    f.LanguageCombo.SelectedIndex = 0;
                    f.FindEditorsForLanguage();
                    Refuses(f, f.ObjectNameText, "Pump", "", "a-b", "MAIN");
                }
            });
        }

        [Fact]
        public void ReorderMovesItemsAndKeepsVirtualFolders()
        {
            WithSample((main, prj) =>
            {
                using (CPD_ListOrderForm f = new CPD_ListOrderForm { Item = prj.POU })
                {
                    f.MoveDataToWindow();
                    ListView lv = F<ListView>(f, "lvListItems");
                    // Row 2 moves up and then row 1, which carries the third item to the top:
                    // Clamp, Blinker, Main becomes Clamp, Main, Blinker and then Main, Clamp,
                    // Blinker.
                    MoveUp(f, 2);
                    MoveUp(f, 1);
                    // Checking Spare's row clears its DisabledItem, which the save writes as
                    // disabled 0.
                    lv.Items[4].Checked = true;
                    f.StoreDataFromWindow();
                }
                Assert.Equal(new[] { "Main", "Clamp", "Blinker", "Monitor", "Spare" }, prj.POU.Lista.Select(p => p.LNazwa));
                Assert.False(prj.POU.Lista[4].DisabledItem);
                // Rebuilding the tree must keep Monitor and Spare inside the Diagnostics folder
                // while the top-level items follow the new order.
                main.ExecContentChangedForCtrl(prj.POU);
                TreeNode pou = main.tvPOU.Nodes[0].Nodes[0];
                Assert.Equal(new[] { "Main", "Clamp", "Blinker", "Diagnostics" }, Texts(pou));
                Assert.Equal(new[] { "Monitor", "Spare" }, Texts(pou.Nodes[3]));
                XmlDocument doc = Saved(main);
                Assert.Equal(new[] { "Main", "Clamp", "Blinker", "Monitor", "Spare" },
                    doc.SelectNodes("//POU/ITEM").Cast<XmlElement>().Select(e => e.GetAttribute("name")));
                Assert.Equal("0", ((XmlElement)doc.SelectSingleNode("//POU/ITEM[@name='Spare']")).GetAttribute("disabled"));
            });
        }

        [Fact]
        public void GlobalListEditsOutliveHidingAndShowingThePage()
        {
            WithSample((main, prj) =>
            {
                using (CPD_ListVarsForm f = new CPD_ListVarsForm { MasterProject = prj, MasterItem = prj.GlobVars })
                {
                    f.MoveDataToWindow();
                    f.Show();
                    // Row 2, column 3 becomes Level's initial value in the save, so hiding and
                    // showing the page before AssignVarsToProject must not lose the edit.
                    F<DataGridView>(f, "dgvVars").Rows[2].Cells[3].Value = "7";
                    f.Hide();
                    f.Show();
                    f.AssignVarsToProject();
                }
                Assert.Contains("Level : INT := 7;", Saved(main).SelectSingleNode("//GLOBAL/ITEM[@name='Level']").InnerText);
            });
        }

        [Fact]
        public void DeleteMenuOfALongListEndsWithMoreAndIsRemovedWhole()
        {
            WithSample((main, prj) =>
            {
                // Sixty more globals make the list long enough for the Delete submenu to be cut
                // short.
                for (int i = 0; i < 60; i++)
                    prj.GlobVars.Lista.Add(New<STVariable>(prj, "V" + i));
                ToolStripMenuItem del = new ToolStripMenuItem("Delete");
                prj.InstallDelMenu(del.DropDownItems);
                // DropDownItems[1] holds the globals, and its last entry is a disabled ellipsis
                // rather than a variable.
                ToolStripItemCollection globs = ((ToolStripMenuItem)del.DropDownItems[1]).DropDownItems;
                Assert.Equal("...", globs[globs.Count - 1].Text);
                Assert.False(globs[globs.Count - 1].Enabled);
                // Each entry carries the item it deletes in Tag, and the POU submenu starts with
                // the first POU.
                Assert.Same(prj.POU.Lista[0], ((ToolStripMenuItem)del.DropDownItems[0]).DropDownItems[0].Tag);
                prj.UninstallDelMenu(del.DropDownItems);
                // Uninstalling removes every entry that InstallDelMenu added, leaving the
                // collection empty.
                Assert.Empty(del.DropDownItems);
            });
        }

        [Fact]
        public void DeleteMenuRemovesTheProgramFromProjectTaskTreeAndEditors()
        {
            WithSample((main, prj) =>
            {
                STIdentificator monitor = prj.POU.Lista.Single(p => p.LNazwa == "Monitor");
                main.OpenEditorFor(monitor);
                ToolStripMenuItem edit = MenuItem(main.MainMenuStrip.Items, "&Edit"), del = MenuItem(edit.DropDownItems, "&Delete");
                // Both drop-downs are opened, as a user would open them, before the Monitor entry
                // is looked up in the POU submenu.
                edit.ShowDropDown();
                del.ShowDropDown();
                // The confirmation dialog is answered Yes, which closes it.
                Answering(MenuItem(((ToolStripMenuItem)del.DropDownItems[0]).DropDownItems, "Monitor").PerformClick, f => f.DialogResult = DialogResult.Yes);
                Assert.DoesNotContain(monitor, prj.POU.Lista);
                // Deleting the program also removes it from MainTask's call list and from the
                // Diagnostics folder of the tree, and it closes the open editor.
                Assert.DoesNotContain(monitor, ((STTask)prj.Tasks.Lista[0]).CallProgram);
                Assert.Equal(new[] { "Spare" }, Texts(main.tvPOU.Nodes[0].Nodes[0].Nodes[3]));
                Assert.Empty(main.MdiChildren);
                Assert.True(prj.ModifiedFlag);
            });
        }

        [Fact]
        public void LibraryIsAddedWithAllItsContentsListedReadOnly()
        {
            WithSample((main, prj) =>
            {
                // The library file is looked up in a Libraries folder beside the project's folder.
                string file = Path.Combine(Path.GetDirectoryName(prj.FileLocation), "..", "Libraries", "Basic_blocks.lcp");
                STPackage merged = new STPackage();
                merged.SetParentCPD_Object(prj);
                Assert.True(merged.LoadBrowseAppLibrary(file, new STComp05.LocationList(), null));
                // The sample already imports Basic_blocks, so adding it again keeps a single
                // package, which lists all five members.
                prj.AddOrAlterLib(merged);
                STPackage lib = prj.ImpLibs.ImpPkgList.Single();
                string[] all = { "LIMIT_INT", "TON", "CTU", "MAX_INT", "R_TRIG" };
                Assert.Equal(all.OrderBy(s => s), lib.Members.Lista.Select(m => m.LNazwa).OrderBy(s => s));

                // Once the list is cleared, the loaded package object itself becomes the entry and
                // keeps the project as parent.
                prj.ImpLibs.ImpPkgList.Clear();
                STPackage added = new STPackage();
                added.SetParentCPD_Object(prj);
                Assert.True(added.LoadBrowseAppLibrary(file, new STComp05.LocationList(), null));
                prj.AddOrAlterLib(added);
                Assert.Same(added, prj.ImpLibs.ImpPkgList.Single());
                Assert.Same(prj, added.GetParentCPD_Object());
                main.ExecContentChangedForCtrl(prj);
                // The save writes one IMP node per member, five in all.
                Assert.Equal(5, Saved(main).SelectNodes("//LIBRARY/PKG/IMP").Count);

                // In show-content mode the page lists every member and keeps OK disabled; a
                // library block's own page keeps OK disabled the same way.
                using (CPD_LibraryForm f = new CPD_LibraryForm { Item = added, WykOper = CPD_LibraryForm.CurrentOperation.coShowContentLib })
                {
                    f.MoveDataToWindow();
                    Assert.Equal(all.OrderBy(s => s), f.lvObjects.Items.Cast<ListViewItem>().Select(i => i.Text).OrderBy(s => s));
                    Assert.False(F<Button>(f, "OKButton").Enabled);
                }
                using (CPD_FBlockForm f = new CPD_FBlockForm { Item = added.Members.Lista.Single(m => m.LNazwa == "TON") })
                {
                    f.MoveDataToWindow();
                    Assert.False(F<Button>(f, "OKButton").Enabled);
                }
            });
        }

        [Fact]
        public void PastedGlobalKeepsItsDeclarationUnderItsNewName()
        {
            WithSample((main, prj) =>
            {
                SCPDev_VarInfo v = new SCPDev_VarInfo { UserVarName = "RawLevel", UserTypeName = "INT", UserInitValue = "7", UserAddress = "MW2", VariableFlags = (VarVarFlags)0x08 };
                // A global with an address and an initial value is added through the project's
                // ICPDev_ProjManip interface; a false result fails the test with its message.
                Assert.True(((ICPDev_ProjManip)prj).AddGlobalVariable(ref v, out string msg), msg);
                main.tvPOU.SelectedNode = main.tvPOU.Nodes[0].Nodes[1].Nodes.Cast<TreeNode>().Single(n => n.Text == "RawLevel");
                main.DoXCVActionOnObject(main.tvPOU, XCVAction.Copy);
                // Pasting the copied tree node opens the variable page, where the name is set to
                // RawLevel2 before OK.
                Answering(() => main.DoXCVActionOnObject(main.tvPOU, XCVAction.Paste), f =>
                {
                    TextBox name = F<TextBox>(f, "VarName");
                    name.Focus();
                    name.Text = "RawLevel2";
                    F<Button>(f, "OKButton").PerformClick();
                });
                // The pasted copy keeps its address, type and initial value under the new name,
                // and the project must still build.
                Assert.Contains("RawLevel2 AT %MW2 : INT := 7;", Saved(main).SelectSingleNode("//GLOBAL/ITEM[@name='RawLevel2']").InnerText);
                Assert.True(main.BuildProject(false));
            });
        }
    }
}
