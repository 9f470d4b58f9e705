/*
 * Exports a TelviLor document into an XPS package. XpsC1Doc owns the XpsDoc writer and drives
 * Commit, which opens the document structure, writes the outline, preprocesses fonts and images,
 * commits one XpsC1DocPage per page and then writes the package properties. The document must have
 * finished generating before Commit. Each page writer adds the fonts and images first needed on
 * its page to the package and records them in the shared Fonts and Images dictionaries, so later
 * pages reuse those parts instead of adding them again. Anchors found on a page are mapped to
 * normalized XPS names in the shared AnchorMap, from which PopAnchor removes them.
 */
using System;
using System.IO.Packaging;
using System.Collections.Generic;
using System.Windows.Xps.Packaging;
using System.Windows.Xps.Serialization;
using System.Windows.Documents;
using System.Xml;
using System.Globalization;
using System.Text;
using System.Windows.Markup;
using C1.FenleVel.Util;
using System.Drawing;

namespace C1.FenleVel.Export.Xps
{
    /// <summary>
    /// Represents the XPS representation of TelviLor.
    /// Allows to export a <see cref="TelviLor"/> to XPS format.
    /// </summary>
    public class XpsC1Doc : IDisposable
    {
        /// <summary>
        /// Optional progress callback: Commit calls it once per page and once at the end, and stops
        /// adding pages when a handler sets Cancel.
        /// </summary>
        C1.Win.LongOperationEventHandler _longOperationEventHandler;
        object _longOperationEventSender;

        TelviLor _c1doc;
        XpsDoc _xpsDoc;
        XpsPagedFonts _xpsPagedFonts;
        XpsPagedImages _xpsPagedImages;
        /// <summary>
        /// Package font parts keyed by embedded font, filled as pages first use a font and looked
        /// up when later pages reuse it.
        /// </summary>
        Dictionary<EmbeddedFont, XpsFont> _fonts = new Dictionary<EmbeddedFont, XpsFont>();
        /// <summary>
        /// Package image parts keyed by each image's key, shared across pages in the same way as
        /// the fonts.
        /// </summary>
        Dictionary<object, XpsImageInfo> _images = new Dictionary<object, XpsImageInfo>();
        /// <summary>
        /// Maps anchor names found on pages to the normalized names written as XPS link targets;
        /// PopAnchor removes entries.
        /// </summary>
        Dictionary<string, string> _anchorMap = new Dictionary<string, string>();

        /// <summary>
        /// Initializes a new instance of the <see cref="XpsC1Doc"/> class.
        /// </summary>
        /// <param name="c1doc">The source document.</param>
        public XpsC1Doc(TelviLor c1doc)
        {
            _c1doc = c1doc;
            _xpsDoc = new XpsDoc(); // using memory as temp storage
            _longOperationEventSender = this;
        }
        /// <summary>
        /// Initializes a new instance of the <see cref="XpsC1Doc"/> class.
        /// </summary>
        /// <param name="c1doc">The source document.</param>
        /// <param name="filename">The destination file name.</param>
        public XpsC1Doc(TelviLor c1doc, string filename)
        {
            _c1doc = c1doc;
            _xpsDoc = new XpsDoc(filename); // using destination file as temp storage
            _longOperationEventSender = this;
        }

        /// <summary>
        /// Disposes the resources.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
        }
        /// <summary>
        /// Disposes the resources.
        /// </summary>
        /// <param name="disposing">True if disposing.</param>
        protected virtual void Dispose(bool disposing)
        {
            // Only the first call disposes the package writer; afterwards _xpsDoc is null and
            // later calls do nothing. The document reference is dropped at the same time.
            if (disposing)
            {
                if (_xpsDoc != null)
                {
                    _xpsDoc.Dispose();
                    _xpsDoc = null;
                    _c1doc = null;
                }
            }
        }

        /// <summary>
        /// Gets the document being exported.
        /// </summary>
        public TelviLor Document
        {
            get { return _c1doc; }
        }

