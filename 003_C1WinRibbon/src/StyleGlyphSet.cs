using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using C1.Framework;

namespace C1.Win.Ribbon
{
    /// <summary>
    /// Contains standard glyphs for RibbonStyle class.
    /// </summary>
    public class StyleGlyphSet
    {
        private Image[] _glyphs;   // standard glyphs contained in this set
        private BitArray _owns;    // whether this glyph set owns the corresponding glyph
        private int[][] _scans;    // pixel data for standard glyphs
        private BitArray _flips;   // whether the corresponding glyph is flipped RTL
        private Size[] _sizes;     // sizes of standard glyphs

        private RibbonStyle _ribbonStyle;

        //Create StyleGlyphSet
        internal StyleGlyphSet(RibbonStyle ribbonStyle)
        {
            _ribbonStyle = ribbonStyle;

            _glyphs = new Image[_count];
            _owns = new BitArray(_count, false);
            _scans = new int[_count][];
            _flips = new BitArray(_count, false);
            _sizes = new Size[_count];
        }

        /// <summary>
        /// Returns the glyph for the specified style glyph identifier.
        /// </summary>
        public Image this[StyleGlyph styleGlyph]
        {
            get
            {
                return _glyphs[(int)styleGlyph];
            }
        }

        /// <summary>
        /// Update style glyph with specified image.
        /// </summary>
        /// <param name="styleGlyph">Style glyph to update.</param>
        /// <param name="img">Image to use for style glyph.</param>
        /// <param name="owns">True if the Image is owned by the style glyph set and should be disposed 
        /// when style glyph is updated.</param>
        public void Update(StyleGlyph styleGlyph, Image img, bool owns)
        {
            int index = (int)styleGlyph;
            // Index 0 is never stored; Clear and TryParseGlyphName also start from 1.
            if (index > 0)
            {
                Image oldGlyph = _glyphs[index];
                bool oldOwns = _owns[index];

                // A null image can never be owned, which keeps the Dispose calls below from
                // running on null.
                _owns[index] = owns && img != null;

                if (oldGlyph != img)
                {
                    _glyphs[index] = img;

                    // Every colored bitmap is dropped, not just this glyph's, because cache keys
                    // cannot be enumerated per glyph cheaply.
                    if (_coloredCache.Count > 0)
                        ClearColoredCache();

                    // Forces the scan and size to be rebuilt from the new image on the next
                    // GetColored call.
                    _scans[index] = null;
                    // The old image is disposed only after it is detached, and only if this set
                    // owned it.
                    if (oldOwns)
                        oldGlyph.Dispose();

                    _ribbonStyle.NotifyStyleChanged();
                }
            }
        }

        /// <summary>
        /// Create icon for specified glyph.
        /// </summary>
        public C1PathIcon CreateIcon(StyleGlyph styleGlyph)
        {
            switch (styleGlyph)
            {
                case StyleGlyph.CloseButton:
                    return new C1PathIcon() { Data = C1IconTemplate.CloseButton, AllowSmoothing = false, Size = new Size(10, 10) };
                case StyleGlyph.RestoreButton:
                    return new C1PathIcon() { Data = C1IconTemplate.RestoreButton, Size = new System.Drawing.Size(10, 10), AllowSmoothing = false };
                case StyleGlyph.MinimizeButton:
                    return new C1PathIcon() { Data = C1IconTemplate.MinimizeButton, Size = new System.Drawing.Size(10, 10), AllowSmoothing = false };
                case StyleGlyph.MaximizeButton:
                    return new C1PathIcon() { Data = C1IconTemplate.MaximizeButton, Size = new System.Drawing.Size(10, 10), AllowSmoothing = false };
                case StyleGlyph.HelpButton:
                    // The help icon alone uses smoothing and a 26 by 26 view box scaled down to 10
                    // by 10.
                    return new C1PathIcon() { Data = C1IconTemplate.HelpButton, AllowSmoothing=true, Size=new Size(10,10), ViewBox=new Rectangle(0,0,26,26) };
                default:
                    return new C1PathIcon();
            }
        }

        /// <summary>
        /// Get image colored with specified color and with or without RTL flipping for specified glyph.
        /// </summary>
        /// <param name="styleGlyph">Style glyph the colored image should be based on.</param>
        /// <param name="foreColor">Color of colored image.</param>
        /// <param name="flipRtl">Whether or not the colored image should be flipped for RTL.</param>
        public Image GetColored(StyleGlyph styleGlyph, Color foreColor, bool flipRtl = false)
        {
            int index = (int)styleGlyph;
            int color = foreColor.ToArgb() & 0xffffff;
            // Index in the top byte and RGB in the low 24 bits make one key per glyph and color,
            // e.g. index 2 with red 0xff0000 gives 0x02ff0000. Negating marks the RTL variant;
            // index 0 with color 0 gives key 0 either way.
            int key = (index << 24) | color;
            if (flipRtl) key = -key;

            Image glyph;
            if (!_coloredCache.TryGetValue(key, out glyph))
            {
                // generate and cache a Scan which represents the glyph
                glyph = _glyphs[index];
                if (glyph != null)
                {
                    int[] scan = _scans[index];
                    // Only one scan is kept per glyph, so switching between flipped and unflipped
                    // requests rebuilds it; colored results for both directions stay in the cache.
                    if (scan == null || _flips[index] != flipRtl)
                    {
                        // The scan is built at the DPI-scaled size, and that size is recorded so
                        // GetSize reports the dimensions of the colored bitmap rather than the
                        // source image.
                        int width = Util.Scale(glyph.Width);
                        int height = Util.Scale(glyph.Height);

                        _sizes[index] = new Size(width, height);

                        scan = PrepareScan(glyph, width, height, flipRtl);
                        _scans[index] = scan;
                        _flips[index] = flipRtl;
                    }

                    // create a colored glyph based on the Scan and a Color
                    glyph = GenerateColoredGlyph(scan, color, _sizes[index]);
                    // Colored bitmaps stay cached until ClearColoredCache disposes them, so
                    // callers must not dispose an image returned here.
                    _coloredCache.Add(key, glyph);
                }
            }

            return glyph;
        }

