using System;
using System.Collections;
using System.ComponentModel;
using C1.Win.Ribbon.Localization;

namespace C1.Win.Ribbon
{
	/// <summary>
	/// Represents the collection of links to the specified ribbon items.
	/// </summary>
	/// <seealso cref="RibbonQat.ItemLinks"/>
	/// <seealso cref="RibbonQat.HotItemLinks"/>
	public class RibbonQatLinkCollection : CollectionBase
	{
		#region Ctor

		internal RibbonQatLinkCollection(RibbonQat qat, ItemListType listType)
		{
			_qat = qat;
			_listType = listType;
		}

		#endregion

		#region Public Members

		/// <summary>
		/// Gets or sets the link at the specified index.
		/// </summary>
		public Component this[int index]
		{
			// The getter reads InnerList directly; the setter goes through List, so it validates
			// and mirrors the change into the QAT items.
			get { return (Component)InnerList[index]; }
			set { List[index] = value; }
		}

		#endregion

		#region Internal members

		internal bool ItemsLocked { get; set; }

		internal void ClearDirect()
		{
			// Bypasses the clear callbacks, so the QAT items are not changed.
			InnerList.Clear();
		}

		#endregion

		#region Public Members

		/// <summary>
		/// Adds the specified link to the end of this collection.
		/// </summary>
		/// <param name="item">The link to add to the collection.</param>
		/// <returns>The zero-based index at which the link has been added.</returns>
		public int Add(Component item)
		{
			return List.Add(item);
		}

		/// <summary>
		/// Inserts the specified link to this collection at the specified position.
		/// </summary>
		/// <param name="index">The zero-based index at which the link should be inserted.</param>
		/// <param name="item">The link to insert.</param>
		public void Insert(int index, Component item)
		{
			List.Insert(index, item);
		}

		/// <summary>
		/// Sorts the links in this collection according to the supplied comparer.
		/// </summary>
		/// <param name="comparer">Specifies the order in which to sort (i.e. Greater than, Less than, Equal).</param>
		public void Sort(IComparer comparer)
		{
			// PN084
			InnerList.Sort(comparer);
		}

		#endregion

		#region Private members

		protected override void OnValidate(object value)
		{
			IRibbonItem item = value as IRibbonItem;
			if (item == null)
			{
				throw new ArgumentNullException("value");
			}
			if (!_qat.IsValidItem(item, this._listType))
			{
				throw new ArgumentException(string.Format(Strings.MiscStrings.CollectionCantContainType,
					value.GetType().ToString()), "value");
			}
		}

		protected override void OnInsertComplete(int index, object value)
		{
			// ItemsLocked is set when the QAT items made the change; mirroring it back would loop.
			if (!ItemsLocked)
			{
				RibbonQatItemCollection items = GetItems();
				bool oldLinksUnlocked = items.LinksLocked;
				items.LinksLocked = true;
				if (value is RibbonGroup)
				{
					// Groups are stored as links but shown in the QAT as group buttons.
					value = new RibbonQatGroupButton((RibbonGroup)value);
				}
				((IList)items).Insert(index, value);
				items.LinksLocked = oldLinksUnlocked;
			}
		}

		protected override void OnRemoveComplete(int index, object value)
		{
			if (!ItemsLocked)
			{
				RibbonQatItemCollection items = GetItems();
				bool oldLinksUnlocked = items.LinksLocked;
				items.LinksLocked = true;
				((IList)items).RemoveAt(index);
				items.LinksLocked = oldLinksUnlocked;
			}
		}

		protected override void OnSetComplete(int index, object oldValue, object newValue)
		{
			if (!ItemsLocked)
			{
				RibbonQatItemCollection items = GetItems();
				bool oldLinksUnlocked = items.LinksLocked;
				items.LinksLocked = true;
				if (newValue is RibbonGroup)
				{
					newValue = new RibbonQatGroupButton((RibbonGroup)newValue);
				}
				((IList)items)[index] = newValue;
				items.LinksLocked = oldLinksUnlocked;
			}
		}

		protected override void OnClear()
		{
			if (!ItemsLocked)
			{
				RibbonQatItemCollection items = GetItems();
				bool oldLinksUnlocked = items.LinksLocked;
				bool oldIgnoreItemHolder = items.IgnoreItemHolder;
				items.LinksLocked = true;
				// The item holder is skipped so that clearing the links does not drop the holder
				// copies.
				items.IgnoreItemHolder = true;
				((IList)items).Clear();
				items.LinksLocked = oldLinksUnlocked;
				items.IgnoreItemHolder = oldIgnoreItemHolder;
			}
		}

		private RibbonQatItemCollection GetItems()
		{
			if (_listType == ItemListType.Items)
			{
				return _qat.Items;
			}
			else if (_listType == ItemListType.ExtraItems)
			{
				return _qat.MenuItems;
			}
			// Any other list type returns null, and the callbacks above would then throw.
			return null;
		}

		#endregion

		#region Private vars

		private RibbonQat _qat;
		private ItemListType _listType;

		#endregion
	}
}
