// Stand-in for the ActiveX STCPD_Edit control (Delphi SynEdit ST editor) and its interop types: a RichTextBox-based editor.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace STCPD_Edit
{
    public enum TxProposalType { ptEditorBottomRight, ptHintUnderWord }

    [Flags]
    public enum TxSTSyntaxOptions { tssCpp = 1, tssNestingComment = 2, tssSpecProc = 4, tssVerifCond = 8, tssExtTypes = 16 }
}

namespace AxSTCPD_Edit
{
    using O = STCPD_Edit.TxSTSyntaxOptions;
    using P = STCPD_Edit.TxProposalType;

    public delegate void ISTCPD_EditorEvents_OnShowCtxEventHandler(object sender, ISTCPD_EditorEvents_OnShowCtxEvent e);
    public delegate void ISTCPD_EditorEvents_OnContextHelpEventHandler(object sender, ISTCPD_EditorEvents_OnContextHelpEvent e);
    public delegate void ISTCPD_EditorEvents_OnEditorMouseCursorEventHandler(object sender, ISTCPD_EditorEvents_OnEditorMouseCursorEvent e);
    public delegate void ISTCPD_EditorEvents_OnEditorKeyDownEventHandler(object sender, ISTCPD_EditorEvents_OnEditorKeyDownEvent e);

    public class ISTCPD_EditorEvents_OnShowCtxEvent
    {
        public string currWord, line, completeList, displayList;
        public int posInLine;

        public ISTCPD_EditorEvents_OnShowCtxEvent(string currWord, string line, int posInLine, string completeList, string displayList)
        {
            (this.currWord, this.line, this.posInLine, this.completeList, this.displayList) = (currWord, line, posInLine, completeList, displayList);
        }
    }

    public class ISTCPD_EditorEvents_OnContextHelpEvent
    {
        public string currWord;

        public ISTCPD_EditorEvents_OnContextHelpEvent(string currWord) => this.currWord = currWord;
    }

    public class ISTCPD_EditorEvents_OnEditorMouseCursorEvent
    {
        public int lineIndex, charIndex;

        public ISTCPD_EditorEvents_OnEditorMouseCursorEvent(int lineIndex, int charIndex) => (this.lineIndex, this.charIndex) = (lineIndex, charIndex);
    }

    public class ISTCPD_EditorEvents_OnEditorKeyDownEvent
    {
        public int key, shiftState;

        public ISTCPD_EditorEvents_OnEditorKeyDownEvent(int key, int shiftState) => (this.key, this.shiftState) = (key, shiftState);
    }

    // Token kinds = index into HighlightSet: 0 keyword, 1 comment, 2 directive (*$..*), 3 direct address %IX0.0, 4 identifier,
    // 5 number, 6 string, 7 data type, 8 operator, 9 time/date literal, 10 standard function (0x04), 11 verification
    // condition (*@..*) (0x08), 12 unknown character, 13 extended type FINT, USINT.. (0x10), 14 whitespace.
    public class AxSTCPD_Editor : RichTextBox, ISupportInitialize
    {
        struct Style
        {
            public Color? Fg, Bg;
            public FontStyle Fs;
        }

        static HashSet<string> Words(string s) => new HashSet<string>(s.Split(' '), StringComparer.OrdinalIgnoreCase);
        static readonly HashSet<string> KeyWords = Words("PROGRAM END_PROGRAM FUNCTION END_FUNCTION FUNCTION_BLOCK END_FUNCTION_BLOCK VAR VAR_INPUT VAR_OUTPUT VAR_IN_OUT VAR_GLOBAL VAR_EXTERNAL VAR_TEMP VAR_ACCESS VAR_CONFIG END_VAR CONSTANT RETAIN NON_RETAIN AT TYPE END_TYPE STRUCT END_STRUCT ARRAY OF IF THEN ELSIF ELSE END_IF CASE END_CASE FOR TO BY DO END_FOR WHILE END_WHILE REPEAT UNTIL END_REPEAT EXIT RETURN AND OR XOR NOT MOD TRUE FALSE CONFIGURATION END_CONFIGURATION RESOURCE END_RESOURCE TASK WITH ON READ_ONLY READ_WRITE");
        static readonly HashSet<string> Types = Words("BOOL SINT INT DINT LINT USINT UINT UDINT ULINT REAL LREAL TIME DATE TIME_OF_DAY TOD DATE_AND_TIME DT STRING WSTRING BYTE WORD DWORD LWORD ANY ANY_NUM ANY_INT ANY_REAL ANY_BIT");
        static readonly HashSet<string> ExtTypes = Words("FINT USINT UINT UDINT ULINT");
        static readonly HashSet<string> StdFuns = Words("ABS SQRT LN LOG EXP EXPT SIN COS TAN ASIN ACOS ATAN ADD SUB MUL DIV MOVE SEL MAX MIN LIMIT MUX SHL SHR ROL ROR LEN LEFT RIGHT MID CONCAT INSERT DELETE REPLACE FIND TRUNC");
        static readonly HashSet<string> TimePrefixes = Words("T TIME LT D DATE TOD TIME_OF_DAY DT DATE_AND_TIME");
        static readonly bool Mono = Type.GetType("Mono.Runtime") != null;
        static readonly Regex PrettyCmd = new Regex(@"\\(color|style|column)\{([^}]*)\}");

