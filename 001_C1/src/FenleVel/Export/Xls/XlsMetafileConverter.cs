/*
 * Translates metafile drawing records into calls on an XlsMetaBook. The base converter decodes
 * each record and calls the protected overrides here, which forward shapes, images and text fields
 * to the book using the base's current pen, brush, font and alignment state. The scaling factors
 * are stored on the book, so every converter bound to one book shares the same values. GDI
 * comments carry hyperlink and bookmark markers that are kept on the book and attached to the text
 * fields drawn after them.
 */
using System;
using System.IO;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using C1.Util.Win;

namespace C1.FenleVel.Export.Xls
{
    /// <summary>
    /// Its only drawing state of its own is the path-closing flag; all output goes to the book,
    /// which Book can replace between conversions.
    /// </summary>
    internal class XlsMetafileConverter : C1.Util.MetafileConverterBase
    {
        private XlsMetaBook _book;
        /// <summary>
        /// Set by a close-figure record inside a path and cleared at each begin-path; passed to
        /// FillStroke to say whether the figure was closed.
        /// </summary>
        private bool _closeFigure;

        public XlsMetafileConverter(XlsMetaBook book)
        {
            _book = book;
        }

        internal XlsMetaBook Book
        {
            get { return _book; }
            set { _book = value; }
        }

        /// <summary>
        /// Reads and writes go straight to the book, so the base class scaling and the book always
        /// see one value.
        /// </summary>
        protected override float XFactor
        {
            get
            {
                return _book.XFactor;
            }
            set
            {
                _book.XFactor = value;
            }
        }

        protected override float YFactor
        {
            get
            {
                return _book.YFactor;
            }
            set
            {
                _book.YFactor = value;
            }
        }

        protected override bool CustomCallback(BinaryReader br, EmfPlusRecordType recordType, int flags)
        {
            bool handled = false;

            // With no callback registered on the book, the record is reported as unhandled (false)
            // so the base class processes it.
            if (_book._customCallback != null)
            {
                handled = _book._customCallback(_book, this, recordType, flags, br);
                // Rewinds the record reader after the callback so reads made by it do not leave
                // the stream part-way through the record.
                if (br != null)
                    br.BaseStream.Position = 0;
            }

            return handled;
        }

        protected override void EmfSetFillMode(FillMode mode)
        {
        }

        protected override void EmfPathCommand(EmfPlusRecordType recordType)
        {
            switch (recordType)
            {
                // The pen and brush are handed to the book here, at begin-path, not at the later
                // stroke or fill record.
                case EmfPlusRecordType.EmfBeginPath:
                    _closeFigure = false;
                    _book.BeginPath(m_pen, m_brush);
                    break;

                case EmfPlusRecordType.EmfEndPath:
                    _book.EndPath();
                    break;

                case EmfPlusRecordType.EmfCloseFigure:
                    _closeFigure = true;
                    break;

                // Stroke, fill and stroke-and-fill differ only in the fill and stroke flags passed
                // to FillStroke.
                case EmfPlusRecordType.EmfStrokePath:
                    _book.FillStroke(_closeFigure, false, true);
                    break;

                case EmfPlusRecordType.EmfFillPath:
                    _book.FillStroke(_closeFigure, true, false);
                    break;

                case EmfPlusRecordType.EmfStrokeAndFillPath:
                    _book.FillStroke(_closeFigure, true, true);
                    break;
            }
        }

        protected override void EmfGdiComment(RectangleF rc, string comment)
        {
            // Comments of the form prefix|value set state on the book: "Link|Top" splits into
            // ["Link", "Top"] and makes "Top" the hyperlink for the text that follows.
            if (comment.StartsWith("Link|") || comment.StartsWith("%PDFLink|"))
            {
                string[] parts = comment.Split('|');
                _book.Hyperlink = parts.Length > 1 ? parts[1] : string.Empty;
            }
            else if (comment.StartsWith("Name|") || comment.StartsWith("%PDFName|"))
            {
                // A name marker becomes a pending bookmark for the next text field and ends any
                // current hyperlink.
                string[] parts = comment.Split('|');
                _book._bookmark = parts.Length > 1 ? parts[1] : string.Empty;
                _book.Hyperlink = null;
            }
        }

