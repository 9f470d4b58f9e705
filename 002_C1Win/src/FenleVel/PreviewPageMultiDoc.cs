using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using C1.FenleVel;

namespace C1.Win.FenleVel
{
    /// <summary>
    /// Class for representing the page of C1MultiDocument.
    /// </summary>
    public class PreviewPageMultiDoc : PreviewPageDocBase
    {
        private SizeF _pageSize;
        private RectangleF _contentRectangle;
        private float _headerHeight;
        private float _footerHeight;
        private int _pageNo;

        /// <summary>
        /// Initializes a new instance of the <see cref="PreviewPageMultiDoc"/> class.
        /// </summary>
        /// <remarks>Use this method derived preview page class.</remarks>
        /// <param name="doc">Original C1MultiDocument.</param>
        /// <param name="pageIdx">Page index into the original document.</param>
        /// <param name="smoothingMode">SmoothingMode enumeration.</param>
        /// <param name="dpiX">Horizontal resolution, in dots per inch.</param>
        /// <param name="dpiY">Vertical resolution, in dots per inch.</param>
        public PreviewPageMultiDoc(C1MultiDocument doc, int pageIdx, SmoothingMode smoothingMode,
            float dpiX, float dpiY)
            : base(doc, pageIdx, smoothingMode)
        {
            // Pixel values are fixed at construction using the DPI given, so a change in pane DPI
            // needs the page to be created again.
            ResolvedPage resolvedPage;
            // Also sets _pageNo, the printable page number, which can differ from pageIdx.
            doc.GetPageInfo(pageIdx, out _pageNo, out resolvedPage);

            PrintingUtil.LayoutPage(resolvedPage, UnitTypeEnum.Pixel, dpiX, dpiY,
                out _pageSize, out _contentRectangle);

            // The header height is vertical, so it is converted with dpiY only. The conversion
            // uses the page's own source document, because each part of a multi-document has its
            // own units.
            _headerHeight = (float)resolvedPage.Document.FromRU(resolvedPage.Header.Bounds.Height, UnitTypeEnum.Pixel,
                dpiY);
            _footerHeight = (float)resolvedPage.Document.FromRU(resolvedPage.Footer.Bounds.Height, UnitTypeEnum.Pixel,
                dpiY);
        }

        /// <summary>
        /// Reproduces the page contents to a metafile.
        /// </summary>
        /// <param name="renderInputControls">ignored.</param>
        protected override Metafile MakeMetafile(bool renderInputControls)
        {
            // The argument is ignored: input controls are always rendered into the metafile.
            return base.MakeMetafile(true);
        }

        /// <summary>
        /// Gets page size.
        /// </summary>
        internal SizeF PageSize
        {
            get { return _pageSize; }
        }

        /// <summary>
        /// Gets content rectangle.
        /// </summary>
        internal RectangleF ContentRectangle
        {
            get { return _contentRectangle; }
        }

        /// <summary>
        /// Gets header height.
        /// </summary>
        internal float HeaderHeight
        {
            get { return _headerHeight; }
        }

        /// <summary>
        /// Gets footer height.
        /// </summary>
        internal float FooterHeight
        {
            get { return _footerHeight; }
        }

        /// <summary>
        /// Gets page number.
        /// </summary>
        internal int PageNo
        {
            get { return _pageNo; }
        }

        /// <summary>
        /// Overriden. Gets the image of the page.
        /// </summary>
        public override Image GetImage(bool renderInputControls)
        {
            // The argument is ignored: the image never renders input controls, unlike
            // MakeMetafile.
            return base.GetImage(false);
        }

        /// <summary>
        /// Forces this class to re-draw the visual representation of the page.
        /// </summary>
        public override void RefreshImage()
        {
            // No sense to redraw C1MultiDocument pages.
        }
    }
}
