/*
 * Translates metafile records, delivered as callbacks by MetafileConverterBase, into drawing calls
 * on an ElbeLioDocument: text runs become paragraphs placed in text shapes, bitmaps become images,
 * and lines, rectangles, ellipses, arcs, polygons, Beziers and paths become document shapes filled
 * with a solid brush color and outlined with the current pen. Pen, brush, font, text alignment and
 * clip state come from base class fields, and the scale factors multiply the converter's own
 * values with the document's. GDI comments set the hyperlink that later text is wrapped in, or add
 * bookmarks. State carries from record to record: the path close flag, whether the previous text
 * run was justified, and the static line-clipping factors.
 */
using System;
using System.IO;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using C1.ElbeLio.Objects;
using C1.Util.Win;
using C1.Util;
using System.Collections.Generic;

namespace C1.ElbeLio
{
	internal class RtfMetafileConverter : MetafileConverterBase
	{
		ElbeLioDocument _document;
		bool _previousJustify;
        /// <summary>
        /// Local scale factors; XFactor and YFactor return these multiplied by the document's
        /// factors.
        /// </summary>
        float _xFactor = 1, _yFactor = 1;

		public RtfMetafileConverter( ElbeLioDocument document )
		{
			_xFactor = _yFactor = 1;
			_document = document;
			m_refDC = null;
		}

		internal ElbeLioDocument Document
		{
			get
			{
				return _document;
			}
			set
			{
				_document = value;
			}
		}

		protected override float XFactor
		{
			get 
			{
                return _xFactor * _document.XFactor;
			}
			set
			{
				_xFactor = value;
			}
		}

		protected override float YFactor
		{
			get 
			{
                return _yFactor * _document.YFactor;
			}
			set
			{
				_yFactor = value;
			}
		}

        /// <summary>
        /// Hands the record to the document's custom callback when one is set and returns its
        /// answer, otherwise false. After the callback the reader is rewound to position 0, so
        /// later reads of the record start from its beginning.
        /// </summary>
        protected override bool CustomCallback(BinaryReader br, System.Drawing.Imaging.EmfPlusRecordType recordType, int flags)
        {
            bool ret = false;
            if (_document._customCallback != null)
            {
                ret = _document._customCallback(_document, this, recordType, flags, br);
                if (br != null)
                    br.BaseStream.Position = 0;
            }
            return ret;
        }

		protected override void EmfSetFillMode(FillMode mode)
		{
			_document.SetFillMode( mode );
		}

		/// <summary>
		/// Set by a close-figure record and passed to EndPath and to the fill and stroke calls;
		/// reset only when a new path begins.
		/// </summary>
		bool _closeFigure;

		protected override void EmfPathCommand(System.Drawing.Imaging.EmfPlusRecordType recordType)
		{
			switch( recordType )
			{
				// Beginning a path clears the clip rectangle, which turns off clipping in
				// DrawLine, and starts the document path with the current pen and the brush color;
				// m_brush must be a SolidBrush here or the cast throws.
				case EmfPlusRecordType.EmfBeginPath:
					{
						_closeFigure = false;
						m_clipRect = RectangleF.Empty;
						_document.BeginPath( m_pen, ((SolidBrush)m_brush).Color );
					}
					break;
				case EmfPlusRecordType.EmfEndPath:
					{
						_document.EndPath( _closeFigure );
					}
					break;
				case EmfPlusRecordType.EmfCloseFigure:
					{
						_closeFigure = true;
					}
					break;
				// Fill, stroke and stroke-and-fill differ only in the fill and stroke flags passed
				// to the document.
				case EmfPlusRecordType.EmfFillPath:
					{
						_document.FillStroke( _closeFigure, true, false );
					}
					break;
				case EmfPlusRecordType.EmfStrokePath:
					{
						_document.FillStroke( _closeFigure, false , true);
					}
					break;
				case EmfPlusRecordType.EmfStrokeAndFillPath:
					{
						_document.FillStroke( _closeFigure, true, true );
					}
					break;
			}
		}

		/// <summary>
		/// "Link|target" or "%PDFLink|target" sets the hyperlink to the second field ("Link|a|b"
		/// gives "a", "Link|" gives an empty string). "Name|x" or "%PDFName|x" adds a bookmark
		/// named x and resets the hyperlink to null. Other comments are ignored.
		/// </summary>
		protected override void EmfGdiComment(RectangleF rc, string comment )
		{
			if( comment.StartsWith("Link|") || comment.StartsWith("%PDFLink|") )
			{
				string[] fields = comment.Split( '|' );
				_document.Hyperlink = fields.Length > 1 ? fields[1] : String.Empty;
			}
            else if (comment.StartsWith("Name|") || comment.StartsWith("%PDFName|"))
            {
                string[] fields = comment.Split('|');
                string name = fields.Length > 1 ? fields[1] : String.Empty;
                _document.AddBookmark(name);
                _document.Hyperlink = null;
            }
        }

