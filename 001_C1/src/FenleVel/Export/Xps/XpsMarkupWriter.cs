/*
 * Turns drawing calls for text, rectangles, round rectangles, lines, polygons, images and gradient
 * fills into XPS fixed-page markup. Each drawing call writes a complete Glyphs or Path element
 * into one shared XmlWriter. A Path method opens its element and writes attributes first: name,
 * hyperlink, render transform and stroke. It then writes property elements such as Path.Fill and
 * Path.Data, and closes the element, so the caller must have the enclosing element open. Round
 * rectangles are traced through twelve fixed outline points, which lets whole outlines or single
 * sides be drawn. Numbers are formatted in invariant culture, and LinksInfo carries the hyperlink
 * target and anchor names attached to elements.
 */
using System;
using System.Xml;
using System.Drawing;
using System.Windows.Xps.Packaging;
using System.Drawing.Drawing2D;
using System.Collections.Generic;
using C1.FenleVel.Util;
using System.Text;
using System.Globalization;
using System.Reflection;
using SmartAssembly.Attributes;

namespace C1.FenleVel.Export.Xps
{
    /// <summary>
    /// Holds no state besides the writer, so output order equals call order, and elements written
    /// later paint over earlier ones on the page.
    /// </summary>
    internal class XpsMarkupWriter
    {
        /// <summary>
        /// Shared by every method and never replaced after construction; every start-element call
        /// made here is balanced by an end-element call in the same method.
        /// </summary>
        private XmlWriter _xmlWriter;

        public XpsMarkupWriter(XmlWriter xmlWriter)
        {
            _xmlWriter = xmlWriter;
        }

        /// <summary>
        /// Exposed so callers can write other markup into the same stream between these calls.
        /// </summary>
        public XmlWriter XmlWriter
        {
            get
            {
                return _xmlWriter;
            }
        }

        /// <summary>
        /// Writes one Glyphs element for a run of text and, after it, a Path for each requested
        /// underline or strikethrough. pt is the top-left of the text, and ascent moves it to the
        /// baseline, which is both the glyph origin and the reference for the decoration lines.
        /// angle is in radians, and length, the run's extent along the baseline, is used only for
        /// the decoration lines.
        /// </summary>
        public void WriteGlyphs(string text, 
                                double[] charsWidth, 
                                XpsFont xpsFont, 
                                bool xpsFontBold, 
                                bool xpsFontItalic,
                                double emSize, 
                                bool bold, 
                                bool italic, 
                                bool underline, 
                                bool strikethrough, 
                                FontInfo fontInfo, 
                                double ascent, 
                                PointD pt, 
                                double length,
                                double angle,
                                Color color,
                                LinksInfo li)
        {
            _xmlWriter.WriteStartElement("Glyphs");
            WriteHyperlinkUri(li);
            WriteName(li);
            _xmlWriter.WriteAttributeString("Fill", XpsUtil.ColorToXpsColor(color));
            _xmlWriter.WriteAttributeString("FontUri", xpsFont.Uri.ToString());
            _xmlWriter.WriteAttributeString("FontRenderingEmSize", XpsUtil.NumberToString(emSize));

            // sin and cos are kept for the decoration lines below, so the unrotated branch sets
            // them to 0 and 1.
            double sin, cos;
            if (angle != 0)
            {
                // Rounded to four places so that a right angle gives cos exactly 0 instead of
                // about 6e-17.
                sin = Math.Round(Math.Sin(angle), 4);
                cos = Math.Round(Math.Cos(angle), 4);
                // With rotation, the origin stays at 0,0 and all placement goes into the matrix
                // 'cos,-sin,sin,cos,X,Y'. This maps a local point (x,y) to (x·cos + y·sin + X,
                // −x·sin + y·cos + Y), so a positive angle turns the text counterclockwise on the
                // page.
                _xmlWriter.WriteAttributeString("OriginX", "0");
                _xmlWriter.WriteAttributeString("OriginY", "0");
                // The ascent is applied along the rotated downward axis, to which the matrix maps
                // (0,1) as (sin,cos). Example: angle π/2, pt (100,50) and ascent 8 give pt
                // (108,50) and matrix 0,-1,1,0,108,50, so the text runs upward from there.
                pt.X += ascent * sin;
                pt.Y += ascent * cos;
                _xmlWriter.WriteAttributeString("RenderTransform", string.Format(CultureInfo.InvariantCulture, "{0},{1},{2},{3},{4},{5}", cos, -sin, sin, cos, pt.X, pt.Y));                
            }
            else
            {
                sin = 0;
                cos = 1;
                // Unrotated, the baseline is simply ascent below the top, and the origin
                // attributes carry the position.
                pt.Y += ascent;
                _xmlWriter.WriteAttributeString("OriginX", XpsUtil.NumberToString(pt.X));
                _xmlWriter.WriteAttributeString("OriginY", XpsUtil.NumberToString(pt.Y));
            }           
            
            // Simulation is requested only for styles the embedded font face does not already
            // provide, so a real bold face asked for bold gets no BoldSimulation.
            bool needEmulateBold = bold && !xpsFontBold;
            bool needEmulateItalic = italic && !xpsFontItalic;
            if (needEmulateBold && needEmulateItalic)
            {
                _xmlWriter.WriteAttributeString("StyleSimulations", "BoldItalicSimulation");
            }
            else if (needEmulateBold)
            {
                _xmlWriter.WriteAttributeString("StyleSimulations", "BoldSimulation");
            }
            else if (needEmulateItalic)
            {
                _xmlWriter.WriteAttributeString("StyleSimulations", "ItalicSimulation");
            }

            _xmlWriter.WriteStartAttribute("UnicodeString");

            // A UnicodeString starting with '{' would be read as a markup extension, so the '{}'
            // escape is prepended; reading text[0] means text must not be empty.
            if (text[0] == '{')
                _xmlWriter.WriteValue("{}");
            _xmlWriter.WriteValue(text);

            _xmlWriter.WriteEndAttribute();
            // Indices entries are 'glyphIndex,advance' separated by ';'. The glyph index is left
            // empty so it comes from the font's character mapping, and a NaN width leaves the
            // whole entry empty so the default advance applies.
            if (charsWidth != null && charsWidth.Length > 0)
            {
                _xmlWriter.WriteStartAttribute("Indices");
                StringBuilder xr = new StringBuilder();
                foreach (double cw in charsWidth)
                {
                    if (double.IsNaN(cw))
                    {
                        xr.Append(';');
                    }
                    else
                    {
                        xr.AppendFormat(CultureInfo.InvariantCulture, ",{0};", cw);
                    }
                }
                // Trailing separators are dropped. Example: widths 10, NaN, 12.5 build
                // ',10;;,12.5;', which is written as ',10;;,12.5'; trailing NaN entries vanish
                // altogether.
                _xmlWriter.WriteValue(xr.ToString().TrimEnd(new char[] { ';' }));
                _xmlWriter.WriteEndAttribute();
            }
            _xmlWriter.WriteEndElement();

            
            // Decoration lines are separate Paths written after the Glyphs element, in the text
            // color, using the font's metrics scaled from fontInfo.EmSize to the rendered emSize.
            if (underline || strikethrough)
            {
                // Example: emSize 12 and fontInfo.EmSize 1000 give a ratio of 0.012, so an
                // UnderscorePosition of -100 puts the underline 1.2 below the baseline.
                double ratioFont = emSize / fontInfo.EmSize;
                double thickness = fontInfo.UnderscoreThickness * ratioFont;
                // The array holds the underline offset first and the strikethrough offset second,
                // with NaN marking a line that was not requested; positions are negated because
                // page y grows downward.
                foreach (double lineyPos in new double[] { (underline ? (-fontInfo.UnderscorePosition * ratioFont) : double.NaN), (strikethrough ? (-fontInfo.StrikeoutPosition * ratioFont) : double.NaN) })
                {
                    if (double.IsNaN(lineyPos))
                        continue;
                    _xmlWriter.WriteStartElement("Path");
                    _xmlWriter.WriteAttributeString("Stroke", XpsUtil.ColorToXpsColor(color));
                    _xmlWriter.WriteAttributeString("StrokeThickness", XpsUtil.NumberToString(thickness));
                    _xmlWriter.WriteAttributeString("StrokeStartLineCap", "Flat");
                    _xmlWriter.WriteAttributeString("StrokeEndLineCap", "Flat");
                    // Both ends sit lineyPos along the rotated downward axis from the baseline
                    // point, and the end lies a further length along the rotated baseline
                    // direction (cos, −sin), matching the Glyphs transform.
                    PointD start = new PointD(pt.X + lineyPos * sin, pt.Y + lineyPos * cos);
                    PointD end = new PointD(pt.X + lineyPos * sin + length * cos, pt.Y + lineyPos * cos - length * sin);
                    WritePathData(start, end);
                    _xmlWriter.WriteEndElement();
                }
            }
        }

