using C1.Util.Win;
using System.Drawing;

namespace C1.FenleVel.Util
{
    /// <summary>
    /// Returns information about the font.
    /// </summary>
    public class FontInfo
    {
        uint _fsType;
        uint _emSquare;
        int _subscriptSize;
        int _superscriptSize;
        int _strikeoutPosition;
        int _underscorePosition;
        int _underscoreThickness;

        /// <summary>
        /// Creates a new instance of the <see cref="FontInfo"/> class.
        /// </summary>
        /// <param name="ef"><see cref="EmbeddedFont"/> object.</param>
        public FontInfo(EmbeddedFont ef)
        {
            _getFontInfo(ef);
        }
        /// <summary>
        /// Creates a new instance of the <see cref="FontInfo"/> class.
        /// </summary>
        /// <param name="font"><see cref="Font"/> object.</param>
        public FontInfo(Font font)
        {
            _getFontInfo(font);
        }
        private void _getFontInfo(EmbeddedFont ef)
        {
            // Only bold and italic carry over. Other styles do not change the outline metrics read
            // here.
            FontStyle style = 0;
            if (ef.Bold) style |= FontStyle.Bold;
            if (ef.Italic) style |= FontStyle.Italic;

            // Create a dummy hFont to extract font data.
            using (Font ftTemp = new Font(ef.GetFontFamily(), 2048, style, GraphicsUnit.Pixel, ef.CharSet))
                _getFontInfo(ftTemp);
            // The first pass uses a 2048-pixel font only to read the real em square. If the font's
            // em differs, a second pass at exactly that size makes the outline metrics come back
            // in font design units.
            if (_emSquare != 2048)
            {
                using (Font ftTemp = new Font(ef.GetFontFamily(), _emSquare, style, GraphicsUnit.Pixel, ef.CharSet))
                    _getFontInfo(ftTemp);
            }
        }
        private void _getFontInfo(Font font)
        {
            // GDI metrics need a device context, so one is borrowed from a bitmap-backed Graphics
            // that is disposed at the end.
            using (GraphicsHolder holder = GraphicsHolder.FromBitmap())
            {
                // create LOGFONT from font
                var lf = new Win32.LOGFONT();
                GraphicsUtils.ToLogFont(font, lf);

                // get DC
                var hdc = holder.Graphics.GetHdc();
                // The finally block always releases the HDC, even if a GDI call throws. Otherwise
                // the Graphics stays locked for managed drawing.
                try
                {
                    // create the font
                    var hFont = Win32.CreateFontIndirect(lf);
                    // The previous font is kept so it can be selected back before hFont is
                    // deleted. A font still selected into a DC should not be deleted.
                    var hFontOld = Win32.SelectObject(hdc, hFont);

                    // get font info
                    Win32.TEXTMETRIC tm;
                    tm = new Win32.TEXTMETRIC();
                    Win32.GetTextMetrics(hdc, ref tm);
                    Win32.OUTLINETEXTMETRIC otm;
                    otm = new Win32.OUTLINETEXTMETRIC();
                    Win32.GetOutlineTextMetrics(hdc, ref otm);
                    // fsType holds the OpenType OS/2 embedding permission bits. The properties
                    // below decide embedding and subsetting from it.
                    _fsType = otm.otmfsType;
                    _emSquare = otm.otmEMSquare;
                    // Only the vertical component is kept. The sizes are in the units of the
                    // selected font, which are design units after the second pass.
                    _subscriptSize = otm.otmptSubscriptSize.y;
                    _superscriptSize = otm.otmptSuperscriptSize.y;
                    _strikeoutPosition = otm.otmsStrikeoutPosition;
                    _underscorePosition = otm.otmsUnderscorePosition;
                    _underscoreThickness = otm.otmsUnderscoreSize;

                    // clean up GDI
                    Win32.SelectObject(hdc, hFontOld);
                    Win32.DeleteObject(hFont);
                }
                finally
                {
                    // release DC
                    holder.Graphics.ReleaseHdc(hdc);
                }
            }
        }

        #region font embedding related properties

        /// <summary>
        /// Only the embedding flags are set here. The em square and the size metrics stay zero, so
        /// the quotients are meaningless for instances built this way.
        /// </summary>
        internal FontInfo(Win32.OUTLINETEXTMETRIC otm)
        {
            _fsType = otm.otmfsType;
        }

        /// <summary>
        /// Gets the font's EM Size value.
        /// </summary>
        public int EmSize
        {
            get { return (int)_emSquare; }
        }
        /// <summary>
        /// Gets the font's subscript size value.
        /// </summary>
        public int SubscriptSize
        {
            get { return _subscriptSize; }
        }
        /// <summary>
        /// Gets the font's superscript size value.
        /// </summary>
        public int SuperscriptSize
        {
            get { return _superscriptSize; }
        }
        /// <summary>
        /// Gets the font's subscript quotient (subscript/em size).
        /// </summary>
        public double SubscriptQuotient
        {
            // get ratio to convert em to subscript size
            get { return (double)_subscriptSize / (double)_emSquare; }
        }
        /// <summary>
        /// Gets the font's superscript quotient (superscript/em size).
        /// </summary>
        public double SuperscriptQuotient
        {
            // get ratio to convert em to superscript size
            get { return (double)_superscriptSize / (double)_emSquare; }
        }
        /// <summary>
        /// Gets the font's strikeout position (all font sizes).
        /// </summary>
        public int StrikeoutPosition
        {
            get { return _strikeoutPosition; }
        }
        /// <summary>
        /// Gets the font's underscore position.
        /// </summary>
        public int UnderscorePosition
        {
            get { return _underscorePosition; }
        }
        /// <summary>
        ///  Gets the font's underscore thickness.
        /// </summary>
        public int UnderscoreThickness
        {
            get { return _underscoreThickness; }
        }
        /// <summary>
        /// Gets whether the font can be embedded in a PDF document.
        /// </summary>
        public bool CanEmbed
        {
            // A value of exactly 2 is the restricted-license-only setting. Bit 0x200 means bitmap
            // embedding only, so outline embedding is not allowed in either case.
            get { return _fsType != 2 && (_fsType & 0x200) == 0; }
        }
        /// <summary>
        /// Gets whether the font is required to be obfuscated.
        /// </summary>
        public bool MustObfuscate
        {
            get { return (_fsType & 0x30c) != 0; }
        }
        /// <summary>
        /// Gets whether the font should be obfuscated.
        /// </summary>
        public bool ShouldObfuscate
        {
            get { return true; }
        }
        /// <summary>
        /// Gets whether the font can be subset.
        /// </summary>
        public bool CanSubset
        {
            // Bit 0x100 forbids subsetting, so the whole font must be embedded.
            get { return (_fsType & 0x100) == 0; }
        }
        /// <summary>
        /// Gets whether the font is required to be restricted.
        /// </summary>
        public bool MustRestrict
        {
            // Bit 4 is preview & print embedding.
            get { return (_fsType & 4) != 0; }
        }
        #endregion
    }
}
