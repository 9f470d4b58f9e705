using System;
using C1.FenleVel.Serialization;
using C1.FenleVel.Util;
using System.ComponentModel;
using C1.FenleVel.Localization;
using C1.FenleVel.NativeSerialization;

namespace C1.FenleVel
{
    /// <summary>
    /// Represents the base type for collections that can be edited in the property grid.
    /// </summary>
    public class OwnedCollectionBase : System.Collections.CollectionBase
    {
        /// <summary>
        /// Holds the object that contains this collection. That object receives the change
        /// notifications below only when it implements ICollectionOwner.
        /// </summary>
        [C1ParentReference]
        private object _owner;

        /// <summary>
        /// Initializes a new instance of OwnedCollectionBase class. The ctor is used internally.
        /// </summary>
        protected OwnedCollectionBase()
        {
        }
        
        /// <summary>
        /// Initializes a new instance of OwnedCollectionBase that has the specified owner.
        /// </summary>
        /// <param name="owner">The owner of collection.</param>
        public OwnedCollectionBase(object owner)
        {
            _owner = owner;
        }

        #region *** Notification subscription ***

        /// <summary>
        /// This is null when the owner is null or does not implement ICollectionOwner. In that case
        /// every hook below skips the owner notification and runs only the base behaviour.
        /// </summary>
        private ICollectionOwner CollectionOwner
        {
            get
            {
                return _owner as ICollectionOwner;
            }
        }

        /// <summary>
        /// Called during a Clear operation.
        /// </summary>
        protected override void OnClear()
        {
            // Each hook notifies the owner first and then calls the base class, and every override
            // below keeps that order. CollectionBase calls this before emptying the list, so the
            // owner still sees the old items.
            if (this.CollectionOwner != null)
                this.CollectionOwner.OnClear(this);
            base.OnClear();
        }

        /// <summary>
        /// Called after the elements are cleared from the collection.
        /// </summary>
        protected override void OnClearComplete()
        {
            if (this.CollectionOwner != null)
                this.CollectionOwner.OnClearComplete(this);
            base.OnClearComplete();
        }

        /// <summary>
        /// Called immediately before a new element is inserted into the collection.
        /// </summary>
        /// <param name="index">The zero-based index at which to insert value.</param>
        /// <param name="value">The new value of the element to insert.</param>
        protected override void OnInsert(int index, object value)
        {
            // If the owner throws here, CollectionBase does not insert the item.
            if (this.CollectionOwner != null)
                this.CollectionOwner.OnInsert(this, index, value);
            base.OnInsert(index, value);
        }

        /// <summary>
        /// Called immediately after a new element is inserted into the collection.
        /// </summary>
        /// <param name="index">The zero-based index at which to insert value.</param>
        /// <param name="value">The new value of the element to insert.</param>
        protected override void OnInsertComplete(int index, object value)
        {
            if (this.CollectionOwner != null)
                this.CollectionOwner.OnInsertComplete(this, index, value);
            base.OnInsertComplete(index, value);
        }

        /// <summary>
        /// Called when removing an element of the collection.
        /// </summary>
        /// <param name="index">The zero-based index at which value can be found.</param>
        /// <param name="value">The value of the element to remove.</param>
        protected override void OnRemove(int index, object value)
        {
            if (this.CollectionOwner != null)
                this.CollectionOwner.OnRemove(this, index, value);
            base.OnRemove(index, value);
        }

        /// <summary>
        /// Called after an element was removed from the collection.
        /// </summary>
        /// <param name="index">The zero-based index at which value can be found.</param>
        /// <param name="value">The value of the element to remove.</param>
        protected override void OnRemoveComplete(int index, object value)
        {
            if (this.CollectionOwner != null)
                this.CollectionOwner.OnRemoveComplete(this, index, value);
            base.OnRemoveComplete(index, value);
        }

        /// <summary>
        /// Called when an element of the collection is being set.
        /// </summary>
        /// <param name="index">The zero-based index at which value can be found.</param>
        /// <param name="oldValue">The old value of an element.</param>
        /// <param name="newValue">The new value of an element.</param>
        protected override void OnSet(int index, object oldValue, object newValue)
        {
            if (this.CollectionOwner != null)
                this.CollectionOwner.OnSet(this, index, oldValue, newValue);
            base.OnSet(index, oldValue, newValue);
        }

        /// <summary>
        /// Called when an element of the collection is set.
        /// </summary>
        /// <param name="index">The zero-based index at which value can be found.</param>
        /// <param name="oldValue">The old value of an element.</param>
        /// <param name="newValue">The new value of an element.</param>
        protected override void OnSetComplete(int index, object oldValue, object newValue)
        {
            if (this.CollectionOwner != null)
                this.CollectionOwner.OnSetComplete(this, index, oldValue, newValue);
            base.OnSetComplete(index, oldValue, newValue);
        }
        #endregion

