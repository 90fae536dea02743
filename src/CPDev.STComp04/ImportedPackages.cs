/*
 * Keeps the list of imported STPackage objects under one tree node and in menus. UpdateNodes
 * either builds that node with a child for each package or, on update, reconciles the existing
 * children with the list: it drops orphans, refreshes survivors and appends missing packages.
 * Packages are matched by name ignoring case when added or queried. The same list drives the menu
 * items that InstallCollection adds and UninstallCollection later removes by matching each item's
 * Tag.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace CPDev.STComp04
{
    public class ImportedPackages : CPDev.CPD_Objects.CPD_Objs   
    {
        public static string DefaultNodeText = "Biblioteki";

        public List<STPackage> ImpPkgList;

        /// <summary>
        /// Set through SetPopupMenu and returned by ReturnPopupMenu; it stays null until
        /// SetPopupMenu is called.
        /// </summary>
        private ContextMenuStrip fInstanceMenu;

        public ImportedPackages()
        {
            ImpPkgList = new List<STPackage>();
        }

        public override void UpdateNodes(
            TreeNodeCollection Kolekcja,
            TreeNode Parent,
            bool IsUpdate)
        {
            if (IsUpdate)
            {
                Parent.Text = DefaultNodeText;

                List<STPackage> lst = new List<STPackage>();

                TreeNode to_del;
                TreeNode node = Parent.FirstNode;

                while (node != null)
                {
                    // Each child's Tag must be an STPackage, since a different type throws
                    // InvalidCastException at this cast. A package is matched by its position in
                    // the list.
                    int idx = this.ImpPkgList.IndexOf((STPackage)node.Tag);

                    if (idx == -1) to_del = node;
                    else
                    {
                        lst.Add((STPackage)node.Tag);

                        to_del = null;

                        this.ImpPkgList[idx].UpdateNodes(Kolekcja, node, true);
                    }

                    // The next sibling is read before the removal below, while the current node is
                    // still attached, so the walk continues past a deleted node.
                    node = node.NextNode;
                    if (to_del != null) 
                        Parent.Nodes.Remove(to_del);
                }

                // Packages that already had a node were collected in lst, so a longer list means
                // at least one package still needs a new child node.
                if (this.ImpPkgList.Count > lst.Count)
                {
                    foreach (STPackage pkg in this.ImpPkgList)
                    {
                        if (lst.IndexOf(pkg) == -1) pkg.UpdateNodes(Kolekcja, Parent, false);
                    }
                }
            }
            else
            {
                TreeNode new_node = Parent.Nodes.Add(DefaultNodeText);
                SetIconsForNode(new_node, clsid_Directory);
                // The Tag links the tree node back to this object.
                new_node.Tag = this;
                new_node.ContextMenuStrip = ReturnPopupMenu();
                
                foreach (STPackage pkg in this.ImpPkgList)
                    pkg.UpdateNodes(Kolekcja, new_node, false);
            }
        }

        /// <summary>
        /// Replacing in place keeps the list order. Both paths reparent the new package to this
        /// object and return true.
        /// </summary>
        public bool AddOrReplaceLib(STPackage nw_pkg)
        {
            for (int i = 0; i < ImpPkgList.Count; i++)
            {
                if (ImpPkgList[i].PNazwa.Equals(nw_pkg.PNazwa, StringComparison.CurrentCultureIgnoreCase))
                {
                    nw_pkg.SetParentCPD_Object(this);
                    ImpPkgList[i] = nw_pkg;
                    return true;
                }
            }

            nw_pkg.SetParentCPD_Object(this);
            ImpPkgList.Add(nw_pkg);
            return true;
        }

        /// <summary>
        /// IdentToSkip is compared by reference, so it excludes only that one instance. Returns the
        /// first package whose name matches ignoring case, or null.
        /// </summary>
        public STPackage QueryPName(
            string PakcageName,
            STIdentificator IdentToSkip)
        {
            for (int ii = 0; ii < ImpPkgList.Count; ii++)
            {
                STPackage cur = ImpPkgList[ii];
                if (cur != IdentToSkip && 
                    cur.PNazwa.Equals(PakcageName, StringComparison.CurrentCultureIgnoreCase)) return cur;
            }

            return null;
        }

        public override void Assign(CPDev.CPD_Objects.CPD_Objs src, int Flags)
        {
            ImportedPackages src_id = src as ImportedPackages;

            if (src_id == null) throw new Exception("Try to assign non ImportedPackages to ImportedPackages");
            // The list reference is assigned, not copied, so both objects then share one list.
            ImpPkgList = src_id.ImpPkgList;
            this.dwNonSvdReserved = src_id.dwNonSvdReserved;
            this.dwSvdReserved = src_id.dwSvdReserved;
            this.ExtensionClass = src_id.ExtensionClass;
            this.SetParentCPD_Object(src_id.GetParentCPD_Object());
        }

        public void InstallCollection(ToolStripItemCollection MenuRozw, EventHandler eh)
        {
            foreach (STPackage pkg in ImpPkgList)
            {
                // Each item's Tag holds its package, which UninstallCollection uses to find the
                // items later.
                ToolStripMenuItem mi = MenuRozw.Add(pkg.Nazwa) as ToolStripMenuItem;
                mi.Tag = pkg;
                mi.Click += eh;
            }
        }

        public bool UninstallCollection(ToolStripItemCollection MenuRozw)
        {
            bool Sel = false;

            // The index advances only when nothing is removed, because RemoveAt shifts the
            // following items down.
            for (int i = 0; i < MenuRozw.Count; )
            {
                ToolStripItem mi = MenuRozw[i];
                // Any selected item counts, even one that is not removed.
                Sel |= mi.Selected;
                if (ImpPkgList.IndexOf(mi.Tag as STPackage) != -1)
                {
                    MenuRozw.RemoveAt(i);
                    // A selected item is removed from the collection but not disposed.
                    if (!mi.Selected) mi.Dispose();
                }
                else i++;
            }

            return Sel;
        }

        #region Instance description
        public override ContextMenuStrip ReturnPopupMenu()
        {
            return fInstanceMenu;
        }

        public void SetPopupMenu(ContextMenuStrip menu)
        {
            fInstanceMenu = menu;
        }
        #endregion
    }
}
