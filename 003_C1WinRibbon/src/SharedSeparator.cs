/*
 * Keeps one hidden-mode flag for several XRibbonSeparator copies. It applies the flag to a new
 * copy in Append and to every copy when it changes; an unchanged value causes no calls.
 */
using System.Linq;

namespace C1.Win.Ribbon
{
    internal class SharedSeparator : SharedItem
    {
        internal SharedSeparator(XRibbonSeparator firstElement)
            : base(firstElement)
        {
        }

        private bool _hiddenMode;

        /// <summary>
        /// The flag is applied through the SetHiddenMode method rather than through a property.
        /// </summary>
        internal override void Append(XRibbonElement newElement)
        {
            ((XRibbonSeparator)newElement).SetHiddenMode(_hiddenMode);
            base.Append(newElement);
        }
        internal bool HiddenMode
        {
            get { return _hiddenMode; }
            set
            {
                if (_hiddenMode != value)
                {
                    _hiddenMode = value;
                    foreach (XRibbonElement ele in this.SyncElements)
                        ((XRibbonSeparator)ele).SetHiddenMode(value);
                }
            }

        }
    }
}
