/*
 * Holds the compiler's records for Structured Text functions, the kinds of data type, VM system
 * commands and tasks. Functions and tasks also act as project tree items: they write themselves to
 * and read themselves from XML elements, fill tree nodes with icon, tag and context menu, and open
 * a modal property dialog. Each type builds a one-line text description in DumpData from the size,
 * constraint flag and initial value fields of its base class. Every Assign override checks that
 * the source is the same class, throws otherwise, runs base.Assign and then copies its own fields.
 * Name lookups scan a list front to back, ignore case and stop at the first match.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using CPDev.CPD_Objects;
using CPDev.TreeItems;
using CPDev;
using CPDev.STComp05;

namespace CPDev.STComp04
{

    /// <summary>
    /// A function entry that is both a symbol and a tree item; its members are searched by
    /// GetMember, and its source text is held in PhysCodeKbd between XML load and save.
    /// </summary>
    public class STFunction:STBinder
    {
        /// <summary>
        /// Parameter variables in declaration order; Assign makes two functions share one list
        /// object rather than copying it.
        /// </summary>
        public List<STVariable> Parametry;
        public bool BuildIn;                    //  Jest funkcj¹ wbudowan¹
        public STAbstractType ReturnType;       //  Zwraca równie¿ wartoœæ
        public bool   MulitArg;                 //  Funkcja przyjmuje zmienn¹ liczbê argumentów

        public string BuildInVMCode;
        public string Description;
        
        // s³u¿y do przechowywania identyfikatora typu zwracanego przez
        // funkcjê pod wyst¹pieniem w momencie wczytywania ze Ÿród³a

        public string ReturnTypeAsString;

        /// <summary>
        /// Starts as a user function with no parameters, an empty member list and no resolved
        /// return type. ReturnType must be set before DumpData is called, because DumpData reads
        /// its Nazwa.
        /// </summary>
        public  STFunction():base()
        {
            BuildIn = false;
            Parametry = new List<STVariable>();
            ReturnType = null;
            TypeCat = STTypeCat.tcUserFunction;
            Members = new IdentifierList();
        }

        /// <summary>
        /// Builds the text by appending in a fixed order. For example, a non-built-in function
        /// named MAX returning a type named INT with no parameters gives text starting "MAX :
        /// funkcja; wbud: False; rezultat: INT; param: ; wieloarg: False;".
        /// </summary>
        public override string DumpData()
        {
	        System.Text.StringBuilder FStr = new System.Text.StringBuilder(this.Nazwa);
	        
	        FStr.Append(" : funkcja; wbud: ");
	        FStr.Append(this.BuildIn);
	        
	        // The VM code is printed only for built-in functions.
	        if (this.BuildIn)
	        {
	            FStr.Append("; vmcode: ");
		        FStr.Append(this.BuildInVMCode);
            }
            
	        FStr.Append("; rezultat: ");
	        FStr.Append(this.ReturnType.Nazwa);
	        
	        FStr.Append("; param: ");
	        // Each parameter's own DumpData is wrapped in "<*>" markers, so nested descriptions
	        // stay separable.
	        foreach (STVariable zm in this.Parametry)
	        {
                FStr.Append("<*>");
                FStr.Append(zm.DumpData());
                FStr.Append("<*>, ");
            }

            FStr.Append("; wieloarg: ");
            FStr.Append(MulitArg);
            
            FStr.Append("; init.code: <*>\nRemoved<*>;");
            
            FStr.Append("\n implement: <*>\nRemoved<*>;");
            
	        return FStr.ToString();

        }

        /// <summary>
        /// Returns false when the object is marked CrFrXMLSrc or the element is not FUNCTION. On
        /// success only the name, the return type text and the CODE body are taken; PName is
        /// written by SetDataToXmlSrc but is not read back here.
        /// </summary>
        public override bool GetDataFromXmlSrc(XmlDocument doc, XmlElement elm, int Flags)
        {
            if (CrFrXMLSrc)
                return false;

            if (elm.Name.Equals("FUNCTION"))
            {
                this.LNazwa = elm.GetAttribute("LName");
                // Only the type identifier text is stored; ReturnType itself stays unresolved by
                // this method.
                ReturnTypeAsString = elm.GetAttribute("Type");

                // If several CODE children exist, each overwrites PhysCodeKbd, so the last one
                // wins; other child elements are skipped.
                foreach (XmlNode cn in elm.ChildNodes)
                {
                    XmlElement ce = cn as XmlElement;
                    if (ce != null)
                    {
                        switch (ce.Name)
                        {
                            case "CODE":
                                PhysCodeKbd = CPD_Objects.CPD_Objs.ExtractTextContent(ce);
                                break;
                        }
                    }
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Mirror of GetDataFromXmlSrc: LName, PName and Type attributes plus a CODE child holding
        /// the source as CDATA. Returns null without writing when CrFrXMLSrc is set.
        /// </summary>
        public override XmlElement  SetDataToXmlSrc(XmlDocument doc, XmlElement parent)
        {
            if (CrFrXMLSrc) return null;
            
            XmlElement item = doc.CreateElement("FUNCTION");
            XmlAttribute attrib;
            XmlElement ce;

            // LName is written from Nazwa, while loading stores it into LNazwa.
            attrib = doc.CreateAttribute("LName"); attrib.Value = this.Nazwa;
            item.Attributes.Append(attrib);
            
            attrib = doc.CreateAttribute("PName"); attrib.Value =this.PNazwa;
            item.Attributes.Append(attrib);

            // ReturnTypeAsString is written, not ReturnType, so the type text survives even if it
            // was never resolved.
            attrib = doc.CreateAttribute("Type"); attrib.Value = this.ReturnTypeAsString;
            item.Attributes.Append(attrib);
                           
            ce = doc.CreateElement("CODE");
            ce.AppendChild(CPD_Objects.CPD_Objs.CreateCDataSection(doc, ce, this.PhysCodeKbd));
            item.AppendChild(ce);

            // With no parent the element becomes the document root.
            if (parent == null)
            {
                doc.AppendChild(item);
            }
            else
            {
                parent.AppendChild(item);
            }
            return item;
        }

        /// <summary>
        /// The dialog is modal and disposed before its result is returned.
        /// </summary>
        public override DialogResult ShowPropPage(Form parent)
        {
            CPD_FunctionForm fn = new CPD_FunctionForm();
            fn.Item = this;
            DialogResult r = fn.ShowDialog(parent);
            fn.Dispose();
            return r;
        }

        /// <summary>
        /// With IsUpdate the given Parent node itself is refreshed; otherwise a new child node is
        /// added under Parent. A disabled function gets the negated component id as its icon index.
        /// </summary>
        public override void UpdateNodes(System.Windows.Forms.TreeNodeCollection Kolekcja, System.Windows.Forms.TreeNode Parent, bool IsUpdate)
        {
            if (IsUpdate)
            {
                Parent.Text = this.LNazwa;
                if (DisabledItem)
                    CPD_Objs.SetIconsForNode(Parent, -(int)CPD_Objs.CPDComponent.Function);
                else 
                    CPD_Objs.SetIconsForNode(Parent, (int)CPD_Objs.CPDComponent.Function);
                // The node's Tag points back to this object, which links the tree selection to the
                // function.
                Parent.Tag = this;
                Parent.ContextMenuStrip = this.ReturnPopupMenu();
            }
            else
            {
                TreeNode tn = Parent.Nodes.Add(this.LNazwa);
                if (DisabledItem)
                    CPD_Objs.SetIconsForNode(tn, -(int)CPD_Objs.CPDComponent.Function);
                else 
                    CPD_Objs.SetIconsForNode(tn, (int)CPD_Objs.CPDComponent.Function);
                tn.Tag = this;
                tn.ContextMenuStrip = this.ReturnPopupMenu();
            }
        }

        public override ContextMenuStrip ReturnPopupMenu()
        {
            return Program.MainForm.pmPropertyCtx;
        }

        public override int ReturnClassID()
        {
            return (int)CPD_Objs.CPDComponent.Function;
        }



        /// <summary>
        /// Copies scalar fields and shares the parameter list and return type object with the
        /// source.
        /// </summary>
        public override void Assign(CPD_Objs src, int Flags)
        {
            STFunction f = src as STFunction;
            if (f == null)
                throw new Exception("Try to assign non STFunction to STFunction");

            base.Assign(src, Flags);
            this.Parametry = f.Parametry;
            this.BuildIn = f.BuildIn;
            this.ReturnType = f.ReturnType;
            this.MulitArg = f.MulitArg;
            this.BuildInVMCode = f.BuildInVMCode;
            this.Description = f.Description;
            this.ReturnTypeAsString = f.ReturnTypeAsString;
        }

        

        /// <summary>
        /// Walks Members until the first name match, compared case-insensitively in the current
        /// culture. With LinkLevel true any match is returned. With LinkLevel false only a variable
        /// whose VarVisibility contains the protected, private or public bit is returned; every
        /// other hit gives null.
        /// </summary>
        public override STIdentificator GetMember(string LName, bool LinkLevel)
        {
            int idx = 0;
            STIdentificator sti;
            STIdentificator found = null;

            while (idx < Members.Lista.Count && found == null)
            {
                sti = Members.Lista[idx];
                if (sti.LNazwa.Equals(LName, StringComparison.CurrentCultureIgnoreCase))
                {
                    found = sti;
                }
                else
                {
                    idx++;
                }
            }
            if (!LinkLevel)
            {
                if (found is STVariable)
                {
                    STVariable sf = found as STVariable;
                    // For example, a VarVisibility holding only bits outside these three flags
                    // makes the AND zero, so the variable is not returned.
                    if ((sf.VarVisibility & ((int)STVisibility.visProtected | (int)STVisibility.visPrivate | (int)STVisibility.visPublic)) != 0)
                        return sf;
                    else return null;
                }
                else return null;
            }
            return found;
        }
    };

    // Typ prosty o nadanej nazwie
    public class STBuidInType:STAbstractType  
    {
        /// <summary>
        /// Creates an unconstrained built-in type whose size in bytes and initial value text come
        /// from the caller; MemLocCalc is left null.
        /// </summary>
        public STBuidInType(string Nazwa, int _AllocBytes, string  InitVal):base()
        {
            this.PNazwa = Nazwa;  // bez &
            this.AllocBytes = _AllocBytes;
            Constrained  =  false;
            MemLocCalc = null;
            TypeCat = STTypeCat.tcBuildInType;
            this.InitVal = InitVal;
        }

        /// <summary>
        /// Example: a type named INT of 2 bytes with init "0" gives "INT : wbud.typ;  alok.pam: 2;
        /// ograniczona : False; wart.pocz : \"0\";".
        /// </summary>
        public override string DumpData()
        {
	        System.Text.StringBuilder  sb = new System.Text.StringBuilder(this.Nazwa);
	        
	        sb.Append(" : wbud.typ; ");
            sb.Append(" alok.pam: ");
	        sb.Append(AllocBytes);
	        
	        sb.Append("; ograniczona : ");
            sb.Append(Constrained);
            sb.Append("; wart.pocz : \"");
            sb.Append(this.InitVal);
            sb.Append("\";");
            
	        return(sb.ToString());
            
        }


    };  // STBIType

    /// <summary>
    /// A named type derived from a basic type by name, with optional low and high limits held as
    /// variables.
    /// </summary>
    public class STAliasType:STAbstractType  
    {
        
        /// <summary>
        /// Kept as a name string; CopyParamFrom fills it from the basic type's Nazwa.
        /// </summary>
        public string BasicName;  // typ podstawowy
        public STVariable LowConstraint;  // Wartoœci graniczne
        public STVariable HighConstraint;
        public string Description;

        public STAliasType():base()             // konstruktor
        {
            TypeCat = STTypeCat.tcAliasType;
        }

        public override string DumpData()
        {
	        System.Text.StringBuilder sb = new System.Text.StringBuilder(this.Nazwa);
	        
	        sb.Append(" : alias.typ; ");
	        
	        sb.Append(" typ.podst: ");
	        sb.Append(BasicName);
	        
	        sb.Append("; alok.pam: ");
	        sb.Append(AllocBytes);
	        
	        sb.Append("; ograniczona: ");
	        sb.Append(Constrained);
	        
            sb.Append("; wart.pocz: \"");
	        sb.Append(InitVal);

	        sb.Append("\"; ");

	        // When Constrained is true both LowConstraint and HighConstraint must be set, because
	        // their InitValue is read here.
	        if (Constrained)
	        {
	            sb.Append(" dol.ogr: \"");
	            sb.Append(LowConstraint.InitValue);
	            
	            sb.Append("\"; gór.ogr: \"");
	            sb.Append(HighConstraint.InitValue);

	            sb.Append("\";");
            }
	        
            return(sb.ToString());
        }

        /// <summary>
        /// Takes the name, size, constraint flag and initial value from the basic type; a null
        /// argument leaves every field unchanged. The limit variables are not copied.
        /// </summary>
        public void CopyParamFrom(STAbstractType basicType)
        {
            if (basicType != null)
            {
                this.BasicName = basicType.Nazwa;
                this.AllocBytes = basicType.AllocBytes;
                this.Constrained = basicType.Constrained;
                this.InitVal = basicType.InitVal;
            }
        }

    }//  STAliasType

    /// <summary>
    /// A structure type whose fields are looked up by name.
    /// </summary>
    public class STStructType : STAbstractType
    {
        /// <summary>
        /// Field order here is the order DumpData prints.
        /// </summary>
        public List<STVariable> Fields;

        public STStructType(string StructName)
            : base()
        {
            Fields = new List<STVariable>();
            PNazwa = StructName;
            TypeCat = STTypeCat.tcStructType;
        }

        /// <summary>
        /// Compares names ignoring case in the invariant culture, so results do not depend on the
        /// machine's culture.
        /// </summary>
        public bool HasField(string Name)
        {
            bool found = false;
            int idx = 0;
            while (idx < Fields.Count && !found)
            {
                if (Fields[idx].Nazwa.Equals(Name, StringComparison.InvariantCultureIgnoreCase))
                    found = true;
                else
                    idx++;
            }
            return found;
        }

        public STVariable GetField(string Name)
        {
            STVariable found = null;
            int idx = 0;
            while (idx < Fields.Count && found == null)
            {
                if (Fields[idx].Nazwa.Equals(Name, StringComparison.InvariantCultureIgnoreCase))
                    found = Fields[idx];
                else
                    idx++;
            }
            return found;

        }
        
        /// <summary>
        /// Ignores LinkLevel: every field is visible through this lookup, unlike the visibility
        /// filter in STFunction.GetMember.
        /// </summary>
        public override STIdentificator GetMember(string LName, bool LinkLevel)
        {
            return GetField(LName);
        }
        
        /// <summary>
        /// Each field is printed with its Reserved1 value labelled "ord", its name and its type's
        /// PNazwa, so every field's VarType must be set.
        /// </summary>
        public override string DumpData()
        {
	        System.Text.StringBuilder sb = new System.Text.StringBuilder(this.Nazwa);
	        
	        sb.Append(" : struktura; rozmiar: ");
	        sb.Append(AllocBytes);
	        
	        sb.Append("; ogr: ");
            sb.Append(Constrained);
	        
            sb.Append("; wart.pocz: \"");
	        sb.Append(this.InitVal);
            sb.Append("\"; pola: ");
	        
	        foreach(STVariable fld in this.Fields)
	        {
	            sb.Append("<*> ord: ");
	            sb.Append(fld.Reserved1);
	            sb.Append("; nazw: ");
                sb.Append(fld.Nazwa);
	            sb.Append("; typ: ");
	            sb.Append(fld.VarType.PNazwa);
	            sb.Append("; <*>, ");
            }

	        sb.Append(';');
            return (sb.ToString());
        }
    

    } // STStructType

    /// <summary>
    /// Enumeration type whose values are kept as identifiers in declaration order.
    /// </summary>
    public class STEnumType : STAbstractType
    {
        public List<STIdentificator> Values;

        public STEnumType()             // konstruktor
            : base()
        {
            Values = new List<STIdentificator>();
            TypeCat = STTypeCat.tcEnumType;
        }
        /// <summary>
        /// Matches value names ignoring case in the current culture, so it can differ from the
        /// invariant-culture field search in STStructType.
        /// </summary>
        public bool HasValue(string fstr)
        {
            bool found = false;
            int idx = 0;
            while (idx < Values.Count && !found)
            {
                if (Values[idx].Nazwa.Equals(fstr, StringComparison.CurrentCultureIgnoreCase))
                    found = true;
                else
                    idx++;
            }
            return found;
        }

        /// <summary>
        /// Each value is printed through its own DumpData, wrapped in "&lt;*&gt;" markers.
        /// </summary>
        public override string DumpData()
        {
	        System.Text.StringBuilder sb = new System.Text.StringBuilder(this.Nazwa);

	        sb.Append(" : enum.typ; ");
	        
	        sb.Append(" alok.pam : ");
	        sb.Append(AllocBytes);
	        
	        sb.Append("; ograniczona: ");
	        sb.Append(Constrained);
	        
            sb.Append("; wart.pocz: \"");
	        sb.Append(this.InitVal);
	        sb.Append("\"; wartoœci: ");
	        
	        foreach(STIdentificator vident in this.Values)
	        {
	            sb.Append("<*>");
	            sb.Append(vident.DumpData());
	            sb.Append("<*>, ");
	        }
	        sb.Append(';');
	        return(sb.ToString());
        }
        
    }; // STEnumType

    /// <summary>
    /// Array type with one STArrayLevel per dimension and an element type.
    /// </summary>
    public class STArrayType : STAbstractType
    {
        public List<STArrayLevel> Levels;
        public STAbstractType TypeOf;
        /// <summary>
        /// Element type identifier text, kept apart from the resolved TypeOf object.
        /// </summary>
        public string TypeOfAsString;
        /// <summary>
        /// Tokens of the initializer, kept for later processing.
        /// </summary>
        public List<BasicToken> InitTokens = new List<BasicToken>(); // na zapamiêtanie inicjalizacji
        
        
        public STArrayType()             // konstruktor
            : base()
        {
            Levels = new List<STArrayLevel>();
            TypeCat = STTypeCat.tcArrayType;
        }

        /// <summary>
        /// TypeOf must be set before this runs, because its Nazwa is read; each level prints its
        /// number and its lower and upper bounds.
        /// </summary>
        public override string DumpData()
        {
	        System.Text.StringBuilder sb = new System.Text.StringBuilder(this.Nazwa);
	        
	        sb.Append(" : tablica; wymiar: ");
	        sb.Append(Levels.Count);
	        
	        sb.Append("; podst.typ: ");
            sb.Append(TypeOf.Nazwa);
	        
	        sb.Append("; rozm.pam: ");
	        sb.Append(AllocBytes);
	        
	        sb.Append("; zakr: ");
	        foreach(STArrayLevel al in Levels)
	        {
	            sb.Append("<*> poz: ");
	            sb.Append(al.LevelNo);
	            sb.Append("; doln: ");
	            sb.Append(al.LowBound);
	            sb.Append("; gór: ");
	            sb.Append(al.UprBound);
	            
	            sb.Append("<*>, ");
	        }
	        
	        sb.Append("; init: <*>");
	        sb.Append(InitVal);
	        sb.Append("<*>;");
	        
	        return(sb.ToString());
        }

    } // STArrayType

    
    /// <summary>
    /// Bounds of one array dimension; the values are stored as given and not checked against each
    /// other.
    /// </summary>
    public class STArrayLevel
    {
        public int LevelNo;
        public int LowBound;
        public int UprBound;

        public STArrayLevel(int PLevelNo, int PLowB, int PUprB)
        {
            this.LevelNo = PLevelNo;
            this.LowBound = PLowB;
            this.UprBound = PUprB;
	    }
    }
    
    /// <summary>
    /// String type whose allocation adds a fixed four-byte overhead to the character space.
    /// </summary>
    public class STBIStringType : STBuidInType
    {
        public int FixedStatus;
        public int SpaceSize;

        /// <summary>
        /// Overhead added to every string's character space when computing AllocBytes.
        /// </summary>
        private const int InternalStringSize = 4;
        public const string StandardDefaultInit = "''";

        /// <summary>
        /// Unnamed default with 255 bytes passed straight as AllocBytes and SpaceSize left at 0, so
        /// GetStringMaxLength returns 251 here.
        /// </summary>
        public STBIStringType()
            : base(string.Empty, 255, StandardDefaultInit)
        {
            TypeCat = STTypeCat.tcStringType;
        }
        
        /// <summary>
        /// Example: MaxLengthBytes 80 gives SpaceSize 80 and AllocBytes 84.
        /// </summary>
        public STBIStringType(string Nazwa, int MaxLengthBytes, string InitValue)
            : base(Nazwa, MaxLengthBytes + InternalStringSize, InitValue )
        {
            SpaceSize      = MaxLengthBytes;
            TypeCat = STTypeCat.tcStringType;
        }

        /// <summary>
        /// Keeps SpaceSize and AllocBytes consistent: newLen 32 gives AllocBytes 36.
        /// </summary>
        public void SetStringMaxLength(int newLen)
        {
            SpaceSize = newLen;
            AllocBytes = newLen + InternalStringSize;
        }

        /// <summary>
        /// Derives the length from AllocBytes, so it returns newLen after SetStringMaxLength.
        /// </summary>
        public int GetStringMaxLength()
        {
            return AllocBytes - InternalStringSize;
        }

        /// <summary>
        /// A name containing '?' produces a sized declaration such as "STRING[80]" from SpaceSize;
        /// any other name gives plain "STRING".
        /// </summary>
        public string MakeStringDeclaration()
        {
            return Nazwa.IndexOf('?') != -1 ? string.Format("STRING[{0}]", SpaceSize) : "STRING";
        }
    }


    /// <summary>
    /// System command of the virtual machine, with VM code, parameters and description.
    /// </summary>
    public class STVMSysCmd : STIdentificator
    {
        public string BuildInVMCode;
        public List<STVariable> Parametry;
        public string Description;

        public STVMSysCmd()
        {
            TypeCat = STTypeCat.tcSysProc;
            Parametry = new List<STVariable>();
        }

        /// <summary>
        /// Shares the parameter list with the source instead of copying it.
        /// </summary>
        public override void Assign(CPD_Objs src, int Flags)
        {
            STVMSysCmd c = src as STVMSysCmd;
            if (c == null)
            {
                throw new Exception("Try to assign non STVMSysCmd to STVMSysCmd");
            }
            base.Assign(src, Flags);
            BuildInVMCode = c.BuildInVMCode;
            Parametry = c.Parametry;
            Description = c.Description;

        }

    }

    /// <summary>
    /// Task entry that lists the programs it runs, with a loop kind and an interval.
    /// </summary>
    public class STTask : STIdentificator
    {
        public List<STProgram> CallProgram;

        [Obsolete("No longer needed and will be removed in future versions")]
        public List<STVarLocale> CallPrgData;

        public int TaskType;
        public int TimeInterval;

        /// <summary>
        /// Constructor
        /// </summary>
        public STTask()
            : base()
        {
            // Starts with room for two programs, TaskType 0 and TimeInterval 200 unless changed by
            // XML or Assign.
            CallProgram = new List<STProgram>(2);
            CallPrgData = new List<STVarLocale>();
            TypeCat = STTypeCat.tcTask;
            TaskType = 0;
            TimeInterval = 200;
        }

        /// <summary>
        /// Both lists are filled through STUtils.AssignLists; the scalar fields are copied
        /// directly.
        /// </summary>
        public override void Assign(CPD_Objs src, int Flags)
        {
            STTask t = src as STTask;
			if (t == null)
                throw new Exception("Try to assign non STTask to STTask");

            base.Assign(src, Flags);
            STUtils.AssignLists(this.CallProgram, t.CallProgram);
            STUtils.AssignLists(this.CallPrgData, t.CallPrgData);
            this.TaskType = t.TaskType;
            this.TimeInterval = t.TimeInterval;
        }

        public override int ReturnClassID()
        {
            return (int)CPD_Objs.CPDComponent.Task;
        }

        public override DialogResult ShowPropPage(Form parent)
        {
            CPD_TaskForm fn = new CPD_TaskForm();
            fn.Item = this;
            DialogResult r = fn.ShowDialog(parent);
            fn.Dispose();
            return r;
        }

        public override ContextMenuStrip ReturnPopupMenu()
        {
            return Program.MainForm.pmPropertyCtx;
        }

        /// <summary>
        /// Same pattern as STFunction.UpdateNodes, but with the Task icon, no disabled state and
        /// the node text taken from Nazwa.
        /// </summary>
        public override void UpdateNodes(TreeNodeCollection Kolekcja, TreeNode Parent, bool IsUpdate)
        {
            if (IsUpdate)
            {
                Parent.Text = this.Nazwa;
                CPD_Objs.SetIconsForNode(Parent, (int)CPD_Objs.CPDComponent.Task);
                Parent.Tag = this;
                Parent.ContextMenuStrip = this.ReturnPopupMenu();
            }
            else
            {
                TreeNode tn = Parent.Nodes.Add(this.Nazwa);
                CPD_Objs.SetIconsForNode(tn, (int)CPD_Objs.CPDComponent.Task);
                tn.Tag = this;
                tn.ContextMenuStrip = this.ReturnPopupMenu();
            }

        }

        /// <summary>
        /// Unlike STFunction, there is no CrFrXMLSrc check, so an element is always built. The
        /// programs go under TASK_NAMES, one TASK_NAME each, with pname, lname and a running ord of
        /// 0, 1, 2 in list order.
        /// </summary>
        public override XmlElement SetDataToXmlSrc(XmlDocument doc, XmlElement parent)
        {
            XmlElement item = doc.CreateElement("TASK");
            XmlAttribute attrib;

            attrib = doc.CreateAttribute("pname"); attrib.Value = this.PNazwa; item.Attributes.Append(attrib);
            attrib = doc.CreateAttribute("lname"); attrib.Value = this.Nazwa; item.Attributes.Append(attrib);
            item.SetAttribute("loop_kind", Convert.ToString(TaskType));
            item.SetAttribute("interval", Convert.ToString(TimeInterval));

            XmlElement programs = doc.CreateElement("TASK_NAMES");
            item.AppendChild(programs);
            int count = 0;
            foreach (STProgram sti in this.CallProgram)
            {
                XmlElement prog = doc.CreateElement("TASK_NAME");
                programs.AppendChild(prog);
                attrib = doc.CreateAttribute("pname"); attrib.Value = sti.PNazwa; prog.Attributes.Append(attrib);
                attrib = doc.CreateAttribute("lname"); attrib.Value = sti.Nazwa; prog.Attributes.Append(attrib);
                attrib = doc.CreateAttribute("ord"); attrib.Value = Convert.ToString(count++); prog.Attributes.Append(attrib);
            }

            // zak³adam ¿e do zewnêtrznego pliku nie musi byæ zapisywane powi¹zanie z programami 
            // (pokazywane w oknie Editor access plus sprawy z tego zwi¹zane)
            if (parent == null)
            {
                doc.AppendChild(item);
            }
            else
            {
                parent.AppendChild(item);
            }
            return item;


        }

        /// <summary>
        /// Missing or non-numeric loop_kind or interval attributes leave the current values, for
        /// example the default interval of 200. The rest of the element is read by the base class,
        /// and its result is returned.
        /// </summary>
        public override bool GetDataFromXmlSrc(XmlDocument doc, XmlElement elm, int Flags)
        {
            int v;
            if (int.TryParse(elm.GetAttribute("loop_kind"), out v)) TaskType = v;
            if (int.TryParse(elm.GetAttribute("interval"), out v)) TimeInterval = v;
            return base.GetDataFromXmlSrc(doc, elm, Flags);
        }

    }
    
}
