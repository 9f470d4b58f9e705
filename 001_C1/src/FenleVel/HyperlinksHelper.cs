/*
 * Embeds hyperlink, anchor and metafile-info markers into GDI output as binary comment records. On
 * the reading side it replays a metafile to rebuild hyperlink areas, anchor positions and outline
 * entries from those records. HyperlinksHelper converts page-unit coordinates to device pixels and
 * serializes each marker as a uint code, four rectangle edges, a UTF-16 character count and the
 * tag text. It also wraps drawing in begin/end marker pairs that must be written in that order.
 * MetafileHyperlinksHelper enumerates records through one callback that keeps pending link, anchor
 * and state fields between calls, so a marker without its own rectangle takes its area from the
 * drawing records after it.
 */
namespace C1.FenleVel
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.IO;
    using C1.Util.Win;
    using System.Text;
    using System.Drawing.Imaging;
    using System.ComponentModel;

    internal static partial class HyperlinksHelper
    {
        /// <summary>
        /// Kinds a parsed comment record is sorted into; the reading callback acts on the link,
        /// anchor, outline and document link begin/end kinds and passes over Unknown and
        /// C1MetafileInfo.
        /// </summary>
        public enum CommentRecordTypeEnum
        {
            Unknown,
            C1ReportLink,
            C1ReportAnchor,
            C1ReportOutline,
            C1DocumentLinkBegin,
            C1DocumentLinkEnd,
            C1MetafileInfo,
        }

        /// <summary>
        /// Leading uint code of each record written here (anchor, start of a link, end of a link),
        /// by which a reader tells the records apart.
        /// </summary>
        private const uint C1_DOCUMENT_ANCHOR = 0x88880001;
        private const uint C1_DOCUMENT_LINK_BEGIN = 0x88880002;
        private const uint C1_DOCUMENT_LINK_END = 0x88880003;

        /// <summary>
        /// Serializes a link-start record: code, then Left, Top, Right and Bottom as 32-bit ints,
        /// then the tag's character count as a uint, then the UTF-16 tag bytes. For tag "abc" that
        /// is 4 + 16 + 4 + 6 = 30 bytes, and the count field holds 3, so the byte length is twice
        /// the count. Rectangle.Empty is written as four zero edges.
        /// </summary>
        private static byte[] EncodeStartOfHyperlink(C1Hyperlink hyperlink, C1LinkTarget linkTarget, Rectangle hyperlinkMetafileRect, float dpiX, float dpiY)
        {
            // The tag text comes from the link for the given target; CreateHyperlinkFromBeginTag
            // turns it back into a link through C1Hyperlink.FromMetafileTag.
            string hyperlinkTag = hyperlink.ToMetafileTag(linkTarget);
            byte[] hyperlinkData = System.Text.Encoding.Unicode.GetBytes(hyperlinkTag);

            MemoryStream ms = new MemoryStream();
            BinaryWriter bw = new BinaryWriter(ms);

            bw.Write(C1_DOCUMENT_LINK_BEGIN);
            bw.Write(hyperlinkMetafileRect.Left);
            bw.Write(hyperlinkMetafileRect.Top);
            bw.Write(hyperlinkMetafileRect.Right);
            bw.Write(hyperlinkMetafileRect.Bottom);
            bw.Write((uint)hyperlinkTag.Length);
            bw.Write(hyperlinkData);
            // Flush pushes any buffered bytes into the MemoryStream before ToArray copies its
            // contents.
            bw.Flush();

            return ms.ToArray();
        }

        /// <summary>
        /// The end-of-link record is only the 4-byte code, with no rectangle or text.
        /// </summary>
        private static byte[] EncodeEndOfHyperlink()
        {
            MemoryStream ms = new MemoryStream();
            BinaryWriter bw = new BinaryWriter(ms);

            bw.Write(C1_DOCUMENT_LINK_END);
            bw.Flush();

            return ms.ToArray();
        }

        /// <summary>
        /// Converts a page-unit rectangle to device pixels, X and Width with the horizontal DPI and
        /// Y and Height with the vertical one. Each part is truncated on its own, so the far edge
        /// can be a pixel off from the exact converted value.
        /// </summary>
        private static Rectangle ConvertFromCoord(RectangleF graphicsRect, float dpiX, float dpiY, GraphicsUnit unit)
        {
            return new Rectangle(
                ConvertFromCoord(graphicsRect.X, dpiX, unit),
                ConvertFromCoord(graphicsRect.Y, dpiY, unit),
                ConvertFromCoord(graphicsRect.Width, dpiX, unit),
                ConvertFromCoord(graphicsRect.Height, dpiY, unit)
                );
        }

        /// <summary>
        /// Pixels are coord times DPI divided by the unit's count per inch: 75 for Display, 300 for
        /// Document, 1 for Inch, 25.4 for Millimeter and 72 for Point, while Pixel passes through.
        /// The cast truncates toward zero, so 10 points at 96 DPI give 13.33, which becomes 13.
        /// Units not listed, such as World, throw.
        /// </summary>
        private static int ConvertFromCoord(float coord, float dpi, GraphicsUnit unit)
        {
            switch (unit)
            {
                case GraphicsUnit.Display:
                    return (int)(coord * dpi / 75f);
                case GraphicsUnit.Document:
                    return (int)(coord * dpi / 300f);
                case GraphicsUnit.Inch:
                    return (int)(coord * dpi);
                case GraphicsUnit.Millimeter:
                    return (int)(coord * dpi / 25.4f);
                case GraphicsUnit.Pixel:
                    return (int)coord;
                case GraphicsUnit.Point:
                    return (int)(coord * dpi / 72f);
            }
            throw new Exception("Cannot draw hyperlink on this Graphics.");
        }

        /// <summary>
        /// Inverse of the pixel conversion, kept as a float without truncation: 48 pixels at 96 DPI
        /// in Point units give 48 / 96 * 72 = 36.
        /// </summary>
        private static float ConvertToCoord(int coordPx, float dpi, GraphicsUnit unit)
        {
            switch (unit)
            {
                case GraphicsUnit.Display:
                    return coordPx / dpi * 75f;
                case GraphicsUnit.Document:
                    return coordPx / dpi * 300f;
                case GraphicsUnit.Inch:
                    return coordPx / dpi;
                case GraphicsUnit.Millimeter:
                    return coordPx / dpi * 25.4f;
                case GraphicsUnit.Pixel:
                    return coordPx;
                case GraphicsUnit.Point:
                    return coordPx / dpi * 72f;
            }
            throw new Exception("Cannot draw hyperlink on this Graphics.");
        }

        /// <summary>
        /// An anchor tag is "%PDFName|" plus the name, and Substring(9) skips that 9-character
        /// prefix, so "%PDFName|Intro" yields the anchor "Intro". Tags without the prefix give
        /// null.
        /// </summary>
        internal static C1Anchor CreateAnchorFromTag(string tag)
        {
            if (tag.StartsWith("%PDFName|"))
            {
                return new C1Anchor(tag.Substring(9));
            }
            return null;
        }
        /// <summary>
        /// Reads a tag of the form "%PDFLink|target", where the text between the first '|' and any
        /// second one is the target. "%PDFLink|#top" gives a link built directly from "#top", and
        /// "%PDFLink|a.pdf" gives a link to the file target "a.pdf".
        /// </summary>
        internal static C1Hyperlink CreateHyperlinkFromLinkTag(string tag)
        {
            if (!tag.StartsWith("%PDFLink|"))
            {
                return null;
            }
            string[] p = tag.Split('|');
            if (p.Length < 1)
            {
                return null;
            }
            if (p[1].StartsWith("#"))
            {
                return new C1Hyperlink(p[1]);
            }
            return new C1Hyperlink(new C1LinkTargetFile(p[1]));
        }

        /// <summary>
        /// Any exception from FromMetafileTag is swallowed and turned into null, so the callback
        /// ignores a begin record it cannot decode instead of stopping the enumeration.
        /// </summary>
        internal static C1Hyperlink CreateHyperlinkFromBeginTag(string tag)
        {
            try
            {
                return C1Hyperlink.FromMetafileTag(tag);
            }
            catch (Exception)
            {
            }
            return null;
        }

        /// <summary>
        /// Every begin-write overload ends in the hdc overload that takes a pixel rectangle. A
        /// begin must be followed by EndWriteHyperlinkToMetafile once the link's content is drawn,
        /// so a reader can close the link. With Rectangle.Empty the link carries no area of its own
        /// and a reader takes it from the drawing that follows.
        /// </summary>
        public static void BeginWriteHyperlinkToMetafile(Graphics graphics,
        C1Hyperlink hyperlink, C1LinkTarget linkTarget)
        {
            BeginWriteHyperlinkToMetafile(graphics, hyperlink, linkTarget, Rectangle.Empty);
        }

        public static void BeginWriteHyperlinkToMetafile(Graphics graphics,
        C1Hyperlink hyperlink, C1LinkTarget linkTarget, RectangleF hyperlinkGraphicsRect)
        {
            // The rectangle is converted with the Graphics' own DPI and PageUnit, so it lands
            // where the content is drawn.
            Rectangle hyperlinkMetafileRect = ConvertFromCoord(hyperlinkGraphicsRect, graphics.DpiX, graphics.DpiY, graphics.PageUnit);
            BeginWriteHyperlinkToMetafile(graphics, hyperlink, linkTarget, hyperlinkMetafileRect);
        }

        public static void BeginWriteHyperlinkToMetafile(Graphics graphics,
        C1Hyperlink hyperlink, C1LinkTarget linkTarget, Rectangle hyperlinkMetafileRect)
        {
            // GetHdc locks the Graphics for GDI use, and ReleaseHdc must follow before the
            // Graphics is drawn on again.
            IntPtr hdc = graphics.GetHdc();
            BeginWriteHyperlinkToMetafile(hdc, hyperlink, linkTarget, hyperlinkMetafileRect);
            graphics.ReleaseHdc(hdc);
        }

        public static void BeginWriteHyperlinkToMetafile(IntPtr hdc,
        C1Hyperlink hyperlink, C1LinkTarget linkTarget)
        {
            BeginWriteHyperlinkToMetafile(hdc, hyperlink, linkTarget, Rectangle.Empty);
        }

        /// <summary>
        /// Writes the end marker that closes the link most recently begun.
        /// </summary>
        public static void EndWriteHyperlinkToMetafile(Graphics graphics)
        {
            IntPtr hdc = graphics.GetHdc();
            EndWriteHyperlinkToMetafile(hdc);
            graphics.ReleaseHdc(hdc);
        }

        /// <summary>
        /// Same layout as a link-start record, but with the anchor code and a "%PDFName|" tag,
        /// which is the form CreateAnchorFromTag parses.
        /// </summary>
        private static byte[] EncodeAnchor(string anchorName, Rectangle anchorMetafileRect)
        {
            string anchorTag = "%PDFName|" + anchorName;
            byte[] anchorData = System.Text.Encoding.Unicode.GetBytes(anchorTag);

            MemoryStream ms = new MemoryStream();
            BinaryWriter bw = new BinaryWriter(ms);

            bw.Write(C1_DOCUMENT_ANCHOR);
            bw.Write(anchorMetafileRect.Left);
            bw.Write(anchorMetafileRect.Top);
            bw.Write(anchorMetafileRect.Right);
            bw.Write(anchorMetafileRect.Bottom);
            bw.Write((uint)anchorTag.Length);
            bw.Write(anchorData);
            bw.Flush();

            return ms.ToArray();
        }

        /// <summary>
        /// The anchor overloads mirror the link ones: page-unit rectangles are converted to pixels.
        /// With no rectangle, a reader takes the anchor position from the next text record.
        /// </summary>
        public static void WriteAnchorToMetafile(Graphics graphics, string anchorName, RectangleF anchorGraphicsRect)
        {
            Rectangle anchorMetafileRect = ConvertFromCoord(anchorGraphicsRect, graphics.DpiX, graphics.DpiY, graphics.PageUnit);
            WriteAnchorToMetafile(graphics, anchorName, anchorMetafileRect);
        }

        public static void WriteAnchorToMetafile(Graphics graphics, string anchorName)
        {
            WriteAnchorToMetafile(graphics, anchorName, Rectangle.Empty);
        }

        public static void WriteAnchorToMetafile(Graphics graphics, string anchorName, Rectangle anchorMetafileRect)
        {
            IntPtr hdc = graphics.GetHdc();
            WriteAnchorToMetafile(hdc, anchorName, anchorMetafileRect);
            graphics.ReleaseHdc(hdc);
        }

        public static void WriteAnchorToMetafile(IntPtr hdc, string anchorName)
        {
            WriteAnchorToMetafile(hdc, anchorName, Rectangle.Empty);
        }

        /// <summary>
        /// Draws text through GDI directly, wrapped in begin and end link markers, so the link
        /// record sits just before the text record a reader uses for the link's area. Returns the
        /// text extent in the Graphics' page unit.
        /// </summary>
        public static unsafe SizeF DrawHyperlinkText(Graphics graphics, string text, Font font,
            Color textColor, float x, float y, C1Hyperlink hyperlink, C1LinkTarget linkTarget)
        {
            // The position goes through the same pixel conversion as the marker rectangles before
            // it reaches ExtTextOut.
            int xpx = ConvertFromCoord(x, graphics.DpiX, graphics.PageUnit);
            int ypx = ConvertFromCoord(y, graphics.DpiY, graphics.PageUnit);

            Win32.LOGFONT lf = new Win32.LOGFONT();
            // GDI needs a font handle built from a LOGFONT, because the managed Font cannot be
            // selected into an HDC.
            GraphicsUtils.ToLogFont(font, lf);

            IntPtr hdc = graphics.GetHdc();
            IntPtr hFont = Win32.CreateFontIndirect(lf);
            // The previous font and text color are kept so the device context is restored before
            // ReleaseHdc.
            IntPtr hOldFont = Win32.SelectObject(hdc, hFont);
            int oldColor = Win32.GetTextColor(hdc);

            Win32.SetTextColor(hdc, ColorTranslator.ToWin32(textColor));
            // The begin marker carries no rectangle, so a reader takes the link's area from the
            // bounds of the text record that follows.
            BeginWriteHyperlinkToMetafile(hdc, hyperlink, linkTarget);
            // Options 0 with null rectangle and spacing arrays draw without clipping and with
            // default character spacing.
            Win32.ExtTextOut(hdc, xpx, ypx, 0, null, text, text.Length, null);
            EndWriteHyperlinkToMetafile(hdc);

            Size size = new Size();
            // Measured with the same selected font, so the extent matches what was just drawn.
            Win32.GetTextExtentPoint32(hdc, text, text.Length, ref size);

            Win32.SetTextColor(hdc, oldColor);
            // The old font is selected back before DeleteObject, because GDI does not free a font
            // while a device context still has it selected.
            Win32.SelectObject(hdc, hOldFont);
            Win32.DeleteObject(hFont);
            graphics.ReleaseHdc(hdc);

            // The pixel extent is turned back into page units: 64 by 16 pixels at 96 DPI in Point
            // units give 48 by 12.
            return new SizeF(ConvertToCoord(size.Width, graphics.DpiX, graphics.PageUnit),
                             ConvertToCoord(size.Height, graphics.DpiY, graphics.PageUnit));
        }

        /// <summary>
        /// Lets callers stack lines: with incY set, y = 100 and a drawn height of 12 leave y at 112
        /// for the next call.
        /// </summary>
        public static SizeF DrawHyperlinkText(Graphics graphics, string text, Font font,
            Color textColor, float x, ref float y, C1Hyperlink hyperlink, C1LinkTarget linkTarget, bool incY)
        {
            SizeF size = DrawHyperlinkText(graphics, text, font, textColor, x, y, hyperlink, linkTarget);
            if (incY)
            {
                y += size.Height;
            }
            return size;
        }

        /// <summary>
        /// Measures text the same way DrawHyperlinkText does but draws nothing and writes no
        /// markers, so layout computed here matches the drawn size.
        /// </summary>
        public static SizeF CalcHyperlinkText(Graphics graphics, string text, Font font)
        {
            Win32.LOGFONT lf = new Win32.LOGFONT();
            GraphicsUtils.ToLogFont(font, lf);

            IntPtr hdc = graphics.GetHdc();
            IntPtr hFont = Win32.CreateFontIndirect(lf);
            IntPtr hOldFont = Win32.SelectObject(hdc, hFont);

            Size size = new Size();
            Win32.GetTextExtentPoint32(hdc, text, text.Length, ref size);

            Win32.SelectObject(hdc, hOldFont);
            Win32.DeleteObject(hFont);
            graphics.ReleaseHdc(hdc);

            return new SizeF(ConvertToCoord(size.Width, graphics.DpiX, graphics.PageUnit), 
                             ConvertToCoord(size.Height, graphics.DpiY, graphics.PageUnit));
        }

        /// <summary>
        /// Records the page size in millimetres and the DPI in the output through C1MetafileInfo;
        /// the Graphics and HDC overloads differ only in the target.
        /// </summary>
        public static void WriteMetafileInfo(Graphics g, float widthMm, float heightMm, float dpiX, float dpiY)
        {
            C1MetafileInfo metaInfo = new C1MetafileInfo(widthMm, heightMm, dpiX, dpiY);
            metaInfo.WriteToMetafile(g);
        }

        public static void WriteMetafileInfo(IntPtr hdc, float widthMm, float heightMm, float dpiX, float dpiY)
        {
            C1MetafileInfo metaInfo = new C1MetafileInfo(widthMm, heightMm, dpiX, dpiY);
            metaInfo.WriteToMetafile(hdc);
        }
    }

    /// <summary>
    /// Rebuilds hyperlink areas, anchor positions and outline entries for one metafile page by
    /// replaying its records. Each public call stores its target collections, page index and scale
    /// factors in fields, runs EnumerateMetafile with EnumMetafileCallback, and then clears those
    /// fields. Between records the callback keeps a pending link or anchor and a state. Because of
    /// these shared fields, an instance handles one enumeration at a time.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class MetafileHyperlinksHelper
    {
        /// <summary>
        /// VS states close at the first record that yields a rectangle, while C1HyperlinkStarted
        /// stays open until an end record.
        /// </summary>
        internal enum EnumMetafileStateEnum
        {
            None,                 // Not started VS hyperlink and anchor
            VSLinkStarted,        // Started VS hyperlink
            VSAnchorStarted,      // Started VS anchor
            C1HyperlinkStarted,   // Started C1 hyperlink
        }
        private Metafile _metafile = null;
        private EnumMetafileStateEnum _state = EnumMetafileStateEnum.None;
        /// <summary>
        /// The link or anchor being built across records. A start record sets it, and it is cleared
        /// once it has been added.
        /// </summary>
        private C1HyperlinkInfo _hyperlinkInfo = null;
        private C1AnchorInfo _anchorInfo = null;
        /// <summary>
        /// True when the start record carried its own rectangle; later drawing records then add no
        /// area.
        /// </summary>
        private bool _areaSpecified = false;
        private int _pageIndex = 0;
        private C1HyperlinkInfoCollection _hyperlinks = null;
        private C1AnchorInfoCollection _anchors = null;
        private List<EmfOutlineHeader> _outlines = null;
        /// <summary>
        /// Factors from metafile pixels to the requested DPI, applied to every stored rectangle and
        /// point.
        /// </summary>
        private float _koefX;
        private float _koefY;

        /// <summary>
        /// When IsScreenRealResolution reports false for the metafile's resolution, each factor is
        /// the requested DPI over the metafile DPI, for example 300 / 96 = 3.125. Otherwise
        /// positions keep metafile pixels.
        /// </summary>
        private void CalcKoeffs(float dpiX, float dpiY)
        {
            if (GraphicsUtils.IsScreenRealResolution(_metafile.HorizontalResolution, _metafile.VerticalResolution) == false)
            {
                _koefX = dpiX / _metafile.HorizontalResolution;
                _koefY = dpiY / _metafile.VerticalResolution;
            }
            else
            {
                _koefX = _koefY = 1;
            }
        }
        /// <summary>
        /// Each part is scaled and rounded on its own, so X = 10 with factor 3.125 becomes 31.25
        /// before Utils.Round.
        /// </summary>
        private Rectangle ScaleRect(Rectangle rect)
        {
            return new Rectangle(
                Utils.Round(rect.X * _koefX),
                Utils.Round(rect.Y * _koefY),
                Utils.Round(rect.Width * _koefX),
                Utils.Round(rect.Height * _koefY)
                );
        }

        private Point ScalePoint(Point point)
        {
            return new Point(
                Utils.Round(point.X * _koefX),
                Utils.Round(point.Y * _koefY)
                );
        }


        /// <summary>
        /// Enumerate metafile entries and add hyperlink and anchor info
        /// </summary>
        /// <param name="recordType">Record type</param>
        /// <param name="flags">Flags</param>
        /// <param name="dataSize">Data size</param>
        /// <param name="data">Data</param>
        /// <param name="callbackData">Callback data</param>
        /// <returns>Whether to continue enumeration</returns>
        private unsafe bool EnumMetafileCallback(EmfPlusRecordType recordType, int flags, int dataSize, IntPtr data, PlayRecordCallback callbackData)
        {
            // C1 hyperlinks and anchors
            if (recordType == EmfPlusRecordType.EmfGdiComment || (int)recordType == 0x4003)    // Common for both EMF and EMF+
            {
                // Comment records of either tested record type are decoded into a kind, tag text
                // and rectangle; records that ParseCommentRecord rejects are passed over.
                HyperlinksHelper.CommentRecordTypeEnum type;
                string tag;
                Rectangle rect;
                if (HyperlinksHelper.ParseCommentRecord(data, dataSize, recordType, out type, out tag, out rect))
                {
                    switch (type)
                    {
                        // Anchors are gathered only when an anchor collection was supplied. With a
                        // rectangle, the anchor is added at once at its scaled top-left. Without
                        // one, it waits in VSAnchorStarted for the next text record to give its
                        // position.
                        case HyperlinksHelper.CommentRecordTypeEnum.C1ReportAnchor:
                            if (_anchors != null)
                            {
                                _areaSpecified = rect != Rectangle.Empty;
                                C1Anchor anchor = HyperlinksHelper.CreateAnchorFromTag(tag);
                                if (anchor != null)
                                {
                                    if (_areaSpecified)
                                    {
                                        _anchorInfo = new C1AnchorInfo(anchor, _pageIndex, (PointD)ScalePoint(rect.Location));
                                        _anchors.Add(_anchorInfo);
                                        _anchorInfo = null;
                                    }
                                    else
                                    {
                                        _anchorInfo = new C1AnchorInfo(anchor, _pageIndex, (PointD)Point.Empty);
                                        _state = EnumMetafileStateEnum.VSAnchorStarted;
                                    }
                                }
                            }
                            break;
                        // Links follow the same split. With a rectangle, the link is complete at
                        // once with one area. Without one, it waits in VSLinkStarted and closes at
                        // the next text record or the next record with bounds.
                        case HyperlinksHelper.CommentRecordTypeEnum.C1ReportLink:
                            if (_hyperlinks != null)
                            {
                                _areaSpecified = rect != Rectangle.Empty;
                                C1Hyperlink link = HyperlinksHelper.CreateHyperlinkFromLinkTag(tag);
                                if (link != null)
                                {
                                    if (_areaSpecified)
                                    {
                                        _hyperlinkInfo = new C1HyperlinkInfo(link, link.LinkTarget);
                                        _hyperlinkInfo.Areas.Add(new C1HyperlinkInfo.Area(_pageIndex, ScaleRect(rect)));
                                        _hyperlinks.Add(_hyperlinkInfo);
                                        _hyperlinkInfo = null;
                                    }
                                    else
                                    {
                                        _hyperlinkInfo = new C1HyperlinkInfo(link, link.LinkTarget);
                                        _state = EnumMetafileStateEnum.VSLinkStarted;
                                    }
                                }
                            }
                            break;
                        // A begin record opens a pending link even when it has a rectangle, and
                        // the link stays open until the end record. Without a rectangle, each
                        // following text or bounded record adds an area. A second begin before an
                        // end replaces the pending link.
                        case HyperlinksHelper.CommentRecordTypeEnum.C1DocumentLinkBegin:
                            if (_hyperlinks != null)
                            {
                                _areaSpecified = rect != Rectangle.Empty;
                                C1Hyperlink link = HyperlinksHelper.CreateHyperlinkFromBeginTag(tag);
                                if (link != null)
                                {
                                    _hyperlinkInfo = new C1HyperlinkInfo(link, link.LinkTarget);
                                    if (_areaSpecified)
                                    {
                                        _hyperlinkInfo.Areas.Add(new C1HyperlinkInfo.Area(_pageIndex, ScaleRect(rect)));
                                    }
                                    _state = EnumMetafileStateEnum.C1HyperlinkStarted;
                                }
                            }
                            break;
                        // The pending link is kept only if at least one area was found, so a link
                        // around nothing with bounds is dropped. An end with nothing pending only
                        // resets the state.
                        case HyperlinksHelper.CommentRecordTypeEnum.C1DocumentLinkEnd:
                            if (_hyperlinks != null)
                            {
                                if (_hyperlinkInfo != null && _hyperlinkInfo.Areas.Count > 0)
                                {
                                    _hyperlinks.Add(_hyperlinkInfo);
                                }
                                _state = EnumMetafileStateEnum.None;
                                _areaSpecified = false;
                                _hyperlinkInfo = null;
                            }
                            break;
                        // The first 8 characters are skipped, and the rest splits on the first '|'
                        // only. So "3|A|B" gives "3", parsed as an int, and "A|B" kept whole. A
                        // tag with no '|' in that rest is ignored.
                        case HyperlinksHelper.CommentRecordTypeEnum.C1ReportOutline:
                            if (_outlines != null)
                            {
                                string[] fields = tag.Substring(8).Split(new char[] { '|' }, 2);
                                if (fields.Length >= 2)
                                {
                                    _outlines.Add(new EmfOutlineHeader(_pageIndex, int.Parse(fields[0]), fields[1], rect));
                                }
                            }
                            break;
                    }
                }
            }
            // VS hyperlinks and anchors have to be processed in a different way
            else if (recordType == EmfPlusRecordType.EmfExtTextOutW)
            {
                // Text records matter only while an item is pending, that is, while the state is
                // not None.
                if (_state != 0)
                {
                    // The text record's bounds give the area. A link gets the scaled rectangle,
                    // and an anchor is rebuilt with the scaled top-left and an empty size, keeping
                    // its page, units and DPI. This step is skipped when the start record had its
                    // own rectangle.
                    if (!_areaSpecified)
                    {
                        Win32.EMREXTTEXTOUTW* pEmr = (Win32.EMREXTTEXTOUTW*)(data.ToPointer());
                        if (_hyperlinkInfo != null)
                        {
                            _hyperlinkInfo.Areas.Add(new C1HyperlinkInfo.Area(_pageIndex, ScaleRect(pEmr->rclBounds.ToRectangle())));
                        }
                        else if (_anchorInfo != null)
                        {
                            C1AnchorInfo newAnchor = new C1AnchorInfo(_anchorInfo.Anchor,
                                new DocumentLocation(_anchorInfo.DocumentLocation.PageNo, _anchorInfo.DocumentLocation.PageIndex,
                                    new RectangleD((PointD)ScalePoint(new Point(pEmr->rclBounds.left, pEmr->rclBounds.top)),
                                        SizeD.Empty), _anchorInfo.DocumentLocation.Units, _anchorInfo.DocumentLocation.Dpi));
                            _anchorInfo = newAnchor;
                        }
                    }
                    // A VS link or anchor ends at its first text record, whereas a
                    // C1HyperlinkStarted link stays open and keeps collecting areas from further
                    // text.
                    if (_state == EnumMetafileStateEnum.VSLinkStarted)
                    {
                        if (_hyperlinkInfo.Areas.Count > 0)
                        {
                            _hyperlinks.Add(_hyperlinkInfo);
                        }
                        _state = EnumMetafileStateEnum.None;
                        _areaSpecified = false;
                        _hyperlinkInfo = null;
                    }
                    else if (_state == EnumMetafileStateEnum.VSAnchorStarted)
                    {
                        _anchors.Add(_anchorInfo);
                        _state = EnumMetafileStateEnum.None;
                        _areaSpecified = false;
                        _hyperlinkInfo = null;
                    }
                }
            }
            else
            {
                // For other records, when a link is pending without its own rectangle and
                // GetEmfRecordRect finds bounds for this record type, those bounds become an area.
                // A VS link closes there, while a begin/end link keeps going. Pending anchors take
                // nothing from these records.
                if (_state != 0)
                {
                    if (!_areaSpecified)
                    {
                        Rectangle rect = Rectangle.Empty;
                        if (_hyperlinkInfo != null && HyperlinksHelper.GetEmfRecordRect(recordType, data, ref rect))
                        {
                            _hyperlinkInfo.Areas.Add(new C1HyperlinkInfo.Area(_pageIndex, ScaleRect(rect)));
                            if (_state == EnumMetafileStateEnum.VSLinkStarted)
                            {
                                _hyperlinks.Add(_hyperlinkInfo);
                                _state = EnumMetafileStateEnum.None;
                                _hyperlinkInfo = null;
                            }
                        }
                    }
                }
            }
            // Returning true continues the enumeration through every record.
            return true;
        }

        /// <summary>
        /// Collects the links and anchors of one page into the given collections, and a null
        /// collection turns off gathering of that kind. The 1x1 bitmap exists only to supply the
        /// Graphics that EnumerateMetafile needs. The callback runs for each record before
        /// EnumerateMetafile returns, and the references are cleared afterwards.
        /// </summary>
        public void GetHyperlinksAndAnchors(Metafile metafile, int pageIndex, C1HyperlinkInfoCollection hyperlinks, C1AnchorInfoCollection anchors, float dpiX, float dpiY)
        {
            using (Bitmap bmp = new Bitmap(1, 1))
            {
                using (Graphics g = Graphics.FromImage(bmp))
                {
                    _hyperlinks = hyperlinks;
                    _anchors = anchors;
                    _pageIndex = pageIndex;
                    _metafile = metafile;
                    CalcKoeffs(dpiX, dpiY);
                    g.EnumerateMetafile(_metafile, PointF.Empty, EnumMetafileCallback);

                    _hyperlinks = null;
                    _anchors = null;
                    _metafile = null;
                    _hyperlinkInfo = null;
                }
            }
        }
        /// <summary>
        /// Same pass for outline entries only. _hyperlinks and _anchors are null outside
        /// GetHyperlinksAndAnchors, so link and anchor records are ignored here. Returns a new
        /// list, which is empty when the page has no outline records.
        /// </summary>
        public List<EmfOutlineHeader> GetOutlines(Metafile metafile, int pageIndex, float dpiX, float dpiY)
        {
            List<EmfOutlineHeader> store = new List<EmfOutlineHeader>();

            using (Bitmap bmp = new Bitmap(1, 1))
            {
                using (Graphics g = Graphics.FromImage(bmp))
                {
                    _outlines = store;
                    _metafile = metafile;
                    _pageIndex = pageIndex;
                    CalcKoeffs(dpiX, dpiY);
                    g.EnumerateMetafile(_metafile, PointF.Empty, EnumMetafileCallback);

                    _outlines = null;
                    _metafile = null;
                }
            }
            return store;
        }
    }
}
