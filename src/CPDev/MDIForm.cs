/*
 * Builds the main MDI window entirely in code: menus, project tree, message list and status bar,
 * with editors as child windows. The constructor sets the UI culture and the shared ST tokenizer
 * from user settings before any control is built. Messages from anywhere reach the message list
 * through ReportMessage, whose icons come from the same image list the tree uses.
 * ApplicationLoadCommandLine works on StrParams, which must be filled before it is called. The
 * static helpers create parsers, CPDev XML documents and temporary file names for other code.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using CPDev.CPD_Objects;
using CPDev.Public;
using CPDev.STComp05;

namespace CPDev
{
    /// <summary>
    /// The main window: menus, project tree, message list, status bar; editors and views are its MDI children.
    /// </summary>
    public partial class MDIForm : Form, ICPDevAppMainWindow
    {
        /// <summary>
        /// Shared tokenizer whose flags come from GetScannerFlagsSetting; it is static, so each new
        /// main window replaces it.
        /// </summary>
        public static STTokenizer DefaultTokenizer;
        /// <summary>
        /// Arguments processed by ApplicationLoadCommandLine; empty unless assigned before that
        /// call.
        /// </summary>
        public string[] StrParams = new string[0];
        public FileNameConvert EnvironmentVars = new FileNameConvert();
        public bool DisablePostPaste;
        public List<ToolStripItemCollection> LaterRemoveCollections = new List<ToolStripItemCollection>();

        internal TreeView tvPOU;
        public ImageList MessageNotiferIcons;
        internal ListView lvMessages;
        ToolStripStatusLabel StatusLabel, HintLabel;
        MenuStrip MainMenu;
        ToolStripMenuItem miFile, miEdit, miProject, miTools, miWindow, miHelp, miDelete;

        public ContextMenuStrip pmDocumentCtx, pmDocument_POUCtx, pmGlobalVarsCtx, pmDocument_TasksCtx, pmLibraryListCtx,
            pmDocumentTypes, pmPropertyCtx, pmSingleGlobVarCtx, pmLibraryPropertyCtx, pmVirtualFolderCtx;

        /// <summary>
        /// Keys of the image list shared by the tree and the message list; the four mn keys are the
        /// ones MessageIconKey returns. Each image is a blank 16×16 bitmap added under its key in
        /// InitializeComponent.
        /// </summary>
        static readonly string[] IconKeys = { "CPD_Doc.bmp", "Katalog.ico", "cptask.bmp", "cpprog.bmp", "cpprog_dis2.bmp", "cpvar.bmp",
            "cpvar_dis2.bmp", "cpfun.bmp", "cpfun_dis2.bmp", "cpfblk.bmp", "cpfblk_dis2.bmp", "cplibs.bmp", "cpvin.bmp", "cpvout.bmp",
            "cpvinout.bmp", "TypeTree.bmp", "PhysAddres.bmp", "UserAddres.bmp", "UserComment.bmp", "DecimalAdress.bmp", "cpstru.bmp",
            "cpstru_dis.bmp", "cparr.bmp", "cparr_dis.bmp", "cpstrng.bmp", "cpstrng_dis.bmp",
            "mnError", "mnWarning", "mnInformation", "mnProgress" };

        public MDIForm()
        {
            // The culture is created from the integer user setting Global.UserLangUICode, read as
            // a culture identifier, before the menus are built.
            CPDevShared.Culture = new System.Globalization.CultureInfo(ConfigManager.ConfigManager.DefaultUsr.ReadConfigInt("Global.UserLangUICode", 0x409));
            DefaultTokenizer = new STTokenizer();
            DefaultTokenizer.TokenizerOptions = GetScannerFlagsSetting();
            InitializeComponent();
        }

        /// <summary>
        /// Appends a menu item with its click handler and optional shortcut, and returns it so the
        /// caller can keep a reference.
        /// </summary>
        ToolStripMenuItem AddItem(ToolStripItemCollection to, string text, EventHandler click, Keys keys = Keys.None)
        {
            ToolStripMenuItem mi = new ToolStripMenuItem(text, null, click);
            mi.ShortcutKeys = keys;
            to.Add(mi);
            return mi;
        }

        ContextMenuStrip NewContextMenu(params ToolStripItem[] items)
        {
            ContextMenuStrip cm = new ContextMenuStrip();
            cm.Items.AddRange(items);
            return cm;
        }

        /// <summary>
        /// Docking is applied from the last-added control backwards, so the menu and status bar
        /// take the full width and the message list sits above the status bar, with the tree to the
        /// left between them. Shown starts Program.FinishLoading on a background thread once the
        /// window first appears. ApplyAutoSave and UpdateCommandStates run last, after every
        /// control exists.
        /// </summary>
        void InitializeComponent()
        {
            Text = ConfigManager.ConfigManager.ROM.gCPDevRootConstFriendlyName;
            IsMdiContainer = true;
            ClientSize = new Size(1000, 700);
            StartPosition = FormStartPosition.CenterScreen;

            MessageNotiferIcons = new ImageList();
            MessageNotiferIcons.ImageSize = new Size(16, 16);
            foreach (string key in IconKeys)
                MessageNotiferIcons.Images.Add(key, new Bitmap(16, 16));

            MainMenu = new MenuStrip();
            miFile = new ToolStripMenuItem("&File");
            miEdit = new ToolStripMenuItem("&Edit");
            miProject = new ToolStripMenuItem("&Project");
            miTools = new ToolStripMenuItem("&Tools");
            miWindow = new ToolStripMenuItem("&Window");
            miHelp = new ToolStripMenuItem("&Help");
            MainMenu.Items.AddRange(new ToolStripItem[] { miFile, miEdit, miProject, miTools, miWindow, miHelp });
            MainMenu.MdiWindowListItem = miWindow;
            MainMenuStrip = MainMenu;
            // Help stays the last item, also after a maximized child's control box: the editors put their help entry into the last one
            MainMenu.ItemAdded += (s, e) => { if (e.Item != miHelp) { MainMenu.Items.Remove(miHelp); MainMenu.Items.Add(miHelp); } };
            BuildMenus();

            tvPOU = new TreeView();
            tvPOU.Dock = DockStyle.Left;
            tvPOU.Width = 260;
            tvPOU.ImageList = MessageNotiferIcons;
            tvPOU.HideSelection = false;
            tvPOU.ShowNodeToolTips = true;
            tvPOU.NodeMouseClick += (s, e) => tvPOU.SelectedNode = e.Node;
            tvPOU.NodeMouseDoubleClick += tvPOU_NodeMouseDoubleClick;
            tvPOU.KeyDown += tvPOU_KeyDown;
            tvPOU.BeforeExpand += (s, e) => CurrentProject?.UpdateNodes(tvPOU.Nodes, tvPOU.Nodes.Count > 0 ? tvPOU.Nodes[0] : null, true);

            lvMessages = new ListView();
            lvMessages.Dock = DockStyle.Bottom;
            lvMessages.Height = 150;
            lvMessages.View = View.Details;
            lvMessages.FullRowSelect = true;
            lvMessages.HeaderStyle = ColumnHeaderStyle.None;
            lvMessages.Columns.Add("", 2000);
            lvMessages.SmallImageList = MessageNotiferIcons;
            lvMessages.DoubleClick += lvMessages_DoubleClick;

            StatusStrip status = new StatusStrip { MinimumSize = new Size(0, 22) };
            StatusLabel = new ToolStripStatusLabel();
            HintLabel = new ToolStripStatusLabel { Spring = true, TextAlign = ContentAlignment.MiddleLeft };
            status.Items.AddRange(new ToolStripItem[] { StatusLabel, HintLabel });

            Controls.Add(new Splitter { Dock = DockStyle.Left });
            Controls.Add(tvPOU);
            Controls.Add(new Splitter { Dock = DockStyle.Bottom });
            Controls.Add(lvMessages);
            Controls.Add(status);
            Controls.Add(MainMenu);

            Shown += (s, e) => new System.Threading.Thread(Program.FinishLoading) { IsBackground = true }.Start();
            FormClosing += MDIForm_FormClosing;
            AutoSaveTimer.Tick += (s, e) => AutoSave();
            ApplyAutoSave();
            UpdateCommandStates();
        }

        /// <summary>Command line: --resetconfig, --set-save-exit key=value..., project file names; after "--" only file names.</summary>
        public void ApplicationLoadCommandLine()
        {
            // Options count only until "--"; after it every argument is taken as a project file
            // name, even one that looks like an option.
            bool retained = false, setValues = false;
            foreach (string arg in StrParams)
            {
                if (!retained && arg == "--") { retained = true; continue; }
                // "--exit" is only skipped here.
                if (!retained && arg == "--exit") continue;
                if (!retained && arg == "--resetconfig")
                {
                    // Clears the user configuration when reached, so arguments are applied in the
                    // order given.
                    ConfigManager.ConfigManager.DefaultUsr.ClearConfiguration();
                    continue;
                }
                if (!retained && arg == "--set-save-exit") { setValues = true; continue; }
                // After --set-save-exit, an argument with '=' beyond its first character becomes a
                // setting: "Global.X=1" writes key "Global.X" with value "1". An argument starting
                // with '=' or without one is opened as a project file.
                int eq = arg.IndexOf('=');
                if (setValues && !retained && eq > 0)
                {
                    ConfigManager.ConfigManager.DefaultUsr.WriteConfigString(arg.Substring(0, eq), arg.Substring(eq + 1));
                    continue;
                }
                // Relative names are resolved against the current directory.
                OpenProjectFile(Path.GetFullPath(arg));
            }
            // Settings are committed once, after all arguments; if that fails, the unsaved changes
            // are written to standard error.
            if (setValues && !ConfigManager.ConfigManager.DefaultUsr.CommitCachedChanges())
                Console.Error.WriteLine(ConfigManager.ConfigManager.DefaultUsr.ReportUnsavedChanges());
        }

        public void ClosSplashScreen()
        {
            // Closing the splash screen is skipped when none exists; the main window is activated
            // either way.
            if (Program.AboutInstancer_instance != null)
                Program.AboutInstancer_instance.CloseSplashScreenWindow();
            Activate();
        }

        public void ReportMessage(MessageNotifier msg)
        {
            ListViewItem lvi = lvMessages.Items.Add(msg.Message);
            // The icon follows the message type, and the message object is kept in Tag.
            lvi.ImageKey = MessageIconKey(msg.Type);
            lvi.Tag = msg;
            // The list scrolls to the new message only when Global.FollowReportList is non-zero
            // (default 0).
            if (ConfigManager.ConfigManager.DefaultUsr.ReadConfigInt("Global.FollowReportList", 0) != 0)
                lvi.EnsureVisible();
        }

        static string MessageIconKey(MessageNotifier.mnType t)
        {
            switch (t)
            {
                // Critical messages share the error icon; any type not listed gets the information
                // icon.
                case MessageNotifier.mnType.mnError:
                case MessageNotifier.mnType.mnCritical:
                    return "mnError";
                case MessageNotifier.mnType.mnWarning:
                    return "mnWarning";
                case MessageNotifier.mnType.mnProgress:
                    return "mnProgress";
                default:
                    return "mnInformation";
            }
        }

        public void SetStatusMessage(string text)
        {
            StatusLabel.Text = text;
        }

        public void SetToolStatusHint(object sender, EventArgs e)
        {
            // Shows the hovered item's tooltip in the hint label; a sender that is not a
            // ToolStripItem leaves the hint unchanged.
            ToolStripItem item = sender as ToolStripItem;
            if (item != null)
                HintLabel.Text = item.ToolTipText;
        }

        public void ClearBottomHint(object sender, EventArgs e)
        {
            HintLabel.Text = string.Empty;
        }

        /// <summary>Scanner (tokenizer) flags from the user settings: bit 1 C++ comments, bit 2 nested comments.</summary>
        public int GetScannerFlagsSetting()
        {
            // Both options default to on, so with no stored settings both flags are set.
            int flags = 0;
            if (ConfigManager.ConfigManager.DefaultUsr.ReadConfigInt("Global.AllowUseCppCommentsInST", 1) != 0) flags |= STTokenizer.toCppComments;
            if (ConfigManager.ConfigManager.DefaultUsr.ReadConfigInt("Global.AllowUseNestedComments", 1) != 0) flags |= STTokenizer.toNestedComments;
            return flags;
        }

        /// <summary>1 scanner flags, 2 compiler flags, 3 code generator flags, 4 optimisation level: the project's, else the user defaults.</summary>
        public int GetCompilerSettingForProject(int which, CPD_Project project)
        {
            // Without a project, a new BuildFlags supplies the values; any 'which' other than 1 to
            // 3 returns the optimisation level.
            BuildFlags bf = project != null ? project.BuildFlags : new BuildFlags();
            switch (which)
            {
                case 1: return bf.ScannerFlags;
                case 2: return bf.CompilerFlags;
                case 3: return bf.CodeGeneratorFlags;
                default: return bf.CodeOptimizationLevel;
            }
        }

        public static STParser CreateParserInstance()
        {
            return new STParser();
        }

        public static void CreateCPDevXMLDocument(out XmlDocument doc, out XmlElement root)
        {
            // The document gets an XML 1.0 utf-8 declaration and a single root element named by
            // gCPDevRootConst with version="1.0"; callers add their content under root.
            doc = new XmlDocument();
            doc.AppendChild(doc.CreateXmlDeclaration("1.0", "utf-8", null));
            root = doc.CreateElement(ConfigManager.ConfigManager.ROM.gCPDevRootConst);
            root.SetAttribute("version", "1.0");
            doc.AppendChild(root);
        }

        public static string CreateTempFileName(string prefix, string ext)
        {
            // The name is the prefix, '_', a new GUID as 32 hex digits without dashes, '.', and
            // the extension, placed in the user's temp folder; the file itself is not created.
            return Path.Combine(Path.GetTempPath(), string.Format("{0}_{1:N}.{2}", prefix, Guid.NewGuid(), ext));
        }

        public void DiagnoseStartProcess(System.Diagnostics.Process prc, string where)
        {
            // Logs a started process's file name and arguments only when
            // Global.Debug_DisplayStartedProcess is non-zero.
            if (ConfigManager.ConfigManager.DefaultUsr.ReadConfigInt("Global.Debug_DisplayStartedProcess", 0) != 0)
                ReportMessage(new MessageNotifier(MessageNotifier.mnType.mnInformation,
                    string.Format("{0}: {1} {2}", where, prc.StartInfo.FileName, prc.StartInfo.Arguments)));
        }
    }
}
