using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;

namespace C1.Util
{
	public abstract partial class MetafileConverterBase
	{
		// EMF+ records that EmfPlusRecordType does not name.
		private const EmfPlusRecordType EmfPlusSerializableObjectRecord = (EmfPlusRecordType)0x4038;
		private const EmfPlusRecordType EmfPlusSetTSGraphicsRecord = (EmfPlusRecordType)0x4039;
		private const EmfPlusRecordType EmfPlusSetTSClipRecord = (EmfPlusRecordType)0x403A;

		/// <summary>
		/// Called by Graphics.EnumerateMetafile for every record: <paramref name="data"/> holds the
		/// record parameters (after the EMF type and size, or after the EMF+ header). A derived
		/// converter sees the record first through CustomCallback; otherwise the record goes to its
		/// handler. In an EMF+ dual metafile the GDI records repeat the EMF+ drawing and are skipped,
		/// except those that follow an EMF+ GetDC record. No handler takes MaskBlt and AlphaBlend
		/// (the image handler applies neither a mask nor blending), FrameRgn, the creation of
		/// pattern brushes or SetBkMode: they are passed over.
		/// </summary>
		protected bool MetafileCallback(EmfPlusRecordType recordType, int flags, int dataSize, IntPtr data, PlayRecordCallback callbackData)
		{
			BinaryReader br = null;
			if (data != IntPtr.Zero && dataSize > 0)
			{
				byte[] buf = new byte[dataSize];
				Marshal.Copy(data, buf, 0, dataSize);
				br = new BinaryReader(new MemoryStream(buf));
			}

			// Every metafile starts with the EMF header; an EMF+ header, if any, follows it.
			if (recordType == EmfPlusRecordType.EmfHeader)
			{
				_dualMode = false;
				_previousRecord = recordType;
			}

			if (CustomCallback(br, recordType, flags))
				return true;

			bool emfPlus = recordType >= EmfPlusRecordType.EmfPlusRecordBase;
			if (emfPlus)
				_previousRecord = recordType;
			else if (_dualMode && _previousRecord != EmfPlusRecordType.GetDC)
				return true;

			int ih;
			switch (recordType)
			{
				// GDI objects
				case EmfPlusRecordType.EmfCreatePen:
					ih = br.ReadInt32();
					_gdiHandles[ih] = ReadPen(br);
					break;
				case EmfPlusRecordType.EmfExtCreatePen:
					ih = br.ReadInt32();
					_gdiHandles[ih] = ReadExtPen(br);
					break;
				case EmfPlusRecordType.EmfCreateBrushIndirect:
					ih = br.ReadInt32();
					_gdiHandles[ih] = ReadBrush(br);
					break;
				case EmfPlusRecordType.EmfExtCreateFontIndirect:
					ih = br.ReadInt32();
					_gdiHandles[ih] = ReadFont(br);
					break;
				case EmfPlusRecordType.EmfSelectObject:
					ih = br.ReadInt32();
					object obj = (ih & 0x80000000) != 0 ? GetStockObject(ih) : _gdiHandles.ContainsKey(ih) ? _gdiHandles[ih] : null;
					if (obj is Pen)
						m_pen = (Pen)obj;
					else if (obj is Brush)
						m_brush = (Brush)obj;
					else if (obj is MetaFont)
						m_metaFont = (MetaFont)obj;
					break;
				case EmfPlusRecordType.EmfDeleteObject:
					_gdiHandles.Remove(br.ReadInt32());
					break;

				// GDI state
				case EmfPlusRecordType.EmfSetTextColor:
					m_textBrush = new SolidBrush(ColorTranslator.FromWin32(br.ReadInt32()));
					break;
				case EmfPlusRecordType.EmfSetBkColor:
					m_bkBrush = new SolidBrush(ColorTranslator.FromWin32(br.ReadInt32()));
					break;
				case EmfPlusRecordType.EmfSetTextAlign:
					m_textAlign = br.ReadInt32();
					break;
				case EmfPlusRecordType.EmfSetPolyFillMode:
					EmfSetFillMode(br.ReadInt32() == 2 ? FillMode.Winding : FillMode.Alternate);
					break;
				case EmfPlusRecordType.EmfSetStretchBltMode:
					m_stretchBltMode = br.ReadInt32();
					break;
				case EmfPlusRecordType.EmfSetArcDirection:
					m_clockWiseArcs = br.ReadInt32() == 2; // AD_CLOCKWISE
					break;
				case EmfPlusRecordType.EmfSetMapMode:
					EmfSetMapMode(br);
					break;
				case EmfPlusRecordType.EmfSaveDC:
				case EmfPlusRecordType.EmfRestoreDC:
					EmfPlusSaveRestoreDC(recordType, br);
					break;
				case EmfPlusRecordType.EmfSetWorldTransform:
				case EmfPlusRecordType.EmfModifyWorldTransform:
					EmfPlusWorldTransform(recordType, br);
					break;
				case EmfPlusRecordType.EmfScaleViewportExtEx:
				case EmfPlusRecordType.EmfScaleWindowExtEx:
				case EmfPlusRecordType.EmfSetViewportExtEx:
				case EmfPlusRecordType.EmfSetWindowExtEx:
				case EmfPlusRecordType.EmfSetViewportOrgEx:
				case EmfPlusRecordType.EmfSetWindowOrgEx:
					EmfPlusSetWindowViewPort(recordType, br);
					break;
				case EmfPlusRecordType.EmfIntersectClipRect:
					m_clipRegion.Intersect(ReadRectangle(br));
					break;
				case EmfPlusRecordType.EmfExcludeClipRect:
					m_clipRegion.Exclude(ReadRectangle(br));
					break;
				case EmfPlusRecordType.EmfExtSelectClipRgn:
					if (br.ReadInt32() == 0) // no region data: the clip is removed
					{
						m_clipRegion.Reset();
						break;
					}
					int mode = br.ReadInt32();
					Region region = new Region();
					region.MakeEmpty();
					foreach (RectangleF r in ReadRegionRects(br))
						region.Union(r);
					switch (mode) // RGN_AND, RGN_OR, RGN_XOR, RGN_DIFF, RGN_COPY
					{
						case 1: m_clipRegion.Intersect(region); break;
						case 2: m_clipRegion.Union(region); break;
						case 3: m_clipRegion.Xor(region); break;
						case 4: m_clipRegion.Exclude(region); break;
						default: m_clipRegion.Replace(region); break;
					}
					break;

				// GDI drawing
				case EmfPlusRecordType.EmfMoveToEx:
					m_currPoint = ReadPoint(br);
					EmfMoveTo(m_currPoint);
					break;
				case EmfPlusRecordType.EmfLineTo:
					PointF pt = ReadPoint(br);
					EmfDrawLine(m_currPoint, pt);
					m_currPoint = pt;
					break;
				case EmfPlusRecordType.EmfRectangle:
					EmfDrawRectangle(ReadRectangle(br));
					break;
				case EmfPlusRecordType.EmfEllipse:
					EmfDrawEllipse(ReadRectangle(br));
					break;
				case EmfPlusRecordType.EmfRoundRect:
					RectangleF rc = ReadRectangle(br);
					EmfDrawRoundRectangle(rc, ReadSize(br));
					break;
				case EmfPlusRecordType.EmfRoundArc: // EMR_ARC
					EmfPieArc(br, false, false);
					break;
				case EmfPlusRecordType.EmfChord:
					EmfPieArc(br, false, true);
					break;
				case EmfPlusRecordType.EmfPie:
					EmfPieArc(br, true, true);
					break;
				case EmfPlusRecordType.EmfPolygon:
				case EmfPlusRecordType.EmfPolygon16:
					EmfPolygon(br, recordType == EmfPlusRecordType.EmfPolygon16, true, false);
					break;
				case EmfPlusRecordType.EmfPolyline:
				case EmfPlusRecordType.EmfPolyline16:
					EmfPolygon(br, recordType == EmfPlusRecordType.EmfPolyline16, false, false);
					break;
				case EmfPlusRecordType.EmfPolyLineTo:
				case EmfPlusRecordType.EmfPolylineTo16:
					EmfPolygon(br, recordType == EmfPlusRecordType.EmfPolylineTo16, false, true);
					break;
				case EmfPlusRecordType.EmfPolyPolygon:
				case EmfPlusRecordType.EmfPolyPolygon16:
					EmfPolyPolygon(br, recordType == EmfPlusRecordType.EmfPolyPolygon16, true);
					break;
				case EmfPlusRecordType.EmfPolyPolyline:
				case EmfPlusRecordType.EmfPolyPolyline16:
					EmfPolyPolygon(br, recordType == EmfPlusRecordType.EmfPolyPolyline16, false);
					break;
				case EmfPlusRecordType.EmfPolyBezier:
				case EmfPlusRecordType.EmfPolyBezier16:
					EmfPolyBezier(br, recordType == EmfPlusRecordType.EmfPolyBezier16, false);
					break;
				case EmfPlusRecordType.EmfPolyBezierTo:
				case EmfPlusRecordType.EmfPolyBezierTo16:
					EmfPolyBezier(br, recordType == EmfPlusRecordType.EmfPolyBezierTo16, true);
					break;
				case EmfPlusRecordType.EmfBeginPath:
				case EmfPlusRecordType.EmfEndPath:
				case EmfPlusRecordType.EmfCloseFigure:
				case EmfPlusRecordType.EmfFillPath:
				case EmfPlusRecordType.EmfStrokeAndFillPath:
				case EmfPlusRecordType.EmfStrokePath:
				case EmfPlusRecordType.EmfSelectClipPath:
				case EmfPlusRecordType.EmfAbortPath:
					EmfPathCommand(recordType);
					break;
				case EmfPlusRecordType.EmfFillRgn:
					EmfFillRgn(br);
					break;
				case EmfPlusRecordType.EmfPaintRgn: // the region filled with the current brush
					br.ReadBytes(20); // bounds, size of the region data
					foreach (RectangleF r in ReadRegionRects(br))
						EmfFillRectangle(r);
					break;
				case EmfPlusRecordType.EmfExtTextOutW:
				case EmfPlusRecordType.EmfExtTextOutA:
					EmfExtTextOut(br, recordType == EmfPlusRecordType.EmfExtTextOutW);
					break;
				case EmfPlusRecordType.EmfSmallTextOut:
					EmfSmallTextOut(br);
					break;
				case EmfPlusRecordType.EmfGdiComment:
					EmfGdiComment(br);
					break;
				case EmfPlusRecordType.EmfStretchDIBits:
					ReadRectangle(br); // bounds
					int xDest = br.ReadInt32(), yDest = br.ReadInt32();
					br.ReadBytes(16); // source x, y, width, height
					int offBmiSrc = br.ReadInt32(), cbBmiSrc = br.ReadInt32();
					int offBitsSrc = br.ReadInt32(), cbBitsSrc = br.ReadInt32();
					br.ReadInt32(); // iUsageSrc
					int dwRop = br.ReadInt32();
					int cxDest = br.ReadInt32(), cyDest = br.ReadInt32();
					PointF p1 = ConvertPoint(new PointF(xDest, yDest));
					PointF p2 = ConvertPoint(new PointF(xDest + cxDest, yDest + cyDest));
					// the image rectangle and the current clip, both in converted units
					EmfStretchDIBBits(br, data, RectangleF.FromLTRB(p1.X, p1.Y, p2.X, p2.Y),
						m_clipRect, dwRop, offBmiSrc, cbBmiSrc, offBitsSrc, cbBitsSrc);
					break;
				case EmfPlusRecordType.EmfBitBlt:
				case EmfPlusRecordType.EmfStretchBlt:
					ReadRectangle(br); // bounds
					xDest = br.ReadInt32();
					yDest = br.ReadInt32();
					cxDest = br.ReadInt32();
					cyDest = br.ReadInt32();
					dwRop = br.ReadInt32();
					br.ReadBytes(40); // source x, y, transform, background colour, usage
					offBmiSrc = br.ReadInt32();
					cbBmiSrc = br.ReadInt32();
					offBitsSrc = br.ReadInt32();
					cbBitsSrc = br.ReadInt32();
					p1 = ConvertPoint(new PointF(xDest, yDest));
					p2 = ConvertPoint(new PointF(xDest + cxDest, yDest + cyDest));
					if (cbBmiSrc > 0) // a source bitmap, drawn as that of StretchDIBits
						EmfStretchDIBBits(br, data, RectangleF.FromLTRB(p1.X, p1.Y, p2.X, p2.Y),
							m_clipRect, dwRop, offBmiSrc, cbBmiSrc, offBitsSrc, cbBitsSrc);
					else if (dwRop == PATCOPY) // no source: the current brush fills the rectangle
						EmfFillRectangle(RectangleF.FromLTRB(p1.X, p1.Y, p2.X, p2.Y));
					break;

				// Arcs joined by a line to the current point, which moves to their end.
				case EmfPlusRecordType.EmfArcTo:
					rc = ReadRectangle(br);
					p1 = ReadPoint(br);
					p2 = ReadPoint(br);
					EmfDrawLine(m_currPoint, ArcPoint(rc, p1));
					EmfPieArc(rc, p1, p2, false, false);
					m_currPoint = ArcPoint(rc, p2);
					break;
				case EmfPlusRecordType.EmfAngleArc: // centre, radius, angles counterclockwise
					int xCentre = br.ReadInt32(), yCentre = br.ReadInt32(), radius = br.ReadInt32();
					p1 = ConvertPoint(new PointF(xCentre - radius, yCentre - radius));
					p2 = ConvertPoint(new PointF(xCentre + radius, yCentre + radius));
					rc = RectangleF.FromLTRB(p1.X, p1.Y, p2.X, p2.Y);
					float startAngle = -br.ReadSingle(), sweepAngle = -br.ReadSingle();
					EmfDrawLine(m_currPoint, ArcPoint(rc, startAngle));
					EmfPieArc(rc, startAngle, sweepAngle, false, false);
					m_currPoint = ArcPoint(rc, startAngle + sweepAngle);
					break;

				case EmfPlusRecordType.EmfPolyDraw:
				case EmfPlusRecordType.EmfPolyDraw16: // lines and Beziers from the current point or the record's first move
					ReadRectangle(br); // bounds
					PointF[] points = new PointF[br.ReadInt32() + 1];
					byte[] types = new byte[points.Length];
					points[0] = m_currPoint;
					for (int i = 1; i < points.Length; i++)
						points[i] = recordType == EmfPlusRecordType.EmfPolyDraw16 ? ReadPointShort(br) : ReadPoint(br);
					for (int i = 1; i < types.Length; i++)
					{
						// PT_MOVETO 6, PT_LINETO 2, PT_BEZIERTO 4, each with PT_CLOSEFIGURE 1
						int type = br.ReadByte();
						types[i] = (byte)(((type & 6) == 6 ? 0 : (type & 6) == 4 ? 3 : 1) | ((type & 1) != 0 ? 0x80 : 0));
					}
					EmfPath(PolyDrawPath(points, types), false);
					m_currPoint = points[points.Length - 1];
					break;

				// EMF+ records
				case EmfPlusRecordType.Header: EmfPlusHeader(flags, br); break;
				case EmfPlusRecordType.Comment: EmfPlusComment(br); break;
				case EmfPlusRecordType.GetDC: EmfPlusGetDC(); break;
				case EmfPlusRecordType.Object: EmfPlusObject(flags, br); break;
				case EmfPlusSerializableObjectRecord: EmfPlusSerializableObject(flags, dataSize, br); break;
				case EmfPlusRecordType.FillRects: EmfPlusFillRects(flags, br); break;
				case EmfPlusRecordType.DrawRects: EmfPlusDrawRects(flags, br); break;
				case EmfPlusRecordType.FillPolygon: EmfPlusFillPolygon(flags, br); break;
				case EmfPlusRecordType.DrawLines: EmfPlusDrawLines(flags, br); break;
				case EmfPlusRecordType.FillEllipse: EmfPlusFillEllipse(flags, br); break;
				case EmfPlusRecordType.DrawEllipse: EmfPlusDrawEllipse(flags, br); break;
				case EmfPlusRecordType.FillPie: EmfPlusFillPie(flags, br); break;
				case EmfPlusRecordType.DrawPie: EmfPlusDrawPie(flags, br); break;
				case EmfPlusRecordType.DrawArc: EmfPlusDrawArc(flags, br); break;
				case EmfPlusRecordType.FillRegion: EmfPlusFillRegion(flags, br); break;
				case EmfPlusRecordType.FillPath: EmfPlusFillPath(flags, br); break;
				case EmfPlusRecordType.DrawPath: EmfPlusDrawPath(flags, br); break;
				case EmfPlusRecordType.FillClosedCurve: EmfPlusFillClosedCurve(flags, br); break;
				case EmfPlusRecordType.DrawClosedCurve: EmfPlusDrawClosedCurve(flags, br); break;
				case EmfPlusRecordType.DrawCurve: EmfPlusDrawCurve(flags, br); break;
				case EmfPlusRecordType.DrawBeziers: EmfPlusDrawBeziers(flags, br); break;
				case EmfPlusRecordType.DrawImage: EmfPlusDrawImage(flags, br); break;
				case EmfPlusRecordType.DrawImagePoints: EmfPlusDrawImagePoints(flags, br); break;
				case EmfPlusRecordType.DrawString: EmfPlusDrawString(flags, br); break;
				case EmfPlusRecordType.DrawDriverString: EmfPlusDrawDriverString(flags, br); break;
				case EmfPlusRecordType.SetRenderingOrigin: EmfPlusSetRenderingOrigin(br); break;
				case EmfPlusRecordType.SetAntiAliasMode: EmfPlusSetAntiAliasMode(flags); break;
				case EmfPlusRecordType.SetTextRenderingHint: EmfPlusSetTextRenderingHint(flags); break;
				case EmfPlusRecordType.SetTextContrast: EmfPlusSetTextContrast(flags); break;
				case EmfPlusRecordType.SetInterpolationMode: EmfPlusSetInterpolationMode(flags); break;
				case EmfPlusRecordType.SetPixelOffsetMode: EmfPlusSetPixelOffsetMode(flags); break;
				case EmfPlusRecordType.SetCompositingMode: EmfPlusSetCompositingMode(flags); break;
				case EmfPlusRecordType.SetCompositingQuality: EmfPlusSetCompositingQuality(flags); break;
				case EmfPlusRecordType.Save: EmfPlusSave(flags, br); break;
				case EmfPlusRecordType.Restore: EmfPlusRestore(br); break;
				case EmfPlusRecordType.BeginContainer: EmfPlusBeginContainer(br); break;
				case EmfPlusRecordType.BeginContainerNoParams: EmfPlusBeginContainerNoParams(flags); break;
				case EmfPlusRecordType.EndContainer: EmfPlusEndContainer(flags); break;
				case EmfPlusRecordType.SetWorldTransform: EmfPlusSetWorldTransform(br); break;
				case EmfPlusRecordType.ResetWorldTransform: EmfPlusResetWorldTransform(); break;
				case EmfPlusRecordType.MultiplyWorldTransform: EmfPlusMultiplyWorldTransform(flags, br); break;
				case EmfPlusRecordType.TranslateWorldTransform: EmfPlusTranslateWorldTransform(flags, br); break;
				case EmfPlusRecordType.ScaleWorldTransform: EmfPlusScaleWorldTransform(flags, br); break;
				case EmfPlusRecordType.RotateWorldTransform: EmfPlusRotateWorldTransform(flags, br); break;
				case EmfPlusRecordType.SetPageTransform: EmfPlusSetPageTransform(flags, br); break;
				case EmfPlusRecordType.ResetClip: EmfPlusResetClip(); break;
				case EmfPlusRecordType.SetClipRect: EmfPlusSetClipRect(flags, br); break;
				case EmfPlusRecordType.SetClipPath: EmfPlusSetClipPath(flags); break;
				case EmfPlusRecordType.SetClipRegion: EmfPlusSetClipRegion(flags); break;
				case EmfPlusRecordType.OffsetClip: EmfPlusOffsetClip(br); break;
				case EmfPlusSetTSGraphicsRecord: EmfPlusSetTSGraphics(flags, br); break;
				case EmfPlusSetTSClipRecord: EmfPlusSetTSClip(flags, br); break;
			}
			return true;
		}

