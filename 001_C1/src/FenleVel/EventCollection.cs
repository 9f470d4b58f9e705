using System;

namespace C1.FenleVel
{
    /// <summary>
    /// Represents the method that handles the Changing and Changed events of an EventCollection.
    /// </summary>
    public delegate void EventCollectionChangeEventHandler(object sender, EventCollectionChangeEventArgs e);

    /// <summary>
    /// Represents a collection that raises events when its contents change.
    /// </summary>
    public class EventCollection : OwnedCollection
    {
        /// <summary>
        /// These are the backing fields for the Changing and Changed events. Each is null while no
        /// handler is attached.
        /// </summary>
        private EventCollectionChangeEventHandler _changing;
        private EventCollectionChangeEventHandler _changed;

        /// <summary>
        /// Initializes a new instance of EventCollection class. The ctor is used internally.
        /// </summary>
        internal EventCollection() : base()
        {
        }

        /// <summary>
        /// Initializes a new instance of EventCollection that has the specified owner.
        /// </summary>
        /// <param name="owner">The owner of collection.</param>
        public EventCollection( ICollectionOwner owner) : base(owner)
        {
        }

        #region ** Overrides

        /// <summary>
        /// Performs additional custom processes before clearing the contents of the collection.
        /// </summary>
        protected override void OnClear()
        {
            // The base runs first, so item owners are already cleared and the collection owner
            // already notified when Changing is raised. A reset carries no items and index -1.
            base.OnClear();
            if (_changing != null)
                _changing(this, new EventCollectionChangeEventArgs(EventCollectionChangeTypeEnum.Reset, null, null, -1));
        }

        /// <summary>
        /// Performs additional custom processes after clearing the contents of the collection.
        /// </summary>
        protected override void OnClearComplete()
        {
            // Changed for a reset is raised after the list is already empty.
            base.OnClearComplete();
            if (_changed != null)
                _changed(this, new EventCollectionChangeEventArgs(EventCollectionChangeTypeEnum.Reset, null, null, -1));
        }

        /// <summary>
        /// Performs additional custom processes when inserting a new element into the collection.
        /// </summary>
        /// <param name="index">The zero-based index at which to insert value.</param>
        /// <param name="value">The new value of the element to insert.</param>
        protected override void OnInsert(int index, object value)
        {
            // The base validation runs first, so Changing is raised only for an item that passed
            // it. A Changing handler that throws still stops the insert, because CollectionBase
            // does not insert when OnInsert throws.
            base.OnInsert(index, value);
            if (_changing != null)
                _changing(this, new EventCollectionChangeEventArgs(EventCollectionChangeTypeEnum.InsertItem, null, value, index));
        }

        /// <summary>
        /// Performs additional custom processes after inserting a new element into the collection.
        /// </summary>
        /// <param name="index">The zero-based index at which to insert value.</param>
        /// <param name="value">The new value of the element to insert.</param>
        protected override void OnInsertComplete(int index, object value)
        {
            // By this point the item's Owner already points at this collection.
            base.OnInsertComplete(index, value);
            if (_changed != null)
                _changed(this, new EventCollectionChangeEventArgs(EventCollectionChangeTypeEnum.InsertItem, null, value, index));
        }

        /// <summary>
        /// Performs additional custom processes when removing an element from the collection.
        /// </summary>
        /// <param name="index">The zero-based index at which value can be found.</param>
        /// <param name="value">The value to remove.</param>
        protected override void OnRemove(int index, object value)
        {
            // A removal carries the item as OldItem and has no NewItem.
            base.OnRemove(index, value);
            if (_changing != null)
                _changing(this, new EventCollectionChangeEventArgs(EventCollectionChangeTypeEnum.DeleteItem, value, null, index));
        }

        /// <summary>
        /// Performs additional custom processes after removing an element from the collection.
        /// </summary>
        /// <param name="index">The zero-based index at which value can be found.</param>
        /// <param name="value">The value to remove.</param>
        protected override void OnRemoveComplete(int index, object value)
        {
            // The removed item's Owner is already cleared when Changed is raised.
            base.OnRemoveComplete(index, value);
            if (_changed != null)
                _changed(this, new EventCollectionChangeEventArgs(EventCollectionChangeTypeEnum.DeleteItem, value, null, index));
        }

