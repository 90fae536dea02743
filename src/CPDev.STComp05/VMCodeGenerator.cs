// Stand-in for the CPDev VM code generator: the VM instruction set is not part of this program, so code is emitted in the simple stack encoding below.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;

namespace CPDev.STComp05
{
    /* .xcp layout (little endian): "XCP5", u32 generator flags, u32 data size, u32 init code address, u16 task count,
     *   per task: u8 loop type, u32 cycle [ms], u16 program count, per program: u32 code address, u32 instance address;
     *   then code. Instruction = opcode byte + operands. The VM keeps 64-bit values on a stack; aggregates are pushed as addresses.
     *   01 PUSHI i64 | 02 PUSHF f64 | 03 PUSHS u16 len, bytes | 04 LDA i32 absolute data address | 05 LDAI i32 offset in current instance
     *   06 LOAD u8 size (0x80|bit: one bit) | 07 STORE u8 size | 08 OFFS i32 | 09 INDEX i32 low, i32 stride (pops index and address)
     *   0A COPY i32 size (pops source and destination address) | 0B CONV u8 from kind, u8 to kind | 10 OP u8 operator, u8 kind
     *   20 JMP i32 | 21 JZ i32 | 30 CALL i32 code address | 31 CALLI i32 code address (pops instance address) | 32 CALLSTD u16 id, u8 argc
     *   33 CALLLIB u16 len, name | 34 RET | 35 POP
     * Operators: + - * / MOD ** = <> < > <= >= AND OR XOR NOT NEG = 1..17; kinds: 0 signed, 1 unsigned/bits, 2 real, 3 string, 4 bool, 5 time/date. */
    public class VMMemAllocator
    {
        public int BaseAddress;
        /// <summary>
        /// fNext is where the next Alloc starts searching; fMax is the highest end address reserved
        /// or allocated so far.
        /// </summary>
        private int fNext, fMax;
        private readonly List<int[]> fReserved = new List<int[]>();

        /// <summary>
        /// Must run after BaseAddress is set: it restarts both counters there and drops all
        /// reservations.
        /// </summary>
        public void CleanInstance()
        {
            fNext = fMax = BaseAddress;
            fReserved.Clear();
        }

        /// <summary>
        /// Marks a fixed range as half-open [address, address + size) without moving fNext; fMax
        /// still grows, so the reported size covers the range.
        /// </summary>
        public void Reserve(int address, int size)
        {
            fReserved.Add(new[] { address, address + size });
            fMax = Math.Max(fMax, address + size);
        }

        /// <summary>
        /// Bump allocation: the candidate is fNext rounded up to align, and while it overlaps a
        /// reserved range it jumps to that range's end, rounded again. With fNext 5, align 4 and a
        /// reservation [8,12), a 2-byte request tries 8, moves to 12 and leaves fNext at 14. Space
        /// skipped this way is not reused.
        /// </summary>
        public int Alloc(int size, int align)
        {
            int a = align > 1 ? (fNext + align - 1) / align * align : fNext;
            int[] hit;
            while ((hit = fReserved.Find(r => a < r[1] && a + size > r[0])) != null)
                a = align > 1 ? (hit[1] + align - 1) / align * align : hit[1];
            fNext = a + size;
            fMax = Math.Max(fMax, fNext);
            return a;
        }

        public int GetMaxAllocAdress() { return fMax; }
    }

    public class VMCodeBlock
    {
        public List<byte> Bytes = new List<byte>();

        public int Position { get { return Bytes.Count; } }
        public void ClearBlock() { Bytes.Clear(); }
        public void Add(params byte[] b) { Bytes.AddRange(b); }
        /// <summary>
        /// Overwrites four already emitted bytes with value, low byte first: 0x1234 becomes 34 12
        /// 00 00.
        /// </summary>
        public void Patch(int pos, int value) { for (int i = 0; i < 4; i++) Bytes[pos + i] = (byte)(value >> (8 * i)); }
    }

    /// <summary>
    /// One listing line: Address is the offset of the opcode byte, and Pou is the POU being
    /// generated, or null for the header and init code.
    /// </summary>
    public class VMInstr
    {
        public int Address;
        public string Text;
        public STPouDef Pou;
    }

    /// <summary>
    /// Patch is the offset of a four-byte code address operand, filled with Target.CodeAddress once
    /// every POU has been emitted.
    /// </summary>
    public class VMLabel
    {
        public int Patch;
        public STPouDef Target;
    }

    public class VMCodeGenerator
    {
        public VMMemAllocator DataAlloc = new VMMemAllocator();
        public VMMemAllocator CodeAlloc = new VMMemAllocator();
        public VMCodeBlock CodeBlock = new VMCodeBlock();
        public List<VMInstr> GlobalCodeInstr = new List<VMInstr>();
        public List<VMLabel> Etykiety = new List<VMLabel>();
        private int fFlags, fInitAddress;
        private bool fUpCase;
        private STParser.ParserArguments fArgs;
        private STPouDef fPou;
        /// <summary>
        /// One list of pending forward jumps for each open FOR, WHILE or REPEAT loop; EXIT
        /// statements add to the innermost one.
        /// </summary>
        private readonly Stack<List<int>> fExits = new Stack<List<int>>();
        /// <summary>
        /// Position plus one is the operator number written by OP, so '+' is 1 and 'NEG' is 17.
        /// </summary>
        private static readonly string[] Ops = { "+", "-", "*", "/", "MOD", "**", "=", "<>", "<", ">", "<=", ">=", "AND", "OR", "XOR", "NOT", "NEG" };

