using System;
using System.Windows.Forms.Design;
using System.Drawing.Design;
using System.ComponentModel;
using System.ComponentModel.Design;
using C1.Win.Ribbon.Localization;

namespace C1.Win.Ribbon
{
	#region RibbonItemCollection
	/// <summary>
	/// Represents the collection of <see cref="RibbonItem" />.
	/// </summary>
	[ListBindable(false)]
	[Editor("C1.Win.Ribbon.Design.RibbonItemCollectionEditor, C1.Win.Ribbon.6.Design", typeof(UITypeEditor))]
	public class RibbonItemCollection : RibbonItemCollectionBase
	{
		internal RibbonItemCollection(IRibbonItem owner, ItemListType listType) : base(owner, listType)
		{
		}

		#region Indexer
		/// <summary>
		/// Gets the <see cref="RibbonItem" /> at the specified index.
		/// </summary>
		public RibbonItem this[int index]
		{
			get
			{
				return (RibbonItem)InnerList[index];
			}
			set
			{
				List[index] = value;
			}
		}

		/// <summary>
		/// Gets the <see cref="RibbonItem" /> with the specified name.
		/// </summary>
		public RibbonItem this[string name]
		{
			get
			{
				RibbonItem item = GetItemByName(name);
				if (item == null)
					throw new ArgumentOutOfRangeException(String.Format(Strings.MiscStrings.RibbonItemNotFound, name));
				return item;
			}
		}
		#endregion Indexer

		#region methods

		/// <summary>
		/// Gets the index of <see cref="RibbonItem" /> with the specified Text for the collection.
		/// </summary>
		/// <returns>The zero-based index of the first occurrence of text within the entire collection, if found;
		/// otherwise, -1.</returns>
		public int IndexOf(string text)
		{
			for (int i = 0; i < InnerList.Count; i++)
			{
				// Items that are not buttons are never matched by text, even if they have equal
				// text.
				RibbonButton item =  InnerList[i] as RibbonButton;
				if (item != null && item.Text == text)
					return i;
			}
			return -1;
		}

		/// <summary>
		/// Adds new <see cref="RibbonItem" /> to the collection.
		/// </summary>
		public RibbonItem Add(string text)
		{
			// Always creates a RibbonButton, so Remove(text) can find items added this way.
			RibbonButton item = new RibbonButton(text);
			List.Add(item);
			return item;
		}

		/// <summary>
		/// Removes the <see cref="RibbonItem" /> with the specific Text from collection.
		/// </summary>
		public void Remove(string text)
		{
			int i = IndexOf(text);
			if (i >= 0)  RemoveAt(i);
		}

		#endregion methods
	}

	#endregion RibbonItemCollection
}