        readonly Style[] fStyles = new Style[15];
        readonly Dictionary<FontStyle, Font> fFonts = new Dictionary<FontStyle, Font>();
        readonly Point[] fMarks = new Point[10];
        readonly ListBox fList = new ListBox();
        readonly Timer fTimer = new Timer();
        string fFontName;
        int fUpdating, fInternal, fTab = 4, fCharset = 1, fHlLine = -1, fMouseLn, fMouseCh;
        bool fModified, fCancel, fSecond, fHint, fPending;
        int[] fSig = new int[0];
        int[] fColW = new int[0];
        int fCol, fColAt = -1; // a column set beyond its line's end, kept for the row set next (XCoord before YCoord)
        Color fHlColor;
        Font fTabFont;
        STCPD_Edit.TxSTSyntaxOptions fSyntax = O.tssCpp | O.tssNestingComment;
        List<string> fDisp = new List<string>(), fIns = new List<string>();
        FindReplaceForm fFind;
        string fLast = "";
        readonly List<string> fUndo = new List<string>();

        public event ISTCPD_EditorEvents_OnShowCtxEventHandler OnShowCtx;
        public event ISTCPD_EditorEvents_OnContextHelpEventHandler OnContextHelp;
        public event ISTCPD_EditorEvents_OnEditorMouseCursorEventHandler OnEditorMouseCursor;
        public event ISTCPD_EditorEvents_OnEditorKeyDownEventHandler OnEditorKeyDown;
        public event EventHandler OnSecondClose;

        // Mono measures a line from its start, counting each tab twice, when the line's first font once did not sum up (as
        // with a tab or bold runs): never for a line that starts with a tab.
        static readonly HashSet<int> TabFonts = new HashSet<int>();

        static AxSTCPD_Editor()
        {
            if (Mono)
                typeof(RichTextBox).Assembly.GetType("System.Windows.Forms.Line")?.GetField("kerning_fonts", BindingFlags.NonPublic | BindingFlags.Static)?.SetValue(null, new NoKerning());
        }

        class NoKerning : Hashtable
        {
            public override void Add(object key, object value)
            {
                if (!TabFonts.Contains((int)key))
                    this[key] = value;
            }
        }

        public AxSTCPD_Editor()
        {
            WordWrap = false;
            AcceptsTab = true;
            DetectUrls = false;
            HideSelection = false;
            BackColor = SystemColors.Window;
            HighlightSet = "";
            HighlightFontString = "\"Courier New\",-13,1";
            fList.DrawMode = DrawMode.OwnerDrawFixed;
            fList.IntegralHeight = false;
            fList.Visible = false;
            fList.TabStop = false;
            fList.DrawItem += DrawProposal;
            fList.DoubleClick += (s, e) => Accept();
            fList.KeyDown += (s, e) =>
            {
                if (e.KeyCode == Keys.Enter || e.KeyCode == Keys.Tab) Accept();
                else if (e.KeyCode == Keys.Escape) ClosePopup();
            };
            fList.LostFocus += (s, e) => CheckPopupFocus();
            fTimer.Tick += (s, e) => { fTimer.Stop(); if (Focused && !fList.Visible) ShowPrime(); };
        }

        /// <summary>
        /// In this stub the state is only stored and nothing reads it, unlike AxHost.OcxState,
        /// which carries the persisted state of the ActiveX control.
        /// </summary>
        public AxHost.State OcxState { get; set; }

        public void BeginInit() => fUpdating++;

        public void EndInit()
        {
            if (--fUpdating == 0)
                Recolour(true);
        }

        public string ShowText
        {
            get => Text.Replace("\r", "").Replace("\n", "\r\n");
            set
            {
                fInternal++;
                Text = (value ?? "").Replace("\r\n", "\n").Replace('\r', '\n');
                fInternal--;
                fSig = new int[0];
                Recolour(true);
                Select(0, 0);
                ClearUndo();
                fUndo.Clear();
                fLast = Text;
                if (base.ReadOnly == false)
                    fModified = true;
            }
        }

        public new int ReadOnly
        {
            get => base.ReadOnly ? 1 : 0;
            set => base.ReadOnly = value != 0;
        }

        public int ModifiedFlag
        {
            get => fModified ? 1 : 0;
            set => fModified = value != 0;
        }

        public int TextCursorIndex
        {
            get => SelectionStart + LineOf(Text, SelectionStart, out _);
            set
            {
                string t = Text;
                int p = 0, c = 0;
                while (p < t.Length && c + (t[p] == '\n' ? 2 : 1) <= value)
                    c += t[p++] == '\n' ? 2 : 1;
                GoTo(p);
            }
        }

        public int XCoord
        {
            get { LineOf(Text, SelectionStart, out int l0); return SelectionStart - l0 + 1; }
            set { string t = Text; LineOf(t, SelectionStart, out int l0); GoTo(l0 + Math.Min(Math.Max(value, 1) - 1, LineEnd(t, l0) - l0)); fCol = Math.Max(value, 1); fColAt = SelectionStart; }
        }

        public int YCoord
        {
            get => LineOf(Text, SelectionStart, out _) + 1;
            set
            {
                string t = Text;
                int x = SelectionStart == fColAt ? fCol : XCoord, p = 0;
                for (int y = 1; y < value && t.IndexOf('\n', p) >= 0; y++)
                    p = t.IndexOf('\n', p) + 1;
                GoTo(p + Math.Min(x - 1, LineEnd(t, p) - p));
            }
        }

        public string Current_Word
        {
            get { WordAt(out int a, out int b); return Text.Substring(a, b - a); }
            set { WordAt(out int a, out int b); Select(a, b - a); SelectedText = value ?? ""; }
        }

        public void InsertAtCursor(string text) => SelectedText = (text ?? "").Replace("\r\n", "\n");