        public void SetFlags(int generatorFlags) { fFlags = generatorFlags; }

        /// <summary>A name as written out: upper case under option "Global.KeepIdentsInUpCase".</summary>
        private string N(string name) { return fUpCase && name != null ? name.ToUpperInvariant() : name; }

        #region Emission
        /// <summary>
        /// The listing entry is recorded at the opcode's offset before any byte is written. Operand
        /// size follows the boxed runtime type: byte 1, short 2, int 4, long and double 8. Anything
        /// else is taken as a string and written as a 16-bit byte count and UTF-8 bytes, so callers
        /// pass (byte)4 or 0L rather than bare int literals.
        /// </summary>
        private void Emit(string text, byte op, params object[] operands)
        {
            GlobalCodeInstr.Add(new VMInstr { Address = CodeBlock.Position, Text = text, Pou = fPou });
            CodeBlock.Add(op);
            foreach (object o in operands)
            {
                if (o is byte) CodeBlock.Add((byte)o);
                else if (o is short) CodeBlock.Add(BitConverter.GetBytes((short)o));
                else if (o is int) CodeBlock.Add(BitConverter.GetBytes((int)o));
                else if (o is long) CodeBlock.Add(BitConverter.GetBytes((long)o));
                else if (o is double) CodeBlock.Add(BitConverter.GetBytes((double)o));
                else
                {
                    byte[] b = Encoding.UTF8.GetBytes((string)o);
                    CodeBlock.Add(BitConverter.GetBytes((short)b.Length));
                    CodeBlock.Add(b);
                }
            }
        }

        private int EmitJump(string text, byte op, int target)
        {
            // A target of -1 is a placeholder, shown as '?' in the listing until PatchHere fills
            // it; the method returns the offset of the four operand bytes.
            Emit(text + " " + (target < 0 ? "?" : target.ToString("X4")), op, target);
            return CodeBlock.Position - 4;
        }

        /// <summary>
        /// Points each pending jump at the current position. The opcode sits one byte before its
        /// operand, so the listing entry at p - 1 gets its '?' replaced with the address.
        /// </summary>
        private void PatchHere(IEnumerable<int> patches)
        {
            foreach (int p in patches)
            {
                CodeBlock.Patch(p, CodeBlock.Position);
                VMInstr i = GlobalCodeInstr.Last(g => g.Address == p - 1);
                i.Text = i.Text.Replace("?", CodeBlock.Position.ToString("X4"));
            }
        }

        /// <summary>
        /// The target is looked up by name in the global root so that the call uses the definition
        /// registered there. Library POUs are called by name and need no address; any other call
        /// gets a -1 operand and a label that BeginGenerateCode fills at the end.
        /// </summary>
        private void Call(string text, byte op, STPouDef target)
        {
            target = fArgs.GlobalRoot.Find(target.PNazwa) as STPouDef ?? target;
            if (target.FromLibrary)
            {
                Emit("CALLLIB " + N(target.PNazwa), 0x33, N(target.PNazwa));
                return;
            }
            Emit(text + " " + N(target.PNazwa), op, -1);
            Etykiety.Add(new VMLabel { Patch = CodeBlock.Position - 4, Target = target });
        }

        private static STAbstractType Base(STAbstractType t)
        {
            while (t is STAliasDef) t = ((STAliasDef)t).BaseType;
            return t;
        }

        /// <summary>
        /// Kind numbers follow the header comment. A null or other non-elementary type gives 0,
        /// unless it is a string type (3). Elementary kinds not listed here, such as time and date,
        /// give 5.
        /// </summary>
        private static byte Kind(STAbstractType t)
        {
            STElementaryType e = Base(t) as STElementaryType;
            if (e == null) return Base(t) is STBIStringType ? (byte)3 : (byte)0;
            switch (e.Kind)
            {
                case STElemKind.SInt: return 0;
                case STElemKind.UInt:
                case STElemKind.Bits: return 1;
                case STElemKind.Real: return 2;
                case STElemKind.Bool: return 4;
                default: return 5;
            }
        }

        /// <summary>
        /// Elementary and enumeration values move through the stack by value; every other type is
        /// handled as an address and copied with COPY.
        /// </summary>
        private static bool IsScalar(STAbstractType t) { return Base(t) is STElementaryType || Base(t) is STEnumDef; }
        #endregion

        #region Allocation
        private void AllocInstance(STVariable v, bool align)
        {
            // Alignment is the type's own, capped at the root's MaxAlign and at least 1; it is 1
            // when aligning is off or the type is unknown. Size is at least 1, so even an empty
            // variable gets its own address.
            int al = align && v.VarType != null ? Math.Max(1, Math.Min(v.VarType.fAlign, fArgs.GlobalRoot.MaxAlign)) : 1;
            v.fMemLocale = new STVarLocale { OffsetVaue = DataAlloc.Alloc(Math.Max(v.fAllocSize, 1), al) };
        }

