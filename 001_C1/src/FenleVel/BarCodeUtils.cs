/*
 * Turns barcode settings and render fragments into barcode renderers, measures them and draws them
 * on a Graphics. Barcode types are resolved through a static lookup table built once in the static
 * constructor. Measured sizes are in 300-per-inch units and are scaled to the target device's DPI
 * before any alignment, stretching or clipping is done. When compatibility options ask for it,
 * tiled or mismatched stretched barcodes are drawn as images instead of by the renderer.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using C1.Util;
using C1.FenleVel.BarCode;

namespace C1.FenleVel
{
    internal static class BarCodeUtils
    {
        /// <summary>
        /// Several public barcode types map to one internal symbology; for example all four
        /// Code39/Ansi39 variants map to CodeTypeEnum.Code39. Types absent from this map are
        /// rejected by BarCodeEnumToCodeTypeEnum.
        /// </summary>
        private static Dictionary<BarCodeEnum, CodeTypeEnum> s_InternalCodeTypeMap;

        static BarCodeUtils()
        {
            s_InternalCodeTypeMap = new Dictionary<BarCodeEnum, CodeTypeEnum>();
            s_InternalCodeTypeMap.Add(BarCodeEnum.Ansi39, CodeTypeEnum.Code39);
            s_InternalCodeTypeMap.Add(BarCodeEnum.Ansi39x, CodeTypeEnum.Code39);
            s_InternalCodeTypeMap.Add(BarCodeEnum.Code39, CodeTypeEnum.Code39);
            s_InternalCodeTypeMap.Add(BarCodeEnum.Code39x, CodeTypeEnum.Code39);
            s_InternalCodeTypeMap.Add(BarCodeEnum.Code93, CodeTypeEnum.Code93);
            s_InternalCodeTypeMap.Add(BarCodeEnum.Code93x, CodeTypeEnum.Code93);
            s_InternalCodeTypeMap.Add(BarCodeEnum.Code_128_A, CodeTypeEnum.Code128);
            s_InternalCodeTypeMap.Add(BarCodeEnum.Code_128_B, CodeTypeEnum.Code128);
            s_InternalCodeTypeMap.Add(BarCodeEnum.Code_128_C, CodeTypeEnum.Code128);
            s_InternalCodeTypeMap.Add(BarCodeEnum.Code_128auto, CodeTypeEnum.Code128);
            s_InternalCodeTypeMap.Add(BarCodeEnum.Code_2_of_5, CodeTypeEnum.CodeI2of5);
            s_InternalCodeTypeMap.Add(BarCodeEnum.Code25intlv, CodeTypeEnum.CodeI2of5);
            s_InternalCodeTypeMap.Add(BarCodeEnum.Codabar, CodeTypeEnum.Codabar);
            s_InternalCodeTypeMap.Add(BarCodeEnum.PostNet, CodeTypeEnum.PostNet);
            s_InternalCodeTypeMap.Add(BarCodeEnum.EAN_13, CodeTypeEnum.Ean13);
            s_InternalCodeTypeMap.Add(BarCodeEnum.EAN_8, CodeTypeEnum.Ean8);
            s_InternalCodeTypeMap.Add(BarCodeEnum.UPC_A, CodeTypeEnum.UpcA);
            s_InternalCodeTypeMap.Add(BarCodeEnum.UPC_E0, CodeTypeEnum.UpcE);
            s_InternalCodeTypeMap.Add(BarCodeEnum.UCCEAN128, CodeTypeEnum.Ean128);
            s_InternalCodeTypeMap.Add(BarCodeEnum.EAN128FNC1, CodeTypeEnum.Ean128);
        }

        public static BarCodeRenderer CreateBarCodeRenderer(string text, BarCodeEnum codeType, bool showText, float angle)
        {
            return new BarCodeRenderer
            {
                ShowText = showText,
                Text = text,
                CodeType = BarCodeEnumToCodeTypeEnum(codeType),
                Angle = angle
            };
        }

        /// <summary>
        /// Returns 0 when the barcode cannot be measured. The height argument does not affect the
        /// result.
        /// </summary>
        public static double GetContentAutoWidth(RenderFragment rf, double height)
        {
            SizeF measure;
            if (((IBarCodeFragment)rf).BuildBarCode().Measure(out measure))
            {
                return rf.Document.ToRU(measure.Width, UnitTypeEnum.Document);
            }
            return 0;
        }

        /// <summary>
        /// Returns 0 when the barcode cannot be measured. The width argument does not affect the
        /// result.
        /// </summary>
        public static double GetContentAutoHeight(RenderFragment rf, double width)
        {
            SizeF measure;
            if (((IBarCodeFragment)rf).BuildBarCode().Measure(out measure))
            {
                return rf.Document.ToRU(measure.Height, UnitTypeEnum.Document);
            }
            return 0;
        }

        /// <summary>
        /// Both outputs are overwritten, with zeros when measurement fails.
        /// </summary>
        public static void GetContentAutoSize(RenderFragment rf, ref double width, ref double height)
        {
            SizeF measure;
            if (((IBarCodeFragment)rf).BuildBarCode().Measure(out measure))
            {
                width = rf.Document.ToRU(measure.Width, UnitTypeEnum.Document);
                height = rf.Document.ToRU(measure.Height, UnitTypeEnum.Document);
            }
            else
            {
                width = 0;
                height = 0;
            }
        }

        public static void Draw(Graphics graphics, BarCodeRenderer bcr, ImageAlign ia, Rectangle drawRect,
                                Rectangle clipRect, EmfType emfType, bool stretchBarCodesAsImages)
        {
            SizeF size;
            // Nothing is drawn when the barcode cannot be measured.
            if (!bcr.Measure(out size))
                return;
            // Measurements are in 300-per-inch units, so for example a width of 600 at DpiX 96
            // becomes 600 / 300 * 96 = 192 pixels.
            size.Width = size.Width / 300f * graphics.DpiX;
            size.Height = size.Height / 300f * graphics.DpiY;
            if (stretchBarCodesAsImages)
            {
                // The barcode falls back to an image when tiling is requested, or when stretching
                // is requested on an axis the renderer cannot size natively and the natural size
                // differs from the target by more than one pixel.
                if (ia.TileHorz || ia.TileVert ||
                    ia.StretchHorz && !bcr.SupportsWidth && Math.Abs(size.Width - drawRect.Width) > 1 ||
                    ia.StretchVert && !bcr.SupportsHeight && Math.Abs(size.Height - drawRect.Height) > 1
                )
                {
                    var image = bcr.CreateImage(graphics, emfType);
                    if (image != null)
                    {
                        try
                        {
                            GraphicsUtils.DrawImage(graphics, image, drawRect, clipRect, ia, null, false);
                        }
                        finally
                        {
                            image.Dispose();
                        }
                    }
                    // The image path is complete here, so the native stretch and clip logic below
                    // is skipped.
                    return;
                }
            }
            // For native stretching the renderer's height is set in 300-per-inch units, so a
            // 96-pixel rectangle at 96 DPI gives 300. Rotated barcodes are never stretched this
            // way.
            if (ia.StretchVert && bcr.SupportsHeight && !bcr.Rotated)
            {
                size.Height = (float)drawRect.Height;
                bcr.Height = drawRect.Height / graphics.DpiY * 300;
            }
            else
                ia.StretchVert = false;
            // apply  width
            if (ia.StretchHorz && bcr.SupportsWidth && !bcr.Rotated)
            {
                size.Width = (float)drawRect.Width;
                bcr.Width = drawRect.Width / graphics.DpiX * 300;
            }
            else
                ia.StretchHorz = false;

            // The aligned rectangle is used only to decide whether clipping is needed; the
            // renderer itself is drawn at the offset origin.
            var alignInfo = GraphicsUtils.AlignImage(size, ia, drawRect);
            var drawRect1 = drawRect;
            drawRect1.Offset(Utils.Round(alignInfo.OffsetX), Utils.Round(alignInfo.OffsetY));
            drawRect1.Width = Utils.Round(size.Width);
            drawRect1.Height = Utils.Round(size.Height);
            // The clip is narrowed only when the barcode would extend past clipRect.
            bool setClip = !clipRect.Contains(drawRect1);
            Region regionClipSaved = null;
            if (setClip)
            {
                regionClipSaved = graphics.Clip;
                graphics.IntersectClip(clipRect);
            }
            try
            {
                bcr.Draw(graphics, drawRect.X + alignInfo.OffsetX, drawRect.Y + alignInfo.OffsetY);
            }
            finally
            {
                // The saved clip is restored before it is disposed, so the Graphics never keeps a
                // disposed region.
                if (setClip)
                {
                    graphics.Clip = regionClipSaved;
                    if (regionClipSaved != null)
                        regionClipSaved.Dispose();
                }
            }
        }

        /// <summary>
        /// The fragment must implement IBarCodeFragment. It is drawn into the inner pixel
        /// rectangle, clipped to the content clip, using the document's EMF type and stretch
        /// compatibility option.
        /// </summary>
        public static void Draw(RenderFragment rf, Graphics graphics, DrawParams drawParams)
        {
            var br = ((IBarCodeFragment)rf).BuildBarCode();
            ImageAlign ia = rf.RenderObject.Style.GetImageAlign(rf);
            Draw(graphics, br, ia, drawParams.DrawInnerPx, drawParams.ContentClip, rf.Document.EmfType,
                 rf.Document.CompatibilityOptions.StretchBarCodesAsImages);

        }

        /// <summary>
        /// Throws InvalidOperationException for any type that is not in the lookup table.
        /// </summary>
        public static CodeTypeEnum BarCodeEnumToCodeTypeEnum(BarCodeEnum barcodeType)
        {
            CodeTypeEnum codeEnum;
            if (!s_InternalCodeTypeMap.TryGetValue(barcodeType, out codeEnum))
                throw new InvalidOperationException();
            return codeEnum;
        }

        /// <summary>
        /// Returns true for every type in the lookup table.
        /// </summary>
        public static bool IsBarcodeSupportedByOldEngine(BarCodeEnum barcodeType)
        {
            return barcodeType == BarCodeEnum.Code_128auto ||
                   s_InternalCodeTypeMap.ContainsKey(barcodeType);
        }

        /// <summary>
        /// Maps Center to Center and Bottom to Far; Top and any other value map to Near.
        /// </summary>
        public static BarcodeAlign ImageAlignVertToBarcodeAlign(ImageAlignVertEnum ia)
        {
            switch (ia)
            {
                case ImageAlignVertEnum.Center:
                    return BarcodeAlign.Center;
                case ImageAlignVertEnum.Bottom:
                    return BarcodeAlign.Far;
                default:
                    return BarcodeAlign.Near;
            }
        }

        /// <summary>
        /// Maps Center to Center and Right to Far; Left and any other value map to Near.
        /// </summary>
        public static BarcodeAlign ImageAlignHorzToBarcodeAlign(ImageAlignHorzEnum ia)
        {
            switch (ia)
            {
                case ImageAlignHorzEnum.Center:
                    return BarcodeAlign.Center;
                case ImageAlignHorzEnum.Right:
                    return BarcodeAlign.Far;
                default:
                    return BarcodeAlign.Near;
            }
        }
    }
}
