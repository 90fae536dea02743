/*
 * Lays out a printed page of POU code and draws its title block, with all measures in 1/100 inch.
 * The PrintDocSettings constructor reads margins, padding and the CheckBoxes bit mask from the
 * user settings. It builds a PrintFrameTable from the project and, when the table is enabled,
 * keeps its height free at the bottom of the content area. FitCodeFont sets the code font size
 * before lines are drawn, and PrintFrameTable.Draw paints the rows at a position the caller
 * passes.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using CPDev.CPD_Objects;

namespace CPDev.Public
{
    public enum CompilerReportMode { Other, Warning, Error, Note }

    /// <summary>Page layout of a printed POU (units of PrintPageEventArgs: 1/100 inch), from the CPDev.Printing.* settings.</summary>
    public class PrintDocSettings
    {
        /// <summary>
        /// border is the page minus the margins; content is border minus the padding on each side
        /// and, when IsTable is set, minus the table height at the bottom.
        /// </summary>
        public Rectangle border, content;
        public RectangleF drawRect;
        public bool IsBorder, IsTable, redFrame;
        public Pen borderPen = Pens.Black;
        public Font printCodeFont = new Font("Courier New", 10f);
        public StringFormat drawFormat = new StringFormat();
        /// <summary>
        /// The constructor sets this to content.Top.
        /// </summary>
        public float yPos;
        public PrintFrameTable frameTable;

        public PrintDocSettings(Rectangle page, CPD_Project prj)
        {
            var cfg = ConfigManager.ConfigManager.DefaultUsr;
            // The CheckBoxes default 0x0fff sets bits 1 to 2048, so the border, the table and all
            // eight table rows are on. The default padding of 10 is a tenth of an inch.
            int boxes = cfg.ReadConfigInt("CPDev.Printing.CheckBoxes", 0x0fff), pad = cfg.ReadConfigInt("CPDev.Printing.Padding", 10);
            // Example: a page of 0,0,850,1100 with the default margins of 20 gives a border of
            // 20,20,830,1080.
            border = Rectangle.FromLTRB(page.Left + cfg.ReadConfigInt("CPDev.Printing.MarginLeft", 20), page.Top + cfg.ReadConfigInt("CPDev.Printing.MarginTop", 20),
                page.Right - cfg.ReadConfigInt("CPDev.Printing.MarginRight", 20), page.Bottom - cfg.ReadConfigInt("CPDev.Printing.MarginBottom", 20));
            IsBorder = (boxes & 1) != 0;
            IsTable = (boxes & 2) != 0;
            // The table is built even when bit 2 is clear; its height only matters when IsTable is
            // set.
            frameTable = new PrintFrameTable(prj, boxes);
            // Example with all defaults: eight rows of 18 give a table 144 high, so content runs
            // from 30,30 to 820,926 (1080 - 10 - 144).
            content = Rectangle.FromLTRB(border.Left + pad, border.Top + pad, border.Right - pad, border.Bottom - pad - (IsTable ? frameTable.Rect.Height : 0));
            yPos = content.Top;
        }

        /// <summary>Scales the code font by CPDev.Printing.FitType: 1 the widest line fits the width, 2 all lines fit one page,
        /// 3 both (these only shrink, measured again at each new size), 4 CPDev.Printing.UserScale.</summary>
        public void FitCodeFont(Graphics g, string[] lines)
        {
            var cfg = ConfigManager.ConfigManager.DefaultUsr;
            // A FitType of 0, the default, changes nothing: the loop below only runs for 1 to 3,
            // and only 4 takes the branch here.
            int fit = cfg.ReadConfigInt("CPDev.Printing.FitType", 0);
            // Mode 4 scales the font once and never goes below 1 point, e.g. 10 pt × 0.8 gives 8
            // pt; a missing UserScale of 1.0 keeps the size.
            if (fit == 4)
                using (Font old = printCodeFont)
                    printCodeFont = new Font(old.FontFamily, Math.Max(1f, old.Size * (float)cfg.ReadConfigDouble("CPDev.Printing.UserScale", 1.0)));
            // There are at most four passes. The loop also stops once the font has reached its 1
            // point floor, since it cannot shrink further.
            for (int pass = 0; pass < 4 && fit > 0 && fit < 4 && printCodeFont.Size > 1f; pass++)
            {
                // wide starts at 1 so the division below is safe for an empty array. high starts
                // at two line heights, which the fit must also allow for.
                float wide = 1f, high = 2f * printCodeFont.GetHeight(g);
                foreach (string l in lines)
                {
                    SizeF size = g.MeasureString(l, printCodeFont);
                    wide = Math.Max(wide, size.Width);
                    high += size.Height;
                }
                // The height budget is cut by 5 units per line. Example: content width 790 and a
                // widest line of 1000 give w = 0.79.
                float w = content.Width / wide, v = (content.Height - 5f * lines.Length) / high;
                float scale = fit == 1 ? w : fit == 2 ? v : Math.Min(w, v);
                // A ratio of 1 or more means the text already fits, so the font is never enlarged.
                if (scale >= 1f)
                    break;
                // Example: 10 pt × 0.79 gives 7.9 pt, which the next pass measures again.
                using (Font old = printCodeFont)
                    printCodeFont = new Font(old.FontFamily, Math.Max(1f, old.Size * scale));
            }
        }
    }

    public class PrintFrameCell
    {
        public string Caption, Text;
    }

    /// <summary>Title block in the bottom right corner of a page; rows chosen by the CPDev.Printing.CheckBoxes bits.</summary>
    public class PrintFrameTable
    {
        /// <summary>
        /// Each row is 18 units high and the caption column is 80 wide; the table width of 300 is
        /// set in the constructor.
        /// </summary>
        const int RowHeight = 18, CaptionWidth = 80;
        List<PrintFrameCell> rows = new List<PrintFrameCell>();
        Font font = new Font("Arial", 8f);

        /// <summary>
        /// These two cells are put into the row list by reference, so text the caller sets on them
        /// later appears at the next Draw.
        /// </summary>
        public PrintFrameCell PouName = new PrintFrameCell { Caption = "POU" }, PageNumber = new PrintFrameCell { Caption = "Page" };
        public Rectangle Rect;

        /// <summary>
        /// Rows are added top to bottom for bits 8 Company, 16 Project, 32 Version, 64 POU, 128
        /// Author, 256 File, 512 Date and 1024 Page. When prj is null, the project rows are added
        /// with null text.
        /// </summary>
        public PrintFrameTable(CPD_Project prj, int boxes)
        {
            AddRow(boxes, 8, "Company", prj?.CompanyProject);
            AddRow(boxes, 16, "Project", prj?.NazwaProjektu);
            AddRow(boxes, 32, "Version", prj?.WersjaProjektu);
            if ((boxes & 64) != 0) rows.Add(PouName);
            AddRow(boxes, 128, "Author", prj?.ManagerProject);
            AddRow(boxes, 256, "File", prj?.FileLocation);
            // The date is taken once, when the table is built, in the current culture's short
            // format.
            AddRow(boxes, 512, "Date", DateTime.Now.ToShortDateString());
            if ((boxes & 1024) != 0) rows.Add(PageNumber);
            // Only the size of Rect is used; its height is 0 when no row bit is set.
            Rect = new Rectangle(0, 0, 300, RowHeight * rows.Count);
        }

        void AddRow(int boxes, int bit, string caption, string text)
        {
            if ((boxes & bit) != 0)
                rows.Add(new PrintFrameCell { Caption = caption, Text = text });
        }

        /// <summary>
        /// Each row is boxed and split at the caption column. The caption is drawn 3 units in, and
        /// the text is drawn into the remaining width less 6 so it stays inside its cell.
        /// </summary>
        public void Draw(int x, int y, Graphics g)
        {
            for (int i = 0; i < rows.Count; i++)
            {
                Rectangle r = new Rectangle(x, y + i * RowHeight, Rect.Width, RowHeight);
                g.DrawRectangle(Pens.Black, r);
                g.DrawLine(Pens.Black, x + CaptionWidth, r.Top, x + CaptionWidth, r.Bottom);
                g.DrawString(rows[i].Caption, font, Brushes.Black, x + 3, r.Top + 3);
                g.DrawString(rows[i].Text, font, Brushes.Black, new RectangleF(x + CaptionWidth + 3, r.Top + 3, Rect.Width - CaptionWidth - 6, RowHeight - 3));
            }
        }
    }
}