        static int LineOf(string t, int p, out int lineStart)
        {
            int n = 0;
            lineStart = 0;
            for (int i = 0; i < p && i < t.Length; i++)
                if (t[i] == '\n') { n++; lineStart = i + 1; }
            return n;
        }

        static int LineEnd(string t, int p)
        {
            int e = t.IndexOf('\n', p);
            return e < 0 ? t.Length : e;
        }

        static bool IsW(char c) => char.IsLetterOrDigit(c) || c == '_';

        void WordAt(out int a, out int b)
        {
            string t = Text;
            a = b = Math.Min(SelectionStart, t.Length);
            while (a > 0 && IsW(t[a - 1])) a--;
            while (b < t.Length && IsW(t[b])) b++;
        }

        string WordLeft()
        {
            WordAt(out int a, out int b);
            return Text.Substring(a, SelectionStart - a);
        }

        void GoTo(int p)
        {
            Select(Math.Min(p, TextLength), 0);
            ScrollToCaret();
        }

        protected override void OnTextChanged(EventArgs e)
        {
            if (fInternal == 0)
            {
                if (fUndo.Count == 100)
                    fUndo.RemoveAt(0);
                fUndo.Add(fLast);
                fLast = Text;
                fModified = true;
                // after the change: Mono's paste of RTF positions its caret on lines that a re-colouring inside it would move
                if (!IsHandleCreated)
                    Recolour(false);
                else if (!fPending)
                {
                    fPending = true;
                    BeginInvoke((MethodInvoker)(() => { fPending = false; if (!IsDisposed) Recolour(false); }));
                }
            }
            base.OnTextChanged(e);
        }

        public int EmuTabSize
        {
            get => fTab;
            set { fTab = Math.Max(1, value); fTabFont = null; Recolour(true); }
        }

        public string EditorOptions { get; set; } = "eoAutoIndent,eoTabsToSpaces";

        public string AvailableOptions => "eoAutoIndent,eoTabsToSpaces";

        bool HasOption(string o) => Array.IndexOf((EditorOptions ?? "").Split(','), o) >= 0;

        public STCPD_Edit.TxSTSyntaxOptions DisplaySTSyntaxOptions
        {
            set { fSyntax = value; Recolour(true); }
        }

        public Color CurrentLineColor
        {
            set { fHlColor = value; fHlLine = value.IsEmpty || value.A == 0 ? -1 : YCoord - 1; Recolour(false); }
        }

        public string HighlightSet
        {
            set
            {
                string[] items = (value ?? "").Split('|');
                for (int i = 0; i < fStyles.Length; i++)
                {
                    string[] f = i < items.Length ? items[i].Split(',') : new string[0];
                    fStyles[i].Fg = f.Length > 0 ? ParseColor(f[0]) : null;
                    fStyles[i].Bg = f.Length > 1 ? ParseColor(f[1]) : null;
                    fStyles[i].Fs = (Flag(f, 2) ? FontStyle.Bold : 0) | (Flag(f, 3) ? FontStyle.Italic : 0) | (Flag(f, 4) ? FontStyle.Underline : 0);
                }
                Recolour(true);
            }
        }

        static bool Flag(string[] f, int i) => f.Length > i && f[i].Trim() == "1";

        static Color? ParseColor(string s)
        {
            s = s.Trim();
            if (s.StartsWith("$"))
            {
                uint v = Convert.ToUInt32(s.Substring(1), 16);
                return Color.FromArgb((int)(v & 0xFF), (int)(v >> 8 & 0xFF), (int)(v >> 16 & 0xFF));
            }
            if (s == "clNone" || s == "clDefault" || !s.StartsWith("cl"))
                return null;
            Color c = Color.FromName(s.Substring(2));
            return c.IsKnownColor ? c : (Color?)null;
        }

        // Delphi style "Name",Height,Charset[,Style]: a negative height is the character height in pixels.
        public string HighlightFontString
        {
            get
            {
                int px;
                using (Graphics g = CreateGraphics())
                    px = (int)Math.Round(Font.Unit == GraphicsUnit.Pixel ? Font.Size : Font.SizeInPoints * g.DpiY / 72f);
                string s = String.Format("\"{0}\",{1},{2}", fFontName, -px, fCharset);
                return Font.Style == FontStyle.Regular ? s : s + "," + (int)Font.Style;
            }
            set
            {
                int q = value.LastIndexOf('"');
                string[] f = value.Substring(q + 1).Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                string name = value.Substring(0, Math.Max(q, 0)).Trim('"');
                int h, st = 0;
                if (f.Length < 1 || !int.TryParse(f[0], out h) || h == 0) h = -13;
                if (f.Length < 2 || !int.TryParse(f[1], out fCharset)) fCharset = 1;
                if (f.Length > 2) int.TryParse(f[2], out st);
                fFontName = name.Length > 0 ? name : "Courier New";
                SetFont(new Font(fFontName, Math.Abs(h), (FontStyle)st, GraphicsUnit.Pixel, (byte)fCharset));
            }
        }

        void SetFont(Font f)
        {
            fFonts.Clear();
            fTabFont = null;
            Font = f;
            fList.Font = f;
            fList.ItemHeight = f.Height + 2;
            Recolour(true);
        }

        public void InternalSelectFontDialog()
        {
            using (FontDialog d = new FontDialog())
            {
                d.Font = Font;
                d.ShowEffects = false;
                if (d.ShowDialog(Owner) == DialogResult.OK)
                {
                    fCharset = d.Font.GdiCharSet;
                    fFontName = d.Font.Name;
                    SetFont(d.Font);
                }
            }
        }

        Font FontOf(FontStyle s)
        {
            Font f;
            if (!fFonts.TryGetValue(s, out f))
                fFonts[s] = f = new Font(Font, Font.Style | s);
            return f;
        }

