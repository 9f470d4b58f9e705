using System;
using System.Collections;
using System.ComponentModel;
using C1.Win.Ribbon.Localization;

namespace C1.Win.Ribbon
{
	/// <summary>
	/// Represents a collection of Ribbon items.
	/// </summary>
	public abstract class RibbonItemCollectionBase : CollectionBase, IList, ICollection, IEnumerable
	{
		#region Ctor

		internal RibbonItemCollectionBase(IRibbonItem owner, ItemListType listType)
		{
			Owner = owner;
			ListType = listType;
		}

		#endregion

		#region Internal methods

		/// <summary>
		/// Sets the control on direct children only; child collections are not walked here.
		/// </summary>
		internal virtual void SetRibbonControl(IRibbonControl ribbonControl)
		{
			ArrayList list = InnerList;
			int listCount = list.Count;
			for (int index = 0; index < listCount; index++)
			{
				((IRibbonItem)list[index]).RibbonControl = ribbonControl;
			}
		}

		internal void OnParentVisibleUpdated()
		{
			ArrayList list = InnerList;
			int listCount = list.Count;
			for (int index = 0; index < listCount; index++)
			{
				((IRibbonItem)list[index]).OnParentVisibleUpdated();
			}
		}

		#endregion

		#region Internal virtual methods

		internal virtual object PrepareNewItem(object value)
		{
			// An item that already has an owner is cloned so that it never sits in two lists at
			// once; an unowned item is added as is.
			return ((IRibbonItem)value).Owner == null ? value : ((RibbonItem)value).Clone();
		}

		internal virtual void PrepareForChanges()
		{
		}

		internal virtual void UnprepareAfterChanges()
		{
		}

		internal virtual void RemoveItemFromQat(RibbonItem item)
		{
			// HoldQatItems lets the QAT holder collection drop an item without removing its QAT
			// copy a second time.
			if (!HoldQatItems)
			{
				C1Ribbon ribbon = ((IRibbonItem)item).RibbonControl as C1Ribbon;
				if (ribbon != null)
				{
					RibbonUtil.RemoveFromQat(ribbon.Qat, item);
				}
			}
		}

		internal virtual void InsertItem(int index, RibbonItem item)
		{
		}

		internal virtual void RemoveItem(int index, RibbonItem item)
		{
		}

		internal virtual void SiteItem(RibbonItem item)
		{
			// Items are sited only once, and not while the owner is initializing, which would
			// create duplicate names in the container.
			if (item.Site == null && !Owner.Initializing)
			{
				IContainer container = Owner.Container;
				if (container != null)
				{
					container.Add(item, Util.GetUniqueName(container, item.ID));
				}
			}
		}

		internal virtual void CollectionChanged()
		{
			RibbonDropDownBase dropDown = Owner as RibbonDropDownBase;
			// Only a combo box closes its drop-down when the list changes; other drop-downs are
			// left open.
			if (dropDown != null && dropDown is RibbonComboBox)
			{
				dropDown.DroppedDown = false;
			}
		}

		internal virtual void ReapplyTheme()
		{
			IRibbonItem owner = Owner;
			// skip ribbon toggle group
			if (owner is RibbonToggleGroup)
			{
				owner = owner.Owner;
			}
			// skip toolbar
			if (owner is RibbonToolBar)
			{
				owner = owner.Owner;
			}
			RibbonGroup group = owner as RibbonGroup;
			if (group != null && group.Visible)
			{
				XRibbonGroup xgroup = group.XRibbonGroup;
				if (xgroup != null)
				{
					// prevents from using old cached width info
					xgroup.ClearCacheWidthInfo();
				}
			}

			// Drop-down owners only mark their shared combo box copies for a refresh; the full
			// ribbon update runs only for other owners.
			RibbonDropDownBase dropDown = Owner as RibbonDropDownBase;
			if (dropDown != null)
			{
				// we need to refresh ComboBox Items in case of sharing 
				// since Items are located in Owner RibbonDropDown 
				// but RibbonComboBox is "reference" and derived from RibbonDropDown
				if (ListType == ItemListType.Items && dropDown is RibbonComboBox 
					&& dropDown.SharedItem != null)
				{
					foreach (XRibbonElement syncElement in dropDown.SharedItem.SyncElements)
					{
						XRibbonComboBox xcomboBox = syncElement as XRibbonComboBox;
						if (xcomboBox != null)
						{
							xcomboBox.ItemsRefreshed = false;
						}
					}
				}
			}
			else
			{
				IRibbonControl ribbonControl = Owner.RibbonControl;
				C1.Framework.Element element = Owner.ThisElement;
				// PN119: do not update when this element has been already removed 
				// from its ribbon element (could happen with synchronized items)
				if (ribbonControl != null && element != null && element.IsVisible)
				{
					ribbonControl.Update(true, true);
				}
			}
		}

