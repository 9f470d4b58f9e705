/*
 * Turns the text records of a replayed EMF metafile into HTML fields and composes a standalone
 * HTML document from them. As the base converter walks the records, CustomCallback counts pages
 * and records, and EmfExtTextOut turns each text run into an HtmlField that carries its page
 * index, bounds and a style from _css, then stores it in _hfs. When FixedPositioning is off,
 * GetHtmlCode first has Prepare sort the fields into reading order once, turning a run that
 * directly continues the previous one into a span. It then writes a head with the collected styles
 * and passes each field to FieldExport. Line records are clipped against m_clipRect, and Clear
 * resets the counters and creates fresh style and field collections.
 */
using System;
using System.IO;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Collections.Generic;
using System.Collections;
using System.Text;
using C1.FenleVel.Scripting;
using C1.FenleVel.Util;

namespace C1.FenleVel.Export
{
    internal class HtmlClipboardExport : C1.Util.MetafileConverterBase
    {
        /// <summary>
        /// Holds the justification guess from the previous EmfExtTextOut call; while it is true,
        /// the threshold for counting a space as widened is scaled by 0.9.
        /// </summary>
        bool _previousJustify = false;

        /// <summary>
        /// Created anew by each GetHtmlCode call and written to by FieldExport while the fields are
        /// emitted.
        /// </summary>
        HtmlExporter.C1HtmlWriter _sb = null;

        /// <summary>
        /// One style table fills from both EmfExtTextOut (GetStyle) and GetHtmlText
        /// (FindOrAddStyle), and GetHtmlCode writes all of it into the style block.
        /// </summary>
        internal HtmlExporter.HtmlStyles _css = null;
        /// <summary>
        /// Fields are kept in the order EmfExtTextOut adds them until Prepare rebuilds the list in
        /// sorted order.
        /// </summary>
        internal HtmlExporter.HtmlFields _hfs = null;
        internal HtmlExporter.HtmlStyle _curStyle = null;

        HtmlExporter.HtmlField _prev = null;
        /// <summary>
        /// Starts at -1, so the first EmfHeader record gives page index 0.
        /// </summary>
        int _pageIndex = -1;
        /// <summary>
        /// Supplies the numeric part of the "v" element ids; Clear does not reset it, so ids keep
        /// rising across repeated GetHtmlCode calls.
        /// </summary>
        int _objCount = 0;
        /// <summary>
        /// Starts at -1, so the first record has index 0; it is compared against
        /// EmfTextFragment.EmfRecordIndex.
        /// </summary>
        int _recordIndex = -1;
        /// <summary>
        /// True while a &lt;p&gt; element is left open; the next p field or the end of the body
        /// closes it.
        /// </summary>
        bool _paragraph = false;
        /// <summary>
        /// Makes Prepare run at most once between Clear calls, because GetHtmlCode can be called
        /// more than once.
        /// </summary>
        bool _prepared = false;

        public HtmlClipboardExport()
        {
            // The collections must exist before any record is replayed, so the constructor runs
            // the same reset as Clear.
            Clear();
        }

        public void Clear()
        {
            m_refDC = null;
            _pageIndex = -1;
            _recordIndex = -1;
            _prepared = false;
            // Fresh collections drop every field and style collected so far; both receive this
            // converter as their owner.
            _css = new HtmlExporter.HtmlStyles(this);
            _hfs = new HtmlExporter.HtmlFields(this);
        }

        protected override float XFactor
        {
            // Both factors stay at 1 and the setters ignore assignments, so record coordinates
            // pass through unscaled.
            get { return 1; }
            set { }
        }
        protected override float YFactor
        {
            get { return 1; }
            set { }
        }

        /// <summary>
        /// When true, fields use div tags with absolute style coordinates and Prepare is skipped;
        /// when false, fields use p tags in flow layout, and Prepare can turn adjacent ones into
        /// spans.
        /// </summary>
        internal  bool FixedPositioning
        {
            get;
            set;
        }

        /// <summary>
        /// When non-null, only text records matching a fragment's record index are exported, and
        /// each is cut down to that fragment's character range.
        /// </summary>
        internal List<EmfTextFragment> Fragments
        {
            get;
            set;
        }

        #region over ride methods
        /// <summary>
        /// Called once for every record; it always returns false.
        /// </summary>
        protected override bool CustomCallback(BinaryReader br, EmfPlusRecordType recordType, int flags)
        {
            bool bCustomCallback = false;
            if (recordType == EmfPlusRecordType.EmfHeader)
            {
                // Each EmfHeader marks a new page, so the fields created afterwards carry the next
                // page index.
                _pageIndex++;
            }
            // Counts every record, headers included, and is never reset between pages, so record
            // indexes run across the whole replay.
            _recordIndex++;
            return bCustomCallback;
        }

        protected override void EmfSetFillMode(FillMode mode) { }

