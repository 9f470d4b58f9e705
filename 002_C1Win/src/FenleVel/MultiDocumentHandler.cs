using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using C1.FenleVel;
using System.Drawing.Printing;
using System.IO;

namespace C1.Win.FenleVel
{
    /// <summary>
    /// Document handler that uses C1MultiDocument as data source.
    /// </summary>
    class DocumentHandlerMultiDoc : DocumentHandlerBase
    {
      	/// <summary>
      	/// Set in the constructor and set to null in Disposing; most members below read it without
      	/// a null check, so they are only valid between those two points.
      	/// </summary>
      	private C1MultiDocument _doc;
        private PageSettings _pageSettings;
        /// <summary>
        /// Non-null only while this handler holds the pane in its busy state; DocBusyStateChanged
        /// creates and disposes it.
        /// </summary>
        private FenleVelPane.BusySection _paneBusySection;

        /// <summary>
        /// Initializes a new instance of the <see cref="DocumentHandlerMultiDoc"/> class.
        /// </summary>
        /// <param name="pane">Preview pane to connect to.</param>
        /// <param name="doc">C1MultiDocument to use as data source.</param>
        public DocumentHandlerMultiDoc(FenleVelPane pane, C1MultiDocument doc)
            : base(pane)
        {
	        _doc = doc;

            // Every subscription made here must be undone in Disposing, otherwise the document
            // keeps this handler and the pane alive after disconnection.
            _doc.BusyStateChanged += DocBusyStateChanged;
	        _doc.PagesAdded += DocPagesAdded;
	        _doc.PagesChanged += DocPagesChanged;
	        _doc.PagesClear += DocPagesClear;

            // Virtual, so a derived class chooses whether progress is reported; Disposing checks
            // the same flag so subscribe and unsubscribe stay paired.
            if (HandleLongOperation)
            {
                _doc.LongOperation += DocLongOperation;
            }
        }

        /// <summary>
        /// CompatibilityOptions.DefaultSmoothingMode set to true selects Default; otherwise pages
        /// render with HighQuality.
        /// </summary>
        private SmoothingMode GetSmoothingMode()
        {
            return _pane.CompatibilityOptions.DefaultSmoothingMode
                ? SmoothingMode.Default
                : SmoothingMode.HighQuality;
        }

        private void DocBusyStateChanged(object sender, EventArgs e)
        {
	        if ( _pane == null )
		        return;

	        // Any state other than NotBusy counts as busy, so moving between two busy states opens
	        // no second section.
	        if (((C1MultiDocument) sender).BusyState != BusyStateEnum.NotBusy)
	        {
		        // A section is opened only when none is held and the pane is not already busy, so
		        // a busy state set by someone else is not taken over and is not ended here.
		        if ( _paneBusySection== null && !_pane.Busy)
			        _paneBusySection = new FenleVelPane.BusySection(_pane);
	        }
	        else if ( _paneBusySection != null )
	        {
		        // Disposing the section ends the pane's busy state; the field is cleared so the
		        // next busy transition can open a new section.
		        _paneBusySection.Dispose();
		        _paneBusySection = null;
	        }
        }
	    /// <summary>
	    /// Inserts e.PageCount pages starting at e.FirstPageIndex, shifting later pane pages up.
	    /// For FirstPageIndex 5 and PageCount 3, pages go in at 5, 6 and 7. Pane indices must match
	    /// document indices, so FirstPageIndex must not exceed the current pane page count.
	    /// </summary>
	    private void DocPagesAdded( object sender, PagesEventArgs e)
        {
	        // The changing section groups the whole batch into one document change instead of one
	        // per page.
	        using (new DocumentChangingSection(this))
	        {
		        for (int i = 0; i < e.PageCount; i++)
			        _pane.Pages.Insert(i + e.FirstPageIndex,
				        new PreviewPageMultiDoc(_doc, i + e.FirstPageIndex, GetSmoothingMode(), _pane.DpiX, _pane.DpiY));
	        }
        }
	    /// <summary>
	    /// Replaces pages in place, so the pane already has to hold every index from FirstPageIndex
	    /// to FirstPageIndex + PageCount - 1; otherwise the indexer throws.
	    /// </summary>
	    private void DocPagesChanged( object sender, PagesEventArgs e)
        {
	        using (new DocumentChangingSection(this))
	        {
		        for (int i = 0; i < e.PageCount; i++)
			        _pane.Pages[i + e.FirstPageIndex] =
				        new PreviewPageMultiDoc(_doc, i + e.FirstPageIndex, GetSmoothingMode(), _pane.DpiX, _pane.DpiY);
	        }
        }
	    /// <summary>
	    /// Clearing here keeps the pane empty while the document regenerates; its pages come back
	    /// through DocPagesAdded.
	    /// </summary>
	    private void DocPagesClear( object sender, EventArgs e)
        {
	        using (new DocumentChangingSection(this))
	        {
		        _pane.Pages.Clear();
	        }
        }
        private void DocLongOperation(object sender, LongOperationEventArgs e)
        {
	        // The event can arrive after the pane is gone, so it is ignored without a pane.
	        if ( _pane != null )
		        _pane.OnLongOperation(e.Complete, e.CanCancel);
        }