        /// <summary>
        /// Writes a Path with neither Fill nor Stroke, so it paints nothing and only places the
        /// link target and anchor name over the rectangle.
        /// </summary>
        public void AddLinkedPath(RectangleD rc, LinksInfo li)
        {
            _xmlWriter.WriteStartElement("Path");

            WriteName(li);
            WriteHyperlinkUri(li);
            WritePathData(rc);

            _xmlWriter.WriteEndElement();
        }

        /// <summary>
        /// Works like AddLinkedPath but marks the rectangle with a name only; a null or empty name
        /// leaves a bare path that paints nothing.
        /// </summary>
        public void AddNamedPath(RectangleD rc, string name)
        {
            _xmlWriter.WriteStartElement("Path");

            WriteName(name);
            WritePathData(rc);

            _xmlWriter.WriteEndElement();
        }

        /// <summary>
        /// Fills a plain or round rectangle with a solid color, optionally rotated about its
        /// top-left corner. RotateAroundTopLeft writes an attribute, so it has to run before
        /// WritePathFill opens the first child element.
        /// </summary>
        public void FillRectangle(RoundRectangleD rc, double angle, Color color, LinksInfo li)
        {
            _xmlWriter.WriteStartElement("Path");

            WriteName(li);
            WriteHyperlinkUri(li);

            RotateAroundTopLeft(rc.Rectangle, angle);

            WritePathFill(color);
            WritePathData(rc);

            _xmlWriter.WriteEndElement();
        }

        /// <summary>
        /// Gradient counterpart: the gradient's start and end points are computed for the unrotated
        /// rc, and the RenderTransform then rotates the shape and the gradient together.
        /// </summary>
        public void FillRectangle(RectangleD rc, double angle, LinearGradientBrush brush, LinksInfo li)
        {
            _xmlWriter.WriteStartElement("Path");

            WriteName(li);
            WriteHyperlinkUri(li);

            RotateAroundTopLeft(rc, angle);

            WritePathFill(brush, rc);
            WritePathData(rc);

            _xmlWriter.WriteEndElement();
        }

        /// <summary>
        /// Unrotated image fill, passing angle 0 so no RenderTransform is written.
        /// </summary>
        public void FillRectangle(RectangleD rc, XpsImageInfo xpsImageInfo, IImageAlign imageAlign, float xpsDpi, LinksInfo li)
        {
            FillRectangle(rc, 0, xpsImageInfo, imageAlign, xpsDpi, li);
        }

