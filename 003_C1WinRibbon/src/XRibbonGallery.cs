/*
 * Implements the element behind a ribbon gallery. It shows either as an expanded strip of items
 * inside the ribbon, with line up, line down and drop-down buttons, or as a collapsed drop-down
 * button whose icon, text and arrow are arranged for its host: group, toolbar, QAT, menu,
 * application submenu or status bar. One GalleryFlowPanel holds all items; HookupDropDown moves it
 * from the strip's scroll panel into the popup pane and UnhookDropDown moves it back, and the
 * strip's scroll position and selection are saved and restored around the popup. ApplyStyleSet
 * picks a layout mode and styles from the host, UpdateGroupSizing switches between the expanded
 * and collapsed forms and sizes them, and UpdateStyle colors each part by state. FirstLayout
 * postpones scrolling to the selected item until the next expanded Layout, after the items have
 * been sized and regrouped.
 */
using C1.Framework;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace C1.Win.Ribbon
{
    /// <summary>
    /// Keeps two element trees built from the same parts: the expanded tree rooted at
    /// _dockPanelExp, and the collapsed tree inside DropDownButton. SetExpanded swaps between them.
    /// The Setup...Mode methods rebuild the collapsed tree for status bar, menu and application
    /// submenu hosts, and SetupDefultMode restores the plain button layout.
    /// </summary>
    internal class XRibbonGallery : XRibbonDropDownBase
    {
        #region Private Fields

        // components
        private DockPanel _dockPanelExp;
        private ColumnPanel _panel;
        private ColumnPanel _scrollBarPanel;
        /// <summary>
        /// Only the line up and line down buttons are shown. Value holds the negated vertical
        /// scroll position of _scrollPanel, and Maximum is the scrollable height computed by
        /// AdjustScrollBar.
        /// </summary>
        private ScrollBarElement _scrollBar;
        /// <summary>
        /// Hosts _galleryPanel in the expanded strip whenever no popup is open; HookupDropDown
        /// takes the panel away and UnhookDropDown gives it back.
        /// </summary>
        private ScrollablePanel _scrollPanel;
        private DockPanel _dockPanel;
        /// <summary>
        /// _textCell, _descriptionCell, _descriptionElement and _arrowCell stay null until a
        /// Setup...Mode method creates them, which is why ClearOldLayout reaches them through
        /// null-conditional calls.
        /// </summary>
        private RowPanel _textCell;
        private RowPanel _descriptionCell;
        private ParagraphElement _descriptionElement;
        private RowPanel _arrowCell;
        private IconElementWithStates _iconElement;
        private RibbonTextElement _textElement;
        /// <summary>
        /// Second text line. It holds the wrapped tail of the label in vertical layout, or the
        /// whole label in the image-with-text layout chosen by UpdateGroupSizing, and it shares
        /// _bottomCell with the arrow.
        /// </summary>
        private TextElement _text2Element;
        private ImageElement _arrowElement;
        private RowPanel _bottomCell;
        /// <summary>
        /// The one flow panel that owns all gallery items; the same instance is moved between the
        /// strip and the popup pane rather than duplicated.
        /// </summary>
        private GalleryFlowPanel _galleryPanel;

        private TextImageRelation _textImageRelation;
        private bool _verticalLayout;

        // values
        private Size _itemSize = RibbonConst.Gallery_DefaultItemSize;
        private Size _itemSpacing = RibbonConst.Gallery_DefaultItemSpacing;
        /// <summary>
        /// Number of item columns the expanded strip is sized for; AdjustItemSize turns it into a
        /// pixel width.
        /// </summary>
        private int _visibleItems = 3;
        /// <summary>
        /// Description last written into _descriptionElement; ApplyStyleSet rebuilds that paragraph
        /// only when Description differs from it.
        /// </summary>
        private string _lastDescription = string.Empty;
        private string _text = string.Empty;
        /// <summary>
        /// Strip scroll position captured by HookupDropDown; OnPostChanges and OnCancelChanges
        /// write it back after the popup closes.
        /// </summary>
        private Point _savedScrollPosition = Point.Empty;
        /// <summary>
        /// When false, UpdateGroupSizing keeps the gallery collapsed whatever the group sizing asks
        /// for.
        /// </summary>
        private bool _canAppearExpanded = true;
        /// <summary>
        /// Group filter for the popup; an empty string means no group is selected, so every item is
        /// shown.
        /// </summary>
        private string _selectedGroupName = string.Empty;

        // adornments
        private XRibbonGalleryPane _pane;
        /// <summary>
        /// Current selection; only an item whose Parent is _galleryPanel is marked selected or
        /// unselected by the setter.
        /// </summary>
        private XRibbonGalleryItem _selectedItem;
        /// <summary>
        /// Item last reported through HighlightedItemChanged, so repeated hot notifications for the
        /// same item do not raise the event again.
        /// </summary>
        private RibbonGalleryItem _prevHot;
        private DummyUpDownButton _dummyUpButton;
        private DummyUpDownButton _dummyDownButton;

        // non-serialized fields
        private XRibbonGalleryItem _savedSelectedItem;
        /// <summary>
        /// Control width of ItemsPanel recorded by OnDroppingDown and put back by OnCloseUp; -1
        /// means no width has been recorded.
        /// </summary>
        private int _collapsedItemsPanelWidth = -1;

        #endregion

        #region Construction

        /// <summary>
        /// ZoomForm is created once and kept for the gallery's lifetime; ApplyStyleSet restyles its
        /// inner item whenever one is present.
        /// </summary>
        internal XRibbonGallery(IRibbonItem ribbonItem)
            : base(ribbonItem)
        {
            ZoomForm = new ZoomGalleryItemPopup(this);
            ShowInMore = true;
        }

        /// <summary>
        /// Builds the parts of both the expanded and collapsed forms, then leaves the element
        /// collapsed until UpdateGroupSizing decides otherwise.
        /// </summary>
        protected override void Initialize()
        {
            // Created before base.Initialize. The strip's scroll panel below and the popup pane
            // later both use this single instance.
            _galleryPanel = new GalleryFlowPanel(this);

            // Create base class elements.
            base.Initialize();

            // Create additional adornments after base class elements.
            _dockPanelExp = new DockPanel();

            _scrollBarPanel = new ColumnPanel();

            _scrollBar = new ScrollBarElement
            {
                Orientation = Orientation.Vertical
            };
            // Hiding the thumb and page buttons leaves only the line buttons, which
            // UpdateGroupSizing stacks above the drop-down button in the expanded strip.
            _scrollBar.Thumb.Visible = false;
            _scrollBar.PageDownButton.Visible = false;
            _scrollBar.PageUpButton.Visible = false;
            _scrollBar.ButtonSize = Util.Scale(21);
            // Every change of Value, whether from a line button click or from code, scrolls
            // _scrollPanel to match and refreshes the buttons' enabled state.
            _scrollBar.ValueChanged += _scrollBar_ValueChanged;
            _dockPanelExp.AddChild(_scrollBarPanel, DockStyle.Right);

            // This panel ignores the mouse wheel, so the strip scrolls only through the scroll bar
            // buttons or through code.
            _scrollPanel = new NoWheelScrollablePanel();
            _scrollPanel.ContentElement = _galleryPanel;
            _scrollPanel.SmoothScrolling = true;

            _panel = new ColumnPanel();
            _panel.Style = new Style { Padding = new Thickness(2, 2, 1, 0) };
            _panel.Children.Add(_scrollPanel);

            _dockPanelExp.AddChild(_panel, DockStyle.Fill);

            // The icon starts hidden; UpdateIconElement shows it once an image exists or the
            // gallery is hosted in a menu.
            _iconElement = new IconElementWithStates(RibbonItem) { Visible = false };
            _textElement = new RibbonTextElement(null);
            _arrowElement = new ImageElement();

            // _bottomCell pairs the second text line with the drop-down arrow; the collapsed
            // button lays out icon, first text line, then this cell.
            _text2Element = new TextElement();
            _bottomCell = new RowPanel();
            _bottomCell.Children.Add(_text2Element);
            _bottomCell.Children.Add(_arrowElement);

            // Called here even though IsExpanded starts true, so the collapsed tree is actually
            // built; SetExpanded rebuilds children without comparing with the current state.
            SetExpanded(false);
        }

        #endregion

        #region Public

        public ZoomGalleryItemPopup ZoomForm { get; }

        #endregion

        #region Internal Properties

        internal override void Dispose()
        {
            base.Dispose();
        }

        internal override bool CanBeAddedToQat
        {
            get { return true; }
        }

        internal override bool AllowShowInMore
        {
            get { return true; }
        }

        internal override bool StickPopupToSideBorder
        {
            // menu items: top area must remain visible with sel change
            get { return IsMenuItem || IsAppSubMenuItem; }
        }

        /// <summary>
        /// Initialized to true, but Initialize collapses the element at once. Only SetExpanded
        /// changes this value, and UpdateGroupSizing calls it only when the wanted state differs.
        /// </summary>
        internal bool IsExpanded
        {
            get;
            private set;
        } = true;

        /// <summary>
        /// When true, the next expanded Layout regroups the items, lays them out again and scrolls
        /// to the selection. SetExpanded sets it, and so do SetSelectedIndex and
        /// ScrollToSelectedItem when scrolling can't happen yet.
        /// </summary>
        internal bool FirstLayout
        {
            get;
            set;
        } = true;
        #endregion

        #region Internal Methods

        internal override bool SupportsImageProperty()
        {
            return true;
        }

        internal override bool SupportsLargeImage()
        {
            return true;
        }

        internal override bool SupportsMediumImage()
        {
            return true;
        }

        /// <summary>
        /// When expanded, the key tip sits 8 pixels in from the left and straddles the bottom edge.
        /// For example, rc.Bottom 100 and tip height 16 give top 92. Collapsed galleries use the
        /// base placement.
        /// </summary>
        internal override Point GetKeyTipLocation(Size size, Rectangle rc)
        {
            if (!IsExpanded)
            {
                return base.GetKeyTipLocation(size, rc);
            }

            int left = rc.X + 8;
            int top = rc.Bottom - size.Height / 2;
            return new Point(left, top);
        }

        /// <summary>
        /// Key tips come from the pane's extra items, so _pane must already exist, which means
        /// CreateDropDownPane has run.
        /// </summary>
        internal override void EnumerateKeyTipElements(List<IKeyTipOwner> list)
        {
            RibbonUtil.EnumKeyTipElements(list, _pane.GetElements(ItemListType.ExtraItems));
        }

        #endregion

        #region Accessibility

        /// <summary>
        /// Collapsed, the gallery reports itself as a drop-down grid button; expanded, it reports
        /// itself as a grouping of its strip parts.
        /// </summary>
        protected override AccessibleRole AccRole
        {
            get
            {
                if (!IsExpanded)
                {
                    return AccessibleRole.ButtonDropDownGrid;
                }
                return AccessibleRole.Grouping;
            }
        }

        /// <summary>
        /// Uses Text with its hot-key prefix removed; when Text is empty the base name is used
        /// instead.
        /// </summary>
        protected override string AccName
        {
            get
            {
                string s = Text;
                s = s.Length > 0 ? Util.RemoveHotKeyPrefix(s) : base.AccName;
                return s;
            }
        }

        /// <summary>
        /// The value is the owner gallery's SelectedIndex as text. Setting it is ignored unless the
        /// element is enabled and either visible or auto-hidden, and text that doesn't parse as an
        /// int is ignored too.
        /// </summary>
        protected override string AccValue
        {
            get { return ((RibbonGallery)RibbonItem).SelectedIndex.ToString(); }
            set
            {
                if (IsEnabled)
                {
                    if (IsVisible || AutoHidden)
                    {
                        if (int.TryParse(value, out int i))
                        {
                            ((RibbonGallery)RibbonItem).SelectedIndex = i;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// An expanded gallery is shown in place, so the HasPopup state from the base is cleared.
        /// </summary>
        protected override AccessibleStates AccState
        {
            get
            {
                AccessibleStates states = base.AccState;
                if (IsExpanded)
                {
                    states &= ~AccessibleStates.HasPopup;
                }
                return states;
            }
        }

        protected override ArrayList AccChildren
        {
            get
            {
                if (IsExpanded)
                {
                    // the expanded gallery has a special scrolling bar substructure...
                    ArrayList list = new ArrayList { _galleryPanel };
                    if (_dummyUpButton == null)
                    {
                        // the accessible parent of these buttons must be the same for the lifetime of the gallery...
                        _dummyUpButton = new DummyUpDownButton(_scrollBar.LineUpButton, "Row Up");
                        _dummyDownButton = new DummyUpDownButton(_scrollBar.LineDownButton, "Row Down");
                    }
                    list.Add(_dummyUpButton);
                    list.Add(_dummyDownButton);
                    // now the collapsed style button...
                    list.Add(DropDownButton);
                    return list;
                }
                return base.AccChildren;
            }
        }

        /// <summary>
        /// Only a collapsed gallery has a default action ("Open"), and DoAccDefaultAction acts only
        /// then and only when enabled and visible.
        /// </summary>
        protected override string AccDefaultAction
        {
            get { if (IsExpanded) return string.Empty; return "Open"; }
        }

        protected override void DoAccDefaultAction()
        {
            if (!IsExpanded && IsEnabled && IsVisible)
            {
                ClickDropDown();
            }
        }

        #endregion

        #region Internal Properties

        internal bool AllowZooming { get; set; }
        internal bool AllowGroupFiltering { get; set; }

        private bool _ownerDraw;
        /// <summary>
        /// Changing the value invalidates the element so it repaints; setting the same value does
        /// nothing.
        /// </summary>
        internal bool OwnerDraw 
        {
            get => _ownerDraw;
            set
            {
                if (_ownerDraw != value)
                {
                    _ownerDraw = value;
                    Invalidate();
                }
            } 
        }

        /// <summary>
        /// A change triggers UpdateControlLayout so the next group sizing pass can switch between
        /// the expanded and collapsed forms.
        /// </summary>
        internal bool CanAppearExpanded
        {
            get { return _canAppearExpanded; }
            set
            {
                if (_canAppearExpanded != value)
                {
                    _canAppearExpanded = value;
                    UpdateControlLayout();
                }
            }
        }

        /// <summary>
        /// Setting a new label empties the second line and, in vertical layout, flags a rewrap for
        /// the next Layout or Render. Only a collapsed gallery needs a control relayout, because
        /// the expanded strip shows no label.
        /// </summary>
        internal string Text
        {
            get { return _text; }
            set
            {
                if (_text != value)
                {
                    _text = value;
                    _textElement.Text = value;
                    _text2Element.Text = string.Empty;
                    RewrapText();

                    if (!IsExpanded)
                    {
                        UpdateControlLayout();
                    }
                }
            }
        }

        /// <summary>
        /// True when the icon element has an image other than its default.
        /// </summary>
        internal bool HasImage
        {
            get { return !_iconElement.IsDefaultImage; }
        }

        private RibbonControlHost _itemsPanel;

        /// <summary>
        /// Optional hosted control shown instead of the item list. The setter disposes the previous
        /// host and its control, then stores a clone of the value and makes the RibbonItem its
        /// owner. The caller's object itself is never kept.
        /// </summary>
        internal RibbonControlHost ItemsPanel
        {
            get { return _itemsPanel; }
            set
            {
                _itemsPanel?.Control?.Dispose();
                _itemsPanel?.Dispose();
                _itemsPanel = value?.Clone() as RibbonControlHost;
                _itemsPanel?.SetOwner(RibbonItem, null);
            }
        }

        /// <summary>
        /// Menus keep the icon column visible even without an image, so items line up.
        /// </summary>
        private void UpdateIconElement()
        {
            _iconElement.Visible = HasImage || IsHostedInMenu;
        }

        /// <summary>
        /// Null until SetupMenuItemMode or SetupAppSubMenuItemMode creates it; ProcessHotChanged
        /// and ProcessPressedChanged use it only in menu-item mode.
        /// </summary>
        internal RowPanel ImageCell { get; private set; }

        /// <summary>
        /// A change relayouts at once only for a collapsed gallery in a ribbon group, where
        /// UpdateGroupSizing reads this value to choose the image-with-text layout.
        /// </summary>
        internal override TextImageRelation TextImageRelation
        {
            get { return _textImageRelation; }
            set
            {
                if (_textImageRelation != value)
                {
                    _textImageRelation = value;
                    if (!IsExpanded && IsHostedInGroup)
                    {
                        UpdateGroupSizing(GroupSizing);
                        UpdateControlLayout();
                    }
                }
            }
        }

        /// <summary>
        /// Turning vertical layout on takes effect only after initialization and only in a ribbon
        /// group; otherwise the request is ignored and the value stays false. Turning it off
        /// restores single-line text through UnwrapText.
        /// </summary>
        internal override bool VerticalLayout
        {
            get { return _verticalLayout; }
            set
            {
                if (VerticalLayout != value)
                {
                    if (!value)
                    {
                        UnwrapText();
                        if (!IsExpanded)
                        {
                            DropDownButton.Orientation = Orientation.Horizontal;
                        }
                        _verticalLayout = false;
                    }
                    // Make sure layout is complete
                    else if (!RibbonItem.Initializing && IsHostedInGroup)
                    {
                        NeedWrapText = true;
                        if (!IsExpanded)
                        {
                            DropDownButton.Orientation = Orientation.Vertical;
                        }
                        _verticalLayout = true;
                    }
                }
            }
        }

        /// <summary>
        /// No equality check is made: every set re-sizes the items, recomputes the scroll range and
        /// re-scrolls to the selection while expanded.
        /// </summary>
        internal Size ItemSize
        {
            get { return _itemSize; }
            set
            {
                _itemSize = value;
                if (IsExpanded)
                {
                    AdjustScrollBar();
                    ScrollToSelectedItem();
                    UpdateControlLayout();
                }
            }
        }

        /// <summary>
        /// The spacing becomes the gallery panel's ChildSpacing inside ApplyStyleSet, so an
        /// expanded gallery re-applies the theme to pick it up.
        /// </summary>
        internal Size ItemSpacing
        {
            get { return _itemSpacing; }
            set
            {
                if (_itemSpacing != value)
                {
                    _itemSpacing = value;
                    if (IsExpanded)
                    {
                        ReapplyTheme();
                    }
                }
            }
        }

        /// <summary>
        /// A change while expanded resizes the strip width through AdjustScrollBar, which calls
        /// AdjustItemSize, and then re-scrolls to the selection.
        /// </summary>
        internal int VisibleItems
        {
            get { return _visibleItems; }
            set
            {
                if (_visibleItems != value)
                {
                    _visibleItems = value;
                    if (IsExpanded)
                    {
                        AdjustScrollBar();
                        ScrollToSelectedItem();
                        UpdateControlLayout();
                    }
                }
            }
        }

        /// <summary>
        /// The old item is unselected before the new one is stored. Both are marked only if they
        /// sit directly in _galleryPanel, so an item in an inner, unhosted panel is stored but not
        /// marked.
        /// </summary>
        internal XRibbonGalleryItem SelectedItem
        {
            get { return _selectedItem; }

            set
            {
                if (_selectedItem != value)
                {
                    if (_selectedItem != null && _selectedItem.Parent == _galleryPanel)
                    {
                        _selectedItem.SetSelected(false);
                    }

                    _selectedItem = value;

                    // Items may be in an inner galleryPanel that is not hosted,
                    // which means it can't be selected.
                    if (_selectedItem != null && _selectedItem.Parent == _galleryPanel)
                    {
                        _selectedItem.SetSelected(true);
                    }
                }
            }
        }

        /// <summary>
        /// Index -1 clears the selection, and any other index outside 0 to
        /// GalleryPanelItems.Count-1 throws ArgumentOutOfRangeException. While expanded, the strip
        /// scrolls at once if its host control is visible; otherwise scrolling waits for the next
        /// Layout.
        /// </summary>
        internal void SetSelectedIndex(int index)
        {
            if (index == -1)
            {
                SelectedItem = null;
            }
            else
            {
                if (index < 0 || index >= GalleryPanelItems.Count)
                {
                    throw new ArgumentOutOfRangeException();
                }

                SelectedItem = (GalleryPanelItems[index] as XRibbonGalleryItem);
            }

            if (IsExpanded)
            {
                Control control = HostControl;
                if (control?.Visible == true)
                {
                    ScrollToSelectedItem();
                }
                else
                {
                    // out of dropdown (Back/Forward commands need this)
                    FirstLayout = true;
                }
            }
        }

        internal ElementList GalleryPanelItems
        {
            get { return _galleryPanel.Items; }
        }

        internal int GalleryPanelHeight
        {
            get { return _galleryPanel.Height; }
        }

        internal int GalleryPanelWidth
        {
            get { return _galleryPanel.Width; }
        }

        /// <summary>
        /// Reads from the drop-down pane, so CreateDropDownPane must have been called first.
        /// </summary>
        internal ElementList GetElements(ItemListType listType)
        {
            return _pane.GetElements(listType);
        }

        /// <summary>
        /// Resets to the top and then scrolls just far enough to show rect, in the popup's panel if
        /// the gallery is dropped down, else in the strip. In the strip, the scroll bar value is
        /// set to the negated resulting Y so both stay in step.
        /// </summary>
        internal void ScrollToRect(Rectangle rect)
        {
            if (IsDroppedDown)
            {
                _pane.ScrollablePanel.ScrollPosition = Point.Empty;
                _pane.ScrollablePanel.ScrollIntoView(rect);
            }
            else
            {
                _scrollPanel.SmoothScrolling = false;
                _scrollPanel.ScrollPosition = Point.Empty;
                _scrollPanel.ScrollIntoView(rect);
                _scrollBar.Value = -_scrollPanel.ScrollPosition.Y;
                _scrollPanel.SmoothScrolling = true;
                UpdateScrollButtons();
            }
        }

        /// <summary>
        /// A selected item that is still dirty has no final bounds yet, so the scroll is deferred
        /// to the next Layout through FirstLayout. With no selection, the strip returns to the top.
        /// </summary>
        internal void ScrollToSelectedItem()
        {
            if (_selectedItem != null && _selectedItem.IsDirty)
            {
                FirstLayout = true;
                return;
            }

            // Smooth scrolling is suspended for the jump and restored afterwards; the scroll bar
            // value then mirrors the new position, negated because ScrollPosition.Y is zero or
            // below here.
            _scrollPanel.SmoothScrolling = false;
            if (_selectedItem != null)
            {
                _scrollPanel.ScrollIntoView(_selectedItem);
            }
            else
            {
                _scrollPanel.ScrollPosition = Point.Empty;
            }
            _scrollBar.Value = -_scrollPanel.ScrollPosition.Y;
            _scrollPanel.SmoothScrolling = true;
            UpdateScrollButtons();
        }

        /// <summary>
        /// A new value is also written to the owner RibbonGallery, so the object model and this
        /// element agree on the group filter.
        /// </summary>
        internal string SelectedGroupName
        {
            get { return _selectedGroupName; }
            set
            {
                if (_selectedGroupName != value)
                {
                    _selectedGroupName = value;
                    (RibbonItem as RibbonGallery).SelectedGroupName = value; 
                }
            }
        }

        /// <summary>
        /// Only relevant when ItemsPanel is used; it resizes the hosted control to its element's
        /// current bounds.
        /// </summary>
        internal void UpdateHostedControlBounds()
        {
            if (ItemsPanel != null)
            {
                ItemsPanel.XRibbonControlHost.ControlHostElement.UpdateControlBounds();
            }
        }

        #endregion

        #region Internal Event Handling

        /// <summary>
        /// An item that is no longer hot normally ends the highlight by raising the event with
        /// null. If the hovered element is still a gallery item or its button inside this same
        /// gallery, the reset is skipped. A newly hot item raises the event only when it differs
        /// from _prevHot.
        /// </summary>
        internal void RaiseHighlightedItemChanged(RibbonGalleryItem item)
        {
            if (RibbonItem is RibbonGallery gallery)
            {
                if (!item.XRibbonGalleryItem.IsHot)
                {
                    bool needsReset = false;
                    if (HostControl is XView xView)
                    {
                        if (xView.HoveredElement is XRibbonGalleryItem
                            || xView.HoveredElement is XRibbonGalleryItem.RibbonGalleryButtonElement)
                        {                            
                            // Mouse is still on us -- probably over the scrollbar or the zoom popup.
                            if ((xView.HoveredElement.GetParentOfType(typeof(XRibbonGallery)) as XRibbonGallery) == this)
                            {
                                needsReset = true;
                            }
                        }
                    }

                    if (!needsReset)
                    {
                        _prevHot = null;
                        gallery.RaiseHighlightedItemChanged(null);
                    }
                }
                else if (_prevHot != item) // Only fires when the hover changes, ignores scroll.
                {
                    _prevHot = item;
                    gallery.RaiseHighlightedItemChanged(item);
                }
            }
        }

        #endregion

        #region Internal Methods

        internal override Image GetActualImage()
        {
            return _iconElement.GetActualImage();
        }

        internal override string GetItemKeyLabel()
        {
            return Text;
        }

        /// <summary>
        /// Keeps the pane in _pane so key tips, GetElements, drop-down hookup and filtering can
        /// reach it later.
        /// </summary>
        internal override XRibbonDropDownPane CreateDropDownPane()
        {
            _pane = new XRibbonGalleryPane(this);
            return _pane;
        }

        /// <summary>
        /// Moves _galleryPanel into the popup pane and records the strip's scroll position and
        /// selection before the base opens the popup.
        /// </summary>
        protected override void HookupDropDown()
        {
            _pane.Filter.HostDropDownForm = PopupForm;

            // Gallery panel -> dropdown.
            _scrollPanel.Children.Clear();
            // The strip's scroll panel is emptied first, so the same panel instance is never shown
            // by both hosts at once.
            _pane.ScrollBarPanel.ContentElement = _galleryPanel;

            _savedScrollPosition = _scrollPanel.ScrollPosition;
            _savedSelectedItem = SelectedItem;

            // select current item in drop-down
                
            GalleryPopupForm popup = (GalleryPopupForm)PopupForm;
            // The popup mirrors the current selection, or clears its own when nothing is selected.
            if (_savedSelectedItem != null)
                popup.SelectedItem= _savedSelectedItem;
            else
                popup.DeselectCurrentItem();

            base.HookupDropDown();
        }

        /// <summary>
        /// Returns _galleryPanel to the strip after the base closes the popup.
        /// </summary>
        protected override void UnhookDropDown()
        {
            base.UnhookDropDown();

            _pane.Filter.HostDropDownForm = null;

            // Gallery panel <- dropdown.
            _pane.ScrollBarPanel.ScrollablePanel.Children.Clear();
            _scrollPanel.ContentElement = _galleryPanel;

            // Back in the strip, the scroll range is recomputed, because the popup may have laid
            // the items out at another width. The strip is laid out again only when a host control
            // exists.
            if (IsExpanded)
            {
                AdjustScrollBar();
                if (HostControl != null)
                {
                    _scrollPanel.Layout();
                }
            }
        }

        internal override BasePopupForm CreatePopupForm()
        {
            return new GalleryPopupForm(this);
        }

        /// <summary>
        /// The three image sizes are 16, 20 and 32 units passed through Util.Scale; each switch
        /// also updates icon visibility.
        /// </summary>
        internal override void SwitchToSmallImage()
        {
            int scaledImageSize = Util.Scale(16);
            _iconElement.ChangeSize(new Size(scaledImageSize, scaledImageSize));
            UpdateIconElement();
        }

        internal void SwitchToMediumImage()
        {
            int scaledImageSize = Util.Scale(20);
            _iconElement.ChangeSize(new Size(scaledImageSize, scaledImageSize));
            UpdateIconElement();
        }

        internal void SwitchToLargeImage()
        {
            int scaledImageSize = Util.Scale(32);
            _iconElement.ChangeSize(new Size(scaledImageSize, scaledImageSize));
            UpdateIconElement();
        }


        /// <summary>
        /// Rebuilds this element's children from scratch for the chosen form and sets FirstLayout
        /// in both cases. Collapsed, the children are a horizontal DropDownButton holding icon,
        /// text and bottom cell. Expanded, the children are the dock panel whose right column
        /// stacks the scroll bar over a vertical DropDownButton.
        /// </summary>
        internal void SetExpanded(bool expanded)
        {
            FirstLayout = true;
            if (!expanded)
            {
                IsExpanded = false;
                Children.Clear();
                _scrollBarPanel.Children.Clear();
                DropDownButton.Children.Clear();
                DropDownButton.Children.Add(_iconElement);
                DropDownButton.Children.Add(_textElement);
                DropDownButton.Children.Add(_bottomCell);
                DropDownButton.Orientation = Orientation.Horizontal;
                Children.Add(DropDownButton);
                SetFlags(ElementFlags.Pressed, true); // Css hook
            }
            else
            {
                IsExpanded = true;
                Children.Clear();
                _scrollBarPanel.Children.Clear();
                DropDownButton.Children.Clear();
                _scrollBarPanel.Children.Add(_scrollBar);
                _scrollBarPanel.Children.Add(DropDownButton);
                DropDownButton.Orientation = Orientation.Vertical;
                Children.Add(_dockPanelExp);
            }
        }

        // Returns False if all settings are NOT supported
        internal override bool UpdateGroupSizing(GroupSizing sizing, XStyleSet xss)
        {
            // Chooses the expanded or collapsed form, then sizes and styles it for the given group
            // sizing, always returning true. allowMedium starts from the MediumToCG flag. With
            // LargeImageOnly it is cleared, and allowLarge holds only if the normal icon is at
            // least the large image size in both dimensions.
            bool allowMedium = ((sizing & GroupSizing.MediumToCG) != 0);
            bool allowLarge = false;
            if (SupportedGroupSizing == SupportedGroupSizing.LargeImageOnly)
            {
                allowMedium = false;
                Size sz = _iconElement.GetMaxSize(IconVisualState.Normal);
                allowLarge = (sz.Width >= RibbonConst.Ribbon_LargeImageSize.Width 
                                && sz.Height >= RibbonConst.Ribbon_LargeImageSize.Height);                
            }
                      
            // assume no tooltip until we are sure that it is needed
            if (LabelInToolTip)
            {
                ToolTip = string.Empty;
                LabelInToolTip = false;
            }

            RibbonStyle rs = xss.RibbonStyle;
            // Expanded only if allowed by CanAppearExpanded, not forced collapsed by
            // CollapsedGalleries, and not inside the simplified view's More panel.
            bool expanded = (CanAppearExpanded && sizing != GroupSizing.CollapsedGalleries && !IsHostedInMoreSimplifiedPanel);
            if (expanded != IsExpanded)
            {
                SetExpanded(expanded);
            }
            _text2Element.Visible = false;
            if (IsExpanded)
            {
                // Simplified view uses a one-row strip: a 32-unit scroll panel, no scroll bar, and
                // a drop-down button taking the full inner height.
                if( IsHostedInSimplifiedView )
                {
                    _scrollPanel.Height = Util.Scale(32);

                    // Extra padding that grows with Util.Scale(2); it is zero whenever
                    // Util.Scale(2) returns 2 and 4 when it returns 4.
                    int padding = (Util.Scale(2) - 2) * 2;

                    StyleConstSet scs = xss.RibbonStyle.ConstSet;
                    int h = scs[StyleConst.ExpandedMediumGalleryHeight] - padding;
                    Height = h;
                    h -= scs[StyleConst.ExpandedGalleryPadding] * 2;

                    Style = xss[XGalleryStyles.OuterPanel];

                    int btnWidth = rs.ConstSet[StyleConst.GalleryButtonWidth];
                    DropDownButton.Style = xss[XGalleryStyles.DropDownButton];
                    DropDownButton.Width = btnWidth;
                    DropDownButton.Height = h;    
                    _textElement.Style = xss[XCommonStyles.NormalText];
                    _textElement.Height = _textElement.Style.InflateHeight(xss.TextFontHeight);

                    _scrollBar.Visible = false;
                    _scrollBarPanel.Height = h;
                }
                else
                {
                    // Full ribbon strip: a 60-unit scroll panel, and an outer height of the inner
                    // height plus ExpandedGalleryPadding on both sides.
                    _scrollPanel.Height = Util.Scale(60);

                    int padding = (Util.Scale(2) - 2) * 2;

                    StyleConstSet scs = xss.RibbonStyle.ConstSet;
                    int h = scs[StyleConst.ExpandedGalleryHeight] - padding;
                    Height = h + scs[StyleConst.ExpandedGalleryPadding] * 2;

                    Style = xss[XGalleryStyles.OuterPanel];

                    int btnWidth = rs.ConstSet[StyleConst.GalleryButtonWidth];

                    int h2 = rs.ConstSet[StyleConst.ExpandedGalleryHeight] - padding;
                    // The button column of height h2 is split into thirds. For example, h2 = 64
                    // gives h3 = 21, a 42-pixel scroll bar for the two line buttons and a 22-pixel
                    // drop-down button, which takes the rounding remainder.
                    int h3 = h2 / 3;
                    _scrollBar.Visible = true;

                    _scrollBar.LineUpButton.Style = xss[XGalleryStyles.UpScrollButton];
                    _scrollBar.LineUpButton.Width = btnWidth;
                    _scrollBar.LineUpButton.Height = h3;

                    _scrollBar.LineDownButton.Style = xss[XGalleryStyles.DownScrollButton];
                    _scrollBar.LineDownButton.Width = btnWidth;
                    _scrollBar.LineDownButton.Height = h3;

                    // expected layout to position these automatically now
                    _scrollBar.Height = h3 + h3;
                    _scrollBar.Width = btnWidth;

                    DropDownButton.Style = xss[XGalleryStyles.DropDownButton];
                    DropDownButton.Width = btnWidth;
                    DropDownButton.Height = h2 - h3 - h3;

                    _textElement.Style = xss[XCommonStyles.NormalText];
                    _textElement.Height = _textElement.Style.InflateHeight(xss.TextFontHeight);

                    _scrollBarPanel.Height = h2;
                }
                // Scroll range and button states are refreshed after every expanded sizing pass.
                AdjustScrollBar();
                UpdateScrollButtons();
            }
            else
            {
                // Collapsed: the hot and pressed flags are set on the drop-down button as style
                // hooks. Then one of four layouts is chosen: simplified medium, image-with-text,
                // large or small.
                Style = xss[XCommonStyles.SpreadContents];

                DropDownButton.SetFlags(ElementFlags.Hot, true); // Css hook
                DropDownButton.SetFlags(ElementFlags.Pressed, true); // Css hook

                bool supportsSmallImage = _iconElement.HasSmallImage(IconVisualState.Normal);

                // Without LargeImageOnly, allowLarge comes from whether the icon set has a large
                // image at all.
                if (!allowLarge)
                {
                    allowLarge = _iconElement.HasLargeImage(IconVisualState.Normal);
                }

                // Simplified view always uses a horizontal medium button with both text lines and
                // the medium icon, whatever the sizing flags say.
                if (IsHostedInSimplifiedView )
                {
                    VerticalLayout = false;
                    Height = xss.SimplifiedInnerContentAreaHeight;
                    DropDownButton.Style = xss[XElementStyles.MediumButton];
                    DropDownButton.Orientation = Orientation.Horizontal;
                    _textElement.Style = xss[XCommonStyles.CenteredText];
                    _textElement.Height = _textElement.Style.InflateHeight(xss.TextFontHeight);
                    _text2Element.Style = xss[XCommonStyles.CenteredText];
                    _text2Element.Height = _text2Element.Style.InflateHeight(xss.TextFontHeight);

                    _textElement.Visible = true;
                    _text2Element.Visible = true;
                    _iconElement.Style = xss[FlipImageRtl ? XCommonStyles.ButtonImageFlip : XCommonStyles.ButtonImage];
                    SwitchToMediumImage();
                }
                else
                {
                    // Image-with-text layout applies only for an explicit TextImageRelation with
                    // an image, and only when the small form is unavailable, not allowed or not
                    // supported. ImageBeforeText gives a horizontal small button, any other
                    // relation a vertical one. The whole label goes on the second line beside the
                    // arrow, with the large icon size, and the method returns early.
                    if (TextImageRelation != TextImageRelation.Automatic && HasImage)
                    {
                        if (!supportsSmallImage 
                            || (sizing & GroupSizing.SmallToCG) == 0 || SupportedGroupSizing != SupportedGroupSizing.Any)
                        {
                            VerticalLayout = false;
                            SetFlags(ElementFlags.Hot, true, false); // Css hook
                            SetDirty(true,true);
                            if (TextImageRelation == TextImageRelation.ImageBeforeText)
                            {
                                DropDownButton.Orientation = Orientation.Horizontal;
                                DropDownButton.Style = xss[XElementStyles.SmallButton];
                            }
                            else
                            {
                                DropDownButton.Orientation = Orientation.Vertical;
                                DropDownButton.Style = xss[XElementStyles.VerticalButton];
                            }
                            _text2Element.Text = _text;
                            _text2Element.Style = xss[XCommonStyles.NormalText];
                            _text2Element.Height = _text2Element.Style.InflateHeight(xss.TextFontHeight);
                            _text2Element.Visible = true;
                            _textElement.Visible = false;

                            _iconElement.Style = xss[FlipImageRtl ? XCommonStyles.InnerButtonImageFlip : XCommonStyles.InnerButtonImage];

                            // VS2013 layout has Large image with text
                            if (HasImage || !allowMedium)
                                SwitchToLargeImage();
                            else
                                SwitchToSmallImage();
                            return true;
                        }
                    }

                    // Large layout is used when a large image is allowed and either there is no
                    // small image or medium sizing isn't allowed: a vertical large button with
                    // centered two-line text and the 32-unit icon.
                    if (allowLarge)
                    {
                        if (!supportsSmallImage || !allowMedium)
                        {
                            VerticalLayout = true;
                            Height = rs.ConstSet[StyleConst.LargeItemHeight];
                            DropDownButton.Style = xss[XElementStyles.LargeButton];

                            _textElement.Style = xss[XCommonStyles.CenteredText];
                            _textElement.Height = _textElement.Style.InflateHeight(xss.TextFontHeight);
                            _text2Element.Style = xss[XCommonStyles.CenteredText];
                            _text2Element.Height = _text2Element.Style.InflateHeight(xss.TextFontHeight);

                            _textElement.Visible = true;
                            _text2Element.Visible = true;
                            _iconElement.Style = xss[FlipImageRtl ? XCommonStyles.ButtonImageFlip : XCommonStyles.ButtonImage];


                            SwitchToLargeImage();
                            return true;
                        }
                    }
                    // Default - no Medium Gallery, use small
                    VerticalLayout = false;
                    //=== SIZE BUTTON ===
                    Height = rs.ConstSet[StyleConst.SmallItemHeight];
                    DropDownButton.Style = xss[XElementStyles.SmallButton];
                    //=== LABEL RECT ===
                    _textElement.Style = xss[XCommonStyles.NormalText];
                    _textElement.Height = _textElement.Style.InflateHeight(xss.TextFontHeight);
                    // The small button shows its label unless small-in-collapsed-group sizing is
                    // on, an image exists and any sizing is supported. In that case the label is
                    // hidden and, if no tooltip was set, copied into the tooltip with
                    // LabelInToolTip marking it for removal on the next pass.
                    if ((sizing & GroupSizing.SmallToCG) == 0 || !HasImage
                        || SupportedGroupSizing != SupportedGroupSizing.Any)
                    {
                        _textElement.Visible = true;
                    }
                    else
                    {
                        _textElement.Visible = false;
                        if (ToolTip.Length == 0)
                        {
                            ToolTip = Util.RemoveHotKeyPrefix(Text);
                            LabelInToolTip = true;
                        }
                    }
                    _text2Element.Visible = false;

                    _iconElement.Style = xss[FlipImageRtl ? XCommonStyles.ButtonImageFlip : XCommonStyles.ButtonImage];

                    SwitchToSmallImage();
                }
            }

            return true;
        }

        /// <summary>
        /// Colors each part by style name and by the gallery's enabled, hot and dropped-down state,
        /// returning true for names it handles and false for others. Text styles pass their color
        /// through the ribbon control's UpdatingItemStyle event before applying it, so handlers can
        /// replace ForeColor.
        /// </summary>
        protected override bool UpdateStyle(DynamicStyle ds, Element te)
        {
            // The cast to XStyleSet below relies on the style's owner being a style set.
            System.Diagnostics.Debug.Assert((ds != null) ? (ds.Owner is XStyleSet) : true);
            UpdatingItemStyleEventArgs e = new UpdatingItemStyleEventArgs(RibbonItem as RibbonItem)
            {
                IsEnabled = IsEnabled,
                IsHot = IsHot,
                IsDroppedDown = IsDroppedDown,
            };

            RibbonStyle rs = ((XStyleSet)ds.Owner).RibbonStyle;
            StyleColorSet cs = rs.ColorSet;
            string styleName = ds.Name;

            switch (styleName)
            {
                // Icon tint follows the host: drop-down text color in the chevron, title text
                // color on the top bar, plain text color elsewhere.
                case "ButtonImage":
                case "ButtonImageFlip":
                case "InnerButtonImage":
                case "InnerButtonImageFlip":
                    if (IsHostedInShevron)
                    {
                        ds.ForeColor = cs[StyleColor.DropDownText];
                    }
                    else if (IsHostedInTopBar)
                    {
                        ds.ForeColor = cs[StyleColor.FormActiveTitleText];
                    }
                    else
                    {
                        ds.ForeColor = cs[StyleColor.Text];
                    }
                    return true;

                case "MenuButtonImage":
                case "MenuButtonImageFlip":
                    if (IsHostedInBackstageView)
                    {
                        ds.ForeColor = cs[StyleColor.AppMenuItemText];
                    }
                    else
                    {
                        ds.ForeColor = cs[StyleColor.DropDownText];
                    }
                    return true;

                case "AppSubButtonImage":
                case "AppSubButtonImageFlip":
                    ds.ForeColor = cs[StyleColor.MenuBoldText];
                    return true;

                case "ConfigButtonImage":
                case "ConfigButtonImageFlip":
                    if (IsHostedInTopBar)
                    {
                        ds.ForeColor = cs[StyleColor.FormActiveTitleText];
                    }
                    else
                    {
                        ds.ForeColor = cs[StyleColor.ToolBarText];
                    }
                    return true;

                case "QatButtonImage":
                case "QatButtonImageFlip":
                    if (IsHostedInShevron)
                    {
                        ds.ForeColor = cs[StyleColor.DropDownText];
                    }
                    else if (IsHostedInTopBar)
                    {
                        ds.ForeColor = cs[StyleColor.FormActiveTitleText];
                    }
                    else
                    {
                        ds.ForeColor = cs[StyleColor.FormItemText];
                    }
                    return true;

                case "OuterButtonImage":
                case "OuterButtonImageFlip":
                    ds.ForeColor = cs[StyleColor.StatusBarText];
                    return true;

                // Scroll line buttons pick border, background and arrow glyph color from four
                // states, checked in order: disabled, pressed, hot, normal. Both the glyph and the
                // color follow the style's right-to-left setting.
                case "UpScrollButton":
                    ds.Border = Util.ThickScale(1, 0, 0, 0);
                    if (!te.IsEnabled)
                    {
                        ds.BorderBrush = rs.ColorSet.GetBrush(StyleColor.BoxDisabledBorder);
                        ds.BackImage = rs.GlyphSet.GetColored(StyleGlyph.SmallArrowUp, cs[StyleColor.DropDownArrowDisabled], ds.RightToLeft);
                    }
                    else if (te.IsPressed)
                    {
                        ds.BorderBrush = cs.GetBrush(StyleColor.BoxHotBorder);
                        ds.BackBrushProvider = rs.BrushSet.GetBrushProvider(StyleBrush.Pressed);
                        ds.BackImage = rs.GlyphSet.GetColored(StyleGlyph.SmallArrowUp, cs[StyleColor.DropDownArrowPressed], ds.RightToLeft);
                    }
                    else if (te.IsHot)
                    {
                        ds.BorderBrush = rs.ColorSet.GetBrush(StyleColor.BoxHotBorder);
                        ds.BackBrushProvider = rs.BrushSet.GetBrushProvider(StyleBrush.Hot);
                        ds.BackImage = rs.GlyphSet.GetColored(StyleGlyph.SmallArrowUp, cs[StyleColor.DropDownArrowHot], ds.RightToLeft);
                    }
                    else // IsNormal
                    {
                        ds.BorderBrush = rs.ColorSet.GetBrush(StyleColor.BoxBorder);
                        ds.BackImage = rs.GlyphSet.GetColored(StyleGlyph.SmallArrowUp, cs[StyleColor.DropDownArrow], ds.RightToLeft); ;
                    }
                    return true;

                case "DownScrollButton":
                    ds.Border = Util.ThickScale(1, 1, 0, 0);
                    if (!te.IsEnabled)
                    {
                        ds.BorderBrush = rs.ColorSet.GetBrush(StyleColor.BoxDisabledBorder);
                        ds.BackImage = rs.GlyphSet.GetColored(StyleGlyph.SmallArrowDown, cs[StyleColor.DropDownArrowDisabled], ds.RightToLeft);
                    }
                    else if (te.IsPressed)
                    {
                        ds.BorderBrush = cs.GetBrush(StyleColor.BoxHotBorder);
                        ds.BackBrushProvider = rs.BrushSet.GetBrushProvider(StyleBrush.Pressed);
                        ds.BackImage = rs.GlyphSet.GetColored(StyleGlyph.SmallArrowDown, cs[StyleColor.DropDownArrowPressed], ds.RightToLeft);
                    }
                    else if (te.IsHot)
                    {
                        ds.BorderBrush = rs.ColorSet.GetBrush(StyleColor.BoxHotBorder);
                        ds.BackBrushProvider = rs.BrushSet.GetBrushProvider(StyleBrush.Hot);
                        ds.BackImage = rs.GlyphSet.GetColored(StyleGlyph.SmallArrowDown, cs[StyleColor.DropDownArrowHot], ds.RightToLeft);
                    }
                    else // IsNormal
                    {
                        ds.BorderBrush = rs.ColorSet.GetBrush(StyleColor.BoxBorder);
                        ds.BackImage = rs.GlyphSet.GetColored(StyleGlyph.SmallArrowDown, cs[StyleColor.DropDownArrow], ds.RightToLeft); ;
                    }
                    return true;

                // The drop-down button has no pressed branch: an enabled button gets the hot look
                // while hot and the normal look otherwise.
                case "DropDownButton":
                    ds.Border = Util.ThickScale(1, 1, 0, 0);
                    if (!te.IsEnabled)
                    {
                        ds.BorderBrush = rs.ColorSet.GetBrush(StyleColor.BoxDisabledBorder);
                        ds.BackImage = rs.GlyphSet.GetColored(StyleGlyph.CustomizeQatArrow, cs[StyleColor.DropDownArrowDisabled], ds.RightToLeft);
                    }
                    else if (te.IsHot)
                    {
                        ds.BorderBrush = rs.ColorSet.GetBrush(StyleColor.BoxHotBorder);
                        ds.BackBrushProvider = rs.BrushSet.GetBrushProvider(StyleBrush.Hot);
                        ds.BackImage = rs.GlyphSet.GetColored(StyleGlyph.CustomizeQatArrow, cs[StyleColor.DropDownArrowHot], ds.RightToLeft);
                    }
                    else // IsNormal
                    {
                        ds.BorderBrush = rs.ColorSet.GetBrush(StyleColor.BoxBorder);
                        ds.BackImage = rs.GlyphSet.GetColored(StyleGlyph.CustomizeQatArrow, cs[StyleColor.DropDownArrow], ds.RightToLeft);
                    }
                    return true;

                // On the top bar (outside the chevron) the form button brushes are used, elsewhere
                // the ribbon ones; with neither dropped down nor hot, the background is left
                // unchanged.
                case "LargeButton":
                case "MediumButton":
                case "SmallButton":
                case "VerticalButton":
                    if (IsHostedInTopBar && !IsHostedInShevron)
                    {
                        if (IsDroppedDown)
                        {
                            ds.BackBrushProvider = rs.BrushSet.GetBrushProvider(StyleBrush.FormPressedButton);
                        }
                        else if (IsHot) // IsHot includes IsPressed.
                        {
                            ds.BackBrushProvider = rs.BrushSet.GetBrushProvider(StyleBrush.FormHotButton);
                        }
                    }
                    else
                    {
                        if (IsDroppedDown)
                        {
                            ds.BackBrushProvider = rs.BrushSet.GetBrushProvider(StyleBrush.Pressed);
                        }
                        else if (IsHot) // IsHot includes IsPressed.
                        {
                            ds.BackBrushProvider = rs.BrushSet.GetBrushProvider(StyleBrush.Hot);
                        }
                    }
                    return true;

                case "ToolBarButton":
                    if (IsDroppedDown)
                    {
                        ds.BackBrushProvider = rs.BrushSet.GetBrushProvider(StyleBrush.ToolBarPressed);
                    }
                    else if (IsHot) // IsHot includes IsPressed.
                    {
                        ds.BackBrushProvider = rs.BrushSet.GetBrushProvider(StyleBrush.ToolBarHot);
                    }
                    return true;

                case "MenuItem":
                    if (IsDroppedDown)
                    {
                        ds.BackBrushProvider = rs.BrushSet.GetBrushProvider(StyleBrush.DropDownPressedItem);
                    }
                    else if (IsHot)
                    {
                        ds.BackBrushProvider = rs.BrushSet.GetBrushProvider(StyleBrush.DropDownHotItem);
                    }

                    return true;

                case "SubmenuArrowElement":
                    // c is declared here and reused by the arrow cases below; the switch sections
                    // share one scope, and each case assigns c before reading it.
                    StyleColor c;
                    if (!IsEnabled) c = StyleColor.DisabledSubmenuArrow;
                    else if (IsDroppedDown) c = StyleColor.PressedSubmenuArrow;
                    else if (IsHot) c = StyleColor.HotSubmenuArrow;
                    else c = StyleColor.SubmenuArrow;

                    ds.BackImage = rs.GlyphSet.GetColored(StyleGlyph.SubmenuArrow, rs.ColorSet[c], ds.RightToLeft);
                    return true;

                case "StatusButton":
                    if (IsDroppedDown)
                    {
                        ds.BackBrushProvider = rs.BrushSet.GetBrushProvider(StyleBrush.StatusBarPressedItem);
                    }
                    else if (IsHot) // IsHot includes IsPressed.
                    {
                        ds.BackBrushProvider = rs.BrushSet.GetBrushProvider(StyleBrush.StatusBarHotItem);
                    }
                    return true;

                // BoldText, LabelText, NormalText and the other text cases choose a default color
                // by state, then let UpdatingItemStyle handlers change it before it is stored on
                // the style.
                case "BoldText":
                    if (!IsEnabled) e.ForeColor = cs[StyleColor.DropDownDisabledText];
                    else if (IsDroppedDown) e.ForeColor = cs[StyleColor.DropDownPressedText];
                    else if (IsHot) e.ForeColor = cs[StyleColor.DropDownHotText];
                    else e.ForeColor = cs[StyleColor.MenuBoldText];
                    RibbonItem.RibbonControl.RaiseUpdatingItemStyle(e);
                    ds.ForeColor = e.ForeColor;
                    return true;

                case "LabelText":
                case "DescriptionElement":
                    if (!IsEnabled) e.ForeColor = cs[StyleColor.DropDownDisabledText];
                    else if (IsDroppedDown) e.ForeColor = cs[StyleColor.DropDownPressedText];
                    else if (IsHot) e.ForeColor = cs[StyleColor.DropDownHotText];
                    else e.ForeColor = cs[StyleColor.DropDownText];
                    RibbonItem.RibbonControl.RaiseUpdatingItemStyle(e);
                    ds.ForeColor = e.ForeColor;
                    return true;

                case "CenteredText":
                case "NormalText":
                    if (!IsEnabled) e.ForeColor = cs[StyleColor.DisabledText];
                    else if (IsDroppedDown) e.ForeColor = cs[StyleColor.PressedText];
                    else if (IsHot) e.ForeColor = cs[StyleColor.HotText];
                    else e.ForeColor = cs[StyleColor.Text];
                    RibbonItem.RibbonControl.RaiseUpdatingItemStyle(e);
                    ds.ForeColor = e.ForeColor;
                    return true;

                case "ConfigText":
                    if (IsHostedInTopBar)
                    {
                        e.ForeColor = cs[IsEnabled ? StyleColor.FormActiveTitleText : StyleColor.FormPressedTitleText];
                    }
                    else if (!IsEnabled) e.ForeColor = cs[StyleColor.ToolBarDisabledText];
                    else if (IsDroppedDown) e.ForeColor = cs[StyleColor.ToolBarPressedText];
                    else if (IsHot) e.ForeColor = cs[StyleColor.ToolBarHotText];
                    else e.ForeColor = cs[StyleColor.ToolBarText];
                    RibbonItem.RibbonControl.RaiseUpdatingItemStyle(e);
                    ds.ForeColor = e.ForeColor;
                    return true;

                case "QatText":
                    if (IsHostedInShevron)
                    {
                        if (!IsEnabled) e.ForeColor = cs[StyleColor.DropDownDisabledText];
                        else if (IsDroppedDown) e.ForeColor = cs[StyleColor.PressedText];
                        else if (IsHot) e.ForeColor = cs[StyleColor.HotText];
                        else e.ForeColor = cs[StyleColor.DropDownText];
                    }
                    else if (IsHostedInTopBar)
                    {
                        e.ForeColor = cs[IsEnabled ? StyleColor.FormActiveTitleText : StyleColor.FormPressedTitleText];
                    }
                    else if (!IsEnabled) e.ForeColor = cs[StyleColor.FormItemDisabledText];
                    else if (IsDroppedDown) e.ForeColor = cs[StyleColor.PressedText];
                    else if (IsHot) e.ForeColor = cs[StyleColor.HotText];
                    else e.ForeColor = cs[StyleColor.FormItemText];

                    RibbonItem.RibbonControl.RaiseUpdatingItemStyle(e);
                    ds.ForeColor = e.ForeColor;
                    return true;

                case "OuterText":
                case "OuterTextWithHotKey":
                    if (!IsEnabled) e.ForeColor = cs[StyleColor.StatusBarDisabledText];
                    else if (IsDroppedDown) e.ForeColor = cs[StyleColor.StatusBarPressedText];
                    else if (IsHot) e.ForeColor = cs[StyleColor.StatusBarHotText];
                    else e.ForeColor = cs[StyleColor.StatusBarText];
                    RibbonItem.RibbonControl.RaiseUpdatingItemStyle(e);
                    ds.ForeColor = e.ForeColor;
                    return true;

                // Disabled is checked only in the last branch, so a disabled gallery that is
                // dropped down or hot still gets the pressed or hot arrow color.
                case "DropDownArrow":
                    // Image should not be SLICED incorrectly!

                    if (IsHostedInShevron)
                    {
                        c = ((IsEnabled) ? StyleColor.ShevronArrow : StyleColor.ShevronArrowDisabled);
                    }
                    else if (IsHostedInTopBar)
                    {
                        c = ((IsEnabled) ? StyleColor.FormDropDownArrow : StyleColor.FormDropDownArrowDisabled);
                    }
                    else if (IsDroppedDown) c = StyleColor.DropDownArrowPressed;
                    else if (IsHot) c = StyleColor.DropDownArrowHot;
                    else c = ((IsEnabled) ? StyleColor.DropDownArrow : StyleColor.DropDownArrowDisabled);

                    ds.BackImage = rs.GlyphSet.GetColored(StyleGlyph.SmallArrowDown, cs[c]);
                    return true;

                case "ToolBarArrow":
                    // Image should not be SLICED incorrectly!
                    if (IsHostedInTopBar)
                    {
                        c = IsEnabled ? StyleColor.FormTitleGlyph : StyleColor.FormPressedTitleText;
                        ds.BackImage = rs.GlyphSet.GetColored(StyleGlyph.SmallArrowDown, cs[c]);
                    }
                    else
                    {
                        if (IsDroppedDown) c = StyleColor.ToolBarArrowPressed;
                        else if (IsHot) c = StyleColor.ToolBarArrowHot;
                        else c = ((IsEnabled) ? StyleColor.ToolBarArrow : StyleColor.ToolBarArrowDisabled);
                        ds.BackImage = rs.GlyphSet.GetColored(StyleGlyph.SmallArrowDown, cs[c]);
                    }
                    return true;

                case "OuterDropDownArrow":
                    // Image should not be SLICED incorrectly!
                    if (!IsEnabled) c = StyleColor.StatusDropDownArrowDisabled;
                    else if (IsDroppedDown) c = StyleColor.StatusDropDownArrowPressed;
                    else if (IsHot) c = StyleColor.StatusDropDownArrowHot;
                    else c = StyleColor.StatusDropDownArrow;

                    ds.BackImage = rs.GlyphSet.GetColored(StyleGlyph.SmallArrowDown, cs[c]);
                    return true;
            }
            // Unhandled style names are left for the caller to process.
            return false;
        }
        /// <summary>
        /// QAT icons turn monochrome on dark themes. Elsewhere, the palette color for pal tints the
        /// icon only when its alpha is non-zero, and the icon turns monochrome when it matches the
        /// control color. The normal icon set is reloaded when one exists.
        /// </summary>
        private void UpdateImages(RibbonStyle rs, StyleImagePalette pal = StyleImagePalette.RibbonItem)
        {
            if (IsHostedInQAT)
            {
                _iconElement.ShowAsMonochrome = ShowAsMonochrome.OnDarkTheme;
            }
            else
            {
                Color c = Color.Transparent;
                if (rs != null)
                {
                    c = rs.GetPaletteColor(pal);
                }

                // only override when explicit alpha
                if (c.A != 0)
                    _iconElement.Style.ForeColor = c;
                _iconElement.ShowAsMonochrome = ShowAsMonochrome.OnMatchedControlColor;
            }
            // With no icon set, the visual states and icon visibility are left as they were.
            IconSet iconSet = GetIconSet();
            if (iconSet != null)
            {
                _iconElement.AddVisualStateGroup(IconVisualState.Normal, iconSet);
                UpdateIconElement();
            }
            _iconElement.AllowImageScaling = AllowImageScaling;
        }

        /// <summary>
        /// Restyles the items, groups and zoom item, then sets up a layout mode for the host. Hosts
        /// are checked in this order: More panel of the simplified view, ribbon group, top or
        /// bottom bar, tool or config bar, application submenu, menu, QAT, status bar. Any host
        /// that needs a different element tree rebuilds it first.
        /// </summary>
        internal override void ApplyStyleSet(XStyleSet xss)
        {
            RibbonStyle rs = xss.RibbonStyle;

            // The gallery style is cloned before ChildSpacing is changed, so the shared style from
            // the set keeps its own spacing.
            _galleryPanel.Style = xss[XGalleryStyles.Gallery].Clone();
            _galleryPanel.Style.ChildSpacing = Util.SizeScale(_itemSpacing);
            _galleryPanel.Orientation = Orientation.Horizontal;
            // Reset arrow image so it doesn't come stretched-out.
            _arrowElement.Image = null;

            // Each hosted item restyles itself with the same style set.
            foreach (Element te in GalleryPanelItems)
            {
                if (te is XRibbonElement xe)
                {
                    xe.ApplyStyleSet(xss);
                }
            }

            foreach (var group in _galleryPanel.Groups)
            {
                group.ApplyStyleSet(xss);
            }

            if (ZoomForm.InnerItem != null)
            {
                ZoomForm.InnerItem.ApplyStyleSet(xss);
            }

            // In the More panel the gallery behaves as a small menu item: menu-item tree,
            // drop-down palette, small icon, and a height of one small item plus this element's
            // padding and margins.
            if (IsHostedInMoreSimplifiedPanel)
            {
                Style = xss[XCommonStyles.MoreSpreadContents];
                _text2Element.Visible = false;
                if (!IsMenuItem)
                {
                    SetupMenuItemMode();
                }
                UpdateImages(rs, StyleImagePalette.DropDown);
                SwitchToSmallImage();

                DropDownButton.Style = xss[XMenuStyles.MenuItem];
                _dockPanel.Style = xss[XCommonStyles.SpreadContents];
                Height = rs.ConstSet[StyleConst.SmallItemHeight];
                Height += Style.Padding.Height + Style.Margins.Height;
                ImageCell.Style = xss[XMenuStyles.MenuImageCell];
                int scaledImgSize = Util.Scale(RibbonConst.Ribbon_SmallImageSize.Width);
                ImageCell.Size = ImageCell.Style.Inflate(scaledImgSize, scaledImgSize);
                _iconElement.Style = xss[FlipImageRtl ? XMenuStyles.SmallImageFlip : XMenuStyles.SmallImage];
                _iconElement.Size = _iconElement.Style.Inflate(scaledImgSize, scaledImgSize);
                _textCell.Style = xss[XMenuStyles.MenuLabelCell];
                _textElement.Style = xss[XMenuStyles.LabelText];
                _textElement.Height = _textElement.Style.InflateHeight(xss.TextFontHeight);
                _arrowCell.Style = xss[XMenuStyles.SubmenuArrowCell];
                _arrowElement.Style = xss[XMenuStyles.SubmenuArrowElement];
                _arrowElement.Size = rs.GlyphSet.GetSize(StyleGlyph.SubmenuArrow);
            }
            else if (IsHostedInGroup)
            {
                // In a ribbon group, group sizing picks the form and sizes. The arrow then takes
                // its height from whichever text line sits beside it in the bottom cell.
                if (IsMenuItem)
                {
                    SetupDefultMode();
                }
                UpdateImages(rs, StyleImagePalette.RibbonItem);

                _bottomCell.Style = xss[XElementStyles.Text2ArrowCell];
                _arrowElement.Style = xss[XCommonStyles.DropDownArrow];
                _arrowElement.Width = _arrowElement.Style.InflateWidth(rs.GlyphSet.GetSize(StyleGlyph.SmallArrowDown).Width);
                UpdateGroupSizing(GroupSizing, xss);
                if (_text2Element.Visible)
                {
                    _arrowElement.Height = _text2Element.Height;
                }
                else
                {
                    _arrowElement.Height = _textElement.Height;
                }
            }
            else
            {
                // Every host below uses the collapsed button look with a single text line.
                Style = xss[XCommonStyles.SpreadContents];
                _text2Element.Visible = false;
                // Outer bars use the toolbar button, text and arrow styles; inner top or bottom
                // bars use the QAT text and image styles.
                if (IsHostedInTopBottomBar)
                {
                    if (IsMenuItem)
                    {
                        SetupDefultMode();
                    }
                    UpdateImages(rs, StyleImagePalette.FormItem);
                    Height = rs.ConstSet[StyleConst.QatItemHeight];
                    if (IsHostedInOuterBar)
                    {
                        _textElement.Style = xss[XCommonStyles.ConfigText];
                        DropDownButton.Style = xss[XElementStyles.ToolBarButton];
                        _arrowElement.Style = xss[XCommonStyles.ToolBarArrow];
                        _iconElement.Style = xss[FlipImageRtl ? XCommonStyles.ConfigImageFlip : XCommonStyles.ConfigImage];
                    }
                    else
                    {
                        _textElement.Style = xss[XQatStyles.QatText];
                        DropDownButton.Style = xss[XElementStyles.SmallButton];
                        _arrowElement.Style = xss[XCommonStyles.DropDownArrow];
                        _iconElement.Style = xss[FlipImageRtl ? XQatStyles.QatImageFlip : XQatStyles.QatImage];
                    }
                    _bottomCell.Style = xss[XElementStyles.Text2ArrowCell];
                    _textElement.Height = _textElement.Style.InflateHeight(xss.TextFontHeight);

                    _arrowElement.Width = _arrowElement.Style.InflateWidth(rs.GlyphSet.GetSize(StyleGlyph.SmallArrowDown).Width);
                    _arrowElement.Height = _textElement.Height;
                    SwitchToSmallImage();
                }
                else if (IsHostedInToolConfigBar)
                {
                    // Config bars use form-item colors and toolbar styles; the tool bar uses
                    // ribbon-item colors and the small button.
                    if (IsMenuItem)
                    {
                        SetupDefultMode();
                    }
                    if (IsHostedInConfigBar)
                    {
                        UpdateImages(rs, StyleImagePalette.FormItem);
                        _textElement.Style = xss[XCommonStyles.ConfigText];
                        DropDownButton.Style = xss[XElementStyles.ToolBarButton];
                        _arrowElement.Style = xss[XCommonStyles.ToolBarArrow];
                    }
                    else
                    {
                        UpdateImages(rs, StyleImagePalette.RibbonItem);
                        _textElement.Style = xss[XCommonStyles.NormalText];
                        DropDownButton.Style = xss[XElementStyles.SmallButton];
                        _arrowElement.Style = xss[XCommonStyles.DropDownArrow];
                    }
                    Height = rs.ConstSet[StyleConst.SmallItemHeight];
                    _iconElement.Style = xss[FlipImageRtl ? XCommonStyles.ButtonImageFlip : XCommonStyles.ButtonImage];
                    _bottomCell.Style = xss[XElementStyles.Text2ArrowCell];
                    _textElement.Height = _textElement.Style.InflateHeight(xss.TextFontHeight);
                    _arrowElement.Width = _arrowElement.Style.InflateWidth(rs.GlyphSet.GetSize(StyleGlyph.SmallArrowDown).Width);
                    _arrowElement.Height = _textElement.Height;
                    SwitchToSmallImage();
                }
                else if (IsHostedInAppSubMenu)
                {
                    // Application submenu items show a large icon, a bold title and an optional
                    // description. Without a description, the title cell fills the dock panel;
                    // with one, it docks to the bottom.
                    if (!IsAppSubMenuItem)
                    {
                        SetupAppSubMenuItemMode();
                    }
                    UpdateImages(rs, StyleImagePalette.DropDown);
                    _iconElement.SetFlags(ElementFlags.Hot, true, false);
                    _iconElement.SetFlags(ElementFlags.Pressed, true, false);

                    if (Description != _lastDescription)
                    {
                        _descriptionElement.Children.Clear();
                        _descriptionElement.AddText(Description);
                        _lastDescription = Description;
                    }

                    _dockPanel.SetDock(_textCell, string.IsNullOrEmpty(Description) ? DockStyle.Fill : DockStyle.Bottom);
                    DropDownButton.Style = xss[XMenuStyles.MenuItem];
                    ILargeDropDownItems largeItemParent = (RibbonItem.Owner as ILargeDropDownItems);
                    // Wrapping is allowed only when the owner lists large drop-down items narrower
                    // than 100. Otherwise, inside a column panel the button is stretched to the
                    // parent's width.
                    bool allowWrap = largeItemParent != null && largeItemParent.LargeItemDropDownWidth < 100;
                    if ((Parent is ColumnPanel) && !allowWrap)
                    {
                        DropDownButton.Width = Parent.Width;
                    }
                    _dockPanel.Style = xss[XCommonStyles.SpreadContents];
                    ImageCell.Style = xss[XMenuStyles.MenuImageCell];
                    int scaledImgSize = Util.Scale(RibbonConst.Ribbon_LargeImageSize.Width);
                    ImageCell.Size = ImageCell.Style.Inflate(scaledImgSize, scaledImgSize);
                    _iconElement.Style = xss[FlipImageRtl ? XMenuStyles.LargeImageFlip : XMenuStyles.LargeImage];
                    _iconElement.Size = _iconElement.Style.Inflate(scaledImgSize, scaledImgSize);
                    _textCell.Style = xss[XMenuStyles.LargeLabelCell];
                    _textElement.Style = xss[XMenuStyles.BoldText];
                    _textElement.Height = _textElement.Style.InflateHeight(xss.MenuBoldFontHeight);
                    _descriptionCell.Style = xss[XMenuStyles.DescriptionCell];
                    _descriptionElement.Style = xss[XMenuStyles.DescriptionElement];
                    _arrowCell.Style = xss[XMenuStyles.SubmenuArrowCell];
                    _arrowElement.Style = xss[XMenuStyles.SubmenuArrowElement];
                    _arrowElement.Size = rs.GlyphSet.GetSize(StyleGlyph.SubmenuArrow);
                    SwitchToLargeImage();
                }
                else if (IsHostedInMenu)
                {
                    // Plain menus use the menu-item tree with the small icon in a fixed image cell
                    // and a submenu arrow on the right.
                    if (!IsMenuItem)
                    {
                        SetupMenuItemMode();
                    }
                    UpdateImages(rs, StyleImagePalette.DropDown);
                    SwitchToSmallImage();
                    DropDownButton.Style = xss[XMenuStyles.MenuItem];
                    _dockPanel.Style = xss[XCommonStyles.SpreadContents];
                    ImageCell.Style = xss[XMenuStyles.MenuImageCell];
                    int scaledImgSize = Util.Scale(RibbonConst.Ribbon_SmallImageSize.Width);
                    ImageCell.Size = ImageCell.Style.Inflate(scaledImgSize, scaledImgSize);
                    _iconElement.Style = xss[FlipImageRtl ? XMenuStyles.SmallImageFlip : XMenuStyles.SmallImage];
                    _iconElement.Size = _iconElement.Style.Inflate(scaledImgSize, scaledImgSize);
                    _textCell.Style = xss[XMenuStyles.MenuLabelCell];
                    _textElement.Style = xss[XMenuStyles.LabelText];
                    _textElement.Height = _textElement.Style.InflateHeight(xss.TextFontHeight);
                    _arrowCell.Style = xss[XMenuStyles.SubmenuArrowCell];
                    _arrowElement.Style = xss[XMenuStyles.SubmenuArrowElement];
                    _arrowElement.Size = rs.GlyphSet.GetSize(StyleGlyph.SubmenuArrow);
                }
                else if (IsHostedInQAT)
                {
                    // In the QAT the label appears only when there is no image, and the tooltip
                    // carries the label whenever no other tooltip was set.
                    if (IsMenuItem)
                    {
                        SetupDefultMode();
                    }
                    UpdateImages(rs, StyleImagePalette.FormItem);
                    Height = rs.ConstSet[StyleConst.QatItemHeight];

                    DropDownButton.Style = xss[XElementStyles.SmallButton];

                    _iconElement.Style = xss[FlipImageRtl ? XQatStyles.QatImageFlip : XQatStyles.QatImage];

                    _bottomCell.Style = xss[XElementStyles.Text2ArrowCell];
                    SwitchToSmallImage();

                    _textElement.Style = xss[XQatStyles.QatText];

                    _textElement.Height = _textElement.Style.InflateHeight(xss.TextFontHeight);
                    // An image-only QAT button keeps its label reachable through the tooltip set
                    // just below.
                    _textElement.Visible = !HasImage;

                    _arrowElement.Style = xss[XCommonStyles.DropDownArrow];
                    _arrowElement.Width = _arrowElement.Style.InflateWidth(rs.GlyphSet.GetSize(StyleGlyph.SmallArrowDown).Width);
                    _arrowElement.Height = _textElement.Height;

                    if (LabelInToolTip || ToolTip.Length == 0)
                    {
                        ToolTip = Util.RemoveHotKeyPrefix(Text);
                        LabelInToolTip = true;
                    }
                }
                else if (IsHostedInStatusBar)
                {
                    // Status bar items use the status bar palette and height. The text style
                    // depends on the status bar's AltMode, presumably to show hot keys.
                    if (!IsStatusBarItem)
                    {
                        SetupStatusBarItemMode();
                    }
                    UpdateImages(rs, StyleImagePalette.StatusBar);
                    Height = rs.ConstSet[StyleConst.StatusBarHeight];
                    DropDownButton.Style = xss[XStatusBarStyles.StatusButton];

                    _iconElement.Style = xss[FlipImageRtl ? XCommonStyles.ButtonImageFlip : XCommonStyles.ButtonImage];

                    _textCell.Style = xss[XCommonStyles.SpreadContents];
                    _bottomCell.Style = xss[XCommonStyles.SpreadContents];

                    if (RibbonItem.RibbonControl is C1StatusBar bar && bar.AltMode)
                    {
                        _textElement.Style = xss[XCommonStyles.OuterTextWithHotKey];
                    }
                    else
                    {
                        _textElement.Style = xss[XCommonStyles.OuterText];
                    }                   

                    _textElement.Height = _textElement.Style.InflateHeight(xss.TextFontHeight);

                    _arrowElement.Style = xss[XCommonStyles.OuterDropDownArrow];
                    _arrowElement.Width = _arrowElement.Style.InflateWidth(rs.GlyphSet.GetSize(StyleGlyph.SmallArrowDown).Width);
                    _arrowElement.Height = _textElement.Height;

                    SwitchToSmallImage();
                }
            }
        }

        /// <summary>
        /// Only the expanded strip reacts to a hot change here, and only when the Hot flag actually
        /// flipped.
        /// </summary>
        protected override void OnStateChanged(ElementFlags oldFlags)
        {
            base.OnStateChanged(oldFlags);
            if (IsExpanded && IsHot != ((oldFlags & ElementFlags.Hot) == ElementFlags.Hot))
            {
                OnHotChanged();
            }
        }

        internal override void OnDroppingDown()
        {
            // in popup, width determined by popup, not content

            if (ItemsPanel != null)
            {
                // Recorded so OnCloseUp can restore the control width after the popup has resized
                // it.
                _collapsedItemsPanelWidth = ItemsPanel.Control.Width;
            }

            base.OnDroppingDown();
            // The panel is rebuilt before the popup shows, and the pane's filter is updated to
            // match.
            _galleryPanel.UpdateLayout();
            _pane.UpdateFilter();
        }

        /// <summary>
        /// Restores the hosted control's width, clears the strip's hot state, and rebuilds the
        /// panel. Once closed, LayoutChildren hides group headers again because they are shown only
        /// while dropped down.
        /// </summary>
        internal override void OnCloseUp()
        {
            if (ItemsPanel != null && _collapsedItemsPanelWidth != -1)
            {
                ItemsPanel.Control.Width = _collapsedItemsPanelWidth;
            }

            if (IsExpanded)
            {
                OnHotChanged();
            }

            base.OnCloseUp();
            UpdateStayMoment();
            _galleryPanel.UpdateLayout();
        }

        /// <summary>
        /// Runs only for an expanded gallery. A click on something other than an item, or on the
        /// item selected before the popup opened, puts back the saved strip scroll position; other
        /// clicks are left to the base.
        /// </summary>
        internal override void OnPostChanges(Element clickedElement)
        {
            XRibbonGalleryItem item = clickedElement as XRibbonGalleryItem;

            if (IsExpanded)
            {
                if (item == null || item == _savedSelectedItem)
                {
                    // Don't change the scroll position if the item the user clicked was already
                    // selected before the popup was shown.
                    _scrollPanel.SmoothScrolling = false;
                    _scrollPanel.ScrollPosition = _savedScrollPosition;
                    _scrollPanel.SmoothScrolling = true;
                    UpdateScrollButtons();
                }
            }
            
            base.OnPostChanges(clickedElement);
        }

        /// <summary>
        /// Cancelling the popup returns the strip to the position it had before opening.
        /// </summary>
        internal override void OnCancelChanges()
        {
            if (IsExpanded)
            {
                _scrollPanel.SmoothScrolling = false;
                _scrollPanel.ScrollPosition = _savedScrollPosition;
                _scrollPanel.SmoothScrolling = true;
                UpdateScrollButtons();
            }

            base.OnCancelChanges();
        }
        #endregion
        #region Element overrides

        /// <summary>
        /// Expanded: the first Layout after a FirstLayout request lays out once, regroups the
        /// items, lays out again with the new children, then scrolls to the selection. Collapsed:
        /// any pending text wrap is applied before the base layout.
        /// </summary>
        public override void Layout(Graphics g)
        {
            if (IsExpanded)
            {
                base.Layout(g);
                if (FirstLayout)
                {
                    FirstLayout = false;
                    UpdateLayout();
                    base.Layout(g);
                    // Ensure selected visible regardless of scrollbar position.
                    ScrollToSelectedItem();
                    return;
                }
            }
            else
            {
                // Recognize this flag in Layout because we don't have the RenderBounds necessary for Render to work.
                // This wil be done during Layout as long as the parent Style sets HorizontalContentAlignment=Near (normal).
                if (NeedWrapText)
                {
                    NeedWrapText = false;
                    Util.WrapText(g, _text, _textElement, _text2Element);
                }

                // Only application submenu items have a description paragraph to check after
                // layout.
                if( !IsAppSubMenuItem )
                {
                    base.Layout(g);
                    return;
                }
                // we need to invalidate descriptionElement if the size has changed so we render
                // the text correctly
                int w = _descriptionElement.Width;
                base.Layout(g);
                if (w != 0 && w != _descriptionElement.Width)
                {
                    _descriptionElement.SetDirty();
                }
                return;
            }
        }
        /// <summary>
        /// A wrap still pending at render time is applied here as well, before drawing.
        /// </summary>
        public override void Render(Graphics g, Rectangle r)
        {
            if (!IsExpanded)
            {
                // Recognize this flag in Layout because we don't have the RenderBounds necessary for Render to work.
                // This wil be done during Layout as long as the parent Style sets HorizontalContentAlignment=Near (normal).
                if (NeedWrapText)
                {
                    NeedWrapText = false;
                    Util.WrapText(g, _text, _textElement, _text2Element);
                }
            }
            base.Render(g, r);
        }
        #endregion

        /// <summary>
        /// Returns the label's bounds only for a collapsed gallery with a visible first text line,
        /// otherwise Rectangle.Empty.
        /// </summary>
        internal override Rectangle GetTextRect(XView xView)
        {
            Rectangle r = Rectangle.Empty;

            if (!IsExpanded)
            {
                if (_textElement.Visible)
                {
                    r = xView.GetBounds(_textElement);
                }
            }

            return r;
        }

        /// <summary>
        /// The drop-down spot is the arrow in the collapsed form; the expanded strip has none.
        /// </summary>
        internal override Element GetDropDownSpot()
        {
            if (!IsExpanded)
                return _arrowElement;

            return null;
        }
        #region Object Model styles

        /// <summary>
        /// In menu-item mode the image cell mirrors the hot and pressed states so it can be styled
        /// with the row.
        /// </summary>
        protected override void ProcessHotChanged()
        {
            if (IsMenuItem)
            {
                ImageCell.IsHot = IsHot;
            }
        }

        protected override void ProcessPressedChanged()
        {
            if (IsMenuItem)
            {
                ImageCell.IsPressed = IsPressed;
            }
        }

        /// <summary>
        /// Rebuilds the panel's children from its Items; safe to call before Initialize because of
        /// the null-conditional call.
        /// </summary>
        internal void UpdateLayout()
        {
            _galleryPanel?.UpdateLayout();
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Computes the strip's scroll range. It needs a host control for a Graphics, and without
        /// one nothing changes. The strip's width is set first, except while dropped down, when the
        /// popup owns the panel's width.
        /// </summary>
        private void AdjustScrollBar()
        {
            Control control = HostControl;
            if (control != null)
            {
                if (!IsDroppedDown)
                {
                    AdjustItemSize();
                }

                // The panel is laid out with a temporary Graphics so its height reflects the
                // current width and items.
                using (Graphics g = control.CreateGraphics())
                {
                    _galleryPanel.Layout(g);
                }
                _scrollBar.Minimum = 0;
                int scaledItemSpacing = Util.Scale(_itemSpacing.Height);
                int scaledItemSize = Util.Scale(_itemSize.Height);
                int itemsHeight = 0;
                if(ItemsPanel != null)
                {
                    // With a hosted control, the range is simply how much taller the control is
                    // than the strip's scroll panel.
                    itemsHeight = ItemsPanel.Control.Height - _scrollPanel.Height;
                }
                else
                {
                    // Panel height is rounded down to whole rows, and the scroll panel's height is
                    // subtracted. For example, height 130, item height 40 and spacing 5 give (135
                    // / 45) * 45 - 5 = 130; with a 60-pixel scroll panel the maximum is 70.
                    itemsHeight = (_galleryPanel.Height + scaledItemSpacing)
                   / (scaledItemSize + scaledItemSpacing)
                   * (scaledItemSize + scaledItemSpacing)
                   - scaledItemSpacing
                   - _scrollPanel.Height;
                }

                _scrollBar.Maximum = itemsHeight;
                // One line click moves by one row, item height plus spacing.
                _scrollBar.SmallChange = scaledItemSize + scaledItemSpacing;
            }
        }

        /// <summary>
        /// Sets the width of the strip's scroll panel and gallery panel, and gives every gallery
        /// item the scaled item size.
        /// </summary>
        internal void AdjustItemSize()
        {
            int width;

            if(ItemsPanel != null)
            {
                width = ItemsPanel.Control.Width;
            }
            else
            {
                foreach (Element te in GalleryPanelItems)
                {
                    if (te is XRibbonGalleryItem item)
                    {
                        item.Size = Util.SizeScale(_itemSize);
                    }
                }
                // For example, 3 visible items of width 40 with spacing 2 give 3 * 40 + 2 * 2 =
                // 124 pixels.
                width = _visibleItems;
                width = Util.Scale(_itemSize.Width) * width
                   + Util.Scale(_itemSpacing.Width) * (width - 1);
            }            

            _scrollPanel.Width = width;            
            _galleryPanel.Width = width;
        }

        private void _scrollBar_ValueChanged(object sender, EventArgs e)
        {
            // The scroll bar value runs from 0 upward, so the panel's Y position is its negation.
            _scrollPanel.ScrollPosition = new Point(0, -_scrollBar.Value);
            UpdateScrollButtons();
        }

        /// <summary>
        /// Up is enabled once the strip has scrolled away from the top; down is enabled until Y
        /// reaches -Maximum. With Maximum 70, Y = -70 disables the down button.
        /// </summary>
        private void UpdateScrollButtons()
        {
            int y = _scrollPanel.ScrollPosition.Y;
            _scrollBar.LineUpButton.Enabled = y < 0;
            _scrollBar.LineDownButton.Enabled = y > -_scrollBar.Maximum;
        }

        /// <summary>
        /// Only vertical layout splits the label over two lines; the split itself happens in Layout
        /// or Render through Util.WrapText.
        /// </summary>
        internal void RewrapText()
        {
            if (VerticalLayout)
            {
                NeedWrapText = true;
            }
        }

        /// <summary>
        /// A pending wrap is simply cancelled. Otherwise, in vertical layout, the whole label
        /// returns to the first line and the second line is emptied.
        /// </summary>
        internal void UnwrapText()
        {
            if (NeedWrapText)
            {
                NeedWrapText = false;
            }
            else if (VerticalLayout)
            {
                _textElement.Text = _text;
                _text2Element.Text = string.Empty;
            }
        }

        /// <summary>
        /// Detaches every part from the collapsed tree and clears the three mode flags. Each
        /// Setup...Mode method calls it first, so parts are never attached in two places.
        /// </summary>
        private void ClearOldLayout()
        {
            DropDownButton.Children.Clear();
            _bottomCell.Children.Clear();
            _textCell?.Children.Clear();
            _dockPanel?.Children.Clear();
            ImageCell?.Children.Clear();
            _textCell?.Children.Clear();
            _descriptionCell?.Children.Clear();
            _arrowCell?.Children.Clear();
            IsStatusBarItem = false;
            IsAppSubMenuItem = false;
            IsMenuItem = false;
        }

        /// <summary>
        /// Restores the plain button layout used in groups, bars and the QAT, then rebuilds the
        /// collapsed tree through SetExpanded(false).
        /// </summary>
        private void SetupDefultMode()
        {
            ClearOldLayout();
            _bottomCell.Children.Add(_text2Element);
            _bottomCell.Children.Add(_arrowElement);
            SetExpanded(false);
        }

        /// <summary>
        /// Status bar layout: icon, a text cell, and the bottom cell with second line and arrow, in
        /// a row. The icon starts hidden until UpdateImages finds an icon set.
        /// </summary>
        private void SetupStatusBarItemMode()
        {
            ClearOldLayout();
            _textCell = new RowPanel();
            DropDownButton.Children.Add(_iconElement);
            DropDownButton.Children.Add(_textCell);
            DropDownButton.Children.Add(_bottomCell);
            _textCell.Children.Add(_textElement);
            _bottomCell.Children.Add(_text2Element);
            _bottomCell.Children.Add(_arrowElement);

            _iconElement.Visible = false;
            IsStatusBarItem = true;
        }

        /// <summary>
        /// Application submenu layout: a dock panel with the large image cell on the left, the
        /// submenu arrow on the right, the title on top and the description filling the rest.
        /// </summary>
        private void SetupAppSubMenuItemMode()
        {
            ClearOldLayout();
            _dockPanel = new DockPanel();
            ImageCell = new RowPanel();
            _textCell = new RowPanel();
            _arrowCell = new RowPanel();
            _descriptionCell = new RowPanel();
            _descriptionElement = new ParagraphElement();
            DropDownButton.Children.Add(_dockPanel);
            ImageCell.Children.Add(_iconElement);
            _textCell.Children.Add(_textElement);
            _descriptionCell.Children.Add(_descriptionElement);
            _arrowCell.Children.Add(_arrowElement);
            _dockPanel.AddChild(ImageCell, DockStyle.Left);
            _dockPanel.AddChild(_arrowCell, DockStyle.Right);
            _dockPanel.AddChild(_textCell, DockStyle.Top);
            _dockPanel.AddChild(_descriptionCell, DockStyle.Fill);

            _iconElement.Visible = true;
            IsAppSubMenuItem = true;
        }

        /// <summary>
        /// Menu layout: a dock panel with the image cell on the left, the submenu arrow on the
        /// right and the label filling the middle.
        /// </summary>
        private void SetupMenuItemMode()
        {
            ClearOldLayout();
            _dockPanel = new DockPanel();
            ImageCell = new RowPanel();
            _textCell = new RowPanel();
            _arrowCell = new RowPanel();
            DropDownButton.Children.Add(_dockPanel);
            ImageCell.Children.Add(_iconElement);
            _textCell.Children.Add(_textElement);
            _arrowCell.Children.Add(_arrowElement);
            _dockPanel.AddChild(ImageCell, DockStyle.Left);
            _dockPanel.AddChild(_arrowCell, DockStyle.Right);
            _dockPanel.AddChild(_textCell, DockStyle.Fill);

            _iconElement.Visible = true;
            IsMenuItem = true;
        }

        #endregion

        #region Other Classes

        /// <summary>
        /// Scroll host for the expanded strip; mouse wheel events are declined so the strip moves
        /// only through its scroll bar buttons or code.
        /// </summary>
        private class NoWheelScrollablePanel : ScrollablePanel
        {
            internal NoWheelScrollablePanel()
                : base(new Style())
            {
            }

            public override bool OnMouseWheel(MouseEventArgs e)
            {
                // Disable mouse wheel scrolling.
                return false;
            }
        }

        #endregion

        /// <summary>
        /// Flow panel holding the gallery's items. Items is the flat item list, while Children is
        /// rebuilt by UpdateLayout with group headers inserted. LayoutChildren wraps the children
        /// into rows and applies the popup's group filter. It also serves as the accessible list
        /// element for the items.
        /// </summary>
        private class GalleryFlowPanel : FlowPanel, IRibbonAccessibleElement
        {
            private XRibbonGallery _owner;
            private ElementAccessibleObject _accObject;

            internal GalleryFlowPanel(XRibbonGallery owner)
            {
                _owner = owner;
                Items = new ElementList(this);
            }

            Element IRibbonAccessibleElement.Element
            {
                get { return this; }
            }

            /// <summary>
            /// The accessible object is created on first request and then reused.
            /// </summary>
            AccessibleObject IRibbonAccessibleElement.AccessibleObject
            {
                get
                {
                    if (_accObject == null)
                    {
                        _accObject = new ElementAccessibleObject(this);
                    }
                    return _accObject;
                }
            }

            AccessibleRole IRibbonAccessibleElement.Role
            {
                get { return AccessibleRole.List; }
            }

            string IRibbonAccessibleElement.Name
            {
                // Name and state come from the owning gallery, so the list is announced like the
                // gallery itself.
                get { return ((IRibbonAccessibleElement)_owner).Name; }
            }

            string IRibbonAccessibleElement.Value
            {
                get { return string.Empty; }
                set { }
            }

            AccessibleStates IRibbonAccessibleElement.State
            {
                get { return ((IRibbonAccessibleElement)_owner).State; }
            }

            /// <summary>
            /// The accessible children are enumerated from Children, the current laid-out set
            /// including group headers.
            /// </summary>
            ArrayList IRibbonAccessibleElement.Children
            {
                get
                {
                    ArrayList list = new ArrayList();
                    RibbonUtil.EnumAccItems(list, Children);
                    return list;
                }
            }

            string IRibbonAccessibleElement.DefaultAction
            {
                get { return string.Empty; }
            }

            void IRibbonAccessibleElement.DoDefaultAction()
            {
            }

            void IRibbonAccessibleElement.Focus()
            {
            }
            #region Public
            /// <summary>
            /// Gets all direct (i.e. non-nested) elements of the panel.
            /// </summary>
            public ElementList Items { get; }
            /// <summary>
            /// Gets all groups added to the panel.
            /// </summary>
            public IEnumerable<XRibbonGalleryGroup> Groups
            {
                // Headers exist only after UpdateLayout has built them into Children.
                get { return Children.OfType<XRibbonGalleryGroup>(); }
            }
            /// <summary>
            /// Updates the panel, in order to sync change in elements in <see cref="Items"/>.
            /// </summary>
            public void UpdateLayout()
            {
                // Children are rebuilt from Items on every call. A hosted ItemsPanel replaces the
                // item list entirely.
                Children.Clear();

                if (_owner.ItemsPanel != null)
                {
                    Children.Add(_owner.ItemsPanel.XRibbonElement);
                    return;
                }
                else
                {
                    var query = Items.Cast<XRibbonGalleryItem>();
                    // Items are cast to XRibbonGalleryItem, so Items must hold only that type;
                    // Cast throws otherwise. Only items whose RibbonItem is visible are grouped,
                    // by GroupName, in the order the names first appear.
                    var groups = query.Where(x => x.RibbonItem.Visible && !string.IsNullOrEmpty(x.GroupName)).GroupBy(x => x.GroupName);
                    // Ungrouped items come first, whatever their visibility, followed by each
                    // group header and that group's items.
                    foreach (var item in query.Where(x => string.IsNullOrEmpty(x.GroupName)))
                    {
                        Children.Add(item);
                    }
                    foreach (var group in groups)
                    {
                        XRibbonGalleryGroup gg = new XRibbonGalleryGroup(_owner.RibbonItem);
                        gg.Text = group.Key;
                        Children.Add(gg);
                        // The new header is styled only when the gallery belongs to a ribbon with
                        // a style set; otherwise it waits for the next ApplyStyleSet.
                        if (_owner.XRibbon != null)
                            gg.ApplyStyleSet(_owner.XRibbon.XStyleSet);
                        foreach (XRibbonGalleryItem item in group)
                        {
                            Children.Add(item);
                        }

                    }
                }
            }
            #endregion Public

            /// <summary>
            /// Lays out children only when the panel is dirty, flowing them left to right, or right
            /// to left, and starting a new row when the next child would pass the content edge.
            /// </summary>
            protected override void LayoutChildren(Graphics g)
            {
                if (IsDirty)
                {
                    Rectangle rContent = ContentBounds;
                    Point p = rContent.Location;
                    Style s = RenderStyle;
                    int hSpace = s.ChildSpacing.Width;
                    int vSpace = s.ChildSpacing.Height;
                    bool isRightToLeft = RightToLeft;
                    int rowHeight = 0;
                    bool startOfRow = true;

                    // In right-to-left mode the cursor starts at the right content edge and moves
                    // left.
                    if (isRightToLeft)
                    {
                        p.X += rContent.Width;
                    }

                    foreach (Element child in Children)
                    {
                        // When group filtering is off, the name is empty, so no group or item is
                        // hidden by it.
                        string selectedGroupName = _owner.AllowGroupFiltering ? _owner.SelectedGroupName : string.Empty;

                        if (child is XRibbonGalleryGroup gg)
                        {
                            // Group headers appear only in the popup, and with a group selected
                            // only the matching header stays.
                            child.Visible = _owner.IsDroppedDown;

                            if (child.Visible == true && _owner.AllowGroupFiltering && !string.IsNullOrEmpty(selectedGroupName) && selectedGroupName != gg.Text)
                            {
                                child.Visible = false;
                            }
                        }

                        // Items whose RibbonItem is visible are made visible again here, undoing
                        // any hiding from an earlier filtered pass.
                        if (child is XRibbonGalleryItem ri &&
                            ri.RibbonItem.Visible)
                        {
                            ri.Visible = true;
                        }

                        // In the popup, items outside the selected group are hidden.
                        if (_owner.IsDroppedDown && (child is XRibbonGalleryItem item && !string.IsNullOrEmpty(selectedGroupName) && selectedGroupName != item.GroupName))
                        {
                            item.Visible = false;
                        }

                        if (child.Visible)
                        {
                            if (child.IsDirty)
                            {
                                if (child is XRibbonControlHost cHost)
                                {
                                    // Hosted controls and group headers take the full content
                                    // width, so each fills a row of its own.
                                    cHost.ControlHostElement.Width = rContent.Width;
                                }

                                if (child is XRibbonGalleryGroup)
                                {
                                    child.Width = rContent.Width;
                                    child.Height = -1;
                                }

                                child.Layout(g);
                            }

                            if (!isRightToLeft)
                            {
                                // A child that doesn't fit on a started row goes to a new one. For
                                // example, with content width 100, width-40 children and 4
                                // spacing, children sit at x 0 and 44; a third at 88 would end at
                                // 128, so it moves to the next row at x 0.
                                if (!startOfRow && p.X + child.Width > rContent.Right)
                                {
                                    // This child won't fit, move it to a new row.
                                    startOfRow = true;
                                    p.Y += rowHeight + vSpace;
                                    p.X = rContent.X;
                                    rowHeight = 0;
                                }

                                child.Location = p;

                                // extra check for bad layout messing us up, do not want to put SECONDS of extra time in lockup
                                // treat as if not wrapping rule, let proceed for one item only
                                if (child.Width > 0)
                                {
                                    // A zero-width child is placed but doesn't start the row or
                                    // advance the cursor.
                                    startOfRow = false;
                                    rowHeight = Math.Max(rowHeight, child.Height);
                                    p.X += child.Width + hSpace;
                                }
                            }
                            else
                            {
                                if (!startOfRow && p.X - child.Width < rContent.X)
                                {
                                    // This child won't fit, move it to a new row.
                                    startOfRow = true;
                                    p.Y += rowHeight + vSpace;
                                    p.X = rContent.Right;
                                    rowHeight = 0;
                                }

                                // Right to left, the cursor marks a child's right edge, so the
                                // child is placed one width to its left.
                                child.Location = new Point(p.X - child.Width, p.Y);

                                // extra check for bad layout messing us up, do not want to put SECONDS of extra time in lockup
                                // treat as if not wrapping rule, let proceed for one item only
                                if (child.Width > 0)
                                {
                                    startOfRow = false;
                                    rowHeight = Math.Max(rowHeight, child.Height);
                                    p.X -= child.Width + hSpace;
                                }
                            }


                        }

                    }
                }
            }
        }

        private class DummyUpDownButton : IRibbonAccessibleElement
        {
            ButtonElement _button;
            ElementAccessibleObject _accObject;
            string _name;

            internal DummyUpDownButton(ButtonElement button, string name)
            {
                _button = button;
                _name = name;
            }

            Element IRibbonAccessibleElement.Element
            {
                get { return _button; }
            }

            AccessibleObject IRibbonAccessibleElement.AccessibleObject
            {
                get
                {
                    if (_accObject == null)
                    {
                        _accObject = new ElementAccessibleObject(this);
                    }
                    return _accObject;
                }
            }

            AccessibleRole IRibbonAccessibleElement.Role
            {
                get { return AccessibleRole.PushButton; }
            }

            string IRibbonAccessibleElement.Name
            {
                get { return _name; }
            }

            string IRibbonAccessibleElement.Value
            {
                get { return string.Empty; }
                set { }
            }

            AccessibleStates IRibbonAccessibleElement.State
            {
                get
                {
                    // The only state reported is Unavailable, while the button is disabled.
                    AccessibleStates states = 0;
                    if (!_button.IsEnabled)
                    {
                        states |= AccessibleStates.Unavailable;
                    }
                    return states;
                }
            }

            ArrayList IRibbonAccessibleElement.Children
            {
                get { return null; }
            }

            string IRibbonAccessibleElement.DefaultAction
            {
                get { return "Press"; }
            }

            void IRibbonAccessibleElement.DoDefaultAction()
            {
                // Clicks the real button only while it is enabled and visible, so the strip
                // scrolls just as it would from a mouse click.
                if (_button.IsEnabled && _button.IsVisible)
                {
                    _button.PerformClick();
                }
            }

            void IRibbonAccessibleElement.Focus()
            {
            }
        }
    }
}