        /// <summary>
        /// Places one text run as a text shape: picks a layout box and alignment, clips it, builds
        /// a paragraph (wrapped in a hyperlink when one is set), then uses the glyph advances to
        /// choose between wrapping, justifying or fitting the shape to the text, and finally sets
        /// the text flow for vertical fonts.
        /// </summary>
        protected override void EmfExtTextOut(PointF pt, RectangleF rc, RectangleF rcl, String text, int fOptions, int[] lpdx, PointF[] pscl)
        {
            StringAlignment aH = StringAlignment.Near;
            // Center is tested before right, so when both bits match, center wins.
            if( (m_textAlign & TA_CENTER) == TA_CENTER )
                aH = StringAlignment.Center;
            else if( (m_textAlign & TA_RIGHT) == TA_RIGHT )
                aH = StringAlignment.Far;

            bool clip = (fOptions & ETO_CLIPPED) != 0;
            bool baseLine = (m_textAlign & TA_BASELINE) != 0;

            StringFormat sf = new StringFormat();
            sf.Alignment = aH;

            RectangleF rcTxt;
            SizeF sz = ElbeLioDocument.MeasureString( text, (Font)m_metaFont );

            // Angles within 10 degrees of 90 or 270 count as vertical text; e.g. 85 gives |85 -
            // 90| = 5 < 10, so bottom-to-top.
            bool bottomToTop = m_metaFont.FontAngle != 0 && Math.Abs(m_metaFont.FontAngle - 90) < 10; //Text flow BottomToTop
            bool topToBottom = m_metaFont.FontAngle != 0 && Math.Abs(m_metaFont.FontAngle - 270) < 10; //Text flow TopToBottom

            // If the point lies in rc (1 unit tolerance), rc is the box; when taller than the font
            // size, the text top (or baseline point) picks vertical alignment: top 0, height 30,
            // size 10, pt.Y 25 gives y = 15, over 10 below the top and over 10 above the bottom,
            // so Center; in the last third Far; in the first third Near stays. Otherwise the box
            // starts at the point with the measured size, or for vertical text extends upward from
            // it with width and height swapped.
            if (RectangleF.Inflate(rc, 1, 1).Contains(pt))
            {
                rcTxt = rc;
                if (rcTxt.Height > m_metaFont.Font.Size)
                {
                    float y = baseLine ? pt.Y : pt.Y - m_metaFont.Font.Size;
                    if (y - rcTxt.Top > rcTxt.Height / 3)
                    {
                        if (rcTxt.Bottom - y > rcTxt.Height / 3)
                            sf.LineAlignment = StringAlignment.Center;
                        else
                            sf.LineAlignment = StringAlignment.Far;
                    }
                }
            }
            else if (bottomToTop || topToBottom)
                rcTxt = new RectangleF(pt.X, pt.Y - sz.Width, sz.Height, sz.Width);
            else
                rcTxt = new RectangleF(pt.X, pt.Y, sz.Width, sz.Height);
            // With clipping requested, an empty clip or one inside rc is replaced by rc; the box
            // is intersected with the clip and, if nothing remains, the run is dropped before any
            // font or color is set on the document.
            if (clip)
            {
                if (rcl.IsEmpty || rc.Contains(rcl))			// because of Win98 bug
                    rcl = rc;
                if (!rcl.IsEmpty)
                {
                    rcTxt = RectangleF.Intersect(rcTxt, rcl);
                    if (rcTxt == RectangleF.Empty)
                        return;
                }
            }
            _document.SetFont((Font)m_metaFont, false);
            _document.SetColor(m_textBrush.Color);

            float jus = 0;
            // For charset 1 fonts with CJK text, jus spreads twice the width difference against a
            // SimSun measurement over the characters: 100 versus 90 over 10 characters gives (10 *
            // 2) / 10 = 2.
            if ((m_metaFont.Font.GdiCharSet == 1) && (C1.ElbeLio.Objects.RtfString.IsCJK(text)))
            {
                SizeF szjus = ElbeLioDocument.MeasureString(text, new Font("SimSun", m_metaFont.Font.Size));
                jus = ((float)((sz.Width - szjus.Width) * 2)) / (float)(text.Length);
            }
            RtfParagraph paragraph = _document.GetParagraph(text, sf, jus);
            RtfObject obj = paragraph;
            // A non-empty hyperlink wraps the paragraph in a hyperlink object, which then becomes
            // the shape's content.
            if (_document.Hyperlink.Length > 0)
                obj = new RtfHyperlink(_document.Hyperlink) { paragraph };
            _document.AddTextShape(rcTxt, obj, false);

            float widthDest = rcTxt.Width;
            int black = 0;
            int space = 0;

            // lpdx holds one advance per character, indexed in step with text, so it must not be
            // longer than text; widthDest becomes their converted sum. A whitespace advance counts
            // as wide (black) when above factor * (non-space advance sum + smallest advance so
            // far) / (non-space count + 1); factor is 0.9 after a justified run and halved after
            // another space. E.g. advances 10, 10, then a space of 12 with factor 1: (20 + 10) / 3
            // = 10 < 12, so black becomes 1.
            if (lpdx != null)
            {
                int width = 0;
                int cnt = 0;
                int mn = Int32.MaxValue;
                char prev = (char)0;
                widthDest = 0;
                for (int i = 0; i < lpdx.Length; i++)
                {
                    int d1 = lpdx[i];
                    mn = Math.Min(d1, mn);
                    widthDest += ConvertSize(new SizeF(d1, 0)).Width;
                    if (Char.IsWhiteSpace(text[i]))
                    {
                        float factor = _previousJustify ? 0.9F : 1.0F;
                        factor *= Char.IsWhiteSpace(prev) ? 0.5F : 1;

                        if (d1 > factor * (width + mn) / (cnt + 1))
                            black++;
                        space++;
                    }
                    else
                    {
                        width += d1;
                        cnt++;
                    }
                    prev = text[i];
                }
            }

            // Estimated rendered width: 0.93 of the measured width, plus 0.07 for bold, 0.01 for
            // italic and 0.1 times the share of upper-case characters; bold "AB cd" (2 of 5 upper
            // case) gives 0.93 + 0.07 + 0.04 = 1.04.
            float coeff = 0.93f;
            if(m_metaFont.Font.Bold)
                coeff += 0.07f;
            if(m_metaFont.Font.Italic)
                coeff += 0.01f;
            int upperCase = 0, whiteSpace = 0;
            for (int i = 0;i<text.Length;i++)
            {
                if (Char.IsUpper(text, i))
                    upperCase++;
                if (Char.IsWhiteSpace(text, i))
                    whiteSpace++;
            }
            coeff += (float)upperCase/(float)text.Length*0.1F;
            float widthFit = coeff * sz.Width;
            // When clipped text's advances overrun the box by more than 0.3 and the estimate is
            // also wider than the box, the shape wraps instead of growing.
            if ((clip) && (widthDest > rcTxt.Width + 0.3f) && (widthFit > rcTxt.Width))     // 0.3 point is error
            {
                _document.CurrentShape.IsWrapText = true;						// prevent, wrap text
                _previousJustify = false;
            }
            else
            {
                // Justification needs the box (rounded to 2 decimals) wider than the summed
                // advances, wider than 94% of the estimate, and at least one wide space; without
                // lpdx black stays 0, so the run is never justified.
                widthFit *= 0.94F;
                double widthDest1 = Math.Round(rcTxt.Width, 2, MidpointRounding.AwayFromZero);
                double widthDest2 = Math.Round(widthDest, 2, MidpointRounding.AwayFromZero);
                if ((widthDest1 > widthDest2) && (rcTxt.Width > widthFit) && (black > 0))
                {
                    paragraph.Alignment = RtfHorizontalAlignment.Justify;
                    // Justified paragraphs get a trailing space and 32 dots whose fore color
                    // equals their back color, so they do not show; the shape then keeps its size
                    // and wraps.
                    RtfString str = new RtfString(" " + new String('.', 32));
                    str.ForeColor = str.BackColor;
                    paragraph.Add(str);
                    _document.CurrentShape.IsFitShapeToText = false;
                    _document.CurrentShape.IsWrapText = true;
                    _previousJustify = true;
                }
                else
                {
                    // Otherwise the document-wide fit-to-text setting applies and the next run is
                    // not treated as following a justified one.
                    _document.CurrentShape.IsFitShapeToText = _document.FitShapesToText;
                    _previousJustify = false;
                }
            }

            bool clipped = paragraph.Clipped;

            // Vertical text sets the shape's flow direction and always turns off fit-to-text,
            // overriding the choice made above.
            if (bottomToTop)
            {
                _document.CurrentShape.TextFlow = RtfTextFlow.BottomToTop;
                _document.CurrentShape.IsFitShapeToText = false;
            }
            else if (topToBottom)
            {
                _document.CurrentShape.TextFlow = RtfTextFlow.TopToBottom;
                _document.CurrentShape.IsFitShapeToText = false;
            }
		}

