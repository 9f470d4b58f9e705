/*
 * Binds one TelviLor document to a FenleVelPane. Document page events add, replace or remove
 * entries in the pane's page list. A separate layer of live input controls (RenderInputLink) sits
 * over the page's input fragments, and pane scroll and zoom changes move those controls. Geometry,
 * hit points, anchors and locations cross between the pane's pixels and the document's units
 * through ToRU and FromRU. User actions on input controls are queued by AddUserAction and later
 * drained by ExecuteActions into ExecuteAction. Enter and Tab go through ProcessEnter and
 * ProcessTab, which move focus among fragments by the document's key-action settings.
 */
using C1.FenleVel;
using C1.Util.Win;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Resources;
using System.Windows.Forms;

namespace C1.Win.FenleVel
{
    /// <summary>
    /// Keeps the preview pane's page list and on-page input controls in step with one
    /// TelviLor. Every handler attached in the constructor must be detached in Disposing, or
    /// the document keeps this handler and its pane reachable.
    /// </summary>
    internal class DocumentHandlerC1Doc : DocumentHandlerBase, ICollectionOwner
    {
        #region Internal (public) fields & constants
        /// <summary>
        /// Window message that AddUserAction posts to the preview pane to ask for queued user
        /// actions to run. It is offset from WM_USER so it stays in the application-defined message
        /// range.
        /// </summary>
        internal const int WM_EXECUTE_INPUT_ACTION = Win32.WM_USER + 100;
        #endregion

        #region Ctor/Dtor
        public DocumentHandlerC1Doc(FenleVelPane pane, TelviLor doc) : base(pane)
        {
            // The link collection gets this handler as its owner. All ICollectionOwner callbacks
            // below are empty, so collection changes cause no work here.
            _inputLinks = new RenderInputLinkCollection(this);
            _doc = doc;
            _doc.BusyStateChanged += _doc_BusyStateChanged;
            _doc.PageAdded += _pageAddedHandler;
            _doc.PageChanged += _pageChangedHandler;
            _doc.PageDeleted += _pageDeletedHandler;
            _doc.PagesClear += _pagesClear;
            _doc.FormsStyleChanged += _formsStyleChanged;
            // HandleLongOperation is read here and again in Disposing. An override must return the
            // same value both times, or the removal there will not match this subscription.
            if (HandleLongOperation)
            {
                _doc.LongOperation += new LongOperationEventHandler(_longOperationHandler);
            }
            _pane.PropertyChanged += _pane_PropertyChanged;
        }

        /// <summary>
        /// Clearing _doc at the end makes any repeated call skip the detach block and go straight
        /// to base.Disposing. Input links are cleared while the document is still attached.
        /// </summary>
        protected override void Disposing()
        {
            if (_doc != null)
            {
                _inputLinks.Clear();
                _doc.BusyStateChanged -= _doc_BusyStateChanged;
                _doc.PageAdded -= _pageAddedHandler;
                _doc.PageChanged -= _pageChangedHandler;
                _doc.PageDeleted -= _pageDeletedHandler;
                _doc.PagesClear -= _pagesClear;
                _doc.FormsStyleChanged -= _formsStyleChanged;
                if (HandleLongOperation)
                {
                    // A freshly created delegate removes the earlier one, because delegates
                    // compare equal by target and method.
                    _doc.LongOperation -= new LongOperationEventHandler(_longOperationHandler);
                }
                _doc = null;
                // Dropping queued actions means a WM_EXECUTE_INPUT_ACTION message that is already
                // posted finds nothing left to run.
                _userActions.Clear();
                if (_pane != null)
                {
                    _pane.PropertyChanged -= _pane_PropertyChanged;
                }
            }

            base.Disposing();
        }

        /// <summary>
        /// Subclasses can return false so that document long operations do not drive the pane's
        /// progress reporting.
        /// </summary>
        protected virtual bool HandleLongOperation => true;
        #endregion

