/*
 * Keeps the AllowAllButtonsUp setting, which defaults to true, the same on every
 * XRibbonToggleGroup in SyncElements, and sends it only when it changes. There is no Append
 * override here, so a group that joins later is not given the current setting by this class.
 */
namespace C1.Win.Ribbon
{
    using System;

    internal class SharedToggleGroup : SharedItem
    {
        private bool _allowAllButtonsUp = true;

        internal SharedToggleGroup(XRibbonToggleGroup firstElement)
            : base(firstElement)
        {
        }

        internal bool AllowAllButtonsUp
        {
            get
            {
                return _allowAllButtonsUp;
            }
            set
            {
                if (_allowAllButtonsUp != value)
                {
                    _allowAllButtonsUp = value;
                    foreach (XRibbonToggleGroup item in this.SyncElements)
                    {
                        item.AllowAllButtonsUp = value;
                    }
                }
            }
        }

        internal event EventHandler PressedButtonChanged;

        internal EventHandler GetPressedButtonChangedHandler()
        {
            return this.PressedButtonChanged;
        }

    }
}
