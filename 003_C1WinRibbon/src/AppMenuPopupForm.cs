/*
 * Hosts the application menu's drop-down pane as a popup and drives its keyboard navigation across
 * three panes: left (buttons, drop-downs, toggle buttons), right (list items and their selectable
 * children) and bottom (buttons). Each time the popup drops down, OnDroppedDown rebuilds one flat
 * _items list ordered left, right, bottom, records how many entries each pane contributed, and
 * subscribes to HotChanged; OnCloseUp detaches those handlers again. An item's pane is worked out
 * from its index against those counts. Arrow, Home, End and Enter keys move the selection through
 * the SelectedItem property, while mouse hover reaches the same state through item_HotChanged.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using C1.Framework;

namespace C1.Win.Ribbon
{
    internal class AppMenuPopupForm : BasePopupForm
    {

        /// <summary>
        /// Pane taken from the owner in the constructor; its LeftPane, RightPane and BottomPane
        /// children are what OnDroppedDown collects.
        /// </summary>
        private XRibbonAppMenuPane _appMenuPane;
        /// <summary>
        /// These three counts split _items into ranges: indices [0, left) are the left pane, [left,
        /// left+right) the right pane, and the rest the bottom pane.
        /// </summary>
        private int _leftPaneCount;
        private int _rightPaneCount;
        private int _bottomPaneCount;
        /// <summary>
        /// Drop-down most recently opened through HandleSubMenu.
        /// </summary>
        private XRibbonDropDownBase _subMenuParent;
        /// <summary>
        /// Currently highlighted element; it can be an entry of _items or a selectable child held
        /// in _selectableRibbonListItems.
        /// </summary>
        private object _selectedItem;

        /// <summary>
        /// Visible, enabled entries of all three panes in left, right, bottom order; the pane
        /// counts index into it.
        /// </summary>
        private List<IRibbonElement> _items = new List<IRibbonElement>();
        /// <summary>
        /// Selectable children of right-pane list items; kept out of _items so they do not shift
        /// the pane index ranges.
        /// </summary>
        private List<IRibbonElement> _selectableRibbonListItems = new List<IRibbonElement>();

        /// <summary>
        /// The owner's DropDownPane must be an XRibbonAppMenuPane, or the cast throws.
        /// </summary>
        public AppMenuPopupForm(XRibbonAppMenu ownerDropDown) : base(ownerDropDown)
        {
            _appMenuPane = (XRibbonAppMenuPane)ownerDropDown.DropDownPane;
            // set focusable to true so we may handle keyboard navigation with
            // the arrow keys.
            this.Focusable = true;
            this.AlwaysPostChanges = true;
            this.NoPostOnEnter = true;
            // Escape is handled explicitly in OnKeyDown below.
            this.NoCancelOnEscape = true;
        }

        /// <summary>
        /// Clearing _selectedItem first skips unhighlighting the old item and makes the setter's
        /// inequality check pass, so newItem is highlighted even if it was already the stored
        /// selection.
        /// </summary>
        internal void UpdateSelectedItem(XRibbonElement newItem)
        {
            // used when poping up a sub-menu to update the currently selected item.
            _selectedItem = null;
            SelectedItem = newItem;
        }

        /// <summary>
        /// Sizes the popup to the pane's scaled DropDownWidth and anchors it to the owner's left
        /// edge, or its right edge in RTL. When the pane is not compact, it moves up by the owner's
        /// height so the menu overlaps the application button. If it would pass the screen bottom,
        /// it flips above the owner instead.
        /// </summary>
        protected override void UpdatePopupLocation(ref int x, ref int y, ref int width, ref int height, Rectangle ownerBounds)
        {
            this.XView.AutoSizeElement = C1.Framework.AutoSizeElement.Width;

            Rectangle ownerDropdownBounds = ownerBounds;
            Rectangle screenBounds = Screen.FromRectangle(ownerDropdownBounds).WorkingArea;
            XRibbonAppMenu xrapm = (XRibbonAppMenu)OwnerDropDown;

            width = Util.Scale(_appMenuPane.DropDownWidth);
            bool rtl = xrapm.Rtl;
            int borderWidth = 0;
            int applicationButtonHeight = 0;
            //if _appMenuPane is extented (not compact) we need to display applicationButton. That's why we calculate applicationButtonHeight.
            if (_appMenuPane.IsCompact == false)
            {
                applicationButtonHeight = xrapm.Height;
            }
            // With borderWidth 0, an RTL owner with Right = 500 and width 300 gives x = 200;
            // otherwise x is the owner's X.
            x = (rtl)
                ? ownerDropdownBounds.Right + borderWidth - width
                : ownerDropdownBounds.X - borderWidth;
            // Example: owner Bottom = 100 and a non-compact pane with owner height 30 gives y =
            // 70; a compact pane gives y = 100.
            y = ownerDropdownBounds.Bottom - applicationButtonHeight;
            if (y + height > screenBounds.Bottom)
            {
                // hide the logo, since the menu is taller than the screen.
                // have it pop up above the button instead.
                _appMenuPane.ApplicationButtonElement.Visible = false;

                y = ownerDropdownBounds.Top - height;
                // Puts the popup's bottom row on the owner's top row, a one-pixel overlap.
                y = y + 1;

                if (y < screenBounds.Top) 
                {
                    // Clamped to the work area top; a menu taller than the screen then covers the
                    // owner.
                    y = screenBounds.Top;
                }
            }
            else
            {
                _appMenuPane.ApplicationButtonElement.Visible = true;
            }
            // As a child form the popup ignores the computed position and fills the parent form's
            // client area from its origin.
            if (this.IsChildForm)
            {
                XView xv = this.GetHostControl() as XView;
                Element el = this.OwnerDropDown.ContentElement;
                Rectangle r = xv.GetBounds(el);
                if (el.Style != null)
                    r = el.Style.MarginsRtl.Deflate(r);

                x = 0;
                y = 0;
                width = this.ParentForm.ClientRectangle.Width;
                height = this.ParentForm.ClientRectangle.Height - y;
            }
        }

        /// <summary>
        /// Rebuilds navigation state from scratch on every drop-down, because handlers and counts
        /// from the previous drop-down were discarded in OnCloseUp.
        /// </summary>
        protected override void OnDroppedDown()
        {
            _items.Clear();
            _selectableRibbonListItems.Clear();
            _leftPaneCount = 0;
            _rightPaneCount = 0;
            _bottomPaneCount = 0;
            
            foreach (Element el in _appMenuPane.LeftPane.Children)
            {
                if (el.Visible && el.Enabled)
                {
                    // Left-pane children of other types are left out of keyboard navigation.
                    if (el is XRibbonButton || el is XRibbonDropDownBase)
                    {
                        XRibbonElement item = (XRibbonElement)el;
                        _items.Add(item);
                        _leftPaneCount++;
                        item.HotChanged += this.item_HotChanged;
                    }
                    else if (el is XRibbonToggleGroup)
                    {
                        XRibbonToggleGroup tg = el as XRibbonToggleGroup;
                        // Toggle groups are flattened, so each visible, enabled toggle button
                        // becomes its own _items entry in the left range.
                        foreach (XRibbonToggleButton tb in tg.Children)
                        {
                            if (!tb.Visible || !tb.Enabled)
                                continue;
                            _items.Add(tb);
                            _leftPaneCount++;
                            tb.HotChanged += this.item_HotChanged;
                        }
                    }
                }
            }

            // Every right-pane child must be an XRibbonListItem, because the foreach casts each
            // one; the bottom pane likewise needs XRibbonButton children.
            foreach (XRibbonListItem item in _appMenuPane.RightPane.Children)
            {
                // Right-pane rows also need to be hit-testable to be navigable.
                if (item.Visible && item.Enabled && item.HitTestable)
                {
                    item.HotChanged += this.item_HotChanged;
                    _items.Add(item);
                    _rightPaneCount++;

                    foreach (XRibbonElement child in item.Children)
                    {
                        if (child.GetFlags(Element.ElementFlags.Selectable))
                        {
                            child.HotChanged += this.item_HotChanged;
                            _selectableRibbonListItems.Add(child);
                        }
                    }
                }
            }

            foreach (XRibbonButton adb in _appMenuPane.BottomPane.Children)
            {
                if (adb.Visible && adb.Enabled)
                {
                    adb.HotChanged += this.item_HotChanged;
                    _items.Add(adb);
                    _bottomPaneCount++;
                }
            }
            // Drops any earlier selection so that no item is highlighted on opening; the first
            // Down key then selects _items[0].
            this.DeselectCurrentItem();
            base.OnDroppedDown();
        }

        /// <summary>
        /// Clears the highlight and detaches the HotChanged handlers that OnDroppedDown attached to
        /// the _items entries.
        /// </summary>
        protected override void OnCloseUp()
        {
            base.OnCloseUp();
            this.DeselectCurrentItem();
            for (int i = 0; i < _items.Count; i++)
            {
                XRibbonElement el = _items[i] as XRibbonElement;
                if (el != null)
                {
                    el.HotChanged -= this.item_HotChanged;
                }
            }
        }

        // EVENTS
        protected override void OnKeyDown(KeyEventArgs e)
        {
            // The base class gets the key first; only unhandled keys are processed here, and only
            // while key tips are hidden. In RTL, Left and Right swap their actions so that
            // movement follows the mirrored layout.
            bool rtl = this.OwnerDropDown.Rtl;
            base.OnKeyDown(e);
            if (!e.Handled && !this.KeyTipsVisible)
            {
                switch (e.KeyCode)
                {
                    case Keys.Left:
                        if (!rtl)
                        {
                            if (this.KeyLeft())
                            {
                                e.Handled = true;
                            }
                        }
                        else
                        {
                            if (this.KeyRight())
                            {
                                e.Handled = true;
                            }
                        }
                        break;

                    case Keys.Right:
                        if (!rtl)
                        {
                            if (this.KeyRight())
                            {
                                e.Handled = true;
                            }
                        }
                        else
                        {
                            if (this.KeyLeft())
                            {
                                e.Handled = true;
                            }
                        }
                        break;

                    // Up, Down, Home and End are always marked handled, even when there is nothing
                    // to select.
                    case Keys.Down:
                        this.SelectNext();
                        e.Handled = true;
                        break;

                    case Keys.Up:
                        this.SelectPrevious();
                        e.Handled = true;
                        break;

                    case Keys.Home:
                        this.SelectFirst();
                        e.Handled = true;
                        break;

                    case Keys.End:
                        this.SelectLast();
                        e.Handled = true;
                        break;

                    case Keys.Space:
                        if (this.KeySpace())
                        {
                            e.Handled = true;
                        }
                        break;

                    case Keys.Enter:
                        if (this.KeyEnter())
                        {
                            e.Handled = true;
                        }
                        break;

                    case Keys.Escape:
                        // In child-form mode ClosingUp is reset before the popup is closed.
                        if(IsChildForm) ClosingUp = false;
                        this.ClosePopup(false);
                        e.Handled = true;
                        break;
                }
            }
        }

        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            base.OnKeyPress(e);
            // Printable characters above space are matched against mnemonics anywhere in the pane.
            // The selection is cleared first, and the key counts as handled only if the element's
            // HandleMnemonic reports it.
            if (!e.Handled && !this.KeyTipsVisible)
            {
                if (e.KeyChar > ' ')
                {
                    IMnemonicElement el = Element.FindMnemonic(_appMenuPane, e.KeyChar);
                    if (el != null)
                    {
                        this.DeselectCurrentItem();
                        e.Handled = el.HandleMnemonic();
                    }
                }
            }
        }

        /// <summary>
        /// Keeps the keyboard selection in step with mouse hover. When the selected item loses hot,
        /// it is unhighlighted and the selection is cleared. When another item becomes hot, it
        /// replaces the selection. Events that arrive while InSelectItem is set, including any
        /// raised by these highlight changes, are ignored.
        /// </summary>
        private void item_HotChanged(object sender, EventArgs e)
        {
            if (!this.InSelectItem)
            {
                Element el = sender as Element;
                if (el == _selectedItem && !el.IsHot)
                {
                    this.InSelectItem = true;
                    this.SetSelectedItem(false);
                    _selectedItem = null;
                    this.InSelectItem = false;
                }
                else if (el != _selectedItem && el.IsHot)
                {
                    this.InSelectItem = true;
                    this.SetSelectedItem(false);
                    _selectedItem = el;
                    // do highlight.
                    this.SetSelectedItem(true);
                    this.InSelectItem = false;
                }
            }
        }

        /// <summary>
        /// Opens the drop-down and, when its popup is a visible MenuPopupForm with items, selects
        /// the first one so that keyboard navigation continues inside the sub-menu. el must be an
        /// XRibbonDropDownBase.
        /// </summary>
        private void HandleSubMenu(Element el)
        {
            XRibbonDropDownBase sm = el as XRibbonDropDownBase;
            _subMenuParent = sm;
            sm.ClickDropDown();
            MenuPopupForm subMenu = sm.PopupForm as MenuPopupForm;
            if (subMenu != null && subMenu.Visible && subMenu._items.Count > 0)
            {
                subMenu.SelectedItem = subMenu._items[0];
                // suppose the submenu always supports keyboard interaction,
                // which I think it is ensured by the menu button.
            }
        }

        /// <summary>
        /// Classifies by index range. Example: left = 3, right = 2 gives indices 0–2 Left, 3–4
        /// Right and 5 onward Bottom. A right-pane child found only in _selectableRibbonListItems
        /// counts as Right. Anything else falls through to Bottom, so None is never returned.
        /// </summary>
        private PanelLoc ElementBelongsTo(Element el)
        {
            // suppose all elements belong to the app menu popup form.
            int index = _items.IndexOf(el as IRibbonElement);
            if (index >= 0)
            {
                if (index < _leftPaneCount)
                {
                    return PanelLoc.Left;
                }
                else if (index < _leftPaneCount + _rightPaneCount)
                {
                    return PanelLoc.Right;
                }
            }
            else if (_selectableRibbonListItems.Contains(el as IRibbonElement))
            {
                return PanelLoc.Right;
            }

            return PanelLoc.Bottom;
        }

        /// <summary>
        /// Moves within the bottom range and wraps. Example: left 3, right 2, bottom 2, with
        /// _items[6] selected (relative 1): offset +1 gives 2 % 2 = 0 and selects _items[5], while
        /// offset −1 from _items[5] gives −1, which wraps to relative 1. With an empty bottom pane
        /// the negative branch yields −1 and nothing is selected.
        /// </summary>
        private void SelectItemInBottomPane(int offset)
        {
            int relative = _items.IndexOf(this.SelectedItem as IRibbonElement)
                           - (_rightPaneCount + _leftPaneCount) + offset;
            if (relative < 0)
            {
                relative = _bottomPaneCount - 1;
            }
            else
            {
                relative %= _bottomPaneCount;
            }

            if (relative >= 0)
            {
                this.SelectedItem = _items[_leftPaneCount + _rightPaneCount + relative];
            }
        }

        /// <summary>
        /// Without checkChildren, a split button or menu opens its sub-menu instead of moving.
        /// Otherwise the selection goes to the first hit-testable right-pane row whose bottom lies
        /// below el's top, that is, the row level with el. With checkChildren, that row's first
        /// selectable child is taken instead. If no row matches, the last scanned entry is
        /// selected, or el itself when the right pane is empty.
        /// </summary>
        private void SelectItemInRightPane(Element el, bool checkChildren)
        {
            if(!checkChildren)
            {
                if (el is XRibbonSplitButton || el is XRibbonMenu)
                {
                    HandleSubMenu(el);
                    return;
                }
            }

            Rectangle currentLoc = el.GetBounds(_appMenuPane);
            int begin = _leftPaneCount;
            int end = _leftPaneCount + _rightPaneCount;
            Element selectedItem = el;
            for (int i = begin; i < end; i++)
            {
                selectedItem = _items[i] as Element;
                if (selectedItem.HitTestable)
                {
                    Rectangle itemBounds = selectedItem.GetBounds(_appMenuPane);
                    if (itemBounds.Bottom > currentLoc.Top)
                    {
                        if (checkChildren && selectedItem is XRibbonListItem)
                        {
                            foreach(XRibbonElement child in ((XRibbonListItem)selectedItem).Children)
                            {
                                if (child.GetFlags(Element.ElementFlags.Selectable))
                                {
                                    selectedItem = child;
                                    break;
                                }
                            }
                        }
                        break;
                    }
                }
            }
            this.SelectedItem = selectedItem;
        }

        /// <summary>
        /// Selects the first hit-testable left-pane entry whose top lies below el's top. If none
        /// does, the last left entry is selected, or el when the left pane is empty.
        /// </summary>
        private void SelectItemInLeftPane(Element el)
        {
            Rectangle currentLoc = el.GetBounds(_appMenuPane);
            int begin = 0;
            int end = _leftPaneCount;
            Element selectedItem = el;
            for (int i = begin; i < end; i++)
            {
                selectedItem = _items[i] as Element;
                if (selectedItem.HitTestable)
                {
                    Rectangle itemBounds = selectedItem.GetBounds(_appMenuPane);
                    if (itemBounds.Top > currentLoc.Top)
                    {
                        break;
                    }
                }
            }
            this.SelectedItem = selectedItem;
        }

        /// <summary>
        /// Space is never handled here, so it stays unhandled for other code.
        /// </summary>
        private bool KeySpace()
        {
            return false;
        }

        /// <summary>
        /// A left-pane menu opens its sub-menu and reports the key as handled. Buttons, split
        /// buttons, combo boxes and list items are clicked, but the method still returns false, so
        /// e.Handled stays false for them.
        /// </summary>
        private bool KeyEnter()
        {
            bool f = false; // flag to mark if arrow key is pressed
            XRibbonElement el = this.SelectedItem as XRibbonElement;
            if (el is XRibbonMenu && ElementBelongsTo(el) == PanelLoc.Left)
            {
                this.HandleSubMenu(el);
                return true;
            }
            else if (_selectedItem is XRibbonButton || _selectedItem is XRibbonSplitButton || _selectedItem is XRibbonComboBox || _selectedItem is XRibbonListItem)
            {
                ((XRibbonElement)_selectedItem).DoClick();
            }

            return f;
        }

        /// <summary>
        /// Right from the bottom pane moves to the next bottom item. From a right-pane row it moves
        /// into that row's children; from a row's child it goes to the left pane. From the left
        /// pane it opens a sub-menu or moves to the right pane.
        /// </summary>
        private bool KeyRight()
        {
            bool f = false;  // flag to mark if arrow key is pressed
            Element el = this.SelectedItem as Element;
            if (el != null)
            {
                switch (this.ElementBelongsTo(el))
                {
                    case PanelLoc.Bottom:
                        this.SelectItemInBottomPane(1);
                        f = true;
                        break;

                    case PanelLoc.Right:
                        if (el is XRibbonListItem)
                        {
                            this.SelectItemInRightPane(el, true);
                        }
                        else
                        {
                            if (el.Parent is XRibbonListItem)
                            {
                                // A list item's child is measured by its parent row's bounds, so
                                // the left-pane match lines up with the row.
                                el = el.Parent;
                            }
                            this.SelectItemInLeftPane(el);
                        }
                        f = true;
                        break;

                    case PanelLoc.Left:
                        this.SelectItemInRightPane(el, false);
                        f = true;
                        break;
                }
            }

            return f;
        }

        /// <summary>
        /// Left from the bottom pane moves to the previous bottom item. From a row's child it
        /// returns to a right-pane row level with the parent; from a row it goes to the left pane.
        /// From the left pane it moves to the first selectable child of the level right-pane row.
        /// </summary>
        private bool KeyLeft()
        {
            bool f = false;  // flag to mark if arrow key is pressed
            Element el = this.SelectedItem as Element;
            if (el != null)
            {
                switch (this.ElementBelongsTo(el))
                {
                    case PanelLoc.Bottom:
                        this.SelectItemInBottomPane(-1);
                        f = true;
                        break;

                    case PanelLoc.Right:
                        if (el.Parent is XRibbonListItem)
                        {
                            this.SelectItemInRightPane(el.Parent, false);
                        }
                        else
                        {
                            this.SelectItemInLeftPane(el);
                        }
                        f = true;
                        break;

                    case PanelLoc.Left:
                        this.SelectItemInRightPane(el, true);
                        f = true;
                        break;
                }
            }

            return f;
        }

        /// <summary>
        /// Acts only when the selection is a direct left-pane child; a toggle button inside a group
        /// is not one, so Home does nothing there. It selects the first left child, or the first
        /// button of a toggle group.
        /// </summary>
        private void SelectFirst()
        {
            if (this.SelectedItem == null)
            {
                return;
            }

            if (_appMenuPane.LeftPane.Children.Contains(this.SelectedItem))
            {
                Element child = _appMenuPane.LeftPane.Children[0];
                if (child is XRibbonButton || child is XRibbonDropDownBase)
                {
                    this.SelectedItem = child;
                }
                else if (child is XRibbonToggleGroup)
                {
                    XRibbonToggleGroup tg = child as XRibbonToggleGroup;
                    this.SelectedItem = tg.Children[0];
                }
            }
        }

        /// <summary>
        /// Same rule as SelectFirst, using the last left child; for a toggle group it still takes
        /// the group's first button.
        /// </summary>
        private void SelectLast()
        {
            if (this.SelectedItem == null)
            {
                return;
            }

            if (_appMenuPane.LeftPane.Children.Contains(this.SelectedItem))
            {
                int leftCount = _appMenuPane.LeftPane.Children.Count;
                Element child = _appMenuPane.LeftPane.Children[leftCount - 1];
                if (child is XRibbonButton || child is XRibbonDropDownBase)
                {
                    this.SelectedItem = child;
                }
                else if (child is XRibbonToggleGroup)
                {
                    XRibbonToggleGroup tg = child as XRibbonToggleGroup;
                    this.SelectedItem = tg.Children[0];
                }
            }
        }

        /// <summary>
        /// Moves forward through _items and wraps from the last entry to the first. Example: left
        /// 3, right 2. From a child of _items[3], the first selectable child of _items[4] is
        /// chosen. From a child of _items[4], which is the last row, the selection continues from
        /// its parent to _items[5].
        /// </summary>
        private void SelectNext()
        {
            if (_items.Count == 0)
            {
                return;
            }
            if (this.SelectedItem == null)
            {
                this.SelectedItem = _items[0];
                return;
            }

            Element el = SelectedItem as Element;
            if (el.Parent is XRibbonListItem)
            {
                int count = _items.IndexOf(el.Parent as IRibbonElement);
                if (count < _leftPaneCount + _rightPaneCount - 1)
                {
                    foreach (XRibbonElement child in ((XRibbonListItem)(_items[count + 1])).Children)
                    {
                        if (child.GetFlags(Element.ElementFlags.Selectable))
                        {
                            this.SelectedItem = child;
                            return;
                        }
                    }
                }
                el = el.Parent;
            }

            int index = _items.IndexOf(el as IRibbonElement) + 1;
            if (index > (_items.Count - 1))
            {
                index = 0;
            }
            this.SelectedItem = _items[index];
        }

        /// <summary>
        /// Mirror of SelectNext. The count &gt; _leftPaneCount test means the parent row is not the
        /// first right-pane row, so there is an earlier row whose children can be checked.
        /// </summary>
        private void SelectPrevious()
        {
            if (_items.Count == 0)
            {
                return;
            }
            if (this.SelectedItem == null)
            {
                this.SelectedItem = _items[_items.Count - 1];
                return;
            }

            Element el = SelectedItem as Element;
            if (el.Parent is XRibbonListItem)
            {
                int count = _items.IndexOf(el.Parent as IRibbonElement);
                if (count > _leftPaneCount)
                {
                    foreach (XRibbonElement child in ((XRibbonListItem)(_items[count-1])).Children)
                    {
                        if (child.GetFlags(Element.ElementFlags.Selectable))
                        {
                            this.SelectedItem = child;
                            return;
                        }
                    }
                }
                el = el.Parent;
            }

            int index = _items.IndexOf(el as IRibbonElement) - 1;
            if (index < 0)
            {
                index = _items.Count - 1;
            }
            this.SelectedItem = _items[index];
        }

        /// <summary>
        /// Applies or removes the highlight on a visible sub-part: a button's Button, a split
        /// button's MainButton, another drop-down's DropDownButton, or the list item itself.
        /// Selected items of any other type get no highlight change.
        /// </summary>
        private void SetSelectedItem(bool val)
        {
            if (_selectedItem != null)
            {
                if (_selectedItem is XRibbonButton)
                {
                    XRibbonElement.SetHotWithoutCheck(((XRibbonButton)_selectedItem).Button, val);
                }
                else if (_selectedItem is XRibbonSplitButton)
                {
                    XRibbonElement.SetHotWithoutCheck(((XRibbonSplitButton)_selectedItem).MainButton, val);
                }
                else if (_selectedItem is XRibbonDropDownBase)
                {
                    XRibbonElement.SetHotWithoutCheck(((XRibbonDropDownBase)_selectedItem).DropDownButton, val);
                }
                else if (_selectedItem is XRibbonListItem)
                {
                    XRibbonElement.SetHotWithoutCheck((XRibbonListItem)_selectedItem, val);
                }
            }
        }

        internal object SelectedItem
        {
            get
            {
                return _selectedItem;
            }
            // Unhighlights the old item and highlights the new one while InSelectItem is set, so
            // item_HotChanged ignores the resulting hot changes.
            set
            {
                if (value != _selectedItem)
                {
                    this.InSelectItem = true;
                    this.SetSelectedItem(false);
                    _selectedItem = value;
                    // do highlight.
                    this.SetSelectedItem(true);
                    this.InSelectItem = false;
                }
            }
        }

        /// <summary>
        /// Unlike the setter, this clears the selection without setting InSelectItem.
        /// </summary>
        private void DeselectCurrentItem()
        {
            this.SetSelectedItem(false);
            _selectedItem = null;
        }

        /// <summary>
        /// ElementBelongsTo returns only Left, Right or Bottom.
        /// </summary>
        private enum PanelLoc
        {
            Left,
            Right,
            Bottom,
            None
        }
    }
}
