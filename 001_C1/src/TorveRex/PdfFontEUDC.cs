using System;
using System.Drawing;
using System.Text;
using C1.Util.Win;
using C1.Util;

namespace C1.TorveRex
{
	//--------------------------------------------------------------
	//important note:
	//EUDC trailing character arranging rule
	//  1. don't have cr,lf and consecutive 26 next letter
	//  2. don't have chien 2 hoi sign and consecutive 26 next letter
	//
	//implementation:
	//  1. create instance of  PdfFontEUDC class with font specifying
	//  2. check it it be used
	//  3. depend of item 1 and item 2 results either draw string character
	//     by character with EUDC using PdfDocument.WriteText() method or
	//     by one whole string using PdfCanvas.DrawString() method

	// because WriteText() is very slower then DrawString()
	// but for extra EUDC characters any way writetext is used 
	// its mixture using two mehtod in one string drawing is 
	// undesiarable because every WriteText() items are write char by char
	// mixture methods can lead to contents bounds that can spoil of draw look
    internal class PdfFontEUDC : PdfFont
    {
		//--------------------------------------------------------------
		// ** constructor
        internal PdfFontEUDC(Font font, string flnm)
            : base(string.Empty, false, null)
        {
            // The face name is built from Font, so Font has to be set before GetBaseFontName runs.
            this.Font = font;
            this.FaceName = GetBaseFontName();

            // Tells GetOutlineTextMetrics how large the buffer behind _tm is; the call fills the
            // structure up to this size.
            _tm.otmSize = 212;

            using (Bitmap bmp = new Bitmap(1, 1))
            {
                using (Graphics g = Graphics.FromImage(bmp))
                {
                    // The point size makes the font's em come out as 1000 device units at the
                    // screen DPI (72000 / 96 = 750pt at 96 DPI), so metrics read back in PDF's
                    // thousandths-of-an-em scale.
                    float scale = 72000f / g.DpiX;
                    Font scaledFont = new System.Drawing.Font(font.Name, scale, font.Style, GraphicsUnit.Point, font.GdiCharSet, font.GdiVerticalFont);
					// Re(5680572017)memory corruption for Japanese EUDC fonts under WIndows 7 &x96 in 64bit OS
					if (scaledFont.Name != font.Name)
					{
					  // something is wrong with font name, using simple clone of original one
					  scaledFont = (Font)font.Clone();
					}
                    // The DC stays held from here until ReleaseHdc below; the Graphics object must
                    // not be drawn on in between.
                    IntPtr hdc = g.GetHdc();
                    IntPtr hFont = PdfFont.CreateFontHandle(scaledFont);
                    IntPtr hTemp = Win32.SelectObject(hdc, hFont);

                    // get overall font information
                    if (Win32.GetOutlineTextMetrics(hdc, _tm.otmSize, ref _tm) != 0)
                    {
                        // get character widths
                        Win32.TEXTMETRIC text = _tm.otmTextMetrics;
                        // Widths are only read for single-byte codes, so the last char is capped
                        // at 0xFF and the array holds at most 256 entries.
                        text.tmLastChar = (char)Math.Min(0xFF, (int)text.tmLastChar);
                        int[] widths = new int[Math.Max(0, text.tmLastChar - text.tmFirstChar + 1)];
                        if (widths.Length > 0 && Environment.OSVersion.Platform >= PlatformID.Win32NT)
                        {
                            Win32.GetCharWidth32(hdc, text.tmFirstChar, text.tmLastChar, widths);
                        }
                        else
                        {
                            // This per-character extent loop only runs where the platform is not
                            // NT-based and GetCharWidth32 is not used.
                            Size sz = Size.Empty;
                            for (int i = 0; i < widths.Length; i++)
                            {
                                string str = ((char)(text.tmFirstChar + i)).ToString();
                                Win32.GetTextExtentPoint32(hdc, str, 1, ref sz);
                                widths[i] = sz.Width;
                            }
                        }
                        this.SetCharWidths(widths);
                    }

                    // embed truetype fonts unless they are non-embeddable
                    if (_tm.otmfsType != 0x0002 && (_tm.otmfsType & 0x0200) == 0)
                    {
                        // _embedded stays true even when the subset is dropped below, so callers
                        // must check _fss for null, not just _embedded.
                        _fss = RawFontSubSet.GetFontSubSet(flnm);
                        _embedded = true;
                        if (_fss.IsInvalid || !_fss.CanEmbed)
                        {
                            _fss = null;
                        }
                    }

                    // clean up
                    Win32.SelectObject(hdc, hTemp);
                    // The old font is selected back before ReleaseHdc and DeleteObject, because a
                    // font still selected into a DC must not be deleted.
                    g.ReleaseHdc(hdc);
					scaledFont.Dispose();
                    Win32.DeleteObject(hFont);
                }
            }
        }

		//--------------------------------------------------------------
		// ** overridable methods
        // check comments in PdfFont overriding method
        internal override string GetBaseFontName()
        {
            // Gives a PDF name such as "/Name-EUDC,Bold", with the face name passed through
            // EncodeDBCS so double-byte names stay valid in a name token.
            StringBuilder sb = new StringBuilder("/");
            sb.Append(PdfFont.EncodeDBCS(this.Font.Name));
            sb.Append("-EUDC");
            if (this.Font.Bold && this.Font.Italic) sb.Append(",BoldItalic");
            else if (this.Font.Bold) sb.Append(",Bold");
            else if (this.Font.Italic) sb.Append(",Italic");
            return sb.ToString();
        }
    }
}
