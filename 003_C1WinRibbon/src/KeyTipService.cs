/*
 * Drives ribbon key tips. Alt and F10 presses decide when to show the root set of tips, and
 * characters typed while tips are shown are then matched against them. Each level of tips comes
 * from an IKeyTipGenerator: its owners are gathered into _ktList and turned into pooled
 * KeyTipWindow instances, and the generator is pushed on _ktStack, whose being non-empty is what
 * KeyTipsVisible reports. A full match runs the owner's action, which may return the next
 * generator to show; Esc closes the current level and goes back to its parent. While tips are
 * shown, a KeyTipEventSink is added to the host and focused, and the control chain that was active
 * before is restored when the tips are hidden.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Forms;
using C1.Framework;

namespace C1.Win.Ribbon
{
  //--------------------------------------------------------------------------
  #region ** KeyTipService

  internal class KeyTipService : IKeyTipService, IDisposable
  {
    /// <summary>
    /// Created on the first accepted Alt press and reused. Its tick shows the root tips if Alt is
    /// still held; if it is still running when Alt is released, the press counts as a quick tap.
    /// </summary>
    private Timer _ktTimer;
    /// <summary>
    /// Set when an Alt press has been accepted and cleared on release or reset, so key-repeat
    /// presses while Alt is held are ignored.
    /// </summary>
    private bool _altDown;
    /// <summary>
    /// Suppresses the root tips for the current press. It is set when a mouse button is down at the
    /// press or at the timer tick, or through NoTipsOnAltUp, and cleared on Alt release and on F10
    /// press.
    /// </summary>
    private bool _noTipsOnAltUp;
    /// <summary>
    /// Path of active controls, captured just before the sink takes focus and walked again when the
    /// tips are hidden.
    /// </summary>
    private List<Control> _activeControlChain;
    private KeyTipEventSink _kte;
    /// <summary>
    /// Pool of windows reused across levels; only the first _ktWinCount entries belong to the level
    /// currently shown.
    /// </summary>
    private readonly List<KeyTipWindow> _ktWindows = new List<KeyTipWindow>();
    /// <summary>
    /// Generators of the shown levels, root first; the last entry is the level whose tips are on
    /// screen.
    /// </summary>
    private readonly List<IKeyTipGenerator> _ktStack = new List<IKeyTipGenerator>();
    /// <summary>
    /// Scratch list, refilled each time a level is enumerated.
    /// </summary>
    private readonly List<IKeyTipOwner> _ktList = new List<IKeyTipOwner>();
    /// <summary>
    /// Prefix typed so far at the current level; cleared whenever a new level is shown.
    /// </summary>
    private string _typedKeys = string.Empty;
    private int _ktWinCount = 0;
    private Form _mdiParent;
    /// <summary>
    /// Delay in milliseconds before a held Alt shows tips; 0 means tips show only on release.
    /// </summary>
    private int _altKeyPressDelay = 800;
    private readonly IKeyTipControl _keyTipControl;

    //--------------------------------------------------------------------------
    #region ** constructor

    public KeyTipService(IKeyTipControl keyTipControl)
    {
      _keyTipControl = keyTipControl;
    }

    /// <summary>
    /// Stops the timer before disposing it, then disposes the sink and every pooled window and
    /// resets the count, so a later level starts from an empty pool.
    /// </summary>
    public void Dispose()
    {
      // timer
      if (_ktTimer != null)
      {
        _ktTimer.Enabled = false;
        _ktTimer.Dispose();
        _ktTimer = null;
      }

      // key tip event sink
      if (_kte != null)
      {
        _kte.Dispose();
        _kte = null;
      }

      // key tip windows
      for (int i = 0; i < _ktWindows.Count; ++i)
      {
        _ktWindows[i].Dispose();
      }
      _ktWindows.Clear();
      _ktWinCount = 0;
    }
    #endregion

    public bool KeyTipsVisible
    {
      get { return _ktStack.Count > 0; }
    }

    public TipSourceKey TipSourceKey { get; set; }

    public bool HidingKeyTip { get; private set; }

    public void SetAltKeyPressDelay(int interval)
    {
      // Zero or less means no delay; a running timer is stopped and tips show on Alt release.
      _altKeyPressDelay = interval > 0 ? interval : 0;
      // The timer is only created on the first Alt press, with the delay current then, so a null
      // timer needs nothing more here. For example, -5 stores 0 and stops a running timer.
      if (_ktTimer != null)
      {
        if (interval > 0)
        {
          _ktTimer.Interval = interval;
        }
        else
        {
          _ktTimer.Enabled = false;
        }
      }
    }

    /// <summary>
    /// Unlike StopKeyTipMode, this moves focus back and also disposes every pooled window, so the
    /// next level builds new windows.
    /// </summary>
    public void HideKeyTips()
    {
      if (KeyTipsVisible)
      {
        HideKeyTips(true);
        _ktStack.Clear();
      }

      // delete key tip windows
      for (int i = 0; i < _ktWindows.Count; ++i)
      {
        _ktWindows[i].Dispose();
      }
      _ktWindows.Clear();
    }

    public void NoTipsOnAltUp()
    {
      _noTipsOnAltUp = true;
    }

    public void HandleAltKeyUp()
    {
      // In NoSysKeyUp mode the key-down handler does all the work, so the release only resets the
      // flags.
      if (!_keyTipControl.NoSysKeyUp)
      {
        // set tip source as none
        TipSourceKey = TipSourceKey.None;

        // handle alt key up
        if (!_altDown)
        {
          DispatchHideKeyTips(true, true);
        }
        else
        {
          // With no delay, tips show at once on release. Otherwise the timer decides the release
          // case: if it is still running, Alt was tapped quickly.
          if (_altKeyPressDelay == 0)
            ShowRootKeyTips();
          else if (_ktTimer != null && _ktTimer.Enabled)
          {
            _ktTimer.Enabled = false;
            ShowRootKeyTips();
          }
        }
      }
      // Both flags are reset on every release so the next press starts fresh.
      _noTipsOnAltUp = false;
      _altDown = false;
    }

    /// <summary>
    /// Returns true only in NoSysKeyUp mode, where the key-down itself toggles the tips; otherwise
    /// the press is only armed and false is returned.
    /// </summary>
    public bool HandleAltKeyDown()
    {
      if (_altDown)
        return false;

      // Alt pressed while a mouse button is held, for example during a drag, shows no tips for
      // this press.
      _noTipsOnAltUp = Control.MouseButtons != MouseButtons.None;

      // handle key down event
      if (_keyTipControl.NoSysKeyUp)
      {
        // No release will arrive in this mode, so the press shows the root tips at once, or hides
        // tips already visible.
        if (!KeyTipsVisible)
        {
          _altDown = true;
          TipSourceKey = TipSourceKey.None;
          ShowRootKeyTips();
        }
        else if (!_altDown)
        {
          DispatchHideKeyTips(true, true);
        }

        return true;
      }
      else
      {
        // Closes popups and marks Alt as down; the tips come later, from the timer tick or from
        // the release.
        if (!KeyTipsVisible && RibbonUtil.CanProcessMnemonic(_keyTipControl))
        {
          _keyTipControl.CloseAllPopups();

          _altDown = true;

          if (_altKeyPressDelay > 0 && !_noTipsOnAltUp)
          {
            if (_ktTimer == null)
            {
              _ktTimer = new Timer();
              _ktTimer.Interval = _altKeyPressDelay;
              _ktTimer.Tick += ktTimer_Tick;
            }

            _ktTimer.Enabled = true;
          }
        }
      }

      return false;
    }

    public void ResetAltKeyDown()
    {
      _altDown = false;
      StopKeyTipTimer();
    }

    #region ** key tips for F10

    public void HandleF10KeyUp()
    {
      TipSourceKey = TipSourceKey.None;
    }

    /// <summary>
    /// In NoSysKeyUp mode F10 toggles the tips. Otherwise a press while the source is already F10
    /// is ignored until HandleF10KeyUp resets it, so key repeat does not toggle the tips again.
    /// </summary>
    public void HandleF10KeyDown()
    {
      _noTipsOnAltUp = false;

      if (_keyTipControl.NoSysKeyUp)
      {
        if (!KeyTipsVisible)
        {
          TipSourceKey = TipSourceKey.F10;
          ShowRootKeyTips();
        }
        else if (TipSourceKey != TipSourceKey.F10)
        {
          DispatchHideKeyTips(true, true);
        }
      }
      else
      {
        if (TipSourceKey != TipSourceKey.F10)
        {
          TipSourceKey = TipSourceKey.F10;
          if (!KeyTipsVisible)
          {
            ShowRootKeyTips();
          }
          else
          {
            DispatchHideKeyTips(true, true);
          }
        }
      }
    }
    #endregion

    #region ** handle alt key event

    /// <summary>
    /// Hides the tips without moving focus and keeps the pooled windows; it is also called when the
    /// MDI parent moves or resizes.
    /// </summary>
    public void StopKeyTipMode()
    {
      if (KeyTipsVisible)
      {
        HideKeyTips(false);
        _ktStack.Clear();
      }
    }

    public void StopKeyTipTimer()
    {
      if (_ktTimer != null)
        _ktTimer.Enabled = false;
    }
    #endregion

    /// <summary>
    /// When activateMain is set, the top popup form's popups are closed after the tips are hidden.
    /// </summary>
    public void DispatchHideKeyTips(bool moveFocus, bool activateMain)
    {
      if (KeyTipsVisible)
      {
        HideKeyTips(moveFocus);
        _ktStack.Clear();
        if (activateMain && BasePopupForm.TopForm != null)
        {
          BasePopupForm.TopForm.CloseAllPopups();
        }
      }
    }

    public void DispatchFromKeyTip(char keyChar)
    {
      var code = (int)keyChar;

      // Esc hides the current tips. The first pop returns the current level, whose popup is
      // closed; the next pop returns its parent, which is shown again and pushed back by
      // ShowKeyTips. For example, with [root, menu] the menu closes and the stack ends as [root].
      // A parent that yields no tips is closed in turn, and an empty stack ends the loop with no
      // tips shown.
      if (code == (char)27)
      { // Esc key
        HideKeyTips(true);

        for (IKeyTipGenerator ktg = PopKeyTipGenerator(); ktg != null; )
        {
          ktg.ClosePopup();
          ktg = PopKeyTipGenerator();

          if (ktg != null && ShowKeyTips(ktg))
          {
            return;
          }
        }
      }
      else if (Char.IsLetterOrDigit(keyChar))
      {
        // For example, with "F" typed before, pressing "2" tests "F2".
        string typedKeys = _typedKeys + new string(keyChar, 1);
        KeyTipWindow fullMatch = null;
        KeyTipMatch matchResult = FindKeyTip(typedKeys, ref fullMatch);
        // A full match hides the level and runs the owner's action; if that yields a generator
        // with tips, it becomes the new level, otherwise key tip mode ends.
        if (matchResult == KeyTipMatch.Full)
        {
          HideKeyTips(true);
          IKeyTipGenerator ktg = fullMatch.Owner.PerformAction();
          if (ktg == null || !ShowKeyTips(ktg))
          {
            _ktStack.Clear();
            _altDown = false;
          }
        }
        else if (matchResult == KeyTipMatch.Partial)
        {
          // show key tip matching
          _typedKeys = typedKeys;
          FilterKeyTips();
        }
      }
      else if (code == 8) // Back
      {
        // back one character
        if (_typedKeys.Length > 0)
        {
          _typedKeys = _typedKeys.Substring(0, _typedKeys.Length - 1);
          if (_typedKeys.Length == 0)
          {
            ShowAllKeyTips();
          }
          else
          {
            FilterKeyTips();
          }
        }
      }
    }

    /// <summary>
    /// Drops the reference without disposing the sink, so the next ShowKeyTipEventSink creates a
    /// new one.
    /// </summary>
    public void DetachKte()
    {
      this._kte = null;
    }

    /// <summary>
    /// Handles Alt+letter typed while Alt is still held. If tips are already showing, it only marks
    /// the source as Alt and consumes the key. Otherwise it prepares the root tips and tests the
    /// single character against them.
    /// </summary>
    public bool ProcessMnemonic(char charCode)
    {
      if (_keyTipControl.SupportsKeyTips && 
        ((Control.ModifierKeys & Keys.Alt) != 0) && RibbonUtil.CanProcessMnemonic(_keyTipControl) &&
        char.IsLetterOrDigit(charCode))
      {
        if (_ktStack.Count > 0)
        {
          TipSourceKey = TipSourceKey.Alt;
          _altDown = true;
          return true;
        }

        if (!_altDown)
          return false;

        _ktWinCount = 0;
        TipSourceKey = TipSourceKey.Alt;

        // get component list to prepare key tip instances
        _ktList.Clear();
        _keyTipControl.EnumerateElements(_ktList);
        PrepareKeyTipsFromList();

        // check if key tip matches
        if (_ktWinCount > 0)
        {
          string typedKeys = new string(charCode, 1);
          KeyTipWindow fullMatch = null;
          KeyTipMatch matchResult = FindKeyTip(typedKeys, ref fullMatch);
          // The root windows were prepared but never shown; resetting the count discards them, and
          // false lets the character go on.
          if (matchResult == KeyTipMatch.None)
          {
            _ktWinCount = 0;
            return false;
          }

          // The root is pushed first because HideKeyTips does nothing on an empty stack, and so
          // Esc can later return to the root.
          _ktStack.Add(_keyTipControl);

          if (matchResult == KeyTipMatch.Full)
          {
            HideKeyTips(true);
            IKeyTipGenerator ktg = fullMatch.Owner.PerformAction();
            if (ktg == null || !ShowKeyTips(ktg))
            {
              _ktStack.Clear();
              _altDown = false;
            }
          }
          else if (matchResult == KeyTipMatch.Partial)
          {
            // show key tip event sink
            ShowKeyTipEventSink();

            // show key tip matching
            _typedKeys = typedKeys;
            FilterKeyTips();
          }

          return true;
        }
      }
      return false;
    }

    #region ** private impl

    /// <summary>
    /// The timer fires once per press, since it is disabled on its first tick.
    /// </summary>
    private void ktTimer_Tick(object sender, EventArgs e)
    {
      _ktTimer.Enabled = false;
      if (_altDown && !_noTipsOnAltUp)
      {
        TipSourceKey = TipSourceKey.Alt;

        // A mouse button held at the tick suppresses the tips for this press, including on
        // release.
        if (Control.MouseButtons != MouseButtons.None)
          NoTipsOnAltUp();
        else
          ShowRootKeyTips();
      }
    }

    private void MdiParent_MoveSize(object sender, EventArgs e)
    {
      StopKeyTipMode();
    }

    /// <summary>
    /// Shows nothing while any level is shown or while a mouse button is down.
    /// </summary>
    private void ShowRootKeyTips()
    {
      // only if there are no children popups or key tip generators active
      if (_ktStack.Count == 0 && !_noTipsOnAltUp && RibbonUtil.CanProcessMnemonic(_keyTipControl))
      {
        // dismiss other popup menus
        if (Control.MouseButtons == MouseButtons.None)
        {
          _keyTipControl.CloseAllPopups();

          // then display the key tips
          _ktWinCount = 0;
          ShowKeyTips(_keyTipControl);
        }
      }
    }

    /// <summary>
    /// For example, form → split container → text box gives [split container, text box]. The walk
    /// stops at a control that is not a container, or at a container whose ActiveControl is null,
    /// because null is not an IContainerControl.
    /// </summary>
    private List<Control> GetActiveChain()
    {
      Control control = null;
      Form form = _keyTipControl.FindForm();
      if (form != null)
        control = form.ActiveControl;

      if (control == null)
        return null;

      var chain = new List<Control>();
      chain.Add(control);
      while (control is IContainerControl)
      {
        control = ((IContainerControl)control).ActiveControl;
        if (control != null)
          chain.Add(control);
      }

      return chain;
    }

    private bool ShowKeyTips(IKeyTipGenerator ktg)
    {
      // Requires the previous level to be hidden, since that sets the count to 0. The generator is
      // pushed only if at least one of its tips was prepared; otherwise false is returned.
      if (_ktWinCount == 0)
      {
        // prepare key tip generator element list
        _typedKeys = string.Empty;
        _ktList.Clear();
        ktg.EnumerateElements(_ktList);
        PrepareKeyTipsFromList();

        if (_ktWinCount > 0)
        {
          _ktStack.Add(ktg);

          // show key tip event sink
          ShowKeyTipEventSink();

          // show key tips
          ShowAllKeyTips();

          return true;
        }
      }
      return false;
    }
    
    /// <summary>
    /// Called only after at least one window was prepared, so _ktWindows[0] exists. The chain is
    /// captured before Focus moves to the sink, and an existing sink is moved to the new host.
    /// </summary>
    private void ShowKeyTipEventSink()
    {
      // detect active form and active control
      _activeControlChain = GetActiveChain();

      // add key tip event sink
      var host = ((Element)_ktWindows[0].Owner).HostControl;
      if (_kte == null)
      {
        _kte = new KeyTipEventSink(_keyTipControl); 
      }
      else 
      {
        // detach from the previous host before re-adding.
        _kte.Parent = null;
      }
      host.Controls.Add(_kte);
      _kte.Show();

      // give focus to this event sink
      _kte.Active = true;
      _kte.Focus();

      // Moving or resizing the MDI parent would leave the tips misplaced, so those events end key
      // tip mode until HideKeyTips unhooks them.
      if (host is C1Ribbon)
      {
        // detect main form
        C1RibbonForm f = host.FindForm() as C1RibbonForm;

        // get MDI parent and hook move/size event handlers
        if (f != null && f.IsMdiChild)
        {
          _mdiParent = f.MdiParent;
          if (_mdiParent != null)
          {
            _mdiParent.Move += MdiParent_MoveSize;
            _mdiParent.Resize += MdiParent_MoveSize;
          }
        }
      }
    }

    /// <summary>
    /// Does nothing on an empty stack. It does not change the stack itself; callers clear it or pop
    /// it.
    /// </summary>
    private void HideKeyTips(bool moveFocus)
    {
      if (_ktStack.Count > 0)
      {
        // unhook parent events
        if (_mdiParent != null)
        {
          _mdiParent.Move -= MdiParent_MoveSize;
          _mdiParent.Resize -= MdiParent_MoveSize;
          _mdiParent = null;
        }

        // access back key tip event sink before corresponding window hiding
        Control target = null;
        if (_kte != null && _kte.Visible)
        {
          var fullRestoring = false;
          HidingKeyTip = true;

          // restore active control chain
          if (_activeControlChain != null)
          {
            Form form = _keyTipControl.FindForm();
            // The chain is restored only into a visible, live form of the active application,
            // setting ActiveControl at each level and stopping at a control its container no
            // longer contains.
            if (form != null && 
                form.Visible && 
                !form.IsDisposed && 
                Util.IsAppActive(form.Handle))
            {
              fullRestoring = true;

              IContainerControl current = form;
              for (int nControl = 0; nControl < _activeControlChain.Count; ++nControl)
              {
                Control control = _activeControlChain[nControl];
                if (!(current is Control) || !((Control)current).Contains(control))
                {
                  fullRestoring = false;
                  break;
                }

                current.ActiveControl = control;
                current = control as IContainerControl;
              }
            }
            _activeControlChain = null;
          }

          // If the restore is incomplete, focus falls back to the sink's host.
          if (!fullRestoring)
          {
            target = _kte.Parent;
          }

          _kte.Active = false;
          _kte.Hide();

          HidingKeyTip = false;
        }

        if (moveFocus)
        {
          // give focus back to that control
          if (target != null)
          {
            target.Focus();
          }

          // giving focus to main form
          var c1f = BasePopupForm.TopForm;
          if (c1f != null)
          {
            c1f.Activate();
          }
          else 
          {
            if (_keyTipControl.RibbonForm != null)
            {
              // The MDI parent is activated before the child, so the child ends up active.
              var f = (Form)_keyTipControl.RibbonForm;
              if (f.MdiParent != null)
                f.MdiParent.Activate();

              f.Activate();
            }
          }
        }

        // hide key tips
        for (int i = _ktWinCount - 1; i >= 0; --i)
        {
          _ktWindows[i].Hide();
        }
        _ktWinCount = 0;
      }
    }

    /// <summary>
    /// Returns null when the stack is empty.
    /// </summary>
    private IKeyTipGenerator PopKeyTipGenerator()
    {
      IKeyTipGenerator ktg = null;
      int last = _ktStack.Count - 1;
      if (last >= 0)
      {
        ktg = _ktStack[last];
        _ktStack.RemoveAt(last);
      }
      return ktg;
    }

    private void ShowAllKeyTips()
    {
      for (int i = 0; i < _ktWinCount; ++i)
      {
        _ktWindows[i].ShowNoActivate();
      }
    }

    /// <summary>
    /// Appends to the current count rather than resetting it, so callers set _ktWinCount to 0
    /// first. A window is counted only when PrepareTip succeeds; otherwise its slot is reused by
    /// the next owner.
    /// </summary>
    private void PrepareKeyTipsFromList()
    {
      for (int i = 0; i < _ktList.Count; ++i)
      {
        IKeyTipOwner owner = _ktList[i];
        string keyTip = owner.GetKeyTip();
        if (keyTip.Length == 0)
          continue;

        // get an available key tip instance
        KeyTipWindow instance;
        if (_ktWinCount < _ktWindows.Count)
        {
          instance = _ktWindows[_ktWinCount];
        }
        else
        {
          instance = new KeyTipWindow(_keyTipControl);
          _ktWindows.Add(instance);
        }

        // prepare GUI resource
        if (instance.PrepareTip(owner, keyTip, ((Element)owner).IsEnabled))
        {
          _ktWinCount += 1;
        }
      }
    }

    /// <summary>
    /// Finds matching key tip.
    /// </summary>
    /// <param name="typedKeys">a string representing typed keys.</param>
    /// <param name="fullMatch">resulting key tip window in case of full match.</param>
    /// <returns>matching result: none, partial or full.</returns>
    private KeyTipMatch FindKeyTip(string typedKeys, ref KeyTipWindow fullMatch)
    {
      // Only enabled windows in the current count are compared, case-insensitively in the current
      // culture. For example, with tips "F", "FA" and "H", typing "F" gives Full on "F", and "FA"
      // leaves that unchanged. Two tips both equal to the typed keys downgrade the result to
      // Partial and stop the loop, so neither runs.
      var result = KeyTipMatch.None;
      CompareInfo cmp = CultureInfo.CurrentCulture.CompareInfo;
      
      for (int i = 0; i < _ktWinCount; ++i)
      {
        KeyTipWindow keyTipInstance = _ktWindows[i];
        if (keyTipInstance.KeyTipEnabled)
        {
          if (cmp.IsPrefix(keyTipInstance.KeyTip, typedKeys, CompareOptions.IgnoreCase))
          {
            if (cmp.Compare(keyTipInstance.KeyTip, typedKeys, CompareOptions.IgnoreCase) == 0)
            {
              if (result != KeyTipMatch.Full)
              {
                result = KeyTipMatch.Full;
                fullMatch = keyTipInstance;
              }
              else
              {
                result = KeyTipMatch.Partial;
                break;
              }
            }
            else if (result == KeyTipMatch.None)
            {
              result = KeyTipMatch.Partial;
            }
          }
        }
      }
      return result;
    }

    /// <summary>
    /// Shows every window whose tip starts with the typed prefix, disabled ones included, and hides
    /// the rest.
    /// </summary>
    private void FilterKeyTips()
    {
      CompareInfo cmp = CultureInfo.CurrentCulture.CompareInfo;
      for (int i = 0; i < _ktWinCount; ++i)
      {
        KeyTipWindow keyTipInstance = _ktWindows[i];
        if (cmp.IsPrefix(keyTipInstance.KeyTip, _typedKeys, CompareOptions.IgnoreCase) == false)
        {
          keyTipInstance.Hide();
        }
        else
        {
          keyTipInstance.ShowNoActivate();
        }
      }
    }
    #endregion
  }
  #endregion
}
