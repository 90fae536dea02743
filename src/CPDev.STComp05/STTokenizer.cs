/*
 * Splits Structured Text source characters into a flat list of tokens, each with its text, a
 * category, its start offset and a zero-based line. TokenizeSTStream scans the array once and
 * picks a branch from the current character. Every branch consumes at least one character and
 * tokens are contiguous, so joining every Tekst rebuilds the input exactly. TokenList then serves
 * as a cursor: nit is the shared position that NextTo, PrevTo, NextImportant and SeekToKeywords
 * move and that it reads. STCharConsts supplies the case-insensitive keyword set and the
 * word-character rule used by both scanning and ToTextStr.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace CPDev.STComp05
{
    public enum STTokenType
    {
        kw_Null = 0,
        TypWinDispKeywords,
        TypWinDispIdentificators,
        TypWinDispNumbers,
        TypWinDispStrings,
        TypWinDispOperators,
        TypWinDispDirectAddress,
        TypWinDispComments,
        TypWinDispWhitespace,
        TypWinDispSpecialDirectives,
        TypWinDispInvalid
    }

    public class TokenIDStringPair
    {
        public STTokenType Typ;
        public string Tekst;
    }

    public class BasicToken : TokenIDStringPair
    {
        public int Pozycja;
        public int Linia;

        public BasicToken(string text, STTokenType type, int position)
        {
            Tekst = text;
            Typ = type;
            Pozycja = position;
        }

        public bool IsImportant
        {
            // Comments and whitespace are skipped by NextImportant, SeekToKeywords and
            // ToTextStr(true). Directives, invalid tokens and everything else still count.
            get { return Typ != STTokenType.TypWinDispComments && Typ != STTokenType.TypWinDispWhitespace; }
        }

        public bool Is(string text)
        {
            // A string literal never matches, even if its text equals the argument. The match
            // ignores case, so "end_if" matches "END_IF".
            return Typ != STTokenType.TypWinDispStrings && string.Equals(Tekst, text, StringComparison.OrdinalIgnoreCase);
        }
    }

    public class SrcCodeInfo
    {
        public enum SourceType { stSourceText, stSourceFile }
        public SourceType Kind;
        public string NazwaPliku;

        public SrcCodeInfo(SourceType kind) { Kind = kind; }
    }

    public class TokenList : IList<TokenIDStringPair>
    {
        /// <summary>
        /// One shared sentinel with empty text, kw_Null and position -1, so it never returns null.
        /// Callers must not modify it.
        /// </summary>
        private static readonly BasicToken EndToken = new BasicToken(string.Empty, STTokenType.kw_Null, -1);
        public List<BasicToken> Lista = new List<BasicToken>();
        /// <summary>
        /// Cursor index, allowed to sit at -1 or at Lista.Count, where it yields EndToken.
        /// </summary>
        public int nit;

        public TokenList() { }
        public TokenList(IEnumerable<BasicToken> src) { Lista.AddRange(src); }

        public BasicToken it { get { return GetSafeListItem(nit) ?? EndToken; } }
        public bool AtEnd { get { return nit >= Lista.Count; } }

        public BasicToken GetSafeListItem(int idx)
        {
            return idx >= 0 && idx < Lista.Count ? Lista[idx] : null;
        }

        public bool AdjustToZeroItem()
        {
            nit = 0;
            return Lista.Count > 0;
        }

        public bool NextTo()
        {
            // Stops at Lista.Count rather than running past it, so repeated calls at the end stay
            // false without moving further.
            if (nit < Lista.Count) nit++;
            return nit < Lista.Count;
        }

        public bool PrevTo()
        {
            // Stops at -1, one before the first token.
            if (nit >= 0) nit--;
            return nit >= 0;
        }

        public bool NextImportant()
        {
            // Advances before testing, so the current token is never itself returned. On failure
            // nit is left at Lista.Count.
            while (NextTo())
                if (it.IsImportant) return true;
            return false;
        }

        public bool SeekToKeywords(string[] keywords)
        {
            // Starts at the current token, inclusive, and leaves nit on the match. If nothing
            // matches, nit ends at Lista.Count.
            for (; nit < Lista.Count; nit++)
                if (Lista[nit].IsImportant && Lista[nit].Typ != STTokenType.TypWinDispStrings && STUtils.IsInStringArray(Lista[nit].Tekst, keywords, StringComparison.OrdinalIgnoreCase))
                    return true;
            return false;
        }

        public string ToTextStr(bool onlyImportant)
        {
            StringBuilder sb = new StringBuilder();
            BasicToken prev = null;
            foreach (BasicToken tk in Lista)
            {
                if (!onlyImportant)
                    sb.Append(tk.Tekst);
                else if (tk.IsImportant)
                {
                    // A single space replaces any gap in the original offsets (dropped whitespace
                    // or comments), or separates two word characters that would otherwise fuse.
                    // For "a  :=  b" the tokens sit at 0, 3 and 7, so the result is "a := b",
                    // while "x:=1" stays "x:=1".
                    if (prev != null && (tk.Pozycja > prev.Pozycja + prev.Tekst.Length || (STCharConsts.IsWordChar(sb[sb.Length - 1]) && tk.Tekst.Length > 0 && STCharConsts.IsWordChar(tk.Tekst[0]))))
                        sb.Append(' ');
                    sb.Append(tk.Tekst);
                    prev = tk;
                }
            }
            return sb.ToString();
        }

        #region IList<TokenIDStringPair>
        /// <summary>
        /// The setter and Insert cast to BasicToken, so a plain TokenIDStringPair throws
        /// InvalidCastException.
        /// </summary>
        TokenIDStringPair IList<TokenIDStringPair>.this[int index] { get { return Lista[index]; } set { Lista[index] = (BasicToken)value; } }
        int IList<TokenIDStringPair>.IndexOf(TokenIDStringPair item) { return Lista.IndexOf(item as BasicToken); }
        void IList<TokenIDStringPair>.Insert(int index, TokenIDStringPair item) { Lista.Insert(index, (BasicToken)item); }
        void IList<TokenIDStringPair>.RemoveAt(int index) { Lista.RemoveAt(index); }
        void ICollection<TokenIDStringPair>.Add(TokenIDStringPair item) { Lista.Add((BasicToken)item); }
        void ICollection<TokenIDStringPair>.Clear() { Lista.Clear(); }
        bool ICollection<TokenIDStringPair>.Contains(TokenIDStringPair item) { return Lista.Contains(item as BasicToken); }
        void ICollection<TokenIDStringPair>.CopyTo(TokenIDStringPair[] array, int idx) { foreach (BasicToken t in Lista) array[idx++] = t; }
        bool ICollection<TokenIDStringPair>.Remove(TokenIDStringPair item) { return Lista.Remove(item as BasicToken); }
        int ICollection<TokenIDStringPair>.Count { get { return Lista.Count; } }
        bool ICollection<TokenIDStringPair>.IsReadOnly { get { return false; } }
        IEnumerator<TokenIDStringPair> IEnumerable<TokenIDStringPair>.GetEnumerator() { foreach (BasicToken t in Lista) yield return t; }
        IEnumerator IEnumerable.GetEnumerator() { return Lista.GetEnumerator(); }
        #endregion
    }

    public class STTokenizer
    {
        public enum TokStreamType { StandAlone = 0, Partial = 1 }
        /// <summary>
        /// Bit flags for TokenizerOptions. The parameterless constructor turns on both of them.
        /// </summary>
        public const int toCppComments = 1, toNestedComments = 2;

        public int TokenizerOptions { get; set; }

        public STTokenizer() : this(toCppComments | toNestedComments) { }
        public STTokenizer(int scannerFlags) { TokenizerOptions = scannerFlags; }

        public TokenList TokenizeSTStream(Stream source)
        {
            return TokenizeSTStream(new StreamReader(source, Encoding.Default).ReadToEnd().ToCharArray(), TokStreamType.StandAlone);
        }

        public TokenList TokenizeSTStream(char[] source, int mode)
        {
            // 0 maps to StandAlone and 1 to Partial.
            return TokenizeSTStream(source, (TokStreamType)mode);
        }

        public static void CalcLineOffset(string text, ref int line)
        {
            // Counts only '\n', so "\r\n" adds one line and a lone '\r' adds none. A null text
            // leaves line unchanged.
            if (text != null)
                foreach (char c in text)
                    if (c == '\n') line++;
        }

        /// <summary>
        /// Two-character operators are tried before single characters, so ":=" is not split into
        /// ":" and "=". ".." keeps range bounds apart.
        /// </summary>
        private static readonly string[] TwoCharOps = { ":=", "=>", "<=", ">=", "<>", "**", ".." };
        private const string OneCharOps = "+-*/<>=&():;,[].^#";

        // Unterminated comments and strings are invalid in a whole text, but allowed at the end of an editor fragment (Partial)
        public TokenList TokenizeSTStream(char[] s, TokStreamType mode)
        {
            TokenList res = new TokenList();
            // line counts the '\n' characters in all earlier tokens, giving each token its
            // zero-based starting line.
            int n = s.Length, i = 0, line = 0;
            bool cpp = (TokenizerOptions & toCppComments) != 0, nested = (TokenizerOptions & toNestedComments) != 0;
            while (i < n)
            {
                int st = i;
                char c = s[i];
                STTokenType t;
                if (char.IsWhiteSpace(c))
                {
                    while (i < n && char.IsWhiteSpace(s[i])) i++;
                    t = STTokenType.TypWinDispWhitespace;
                }
                else if (c == '(' && i + 1 < n && s[i + 1] == '*')
                {
                    // "(*$" opens a special directive. It is scanned with the same nesting rules
                    // as a comment.
                    t = i + 2 < n && s[i + 2] == '$' ? STTokenType.TypWinDispSpecialDirectives : STTokenType.TypWinDispComments;
                    int depth = 0;
                    bool closed = false;
                    while (i < n && !closed)
                    {
                        // Without nesting, an inner "(*" is plain text. For "(* a (* b *) c *)"
                        // the first "*)" closes the token and " c *)" is scanned as further
                        // tokens. With nesting, depth goes 1, 2, 1, 0 and the whole text is one
                        // comment.
                        if (s[i] == '(' && i + 1 < n && s[i + 1] == '*' && (depth == 0 || nested)) { depth++; i += 2; }
                        else if (s[i] == '*' && i + 1 < n && s[i + 1] == ')') { i += 2; closed = --depth == 0; }
                        else i++;
                    }
                    if (!closed && mode == TokStreamType.StandAlone) t = STTokenType.TypWinDispInvalid;
                }
                else if (cpp && c == '/' && i + 1 < n && s[i + 1] == '/')
                {
                    while (i < n && s[i] != '\r' && s[i] != '\n') i++;
                    t = STTokenType.TypWinDispComments;
                }
                else if (c == '\'' || c == '"')
                {
                    i++;
                    while (i < n && s[i] != c && s[i] != '\n') i += s[i] == '$' && i + 1 < n ? 2 : 1;
                    t = STTokenType.TypWinDispStrings;
                    if (i < n && s[i] == c) i++;
                    else if (mode == TokStreamType.StandAlone) t = STTokenType.TypWinDispInvalid;
                }
                else if (char.IsLetter(c) || c == '_')
                {
                    while (i < n && STCharConsts.IsWordChar(s[i])) i++;
                    string word = new string(s, st, i - st);
                    // A word directly followed by '#' is a typed literal such as INT#5. The
                    // uppercased word selects which extra characters ReadLiteralBody accepts.
                    if (i < n && s[i] == '#')
                    {
                        i = ReadLiteralBody(s, i + 1, word.ToUpperInvariant());
                        t = STTokenType.TypWinDispNumbers;
                    }
                    else
                        t = STCharConsts.IsKeyword(word) ? STTokenType.TypWinDispKeywords : STTokenType.TypWinDispIdentificators;
                }
                else if (char.IsDigit(c))
                {
                    while (i < n && (char.IsDigit(s[i]) || s[i] == '_')) i++;
                    // Based integer such as 16#FF. Only hex digits and '_' follow the '#'.
                    if (i < n && s[i] == '#')
                    {
                        i++;
                        while (i < n && (Uri.IsHexDigit(s[i]) || s[i] == '_')) i++;
                    }
                    else
                    {
                        // The dot is taken only when a digit follows, so "1..5" yields 1, "..", 5
                        // rather than a real number.
                        if (i + 1 < n && s[i] == '.' && char.IsDigit(s[i + 1]))
                        {
                            i++;
                            while (i < n && (char.IsDigit(s[i]) || s[i] == '_')) i++;
                        }
                        // An exponent needs a digit after 'e' or after its sign. In "1e" the 'e'
                        // is left for the next token.
                        if (i + 1 < n && (s[i] == 'e' || s[i] == 'E') && (char.IsDigit(s[i + 1]) || ((s[i + 1] == '+' || s[i + 1] == '-') && i + 2 < n && char.IsDigit(s[i + 2]))))
                        {
                            i += 2;
                            while (i < n && char.IsDigit(s[i])) i++;
                        }
                    }
                    t = STTokenType.TypWinDispNumbers;
                }
                else if (c == '%' && i + 1 < n && char.IsLetter(s[i + 1]))
                {
                    i++;
                    while (i < n && (char.IsLetterOrDigit(s[i]) || (s[i] == '.' && i + 1 < n && char.IsDigit(s[i + 1])))) i++;
                    t = STTokenType.TypWinDispDirectAddress;
                }
                else
                {
                    t = STTokenType.TypWinDispOperators;
                    if (i + 1 < n && Array.IndexOf(TwoCharOps, new string(s, i, 2)) >= 0) i += 2;
                    else
                    {
                        // An unknown character becomes a one-character invalid token, so scanning
                        // always moves on.
                        if (OneCharOps.IndexOf(c) < 0) t = STTokenType.TypWinDispInvalid;
                        i++;
                    }
                }
                // Pozycja is the character offset of the token's first character in the whole
                // array.
                BasicToken tk = new BasicToken(new string(s, st, i - st), t, st);
                tk.Linia = line;
                CalcLineOffset(tk.Tekst, ref line);
                res.Lista.Add(tk);
            }
            return res;
        }

        private static int ReadLiteralBody(char[] s, int i, string prefix)
        {
            int n = s.Length;
            // Date and time prefixes let ':' and '-' stay inside the value.
            bool date = Array.IndexOf(new[] { "D", "DATE", "DT", "DATE_AND_TIME", "TOD", "TIME_OF_DAY" }, prefix) >= 0;
            bool real = prefix == "REAL" || prefix == "LREAL";
            if (i < n && (s[i] == '-' || s[i] == '+')) i++;
            int j = i;
            while (j < n && char.IsDigit(s[j])) j++;
            // A leading "digits#" is a base and is skipped. For INT#16#FF the scan resumes at
            // "FF".
            if (j > i && j < n && s[j] == '#')
                i = j + 1;
            while (i < n)
            {
                char c = s[i];
                if (STCharConsts.IsWordChar(c) || (c == '.' && i + 1 < n && char.IsDigit(s[i + 1])) || (date && (c == ':' || c == '-')) ||
                    (real && (c == '+' || c == '-') && (s[i - 1] == 'e' || s[i - 1] == 'E')))
                    i++;
                else
                    break;
            }
            return i;
        }
    }

    public static class STCharConsts
    {
        public static readonly string[] STKeyWords = {
            "PROGRAM", "END_PROGRAM", "FUNCTION", "END_FUNCTION", "FUNCTION_BLOCK", "END_FUNCTION_BLOCK",
            "VAR", "VAR_INPUT", "VAR_OUTPUT", "VAR_IN_OUT", "VAR_GLOBAL", "VAR_EXTERNAL", "VAR_TEMP", "END_VAR",
            "CONSTANT", "RETAIN", "NON_RETAIN", "AT", "TYPE", "END_TYPE", "STRUCT", "END_STRUCT", "ARRAY", "OF",
            "IF", "THEN", "ELSIF", "ELSE", "END_IF", "CASE", "END_CASE", "FOR", "TO", "BY", "DO", "END_FOR",
            "WHILE", "END_WHILE", "REPEAT", "UNTIL", "END_REPEAT", "EXIT", "RETURN",
            "AND", "OR", "XOR", "NOT", "MOD", "TRUE", "FALSE" };

        public static readonly string[] STOperators = {
            ":=", "=>", "+", "-", "*", "/", "**", "MOD", "=", "<>", "<", ">", "<=", ">=", "AND", "&", "OR", "XOR", "NOT" };

        /// <summary>
        /// Case-insensitive, so IsKeyword accepts any letter case.
        /// </summary>
        private static readonly HashSet<string> KeywordSet = new HashSet<string>(STKeyWords, StringComparer.OrdinalIgnoreCase);

        public static bool IsKeyword(string word) { return KeywordSet.Contains(word); }

        public static bool IsWordChar(char c) { return char.IsLetterOrDigit(c) || c == '_'; }

        public static bool ReadAheadChars(char c) { return IsWordChar(c) || c == '#' || c == '.'; }
    }
}