        /// <summary>
        /// Paints an image into rc through an ImageBrush placed by imageAlign, tiling when the
        /// alignment asks for repeats. Along any axis holding a single copy, the path itself is
        /// shrunk to the image.
        /// </summary>
        public void FillRectangle(RectangleD rc, double angle, XpsImageInfo xpsImageInfo, IImageAlign imageAlign, float xpsDpi, LinksInfo li)
        {
            // The image's natural size in page units is its pixel size scaled from its own dpi to
            // xpsDpi; for example, 300 pixels at 150 dpi with xpsDpi 96 gives 192.
            GraphicsUtils.ImageAlignInfo aInfo = GraphicsUtils.AlignImage(new SizeF((float)(xpsImageInfo.Size.Width * xpsDpi / xpsImageInfo.DpiX), (float)(xpsImageInfo.Size.Height * xpsDpi / xpsImageInfo.DpiY)),
                                                                          imageAlign, rc.ToRectangleF());

            _xmlWriter.WriteStartElement("Path");

            WriteName(li);
            WriteHyperlinkUri(li);
            // The automation name comes from ExtraData and, like the other attributes, has to
            // precede the Path.Fill child.
            if (li != null)
            {
                WriteAutomationPropertiesName(li.ExtraData);
            }

            // Rotation pivots on the top-left of rc as passed in, before rc is narrowed below.
            RotateAroundTopLeft(rc, angle);

            _xmlWriter.WriteStartElement("Path.Fill");
            _xmlWriter.WriteStartElement("ImageBrush");
            _xmlWriter.WriteAttributeString("ImageSource", xpsImageInfo.XpsImage.Uri.ToString());
            _xmlWriter.WriteAttributeString("Viewbox", RectangleToValueString(xpsImageInfo.GetXpsViewbox()));
            // The viewport is one copy of the image at its aligned offset, taken from rc before rc
            // changes; when tiling, the brush repeats it from there.
            RectangleF viewport = new RectangleF((float)(rc.Left + aInfo.OffsetX), (float)(rc.Top + aInfo.OffsetY), (float)aInfo.ImageSize.Width, (float)aInfo.ImageSize.Height);
            // With a single copy along an axis, the path is cut to the image's extent on that axis
            // so nothing outside the image is filled; with repeats, the full extent stays and
            // tiling fills it.
            if (aInfo.RepeatX == 1)
            {
                rc.X += aInfo.OffsetX;
                rc.Width = aInfo.ImageSize.Width;
            }
            if (aInfo.RepeatY == 1)
            {
                rc.Y += aInfo.OffsetY;
                rc.Height = aInfo.ImageSize.Height;
            }
            _xmlWriter.WriteAttributeString("Viewport", RectangleToValueString(viewport));
            // Tile is written if either axis repeats, and an axis holding one copy is then bounded
            // by the narrowed path.
            if (aInfo.RepeatX > 1 || aInfo.RepeatY > 1)
                _xmlWriter.WriteAttributeString("TileMode", "Tile");
            else
                _xmlWriter.WriteAttributeString("TileMode", "None");
            // With absolute units, Viewbox is in the image's own units from GetXpsViewbox and
            // Viewport is in page coordinates.
            _xmlWriter.WriteAttributeString("ViewboxUnits", "Absolute");
            _xmlWriter.WriteAttributeString("ViewportUnits", "Absolute");
            _xmlWriter.WriteEndElement();
            _xmlWriter.WriteEndElement();
            // Path.Data uses the possibly narrowed rc and comes after Path.Fill.
            WritePathData(rc);            

            _xmlWriter.WriteEndElement();
        }

        /// <summary>
        /// Outlines rc with square caps and miter joins at a miter limit of 2.0.
        /// </summary>
        public void DrawRectangle(RectangleD rc, Color color, double thickness)
        {
            _xmlWriter.WriteStartElement("Path");
            _xmlWriter.WriteAttributeString("Stroke", XpsUtil.ColorToXpsColor(color));
            _xmlWriter.WriteAttributeString("StrokeThickness", XpsUtil.NumberToString(thickness));
            _xmlWriter.WriteAttributeString("StrokeLineJoin", "Miter");
            _xmlWriter.WriteAttributeString("StrokeMiterLimit", "2.0");
            _xmlWriter.WriteAttributeString("StrokeStartLineCap", "Square");
            _xmlWriter.WriteAttributeString("StrokeEndLineCap", "Square");
            
            WritePathData(rc);
            _xmlWriter.WriteEndElement();
        }

        /// <summary>
        /// Round-rectangle variant; a shape with no rounding is written as the plain four-corner
        /// figure.
        /// </summary>
        public void DrawRectangle(RoundRectangleD rrc, Color color, double thickness)
        {
            _xmlWriter.WriteStartElement("Path");
            _xmlWriter.WriteAttributeString("Stroke", XpsUtil.ColorToXpsColor(color));
            _xmlWriter.WriteAttributeString("StrokeThickness", XpsUtil.NumberToString(thickness));
            _xmlWriter.WriteAttributeString("StrokeLineJoin", "Miter");
            _xmlWriter.WriteAttributeString("StrokeMiterLimit", "2.0");
            _xmlWriter.WriteAttributeString("StrokeStartLineCap", "Square");
            _xmlWriter.WriteAttributeString("StrokeEndLineCap", "Square");

            WritePathData(rrc);
            _xmlWriter.WriteEndElement();
        }