        /// <summary>
        /// Generates the whole image in one pass, in an order each step depends on. Data is
        /// allocated first because its total size goes into the header. Code addresses in the task
        /// table and in calls are written as placeholders and patched only after every POU is
        /// emitted. Init code starts at the address written in the header and ends with RET, and
        /// POU code follows it. Returns false when the error list holds errors.
        /// </summary>
        public bool BeginGenerateCode(STParser.ParserArguments a)
        {
            fArgs = a;
            // With the config value missing, the default 1 applies, so names in the listing and
            // the debug file are upper case unless the option is set to 0.
            fUpCase = ConfigManager.ConfigManager.DefaultUsr.ReadConfigInt("Global.KeepIdentsInUpCase", 1) != 0;
            IdentRoot root = a.GlobalRoot;
            LocationList err = a.Errors ?? (a.Errors = new LocationList());
            DataAlloc.BaseAddress = root.DataStart;
            DataAlloc.CleanInstance();
            CodeAlloc.CleanInstance();
            CodeBlock.ClearBlock();
            GlobalCodeInstr.Clear();
            Etykiety.Clear();
            bool align = (a.OtherFlags & STParser.cfNoGlobalAlign) == 0;
            List<STVariable> globals = root.Lista.OfType<STVariable>().ToList();
            // Hardware variables keep the address from their declaration. Reserving it first, with
            // the larger of the variable's size and its locale range, makes every later allocation
            // avoid it.
            foreach (STVariable v in globals.Where(g => (g.VarVisibility & STVariable.vvHardware) != 0 && g.fMemLocale != null))
                DataAlloc.Reserve(v.fMemLocale.OffsetVaue, Math.Max(v.fAllocSize, v.fMemLocale.Range));
            foreach (STVariable v in globals.Where(g => (g.VarVisibility & STVariable.vvHardware) == 0))
                AllocInstance(v, align);
            List<STPouDef> pous = root.Lista.OfType<STPouDef>().ToList();
            // Every POU except function blocks gets one static instance area here, so functions
            // keep parameters, locals and result at fixed addresses. Function block instances lie
            // inside the variables of their type.
            foreach (STPouDef p in pous.Where(p => p.TypeCat != STTypeCat.tcFunctionBlock))
                p.InstanceAddress = DataAlloc.Alloc(p.fAllocSize, align ? Math.Min(p.fAlign, root.MaxAlign) : 1);

            List<STTaskDef> tasks = root.Lista.OfType<STTaskDef>().ToList();
            foreach (STTaskDef t in tasks)
                t.Programs = t.Programs.Select(p => root.Find(p.PNazwa) as STPouDef ?? p).ToList();
            CodeBlock.Add(Encoding.ASCII.GetBytes("XCP5"));
            CodeBlock.Add(BitConverter.GetBytes(fFlags));
            // All data allocation is done by this point, because the size written here is not
            // updated later.
            CodeBlock.Add(BitConverter.GetBytes(DataAlloc.GetMaxAllocAdress()));
            int initPatch = CodeBlock.Position;
            CodeBlock.Add(BitConverter.GetBytes(0));
            CodeBlock.Add(BitConverter.GetBytes((short)tasks.Count));
            foreach (STTaskDef t in tasks)
            {
                CodeBlock.Add((byte)t.LoopType);
                CodeBlock.Add(BitConverter.GetBytes(t.Cycle));
                CodeBlock.Add(BitConverter.GetBytes((short)t.Programs.Count));
                foreach (STPouDef p in t.Programs)
                {
                    // The program's code address is not known yet, so -1 is written and a label
                    // records the spot.
                    Etykiety.Add(new VMLabel { Patch = CodeBlock.Position, Target = p });
                    CodeBlock.Add(BitConverter.GetBytes(-1));
                    CodeBlock.Add(BitConverter.GetBytes(p.InstanceAddress));
                }
            }

            fPou = null;
            fInitAddress = CodeBlock.Position;
            CodeBlock.Patch(initPatch, fInitAddress);
            foreach (STVariable v in globals)
                InitData(v, v.fMemLocale.OffsetVaue);
            foreach (STPouDef p in pous.Where(p => p.TypeCat == STTypeCat.tcProgram && !p.FromLibrary))
                InitMembers(p, p.InstanceAddress);
            Emit("RET", 0x34);

            foreach (STPouDef p in pous.Where(p => !p.FromLibrary))
            {
                fPou = p;
                p.CodeAddress = CodeBlock.Position;
                if (p.TypeCat == STTypeCat.tcUserFunction)   // a function's locals take their initial values on each call
                    foreach (STVariable m in p.Members.Where(m => (m.VarVisibility & (STVariable.vvInpFunPar | STVariable.vvInOutFunPar)) == 0))
                        InitData(m, p.InstanceAddress + m.fMemLocale.OffsetVaue);
                foreach (STStmt s in p.Code)
                    Stmt(s);
                Emit("RET", 0x34);
                p.CodeSize = CodeBlock.Position - p.CodeAddress;
            }
            fPou = null;
            // Only now is every CodeAddress set, so every call and task-table placeholder can be
            // filled.
            foreach (VMLabel l in Etykiety)
                CodeBlock.Patch(l.Patch, l.Target.CodeAddress);
            CodeAlloc.Alloc(CodeBlock.Position, 1);
            return !err.HasErrors();
        }

        private void InitData(STVariable v, int addr) { InitValue(v.VarType, v.InitExpr, addr); }

