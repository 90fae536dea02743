/*
 * Runs the ST compiler without the main window. Compile prepares parser arguments, defines any
 * symbols and compiles text whose line ends are made CRLF; the returned arguments hold the errors
 * and the GlobalRoot symbol tree. VMCodeGenerator then produces the VM instructions in
 * GlobalCodeInstr. GenerateDebugFile writes the XML that the tests query under /CPDev/TARGET.
 * Error tests match an error by kind, by its Position against the line holding a marker, and by
 * text in its description.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml;
using CPDev.STComp05;
using Xunit;

namespace CPDev.Tests
{
    public class CompilerTests
    {
        /// <summary>
        /// Library TESTPRJ: a struct, an array type, globals under an input mark, RETAIN with a
        /// direct address and a $COMMENT, CONSTANT and plain sections, a function, a function
        /// block, and a program run by one cyclic task.
        /// </summary>
        const string Cst = @"(*$LIBRARY TESTPRJ*)
TYPE
  POINT : STRUCT
    X : INT;
    Y : REAL := 1.5;
  END_STRUCT;
  VEC3 : ARRAY[0..2] OF DINT;
END_TYPE

(* GLOBAL VARIABLES *)
VAR_GLOBAL (*$INPUTMARK*) 
 START AT %IX0.0 : BOOL;
END_VAR

VAR_GLOBAL RETAIN 
 COUNTER AT %MW10 (*$COMMENT counts*) : INT := 5;
END_VAR

VAR_GLOBAL CONSTANT 
 LIMIT_VAL : INT := 16#64;
END_VAR

VAR_GLOBAL 
 PT : POINT;
 V : VEC3;
 PERIOD : TIME := T#1s500ms;
END_VAR

(* USER POUs *)
FUNCTION SQUARE : DINT
VAR_INPUT
 A : DINT;
END_VAR
SQUARE := A * A;
END_FUNCTION

FUNCTION_BLOCK ACCU
VAR_INPUT
 IN : INT;
 RESET : BOOL;
END_VAR
VAR_OUTPUT
 SUM : DINT;
END_VAR
IF RESET THEN
 SUM := 0;
ELSE
 SUM := SUM + IN;
END_IF;
END_FUNCTION_BLOCK

PROGRAM MAIN
VAR
 ACC1 : ACCU;
 TOTAL : DINT;
 I : INT;
END_VAR
ACC1(IN := COUNTER, RESET := NOT START, SUM => TOTAL);
FOR I := 0 TO 2 DO
 V[I] := SQUARE(I);
END_FOR;
PT.X := MAX(I, 3);
CASE I OF
 1, 2: COUNTER := 1;
 3..5: COUNTER := 2;
ELSE
 COUNTER := LIMIT_VAL;
END_CASE;
END_PROGRAM

(*$TASKS 
.TASK CYCLIC
.LOOPPARAM 1 100
MAIN
.END_TASK
*)
(*$END_LIBRARY*)
";

        /// <summary>
        /// Turns CRLF into LF, then every LF into CRLF, so "a\r\nb\nc" becomes "a\r\nb\r\nc".
        /// </summary>
        static string Crlf(string s) { return s.Replace("\r\n", "\n").Replace("\n", "\r\n"); }

        /// <summary>
        /// Argument preparation must succeed, and each define must be accepted, before the text is
        /// compiled.
        /// </summary>
        static STParser.ParserArguments Compile(string text, params string[] defines)
        {
            STParser parser = new STParser();
            bool ok;
            STParser.ParserArguments a = parser.PrepareCompilationArguments(null, out ok, "test.cst", 13617, 3, 0, 0);
            Assert.True(ok, Messages(a));
            foreach (string d in defines)
                Assert.True(parser.DefineSingleSymbolFromString(a, d, -4));
            parser.DoCompilationProcess(a, Crlf(text));
            return a;
        }

        static string Messages(STParser.ParserArguments a)
        {
            return string.Join("\n", a.Errors.Items.Select(i => i.ToString()));
        }

        /// <summary>
        /// Zero-based index of the first line containing the marker, or -1. In Prog, the line that
        /// replaces @ has index 6.
        /// </summary>
        static int LineOf(string text, string marker)
        {
            return Crlf(text).Split('\n').ToList().FindIndex(l => l.Contains(marker));
        }

        static void AssertError(string text, string marker, string message)
        {
            STParser.ParserArguments a = Compile(text);
            Assert.Contains(a.Errors.Items, i => i.Kind == CompilerReport.Error && i.Position == LineOf(text, marker) && i.Description.Contains(message));
        }

        [Fact]
        public void ProjectCompilesAndDebugFileListsGlobalsAndTask()
        {
            STParser.ParserArguments a = Compile(Cst);
            Assert.False(a.Errors.HasErrors(), Messages(a));
            VMCodeGenerator gen = new VMCodeGenerator();
            Assert.True(gen.BeginGenerateCode(a), Messages(a));
            string xcp = Path.Combine(Path.GetTempPath(), "cpdev_test.xcp");

            XmlDocument doc = new XmlDocument();
            XmlElement root = doc.CreateElement("CPDev");
            doc.AppendChild(root);
            gen.GenerateDebugFile(doc, root, a, xcp, string.Empty, DebugContents.dc_client_view);
            Func<string, XmlElement> var = n => (XmlElement)doc.SelectSingleNode("/CPDev/TARGET/GLOBAL/VAR[@PName='TESTPRJ." + n + "']");
            Assert.StartsWith("1.", root.GetAttribute("version"));
            // COUNTER at %MW10 gets hex address 2048 + 10, START at %IX0.0 gets 0, and PT, with no
            // AT, lies at 4096 or above.
            Assert.Equal(2048 + 10, Convert.ToInt32(var("COUNTER").GetAttribute("Addr"), 16));
            Assert.Equal("2", var("COUNTER").GetAttribute("Size"));
            Assert.Equal("$DEFAULT.INT", var("COUNTER").GetAttribute("PType"));
            Assert.Equal(0, Convert.ToInt32(var("START").GetAttribute("Addr"), 16));
            Assert.Equal("TESTPRJ.POINT", var("PT").GetAttribute("PType"));
            Assert.Equal("8", var("PT").GetAttribute("Size"));
            // VEC3 holds 3 DINTs of 4 bytes: 12.
            Assert.Equal("12", var("V").GetAttribute("Size"));
            Assert.True(Convert.ToInt32(var("PT").GetAttribute("Addr"), 16) >= 4096);
            Assert.Equal(2, doc.SelectNodes("/CPDev/TARGET/GLOBAL/TYPE[@PName='TESTPRJ.POINT' and @Status='struct type']/FIELDS/FIELD").Count);
            XmlElement lvl = (XmlElement)doc.SelectSingleNode("/CPDev/TARGET/GLOBAL/TYPE[@PName='TESTPRJ.VEC3' and @Status='array']/DIMENSIONS/LEVEL");
            Assert.Equal("0", lvl.GetAttribute("LoBound"));
            Assert.Equal("2", lvl.GetAttribute("UpBound"));
            XmlElement task = (XmlElement)doc.SelectSingleNode("/CPDev/TARGET/TASKS/TASK");
            Assert.Equal("CYCLIC", task.GetAttribute("LName"));
            // LoopType and Cycle come from ".LOOPPARAM 1 100".
            Assert.Equal("1", task.GetAttribute("LoopType"));
            Assert.Equal("100", task.GetAttribute("Cycle"));
            Assert.Equal("counts", doc.SelectSingleNode("/CPDev/TARGET/DATA_MAP/OBJ[@PName='TESTPRJ.COUNTER']/COMMENT").InnerText);
        }

        /// <summary>
        /// @ is replaced by the statement under test; it sits on line index 6.
        /// </summary>
        const string Prog = @"(*$LIBRARY P*)
PROGRAM MAIN
VAR
 X : INT;
END_VAR
X := 1;
@
END_PROGRAM
";

        [Fact]
        public void UndeclaredNameUnknownFunctionAndMissingEndIfAreRejected()
        {
            AssertError(Prog.Replace("@", "X := UNKNOWN_VAR + 1;"), "UNKNOWN_VAR", "UNKNOWN_VAR");
            AssertError(Prog.Replace("@", "X := NOSUCHFUN(X);"), "NOSUCHFUN", "NOSUCHFUN");
            // An IF left open is reported on the IF line, with END_IF in the description.
            AssertError(Prog.Replace("@", "IF X > 0 THEN\r\n X := 2;"), "IF X", "END_IF");
        }

        [Fact]
        public void DefineSwitchesConditionalBlock()
        {
            string text = @"(*$LIBRARY P*)
VAR_GLOBAL
(*$IFDEF SIM*)
 SIMVAL : INT;
(*$ELSE*)
 REALVAL : INT;
(*$ENDIF*)
END_VAR
";
            // Only the compile with SIM defined takes the $IFDEF branch, and the other takes
            // $ELSE.
            STParser.ParserArguments sim = Compile(text, "SIM"), real = Compile(text);
            Assert.NotNull(sim.GlobalRoot.Find("P.SIMVAL"));
            Assert.Null(sim.GlobalRoot.Find("P.REALVAL"));
            Assert.NotNull(real.GlobalRoot.Find("P.REALVAL"));
            Assert.Null(real.GlobalRoot.Find("P.SIMVAL"));
        }

        [Fact]
        public void TokenizerGivesBackSourceText()
        {
            string text = "(*$COMMENT x*) A := 16#FF; (* a (* nested *) b *)\r\n// line\r\nT := T#1s; S := 'it$'s';";
            TokenList tl = new STTokenizer(3).TokenizeSTStream(text.ToCharArray(), STTokenizer.TokStreamType.StandAlone);
            Assert.Equal(text, tl.ToTextStr(false));
            Assert.Equal(STTokenType.TypWinDispSpecialDirectives, tl.Lista[0].Typ);
            Assert.Contains(tl.Lista, t => t.Typ == STTokenType.TypWinDispComments && t.Tekst == "(* a (* nested *) b *)");
            Assert.Contains(tl.Lista, t => t.Typ == STTokenType.TypWinDispNumbers && t.Tekst == "T#1s");
            Assert.Equal(2, tl.Lista.Last().Linia);
        }

        [Fact]
        public void ValidConstructsGetTheirCodeAndInitialValues()
        {
            string text = @"(*$LIBRARY P*)
TYPE
 PT2 : STRUCT X : INT; Y : REAL; END_STRUCT;
 T2 : INT := 5;
END_TYPE
VAR_GLOBAL
 ST : PT2 := (X := 1, Y := 2.5);
 G : T2;
END_VAR
FUNCTION_BLOCK FB1
VAR_INPUT IN : BOOL; END_VAR
VAR_OUTPUT Q : BOOL; END_VAR
Q := IN;
END_FUNCTION_BLOCK
PROGRAM MAIN
VAR X : WORD; Y : INT := 1; I : INT; FBS : ARRAY[1..3] OF FB1; END_VAR
X := %IW0;
%QW2 := X;
FBS[2](IN := %IX1.3);
FOR I := 10 TO 0 BY -Y DO X := X + 1; END_FOR;
END_PROGRAM
";
            STParser.ParserArguments a = Compile(text);
            Assert.False(a.Errors.HasErrors(), Messages(a));
            VMCodeGenerator gen = new VMCodeGenerator();
            Assert.True(gen.BeginGenerateCode(a), Messages(a));
            XmlDocument doc = new XmlDocument();
            doc.AppendChild(doc.CreateElement("CPDev"));
            gen.GenerateDebugFile(doc, doc.DocumentElement, a, "p.xcp", string.Empty, 0);
            Func<string, XmlElement> var = n => (XmlElement)doc.SelectSingleNode("/CPDev/TARGET/GLOBAL/VAR[@PName='P." + n + "']");
            // Joins the text of the instructions that belong to one POU; null selects the
            // instructions with no POU, which hold the global initial values.
            Func<STPouDef, string> code = p => string.Join("\n", gen.GlobalCodeInstr.Where(i => i.Pou == p).Select(i => i.Text));
            int st = Convert.ToInt32(var("ST").GetAttribute("Addr"), 16), g = Convert.ToInt32(var("G").GetAttribute("Addr"), 16);
            Assert.Equal("(X := 1, Y := 2.5)", var("ST").GetAttribute("InitValue"));
            Assert.Equal("5", var("G").GetAttribute("InitValue"));
            // ST's initial value stores X as 2 bytes at its address and Y as 4 bytes at address +
            // 4, written as 4 hex digits.
            Assert.Contains(string.Format("LDA {0:X4}\nPUSHI 1\nSTORE 2\nLDA {1:X4}\nPUSHF 2.5\nSTORE 4", st, st + 4), code(null));
            Assert.Contains(string.Format("LDA {0:X4}\nPUSHI 5\nSTORE 2", g), code(null));
            string main = code((STPouDef)a.GlobalRoot.Find("P.MAIN"));
            Assert.Contains("LDA 0000\nLOAD 2\nSTORE 2", main);
            Assert.Contains("LDA 0402\nLDAI 0\nLOAD 2\nSTORE 2", main);
            // FBS[2] is located with INDEX, and IN is loaded from bit 3 of address 0001, which is
            // %IX1.3, before the call.
            Assert.Contains("LDAI 6\nPUSHI 2\nINDEX 1 2\nOFFS 0\nLDA 0001\nLOAD BIT 3\nSTORE 1\nLDAI 6\nPUSHI 2\nINDEX 1 2\nCALLI P.FB1", main);
            // With step -Y, the end test is built for both step signs and joined with OR, so the
            // loop direction is decided at run time.
            Assert.Contains("OP <= 0\nLDAI 2\nLOAD 2\nOP NEG 0\nPUSHI 0\nOP >= 0\nOP AND 0", main);
            Assert.Contains("OP >= 0\nLDAI 2\nLOAD 2\nOP NEG 0\nPUSHI 0\nOP < 0\nOP AND 0\nOP OR 0", main);
        }

        /// <summary>
        /// The local K of F is set to 7 at every call.
        /// </summary>
        [Fact]
        public void NestedCallKeepsTheOuterArgumentsAndFunctionLocalsGetTheirInitialValue()
        {
            STParser.ParserArguments a = Compile(@"(*$LIBRARY P*)
FUNCTION F : INT
VAR_INPUT A : INT; B : INT; END_VAR
VAR K : INT := 7; END_VAR
F := A - B + K;
END_FUNCTION
PROGRAM MAIN
VAR X : INT; END_VAR
X := F(1, F(2, 3));
END_PROGRAM
");
            VMCodeGenerator gen = new VMCodeGenerator();
            Assert.True(gen.BeginGenerateCode(a), Messages(a));
            Func<string, string> code = p => string.Join("\n", gen.GlobalCodeInstr.Where(i => i.Pou == a.GlobalRoot.Find(p)).Select(i => i.Text));
            Assert.StartsWith("LDA 1006\nPUSHI 7\nSTORE 2\nLDA 1000", code("P.F"));
            // Outer F(1, …) pushes A's address 1002 and value 1, and B's address 1004. The inner
            // call stores 2 and 3 and calls F. Its result, loaded from 1000, is stored into B,
            // then 1 into A, before the outer call, so the pending arguments are not overwritten.
            Assert.Contains("LDA 1002\nPUSHI 1\nLDA 1004\nLDA 1002\nPUSHI 2\nLDA 1004\nPUSHI 3\nSTORE 2\nSTORE 2\nCALL P.F\nLDA 1000\nLOAD 2\nSTORE 2\nSTORE 2\nCALL P.F", code("P.MAIN"));
        }
    }
}
