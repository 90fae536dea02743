/*
 * Tests for the Options dialog that drive it without a user: they open a copy of the sample
 * project, build the dialog, and use reflection to reach its private controls and run its private
 * event handlers. The test instance snapshots every user configuration key in its constructor and
 * writes the snapshot back in Dispose, so settings changed by one test do not leak into the next.
 * PressOK and the first test use WinForms timers that tick inside the modal loop, which lets them
 * read and close message boxes or drive a dialog that is blocking. Each test closes its project
 * and asserts that the close succeeds.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows.Forms;
using AxSTCPD_Edit;
using CPDev.Public;
using Xunit;

namespace CPDev.Tests
{
    public class OptionsTests : IDisposable
    {
        /// <summary>
        /// All reads and writes go through the default user of the configuration manager, which is
        /// shared by every test and by the application.
        /// </summary>
        static CPDev.SADlg.User Usr { get { return ConfigManager.ConfigManager.DefaultUsr; } }
        /// <summary>
        /// Snapshot of every configuration key and its string value, taken before the test runs; it
        /// is null when no main form exists.
        /// </summary>
        readonly Dictionary<string, string> before;

        public OptionsTests()
        {
            // xUnit builds a new instance for each test, so this snapshot is taken again before
            // every test method.
            before = App.Main == null ? null : Usr.EnumConfigKeyNames().ToDictionary(k => k, k => Usr.ReadConfigString(k, ""));
        }

        public void Dispose()
        {
            // The configuration is cleared first so that keys a test added, which are absent from
            // the snapshot, are removed; the snapshot is then replayed and committed.
            Usr.ClearConfiguration();
            foreach (KeyValuePair<string, string> kv in before)
                Usr.WriteConfigString(kv.Key, kv.Value);
            Usr.CommitCachedChanges();
        }

        static T F<T>(CPDevConfig d, string name)
        {
            // Reads a private instance field of the dialog by name. A misspelt name makes GetField
            // return null, so the call fails at GetValue, and a wrong T fails at the cast.
            return (T)typeof(CPDevConfig).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(d);
        }

        static void Call(CPDevConfig d, string handler)
        {
            // Invokes a private handler as if the event fired, passing the dialog as sender and
            // EventArgs.Empty, so the handler must take (object, EventArgs).
            typeof(CPDevConfig).GetMethod(handler, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(d, new object[] { d, EventArgs.Empty });
        }

        /// <summary>The dialog as Tools > Options opens it on the sample project, Load already run.</summary>
        static CPDevConfig Open()
        {
            // The tab name is passed to the constructor, and CurrentProject is set in the
            // initializer, so it is already assigned when the load handler is invoked; the form
            // itself is never shown.
            MDIForm main = App.Main;
            Assert.True(main.OpenProjectFile(App.CopySample()));
            CPDevConfig d = new CPDevConfig("tpCompiler") { CurrentProject = main.CurrentProject };
            Call(d, "CPDevConfig_Load");
            return d;
        }

        static void Close(CPDevConfig d)
        {
            d.Dispose();
            // The modified flag is cleared before closing, so the assertion below checks only that
            // the close succeeds.
            App.Main.CurrentProject.ResetModifiedFlag();
            Assert.True(App.Main.CloseProject());
        }

        /// <summary>Presses OK; returns the text of the message box it shows (closed at once), or null.</summary>
        static string PressOK(CPDevConfig d)
        {
            // Stays null when no message box appears while the handler runs.
            string shown = null;
            // A WinForms timer ticks on the UI thread, so it keeps firing inside the message loop
            // of a modal message box that button1_Click opens, and it can close that box and let
            // the handler return.
            Timer t = new Timer { Interval = 50 };
            t.Tick += (s, e) =>
            {
                foreach (Form f in Application.OpenForms)
                    if (f != d && f.GetType().Name.Contains("MessageBox"))
                    {
                        // The box text is taken from a private msgbox_text field when the box type
                        // has one; otherwise the form caption is used.
                        FieldInfo fi = f.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
                        shown = fi != null ? (string)fi.GetValue(f) : f.Text;
                        f.Close();
                        return;
                    }
            };
            t.Start();
            // DialogResult is set to OK first, as pressing the real button would do; after a
            // refused press the dialog resets it to None, which the invalid-numbers test asserts.
            d.DialogResult = DialogResult.OK;
            Call(d, "button1_Click");
            // Disposing the timer stops any further ticks once the handler has returned.
            t.Dispose();
            return shown;
        }

        [Fact]
        public void MenuCommandOkReachesOpenEditorAndSettingsSurviveRestart()
        {
            MDIForm main = App.Main;
            Assert.True(main.OpenProjectFile(App.CopySample()));
            Form editor = main.OpenEditorFor(main.CurrentProject.POU.Lista.Find(p => p.Nazwa == "Main"));
            // The editor control is read from the child form, public or not, so that after OK the
            // test can check what the open editor received.
            AxSTCPD_Editor shown = (AxSTCPD_Editor)editor.GetType().GetField("axSTCPD_Editor1", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public).GetValue(editor);
            // ShowOptions blocks while the dialog is modal, so every step on the dialog runs from
            // this timer, which polls every 100 ms until a visible dialog exists.
            Timer t = new Timer { Interval = 100 };
            t.Tick += (s, e) =>
            {
                foreach (Form f in Application.OpenForms)
                    if (f is CPDevConfig d && d.Visible)
                    {
                        // The timer is stopped before the edits, so they run only once even if the
                        // modal loop keeps ticking.
                        t.Stop();
                        Assert.Equal("tpCompiler", F<TabControl>(d, "tabControl1").SelectedTab.Name);
                        F<ListBox>(d, "lbTokenTypes").SelectedIndex = 0;
                        Call(d, "lbTokenTypes_SelectedIndexChanged");
                        // The colour is picked by its position in the comma-separated list of
                        // standard colours, and the commit handler is called because setting
                        // SelectedIndex alone does not raise SelectionChangeCommitted.
                        F<ComboBox>(d, "cbxFontColor").SelectedIndex = Array.IndexOf(CPDevShared.CPDevConfigRegionalStdColors.Split(','), "Fuchsia");
                        Call(d, "cbxFontColor_SelectionChangeCommitted");
                        F<AxSTCPD_Editor>(d, "axSTCPD_Editor1").HighlightFontString = "\"Courier New\",-19,1";
                        F<TextBox>(d, "STColorTabSize").Text = "6";
                        Call(d, "UpdateSpaceSize");
                        // PerformClick goes through the real button, so the dialog closes and
                        // ShowOptions returns.
                        F<Button>(d, "button1").PerformClick();
                        return;
                    }
            };
            t.Start();
            typeof(MDIForm).GetMethod("ShowOptions", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(main, new object[] { "tpCompiler" });
            t.Dispose();
            Assert.Equal(6, shown.EmuTabSize);
            Assert.Equal("\"Courier New\",-19,1", shown.HighlightFontString);
            Assert.True(main.CurrentProject.ModifiedFlag);
            editor.Close();
            main.CurrentProject.ResetModifiedFlag();
            Assert.True(main.CloseProject());
            // Finishing and then re-initialising the configuration manager acts as a restart, so
            // the three reads below come from stored settings and not from the cache.
            Assert.True(Usr.FinishConfigManager());
            Assert.True(Usr.InitializeConfigManager());
            Assert.StartsWith("$00FF00FF, clNone, 1", Usr.ReadConfigString("Global.STHighLightSet", ""));
            Assert.Equal(6, Usr.ReadConfigInt("Global.STColorized_TabSize", 4));
            Assert.Equal("\"Courier New\",-19,1", Usr.ReadConfigString("Global.STColorized_Font", ""));
        }

        [Fact]
        public void CompilerFlagsGoToProjectFileAndDefaults()
        {
            CPDevConfig d = Open();
            MDIForm main = App.Main;
            // Bit 1 of CompilerFlags is the flag behind cbSkipBadPOUsInCompilation, as the next
            // assertion checks.
            int before = main.CurrentProject.BuildFlags.CompilerFlags;
            CheckBox skip = F<CheckBox>(d, "cbSkipBadPOUsInCompilation");
            Assert.Equal((before & 1) != 0, skip.Checked);
            skip.Checked = !skip.Checked;
            F<CheckBox>(d, "cbDCPIncludeSourceInfo").Checked = true;
            F<CheckBox>(d, "chkSetDefaultCompilerFlags").Checked = true;
            // The null result means OK showed no message box.
            Assert.Null(PressOK(d));
            // XOR flips only bit 1; for example, 5 becomes 4 and 4 becomes 5.
            int after = before ^ 1;
            Assert.Equal(after, main.CurrentProject.BuildFlags.CompilerFlags);
            Assert.Equal(4, (int)main.CurrentProject.BuildFlags.DebugInfoGenFlags & 4);
            Assert.Equal(after, Usr.ReadConfigInt("Global.STComp05DefOpt", -1));
            // The default compiler flags are stored, but bit 4 of the stored DebugInfoGenFlags
            // stays clear, so "set as default" is expected to apply to the compiler flags alone.
            Assert.Equal(0, Usr.ReadConfigInt("Global.DebugInfoGenFlags", 0) & 4);
            string file = main.CurrentProject.FileLocation;
            // Saving, closing and reopening from the same path shows that both flag values are
            // kept in the project file.
            Assert.True(main.SaveProject(false));
            Close(d);
            Assert.True(main.OpenProjectFile(file));
            Assert.Equal(after, main.CurrentProject.BuildFlags.CompilerFlags);
            Assert.Equal(4, (int)main.CurrentProject.BuildFlags.DebugInfoGenFlags & 4);
            main.CurrentProject.ResetModifiedFlag();
            Assert.True(main.CloseProject());
        }

        [Fact]
        public void InvalidNumbersAreRefusedAndCancelKeepsSettings()
        {
            // A known value is committed first, so after Cancel the test can tell whether anything
            // was written.
            Usr.WriteConfigInt("Global.AutoSaveInterval", 10);
            Usr.CommitCachedChanges();
            CPDevConfig d = Open();
            int flags = App.Main.CurrentProject.BuildFlags.CompilerFlags;
            // The checkboxes are toggled so that a refused OK which still wrote them would be
            // caught by the checks after Cancel.
            F<CheckBox>(d, "cbSkipBadPOUsInCompilation").Checked ^= true;
            F<CheckBox>(d, "cbKeepIdentsInUpperCase").Checked ^= true;
            int upcase = Usr.ReadConfigInt("Global.KeepIdentsInUpCase", 1);
            F<TextBox>(d, "tbAutoSaveMinutes").Text = "ten";
            Assert.Equal(CPDevShared.CPDevConfig_InvalidTextAsMinutes, PressOK(d));
            // A refused OK leaves the dialog open, because DialogResult is reset to None.
            Assert.Equal(DialogResult.None, d.DialogResult);
            // Each earlier bad field is corrected before the next press, so each message comes
            // from exactly one invalid field.
            F<TextBox>(d, "tbAutoSaveMinutes").Text = "5";
            F<TextBox>(d, "tbMaximumAmountOfErrors").Text = "";
            Assert.Equal(CPDevShared.CPDevConfig_InvalidTextAsNumberOfErrors, PressOK(d));
            F<TextBox>(d, "tbMaximumAmountOfErrors").Text = "10";
            F<TextBox>(d, "STColorTabSize").Text = "x";
            Assert.Equal(CPDevShared.CPDevConfig_InvalidTextAsTab, PressOK(d));
            // button2_Click is Cancel. After three refused presses the autosave interval, the
            // identifier case setting and the compiler flags must all be unchanged.
            Call(d, "button2_Click");
            Assert.Equal(10, Usr.ReadConfigInt("Global.AutoSaveInterval", 0));
            Assert.Equal(upcase, Usr.ReadConfigInt("Global.KeepIdentsInUpCase", 1));
            Assert.Equal(flags, App.Main.CurrentProject.BuildFlags.CompilerFlags);
            Close(d);
        }

        [Fact]
        public void OkWhenSettingsCannotBeSavedStopsAndKeepsTheChanges()
        {
            Usr.WriteConfigInt("Global.AutoSaveInterval", 10);
            Assert.True(Usr.CommitCachedChanges());
            CPDevConfig d = Open();
            F<TextBox>(d, "tbAutoSaveMinutes").Text = "7";
            string dir = Path.Combine(App.SettingsHome, "CPDev");
            // A file put at the settings folder path makes the save on OK fail.
            Directory.Move(dir, dir + ".away");
            File.WriteAllText(dir, "");  // a file where the settings folder should be
            // The folder is restored after three seconds on a worker thread. back.Wait makes sure
            // it is in place before the commit below is asserted to succeed.
            Task back = Task.Delay(3000).ContinueWith(t => { File.Delete(dir); Directory.Move(dir + ".away", dir); });
            string shown = PressOK(d);
            back.Wait();
            // The failure message lists the unsaved setting as "key = value", and the value stays
            // in the cache, so a later commit stores it.
            Assert.Contains("Global.AutoSaveInterval = 7", shown);
            Assert.Equal(7, Usr.ReadConfigInt("Global.AutoSaveInterval", 0));
            Assert.True(Usr.CommitCachedChanges());
            Close(d);
        }

        [Fact]
        public void ColorsLoadFromASetWithMoreEntriesThanTokenTypes()
        {
            // Sixteen identical entries, joined by "|", are stored as the colour set.
            Usr.WriteConfigString("Global.STHighLightSet", string.Join("|", Enumerable.Repeat("clRed, clNone, 1, 0, 0", 16)));
            CPDevConfig d = Open();
            // The list shows one item per token name, however many entries the stored set has.
            Assert.Equal(CPDevShared.CPDevConfig_STColorizedTokenNames.Split(',').Length, F<ListBox>(d, "lbTokenTypes").Items.Count);
            Close(d);
        }

        [Fact]
        public void ResetToDefaultsReloadsFromUserDefaults()
        {
            Assert.True(App.Main.OpenProjectFile(App.CopySample()));
            BuildFlags bf = App.Main.CurrentProject.BuildFlags;
            bf.CompilerFlags = 1;
            // 13 is a value for which cbDCPRemoveVMASM loads checked, as the next assertion
            // checks.
            bf.DebugInfoGenFlags = (CPDev.STComp05.DebugContents)13;
            // This uses the parameterless constructor, with no start tab given.
            CPDevConfig d = new CPDevConfig { CurrentProject = App.Main.CurrentProject };
            Call(d, "CPDevConfig_Load");
            Assert.True(F<CheckBox>(d, "cbDCPRemoveVMASM").Checked);
            Call(d, "bResetCompilerDefaults_Click");
            // The reset reads the user default for compiler flags; 13617 is used only when the key
            // is absent, and the assertion uses the same fallback.
            Assert.Equal(Usr.ReadConfigInt("Global.STComp05DefOpt", 13617), bf.CompilerFlags);
            Assert.Equal((bf.CompilerFlags & 1) != 0, F<CheckBox>(d, "cbSkipBadPOUsInCompilation").Checked);
            Call(d, "bResetDebugDefaults_Click");
            Assert.Equal(Usr.ReadConfigInt("Global.DebugInfoGenFlags", 0), (int)bf.DebugInfoGenFlags);
            Assert.False(F<CheckBox>(d, "cbDCPRemoveVMASM").Checked);
            // Cancel must put back the values the project had when the dialog opened, even after
            // both resets; bf is the project's own BuildFlags object, so the check reads what was
            // restored.
            Call(d, "button2_Click");
            Assert.Equal(1, bf.CompilerFlags);
            Assert.Equal(13, (int)bf.DebugInfoGenFlags);
            Close(d);
        }

        [Fact]
        public void AutoSaveSavesTheModifiedProjectEveryIntervalWhileOn()
        {
            CPDevConfig d = Open();
            MDIForm main = App.Main;
            F<CheckBox>(d, "cbSaveAllProjectsEveryMin").Checked = true;
            F<TextBox>(d, "tbAutoSaveMinutes").Text = "1";
            Assert.Null(PressOK(d));
            main.ApplyAutoSave();
            Assert.True(main.AutoSaveTimer.Enabled);
            // One minute becomes an interval of 60000 ms.
            Assert.Equal(60000, main.AutoSaveTimer.Interval);
            CPDev.STComp04.STIdentificator pou = (CPDev.STComp04.STIdentificator)main.CurrentProject.POU.Lista.Find(p => p.Nazwa == "Main");
            pou.PhysCodeKbd = pou.PhysCodeKbd.Replace("Lamp := Blink.Out;", "Lamp := TRUE;");
            main.CurrentProject.SetModifiedFlag(true);
            // Timer.OnTick is protected, so it is invoked through reflection to raise Tick at once
            // instead of waiting a minute.
            typeof(Timer).GetMethod("OnTick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(main.AutoSaveTimer, new object[] { EventArgs.Empty });
            Assert.False(main.CurrentProject.ModifiedFlag);
            // The changed line must be in the saved file and the modified flag cleared, which
            // shows the tick saved the project.
            Assert.Contains("Lamp := TRUE;", System.IO.File.ReadAllText(main.CurrentProject.FileLocation));
            // Storing 0 under this key and applying again must switch the timer off.
            Usr.WriteConfigInt("Global.AutoSaveAfterTime", 0);
            main.ApplyAutoSave();
            Assert.False(main.AutoSaveTimer.Enabled);
            Close(d);
        }
    }
}
