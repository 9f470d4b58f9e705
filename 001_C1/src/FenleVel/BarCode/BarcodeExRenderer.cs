/*
 * Lays out and draws barcodes through a BarEngine onto a GDI+ Graphics, reading the code type,
 * options, font and fore color from an owner interface. GetMetrics runs the engine against a
 * MeasureDevice whose drawing calls do nothing. It then adds room for a GS1 composite part stacked
 * above the main code with an optional caption, or for a supplement placed to the right. Draw
 * checks or scales those metrics against the target rectangle according to SizeMode, aligns them,
 * and repeats the engine calls on a DrawDevice. That device paints with the fore color and rotates
 * the Graphics about the barcode center until it is disposed. Errors, including a too-small area,
 * are painted as a red message on a white fill.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Drawing;
using System.Drawing.Drawing2D;
using C1.BarCode;
using C1.Win.Interop;
using C1.Util.Win;
using Size = C1.Win.Interop.Size;
using Point = C1.Win.Interop.Point;

namespace C1.FenleVel.BarCode
{
    internal class BarcodeExRenderer
    {
        private IBarcodeExRendererOwner _owner;
        private Graphics _graphics;
        /// <summary>
        /// Both engines are created lazily and reused. Each Get call rewrites their settings from
        /// the current Options, so callers fetch them again rather than keep them.
        /// </summary>
        BarEngine _barEngine;
        BarEngine _barEngineDependent;

        public BarcodeExRenderer(IBarcodeExRendererOwner owner, Graphics graphics)
        {
            this._owner = owner;
            this._graphics = graphics;
        }

        /// <summary>
        /// A positive ModuleSize wins, otherwise the default is chosen by code style in twips. The
        /// order matters because a style matching several tests takes the first. The result is
        /// converted to whole device pixels: 15 twips at 96 DPI gives 1 px, 75 gives 5, and 1440/24
        /// = 60 gives 4.
        /// </summary>
        private double GetModuleSize()
        {
            double size;
            if (Options.SizeOptions.ModuleSize > 0)
                size = Options.SizeOptions.ModuleSize;
            else if (BarEngine.IsMatrixBarcode(this.CodeStyle)) // QrCode, DataMatrix, MaxiCode have a larger default value
                size = 75;
            else if (BarEngine.IsCompositeBarcode(this.CodeStyle, Options.GS1Composite))
                size = 45;
            else if (BarEngine.IsRssStackedBarcode(this.CodeStyle))
                size = 1440.0 / 24;
            else if (this.CodeStyle == CodeType.Code49)
                size = 45;
            else if (this.CodeStyle == CodeType.Pdf417 || this.CodeStyle == CodeType.MicroPDF417)
                size = 30;
            else
                size = 15;
            // Math.Round uses banker's rounding, so 15 twips at 48 DPI (0.5 px) becomes 0.
            return (float)Math.Round(TwipsToPixels(size, _graphics.DpiX));
        }

        private BarEngine GetBarEngineDependent()
        {
            _barEngineDependent = _barEngineDependent ?? new BarEngine();
            // Only CCA and CCB set CodeType; any other value leaves the engine's previous CodeType
            // in place.
            switch (Options.GS1Composite.Type)
            {
                case GS1CompositeType.CCA:
                    _barEngineDependent.CodeType = BarStyle.cbsCCA;
                    break;
                case GS1CompositeType.CCB:
                    _barEngineDependent.CodeType = BarStyle.cbsCCB;
                    break;
            }
            _barEngineDependent.GS1CompositeColumn = GS1CompositeOptions.GetCompositeColumn(this.CodeStyle);

            // The composite part uses the same pixel module size as the main code. Draw later
            // multiplies it by the fit ratio.
            _barEngineDependent.IsAutoModuleSize = false;
            _barEngineDependent.FixedModuleSize = (float)GetModuleSize();

            return _barEngineDependent;
        }

        private BarEngine GetBarEngine()
        {
            _barEngine = _barEngine ?? new BarEngine();
            _barEngine.BarWidth = (float)GetModuleSize();
            _barEngine.NWRatio = (float)Options.SizeOptions.NarrowWideRatio;
            // The bar height is in twips and is converted along the vertical DPI. For example,
            // 1440 twips at 96 DPI gives 96 px.
            _barEngine.BarHeight = Math.Round(TwipsToPixels(Options.SizeOptions.BarHeight, _graphics.DpiY));
            _barEngine.Code128Dpi = 96; // as 1440/96 = 15.0 (twips)
            _barEngine.IsAutoModuleSize = false;
            _barEngine.FixedModuleSize = (float)GetModuleSize();
            // Truncated to an integer; FixedModuleSize is already a whole number after rounding.
            _barEngine.Code128ModuleSize = (int)_barEngine.FixedModuleSize;

            // The main engine only gets a CCA marker when a composite part is present; the actual
            // CCA/CCB choice is made on the dependent engine.
            _barEngine.GS1CompositeType = BarEngine.IsCompositeBarcode(this.CodeStyle, Options.GS1Composite) ? GS1CompositeType.CCA : GS1CompositeType.None;
            // The cast relies on CodeType and BarStyle sharing numeric values.
            _barEngine.CodeType = (BarStyle)this.CodeStyle;
            _barEngine.TextAlign = Options.TextAlign;
            _barEngine.CaptionPos = Options.CaptionPosition;
            _barEngine.CaptionGrouping = Options.CaptionGrouping;
            _barEngine.CheckSumEnabled = Options.CheckSumEnabled;
            _barEngine.PDF417Col = Options.PDF417.Column;
            _barEngine.PDF417Row = Options.PDF417.Row;
            _barEngine.PDF417ErrorLevel = Options.PDF417.ErrorLevel;
            _barEngine.PDF417Type = (int)Options.PDF417.Type;
            _barEngine.MicroPDF417CompactionMode = Options.MicroPDF417.CompactionMode;
            _barEngine.MicroPDF417FileID = Options.MicroPDF417.FileID;
            _barEngine.MicroPDF417SegmentCount = Options.MicroPDF417.SegmentCount;
            _barEngine.MicroPDF417SegmentIndex = Options.MicroPDF417.SegmentIndex;
            _barEngine.MicroPDF417Version = Options.MicroPDF417.Version;
            _barEngine.QRCodeModel = (int)Options.QRCode.Model;
            _barEngine.QRCodeMask = (int)Options.QRCode.Mask;
            _barEngine.QRVersion = Options.QRCode.Version;
            _barEngine.QRConnection = Options.QRCode.Connection;
            _barEngine.QRConnectionNo = Options.QRCode.ConnectionNumber;
            _barEngine.QRErrorLevel = (int)Options.QRCode.ErrorLevel;
            _barEngine.QRCodeEncoding = Options.QRCode.Encoding;
            _barEngine.Code49Group = Options.Code49.Group;
            _barEngine.Code49Grouping = Options.Code49.Grouping;
            _barEngine.RSSRowCount = Options.RssExpandedStacked.RowCount;
            _barEngine.DataMatrixEcc000_140SymbolSize = Options.DataMatrix.Ecc000_140SymbolSize;
            _barEngine.DataMatrixEcc200EncodingMode = Options.DataMatrix.Ecc200EncodingMode;
            _barEngine.DataMatrixEcc200SymbolSize = Options.DataMatrix.Ecc200SymbolSize;
            _barEngine.DataMatrixEccMode = Options.DataMatrix.EccMode;
            _barEngine.DataMatrixFileIdentifier = Options.DataMatrix.FileIdentifier;
            _barEngine.DataMatrixStructureNumber = Options.DataMatrix.StructureNumber;
            _barEngine.DataMatrixStructuredAppend = Options.DataMatrix.StructuredAppend;

            return _barEngine;
        }

        /// <summary>
        /// Places a span of length sizeDir inside [coord, coord+size]. For example, with coord 10,
        /// size 100 and sizeDir 40, Center gives 40 and Far gives 70. When sizeDir exceeds size,
        /// the result falls before coord.
        /// </summary>
        private double AlignDir(double coord, double size, double sizeDir, BarcodeAlign align)
        {
            switch (align)
            {
                case BarcodeAlign.Near:
                    return coord;
                case BarcodeAlign.Center:
                    return coord + (size - sizeDir) / 2;
                case BarcodeAlign.Far:
                    return coord + (size - sizeDir);
                default:
                    return coord;
            }
        }

        /// <summary>
        /// Aligns the on-screen footprint, which is transposed when vertical, and takes its center.
        /// It then moves offs so that the unrotated metrics box shares that center, and DrawDevice
        /// rotates about that point. For example, a 200x50 box drawn vertically in (0,0,100,300)
        /// with both alignments centered gives footprint offs (25,50), center (50,150) and final
        /// offs (-50,125).
        /// </summary>
        private void AlignBarcode(Rect rect, BarcodeMetrics metrics, BarcodeAlign horzAlign, BarcodeAlign vertAlign, bool isVertical,
            out Point offs, out Point center)
        {
            Size size;
            if (isVertical)
            {
                // transpose the size if vertical
                size = new Size(metrics.Size.Height, metrics.Size.Width);
            }
            else
            {
                size = metrics.Size;
            }

            offs = new Point(AlignDir(rect.X, rect.Width, size.Width, horzAlign),
                AlignDir(rect.Y, rect.Height, size.Height, vertAlign));

            center = new Point(offs.X + size.Width / 2, offs.Y + size.Height / 2);

            // exchange width and heights if vertical 
            offs.X = center.X - metrics.Size.Width / 2;
            offs.Y = center.Y - metrics.Size.Height / 2;
        }

        /// <summary>
        /// These helpers use 1440 twips and 96 DIPs per inch. For example, 720 twips at 96 DPI is
        /// 48 px.
        /// </summary>
        public static double TwipsToPixels(double twipsValue, float dpi)
        {
            return twipsValue / 1440 * dpi;
        }

        public static double PixelsToTwips(double pixelValue, float dpi)
        {
            return pixelValue / dpi * 1440;
        }

        public static double TwipsToDips(double twipsValue)
        {
            return twipsValue * 96 / 1440;
        }

        public static double DipsToTwips(double dipValue)
        {
            return dipValue * 1440 / 96;
        }

        public static float DipsToPixels(double dipValue, float dpi)
        {
            return (float)(dipValue / 96 * dpi);
        }

        public static double PixelsToDips(float pixelValue, float dpi)
        {
            return pixelValue / dpi * 96;
        }

        /// <summary>
        /// Read from the owner on every access, so option changes take effect on the next Get call
        /// without any cache.
        /// </summary>
        public BarcodeOptions Options => this._owner.Options;

        public CodeType CodeStyle => this._owner.CodeStyle;

        /// <summary>
        /// Returns the on-screen size, with width and height swapped for vertical directions.
        /// </summary>
        public Size GetSize(string text)
        {
            var metrics = this.GetMetrics(text);
            if (Options.IsVertical)
                return new Size(metrics.Size.Height, metrics.Size.Width);
            else
                return metrics.Size;
        }

        /// <summary>
        /// All values are in pixels and in the barcode's own unrotated orientation. In the
        /// composite path the dependent part sits on top at Y 0 and the main code below it. For
        /// example, a main height of 60, a dependent height of 20 and a 14 px caption above give
        /// dependent Y 14, main Y 34 and a total height of 94.
        /// </summary>
        public BarcodeMetrics GetMetrics(string text)
        {
            var metrics = new BarcodeMetrics();
            if (BarEngine.IsCompositeBarcode(this.CodeStyle, Options.GS1Composite))
            {
                var be = this.GetBarEngine();
                be.CaptionPos = BarCodeCaptionPosition.None; // don't calculate caption if it is composite barcode.
                var device = new MeasureDevice(this);
                metrics.Size = be.CalculateSize2(device, text);
                metrics.MainBarcodeWidth = metrics.Size.Width;
                metrics.MainBarcodeHeight = metrics.Size.Height;

                var rect = this.GetBarEngineDependent().CalculateSize2(device, Options.GS1Composite.Value);
                metrics.DependentBarcodeY = 0;
                metrics.MainBarcodeY = rect.Height;
                metrics.DependentBarcodeHeight = rect.Height;
                metrics.Size.Height += rect.Height;

                if (Options.CaptionPosition != BarCodeCaptionPosition.None)
                {
                    // calculate height
                    metrics.CompositeCaptionHeight = device.MeasureString(text).Height;
                    if (Options.CaptionPosition == BarCodeCaptionPosition.Above)
                    {
                        metrics.CompositeCaptionY = 0;
                        metrics.DependentBarcodeY += metrics.CompositeCaptionHeight;
                        metrics.MainBarcodeY += metrics.CompositeCaptionHeight;
                    }
                    else // Below
                        metrics.CompositeCaptionY = metrics.MainBarcodeY + metrics.MainBarcodeHeight;
                    metrics.Size.Height += metrics.CompositeCaptionHeight;
                }
            }
            else
            {
                var be = this.GetBarEngine();
                var device = new MeasureDevice(this);
                metrics.Size = be.CalculateSize2(device, text);
                metrics.MainBarcodeWidth = metrics.Size.Width;

                // This switches the reused engine to a supplement style. GetBarEngine in Draw
                // restores the main style. For example, a main width of 150, spacing of 135 twips
                // (9 px at 96 DPI) and a supplement of 40 give a width of 199 and
                // SupplementBarcodeX 159.
                if (BarEngine.ContainsSupplementBarcode(this.CodeStyle, Options.SupplementNumber))
                {
                    be.CodeType = Options.SupplementNumber.Length == 2 ? BarStyle.cbsSupplement2 : BarStyle.cbsSupplement5;
                    var supplementSize = be.CalculateSize2(device, Options.SupplementNumber);
                    // Rounded up, so the supplement never starts closer than the requested
                    // spacing.
                    double supplementSpacing = Math.Ceiling(TwipsToPixels(Options.SizeOptions.SupplementSpacing, _graphics.DpiX));
                    metrics.Size.Width += supplementSize.Width + supplementSpacing;
                    metrics.SupplementBarcodeX = metrics.MainBarcodeWidth + supplementSpacing;
                    metrics.SupplementBarcodeWidth = supplementSize.Width;
                }
            }
            return metrics;
        }

        public void Draw(Rect rect, string text, BarcodeAlign horzAlign, BarcodeAlign vertAlign)
        {
            try
            {
                // Transposed for vertical directions so that it can be compared with the unrotated
                // metrics.
                Size availableSize;
                if (Options.IsVertical)
                    availableSize = new Size(rect.Height, rect.Width);
                else
                    availableSize = rect.Size;

                var metrics = this.GetMetrics(text);
                if (metrics.Size.Width <= 0 || metrics.Size.Height <= 0)
                {
                    // Thrown rather than drawn directly so that the catch below shows this
                    // specific message.
                    throw new BarCodeException(Localization.Strings.BarCodeStrings.ResolutionTooSmall);
                }

                if (BarEngine.IsCompositeBarcode(this.CodeStyle, Options.GS1Composite))
                {
                    // Stays 1 in Normal mode. It is also used later to scale the dependent
                    // engine's module size.
                    double ratio = 1;
                    switch (Options.SizeOptions.SizeMode)
                    {
                        case BarcodeSizeMode.Normal:
                            if (metrics.Size.Width > availableSize.Width || metrics.Size.Height > availableSize.Height)
                            {
                                DrawErrorMessage(_graphics, rect, String.Format(Localization.Strings.BarCodeStrings.AreaTooSmall, text));
                                return;
                            }
                            break;
                        case BarcodeSizeMode.Fit:
                            // The caption is not scaled, so its height is left out of the vertical
                            // ratio. For example, an available 300x200 with size 150x114 and a
                            // caption of 14 gives min(2, 186/100) = 1.86.
                            ratio = Math.Min(availableSize.Width / metrics.Size.Width,
                            (availableSize.Height - metrics.CompositeCaptionHeight) / (metrics.Size.Height - metrics.CompositeCaptionHeight));
                            metrics.Scale(ratio);
                            // Truncating both sides ignores an overflow of less than one pixel
                            // caused by fractional scaling.
                            if ((int)metrics.Size.Width > (int)availableSize.Width)
                            {
                                DrawErrorMessage(_graphics, rect, String.Format(Localization.Strings.BarCodeStrings.AreaTooSmall, text));
                                return;
                            }

                            break;
                    }

                    Point offs, center;
                    AlignBarcode(rect, metrics, horzAlign, vertAlign, Options.IsVertical, out offs, out center);

                    // Fetched again because GetBarEngine resets CaptionPos from Options, and
                    // GetBarEngineDependent resets the unscaled module size.
                    var be1 = GetBarEngine();
                    be1.CaptionPos = BarCodeCaptionPosition.None; // don't calculate caption if it is composite barcode.
                    var be2 = GetBarEngineDependent();

                    using (var device = new DrawDevice(this, center))
                    {
                        be1.DrawEx(device, new Rect(offs.X, offs.Y + metrics.MainBarcodeY, metrics.MainBarcodeWidth, metrics.MainBarcodeHeight), text);
                        // Scales the module size that GetBarEngineDependent just reset, so
                        // repeated draws do not compound the ratio.
                        be2.FixedModuleSize = be2.FixedModuleSize * ratio;
                        be2.DrawEx(device, new Rect(offs.X, offs.Y + metrics.DependentBarcodeY, metrics.MainBarcodeWidth, metrics.DependentBarcodeHeight), Options.GS1Composite.Value);
                        if (metrics.CompositeCaptionHeight > 0)
                        {
                            text = be1.GetCaption(text);
                            var sz = device.MeasureString(text);
                            switch(Options.TextAlign)
                            {
                                case TextAlignment.Center:
                                    // Max(0, ...) keeps a caption wider than the barcode from
                                    // starting left of offs.
                                    device.DrawString(text, new Point(offs.X + Math.Max(0d, metrics.Size.Width - sz.Width) / 2, offs.Y + metrics.CompositeCaptionY));
                                    break;
                                case TextAlignment.Right:
                                    device.DrawString(text, new Point(offs.X + Math.Max(0d, metrics.Size.Width - sz.Width), offs.Y + metrics.CompositeCaptionY));
                                    break;
                                default:
                                    device.DrawString(text, new Point(offs.X, offs.Y + metrics.CompositeCaptionY));
                                    break;
                            }
                        }
                    }
                }
                else
                {
                    switch (Options.SizeOptions.SizeMode)
                    {
                        case BarcodeSizeMode.Normal:
                            if (metrics.Size.Width > availableSize.Width || metrics.Size.Height > availableSize.Height)
                            {
                                DrawErrorMessage(_graphics, rect, String.Format(Localization.Strings.BarCodeStrings.AreaTooSmall, text));
                                return;
                            }
                            break;
                        case BarcodeSizeMode.Fit:
                            // Plain bar codes cannot scale their module width. They only need the
                            // width to fit, and their bars are stretched to the full rect height.
                            // That height is transposed for vertical directions.
                            if (BarEngine.IsBarBarcode(this.CodeStyle))
                            {
                                if ((int)metrics.Size.Width > (int)availableSize.Width)
                                {
                                    DrawErrorMessage(_graphics, rect, String.Format(Localization.Strings.BarCodeStrings.AreaTooSmall, text));
                                    return;
                                }
                                // Only the height changes; MainBarcodeWidth keeps the engine's
                                // measured width.
                                metrics.Size.Height = availableSize.Height;
                            }
                            else
                            {
                                // Uniform scaling in both directions. Matrix codes skip the width
                                // check below.
                                double ratio = Math.Min(availableSize.Width / metrics.Size.Width,
                                availableSize.Height / metrics.Size.Height);
                                metrics.Scale(ratio);
                                if (!BarEngine.IsMatrixBarcode(this.CodeStyle) && (int)metrics.Size.Width > (int)availableSize.Width)
                                {
                                    DrawErrorMessage(_graphics, rect, String.Format(Localization.Strings.BarCodeStrings.AreaTooSmall, text));
                                    return;
                                }
                            }
                            break;
                    }

                    Point offs, center;
                    AlignBarcode(rect, metrics, horzAlign, vertAlign, Options.IsVertical, out offs, out center);
                    var be = GetBarEngine();
                    using (var device = new DrawDevice(this, center))
                    {
                        // Non-composite metrics never set MainBarcodeHeight, so the full
                        // Size.Height is used here instead.
                        be.DrawEx(device, new Rect(offs.X, offs.Y, metrics.MainBarcodeWidth, metrics.Size.Height), text);
                        if (BarEngine.ContainsSupplementBarcode(this.CodeStyle, Options.SupplementNumber))
                        {
                            be.CodeType = Options.SupplementNumber.Length == 2 ? BarStyle.cbsSupplement2 : BarStyle.cbsSupplement5;
                            be.DrawEx(device, new Rect(offs.X + metrics.SupplementBarcodeX, offs.Y, metrics.SupplementBarcodeWidth, metrics.Size.Height), Options.SupplementNumber);
                        }
                    }
                }
                return;
            }
            catch (Exception ex)
            {
                // Only BarCodeException carries a message meant for display; any other exception
                // gets the generic invalid-data text.
                string message = ex is BarCodeException ? ex.Message : Localization.Strings.BarCodeStrings.BarCodeErrorInvalidData;
                DrawErrorMessage(_graphics, rect, message);
            }
        }

        #region device
        /// <summary>
        /// The IDrawingDevice handed to BarEngine. Subclasses decide whether calls paint, while
        /// text measurement is shared.
        /// </summary>
        [Obfuscation(Exclude = true, ApplyToMembers = true)]
        [SmartAssembly.Attributes.DoNotObfuscateType]
        abstract class DeviceBase : IDrawingDevice
        {
            protected BarcodeExRenderer m_Owner;

            public abstract void FillRectangle(Rect bounds);

            public abstract void DrawRectangle(Rect bounds, int strokeThickness, Color stroke);

            public DeviceBase(BarcodeExRenderer owner)
            {
                m_Owner = owner;
            }

            public abstract void DrawString(string text, Point point);

            public abstract void FillPolygon(Point[] bounds);

            public abstract void DrawEllipse(Point center, double rx, double ry, double width);

            /// <summary>
            /// Width comes from GDI+ typographic measuring in pixels. Height comes from GDI
            /// GetTextExtentPoint32 with an HFONT built from the same font. The page unit is
            /// switched to Pixel and restored afterwards. The old font is reselected before the
            /// HFONT is deleted, and the HDC is released before the Graphics is touched again.
            /// </summary>
            public virtual Size MeasureString(string text)
            {
                var g = m_Owner._graphics;
                var oldUnit = g.PageUnit;
                g.PageUnit = GraphicsUnit.Pixel;
                // An int.MaxValue width prevents wrapping, so the text is measured as a single
                // line.
                var measured = (Size)g.MeasureString(text, m_Owner._owner.Font, int.MaxValue, StringFormat.GenericTypographic);
                var lf = new Win32.LOGFONT();
                GraphicsUtils.ToLogFont(m_Owner._owner.Font, lf, g);
                var hdc = g.GetHdc();
                var hfont = Win32.CreateFontIndirect(lf);
                var oldFont = Win32.SelectObject(hdc, hfont);

                System.Drawing.Size sz = new System.Drawing.Size();
                Win32.GetTextExtentPoint32(hdc, text, text.Length, ref sz);
                Win32.SelectObject(hdc, oldFont);
                Win32.DeleteObject(hfont);
                g.ReleaseHdc();
                g.PageUnit = oldUnit;

                return new Size(measured.Width, sz.Height);
            }
        }

        /// <summary>
        /// Every drawing call is a no-op, so the engine computes only layout and sizes.
        /// MeasureString is inherited and stays real.
        /// </summary>
        [Obfuscation(Exclude = true, ApplyToMembers = true)]
        [SmartAssembly.Attributes.DoNotObfuscateType]
        class MeasureDevice : DeviceBase
        {
            public MeasureDevice(BarcodeExRenderer owner) : base(owner)
            {
            }

            public override void DrawString(string text, Point point)
            {
            }
            public override void FillPolygon(Point[] bounds)
            {
            }
            public override void DrawEllipse(Point center, double rx, double ry, double width)
            {
            }
            public override void FillRectangle(Rect bounds)
            {
            }
            public override void DrawRectangle(Rect bounds, int strokeThickness, Color stroke)
            {
            }
        }

        /// <summary>
        /// Must be disposed, which the callers do with using, or the owner's Graphics keeps the
        /// rotated transform.
        /// </summary>
        [Obfuscation(Exclude = true, ApplyToMembers = true)]
        [SmartAssembly.Attributes.DoNotObfuscateType]
        class DrawDevice : DeviceBase, IDisposable
        {
            private Brush _foreBrush;
            private Matrix _oldTransform;
            private Matrix _transform;

            public DrawDevice(BarcodeExRenderer owner, Point center) : base (owner)
            {
                _foreBrush = new SolidBrush(m_Owner._owner.ForeColor);
                // Left-to-right installs no transform, so _oldTransform stays null and Dispose
                // leaves Graphics.Transform alone.
                if (m_Owner.Options.BarDirection != BarCodeDirection.LeftToRight)
                {
                    var pc = new PointF((float)center.X, (float)center.Y);
                    _transform = new Matrix();
                    switch (m_Owner.Options.BarDirection)
                    {
                        case BarCodeDirection.BottomToTop:
                            _transform.RotateAt(270, pc);
                            break;
                        case BarCodeDirection.RightToLeft:
                            _transform.RotateAt(180, pc);
                            break;
                        case BarCodeDirection.TopToBottom:
                            _transform.RotateAt(90, pc);
                            break;

                    }
                    _oldTransform = m_Owner._graphics.Transform;
                    // Replaces any existing transform instead of composing with it; the saved copy
                    // is put back in Dispose.
                    m_Owner._graphics.Transform = _transform;
                }
            }
            public void Dispose()
            {
                if (_foreBrush != null)
                {
                    _foreBrush.Dispose();
                    _foreBrush = null;
                }
                if (_transform != null)
                {
                    _transform.Dispose();
                    _transform = null;
                }
                // The transform is restored before the saved matrix is disposed.
                if (_oldTransform != null)
                {
                    m_Owner._graphics.Transform = _oldTransform;
                    _oldTransform.Dispose();
                    _oldTransform = null;
                }
            }

            public override void DrawString(string text, Point point)
            {
                m_Owner._graphics.DrawString(text, m_Owner._owner.Font, _foreBrush, (float)point.X, (float)point.Y, StringFormat.GenericTypographic);
            }
            public override void FillPolygon(Point[] bounds)
            {
                var g = m_Owner._graphics;
                var pfs = bounds.Select(p => new PointF((float)p.X, (float)p.Y)).ToArray();
                g.FillPolygon(_foreBrush, pfs);
            }
            /// <summary>
            /// rx and ry are radii around the center, and width is the pen thickness.
            /// </summary>
            public override void DrawEllipse(Point center, double rx, double ry, double width)
            {
                var g = m_Owner._graphics;
                using (var pn = new Pen(_foreBrush, (float)width))
                    g.DrawEllipse(pn, (float)center.X - (float)rx, (float)center.Y - (float)ry, (float)rx * 2, (float)ry * 2);
            }
            public override void FillRectangle(Rect bounds)
            {
                m_Owner._graphics.FillRectangle(_foreBrush, (float)bounds.X, (float)bounds.Y, (float)bounds.Width, (float)bounds.Height);
            }
            /// <summary>
            /// Outlines use the stroke color passed by the engine, not the fore brush.
            /// </summary>
            public override void DrawRectangle(Rect bounds, int strokeThickness, Color stroke)
            {
                using (var pn = new Pen(stroke, strokeThickness))
                {
                    m_Owner._graphics.DrawRectangle(pn, (float)bounds.X, (float)bounds.Y, (float)bounds.Width, (float)bounds.Height);
                }
            }
        }
        #endregion

        #region common
        /// <summary>
        /// A value type, so Scale changes only the caller's copy. Sizes are in pixels in the
        /// unrotated orientation.
        /// </summary>
        public struct BarcodeMetrics
        {
            public Size Size;
            public double MainBarcodeWidth;
            public double SupplementBarcodeX;
            public double SupplementBarcodeWidth;
            public double MainBarcodeY;
            public double MainBarcodeHeight;
            public double DependentBarcodeY;
            public double DependentBarcodeHeight;
            public double CompositeCaptionY;
            public double CompositeCaptionHeight;

            /// <summary>
            /// Caption heights stay unscaled. MainBarcodeY keeps a caption above fixed: 34 with a
            /// 14 px caption and k = 2 gives (34-14)*2+14 = 54. DependentBarcodeY is not scaled
            /// because it equals either 0 or the unscaled caption height.
            /// </summary>
            public void Scale(double k)
            {
                this.Size.Width *= k;
                this.Size.Height = (this.Size.Height - this.CompositeCaptionHeight) * k + this.CompositeCaptionHeight;
                this.MainBarcodeWidth *= k;
                this.SupplementBarcodeX *= k;
                this.SupplementBarcodeWidth *= k;
                this.MainBarcodeHeight *= k;
                this.DependentBarcodeHeight *= k;
                if (this.CompositeCaptionY > MainBarcodeY)
                {
                    this.MainBarcodeY *= k;
                }
                else
                {
                    this.MainBarcodeY = (MainBarcodeY - CompositeCaptionHeight) * k + CompositeCaptionHeight;
                }
                this.CompositeCaptionY *= k;
            }
        }
        #endregion

        #region helpers
        private static readonly Font s_ErrorMessageFont = new Font(FontFamily.GenericSerif, 12);
        private static readonly Brush s_ErrorMessageForeBrush = Brushes.Red;
        private static readonly Brush s_ErrorMessageBrush = Brushes.White;
        /// <summary>
        /// Left-aligned and vertically centered, with text cut at a word and ended with an ellipsis
        /// when it overflows.
        /// </summary>
        private static readonly StringFormat s_ErrorMessageStringFormat = new StringFormat(StringFormat.GenericTypographic)
        {
            Alignment = StringAlignment.Near,
            LineAlignment = StringAlignment.Center,
            Trimming = StringTrimming.EllipsisWord,
        };

        /// <summary>
        /// The white fill covers anything already drawn in the rectangle before the red text is
        /// written.
        /// </summary>
        public static void DrawErrorMessage(Graphics graphics, Rect rect, string errorMessage)
        {
            var r = rect.ToRectangleF();
            graphics.FillRectangle(Brushes.White, r);
            graphics.DrawString(errorMessage, s_ErrorMessageFont, s_ErrorMessageForeBrush, r, s_ErrorMessageStringFormat);
        }
        #endregion
    }
}
