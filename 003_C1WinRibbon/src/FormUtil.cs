/*
 * Builds window-shaping regions for ribbon forms and popups, and holds the layout metrics for the
 * current system theme. The static constructor first runs UpdateSystemThemeInfo with forced set,
 * so every metric field is filled. It then turns four slices of each corner mask image into cached
 * Regions. CreateFormRegion and CreatePopupRegion start from a full rectangle and cut those shared
 * corner regions out, moving each corner into place and then back again. DetectSystemThemeChange
 * and UpdateSystemThemeInfo compare the live visual-style state against the cached _systemTheme,
 * and only the update method changes the metrics.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;
using C1.Win.Ribbon;
using C1.Util.Win;

namespace C1.Win.Ribbon
{
    internal static class FormUtil
    {
        static FormUtil()
        {
            // Forced, so the metric fields are filled even if the default value of _systemTheme
            // happens to equal the detected theme.
            UpdateSystemThemeInfo(true, false);

            // init regions
            using (Image maskImage = ImageUtil.ReadImageFromResource("FormCornerMask.png"))
            {
                // The mask strip is cut with ExtractImageH at indexes 0 to 3, which become
                // top-left, top-right, bottom-left and bottom-right in that order. Each temporary
                // Bitmap is disposed once its Region is built, because the Region holds only
                // rectangles derived from its pixels.
                using (Bitmap bmp = (Bitmap)maskImage.ExtractImageH(0, _formMaskHeight))
                {
                    _rgFormTopLeft = CreateRegionFromMask(bmp);
                }
                using (Bitmap bmp = (Bitmap)maskImage.ExtractImageH(1, _formMaskHeight))
                {
                    _rgFormTopRight = CreateRegionFromMask(bmp);
                }
                using (Bitmap bmp = (Bitmap)maskImage.ExtractImageH(2, _formMaskHeight))
                {
                    _rgFormBottomLeft = CreateRegionFromMask(bmp);
                }
                using (Bitmap bmp = (Bitmap)maskImage.ExtractImageH(3, _formMaskHeight))
                {
                    _rgFormBottomRight = CreateRegionFromMask(bmp);
                }
            }
            // Popup corners follow the same index order from their own mask strip. The offsets
            // applied later in CreatePopupRegion treat each popup corner as 2 pixels wide and 2
            // pixels high (_popupMaskWidth, _popupMaskHeight).
            using (Image maskImage = ImageUtil.ReadImageFromResource("PopupCornerMask.png"))
            {
                using (Bitmap bmp = (Bitmap)maskImage.ExtractImageH(0, 4))
                {
                    _rgPopupTopLeft = CreateRegionFromMask(bmp);
                }
                using (Bitmap bmp = (Bitmap)maskImage.ExtractImageH(1, 4))
                {
                    _rgPopupTopRight = CreateRegionFromMask(bmp);
                }
                using (Bitmap bmp = (Bitmap)maskImage.ExtractImageH(2, 4))
                {
                    _rgPopupBottomLeft = CreateRegionFromMask(bmp);
                }
                using (Bitmap bmp = (Bitmap)maskImage.ExtractImageH(3, 4))
                {
                    _rgPopupBottomRight = CreateRegionFromMask(bmp);
                }
            }
        }

        /// <summary>
        /// Converts a mask bitmap into a Region that covers every pixel whose 32-bit value is
        /// exactly zero, built row by row from horizontal runs. For example, a row holding 0, 0, X,
        /// 0 (X non-zero) adds the rectangles (0, row, 2, 1) and (3, row, 1, 1).
        /// </summary>
        private static Region CreateRegionFromMask(Bitmap bitmap)
        {
            int bitmapWidth = bitmap.Width;
            int bitmapHeight = bitmap.Height;

            // The bits are locked as 32 bits per pixel so that each pixel reads as one int,
            // whatever the source image's own pixel format is.
            BitmapData bitmapData = bitmap.LockBits(new Rectangle(0, 0, bitmapWidth, bitmapHeight), ImageLockMode.ReadOnly, PixelFormat.Format32bppRgb);

            IntPtr bitmapPtr = bitmapData.Scan0;
            int bitmapPixelCount = bitmapWidth * bitmapHeight;
            // Stride is in bytes, so shifting it right by 2 gives the number of ints per row;
            // rowStartIndex advances by this amount after each row.
            int bitmapStridePixels = bitmapData.Stride >> 2;
            int[] pixels = new int[bitmapPixelCount];
            // The pixels are copied into a managed array so the bits can be unlocked before the
            // scan begins.
            System.Runtime.InteropServices.Marshal.Copy(bitmapPtr, pixels, 0, bitmapPixelCount);

            bitmap.UnlockBits(bitmapData);

            Region outputRegion = new Region();
            // A parameterless Region covers the whole plane, so it is emptied before the runs are
            // unioned in.
            outputRegion.MakeEmpty();
            int rowStartIndex = 0;
            for (int row = 0; row < bitmapHeight; row++)
            {
                for (int col = 0; col < bitmapWidth; col++)
                {
                    if(pixels[rowStartIndex + col] == 0)
                    {
                        int startCol = col;
                        // Extends the run while pixels stay zero. On exit, col points at the first
                        // non-zero pixel or at the row end, and the for loop's increment then
                        // steps past that pixel, which could not start a run anyway.
                        do
                        {
                            col++;
                        }
                        while (col < bitmapWidth && pixels[rowStartIndex + col] == 0);
                        outputRegion.Union(new Rectangle(startCol, row, (col - startCol), 1));
                    }
                }
                rowStartIndex += bitmapStridePixels;
            }
            return outputRegion;
        }

        /// <summary>
        /// Shapes a form of the given size by removing the corner masks from its bounding
        /// rectangle. topOnly keeps the bottom corners square, and rtl shifts the whole result 9
        /// pixels to the left.
        /// </summary>
        internal static Region CreateFormRegion(int width, int height, bool topOnly, bool rtl)
        {
            Region rgn = new Region(new Rectangle(0, 0, width, height));
            rgn.Exclude(_rgFormTopLeft);

            // For width 300, rightOffset is 296, so the 4-pixel-wide top-right mask covers x 296
            // to 299.
            int rightOffset = width - _formMaskHeight;
            // The corner Regions are shared static objects, so each one is moved into place,
            // excluded, then moved back. Skipping the reverse Translate would leave it offset for
            // every later call.
            _rgFormTopRight.Translate(rightOffset, 0);
            rgn.Exclude(_rgFormTopRight);
            _rgFormTopRight.Translate(-rightOffset, 0);

            if (!topOnly)
            {
                int bottomOffset = height - _formMaskHeight;
                _rgFormBottomLeft.Translate(0, bottomOffset);
                rgn.Exclude(_rgFormBottomLeft);
                _rgFormBottomLeft.Translate(0, -bottomOffset);

                _rgFormBottomRight.Translate(rightOffset, bottomOffset);
                rgn.Exclude(_rgFormBottomRight);
                _rgFormBottomRight.Translate(-rightOffset, -bottomOffset);
            }

            if (rtl)
            {
                rgn.Translate(-9, 0);
            }
            return rgn;
        }

        /// <summary>
        /// Works like CreateFormRegion but always cuts all four popup corners. With width 100 and
        /// height 50, the right corners shift by 98 and the bottom corners shift by 48.
        /// </summary>
        internal static Region CreatePopupRegion(int width, int height)
        {
            Region rgn = new Region(new Rectangle(0, 0, width, height));
            rgn.Exclude(_rgPopupTopLeft);

            int rightOffset = width - _popupMaskWidth;
            int bottomOffset = height - _popupMaskHeight;
            _rgPopupTopRight.Translate(rightOffset, 0);
            rgn.Exclude(_rgPopupTopRight);
            _rgPopupTopRight.Translate(-rightOffset, 0);

            _rgPopupBottomLeft.Translate(0, bottomOffset);
            rgn.Exclude(_rgPopupBottomLeft);
            _rgPopupBottomLeft.Translate(0, -bottomOffset);

            _rgPopupBottomRight.Translate(rightOffset, bottomOffset);
            rgn.Exclude(_rgPopupBottomRight);
            _rgPopupBottomRight.Translate(-rightOffset, -bottomOffset);
            return rgn;
        }

        /// <summary>
        /// These four flags read the theme stored by the last UpdateSystemThemeInfo call, which
        /// always assigns one of these four values, so exactly one flag is true.
        /// </summary>
        internal static bool IsAeroTheme
        {
            get { return _systemTheme == SystemTheme.Aero; }
        }

        internal static bool IsBasicTheme
        {
            get { return _systemTheme == SystemTheme.Basic; }
        }

        internal static bool IsClassicTheme
        {
            get { return _systemTheme == SystemTheme.Classic; }
        }

        internal static bool IsXPTheme
        {
            get { return _systemTheme == SystemTheme.XP; }
        }

        /// <summary>
        /// Reports whether the cached theme no longer matches the current visual-style category,
        /// without changing any state. Classic is expected when the user has visual styles off, and
        /// XP is expected before Vista. On Vista or later only a cached Basic counts as unchanged,
        /// so a cached Aero returns true there.
        /// </summary>
        internal static bool DetectSystemThemeChange(bool designMode)
        {
            if (!VisualStyleInformation.IsEnabledByUser)
            {
                if (_systemTheme == SystemTheme.Classic)
                {
                    return false;
                }
            }
            else
            {
                if (!Util.IsVistaOrBetter)
                {
                    if (_systemTheme == SystemTheme.XP)
                    {
                        return false;
                    }
                }
                else
                {
                    if (_systemTheme == SystemTheme.Basic)
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Recomputes the theme and all layout metrics. It returns false with nothing changed when
        /// forced is false and the detected theme equals the cached one; for Aero, the frame border
        /// width must also be unchanged. Sizes go through Util.Scale, except the values the Aero
        /// branch takes from Util.FrameBorderWidth.
        /// </summary>
        internal static bool UpdateSystemThemeInfo(bool forced, bool designMode)
        {
            if (!VisualStyleInformation.IsEnabledByUser)
            {
                if (!forced && _systemTheme == SystemTheme.Classic)
                {
                    return false;
                }
                _systemTheme = SystemTheme.Classic;
                TopMargin = Util.Scale(24);
                TopRibbonMargin = Util.Scale(4);
                BottomSBMargin = Util.Scale(2);
                BorderThickness = Util.Scale(4);

                FormButtonWidth = Util.Scale(18);
                FormButtonHeight = Util.Scale(18);

                ButtonXOffset = Util.Scale(4);
                ButtonYOffset = Util.Scale(4);
                IconXOffset = Util.Scale(5);
                IconYOffset = Util.Scale(5);
                CaptionXOffset = Util.Scale(5);
                CaptionYOffset = Util.Scale(5);
                CaptionHeight = Util.Scale(16);
            }
            else
            {
                if (!Util.IsVistaOrBetter)
                {
                    if (!forced && _systemTheme == SystemTheme.XP)
                    {
                        return false;
                    }
                    _systemTheme = SystemTheme.XP;
                    TopMargin = Util.Scale(30);
                    TopRibbonMargin = Util.Scale(4);
                    BottomSBMargin = Util.Scale(2);
                    BorderThickness = Util.Scale(4);

                    FormButtonWidth = Util.Scale(25);
                    FormButtonHeight = Util.Scale(25);

                    ButtonXOffset = Util.Scale(4);
                    ButtonYOffset = Util.Scale(3);
                    IconXOffset = Util.Scale(5);
                    IconYOffset = Util.Scale(8);
                    CaptionXOffset = Util.Scale(5);
                    CaptionYOffset = Util.Scale(3);
                    CaptionHeight = Util.Scale(22);
                }
                else
                {
                    // On Vista or later, Basic is chosen when in design mode, when desktop
                    // composition is off, or when visual styles do not cover both client and
                    // non-client areas. Aero is used only when none of these holds.
                    if (designMode ||
                        !Win32.DwmIsCompositionEnabled() ||
                        (Application.VisualStyleState & VisualStyleState.ClientAndNonClientAreasEnabled) != VisualStyleState.ClientAndNonClientAreasEnabled)
                    {
                        if (!forced && _systemTheme == SystemTheme.Basic)
                        {
                            return false;
                        }
                        _systemTheme = SystemTheme.Basic;
                        TopMargin = Util.Scale(27);   // no title
                        TopRibbonMargin = Util.Scale(4);
                        BottomSBMargin = Util.Scale(2);
                        BorderThickness = Util.Scale(4);

                        FormButtonWidth = Util.Scale(35);
                        FormButtonHeight = Util.Scale(21);

                        ButtonXOffset = Util.Scale(4);
                        ButtonYOffset = Util.Scale(4);
                        IconXOffset = Util.Scale(5);
                        IconYOffset = Util.Scale(7);
                        CaptionXOffset = Util.Scale(5);
                        CaptionYOffset = Util.Scale(3);
                        CaptionHeight = Util.Scale(22);
                    }
                    else
                    {
                        // The border width is cached in _borderWidth so that a later non-forced
                        // call still updates when only the frame border width has changed while
                        // the theme stays Aero.
                        int borderWidth = Util.FrameBorderWidth;
                        if (!forced && _systemTheme == SystemTheme.Aero && _borderWidth == borderWidth)
                        {
                            return false;
                        }
                        _systemTheme = SystemTheme.Aero;
                        _borderWidth = borderWidth;
                        // For example, if Util.Scale(23) gives 23 and the border width is 8,
                        // TopMargin is 31 on Windows 8 or later, and CaptionHeight is 8 plus
                        // Util.Scale(14).
                        if (Util.IsWindows8OrBetter)
                        {
                            TopMargin = Util.Scale(23) + borderWidth; // manually centered within title
                        }
                        else if (Util.IsWindows7OrBetter)
                        {
                            TopMargin = Util.Scale(22) + borderWidth; // manually centered within title
                        }
                        else
                        {
                            TopMargin = Util.Scale(20) + borderWidth;
                        }
                        TopRibbonMargin = 0;
                        BottomSBMargin = borderWidth;
                        BorderThickness = borderWidth;

                        FormButtonWidth = Util.Scale(25);
                        FormButtonHeight = Util.Scale(23);

                        ButtonXOffset = Util.Scale(8);
                        ButtonYOffset = Util.Scale(4);
                        IconXOffset = Util.Scale(5);
                        IconYOffset = Util.Scale(8);
                        CaptionXOffset = Util.Scale(5);
                        CaptionYOffset = Util.Scale(3);
                        CaptionHeight = borderWidth + Util.Scale(14);
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Layout metrics written only by UpdateSystemThemeInfo; they keep their values until a
        /// later call returns true.
        /// </summary>
        internal static int TopMargin;
        internal static int TopRibbonMargin;
        internal static int BottomSBMargin;
        internal static int BorderThickness;

        internal static int FormButtonWidth;
        internal static int FormButtonHeight;

        internal static int ButtonXOffset;
        internal static int ButtonYOffset;
        internal static int IconXOffset;
        internal static int IconYOffset;
        internal static int CaptionXOffset;
        internal static int CaptionYOffset;
        internal static int CaptionHeight;

        /// <summary>
        /// Corner regions built once in the static constructor and reused by every region call.
        /// Each is translated temporarily and must end at its original position.
        /// </summary>
        private static Region _rgFormTopLeft;
        private static Region _rgFormTopRight;
        private static Region _rgFormBottomLeft;
        private static Region _rgFormBottomRight;
        private static Region _rgPopupTopLeft;
        private static Region _rgPopupTopRight;
        private static Region _rgPopupBottomLeft;
        private static Region _rgPopupBottomRight;

        private const int _formMaskWidth = 4;
        private const int _formMaskHeight = 4;

        private const int _popupMaskWidth = 2;
        private const int _popupMaskHeight = 2;

        /// <summary>
        /// _systemTheme and _borderWidth are the cache that UpdateSystemThemeInfo compares against
        /// to decide whether anything changed.
        /// </summary>
        private static SystemTheme _systemTheme;
        private static int _borderWidth;
    }
}