        protected override void EmfExtTextOut(PointF pt, RectangleF rc, RectangleF rcl, string text, int fOptions, int[] lpdx, PointF[] pscl)
        {
            RectangleF rcText;
            // The measured size is used only when the record's own rectangle is not, to build a
            // box around the reference point.
            SizeF textSize = XlsMetaBook.MeasureString(text, m_metaFont);

            // Option bit 4 asks for clipping to rcl; font angles within 5 degrees of 90 or 270
            // count as vertical.
            bool hasClipRect = (fOptions & 4) != 0;
            bool isVertical = Math.Abs(m_metaFont.FontAngle - 90f) < 5f;
            bool isReverseVertical = Math.Abs(m_metaFont.FontAngle - 270f) < 5f;

            // The record rectangle is used when it contains the reference point or when the font
            // is rotated to a non-vertical angle; otherwise a box is built from the measured size.
            if (rc.Contains(pt) || (m_metaFont.FontAngle != 0f && !isVertical && !isReverseVertical))
            {
                rcText = rc;
            }
            else if (isVertical)
            {
                // Vertical text runs upward from the point, so width and height swap and the box
                // sits above it: size 40x10 at (100,200) gives (100,160,10,40).
                rcText = new RectangleF(pt.X, pt.Y - textSize.Width, textSize.Height, textSize.Width);
            }
            else if (isReverseVertical)
            {
                // Text at 270 degrees runs downward, so the swapped box sits to the left of the
                // point, starting at its Y.
                rcText = new RectangleF(pt.X - textSize.Height, pt.Y, textSize.Height, textSize.Width);
            }
            else
            {
                rcText = new RectangleF(pt.X, pt.Y, textSize.Width, textSize.Height);
            }

            if (hasClipRect)
            {
                // An empty clip rectangle, or one lying inside rc, is replaced by rc itself; if rc
                // is empty too, no clipping is applied.
                if (rcl.IsEmpty || rc.Contains(rcl))
                {
                    rcl = rc;
                }

                if (!rcl.IsEmpty)
                {
                    rcText = RectangleF.Intersect(rcText, rcl);
                    // Text whose box lies entirely outside the clip is dropped and no field is
                    // created.
                    if (rcText == RectangleF.Empty)
                        return;
                }
            }

            // Font and brush are set on the book ahead of DrawString, which creates the field for
            // this text.
            _book.SetFont(m_metaFont);
            _book.SetBrush(m_textBrush);
            XlsField field = _book.DrawString(text, rcText);
            // The hyperlink is copied onto every text field until a later comment changes it,
            // while a bookmark is attached to one field and then cleared.
            field.Hyperlink = _book.Hyperlink;
            if (_book._bookmark != null && _book._bookmark.Length > 0)
            {
                field.Bookmark = _book._bookmark;
                _book._bookmark = null;
            }

            // Word wrap is turned on when the text has any punctuation or whitespace character:
            // "A-1" wraps, "ABC" does not.
            bool wrap = false;
            for (int i = 0; i < text.Length; i++)
                if (char.IsPunctuation(text, i) || char.IsWhiteSpace(text, i))
                {
                    wrap = true;
                    break;
                }
            field.WordWrap = wrap;

            XlsFieldAlignEnum align = XlsFieldAlignEnum.General;
            // With any bit of mask 24 set the text gets bottom alignment, otherwise middle; within
            // each, both bits of mask 6 give center, bit 2 without bit 4 gives right, and anything
            // else stays General.
            if ((m_textAlign & 24) != 0)
                if ((m_textAlign & 6) == 6)
                    align = XlsFieldAlignEnum.CenterBottom;
                else if ((m_textAlign & 2) == 2)
                    align = XlsFieldAlignEnum.RightBottom;
                else
                    align = XlsFieldAlignEnum.General;
            else
                if ((m_textAlign & 6) == 6)
                    align = XlsFieldAlignEnum.CenterMiddle;
                else if ((m_textAlign & 2) == 2)
                    align = XlsFieldAlignEnum.RightMiddle;
                else
                    align = XlsFieldAlignEnum.General;

            // Total advance of the non-space characters and the widest space, taken from lpdx to
            // detect justified text.
            int singleCharLen = 0;
            int spaceCharLen = 0;

            string[] words = text.Trim().Split(new char[] { ' ' });
            int numWords = words.Length;

            // Only multi-word General text with exactly one advance per character is measured;
            // otherwise both totals stay 0.
            if (numWords > 1 && lpdx != null && align == XlsFieldAlignEnum.General)
            {
                if (lpdx.Length == text.Length)
                {
                    for (int i = 0; i < text.Length; i++)
                    {
                        if (text[i] == ' ')
                            spaceCharLen = Math.Max(lpdx[i], spaceCharLen);
                        else
                            singleCharLen += lpdx[i];
                    }
                }
            }

            // "a b c" with advances 10,6,10,6,10 gives 6*2/30 = 0.4 and keeps its alignment, while
            // spaces of 20 give 40/30 and switch to JustTop. When both totals are 0 the float
            // division yields NaN and the test is false.
            if ((float)spaceCharLen * (float)(text.Length - numWords) / singleCharLen > 0.5)
                align = XlsFieldAlignEnum.JustTop;

            field.Align = align;

            // Rotation is recorded only for non-zero angles; otherwise the field keeps its
            // default.
            if (m_metaFont.FontAngle != 0)
                field.Angle = m_metaFont.FontAngle;
        }

