using System;
using System.Collections;
using System.Windows.Forms.Design;
using System.Drawing.Design;
using System.ComponentModel;
using System.ComponentModel.Design;
using C1.Win.Ribbon.Localization;

namespace C1.Win.Ribbon
{
	/// <summary>
	/// Represents the collection of <see cref="RibbonGroup"/> in a <see cref="RibbonTab"/>.
	/// </summary>
	[ListBindable(false)]
	[Editor("C1.Win.Ribbon.Design.RibbonGroupCollectionEditor, C1.Win.Ribbon.6.Design", typeof(UITypeEditor))]
	public class RibbonGroupCollection : CollectionBase, IList 
	{
		/// <summary>
		/// Groups of one tab; every change is mirrored into the tab's XRibbonTab.Groups at the same
		/// index.
		/// </summary>
		internal RibbonGroupCollection(RibbonTab tab)
		{
			Tab = tab;
		}

		internal void SetRibbonControl(IRibbonControl ribbonControl)
		{
			ArrayList list = InnerList;
			for (int i = 0; i < list.Count; i++)
				((IRibbonItem)list[i]).RibbonControl = ribbonControl;
		}

		internal void OnParentVisibleUpdated()
		{
			ArrayList list = InnerList;
			for (int i = 0; i < list.Count; i++)
				((IRibbonItem)list[i]).OnParentVisibleUpdated();
		}

		internal RibbonTab Tab
		{ get; }

		/// <summary>
		/// While true, removed groups stay on the Quick Access Toolbar.
		/// </summary>
		internal bool HoldQatItems
		{ get; set; }

		internal ArrayList GetInnerList()
		{
			return InnerList;
		}

		#region Indexer
		/// <summary>
		/// Gets the <see cref="RibbonGroup"/> at the specified index.
		/// </summary>
		public RibbonGroup this[int index]
		{
			get
			{
				return (RibbonGroup)InnerList[index];
			}
			set
			{
				List[index] = value;
			}
		}

		/// <summary>
		/// Indexer by name. Use inner list, so the list item must be <see cref="RibbonGroup" /> type.
		/// </summary>
		/// <param name="name">the name</param>
		/// <returns>Item with specified name, cast to <see cref="RibbonGroup" /></returns>
		public RibbonGroup this[string name]
		{
			get
			{
				// An unknown name gives IndexOf -1, so List[-1] throws
				// ArgumentOutOfRangeException.
				return (RibbonGroup)List[IndexOf(name)];
			}
		}
		#endregion Indexer

		#region public members
		/// <summary>
		/// Determines whether the specific group is in the collection.
		/// </summary>
		/// <param name="name">The name of <see cref="RibbonGroup" />.</param>
		/// <returns>True if the collection contains the specific group, otherwise false.</returns>
		public bool Contains(string name)
		{
			return IndexOf(name) > -1;
		}

		/// <summary>
		/// Returns the index of the specific group in the collection.
		/// </summary>
		public int IndexOf(string name)
		{
			ArrayList list = InnerList;
			for (int i = 0; i < list.Count; i++)
				if (((RibbonGroup)list[i]).Name == name)
					return i;
			return -1;
		}

		/// <summary>
		/// Determines whether the specific group is in the collection.
		/// </summary>
		/// <param name="group">The group to be checked.</param>
		/// <returns>True if the collection contains the specific group, otherwise false.</returns>
		public bool Contains(RibbonGroup group)
		{
			return InnerList.Contains(group);
		}

		/// <summary>
		/// Returns the index of the specific group in the collection.
		/// </summary>
		/// <returns>The index of the group.</returns>
		public int IndexOf(RibbonGroup group)
		{
			return InnerList.IndexOf(group);
		}

		/// <summary>
		/// Compares by reference, unlike IndexOf(RibbonGroup), which uses Equals.
		/// </summary>
		internal int IndexOfRef(RibbonGroup group)
		{
			ArrayList list = InnerList;
			for (int i = 0; i < list.Count; i++)
				if (list[i] == group)
					return i;
			return -1;
		}