        /// <summary>Initialises a datum of type vt at addr: with init, else with the initial value of its type (or of its elements and members).</summary>
        private void InitValue(STAbstractType vt, STExpr init, int addr)
        {
            STAbstractType t = Base(vt);
            init = init ?? (vt == null ? null : vt.InitExpr);
            STArrayInit ai = init as STArrayInit;
            STStructInit si = init as STStructInit;
            STExpr mi;
            // An array with an element list or with no initializer is set element by element:
            // element i lies at addr + i * element size, and items past the end of the list fall
            // back to the element type's default. An array given any other expression is copied as
            // a whole by the scalar branch below.
            if (t is STArrayType && (ai != null || init == null))
            {
                STAbstractType et = ((STArrayType)t).TypeOf;
                for (int i = 0; et != null && i < ((STArrayType)t).ElemCount; i++)
                    InitValue(et, ai != null && i < ai.Items.Count ? ai.Items[i] : null, addr + i * et.fAllocSize);
            }
            else if (t is STStructType && (si != null || init == null))
                for (int i = 0; i < ((STStructType)t).MembersCount; i++)
                {
                    // Each member takes the value from the structure initializer when it names
                    // that member, else the member's own initial value.
                    STVariable m = ((STStructType)t).GetMember(i);
                    InitValue(m.VarType, si != null && si.Items.TryGetValue(m, out mi) ? mi : m.InitExpr, addr + m.fMemLocale.OffsetVaue);
                }
            else if (init != null && t != null)
            {
                // This branch covers scalars and any aggregate given a whole value: address,
                // converted value, then STORE or COPY. A scalar with no initial value anywhere
                // emits nothing.
                Emit("LDA " + addr.ToString("X4"), 0x04, addr);
                Value(init, t);
                Store(t);
            }
            else if (t is STPouDef && t.TypeCat == STTypeCat.tcFunctionBlock)
                InitMembers((STPouDef)t, addr);
        }

        private void InitMembers(STPouDef p, int addr)
        {
            foreach (STVariable m in Fields(p))
                InitData(m, addr + m.fMemLocale.OffsetVaue);
        }
        #endregion

        #region Code of statements and expressions
        private void Store(STAbstractType t)
        {
            // Expects the destination address below the value on the stack. For aggregates the
            // value is a source address, and COPY moves fAllocSize bytes.
            if (IsScalar(t)) Emit("STORE " + t.fAllocSize, 0x07, (byte)t.fAllocSize);
            else Emit("COPY " + t.fAllocSize, 0x0A, t.fAllocSize);
        }

        private void Value(STExpr e, STAbstractType target)
        {
            Expr(e);
            // A conversion is added only for scalar targets whose kind differs: an INT expression
            // stored into a REAL target emits CONV 0 2.
            if (IsScalar(target) && e.Type != null && Kind(e.Type) != Kind(target))
                Emit(string.Format("CONV {0} {1}", Kind(e.Type), Kind(target)), 0x0B, Kind(e.Type), Kind(target));
        }

        /// <summary>
        /// Pushes the address of a reference. Globals have no OffsetRelTo and use absolute
        /// addresses. Members of a function are absolute inside its static instance area. All other
        /// members are offsets in the current instance, pushed with LDAI.
        /// </summary>
        private void Addr(STVarRef r)
        {
            STVariable v = r.Root;
            STVarLocale loc = v.fMemLocale ?? new STVarLocale();
            if (loc.OffsetRelTo == null)
                Emit("LDA " + loc.OffsetVaue.ToString("X4"), 0x04, loc.OffsetVaue);
            else if (fPou != null && fPou.TypeCat == STTypeCat.tcUserFunction)
                Emit("LDA " + (fPou.InstanceAddress + loc.OffsetVaue).ToString("X4"), 0x04, fPou.InstanceAddress + loc.OffsetVaue);
            else
                Emit("LDAI " + loc.OffsetVaue, 0x05, loc.OffsetVaue);
            // An in-out parameter holds a four-byte address of the caller's variable, so that
            // address is loaded to reach the variable itself.
            if ((v.VarVisibility & STVariable.vvInOutFunPar) != 0)
                Emit("LOAD 4", 0x06, (byte)4);
            foreach (STAccess acc in r.Path)
            {
                if (acc.Member != null)
                    Emit("OFFS " + acc.Member.fMemLocale.OffsetVaue, 0x08, acc.Member.fMemLocale.OffsetVaue);
                else if (acc.Index != null)
                    for (int i = 0; i < acc.Index.Count && i < acc.Array.Levels.Count; i++)
                    {
                        Expr(acc.Index[i]);
                        // The level's stride is multiplied by the element size to give the byte
                        // stride written with the level's low bound.
                        int stride = acc.Array.Levels[i].Stride * (acc.Array.TypeOf == null ? 0 : acc.Array.TypeOf.fAllocSize);
                        Emit(string.Format("INDEX {0} {1}", acc.Array.Levels[i].LowBoundAsInt, stride), 0x09, acc.Array.Levels[i].LowBoundAsInt, stride);
                    }
                else if (acc.Bit >= 8)
                    Emit("OFFS " + acc.Bit / 8, 0x08, acc.Bit / 8);
            }
        }

        /// <summary>
        /// Leaves a value for bit and scalar references, and only the address for aggregates, which
        /// Store then copies.
        /// </summary>
        private void Load(STVarRef r)
        {
            Addr(r);
            STAccess last = r.Path.LastOrDefault();
            if (last != null && last.Bit >= 0)
                Emit("LOAD BIT " + last.Bit % 8, 0x06, (byte)(0x80 | last.Bit % 8));
            else if (IsScalar(r.Type))
                Emit("LOAD " + r.Type.fAllocSize, 0x06, (byte)r.Type.fAllocSize);
        }