        /// <summary>
        /// Performs additional custom processes when setting a value in the collection.
        /// </summary>
        /// <param name="index">The zero-based index at which value can be found.</param>
        /// <param name="oldValue">The old value of an element.</param>
        /// <param name="newValue">The new value of an element.</param>
        protected override void OnSet(int index, object oldValue, object newValue)
        {
            // This is raised only after the base has validated the new item, and it carries both
            // the old and the new item.
            base.OnSet(index, oldValue, newValue);
            if (_changing != null)
                _changing(this, new EventCollectionChangeEventArgs(EventCollectionChangeTypeEnum.SetItem, oldValue, newValue, index));
        }

        /// <summary>
        /// Performs additional custom processes after setting a value in the collection.
        /// </summary>
        /// <param name="index">The zero-based index at which value can be found.</param>
        /// <param name="oldValue">The old value of an element.</param>
        /// <param name="newValue">The new value of an element.</param>
        protected override void OnSetComplete(int index, object oldValue, object newValue)
        {
            // This is raised after the new item has taken ownership and the old one has released
            // it.
            base.OnSetComplete(index, oldValue, newValue);
            if (_changed != null)
                _changed(this, new EventCollectionChangeEventArgs(EventCollectionChangeTypeEnum.SetItem, oldValue, newValue, index));
        }
        #endregion

        /// <summary>
        /// Occurs when the collection becomes changing.
        /// </summary>
        public event EventCollectionChangeEventHandler Changing
        {
            // Handlers are combined into a multicast delegate and called synchronously, in
            // subscription order, from the hooks above.
            add { _changing += value; }
            remove { _changing -= value; }
        }

        /// <summary>
        /// Occurs when the collection becomes changed.
        /// </summary>
        public event EventCollectionChangeEventHandler Changed
        {
            add { _changed += value; }
            remove { _changed -= value; }
        }
    }

    /// <summary>
    /// Defines scenarios that can lead to collection changes.
    /// </summary>
    public enum EventCollectionChangeTypeEnum
    {
        /// <summary>
        /// Specifies that an element was inserted into the collection.
        /// </summary>
        InsertItem,
        /// <summary>
        /// Specifies that an element was removed from the collection.
        /// </summary>
        DeleteItem,
        /// <summary>
        /// Specifies that the entire collection was cleared.
        /// </summary>
        Reset,
        /// <summary>
        /// Specifies that an element was SET in the collection.
        /// </summary>
        SetItem
    }

    /// <summary>
    /// Contains information about what action caused a EventCollectionChangeEvent.
    /// </summary>
    public class EventCollectionChangeEventArgs : EventArgs
    {
        /// <summary>
        /// The hooks above always raise Reset with null items and index -1, and so does the
        /// parameterless constructor.
        /// </summary>
        private EventCollectionChangeTypeEnum _changeType;
        private object _oldItem;
        private object _newItem;
        private int _index;

        /// <summary>
        /// Initializes a new instance of the EventCollectionChangeEventArgs class. 
        /// </summary>
        /// <param name="changeType">The action that caused the event.</param>
        /// <param name="oldItem">A copy of the original item in the collection.</param>
        /// <param name="newItem">A copy of the new item in the collection.</param>
        /// <param name="index">The index of an item in a collection.</param>
        public EventCollectionChangeEventArgs(EventCollectionChangeTypeEnum changeType, object oldItem, object newItem, int index)
        {
            _changeType = changeType;
            _oldItem = oldItem;
            _newItem = newItem;
            _index = index;
        }

        /// <summary>
        /// Initializes a new instance of the EventCollectionChangeEventArgs class. 
        /// </summary>
        public EventCollectionChangeEventArgs()
            : this(EventCollectionChangeTypeEnum.Reset, null, null, -1)
        {

        }

        /// <summary>
        /// Gets the value of the occured action.
        /// </summary>
        public EventCollectionChangeTypeEnum ChangeType
        {
            get
            {
                return _changeType;
            }
        }
        /// <summary>
        /// Gets a copy of the original item in the collection.
        /// </summary>
        public object OldItem
        {
            get
            {
                return _oldItem;
            }
        }
        /// <summary>
        /// Gets a copy of the new item in the collection.
        /// </summary>
        public object NewItem
        {
            get
            {
                return _newItem;
            }
        }
        /// <summary>
        /// Gets an index of item in a collection
        /// </summary>
        public object Index
        {
            // The index is returned boxed as an object, and it is -1 for a reset.
            get
            {
                return _index;
            }
        }
    }
}
