/*
 * Keeps ribbon tabs and contextual tab groups in step with the visual element lists that draw
 * them. Every add, insert, replace, remove or clear goes through CollectionBase's OnValidate and
 * On...Complete hooks. These set or clear each item's owner and mirror the change into the element
 * lists. Unless HoldQatItems is set, they also drop removed items from the Quick Access Toolbar.
 * Unless the owner is initializing, they recompute the content area, refresh the ribbon state and
 * add new items to the design container. A RibbonTabCollection belongs either to the ribbon or to
 * a contextual tab group, while a RibbonTabGroupCollection always belongs to the ribbon and places
 * group i's tab area at position i + 1 of the ribbon's tab area.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.ComponentModel.Design;
using System.Drawing.Drawing2D;
using C1.Win.Ribbon.Localization;
using C1.Win.Ribbon;

namespace C1.Win.Ribbon
{
    [Editor("C1.Win.Ribbon.Design.RibbonTabCollectionEditor, C1.Win.Ribbon.6.Design", typeof(System.Drawing.Design.UITypeEditor))]
    [ListBindable(false)]
    public class RibbonTabCollection : CollectionBase
    {


        #region CollectionBase implementation

        #region properties
        /// <summary>
        /// The setter goes through List, so OnValidate and OnSetComplete run and the element list
        /// is updated along with the collection.
        /// </summary>
        public RibbonTab this[int index]
        {
            get { return (RibbonTab)List[index]; }
            set { List[index] = value; }
        }
        /// <summary>
        /// When no tab has the name, IndexOf returns -1 and List[-1] throws
        /// ArgumentOutOfRangeException instead of returning null.
        /// </summary>
        public RibbonTab this[string name]
        {
            get { return (RibbonTab)List[IndexOf(name)]; }
        }
        #endregion

        #region methods
        public bool Contains(string name)
        {
            return IndexOf(name) > -1;
        }
        /// <summary>
        /// Linear scan with case-sensitive string equality; with duplicate names the lowest index
        /// wins, and a null name matches a tab whose Name is null.
        /// </summary>
        public int IndexOf(string name)
        {
            for (int i = 0; i < this.Count; i++)
            {
                if (this[i].Name == name)
                {
                    return i;
                }
            }
            return -1;
        }
        /// <summary>
        /// Returns the index the tab was added at, which is the old Count.
        /// </summary>
        public int Add(RibbonTab tab) { return List.Add(tab); }
        /// <summary>
        /// Adds RibbonTab to the end of the collection. Returns reference to newly created and added Tab.
        /// </summary>
        /// <param name="text">Tab Text</param>
        /// <returns></returns>
        public RibbonTab Add(string text)
        {
            // The tab is created here and added through List, so OnInsertComplete wires it up
            // before it is returned.
            RibbonTab tab = new RibbonTab(text);
            List.Add(tab);
            return tab;
        }
        public int IndexOf(RibbonTab tab) { return List.IndexOf(tab); }
        public void Insert(int index, RibbonTab tab) { List.Insert(index, tab); }
        public void Remove(RibbonTab tab) { List.Remove(tab); }
        public bool Contains(RibbonTab tab) { return List.Contains(tab); }

        /// <summary>
        /// Writes through InnerList, so no insert or set hooks run; it only pushes the control
        /// reference down to every current tab.
        /// </summary>
        internal void SetRibbonControl(IRibbonControl ribbonControl)
        {
            var items = InnerList;
            for (int i = 0; i < items.Count; i++)
                ((IRibbonItem)items[i]).RibbonControl = ribbonControl;
        }
        #endregion methods
        #endregion CollectionBase

        #region wrapped collection access members
        /// <summary>
        /// The snapshot is needed because Clear empties the inner list. Tabs are detached first,
        /// then cleared so OnClearComplete can still reach them through the element list, and
        /// disposed only after those hooks have finished.
        /// </summary>
        public void ClearAndDisposeTabs()
        {
            if (Count > 0)
            {
                var list = (ArrayList)InnerList.Clone();
                for (int i = 0; i < list.Count; ++i)
                    ((RibbonTab)list[i]).Detach();
                Clear(); // nothing else should remove them!
                for (int i = 0; i < list.Count; ++i)
                    ((RibbonTab)list[i]).Dispose();
            }
        }

        #endregion wrapped collection access members


        #region Event handlers to catch Add/Remove/Set/Clear

        /// <summary>Determines whether the collection accepts the value.</summary>
        protected override void OnValidate(object value)
        {
            // CollectionBase calls this before add, insert, set and remove, so null and any
            // non-RibbonTab value are rejected before the list changes.
            if (!(value is RibbonTab))
            {
                throw new ArgumentException(Strings.MiscStrings.TabNotDeriveFromRibbonTab, "tab");
            }
        }

        /// <summary>Performs additional actions after an item is added to the Tab Collection.</summary>
        protected override void OnInsertComplete(int index, object value)
        {
            // The element is inserted at the same index as the tab, which keeps the element list
            // in the same order as the collection.
            var tab = (RibbonTab)value;
            ((IRibbonItem)tab).SetOwner(_owner, this);
            var rtab = tab.XRibbonTab;
            TabAreaChildren.Insert(index, rtab);
            // While HoldQatItems is set, the new tab element keeps its current Checked state.
            if (!HoldQatItems)
                rtab.Checked = false;
            if (!_owner.Initializing)
            {
                var ribbon = Ribbon;
                ribbon.XRibbon.UpdateActualContentArea();
                ribbon.UpdateState(true, true);
                SiteTab(tab);
                // A first tab is selected only when nothing is selected yet and the tab is
                // visible. The ribbon's own collection or a visible owning group qualifies, and
                // OwnerTabGroup is only evaluated when the collection is not on the ribbon.
                if (!HoldQatItems && tab.Visible && ((_isOnRibbon || OwnerTabGroup.Visible) && ribbon.SelectedTab == null))
                    ribbon.SelectFirstVisibleTab(null);
            }
        }

        /// <summary>Performs additional actions after an item is removed from the Tab Collection.</summary>
        protected override void OnRemoveComplete(int index, object value)
        {
            // QAT entries are removed while the tab still has its owner; the owner is cleared
            // right after.
            var tab = (RibbonTab)value;
            if (!HoldQatItems && !_owner.Initializing)
                RibbonUtil.RemoveFromQat(Ribbon.Qat, tab);
            ((IRibbonItem)tab).SetOwner(null, null);
            TabAreaChildren.Remove(tab.XRibbonTab);
            if (!_owner.Initializing)
            {
                Ribbon.XRibbon.UpdateActualContentArea();
                // The first argument is true only when the collection has become empty; removing
                // one of three tabs passes false, removing the last passes true.
                Ribbon.UpdateState(Count == 0, true);
            }
        }
        /// <summary>Performs additional actions after an item of the Tab Collection is replaced by another.</summary>
        protected override void OnSetComplete(int index, object oldValue, object newValue)
        {
            // The old tab is detached from the QAT and its owner before the new one is attached,
            // and the element at the same index is replaced in place. Unlike insert, no tab
            // selection is attempted.
            RibbonTab tab = (RibbonTab)oldValue;
            if (!HoldQatItems && !_owner.Initializing)
                RibbonUtil.RemoveFromQat(Ribbon.Qat, tab);
            ((IRibbonItem)tab).SetOwner(null, null);
            tab = (RibbonTab)newValue;
            ((IRibbonItem)tab).SetOwner(_owner, this);
            var rtab = tab.XRibbonTab;
            TabAreaChildren[index] = rtab;
            if (!_owner.Initializing)
            {
                var ribbon = Ribbon;
                ribbon.XRibbon.UpdateActualContentArea();
                ribbon.UpdateState(true, true);
                SiteTab(tab);
            }
        }
        /// <summary>Peforms additional custom actions when clearing the collection.</summary>
        protected override void OnClearComplete()
        {
            // By now CollectionBase has emptied the inner list, so the former tabs are reached
            // through the element list and each element's RibbonItem.
            foreach (XRibbonTab rtab in TabAreaChildren)
            {
                if (!HoldQatItems && !_owner.Initializing)
                    RibbonUtil.RemoveFromQat(Ribbon.Qat, (RibbonTab)rtab.RibbonItem);
                rtab.RibbonItem.SetOwner(null, null);
            }
            TabAreaChildren.Clear();
            if (!_owner.Initializing)
            {
                Ribbon.XRibbon.UpdateActualContentArea();
                Ribbon.UpdateState(true, true);
            }
        }
        #endregion

        #region private
        /// <summary>
        /// Only an unsited tab is added to the ribbon's container, under a name GetUniqueName
        /// builds from the tab's ID; with no container nothing happens.
        /// </summary>
        private void SiteTab(RibbonTab tab)
        {
            if (tab.Site == null && !_owner.Initializing)
            {
                var site = Ribbon.Container;
                if (site != null)
                    site.Add(tab, C1.Win.Ribbon.Util.GetUniqueName(site, tab.ID));
            }
        }
        internal RibbonTabCollection(IRibbonItem owner)
        {
            _owner = owner;
            // Decided once at construction; every later choice between the ribbon's tab place and
            // a tab group's tab area reads this flag.
            _isOnRibbon = owner is C1Ribbon;
        }
        /// <summary>
        /// Resolved through the owner on every access, so it reflects the owner's current
        /// RibbonControl.
        /// </summary>
        internal C1Ribbon Ribbon { get { return (C1Ribbon)_owner.RibbonControl; } }
        /// <summary>
        /// The cast throws for an owner that is not a contextual tab group, so it is only read when
        /// _isOnRibbon is false.
        /// </summary>
        internal RibbonContextualTabGroup OwnerTabGroup { get { return (RibbonContextualTabGroup)_owner; } }
        /// <summary>
        /// For a ribbon owner this is the common tab place's children, and for a tab group owner it
        /// is the group's own tab area; any other owner gets null.
        /// </summary>
        internal Framework.ElementList TabAreaChildren
        {
            get
            {
                if (_isOnRibbon)
                    return Ribbon.TabArea.CommonTabPlace.Children;
                var tg = _owner as RibbonContextualTabGroup;
                if (tg != null)
                    return tg.XTabGroup.TabArea.Children;
                return null;
            }
        }
        /// <summary>
        /// Forwards the notification to every contained tab without changing the collection.
        /// </summary>
        internal void OnParentVisibleUpdated()
        {
            var items = InnerList;
            for (int i = 0; i < items.Count; i++)
                ((IRibbonItem)items[i]).OnParentVisibleUpdated();
        }
        /// <summary>
        /// When true, the hooks leave QAT entries alone and insert skips unchecking and first-tab
        /// selection.
        /// </summary>
        internal bool HoldQatItems { get; set; }
        #endregion private

        /// <summary>
        /// Returns the backing list itself; changes made through it bypass every hook and the
        /// element lists.
        /// </summary>
        internal ArrayList GetInnerList() { return InnerList; }
        private IRibbonItem _owner;
        private bool _isOnRibbon;
    }

    /// <summary>
    /// Collection of contextual tab groups owned by a ribbon. Each group contributes a header
    /// element and a tab area element, which are kept in two separate element lists.
    /// </summary>
    [Editor("C1.Win.Ribbon.Design.RibbonTabGroupCollectionEditor, C1.Win.Ribbon.6.Design", typeof(System.Drawing.Design.UITypeEditor))]
    [ListBindable(false)]
    public class RibbonTabGroupCollection : CollectionBase
    {
        #region CollectionBase implementation

        #region properties
        public RibbonContextualTabGroup this[int index]
        {
            get { return (RibbonContextualTabGroup)List[index]; }
            set { List[index] = value; }
        }
        public RibbonContextualTabGroup this[string name]
        {
            get { return (RibbonContextualTabGroup)List[IndexOf(name)]; }
        }
        #endregion

        #region methods
        public bool Contains(string name)
        {
            return IndexOf(name) > -1;
        }
        /// <summary>
        /// Same linear, case-sensitive, first-match search as the tab collection; -1 means no group
        /// has the name.
        /// </summary>
        public int IndexOf(string name)
        {
            for (int i = 0; i < this.Count; i++)
            {
                if (this[i].Name == name)
                {
                    return i;
                }
            }
            return - 1;
        }
        public int Add(RibbonContextualTabGroup tabGroup) { return List.Add(tabGroup); }
        /// <summary>
        /// Adds RibbonContextualTabGroup to the end of the collection. Returns reference to newly created and added tab group.
        /// </summary>
        /// <param name="text">Tab group text</param>
        /// <returns></returns>
        public RibbonContextualTabGroup Add(string text)
        {
            RibbonContextualTabGroup tabGroup = new RibbonContextualTabGroup(text);
            List.Add(tabGroup);
            return tabGroup;
        }
        public int IndexOf(RibbonContextualTabGroup tabGroup) { return List.IndexOf(tabGroup); }
        public void Insert(int index, RibbonContextualTabGroup tabGroup) {  List.Insert(index, tabGroup); }
        public void Remove(RibbonContextualTabGroup tabGroup) { List.Remove(tabGroup); }
        public bool Contains(RibbonContextualTabGroup tabGroup) { return List.Contains(tabGroup); }
        #endregion methods
        #endregion CollectionBase

        #region wrapped collection access members
        /// <summary>
        /// Same order as ClearAndDisposeTabs: snapshot, detach each group, clear so the clear hook
        /// sees the groups, then dispose.
        /// </summary>
        public void ClearAndDisposeTabGroups()
        {
            if (Count > 0)
            {
                var list = (ArrayList)InnerList.Clone();
                for (int i = 0; i < list.Count; ++i)
                    ((RibbonContextualTabGroup)list[i]).Detach();
                Clear(); // nothing else should remove them!
                for (int i = 0; i < list.Count; ++i)
                    ((RibbonContextualTabGroup)list[i]).Dispose();
            }
        }
        #endregion wrapped collection access members


        #region Event handlers to catch Add/Remove/Set/Clear

        /// <summary>Determines whether the collection accepts the value.</summary>
        protected override void OnValidate(object value)
        {
            // Rejects null and anything that is not a RibbonContextualTabGroup before the list
            // changes.
            if (!(value is RibbonContextualTabGroup))
            {
                throw new ArgumentException(string.Format("Contextual tab group does not derive from '{0}'.", "RibbonContextualTabGroup"), "tabGroup");
            }
        }

        /// <summary>Performs additional actions after an item is added to the Tab Group Collection.</summary>
        protected override void OnInsertComplete(int index, object value)
        {
            // The group's tabs are unchecked before the group is attached to the ribbon.
            var tg = (RibbonContextualTabGroup)value;
            foreach (RibbonTab rtab in tg.Tabs)
                rtab.XRibbonTab.Checked = false;
            ((IRibbonItem)tg).SetOwner(Ribbon, this);
            var xtg = tg.XTabGroup;
            // The header goes at index, but the tab area goes at index + 1 because position 0 of
            // the tab area holds another element. Inserting the first group at 0 puts its header
            // at 0 and its tab area at 1.
            HeaderAreaChildren.Insert(index, xtg);
            TabAreaChildren.Insert(index + 1, xtg.TabArea);
            if (!Ribbon.Initializing)
            {
                Ribbon.XRibbon.UpdateActualContentArea();
                Ribbon.UpdateState(true, true);
                SiteTab(tg);
            }
        }

        /// <summary>Performs additional actions after an item is removed from the Tab Group Collection.</summary>
        protected override void OnRemoveComplete(int index, object value)
        {
            RibbonContextualTabGroup tg = (RibbonContextualTabGroup)value;
            // Unlike the tab collection, QAT removal here does not depend on the ribbon
            // initializing.
            if (!HoldQatItems)
                RibbonUtil.RemoveFromQat(Ribbon.Qat, tg);
            ((IRibbonItem)tg).SetOwner(null, null);
            // Removal is by position, so it relies on both element lists matching the collection
            // order with the same one-slot offset in the tab area.
            HeaderAreaChildren.RemoveAt(index);
            TabAreaChildren.RemoveAt(index + 1);
            foreach (RibbonTab rtab in tg.Tabs)
                rtab.XRibbonTab.Checked = false;
            if (!Ribbon.Initializing)
            {
                Ribbon.XRibbon.UpdateActualContentArea();
                Ribbon.UpdateState(false, true);
            }
        }
        /// <summary>Performs additional actions after an item of the Tab Group Collection is replaced by another.</summary>
        protected override void OnSetComplete(int index, object oldValue, object newValue)
        {
            // The old group is detached and its tabs unchecked, then the new group's tabs are
            // unchecked and it takes over the same header and tab area slots.
            RibbonContextualTabGroup tg = (RibbonContextualTabGroup)oldValue;
            if (!HoldQatItems)
                RibbonUtil.RemoveFromQat(Ribbon.Qat, tg);
            ((IRibbonItem)tg).SetOwner(null, null);
            foreach (RibbonTab rtab in tg.Tabs)
                rtab.XRibbonTab.Checked = false;
            tg = (RibbonContextualTabGroup)newValue;
            foreach (RibbonTab rtab in tg.Tabs)
                rtab.XRibbonTab.Checked = false;
            ((IRibbonItem)tg).SetOwner(Ribbon, this);
            var xtg = tg.XTabGroup;
            HeaderAreaChildren[index] = xtg;
            TabAreaChildren[index + 1] = xtg.TabArea;
            if (!Ribbon.Initializing)
            {
                Ribbon.XRibbon.UpdateActualContentArea();
                Ribbon.UpdateState(true, true);
                SiteTab(tg);
            }
        }
        /// <summary>Peforms additional custom actions when clearing the collection.</summary>
        protected override void OnClearComplete()
        {
            // The inner list is already empty here, so the former groups are reached through the
            // header elements' RibbonItem.
            foreach (XRibbonContextualTabGroup xrtg in HeaderAreaChildren)
            {
                RibbonContextualTabGroup tg = (RibbonContextualTabGroup)xrtg.RibbonItem;
                if (!HoldQatItems)
                    RibbonUtil.RemoveFromQat(Ribbon.Qat, tg);
                xrtg.RibbonItem.SetOwner(null, null);
                foreach (RibbonTab rtab in tg.Tabs)
                    rtab.XRibbonTab.Checked = false;
            }
            HeaderAreaChildren.Clear();
            // The element at position 0 is kept and re-added after clearing, so only the groups'
            // tab areas are removed. With two groups, a tab area of three elements shrinks to one.
            var xtabGroup = TabAreaChildren[0];
            TabAreaChildren.Clear();
            TabAreaChildren.Add(xtabGroup);
            if (!Ribbon.Initializing)
            {
                Ribbon.XRibbon.UpdateActualContentArea();
                Ribbon.UpdateState(false, true);
            }
        }
        #endregion

        #region private
        /// <summary>
        /// Adds an unsited group to the ribbon's container under a unique name built from its ID.
        /// </summary>
        private void SiteTab(RibbonContextualTabGroup tabGroup)
        {
            if (tabGroup.Site == null && !Ribbon.Initializing)
            {
                var site = Ribbon.Container;
                if (site != null)
                    site.Add(tabGroup, C1.Win.Ribbon.Util.GetUniqueName(site, tabGroup.ID));
            }
        }
        internal RibbonTabGroupCollection(C1Ribbon ribbon)
        {
            Ribbon = ribbon;
        }
        /// <summary>
        /// Set once by the constructor and never changed, so every hook works against the same
        /// ribbon.
        /// </summary>
        internal C1Ribbon Ribbon { get; }
        internal Framework.ElementList HeaderAreaChildren { get { return Ribbon.ContextualHeaderArea.Children; } }
        internal Framework.ElementList TabAreaChildren { get { return Ribbon.TabArea.Children; } }
        internal bool HoldQatItems { get; set; }
        #endregion private

        internal ArrayList GetInnerList() { return InnerList; }
    }

}
