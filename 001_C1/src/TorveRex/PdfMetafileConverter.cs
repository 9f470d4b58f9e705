/*
 * Turns metafile playback records into PDF content on a TorveRexDocument. The base converter reads
 * the records and calls the overridden Emf* hooks. Each hook hands the current pen, brush or font
 * to the document, then calls a drawing method or writes raw PDF operators. Most shapes are
 * wrapped in a nested Clipper, which writes a q/Q pair around the current clip path. Path records
 * go to the document's path builder, with _closeFigure deciding whether the next paint closes the
 * figure. SaveDC/RestoreDC records become nested q/Q through a depth stack, and a monochrome DIB
 * drawn with a mask raster op is kept in _mask for a following image of the same size.
 */
using System;
using System.ComponentModel;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;

namespace C1.TorveRex
{
  [EditorBrowsable(EditorBrowsableState.Never)]
  internal class PdfMetafileConverter: C1.Util.MetafileConverterBase
  {
    /// <summary>
    /// GDI ExtTextOut option bits, tested against fOptions in EmfExtTextOut: ETO_CLIPPED asks for
    /// clipping and ETO_GLYPH_INDEX marks the text as glyph indices.
    /// </summary>
    const int ETO_CLIPPED = 4;
    const int ETO_GLYPH_INDEX = 16;
    const int TA_RIGHT = 2;
    /// <summary>
    /// TA_CENTER (6) contains the TA_RIGHT bit (2), so EmfExtTextOut tests for center before right;
    /// testing right first would treat centered text as right-aligned.
    /// </summary>
    const int TA_CENTER = 6;
    const int TA_BASELINE = 24;
    const int SymbolCharFirst = 0xF000;
    const int SymbolCharLast = 0xF0FF;

    /// <summary>
    /// Receives all output; its reference DC is also handed to the base converter in the
    /// constructor.
    /// </summary>
    TorveRexDocument _doc;
    /// <summary>
    /// Four values read by ApplyTransform as x scale, y scale, x offset and y offset; null leaves
    /// rectangles unchanged.
    /// </summary>
    float[] _xform;
    /// <summary>
    /// One-shot: the first DIB whose target intersects this rectangle is skipped, and the rectangle
    /// is then cleared so later images draw normally.
    /// </summary>
    RectangleF _rcSkipImage;
    /// <summary>
    /// Set by EmfCloseFigure and EmfSetFillMode and passed to FillStroke. It is cleared by
    /// BeginPath and after EmfMoveTo closes the figure.
    /// </summary>
    bool _closeFigure;
	/// <summary>
	/// Pending monochrome mask from an SRCAND/SRCPAINT DIB, waiting for a same-size image in a
	/// later EmfStretchDIBBits call.
	/// </summary>
	PdfImageDIB _mask;

    /// <summary>
    /// Backing fields for the XFactor/YFactor overrides, starting at 1 (no scaling).
    /// </summary>
    internal float _xFactor = 1f;
    internal float _yFactor = 1f;

    /// <summary>
    /// Only the depth of this stack matters; every value pushed is EmfSaveDC.
    /// </summary>
    Stack<EmfPlusRecordType> _savedDC = new Stack<EmfPlusRecordType>();

