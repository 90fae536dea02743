/*
 * Models the symbol table of a Structured Text compiler: each identifier has a dotted qualified
 * name in PNazwa, and the segment after the last dot is its short name. The subclasses describe
 * types, POUs, standard functions, tasks and variables, and types also carry their allocation size
 * and alignment. IdentRoot keeps one flat list of identifiers and searches it by exact qualified
 * name, by suffix with a preferred prefix, or by category, falling back to variables nested one
 * level inside POUs. Array and string types turn themselves back into ST declaration text, and
 * IdentRoot supplies the shortest type name that is still unambiguous.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace CPDev.STComp05
{
    public enum STTypeCat
    {
        tcVariable = 0,
        tcUserFunction = 1,
        tcBuildInType = 2,
        /// <summary>
        /// Each pair here shares one value, so 3 reads as either tcArrayType or stArray, and 4 as
        /// either tcStructType or stStruct.
        /// </summary>
        tcArrayType = 3, stArray = 3,
        tcStructType = 4, stStruct = 4,
        tcEnumType = 5,
        tcAliasType = 6,
        tcStringType = 7,
        tcFunctionBlock = 8,
        tcProgram = 9,
        tcBuildInFunction = 10,
        tcSysProc = 11,
        tcTask = 12,
        tcPackage = 13,
        tcCustomTypes = 14
    }

    public abstract class STIdentifier
    {
        /// <summary>
        /// Qualified name with '.'-separated segments. The "$DEFAULT." and "$ANON." prefixes are
        /// treated specially by the lookups in IdentRoot and by Declaration.
        /// </summary>
        public string PNazwa;
        public string UserComment;
        public int DeclLine = -1;
        public bool FromLibrary;

        public STTypeCat TypeCat { get; protected set; }

        public string Nazwa
        {
            // Returns the text after the last dot, so "$DEFAULT.INT" gives "INT". With no dot,
            // LastIndexOf returns -1 and the whole name comes back.
            get { return PNazwa == null ? null : PNazwa.Substring(PNazwa.LastIndexOf('.') + 1); }
            // Replaces only the last segment and keeps the prefix, so "PRG.X" set to "Y" becomes
            // "PRG.Y". If PNazwa is null or has no dot, the whole name is replaced.
            set { PNazwa = PNazwa == null || PNazwa.LastIndexOf('.') < 0 ? value : PNazwa.Substring(0, PNazwa.LastIndexOf('.') + 1) + value; }
        }
    }

    public abstract class STAbstractType : STIdentifier
    {
        public int fAllocSize;
        public int fAlign = 1;
        public STExpr InitExpr;
        public TokenList fInitTokens;
    }

    public enum STElemKind { Bool, SInt, UInt, Bits, Real, Time, Date, TimeOfDay, DateTime }

    public class STElementaryType : STAbstractType
    {
        public STElemKind Kind;

        public STElementaryType(string name, STElemKind kind, int size)
        {
            PNazwa = "$DEFAULT." + name;
            Kind = kind;
            // An elementary type's size is also its alignment, so a 4-byte type aligns on 4.
            fAllocSize = fAlign = size;
            TypeCat = STTypeCat.tcBuildInType;
        }

        /// <summary>
        /// Bits counts as an integer kind but not as numeric, and Real counts as numeric but not as
        /// an integer kind.
        /// </summary>
        public bool IsNumeric { get { return Kind == STElemKind.SInt || Kind == STElemKind.UInt || Kind == STElemKind.Real; } }
        public bool IsInteger { get { return Kind == STElemKind.SInt || Kind == STElemKind.UInt || Kind == STElemKind.Bits; } }
    }

    public class STBIStringType : STAbstractType
    {
        public int MaxLen;
        public bool Wide;

        public STBIStringType() { TypeCat = STTypeCat.tcStringType; }

        public STBIStringType(string pname, int maxLen, bool wide) : this()
        {
            PNazwa = pname;
            MaxLen = maxLen;
            Wide = wide;
            // Allocates 2 bytes plus one character cell per allowed character, at 1 or 2 bytes
            // each: STRING[80] takes 82 bytes and WSTRING[80] takes 162.
            fAllocSize = 2 + maxLen * (wide ? 2 : 1);
            fAlign = 1;
        }

        public string MakeStringDeclaration(STParser.ParserArguments parg) { return Declaration(parg.GlobalRoot); }

        /// <summary>
        /// A named type whose name does not start with "$" is written by its shortest unique name
        /// when a root is given. Otherwise it is written as a keyword, with "[len]" added only when
        /// the length differs from the $DEFAULT string type of the same width. With no root, the
        /// length is always written, e.g. "STRING[20]".
        /// </summary>
        internal string Declaration(IdentRoot root)
        {
            int res;
            if (!PNazwa.StartsWith("$") && root != null)
                return root.ShortestUniqueTypeName(this, out res);
            STBIStringType def = root == null ? null : root.Find(Wide ? "$DEFAULT.WSTRING" : "$DEFAULT.STRING") as STBIStringType;
            string kw = Wide ? "WSTRING" : "STRING";
            return def != null && def.MaxLen == MaxLen ? kw : string.Format("{0}[{1}]", kw, MaxLen);
        }
    }

    public class STArrayLevel
    {
        public int LevelNo;
        public int LowBoundAsInt;
        public int UprBoundAsInt;
        public int Stride = 1;

        public STArrayLevel(int levelNo) { LevelNo = levelNo; }

        /// <summary>
        /// Counts inclusively, so 1..10 gives 10; a reversed range gives zero or less, which
        /// callers clamp with Math.Max.
        /// </summary>
        public int Count { get { return UprBoundAsInt - LowBoundAsInt + 1; } }
    }

    public class STArrayType : STAbstractType
    {
        public List<STArrayLevel> Levels = new List<STArrayLevel>();
        public STAbstractType TypeOf;
        private string fTypeOfAsString;

        public STArrayType() { TypeCat = STTypeCat.tcArrayType; }

        public string TypeOfAsString
        {
            get { return TypeOf != null ? TypeOf.PNazwa : fTypeOfAsString; }
            set { fTypeOfAsString = value; }
        }

        public int ElemCount
        {
            get
            {
                int n = 1;
                // Any empty level makes the product 0. With no levels the result is 1.
                foreach (STArrayLevel l in Levels) n *= Math.Max(0, l.Count);
                return n;
            }
        }

        /// <summary>
        /// Sorts levels by LevelNo, then assigns row-major strides from the last level backwards.
        /// For ARRAY[0..2, 0..3], level 1 gets stride 1 and level 0 gets stride 4.
        /// </summary>
        public void ReorderParameters()
        {
            Levels.Sort((a, b) => a.LevelNo.CompareTo(b.LevelNo));
            int stride = 1;
            for (int i = Levels.Count - 1; i >= 0; i--)
            {
                Levels[i].Stride = stride;
                stride *= Math.Max(0, Levels[i].Count);
            }
        }

        public string MakeArrayDeclaration(STParser.ParserArguments parg) { return Declaration(parg.GlobalRoot); }

        internal string Declaration(IdentRoot root)
        {
            int res;
            // Named arrays use their type name; anonymous arrays, and arrays without a name or
            // root, are spelled out as literal ARRAY[..] OF text.
            if (PNazwa != null && !PNazwa.StartsWith("$ANON.") && root != null)
                return root.ShortestUniqueTypeName(this, out res);
            StringBuilder sb = new StringBuilder("ARRAY[");
            for (int i = 0; i < Levels.Count; i++)
                sb.AppendFormat(i == 0 ? "{0}..{1}" : ", {0}..{1}", Levels[i].LowBoundAsInt, Levels[i].UprBoundAsInt);
            sb.Append("] OF ");
            STArrayType sub = TypeOf as STArrayType;
            STBIStringType str = TypeOf as STBIStringType;
            // Array and string element types recurse, so anonymous element types are also written
            // out in full. Other types use their shortest unique name. Without TypeOf or root, the
            // stored type text goes through the STComp04 helper, e.g. giving "ARRAY[1..5] OF INT".
            if (sub != null) sb.Append(sub.Declaration(root));
            else if (str != null) sb.Append(str.Declaration(root));
            else if (TypeOf != null && root != null) sb.Append(root.ShortestUniqueTypeName(TypeOf, out res));
            else sb.Append(CPDev.STComp04.STUtils.FromSTComp05TypeCompability(TypeOfAsString ?? string.Empty));
            return sb.ToString();
        }
    }

    public class STStructType : STAbstractType
    {
        private readonly List<STVariable> fMembers = new List<STVariable>();

        public STStructType() { TypeCat = STTypeCat.tcStructType; }

        public int MembersCount { get { return fMembers.Count; } }

        public STVariable GetMember(int index) { return fMembers[index]; }

        public STVariable FindMember(string name)
        {
            return fMembers.Find(m => string.Equals(m.Nazwa, name, StringComparison.OrdinalIgnoreCase));
        }

        public bool RegisterMember(STVariable member)
        {
            // Member names are unique by short name, ignoring case. A duplicate returns false and
            // leaves the list unchanged, and order of registration is kept.
            if (FindMember(member.Nazwa) != null)
                return false;
            fMembers.Add(member);
            return true;
        }
    }

    public class STEnumDef : STAbstractType
    {
        public List<string> Values = new List<string>();

        /// <summary>
        /// Enumerations take 2 bytes with 2-byte alignment.
        /// </summary>
        public STEnumDef(string pname) { PNazwa = pname; TypeCat = STTypeCat.tcEnumType; fAllocSize = fAlign = 2; }
    }

    public class STAliasDef : STAbstractType
    {
        public STAbstractType BaseType;

        public STAliasDef(string pname, STAbstractType baseType)
        {
            PNazwa = pname;
            BaseType = baseType;
            // Size, alignment and init data are copied from the base when the alias is built, so
            // later changes to the base's size fields do not reach the alias.
            fAllocSize = baseType.fAllocSize;
            fAlign = baseType.fAlign;
            InitExpr = baseType.InitExpr;
            fInitTokens = baseType.fInitTokens;
            TypeCat = STTypeCat.tcAliasType;
        }
    }

    public class STPouDef : STAbstractType
    {
        public List<STVariable> Members = new List<STVariable>();
        public STAbstractType ReturnType;
        public STVariable ResultVar;
        public List<STStmt> Code = new List<STStmt>();
        public int BodyStart = -1, BodyEnd = -1;
        public int LastLine = -1;
        public string SourceText;
        public int CodeAddress = -1, CodeSize;
        public int InstanceAddress = -1;

        public STPouDef(string pname, STTypeCat cat) { PNazwa = pname; TypeCat = cat; }

        public STVariable FindMember(string name)
        {
            return Members.Find(m => string.Equals(m.Nazwa, name, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// Yields, lazily and in Members order, each member sharing at least one bit with vis. For
        /// example, vvInpFunPar | vvInOutFunPar yields both inputs and in-outs.
        /// </summary>
        public IEnumerable<STVariable> Params(int vis)
        {
            foreach (STVariable v in Members)
                if ((v.VarVisibility & vis) != 0) yield return v;
        }
    }

    public class STStdFunction : STIdentifier
    {
        public int MinArgs, MaxArgs, Id;
        public STAbstractType Result;
        public bool ResultFromArgs;

        public STStdFunction(string name, int id, int minArgs, int maxArgs, STAbstractType result)
        {
            PNazwa = "$DEFAULT." + name;
            Id = id;
            MinArgs = minArgs;
            MaxArgs = maxArgs;
            Result = result;
            // A null result type marks functions whose result type must be derived from their
            // arguments.
            ResultFromArgs = result == null;
            TypeCat = STTypeCat.tcBuildInFunction;
        }
    }

    public class STTaskDef : STIdentifier
    {
        public int LoopType, Cycle;
        public List<STPouDef> Programs = new List<STPouDef>();

        public STTaskDef(string pname) { PNazwa = pname; TypeCat = STTypeCat.tcTask; }
    }

    public class STVarLocale
    {
        public int OffsetVaue;
        public STIdentifier OffsetRelTo;
        public string CodeDeclare;
        public int Range;
    }

    public class STVariable : STIdentifier
    {
        /// <summary>
        /// Bit flags combined in VarVisibility and tested with bitwise AND, as Params does.
        /// </summary>
        public const int vvRetain = 0x01, vvConstant = 0x04, vvHardware = 0x08, vvInpFunPar = 0x10, vvOutFunPar = 0x20,
            vvInOutFunPar = 0x40, vvTemp = 0x80, vvGlobal = 0x4000, vvOptionalInputParam = 0x8000, vvFunctionReturnField = 0x10000,
            vvExternal = 0x20000, vvChannelVariable = 0x800000;

        public STAbstractType VarType;
        public string VarTypeAsString;
        public TokenList fInitTokens;
        public STExpr InitExpr;
        public int fAllocSize;
        public int OrderNumber;
        public STVarLocale fMemLocale;
        public int VarVisibility;

        public STVariable() { TypeCat = STTypeCat.tcVariable; }
    }

    public class IdentRoot
    {
        public List<STIdentifier> Lista = new List<STIdentifier>();
        public string TargetName;
        public int MaxDataAddress, MaxCodeAddress, DataStart, MaxAlign = 4;

        public STIdentifier Find(string pname)
        {
            // Matches the full qualified name, ignoring case, and returns the first match.
            return Lista.Find(i => string.Equals(i.PNazwa, pname, StringComparison.OrdinalIgnoreCase));
        }

        public STIdentifier Resolve(string name, string prefix)
        {
            STIdentifier res = null;
            foreach (STIdentifier i in Lista)
            {
                // k is where name would begin if PNazwa ends with it. A match must start either at
                // index 0 or right after a '.', so "AX" never matches "X".
                int k = i.PNazwa.Length - name.Length;
                if (k < 0 || (k > 0 && i.PNazwa[k - 1] != '.') || string.Compare(i.PNazwa, k, name, 0, name.Length, StringComparison.OrdinalIgnoreCase) != 0 || i.PNazwa.StartsWith("$ANON."))
                    continue;
                // An exact prefix + "." + name match wins at once. Otherwise the first suffix
                // match is kept, though a library candidate gives way to a later "$DEFAULT." one:
                // with "LIB.X" (from a library) before "$DEFAULT.X", the latter is returned.
                if (string.Equals(i.PNazwa, prefix + "." + name, StringComparison.OrdinalIgnoreCase))
                    return i;
                if (res == null || (res.FromLibrary && i.PNazwa.StartsWith("$DEFAULT.")))
                    res = i;
            }
            return res;
        }

        public IEnumerable<STVariable> GetTreeVars()
        {
            // Iterates a snapshot, so Lista can change while callers consume the sequence. Only
            // members directly in a POU are included.
            foreach (STIdentifier i in Lista.ToArray())
            {
                if (i is STVariable)
                    yield return (STVariable)i;
                else if (i is STPouDef)
                    foreach (STVariable v in ((STPouDef)i).Members)
                        yield return v;
            }
        }

        public STIdentifier QueryGlobalNameType(string pname, out int pos, STTypeCat[] categories)
        {
            for (pos = 0; pos < Lista.Count; pos++)
            {
                STIdentifier i = Lista[pos];
                // Null or empty categories accept any category. On a hit, pos is the index in
                // Lista.
                if (string.Equals(i.PNazwa, pname, StringComparison.OrdinalIgnoreCase) && (categories == null || categories.Length == 0 || Array.IndexOf(categories, i.TypeCat) >= 0))
                    return i;
            }
            // A nested variable has no index in Lista, so pos is -1 both for nested hits and for
            // no match at all.
            pos = -1;
            if (categories == null || categories.Length == 0 || Array.IndexOf(categories, STTypeCat.tcVariable) >= 0)
                foreach (STVariable v in GetTreeVars())
                    if (string.Equals(v.PNazwa, pname, StringComparison.OrdinalIgnoreCase))
                        return v;
            return null;
        }

        // mask: 1 - variables of the project, 2 - variables of imported libraries
        public IEnumerable<STVariable> GetGlobalVarListEx(int mask)
        {
            // Works from a snapshot, as GetTreeVars does, and yields top-level variables only.
            foreach (STIdentifier i in Lista.ToArray())
            {
                STVariable v = i as STVariable;
                if (v != null && (mask & (v.FromLibrary ? 2 : 1)) != 0)
                    yield return v;
            }
        }

        public string ShortestUniqueTypeName(STAbstractType type, out int resolution)
        {
            // resolution is 0 for a null type, 1 when the short name or spelled-out form is
            // returned, and 2 when the qualified name is needed.
            resolution = 0;
            if (type == null)
                return string.Empty;
            resolution = 1;
            if (type.PNazwa.StartsWith("$ANON."))
                return type is STArrayType ? ((STArrayType)type).Declaration(this) : ((STBIStringType)type).Declaration(this);
            foreach (STIdentifier i in Lista)
                if (i != type && i is STAbstractType && string.Equals(i.Nazwa, type.Nazwa, StringComparison.OrdinalIgnoreCase))
                {
                    resolution = 2;
                    return type.PNazwa;
                }
            return type.Nazwa;
        }
    }
}
