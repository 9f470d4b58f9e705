#nullable disable

using C1.Framework;
using C1.Util;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using KeyEventArgs = System.Windows.Forms.KeyEventArgs;
using KeyPressEventArgs = System.Windows.Forms.KeyPressEventArgs;

namespace C1.Win.Ribbon
{
  /// <summary>
  /// Overflow dropdown of ribbon commands with hot-tracking and keyboard navigation. Toggle group
  /// buttons are flattened into the item list.
  /// </summary>
  internal class MorePopupForm : BasePopupForm
  {
    private XRibbonMorePopupPane _pane;
    private XRibbonElement _selectedItem;
    private List<XRibbonElement> _items = new List<XRibbonElement>();

    public MorePopupForm(XRibbonDropDownBase ownerDropDown) : base(ownerDropDown)
    {
      _pane = ownerDropDown.DropDownPane as XRibbonMorePopupPane;

      Focusable = true;
      AlwaysPostChanges = true;
      NoPostOnEnter = true;
      NoCancelOnEscape = true;
      PlainBorders = true;
    }

    /// <summary>
    /// Assigning a new item marks it hot and scrolls it into view. It does not clear the hot state
    /// of the previous item.
    /// </summary>
    internal XRibbonElement SelectedItem
    {
      get { return _selectedItem; }
      set
      {
        if (value != _selectedItem)
        {
          _selectedItem = value;

          if (_selectedItem != null)
          {
            // Prevent reentrant hot handling: see remark for "InSelectItem" property
            InSelectItem = true;

            // Performance HOT handling
            if (_selectedItem is XRibbonButton)
            {
              XRibbonElement.SetHotWithoutCheck(((XRibbonButton)_selectedItem).Button, true);
            }
            else if (_selectedItem is XRibbonSplitButton)
            {
              XRibbonElement.SetHotWithoutCheck(((XRibbonSplitButton)_selectedItem).MainButton, true);
            }
            else if (_selectedItem is XRibbonComboBox)
            {
              // Menu item: Normal or SelectedHot
              XRibbonElement.SetHotWithoutCheck(((XRibbonComboBox)_selectedItem).DropDownButton, true);

              // Image cell must be drawn in SelectedHot state
              ((XRibbonComboBox)_selectedItem).ImageCell.IsHot = true;
            }
            else if (_selectedItem is XRibbonDropDownBase)
            {
              // Menu item: Normal or SelectedHot
              XRibbonElement.SetHotWithoutCheck(((XRibbonDropDownBase)_selectedItem).DropDownButton, true);
            }

            // Keep the preceding label visible
            int index;
            var parent = _selectedItem.Parent;
            var items = _pane.Items;
            if (parent is XRibbonToggleGroup)
            {
              // Finds the nearest visible element above the item inside its toggle group. If none
              // exists, the search continues above the group in the main list.
              index = parent.Children.IndexOf(_selectedItem) - 1;
              while (index >= 0 && !parent.Children[index].Visible)
              {
                index--;
              }

              if (index < 0)
              {
                // Not found in the group, search on the main list
                index = items.IndexOf(parent) - 1;
              }
              else
              {
                // Don't search on the main list
                index = -1;
              }
            }
            else
            {
              index = items.IndexOf(_selectedItem) - 1;
            }
            while (index >= 0 && !items[index].Visible) index--;
            // When a label directly precedes the item, it is scrolled in first, so that scrolling
            // to the item still leaves the heading visible.
            if (index >= 0 && items[index] is XRibbonLabel)
            {
              _pane.ScrollablePanel.ScrollIntoView(items[index]);
            }

            _pane.ScrollablePanel.ScrollIntoView(_selectedItem);
            _pane.StackPanel.SetHotElement(_selectedItem);

            InSelectItem = false;
          }
        }
      }
    }

    /// <summary>
    /// Clearing the field first forces the setter to re-run hot handling even when the item is
    /// unchanged.
    /// </summary>
    internal void UpdateSelectedItem(XRibbonElement newItem)
    {
      _selectedItem = null;
      SelectedItem = newItem;
    }