        List<(int s, int l, int k)> Lex(string t)
        {
            List<(int, int, int)> r = new List<(int, int, int)>();
            int i = 0, n = t.Length;
            while (i < n)
            {
                int s = i, k;
                char c = t[i];
                if (char.IsWhiteSpace(c))
                {
                    while (i < n && char.IsWhiteSpace(t[i])) i++;
                    k = 14;
                }
                else if (c == '(' && i + 1 < n && t[i + 1] == '*')
                {
                    char m = i + 2 < n ? t[i + 2] : ' ';
                    k = m == '$' ? 2 : m == '@' && (fSyntax & O.tssVerifCond) != 0 ? 11 : 1;
                    int d = 0;
                    while (i < n)
                    {
                        if (t[i] == '(' && i + 1 < n && t[i + 1] == '*' && (d == 0 || (fSyntax & O.tssNestingComment) != 0)) { d++; i += 2; }
                        else if (t[i] == '*' && i + 1 < n && t[i + 1] == ')') { i += 2; if (--d == 0) break; }
                        else i++;
                    }
                }
                else if (c == '/' && i + 1 < n && t[i + 1] == '/' && (fSyntax & O.tssCpp) != 0)
                {
                    i = LineEnd(t, i);
                    k = 1;
                }
                else if (c == '\'' || c == '"')
                {
                    i++;
                    while (i < n && t[i] != c && t[i] != '\n')
                        i += t[i] == '$' && i + 1 < n && t[i + 1] != '\n' ? 2 : 1;
                    if (i < n && t[i] == c) i++;
                    k = 6;
                }
                else if (c == '%')
                {
                    i++;
                    while (i < n && (IsW(t[i]) || t[i] == '.')) i++;
                    k = 3;
                }
                else if (char.IsDigit(c))
                {
                    while (i < n && (IsW(t[i]) || t[i] == '#')) i++;
                    if (i + 1 < n && t[i] == '.' && char.IsDigit(t[i + 1]))
                    {
                        i++;
                        while (i < n && IsW(t[i])) i++;
                        if (i + 1 < n && (t[i] == '+' || t[i] == '-') && (t[i - 1] == 'e' || t[i - 1] == 'E'))
                            do i++; while (i < n && char.IsDigit(t[i]));
                    }
                    k = 5;
                }
                else if (IsW(c))
                {
                    while (i < n && IsW(t[i])) i++;
                    string w = t.Substring(s, i - s);
                    if (i < n && t[i] == '#')
                    {
                        k = TimePrefixes.Contains(w) ? 9 : 5;
                        do i++; while (i < n && (IsW(t[i]) || ".:+-#".IndexOf(t[i]) >= 0));
                    }
                    else if (KeyWords.Contains(w)) k = 0;
                    else if (ExtTypes.Contains(w) && (fSyntax & O.tssExtTypes) != 0) k = 13;
                    else if (Types.Contains(w)) k = 7;
                    else if ((fSyntax & O.tssSpecProc) != 0 && (StdFuns.Contains(w) || w.IndexOf("_TO_", StringComparison.OrdinalIgnoreCase) > 0)) k = 10;
                    else k = 4;
                }
                else
                {
                    i++;
                    k = "+-*/=<>:;,.()[]^&#".IndexOf(c) >= 0 ? 8 : 12;
                }
                r.Add((s, i - s, k));
            }
            return r;
        }

        // Lexes the whole text and re-formats the lines whose text or tokens changed (all lines if all is set).
        void Recolour(bool all)
        {
            string t = Text;
            if (fUpdating > 0 || t.Length == 0)
            {
                fSig = new int[0];
                return;
            }
            List<(int s, int l, int k)> tok = Lex(t);
            List<int> ls = new List<int> { 0 };
            for (int i = 0; i < t.Length; i++)
                if (t[i] == '\n') ls.Add(i + 1);
            int nl = ls.Count, j = 0;
            int[] sig = new int[nl];
            for (int ln = 0; ln < nl; ln++)
            {
                int l0 = ls[ln], l1 = ln + 1 < nl ? ls[ln + 1] : t.Length, h = t.Substring(l0, l1 - l0).GetHashCode();
                while (j < tok.Count && tok[j].s + tok[j].l <= l0) j++;
                for (int m = j; m < tok.Count && tok[m].s < l1; m++)
                    h = h * 31 + tok[m].k * 7919 + Math.Max(tok[m].s - l0, 0);
                sig[ln] = ln == fHlLine ? ~h : h;
            }
            int a = 0, b = 0, on = all ? 0 : fSig.Length;
            while (a < Math.Min(on, nl) && fSig[a] == sig[a]) a++;
            while (b < Math.Min(on, nl) - a && fSig[on - 1 - b] == sig[nl - 1 - b]) b++;
            if (b > 0 && !all)
                b--;
            fSig = sig;
            if (a >= nl - b)
                return;
            int ss = SelectionStart, sl = SelectionLength;
            fInternal++;
            if (all)
            {
                List<(int, int, int)> fix = new List<(int, int, int)>();
                Rtf = BuildRtf(t, tok, ls, fix);
                foreach ((int p, int k, int ln) in fix)
                    PaintRun(t, p, 1, k, ln == fHlLine);
                PaintTabs(t, 0, t.Length);
                Select(ss, sl);
                if (ss > 0)
                    ScrollToCaret();
                fInternal--;
                return;
            }
            j = 0;
            for (int ln = a; ln < nl - b; ln++)
            {
                int l0 = ls[ln], l1 = LineEnd(t, l0);
                while (j < tok.Count && tok[j].s + tok[j].l <= l0) j++;
                for (int m = j; m < tok.Count && tok[m].s < l1; m++)
                {
                    int s = Math.Max(tok[m].s, l0);
                    PaintRun(t, s, Math.Min(tok[m].s + tok[m].l, l1) - s, tok[m].k, ln == fHlLine);
                }
            }
            Select(ss, sl);
            fInternal--;
        }

