using System;
using System.Collections.Generic;
using System.Resources;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using CPDev.CPD_Objects;
using CPDev.ConfigManager;
using CPDev.Public;
using CPDev.TreeItems;

namespace CPDev.STComp04
{
	/// Klasa reprezentujaca document program ST w projekcie (zasadnicza czesc projektu).
	/// Program zawiera w sobie identyfikatore lokalne i wywolania funkcji z kodem PLC,
	/// ktore przy starcie beda alokowane w pamieci zmiennych lokalnych.
	public class STProgram : STBinder
	{
		/// Konstruktor.
		public STProgram()
		{
			// Zmienne na poziomie programu sa przechowywane w kolekcji Members w klasie bazowej STBinder;
			Members = new IdentifierList();
			Members.InternalListName = "Identyfikatory lokalne";

			TypeCat = STTypeCat.tcProgram;
			PhysCodeKbd = string.Empty;
		}

		public override int ReturnClassID() { return clsid_Program;}

		/// Wyswietlenie okien w celu ustawienia parametrow identyfikatora.
		public override DialogResult ShowPropPage(Form parent)
		{
			CPD_ProgramForm f = new CPD_ProgramForm();
			f.Item = this;
			DialogResult r = f.ShowDialog(parent);
			// A form shown with ShowDialog is not disposed when it closes, so it is disposed here
			// after the result is read.
			f.Dispose();
			return r;
		}

		public override ContextMenuStrip ReturnPopupMenu()
		{
			// Every program node gets the same menu instance from the main form.
			return Program.MainForm.pmPropertyCtx;
		}

		/// Wyswietlanie wezla w drzewie zawierajacego element tej klasy.
		public override void UpdateNodes(TreeNodeCollection Kolekcja, TreeNode Parent, bool IsUpdate)
		{
			if (IsUpdate)
			{
				Parent.Text = LNazwa;

				if (this.DisabledItem)
					CPD_Objs.SetIconsForNode(Parent, (int) STIdentyficators.STIDEN_DISP_PROG); // zmiana ikony.
				else
					CPD_Objs.SetIconsForNode(Parent, (int) STIdentyficators.STIDEN_ENBL_PROG); // zmiana ikony.

				Parent.Tag = this;
				Parent.ContextMenuStrip = ReturnPopupMenu();
			}
			else
			{
				TreeNode tmp;
				tmp = Parent.Nodes.Add(LNazwa);

				if (this.DisabledItem)
					CPD_Objs.SetIconsForNode(tmp, (int) STIdentyficators.STIDEN_DISP_PROG); // zmiana ikony.
				else
					CPD_Objs.SetIconsForNode(tmp, (int) STIdentyficators.STIDEN_ENBL_PROG); // zmiana ikony.

				tmp.Tag = this;
				tmp.ContextMenuStrip = ReturnPopupMenu();
			}
		}

		/// Functia ustawia wewnetrzny dokument wg danych z drzewa. Tworzony jest element parent
		/// i wszystkie jego elementy potomne.
		public override XmlElement SetDataToXmlSrc(XmlDocument doc, XmlElement parent)
		{
			// When CrFrXMLSrc is set, nothing is written and null is returned, so the caller gets
			// no element and parent is left unchanged.
			if (CrFrXMLSrc) return null;

			XmlElement _this = doc.CreateElement("PROGRAM");
			XmlAttribute atr;

			atr = doc.CreateAttribute("LName");
			atr.Value = Nazwa;
			_this.Attributes.Append(atr);

			atr = doc.CreateAttribute("PName");
			atr.Value = PNazwa;
			_this.Attributes.Append(atr);

			XmlElement srcelm = doc.CreateElement("SRC_CODE");
			XmlCDataSection cdata = CPD_Objs.CreateCDataSection(doc, srcelm, PhysCodeKbd);
			srcelm.AppendChild(cdata);
			_this.AppendChild(srcelm);

			srcelm = doc.CreateElement("INFO");
			atr = doc.CreateAttribute("AllocBytes");
			atr.Value = AllocBytes.ToString();
			srcelm.Attributes.Append(atr);
			atr = doc.CreateAttribute("DotSep");
			srcelm.Attributes.Append(atr);
			atr = doc.CreateAttribute("AllowSqrBrk");
			srcelm.Attributes.Append(atr);
			_this.AppendChild(srcelm);

			// Members are written after SRC_CODE and INFO, so they follow those two elements among
			// the children of PROGRAM.
			Members.SetDataToXmlSrc(doc, _this);

			// A null parent makes this element the document root. XmlDocument accepts only one
			// root element, so a second call with null on the same document throws.
			if (parent == null)
				doc.AppendChild(_this);
			else
				parent.AppendChild(_this);

			return _this;
		}

