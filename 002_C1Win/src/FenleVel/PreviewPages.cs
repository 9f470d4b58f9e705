/*
 * Keeps an ordered list of preview pages and reports each change through two events: PagesChanging
 * before the change and PagesChanged after it. Each event carries a change type and, where it
 * applies, a page index. The CollectionBase hooks raise these for single inserts, removals,
 * replacements and clears, so the range methods raise one pair per page. BeginChanges and
 * EndChanges bracket a batch with a single pair of their own, remembering in a field whether the
 * batch appends.
 */
using System.Collections;
using System.ComponentModel;
using System.Drawing;

namespace C1.Win.FenleVel
{
    /// <summary>
    /// Collection of preview pages.
    /// </summary>
    public class PreviewPages : CollectionBase
    {
        #region ** fields
        /// <summary>
        /// Change type chosen by BeginChanges and reported by EndChanges; Reset between batches.
        /// </summary>
        private PagesChangeTypeEnum _userChangeType = PagesChangeTypeEnum.Reset;
        #endregion

        #region ** ctor
        /// <summary>
        /// Initializes a new instance of the <see cref="PreviewPages"/> class.
        /// </summary>
        public PreviewPages()
        {
        }
        #endregion

        #region ** events
        /// <summary>
        /// Backing delegates, null while no listener is attached, which every raise checks before
        /// invoking.
        /// </summary>
        private event PagesChangeEventHandler _pagesChanging;
        private event PagesChangeEventHandler _pagesChanged;

        /// <summary>
        /// Occurs before the collection changes.
        /// </summary>
        public event PagesChangeEventHandler PagesChanging
        {
            add { _pagesChanging += value; }
            remove { _pagesChanging -= value; }
        }

        /// <summary>
        /// Occurs after the collection has changed.
        /// </summary>
        public event PagesChangeEventHandler PagesChanged
        {
            add { _pagesChanged += value; }
            remove { _pagesChanged -= value; }
        }
        #endregion

