/*
 * Shows a ribbon gallery's drop-down as a popup window and drives keyboard navigation over its
 * items. When the popup opens, OnDroppedDown gathers the visible, enabled gallery items and extra
 * items into one ordered list and subscribes to their hot-state changes. OnCloseUp clears the
 * highlight, unsubscribes and empties that list. SelectedItem marks one entry hot while
 * InSelectItem is raised, so Item_HotChanged ignores hot changes made by selection. Arrow keys
 * walk the list by row and column using each item's Top and Left, and Up/Down can pass focus to a
 * hosted items panel. UpdatePopupLocation sizes the pane from the gallery's panel size and header
 * parts, then fits it into the screen's working area.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using C1.Framework;

namespace C1.Win.Ribbon
{
	internal class GalleryPopupForm : BasePopupForm
	{
		#region Fields

		/// <summary>
		/// Gallery that owns this popup; supplies sizes, alignment settings and the drop-down pane.
		/// </summary>
		private XRibbonGallery _gallery;
		/// <summary>
		/// The gallery's drop-down pane, cast once here; all scrolling, sizing and mnemonic lookup
		/// go through it.
		/// </summary>
		private XRibbonGalleryPane _pane;
		/// <summary>
		/// Set only when the gallery's hosted items panel implements IGalleryItemsPanel. Up/Down
		/// use it to hand keyboard focus out of the list, and OnCloseUp unsubscribes from it.
		/// </summary>
		private IGalleryItemsPanel _itemsPanel;
		/// <summary>
		/// Currently highlighted element, or null for none. It is normally an entry of _items, but
		/// UpdateSelectedItem can store any element.
		/// </summary>
		private XRibbonElement _selectedItem;
		/// <summary>
		/// Navigation order: pane gallery items first, then extra items, exactly as OnDroppedDown
		/// adds them. The arrow-key methods rely on this order and on equal Top values meaning one
		/// visual row.
		/// </summary>
		private List<XRibbonElement> _items = new List<XRibbonElement>();

		#endregion

		#region Ctors

		/// <summary>
		/// Focusable lets the popup receive keys. Enter and Escape are acted on in OnKeyDown below,
		/// which runs after the base handler.
		/// </summary>
		public GalleryPopupForm(XRibbonGallery gallery) : base(gallery)
		{
			_gallery = gallery;
			_pane = (XRibbonGalleryPane)gallery.DropDownPane;
			Focusable = true;
			AlwaysPostChanges = true;
			NoPostOnEnter = true;
			NoCancelOnEscape = true;
			PlainBorders = true;
		}

		#endregion

		#region Public

		internal XRibbonElement SelectedItem
		{
			get
			{
				return _selectedItem;
			}
			// Does nothing when the value is unchanged. Otherwise the old item is un-highlighted
			// first, which also nulls the field, and then the new one's relevant part is set hot.
			// InSelectItem stays raised for the whole step so Item_HotChanged skips these changes.
			// The type tests run in order and the first match wins. A value matching none of them
			// is stored without any visible highlight.
			set
			{
				if (value != _selectedItem)
				{
					InSelectItem = true;

					DeselectCurrentItem();

					_selectedItem = value;

					if (_selectedItem != null)
					{
						if (_selectedItem is XRibbonGalleryItem)
						{
							XRibbonElement.SetHotWithoutCheck(((XRibbonGalleryItem)_selectedItem).Button, true);
							// Only gallery items are scrolled here, since they live in the
							// scrollable panel.
							_pane.ScrollablePanel.ScrollIntoView(_selectedItem);
						}
						else if (_selectedItem is XRibbonButton)
						{
							XRibbonElement.SetHotWithoutCheck(((XRibbonButton)_selectedItem).Button, true);
						}
						else if (_selectedItem is XRibbonSplitButton)
						{
							XRibbonElement.SetHotWithoutCheck(((XRibbonSplitButton)_selectedItem).MainButton, true);
						}
						else if (_selectedItem is XRibbonComboBox)
						{
							// A combo box also lights its image cell, which DeselectCurrentItem
							// later clears.
							XRibbonElement.SetHotWithoutCheck(((XRibbonComboBox)_selectedItem).DropDownButton, true);
							((XRibbonComboBox)_selectedItem).ImageCell.IsHot = true;
						}
						else if (_selectedItem is XRibbonDropDownBase)
						{
							XRibbonElement.SetHotWithoutCheck(((XRibbonDropDownBase)_selectedItem).DropDownButton, true);
						}
					}

					InSelectItem = false;
				}
			}
		}
		/// <summary>
		/// Nulling the field first defeats the setter's equality check, so newItem is
		/// re-highlighted even if it is already selected. The old item is not un-highlighted by
		/// this path. Escape in a nested popup calls this on its host form to return the highlight
		/// to the owner item.
		/// </summary>
		internal void UpdateSelectedItem(XRibbonElement newItem)
		{
			_selectedItem = null;
			SelectedItem = newItem;
		}
		/// <summary>
		/// When true, UpdatePopupLocation leaves _pane.MinWidth unchanged.
		/// </summary>
		internal bool IgnoreWidth { get; set; }

		#endregion

		#region Protected

		protected override Image PopupBackground
		{
			get
			{
				_ = OwnerDropDown.RibbonItem.RibbonControl;
				return base.PopupBackground;
			}
		}

		/// <summary>
		/// Resets the scroll panel to vertical-only scrolling at the top and sets the panel and
		/// pane sizes to -1 before layout. The x/y/width/height refs are not touched here.
		/// Returning false leaves positioning to UpdatePopupLocation.
		/// </summary>
		protected override bool PreparePopupLocation(
			ref int x,
			ref int y,
			ref int width,
			ref int height,
			Rectangle ownerBounds)
		{
			var scrollBarPanel = _pane.ScrollBarPanel;
			scrollBarPanel.ScrollBars = ScrollBars.Vertical;
			scrollBarPanel.ScrollablePanel.ScrollPosition = Point.Empty;
			scrollBarPanel.Width = -1;
			_pane.Width = -1;
			_pane.Height = -1;

			if (!_gallery.IsExpanded)
			{
				// A gallery that is not expanded inside the ribbon has its item size recomputed
				// before the popup is measured.
				_gallery.AdjustItemSize();
			}

			return false;
		}

		/// <summary>
		/// Height is header plus a body capped at the scaled value 420. The header adds the filter
		/// panel and its separator when group filtering is on, the extra item panel and its
		/// separator when it has children, and the grip when visible. Example at scale 1: header 30
		/// and GalleryPanelHeight 300 give height 330, scroll panel 300, then 334 after the 4-pixel
		/// frame.
		/// </summary>
		protected override void UpdatePopupLocation(
			ref int x,
			ref int y,
			ref int width,
			ref int height,
			Rectangle ownerBounds)
		{
			var scrollBarPanel = _pane.ScrollBarPanel;

			int headerHeight = 0;
			if (_gallery.AllowGroupFiltering)
			{
				headerHeight += _pane.FilterPanelSeparator.Height + _pane.FilterPanel.Height;
			}
			if (_pane.ExtraItemPanel.HasChildren)
			{
				headerHeight += _pane.PanelSeparator.Height + _pane.ExtraItemPanel.Height;
			}
			if (_gallery.GripHandleVisible)
			{
				headerHeight += _pane.GripPanel.Height;
			}

			Rectangle wa = ownerBounds;

			Screen screen = Screen.FromRectangle(wa);

			Rectangle realWorkingArea = screen.WorkingArea;
			bool bottomAlign = false;
			bool rtl = _gallery.Rtl;

			int defaultMaxPopupHeight = Util.Scale(420);
			int maxPopupHeight = _gallery.GalleryPanelHeight;
			int maxPopupWidth = _gallery.GalleryPanelWidth;
			int itemsHeight = Util.Scale(_gallery.ItemSize.Height);

			// The body is never shorter than one item row.
			if (maxPopupHeight < itemsHeight)
				maxPopupHeight = itemsHeight;

			// Minimum pane height comes from style constants when collapsed. When expanded, it is
			// the gallery's height less 4 and twice the padding, capped by the default maximum.
			if (!_gallery.IsExpanded)
			{
				if (_gallery.IsHostedInSimplifiedView)
					_pane.MinHeight = headerHeight + _gallery.RibbonStyle.ConstSet[StyleConst.ExpandedMediumGalleryHeight] - 4;
				else
					_pane.MinHeight = headerHeight + _gallery.RibbonStyle.ConstSet[StyleConst.ExpandedGalleryHeight] - 4;
			}
			else
			{
				int maxH = _gallery.Height - 4;
				maxH -= _gallery.RibbonStyle.ConstSet[StyleConst.ExpandedGalleryPadding] * 2;
				_pane.MinHeight = headerHeight + Math.Min(defaultMaxPopupHeight, maxH);
			}

			// инициализация размеров
			height = headerHeight + Math.Min(defaultMaxPopupHeight, maxPopupHeight);

			// Popup width is the larger of the gallery panel width and the incoming width, and the
			// incoming width is updated to match.
			int actualPopupWidth = maxPopupWidth;
			if (actualPopupWidth < width)
				actualPopupWidth = width;
			else
				width = actualPopupWidth;
			
			scrollBarPanel.Height = height - headerHeight;
			scrollBarPanel.Width = width;

			width = width + 4;
			height = height + 4;

			// Since the body is min(420 scaled, maxPopupHeight), the second test holds exactly
			// when the cap cut it. Example: maxPopupHeight 500 gives body 420, so the vertical
			// scroll bar is forced and its width is added. Otherwise scroll bars are switched off.
			if (_gallery.GripHandleVisible || height - headerHeight - 4 < maxPopupHeight)
			{
				scrollBarPanel.ForceScrollBars = true;
				actualPopupWidth += scrollBarPanel.ScrollBarVertical.Width;
				scrollBarPanel.Width = actualPopupWidth;
				width = actualPopupWidth + 4;
			}
			else
			{
				scrollBarPanel.ForceScrollBars = false;
				scrollBarPanel.ScrollBars = ScrollBars.None;
			}

			if (!IgnoreWidth)
			{
				_pane.MinWidth = actualPopupWidth + 1;
				IgnoreWidth = false;
			}

			// An expanded gallery opens over itself, top aligned with the owner. If that overflows
			// the bottom, it aligns to the owner's bottom instead. If it still does not fit, it
			// pins to the working-area top and relies on scrolling.
			if (_gallery.IsExpanded)
			{
				// если маленькая высота экрана, то окно распахнется вернее над элементом
				y = wa.Top;

				if (y + height > realWorkingArea.Bottom)
				{
					y = wa.Bottom - height; // T18235 - For large vertical popup the upper part can go over taskbar
					if (y >= realWorkingArea.Top)
					{
						// with preferred ypositions
						bottomAlign = true;
					}
					else
					{
						// The complete popup will not fit
						// just fit inside desktop and take a scroll instead
						y = realWorkingArea.Top;
					}
				}

				if (!rtl)
				{
					x = wa.X;
					if (x + width > realWorkingArea.Right)
					{
						x = realWorkingArea.Right - width;
					}
				}
				else
				{
					// In right-to-left layout the right edges line up and no right-edge clamp is
					// applied here.
					x = wa.Right - width;
				}
			}
			else if (_gallery.StickPopupToSideBorder)
			{
                // if the c1ribbon is placed in side left /right dock, and setup flag StickPopupToSideBorder we use side border for popup.
				if (!rtl)
				{
					// The popup sits beside the owner with a 1-pixel gap and flips to the other
					// side when it would leave the working area.
					x = wa.Right + 1;
					if (x + width > realWorkingArea.Right)
					{
						x = wa.Left - width - 1;
					}
				}
				else
				{
					x = wa.Left - width - 1;
					if (x < realWorkingArea.Left)
					{
						x = wa.Right + 1;
					}
				}
                y = wa.Top;
				// When the popup is too tall, it is bottom-aligned to the working area. If it is
				// taller than the whole area, it starts at the top and its height is cut to fit.
				if (y + height > realWorkingArea.Bottom)
				{
					y = realWorkingArea.Bottom - height;
					if (y >= realWorkingArea.Top)
					{
						bottomAlign = true;
					}
					else
					{
						y = realWorkingArea.Top;
						height = realWorkingArea.Bottom - y;
					}
				}
			}
			else
			{
				// Applying the setting the Gallery popup form force align instead of moving to RTL..LTR GK34798
				switch (_gallery.DropDownAlign)
				{
					// Default in left-to-right layout aligns left edges when the popup is at least
					// as wide as the owner, otherwise right edges. Example: owner spans 100..200;
					// width 150 gives x 100, width 80 gives x 120. Right-to-left mirrors this.
					case DropDownAlignment.Default:
						if (!rtl)
						{
							x = width >= wa.Width ? wa.X : wa.Right - width;
						}
						else
						{
							x = width >= wa.Width ? wa.Right - width : wa.X;
						}
						break;
					case DropDownAlignment.Left:
						x = !rtl ? wa.X : wa.Right - width;
						break;
					case DropDownAlignment.Center:
						// Example: owner at x 100 with width 100 and popup width 60 gives x 120.
						x = wa.X + (wa.Width - width) / 2;
						break;
					case DropDownAlignment.Right:
						x = !rtl ? wa.Right - width : wa.X;
						break;
				}
			
				if (x + width > realWorkingArea.Right)
				{
					x = (realWorkingArea.Right - width);
				}

				// In a status bar the popup always opens above the owner, clamped to the
				// working-area top.
				if (IsHostedInStatusBar)
				{
					// T18716: form can stick outside screen, bottom align to always see top part of form
					y = wa.Top - height;
					bottomAlign = true;
					if (y < realWorkingArea.Top)
						y = realWorkingArea.Top;
				}
				else
				{
					// Otherwise the popup opens below the owner and flips above when it overflows.
					// If it fits neither way, it stays below and its height shrinks to the
					// working-area bottom.
					y = wa.Bottom;
					if (y + height > realWorkingArea.Bottom)
					{
						y = wa.Top - height; // T18235 - For large vertical popup the upper part can go over taskbar
						if (y >= realWorkingArea.Top)
						{
							// with preferred ypositions
							bottomAlign = true;
						}
						else
						{
							// The complete popup will not fit
							// just fit inside desktop and take a scroll instead
							y = wa.Bottom;
							height = realWorkingArea.Bottom - y;
						}
					}
				}
			}

			// This left clamp runs after every right clamp, so on a screen narrower than the popup
			// the left edge wins.
			if (x < realWorkingArea.Left)
			{
				x = realWorkingArea.Left;
			}

			// The grip moves to the top whenever the popup was placed by its bottom edge.
			_pane.GripOnTop = bottomAlign;
		}

		internal override AccessibleRole PopupRole
		{
			get { return AccessibleRole.Window; }
		}

		/// <summary>
		/// Only visible, enabled elements are collected. Pane items contribute only gallery items.
		/// Extra items contribute buttons and drop-downs directly, and toggle groups are expanded
		/// into their child buttons without checking each button. Every collected element gets a
		/// HotChanged handler that OnCloseUp removes.
		/// </summary>
		protected override void OnDroppedDown()
		{
			var itemsPanel = _gallery.ItemsPanel?.Control as IGalleryItemsPanel;
			if (itemsPanel != null)
			{
				_itemsPanel = itemsPanel;
				_itemsPanel.LastItemLostFocus += new EventHandler(ItemsPanel_LastItemLostFocus);
			}

			_items.Clear();

			foreach (Element el in _pane.Items)
			{
				if (el.Visible && el.Enabled)
				{
					var galleryItem = el as XRibbonGalleryItem;
					if (galleryItem != null)
					{
						_items.Add(galleryItem);
						galleryItem.HotChanged += new EventHandler(Item_HotChanged);
					}
				}
			}

			foreach (Element el in _pane.ExtraItems)
			{
				if (el.Visible && el.Enabled)
				{
					if (el is XRibbonButton || el is XRibbonDropDownBase)
					{
						var ribbonElement = (XRibbonElement)el;
						_items.Add(ribbonElement);
						ribbonElement.HotChanged += new EventHandler(Item_HotChanged);
					}
					else
					{
						var tg = el as XRibbonToggleGroup;
						if (tg != null)
						{
							foreach (XRibbonToggleButton btn in tg.Children)
							{
								_items.Add(btn);
								btn.HotChanged += new EventHandler(Item_HotChanged);
							}
						}
					}
				}
			}

			base.OnDroppedDown();

			_pane.FirstLayout = true;
		}

		/// <summary>
		/// Handlers are removed with new delegate instances, which works because C# delegates
		/// compare equal by target and method. The highlight is cleared before the list is emptied,
		/// so the hot parts are switched off.
		/// </summary>
		protected override void OnCloseUp()
		{
			if (_itemsPanel != null)
			{
				_itemsPanel.LastItemLostFocus -= new EventHandler(ItemsPanel_LastItemLostFocus);
			}
			base.OnCloseUp();

			DeselectCurrentItem();

			for (int i = 0; i < _items.Count; i++)
			{
				_items[i].HotChanged -= new EventHandler(Item_HotChanged);
			}
			_items.Clear();
			_pane.ExtraItemPanel.Width = -1;
		}

		protected override void OnKeyDown(KeyEventArgs e)
		{
			// rtl is read before the base handler runs. Keys are processed only if the base left
			// them unhandled and key tips are hidden.
			bool rtl = OwnerDropDown.Rtl;
			base.OnKeyDown(e);

			if (!e.Handled && !KeyTipsVisible)
			{
				switch (e.KeyCode)
				{
					// An open or focused combo box keeps Enter, since the method returns with the
					// key unhandled. Clickable types are clicked. Other types fall through to
					// Right, which opens a drop-down.
					case Keys.Enter:
						{
							// T18082 Popup with gallery isn't closed after pressing Enter key.
							if (IsOpenComboBox() || IsFocusedComboBox())
								return;

							if (_selectedItem is XRibbonGalleryItem || _selectedItem is XRibbonButton || 
								_selectedItem is XRibbonSplitButton || _selectedItem is XRibbonComboBox)
							{
								this._selectedItem.DoClick();
								e.Handled = true;
							}
							else
								goto case Keys.Right;
						}
						break;

					// An open combo box only has its own list closed. An edited combo box with
					// changed text keeps the popup open. Otherwise this popup closes and the host
					// popup re-highlights the owner item.
					case Keys.Escape:
						{
							if (IsOpenComboBox())
							{
								((XRibbonComboBox)_selectedItem).PopupForm.ClosePopup(false);
							}
							else
							{
								if (IsFocusedComboBox() && ((XRibbonComboBox)_selectedItem).TextChanged)
									return;

								ClosePopup(false);
								var ownerItem = OwnerDropDown;
								if (ownerItem.HostDropDownForm is MenuPopupForm)
									((MenuPopupForm)ownerItem.HostDropDownForm).UpdateSelectedItem(ownerItem);
								else if (ownerItem.HostDropDownForm is AppMenuPopupForm)
									((AppMenuPopupForm)ownerItem.HostDropDownForm).UpdateSelectedItem(ownerItem);
								else if (ownerItem.HostDropDownForm is GalleryPopupForm)
									((GalleryPopupForm)ownerItem.HostDropDownForm).UpdateSelectedItem(ownerItem);
							}
							e.Handled = true;
						}
						break;

					// Left moves within a gallery row. For other items, it closes an open combo
					// list, or acts as Escape when this popup sits inside another popup. In
					// right-to-left layout it instead opens a drop-down and selects the first item
					// of its menu.
					case Keys.Left:
						if (!rtl)
						{
							if (_selectedItem is XRibbonGalleryItem)
							{
								LeftKeyPressed();
								e.Handled = true;
							}
							else
							{
								// T18127 - Arrow should move selection over current ComboBox
								if(IsFocusedComboBox())
									return;
								if (IsOpenComboBox())
								{
									((XRibbonComboBox)_selectedItem).PopupForm.ClosePopup();
									e.Handled = true;
								}
								else if (GetParentForm() is BasePopupForm)
									goto case Keys.Escape;
							}
						}
						else
						{
							if (_selectedItem is XRibbonGalleryItem)
							{
								RightKeyPressed();
								e.Handled = true;
							}
							else
							{
								// T18127 - Arrow should move selection over current ComboBox
								if (IsFocusedComboBox())
									return;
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
						}
						break;

					// Mirror of Left: in left-to-right layout Right opens a drop-down item and
					// selects the first entry of a resulting menu popup.
					case Keys.Right:
						if (!rtl)
						{
							if (_selectedItem is XRibbonGalleryItem)
							{
								RightKeyPressed();
								e.Handled = true;
							}
							else
							{
								if (IsFocusedComboBox())
									return;
								// T18127 - Arrow should move selection over current ComboBox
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
						}
						else
						{
							if (_selectedItem is XRibbonGalleryItem)
							{
								LeftKeyPressed();
								e.Handled = true;
							}
							else
							{
								if (IsFocusedComboBox())
									return;
								// T18127 - Arrow should move selection over current ComboBox
								if (IsOpenComboBox())
								{
										((XRibbonComboBox)_selectedItem).PopupForm.ClosePopup();
									e.Handled = true;
								}
								else if (GetParentForm() is BasePopupForm)
									goto case Keys.Escape;
							}
						}
						break;

					// Up/Down are marked handled even with an empty list. They return unhandled
					// only while a combo list is open, so that list can navigate.
					case Keys.Up:
						if (IsOpenComboBox())
							return;
						if (_items.Count > 0)
							UpKeyPressed();
						e.Handled = true;
						break;

					case Keys.Down:
						if (IsOpenComboBox())
							return;
						if (_items.Count > 0)
							DownKeyPressed();
						e.Handled = true;
						break;
				}
			}
		}

		protected override void OnKeyPress(KeyPressEventArgs e)
		{
			base.OnKeyPress(e);

			// Characters above space skip control codes and space. The highlight is cleared before
			// the mnemonic acts.
			if (!e.Handled && !KeyTipsVisible && e.KeyChar > 32)
			{
				IMnemonicElement mne = Element.FindMnemonic(_pane, e.KeyChar);
				if (mne != null)
				{
					DeselectCurrentItem();
					e.Handled = mne.HandleMnemonic();
				}
			}
		}

		/// <summary>
		/// Every bounds change is followed by a refresh of the gallery's hosted control bounds.
		/// </summary>
		protected override void SetBoundsCore(int x, int y, int width, int height, BoundsSpecified specified)
		{
			base.SetBoundsCore(x, y, width, height, specified);

			_gallery.UpdateHostedControlBounds();
		}
		#endregion

		#region Private

		/// <summary>
		/// Fired when focus leaves the end of the items panel, wrapping it back to the first list
		/// entry after refocusing the view.
		/// </summary>
		private void ItemsPanel_LastItemLostFocus(object sender, EventArgs e)
		{
			if (_items.Count > 0)
			{
				((Control)XView).Focus(); // to fix FocusLastItem
				SelectedItem = _items[0];
			}
		}
		/// <summary>
		/// Mouse hover on a gallery item scrolls it into view. Changes caused by SelectedItem are
		/// ignored.
		/// </summary>
		private void Item_HotChanged(object sender, EventArgs e)
		{
			if (InSelectItem)
				return;

			XRibbonElement el = (XRibbonElement)sender;
			if (el.IsHot && el is XRibbonGalleryItem)
			{
				_pane.ScrollablePanel.ScrollIntoView(el);
			}
		}

		/// <summary>
		/// Moves to the previous item on the same row, otherwise wraps to the row's last gallery
		/// item. Example: row at indices 3..5, so Left from 3 selects 5. The caller guarantees a
		/// gallery item is selected. ForbidMouseEnterTime records when the keyboard move happened.
		/// </summary>
		private void LeftKeyPressed()
		{
			// T18169
			var top = _selectedItem.Top;
			
			int i = _items.IndexOf(_selectedItem);
			// To prevent moving to different line
			if (i > 0 && _items[i - 1].Top == top)
				i--;
			else
			{
				while (i < _items.Count - 1 && _items[i + 1].Top == top && _items[i + 1] is XRibbonGalleryItem)
					i++;
			}

			SelectedItem = _items[i];
			_pane.ForbidMouseEnterTime = DateTime.UtcNow.Ticks;
		}
		/// <summary>
		/// Moves to the next gallery item on the same row, otherwise wraps to the row's first item.
		/// Example: row at indices 3..5, so Right from 5 selects 3.
		/// </summary>
		private void RightKeyPressed()
		{
			// T18169
			var top = _selectedItem.Top;

			int i = _items.IndexOf(_selectedItem);
			// To prevent moving to different line
			if (i < _items.Count - 1 && _items[i + 1].Top == top && _items[i + 1] is XRibbonGalleryItem)
				i++;
			else
			{
				while (i > 0 && _items[i - 1].Top == top)
					i--;
			}

			SelectedItem = _items[i];
			_pane.ForbidMouseEnterTime = DateTime.UtcNow.Ticks;
		}
		/// <summary>
		/// With no selection, the last item is chosen. From a gallery item, it skips back past the
		/// current row, then scans the previous row from its end for the closest Left. It stops
		/// once the distance grows, and ties take the lower index. Example: Left 60, row Lefts 0,
		/// 40, 80, 120 gives index 1. With no row above, it wraps to the last item.
		/// </summary>
		private void UpKeyPressed()
		{
			int resItemIndex = _items.Count - 1;
			bool exitProcessing = false;

			if (_selectedItem != null)
			{
				int i = _items.IndexOf(_selectedItem) - 1;
				// If selection is gallery it can have several lines
				if (_selectedItem is XRibbonGalleryItem)
				{
					int top = _selectedItem.Top;
					int left = _selectedItem.Left;
					for (; i >= 0 && _items[i].Top == top; i--);
					if (i >= 0)
					{
						top = _items[i].Top;
						int minDistance = Math.Abs(_items[i].Left - left);
						resItemIndex = i;
						i--;
						for (; i >= 0 && _items[i].Top == top; i--)
						{
							int dist = Math.Abs(_items[i].Left - left);
							if (dist > minDistance)
								break;

							minDistance = dist;
							resItemIndex = i;					
						}
					}
				}
				else
				{
					// At the first non-gallery item, focus moves to the items panel's last item if
					// there is a panel. Without a panel, it wraps to the last item.
					if (i >= 0)
						resItemIndex = i;
					else
					{
						// if moved above the first item, exit from _items
						exitProcessing = true;
					}
				}
			}

			if (exitProcessing && _itemsPanel != null)
			{
				SelectedItem = null;
				_itemsPanel.FocusLastItem();
			}
			else
				SelectedItem = _items[resItemIndex];
			_pane.ForbidMouseEnterTime = DateTime.UtcNow.Ticks;
		}
		/// <summary>
		/// From the last item nothing changes and there is no wrap. Otherwise it skips the rest of
		/// the current gallery row and picks the closest Left in the next row, scanning forward;
		/// ties take the higher index. If no row follows, resItemIndex stays 0 and selection wraps
		/// to the first item. With no selection, it focuses the panel's first item, or selects item
		/// 0 when there is no panel.
		/// </summary>
		private void DownKeyPressed()
		{
			int resItemIndex = 0;
			int cnt = _items.Count;
			bool exitFromItems = false;

			if (_selectedItem != null)
			{
				int i = _items.IndexOf(_selectedItem) + 1;
				if (i >= cnt)
					return; // Selected item is last

				// If selection is gallery it can have several lines
				if (_items[i] is XRibbonGalleryItem)
				{
					int top = _selectedItem.Top;
					int left = _selectedItem.Left;
					for (; i < cnt && _items[i].Top == top && _items[i] is XRibbonGalleryItem; i++) ;
					if (i < cnt)
					{
						resItemIndex = i;
						if (_items[i] is XRibbonGalleryItem)
						{
							top = _items[i].Top;
							int minDistance = Math.Abs(_items[i].Left - left);
							i++;
							for (; i < cnt && _items[i].Top == top && _items[i] is XRibbonGalleryItem; i++)
							{
								int dist = Math.Abs(_items[i].Left - left);
								if (dist > minDistance)
									break;

								minDistance = dist;
								resItemIndex = i;
							}
						}
					}
				}
				else resItemIndex = i;

			}
			else if (resItemIndex == 0 && _itemsPanel != null)
			{
				exitFromItems = true;
				

				_itemsPanel.FocusFirstItem();
			}

			// So SelectedItem == null and SelectedIndex == 0 does not work in a case two calls of this method 
			if (!exitFromItems)
				SelectedItem = _items[resItemIndex];
			_pane.ForbidMouseEnterTime = DateTime.UtcNow.Ticks;
		}

		/// <summary>
		/// Clears more parts than SelectedItem lights, such as a split button's drop-down part and
		/// the image cells of menu items. The field is nulled even when no type matched.
		/// </summary>
		internal void DeselectCurrentItem()
		{
			if (_selectedItem != null)
			{
				if (_selectedItem is XRibbonGalleryItem)
					XRibbonElement.SetHotWithoutCheck(((XRibbonGalleryItem)_selectedItem).Button, false);
				else if (_selectedItem is XRibbonButton)
				{
					XRibbonButton button = (XRibbonButton)_selectedItem;
					XRibbonElement.SetHotWithoutCheck(button.Button, false);
					if (button.IsMenuItem)
						button.ImageCell.IsHot = false;

				}
				else if (_selectedItem is XRibbonSplitButton)
				{
					XRibbonSplitButton sbt = (XRibbonSplitButton)_selectedItem;
					XRibbonElement.SetHotWithoutCheck(sbt.MainButton, false);
					XRibbonElement.SetHotWithoutCheck(sbt.DropDownButton, false);
					if (sbt.IsMenuItem)
						sbt.ImageCell.IsHot = false;
				}
				else if (_selectedItem is XRibbonComboBox)
				{
					XRibbonComboBox combo = (XRibbonComboBox)_selectedItem;
					XRibbonElement.SetHotWithoutCheck(combo, false);
					XRibbonElement.SetHotWithoutCheck(combo.DropDownButton, false);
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
					XRibbonGallery gal = (XRibbonGallery)_selectedItem;
					XRibbonElement.SetHotWithoutCheck(gal.DropDownButton, false);
					if (gal.IsMenuItem)
						gal.ImageCell.IsHot = false;
				}
			}

			_selectedItem = null;
		}

		private bool IsOpenComboBox()
		{
			var combo = _selectedItem as XRibbonComboBox;
			return combo != null && combo.IsDroppedDown;
		}
		/// <summary>
		/// True only while an editable combo box's text box holds focus, so arrow and Enter keys go
		/// to the text.
		/// </summary>
		private bool IsFocusedComboBox()
		{
			var combo = _selectedItem as XRibbonComboBox;
			return combo != null && combo.Editable && combo.TextBox.Focused;
		}
		#endregion
	}
}