    [EditorBrowsable(EditorBrowsableState.Never)]
    public PdfMetafileConverter(TorveRexDocument doc)
    {
        _doc = doc;
        // Shares the document's reference device context with the base converter.
        m_refDC = doc._refDC;
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    public RectangleF SkipImageRect
    {
      get { return _rcSkipImage; }
      set { _rcSkipImage = value; }
    }

    internal void Render(Metafile meta, bool clipAllStrings, float[] xform)
    {
        // Parses EMF+ records by default.
        Render(meta, clipAllStrings, xform, true);
    }

    internal void Render(Metafile meta, bool clipAllStrings, float[] xform, bool parseEmfPlus)
    {
      // Stored before playback because the record hooks read m_clipAllStrings and _xform while
      // Render runs.
      m_clipAllStrings = clipAllStrings;
      _xform           = xform;
      Render(meta, parseEmfPlus);
    }

    protected override float XFactor
    {
        get { return _xFactor; }
        set { _xFactor = value; }
    }

    protected override float YFactor
    {
        get { return _yFactor; }
        set { _yFactor = value; }
    }

    /// <summary>
    /// Gives the document's callback the first chance at a record and returns its result, or false
    /// when no callback is set.
    /// </summary>
    protected override bool CustomCallback(System.IO.BinaryReader br, EmfPlusRecordType recordType, int flags)
    {
        bool handled = false;
        if (_doc.CustomCallback != null)
        {
            handled = _doc.CustomCallback(_doc, this, recordType, flags, br);
            if (br != null)
            {
                // Rewinds the record stream to its start whatever the callback read from it.
                br.BaseStream.Position = 0;
            }
        }
        return handled;
    }

    protected override void EmfMoveTo(PointF pt)
    {
      // A pending close is applied only while the document is building a path, so a move outside a
      // path leaves the flag set.
      if (_closeFigure && _doc.PathState == PdfDocumentPathState.Construct)
      {
          _doc.CloseFigure();
          _closeFigure = false;
      }
	  _doc.RestartPathInternal();
    }

    protected override void EmfSetFillMode(System.Drawing.Drawing2D.FillMode mode)
    {
        _doc.SetFillMode(mode);
        // Changing the fill mode also marks the figure for closing on the next path paint.
        _closeFigure = true;
    }

    protected override void EmfPathCommand(EmfPlusRecordType recordType)
    {
      switch (recordType)
      {
      case EmfPlusRecordType.EmfBeginPath:
        // Clipping by a rectangle is dropped while a new path is built. The document keeps it as
        // its path clip rectangle, from which EndPath restores it.
        _doc._clipRectPath = m_clipRect;
        if (m_clipRect != RectangleF.Empty)
        {
          m_clipRect = RectangleF.Empty;
        }
        _closeFigure = false;
        _doc.BeginPath();
        break;
      case EmfPlusRecordType.EmfEndPath:
        // The clip rectangle is restored only when BeginPath saved a non-empty one.
        if (_doc._clipRectPath != RectangleF.Empty)
        {
          m_clipRect = _doc._clipRectPath;
        }
	    _doc.EndPath();
        break;
      case EmfPlusRecordType.EmfAbortPath:
        // Ends the path without filling or stroking. It differs from EmfSelectClipPath only in the
        // last FillStroke flag.
        _doc.FillStroke(_closeFigure, false, false, false);
        break;
      case EmfPlusRecordType.EmfCloseFigure:
        _closeFigure = true;
        break;
      case EmfPlusRecordType.EmfStrokePath:
        // The pen (and the brush in the cases below) is set before FillStroke so the paint
        // operator uses the current metafile objects.
        _doc.SetResources(m_pen);
        _doc.FillStroke(_closeFigure, false, true);
        break;
      case EmfPlusRecordType.EmfFillPath:
        _doc.SetResources(m_brush);
        _doc.FillStroke(_closeFigure, true, false);
        break;
      case EmfPlusRecordType.EmfStrokeAndFillPath:
        _doc.SetResources(m_pen, m_brush);
        _doc.FillStroke(_closeFigure, true, true);
        break;
      case EmfPlusRecordType.EmfSelectClipPath:
        _doc.FillStroke(_closeFigure, false, false, true);
        break;
      }
    }

    /// <summary>
    /// The outermost SaveDC writes nothing and each deeper one writes q; RestoreDC writes Q only
    /// while levels remain after the pop. For example, Save, Save, Restore, Restore gives depths 1,
    /// 2, 1, 0 and writes one q and one Q.
    /// </summary>
    protected override void EmfPlusSaveRestoreDC(EmfPlusRecordType recordType, System.IO.BinaryReader br)
    {
        base.EmfPlusSaveRestoreDC(recordType, br);
        switch (recordType)
        {
            case EmfPlusRecordType.EmfSaveDC:
                if (_savedDC.Count > 0)
                {
                    _doc.Write("q\r\n");
                }
                _savedDC.Push(recordType);
                break;

            case EmfPlusRecordType.EmfRestoreDC:
                if (_savedDC.Count > 0)
                {
                    // Any restore at a saved level first ends a pending path clip with "Q EMC".
                    if (_doc._stopPathClip)
                    {
                        _doc.Write("Q EMC\r\n");
                        _doc._stopPathClip = false;
                    }
                    _savedDC.Pop();
                    if (_savedDC.Count > 0)
                    {
                        _doc.Write("Q ");
                        _doc.Write("\r\n");
                    }
                }
                break;
        }
    }

    /// <summary>
    /// Maps marker comments to bookmarks, links and named targets, with the rectangle first run
    /// through ApplyTransform.
    /// </summary>
    protected override void EmfGdiComment( RectangleF rc, string comment )
    {
        rc = ApplyTransform(rc);
        if (comment.StartsWith("%PDFHdr|"))
        {
            try {
                // The header form is "%PDFHdr|level|label". Fields after the label are joined back
                // with '|', so "%PDFHdr|2|A|B" gives level 2 and label "A|B". A bad level or a
                // missing field is silently ignored.
                string[] parts = comment.Split('|');
                int level = int.Parse(parts[1]);
                string label = parts[2];
                for (int i = 3; i < parts.Length; i++)
                {
                    label += "|" + parts[i];
                }
                _doc.AddBookmark(label, level, rc.Y);
            } catch {}
        }
        else if (comment.StartsWith("%PDFLink|"))
        {
            // Only the second field is used, so "%PDFLink|a|b" links to "a". An empty value or "#"
            // adds nothing.
            string[] parts = comment.Split('|');
            string url = (parts.Length > 1) ? parts[1] : string.Empty;
            if (url.Length > 0 && url != "#") _doc.AddLink(url, rc);
        }
        else if (comment.StartsWith("%PDFName|"))
        {
            string[] parts = comment.Split('|');
            string name = (parts.Length > 1) ? parts[1] : string.Empty;
            if (name.Length > 0) _doc.AddTarget(name, rc);
        }
    }

    protected override void EmfExtTextOut(PointF pt, RectangleF rc, RectangleF rcl, string text, int fOptions, int[] lpdx, PointF[] pscl)
    {
        // Outside path construction, a FillStrokeInternal call with no fill or stroke ends any
        // pending path before the text.
        if (_doc.PathState != PdfDocumentPathState.Construct)
        {
            _doc.FillStrokeInternal(false, false, false, System.Drawing.Drawing2D.FillMode.Alternate, false);
        }
        float angle = m_metaFont.FontAngle;
        Font font = m_metaFont.Font;
        _doc._oldTextMeasure = true;

        // Clipping needs ETO_CLIPPED plus clip points or a non-empty rcl. When points are given,
        // more than two are needed, so two points turn clipping off even with a non-empty rcl.
        bool clip = (fOptions & ETO_CLIPPED) != 0 && ((pscl != null && pscl.Length != 0) || !rcl.IsEmpty);
        if (clip && pscl != null && pscl.Length != 0)
        {
            clip = pscl.Length > 2;
        }
        // The state is saved for rotated text too, but the clip path below is written only for
        // unrotated text.
        bool saved = clip || angle != 0f;
        if (saved)
        {
            _doc.Write("q\r\n");
        }
        if ((fOptions & ETO_GLYPH_INDEX) != 0)
        {
            // Glyph indices are turned back into characters through the metafile font, with lpdx
            // passed along.
            text = _doc.GetTextForGlyphs(text, (Font)m_metaFont, lpdx);
        }

        // symbol fonts map their characters to the private range 0xF000..0xF0FF
        if (text.Length > 0 && text[0] >= SymbolCharFirst && text[0] <= SymbolCharLast)
        {
            var sb = new System.Text.StringBuilder();
            foreach (char ch in text)
            {
                if (ch >= SymbolCharFirst && ch <= SymbolCharLast)
                {
                    // Keeps the low byte, e.g. U+F041 becomes U+0041.
                    sb.Append((char)(ch & 0xFF));
                }
                else
                {
                    sb.Append(ch);
                }
            }
            text = sb.ToString();
        }

        if (clip && angle == 0f)
        {
            if (pscl != null && pscl.Length != 0)
            {
                // Writes the clip polygon as m then l operators; "W n" makes it the clip without
                // painting it.
                for (int i = 0; i < pscl.Length; i++)
                {
                    var p = _doc.ConvertCoordinates(pscl[i]);
                    _doc.Write("{0} {1} {2}\r\n", _doc.FmtDouble(p.X), _doc.FmtDouble(p.Y), (i == 0) ? 'm' : 'l');
                }
                _doc.Write("W\r\nn\r\n");
            }
            else
            {
                var r = _doc.ConvertCoordinates(rcl);
                _doc.Write("{0} {1} {2} {3} re\r\nW\r\nn\r\n", _doc.FmtDouble(r.Left), _doc.FmtDouble(r.Top), _doc.FmtDouble(r.Width), _doc.FmtDouble(r.Height));
            }
        }

        // Comparing the font index before and after SetFont shows whether SetFont switched to
        // another font entry.
        int oldFont = _doc._currentFont;
        _doc.SetFont(font, text);
        int newFont = _doc._currentFont;
        // Vertical layout applies when the font is vertical and the angle is within 45 degrees of
        // 90 or 270, e.g. 100 qualifies and 150 does not.
        bool vertical = _doc.PdfFont._vertical && (Math.Abs(angle - 90f) < 45f || Math.Abs(angle - 270f) < 45f);
        List<PdfTextBlock> blocks = _doc.GetFontBlocks(text, vertical);
        if (angle != 0f && vertical)
        {
            if (blocks.Count == 1)
            {
                // For exactly 90 or 270 degrees with vertical CJK text, the point shifts by a
                // third of the text rectangle's width: right for 270, left for 90. The rectangle
                // is rc intersected with rcl, falling back to rc.
                if ((angle == 90f || angle == 270f) && TorveRexDocumentBase.IsVerticalCJK(blocks[0].Text))
                {
                    RectangleF rcText = rcl.IsEmpty ? rc : RectangleF.Intersect(rc, rcl);
                    if (rcText.IsEmpty)
                    {
                        rcText = rc;
                    }
                    if (angle == 270f)
                    {
                        pt = new PointF(pt.X + rcText.Width / 3f, pt.Y);
                    }
                    else
                    {
                        pt = new PointF(pt.X - rcText.Width / 3f, pt.Y);
                    }
                }
                // A single vertical block turns the angle back: near 270 it subtracts 270 (280
                // becomes 10), otherwise it adds 90 (100 becomes 190).
                if (Math.Abs(angle - 270f) < 45f)
                {
                    angle -= 270f;
                }
                else
                {
                    angle += 90f;
                }
            }
            else
            {
                // With several blocks, vertical layout is dropped. A newly switched-to font entry
                // loses its vertical flag, otherwise the current font is marked used. The font is
                // then rebuilt from the same name, size, style and unit, and the blocks are
                // recomputed horizontally at the unchanged angle.
                if (oldFont != newFont)
                {
                    _doc._fonts[newFont]._vertical = false;
                }
                else
                {
                    _doc.PdfFont._used = true;
                }
                font = new Font(font.Name, font.Size, font.Style, font.Unit);
                _doc.SetFont(font, text);
                blocks = _doc.GetFontBlocks(text, false);
            }
        }

        if (text.Length > 0)
        {
            StringAlignment align = StringAlignment.Near;
            if ((m_textAlign & TA_CENTER) == TA_CENTER)
            {
                align = StringAlignment.Center;
            }
            else if ((m_textAlign & TA_RIGHT) == TA_RIGHT)
            {
                align = StringAlignment.Far;
            }
            bool baseline = (m_textAlign & TA_BASELINE) != 0;

            float[] widths = null;
            if (lpdx != null)
            {
                // minDx tracks the smallest advance seen, at least 1 after the first element. A
                // non-positive advance is kept only if it equals minDx - 1 or its character is
                // U+200E; otherwise widths becomes null and TextOut lays out on its own. {5,1,0}
                // is kept, {5,0} is dropped. text is indexed at each lpdx position, so lpdx must
                // not be longer than text.
                int minDx = 0;
                widths = new float[lpdx.Length];
                for (int i = 0; i < lpdx.Length; i++)
                {
                    if (minDx == 0)
                    {
                        minDx = lpdx[i];
                    }
                    if (lpdx[i] <= 0 && lpdx[i] != minDx - 1 && text[i] != '\u200E')
                    {
                        widths = null;
                        break;
                    }
                    minDx = Math.Max(1, Math.Min(minDx, lpdx[i]));
                    // Each advance is converted from metafile units through ConvertSize.
                    widths[i] = ConvertSize(new SizeF(lpdx[i], 0f)).Width;
                }
            }

            // Unaligned, unrotated text whose x lies from half a font size left to one size right
            // of rc.X, and whose font fits rc's height, is centered vertically. For example, Top
            // 100, Height 20 and size 10 give y 105.
            if (!baseline && angle == 0f && m_textAlign == 0 && pt.X > rc.X - font.Size / 2f && pt.X < rc.X + font.Size && font.Size <= rc.Height)
            {
                pt = new PointF(pt.X, rc.Top + (rc.Height - font.Size) / 2f);
            }
            _doc.TextOut(blocks, m_textBrush, pt, align, clip, baseline, angle, widths, m_metaFont.WidthCoeff);
        }

        _doc._oldTextMeasure = false;
        if (saved)
        {
            _doc.Write("Q\r\n");
        }
    }

      protected override void EmfFillRectangle(RectangleF rc)
      {
            // Each shape runs inside a Clipper block, so the region clip is written before the
            // drawing and released after it.
            using (new Clipper(this))
            {
                _doc.FillRectangle(m_brush, rc);
            }
      }

      protected override void EmfDrawLine(PointF pt1, PointF pt2)
      {
            using (new Clipper(this))
            {
                _doc.DrawLine(m_pen, pt1, pt2);
            }
      }

      protected override void EmfDrawRectangle(RectangleF rc)
      {
            using (new Clipper(this))
            { 
                // The fill comes first so the outline is drawn over it.
                _doc.FillRectangle(m_brush, rc);
                _doc.DrawRectangle(m_pen, rc);
            }
      }

      protected override void EmfDrawEllipse(RectangleF rc)
      {
            using (new Clipper(this))
            {
                _doc.FillEllipse(m_brush, rc);
                _doc.DrawEllipse(m_pen, rc);
            }
      }

      protected override void EmfDrawRoundRectangle(RectangleF rc, SizeF corner)
      {
            using (new Clipper(this))
            {
                _doc.FillRectangle(m_brush, rc, corner);
                _doc.DrawRectangle(m_pen, rc, corner);
            }
      }

      protected override void EmfPieArc(RectangleF rc, float startAngle, float sweepAngle, bool pie, bool fill)
      {
            using (new Clipper(this))
            {
                if (pie)
                {
                    // The fill flag controls only the fill; the outline is always drawn.
                    if (fill) _doc.FillPie(m_brush, rc, startAngle, sweepAngle);
                    _doc.DrawPie(m_pen, rc, startAngle, sweepAngle);
                }
                else
                {
                    if (fill) _doc.FillArc(m_brush, rc, startAngle, sweepAngle);
                    _doc.DrawArc(m_pen, rc, startAngle, sweepAngle);
                }
            }
      }

    /// <summary>
    /// rc contains the resulting ellipse's bounding rectangle
    /// </summary>
    protected override void EmfPieArc(RectangleF rc, PointF ptlStart, PointF ptlEnd, bool pie, bool fill)
    {
            // Turns the start and end points into angles around the ellipse center. x is scaled by
            // ry/rx, or by 1 when ry is 0. For rc (0,0,200,100), k is 0.5 and the point (200,100)
            // gives atan2(50, 50) = 45 degrees. Angles are rounded to four decimals.
            var rx = rc.Width / 2f;
            var ry = rc.Height / 2f;
            var cx = rc.X + rx;
            var cy = rc.Y + ry;

            var k = ry > 0 ? ry / rx : 1f;
            var angle1 = (float)Math.Atan2(ptlStart.Y - cy, k * (ptlStart.X - cx));
            var angle2 = (float)Math.Atan2(ptlEnd.Y - cy, k * (ptlEnd.X - cx));
            angle1 = (float)Math.Round(angle1 * 180f / Math.PI, 4);
            angle2 = (float)Math.Round(angle2 * 180f / Math.PI, 4);

            // Clockwise arcs bring angle2 down to at most angle1, giving a negative sweep;
            // otherwise it goes up to at least angle1. angle1 10 and angle2 350 give sweep 340, or
            // -20 clockwise.
            if (m_clockWiseArcs)
            {
                for (; angle2 > angle1; angle2 -= 360) { }
            }
            else
            {
                for (; angle2 < angle1; angle2 += 360) { }
            }


            // Identical endpoints would leave a zero sweep, so they become a full 360-degree arc.
            if (ptlStart.X == ptlEnd.X && ptlStart.Y == ptlEnd.Y)
                angle2 = angle1 + 360;

            EmfPieArc(rc, angle1, angle2 - angle1, pie, fill);
    }


      protected override void EmfPolygon(PointF[] points, bool close)
      {
            using (new Clipper(this))
            {
                if (close)
                {
                    // A closed polygon is filled with alternate mode and then outlined; an open
                    // one is only stroked as a polyline.
                    _doc.FillPolygon(m_brush, points, System.Drawing.Drawing2D.FillMode.Alternate);
                    _doc.DrawPolygon(m_pen, points);
                }
                else
                {
                    _doc.DrawLines(m_pen, points);
                }
            }
      }

      /// <summary>
      /// Returns bounds only for a closed ring of more than two points whose first and last points
      /// are equal. Anything else returns Empty, which EmfPolyPolygon treats as not nestable.
      /// </summary>
      private RectangleF GetBounds(PointF[] pts)
      {
            if (pts.Length <= 2 || !pts[0].Equals(pts[pts.Length - 1]))
            {
                return RectangleF.Empty;
            }
            var left = float.MaxValue;
            var top = float.MaxValue;
            var right = float.MinValue; 
            var bottom = float.MinValue;
            for (int i = 0; i < pts.Length; i++)
            {
                if (left > pts[i].X) { left = pts[i].X; }
                if (right < pts[i].X) { right = pts[i].X; }
                if (top > pts[i].Y) { top = pts[i].Y; }
                if (bottom < pts[i].Y) { bottom = pts[i].Y; }
            }

            return new RectangleF(left, top, right - left, bottom - top);
      }

      /// <summary>
      /// A closed polygon whose bounds lie inside another closed polygon's bounds is written as m/l
      /// segments with no paint operator, inside a q opened once. The other closed polygons are
      /// collected and filled and outlined after the Clipper block ends, followed by the matching
      /// Q.
      /// </summary>
      protected override void EmfPolyPolygon(PointF[][] points, bool close)
      {
            bool usingClipping = false;
            var areaToFill = new List<PointF[]>();
            using (new Clipper(this))
            {
              var count = points.GetLength(0);
              for (var i = 0; i < count; i++)
              {
                var pts = points[i];
                if (close)
                {
                    var polyInPoly = false;

                    RectangleF rect1 = GetBounds(points[i]);
                    for (var j = 0; j < points.GetLength(0); j++)
                    {
                        if (j == i) { continue; } // do not compare with self

                        RectangleF rect2 = GetBounds(points[j]);
                        // After the first nested polygon, a candidate with exactly the same bounds
                        // is passed over.
                        if (usingClipping && rect1.Equals(rect2)) { continue; } // handled before, do not repeat
                        // Only a j whose bounds contain i's bounds, with both rings closed,
                        // counts.
                        if (rect1 == RectangleF.Empty || rect2 == RectangleF.Empty || !rect2.Contains(rect1)) { continue; }

                        if (!usingClipping)
                        {
                            // set outer figures for clipping
                            _doc.Write("q\r\n");
                            usingClipping = true;
                        }

                        for (int k = 0; k < pts.Length; k++)
                        {
                            var pt = _doc.ConvertCoordinates(pts[k]);
                            _doc.Write("{0} {1} {2}\r\n", _doc.FmtDouble(pt.X), _doc.FmtDouble(pt.Y), (k == 0) ? 'm' : 'l');
                        }
                        polyInPoly = true;
                        // The first containing polygon is enough, so each nested polygon is
                        // written once.
                        break; // exit from to for
                    }
                    if (!polyInPoly)
                    {
                        // inner polygon is handled separately
                        areaToFill.Add(pts);
                    }
                } 
                else
                {
                    // Open polylines are stroked immediately, inside the clip.
                    _doc.DrawLines(m_pen, pts);
                }
              }
            }
            // inner areas are filled and outlined
            var areaCount = areaToFill.Count;
            for (int i = 0; i < areaCount; i++)
            {
                var pts = areaToFill[i];
                    _doc.FillPolygon(m_brush, pts, System.Drawing.Drawing2D.FillMode.Alternate);
                    _doc.DrawPolygon(m_pen, pts);
            }
            if (usingClipping)
            {
                // stop clipping
                _doc.Write("Q\r\n");
            }
      }

      protected override void EmfPolyBezier(PointF[] points)
      {
            using (new Clipper(this))
            {
                _doc.DrawBeziers(m_pen, points);
            }
      }

      protected override void EmfPath(System.Drawing.Drawing2D.GraphicsPath path, bool close)
      {
            using (new Clipper(this))
            {
                if (close)
                {
                    _doc.FillPath(m_brush, path);
                    _doc.DrawPath(m_pen, path, true);
                }
                else
                {
                    _doc.DrawPath(m_pen, path);
                }
            }
      }

      protected override void EmfDrawImage(RectangleF rc, System.Drawing.Image img, GraphicsUnit unit)
      {
            using (new Clipper(this))
            {
                if (img is Metafile)
                {
                  // The last argument is true for every metafile header type except plain Emf.
                  // Other images are wrapped in PdfImage.
                  _doc.DrawMetafile((Metafile)img, rc, rc, ((Metafile)img).GetMetafileHeader().Type != MetafileType.Emf, unit);
                }
                else
                {
                    _doc.DrawImage(new PdfImage(img), rc, rc);
                }
            }
      }

      protected override void EmfDrawString(string text, Font font, Brush brush, RectangleF rc, StringFormat sf, float widthCoeff)
      {
            using (new Clipper(this))
            {
                // An empty rectangle means point-based layout at its location; only that branch
                // passes widthCoeff.
                if (rc.IsEmpty)
                {
                    _doc.DrawString(text, font, brush, rc.Location, sf, widthCoeff);
                }
                else
                {
                    _doc.DrawString(text, font, brush, rc, sf);
                }
            }
      }

      /// <summary>
      /// Converts into document coordinates, scales and offsets, then converts again. With xform
      /// {2, 2, 10, 0}, an x of 5 becomes 20 between the two conversions.
      /// </summary>
      [EditorBrowsable(EditorBrowsableState.Never)]
      public RectangleF ApplyTransform(RectangleF rc)
      {
          if (_xform != null)
          {
              rc = _doc.ConvertCoordinates(rc);

              rc.X = rc.X * _xform[0] + _xform[2];
              rc.Y = rc.Y * _xform[1] + _xform[3];
              rc.Width  *= _xform[0];
              rc.Height *= _xform[1];

              rc = _doc.ConvertCoordinates(rc);
          }
          return rc;
      }

	  /// <summary>
	  /// Writes q and a clip path built from the converter's clip state, and its Dispose writes the
	  /// matching Q. _doc is set right after q, so every early return after that point still leaves
	  /// Dispose to write Q.
	  /// </summary>
	  internal class Clipper: IDisposable
	  {
		  TorveRexDocument _doc;
		  internal Clipper(PdfMetafileConverter owner)
		  {
              _doc = null;
              // An empty region writes nothing, and Dispose then writes nothing either.
              if (owner.m_clipRegion.IsEmpty)
              {
                  return;
              }
              RectangleF rect = owner.m_clipRect;
              TorveRexDocument doc = owner._doc;

              doc.Write("q\r\n");
              _doc = doc;
              // An empty clip rectangle means the clip is the region's point polygon.
              if (rect == RectangleF.Empty)
              {
                  var pts = owner.m_clipRegion.Points;
                  for (int i = 0; i < pts.Length; i++)
                  {
                      var pt =  doc.ConvertCoordinates(pts[i]);
	                  // Coordinates beyond 14400 in either axis abandon the clip. Any partial path
	                  // is ended unpainted, and Dispose still writes the "Q" matching the "q".
	                  if (Math.Abs(pt.X) > 14400 || Math.Abs(pt.Y) > 14400) { if (i > 0) { doc.Write("n\r\n"); } return; }
                      doc.Write("{0} {1} {2}\r\n", doc.FmtDouble(pt.X), doc.FmtDouble(pt.Y), (i == 0) ? 'm' : 'l');
                  }
                  doc.Write("W\r\nn\r\n");
              }
              else
              {
                  rect = doc.ConvertCoordinates(rect);
	              if (Math.Abs(rect.Left) > 14400 || Math.Abs(rect.Top) > 14400 || Math.Abs(rect.Width) > 14400 || Math.Abs(rect.Height) > 14400) { return; }
                  // A rectangle starting left of or above -1 drops the clip but keeps the q/Q
                  // pair.
                  if (rect.Left < -1 || rect.Top < -1) { return; }
                  doc.Write("{0} {1} {2} {3} re\r\nW\r\nn\r\n", doc.FmtDouble(rect.Left), doc.FmtDouble(rect.Top), doc.FmtDouble(rect.Width), doc.FmtDouble(rect.Height));
              }
              _doc = doc;
		  }

		  #region IDisposable Members

		  void IDisposable.Dispose()
		  {
              if (_doc != null)
              {
                  _doc.Write("Q\r\n");
                  _doc = null;
              }
		  }

		  #endregion
	  }
	  /// <summary>
	  /// Skips an image hit by SkipImageRect and builds a DIB from the record bytes. Invalid DIBs
	  /// are rendered through GDI, and mask raster ops are paired with the image that follows.
	  /// </summary>
	  protected override  void EmfStretchDIBBits(System.IO.BinaryReader br, IntPtr data, RectangleF rcImage, RectangleF rcClip, int dwRop, int offBmiSrc, int cbBmiSrc, int offBitsSrc, int cbBitsSrc)
        {
            if (!_rcSkipImage.IsEmpty && _rcSkipImage.IntersectsWith(rcImage))
            {
                _rcSkipImage = RectangleF.Empty;
                return;
            }

            // The record stream must be a MemoryStream; any other stream makes this cast throw.
            byte[] bits = ((System.IO.MemoryStream)br.BaseStream).ToArray();
            PdfImageDIB img = new PdfImageDIB(br, bits, offBmiSrc, cbBmiSrc, offBitsSrc, cbBitsSrc);
            if (!img.IsValid)
            {
                PdfImageDIB.BitmapInfo bmi = img._bmi;
                int w = bmi.biWidth;
                int h = bmi.biHeight;

                // An invalid 1-bit DIB drawn with SRCAND or SRCPAINT is dropped.
                if (bmi.biBitCount == 1 && (dwRop == SRCAND || dwRop == SRCPAINT))
                {
                    return;
                }

                // Any other invalid DIB is played through GDI StretchDIBits into a same-size
                // Bitmap using the record's raster op and stretch mode, and the result is drawn.
                Bitmap bmp = new Bitmap(w, h);
                using (System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(bmp))
                {
                    IntPtr dc = g.GetHdc();
                    C1.Util.Win.Win32.SetStretchBltMode(dc, m_stretchBltMode);
                    C1.Util.Win.Win32.StretchDIBits(dc, 0, 0, w, h, 0, 0, w, h, new IntPtr(data.ToInt64() + offBitsSrc - 8), new IntPtr(data.ToInt64() + offBmiSrc - 8), 0,  dwRop);
                    g.ReleaseHdc(dc);
                }
                _doc.DrawImage(bmp, rcImage, rcImage);

                return;
            }
            // With no mask pending, a monochrome SRCAND/SRCPAINT image is stored as the mask and
            // not drawn.
            if (null == _mask && img.IsMonochrome && (dwRop == SRCAND || dwRop == SRCPAINT))
            {
                _mask = img;
                return;
            }
            // With no mask pending, an SRCAND/SRCPAINT image one pixel wide or high is dropped.
            if (null == _mask && (1 == img._bmi.biWidth || 1 == img._bmi.biHeight) && (dwRop == SRCAND || dwRop == SRCPAINT))
            {
                return;
            }
            if (_mask != null && img.Size == _mask.Size)
            {
                // For SRCINVERT or SRCAND, the mask is registered with the document and the image
                // takes the stored copy, with the flag true only for SRCAND. For SRCPAINT with a
                // monochrome image, the mask itself is drawn instead.
                if (dwRop == SRCINVERT || dwRop == SRCAND)
                {
                    _mask.IsMask = true;
                    int ndx = _doc.AddImage(_mask);
                    img.SetMask((PdfImageDIB)_doc._images[ndx], dwRop == SRCAND);
                }
                if (dwRop == SRCPAINT && img.IsMonochrome)
                {
                    img = _mask;
                }
            }

            // Negative extents mean a mirrored placement, recorded as flip flags on the image.
            if (rcImage.Height < 0)
            {
                img._vertRotate = true;
            }
            if (rcImage.Width < 0)
            {
                img._horzRotate = true;
            }
            if (img._mask != null && (img._horzRotate || img._vertRotate))
            {
                // The flip flags go on a clone, so the mask registered in _images keeps its own
                // flags.
                var mask = img._mask.Clone();
                mask._vertRotate = img._vertRotate;
                mask._horzRotate = img._horzRotate;
                img._mask = mask;
            }
            _doc.DrawImage(img, rcImage, rcClip);
            // Any pending mask is cleared after each drawn image, whether it was used or not.
            _mask = null;
        }
    }
}
