/*
 * Parses Structured Text source into identifiers held in a shared global root.
 * PrepareCompilationArguments builds the ParserArguments state: an error list, a root with
 * elementary types and standard functions, and target limits read from an .lcf XML file.
 * DoCompilationProcess tokenizes the text, and PrepareTokensBeforeParsing applies the IFDEF,
 * DEFINE and UNDEF directives and drops unimportant tokens. AutoTokenDriver then reads TYPE
 * blocks, global variable blocks, POU headers and top-level directives, registering names
 * qualified by the current prefix. ParsePouBody for each new POU and ParseTask for each TASKS
 * directive run only after that loop, so they see every declaration in the text. Layout routines
 * give each member an aligned offset and each type a size.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using CPDev.Public;

namespace CPDev.STComp05
{
    public partial class STParser
    {
        public const uint CompilerVersion = 0x05010000;
        /// <summary>
        /// These are flag bits for ParseVariableBlock_Level1. pfCollect adds variables to
        /// ParsedVars; pfResolveTypes reports unknown types, but only during a whole-text compile.
        /// pfPouMembers adds them to CurrentPou, and pfGlobal registers them in GlobalRoot.
        /// </summary>
        internal const int pfCollect = 1, pfResolveTypes = 2, pfPouMembers = 4, pfGlobal = 8;
        /// <summary>
        /// cfAlignLocal, when set in OtherFlags, turns on member alignment in LayoutStruct and
        /// LayoutPou.
        /// </summary>
        internal const int cfNoGlobalAlign = 8, cfAlignLocal = 16, cfFBInputsNotMandatory = 2048;

        public class CaseSTLangItem
        {
            public STAbstractType SelectorType;
            public List<long[]> Ranges = new List<long[]>();
        }

        public class ParserArguments
        {
            /// <summary>
            /// In ipExtendedAnyType, Register replaces an identifier that already exists instead of
            /// reporting a duplicate.
            /// </summary>
            public enum CompilerPhaseMode { ipNormal, ipExtendedAnyType }

            public LocationList Errors { get; set; }
            public TokenList Tokens { get; set; }
            public IdentRoot GlobalRoot { get; set; }
            public CompilerPhaseMode CurrentPhase { get; set; }
            public List<STVariable> ParsedVars = new List<STVariable>();
            public SrcCodeInfo SourceInfo;
            public Stack<CaseSTLangItem> CaseItems = new Stack<CaseSTLangItem>();
            /// <summary>
            /// This prefix is put before every declared name, e.g. PROJECT.MAIN; a LIBRARY
            /// directive replaces it.
            /// </summary>
            public string CurrentPrefix = "PROJECT";
            public string BeginKeyword;
            /// <summary>
            /// InitFlag holds the visibility bits of the last variable block keyword, before
            /// CONSTANT or RETAIN are added.
            /// </summary>
            public int InitFlag, OtherFlags, TokenizerFlags, GeneratorFlags, OptimizeLevel;
            public string LcfFile;
            public List<string> Defines = new List<string>();
            /// <summary>
            /// Split on '\n' only. ParsePouHeader cuts each POU's SourceText from this array using
            /// token line numbers as indices.
            /// </summary>
            public string[] SourceLines = new string[0];
            internal STPouDef CurrentPou;
            internal List<STPouDef> NewPous = new List<STPouDef>();
            internal List<BasicToken> PendingTasks = new List<BasicToken>();
            internal int LoopDepth, BodyLimit = int.MaxValue;
            /// <summary>
            /// Set only while DoCompilationProcess runs; unknown types in variable blocks are
            /// reported only then.
            /// </summary>
            internal bool WholeText;

            public int MaxDataAddress { get { return GlobalRoot == null ? 0 : GlobalRoot.MaxDataAddress; } }
            public int MaxCodeAddress { get { return GlobalRoot == null ? 0 : GlobalRoot.MaxCodeAddress; } }

            public void ClearVarTypes() { ParsedVars.Clear(); }

            public ParserArguments MakeCopy()
            {
                // The copy shares Errors, Tokens, GlobalRoot and SourceInfo. It gets its own
                // ParsedVars and Defines and empty case, POU and task lists, so parsing with it
                // adds to the same root but not to the original's lists.
                ParserArguments c = (ParserArguments)MemberwiseClone();
                c.ParsedVars = new List<STVariable>(ParsedVars);
                c.Defines = new List<string>(Defines);
                c.CaseItems = new Stack<CaseSTLangItem>();
                c.NewPous = new List<STPouDef>();
                c.PendingTasks = new List<BasicToken>();
                return c;
            }

            /// <summary>
            /// The array is a snapshot, so callers can enumerate it while the root changes.
            /// </summary>
            private IEnumerable<STIdentifier> Items { get { return GlobalRoot == null ? new STIdentifier[0] : GlobalRoot.Lista.ToArray(); } }

            private static bool IsUserType(STIdentifier i)
            {
                // Excluded are POUs other than function blocks and the $ANON. types made for
                // inline ARRAY and STRING specs. Elementary $DEFAULT types are included.
                return i is STAbstractType && !(i is STPouDef && i.TypeCat != STTypeCat.tcFunctionBlock) && !i.PNazwa.StartsWith("$ANON.");
            }

            public string[] GetAllUserAvailTypeNames()
            {
                return Items.Where(IsUserType).Select(i => i.Nazwa).ToArray();
            }

            public IEnumerable<SCPDev_TypeInfo> GetAllUserTypeInfo()
            {
                foreach (STIdentifier i in Items.Where(IsUserType))
                {
                    VarTypeTypes k;
                    switch (i.TypeCat)
                    {
                        case STTypeCat.tcArrayType: k = VarTypeTypes.ALL01; break;
                        case STTypeCat.tcStructType: k = VarTypeTypes.STT02; break;
                        case STTypeCat.tcAliasType:
                        case STTypeCat.tcEnumType: k = VarTypeTypes.ALI04; break;
                        case STTypeCat.tcFunctionBlock: k = VarTypeTypes.FBK06; break;
                        default: k = VarTypeTypes.BAT00; break;
                    }
                    // The library origin overrides the category, and built-in $DEFAULT types count
                    // as elementary; e.g. $DEFAULT.TOD, an alias, is reported as BAT00.
                    if (i.FromLibrary) k = VarTypeTypes.LIB07;
                    else if (i.PNazwa.StartsWith("$DEFAULT.")) k = VarTypeTypes.BAT00;
                    yield return new SCPDev_TypeInfo { UserTypeName = i.Nazwa, Comment = i.UserComment, TypeCategory = k };
                }
            }

            public IEnumerable<SCPDev_VarInfo> GetAllGlobalVarsInfo()
            {
                foreach (STVariable v in Items.OfType<STVariable>())
                {
                    SCPDev_VarInfo info = new SCPDev_VarInfo();
                    UpdateCPDevInfoForVariable(ref info, v);
                    yield return info;
                }
            }

            private SCPDev_VarInfo[] InfoOf(IEnumerable<STVariable> vars)
            {
                return vars.Select(v => { SCPDev_VarInfo i = new SCPDev_VarInfo(); UpdateCPDevInfoForVariable(ref i, v); return i; }).ToArray();
            }

            public IEnumerable<SCPDev_FBlkInfo> GetAllFuncBlockInfo()
            {
                // Parameters are grouped by passing one visibility bit at a time to Params.
                foreach (STPouDef p in Items.OfType<STPouDef>().Where(p => p.TypeCat == STTypeCat.tcFunctionBlock))
                    yield return new SCPDev_FBlkInfo
                    {
                        PhysFBlkName = p.PNazwa, Comment = p.UserComment,
                        InputPar = InfoOf(p.Params(STVariable.vvInpFunPar)),
                        InOutPar = InfoOf(p.Params(STVariable.vvInOutFunPar)),
                        OutputPar = InfoOf(p.Params(STVariable.vvOutFunPar))
                    };
            }

            public IEnumerable<SCPDev_FuncInfo> GetAllFunctionInfo()
            {
                int res;
                foreach (STIdentifier i in Items)
                {
                    STPouDef p = i as STPouDef;
                    // A user function lists input, output and in-out parameters together in one
                    // array.
                    if (p != null && p.TypeCat == STTypeCat.tcUserFunction)
                        yield return new SCPDev_FuncInfo
                        {
                            UserFuncName = p.Nazwa, PhysFuncName = p.PNazwa, Comment = p.UserComment,
                            UserReturnTypeName = GlobalRoot.ShortestUniqueTypeName(p.ReturnType, out res),
                            ImplMethod = FuncImplType.UserImplemented_1,
                            Parameters = InfoOf(p.Params(STVariable.vvInpFunPar | STVariable.vvOutFunPar | STVariable.vvInOutFunPar))
                        };
                    else if (i is STStdFunction)
                    {
                        STStdFunction f = (STStdFunction)i;
                        // Only MinArgs parameters are listed, named IN1..INn, and MultiArg marks
                        // functions that accept more, e.g. ADD with 2 to 99. A conversion takes
                        // its parameter type from the text before _TO_, so INT_TO_REAL gets one
                        // parameter IN1 of type INT.
                        yield return new SCPDev_FuncInfo
                        {
                            UserFuncName = f.Nazwa, PhysFuncName = f.PNazwa, ImplMethod = FuncImplType.BuiltIn_0, MultiArg = f.MaxArgs > f.MinArgs,
                            UserReturnTypeName = f.ResultFromArgs ? "ANY" : f.Result.Nazwa,
                            Parameters = Enumerable.Range(1, f.MinArgs).Select(n => new SCPDev_VarInfo { UserVarName = "IN" + n, UserTypeName = f.Nazwa.Contains("_TO_") ? f.Nazwa.Substring(0, f.Nazwa.IndexOf("_TO_")) : "ANY", VariableFlags = VarVarFlags.CtxInputParameter }).ToArray()
                        };
                    }
                }
            }

            public void UpdateCPDevInfoForVariable(ref SCPDev_VarInfo info, STVariable v)
            {
                int res;
                info.UserVarName = v.Nazwa;
                // Resolved types are shown by their shortest unique name; otherwise the declared
                // text is used.
                info.UserTypeName = v.VarType == null || GlobalRoot == null ? v.VarTypeAsString : GlobalRoot.ShortestUniqueTypeName(v.VarType, out res);
                info.PhysTypeName = v.VarType != null ? v.VarType.PNazwa : v.VarTypeAsString;
                info.Comment = v.UserComment;
                info.UserInitValue = v.fInitTokens != null ? v.fInitTokens.ToTextStr(true) : null;
                info.UserAddress = v.fMemLocale != null ? v.fMemLocale.CodeDeclare : null;
                // The flags are the visibility bits plus CtxHasInitValue when the declaration has
                // an initializer.
                info.VariableFlags = (VarVarFlags)(v.VarVisibility | (v.fInitTokens != null ? (int)VarVarFlags.CtxHasInitValue : 0));
            }
        }

        private int[][] fHWAreas = { new[] { 0, 1024 }, new[] { 1024, 1024 }, new[] { 2048, 2048 } };

        /// <summary>
        /// The error list is created on first use, so ParserArguments built without one still work.
        /// </summary>
        private static LocationList Err(ParserArguments a) { return a.Errors ?? (a.Errors = new LocationList()); }

        private static int Line(ParserArguments a)
        {
            TokenList t = a.Tokens;
            // At the end of the tokens, the last token's line is used, so errors at end of text
            // point at real source.
            return t.AtEnd && t.Lista.Count > 0 ? t.Lista[t.Lista.Count - 1].Linia : t.it.Linia;
        }

        private static bool Error(ParserArguments a, string fmt, params object[] args)
        {
            return Err(a).ReportError(Line(a), string.Format(fmt, args));
        }

        private static bool Accept(ParserArguments a, string text)
        {
            if (!a.Tokens.it.Is(text)) return false;
            a.Tokens.NextTo();
            return true;
        }

        private static bool Expect(ParserArguments a, string text)
        {
            if (Accept(a, text)) return true;
            // A missing ';' is reported on the previous token's line, where the semicolon belongs,
            // rather than on the line of the next statement.
            if (text == ";" && a.Tokens.nit > 0)
                return Err(a).ReportError(a.Tokens.Lista[a.Tokens.nit - 1].Linia, "';' expected");
            return Error(a, "'{0}' expected but '{1}' found", text, a.Tokens.AtEnd ? "end of text" : a.Tokens.it.Tekst);
        }

        private static bool IsIdent(BasicToken t) { return t.Typ == STTokenType.TypWinDispIdentificators; }

        private static bool IsOneOf(BasicToken t, params string[] texts)
        {
            foreach (string s in texts)
                if (t.Is(s)) return true;
            return false;
        }

        private static readonly string[] VarKeywords = { "VAR", "VAR_INPUT", "VAR_OUTPUT", "VAR_IN_OUT", "VAR_GLOBAL", "VAR_EXTERNAL", "VAR_TEMP" };
        /// <summary>
        /// Error recovery stops at these keywords; VAR_GLOBAL is both a top-level and a variable
        /// block keyword.
        /// </summary>
        private static readonly string[] TopKeywords = { "TYPE", "VAR_GLOBAL", "FUNCTION", "FUNCTION_BLOCK", "PROGRAM", "END_PROGRAM", "END_FUNCTION", "END_FUNCTION_BLOCK" };

        private bool IsTopLevel(BasicToken t)
        {
            // TASKS and LIBRARY count only with arguments and END_LIBRARY only without, following
            // CheckIsDirective's rules.
            return IsOneOf(t, TopKeywords) || CheckIsDirective(t, "TASKS", true) || CheckIsDirective(t, "END_LIBRARY", false) || CheckIsDirective(t, "LIBRARY", true);
        }

        private void SkipTo(ParserArguments a, params string[] stops)
        {
            // The stop token is left unconsumed, and nothing moves if the current token is already
            // a stop.
            while (!a.Tokens.AtEnd && !IsOneOf(a.Tokens.it, stops) && !IsTopLevel(a.Tokens.it))
                a.Tokens.NextTo();
        }

        #region Setup
        public ParserArguments PrepareCompilationArguments(string lcfPath, out bool ok, string sourceFileName, int parserParams, int tokenizerParams, int optimizationLevel, int generatorParams)
        {
            ParserArguments a = new ParserArguments
            {
                Errors = new LocationList(), GlobalRoot = new IdentRoot(), SourceInfo = new SrcCodeInfo(SrcCodeInfo.SourceType.stSourceFile) { NazwaPliku = sourceFileName },
                OtherFlags = parserParams, TokenizerFlags = tokenizerParams, OptimizeLevel = optimizationLevel, GeneratorFlags = generatorParams, LcfFile = lcfPath
            };
            // The arguments are returned even when ok is false, with whatever the setup managed to
            // register.
            ok = RegisterElementaryTypes(a.GlobalRoot, a.Errors) && LoadInitialData(lcfPath, a.GlobalRoot, a.Errors);
            return a;
        }

        private static readonly string[] StdTypeNames = { "BOOL", "SINT", "INT", "DINT", "LINT", "USINT", "UINT", "UDINT", "ULINT", "BYTE", "WORD", "DWORD", "LWORD", "REAL", "LREAL", "TIME", "DATE", "TIME_OF_DAY", "DATE_AND_TIME" };
        private static readonly STElemKind[] StdTypeKinds = { STElemKind.Bool, STElemKind.SInt, STElemKind.SInt, STElemKind.SInt, STElemKind.SInt, STElemKind.UInt, STElemKind.UInt, STElemKind.UInt, STElemKind.UInt,
            STElemKind.Bits, STElemKind.Bits, STElemKind.Bits, STElemKind.Bits, STElemKind.Real, STElemKind.Real, STElemKind.Time, STElemKind.Date, STElemKind.TimeOfDay, STElemKind.DateTime };
        /// <summary>
        /// These three arrays run in parallel by index: BOOL, BYTE, SINT and USINT take 1 byte,
        /// LREAL, LINT, LWORD and DATE_AND_TIME take 8.
        /// </summary>
        private static readonly int[] StdTypeSizes = { 1, 1, 2, 4, 8, 1, 2, 4, 8, 1, 2, 4, 8, 4, 8, 4, 4, 4, 8 };
        // name, min args, max args, result type name ("" = like the arguments)
        private static readonly string[] StdFunctions = {
            "ADD,2,99,", "SUB,2,2,", "MUL,2,99,", "DIV,2,2,", "MOD,2,2,", "EXPT,2,2,", "MOVE,1,1,", "ABS,1,1,", "SQRT,1,1,", "LN,1,1,", "LOG,1,1,",
            "EXP,1,1,", "SIN,1,1,", "COS,1,1,", "TAN,1,1,", "ASIN,1,1,", "ACOS,1,1,", "ATAN,1,1,", "TRUNC,1,1,DINT", "SHL,2,2,", "SHR,2,2,", "ROL,2,2,", "ROR,2,2,",
            "SEL,3,3,", "MAX,2,99,", "MIN,2,99,", "LIMIT,3,3,", "MUX,2,99,", "GT,2,99,BOOL", "GE,2,99,BOOL", "EQ,2,99,BOOL", "LE,2,99,BOOL", "LT,2,99,BOOL", "NE,2,2,BOOL",
            "LEN,1,1,INT", "LEFT,2,2,", "RIGHT,2,2,", "MID,3,3,", "CONCAT,2,99,", "INSERT,3,3,", "DELETE,3,3,", "REPLACE,4,4,", "FIND,2,2,INT" };

        public bool RegisterElementaryTypes(IdentRoot root, LocationList errors)
        {
            // The function is idempotent: a root that already has the elementary types is left
            // alone.
            if (root.Find("$DEFAULT.BOOL") != null)
                return true;
            for (int i = 0; i < StdTypeNames.Length; i++)
                root.Lista.Add(new STElementaryType(StdTypeNames[i], StdTypeKinds[i], StdTypeSizes[i]));
            // TOD and DT are aliases that resolve to the full TIME_OF_DAY and DATE_AND_TIME types.
            root.Lista.Add(new STAliasDef("$DEFAULT.TOD", (STAbstractType)root.Find("$DEFAULT.TIME_OF_DAY")));
            root.Lista.Add(new STAliasDef("$DEFAULT.DT", (STAbstractType)root.Find("$DEFAULT.DATE_AND_TIME")));
            // Both string types default to a length of 80; a target TYPE entry can change that in
            // LoadInitialData.
            root.Lista.Add(new STBIStringType("$DEFAULT.STRING", 80, false));
            root.Lista.Add(new STBIStringType("$DEFAULT.WSTRING", 80, true));
            // Standard functions get ids 0 to 42 in table order, and conversions continue from 43.
            int id = 0;
            foreach (string d in StdFunctions)
            {
                string[] p = d.Split(',');
                // An empty result field gives a null result type: "ADD,2,99," has none, while
                // "TRUNC,1,1,DINT" returns $DEFAULT.DINT.
                root.Lista.Add(new STStdFunction(p[0], id++, int.Parse(p[1]), int.Parse(p[2]), p[3].Length == 0 ? null : (STAbstractType)root.Find("$DEFAULT." + p[3])));
            }
            string[] convertible = StdTypeNames.Concat(new[] { "STRING" }).ToArray();
            // Every ordered pair of the 20 names gives one function, 380 in all, e.g. INT_TO_REAL
            // and REAL_TO_INT; a name is never converted to itself.
            foreach (string from in convertible)
                foreach (string to in convertible)
                    if (from != to)
                        root.Lista.Add(new STStdFunction(from + "_TO_" + to, id++, 1, 1, (STAbstractType)root.Find("$DEFAULT." + to)));
            return true;
        }

        private static string FindTargetFile(string lcf)
        {
            // The search order is the given path, then CPDevVM.lcf in the application folder, then
            // in its Data subfolder.
            if (!string.IsNullOrEmpty(lcf) && File.Exists(lcf))
                return lcf;
            foreach (string dir in new[] { AppDomain.CurrentDomain.BaseDirectory, Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data") })
                if (File.Exists(Path.Combine(dir, "CPDevVM.lcf")))
                    return Path.Combine(dir, "CPDevVM.lcf");
            return null;
        }

        private static int IntAttr(XmlElement e, string name, int def)
        {
            string s = e == null ? null : e.GetAttribute(name);
            // A missing element or an empty or absent attribute gives def.
            return string.IsNullOrEmpty(s) ? def : STUtils.TryParseInteger(s);
        }

        public bool LoadInitialData(string lcfFile, IdentRoot root, LocationList errors)
        {
            string path = FindTargetFile(lcfFile);
            if (path == null)
                return errors.ReportError(string.Format("Target description file '{0}' not found", lcfFile));
            XmlDocument doc = new XmlDocument();
            try { doc.Load(path); }
            catch (Exception e) { return errors.ReportError(string.Format("Cannot read target description file '{0}': {1}", path, e.Message)); }
            // The expected structure is a root element named by ROM.gCPDevRootConst holding a
            // TARGET element.
            XmlElement top = doc.SelectSingleNode(ConfigManager.ConfigManager.ROM.gCPDevRootConst) as XmlElement;
            XmlElement tg = top == null ? null : top.SelectSingleNode("TARGET") as XmlElement;
            if (tg == null)
                return errors.ReportError(string.Format("'{0}' is not a target description file", path));
            root.TargetName = tg.GetAttribute("Name");
            // The defaults are 65536 bytes of data and code, a data start of 0 and an alignment of
            // 4, with alignment kept at 1 or more.
            root.MaxDataAddress = IntAttr(tg, "DataSize", 65536);
            root.MaxCodeAddress = IntAttr(tg, "CodeSize", 65536);
            root.DataStart = IntAttr(tg, "DataStart", 0);
            root.MaxAlign = Math.Max(1, IntAttr(tg, "Align", 4));
            foreach (XmlElement ar in top.SelectNodes("AREA"))
            {
                // Prefix I, Q or M, in any case, selects area 0, 1 or 2; other prefixes are
                // ignored.
                int idx = "IQM".IndexOf(ar.GetAttribute("Prefix").ToUpperInvariant());
                if (idx >= 0) fHWAreas[idx] = new[] { IntAttr(ar, "Base", 0), IntAttr(ar, "Size", 0) };
            }
            foreach (XmlElement te in top.SelectNodes("TYPE"))
            {
                // Types are looked up by their $DEFAULT name. An elementary type's Size sets both
                // its size and its alignment, which AlignOf later caps at MaxAlign.
                STAbstractType t = root.Find("$DEFAULT." + te.GetAttribute("Name")) as STAbstractType;
                STBIStringType st = t as STBIStringType;
                if (st != null)
                {
                    st.MaxLen = IntAttr(te, "Length", st.MaxLen);
                    // The allocation is the length times the character size plus two bytes: Length
                    // 80 gives 82 for STRING and 162 for WSTRING.
                    st.fAllocSize = 2 + st.MaxLen * (st.Wide ? 2 : 1);
                }
                else if (t is STElementaryType)
                    t.fAllocSize = t.fAlign = IntAttr(te, "Size", t.fAllocSize);
                else
                    errors.ReportWarning(string.Format("Unknown type '{0}' in target description", te.GetAttribute("Name")));
            }
            return true;
        }
        #endregion

        #region Defines and directives
        public static bool ParseDefineSymbolsFromString(string definitions, List<string> symbols, out string message)
        {
            message = null;
            if (string.IsNullOrEmpty(definitions))
                return true;
            // Symbols may be separated by ';', ',', spaces, tabs or line breaks. Example: "A;b, a"
            // adds A and b, because a matches A ignoring case.
            foreach (string s in definitions.Split(new[] { ';', ',', ' ', '\t', '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries))
            {
                if (!STUtils.IsValidIdentificatorName(s))
                {
                    message = string.Format("Invalid symbol name '{0}'", s);
                    return false;
                }
                // On the first invalid name the method returns false, and symbols added before it
                // stay in the list.
                if (!symbols.Contains(s, StringComparer.OrdinalIgnoreCase))
                    symbols.Add(s);
            }
            return true;
        }

        public bool DefineSingleSymbolFromString(ParserArguments a, string symbol, int line)
        {
            // A null symbol becomes an empty string, which fails the name check.
            symbol = (symbol ?? string.Empty).Trim();
            if (!STUtils.IsValidIdentificatorName(symbol))
                return Err(a).ReportError(line, string.Format("Invalid symbol name '{0}'", symbol));
            if (!a.Defines.Contains(symbol, StringComparer.OrdinalIgnoreCase))
                a.Defines.Add(symbol);
            return true;
        }

        public bool UndefineSymbolFromString(ParserArguments a, string symbols, int line)
        {
            List<string> l = new List<string>();
            string msg;
            // An invalid name in the list removes nothing at all.
            if (!ParseDefineSymbolsFromString(symbols, l, out msg))
                return Err(a).ReportError(line, msg);
            a.Defines.RemoveAll(d => l.Contains(d, StringComparer.OrdinalIgnoreCase));
            return true;
        }

        public bool CheckIsDirective(BasicToken token, string name, bool hasArgs)
        {
            // Token text must start with "(*$" and the name, ignoring case.
            if (token == null || token.Typ != STTokenType.TypWinDispSpecialDirectives || !token.Tekst.StartsWith("(*$" + name, StringComparison.OrdinalIgnoreCase))
                return false;
            string rest = DirectiveRest(token, name);
            // With arguments, whitespace must follow the name, so "(*$IFDEF X*)" is IFDEF but
            // "(*$IFDEFX*)" is not. Without arguments, only whitespace may follow.
            return hasArgs ? rest.Length > 0 && char.IsWhiteSpace(rest[0]) : rest.Trim().Length == 0;
        }

        private static string DirectiveRest(BasicToken token, string name)
        {
            // 3 is the length of "(*$", and a trailing "*)" is cut: "(*$DEFINE FOO*)" gives "
            // FOO".
            string rest = token.Tekst.Substring(3 + name.Length);
            return rest.EndsWith("*)") ? rest.Substring(0, rest.Length - 2) : rest;
        }

        public bool PrepareTokensBeforeParsing(ParserArguments a)
        {
            // The error count is taken first so the result reflects only errors added here.
            int errs = Err(a).Items.Count(i => i.Kind == CompilerReport.Error);
            TokenList res = new TokenList();
            // Each stack frame holds the enclosing region's active state and this directive's
            // condition.
            Stack<bool[]> conds = new Stack<bool[]>();
            bool active = true;
            foreach (BasicToken tk in a.Tokens.Lista)
            {
                if (!tk.IsImportant)
                    continue;
                if (tk.Typ == STTokenType.TypWinDispSpecialDirectives)
                {
                    bool ifdef = CheckIsDirective(tk, "IFDEF", true);
                    if (ifdef || CheckIsDirective(tk, "IFNDEF", true))
                    {
                        string sym = DirectiveRest(tk, ifdef ? "IFDEF" : "IFNDEF").Trim();
                        // For IFNDEF the condition holds when the symbol is not defined.
                        bool cond = a.Defines.Contains(sym, StringComparer.OrdinalIgnoreCase) == ifdef;
                        conds.Push(new[] { active, cond });
                        // Inside an inactive region, nested regions stay inactive whatever their
                        // condition.
                        active = active && cond;
                        continue;
                    }
                    if (CheckIsDirective(tk, "ELSE", false) || CheckIsDirective(tk, "ENDIF", false))
                    {
                        // A text containing ELSE is an ELSE, because ENDIF does not contain it.
                        // ELSE flips to "enclosing and not condition" and keeps the frame, and
                        // ENDIF pops it. Example: X undefined in an active region: IFDEF X gives
                        // false, ELSE gives true, ENDIF gives true.
                        if (conds.Count == 0)
                            Err(a).ReportError(tk.Linia, string.Format("{0} without IFDEF", tk.Tekst));
                        else if (tk.Tekst.IndexOf("ELSE", StringComparison.OrdinalIgnoreCase) > 0)
                            active = conds.Peek()[0] && !conds.Peek()[1];
                        else
                            active = conds.Pop()[0];
                        continue;
                    }
                    // DEFINE and UNDEF inside an inactive region are ignored; active ones affect
                    // only the conditions that follow them.
                    if (!active)
                        continue;
                    if (CheckIsDirective(tk, "DEFINE", true))
                    {
                        DefineSingleSymbolFromString(a, DirectiveRest(tk, "DEFINE"), tk.Linia);
                        continue;
                    }
                    if (CheckIsDirective(tk, "UNDEF", true))
                    {
                        UndefineSymbolFromString(a, DirectiveRest(tk, "UNDEF"), tk.Linia);
                        continue;
                    }
                }
                // Other directives in active regions fall through and stay in the token list for
                // the parser.
                if (!active)
                    continue;
                // Long invalid text is shortened to 20 characters followed by "...".
                if (tk.Typ == STTokenType.TypWinDispInvalid)
                    Err(a).ReportError(tk.Linia, string.Format("Invalid text '{0}'", tk.Tekst.Length > 20 ? tk.Tekst.Substring(0, 20) + "..." : tk.Tekst));
                else
                    res.Lista.Add(tk);
            }
            // An IFDEF left open at the end of the text is reported on the line of the last token.
            if (conds.Count > 0)
                Err(a).ReportError(a.Tokens.Lista.Count > 0 ? a.Tokens.Lista[a.Tokens.Lista.Count - 1].Linia : 0, "(*$ENDIF*) expected");
            a.Tokens = res;
            res.AdjustToZeroItem();
            // True when preprocessing added no new errors.
            return Err(a).Items.Count(i => i.Kind == CompilerReport.Error) == errs;
        }
        #endregion

        #region Compilation driver
        public bool DoCompilationProcess(ParserArguments a, string sourceText)
        {
            try
            {
                if (a.GlobalRoot == null)
                {
                    // Without a root, the elementary types are registered and the target file is
                    // loaded here.
                    EnsureRoot(a);
                    if (!LoadInitialData(a.LcfFile, a.GlobalRoot, Err(a)))
                        return false;
                }
                a.SourceLines = sourceText.Split('\n');
                a.Tokens = new STTokenizer(a.TokenizerFlags).TokenizeSTStream(sourceText.ToCharArray(), STTokenizer.TokStreamType.StandAlone);
                a.WholeText = true;
                bool ok = PrepareTokensBeforeParsing(a);
                // Parsing runs even after preprocessing errors, so all errors are reported; both
                // results must be true.
                return AutoTokenDriver(a) && ok;
            }
            catch (MaximumErrorsReachedException)
            {
                // Reaching the error limit ends the compile with false.
                return false;
            }
            finally
            {
                // Reset even on exceptions, so later calls do not report unknown types as if a
                // whole-text compile were still running.
                a.WholeText = false;
            }
        }

        private void EnsureRoot(ParserArguments a)
        {
            if (a.GlobalRoot == null)
                RegisterElementaryTypes(a.GlobalRoot = new IdentRoot(), Err(a));
        }

        public bool AutoTokenDriver(ParserArguments a)
        {
            EnsureRoot(a);
            // Lists from an earlier call are cleared so bodies and tasks are not handled twice.
            a.NewPous.Clear();
            a.PendingTasks.Clear();
            TokenList tl = a.Tokens;
            while (!tl.AtEnd)
            {
                // A top-level VAR is read as a global block, the same as VAR_GLOBAL. After an
                // unexpected token, one token is skipped and then everything up to the next
                // top-level keyword.
                BasicToken tk = tl.it;
                if (tk.Typ == STTokenType.TypWinDispSpecialDirectives)
                {
                    TopDirective(a, tk);
                    // TopDirective does not consume the token, so the loop moves past it here.
                    tl.NextTo();
                }
                else if (tk.Is("TYPE"))
                    ParseTypeBlock(a);
                else if (tk.Is("VAR_GLOBAL") || tk.Is("VAR"))
                    ParseVariableBlock_Level1(a, pfCollect | pfResolveTypes | pfGlobal);
                else if (IsOneOf(tk, "FUNCTION", "FUNCTION_BLOCK", "PROGRAM"))
                    ParsePouHeader(a);
                else
                {
                    Error(a, "Unexpected '{0}'", tk.Tekst);
                    tl.NextTo();
                    SkipTo(a);
                }
            }
            // Bodies and tasks are parsed after all headers and globals, so they can refer to
            // names declared further down.
            foreach (STPouDef p in a.NewPous)
                ParsePouBody(a, p);
            foreach (BasicToken t in a.PendingTasks)
                ParseTask(a, t);
            // HasErrors also counts errors from earlier steps, such as preprocessing and setup.
            return !Err(a).HasErrors();
        }

        private void TopDirective(ParserArguments a, BasicToken tk)
        {
            // LIBRARY sets the prefix for the declarations that follow. END_LIBRARY passes with no
            // warning and leaves the prefix as it is.
            if (CheckIsDirective(tk, "LIBRARY", true))
            {
                string name = DirectiveRest(tk, "LIBRARY").Trim();
                if (STUtils.IsValidIdentificatorName(name))
                    a.CurrentPrefix = name;
                else
                    Err(a).ReportError(tk.Linia, string.Format("Invalid library name '{0}'", name));
            }
            else if (CheckIsDirective(tk, "IMPORT", true))
                ImportLibrary(a, tk);
            else if (CheckIsDirective(tk, "TASKS", true))
                a.PendingTasks.Add(tk);
            else if (!CheckIsDirective(tk, "END_LIBRARY", false))
                Err(a).ReportWarning(tk.Linia, string.Format("Directive '{0}' ignored", tk.Tekst));
        }

        private bool Register(ParserArguments a, STIdentifier id, int line)
        {
            // Duplicates are checked by qualified name, so the same short name under two prefixes
            // is allowed.
            STIdentifier old = a.GlobalRoot.Find(id.PNazwa);
            if (old != null)
            {
                if (a.CurrentPhase != ParserArguments.CompilerPhaseMode.ipExtendedAnyType)
                    return Err(a).ReportError(line, string.Format("Duplicate identifier '{0}'", id.Nazwa));
                // In the extended phase the new identifier replaces the old one.
                a.GlobalRoot.Lista.Remove(old);
            }
            a.GlobalRoot.Lista.Add(id);
            return true;
        }
        #endregion

        #region Libraries and tasks
        private void ImportLibrary(ParserArguments a, BasicToken tk)
        {
            // The first line of the directive is the library name. Example: "Basic", "filename:
            // 'lib.lcp'", "funs: TON, CTU" gives lib Basic, file lib.lcp and the filter {TON,
            // CTU}.
            string[] rows = DirectiveRest(tk, "IMPORT").Split('\n');
            string lib = rows[0].Trim(), file = null;
            HashSet<string> only = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            foreach (string r in rows.Select(r => r.Trim()))
            {
                int c = r.IndexOf(':');
                string key = c < 0 ? string.Empty : r.Substring(0, c).ToLowerInvariant();
                // Keys are read before the first ':' and compared in lower case; rows without a
                // ':' are skipped. Quotes are stripped from a filename and backslashes become the
                // platform separator. The vars, funs, fblks and prgs lists merge into one filter,
                // and an empty filter imports every item.
                if (key == "filename")
                    file = r.Substring(c + 1).Trim().Trim('\'').Replace('\\', Path.DirectorySeparatorChar);
                else if (key == "vars" || key == "funs" || key == "fblks" || key == "prgs")
                    only.UnionWith(r.Substring(c + 1).Split(new[] { ',', ' ' }, StringSplitOptions.RemoveEmptyEntries));
            }
            string dir = a.SourceInfo != null && !string.IsNullOrEmpty(a.SourceInfo.NazwaPliku) ? Path.GetDirectoryName(Path.GetFullPath(a.SourceInfo.NazwaPliku)) : null;
            // A relative name is tried against the source file's folder only when it is not found
            // as given.
            if (!string.IsNullOrEmpty(file) && !File.Exists(file) && dir != null && File.Exists(Path.Combine(dir, file)))
                file = Path.Combine(dir, file);
            XmlDocument doc = new XmlDocument();
            // With no filename line the file is null, and Load fails and is reported like any
            // unreadable file.
            try { doc.Load(file); }
            catch (Exception e)
            {
                Err(a).ReportError(tk.Linia, string.Format("Cannot load library '{0}' from '{1}': {2}", lib, file, e.Message));
                return;
            }
            XmlElement le = doc.SelectSingleNode(ConfigManager.ConfigManager.ROM.gCPDevRootConst + "/LIBRARY") as XmlElement;
            if (le == null)
            {
                Err(a).ReportError(tk.Linia, string.Format("'{0}' is not a library file", file));
                return;
            }
            // Items get the name attribute of the LIBRARY element as their prefix, not the name in
            // the directive, e.g. Basic.TON.
            string prefix = le.GetAttribute("name");
            foreach (XmlElement it in le.SelectNodes("LIB_HDR/LIB_INFO/CONTENT/ITEM"))
            {
                // The filter compares short item names, ignoring case.
                if (only.Count > 0 && !only.Contains(it.GetAttribute("name")))
                    continue;
                string pname = prefix + "." + it.GetAttribute("name");
                XmlElement comment = it.SelectSingleNode("COMMENT") as XmlElement;
                switch (it.GetAttribute("type"))
                {
                    case "FUN":
                    case "FBLK":
                    case "PRG":
                        STPouDef p = new STPouDef(pname, it.GetAttribute("type") == "FUN" ? STTypeCat.tcUserFunction : it.GetAttribute("type") == "FBLK" ? STTypeCat.tcFunctionBlock : STTypeCat.tcProgram) { FromLibrary = true, DeclLine = tk.Linia };
                        if (p.TypeCat == STTypeCat.tcUserFunction)
                        {
                            p.ReturnType = LibType(a, it.GetAttribute("ret_type"), tk);
                            p.ResultVar = new STVariable { PNazwa = pname + "." + p.Nazwa, VarType = p.ReturnType, VarVisibility = STVariable.vvFunctionReturnField };
                        }
                        foreach (XmlElement par in it.SelectNodes("PAR"))
                        {
                            // OUTPUT and IN_OUT map to their visibility bits; any other kind is an
                            // input.
                            int vis = par.GetAttribute("kind") == "OUTPUT" ? STVariable.vvOutFunPar : par.GetAttribute("kind") == "IN_OUT" ? STVariable.vvInOutFunPar : STVariable.vvInpFunPar;
                            STAbstractType t = LibType(a, par.GetAttribute("type"), tk);
                            p.Members.Add(new STVariable { PNazwa = pname + "." + par.GetAttribute("name"), VarType = t, VarTypeAsString = CPDev.STComp04.STUtils.FromSTComp05TypeCompability(par.GetAttribute("type")), VarVisibility = vis, FromLibrary = true });
                        }
                        p.UserComment = comment == null ? null : comment.InnerText;
                        // Layout runs before registration, so the POU's size is set when it enters
                        // the root.
                        LayoutPou(a, p);
                        Register(a, p, tk.Linia);
                        break;
                    case "VAR":
                        STAbstractType vt = LibType(a, it.GetAttribute("var_type"), tk);
                        // A library variable is registered as a global sized by its type, or 0
                        // bytes when the type is not found. Items of other types are skipped.
                        Register(a, new STVariable { PNazwa = pname, VarType = vt, VarTypeAsString = CPDev.STComp04.STUtils.FromSTComp05TypeCompability(it.GetAttribute("var_type")), fAllocSize = vt == null ? 0 : vt.fAllocSize, VarVisibility = STVariable.vvGlobal, FromLibrary = true, DeclLine = tk.Linia }, tk.Linia);
                        break;
                }
            }
        }

        private STAbstractType LibType(ParserArguments a, string name, BasicToken tk)
        {
            // The name is tried first as an exact qualified name, then converted and resolved
            // against the current prefix.
            STAbstractType t = (a.GlobalRoot.Find(name) ?? a.GlobalRoot.Resolve(CPDev.STComp04.STUtils.FromSTComp05TypeCompability(name), a.CurrentPrefix)) as STAbstractType;
            if (t == null)
                Err(a).ReportError(tk.Linia, string.Format("Unknown type '{0}' in library", name));
            return t;
        }

        private void ParseTask(ParserArguments a, BasicToken tk)
        {
            // Each row of the directive is one command: ".TASK name", ".LOOPPARAM type cycle", a
            // program name or ".END_TASK".
            string[] rows = DirectiveRest(tk, "TASKS").Split('\n');
            STTaskDef cur = null;
            for (int i = 0; i < rows.Length; i++)
            {
                string r = rows[i].Trim();
                int line = tk.Linia + i;
                // Row i is reported at the directive's line plus i; blank rows are skipped.
                if (r.Length == 0)
                    continue;
                string[] p = r.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                if (p[0].Equals(".TASK", StringComparison.OrdinalIgnoreCase) && p.Length > 1)
                {
                    // CurrentPrefix here is its value after the top-level loop, not its value
                    // where the directive stood.
                    cur = new STTaskDef(a.CurrentPrefix + "." + p[1]) { DeclLine = line };
                    Register(a, cur, line);
                }
                else if (cur == null)
                    Err(a).ReportError(line, string.Format("'.TASK' expected but '{0}' found", r));
                else if (p[0].Equals(".LOOPPARAM", StringComparison.OrdinalIgnoreCase) && p.Length == 3)
                {
                    // Only the task type is range-checked, 0 to 2; the cycle is stored as parsed.
                    cur.LoopType = STUtils.TryParseInteger(p[1]);
                    cur.Cycle = STUtils.TryParseInteger(p[2]);
                    if (cur.LoopType < 0 || cur.LoopType > 2)
                        Err(a).ReportError(line, string.Format("Invalid task type {0}", p[1]));
                }
                else if (p[0].Equals(".END_TASK", StringComparison.OrdinalIgnoreCase))
                    cur = null;
                else
                {
                    // Program names resolve against the prefix; names that are not programs are
                    // reported, not added.
                    STPouDef prg = a.GlobalRoot.Resolve(p[0], a.CurrentPrefix) as STPouDef;
                    if (prg == null || prg.TypeCat != STTypeCat.tcProgram)
                        Err(a).ReportError(line, string.Format("Unknown program '{0}' in task '{1}'", p[0], cur.Nazwa));
                    else
                        cur.Programs.Add(prg);
                }
            }
        }
        #endregion

        #region Declarations
        public bool ParseVariableBlock_Level1(ParserArguments a, int flags)
        {
            EnsureRoot(a);
            TokenList tl = a.Tokens;
            // The error count is taken so the result covers only this block.
            int vis, errs = Err(a).Items.Count;
            switch (tl.it.Tekst.ToUpperInvariant())
            {
                // A plain VAR has no visibility bits.
                case "VAR": vis = 0; break;
                case "VAR_INPUT": vis = STVariable.vvInpFunPar; break;
                case "VAR_OUTPUT": vis = STVariable.vvOutFunPar; break;
                case "VAR_IN_OUT": vis = STVariable.vvInOutFunPar; break;
                case "VAR_GLOBAL": vis = STVariable.vvGlobal; break;
                case "VAR_EXTERNAL": vis = STVariable.vvExternal; break;
                case "VAR_TEMP": vis = STVariable.vvTemp; break;
                default:
                    Error(a, "Variable block expected but '{0}' found", tl.it.Tekst);
                    tl.NextTo();
                    return false;
            }
            a.BeginKeyword = tl.it.Tekst;
            a.InitFlag = vis;
            tl.NextTo();
            for (; ; tl.NextTo())
            {
                // Qualifiers add bits in any order, e.g. "VAR_GLOBAL CONSTANT" gives vvGlobal |
                // vvConstant. NON_RETAIN and other directives are skipped without effect.
                if (tl.it.Is("CONSTANT")) vis |= STVariable.vvConstant;
                else if (tl.it.Is("RETAIN")) vis |= STVariable.vvRetain;
                else if (CheckIsDirective(tl.it, "INPUTMARK", false)) vis |= STVariable.vvInpFunPar;
                else if (CheckIsDirective(tl.it, "OUTPUTMARK", false)) vis |= STVariable.vvOutFunPar;
                else if (CheckIsDirective(tl.it, "CHANNEL", false)) vis |= STVariable.vvChannelVariable;
                else if (!tl.it.Is("NON_RETAIN") && tl.it.Typ != STTokenType.TypWinDispSpecialDirectives) break;
            }
            // For POU members, numbering continues after the members of earlier blocks; otherwise
            // it starts at 0.
            int order = a.CurrentPou != null && (flags & pfPouMembers) != 0 ? a.CurrentPou.Members.Count : 0;
            while (!tl.AtEnd && !tl.it.Is("END_VAR"))
            {
                // A new block or top-level keyword here means END_VAR is missing, and it is left
                // for the caller.
                if (IsTopLevel(tl.it) || IsOneOf(tl.it, VarKeywords))
                {
                    Error(a, "'END_VAR' expected but '{0}' found", tl.it.Tekst);
                    return false;
                }
                if (tl.it.Typ == STTokenType.TypWinDispSpecialDirectives)
                {
                    tl.NextTo();
                    continue;
                }
                // Members are named after the POU, e.g. PROJECT.MAIN.x, and globals after the
                // prefix, e.g. PROJECT.x. Types are resolved only in a whole-text compile.
                List<STVariable> vars = ParseDeclaration(a, vis, (flags & pfResolveTypes) != 0 && a.WholeText, a.CurrentPou != null && (flags & pfPouMembers) != 0 ? a.CurrentPou.PNazwa : a.CurrentPrefix);
                foreach (STVariable v in vars)
                {
                    v.OrderNumber = order++;
                    // External declarations are only checked against existing globals; they are
                    // never added anywhere.
                    if ((vis & STVariable.vvExternal) != 0)
                    {
                        if (!(a.GlobalRoot.Resolve(v.Nazwa, a.CurrentPrefix) is STVariable))
                            Err(a).ReportError(v.DeclLine, string.Format("Undeclared global variable '{0}'", v.Nazwa));
                        continue;
                    }
                    if ((flags & pfGlobal) != 0)
                        Register(a, v, v.DeclLine);
                    if ((flags & pfPouMembers) != 0 && a.CurrentPou != null)
                    {
                        // Members are checked for duplicates by short name within the POU.
                        if (a.CurrentPou.FindMember(v.Nazwa) != null)
                            Err(a).ReportError(v.DeclLine, string.Format("Duplicate identifier '{0}'", v.Nazwa));
                        else
                            a.CurrentPou.Members.Add(v);
                    }
                    if ((flags & pfCollect) != 0)
                        a.ParsedVars.Add(v);
                }
            }
            if (!Expect(a, "END_VAR"))
                return false;
            // Only errors added since the block began decide the result.
            return !Err(a).Items.Skip(errs).Any(i => i.Kind == CompilerReport.Error);
        }

        /// <summary>
        /// Every name in a list shares one type, initializer and comment: "a, b : INT := 5;" gives
        /// two variables.
        /// </summary>
        private List<STVariable> ParseDeclaration(ParserArguments a, int vis, bool resolve, string ownerPrefix)
        {
            TokenList tl = a.Tokens;
            List<STVariable> res = new List<STVariable>();
            List<BasicToken> names = new List<BasicToken>();
            string comment = null;
            BasicToken loc = null;
            do
            {
                // After an error, the parser skips to ';', END_VAR or END_STRUCT and consumes at
                // least one token so the caller's loop moves on. Names read so far are dropped.
                if (!IsIdent(tl.it))
                {
                    int start = tl.nit;
                    Error(a, "Identifier expected but '{0}' found", tl.it.Tekst);
                    SkipTo(a, ";", "END_VAR", "END_STRUCT");
                    if (!Accept(a, ";") && tl.nit == start)
                        tl.NextTo();
                    return res;
                }
                names.Add(tl.it);
                tl.NextTo();
            } while (Accept(a, ","));
            for (; ; tl.NextTo())
            {
                // COMMENT directives and "AT %location" may appear in any order between the names
                // and ':'. AT counts only when a direct address follows it.
                if (CheckIsDirective(tl.it, "COMMENT", true)) comment = DirectiveRest(tl.it, "COMMENT").Trim();
                else if (tl.it.Is("AT") && tl.GetSafeListItem(tl.nit + 1) != null && tl.Lista[tl.nit + 1].Typ == STTokenType.TypWinDispDirectAddress) loc = tl.Lista[++tl.nit];
                else if (tl.it.Typ != STTokenType.TypWinDispSpecialDirectives) break;
            }
            if (!Expect(a, ":"))
            {
                SkipTo(a, ";", "END_VAR", "END_STRUCT");
                Accept(a, ";");
                return res;
            }
            int typeStart = tl.nit;
            STAbstractType type = ParseTypeSpec(a, resolve);
            int resolution;
            // Inline ARRAY and STRING types are shown by their unique name; any other type keeps
            // its exact source text.
            string typeText = type != null && type.PNazwa.StartsWith("$ANON.") ? a.GlobalRoot.ShortestUniqueTypeName(type, out resolution) : new TokenList(tl.Lista.Skip(typeStart).Take(tl.nit - typeStart)).ToTextStr(true);
            TokenList init = null;
            STExpr initExpr = null;
            if (Accept(a, ":="))
            {
                int st = tl.nit, depth = 0;
                // An initializer starting with '[' or '(' for an unknown or POU-based type is
                // skipped by bracket depth up to a ';' at depth 0, e.g. "(IN := TRUE, PT :=
                // T#1s)".
                if ((tl.it.Is("[") || tl.it.Is("(")) && (type == null || Base(type) is STPouDef))
                {
                    for (; !tl.AtEnd && !(depth == 0 && tl.it.Is(";")) && !IsTopLevel(tl.it) && !tl.it.Is("END_VAR"); tl.NextTo())
                        depth += tl.it.Is("[") || tl.it.Is("(") ? 1 : tl.it.Is("]") || tl.it.Is(")") ? -1 : 0;
                }
                else
                    initExpr = ParseInitValue(a, type);
                // The raw initializer tokens are kept whether or not they were parsed.
                init = new TokenList(tl.Lista.Skip(st).Take(tl.nit - st));
            }
            Expect(a, ";");
            foreach (BasicToken n in names)
            {
                // AT adds vvHardware, and an initialized non-global input becomes optional, e.g.
                // "VAR_INPUT x : INT := 1". IN_OUT parameters always take 4 bytes, and unknown
                // types take 0.
                STVariable v = new STVariable
                {
                    PNazwa = ownerPrefix + "." + n.Tekst, VarType = type, VarTypeAsString = typeText, fInitTokens = init, InitExpr = initExpr, UserComment = comment,
                    VarVisibility = vis | (loc != null ? STVariable.vvHardware : 0) | (init != null && (vis & STVariable.vvInpFunPar) != 0 && (vis & STVariable.vvGlobal) == 0 ? STVariable.vvOptionalInputParam : 0),
                    DeclLine = n.Linia, fAllocSize = (vis & STVariable.vvInOutFunPar) != 0 ? 4 : type == null ? 0 : type.fAllocSize
                };
                if (loc != null)
                {
                    int range;
                    v.fMemLocale = new STVarLocale { CodeDeclare = loc.Tekst, OffsetVaue = SeeHWAllocMap(loc, Err(a), out range), Range = range };
                    // Example: a DINT of 4 bytes at %IB0 with range 1 is reported; a range of 0
                    // comes from an invalid location and is not checked again.
                    if (type != null && type.fAllocSize > range && range > 0)
                        Err(a).ReportError(loc.Linia, string.Format("Variable '{0}' ({1} bytes) does not fit in location {2}", n.Tekst, type.fAllocSize, loc.Tekst));
                }
                res.Add(v);
            }
            return res;
        }

        private STAbstractType ParseTypeSpec(ParserArguments a, bool resolve)
        {
            TokenList tl = a.Tokens;
            BasicToken tk = tl.it;
            if (Accept(a, "ARRAY"))
            {
                // Each ARRAY spec makes a new $ANON type, even when it matches an earlier one, and
                // adds it without the duplicate check.
                STArrayType arr = new STArrayType { PNazwa = "$ANON.ARR_" + (++STUtils.LFUniq), DeclLine = tk.Linia };
                Expect(a, "[");
                do
                {
                    STArrayLevel lv = new STArrayLevel(arr.Levels.Count);
                    lv.LowBoundAsInt = (int)ConstInt(a);
                    Expect(a, "..");
                    lv.UprBoundAsInt = (int)ConstInt(a);
                    // A reversed range is reported, but the level is still added.
                    if (lv.UprBoundAsInt < lv.LowBoundAsInt)
                        Error(a, "Invalid array range {0}..{1}", lv.LowBoundAsInt, lv.UprBoundAsInt);
                    arr.Levels.Add(lv);
                } while (Accept(a, ","));
                Expect(a, "]");
                Expect(a, "OF");
                // The element type recurses, so arrays of arrays nest.
                arr.TypeOf = ParseTypeSpec(a, resolve);
                arr.ReorderParameters();
                // With an unknown element type, nothing is added to the root.
                if (arr.TypeOf == null)
                    return null;
                arr.fAlign = arr.TypeOf.fAlign;
                // Example: ten INT elements of 2 bytes give 20 bytes, and the array aligns like
                // its element.
                arr.fAllocSize = arr.TypeOf.fAllocSize * arr.ElemCount;
                a.GlobalRoot.Lista.Add(arr);
                return arr;
            }
            if (!IsIdent(tk))
            {
                Error(a, "Type expected but '{0}' found", tk.Tekst);
                return null;
            }
            tl.NextTo();
            if ((tk.Is("STRING") || tk.Is("WSTRING")) && (tl.it.Is("[") || tl.it.Is("(")))
            {
                // STRING[n] and STRING(n) are both read, and the closer must match the opener.
                string close = tl.it.Is("[") ? "]" : ")";
                tl.NextTo();
                int len = (int)ConstInt(a);
                Expect(a, close);
                // The length is at least 1 character.
                STBIStringType st = new STBIStringType("$ANON.STR_" + (++STUtils.LFUniq), Math.Max(1, len), tk.Is("WSTRING")) { DeclLine = tk.Linia };
                a.GlobalRoot.Lista.Add(st);
                return st;
            }
            STAbstractType t = a.GlobalRoot.Resolve(tk.Tekst, a.CurrentPrefix) as STAbstractType;
            // Programs and functions are not types. When resolve is false, null comes back without
            // an error.
            if (t == null || (t is STPouDef && t.TypeCat != STTypeCat.tcFunctionBlock))
            {
                if (resolve)
                    Err(a).ReportError(tk.Linia, string.Format("Unknown type '{0}'", tk.Tekst));
                return null;
            }
            return t;
        }

        private void ParseTypeBlock(ParserArguments a)
        {
            TokenList tl = a.Tokens;
            tl.NextTo();
            while (!tl.AtEnd && !tl.it.Is("END_TYPE"))
            {
                if (IsTopLevel(tl.it))
                {
                    Error(a, "'END_TYPE' expected but '{0}' found", tl.it.Tekst);
                    return;
                }
                BasicToken name = tl.it;
                // The name and ':' are required; if either is missing, the rest of the definition
                // up to ';' or END_TYPE is skipped.
                if (!IsIdent(name) || !tl.NextTo() || !Expect(a, ":"))
                {
                    if (!IsIdent(name)) Error(a, "Type name expected but '{0}' found", name.Tekst);
                    SkipTo(a, ";", "END_TYPE");
                    Accept(a, ";");
                    continue;
                }
                // A COMMENT directive after ':' becomes the type's comment.
                string pname = a.CurrentPrefix + "." + name.Tekst, comment = TakeComment(a);
                STAbstractType t;
                if (Accept(a, "STRUCT"))
                {
                    STStructType st = new STStructType { PNazwa = pname };
                    int order = 0;
                    // A COMMENT right after STRUCT overrides the earlier one.
                    comment = TakeComment(a) ?? comment;
                    // Comment directives between members are consumed instead of being read as
                    // declarations.
                    while (!tl.AtEnd && !tl.it.Is("END_STRUCT") && !tl.it.Is("END_TYPE") && !IsTopLevel(tl.it))
                        if (TakeComment(a) == null)
                            foreach (STVariable m in ParseDeclaration(a, 0, true, pname))
                            {
                                m.OrderNumber = order++;
                                // RegisterMember returning false means the member name already
                                // exists.
                                if (!st.RegisterMember(m))
                                    Err(a).ReportError(m.DeclLine, string.Format("Duplicate member '{0}' in '{1}'", m.Nazwa, name.Tekst));
                            }
                    Expect(a, "END_STRUCT");
                    // Layout runs once every member is known.
                    LayoutStruct(a, st);
                    t = st;
                }
                else if (Accept(a, "("))
                {
                    STEnumDef en = new STEnumDef(pname);
                    do
                    {
                        // A non-identifier is reported and skipped, and reading goes on after it.
                        if (IsIdent(tl.it)) en.Values.Add(tl.it.Tekst);
                        else Error(a, "Enumeration value expected but '{0}' found", tl.it.Tekst);
                        tl.NextTo();
                    } while (Accept(a, ","));
                    Expect(a, ")");
                    t = en;
                }
                else
                {
                    STAbstractType bt = ParseTypeSpec(a, true);
                    // For "TYPE Buf : ARRAY[...] OF ...", the anonymous type is renamed instead of
                    // aliased. A named base such as INT becomes an STAliasDef.
                    if (bt != null && bt.PNazwa.StartsWith("$ANON."))
                    {
                        a.GlobalRoot.Lista.Remove(bt);
                        bt.PNazwa = pname;
                        t = bt;
                    }
                    else
                        t = bt == null ? null : new STAliasDef(pname, bt);
                }
                // An unresolved type is not registered, but its initializer and ';' are still
                // consumed.
                if (t != null)
                {
                    t.DeclLine = name.Linia;
                    t.UserComment = comment;
                    Register(a, t, name.Linia);
                }
                // The default value is parsed, and its raw tokens are kept as well.
                if (Accept(a, ":="))
                {
                    int init = tl.nit;
                    if (t == null)
                        SkipTo(a, ";", "END_TYPE");
                    else
                    {
                        // ParseInitValue is given the new type, so the value is checked against
                        // it.
                        t.InitExpr = ParseInitValue(a, t);
                        t.fInitTokens = new TokenList(tl.Lista.Skip(init).Take(tl.nit - init));
                    }
                }
                Expect(a, ";");
            }
            Expect(a, "END_TYPE");
        }

        private string TakeComment(ParserArguments a)
        {
            string res = null;
            // Every consecutive directive is consumed; the last COMMENT wins, and null means none
            // was found.
            for (TokenList tl = a.Tokens; tl.it.Typ == STTokenType.TypWinDispSpecialDirectives; tl.NextTo())
                if (CheckIsDirective(tl.it, "COMMENT", true))
                    res = DirectiveRest(tl.it, "COMMENT").Trim();
            return res;
        }

        /// <summary>
        /// Rounds up to a multiple: AlignUp(5, 4) = 8, AlignUp(8, 4) = 8; an alignment of 1 or less
        /// leaves v unchanged.
        /// </summary>
        private static int AlignUp(int v, int al) { return al <= 1 ? v : (v + al - 1) / al * al; }

        private static int AlignOf(ParserArguments a, STAbstractType t, bool enabled)
        {
            // The alignment is capped by the target's MaxAlign, e.g. 8 becomes 4 when MaxAlign is
            // 4. It is 1 when alignment is off or the type is unknown.
            return enabled && t != null ? Math.Max(1, Math.Min(t.fAlign, a.GlobalRoot.MaxAlign)) : 1;
        }

        /// <summary>
        /// Example with alignment on and MaxAlign 4, for BOOL a, DINT b, INT c: offsets 0, 4, 8,
        /// end 10, size 12. With alignment off: offsets 0, 1, 5, size 7.
        /// </summary>
        private static void LayoutStruct(ParserArguments a, STStructType st)
        {
            int off = 0, maxAl = 1;
            bool al = (a.OtherFlags & cfAlignLocal) != 0;
            for (int i = 0; i < st.MembersCount; i++)
            {
                STVariable m = st.GetMember(i);
                int mal = AlignOf(a, m.VarType, al);
                maxAl = Math.Max(maxAl, mal);
                off = AlignUp(off, mal);
                m.fMemLocale = new STVarLocale { OffsetVaue = off, OffsetRelTo = st };
                off += m.fAllocSize;
            }
            st.fAlign = maxAl;
            st.fAllocSize = AlignUp(off, maxAl);
        }

        /// <summary>
        /// A function's result variable comes first at offset 0, then the members in their declared
        /// order.
        /// </summary>
        private static void LayoutPou(ParserArguments a, STPouDef p)
        {
            int off = 0, maxAl = 1;
            bool al = (a.OtherFlags & cfAlignLocal) != 0;
            List<STVariable> all = new List<STVariable>();
            if (p.ResultVar != null) all.Add(p.ResultVar);
            all.AddRange(p.Members);
            foreach (STVariable m in all)
            {
                // IN_OUT members keep their 4 bytes and align to at most 4. Other members take
                // their size from the current type.
                int mal = (m.VarVisibility & STVariable.vvInOutFunPar) != 0 ? (al ? Math.Min(4, a.GlobalRoot.MaxAlign) : 1) : AlignOf(a, m.VarType, al);
                if (m.VarType != null && (m.VarVisibility & STVariable.vvInOutFunPar) == 0) m.fAllocSize = m.VarType.fAllocSize;
                maxAl = Math.Max(maxAl, mal);
                off = AlignUp(off, mal);
                m.fMemLocale = new STVarLocale { OffsetVaue = off, OffsetRelTo = p };
                off += m.fAllocSize;
            }
            p.fAlign = maxAl;
            // The size is at least 1 byte, so a POU with no members still has space.
            p.fAllocSize = AlignUp(Math.Max(off, 1), maxAl);
        }

        private void ParsePouHeader(ParserArguments a)
        {
            TokenList tl = a.Tokens;
            BasicToken kw = tl.it;
            // The closing keyword follows from the opening one, e.g. FUNCTION_BLOCK needs
            // END_FUNCTION_BLOCK.
            string end = "END_" + kw.Tekst.ToUpperInvariant();
            tl.NextTo();
            // With no name, the whole POU up to its end keyword is skipped.
            if (!IsIdent(tl.it))
            {
                Error(a, "Name of {0} expected but '{1}' found", kw.Tekst, tl.it.Tekst);
                SkipTo(a, end);
                Accept(a, end);
                return;
            }
            STPouDef p = new STPouDef(a.CurrentPrefix + "." + tl.it.Tekst, kw.Is("FUNCTION") ? STTypeCat.tcUserFunction : kw.Is("PROGRAM") ? STTypeCat.tcProgram : STTypeCat.tcFunctionBlock) { DeclLine = kw.Linia };
            tl.NextTo();
            if (p.TypeCat == STTypeCat.tcUserFunction)
            {
                // The result variable is created even when the return type is missing, with a null
                // type.
                if (Expect(a, ":"))
                    p.ReturnType = ParseTypeSpec(a, true);
                p.ResultVar = new STVariable { PNazwa = p.PNazwa + "." + p.Nazwa, VarType = p.ReturnType, VarVisibility = STVariable.vvFunctionReturnField, DeclLine = kw.Linia };
            }
            p.UserComment = TakeComment(a);
            // CurrentPou lets the variable blocks add members; it is reset even if parsing throws.
            a.CurrentPou = p;
            try
            {
                // Only variable blocks directly after the header are read here.
                while (IsOneOf(tl.it, VarKeywords))
                    ParseVariableBlock_Level1(a, pfResolveTypes | pfPouMembers);
            }
            finally { a.CurrentPou = null; }
            LayoutPou(a, p);
            // Only the body's token range is recorded here; ParsePouBody reads it later. The scan
            // also stops at another POU, TYPE or VAR_GLOBAL, or a top-level directive.
            p.BodyStart = tl.nit;
            while (!tl.AtEnd && !tl.it.Is(end) && !IsOneOf(tl.it, "FUNCTION", "FUNCTION_BLOCK", "PROGRAM", "TYPE", "VAR_GLOBAL") && !IsTopLevel(tl.it))
                tl.NextTo();
            p.BodyEnd = tl.nit;
            p.LastLine = Line(a);
            // Token lines are used as indices: DeclLine 10 and LastLine 25 take 16 lines.
            if (p.LastLine < a.SourceLines.Length)
                p.SourceText = string.Join("\n", a.SourceLines, p.DeclLine, p.LastLine - p.DeclLine + 1);
            // A missing end keyword is reported at the declaration line, and the POU is still
            // registered.
            if (!tl.it.Is(end))
                Err(a).ReportError(p.DeclLine, string.Format("'{0}' expected for {1} '{2}'", end, kw.Tekst, p.Nazwa));
            else
            {
                tl.NextTo();
                Accept(a, ";");
            }
            // Only POUs that were registered get their body parsed.
            if (Register(a, p, p.DeclLine))
                a.NewPous.Add(p);
        }
        #endregion

        #region Locations and literals
        /// <summary>
        /// Example: "%IX0.3" is area I, size X, byte 0, bit 3, range 1. "%QW10" is range 2 at 1024
        /// + 10 = 1034 with the default areas. The bit is checked but does not change the address.
        /// </summary>
        public int SeeHWAllocMap(BasicToken locationToken, LocationList errors, out int range)
        {
            range = 0;
            string s = (locationToken.Tekst ?? string.Empty).Trim().TrimStart('%').ToUpperInvariant();
            int area = s.Length > 0 ? "IQM".IndexOf(s[0]) : -1;
            if (area < 0)
            {
                errors.ReportError(locationToken.Linia, string.Format("Invalid location '{0}': area I, Q or M expected", locationToken.Tekst));
                return -1;
            }
            bool hasSize = s.Length > 1 && char.IsLetter(s[1]);
            char sz = hasSize ? s[1] : 'X';
            string[] parts = s.Substring(hasSize ? 2 : 1).Split('.');
            int si = "XBWDL".IndexOf(sz), addr, bit;
            // X and B take 1 byte, W 2, D 4 and L 8.
            range = si < 0 ? 0 : new[] { 1, 1, 2, 4, 8 }[si];
            // A bit number is allowed only with X and must be 0 to 7.
            if (si < 0 || !int.TryParse(parts[0], out addr) || !(parts.Length == 1 || (parts.Length == 2 && sz == 'X' && int.TryParse(parts[1], out bit) && bit >= 0 && bit <= 7)))
            {
                errors.ReportError(locationToken.Linia, string.Format("Invalid location '{0}'", locationToken.Tekst));
                return -1;
            }
            // Example: %MD2046 in an M area of 2048 bytes needs bytes 2046..2049, so it is
            // reported, but the address is still returned.
            if (addr < 0 || addr + range > fHWAreas[area][1])
                errors.ReportError(locationToken.Linia, string.Format("Location '{0}' is outside the {1} area (size {2})", locationToken.Tekst, s[0], fHWAreas[area][1]));
            return fHWAreas[area][0] + addr;
        }

        public bool ParseFloatI(string text, out double value, IdentRoot root)
        {
            value = 0;
            object v;
            STAbstractType t;
            if (!string.IsNullOrEmpty(text) && ParseLiteral(text.Trim(), root, out v, out t))
            {
                // Only integer and floating literals count; any other literal gives false.
                if (v is long) value = (long)v;
                else if (v is double) value = (double)v;
                else return false;
                return true;
            }
            STVariable c = root == null || string.IsNullOrEmpty(text) ? null : root.Resolve(text.Trim(), null) as STVariable;
            long l;
            // Only a constant with an initializer that EvalConst can turn into an integer is
            // accepted.
            if (c != null && (c.VarVisibility & STVariable.vvConstant) != 0 && c.InitExpr != null && EvalConst(c.InitExpr, out l))
            {
                value = l;
                return true;
            }
            return false;
        }
        #endregion
    }
}
