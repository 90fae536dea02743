/*
 * Keeps an ordered list of STIdentificator objects named by dotted qualified names (PNazwa), and
 * offers uniqueness checks, registration, removal and lookup over it, all by linear scan with
 * case-insensitive name comparison. Uniqueness checks use the current culture, while lookups and
 * removal use the invariant culture. The list also loads from and saves to an ID_LIST XML element,
 * and keeps a tree view in step with its contents, either patching existing nodes or, when
 * ForceNewOrder is set, rebuilding them in list order.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Windows.Forms;
using System.Text;

using CPDev.CPD_Objects;
using CPDev.TreeItems;

namespace CPDev.STComp04
{
    public class IdentifierList : CPD_Objs
    {
        public List<STIdentificator> Lista;
        /// <summary>
        /// Shown as the tree node text and written as the InternalListName XML attribute.
        /// </summary>
        public string InternalListName;

		/// <summary>
		/// Read by the next UpdateNodes call with IsUpdate set, which rebuilds the child nodes in
		/// list order and then clears it.
		/// </summary>
		public bool ForceNewOrder;

        public IdentifierList()
		{
			Lista = new List<STIdentificator>();
			ForceNewOrder = false;
		}

		// rejestracja identyfikatora w globalnej liście (sprawdzenie czy moze byc unikalny)
		public bool IsGlobalUniqId(string qUID)
		{
			// Compares the whole qUID with each PNazwa and stops at the first match; an empty list
			// gives true.
			bool IsUniq = true;

			for (int i = 0; i < Lista.Count && IsUniq; i++)
				IsUniq &= (!Lista[i].PNazwa.Equals(qUID, StringComparison.CurrentCultureIgnoreCase));

			return IsUniq;
		}

		// sprawdzenie, czy wszystkie elementy w liście mają unikalną nazwę
		// wymaga poprzedzenia NazwaBaseToQualyfing
		public bool IsUniqId(string qUID)
		{
			// An empty prefix makes the check use qUID unqualified.
			return IsUniqId(qUID, new string[]{""});
		}

		public bool IsUniqId(string qUID, params string[] prefix)
		{
			bool IsUniqQ = true;
			for (int k = 0; IsUniqQ && k < prefix.Length; k++)
			{
				int i = 0;

				// jeżeli prefix jest pusty Qualyfinkuj = qUID

				string Qualyfinkuj;
				// Each nonempty prefix forms "prefix.qUID", e.g. "PRG" and "x" give "PRG.x"; the
				// loop stops at the first prefix whose qualified name already exists, and passing
				// no prefixes at all gives true.
				if (prefix[k].Length > 0)
					Qualyfinkuj = String.Format("{0}.{1}", prefix[k], qUID);
				else
					Qualyfinkuj = qUID;

				while (i < Lista.Count && IsUniqQ)
				{
					IsUniqQ &= (!Lista[i].PNazwa.Equals(Qualyfinkuj, StringComparison.CurrentCultureIgnoreCase));
					i++;
				}
			}

			return IsUniqQ;
		}

		// rejestracja nowego identyfikatora, jeśli nazwa jest unikalna
		public bool RegisterIdentifier(STIdentificator RegID, string prefix)
		{
			// The check qualifies the short name Nazwa with prefix, but RegID itself is added as
			// is, without changing its PNazwa.
			if (IsUniqId(RegID.Nazwa, new string[] { prefix }))
			{
				Lista.Add(RegID);
				return true;
			}
			return false;
		}

		// wyrejetrowanie identyfikatora
		public bool UnRegisterIdentifier(STIdentificator RegID)
		{
			// reguła wyszukiwania - wyszukiwanie po wskaźniku List[n] == RegID
			// uzupełniające - porównanie PNazwa

			// poszukiwanie fizyczne
			int Index = Lista.IndexOf(RegID);
			// The reference match is accepted only if the stored name still equals RegID's;
			// otherwise it falls through to a search by name, which removes the first entry with
			// that name whether or not it is RegID.
			if (Index >= 0)
			{
				if (Lista[Index].PNazwa.Equals(RegID.PNazwa, StringComparison.InvariantCultureIgnoreCase))
				{
					Lista.RemoveAt(Index);
					return true;
				}
				Index = -1;
			}

			// poszukiwanie logiczne
			if (Index == -1)
			{
				for (int i=0; i<Lista.Count; i++)
					if (Lista[i].PNazwa.Equals(RegID.PNazwa, StringComparison.InvariantCultureIgnoreCase))
					{
						Lista.RemoveAt(i);
						return true;
					}
			}

			return false;
		}

		// Zwraca identyfikator na podstawie jego nazwy
        public STIdentificator QueryIdentifier(string Nazwa)
        {
            // Returns the first entry whose PNazwa matches, or null when none does.
            STIdentificator Found = null;
            int i = 0;
            
            while (i < Lista.Count && Found == null)
            {
                if (Lista[i].PNazwa.Equals(Nazwa, StringComparison.InvariantCultureIgnoreCase))
                    Found = Lista[i];
                else
                    i++;
            }

            return Found;
		}

		// Zwraca identyfikator na podstawie jego nazwy z ominięciem odwołań do Samego Siebie
		public STIdentificator QueryIdentifier(string Nazwa, STIdentificator IdentToSkip)
		{
			STIdentificator Found = null;
			STIdentificator chk;

			int i = 0;

			while (i < Lista.Count && Found == null)
			{
				chk = Lista[i];

				// Entries identical by reference to IdentToSkip are passed over, so an identifier
				// looking up its own name can only find another entry.
				if (chk == IdentToSkip)
				{
					i++;
					continue;
				}

				if (chk.PNazwa.Equals(Nazwa, StringComparison.InvariantCultureIgnoreCase))
					Found = chk;
				else i++;
			}

			return Found;
		}

		/// <summary>
		/// Same search as the overload above, but matched on LNazwa instead of PNazwa.
		/// </summary>
		public STIdentificator QueryLIdentifier(string Nazwa, STIdentificator IdentToSkip)
		{
			STIdentificator Found = null;
			STIdentificator chk;

			int i = 0;

			while (i < Lista.Count && Found == null)
			{
				chk = Lista[i];

				if (chk == IdentToSkip)
				{
					i++;
					continue;
				}

				if (chk.LNazwa.Equals(Nazwa, StringComparison.InvariantCultureIgnoreCase))
					Found = chk;
				else i++;
			}

			return Found;
		}


		// Zwraca identyfikator na podstawie jego nazwy w określonej przestrzeni nazw
		public STIdentificator QueryIdentifierInNamespaces(string Nazwa, params string[] Prefix)
		{
			STIdentificator Found = null;
			string UniqHandler;

			// Prefixes are tried in the order given and the first that yields a match wins: for
			// "x" with "FB1" and "GLOBAL", "FB1.x" is searched before "GLOBAL.x". An empty prefix
			// array returns null.
			for (int j = 0; j < Prefix.Length && Found == null; j++)
			{
				UniqHandler = String.Format("{0}.{1}", Prefix[j], Nazwa);
				int i = 0;
				while (i < Lista.Count && Found == null)
				{
					if (Lista[i].PNazwa.Equals(UniqHandler, StringComparison.InvariantCultureIgnoreCase))
						Found = Lista[i];
					else
						i++;
				}
			}

			return Found;
		}

		private static StandardOrderNames fAscendingOrder = null;
		private static StandardOrderNames fDescendingOrder = null;

		/// <summary>
		/// Both comparers are created on first access and then shared.
		/// </summary>
		public static StandardOrderNames getAscendingOrder
		{
			get
			{
				if (fAscendingOrder == null)
					fAscendingOrder = new StandardOrderNames();

				return fAscendingOrder;
			}
		}

		public static StandardOrderNames getDescendingOrder
		{
			get
			{
				if (fDescendingOrder == null)
					fDescendingOrder = new StandardOrderNames(StandardOrderNames.OrderKind.okDescending);

				return fDescendingOrder;
			}
		}

		/// <summary>
		/// The result is a new list holding the same identifier objects. With goDown, any name
		/// starting with "prefix." qualifies, at every depth; otherwise only direct children do,
		/// whose PNazwa is exactly the prefix plus their own Nazwa. For prefix "A", "A.B.x" with
		/// Nazwa "x" passes only with goDown.
		/// </summary>
		public IdentifierList ReturnIdentifiersInPrefixes(bool goDown, bool SortResult, params string[] Prefix)
		{
			IdentifierList Result = new IdentifierList();

			foreach (STIdentificator e in Lista)
			{
				for (int i = 0; i < Prefix.Length; i++)
				{
					if (goDown)
					{
						if (e.PNazwa.StartsWith(String.Format("{0}.", Prefix[i]), StringComparison.InvariantCultureIgnoreCase))
							Result.Lista.Add(e);
					}
					else
					{
						if (e.PNazwa.Equals(String.Format("{0}.{1}", Prefix[i], e.Nazwa), StringComparison.InvariantCultureIgnoreCase))
							Result.Lista.Add(e);
					}
				}
			}

			if (SortResult)
			{
				// Sorting is ascending by PNazwa, ignoring case.
				StandardOrderNames orderMethod = new StandardOrderNames();
				Result.Lista.Sort(orderMethod);
			}
			return Result;
		}


		public string DumpData()
		{
			System.Text.StringBuilder sb = new StringBuilder();

			foreach (STIdentificator i in Lista)
			{
				// Null entries are written as "null;" so each entry still gives one line.
				if (i != null)
					sb.AppendFormat("\"{0}\": {1}\r\n", i.PNazwa, STUtils.STTypeCatToString(i.TypeCat));
				else
					sb.Append("null;\r\n");
			}
			return sb.ToString();
		}

		public override int ReturnClassID()
		{
			return clsid_ListContent;
		}

		/// <summary>
		/// Flags are not used. Lista is a reference assignment, so both objects then share one
		/// list; ForceNewOrder and the popup menu are not copied.
		/// </summary>
		public override void Assign(CPD_Objs src, int Flags)
		{
			IdentifierList rcd = src as IdentifierList;
			if (rcd == null)
				throw new Exception("Try to assign non IdentifierList to IdentifierList");

			InternalListName = rcd.InternalListName;
			Lista = rcd.Lista;
		}

		ContextMenuStrip fInstanceMenu;

		/// <summary>
		/// The menu set by SetPopupMenu is also attached to tree nodes in UpdateNodes; it stays
		/// null until set.
		/// </summary>
		public override ContextMenuStrip ReturnPopupMenu()
		{
			return fInstanceMenu;
		}

		public void SetPopupMenu(ContextMenuStrip PopupMenu)
		{
			fInstanceMenu = PopupMenu;
		}

		/// <summary>
		/// Bit flags for GetDataFromXmlSrc, combined with OR.
		/// </summary>
		public const int gdxsOnlyWhenEqualInternalNames = 0x01;
		public const int gdxsUseSourceInternalListName = 0x02;
		public const int gdxsCleanInternalList = 0x04;

		public override bool GetDataFromXmlSrc(XmlDocument doc, XmlElement elm, int Flags)
		{
			XmlNode node;

			if (elm.Name.Equals("ID_LIST"))
			{
				string sInternalListName = elm.GetAttribute("InternalListName");
				// With this flag, a differing list name rejects the element before the list is
				// touched.
				if ((Flags & gdxsOnlyWhenEqualInternalNames) != 0)
					if (InternalListName.Equals(sInternalListName) == false)
						return false;

				if ((Flags & gdxsUseSourceInternalListName) != 0)
					InternalListName = sInternalListName;

			}
			else
				return false;

			// Without gdxsCleanInternalList, loaded identifiers are appended after the existing
			// entries.
			if ((Flags & gdxsCleanInternalList) != 0)
				Lista.Clear();

			// pobieranie ciągu identyfikatorów
			for (node = elm.FirstChild; node != null; node = node.NextSibling)
			{
				XmlElement chn = node as XmlElement;
				// Text and other non-element nodes are skipped, and element names other than
				// PROGRAM and VARIABLE add nothing.
				if (chn == null)
					continue;

				STIdentificator newd = null;
				switch (node.Name)
				{
					case "PROGRAM":
						STProgram pra = new STProgram();
						// PNazwa is set from the PName attribute before the object reads the rest
						// of its own element with flags -1.
						pra.PNazwa = chn.GetAttribute("PName");
						pra.GetDataFromXmlSrc(doc, chn, -1);
						newd = pra;
						break;

					case "VARIABLE":
						STVariable va = new STVariable();
						va.PNazwa = chn.GetAttribute("PName");
						va.GetDataFromXmlSrc(doc, chn, -1);
						newd = va;
						break;
				}
				if (newd != null) Lista.Add(newd);
			}

			return true;
		}

		public override XmlElement SetDataToXmlSrc(XmlDocument doc, XmlElement parent)
		{
			// na pocztek dodaj swoj opis
			XmlElement thi = doc.CreateElement("ID_LIST");
			XmlAttribute athis = doc.CreateAttribute("InternalListName");
			athis.Value = InternalListName;
			thi.Attributes.Append(athis);

			// With no parent, the ID_LIST element becomes the document element; each identifier
			// then appends its own child element to it.
			if (parent == null)
				doc.AppendChild(thi);
			else
				parent.AppendChild(thi);

			foreach (STIdentificator i in Lista)
				i.SetDataToXmlSrc(doc, thi);

			return thi;
		}

        public override void UpdateNodes(TreeNodeCollection Kolekcja, TreeNode Parent, bool IsUpdate)
        {
            if (IsUpdate)
            {
				// ustaw podstawowe parametry listy zmiennych
				Parent.ContextMenuStrip = fInstanceMenu;
				Parent.Text = InternalListName;

				// Only direct children of Parent are mapped for reuse; after the clear, each
				// identifier is re-added in list order, reusing its old node when found and
				// building a new one otherwise.
				if (ForceNewOrder)
				{ // reorganizuj DisplayedElement w sposób jawny

					// wpierw zbuduj słownik pozycji zawierających STId
					Dictionary<STIdentificator, TreeNode> reuseMap = new Dictionary<STIdentificator, TreeNode>();

					for (TreeNode ch = Parent.FirstNode; ch != null; ch = ch.NextNode)
					{
						if (ch.Tag is STIdentificator) reuseMap.Add((STIdentificator)(ch.Tag), ch);
					}

					// salvage operacji zrzuć wszystko
					Parent.Nodes.Clear();


					for (int i = 0; i < Lista.Count; i++)
					{
						STIdentificator stid = Lista[i];
						TreeNode stidn;
						reuseMap.TryGetValue(stid, out stidn);

						if (stidn == null)
						{ // dodaj nową pozycję z tworzeniem nowego obiektu
							stid.UpdateNodes(Kolekcja, Parent.CreateVirtualFolderPath(stid), false);
						}
						else
						{
							Parent.CreateVirtualFolderPath(stid).Nodes.Add(stidn);
							stid.UpdateNodes(Kolekcja, stidn, true);
						}
					}

					ForceNewOrder = false;

					return;
				}

				// pooglądaj jakie identyfikatory występują
				List<STIdentificator> cp = new List<STIdentificator>();

				// Otherwise existing nodes are updated in place: UpdateNodesTree drops nodes whose
				// identifier left the list and collects the rest in cp, and identifiers not
				// collected get new nodes.
				UpdateNodesTree(Kolekcja, Parent.FirstNode, cp);
				// Fewer collected nodes than entries means some identifiers have no node yet.
				if (Lista.Count > cp.Count)
				{
					// dodaj node'y identyfikatorów które nie istnieją
					foreach (STIdentificator current in Lista)
					{
						if (cp.IndexOf(current) == -1)
						{
							// zbuduj ścieżki wirtualne
							TreeNode vpx = Parent.CreateVirtualFolderPath(current);
							current.UpdateNodes(Kolekcja, vpx, false);
						}
					}
				}

			}
            else
			{
                // First build: a folder node for the list, tagged with this object, holding a node
                // for each identifier under its virtual folder path.
                TreeNode currentParent = Parent.Nodes.Add(InternalListName);
				SetIconsForNode(currentParent, clsid_Directory);

                currentParent.Tag = this;
				currentParent.ContextMenuStrip = fInstanceMenu;

				foreach (STIdentificator current in Lista)
				{
					// zbuduj ścieżki wirtualne
					TreeNode vpx = currentParent.CreateVirtualFolderPath(current);

					current.UpdateNodes(Kolekcja, vpx, false);
				}
			}
		}


		/// <summary>
		/// Walks the nodes depth first from FirstNode, descending into virtual folders and nested
		/// lists.
		/// </summary>
		private TreeNode UpdateNodesTree(TreeNodeCollection Kolekcja, TreeNode FirstNode, List<STIdentificator> cp)
        {
            TreeNode Next = FirstNode;
            while (Next != null)
            {
				TreeNode DeleteMe = null;
				if (Next.Tag is STIdentificator)
                {
					int testIndex = Lista.IndexOf((STIdentificator)Next.Tag);
                    if (testIndex == -1)
					{
						// oznacz do skasowania
						DeleteMe = Next;
					}
					else
					{
						cp.Add((STIdentificator)Next.Tag);
						DeleteMe = null;
						Lista[testIndex].UpdateNodes(Kolekcja, Next, true);
					}
				}
                else if (Next.Tag is VirtualFolder || Next.Tag is IdentifierList)
				{
					UpdateNodesTree(Kolekcja, Next.FirstNode, cp);
				}

				// The next sibling is taken before the removal so that removing the current node
				// does not cut the walk short.
				Next = Next.NextNode;

				if (DeleteMe != null)
					DeleteMe.Remove();
			}

			// The loop ends only when Next is null, so the return value is null.
			return Next;
		}



		/// <summary>
		/// The dialog is disposed after it closes, and its result is returned.
		/// </summary>
		public override DialogResult ShowPropPage(Form parent)
		{
			CPD_ListOrderForm dlg = new CPD_ListOrderForm();
			dlg.Item = this;

			DialogResult r = dlg.ShowDialog(parent);
			dlg.Dispose();
			return r;
		}



		/// <summary>
		/// Replaces as many leading segments of OldName as NewPrefix has: "A.B.x" with "C" gives
		/// "C.B.x", and with "C.D" gives "C.D.x". If NewPrefix has as many segments as OldName or
		/// more, the result is NewPrefix alone.
		/// </summary>
		public static string RenamePrefixIdentifier(string OldName, string NewPrefix)
		{
			String[] pfxOld = OldName.Split('.');
			String[] pfxNew = NewPrefix.Split('.');

			StringBuilder sbTmp = new StringBuilder();

			int i;
			for (i = 0; i < pfxNew.Length; i++)
			{
				if (i != 0)
					sbTmp.Append('.');
				sbTmp.Append(pfxNew[i]);
			}

			for (; i < pfxOld.Length; i++)
			{
				if (i != 0)
					sbTmp.Append('.');
				sbTmp.Append(pfxOld[i]);
			}

			return sbTmp.ToString();
		}

		// rejestracja nowego identyfikatora ze zmianą prefiksu, jeśli nazwa jest unikalna
		public bool RegisterWithRenameIdentifier(STIdentificator RegID, string NewMasterName)
		{
			// The identifier is renamed before the uniqueness check, so it keeps the new name even
			// when it is rejected and not added.
			RegID.PNazwa = IdentifierList.RenamePrefixIdentifier(RegID.PNazwa, NewMasterName);

			if (IsUniqId(RegID.Nazwa, new string[] { NewMasterName }))
			{
				Lista.Add(RegID);
				return true;
			}
			return false;
		}


		public class StandardOrderNames : IComparer<STIdentificator>
		{
			public enum OrderKind
			{
				okAscending = 0,
				okDescending = 1
			}

			#region IComparer<STIdentificator> Members

			OrderKind OrdMethod;

			public StandardOrderNames(OrderKind MethComp)
			{
				OrdMethod = MethComp;
			}
			public StandardOrderNames()
			{
				OrdMethod = OrderKind.okAscending;
			}

			/// <summary>
			/// Descending order swaps the arguments; both ignore case under invariant-culture
			/// rules.
			/// </summary>
			int IComparer<STIdentificator>.Compare(STIdentificator x, STIdentificator y)
			{
				switch (OrdMethod)
				{
					case OrderKind.okAscending:
						return String.Compare(x.PNazwa, y.PNazwa, StringComparison.InvariantCultureIgnoreCase);
					case OrderKind.okDescending:
						return String.Compare(y.PNazwa, x.PNazwa, StringComparison.InvariantCultureIgnoreCase);

					default:
						return 0;
				}
			}

			#endregion
		}
	}
}