		/// <summary>
		/// Adds new <see cref="RibbonGroup" /> to the collection.
		/// </summary>
		/// <param name="text">The text for the RibbonGroup.</param>
		public RibbonGroup Add(string text)
		{
			RibbonGroup item = new RibbonGroup(text);
			List.Add(item);
			return item;
		}

		/// <summary>
		/// Adds new <see cref="RibbonGroup" /> to the collection
		/// </summary>
		/// <param name="group">The group to be added</param>
		/// <returns>The index of the added <see cref="RibbonGroup" /></returns>
		public int Add(RibbonGroup group)
		{
			return List.Add(group);
		}

		/// <summary>
		/// Insert a <see cref="RibbonGroup" /> into collection.
		/// </summary>
		/// <param name="index">The index to insert at, 0 .. Count.</param>
		/// <param name="group">The <see cref="RibbonGroup" />.</param>
		public void Insert(int index, RibbonGroup group)
		{
			List.Insert(index, group);
		}

		/// <summary>
		/// Removes the specified <see cref="RibbonGroup" /> from collection.
		/// </summary>
		/// <param name="group">The <see cref="RibbonGroup" />.</param>
		public void Remove(RibbonGroup group)
		{
			List.Remove(group);
		}

		// remove specific item by reference
		internal void RemoveRef(RibbonGroup group)
		{
			int idx = IndexOfRef(group);
			if (idx >= 0)
				List.RemoveAt(idx);
		}

		/// <summary>
		/// Clears all groups and disposes them.
		/// </summary>
		public void ClearAndDisposeGroups()
		{
			// Detaches from a copy first, clears so the remove hooks run on attached groups, then
			// disposes; disposing inside Clear would leave the view list referring to dead groups.
			if (Count > 0)
			{
				ArrayList list = (ArrayList)InnerList.Clone();
				for (int i = 0; i < list.Count; i++)
					((RibbonGroup)list[i]).Detach();
				Clear();
				for (int i = 0; i < list.Count; i++)
					((RibbonGroup)list[i]).Dispose();
			}
		}
		#endregion public methods

		#region Collection virtual members
		protected override void OnValidate(object value)
		{
			if (!(value is RibbonGroup))
				throw new ArgumentException(Strings.MiscStrings.GroupNotDeriveFromRibbonGroup, "group");
		}

		/// <summary>
		/// Index here matches the index in XRibbonTab.Groups, which must stay aligned with the
		/// inner list.
		/// </summary>
		protected override void OnInsertComplete(int index, object value)
		{
			RibbonGroup grp = (RibbonGroup)value;
			((IRibbonItem)grp).SetOwner(Tab, this);
			Tab.XRibbonTab.Groups.Insert(index, grp.XRibbonGroup);
			UpdateRibbonSize();
			SiteGroup(grp);
		}

		protected override void OnRemoveComplete(int index, object value)
		{
			RibbonGroup grp = (RibbonGroup)value;
			// QAT removal happens while the group still knows its owner tab and ribbon.
			RemoveGroupFromQat(grp);
			((IRibbonItem)grp).SetOwner(null, null);
			grp.XRibbonGroup.SetParent(null);
			Tab.XRibbonTab.Groups.RemoveAt(index);
			UpdateRibbonSize();
		}

		/// <summary>
		/// Called when the value is set.
		/// </summary>
		protected override void OnSetComplete(int index, object oldValue, object newValue)
		{
			RibbonGroup grp = (RibbonGroup)oldValue;
			RemoveGroupFromQat(grp);
			((IRibbonItem)grp).SetOwner(null, null);
			grp.XRibbonGroup.SetParent(null);
			grp = (RibbonGroup)newValue;
			((IRibbonItem)grp).SetOwner(Tab, this);
			Tab.XRibbonTab.Groups[index] = grp.XRibbonGroup;
			UpdateRibbonSize();
			SiteGroup(grp);
		}