        /// <summary>
        /// Gets the DPI of the XPS document.
        /// </summary>
        public float XpsDpi
        {
            // The document's creation DPI is the pixel resolution used for all coordinates written
            // to the pages.
            get { return _c1doc.CreationDpi; }
        }

        /// <summary>
        /// Gets the XPS document for reading.
        /// </summary>
        public XpsDocument XpsDocument
        {
            get { return _xpsDoc.ReadableDocument; }
        }

        /// <summary>
        /// Called when long tasks, such as generating reports, are performed 
        /// to report the task percent progress.
        /// </summary>
        public C1.Win.LongOperationEventHandler LongOperationEventHandler
        {
            get { return _longOperationEventHandler; }
            set { _longOperationEventHandler = value; }
        }

        /// <summary>
        /// Gets or sets an optional object that will be passed to the event handler upon invocation.
        /// </summary>
        public object LongOperationEventSender
        {
            get { return _longOperationEventSender; }
            set { _longOperationEventSender = value; }
        }

        /// <summary>
        /// Converts unit to pixel (accordingly to <see cref="XpsDpi"/>).
        /// </summary>
        public double UnitToXpsPixel(Unit unit)
        {
            return Document.ConvertUnit(unit, UnitTypeEnum.Pixel, XpsDpi);
        }

        /// <summary>
        /// Converts RU (1/96 inch) to pixel (accordingly to <see cref="XpsDpi"/>).
        /// </summary>
        public double RuToXpsPixel(double ru)
        {
            return Document.FromRU(ru, UnitTypeEnum.Pixel, XpsDpi);
        }

        /// <summary>
        /// Finalizes the conversion.
        /// </summary>
        public void Commit()
        {
            // Pages and outline targets are read from the document, so it must not still be
            // generating.
            if (_c1doc.IsGenerating)
                throw new Exception("Cannot commit while the document is generating.");

            // document structure
            _xpsDoc.AddFixedDocumentSequence();
            // Sequence and document are opened here and committed in reverse order after all
            // pages.
            _xpsDoc.AddFixedDocument();

            // bookmarks
            if (_c1doc.Outlines != null && _c1doc.Outlines.Count > 0)
                _addOutlineNodes(_c1doc.Outlines, 1); // Outline always defines starting with level 1

            // preprocessing of fonts and images
            _xpsPagedFonts = new XpsPagedFonts(_c1doc);
            // Both preprocessors are built before any page is written, since each page asks them
            // which of its fonts and images are new and which are reused.
            _xpsPagedImages = new XpsPagedImages(_c1doc);

            // add pages
            for (int i = 0; i < _c1doc.Pages.Count; i++)
            {
                // Progress is the fraction of pages done before this one: with 4 pages the handler
                // sees 0, 0.25, 0.5 and 0.75, then 1 after the package commit. Cancelling skips
                // the remaining pages, but the pages already written are still committed and the
                // final report of 1 still fires.
                if (_longOperationEventHandler != null)
                {
                    C1.Win.LongOperationEventArgs e = new C1.Win.LongOperationEventArgs((double)i / (double)_c1doc.Pages.Count, i > 0);
                    _longOperationEventHandler(_longOperationEventSender, e);
                    if (e.Cancel)
                        break;
                }

                // Pages are created and committed in index order; font and image reuse relies on
                // earlier pages having been committed first.
                XpsC1DocPage page = new XpsC1DocPage(this, i);
                page.Commit();
            }

            // commit document and write the fonts
            _xpsDoc.CommitFixedDocument();
            _xpsDoc.CommitFixedDocumentSequence();

            // write Package properties
            _writePackageProperties();

            // commit package
            _xpsDoc.Commit();

            if (_longOperationEventHandler != null)
            {
                _longOperationEventHandler(_longOperationEventSender, new C1.Win.LongOperationEventArgs(1, false));
            }
        }