		#endregion

		#region Public properties, methods

		/// <summary>
		/// Gets the owner ribbon item.
		/// </summary>
		internal IRibbonItem Owner { get; }

		/// <summary>
		/// Gets a type of the current items list.
		/// </summary>
		internal ItemListType ListType { get; }

		/// <summary>
		/// Gets or sets a value indicating whether to hold the QAT items.
		/// </summary>
		internal bool HoldQatItems { get; set; }

		/// <summary>
		/// Searches ribbon item with the supplied name and returns it if found.
		/// </summary>
		/// <param name="name">The name of ribbon item to find.</param>
		/// <returns>Returns the found ribbon item or null if not found.</returns>
		internal RibbonItem GetItemByName(string name)
		{
			// Depth-first search: a direct match wins over a match inside an earlier container's
			// children. The first item found is returned, even if the name occurs more than once.
			foreach (RibbonItem item in this)
			{
				if (item.Name == name)
				{
					return item;
				}
				RibbonItemContainer itemContainer = item as RibbonItemContainer;
				if (itemContainer != null)
				{
					RibbonItem foundItem = itemContainer.Items.GetItemByName(name);
					if (foundItem != null)
					{
						return foundItem;
					}
				}
			}
			return null;
		}

		internal void UpdateCultureInfo()
		{
			ArrayList list = InnerList;
			int listCount = list.Count;
			for (int index = 0; index < listCount; index++)
			{
				IRibbonItem item = (IRibbonItem)list[index];
				((RibbonItem)item).XRibbonElement.UpdateCultureInfo();
				// Each of the three child list kinds is updated on its own; any of them may be
				// null for a given item.
				RibbonItemCollectionBase items = item.GetItems(ItemListType.Items);
				if (items != null)
				{
					items.UpdateCultureInfo();
				}
				items = item.GetItems(ItemListType.RightPaneItems);
				if (items != null)
				{
					items.UpdateCultureInfo();
				}
				items = item.GetItems(ItemListType.ExtraItems);
				if (items != null)
				{
					items.UpdateCultureInfo();
				}
			}
		}

		#endregion

        #region Public members

		/// <summary>
		/// Determines whether this collection contains the specified item name.
		/// </summary>
		/// <param name="name">The name of item to find within the collection.
		/// Specifying empty string to 'name' parameter searches all items with empty names.</param>
        /// <returns>Returns true if item with the specified name is found, otherwise returns false.</returns>
        public bool Contains(string name)
		{
			return GetItemByName(name) != null;
		}

		/// <summary>
		/// Starts the inner collection update.
		/// </summary>
		/// <remarks>Use this method before any batch changes in this collection
		/// to avoid performance issue due to collection change raise.
		/// This method represents a nestable operation, that is, if you call it N times,
		/// then to complete the update operation you must call <see cref="EndUpdate"/> N times.</remarks>
		public void BeginUpdate()
        {
			_updating++;
		}

		/// <summary>
		/// Indicates that update operation is complete.
		/// </summary>
		/// <remarks>Call this method after batch collection change
		/// to force all updates processing at once when the changes are complete.</remarks>
		public void EndUpdate()
		{
			// Nested calls only decrement the counter. The theme is reapplied once, when the
			// outermost call ends. EndUpdate without a matching BeginUpdate does nothing.
			if (_updating > 1)
			{
				_updating--;
			}
			else if (_updating != 0)
			{
				_updating = 0;
				ReapplyTheme();
			}
		}