		/// <summary>
		/// Called when all group had been cleared.
		/// </summary>
		protected override void OnClearComplete()
		{
			// Iterates the view list because the inner list is already empty when this runs.
			foreach (XRibbonGroup xgrp in Tab.XRibbonTab.Groups)
			{
				IRibbonItem grp = xgrp.RibbonItem;
				RemoveGroupFromQat((RibbonGroup)grp);
				grp.SetOwner(null, null);
				xgrp.SetParent(null);
			}
			Tab.XRibbonTab.Groups.Clear();
			UpdateRibbonSize();
		}

		// remove group from qat unless qat items are held.
		internal void RemoveGroupFromQat(RibbonGroup group)
		{
			if (!HoldQatItems)
			{
				// remove from qat
				C1Ribbon rbn = Tab.Ribbon;
				if (rbn != null)
					RibbonUtil.RemoveFromQat(rbn.Qat, group);
			}
		}

		/// <summary>
		/// Skipped while the tab is initializing; otherwise the tab content is emptied so the next
		/// state update rebuilds it.
		/// </summary>
		private void UpdateRibbonSize()
		{
			if (!Tab.Initializing)
			{
				Tab.XRibbonTab.Content.Children.Clear();
				Tab.Ribbon.UpdateState(false, true);
			}
		}

		// Add the group to component container
		private void SiteGroup(RibbonGroup group)
		{
			// Only unsited groups are added to the container, with a unique name derived from the
			// group's ID.
			if (group.Site == null && !Tab.Initializing)
			{
				IContainer container = Tab.Container;
				if (container != null)
					container.Add(group, Util.GetUniqueName(container, group.ID));
			}
		}
		#endregion Collection

		#region IList methods
		#region IList.this[index]
		object IList.this[int index]
		{
			get { return InnerList[index]; }
			// Disposed groups and groups already in this list are ignored silently; a group owned
			// elsewhere is cloned, so one group is never in two tabs.
			set
			{
				OnValidate(value);

				RibbonGroup newGroup = (RibbonGroup)value;
				if (newGroup.IsDisposed)
					return;

				if (InnerList.Contains(value))
					return;

				if (((IRibbonItem)newGroup).Owner != null)
					value = newGroup.Clone();

				// The old value is read before replacement so the hooks can detach it.
				object oldItem = InnerList[index];
				OnSet(index, oldItem, value);
				InnerList[index] = value;
				OnSetComplete(index, oldItem, value);
			}
		}
		#endregion 

		#region IList.Add(value)
		/// <summary>
		/// Returns -1 for a disposed group and the existing index for a duplicate, without raising
		/// insert hooks.
		/// </summary>
		int IList.Add(object value)
		{
			OnValidate(value);

			RibbonGroup newGroup = (RibbonGroup)value;
			if (newGroup.IsDisposed)
				return -1;

			int index = InnerList.IndexOf(value);
			if (index >= 0)
				return index;

			if (((IRibbonItem)newGroup).Owner != null)
				value = newGroup.Clone();
			OnInsert(InnerList.Count, value);
			index = InnerList.Add(value);
			OnInsertComplete(index, value);
			return index;
		}
		#endregion

		#region IList.Insert(index, value)
		void IList.Insert(int index, object value)
		{
			OnValidate(value);

			RibbonGroup newGroup = (RibbonGroup)value;
			if (newGroup.IsDisposed)
				return;

			if (InnerList.Contains(value))
				return;

			if (((IRibbonItem)newGroup).Owner != null)
				value = newGroup.Clone();
			// Hooks are called by hand because inserts bypass CollectionBase to allow the clone
			// substitution.
			OnInsert(index, value);
			InnerList.Insert(index, value);
			OnInsertComplete(index, value);
		}
		#endregion

		#region IList.Remove(value)
		void IList.Remove(object value)
		{
			OnValidate(value);

			int index = InnerList.IndexOf(value);

			if (index >= 0)
			{
				// The stored instance is passed to the hooks, not the argument that merely equals
				// it.
				value = InnerList[index];
				OnRemove(index, value);
				InnerList.RemoveAt(index);
				OnRemoveComplete(index, value);
			}
		}
		#endregion

		#endregion IList methods
	}

}
