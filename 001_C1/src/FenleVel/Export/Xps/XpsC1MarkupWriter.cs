/*
 * Emits XPS page markup for rendered document fragments: backgrounds, text, images, borders,
 * hyperlinks and anchors. Each WriteC1 method first tries to express content natively through the
 * base writer (solid fills, linear gradients, glyph runs, solid lines, rounded-rectangle
 * fragments). Cases that cannot be mapped go through FallbackWrite, which paints via a delegate
 * into an EMF+ metafile, rasterizes it to PNG, registers it as a page image and fills a rectangle
 * with it. Link state travels in a LinksInfo that callers pop after each element that consumed it.
 * Coordinates are converted from document units into pixels at the page's XPS DPI.
 */
using System;
using System.Collections.Generic;
using System.Windows.Xps.Packaging;
using System.IO;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;
using C1.FenleVel.Util;
using C1.FenleVel.Scripting;
using System.Drawing.Imaging;
using FontStyle = System.Drawing.FontStyle;

namespace C1.FenleVel.Export.Xps
{
    internal class XpsC1MarkupWriter : XpsMarkupWriter
    {
        /// <summary>
        /// Preset alignments that differ only in the third boolean argument. FallbackWrite passes
        /// StretchFill, since its PNG is generated at exactly the size of the rectangle it fills.
        /// </summary>
        public static readonly ImageAlign ImageAlign_StretchSquare = new ImageAlign(
            ImageAlignHorzEnum.Left, ImageAlignVertEnum.Top, true, true, true, false, false);
        public static readonly ImageAlign ImageAlign_StretchFill = new ImageAlign(
            ImageAlignHorzEnum.Left, ImageAlignVertEnum.Top, true, true, false, false, false);
        /// <summary>
        /// Page this writer emits into; it supplies the document, XPS DPI, page size, font lookup
        /// and the document-wide image table.
        /// </summary>
        protected XpsC1DocPage _xpsC1DocPage;
        protected string _fdseqLinkTargetFmt = string.Empty;

        public XpsC1MarkupWriter(System.Xml.XmlWriter xmlWriter, XpsC1DocPage xpsC1DocPage)
            : base(xmlWriter)
        {
            _xpsC1DocPage = xpsC1DocPage;

            // The escaped braces survive this first Format, giving "<sequence URI>#{0}". A second
            // Format in GetHyperlinkTargetUri fills in the fragment: for sequence URI U, page 3
            // becomes "U#3".
            _fdseqLinkTargetFmt = string.Format("{0}#{{0}}", _xpsC1DocPage.XpsC1Doc.XpsDoc.FixedDocumentSequenceWriter.Uri);
        }

        public TelviLor Document
        {
            get
            {
                return _xpsC1DocPage.Document;
            }
        }

        public XpsC1DocPage XpsC1DocPage
        {
            get
            {
                return _xpsC1DocPage;
            }
        }

        /// <summary>
        /// Fallback paint delegate for backgrounds. The cookie must be an XpsStyleCookie, and the
        /// style's background is evaluated against its script context.
        /// </summary>
        private void BackgroundPainter(Graphics graphics, System.Drawing.Rectangle rc, object cookie)
        {
            XpsStyleCookie sc = (XpsStyleCookie)cookie;
            GraphicsUtils.FillRect(graphics, sc.Style, sc.Context, rc.Left, rc.Top, rc.Width, rc.Height);
        }

        /// <summary>
        /// Receives a Graphics on the metafile, the rectangle where the content belongs inside it
        /// (already shifted by the margins), and the caller's opaque cookie.
        /// </summary>
        public delegate void FallbackPaintDelegate(Graphics graphics, System.Drawing.Rectangle rc, object cookie);