    #region BasePopupForm overrides
    protected override Image PopupBackground
    {
      get
      {
        var bgRibbon = OwnerDropDown.RibbonItem.RibbonControl;
        return base.PopupBackground;
      }
    }

    /// <summary>
    /// MORE POPUP specific handling
    /// Must fill: x, y with the place on screen, and width, height - with the desired size
    /// After that ShowPopup() creates the popup window
    /// </summary>
    /// <param name="x"></param>
    /// <param name="y"></param>
    /// <param name="width"></param>
    /// <param name="height"></param>
    /// <param name="ownerBounds"></param>
    /// <returns></returns>
    protected override bool PreparePopupLocation(ref int x, ref int y, ref int width, ref int height, Rectangle ownerBounds)
    {
      // maxRows is always 0, so the row trimming below never runs and the height stays at the full
      // layout height.
      int maxRows = 0;

      var panel = _pane.ScrollablePanel;
      // Resets scrolling and uses -1 sizes so that Layout measures the natural, unclipped panel
      // size.
      panel.ScrollPosition = Point.Empty;
      panel.Width = -1;
      panel.Height = -1;

      using (Graphics g = XView.CreateGraphics())
      {
        panel.Layout(g);
      }
      width = panel.Width;
      height = panel.Height;

      if (maxRows > 0 && _pane.Items.Count > 0)
      {
        var heights = new List<int>(_pane.Items.Count);
        FillHeightsList(heights, _pane.Items);
        // fix height
        int n = heights.Count;
        // Drops the heights of trailing rows until maxRows rows remain. For example, with 10 rows
        // of 22 and maxRows 8, the height drops by 44 and the height of one scroll button is added
        // back.
        while (n > maxRows)
        {
          n--;
          height -= heights[n];
        };

        if (n < heights.Count)
        {
          height += _pane.StackPanel.ButtonSize;
        }
      }

      _pane.StackPanel.Size = new Size(width, height);
      // The minimum height is capped at 72 scaled pixels, or less when the content is smaller.
      _pane.MinHeight = Math.Min(height, Util.Scale(72));
      _pane.MaxHeight = panel.Height;

      // Adds 4 pixels for the 2-pixel border on each side.
      width += 4;
      height += 4;

      var ownerRect = ownerBounds;
      var screen = Screen.FromRectangle(ownerRect);
      var screenSize = screen.WorkingArea;
      var rtl = OwnerDropDown.Rtl;

      switch (OwnerDropDown.DropDownAlign)
      {
        // A popup narrower than its owner is right-aligned to the owner. Otherwise it starts at
        // the owner's left edge. Both are mirrored in RTL.
        case DropDownAlignment.Default:
          if (width < ownerRect.Width)
            goto case DropDownAlignment.Right;
          goto case DropDownAlignment.Left;
        case DropDownAlignment.Left:
          x = rtl ? ownerRect.Right - width : ownerRect.X;
          break;
        case DropDownAlignment.Center:
          x = ownerRect.X + (ownerRect.Width - width) / 2;
          break;
        case DropDownAlignment.Right:
          x = rtl ? ownerRect.X : ownerRect.Right - width;
          break;
        default:
          break;
      }

      if (x + width > screenSize.Right)
      {
        x = screenSize.Right - width;
      }

      y = ownerRect.Bottom;

      // The popup opens below the owner, flips above it when it does not fit, and if it fits
      // neither way stays below with the height clipped to the screen.
      if (y + height > screenSize.Bottom)
      {
        y = ownerRect.Top - height;
        if (y < screenSize.Top)
        {
          y = ownerRect.Bottom;
          height = screenSize.Bottom - y;
          _pane.StackPanel.Height = height - 4; // be aware the 2 pixels border
        }
      }

      // The left clamp runs after the right clamp, so a popup wider than the screen starts at the
      // left edge.
      if (x < screenSize.Left)
      {
        x = screenSize.Left;
      }
      return true;
    }