        #region Fields
        private TelviLor _doc;
        private RenderInputLinkCollection _inputLinks;
        /// <summary>
        /// First-in, first-out queue. AddUserAction appends to it and ExecuteActions drains it from
        /// the front.
        /// </summary>
        List<UserAction> _userActions = new List<UserAction>();
        /// <summary>
        /// Busy section that this handler holds open on the pane while the document is not Ready.
        /// It is null when the handler holds none.
        /// </summary>
        FenleVelPane.BusySection _paneBusySection;
        /// <summary>
        /// Stays true while GetPageMatrixSize finds each page's Y equal to its row number and X
        /// equal to its position in that row. Nothing here sets it back to true once cleared. While
        /// it is false, TestPageAtMatrixPos uses its slower row walk.
        /// </summary>
        bool _untamperedDoc = true;
        #endregion

        #region Services methods

        /// <summary>
        /// The action is not run now. It is queued and a message is posted, so it runs later from
        /// the message loop. If the pane has no handle yet, nothing is posted and the action waits
        /// until something calls ExecuteActions.
        /// </summary>
        internal void AddUserAction(UserActionEnum userAction, RenderInputBase renderInput)
        {
            _userActions.Add(new UserAction(userAction, renderInput));
            if (PreviewPane != null && PreviewPane.IsHandleCreated)
            {
                Win32.PostMessage(PreviewPane.Handle, WM_EXECUTE_INPUT_ACTION, IntPtr.Zero, IntPtr.Zero);
            }
        }

        /// <summary>
        /// Each action is removed before it runs. Actions that ExecuteAction queues during the loop
        /// therefore run in the same pass, in arrival order.
        /// </summary>
        internal void ExecuteActions()
        {
            while (_userActions.Count > 0)
            {
                UserAction action = _userActions[0];
                _userActions.RemoveAt(0);
                ExecuteAction(action.Action, action.RenderInput);
            }
            _userActions.Clear();
        }

