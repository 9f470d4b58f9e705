/*
 * Shares top and bottom margins, which default to 5 and 3, among all XRibbonToolBar copies in
 * SyncElements. Append copies both margins into the new toolbar before base.Append, and each
 * setter sends a new value only when it differs. The margins are neither range-checked nor scaled.
 */
namespace C1.Win.Ribbon
{
    internal class SharedToolBar : SharedItem
    {
        private int _marginTop = 5;
        private int _marginBottom = 3;

        internal SharedToolBar(XRibbonToolBar firstElement)
            : base(firstElement)
        {
        }

        /// <summary>
        /// Margins are set before base.Append, so the toolbar already has them when the base class
        /// receives it.
        /// </summary>
        internal override void Append(XRibbonElement newElement)
        {
            XRibbonToolBar toolBar = (XRibbonToolBar)newElement;
            toolBar.MarginTop = _marginTop;
            toolBar.MarginBottom = _marginBottom;

            base.Append(newElement);
        }

        internal int MarginTop
        {
            get
            {
                return _marginTop;
            }
            set
            {
                if (_marginTop != value)
                {
                    _marginTop = value;
                    foreach (XRibbonToolBar item in this.SyncElements)
                    {
                        item.MarginTop = value;
                    }
                }
            }
        }

        internal int MarginBottom
        {
            get
            {
                return _marginBottom;
            }
            set
            {
                if (_marginBottom != value)
                {
                    _marginBottom = value;
                    foreach (XRibbonToolBar item in this.SyncElements)
                    {
                        item.MarginBottom = value;
                    }
                }
            }
        }

    }
}