        protected override void EmfPathCommand(EmfPlusRecordType recordType)
        {
            switch (recordType)
            {
                case EmfPlusRecordType.EmfBeginPath:
                    // Starting a path clears the clip rectangle, so DrawLine stops clipping until
                    // m_clipRect is set again.
                    m_clipRect = RectangleF.Empty;
                    break;
            }
        }

        protected override void EmfGdiComment(RectangleF rc, String comment)
        {
            if (comment.StartsWith("Link|") || comment.StartsWith("%PDFLink|"))
            {
                string[] parts = comment.Split('|');
            }
            else if (comment.StartsWith("Name|") || comment.StartsWith("%PDFName|"))
            {
                string[] parts = comment.Split('|');
            }
        }

        /// <summary>
        /// Creates one HtmlField for a text-output record; the layout box r computed here is used
        /// only for the clip test and the justification guess at the end, while the field's bounds
        /// come from rc.
        /// </summary>
        protected override void EmfExtTextOut(
            PointF pt,
            RectangleF rc,
            RectangleF rcl,
            String text,
            int fOptions,
            int[] lpdx,
            PointF[] pscl
            )
        {
            // Bit 0x0004 of fOptions makes the run subject to the clip rectangle test below.
            Boolean bClip = ((fOptions & 0x0004) != 0);
            Boolean bJust = ((m_textAlign & 0x0018) != 0);
            StringAlignment strAlign = StringAlignment.Near;
            if ((m_textAlign & 0x0006) == 0x0006)
                strAlign = StringAlignment.Center;
            else if ((m_textAlign & 0x0002) == 0x0002)
                strAlign = StringAlignment.Far;
            StringFormat sf = new StringFormat();
            sf.Alignment = strAlign;
            RectangleF r = RectangleF.Empty;
            SizeF size = MeasureText(text, m_metaFont);

            // isY is true when the font angle is within 10 degrees of 90, and isX when it is
            // within 10 degrees of 270; an angle of exactly 0 gives false for both. For example,
            // an angle of 85 gives isY.
            bool isY = (m_metaFont.FontAngle == 0.0F || Math.Abs(m_metaFont.FontAngle - 90.0F) >= 10.0F) ? false : true;
            bool isX = (m_metaFont.FontAngle == 0.0F || Math.Abs(m_metaFont.FontAngle - 270.0F) >= 10.0F) ? false : true;
            // A reference point inside rc, with one unit of slack on each side, means rc itself is
            // the layout box; otherwise the box is built from pt and the measured size.
            if (RectangleF.Inflate(rc, 1, 1).Contains(pt))
            {
                r = rc;
                if (r.Height > m_metaFont.Font.Size)
                {
                    float posY = bJust ? pt.Y : pt.Y - m_metaFont.Font.Size;
                    if (posY - r.Top > r.Height / 3)
                    {
                        if (r.Bottom - posY > r.Height / 3)
                        {
                            sf.LineAlignment = StringAlignment.Center;
                        }
                        else
                        {
                            sf.LineAlignment = StringAlignment.Far;
                        }
                    }
                }
            }
            else
            {
                if (isY || isX)
                {
                    // For rotated text, width and height swap and the box extends upward from pt;
                    // a 50x12 measurement at (10,100) gives (10,50,12,50).
                    r = new RectangleF(pt.X, pt.Y - size.Width, size.Height, size.Width);
                }
                else
                {
                    r = new RectangleF(pt.X, pt.Y, size.Width, size.Height);
                }
            }

            if (bClip)
            {
                // An empty clip rectangle, or one lying inside rc, is replaced by rc; a run whose
                // box does not intersect the clip produces no field at all.
                if (rcl.IsEmpty || rc.Contains(rcl))
                {
                    rcl = rc;
                }
                if (!rcl.IsEmpty)
                {
                    r = RectangleF.Intersect(r, rcl);
                    if (r == RectangleF.Empty)
                        return;
                }
            }

            if (m_metaFont.Font.GdiCharSet == 1 && IsCJK(text))
            {
                SizeF size2 = MeasureText(text, new Font("SimSun", m_metaFont.Font.Size));
                float additionalWidth = 2 * (size.Width - size2.Width) / text.Length;
            }

            // The field's bounds start as rc, unless a fragment below shifts its left edge.
            RectangleD ctr = new RectangleD(rc.X, rc.Y, rc.Width, rc.Height);

            String str = text;
            if (Fragments != null)
            {
                bool found = false;
                // The first fragment that has this record index and a valid range is used. Its
                // left edge moves by the average character width times firstIndex: with rc 100
                // wide, 10 characters and firstIndex 3, the offset is 30 and the width becomes 70.
                foreach (EmfTextFragment fragment in Fragments)
                {
                    if (fragment.EmfRecordIndex == _recordIndex)
                    {
                        int firstIndex = fragment.EmfTextFirstIndex;
                        int lastIndex = fragment.EmfTextLastIndex;
                        int len = lastIndex - firstIndex + 1;

                        // The range must lie within the text and hold at least one character; if
                        // no fragment qualifies, the record is skipped.
                        if ((firstIndex >= 0) && (lastIndex < text.Length) &&
                            (len > 0) && (firstIndex + len <= text.Length))
                        {
                            if (firstIndex > 0)
                            {
                                float dist = (rc.Width / text.Length) * firstIndex;
                                ctr = new RectangleD(rc.X + dist, rc.Y, rc.Width - dist, rc.Height);
                            }

                            str = text.Substring(firstIndex, len);
                            found = true;
                            break;
                        }
                    }
                }

                // When Fragments is set, a record that matches no fragment adds no field.
                if (!found)
                    return;
            }

            HtmlExporter.HtmlField hf =
                new HtmlExporter.HtmlField(m_metaFont, ctr, _pageIndex);

            // The text is HTML-escaped before it is stored.
            hf.Text = ReplaceSpecial(str);
            hf.Tag = FixedPositioning ? "div" : "p";
            HtmlExporter.TextAttributes ta = new HtmlExporter.TextAttributes();
            ta.TextFont = m_metaFont.Font;
            ta.TextColor = m_textBrush.Color;
            // The style is found from the font and the text color only; the same object is also
            // kept in _curStyle.
            _curStyle = hf.Style = _css.GetStyle(ta);
            _hfs.Add(hf);

            // Estimates whether the run is justified. wid sums the converted advances, and a
            // whitespace character counts as tighter when its advance exceeds coeff times the mean
            // advance of the non-space characters so far, with minAdv added in as one extra
            // sample. For "ab " with advances 10,10,20 the space is compared against (20+10)/3 =
            // 10, so 20 counts.
            float wid = r.Width;
            int cTighter = 0;
            int cSpaces = 0;
            if (lpdx != null)
            {
                int s = 0;
                int n = 0;
                int minAdv = int.MaxValue;
                char chPrev = (char)0;
                wid = 0;
                for (int i = 0; i < lpdx.Length; i++)
                {
                    int adv = lpdx[i];
                    minAdv = Math.Min(adv, minAdv);
                    wid += this.ConvertSize(new SizeF(adv, 0)).Width;

                    if (char.IsWhiteSpace(text, i))
                    {
                        // The threshold is lowered by 10% after a justified run and halved when
                        // the previous character was also whitespace.
                        float coeff = _previousJustify ? 0.9f : 1.0f;
                        coeff *= char.IsWhiteSpace(chPrev) ? 0.5f : 1.0f;
                        if (adv > coeff * (s + minAdv) / (n + 1))
                            cTighter++;
                        cSpaces++;
                    }
                    else
                    {
                        s += adv;
                        n += 1;
                    }
                    chPrev = text[i];
                }
            }

            // A width fudge factor: 0.93, plus 0.07 for bold and 0.01 for italic, plus 0.1 times
            // the share of uppercase characters. Bold "AB cd" gives 0.93 + 0.07 + 0.1 * 2/5 =
            // 1.04.
            float c = 0.93f;
            if (m_metaFont.Font.Bold)
                c += 0.07f;
            if (m_metaFont.Font.Italic)
                c += 0.01f;

            // count uppercase
            int cCaps = 0;
            int cWhites = 0;
            for (int i = 0; i < text.Length; i++)
            {
                if (char.IsUpper(text, i))
                    cCaps++;
                if (char.IsWhiteSpace(text, i))
                    cWhites++;
            }

            c += (float)cCaps / (float)text.Length * 0.1f;
            float width = c * size.Width;

            // A clipped run whose advances exceed the box by more than 0.3 and whose estimate is
            // also wider is not justified. Otherwise the estimate shrinks by 6%, and the run
            // counts as justified only if the box is wider than both widths and at least one space
            // was widened. The result affects only the next call.
            if (bClip && wid > r.Width + 0.3F && width > r.Width)
            {
                _previousJustify = false;
            }
            else
            {
                width *= 0.94f;
                if (r.Width > wid && r.Width > width && cTighter > 0)
                    _previousJustify = true;
                else
                    _previousJustify = false;
            }
        }

