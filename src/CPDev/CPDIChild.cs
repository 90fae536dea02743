/*
 * Base form for MDI document windows. It provides virtual hooks that editors override for loading,
 * storing, locking, navigation, language texts and printing; the defaults only track the Modified
 * flag and the caption. Closing a modified window asks the user: Yes queues the element for
 * incremental compilation and stores it to the master project, and Cancel keeps the window open.
 * Printing runs through PagesHandler, a per-run closure that sets up PrintDocSettings on the first
 * page and then asks CurrentPOU_PrintPage for each page. PrintWithDocument attaches it for a
 * single Print call, while CreatePreviewDocument makes a fresh one at every BeginPrint.
 */
using System;
using System.Drawing.Printing;
using System.Windows.Forms;
using CPDev.CPD_Objects;

namespace CPDev
{
    /// <summary>Base of the MDI document windows: editors and views of a project element.</summary>
    public class CPDIChild : Form
    {
        const string OnlineSuffix = " [online]";

        /// <summary>
        /// Reset at the start of each print run and incremented once per page that draws the frame
        /// table, so numbering starts at 1.
        /// </summary>
        protected int pageNumber;

        /// <summary>
        /// Taken from pds in CurrentPOU_PrintSettings and used by CurrentPOU_PrintPage when
        /// pds.IsTable is set. An override of the settings hook must still call the base for it to
        /// be filled.
        /// </summary>
        protected PrintFrameTable frameTable;

        public virtual object MasterProject { get; set; }

        public virtual object DisplayElement { get; set; }

        public virtual string ContentName { get; set; }

        public virtual bool IsContentLocked { get; set; }

        public virtual bool Modified { get; set; }

        /// <summary>True when the content may be edited, else tells the user why not.</summary>
        public virtual bool CanEditContent()
        {
            // The message is shown on every call made while the content is locked.
            if (IsContentLocked)
                ShowDisableContentMessage();
            return !IsContentLocked;
        }

        /// <summary>Flags the project when the content was changed; the editor is clean afterwards.</summary>
        public virtual bool StoreDataToMaster()
        {
            CPD_Project prj = MasterProject as CPD_Project;
            // The project is flagged only when there were changes, but Modified is cleared and
            // true returned even without a project.
            if (prj != null && Modified)
                prj.ModifiedFlag = true;
            Modified = false;
            return true;
        }

        public virtual bool LoadDataFromMaster()
        {
            Modified = false;
            // The base load succeeds when either a display element or a master project is set.
            return DisplayElement != null || MasterProject != null;
        }

        public virtual void LockContents(bool Lock_Unlock)
        {
            IsContentLocked = Lock_Unlock;
        }

        public virtual bool SetupContent(Int32 LanguageCode, string ProjectName, string ContentName, Int32 ContentType, bool NewElement)
        {
            this.ContentName = ContentName;
            // The caption joins project and content with a dot; for example, "Demo" and "MAIN"
            // give "Demo.MAIN".
            Text = String.Format("{0}.{1}", ProjectName, ContentName);
            return DisplayElement != null || MasterProject != null;
        }

        public virtual void LoadLanguageStrings()
        {
        }

        public virtual void NotifyUserConfigurationChanged()
        {
        }

        public virtual void DestroyWindowNotifyProcedure()
        {
        }

        public virtual void GotoCodeLine(Int32 CodeLine, CompilerReportMode Mode = CompilerReportMode.Error)
        {
            Activate();
        }

        public virtual void SetCodeCursor(int CodeLine, int OffsetLine)
        {
            // The base ignores OffsetLine and reports the jump as CompilerReportMode.Other.
            GotoCodeLine(CodeLine, CompilerReportMode.Other);
        }

        public virtual DialogResult ShowModifiedMessageOnClose()
        {
            // The third button, Cancel, is the default, so pressing Enter keeps the window open.
            return MessageBox.Show(String.Format(CPDevShared.msg_a100, ContentName), CPDevShared.msg_a098, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button3);
        }

