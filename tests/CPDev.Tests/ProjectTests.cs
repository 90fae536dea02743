/*
 * Tests for loading, showing and saving projects: opening from the command line and checking the
 * layout of the project tree, saving under a new path and reopening from the recent-files menu,
 * and loading project XML straight into a CPD_Project when a library is missing or no environment
 * variables are given. Main() closes any project a previous test left open, so each test starts
 * from an empty main form.
 */
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using System.Drawing;
using CPDev.CPD_Objects;
using CPDev.Public;
using CPDev.STComp05;
using Xunit;

namespace CPDev.Tests
{
    public class ProjectTests
    {
        static MDIForm Main()
        {
            // The modified flag is cleared so that closing a leftover project is expected to
            // succeed without saving it.
            App.Main.CurrentProject?.ResetModifiedFlag();
            Assert.True(App.Main.CloseProject());
            return App.Main;
        }

        static TreeNode Child(TreeNode n, string text)
        {
            // Single throws unless exactly one child has that text.
            return n.Nodes.Cast<TreeNode>().Single(c => c.Text == text);
        }

        /// <summary>
        /// Writes one line per node, indenting by one space per level; each node is expanded before
        /// its children are walked, so both trees compared in the recent-file test are dumped in
        /// the same state.
        /// </summary>
        static void Dump(TreeNodeCollection nodes, StringBuilder sb, string indent)
        {
            foreach (TreeNode n in nodes)
            {
                sb.Append(indent).AppendLine(n.Text);
                n.Expand();
                Dump(n.Nodes, sb, indent + " ");
            }
        }

        static string TreeText(MDIForm main)
        {
            StringBuilder sb = new StringBuilder();
            Dump(main.tvPOU.Nodes, sb, "");
            return sb.ToString();
        }

        [Fact]
        public void CommandLineFileOpensWithAllItemsInTheTree()
        {
            MDIForm main = Main();
            // The arguments are given as "--" followed by the copied sample file.
            main.StrParams = new[] { "--", App.CopySample() };
            main.ApplicationLoadCommandLine();
            Assert.NotNull(main.CurrentProject);
            // The root's children are read by position: 0 is the POUs, 1 the globals, 2 the type
            // declarations, 3 the tasks and 4 the libraries.
            TreeNode root = main.tvPOU.Nodes[0];
            Assert.Equal("Sample", root.Text);
            TreeNode pou = root.Nodes[0], glob = root.Nodes[1];
            Assert.Equal(new[] { "Clamp", "Blinker", "Main", "Diagnostics" }, pou.Nodes.Cast<TreeNode>().Select(n => n.Text));
            TreeNode diag = Child(pou, "Diagnostics");
            // Inside the Diagnostics folder, Spare is drawn in GrayText and Monitor is not.
            Assert.Equal(SystemColors.GrayText, Child(diag, "Spare").ForeColor);
            Assert.NotEqual(SystemColors.GrayText, Child(diag, "Monitor").ForeColor);
            Assert.Contains(Child(glob, "StartButton").Nodes.Cast<TreeNode>(), n => n.Text.Contains("%IX0.0"));
            Assert.Equal(new[] { "Lamp", "Level" }, Child(glob, "Outputs").Nodes.Cast<TreeNode>().Select(n => n.Text));
            Assert.Same(main.CurrentProject.typeDeclarations, root.Nodes[2].Tag);
            Assert.Equal("MainTask", root.Nodes[3].Nodes[0].Text);
            TreeNode lib = root.Nodes[4].Nodes[0];
            Assert.Equal("Basic_blocks", lib.Text);
            Assert.Equal(new[] { "LIMIT_INT", "TON", "CTU" }, lib.Nodes.Cast<TreeNode>().Select(n => n.Text));
            // Diagnostics is a virtual folder, shown by the type of its Tag.
            Assert.IsType<TreeItems.VirtualFolder>(diag.Tag);
            Assert.Same(main.pmLibraryListCtx, root.Nodes[4].ContextMenuStrip);
            Assert.True(main.CloseProject());
        }

        [Fact]
        public void SaveAsElsewhereAndReopenFromRecentGivesSameXmlAndTree()
        {
            MDIForm main = Main();
            Assert.True(main.OpenProjectFile(App.CopySample()));
            string tree = TreeText(main);
            // A unique temporary folder, so saving writes to a new location.
            string other = Path.Combine(Path.GetTempPath(), "cpdev-other-" + System.Guid.NewGuid().ToString("N"), "Copy.cpdev");
            Directory.CreateDirectory(Path.GetDirectoryName(other));
            main.CurrentProject.FileLocation = other;
            Assert.True(main.SaveProject(false));
            string xml = File.ReadAllText(other);
            // The current directory is changed before closing, so reopening from the recent list
            // must use the stored full path.
            Directory.SetCurrentDirectory(Path.GetTempPath());
            Assert.True(main.CloseProject());
            // The newest recent entry is expected to be the path just saved.
            main.RecentFiles.RecentMenuRoot.DropDownItems[0].PerformClick();
            Assert.Equal(other, main.CurrentProject.FileLocation);
            Assert.False(main.CurrentProject.ModifiedFlag);
            Assert.Equal(tree, TreeText(main));
            Assert.True(main.SaveProject(false));
            // Saving again right after reopening must write exactly the same XML.
            Assert.Equal(xml, File.ReadAllText(other));
            Assert.True(main.CloseProject());
        }

        [Fact]
        public void MissingLibraryIsAskedForAndReported()
        {
            MDIForm main = Main();
            string file = App.CopySample();
            // The library sits in a Libraries folder next to the folder that holds the project
            // file.
            File.Delete(Path.Combine(Path.GetDirectoryName(file), "..", "Libraries", "Basic_blocks.lcp"));
            CPD_Project prj = new CPD_Project();
            string asked = null;
            // The handler records the name it is asked for and returns false, declining to supply
            // a replacement.
            prj.MissingFileHandler += (ref string name) => { asked = name; return false; };
            XmlDocument doc = new XmlDocument();
            doc.Load(file);
            prj.FileLocation = file;
            LocationList infos = new LocationList();
            // Loading still succeeds; the missing library shows up as warning W076 in infos and
            // leaves the list of imported packages empty.
            Assert.True(prj.LoadAppDocument(doc, null, infos, main.EnvironmentVars, new BuildFlags()));
            Assert.EndsWith("Basic_blocks.lcp", asked);
            Assert.Contains(infos.Items, i => i.Description == CPDevShared.Messages__Parser_W076);
            Assert.Empty(prj.ImpLibs.ImpPkgList);
        }

        [Fact]
        public void ProjectLoadsWithoutFileNameConverter()
        {
            Main();
            string file = App.CopySample();
            CPD_Project prj = new CPD_Project();
            XmlDocument doc = new XmlDocument();
            doc.Load(file);
            prj.FileLocation = file;
            // The environment variables argument is null here, and loading must still succeed and
            // read five POUs.
            Assert.True(prj.LoadAppDocument(doc, null, new LocationList(), null, new BuildFlags()));
            Assert.Equal(5, prj.POU.Lista.Count);
        }
    }
}
