/*
 * Tree item for the project's user type declaration section. It tags itself with the custom-types
 * category and the type class id, and it refuses to copy from any other kind of object. Its tree
 * node shows the project's default types name, and its ST declaration text is edited in a modal
 * CPD_AnySTForm dialog.
 */
using System;
using System.Windows.Forms;
using CPDev.Public;
using CPDev.STComp04;
using CPDev.TreeItems;

namespace CPDev.CPD_Objects
{
	/// <summary>
	/// Represents CPDevelop user's type declaration section
	/// </summary>
	public class CPD_TypeSection : STIdentificator
	{
		public CPD_TypeSection()
		{
			TypeCat = STTypeCat.tcCustomTypes;
		}

		public override void Assign(CPD_Objs src, int Flags)
		{
			// The guard runs before the base copy, so a wrong source object leaves this section
			// unchanged.
			if (!(src is CPD_TypeSection))
				throw new Exception("Try to assign non CPD_TypeSection to CPD_TypeSection");
			
			base.Assign(src, Flags);
		}
		

		public override int ReturnClassID()
		{
			return clsid_Type;
		}

		public override void UpdateNodes(TreeNodeCollection Kolekcja, TreeNode Parent, bool IsUpdate)
		{
			SetIconsForNode(Parent, clsid_Type);
			Parent.Text = CPD_Project.DefaultTypesName;
			Parent.ContextMenuStrip = ReturnPopupMenu();
		}


		public override DialogResult ShowPropPage(Form parent)
		{
			// The using block disposes the dialog once ShowDialog returns its result.
			using (CPD_AnySTForm cf = new CPD_AnySTForm())
			{
				cf.Item = this;
				return cf.ShowDialog(parent);
			}
		}

		public override ContextMenuStrip ReturnPopupMenu()
		{
			return Program.MainForm.pmPropertyCtx;
		}
	}
}