        /// <summary>
        /// Draws fallback of the given rectangle. The fallback is clipped by 'clip'
        /// </summary>
        /// <param name="draw">The draw rectangle.</param>
        /// <param name="clip">The clip rectangle.</param>
        /// <param name="fpd">The delegate that paints the fallback content.</param>
        /// <param name="cookie">The state passed to the paint delegate.</param>
        /// <param name="li">The HTTP links.</param>
        public void FallbackWrite(System.Drawing.Rectangle draw, System.Drawing.Rectangle clip, FallbackPaintDelegate fpd, object cookie, LinksInfo li)
        {
            // The metafile is extended by a margin on each side of draw, so content painted
            // slightly outside draw is still captured. Each margin is limited by the page edge, by
            // the clip when given, and by one inch. Example at 96 DPI: draw.Left=30, clip.Left=20
            // gives left = min(30, 10) = 10, then min(10, 96) = 10.
            int left = draw.Left;
            int top = draw.Top;
            SizeD pagesz = XpsC1DocPage.XpsPageSize;
            int right = (int)pagesz.Width - draw.Right;
            int bottom = (int)pagesz.Height - draw.Bottom;
            if (!clip.IsEmpty)
            {
                left = Math.Min(left, draw.Left - clip.Left);
                top = Math.Min(top, draw.Top - clip.Top);
                right = Math.Min(right, clip.Right - draw.Right);
                bottom = Math.Min(bottom, clip.Bottom - draw.Bottom);
            }
            // XpsDpi pixels make one inch, so no margin exceeds an inch.
            int gap = (int)XpsC1DocPage.XpsDpi; // 1 inch
            left = Math.Min(left, gap);
            top = Math.Min(top, gap);
            right = Math.Min(right, gap);
            bottom = Math.Min(bottom, gap);

            System.Drawing.Rectangle rcMetafile = new System.Drawing.Rectangle(0, 0, draw.Width + left + right, draw.Height + top + bottom);
            // A clip lying inside draw gives negative margins that shrink the metafile. A zero or
            // negative size means nothing is visible, so nothing is written, not even the links.
            if (rcMetafile.Width <= 0 || rcMetafile.Height <= 0)
            {
                return;
            }
            Metafile mf;

            // The metafile needs a reference device context, borrowed from the document's creation
            // graphics. The finally releases it even if the metafile constructor throws, so that
            // Graphics stays usable.
            Graphics graphics = Document.CreationGraphics;
            IntPtr hdc = graphics.GetHdc();
            try
            {
                mf = new Metafile(hdc, rcMetafile, MetafileFrameUnit.Pixel, EmfType.EmfPlusDual);
            }
            finally
            {
                graphics.ReleaseHdc(hdc);
            }

            // Pixel units make the delegate's rectangle match metafile pixels. The rectangle is
            // offset by left/top, so draw's origin lands at (left, top) in the metafile.
            using (Graphics gr = Graphics.FromImage(mf))
            {
                gr.PageUnit = GraphicsUnit.Pixel;
                fpd(gr, new System.Drawing.Rectangle(left, top, draw.Width, draw.Height), cookie);
            }

            // convert Metafile to Bitmap & save as PNG
            Bitmap bmp = new Bitmap(mf.Width, mf.Height);
            // The bitmap takes the metafile's resolution, so the PNG and the XpsImageInfo below
            // carry the same DPI.
            bmp.SetResolution(mf.HorizontalResolution, mf.VerticalResolution);

            using (Graphics gr = Graphics.FromImage(bmp))
            {
                gr.DrawImageUnscaled(mf, 0, 0);
            }
            MemoryStream ms = new MemoryStream();
            bmp.Save(ms, ImageFormat.Png);
            ms.Seek(0, SeekOrigin.Begin);

            // The PNG bytes are added as a page image. The info keeps the metafile's pixel size
            // and resolution for scaling when filled.
            XpsImageInfo xii = new XpsImageInfo(
                XpsC1DocPage.XpsC1Doc.XpsDoc.AddPageImage(XpsImageType.PngImageType, ms.GetBuffer()),
                XpsImageType.PngImageType, rcMetafile.Size, mf.HorizontalResolution, mf.VerticalResolution);
            ms.Dispose();
            bmp.Dispose();
            mf.Dispose();

            // The image is placed back at draw's position minus the margins, so painted content
            // lines up with draw. Example: draw.X=30 with left=10 puts the image at x=20, and its
            // width is draw.Width+left+right.
            var rc = new RectangleD(draw.X - left, draw.Y - top, rcMetafile.Width, rcMetafile.Height);

            FillRectangle(rc, xii, ImageAlign_StretchFill, XpsC1DocPage.XpsDpi, li);
        }

        /// <summary>
        /// Entry point for a render fragment. Links come from the fragment's hyperlink and its
        /// non-text anchors, and the fragment serves as the script context for the object's style.
        /// </summary>
        public void WriteC1Background(RenderFragment rf, RectangleD bounds, RoundRectangleD clip)
        {
            LinksInfo li = MakeLinksInfo(rf);

            Style style = rf.RenderObject.Style;
            WriteC1Background(bounds, clip, style, rf, li);
        }

        /// <summary>
        /// Unrotated variant; the default null for li means no links are attached.
        /// </summary>
        public void WriteC1Background(RectangleD draw, RoundRectangleD clip, Style style, IScriptContext context, LinksInfo li = null)
        {
            WriteC1Background(draw, clip, 0, style, context, li);
        }