		/// Ustawienie parametrow na podstawie zapisu w pamieci w postaci elementu z dokumentu XML.
		/// Wartosci Flags okreslaja sposob wczytania danych cech i zaleza od klas dziedziczonych.
		public override bool GetDataFromXmlSrc(XmlDocument doc, XmlElement elm, int Flags)
		{
			// When CrFrXMLSrc is set, nothing is read and false is returned, the same as for an
			// element with a different name.
			if (CrFrXMLSrc) return false;

			if (elm.Name.Equals("PROGRAM"))
			{
				// Only LName and the SRC_CODE text are taken from the element. Other attributes
				// and child elements are passed over by the switch below.
				LNazwa = elm.GetAttribute("LName");

				foreach (XmlNode node in elm.ChildNodes)
				{
					XmlElement chelm = node as XmlElement;
					if (chelm == null) continue;

					switch (chelm.Name)
					{
						case "SRC_CODE":
							PhysCodeKbd = CPD_Objs.ExtractTextContent(chelm);
							break;
					}
				}
				return true;
			}
			return false;
		}

		public override STIdentificator GetMember(string LName, bool LinkLevel)
		{
			for (int i = 0; i < Members.Lista.Count; i++)
			{
				STIdentificator curr = Members.Lista[i];
				// The first case-insensitive match is returned. LinkLevel does not affect a
				// program's lookup, so every member is visible.
				if (curr.LNazwa.Equals(LName, StringComparison.CurrentCultureIgnoreCase))
				{
					return curr;
				}
			}
			return null;
		}

		/// Funkcja daje wszytkie informacje o definicji elementu.
		public override string DumpData()
		{
			StringBuilder sb = new StringBuilder(Nazwa);

			sb.Append(" : program; members: ");

			foreach (STIdentificator z in Members.Lista)
			{
				sb.Append("<*>");
				sb.Append(z.DumpData());
				sb.Append("<*>\n");
			}

			sb.Append("; init code: <*>\nRemoved\n<*>; implement: <*>\nRemoved<*>;");
			return sb.ToString();
		}

		///	Umozliwia wykonanie przypisania atrybutu danego obietku LibrMan (src) i przypisanie go wskazanemu obietkowi.
		///	Przypisanie nie dotyczy atrybutow wskaznikowych oraz dynamicznych (witrualne metody i dynamiczne atrybuty).
		public override void Assign(CPD_Objs src, int Flags)
		{
			// The type is checked before base.Assign, so a wrong source throws before any field of
			// this object is changed.
			if (!(src is STProgram)) throw new Exception("Try to assign non STProgram to STProgram");
			base.Assign(src, Flags);
		}
	}

	/// Blok funkcyjny STFunctionBlock, czesc programowa projektu.
	/// Przechowuje kod maszyny wirtualnej i wywolania czesci sprzetowej.
	public class STFunctionBlock : STBinder
	{
		/// Nazwa biblioteki komunikacyjnej
		public string CommClass;

		/// Konfiguracyjny string biblioteki komunikacyjnej
		public string CommLib;
		public STFunctionBlock()
		{
			TypeCat = STTypeCat.tcFunctionBlock;
			Members = new IdentifierList();
		}

		public override bool GetDataFromXmlSrc(XmlDocument doc, XmlElement elm, int Flags)
		{
			if (CrFrXMLSrc) return false;

			if (elm.Name.Equals("FUNCTION_BLOCK"))
			{
				LNazwa = elm.GetAttribute("LName");

				foreach (XmlNode node in elm.ChildNodes)
				{
					XmlElement chelm = node as XmlElement;
					if (chelm == null) continue;

					switch (chelm.Name)
					{
						case "CODE":
							PhysCodeKbd = CPD_Objs.ExtractTextContent(chelm);
							break;
					}
				}
				return true;
			}
			return false;
		}

		/// Functia ustawia wewnetrzny dokument wg danych z drzewa. Tworzony jest element parent
		/// i wszystkie jego elementy potomne.
		public override XmlElement SetDataToXmlSrc(XmlDocument doc, XmlElement parent)
		{
			// When CrFrXMLSrc is set, no FUNCTION_BLOCK element is created and null is returned.
			if (CrFrXMLSrc) return null;

			XmlElement _this = doc.CreateElement("FUNCTION_BLOCK");
			XmlAttribute atr;

			atr = doc.CreateAttribute("LName");
			atr.Value = Nazwa;
			_this.Attributes.Append(atr);

			atr = doc.CreateAttribute("PName");
			atr.Value = PNazwa;
			_this.Attributes.Append(atr);

			// Only the name attributes and the CODE text are written for a function block. Its
			// members are not serialized by this method.
			XmlElement srcelm = doc.CreateElement("CODE");
			XmlCDataSection cdata = CPD_Objs.CreateCDataSection(doc, srcelm, PhysCodeKbd);
			srcelm.AppendChild(cdata);
			_this.AppendChild(srcelm);

			if (parent == null)
				doc.AppendChild(_this);
			else
				parent.AppendChild(_this);

			return _this;
		}