        /// <summary>
        /// Draws one straight segment with endcaps on both ends and dashes written as
        /// StrokeDashArray; no join attributes are written, since a single segment has no corner.
        /// </summary>
        public void DrawLine(PointD start, PointD end, Color color, double thickness, LineCap endcaps, string dashes)
        {
            _xmlWriter.WriteStartElement("Path");
            WriteStrokeAttributes(color, thickness, true, false, endcaps, dashes);
            WritePathData(start, end);
            _xmlWriter.WriteEndElement();
        }

        /// <summary>
        /// Strokes part of a round rectangle's outline between two of the twelve points from
        /// GetRoundRectanglePoints, walking clockwise; equal indices draw the whole closed outline,
        /// and RectTo gives the indices of side ends.
        /// </summary>
        public void DrawRoundRectangleFragment(RoundRectangleD rrc, int startPtIdx, int endPtIdx, Color color, double thickness, LineCap endcaps, string dashes)
        {
            _xmlWriter.WriteStartElement("Path");
            WriteStrokeAttributes(color, thickness, true, false, endcaps, dashes);
            WritePathData(rrc, startPtIdx, endPtIdx);
            _xmlWriter.WriteEndElement();            
        }
        
        /// <summary>
        /// Ends of the sides of a round rectangle, as indices of the points of
        /// GetRoundRectanglePoints for DrawRoundRectangleFragment: a side runs from the middle of
        /// one corner arc to the middle of the next, so adjacent sides share a corner midpoint.
        /// </summary>
        public enum RectTo
        {
            /// <summary>
            /// Names that meet at one corner share a value: TopRight and RightTop are both 2, the
            /// midpoint of the top-right arc. Drawing from TopLeft (11) to TopRight (2) therefore
            /// covers the top side plus half of each adjoining corner.
            /// </summary>
            TopLeft = 11,
            TopRight = 2,
            RightTop = 2,
            RightBottom = 5,
            BottomRight = 5,
            BottomLeft = 8,
            LeftBottom = 8,
            LeftTop = 11
        }

        [Obfuscation(Exclude = true, ApplyToMembers = true)]
        [DoNotObfuscateType]
        public enum LineCap
        {
            /// <summary>
            /// ToString of these members is written directly as StrokeStartLineCap and
            /// StrokeEndLineCap, so each name must match an XPS line cap value.
            /// </summary>
            Flat,
            Square,
            Round,
            Triangle
        }
        /// <summary>
        /// Writes attributes only, so it must run while the Path start tag is still open, before
        /// any child element. endcaps and join decide whether cap and join attributes appear at
        /// all, with a miter limit of 10 when join is true. Null or empty dashes give a solid line.
        /// </summary>
        public void WriteStrokeAttributes(Color color, double thickness, bool endcaps, bool join,  LineCap endcapsStyle, string dashes)
        {
            _xmlWriter.WriteAttributeString("Stroke", XpsUtil.ColorToXpsColor(color));
            _xmlWriter.WriteAttributeString("StrokeThickness", XpsUtil.NumberToString(thickness));
            
            if (!String.IsNullOrEmpty(dashes))
            {
                _xmlWriter.WriteAttributeString("StrokeDashArray", dashes);
            }

            if (endcaps)
            {
                _xmlWriter.WriteAttributeString("StrokeStartLineCap", endcapsStyle.ToString());
                _xmlWriter.WriteAttributeString("StrokeEndLineCap", endcapsStyle.ToString());
            }

            if (join)
            {
                _xmlWriter.WriteAttributeString("StrokeLineJoin", "Miter");
                _xmlWriter.WriteAttributeString("StrokeMiterLimit", "10");
            }
        }

        /// <summary>
        /// Strokes a polyline, closing it back to the first point when closed is true; points needs
        /// at least two entries because points[1] is read without a check.
        /// </summary>
        public void DrawPolygon(PointD[] points, bool closed, Color color, double thickness, LineCap endcaps, string dashes)
        {
            _xmlWriter.WriteStartElement("Path");
            WriteStrokeAttributes(color, thickness, true, true, endcaps, dashes);
            WritePathData(points, closed);
            _xmlWriter.WriteEndElement();
        }

        /// <summary>
        /// Strokes and solid-fills a closed polygon; the stroke attributes have to precede the
        /// Path.Fill child.
        /// </summary>
        public void DrawFilledPolygon(PointD[] points, Color color, double thickness, LineCap endcaps, Color fillColor, string dashes)
        {
            _xmlWriter.WriteStartElement("Path");
            WriteStrokeAttributes(color, thickness, true, true, endcaps, dashes);
            WritePathFill(fillColor);
            WritePathData(points, true);
            _xmlWriter.WriteEndElement();
        }
        /// <summary>
        /// Same with a gradient fill; fillBrushRc alone sets where the gradient starts and ends,
        /// independently of the polygon's points.
        /// </summary>
        public void DrawFilledPolygon(PointD[] points, Color color, double thickness, LineCap endcaps, string dashes, LinearGradientBrush fillBrush, RectangleD fillBrushRc)
        {
            _xmlWriter.WriteStartElement("Path");
            WriteStrokeAttributes(color, thickness, true, true, endcaps, dashes);
            WritePathFill(fillBrush, fillBrushRc);
            WritePathData(points, true);
            _xmlWriter.WriteEndElement();
        }

        /// <summary>
        /// Wraps a SolidColorBrush in Path.Fill, so it must follow every attribute of the open
        /// Path.
        /// </summary>
        public void WritePathFill(Color color)
        {
            _xmlWriter.WriteStartElement("Path.Fill");
            _xmlWriter.WriteStartElement("SolidColorBrush");
            _xmlWriter.WriteAttributeString("Color", XpsUtil.ColorToXpsColor(color));
            _xmlWriter.WriteEndElement();
            _xmlWriter.WriteEndElement();
        }