		/// <summary>
		/// The rectangles of a region (RGNDATA: a header of 32 bytes, whose third field counts the
		/// rectangles, then the rectangles in device units), in points.
		/// </summary>
		private RectangleF[] ReadRegionRects(BinaryReader br)
		{
			br.ReadBytes(8); // header size, type
			RectangleF[] rects = new RectangleF[br.ReadInt32()];
			br.ReadBytes(20); // size of the rectangles, bounds
			float kx = 72f / _dpi.X * XFactor, ky = 72f / _dpi.Y * YFactor;
			for (int i = 0; i < rects.Length; i++)
				rects[i] = RectangleF.FromLTRB(br.ReadInt32() * kx, br.ReadInt32() * ky, br.ReadInt32() * kx, br.ReadInt32() * ky);
			return rects;
		}

		/// <summary>
		/// The path of a PolyDraw record: points and GraphicsPath types, the current point first. A
		/// record that begins with its own move (PT_MOVETO) leaves the current point out (libgdiplus
		/// makes an empty path of two figure starts in a row).
		/// </summary>
		internal static GraphicsPath PolyDrawPath(PointF[] points, byte[] types)
		{
			int skip = types.Length > 1 && types[1] == 0 ? 1 : 0;
			return new GraphicsPath(points.Skip(skip).ToArray(), types.Skip(skip).ToArray());
		}

		/// <summary>
		/// The point of the ellipse bounded by rc at the angle (degrees clockwise from the x axis,
		/// as GDI+ measures arcs).
		/// </summary>
		private static PointF ArcPoint(RectangleF rc, double angle)
		{
			angle *= Math.PI / 180;
			return new PointF(rc.X + rc.Width / 2 * (1 + (float)Math.Cos(angle)), rc.Y + rc.Height / 2 * (1 + (float)Math.Sin(angle)));
		}

		/// <summary>
		/// Where the line from the centre of the ellipse bounded by rc towards pt meets the ellipse.
		/// </summary>
		private static PointF ArcPoint(RectangleF rc, PointF pt)
		{
			float cx = rc.X + rc.Width / 2, cy = rc.Y + rc.Height / 2;
			return ArcPoint(rc, Math.Atan2(rc.Width * (pt.Y - cy), rc.Height * (pt.X - cx)) * 180 / Math.PI);
		}
	}
}