        /// <summary>
        /// Turns a stretch-DIB record into an image. The reader's stream must be a MemoryStream
        /// whose bytes hold header and pixels at offsets 8 larger than their positions, as in
        /// RtfDib. Records failing the bounds check are skipped. Valid DIBs are decoded by
        /// RtfDib.GetImage; others are rendered with Win32.StretchDIBits into a bitmap of the
        /// header's size and, at 4 or 8 bits, repainted from the color table. Negative rectangle
        /// sizes are normalized into flips before the image is drawn with the clip rectangle.
        /// </summary>
        protected override void EmfStretchDIBBits(BinaryReader br, IntPtr data, RectangleF rcImage, RectangleF rcClip, int dwRop, Int32 offBmiSrc, int cbBmiSrc, Int32 offBitsSrc, int cbBitsSrc)
        {
            bool FlipXorPixels = false;
            bool FlipYorPixels = false;

            byte[] samples = ((MemoryStream)br.BaseStream).ToArray();

            Bitmap bitmap;
            // Constructing RtfDib already seeks the reader and parses the header, which the bounds
            // check below reads.
            RtfDib rtfDib = new RtfDib( br, samples, offBmiSrc, cbBmiSrc, offBitsSrc, cbBitsSrc );
            if (!IsDibInBounds(rtfDib._bmi, samples, offBmiSrc - 8, cbBmiSrc, offBitsSrc - 8, cbBitsSrc))
                return;
            if (!rtfDib.IsValid)
            {
                RtfDib.BitmapInfo bmi = rtfDib._bmi;
                int bmiWidth = bmi.biWidth;
                int bmiHight = bmi.biHeight;
				
                //Draw Without Source Bitmap
                if(bmi.biBitCount == 1 && (dwRop == SRCAND || dwRop == SRCPAINT))
                    return;

                // A negative height moves the top up by the height and sets FlipXorPixels; a
                // negative width moves the left edge and sets FlipYorPixels; both flags are
                // applied at the end.
                int cropLeft = 0, cropRight = 0, cropTop = 0, cropBottom = 0;
                if (rcImage.Height < 0)
                {
                    rcImage = new RectangleF(rcImage.Left, rcImage.Top + rcImage.Height, rcImage.Width, -rcImage.Height);
                    FlipXorPixels = true;
                }
                if (rcImage.Width < 0)
                {
                    rcImage = new RectangleF(rcImage.Left + rcImage.Width, rcImage.Top, -rcImage.Width, rcImage.Height);
                    FlipYorPixels = true;
                }
                // Crops are computed only when a non-empty clip differs from the image and does
                // not contain it, as clip overhangs converted to source pixels: an image 200 units
                // wide from a 100-pixel DIB gives xFactor 2, so a clip starting 20 units in gives
                // cropLeft 10. Right and bottom subtract half a unit first, and each side is
                // cropped only when the image edge there lies at a positive coordinate.
                if (!rcClip.IsEmpty && rcClip != rcImage && RectangleF.Union(rcClip, rcImage) != rcClip)
                {
                    float xFactor = rcImage.Width / bmiWidth;
                    float yFactor = rcImage.Height / bmiHight;
                    RectangleF rcCrop = RectangleF.Intersect(rcClip, rcImage);
                    if (rcCrop.Left > rcImage.Left && rcImage.Left > 0)
                        cropLeft = (int)((rcCrop.Left - rcImage.Left) / xFactor);
                    if (rcCrop.Right < rcImage.Right - 0.5f && rcImage.Right > 0)
                        cropRight = (int)((rcImage.Right - rcCrop.Right - .5f) / xFactor);
                    if (rcCrop.Top > rcImage.Top && rcImage.Top > 0)
                        cropTop = (int)((rcCrop.Top - rcImage.Top) / yFactor);
                    if (rcCrop.Bottom < rcImage.Bottom - 0.5f && rcImage.Bottom > 0)
                        cropBottom = (int)((rcImage.Bottom - rcCrop.Bottom - .5f) / yFactor);
                }
                // The target bitmap always has the full header size, with the cropped source drawn
                // at its top-left corner; the pointer arguments address the pixels and header
                // inside the memory data points to, at the same 8-adjusted offsets.
                bitmap = new Bitmap(bmiWidth, bmiHight);
                Graphics gfx = Graphics.FromImage(bitmap);
                try
                {
                    IntPtr hdc = gfx.GetHdc();
                    C1.Util.Win.Win32.SetStretchBltMode(hdc, m_stretchBltMode);
                    C1.Util.Win.Win32.StretchDIBits(hdc, 0, 0, bmiWidth - cropRight - cropLeft, bmiHight - cropBottom - cropTop, cropLeft, cropTop + cropBottom + cropTop, bmiWidth - cropRight - cropLeft, bmiHight - cropBottom - cropTop,
                        new IntPtr(data.ToInt64() + offBitsSrc - 8), new IntPtr(data.ToInt64() + offBmiSrc - 8), 0, dwRop);
                    gfx.ReleaseHdc(hdc);
                }
                finally
                {
                    gfx.Dispose();
                }
                // Rows are read bottom-up (source row height - y - 1) with the recomputed padded
                // stride. At 4 bits even x takes the high nibble and odd x the low one, so byte
                // 0x3A gives index 3 at x = 0 and 10 at x = 1. Entries equal to 0xFFFFFF, all
                // three channels 255, are skipped and keep what StretchDIBits drew; others are
                // written with red from bits 16-23, green from 8-15 and blue from 0-7.
                if (bmi.bmiColors.Length > 0 && (bmi.biBitCount == 4 || bmi.biBitCount == 8))
                {
                    bool is4bits = bmi.biBitCount == 4;
                    int height = Math.Abs(bmi.biHeight);
                    int rowBytes = bmi.biSizeImage / height;

                    for (int y = cropTop; y < height - cropBottom; y++)
                    {
                        for (int x = cropLeft; x < bmi.biWidth - cropRight; x++)
                        {
                            int rowOffset = (height - y - 1) * rowBytes;
                            int columnOffset = is4bits ? x / 2 : x;
                            int dataOffset = rowOffset + columnOffset;

                            byte val = samples[offBitsSrc - 8 + dataOffset];
                            if (is4bits)
                            {
                                if ((x % 2) == 0)
                                    val = (byte)((val >> 4) & 0x0F);
                                else
                                    val &= 0x0F;
                            }

                            int c = bmi.bmiColors[(int)val];
                            if (c != 0xFFFFFF)
                            {
                                Color color = Color.FromArgb((byte)((c >> 16) & 0xFF), (byte)((c >> 8) & 0xFF), (byte)(c & 0xFF));
                                bitmap.SetPixel(x - cropLeft, y - cropTop, color);
                            }
                        }
                    }
                }
            }
            else
            {
                // The decoded DIB gets the same rectangle normalization, without any cropping.
                bitmap = (Bitmap) rtfDib.GetImage();
                if (rcImage.Height < 0)
                {
                    rcImage = new RectangleF(rcImage.Left, rcImage.Top + rcImage.Height, rcImage.Width, -rcImage.Height);
                    FlipXorPixels = true;
                }
                if (rcImage.Width < 0)
                {
                    rcImage = new RectangleF(rcImage.Left + rcImage.Width, rcImage.Top, -rcImage.Width, rcImage.Height);
                    FlipYorPixels = true;
                }
            }
            // FlipYorPixels, set for a negative width, mirrors horizontally; FlipXorPixels, set
            // for a negative height, mirrors vertically.
            if (FlipYorPixels)
                bitmap.RotateFlip(RotateFlipType.RotateNoneFlipX);
            if (FlipXorPixels)
                bitmap.RotateFlip(RotateFlipType.RotateNoneFlipY);

            _document.DrawImage(bitmap, rcImage, rcClip);
        }

