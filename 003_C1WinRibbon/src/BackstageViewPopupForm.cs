/*
 * Shows a ribbon's backstage view as a child popup filling its parent form, and handles keyboard
 * navigation among the selectable items of its left panes. On drop-down it builds one ordered list
 * from the application button and the visible, enabled selectable children of the left and
 * left-bottom panes, subscribes to their selection events and picks a starting item. Key handlers
 * then move the selection through that list, wrapping at the ends, or move focus into the selected
 * item's right-side content. Item events and key handling both go through the same field, so only
 * one item is marked selected at a time. Closing clears the selection and removes the handlers
 * added on drop-down.
 */
#nullable disable
#pragma warning disable 1591

using C1.Framework;
using C1.Util;
using C1.Util.Win;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using KeyEventArgs = System.Windows.Forms.KeyEventArgs;
using KeyPressEventArgs = System.Windows.Forms.KeyPressEventArgs;

namespace C1.Win.Ribbon
{
  internal class BackstageViewPopupForm : BasePopupForm
  {
    /// <summary>
    /// Taken from the owner's DropDownPane and also given to the nested view, which uses it to find
    /// caption hits.
    /// </summary>
    private XBackstageViewPane _backstageViewPane;
    /// <summary>
    /// The single item currently marked selected; null before drop-down picks one and after
    /// close-up.
    /// </summary>
    private ISelectableItem _selectedItem;
    /// <summary>
    /// Navigation order is the application button first, then the left pane's children, then the
    /// left-bottom pane's; rebuilt on every drop-down.
    /// </summary>
    private List<ISelectableItem> _items = new List<ISelectableItem>();

    /// <summary>
    /// Both casts assume the owner's pane is an XBackstageViewPane and that XView came from
    /// CreateXView below.
    /// </summary>
    public BackstageViewPopupForm(XBackstageView ownerDropDown) : base(ownerDropDown)
    {
      _backstageViewPane = (XBackstageViewPane)ownerDropDown.DropDownPane;
      ((BackstageViewXView)XView).BackstageViewPane = _backstageViewPane;

      Focusable = true;
      AlwaysPostChanges = true;
      NoPostOnEnter = true;
      // Escape is handled in OnKeyDown instead, which clears ClosingUp before closing.
      NoCancelOnEscape = true;
      ClosingUp = true;
      IsChildForm = true;
    }

    /// <summary>
    /// The popup takes the parent form's full client size; x and y keep the values passed in.
    /// </summary>
    protected override void UpdatePopupLocation(ref int x, ref int y, ref int width, ref int height, Rectangle ownerBounds)
    {
      XView.AutoSizeElement = AutoSizeElement.None;

      var workingArea = Screen.FromRectangle(ownerBounds).WorkingArea;
      var ownerDropDown = (XBackstageView)OwnerDropDown;

      // Initial appoximate size
      width = 0;

      // When owner(Ribbon) is located on XView, bounds must be converted to screen coordinates
      var ribbon = GetHostControl() as XView;

      // Content bounds
      var el = OwnerDropDown.ContentElement;
      var rect = ribbon.GetBounds(el);
      if (el.Style != null)
      {
        rect = el.Style.MarginsRtl.Deflate(rect);
      }

      width = ParentForm.ClientRectangle.Width;
      height = ParentForm.ClientRectangle.Height;
    }

    /// <summary>
    /// The constructor casts XView to this type, so this override must return it.
    /// </summary>
    internal override XView CreateXView()
    {
      return new BackstageViewXView();
    }

    /// <summary>
    /// An item already marked Selected wins; otherwise the first item with right content is chosen;
    /// if neither exists nothing is selected. Example: tabs A (no content) and B (Selected) selects
    /// B and focuses its content.
    /// </summary>
    protected override void OnDroppedDown()
    {
      _items.Clear();
      // The application button always comes first and is added without the visibility, enabled or
      // event checks that AddItems applies.
      _items.Add((ISelectableItem)_backstageViewPane.ApplicationButtonElement);

      AddItems(_backstageViewPane.LeftPane.Children);
      AddItems(_backstageViewPane.LeftBottomPane.Children);

      var item = _items.FirstOrDefault(x => x.Selected);

      if (item != null)
      {
        SetSelectedItem(item);
        item.FocusToContent();
      }
      else
      {
        item = _items.FirstOrDefault(x => x.HasRightContent);
        if (item != null)
        {
          SetSelectedItem(item);
          item.FocusToContent();
        }
      }

      // The base call runs only after the initial selection and focus are set.
      base.OnDroppedDown();
    }