		/// Wyswietlenie okien w celu ustawienia parametrow identyfikatora
		public override DialogResult ShowPropPage(Form parent)
		{
			CPD_FBlockForm f = new CPD_FBlockForm();
			f.Item = this;
			DialogResult r = f.ShowDialog(parent);
			// A form shown with ShowDialog is not disposed when it closes, so it is disposed here
			// after the result is read.
			f.Dispose();
			return r;
		}

		public override void UpdateNodes(TreeNodeCollection Kolekcja, TreeNode Parent, bool IsUpdate)
		{
			if (IsUpdate)
			{
				Parent.Text = LNazwa;

				if (this.DisabledItem)
					CPD_Objs.SetIconsForNode(Parent, (int) STIdentyficators.STIDEN_DISP_FBL); // zmiana ikony.
				else
					CPD_Objs.SetIconsForNode(Parent, (int) STIdentyficators.STIDEN_ENBL_FBL); // zmiana ikony.

				Parent.Tag = this;
				Parent.ContextMenuStrip = ReturnPopupMenu();
			}
			else
			{
				TreeNode tmp;
				tmp = Parent.Nodes.Add(LNazwa);

				if (this.DisabledItem)
					CPD_Objs.SetIconsForNode(tmp, (int) STIdentyficators.STIDEN_DISP_FBL); // zmiana ikony.
				else
					CPD_Objs.SetIconsForNode(tmp, (int) STIdentyficators.STIDEN_ENBL_FBL); // zmiana ikony.

				tmp.Tag = this;
				tmp.ContextMenuStrip = ReturnPopupMenu();
			}
		}

		public override ContextMenuStrip ReturnPopupMenu()
		{
			return Program.MainForm.pmPropertyCtx;
		}

		public override int ReturnClassID() { return clsid_FunctionBlock;}

		/// Funkcja pozwala utworzyc liste zmiennych dane wywolania danego bloku funkcyjnego.
		public List<STVariable> SelectParameterList(int vvParType)
		{
			// Only the parameter bits of the request are kept. For example, vvInpFunPar | vvGlobal
			// (0x4010) gives a mask of 0x10. A variable is selected if it shares any bit with the
			// mask. A request with no parameter bits gives mask 0 and an empty list.
			int mask = vvParType & (STVariable.vvInpFunPar | STVariable.vvOutFunPar | STVariable.vvInOutFunPar | STVariable.vvOptionalInputParam);
			List<STVariable> l = new List<STVariable>();

			foreach (STIdentificator curr in this.Members.Lista)
			{
				if (curr.TypeCat == STTypeCat.tcVariable)
				{
					STVariable cv = curr as STVariable;
					if (cv != null && (cv.VarVisibility & mask) != 0)
					{
						l.Add(cv);
					}
				}
			}
			return l;
		}

		public override STIdentificator GetMember(string LName, bool LinkLevel)
		{
			int IX = 0;
			STIdentificator curr;
			STIdentificator result = null;

			// The scan stops at the first name that matches with culture-aware case folding. If
			// two members differ only in case, the earlier one in Lista wins.
			while (IX < Members.Lista.Count && result == null)
			{
				curr = Members.Lista[IX];
				if (curr.LNazwa.Equals(LName, StringComparison.CurrentCultureIgnoreCase))
				{
					result = curr;
				}
				else
				{
					IX++;
				}
			}

			// A lookup from outside the block (LinkLevel false) sees only input, output and in-out
			// parameters. vvOptionalInputParam on its own does not make a member visible here, and
			// a member that is not an STVariable is never returned.
			if (!LinkLevel)
			{
				// poszukiwanie na zewnatrz bloku
				if (result is STVariable)
				{
					STVariable v = result as STVariable;
					if ((v.VarVisibility & (STVariable.vvInpFunPar | STVariable.vvOutFunPar | STVariable.vvInOutFunPar)) != 0)
					{
						return v;
					}
					else
					{
						return null;
					}
				}
				else
				{
					return null;
				}
			}

			// poszukiwanie wewnatrz bloku.
			return result;
		}

		/// Funkcja daje wszytkie informacje o definicji elementu.
		public override string DumpData()
		{
			StringBuilder sb = new StringBuilder(Nazwa);

			sb.Append(" : blok funkc; members: ");

			foreach (STIdentificator z in Members.Lista)
			{
				sb.Append("<*>");
				sb.Append(z.DumpData());
				sb.Append("<*>\n");
			}

			sb.Append("; init code: <*>Removed\n<*>; implement: <*>\nRemoved<*>;");
			return sb.ToString();
		}


		///	Umozliwia wykonanie przypisania atrybutu danego obietku LibrMan (src) i przypisanie go wskazanemu obietkowi.
		///	Przypisanie nie dotyczy atrybutow wskaznikowych oraz dynamicznych (witrualne metody i dynamiczne atrybuty).
		///	W przypadku jezeli tak okreslono we Flags, to przypisanie dotyczy rowniez wnetrza bloku.
		public override void Assign(CPD_Objs src, int Flags)
		{
			STFunctionBlock s = src as STFunctionBlock;
			// The type is checked before base.Assign, so a wrong source throws before any field of
			// this object is changed.
			if (s == null) throw new Exception("Try to assign non STFunctionBlock to STFunctionBlock");
			base.Assign(src, Flags);

			this.CommClass = s.CommClass;
			this.CommLib = s.CommLib;
		}
	}