		/// <summary>
		/// Determines whether the supplied item is in the collection.
		/// </summary>
		/// <param name="item">The item to find in the collection.</param>
		/// <returns>True if the supplied item was found in the collection, otherwise returns false.</returns>
		/// <remarks>The item is located in the collection by item value.</remarks>
		public bool Contains(RibbonItem item)
		{
			return InnerList.Contains(item);
		}

		/// <summary>
		/// Returns the index of the supplied item in this collection.
		/// </summary>
		/// <param name="item">The item to find in the collection.</param>
		/// <returns>Returns the zero-based index of the item found in the collection or -1 if it is not in the collection.</returns>
		/// <remarks>The item is located in the collection by item value.</remarks>
		public int IndexOf(RibbonItem item)
		{
			return InnerList.IndexOf(item);
		}

		/// <summary>
		/// Matches by reference, unlike IndexOf, which goes through ArrayList equality.
		/// </summary>
		internal int IndexOfRef(RibbonItem item)
		{
			ArrayList list = InnerList;
			int listCount = list.Count;
			for (int index = 0; index < listCount; index++)
			{
				if (list[index] == (object)item)
				{
					return index;
				}
			}
			return -1;
		}

		/// <summary>
		/// Adds the specified item to the end of the collection.
		/// </summary>
		/// <param name="item">The item to add to the collection.</param>
		/// <returns>The zero-based index at which the item has been added.</returns>
		public int Add(RibbonItem item)
		{
			return List.Add(item);
		}

		internal void AddDirect(RibbonItem item)
		{
			// _direct skips type validation, clone syncing, siting and refresh. The item is still
			// added to the owner's element list.
			_direct = true;
			List.Add(item);
			_direct = false;
		}

		/// <summary>
		/// Inserts the specified item into the collection at the specified position.
		/// </summary>
		/// <param name="index">The zero-based index to insert the item.</param>
		/// <param name="item">The item to insert to the collection.</param>
		public void Insert(int index, RibbonItem item)
		{
			List.Insert(index, item);
		}

		internal void InsertDirect(int index, RibbonItem item)
		{
			_direct = true;
			List.Insert(index, item);
			_direct = false;
		}

		internal void SetDirect(int index, RibbonItem item)
		{
			_direct = true;
			List[index] = item;
			_direct = false;
		}

		/// <summary>
		/// Removes the specified item from the collection.
		/// </summary>
		/// <param name="item">The item to remove from the collection.</param>
		public void Remove(RibbonItem item)
		{
			List.Remove(item);
		}

		internal void RemoveRef(RibbonItem item)
		{
			int index = IndexOfRef(item);
			if (index >= 0)
			{
				RemoveAt(index);
			}
		}

		internal void RemoveAtDirect(int index)
		{
			_direct = true;
			RemoveAt(index);
			_direct = false;
		}

		/// <summary>
		/// Clears and disposes all items in this collection
		/// along with child collections.
		/// </summary>
		public void ClearAndDisposeItems()
		{
			if (Count > 0)
			{
				// QAT copies are removed only when the owner sits in a C1Ribbon, and before the
				// items are detached and disposed.
				if (Owner != null && Owner.RibbonControl is C1Ribbon)
				{
					ArrayList list = InnerList;
					int listCount = list.Count;
					for (int index = 0; index < listCount; index++)
					{
						RemoveItemFromQat((RibbonItem)list[index]);
					}
				}

				// PN093: allows user to clear items and keep their sharing
				if (Owner is RibbonItem)
				{
					// This assumes SharedItem on an owner RibbonItem is never null.
					foreach (XRibbonElement syncElement in ((RibbonItem)Owner).SharedItem.SyncElements)
					{
						((RibbonItem)syncElement.RibbonItem).GetItems(ListType).ClearAndDisposeItemsDirect();
					}
				}
				else if (Owner is RibbonGroup)
				{
					foreach (XRibbonGroup syncGroup in ((RibbonGroup)Owner).SharedGroup.SyncGroups)
					{
						((RibbonGroup)syncGroup.RibbonItem).Items.ClearAndDisposeItemsDirect();
					}
				}
				else
				{
					ClearAndDisposeItemsDirect();
				}

				// PN085: raise item changed
				if (_updating == 0)
				{
					ReapplyTheme();
					CollectionChanged();
				}
			}
		}