        #region ** CollectionBase overrides
        [EditorBrowsable(EditorBrowsableState.Never)]
        protected override void OnClear()
        {
            if (_pagesChanging != null)
            {
                _pagesChanging(this, new PagesChangeEventArgs(PagesChangeTypeEnum.Reset));
            }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        protected override void OnClearComplete()
        {
            if (_pagesChanged != null)
            {
                _pagesChanged(this, new PagesChangeEventArgs(PagesChangeTypeEnum.Reset));
            }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        protected override void OnInsert(int index, object o)
        {
            if (_pagesChanging != null)
            {
                // Count is still the old count here, so an insert at the end is reported as an
                // append. E.g. with 3 pages, inserting at 3 gives PageAppended and inserting at 1
                // gives PageAdded.
                if (index == Count)
                {
                    _pagesChanging(this, new PagesChangeEventArgs(PagesChangeTypeEnum.PageAppended, index));
                    return;
                }
                _pagesChanging(this, new PagesChangeEventArgs(PagesChangeTypeEnum.PageAdded, index));
            }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        protected override void OnInsertComplete(int index, object o)
        {
            if (_pagesChanged != null)
            {
                // After the insert Count has grown by one, so the same end-of-list test becomes
                // index == Count - 1.
                if (index == Count - 1)
                {
                    _pagesChanged(this, new PagesChangeEventArgs(PagesChangeTypeEnum.PageAppended, index));
                    return;
                }
                _pagesChanged(this, new PagesChangeEventArgs(PagesChangeTypeEnum.PageAdded, index));
            }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        protected override void OnRemove(int index, object o)
        {
            if (_pagesChanging != null)
            {
                _pagesChanging(this, new PagesChangeEventArgs(PagesChangeTypeEnum.PageDeleted, index));
            }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        protected override void OnRemoveComplete(int index, object o)
        {
            if (_pagesChanged != null)
            {
                _pagesChanged(this, new PagesChangeEventArgs(PagesChangeTypeEnum.PageDeleted, index));
            }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        protected override void OnSet(int index, object oldValue, object newValue)
        {
            if (_pagesChanging != null)
            {
                _pagesChanging(this, new PagesChangeEventArgs(PagesChangeTypeEnum.PageChanged, index));
            }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        protected override void OnSetComplete(int index, object oldValue, object newValue)
        {
            if (_pagesChanged != null)
            {
                _pagesChanged(this, new PagesChangeEventArgs(PagesChangeTypeEnum.PageChanged, index));
            }
        }

        /// <summary>
        /// The empty body replaces the base check that rejects null, so null entries are accepted,
        /// and no type check is made.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        protected override void OnValidate(object o)
        {
        }
        #endregion

        #region ** public members
        /// <summary>
        /// Gets or sets the page at the specified index.
        /// </summary>
        public PreviewPageBase this[int index]
        {
            // Entries that are not PreviewPageBase read back as null.
            get { return List[index] as PreviewPageBase; }
            set { List[index] = value; }
        }

        /// <summary>
        /// Adds a page to the collection.
        /// </summary>
        public int Add(PreviewPageBase page)
        {
            return List.Add(page);
        }

        /// <summary>
        /// Adds several pages to the collection.
        /// </summary>
        public void AddRange(ICollection pages)
        {
            // Each item is cast to PreviewPageBase; an item of another type throws, leaving the
            // earlier items added.
            foreach (PreviewPageBase page in pages)
            {
                Add(page);
            }
        }

        /// <summary>
        /// Removes a page from the collection.
        /// </summary>
        public void Remove(PreviewPageBase page)
        {
            List.Remove(page);
        }

        /// <summary>
        /// Removes a range of pages from the collection.
        /// </summary>
        public void RemoveRange(int index, int count)
        {
            // Removes at the same index repeatedly because later pages shift down. Each removal
            // raises its own event pair, and a count of zero or less removes nothing.
            while (count-- > 0)
            {
                RemoveAt(index);
            }
        }

        /// <summary>
        /// Inserts a page at the specified index.
        /// </summary>
        public void Insert(int index, PreviewPageBase page)
        {
            List.Insert(index, page);
        }

        /// <summary>
        /// Inserts several pages starting at the specified index.
        /// </summary>
        public void InsertRange(int index, ICollection pages)
        {
            foreach (PreviewPageBase page in pages)
            {
                // Incrementing the index keeps the inserted pages in their source order.
                Insert(index++, page);
            }
        }

        /// <summary>
        /// Returns the index of the specified page.
        /// </summary>
        public int IndexOf(PreviewPageBase page)
        {
            // Reads InnerList directly, so no hooks run.
            return InnerList.IndexOf(page);
        }

        /// <summary>
        /// Gets a value indicating whether the collection is empty.
        /// </summary>
        public bool IsEmpty
        {
            get { return Count == 0; }
        }

        /// <summary>
        /// Returns copies of all page images.
        /// </summary>
        public Image[] ClonePageImages()
        {
            // Each entry is the copy made by the page's CloneImage, or null when the page has no
            // image.
            Image[] images = new Image[Count];
            for (int i = 0; i < Count; i++)
            {
                images[i] = this[i].CloneImage();
            }
            return images;
        }
        #endregion

        #region ** internal members
        /// <summary>
        /// Pair with EndChanges. Listeners get one Changing event with no index: PageAppended when
        /// append is true, otherwise Reset.
        /// </summary>
        internal void BeginChanges(bool append)
        {
            _userChangeType = append ? PagesChangeTypeEnum.PageAppended : PagesChangeTypeEnum.Reset;
            if (_pagesChanging != null)
            {
                _pagesChanging(this, new PagesChangeEventArgs(_userChangeType));
            }
        }

        internal void BeginChanges()
        {
            BeginChanges(false);
        }

        internal void EndChanges()
        {
            if (_pagesChanged != null)
            {
                // An appended batch is reported with the last page's index only; e.g. adding 2
                // pages to 5 reports PageAppended at index 6.
                PagesChangeEventArgs args = _userChangeType == PagesChangeTypeEnum.PageAppended
                    ? new PagesChangeEventArgs(PagesChangeTypeEnum.PageAppended, Count - 1)
                    : new PagesChangeEventArgs(PagesChangeTypeEnum.Reset);
                _pagesChanged(this, args);
            }
            // Resetting makes the next EndChanges report Reset unless BeginChanges(true) runs
            // first.
            _userChangeType = PagesChangeTypeEnum.Reset;
        }

        /// <summary>
        /// Raises PageChanged-type Changing for a page changed in place, without any list
        /// operation.
        /// </summary>
        internal void FirePageChanging(int index)
        {
            if (_pagesChanging != null)
            {
                _pagesChanging(this, new PagesChangeEventArgs(PagesChangeTypeEnum.PageChanged, index));
            }
        }

        internal void FirePageChanged(int index)
        {
            if (_pagesChanged != null)
            {
                _pagesChanged(this, new PagesChangeEventArgs(PagesChangeTypeEnum.PageChanged, index));
            }
        }

        internal void FireCollectionChanging()
        {
            if (_pagesChanging != null)
            {
                _pagesChanging(this, new PagesChangeEventArgs(PagesChangeTypeEnum.Reset));
            }
        }

        internal void FireCollectionChanged()
        {
            if (_pagesChanged != null)
            {
                _pagesChanged(this, new PagesChangeEventArgs(PagesChangeTypeEnum.Reset));
            }
        }
        #endregion
    }
}