        void PaintRun(string t, int s, int l, int k, bool hl)
        {
            Style st = fStyles[k];
            Select(s, l);
            SelectionFont = FontOf(st.Fs);
            SelectionColor = st.Fg ?? ForeColor;
            SelectionBackColor = hl ? fHlColor : st.Bg ?? BackColor;
            if (k == 14)
                PaintTabs(t, s, s + l);
        }

        // Mono draws a tab as eight spaces of the tab's own font (no tab stops): a tab gets a font whose eight spaces are
        // fTab characters wide.
        void PaintTabs(string t, int s, int e)
        {
            if (!Mono)
                return;
            if (fTabFont == null)
            {
                fTabFont = new Font(Font.FontFamily, Font.Size * fTab / 8f + 0.01f, Font.Style, Font.Unit);
                TabFonts.Add(fTabFont.GetHashCode());
            }
            for (int p = t.IndexOf('\t', s); p >= 0 && p < e; p = t.IndexOf('\t', p + 1))
            {
                Select(p, 1);
                SelectionFont = fTabFont;
            }
        }

        // The whole text as RTF: one call instead of one selection per token. Mono's RTF reader gives a one-character
        // run that is not followed by a line end the format of the run before; these are listed in fix to be painted
        // afterwards. On Mono (which paints no backgrounds) whitespace joins the run before it.
        string BuildRtf(string t, List<(int s, int l, int k)> tok, List<int> ls, List<(int, int, int)> fix)
        {
            List<Color> colors = new List<Color>();
            Func<Color, int> ci = c => { int i = colors.IndexOf(c); if (i < 0) { colors.Add(c); i = colors.Count - 1; } return i + 1; };
            StringBuilder b = new StringBuilder(@"\pard");
            int ln = 0, eff = -1, tw;
            using (Graphics g = CreateGraphics())
                tw = TextRenderer.MeasureText(g, "XXXXXXXXXX", Font, Size.Empty, TextFormatFlags.NoPadding).Width * fTab * 144 / (int)g.DpiX;
            for (int i = 1; i <= 32; i++)
                b.Append(@"\tx").Append(i * tw);
            foreach ((int s, int l, int k) in tok)
                for (int p = s; p < s + l; )
                {
                    while (ln + 1 < ls.Count && ls[ln + 1] <= p) ln++;
                    int e = Math.Min(s + l, ln + 1 < ls.Count ? ls[ln + 1] : t.Length);
                    Style st = fStyles[k];
                    if (Mono && e - p == 1 && k != 14 && e < t.Length && !char.IsWhiteSpace(t[e]))
                    {
                        if (eff < 0 || st.Fg != fStyles[eff].Fg || st.Fs != fStyles[eff].Fs)
                            fix.Add((p, k, ln));
                    }
                    else if (!Mono || k != 14)
                        eff = k;
                    if (!Mono || k != 14)
                        b.AppendFormat(Mono ? @"\cf{0}\b{2}\i{3}\ul{4} " : @"\cf{0}\highlight{1}\b{2}\i{3}\ul{4} ", st.Fg.HasValue && st.Fg.Value.ToArgb() != ForeColor.ToArgb() ? ci(st.Fg.Value) : 0, ci(ln == fHlLine ? fHlColor : st.Bg ?? BackColor),
                        (st.Fs & FontStyle.Bold) != 0 ? "" : "0", (st.Fs & FontStyle.Italic) != 0 ? "" : "0", (st.Fs & FontStyle.Underline) != 0 ? "" : "none");
                    for (; p < e; p++)
                    {
                        char c = t[p];
                        if (c == '\n') b.Append(@"\par ");
                        else if (c == '\t') b.Append(@"\tab ");
                        else if (c == '\\' || c == '{' || c == '}') b.Append('\\').Append(c);
                        else if (c > 127) b.Append(@"\u").Append((int)(short)c).Append('?');
                        else b.Append(c);
                    }
                }
            StringBuilder h = new StringBuilder();
            h.AppendFormat(@"{{\rtf1\ansi\deff0{{\fonttbl{{\f0\fmodern\fcharset{0} {1};}}}}{{\colortbl ;", fCharset, Font.Name);
            foreach (Color c in colors)
                h.AppendFormat(@"\red{0}\green{1}\blue{2};", c.R, c.G, c.B);
            h.AppendFormat(@"}}\f0\fs{0}", (int)Math.Round(Font.SizeInPoints * 2));
            return h.Append(b).Append('}').ToString();
        }

        protected override bool IsInputKey(Keys keyData) => (keyData & Keys.KeyCode) == Keys.Tab || base.IsInputKey(keyData);

        // Ctrl+Tab and F1 go to the editor before the form's window switching and menu shortcuts, as with the OCX
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            if (keyData == Keys.F1 && OnContextHelp != null)
            {
                OnContextHelp(this, new ISTCPD_EditorEvents_OnContextHelpEvent(Current_Word));
                return true;
            }
            if (keyData == (Keys.Control | Keys.Z))
            {
                UndoStep();
                return true;
            }
            if (keyData != (Keys.Control | Keys.Tab))
                return base.ProcessCmdKey(ref msg, keyData);
            OnEditorKeyDown?.Invoke(this, new ISTCPD_EditorEvents_OnEditorKeyDownEvent((int)Keys.Tab, 4));
            return true;
        }

