 /*
  * Paints the same controls through a Windows visual-style theme whenever XPTheme.Available is
  * true, and otherwise passes each call to the classic StandardPainter drawing. Each control state
  * is mapped to a theme part state; text, border and fill are then layered with theme background
  * drawing, and a clip region keeps later layers off earlier ones. The Prepare*Background methods
  * paint the parent behind theme parts that are partially transparent. One theme wrapper is kept
  * in _xpTheme: it is rebuilt when the system visual style changes, and Dispose releases it and
  * unhooks the system event.
  */
 using System;
 using Microsoft.Win32;
 using System.Drawing;
 using System.Drawing.Drawing2D;
 using C1.Util.Win;

 namespace C1.FenleVel
 {
  internal class WinXpPainter : StandardPainter, IDisposable
  {
   /// <summary>
   /// The static UserPreferenceChanged event keeps a reference to this painter through the handler
   /// until Dispose removes it.
   /// </summary>
   public WinXpPainter()
   {
    _xpTheme = new XPTheme();
    SystemEvents.UserPreferenceChanged += OnUserPreferenceChanged;
   }

   ~WinXpPainter()
   {
    Dispose();
   }

   /// <summary>
   /// The old theme wrapper is disposed before the new one is built, all inside the lock, so later
   /// drawing uses handles that match the current visual style.
   /// </summary>
   private void RecreateTheme()
   {
    lock (PainterBase.WinXpPainter)
    {
     ((IDisposable)_xpTheme).Dispose();
     _xpTheme = new XPTheme();
    }
   }

   private void OnUserPreferenceChanged(object sender, UserPreferenceChangedEventArgs e)
   {
    // Only visual-style changes rebuild the theme; other preference categories are ignored.
    if (e.Category == UserPreferenceCategory.VisualStyle)
     RecreateTheme();
   }

   /// <summary>
   /// The checks run in priority order, so for example Focused|Disabled maps to ETS_FOCUSED and
   /// Hot|ReadOnly maps to ETS_HOT.
   /// </summary>
   private static EDITTEXT ControlStateToEditState(ControlStateEnum state)
   {
    if ((state & ControlStateEnum.Focused) != 0)
     return EDITTEXT.ETS_FOCUSED;
    if ((state & ControlStateEnum.Disabled) != 0)
     return EDITTEXT.ETS_DISABLED;
    if ((state & ControlStateEnum.Hot) != 0)
     return EDITTEXT.ETS_HOT;
    if ((state & ControlStateEnum.ReadOnly) != 0)
     return EDITTEXT.ETS_READONLY;
    return EDITTEXT.ETS_NORMAL;
   }

   /// <summary>
   /// Disabled outranks Pushed, which outranks Hot; the Focused flag has no combo-button state of
   /// its own and yields CBXS_NORMAL.
   /// </summary>
   private static COMBOBOX ControlStateToComboBoxState(ControlStateEnum state)
   {
    if ((state & ControlStateEnum.Disabled) != 0)
     return COMBOBOX.CBXS_DISABLED;
    if ((state & ControlStateEnum.Pushed) != 0)
     return COMBOBOX.CBXS_PRESSED;
    if ((state & ControlStateEnum.Hot) != 0)
     return COMBOBOX.CBXS_HOT;
    return COMBOBOX.CBXS_NORMAL;
   }

   /// <summary>
   /// Default has the lowest priority: Default|Hot gives PBS_HOT, and only an otherwise plain
   /// default button gets PBS_DEFAULTED.
   /// </summary>
   private static PUSHBUTTON ControlStateToPushButtonState(ControlStateEnum state)
   {
    if ((state & ControlStateEnum.Disabled) != 0)
     return PUSHBUTTON.PBS_DISABLED;
    if ((state & ControlStateEnum.Pushed) != 0)
     return PUSHBUTTON.PBS_PRESSED;
    if ((state & ControlStateEnum.Hot) != 0)
     return PUSHBUTTON.PBS_HOT;
    if ((state & ControlStateEnum.Default) != 0)
     return PUSHBUTTON.PBS_DEFAULTED;
    return PUSHBUTTON.PBS_NORMAL;
   }

   /// <summary>
   /// Checked is tested before Unchecked; a state with neither flag falls to the mixed state.
   /// </summary>
   private static CHECKBOX CheckBoxSelect(ControlStateEnum state, CHECKBOX checkedState, CHECKBOX uncheckedState, CHECKBOX indeterminateState)
   {
    if ((state & ControlStateEnum.Checked) != 0)
     return checkedState;
    if ((state & ControlStateEnum.Unchecked) != 0)
     return uncheckedState;
    return indeterminateState;
   }

   /// <summary>
   /// The choice is made on two levels, interaction first and check flag second:
   /// Disabled|Pushed|Checked gives CBS_CHECKEDDISABLED, and Hot alone, with no check flag, gives
   /// CBS_MIXEDHOT.
   /// </summary>
   private static CHECKBOX ControlStateToCheckBoxState(ControlStateEnum state)
   {
    if ((state & ControlStateEnum.Disabled) != 0)
     return CheckBoxSelect(state, CHECKBOX.CBS_CHECKEDDISABLED, CHECKBOX.CBS_UNCHECKEDDISABLED, CHECKBOX.CBS_MIXEDDISABLED);
    if ((state & ControlStateEnum.Pushed) != 0)
     return CheckBoxSelect(state, CHECKBOX.CBS_CHECKEDPRESSED, CHECKBOX.CBS_UNCHECKEDPRESSED, CHECKBOX.CBS_MIXEDPRESSED);
    if ((state & ControlStateEnum.Hot) != 0)
     return CheckBoxSelect(state, CHECKBOX.CBS_CHECKEDHOT, CHECKBOX.CBS_UNCHECKEDHOT, CHECKBOX.CBS_MIXEDHOT);
    return CheckBoxSelect(state, CHECKBOX.CBS_CHECKEDNORMAL, CHECKBOX.CBS_UNCHECKEDNORMAL, CHECKBOX.CBS_MIXEDNORMAL);
   }

   /// <summary>
   /// Any state without Checked counts as unchecked, because radio buttons have no mixed state
   /// here.
   /// </summary>
   private static RADIOBUTTON RadioButtonSelect(ControlStateEnum state, RADIOBUTTON checkedState, RADIOBUTTON uncheckedState)
   {
    if ((state & ControlStateEnum.Checked) != 0)
     return checkedState;
    return uncheckedState;
   }

   private static RADIOBUTTON ControlStateToRadioButtonState(ControlStateEnum state)
   {
    if ((state & ControlStateEnum.Disabled) != 0)
     return RadioButtonSelect(state, RADIOBUTTON.RBS_CHECKEDDISABLED, RADIOBUTTON.RBS_UNCHECKEDDISABLED);
    if ((state & ControlStateEnum.Pushed) != 0)
     return RadioButtonSelect(state, RADIOBUTTON.RBS_CHECKEDPRESSED, RADIOBUTTON.RBS_UNCHECKEDPRESSED);
    if ((state & ControlStateEnum.Hot) != 0)
     return RadioButtonSelect(state, RADIOBUTTON.RBS_CHECKEDHOT, RADIOBUTTON.RBS_UNCHECKEDHOT);
    return RadioButtonSelect(state, RADIOBUTTON.RBS_CHECKEDNORMAL, RADIOBUTTON.RBS_UNCHECKEDNORMAL);
   }

   /// <summary>
   /// Draws text in a temporary GDI font made from f; an empty color lets the theme pick the text
   /// color for the class, part and state, and any other color is applied directly with
   /// SetTextColor.
   /// </summary>
   private void DrawText(IntPtr dc, Win32.RECT rc, string s, Font f, Color color, uint formatFlags, CLASSES controlClass, int iPartId,
    int iStateId, ControlStateEnum state)
   {
    // Null or empty text returns before any font is created, so there is nothing to clean up.
    if (s == null || s.Length <= 0)
     return;

    var logFont = new Win32.LOGFONT();
    GraphicsUtils.ToLogFont(f, logFont);
    var logFontHandle = Win32.CreateFontIndirect(logFont);
    var hReplFont = Win32.SelectObject(dc, logFontHandle);
    // The previous font and background mode are saved here so they can be put back after drawing.
    var oldTextMode = Win32.SetBkMode(dc, 1);

    // The rectangle is adjusted for the text and format flags before either draw path uses it.
    GraphicsUtils.GdiDc.AdjustTextRect(dc, s, ref rc, formatFlags);

    if (Utils.IsColorEmpty(color))
     _xpTheme.DrawText(controlClass, dc, iPartId, iStateId, s, (int)formatFlags, rc.ToRectangle());
    else
    {
     // The old text color is restored straight after drawing, so later output on the same DC is
     // unaffected.
     int oldColor = Win32.SetTextColor(dc, ColorTranslator.ToWin32(color));
     Win32.DrawText(dc, s, s.Length, ref rc, formatFlags);
     Win32.SetTextColor(dc, oldColor);
    }
    // The original font is selected back before DeleteObject runs, because GDI should not delete a
    // font that is still selected into a device context.
    Win32.SetBkMode(dc, oldTextMode);
    Win32.SelectObject(dc, hReplFont);
    Win32.DeleteObject(logFontHandle);
   }

   private void DrawText(IntPtr dc, Rectangle bounds, string s, Font f, Color color, uint formatFlags, CLASSES controlClass, int iPartId,
    int iStateId, ControlStateEnum state)
   {
    DrawText(dc, new Win32.RECT(bounds), s, f, color, formatFlags, controlClass, iPartId, iStateId, state);
   }

   /// <summary>
   /// Setting _xpTheme to null makes a second call, such as the one from the finalizer, skip
   /// disposing the theme again.
   /// </summary>
   public void Dispose()
   {
    if (_xpTheme != null)
    {
     ((IDisposable)_xpTheme).Dispose();
     _xpTheme = null;
    }
    SystemEvents.UserPreferenceChanged -= OnUserPreferenceChanged;
   }

   private XPTheme _xpTheme;

   /// <summary>
   /// Theme insets are scaled by the zoom factor: with bounds (0,0,100,20), a theme content rect of
   /// (2,2,96,16) and zoom 1.5, the result is left 3, top 3, width 100-6=94 and height 20-6=14.
   /// </summary>
   public override Rectangle GetTextBoxContentAreaBounds(Rectangle bounds, double zoomFactor)
   {
    Rectangle r, res;
    if (XPTheme.Available)
    {
     // A screen DC is used only for measuring, and the finally block releases it even if the theme
     // call throws.
     IntPtr dc = Win32.GetDC(IntPtr.Zero);
     try
     {
      r = _xpTheme.GetBackgroundContentRect(CLASSES.EDIT, dc, (int)EDITPARTS.EP_EDITTEXT, (int)EDITTEXT.ETS_NORMAL, bounds);
      res = new Rectangle(
       bounds.Left + Utils.Round((r.Left - bounds.Left) * zoomFactor),
       bounds.Top + Utils.Round((r.Top - bounds.Top) * zoomFactor),
       bounds.Width - Utils.Round((bounds.Width - r.Width) * zoomFactor),
       bounds.Height - Utils.Round((bounds.Height - r.Height) * zoomFactor)
       );
     }
     finally
     {
      Win32.ReleaseDC(IntPtr.Zero, dc);
     }
    }
    else
     return base.GetTextBoxContentAreaBounds(bounds, zoomFactor);
    return res;
   }

   protected override void PrepareTextBoxBackground(IntPtr controlHandle, GraphicsUtils.GdiDc dc, Rectangle bounds, ControlStateEnum state)
   {
    // The parent is painted behind the text box only when the theme reports that the edit part is
    // partially transparent in the mapped state.
    if (_xpTheme.IsThemeBackgroundPartiallyTransparent((int)EDITPARTS.EP_EDITTEXT, (int)ControlStateToEditState(state), CLASSES.EDIT))
     XPTheme.DrawParentBackground(controlHandle, dc.Dc, bounds);
   }

   protected override void DrawTextBox(IntPtr controlHandle, GraphicsUtils.GdiDc dc, Rectangle bounds, ControlStateEnum state, Color backColor,
    Color foreColor, bool borderVisible)
   {
    // Without a border, an empty backColor draws nothing, which leaves whatever
    // PrepareTextBoxBackground painted.
    if (XPTheme.Available)
    {
     int stateId = (int)ControlStateToEditState(state);
     if (borderVisible)
     {
      if (Utils.IsColorEmpty(backColor))
       _xpTheme.DrawBackground(CLASSES.EDIT, dc.Dc, (int)EDITPARTS.EP_EDITTEXT, stateId, bounds);
      else
      {
       // The custom color fills only the theme content rectangle. That area is then Xor-clipped
       // before the themed background is drawn over the full bounds, so the border surrounds the
       // fill.
       Rectangle clipRectangle = _xpTheme.GetBackgroundContentRect(CLASSES.EDIT, dc.Dc, (int)EDITPARTS.EP_EDITTEXT, stateId, bounds);
       dc.FillRect(clipRectangle, backColor);
       dc.SetClipRegion(clipRectangle, GraphicsUtils.GdiDc.ClipData.Xor);
       _xpTheme.DrawBackground(CLASSES.EDIT, dc.Dc, (int)EDITPARTS.EP_EDITTEXT, stateId, bounds);
      }
     }
     else if (!Utils.IsColorEmpty(backColor))
      dc.FillRect(bounds, backColor);
    }
    else
     base.DrawTextBox(controlHandle, dc, bounds, state, backColor, foreColor, borderVisible);
   }

   protected override void PrepareComboBoxButtonBackground(IntPtr controlHandle, GraphicsUtils.GdiDc dc, Rectangle bounds, ControlStateEnum state)
   {
    if (_xpTheme.IsThemeBackgroundPartiallyTransparent((int)COMBOBOXPATS.CP_DROPDOWNBUTTON, (int)ControlStateToComboBoxState(state), CLASSES.COMBOBOX))
     XPTheme.DrawParentBackground(controlHandle, dc.Dc, bounds);
   }

   protected override void DrawComboBoxButton(IntPtr controlHandle, GraphicsUtils.GdiDc dc, Rectangle bounds, ControlStateEnum state)
   {
    if (XPTheme.Available)
    {
     int stateId = (int)ControlStateToComboBoxState(state);
     _xpTheme.DrawBackground(CLASSES.COMBOBOX, dc.Dc, (int)COMBOBOXPATS.CP_DROPDOWNBUTTON, stateId, bounds);
    }
    else
     base.DrawComboBoxButton(controlHandle, dc, bounds, state);
   }

   protected override void PrepareComboBoxBackground(IntPtr controlHandle, GraphicsUtils.GdiDc dc, Rectangle bounds, ControlStateEnum state)
   {
    // The combo box body is tested against the edit part and state, the same parts used when the
    // body is drawn.
    if (_xpTheme.IsThemeBackgroundPartiallyTransparent((int)EDITPARTS.EP_EDITTEXT, (int)ControlStateToEditState(state), CLASSES.EDIT))
     XPTheme.DrawParentBackground(controlHandle, dc.Dc, bounds);
   }

   protected override void DrawComboBox(IntPtr controlHandle, GraphicsUtils.GdiDc dc, Rectangle bounds, ControlStateEnum state, Color backColor,
    Color foreColor, string s, Font f, Rectangle textBounds, bool drawText, bool borderVisible)
   {
    if (XPTheme.Available)
    {
     int stateId = (int)ControlStateToEditState(state);
     // Focused text is drawn first on a highlight fill with a focus rectangle, then clipped out,
     // so the border and background drawn afterwards keep it.
     if (drawText && (state & ControlStateEnum.Focused) != 0)
     {
      dc.FillRect(textBounds, SystemColors.Highlight);
      dc.DrawFocusRect(textBounds);
      DrawText(dc.Dc, textBounds, s, f, foreColor, (uint)Win32.DrawTextFormatFlags.VerticalCenter,
       CLASSES.EDIT, (int)EDITPARTS.EP_EDITTEXT, (int)ControlStateToEditState(state), state);
      dc.SetClipRegion(textBounds, GraphicsUtils.GdiDc.ClipData.Xor);
     }
     if (borderVisible)
     {
      if (Utils.IsColorEmpty(backColor))
      {
       _xpTheme.DrawBackground(CLASSES.EDIT, dc.Dc, (int)EDITPARTS.EP_EDITTEXT, stateId, bounds);
       // Unfocused text goes on after the themed background, so the background does not cover it.
       if (drawText && (state & ControlStateEnum.Focused) == 0)
        DrawText(dc.Dc, textBounds, s, f, foreColor, (uint)Win32.DrawTextFormatFlags.VerticalCenter,
         CLASSES.EDIT, (int)EDITPARTS.EP_EDITTEXT, (int)ControlStateToEditState(state), state);
      }
      else
      {
       Rectangle clipRectangle = _xpTheme.GetBackgroundContentRect(CLASSES.EDIT, dc.Dc, (int)EDITPARTS.EP_EDITTEXT, stateId, bounds);
       dc.FillRect(clipRectangle, backColor);
       // Unfocused text is drawn on the custom fill, and the clip is set only when text is drawn
       // at all, before the themed border is painted.
       if (drawText)
       {
        if ((state & ControlStateEnum.Focused) == 0)
         DrawText(dc.Dc, textBounds, s, f, foreColor, (uint)Win32.DrawTextFormatFlags.VerticalCenter,
           CLASSES.EDIT, (int)EDITPARTS.EP_EDITTEXT, (int)ControlStateToEditState(state), state);
        dc.SetClipRegion(clipRectangle, GraphicsUtils.GdiDc.ClipData.Xor);
       }
       _xpTheme.DrawBackground(CLASSES.EDIT, dc.Dc, (int)EDITPARTS.EP_EDITTEXT, stateId, bounds);
      }
     }
     else if (!Utils.IsColorEmpty(backColor))
      dc.FillRect(bounds, backColor);
    }
    else
     base.DrawComboBox(controlHandle, dc, bounds, state, backColor, foreColor, s, f, textBounds, drawText, borderVisible);
   }

   protected override void PrepareButtonBackground(IntPtr controlHandle, GraphicsUtils.GdiDc dc, Rectangle bounds, ControlStateEnum state)
   {
    if (_xpTheme.IsThemeBackgroundPartiallyTransparent((int)BUTTONPARTS.BP_PUSHBUTTON, (int)ControlStateToPushButtonState(state), CLASSES.BUTTON))
     XPTheme.DrawParentBackground(controlHandle, dc.Dc, bounds);
   }

   protected override void DrawButton(IntPtr controlHandle, GraphicsUtils.GdiDc dc, Rectangle bounds, ControlStateEnum state, Color backColor,
    Color foreColor, string s, Font f, ContentAlignment textAlign)
   {
    if (XPTheme.Available)
    {
     int stateId = (int)ControlStateToPushButtonState(state);
     // The content rectangle is computed once; only one of the two branches below shrinks it by
     // one pixel for the text and focus rectangle.
     Rectangle contentArea = _xpTheme.GetBackgroundContentRect(CLASSES.BUTTON, dc.Dc, (int)BUTTONPARTS.BP_PUSHBUTTON, stateId, bounds);
     // With a custom backColor, fill, text and focus rectangle go in first, and the content area
     // is clipped before the themed button is drawn around it.
     if (!Utils.IsColorEmpty(backColor))
     {
      dc.FillRect(contentArea, backColor);
      contentArea.Inflate(-1, -1);
      DrawText(dc.Dc, contentArea, s, f, foreColor, (uint)Win32.DrawTextFormatFlags.WordBreak | ContentAlignmentToDT(textAlign),
       CLASSES.BUTTON, (int)BUTTONPARTS.BP_PUSHBUTTON, stateId, state);
      if ((state & ControlStateEnum.Focused) != 0)
       dc.DrawFocusRect(contentArea);
      dc.SetClipRegion(contentArea, GraphicsUtils.GdiDc.ClipData.Xor);
     }
     _xpTheme.DrawBackground(CLASSES.BUTTON, dc.Dc, (int)BUTTONPARTS.BP_PUSHBUTTON, stateId, bounds);
     // With an empty backColor the themed button face is drawn first, and text and focus go on top
     // of it.
     if (Utils.IsColorEmpty(backColor))
     {
      contentArea.Inflate(-1, -1);
      DrawText(dc.Dc, contentArea, s, f, foreColor, (uint)Win32.DrawTextFormatFlags.WordBreak | ContentAlignmentToDT(textAlign),
       CLASSES.BUTTON, (int)BUTTONPARTS.BP_PUSHBUTTON, stateId, state);
      if ((state & ControlStateEnum.Focused) != 0)
       dc.DrawFocusRect(contentArea);
     }
    }
    else
     base.DrawButton(controlHandle, dc, bounds, state, backColor, foreColor, s, f, textAlign);
   }

   protected override void PrepareCheckBoxBackground(IntPtr controlHandle, GraphicsUtils.GdiDc dc, Rectangle bounds, ControlStateEnum state)
   {
    if (_xpTheme.IsThemeBackgroundPartiallyTransparent((int)BUTTONPARTS.BP_CHECKBOX, (int)ControlStateToCheckBoxState(state), CLASSES.BUTTON))
     XPTheme.DrawParentBackground(controlHandle, dc.Dc, bounds);
   }

   protected override void DrawCheckBoxText(IntPtr controlHandle, GraphicsUtils.GdiDc dc, Rectangle bounds, ControlStateEnum state, Color foreColor,
    string s, Font f, ContentAlignment textAlign)
   {
    // An empty foreColor reaches DrawText unchanged, so the theme supplies the check box text
    // color for the mapped state.
    if (XPTheme.Available)
     DrawText(dc.Dc, bounds, s, f, foreColor, (uint)Win32.DrawTextFormatFlags.WordBreak | ContentAlignmentToDT(textAlign),
      CLASSES.BUTTON, (int)BUTTONPARTS.BP_CHECKBOX, (int)ControlStateToCheckBoxState(state), state);
    else
     base.DrawCheckBoxText(controlHandle, dc, bounds, state, foreColor, s, f, textAlign);
   }

   protected override void DrawCheckBoxCheck(IntPtr controlHandle, GraphicsUtils.GdiDc dc, Rectangle bounds, ControlStateEnum state)
   {
    // Check box and radio glyphs are drawn as theme background parts, with the check and mixed
    // choice already folded into the state id.
    if (XPTheme.Available)
     _xpTheme.DrawBackground(CLASSES.BUTTON, dc.Dc, (int)BUTTONPARTS.BP_CHECKBOX, (int)ControlStateToCheckBoxState(state), bounds);
    else
     base.DrawCheckBoxCheck(controlHandle, dc, bounds, state);
   }

   protected override void PrepareRadioButtonBackground(IntPtr controlHandle, GraphicsUtils.GdiDc dc, Rectangle bounds, ControlStateEnum state)
   {
    if (_xpTheme.IsThemeBackgroundPartiallyTransparent((int)BUTTONPARTS.BP_RADIOBUTTON, (int)ControlStateToRadioButtonState(state), CLASSES.BUTTON))
     XPTheme.DrawParentBackground(controlHandle, dc.Dc, bounds);
   }

   protected override void DrawRadioButtonText(IntPtr controlHandle, GraphicsUtils.GdiDc dc, Rectangle bounds, ControlStateEnum state, Color foreColor,
    string s, Font f, ContentAlignment textAlign)
   {
    if (XPTheme.Available)
     DrawText(dc.Dc, bounds, s, f, foreColor, (uint)Win32.DrawTextFormatFlags.WordBreak | ContentAlignmentToDT(textAlign),
      CLASSES.BUTTON, (int)BUTTONPARTS.BP_RADIOBUTTON, (int)ControlStateToRadioButtonState(state), state);
    else
     base.DrawRadioButtonText(controlHandle, dc, bounds, state, foreColor, s, f, textAlign);
   }

   protected override void DrawRadioButtonCheck(IntPtr controlHandle, GraphicsUtils.GdiDc dc, Rectangle bounds, ControlStateEnum state)
   {
    if (XPTheme.Available)
     _xpTheme.DrawBackground(CLASSES.BUTTON, dc.Dc, (int)BUTTONPARTS.BP_RADIOBUTTON, (int)ControlStateToRadioButtonState(state), bounds);
    else
     base.DrawRadioButtonCheck(controlHandle, dc, bounds, state);
   }
  }
 }