		internal void ClearAndDisposeItemsDirect()
		{
			if (Count > 0)
			{
				// A snapshot is taken because ClearDirect empties InnerList. Items are detached
				// first and disposed only after the list is clear, so no callback sees a disposed
				// item still in the list.
				ArrayList list = (ArrayList)InnerList.Clone();
				int listCount = list.Count;
				for (int index = 0; index < listCount; index++)
				{
					((RibbonItem)list[index]).Detach();
				}

				ClearDirect();
				for (int index = 0; index < listCount; index++)
				{
					((RibbonItem)list[index]).Dispose();
				}
			}
		}

		internal void ClearDirect()
		{
			_direct = true;
			Clear();
			_direct = false;
		}

		#endregion

		internal ArrayList GetInnerList()
		{
			return InnerList;
		}

		#region Private members

		protected override void OnValidate(object value)
		{
			IRibbonItem item = value as IRibbonItem;
			if (item == null)
			{
				throw new ArgumentNullException("value");
			}
			// Direct adds skip the owner type check, because clone syncing inserts items already
			// checked on the source list.
			if (!_direct && !Owner.IsValidItem(item, ListType))
			{
				throw new ArgumentException(string.Format(Strings.MiscStrings.CollectionCantContainType,
					value.GetType().ToString()), "value");
			}
		}

		protected override void OnInsertComplete(int index, object value)
		{
			PrepareForChanges();
			RibbonItem item = (RibbonItem)value;
			// InsertItem runs before SetOwner and before the element list is updated. The QAT
			// override relies on this to mirror the link at the same index.
			InsertItem(index, item);
			((IRibbonItem)item).SetOwner(Owner, this);
			Framework.ElementList owningElements = Owner.GetElements(ListType);
			if (owningElements != null)
			{
				((ArrayList)owningElements).Insert(index, item.XRibbonElement);
			}
			if (!_direct)
			{
				InsertItemInClones(index, item);

				SiteItem(item);
				if (_updating == 0)
				{
					ReapplyTheme();
					CollectionChanged();
				}
			}
			UnprepareAfterChanges();
		}

		protected override void OnRemoveComplete(int index, object value)
		{
			PrepareForChanges();
			RibbonItem item = (RibbonItem)value;
			// The QAT copy is removed before the owner is cleared, because RemoveItemFromQat finds
			// the ribbon through the item's RibbonControl.
			RemoveItemFromQat(item);
			RemoveItem(index, item);
			((IRibbonItem)item).SetOwner(null, null);
			Framework.ElementList owningElements = Owner.GetElements(ListType);
			if (owningElements != null)
			{
				((ArrayList)owningElements).RemoveAt(index);
			}
			if (!_direct)
			{
				RemoveItemFromClones(item);
				if (_updating == 0)
				{
					ReapplyTheme();
					CollectionChanged();
				}
			}
			UnprepareAfterChanges();
		}

		protected override void OnSetComplete(int index, object oldValue, object newValue)
		{
			PrepareForChanges();
			RibbonItem oldItem = (RibbonItem)oldValue;
			RemoveItemFromQat(oldItem);
			RemoveItem(index, oldItem);
			((IRibbonItem)oldItem).SetOwner(null, null);
			RibbonItem item = (RibbonItem)newValue;
			InsertItem(index, item);
			((IRibbonItem)item).SetOwner(Owner, this);
			Framework.ElementList owningElements = Owner.GetElements(ListType);
			if (owningElements != null)
			{
				owningElements[index] = item.XRibbonElement;
			}
			if (!_direct)
			{
				// Unlike insert and remove, a replace does not call CollectionChanged.
				SetItemInClones(oldItem, item);
				SiteItem(item);
				if (_updating == 0)
				{
					ReapplyTheme();
				}
			}

			UnprepareAfterChanges();
		}