        internal XpsDoc XpsDoc
        {
            get { return _xpsDoc; }
        }
        internal XpsPagedFonts XpsPagedFonts
        {
            get { return _xpsPagedFonts; }
        }
        internal XpsPagedImages XpsPagedImages
        {
            get { return _xpsPagedImages; }
        }
        internal Dictionary<EmbeddedFont, XpsFont> Fonts
        {
            get { return _fonts; }
        }
        internal Dictionary<object, XpsImageInfo> Images
        {
            get { return _images; }
        }
        internal Dictionary<string, string> AnchorMap
        {
            get { return _anchorMap; }
        }

        /// <summary>
        /// Returns the XPS name mapped to an anchor and removes the entry, so a second call for the
        /// same name returns null; unknown names also return null.
        /// </summary>
        internal string PopAnchor(string c1anchorName)
        {
            if (_anchorMap.ContainsKey(c1anchorName))
            {
                string xpsAnchorName = _anchorMap[c1anchorName];
                _anchorMap.Remove(c1anchorName);
                return xpsAnchorName;
            }

            return null;
        }

        /// <summary>
        /// Walks the outline depth-first, writing each entry before its children, which get the
        /// level plus one.
        /// </summary>
        void _addOutlineNodes(OutlineNodeCollection nodes, int level)
        {
            foreach (OutlineNode node in nodes)
            {
                // Entries with no target, or whose location cannot be resolved, are written with
                // page index -1.
                int pageIndex = -1;
                if (node.LinkTarget != null)
                {
                    DocumentLocation dl = node.LinkTarget.GetDocumentLocation(-1, _c1doc); // lazy generation up, we need the page number
                    if (dl != null)
                        pageIndex = dl.PageIndex;
                }


                _xpsDoc.AddOutlineEntry(level, node.Caption, pageIndex);
                if (node.HasChildren)
                    _addOutlineNodes(node.Children, level + 1);
            }
        }

        void _writePackageProperties()
        {
            // Fills the package core properties from DocumentInfo first, then lets matching
            // UserData keys override single values.
            PackageProperties pkgProps = _xpsDoc.WritableDocument.CoreDocumentProperties;
            
            // from DocumentInfo
            DocumentInfo di = _c1doc.DocumentInfo;
            // The comment supplies both ContentType and Description unless UserData overrides
            // them.
            pkgProps.ContentType = di.Comment;
            pkgProps.Created = di.CreationTime;
            // Author is preferred; Creator is used when Author is null or empty.
            pkgProps.Creator = (!string.IsNullOrEmpty(di.Author)) ? di.Author : di.Creator;
            pkgProps.Description = di.Comment;
            StringBuilder sb = new StringBuilder();
            // Keywords are joined with single spaces, so ["sales", "report"] becomes "sales
            // report".
            for (int i = 0; i < di.Keywords.Length; i++)
            {
                sb.Append(di.Keywords[i]);
                if (i < di.Keywords.Length - 1)
                    sb.Append(' ');
            }
            pkgProps.Keywords = sb.ToString();
            pkgProps.LastModifiedBy = di.Operator;
            pkgProps.Modified = di.RevisionTime;
            pkgProps.Subject = di.Subject;
            pkgProps.Title = di.Title;

            // from UserData
            if (di.UserData != null)
            {
                Dictionary<string, string> dic = di.UserData;
                if (dic.ContainsKey("Category"))
                    pkgProps.Category = dic["Category"];

                if (dic.ContainsKey("ContentStatus"))
                    pkgProps.ContentStatus = dic["ContentStatus"];

                if (dic.ContainsKey("ContentType"))
                    pkgProps.ContentType = dic["ContentType"];

                DateTime dt;
                // Date values are parsed with the invariant culture; a value that does not parse
                // leaves the property as it was.
                if (dic.ContainsKey("Created") && DateTime.TryParse(dic["Created"], CultureInfo.InvariantCulture, DateTimeStyles.None, out dt))
                    pkgProps.Created = dt;

                if (dic.ContainsKey("Creator"))
                    pkgProps.Creator = dic["Creator"];

                if (dic.ContainsKey("Description"))
                    pkgProps.Description = dic["Description"];

                if (dic.ContainsKey("Identifier"))
                    pkgProps.Identifier = dic["Identifier"];

                if (dic.ContainsKey("Keywords"))
                    pkgProps.Keywords = dic["Keywords"];

                if (dic.ContainsKey("Language"))
                    pkgProps.Language = dic["Language"];

                if (dic.ContainsKey("LastModifiedBy"))
                    pkgProps.LastModifiedBy = dic["LastModifiedBy"];

                if (dic.ContainsKey("LastPrinted") && DateTime.TryParse(dic["LastPrinted"], CultureInfo.InvariantCulture, DateTimeStyles.None, out dt))
                    pkgProps.LastPrinted = dt;

                if (dic.ContainsKey("Modified") && DateTime.TryParse(dic["Modified"], CultureInfo.InvariantCulture, DateTimeStyles.None, out dt))
                    pkgProps.Modified = dt;

                if (dic.ContainsKey("Revision"))
                    pkgProps.Revision = dic["Revision"];

                if (dic.ContainsKey("Subject"))
                    pkgProps.Subject = dic["Subject"];

                if (dic.ContainsKey("Version"))
                    pkgProps.Version = dic["Version"];

                if (dic.ContainsKey("Title"))
                    pkgProps.Title = dic["Title"];
            }
        }


    }
}