        /// <summary>
        /// Gets called when disconnected from previe pane.
        /// </summary>
        protected override void Disposing()
        {
	        // Null once disposed, so a second call does nothing.
	        if ( _doc != null )
	        {
                _doc.BusyStateChanged -= DocBusyStateChanged;
		        _doc.PagesAdded -= DocPagesAdded;
		        _doc.PagesChanged -= DocPagesChanged;
		        _doc.PagesClear -= DocPagesClear;
                if (HandleLongOperation)
                {
                    _doc.LongOperation -= DocLongOperation;
                }
		        _doc = null;
	        }

            // Runs last so the document can no longer raise events against a pane the base is
            // disconnecting.
            base.Disposing();
        }

        /// <summary>
        /// Overriden. Returns the type of document storage to use in the VisitedDocument
        /// collection.
        /// </summary>
        /// <remarks>
        /// This method should return the type derived from VisitedDocumentStorage.
        /// </remarks>
        protected override Type GetVisitedDocumentStorageType()
        {
            return typeof(VisitedDocumentStorageMultiDoc);
        }

        /// <summary>
        /// Overriden. Writes the current document to the specified stream.
        /// </summary>
        protected override void SaveDocumentToStream(Stream stream)
        {
            _doc.Save(stream);
        }

        /// <summary>
        /// Is needed for showing long operation information.
        /// </summary>
        protected virtual bool HandleLongOperation
        {
            get { return true; }
        }

        /// <summary>
        /// Overriden. Gets the page number.
        /// </summary>
        /// <remarks>
        /// We should override this method because form-generated documents can have pages
        /// with arbitrary numbers.
        /// </remarks>
        public override int GetPageNo(int pageIdx)
        {
            // An index outside the pane, or a page of another type, gives 0 rather than throwing.
            if (pageIdx < 0 || pageIdx >= _pane.Pages.Count)
                return 0;
	        PreviewPageMultiDoc page = _pane.Pages[pageIdx] as PreviewPageMultiDoc;
            if (page == null)
                return 0;
            // PageNo comes from the document and can differ from pageIdx + 1, so it is read from
            // the page and not computed.
            return page.PageNo;
        }

        /// <summary>
        /// Overriden. Clears the preview control and copies all the pages from the current document again.
        /// </summary>
        public override void RefreshPreview()
        {
	        // An empty document is generated rather than copied; the generated pages are expected
	        // to arrive through DocPagesAdded, so the loop below is skipped.
	        if (_doc.PageCount == 0)
	        {
		        _doc.Generate();
		        return;
	        }

	        // BeginChanges and EndChanges bracket the additions so the pane updates once. An
	        // exception inside the loop leaves EndChanges uncalled.
	        _pane.Pages.BeginChanges();
	        for (int i = 0; i < _doc.PageCount; i++)
            {
                _pane.Pages.Add(new PreviewPageMultiDoc(_doc, i, GetSmoothingMode(), _pane.DpiX, _pane.DpiY));
		        // Progress is i / PageCount before each page is added: with 4 pages it reports 0,
		        // 0.25, 0.5 and 0.75, never 1.0. The operation cannot be cancelled.
		        _pane.OnLongOperation( (double) i / _doc.PageCount, false);
            }
	        _pane.Pages.EndChanges();
        }

        /// <summary>
        /// Overriden. Re-generates the document with the new layout options.
        /// </summary>
        public override void Reflow()
        {
        }

        /// <summary>
        /// Overriden. Sets page margin from point that is given in the ruler.
        /// </summary>
        public override bool SetPageMargin(MarginIndexEnum marginIndex, float value)
        {
            // Margins cannot be changed here; false reports that nothing was applied.
            return false;
        }

        /// <summary>
        /// Overriden. Gets the layout of the given page.
        /// </summary>
        public override void GetPageLayout(int pageIdx, out SizeF pageSize, out RectangleF contentRectangle,
            out float headerHeight, out float footerHeight)
        {
	        // With no pane, or a page that is not a multi-document page, all outputs are zero or
	        // empty. An index out of range still throws from the indexer.
	        PreviewPageMultiDoc page = null;
            if (_pane != null)
		        page = _pane.Pages[pageIdx] as PreviewPageMultiDoc;
            if (page == null)
            {
                pageSize = Size.Empty;
                contentRectangle = RectangleF.Empty;
                headerHeight = footerHeight = 0;
            }
            else
            {
                pageSize = page.PageSize;
                contentRectangle = page.ContentRectangle;
                headerHeight = page.HeaderHeight;
                footerHeight = page.FooterHeight;
            }
        }

        /// <summary>
        /// Gets C1HyperlinkInfoCollection for the specified page in its natural coordinates.
        /// </summary>
        public override C1HyperlinkInfoCollection GetPageHyperlinksMap(int pageIndex)
        {
            // Hyperlinks are asked for at the pane's resolution, so their rectangles are already
            // in pane pixels.
            return _doc.GetPageHyperlinks(pageIndex, _pane.DpiX, _pane.DpiY);
        }

