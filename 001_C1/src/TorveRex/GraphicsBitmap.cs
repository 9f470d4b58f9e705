/*
 * Pairs a Graphics with a Bitmap in one value that is set once by the constructor and read back
 * through two getters.
 */
using System.Drawing;

namespace C1.TorveRex
{
    /// <summary>
    /// Because this is a struct, a copy shares the same Graphics and Bitmap objects, and
    /// default(GraphicsBitmap) holds null for both.
    /// </summary>
    internal struct GraphicsBitmap
    {
        private Graphics _g;
        private Bitmap _bmp;
        #region ** ctor
        public GraphicsBitmap(Graphics g, Bitmap bmp)
        {
            _g = g;
            _bmp = bmp;
        }
        #endregion
        #region ** Graphics property
        public Graphics Graphics
        {
            get
            {
                return _g;
            }
        }
        #endregion

        #region ** bitmap property
        public Bitmap Bitmap
        {
            get
            {
                return _bmp;
            }
        }
        #endregion
    }
}