    /// <summary>
    /// MORE POPUP specific handling
    /// First store menu items (for lookup) and install Hot handlers.
    /// Then deselect currently selected item.
    /// </summary>
    protected override void OnDroppedDown()
    {
      _items.Clear();

      // Only visible, enabled buttons, dropdowns and toggle group buttons are navigable.
      foreach (Element el in (ArrayList)_pane.Items)
      {
        if (el.Visible && el.Enabled)
        {
          if (el is XRibbonButton || el is XRibbonDropDownBase)
          {
            XRibbonElement tmpitem = (XRibbonElement)el;
            _items.Add(tmpitem);
            tmpitem.HotChanged += Item_HotChanged;
          }
          else if (el is XRibbonToggleGroup)
          {
            XRibbonToggleGroup group = el as XRibbonToggleGroup;

            foreach (XRibbonToggleButton item in (ArrayList)group.Children)
            {
              if (!item.Visible || !item.Enabled)
                continue;
              _items.Add(item);
              item.HotChanged += Item_HotChanged;
            }
          }
        }
      }

      // Opening always starts with no selection. The first arrow key picks the first or last item.
      DeselectCurrentItem();

      base.OnDroppedDown();
    }

    /// <summary>
    /// MORE POPUP specific handling
    /// Un-install Hot handlers. Then deselect currently selected item. and clear items list.
    /// </summary>
    protected override void OnCloseUp()
    {
      base.OnCloseUp();

      // Deselects before removing handlers, so the hot-change events raised here are still seen
      // while InSelectItem is false.
      DeselectCurrentItem();

      // Remove event handlers
      for (int i = 0; i < _items.Count; i++)
      {
        _items[i].HotChanged -= Item_HotChanged;
      }
      _items.Clear();
    }

    protected override void OnKeyDown(KeyEventArgs e)
    {
      // Cache RTL: if dropdown is destroyed then we cannot readt its data
      bool rtl = OwnerDropDown.Rtl;

      base.OnKeyDown(e);

      if (e.Handled || KeyTipsVisible) return;

      // Allow native DropDown navigation inside combo boxes
      switch (e.KeyCode)
      {
        case Keys.Enter:
          // Enter is left to the combo box while its list is open or its text box has focus.
          if (IsOpenComboBox() || IsFocusedComboBox())
            return;

          if (_selectedItem is XRibbonButton ||
              _selectedItem is XRibbonSplitButton ||
              _selectedItem is XRibbonComboBox)
          {
            _selectedItem.DoClick();
            e.Handled = true;
          }
          else
            goto case Keys.Right;
          break;

        case Keys.Escape:
          if (IsOpenComboBox())
          {
            ((XRibbonComboBox)_selectedItem).PopupForm.ClosePopup(false);
            e.Handled = true;
          }
          else if (IsFocusedComboBox() && ((XRibbonComboBox)_selectedItem).TextChanged)
          {
            return;
          }
          else
          {
            // OwnerDropDown >> ClosePopup will dispose owner!!
            ClosePopup(false);

            // Update selected item on every close popup action,
            // even on child popup was closed with ESC key
            var ownerDropDown = this.OwnerDropDown;
            if (ownerDropDown.HostDropDownForm is MenuPopupForm)
            {
              ((MenuPopupForm)ownerDropDown.HostDropDownForm).UpdateSelectedItem(ownerDropDown);
            }
            else if (ownerDropDown.HostDropDownForm is AppMenuPopupForm)
            {
              ((AppMenuPopupForm)ownerDropDown.HostDropDownForm).UpdateSelectedItem(ownerDropDown);
            }
            else if (ownerDropDown.HostDropDownForm is GalleryPopupForm)
            {
              ((GalleryPopupForm)ownerDropDown.HostDropDownForm).UpdateSelectedItem(ownerDropDown);
            }
          }
          e.Handled = true;
          break;

        case Keys.Left:
          if (IsFocusedComboBox()) return;

          if (!rtl)
          {
            if (IsOpenComboBox())
            {
              ((XRibbonComboBox)_selectedItem).PopupForm.ClosePopup();
              e.Handled = true;
            }
            else if (GetParentForm() is BasePopupForm) goto case Keys.Escape;
          }
          else if (_selectedItem is XRibbonDropDownBase)
          {
            var dropDown = (XRibbonDropDownBase)_selectedItem;
            dropDown.ClickDropDown();
            var pupPane = dropDown.PopupForm as MorePopupForm;
            // Opening a submenu with the keyboard selects its first item when the submenu shows
            // and has items.
            if (pupPane != null && pupPane.Visible && pupPane._items.Count > 0) pupPane.SelectedItem = pupPane._items[0];
            e.Handled = true;
          }
          break;

        case Keys.Right:
          if (IsFocusedComboBox()) return;

          if (!rtl)
          {
            if (_selectedItem is XRibbonDropDownBase)
            {
              var dropDown = (XRibbonDropDownBase)_selectedItem;
              dropDown.ClickDropDown();
              var pupPane = dropDown.PopupForm as MorePopupForm;
              if (pupPane != null && pupPane.Visible && pupPane._items.Count > 0) pupPane.SelectedItem = pupPane._items[0];
              e.Handled = true;
            }
          }
          else
          {
            if (IsOpenComboBox())
            {
              ((XRibbonComboBox)_selectedItem).PopupForm.ClosePopup();
              e.Handled = true;
            }
            else if (GetParentForm() is BasePopupForm) goto case Keys.Escape;
          }
          break;

        case Keys.Up:
          if (IsOpenComboBox())
          {
            return;
          }
          else if (_items.Count > 0)
          {
            SelectPrevious();
          }
          // Arrow keys are always consumed unless a combo box list is open, even when there are no
          // items.
          e.Handled = true;
          break;

        case Keys.Down:
          if (IsOpenComboBox())
          {
            return;
          }
          else if (_items.Count > 0)
          {
            SelectNext();
          }
          e.Handled = true;
          break;

        case Keys.Home:
          if (IsOpenComboBox() || IsFocusedComboBox()) return;

          if (_items.Count > 0)
          {
            SelectFirst();
          }

          e.Handled = true;
          break;

        case Keys.End:
          if (IsOpenComboBox() || IsFocusedComboBox()) return;

          if (_items.Count > 0)
          {
            SelectLast();
          }

          e.Handled = true;
          break;
      }
    }