        protected override void EmfStretchDIBBits(BinaryReader br, IntPtr data, RectangleF rcImage, RectangleF rcClip, int dwRop, int offBmiSrc, int cbBmiSrc, int offBitsSrc, int cbBitsSrc)
        {
            // Width and height come from the bitmap header that offBmiSrc locates; height is made
            // positive because a DIB marks top-down rows with a negative height.
            br.BaseStream.Position = offBmiSrc - 4;

            int width = br.ReadInt32();
            int height = Math.Abs(br.ReadInt32());

            bool flipVert = false, flipHorz = false;
            // A negative destination size mirrors the image: the rectangle is normalized and the
            // bitmap flipped instead, so (10,50,20,-40) becomes (10,10,20,40) with a vertical
            // flip.
            if (rcImage.Height < 0)
            {
                rcImage = new RectangleF(rcImage.Left, rcImage.Top + rcImage.Height, rcImage.Width, -rcImage.Height);

                flipVert = true;
            }
            if (rcImage.Width < 0)
            {
                rcImage = new RectangleF(rcImage.Left + rcImage.Width, rcImage.Top, -rcImage.Width, rcImage.Height);
                flipHorz = true;
            }

            // The DIB is drawn 1:1 into a bitmap of its own size through GDI, with the base class
            // stretch mode and the record's raster operation; its placement and size come from
            // rcImage passed to the book.
            Bitmap bmp = new Bitmap(width, height);
            using (Graphics g = Graphics.FromImage(bmp))
            {
                IntPtr hdc = g.GetHdc();

                Win32.SetStretchBltMode(hdc, m_stretchBltMode);
                Win32.StretchDIBits(hdc, 0, 0, width, height, 0, 0, width, height, new IntPtr(data.ToInt64() + offBitsSrc - 8),
                    new IntPtr(data.ToInt64() + offBmiSrc - 8), 0, dwRop);

                // The device context has to be released before the Graphics is disposed and before
                // the bitmap is used.
                g.ReleaseHdc(hdc);
            }

            if (flipHorz)
                bmp.RotateFlip(RotateFlipType.RotateNoneFlipX);

            if (flipVert)
                bmp.RotateFlip(RotateFlipType.RotateNoneFlipY);

            _book.DrawImage(bmp, rcImage, rcClip);
        }

        protected override void EmfFillRectangle(RectangleF rc)
        {
            _book.FillRectangle(m_brush, rc);
        }

        protected override void EmfDrawLine(PointF pt1, PointF pt2)
        {
            _book.DrawLine(m_pen, pt1, pt2);
        }

        /// <summary>
        /// The fill goes first and the outline after it, so the border stays visible on top of the
        /// fill.
        /// </summary>
        protected override void EmfDrawRectangle(RectangleF rc)
        {
            _book.FillRectangle(m_brush, rc);
            _book.DrawRectangle(m_pen, rc);
        }

        protected override void EmfDrawEllipse(RectangleF rc)
        {
        }

        protected override void EmfDrawRoundRectangle(RectangleF rc, SizeF corner)
        {
        }

        protected override void EmfPieArc(RectangleF rc, float startAngle, float sweepAngle, bool pie, bool fill)
        {
        }

        protected override void EmfPieArc(RectangleF rc, PointF ptlStart, PointF ptlEnd, bool pie, bool fill)
        {
            // The start and end points become angles around the centre, with the X offset scaled
            // by height/width so each angle matches the ellipse's parametric angle. For rc
            // (0,0,100,50) the centre is (50,25) and ky is 0.5; start (100,25) gives 0 degrees and
            // end (50,0) gives -90. ky falls back to 1 when the height is not positive.
            float fWidth = rc.Width / 2;
            float fHeight = rc.Height / 2;
            float cx = rc.X + fWidth;
            float cy = rc.Y + fHeight;
            float ky = fHeight > 0 ? fHeight / fWidth : 1;

            float ptStart = (float)Math.Atan2(ptlStart.Y - cy, ky * (ptlStart.X - cx));
            float ptEnd = (float)Math.Atan2(ptlEnd.Y - cy, ky * (ptlEnd.X - cx));

            ptStart = (float)Math.Round((ptStart * 180f / Math.PI), 2);
            ptEnd = (float)Math.Round((ptEnd * 180f / Math.PI), 2);

            // The end is moved by whole turns so the sweep follows the base class arc direction:
            // the -90 end above becomes 270 (sweep 270) counterclockwise and stays -90 (sweep -90)
            // clockwise.
            if (m_clockWiseArcs)
            {
                while (ptEnd > ptStart)
                    ptEnd -= 360f;
            }
            else
            {
                while (ptEnd < ptStart)
                    ptEnd += 360f;
            }

            // Pies and arcs are filled only when requested but are always outlined with the
            // current pen.
            if (pie)
            {
                if (fill)
                    _book.FillPie(m_brush, rc, ptStart, ptEnd - ptStart);

                _book.DrawPie(m_pen, rc, ptStart, ptEnd - ptStart);
            }
            else
            {
                if (fill)
                    _book.FillArc(m_brush, rc, ptStart, ptEnd - ptStart);

                _book.DrawArc(m_pen, rc, ptStart, ptEnd - ptStart);
            }
        }