	public abstract class STAbstractType : STIdentificator
	{
		public bool Constrained;

		/// Wartosc początkowa zmiennej z casta.
		public string InitVal;

		/// Czy typ jest uzywany w projekcie, o ile jest to typ definiowany przez uzytkownika.
		public bool IsUsedInProject;

		///	Zwraca wartosc stalaj, ktora identyfikuje klasa obietku (klasa obietku w postaci liczby calkowitej).
		public override int ReturnClassID()
		{
			return clsid_Type;
		}

		protected STAbstractType()
		{
		}
	}

	public class STVariable : STIdentificator
	{
		/// <summary>
		/// These bit values are saved in the project XML as the hex Flags attribute, so changing
		/// any value changes the meaning of files already saved. Each flag occupies its own bit so
		/// that they can be combined with OR.
		/// </summary>
		public const int vvRetain = 0x01; // zmienna trzymana w RAM przez cykle wykonywania.
		public const int vvAbsolute = 0x02;
		public const int vvConstant = 0x04; // stala dostepna z poziomu programu
		public const int vvHardware = 0x08; // zmienna z wraestwa
		public const int vvInpFunPar = 0x10; // podzielona na dwa parametry, wejsciowy.
		public const int vvOutFunPar = 0x20; // ..i wyjsciowy.
		public const int vvInOutFunPar = 0x40;
		public const int vvVarProcs = 0x80;
		public const int vvImmgcLabel = 0x100;
		public const int vvImmrcLabel = 0x200;
		public const int vvImmgdLabel = 0x400;
		public const int vvImmrdLabel = 0x800;
		public const int vvImmSized = 0x1000; // zmienna o stalej wielkosci
		public const int vvImmAnySize = 0x2000; // zmienna o dowolnej wielkosci (np: ARRAY[*])
		public const int vvGlobal = 0x4000; // zmienna globalna
		public const int vvOptionalInputParam = 0x8000; // parametr wejsciowy blokow domyslnie wzbogacony o wartosc domyslna
		public const int vvFunctionReturnField = 0x10000; // pole zwrotne z funkcji
		public const int vvGlobalShadow = 0x20000; // kopia globalnej
		public const int vvShadowOnlyRead = 0x40000; // kopia zmiennej globalnej tylko do czytania
		public const int vvShadowOnlyWrite = 0x80000; // kopia zmiennej globalnej tylko do zapisu
		/// Zmienna kanalu
		public const int vvChannelVariable = 0x800000;
		public string VarTypeAsString;
		public STAbstractType VarType;

		public bool HasInitValue;
		public string InitValue;
		public int VarVisibility;
		public string VarLocDescr;
		public int Reserved1;

		// Funkcja pozwala ustalic czy zmienna musi miec okreslona lokalizacje w pamieci.
		public bool IsLocated
		{
			// Only vvHardware decides this. vvAbsolute is not consulted.
			get { return (VarVisibility & vvHardware) != 0; }
		}

		/// Funkcja daje wszytkie informacje o definicji elementu.
		public override string DumpData()
		{
			StringBuilder sb = new StringBuilder();

			sb.Append(PNazwa);
			sb.Append(": zmienna; typ: ");

			if (VarType != null)
				sb.Append(VarType.PNazwa);
			else
				sb.Append("null");

			sb.Append("; Alok.pam: ");
			sb.Append(AllocBytes.ToString());
			sb.Append("; XML-Src: ");
			sb.Append(CrFrXMLSrc.ToString());
			sb.Append("; InitVal: <*>");
			sb.Append(InitValue);
			sb.Append("<*>; Widocznoœæ: ");
			// Visibility is printed as eight hex digits, for example 0x4010 becomes "00004010",
			// the same form as the saved Flags attribute.
			sb.AppendFormat("{0:X08}", VarVisibility);
			sb.Append("; ");

			if (MemLocCalc != null)
			{
				sb.Append("Lokalizacja: <*> L.Offset: ");
				sb.Append(MemLocCalc.OffsetVaue.ToString());
				sb.Append("; <*>;");
			}
			return sb.ToString();
		}