        #region *** Internal methods ***

        /// <summary>For internal use</summary>
        protected int AddInt(object item)
        {
            // This adds through InnerList, which skips CollectionBase's own hook calls, so the
            // hooks are raised here by hand. Without them the item would get no owner and no
            // notification.
            OnInsert(this.Count, item);
            // OnInsertComplete receives the index where the item actually landed.
            int i = InnerList.Add(item);
            OnInsertComplete(i, item);
            return i;
        }

        /// <summary>For internal use</summary>
        protected void InsertInt(int index, object item)
        {
            // Unlike the other helpers, this goes through List, so CollectionBase raises the
            // insert hooks itself.
            this.List.Insert(index, item);
        }

        /// <summary>For internal use</summary>
        protected void RemoveInt(object item)
        {
            // IndexOf matches by Equals, so the first equal item is removed. An item that is not
            // present is ignored and nobody is notified.
            int index = IndexOf(item);
            if (index == -1)
                return;
            OnRemove(index, item);
            InnerList.RemoveAt(index);
            OnRemoveComplete(index, item);
        }

        /// <summary>For internal use</summary>
        protected object GetByIndex(int index)
        {
            return InnerList[index];
        }

        /// <summary>For internal use</summary>
        protected void SetByIndex(int index, object value)
        {
            // The replaced item is kept so both hooks see it. The hooks wrap a direct InnerList
            // write, as in AddInt.
            object oldValue = InnerList[index];
            OnSet(index, oldValue, value);
            InnerList[index] = value;
            OnSetComplete(index, oldValue, value);
        }

        #endregion

        /// <summary>Used internally.</summary>
        internal virtual int AddWhenDeserialize(object obj)
        {
            // add without triggering events to be able to restore item internals without causing events inside
            return InnerList.Add(obj);
        }

        /// <summary>Copies from collection.</summary>
        /// <param name="source">Source collection.</param>
        public virtual void AssignFrom(OwnedCollectionBase source)
        {
            // Clearing first detaches the current items and notifies the owner before any copies
            // arrive.
            Clear();
            foreach (object o in source.InnerList)
            {
                // Every source item must be ICloneable, otherwise this throws and leaves the items
                // copied so far in place.
                ICloneable cl = o as ICloneable;
                if (cl == null)
                    throw new Exception(Strings.OwnedCollection.Errors.ItemIsNotCloneable);
                // Copies are added rather than the source items, because a source item still has
                // its owner and derived collections reject owned items in OnInsert.
                object o2 = cl.Clone();
                AddInt(o2);
            }
        }

        /// <summary>For internal use</summary>
        public int IndexOf(object obj)
        {
            return InnerList.IndexOf(obj);
        }

        /// <summary>For internal use</summary>
        public void Exchange(int item1, int item2)
        {
            // This swaps directly in InnerList, so the move raises no owner notification and no
            // Changing or Changed event.
            object o = this.InnerList[item1];
            InnerList[item1] = InnerList[item2];
            InnerList[item2] = o;
        }

        #region *** Protected properties ***

        /// <summary>
        /// Gets reference to object, that contain collection (for example to PreviewLine or PreviewItem).
        /// </summary>
        [Browsable(false)]
        public object Owner
        {
            get { return _owner; }
            // Setting this notifies no one and does not change the owner of existing items.
            internal set { _owner = value; }
        }
        #endregion
    }

    /// <summary>
    /// Represents the base type for collections that can be edited in the property grid
    /// and that maintain internal relations between their items.
    /// </summary>
    /// <remarks>
    /// It is expected that owner of this collection has OwnerPropertyAttribute pointing to this
    /// collection, because owner must be found using reflection after deserialization. 
    /// </remarks>
    public class OwnedCollection : OwnedCollectionBase
    {
        /// <summary>
        /// Initializes a new instance of OwnedCollection class. The ctor is used internally.
        /// </summary>
        protected OwnedCollection() : base()
        {

        }

        /// <summary>
        /// Initializes a new instance that has the specified owner.
        /// </summary>
        /// <param name="owner">The owner of collection.</param>
        public OwnedCollection(ICollectionOwner owner)
            : base(owner)
        {

        }

        #region ** Overrides

        /// <summary>
        /// Called during a clear operation.
        /// </summary>
        protected override void OnClear()
        {
            // Items are released before the base notifies the collection owner, so the owner sees
            // items whose Owner is already null.
            foreach (object o in InnerList)
            {
                IOwnedCollectionItem ic = o as IOwnedCollectionItem;
                if (ic != null)
                    ic.Owner = null;
            }

            base.OnClear();
        }

