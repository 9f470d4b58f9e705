using C1.FenleVel.Localization;
using C1.FenleVel.Serialization;
using C1.FenleVel.Util;
using System;
using System.ComponentModel;

namespace C1.FenleVel
{
    /// <summary>
    /// Represents the base type for collections that can be edited 
    /// in the property grid and that maintain internal relations between their items.
    /// </summary>
    public class OwnedFastListBase : FastList
    {
        /// <summary>
        /// Holds the object that contains this list. That object gets the notifications below only
        /// when it implements ICollectionOwner.
        /// </summary>
        [C1ParentReference]
        private object _owner;

        /// <summary>
        /// Initializes a new instance of the OwnedFastListBase class. The ctor is used internally.
        /// </summary>
        protected OwnedFastListBase()
        {
        }

        /// <summary>
        /// Initializes a new instance that has the specified owner.
        /// </summary>
        /// <param name="owner">The owner of collection.</param>
        public OwnedFastListBase(object owner)
        {
            _owner = owner;
        }

        #region ** notification subscription

        /// <summary>
        /// This is null when the owner is null or is not an ICollectionOwner. The hooks then do
        /// nothing beyond what derived classes add.
        /// </summary>
        private ICollectionOwner CollectionOwner
        {
            get
            {
                return _owner as ICollectionOwner;
            }
        }

        /// <summary>
        /// Notifies the collection's owner about the removing of item.
        /// </summary>
        /// <param name="index">The zero-based index at which obj can be found.</param>
        /// <param name="item">The object to remove.</param>
        protected virtual void OnRemove(int index, Object item)
        {
            // These hooks are new virtual methods rather than FastList overrides. They are raised
            // only from RemoveAt, Insert and Clear below.
            if (this.CollectionOwner != null)
                this.CollectionOwner.OnRemove(this, index, item);
        }

        /// <summary>
        /// Notifies the collection's owner that the item was removed.
        /// </summary>
        /// <param name="index">The zero-based index at which obj can be found.</param>
        /// <param name="item">The object to remove.</param>
        protected virtual void OnRemoveComplete(int index, Object item)
        {
            if (this.CollectionOwner != null)
                CollectionOwner.OnRemoveComplete(this, index, item);
        }

        /// <summary>
        /// Notifies the collection's owner about the inserting of item.
        /// </summary>
        /// <param name="index">The zero-based index at which item is gets added to the what the list.</param>
        /// <param name="item">The object being inserted.</param>
        protected virtual void OnInsert(int index, Object item)
        {
            if (this.CollectionOwner != null)
                this.CollectionOwner.OnInsert(this, index, item);
        }

        /// <summary>
        /// Notifies the collection's owner that the item was inserted.
        /// </summary>
        /// <param name="index">The zero-based index at which item is gets added to the what the list.</param>
        /// <param name="item">The object being inserted.</param>
        protected virtual void OnInsertComplete(int index, Object item)
        {
            if (this.CollectionOwner != null)
                this.CollectionOwner.OnInsertComplete(this, index, item);
        }

        /// <summary>
        /// Performs additional custom processes before clearing the contents of the collection.
        /// </summary>
        protected virtual void OnClear()
        {
            if (this.CollectionOwner != null)
                this.CollectionOwner.OnClear(this);
        }

        /// <summary>
        /// Performs additional custom processes after clearing the contents of the collection.
        /// </summary>
        protected virtual void OnClearComplete()
        {
            if (this.CollectionOwner != null)
                CollectionOwner.OnClearComplete(this);
        }
        #endregion
        #region overrides [FastList]
        /// <summary>
        /// Removes the element at the specified index of the collection.
        /// </summary>
        /// <param name="index">The zero-based index of the element to remove.</param>
        protected override void RemoveAt(int index)
        {
            // The item is read before removal so it can still be passed to OnRemoveComplete
            // afterwards.
            Object o = InnerList[index];
            OnRemove(index, o);
            base.RemoveAt(index);
            OnRemoveComplete(index, o);
        }
        /// <summary>
        /// Inserts an element into the collection at the specified index.
        /// </summary>
        /// <param name="index">The index at which the element is to be inserted.</param>
        /// <param name="obj">The element to insert.</param>
        protected override void Insert(int index, Object obj)
        {
            // If OnInsert throws, base.Insert is never reached and the list is unchanged.
            OnInsert(index, obj);
            base.Insert(index, obj);
            OnInsertComplete(index, obj);
        }