		protected override void OnClear()
		{
			ArrayList list = InnerList;
			if (!_direct)
			{
				// Clones are cleared first, while the synced copies still exist, to decide below
				// whether each item stays reachable from the ribbon.
				ClearItemsInClones();
			}
			// Walks backwards so that RemoveItem receives each index while earlier entries are
			// still in place.
			for (int index = list.Count - 1; index >= 0; index--)
			{
				RibbonItem item = (RibbonItem)list[index];
				// PN085: raise item changed
				bool removeFromQat = !_direct || item.SharedItem.SyncElements.Count == 1;
				if (!removeFromQat)
				{
					foreach (XRibbonElement syncElement in item.SharedItem.SyncElements)
					{
						removeFromQat = true;
						IRibbonItem parent = syncElement.RibbonItem.Owner;
						if (parent != null)
						{
							if (parent is RibbonQat)
							{
								continue;
							}
							// Walks up the owners; reaching a RibbonQat resets parent to null, so
							// copies inside the QAT do not count as ribbon-owned.
							while (parent != null && !(parent is C1Ribbon))
							{
								parent = parent.Owner;
								if (parent is RibbonQat)
								{
									parent = null;
								}
							}
							if (parent != null)
							{
								removeFromQat = false;
								break;
							}
						}
					}
				}
				if (removeFromQat)
				{
					RemoveItemFromQat(item);
				}
				RemoveItem(index, item);
				((IRibbonItem)item).SetOwner(null, null);
			}
		}

		protected override void OnClearComplete()
		{
			PrepareForChanges();
			Framework.ElementList owningElements = Owner.GetElements(ListType);
			if (owningElements != null)
			{
				((ArrayList)owningElements).Clear();
			}
			if (!_direct)
			{
				// we need to refresh only if ribbon is not re-building
				if (_updating == 0)
				{
					ReapplyTheme();
					CollectionChanged();
				}
			}
			UnprepareAfterChanges();
		}

		private void InsertItemInClones(int index, RibbonItem item)
		{
			RibbonItem rowner = Owner as RibbonItem;
			if (rowner != null)
			{
				foreach (XRibbonElement syncElement in rowner.SharedItem.SyncElements)
				{
					RibbonItem ritem = (RibbonItem)syncElement.RibbonItem;
					if ((object)ritem != rowner)
					{
						// Each synced owner gets its own clone at the same index. A null clone
						// leaves that copy one item short.
						RibbonItem newItem = item.Clone();
						if (newItem != null)
						{
							ritem.GetItems(ListType).InsertDirect(index, newItem);
						}
					}
				}
			}
			else
			{
				RibbonGroup gowner = Owner as RibbonGroup;
				if (gowner != null)
				{
					foreach (XRibbonGroup syncGroups in gowner.SharedGroup.SyncGroups)
					{
						RibbonGroup group = (RibbonGroup)syncGroups.RibbonItem;
						if ((object)group != gowner)
						{
							RibbonItem newItem = item.Clone();
							if (newItem != null)
							{
								group.Items.InsertDirect(index, newItem);
							}
						}
					}
				}
			}
		}

		private void RemoveItemFromClones(RibbonItem item)
		{
			RibbonItem rowner = Owner as RibbonItem;
			if (rowner != null)
			{
				foreach (XRibbonElement syncElement in rowner.SharedItem.SyncElements)
				{
					RibbonItem ritem = (RibbonItem)syncElement.RibbonItem;
					if ((object)ritem != rowner)
					{
						RibbonItemCollectionBase itms = ritem.GetItems(ListType);
						// Looks up by value because the clones differ from the removed item, so
						// the match depends on the item's Equals.
						int oldIndex = itms.IndexOf(item);
						if (oldIndex >= 0)
						{
							itms.RemoveAtDirect(oldIndex);
						}
					}
				}
			}
			else
			{
				RibbonGroup gowner = Owner as RibbonGroup;
				if (gowner != null)
				{
					foreach (XRibbonGroup syncGroups in gowner.SharedGroup.SyncGroups)
					{
						RibbonGroup group = (RibbonGroup)syncGroups.RibbonItem;
						if ((object)group != gowner)
						{
							RibbonItemCollectionBase itms = group.Items;
							int oldIndex = itms.IndexOf(item);
							if (oldIndex >= 0)
							{
								itms.RemoveAtDirect(oldIndex);
							}
						}
					}
				}
			}
		}

