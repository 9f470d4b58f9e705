using System;
using System.Drawing;
using System.Windows.Forms;
using C1.Util;
using C1.Util.Win;

namespace C1.Win.FenleVel
{
    internal partial class EmfPageMap
    {
        // ETO_GLYPH_INDEX: the record holds glyph indices, not characters
        private const uint c_etoGlyphIndex = 0x10;
        // ETO_PDY: the record holds an x and a y advance for each character
        private const uint c_etoPdy = 0x2000;
        // the EMR header (type and size) that precedes the record data; string and dx offsets
        // count from the start of the record
        private const int c_emrHeaderSize = 8;

        /// <summary>
        /// Adds a string element for a text record: its bounds (or, where the record has none, as
        /// GDI+ writes it, the place of its reference point and font) and the boundaries of its
        /// characters (from the record's character advances, fitted to the bounds, or spread
        /// evenly when the record has none). Glyph indices (GDI+ text) are read back as characters
        /// through the selected font.
        /// </summary>
        private unsafe void EmfExtTextOutW(IntPtr data, int dataSize)
        {
            Win32.EMREXTTEXTOUTW* record = (Win32.EMREXTTEXTOUTW*)data.ToPointer();
            int nChars = (int)record->emrtext.nChars;
            if (nChars == 0)
                return;

            byte* recordStart = (byte*)data.ToPointer() - c_emrHeaderSize;
            string text = new string((char*)(recordStart + record->emrtext.offString), 0, nChars);
            if ((record->emrtext.fOptions & c_etoGlyphIndex) != 0)
            {
                text = GetTextForGlyphs(text);
                if (text == null)
                    return;
            }

            int* dx = record->emrtext.offDx != 0 ? (int*)(recordStart + record->emrtext.offDx) : null;
            int step = (record->emrtext.fOptions & c_etoPdy) != 0 ? 2 : 1;
            long total = 0;
            for (int i = 0; dx != null && i < nChars; i++)
                total += dx[i * step];
            Rectangle rect = record->rclBounds.ToRectangle();
            if (rect.Width <= 0 || rect.Height <= 0)
            {
                if (_selectedFont == null)
                    return;
                rect = GetTextRect(record->emrtext.ptlReference, text, total);
            }

            int[] charmap = new int[nChars + 1];
            long sum = 0;
            for (int i = 0; i < nChars; i++)
            {
                sum += dx != null ? dx[i * step] : 0;
                charmap[i + 1] = total > 0 ? (int)Math.Round((double)sum * rect.Width / total) : rect.Width * (i + 1) / nChars;
            }
            _map.Add(new EmfPageMapElem(_currentEmfRecordIdx, MapItemFlags.String, rect, text, charmap));
        }

        /// <summary>
        /// The place of a text record that has no bounds: its reference point aligned by the text
        /// alignment, the width of its advances (or of the text measured in the selected font),
        /// the cell height of the selected font (a negative LOGFONT height is the character
        /// height, a positive one the cell height); scaled from the metafile's logical units (its
        /// reference dpi) to the map's units (the dpi of the graphics that enumerates).
        /// </summary>
        private unsafe Rectangle GetTextRect(Win32.POINT pt, string text, float width)
        {
            Win32.LOGFONT_UNMANAGED lf = (Win32.LOGFONT_UNMANAGED)_selectedFont;
            FontStyle style = (lf.lfWeight >= 700 ? FontStyle.Bold : FontStyle.Regular) | (lf.lfItalic != 0 ? FontStyle.Italic : FontStyle.Regular);
            using (Font font = new Font(FaceName(lf), Math.Abs(lf.lfHeight), style, GraphicsUnit.Pixel))
            {
                float em = font.FontFamily.GetEmHeight(style), ascent = font.FontFamily.GetCellAscent(style);
                float cell = ascent + font.FontFamily.GetCellDescent(style);
                // pixels per font design unit
                float k = lf.lfHeight < 0 ? -lf.lfHeight / em : lf.lfHeight / cell;
                if (width == 0)
                    width = TextRenderer.MeasureText(text, font, Size.Empty, TextFormatFlags.NoPadding).Width * k * em / font.Size;
                // TA_CENTER (6) holds TA_RIGHT (2), TA_BASELINE (24) holds TA_BOTTOM (8)
                float left = pt.x - ((_textAlign & 6) == 6 ? width / 2 : (_textAlign & 2) != 0 ? width : 0);
                float top = pt.y - ((_textAlign & 24) == 24 ? k * ascent : (_textAlign & 8) != 0 ? k * cell : 0);
                float qx = _enumGraphicsDpiX / _metafileDpiX, qy = _enumGraphicsDpiY / _metafileDpiY;
                return Rectangle.Round(new RectangleF(left * qx, top * qy, width * qx, k * cell * qy));
            }
        }

        /// <summary>The face name of a LOGFONT, up to its terminating null.</summary>
        private static unsafe string FaceName(Win32.LOGFONT_UNMANAGED lf)
        {
            return new string(lf.lfFaceName, 0, 32).Split('\0')[0];
        }

        /// <summary>
        /// The characters of glyph indices, read through the character map of the selected font;
        /// null when no font is selected or its tables can't be read.
        /// </summary>
        private unsafe string GetTextForGlyphs(string glyphs)
        {
            if (_selectedFont == null)
                return null;
            Win32.LOGFONT_UNMANAGED lf = (Win32.LOGFONT_UNMANAGED)_selectedFont;
            FontSubSet fss = FontSubSet.GetFontSubSet(FaceName(lf), lf.lfWeight >= 700, lf.lfItalic != 0);
            if (fss.IsInvalid)
                return null;
            char[] chars = glyphs.ToCharArray();
            for (int i = 0; i < chars.Length; i++)
            {
                char ch = fss.GetCharForGlyph(chars[i]);
                chars[i] = ch == 0 ? ' ' : ch;
            }
            return new string(chars);
        }
    }
}
