/*
 * Declares a selectable item whose right-side content can receive focus, plus an event raised on
 * selection.
 */
using System;

namespace C1.Win.Ribbon {
    internal interface ISelectableItem {
        bool Selected {
            get;
            set;
        }

        bool HasRightContent {
            get;
        }

        bool ContentContainsFocus {
            get;
        }

        void FocusToContent();

        event EventHandler ItemSelected;
    }
}