namespace C1.FenleVel.Export.Xps
{
    /// <summary>
    /// Writes one page of the source document as an XPS fixed page; XpsC1Doc.Commit creates and
    /// commits one for each page index.
    /// </summary>
    internal class XpsC1DocPage
    {
        private XpsC1Doc _xpsC1Doc;
        private C1Page _page;
        /// <summary>
        /// Fonts and image keys on this page, new and reused alike; GetXpsFont matches requested
        /// fonts against _pageFonts.
        /// </summary>
        List<EmbeddedFont> _pageFonts;
        List<object> _pageImages;

        public XpsC1DocPage(XpsC1Doc xpsC1Doc, int pageIndex)
        {
            _xpsC1Doc = xpsC1Doc;
            _page = xpsC1Doc.Document.Pages[pageIndex];
        }

        public TelviLor Document { get { return _xpsC1Doc.Document; } }
        public C1Page Page { get { return _page; } }
        public XpsC1Doc XpsC1Doc { get { return _xpsC1Doc; } }
        public float XpsDpi { get { return _xpsC1Doc.XpsDpi; } }
        /// <summary>
        /// Page size in XpsDpi pixels, unlike the 96-per-inch size that Commit passes to PageBegin.
        /// </summary>
        public SizeD XpsPageSize
        {
            get
            {
                double w = Document.ConvertUnit(_page.PageSettings.Width, UnitTypeEnum.Pixel, XpsDpi);
                double h = Document.ConvertUnit(_page.PageSettings.Height, UnitTypeEnum.Pixel, XpsDpi);
                return new SizeD(w, h);
            }
        }

        public double UnitToXpsPixel(Unit unit)
        {
            return _xpsC1Doc.UnitToXpsPixel(unit);
        }

        public double RuToXpsPixel(double ru)
        {
            return _xpsC1Doc.RuToXpsPixel(ru);
        }

