namespace C1.FenleVel
{
    using System;
    using System.Drawing;
    using System.Drawing.Imaging;
    using System.Drawing.Printing;
    using C1.Util.Win;
    using System.ComponentModel;

    /// <summary>
    /// Helper class for layout printing. Converts print document to print job, resolves page size, etc.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public static class PrintingUtil
    {
        private const string c_errValidAnglesAre90and270 = "Valid values are 90 & 270.";

        #region layout printing

        /// <summary>
        /// Resolves page size and page zoom. It takes into account page scaling option
        /// </summary>
        /// <param name="paperSize">Paper size in the same units as page size, and page rect</param>
        /// <param name="printableArea">Printable area parameter in the same units as page size, and page rect</param>
        /// <param name="landscapeAngle">Angle of rotation of the portrait to consider as landscape</param>
        /// <param name="pageSize">Page size without margins</param>
        /// <param name="pageContent">Page rect with margins</param>
        /// <param name="printOptions">Print document print options, i.e. we need here auto print and scale</param>
        /// <param name="pageLocation">Out. final coordinates of the top left corner of the page relative to paper's top left corner</param>
        /// <param name="pageZoom">Out. Page zoom ratio. Multiply page size by these factors to resolve final page size</param>
        /// <param name="rotate">Out. Return true if page requires rotation (has different orientation from the paper)</param>
        public static void LayoutPrintPage(SizeF paperSize, RectangleF printableArea, int landscapeAngle, SizeF pageSize, RectangleF pageContent, C1PrintOptions printOptions, out PointF pageLocation, out double pageZoom, out bool rotate)
        {
            // Rotation happens before scaling, so the zoom below is worked out against the rotated
            // paper and printable area.
            if (printOptions.AutoRotate && PrintingUtil.ShouldRotate(paperSize, pageSize))
            {
                rotate = true;
                PrintingUtil.RotatePaper(PrintingUtil.PaperRotationAngle(landscapeAngle), ref paperSize, ref printableArea);
            }
            else
            {
                rotate = false;
            }

            // implementing of the different modes
            if (printOptions.PageScaling == PageScalingEnum.DontScale)
            {
                if (printOptions.CenterPage)
                {
                    // DontScale ignores the printable area; a page larger than the paper is
                    // centred with negative offsets and is clipped.
                    var centered = DrawingUtil.CenterRect(pageSize, new RectangleF(PointF.Empty, paperSize));
                    pageLocation = centered.Location;
                }
                else
                {
                    pageLocation = PointF.Empty;
                }
                pageZoom = 1.0d;
                return;
            }
            
            // else print scaling mode, we need to modify page size at least (always centered) 
            // take into account more complicated cases and print page content in the printable area
            
            var originalPageSize = pageSize;

            var wScale = paperSize.Width / pageSize.Width;
            var hScale = paperSize.Height / pageSize.Height;

            // Uses the smaller factor so the whole page fits and keeps its aspect ratio; for
            // example, paper 850x1100 with page 1000x1000 gives min(0.85, 1.1) = 0.85.
            pageZoom = Math.Min(wScale, hScale);

            // page scaling mode - ReduceToPaper should shrink, but not enlarge
            if (printOptions.PageScaling == PageScalingEnum.ReduceToPaper)
            {
                pageZoom = Math.Min(pageZoom, 1.0d);
            }

            pageSize = DrawingUtil.ZoomSize(pageSize, pageZoom);
            pageContent = DrawingUtil.ZoomRect(pageContent, pageZoom);
            pageContent.Offset((paperSize.Width - pageSize.Width) / 2, (paperSize.Height - pageSize.Height) / 2);

            var zoomReduction = 1.0d;
            // resolve maximum possible zoom reduction 
            if (pageContent.Left < printableArea.Left)
            {
                // The shrink is taken about the paper centre; for example, paper width 800,
                // printable left 20 and content left 10 give (400-20)/(400-10), about 0.974.
                zoomReduction = (paperSize.Width / 2 - printableArea.Left)/(paperSize.Width / 2 - pageContent.Left);
            }

            if (pageContent.Right > printableArea.Right)
            {
                zoomReduction = Math.Min(zoomReduction, (printableArea.Right - paperSize.Width / 2)/(pageContent.Right - paperSize.Width / 2));
            }

            if (pageContent.Top < printableArea.Top)
            {
                zoomReduction = Math.Min(zoomReduction, (paperSize.Height / 2 - printableArea.Top)/(paperSize.Height / 2 - pageContent.Top));
            }

            if (pageContent.Bottom > printableArea.Bottom)
            {
                zoomReduction = Math.Min(zoomReduction, (printableArea.Bottom - paperSize.Height / 2)/(pageContent.Bottom - paperSize.Height / 2));
            }

            // and make adjustments
            pageZoom *= zoomReduction;

            // center X
            var actualPageW = originalPageSize.Width*pageZoom;
            // The page is centred on the paper in every scaling mode, because the reduction above
            // is computed about the centre.
            var pageLeft = (paperSize.Width - actualPageW) / 2;

            // center Y
            var actualPageH = originalPageSize.Height * pageZoom;
            var pageTop = (paperSize.Height - actualPageH) / 2;

            pageLocation = new PointF((float)pageLeft, (float)pageTop);
        }

        #endregion

        #region page layout resolving

        /// <summary>
        /// Resolve layout bounds of the page from page settings.
        /// </summary>
        /// <param name="rpage">Page to be resolved</param>
        /// <param name="units">Output resolution units</param>
        /// <param name="dpiX">Horizontal dpi if units are pixels</param>
        /// <param name="dpiY">Vertical dpi if units are pixels</param>
        /// <param name="pageSize">Out. Returns page size</param>
        /// <param name="content">Out. Returns content rectangle</param>
        public static void LayoutPage(ResolvedPage rpage, UnitTypeEnum units, float dpiX, float dpiY, out SizeF pageSize, out RectangleF content)
        {
            pageSize = SizeF.Empty;
            content = RectangleF.Empty;

            C1PageSettings ps = rpage.PageSettings;

            pageSize = SizeF.Empty;
            content = RectangleF.Empty;

            // render page layout
            TelviLor doc = rpage.Document;
            // Widths use the horizontal dpi and heights use the vertical dpi, since pixel units
            // can differ between the axes.
            pageSize.Width = (float)doc.ConvertUnit(ps.Width, units, dpiX);
            pageSize.Height = (float)doc.ConvertUnit(ps.Height, units, dpiY);
            content.X = (float)doc.ConvertUnit(ps.LeftMargin, units, dpiX);
            content.Y = (float)doc.ConvertUnit(ps.TopMargin, units, dpiY);
            content.Width = pageSize.Width - content.X - (float)doc.ConvertUnit(ps.RightMargin, units, dpiX);
            content.Height = pageSize.Height - content.Y - (float)doc.ConvertUnit(ps.BottomMargin, units, dpiY);
        }

        /// <summary>
        /// Resolve layout bounds of the page from image attributes and page settings.
        /// </summary>
        /// <param name="page">Page image to be resolved</param>
        /// <param name="pageSettings">Page settings, can be null</param>
        /// <param name="units">Output resolution units</param>
        /// <param name="dpiX">Horizontal dpi if units are pixels</param>
        /// <param name="dpiY">Vertical dpi if units are pixels</param>
        /// <param name="pageSize">Out. Returns page size</param>
        /// <param name="content">Out. Returns content rectangle</param>
        public static void LayoutPage(Image page, PageSettings pageSettings, UnitTypeEnum units, float dpiX, float dpiY, out SizeF pageSize, out RectangleF content)
        {
            pageSize = SizeF.Empty;

            // layout page itself
            var imgPageSize = page.PhysicalDimension;
            pageSize = SizeF.Empty;

            // note: PhysicalDimension is always in pixels
            if (page is Metafile)
            {
                // metafile physical dimension is in 0.01 millimeters
                pageSize.Width = (float)Utils.ConvertUnits(imgPageSize.Width / 100f, UnitTypeEnum.Mm, units, 0, dpiX);
                pageSize.Height = (float)Utils.ConvertUnits(imgPageSize.Height / 100f, UnitTypeEnum.Mm, units, 0, dpiY);
            }
            else
            {
                pageSize.Width = (float)Utils.ConvertUnits(imgPageSize.Width, UnitTypeEnum.Pixel, units, page.HorizontalResolution, dpiX);
                pageSize.Height = (float)Utils.ConvertUnits(imgPageSize.Height, UnitTypeEnum.Pixel, units, page.VerticalResolution, dpiY);
            }
            content = new RectangleF(PointF.Empty, pageSize);

            if (pageSettings != null)
            {
                // System.Drawing margins are in hundredths of an inch.
                var l = (float)Utils.ConvertUnits(pageSettings.Margins.Left, UnitTypeEnum.InHs, units, 0, dpiX);
                var t = (float)Utils.ConvertUnits(pageSettings.Margins.Top, UnitTypeEnum.InHs, units, 0, dpiY);
                var r = (float)Utils.ConvertUnits(pageSettings.Margins.Right, UnitTypeEnum.InHs, units, 0, dpiX);
                var b = (float)Utils.ConvertUnits(pageSettings.Margins.Bottom, UnitTypeEnum.InHs, units, 0, dpiY);

                content.X += l;
                content.Y += t;

                content.Width -= l + r;
                content.Height -= t + b;
            }
        }
        #endregion

        #region printer printing

        /// <summary>
        /// Returns true if paper and page have different directions. Taking into account
        /// special cases when one of the sides is equal
        /// </summary>
        /// <param name="paperSize">Paper side</param>
        /// <param name="pageSize">Page side</param>
        /// <returns></returns>
        public static bool ShouldRotate(SizeF paperSize, SizeF pageSize)
        {
            // A square paper or page counts as portrait, because Width > Height is false for it.
            return !((paperSize.Width > paperSize.Height) == (pageSize.Width > pageSize.Height));
        }

        /// <summary>
        /// Rotate paper and paper's printable area parameters
        /// Paper will become transposed: left->top, right->bottom, top->right, bottom->left (if angle is 90);
        /// </summary>
        /// <param name="angle">Rotation angle</param>
        /// <param name="paperSize">Paper size</param>
        /// <param name="printableArea">Paper's printable area</param>
        public static void RotatePaper(int angle, ref SizeF paperSize, ref RectangleF printableArea)
        {
            if (angle == 90)
            {
                // For 90 degrees, the old top offset becomes the left, and the distance from the
                // right edge becomes the top.
                printableArea = new RectangleF(printableArea.Top, paperSize.Width - printableArea.Right, printableArea.Height, printableArea.Width);
                paperSize = DrawingUtil.RotateSize(paperSize);
            }
            else if (angle == 270)
            {
                printableArea = new RectangleF(paperSize.Height - printableArea.Bottom, printableArea.Left, printableArea.Height, printableArea.Width);
                paperSize = DrawingUtil.RotateSize(paperSize);
            }
            else if (angle == 0)
            { }
            else
                throw new ArgumentOutOfRangeException(c_errValidAnglesAre90and270);
        }

        /// <summary>
        /// Returns paper's rotation angle necessary to transform a page with specified rotation angle
        /// </summary>
        /// <param name="pageRotationAngle">Page rotation</param>
        /// <returns>Opposite margin angle</returns>
        public static int PaperRotationAngle(int pageRotationAngle)
        {
            if (pageRotationAngle == 90)
            {
                return 270;
            }

            if (pageRotationAngle == 270)
            {
                return 90;
            }

            if (pageRotationAngle == 0)
            {
                return 0;
            }

            throw new ArgumentOutOfRangeException(c_errValidAnglesAre90and270);
        }

        /// <summary>
        /// Find paper size in print job that is equal or very close to page.PaperSize
        /// This is a workaround for situation then new PaperSize doesn't has equal size or dimensions
        /// </summary>
        /// <param name="pageSettings"></param>
        /// <param name="printerSettings"></param>
        /// <returns></returns>
        public static bool AdjustPaperSize(PageSettings pageSettings, PrinterSettings printerSettings)
        {
            // Only custom sizes are matched, so that a printer's own paper entry replaces a
            // user-defined size of the same dimensions.
            if (pageSettings.PaperSize.Kind != PaperKind.Custom)
            {
                return false;
            }

            PaperSize customPS = pageSettings.PaperSize;
            var customSize = new SizeF(customPS.Width, customPS.Height);

            foreach (PaperSize printerPS in printerSettings.PaperSizes) 
            {
                var printerSize = new SizeF(printerPS.Width, printerPS.Height);

                if (Utils.SamePaperSizes(printerSize, customSize))
                {
                    pageSettings.PaperSize = printerPS;
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Returns the printer's physical margin in hundredths of an inch; for example, an offset
        /// of 60 device pixels at 600 dpi gives 10.
        /// </summary>
        public static void GetPhysOffset(IntPtr hdc, out double left, out double top)
        {
            double ox = Win32.GetDeviceCaps(hdc, Win32.PHYSICALOFFSETX);
            double oy = Win32.GetDeviceCaps(hdc, Win32.PHYSICALOFFSETY);
            double dpix = Win32.GetDeviceCaps(hdc, Win32.LOGPIXELSX);
            double dpiy = Win32.GetDeviceCaps(hdc, Win32.LOGPIXELSY);
            left = (ox / dpix) * 100d;
            top = (oy / dpiy) * 100d;        
        }

        public static void GetPhysOffset(Graphics g, out double left, out double top)
        {
            // The HDC must be released before the Graphics object is used again; if GetPhysOffset
            // throws, it is not released.
            var hdc = g.GetHdc();
            PrintingUtil.GetPhysOffset(hdc, out left, out top);
            g.ReleaseHdc(hdc);
        }

        public static int LandscapeAngle(PrinterSettings printerSettings)
        {
            // Falls back to 270 degrees when there are no valid printer settings.
            return (printerSettings != null && printerSettings.IsValid ? printerSettings.LandscapeAngle : 270);
        }

        #endregion
    }
}
