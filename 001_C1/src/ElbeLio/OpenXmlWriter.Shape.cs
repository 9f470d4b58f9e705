/*
 * Writes one RtfShape into an OpenXml stream, in one of two markups chosen by
 * _document.ShapesWord2007Compatible. When that flag is false it emits a DrawingML wordprocessing
 * shape (wsp), followed by a pic element when the shape carries a picture. When the flag is true
 * it emits VML, preceded by a shapetype definition for text boxes and arcs when the caller passes
 * first. Both paths share the per-type counter _shapeIdxs, which numbers shape names, and resolve
 * saved images to "rId" numbers by their one-based position in _relations[_domain]. Text box
 * content goes to WriteContent, and custom DrawingML geometry goes to WritePath.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using C1.ElbeLio.Canvas;
using C1.ElbeLio.Objects;

namespace C1.ElbeLio
{
	/// <summary>
	/// This class contains methods for writing document to stream in OpenXml format.
	/// </summary>
	internal partial class OpenXmlWriter
	{
		/// <summary>
		/// Writes nothing and returns early only when a text box has no content of its own and no
		/// ResultContent. The first flag matters only in the VML branch, where it decides whether
		/// shared shapetype definitions are emitted before the shape.
		/// </summary>
		private void WriteShape(System.Xml.XmlWriter writer, RtfShape shape, bool first)
		{
			// Taken from FilledShape.Content, or for text boxes from ResultContent as a fallback.
			// If it is non-null, DrawingML marks the shape as a text box and both branches write a
			// text body.
			IRtfContent content = null;
			// Decides whether DrawingML bodyPr wraps text ("square") or not ("none"). It is set
			// only for text boxes.
			bool wrap = false;
			// Chooses the DrawingML line join: round for arcs, ellipses and freeforms, miter for
			// every other shape.
			bool curve = false;
			// Stays empty in the VML branch because every assignment below is guarded by the
			// non-compatible flag. The VML id therefore falls back to the _x0000_s form.
			string shapeName = string.Empty;
			string shapeId = string.Empty;
			DrawingShape drawingShape = shape.DrawingShape;
			int shapeIdx = 1;

			ShapeType shapeType = shape.ShapeType;
			// Picture frames are counted under None, so pictures and freeforms share one numbering
			// sequence.
			if (shapeType == ShapeType.PictureFrame)
				shapeType = ShapeType.None;
			// Example: the first Rectangle is not yet in the dictionary, so it is added with 1 and
			// named "Rectangle 1". The next Rectangle gets 1 + 1 = 2, which is stored back further
			// down.
			if (_shapeIdxs.ContainsKey(shapeType))
				shapeIdx = 1 + _shapeIdxs[shapeType];
			else
				_shapeIdxs.Add(shapeType, shapeIdx);
			if (drawingShape is FilledShape)
				content = ((FilledShape)drawingShape).Content;

			// Switches on the original ShapeType, not the folded one, so PictureFrame still
			// reaches its own case label.
			switch (shape.ShapeType)
			{
				// Arcs get no preset geometry id, so their outline is written by WritePath.
				case ShapeType.Arc:
				case ShapeType.BlockArc:
					if (!_document.ShapesWord2007Compatible)
						shapeName = string.Format("Arc {0}", shapeIdx);
					curve = true;
					break;
				case ShapeType.Line:
					if (!_document.ShapesWord2007Compatible)
						shapeName = string.Format("Line {0}", shapeIdx);
					shapeId = "line";
					break;
				// Triangles get a preset id but no name, so cNvPr is written with an empty name.
				case ShapeType.IsocelesTriangle:
					shapeId = "triangle";
					break;
				case ShapeType.RightTriangle:
					shapeId = "rtTriangle";
					break;
				case ShapeType.Rectangle:
				case ShapeType.RoundRectangle:
					if (!_document.ShapesWord2007Compatible)
						shapeName = string.Format("Rectangle {0}", shapeIdx);
					shapeId = "rect";
					break;
				case ShapeType.Ellipse:
					if (!_document.ShapesWord2007Compatible)
						shapeName = string.Format("Oval {0}", shapeIdx);
					shapeId = "ellipse";
					curve = true;
					break;
				case ShapeType.TextBox:
					// Falls back to ResultContent when the drawing shape holds no items. A null
					// fallback ends the method before any markup is written.
					if (content == null || content.Count == 0)
					{
						content = shape.ResultContent;
						if (content == null)
							return;
					}
					if (!_document.ShapesWord2007Compatible)
						shapeName = string.Format("Text Box {0}", shapeIdx);
					// Only the first paragraph found decides wrapping. If the content has no
					// paragraph, wrap stays false even when IsWrapText is set.
					foreach (object obj in content)
					{
						if (obj is RtfParagraph)
						{
							wrap = shape.IsWrapText || ((RtfParagraph)obj).WordWrap;
							break;
						}
					}
					shapeId = "rect";
					break;
				// With no preset id, these shapes take the WritePath branch when DrawingML is
				// written.
				case ShapeType.None:
				case ShapeType.PictureFrame:
					if (!_document.ShapesWord2007Compatible)
						shapeName = string.Format("Freeform {0}", shapeIdx);
					curve = true;
					break;
			}
			// Saves the incremented counter under the folded type so the next shape of that type
			// continues the sequence.
			_shapeIdxs[shapeType] = shapeIdx;

			if (!_document.ShapesWord2007Compatible)
			{
				// Scales and truncates the rotation. Example: Rotation 10 gives 183.1055,
				// truncated to 183. A rotation small enough to truncate to 0 writes no rot
				// attribute.
				int rotation = (int)(18.31055 * shape.Rotation);
				// Offsets below are measured from this canvas's GroupLeft/GroupTop, so the shape
				// must sit inside an RtfDrawingCanvas.
				var owner = (RtfDrawingCanvas)shape.GetNearOwner(typeof(RtfDrawingCanvas));

				writer.WriteStartElement("wsp", _nsShape2010);
				writer.WriteStartElement("cNvPr", _nsShape2010);
				writer.WriteAttributeString("id", shape.Id.ToString());
				writer.WriteAttributeString("name", shapeName);
				writer.WriteEndElement(); // cNvPr
				writer.WriteStartElement("cNvSpPr", _nsShape2010);
				// Set whenever content is non-null, even when it has no items. The txbx body below
				// needs at least one item.
				if (content != null)
					writer.WriteAttributeString("txBox", "1");
				writer.WriteStartElement("spLocks", _nsMainDrawing);
				writer.WriteAttributeString("noChangeArrowheads", "1");
				writer.WriteEndElement(); // spLocks
				writer.WriteEndElement(); // cNvSpPr

				writer.WriteStartElement("spPr", _nsShape2010);
				writer.WriteAttributeString("bwMode", "auto");
				writer.WriteStartElement("xfrm", _nsMainDrawing);
				if (rotation != 0)
					writer.WriteAttributeString("rot", rotation.ToString());
				// Flips the frame when the line starts right of or below the shape's top-left
				// corner. Example: Left 10 with StartPoint.X 50 means the line runs right to left,
				// so flipH is written.
				if (drawingShape is LineShape)
				{
					Point pt = ((LineShape)drawingShape).StartPoint;
					if (pt.X > shape.Left)
						writer.WriteAttributeString("flipH", "1");
					if (pt.Y > shape.Top)
						writer.WriteAttributeString("flipV", "1");
				}
				writer.WriteStartElement("off", _nsMainDrawing);
				// Positions are multiplied by 635 before PointToTwips. Example: Left 100 and
				// GroupLeft 40 pass 60 * 635 = 38100.
				writer.WriteAttributeString("x", PointToTwips(635 * (shape.Left - owner.GroupLeft)));
				writer.WriteAttributeString("y", PointToTwips(635 * (shape.Top - owner.GroupTop)));
				writer.WriteEndElement(); // off
				writer.WriteStartElement("ext", _nsMainDrawing);
				writer.WriteAttributeString("cx", PointToTwips(635 * shape.Width));
				writer.WriteAttributeString("cy", PointToTwips(635 * shape.Height));
				writer.WriteEndElement(); // ext
				writer.WriteEndElement(); // xfrm
				// Shapes with a preset id use prstGeom. Arcs, freeforms and picture frames fall
				// through to WritePath for a custom outline.
				if (!string.IsNullOrEmpty(shapeId))
				{
					writer.WriteStartElement("prstGeom", _nsMainDrawing);
					writer.WriteAttributeString("prst", shapeId);
					writer.WriteStartElement("avLst", _nsMainDrawing);
					// Only the isosceles triangle gets an adjust value, fixed at "val 50000". The
					// other presets keep an empty avLst.
					if (shape.ShapeType == ShapeType.IsocelesTriangle)
					{
						writer.WriteStartElement("gd", _nsMainDrawing);
						writer.WriteAttributeString("name", "adj");
						writer.WriteAttributeString("fmla", "val 50000");
						writer.WriteEndElement(); // gd
					}
					writer.WriteEndElement(); // avLst
					writer.WriteEndElement(); // prstGeom
				}
				else
					WritePath(writer, shape);
				if (shape.IsFilled)
				{
					writer.WriteStartElement("solidFill", _nsMainDrawing);
					writer.WriteStartElement("srgbClr", _nsMainDrawing);
					writer.WriteAttributeString("val", ElbeLioDocument.GetColorText(shape.FillColor));
					writer.WriteEndElement(); // srgbClr
					writer.WriteEndElement(); // solidFill
				}
				else
				{
					writer.WriteStartElement("noFill", _nsMainDrawing);
					writer.WriteEndElement(); // noFill
				}

				// The outline element is written only when the shape has a line and its color is
				// not transparent. Without it the shape has no ln element at all.
				if (shape.IsLine && !RtfColor.IsTransparent(shape.LineColor))
				{
					writer.WriteStartElement("ln", _nsMainDrawing);
					// LineWidth is written unscaled, so it must already be in the unit the w
					// attribute expects.
					writer.WriteAttributeString("w", shape.LineWidth.ToString());
					if (drawingShape.LineStyle != ShapeLineStyle.Simple)
						writer.WriteAttributeString("cmpd", GetShapeLineText(drawingShape.LineStyle));
					if (!RtfColor.IsTransparent(shape.LineColor))
					{
						writer.WriteStartElement("solidFill", _nsMainDrawing);
						writer.WriteStartElement("srgbClr", _nsMainDrawing);
						writer.WriteAttributeString("val", ElbeLioDocument.GetColorText(shape.LineColor));
						writer.WriteEndElement(); // srgbClr
						writer.WriteEndElement(); // solidFill
					}
					// Solid dashing writes no prstDash element.
					if (drawingShape != null && drawingShape.DashedLineStyle != ShapeDashedLineStyle.Solid)
					{
						writer.WriteStartElement("prstDash", _nsMainDrawing);
						writer.WriteAttributeString("val", GetShapeDashedLineText(drawingShape.DashedLineStyle));
						writer.WriteEndElement(); // prstDash
					}
					// Uses the curve flag set in the switch above. Curved outlines get a round
					// join, others a miter with limit 800000.
					if (curve)
					{
						writer.WriteStartElement("round", _nsMainDrawing);
						writer.WriteEndElement(); // round
					}
					else
					{
						writer.WriteStartElement("miter", _nsMainDrawing);
						writer.WriteAttributeString("lim", "800000");
						writer.WriteEndElement(); // miter
					}
					writer.WriteStartElement("headEnd", _nsMainDrawing);
					writer.WriteEndElement(); // headEnd
					writer.WriteStartElement("tailEnd", _nsMainDrawing);
					writer.WriteEndElement(); // tailEnd
					writer.WriteEndElement(); // ln
				}
				writer.WriteEndElement(); // spPr

				// The text body needs at least one item. Empty content still produces the txBox
				// flag but no txbx.
				if (content != null && content.Count > 0)
				{
					writer.WriteStartElement("txbx", _nsShape2010);
					writer.WriteStartElement("txbxContent", _nsMain);
					// split is true only for RtfParagraphContent and is passed through to
					// WriteContent unchanged.
					bool split = content is RtfParagraphContent;
					WriteContent(writer, content, split);
					writer.WriteEndElement(); // txbxContent
					writer.WriteEndElement(); // txbx
				}

				// bodyPr is always written, but lines get it without attributes or an autofit
				// child.
				writer.WriteStartElement("bodyPr", _nsShape2010);
				if (shape.ShapeType != ShapeType.Line)
				{
					writer.WriteAttributeString("rot", "0");
					// LeftToRight maps to "horz" and TopToBottom to "eaVert". Any other flow, such
					// as BottomToTop, maps to "vert270".
					writer.WriteAttributeString("vert", shape.TextFlow == RtfTextFlow.LeftToRight ? "horz" :
						(shape.TextFlow == RtfTextFlow.TopToBottom ? "eaVert" : "vert270"));
					writer.WriteAttributeString("wrap", wrap ? "square" : "none");
					writer.WriteAttributeString("lIns", PointToTwips(shape.TextLeft));
					writer.WriteAttributeString("tIns", PointToTwips(shape.TextTop));
					writer.WriteAttributeString("rIns", PointToTwips(shape.TextRight));
					writer.WriteAttributeString("bIns", PointToTwips(shape.TextBottom));
					writer.WriteAttributeString("anchor", "t");
					writer.WriteAttributeString("anchorCtr", "0");
					writer.WriteAttributeString("upright", "1");
					writer.WriteStartElement(shape.IsFitShapeToText ? "spAutoFit" : "noAutofit", _nsShape2010);
					writer.WriteEndElement(); // spAutoFit
				}
				writer.WriteEndElement(); // bodyPr
				writer.WriteEndElement(); // wsp

				// The picture is written as a separate pic element after the closed wsp, not
				// inside it.
				if (shape.Picture != null)
				{
					string image = SaveImage(shape.Picture.Image, shape.Picture.ImageFormat);
					// SaveImage returns the image's key. Its one-based position in the relation
					// list becomes both the picture id and the "rId" number; for example, index 2
					// gives id 3 and rId3.
					int idx = 1 + _relations[_domain].IndexOf(image);
					var width = shape.Width;
					var height = shape.Height;
					// Separate horizontal and vertical factors scale the clip amounts. Example:
					// ClipLeft 10 passes 65 to PointToTwips.
					float clipScaleX = 6.5f;
					float clipScaleY = 8.25f;

					writer.WriteStartElement("pic", "pic", _nsPic);
					writer.WriteAttributeString("xmlns", "pic", null, _nsPic);
					writer.WriteStartElement("nvPicPr", _nsPic);
					writer.WriteStartElement("cNvPr", _nsPic);
					writer.WriteAttributeString("id", idx.ToString());
					writer.WriteAttributeString("name", string.Format("Picture {0}", idx));
					writer.WriteEndElement(); // cNvPr
					writer.WriteStartElement("cNvPicPr", _nsPic);
					writer.WriteStartElement("picLocks", _nsMainDrawing);
					writer.WriteAttributeString("noChangeAspect", "1");
					writer.WriteAttributeString("noChangeArrowheads", "1");
					writer.WriteEndElement(); // picLocks
					writer.WriteEndElement(); // cNvPicPr
					writer.WriteEndElement(); // nvPicPr
					writer.WriteStartElement("blipFill", _nsPic);
					writer.WriteStartElement("blip", _nsMainDrawing);
					writer.WriteAttributeString("r", "embed", _nsOfficeRelationships, string.Format("rId{0}", idx));
					writer.WriteStartElement("extLst", _nsMainDrawing);
					writer.WriteEndElement(); // extLst
					writer.WriteEndElement(); // blip
					writer.WriteStartElement("srcRect", _nsMainDrawing);
					// Each non-zero clip writes a srcRect edge and shrinks the drawn extent by the
					// same amount. Example: Width 100 with ClipLeft 10 and ClipRight 5 gives cx
					// from 85 * 635.
					if (shape.Picture.ClipLeft != 0)
					{
						writer.WriteAttributeString("l", PointToTwips(clipScaleX * shape.Picture.ClipLeft));
						width -= shape.Picture.ClipLeft;
					}
					if (shape.Picture.ClipRight != 0)
					{
						writer.WriteAttributeString("r", PointToTwips(clipScaleX * shape.Picture.ClipRight));
						width -= shape.Picture.ClipRight;
					}
					if (shape.Picture.ClipTop != 0)
					{
						writer.WriteAttributeString("t", PointToTwips(clipScaleY * shape.Picture.ClipTop));
						height -= shape.Picture.ClipTop;
					}
					if (shape.Picture.ClipBottom != 0)
					{
						writer.WriteAttributeString("b", PointToTwips(clipScaleY * shape.Picture.ClipBottom));
						height -= shape.Picture.ClipBottom;
					}
					writer.WriteEndElement(); // srcRect
					writer.WriteStartElement("stretch", _nsMainDrawing);
					writer.WriteStartElement("fillRect", _nsMainDrawing);
					writer.WriteEndElement(); // fillRect
					writer.WriteEndElement(); // stretch
					writer.WriteEndElement(); // blipFill
					writer.WriteStartElement("spPr", _nsPic);
					writer.WriteAttributeString("bwMode", "auto");
					writer.WriteStartElement("xfrm", _nsMainDrawing);
					// This rotation comes from drawingShape and uses a factor of 60000, unlike the
					// wsp rotation above. Example: 30 gives 1800000.
					if (drawingShape.Rotation != 0)
						writer.WriteAttributeString("rot", (60000 * drawingShape.Rotation).ToString());
					writer.WriteStartElement("off", _nsMainDrawing);
					// The picture offset is absolute; unlike the wsp offset, no canvas group
					// origin is subtracted.
					writer.WriteAttributeString("x", PointToTwips(635 * (shape.Left)));
					writer.WriteAttributeString("y", PointToTwips(635 * (shape.Top)));
					writer.WriteEndElement(); // off
					writer.WriteStartElement("ext", _nsMainDrawing);
					writer.WriteAttributeString("cx", PointToTwips(635 * width));
					writer.WriteAttributeString("cy", PointToTwips(635 * height));
					writer.WriteEndElement(); // ext
					writer.WriteEndElement(); // xfrm
					writer.WriteStartElement("prstGeom", _nsMainDrawing);
					writer.WriteAttributeString("prst", "rect");
					writer.WriteStartElement("avLst", _nsMainDrawing);
					writer.WriteEndElement(); // avLst
					writer.WriteEndElement(); // prstGeom
					writer.WriteStartElement("noFill", _nsMainDrawing);
					writer.WriteEndElement(); // noFill
					writer.WriteStartElement("ln", _nsMainDrawing);
					writer.WriteStartElement("noFill", _nsMainDrawing);
					writer.WriteEndElement(); // noFill
					writer.WriteEndElement(); // ln
					writer.WriteStartElement("extLst", _nsMainDrawing);
					writer.WriteEndElement(); // extLst
					writer.WriteEndElement(); // spPr
					writer.WriteEndElement(); // pic
				}
			}
			else
			{
				// Emits a shapetype definition only on the first call and only for text boxes and
				// arcs. Its id "_x0000_t" plus the numeric type is what the shape's type attribute
				// points to.
				if (first)
				{
					if (shape.ShapeType == ShapeType.TextBox || shape.ShapeType == ShapeType.Arc)
					{
						writer.WriteStartElement("shapetype", _nsVml);
						writer.WriteAttributeString("id", string.Format("_x0000_t{0}", (int)shape.ShapeType));
						writer.WriteAttributeString("coordsize", string.Format("{0},{1}", 21600, 21600));
						writer.WriteAttributeString("o", "spt", _nsOffice, ((int)shape.ShapeType).ToString());
						if (shape.ShapeType == ShapeType.TextBox)
						{
							writer.WriteAttributeString("o", "preferrelative", _nsOffice, "t");
							// Formats to "m,l,21600r21600,l21600,xe", a closed rectangle over the
							// 21600 x 21600 coordinate space declared above.
							writer.WriteAttributeString("path", string.Format("m,l,{0}r{0},l{0},xe", 21600));
							if (!shape.IsFilled)
								writer.WriteAttributeString("filled", "f");
							writer.WriteStartElement("stroke", _nsVml);
							writer.WriteAttributeString("joinstyle", "miter");
							writer.WriteEndElement(); // stroke
						}
						else if (shape.ShapeType == ShapeType.Arc)
						{
							// Formats to "-5898240,,,21600,21600". The formulas and handles below
							// refer to these adjust values through #2, #3, #4 and @0 to @2.
							writer.WriteAttributeString("adj", string.Format("{0},,,{1},{1}", -5898240, 21600));
							writer.WriteAttributeString("path", string.Format("wr-{0},,{0},{1},,,{0},{0}nfewr-{0},,{0},{1},,,{0},{0}l,{0}nsxe", 21600, 43200));
							if (!shape.IsFilled)
								writer.WriteAttributeString("filled", "f");
							writer.WriteStartElement("formulas", _nsVml);
							writer.WriteStartElement("f", _nsVml);
							writer.WriteAttributeString("eqn", "val #2");
							writer.WriteEndElement(); // f
							writer.WriteStartElement("f", _nsVml);
							writer.WriteAttributeString("eqn", "val #3");
							writer.WriteEndElement(); // f
							writer.WriteStartElement("f", _nsVml);
							writer.WriteAttributeString("eqn", "val #4");
							writer.WriteEndElement(); // f
							writer.WriteEndElement(); // formulas
							writer.WriteStartElement("path", _nsVml);
							writer.WriteAttributeString("arrowok", "t");
							writer.WriteAttributeString("o", "extrusionok", _nsOffice, "t");
							writer.WriteAttributeString("gradientshapeok", "t");
							writer.WriteAttributeString("o", "connecttype", _nsOffice, "custom");
							writer.WriteAttributeString("o", "connectlocs", _nsOffice, string.Format("0,0;{0},{0};0,{0}", 21600));
							writer.WriteEndElement(); // path
							writer.WriteStartElement("handles", _nsVml);
							writer.WriteStartElement("h", _nsVml);
							writer.WriteAttributeString("position", "@2,#0");
							writer.WriteAttributeString("polar", "@0,@1");
							writer.WriteEndElement(); // h
							writer.WriteStartElement("h", _nsVml);
							writer.WriteAttributeString("position", "@2,#1");
							writer.WriteAttributeString("polar", "@0,@1");
							writer.WriteEndElement(); // h
							writer.WriteEndElement(); // handles
						}
						writer.WriteEndElement(); // shapetype
					}
				}
				// Converts to VML units by multiplying by 20 and rounding, with 5 added to the
				// width. Example: Left 12.34 becomes 247, and Width 50 becomes 1005.
				int left = (int)System.Math.Round(shape.Left * 20);
				int top = (int)System.Math.Round(shape.Top * 20);
				int width = 5 + (int)System.Math.Round(shape.Width * 20);
				int height = (int)System.Math.Round(shape.Height * 20);
				List<string[]> values;
				string elemName = "shape";
				// Collects the shape's own attributes, which are all written on the element after
				// the id and type attributes.
				Dictionary<string, string> attributes = new Dictionary<string, string>();
				// Maps a child element name to {prefix, name, value} triples. Prefix "r" writes
				// into the relationships namespace, "o" into the office namespace, and "" writes
				// with no namespace.
				Dictionary<string, List<string[]>> chilelems = new Dictionary<string, List<string[]>>();
				float rotation;
				StringBuilder style = new StringBuilder();

				// left and top are omitted when zero; width and height are always present.
				style.AppendFormat("position:{0}", "absolute");
				if (left != 0)
					style.AppendFormat(";left:{0}", left);
				if (top != 0)
					style.AppendFormat(";top:{0}", top);
				style.AppendFormat(";width:{0}", width);
				style.AppendFormat(";height:{0}", height);
				if ((int)System.Math.Round(shape.Rotation) != 0)
				{
					// Example: Rotation 187746.8 gives 180 / pi, about 57.3, written as 57. Any
					// rotation that rounds to 0 writes nothing.
					rotation = (float)(shape.Rotation / 187746.8f * 180 / System.Math.PI);
					style.AppendFormat(";rotation:{0}", (int)System.Math.Round(rotation));
				}
				// Both flips combine as "flip:x y"; otherwise only the one that is set is written.
				if (shape.IsFlipHorizontal && shape.IsFlipVertical)
					style.Append(";flip:x y");
				else if (shape.IsFlipHorizontal)
					style.Append(";flip:x");
				else if (shape.IsFlipVertical)
					style.Append(";flip:y");
				if (shape.IsHidden)
					style.AppendFormat(";visibility:{0}", shape.IsHidden ? "hidden" : "visible");

				switch (shape.ShapeType)
				{
					// Builds the VML path by walking the segment codes. A shared cursor, point,
					// consumes vertex rows as commands and counts ask for them.
					case ShapeType.None:
						attributes.Add("style", style.ToString());
						// Example: a width of 1005 gives coordsize 1004 across.
						attributes.Add("coordsize", string.Format("{0},{1}", width - 1, height - 1));
						StringBuilder path = new StringBuilder();
						var verticies = shape.Verticies;
						var segmentInfos = shape.SegmentInfo;
						if (verticies != null && segmentInfos != null)
						{
							// prevCmd remembers the last written command letter so a repeat of the
							// same command continues with a comma instead of a new letter.
							int point = 0;
							string cmd = string.Empty;
							string prevCmd = string.Empty;
							for (int i = 0; i < segmentInfos.Length; i++)
							{
								int repeat = 0;
								// Preloads the vertex under the cursor, or 0,0 once the cursor has
								// passed the last row, so a command can emit its first point.
								int x = point < verticies.GetLength(0) ? verticies[point, 0] : 0;
								int y = point < verticies.GetLength(0) ? verticies[point, 1] : 0;

								switch ((VmlSegmentInfo)segmentInfos[i])
								{
									// MoveTo always takes exactly one point.
									case VmlSegmentInfo.MoveTo:
										cmd = "m";
										repeat = 1;
										break;
									// Drops a trailing comma before the close marker, so "l10,20,"
									// becomes "l10,20x".
									case VmlSegmentInfo.Close:
										if (path.Length > 0)
										{
											if (path[path.Length - 1] == ',')
												path.Remove(path.Length - 1, 1);
										}
										path.Append('x');
										break;
									// cmd still holds "l" or "c" here only when no point has been
									// written since the command was set, because writing the
									// letter clears it.
									case VmlSegmentInfo.EndPath:
										if (cmd.Equals("l") || cmd.Equals("c"))
										{
											if (path[path.Length - 1] == ',')
												path.Length--;
										}
										path.Append('e');
										break;
									case VmlSegmentInfo.LineTo:
										// LineTo and CurveTo take a point only when the cursor is
										// on the last vertex. Otherwise the letter waits for a
										// count entry that supplies the points.
										repeat = (point == verticies.GetLength(0) - 1) ? 1 : 0;
										cmd = "l";
										break;
									case VmlSegmentInfo.CurveTo:
										repeat = (point == verticies.GetLength(0) - 1) ? 1 : 0;
										cmd = "c";
										break;
									case VmlSegmentInfo.CurveSegment:
										// Takes three points under the current command, which is
										// one cubic segment.
										repeat = 3;
										break;
									default:
										// Values below 0x2000 are point counts for the pending
										// command. Example: LineTo followed by 3 writes "l" and
										// then three points.
										if (segmentInfos[i] < 0x2000)
											repeat = segmentInfos[i];
										break;
								}
								// The first point uses the preloaded x and y. Later points reload
								// from the cursor and are preceded by a comma.
								for (int j = 0; j < repeat; j++)
								{
									if (j > 0 && point < verticies.GetLength(0))
									{
										x = verticies[point, 0];
										y = verticies[point, 1];
										path.Append(',');
									}
									if (cmd.Length > 0)
									{
										// A repeated command letter becomes a comma, so
										// consecutive runs of the same command merge into one
										// list.
										if (cmd.Equals(prevCmd))
											path.Append(',');
										else
											path.Append(cmd);
										prevCmd = cmd;
										cmd = string.Empty;
									}
									// Zero coordinates are left empty. Example: x 0 and y 100
									// produce ",100".
									if (x != 0)
										path.Append(x);
									path.Append(',');
									if (y != 0)
										path.Append(y);
									point++;
								}
							}
						}
						attributes.Add("path", path.ToString());
						if (!shape.IsLine)
							attributes.Add("stroked", "f");
						// An empty list is registered but never written, because the output loop
						// skips lists with no entries.
						values = new List<string[]>();
						chilelems.Add("path", values);
						break;
					// Lines use a plain absolute style with raw start and end points. The
					// position, size and rotation built above are not used.
					case ShapeType.Line:
						elemName = "line";
						Point pt1 = shape.DrawingShape.StartPoint;
						Point pt2 = shape.DrawingShape.EndPoint;
						attributes.Add("style", string.Format("position:{0}", "absolute"));
						attributes.Add("from", string.Format("{0},{1}", pt1.X, pt1.Y));
						attributes.Add("to", string.Format("{0},{1}", pt2.X, pt2.Y));
						break;
					case ShapeType.Rectangle:
						elemName = "rect";
						attributes.Add("style", style.ToString());
						values = new List<string[]>();
						chilelems.Add("path", values);
						break;
					case ShapeType.Ellipse:
						elemName = "oval";
						attributes.Add("style", style.ToString());
						values = new List<string[]>();
						chilelems.Add("path", values);
						break;
					case ShapeType.PictureFrame:
						attributes.Add("style", style.ToString());
						// A picture with an image links it through imagedata and its relationship
						// id. Without one, only a fill child is added.
						shapeName = string.Empty;
						if (shape.Picture != null && shape.Picture.Image != null)
						{
							string image = SaveImage(shape.Picture.Image, shape.Picture.ImageFormat);
							int idx = 1 + _relations[_domain].IndexOf(image);
							values = new List<string[]>();
							values.Add(new string[] { "r", "id", string.Format("rId{0}", idx) });
							values.Add(new string[] { "o", "title", shape.Picture.Title });
							chilelems.Add("imagedata", values);
						}
						else
						{
							values = new List<string[]>();
							values.Add(new string[] { "o", "detectmouseclick", "t" });
							chilelems.Add("fill", values);
						}
						values = new List<string[]>();
						// extrusionok is added only when there is no picture at all.
						if (shape.Picture == null)
							values.Add(new string[] { "o", "extrusionok", "t" });
						values.Add(new string[] { "o", "connecttype", "none" });
						chilelems.Add("path", values);
						break;
					case ShapeType.TextBox:
						// Unwrapped text boxes get wrap style "none" when fitted to text and
						// "tight" otherwise.
						if (!shape.IsWrapText)
						{
							if (shape.IsFitShapeToText)
								style.AppendFormat(";mso-wrap-style:{0}", "none");
							else
								style.AppendFormat(";mso-wrap-style:{0}", "tight");
						}
						attributes.Add("style", style.ToString());
						// Reloads content from the TextBoxShape, again falling back to
						// ResultContent when it holds no items.
						content = ((TextBoxShape)drawingShape).Content;
						if (content == null || content.Count == 0)
							content = shape.ResultContent;
						break;
					default:
						attributes.Add("style", style.ToString());
						break;

				}
				// Fill and stroke attributes are skipped for picture frames.
				if (shape.ShapeType != ShapeType.PictureFrame)
				{
					// Marks the shape unfilled when requested or when its fill color is
					// transparent, unless the fill carries an image.
					if (shape.IsFill || (drawingShape is FilledShape && RtfColor.IsTransparent(shape.FillColor)))
					{
						FilledShape shapeTemp = (FilledShape)shape.DrawingShape;
						if (shapeTemp.Fill == null || shapeTemp.Fill.Image == null)
						{
							attributes.Add("filled", "f");
						}
					}
					// A visible non-white fill sets filled to "t", overriding any "f" written just
					// above, and adds the color name.
					if (shape.IsFilled && !RtfColor.IsWhite(shape.FillColor)
						&& !RtfColor.IsTransparent(shape.FillColor))
					{
						if (attributes.ContainsKey("filled"))
							attributes["filled"] = "t";
						else
							attributes.Add("filled", "t");
						attributes.Add("fillcolor", ElbeLioDocument.GetColorName(shape.FillColor));
					}
					// Stroke settings apply when the line color is visible and either the width is
					// positive or a line is present with zero width. Otherwise stroked="f" is
					// added unless it is already set.
					if (!RtfColor.IsTransparent(shape.LineColor) && ((shape.IsLine && shape.LineWidth == 0) || shape.LineWidth > 0))
					{
						if (!shape.IsLine && !RtfColor.IsBlack(shape.LineColor) && !attributes.ContainsKey("stroked"))
							attributes.Add("stroked", "f");
						if (!RtfColor.IsBlack(shape.LineColor))
							attributes.Add("strokecolor", ElbeLioDocument.GetColorName(shape.LineColor));
						// Width 0 writes "0" and 9525 writes nothing. Other widths are divided by
						// 12700 and written in points; for example, 25400 writes "2pt".
						if (shape.LineWidth == 0)
							attributes.Add("strokeweight", "0");
						else if (shape.LineWidth != (9525))
							attributes.Add("strokeweight", string.Format("{0}pt", GetFloatText(shape.LineWidth / 12700f)));
						string dashedStyle = GetShapeLineDashed((ShapeDashedLineStyle)shape.LineDashing);
						if (!string.IsNullOrEmpty(dashedStyle))
						{
							values = new List<string[]>();
							values.Add(new string[] { "", "dashstyle", dashedStyle });
							chilelems.Add("stroke", values);
						}
					}
					else
						if (!attributes.ContainsKey("stroked"))
							attributes.Add("stroked", "f");
					// Opacity is a fraction of 65536. Example: 32768 writes 0.5, while 65536
					// writes no opacity entry.
					if (shape.IsFilled && shape.FillOpacity != 65536)
					{
						values = new List<string[]>();
						float opacity = shape.FillOpacity / 65536.0f;
						values.Add(new string[] { "", "opacity", GetFloatText(opacity) });
						chilelems.Add("fill", values);
					}
				}
				writer.WriteStartElement(elemName, _nsVml);
				// In this branch shapeName is empty, so the id is "_x0000_s" plus Id in four hex
				// digits. Example: Id 26 gives _x0000_s001A.
				if (string.IsNullOrEmpty(shapeName))
				{
					writer.WriteAttributeString("id", string.Format("_x0000_s{0}", shape.Id.ToString("X4")));
				}
				else
				{
					writer.WriteAttributeString("id", shapeName);
					writer.WriteAttributeString("spid", string.Format("_x0000_s{0}", shape.Id.ToString("X4")));
				}
				// The type reference is written for every shape, including those with no shapetype
				// emitted by this method.
				writer.WriteAttributeString("type", string.Format("#_x0000_t{0}", (int)shape.ShapeType));
				foreach (string attribName in attributes.Keys)
					writer.WriteAttributeString(attribName, attributes[attribName]);
				foreach (string elemName2 in chilelems.Keys)
				{
					values = chilelems[elemName2];
					// Child elements with no entries are skipped, which suppresses the placeholder
					// path lists.
					if (values.Count > 0)
					{
						writer.WriteStartElement(elemName2, _nsVml);
						foreach (string[] str in values)
						{
							switch (str[0])
							{
								case "r":
									writer.WriteAttributeString(str[0], str[1], _nsOfficeRelationships, str[2]);
									break;
								case "o":
									writer.WriteAttributeString(str[0], str[1], _nsOffice, str[2]);
									break;
								case "":
									writer.WriteAttributeString(str[1], str[2]);
									break;
							}
						}
						writer.WriteEndElement();                 // elemName2
					}
				}
				// Writes a fill child from the FilledShape's background image or fill type, unless
				// an opacity or picture fill child was already written.
				if (drawingShape is FilledShape && ((FilledShape)drawingShape).IsFilled && !chilelems.ContainsKey("fill"))
				{
					System.Drawing.Image bgimage = ((FilledShape)drawingShape).Fill.Image;
					FillType fillType = ((FilledShape)drawingShape).Fill.FillType;
					// Fill type 0 writes no type attribute; a fill with neither an image nor a
					// type is not written.
					if (bgimage != null || fillType != 0)
					{
						writer.WriteStartElement("fill", _nsVml);
						if (bgimage != null)
						{
							string image = SaveImage(bgimage, RtfPicture.GetBaseImageFormat(bgimage));
							int idx = 1 + _relations[_domain].IndexOf(image);
							writer.WriteAttributeString("r", "id", _nsOfficeRelationships, string.Format("rId{0}", idx));
						}
						if (fillType != 0)
							writer.WriteAttributeString("type", GetFillTypeText(fillType));
						writer.WriteEndElement();     // fill
					}
				}
				if (content != null)
				{
					writer.WriteStartElement("textbox", _nsVml);
					// Each text flow writes its own layout style, adding the fit-to-text flag when
					// IsFitShapeToText is set. LeftToRight and unknown flows write a style only
					// when fitting.
					switch (shape.TextFlow)
					{
						case RtfTextFlow.LeftToRight:
						default:
							if (shape.IsFitShapeToText)
								writer.WriteAttributeString("style", "mso-fit-shape-to-text:t");
							break;
						case RtfTextFlow.TopToBottom:
							if (shape.IsFitShapeToText)
								writer.WriteAttributeString("style", "mso-fit-shape-to-text:t;layout-flow:vertical-ideographic");
							else
								writer.WriteAttributeString("style", "layout-flow:vertical-ideographic");
							break;
						case RtfTextFlow.BottomToTop:
							if (shape.IsFitShapeToText)
								writer.WriteAttributeString("style", "mso-fit-shape-to-text:t;layout-flow:vertical;mso-layout-flow-alt:bottom-to-top");
							else
								writer.WriteAttributeString("style", "layout-flow:vertical;mso-layout-flow-alt:bottom-to-top");
							break;
					}
					bool split = content is RtfParagraphContent;
					var ts = drawingShape as TextBoxShape;
					// TextBoxShape margins are divided by 635 before PointToText. Other shapes get
					// a zero inset.
					if (ts != null)
						writer.WriteAttributeString("inset", string.Format("{0},{1},{2},{3}", PointToText(ts.TextMarginLeft / 635f),
																				PointToText(ts.TextMarginTop / 635f),
																				PointToText(ts.TextMarginRight / 635f),
																				PointToText(ts.TextMarginBottom / 635f)));
					else
						writer.WriteAttributeString("inset", string.Format("{0},{1},{2},{3}", 0, 0, 0, 0));
					// txbxContent needs at least one item, but the textbox element is written
					// whenever content is non-null.
					if (content.Count > 0)
					{
						writer.WriteStartElement("txbxContent", _nsMain);
						WriteContent(writer, content, split);
						writer.WriteEndElement();         // txbxContent
					}
					writer.WriteEndElement();             // textbox
				}
				writer.WriteEndElement();                 // shape
			}
		}

		// Nested Types
		internal enum VmlSegmentInfo
		{
			/// <summary>
			/// Codes compared against entries of the shape's segment info. 8193 lies just above
			/// 0x2000 (8192), so it is outside the range of values read as point counts.
			/// </summary>
			CurveSegment = 8193,
			MoveTo = 16384,
			Close = 24577,
			EndPath = 32768,
			LineTo = 44032,
			CurveTo = 44288
		}
	}
}