        public void Commit()
        {
            // The fixed page is added before anchors are scanned, and anchors are scanned before
            // PageBegin, so link targets are registered ahead of the page content.
            _xpsC1Doc.XpsDoc.AddFixedPage();

            // scan anchors
            _scanAnchors();

            // Page dimensions are given at 96 DPI, the XPS unit of 1/96 inch; content coordinates
            // are in XpsDpi pixels and are scaled by the canvas transform below.
            _xpsC1Doc.XpsDoc.PageBegin(Document.ConvertUnit(_page.PageSettings.Width, UnitTypeEnum.Pixel, 96),
                                       Document.ConvertUnit(_page.PageSettings.Height, UnitTypeEnum.Pixel, 96));

            // get all fonts and images, and partition them into _new and _reused

            List<EmbeddedFont> pageFonts_new, pageFonts_reused;
            // Fonts first used on this page are added to the package; reused ones must already be
            // in the shared Fonts map, whose indexer throws KeyNotFoundException for a missing
            // key.
            _xpsC1Doc.XpsPagedFonts.GetPageFonts(_page.Index, out pageFonts_new, out pageFonts_reused);

            List<XpsPagedImages.PagedImage> pageImages_new, pageImages_reused;

            // add new fonts
            foreach (EmbeddedFont font in pageFonts_new)
            {
                _xpsC1Doc.Fonts.Add(font, _xpsC1Doc.XpsDoc.AddPageFont(
                    font.ShouldObfuscate, font.MustRestrict, font.GetFontData()));
            }
            // reuse fonts
            foreach (EmbeddedFont font in pageFonts_reused)
            {
                _xpsC1Doc.XpsDoc.ReusePageFont(_xpsC1Doc.Fonts[font]);
            }
            // New and reused fonts are kept together so font matching on this page sees every font
            // it uses.
            _pageFonts = new List<EmbeddedFont>(pageFonts_new.Count + pageFonts_reused.Count);
            _pageFonts.AddRange(pageFonts_new);
            _pageFonts.AddRange(pageFonts_reused);

            _xpsC1Doc.XpsPagedImages.GetPageImages(_page.Index, out pageImages_new, out pageImages_reused);

            // add new images
            _pageImages = new List<object>(pageImages_new.Count + pageImages_reused.Count);
            // New images become package parts recorded under their key with type, size and DPI;
            // reused ones point to the part added by an earlier page.
            foreach (XpsPagedImages.PagedImage pImage in pageImages_new)
            {
                XpsImageInfo image = new XpsImageInfo(_xpsC1Doc.XpsDoc.AddPageImage(pImage.XpsImageType, pImage.ImageData),
                    pImage.XpsImageType, pImage.ImageSize, pImage.ImageDpiX, pImage.ImageDpiY);
                _xpsC1Doc.Images.Add(pImage.ImageKey, image);
                _pageImages.Add(pImage.ImageKey);
            }
            // reuse images
            foreach (XpsPagedImages.PagedImage pImage in pageImages_reused)
            {
                _xpsC1Doc.XpsDoc.ReusePageImage(_xpsC1Doc.Images[pImage.ImageKey].XpsImage);
                _pageImages.Add(pImage.ImageKey);
            }

            // The transform scale is 96/XpsDpi, for example 0.5,0,0,0.5,0,0 at 192 DPI, so XpsDpi
            // pixel coordinates land on the 96-per-inch page.
            _xpsC1Doc.XpsDoc.XmlWriter.WriteStartElement("Canvas");
            // set-up the transformation so that one (as in TelviLor) is equal to one unity.
            _xpsC1Doc.XpsDoc.XmlWriter.WriteAttributeString("RenderTransform", 
                string.Format(CultureInfo.InvariantCulture, "{0},0,0,{1},0,0", 96 / XpsDpi, 96 / XpsDpi));
            
            // all the content of the page will be rendered in following Canvas
            Rectangle clip = Document.ClipPage 
                ? Document.FromRU(_page.ResolvedPage.Bounds, XpsDpi, XpsDpi, false) 
                : Rectangle.Empty;
            // The markup writer exists only while fragments are scanned and is cleared afterwards;
            // a page without fragments still gets an empty Canvas.
            if (_page.HasFragments)
            {
                _xc1mw = new XpsC1MarkupWriter(_xpsC1Doc.XpsDoc.XmlWriter, this);
                ScanFragments(_page.Fragments, clip);
                _xc1mw = null;
            }
            _xpsC1Doc.XpsDoc.XmlWriter.WriteEndElement();

            // The Canvas is closed before the page ends, and the page is committed last.
            _xpsC1Doc.XpsDoc.PageEnd();
            _xpsC1Doc.XpsDoc.CommitFixedPage();
        }