        /// <summary>
        /// Removes all elements from the collection.
        /// </summary>
        public override void Clear()
        {
            // OnClear runs while the items are still in the list, so derived classes can release
            // them.
            OnClear();
            base.Clear();
            OnClearComplete();
        }
        #endregion

        /// <summary>
        /// Gets/Sets reference to object, that contain this collection,
        /// for example must be PreviewLine or PreviewItem.
        /// </summary>
        [Browsable(false)]
        public object Owner
        {
            get { return _owner; }
            // Setting this notifies no one and leaves the owner of existing items unchanged.
            internal set { _owner = value; }
        }
    }
    /// <summary>
    /// Represents the base type for collection, that can be edited in the property grid
    /// and that maintain internal relations between their items.
    /// </summary>
    /// <remarks>
    /// It is expected that the owner of this collection has the <see cref="OwnerPropertyAttribute"/>
    /// pointing to this collection, because owner must be found using reflection after deserialization. 
    /// </remarks>
    public class OwnedFastList : OwnedFastListBase
    {
        /// <summary>
        /// Initializes a new instance of the OwnedFastList class. The ctor is used internally.
        /// </summary>
        protected OwnedFastList()
        {

        }

        /// <summary>
        /// Initializes a new instance that has the specified owner.
        /// </summary>
        /// <param name="owner">The owner of collection.</param>
        public OwnedFastList(ICollectionOwner owner) : base(owner)
        {

        }
        #region ** overrides

        /// <summary>
        /// Called during a clear operation.
        /// </summary>
        protected override void OnClear()
        {
            // Items are released before the collection owner is notified, so the owner sees them
            // already without an owner.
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
        /// <param name="index">The zero-based index at which item is gets added to the what the list.</param>
        /// <param name="value">The object being inserted.</param>
        /// <remarks>
        /// Validates that inserted item is IOwnedCollectionItem and it does't belongs to any owner,
        /// and verifies that value is correct for this collection using <see cref="GetItemType"/> method.
        /// </remarks>
        protected override void OnInsert(int index, object value)
        {
            // An item may belong to only one collection at a time. Inserting an item this list
            // already holds throws as well.
            IOwnedCollectionItem ic = value as IOwnedCollectionItem;
            if (ic != null && ic.Owner != null)
                throw new Exception(Strings.OwnedCollection.Errors.ItemAlreadyHasOwner);

            // A null item type accepts any object.
            Type t = GetItemType();
            if (t != null && !t.IsInstanceOfType(value))
                throw new Exception(string.Format(Strings.OwnedCollection.Errors.InvalidItemType,
                    value.GetType().FullName, t.FullName));

            base.OnInsert(index, value);
        }

        /// <summary>
        /// Called immediately after a new element is inserted into the collection.
        /// </summary>
        /// <param name="index">The zero-based index at which item is gets added to the what the list.</param>
        /// <param name="value">The object being inserted.</param>
        protected override void OnInsertComplete(int index, object value)
        {
            // Items point to this list, not to the list's owner.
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
            // Ownership is dropped only after the removal has completed, never in OnRemove.
            IOwnedCollectionItem ic = value as IOwnedCollectionItem;
            if (ic != null)
                ic.Owner = null;
            base.OnRemoveComplete(index, value);
        }
        #endregion

        /// <summary>
        /// Returns the type of items, which can be added to this collection.
        /// </summary>
        protected internal virtual Type GetItemType()
        {
            // Derived lists override this to restrict the item type.
            return null;
        }

        /// <summary>
        /// Gets/Sets reference to object, that contain this collection,
        /// for example must be PreviewLine or PreviewItem.
        /// </summary>
        [Browsable(false)]
        public ICollectionOwner Owner
        {
            // The cast throws if the base owner holds an object that is not an ICollectionOwner.
            get { return (ICollectionOwner)base.Owner; }
            internal set { base.Owner = value; }
        }
    }
}
