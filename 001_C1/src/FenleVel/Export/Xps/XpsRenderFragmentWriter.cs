/*
 * Emits XPS markup for a page's render fragments, with one writer class per kind of fragment.
 * CreateFragmentWriter picks the class from the fragment type and, for shapes, from the render
 * object. Plain lines, polygons and rectangles become native XPS paths, while pies, arcs,
 * ellipses, round rectangles and unknown fragment types are painted through GDI+ by FallbackWrite
 * using ContentPainter. Children are not walked here: WriteChildren hands them back to the page's
 * ScanFragments, so recursion runs through the page. The table writer is driven by callbacks from
 * DrawTableFragment and builds a nested writer for each cell.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using C1.FenleVel.Scripting;
using C1.FenleVel.Util;

namespace C1.FenleVel.Export.Xps
{
    internal class XpsRenderFragmentWriter
    {
        protected RenderFragment _rf;
        protected XpsC1MarkupWriter _xc1mw;

        /// <summary>
        /// Returns null for a rectangle fragment whose render object matches none of the listed
        /// shapes, and for a line fragment holding neither a RenderLine nor a RenderPolygon.
        /// Fragment types not listed get the fallback writer.
        /// </summary>
        public static XpsRenderFragmentWriter CreateFragmentWriter(RenderFragment rf, XpsC1MarkupWriter xc1mw)
        {
            if (rf is RenderTextFragmentBase)
                return new XpsRenderTextFragmentWriter(rf, xc1mw);
            else if (rf is RenderTableFragment)
                return new XpsRenderTableFragmentWriter(rf, xc1mw);
            else if (rf is RenderImageFragment)
                return new XpsRenderImageFragmentWriter(rf, xc1mw);
            else if (rf is RenderRectangleFragment)
                if (rf.RenderObject is RenderPie)
                    return new XpsRenderFragmentFallbackWriter(rf, xc1mw);
                else if (rf.RenderObject is RenderArc)
                    return new XpsRenderFragmentFallbackWriter(rf, xc1mw);
                else if (rf.RenderObject is RenderEllipse)
                    return new XpsRenderFragmentFallbackWriter(rf, xc1mw);
                else if (rf.RenderObject is RenderRoundRectangle)
                    return new XpsRenderFragmentFallbackWriter(rf, xc1mw);
                else if (rf.RenderObject is RenderRectangle)
                    return new XpsRenderRectangleFragmentWriter(rf, xc1mw);
                else
                    return null;
            else if (rf is RenderLineFragment)
                if (rf.RenderObject is RenderLine)
                    return new XpsRenderLineFragmentWriter(rf, xc1mw);
                else if (rf.RenderObject is RenderPolygon)
                    return new XpsRenderPolygonFragmentWriter(rf, xc1mw);
                else
                    return null;
            else if (rf is RenderAreaFragment)
                return new XpsRenderAreaFragmentkWriter(rf, xc1mw);
            else if (rf is RenderEmptyFragment)
                return new XpsRenderEmptyFragmentWriter(rf, xc1mw);
            return new XpsRenderFragmentFallbackWriter(rf, xc1mw);
        }

        public XpsRenderFragmentWriter(RenderFragment rf, XpsC1MarkupWriter xc1mw)
        {
            _rf = rf;
            _xc1mw = xc1mw;
        }

        /// <summary>
        /// The page's ScanFragments positions each child itself, and this overload passes the clip
        /// on to it.
        /// </summary>
        protected void WriteChildren(Rectangle draw, Rectangle clip)
        {
            if (_rf.HasChildren)
                _xc1mw.XpsC1DocPage.ScanFragments(_rf.Children, clip);
        }

        protected void WriteChildren(Rectangle draw)
        {
            if (_rf.HasChildren)
                _xc1mw.XpsC1DocPage.ScanFragments(_rf.Children, Rectangle.Empty);
        }

        /// <summary>
        /// Paints this fragment's content into the supplied graphics and rectangle. Its signature
        /// lets FallbackWrite call it as a painter.
        /// </summary>
        protected void ContentPainter(Graphics graphics, Rectangle rc, object cookie)
        {
            _rf.PaintContent(graphics, rc, Rectangle.Empty, true, false, IntPtr.Zero);
        }

		/// <summary>
		/// The base behaviour writes only the children, unclipped.
		/// </summary>
		public virtual void WriteContent(Rectangle draw)
        {
            WriteChildren(draw, Rectangle.Empty);
        }

        /// <summary>
        /// Wraps output in a clipped Canvas when a clip is given, then calls the virtual
        /// single-rectangle overload. Subclasses that override only that overload (image, line,
        /// polygon, rectangle) therefore get clipping from here. Those that override this overload
        /// handle the clip themselves.
        /// </summary>
        public virtual void WriteContent(Rectangle draw, Rectangle clip)
        {
            if (!clip.IsEmpty)
            {
                _xc1mw.XmlWriter.WriteStartElement("Canvas");
                _xc1mw.WriteCanvasClip(clip);
            }
            WriteContent(draw);
            if (!clip.IsEmpty)
                _xc1mw.XmlWriter.WriteEndElement();
        }

        public virtual void WriteBackground(RectangleD draw, RoundRectangleD clip)
        {
            _xc1mw.WriteC1Background(_rf, draw, clip);
        }

        public virtual void WriteBorders(Rectangle bounds, OffsetsI borders)
        {
            _xc1mw.WriteC1Borders(_rf, bounds, borders);
        }
    }

    #region text fragment

    internal class XpsRenderTextFragmentWriter : XpsRenderFragmentWriter
    {
        public XpsRenderTextFragmentWriter(RenderFragment rf, XpsC1MarkupWriter xc1mw)
            : base(rf, xc1mw) { }
        
        public override void WriteContent(Rectangle draw, Rectangle clip)
        {
            // The prepared text object is disposed as soon as it has been written. Children are
            // written afterwards, so they come later in the markup and paint over the text.
            using (C1TextBase c1Text = ((RenderTextFragmentBase)_rf).PrepareForGetCharMethods())
                _xc1mw.WriteC1Text(_rf, draw, c1Text, clip);
            WriteChildren(draw, clip);
        }
    }

    #endregion //text fragment

    #region table fragment

    internal class XpsRenderTableFragmentWriter : XpsRenderFragmentWriter
    {
        public XpsRenderTableFragmentWriter(RenderFragment rf, XpsC1MarkupWriter xc1mw)
            : base(rf, xc1mw) { }

        public override void WriteContent(Rectangle draw, Rectangle clip)
        {
            // The same XPS DPI is used for both axes, both here and in the table drawing call
            // below.
            DrawParams dp = _rf.GetContentDrawRects(
                draw,
                clip,
                _xc1mw.XpsC1DocPage.XpsDpi,
                _xc1mw.XpsC1DocPage.XpsDpi,
                false,
                true,
                IntPtr.Zero
            );
            ((RenderTableFragment)_rf).DrawTableFragment(
                _xc1mw.XpsC1DocPage.XpsDpi,
                _xc1mw.XpsC1DocPage.XpsDpi,
                dp,
                _fillRectangleCallback,
                _drawCellCallback,
                _drawLineCallback,
                _drawRectangleCallback,
                null
            );
        }

        private void _fillRectangleCallback(object cookie, Rectangle rc, Style style, IScriptContext context)
        {
            _xc1mw.WriteC1Background(rc, RoundRectangleD.Empty, style, context);
        }

        /// <summary>
        /// Each cell fragment is written like a top-level one: background first, then content, then
        /// borders, so borders lie over the content. The background clip is rounded according to
        /// the cell's style.
        /// </summary>
        private void _drawCellCallback(object cookie, RenderFragment rf, Rectangle drawRc, Rectangle clipRc, bool renderInputControls, bool renderChildren, bool writeMetafileComments)
        {
            FragmentRectangles fr = new FragmentRectangles(rf, _xc1mw.XpsC1DocPage.XpsDpi, drawRc);
            XpsRenderFragmentWriter xrfw = CreateFragmentWriter(rf, _xc1mw);
            if (fr.HasBackground)
                xrfw.WriteBackground(fr.Background, _xc1mw.XpsC1DocPage.MakeRoundBordersRectangle((RectangleD)fr.BackgroundClip, rf.RenderObject.Style, rf));
            // The callback's clip is passed on, so writers that rely on the base overload wrap the
            // cell content in a clipped Canvas.
            xrfw.WriteContent(fr.InnerDraw, clipRc);
            if (fr.HasBorders)
                xrfw.WriteBorders(fr.Borders, fr.BordersThickness);
        }

        private void _drawLineCallback(object cookie, Point p1, Point p2, LineDef lineDef, float lineWidth)
        {
            // Grid lines use flat caps and the dash pattern from the line definition.
            _xc1mw.DrawLine((PointD)p1, (PointD)p2, lineDef.Color, lineWidth, XpsMarkupWriter.LineCap.Flat, XpsUtil.GetDashArray(lineDef));
        }

        private void _drawRectangleCallback(object cookie, Rectangle rc, LineDef lineDef, float lineWidth)
        {
            // Only color and width are passed for the rectangle outline.
            _xc1mw.DrawRectangle((RectangleD)rc, lineDef.Color, lineWidth);
        }
    }

    #endregion // table fragment

    #region image fragment

    internal class XpsRenderImageFragmentWriter : XpsRenderFragmentWriter
    {
        public XpsRenderImageFragmentWriter(RenderFragment rf, XpsC1MarkupWriter xc1mw)
            : base(rf, xc1mw) { }
        
        public override void WriteContent(Rectangle draw)
        {
            RenderImageFragment rf = (RenderImageFragment)_rf;
            ImageAlign imageAlign = rf.RenderObject.Style.GetImageAlign(rf);
            // Image alignment is resolved from the render object's style, evaluated for this
            // fragment.
            _xc1mw.WriteC1Image(draw, rf.RenderObject.Image, rf.RenderObject.ImageName, imageAlign, null);
            WriteChildren(draw);
        }
    }

    #endregion // image fragment

    internal abstract class XpsRenderShapeFragmentWriter : XpsRenderFragmentWriter
    {
        public XpsRenderShapeFragmentWriter(RenderFragment rf, XpsC1MarkupWriter xc1mw)
            : base(rf, xc1mw) { }

        /// <summary>
        /// Scales from resolved units to XPS pixels, then adds the offset unscaled, so the offset
        /// must already be in XPS pixels (the callers pass draw.Location).
        /// </summary>
        protected RectangleD ResolvedRectangleToXpsPixels(RectangleD resolvedRc, PointD offset)
        {
            return new RectangleD(
                offset.X + _xc1mw.XpsC1DocPage.RuToXpsPixel(resolvedRc.X),
                offset.Y + _xc1mw.XpsC1DocPage.RuToXpsPixel(resolvedRc.Y),
                _xc1mw.XpsC1DocPage.RuToXpsPixel(resolvedRc.Width),
                _xc1mw.XpsC1DocPage.RuToXpsPixel(resolvedRc.Height)
            );        
        }

        protected PointD[] ResolvedPointsToXpsPixels(PointD[] resolvedPoints, PointD offset)
        {
            PointD[] points = new PointD[resolvedPoints.Length];
            for (int i = 0; i < points.Length; ++i)
            {
                points[i].X = offset.X + _xc1mw.XpsC1DocPage.RuToXpsPixel(resolvedPoints[i].X);
                points[i].Y = offset.Y + _xc1mw.XpsC1DocPage.RuToXpsPixel(resolvedPoints[i].Y);
            }
            return points;
        }

        /// <summary>
        /// The shape line width comes from the style in its own units and is converted separately
        /// from the geometry.
        /// </summary>
        protected double ShapeLineWidthToXpsPixel()
        {
            return _xc1mw.XpsC1DocPage.UnitToXpsPixel(_rf.RenderObject.Style.GetShapeLine(_rf).Width);
        }

        /// <summary>
        /// For a closed shape, a non-empty solid fill color gives a filled polygon with its
        /// outline. Otherwise a linear gradient brush gives a gradient-filled polygon, and any
        /// other non-null brush sends the whole fragment through FallbackWrite. An open shape, or a
        /// closed one with no fill color and no brush, gets an outline only. For example, a closed
        /// rectangle with an empty fill color and a null brush reaches the outline branch.
        /// </summary>
        protected void WritePolygon(Rectangle draw, PointD[] points, bool closed)
        {
            bool startMarked = false;
            if (closed)
            {
                Color fillColor = _rf.RenderObject.Style.GetShapeFillColor(_rf);
                LineDef line = _rf.RenderObject.Style.GetShapeLine(_rf);
                if (!Utils.IsColorEmpty(fillColor))
                {
                    _xc1mw.DrawFilledPolygon(points, line.Color, ShapeLineWidthToXpsPixel(), XpsMarkupWriter.LineCap.Flat, fillColor, XpsUtil.GetDashArray(line));
                    startMarked = true;
                }
                else
                {
                    Brush fillBrush = _rf.RenderObject.Style.GetShapeFillBrush(_rf);
                    if (fillBrush is LinearGradientBrush)
                    {
                        // The outline color here comes from the resolved line, as in the
                        // solid-fill branch.
                        _xc1mw.DrawFilledPolygon(points, line.Color, ShapeLineWidthToXpsPixel(), XpsMarkupWriter.LineCap.Flat,
                            XpsUtil.GetDashArray(line), (LinearGradientBrush)fillBrush, draw);
                        startMarked = true;
                    }
                    else if (fillBrush != null)
                    {
                        // The fallback paints the fragment's full content, so no separate outline
                        // is written for this case.
                        _xc1mw.FallbackWrite(draw, Rectangle.Empty, ContentPainter, null, null);
                        startMarked = true;
                    }
                }
            }
            if (!startMarked)
            {
                LineDef line = _rf.RenderObject.Style.GetShapeLine(_rf);
                _xc1mw.DrawPolygon(points, closed, line.Color, ShapeLineWidthToXpsPixel(), XpsMarkupWriter.LineCap.Flat, XpsUtil.GetDashArray(line));
            }
        }
    }

    internal class XpsRenderLineFragmentWriter : XpsRenderShapeFragmentWriter
    {
        public XpsRenderLineFragmentWriter(RenderFragment rf, XpsC1MarkupWriter xc1mw)
            : base(rf, xc1mw) { }

        public override void WriteContent(Rectangle draw)
        {
            RenderLineFragment rlf = (RenderLineFragment)_rf;
            // Only the first two resolved points are drawn. They are shifted by the draw location
            // after scaling.
            PointD[] points = ResolvedPointsToXpsPixels(rlf.Line.ResolvedPoints, draw.Location);
            LineDef line = rlf.RenderObject.Style.GetShapeLine(_rf);
            _xc1mw.DrawLine(points[0], points[1], line.Color, ShapeLineWidthToXpsPixel(), XpsMarkupWriter.LineCap.Flat, XpsUtil.GetDashArray(line));
            WriteChildren(draw);
        }
    }

    internal class XpsRenderPolygonFragmentWriter : XpsRenderShapeFragmentWriter
    {
        public XpsRenderPolygonFragmentWriter(RenderFragment rf, XpsC1MarkupWriter xc1mw)
            : base(rf, xc1mw) { }

        public override void WriteContent(Rectangle draw)
        {
            RenderLineFragment rlf = (RenderLineFragment)_rf;
            PointD[] points = ResolvedPointsToXpsPixels(rlf.Line.ResolvedPoints, draw.Location);
            // Whether the polygon closes is read from the render object's line definition.
            bool closed = ((RenderPolygon)rlf.RenderObject).Line.Closed;
            WritePolygon(draw, points, closed);
            WriteChildren(draw);
        }
    }

    internal class XpsRenderRectangleFragmentWriter : XpsRenderShapeFragmentWriter
    {

        public XpsRenderRectangleFragmentWriter(RenderFragment rf, XpsC1MarkupWriter xc1mw)
            : base(rf, xc1mw) { }

        public override void WriteContent(Rectangle draw)
        {
            RenderRectangleFragment rrf = (RenderRectangleFragment)_rf;
            RectangleD rc = ResolvedRectangleToXpsPixels(rrf.Rectangle.ResolvedBounds, draw.Location);
            // Corners run top-left, top-right, bottom-right, bottom-left, and the rectangle is
            // always drawn closed.
            PointD[] points = new PointD[] { rc.TopLeft, rc.TopRight, rc.BottomRight, rc.BottomLeft };
            WritePolygon(draw, points, true);
            WriteChildren(draw);
        }
    }

    #region area fragment

    internal class XpsRenderAreaFragmentkWriter : XpsRenderFragmentWriter
    {
        public XpsRenderAreaFragmentkWriter(RenderFragment rf, XpsC1MarkupWriter xc1mw)
            : base(rf, xc1mw) { }

        /// <summary>
        /// An area has no content of its own; only its children are written, with the clip passed
        /// on.
        /// </summary>
        public override void WriteContent(Rectangle draw, Rectangle clip)
        {
            WriteChildren(draw, clip);
        }
    }

    #endregion // area fragment

    #region empty fragment

    internal class XpsRenderEmptyFragmentWriter : XpsRenderFragmentWriter
    {
        public XpsRenderEmptyFragmentWriter(RenderFragment rf, XpsC1MarkupWriter xc1mw)
            : base(rf, xc1mw) { }

        public override void WriteContent(Rectangle draw, Rectangle clip)
        {
            // Writes nothing but the children, which keeps the clip for nested fragments.
            WriteChildren(draw, clip);
        }
    }

    #endregion //empty fragment

    #region fallback fragment

    internal class XpsRenderFragmentFallbackWriter : XpsRenderFragmentWriter
    {
        public XpsRenderFragmentFallbackWriter(RenderFragment rf, XpsC1MarkupWriter xc1mw)
            : base(rf, xc1mw) { }
        
        public override void WriteContent(Rectangle draw, Rectangle clip)
        {
            // The fragment's own content is painted through GDI+ by FallbackWrite. Its children
            // still go through the normal path, so they keep their native markup where their
            // writers provide it.
            _xc1mw.FallbackWrite(draw, clip, ContentPainter, null, null);
            WriteChildren(draw, clip);
        }
    }
    #endregion //fallback fragment

}