        /// <summary>
        /// Measures in points on a throwaway 1x1 bitmap graphics; a null font returns SizeF.Empty.
        /// </summary>
        static SizeF MeasureText(string text, Font font)
        {
            SizeF retval = SizeF.Empty;
            if (font != null)
            {
                using (Bitmap bmp = new Bitmap(1, 1))
                using (Graphics g = Graphics.FromImage(bmp))
                {
                    g.PageUnit = GraphicsUnit.Point;
                    retval = g.MeasureString(text, font);
                }
            }
            return retval;
        }

        protected override void EmfStretchDIBBits(
            BinaryReader br,
            IntPtr data,
            RectangleF rcImage,
            RectangleF rcClip,
            int dwRop,
            int offBmiSrc,
            int cbBmiSrc,
            int offBitsSrc,
            int cbBitsSrc)
        {
            MemoryStream ms = (MemoryStream)br.BaseStream;
            ms.ToArray();
        }

        protected override void EmfFillRectangle(RectangleF rc)
        {
        }

        protected override void EmfDrawLine(PointF pt1, PointF pt2)
        {
            // Line records go through the same clipping as two-point polygons.
            DrawLine(pt1, pt2);
        }

        protected override void EmfDrawRectangle(RectangleF rc)
        {
        }

        protected override void EmfDrawEllipse(RectangleF rc)
        {
        }

