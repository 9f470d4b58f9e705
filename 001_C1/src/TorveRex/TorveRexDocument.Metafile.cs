using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Text;
using C1.Util;

namespace C1.TorveRex
{
	/// <summary>
	/// Metafiles drawn into the document through PdfMetafileConverter.
	/// </summary>
	internal partial class TorveRexDocument
	{
		/// <summary>
		/// Called for the records of a metafile being drawn; returns true when it handled the record.
		/// </summary>
		internal delegate bool MetafileCallback(TorveRexDocument doc, PdfMetafileConverter meta, EmfPlusRecordType recordType, int flags, BinaryReader br);

		internal MetafileCallback CustomCallback;
		// reference DC the converter measures with; null lets it make its own
		internal ReferenceDC _refDC;

		/// <summary>
		/// Draws the metafile scaled into rc, clipped to clip. unit is the unit the metafile's
		/// records count in (Pixel: device pixels at the metafile's resolution). The EMF+ records
		/// are read when parseEmfPlus and ParseEmfPlus both say so; else the metafile is drawn
		/// from an EMF-only copy.
		/// </summary>
		internal void DrawMetafile(Metafile meta, RectangleF rc, RectangleF clip, bool parseEmfPlus, GraphicsUnit unit)
		{
			MetafileHeader header = meta.GetMetafileHeader();
			float dpiX = header.DpiX > 0 ? header.DpiX : 96f, dpiY = header.DpiY > 0 ? header.DpiY : 96f;
			SizeF natural = new SizeF(header.Bounds.Width * 72f / dpiX, header.Bounds.Height * 72f / dpiY);
			PdfMetafileConverter converter = new PdfMetafileConverter(this);
			converter._xFactor = natural.Width > 0 ? rc.Width / natural.Width : 1f;
			converter._yFactor = natural.Height > 0 ? rc.Height / natural.Height : 1f;
			float dx = rc.X - header.Bounds.X * 72f / dpiX * converter._xFactor;
			float dy = rc.Y - header.Bounds.Y * 72f / dpiY * converter._yFactor;

			FillStrokeInternal(false, false, false, _fillMode, false);
			Write("q\r\n");
			if (!clip.IsEmpty)
			{
				RectangleF c = ConvertCoordinates(clip);
				Write("{0} {1} {2} {3} re W n\r\n", FmtDouble(c.X), FmtDouble(c.Y), FmtDouble(c.Width), FmtDouble(c.Height));
			}
			float[] xform = null;
			if (dx != 0 || dy != 0)
			{
				Write("1 0 0 1 {0} {1} cm\r\n", FmtDouble(dx), FmtDouble(-dy));
				xform = new float[] { 1f, 1f, dx, -dy };
			}
			try
			{
				converter.Render(meta, false, xform, parseEmfPlus && ParseEmfPlus);
			}
			catch (Exception e) when (e is NotImplementedException || e is EntryPointNotFoundException || e is DllNotFoundException)
			{
				// the platform can't play metafiles (no GDI, no EnumerateMetafile): the area stays empty
			}
			finally
			{
				FillStrokeInternal(false, false, false, _fillMode, false);
				if (_stopPathClip)
				{
					Write("Q EMC\r\n");
					_stopPathClip = false;
				}
				Write("Q\r\n");
			}
		}

		/// <summary>
		/// The characters of the glyph indices that a glyph-index text record holds.
		/// </summary>
		internal string GetTextForGlyphs(string glyphs, Font font, int[] lpdx)
		{
			FontSubSet fss = FontSubSet.GetFontSubSet(font);
			if (fss.IsInvalid)
				return glyphs;
			StringBuilder sb = new StringBuilder(glyphs.Length);
			foreach (char glyph in glyphs)
			{
				char ch = fss.GetCharForGlyph(glyph);
				sb.Append(ch == 0 ? ' ' : ch);
			}
			return sb.ToString();
		}
	}
}
