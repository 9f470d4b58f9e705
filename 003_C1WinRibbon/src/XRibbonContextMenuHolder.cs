/*
 * Builds and shows the ribbon's right-click menu in one of two modes. The built-in mode offers a
 * QAT add/remove or above/below entry plus a minimize toggle; the user mode is filled from the
 * ribbon's ContextMenuItems. Both show methods first tear down a menu this holder still has open,
 * then refill the shared pane and record the click position and direction for the popup form.
 * After that they set the global InContextMenu flag and drop down. OnCloseUp runs the same
 * teardown unforced. The click handlers act on the item and QAT entry captured when the menu was
 * shown.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using C1.Win.Ribbon.Localization;

namespace C1.Win.Ribbon
{
  internal class XRibbonContextMenuHolder : XRibbonMenu
  {
    private XRibbonButton _addRemoveToQatButton;
    private XRibbonButton _showQatAboveBelowButton;
    private XRibbonToggleButton _minimizeRibbonButton;
    private XRibbonSeparator _separator;

    /// <summary>
    /// Set by each show method and read back through the properties below; the built-in menu always
    /// clears _centeredRelativeTo.
    /// </summary>
    private Point _positionOfClick;
    private Control _centeredRelativeTo;
    private bool _rtlPosition;

    /// <summary>
    /// _userContextMenu tells DoCleanUp to raise ContextMenuCollapse, and _menuVisible makes that
    /// teardown run once per shown menu.
    /// </summary>
    private bool _userContextMenu;
    private bool _menuVisible;

    private IRibbonItem _ribbonItem;
    /// <summary>
    /// QAT entry matching the clicked item, found at show time; when non-null the add/remove button
    /// removes it instead of adding.
    /// </summary>
    private RibbonItem _qatItem;

    private Control _host;

    internal XRibbonContextMenuHolder(IRibbonItem ribbonItem)
      : base(ribbonItem)
    {
      _addRemoveToQatButton = new XRibbonButton(ribbonItem);
      _addRemoveToQatButton.ElementClicked += addRemoveToQatButton_ElementClicked;

      _showQatAboveBelowButton = new XRibbonButton(ribbonItem);
      _showQatAboveBelowButton.ElementClicked += showQatAboveBelowButton_ElementClicked;

      _separator = new XRibbonSeparator(ribbonItem);

      _minimizeRibbonButton = new XRibbonToggleButton(ribbonItem);
      _minimizeRibbonButton.ElementClicked += minimizeRibbonButton_ElementClicked;
      _minimizeRibbonButton.Text = Strings.RibbonCustomization.MinimizeRibbon;
    }

    internal override bool CanBeAddedToQat => false;

    internal override bool IsDraggable => false;

    internal override bool SupportsImageProperty() => false;

    internal override bool SupportsLargeImage() => false;

    internal override bool SupportsMediumImage() => false;

    internal Point PositionOfClick => _positionOfClick;

    internal Control CenteredRelativeTo => _centeredRelativeTo;

    internal bool RtlPosition => _rtlPosition;

    /// <summary>
    /// Prefers the explicit host; if none was given but a clicked item was, falls back to that
    /// item's element host, otherwise returns null.
    /// </summary>
    internal Control GetHostControl()
    {
      if (_host == null && _ribbonItem != null)
      {
        return _ribbonItem.ThisElement.HostControl;
      }

      return _host;
    }

    internal void ShowRibbonContextMenu(IRibbonItem ribbonItem, bool isOnQat,
      bool small, Point clickPosition, Control host)
    {
      // Forced cleanup closes any popups this holder opened; if the flag is still set afterwards,
      // a context menu not tracked by _menuVisible is open and nothing is shown.
      DoCleanUp(true);
      if (BasePopupForm.InContextMenu)
      {
        return;
      }

      _ribbonItem = ribbonItem;
      _host = host;
      _qatItem = null;

      var ribbon = (C1Ribbon)RibbonItem;
      bool separatorNeeded = true;
      _pane.Items.Clear();
      // Three cases: QAT hidden adds no QAT entry, a visible QAT with a non-small request adds
      // add/remove, and a small request adds above/below.
      if (!ribbon.Qat.Visible)
      {
        separatorNeeded = false; // separator appears if Qat is visible
      }
      else if (!small)
      {
        int idx = -1;
        var items = ribbon.Qat.Items;
        bool canBeAdded = true;
        if (ribbonItem is RibbonItem)
        {
          // A group button living on the QAT answers for its inner group, so eligibility and the
          // lookup follow the group.
          if (ribbonItem is RibbonQatGroupButton)
          {
            canBeAdded = ((RibbonQatGroupButton)ribbonItem).InnerGroup.CanBeAddedToQat;
          }
          else
          {
            canBeAdded = ((RibbonItem)ribbonItem).CanBeAddedToQat;
          }

          idx = items.IndexOf((RibbonItem)ribbonItem);
        }
        else if (ribbonItem is RibbonGroup)
        {
          canBeAdded = ((RibbonGroup)ribbonItem).CanBeAddedToQat;
          idx = items.IndexOf((RibbonGroup)ribbonItem);
        }

        if (idx >= 0)
        {
          _qatItem = items[idx];
        }

        _addRemoveToQatButton.Text = isOnQat
          ? Strings.RibbonCustomization.RemoveFromQat
          : Strings.RibbonCustomization.AddToQat;
        // Example: the item is already on the QAT (idx >= 0) but was clicked elsewhere (isOnQat
        // false), so "Add" is disabled to avoid a duplicate; clicked on the QAT, "Remove" stays
        // enabled when the item is eligible.
        _addRemoveToQatButton.Enabled = canBeAdded && (_qatItem == null || isOnQat);

        _pane.Items.Add(_addRemoveToQatButton);
      }
      else
      {
        _showQatAboveBelowButton.Text = ribbon.Qat.BelowRibbon
          ? Strings.RibbonCustomization.ShowQatAboveRibbon
          : Strings.RibbonCustomization.ShowQatBelowRibbon;
        _pane.Items.Add(_showQatAboveBelowButton);
      }

      if (ribbon.AllowMinimize)
      {
        if (separatorNeeded)
        {
          _pane.Items.Add(_separator);
        }

        _minimizeRibbonButton.Pressed = XRibbon.IsHidden;
        _pane.Items.Add(_minimizeRibbonButton);
      }
      else if (!separatorNeeded)
      {
        return;
      }

      _positionOfClick = clickPosition;
      _centeredRelativeTo = null;
      _rtlPosition = ribbon.Rtl;

      BasePopupForm.InContextMenu = true;

      _userContextMenu = false;
      _menuVisible = true;
      IsDroppedDown = true;
    }

    internal void ShowUserContextMenu(Control centeredRelativeTo, IRibbonItem ribbonItem,
      Point clickPosition, bool rtl)
    {
      DoCleanUp(true);
      if (BasePopupForm.InContextMenu)
      {
        return;
      }

      var ribbon = (C1Ribbon)RibbonItem;
      // With no clicked item the ribbon itself is the host; with one, _host is nulled so
      // GetHostControl uses the item's element host.
      _host = ribbon;

      if (ribbonItem != null)
      {
        _ribbonItem = ribbonItem;
        _host = null;
      }

      _positionOfClick = clickPosition;
      _centeredRelativeTo = centeredRelativeTo;
      _rtlPosition = rtl;

      // Raised before the items are read, so handler changes to ContextMenuItems or to their
      // Visible flags are picked up.
      ribbon.RaiseContextMenuPopup();
      _pane.Items.Clear();
      foreach (RibbonItem item in ribbon.ContextMenuItems)
      {
        if (item.Visible)
        {
          _pane.Items.Add(item.XRibbonElement);
        }
      }

      // Nothing visible: the collapse event pairs with the popup event just raised, and no state
      // flags are set.
      if (_pane.Items.Count == 0)
      {
        ribbon.RaiseContextMenuCollapse();
        return;
      }

      _userContextMenu = true;
      BasePopupForm.InContextMenu = true;

      _menuVisible = true;
      IsDroppedDown = true;
    }

    internal override BasePopupForm CreatePopupForm() => new ContextMenuPopupForm(this);

    internal override void OnCloseUp()
    {
      base.OnCloseUp();
      DoCleanUp(false);
    }

    /// <summary>
    /// Only acts while a menu is marked visible; forced mode also closes every popup from the top
    /// form, while OnCloseUp passes false because the popup is already closing.
    /// </summary>
    private void DoCleanUp(bool forced)
    {
      if (!_menuVisible)
      {
        return;
      }

      _menuVisible = false;
      if (forced && BasePopupForm.TopForm != null)
      {
        BasePopupForm.TopForm.CloseAllPopups();
      }

      BasePopupForm.InContextMenu = false;

      _pane.Items.Clear();
      if (_userContextMenu)
      {
        _userContextMenu = false;
        ((C1Ribbon)RibbonItem).RaiseContextMenuCollapse();
      }
    }

    /// <summary>
    /// Removes and disposes the QAT entry found at show time, or adds the clicked item or group;
    /// the selected tab is refreshed in either case.
    /// </summary>
    private void addRemoveToQatButton_ElementClicked(object sender, EventArgs e)
    {
      var ribbon = (C1Ribbon)RibbonItem;
      if (_qatItem != null)
      {
        ribbon.Qat.Items.RemoveRef(_qatItem);
        _qatItem.Dispose();
      }
      else
      {
        if (_ribbonItem is RibbonItem)
        {
          ribbon.Qat.Items.Add((RibbonItem)_ribbonItem);
        }
        else if (_ribbonItem is RibbonGroup)
        {
          ribbon.Qat.Items.Add((RibbonGroup)_ribbonItem);
        }
      }

      ribbon.XRibbon.UpdateSelectedTab();
    }

    private void showQatAboveBelowButton_ElementClicked(object sender, EventArgs e)
    {
      var ribbon = (C1Ribbon)RibbonItem.RibbonControl;
      if (ribbon != null)
      {
        ribbon.Qat.BelowRibbon = !ribbon.Qat.BelowRibbon;
      }
    }

    /// <summary>
    /// Open popups are closed before the ribbon is toggled.
    /// </summary>
    private void minimizeRibbonButton_ElementClicked(object sender, EventArgs e)
    {
      var ribbon = (C1Ribbon)RibbonItem.RibbonControl;
      if (ribbon != null && ribbon.AllowMinimize)
      {
        if (BasePopupForm.TopForm != null)
        {
          BasePopupForm.TopForm.CloseAllPopups();
        }

        ribbon.XRibbon.ToggleRibbon();
      }
    }
  }
}