		private void SetItemInClones(RibbonItem oldItem, RibbonItem item)
		{
			RibbonItem rowner = Owner as RibbonItem;
			if (rowner != null)
			{
				foreach (XRibbonElement syncElement in rowner.SharedItem.SyncElements)
				{
					RibbonItem ritem = (RibbonItem)syncElement.RibbonItem;
					if ((object)ritem != rowner)
					{
						RibbonItem newItem = item.Clone();
						RibbonItemCollectionBase itms = ritem.GetItems(ListType);
						int oldIndex = itms.IndexOf(oldItem);
						// A copy that lacks the old item is left unchanged; the clone made for it
						// is discarded.
						if (newItem != null && oldIndex >= 0)
						{
							itms.SetDirect(oldIndex, newItem);
						}
					}
				}
			}
			else
			{
				RibbonGroup gowner = Owner as RibbonGroup;
				if (gowner != null)
				{
					foreach (XRibbonGroup syncGroups in gowner.SharedGroup.SyncGroups)
					{
						RibbonGroup group = (RibbonGroup)syncGroups.RibbonItem;
						if ((object)group != gowner)
						{
							RibbonItem newItem = item.Clone();
							RibbonItemCollectionBase itms = group.Items;
							int oldIndex = itms.IndexOf(oldItem);
							if (newItem != null && oldIndex >= 0)
							{
								itms.SetDirect(oldIndex, newItem);
							}
						}
					}
				}
			}
		}

		private void ClearItemsInClones()
		{
			RibbonItem rowner = Owner as RibbonItem;
			if (rowner != null)
			{
				foreach (XRibbonElement syncElement in rowner.SharedItem.SyncElements)
				{
					RibbonItem ritem = (RibbonItem)syncElement.RibbonItem;
					if ((object)ritem != rowner)
					{
						ritem.GetItems(ListType).ClearDirect();
					}
				}
			}
			else
			{
				RibbonGroup gowner = Owner as RibbonGroup;
				if (gowner != null)
				{
					foreach (XRibbonGroup syncGroups in gowner.SharedGroup.SyncGroups)
					{
						RibbonGroup group = (RibbonGroup)syncGroups.RibbonItem;
						if ((object)group != gowner)
						{
							group.Items.ClearDirect();
						}
					}
				}
			}
		}

		object IList.this[int index]
		{
			get
			{
				return InnerList[index];
			}
			set
			{
				OnValidate(value);
				// PN076: do not change disposed item
				if (((RibbonItem)value).IsDisposed)
				{
					return;
				}
				if (InnerList.Contains(value))
				{
					return;
				}
				// A null result from PrepareNewItem means the change was refused, for example by
				// the designer, and the list stays unchanged.
				value = PrepareNewItem(value);
				if (value == null)
				{
					return;
				}
				object existingItem = InnerList[index];
				OnSet(index, existingItem, value);
				InnerList[index] = value;
				OnSetComplete(index, existingItem, value);
			}
		}

		int IList.Add(object value)
		{
			OnValidate(value);
			// PN076: do not change disposed item
			if (((RibbonItem)value).IsDisposed)
			{
				return -1;
			}
			int index = InnerList.IndexOf(value);
			if (index >= 0)
			{
				return index;
			}
			value = PrepareNewItem(value);
			if (value == null)
			{
				return -1;
			}
			// The prepared item, possibly a clone, is the one inserted and returned, not the value
			// passed in.
			OnInsert(InnerList.Count, value);
			index = InnerList.Add(value);
			OnInsertComplete(index, value);
			return index;
		}

		void IList.Insert(int index, object value)
		{
			OnValidate(value);
			// PN076: do not change disposed item
			if (((RibbonItem)value).IsDisposed)
			{
				return;
			}
			if (InnerList.Contains(value))
			{
				return;
			}
			value = PrepareNewItem(value);
			if (value == null)
			{
				return;
			}
			OnInsert(index, value);
			InnerList.Insert(index, value);
			OnInsertComplete(index, value);
		}

		void IList.Remove(object value)
		{
			OnValidate(value);
			int index = InnerList.IndexOf(value);
			if (index >= 0)
			{
				// The stored instance is passed to the callbacks, since value equality can match a
				// different object.
				value = InnerList[index];
				OnRemove(index, value);
				InnerList.RemoveAt(index);
				OnRemoveComplete(index, value);
			}
		}

		#endregion

		#region Fields

		private int _updating;
		private bool _direct;

		#endregion
	}
}