    protected override void OnCloseUp()
    {
      base.OnCloseUp();

      if (_selectedItem != null)
      {
        _selectedItem.Selected = false;
        _selectedItem = null;
      }

      foreach (var item in _items)
      {
        item.ItemSelected -= Item_ItemSelected;
      }
    }

    /// <summary>
    /// The direction is read before base handling runs, so the Left/Right mapping uses the value at
    /// the time of the key press.
    /// </summary>
    protected override void OnKeyDown(KeyEventArgs e)
    {
      bool rtl = OwnerDropDown.Rtl;

      base.OnKeyDown(e);

      if (e.Handled || KeyTipsVisible) return;

      switch (e.KeyCode)
      {
        // These keys are left unhandled on purpose.
        case Keys.IMEConvert:
        case Keys.IMENonconvert:
        case Keys.IMEAccept:
        case Keys.IMEModeChange:
        case Keys.PageUp:
        case Keys.PageDown:
          break;
        // Marked handled only when focus actually moved into the selected item's content.
        case Keys.Enter:
        case Keys.Space:
          if (KeyEnter())
          {
            e.Handled = true;
          }
          break;
        // In right-to-left layout Left takes the role of Right and moves focus into content.
        case Keys.Left:
          if (rtl && KeyRight())
          {
            e.Handled = true;
          }
          break;
        case Keys.Escape:
          ClosingUp = false;
          ClosePopup(false);
          e.Handled = true;
          break;
        case Keys.Right:
          if (!rtl && KeyRight())
          {
            e.Handled = true;
          }
          break;
        case Keys.Up:
          if (SelectPrevious())
            e.Handled = true;
          break;
        case Keys.Down:
          if (SelectNext())
            e.Handled = true;
          break;
        case Keys.Home:
          if (SelectFirst())
            e.Handled = true;
          break;
        case Keys.End:
          if (SelectLast())
            e.Handled = true;
          break;
      }
    }

    /// <summary>
    /// Only characters above space are matched against mnemonics anywhere in the pane.
    /// </summary>
    protected override void OnKeyPress(KeyPressEventArgs e)
    {
      base.OnKeyPress(e);

      if (e.Handled || KeyTipsVisible || e.KeyChar <= ' ') return;

      var mnemonic = Element.FindMnemonic(_backstageViewPane, e.KeyChar);

      if (mnemonic != null)
      {
        e.Handled = mnemonic.HandleMnemonic();
      }
    }

    #region
    /// <summary>
    /// Subscribing here lets clicks on items update the tracked selection as well as key
    /// navigation.
    /// </summary>
    private void AddItems(ElementList children)
    {
      foreach (Element el in (ArrayList)children)
      {
        if (el.Visible && el.Enabled)
        {
          if (el is ISelectableItem item)
          {
            item.ItemSelected += Item_ItemSelected;
            _items.Add(item);
          }
        }
      }
    }

    /// <summary>
    /// A tab that selects itself also becomes the pane's selected tab, and the previously tracked
    /// item is unmarked; a sender that is not an ISelectableItem leaves the field null.
    /// </summary>
    private void Item_ItemSelected(object sender, EventArgs e)
    {
      if (sender is XBackstageViewTab)
      {
        _backstageViewPane.SetSelectedTab((XBackstageViewTab)sender);
      }

      var item = sender as ISelectableItem;
      if (_selectedItem != item)
      {
        if (_selectedItem != null)
        {
          _selectedItem.Selected = false;
        }
        _selectedItem = item;
      }
    }

    /// <summary>
    /// The button is clicked whether or not focus then moves; the result reports only the focus
    /// move.
    /// </summary>
    private bool KeyEnter()
    {
      if (_selectedItem is XRibbonButton button)
      {
        button.DoClick();
      }

      return SetFocusToContent();
    }

    private bool KeyRight()
    {
      return SetFocusToContent();
    }