    protected override void OnKeyPress(KeyPressEventArgs e)
    {
      base.OnKeyPress(e);

      if (e.Handled || KeyTipsVisible || e.KeyChar <= ' ') return;

      var mnemonic = Element.FindMnemonic(_pane, e.KeyChar);

      if (mnemonic != null)
      {
        // Deselect the current item on mnemonic handling
        DeselectCurrentItem();
        e.Handled = mnemonic.HandleMnemonic();
      }
    }
    #endregion

    #region Implementation helpers
    /// <summary>
    /// Member of ItemHotChanged(object, EventArgs) handler.
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void Item_HotChanged(object sender, System.EventArgs e)
    {
      /*
       * This handler is used for restoring the selected item state.
       * The idea is simple:
       * if we gain from some item the HOT state then it becomes current item
       * else we must restore it if recently we had it selected.
       */
      if (!InSelectItem)
      {
        XRibbonElement item = (XRibbonElement)sender;
        if (item == _selectedItem && !item.IsHot)
        {
          // Prevent reentrant hot handling
          InSelectItem = true;

          DeselectCurrentItem();

          InSelectItem = false;

        }
        else if (item.IsHot && item != _selectedItem)
        {
          _selectedItem = item;

          _pane.ScrollablePanel.ScrollIntoView(item);
          _pane.StackPanel.SetHotElement(item);
        }
      }
    }

    /// <summary>
    /// Fills the list with the heights respecting the toggle group.
    /// </summary>
    protected void FillHeightsList(List<int> list, ElementList items)
    {
      for (int i = 0; i < items.Count; i++)
      {
        Element el = items[i];
        if (!el.Visible) continue;

        if (el is XRibbonToggleGroup group)
        {
          FillHeightsList(list, group.Children);
        }
        else
        {
          list.Add(el.Height);
        }
      }
    }

