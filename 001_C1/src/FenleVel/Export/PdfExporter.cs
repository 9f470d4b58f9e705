using System;
using System.Collections.Generic;
using System.Collections;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Resources;
using System.Drawing.Imaging;
using C1.FenleVel.Localization;
using C1.TorveRex;
using Strings = C1.FenleVel.Localization.Strings;

namespace C1.FenleVel.Export
{
    /// <summary>
    /// Specifies PDF viewer preferences to use when exporting document to PDF format.
    /// </summary>
    public class PdfViewerPreferences : ICloneable
    {
        internal const PageLayoutEnum c_DefPageLayout = PageLayoutEnum.ViewerDefault;
        internal const PageModeEnum c_DefPageMode = PageModeEnum.Automatic;
        internal const bool c_DefHideToolbar = false;
        internal const bool c_DefHideMenubar = false;
        internal const bool c_DefFitWindow = false;
        internal const bool c_DefCenterWindow = false;

        private PageLayoutEnum _pageLayout;
        private PageModeEnum _pageMode;
        private bool _hideToolbar;
        private bool _hideMenubar;
        private bool _fitWindow;
        private bool _centerWindow;

        #region object model
        /// <summary>
        /// Initializes a new instance of the <see cref="PdfViewerPreferences"/> class.
        /// </summary>
        public PdfViewerPreferences()
        {
        }

        /// <summary>
        /// Pushes every preference onto the PDF document's own preferences object, overwriting all
        /// six values.
        /// </summary>
        internal void CopyTo(C1.TorveRex.PdfViewerPreferences dest)
        {
            // The enums are converted by numeric value, so each member here must have the same
            // value as its counterpart in TorveRex.
            dest.PageLayout = (C1.TorveRex.PageLayoutEnum)_pageLayout;
            dest.PageMode = (C1.TorveRex.PageModeEnum)_pageMode;
            dest.HideToolBar = _hideToolbar;
            dest.HideMenuBar = _hideMenubar;
            dest.FitWindow = _fitWindow;
            dest.CenterWindow = _centerWindow;
        }

        /// <summary>
        /// Creates and returns value clone of this <see cref="PdfViewerPreferences"/>.
        /// </summary>
        /// <returns>
        /// A new <see cref="PdfViewerPreferences"/> that is a copy of the current instance.
        /// </returns>
        public PdfViewerPreferences Clone()
        {
            var res = new PdfViewerPreferences();

            res.AssignFrom(this);

            return res;
        }

        /// <summary>
        /// Copies viewer preferences from the source viewer preferences into the current one.
        /// </summary>
        /// <param name="source">Viewer preferences in which to create profile</param>
        public void AssignFrom(PdfViewerPreferences source)
        {
            this._pageLayout = source._pageLayout;
            this._pageMode = source._pageMode;
            this._hideToolbar = source._hideToolbar;
            this._hideMenubar = source._hideMenubar;
            this._fitWindow = source._fitWindow;
            this._centerWindow = source._centerWindow;
        }
        #endregion object model