    /// <summary>
    /// Returns false with no selection or when the content already has focus; if the selected
    /// item's content can take focus, focus goes there instead of jumping to the first item.
    /// </summary>
    private bool SelectFirst()
    {
      if (_selectedItem == null)
        return false;

      if (_selectedItem?.HasRightContent == true && _selectedItem.ContentContainsFocus)
        return false;

      if (!SetFocusToContent())
      {
        return SetSelectedItem(_items.FirstOrDefault(), true);
      }

      return false;
    }

    /// <summary>
    /// Mirrors SelectFirst, jumping to the last item.
    /// </summary>
    private bool SelectLast()
    {
      if (_selectedItem == null)
        return false;

      if (_selectedItem?.HasRightContent == true && _selectedItem.ContentContainsFocus)
        return false;

      if (!SetFocusToContent())
      {
        return SetSelectedItem(_items.LastOrDefault(), true);
      }

      return false;
    }

    /// <summary>
    /// Wraps around: with three items and the third selected, index 3 exceeds 2 and becomes 0. A
    /// selected item missing from the list gives IndexOf -1, so index 0.
    /// </summary>
    private bool SelectNext()
    {
      if (_items.Count == 0)
        return false;

      if (_selectedItem?.HasRightContent == true && _selectedItem.ContentContainsFocus)
        return false;

      if (_selectedItem == null)
      {
        SetSelectedItem(_items[0], true);
        return true;
      }

      int index = _items.IndexOf(_selectedItem) + 1;
      if (index > _items.Count - 1)
      {
        index = 0;
      }

      return SetSelectedItem(_items[index], true);
    }

    /// <summary>
    /// Wraps backwards: index 0 becomes -1 and then Count - 1; an item missing from the list also
    /// lands on the last item.
    /// </summary>
    private bool SelectPrevious()
    {
      if (_items.Count == 0)
        return false;

      if (_selectedItem?.HasRightContent == true && _selectedItem.ContentContainsFocus)
        return false;

      if (_selectedItem == null)
      {
        SetSelectedItem(_items[_items.Count - 1], true);
        return true;
      }

      int index = _items.IndexOf(_selectedItem) - 1;
      if (index < 0)
      {
        index = _items.Count - 1;
      }

      return SetSelectedItem(_items[index], true);
    }

    /// <summary>
    /// True only when the selected item has right content that does not already hold focus.
    /// </summary>
    private bool SetFocusToContent()
    {
      if (_selectedItem?.HasRightContent == true && !_selectedItem.ContentContainsFocus)
      {
        _selectedItem.FocusToContent();
        return true;
      }

      return false;
    }

    /// <summary>
    /// Returns false when the item is already tracked. The old item is unmarked before the new one
    /// is stored, and the field is updated before Selected is set, so an ItemSelected raised by
    /// that setter finds no change to make. A tab that is already Selected is pushed to the pane
    /// directly.
    /// </summary>
    private bool SetSelectedItem(ISelectableItem selectedItem, bool scrollIntoView = false)
    {
      if (selectedItem != _selectedItem)
      {
        if (_selectedItem != null)
        {
          _selectedItem.Selected = false;
        }

        _selectedItem = selectedItem;

        if (scrollIntoView)
        {
          _backstageViewPane.ScrollIntoView((Element)selectedItem);
        }

        if (selectedItem.Selected && selectedItem is XBackstageViewTab tab)
        {
          _backstageViewPane.SetSelectedTab(tab);
        }
        else
        {
          selectedItem.Selected = true;
        }

        return true;
      }

      return false;
    }
    #endregion

    #region
    /// <summary>
    /// Makes caption areas of the backstage pane transparent to mouse hit-testing, so Windows sends
    /// those hits to the window beneath.
    /// </summary>
    internal class BackstageViewXView : PopupXView
    {
      internal XBackstageViewPane BackstageViewPane { get; set; }

      protected override void WndProc(ref Message m)
      {
        if (m.Msg == Win32.WM_NCHITTEST)
        {
          // The macros sign-extend, keeping negative screen coordinates on multi-monitor setups
          // correct before conversion to client space.
          int x = Win32.GET_X_LPARAM(m.LParam);
          int y = Win32.GET_Y_LPARAM(m.LParam);
          var pt = PointToClient(new Point(x, y));
          var hit = HitTest(pt);
          if (BackstageViewPane.IsCaption(hit))
          {
            m.Result = new IntPtr(Win32.HTTRANSPARENT);
            return;
          }
        }

        base.WndProc(ref m);
      }
    }
    #endregion
  }
}