		/// Functia ustawia wewnetrzny dokument wg danych z drzewa. Tworzony jest element parent i wszystkie
		/// jego elementy potomne.
		public override XmlElement SetDataToXmlSrc(XmlDocument doc, XmlElement parent)
		{
			// When CrFrXMLSrc is set, no VARIABLE element is created and null is returned.
			if (CrFrXMLSrc) return null;

			XmlElement _this = doc.CreateElement("VARIABLE");
			XmlAttribute atr;

			atr = doc.CreateAttribute("LName");
			atr.Value = Nazwa;
			_this.Attributes.Append(atr);

			atr = doc.CreateAttribute("PName");
			atr.Value = PNazwa;
			_this.Attributes.Append(atr);

			atr = doc.CreateAttribute("Flags");
			atr.Value = string.Format("{0:X08}", VarVisibility);
			_this.Attributes.Append(atr);

			atr = doc.CreateAttribute("Type");
			atr.Value = VarTypeAsString;
			_this.Attributes.Append(atr);

			XmlElement srcelm = doc.CreateElement("CODE");
			XmlCDataSection cdata = CPD_Objs.CreateCDataSection(doc, srcelm, PhysCodeKbd);
			srcelm.AppendChild(cdata);
			_this.AppendChild(srcelm);

			if (parent == null)
				doc.AppendChild(_this);
			else
				parent.AppendChild(_this);
			return _this;
		}

		/// Ustawienie parametrow na podstawie zapisu w pamieci w postaci elementu z dokumentu XML.
		/// Wartosci Flags okreslaja sposob wczytania danych cech i zaleza od klas dziedziczonych.
		public override bool GetDataFromXmlSrc(XmlDocument doc, XmlElement elm, int Flags)
		{
			// When CrFrXMLSrc is set, the element is not read and false is returned.
			if (CrFrXMLSrc)
				return false;

			if (elm.Name.Equals("VARIABLE"))
			{
				LNazwa = elm.GetAttribute("LName");
				// Flags is read back as hexadecimal because SetDataToXmlSrc writes it with
				// "{0:X08}". For example, vvGlobal | vvInpFunPar (0x4010) round-trips as
				// "00004010". Both sides must keep the same base.
				VarVisibility = Convert.ToInt32(elm.GetAttribute("Flags"), 16);
				VarTypeAsString = elm.GetAttribute("Type");

				foreach (XmlNode node in elm.ChildNodes)
				{
					XmlElement chelm = node as XmlElement;
					if (chelm == null) continue;

					switch (chelm.Name)
					{
						case "CODE":
							PhysCodeKbd = CPD_Objs.ExtractTextContent(chelm);
							break;
					}
				}
				return true;
			}
			return false;
		}

		/// Wyswietlenie okien w celu ustawienia parametrow identyfikatora.
		public override DialogResult ShowPropPage(Form parent)
		{
			bool disableOKKey = false;

			if (this.ParentCPD_Objs != null)
			{
				CPD_Objs cparent = this.ParentCPD_Objs;
				// The walk climbs through every ancestor. A variable anywhere under an STPackage
				// gets its Save key disabled, not only a direct child of a package.
				while (cparent != null && !(cparent is STPackage))
				{
					cparent = cparent.ParentCPD_Objs;
				}
				if (cparent != null && cparent is STPackage)
				{
					disableOKKey = true;
				}
			}

			// Calls the two-argument overload, which builds and shows the dialog.
			return this.ShowPropPage(parent, disableOKKey);
		}

