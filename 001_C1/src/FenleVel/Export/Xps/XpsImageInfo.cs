using System.Windows.Xps.Packaging;
using System.Drawing;

namespace C1.FenleVel.Export.Xps
{
    /// <summary>
    /// Helper class to use existed objects
    /// </summary>
    internal class XpsImageInfo
    {
        /// <summary>
        /// In Xps package image can be encoded as JPG or PNG format.
        /// It's should be same format when the XpsImage object has been created.
        /// </summary>
        private System.Windows.Xps.Packaging.XpsImage _xpsImage;
        /// <summary>
        /// Kept so a reused image is drawn with the same JPG or PNG type it was first stored as.
        /// </summary>
        private System.Windows.Xps.Packaging.XpsImageType _xpsImageType;
        /// <summary>
        /// Size, in pixels
        /// </summary>
        private SizeF _size;
        /// <summary>
        /// DPI X Resolution
        /// </summary>
        private float _dpiX;
        /// <summary>
        /// DPI Y Resolution
        /// </summary>
        private float _dpiY;

        /// <summary>
        /// Initializes a new instance of the <see cref="XpsImageInfo"/> class.
        /// </summary>
        /// <param name="xpsImage">Already created image.</param>
        /// <param name="xpsImageType">JPG or PNG type.</param>
        /// <param name="size">The size, in pixels.</param>
        /// <param name="dpiX">DPI X Resolution.</param>
        /// <param name="dpiY">DPI Y Resolution.</param>
        public XpsImageInfo(XpsImage xpsImage, XpsImageType xpsImageType, SizeF size, float dpiX, float dpiY)
        {
            _xpsImage = xpsImage;
            _xpsImageType = xpsImageType;
            _size = size;
            _dpiX = dpiX;
            _dpiY = dpiY;
        }

        /// <summary>
        /// Gets the XPS image.
        /// </summary>
        public XpsImage XpsImage
        {
            get { return _xpsImage; }
        }

        /// <summary>
        /// Gets the type of the XPS image.
        /// </summary>
        public XpsImageType XpsImageType
        {
            get { return _xpsImageType; }
        }

        /// <summary>
        /// Gets the size of the image, in pixels.
        /// </summary>
        public SizeF Size
        {
            get { return _size; }
        }

        /// <summary>
        /// Gets DPI X Resolution.
        /// </summary>
        public float DpiX
        {
            get { return _dpiX; }
        }

        /// <summary>
        /// Gets DPI Y Resolution.
        /// </summary>
        public float DpiY
        {
            get { return _dpiY; }
        }

        /// <summary>
        /// Gets the destination viewbox based on size, in pixels and dpi resolution (96 is used).
        /// </summary>
        /// <returns></returns>
        public RectangleF GetXpsViewbox()
        {
            // Pixels are converted to 96-DPI units: 300 px at 150 DPI gives 192. A DPI of 0 yields
            // infinity.
            return new RectangleF(0, 0, Size.Width * 96 / DpiX, Size.Height * 96 / DpiY);
        }
    }
}
