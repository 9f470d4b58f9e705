using System.Drawing;

namespace C1.Win.FenleVel
{
    /// <summary>
    /// Class representing document location of a link's target.
    /// </summary>
    class C1LinkTargetMultiDocumentLocation : C1.FenleVel.C1LinkTarget
    {
        /// <summary>
        /// A target given by page index and bounds; bounds are held as given, with no unit
        /// conversion.
        /// </summary>
        private int _pageIndex;
        private RectangleF _bounds;

        /// <summary>
        /// Initializes a new instance of the <see cref="C1LinkTargetMultiDocumentLocation"/> class.
        /// </summary>
        public C1LinkTargetMultiDocumentLocation(int pageIndex, RectangleF bounds)
        {
            _pageIndex = pageIndex;
            _bounds = bounds;
        }
        
        /// <summary>
        /// Gets the target page's index.
        /// </summary>
        public int PageIndex
        {
            get{ return _pageIndex; }
        }
        
        /// <summary>
        /// Gets the target location.
        /// </summary>
        public RectangleF Bounds
        {
            get{ return _bounds; }
        }
    }
}
