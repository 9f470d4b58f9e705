using System;
using System.Drawing;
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
        /// Adds a string element for a text record: its bounds and the boundaries of its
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
            Rectangle rect = record->rclBounds.ToRectangle();
            if (rect.Width <= 0 || rect.Height <= 0)
                return;

            byte* recordStart = (byte*)data.ToPointer() - c_emrHeaderSize;
            string text = new string((char*)(recordStart + record->emrtext.offString), 0, nChars);
            if ((record->emrtext.fOptions & c_etoGlyphIndex) != 0)
            {
                text = GetTextForGlyphs(text);
                if (text == null)
                    return;
            }

            int[] charmap = new int[nChars + 1];
            if (record->emrtext.offDx != 0)
            {
                int* dx = (int*)(recordStart + record->emrtext.offDx);
                int step = (record->emrtext.fOptions & c_etoPdy) != 0 ? 2 : 1;
                long total = 0;
                for (int i = 0; i < nChars; i++)
                    total += dx[i * step];
                long sum = 0;
                for (int i = 0; i < nChars; i++)
                {
                    sum += dx[i * step];
                    charmap[i + 1] = total > 0 ? (int)Math.Round((double)sum * rect.Width / total) : rect.Width * (i + 1) / nChars;
                }
            }
            else
            {
                for (int i = 1; i <= nChars; i++)
                    charmap[i] = rect.Width * i / nChars;
            }
            _map.Add(new EmfPageMapElem(_currentEmfRecordIdx, MapItemFlags.String, rect, text, charmap));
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
            FontSubSet fss = FontSubSet.GetFontSubSet(new string(lf.lfFaceName, 0, 32).Split('\0')[0], lf.lfWeight >= 700, lf.lfItalic != 0);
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
