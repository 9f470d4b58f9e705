/*
 * Implements a ribbon combo box as a tree of elements: an icon, a label, and an outer panel
 * holding an editable TextBox or a read-only text element plus a drop-down button, with a
 * drop-down pane of button items. EnsureItemsRefreshed and RefreshItems lazily rebuild _valueItems
 * (the visible, enabled buttons) and the suggest string list, and selection, highlighting,
 * keyboard paging and incremental search all work over that list. TextBox key, text and focus
 * events flow through ProcessKeyDown, ProcessKeyPress and TextBox_TextChanged into SetSelectedItem
 * and UpdateText. Those two keep the text in step with the selection, report indexes to the shared
 * combo box and raise the owning item's events. ApplyStyleSet sizes and styles the tree by host,
 * switching between the default layout and a menu-item layout. _previousText holds the text from
 * focus or the last commit, so cancelling can restore it.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using C1.Framework;

namespace C1.Win.Ribbon
{
	internal class XRibbonComboBox : XRibbonDropDownMedium, ITextBoxHolder
	{
		#region Fields

		private RowPanel _imageCell;  // 当 _ownerItem 是 MenuItem 时，应用在选单项中的图片区域
		private HitTestableOuterPanel _comboOuterPanel;  // ComboBox 右边带按钮的部分
		private HitTestableTextPanel _comboTextPanel;  // ComboBox Text 所在的部分

		private RibbonTextElement _labelElement;	// Label 文本区域
		private SizableTextBoxElement _textBoxElement;	// ComboBox 可编辑框
		private RibbonTextElement _textElement;	// ComboBox 显示文本区域
		private Element _arrowElement;	// Drop Down 三角形部分

		private XView _toolTipHolder;  // 保存 XRibbonControl 用于控制显示 ToolTip

		private HorizontalAlignment _textAlign = HorizontalAlignment.Left;

		/// <summary>
		/// Rebuilt by RefreshItems in pane order from visible, enabled XRibbonButton entries only.
		/// Navigation indexes into this list, while SelectedIndex and HighlightedIndex report
		/// positions in ComboBoxPane.Items, which also holds labels, hidden and disabled entries,
		/// so the two index spaces can differ.
		/// </summary>
		private readonly List<XRibbonButton> _valueItems = new List<XRibbonButton>();	// ComboBox 的有效项
		/// <summary>
		/// Used three ways: as the item count that caps GetPreferableItemListHeight, as the
		/// PageUp/PageDown step, and as the Shift+wheel scroll multiplier. A value of zero or less
		/// makes the preferable height cover the whole list.
		/// </summary>
		private int _maxDropDownItems = 8; // Maximum number of items to show in the drop-down list
		private int _gapBeforeTextArea; // The widths of label element and text element are 
		// _labelElement.Style's Width and _textBoxElement.TextAreaWidth, respectively.
		// This field stores the gap between these two elements

		private string _typedKeys = string.Empty;
		/// <summary>
		/// Baseline text captured in TextBox_GotFocus and in OnCommitChanges. OnCancelChanges
		/// writes it back into the box; it stays null until the first focus.
		/// </summary>
		private string _previousText;

		private XRibbonButton _selectedItem;
		private XRibbonButton _highlightedItem;

		/// <summary>
		/// First and last visible elements of any kind, labels included, found by RefreshItems.
		/// They bound the list height measurements; both stay null when nothing is visible, and the
		/// heights are then 0.
		/// </summary>
		private Element _firstElement; // not includes invisible elements
		private Element _lastElement;

		/// <summary>
		/// Set by ProcessKeyPress in Append mode so that the next TextBox_TextChanged runs
		/// AutoSearch. AutoSearchNonEditable also sets it around SetSelectedItem, which skips
		/// ClearTypedKeys while it is true, so the typed prefix survives the selection.
		/// </summary>
		private bool _autoSearching;
		/// <summary>
		/// True only while ToggleDropDownFromKeyboard opens the pane, so that OnDroppingDown skips
		/// its select-all for keyboard openings.
		/// </summary>
		private bool _fromKeyboard;
		/// <summary>
		/// Re-entrancy guard for EnsureItemsRefreshed: while RefreshItems and UpdateSelectedItem
		/// run, nested calls through SelectedIndex or SetSelectedItem do not start a second
		/// refresh.
		/// </summary>
		private bool _inRefreshItems;
		/// <summary>
		/// While true, UpdateText leaves the box text alone. SetSelectedItem and user edits reset
		/// it to false; UpdateText and OnCancelChanges set it back to true.
		/// </summary>
		private bool _textUpdated;

		private ComboBoxAutoCompleteMode _autoCompleteMode = ComboBoxAutoCompleteMode.Append;
		/// <summary>
		/// _suggestEnabled means the mode is Suggest; _suggestPaused is set while the pane is open;
		/// _suggestActive records whether the TextBox autocomplete is actually wired to _acsc.
		/// UpdateSuggestMode makes the TextBox match the first two flags.
		/// </summary>
		private bool _suggestEnabled;
		private bool _suggestPaused;
		private bool _suggestActive;
		/// <summary>
		/// Holds the texts of _valueItems. RefreshItems detaches it from the TextBox through
		/// DisableSuggestMode before clearing and refilling it, then reattaches it afterwards.
		/// </summary>
		private readonly AutoCompleteStringCollection _acsc = new AutoCompleteStringCollection();

		#endregion

		// ComboBox 的有效项
		internal List<XRibbonButton> ValueItems
		{
			get { return _valueItems; }
		}

		internal XRibbonComboBox(IRibbonItem ribbonItem)
			: base(ribbonItem)
		{ }

		#region Initialize
		/// <summary>
		/// The tree built here is: this holds IconElement, _labelElement and _comboOuterPanel;
		/// _comboOuterPanel holds _comboTextPanel (the text box and text element) and
		/// DropDownButton; DropDownButton holds _arrowElement. SetupMenuItemMode and
		/// SetupDefaultMode later rebuild only the top level.
		/// </summary>
		protected override void Initialize()
		{
			base.Initialize();

			// Assigned through the auto-property and not through SetEditable, so the matching
			// visibility of _textElement is set by hand below.
			Editable = true;

			// This element holds _labelElement, _comboOuterPanel
			_labelElement = new RibbonTextElement(null);
			_textBoxElement = new SizableTextBoxElement(this);

			// ComboOuterPanel holds _comboTextPanel, DropDownButton
			_textElement = new RibbonTextElement(this);
			_arrowElement = new Element();
			_comboOuterPanel = new HitTestableOuterPanel(this);

			// ComboTextPanel holds _textBoxElement, _textElement
			_comboTextPanel = new HitTestableTextPanel(this);

			// Build ownership
			Children.Add(IconElement);
			Children.Add(_labelElement);
			Children.Add(_comboOuterPanel);
			_comboOuterPanel.Children.Add(_comboTextPanel);
			_comboOuterPanel.Children.Add(DropDownButton);
			_comboTextPanel.Children.Add(_textBoxElement);
			_comboTextPanel.Children.Add(_textElement);
			DropDownButton.Children.Add(_arrowElement);

			// Define child element attributes
			_labelElement.Visible = false;
			_textElement.Text = string.Empty;
			_textElement.Width = Util.Scale(80);
			_textElement.Visible = false;

			// Handle events of _textBoxElement.TextBox
			Control c = _textBoxElement.TextBox;
			c.KeyDown += new KeyEventHandler(TextBox_KeyDown);
			c.KeyPress += new KeyPressEventHandler(TextBox_KeyPress);
			c.KeyUp += new KeyEventHandler(TextBox_KeyUp);
			c.GotFocus += new EventHandler(TextBox_GotFocus);
			c.LostFocus += new EventHandler(TextBox_LostFocus);
			// Leave and LostFocus share one handler. Its HasFocus check limits RaiseLostFocus to
			// one call for each focus.
			c.Leave += new EventHandler(TextBox_LostFocus);
			c.TextChanged += new EventHandler(TextBox_TextChanged);
			c.MouseWheel += new MouseEventHandler(TextBox_MouseWheel);
			c.MouseDown += new MouseEventHandler(TextBox_MouseDown);
			c.MouseUp += new MouseEventHandler(TextBox_MouseUp);
			// When the TextBox moves to another host, the handler re-registers its tooltip and
			// rechecks suggest mode, which can only attach while the TextBox has a parent.
			c.ParentChanged += new EventHandler(TextBox_ParentChanged);
		}

		internal override bool CanBeAddedToQat
		{
			get { return true; }
		}

		internal override bool StickPopupToSideBorder
		{
			get { return IsMenuItem; }
		}

		#endregion

		#region ITextBoxHolder 成员

		bool ITextBoxHolder.Focused
		{
			get { return Focused; }
		}

		RibbonItem ITextBoxHolder.RibbonItem
		{
			get
			{
				return (RibbonItem)RibbonItem;
			}
		}

		#endregion

		#region EnumKeyTipElements
		internal override void EnumerateKeyTipElements(List<IKeyTipOwner> list)
		{
			// Key tips are taken only from the pane's extra items, not from the value items.
			RibbonUtil.EnumKeyTipElements(list, ComboBoxPane.GetElements(ItemListType.ExtraItems));
		}
		#endregion

		#region Accessibility
		protected override AccessibleRole AccRole
		{
			get { return AccessibleRole.ComboBox; }
		}

		protected override string AccName
		{
			get
			{
				// Uses the label with its hot-key prefix removed, and falls back to the base name
				// when the label is empty.
				if (Label.Length > 0)
					return Util.RemoveHotKeyPrefix(Label);
				else
					return base.AccName;
			}
		}

		protected override string AccValue
		{
			get 
			{
				return ((RibbonComboBox)this.RibbonItem).Text;
			}
			set
			{
				// Writes from accessibility clients are applied only when the box is editable,
				// enabled, and visible or auto-hidden; in every other case they are dropped
				// without notice.
				if (Editable && IsEnabled && (IsVisible || AutoHidden))
					((RibbonComboBox)this.RibbonItem).Text = value;
			}
		}

		protected override AccessibleStates AccState
		{
			// The base state is kept, except that the HasPopup flag is cleared.
			get { return base.AccState & ~AccessibleStates.HasPopup; }
		}

		protected override System.Collections.ArrayList AccChildren
		{
			get
			{
				System.Collections.ArrayList list = new System.Collections.ArrayList();
				// Exactly two children are reported: whichever text element matches Editable, then
				// the drop-down button.
				if (Editable)
					list.Add(_textBoxElement);
				else
					list.Add(_textElement);
				list.Add(DropDownButton);
				return list;
			}
		}

		protected override string AccDefaultAction
		{
			get { return string.Empty; }
		}

		protected override void DoAccDefaultAction()
		{
		}
		#endregion

		#region Internal Data

		internal bool ItemsRefreshed
		{
			get;
			set;
		}

		internal bool HasImageBand
		{
			get;
			set;
		}

		internal bool Editable
		{
			get;
			set;
		}

		internal XRibbonComboBoxPane ComboBoxPane
		{
			get;
			private set;
		}

		internal ElementList Items
		{
			get { return ComboBoxPane.Items; }
		}

		internal ElementList MenuItems
		{
			get { return ComboBoxPane.MenuItems; }
		}

		internal RibbonComboBoxStyle DropDownStyle
		{
			// Any value other than DropDownList makes the box editable, and the setter goes
			// through SetEditable so the visible text element is swapped as well.
			get { return Editable ? RibbonComboBoxStyle.DropDown : RibbonComboBoxStyle.DropDownList; }
			set
			{
				SetEditable(value != RibbonComboBoxStyle.DropDownList);
			}
		}

		internal ComboBoxAutoCompleteMode AutoCompleteMode
		{
			get { return _autoCompleteMode; }
			set
			{
				// The old mode is disabled first and the new one is then enabled; enabling
				// attaches only for Suggest. So Suggest→Append detaches autocomplete, and
				// Append→Suggest attaches it.
				if (_autoCompleteMode != value)
				{
					DisableSuggestMode();
					_autoCompleteMode = value;
					EnableSuggestMode();
				}
			}
		}

		internal int SelectedIndex
		{
			get
			{
				// Refreshes with re-matching, so a stale selection is matched again to the current
				// text before the index is taken. The result is a position in ComboBoxPane.Items,
				// not in _valueItems, or -1.
				EnsureItemsRefreshed(true);
				return _selectedItem != null
					   ? ComboBoxPane.Items.IndexOf(_selectedItem)
					   : -1;
			}
		}

		internal void SetSelectedIndex(int index)
		{
			// Refreshes without re-matching so the refresh does not overwrite the value about to
			// be stored. An index whose element is not an XRibbonButton stores null. No event is
			// raised, no text is written and the shared combo box is not told.
			EnsureItemsRefreshed(false);

			if (index < 0)
				_selectedItem = null;
			else
				_selectedItem = ComboBoxPane.Items[index] as XRibbonButton;
		}

		internal XRibbonButton SelectedItem
		{
			get
			{
				EnsureItemsRefreshed(true);
				return _selectedItem;
			}
		}

		internal int HighlightedIndex
		{
			get
			{
				EnsureItemsRefreshed(true);
				return _highlightedItem != null
					   ? ComboBoxPane.Items.IndexOf(_highlightedItem)
					   : -1;
			}
		}

		internal void SetHighlightedIndex(int index)
		{
			// Only the field changes: unlike the HighlightedItem setter, no item is visually
			// highlighted or un-highlighted and no scrolling happens.
			EnsureItemsRefreshed(false);

			if (index < 0)
				_highlightedItem = null;
			else
				_highlightedItem = ComboBoxPane.Items[index] as XRibbonButton;
		}

		internal XRibbonButton HighlightedItem
		{
			get
			{
				EnsureItemsRefreshed(true);
				return _highlightedItem;
			}

			set
			{
				// Un-highlights the old item, then highlights the new one with scrollFurther
				// false, so a label above it is not pulled into view. A null value just clears the
				// highlight before HighlightedIndexChanged is raised.
				if (_highlightedItem != value)
				{
					if (_highlightedItem != null)
						_highlightedItem.SetHighlighted(false);
					
					DoHighlightItem(value, false);

					RibbonComboBox.RaiseHighlightedIndexChanged();
				}
			}
		}

		internal TextBox TextBox
		{
			get { return _textBoxElement.TextBox; }
		}

		internal bool ReadOnly
		{
			get { return _textBoxElement.ReadOnly; }
			set { _textBoxElement.ReadOnly = value; }
		}

		// 设置 ToolTip 需同时设置 _textBoxElement
		internal override string ToolTip
		{
			get { return base.ToolTip; }
			set
			{
				// The embedded TextBox is a separate control and needs its own registration on the
				// host XView. The old registration is removed when the host changed, and
				// _toolTipHolder is kept only when a non-empty tip was registered, so later
				// changes know where to unregister.
				if (base.ToolTip != value)
				{
					base.ToolTip = value;

					// 由 XRibbonItem 负责设置 ToolTip
					XView xView = HostControl as XView;

					// 清掉之前 ToolTip
					if (xView != _toolTipHolder && _toolTipHolder != null)
					{
						if (_toolTipHolder.ShowToolTips)
							_toolTipHolder.EffectiveTooltip.SetToolTipInt(TextBox, null);
						_toolTipHolder = null;
					}

					// 设置新的 ToolTip
					if (xView != null && xView.ShowToolTips)
					{
						xView.EffectiveTooltip.SetToolTipInt(TextBox, value);
						if (!string.IsNullOrEmpty(value))
							_toolTipHolder = xView;
						else
							_toolTipHolder = null;
					}
				}
			}
		}

		internal RowPanel ImageCell
		{
			get { return _imageCell; }
		}

		internal string Label
		{
			get
			{
				return _labelElement.Text;
			}
			set
			{
				// Optimize
				if (_labelElement.Text != value)
				{
					_labelElement.Text = value;
					// The label is shown only when it is non-empty. The theme is reapplied outside
					// menus so heights and margins are recomputed for the new label.
					_labelElement.Visible = value.Length > 0;

					if (!IsMenuItem)
						ReapplyTheme();
				}
			}
		}

		/// <summary>
		/// Exposes the outer panel that holds the text area and the drop-down button, for example
		/// to measure it.
		/// </summary>
		internal RowPanel GetComboOuterPanel()
		{
			return _comboOuterPanel;
		}

		internal string Text
		{
			get
			{
				return TextBox.Text;
			}
		}

		internal HorizontalAlignment TextAlign
		{
			get
			{
				return _textAlign;
			}

			set
			{
				if (_textAlign != value)
				{
					_textAlign = value;
					ReapplyTheme();
				}
			}
		}

		internal int LabelWidth
		{
			// Return -1 if LabelWidth is AutoWidth
			get { return (!_labelElement.AutoWidth) ? _labelElement.Width : -1; }
			set
			{
				if (LabelWidth != value)
				{
					_labelElement.Width = value;
					UpdateControlLayout();
				}
			}
		}

		internal int GapBeforeTextArea
		{
			get { return _gapBeforeTextArea; }
			set
			{
				if (_gapBeforeTextArea != value)
				{
					_gapBeforeTextArea = value;
					UpdateControlLayout();
				}
			}
		}

		internal int TextAreaWidth
		{
			get { return _textBoxElement.TextAreaWidth; }
			set
			{
				if (_textBoxElement.TextAreaWidth != value)
				{
					_textBoxElement.TextAreaWidth = value;
					// Holds the unscaled value on the text box element and a scaled copy on
					// _textElement, so the editable and read-only layouts get the same width.
					_textElement.Width = Util.Scale(value);
					UpdateControlLayout();
				}
			}
		}

		internal string CueBanner
		{
			get { return _textBoxElement.CueBanner; }
			set { _textBoxElement.CueBanner = value; }
		}

		internal int MaxDropDownItems
		{
			get { return _maxDropDownItems; }
			set { _maxDropDownItems = value; }
		}

		#endregion

		#region Internal Methods

		/// <summary>
		/// InternalTextChange makes TextBox_TextChanged ignore this write, so there is no
		/// auto-search, no re-match and no TextChanged event; callers raise events themselves. The
		/// TextBox and _textElement get the same text.
		/// </summary>
		internal void SetTextInternally(string text)
		{
			InternalTextChange = true;
			TextBox.Text = text;
			_textElement.Text = text;
			InternalTextChange = false;
		}

		/// <summary>
		/// Refreshes without re-matching, then clears typed keys unless an auto-search is under
		/// way. For a new item it highlights it (only while the pane is open), stores it, pushes
		/// its pane index to the shared combo box, rewrites the text and raises
		/// SelectedIndexChanged after the text is updated, so handlers see the new text. For the
		/// same item it rewrites the text only when it differs.
		/// </summary>
		internal void SetSelectedItem(XRibbonButton item, bool commitChanges)
		{
			EnsureItemsRefreshed(false);

			if (!_autoSearching)
				ClearTypedKeys();

			if (_selectedItem != item)
			{
				if (_highlightedItem != item && IsDroppedDown)
				{
					if (_highlightedItem != null)
						_highlightedItem.SetHighlighted(false);

					DoHighlightItem(item, true);
					RibbonComboBox.RaiseHighlightedIndexChanged();
				}

				_selectedItem = item;

				int itemIndex = -1;
				if (item != null)
					itemIndex = ComboBoxPane.Items.IndexOf(item);

				RibbonComboBox.SharedComboBox.UpdateSelectedIndex(itemIndex, this);

				// Resetting the flag lets UpdateText copy the new item's text; forced=true clears
				// the box when item is null.
				_textUpdated = false;
				UpdateText(commitChanges, true);

				RibbonComboBox.RaiseSelectedIndexChanged();
			}
			else
			{
				// Same item again: when the box was edited away from the item's text, the item's
				// text is restored; otherwise only a pending change is committed.
				string text = item != null ? item.Text : string.Empty;
				if (TextBox.Text != text)
				{
					_textUpdated = false;
					UpdateText(commitChanges, true);
				}
				else
				{
					// When duplicated items exists, a user-selected item should be cared.
					if (commitChanges && TextChanged)
					{
						OnCommitChanges(false);
						Deselect(TextBox);
					}
				}
			}
		}

		// Refresh items and update selected item, if necessary
		internal void EnsureItemsRefreshed(bool updateSelectedItem)
		{
			// ItemsRefreshed stays false until the item is attached to a ribbon control, so the
			// refresh repeats on each access until then.
			if (!ItemsRefreshed && !_inRefreshItems)
			{
				_inRefreshItems = true;

				RefreshItems();
				if (updateSelectedItem)
					UpdateSelectedItem(false);

				_inRefreshItems = false;
				ClearTypedKeys();
			}
		}

		/// <summary>
		/// Rebuilds the cached lists from ComboBoxPane.Items. Every visible button is switched to
		/// its small image, and HasImageBand turns on if any visible button has an image, disabled
		/// ones included. Only enabled buttons enter _valueItems and _acsc, and images are restyled
		/// only when a ribbon control is present.
		/// </summary>
		internal void RefreshItems()
		{
			// Reset
			_firstElement = null;
			_lastElement = null;
			HasImageBand = false;
			_valueItems.Clear();

			DisableSuggestMode();
			_acsc.Clear();

			RibbonStyle rs = null;
			IRibbonControl xRibbon = RibbonItem.RibbonControl;
			if (xRibbon != null)
				rs = xRibbon.XStyleSet.RibbonStyle;
			
			foreach (Element element in ComboBoxPane.Items)
			{
				if (!element.Visible)
					continue;

				if (_firstElement == null)
					_firstElement = element;

				_lastElement = element;

				XRibbonButton item = element as XRibbonButton;
				if (item != null)
				{
					// Update images
					if (xRibbon != null)
						item.UpdateImages(rs, StyleImagePalette.DropDown);
					item.SwitchToSmallImage();

					if (item.HasImage)
						HasImageBand = true;

					// Update _valueItems
					if (item.Enabled)
					{
						_valueItems.Add(item);
						_acsc.Add(item.Text);
					}
				}
			}

			EnableSuggestMode();

			// To update selected item next time if the presentation model is not initialized
			ItemsRefreshed = xRibbon != null;
		}

		// Sum of all _valueItems' height (_maxDropDownItems height when _maxDropDownItem > 0)
		internal int GetPreferableItemListHeight()
		{
			// Requires the popup's XView to have laid out the items. Example: with 12 value items
			// and _maxDropDownItems 8, the height runs from the top of the first visible element,
			// a label possibly, to the bottom of the 8th value item, and any labels in between
			// count too.
			XView xView = PopupForm.XView;

			if (_firstElement != null && _lastElement != null)
			{
				int topOfItemList = xView.GetBounds(_firstElement).Top;
				int botOfItemList;

				if (_maxDropDownItems > 0 && _maxDropDownItems < _valueItems.Count)
					botOfItemList = xView.GetBounds(_valueItems[_maxDropDownItems - 1]).Bottom;
				else
					botOfItemList = xView.GetBounds(_lastElement).Bottom;

				return botOfItemList - topOfItemList;
			}

			return 0;
		}

		// All _valueItems' height
		internal int GetMaxItemListHeight()
		{
			// Measured from the top of the first visible element to the bottom of the last, so
			// labels and disabled entries at either end are included.
			XView xView = PopupForm.XView;

			if (_firstElement != null && _lastElement != null)
			{

				int topOfItemList = xView.GetBounds(_firstElement).Top;
				int botOfItemList = xView.GetBounds(_lastElement).Bottom;
				return botOfItemList - topOfItemList;
			}

			return 0;
		}

		/// <summary>
		/// Matches the current text against _valueItems ignoring case, and the first match wins
		/// among duplicates; "arial" selects "Arial", and empty text selects nothing. The match is
		/// highlighted too, so an old highlight is cleared first and -1 is reported to the shared
		/// combo box. HighlightedIndexChanged is raised when the highlight changed,
		/// SelectedIndexChanged only when asked.
		/// </summary>
		internal void UpdateSelectedItem(bool fireIndexChangeEvent)
		{
			XRibbonButton oldSelectedItem = _selectedItem;
			XRibbonButton oldHighlightedItem = _highlightedItem;

			if (_highlightedItem != null)
			{
				_highlightedItem.SetHighlighted(false);
				RibbonComboBox.SharedComboBox.UpdateHighlightedIndex(-1, this);
				_highlightedItem = null;
			}

			string text = Text;
			_selectedItem = null;

			if (!string.IsNullOrEmpty(text))
			{
				foreach (XRibbonButton item in _valueItems)
				{
					if (string.Compare(item.Text, text, true) == 0)
					{
						DoHighlightItem(item, true);
						_selectedItem = item;
						break;
					}
				}
			}

			int newIndex = -1;
			if (_selectedItem != null)
				newIndex = ComboBoxPane.Items.IndexOf(_selectedItem);
			RibbonComboBox.SharedComboBox.UpdateSelectedIndex(newIndex, this);

			if (oldHighlightedItem != _highlightedItem)
				RibbonComboBox.RaiseHighlightedIndexChanged();
			if (fireIndexChangeEvent && oldSelectedItem != _selectedItem)
				RibbonComboBox.RaiseSelectedIndexChanged();
		}

		/// <summary>
		/// Starts from the highlighted item while the pane is open, otherwise from the selected
		/// item. With no current item, or one not in _valueItems (IndexOf -1 gives 0), the first
		/// item is chosen. At the end it stays put: with 5 items and current index 4, next is 5 ==
		/// Count, so index stays 4. The keyboard time is stored in ForbidMouseEnterTime.
		/// </summary>
		internal void SelectNext()
		{
			EnsureItemsRefreshed(true);

			if (!ReadOnly
				&& _valueItems.Count > 0)
			{
				int index = 0;

				XRibbonButton current = IsDroppedDown ? _highlightedItem : _selectedItem;
				if (current != null)
				{
					int next = _valueItems.IndexOf(current) + 1;
					if (next < _valueItems.Count)
						index = next;
					else if (next == _valueItems.Count)	// for drop-down Mode
						index = _valueItems.Count - 1;
				}

				SetSelectedItem(_valueItems[index], false);
				ComboBoxPane.ForbidMouseEnterTime = DateTime.UtcNow.Ticks;
			}
		}

		/// <summary>
		/// With no current item the first item is chosen, not the last; from index 0, previous is
		/// -1 and the index stays 0.
		/// </summary>
		internal void SelectPrevious()
		{
			EnsureItemsRefreshed(true);

			if (!ReadOnly
				&& _valueItems.Count > 0)
			{
				// For drop-down Mode
				int index = 0;

				XRibbonButton current = IsDroppedDown ? _highlightedItem : _selectedItem;
				if (current != null)
				{
					int previous = _valueItems.IndexOf(current) - 1;
					if (previous >= 0)
						index = previous;
				}

				SetSelectedItem(_valueItems[index], false);
				ComboBoxPane.ForbidMouseEnterTime = DateTime.UtcNow.Ticks;
			}
		}

		/// <summary>
		/// Does nothing when read-only or when no enabled item exists, as do the other navigation
		/// methods.
		/// </summary>
		internal void SelectFirst()
		{
			EnsureItemsRefreshed(true);

			if (!ReadOnly
				&& _valueItems.Count > 0)
			{
				SetSelectedItem(_valueItems[0], false);
				ComboBoxPane.ForbidMouseEnterTime = DateTime.UtcNow.Ticks;
			}
		}

		internal void SelectLast()
		{
			EnsureItemsRefreshed(true);

			if (!ReadOnly
				&& _valueItems.Count > 0)
			{
				SetSelectedItem(_valueItems[_valueItems.Count - 1], false);
				ComboBoxPane.ForbidMouseEnterTime = DateTime.UtcNow.Ticks;
			}
		}

		/// <summary>
		/// Steps by _maxDropDownItems and clamps to the last item. Example: 20 items, current 15,
		/// step 8 gives 23 ≥ 20, so 19. With no current item it goes to the first item, not one
		/// page down.
		/// </summary>
		internal void GoToNextPage()
		{
			EnsureItemsRefreshed(true);

			if (!ReadOnly
				&& _valueItems.Count > 0)
			{
				int index = 0;

				XRibbonButton current = IsDroppedDown ? _highlightedItem : _selectedItem;
				if (current != null)
				{
					int next = _valueItems.IndexOf(current) + _maxDropDownItems;
					if (next < _valueItems.Count)
						index = next;
					else if (next >= _valueItems.Count)
						index = _valueItems.Count - 1;
				}

				SetSelectedItem(_valueItems[index], false);

				ComboBoxPane.ForbidMouseEnterTime = DateTime.UtcNow.Ticks;
			}
		}

		/// <summary>
		/// Example: current index 5 with step 8 gives -3, so the first item is chosen; with no
		/// current item it also goes to the first.
		/// </summary>
		internal void GoToPreviousPage()
		{
			EnsureItemsRefreshed(true);

			if (!ReadOnly
				&& _valueItems.Count > 0)
			{
				int index = 0;

				XRibbonButton current = IsDroppedDown ? _highlightedItem : _selectedItem;
				if (current != null)
				{
					int previous = _valueItems.IndexOf(current) - _maxDropDownItems;
					if (previous >= 0)
						index = previous;
				}

				SetSelectedItem(_valueItems[index], false);

				ComboBoxPane.ForbidMouseEnterTime = DateTime.UtcNow.Ticks;
			}
		}

		// Empty _typedKeys
		internal void ClearTypedKeys()
		{
			_typedKeys = string.Empty;
		}

		#endregion

		#region Protected Methods

		// Find item whose Text.StartsWith(text)
		protected XRibbonButton FindItem(string text, bool startFromCursor)
		{
			// Matches a case-insensitive prefix, and item text shorter than the typed text never
			// matches. With startFromCursor the scan begins at the selected item itself, so a
			// selected "Arial Black" still wins over an earlier "Arial" while it matches the
			// prefix "Arial".
			if (!string.IsNullOrEmpty(text))
			{
				EnsureItemsRefreshed(true);

				int i = 0;

				if (startFromCursor && _selectedItem != null)
				{
					i = _valueItems.IndexOf(_selectedItem);
				}

				for (; i < _valueItems.Count; i++)
				{
					XRibbonButton item = _valueItems[i];

					if (string.Compare(item.Text, 0, text, 0, text.Length, true) == 0)
						return item;
				}
			}

			return null;
		}

		/// <summary>
		/// Process key-down input for both editable and non-editable mode. 
		/// Process incremental search for non-editable mode in a lower level.
		/// </summary>
		internal void ProcessKeyDown(KeyEventArgs e)
		{
			// Only the cases that end in break reach the final e.Handled = true; cases that return
			// leave the key to the TextBox and its caller. Enter and Escape are handled only
			// without modifiers.
			switch (e.KeyCode)
			{
				case Keys.Enter:
					if (e.Modifiers != Keys.None)
						return;
					// Not forced, so typed text that matches no item is kept instead of cleared,
					// then committed before the element is clicked.
					UpdateText(true, false);
					ClickElement();
					break;

				case Keys.Escape:
					if (e.Modifiers != Keys.None)
						return;
					OnCancelChanges();
					IsDroppedDown = false;
					// Escape returns focus to the owning menu when hosted as a menu item;
					// otherwise the element is clicked.
					if (IsMenuItem)
						SelectOwnerMenuItem();
					else
						ClickElement();
					break;

				case Keys.F4:
					if (e.Modifiers != Keys.None)
						return;
					ToggleDropDownFromKeyboard();
					break;

				case Keys.Left:
					// Left closes the pane only for a non-editable menu item whose pane is open;
					// in every other case the key moves the caret or is left alone.
					if (Editable || !IsMenuItem || !IsDroppedDown)
						return;
					IsDroppedDown = false;
					SelectOwnerMenuItem();
					break;

				case Keys.Up:
				case Keys.Down:
					// The Alt bit is tested as a mask, so Alt+Shift+Down toggles the pane as well.
					if (((int)e.Modifiers & (int)Keys.Alt) == (int)Keys.Alt)
						ToggleDropDownFromKeyboard();
					else if (e.KeyCode == Keys.Up)
						SelectPrevious();
					else
						SelectNext();
					break;

				case Keys.PageUp:
					GoToPreviousPage();
					break;

				case Keys.PageDown:
					GoToNextPage();
					break;
                
				case Keys.Home:
					// In editable mode Home and End are returned unhandled so the TextBox moves
					// its caret.
					if (Editable == false)
					{
						SelectFirst();
						e.Handled = true;
					}
					return;

				case Keys.End:
					if (Editable == false)
					{
						SelectLast();
						e.Handled = true;
					}
					return;

				case Keys.IMEConvert:
				case Keys.IMENonconvert:
				case Keys.IMEAccept:
				case Keys.IMEModeChange:
				case Keys.Space:
				case Keys.Right:
					// Do nothing
					return;

				default:
					return;
			}

			e.Handled = true;
		}

		// Process key-press input for both editable and non-editable mode
		// Buffer typed keys for incremental search for non-editable mode
		internal void ProcessKeyPress(KeyPressEventArgs e)
		{
			// Always eat the IME input
			if (e.KeyChar == (char)9787)
				e.Handled = true;

			// Backspace in non-editable mode drops the last typed key and searches again, for
			// example "ari" becomes "ar". When the buffer becomes empty the first item is
			// selected.
			if (e.KeyChar == 8)
			{
				// Handle [backspace]
				if (!ReadOnly && !Editable && _typedKeys.Length > 0)
				{
					// Auto search

					_typedKeys = _typedKeys.Substring(0, _typedKeys.Length - 1);

					if (_typedKeys.Length == 0)
						SelectFirst();
					else
						AutoSearchNonEditable(_typedKeys);

					e.Handled = true;
					return;
				}
			}
			else if (e.KeyChar < 32)
			{
				// List of known invalid KeyChars:
				// 7		Bell
				// 13		CR
				// 27		Escape
				// 0x1A     Ctrl & Z
				//
				// See help for ControlChars or CTRL_BREAK_CODE for more info

				// Not a printable char
			}
			else if (!ReadOnly)
			{
				// Handle modification
				if (Editable)
				{
					// Deletes the selected, auto-completed tail before the TextBox inserts the
					// key, under InternalTextChange so the deletion triggers nothing. Example: box
					// "Arial" with "ial" selected after typing "Ar"; typing "i" removes "ial", the
					// box becomes "Ari", and AutoSearch then selects "Arial" with "al" selected.
					InternalTextChange = true;
					TextBox.SelectedText = string.Empty;
					InternalTextChange = false;

					_autoSearching = _autoCompleteMode == ComboBoxAutoCompleteMode.Append;
					// When _autoSearching is true, will do auto search in TextBox_TextChanged
				}
				else
				{
					// When no item matches, _typedKeys is left unchanged, so the character is
					// dropped from the buffer.
					AutoSearchNonEditable(_typedKeys + e.KeyChar);
					e.Handled = true;
				}
			}
		}

		#endregion

		#region Abstract method overrides
		internal override string GetItemKeyLabel()
		{
			return Label;
		}

		// Maintain ownership
		internal override Element ContentElement
		{
			// The outer panel is the content element: the text area and the drop-down button,
			// without the icon and label.
			get { return _comboOuterPanel; }
		}

		// Create Pane
		internal override XRibbonDropDownPane CreateDropDownPane()
		{
			// Stores the pane in ComboBoxPane; Items, MenuItems and every refresh depend on this
			// having run.
			ComboBoxPane = new XRibbonComboBoxPane(this);
			return ComboBoxPane;
		}

		// Use ComboBoxPopupForm
		internal override BasePopupForm CreatePopupForm()
		{
			return new ComboBoxPopupForm(this);
		}

		/// <summary>
		/// Only invalidates; the _textBoxElement check skips this before Initialize has created the
		/// children.
		/// </summary>
		internal override void UpdateBackground(bool invalidate)
		{
			if (_textBoxElement != null)
			{
				// Invalidate if necessary
				if (invalidate)
					Invalidate();
			}
		}

		internal override bool UpdateGroupSizing(GroupSizing sizing, XStyleSet xss)
		{
			// The label hides only when the group shrinks with SmallToCG and the item supports no
			// group sizing. The hidden label moves into the tooltip only if the tooltip is empty
			// or already holds the label, and it is cleared again when the label returns. This
			// method writes Margins into the outer panel's style, which is why ApplyStyleSet
			// clones that style for items in a group.
			bool show = (sizing & GroupSizing.SmallToCG) == 0 || SupportedGroupSizing != 0;
			_labelElement.Visible = show && Label.Length > 0;
			if (show)
			{
				if (LabelInToolTip)
				{
					ToolTip = string.Empty;
					LabelInToolTip = false;
				}
			}
			else
			{
				if (LabelInToolTip || ToolTip.Length == 0)
				{
					ToolTip = Util.RemoveHotKeyPrefix(Label);
					LabelInToolTip = true;
				}
			}

			Style s = _comboOuterPanel.Style;
			Thickness th = show ? new Thickness(Util.Scale(_gapBeforeTextArea), 0, 0, 0) : Thickness.Empty;
			if (s != null && s.Margins.Left != th.Left)
			{
				s.Margins = th;
				_comboOuterPanel.SetDirty();
			}

			return true;
		}

		// Process supoorted style and return true. Return false if the style name is not supported.
		protected override bool UpdateStyle(DynamicStyle ds, Element te)
		{
			// Text-colour styles go through RaiseUpdatingItemStyle, so the application can change
			// ForeColor before it is applied; image styles do not. Unknown style names return
			// false.
			UpdatingItemStyleEventArgs e = new UpdatingItemStyleEventArgs(this.RibbonItem as RibbonItem);
			e.IsEnabled = IsEnabled;

			XStyleSet xss = (XStyleSet)ds.Owner;
			RibbonStyle rs = xss.RibbonStyle;
			StyleColorSet scs = rs.ColorSet;
			switch (ds.Name)
			{
				case "ButtonImage":
				case "ButtonImageFlip":
				case "InnerButtonImage":
				case "InnerButtonImageFlip":
					ds.ForeColor = scs[StyleColor.Text];
					break;

				case "QatButtonImage":
				case "QatButtonImageFlip":
					if (IsHostedInTopBar)
						ds.ForeColor = scs[StyleColor.FormActiveTitleText];
					else
						ds.ForeColor = scs[IsHostedInShevron ? StyleColor.ShevronText : StyleColor.FormItemText];
					break;

				case "OuterButtonImage":
				case "OuterButtonImageFlip":
					ds.ForeColor = scs[StyleColor.StatusBarText];
					break;

				case "OuterText":
				case "OuterTextWithHotKey":
					if (!IsEnabled)
						e.ForeColor = scs[StyleColor.StatusBarDisabledText];
					else
						e.ForeColor = scs[StyleColor.StatusBarText];
					this.RibbonItem.RibbonControl.RaiseUpdatingItemStyle(e);
					ds.ForeColor = e.ForeColor;
					break;

				case "NormalText":
					if (!IsEnabled)
						e.ForeColor = scs[StyleColor.DisabledText];
					else
						e.ForeColor = scs[StyleColor.Text];
					this.RibbonItem.RibbonControl.RaiseUpdatingItemStyle(e);
					ds.ForeColor = e.ForeColor;
					break;

				case "ConfigText":
					if (!IsEnabled)
						e.ForeColor = scs[StyleColor.ToolBarDisabledText];
					else
						e.ForeColor = scs[StyleColor.ToolBarText];
					this.RibbonItem.RibbonControl.RaiseUpdatingItemStyle(e);
					ds.ForeColor = e.ForeColor;
					break;

				case "QatText":
					if (IsHostedInTopBar)
						e.ForeColor = scs[IsEnabled ? StyleColor.FormActiveTitleText : StyleColor.FormActiveTitleDisabledText];
					else if (!IsEnabled)
						e.ForeColor = scs[StyleColor.FormItemDisabledText];
					else
						e.ForeColor = scs[StyleColor.FormItemText];
					this.RibbonItem.RibbonControl.RaiseUpdatingItemStyle(e);
					ds.ForeColor = e.ForeColor;
					break;

				#region ComboBox Style

				case "ComboPanel":
					ds.Border = Util.ThickScale(1);
					if (!IsEnabled)
					{
						ds.BorderBrush = scs.GetBrush(StyleColor.BoxDisabledBorder);
						ds.BackBrushProvider = scs.GetBrushProvider(StyleColor.BoxDisabledBackground);
					}
					else
					{
						// The hot border is used when the outer panel is hot, when the pane is
						// open, or when an editable box has focus; for a menu item, focus counts
						// only while the item is hot.
						if (_comboOuterPanel.IsHot
							|| IsDroppedDown
							|| (Editable && HasFocus && (!IsMenuItem || IsHot)))
						{
							ds.BorderBrush = scs.GetBrush(StyleColor.BoxHotBorder);
							ds.BackBrushProvider = scs.GetBrushProvider(StyleColor.BoxBackground);
						}
						else
						{
							ds.BorderBrush = scs.GetBrush(StyleColor.BoxBorder);
							ds.BackBrushProvider = scs.GetBrushProvider(StyleColor.BoxBackground);
						}
					}
					break;

				case "BoxText":
					if (!IsEnabled)
					{
						e.ForeColorEditor = scs[StyleColor.BoxDisabledText];
						ds.BackBrushProvider = scs.GetBrushProvider(StyleColor.BoxDisabledBackground);
					}
					else
					{
						e.ForeColorEditor = scs[StyleColor.BoxText];
						ds.BackBrushProvider = scs.GetBrushProvider(StyleColor.BoxBackground);
					}

					this.RibbonItem.RibbonControl.RaiseUpdatingItemStyle(e);
					ds.ForeColor = e.ForeColorEditor;
					break;

				case "ComboDropDown":
					// When the item is disabled, or enabled but neither open nor hot, ds is left
					// untouched and keeps the look its style defines.
					if (IsEnabled)
					{
						if (IsDroppedDown)
						{
							ds.Border = Util.ThickScale(1, 0, 0, 0);
							ds.BorderBrush = scs.GetBrush(StyleColor.BoxHotBorder);
							ds.BackBrushProvider = xss.RibbonStyle.BrushSet.GetBrushProvider(StyleBrush.Pressed);
						}
						else if (DropDownButton.IsHot)
						{
							ds.Border = Util.ThickScale(1, 0, 0, 0);
							ds.BorderBrush = scs.GetBrush(StyleColor.BoxHotBorder);
							ds.BackBrushProvider = xss.RibbonStyle.BrushSet.GetBrushProvider(StyleBrush.Hot);
						}
					}
					break;

				case "DropDownArrow":
					// Priority for the arrow colour: open pane, then disabled, then hot button or
					// focused editable box, then normal.
					ds.BackImage = xss.RibbonStyle.GlyphSet.GetColored(StyleGlyph.SmallArrowDown, scs[
						IsDroppedDown ? StyleColor.SmallArrowDownHigh
						: IsEnabled ? DropDownButton.IsHot ? StyleColor.SmallArrowDownHot : Editable && HasFocus ? StyleColor.SmallArrowDownHot : StyleColor.SmallArrowDown
						: StyleColor.SmallArrowDownDisabled], false);
					break;

				case "MenuComboBox":
					if (IsDroppedDown)
						ds.BackBrushProvider = xss.RibbonStyle.BrushSet.GetBrushProvider(StyleBrush.DropDownPressedItem);
					else if (IsHot)
						ds.BackBrushProvider = xss.RibbonStyle.BrushSet.GetBrushProvider(StyleBrush.DropDownHotItem);
					break;

				#endregion

				default:
					return false;
			}

			return true;
		}

		internal override void ApplyStyleSet(XStyleSet xss)
		{
			RibbonStyle rs = xss.RibbonStyle;
			Style s;
			Thickness th;

			// TextBox style
			Style ts = xss[XComboEditStyles.BoxText];
			// Only Center and Right clone the shared BoxText style before changing alignment; Left
			// uses it as is.
			if (_textAlign == HorizontalAlignment.Center)
			{
				ts = ts.Clone();
				ts.HorizontalAlignment = Alignment.Center;
			}
			else if (_textAlign == HorizontalAlignment.Right)
			{
				ts = ts.Clone();
				ts.HorizontalAlignment = Alignment.Far;
			}
            _textBoxElement.Style = ts;
			_textElement.Style = ts;
			_textElement.Height = _textElement.Style.InflateHeight(xss.TextFontHeight);

			// DropDown Button's arrow component
			_arrowElement.Style = xss[XCommonStyles.DropDownArrow];
			_arrowElement.Size = _arrowElement.Style.Inflate(rs.GlyphSet.GetSize(StyleGlyph.SmallArrowDown));

			// ComboTextPanel
			_comboTextPanel.Style = xss[XComboEditStyles.ComboTextPanel];

			// ComboDropDown width auto fits
			DropDownButton.Width = -1;

			// This is a common style that there is a thin white border around the button
			DropDownButton.Style = xss[XComboEditStyles.ComboDropDown];

			// The hosts are tested in order and the first match wins: top/bottom bar,
			// more-simplified panel, group or tool config bar, status bar, QAT, menu. When none
			// matches, only the text, arrow and drop-down styles above are applied.
			bool attached = IsHostedInGroup;

			if (IsHostedInTopBottomBar)
			{
				if (IsMenuItem)
					SetupDefaultMode();

				UpdateImages(rs, StyleImagePalette.FormItem);
				Height = rs.ConstSet[StyleConst.QatItemHeight];

				_labelElement.Style = xss[XQatStyles.QatText];
				_labelElement.Height = _labelElement.Style.InflateHeight(xss.TextFontHeight);
				Style = xss[XComboEditStyles.ComboEdit];
				IconElement.Style = xss[FlipImageRtl ? XCommonStyles.InnerButtonImageFlip : XCommonStyles.InnerButtonImage];

				_comboOuterPanel.Height = rs.ConstSet[StyleConst.QatItemHeight];
				_comboOuterPanel.Style = xss[XComboEditStyles.ComboPanel];

				SwitchToSmallImage();
			}
			else if (IsHostedInMoreSimplifiedPanel)
			{
				// 设置模拟选单项的样式
				if (!IsMenuItem)
					SetupMenuItemMode();

				UpdateImages(rs, StyleImagePalette.DropDown);

				Style = xss[XComboEditStyles.MorePaneComboBox];
				// The item is one small-item height plus the style's padding and margins, while
				// the outer panel itself keeps the plain small-item height.
				Height = rs.ConstSet[StyleConst.SmallItemHeight] + Style.Padding.Height + Style.Margins.Height;
				_labelElement.Style = xss[XCommonStyles.NormalText];
				_labelElement.Height = _labelElement.Style.InflateHeight(xss.TextFontHeight);

				_imageCell.Visible = true;
				_imageCell.Style = xss[XMenuStyles.MenuImageCell];
				int imgWidth = Util.Scale(16);
				_imageCell.Size = _imageCell.Style.Inflate(imgWidth, imgWidth);
				IconElement.Style = xss[FlipImageRtl ? XCommonStyles.InnerButtonImageFlip : XCommonStyles.InnerButtonImage];
				s = xss[XComboEditStyles.ComboPanel].Clone();
				//
				// 把左侧间距放在 ComboOuterPanel 左侧
				// 而不是整个 XRibbonComboBox 左侧
				th = new Thickness(Util.Scale(_gapBeforeTextArea), 0, 0, 0);
				if (s.Margins.Left != th.Left)
				{
					s.Margins = th;
					_comboOuterPanel.SetDirty();
				}
				//
				_comboOuterPanel.Height = rs.ConstSet[StyleConst.SmallItemHeight];
				_comboOuterPanel.Style = s;

				SwitchToSmallImage();
			}
			else if (attached || IsHostedInToolConfigBar)
			{
				if (!IsHostedInConfigBar && IsHostedInSimplifiedView)
				{
					// Default mode
					if (IsMenuItem)
						SetupDefaultMode();

					UpdateImages(rs, StyleImagePalette.RibbonItem);
					_labelElement.Style = xss[XCommonStyles.NormalText];
					Height = xss.SimplifiedInnerContentAreaHeight;

					_comboOuterPanel.Height = rs.ConstSet[StyleConst.MediumItemHeight];

					if (IsHostedInSimplifiedView)
						_comboOuterPanel.Height -= 2 * rs.ConstSet[StyleConst.SimplifiedEditPadding];

					_labelElement.Height = _labelElement.Style.InflateHeight(xss.TextFontHeight);
					Style = xss[XComboEditStyles.ComboEdit];
					IconElement.Style = xss[FlipImageRtl ? XCommonStyles.SimplifiedInnerImageFlip : XCommonStyles.SimplifiedInnerImage];
					s = xss[XComboEditStyles.ComboPanel];
					// Cloned inside a group because UpdateGroupSizing writes Margins into the
					// style, and the shared style in xss must not change.
					if (attached)
						s = s.Clone();
					_comboOuterPanel.Style = s;

					if (attached)
						UpdateGroupSizing(GroupSizing, xss);

					SwitchToMediumImage();
				}
				else
				{
					// Default mode
					if (IsMenuItem)
						SetupDefaultMode();
					if (IsHostedInConfigBar)
					{
						UpdateImages(rs, StyleImagePalette.FormItem);
						_labelElement.Style = xss[XCommonStyles.ConfigText];
					}
					else
					{
						UpdateImages(rs, StyleImagePalette.RibbonItem);
						_labelElement.Style = xss[XCommonStyles.NormalText];
					}
					Height = rs.ConstSet[StyleConst.SmallItemHeight];

					_comboOuterPanel.Height = rs.ConstSet[StyleConst.SmallItemHeight];
					_labelElement.Height = _labelElement.Style.InflateHeight(xss.TextFontHeight);

                    Style = xss[XComboEditStyles.SmallComboEdit];
					IconElement.Style = xss[FlipImageRtl ? XCommonStyles.InnerButtonImageFlip : XCommonStyles.InnerButtonImage];
					s = xss[XComboEditStyles.ComboPanel];
					if (attached)
						s = s.Clone();
					_comboOuterPanel.Style = s;

					if (attached)
						UpdateGroupSizing(GroupSizing, xss);

					SwitchToSmallImage();
				}
			}
			else if (IsHostedInStatusBar)
			{
				// Default mode
				if (IsMenuItem)
					SetupDefaultMode();

				UpdateImages(rs, StyleImagePalette.StatusBar);
				Height = rs.ConstSet[StyleConst.StatusBarHeight];

                // the ribbon doesn't know when alt mode is pressed, so if the item is a combo box, 
                // we need to determine when alt mode is pressed manually
                // alt mode flag is stored in the C1StatusBar
                C1StatusBar cs = this.RibbonItem.RibbonControl as C1StatusBar;
                if (cs != null && cs.AltMode)
					_labelElement.Style = xss[XCommonStyles.OuterTextWithHotKey];
				else
					_labelElement.Style = xss[XCommonStyles.OuterText];
				_labelElement.Height = _labelElement.Style.InflateHeight(xss.TextFontHeight);

				Style = xss[XComboEditStyles.ComboEdit];
				IconElement.Style = xss[FlipImageRtl ? XCommonStyles.OuterButtonImageFlip : XCommonStyles.OuterButtonImage];

				_comboOuterPanel.Height = rs.ConstSet[StyleConst.StatusBarHeight];
				_comboOuterPanel.Style = xss[XComboEditStyles.ComboPanel];

				SwitchToSmallImage();
			}
			else if (IsHostedInQAT)
			{
				// Default mode
				if (IsMenuItem)
					SetupDefaultMode();

				UpdateImages(rs, StyleImagePalette.FormItem);
				Height = rs.ConstSet[StyleConst.QatItemHeight];

                Style = xss[XComboEditStyles.SmallComboEdit]; 
                _comboOuterPanel.Height = rs.ConstSet[StyleConst.QatItemHeight];
				_comboOuterPanel.Style = xss[XComboEditStyles.ComboPanel];

				// In the QAT the icon and label are hidden, and the label moves into the tooltip
				// when the tooltip is empty or already holds the label.
				IconElement.Visible = false;
				_labelElement.Visible = false;

				if (LabelInToolTip || ToolTip.Length == 0)
				{
					ToolTip = Util.RemoveHotKeyPrefix(Label);
					LabelInToolTip = true;
				}
			}
			else if (IsHostedInMenu)
			{
				// 设置模拟选单项的样式
				if (!IsMenuItem)
					SetupMenuItemMode();

				UpdateImages(rs, StyleImagePalette.DropDown);

				Height = rs.ConstSet[StyleConst.SmallItemHeight];
				Style = xss[XComboEditStyles.MenuComboBox];

				_labelElement.Style = xss[XCommonStyles.NormalText];
				_labelElement.Height = _labelElement.Style.InflateHeight(xss.TextFontHeight);

				// App sub-menus hide the image cell and give the label a small left margin
				// instead.
				if (IsHostedInAppSubMenu)
				{
					_imageCell.Visible = false;
					s = _labelElement.Style.Clone();
					s.Margins = Util.ThickScale(6, 1, 0, 0);
					_labelElement.Style = s;
				}
				else
				{
					_imageCell.Visible = true;
					_imageCell.Style = xss[XMenuStyles.MenuImageCell];
					int imgWidth = Util.Scale(16);
					_imageCell.Size = _imageCell.Style.Inflate(imgWidth, imgWidth);
					IconElement.Style = xss[FlipImageRtl ? XCommonStyles.InnerButtonImageFlip : XCommonStyles.InnerButtonImage];
				}

				s = xss[XComboEditStyles.ComboPanel].Clone();
				//
				// 把左侧间距放在 ComboOuterPanel 左侧
				// 而不是整个 XRibbonComboBox 左侧
				th = new Thickness(Util.Scale(_gapBeforeTextArea), 0, 0, 0);
				if (s.Margins.Left != th.Left)
				{
					s.Margins = th;
					_comboOuterPanel.SetDirty();
				}
				//
				_comboOuterPanel.Height = rs.ConstSet[StyleConst.SmallItemHeight];
				_comboOuterPanel.Style = s;

				SwitchToSmallImage();
			}
		}

		// Open drop-down when left button is down
		public override void OnMouseDown(MouseEventArgs e)
		{
			// Only menu-item combo boxes react to the left button here.
			if (IsMenuItem && e.Button == MouseButtons.Left)
				HandleMouseDown();
		}

		/// <summary>
		/// Editable: the box gets focus and all its text is selected, and JustFocused is cleared so
		/// the mouse-up handler does not select again. Non-editable: the drop-down opens. Disabled
		/// items ignore the call.
		/// </summary>
		internal override void HandleMouseDown()
		{
			if (IsEnabled)
			{
				if (Editable)
				{
					_textBoxElement.FocusAndSelectAll();
					JustFocused = false;
				}
				else
				{
					ClickDropDown();
				}
			}
		}

		#endregion

		#region Private Methods

		private void SetEditable(bool value)
		{
			// Swaps which text element is visible and empties the incremental-search buffer.
			if (Editable != value)
			{
				Editable = value;
				_textBoxElement.Visible = value;
				_textElement.Visible = !value;
				ClearTypedKeys();
			}
		}
		#endregion  // Private Methods

		#region Helpers

		internal override Rectangle GetLabelRect(XView xView)
		{
			if (!_labelElement.Visible)
				return Rectangle.Empty;
			else
				return xView.GetBounds(_labelElement);
		}

		internal override Rectangle GetTextRect(XView xView)
		{
			// Empty in non-editable mode, where no text box is shown.
			if (!Editable)
				return Rectangle.Empty;
			else
				return xView.GetBounds(_textBoxElement);
		}

		internal override Element GetDropDownSpot()
		{
			// A font combo box reports no drop-down spot; other combo boxes report the arrow
			// element.
			return this.RibbonItem is RibbonFontComboBox ? null : _arrowElement;
		}
		#endregion  // Helpers

		#region Event Handling

		protected override void OnStateChanged(ElementFlags oldFlags)
		{
			base.OnStateChanged(oldFlags);

			// Visible XOR the old Visible flag is true only when visibility actually changed. Items
			// are then marked stale so the next access rebuilds _valueItems from the pane.
			if (Visible ^ ((oldFlags & ElementFlags.Visible) == ElementFlags.Visible))
				ItemsRefreshed = false;

			// Hot changes are forwarded, and in menu-item mode the image cell takes the same hot
			// state.
			if (IsHot ^ ((oldFlags & ElementFlags.Hot) == ElementFlags.Hot))
			{
				OnHotChanged();
				if (IsMenuItem)
					_imageCell.IsHot = IsHot;
			}
		}

		internal override void DoClick()
		{
			// A programmatic click behaves like a mouse press: focus and select all, or open the
			// pane.
			HandleMouseDown();
		}

		internal override void OnPostChanges(Element clickedElement)
		{
			// Only clicks on value items select and commit; labels and disabled items are ignored.
			XRibbonButton item = clickedElement as XRibbonButton;
			if (item != null && _valueItems.IndexOf(item) >= 0)
				SetSelectedItem(item, true);
		}

		/// <summary>
		/// When a change is pending, the text from focus or the last commit is restored and matched
		/// again with events. _textUpdated is set so UpdateText does not overwrite the restored
		/// text, and ChangeCanceled is raised. The text selection and the typed keys are cleared in
		/// every case.
		/// </summary>
		internal override void OnCancelChanges()
		{
			// undo modification
			if (TextChanged)
			{
				if (TextBox.Text != _previousText)
				{
					SetTextInternally(_previousText);
					RibbonComboBox.RaiseTextChanged();
					UpdateSelectedItem(true);
				}
				TextChanged = false;
				_textUpdated = true;
				RibbonComboBox.RaiseChangeCanceled();
			}
			Deselect(TextBox);
			ClearTypedKeys();
		}

		internal override void OnDroppingDown()
		{
			base.OnDroppingDown();

			// Refreshes without re-matching. Select-all happens only when the pane is opened by
			// mouse and the box is not read-only.
			EnsureItemsRefreshed(false);

			if (!_fromKeyboard)
			{
				if (!ReadOnly)
					_textBoxElement.SelectAll();
			}
		}

		internal override void OnDroppedDown()
		{
			base.OnDroppedDown();

			// Suggest autocomplete is detached while the pane is open and reattached in OnCloseUp.
			PauseSuggestMode();

			if (!Editable)
				UpdateBackground(true);
		}

		internal override void OnCloseUp()
		{
			base.OnCloseUp();

			ResumeSuggestMode();
			UpdateBackground(true);
		}

		internal override Control GetFocusableControl()
		{
			// Only an editable box exposes its TextBox for focus; non-editable returns null.
			return Editable ? TextBox : null;
		}

		/// <summary>
		/// Called when text in <i>TextBox</i> is changed. This occurs when the user types directly into the <i>TextBox</i>;
		/// modification via code within this UI also raises this event.
		/// </summary>
		private void TextBox_TextChanged(object sender, EventArgs e)
		{
			// Internal writes are ignored. When an Append auto-search succeeds, SetSelectedItem
			// has already raised the events; otherwise TextChanged is raised, the selection is
			// matched again with events, and _textUpdated is reset. In both cases TextChanged is
			// set, so a later commit or cancel has a pending change to act on.
			if (!InternalTextChange)
			{
				// Do auto search if _autoSearching is true.
				bool succeed = false;

				if (_autoSearching)
				{
					_autoSearching = false;
					succeed = AutoSearch();
				}

				if (!succeed)
				{
					RibbonComboBox.RaiseTextChanged();

					UpdateSelectedItem(true);

					_textUpdated = false;
				}

				TextChanged = true;
			}
		}

		private void TextBox_GotFocus(object sender, EventArgs e)
		{
			// Returns early on re-entry, while the pane is closing, while the TextBox has no
			// parent, and during focus moves inside the popup, so the baseline _previousText is
			// not re-captured then.
			if (InGotFocus || ClosingUp || TextBox.Parent == null)
				return;

			if (PopupForm != null && PopupForm.InternalFocusMovement)
				return;

			InGotFocus = true;

			HasFocus = true;
			ClearTypedKeys();
			_previousText = Text;

			UpdateBackground(true);
			RibbonComboBox.RaiseGotFocus();

			EnsureItemsRefreshed(true);

			//
			// Set JustFocused and skip SelectAll() when mouse is down in TextBox
			// to handle [Select All] problem.
			//
			if (!IsDroppedDown)
			{
				// On a mouse press the select-all is deferred: JustFocused is consumed by the
				// mouse-down and mouse-up handlers below.
				if (!Util.IsMouseDownInControl(TextBox))
					TextBox.SelectAll();
				else
					JustFocused = true;
			}
			else
				JustFocused = false;

			InGotFocus = false;
		}

		private void TextBox_LostFocus(object sender, EventArgs e)
		{
			// Consider mouse MouseDown event + TextBox_LostFocus event + Textbox_GotFocus event.
			// This method is inside Textbox_GotFocus
			if (InGotFocus)
				return;

			// PopupForm owns the focus
			if (ClosingUp || (PopupForm != null && PopupForm.InternalFocusMovement))
			{
				if (HasFocus)
				{
					HasFocus = false;
					// When the popup owns the focus the state is updated without an invalidate,
					// and no commit is made.
					UpdateBackground(false);
					RibbonComboBox.RaiseLostFocus();
				}

				return;
			}

			// Commit changes before delecting text
			OnCommitChanges(ThreadHasFocus(TextBox.Handle));

			// Let the typed text be un-highlighted when lose focus
			TextBox.Select(0, 0);

			if (HasFocus)
			{
				HasFocus = false;
				UpdateBackground(true);
				RibbonComboBox.RaiseLostFocus();
			}
		}

		private void TextBox_KeyDown(object sender, KeyEventArgs e)
		{
			// The item's KeyDown is raised first; a handler that sets Handled suppresses all
			// processing below.
			RibbonComboBox.RaiseKeyDown(e);

			if (!e.Handled)
			{
				// Delete the next char when KeyCode is [Del]
				if (Editable && e.KeyData == Keys.Delete)
				{
					TextBox textBox = TextBox;
					// With no selection, Delete is turned into a one-character selection ahead of
					// the caret; for example, caret 2 in "Arial" selects "i".
					if (textBox.SelectionLength == 0 && textBox.SelectionStart < textBox.Text.Length)
						textBox.Select(textBox.SelectionStart, 1);
				}

				// Process key-down input
				ProcessKeyDown(e);
			}
		}

		private void TextBox_KeyPress(object sender, KeyPressEventArgs e)
		{
			RibbonComboBox.RaiseKeyPress(e);

			if (!e.Handled)
			{
				// Process key-press input
				ProcessKeyPress(e);

				// Handle ENTER and ESC key effects
				if (e.KeyChar == '\r' || e.KeyChar == (char)27)
					e.Handled = true;
			}
		}

		private void TextBox_KeyUp(object sender, KeyEventArgs e)
		{
			RibbonComboBox.RaiseKeyUp(e);
		}

		/// <summary>
		/// Scrolls the pane only while the popup is visible and has value items, 20 pixels per
		/// event whatever the size of the delta. Holding Shift multiplies the step by
		/// _maxDropDownItems, so 8 gives 160.
		/// </summary>
		private void TextBox_MouseWheel(object sender, MouseEventArgs e)
		{
			ComboBoxPopupForm xrFloating = PopupForm as ComboBoxPopupForm;
			if (xrFloating != null && xrFloating.Visible && _valueItems.Count > 0)
			{
				int deltaY = e.Delta < 0 ? -20 : 20;

				// Use SHIFT key to scroll more
				if ((Control.ModifierKeys & Keys.Shift) == Keys.Shift)
					deltaY = deltaY * _maxDropDownItems;

				ComboBoxPane.ScrollablePanel.ScrollPosition = new Point(0, ComboBoxPane.ScrollablePanel.ScrollPosition.Y + deltaY);
			}
		}

		private void TextBox_MouseDown(object sender, MouseEventArgs e)
		{
			// While JustFocused is set, a left press selects all; the flag is cleared on mouse-up,
			// which selects all again.
			if (e.Button == MouseButtons.Left && JustFocused)
				_textBoxElement.SelectAll();
		}

		private void TextBox_MouseUp(object sender, MouseEventArgs e)
		{
			// Select all when mouse up only when e.Button == MouseButtons.Left
			if (e.Button == MouseButtons.Left && JustFocused)
			{
				JustFocused = false;
				_textBoxElement.SelectAll();
			}
		}

		private void TextBox_ParentChanged(object sender, EventArgs e)
		{
			// ToolTip 设置要在 XRibbonItem 控制之后
			if (ToolTip.Length != 0)
			{
				if (_toolTipHolder != null)
				{
					if (_toolTipHolder.ShowToolTips)
						_toolTipHolder.EffectiveTooltip.SetToolTipInt(TextBox, null);
					_toolTipHolder = null;
				}

				XView xView = HostControl as XView;
				if (xView != null && xView.ShowToolTips)
				{
					xView.EffectiveTooltip.SetToolTipInt(TextBox, ToolTip);
					_toolTipHolder = xView;
				}
			}

			UpdateSuggestMode();
		}

		#endregion

		#region Suggest Mode

		private RibbonComboBox RibbonComboBox
		{
			// RibbonItem must be a RibbonComboBox; the cast is used for every event this class
			// raises.
			get { return (RibbonComboBox)RibbonItem; }
		}

		private void UpdateSuggestMode()
		{
			TextBox tb = _textBoxElement.TextBox;
			// Acts only when the wanted state differs from _suggestActive. Enabling needs the
			// Suggest mode, no pause and a parented TextBox; disabling sets the mode to None
			// before the source and list are cleared.
			bool enableFlag = _suggestEnabled && !_suggestPaused && tb.Parent != null;
			if (enableFlag != _suggestActive)
			{
				if (enableFlag)
				{
					_suggestActive = true;
					tb.AutoCompleteCustomSource = _acsc;
					tb.AutoCompleteSource = AutoCompleteSource.CustomSource;
					tb.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.Suggest;
				}
				else
				{
					_suggestActive = false;
					tb.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.None;
					tb.AutoCompleteSource = AutoCompleteSource.None;
					tb.AutoCompleteCustomSource = null;
				}
			}
		}

		private void PauseSuggestMode()
		{
			// Pause and resume only flip the flag and recompute, so nested pauses are not counted.
			if (!_suggestPaused)
			{
				_suggestPaused = true;
				UpdateSuggestMode();
			}
		}

		private void ResumeSuggestMode()
		{
			if (_suggestPaused)
			{
				_suggestPaused = false;
				UpdateSuggestMode();
			}
		}

		private void EnableSuggestMode()
		{
			// Enables only in Suggest mode; in Append and other modes _suggestEnabled stays false.
			if (!_suggestEnabled && _autoCompleteMode == ComboBoxAutoCompleteMode.Suggest)
			{
				_suggestEnabled = true;
				UpdateSuggestMode();
			}
		}

		private void DisableSuggestMode()
		{
			if (_suggestEnabled)
			{
				_suggestEnabled = false;
				UpdateSuggestMode();
			}
		}

		#endregion

		#region AutoSearch Mechanism

		private bool AutoSearch()
		{
			// Example: typed "Ar" finds "Arial". SetSelectedItem writes "Arial" and selects all,
			// then Select(2, 3) narrows the selection to "ial" so the next key replaces it. False
			// means no match, and the caller raises TextChanged normally.
			string typedText = TextBox.Text;

			// Find items starting with typedText from the selected item of _valueItems
			XRibbonButton item = FindItem(typedText, true);

			// Find items starting with typedText from start of _valueItems
			if (item == null)
				item = FindItem(typedText, false);

			if (item != null)
			{
				int start = typedText.Length;
				SetSelectedItem(item, false);
				TextBox.Select(start, Text.Length - start);

				return true;
			}
			else
				return false;
		}

		private void AutoSearchNonEditable(string text)
		{
			// Find a match in _valueItems and select it.
			XRibbonButton item = FindItem(text, false);

			if (item != null)
			{
				_typedKeys = text;

				// To let UpdateText method not to SelectAll
				_autoSearching = true;
				SetSelectedItem(item, false);
				_autoSearching = false;

				ComboBoxPane.ForbidMouseEnterTime = DateTime.UtcNow.Ticks;
			}
		}

		#endregion

		#region Actions

		private void ToggleDropDownFromKeyboard()
		{
			// _fromKeyboard is raised only around opening; closing also returns focus to the
			// owning menu for menu items.
			if (!IsDroppedDown)
			{
				_fromKeyboard = true;
				IsDroppedDown = true;
				_fromKeyboard = false;
			}
			else
			{
				IsDroppedDown = false;
				SelectOwnerMenuItem();
			}
		}

		private void DoHighlightItem(XRibbonButton item, bool scrollFurther)
		{
			// The field and the shared index are set even while the pane is closed; scrolling and
			// the visual highlight happen only while it is open. With scrollFurther, the nearest
			// visible element above is found, and if it is a label its bounds join the rectangle,
			// so a group header such as a label above the first font stays in view.
			_highlightedItem = item;
			int itemIndex = -1;
			if (item != null)
				itemIndex = ComboBoxPane.Items.IndexOf(item);
			RibbonComboBox.SharedComboBox.UpdateHighlightedIndex(itemIndex, this);

			if (item != null && IsDroppedDown)
			{
				Rectangle rect = item.GetBounds(ComboBoxPane.ScrollablePanel);

				if (scrollFurther)
				{
					// Also bring a label directly above the highlighted item into view
					while (itemIndex > 0)
					{
						itemIndex--;

						Element element = ComboBoxPane.Items[itemIndex];

						if (!element.Visible)
							continue;

						if (element is XRibbonLabel)
							rect = Rectangle.Union(rect, element.GetBounds(ComboBoxPane.ScrollablePanel));
						break;
					}
				}

				ComboBoxPane.ScrollablePanel.ScrollIntoView(rect);
				_highlightedItem.SetHighlighted(true);
			}
		}

		private void SetupMenuItemMode()
		{
			// A new image cell is created on each call and the icon moves into it, ahead of the
			// label and the outer panel.
			_imageCell = new RowPanel();
			Children.Clear();
			Children.Add(_imageCell);
			Children.Add(_labelElement);
			Children.Add(_comboOuterPanel);
			_imageCell.Children.Add(IconElement);
			IsMenuItem = true;
		}

		private void SetupDefaultMode()
		{
			// The image cell is emptied and dropped, and the icon returns to the top level.
			_imageCell?.Children.Clear();
			_imageCell = null;
			Children.Clear();
			Children.Add(IconElement);
			Children.Add(_labelElement);
			Children.Add(_comboOuterPanel);
			IsMenuItem = false;
		}

		private void SelectOwnerMenuItem()
		{
			// Only menu items do this: the host gets focus and the popup form is told this item is
			// selected; other popup form types are left alone.
			if (IsMenuItem)
			{
				HostControl.Focus();

				if (HostDropDownForm is MenuPopupForm)
					((MenuPopupForm)HostDropDownForm).UpdateSelectedItem(this);
				else if (HostDropDownForm is AppMenuPopupForm)
					((AppMenuPopupForm)HostDropDownForm).UpdateSelectedItem(this);
				else if (HostDropDownForm is GalleryPopupForm)
					((GalleryPopupForm)HostDropDownForm).UpdateSelectedItem(this);
			}
		}

		private void UpdateText(bool commitChanges, bool forced)
		{
			// Runs at most once per reset of _textUpdated. The selected item's text is written
			// when it differs; with no selection, forced clears a non-empty box. Each write sets
			// TextChanged and raises the event. Afterwards the text is selected for further
			// typing, or the change is committed and the selection is removed.
			if (!_textUpdated)
			{
				_textUpdated = true;

				if (_selectedItem != null)
				{
					string text = _selectedItem.Text;
					if (Text != text)
					{
						TextChanged = true;
						SetTextInternally(text);
						RibbonComboBox.RaiseTextChanged();
					}
				}
				else if (forced && TextBox.Text != string.Empty)
				{
					TextChanged = true;
					SetTextInternally(string.Empty);
					RibbonComboBox.RaiseTextChanged();
				}
			}

			if (!commitChanges)
			{
				_textBoxElement.SelectAll();
			}
			else
			{
				OnCommitChanges(false);
				Deselect(TextBox);
			}
		}

		// When a value is actually selected from the drop-down items, process this event
		private void OnCommitChanges(bool stayOpen)
		{
			// stayOpen true only clears the typed keys, leaving the pane open and any pending
			// change uncommitted; otherwise the pane closes and a pending change becomes the new
			// _previousText before ChangeCommitted.
			if (!stayOpen)
			{
				IsDroppedDown = false;

				if (TextChanged)
				{
					TextChanged = false;
					_previousText = Text;
					// Fires ChangeCommitted event
					RibbonComboBox.RaiseChangeCommitted();
				}
			}

			ClearTypedKeys();
		}
		#endregion
	}
}
