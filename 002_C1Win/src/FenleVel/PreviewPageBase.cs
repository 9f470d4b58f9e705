using System.Drawing;
using System.Drawing.Imaging;
using C1.FenleVel;

namespace C1.Win.FenleVel
{
    /// <summary>
    /// Base class for a page shown in the preview.
    /// </summary>
    public abstract class PreviewPageBase
    {
        #region ** fields
        private EmfPageMapHolder _emfPageMapHolder;
        private C1HyperlinkInfoCollection _hyperlinksMap;
        #endregion

        #region ** ctor
        /// <summary>
        /// Initializes a new instance of the <see cref="PreviewPageBase"/> class.
        /// </summary>
        protected PreviewPageBase()
        {
        }
        #endregion

        #region ** methods
        /// <summary>
        /// Gets the image of the page.
        /// </summary>
        /// <param name="renderInputControls">Specifies whether input controls are rendered.</param>
        /// <returns>The page image.</returns>
        public abstract Image GetImage(bool renderInputControls);

        /// <summary>
        /// Discards the cached image of the page.
        /// </summary>
        public virtual void RefreshImage()
        {
        }

        /// <summary>
        /// Returns a copy of the image with input controls rendered, so the caller owns it apart
        /// from any cached image. Returns null when the page has no image.
        /// </summary>
        internal virtual Image CloneImage()
        {
            Image image = GetImage(true);
            if (image != null)
            {
                return image.Clone() as Image;
            }
            return null;
        }

        /// <summary>
        /// The map is built from the image without input controls. A page whose image is not a
        /// metafile yields a null map, since the cast gives null.
        /// </summary>
        internal EmfPageMap GetPageMap(float dpiX, float dpiY)
        {
            if (_emfPageMapHolder == null)
            {
                _emfPageMapHolder = new EmfPageMapHolder();
            }
            // The holder is created on first use and rebuilds the map only when the DPI pair
            // changes.
            return _emfPageMapHolder.GetMap(GetImage(false) as Metafile, dpiX, dpiY);
        }
        #endregion

        #region ** internal properties
        internal C1HyperlinkInfoCollection HyperlinksMap
        {
            get { return _hyperlinksMap; }
            set { _hyperlinksMap = value; }
        }
        #endregion

        /// <summary>
        /// Keeps one text map per page, keyed only by the DPI pair. A different metafile passed at
        /// the same DPI still gets the stored map.
        /// </summary>
        private class EmfPageMapHolder
        {
            private EmfPageMap _emfPageMap;
            private float _dpiX;
            private float _dpiY;

            public EmfPageMap GetMap(Metafile emf, float dpiX, float dpiY)
            {
                if (emf == null)
                {
                    return null;
                }
                // Rebuilds on first use or when either DPI differs, compared as exact float
                // values.
                if (_emfPageMap == null || _dpiX != dpiX || _dpiY != dpiY)
                {
                    _dpiX = dpiX;
                    _dpiY = dpiY;
                    _emfPageMap = new EmfPageMap(emf, _dpiX, _dpiY);
                }
                return _emfPageMap;
            }
        }
    }
}