        /// <summary>
        /// Markup writer for the page being committed; set only during Commit's fragment scan, and
        /// ScanFragments hands it to each fragment writer.
        /// </summary>
        XpsC1MarkupWriter _xc1mw;
        /// <summary>
        /// Makes two passes: the first measures visible fragments and checks whether any is clipped
        /// by parentClip; the second writes background, content and borders of each visible
        /// fragment in that order, so the borders are painted over the content.
        /// </summary>
        public void ScanFragments(RenderFragmentCollection fragments, Rectangle parentClip)
        {
            bool clipped = false;

            // scan for required Canvas.Clip
            List<FragmentRectangles> rl = new List<FragmentRectangles>(fragments.Count);
            for (int i = 0; i < fragments.Count; i++)
            {
                // Hidden fragments get a null entry so rl stays index-aligned with fragments.
                FragmentRectangles frs = null;
                RenderFragment rf = fragments[i];

                if (rf.RenderObject.Visibility == VisibilityEnum.Visible)
                {
                    frs = new FragmentRectangles(rf, XpsDpi);
                    if (!parentClip.IsEmpty && frs.ClippedBy(parentClip))
                        clipped = true;
                }

                rl.Add(frs);
            }

            // Canvas.Clip of the children
            if (clipped)
            {
                // When any child crosses the parent clip, a single clipped Canvas wraps all
                // children, and the per-fragment clips then leave out the parent clip.
                _xpsC1Doc.XpsDoc.XmlWriter.WriteStartElement("Canvas");

                _xc1mw.WriteCanvasClip(parentClip);
            }

            // proper writing of fragments
            for (int i = 0; i < fragments.Count; i++)
            {
                RenderFragment rf = fragments[i];

                if (rf.RenderObject.Visibility == VisibilityEnum.Visible)
                {
                    XpsRenderFragmentWriter rfWriter = XpsRenderFragmentWriter.CreateFragmentWriter(rf, _xc1mw);

                    // write background
                    if (rl[i].HasBackground)
                        rfWriter.WriteBackground(rl[i].Background,
                            MakeRoundBordersRectangle(rl[i].BackgroundClip, rf.RenderObject.Style, rf));

                    // write inner
                    Rectangle clip = rf.RenderObject.Clip
                                     || rl[i].SplitAsPicture
                                     ? rl[i].Clip : Rectangle.Empty;

                    // Without that wrapper the parent clip is folded into each fragment's clip: an
                    // empty clip becomes the parent clip, otherwise the two are intersected.
                    // Rectangle is a struct, so Intersect changes only this local copy.
                    if (!clipped && !parentClip.IsEmpty)
                    {
                        if (clip.IsEmpty)
                            clip = parentClip;
                        else
                            clip.Intersect(parentClip);
                    }

                    rfWriter.WriteContent(rl[i].InnerDraw, clip);

                    // write borders
                    if (rl[i].HasBorders)
                        rfWriter.WriteBorders(rl[i].Borders, rl[i].BordersThickness);
                }
            }

            // Closes the wrapper Canvas opened after the first pass.
            if (clipped)
            {
                _xpsC1Doc.XpsDoc.XmlWriter.WriteEndElement();
            }
        }

        /// <summary>
        /// Picks the closest of this page's fonts for the requested name and style; the out flags
        /// give the style of the font actually chosen, which can differ from the request. With no
        /// match the flags are false, fontInfo is null and null is returned.
        /// </summary>
        public XpsFont GetXpsFont(string fontName, bool fontBold, bool fontItalic,
            out bool xpsFontBold, out bool xpsFontItalic, out FontInfo fontInfo)
        {
            EmbeddedFont emFont = EmbeddedFontCollection.FindBestMatch(_pageFonts, fontName, int.MinValue, fontBold, fontItalic);

            if (emFont == null)
            {
                xpsFontBold = xpsFontItalic = false;
                fontInfo = null;

                return null;
            }

            fontInfo = _xpsC1Doc.XpsPagedFonts.GetFontInfo(emFont);
            // A matched font is always in the shared map, because every page font was either added
            // there or found there in Commit.
            XpsFont xpsFont = _xpsC1Doc.Fonts[emFont];
            xpsFontBold = emFont.Bold;
            xpsFontItalic = emFont.Italic;

            return xpsFont;
        }

