/*
 * Writes drawing canvases and custom path geometry as Office Open XML through an XmlWriter, as
 * part of the partial OpenXmlWriter class. WriteCanvas picks one of two forms based on a
 * compatibility flag on _document: a DrawingML anchor that holds a wpc canvas, or a VML pict
 * group. In both forms it hands each of the canvas's shapes to WriteShape, in order. WritePath
 * turns a vertex table and a list of segment codes into a custGeom element. Its first pass groups
 * points under command names and measures their bounding box; later passes write guides,
 * connection sites and the path itself. Shape ids come from the static
 * RtfDrawingCanvas.ShapeIdentifier counter, which WriteCanvas reads and then advances, so each
 * canvas numbers its shapes after the ids used by the previous one.
 */
using System.Collections.Generic;
using System;
using System.Drawing;
using System.Text;
using System.Drawing.Imaging;
using DL = C1.ElbeLio.Objects;
using System.Xml;
using C1.ElbeLio.Objects;
using C1.ElbeLio.Canvas;

namespace C1.ElbeLio
{
    internal partial class OpenXmlWriter
    {
        /// <summary>
        /// Vertex n is read as verticies[n, 0] for x and verticies[n, 1] for y, and vertices are
        /// consumed strictly in order as segment codes ask for them. If either array is null, the
        /// method returns before writing anything, so no custGeom element appears at all.
        /// </summary>
        private void WritePath(XmlWriter writer, int[,] verticies, int[] segments)
        {
            if (verticies == null || segments == null)
            {
                return;
            }
            // vertexInd is the next unread vertex row. The four min/max values track the bounding
            // box over every vertex read, whichever command it belongs to.
            int vertexInd = 0;
            int minX = int.MaxValue;
            int minY = int.MaxValue;
            int maxX = int.MinValue;
            int maxY = int.MinValue;
            string currentCmd = string.Empty;
            // cmds alternates a command name string with the Point[] group that follows it, for
            // example "moveTo",[p0],"lnTo",[p1]; all later passes rely on this pairing.
            var cmds = new List<object>();
            Point[] pts;
            // current holds the point array of the latest moveTo. last is the array the next read
            // will fill, and null means the current segment reads no vertices.
            Point[] current = new Point[1];
            Point[] last = null;
            int i;
            int w, h;

            for (int j = 0; j < segments.Length; j++)
            {
                int segment = segments[j];
                switch (segment)
                {
                    // This code starts a subpath. It gets its own one-element "current" array, so
                    // the moveTo point stays visible through "current" for the close checks
                    // further down.
                    case 16384:
                        {
                            currentCmd = "moveTo";
                            current = new Point[1];
                            last = current;
                            break;
                        }
                    // A close compares the most recent point group with the subpath's moveTo
                    // point, so that a final point returning to the start can become the close
                    // itself.
                    case 24577:
                        {
                            currentCmd = "close";
                            // first is the last point group only when cmds holds at least two
                            // pairs (more than three entries). Otherwise it is empty, and the
                            // equality test below fails.
                            Point[] first = cmds.Count > 3 ? (Point[])cmds[cmds.Count - 1] : new Point[0];
                            // This branch runs only once every vertex has been read; when vertices
                            // remain, the close consumes points of its own instead.
                            if (vertexInd >= verticies.GetLength(0))
                            {
                                if (first.Length == 1 && first[0] == current[0])
                                {
                                    // Overwriting the command string two entries back relabels
                                    // that single-point group as "close", instead of adding a
                                    // second entry for the same point.
                                    cmds[cmds.Count - 2] = currentCmd;
                                }
                                else
                                {
                                    // Otherwise the close is stored with the current moveTo array
                                    // as its point group; the path pass later matches it and
                                    // writes an empty close element.
                                    cmds.Add(currentCmd);
                                    cmds.Add(current);
                                }
                            }
                            else
                            {
                                // The low byte of the code sizes the group: 24577 & 0xff is 1, so
                                // one vertex is read and stored under "close".
                                last = new Point[segments[j] & 0xff];
                            }
                            break;
                        }
                    // The lnTo and cubicBezTo codes only set the pending command. Their points
                    // come from a later count code; for example, {44032, 1} yields "lnTo" with one
                    // point.
                    case 44032:
                        {
                            currentCmd = "lnTo";
                            break;
                        }
                    case 44288:
                        {
                            currentCmd = "cubicBezTo";
                            break;
                        }
                    // Reads three vertices under whatever command is pending, such as the
                    // cubicBezTo set by a preceding 44288.
                    case 8193:
                        {
                            last = new Point[3];
                            break;
                        }
                    // Codes 0 and 32768 neither change the pending command nor read any vertices.
                    case 0:
                        {
                            break;
                        }
                    case 32768:
                        {
                            break;
                        }
                    default:
                        {
                            // Any other code below 8192 is a count of vertices to read under the
                            // pending command. Unmatched codes of 8192 or more are skipped
                            // entirely.
                            if (segments[j] < 8192)
                            {
                                last = new Point[segments[j]];
                            }
                            break;
                        }
                }
                // Fills the group from consecutive vertex rows, widens the bounding box and
                // appends the command/points pair. For example, segments {16384, 44032, 1} read
                // vertex 0 as moveTo and vertex 1 as lnTo.
                if (last != null)
                {
                    for (i = 0; i < last.Length; i++)
                    {
                        int x = verticies[vertexInd, 0];
                        int y = verticies[vertexInd, 1];
                        minX = Math.Min(x, minX);
                        minY = Math.Min(y, minY);
                        maxX = Math.Max(x, maxX);
                        maxY = Math.Max(y, maxY);
                        last[i].X = x;
                        last[i].Y = y;
                        ++vertexInd;
                    }
                    cmds.Add(currentCmd);
                    cmds.Add(last);
                    last = null;
                    // Clearing the command after each group means a command string applies to
                    // exactly one point group.
                    currentCmd = string.Empty;
                }
            }

            // Adding 1 makes the span inclusive: x values from 10 to 110 give w = 101, and a
            // single point gives 1.
            w = maxX - minX + 1;
            h = maxY - minY + 1;

            writer.WriteStartElement("custGeom", _nsMainDrawing);
            writer.WriteStartElement("avLst", _nsMainDrawing);
            writer.WriteEndElement();

            i = 0;
            // Writes named guides for each point group, with names T0/T1, T2/T3 and so on, two per
            // group.
            writer.WriteStartElement("gdLst", _nsMainDrawing);
            foreach (var cmd2 in cmds)
            {
                // i grows by 2 for each group, so this stops at 124, after 62 groups.
                if (i >= 2 * 62)
                {
                    break;
                }
                // The as-cast skips the command strings in cmds; only non-empty point groups
                // produce guides.
                pts = cmd2 as Point[];
                if (pts != null && pts.Length > 0)
                {
                    for (int j = 0; j < pts.Length; j++)
                    {
                        writer.WriteStartElement("gd", _nsMainDrawing);
                        writer.WriteAttributeString("name", string.Format("T{0}", i));
                        writer.WriteAttributeString("fmla", string.Format("*/ {0} w {1}", pts[pts.Length - 1].X, w));
                        writer.WriteEndElement();
                        writer.WriteStartElement("gd", _nsMainDrawing);
                        writer.WriteAttributeString("name", string.Format("T{0}", i + 1));
                        writer.WriteAttributeString("fmla", string.Format("*/ {0} h {1}", pts[pts.Length - 1].Y, h));
                        writer.WriteEndElement();
                    }
                    i += 2;
                }
            }
            writer.WriteEndElement();
            writer.WriteStartElement("ahLst", _nsMainDrawing);
            writer.WriteEndElement();
            i = 0;
            // Writes connection sites whose positions refer to the T guides by name. It uses the
            // same cap and numbering as the gdLst loop, so every name it writes exists there.
            writer.WriteStartElement("cxnLst", _nsMainDrawing);
            foreach (var cmd2 in cmds)
            {
                if (i >= 2 * 62)
                {
                    break;
                }
                pts = cmd2 as Point[];
                if (pts != null && pts.Length > 0)
                {
                    for (int j = 0; j < pts.Length; j++)
                    {
                        writer.WriteStartElement("cxn", _nsMainDrawing);
                        writer.WriteAttributeString("ang", "0");
                        writer.WriteStartElement("pos", _nsMainDrawing);
                        writer.WriteAttributeString("x", string.Format("T{0}", i));
                        writer.WriteAttributeString("y", string.Format("T{0}", i + 1));
                        writer.WriteEndElement();
                        writer.WriteEndElement();
                    }
                    i += 2;
                }
            }
            writer.WriteEndElement();
            // The text rectangle runs from 0,0 to the built-in guides r and b, which covers the
            // whole shape.
            writer.WriteStartElement("rect", _nsMainDrawing);
            writer.WriteAttributeString("l", "0");
            writer.WriteAttributeString("t", "0");
            writer.WriteAttributeString("r", "r");
            writer.WriteAttributeString("b", "b");
            writer.WriteEndElement();
            writer.WriteStartElement("pathLst", _nsMainDrawing);
            writer.WriteStartElement("path", _nsMainDrawing);
            // The path's coordinate space gets the bounding-box width and height measured in the
            // first pass, and the raw vertex values are written as pt coordinates within it.
            writer.WriteAttributeString("w", w.ToString());
            writer.WriteAttributeString("h", h.ToString());
            // Pairs each command string with the entry after it. Commands without a non-empty
            // point group after them are not written.
            for (i = 0; i < cmds.Count; i++)
            {
                if (cmds[i] is string)
                {
                    pts = i + 1 < cmds.Count ? (cmds[i + 1] as Point[]) : new Point[0];
                    if (pts != null && pts.Length > 0)
                    {
                        if (cmds[i].Equals("moveTo"))
                        {
                            // Updating current here lets a later close compare against the start
                            // of its own subpath.
                            current = pts;
                        }
                        writer.WriteStartElement(cmds[i].ToString(), _nsMainDrawing);
                        // A close whose group has the same length as the subpath's moveTo group
                        // and starts at the same point is written as an empty element. Any other
                        // command gets one pt child per point.
                        if (cmds[i].Equals("close") && pts.Length == current.Length && pts[0].Equals(current[0]))
                        {
                            writer.WriteEndElement();
                        }
                        else
                        {
                            for (int j = 0; j < pts.Length; j++)
                            {
                                writer.WriteStartElement("pt", _nsMainDrawing);
                                writer.WriteAttributeString("x", pts[j].X.ToString());
                                writer.WriteAttributeString("y", pts[j].Y.ToString());
                                writer.WriteEndElement();
                            }
                            writer.WriteEndElement();
                        }
                    }
                }
            }
            // Closes path, pathLst and custGeom, in that order.
            writer.WriteEndElement();
            writer.WriteEndElement();
            writer.WriteEndElement();
        }