        /// <summary>
        /// Paints in layers: a fill (BackColor first, otherwise the background brush), then the
        /// background image, then invisible linked paths for any links still left in li. needClip
        /// is true only for a non-empty clip that differs from draw or has rounded corners. After
        /// each layer that carried li, one link is popped so it is not repeated on the next layer.
        /// </summary>
        public void WriteC1Background(RectangleD draw, RoundRectangleD clip, double angle, Style style, IScriptContext context, LinksInfo li)
        {
            bool needClip = !clip.IsEmpty && (!clip.Rectangle.Equals(draw) || clip.IsRound);

            // BackColor takes precedence; the background brush is consulted only when this color
            // is empty.
            System.Drawing.Color clr = (System.Drawing.Color)style.GetPropValue((int)DocumentStylePropEnum.BackColor, context);
            if (!Utils.IsColorEmpty(clr))
            {
                // Solid fills clip geometrically. A round clip replaces the rectangle entirely,
                // while a square clip is intersected with draw.
                RoundRectangleD rr = new RoundRectangleD(draw, 0.0, 0.0);

                if (needClip)
                {
                    if (clip.IsRound)
                    {
                        rr = clip;
                    }
                    else
                    {
                        rr.Intersect(clip.Rectangle);
                    }
                }

                FillRectangle(rr, angle, clr, li);
                if (li != null)
                {
                    li.PopLink(true, true);
                }
            }
            else
            {
                // SolidBrush is handled like a plain color, and LinearGradientBrush is written
                // natively. Any other brush type is rasterized through FallbackWrite with
                // BackgroundPainter.
                object br = style.GetPropValue((int)DocumentStylePropEnum.BackgroundBrush, context);
                if (br != null)
                {
                    Brush brush = br as Brush;
                    if (brush is SolidBrush)
                    {
                        clr = Utils.ToWpfColor(((SolidBrush)brush).Color);
                        if (!Utils.IsColorEmpty(clr))
                        {
                            RoundRectangleD rr = new RoundRectangleD(draw, 0.0, 0.0);

                            if (needClip)
                            {
                                if (clip.IsRound)
                                {
                                    rr = clip;
                                }
                                else
                                {
                                    rr.Intersect(clip.Rectangle);
                                }
                            }

                            FillRectangle(rr, angle, clr, li);
                            if (li != null)
                            {
                                li.PopLink(true, true);
                            }
                        }
                    }
                    else if (brush is LinearGradientBrush)
                    {
                        if (needClip)
                        {
                            // A gradient cannot be intersected geometrically, so it is wrapped in
                            // a Canvas whose clip is the clip shape. The matching WriteEndElement
                            // below must run under the same condition.
                            XmlWriter.WriteStartElement("Canvas");
                            WriteCanvasClip(clip);
                        }
                        FillRectangle(draw, angle, (LinearGradientBrush)brush, li);
                        if (needClip)
                        {
                            XmlWriter.WriteEndElement();
                        }
                        if (li != null)
                        {
                            li.PopLink(true, true);
                        }
                    }
                    else
                    {
                        // Both rectangles are rounded to integers for the metafile path, and the
                        // style and context travel in the cookie to BackgroundPainter.
                        FallbackWrite(draw.ToRectangle(), clip.Rectangle.ToRectangle(), BackgroundPainter, new XpsStyleCookie(style, context), li);
                    }
                }
            }

            // The image is drawn over any fill, within its own Canvas clip, using the style's
            // background image alignment.
            DictionaryImageLink dil = (DictionaryImageLink)style.GetPropValue((int)DocumentStylePropEnum.BackgroundImage, context);
            if (dil != null && dil.Image != null)
            {
                if (needClip)
                {
                    XmlWriter.WriteStartElement("Canvas");
                    WriteCanvasClip(clip);
                }
                ImageAlign ia = style.GetBackgroundImageAlign(context);
                WriteC1Image(draw, angle, dil.Image, dil.ItemName, ia, li);
                if (needClip)
                {
                    XmlWriter.WriteEndElement();
                }
                if (li != null)
                {
                    li.PopLink(true, true);
                }
            }

            // Links not consumed by a fill or image still need clickable areas. Each pass adds one
            // linked path over draw, cut to the clip rectangle, then pops a link, until li is
            // empty.
            while (li != null && !li.IsEmpty)
            {
                if (needClip)
                {
                    draw.Intersect(clip.Rectangle);
                }

                AddLinkedPath(draw, li);

                if (li != null)
                {
                    li.PopLink(true, true);
                }
            }
        }

        /// <summary>
        /// Intersects the clip with bounds and asks the text whether its content exceeds that area
        /// at XPS DPI. Only then is the text wrapped in a clipping Canvas.
        /// </summary>
        public void WriteC1Text(RenderFragment rf, System.Drawing.Rectangle bounds, C1.FenleVel.Util.C1TextBase c1text, System.Drawing.Rectangle clip)
        {
            System.Drawing.Rectangle rcClip = clip;
            rcClip.Intersect(bounds);
            bool isClip = c1text.IsClippingNeeded(bounds.X, bounds.Y, rcClip, _xpsC1DocPage.XpsDpi, _xpsC1DocPage.XpsDpi);

            if (isClip)
            {
                XmlWriter.WriteStartElement("Canvas");
                WriteCanvasClip((RectangleD)rcClip);
            }
            WriteC1Text(rf, bounds, c1text);
            if (isClip)
            {
                XmlWriter.WriteEndElement();
            }
        }

        /// <summary>
        /// Cookie naming one fragment of one line for TextPainter. The -1 defaults mark "not set"
        /// until the constructor assigns real indices.
        /// </summary>
        class FragDrawInfo
        {
            public C1TextBase C1Text;
            public int LineIndex = -1;
            public int FragIndex = -1;

            public FragDrawInfo(C1TextBase c1text, int lineIndex, int fragIndex)
            {
                C1Text = c1text;
                LineIndex = lineIndex;
                FragIndex = fragIndex;
            } 
        }

        /// <summary>
        /// Accepts two cookie forms: a FragDrawInfo draws a single line fragment at rc's origin,
        /// and any other cookie must be a C1TextBase, which is drawn whole.
        /// </summary>
        private void TextPainter(Graphics graphics, System.Drawing.Rectangle rc, object cookie)
        {
            FragDrawInfo fdi = cookie as FragDrawInfo;
            if (fdi != null)
            {
                fdi.C1Text.DrawLineFragment(graphics, rc.X, rc.Y, fdi.LineIndex, fdi.FragIndex);
            }
            else
            {
                ((C1TextBase)cookie).Draw(graphics, rc.X, rc.Y, rc, false);
            }
        }