        /// <summary>
        /// Gets DocumentPoint of the given anchor that belongs to one of the document pages.
        /// </summary>
        public override C1AnchorInfo FindAnchor(string anchorName)
        {
            // The anchor's bounds are converted from the document's units and DPI into pixels at
            // the pane's DPI. X and Width use DpiX, Y and Height use DpiY. The result records DpiX
            // as its single DPI.
            C1AnchorInfo ai = _doc.FindAnchor(anchorName);
            if (ai == null)
                return null;
            // Example: a bound of 1 inch at a pane DpiX of 96 becomes 96 pixels.
            return new C1AnchorInfo(ai.Anchor, new DocumentLocation(ai.DocumentLocation.PageNo, ai.DocumentLocation.PageIndex,
                new RectangleD(
                    Utils.ConvertUnits(ai.DocumentLocation.Bounds.X, ai.DocumentLocation.Units, UnitTypeEnum.Pixel, ai.DocumentLocation.Dpi, _pane.DpiX),
                    Utils.ConvertUnits(ai.DocumentLocation.Bounds.Y, ai.DocumentLocation.Units, UnitTypeEnum.Pixel, ai.DocumentLocation.Dpi, _pane.DpiY),
                    Utils.ConvertUnits(ai.DocumentLocation.Bounds.Width, ai.DocumentLocation.Units, UnitTypeEnum.Pixel, ai.DocumentLocation.Dpi, _pane.DpiX),
                    Utils.ConvertUnits(ai.DocumentLocation.Bounds.Height, ai.DocumentLocation.Units, UnitTypeEnum.Pixel, ai.DocumentLocation.Dpi, _pane.DpiY)),
                UnitTypeEnum.Pixel, _pane.DpiX));
        }

        /// <summary>
        /// For the given document location gets the document location information.
        /// </summary>
        public override bool GetDocumentLocationInfo(IDocumentLocation documentLocation, out int pageIndex, out RectangleF pageRect)
        {
            // Always reports success. The page index is passed through unchanged; only the
            // rectangle is converted into pane pixels.
            pageIndex = documentLocation.PageIndex;
            RectangleD rc = new RectangleD(
                Utils.ConvertUnits(documentLocation.Location.X, documentLocation.LocationUnit, UnitTypeEnum.Pixel, documentLocation.LocationDpi, _pane.DpiX),
                Utils.ConvertUnits(documentLocation.Location.Y, documentLocation.LocationUnit, UnitTypeEnum.Pixel, documentLocation.LocationDpi, _pane.DpiY),
                Utils.ConvertUnits(documentLocation.Location.Width, documentLocation.LocationUnit, UnitTypeEnum.Pixel, documentLocation.LocationDpi, _pane.DpiX),
                Utils.ConvertUnits(documentLocation.Location.Height, documentLocation.LocationUnit, UnitTypeEnum.Pixel, documentLocation.LocationDpi, _pane.DpiY));
            pageRect = rc.ToRectangleF();
            return true;
        }

        /// <summary>
        /// Gets the underlying document object.
        /// </summary>
        public override object Document
        {
            get { return _doc; }
        }

        /// <summary>
        /// Gets the page settings for the printing.
        /// </summary>
        public override PageSettings PageSettings
        {
            get
            {
	            // Computed once from the first document item and cached. Later printer or document
	            // changes are not seen through this property.
	            if (_pageSettings != null)
		            return _pageSettings;

	            // With no first item there are no page settings, and null is returned without
	            // caching, so the next call tries again.
	            if (_doc == null || _doc.Items.Count <= 0)
		            return null;
	            // GetDocument returns a new TelviLor that this code disposes, so only the
	            // converted PageSettings may outlive this block.
	            using (TelviLor doc = (TelviLor) _doc.Items[0].GetDocument())
		            return _pageSettings = doc.PageLayout.PageSettings.ToPageSettings(doc,
			            _pane == null ? null : _pane.PrinterSettings);
            }
            // Writes are ignored; CanSetPageSettings reports false.
            set 
            {
                // no changes
            }
        }
        /// <summary>
        /// Gets a value indicating whether the underlying document enables the
        /// feature of changing the page settings on the fly.
        /// </summary>
        public override bool CanSetPageSettings
        {
            get { return false; }
        }

        /// <summary>
        /// Gets a value indicating whether the underlying document can
        /// be reflown after the page settings were changed.
        /// </summary>
        public override bool Reflowable
        {
            get { return false; }
        }
    }

    /// <summary>
    /// Document storage that keeps C1MultiDocument for caching the visited documents.
    /// </summary>
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    public class VisitedDocumentStorageMultiDoc : VisitedDocumentStorage
    {
        /// <summary>
        /// Gets called when a document should be loaded from a stream.
        /// </summary>
        protected override object CreateDocument(Stream stream)
        {
            // Storage for visited documents: each one is rebuilt from the stream that
            // SaveDocumentToStream wrote.
            C1MultiDocument doc = FenleVelPane.NewC1MultiDocument();
            doc.Load(stream);
            return doc;
        }
    }
}