        /// <summary>
        /// Converts a GDI+ linear gradient into an XPS LinearGradientBrush in absolute page units
        /// that spans rc in the brush's direction.
        /// </summary>
        public void WritePathFill(LinearGradientBrush brush, RectangleD rc)
        {
            // The brush angle, in radians, picks the corner where the gradient starts. Within each
            // quadrant, angle is reduced to an angle from the vertical, and the two Koef signs
            // point the end point back into the rectangle.
            double angle = GraphicsUtils.GetAngleFromLinearGradientBrush(brush);
            PointD startPt;
            double endPtMoveXKoef, endPtMoveYKoef;

            if (angle < Math.PI / 2.0)
            {
                angle = Math.PI / 2.0 - angle;
                startPt = rc.TopLeft;
                endPtMoveXKoef = endPtMoveYKoef = 1d;
            }
            else if (angle >= Math.PI / 2.0 && angle < Math.PI)
            {
                angle = angle - Math.PI / 2.0;
                startPt = rc.TopRight;
                endPtMoveXKoef = -1d;
                endPtMoveYKoef = 1d;
            }
            else if (angle >= Math.PI && angle < 3 * Math.PI / 2.0)
            {
                angle = 3 * Math.PI / 2.0 - angle;
                startPt = rc.BottomRight;
                endPtMoveXKoef = endPtMoveYKoef = -1d;
            }
            else
            {
                angle = angle - 3 * Math.PI / 2.0;
                startPt = rc.BottomLeft;
                endPtMoveXKoef = 1d;
                endPtMoveYKoef = -1d;
            }

            // (W·tan a + H)·cos a equals W·sin a + H·cos a, the rectangle's diagonal projected
            // onto the gradient direction, so the end point lies on the line through the opposite
            // corner. Example: angle π/4 on a 100×50 rc gives a distance of 106.07 and an end
            // point of (Left+75, Top+75), while angle 0 ends at about the top-right corner.
            double endPtDist = (rc.Width * Math.Tan(angle) + rc.Height) * Math.Cos(angle);
            PointD endPt = new PointD(startPt.X + endPtDist * Math.Sin((float)angle) * endPtMoveXKoef,
                                      startPt.Y + endPtDist * Math.Cos((float)angle) * endPtMoveYKoef);

            _xmlWriter.WriteStartElement("Path.Fill");
            _xmlWriter.WriteStartElement("LinearGradientBrush");
            _xmlWriter.WriteAttributeString("MappingMode", "Absolute");
            _xmlWriter.WriteAttributeString("StartPoint", PointToValueString(startPt));
            _xmlWriter.WriteAttributeString("EndPoint", PointToValueString(endPt));
            // Clamp keeps the brush default; each tiling mode, flipped or not, is written as
            // Repeat.
            switch (brush.WrapMode)
            {
                case WrapMode.Clamp:
                    break;
                case WrapMode.Tile:
                    _xmlWriter.WriteAttributeString("SpreadMethod", "Repeat");
                    break;
                case WrapMode.TileFlipX:
                case WrapMode.TileFlipY:
                    _xmlWriter.WriteAttributeString("SpreadMethod", "Repeat");
                    break;
                case WrapMode.TileFlipXY:
                    _xmlWriter.WriteAttributeString("SpreadMethod", "Repeat");
                    break;
            }
            _xmlWriter.WriteStartElement("LinearGradientBrush.GradientStops");
            // Multi-color blends give one stop per color at its blend position; otherwise the two
            // linear colors become stops at 0 and 1.
            if (GraphicsUtils.IsLinearGradientBrushHasInterpolationColors(brush))
            {
                ColorBlend cb = brush.InterpolationColors;
                for (int i = 0; i < cb.Colors.Length; i++)
                {
                    WriteGradientStop(cb.Colors[i], cb.Positions[i]);
                }
            }
            else
            {
                WriteGradientStop(brush.LinearColors[0], 0f);
                WriteGradientStop(brush.LinearColors[1], 1f);
            }
            // Closes GradientStops, LinearGradientBrush and Path.Fill, in that order.
            _xmlWriter.WriteEndElement();
            _xmlWriter.WriteEndElement();
            _xmlWriter.WriteEndElement();
        }

        /// <summary>
        /// Formats as 'x,y,width,height' in invariant culture, so the decimal separator is '.'
        /// whatever the thread culture.
        /// </summary>
        protected string RectangleToValueString(RectangleD rc)
        {
            return RectangleToValueString(rc.X, rc.Y, rc.Width, rc.Height);
        }

        protected string RectangleToValueString(double x, double y, double width, double height)
        {
            return string.Format(CultureInfo.InvariantCulture, "{0},{1},{2},{3}", x, y, width, height);
        }

        protected string PointToValueString(double x, double y)
        {
            return string.Format(CultureInfo.InvariantCulture, "{0},{1}", x, y);
        }

        protected string PointToValueString(PointD pt)
        {
            return PointToValueString(pt.X, pt.Y);
        }

        /// <summary>
        /// The Path.Data, Path.Clip and Canvas.Clip wrappers share the same geometry writers, and
        /// each must be called after all attributes of its enclosing element.
        /// </summary>
        protected void WritePathData(RectangleD rc)
        {
            _xmlWriter.WriteStartElement("Path.Data");
            WritePathGeometry(rc);
            _xmlWriter.WriteEndElement();
        }

        protected void WritePathData(RoundRectangleD rrc)
        {
            _xmlWriter.WriteStartElement("Path.Data");
            WritePathGeometry(rrc);
            _xmlWriter.WriteEndElement();
        }

