/*
 * Paints flat, classic-looking input controls onto a GDI device context by overriding the
 * StandardPainter drawing hooks. Text boxes and combo boxes fill with the given back color, or
 * SystemColors.Window when it is empty, and add a WindowFrame outline only when a border is
 * requested. Buttons, check boxes and radio buttons choose their system colors from the
 * ControlStateEnum flags, and the order of the flag tests decides which state wins when several
 * are set. Every method draws directly with the GdiDc helpers or Win32 calls and returns nothing,
 * so callers only need to supply bounds already scaled for the current zoom.
 */
using C1.Util.Win;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Text;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;

namespace C1.FenleVel
{
    //~/Designer/WinFormsPainting/WinFormsPainter.cs

    internal class AcrobatPainter : StandardPainter
    {
        /// <summary>
        /// Delegates to the inherited OffsetRect, passing 1 as its final argument along with the
        /// zoom factor.
        /// </summary>
        public override Rectangle GetTextBoxContentAreaBounds(Rectangle bounds, double zoomFactor)
        {
            return OffsetRect(bounds, zoomFactor, 1);
        }

        protected override void DrawTextBox(IntPtr controlHandle, GraphicsUtils.GdiDc dc, Rectangle bounds, ControlStateEnum state, Color backColor, Color foreColor, bool borderVisible)
        {

            // A bordered box draws the outline and the fill in one Rectangle call. Without a
            // border, only the interior is filled, so nothing marks the edge.
            if (borderVisible)
            {
                if (Utils.IsColorEmpty(backColor))
                    dc.Rectangle(bounds, SystemColors.WindowFrame, SystemColors.Window);
                else
                    dc.Rectangle(bounds, SystemColors.WindowFrame, backColor);
            }
            else
            {
                if (Utils.IsColorEmpty(backColor))
                    dc.FillRect(bounds, SystemColors.Window);
                else
                    dc.FillRect(bounds, backColor);
            }
        }

        /// <summary>
        /// Converts the bounds to a Win32 RECT and lets Windows draw the classic scroll-down arrow
        /// button, with the control state mapped to DFCS flags by ControlStateToDFCS.
        /// </summary>
        protected override void DrawComboBoxButton(IntPtr controlHandle, GraphicsUtils.GdiDc dc, Rectangle bounds, ControlStateEnum state)
        {
            Win32.RECT rc = new Win32.RECT(bounds);
            Win32.DrawFrameControl(dc.Dc, ref rc, Win32.DFC_SCROLL, Win32.DFCS_SCROLLDOWN | ControlStateToDFCS(state));
        }

        protected override void DrawComboBox(IntPtr controlHandle, GraphicsUtils.GdiDc dc, Rectangle bounds, ControlStateEnum state, Color backColor, Color foreColor, string s, Font f, Rectangle textBounds, bool drawText, bool borderVisible)
        {
            if (borderVisible)
            {

                if (Utils.IsColorEmpty(backColor))
                    dc.Rectangle(bounds, SystemColors.WindowFrame, SystemColors.Window);
                else
                    dc.Rectangle(bounds, SystemColors.WindowFrame, backColor);
                bounds.Inflate(-1, -1);
            }
            else
            {
                if (Utils.IsColorEmpty(backColor))
                    dc.FillRect(bounds, SystemColors.Window);
                else
                    dc.FillRect(bounds, backColor);
            }

            // Text colors are picked in precedence order: disabled gives GrayText, otherwise focus
            // gives HighlightText on Highlight, otherwise an empty fore color falls back to
            // WindowText. A disabled but focused box still gets the fill and focus rectangle
            // below, using the unchanged backColor.
            if (drawText)
            {
                Color back = backColor;
                if ((state & ControlStateEnum.Disabled) != 0)
                    foreColor = SystemColors.GrayText;
                else if ((state & ControlStateEnum.Focused) != 0)
                {
                    foreColor = SystemColors.HighlightText;
                    back = SystemColors.Highlight;
                }
                else if (Utils.IsColorEmpty(foreColor))
                    foreColor = SystemColors.WindowText;
                if ((state & ControlStateEnum.Focused) != 0)
                {
                    dc.FillRect(textBounds, back);
                    dc.DrawFocusRect(textBounds);
                }

                // DT_NOPREFIX keeps an ampersand in the item text from being drawn as a mnemonic
                // underline.
                dc.DrawText(s, textBounds, f, foreColor, Win32.DT_LEFT | Win32.DT_VCENTER | Win32.DT_NOPREFIX);
            }
        }