    /// <summary>
    /// Deselects (cancels the HOT state) of the current item.
    /// </summary>
    private void DeselectCurrentItem()
    {
      if (_selectedItem != null)
      {
        if (_selectedItem is XRibbonButton)
        {
          XRibbonButton btn = (XRibbonButton)_selectedItem;
          XRibbonElement.SetHotWithoutCheck(btn.Button, false);

          // Remove hot from image cell
          if (btn.IsMenuItem)
          {
            btn.ImageCell.IsHot = false;
          }

        }
        else if (_selectedItem is XRibbonSplitButton)
        {
          XRibbonSplitButton btn = (XRibbonSplitButton)_selectedItem;
          XRibbonElement.SetHotWithoutCheck(btn.MainButton, false);
          XRibbonElement.SetHotWithoutCheck(btn.DropDownButton, false);

          // Remove hot from image cell
          if (btn.IsMenuItem)
          {
            btn.ImageCell.IsHot = false;
          }

        }
        else if (_selectedItem is XRibbonComboBox)
        {
          XRibbonComboBox combo = (XRibbonComboBox)_selectedItem;
          XRibbonElement.SetHotWithoutCheck(combo, false);
          XRibbonElement.SetHotWithoutCheck(combo.DropDownButton, false);

          // Remove hot from image cell
          if (combo.IsMenuItem)
          {
            combo.ImageCell.IsHot = false;
            combo.GetComboOuterPanel().IsHot = false;
          }

        }
        else if (_selectedItem is XRibbonMenu)
        {
          XRibbonMenu menu = (XRibbonMenu)_selectedItem;
          XRibbonElement.SetHotWithoutCheck(menu.DropDownButton, false);

          // Remove hot from image cell
          if (menu.IsMenuItem)
          {
            menu.ImageCell.IsHot = false;
          }

        }
        else if (_selectedItem is XRibbonGallery)
        {
          XRibbonGallery gallery = (XRibbonGallery)_selectedItem;
          XRibbonElement.SetHotWithoutCheck(gallery.DropDownButton, false);

          // Remove hot from image cell
          if (gallery.IsMenuItem)
          {
            gallery.ImageCell.IsHot = false;
          }
        }
      }

      _selectedItem = null;
    }

    /// <summary>
    /// Selects the first enabled and Visible item.
    /// </summary>
    private void SelectFirst()
    {
      SelectedItem = _items[0];

      // ForbidMouseEnterTime is stamped after keyboard selection, so a mouse-enter that follows
      // does not immediately move hot tracking away.
      _pane.ForbidMouseEnterTime = DateTime.UtcNow.Ticks;
    }

    /// <summary>
    /// Selects the last enabled and Visible item.
    /// </summary>
    private void SelectLast()
    {
      SelectedItem = _items[_items.Count - 1];

      _pane.ForbidMouseEnterTime = DateTime.UtcNow.Ticks;
    }

    /// <summary>
    /// Selects the next enabled and Visible item in the popup pane.
    /// </summary>
    private void SelectNext()
    {
      // Wraps to the first item when the selection is on the last item or missing.
      int i = 0;
      if (_selectedItem != null)
      {
        int n = _items.IndexOf(_selectedItem) + 1;
        if (n < _items.Count)
          i = n;
      }

      SelectedItem = _items[i];

      _pane.ForbidMouseEnterTime = DateTime.UtcNow.Ticks;
    }

    /// <summary>
    /// Selects the previous enabled and Visible item.
    /// </summary>
    private void SelectPrevious()
    {
      // Wraps to the last item when the selection is on the first item or missing.
      int i = _items.Count - 1;
      if (_selectedItem != null)
      {
        int n = _items.IndexOf(_selectedItem) - 1;
        if (n >= 0)
          i = n;
      }

      SelectedItem = _items[i];

      _pane.ForbidMouseEnterTime = DateTime.UtcNow.Ticks;
    }

    private bool IsOpenComboBox()
    {
      return _selectedItem is XRibbonComboBox cmb && cmb.IsDroppedDown;
    }

    private bool IsFocusedComboBox()
    {
      return _selectedItem is XRibbonComboBox cmb && cmb.Editable && cmb.TextBox.Focused;
    }
    #endregion
  }
}