        private void Op(string op, STAbstractType t)
        {
            // '&' is emitted as AND. An operator not in Ops gets number 0, because IndexOf returns
            // -1.
            Emit(string.Format("OP {0} {1}", op, Kind(t)), 0x10, (byte)(Array.IndexOf(Ops, op == "&" ? "AND" : op) + 1), Kind(t));
        }

        /// <summary>
        /// Pushes the value of an expression. When optimizing, an integer expression that folds to
        /// a constant is pushed as one PUSHI. Literals push their boxed value and references load.
        /// Unary and binary operators evaluate their operands left to right and then apply OP, and
        /// calls leave their result.
        /// </summary>
        private void Expr(STExpr e)
        {
            STLiteral l = e as STLiteral;
            STElementaryType et = Base(e.Type) as STElementaryType;
            long cv;
            if (l == null && fArgs.OptimizeLevel > 0 && et != null && et.IsInteger && STParser.EvalConst(e, out cv))
            {
                int bits = 64 - 8 * Math.Min(8, et.fAllocSize);   // folded in the width of the expression's type (INT literals: 16 bits)
                // Shifting left and back narrows the constant to the type's width. For a 2-byte
                // INT, 40000 becomes -25536 through the arithmetic shift, while for a 2-byte
                // unsigned type the logical shift keeps 40000.
                cv = et.Kind == STElemKind.SInt ? cv << bits >> bits : (long)((ulong)cv << bits >> bits);
                Emit("PUSHI " + cv, 0x01, cv);
            }
            else if (l != null)
            {
                if (l.Value is double) Emit("PUSHF " + l.Value, 0x02, (double)l.Value);
                else if (l.Value is string) Emit("PUSHS '" + l.Value + "'", 0x03, (string)l.Value);
                else Emit("PUSHI " + l.Value, 0x01, (long)l.Value);
            }
            else if (e is STVarRef)
                Load((STVarRef)e);
            else if (e is STUnary)
            {
                Expr(((STUnary)e).A);
                Op(((STUnary)e).Op == "-" ? "NEG" : "NOT", e.Type);
            }
            else if (e is STBinary)
            {
                STBinary b = (STBinary)e;
                Expr(b.A);
                Expr(b.B);
                // The operand kind comes from A unless A is a literal, whose type can be narrower
                // than the other side's; then B's type decides.
                Op(b.Op, b.A.IsLiteral ? b.B.Type : b.A.Type);
            }
            else if (e is STCallExpr)
                CallExpr((STCallExpr)e, true);
        }

        /// <summary>
        /// Standard functions take their arguments on the stack and discard the result with POP
        /// when it is not needed. Other POUs take inputs in parameter memory: the function's static
        /// area or, for a function block call, the instance named in the call. Outputs are copied
        /// back after the call, and a function result is read from its result variable.
        /// </summary>
        private void CallExpr(STCallExpr c, bool needResult)
        {
            STStdFunction sf = c.Target as STStdFunction;
            if (sf != null)
            {
                foreach (STArg g in c.Args) Expr(g.Value);
                Emit(string.Format("CALLSTD {0} {1}", sf.Nazwa, c.Args.Count), 0x32, (short)sf.Id, (byte)c.Args.Count);
                if (!needResult) Emit("POP", 0x35);
                return;
            }
            STPouDef p = (STPouDef)c.Target;
            bool fb = c.Instance != null;
            // Address of a parameter: its offset inside the instance named in the call, or its
            // absolute address inside the function's static area.
            Action<STVariable> parAddr = par =>
            {
                if (fb)
                {
                    Addr(c.Instance);
                    Emit("OFFS " + par.fMemLocale.OffsetVaue, 0x08, par.fMemLocale.OffsetVaue);
                }
                else
                    Emit("LDA " + (p.InstanceAddress + par.fMemLocale.OffsetVaue).ToString("X4"), 0x04, p.InstanceAddress + par.fMemLocale.OffsetVaue);
            };
            List<STArg> ins = c.Args.Where(g => !g.IsOutput && g.Param != null).ToList();
            foreach (STArg g in ins)
            {
                parAddr(g.Param);
                // An in-out argument passes the address of the argument variable, which must be a
                // variable reference, and is stored as a four-byte pointer.
                if ((g.Param.VarVisibility & STVariable.vvInOutFunPar) != 0)
                    Addr((STVarRef)g.Value);
                else
                    Value(g.Value, g.Param.VarType);
            }
            // stored once all are computed (last first): a call among the arguments may reuse the same parameters
            for (int i = ins.Count - 1; i >= 0; i--)
            {
                if ((ins[i].Param.VarVisibility & STVariable.vvInOutFunPar) != 0)
                    Emit("STORE 4", 0x07, (byte)4);
                else
                    Store(ins[i].Param.VarType);
            }
            // Function inputs left out of the call get their declared initial values; a function
            // block's unset inputs keep whatever its instance last held.
            if (!fb)
                foreach (STVariable par in p.Params(STVariable.vvInpFunPar).Where(m => m.InitExpr != null && !c.Args.Any(g => g.Param == m)))
                {
                    parAddr(par);
                    Value(par.InitExpr, par.VarType);
                    Store(par.VarType);
                }
            if (fb)
            {
                Addr(c.Instance);
                Call("CALLI", 0x31, p);
            }
            else
                Call("CALL", 0x30, p);
            // Each output is read from parameter memory after the call: destination address first,
            // then the parameter's value (or its address for aggregates), then a store sized by
            // the argument's type.
            foreach (STArg g in c.Args.Where(g => g.IsOutput && g.Param != null))
            {
                Addr((STVarRef)g.Value);
                parAddr(g.Param);
                if (IsScalar(g.Param.VarType)) Emit("LOAD " + g.Param.fAllocSize, 0x06, (byte)g.Param.fAllocSize);
                Store(g.Value.Type ?? g.Param.VarType);
            }
            if (needResult && p.ResultVar != null)
            {
                // Functions return through the result variable in their static area; for
                // aggregates only its address is left.
                int ra = p.InstanceAddress + p.ResultVar.fMemLocale.OffsetVaue;
                Emit("LDA " + ra.ToString("X4"), 0x04, ra);
                if (IsScalar(p.ReturnType)) Emit("LOAD " + p.ReturnType.fAllocSize, 0x06, (byte)p.ReturnType.fAllocSize);
            }
        }