        /// <summary>
        /// Closed axis-aligned rectangles go to the rectangle calls; open shapes of two points
        /// become a single line.
        /// </summary>
        protected override void EmfPolygon(PointF[] points, bool close)
        {
            if (close)
            {
                RectangleF rcPoly;
                if (IsRectangle(points, out rcPoly))
                {
                    _book.FillRectangle(m_brush, rcPoly);
                    _book.DrawRectangle(m_pen, rcPoly);
                }
                else
                {
                    _book.FillPolygon(m_brush, points);
                    _book.DrawPolygon(m_pen, points);
                }
            }
            else
            {
                if (points.Length == 2)
                    _book.DrawLine(m_pen, points[0], points[1]);
                else
                    _book.DrawPolyline(m_pen, points);
            }
        }

        /// <summary>
        /// Accepts 4 points, or 5 when the last repeats the first, and needs each of the first
        /// three edges to be horizontal or vertical. The box spans the first three points, which
        /// already cover such a shape: (0,0),(10,0),(10,5) give (0,0,10,5).
        /// </summary>
        private bool IsRectangle(PointF[] pts, out RectangleF r)
        {
            r = RectangleF.Empty;

            if (pts.Length < 4 || pts.Length > 5)
                return false;

            if (pts.Length == 5 && pts[0] != pts[4])
                return false;

            float l = -1;
            float t = -1;
            float b = -1;
            float ri = -1;

            for (int i = 0; i < 3; i++)
            {
                if (pts[i].X != pts[i + 1].X && pts[i].Y != pts[i + 1].Y)
                    return false;

                if (pts[i].X < l || l == -1) l = pts[i].X;
                if (pts[i].X > ri || ri == -1) ri = pts[i].X;

                if (pts[i].Y < t || t == -1) t = pts[i].Y;
                if (pts[i].Y > b || b == -1) b = pts[i].Y;
            }

            r = new RectangleF(l, t, ri - l, b - t);
            return true;
        }

        /// <summary>
        /// Each sub-polygon is handled the same way as in EmfPolygon.
        /// </summary>
        protected override void EmfPolyPolygon(PointF[][] points, bool close)
        {
            for (int i = 0; i < points.GetLength(0); i++)
            {
                if (close)
                {
                    RectangleF rcPoly;
                    if (IsRectangle(points[i], out rcPoly))
                    {
                        _book.FillRectangle(m_brush, rcPoly);
                        _book.DrawRectangle(m_pen, rcPoly);
                    }
                    else
                    {
                        _book.FillPolygon(m_brush, points[i]);
                        _book.DrawPolygon(m_pen, points[i]);
                    }
                }
                else
                {
                    if (points[i].Length == 2)
                        _book.DrawLine(m_pen, points[i][0], points[i][1]);
                    else
                        _book.DrawPolyline(m_pen, points[i]);
                }
            }
        }

        protected override void EmfPolyBezier(PointF[] points)
        {
            // A Bézier chain whose last point equals its first is treated as closed, filled and
            // then outlined; an open chain is only outlined.
            if (points[0].X == points[points.Length - 1].X && points[0].Y == points[points.Length - 1].Y)
            {
                _book.FillBeziers(m_brush, points);
                _book.DrawBeziers(m_pen, points);
            }
            else
            {
                _book.DrawBeziers(m_pen, points);
            }
        }

        protected override void EmfPath(GraphicsPath path, bool close)
        {
        }

        protected override void EmfDrawImage(RectangleF rc, Image img, GraphicsUnit unit)
        {
        }

        protected override void EmfDrawString(string text, Font font, Brush brush, RectangleF rc, StringFormat sf, float widthCoeff)
        {
        }
    }
}
