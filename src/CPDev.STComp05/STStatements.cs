/*
 * Recursive-descent parser for Structured Text POU bodies and expressions. It builds a typed tree
 * of STStmt and STExpr nodes and reports syntax and type errors into the error list, recovering so
 * that parsing can continue. ParsePouBody drives ParseStatements, which dispatches on the leading
 * token to IF, CASE, FOR, WHILE/REPEAT, EXIT/RETURN, calls or assignments; expressions descend
 * from ParseBin's precedence table through ParseUnary to ParsePrimary. Shared state lives in
 * ParserArguments: the token cursor, the body end, the current POU, the loop depth and a stack of
 * CASE items, which ParsePouBody sets and then resets. Compatible, Wider and MakeBinary type the
 * nodes, while EvalConst, ParseLiteral and ParseDuration fold constants and literals.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace CPDev.STComp05
{
    /// <summary>
    /// Line is the source line. Type may be null when an earlier error left it unknown, and most
    /// checks then stay silent. IsLiteral marks values built only from untyped literals, which get
    /// leniency in Compatible and Wider.
    /// </summary>
    public abstract class STExpr { public int Line; public STAbstractType Type; public bool IsLiteral; }
    /// <summary>
    /// Value holds a long for integers, booleans, enumeration positions and time or date
    /// milliseconds, a double for reals, and a string for string literals.
    /// </summary>
    public class STLiteral : STExpr { public object Value; }
    /// <summary>
    /// One step of a variable path: a member (Member), a subscript (Index with its Array type), or
    /// a bit (Bit). Bit stays -1 for the member and subscript kinds.
    /// </summary>
    public class STAccess { public STVariable Member; public List<STExpr> Index; public STArrayType Array; public int Bit = -1; }
    /// <summary>
    /// Path lists the steps in source order, and Type is the type reached after the last step.
    /// </summary>
    public class STVarRef : STExpr { public STVariable Root; public List<STAccess> Path = new List<STAccess>(); }
    public class STUnary : STExpr { public string Op; public STExpr A; }
    public class STBinary : STExpr { public string Op; public STExpr A, B; }
    public class STArrayInit : STExpr { public List<STExpr> Items = new List<STExpr>(); }
    public class STStructInit : STExpr { public Dictionary<STVariable, STExpr> Items = new Dictionary<STVariable, STExpr>(); }
    /// <summary>
    /// IsOutput marks a "=&gt;" binding. Param is null for standard functions and for positional
    /// arguments past the last input.
    /// </summary>
    public class STArg { public STVariable Param; public STExpr Value; public bool IsOutput; }
    /// <summary>
    /// Target is the called function or function block type; Instance is set only for function
    /// block calls.
    /// </summary>
    public class STCallExpr : STExpr { public STIdentifier Target; public STVarRef Instance; public List<STArg> Args = new List<STArg>(); }

    public abstract class STStmt { public int Line; }
    public class STAssign : STStmt { public STVarRef Target; public STExpr Value; }
    public class STCallStmt : STStmt { public STCallExpr Call; }
    /// <summary>
    /// Conds[i] guards Blocks[i], and a condition may be null when it failed to parse. Else is null
    /// when there is no ELSE.
    /// </summary>
    public class STIf : STStmt { public List<STExpr> Conds = new List<STExpr>(); public List<List<STStmt>> Blocks = new List<List<STStmt>>(); public List<STStmt> Else; }
    /// <summary>
    /// Each range is a two-element {lo, hi} array, with lo equal to hi for a single label.
    /// </summary>
    public class STCaseBranch { public List<long[]> Ranges = new List<long[]>(); public List<STStmt> Body; }
    public class STCase : STStmt { public STExpr Selector; public List<STCaseBranch> Branches = new List<STCaseBranch>(); public List<STStmt> Else; }
    /// <summary>
    /// By is null when no BY clause was written.
    /// </summary>
    public class STFor : STStmt { public STVarRef Var; public STExpr From, To, By; public List<STStmt> Body; }
    /// <summary>
    /// When IsRepeat is set, Cond is tested after the body and may be null if UNTIL was missing;
    /// otherwise this is a WHILE loop.
    /// </summary>
    public class STLoop : STStmt { public STExpr Cond; public List<STStmt> Body; public bool IsRepeat; }
    /// <summary>
    /// When IsReturn is false, the jump is EXIT.
    /// </summary>
    public class STJump : STStmt { public bool IsReturn; }

    public partial class STParser
    {
        /// <summary>
        /// Any of these stops ParseStatements and SkipStatement regardless of which block is open.
        /// A stray END_FOR inside an IF therefore ends the IF's list, and CloseBlock reports the
        /// mismatch.
        /// </summary>
        private static readonly string[] BlockEnds = { "END_IF", "ELSIF", "ELSE", "END_CASE", "END_FOR", "END_WHILE", "UNTIL", "END_REPEAT" };
        /// <summary>
        /// Operators are grouped by precedence, lowest first. ParseBin at level i takes its
        /// operands from level i+1, so "**" binds tightest and OR loosest. Every level is
        /// left-associative, so a ** b ** c groups as (a ** b) ** c.
        /// </summary>
        private static readonly string[][] BinOps = { new[] { "OR" }, new[] { "XOR" }, new[] { "AND", "&" }, new[] { "=", "<>" }, new[] { "<", ">", "<=", ">=" }, new[] { "+", "-" }, new[] { "*", "/", "MOD" }, new[] { "**" } };

        /// <summary>
        /// BodyLimit is the token index where the current POU's body ends; outside a body it is
        /// int.MaxValue.
        /// </summary>
        private static bool AtBodyEnd(ParserArguments a) { return a.Tokens.AtEnd || a.Tokens.nit >= a.BodyLimit; }

        /// <summary>
        /// Follows alias chains to the underlying type; null passes through unchanged.
        /// </summary>
        private static STAbstractType Base(STAbstractType t)
        {
            while (t is STAliasDef) t = ((STAliasDef)t).BaseType;
            return t;
        }

        /// <summary>
        /// Standard types are registered under the "$DEFAULT." prefix. The result is null when the
        /// name is missing or does not denote a type.
        /// </summary>
        private static STAbstractType StdType(ParserArguments a, string name) { return a.GlobalRoot.Find("$DEFAULT." + name) as STAbstractType; }

        /// <summary>
        /// Anonymous types (those whose names start with "$ANON.") print as ARRAY when they are
        /// arrays and as STRING otherwise; null prints as "?".
        /// </summary>
        private static string TypeName(STAbstractType t) { return t == null ? "?" : !t.PNazwa.StartsWith("$ANON.") ? t.Nazwa : t is STArrayType ? "ARRAY" : "STRING"; }

        /// <summary>
        /// Moves the cursor to the body start. When ParseStatements stops on a token it cannot
        /// place, such as a stray END_IF, the outer loop reports it and skips one token, so each
        /// pass advances.
        /// </summary>
        private void ParsePouBody(ParserArguments a, STPouDef p)
        {
            TokenList tl = a.Tokens;
            tl.nit = p.BodyStart;
            a.BodyLimit = p.BodyEnd;
            a.CurrentPou = p;
            a.LoopDepth = 0;
            try
            {
                while (tl.nit < p.BodyEnd && !tl.AtEnd)
                {
                    p.Code.AddRange(ParseStatements(a, false));
                    if (tl.nit < p.BodyEnd && !tl.AtEnd)
                    {
                        Error(a, "Unexpected '{0}'", tl.it.Tekst);
                        tl.NextTo();
                    }
                }
            }
            finally
            {
                // These resets run even when an exception such as MaximumErrorsReachedException
                // escapes. They clear the POU context and park the cursor at the end of the token
                // list, so nothing resumes inside the body.
                a.CurrentPou = null;
                a.BodyLimit = int.MaxValue;
                tl.nit = tl.Lista.Count;
            }
        }

        /// <summary>
        /// Stops at the end of the body, at one of the caller's terminators, at any block-ending
        /// keyword, or, inside CASE, at the next branch label. Null results from empty statements
        /// and recovered errors are dropped.
        /// </summary>
        private List<STStmt> ParseStatements(ParserArguments a, bool inCase, params string[] terms)
        {
            List<STStmt> res = new List<STStmt>();
            while (!AtBodyEnd(a) && !IsOneOf(a.Tokens.it, terms) && !IsOneOf(a.Tokens.it, BlockEnds) && !(inCase && CaseLabelAhead(a)))
            {
                STStmt s = ParseStatement(a);
                if (s != null) res.Add(s);
            }
            return res;
        }

        /// <summary>
        /// Error recovery: advances to the next ";", to a block-ending keyword or to a
        /// statement-starting keyword. It consumes only a ";", so a following IF or END_IF is left
        /// for the caller.
        /// </summary>
        private void SkipStatement(ParserArguments a)
        {
            TokenList tl = a.Tokens;
            while (!AtBodyEnd(a) && !tl.it.Is(";") && !IsOneOf(tl.it, BlockEnds) && !IsOneOf(tl.it, "IF", "CASE", "FOR", "WHILE", "REPEAT", "EXIT", "RETURN"))
                tl.NextTo();
            Accept(a, ";");
        }

        /// <summary>
        /// Looks ahead without moving the cursor. A number or identifier followed by ":", "," or
        /// ".." starts a new branch; a leading "-" shifts the test by one token. For example, at
        /// "-3 :" it checks "3" and then ":".
        /// </summary>
        private bool CaseLabelAhead(ParserArguments a)
        {
            TokenList tl = a.Tokens;
            int i = tl.nit + (tl.it.Is("-") ? 1 : 0);
            BasicToken t = tl.GetSafeListItem(i), n = tl.GetSafeListItem(i + 1);
            return t != null && n != null && (t.Typ == STTokenType.TypWinDispNumbers || IsIdent(t)) && (n.Is(":") || n.Is(",") || n.Is(".."));
        }

        /// <summary>
        /// Resolution order is: members of the current POU, then the POU's own name
        /// (case-insensitive) standing for its result variable, then the global scope under the
        /// current prefix.
        /// </summary>
        private STIdentifier Lookup(ParserArguments a, string name)
        {
            STPouDef p = a.CurrentPou;
            if (p != null)
            {
                STVariable m = p.FindMember(name);
                if (m != null) return m;
                if (p.ResultVar != null && string.Equals(p.Nazwa, name, StringComparison.OrdinalIgnoreCase)) return p.ResultVar;
            }
            return a.GlobalRoot.Resolve(name, a.CurrentPrefix);
        }

        private STStmt ParseStatement(ParserArguments a)
        {
            TokenList tl = a.Tokens;
            BasicToken tk = tl.it;
            int line = tk.Linia;
            // An empty statement yields null, which ParseStatements drops.
            if (Accept(a, ";"))
                return null;
            // Special directives are consumed and produce no node.
            if (tk.Typ == STTokenType.TypWinDispSpecialDirectives)
            {
                tl.NextTo();
                return null;
            }
            switch (tk.Tekst.ToUpperInvariant())
            {
                case "IF": return ParseIf(a);
                case "CASE": return ParseCase(a);
                case "FOR": return ParseFor(a);
                case "WHILE":
                case "REPEAT": return ParseLoop(a);
                case "EXIT":
                case "RETURN":
                    tl.NextTo();
                    // RETURN is allowed anywhere, but EXIT needs at least one enclosing loop body.
                    if (tk.Is("EXIT") && a.LoopDepth == 0)
                        Err(a).ReportError(line, "EXIT outside of a loop");
                    Expect(a, ";");
                    // tk still refers to the keyword, because it was captured before NextTo.
                    return new STJump { Line = line, IsReturn = tk.Is("RETURN") };
            }
            // Only identifiers and direct addresses can start an assignment or a call.
            if (!IsIdent(tk) && tk.Typ != STTokenType.TypWinDispDirectAddress)
            {
                Error(a, "Statement expected but '{0}' found", tk.Tekst);
                tl.NextTo();
                SkipStatement(a);
                return null;
            }
            tl.NextTo();
            // "name(" is a call. Otherwise the name starts a variable path, and a path followed by
            // "(" whose type is a POU is a call on a member instance, as in a.fb(...).
            bool isCall = tl.it.Is("(");
            STVarRef target = isCall ? null : IsIdent(tk) ? ParseVarRef(a, tk) : DirectRef(a, tk);
            if (isCall || (target != null && tl.it.Is("(") && target.Type is STPouDef))
            {
                STCallExpr call = ParseCall(a, tk, true, target);
                if (call == null)
                {
                    SkipStatement(a);
                    return null;
                }
                Expect(a, ";");
                return new STCallStmt { Line = line, Call = call };
            }
            // A null target means ParseVarRef or DirectRef has already reported the problem.
            if (target == null)
            {
                SkipStatement(a);
                return null;
            }
            if (!Expect(a, ":="))
            {
                SkipStatement(a);
                return null;
            }
            // The constant flag is checked on the root variable, so assigning to a member of a
            // constant structure is rejected too. Parsing continues so the value is still checked.
            if ((target.Root.VarVisibility & STVariable.vvConstant) != 0)
                Err(a).ReportError(line, string.Format("Cannot assign to constant '{0}'", target.Root.Nazwa));
            STExpr val = ParseExpr(a);
            if (val == null)
            {
                SkipStatement(a);
                return null;
            }
            // A type mismatch is reported, but the assignment node is still built.
            CheckAssignable(a, target.Type, val, line);
            Expect(a, ";");
            return new STAssign { Line = line, Target = target, Value = val };
        }

        /// <summary>
        /// When the end keyword is missing, nothing is consumed and ReportError's false is
        /// returned. The message uses the opening statement's line. A trailing ";" is optional.
        /// </summary>
        private bool CloseBlock(ParserArguments a, string end, string start, int line)
        {
            if (!Accept(a, end))
                return Err(a).ReportError(line, string.Format("'{0}' expected to close {1} (found '{2}')", end, start, a.Tokens.AtEnd ? "end of text" : a.Tokens.it.Tekst));
            Accept(a, ";");
            return true;
        }

        private void CheckBool(ParserArguments a, STExpr e)
        {
            // A null expression or one of unknown type passes silently, because its error has
            // already been reported; aliases of BOOL pass through Base.
            STElementaryType t = Base(e == null ? null : e.Type) as STElementaryType;
            if (e != null && e.Type != null && (t == null || t.Kind != STElemKind.Bool))
                Err(a).ReportError(e.Line, string.Format("BOOL expression expected, found {0}", TypeName(e.Type)));
        }

        private STStmt ParseIf(ParserArguments a)
        {
            int line = a.Tokens.it.Linia;
            STIf s = new STIf { Line = line };
            // Each pass consumes IF or ELSIF, so Conds and Blocks stay index-aligned.
            do
            {
                a.Tokens.NextTo();
                STExpr c = ParseExpr(a);
                CheckBool(a, c);
                s.Conds.Add(c);
                Expect(a, "THEN");
                s.Blocks.Add(ParseStatements(a, false, "ELSIF", "ELSE", "END_IF"));
            } while (a.Tokens.it.Is("ELSIF"));
            if (Accept(a, "ELSE"))
                s.Else = ParseStatements(a, false, "END_IF");
            CloseBlock(a, "END_IF", "IF", line);
            return s;
        }

        /// <summary>
        /// For an enumeration selector, a value name maps to its zero-based position in Values;
        /// with values (RED, GREEN, BLUE), GREEN gives 1. Other labels go through ParseUnary, so a
        /// binary operator is allowed only inside parentheses. The label must fold with EvalConst;
        /// otherwise an error is reported and 0 is returned.
        /// </summary>
        private long CaseLabel(ParserArguments a, STAbstractType selType)
        {
            TokenList tl = a.Tokens;
            BasicToken tk = tl.it;
            STEnumDef en = Base(selType) as STEnumDef;
            if (en != null && IsIdent(tk) && en.Values.FindIndex(v => v.Equals(tk.Tekst, StringComparison.OrdinalIgnoreCase)) >= 0)
            {
                tl.NextTo();
                return en.Values.FindIndex(v => v.Equals(tk.Tekst, StringComparison.OrdinalIgnoreCase));
            }
            STExpr e = ParseUnary(a);
            long v;
            if (e == null || !EvalConst(e, out v))
            {
                Err(a).ReportError(tk.Linia, string.Format("CASE label expected but '{0}' found", tk.Tekst));
                // When nothing parsed, one token is skipped so the branch loop still advances. A
                // parsed but non-constant expression has already consumed its tokens.
                if (e == null) tl.NextTo();
                return 0;
            }
            return v;
        }

        /// <summary>
        /// Branches are read until ELSE, END_CASE, another block end or a top-level token. Each
        /// branch is one or more comma-separated labels or ranges, then ":" and statements.
        /// </summary>
        private STStmt ParseCase(ParserArguments a)
        {
            TokenList tl = a.Tokens;
            STCase s = new STCase { Line = tl.it.Linia };
            tl.NextTo();
            s.Selector = ParseExpr(a);
            STAbstractType st = s.Selector == null ? null : Base(s.Selector.Type);
            // The selector must be an integer or an enumeration; when its type is unknown, the
            // check is skipped.
            if (st != null && !(st is STEnumDef) && !(st is STElementaryType && ((STElementaryType)st).IsInteger))
                Err(a).ReportError(s.Line, string.Format("CASE selector must be an integer or enumeration, found {0}", TypeName(st)));
            Expect(a, "OF");
            CaseSTLangItem item = new CaseSTLangItem { SelectorType = st };
            // A stack keeps the label sets of nested CASE statements apart. The item is popped
            // before ELSE, so ELSE statements are not inside its label scope.
            a.CaseItems.Push(item);
            while (!AtBodyEnd(a) && !IsOneOf(tl.it, BlockEnds) && !IsTopLevel(tl.it))
            {
                STCaseBranch br = new STCaseBranch();
                do
                {
                    int line = tl.it.Linia;
                    // "lo..hi" gives a range, and a single label gives lo equal to hi.
                    long lo = CaseLabel(a, st), hi = Accept(a, "..") ? CaseLabel(a, st) : lo;
                    // Closed ranges overlap when lo <= r[1] and hi >= r[0]. After 1..5, the label
                    // 4 is reported as a duplicate but 6 is not. Earlier labels of the same branch
                    // count as well.
                    if (item.Ranges.Any(r => lo <= r[1] && hi >= r[0]))
                        Err(a).ReportError(line, string.Format("Duplicate CASE label {0}", lo));
                    item.Ranges.Add(new[] { lo, hi });
                    br.Ranges.Add(new[] { lo, hi });
                } while (Accept(a, ","));
                // When ":" is missing, the rest of that statement is skipped before the branch
                // body is read.
                if (!Expect(a, ":"))
                    SkipStatement(a);
                // Passing inCase makes the body stop at the next branch label.
                br.Body = ParseStatements(a, true, "ELSE", "END_CASE");
                s.Branches.Add(br);
            }
            a.CaseItems.Pop();
            if (Accept(a, "ELSE"))
                s.Else = ParseStatements(a, false, "END_CASE");
            CloseBlock(a, "END_CASE", "CASE", s.Line);
            return s;
        }

        /// <summary>
        /// Only the loop variable is type-checked here; From, To and By are parsed without checks.
        /// </summary>
        private STStmt ParseFor(ParserArguments a)
        {
            TokenList tl = a.Tokens;
            STFor s = new STFor { Line = tl.it.Linia };
            tl.NextTo();
            BasicToken v = tl.it;
            if (IsIdent(v))
            {
                tl.NextTo();
                s.Var = ParseVarRef(a, v);
                // A variable of unknown type skips the integer check.
                STElementaryType vt = s.Var == null ? null : Base(s.Var.Type) as STElementaryType;
                if (s.Var != null && s.Var.Type != null && (vt == null || !vt.IsInteger))
                    Err(a).ReportError(s.Line, string.Format("FOR variable '{0}' must be of an integer type", v.Tekst));
            }
            else
                Error(a, "FOR variable expected but '{0}' found", v.Tekst);
            Expect(a, ":=");
            s.From = ParseExpr(a);
            Expect(a, "TO");
            s.To = ParseExpr(a);
            if (Accept(a, "BY"))
                s.By = ParseExpr(a);
            Expect(a, "DO");
            // The depth rises only around the body, so EXIT in a FOR header expression is still
            // rejected.
            a.LoopDepth++;
            s.Body = ParseStatements(a, false, "END_FOR");
            a.LoopDepth--;
            CloseBlock(a, "END_FOR", "FOR", s.Line);
            return s;
        }

        private STStmt ParseLoop(ParserArguments a)
        {
            TokenList tl = a.Tokens;
            STLoop s = new STLoop { Line = tl.it.Linia, IsRepeat = tl.it.Is("REPEAT") };
            tl.NextTo();
            // WHILE parses its condition before DO, while REPEAT reads its condition after UNTIL.
            if (!s.IsRepeat)
            {
                CheckBool(a, s.Cond = ParseExpr(a));
                Expect(a, "DO");
            }
            a.LoopDepth++;
            // For REPEAT the body ends at UNTIL; for WHILE it ends at END_WHILE.
            s.Body = ParseStatements(a, false, s.IsRepeat ? "UNTIL" : "END_WHILE");
            a.LoopDepth--;
            if (s.IsRepeat)
            {
                // Without UNTIL, Cond stays null.
                if (!Accept(a, "UNTIL"))
                    Err(a).ReportError(s.Line, "'UNTIL' expected to close REPEAT");
                else
                    CheckBool(a, s.Cond = ParseExpr(a));
            }
            CloseBlock(a, s.IsRepeat ? "END_REPEAT" : "END_WHILE", s.IsRepeat ? "REPEAT" : "WHILE", s.Line);
            return s;
        }

        /// <summary>
        /// The name must resolve to a variable. Anything else is reported, and null is returned
        /// without consuming more tokens.
        /// </summary>
        private STVarRef ParseVarRef(ParserArguments a, BasicToken name)
        {
            STIdentifier id = Lookup(a, name.Tekst);
            STVariable v = id as STVariable;
            if (v == null)
            {
                Err(a).ReportError(name.Linia, id == null ? string.Format("Undeclared identifier '{0}'", name.Tekst) : string.Format("'{0}' is not a variable", name.Tekst));
                return null;
            }
            return ParseVarRefRest(a, v, name.Linia);
        }

        /// <summary>
        /// Loops over "." and "[" suffixes, updating r.Type to the type reached so far, and returns
        /// at the first token that is neither. For s.arr[2].5 with arr an ARRAY OF WORD, the steps
        /// go member to array, subscript to WORD, then bit to BOOL. Any failure returns null.
        /// </summary>
        private STVarRef ParseVarRefRest(ParserArguments a, STVariable root, int line)
        {
            TokenList tl = a.Tokens;
            STVarRef r = new STVarRef { Root = root, Type = root.VarType, Line = line };
            for (; ; )
            {
                if (Accept(a, "."))
                {
                    BasicToken m = tl.it;
                    STElementaryType et = Base(r.Type) as STElementaryType;
                    // A number after "." on an integer type selects a bit. The valid range is 0 to
                    // 8 × size − 1; for a 2-byte value that is 0..15.
                    if (m.Typ == STTokenType.TypWinDispNumbers && et != null && et.IsInteger)
                    {
                        int bit = STUtils.TryParseInteger(m.Tekst);
                        // An out-of-range bit is reported but still recorded.
                        if (bit < 0 || bit >= et.fAllocSize * 8)
                            Err(a).ReportError(m.Linia, string.Format("Bit {0} out of range", m.Tekst));
                        tl.NextTo();
                        r.Path.Add(new STAccess { Bit = bit });
                        r.Type = StdType(a, "BOOL");
                        continue;
                    }
                    if (!IsIdent(m))
                    {
                        Error(a, "Member name expected but '{0}' found", m.Tekst);
                        return null;
                    }
                    tl.NextTo();
                    STStructType st = Base(r.Type) as STStructType;
                    // Members of a function block instance come from its POU type itself.
                    STPouDef fb = r.Type as STPouDef;
                    STVariable mv = st != null ? st.FindMember(m.Tekst) : fb != null ? fb.FindMember(m.Tekst) : null;
                    if (mv == null)
                    {
                        // When the type is already unknown, null is returned without a second
                        // message.
                        if (r.Type != null)
                            Err(a).ReportError(m.Linia, string.Format("'{0}' is not a member of '{1}'", m.Tekst, TypeName(r.Type)));
                        return null;
                    }
                    r.Path.Add(new STAccess { Member = mv });
                    r.Type = mv.VarType;
                }
                else if (tl.it.Is("["))
                {
                    STArrayType arr = Base(r.Type) as STArrayType;
                    if (arr == null)
                    {
                        Error(a, "'{0}' is not an array", root.Nazwa);
                        return null;
                    }
                    tl.NextTo();
                    List<STExpr> idx = new List<STExpr>();
                    do
                    {
                        STExpr e = ParseExpr(a);
                        if (e == null) return null;
                        STElementaryType it = Base(e.Type) as STElementaryType;
                        if (e.Type != null && (it == null || !it.IsInteger))
                            Err(a).ReportError(e.Line, "Array index must be an integer");
                        idx.Add(e);
                    } while (Accept(a, ","));
                    Expect(a, "]");
                    // The number of subscripts must equal the number of declared dimensions;
                    // ARRAY[1..3, 1..4] needs two. A mismatch is reported, but the step is still
                    // added.
                    if (idx.Count != arr.Levels.Count)
                        Err(a).ReportError(line, string.Format("Array '{0}' needs {1} index(es)", root.Nazwa, arr.Levels.Count));
                    r.Path.Add(new STAccess { Index = idx, Array = arr });
                    // After a subscript, the type becomes the element type.
                    r.Type = arr.TypeOf;
                }
                else
                    return r;
            }
        }

        /// <summary>
        /// On entry the cursor is on "(". There are three accepted callee kinds: a function block
        /// instance (statement only, with named parameters), a user function, or a standard
        /// function. Anything else is reported, and the argument list is skipped.
        /// </summary>
        private STCallExpr ParseCall(ParserArguments a, BasicToken name, bool isStatement, STVarRef instance = null)
        {
            TokenList tl = a.Tokens;
            // For a.b.fb(...), the caller has already parsed the instance path, so its root is
            // used; otherwise the name is looked up.
            STIdentifier id = instance != null ? instance.Root : Lookup(a, name.Tekst);
            STCallExpr call = new STCallExpr { Line = name.Linia };
            STVariable inst = id as STVariable;
            STPouDef pou = id as STPouDef;
            STAbstractType instType = instance != null ? instance.Type : inst != null ? inst.VarType : null;
            if (inst != null && instType is STPouDef && instType.TypeCat == STTypeCat.tcFunctionBlock)
            {
                if (!isStatement)
                    Err(a).ReportError(name.Linia, string.Format("Function block instance '{0}' cannot be called in an expression", name.Tekst));
                pou = (STPouDef)instType;
                // Without a prebuilt path, the instance reference is the variable itself.
                call.Instance = instance ?? new STVarRef { Root = inst, Type = pou, Line = name.Linia };
            }
            else if (!(pou != null && pou.TypeCat == STTypeCat.tcUserFunction) && !(id is STStdFunction))
            {
                Err(a).ReportError(name.Linia, id == null ? string.Format("Unknown function '{0}'", name.Tekst) : string.Format("'{0}' is not a function or function block instance", name.Tekst));
                // Skips the balanced parentheses, counting nesting depth, and stops early at ";"
                // or at the body end, so the caller can resynchronise with SkipStatement.
                int depth = 0;
                do
                {
                    depth += tl.it.Is("(") ? 1 : tl.it.Is(")") ? -1 : 0;
                    tl.NextTo();
                } while (depth > 0 && !AtBodyEnd(a) && !tl.it.Is(";"));
                return null;
            }
            call.Target = pou ?? id;
            tl.NextTo();
            // Input and in-out parameters, in the order Params returns them; null for standard
            // functions.
            List<STVariable> inputs = pou == null ? null : pou.Params(STVariable.vvInpFunPar | STVariable.vvInOutFunPar).ToList();
            int positional = 0;
            if (!tl.it.Is(")"))
                do
                {
                    BasicToken at = tl.it, nx = tl.GetSafeListItem(tl.nit + 1);
                    STArg arg = new STArg();
                    // "name := value" passes an input and "name => var" receives an output. A
                    // two-token lookahead decides this before the name is consumed.
                    if (IsIdent(at) && nx != null && (nx.Is(":=") || nx.Is("=>")))
                    {
                        arg.IsOutput = nx.Is("=>");
                        // Skips the parameter name and its ":=" or "=>".
                        tl.nit += 2;
                        arg.Param = pou == null ? null : pou.FindMember(at.Tekst);
                        // An output binding must name an output parameter; ":=" must name an input
                        // or in-out parameter.
                        int need = arg.IsOutput ? STVariable.vvOutFunPar : STVariable.vvInpFunPar | STVariable.vvInOutFunPar;
                        if (pou != null && (arg.Param == null || (arg.Param.VarVisibility & need) == 0))
                            Err(a).ReportError(at.Linia, string.Format("'{0}' is not {1} parameter of '{2}'", at.Tekst, arg.IsOutput ? "an output" : "an input", pou.Nazwa));
                        if (arg.IsOutput)
                        {
                            // An output target must be a variable path; Lista[nit++] consumes its
                            // first name token.
                            arg.Value = IsIdent(tl.it) ? ParseVarRef(a, tl.Lista[tl.nit++]) : null;
                            if (arg.Value == null) Error(a, "Variable expected after '=>'");
                        }
                        else
                            arg.Value = ParseExpr(a);
                    }
                    else
                    {
                        // Positional arguments are rejected for function block calls. For user
                        // functions they bind by position, so the second positional argument maps
                        // to inputs[1]. For standard functions they are only counted.
                        if (call.Instance != null)
                            Err(a).ReportError(at.Linia, string.Format("Parameters of function block '{0}' must be named", pou.Nazwa));
                        else if (inputs != null)
                        {
                            if (positional < inputs.Count) arg.Param = inputs[positional];
                            else Err(a).ReportError(at.Linia, string.Format("Too many parameters for '{0}'", pou.Nazwa));
                        }
                        positional++;
                        arg.Value = ParseExpr(a);
                    }
                    // An argument that fails to parse abandons the whole call.
                    if (arg.Value == null)
                        return null;
                    if (arg.Param != null)
                    {
                        // For outputs the direction is reversed: the parameter's value flows into
                        // the caller's variable, so that variable's type is the assignment target.
                        if (arg.IsOutput)
                            CheckAssignable(a, arg.Value.Type, new STVarRef { Root = arg.Param, Type = arg.Param.VarType }, arg.Value.Line);
                        else
                            CheckAssignable(a, arg.Param.VarType, arg.Value, arg.Value.Line);
                        // An IN_OUT parameter needs a variable reference, not a computed
                        // expression.
                        if ((arg.Param.VarVisibility & STVariable.vvInOutFunPar) != 0 && !(arg.Value is STVarRef))
                            Err(a).ReportError(arg.Value.Line, string.Format("IN_OUT parameter '{0}' needs a variable", arg.Param.Nazwa));
                    }
                    call.Args.Add(arg);
                } while (Accept(a, ","));
            Expect(a, ")");
            // Unless cfFBInputsNotMandatory is set, each function block input that is neither
            // optional nor bound by name produces a warning, not an error.
            if (call.Instance != null && (a.OtherFlags & cfFBInputsNotMandatory) == 0)
                foreach (STVariable m in inputs.Where(m => (m.VarVisibility & STVariable.vvOptionalInputParam) == 0 && !call.Args.Any(g => g.Param == m)))
                    Err(a).ReportWarning(name.Linia, string.Format("Input '{0}' of function block '{1}' is not assigned", m.Nazwa, name.Tekst));
            // Standard functions take their type from their arguments or from their declared
            // result. User functions use their return type, and function block calls leave Type
            // null because they yield no value.
            STStdFunction sf = call.Target as STStdFunction;
            if (sf != null)
            {
                // The argument count must lie between MinArgs and MaxArgs, and no argument may be
                // an output binding.
                if (call.Args.Count < sf.MinArgs || call.Args.Count > sf.MaxArgs || call.Args.Any(g => g.IsOutput))
                    Err(a).ReportError(name.Linia, string.Format("Function '{0}' expects {1} to {2} input parameters", sf.Nazwa, sf.MinArgs, sf.MaxArgs));
                // For SEL, MUX and LIMIT, the first argument is left out of result typing.
                int first = sf.Nazwa == "SEL" || sf.Nazwa == "MUX" || sf.Nazwa == "LIMIT" ? 1 : 0;
                if (sf.ResultFromArgs && call.Args.Count > first)
                {
                    // The result type is the widest remaining argument according to Wider. For an
                    // INT variable and the untyped literal 2.5, the non-literal wins, so the
                    // result is INT.
                    call.Type = call.Args.Skip(first).Select(g => g.Value).Aggregate((x, y) => Wider(x, y)).Type;
                    // The call counts as literal only when every remaining argument is literal.
                    call.IsLiteral = call.Args.Skip(first).All(g => g.Value.IsLiteral);
                }
                else
                    call.Type = sf.Result;
            }
            else if (call.Instance == null)
                call.Type = pou.ReturnType;
            return call;
        }

        /// <summary>
        /// Starts at level 0, the lowest precedence (OR).
        /// </summary>
        private STExpr ParseExpr(ParserArguments a) { return ParseBin(a, 0); }

        /// <summary>
        /// For a + b * c, the "+" level parses a, sees "+", and then parses its right side at the
        /// "*" level, which takes b * c; the result is a + (b * c). A null right operand aborts the
        /// whole expression.
        /// </summary>
        private STExpr ParseBin(ParserArguments a, int level)
        {
            if (level == BinOps.Length)
                return ParseUnary(a);
            STExpr l = ParseBin(a, level + 1);
            while (l != null && IsOneOf(a.Tokens.it, BinOps[level]))
            {
                BasicToken op = a.Tokens.it;
                a.Tokens.NextTo();
                STExpr r = ParseBin(a, level + 1);
                if (r == null) return null;
                l = MakeBinary(a, op.Tekst.ToUpperInvariant(), l, r, op.Linia);
            }
            return l;
        }

        /// <summary>
        /// Prefix "-", "+" and NOT apply to the following unary expression, so "- -x" nests. "+"
        /// returns its operand unchanged.
        /// </summary>
        private STExpr ParseUnary(ParserArguments a)
        {
            BasicToken tk = a.Tokens.it;
            if (tk.Is("-") || tk.Is("NOT") || tk.Is("+"))
            {
                a.Tokens.NextTo();
                STExpr e = ParseUnary(a);
                if (e == null || tk.Is("+")) return e;
                STElementaryType t = Base(e.Type) as STElementaryType;
                // NOT accepts BOOL, bit strings and integers. "-" accepts any elementary type
                // except BOOL and bit strings. An operand of unknown type passes.
                bool ok = e.Type == null || (t != null && (tk.Is("NOT") ? t.Kind == STElemKind.Bool || t.Kind == STElemKind.Bits || t.IsInteger : t.Kind != STElemKind.Bool && t.Kind != STElemKind.Bits));
                if (!ok)
                    Err(a).ReportError(tk.Linia, string.Format("Operator '{0}' cannot be applied to {1}", tk.Tekst, TypeName(e.Type)));
                STLiteral lit = e as STLiteral;
                // A negated numeric literal is folded into the literal node itself, so -5 stays an
                // STLiteral holding -5 and keeps its type and literal status.
                if (lit != null && tk.Is("-") && (lit.Value is long || lit.Value is double))
                {
                    lit.Value = lit.Value is long ? (object)(-(long)lit.Value) : -(double)lit.Value;
                    return lit;
                }
                return new STUnary { Op = tk.Tekst.ToUpperInvariant(), A = e, Type = e.Type, Line = tk.Linia, IsLiteral = e.IsLiteral };
            }
            return ParsePrimary(a);
        }

        /// <summary>
        /// A literal without a type prefix is typed by magnitude: reals become LREAL, integers
        /// outside 32 bits LINT, integers outside 16 bits DINT, and otherwise INT. A nonzero
        /// Global.INTLiteralsAreDINT makes those small integers DINT instead. For example, 40000 is
        /// DINT and 100 is INT by default.
        /// </summary>
        private STExpr Lit(ParserArguments a, object v, STAbstractType t, int line)
        {
            // Only literals without a type prefix get IsLiteral set, which allows implicit
            // narrowing later.
            bool untyped = t == null;
            if (untyped)
                t = StdType(a, v is double ? "LREAL" : v is long && ((long)v > int.MaxValue || (long)v < int.MinValue) ? "LINT" :
                    (long)v > short.MaxValue || (long)v < short.MinValue || ConfigManager.ConfigManager.DefaultUsr.ReadConfigInt("Global.INTLiteralsAreDINT", 0) != 0 ? "DINT" : "INT");
            else if (Base(t) is STElementaryType && ((STElementaryType)Base(t)).Kind == STElemKind.Real && v is long)
                v = (double)(long)v;
            // A prefixed real literal holding an integer has already been converted above, so
            // REAL#3 stores 3.0.
            return new STLiteral { Value = v, Type = t, Line = line, IsLiteral = untyped };
        }

        /// <summary>
        /// Dispatches on the token type: numbers, direct addresses, strings, identifiers, then
        /// TRUE, FALSE and parentheses. Identifiers followed by "(" become calls, and variables
        /// continue into path parsing.
        /// </summary>
        private STExpr ParsePrimary(ParserArguments a)
        {
            TokenList tl = a.Tokens;
            BasicToken tk = tl.it;
            object v;
            STAbstractType t;
            switch (tk.Typ)
            {
                case STTokenType.TypWinDispNumbers:
                    tl.NextTo();
                    if (ParseLiteral(tk.Tekst, a.GlobalRoot, out v, out t))
                        return Lit(a, v, t, tk.Linia);
                    Err(a).ReportError(tk.Linia, string.Format("Invalid literal '{0}'", tk.Tekst));
                    return null;
                case STTokenType.TypWinDispDirectAddress:
                    tl.NextTo();
                    return DirectRef(a, tk);
                case STTokenType.TypWinDispStrings:
                    tl.NextTo();
                    // A double quote gives WSTRING and a single quote gives STRING; Unescape
                    // strips the quotes.
                    return new STLiteral { Value = Unescape(tk.Tekst), Type = StdType(a, tk.Tekst[0] == '"' ? "WSTRING" : "STRING"), Line = tk.Linia, IsLiteral = true };
                case STTokenType.TypWinDispIdentificators:
                    tl.NextTo();
                    if (tl.it.Is("("))
                        return ParseCall(a, tk, false);
                    STIdentifier id = Lookup(a, tk.Tekst);
                    if (id is STVariable)
                        return ParseVarRefRest(a, (STVariable)id, tk.Linia);
                    if (id == null)
                        foreach (STEnumDef en in a.GlobalRoot.Lista.OfType<STEnumDef>())
                        {
                            int k = en.Values.FindIndex(s => s.Equals(tk.Tekst, StringComparison.OrdinalIgnoreCase));
                            // An unresolved name is tried as a bare enumeration value across all
                            // global enumerations, and the first match in list order wins. The
                            // resulting literal has IsLiteral false.
                            if (k >= 0) return new STLiteral { Value = (long)k, Type = en, Line = tk.Linia };
                        }
                    Err(a).ReportError(tk.Linia, id == null ? string.Format("Undeclared identifier '{0}'", tk.Tekst) : string.Format("'{0}' cannot be used as a value", tk.Tekst));
                    return null;
            }
            if (tk.Is("TRUE") || tk.Is("FALSE"))
            {
                tl.NextTo();
                // TRUE and FALSE are stored as 1 and 0 with IsLiteral false, so Compatible gives
                // them no literal leniency.
                return new STLiteral { Value = tk.Is("TRUE") ? 1L : 0L, Type = StdType(a, "BOOL"), Line = tk.Linia };
            }
            if (Accept(a, "("))
            {
                // Parentheses return the inner node, with no node of their own.
                STExpr e = ParseExpr(a);
                Expect(a, ")");
                return e;
            }
            Error(a, "Expression expected but '{0}' found", tl.AtEnd ? "end of text" : tk.Tekst);
            return null;
        }

        /// <summary>
        /// Starts on "[". "n(value)" repeats a value n times, so [2(0), 5] gives the three items 0,
        /// 0, 5, with the same node added n times. Too many items is an error, but fewer than the
        /// element count is accepted.
        /// </summary>
        private STExpr ParseArrayInit(ParserArguments a, STArrayType arr)
        {
            TokenList tl = a.Tokens;
            STArrayInit res = new STArrayInit { Line = tl.it.Linia, Type = arr };
            tl.NextTo();
            do
            {
                BasicToken nx = tl.GetSafeListItem(tl.nit + 1);
                long n = 1;
                bool rep = tl.it.Typ == STTokenType.TypWinDispNumbers && nx != null && nx.Is("(");
                if (rep)
                {
                    n = STUtils.TryParseInteger(tl.it.Tekst);
                    // Skips the repeat count and its "(".
                    tl.nit += 2;
                }
                STExpr e = ParseInitValue(a, arr.TypeOf);
                if (e == null) return null;
                if (rep) Expect(a, ")");
                for (long i = 0; i < n; i++) res.Items.Add(e);
            } while (Accept(a, ","));
            Expect(a, "]");
            if (res.Items.Count > arr.ElemCount)
                Err(a).ReportError(res.Line, string.Format("Too many initial values ({0}) for {1} elements", res.Items.Count, arr.ElemCount));
            return res;
        }

        /// <summary>
        /// "[" starts an array initializer only for an array target, and "(" a structure
        /// initializer only for a structure target. Anything else is parsed as an ordinary
        /// expression, so (1+2) for an INT is simply a parenthesized sum, checked for
        /// assignability.
        /// </summary>
        private STExpr ParseInitValue(ParserArguments a, STAbstractType type)
        {
            if (a.Tokens.it.Is("[") && Base(type) is STArrayType)
                return ParseArrayInit(a, (STArrayType)Base(type));
            if (a.Tokens.it.Is("(") && Base(type) is STStructType)
                return ParseStructInit(a, (STStructType)Base(type));
            STExpr e = ParseExpr(a);
            if (e != null && type != null)
                CheckAssignable(a, type, e, e.Line);
            return e;
        }

        /// <summary>
        /// Members are named with ":="; a repeated member keeps its last value, because entries are
        /// keyed by member, and members left unlisted get no entry.
        /// </summary>
        private STExpr ParseStructInit(ParserArguments a, STStructType st)
        {
            TokenList tl = a.Tokens;
            STStructInit res = new STStructInit { Line = tl.it.Linia, Type = st };
            tl.NextTo();
            do
            {
                BasicToken m = tl.it;
                STVariable mv = IsIdent(m) ? st.FindMember(m.Tekst) : null;
                if (mv == null)
                {
                    Error(a, "'{0}' is not a member of '{1}'", m.Tekst, TypeName(st));
                    return null;
                }
                tl.NextTo();
                Expect(a, ":=");
                STExpr e = ParseInitValue(a, mv.VarType);
                if (e == null) return null;
                res.Items[mv] = e;
            } while (Accept(a, ","));
            Expect(a, ")");
            return res;
        }

        /// <summary>A directly represented variable (%IW0, %QX1.2): WORD, BYTE, ... at its location; a bit (X with a bit number) is a bit of its byte.</summary>
        private STVarRef DirectRef(ParserArguments a, BasicToken tk)
        {
            // SeeHWAllocMap checks the address and reports into the error list; a negative result
            // means failure. range is kept with the address in the variable's location.
            int range, dot = tk.Tekst.IndexOf('.'), addr = SeeHWAllocMap(tk, Err(a), out range);
            string s = tk.Tekst.TrimStart('%').ToUpperInvariant();
            if (addr < 0)
                return null;
            // The type follows the letter after the area letter: X is BOOL, B BYTE, W WORD, D
            // DWORD and L LWORD, with X when no letter follows. For %IW0, s is "IW0" and s[1] is
            // 'W', giving WORD. An address containing a dot is typed BYTE, and a bit step is then
            // added.
            STAbstractType t = StdType(a, dot > 0 ? "BYTE" : new[] { "BOOL", "BYTE", "WORD", "DWORD", "LWORD" }["XBWDL".IndexOf(s.Length > 1 && char.IsLetter(s[1]) ? s[1] : 'X')]);
            // A fresh hardware variable is created for each occurrence.
            STVariable v = new STVariable { PNazwa = tk.Tekst, VarType = t, fAllocSize = t.fAllocSize, VarVisibility = STVariable.vvHardware, DeclLine = tk.Linia, fMemLocale = new STVarLocale { CodeDeclare = tk.Tekst, OffsetVaue = addr, Range = range } };
            STVarRef r = new STVarRef { Root = v, Type = t, Line = tk.Linia };
            if (dot > 0)
            {
                r.Path.Add(new STAccess { Bit = STUtils.TryParseInteger(tk.Tekst.Substring(dot + 1)) });
                r.Type = StdType(a, "BOOL");
            }
            return r;
        }

        /// <summary>
        /// Drops the first and last characters (the quotes) and expands "$" escapes. $L and $N
        /// become a newline, $R a carriage return, $T a tab and $P a form feed. Two hex digits give
        /// a character code, so "$41" becomes "A". Any other character after "$" stands for itself,
        /// and a "$" just before the closing quote is kept.
        /// </summary>
        private static string Unescape(string s)
        {
            StringBuilder sb = new StringBuilder();
            for (int i = 1; i < s.Length - 1; i++)
            {
                if (s[i] != '$' || i + 1 >= s.Length - 1) { sb.Append(s[i]); continue; }
                char c = char.ToUpperInvariant(s[++i]);
                int code;
                if (c == 'L' || c == 'N') sb.Append('\n');
                else if (c == 'R') sb.Append('\r');
                else if (c == 'T') sb.Append('\t');
                else if (c == 'P') sb.Append('\f');
                else if (i + 1 < s.Length - 1 && int.TryParse(s.Substring(i, 2), NumberStyles.HexNumber, null, out code)) { sb.Append((char)code); i++; }
                else sb.Append(s[i]);
            }
            return sb.ToString();
        }

        #region Types of expressions
        /// <summary>
        /// Decides whether src may be assigned to target. An unknown type on either side passes,
        /// because its error is reported elsewhere; identical base types always pass.
        /// </summary>
        private static bool Compatible(STAbstractType target, STExpr src)
        {
            STAbstractType t = Base(target), s = Base(src.Type);
            if (t == null || s == null || t == s)
                return true;
            STElementaryType te = t as STElementaryType, se = s as STElementaryType;
            if (te != null && se != null)
            {
                // An untyped integer literal fits any numeric or bit-string type, and BOOL only
                // when it is a single literal node with value 0 or 1.
                if (src.IsLiteral && se.IsInteger)
                    return te.IsNumeric || te.Kind == STElemKind.Bits || (te.Kind == STElemKind.Bool && src is STLiteral && (long)((STLiteral)src).Value >= 0 && (long)((STLiteral)src).Value <= 1);
                // An untyped real literal fits only real types.
                if (src.IsLiteral && se.Kind == STElemKind.Real)
                    return te.Kind == STElemKind.Real;
                // Within one kind, the source must be no larger: INT to DINT passes, DINT to INT
                // does not.
                if (te.Kind == se.Kind)
                    return se.fAllocSize <= te.fAllocSize;
                // Real targets accept signed and unsigned integers of any size.
                if (te.Kind == STElemKind.Real)
                    return se.Kind == STElemKind.SInt || se.Kind == STElemKind.UInt;
                // A signed target accepts only a strictly smaller unsigned source. USINT to INT
                // passes; UINT to INT does not, because both are 2 bytes.
                if (te.Kind == STElemKind.SInt)
                    return se.Kind == STElemKind.UInt && se.fAllocSize < te.fAllocSize;
                // Bit strings accept BOOL or unsigned integers of no larger size.
                if (te.Kind == STElemKind.Bits)
                    return (se.Kind == STElemKind.Bool || se.Kind == STElemKind.UInt) && se.fAllocSize <= te.fAllocSize;
                return false;
            }
            // STRING and WSTRING do not mix, and lengths are not compared.
            if (t is STBIStringType && s is STBIStringType)
                return ((STBIStringType)t).Wide == ((STBIStringType)s).Wide;
            STArrayType ta = t as STArrayType, sa = s as STArrayType;
            // Arrays need the same element base type and element count, but bounds may differ, so
            // ARRAY[0..3] fits ARRAY[1..4].
            return ta != null && sa != null && Base(ta.TypeOf) == Base(sa.TypeOf) && ta.ElemCount == sa.ElemCount;
        }

        private static void CheckAssignable(ParserArguments a, STAbstractType target, STExpr src, int line)
        {
            if (!Compatible(target, src))
                Err(a).ReportError(line, string.Format("Type mismatch: {0} cannot be assigned to {1}", TypeName(src.Type), TypeName(target)));
        }

        /// <summary>
        /// Picks the operand whose type should win. A non-literal beats a literal, then a real
        /// beats a non-real, then the larger size wins, with ties going to x. When either type is
        /// not elementary, the other operand is returned.
        /// </summary>
        private static STExpr Wider(STExpr x, STExpr y)
        {
            if (x.IsLiteral && !y.IsLiteral) return y;
            if (y.IsLiteral && !x.IsLiteral) return x;
            STElementaryType tx = Base(x.Type) as STElementaryType, ty = Base(y.Type) as STElementaryType;
            if (tx == null || ty == null) return tx == null ? y : x;
            if ((tx.Kind == STElemKind.Real) != (ty.Kind == STElemKind.Real)) return tx.Kind == STElemKind.Real ? x : y;
            return ty.fAllocSize > tx.fAllocSize ? y : x;
        }

        /// <summary>
        /// Comparisons yield BOOL. Other operators start with Wider's type, and time and date
        /// arithmetic then override it. Operands of unknown type skip the checks.
        /// </summary>
        private STExpr MakeBinary(ParserArguments a, string op, STExpr l, STExpr r, int line)
        {
            STBinary e = new STBinary { Op = op, A = l, B = r, Line = line, IsLiteral = l.IsLiteral && r.IsLiteral };
            STElementaryType lt = Base(l.Type) as STElementaryType, rt = Base(r.Type) as STElementaryType;
            bool cmp = op == "=" || op == "<>" || op == "<" || op == ">" || op == "<=" || op == ">=";
            e.Type = cmp ? StdType(a, "BOOL") : Wider(l, r).Type;
            if (l.Type == null || r.Type == null)
                return e;
            bool ok;
            // A comparison needs assignability in at least one direction. Logical operators need
            // two BOOLs or two integers (bitwise), so mixing BOOL with INT fails. Numeric
            // operators accept any numeric pair, but MOD needs integers, so REAL MOD INT fails.
            if (cmp)
                ok = Compatible(l.Type, r) || Compatible(r.Type, l);
            else if (op == "AND" || op == "OR" || op == "XOR" || op == "&")
                ok = lt != null && rt != null && (lt.Kind == STElemKind.Bool) == (rt.Kind == STElemKind.Bool) && (lt.Kind == STElemKind.Bool || (lt.IsInteger && rt.IsInteger));
            else if (lt != null && rt != null && lt.IsNumeric && rt.IsNumeric)
                ok = op != "MOD" || (lt.IsInteger && rt.IsInteger);
            else if (lt != null && rt != null && lt.Kind == STElemKind.Time)
            {
                // TIME ± TIME and TIME multiplied or divided by a number keep the left TIME type.
                ok = ((op == "+" || op == "-") && rt.Kind == STElemKind.Time) || ((op == "*" || op == "/") && rt.IsNumeric);
                e.Type = l.Type;
            }
            else if (lt != null && rt != null && (op == "+" || op == "-") && (lt.Kind == STElemKind.Date || lt.Kind == STElemKind.TimeOfDay || lt.Kind == STElemKind.DateTime))
            {
                // DATE, TOD or DT ± TIME keeps the left type; subtracting two values of the same
                // kind gives TIME, so DT − DT is TIME.
                ok = rt.Kind == STElemKind.Time || (op == "-" && rt.Kind == lt.Kind);
                e.Type = rt.Kind == STElemKind.Time ? l.Type : StdType(a, "TIME");
            }
            else
                ok = lt != null && rt != null && lt.Kind == STElemKind.Bits && rt.IsInteger && op != "**";
            // A bit string may combine with an integer under any operator except "**". A failed
            // check is reported, but the node is still returned.
            if (!ok)
                Err(a).ReportError(line, string.Format("Operator '{0}' cannot be applied to {1} and {2}", op, TypeName(l.Type), TypeName(r.Type)));
            return e;
        }
        #endregion

        #region Constants
        /// <summary>
        /// The line is captured before parsing so the message points at the start of the
        /// expression. A non-constant expression is reported and gives 0.
        /// </summary>
        private long ConstInt(ParserArguments a)
        {
            int line = Line(a);
            STExpr e = ParseExpr(a);
            long v;
            if (e != null && EvalConst(e, out v))
                return v;
            Err(a).ReportError(line, "Constant integer expression expected");
            return 0;
        }

        /// <summary>
        /// Folds integer-only trees with C# long arithmetic, where division truncates and MOD takes
        /// the dividend's sign. For example, 7 / -2 gives -3 and -7 MOD 3 gives -1. Real values,
        /// division or MOD by zero, and any other operator make it fail.
        /// </summary>
        internal static bool EvalConst(STExpr e, out long v)
        {
            v = 0;
            long x, y;
            if (e is STLiteral)
            {
                object o = ((STLiteral)e).Value;
                if (!(o is long)) return false;
                v = (long)o;
                return true;
            }
            STUnary u = e as STUnary;
            if (u != null && EvalConst(u.A, out x))
            {
                // Any unary operator other than "-" is folded as a bitwise complement, so NOT 0
                // gives -1.
                v = u.Op == "-" ? -x : ~x;
                return true;
            }
            // A variable folds only when it has no path, is constant, and has an initial
            // expression that folds in turn.
            STVarRef r = e as STVarRef;
            if (r != null)
                return r.Path.Count == 0 && (r.Root.VarVisibility & STVariable.vvConstant) != 0 && r.Root.InitExpr != null && EvalConst(r.Root.InitExpr, out v);
            STBinary b = e as STBinary;
            if (b == null || !EvalConst(b.A, out x) || !EvalConst(b.B, out y))
                return false;
            switch (b.Op)
            {
                case "+": v = x + y; return true;
                case "-": v = x - y; return true;
                case "*": v = x * y; return true;
                case "/": if (y == 0) return false; v = x / y; return true;
                case "MOD": if (y == 0) return false; v = x % y; return true;
            }
            return false;
        }

        /// <summary>
        /// DATE and DT literal values are milliseconds since this epoch.
        /// </summary>
        private static readonly DateTime Epoch = new DateTime(1970, 1, 1);

        /// <summary>
        /// Returns the value and, when a prefix names it, the type. Untyped numbers return a null
        /// type, which Lit then fills in.
        /// </summary>
        internal static bool ParseLiteral(string text, IdentRoot root, out object value, out STAbstractType type)
        {
            value = null;
            type = null;
            int h = text.IndexOf('#');
            // No "#" at all, or "#" as the first character: underscores are removed, and the text
            // is read as a long or else as a double starting with a digit or sign. 1_000 gives
            // 1000, and 1.5E3 gives the double 1500.
            if (h <= 0)
            {
                string s = text.Replace("_", string.Empty);
                long l;
                double d;
                if (long.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out l)) value = l;
                else if (s.Length > 0 && (char.IsDigit(s[0]) || s[0] == '-' || s[0] == '+') && double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out d)) value = d;
                return value != null;
            }
            string pre = text.Substring(0, h).ToUpperInvariant(), body = text.Substring(h + 1);
            // A numeric prefix is a base, and only 2, 8 and 16 are valid: 16#FF gives 255 and
            // 2#1010 gives 10.
            if (pre.All(char.IsDigit))
            {
                int b = int.Parse(pre);
                if (b != 2 && b != 8 && b != 16) return false;
                try { value = Convert.ToInt64(body.Replace("_", string.Empty), b); }
                catch (Exception) { return false; }
                return true;
            }
            Func<string, STAbstractType> std = n => root == null ? null : root.Find("$DEFAULT." + n) as STAbstractType;
            DateTime dt;
            TimeSpan ts;
            switch (pre)
            {
                // The value is a long count of milliseconds; T#1h30m gives 5400000.
                case "T":
                case "TIME":
                    long ms;
                    if (!ParseDuration(body, out ms)) return false;
                    value = ms;
                    type = std("TIME");
                    return true;
                case "D":
                case "DATE":
                    // The body must be year-month-day, with month and day allowed one or two
                    // digits.
                    if (!DateTime.TryParseExact(body, "yyyy-M-d", CultureInfo.InvariantCulture, DateTimeStyles.None, out dt)) return false;
                    value = (long)(dt - Epoch).TotalMilliseconds;
                    type = std("DATE");
                    return true;
                case "TOD":
                case "TIME_OF_DAY":
                    // Read with TimeSpan.TryParse; TOD#12:30:00 gives 45000000 ms.
                    if (!TimeSpan.TryParse(body, CultureInfo.InvariantCulture, out ts)) return false;
                    value = (long)ts.TotalMilliseconds;
                    type = std("TIME_OF_DAY");
                    return true;
                case "DT":
                case "DATE_AND_TIME":
                    // The date part itself contains "-", so the body is split at the last "-" into
                    // a date and a time of day.
                    int k = body.LastIndexOf('-');
                    if (k < 0 || !DateTime.TryParseExact(body.Substring(0, k), "yyyy-M-d", CultureInfo.InvariantCulture, DateTimeStyles.None, out dt) || !TimeSpan.TryParse(body.Substring(k + 1), CultureInfo.InvariantCulture, out ts)) return false;
                    value = (long)(dt - Epoch + ts).TotalMilliseconds;
                    type = std("DATE_AND_TIME");
                    return true;
            }
            // A prefix naming an elementary type is stripped and the body is parsed again, keeping
            // the prefix's type. INT#16#FF gives 255 typed INT.
            type = std(pre);
            STAbstractType ignore;
            if (type is STElementaryType)
                return ParseLiteral(body, root, out value, out ignore);
            // Otherwise the prefix, in its original case, must name an enumeration; Color#RED then
            // gives the position of RED in its values.
            STEnumDef en = root == null ? null : root.Resolve(text.Substring(0, h), null) as STEnumDef;
            if (en == null || en.Values.FindIndex(s => s.Equals(body, StringComparison.OrdinalIgnoreCase)) < 0)
                return false;
            type = en;
            value = (long)en.Values.FindIndex(s => s.Equals(body, StringComparison.OrdinalIgnoreCase));
            return true;
        }

        /// <summary>
        /// Accepts one or more number-and-unit pairs, with optional fractions, an optional leading
        /// "-", and underscores ignored, case-insensitively.
        /// </summary>
        private static bool ParseDuration(string body, out long ms)
        {
            ms = 0;
            string s = body.Replace("_", string.Empty).ToLowerInvariant();
            bool neg = s.StartsWith("-");
            // "ms" precedes "m" in the alternation, so 5ms is read as milliseconds, not minutes
            // followed by stray text.
            Match m = Regex.Match(neg ? s.Substring(1) : s, @"^(?:(\d+(?:\.\d+)?)(d|h|ms|m|s|us|ns))+$");
            if (!m.Success) return false;
            double total = 0;
            for (int i = 0; i < m.Groups[1].Captures.Count; i++)
            {
                double n = double.Parse(m.Groups[1].Captures[i].Value, CultureInfo.InvariantCulture);
                switch (m.Groups[2].Captures[i].Value)
                {
                    case "d": total += n * 86400000; break;
                    case "h": total += n * 3600000; break;
                    case "m": total += n * 60000; break;
                    case "s": total += n * 1000; break;
                    case "ms": total += n; break;
                    case "us": total += n / 1000; break;
                    default: total += n / 1000000; break;
                }
            }
            // Sub-millisecond units leave fractions, and Math.Round rounds halves to even, so
            // 500us (0.5 ms) becomes 0 and 1500us becomes 2.
            ms = (long)Math.Round(neg ? -total : total);
            return true;
        }
        #endregion
    }
}