        private void Block(List<STStmt> b)
        {
            if (b != null)
                foreach (STStmt s in b) Stmt(s);
        }

        private void Stmt(STStmt s)
        {
            if (s is STAssign)
            {
                STAssign a = (STAssign)s;
                // The target address goes before the value, as Store and STORE BIT expect.
                Addr(a.Target);
                STAccess last = a.Target.Path.LastOrDefault();
                Value(a.Value, a.Target.Type);
                if (last != null && last.Bit >= 0)
                    Emit("STORE BIT " + last.Bit % 8, 0x07, (byte)(0x80 | last.Bit % 8));
                else if (a.Target.Type != null)
                    Store(a.Target.Type);
            }
            else if (s is STCallStmt)
                CallExpr(((STCallStmt)s).Call, false);
            else if (s is STIf)
            {
                STIf i = (STIf)s;
                List<int> ends = new List<int>();
                // Each condition gets a JZ to the next test and, after its block, a JMP to the
                // end; the JZ is patched to the point just after that JMP. The ELSE block follows
                // the last test, and all end jumps are patched after it.
                for (int k = 0; k < i.Conds.Count; k++)
                {
                    Expr(i.Conds[k]);
                    int next = EmitJump("JZ", 0x21, -1);
                    Block(i.Blocks[k]);
                    ends.Add(EmitJump("JMP", 0x20, -1));
                    PatchHere(new[] { next });
                }
                Block(i.Else);
                PatchHere(ends);
            }
            else if (s is STCase)
            {
                STCase c = (STCase)s;
                List<int> ends = new List<int>();
                foreach (STCaseBranch br in c.Branches)
                {
                    // A branch matches if any of its ranges does. A single value tests '=', a
                    // range tests low <= selector AND selector <= high, and each range after the
                    // first is ORed with the result so far. The selector is evaluated again for
                    // every comparison.
                    for (int k = 0; k < br.Ranges.Count; k++)
                    {
                        long[] r = br.Ranges[k];
                        Expr(c.Selector);
                        Emit("PUSHI " + r[0], 0x01, r[0]);
                        Op(r[0] == r[1] ? "=" : ">=", c.Selector.Type);
                        if (r[0] != r[1])
                        {
                            Expr(c.Selector);
                            Emit("PUSHI " + r[1], 0x01, r[1]);
                            Op("<=", c.Selector.Type);
                            Op("AND", null);
                        }
                        if (k > 0) Op("OR", null);
                    }
                    int next = EmitJump("JZ", 0x21, -1);
                    Block(br.Body);
                    ends.Add(EmitJump("JMP", 0x20, -1));
                    PatchHere(new[] { next });
                }
                Block(c.Else);
                PatchHere(ends);
            }
            else if (s is STFor)
            {
                STFor f = (STFor)s;
                // A FOR without a resolved control variable produces no code, its body included.
                if (f.Var == null) return;
                long step = 1;
                // A missing BY counts as a known step of 1. When the step cannot be folded, step
                // is not used and both end tests are generated.
                bool known = f.By == null || STParser.EvalConst(f.By, out step);
                Addr(f.Var);
                Value(f.From, f.Var.Type);
                Store(f.Var.Type);
                int top = CodeBlock.Position;
                // a step whose sign is known picks the end test; otherwise (var <= To AND By >= 0) OR (var >= To AND By < 0)
                foreach (string cmp in known ? new[] { step < 0 ? ">=" : "<=" } : new[] { "<=", ">=" })
                {
                    Load(f.Var);
                    Expr(f.To);
                    Op(cmp, f.Var.Type);
                    if (known) continue;
                    Expr(f.By);
                    Emit("PUSHI 0", 0x01, 0L);
                    Op(cmp == "<=" ? ">=" : "<", f.By.Type);
                    Op("AND", null);
                }
                if (!known) Op("OR", null);
                // The loop's exit list starts with the end-test jump, so EXIT statements in the
                // body land at the same place after the loop.
                fExits.Push(new List<int> { EmitJump("JZ", 0x21, -1) });
                Block(f.Body);
                // Increment: address, current value, step (evaluated again on each pass, or 1),
                // add, store; then jump back to the end test. The TO expression is also evaluated
                // again on every pass.
                Addr(f.Var);
                Load(f.Var);
                if (f.By != null) Expr(f.By);
                else Emit("PUSHI 1", 0x01, 1L);
                Op("+", f.Var.Type);
                Store(f.Var.Type);
                EmitJump("JMP", 0x20, top);
                PatchHere(fExits.Pop());
            }
            else if (s is STLoop)
            {
                STLoop l = (STLoop)s;
                int top = CodeBlock.Position;
                fExits.Push(new List<int>());
                // WHILE tests at the top and leaves through JZ. REPEAT runs the body first and
                // jumps back to the top while its condition is false; a REPEAT without a condition
                // runs its body once.
                if (!l.IsRepeat)
                {
                    Expr(l.Cond);
                    fExits.Peek().Add(EmitJump("JZ", 0x21, -1));
                }
                Block(l.Body);
                if (l.IsRepeat && l.Cond != null)
                {
                    Expr(l.Cond);
                    EmitJump("JZ", 0x21, top);
                }
                else if (!l.IsRepeat)
                    EmitJump("JMP", 0x20, top);
                PatchHere(fExits.Pop());
            }
            else if (((STJump)s).IsReturn)
                Emit("RET", 0x34);
            else if (fExits.Count > 0)
                fExits.Peek().Add(EmitJump("JMP", 0x20, -1));
        }
        #endregion