        protected void WritePathClip(RectangleD rc)
        {
            _xmlWriter.WriteStartElement("Path.Clip");
            WritePathGeometry(rc);
            _xmlWriter.WriteEndElement();
        }

        protected void WritePathClip(RoundRectangleD rrc)
        {
            _xmlWriter.WriteStartElement("Path.Clip");
            WritePathGeometry(rrc);
            _xmlWriter.WriteEndElement();
        }

        /// <summary>
        /// Canvas.Clip is written as a child element, so a Canvas element must already be open on
        /// the writer.
        /// </summary>
        public void WriteCanvasClip(RectangleD rc)
        {
            _xmlWriter.WriteStartElement("Canvas.Clip");
            WritePathGeometry(rc);
            _xmlWriter.WriteEndElement();
        }

        public void WriteCanvasClip(RoundRectangleD rrc)
        {
            _xmlWriter.WriteStartElement("Canvas.Clip");
            WritePathGeometry(rrc);
            _xmlWriter.WriteEndElement();
        }

        /// <summary>
        /// Writes a closed figure that starts at the top-left and runs through the top-right,
        /// bottom-right and bottom-left corners; IsClosed draws the last side back, and the points
        /// are invariant-formatted pairs joined by spaces.
        /// </summary>
        protected void WritePathGeometry(RectangleD rc)
        {
            _xmlWriter.WriteStartElement("PathGeometry");

            _xmlWriter.WriteStartElement("PathFigure");
            _xmlWriter.WriteAttributeString("StartPoint", PointToValueString(rc.TopLeft));
            _xmlWriter.WriteAttributeString("IsClosed", "true");

            _xmlWriter.WriteStartElement("PolyLineSegment");
            _xmlWriter.WriteAttributeString("Points", string.Format("{0} {1} {2}", PointToValueString(rc.Right, rc.Top), PointToValueString(rc.Right, rc.Bottom), PointToValueString(rc.Left, rc.Bottom)));
            _xmlWriter.WriteEndElement();

            _xmlWriter.WriteEndElement();
            
            _xmlWriter.WriteEndElement();

        }

        /// <summary>
        /// A shape without rounding falls back to the plain rectangle; otherwise the walk from
        /// index 0 back to 0 traces all twelve points as a closed outline.
        /// </summary>
        protected void WritePathGeometry(RoundRectangleD rrc)
        {
            if (!rrc.IsRound)
            {
                WritePathGeometry(rrc.Rectangle);
            }
            else
            {
                WritePathGeometry(rrc, 0, 0);
            }
        }

        /// <summary>
        /// Single open segment from start to end, written as a one-point PolyLineSegment.
        /// </summary>
        protected void WritePathData(PointD start, PointD end)
        {
            _xmlWriter.WriteStartElement("Path.Data");
            _xmlWriter.WriteStartElement("PathGeometry");

            _xmlWriter.WriteStartElement("PathFigure");
            _xmlWriter.WriteAttributeString("StartPoint", PointToValueString(start));

            _xmlWriter.WriteStartElement("PolyLineSegment");
            _xmlWriter.WriteAttributeString("Points", PointToValueString(end));
            _xmlWriter.WriteEndElement();

            _xmlWriter.WriteEndElement();

            _xmlWriter.WriteEndElement();
            _xmlWriter.WriteEndElement();
        }

        //startPtIdx and endPtIdx shows starting and ending element of arc. 0 - top left, 1 - top right, 2 - right top,...
        protected void WritePathData(RoundRectangleD shape, int startPtIdx, int endPtIdx)
        {
            _xmlWriter.WriteStartElement("Path.Data");
            WritePathGeometry(shape, startPtIdx, endPtIdx);
            _xmlWriter.WriteEndElement();
        }

        //startPtIdx and endPtIdx shows starting and ending element of arc. 0 - top left, 1 - top right, 2 - right top,...
        protected void WritePathGeometry(RoundRectangleD shape, int startPtIdx, int endPtIdx)
        {
            _xmlWriter.WriteStartElement("PathGeometry");

            _xmlWriter.WriteStartElement("PathFigure");

            // Only a full loop, with start equal to end, is closed; a fragment stays open so no
            // line is drawn back to its start.
            if (startPtIdx == endPtIdx)
            {
                _xmlWriter.WriteAttributeString("IsClosed", "true");
            }

            PointD[] roundRectanglePts = GetRoundRectanglePoints(shape);
            
            _xmlWriter.WriteAttributeString("StartPoint", PointToValueString(roundRectanglePts[startPtIdx]));

            // The do-while runs at least once, which is what lets equal start and end indices walk
            // all twelve steps around the outline.
            int startPt = startPtIdx;
            do
            {
                int endPt = NextPtIdx(startPt);
                // Zero-length steps are skipped: at a corner without rounding, its arc midpoint
                // and the adjoining edge ends all equal the corner, so those steps collapse to
                // nothing. continue still reaches the loop test with the new index.
                if (roundRectanglePts[endPt].Equals(roundRectanglePts[startPt]))
                {
                    startPt = endPt;
                    continue;
                }

                // Steps from 0, 3, 6 and 9 run along a straight side; every other step lies on a
                // corner arc, split at its midpoint into two halves.
                if (IsArc(startPt))
                {
                    // A half ending at a midpoint is not written unless the fragment stops there.
                    // The current point stays at the arc start, and the next step draws the whole
                    // quarter arc as one ArcSegment; for example, 1 to 2 is skipped and 2 to 3
                    // writes an arc from point 1 to point 3.
                    if (!IsMidArc(endPt) || endPt == endPtIdx)
                    {
                        _xmlWriter.WriteStartElement("ArcSegment");
                        // A clockwise sweep with the small arc and the shape's radii matches the
                        // clockwise walk on a y-down page.
                        _xmlWriter.WriteAttributeString("Size", PointToValueString(shape.RadiusX, shape.RadiusY));
                        _xmlWriter.WriteAttributeString("RotationAngle", "0");
                        _xmlWriter.WriteAttributeString("IsLargeArc", "false");
                        _xmlWriter.WriteAttributeString("SweepDirection", "Clockwise");
                        _xmlWriter.WriteAttributeString("Point", PointToValueString(roundRectanglePts[endPt]));
                        _xmlWriter.WriteEndElement();
                    }                    
                }
                else
                {
                    _xmlWriter.WriteStartElement("PolyLineSegment");
                    _xmlWriter.WriteAttributeString("Points", PointToValueString(roundRectanglePts[endPt]));
                    _xmlWriter.WriteEndElement();
                }
                startPt = endPt;
            } while (startPt != endPtIdx);
            _xmlWriter.WriteEndElement();
            _xmlWriter.WriteEndElement();
        }

