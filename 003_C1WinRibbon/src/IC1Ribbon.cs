/*
 * Declares what a ribbon exposes to the form it attaches to. Attaching passes the form's initial
 * caption state, window state, border, icon, caption, and the visible and enabled flags of its
 * help, minimize, maximize and close buttons. The ribbon offers read-only layout data such as the
 * title bar height, the button bounds and the caption bounds. Separate calls push later changes to
 * buttons, icon, captions, style, form state, MDI child maximize and restore, and hidden mode.
 */
using System.Drawing;
using System.Windows.Forms;

namespace C1.Win.Ribbon {
    internal interface IC1Ribbon {

        void AttachToRibbonForm(
            IC1RibbonForm form,
            bool captionActive,
            FormWindowState state,
            FormBorderStyle border,
            Image windowIcon,
            string windowCaption,
            bool helpVisible,
            bool minimizeVisible,
            bool minimizeEnabled,
            bool maximizeVisible,
            bool maximizeEnabled,
            bool closeVisible,
            bool closeEnabled);

        /// <summary>
        /// Counterpart of AttachToRibbonForm; it takes no arguments.
        /// </summary>
        void DetachFromRibbonForm();

        bool Visible {
            get;
        }

        bool Minimized {
            get;
        }

        bool Enabled {
            get;
        }

        bool ShowItemsInFormCaption {
            get;
        }

        bool SupportsKeyTips {
            get;
        }

        bool CaptureF10Key {
            get;
        }

        int TitleBarHeight {
            get;
        }

        Rectangle MinimizeButtonBounds {
            get;
        }

        Rectangle MaximizeButtonBounds {
            get;
        }

        Rectangle CloseButtonBounds {
            get;
        }

        Rectangle CaptionBounds {
            get;
        }

        /// <summary>
        /// This is the only member with a setter.
        /// </summary>
        bool InMdiActivate {
            get;
            set;
        }

        /// <summary>
        /// Takes the same seven button flags as AttachToRibbonForm, in the same order, for changes
        /// made after attaching.
        /// </summary>
        void UpdateButtonState(
            bool helpVisible,
            bool minimizeVisible,
            bool minimizeEnabled,
            bool maximizeVisible,
            bool maximizeEnabled,
            bool closeVisible,
            bool closeEnabled);

        void SetWindowIcon(Image windowIcon);

        void SetWindowCaption(string windowCaption);

        void SetChildFormCaption(string childFormCaption);

        void UpdateCaptionActive(bool captionActive);

        /// <summary>
        /// Tests a point given as separate x and y coordinates.
        /// </summary>
        bool InTabFreeArea(int x, int y);

        void SetRibbonStyle(RibbonStyle rs);

        void UpdateWindowsStyle();

        void OnFormStateChanged(FormWindowState state, FormBorderStyle border, bool captionActive);

        void OnChildWindowMaximized(Form childForm);

        void OnChildWindowRestored();

        /// <summary>
        /// Takes a width and height.
        /// </summary>
        void UpdateHiddenMode(int width, int height);

        void Invalidate();

    }
}