        /// <summary>
        /// Opens at most one busy section, and only when the document leaves Ready while the pane
        /// is not already busy. It disposes that section on return to Ready. If the pane was busy
        /// already, no section is opened, and Ready leaves the pane's existing busy state
        /// untouched.
        /// </summary>
        void _doc_BusyStateChanged(object sender, EventArgs e)
        {
            if (_pane == null)
            {
                return;
            }

            if (((TelviLor)sender).BusyState == BusyStateEnum.Ready)
            {
                if (_paneBusySection != null)
                {
                    _paneBusySection.Dispose();
                    _paneBusySection = null;
                }
            }
            else
            {
                if (_paneBusySection == null && !_pane.Busy)
                {
                    _paneBusySection = new FenleVelPane.BusySection(_pane);
                }
            }
        }
        /// <summary>
        /// Only controls that implement IScalableControl receive the document's new forms style.
        /// Other controls keep their current style.
        /// </summary>
        void _formsStyleChanged(object sender, EventArgs e)
        {
            foreach (RenderInputLink link in _inputLinks)
            {
                IScalableControl ic = link.Control as IScalableControl;
                if (ic != null) ic.FormsStyle = _doc.FormsStyle;
            }
        }
        /// <summary>
        /// Scrolling and zooming change where pages sit in the client area. Input controls must
        /// therefore be moved, and those on pages that are no longer visible removed. The match is
        /// on property-name strings, so renaming those pane properties stops the updates.
        /// </summary>
        void _pane_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "PreviewScrollPosition" ||
                e.PropertyName == "ZoomFactor" ||
                e.PropertyName == "ZoomMode")
            {
                UpdateInputLinks();
            }
        }

        void _pagesClear(object sender, EventArgs e)
        {
            // Pages and links are emptied together, so no link is left pointing at a page index
            // that no longer exists.
            using (new DocumentChangingSection(this))
            {
                _pane.Pages.Clear();
                _inputLinks.Clear();
            }
        }

        System.Drawing.Drawing2D.SmoothingMode _getSmoothingMode()
        {
            // The compatibility flag selects Default smoothing; without it, pages render with
            // HighQuality.
            return _pane.CompatibilityOptions.DefaultSmoothingMode ? System.Drawing.Drawing2D.SmoothingMode.Default : System.Drawing.Drawing2D.SmoothingMode.HighQuality;
        }
        void _pageAddedHandler(object sender, PageEventArgs e)
        {
            using (new DocumentChangingSection(this))
            {
                // The entry is inserted at the document's own page index, so pane entries keep the
                // same order and indices as the document's pages.
                _pane.Pages.Insert(e.Page.Index, new PreviewPageC1Doc(_doc, e.Page.Index, this._getSmoothingMode()));
            }
        }

        void _pageChangedHandler(object sender, PageEventArgs e)
        {
            using (new DocumentChangingSection(this))
            {
                // The page's preview entry is replaced with a new one rather than updated. Links
                // are then rebuilt, because the page's input fragments may have changed.
                _pane.Pages[e.Page.Index] = new PreviewPageC1Doc(_doc, e.Page.Index, this._getSmoothingMode());
                UpdateInputLinks();
            }
        }

        void _pageDeletedHandler(object sender, PageEventArgs e)
        {
            using (new DocumentChangingSection(this))
            {
                // Links on the page are cleared while the index still refers to that page. Only
                // then is the pane entry removed and later indices shifted.
                _inputLinks.ClearOnPage(e.Page.Index);
                _pane.Pages.RemoveAt(e.Page.Index);
            }
        }

        void _longOperationHandler(object sender, LongOperationEventArgs e)
        {
            _pane.OnLongOperation(e.Complete, e.CanCancel);
        }
        #endregion

        #region DocumentHandlerBase
        public override object Document => _doc;
        public override PageSettings PageSettings
        {
            get
            {
                if (_doc == null || _doc.PageLayout == null || _doc.PageLayout.PageSettings == null)
                {
                    return null;
                }
                // The pane's printer settings are passed when a pane is attached, otherwise null.
                // Any missing document, layout or settings object makes the getter return null.
                return _doc.PageLayout.PageSettings.ToPageSettings(_doc, _pane == null ? null : _pane.PrinterSettings);
            }
            set
            {
                // The old settings are read through the getter before AssignFrom overwrites them,
                // so DocumentNeedsReflow can compare old with new. A reflow runs only if the
                // document is reflowable and that comparison calls for it.
                PageSettings originalSettings = PageSettings;
                _doc.PageLayout.PageSettings.AssignFrom(value);
                if (Reflowable && DocumentNeedsReflow(originalSettings))
                {
                    _doc.Reflow();
                }
            }
        }

        public override bool CanSetPageSettings
        {
            get
            {
                // Settings can be changed only while a document is attached and can be reflowed.
                return _doc != null ? Reflowable : false;
            }
        }
        public override void RefreshPreview()
        {
            // An empty document is reflowed instead of being listed page by page. Its pages then
            // reach the pane through PageAdded.
            if (_doc.Pages.Count == 0)
            {
                _doc.Reflow();
                return;
            }

            // A busy section is opened only when the pane is not already busy. With null, using
            // disposes nothing.
            using (_pane.Busy ? null : new FenleVelPane.BusySection(_pane))
            {
                try
                {
                    _pane.Pages.BeginChanges();
                    // Use _doc.Pages.Count, because it may change while refreshing (assigning page to C1Doc).
                    for (int i = 0; _doc != null && i < _doc.Pages.Count; i++)
                    {
                        _pane.Pages.Add(new PreviewPageC1Doc(_doc, i, this._getSmoothingMode()));
                        // Progress is index over count, for example 0.5 when the page at index 5
                        // of 10 is added.
                        _pane.OnLongOperation((double)i / _doc.Pages.Count, false);
                    }
                    _pane.Pages.EndChanges();
                }
                catch (Exception ex)
                {
                    _pane.HandleException(ex);
                }
            }
        }

        public override bool Reflowable
        {
            get
            {
                // A generate-document handler makes the document reflowable whatever the other
                // flags say. Otherwise it must be reflowable and not have user reflow disabled.
                return _doc == null ? false : (!_doc.DisableUserReflow && _doc.Reflowable) || _doc.HasGenerateDocumentHandler;
            }
        }

        public override void Reflow()
        {
            if (!Reflowable)
            {
                return;
            }

            using (new DocumentHandlerBase.DocumentChangingSection(this))
            {
                _doc.Reflow();
            }
        }

        /// <summary>
        /// Returns false with no change when reflow is not possible. The value is in pane pixels
        /// and is stored in inches by dividing by the pane DPI on that axis: left and right use
        /// DpiX, top and bottom use DpiY. For example, 192 pixels at 96 DPI becomes 2 inches. Any
        /// other marginIndex sets nothing, yet still reflows and returns true.
        /// </summary>
        public override bool SetPageMargin(MarginIndexEnum marginIndex, float value)
        {
            if (!Reflowable)
            {
                return false;
            }

            using (new DocumentHandlerBase.DocumentChangingSection(this))
            {
                switch (marginIndex)
                {
                    case MarginIndexEnum.Left:
                        _doc.PageLayout.PageSettings.LeftMargin = new Unit(value / _pane.DpiX, UnitTypeEnum.Inch);
                        break;
                    case MarginIndexEnum.Right:
                        _doc.PageLayout.PageSettings.RightMargin = new Unit(value / _pane.DpiX, UnitTypeEnum.Inch);
                        break;
                    case MarginIndexEnum.Top:
                        _doc.PageLayout.PageSettings.TopMargin = new Unit(value / _pane.DpiY, UnitTypeEnum.Inch);
                        break;
                    case MarginIndexEnum.Bottom:
                        _doc.PageLayout.PageSettings.BottomMargin = new Unit(value / _pane.DpiY, UnitTypeEnum.Inch);
                        break;
                }
                _doc.Reflow();
            }
            return true;
        }

        public override void GetPageLayout(int pageIdx,
            out SizeF pageSize, out RectangleF contentRectangle, out float headerHeight, out float footerHeight)
        {
            // Without a document, every output is empty or zero.
            if (_doc == null)
            {
                pageSize = Size.Empty;
                contentRectangle = RectangleF.Empty;
                headerHeight = footerHeight = 0;
            }
            else
            {
                ResolvedPage page = _doc.Pages[pageIdx].ResolvedPage;
                // Page size and content rectangle come out in pixels at the pane's DPI. The header
                // and footer heights below use only the vertical DPI.
                PrintingUtil.LayoutPage(page, UnitTypeEnum.Pixel, _pane.DpiX, _pane.DpiY, out pageSize, out contentRectangle);
                headerHeight = (float)_doc.FromRU(page.Header.Bounds.Height, UnitTypeEnum.Pixel, _pane.DpiY);
                footerHeight = (float)_doc.FromRU(page.Footer.Bounds.Height, UnitTypeEnum.Pixel, _pane.DpiY);
            }
        }

        public override Size GetPageMatrixSize()
        {
            if (_doc == null)
            {
                return Size.Empty;
            }

            // Only the layout the document specifies is computed here; any other pane layout is
            // left to the base.
            if (_pane.PageLayout != PageLayoutEnum.AsSpecifiedInDocument)
            {
                return base.GetPageMatrixSize();
            }

            Size sizeMatrix = new Size(0, 0);
            int currentY = -1;
            int currentX = 0;
            // A new row starts whenever a page's Y differs from the previous page's Y. Height
            // counts rows and width is the longest run in a row. For example, Y values 0,0,1,1,1
            // give 3 wide by 2 high, while 0,0,1,0 give three rows.
            foreach (C1Page page in _doc.Pages)
            {
                if (page.Y == currentY)
                {
                    currentX++;
                }
                else
                {
                    currentX = 1;
                    currentY = page.Y;
                    sizeMatrix.Height++;
                }
                sizeMatrix.Width = Math.Max(sizeMatrix.Width, currentX);
                // A page whose Y is not its row number, or whose X is not its position in the row,
                // clears _untamperedDoc for good.
                if ((_untamperedDoc && page.Y != sizeMatrix.Height - 1) || page.X != currentX - 1)
                {
                    _untamperedDoc = false;
                }
            }

            return sizeMatrix;
        }

        public override bool TestPageAtMatrixPos(FenleVelPane pane, Point page, Size matrix)
        {
            if (_doc == null)
            {
                return false;
            }

            // Pane layouts other than the document's own are tested by the base.
            if (pane.PageLayout != PageLayoutEnum.AsSpecifiedInDocument)
            {
                return base.TestPageAtMatrixPos(pane, page, matrix);
            }

            // Profiling shows that if document and page layouts are not tampered with, 
            // page index almost always coincides with X and Y indices
            if (_untamperedDoc)
            {
                // When every page's Y is its row number, each earlier row holds at least one page.
                // The first page of row r therefore has an index of at least r, so the scan can
                // start at page.Y.
                for (int pageIndex = page.Y; pageIndex < _doc.Pages.Count; pageIndex++)
                {
                    if (_doc.Pages[pageIndex].Y == page.Y && _doc.Pages[pageIndex].X == page.X)
                    {
                        return true;
                    }
                }
                return false;
            }

            // Rows and columns are counted as in GetPageMatrixSize, and the walk stops once it
            // passes the requested cell. For example, asking for row 1, column 2 with Y values
            // 0,0,5,5 ends at row 1, column 1 and returns false.
            int currentY = -1;
            int currentRow = -1;
            int currentX = -1;
            foreach (C1Page pageToTest in _doc.Pages)
            {
                if (pageToTest.Y == currentY)
                {
                    currentX++;
                }
                else
                {
                    currentX = 0;
                    currentY = pageToTest.Y;
                    currentRow++;
                }
                if (currentRow == page.Y)
                {
                    if (currentX == page.X)
                    {
                        return true;
                    }
                    else if (currentX > page.X)
                    {
                        return false;
                    }
                }
                else if (currentRow > page.Y)
                {
                    return false;
                }
            }
            return false;
        }

        public override bool ClientToDocument(Point pt, out int pageIdx, out PointD ptPage)
        {
            // The page index comes from the base unchanged; only the point is converted.
            if (!base.ClientToDocument(pt, out pageIdx, out ptPage))
            {
                return false;
            }

            // The base yields pixels at pane DPI; the document works in resolved units.
            ptPage = new PointD(_doc.ToRU(ptPage.X, UnitTypeEnum.Pixel, _pane.DpiX), _doc.ToRU(ptPage.Y, UnitTypeEnum.Pixel, _pane.DpiY));
            return true;
        }

        public override bool DocumentToClient(int pageIdx, PointD ptPage, out Point pt)
        {
            // This is the reverse of ClientToDocument: the page point becomes pane pixels before
            // the base maps it to client coordinates.
            return base.DocumentToClient(pageIdx, _doc.FromRU(ptPage, UnitTypeEnum.Pixel, _pane.DpiX, _pane.DpiY), out pt);
        }

        /// <summary>
        /// Unlike the other conversions here, this one uses the screen DPI rather than the pane's
        /// DPI, and it always reports success.
        /// </summary>
        public override bool GetDocumentLocationInfo(IDocumentLocation documentLocation, out int pageIndex, out RectangleF pageRect)
        {
            pageIndex = documentLocation.PageIndex;
            pageRect = _doc
                .FromRU(documentLocation.Location, UnitTypeEnum.Pixel, GraphicsUtils.ScreenDpiX, GraphicsUtils.ScreenDpiY)
                .ToRectangleF();
            return true;
        }

        public override C1AnchorInfo FindAnchor(string anchorName)
        {
            C1AnchorInfo info = _doc.FindAnchor(anchorName);
            if (info == null)
            {
                return null;
            }
            // The returned copy carries bounds in pane pixels, tagged as pixel units at DpiX,
            // rather than in document units.
            return new C1AnchorInfo(info.Anchor, new DocumentLocation(info.DocumentLocation.PageNo, info.DocumentLocation.PageIndex,
                _doc.FromRU(info.DocumentLocation.Bounds, UnitTypeEnum.Pixel, _pane.DpiX, _pane.DpiY),
                UnitTypeEnum.Pixel, _pane.DpiX));
        }

        public override C1HyperlinkInfoCollection GetPageHyperlinksMap(int pageIdx)
        {
            C1HyperlinkInfoCollection map = _doc.Pages[pageIdx].GetHyperlinks();
            if (map == null)
            {
                return null;
            }
            foreach (C1HyperlinkInfo info in map)
            {
                foreach (C1HyperlinkInfo.Area area in info.Areas)
                {
                    _doc.FromRU(area.Region, UnitTypeEnum.Pixel, _pane.DpiX, _pane.DpiY);
                }
            }
            return map;
        }

        /// <summary>
        /// VisitedDocumentStorageC1Doc reads a document back with Load, which pairs with the Save
        /// in SaveDocumentToStream.
        /// </summary>
        protected override Type GetVisitedDocumentStorageType()
        {
            return typeof(VisitedDocumentStorageC1Doc);
        }

        protected override void SaveDocumentToStream(System.IO.Stream stream)
        {
            _doc.Save(stream);
        }

        public override void BuildVisitedDocumentCaption(ref string documentCaption, ref bool hasAutoDocumentCaption)
        {
            // An empty title leaves both the caller's caption and the auto-caption flag as they
            // were.
            if (_doc.DocumentInfo.Title.Length > 0)
            {
                documentCaption = _doc.DocumentInfo.Title;
                hasAutoDocumentCaption = false;
            }
        }

        /// <summary>
        /// Clips the control rectangle to the page area in client coordinates. That area is the
        /// body bounds when the document clips pages, otherwise the full page. If the area cannot
        /// be mapped, rc is used unclipped.
        /// </summary>
        private void UpdateInputLink(RenderInputLink link, Rectangle rc)
        {
            RectangleD rectOnPageClippClient;
            if (_doc.ClipPage)
            {
                rectOnPageClippClient = link.Page.ResolvedPage.Body.Bounds;
            }
            else
            {
                rectOnPageClippClient = new RectangleD(0, 0, link.Page.ResolvedPage.FullWidth, link.Page.ResolvedPage.FullHeight);
            }

            Rectangle rc2 = Rectangle.Empty;
            if (DocumentToClient(link.PageIndex, rectOnPageClippClient, out rc2))
            {
                rc.Intersect(rc2);
            }

            link.InitControl(this._pane, rc);
        }
        private void UpdateInputLinks()
        {
            // Link changes run inside SuspendLayout and ResumeLayout, so the pane lays out once at
            // the end.
            _pane.SuspendLayout();
            // remove links from non-paintable pages
            for (int i = _inputLinks.Count - 1; i >= 0; i--)
            {
                RenderInputLink link = _inputLinks[i];
                int pageIndex = link.PageIndex;
                if (pageIndex != -1 && _pane.GetPageVisibility(pageIndex) > 0)
                {
                    Rectangle rc = Rectangle.Empty;
                    if (DocumentToClient(pageIndex, link.InnerBoundsOnPage, out rc))
                    {
                        UpdateInputLink(link, rc);
                    }
                    else
                    {
                        link.Dispose();
                        _inputLinks.RemoveAt(i);
                    }
                }
                else
                {
                    link.Dispose();
                    _inputLinks.RemoveAt(i);
                }
            }
            // add links for new input fragments
            for (int i = 0; i < _pane.Pages.Count; i++)
            {
                if (_pane.GetPageVisibility(i) > 0)
                {
                    foreach (RenderInputFragment frag in _doc.Pages[i].GetInputFragments(false))
                    {
                        Rectangle rc = Rectangle.Empty;
                        if (DocumentToClient(i, frag.InnerBoundsOnPage, out rc))
                        {
                            if (_inputLinks.IndexByFragment(frag) == -1)
                            {
                                RenderInputLink link = new RenderInputLink(frag);
                                UpdateInputLink(link, rc);
                                _inputLinks.Add(link);
                            }
                        }
                    }
                }
            }
            // Tab order is recomputed last, so it follows the final set of links.
            _inputLinks.UpdateTabIndex();
            _pane.ResumeLayout();
        }

        /// <summary>
        /// When the pane itself has focus there is no focused link, so Button mode falls back to
        /// the document's accept button. When focus is elsewhere, Enter is handled only if an input
        /// control holds it. Returns false when it takes no action.
        /// </summary>
        internal override bool ProcessEnter(ref Keys keyData)
        {
            RenderInputLink focusedLink = null;
            if (!_pane.Focused)
            {
                focusedLink = _inputLinks.FocusedLink;
                if (focusedLink == null) return false;
            }

            switch (_doc.FormsKeyActionEnter)
            {
                case FormsKeyActionEnterEnum.Tab:
                    // keyData is rewritten through ref, so the caller sees Enter turned into Tab.
                    keyData = Keys.Tab;
                    return ProcessTab(true);
                case FormsKeyActionEnterEnum.Button:
                    RenderInputButton button = null;
                    if (focusedLink != null)
                    {
                        // The focused page's accept button takes precedence over the document's.
                        button = focusedLink.Page.AcceptButton;
                    }
                    if (button == null)
                    {
                        button = _doc.AcceptButton;
                    }
                    if (button != null)
                    {
                        ExecuteAction(UserActionEnum.Click, button);
                        return true;
                    }
                    break;
            }
            return false;
        }

        private void GotoNextControl(bool forward)
        {
            if (_pane == null)
            {
                return;
            }

            C1PrintPreviewControl ppv = _pane.PrintPreviewControl;
            // The search starts from the print preview control if there is one, otherwise from the
            // pane. It selects among the parent's children with tab stops only, not nested, and
            // wrapping, so focus leaves the document.
            Control c = ppv != null ? (Control)ppv : (Control)_pane;
            if (c.Parent == null) return;
            c.Parent.SelectNextControl(c, forward, true, false, true); // find sibling with a tab index
        }

        /// <summary>
        /// Starts from the control that pane tab order picks next. At page or document boundaries
        /// the document's FormsKeyActionTab then overrides it. EndOfPage holds focus at the page
        /// edge. BeginningOfNextPage moves from the page's last fragment to the same page's first,
        /// and back. Control leaves the pane at a page edge. Document crosses pages but stops at
        /// the document's ends. WrapOfDocuments also wraps from the document's last fragment to its
        /// first. DocumentThenControl leaves the pane only at the document's ends. Returns false
        /// when no fragment has focus or none is chosen.
        /// </summary>
        internal override bool ProcessTab(bool forward)
        {
            RenderInputFragment focus = _inputLinks.FocusedFragment;
            if (focus == null)
            {
                return false;
            }
            RenderInputFragment firstInPage = _doc.FindInputFragment(focus.PageIndex, true);
            RenderInputFragment lastInPage = _doc.FindInputFragment(focus.PageIndex, false);
            RenderInputFragment firstInDoc = _doc.FindInputFragment(0, true);
            RenderInputFragment lastInDoc = _doc.FindInputFragment(_doc.Pages.Count - 1, false);
            RenderInputFragment setFocus = null;
            // First, try Tab key direction
            Control nextControl = _pane.GetNextControl(_inputLinks.FocusedLink.Control, forward);
            if (nextControl != null)
            {
                RenderInputLink nextLink = _inputLinks.FindByControl(nextControl);
                if (nextLink != null)
                {
                    setFocus = nextLink.Fragment;
                }
            }
            switch (_doc.FormsKeyActionTab)
            {
                case FormsKeyActionTabEnum.EndOfPage:
                    if (!forward && focus == firstInPage) setFocus = focus;
                    else if (forward && focus == lastInPage) setFocus = focus;
                    break;
                case FormsKeyActionTabEnum.BeginningOfNextPage:
                    if (forward && focus == lastInPage) setFocus = firstInPage;
                    else if (!forward && focus == firstInPage) setFocus = lastInPage;
                    break;
                case FormsKeyActionTabEnum.Control:
                    if ((forward && focus == lastInPage) || (!forward && focus == firstInPage))
                    {
                        GotoNextControl(forward);
                        return true;
                    }
                    break;
                case FormsKeyActionTabEnum.Document:
                    if (forward && focus == lastInDoc) setFocus = focus;
                    else if (!forward && focus == firstInDoc) setFocus = focus;
                    else
                    {
                        if (forward && focus == lastInPage) setFocus = _doc.FindInputFragment(focus.PageIndex + 1, true);
                        else if (!forward && focus == firstInPage) setFocus = _doc.FindInputFragment(focus.PageIndex - 1, false);
                    }
                    break;
                case FormsKeyActionTabEnum.WrapOfDocuments:
                    if (forward)
                    {
                        if (focus == lastInDoc) setFocus = firstInDoc;
                        else if (focus == lastInPage) setFocus = _doc.FindInputFragment(focus.PageIndex + 1, true);
                    }
                    else
                    {
                        if (focus == firstInDoc) setFocus = lastInDoc;
                        else if (focus == firstInPage) setFocus = _doc.FindInputFragment(focus.PageIndex - 1, false);
                    }
                    break;
                case FormsKeyActionTabEnum.DocumentThenControl:
                    if ((forward && focus == lastInDoc) || (!forward && focus == firstInDoc))
                    {
                        GotoNextControl(forward);
                        return true;
                    }
                    else if (forward && focus != lastInDoc && focus == lastInPage) setFocus = _doc.FindInputFragment(focus.PageIndex + 1, true);
                    else if (!forward && focus != firstInDoc && focus == firstInPage) setFocus = _doc.FindInputFragment(focus.PageIndex - 1, false);
                    break;
            }

            if (setFocus != null)
            {
                SetFocus(setFocus);
                return true;
            }
            else return false;
        }

        public void SetFocus(RenderInputFragment inputFragment)
        {
            // Fragments belonging to another document are ignored.
            if (inputFragment == null || inputFragment.Document != this._doc)
            {
                return;
            }
            int pageIndex = inputFragment.PageIndex;
            // A hidden page is made the start page first. Links exist only for visible pages, so
            // the fragment's control can be found only after that.
            if (_pane.GetPageVisibility(pageIndex) <= 0)
            {
                _pane.StartPageIdx = pageIndex;
            }

            Rectangle rc = Rectangle.Empty;
            if (DocumentToClient(pageIndex, inputFragment.InnerBoundsOnPage, out rc))
            {
                _pane.MakeClientVisible(rc);
                RenderInputLink link = _inputLinks.FindByFragment(inputFragment);
                if (link != null)
                {
                    link.Control.Focus();
                }
            }
        }

        /// <summary>
        /// Each input action bound to this user action that has a handler is announced to the pane,
        /// which can cancel it; otherwise its handler runs. done is set even when an action is
        /// cancelled. If nothing matched, the pane is still notified once with a null action, so
        /// the user action is always reported.
        /// </summary>
        public void ExecuteAction(UserActionEnum userAction, RenderInputBase ro)
        {
            bool cancel;
            bool done = false;
            if (ro.HasInputActions)
            {
                foreach (InputAction action in ro.InputActions)
                {
                    if (action.UserAction == userAction && action.ActionHandler != null)
                    {
                        done = true;
                        _pane.OnFormsUserAction(ro, userAction, action, out cancel);
                        if (!cancel)
                        {
                            _pane.DoDocumentAction(action.ActionHandler);
                        }
                    }
                }
            }
            if (!done)
            {
                _pane.OnFormsUserAction(ro, userAction, null, out cancel);
            }
        }
        #endregion

        #region ICollectionOwner Members

        /// <summary>
        /// Changes to the link collection need no reaction here; all eight owner callbacks are
        /// empty.
        /// </summary>
        void ICollectionOwner.OnClear(object sender)
        {
        }

        void ICollectionOwner.OnClearComplete(object sender)
        {
        }

        void ICollectionOwner.OnInsert(object sender, int index, object item)
        {
        }

        void ICollectionOwner.OnInsertComplete(object sender, int index, object item)
        {
        }

        void ICollectionOwner.OnRemove(object sender, int index, object item)
        {
        }

        void ICollectionOwner.OnRemoveComplete(object sender, int index, object item)
        {
        }

        void ICollectionOwner.OnSet(object sender, int index, object oldValue, object newValue)
        {
        }

        void ICollectionOwner.OnSetComplete(object sender, int index, object oldValue, object newValue)
        {
        }

        #endregion

        /// <summary>
        /// Pairs a queued user action with the input object it targets, until ExecuteActions passes
        /// both to ExecuteAction.
        /// </summary>
        internal struct UserAction
        {
            public UserActionEnum Action;
            public RenderInputBase RenderInput;
            public UserAction(UserActionEnum action, RenderInputBase renderInput)
            {
                this.Action = action;
                this.RenderInput = renderInput;
            }
        }
    }
}