        /// <summary>
        /// The prefix increment happens before %, so the result is (ptIdx + 1) % 12 and 11 wraps to
        /// 0.
        /// </summary>
        private int NextPtIdx(int ptIdx)
        {
            return ++ptIdx % 12;
        }

        private bool IsArc(int startPtIdx)
        {
            switch (startPtIdx)
            {
                case 0: 
                case 3: 
                case 6: 
                case 9: return false;
            }

            return true;
        }

        /// <summary>
        /// True for the four arc midpoints, 2, 5, 8 and 11.
        /// </summary>
        private bool IsMidArc(int startPtIdx)
        {
            switch (startPtIdx)
            {
                case 2: 
                case 5: 
                case 8:
                case 11: return true;
            }

            return false;
        }

        /// <summary>
        /// Returns twelve points clockwise from the top side. 0 and 1 end the top edge, 2 is the
        /// top-right arc midpoint, 3 and 4 end the right edge, 5 is the bottom-right midpoint, 6
        /// and 7 end the bottom edge, 8 is the bottom-left midpoint, 9 and 10 end the left edge,
        /// and 11 is the top-left midpoint. Edge ends are inset by the radius only next to a
        /// rounded corner.
        /// </summary>
        private PointD[] GetRoundRectanglePoints(RoundRectangleD rr)
        {
            PointD[] pts = new PointD[12];

            pts[0].X = rr.Left + (rr.RoundTopLeft ? rr.RadiusX : 0);
            pts[0].Y = rr.Top;

            pts[1].X = rr.Right - (rr.RoundTopRight ? rr.RadiusX : 0);
            pts[1].Y = rr.Top;

            // A rounded corner's midpoint lies at 45° on the ellipse centered one radius in from
            // both sides, while a square corner uses the corner itself.
            pts[2] = rr.RoundTopRight ? GetEllipsePoint(rr.Right - rr.RadiusX, rr.Top + rr.RadiusY, rr.RadiusX, rr.RadiusY, 45) : 
                                        rr.Rectangle.TopRight;
            

            pts[3].X = rr.Right;
            pts[3].Y = rr.Top + (rr.RoundTopRight ? rr.RadiusY : 0);

            pts[4].X = rr.Right;
            pts[4].Y = rr.Bottom - (rr.RoundBottomRight ? rr.RadiusY : 0);

            pts[5] = rr.RoundBottomRight ? GetEllipsePoint(rr.Right - rr.RadiusX, rr.Bottom - rr.RadiusY, rr.RadiusX, rr.RadiusY, -45) :
                                        rr.Rectangle.BottomRight;

            pts[6].X = rr.Right - (rr.RoundBottomRight ? rr.RadiusX : 0);
            pts[6].Y = rr.Bottom;

            pts[7].X = rr.Left + (rr.RoundBottomLeft ? rr.RadiusX : 0);
            pts[7].Y = rr.Bottom;

            pts[8] = rr.RoundBottomLeft ? GetEllipsePoint(rr.Left + rr.RadiusX, rr.Bottom - rr.RadiusY, rr.RadiusX, rr.RadiusY, -135) :
                                        rr.Rectangle.BottomLeft;

            pts[9].X = rr.Left;
            pts[9].Y = rr.Bottom - (rr.RoundBottomLeft ? rr.RadiusY : 0);

            pts[10].X = rr.Left;
            pts[10].Y = rr.Top + (rr.RoundTopLeft ? rr.RadiusY : 0);

            pts[11] = rr.RoundTopLeft ? GetEllipsePoint(rr.Left + rr.RadiusX, rr.Top + rr.RadiusY, rr.RadiusX, rr.RadiusY, 135) :
                                        rr.Rectangle.TopLeft;

            return pts;
        }

        /// <summary>
        /// angle is in degrees, counterclockwise from the positive x axis, and y is subtracted
        /// because page y grows downward. Example: center (90,10), radii 10 and 45° give (97.07,
        /// 2.93), up and to the right.
        /// </summary>
        private PointD GetEllipsePoint(double ellipseCtrX, double ellipseCtrY, double radx, double rady, double angle)
        {
            double angleRad = angle * Math.PI / 180d;
            return new PointD(ellipseCtrX + radx * Math.Cos(angleRad), ellipseCtrY - rady * Math.Sin(angleRad));
        }

        protected void WritePathData(PointD[] points, bool closed)
        {
            _xmlWriter.WriteStartElement("Path.Data");
            WritePathGeometry(points, closed);
            _xmlWriter.WriteEndElement();
        }

