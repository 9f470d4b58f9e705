using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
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
		/// except those that follow an EMF+ GetDC record.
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
						m_clipRegion.Reset();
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
	}
}
