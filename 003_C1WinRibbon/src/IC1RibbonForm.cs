/*
 * Declares what a ribbon-hosting form offers back to the ribbon: border, system menu, glow,
 * MDI-child and right-to-left flags, window button clicks, button drawing at an offset, and hooks
 * around ribbon hiding and showing.
 */
using System.Drawing;

namespace C1.Win.Ribbon {
    internal interface IC1RibbonForm {

        bool IsMdiChild {
            get;
        }

        bool HasBorder {
            get;
        }

        bool HasSystemMenu {
            get;
        }

        bool HasGlowBorder {
            get;
        }

        bool Rtl {
            get;
        }

        // pass-through methods:

        void ClickHelp();

        void ClickMinimize();

        void ClickMaximize();

        void ClickClose();

        void InvalidateForm();

        void ClickChildMinimize();

        void ClickChildRestore();

        void ClickChildClose();

        void SetInPopupShowing(bool value);

        void RenderWindowButtons(Graphics g, int xOffset, int yOffset);

        /// <summary>
        /// BeforeRibbonHide and AfterRibbonHide bracket a hide; AfterRibbonShow has no matching
        /// call before it.
        /// </summary>
        void BeforeRibbonHide();
        void AfterRibbonHide();
        void AfterRibbonShow();

    }
}