        // Own undo (Mono's removes one character too many after an insertion): restores the text before the last change.
        void UndoStep()
        {
            if (base.ReadOnly || fUndo.Count == 0)
                return;
            string o = fUndo[fUndo.Count - 1], t = Text;
            fUndo.RemoveAt(fUndo.Count - 1);
            int a = 0, b = 0;
            while (a < Math.Min(o.Length, t.Length) && o[a] == t[a]) a++;
            while (b < Math.Min(o.Length, t.Length) - a && o[o.Length - 1 - b] == t[t.Length - 1 - b]) b++;
            fInternal++;
            Select(a, t.Length - a - b);
            SelectedText = o.Substring(a, o.Length - a - b);
            fInternal--;
            fLast = Text;
            fModified = true;
            Recolour(false);
            GoTo(o.Length - b);
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            OnEditorKeyDown?.Invoke(this, new ISTCPD_EditorEvents_OnEditorKeyDownEvent((int)e.KeyCode, (e.Shift ? 1 : 0) | (e.Alt ? 2 : 0) | (e.Control ? 4 : 0)));
            if (!Focused || fList.Visible && ListKey(e.KeyCode))
            {
                e.Handled = e.SuppressKeyPress = true;
                return;
            }
            Keys k = e.KeyData;
            bool done = true, ro = base.ReadOnly;
            if (k == (Keys.Control | Keys.Space) && !ro)
                ShowPrime();
            else if (k == (Keys.Control | Keys.F))
                InternalFindReplaceDlg(1, SelectionLength > 0 ? SelectedText : Current_Word, null, out _);
            else if (k == Keys.F3 && fFind != null)
                FindNext(fFind.tbFind.Text, fFind.cbCase.Checked);
            else if (k == Keys.Tab && !ro && HasOption("eoTabsToSpaces"))
                SelectedText = new string(' ', fTab - (XCoord - 1) % fTab);
            else
                done = false;
            if (done)
                e.Handled = e.SuppressKeyPress = true;
            else
                base.OnKeyDown(e);
        }

        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            if (e.KeyChar == '\r' && !base.ReadOnly && HasOption("eoAutoIndent"))
            {
                // Mono's own line break: replacing the selection with one throws in Document.UpdateCaret
                string t = Text;
                LineOf(t, SelectionStart, out int l0);
                int i = l0;
                while (i < SelectionStart && (t[i] == ' ' || t[i] == '\t')) i++;
                if (i > l0)
                    BeginInvoke((MethodInvoker)(() => SelectedText = t.Substring(l0, i - l0)));
            }
            base.OnKeyPress(e);
            if (e.KeyChar == '.' && (ProposalOptions & 0x40) != 0 && PrimeTimerInterval > 0)
            {
                fTimer.Interval = PrimeTimerInterval;
                fTimer.Start();
            }
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            ClosePopup();
            base.OnMouseDown(e);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            string t = Text;
            int l0, p = GetCharIndexFromPosition(e.Location), ln = LineOf(t, p, out l0) + 1, ch = p - l0 + 1;
            if (ln != fMouseLn || ch != fMouseCh)
            {
                fMouseLn = ln;
                fMouseCh = ch;
                OnEditorMouseCursor?.Invoke(this, new ISTCPD_EditorEvents_OnEditorMouseCursorEvent(ln, ch));
            }
        }

        protected override void OnSelectionChanged(EventArgs e)
        {
            base.OnSelectionChanged(e);
            if (fInternal == 0 && fList.Visible && !fHint)
                Filter();
        }

        protected override void OnLostFocus(EventArgs e)
        {
            base.OnLostFocus(e);
            CheckPopupFocus();
        }

        public void SetBookMark(int index, int x, int y)
        {
            fMarks[index] = fMarks[index].Y == y ? Point.Empty : new Point(x, y);
        }

        public int GetBookMark(int index, ref int x, ref int y)
        {
            if (fMarks[index].Y == 0)
                return 0;
            x = fMarks[index].X;
            y = fMarks[index].Y;
            return 1;
        }

        public int ParentEditorWindowHandle { get; set; }

        IWin32Window Owner => (IWin32Window)(ParentEditorWindowHandle != 0 ? Control.FromHandle(new IntPtr(ParentEditorWindowHandle)) : null) ?? FindForm();

        // action 0: destroy the dialog, 1: show it (with the given texts), 2: hide it; result is 1 if the dialog existed.
        public void InternalFindReplaceDlg(int action, string findText, string replaceText, out int result)
        {
            result = fFind != null ? 1 : 0;
            if (action == 1)
            {
                if (fFind == null)
                    fFind = new FindReplaceForm(this);
                if (!String.IsNullOrEmpty(findText)) fFind.tbFind.Text = findText;
                if (!String.IsNullOrEmpty(replaceText)) fFind.tbRepl.Text = replaceText;
                if (!fFind.Visible)
                    fFind.Show(Owner);
                fFind.Activate();
                result = 1;
            }
            else if (fFind != null && action == 2)
                fFind.Hide();
            else if (fFind != null && action == 0)
            {
                fFind.Dispose();
                fFind = null;
            }
        }

        internal bool FindNext(string f, bool cs)
        {
            string t = Text;
            StringComparison c = cs ? StringComparison.Ordinal : StringComparison.OrdinalIgnoreCase;
            int p = f.Length == 0 ? -1 : t.IndexOf(f, Math.Min(SelectionStart + SelectionLength, t.Length), c);
            if (p < 0 && f.Length > 0)
                p = t.IndexOf(f, c);
            if (p < 0)
            {
                System.Media.SystemSounds.Beep.Play();
                return false;
            }
            Select(p, f.Length);
            ScrollToCaret();
            return true;
        }

        internal void Replace(string f, string r, bool cs, bool all)
        {
            if (f.Length == 0 || base.ReadOnly)
                return;
            if (!all)
            {
                if (String.Compare(SelectedText, f, !cs) == 0)
                    SelectedText = r;
                FindNext(f, cs);
                return;
            }
            string t = Text, n = Regex.Replace(t, Regex.Escape(f), r.Replace("$", "$$"), cs ? RegexOptions.None : RegexOptions.IgnoreCase);
            if (n != t)
            {
                int p = SelectionStart;
                SelectAll();
                SelectedText = n;
                Recolour(true);
                GoTo(Math.Min(p, n.Length));
            }
        }

        public int ProposalOptions { get; set; }

        public string ProposalColumns { get; set; }

        public string SecondPoprosalColumns { get; set; }

        public int PrimeProposalWidth { get; set; } = 260;

        public int SecondProposalWidth { get; set; } = 260;

        public int PrimeTimerInterval { get; set; }

        public string SecondShortCutKey { get; set; }

        public void PrimeProposalCancel()
        {
            fCancel = true;
            if (!fSecond)
                ClosePopup();
        }

        void ShowPrime()
        {
            string t = Text;
            LineOf(t, SelectionStart, out int l0);
            ISTCPD_EditorEvents_OnShowCtxEvent e = new ISTCPD_EditorEvents_OnShowCtxEvent(WordLeft(), t.Substring(l0, LineEnd(t, l0) - l0), SelectionStart - l0 + 1, "", "");
            fCancel = false;
            OnShowCtx?.Invoke(this, e);
            if (fCancel)
                return;
            List<string> ins = SplitComma(e.completeList), disp = SplitComma(e.displayList);
            if (ins.Count > 0)
                OpenList(disp.Count == ins.Count ? disp : ins, ins, false, false, P.ptHintUnderWord, 0, 0);
        }

        public void SecondProposalExecute(string displayList, string insertList, STCPD_Edit.TxProposalType where, int x, int y)
        {
            List<string> ins = SplitComma(insertList), disp = SplitComma(displayList);
            OpenList(disp.Count == ins.Count ? disp : ins, ins, true, where == P.ptHintUnderWord, where, x, y);
        }

        void OpenList(List<string> disp, List<string> ins, bool second, bool hint, STCPD_Edit.TxProposalType where, int x, int y)
        {
            ClosePopup();
            if (ins.Count == 0)
                return;
            Control host = FindForm() ?? (Control)this;
            fDisp = disp;
            fIns = ins;
            fSecond = second;
            fHint = hint;
            string[] cols = SplitComma(second ? SecondPoprosalColumns : ProposalColumns).ToArray();
            fColW = new int[(cols.Length + 1) / 2];
            for (int i = 0; i < fColW.Length; i++)
                fColW[i] = TextRenderer.MeasureText(cols[2 * i], fList.Font).Width;
            if (second)
            {
                fList.Items.Clear();
                for (int i = 0; i < ins.Count; i++) fList.Items.Add(i);
                fList.SelectedIndex = hint ? -1 : 0;
            }
            else if (!Filter())
                return;
            int w = second ? SecondProposalWidth : PrimeProposalWidth, h = Math.Min(fList.Items.Count, hint ? 20 : 10) * fList.ItemHeight + 4;
            WordAt(out int a, out int b);
            Point p = GetPositionFromCharIndex(a);
            p.Y += Font.Height + 2;
            if (where == P.ptEditorBottomRight)
                p = new Point(ClientSize.Width - w - 4, ClientSize.Height - h - 4);
            p = host.PointToClient(PointToScreen(new Point(p.X + x, p.Y + y)));
            fList.Bounds = new Rectangle(Math.Max(0, Math.Min(p.X, host.ClientSize.Width - w)), Math.Max(0, Math.Min(p.Y, host.ClientSize.Height - h)), w, h);
            if (fList.Parent != host)
                host.Controls.Add(fList);
            fList.Visible = true;
            fList.BringToFront();
        }

        bool Filter()
        {
            string w = WordLeft();
            if (fList.Visible && w.Length == 0)
            {
                ClosePopup();
                return false;
            }
            StringComparison c = (ProposalOptions & 2) != 0 ? StringComparison.Ordinal : StringComparison.OrdinalIgnoreCase;
            bool limit = fSecond || (ProposalOptions & 4) != 0;
            fList.BeginUpdate();
            fList.Items.Clear();
            int first = -1;
            for (int i = 0; i < fIns.Count; i++)
            {
                bool match = fIns[i].StartsWith(w, c);
                if (match && first < 0) first = fList.Items.Count;
                if (match || !limit) fList.Items.Add(i);
            }
            fList.EndUpdate();
            if (fList.Items.Count == 0)
            {
                ClosePopup();
                return false;
            }
            fList.SelectedIndex = Math.Max(first, 0);
            return true;
        }

        bool ListKey(Keys k)
        {
            int d = k == Keys.Up ? -1 : k == Keys.Down ? 1 : k == Keys.PageUp ? -10 : k == Keys.PageDown ? 10 : 0;
            if (fHint)
            {
                ClosePopup();
                return k == Keys.Escape || k == Keys.Enter;
            }
            if (d != 0)
                fList.SelectedIndex = Math.Max(0, Math.Min(fList.Items.Count - 1, fList.SelectedIndex + d));
            else if (k == Keys.Escape)
                ClosePopup();
            else if (k == Keys.Enter && (fSecond || (ProposalOptions & 0x400) != 0) || k == Keys.Tab && (fSecond || (ProposalOptions & 0x200) != 0))
                Accept();
            else
                return false;
            return true;
        }

        void Accept()
        {
            string s = fList.Visible && !fHint && !base.ReadOnly && fList.SelectedIndex >= 0 ? fIns[(int)fList.SelectedItem] : null;
            ClosePopup();
            if (s != null)
            {
                WordAt(out int a, out int b);
                Select(a, b - a);
                SelectedText = s;
            }
            Focus();
        }

        void ClosePopup()
        {
            if (!fList.Visible)
                return;
            fList.Visible = false;
            if (fSecond)
                OnSecondClose?.Invoke(this, EventArgs.Empty);
        }

        void CheckPopupFocus()
        {
            if (IsHandleCreated)
                BeginInvoke((MethodInvoker)(() => { if (!Focused && !fList.Focused) ClosePopup(); }));
        }

        static List<string> SplitComma(string s)
        {
            List<string> r = new List<string>();
            int i = 0, n = (s ?? "").Length;
            while (i < n)
            {
                StringBuilder b = new StringBuilder();
                if (s[i] == '"')
                {
                    for (i++; i < n; i++)
                        if (s[i] != '"') b.Append(s[i]);
                        else if (i + 1 < n && s[i + 1] == '"') b.Append(s[++i]);
                        else break;
                    while (i < n && s[i] != ',') i++;
                }
                else
                    while (i < n && s[i] != ',') b.Append(s[i++]);
                r.Add(b.ToString());
                i++;
            }
            return r;
        }

        // Draws SynCompletionProposal "pretty text": \color{..}, \style{+b|-b|+i|-i|+u|-u}, \column{}.
        void DrawProposal(object sender, DrawItemEventArgs e)
        {
            if (e.Index < 0)
                return;
            bool sel = (e.State & DrawItemState.Selected) != 0 && !fHint;
            using (SolidBrush br = new SolidBrush(sel ? Color.FromArgb(204, 228, 255) : fList.BackColor))
                e.Graphics.FillRectangle(br, e.Bounds);
            string s = fDisp[(int)fList.Items[e.Index]];
            int x0 = e.Bounds.X + 2, x = x0, col = 0, pos = 0;
            Color c = Color.Black;
            FontStyle fs = FontStyle.Regular;
            const TextFormatFlags tf = TextFormatFlags.NoPrefix | TextFormatFlags.NoPadding;
            for (Match m = PrettyCmd.Match(s); ; m = m.NextMatch())
            {
                int end = m.Success ? m.Index : s.Length;
                if (end > pos)
                {
                    string run = s.Substring(pos, end - pos);
                    Font f = FontOf(fs);
                    TextRenderer.DrawText(e.Graphics, run, f, new Point(x, e.Bounds.Y + 1), c, tf);
                    x += TextRenderer.MeasureText(e.Graphics, run, f, Size.Empty, tf).Width;
                }
                if (!m.Success)
                    break;
                pos = m.Index + m.Length;
                string a = m.Groups[2].Value;
                if (m.Groups[1].Value == "color")
                    c = ParseColor(a) ?? Color.Black;
                else if (m.Groups[1].Value == "column")
                {
                    int cx = x0;
                    for (int i = 0; i <= col && i < fColW.Length; i++) cx += fColW[i];
                    col++;
                    x = Math.Max(x, cx);
                }
                else if (a.Length > 1)
                {
                    FontStyle v = a[1] == 'b' ? FontStyle.Bold : a[1] == 'i' ? FontStyle.Italic : a[1] == 'u' ? FontStyle.Underline : 0;
                    fs = a[0] == '+' ? fs | v : fs & ~v;
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                fFind?.Dispose();
            base.Dispose(disposing);
        }
    }

    class FindReplaceForm : Form
    {
        internal TextBox tbFind = new TextBox(), tbRepl = new TextBox();
        internal CheckBox cbCase = new CheckBox();

        public FindReplaceForm(AxSTCPD_Editor ed)
        {
            Text = "Find / Replace";
            FormBorderStyle = FormBorderStyle.FixedToolWindow;
            ShowInTaskbar = false;
            ClientSize = new Size(370, 124);
            Controls.Add(new Label { Text = "Find:", Location = new Point(8, 11), AutoSize = true });
            Controls.Add(new Label { Text = "Replace:", Location = new Point(8, 41), AutoSize = true });
            tbFind.SetBounds(70, 8, 180, 22);
            tbRepl.SetBounds(70, 38, 180, 22);
            cbCase.Text = "Match case";
            cbCase.SetBounds(70, 68, 180, 22);
            Controls.AddRange(new Control[] { tbFind, tbRepl, cbCase });
            AcceptButton = Btn("Find next", 6, (s, e) => ed.FindNext(tbFind.Text, cbCase.Checked));
            Btn("Replace", 36, (s, e) => ed.Replace(tbFind.Text, tbRepl.Text, cbCase.Checked, false));
            Btn("Replace all", 66, (s, e) => ed.Replace(tbFind.Text, tbRepl.Text, cbCase.Checked, true));
            CancelButton = Btn("Close", 96, (s, e) => Hide());
        }

        Button Btn(string text, int y, EventHandler click)
        {
            Button b = new Button { Text = text, Bounds = new Rectangle(262, y, 100, 25) };
            b.Click += click;
            Controls.Add(b);
            return b;
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            if (e.CloseReason == CloseReason.UserClosing)
            {
                e.Cancel = true;
                Hide();
            }
            base.OnFormClosing(e);
        }
    }
}