		/// Wyswietlanie wezla w drzewie zawierajacego element tej klasy.
		public override void UpdateNodes(TreeNodeCollection Kolekcja, TreeNode Parent, bool IsUpdate)
		{
			if (IsUpdate)
			{
				Parent.Text = LNazwa;

				if (this.DisabledItem)
					CPD_Objs.SetIconsForNode(Parent, (int) STIdentyficators.STIDEN_DISP_VAR); // zmiana ikony.
				else
					CPD_Objs.SetIconsForNode(Parent, (int) STIdentyficators.STIDEN_ENBL_VAR); // zmiana ikony.

				Parent.Tag = this;
				Parent.ContextMenuStrip = this.ReturnPopupMenu();

				// Skaldanie danych dla wezla podrzednego zalezy od ConfigManagera
				int varContainerFlags = ConfigManager.ConfigManager.DefaultUsr.ReadConfigInt("Global.VarContainerFlags", (int) (STAttribReadOnlyFlags.arType | STAttribReadOnlyFlags.arAddrList
																																| STAttribReadOnlyFlags.arsUserAddress | STAttribReadOnlyFlags.arVariableNote));
				int i = 0;

				// arsNONE means no detail nodes at all. In the update branch, any existing
				// children are then cleared.
				if (varContainerFlags != (int) STAttribReadOnlyFlags.arsNONE)
				{
					CPD_Project prj = this.ParentCPD_Objs as CPD_Project;
					// Detail nodes are built only when the direct parent is a CPD_Project.
					// Otherwise, in the update branch, the existing children are left as they are.
					if (this.ParentCPD_Objs != null && prj != null)
					{
						// Typ zmiennej.
						if (CPD_Objs.HasBitSet(varContainerFlags, (int) STAttribReadOnlyFlags.arType))
						{
							TreeNode cv;
							// Existing child nodes are reused by position, and i counts the ones
							// written so far. The order is fixed: type, list address, user
							// address, physical address, note. When a flag is switched off, the
							// following entries move up into the earlier nodes.
							if (i < Parent.Nodes.Count)
							{
								cv = Parent.Nodes[i];
							}
							else
							{
								cv = Parent.Nodes.Add(string.Empty);
							}
							cv.Text = string.Format(CPDevShared.TreeViewVariableType, VarTypeAsString);
							cv.Tag = null;
							CPD_Objs.SetIconsForNode(cv, (int) STIdentyficators.STIDEN_VAR_TYPE); // zmiana ikony.
							i++;
						}
						// Adres lista.
						if (CPD_Objs.HasBitSet(varContainerFlags, (int) STAttribReadOnlyFlags.arAddrList))
						{
							TreeNode cv;
							if (i < Parent.Nodes.Count)
							{
								cv = Parent.Nodes[i];
							}
							else
							{
								cv = Parent.Nodes.Add(string.Empty);
							}

							if (this.IsLocated)
							{
								string addrstring;
								bool mapParsed;
								// When mapParsed is true, tadr is the address and a non-empty
								// addrstring is only reported as a warning. When it is false,
								// addrstring itself is shown in place of the address.
								int tadr = prj.fProjectParserUpdater.SeeHardwareMap(this.VarLocDescr, out mapParsed, out addrstring);
								if (mapParsed)
								{
									cv.Text = string.Format(CPDevShared.TreeViewVariableDecimalAddress, tadr+"");
									if (!string.IsNullOrEmpty(addrstring))
									{
										Program.MainForm.ReportMessage(new MessageNotifier(MessageNotifier.mnType.mnWarning, addrstring));
									}
								}
								else
								{
									cv.Text = addrstring;
								}
							}
							else if (this.MemLocCalc == null)
							{
								cv.Text = string.Format(CPDevShared.TreeViewVariableDecimalAddress, "(auto)");
							}
							else
							{
								// The computed offset is shown in decimal inside parentheses, for
								// example 300 becomes "(300)", so it reads differently from an
								// address taken from the hardware map.
								cv.Text = string.Format(CPDevShared.TreeViewVariableDecimalAddress, string.Format("({0})", this.MemLocCalc.OffsetVaue));
							}
							cv.Tag = null;
							CPD_Objs.SetIconsForNode(cv, (int) STIdentyficators.STIDEN_LISTADDR); // zmiana ikony.
							i++;
						}
						// Adres uzytkownika.
						if (CPD_Objs.HasBitSet(varContainerFlags, (int) STAttribReadOnlyFlags.arsUserAddress))
						{
							TreeNode cv;
							if (i < Parent.Nodes.Count)
							{
								cv = Parent.Nodes[i];
							}
							else
							{
								cv = Parent.Nodes.Add(string.Empty);
							}
							cv.Text = string.Format(CPDevShared.TreeViewVariableUsrAddress, this.IsLocated ? this.VarLocDescr : "(auto)");
							cv.Tag = null;
							CPD_Objs.SetIconsForNode(cv, (int) STIdentyficators.STIDEN_USRADDR); // zmiana ikony.
							i++;
						}
						// Adres fizyczny
						if (CPD_Objs.HasBitSet(varContainerFlags, (int) STAttribReadOnlyFlags.arsPhysAddress))
						{
							TreeNode cv;
							if (i < Parent.Nodes.Count)
							{
								cv = Parent.Nodes[i];
							}
							else
							{
								cv = Parent.Nodes.Add(string.Empty);
							}

							if (this.IsLocated)
							{
								string addrstring;
								bool mapParsed;
								string hexAddr = STUtils.IntToHex(prj.fProjectParserUpdater.SeeHardwareMap(this.VarLocDescr, out mapParsed, out addrstring), 4);
								if (mapParsed)
								{
									cv.Text = string.Format(CPDevShared.TreeViewVariablePhysAddress, hexAddr);
									if (!string.IsNullOrEmpty(addrstring))
									{
										Program.MainForm.ReportMessage(new MessageNotifier(MessageNotifier.mnType.mnWarning, addrstring));
									}
								}
								else
								{
									cv.Text = addrstring;
								}
							}
							else if (this.MemLocCalc == null)
							{
								cv.Text = string.Format(CPDevShared.TreeViewVariablePhysAddress, "(auto)");
							}
							else
							{
								// The offset is shown as four uppercase hex digits in parentheses,
								// for example 300 becomes "(012C)".
								cv.Text = string.Format(CPDevShared.TreeViewVariablePhysAddress, string.Format("({0:X04})", this.MemLocCalc.OffsetVaue));
							}
							cv.Tag = null;
							CPD_Objs.SetIconsForNode(cv, (int) STIdentyficators.STIDEN_PHYSADDR); // zmiana ikony.
							i++;
						}
						// Komentarz
						if (CPD_Objs.HasBitSet(varContainerFlags, (int) STAttribReadOnlyFlags.arVariableNote))
						{
							TreeNode cv;
							if (i < Parent.Nodes.Count)
							{
								cv = Parent.Nodes[i];
							}
							else
							{
								cv = Parent.Nodes.Add(string.Empty);
							}

							cv.Text = UserComment;
							cv.Tag = null;
							CPD_Objs.SetIconsForNode(cv, (int) STIdentyficators.STIDEN_VARNOTE); // zmiana ikony.
							i++;
						}

						// Usuniecie nadmiarowych wezlow na drzewie
						while (i < Parent.Nodes.Count)
							Parent.Nodes.RemoveAt(i);
					}
				}
				else
				{
					Parent.Nodes.Clear();
				}
			}
			else
			{
				// Here nodes are always appended. Reusing existing children happens only in the
				// update branch.
				TreeNode tmp;
				tmp = Parent.Nodes.Add(LNazwa);

				if (this.DisabledItem)
					CPD_Objs.SetIconsForNode(tmp, (int) STIdentyficators.STIDEN_DISP_VAR); // zmiana ikony.
				else
					CPD_Objs.SetIconsForNode(tmp, (int) STIdentyficators.STIDEN_ENBL_VAR); // zmiana ikony.

				tmp.Tag = this;
				tmp.ContextMenuStrip = ReturnPopupMenu();

				// Skaldanie danych dla wezla podrzednego zalezy od ConfigManagera
				int varContainerFlags = ConfigManager.ConfigManager.DefaultUsr.ReadConfigInt("Global.VarContainerFlags", (int) (STAttribReadOnlyFlags.arType | STAttribReadOnlyFlags.arAddrList
																																| STAttribReadOnlyFlags.arsUserAddress | STAttribReadOnlyFlags.arVariableNote));
				if (varContainerFlags != (int) STAttribReadOnlyFlags.arsNONE)
				{
					CPD_Project prj = this.ParentCPD_Objs as CPD_Project;
					if (this.ParentCPD_Objs != null && prj != null)
					{
						// Typ zmiennej.
						if (CPD_Objs.HasBitSet(varContainerFlags, (int) STAttribReadOnlyFlags.arType))
						{
							TreeNode cv = tmp.Nodes.Add(string.Format(CPDevShared.TreeViewVariableType, VarTypeAsString));
							cv.Tag = null;
							CPD_Objs.SetIconsForNode(cv, (int) STIdentyficators.STIDEN_VAR_TYPE); // zmiana ikony.
						}
						// Adres lista.
						if (CPD_Objs.HasBitSet(varContainerFlags, (int) STAttribReadOnlyFlags.arAddrList))
						{
							TreeNode cv = tmp.Nodes.Add(string.Empty);

							if (this.IsLocated)
							{
								string addrstring;
								bool mapParsed;
								int tadr = prj.fProjectParserUpdater.SeeHardwareMap(this.VarLocDescr, out mapParsed, out addrstring);
								if (mapParsed)
								{
									cv.Text = string.Format(CPDevShared.TreeViewVariableDecimalAddress, tadr.ToString());
									if (!string.IsNullOrEmpty(addrstring))
									{
										Program.MainForm.ReportMessage(new MessageNotifier(MessageNotifier.mnType.mnWarning, addrstring));
									}
								}
								else
								{
									cv.Text = addrstring;
								}
							}
							else if (this.MemLocCalc == null)
							{
								cv.Text = string.Format(CPDevShared.TreeViewVariableDecimalAddress, "(auto)");
							}
							else
							{
								cv.Text = string.Format(CPDevShared.TreeViewVariableDecimalAddress, string.Format("({0})", this.MemLocCalc.OffsetVaue));
							}
							cv.Tag = null;
							CPD_Objs.SetIconsForNode(cv, (int) STIdentyficators.STIDEN_LISTADDR); // zmiana ikony.
						}
						// Adres uzytkownika.
						if (CPD_Objs.HasBitSet(varContainerFlags, (int) STAttribReadOnlyFlags.arsUserAddress))
						{
							TreeNode cv = tmp.Nodes.Add(string.Format(CPDevShared.TreeViewVariableUsrAddress, this.IsLocated ? this.VarLocDescr : "(auto)"));
							cv.Tag = null;
							CPD_Objs.SetIconsForNode(cv, (int) STIdentyficators.STIDEN_USRADDR); // zmiana ikony.
						}
						// Adres fizyczny
						if (CPD_Objs.HasBitSet(varContainerFlags, (int) STAttribReadOnlyFlags.arsPhysAddress))
						{
							TreeNode cv = tmp.Nodes.Add(string.Empty);

							if (this.IsLocated)
							{
								string addrstring;
								bool mapParsed;
								string hexAddr = STUtils.IntToHex(prj.fProjectParserUpdater.SeeHardwareMap(this.VarLocDescr, out mapParsed, out addrstring), 4);
								if (mapParsed)
								{
									cv.Text = string.Format(CPDevShared.TreeViewVariablePhysAddress, hexAddr);
									if (!string.IsNullOrEmpty(addrstring))
									{
										Program.MainForm.ReportMessage(new MessageNotifier(MessageNotifier.mnType.mnWarning, addrstring));
									}
								}
								else
								{
									cv.Text = addrstring;
								}
							}
							else if (this.MemLocCalc == null)
							{
								cv.Text = string.Format(CPDevShared.TreeViewVariablePhysAddress, "(auto)");
							}
							else
							{
								cv.Text = string.Format(CPDevShared.TreeViewVariablePhysAddress, string.Format("({0:X04})", this.MemLocCalc.OffsetVaue));
							}
							cv.Tag = null;
							CPD_Objs.SetIconsForNode(cv, (int) STIdentyficators.STIDEN_PHYSADDR); // zmiana ikony.
						}
						// Komentarz
						if (CPD_Objs.HasBitSet(varContainerFlags, (int) STAttribReadOnlyFlags.arVariableNote))
						{
							TreeNode cv = tmp.Nodes.Add(this.UserComment);
							cv.Tag = null;
							CPD_Objs.SetIconsForNode(cv, (int) STIdentyficators.STIDEN_VARNOTE); // zmiana ikony.
						}
					}
				}
			}
		}