        #region Output files
        public void SaveCodeMemBlockToBinFile(string xcpPath)
        {
            File.WriteAllBytes(xcpPath, CodeBlock.Bytes.ToArray());
        }

        /// <summary>
        /// Creates the element in the parent's document, or in parent when it is the document
        /// itself, and sets attributes from name, value pairs; an unpaired last string is ignored.
        /// </summary>
        private static XmlElement Add(XmlNode parent, string name, params string[] attrs)
        {
            XmlElement e = (parent.OwnerDocument ?? (XmlDocument)parent).CreateElement(name);
            for (int i = 0; i + 1 < attrs.Length; i += 2)
                e.SetAttribute(attrs[i], attrs[i + 1]);
            parent.AppendChild(e);
            return e;
        }

        /// <summary>
        /// Collects, once each, the array, structure and function block types reachable from t
        /// through element and member types. Aliases are resolved first, and the Contains check
        /// also stops cycles.
        /// </summary>
        private static void CollectTypes(STAbstractType t, List<STAbstractType> res)
        {
            t = Base(t);
            if (t == null || res.Contains(t) || !(t is STArrayType || t is STStructType || t.TypeCat == STTypeCat.tcFunctionBlock))
                return;
            res.Add(t);
            if (t is STArrayType)
                CollectTypes(((STArrayType)t).TypeOf, res);
            else
                foreach (STVariable m in Fields(t))
                    CollectTypes(m.VarType, res);
        }

        /// <summary>A structure's members, or the members a function block keeps in its instance.</summary>
        private static IEnumerable<STVariable> Fields(STAbstractType t)
        {
            STStructType st = t as STStructType;
            if (st != null)
                return Enumerable.Range(0, st.MembersCount).Select(st.GetMember);
            return ((STPouDef)t).Members.Where(m => (m.VarVisibility & (STVariable.vvInOutFunPar | STVariable.vvTemp)) == 0);
        }

        private string PType(STAbstractType t) { return Base(t) == null ? string.Empty : N(Base(t).PNazwa); }