        /// <summary>
        /// Checks that header and pixel ranges lie inside samples before any pixel data is used;
        /// range tests are written as offset &gt; length - size so the sum cannot overflow. The
        /// header must be at least 40 bytes and fit in cbBmi with its color table of biClrUsed
        /// entries, or 2^bits at 8 bits or less: 8 bits with biClrUsed 0 needs 40 + 256 * 4 = 1064
        /// bytes.
        /// </summary>
        private static bool IsDibInBounds(RtfDib.BitmapInfo bmi, byte[] samples, int offBmi, int cbBmi, int offBits, int cbBits)
        {
            int length = samples.Length;
            if (offBmi < 0 || cbBmi < 40 || offBmi > length - cbBmi)
                return false;
            if (offBits < 0 || cbBits < 0 || offBits > length - cbBits)
                return false;
            if (bmi.biSize < 40 || bmi.biSize > cbBmi || bmi.biWidth <= 0 || bmi.biHeight == 0 || bmi.biBitCount <= 0 || bmi.biClrUsed < 0)
                return false;
            long colors = bmi.biClrUsed > 0 ? bmi.biClrUsed : (bmi.biBitCount <= 8 ? 1L << bmi.biBitCount : 0);
            if (bmi.biSize + colors * 4 > cbBmi)
                return false;
            // Row bits are computed in long and rejected above int.MaxValue. For compression 0 or
            // 3 the required bytes are stride times rows; for other compressions the biSizeImage
            // in the raw header bytes is read, because BitmapInfo has already replaced its own
            // copy with a computed size.
            long bits = (long)bmi.biBitCount * bmi.biWidth + 31;
            if (bits > int.MaxValue)
                return false;
            long needed;
            if (bmi.biCompression == (int)BitmapCompressionMode.BI_RGB || bmi.biCompression == 3)
                needed = bits / 32 * 4 * Math.Abs((long)bmi.biHeight);
            else
                needed = BitConverter.ToInt32(samples, offBmi + 20);
            return needed >= 0 && needed <= cbBits;
        }