		public override ContextMenuStrip ReturnPopupMenu()
		{
			// Variables use the global-variable menu, not the property menu shared by programs and
			// function blocks.
			return Program.MainForm.pmSingleGlobVarCtx;
		}

		public override int ReturnClassID() { return clsid_Variable;}

		public bool IsConstant()
		{
			return (VarVisibility & vvConstant) != 0;
		}

		///	Umozliwia wykonanie przypisania atrybutu danego obietku LibrMan (src) i przypisanie go wskazanemu obietkowi.
		///	Przypisanie nie dotyczy atrybutow wskaznikowych oraz dynamicznych (witrualne metody i dynamiczne atrybuty).
		public override void Assign(CPD_Objs src, int Flags)
		{
			STVariable v = src as STVariable;
			// The type is checked before base.Assign, so a wrong source throws before any field of
			// this object is changed.
			if (v == null) throw new Exception("Try to assign non STVariable to STVariable");
			base.Assign(src, Flags);

			this.InitValue = v.InitValue;
			this.Reserved1 = v.Reserved1;
			// VarType is a class reference, so both variables now point to the same type object.
			this.VarType = v.VarType;
			this.VarTypeAsString = v.VarTypeAsString;
			this.VarVisibility = v.VarVisibility;
			this.VarLocDescr = v.VarLocDescr;
		}

