/*
 * Declares popup calls: open, commit with the clicked element, cancel, close, and the control that
 * takes focus.
 */
using System.Windows.Forms;

namespace C1.Win.Ribbon {
    internal interface IPopupOwner {
        void DropDown();

        void PostChanges(C1.Framework.Element clickedElement);

        void CancelChanges();

        void CloseUp();

        Control GetFocusableControl();
    }
}
