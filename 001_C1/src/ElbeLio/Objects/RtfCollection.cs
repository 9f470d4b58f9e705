/*
 * Base for the document's ordered lists of objects: it keeps the items in a List and remembers the
 * item most recently added, inserted, set or read as Current. Every insertion passes through
 * OnValidate, which rejects null and makes this collection the item's owner, and Add and Insert
 * then call OnAdded; subclasses hook OnValidate, OnAdded and OnRemoved. BeforeWrite prepares each
 * item in order and registers bookmarks with the document.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace C1.ElbeLio.Objects
{
    abstract class RtfCollection : RtfObject, IEnumerable
    {
        List<RtfObject> _list;
        /// <summary>
        /// Last item touched; while it is null, Current reports the owner.
        /// </summary>
        RtfObject       _current;

        public abstract RtfCollection Clone(RtfObject owner);

        internal RtfCollection(RtfObject owner) : base(owner)
        {
            _list = new List<RtfObject>();
        }

        public int Count
        {
            get
            {
                return _list.Count;
            }
        }

        public RtfObject Current
        {
            get
            {
                if (_current == null)
                {
                    return this.Owner;
                }
                return _current;
            }
        }

        /// <summary>
        /// Reading an index makes a non-null item current; writing replaces the item only when the
        /// new value is a different object that passes OnValidate, and OnAdded is not called for
        /// it.
        /// </summary>
        public virtual RtfObject this[int index]
        {
            get
            {
                RtfObject item = _list[index];
                if (item != null)
                {
                    _current = item;
                }
                return item;
            }
            set
            {
                RtfObject item = _list[index];
                if (item != null)
                {
                    _current = item;
                }
                if (!ReferenceEquals(item, value) && this.OnValidate(value))
                {
                    _current = _list[index] = value;
                }
            }
        }

        internal List<RtfObject> List
        {
            get
            {
                return _list;
            }
        }

		/// <summary>
		/// An RtfInnerContent is not stored itself: its items are added one by one, each becoming
		/// current in turn, without their own OnValidate call.
		/// </summary>
		public void Add(RtfObject obj)
		{
			if (this.OnValidate(obj))
			{
				if (obj is RtfInnerContent)
				{
					foreach (RtfObject item in (RtfInnerContent)obj)
					{
						this.AddInternal(item);
					}
				}
				else
				{
					this.AddInternal(obj);
				}
			}
		}

        private void AddInternal(RtfObject obj)
		{
			_list.Add(obj);
			this.OnAdded(obj);
			_current = obj;
		}

		/// <summary>
		/// Empties the list and Current without calling OnRemoved.
		/// </summary>
		public virtual void Clear()
        {
            _list.Clear();
            _current = null;
        }

        public bool Contains(RtfObject obj)
        {
            return _list.Contains(obj);
        }

        public int IndexOf(RtfObject obj)
        {
            return _list.IndexOf(obj);
        }

        public void Insert(int index, RtfObject obj)
        {
            if (this.OnValidate(obj))
            {
                _list.Insert(index, obj);
                this.OnAdded(obj);
                _current = obj;
            }
        }

        public void Remove(RtfObject obj)
        {
            _list.Remove(obj);
            this.OnRemoved(obj);
        }

        public void RemoveAt(int index)
        {
            RtfObject obj = this[index];
            _list.RemoveAt(index);
            this.OnRemoved(obj);
        }

		#region Implementing IEnumerable

		public IEnumerator GetEnumerator()
        {
            return _list.GetEnumerator();
        }

		#endregion

		public override bool IsEmpty
		{
			get
			{
				return _list.Count == 0;
			}
		}

		internal virtual bool OnValidate(RtfObject obj)
        {
            if (obj == null)
            {
                throw new ArgumentException("Need real RTF object.");
            }
            // Sections keep their owner; any other object is re-owned by this collection.
            if (!(obj is RtfSection) && !ReferenceEquals(obj.Owner, this))
			{
                obj.Owner = this;
            }
            return true;
        }

        internal virtual void OnAdded(RtfObject obj)
        {
        }

        internal virtual void OnRemoved(RtfObject obj)
        {
        }

        internal override void Reset()
        {
            base.Reset();
            this.Clear();
        }

        /// <summary>
        /// Each bookmark is added to the document's bookmark list after its own preparation.
        /// </summary>
        internal override void BeforeWrite(ElbeLioDocument document)
        {
            foreach (RtfObject objInt in _list)
            {
                objInt.BeforeWrite(document);
                if (objInt is RtfBookmark)
                {
                    document.Inner.Bookmarks.Add((RtfBookmark)objInt);
                }
            }
        }
    }
}
