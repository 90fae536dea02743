using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace CPDev.TreeItems
{
	/// <summary>
	/// Definition of a single node at the project manager tree.
	/// </summary>
	public class CPD_TreePlaceholder
	{
		/// <summary>
		/// The type of node.
		/// </summary>
		public int ItemType;
		/// <summary>
		/// A link to the parent of this node; for quicker access.
		/// </summary>
		public CPD_TreePlaceholder ItemParent;
		/// <summary>
		/// Title of the item as a <see cref="string"/>.
		/// </summary>
		public string Name;
		/// <summary>
		/// The .Net base node, self-referencing. Avoids too many lookups that would slow down the software.
		/// </summary>
		public TreeNode TreeItem;
		/// <summary>
		/// Attributes stored at the object, keyed by name.
		/// </summary>
		protected Dictionary<string, Object> fAttributes;
		/// <summary>
		/// A collection of treeplaceholders stored as children in this node.
		/// </summary>
		protected CPD_TreePlaceholderCollection fChildren;
		/// <summary>
		/// A field to store flags for the node.
		/// </summary>
		public int NodeFlags;

		/// <summary>
		/// Retorna a coleção de filhos do item
		/// </summary>
		public CPD_TreePlaceholderCollection Children
		{
			get { return fChildren; }
		}

		/// <summary>
		/// Creates a TreePlaceholder object.
		/// </summary>
		public CPD_TreePlaceholder()
		{
			// Created once per node and handed this node, so Children is non-null straight after
			// construction.
			this.fChildren = new CPD_TreePlaceholderCollection(this);
			// Starts empty, so every lookup falls back to its default value until an attribute is
			// set.
			this.fAttributes = new Dictionary<string, object>();
		}

		/// <summary>
		/// Gets an attribute stored at the object in a generic way.
		/// </summary>
		/// <param name="AttrName">Variable name.</param>
		/// <param name="Default">Default value.</param>
		/// <returns>Found value for variable or <c>Default</c>.</returns>
		public Object GetUsrAttribute(string AttrName, Object Default)
		{
			// A null AttrName throws ArgumentNullException here. A key stored with a null value
			// returns null, not Default.
			if (fAttributes.ContainsKey(AttrName))
			{
				return fAttributes[AttrName];
			}
			else
			{
				return Default;
			}
		}

		/// <summary>
		/// Sets an attribute in a generic way at the object.
		/// </summary>
		/// <param name="AttrName">Variable name.</param>
		/// <param name="ValueToSet">Variable value, can be any object.</param>
		/// <returns><c>false</c> if attribute was just changed, <c>true</c> if a new attribute was created.</returns>
		public Boolean SetUsrAttribute(string AttrName, Object ValueToSet)
		{
			// Checking first lets the return value tell a new attribute apart from a replaced one.
			// A null AttrName throws ArgumentNullException.
			if (fAttributes.ContainsKey(AttrName))
			{
				fAttributes[AttrName] = ValueToSet;
				return false;
			}
			else
			{
				fAttributes.Add(AttrName, ValueToSet);
				return true;
			}
		}

		/// <summary>
		/// <para>Gets the index of the current TreePlaceholder item in relation to its Parent node. The property is readonly.</para>
		/// </summary>
		public Int32 Index
		{
			get
			{
				// A node with no ItemParent, such as a root, reports -1 instead of a position.
				if (ItemParent != null)
				{
					return ItemParent.Children.IndexOf(this);
				}
				return -1;
			}
		}
	}
}