        /// <summary>
        /// Result of the font lookup for one text fragment. A null XpsFont means no XPS font was
        /// found for it, and the out flags and FontInfo are passed on to WriteGlyphs.
        /// </summary>
        class FragFontInfo
        {
            public XpsFont XpsFont;
            public bool XpsFontBold;
            public bool XpsFontItalic;
            public FontInfo FontInfo;
        }

        /// <summary>
        /// Works in two passes. The first resolves fonts per fragment and sets isFallback. If the
        /// flag is set, the second pass writes each fragment separately, as glyphs, a rasterized
        /// fragment or an image. Otherwise the whole text is rasterized at once. Text anchors are
        /// then emitted as named paths.
        /// </summary>
        public void WriteC1Text(RenderFragment rf, System.Drawing.Rectangle bounds, C1.FenleVel.Util.C1TextBase c1text)
        {
            // With no lines the method returns before the anchor loop, so this text's anchors are
            // not emitted either.
            if (c1text.Lines == null || c1text.Lines.Count == 0)
            {
                return;
            }

            // Jagged array with one row per line and one entry per fragment. Non-text items keep
            // null here and are never read as fonts.
            FragFontInfo[][] frags = new FragFontInfo[c1text.Lines.Count][];
            bool isFallback = false;
            for (int lineStampIndex = 0; lineStampIndex < c1text.Lines.Count; ++lineStampIndex)
            {
                C1TextBase.LineBase line = c1text.Lines[lineStampIndex];
                frags[lineStampIndex] = new FragFontInfo[line.Count];
                for (int fragStampIndex = 0; fragStampIndex < line.Count; ++fragStampIndex)
                {
                    C1TextBase.LineRangeBase lf = line[fragStampIndex];

                    // A hyperlink on any fragment forces the per-fragment path, so each fragment
                    // can carry its own link target.
                    if (lf.Item.Hyperlink != null)
                    {
                        isFallback = true;
                    }

                    if (lf.Item is C1TextBase.TextItemBase)
                    {
                        C1TextBase.TextItemBase ti = (C1TextBase.TextItemBase)lf.Item;
                        FragFontInfo ffi = new FragFontInfo();
                        ffi.XpsFont = XpsC1DocPage.GetXpsFont(ti.FontFamilyName,
                            (ti.FontStyle & FontStyle.Bold) != 0, (ti.FontStyle & FontStyle.Italic) != 0,
                            out ffi.XpsFontBold, out ffi.XpsFontItalic, out ffi.FontInfo);
                        frags[lineStampIndex][fragStampIndex] = ffi;
                        // One resolved font on any fragment is enough to switch to per-fragment
                        // output.
                        if (ffi.XpsFont != null)
                        {
                            isFallback = true;
                        }
                    }
                    else
                    {
                        frags[lineStampIndex][fragStampIndex] = null;
                        isFallback = true;
                    }
                }
            }

            if (isFallback)
            {
                // NormalAngle is in degrees; the writers take radians, so 90 becomes π/2.
                double normalAngle = c1text.NormalAngle * Math.PI / 180;
                for (int lineStampIndex = 0; lineStampIndex < c1text.Lines.Count; ++lineStampIndex)
                {
                    C1TextBase.LineBase line = c1text.Lines[lineStampIndex];
                    for (int fragStampIndex = 0; fragStampIndex < line.Count; ++fragStampIndex)
                    {
                        C1TextBase.LineRangeBase lf = line[fragStampIndex];

                        // Zero-length fragments have nothing to draw or link.
                        if (lf.Length == 0)
                        {
                            continue;
                        }

                        FragFontInfo ffi = frags[lineStampIndex][fragStampIndex];

                        // A per-fragment link with only a target URI and no anchor names; an empty
                        // target leaves li empty.
                        LinksInfo li = new LinksInfo(GetHyperlinkTargetUri(lf, rf), null);
                        PointD pt;
                        double width;
                        double height;
                        // Fragment positions are relative to the text origin in document units.
                        // They are converted to XPS pixels and then offset by bounds.
                        c1text.GetLineFragmentPos(lineStampIndex, fragStampIndex, out pt, out width, out height);
                        RectangleD rc = Utils.ConvertUnits(new RectangleD(pt.X, pt.Y, width, height),
                            Document.ResolvedUnit, UnitTypeEnum.Pixel, Document.CreationDpi, Document.CreationDpi,
                            _xpsC1DocPage.XpsDpi, _xpsC1DocPage.XpsDpi);
                        rc.Offset(bounds.Location);

                        // Reference comparison: a fragment sharing the text's own style object
                        // gets no separate background here.
                        if (!object.ReferenceEquals(lf.Item.Style, c1text.Style))
                        {
                            WriteC1Background(rc, RoundRectangleD.Empty, normalAngle, lf.Item.Style, rf, null);
                        }

                        if (lf.Item is C1TextBase.TextItemBase)
                        {
                            string s;
                            double[] advances;
                            // s is the fragment's string, and advances holds the per-character
                            // advances that WriteGlyphs uses to position glyphs.
                            c1text.GetLineFragmentInfo(lineStampIndex, fragStampIndex, out s, out advances);

                            if (ffi.XpsFont != null)
                            {
                                using (Style.FontRef fr = ((C1TextBase.TextItemBase)lf.Item).GetFont())
                                {
                                    // Points to pixels is size × DPI / 72, so 12 pt at 96 DPI
                                    // gives 16 px.
                                    double fontSize = fr.Font.SizeInPoints * _xpsC1DocPage.XpsDpi / 72;
                                    // Subscript and superscript shrink the glyph size by the
                                    // font's quotients.
                                    if (lf.Item.Style.TextPosition == TextPositionEnum.Subscript)
                                    {
                                        fontSize *= ffi.FontInfo.SubscriptQuotient;
                                    }
                                    else if (lf.Item.Style.TextPosition == TextPositionEnum.Superscript)
                                    {
                                        fontSize *= ffi.FontInfo.SuperscriptQuotient;
                                    }

                                    // The ascent places the glyph baseline below rc's top; only
                                    // one DPI is passed, as it is a vertical length.
                                    double ascent = Utils.ConvertUnits(c1text.GetLineRangeAscent(lf),
                                        Document.ResolvedUnit, UnitTypeEnum.Pixel, Document.CreationDpi, _xpsC1DocPage.XpsDpi);

                                    System.Drawing.Color cBrush = (System.Drawing.Color)lf.Item.Style.GetPropValue((int)DocumentStylePropEnum.ForeColor, rf);
                                    bool bUnderline = fr.Font.Underline;
                                    // For hyperlinked fragments, underline comes from the hover
                                    // attributes or the regular ones and is never switched off.
                                    // The color comes from the hover attributes unless theirs is
                                    // empty, then from the regular ones, and otherwise stays the
                                    // style's ForeColor.
                                    if (!li.IsEmpty)
                                    {
                                        C1HyperlinkTextAttrs htahover = rf.RenderObject.Style.GetHoverHyperlinkAttrs(rf) as C1HyperlinkTextAttrs;
                                        if (htahover != null && htahover.Underline)
                                        {
                                            bUnderline = true;
                                        }
                                        C1HyperlinkTextAttrs hta = htahover;
                                        if (hta == null || Utils.IsColorEmpty(hta.ForeColor))
                                        {
                                            hta = rf.RenderObject.Style.GetHyperlinkAttrs(rf) as C1HyperlinkTextAttrs;
                                        }
                                        if (hta != null && !Utils.IsColorEmpty(hta.ForeColor))
                                        {
                                            cBrush = hta.ForeColor;
                                        }
                                        if (hta != null && hta.Underline)
                                        {
                                            bUnderline = true;
                                        }
                                    }

                                    WriteGlyphs(s, advances, ffi.XpsFont, ffi.XpsFontBold, ffi.XpsFontItalic, fontSize,
                                        fr.Font.Bold, fr.Font.Italic, bUnderline, fr.Font.Strikeout, ffi.FontInfo, ascent,
                                        rc.TopLeft, rc.Width, normalAngle, cBrush, li);
                                }
                            }
                            else
                            {
                                // Fragments without an XPS font are rasterized, with their string
                                // attached to the link as ExtraData. Draw and clip are the same
                                // rectangle, so every FallbackWrite margin works out to zero and
                                // the metafile is exactly the fragment's size.
                                li.ExtraData = s;
                                RectangleD rcClip = Utils.ConvertUnits(c1text.GetLineFragmentRectangle(lineStampIndex, fragStampIndex),
                                    Document.ResolvedUnit, UnitTypeEnum.Pixel, Document.CreationDpi, Document.CreationDpi,
                                    _xpsC1DocPage.XpsDpi, _xpsC1DocPage.XpsDpi);
                                rcClip.Offset(bounds.Location);
                                System.Drawing.Rectangle rcClipInt = rcClip.ToRectangle();
                                FallbackWrite(rcClipInt, rcClipInt, TextPainter, new FragDrawInfo(c1text, lineStampIndex, fragStampIndex), li);
                            }
                        }
                        else if (lf.Item is C1TextBase.ObjectItemBase)
                        {
                            // Only ParagraphImage objects are written; any other embedded object
                            // produces no output here. The lookup uses no image name.
                            ParagraphImage iobj = ((C1TextBase.ObjectItemBase)lf.Item).Object as ParagraphImage;
                            if (iobj != null)
                            {
                                WriteC1Image(rc, normalAngle, iobj.Image, null, ImageAlign.Default, li);
                            }
                        }
                    }
                }
            }
            else
            {
                LinksInfo linksInfo = new LinksInfo(null, null);
                linksInfo.ExtraData = c1text.Text.ToString();
                // Whole-text rasterization: clip equals bounds, so there are no margins, and no
                // links are attached.
                FallbackWrite(bounds, bounds, TextPainter, c1text, null);
            }

            // Text anchors are handled here as named paths over their own rectangles. Non-text
            // anchors go through MakeLinksInfo instead.
            foreach (C1Anchor anchor in rf.RenderObject.Anchors)
            {
                if (anchor is C1AnchorText)
                {
                    string name = _xpsC1DocPage.XpsC1Doc.PopAnchor(XpsUtil.MakeNormalizedName(rf.RenderObject.GetAnchorName(anchor)));
                    if (!string.IsNullOrEmpty(name))
                    {
                        RectangleD rc = RectangleD.Empty;
                        bool b = false;
                        rf.GetAnchorRect(anchor, ref rc, ref b);
                        // GetAnchorRect reports through b whether this fragment holds the anchor's
                        // rectangle; otherwise nothing is added.
                        if (b)
                        {
                            rc = Utils.ConvertUnits(rc, Document.ResolvedUnit, UnitTypeEnum.Pixel, Document.CreationDpi, Document.CreationDpi,
                                _xpsC1DocPage.XpsDpi, _xpsC1DocPage.XpsDpi);
                            rc.Offset(bounds.Location);
                            AddNamedPath(rc, name);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Collects the names of the fragment's non-text anchors, skipping names that come back
        /// empty from PopAnchor. The list stays null when the object has no anchors at all.
        /// </summary>
        protected LinksInfo MakeLinksInfo(RenderFragment rf)
        {
            List<string> namesAndTargets = null;
            if (rf.RenderObject.HasAnchors)
            {
                namesAndTargets = new List<string>();
                foreach (C1Anchor anchor in rf.RenderObject.Anchors)
                {
                    if (!(anchor is C1AnchorText))
                    {
                        string name = _xpsC1DocPage.XpsC1Doc.PopAnchor(XpsUtil.MakeNormalizedName(rf.RenderObject.GetAnchorName(anchor)));
                        if (!string.IsNullOrEmpty(name))
                        {
                            namesAndTargets.Add(name);
                        }
                    }
                }
            }

            return new LinksInfo(GetHyperlinkTargetUri(rf), namesAndTargets);
        }

        /// <summary>
        /// Returns null when the render object reports no link target for this fragment; otherwise
        /// resolves the hyperlink's target.
        /// </summary>
        public string GetHyperlinkTargetUri(RenderFragment rf)
        {
            if (rf.RenderObject.GetLinkTarget(rf) == null)
            {
                return null;
            }
            return GetHyperlinkTargetUri(rf.RenderObject.Hyperlink.LinkTarget, rf);
        }

        public string GetHyperlinkTargetUri(C1.FenleVel.Util.C1TextBase.LineRangeBase lf, RenderFragment rf)
        {
            if (lf.Item.LinkTarget == null)
            {
                return null;
            }
            return GetHyperlinkTargetUri(lf.Item.LinkTarget, rf);
        }
        
        /// <summary>
        /// Anchors map to "&lt;sequence URI&gt;#&lt;normalized name&gt;" and page targets to
        /// "&lt;sequence URI&gt;#&lt;page number&gt;". File targets use URL if it is a well-formed
        /// URI, else PdfURL, else null. Document locations, external anchors and other target types
        /// give null, so no link is written for them.
        /// </summary>
        public string GetHyperlinkTargetUri(C1LinkTarget tgt, RenderFragment frag)
        {
            if (tgt == null)
            {
                return null;
            }

            if (tgt is C1LinkTargetAnchor)
            {
                return string.Format(CultureInfo.InvariantCulture, _fdseqLinkTargetFmt, 
                    XpsUtil.MakeNormalizedName(((C1LinkTargetAnchor)tgt).AnchorName));
            }

            if (tgt is C1LinkTargetDocumentLocation)
            {
                return null;
            }

            if (tgt is C1LinkTargetExternalAnchor)
            {
                return null;
            }

            if (tgt is C1LinkTargetFile)
            {
                // Prevents System.UriFormatException
                if (Uri.IsWellFormedUriString(tgt.URL, UriKind.RelativeOrAbsolute))
                {
                    return tgt.URL;
                }
                else if (Uri.IsWellFormedUriString(tgt.PdfURL, UriKind.RelativeOrAbsolute))
                {
                    return tgt.PdfURL;
                }
                return null;
            }

            if (tgt is C1LinkTargetPage)
            {
                // Every page jump needs the fragment's page, so without a fragment there is no
                // target.
                if (frag == null)
                {
                    return null;
                }
                C1LinkTargetPage ltp = (C1LinkTargetPage)tgt;
                int pageno;
                // Page numbers are 1-based and Index is 0-based. On Index 4 (page 5), Next gives
                // 6, Previous gives 4, and Relative with PageNo 2 gives 7. The result is not
                // range-checked here.
                switch (ltp.PageJumpType)
                {
                    case PageJumpTypeEnum.Absolute:
                        pageno = ltp.PageNo;
                        break;
                    case PageJumpTypeEnum.First:
                        pageno = 1;
                        break;
                    case PageJumpTypeEnum.Last:
                        pageno = frag.Page.PageCount;
                        break;
                    case PageJumpTypeEnum.Next:
                        pageno = frag.Page.Index + 2;
                        break;
                    case PageJumpTypeEnum.Previous:
                        pageno = frag.Page.Index;
                        break;
                    case PageJumpTypeEnum.Relative:
                        pageno = frag.Page.Index + 1 + ltp.PageNo;
                        break;
                    default:
                        return null;
                }
                return string.Format(CultureInfo.InvariantCulture, _fdseqLinkTargetFmt, pageno);
            }

            return null;
        }

        /// <summary>
        /// Unrotated variant.
        /// </summary>
        public void WriteC1Image(RectangleD bounds, System.Drawing.Image image, string imageName, IImageAlign imageAlign, LinksInfo li)
        {
            WriteC1Image(bounds, 0, image, imageName, imageAlign, li);
        }

        /// <summary>
        /// The image must already be in the document's image table under the key built from the
        /// image and its name; it is looked up, not added. A null image writes nothing.
        /// </summary>
        public void WriteC1Image(RectangleD bounds, double angle, System.Drawing.Image image, string imageName, IImageAlign imageAlign, LinksInfo li)
        {
            if (image != null)
            {
                object key = XpsPagedImages.PagedImage.MakeKey(image, imageName);
                XpsImageInfo xii = _xpsC1DocPage.XpsC1Doc.Images[key];

                FillRectangle(bounds, angle, xii, imageAlign, _xpsC1DocPage.XpsDpi, li);
            }
        }

        /// <summary>
        /// Returns the border for one side, or Empty when nothing should be drawn. A side is
        /// dropped where the fragment is not at the object's edge and the matching split mode is
        /// None, or when its width is zero. A missing style value and a non-border property also
        /// give Empty.
        /// </summary>
        LineDef _getBorder(RenderFragment rf, int style_prop)
        {
            switch (style_prop)
            {
                case (int)DocumentStylePropEnum.BordersLeft:
                    if (!rf.LeftEdge && rf.RenderObject.BordersSplitHorzMode == BordersSplitMode.None)
                    {
                        return LineDef.Empty;
                    }
                    break;
                case (int)DocumentStylePropEnum.BordersTop:
                    if (!rf.TopEdge && rf.RenderObject.BordersSplitVertMode == BordersSplitMode.None)
                    {
                        return LineDef.Empty;
                    }
                    break;
                case (int)DocumentStylePropEnum.BordersRight:
                    if (!rf.RightEdge && rf.RenderObject.BordersSplitHorzMode == BordersSplitMode.None)
                    {
                        return LineDef.Empty;
                    }
                    break;
                case (int)DocumentStylePropEnum.BordersBottom:
                    if (!rf.BottomEdge && rf.RenderObject.BordersSplitVertMode == BordersSplitMode.None)
                    {
                        return LineDef.Empty;
                    }
                    break;
                default:
                    return LineDef.Empty;
            }

            LineDef brd = (LineDef)rf.RenderObject.Style.GetPropValue(style_prop, rf) ?? LineDef.Empty;
            if (brd.Width.Value == 0)
            {
                return LineDef.Empty;
            }

            return brd;
        }

        /// <summary>
        /// Cookie for BordersPainter. Only the fragment and the offsets are read there; the painter
        /// uses the rectangle passed in, not Borders.
        /// </summary>
        class BordersPainterCookie
        {
            public RenderFragment RenderFragment;
            public System.Drawing.Rectangle Borders;
            public OffsetsI BordersOffsets;

            public BordersPainterCookie(RenderFragment rf, System.Drawing.Rectangle rcBorder, OffsetsI bordersOffsets)
            {
                this.RenderFragment = rf;
                this.Borders = rcBorder;
                BordersOffsets = bordersOffsets;
            }
        }

        /// <summary>
        /// Lets the fragment paint its own borders with GDI+ into the fallback metafile.
        /// </summary>
        private void BordersPainter(Graphics graphics, System.Drawing.Rectangle rc, object cookie)
        {
            BordersPainterCookie bpc = (BordersPainterCookie)cookie;
            bpc.RenderFragment.PaintBorders(graphics, rc, bpc.BordersOffsets);
        }

        /// <summary>
        /// Moves each side inward by half its thickness, giving the midline on which a centered
        /// stroke stays inside the outer bounds. Example: bounds (0,0,100,50) with 4 on every side
        /// gives (2,2,96,46), before rounding is applied from the style.
        /// </summary>
        RoundRectangleD GetRoundBordersMidRectangle(RectangleD outerBounds, OffsetsI borders, Style style, RenderFragment rf)
        {
            outerBounds.X += borders.Left / 2;
            outerBounds.Y += borders.Top / 2;
            outerBounds.Width -= borders.Left / 2 + borders.Right / 2;
            outerBounds.Height -= borders.Top / 2 + borders.Bottom / 2;

            return XpsC1DocPage.MakeRoundBordersRectangle(outerBounds, style, rf);
        }

        /// <summary>
        /// One run of the border perimeter between two RectTo corner points, drawn with a single
        /// color and thickness.
        /// </summary>
        class BorderFragDesc
        {
            public int From;
            public int To;
            public System.Drawing.Color Color;
            public double Thickness;

            public BorderFragDesc(int from, int to, System.Drawing.Color color, double thickness)
            {
                From = from;
                To = to;
                Color = color;
                Thickness = thickness;
            }
        }

        /// <summary>
        /// Border strategies, checked in order. Any non-solid dash rasterizes all borders without a
        /// clip. Four equal non-empty sides become one rectangle stroke. A round border becomes
        /// merged same-color runs. Otherwise up to four straight lines are drawn.
        /// </summary>
        public void WriteC1Borders(RenderFragment rf, System.Drawing.Rectangle bounds, OffsetsI borders)
        {
            Style style = rf.RenderObject.Style;

            LineDef left = _getBorder(rf, (int)DocumentStylePropEnum.BordersLeft);
            LineDef top = _getBorder(rf, (int)DocumentStylePropEnum.BordersTop);
            LineDef right = _getBorder(rf, (int)DocumentStylePropEnum.BordersRight);
            LineDef bottom = _getBorder(rf, (int)DocumentStylePropEnum.BordersBottom);
            if (left.DashStyle != DashStyle.Solid ||
                top.DashStyle != DashStyle.Solid ||
                right.DashStyle != DashStyle.Solid ||
                bottom.DashStyle != DashStyle.Solid)
            {
                FallbackWrite(bounds, System.Drawing.Rectangle.Empty, BordersPainter,
                    new BordersPainterCookie(rf, bounds, borders), null);
                return;
            }

            // All sides are equal, so the top color and thickness stand for the whole stroke.
            if (!left.IsEmpty() && left.Equals(top) && left.Equals(right) && left.Equals(bottom))
            {
                RoundRectangleD revt = GetRoundBordersMidRectangle(bounds, borders, style, rf);
                DrawRectangle(revt, top.Color, borders.Top);
                return;
            }

            if (style.IsBorderRound(rf))
            {
                RoundRectangleD revt = GetRoundBordersMidRectangle(bounds, borders, style, rf);

                // Walks top, right, bottom, left and extends the previous run when a side has that
                // run's color, so no joint appears inside a same-color stretch. Example: red top
                // and right with blue bottom and left gives two runs, TopLeft→RightBottom in red
                // and BottomRight→LeftTop in blue. A merged run keeps the thickness of its first
                // side.
                List<BorderFragDesc> brds = new List<BorderFragDesc>();
                if (!top.IsEmpty())
                {
                    brds.Add(new BorderFragDesc((int)XpsMarkupWriter.RectTo.TopLeft,
                        (int)XpsMarkupWriter.RectTo.TopRight, top.Color, borders.Top));
                }
                if (!right.IsEmpty() && right.Color == top.Color)
                {
                    brds[brds.Count - 1].To = (int)XpsMarkupWriter.RectTo.RightBottom;
                }
                else
                {
                    brds.Add(new BorderFragDesc((int)XpsMarkupWriter.RectTo.RightTop,
                        (int)XpsMarkupWriter.RectTo.RightBottom, right.Color, borders.Right));
                }
                if (!bottom.IsEmpty() && bottom.Color == right.Color)
                {
                    brds[brds.Count - 1].To = (int)XpsMarkupWriter.RectTo.BottomLeft;
                }
                else
                {
                    brds.Add(new BorderFragDesc((int)XpsMarkupWriter.RectTo.BottomRight,
                        (int)XpsMarkupWriter.RectTo.BottomLeft, bottom.Color, borders.Bottom));
                }
                if (!left.IsEmpty() && left.Color == bottom.Color)
                {
                    brds[brds.Count - 1].To = (int)XpsMarkupWriter.RectTo.LeftTop;
                }
                else
                {
                    brds.Add(new BorderFragDesc((int)XpsMarkupWriter.RectTo.LeftBottom,
                        (int)XpsMarkupWriter.RectTo.LeftTop, left.Color, borders.Left));
                }
                // Wrap-around: when left matches top, the last run's start is moved onto the first
                // run and the last run is removed. The left-to-top stretch then becomes a single
                // run.
                if (!left.IsEmpty() && left.Color == top.Color)
                {
                    brds[0].From = brds[brds.Count - 1].From;
                    brds.RemoveAt(brds.Count - 1);
                }

                foreach (BorderFragDesc brd in brds)
                {
                    // Flat caps stop abutting runs from overlapping at their joints.
                    DrawRoundRectangleFragment(revt, brd.From, brd.To, brd.Color, brd.Thickness,
                        XpsMarkupWriter.LineCap.Flat, null);
                }
                return;
            }

            // Vertical lines run only between the inner edges of the top and bottom borders, while
            // horizontal lines span the full width, so the corners belong to the top and bottom
            // lines. Each line is centered half its thickness inside bounds.
            if (!left.IsEmpty())
            {
                DrawLine(new PointD(bounds.Left + borders.Left / 2, bounds.Top + borders.Top),
                    new PointD(bounds.Left + borders.Left / 2, bounds.Bottom - borders.Bottom),
                    left.Color, borders.Left, XpsMarkupWriter.LineCap.Flat, null);
            }
            if (!right.IsEmpty())
            {
                DrawLine(new PointD(bounds.Right - borders.Right / 2, bounds.Top + borders.Top),
                    new PointD(bounds.Right - borders.Right / 2, bounds.Bottom - borders.Bottom),
                    right.Color, borders.Right, XpsMarkupWriter.LineCap.Flat, null);
            }
            if (!top.IsEmpty())
            {
                DrawLine(new PointD(bounds.Left, bounds.Top + borders.Top / 2),
                    new PointD(bounds.Right, bounds.Top + borders.Top / 2),
                    top.Color, borders.Top, XpsMarkupWriter.LineCap.Flat, null);
            }
            if (!bottom.IsEmpty())
            {
                DrawLine(new PointD(bounds.Left, bounds.Bottom - borders.Bottom / 2),
                    new PointD(bounds.Right, bounds.Bottom - borders.Bottom / 2),
                    bottom.Color, borders.Bottom, XpsMarkupWriter.LineCap.Flat, null);
            }
        }
    }
}