        protected override void DrawButton(IntPtr handle, GraphicsUtils.GdiDc dc, Rectangle bounds, ControlStateEnum state, Color backColor, Color foreColor, string s, Font f, System.Drawing.ContentAlignment textAlign)
        {

            // A default button gets an extra outer frame and is shrunk first, so the body drawn
            // next sits inside it. Example: a 75x23 default button is framed at 75x23, its body is
            // 73x21, and after the inset of 2 below the focus and text area is 69x17.
            if ((state & ControlStateEnum.Default) != 0)
            {
                dc.FrameRect(bounds, SystemColors.WindowFrame);
                bounds.Inflate(-1, -1);
            }
            if (Utils.IsColorEmpty(backColor))
                dc.Rectangle(bounds, SystemColors.WindowFrame, SystemColors.ButtonFace);
            else
                dc.Rectangle(bounds, SystemColors.WindowFrame, backColor);
            bounds.Inflate(-2, -2);

            if ((state & ControlStateEnum.Focused) != 0)
                dc.DrawFocusRect(bounds);

            // Shifting the text by one pixel right and down when pushed gives the pressed look
            // without changing the border.
            if ((state & ControlStateEnum.Pushed) != 0)
                bounds.Offset(1, 1);

            if (Utils.IsColorEmpty(foreColor))
                foreColor = COLOR_BTNTEXT;

            // Disabled text ignores foreColor entirely; DrawDisabledText chooses its own look.
            if ((state & ControlStateEnum.Disabled) != 0)
                dc.DrawDisabledText(s, bounds, f, Win32.DT_WORDBREAK | (int)ContentAlignmentToDT(textAlign));
            else
                dc.DrawText(s, bounds, f, foreColor, Win32.DT_WORDBREAK | (int)ContentAlignmentToDT(textAlign));
        }

        protected override void DrawCheckBoxText(IntPtr controlHandle, GraphicsUtils.GdiDc dc, Rectangle bounds, ControlStateEnum state, Color foreColor, string s, Font f, System.Drawing.ContentAlignment textAlign)
        {
            if ((state & ControlStateEnum.Disabled) != 0)
                dc.DrawDisabledText(s, bounds, f, Win32.DT_WORDBREAK | (int)ContentAlignmentToDT(textAlign));
            else
            {
                if (Utils.IsColorEmpty(foreColor))
                    foreColor = COLOR_BTNTEXT;
                dc.DrawText(s, bounds, f, foreColor, Win32.DT_WORDBREAK | (int)ContentAlignmentToDT(textAlign));
            }
        }

        /// <summary>
        /// Draws a one-pixel WindowFrame square, then fills the inside. Disabled wins over
        /// indeterminate, which wins over pushed. An indeterminate box draws the same check mark as
        /// a checked one, told apart only by its ButtonShadow mark on a ButtonHighlight fill.
        /// </summary>
        protected override void DrawCheckBoxCheck(IntPtr controlHandle, GraphicsUtils.GdiDc dc, Rectangle bounds, ControlStateEnum state)
        {
            dc.FrameRect(bounds, SystemColors.WindowFrame);
            bounds.Inflate(-1, -1);
            Color backColor, foreColor;

            if ((state & ControlStateEnum.Disabled) != 0)
            {
                backColor = SystemColors.ButtonFace;
                foreColor = SystemColors.ButtonShadow;
            }
            else if ((state & ControlStateEnum.Indeterminate) != 0)
            {
                backColor = SystemColors.ButtonHighlight;
                foreColor = SystemColors.ButtonShadow;
            }
            else if ((state & ControlStateEnum.Pushed) != 0)
            {
                backColor = SystemColors.ButtonFace;
                foreColor = SystemColors.WindowText;
            }
            else
            {
                backColor = SystemColors.Window;
                foreColor = SystemColors.WindowText;
            }

            dc.FillRect(bounds, backColor);
            if ((state & ControlStateEnum.Checked) != 0 ||
                (state & ControlStateEnum.Indeterminate) != 0)
                dc.DrawCheck(bounds, foreColor);
        }

        protected override void DrawRadioButtonText(IntPtr controlHandle, GraphicsUtils.GdiDc dc, Rectangle bounds, ControlStateEnum state, Color foreColor, string s, Font f, System.Drawing.ContentAlignment textAlign)
        {
            if ((state & ControlStateEnum.Disabled) != 0)
                dc.DrawDisabledText(s, bounds, f, Win32.DT_WORDBREAK | (int)ContentAlignmentToDT(textAlign));
            else
            {
                if (Utils.IsColorEmpty(foreColor))
                    foreColor = COLOR_BTNTEXT;
                dc.DrawText(s, bounds, f, foreColor, Win32.DT_WORDBREAK | (int)ContentAlignmentToDT(textAlign));
            }
        }

        /// <summary>
        /// Insets by 1 and draws the outer circle, then insets by 3 more for the dot. Example:
        /// 13x13 bounds give an 11x11 circle and a 5x5 dot. Unlike the check box, there is no
        /// indeterminate case here.
        /// </summary>
        protected override void DrawRadioButtonCheck(IntPtr controlHandle, GraphicsUtils.GdiDc dc, Rectangle bounds, ControlStateEnum state)
        {
            bounds.Inflate(-1, -1);
            Color backColor, foreColor;

            if ((state & ControlStateEnum.Disabled) != 0)
            {
                backColor = SystemColors.ButtonFace;
                foreColor = SystemColors.ButtonShadow;
            }
            else if ((state & ControlStateEnum.Pushed) != 0)
            {
                backColor = SystemColors.ButtonFace;
                foreColor = SystemColors.WindowText;
            }
            else
            {
                backColor = SystemColors.Window;
                foreColor = SystemColors.WindowText;
            }

            dc.Ellipse(bounds, SystemColors.WindowText, backColor);
            bounds.Inflate(-3, -3);
            if ((state & ControlStateEnum.Checked) != 0)
                dc.Ellipse(bounds, SystemColors.WindowText, SystemColors.WindowText);
        }
    }
}