        /// <summary>
        /// All points after the first go into one PolyLineSegment, so points must hold at least two
        /// entries; closed sets IsClosed, which adds the side back to points[0].
        /// </summary>
        protected void WritePathGeometry(PointD[] points, bool closed)
        {
            _xmlWriter.WriteStartElement("PathGeometry");

            _xmlWriter.WriteStartElement("PathFigure");
            _xmlWriter.WriteAttributeString("StartPoint", PointToValueString(points[0]));
            _xmlWriter.WriteAttributeString("IsClosed", (closed ? "true" : "false"));

            _xmlWriter.WriteStartElement("PolyLineSegment");
            
            StringBuilder sb = new StringBuilder(PointToValueString(points[1]));
            for (int i = 2; i < points.Length; i++)
            {
                sb.Append(' ');
                sb.Append(PointToValueString(points[i]));
            }
            _xmlWriter.WriteAttributeString("Points", sb.ToString());

            _xmlWriter.WriteEndElement();

            _xmlWriter.WriteEndElement();
            _xmlWriter.WriteEndElement();
        }

        /// <summary>
        /// Writes FixedPage.NavigateUri only for a non-empty target, so a null LinksInfo adds
        /// nothing.
        /// </summary>
        protected void WriteHyperlinkUri(LinksInfo li)
        {
            if (li != null && !string.IsNullOrEmpty(li.HyperlinkTarget))
                _xmlWriter.WriteAttributeString("FixedPage.NavigateUri", li.HyperlinkTarget);
        }

        /// <summary>
        /// Only the first anchor becomes the element's Name; PopLink can remove it so a later
        /// element gets the next anchor.
        /// </summary>
        protected void WriteName(LinksInfo li)
        {
            if (li != null && li.Anchors != null && li.Anchors.Count > 0 && !string.IsNullOrEmpty(li.Anchors[0]))
                _xmlWriter.WriteAttributeString("Name", li.Anchors[0]);
        }

        protected void WriteName(string name)
        {
            if (!string.IsNullOrEmpty(name))
                _xmlWriter.WriteAttributeString("Name", name);
        }

        protected void WriteAutomationPropertiesName(string automationPropertiesName)
        {
            if (!string.IsNullOrEmpty(automationPropertiesName))
                _xmlWriter.WriteAttributeString("AutomationProperties.Name", automationPropertiesName);
        }

        /// <summary>
        /// Offset is the stop's position along the start-to-end line, 0 at the start and 1 at the
        /// end.
        /// </summary>
        private void WriteGradientStop(Color color, float position)
        {
            _xmlWriter.WriteStartElement("GradientStop");
            _xmlWriter.WriteAttributeString("Color", XpsUtil.ColorToXpsColor(color));
            _xmlWriter.WriteAttributeString("Offset", XpsUtil.NumberToString(position));
            _xmlWriter.WriteEndElement();
        }

        /// <summary>
        /// Writes a RenderTransform attribute, so callers must run it before any child element of
        /// the open Path; a zero angle writes nothing.
        /// </summary>
        private void RotateAroundTopLeft(RectangleD rc, double angle)
        {
            if (angle == 0)
                return;

            double sin = Math.Round(Math.Sin(angle), 4);
            double cos = Math.Round(Math.Cos(angle), 4);
            // This finds where the top-left corner lands when it is rotated about the page origin.
            // The translation then moves it back, so the net rotation is about the rectangle's
            // top-left. Atan2 keeps the quadrant of the corner and handles a zero Left or Top.
            double startAngle = Math.Atan2(rc.Top, rc.Left);
            double diag = Math.Sqrt(rc.Top * rc.Top + rc.Left * rc.Left);
            double dx = diag * Math.Cos(startAngle - angle);
            double dy = diag * Math.Sin(startAngle - angle);
            // The matrix maps (x,y) to (x·cos + y·sin + ox, −x·sin + y·cos + oy). Example: Left
            // 100, Top 0 and angle π/2 give dx 0, dy −100 and offset (100,100), so the corner
            // (100,0) maps back to itself.
            _xmlWriter.WriteAttributeString("RenderTransform", string.Format(CultureInfo.InvariantCulture, "{0},{1},{2},{3},{4},{5}", cos, -sin, sin, cos, rc.Left - dx, rc.Top - dy));
        }

        /// <summary>
        /// Link data for one drawn item: a hyperlink target, anchor names, and ExtraData, which the
        /// image FillRectangle writes as AutomationProperties.Name; the constructor leaves
        /// ExtraData null.
        /// </summary>
        public class LinksInfo
        {
            public string HyperlinkTarget;
            public List<string> Anchors;
            public string ExtraData;

            public LinksInfo(string hyperlinkTarget, List<string> anchors)
            {
                HyperlinkTarget = hyperlinkTarget;
                Anchors = anchors;
            }

            /// <summary>
            /// Clears the target, drops the first anchor, or both, so WriteName uses each anchor
            /// once; with a null or empty list the anchor flag has no effect.
            /// </summary>
            public void PopLink(bool hyperlinkTarget, bool anchor)
            {
                if (hyperlinkTarget)
                    HyperlinkTarget = null;
                if (anchor && Anchors != null && Anchors.Count > 0)
                    Anchors.RemoveAt(0);
            }

            /// <summary>
            /// ExtraData is not checked, so an item carrying only ExtraData still counts as empty.
            /// </summary>
            public bool IsEmpty
            {
                get
                {
                    return string.IsNullOrEmpty(HyperlinkTarget) && (Anchors == null || Anchors.Count == 0);
                }
            }
        }
    }
}