		public override string CreateSTDeclaration()
		{
			StringBuilder sb = new StringBuilder();

			// For example, name X, type INT and flags vvGlobal | vvRetain (0x4001) produce
			// "VAR_GLOBAL RETAIN \r\nX : INT;\r\nEND_VAR\r\n", with a space left before the line
			// break.
			if ((this.VarVisibility & vvGlobal) != 0)
			{
				sb.Append("VAR_GLOBAL ");
			}
			else
			{
				sb.Append("VAR ");
			}

			// CONSTANT takes precedence over RETAIN. If both bits are set, only CONSTANT is
			// emitted.
			if ((this.VarVisibility & vvConstant) != 0)
			{
				sb.Append("CONSTANT ");
			}
			else if ((this.VarVisibility & vvRetain) != 0)
			{
				sb.Append("RETAIN ");
			}
			sb.Append("\r\n");

			// Local var name
			sb.Append(this.Nazwa);
			// A variable with vvHardware set must have MemLocCalc assigned before this is called,
			// because its CodeDeclare supplies the AT location.
			if ((this.VarVisibility & vvHardware) != 0)
			{
				sb.Append(" AT ");
				sb.Append(this.MemLocCalc.CodeDeclare);
			}
			sb.Append(" : ");
			sb.Append(this.VarTypeAsString);
			sb.Append(";");
			sb.Append("\r\nEND_VAR\r\n");

			return sb.ToString();
		}

		/// <summary>
		/// Wyswietlenie okien w celu ustawienia parametrow identyfikatora.
		/// Ze wzgledu na wywolanie z interterfejsu uzytkownika oraz dorobiona opcje
		/// "krotkiego" menu umozliwiony jest fakt ewentualnego wylaczenia poprzez dodatkowy
		/// parametr.
		/// </summary>
		/// <param name="Parent">Element "formy" glownej.</param>
		/// <param name="DisableOKKey">Wyszarzenie klawisza "Save".</param>
		/// <returns>Wartosc zdefiniowana przez DialogResult.</returns>
		public DialogResult ShowPropPage(Form Parent, bool DisableOKKey)
		{
			CPD_VariableForm f = new CPD_VariableForm();

			f.Item = this;
			f.DisableFeatures(DisableOKKey);

			DialogResult r = f.ShowDialog(Parent);
			// A form shown with ShowDialog is not disposed when it closes, so it is disposed here
			// after the result is read.
			f.Dispose();
			return r;
		}
	}
}