        /// <summary>
        /// Called immediately before a new element is inserted into the collection.
        /// </summary>
        /// <param name="index">The zero-based index at which to insert value.</param>
        /// <param name="value">The new value of the element to insert.</param>
        /// <remarks>
        /// Validates that inserted item is IOwnedCollectionitem and it does't belongs to any owner,
        /// and validates that value is correct for this collection,
        /// using <see cref="GetItemType"/> method.
        /// </remarks>
        protected override void OnInsert(int index, object value)
        {
            // An item may belong to only one collection at a time. This includes this collection,
            // so inserting an item it already holds throws.
            IOwnedCollectionItem ic = value as IOwnedCollectionItem;
            if (ic != null && ic.Owner != null)
                throw new Exception(Strings.OwnedCollection.Errors.ItemAlreadyHasOwner);

            // A null item type means any object is accepted.
            Type t = GetItemType();
            if (t != null && !t.IsInstanceOfType(value))
                throw new Exception(string.Format(Strings.OwnedCollection.Errors.InvalidItemType,
                    value.GetType().FullName, t.FullName));

            // Only items that passed both checks reach the owner notification.
            base.OnInsert(index, value);
        }

        /// <summary>
        /// Called immediately after a new element is inserted into the collection.
        /// </summary>
        /// <param name="index">The zero-based index at which to insert value.</param>
        /// <param name="value">The new value of the element to insert.</param>
        protected override void OnInsertComplete(int index, object value)
        {
            // Items are owned by this collection, not by the collection's owner.
            IOwnedCollectionItem ic = value as IOwnedCollectionItem;
            if (ic != null)
                ic.Owner = this;
            base.OnInsertComplete(index, value);
        }

        /// <summary>
        /// Called after an element was removed from the collection.
        /// </summary>
        /// <param name="index">The zero-based index at which value can be found.</param>
        /// <param name="value">The value of the element to remove.</param>
        protected override void OnRemoveComplete(int index, object value)
        {
            // Ownership is released only after the removal has completed, never in OnRemove.
            IOwnedCollectionItem ic = value as IOwnedCollectionItem;
            if (ic != null)
                ic.Owner = null;
            base.OnRemoveComplete(index, value);
        }

        /// <summary>
        /// Called when an element of the collection is being set.
        /// </summary>
        /// <param name="index">The zero-based index at which value can be found.</param>
        /// <param name="oldValue">The old value of an element.</param>
        /// <param name="newValue">The new value of an element.</param>
        /// <remarks>
        /// Validates that inserted item is IOwnedCollectionItem and it does't belongs to any owner,
        /// and checks, if value is correct for this collection using <see cref="GetItemType"/> method.
        /// </remarks>
        protected override void OnSet(int index, object oldValue, object newValue)
        {
            // The same rule applies as in OnInsert. Assigning an element to the slot it already
            // occupies also throws, because it already has this collection as owner.
            IOwnedCollectionItem ic = newValue as IOwnedCollectionItem;
            if (ic != null && ic.Owner != null)
                throw new Exception(Strings.OwnedCollection.Errors.ItemAlreadyHasOwner);

            Type t = GetItemType();
            if (t != null && !t.IsInstanceOfType(newValue))
                throw new Exception(string.Format(Strings.OwnedCollection.Errors.InvalidItemType, 
                    newValue.GetType().FullName, t.FullName));

            base.OnSet(index, oldValue, newValue);
        }

        /// <summary>
        /// Called when an element of the collection is set.
        /// </summary>
        /// <param name="index">The zero-based index at which value can be found.</param>
        /// <param name="oldValue">The old value of an element.</param>
        /// <param name="newValue">The new value of an element.</param>
        protected override void OnSetComplete(int index, object oldValue, object newValue)
        {
            // The new item takes ownership before the old one releases it. They are always
            // different objects, because OnSet rejects an item that already has an owner.
            IOwnedCollectionItem ic = newValue as IOwnedCollectionItem;
            if (ic != null)
                ic.Owner = this;
            ic = oldValue as IOwnedCollectionItem;
            if (ic != null)
                ic.Owner = null;
            base.OnSetComplete(index, oldValue, newValue);
        }
        #endregion

        /// <summary>
        /// Returns the type of items, which can be added to this collection.
        /// </summary>
        protected internal virtual Type GetItemType()
        {
            // Derived collections override this to restrict the item type.
            return null;
        }

        /// <summary>
        /// Gets/Sets reference to object, that contain collection
        /// (for example to PreviewLine or PreviewItem).
        /// </summary>
        [Browsable(false)]
        public ICollectionOwner Owner
        {
            // This hides the base Owner with a typed view. The cast throws if the base owner holds
            // an object that is not an ICollectionOwner.
            get { return (ICollectionOwner)base.Owner; }
            internal set { base.Owner = value; }
        }
    }
}
