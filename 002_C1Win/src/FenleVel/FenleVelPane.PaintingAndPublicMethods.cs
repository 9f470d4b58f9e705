/*
 * Paints the preview pane and provides its public operations for coordinate mapping, scrolling,
 * text search, file I/O, page setup and printing. OnPaint first fills everything outside the
 * preview rectangle and the scrollbars with the control color. It then sets up a transform so that
 * each visible page descriptor in _pageDescs is drawn in preview units by _paintPage,
 * _paintNonPrintableArea and _paintPageFrame. Printer settings are created lazily by
 * _getPrinterSettings according to PrinterAccess. _setPrinterSettings caches the printer page size
 * and printable area, converted from hundredths of an inch to screen pixels, and
 * _paintNonPrintableArea reads those cached values. Public methods route failures to
 * HandleException, which raises the error handler if one is attached and shows a message
 * otherwise.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Printing;
using System.IO;
using System.Windows.Forms;
using System.Xml.Serialization;
using System.Security;
using C1.FenleVel;
using C1.Util;
using C1.Win.Themes;
using C1.Win.Themes.Shared;

namespace C1.Win.FenleVel
{
    partial class FenleVelPane
    {
        protected override void OnPaint(PaintEventArgs e)
        {
            // Painting is skipped only while _inPageLayout is above 1, so a value of exactly 1
            // still paints.
            if (_inPageLayout > 1)
                return;

            if (CompatibilityOptions.LegacyMouseTrack)
                _drawMousePosTracks(false);

            Graphics g = e.Graphics;
            // The state is saved so that the clip and transform changes below are undone in the
            // finally block, even if a page paint throws, before base.OnPaint runs.
            var state = g.Save();
            try
            {
                // Excluding the preview rectangle and both scrollbars leaves only the surrounding
                // background to be filled with the control color. The saved clip is then put back
                // with Replace, so page painting starts from the original clip.
                Region prevClip = g.Clip;
                g.SetClip(PreviewRectangle, CombineMode.Exclude);
                g.SetClip(_hscrollbar.Bounds, CombineMode.Exclude);
                g.SetClip(_vscrollbar.Bounds, CombineMode.Exclude);
                g.FillRectangle(SystemBrushes.Control, e.ClipRectangle);
                g.SetClip(prevClip, CombineMode.Replace);
                g.SetClip(PreviewRectangle, CombineMode.Intersect);
                // The order matters: first a translation to the preview origin in client pixels,
                // then the zoom scale, then the scroll and pages offset in preview units. At
                // ZoomFactor 2, a scroll of -100 therefore moves the drawing by 200 client pixels.
                g.TranslateTransform(PreviewRectangle.X, PreviewRectangle.Y);
                g.ScaleTransform((float)ZoomFactor, (float)ZoomFactor);
                g.TranslateTransform(_scrollPosition.X + _pagesOffset.X, _scrollPosition.Y + _pagesOffset.Y);

                // Only the rows from _visibleRowIdx onward, _visibleRowCount of them, are visited,
                // while every column is visited. Null cells mark grid positions that hold no page.
                int visRowIdx = _visibleRowIdx;
                int visRowCount = _visibleRowCount;
                int col_count = _pageDescs.GetLength(1);
                bool anyPagePainted = false;
                for (int r = visRowIdx; r < visRowIdx + visRowCount; r++)
                {
                    // anyPainted records whether the previous row drew a page. Once a row that
                    // follows a painted row draws nothing, the loop stops; for example, if rows 3
                    // and 4 paint and row 5 paints nothing, row 6 is never tried. Empty leading
                    // rows do not stop the loop.
                    bool anyPainted = anyPagePainted;
                    anyPagePainted = false;
                    for (int c = 0; c < col_count; c++)
                    {
                        var pd = _pageDescs[r, c];
                        if (pd == null)
                            continue;

                        // A page whose preview rect misses the clip bounds gets neither margin
                        // shading nor a frame.
                        if (!_paintPage(g, pd))
                            continue;

                        _paintNonPrintableArea(g, pd);
                        _paintPageFrame(g, pd.PreviewRect);
                        if (!anyPagePainted)
                            anyPagePainted = true;
                    }

                    if (anyPainted && !anyPagePainted)
                        break;
                }

                // The rulers follow only the descriptor for StartPageIdx, and they are invalidated
                // so that they repaint on their own.
                var visiblePageDesc = _pageDescOfVisiblePage(StartPageIdx);
                if (visiblePageDesc != null)
                {
                    if ((ShowRulers & ShowRulersFlags.Vertical) != 0)
                    {
                        _vertRuler.PageDesc = visiblePageDesc;
                        _vertRuler.Invalidate();
                    }
                    if ((ShowRulers & ShowRulersFlags.Horizontal) != 0)
                    {
                        _horzRuler.PageDesc = visiblePageDesc;
                        _horzRuler.Invalidate();
                    }
                }
                prevClip.Dispose();
            }
            finally
            {
                g.Restore(state);
            }

            // The base handler runs after the state is restored, so Paint subscribers receive the
            // untransformed Graphics.
            base.OnPaint(e);
        }

        /// <summary>
        /// Draws only in pan mode. The marker follows the scrollbars: if both are enabled it is the
        /// all-direction marker, if only the horizontal one is enabled it is the EW marker, and
        /// otherwise, including when both are disabled, it is the NS marker. The marker is drawn
        /// through CreateGraphics, outside the paint cycle.
        /// </summary>
        private void _drawPanMarker()
        {
            if (_mouseOpInProgress != MouseOpEnum.Pan)
                return;
            Cursor cursor = null;
            if (_hscrollbar.Enabled && _vscrollbar.Enabled)
                cursor = _cursors.PanMarker;
            else if (_hscrollbar.Enabled)
                cursor = _cursors.PanMarkerEW;
            else
                cursor = _cursors.PanMarkerNS;

            using (Graphics g = CreateGraphics())
                cursor.Draw(g, _panMarkerRect);
        }

        /// <summary>
        /// Expects g to be in preview units, as set up by OnPaint, and returns false without
        /// drawing when the page's PreviewRect misses the clip bounds.
        /// </summary>
        private bool _paintPage(Graphics g, PageDesc pd)
        {
            if (!pd.PreviewRect.IntersectsWith(g.ClipBounds))
                return false;
            var state = g.Save();
            try
            {
                g.SetClip(pd.PreviewRect, CombineMode.Intersect);
                g.TranslateTransform(pd.PreviewRect.Location.X, pd.PreviewRect.Location.Y);
                // In printing layout, the whole clipped page cell is filled before the
                // LocInPreview offset and the PageZoom scale are applied, so the background covers
                // the cell rather than just the page.
                if (PrintingLayout)
                    g.FillRegion(Brushes.WhiteSmoke, g.Clip);
                g.TranslateTransform(pd.LocInPreview.X, pd.LocInPreview.Y);
                if (PrintingLayout)
                    g.ScaleTransform((float)pd.PageZoom, (float)pd.PageZoom);

                if (!PagesFillColor.IsEmpty)
                    using (SolidBrush brush = new SolidBrush(PagesFillColor))
                        g.FillRectangle(brush, 0, 0, pd.PageSize.Width, pd.PageSize.Height);

                // The page image is stretched to PageSize. An index at or past Pages.Count gets
                // only the fill color.
                if (pd.PageIdx < Pages.Count)
                    g.DrawImage(Pages[pd.PageIdx].GetImage(false), 0, 0, pd.PageSize.Width, pd.PageSize.Height);

                // The outline is inset by 2/ZoomFactor on each side. At zoom 0.5 that is 4 units,
                // which appears as 2 client pixels when PageZoom is 1.
                if (!PagesFitPaper && ShowPageOutline)
                {
                    var pageRect = new RectangleF(PointF.Empty, pd.PageSize);
                    pageRect.Inflate(
                        (float)(-2.0 / ZoomFactor), 
                        (float)(-2.0 / ZoomFactor)
                    );
                    g.DrawRectangles(_pageOutlinePen, new[] { pageRect });
                }

                // The selection is drawn last, on top of the image, still in the page's transform.
                _drawSelection(g, pd);
                return true;
            }
            finally
            {
                g.Restore(state);
            }
        }

        /// <summary>
        /// Shades the paper margins. A region starts as the page's full PreviewRect, the printable
        /// area is cut out, and the remaining band is filled with _printerMarginsBrush.
        /// </summary>
        private void _paintNonPrintableArea(Graphics g, PageDesc pd)
        {
            if (!ShowPrintableArea || !PrintingLayout)
                return;

            using (var paperMargins = new Region(pd.PreviewRect))
            {
                RectangleF printableArea;
                bool found;
                // When a size has no match, _getPrintableArea returns a rectangle of the requested
                // size at the origin. After a failed rotated lookup, that rectangle is the rotated
                // one.
                if (PrintOptions.AutoPaperSource)
                {
                    printableArea = _getPrintableArea(pd.PageSize, out found);
                    // If the printer still doesn't support the paper size, check if rotated size would be supported.
                    if (!found && PrintOptions.AutoRotate)
                    {
                        var paperSize = DrawingUtil.RotateSize(pd.PageSize);
                        printableArea = _getPrintableArea(paperSize, out found);
                        if (found)
                            PrintingUtil.RotatePaper(PrintingUtil.PaperRotationAngle(
                                PrintingUtil.LandscapeAngle(_getPrinterSettings(false))), ref paperSize, ref printableArea);
                    }
                }
                else
                {
                    // In this branch the area comes from the cached printer default, which
                    // _setPrinterSettings filled in, rather than from a lookup by page size.
                    printableArea = _printableArea;
                    var autoRotate = PrintOptions.AutoRotate && PrintingUtil.ShouldRotate(_printerPageSize, pd.PageSize);
                    if (autoRotate)
                    {
                        // The printable area is rotated with the landscape angle of the printer settings,
                        // the same angle which is used for the paper size.
                        var printerPageSize = _printerPageSize;
                        PrintingUtil.RotatePaper(PrintingUtil.PaperRotationAngle(PrintingUtil.LandscapeAngle(_getPrinterSettings(false))), ref printerPageSize, ref printableArea);
                    }
                }

                // Moves the area from paper coordinates into preview coordinates by adding
                // PreviewRect.Location and LocInPreview and subtracting LocInPaper. For example,
                // PreviewRect at (10,20), LocInPreview (5,5), LocInPaper (0,0) and an area at
                // (25,25) give (40,50).
                printableArea.Offset(
                    pd.PreviewRect.Location.X - pd.LocInPaper.X + pd.LocInPreview.X,
                    pd.PreviewRect.Location.Y - pd.LocInPaper.Y + pd.LocInPreview.Y);
                paperMargins.Exclude(printableArea);
                g.FillRegion(_printerMarginsBrush, paperMargins);
            }
        }

        private void _paintPageFrame(Graphics g, RectangleF r)
        {
            if (!CompatibilityOptions.LegacyPageBorder)
            {
                // r2 is given in preview units, so after the zoom transform the shadow is always
                // def_maxZoomFactor client pixels wide, whatever the zoom.
                float r2 = (float)(def_maxZoomFactor / ZoomFactor);
                using (GraphicsPath shadowPath = new GraphicsPath())
                {
                    // The four lines and four quarter arcs trace clockwise a rounded rectangle
                    // that lies r2 outside r, starting at the top edge.
                    shadowPath.AddLine(new PointF(r.Left, r.Top - r2), new PointF(r.Right, r.Top - r2));
                    shadowPath.AddArc(new RectangleF(r.Right - r2, r.Top - r2, r2 * 2, r2 * 2), 270, 90);
                    shadowPath.AddLine(new PointF(r.Right + r2, r.Top), new PointF(r.Right + r2, r.Bottom));
                    shadowPath.AddArc(new RectangleF(r.Right - r2, r.Bottom - r2, r2 * 2, r2 * 2), 0, 90);
                    shadowPath.AddLine(new PointF(r.Right, r.Bottom + r2), new PointF(r.Left, r.Bottom + r2));
                    shadowPath.AddArc(new RectangleF(r.Left - r2, r.Bottom - r2, r2 * 2, r2 * 2), 90, 90);
                    shadowPath.AddLine(new PointF(r.Left - r2, r.Bottom), new PointF(r.Left - r2, r.Top));
                    shadowPath.AddArc(new RectangleF(r.Left - r2, r.Top - r2, r2 * 2, r2 * 2), 180, 90);
                    shadowPath.CloseFigure();
                    using (PathGradientBrush pgb = new PathGradientBrush(shadowPath))
                    {
                        // The gradient is centered at 60% of the width and 80% of the height of r
                        // and fades from black to transparent. The blend focus is 0.09/ZoomFactor,
                        // capped at 1.
                        pgb.CenterPoint = new PointF(r.Left + r.Width * 0.6f, r.Top + r.Height * 0.8f);
                        pgb.CenterColor = Color.Black;
                        pgb.SurroundColors = new[] { Color.Transparent };
                        pgb.SetBlendTriangularShape(Math.Min((float)(0.09 / ZoomFactor), 1f), 1f);
                        // The page rectangle is added only after the brush is built, so the
                        // gradient follows just the outer outline. With the path's default
                        // alternate fill mode, the fill then covers only the band between the two
                        // figures.
                        shadowPath.AddRectangle(r);
                        g.FillPath(pgb, shadowPath);
                    }
                    // A pen width of 1/ZoomFactor shows as one client pixel.
                    using (Pen pen = new Pen(Color.Black, (float)(1.0 / ZoomFactor)))
                        g.DrawRectangle(pen, Rectangle.Round(r));
                }
            }
            else
            {
                // The legacy border is the outline plus a three-point right-and-bottom shadow,
                // shifted 1/ZoomFactor to the right and down.
                g.DrawRectangle(_previewOutlinePen, Rectangle.Round(r));
                PointF[] s = new PointF[3];
                float sz = (float)(1.0 / ZoomFactor);
                s[0] = new PointF(r.Right + sz, r.Top + sz);
                s[1] = new PointF(s[0].X, r.Bottom + sz);
                s[2] = new PointF(r.X + sz, s[1].Y);
                g.DrawLines(_previewShadowPen, s);
            }
        }

        /// <summary>
        /// Creates each pen once, then resets and rescales its transform by 1/ZoomFactor, so that
        /// nominal widths hold in client pixels under the zoomed Graphics. The widths reflect the
        /// zoom at the most recent call.
        /// </summary>
        private void _refreshPens()
        {
            if (_previewOutlinePen == null)
                _previewOutlinePen = new Pen(Color.Black, 1f);
            _previewOutlinePen.ResetTransform();
            _previewOutlinePen.ScaleTransform((float)(1.0 / ZoomFactor), (float)(1.0 / ZoomFactor));

            if (_previewShadowPen == null)
                _previewShadowPen = new Pen(Color.Black, 3f);
            _previewShadowPen.ResetTransform();
            _previewShadowPen.ScaleTransform((float)(1.0 / ZoomFactor), (float)(1.0 / ZoomFactor));

            if (_pageOutlinePen == null)
                _pageOutlinePen = new Pen(Color.Violet, 1);
            _pageOutlinePen.ResetTransform();
            _pageOutlinePen.ScaleTransform((float)(1.0 / ZoomFactor), (float)(1.0 / ZoomFactor));
            _pageOutlinePen.DashPattern = new[] { (float)(8.0 / ZoomFactor), (float)(5.0 / ZoomFactor) };
        }

        /// <summary>
        /// Builds a PrintDocument on a clone of the given printer settings, with
        /// DefaultPageSettings copied from the pane's PageSettings, for the page setup dialog.
        /// </summary>
        private PrintDocument _makePageSettingsPrintDocument(PrinterSettings printerSettings)
        {
            var pd = new PrintDocument();
            // Assign PrinterSettings first, while PageSettings of the new PrintDocument
            // is updated with default PageSettings of PrinterSettings.
            // (a copy of the settings: the DEVNAMES/DEVMODE handles are Windows-only)
            pd.PrinterSettings = (PrinterSettings)printerSettings.Clone();
            var ps = PageSettings;
            pd.DefaultPageSettings.Color = ps.Color;
            pd.DefaultPageSettings.Landscape = ps.Landscape;
            pd.DefaultPageSettings.Margins.Left = ps.Margins.Left;
            pd.DefaultPageSettings.Margins.Right = ps.Margins.Right;
            pd.DefaultPageSettings.Margins.Top = ps.Margins.Top;
            pd.DefaultPageSettings.Margins.Bottom = ps.Margins.Bottom;
            PaperSource paperSource = null;
            // A custom source is matched by RawKind and any other source by Kind, taking the first
            // match. If nothing matches, a new PaperSource carrying the same name and raw kind is
            // used.
            if (ps.PaperSource.Kind == PaperSourceKind.Custom)
            {
                foreach (PaperSource src in pd.PrinterSettings.PaperSources)
                    if (src.Kind == PaperSourceKind.Custom && src.RawKind == ps.PaperSource.RawKind)
                    {
                        paperSource = src;
                        break;
                    }
            }
            else
            {
                foreach (PaperSource src in pd.PrinterSettings.PaperSources)
                    if (src.Kind == ps.PaperSource.Kind)
                    {
                        paperSource = src;
                        break;
                    }
            }
            if (paperSource == null)
            {
                paperSource = new PaperSource();
                paperSource.SourceName = ps.PaperSource.SourceName;
                paperSource.RawKind = ps.PaperSource.RawKind;
            }
            pd.DefaultPageSettings.PaperSource = paperSource;
            // A custom resolution is copied as it stands. Any other resolution is taken from the
            // printer's list by kind; if no kind matches, the document keeps its default.
            if (ps.PrinterResolution != null && ps.PrinterResolution.Kind == PrinterResolutionKind.Custom)
            {
                PrinterResolution res = new PrinterResolution();
                res.Kind = ps.PrinterResolution.Kind;
                res.X = ps.PrinterResolution.X;
                res.Y = ps.PrinterResolution.Y;
                pd.DefaultPageSettings.PrinterResolution = res;
            }
            else
            {
                foreach (PrinterResolution res in pd.PrinterSettings.PrinterResolutions)
                {
                    if (res.Kind == ps.PrinterResolution.Kind)
                    {
                        pd.DefaultPageSettings.PrinterResolution = res;
                        break;
                    }
                }
            }
            // A standard paper size is applied only when the printer lists that kind and the
            // default differs from it. Custom sizes are not carried over.
            if (ps.PaperSize.Kind != PaperKind.Custom)
            {
                foreach (PaperSize pz in pd.PrinterSettings.PaperSizes)
                {
                    if (pz.Kind == ps.PaperSize.Kind && pd.DefaultPageSettings.PaperSize.Kind != ps.PaperSize.Kind)
                    {
                        pd.DefaultPageSettings.PaperSize = ps.PaperSize;
                        break;
                    }
                }
            }
            return pd;
        }

        private RectangleF _getPrintableArea(SizeF pageSize, out bool foundPaperMatch)
        {
            // The cache key is the page size converted from screen pixels to hundredths of an
            // inch. At 96 DPI, 816x1056 becomes 850x1100.
            var key = DrawingUtil.ZoomSize(pageSize, 100f / DpiX, 100 / DpiY);
            if (_printableAreas.Contains(key))
            {
                foundPaperMatch = true;
                return (RectangleF)_printableAreas[key];
            }
            // On a cache miss, the first printer paper size that Utils.SamePaperSizes matches to
            // the key supplies the printable area. The paper size is swapped in temporarily and
            // then restored, and only matched results are cached.
            if (_getPrinterSettings(false) != null && _printerSettings.IsValid)
            {
                foreach (PaperSize ps in _printerSettings.PaperSizes)
                {
                    var psSize = new SizeF(ps.Width, ps.Height);
                    if (!Utils.SamePaperSizes(key, psSize))
                        continue;

                    var saveSize = _printerSettings.DefaultPageSettings.PaperSize;
                    _printerSettings.DefaultPageSettings.PaperSize = ps;
                    var pa = DrawingUtil.ZoomRect(
                        _printerSettings.DefaultPageSettings.PrintableArea,
                        DpiX / 100,
                        DpiY / 100);
                    _printerSettings.DefaultPageSettings.PaperSize = saveSize;
                    _printableAreas[key] = pa;
                    foundPaperMatch = true;
                    return pa;
                }
            }
            foundPaperMatch = false;
            return new RectangleF(PointF.Empty, pageSize);
        }

        private SizeF _getPrinterPageSize(SizeF pageSize)
        {
            // With AutoPaperSource, the page's own size stands in for the printer page. The result
            // is rotated when AutoRotate is set and ShouldRotate reports it.
            var printerPageSize = PrintOptions.AutoPaperSource ? pageSize : _printerPageSize;
            if (PrintOptions.AutoRotate && PrintingUtil.ShouldRotate(pageSize, printerPageSize))
                printerPageSize = DrawingUtil.RotateSize(printerPageSize);
            return printerPageSize;
        }

        internal FenleVelTextSearchPanel TextSearchPanel
        {
            get => _textSearchPanel;
            set => _textSearchPanel = value;
        }

        [Browsable(false)]
        public float DpiX { get { return GraphicsUtils.ScreenDpiX; } }

        [Browsable(false)]
        public float DpiY { get { return GraphicsUtils.ScreenDpiY; } }


        /// <summary>
        /// Creates settings only once. With None it never creates them, with Default it creates
        /// them on the first call, and with Restricted only when force is true. It can return null.
        /// </summary>
        private PrinterSettings _getPrinterSettings(bool force)
        {
            if (_printerSettings == null)
            {
                switch (PrinterAccess)
                {
                    case PrinterAccessEnum.None:
                        break;
                    case PrinterAccessEnum.Default:
                        _setPrinterSettings(new PrinterSettings());
                        break;
                    case PrinterAccessEnum.Restricted:
                        if (force)
                            _setPrinterSettings(new PrinterSettings());
                        break;
                }
            }
            return _printerSettings;
        }

        /// <summary>
        /// Applies the settings inside a layout section recorded as a PrinterSettings history
        /// action.
        /// </summary>
        private void _setPrinterSettings(PrinterSettings value)
        {
            using (new LayoutSection(this, HistorySavedActionsEnum.PrinterSettings))
            {
                _printerSettings = value;
                if (_printerSettings != null && _printerSettings.IsValid)
                {
                    float dpiX = DpiX / 100;
                    float dpiY = DpiY / 100;
                    // Bounds is in hundredths of an inch, and multiplying by Dpi/100 gives pixels.
                    // At 96 DPI, 850 becomes 816.
                    _printerPageSize = new SizeF(_printerSettings.DefaultPageSettings.Bounds.Width * dpiX,
                                                    _printerSettings.DefaultPageSettings.Bounds.Height * dpiY);
                    _printableArea = DrawingUtil.ZoomRect(_printerSettings.DefaultPageSettings.PrintableArea, dpiX, dpiY);
                    // For landscape, only the printable area is rotated by the printer's landscape
                    // angle. The rotated size is a local copy, so _printerPageSize stays
                    // unrotated.
                    if (_printerSettings.DefaultPageSettings.Landscape)
                    {
                        var size = DrawingUtil.RotateSize(_printerPageSize);
                        PrintingUtil.RotatePaper(PrintingUtil.PaperRotationAngle(_printerSettings.LandscapeAngle), ref size, ref _printableArea);
                    }
                }
                else
                {
                    // Without usable printer settings, the default page size is used in document
                    // units, and the printable area is the whole page.
                    C1PageSettings ps = C1PageSettings.CreateDefaultPageSettings();
                    _printerPageSize = new SizeF((float)ps.Width.ConvertUnit(UnitTypeEnum.Document, DpiX), (float)ps.Height.ConvertUnit(UnitTypeEnum.Document, DpiY));
                    _printableArea = new RectangleF(PointF.Empty, _printerPageSize);
                }
            }
        }

        internal void HandleException(Exception ex)
        {
            // An attached error handler replaces the message box.
            if (_error != null)
                _error(this, new System.IO.ErrorEventArgs(ex));
            else
                ShowMessage.Show(ex);
        }

        public void ShowErrorMessage(Exception ex)
        {
            ShowMessage.Show(ex);
        }

        /// <summary>
        /// Fails whenever any page layout is in progress, not only nested ones, or when the point
        /// is over no page. Client (150,250) over PreviewRect (100,200), with LocInPreview 0 and
        /// PageZoom 0.5, maps to page point (100,100).
        /// </summary>
        public bool ClientToDocument(Point pt, out int pageIdx, out PointF ptPage)
        {
            int r, c;
            if (this._inPageLayout == 0 && _pageDescByClientCoords(pt, out r, out c))
            {
                ptPage = this._clientToPageView(new PointF(pt.X, pt.Y));
                var pd = _pageDescs[r, c];
                pageIdx = pd.PageIdx;
                ptPage.X -= pd.PreviewRect.X;
                ptPage.Y -= pd.PreviewRect.Y;
                ptPage.X -= pd.LocInPreview.X;
                ptPage.Y -= pd.LocInPreview.Y;
                ptPage.X = (float)(ptPage.X / pd.PageZoom);
                ptPage.Y = (float)(ptPage.Y / pd.PageZoom);
                return true;
            }
            else
            {
                pageIdx = -1;
                ptPage = PointF.Empty;
                return false;
            }
        }

        /// <summary>
        /// Returns false with Point.Empty when the page index has no descriptor.
        /// </summary>
        public bool DocumentToClient(int pageIdx, PointF ptPage, out Point pt)
        {
            int r, c;
            if (_pageDescByPageIdx(pageIdx, out r, out c))
            {
                var pd = _pageDescs[r, c];
                pt = Point.Round(this._documentToClient(pd, ptPage));
                return true;
            }
            else
            {
                pt = Point.Empty;
                return false;
            }
        }

        /// <summary>
        /// Each corner is mapped and rounded separately, and the rectangle is rebuilt from the two
        /// rounded corners.
        /// </summary>
        public bool DocumentToClient(int pageIdx, RectangleF rPage, out Rectangle r)
        {
            // determine the row/col where rPage belongs (assuming it's the left-upper corner)
            int row, col;
            if (_pageDescByPageIdx(pageIdx, out row, out col))
            {
                var pd = _pageDescs[row, col];
                var pt1 = _documentToClient(pd, rPage.Location);
                var pt2 = _documentToClient(pd, new PointF(rPage.Right, rPage.Bottom));
                r = DrawingUtil.RectFromCorners(Point.Round(pt1), Point.Round(pt2));
                return true;
            }
            else
            {
                r = Rectangle.Empty;
                return false;
            }
        }

        /// <summary>
        /// On failure it returns Rectangle.Empty, which callers cannot tell apart from a real empty
        /// result.
        /// </summary>
        public Rectangle DocumentToClient(int pageIdx, RectangleF rPage)
        {
            Rectangle r;
            if (DocumentToClient(pageIdx, rPage, out r))
                return r;
            else
                return Rectangle.Empty;
        }

        public Point DocumentToClient(int pageIdx, PointF pPage)
        {
            Point p;
            if (DocumentToClient(pageIdx, pPage, out p))
                return p;
            else
                return Point.Empty;
        }

        /// <summary>
        /// Returns Empty when there is no descriptor or the page is not showable. Otherwise the
        /// client-sized preview is unzoomed, shifted by the scroll position, and clipped to the
        /// page, giving the visible part in page units.
        /// </summary>
        public RectangleF GetPageVisibleArea(int pageIdx)
        {
            PageDesc pd = _pageDescByPageIdx(pageIdx);
            if (pd == null || !this._isPageShowable(pd.PageIdx))
                return RectangleF.Empty;

            RectangleF r = new RectangleF(PointF.Empty, PreviewRectangle.Size);
            r = DrawingUtil.ZoomRect(r, 1 / ZoomFactor);
            r.Offset(-PreviewScrollPosition.X, -PreviewScrollPosition.Y);        // now it contains Paper coords
            r.Intersect(pd.PreviewRect);
            r.Offset(-pd.PreviewRect.X, -pd.PreviewRect.Y);                      // contains PrintPreview coords

            r.Offset(-pd.LocInPreview.X, -pd.LocInPreview.Y);                      // contains expanded page coords
            RectangleF rPage = new RectangleF(PointF.Empty, pd.PageSize);
            r.Intersect(DrawingUtil.ZoomRect(rPage, pd.PageZoom));              // contains page coords
            return DrawingUtil.ZoomRect(r, 1 / pd.PageZoom);                    // contains page pt coords
        }

        /// <summary>
        /// Returns page rectangle in preview coordinates.
        /// </summary>
        public RectangleF GetPagePreviewRect(int pageIdx)
        {
            PageDesc pd = _pageDescByPageIdx(pageIdx);
            if (pd == null || !_isPageShowable(pd.PageIdx))
                return RectangleF.Empty;
            return pd.PreviewRect;
        }

        /// <summary>
        /// Returns page size for the page with pageIdx.
        /// </summary>
        public SizeF GetPageSize(int pageIdx)
        {
            // When no descriptor exists, the size comes from the document handler's page bounds.
            PageDesc pd = _pageDescByPageIdx(pageIdx);
            if (pd != null)
                return pd.PageSize;
            else
                return _docHandler.GetPageBounds(pageIdx, false, false).Size;
        }

        /// <summary>
        /// Returns proportion of the page, visible in the Preview client area.
        /// </summary>
        /// <param name="pageIdx">Absolute index of the page.</param>
        /// <returns>The value in range [0.0, 1.0], where 1.0 means that all page is visible.</returns>
        public double GetPageVisibility(int pageIdx)
        {
            return _getPageVisibility(_pageDescByPageIdx(pageIdx));
        }

        public bool IsPageVisible(int pageIdx)
        {
            // Any positive fraction counts as visible.
            return GetPageVisibility(pageIdx) > 0;
        }

        // Scroll by delta relative to client display.
        public void ScrollClient(int dx, int dy, bool allowRowChange)
        {
            // Client pixels are divided by zoom to get preview units.
            _scroll(dx / ZoomFactor, dy / ZoomFactor, allowRowChange);
        }

        // Scroll by delta relative to client display.
        // By default, scrolling by exactly one page will change visible row.
        public void ScrollClient(int dx, int dy)
        {
            ScrollClient(dx, dy, true);
        }

        // Scroll by delta relative to preview pane coordinate system.
        public void ScrollPreview(float dx, float dy, bool allowRowChange)
        {
            _scroll(dx, dy, allowRowChange);
        }

        // Scroll by delta relative to preview pane coordinate system.
        // By default, scrolling by exactly one page will change visible row.
        public void ScrollPreview(float dx, float dy)
        {
            ScrollPreview(dx, dy, true);
        }

        /// <summary>
        /// Scrolls only when the rectangle is not entirely inside PreviewRectangle. The scroll
        /// position becomes the negated page-view point plus 4, so (300,500) gives (-296,-496).
        /// </summary>
        public void MakeClientVisible(Rectangle rClient)
        {
            if (!PreviewRectangle.Contains(rClient))
            {
                Point scroll = _clientToPageView(rClient.Location);
                PreviewScrollPosition = new PointF(-scroll.X + 4, -scroll.Y + 4);
            }
        }

        public void MakeClientVisible(Point clientPt)
        {
            if (!PreviewRectangle.Contains(clientPt))
            {
                Point scroll = _clientToPageView(clientPt);
                PreviewScrollPosition = new PointF(-scroll.X + 4, -scroll.Y + 4);
            }
        }

        public bool TextSearch(C1TextSearchArgs tsa)
        {
            // The previously visible selection is XORed with the new one, so only the area that
            // changed is invalidated.
            using (Region prevVisSel = _selectedVisibleRegion())
            {
                // FindText receives the negation of FromTop and of IgnoreCase, so a false
                // IgnoreCase means a case-sensitive search. Only a successful search scrolls.
                bool f = _selection.FindText(tsa.Text, !tsa.FromTop, tsa.Forward, !tsa.IgnoreCase, tsa.WholeWord);
                if (f)
                    GoToSelection();
                prevVisSel.Xor(_selectedVisibleRegion());
                Invalidate(prevVisSel, false);
                return f;
            }
        }

        public C1TextFragment[] TextSearchAll(C1TextSearchArgs tsa)
        {
            return _selection.FindAll(tsa.Text, !tsa.IgnoreCase, tsa.WholeWord, !tsa.Forward);
        }

        public void SelectTextFragment(C1TextFragment frag)
        {
            using (Region prevVisSel = _selectedVisibleRegion())
            {
                _selection.SelectFragment(frag);
                prevVisSel.Xor(_selectedVisibleRegion());
                Invalidate(prevVisSel, false);
            }
        }

        /// <summary>
        /// Scrolls to the first selected rectangle on the first selected page, and does nothing
        /// when the selection is empty.
        /// </summary>
        public void GoToSelection()
        {
            if (_selection.IsEmpty)
                return;

            int selPageIdx = _selection.FirstPageIdx;
            var selRects = _selection.SelectedRects(selPageIdx);
            if (selRects.Length > 0)
            {
                Rectangle r;
                if (DocumentToClient(selPageIdx, selRects[0], out r))
                {
                    MakeClientVisible(r);
                }
            }
        }

        #region FILE/IO

        public bool FileOpen()
        {
            return FileOpen(String.Empty);
        }

        /// <summary>
        /// A null result from the file action returns false without an error. Exceptions are
        /// wrapped with the open-failure message, keep the original as the inner exception, and go
        /// to HandleException.
        /// </summary>
        public bool FileOpen(string fileName)
        {
            using (new BusySection(this))
            {
                try
                {
                    object r = _previewFileActions.FileOpen(fileName, false);
                    if (r != null)
                    {
                        Document = r;
                        Focus();
                        return true;
                    }
                }
                catch (Exception ex)
                {
                    ex = new Exception(Strings.ShowMessage.CannotOpenFile, ex);
                    HandleException(ex);
                }
            }
            return false;
        }

        public bool FileSave()
        {
            return FileSave(null, null);
        }

        /// <summary>
        /// Null arguments are passed through unchanged. Failures are reported through
        /// HandleException and yield false.
        /// </summary>
        public bool FileSave(string fileName, C1.FenleVel.Export.ExportProvider exportProvider)
        {
            using (new BusySection(this))
            {
                try
                {
                    return _previewFileActions.FileSave(fileName, exportProvider);
                }
                catch (Exception ex)
                {
                    HandleException(ex);
                    return false;
                }
            }
        }

        public void Reflow()
        {
            // Returns silently while busy, but throws when the document is not reflowable.
            if (BusyInternal)
                return;
            if (!_docHandler.Reflowable)
                throw new Exception("The currently loaded document is non-reflowable.");
            using (new LayoutSection(this, HistorySavedActionsEnum.None))
            {
                // The current document is saved to history before the reflow, and the reflowed one
                // is added afterwards as a DocumentReflow entry.
                SaveCurrentVisitedDocument();
                _docHandler.Reflow();
                AddVisitedDocument(HistorySavedActionsEnum.DocumentReflow);
            }
        }

        [Obsolete("Use PageSetup instead.")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public bool PageSetupOld()
        {
            if (BusyInternal)
                return false;

            // Forces creation of printer settings and gives up if none can be made.
            if (_getPrinterSettings(true) == null)
                return false;

            try
            {
                var scroll = PreviewScrollPosition;
                var d = new PageSetupDialog();
                try
                {
                    d.PrinterSettings = PrinterSettings;
                    d.PageSettings = PageSettings;
                    if (Util.ShowPageSetupDialog(d, this.FindForm()) != DialogResult.OK)
                        return false;
                }
                catch
                {
                    d.PrinterSettings = new PrinterSettings();
                    d.PageSettings = new PageSettings(PrinterSettings);
                    if (Util.ShowPageSetupDialog(d, this.FindForm()) != DialogResult.OK)
                        return false;
                }
                using (new LayoutSection(this, HistorySavedActionsEnum.DocumentChangePageSettings))
                {
                    PrinterSettings = d.PrinterSettings;
                    PageSettings = d.PageSettings;
                    // The scroll position is captured before the dialog and restored after the new
                    // settings relayout the pages.
                    PreviewScrollPosition = scroll;
                    return true;
                }
            }
            catch (Exception ex)
            {
                HandleException(ex);
                return false;
            }
        }

        public bool PageSetup()
        {
            if (BusyInternal)
                return false;
            try
            {
                var ps = _getPrinterSettings(true);
                // Missing or invalid settings are replaced by a new PrinterSettings, so the dialog
                // always gets a document.
                if (ps == null || !ps.IsValid)
                    ps = new PrinterSettings();
                var scroll = PreviewScrollPosition;
                using (var pd = _makePageSettingsPrintDocument(ps))
                using (var d = new PageSetupDialog())
                {
                    // The dialog edits a temporary PrintDocument. Both the document and the dialog
                    // are disposed after the results are applied.
                    d.Document = pd;
                    if (Util.ShowPageSetupDialog(d, this.FindForm()) != DialogResult.OK)
                        return false;
                    using (new LayoutSection(this, HistorySavedActionsEnum.DocumentChangePageSettings))
                    {
                        PrinterSettings = pd.PrinterSettings;
                        PageSettings = pd.DefaultPageSettings;
                        PreviewScrollPosition = scroll;
                        return true;
                    }
                }
            }
            catch (Exception ex)
            {
                HandleException(ex);
                return false;
            }
        }

        #endregion

        #region PRINTING

        public bool Print()
        {
            // When a ToolsIntegrator is set, it handles printing. Otherwise _print receives a null
            // printer name and a null page selection.
            if (ToolsIntegrator == null)
                return Print(null, null);
            else
                return ToolsIntegrator.Print();
        }

        public bool Print(string printerName, int[] selectedPageNumbers)
        {
            // Exceptions are reported through HandleException and turned into a false result.
            try
            {
                return _print(printerName, selectedPageNumbers);
            }
            catch (Exception ex)
            {
                HandleException(ex);
                return false;
            }
        }

        #endregion
    }
}