        protected override void EmfDrawRoundRectangle(RectangleF rc, SizeF corner)
        {
        }

        protected override void EmfPieArc(
            RectangleF rc,
            float startAngle,
            float sweepAngle,
            bool pie,
            bool fill)
        {
        }

        protected override void EmfPieArc(
            RectangleF rc,
            PointF ptlStart,
            PointF ptlEnd,
            bool pie,
            bool fill)
        {
        }

        protected override void EmfPolygon(PointF[] points, bool close)
        {
            if (close)
            {
                RectangleF rc;
                IsRectangle(points, out rc);
            }
            else if (points.Length == 2)
            {
                // An open polyline with exactly two points is handled as a single line.
                DrawLine(points[0], points[1]);
            }
        }

        /// <summary>
        /// Treats pts[0]-pts[2] and pts[1]-pts[3] as diagonals and accepts only when both diagonals
        /// span the same non-empty box. (0,0),(10,0),(10,5),(0,5) gives (0,0,10,5) for both, while
        /// any count other than four points returns false.
        /// </summary>
        private bool IsRectangle(PointF[] pts, out RectangleF rc)
        {
            rc = RectangleF.Empty;
            if (pts.Length != 4)
                return false;

            //      p2
            //      |
            //p1 -- . p3
            //  |
            //  p4

            RectangleF rc1 = new RectangleF(
                Math.Min(pts[0].X, pts[2].X),
                Math.Min(pts[0].Y, pts[2].Y),
                Math.Abs(pts[0].X - pts[2].X),
                Math.Abs(pts[0].Y - pts[2].Y));

            RectangleF rc2 = new RectangleF(
                Math.Min(pts[1].X, pts[3].X),
                Math.Min(pts[1].Y, pts[3].Y),
                Math.Abs(pts[1].X - pts[3].X),
                Math.Abs(pts[1].Y - pts[3].Y));

            if (rc1.IsEmpty || !rc1.Equals(rc2))
                return false;

            rc = rc1;
            return true;
        }

        /// <summary>
        /// Takes the minimum and maximum of all points to form the axis-aligned box.
        /// </summary>
        private RectangleF GetBounds(PointF[] pts)
        {
            float x1 = float.MaxValue;
            float y1 = float.MaxValue;
            float x2 = float.MinValue;
            float y2 = float.MinValue;
            for (int i = 0; i < pts.Length; i++)
            {
                if (x1 > pts[i].X) x1 = pts[i].X;
                if (x2 < pts[i].X) x2 = pts[i].X;
                if (y1 > pts[i].Y) y1 = pts[i].Y;
                if (y2 < pts[i].Y) y2 = pts[i].Y;
            }
            return new RectangleF(x1, y1, x2 - x1, y2 - y1);
        }

        /// <summary>
        /// For closed figures, a sub-polygon whose bounding box lies inside another's is queued in
        /// lstInner and handled after all the others; open sub-polygons with two points become
        /// lines.
        /// </summary>
        protected override void EmfPolyPolygon(PointF[][] points, bool close)
        {
            RectangleF rcOuter;
            ArrayList lstInner = new ArrayList();
            for (int i = 0; i < points.GetLength(0); i++)
            {
                if (close)
                {
                    bool found = false;
                    rcOuter = GetBounds(points[i]);
                    for (int j = 0; j < points.GetLength(0); j++)
                    {
                        if (j != i)
                        {
                            RectangleF rc = GetBounds(points[j]);
                            if (rc.Contains(rcOuter))
                            {
                                lstInner.Add(points[i]);
                                found = true;
                                break;
                            }
                        }
                    }

                    if (!found)
                    {
                        RectangleF rc;
                        IsRectangle(points[i], out rc);
                    }
                }
                else if (points[i].Length == 2)
                {
                    DrawLine(points[i][0], points[i][1]);
                }
            }

            for (int i = 0; i < lstInner.Count; i++)
            {
                RectangleF rc;
                PointF[] pts = (PointF[])lstInner[i];
                IsRectangle(pts, out rc);
            }
        }