		/// <summary>
		/// Only solid brushes fill; other brush types draw nothing here.
		/// </summary>
		protected override void EmfFillRectangle(RectangleF rc)
		{
			if( m_brush is SolidBrush )
				_document.FillRectangle( ((SolidBrush)m_brush).Color, rc );
		}

        protected override void EmfDrawLine(PointF pt1, PointF pt2)
        {
            DrawLine(pt1, pt2);
        }

        /// <summary>
        /// The shapes below share one pattern: fill with the brush color when the brush is a
        /// SolidBrush, then outline with the current pen.
        /// </summary>
        protected override void EmfDrawRectangle(RectangleF rc)
        {
            if (m_brush is SolidBrush)
                _document.FillRectangle(((SolidBrush)m_brush).Color, rc);
            _document.DrawRectangle(m_pen, rc);
        }

        protected override void EmfDrawEllipse(RectangleF rc)
        {
            if (m_brush is SolidBrush)
                _document.FillEllipse(((SolidBrush)m_brush).Color, rc);
            _document.DrawEllipse(m_pen, rc);
        }

        protected override void EmfDrawRoundRectangle(RectangleF rc, SizeF corner)
        {
            if (m_brush is SolidBrush)
                _document.FillRectangle(((SolidBrush)m_brush).Color, rc, corner);
            _document.DrawRectangle(m_pen, rc, corner);
        }