        /// <summary>
        /// Must follow BeginGenerateCode, whose addresses, code sizes and listing it writes out.
        /// With dc_hide_program, program members and the POUS section are left out.
        /// </summary>
        public XmlElement GenerateDebugFile(XmlDocument doc, XmlElement parent, STParser.ParserArguments a, string xcpFile, string extra, DebugContents contents)
        {
            IdentRoot root = a.GlobalRoot;
            bool hide = (contents & DebugContents.dc_hide_program) != 0;
            if (string.IsNullOrEmpty(parent.GetAttribute("version")))
                parent.SetAttribute("version", "1.0");
            // The compiler version is split into its four bytes, high first, so 0x01020304 reads
            // 1.2.3.4.
            XmlElement target = Add(parent, "TARGET", "Name", root.TargetName ?? string.Empty, "Compiler", string.Format("{0}.{1}.{2}.{3}", STParser.CompilerVersion >> 24, (STParser.CompilerVersion >> 16) & 0xFF, (STParser.CompilerVersion >> 8) & 0xFF, STParser.CompilerVersion & 0xFF));
            if (!string.IsNullOrEmpty(extra))
                Add(target, "EXTRA").InnerText = extra;
            List<STVariable> vars = root.Lista.OfType<STVariable>().ToList();
            List<STPouDef> progs = root.Lista.OfType<STPouDef>().Where(p => p.TypeCat == STTypeCat.tcProgram && !p.FromLibrary && p.InstanceAddress >= 0).ToList();
            List<STAbstractType> types = new List<STAbstractType>();
            foreach (STVariable v in vars.Concat(hide ? new STVariable[0] : progs.SelectMany(p => p.Members)))
                CollectTypes(v.VarType, types);
            XmlElement glob = Add(target, "GLOBAL");
            foreach (STAbstractType t in types)
            {
                XmlElement te = Add(glob, "TYPE", "Status", t is STArrayType ? "array" : "struct type", "PName", N(t.PNazwa), "LName", N(t.Nazwa), "Size", t.fAllocSize.ToString());
                STArrayType at = t as STArrayType;
                if (at != null)
                {
                    te.SetAttribute("PTypeOf", PType(at.TypeOf));
                    XmlElement dims = Add(te, "DIMENSIONS");
                    foreach (STArrayLevel l in at.Levels)
                        Add(dims, "LEVEL", "No", l.LevelNo.ToString(), "LoBound", l.LowBoundAsInt.ToString(), "UpBound", l.UprBoundAsInt.ToString());
                    continue;
                }
                XmlElement fields = Add(te, "FIELDS");
                foreach (STVariable m in Fields(t))
                    Add(fields, "FIELD", "LName", N(m.Nazwa), "PType", PType(m.VarType), "No", m.OrderNumber.ToString(), "ParentOffset", m.fMemLocale.OffsetVaue.ToString(), "Size", m.fAllocSize.ToString());
            }
            // Pairs each variable with its absolute address: globals at their offset, and program
            // members at instance address plus offset.
            List<KeyValuePair<STVariable, int>> located = vars.Where(v => v.fMemLocale != null).Select(v => new KeyValuePair<STVariable, int>(v, v.fMemLocale.OffsetVaue)).ToList();
            if (!hide)
                foreach (STPouDef p in progs)
                    located.AddRange(Fields(p).Where(m => m.fMemLocale != null).Select(m => new KeyValuePair<STVariable, int>(m, p.InstanceAddress + m.fMemLocale.OffsetVaue)));
            foreach (KeyValuePair<STVariable, int> v in located)
            {
                XmlElement ve = Add(glob, "VAR", "Addr", v.Value.ToString("X4"), "Size", v.Key.fAllocSize.ToString(), "PType", PType(v.Key.VarType), "LName", N(v.Key.Nazwa), "PName", N(v.Key.PNazwa), "Type", N(v.Key.VarTypeAsString) ?? string.Empty);
                if ((v.Key.VarVisibility & STVariable.vvHardware) != 0)
                    ve.SetAttribute("At", v.Key.fMemLocale.CodeDeclare);
                TokenList init = v.Key.fInitTokens ?? (v.Key.VarType == null ? null : v.Key.VarType.fInitTokens);
                if (init != null)
                    ve.SetAttribute("InitValue", init.ToTextStr(true).Trim());
            }
            XmlElement tasks = Add(target, "TASKS");
            foreach (STTaskDef t in root.Lista.OfType<STTaskDef>())
            {
                XmlElement te = Add(tasks, "TASK", "LName", N(t.Nazwa), "PName", N(t.PNazwa), "LoopType", t.LoopType.ToString(), "Cycle", t.Cycle.ToString(), "CycleUnit", "ms");
                foreach (STPouDef p in t.Programs)
                    Add(te, "PROGRAM", "PName", N(p.PNazwa), "CodeAddr", p.CodeAddress.ToString("X4"), "Instance", p.InstanceAddress.ToString("X4"));
            }
            // The code size is the full image length, header included, as recorded in CodeAlloc.
            Add(Add(target, "MEMORY_MAP", "Type", "code"), "file", "Name", Path.GetFileName(xcpFile ?? string.Empty), "Size", CodeAlloc.GetMaxAllocAdress().ToString());
            Add(Add(target, "MEMORY_MAP", "Type", "data"), "file", "Start", DataAlloc.BaseAddress.ToString(), "Size", DataAlloc.GetMaxAllocAdress().ToString());
            if ((contents & DebugContents.dc_client_view) != 0)
            {
                XmlElement map = Add(target, "DATA_MAP");
                foreach (KeyValuePair<STVariable, int> v in located)
                {
                    XmlElement o = Add(map, "OBJ", "ObjType", "VAR", "PName", N(v.Key.PNazwa), "Addr", v.Value.ToString("X4"));
                    if (!string.IsNullOrEmpty(v.Key.UserComment))
                        Add(o, "COMMENT").AppendChild(doc.CreateCDataSection(v.Key.UserComment));
                }
            }
            if (!hide)
            {
                XmlElement pe = Add(target, "POUS");
                // Groups listing lines by POU. The header and init code have no POU and are left
                // out, and a POU with no lines gets an empty group.
                ILookup<STPouDef, VMInstr> code = GlobalCodeInstr.Where(i => i.Pou != null).ToLookup(i => i.Pou);
                foreach (STPouDef p in root.Lista.OfType<STPouDef>().Where(p => !p.FromLibrary))
                {
                    XmlElement x = Add(pe, "POU", "PName", N(p.PNazwa), "Kind", p.TypeCat.ToString(), "CodeAddr", p.CodeAddress.ToString("X4"), "CodeSize", p.CodeSize.ToString(), "Size", p.fAllocSize.ToString());
                    if ((contents & DebugContents.dc_source_info) != 0)
                    {
                        x.SetAttribute("FirstLine", p.DeclLine.ToString());
                        x.SetAttribute("LastLine", p.LastLine.ToString());
                    }
                    if ((contents & DebugContents.dc_source_quotation) != 0 && p.SourceText != null)
                        Add(x, "SOURCE").AppendChild(doc.CreateCDataSection(p.SourceText));
                    if ((contents & DebugContents.dc_remove_vmasm) == 0)
                        Add(x, "VMASM").AppendChild(doc.CreateCDataSection(string.Join("\r\n", code[p].Select(i => i.Address.ToString("X4") + ": " + i.Text))));
                }
            }
            return target;
        }
        #endregion
    }
}
