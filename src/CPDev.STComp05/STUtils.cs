/*
 * Holds helpers for the ST compiler: fixed-layout timestamps, identifier checks, integer parsing
 * in decimal, 0x and base# notations, HTML rendering of token lists with inline colour styles, and
 * splitting of POU source. SplitTokensToDeclImpl cuts an already tokenized POU into a declaration
 * list and an implementation list. STLangHelper tokenizes a source text itself and splits its
 * header around the PROGRAM, FUNCTION_BLOCK or FUNCTION keyword into prefix, name, middle, result
 * type and rest. Two members only forward to the STComp04 utilities.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Text;

namespace CPDev.STComp05
{
    public static class STUtils
    {
        public static int LFUniq;

        /// <summary>
        /// Builds the text from zero-padded fields (a 4-digit year, 2 digits from month to second,
        /// 3-digit milliseconds), so the layout follows no culture's date pattern.
        /// </summary>
        public static string DateTimeToString(DateTime dt)
        {
            return string.Format("{0:D4}-{1:D2}-{2:D2}-{3:D2}:{4:D2}:{5:D2}.{6:D3}", dt.Year, dt.Month, dt.Day, dt.Hour, dt.Minute, dt.Second, dt.Millisecond);
        }

        public static bool IsValidIdentificatorName(string name)
        {
            return IsValidIdentificatorName(name, false, false);
        }

        public static bool IsValidIdentificatorName(string name, bool allowDots, bool allowKeywords)
        {
            if (string.IsNullOrEmpty(name))
                return false;
            // Splitting "a..b" or ".a" yields an empty part, which fails. Each part must start
            // with a letter (any Unicode letter) or '_', hold only word characters and, unless
            // allowKeywords is set, not be a keyword.
            foreach (string part in allowDots ? name.Split('.') : new[] { name })
                if (part.Length == 0 || !(char.IsLetter(part[0]) || part[0] == '_') || !part.All(STCharConsts.IsWordChar) || (!allowKeywords && STCharConsts.IsKeyword(part)))
                    return false;
            return true;
        }

        /// <summary>
        /// Returns 0 both for the literal 0 and for any text that cannot be parsed. Underscores are
        /// dropped and one leading sign is taken off before the base is read: "16#FF" gives base 16
        /// and digits "FF", so 255, and "-2#1010" gives -10.
        /// </summary>
        public static int TryParseInteger(string text)
        {
            string s = (text ?? string.Empty).Trim().Replace("_", string.Empty);
            bool neg = s.StartsWith("-");
            if (neg || s.StartsWith("+")) s = s.Substring(1);
            int b = 10, h = s.IndexOf('#');
            if (s.StartsWith("0x", StringComparison.OrdinalIgnoreCase)) { b = 16; s = s.Substring(2); }
            else if (h > 0 && int.TryParse(s.Substring(0, h), out b)) s = s.Substring(h + 1);
            try
            {
                // Convert.ToInt64 accepts only bases 2, 8, 10 and 16, so a form such as 3#12
                // throws and ends in the catch. In base 16 the digits are read as a 64-bit two's
                // complement pattern.
                long v = Convert.ToInt64(s, b);
                // The cast keeps the low 32 bits in an unchecked context, so values beyond the int
                // range raise no error here.
                return (int)(neg ? -v : v);
            }
            catch (Exception)
            {
                return 0;
            }
        }

        public static bool IsInStringArray(string tok, string[] tab, StringComparison method)
        {
            return tok != null && tab != null && tab.Any(t => string.Equals(t, tok, method));
        }

        public static int CalcMaxLen(List<string> items)
        {
            return items == null || items.Count == 0 ? 0 : items.Max(s => s == null ? 0 : s.Length);
        }

        public static string STTypeCatToString(STTypeCat t)
        {
            // The category is converted through its integer value, so this relies on both
            // enumerations numbering their members alike.
            return CPDev.STComp04.STUtils.STTypeCatToString((CPDev.STComp04.STTypeCat)(int)t);
        }

        public static NumberFormatInfo getSTDecimalFormatter()
        {
            return CPDev.STComp04.STUtils.getSTDecimalFormatter();
        }

        /// <summary>
        /// Inline CSS for the token types shown in colour; any other type gets null and is written
        /// without a span.
        /// </summary>
        private static string HtmlStyle(STTokenType t)
        {
            switch (t)
            {
                case STTokenType.TypWinDispKeywords: return "color:#000080;font-weight:bold";
                case STTokenType.TypWinDispComments: return "color:#008000;font-style:italic";
                case STTokenType.TypWinDispStrings: return "color:#808000";
                case STTokenType.TypWinDispNumbers: return "color:#800000";
                case STTokenType.TypWinDispSpecialDirectives: return "color:#808080";
                case STTokenType.TypWinDispDirectAddress: return "color:#008080";
                case STTokenType.TypWinDispInvalid: return "color:#FF0000";
                default: return null;
            }
        }

        /// <summary>
        /// Token text is HTML-encoded before it goes into the pre block, so '&lt;' and '&amp;' in
        /// the source show literally while spaces and line breaks are kept. Without fullDocument
        /// the result is only the pre element, for embedding.
        /// </summary>
        public static void ProduceHTMLStream(IList<TokenIDStringPair> tokens, bool fullDocument, out StringBuilder html)
        {
            html = new StringBuilder();
            if (fullDocument)
                html.Append("<html><head><meta http-equiv=\"Content-Type\" content=\"text/html; charset=utf-8\"/></head><body>");
            html.Append("<pre style=\"font-family:'Courier New',monospace\">");
            foreach (TokenIDStringPair t in tokens)
            {
                string style = HtmlStyle(t.Typ), text = WebUtility.HtmlEncode(t.Tekst);
                if (style == null) html.Append(text);
                else html.AppendFormat("<span style=\"{0}\">{1}</span>", style, text);
            }
            html.Append("</pre>");
            if (fullDocument)
                html.Append("</body></html>");
        }

        /// <summary>
        /// Cuts at the first PROGRAM, FUNCTION or FUNCTION_BLOCK keyword. The declaration ends
        /// after the last END_VAR seen before the first other END_ keyword, such as END_PROGRAM.
        /// With no END_VAR it ends after the first important token following the keyword or, for
        /// FUNCTION NAME : TYPE, after the result type token. Returns false, with both lists null,
        /// when there is no such keyword or no cut point.
        /// </summary>
        public static bool SplitTokensToDeclImpl(TokenList source, int tokenizerOptions, out TokenList decl, out TokenList impl)
        {
            decl = impl = null;
            List<BasicToken> l = source.Lista;
            int k = l.FindIndex(t => t.Typ == STTokenType.TypWinDispKeywords && (t.Is("PROGRAM") || t.Is("FUNCTION") || t.Is("FUNCTION_BLOCK")));
            if (k < 0)
                return false;
            int cut = -1, name = -1;
            for (int i = k + 1; i < l.Count && !(l[i].Typ == STTokenType.TypWinDispKeywords && l[i].Tekst.StartsWith("END_", StringComparison.OrdinalIgnoreCase) && !l[i].Is("END_VAR")); i++)
            {
                if (l[i].Is("END_VAR")) cut = i;
                else if (name < 0 && l[i].IsImportant) name = i;
            }
            if (cut < 0 && name >= 0)
            {
                cut = name;
                int c = STLangHelper.NextImportant(l, name);
                if (l[k].Is("FUNCTION") && c >= 0 && l[c].Is(":"))
                    cut = Math.Max(cut, STLangHelper.NextImportant(l, c));
            }
            if (cut < 0)
                return false;
            decl = new TokenList(l.Take(cut + 1));
            impl = new TokenList(l.Skip(cut + 1));
            BasicToken ws = impl.GetSafeListItem(0);
            // Leading body whitespace that holds a line break is split at its first '\n': the part
            // up to and including it closes the declaration's last line, and the rest starts the
            // body on the next line. For "  \n\t", decl gets "  \n" and impl gets "\t" at Pozycja
            // + 3 and Linia + 1.
            if (ws != null && ws.Typ == STTokenType.TypWinDispWhitespace && ws.Tekst.IndexOf('\n') >= 0)
            {
                int nl = ws.Tekst.IndexOf('\n') + 1;
                impl.Lista.RemoveAt(0);
                decl.Lista.Add(new BasicToken(ws.Tekst.Substring(0, nl), ws.Typ, ws.Pozycja) { Linia = ws.Linia });
                if (nl < ws.Tekst.Length)
                    impl.Lista.Insert(0, new BasicToken(ws.Tekst.Substring(nl), ws.Typ, ws.Pozycja + nl) { Linia = ws.Linia + 1 });
            }
            return true;
        }
    }

    public static class STLangHelper
    {
        internal static int NextImportant(List<BasicToken> l, int i)
        {
            for (i++; i < l.Count; i++)
                if (l[i].IsImportant) return i;
            return -1;
        }

        private static string Join(List<BasicToken> l, int from, int to)
        {
            StringBuilder sb = new StringBuilder();
            for (int i = from; i < to; i++) sb.Append(l[i].Tekst);
            return sb.ToString();
        }

        /// <summary>
        /// Re-tokenizes the code in Partial mode and splits it around the first keyword token with
        /// the given text. If that keyword is missing, prefix is the whole code and the other parts
        /// stay null. For "FUNCTION F : INT\nVAR" the parts are "FUNCTION ", "F", " : ", "INT" and
        /// "\nVAR".
        /// </summary>
        private static void SplitToParts(string code, int flags, string keyword, out string prefix, out string name, out string middle, out string resultType, out string rest)
        {
            prefix = code;
            name = middle = resultType = rest = null;
            List<BasicToken> l = new STTokenizer(flags).TokenizeSTStream((code ?? string.Empty).ToCharArray(), STTokenizer.TokStreamType.Partial).Lista;
            int k = l.FindIndex(t => t.Typ == STTokenType.TypWinDispKeywords && t.Is(keyword)), n = k < 0 ? -1 : NextImportant(l, k);
            if (k < 0)
                return;
            // gap is the text between the keyword and the next important token; a line break in it
            // means the name is not on the keyword's line.
            string gap = Join(l, k + 1, n < 0 ? l.Count : n);
            int eol = gap.IndexOfAny(new[] { '\r', '\n' });
            if (n < 0 || eol >= 0)
            {
                // No name on the keyword's line: an empty one where that line ends.
                prefix = Join(l, 0, k + 1) + (eol < 0 ? gap : gap.Substring(0, eol));
                name = middle = resultType = string.Empty;
                rest = (eol < 0 ? string.Empty : gap.Substring(eol)) + (n < 0 ? string.Empty : Join(l, n, l.Count));
                return;
            }
            int e = n + 1;
            if (l[n].Typ == STTokenType.TypWinDispIdentificators)
                name = l[n].Tekst;
            else // a refused name (no name is returned) stands up to the next space, comment or ':'
                for (e = n; e < l.Count && l[e].IsImportant && !l[e].Is(":"); e++) ;
            // prefix stops before the name token, and the later parts start at e.
            prefix = Join(l, 0, n);
            // Only FUNCTION looks for ': type'. For the other keywords c and r are -1, so middle
            // and result type come back empty.
            int c = keyword == "FUNCTION" ? NextImportant(l, e - 1) : -1, r = c >= 0 && l[c].Is(":") ? NextImportant(l, c) : -1;
            if (r < 0)
            {
                middle = resultType = string.Empty;
                rest = Join(l, e, l.Count);
                return;
            }
            middle = Join(l, e, r);
            resultType = l[r].Tekst;
            rest = Join(l, r + 1, l.Count);
        }

        public static void Program_SplitToParts(string code, int scannerFlags, out string prefix, out string name, out string rest)
        {
            string m, t;
            SplitToParts(code, scannerFlags, "PROGRAM", out prefix, out name, out m, out t, out rest);
        }

        public static void FBlock_SplitToParts(string code, int scannerFlags, out string prefix, out string name, out string rest)
        {
            string m, t;
            SplitToParts(code, scannerFlags, "FUNCTION_BLOCK", out prefix, out name, out m, out t, out rest);
        }

        public static void Function_SplitToParts(string code, int scannerFlags, out string prefix, out string name, out string middle, out string resultType, out string rest)
        {
            SplitToParts(code, scannerFlags, "FUNCTION", out prefix, out name, out middle, out resultType, out rest);
        }
    }
}