        protected override void EmfPieArc(RectangleF rc, float startAngle, float sweepAngle, bool pie, bool fill)
        {
        }

        /// <summary>
        /// Converts start and end points into angles around the ellipse center, scaling x by the
        /// vertical-to-horizontal radius ratio. For rc (0, 0, 200, 100): center (100, 50), ratio
        /// 0.5; start (200, 50) gives 0 degrees, end (100, 0) gives atan2(-50, 0) = -90 degrees.
        /// </summary>
        protected override void EmfPieArc(RectangleF rc, PointF ptlStart, PointF ptlEnd, bool pie, bool fill)
        {
            float hRadii = rc.Width / 2;
            float vRadii = rc.Height / 2;
            float x = rc.X + hRadii;
            float y = rc.Y + vRadii;
            float r2 = vRadii > 0 ? vRadii / hRadii : 1;
            float sa = (float)Math.Atan2(ptlStart.Y - y, r2 * (ptlStart.X - x));
            float ea = (float)Math.Atan2(ptlEnd.Y - y, r2 * (ptlEnd.X - x));

            // rounding avoids visible mosaic in some cases
            sa = (float)Math.Round(sa * 180 / Math.PI, 2);
            ea = (float)Math.Round(ea * 180 / Math.PI, 2);

            // The end angle moves by whole turns depending on m_clockWiseArcs: clockwise makes ea
            // <= sa, a negative sweep; otherwise ea >= sa. In the example, counter-clockwise turns
            // -90 into 270, a sweep of 270.
            if (m_clockWiseArcs)
            {
                while (ea > sa) ea -= 360;
            }
            else
            {
                while (ea < sa) ea += 360;
            }
            if (pie)
            {
                if (fill && m_brush is SolidBrush)
                    _document.FillPie(((SolidBrush)m_brush).Color, rc, sa, ea - sa);
                _document.DrawPie(m_pen, rc, sa, ea - sa);
            }
            else
            {
                _document.DrawArc(m_pen, rc, sa, ea - sa);
            }
        }