        public virtual void ShowDisableContentMessage()
        {
            MessageBox.Show(CPDevShared.msg_a099, ConfigManager.ConfigManager.ROM.gCPDevRootConstFriendlyName, MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        public virtual void EnterExecutionMode(object onlineManager)
        {
            // The check stops the suffix from being appended twice on repeated entries.
            if (!Text.EndsWith(OnlineSuffix))
                Text += OnlineSuffix;
        }

        public virtual void ExitExecutionMode()
        {
            // Replace removes every occurrence of the suffix in the caption.
            Text = Text.Replace(OnlineSuffix, "");
        }

        /// <summary>File > Print; the base prints the pages of CurrentPOU_PrintPage through pdoc.</summary>
        public virtual void DoPrintCurrentDocumentEx(bool ShowSelectPrinterDialog, PrinterSettings ps, PrintDocument pdoc)
        {
            PrintWithDocument(ShowSelectPrinterDialog, ps, pdoc);
        }

        public void PrintWithDocument(bool ShowSelectPrinterDialog, PrinterSettings ps, PrintDocument pdoc)
        {
            // A null ps keeps the document's own printer settings.
            if (ps != null)
                pdoc.PrinterSettings = ps;
            // A cancelled printer dialog returns before any handler is attached.
            if (ShowSelectPrinterDialog)
                using (PrintDialog dlg = new PrintDialog { Document = pdoc })
                    if (dlg.ShowDialog(this) != DialogResult.OK)
                        return;
            // Each call gets a fresh handler, and so fresh PrintDocSettings. The finally block
            // detaches it even if Print throws, so repeated prints do not stack handlers on pdoc.
            PrintPageEventHandler onPage = PagesHandler();
            pdoc.PrintPage += onPage;
            try { pdoc.Print(); }
            finally { pdoc.PrintPage -= onPage; }
        }

        /// <summary>
        /// PaperSize dimensions are in hundredths of an inch; for example, A4 is 8.27 by 11.69
        /// inches.
        /// </summary>
        static readonly PaperSize[] Papers = { new PaperSize("A3", 1169, 1654), new PaperSize("A4", 827, 1169), new PaperSize("A5", 583, 827), new PaperSize("Letter", 850, 1100) };

        /// <summary>File > Print preview's document: paper (CPDev.Printing.PaperSize: A3, A4, A5, Letter) and orientation from the options, pages of CurrentPOU_PrintPage.</summary>
        public PrintDocument CreatePreviewDocument()
        {
            PrintDocument pdoc = new PrintDocument { DocumentName = Text };
            // The setting indexes this array in the order A3, A4, A5, Letter; the default 1
            // selects A4.
            PaperSize paper = Papers[ConfigManager.ConfigManager.DefaultUsr.ReadConfigInt("CPDev.Printing.PaperSize", 1)];
            // landscape as a turned paper: mono's print preview ignores PageSettings.Landscape
            pdoc.DefaultPageSettings.PaperSize = ConfigManager.ConfigManager.DefaultUsr.ReadConfigInt("CPDev.Printing.Orientation", 0) != 0 ?
                new PaperSize(paper.PaperName, paper.Height, paper.Width) : paper;
            // The PrintPage lambda reads the captured variable and not a copy, so every preview
            // render, which starts with BeginPrint, gets a new handler with its own layout and
            // page numbering.
            PrintPageEventHandler onPage = null;
            pdoc.BeginPrint += (s, e) => onPage = PagesHandler();
            pdoc.PrintPage += (s, e) => onPage(s, e);
            return pdoc;
        }

        /// <summary>Draws one print run: the first page sets up the layout (PrintDocSettings, CurrentPOU_PrintSettings), each page CurrentPOU_PrintPage.</summary>
        PrintPageEventHandler PagesHandler()
        {
            PrintDocSettings pds = null;
            return (s, e) =>
            {
                // pds is null only on the first page of a run, so the layout and print settings
                // are set up once per run.
                if (pds == null)
                {
                    pds = new PrintDocSettings(e.PageBounds, MasterProject as CPD_Project);
                    CurrentPOU_PrintSettings(s, e, pds);
                }
                // The vertical position restarts at the content top on every page.
                pds.yPos = pds.content.Top;
                e.HasMorePages = CurrentPOU_PrintPage(s, e, pds);
            };
        }

        /// <summary>Starts a print job: page numbering and the frame table of pds.</summary>
        public virtual void CurrentPOU_PrintSettings(object sender, PrintPageEventArgs e, PrintDocSettings pds)
        {
            pageNumber = 0;
            frameTable = pds.frameTable;
        }

        /// <summary>Draws one page; returns true when more pages follow. The base draws the frame only.</summary>
        public virtual bool CurrentPOU_PrintPage(object sender, PrintPageEventArgs e, PrintDocSettings pds)
        {
            if (pds.IsBorder)
                e.Graphics.DrawRectangle(pds.borderPen, pds.border);
            if (pds.IsTable)
            {
                frameTable.PouName.Text = ContentName;
                frameTable.PageNumber.Text = (++pageNumber).ToString();
                // The frame table sits in the bottom-right corner inside the border: its x is the
                // border's right edge minus the table width, and likewise for y.
                frameTable.Draw(pds.border.Right - frameTable.Rect.Width, pds.border.Bottom - frameTable.Rect.Height, e.Graphics);
            }
            // The base always prints a single page.
            return false;
        }

        protected override void OnLoad(EventArgs e)
        {
            // Language strings are loaded before base.OnLoad raises Load, so Load handlers already
            // see the translated texts.
            LoadLanguageStrings();
            base.OnLoad(e);
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            if (Modified)
                switch (ShowModifiedMessageOnClose())
                {
                    // On Yes, the element is queued only when both the project and the element
                    // have the expected types; StoreDataToMaster then clears Modified. No closes
                    // without storing.
                    case DialogResult.Yes: if (MasterProject is CPD_Project prj && DisplayElement is CPD_Objs o) prj.AddElementForNextIncrementalCompilation(o); StoreDataToMaster(); break;
                    case DialogResult.Cancel: e.Cancel = true; break;
                }
            base.OnFormClosing(e);
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            // Subclasses are notified before base.OnFormClosed raises FormClosed.
            DestroyWindowNotifyProcedure();
            base.OnFormClosed(e);
        }
    }
}
