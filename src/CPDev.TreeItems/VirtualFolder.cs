/*
 * Maps folder paths, stored as text on STIdentificator.VirtualFolder, to chains of tree nodes
 * tagged with VirtualFolder that sit below an IdentifierList node. CreateVirtualFolderPath walks a
 * path segment by segment, reusing matching folder nodes and creating missing ones with icons and
 * a combined context menu. GetVirtualFolderPath goes the other way, climbing from a node and
 * rebuilding the path from folder names. UpdateVirtualFolderPath rewrites the stored path of every
 * identifier in a subtree from its current position.
 */
using System;
using System.Text;
using System.IO;
using System.Windows.Forms;
using CPDev.CPD_Objects;
using CPDev.STComp04;

namespace CPDev.TreeItems
{
    public class VirtualFolder : CPD_Objs
    {
        CPD_Objs parent;

        string name;
        public string Name { get { return name; } set { name = value; } }

        public VirtualFolder(string name)
        {
            this.name = name;
        }

        /// <summary>
        /// Copies only the name, and only when src is a VirtualFolder; any other source leaves this
        /// instance unchanged, and Flags is not used.
        /// </summary>
        public override void Assign(CPD_Objs src, int Flags)
        {
            VirtualFolder s = src as VirtualFolder;
            if(s != null)
            {
                name = s.Name;
            }
        }

        /// <summary>
        /// Every folder returns the same menu instance held by the main form.
        /// </summary>
        public override ContextMenuStrip ReturnPopupMenu()
        {
            return Program.MainForm.pmVirtualFolderCtx;
        }
    }

    public static class VirtualFolderExtensions
    {
        public static void UpdateVirtualFolderPath(this STIdentificator sid, TreeNode node)
        {
            sid.VirtualFolder = GetVirtualFolderPath(node);
        }
        
        /// <summary>
        /// The comparison ignores case, so the ToUpper call does not change the result. Only nodes
        /// tagged as folders count; if several match, the last one is returned, and null is
        /// returned when none match.
        /// </summary>
        public static TreeNode GetNodeWithText(this TreeNodeCollection nodes, string text)
        {
            TreeNode wantedNode = null;
            foreach (TreeNode node in nodes)
            {
                if(node.Tag is VirtualFolder && string.Compare(node.Text, text.ToUpper(), StringComparison.OrdinalIgnoreCase) == 0)
                {
                    wantedNode = node;
                }
            }

            return wantedNode;
        }

        public static TreeNode CreateVirtualFolderPath(this TreeNode parent, STIdentificator id)
        {
            // A null or empty path returns parent unchanged.
            if(!string.IsNullOrEmpty(id.VirtualFolder))
            {
                parent = CreateVirtualFolderPath(parent, id.VirtualFolder);
            }
            return parent;
        }

        public static TreeNode CreateVirtualFolderPath(TreeNode parent, string path)
        {
            // Both slash kinds split the path and empty segments are dropped, so "\A//B" gives the
            // segments A and B.
            string[] folders = path.Split(new char[] { '\\', '/' }, StringSplitOptions.RemoveEmptyEntries);
            foreach(var s in folders)
            {
                  TreeNode node  = GetNodeWithText(parent.Nodes, s);
                if(node == null)
                {
                    parent = parent.Nodes.Add(s);
                    CPD_Objs.SetIconsForNode(parent, CPD_Objs.clsid_Directory);

                    ContextMenuStrip nCtx = new ContextMenuStrip();
                    // Climbs past folder nodes to the enclosing list node; when it is an
                    // IdentifierList, its menu is offered first, followed by a separator and then
                    // the folder menu.
                    TreeNode identifirlistNode = GetParentIdentifierListNode(parent.Parent);
                    if (identifirlistNode.Tag is IdentifierList)
                    {
                        IdentifierList identifierList = identifirlistNode.Tag as IdentifierList;

                        ToolStripMenuItem ddi = new ToolStripMenuItem(identifirlistNode.Text);
                        ddi.DropDown = identifierList.ReturnPopupMenu();
                        nCtx.Items.Add(ddi);
                        nCtx.Items.Add(new ToolStripSeparator());
                    }

                    VirtualFolder vf = new VirtualFolder(s);
                    ContextMenuStrip folderMenu = vf.ReturnPopupMenu();
                    // The submenu item takes its label from the shared folder menu's Text.
                    ToolStripMenuItem menuItem = new ToolStripMenuItem(folderMenu.Text);
                    menuItem.DropDown = folderMenu;
                    nCtx.Items.Add(menuItem);

                    parent.ContextMenuStrip = nCtx;
                    parent.Tag = vf;
                }
                else
                {
                    parent = node;
                }
            }
            return parent;
        }

        public static TreeNode GetParentIdentifierListNode(TreeNode node)
        {
            while (node.Tag is VirtualFolder)
                node = node.Parent;
            return node;
        }


        public static string GetVirtualFolderPath(TreeNode node)
        {
            if(node == null)
            {
                return string.Empty;
            }
            StringBuilder sb = new StringBuilder();
            // First climbs to the nearest folder or identifier list, so starting at an identifier
            // node yields the path of the folder that holds it.
            while (node != null && !(node.Tag is VirtualFolder) && !(node.Tag is IdentifierList))
                node = node.Parent;
            if(node == null)
            {
                return string.Empty;
            }
            // Prepends each folder name with a backslash while climbing; for the chain list > A >
            // B this gives "\A\B", and directly under the list it gives an empty string.
            while (node.Tag is VirtualFolder)
            {
                VirtualFolder vf = node.Tag as VirtualFolder;
                sb.Insert(0, vf.Name);
                sb.Insert(0, '\\');
                node = node.Parent;
            }
            return sb.ToString();
        }

        public static void UpdateVirtualFolderPath(TreeNode node)
        {
            if(node.Tag is STIdentificator)
            {
                (node.Tag as STIdentificator).VirtualFolder = GetVirtualFolderPath(node);
            }
            // Recurses into all descendants so nested identifiers are updated too.
            foreach(var n in node.Nodes)
            {
                UpdateVirtualFolderPath(n as TreeNode);
            }
        }
    }

}