        /// <summary>
        /// A closed four-point polygon whose diagonals span the same box is drawn as a rectangle;
        /// an open two-point polygon goes through DrawLine and thus the clip rectangle; any other
        /// open polygon becomes a polyline.
        /// </summary>
        protected override void EmfPolygon(PointF[] points, bool close)
        {
            if (close)
            {
                RectangleF rc;
                if (IsRectangle(points, out rc))
                {
                    if (m_brush is SolidBrush)
                        _document.FillRectangle(((SolidBrush)m_brush).Color, rc);
                    _document.DrawRectangle(m_pen, rc);
                }
                else
                {
                    if (m_brush is SolidBrush)
                        _document.FillPolygon(((SolidBrush)m_brush).Color, points);
                    _document.DrawPolygon(m_pen, points);
                }
            }
            else if (points.Length == 2)
                DrawLine(points[0], points[1]);
            else
                _document.DrawPolyline(m_pen, points);
        }

        /// <summary>
        /// Compares the boxes spanned by points 0 and 2 and by points 1 and 3, which must be equal
        /// and non-empty. For (0,0), (10,0), (10,5), (0,5) both boxes are (0, 0, 10, 5), so rc
        /// becomes that box.
        /// </summary>
        private bool IsRectangle(PointF[] pts, out RectangleF rc)
        {
            rc = RectangleF.Empty;
            if (pts.Length != 4)
                return false;
            RectangleF extRc = new RectangleF(Math.Min(pts[0].X, pts[2].X), Math.Min(pts[0].Y, pts[2].Y), Math.Abs(pts[0].X - pts[2].X), Math.Abs(pts[0].Y - pts[2].Y));
            RectangleF intRc = new RectangleF(Math.Min(pts[1].X, pts[3].X), Math.Min(pts[1].Y, pts[3].Y), Math.Abs(pts[1].X - pts[3].X), Math.Abs(pts[1].Y - pts[3].Y));
            if (extRc.IsEmpty || !extRc.Equals(intRc))
                return false;
            rc = extRc;
            return true;
        }

        private RectangleF GetBounds(PointF[] pts)
        {
            float minX = float.MaxValue;
            float minY = float.MaxValue;
            float maxX = float.MinValue;
            float maxY = float.MinValue;
            for (int j = 0; j < pts.Length; j++)
            {
                if (minX > pts[j].X)
                    minX = pts[j].X;
                if (maxX < pts[j].X)
                    maxX = pts[j].X;
                if (minY > pts[j].Y)
                    minY = pts[j].Y;
                if (maxY < pts[j].Y)
                    maxY = pts[j].Y;
            }
            return new RectangleF(minX, minY, maxX - minX, maxY - minY);
        }

        /// <summary>
        /// A closed polygon whose bounds lie inside another's bounds is a hole: skipped in the
        /// first pass, then drawn afterwards filled with the background brush color and outlined,
        /// on top of the fill beneath it. Two polygons with equal bounds contain each other and
        /// both become holes. Open polygons are drawn as in EmfPolygon and never become holes.
        /// </summary>
        protected override void EmfPolyPolygon(PointF[][] points, bool close)
        {
            RectangleF rc;
            List<PointF[]> holes = new List<PointF[]>();
            for (int i = 0; i < points.GetLength(0); i++)
            {
                if (close)
                {
                    bool isHole = false;
                    rc = GetBounds(points[i]);
                    for (int j = 0; j < points.GetLength(0); j++)
                    {
                        if (j != i && GetBounds(points[j]).Contains(rc))
                        {
                            holes.Add(points[i]);
                            isHole = true;
                            break;
                        }
                    }
                    if (isHole)
                        continue;
                    // Rectangular polygons that are not holes are filled as polygons but outlined
                    // as rectangles.
                    if (IsRectangle(points[i], out rc))
                    {
                        if (m_brush is SolidBrush)
                            _document.FillPolygon(((SolidBrush)m_brush).Color, points[i]);
                        _document.DrawRectangle(m_pen, rc);
                    }
                    else
                    {
                        if (m_brush is SolidBrush)
                            _document.FillPolygon(((SolidBrush)m_brush).Color, points[i]);
                        _document.DrawPolygon(m_pen, points[i]);
                    }
                }
                else if (points[i].Length == 2)
                    DrawLine(points[i][0], points[i][1]);
                else
                    _document.DrawPolyline(m_pen, points[i]);
            }
            for (int i = 0; i < holes.Count; i++)
            {
                PointF[] pts = holes[i];
                if (IsRectangle(pts, out rc))
                {
                    _document.FillRectangle(m_bkBrush.Color, rc);
                    _document.DrawRectangle(m_pen, rc);
                }
                else
                {
                    _document.FillPolygon(m_bkBrush.Color, pts);
                    _document.DrawPolygon(m_pen, pts);
                }
            }
        }