        #region object model
        /// <summary>
        /// Gets or sets a value indicating the mode in which to display the document.
        /// </summary>
        public PageModeEnum PageMode
        {
            get { return _pageMode; }
            set { _pageMode = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating the layout of the pages in a document.
        /// </summary>
        public PageLayoutEnum PageLayout
        {
            get { return _pageLayout; }
            set { _pageLayout = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the conforming reader's tool bars
        /// should be hidden when the document is active.
        /// </summary>
        public bool HideToolBar
        {
            get { return _hideToolbar; }
            set { _hideToolbar = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the conforming reader's menu bar
        /// should be hidden when the document is active.
        /// </summary>
        public bool HideMenuBar
        {
            get { return _hideMenubar; }
            set { _hideMenubar = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the document's window should
        /// resize its window so that a page is at the zoom factor.
        /// </summary>
        public bool FitWindow
        {
            get { return _fitWindow; }
            set { _fitWindow = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the document's window should be
        /// centered on the screen when the document is active.
        /// </summary>
        public bool CenterWindow
        {
            get { return _centerWindow; }
            set { _centerWindow = value; }
        }
        #endregion object model

        object ICloneable.Clone()
        {
            return this.Clone();
        }
    }

    /// <summary>
    /// Allows exporting various document types to PDF format.
    /// </summary>
    public class PdfExporter : PagesExporter
    {
        bool _formFields = true;
        bool _useCompression = true;
        bool _embedTrueTypeFonts = true;
        /// <summary>
        /// Gets or sets a value indicating whether PDF compression is used. Default value is <c>true</c>.
        /// </summary>
        public bool UseCompression
        {
            get { return _useCompression; }
            set { _useCompression = value; }
        }
        /// <summary>
        /// Gets or sets a value indicating if generated PDF file should be PDF/A-2b compliant
        /// (for details on PDF/A standard see http://tools.ietf.org/html/rfc3778). Default value is <c>false</c>.
        /// </summary>
        public bool PdfACompatible
        {
            get { return _pdfA2b; }
            set { _pdfA2b = value; }
        }
        /// <summary>
        /// Gets or sets a value indicating throw which method text will be rendered.
        /// If <c>true</c>, then TrueType fonts that are used in text will be embedded in PDF file.
        /// Otherwise same fonts that are used in text will be referred by name. Default value is <c>true</c>.
        /// </summary>
        public bool EmbedTrueTypeFonts
        {
            get { return _embedTrueTypeFonts; }
            set { _embedTrueTypeFonts = value; }
        }
        /// <summary>
        /// Gets or sets a value indicating if document should contain form fields (when <paramref name="Document"/> contains some) or not.
        /// </summary>
        public bool FormFields
        {
            get { return _formFields; }
            set {_formFields = value; }
        }

        PdfSecurity _security = new PdfSecurity();
        PdfViewerPreferences _viewerPreferences = new PdfViewerPreferences();
        private bool _pdfA2b;
        private Type _pdfViewerPreferencesFormClass;
        private TorveRexDocument _torveRexDoc;
        private int _pageNo;
        private TelviLor.UniqueFonts _fonts;
        private float _metafileHorizontalResolution;
        private float _metafileVerticalResolution;
        private C1MetafileInfo _metafileInfo;
        private Stack<PdfExportUtils.PendingHyperlink> _pendingLinks;
        private List<C1.TorveRex.PdfPushButton.Action> _pendingPdfPushButtonActions;

        /// <summary>
        /// Gets an object specifying protection of generated PDF document options.
        /// </summary>
        public PdfSecurity Security { get { return _security; } }
        /// <summary>
        /// Gets an object specifying PDF viewer preferences to use when exporting document to PDF format.  
        /// </summary>
        public PdfViewerPreferences ViewerPreferences { get { return _viewerPreferences; } }

        /// <summary>
        /// Gets or sets a <see cref="Type"/> of a custom <see cref="PdfViewerPreferencesForm"/> form
        /// that is used by the <see cref="PdfExporter"/> to request 
        /// and edit <see cref="PdfViewerPreferences"/>. Default value is <c>null</c>.
        /// </summary>
        public Type PdfViewerPreferencesFormClass
        {
            get { return _pdfViewerPreferencesFormClass; }
            set
            {
                // Null is accepted and clears the custom form. Any other type must derive from
                // PdfViewerPreferencesForm, or an exception is thrown and the old value is kept.
                if (value != null && !typeof(PdfViewerPreferencesForm).IsAssignableFrom(value))
                    throw new Exception(string.Format(Strings.InvalidClass, value, typeof(PdfViewerPreferencesForm)));
                _pdfViewerPreferencesFormClass = value;
            }
        }

        /// <summary>
        /// For a print document this is its page count. Otherwise it counts only the Metafile items
        /// in an enumerable document, giving 0 when the document is not enumerable. It is
        /// recomputed on every call.
        /// </summary>
        private int PageCount
        {
            get
            {
                if (Utils.IsTelviLor(Document))
                    return Utils.AsTelviLor(Document).Pages.Count;
                int count = 0;
                IEnumerable gen = Document as IEnumerable;
                if (gen != null)
                    foreach (var o in gen)
                        if (o is Metafile)
                            count++;
                return count;
            }
        }

        /// <summary>
        /// Writes bookmarks for the outline tree, recursing into children with level + 1; the top
        /// level is 1. Each caption gets the zero-based index of the page it lands on in the
        /// output, with the Y offset in points.
        /// </summary>
        private void AddOutlines(OutlineNodeCollection nodes, int level)
        {
            // Outlines are skipped entirely for a page list, or for a page range that does not
            // start at page 1.
            if (Range != null)
                switch (Range.Type)
                {
                    case OutputRangeTypeEnum.PageList:
                        return;
                    case OutputRangeTypeEnum.PageRange:
                        if (Range.FromPage != 1)
                            return;
                        break;
                }

            var document = Utils.AsTelviLor(Document);
            C1MultiDocument multiDoc = document == null ? Document as C1MultiDocument : null;

            foreach (OutlineNode node in nodes)
            {
                if (node.LinkTarget != null)
                {
                    DocumentLocation loc;
                    if (document != null)
                        loc = node.LinkTarget.GetDocumentLocation(-1, document);
                    else
                        loc = node.LinkTarget.GetDocumentLocation(-1, multiDoc);
                    // Nodes with no target, or whose target is not on any page (PageIndex < 0),
                    // are skipped, but their children are still visited.
                    if (loc != null && loc.PageIndex >= 0)
                    {
                        float y;
                        // The Y offset comes from the target bounds. Without a print document and
                        // with no units, it falls back to 0, the top of the page.
                        if (document != null)
                            y = (float)document.ConvertUnit(loc.Bounds.Y, loc.Units, UnitTypeEnum.Point, 0);
                        else if (loc.Units == UnitTypeEnum.Default)
                            y = 0f;
                        else
                            y = (float)Utils.ConvertUnits(loc.Bounds.Y, loc.Units, UnitTypeEnum.Point, loc.Dpi, 0);
                        // Maps the source page index to its position in the output. Nodes whose
                        // page is not in the range are dropped, but their children are still
                        // visited.
                        int pageNo = (loc.PageIndex);
                        if (Range != null)
                        {
                            bool found = false;
                            switch (Range.Type)
                            {
                                case OutputRangeTypeEnum.All:
                                    // Inverted output reverses page order. With 10 pages, index 2
                                    // becomes 10 - 2 - 1 = 7.
                                    if (Range.Inverted)
                                        pageNo = (document != null ? document.Pages.Count : multiDoc.PageCount) - pageNo - 1;
                                    found = true;
                                    break;
                                case OutputRangeTypeEnum.PageList:
                                    for (int i = 0; i < Range.PageNumbers.Length; i++)
                                        if (pageNo == Range.PageNumbers[i])
                                        {
                                            // The position in the list becomes the output page.
                                            // With 4 listed pages, a match at i = 1 gives 1, or 4
                                            // - 1 - 1 = 2 when inverted.
                                            pageNo = Range.Inverted ? Range.PageNumbers.Length - i - 1 : i;
                                            found = true;
                                            break;
                                        }
                                    break;
                                case OutputRangeTypeEnum.PageRange:
                                    if (pageNo >= Range.FromPage - 1 && pageNo <= Range.ToPage - 1)
                                    {
                                        // Rebases the index to the start of the range. With
                                        // FromPage 1 and ToPage 5, index 1 stays 1, or becomes 5 -
                                        // 1 - 1 = 3 when inverted.
                                        pageNo = pageNo - Range.FromPage + 1;
                                        if (Range.Inverted)
                                            pageNo = Range.ToPage - Range.FromPage - pageNo;
                                        found = true;
                                    }
                                    break;
                            }
                            if (!found)
                                continue;
                        }

                        // Clamps to pages that actually exist in the PDF, so AddBookmark always
                        // gets a valid index, even when the output has fewer pages than the
                        // source.
                        pageNo = Math.Max(0, Math.Min(pageNo, _torveRexDoc.Pages.Count - 1));
                        _torveRexDoc.AddBookmark(node.Caption, level, pageNo, y);
                    }
                }
                if (node.HasChildren)
                    AddOutlines(node.Children, level + 1);
            }
        }

        /// <summary>
        /// Called for each record while a metafile is drawn: it collects links, form fields and
        /// fonts from the document's comments and the records they cover. The current page and
        /// resolution come from the fields set in ProcessPage. It returns false, so every record
        /// still goes on to its handler and is drawn.
        /// </summary>
        private bool PdfCallback(C1.TorveRex.TorveRexDocument doc, C1.TorveRex.PdfMetafileConverter meta, EmfPlusRecordType recordType, int flags, BinaryReader br)
        {
            PdfExportUtils.PdfExportProcessGdiComment(
                doc,
                meta,
                recordType,
                flags,
                br,
                this._formFields,
                this._metafileHorizontalResolution,
                this._metafileVerticalResolution,
                this._metafileInfo,
                Utils.AsTelviLor(this.Document),
                this._security.AllowCopyContent,
                this.PageCount,
                this._pageNo,
                ref this._pendingLinks,
                ref this._pendingPdfPushButtonActions,
                ref this._fonts
            );

            return false;
        }

        /// <summary>
        /// Setups additional parameters before exporting document pages.
        /// </summary>
        /// <param name="pdp">Page drawing parameters.</param>
        protected override void PreparePageDrawParams(ref PageDrawParams pdp)
        {
            base.PreparePageDrawParams(ref pdp);
            // The GDI-lines setting is applied only to print documents. Other documents keep the
            // base class parameters.
            var doc = Utils.AsTelviLor(Document);
            if (doc != null)
                pdp.UseGdiToDrawLinesWhenPossible = doc.CompatibilityOptions.UseGdiLinesInPdfExport;
        }

        /// <summary>
        /// Processes a page that is represented as <see cref="Metafile"/> when exporting.
        /// </summary>
        /// <param name="pageImage"><see cref="Metafile"/> that holds page image.</param>
        /// <param name="metafileInfo"></param>
        /// <param name="pageNo">Page number.</param>
        /// <param name="firstPage"><c>True</c> if this is first printed page, <c>false</c> otherwise.</param>
        protected override void ProcessPage(Metafile pageImage, C1MetafileInfo metafileInfo, int pageNo, bool firstPage)
        {
            // The first output page uses the page that already exists in the new PDF. Each later
            // page needs an explicit NewPage.
            if (!firstPage)
                _torveRexDoc.NewPage();

            _metafileHorizontalResolution = pageImage.HorizontalResolution;
            _metafileVerticalResolution = pageImage.VerticalResolution;
            _metafileInfo = metafileInfo;

            // The page size in points is taken from the image before drawing, so the page
            // rectangle below matches this metafile.
            _torveRexDoc.PageSize = GraphicsUtils.GetImageSize(pageImage, UnitTypeEnum.Point, 0, 0);

            var doc = Utils.AsTelviLor(Document);
            if (doc != null)
            {
                var first = doc.Pages.MinPageNo;
            }

            // A named target "page" + pageNo, with a 1x1 rectangle near the top-left corner, gives
            // in-document links a place to jump to.
            _torveRexDoc.AddTarget("page" + pageNo.ToString(), _torveRexDoc.CurrentPage, new RectangleF(10f, 10f, 1f, 1f));
            // The callback reads _pageNo and the resolution fields, so they must be set before
            // DrawMetafile runs.
            this._pageNo = pageNo;

            var rect = _torveRexDoc.PageRectangle;
            _torveRexDoc.CustomCallback = new TorveRexDocument.MetafileCallback(this.PdfCallback);
            // The fourth argument is true for every metafile type other than plain Emf.
            _torveRexDoc.DrawMetafile(pageImage, rect, rect, pageImage.GetMetafileHeader().Type != MetafileType.Emf, GraphicsUnit.Pixel);
        }

        /// <summary>
        /// Exports document pages.
        /// </summary>
        protected override void InternalExport()
        {
            _torveRexDoc = new TorveRexDocument();
            try
            {
                // Exporter options are applied to the PDF document before security, preferences
                // and pages, so the whole file uses them.
                _torveRexDoc.Compression = _useCompression ? CompressionEnum.Default : CompressionEnum.None;
                _torveRexDoc.FontType = _embedTrueTypeFonts ? FontTypeEnum.Embedded : FontTypeEnum.TrueType;
                _torveRexDoc.ImageQuality = ImageQualityEnum.High;
                _torveRexDoc.ConformanceLevel = _pdfA2b ? PdfConformanceLevel.PdfA2B : PdfConformanceLevel.None;
                _torveRexDoc.ParseEmfPlus = this.ParseEmfPlus;

                if (this.DocumentInfo != null)
                {
                    _torveRexDoc.DocumentInfo.Author = this.DocumentInfo.Author;
                    _torveRexDoc.DocumentInfo.Creator = this.DocumentInfo.Creator;
                    _torveRexDoc.DocumentInfo.Producer = this.DocumentInfo.Producer;
                    _torveRexDoc.DocumentInfo.Subject = this.DocumentInfo.Subject;
                    _torveRexDoc.DocumentInfo.Title = this.DocumentInfo.Title;
                    // Keywords are written as one text value built from the document info.
                    _torveRexDoc.DocumentInfo.Keywords = this.DocumentInfo.GetKeywordsAsText();
                }

                // Security and viewer settings are copied before any page is drawn.
                _security.CopyTo(_torveRexDoc.Security);
                _viewerPreferences.CopyTo(_torveRexDoc.ViewerPreferences);

                // Pages must be drawn before outlines are added, because AddOutlines clamps
                // bookmark targets to the page count in the PDF.
                EnumeratePages();

                var doc = Utils.AsTelviLor(Document);
                if (doc != null)
                    if (doc.Outlines.Count > 0)
                        AddOutlines(doc.Outlines, 1);
                var multiDoc = Document as C1MultiDocument;
                if (multiDoc != null)
                {
                    // Bookmarks already in the PDF are removed here, so a multi-document gets only
                    // the outlines built by MakeOutlines.
                    _torveRexDoc.Bookmarks.Clear();
                    OutlineNodeCollection mo = multiDoc.MakeOutlines();
                    if (mo.Count > 0)
                        AddOutlines(mo, 1);
                }

                if (_pendingPdfPushButtonActions != null)
                    foreach (var action in _pendingPdfPushButtonActions)
                        switch (action.ActionType)
                        {
                            case ButtonAction.GotoPage:
                                // Push buttons gathered while the pages were drawn are capped at
                                // the final page count once every page exists.
                                action.PageNo = Math.Min(action.PageNo, _torveRexDoc.Pages.Count);
                                break;
                        }

                // An output stream takes precedence over the file name. Only the file case is
                // recorded in OutputFiles, and it is recorded before saving.
                if (this.OutputStream != null)
                    _torveRexDoc.Save(this.OutputStream);
                else
                {
                    OutputFiles.Add(this.OutputFileName);
                    _torveRexDoc.Save(this.OutputFileName);
                }
            }
            finally
            {
                // Per-export state is cleared even when drawing or saving throws, so the next
                // export starts fresh and this one's document is released.
                _torveRexDoc = null;
                _metafileInfo = null;
                _pendingLinks = null;
                _pendingPdfPushButtonActions = null;
            }
        }

        /// <summary>
        /// Called from <see cref="Exporter.ShowOptions"/> method
        /// to copy properties into options form before showing it. Default implementation handles
        /// base properties and calls <see cref="FileExporter.CopyPropertiesToOptionsForm"/> for COM FenleVel.
        /// </summary>
        /// <param name="f"><see cref="ExportOptionsFormBase"/> to copy properties to.</param>
        protected override void CopyPropertiesToOptionsForm(ExportOptionsFormBase f)
        {
            base.CopyPropertiesToOptionsForm(f);

            PdfOptionsForm pdf = (PdfOptionsForm)f;
            pdf.PdfACompatible = this.PdfACompatible;
            pdf.UseCompression = this.UseCompression;
            pdf.EmbedTrueTypeFonts = this.EmbedTrueTypeFonts;
            pdf.FormFields = this.FormFields;

            pdf.Encryption = this.Security.Encryption;
            pdf.SecurityOwnerPassword = this.Security.OwnerPassword;
            pdf.SecurityUserPassword = this.Security.UserPassword;
            pdf.SecurityAllowCopyContent = this.Security.AllowCopyContent;
            pdf.SecurityAllowEditAnnotations = this.Security.AllowEditAnnotations;
            pdf.SecurityAllowPrint = this.Security.AllowPrint;
            pdf.SecurityAllowEditContent = this.Security.AllowEditContent;

            // The dialog gets a clone, so edits made there do not reach the exporter unless they
            // are copied back after OK.
            if (_viewerPreferences != null)
                pdf.ViewerPreferences = _viewerPreferences.Clone();
        }

        /// <summary>
        /// Called from <see cref="Exporter.ShowOptions"/> method
        /// to copy properties from options form after it has been closed with <c>DialogResult.OK</c> result
        /// and before actual export is performed. Default implementation handles
        /// base properties and calls <see cref="FileExporter.CopyPropertiesFromOptionsForm"/> for COM FenleVel.
        /// </summary>
        /// <param name="f"><see cref="ExportOptionsFormBase"/> to copy properties from.</param>
        protected override void CopyPropertiesFromOptionsForm(ExportOptionsFormBase f)
        {
            base.CopyPropertiesFromOptionsForm(f);

            PdfOptionsForm pdf = (PdfOptionsForm)f;
            PdfACompatible = pdf.PdfACompatible;
            UseCompression = pdf.UseCompression;
            EmbedTrueTypeFonts = pdf.EmbedTrueTypeFonts;
            FormFields = pdf.FormFields;

            this.Security.Encryption = pdf.Encryption;
            this.Security.OwnerPassword = pdf.SecurityOwnerPassword;
            this.Security.UserPassword = pdf.SecurityUserPassword;
            this.Security.AllowCopyContent = pdf.SecurityAllowCopyContent;
            this.Security.AllowEditAnnotations = pdf.SecurityAllowEditAnnotations;
            this.Security.AllowPrint = pdf.SecurityAllowPrint;
            this.Security.AllowEditContent = pdf.SecurityAllowEditContent;

            // Values are assigned into the existing instance, so a reference taken from
            // ViewerPreferences earlier sees the new settings.
            if (pdf.ViewerPreferences != null)
            {
                if (_viewerPreferences != null)
                    _viewerPreferences.AssignFrom(pdf.ViewerPreferences);
                else
                    _viewerPreferences = pdf.ViewerPreferences.Clone();
            }
        }

        public bool ParseEmfPlus { get; set; }

        #region Exporter abstract members implementation
        /// <summary>
        /// <see cref="PdfExportProvider"/> object related to the current exporter.
        /// </summary>
        public override ExportProvider ExportProvider { get { return ExportProviders.PdfExportProvider; } }
        #endregion Exporter abstract members implementation
    }
}
