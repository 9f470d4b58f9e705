using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using C1.FenleVel;

namespace C1.Win.FenleVel
{
    /// <summary>
    /// A preview page whose image is produced by a document.
    /// </summary>
    public class PreviewPageDocBase : PreviewPageBase
    {
        #region ** fields
        private IC1Document _doc;
        /// <summary>
        /// Zero (Gic.NullUid) means the page has no item in the shared image cache.
        /// </summary>
        private long _gicUid;
        private int _pageIdx = -1;
        private SmoothingMode _smoothingMode = SmoothingMode.HighQuality;
        #endregion

        #region ** ctor
        /// <summary>
        /// Initializes a new instance of the <see cref="PreviewPageDocBase"/> class.
        /// </summary>
        /// <param name="doc">The document that renders the page.</param>
        /// <param name="pageIdx">The index of the page in the document.</param>
        /// <param name="smoothingMode">The smoothing mode used to render the page.</param>
        public PreviewPageDocBase(IC1Document doc, int pageIdx, SmoothingMode smoothingMode)
        {
            _doc = doc;
            _pageIdx = pageIdx;
            _smoothingMode = smoothingMode;
        }

        /// <summary>
        /// The finalizer frees the page's cache slot. It runs on the finalizer thread, which is why
        /// RemovePage takes the lock.
        /// </summary>
        ~PreviewPageDocBase()
        {
            Gic.RemovePage(this);
        }
        #endregion

        #region ** methods
        /// <summary>
        /// Renders the page into a new metafile.
        /// </summary>
        /// <param name="renderInputControls">Specifies whether input controls are rendered.</param>
        /// <returns>The metafile with the page.</returns>
        protected virtual Metafile MakeMetafile(bool renderInputControls)
        {
            // Whitening and metafile comments are always on here. Only input controls and
            // smoothing vary per call.
            PageDrawParams drawParams = default(PageDrawParams);
            drawParams.EmfType = null;
            drawParams.RenderInputControls = renderInputControls;
            drawParams.SmoothingMode = _smoothingMode;
            drawParams.UseGdiToDrawLinesWhenPossible = false;
            drawParams.Whiten = true;
            drawParams.WriteMetafileComments = true;
            return _doc.PageAsMetafile(_pageIdx, drawParams);
        }

        /// <summary>
        /// Gets the image of the page, using the shared image cache when input controls are not rendered.
        /// </summary>
        /// <param name="renderInputControls">Specifies whether input controls are rendered.</param>
        /// <returns>The page image.</returns>
        public override Image GetImage(bool renderInputControls)
        {
            // Only images without input controls are cached. With input controls, a fresh metafile
            // is rendered on every call.
            if (!renderInputControls)
            {
                return Gic.AddPage(this);
            }
            return MakeMetafile(true);
        }

        /// <summary>
        /// Removes the page image from the shared image cache.
        /// </summary>
        public override void RefreshImage()
        {
            Gic.RemovePage(this);
        }
        #endregion

        #region ** properties
        private long GicUid
        {
            get { return _gicUid; }
            set { _gicUid = value; }
        }

        /// <summary>
        /// Gets the index of the page in the document.
        /// </summary>
        public int PageIdx
        {
            get { return _pageIdx; }
        }
        #endregion

        /// <summary>
        /// Global cache of page images, shared by all pages.
        /// </summary>
        private class Gic
        {
            /// <summary>
            /// Marks both pages that were never cached and items that have been cleared.
            /// </summary>
            public const long NullUid = 0L;
            /// <summary>
            /// At most 128 page images are held at once. Caching a 129th distinct page evicts the
            /// least recently used one.
            /// </summary>
            private const int c_GicCapacity = 128;

            private static GicItem[] s_gic = new GicItem[c_GicCapacity];
            /// <summary>
            /// Counts the null slots in s_gic. It must stay in step with the array and is changed
            /// only under the lock.
            /// </summary>
            private static int s_emptySlots = c_GicCapacity;

            /// <summary>
            /// Linear scan over all slots. Callers must hold the lock.
            /// </summary>
            private static int _indexOfPage(PreviewPageDocBase page)
            {
                if (page.GicUid == NullUid)
                {
                    return -1;
                }
                for (int i = 0; i < s_gic.Length; i++)
                {
                    if (s_gic[i] != null && s_gic[i].Uid == page.GicUid)
                    {
                        return i;
                    }
                }
                return -1;
            }

            public static Image AddPage(PreviewPageDocBase page)
            {
                // Locking on the type serializes the UI thread and the finalizer thread.
                lock (typeof(Gic))
                {
                    int slot = _indexOfPage(page);
                    if (slot != -1)
                    {
                        // Refreshes the timestamp so a page that is viewed often is not evicted.
                        s_gic[slot].Touch();
                        return s_gic[slot].PageImage;
                    }
                    if (s_emptySlots > 0)
                    {
                        for (int i = 0; i < c_GicCapacity; i++)
                        {
                            if (s_gic[i] == null)
                            {
                                slot = i;
                                break;
                            }
                        }
                        // A positive count guarantees a null slot exists, so slot was set by the
                        // loop above.
                        s_emptySlots--;
                    }
                    else
                    {
                        // evict the least recently used item
                        long oldest = long.MaxValue;
                        // When the cache is full every slot is non-null, so no null check is
                        // needed here.
                        for (int i = 0; i < c_GicCapacity; i++)
                        {
                            if (s_gic[i].Timestamp < oldest)
                            {
                                oldest = s_gic[i].Timestamp;
                                slot = i;
                            }
                        }
                        // Clearing resets the item's uid, so the evicted page's GicUid matches no
                        // item and its next AddPage renders it again.
                        s_gic[slot].Clear();
                    }
                    // The new item stamps page.GicUid and renders the metafile while the lock is
                    // held.
                    s_gic[slot] = new GicItem(page);
                    return s_gic[slot].PageImage;
                }
            }

            public static void RemovePage(PreviewPageDocBase page)
            {
                // Pages never cached or already removed return without taking the lock.
                if (page.GicUid == NullUid)
                {
                    return;
                }
                lock (typeof(Gic))
                {
                    for (int i = 0; i < c_GicCapacity; i++)
                    {
                        if (s_gic[i] != null && s_gic[i].Uid == page.GicUid)
                        {
                            // Resetting the uid makes a later AddPage render a fresh image.
                            page.GicUid = NullUid;
                            s_gic[i].Clear();
                            s_gic[i] = null;
                            s_emptySlots++;
                            return;
                        }
                    }
                }
            }

            private class GicItem
            {
                /// <summary>
                /// Starts at 1 so no item ever gets NullUid. It is only incremented inside the Gic
                /// lock.
                /// </summary>
                private static long s_nextUid = 1L;

                private long _uid;
                private long _timestamp;
                private Image _pageImage;

                public GicItem()
                {
                }

                public GicItem(PreviewPageDocBase page)
                {
                    _uid = s_nextUid++;
                    page.GicUid = _uid;
                    // Uses tick resolution. If two items have equal ticks, the one in the lower
                    // slot is evicted first.
                    _timestamp = DateTime.Now.Ticks;
                    _pageImage = page.MakeMetafile(false);
                }

                public void Touch()
                {
                    _timestamp = DateTime.Now.Ticks;
                }

                public void Clear()
                {
                    _uid = NullUid;
                    _timestamp = 0L;
                    _pageImage = null;
                }

                public long Uid
                {
                    get { return _uid; }
                }

                public long Timestamp
                {
                    get { return _timestamp; }
                }

                public Image PageImage
                {
                    get { return _pageImage; }
                }
            }
        }
    }
}