        protected override void EmfPolyBezier(PointF[] points)
        {
            bool straightLine = (points[0].X == points[points.Length - 1].X)
                && (points[0].Y == points[points.Length - 1].Y);
        }

        protected override void EmfPath(GraphicsPath path, bool close) { }

        protected override void EmfDrawImage(RectangleF rc, Image img, GraphicsUnit unit)
        {

        }

        protected override void EmfDrawString(string text, Font font, Brush brush, RectangleF rc, StringFormat sf, float widthCoeff)
        {

        }

        #endregion

        /// <summary>
        /// Unpacks the points into the coordinate overload that does the clipping.
        /// </summary>
        private void DrawLine(PointF pt1, PointF pt2)
        {
            DrawLine(pt1.X, pt1.Y, pt2.X, pt2.Y);
        }

        /// <summary>
        /// Clips the segment parametrically against m_clipRect, keeping entry and exit parameters
        /// in Factor1 and Factor2 and testing one clip edge per IsLineAccept call. With clip
        /// (0,0,10,10) and the line (-5,5)-(5,5), the left edge gives Factor1 = 0.5, so x1 becomes
        /// 0. An empty m_clipRect skips clipping.
        /// </summary>
        private void DrawLine(float x1, float y1, float x2, float y2)
        {
            bool visible = true;

            if (!m_clipRect.IsEmpty)
            {
                visible = false;
                // The shared parameters must be reset before each segment, because IsLineAccept
                // only tightens them.
                Factor1 = 0.0f;
                Factor2 = 1.0f;
                float dx = x2 - x1;

                if (IsLineAccept(-dx, x1 - m_clipRect.Left))
                {
                    if (IsLineAccept(dx, m_clipRect.Right - x1))
                    {
                        float dy = y2 - y1;
                        if (IsLineAccept(-dy, y1 - m_clipRect.Top))
                        {
                            if (IsLineAccept(dy, m_clipRect.Bottom - y1))
                            {
                                if (Factor2 < 1.0f)
                                {
                                    x2 = x1 + Factor2 * dx;
                                    y2 = y1 + Factor2 * dy;
                                }

                                if (Factor1 > 0.0f)
                                {
                                    x1 += Factor1 * dx;
                                    y1 += Factor1 * dy;
                                }
                                visible = true;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// These are static, so every instance shares them; DrawLine resets them before each use.
        /// </summary>
        private static float Factor1 = 0.0f;
        private static float Factor2 = 1.0f;

        /// <summary>
        /// p is the signed change along an edge's normal and q is the distance to that edge. A p of
        /// 0 means the segment runs parallel to the edge, and it is rejected only when q is
        /// negative. A negative p raises Factor1 and rejects when t passes Factor2, and a positive
        /// p lowers Factor2 and rejects when t falls below Factor1.
        /// </summary>
        private static bool IsLineAccept(float p, float q)
        {
            bool retval = true;
            if (p == 0)
            {
                if (q < 0) retval = false;
            }
            else
            {
                float t = q / p;
                if (p < 0)
                {
                    if (t > Factor2)
                        retval = false;
                    else
                    {
                        if (t > Factor1)
                            Factor1 = t;
                    }
                }
                else
                {
                    if (t < Factor1) retval = false;
                    else
                    {
                        if (t < Factor2)
                            Factor2 = t;
                    }
                }
            }
            return retval;
        }

        /// <summary>
        /// Returns an escaped copy of the text.
        /// </summary>
        internal string ReplaceSpecial(string text)
        {
            StringBuilder sb = new StringBuilder(text);
            ReplaceSpecial(sb);
            return sb.ToString();
        }

        internal void ReplaceSpecial(StringBuilder sb)
        {
            // The ampersand is replaced first so the entities added afterwards are not escaped
            // again; "<" becomes "&lt;", not "&amp;lt;".
            sb.Replace("&", "&amp;");
            sb.Replace("<", "&lt;");
            sb.Replace(">", "&gt;");
            sb.Replace("\"", "&quot;");
            sb.Replace("®", "&reg;");
            sb.Replace("—", "&mdash;");
            sb.Replace("–", "&ndash;");
            sb.Replace("\u0099", "&trade;");

            // Tabs become eight spaces. Environment.NewLine is collapsed to a single CR first,
            // then lone LFs, so a two-character newline yields one <br /> rather than two.
            sb.Replace("\t", new string(' ', 8));
            sb.Replace(Environment.NewLine, "\r");
            sb.Replace('\n', '\r');
            sb.Replace("\r", "<br />");
        }

        internal void PairTags(StringBuilder sb, string tag)
        {
            PairTags(sb, tag, "");
        }

        /// <summary>
        /// Inserts at position 0 in reverse order, giving "&lt;tag attr&gt;content&lt;/tag&gt;";
        /// with an empty attr, "x" becomes "&lt;sub &gt;x&lt;/sub&gt;".
        /// </summary>
        internal void PairTags(StringBuilder sb, string tag, string attr)
        {
            sb.Insert(0, '>').Insert(0, attr.Trim()).Insert(0, ' ').Insert(0, tag.Trim()).Insert(0, '<');
            sb.Append(@"</").Append(tag).Append('>');
        }

        /// <summary>
        /// Builds the markup for a text span: it escapes the text, wraps it in sub or sup according
        /// to the style's text position in obj's script context, then wraps it in a span carrying
        /// the class that _css returns for the style.
        /// </summary>
        internal string GetHtmlText(Style style, object obj, string text)
        {
            // Empty or null text is shown as a non-breaking space.
            StringBuilder sb = new StringBuilder(string.IsNullOrEmpty(text) ? "&nbsp;" : text);
            IScriptContext context = HtmlExporter.HtmlStyle.GetContext(obj);

            // Escaping is skipped for empty text so the &nbsp; placeholder is not turned into
            // &amp;nbsp;.
            if (!string.IsNullOrEmpty(text))
            {
                ReplaceSpecial(sb);
            }
            if (style != null)
            {
                switch (style.GetTextPosition(context))
                {
                    case TextPositionEnum.Subscript:
                        PairTags(sb, "sub");
                        break;
                    case TextPositionEnum.Superscript:
                        PairTags(sb, "sup");
                        break;
                    case TextPositionEnum.Normal:
                        break;
                }
                string tmpStyleClass = _css.FindOrAddStyle(style, obj);
                if (tmpStyleClass != null && tmpStyleClass.Length > 0)
                {
                    // Content that is a single space is replaced with &nbsp;; after sub or sup
                    // wrapping the length exceeds one, so this only applies to unwrapped text.
                    if (sb.Length == 1 && sb[0] == ' ')
                    {
                        sb.Remove(0, sb.Length);
                        sb.Append("&nbsp;");
                    }
                    sb.Insert(0, string.Format("<span class={0}>", HtmlExporter.Quoted(tmpStyleClass)));
                    sb.Append("</span>");
                }
            }

            return sb.ToString();
        }

        private string GetHtmlRtfText(string rtf)
        {
            // Passes 0 and -1 to the range overload.
            return GetHtmlRtfText(rtf, 0, -1);
        }

        private string GetHtmlRtfText(string rtf, int start, int length)
        {
            // The converter is disposed once its HtmlBody has been read.
            using (HtmlExporter.RtfToHtml rth = new HtmlExporter.RtfToHtml(this, start, length))
            {
                rth.Rtf = rtf;
                rth.Execute();
                return rth.HtmlBody;
            }
        }

        internal static bool IsCJK(char ch)
        {
            if (((0x2E80 <= ch) && (ch <= 0x9FFF)) || //(C)JK
                ((0xE000 <= ch) && (ch <= 0xF8FF)) || //PUA
                ((0xF900 <= ch) && (ch <= 0xFAFF)) || //CJK
                ((0xFE30 <= ch) && (ch <= 0xFE4F)) || //CJK
                ((0xFF01 <= ch) && (ch <= 0xFF5E)))   //HK/SJIS
                return true;
            return false;
        }

        /// <summary>
        /// Returns true as soon as one character falls in the ranges above; an empty string gives
        /// false.
        /// </summary>
        internal static bool IsCJK(string text)
        {
            for (int i = 0; i < text.Length; i++)
            {
                if (IsCJK(text[i]))
                    return true;
            }

            return false;
        }

        internal double GetUnitValue(UnitTypeEnum unitType, double value)
        {
            // Converts from the given unit to pixels.
            return GetUnitValue(unitType, UnitTypeEnum.Pixel, value);
        }
        internal double GetUnitValue(double value)
        {
            // Treats the value as points and converts it to pixels.
            UnitTypeEnum to = UnitTypeEnum.Point;
            return GetUnitValue(to, value);
        }

        /// <summary>
        /// Converts a field's bounds from points to pixels; empty bounds give RectangleF.Empty,
        /// which Coords treats as having no position.
        /// </summary>
        private RectangleF GetBoundsRect(HtmlExporter.HtmlField hf)
        {
            RectangleD rc = hf.Bounds;
            if (rc.IsEmpty)
                return RectangleF.Empty;

            float x = (float)GetUnitValue(rc.Left);
            float y = (float)GetUnitValue(rc.Top);
            float w = (float)GetUnitValue(rc.Width);
            float h = (float)GetUnitValue(rc.Height);
            return new RectangleF(x, y, w, h);
        }

        /// <summary>
        /// Helper method used to convert a number from unitTypeFrom to unitTypeTo. If we are handling a HTML document,
        /// conversions to and from UnitTypeEnum.Browser are forbidden so we must break it up into two steps:
        /// from -> Document / Document -> to
        /// </summary>
        internal static double GetUnitValue(UnitTypeEnum unitTypeFrom, UnitTypeEnum unitTypeTo, double value)
        {
            // Browser is never passed on: as a source it becomes Document and as a target it
            // becomes Pixel, with 96 given as both resolutions.
            if(unitTypeFrom == UnitTypeEnum.Browser)
            {
                unitTypeFrom = UnitTypeEnum.Document;
            }
            if(unitTypeTo == UnitTypeEnum.Browser)
            {
                unitTypeTo = UnitTypeEnum.Pixel;
            }
            
            return Utils.ConvertUnits(value, unitTypeFrom, unitTypeTo, 96f, 96f);
        }

        internal static double GetUnitValue(Unit unit, UnitTypeEnum unitTypeFrom, UnitTypeEnum unitTypeTo, double defaultValue)
        {
            // Auto units and units that are not an absolute length return defaultValue. A unit's
            // own type overrides unitTypeFrom unless that type is Browser.
            if (unit.IsAuto)
                return defaultValue;
            LengthAbs l = unit.AsUnit as LengthAbs;
            if (l == null)
                return defaultValue;

            if (unit.Units != UnitTypeEnum.Browser)
                unitTypeFrom = unit.Units;
            return GetUnitValue(unitTypeFrom, unitTypeTo, unit.Value);
        }

        internal string GetHtmlCode()
        {
            // Flow layout needs the fields sorted, and that is done only once; fixed positioning
            // uses the stored coordinates as they are.
            if (!_prepared && !FixedPositioning)
            {
                Prepare();
                _prepared = true;
            }

            // compose
            _sb = new HtmlExporter.C1HtmlWriter();

            _sb.StartHtml();

            _sb.StartHead();
            _sb.StartTag("title", true, false);
            _sb.WriteStr("C1Clipboard");
            _sb.EndTag("title", true);
            _sb.StartTag(@"style type=""text/css""", true, false);
            // The style rules are wrapped in an HTML comment inside the style element.
            _sb.WriteStr("<!--");
            _sb.WriteLine();
            _css.WriteStyleTag(_sb);
            _sb.WriteStr("-->");
            _sb.EndTag("style", true);
            _sb.EndHead();

            _sb.StartTag("body", false, false);
            _sb.WriteStr(@" bgcolor=""#FFFFFF""");
            _sb.EndStartTag(true);

            // Fields are written in the current order of _hfs, which Prepare has sorted when flow
            // layout is used.
            foreach (HtmlExporter.HtmlField hf in _hfs)
            {
                FieldExport(hf);
            }

            // The last paragraph is left open by FieldExport and has to be closed here, before the
            // body ends.
            if (_paragraph)
            {
                _sb.EndTag("p", true);
                _paragraph = false;
            }
            _sb.EndTag("body", false);

            _sb.EndHtml();

            return _sb.ToString();
        }

        /// <summary>
        /// Writes one field. A p field first closes any open paragraph, then stays open itself so
        /// that following span fields nest inside it; every other tag is closed right away. Sorted
        /// fields p, span, p give roughly
        /// "&lt;p&gt;A&lt;span&gt;&amp;nbsp;B&lt;/span&gt;&lt;/p&gt;&lt;p&gt;C", with the last p
        /// closed by GetHtmlCode.
        /// </summary>
        private void FieldExport(HtmlExporter.HtmlField hf)
        {
            if (hf == null)
                return;

            if (hf.Tag.Length > 0)
            {
                if (_paragraph && hf.Tag.Equals("p"))
                {
                    _sb.EndTag(hf.Tag, true);
                    _paragraph = false;
                }

                _sb.StartTag(hf.Tag, false, false);
                // Ids run v0, v1, and so on in emission order.
                _sb.WriteStr(" id=" + HtmlExporter.Quoted("v" + _objCount.ToString()));
                _objCount++;
                if (FixedPositioning)
                {
                    _sb.WriteStr(Coords(hf, false));
                }

                if (hf.Parent != null)
                {
                    // A child writes its style class only when its parent has no parent itself or
                    // when the two style names differ.
                    if (hf.Parent.Parent == null || 
                        hf.Style.Name.CompareTo(hf.Parent.Style.Name) != 0)
                    {
                        _sb.WriteStr(hf.Style.GetStyleClass());
                    }
                }
                else if (hf.Style != null)
                {
                    _sb.WriteStr(hf.Style.GetStyleClass());
                }
                _sb.EndStartTag(false);

                // A span opens with &nbsp;, which puts a space between it and the run it
                // continues.
                if (hf.Tag.Equals("span"))
                {
                    _sb.WriteStr("&nbsp;");
                }
            }

            if (hf.Text.Length > 0)
            {
                _sb.WriteStr(hf.Text);
            }

            if (hf.Tag.Length > 0)
            {
                if (hf.Tag.Equals("p"))
                {
                    _paragraph = true;
                }
                else
                {
                    _sb.EndTag(hf.Tag, true);
                }
            }

            _prev = hf;
        }

        /// <summary>
        /// Builds the style attribute for fixed positioning. A child is placed relative to its
        /// parent's left and top, with width plus 3.5 and no height. A top-level field at
        /// (10,20,100,15) gets left 10px, top 20.5px, width 103.5px, height 15px, zero border width
        /// and a z-index when ZOrder is non-zero.
        /// </summary>
        private string Coords(HtmlExporter.HtmlField hf, bool page)
        {
            RectangleF r = this.GetBoundsRect(hf);
            if (r == RectangleF.Empty)
                return "";

            RenderObject ro = hf.Object as RenderObject;
            bool clip;
            if (ro != null)
                clip = ro.Clip;
            else
                clip = false;

            float height = r.Height;
            float width = r.Width;

            float moveY = 0.5f;
            float moveX = 3.5f;
            StringBuilder all = new StringBuilder();
            if (!page && hf.Parent != null)
            {
                RectangleF parentRect = GetBoundsRect(hf.Parent);
                all.Append("position:");
                all.Append("absolute;");
                all.Append("left:").Append(HtmlExporter.ToText(r.Left - parentRect.Left)).Append("px;");
                all.Append("top:").Append(HtmlExporter.ToText(r.Top - parentRect.Top)).Append("px;");
                all.Append("width:").Append(HtmlExporter.ToText(width + moveX)).Append("px;");
            }
            else
            {
                all.Append("position:absolute;");
                all.Append("left:").Append(HtmlExporter.ToText(r.Left)).Append("px;");
                all.Append("top:").Append(HtmlExporter.ToText(r.Top + moveY)).Append("px;");
                all.Append("width:").Append(HtmlExporter.ToText(width + moveX)).Append("px;");
                all.Append("height:").Append(HtmlExporter.ToText(height)).Append("px;");
                all.Append("border-width:0px;");

                int zi = hf.ZOrder;
                if (0 != zi)
                    all.Append("z-index:").Append(zi);
            }
            // The declarations are wrapped as a quoted style attribute with a space on each side;
            // empty bounds return "" earlier, so no attribute is written.
            if (all.Length > 0)
            {
                string old = all.ToString();
                all.Remove(0, all.Length);
                all.Append(" style=")
                    .Append(HtmlExporter.Quoted(old)).Append(" ");
            }
            return all.ToString();
        }

        /// <summary>
        /// Copies the fields, sorts them with CompareByBounds and rebuilds _hfs in that order. A
        /// field that starts where the previous field ended on the same line becomes a span, so it
        /// is written inside that field's open paragraph.
        /// </summary>
        private void Prepare()
        {
            RectangleD oldB = RectangleD.Empty;

            List<HtmlExporter.HtmlField> sortedHFs =
                new List<HtmlExporter.HtmlField>();
            foreach (HtmlExporter.HtmlField hf in _hfs)
            {
                sortedHFs.Add(hf);
            }

            sortedHFs.Sort(CompareByBounds);
            _hfs.Clear();

            foreach (HtmlExporter.HtmlField hf in sortedHFs)
            {
                if (!oldB.IsEmpty && IsNextBounds(oldB, hf.Bounds))
                {
                    hf.Tag = "span";
                }
                oldB = hf.Bounds;
                _hfs.Add(hf);
            }
        }

        /// <summary>
        /// Adjacent means the next left edge lies within 4 of the previous right edge and the tops
        /// differ by less than 8. A previous field with right 100 and top 50 matches a field at
        /// left 102 and top 55, but not one at left 110.
        /// </summary>
        private static bool IsNextBounds(RectangleD x, RectangleD y)
        {
            double error = 4.0;

            if (Math.Abs(x.Right - y.Left) < error && Math.Abs(x.Top - y.Top) < 2 * error)
                return true;
            return false;
        }

        /// <summary>
        /// Null or empty bounds sort first. Overlapping fields are ordered by left edge; otherwise
        /// fields are ordered by top edge, then by right edge.
        /// </summary>
        private static int CompareByBounds(HtmlExporter.HtmlField x, HtmlExporter.HtmlField y)
        {
            // objects with empty bounds go first
            if (x == null || x.Bounds.IsEmpty)
            {
                if (y == null || y.Bounds.IsEmpty)
                    return 0;
                else
                    return -1;
            }
            if (y == null || y.Bounds.IsEmpty)
                return 1;
            if (x == y)
                return 0;

            int cmp = 0;
            if (x.Bounds.IntersectsWith(y.Bounds))
            {
                cmp = x.Bounds.Left.CompareTo(y.Bounds.Left);
                if (cmp != 0)
                    return cmp;
            }
            cmp = x.Bounds.Top.CompareTo(y.Bounds.Top);
            if (cmp != 0)
                return cmp;
            return x.Bounds.Right.CompareTo(y.Bounds.Right);
        }
    }
}