        /// <summary>
        /// A Bezier run whose last point equals its first is treated as closed and filled as well
        /// as outlined.
        /// </summary>
        protected override void EmfPolyBezier(PointF[] points)
        {
            if (points[0].X == points[points.Length - 1].X && points[0].Y == points[points.Length - 1].Y)			// close
            {
                if (m_brush is SolidBrush)
                    _document.FillBeziers(((SolidBrush)m_brush).Color, points);
                _document.DrawBeziers(m_pen, points);
            }
            else
            {
                _document.DrawBeziers(m_pen, points);
            }
        }
   
        /// <summary>
        /// The winding flag given to FillPath follows the path's fill mode; the outline is closed
        /// when close is set.
        /// </summary>
        protected override void EmfPath(GraphicsPath path, bool close)
        {
            if (m_brush is SolidBrush)
                _document.FillPath(((SolidBrush)m_brush).Color, path.PathPoints, path.PathTypes, path.FillMode == FillMode.Winding);
            _document.DrawPath(m_pen, path.PathPoints, path.PathTypes, close);
        }

		protected override void EmfDrawImage(RectangleF rc, Image img, GraphicsUnit unit)
		{
		}

        protected override void EmfDrawString(string text, Font font, Brush brush, RectangleF rc, StringFormat sf, float widthCoeff)
        {
        }

        void DrawLine( PointF pt1, PointF pt2 )
        {
            DrawLine(pt1.X, pt1.Y, pt2.X, pt2.Y);
        }

        /// <summary>
        /// Clips the segment to m_clipRect with Liang-Barsky parameters: Factor1 and Factor2 bound
        /// the visible part as fractions from start to end, narrowed by each edge in turn. A
        /// segment rejected by any edge is not drawn; with an empty clip rectangle it is drawn
        /// unchanged. E.g. clip x 0..10, segment x -5..15 at a y inside: the left edge gives t =
        /// 0.25, the right t = 0.75, so the drawn part runs from x 0 to x 10.
        /// </summary>
        void DrawLine(float x1, float y1, float x2, float y2)
        {
            bool wasClipping = true;
            if( !m_clipRect.IsEmpty )
            {
                wasClipping = false;
                Factor1 = 0;
                Factor2 = 1;
                float p, q;
                float dx = x2 - x1, dy = y2 - y1;
                p = dx; q = x1 - m_clipRect.Left;
                if( IsLineAccept( -p, q ) )
                {
                    q = m_clipRect.Right - x1;
                    if( IsLineAccept( p, q ) )
                    {
                        p = dy; q = y1 - m_clipRect.Top;
                        if( IsLineAccept( -p, q ) )
                        {
                            q = m_clipRect.Bottom - y1;
                            if( IsLineAccept( p, q ) )
                            {
                                // Factor2 is applied first because the new end point still needs
                                // the original x1 and y1.
                                if( Factor2 < 1 )
                                {
                                    x2 = x1 + Factor2 * dx;
                                    y2 = y1 + Factor2 * dy;
                                }
                                if( Factor1 > 0 )
                                {
                                    x1 = x1 + Factor1 * dx;
                                    y1 = y1 + Factor1 * dy;
                                }
                                wasClipping = true;
                            }
                        }
                    }
                }
            }
            if( wasClipping)
                _document.DrawLine( m_pen, x1, y1, x2, y2 );
        }

        /// <summary>
        /// Static, so shared by every converter instance; DrawLine resets them to 0 and 1 before
        /// each clip.
        /// </summary>
        static float Factor1, Factor2;

        /// <summary>
        /// One edge test: p is the signed direction across the edge and q the start point's
        /// distance inside it. p = 0 means parallel, rejected only when the start is outside. For p
        /// &lt; 0 the line enters at t = q / p, raising Factor1; for p &gt; 0 it leaves there,
        /// lowering Factor2. The test fails once Factor1 would exceed Factor2.
        /// </summary>
        static bool IsLineAccept( float p, float q )
        {
            bool result = true;
            float t;
            if( p == 0 )
            {
                if( q < 0 )
                    result = false;
            }
            else
            {
                t = q / p;
                if( p < 0 )
                {
                    if( t > Factor2 )
                        result = false;
                    else if( t > Factor1 )
                        Factor1 = t;
                }
                else /* p > 0 */
                {
                    if( t < Factor1 )
                        result = false;
                    else if( t < Factor2 )
                        Factor2 = t;
                }
            }
            return result;
        }
	}
}
