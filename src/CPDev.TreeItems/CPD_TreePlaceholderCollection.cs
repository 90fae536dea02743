using System;
using System.Collections;
using System.Collections.Generic;

namespace CPDev.TreeItems
{
	/// <summary>
	/// Definição de uma coleção de itens do treeview do gerenciador de projetos.
	/// </summary>
	public class CPD_TreePlaceholderCollection
	{
		/// <summary>
		/// O dono deste objeto.
		/// </summary>
		protected CPD_TreePlaceholder fParent;
		/// <summary>
		/// A lista encapsulada propriamente dita.
		/// </summary>
		protected List<CPD_TreePlaceholder> fList;

		/// <summary>
		/// Cria um objeto dessa coleção.
		/// </summary>
		/// <param name="aParent">Dono ou pai deste...</param>
		public CPD_TreePlaceholderCollection(CPD_TreePlaceholder aParent)
		{
			this.fParent = aParent;
			// The list starts with zero capacity and grows on the first Add.
			this.fList = new List<CPD_TreePlaceholder>(0);
		}

		/// <summary>
		/// Searches for the specified Object and returns the zero-based index of the first occurrence within the entire <see cref="CPD_TreePlaceholderCollection"/>.
		/// </summary>
		/// <param name="item">The Object to locate in the <see cref="List{Object}"/>. The value can be null for reference types.</param>
		/// <returns>The zero-based index of the first occurrence of <paramref name="item"/> within the entire <see cref="CPD_TreePlaceholderCollection"/>, if found; otherwise, –1.</returns>
		public Int32 IndexOf(CPD_TreePlaceholder item)
		{
			return fList.IndexOf(item);
		}

		/// <summary>
		/// Gets the number of elements actually contained in the <see cref="CPD_TreePlaceholderCollection"/>.
		/// </summary>
		public Int32 Count
		{
			get { return this.fList.Count; }
		}

		/// <summary>
		/// Adds an object to the end of the <see cref="CPD_TreePlaceholderCollection"/>.
		/// </summary>
		/// <param name="node">The Object to be added to the end of the <see cref="CPD_TreePlaceholderCollection"/>.</param>
		/// <returns>The List index at which the value has been added.</returns>
		public Int32 Add(CPD_TreePlaceholder node)
		{
			this.fList.Add(node);
			// The node must not be null, because ItemParent is set on it after it has been added.
			node.ItemParent = this.fParent; // garantee proper hierachy...
			// This index stays valid only until the next Insert or removal shifts the items.
			return (this.fList.Count - 1);
		}

		/// <summary>
		/// Determines whether an element is in the <see cref="CPD_TreePlaceholderCollection"/>.
		/// </summary>
		/// <param name="node">The Object to locate in the <see cref="IList"/>. The value can be null for reference types.</param>
		/// <returns> <c>true</c> if the <see cref="Object"/> is found in the <see cref="IList"/>; otherwise, <c>false</c>.</returns>
		public bool Contains(CPD_TreePlaceholder node)
		{
			return this.fList.Contains(node);
		}

		/// <summary>
		/// Returns an enumerator that can iterate through a collection.
		/// </summary>
		/// <returns>An <see cref="T:System.Collections.IEnumerator"/> <see langword="object"/> that can be used to iterate through the collection.</returns>
		public IEnumerator GetEnumerator()
		{
			// The enumerator is non-generic, so items come back as object. Changing the list
			// during enumeration throws InvalidOperationException.
			return this.fList.GetEnumerator();
		}

		/// <summary>
		/// Inserts an element into the <see cref="CPD_TreePlaceholderCollection"/> at the specified index.
		/// </summary>
		/// <param name="index">The zero-based index at which value should be inserted.</param>
		/// <param name="node">The Object to insert.</param>
		public void Insert(int index, CPD_TreePlaceholder node)
		{
			this.fList.Insert(index, node);
			node.ItemParent = this.fParent; // garantee proper hierachy...
		}

		/// <summary>
		/// Removes the first occurrence of a specific object from the <see cref="CPD_TreePlaceholderCollection"/>.
		/// </summary>
		/// <param name="node">The Object to remove from the <see cref="IList"/>. The value can be null for reference types.</param>
		public bool Remove(CPD_TreePlaceholder node)
		{
			return fList.Remove(node);
		}

		/// <summary>
		/// Removes the element at the specified index of the <see cref="CPD_TreePlaceholderCollection"/>.
		/// </summary>
		/// <param name="index">The zero-based index of the element to remove.</param>
		public void RemoveAt(int index)
		{
			this.fList.RemoveAt(index);
		}

		/// <summary>
		/// Gets or sets the object at the given index.
		/// </summary>
		/// <value>The element at the specified index.</value>
		public CPD_TreePlaceholder this[int index]
		{
			get
			{
				return this.fList[index];
			}
			set
			{
				this.fList[index] = value;
				// The node that was replaced keeps its ItemParent pointing at this owner.
				value.ItemParent = this.fParent; // garantee proper hierachy...
			}
		}
	}
}
