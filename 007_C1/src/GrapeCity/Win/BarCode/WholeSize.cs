#if GRAPECITY
// ReSharper disable once CheckNamespace
namespace GrapeCity.Win.BarCode
#else
namespace C1.BarCode
#endif
{
    /// <summary>
    /// Specifies the 1D and 2D barcodes overall width.
    /// </summary>
    // ReSharper disable once CheckNamespace
    public class WholeSize
    {
        private float _wholeWidth;
        private float _wholeHeight;
        /// <summary>
        /// Creates new instance of WholeSize.
        /// </summary>
        public WholeSize()
        {
        }

        /// <summary>
        /// Creates new instance of WholeSize.
        /// </summary>
        /// <param name="wholeWidth">One-dimensional barcode and two-dimensional barcode overall width.</param>
        /// <param name="wholeHeight">One-dimensional barcode and two-dimensional barcode overall height.</param>
        public WholeSize(float wholeWidth, float wholeHeight)
        {
            _wholeWidth = wholeWidth;
            _wholeHeight = wholeHeight;
        }

        /// <summary>
        /// Gets or sets a value indicating One-dimensional barcode and two-dimensional barcode overall width.
        /// </summary>
        public float WholeWidth
        {
            get => _wholeWidth;
            set => _wholeWidth = value;
        }

        /// <summary>
        /// Gets or sets a value indicating One-dimensional barcode and two-dimensional barcode overall height.
        /// </summary>
        public float WholeHeight
        {
            get => _wholeHeight;
            set => _wholeHeight = value;
        }
    }
}
