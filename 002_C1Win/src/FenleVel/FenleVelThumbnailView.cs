/*
 * Shows each page of a connected preview pane as a ListView item with a small image and a
 * page-number caption. Optionally it overlays a rectangle that mirrors the pane's visible area and
 * can be dragged or resized. Attaching to a pane subscribes to its page and property events and
 * rebuilds one placeholder item per page. A 250 ms timer then calls _updateThumbnails, which
 * renders real images only for items near the visible ones and recycles image-list slots of pages
 * that moved out of range, tracked in _thumbImgPgIdxs. The list selection and the pane's
 * StartPageIdx follow each other in both directions.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Reflection;

using C1.Win;
using C1.FenleVel;
using C1.Win.Themes.Shared;
using System.Diagnostics.CodeAnalysis;

namespace C1.Win.FenleVel
{
    /// <summary>
    /// Displays a list of thumbnails representing the pages of the connected preview pane.
    /// </summary>
    [C1Description("FenleVelThumbnailView", "Displays a list of thumbnails representing the pages of the connected preview pane.")]
    [DesignTimeVisible(true)]
    [ToolboxItem(true)]
    [ToolboxBitmap(typeof(FenleVelThumbnailView), "FenleVelThumbnailView.png")]
    [DesignerAttribute("C1.Win.Design.C1ControlDesigner, C1.Win.Design.6, Version=6.0.20213.530")]
    public partial class FenleVelThumbnailView : ListView, IC1ThemeControl, INotifyPropertyChanged
    {
		#region Fields

        /// <summary>
        /// Pane whose pages are listed; null while no pane is connected.
        /// </summary>
        FenleVelPane _previewPane;

        /// <summary>
        /// Composite format applied to the page number from the pane's document handler, which is
        /// passed as argument {0}.
        /// </summary>
        string _pageNoFmt = c_pageNoFmt;
        bool _useImageAsThumbnail;
        /// <summary>
        /// Nesting depth of PagesChanging notifications; Pages_PagesChanged acts only when this
        /// drops back to zero.
        /// </summary>
        int _pagesChanging;
        /// <summary>
        /// Slot 0 holds the generic placeholder; higher slots hold rendered page thumbnails that
        /// are reused as pages move out of range.
        /// </summary>
        ImageList _thumbImgList;
        /// <summary>
        /// Runs parallel to _thumbImgList.Images: entry j is the page index whose thumbnail sits in
        /// slot j, or -1 for the placeholder slot and for slots freed by page edits or deletions.
        /// Example: [-1, 7, -1, 9] means slot 2 is free for reuse.
        /// </summary>
        ArrayList _thumbImgPgIdxs = new ArrayList();
        /// <summary>
        /// Thumbnail size reported by ThumbnailSize; the image list uses its DPI-scaled
        /// counterpart.
        /// </summary>
        Size _thumbnailSize;

        /// <summary>
        /// Snapshot of the client rectangle, the first item's bounds and the item count from the
        /// last productive thumbnail pass; _isViewChanged compares against these to skip work when
        /// nothing has scrolled, resized or grown.
        /// </summary>
        Rectangle _thumbLastClientRect = Rectangle.Empty;
        Rectangle _thumbLast1stBounds = Rectangle.Empty;
        int _thumbLastCount;
        /// <summary>
        /// Reentrancy counter: while above zero, _updateThumbnails returns at once, so clearing or
        /// rebuilding the list cannot start a nested thumbnail pass.
        /// </summary>
        int _updatingThumbnails;
        /// <summary>
        /// Polls every 250 ms and drives _updateThumbnails while the control is visible.
        /// </summary>
        Timer _idleTimer;
        /// <summary>
        /// Centered, single-line, unclipped format used both to measure and to draw captions, so
        /// the measured and painted text agree.
        /// </summary>
        StringFormat _textFormat;
        /// <summary>
        /// Non-null exactly when ThumbnailNavigation is on; it runs the drag and resize of the
        /// visible-area rectangle.
        /// </summary>
        ThumbnailNavigator _navigator;

        /// <summary>
        /// Default thumbnail side in pixels before DPI scaling.
        /// </summary>
        internal const int c_pageThumbSideLength = 96;
        static readonly string c_pageNoFmt = Strings.Thumbnails.PageFmt;
        static readonly string c_noPage = Strings.Thumbnails.UnknownPage;

        /// <summary>
        /// Callback passed to Image.GetThumbnailImage; it never asks for an abort.
        /// </summary>
        static Image.GetThumbnailImageAbort ThumbnailAbort = new Image.GetThumbnailImageAbort(GetThumbnailImageAbortCb);

        #endregion

        #region Themes implementation
        /// <summary>
        /// Returns font and colors to their ambient defaults; used when the theme is removed.
        /// </summary>
        private void ResetTheme()
        {
            this.ResetFont();
            this.ResetBackColor();
            this.ResetForeColor();
        }

        /// <summary>
        /// Applies font and colors from the theme, falling back to the default font and the system
        /// window colors for missing entries. The back color is passed through
        /// FenleVelPane.EmptyIfTransparent first. A null theme restores the defaults instead.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void ThemeChanged(object theme)
        {
            if (theme == null)
            {
                ResetTheme();
                return;
            }

            var t = new C1ThemeProxy(theme);
            this.Font = t.GetFont(@"FenleVel\FenleVelThumbnailView\Font", DefaultFont);
            this.BackColor = FenleVelPane.EmptyIfTransparent(t.GetColor(@"FenleVel\FenleVelThumbnailView\BackColor", SystemColors.Window));
            this.ForeColor = t.GetColor(@"FenleVel\FenleVelThumbnailView\ForeColor", SystemColors.WindowText);
        }
        #endregion

        #region constructor/destructor

        /// <summary>
        /// _init must run before navigation is enabled, because setting ThumbnailNavigation calls
        /// _reset, which uses _thumbImgList and _textFormat.
        /// </summary>
        public FenleVelThumbnailView()
        {
            _init();

            ThumbnailNavigation = true;
            _idleTimer = new Timer();
            _idleTimer.Interval = 250;
            _idleTimer.Tick += new EventHandler(_idleTimer_Tick);
            _idleTimer.Start();
        }

        /// <summary>
        /// Stops and unhooks the timer first so no tick lands on a control being torn down, then
        /// detaches from the pane. Any exception from detaching or clearing images is swallowed so
        /// base disposal still runs.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (_idleTimer != null)
                {
                    _idleTimer.Stop();
                    _idleTimer.Tick -= new EventHandler(_idleTimer_Tick);
                    _idleTimer.Dispose();
                    _idleTimer = null;
                }

                try
                {
                    _detachFromPane();
                    _thumbImgList.Images.Clear();
                }
                catch
                {
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the caption format and the image list, sized to the DPI-scaled default thumbnail.
        /// It also turns off HideSelection so the current page stays highlighted when focus leaves.
        /// </summary>
        void _init()
        {
            // construct _textFormat
            _textFormat = new StringFormat(StringFormat.GenericDefault);
            _textFormat.FormatFlags |= (StringFormatFlags.NoClip | StringFormatFlags.NoWrap);
            _textFormat.LineAlignment = StringAlignment.Center;
            _textFormat.Alignment = StringAlignment.Center;

            // construct image array
            _thumbImgList = new ImageList();
            _thumbnailSize = new Size(c_pageThumbSideLength, c_pageThumbSideLength);
            Size scaledThumbnailSize = Util.ScaleToDpi(_thumbnailSize);
            // if thumb is too big, downscale imagelist imagesize but leave thumbnails larger
            // _thumbnailSize remains as set, but imgList.Size cannot be greater than 256x256
            if (scaledThumbnailSize.Width > 256 || scaledThumbnailSize.Height > 256)
            {
                // downscale imagelist imagesize
                float imageScale = 256f / Math.Max(scaledThumbnailSize.Width, scaledThumbnailSize.Height);
                // Example: a scaled size of 288x288 gives imageScale 256/288 ≈ 0.889, so the list
                // becomes 256x256 and _thumbnailSize (int)(96 × 0.889 + 0.01) = 85x85. The added
                // 0.01 keeps a product such as 255.999 from truncating down.
                scaledThumbnailSize.Width = (int)(scaledThumbnailSize.Width * imageScale + 0.01f);
                scaledThumbnailSize.Height = (int)(scaledThumbnailSize.Height * imageScale + 0.01f);
                // downscale thumbnail sizes
                _thumbnailSize.Width = (int)(_thumbnailSize.Width * imageScale + 0.01f);
                _thumbnailSize.Height = (int)(_thumbnailSize.Height * imageScale + 0.01f);
            }
            _thumbImgList.ImageSize = scaledThumbnailSize;

            // setup members
            HideSelection = false;
            LargeImageList = _thumbImgList;
        }

        /// <summary>
        /// Default size suits a narrow vertical strip of thumbnails.
        /// </summary>
        protected override Size DefaultSize
        {
            get
            {
                return new Size(128, 260);
            }
        }

        #endregion

        #region core logic

        /// <summary>
        /// Hooks the new pane's property and page events, then rebuilds the item list from its
        /// pages.
        /// </summary>
        void _attachToPane()
        {
            if (PreviewPane == null)
                return;

            // subscribe to preview pane events
            PreviewPane.PropertyChanged += new PropertyChangedEventHandler(PreviewPane_PropertyChanged);
            PreviewPane.Pages.PagesChanging += new PagesChangeEventHandler(Pages_PagesChanging);
            PreviewPane.Pages.PagesChanged += new PagesChangeEventHandler(Pages_PagesChanged);

            // Sync the selection after the rebuild. _reset only keeps the selection it found, and
            // nothing can be selected while the list is still empty.
            _reset();
            CurrentPageIdx = PreviewPane.StartPageIdx;
        }

        /// <summary>
        /// Unhooks the handlers _attachToPane added and empties the list, so no thumbnails of the
        /// old pane remain.
        /// </summary>
        void _detachFromPane()
        {
            if (PreviewPane == null)
                return;
            // unsubscribe from preview pane events
            PreviewPane.PropertyChanged -= new PropertyChangedEventHandler(PreviewPane_PropertyChanged);
            PreviewPane.Pages.PagesChanging -= new PagesChangeEventHandler(Pages_PagesChanging);
            PreviewPane.Pages.PagesChanged -= new PagesChangeEventHandler(Pages_PagesChanged);
            _clear();
        }

        /// <summary>
        /// Returns true when the item count grew, the first item moved (the list scrolled or was
        /// laid out again), or the client area changed since _setViewUpdated. A shrinking count
        /// alone is not treated as a change.
        /// </summary>
        bool _isViewChanged()
        {
            if (_thumbLastCount < Items.Count) return true;
            Rectangle firstIBounds = (Items.Count == 0) ? Rectangle.Empty : Items[0].Bounds;
            return firstIBounds != _thumbLast1stBounds || ClientRectangle != _thumbLastClientRect;
        }

        /// <summary>
        /// Records the current layout so later timer ticks can skip _updateThumbnails until
        /// something moves.
        /// </summary>
        void _setViewUpdated()
        {
            _thumbLastClientRect = ClientRectangle;
            _thumbLast1stBounds = (Items.Count == 0) ? Rectangle.Empty : Items[0].Bounds;
            _thumbLastCount = Items.Count;
        }

        /// <summary>
        /// Clears the snapshot so _isViewChanged reports a change on the next pass.
        /// </summary>
        void _forceViewChanged()
        {
            _thumbLast1stBounds = _thumbLastClientRect = Rectangle.Empty;
            _thumbLastCount = 0;
        }

        /// <summary>
        /// Renders page images for the items on screen plus a margin around them, leaving the
        /// others on the placeholder. It finds the visible run by searching near the pane's
        /// StartPageIdx first, then the items before that window, then the items after it, scanning
        /// backward from the end. It widens the run by its own length on each side and gives each
        /// item still on slot 0 a slot in _thumbImgList, recycling a slot whose page lies outside
        /// the widened run before appending a new one.
        /// </summary>
        void _updateThumbnails()
        {
            if (_updatingThumbnails > 0)
                return;
            _updatingThumbnails++;

            try
            {
                // Skips when the layout is unchanged, no pane is attached or the control is
                // hidden. Items.Count can differ from Pages.Count, hence the Min below.
                if (!_isViewChanged() || _previewPane == null || !Visible)
                    return;

                int pageCount = Math.Min(_previewPane.Pages.Count, Items.Count);
                // look within controlRange pages for page thumbnails that are visible on screen
                int indexStart = -1, indexEnd = pageCount, startSearchingAt, endSearchingAt;
                int controlRange;
                bool layoutSuspended;

                // The first search window covers 24 items before the pane's current page and 36
                // after it. Example: StartPageIdx 50 searches items 26..85, clamped to pageCount.
                controlRange = 24;
                startSearchingAt = Math.Max(0, _previewPane.StartPageIdx - controlRange);
                endSearchingAt = Math.Min(pageCount, _previewPane.StartPageIdx + controlRange + 12);
                // Stops at the first item whose bounds intersect the client area.
                for (int i = startSearchingAt; i < endSearchingAt; i++)
                {
                    if (ClientRectangle.IntersectsWith(Items[i].Bounds))
                        indexStart = i;
                    if (indexStart != -1)
                        break;
                }

                // Keeps the end of the first window, which becomes the lower limit of the backward
                // search below.
                int weirdIndexEnd = endSearchingAt;
                // Nothing is visible near the current page, so the items before the first window
                // are searched.
                if (indexStart == -1)
                {
                    endSearchingAt = Math.Min(pageCount, startSearchingAt);
                    startSearchingAt = 0;
                    for (int i = startSearchingAt; i < endSearchingAt; i++)
                    {
                        if (ClientRectangle.IntersectsWith(Items[i].Bounds))
                            indexStart = i;
                        if (indexStart != -1)
                            break;
                    }
                }

                // Still nothing: scan backward from the last item down to the first window's end.
                // The last visible item sets indexEnd, and the first invisible item below it puts
                // indexStart one past it.
                if (indexStart == -1)
                {
                    startSearchingAt = pageCount;
                    endSearchingAt = weirdIndexEnd;
                    bool wasSeen = false;
                    for (int i = startSearchingAt - 1; i >= endSearchingAt; i--)
                    {
                        bool vis = ClientRectangle.IntersectsWith(Items[i].Bounds);
                        // find last visible in reversed order
                        if (!wasSeen)
                        {
                            if (vis)
                            {
                                indexEnd = i + 1;
                                wasSeen = true;
                            }
                            continue;
                        }
                        // find first invisible after we found visible
                        if (!vis)
                        {
                            indexStart = i + 1;
                            break;
                        }
                    }
                }

                // nothing visible => nothing to do
                if (indexStart == -1)
                    return;

                // make generic thumbnail so that it is placed first in _thumbImgList
                _makeGenericThumbnail(false);

                // indexEnd is still pageCount when a forward search found the run, so walk forward
                // to its end. The result includes the first invisible item, or stays at pageCount
                // when the run reaches the last item.
                if (indexEnd == pageCount)
                {
                    for (int i = indexStart; i < indexEnd; i++)
                    {
                        var item = Items[i];
                        if (!ClientRectangle.IntersectsWith(item.Bounds))
                        {
                            indexEnd = i + 1;
                            break;
                        }
                    }
                }

                // Widens the range by the run's length on each side so nearby pages are ready
                // before they scroll in. Example: with items 10..13 visible and 14 not, indexStart
                // is 10, indexEnd 15 and controlRange 5, so items 5..19 are processed, clamped to
                // pageCount.
                controlRange = indexEnd - indexStart;
                indexStart = Math.Max(0, indexStart - controlRange);
                indexEnd = Math.Min(pageCount, indexEnd + controlRange);
                layoutSuspended = false;

                // run thru pages and updates thumbs as necessary
                for (int i = indexStart; i < indexEnd; i++)
                {
                    // Items that are not ThumbnailItem are left alone.
                    ThumbnailItem item = Items[i] as ThumbnailItem;
                    if (item == null)
                        continue;

                    // An item is invalid while it points at placeholder slot 0. Layout is
                    // suspended lazily, only once a thumbnail actually has to be made.
                    if (!item.IsValid)
                    {
                        // item has no image
                        if (!layoutSuspended)
                        {
                            layoutSuspended = true;
                            SuspendLayout();
                        }
                        // Renders from the pane's page image; pageRect receives where the page
                        // sits inside the thumbnail, which the navigator math needs later.
                        PreviewPageBase page = PreviewPane.Pages[i];
                        Rectangle pageRect;
                        Image image
                            = this.MakeThumbnail(page.GetImage(true), out pageRect);
                        // 0 means no slot found yet; slot 0 itself is never reused because the
                        // search starts at 1.
                        int removalCandidateIndex = 0;
                        for (int j = 1; j < _thumbImgPgIdxs.Count; j++)
                        {
                            int pgidx = (int)_thumbImgPgIdxs[j];
                            // A freed slot holds -1, which is below any indexStart, so it
                            // qualifies for reuse just like a slot whose page left the range. The
                            // page losing the slot falls back to the placeholder and is rendered
                            // again if it comes back into range.
                            if (pgidx >= indexEnd || pgidx < indexStart)
                            {
                                // page thumbnail is no longer visible, remove it and
                                // replace with thumbs for page i
                                if (pgidx >= 0 && pgidx < Items.Count)
                                    Items[pgidx].ImageIndex = 0; // bad_img_idx
                                // Disposes the replaced image before storing the new one; reusing
                                // slots this way keeps the list from growing with the document's
                                // page count.
                                _thumbImgList.Images[j].Dispose();
                                _thumbImgList.Images[j] = image;
                                _thumbImgPgIdxs[j] = i;
                                removalCandidateIndex = j;
                                break;
                            }
                        }
                        // if nobody with invisible items was found, append
                        // thumb
                        if (removalCandidateIndex == 0)
                        {
                            // Every existing slot belongs to a page in range, so the list grows by
                            // one.
                            _thumbImgList.Images.Add(image);
                            _thumbImgPgIdxs.Add(i);
                            removalCandidateIndex = _thumbImgList.Images.Count - 1;
                        }
                        item.ImageIndex = removalCandidateIndex;
                        item.PageRect = pageRect;
                    }
                }

                // The snapshot is recorded only after a pass that made thumbnails. A pass that
                // made none leaves the view marked as changed, so the next tick scans again.
                if (layoutSuspended)
                {
                    _setViewUpdated();
                    ResumeLayout(false); // PreformLayout is expensive when many items are changed
                }
            }
            catch
            {
                throw;
            }
            finally
            {
                _updatingThumbnails--;
            }
        }

        /// <summary>
        /// Empties items and image slots, then recreates the placeholder in slot 0 with its -1
        /// entry. The counter blocks thumbnail passes while the list is half empty.
        /// </summary>
        void _clear()
        {
            _updatingThumbnails++;
            try
            {
                // clear listview and remove thumbnails from _thumbImgList so that it only
                // contains generic page image
                Clear();
                _thumbImgPgIdxs.Clear();
                _thumbImgList.Images.Clear();
                _makeGenericThumbnail(true);
            }
            finally
            {
                _updatingThumbnails--;
            }
        }

        /// <summary>
        /// Rebuilds the whole list for the current pane. It clears the list, appends one
        /// placeholder item per page, renders the visible thumbnails at once and reselects the page
        /// that was current before, if it still exists.
        /// </summary>
        void _reset()
        {
            SuspendLayout();

            // Read before _clear, which empties the selection.
            int currPage = CurrentPageIdx;
            _clear();
            _updatingThumbnails++;
            // Each _updatePageThumbnail call appends a new item, because i equals Items.Count at
            // every step after _clear.
            try
            {
                // rebuild everything from scratch
                if (_previewPane != null && _previewPane.Pages != null)
                    for (int i = 0; i < _previewPane.Pages.Count; i++)
                        _updatePageThumbnail(i);
            }
            finally
            {
                _updatingThumbnails--;
            }
            // Forced so the pass below is not skipped because of a snapshot taken before the
            // rebuild.
            _forceViewChanged();
            _updateThumbnails();
            CurrentPageIdx = currPage;

            ResumeLayout();
        }

        /// <summary>
        /// Makes slot 0 hold the placeholder with page index -1. With forceNew, an existing slot 0
        /// is disposed and redrawn; without it, an existing slot 0 is kept as it is.
        /// </summary>
        void _makeGenericThumbnail(bool forceNew)
        {
            if (_thumbImgList.Images.Count > 0)
            {
                if (!forceNew)
                    return;
                if (_thumbImgList.Images[0] != null)
                    _thumbImgList.Images[0].Dispose();
                _thumbImgList.Images[0] = this.MakeThumbnail(null);
            }
            else
            {
                _thumbImgList.Images.Add(this.MakeThumbnail(null));
                _thumbImgPgIdxs.Add(-1);
            }
        }

        /// <summary>
        /// Marks one page's thumbnail as stale. An index equal to the item count appends a new
        /// placeholder item with its caption. Any other index puts the item back on slot 0 and
        /// frees its old slot with -1 for reuse. The view is forced to "changed" so the next pass
        /// redraws it.
        /// </summary>
        void _updatePageThumbnail(int pageIdx)
        {
            if (pageIdx == Items.Count)
            {
                ThumbnailItem newItem = new ThumbnailItem();
                Items.Add(newItem);
                newItem.RefreshText();
            }
            else
            {
                ListViewItem item = Items[pageIdx];
                int imageIdx = item.ImageIndex;
                item.ImageIndex = 0; // bad_img_idx
                // register deleted image
                if (imageIdx > 0) // is it really thumbnail?
                    _thumbImgPgIdxs[imageIdx] = -1;
            }
            _forceViewChanged();
        }

        /// <summary>
        /// Recomputes captions from fromPageIdx onward, since inserting or removing an item shifts
        /// the page numbers of all later ones.
        /// </summary>
        void _updateTexts(int fromPageIdx)
        {
            // invalidate text
            for (int i = fromPageIdx; i < Items.Count; i++)
            {
                ThumbnailItem item = Items[i] as ThumbnailItem;
                if (item != null)
                    item.RefreshText();
            }
        }

        /// <summary>
        /// The caption uses the number returned by DocHandler.GetPageNo for the index; without a
        /// pane or document, the fixed unknown-page text is used.
        /// </summary>
        string _formatPageText(int pageIdx)
        {
            if (PreviewPane != null && PreviewPane.Document != null)
            {
                return string.Format(PageNoFmt, _previewPane.DocHandler.GetPageNo(pageIdx));
            }
            return c_noPage;
        }

        /// <summary>
        /// Cancels any navigator drag, pushes the single selected item to the pane as StartPageIdx,
        /// then redraws the navigator on the new page. If the pane echoes its StartPageIdx change
        /// back, the CurrentPageIdx setter ignores it because the value already matches.
        /// </summary>
        protected override void OnSelectedIndexChanged(EventArgs e)
        {
            _endMouseOp(0, 0, true);

            int idx = CurrentPageIdx;
            // No selection, or more than one selected item, gives -1 and leaves the pane's page
            // unchanged.
            if (idx >= 0)
                PreviewPane.StartPageIdx = idx;

            if (ThumbnailNavigation)
                _refreshNavigator();

            base.OnSelectedIndexChanged(e);
        }

        #endregion

        #region event handling

        /// <summary>
        /// Polling picks up scrolling and resizing, which no handler here reacts to; _isViewChanged
        /// keeps idle ticks cheap.
        /// </summary>
        void _idleTimer_Tick(object sender, EventArgs e)
        {
            if (Visible)
                _updateThumbnails();
        }

        #endregion

        #region properties related to data merged from other objects

        /// <summary>
        /// Index of the selected item when exactly one is selected, otherwise -1.
        /// </summary>
        int CurrentPageIdx
        {
            get
            {
                if (SelectedIndices.Count == 1)
                    return SelectedIndices[0];
                else
                    return -1;
            }
            // Cancels any navigator drag first. Assigning an out-of-range value, including -1,
            // leaves nothing selected.
            set
            {
                if (CurrentPageIdx != value)
                {
                    _endMouseOp(0, 0, true);
                    SelectedIndices.Clear();
                    if (value < Items.Count && value >= 0)
                    {
                        SelectedIndices.Add(value);
                        EnsureVisible(value); // workaround for ListView scrolling flakiness
                    }
                }
            }
        }

        /// <summary>
        /// Follows the pane: a new StartPageIdx moves the selection. Scrolling or zooming redraws
        /// the navigator rectangle unless a drag is in progress, since the drag itself is what
        /// scrolls and zooms the pane.
        /// </summary>
        void PreviewPane_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "StartPageIdx":
                    CurrentPageIdx = PreviewPane.StartPageIdx;
                    break;

                case "PreviewScrollPosition":
                case "ZoomFactor":
                    {
                        if (ThumbnailNavigation
                            && PreviewPane.StartPageIdx >= 0
                            && _navigator.OpInProgress == ThumbnailNavigator.Op.None)
                        {
                            _refreshNavigator();
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Cancels any drag and counts the change; changes can nest, so only the outermost
        /// PagesChanged is handled.
        /// </summary>
        void Pages_PagesChanging(object sender, PagesChangeEventArgs e)
        {
            _endMouseOp(0, 0, true);
            _pagesChanging++;
        }

        /// <summary>
        /// Applies one page edit to the items once all nested changes have finished, then reselects
        /// the pane's current page.
        /// </summary>
        void Pages_PagesChanged(object sender, PagesChangeEventArgs e)
        {
            _pagesChanging--;
            if (_pagesChanging > 0)
                return;

            switch (e.PagesChangeType)
            {
                case PagesChangeTypeEnum.PageAppended:
                    {
                        // An append is handled incrementally only when it lands right after the
                        // last item; any other index means items and pages are out of step, so the
                        // list is rebuilt.
                        if (e.NewIndex != Items.Count)
                        {
                            goto case PagesChangeTypeEnum.Reset;
                        }
                        goto case PagesChangeTypeEnum.PageAdded;
                    }
                case PagesChangeTypeEnum.PageChanged:
                    {
                        // An index equal to the item count appends a placeholder item instead of
                        // invalidating an existing one.
                        _updatePageThumbnail(e.NewIndex);
                        if (e.NewIndex >= 0 && e.NewIndex < Items.Count)
                        {
                            ThumbnailItem item = Items[e.NewIndex] as ThumbnailItem;
                            if (item != null)
                                item.RefreshText();
                        }
                    }
                    break;
                case PagesChangeTypeEnum.PageAdded:
                    {
                        SuspendLayout();
                        // The new item starts on the placeholder, and every later caption shifts
                        // by one.
                        Items.Insert(e.NewIndex, new ThumbnailItem());
                        _updateTexts(e.NewIndex);
                        ResumeLayout();
                    }
                    break;
                case PagesChangeTypeEnum.PageDeleted:
                    {
                        SuspendLayout();
                        // The slot is read before removal so it can be freed for reuse.
                        int imageIdx = Items[e.NewIndex].ImageIndex;
                        Items.RemoveAt(e.NewIndex);
                        // register deleted image
                        if (imageIdx > 0) // is it really thumbnail?
                            _thumbImgPgIdxs[imageIdx] = -1;
                        _updateTexts(e.NewIndex);
                        ResumeLayout();
                    }

                    break;
                case PagesChangeTypeEnum.PageMoved:
                    {
                        SuspendLayout();
                        // Both positions now show different pages, so both thumbnails become
                        // stale, and captions are renumbered from the lower index on.
                        _updatePageThumbnail(e.OldIndex);
                        _updatePageThumbnail(e.NewIndex);
                        _updateTexts(Math.Min(e.OldIndex, e.NewIndex));
                        ResumeLayout();
                    }
                    break;
                case PagesChangeTypeEnum.Reset:
                    {
                        _reset();
                    }
                    break;
            }

            // Reselects the pane's current page, which may have moved with the edit.
            if (CurrentPageIdx != PreviewPane.StartPageIdx)
                CurrentPageIdx = PreviewPane.StartPageIdx;
        }
        #endregion

        #region FenleVelThumbnailView-specific event handling

        /// <summary>
        /// Occurs when a property of the outline view that is not inherited from the base class changes.
        /// </summary>
        [C1Description("FenleVelThumbnailView.PropertyChanged", "Occurs when a property of the outline view that is not inherited from the base class changes.")]
        [C1Category("PropertyChanged")]
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises PropertyChanged for this control's own properties.
        /// </summary>
        protected virtual void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion

        #region native properties and methods hidden from the designer
        /// <summary>
        /// These base ListView members are hidden from the designer and from serialization, because
        /// the thumbnail layout depends on them; they still forward to the base control.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public new ListViewItemCollection Items
        {
            get { return base.Items; }
        }

        /// <summary>
        /// Holds _thumbImgList, whose slot layout the thumbnail logic manages.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new ImageList LargeImageList
        {
            get { return base.LargeImageList; }
            set { base.LargeImageList = value; }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new ImageList SmallImageList
        {
            get { return base.SmallImageList; }
            set { base.SmallImageList = value; }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new ImageList StateImageList
        {
            get { return base.StateImageList; }
            set { base.StateImageList = value; }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new View View
        {
            get { return base.View; }
            set { base.View = value; }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new bool HideSelection
        {
            get { return base.HideSelection; }
            set { base.HideSelection = value; }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new bool HotTracking
        {
            get { return base.HotTracking; }
            set { base.HotTracking = value; }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new bool LabelEdit
        {
            get { return base.LabelEdit; }
            set { base.LabelEdit = value; }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new bool LabelWrap
        {
            get { return base.LabelWrap; }
            set { base.LabelWrap = value; }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new bool AllowColumnReorder
        {
            get { return base.AllowColumnReorder; }
            set { base.AllowColumnReorder = value; }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new bool AutoArrange
        {
            get { return base.AutoArrange; }
            set { base.AutoArrange = value; }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new bool CheckBoxes
        {
            get { return base.CheckBoxes; }
            set { base.CheckBoxes = value; }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new ColumnHeaderCollection Columns
        {
            get { return base.Columns; }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new bool FullRowSelect
        {
            get { return base.FullRowSelect; }
            set { base.FullRowSelect = value; }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new bool GridLines
        {
            get { return base.GridLines; }
            set { base.GridLines = value; }
        }

                
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new ListViewGroupCollection Groups
        {
            get { return base.Groups; }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new ColumnHeaderStyle HeaderStyle
        {
            get { return base.HeaderStyle; }
            set { base.HeaderStyle = value; }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new bool OwnerDraw
        {
            get { return base.OwnerDraw; }
            set { base.OwnerDraw = value; }
        }
        
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new bool ShowGroups
        {
            get { return base.ShowGroups; }
            set { base.ShowGroups = value; }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new bool ShowItemToolTips
        {
            get { return base.ShowItemToolTips; }
            set { base.ShowItemToolTips = value; }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new SortOrder Sorting
        {
            get { return base.Sorting; }
            set { base.Sorting = value; }
        }
        
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new Size TileSize
        {
            get { return base.TileSize; }
            set { base.TileSize = value; }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new int VirtualListSize
        {
            get { return base.VirtualListSize; }
            set { base.VirtualListSize = value; }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new bool VirtualMode
        {
            get { return base.VirtualMode; }
            set { base.VirtualMode = value; }
        }
        #endregion

        #region FenleVelThumbnailView-specific properties and methods hidden from the designer

        /// <summary>
        /// Gets or sets the preview pane to which this thumbnail view is connected.
        /// </summary>
        [C1Description("FenleVelThumbnailView.PreviewPane", "Gets or sets the preview pane to which this thumbnail view is connected.")]
        [C1Category("Preview")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public FenleVelPane PreviewPane
        {
            get
            {
                return _previewPane;
            }
            // Assigning the same pane does nothing. Otherwise the old pane is detached (handlers
            // removed, list cleared) before the new one is attached and the list rebuilt.
            set
            {
                if (_previewPane == value) return;
                
                _detachFromPane();
                _previewPane = value;
                _attachToPane();

                // notify
                OnPropertyChanged("PreviewPane");
            }
        }

        // prevent PreviewPane to be serialized, if property is set and this control is
        // not inside of FenleVelPane
		protected internal bool ShouldSerializePreviewPane()
		{
			return this.PreviewPane != null
				&& Util.GetParentPreviewControl(this) == null;
		}

        /// <summary>
        /// Designer reset: disconnecting also empties the list.
        /// </summary>
        protected internal void ResetPreviewPane()
        {
            this.PreviewPane = null;
        }

        /// <summary>
        /// Gets or sets the format used to display the page number below the page thumbnail.
        /// </summary>
        [C1Description("FenleVelThumbnailView.PageNoFmt", "Gets or sets the format used to display the page number below the page thumbnail.")]
        [C1Category("Preview")]
        public string PageNoFmt
        {
            get
            {
                return _pageNoFmt;
            }
            // A new format recaptions every item at once.
            set
            {
                if (_pageNoFmt == value) return;
                _pageNoFmt = value;
                _updateTexts(0);

                // notify
                OnPropertyChanged("PageNoFmt");
            }
        }

        /// <summary>
        /// Serialized only when it differs from the localized default format.
        /// </summary>
        protected internal bool ShouldSerializePageNoFmt()
        {
            return _pageNoFmt != c_pageNoFmt;
        }

        /// <summary>
        /// Gets or sets a value indicating whether thumbnails should  show
        /// the navigation rectangle which can be dragged or resized using the mouse.
        /// </summary>
        [C1Description("FenleVelThumbnailView.ThumbnailNavigation", "Gets or sets a value indicating whether thumbnails should show the navigation rectangle which can be dragged or resized using the mouse.")]
        [C1Category("Preview")]
        [DefaultValue(true)]
        public bool ThumbnailNavigation
        {
            get { return _navigator != null; }
            // Creating the navigator turns on OwnerDraw so OnDrawItem can paint the rectangle.
            // Removing it turns OwnerDraw off and unhooks the handlers. The list is rebuilt either
            // way.
            set
            {
                if (ThumbnailNavigation == value)
                    return;
                if (value)
                {
                    _navigator = new ThumbnailNavigator(this);
                    _navigator.UpdateVisibleArea += new ThumbnailNavigator.UpdateVisibleAreaEventHandler(_navUpdateVisibleArea);
                    _navigator.Pan += new ThumbnailNavigator.PanEventHandler(_navPan);
                    _navigator.Zoom += new ThumbnailNavigator.ZoomEventHandler(_navZoom);
                    OwnerDraw = true;
                }
                else
                {
                    OwnerDraw = false;
                    _navigator.UpdateVisibleArea -= new ThumbnailNavigator.UpdateVisibleAreaEventHandler(_navUpdateVisibleArea);
                    _navigator.Pan -= new ThumbnailNavigator.PanEventHandler(_navPan);
                    _navigator.Zoom -= new ThumbnailNavigator.ZoomEventHandler(_navZoom);
                    _navigator = null;
                }
                _reset();

                // notify
                OnPropertyChanged("ThumbnailNavigation");
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the page image obtained from the preview pane should be
        /// used as the thumbnail (if this property is false, Image.GetThumbnailImage
        /// is called to obtain the thumbnail).
        /// </summary>
        [C1Description("FenleVelThumbnailView.UseImageAsThumbnail", "Gets or sets a value indicating whether the page image obtained from the preview pane should be used as the thumbnail (if this property is false, Image.GetThumbnailImage is called to obtain the thumbnail).")]
        [C1Category("Preview")]
        public bool UseImageAsThumbnail
        {
            get
            {
                return _useImageAsThumbnail;
            }
            // Switching the mode rebuilds every thumbnail, since the existing images were rendered
            // the other way.
            set
            {
                if (_useImageAsThumbnail == value) return;
                _useImageAsThumbnail = value;
                _reset();

                // notify
                OnPropertyChanged("UseImageAsThumbnail");
            }
        }

        /// <summary>
        /// Gets or sets the size of page thumbnails.
        /// </summary>
        [C1Description("FenleVelThumbnailView.ThumbnailSize", "Gets or sets the size of page thumbnails.")]
        [C1Category("Preview")]
        public Size ThumbnailSize
        {
            get
            {
                return _thumbnailSize;
            }
            // Accepts 15..256 per side, then caps the DPI-scaled image list size at 256 as _init
            // does, shrinking the stored size by the same factor. Example: 200x100 at a scale
            // giving 400x200 yields imageScale 0.64, a 256x128 list and a stored size of 128x64.
            // The old thumbnails were drawn at the previous size, hence the rebuild.
            set
            {
                if (value.Width < 15 || value.Height < 15 || value.Width > 256 || value.Height > 256)
                {
                    throw new ArgumentOutOfRangeException("Thumbnails cannot be smaller than 15x15 or larger than 256x256 pixels.");
                }
                // calculate scaled ImageList size
                Size scaledThumbnailSize = Util.ScaleToDpi(value);
                if (scaledThumbnailSize.Width > 256 || scaledThumbnailSize.Height > 256)
                {
                    // downscale imagelist imagesize
                    float imageScale = 256f / Math.Max(scaledThumbnailSize.Width, scaledThumbnailSize.Height);
                    scaledThumbnailSize.Width = (int)(scaledThumbnailSize.Width * imageScale + 0.01f);
                    scaledThumbnailSize.Height = (int)(scaledThumbnailSize.Height * imageScale + 0.01f);
                    // downscale thumbnail sizes
                    value.Width = (int)(value.Width * imageScale + 0.01f);
                    value.Height = (int)(value.Height * imageScale + 0.01f);
                }

                _thumbnailSize = value;
                _thumbImgList.ImageSize = scaledThumbnailSize;
                _reset();

                // notify
                OnPropertyChanged("ThumbnailSize");
            }
        }
        /// <summary>
        /// The default is c_pageThumbSideLength pixels square.
        /// </summary>
        protected bool ShouldSerializeThumbnailSize()
        {
            return this.ThumbnailSize != new Size(c_pageThumbSideLength, c_pageThumbSideLength);
        }

        /// <summary>
        /// Assigns the default only when the size differs, which avoids a needless rebuild.
        /// </summary>
        protected void ResetThumbnailSize()
        {
            if (this.ShouldSerializeThumbnailSize())
                this.ThumbnailSize = new Size(c_pageThumbSideLength, c_pageThumbSideLength);
        }

		/// <summary>
		/// Back and fore colors are serialized only when they differ from the system colors that
		/// ThemeChanged also falls back to.
		/// </summary>
		[SmartAssembly.Attributes.DoNotObfuscate] // for SmartAssembly
		[System.Reflection.Obfuscation(Exclude = true)] // for others
        internal bool ShouldSerializeForeColor()
        {
            return this.ForeColor != SystemColors.WindowText;
        }

		[SmartAssembly.Attributes.DoNotObfuscate] // for SmartAssembly
		[System.Reflection.Obfuscation(Exclude = true)] // for others
        internal bool ShouldSerializeBackColor()
        {
            return this.BackColor != SystemColors.Window;
        }
        #endregion 

        #region thumbnail creation
        /// <summary>
        /// Never aborts thumbnail generation.
        /// </summary>
        static bool GetThumbnailImageAbortCb()
        {
            return false;
        }

        /// <summary>
        /// The instance overloads render at the image list's size, use the UseImageAsThumbnail
        /// setting and the system control-text pen; this one also reports where the page sits
        /// inside the thumbnail.
        /// </summary>
        public Image MakeThumbnail(Image image, out Rectangle pageRectangleInThumb)
        {
            return MakeThumbnail(image, UseImageAsThumbnail, _thumbImgList.ImageSize,
                SystemPens.ControlText, out pageRectangleInThumb);
        }

        public Image MakeThumbnail(Image image)
        {
            Rectangle dummy;
            return MakeThumbnail(image, UseImageAsThumbnail, _thumbImgList.ImageSize,
                SystemPens.ControlText, out dummy);
        }

        /// <summary>
        /// Static overload for callers without a view; it draws the full image scaled down and does
        /// not use GetThumbnailImage.
        /// </summary>
        public static Image MakeThumbnail(Image image, 
            Size size, Pen outlinePen)
        {
            Rectangle dummy;
		    return MakeThumbnail(image, false, size, outlinePen, out dummy);
		}


        /// <summary>
        /// Draws a thumbnail bitmap of the given size: a one-pixel outline, then the page centered
        /// inside with a DPI-scaled margin. The page is white with a black border, or a light gray
        /// placeholder when image is null. imageRectangle receives the page's rectangle in
        /// thumbnail pixels. If drawing throws, the thumbnail becomes a gray box with a red cross
        /// and imageRectangle is empty.
        /// </summary>
        public static Image MakeThumbnail(
            Image image,
            bool useImageAsThumbnail,
            Size size,
            Pen outlinePen,
            out Rectangle imageRectangle)
        {
            // fixes Image.GetThumbnail stability problems
            lock (typeof(FenleVelThumbnailView))
            {
                // Thumbnail creation for every instance runs under this single lock on the type.
                Bitmap thumbnail = new Bitmap(size.Width, size.Height);
                using (Graphics g = Graphics.FromImage(thumbnail))
                {
                    // Width and height are reduced by one so that DrawRectangle's outline stays
                    // inside the bitmap.
                    Rectangle thumbRect = new Rectangle(0, 0, size.Width - 1, size.Height - 1);
                    g.DrawRectangle(outlinePen, thumbRect);

                    try
                    {
                        // calculate page maximum size
                        float imageMaxMargin = (8f * g.DpiX / 96f);
                        // A null image takes a letter-sized page (8.5x11 inches at the graphics
                        // DPI) as its shape, so the placeholder keeps a page-like aspect.
                        SizeF imageSize
                            = (image == null) ? new SizeF(8.5f * g.DpiX, 11f * g.DpiY) : image.Size;
                        // Largest zoom that fits the page inside the thumbnail minus the margin.
                        // Example: a 96x96 thumbnail at 96 DPI has an 8 px margin, and the
                        // placeholder's 816x1056 gives zoom min(88/816, 88/1056) ≈ 0.083, which is
                        // a 68x88 page rectangle.
                        float zoom
                            = Math.Min((size.Width - imageMaxMargin) / imageSize.Width, (size.Height - imageMaxMargin) / imageSize.Height);

                        // calculate on-page rectangle for image/generic placeholder
                        Rectangle rc = DrawingUtil.CenterRect(Size.Round(DrawingUtil.ZoomSize(imageSize, zoom)),
                            new Rectangle(Point.Empty, size));
                        imageRectangle = rc;
                        if (image != null)
                        {
                            g.FillRectangle(Brushes.White, rc);
                            Image imageToDraw;
                            // When true, the image is first reduced with GetThumbnailImage to the
                            // page rectangle's size; otherwise DrawImage scales the full image
                            // into that rectangle.
                            if (useImageAsThumbnail)
		                    {
		                        imageToDraw = image.GetThumbnailImage(imageRectangle.Width, imageRectangle.Height, ThumbnailAbort, IntPtr.Zero);
		                    }
		                    else
		                    {
		                        imageToDraw = image;
		                    }
		                    g.DrawImage(imageToDraw, imageRectangle);
                        }
                        else
                        {
                            g.FillRectangle(Brushes.LightGray, rc);
                        }
                        g.DrawRectangle(Pens.Black, rc);
                    }
                    catch
                    {
                        g.FillRectangle(Brushes.LightGray,
                            thumbRect.Left + 1, thumbRect.Top + 1, thumbRect.Width - 1, thumbRect.Height - 1);
                        g.DrawLine(Pens.Red,
                            thumbRect.Left + 1, thumbRect.Top + 1, thumbRect.Right - 1, thumbRect.Bottom - 1);
                        g.DrawLine(Pens.Red,
                            thumbRect.Left + 1, thumbRect.Bottom - 1, thumbRect.Right - 1, thumbRect.Top + 1);
                        imageRectangle = Rectangle.Empty;
                    }
                }
                return thumbnail;
            }
        }
        #endregion

        #region thumbnail navigation

        /// <summary>
        /// Supplies the navigator with the rectangle to draw, computed fresh from the pane.
        /// </summary>
        void _navUpdateVisibleArea(object sender, ThumbnailNavigator.UpdateVisibleAreaEventArgs e)
        {
            e.VisibleArea = _calcViewBox();
        }

        /// <summary>
        /// Turns a drag offset in thumbnail pixels into the pane's page units by dividing by the
        /// thumbnail zoom. Example: at zoom 0.083, a 5 px drag scrolls the pane by about 60 units.
        /// </summary>
        void _navPan(object sender, ThumbnailNavigator.PanEventArgs e)
        {
            int pgIdx = PreviewPane.StartPageIdx;
            if (pgIdx < 0 || pgIdx >= Items.Count)
                return;
            ThumbnailItem item = Items[pgIdx] as ThumbnailItem;
            if (item == null)
                return;

            double zoom = item.GetPageZoom(PreviewPane);
            float offset_x = (float)(e.Offset.X / zoom);
            float offset_y = (float)(e.Offset.Y / zoom);

            PreviewPane.ScrollPreview(offset_x, offset_y, false);
        }

        /// <summary>
        /// Multiplies the pane's zoom by the factor the navigator computed from the resize; for
        /// example, ZoomFactor 1.0 with ZoomQ 1.5 becomes 1.5.
        /// </summary>
        void _navZoom(object sender, ThumbnailNavigator.ZoomEventArgs e)
        {
            PreviewPane.ZoomFactor = PreviewPane.ZoomFactor * e.ZoomQ;
        }

        /// <summary>
        /// Computes, in client coordinates, where OnDrawItem puts an item's image and caption. The
        /// image is centered horizontally one pixel inside the item's bounds, at the image list's
        /// size. The caption sits below it, narrowed to its measured width, centered, and at most
        /// two pixels taller than the text.
        /// </summary>
        void _layoutItem(int itemIdx, out Rectangle imageRect, out Rectangle textRect)
        {
            Rectangle itemRect = GetItemRect(itemIdx, ItemBoundsPortion.Entire);
            itemRect.Inflate(-1, -1);
            imageRect = new Rectangle(itemRect.Location,
                new Size(itemRect.Width, _thumbImgList.ImageSize.Height));
            imageRect = DrawingUtil.CenterRect(_thumbImgList.ImageSize, imageRect);
            textRect = new Rectangle(imageRect.X, imageRect.Bottom,
                imageRect.Width, itemRect.Height - imageRect.Height);

            using (Graphics g = CreateGraphics())
            {
                ListViewItem item = Items[itemIdx];
                Size textSize = Size.Ceiling(g.MeasureString(item.Text, item.Font, textRect.Size, _textFormat));
                textRect.Offset((textRect.Width - textSize.Width) / 2, 0);
                textRect.Width = textSize.Width;
                textRect.Height = Math.Min(textSize.Height + 2, textRect.Height);
            }
        }

        /// <summary>
        /// Moves the navigator to the current page's item, or to the origin when the pane has no
        /// valid current page.
        /// </summary>
        void _refreshNavigator()
        {
            int idx = PreviewPane == null ? -1 : PreviewPane.StartPageIdx;
            Point ptThumbnail;
            if (idx >= 0 && idx < Items.Count)
            {
                ptThumbnail = Items[idx].Bounds.Location;
            }
            else
            {
                ptThumbnail = Point.Empty;
            }
            _navigator.Refresh(ptThumbnail);
        }

        /// <summary>
        /// Maps the pane's visible area of the current page into client pixels. It scales by the
        /// thumbnail zoom, shifts by the image rectangle and by the page's offset inside it, then
        /// steps one pixel in from the page border. Returns empty when there is no current item or
        /// nothing of the page is visible.
        /// </summary>
        Rectangle _calcViewBox()
        {
            int idx = PreviewPane == null ? -1 : PreviewPane.StartPageIdx;
            if (idx < 0 || idx >= Items.Count)
                return Rectangle.Empty;

            ThumbnailItem item = Items[idx] as ThumbnailItem;
            if (item == null)
                return Rectangle.Empty;

            RectangleF box = PreviewPane.GetPageVisibleArea(idx);
            if (box.IsEmpty)
                return Rectangle.Empty;

            box = DrawingUtil.ZoomRect(box, item.GetPageZoom(PreviewPane));
            Rectangle imageRect;
            Rectangle textRect;
            _layoutItem(idx, out imageRect, out textRect);
            box.Offset(imageRect.Location);
            box.Offset(item.PageRect.Location);
            box.Offset(1, 1);
            box.Width -= 1;
            box.Height -= 1;

            return Rectangle.Round(box);
        }
        #endregion

        #region rendering
        /// <summary>
        /// Layout moves items, so the navigator is cleared before the base lays them out.
        /// </summary>
        protected override void OnLayout(LayoutEventArgs levent)
        {
            if (ThumbnailNavigation)
                _navigator.Clear();
            base.OnLayout(levent);
        }

        /// <summary>
        /// With navigation on, items are painted here: background, thumbnail image, caption in
        /// selection colors, a thick outline around image and caption for the selected item, and
        /// the navigator rectangle over the current page's item. The navigator's location is
        /// refreshed on every item paint.
        /// </summary>
        protected override void OnDrawItem(DrawListViewItemEventArgs e)
        {
            if (!ThumbnailNavigation)
            {
                base.OnDrawItem(e);
                return;
            }

            int idx = PreviewPane.StartPageIdx;
            if (idx >= 0 && idx < Items.Count && Items[idx] != null)
                _navigator.UpdateClientLocation(Items[idx].Bounds.Location);
            else
                _navigator.Clear();

            e.DrawBackground();

            int itemIdx = e.ItemIndex;
            int imageIdx = Items[itemIdx].ImageIndex;
            // A negative ImageIndex skips all custom painting for that item.
            if (imageIdx >= 0)
            {
                Image img = LargeImageList.Images[imageIdx];
                Rectangle rcImage, rcText;
                _layoutItem(itemIdx, out rcImage, out rcText);
                e.Graphics.DrawImage(img, rcImage.Location);

                Color col;
                // A focused selection uses highlight colors; without focus the caption gets the
                // control background, since HideSelection is off.
                if (e.Item.Selected)
                {
                    if (Focused)
                    {
                        e.Graphics.FillRectangle(SystemBrushes.Highlight, rcText);
                        col = SystemColors.HighlightText;
                    }
                    else
                    {
                        e.Graphics.FillRectangle(SystemBrushes.Control, rcText);
                        col = ForeColor;
                    }
                }
                else
                {
                    col = ForeColor;
                }

                using (Brush b = new SolidBrush(col))
                    e.Graphics.DrawString(e.Item.Text, e.Item.Font, b, rcText, _textFormat);

                if (e.Item.Selected)
                    using (Pen p = new Pen(SystemColors.Highlight, 3f))
                    {
                        p.EndCap = LineCap.Square;
                        e.Graphics.DrawLines(p, _calcItemSelectioinPoints(rcImage, rcText));
                    }

                // The navigator is drawn last so that it sits on top of the current page's
                // thumbnail.
                if (itemIdx == idx)
                    _navigator.ClientPaint(e.Graphics, Items[itemIdx].Bounds.Location);
            }

            base.OnDrawItem(e);
        }

        /// <summary>
        /// Lets the navigator react to invalidated regions before the base handles them.
        /// </summary>
        protected override void OnInvalidated(InvalidateEventArgs e)
        {
            if (ThumbnailNavigation)
                _navigator.ClientInvalidated(e);
            base.OnInvalidated(e);
        }

        /// <summary>
        /// Traces one closed outline around the image and the caption below it. It runs along the
        /// image's top and right edges, across the image bottom to the caption's right edge, around
        /// the caption, back up to the image bottom, then to the starting corner. Right and bottom
        /// edges use -1 so the line stays on the last pixel inside.
        /// </summary>
        Point[] _calcItemSelectioinPoints(Rectangle imageRect, Rectangle textRect)
        {
            return new Point[] {
                imageRect.Location,
                new Point(imageRect.Right - 1, imageRect.Top),
				
                new Point(imageRect.Right - 1, imageRect.Bottom - 1),
                new Point(textRect.Right - 1, imageRect.Bottom - 1),
				
                new Point(textRect.Right - 1, textRect.Bottom - 1),
                new Point(textRect.Left, textRect.Bottom - 1),
				
                new Point(textRect.Left, imageRect.Bottom - 1),
                new Point(imageRect.Left, imageRect.Bottom - 1),
				
                new Point(imageRect.Left, imageRect.Top),
				
            };
        }
        #endregion

        #region mouse input

        /// <summary>
        /// Chooses the cursor from the navigator. While idle it hit-tests the mouse position
        /// (resize corner or pan area); during a drag it keeps that drag's cursor. Without
        /// navigation or a pane, the cursor that was set is returned.
        /// </summary>
        public override Cursor Cursor
        {
            get
            {
                if (!ThumbnailNavigation || PreviewPane == null)
                    return base.Cursor;
                switch (_navigator.OpInProgress)
                {
                    case ThumbnailNavigator.Op.None:
                        {
                            ThumbnailNavigator.Op op = _navigator.HitTest(
                                PointToClient(Control.MousePosition));
                            switch (op)
                            {
                                case ThumbnailNavigator.Op.Zoom:
                                    return Cursors.SizeNWSE;
                                case ThumbnailNavigator.Op.Pan:
                                    return PreviewPane.PreviewCursors.HandHover;
                                default:
                                    return base.Cursor;
                            }
                        }
                    case ThumbnailNavigator.Op.Zoom:
                        return Cursors.SizeNWSE;
                    case ThumbnailNavigator.Op.Pan:
                        return PreviewPane.PreviewCursors.HandGrab;
                    default:
                        return base.Cursor;
                }
            }
            set
            {
                base.Cursor = value;
            }
        }

        /// <summary>
        /// Uses base.Cursor because the getter above returns computed cursors that are not meant to
        /// be serialized.
        /// </summary>
        protected bool ShouldSerializeCursor()
        {
            return base.Cursor != Cursors.Default;
        }

        /// <summary>
        /// A left press may start a navigator drag; reassigning Cursor stores the computed cursor
        /// so it shows at once. Panning locks the pane's history until the matching UnlockHistory
        /// on release.
        /// </summary>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                _beginMouseOp(e.X, e.Y);
                Cursor = this.Cursor;
                if (ThumbnailNavigation && _navigator.OpInProgress == ThumbnailNavigator.Op.Pan)
                    _previewPane.LockHistory();
            }
            base.OnMouseDown(e);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            // _updateMouseOp acts only while a drag is in progress.
            base.OnMouseMove(e);
            _updateMouseOp(e.X, e.Y);
        }

        /// <summary>
        /// _inMouseUp blocks reentry while base handlers and the end of the drag run. A release
        /// with any button other than left cancels the operation, and ending a pan unlocks the
        /// history with a scroll entry.
        /// </summary>
        protected override void OnMouseUp(MouseEventArgs e)
        {
            if (_inMouseUp)
                return;

            _inMouseUp = true;
            try
            {
                base.OnMouseUp(e);
                if (ThumbnailNavigation)
                {
                    ThumbnailNavigator.Op op = _navigator.OpInProgress;
                    _endMouseOp(e.X, e.Y, e.Button != MouseButtons.Left);
                    if (op == ThumbnailNavigator.Op.Pan)
                        _previewPane.UnlockHistory(HistorySavedActionsEnum.Scroll,
                            Strings.History.Scroll);
                }
                Cursor = this.Cursor;
            }
            finally
            {
                _inMouseUp = false;
            }
        }

        /// <summary>
        /// True while OnMouseUp runs.
        /// </summary>
        bool _inMouseUp;

        void _beginMouseOp(int x, int y)
        {
            if (ThumbnailNavigation)
                _navigator.BeginMouseOp(x, y);
        }

        /// <summary>
        /// Passes the navigator the current page's rectangle in client coordinates (the thumbnail's
        /// page rectangle shifted by the image position) so it can relate mouse movement to the
        /// page.
        /// </summary>
        void _updateMouseOp(int x, int y)
        {
            if (!ThumbnailNavigation || _navigator.OpInProgress == ThumbnailNavigator.Op.None)
                return;

            int idx = PreviewPane.StartPageIdx;
            if (idx < 0 || idx >= Items.Count)
                return;
            ThumbnailItem item = Items[idx] as ThumbnailItem;
            if (item == null)
                return;

            Rectangle imageRect;
            Rectangle textRect;
            _layoutItem(idx, out imageRect, out textRect);
            Rectangle rcPageInThumb = item.PageRect;
            rcPageInThumb.Offset(imageRect.Location);

            _navigator.UpdateMouseOp(x, y, rcPageInThumb, this);
        }

        /// <summary>
        /// Called with cancel set from selection and page changes, so a drag is abandoned when the
        /// page under it changes.
        /// </summary>
        void _endMouseOp(int x, int y, bool cancel)
        {
            if (ThumbnailNavigation)
                _navigator.EndMouseOp(x, y, cancel, this);
        }
        #endregion
    }
}