        /// <summary>
        /// Writes one canvas with all of its shapes, as a DrawingML anchor when the compatibility
        /// flag on _document is off and as a VML group when it is on.
        /// </summary>
        private void WriteCanvas(XmlWriter writer, DL.RtfDrawingCanvas canvas)
        {
            // Width and height times 20, rounded; only the VML group's coordsize uses these. A
            // width of 10.5 gives 210.
            int w = (int)Math.Round(canvas.Width * 20);
            int h = (int)Math.Round(canvas.Height * 20);

            // Records the shape types already written in this canvas, so each WriteShape call is
            // told whether its type appears here for the first time.
            var multShapes = new List<ShapeType>();
            // A fresh canvas id from the counter, which is moved past the shape ids given below,
            // keeps the shape id ranges of different canvases apart.
            canvas.Id = RtfDrawingCanvas.ShapeIdentifier = RtfDrawingCanvas.ShapeIdentifier + 1;
            if (!_document.ShapesWord2007Compatible)
            {
                // A canvas without a ParagraphOwner gets its own paragraph, whose properties come
                // from a new RtfParagraph built on canvas.Owner. This paragraph is closed at the
                // end of the branch.
                bool needsParentElement = canvas.ParagraphOwner == null;
                if (needsParentElement)
                {
                    writer.WriteStartElement("p", _nsMain);
                    WriteParagraphProperties(writer, new RtfParagraph(canvas.Owner), null, true);
                }
                // A run marked noProof holds an AlternateContent whose Choice requires the wpc
                // prefix.
                writer.WriteStartElement("r", _nsMain);
                writer.WriteStartElement("rPr", _nsMain);
                writer.WriteElementString("noProof", _nsMain, string.Empty);
                writer.WriteEndElement();
                writer.WriteStartElement("AlternateContent", _nsMarkup);
                writer.WriteStartElement("Choice", _nsMarkup);
                writer.WriteAttributeString("Requires", "wpc");
                writer.WriteStartElement("drawing", _nsMain);
                writer.WriteStartElement("anchor", _nsDrawing2006);
                writer.WriteAttributeString("distT", "0");
                writer.WriteAttributeString("distB", "0");
                writer.WriteAttributeString("distL", "114300");
                writer.WriteAttributeString("distR", "114300");
                writer.WriteAttributeString("simplePos", "0");
                writer.WriteAttributeString("relativeHeight", "251660288");
                writer.WriteAttributeString("behindDoc", canvas.IsBehindDocument ? "1" : "0");
                writer.WriteAttributeString("locked", canvas.Locked ? "1" : "0");
                writer.WriteAttributeString("layoutInCell", canvas.IsLayoutInCell ? "1" : "0");
                writer.WriteAttributeString("allowOverlap", canvas.IsAllowOverlap ? "1" : "0");
                writer.WriteStartElement("simplePos", _nsDrawing2006);
                writer.WriteAttributeString("x", "0");
                writer.WriteAttributeString("y", "0");
                writer.WriteEndElement();
                // For a margin relation, canvas.Left is added to the position; a page relation
                // uses HorizontalPosition alone. Column and any unmatched value fall back to
                // "character". For example, a position of 2 with Left 72 under margin gives 74.
                float x = canvas.HorizontalPosition;
                writer.WriteStartElement("positionH", _nsDrawing2006);
                switch (canvas.HorizontalPositionRelation)
                {
                    case RtfCanvasRelationEnum.Margin:
                        {
                            writer.WriteAttributeString("relativeFrom", "margin");
                            x += canvas.Left;
                            break;
                        }
                    case RtfCanvasRelationEnum.Page:
                        {
                            writer.WriteAttributeString("relativeFrom", "page");
                            break;
                        }
                    case RtfCanvasRelationEnum.Column:
                    default:
                        {
                            writer.WriteAttributeString("relativeFrom", "character");
                            break;
                        }
                }
                writer.WriteStartElement("posOffset", _nsDrawing2006);
                writer.WriteValue(PointToTwips(630 * x));
                writer.WriteEndElement();
                writer.WriteEndElement();
                // Works like the horizontal case, adding canvas.Top for margin; column and
                // unmatched values fall back to "line".
                float y = canvas.VerticalPosition;
                writer.WriteStartElement("positionV", _nsDrawing2006);
                switch (canvas.VerticalPositionRelation)
                {
                    case RtfCanvasRelationEnum.Margin:
                        {
                            writer.WriteAttributeString("relativeFrom", "margin");
                            y += canvas.Top;
                            break;
                        }
                    case RtfCanvasRelationEnum.Page:
                        {
                            writer.WriteAttributeString("relativeFrom", "page");
                            break;
                        }
                    case RtfCanvasRelationEnum.Column:
                    default:
                        {
                            writer.WriteAttributeString("relativeFrom", "line");
                            break;
                        }
                }
                writer.WriteStartElement("posOffset", _nsDrawing2006);
                writer.WriteValue(PointToTwips(630 * y));
                writer.WriteEndElement();
                writer.WriteEndElement();
                // The extent uses the same 630 scaling through PointToTwips as the position
                // offsets.
                writer.WriteStartElement("extent", _nsDrawing2006);
                writer.WriteAttributeString("cx", PointToTwips(630 * canvas.Width));
                writer.WriteAttributeString("cy", PointToTwips(630 * canvas.Height));
                writer.WriteEndElement();
                writer.WriteStartElement("effectExtent", _nsDrawing2006);
                writer.WriteAttributeString("l", "0");
                writer.WriteAttributeString("t", "0");
                writer.WriteAttributeString("r", "0");
                writer.WriteAttributeString("b", "0");
                writer.WriteEndElement();
                writer.WriteStartElement("wrapNone", _nsDrawing2006);
                writer.WriteEndElement();
                // docPr takes the canvas id from the counter; every canvas gets the same name
                // attribute.
                writer.WriteStartElement("docPr", _nsDrawing2006);
                writer.WriteAttributeString("id", canvas.Id.ToString());
                writer.WriteAttributeString("name", "Canvas 2");
                writer.WriteEndElement();
                writer.WriteStartElement("cNvGraphicFramePr", _nsDrawing2006);
                writer.WriteStartElement("graphicFrameLocks", _nsDrawing2006);
                writer.WriteAttributeString("xmlns", "a", null, _nsMainDrawing);
                writer.WriteAttributeString("noChangeAspect", "1");
                writer.WriteAttributeString("noMove", "1");
                writer.WriteAttributeString("noResize", "1");
                writer.WriteEndElement();
                writer.WriteEndElement();
                writer.WriteStartElement("graphic", _nsMainDrawing);
                writer.WriteAttributeString("xmlns", "a", null, _nsMainDrawing);
                writer.WriteStartElement("graphicData", _nsMainDrawing);
                writer.WriteAttributeString("uri", _nsCanvas);
                writer.WriteStartElement("wpc", _nsCanvas);
                // With noFill for both the background and the outline of the whole canvas, the
                // canvas draws neither a background nor a border.
                writer.WriteStartElement("bg", _nsCanvas);
                writer.WriteStartElement("noFill", _nsMainDrawing);
                writer.WriteEndElement();
                writer.WriteEndElement();
                writer.WriteStartElement("whole", _nsCanvas);
                writer.WriteStartElement("ln", _nsMainDrawing);
                writer.WriteStartElement("noFill", _nsMainDrawing);
                writer.WriteEndElement();
                writer.WriteEndElement();
                writer.WriteEndElement();
                int shapeIdx = 1;
                // Adds an entry for ShapeType.None to the shared _shapeIdxs map when none exists
                // yet; an existing entry is left unchanged.
                if (_shapeIdxs.ContainsKey(ShapeType.None))
                {
                    shapeIdx = 1 + _shapeIdxs[ShapeType.None];
                }
                else
                {
                    _shapeIdxs.Add(ShapeType.None, shapeIdx);
                }
                // Shapes are numbered after the canvas: canvas id 6 gives shapes 7, 8 and 9. The
                // counter is left at 9, so the next canvas gets 10.
                int id = canvas.Id;
                foreach (RtfShape shape in canvas.Shapes)
                {
                    shape.Id = ++id;
                    bool isUnique = !multShapes.Contains(shape.ShapeType);
                    WriteShape(writer, shape, isUnique);
                    if (isUnique)
                    {
                        multShapes.Add(shape.ShapeType);
                    }
                }
                RtfDrawingCanvas.ShapeIdentifier = id;
                // Closes wpc, graphicData and graphic, so the size elements that follow land
                // directly inside the anchor.
                writer.WriteEndElement();
                writer.WriteEndElement();
                writer.WriteEndElement();
                // Relative width and height are both written as 0 percent of the page.
                writer.WriteStartElement("sizeRelH", _nsDrawing2010);
                writer.WriteAttributeString("relativeFrom", "page");
                writer.WriteStartElement("pctWidth", _nsDrawing2010);
                writer.WriteValue(0);
                writer.WriteEndElement();
                writer.WriteEndElement();
                writer.WriteStartElement("sizeRelV", _nsDrawing2010);
                writer.WriteAttributeString("relativeFrom", "page");
                writer.WriteStartElement("pctHeight", _nsDrawing2010);
                writer.WriteValue(0);
                writer.WriteEndElement();
                writer.WriteEndElement();
                // Closes anchor, drawing, Choice, AlternateContent and the run. The paragraph is
                // closed afterwards only if this method opened it.
                writer.WriteEndElement();
                writer.WriteEndElement();
                writer.WriteEndElement();
                writer.WriteEndElement();
                writer.WriteEndElement();
                if (needsParentElement)
                {
                    writer.WriteEndElement();
                }
            }
            else
            {
                // In the VML form, a column relation maps to "column", unlike "character"/"line"
                // in the other branch. Unmatched values give an empty string, and the style then
                // leaves out that relative-position entry.
                writer.WriteStartElement("pict", _nsMain);
                string horzRel;
                switch (canvas.HorizontalPositionRelation)
                {
                    case RtfCanvasRelationEnum.Column:
                        {
                            horzRel = "column";
                            break;
                        }
                    case RtfCanvasRelationEnum.Margin:
                        {
                            horzRel = "margin";
                            break;
                        }
                    case RtfCanvasRelationEnum.Page:
                        {
                            horzRel = "page";
                            break;
                        }
                    default:
                        {
                            horzRel = string.Empty;
                            break;
                        }
                }
                string vertRel;
                switch (canvas.VerticalPositionRelation)
                {
                    case RtfCanvasRelationEnum.Column:
                        {
                            vertRel = "column";
                            break;
                        }
                    case RtfCanvasRelationEnum.Margin:
                        {
                            vertRel = "margin";
                            break;
                        }
                    case RtfCanvasRelationEnum.Page:
                        {
                            vertRel = "page";
                            break;
                        }
                    default:
                        {
                            vertRel = string.Empty;
                            break;
                        }
                }
                float x = canvas.HorizontalPosition;
                float y = canvas.VerticalPosition;
                // margin-left and margin-top always add canvas.Left/Top to the position, whatever
                // the relation. Left 72 with position 2 and a page relation gives a style like
                // "position:absolute;margin-left:74...;z-index:3;mso-position-horizontal-relative:page".
                StringBuilder sb = new StringBuilder();
                sb.AppendFormat("position:{0};", "absolute");
                sb.AppendFormat("margin-left:{0};", PointToText(canvas.Left + x));
                sb.AppendFormat("margin-top:{0};", PointToText(canvas.Top + y));
                sb.AppendFormat("width:{0};", PointToText(canvas.Width));
                sb.AppendFormat("height:{0};", PointToText(canvas.Height));
                sb.AppendFormat("z-index:{0}", (int)canvas.ZIndex);
                if (horzRel != string.Empty)
                {
                    sb.AppendFormat(";mso-position-horizontal-relative:{0}", horzRel);
                }
                if (vertRel != string.Empty)
                {
                    sb.AppendFormat(";mso-position-vertical-relative:{0}", vertRel);
                }
                writer.WriteStartElement("group", _nsVml);
                // The canvas id is written as four hex digits: 26 becomes "_x0000_s001A".
                writer.WriteAttributeString("id", "_x0000_s" + canvas.Id.ToString("X4"));
                writer.WriteAttributeString("editas", "canvas");
                writer.WriteAttributeString("style", sb.ToString());
                // This coordsize must use the width and height from the top of the method; it is
                // written before w and h are reassigned below.
                writer.WriteAttributeString("coordsize", string.Format("{0},{1}", w, h));
                writer.WriteStartElement("lock", _nsOffice);
                writer.WriteAttributeString("v", "ext", _nsVml, "edit");
                writer.WriteAttributeString("rotation", "t");
                writer.WriteAttributeString("aspectratio", "t");
                writer.WriteAttributeString("position", "t");
                writer.WriteEndElement();

                // From here on, w and h are reused as the constant 21600 for the shapetype's
                // coordsize and its formulas; the group's coordsize has already been written.
                w = 21600;
                h = 21600;
                // Defines a shapetype for ShapeType.PictureFrame inside the group, with filling
                // and stroking turned off and a fixed miter line join.
                ShapeType shapeType = ShapeType.PictureFrame;
                writer.WriteStartElement("shapetype", _nsVml);
                writer.WriteAttributeString("id", "_x0000_t" + ((int)shapeType).ToString());
                writer.WriteAttributeString("coordsize", w.ToString() + "," + h.ToString());
                writer.WriteAttributeString("o", "spt", _nsOffice, ((int)shapeType).ToString());
                writer.WriteAttributeString("o", "preferrelative", _nsOffice, "t");
                writer.WriteAttributeString("path", "m@4@5l@4@11@9@11@9@5xe");
                writer.WriteAttributeString("filled", "f");
                writer.WriteAttributeString("stroked", "f");
                writer.WriteStartElement("stroke", _nsVml);
                writer.WriteAttributeString("joinstyle", "miter");
                writer.WriteEndElement();
                // Formulas are referenced by their zero-based position as @n, both by later
                // formulas and by the path attribute, so their order must be kept.
                writer.WriteStartElement("formulas", _nsVml);
                writer.WriteStartElement("f", _nsVml);
                writer.WriteAttributeString("eqn", "if lineDrawn pixelLineWidth 0");
                writer.WriteEndElement();
                writer.WriteStartElement("f", _nsVml);
                writer.WriteAttributeString("eqn", "sum @0 1 0");
                writer.WriteEndElement();
                writer.WriteStartElement("f", _nsVml);
                writer.WriteAttributeString("eqn", "sum 0 0 @1");
                writer.WriteEndElement();
                writer.WriteStartElement("f", _nsVml);
                writer.WriteAttributeString("eqn", "prod @2 1 2");
                writer.WriteEndElement();
                writer.WriteStartElement("f", _nsVml);
                writer.WriteAttributeString("eqn", string.Format("prod @3 {0} pixelWidth", w));
                writer.WriteEndElement();
                writer.WriteStartElement("f", _nsVml);
                writer.WriteAttributeString("eqn", string.Format("prod @3 {0} pixelHeight", h));
                writer.WriteEndElement();
                writer.WriteStartElement("f", _nsVml);
                writer.WriteAttributeString("eqn", "sum @0 0 1");
                writer.WriteEndElement();
                writer.WriteStartElement("f", _nsVml);
                writer.WriteAttributeString("eqn", "prod @6 1 2");
                writer.WriteEndElement();
                writer.WriteStartElement("f", _nsVml);
                writer.WriteAttributeString("eqn", string.Format("prod @7 {0} pixelWidth", w));
                writer.WriteEndElement();
                writer.WriteStartElement("f", _nsVml);
                writer.WriteAttributeString("eqn", string.Format("sum @8 {0} 0", w));
                writer.WriteEndElement();
                writer.WriteStartElement("f", _nsVml);
                writer.WriteAttributeString("eqn", string.Format("prod @7 {0} pixelHeight", h));
                writer.WriteEndElement();
                writer.WriteStartElement("f", _nsVml);
                writer.WriteAttributeString("eqn", string.Format("sum @10 {0} 0", h));
                writer.WriteEndElement();
                writer.WriteEndElement();
                writer.WriteStartElement("path", _nsVml);
                writer.WriteAttributeString("o", "extrusionok", _nsOffice, "f");
                writer.WriteAttributeString("gradientshapeok", "t");
                writer.WriteAttributeString("o", "connecttype", _nsOffice, "rect");
                writer.WriteEndElement();
                writer.WriteStartElement("lock", _nsOffice);
                writer.WriteAttributeString("v", "ext", _nsVml, "edit");
                writer.WriteAttributeString("aspectratio", "t");
                writer.WriteEndElement();
                writer.WriteEndElement();
                // Uses the same id scheme as the DrawingML branch. The shapes are written inside
                // the group, after the shapetype definition.
                int id = canvas.Id;
                foreach (RtfShape shape in canvas.Shapes)
                {
                    shape.Id = ++id;
                    bool isUnique = !multShapes.Contains(shape.ShapeType);
                    WriteShape(writer, shape, isUnique);
                    if (isUnique)
                    {
                        multShapes.Add(shape.ShapeType);
                    }
                }
                RtfDrawingCanvas.ShapeIdentifier = id;
                // Closes the group and then pict.
                writer.WriteEndElement();
                writer.WriteEndElement();
            }
        }
    }
}