        /// <summary>
        /// Returns bounds with zero radii unless the style has round borders. Each radius is raised
        /// to at least the top border width and then reduced by half that width: radius 10 with
        /// width 4 gives 8, radius 1 with width 4 gives 2.
        /// </summary>
        public RoundRectangleD MakeRoundBordersRectangle(RectangleD bounds, Style style, RenderFragment rf)
        {
            RoundRectangleD rr = new RoundRectangleD(bounds, 0, 0);

            if (!style.IsBorderRound(rf)) 
                return rr;

            // round borders case

            LineDef ppen = style.GetBorderTop(rf);
            LengthBase rx = style.GetBorderRadiusX(rf);
            LengthBase ry = style.GetBorderRadiusY(rf);

            double borderThickness = (ppen != null) ? UnitToXpsPixel(ppen.Width) : 0;

            rr.RadiusX = Math.Max(UnitToXpsPixel((Unit)rx), borderThickness) - borderThickness / 2;
            rr.RadiusY = Math.Max(UnitToXpsPixel((Unit)ry), borderThickness) - borderThickness / 2;
            // Corner flags depend on which edges this fragment holds and on the object's split
            // modes, so fragments of a split object can get different rounded corners.
            rr.RoundCorners = RoundCornerCalc.GetFlags(rf.TopEdge, rf.RightEdge, rf.BottomEdge, rf.LeftEdge, rf.RenderObject.BordersSplitHorzMode, rf.RenderObject.BordersSplitVertMode);

            return rr;
        }

        /// <summary>
        /// Collects anchors from all fragments of the page, maps each to a normalized XPS name in
        /// the shared AnchorMap and lists that name as a link target.
        /// </summary>
        private void _scanAnchors()
        {
            // scan the anchors
            Dictionary<string, C1Anchor> anchors = new Dictionary<string, C1Anchor>();
            if (_page.HasFragments)
            {
                foreach (RenderFragment frg in _page.Fragments)
                {
                    _scanAnchors(anchors, frg);
                }
            }

            // add used anchors to the map and to the Metalink, unique anchor name
            IList<string> anchor_list = _xpsC1Doc.XpsDoc.FixedPageWriter.LinkTargetStream;
            foreach (KeyValuePair<string, C1Anchor> kvp_anchor in anchors)
            {
                // Keys were already normalized during collection and are normalized again here for
                // the mapped value.
                string anchorName = XpsUtil.MakeNormalizedName(kvp_anchor.Key);
                _xpsC1Doc.AnchorMap.Add(kvp_anchor.Key, anchorName);

                anchor_list.Add(anchorName);
            }
        }

        /// <summary>
        /// Recurses through the fragment tree; anchors are taken only from a render object's first
        /// fragment, so an object split into several fragments contributes them once.
        /// </summary>
        private void _scanAnchors(Dictionary<string, C1Anchor> anchors, RenderFragment rf)
        {
            // collect anchors
            foreach (C1Anchor a in rf.RenderObject.Anchors) 
            {
                if (rf == rf.RenderObject.FirstFragment)
                {
                    // we do need the anchor
                    string anchorName =
                        XpsUtil.MakeNormalizedName(rf.RenderObject.GetAnchorName(a));
                    // Names already collected on this page or mapped by an earlier page are
                    // skipped, so each name is added only once.
                    if (!anchors.ContainsKey(anchorName) && !_xpsC1Doc.AnchorMap.ContainsKey(anchorName))
                        anchors.Add(anchorName, a);
                }
            }

            // children
            if (rf.HasChildren)
            {
                foreach (RenderFragment child in rf.Children)
                {
                    _scanAnchors(anchors, child);
                }
            }
        }
    }
}
