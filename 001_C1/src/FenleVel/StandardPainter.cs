 /*
  * Paints text boxes, combo boxes, push buttons, check boxes and radio buttons with classic Win32
  * GDI calls: sunken edges and frame controls from the system, plus solid fills and text through
  * the GdiDc wrapper. Wherever a passed color is empty, a system color stands in: Window for
  * backgrounds, WindowText or COLOR_BTNTEXT for text, ButtonFace for button faces. The methods
  * override PainterBase hooks and draw only what each call receives, so they keep no state between
  * calls.
  */
 using System;
 using System.Drawing;
 using System.Drawing.Drawing2D;
 using C1.Util.Win;

 namespace C1.FenleVel
 {
  internal class StandardPainter : PainterBase
  {
   /// <summary>
   /// Margin in unzoomed pixels between a text box's bounds and its content area;
   /// GetTextBoxContentAreaBounds passes it together with the zoom factor to OffsetRect.
   /// </summary>
   public const int
    c_TextBoxContentAreaMargin = 2; // text box

   public override Rectangle GetTextBoxContentAreaBounds(Rectangle bounds, double zoomFactor)
   {
    return OffsetRect(bounds, zoomFactor, c_TextBoxContentAreaMargin);
   }

   /// <summary>
   /// The sunken edge is drawn only when borderVisible is set, before the fill; an empty backColor
   /// is filled with SystemColors.Window.
   /// </summary>
   protected override void DrawTextBox(IntPtr controlHandle, GraphicsUtils.GdiDc dc, Rectangle bounds, ControlStateEnum state, Color backColor,
    Color foreColor, bool borderVisible)
   {
    var rc = new Win32.RECT(bounds);
    if (borderVisible)
     Win32.DrawEdge(dc.Dc, ref rc, Win32.DrawEdgeType.Sunken, Win32.DrawEdgeFlags.All);
    if (Utils.IsColorEmpty(backColor))
     dc.FillRect(rc, SystemColors.Window);
    else
     dc.FillRect(rc, backColor);
   }

   protected override void DrawComboBoxButton(IntPtr controlHandle, GraphicsUtils.GdiDc dc, Rectangle bounds, ControlStateEnum state)
   {
    var rc = new Win32.RECT(bounds);
    Win32.DrawFrameControl(dc.Dc, ref rc, Win32.ControlType.ScrollBar, (uint)Win32.MenuArrowState.ScrollDn | ControlStateToDFCS(state));
   }

   protected override void DrawComboBox(IntPtr controlHandle, GraphicsUtils.GdiDc dc, Rectangle bounds, ControlStateEnum state, Color backColor,
    Color foreColor, string s, Font f, Rectangle textBounds, bool drawText, bool borderVisible)
   {
    // Replacing an empty backColor here also feeds finalBackColor below, so unfocused text sits on
    // SystemColors.Window rather than on an empty color.
    if (Utils.IsColorEmpty(backColor))
     backColor = SystemColors.Window;

    var rc = new Win32.RECT(bounds);
    if (borderVisible)
     Win32.DrawEdge(dc.Dc, ref rc, Win32.DrawEdgeType.Sunken, Win32.DrawEdgeFlags.All);
    if (Utils.IsColorEmpty(backColor))
     dc.FillRect(rc, SystemColors.Window);
    else
     dc.FillRect(rc, backColor);

    if (drawText)
    {
     var finalBackColor = backColor;
     // Disabled is tested first, so Disabled|Focused gives GrayText while finalBackColor stays
     // backColor; the focused block below still fills textBounds with that plain color and draws
     // the focus rectangle.
     if ((state & ControlStateEnum.Disabled) != 0)
      foreColor = SystemColors.GrayText;
     else if ((state & ControlStateEnum.Focused) != 0)
     {
      foreColor = SystemColors.HighlightText;
      finalBackColor = SystemColors.Highlight;
     }
     else if (Utils.IsColorEmpty(foreColor))
      foreColor = SystemColors.WindowText;
     // The highlight fill must come before the focus rectangle and the text, or it would paint
     // over both.
     if ((state & ControlStateEnum.Focused) != 0)
     {
      dc.FillRect(textBounds, finalBackColor);
      dc.DrawFocusRect(textBounds);
     }
     dc.DrawText(s, textBounds, f, foreColor, (uint)(Win32.DrawTextFormatFlags.NoPrefix | Win32.DrawTextFormatFlags.VerticalCenter));
    }
   }

   protected override void DrawButton(IntPtr handle, GraphicsUtils.GdiDc dc, Rectangle bounds, ControlStateEnum state, Color backColor,
    Color foreColor, string s, Font f, ContentAlignment textAlign)
   {
    // Not pushed: an optional one-pixel black frame for a Default button, then two one-pixel 3D
    // frames, each shrinking rc. For a 75x23 non-default button the face fill covers 71x19, and
    // text and focus use 69x17.
    var rc = new Win32.RECT(bounds);
    if ((state & ControlStateEnum.Pushed) == 0)
    {
     if ((state & ControlStateEnum.Default) != 0) // button default
     {
      dc.DrawFrameRectangle(rc, Color.Black);
      rc.Inflate(-1, -1);
     }
     dc.DrawComplexFrame(rc, SystemColors.ButtonHighlight, COLOR_3DDKSHADOW);
     rc.Inflate(-1, -1);
     dc.DrawComplexFrame(rc, COLOR_3DLIGHT, SystemColors.ButtonShadow);
     rc.Inflate(-1, -1);
    }
    else
    {
     // Pushed: a black frame and a flat shadow frame replace the raised 3D frames, which shrinks
     // rc by the same two pixels per side as a non-default raised button.
     dc.DrawFrameRectangle(rc, Color.Black);
     rc.Inflate(-1, -1);
     dc.DrawComplexFrame(rc, SystemColors.ButtonShadow, SystemColors.ButtonShadow);
     rc.Inflate(-1, -1);
    }
    if (Utils.IsColorEmpty(backColor))
     backColor = SystemColors.ButtonFace;
    dc.FillRect(rc, backColor);
    rc.Inflate(-1, -1);
    if ((state & ControlStateEnum.Focused) != 0)
     dc.DrawFocusRect(rc);
    // While pushed, the text rectangle is shifted one pixel right and down; the focus rectangle
    // has already been drawn at the unshifted position.
    if ((state & ControlStateEnum.Pushed) != 0)
     rc.Offset(1, 1);
    if (Utils.IsColorEmpty(foreColor))
     foreColor = COLOR_BTNTEXT;
    // A disabled button draws its text with DrawDisabledText, which takes no color, so foreColor
    // matters only when the button is enabled.
    if ((state & ControlStateEnum.Disabled) != 0) // button disabled
     dc.DrawDisabledText(s, rc, f, (uint)Win32.DrawTextFormatFlags.WordBreak | ContentAlignmentToDT(textAlign));
    else
     dc.DrawText(s, rc, f, foreColor, (uint)Win32.DrawTextFormatFlags.WordBreak | ContentAlignmentToDT(textAlign));
   }

   protected override void DrawCheckBoxText(IntPtr controlHandle, GraphicsUtils.GdiDc dc, Rectangle bounds, ControlStateEnum state, Color foreColor,
    string s, Font f, ContentAlignment textAlign)
   {
    // Disabled text ignores foreColor; otherwise an empty foreColor becomes COLOR_BTNTEXT, and the
    // text wraps at word breaks with the alignment mapped by ContentAlignmentToDT.
    if ((state & ControlStateEnum.Disabled) != 0)
     dc.DrawDisabledText(s, bounds, f, (int)Win32.DrawTextFormatFlags.WordBreak | (int)ContentAlignmentToDT(textAlign));
    else
    {
     if (Utils.IsColorEmpty(foreColor))
      foreColor = COLOR_BTNTEXT;
     dc.DrawText(s, bounds, f, foreColor, (int)Win32.DrawTextFormatFlags.WordBreak | (int)ContentAlignmentToDT(textAlign));
    }
   }

   protected override void DrawCheckBoxCheck(IntPtr controlHandle, GraphicsUtils.GdiDc dc, Rectangle bounds, ControlStateEnum state)
   {
    var rc = new Win32.RECT(bounds);
    // An indeterminate check box is drawn as an inactive checked box; any other state passes
    // ButtonCheck, with the check state coming from the bits ControlStateToDFCS adds.
    Win32.DrawFrameControl(dc.Dc, ref rc, Win32.ControlType.Button, (uint)((state & ControlStateEnum.Indeterminate) == 0 ? Win32.MenuArrowState.ButtonCheck : Win32.MenuArrowState.Checked | Win32.MenuArrowState.Inactive) | ControlStateToDFCS(state));
   }

   protected override void DrawRadioButtonText(IntPtr controlHandle, GraphicsUtils.GdiDc dc, Rectangle bounds, ControlStateEnum state, Color foreColor,
    string s, Font f, ContentAlignment textAlign)
   {
    if ((state & ControlStateEnum.Disabled) != 0)
     dc.DrawDisabledText(s, bounds, f, (int)Win32.DrawTextFormatFlags.WordBreak | (int)ContentAlignmentToDT(textAlign));
    else
    {
     if (Utils.IsColorEmpty(foreColor))
      foreColor = COLOR_BTNTEXT;
     dc.DrawText(s, bounds, f, foreColor, (int)Win32.DrawTextFormatFlags.WordBreak | (int)ContentAlignmentToDT(textAlign));
    }
   }

   /// <summary>
   /// Unlike the check box, a radio button has no indeterminate case here; the radio style is
   /// combined with whatever ControlStateToDFCS gives for the state.
   /// </summary>
   protected override void DrawRadioButtonCheck(IntPtr controlHandle, GraphicsUtils.GdiDc dc, Rectangle bounds, ControlStateEnum state)
   {
    var rc = new Win32.RECT(bounds);
    Win32.DrawFrameControl(dc.Dc, ref rc, Win32.ControlType.Button, Win32.DFCS_BUTTONRADIO | ControlStateToDFCS(state));
   }
  }
 }