        /// <summary>
        /// Get size for specified glyph.
        /// </summary>
        /// <remarks>
        /// To achieve a crisp standard glyph, the GetSize() method is used rather than the image dimension 
        /// because on high-dpi systems typical glyph arrays are scaled by a specific factor (usually 120% or 150%).
        /// </remarks>
        /// <param name="styleGlyph">Style glyph to get size for.</param>
        public Size GetSize(StyleGlyph styleGlyph)
        {
            int index = (int)styleGlyph;
            // A built scan means the recorded size matches the bitmaps actually handed out.
            if (_scans[index] != null)
                return _sizes[index];

            Image img = _glyphs[index];
            return img != null ? Util.SizeScale(img.Width, img.Height) : Size.Empty;
        }

        /// <summary>
        /// Clear the standard glyphs owned by this style glyph set.
        /// </summary>
        internal void Clear()
        {
            if (_coloredCache.Count > 0)
                ClearColoredCache();

            // Slot 0 is skipped, matching Update, which never fills it.
            for (int i = 1; i < _count; i++)
            {
                _scans[i] = null;

                Image glyph = _glyphs[i];
                _glyphs[i] = null;

                if (_owns[i])
                    glyph.Dispose();
            }

            // Ownership is reset after the loop so the disposal checks above read the old flags.
            _owns.SetAll(false);
        }

        void ClearColoredCache()
        {
            foreach (var img in _coloredCache)
                if (img.Value!=null) img.Value.Dispose();
            _coloredCache.Clear();
        }

        #region Static stuff

        static string[] _glyphNames;
        static int _count;

        /// <summary>
        /// The glyph count and names follow the StyleGlyph enum, so the arrays grow automatically
        /// when a member is added.
        /// </summary>
        static StyleGlyphSet()
        {
            _glyphNames = System.Enum.GetNames(typeof(StyleGlyph));
            _count = _glyphNames.Length;
        }

        static bool TryParseGlyphName(string glyphName, out int styleGlyphIndex)
        {
            if (!string.IsNullOrEmpty(glyphName))
            {
                for (int i = 1; i < _count; i++)
                {
                    if (glyphName.Equals(_glyphNames[i], System.StringComparison.OrdinalIgnoreCase))
                    {
                        styleGlyphIndex = i;
                        return true;
                    }
                }
            }
            styleGlyphIndex = 0;
            return false;
        }

        static int[] PrepareScan(Image srcImage, int w, int h, bool flip)
        {
            int len = w * h;
            int[] scan = new int[len];

            Bitmap bmp = new Bitmap(w, h, PixelFormat.Format32bppArgb);
            using (Graphics gr = Graphics.FromImage(bmp))
                gr.DrawImage(srcImage, 0, 0, w, h);

            // Mirroring happens before the pixels are copied, so flipped and unflipped scans
            // differ.
            if (flip) bmp.RotateFlip(RotateFlipType.RotateNoneFlipX);

            BitmapData data = bmp.LockBits(new Rectangle(0, 0, w, h), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
            Marshal.Copy(data.Scan0, scan, 0, len);
            bmp.UnlockBits(data);

            bmp.Dispose();

            for (int i = 0; i < len; i++)
            {
                uint x = (uint)scan[i];
                // Inverting turns the alpha byte into its complement and the shift drops it,
                // moving inverted blue, green and red into bytes 1 to 3. The top byte then holds
                // 255 minus red, so a pure black source pixel becomes fully opaque and a white one
                // fully transparent; the low 24 bits are zero, ready for a color to be OR-ed in.
                x = ~x << 8; // invert the pixel and shift it left by one byte
                scan[i] = unchecked((int)x);
            }

            return scan;
        }

        static Image GenerateColoredGlyph(int[] scan, int color, Size sz)
        {
            int len = sz.Width * sz.Height;
            for (int i = 0; i < len; i++)
                scan[i] = (scan[i] & unchecked((int)0xff000000)) | color;

            Bitmap bmp = new Bitmap(sz.Width, sz.Height, PixelFormat.Format32bppArgb);
            BitmapData data = bmp.LockBits(new Rectangle(0, 0, sz.Width, sz.Height), ImageLockMode.WriteOnly, PixelFormat.Format32bppArgb);
            Marshal.Copy(scan, 0, data.Scan0, len);
            bmp.UnlockBits(data);

            return bmp;
        }

        #endregion
        private Dictionary<int, Image> _coloredCache = new Dictionary<int, Image>();
    }
}
