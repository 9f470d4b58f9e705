/*
 * Runs a drop-down menu popup. It sizes the popup and places it next to its owner, and it moves a
 * single selected item among the menu's entries by keyboard or by mouse hover. OnDroppedDown
 * rebuilds _items from the pane's visible, enabled buttons, drop-downs and toggle buttons, and
 * subscribes to each one's HotChanged. OnCloseUp undoes that subscription, so the two calls must
 * pair. The SelectedItem setter sets hot state and scrolls while InSelectItem is raised, and
 * item_HotChanged skips events during that time so the form's own hot changes are not taken as
 * mouse moves. Arrow, Home, End, Enter and Escape keys move the selection, open sub-menus or close
 * back to the host form.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using C1.Framework;

namespace C1.Win.Ribbon
{
	internal class MenuPopupForm : BasePopupForm
	{
		#region private fields
		/// <summary>
		/// Pane whose Items, ScrollablePanel, StackPanel and GripPanel this form measures, scrolls
		/// and hot-tracks.
		/// </summary>
		protected XRibbonMenuPane _pane;
		/// <summary>
		/// Current selection, or null when nothing is selected. DeselectCurrentItem,
		/// UpdateSelectedItem and item_HotChanged write it directly and bypass the SelectedItem
		/// setter.
		/// </summary>
		XRibbonElement _selectedItem;

		/// <summary>
		/// Navigation order used by SelectFirst, SelectLast, SelectNext and SelectPrevious. The
		/// children of a toggle group stand in place of the group. A parent menu form reads this
		/// list to select the first entry of a sub-menu it has just opened.
		/// </summary>
		internal List<XRibbonElement> _items = new List<XRibbonElement>();
		#endregion

		#region constructors
		public MenuPopupForm(XRibbonDropDownBase ownerDropDown)
			: base(ownerDropDown)
		{
			_pane = ownerDropDown.DropDownPane as XRibbonMenuPane;

			this.Focusable = true;
			this.AlwaysPostChanges = true;
			this.NoPostOnEnter = true;
			this.NoCancelOnEscape = true;
			this.PlainBorders = true;
		}
		#endregion

		#region public properties
		/// <summary>
		/// Assigning the item already selected does nothing. Assigning null only stores null and
		/// leaves the old item hot, because DeselectCurrentItem is what clears hot state.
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
						// set hot state for some elements

						this.InSelectItem = true;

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
							XRibbonElement.SetHotWithoutCheck(((XRibbonComboBox)_selectedItem).DropDownButton, true);
							((XRibbonComboBox)_selectedItem).ImageCell.IsHot = true;
						}
						else if (_selectedItem is XRibbonDropDownBase)
						{
							XRibbonElement.SetHotWithoutCheck(((XRibbonDropDownBase)_selectedItem).DropDownButton, true);
						}

						// scroll item to visible state
						int index;
						// Finds the nearest visible pane item above the selection so that a label
						// heading it can be scrolled into view too. For example, with Items
						// [Label, Group{A, B}], selecting A gives a group index of -1, so the
						// element before the group (index 0, the Label) is used and scrolled.
						// Selecting B finds A visible, so the index becomes -1 and no label is
						// scrolled.
						Element parent = _selectedItem.Parent;
						ElementList items = _pane.Items;
						if (parent is XRibbonToggleGroup)
						{
							index = parent.Children.IndexOf(_selectedItem) - 1;
							while (index >= 0 && !parent.Children[index].Visible)
								index--;
							if (index < 0)
							{
								index = items.IndexOf(parent) - 1;
							}
							else
							{
								index = -1;
							}
						}
						else
						{
							index = items.IndexOf(_selectedItem) - 1;
						}

						while (index >= 0 && !items[index].Visible)
							index--;

						// The label is scrolled first and the selected item second, so the
						// selected item is the one that is sure to be in view.
						if (index >= 0 && items[index] is XRibbonLabel)
							_pane.ScrollablePanel.ScrollIntoView(items[index]);
						_pane.ScrollablePanel.ScrollIntoView(_selectedItem);
						_pane.StackPanel.SetHotElement(_selectedItem);

						this.InSelectItem = false;
					}
				}
			}
		}
		/// <summary>
		/// Clearing the field first gets past the setter's equality check, so hot state and
		/// scrolling are applied again even when newItem is already selected. The Escape handler
		/// calls this on the host form after a child popup closes.
		/// </summary>
		internal void UpdateSelectedItem(XRibbonElement newItem)
		{
			_selectedItem = null;
			this.SelectedItem = newItem;
		}

		protected override Image PopupBackground
		{
			get
			{
				_ = this.OwnerDropDown.RibbonItem.RibbonControl;
				return base.PopupBackground;
			}
		}
		#endregion

		#region protected methods
		/// <summary>
		/// Measures the pane, caps the height to MaxDropDownItems, adds the grip and borders, and
		/// then places the popup against ownerBounds inside the screen working area. It sets
		/// GripOnTop when the popup opens upward, and it always returns true.
		/// </summary>
		protected override bool PreparePopupLocation(ref int x, ref int y, ref int width, ref int height, Rectangle ownerBounds)
		{
			int prefWidth = 0;
			int maxDropDownItems = 0;
			// drop down width and  number of items
			if (!this.OwnerDropDown.IsHostedInAppMenu)
			{
				if (this.OwnerDropDown is XRibbonMenu)
				{
					XRibbonMenu item = (XRibbonMenu)this.OwnerDropDown;
					prefWidth = Util.Scale(item.LargeItemDropDownWidth);
					maxDropDownItems = item.MaxDropDownItems;
				}
				else if(this.OwnerDropDown is XRibbonSplitButton)
				{
					XRibbonSplitButton item = (XRibbonSplitButton) this.OwnerDropDown;
					prefWidth = Util.Scale(item.LargeItemDropDownWidth);
					maxDropDownItems = item.MaxDropDownItems;
				}
			}

			ScrollablePanel sp = _pane.ScrollablePanel;

			// The scroll position is reset, and the widths are set to -1 so that the Layout call
			// below measures the panel afresh. Width and Height are read back from it afterwards.
			sp.ScrollPosition = Point.Empty;
			sp.Width = -1;
			sp.Height = -1;

			// A preferred width under 100, including 0, is ignored, and the natural layout width
			// is used.
			if (prefWidth >= 100)
			{
				this.XView.AutoSizeElement = AutoSizeElement.Width;

				width = prefWidth;
				_pane.StackPanel.Width = width;
				_pane.ItemPanel.Width = width;
				sp.Width = width;

				using (Graphics graph = this.XView.CreateGraphics())
					sp.Layout(graph);
				this.ApplyTheme();
			}

			// This final layout, which runs after any ApplyTheme, decides the Width and Height
			// used as the popup size.
			using (Graphics graph = this.XView.CreateGraphics())
				sp.Layout(graph);

			width = sp.Width;
			height = sp.Height;

			// adjust height for limit for drop down items
			if (maxDropDownItems > 0 && _pane.Items.Count > 0)
			{
				List<int> heightsList = new List<int>(_pane.Items.Count);
				this.FillHeightsList(heightsList, _pane.Items);

				int k = heightsList.Count;
				while (k > maxDropDownItems)
				{
					k--;
					height -= heightsList[k];
				}

				if (k < heightsList.Count)
					height += _pane.StackPanel.ButtonSize;
			}
			_pane.StackPanel.Size = new Size(width, height);

			// adjust for grip
			int gripHeight = 0;
			if (this.OwnerDropDown.GripHandleVisible && !this.OwnerDropDown.IsAppMenuItem)
			{
				gripHeight = _pane.GripPanel.Height;
				_pane.GripPanel.Width = sp.Width;
			}

			// update pane limits
			_pane.MinHeight = gripHeight + Math.Min(height, Util.Scale(72));
			_pane.MaxHeight = gripHeight + sp.Height;


			// end of grip adjust
			height += gripHeight;

			// locate pane object
			width += 4;
			height += 4;

			Rectangle bounds = ownerBounds;
			Rectangle workArea = Screen.FromRectangle(bounds).WorkingArea;
			bool up = false;
			bool rtl = this.OwnerDropDown.Rtl;

			// A side-docked popup opens right of the owner, or left in RTL, and flips sides if it
			// would leave the working area. Its top starts at the owner's top. If the popup passes
			// the bottom, it is shifted up to fit. If it then rises above the top, it is pinned to
			// the top and its height is shrunk to the working area.
			if (this.OwnerDropDown.StickPopupToSideBorder)
			{
				if (!rtl)
				{
					x = bounds.Right + 1;
					if (x + width > workArea.Right)
					{
						x = bounds.Left - width - 1;
					}
				}
				else
				{
					x = bounds.Left - width - 1;
					if (x < workArea.Left)
					{
						x = bounds.Right + 1;
					}
				}

				y = bounds.Top;
				if (y + height > workArea.Bottom)
				{
					y = workArea.Bottom - height;
					if (y >= workArea.Top)
						up = true;
					else
					{
						y = workArea.Top;
						height = workArea.Bottom - y;
						_pane.StackPanel.Height = height - gripHeight - 4;
					}
				}
			}
			else
			{
				switch (this.OwnerDropDown.DropDownAlign)
				{
					// With Default alignment, a popup narrower than the owner aligns right and
					// otherwise aligns left. For example, an owner 200 wide and a popup 150 wide
					// give x = bounds.Right - 150 in LTR.
					case DropDownAlignment.Default:
						if (width < bounds.Width)
						{
							goto case DropDownAlignment.Right;
						}
						goto case DropDownAlignment.Left;

					case DropDownAlignment.Left:
						x = rtl ? bounds.Right - width : bounds.X;
						break;

					case DropDownAlignment.Right:
						x = rtl ? bounds.X : bounds.Right - width;
						break;

					case DropDownAlignment.Center:
						x = bounds.X + (bounds.Width - width) / 2;
						break;
				}

				if (x + width > workArea.Right)
				{
					x = workArea.Right - width;
				}

				// In a status bar the popup always opens above the owner. It is clamped to the top
				// but its height is not reduced.
				if (this.IsHostedInStatusBar)
				{
					y = bounds.Top - height;
					up = true;
					if (y < workArea.Top)
						y = workArea.Top;
				}
				else
				{
					// Otherwise the popup opens below the owner. If it passes the bottom, it opens
					// above. If it does not fit above either, it stays below and its height
					// shrinks to the space that is left.
					y = bounds.Bottom;
					if (y + height > workArea.Bottom)
					{
						y = bounds.Top - height;
						if (y >= workArea.Top)
							up = true;
						else
						{
							y = bounds.Bottom;
							height = workArea.Bottom - y;
							_pane.StackPanel.Height = height - gripHeight - 4;
						}
					}
				}
			}

			// The left clamp runs last, so the left edge wins when the popup is wider than the
			// working area.
			if (x < workArea.Left)
			{
				x = workArea.Left;
			}

			_pane.GripOnTop = up;

			return true;
		}

		/// <summary>
		/// Rebuilds _items each time the popup opens. Disabled and hidden entries are skipped, so
		/// they are never reached by keyboard. The selection is cleared before the base class runs,
		/// so the menu opens with nothing selected.
		/// </summary>
		protected override void OnDroppedDown()
		{
			_items.Clear();

			foreach (Element e in _pane.Items)
			{
				if (e.Visible && e.Enabled)
				{
					if (e is XRibbonButton || e is XRibbonDropDownBase)
					{
						XRibbonElement item = (XRibbonElement)e;
						_items.Add(item);
						item.HotChanged += item_HotChanged;
					}
					else if (e is XRibbonToggleGroup)
					{
						XRibbonToggleGroup group = (XRibbonToggleGroup)e;
						foreach (XRibbonToggleButton item in group.Children)
						{
							if (!item.Visible || !item.Enabled)
								continue;
							_items.Add(item);
							item.HotChanged += item_HotChanged;
						}
					}
				}
			}

			DeselectCurrentItem();

			base.OnDroppedDown();
		}

		/// <summary>
		/// Unsubscribes every handler added in OnDroppedDown and empties the list, so a later
		/// drop-down does not subscribe twice.
		/// </summary>
		protected override void OnCloseUp()
		{
			base.OnCloseUp();

			DeselectCurrentItem();

			for (int i = 0; i < _items.Count; i++)
			{
				_items[i].HotChanged -= item_HotChanged;
			}
			_items.Clear();
		}

		/// <summary>
		/// Keys are acted on only if the base class left them unhandled and key tips are hidden.
		/// Left and Right swap meaning under RTL. Enter clicks buttons, split buttons and combo
		/// boxes, and for other items it acts like Right, which opens a sub-menu.
		/// </summary>
		protected override void OnKeyDown(KeyEventArgs e)
		{
			bool rtl = OwnerDropDown.Rtl;
			base.OnKeyDown(e);

			if (!e.Handled && !KeyTipsVisible)
			{
				switch (e.KeyCode)
				{
					case Keys.Enter:
						if (IsOpenComboBox() || IsFocusedComboBox())
							break;
						if (_selectedItem is XRibbonButton || _selectedItem is XRibbonSplitButton || _selectedItem is XRibbonComboBox)
						{
							_selectedItem.DoClick();
							e.Handled = true;
							break;
						}
						goto case Keys.Right;
					// Escape closes only an open combo list. Otherwise it closes this popup,
					// unless an editable combo's text has changed, and gives the owner item back
					// its highlight in whichever host form holds it. When a combo's text has
					// changed, the key is left unhandled.
					case Keys.Escape:
						if (IsOpenComboBox())
						{
							((XRibbonComboBox)_selectedItem).PopupForm.ClosePopup(false);
						}
						else if (!IsFocusedComboBox() || !((XRibbonComboBox)_selectedItem).TextChanged)
						{
							ClosePopup(false);
							XRibbonDropDownBase ownerItem = OwnerDropDown;
							if (ownerItem.HostDropDownForm is MenuPopupForm)
								((MenuPopupForm)ownerItem.HostDropDownForm).UpdateSelectedItem(ownerItem);
							else if (ownerItem.HostDropDownForm is AppMenuPopupForm)
								((AppMenuPopupForm)ownerItem.HostDropDownForm).UpdateSelectedItem(ownerItem);
							else if (ownerItem.HostDropDownForm is GalleryPopupForm)
								((GalleryPopupForm)ownerItem.HostDropDownForm).UpdateSelectedItem(ownerItem);
						}
						else
						{
							break;
						}
						e.Handled = true;
						break;
					// In LTR, Left closes an open combo list, or acts as Escape when this popup
					// sits inside another popup form. In RTL, Left opens the selected drop-down as
					// Right does in LTR.
					case Keys.Left:
						if (IsFocusedComboBox())
							break;
						if (!rtl)
						{
							if (IsOpenComboBox())
							{
								((XRibbonComboBox)_selectedItem).PopupForm.ClosePopup();
								e.Handled = true;
							}
							else if (this.GetParentForm() is BasePopupForm)
								goto case Keys.Escape;
						}
						else
						{
							if (_selectedItem is XRibbonDropDownBase)
							{
								XRibbonDropDownBase item = (XRibbonDropDownBase)_selectedItem;
								// After the sub-menu opens, its first entry is selected, but only
								// if it is a visible MenuPopupForm with entries.
								item.ClickDropDown();
								MenuPopupForm form = item.PopupForm as MenuPopupForm;
								if (form != null && form.Visible && form._items.Count > 0)
									form.SelectedItem = form._items[0];
								e.Handled = true;
							}
						}
						break;
					case Keys.Right:
						if (IsFocusedComboBox())
							break;
						if (!rtl)
						{
							if (_selectedItem is XRibbonDropDownBase)
							{
								XRibbonDropDownBase item = (XRibbonDropDownBase)_selectedItem;
								item.ClickDropDown();
								MenuPopupForm form = item.PopupForm as MenuPopupForm;
								if (form != null && form.Visible && form._items.Count > 0)
									form.SelectedItem = form._items[0];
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
							else if (this.GetParentForm() is BasePopupForm)
								goto case Keys.Escape;
						}
						break;
					// Up and Down mark the key handled even when there is nothing to select, and
					// they wrap around at the ends.
					case Keys.Up:
						if (IsOpenComboBox())
							break;
						if (_items.Count > 0)
							SelectPrevious();
						e.Handled = true;
						break;
					case Keys.Down:
						if (IsOpenComboBox())
							break;
						if (_items.Count > 0)
							SelectNext();
						e.Handled = true;
						break;
					case Keys.Home:
						if (IsOpenComboBox() || IsFocusedComboBox())
							break;
						if (_items.Count > 0)
							SelectFirst();
						e.Handled = true;
						break;
					case Keys.End:
						if (IsOpenComboBox() || IsFocusedComboBox())
							break;
						if (_items.Count > 0)
							SelectLast();
						e.Handled = true;
						break;
				}
			}
		}

		/// <summary>
		/// Characters above 32, which excludes control characters and space, are matched against
		/// mnemonics in the pane. The current selection is cleared before the matching element
		/// handles the key.
		/// </summary>
		protected override void OnKeyPress(KeyPressEventArgs e)
		{
			base.OnKeyPress(e);

			if (!e.Handled && !KeyTipsVisible && e.KeyChar > 32)
			{
				IMnemonicElement item = Element.FindMnemonic(_pane, e.KeyChar);
				if (item != null)
				{
					DeselectCurrentItem();
					e.Handled = item.HandleMnemonic();
				}
			}
		}

		#endregion

		/// <summary>
		/// Events raised while InSelectItem is set come from this form's own selection work and are
		/// ignored.
		/// </summary>
		void item_HotChanged(object sender, EventArgs e)
		{
			if (!InSelectItem)
			{
				XRibbonElement item = (XRibbonElement)sender;
				if (item == _selectedItem && !item.IsHot)
				{
					InSelectItem = true;
					DeselectCurrentItem();
					InSelectItem = false;
				}
				else if (item.IsHot && item != _selectedItem)
				{
					// item may become hot only by MouseEnter, that means
					// items are changed by mouse. Reflect it to selected item
					_selectedItem = item;

					// but don't fire events, because align can go only from outside and
					// firers may try to recreate opened popup

					// bring selected item into view
					_pane.ScrollablePanel.ScrollIntoView(item);
					_pane.StackPanel.SetHotElement(item);
				}
			}
		}

		/// <summary>
		/// Collects heights in the same order and with the same visibility rule as the pane items,
		/// and it recurses into toggle groups. PreparePopupLocation relies on this order when it
		/// cuts from the end.
		/// </summary>
		private void FillHeightsList(List<int> list, ElementList items)
		{
			for (int i = 0; i < items.Count; ++i)
			{
				Element item = items[i];
				if (item.Visible)
				{
					if (item is XRibbonToggleGroup)
					{
						FillHeightsList(list, ((XRibbonToggleGroup)item).Children);
					}
					else
					{
						list.Add(item.Height);
					}
				}
			}
		}

		/// <summary>
		/// The sub-parts made hot differ by item type, so each type clears its own. Menu items also
		/// clear their image cell. The field is set to null in every case.
		/// </summary>
		private void DeselectCurrentItem()
		{
			if (_selectedItem != null)
			{
				if (_selectedItem is XRibbonButton)
				{
					XRibbonButton button = (XRibbonButton)_selectedItem;
					XRibbonElement.SetHotWithoutCheck(button.Button, false);
					if (button.IsMenuItem)
						button.ImageCell.IsHot = false;
				}
				else if (_selectedItem is XRibbonSplitButton)
				{
					XRibbonSplitButton button = (XRibbonSplitButton)_selectedItem;
					XRibbonElement.SetHotWithoutCheck(button.MainButton, false);
					XRibbonElement.SetHotWithoutCheck(button.DropDownButton, false);
					if (button.IsMenuItem)
						button.ImageCell.IsHot = false;
				}
				else if (_selectedItem is XRibbonComboBox)
				{
					XRibbonComboBox combo = (XRibbonComboBox)_selectedItem;
					XRibbonElement.SetHotWithoutCheck(combo, false);
					XRibbonElement.SetHotWithoutCheck(((XRibbonComboBox)_selectedItem).DropDownButton, false);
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
					if (menu.IsMenuItem)
						menu.ImageCell.IsHot = false;
				}
				else if (_selectedItem is XRibbonGallery)
				{
					XRibbonGallery gallery = (XRibbonGallery)_selectedItem;
					XRibbonElement.SetHotWithoutCheck(gallery.DropDownButton, false);
					if (gallery.IsMenuItem)
						gallery.ImageCell.IsHot = false;
				}
			}

			_selectedItem = null;
		}

		#region MOVING BETWEEN ITEMS

		/// <summary>
		/// Callers check that _items is not empty first. The tick stamp is recorded after every
		/// keyboard move.
		/// </summary>
		private void SelectFirst()
		{
			this.SelectedItem = _items[0];
			_pane.ForbidMouseEnterTime = DateTime.UtcNow.Ticks;
		}

		private void SelectLast()
		{
			this.SelectedItem = _items[_items.Count - 1];
			_pane.ForbidMouseEnterTime = DateTime.UtcNow.Ticks;
		}

		/// <summary>
		/// With no selection, the first entry is chosen. Past the last entry, it wraps to index 0.
		/// For example, with 3 entries and index 2 selected, i = 3 is not below 3, so index 0 is
		/// chosen. A selection not found in _items gives i = 0.
		/// </summary>
		private void SelectNext()
		{
			int newIndex = 0;

			if (_selectedItem != null)
			{
				int i = _items.IndexOf(_selectedItem) + 1;
				if (i < _items.Count)
					newIndex = i;
			}

			this.SelectedItem = _items[newIndex];
			_pane.ForbidMouseEnterTime = DateTime.UtcNow.Ticks;
		}

		/// <summary>
		/// With no selection, the last entry is chosen. Before the first entry, it wraps to the
		/// last. A selection not found in _items gives i = -2, which also picks the last entry.
		/// </summary>
		private void SelectPrevious()
		{
			int newIndex = _items.Count - 1;

			if (_selectedItem != null)
			{
				int i = _items.IndexOf(_selectedItem) - 1;
				if (i >= 0)
					newIndex = i;
			}

			this.SelectedItem = _items[newIndex];
			_pane.ForbidMouseEnterTime = DateTime.UtcNow.Ticks;
		}
		#endregion

		bool IsOpenComboBox()
		{
			XRibbonComboBox combo = _selectedItem as XRibbonComboBox;
			return combo != null && combo.IsDroppedDown;
		}

		/// <summary>
		/// True while an editable combo's text box has focus. Several keys are then left alone so
		/// they go to text editing.
		/// </summary>
		bool IsFocusedComboBox()
		{
			XRibbonComboBox combo = _selectedItem as XRibbonComboBox;
			return combo != null && combo.Editable && combo.TextBox.Focused;
		}

	}// end of class MenuPopupForm.
}
