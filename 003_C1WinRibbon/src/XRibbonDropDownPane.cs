/*
 * Provides the content panes shown inside ribbon drop-downs: an abstract base that stacks its
 * parts vertically and styles its element lists, a gallery pane with a filter, a scroll bar, extra
 * items and a resize grip, a group popup pane, and a menu pane with scroll buttons and a grip.
 * Each pane keeps its owning drop-down. ReapplyTheme takes the ribbon lock and calls the virtual
 * ApplyStyleSet, which subclasses override to assign styles and to show or hide optional panels.
 * The UpdateStyle overrides fill in named dynamic styles from the enabled, hot and pressed state.
 * GalleryGripHandle resizes the popup by the mouse delta while dragging, and MenuScrollablePanel
 * adjusts scrolling and button state after each layout.
 */
using System;
using System.Collections;
using System.Drawing;
using C1.Framework;

namespace C1.Win.Ribbon
{
	#region XRibbonDropDownPane
	/// <summary>
	/// Subclasses choose which element lists exist through GetElements. A null list means the pane
	/// has no such list, and ApplyStyleSetToElements skips it.
	/// </summary>
	internal abstract class XRibbonDropDownPane : StackPanel
	{
		private XRibbonDropDownBase _ownerDropDown;

		/// <summary>
		/// Returns the list of the requested kind, or null when this pane has none of that kind.
		/// </summary>
		internal abstract ElementList GetElements(ItemListType listType);

		internal XRibbonDropDownPane(XRibbonDropDownBase ownerDropDown)
		{
			_ownerDropDown = ownerDropDown;
			// the parts of a drop-down (header, items, grip) stack from top to bottom
			Orientation = System.Windows.Forms.Orientation.Vertical;
		}

		/// <summary>
		/// Only the Items list is enumerated for accessibility, and RibbonUtil.EnumAccItems fills
		/// the new list. The gallery pane overrides this to add its extra items too.
		/// </summary>
		internal virtual ArrayList GetAccChildren()
		{
			ArrayList childs = new ArrayList();
			RibbonUtil.EnumAccItems(childs, GetElements(ItemListType.Items));
			return childs;
		}

		internal XRibbonDropDownBase OwnerDropDown
		{
			get { return _ownerDropDown; }
		}

		internal RibbonStyle RibbonStyle
		{
			// This is resolved through the owner drop-down on every read, so it follows the ribbon
			// control's current style rather than a stored copy.
			get { return _ownerDropDown.RibbonItem.RibbonControl.RibbonStyle; }
		}

		public override bool IsEnabled
		{
			get
			{
				// The pane reports itself disabled whenever the owner drop-down is disabled, even
				// if its own Enabled flag is true.
				return this.Enabled && ((Element)_ownerDropDown).IsEnabled;
			}
		}

		internal void ReapplyTheme()
		{
			// The lock id 6 is passed to LockRequested, LockEntered and LockReleased, so all three calls
			// must use the same value.
			RibbonUtil.LockRequested(6);
			// ApplyStyleSet runs while RibbonLock is held, so it does not interleave with other
			// code that takes the same lock. LockReleased is reported only after the lock block
			// has exited.
			lock (RibbonUtil.RibbonLock)
			{
				RibbonUtil.LockEntered(6);
				IRibbonControl rc = _ownerDropDown.RibbonItem.RibbonControl;
				ApplyStyleSet(rc.XStyleSet);
			}
			RibbonUtil.LockReleased(6);
		}

		/// <summary>
		/// By default the style set goes to Items, RightPaneItems and ExtraItems, in that order.
		/// Null lists and elements that are not XRibbonElement are skipped.
		/// </summary>
		internal virtual void ApplyStyleSet(XStyleSet xss)
		{
			ApplyStyleSetToElements(xss, GetElements(ItemListType.Items));
			ApplyStyleSetToElements(xss, GetElements(ItemListType.RightPaneItems));
			ApplyStyleSetToElements(xss, GetElements(ItemListType.ExtraItems));
		}

		private static void ApplyStyleSetToElements(XStyleSet xss, ElementList el)
		{
			if (el != null)
			{
				for (int i = 0; i < el.Count; i++)
				{
					XRibbonElement e = el[i] as XRibbonElement;
					if (e != null)
						e.ApplyStyleSet(xss);
				}
			}
		}
	}
	#endregion

	#region XRibbonGalleryPane
	/// <summary>
	/// The children are stacked as filter, filter separator, scroll bar panel, separator, extra
	/// items and grip. GripOnTop rebuilds this order with the grip moved to the front.
	/// </summary>
	internal class XRibbonGalleryPane : XRibbonDropDownPane
	{
		/// <summary>
		/// These hold the arrow glyphs inside the scroll bar's line buttons. UpdateStyle compares
		/// its element with _scrollUpArrow to pick the up or down glyph, and Layout keeps their
		/// sizes equal to the buttons.
		/// </summary>
		private ValueElement _scrollUpArrow, _scrollDownArrow;
		private GalleryGripHandle _gripHandle;
		/// <summary>
		/// False matches the constructor's order, which puts the grip panel last.
		/// </summary>
		private bool _gripOnTop = false;

		internal XRibbonGalleryPane(XRibbonGallery gallery) : base(gallery)
		{
			Gallery = gallery;
			FilterPanel = new RowPanel();
			Filter = new XRibbonGalleryFilter(gallery.RibbonItem);
			FilterPanel.Children.Add(Filter);
			ScrollBarPanel = new ScrollBarPanel();
			_scrollUpArrow = new ValueElement();
			_scrollDownArrow = new ValueElement();
			PanelSeparator = new RowPanel();
			FilterPanelSeparator = new RowPanel();
			ExtraItemPanel = new ColumnPanel();
			GripPanel = new RowPanel();
			_gripHandle = new GalleryGripHandle(this);
			GripPanel.Children.Add(_gripHandle);
			Children.Add(FilterPanel);
			Children.Add(FilterPanelSeparator);
			Children.Add(ScrollBarPanel);
			Children.Add(PanelSeparator);
            Children.Add(ExtraItemPanel);
            Children.Add(GripPanel);
			ScrollBarElement vsb = ScrollBarPanel.ScrollBarVertical;
			vsb.LineUpButton.Children.Add(_scrollUpArrow);
			vsb.LineDownButton.Children.Add(_scrollDownArrow);
		}

		internal XRibbonGalleryFilter Filter
		{
			get;
		}

		/// <summary>
		/// MinHeight and MinWidth bound the XView height and width that GalleryGripHandle allows
		/// while dragging.
		/// </summary>
		internal int MinHeight
		{
			get;
			set;
		}

		internal int MinWidth
		{
			get;
			set;
		}

		/// <summary>
		/// The items come from the gallery, not from this pane's own children.
		/// </summary>
		internal ElementList Items
		{
			get { return Gallery.GalleryPanelItems; }
		}

		internal ElementList ExtraItems
		{
			get { return ExtraItemPanel.Children; }
		}

		internal ScrollBarPanel ScrollBarPanel
		{
			get;
		}

		internal ScrollablePanel ScrollablePanel
		{
			get { return ScrollBarPanel.ScrollablePanel; }
		}

		internal RowPanel PanelSeparator
		{
			get;
		}

		internal RowPanel FilterPanelSeparator
		{
			get;
		}

		internal ColumnPanel ExtraItemPanel
		{
			get;
		}

		internal RowPanel GripPanel
		{
			get;
		}

		internal XRibbonGallery Gallery
		{
			get;
		}

		internal RowPanel FilterPanel
		{
			get;
		}

		internal long ForbidMouseEnterTime
		{
			get;
			set;
		}

		internal bool GripOnTop
		{
			get { return _gripOnTop; }
			set
			{
				// The children are rebuilt only when the value really changes. The order is kept
				// except for the grip panel, which goes first or last. The theme is then reapplied
				// because the grip panel style, the cursor and the glyph all depend on where the
				// grip sits.
				if (_gripOnTop != value)
				{
					Children.Clear();
					_gripOnTop = value;
					if (value)
					{
						Children.Add(GripPanel);
						Children.Add(FilterPanel);
						Children.Add(FilterPanelSeparator);
						Children.Add(ScrollBarPanel);
						Children.Add(PanelSeparator);
						Children.Add(ExtraItemPanel);
					}
					else
					{
						Children.Add(FilterPanel);
						Children.Add(FilterPanelSeparator);
						Children.Add(ScrollBarPanel);
						Children.Add(PanelSeparator);
						Children.Add(ExtraItemPanel);
						Children.Add(GripPanel);
					}
					ReapplyTheme();
				}
			}
		}

		/// <summary>
		/// While this is true, the next Layout clears it and scrolls the selected item into view,
		/// so that scroll happens only once per setting.
		/// </summary>
		internal bool FirstLayout
		{
			get;
			set;
		}

		internal void UpdateFilter()
		{
			Filter.UpdateSelectedGroup();
		}

		/// <summary>
		/// Gallery panel items are added directly, with no enumeration. Extra items then go through
		/// EnumAccItems.
		/// </summary>
		internal override ArrayList GetAccChildren()
		{
			ArrayList childs = new ArrayList();
			childs.AddRange(Gallery.GalleryPanelItems);
			RibbonUtil.EnumAccItems(childs, GetElements(ItemListType.ExtraItems));
			return childs;
		}

		/// <summary>
		/// Only Items and ExtraItems are exposed; every other list kind, including RightPaneItems,
		/// returns null.
		/// </summary>
		internal override ElementList GetElements(ItemListType listType)
		{
			switch (listType)
			{
			case ItemListType.Items: return Items;
			case ItemListType.ExtraItems: return ExtraItems;
			}
			return null;
		}

		/// <summary>
		/// Styles are filled in by ds.Name for element te. The method returns true for the names
		/// handled here and false for any other name. In the scroll cases, a disabled element
		/// leaves ds untouched but still returns true.
		/// </summary>
		protected override bool UpdateStyle(DynamicStyle ds, Element te)
		{
#pragma warning disable CS0618 // Type or member is obsolete
            XStyleSet xss = (XStyleSet)ds.Owner;
#pragma warning restore CS0618 // Type or member is obsolete
			RibbonStyle rs = xss.RibbonStyle;
			StyleGlyphSet gs = rs.GlyphSet;
			StyleColorSet cs = rs.ColorSet;
			StyleBrushSet bs = rs.BrushSet;
			switch (ds.Name)
			{
			case "ScrollArrow":
				if (te.IsEnabled)
				{
					// Any element with this style other than _scrollUpArrow gets the down arrow.
					StyleGlyph glyph = (te == _scrollUpArrow ? StyleGlyph.SmallArrowUp : StyleGlyph.SmallArrowDown);
					ds.BackImage = rs.GlyphSet.GetColored(glyph, rs.ColorSet[StyleColor.ScrollBarArrow], ds.RightToLeft);
				}
				return true;
			case "ScrollBarButton":
				if (te.IsEnabled)
				{
					ds.Border = Util.ThickScale(1);
					StyleColor sc;
					// Pressed is checked before hot, so an element that is both gets the pressed
					// border and brush. The same order applies to the thumb below.
					if (te.IsPressed)
					{
						sc = StyleColor.ScrollBarButtonPressedBorder;
						ds.BackBrushProvider = bs.GetBrushProvider(StyleBrush.ScrollBarButtonPressed);
					}
					else
					{
						if (te.IsHot)
						{
							sc = StyleColor.ScrollBarButtonHotBorder;
							ds.BackBrushProvider = bs.GetBrushProvider(StyleBrush.ScrollBarButtonHot);
						}
						else
						{
							sc = StyleColor.ScrollBarButtonBorder;
							ds.BackBrushProvider = bs.GetBrushProvider(StyleBrush.ScrollBarButton);
						}
					}
					ds.BorderBrush = cs.GetBrush(sc);
				}
				return true;
			case "ScrollBarThumb":
				if (te.IsEnabled)
				{
					ds.Border = Util.ThickScale(1);
					StyleColor sc;
					if (te.IsPressed)
					{
						sc = StyleColor.ScrollBarThumbPressedBorder;
						ds.BackBrushProvider = bs.GetBrushProvider(StyleBrush.ScrollBarThumbPressed);
					}
					else
					{
						if (te.IsHot)
						{
							sc = StyleColor.ScrollBarThumbHotBorder;
							ds.BackBrushProvider = bs.GetBrushProvider(StyleBrush.ScrollBarThumbHot);
						}
						else
						{
							sc = StyleColor.ScrollBarThumbBorder;
							ds.BackBrushProvider = bs.GetBrushProvider(StyleBrush.ScrollBarThumb);
						}
					}
					ds.BorderBrush = cs.GetBrush(sc);
				}
				return true;
			case "ScrollBarPage":
				// The track brush depends on the thumb's enabled state, not on te, so both page
				// areas follow the thumb.
				if (ScrollBarPanel.ScrollBarVertical.Thumb.IsEnabled)
					ds.BackBrushProvider = bs.GetBrushProvider(StyleBrush.ScrollBarTrack);
				return true;
			case  "GripHandle":
                // The gripper glyph matches the grip position, and the same choice is repeated for
                // the cursor in ApplyStyleSet.
                if (_gripOnTop)
                    ds.BackImage = gs.GetColored(StyleGlyph.GalleryTopGripper, cs[StyleColor.GalleryResizeGripper], ds.RightToLeft);
                else
                    ds.BackImage = gs.GetColored(StyleGlyph.GalleryBottomGripper, cs[StyleColor.GalleryResizeGripper], ds.RightToLeft);

				return true;
			}
			return false;
		}

		/// <summary>
		/// This replaces the base behaviour entirely. It styles the pane and the scroll bar parts,
		/// restyles Items and ExtraItems itself, and then shows or hides the filter, extra item and
		/// grip panels.
		/// </summary>
		internal override void ApplyStyleSet(XStyleSet xss)
		{
			RibbonStyle rs = xss.RibbonStyle;
			Style = xss[XDropDownStyles.Panel];
			ScrollBarPanel.Style = xss[XDropDownStyles.Panel];
			ScrollBarElement vsb = ScrollBarPanel.ScrollBarVertical;
			vsb.ProportionalThumb = true;
			vsb.Style = xss[XDropDownStyles.ScrollBar];
			_scrollUpArrow.Style = xss[XDropDownStyles.ScrollArrow];
			_scrollDownArrow.Style = xss[XDropDownStyles.ScrollArrow];
			vsb.LineUpButton.Style = xss[XDropDownStyles.ScrollBarButton];
			vsb.LineDownButton.Style = xss[XDropDownStyles.ScrollBarButton];
			vsb.PageUpButton.Style = xss[XDropDownStyles.ScrollBarPage];
			vsb.PageDownButton.Style = xss[XDropDownStyles.ScrollBarPage];
			vsb.Thumb.Style = xss[XDropDownStyles.ScrollBarThumb];
			vsb.Thumb.Image = null;
			foreach (Element e in Items)
			{
				XRibbonElement re = e as XRibbonElement;
				if (re != null)
					re.ApplyStyleSet(xss);
			}
			// The filter and its separator appear only when the gallery allows group filtering.
			// The separator is then given a fixed height of 3 pixels scaled by Util.Scale.
			if (!Gallery.AllowGroupFiltering)
			{
				FilterPanel.Visible = false;
				FilterPanelSeparator.Visible = false;
			}
			else
			{
				FilterPanel.Visible = true;
				FilterPanel.Style = xss[XDropDownStyles.Panel];
				Filter.ApplyStyleSet(xss);
                FilterPanelSeparator.Style = xss[XDropDownStyles.PanelSeparator];
				FilterPanelSeparator.Height = Util.Scale(3);
				FilterPanelSeparator.Visible = true;
			}

			// With no extra items, both the extra item panel and the separator above it are
			// hidden.
			if (!ExtraItemPanel.HasChildren)
			{
				ExtraItemPanel.Visible = false;
				PanelSeparator.Visible = false;
			}
			else
			{
				ExtraItemPanel.Style = xss[XDropDownStyles.Panel];
				ExtraItemPanel.Visible = true;
				PanelSeparator.Style = xss[XDropDownStyles.PanelSeparator];
				PanelSeparator.Height = Util.Scale(3);
				PanelSeparator.Visible = true;
				foreach (Element e in ExtraItems)
				{
					XRibbonElement re = e as XRibbonElement;
					if (re != null)
						re.ApplyStyleSet(xss);
				}
			}

			if (!Gallery.GripHandleVisible)
			{
				GripPanel.Visible = false;
			}
			else
			{
				// The style is cloned before its Cursor is set, so the cursor change stays on this
				// handle and does not alter the style set entry.
				_gripHandle.Style = xss[XGalleryStyles.GripHandle].Clone();
				Size minSize;
				if (_gripOnTop)
                {
					GripPanel.Style = xss[XGalleryStyles.TopGripPanel];
					// The diagonal cursor matches the corner being dragged. Top and bottom grips
					// use opposite diagonals, and right-to-left layout swaps them again.
					_gripHandle.Style.Cursor = (RightToLeft) ? System.Windows.Forms.Cursors.SizeNWSE : System.Windows.Forms.Cursors.SizeNESW;
                    minSize = rs.GlyphSet.GetSize(StyleGlyph.GalleryTopGripper);
                }
				else
                {
					GripPanel.Style = xss[XGalleryStyles.GripPanel];
					_gripHandle.Style.Cursor = (RightToLeft) ? System.Windows.Forms.Cursors.SizeNESW : System.Windows.Forms.Cursors.SizeNWSE;
                    minSize = rs.GlyphSet.GetSize(StyleGlyph.GalleryBottomGripper);
                }
                // The handle's size is the gripper glyph's size grown by the style's Inflate.
                _gripHandle.Size = _gripHandle.Style.Inflate(minSize);

                GripPanel.Height = -1;
				GripPanel.Visible = true;
			}
		}

		/// <summary>
		/// The base layout runs first so that sizes exist before scrolling the selection into view.
		/// The arrow holders are resized to the line buttons on every layout.
		/// </summary>
		public override void Layout(Graphics g)
		{
			base.Layout(g);
			if (FirstLayout)
			{
				FirstLayout = false;
				if (Gallery.SelectedItem != null)
					ScrollablePanel.ScrollIntoView(Gallery.SelectedItem);
			}
			ScrollBarElement vsb = ScrollBarPanel.ScrollBarVertical;
			_scrollUpArrow.Size = vsb.LineUpButton.Size;
			_scrollDownArrow.Size = vsb.LineDownButton.Size;
		}
	}

	/// <summary>
	/// Lets the user resize the popup by dragging the grip. Mouse down records starting sizes,
	/// mouse move applies deltas from them, and mouse up ends the drag.
	/// </summary>
	internal class GalleryGripHandle : RowPanel
	{
		private XRibbonGalleryPane _pane;
		/// <summary>
		/// This is the screen point at mouse down. Moves are measured against it and against the
		/// sizes saved beside it, never step by step, so repeated moves do not add up errors.
		/// </summary>
		private Point _pt;
		private int _form_top;
		private int _form_left;
		private int _form_h;
		private int _form_w;
		private int _xView_h;
		private int _xView_w;
		private int _pane_h;
		private int _pane_w;
		private int _content_w;
		private bool _resizeMode;

		internal GalleryGripHandle(XRibbonGalleryPane pane)
		{
			_pane = pane;
			HitTestable = true;
		}

		public override void OnMouseDown(System.Windows.Forms.MouseEventArgs e)
		{
			base.OnMouseDown(e);
			if (e.Button == System.Windows.Forms.MouseButtons.Left)
			{
				BasePopupForm pf = _pane.OwnerDropDown.PopupForm;
				XView xView = _pane.HostControl as XView;
				// The drag starts only with the left button and only when both a popup form and an
				// XView host exist. Otherwise _resizeMode stays false and mouse moves do nothing.
				if (pf != null && xView != null)
				{
					// The form's region is cleared during the drag and restored by CutOffCorners
					// on mouse up.
					pf.Region = null;
					_pt = xView.PointToScreen(e.Location);
					_form_top = pf.Top;
					_form_left = pf.Left;
					_form_h = pf.Height;
					_form_w = pf.Width;
					_xView_h = xView.Height;
					_xView_w = xView.Width;
					_pane_h = _pane.ScrollBarPanel.Height;
					_pane_w = _pane.ScrollBarPanel.Width;
					_content_w = _pane.ScrollBarPanel.ContentElement.Width;
					pf.InternalResizing = true;
					_resizeMode = true;
				}
			}
		}

		public override void OnMouseUp(System.Windows.Forms.MouseEventArgs e)
		{
			base.OnMouseUp(e);
			if (e.Button == System.Windows.Forms.MouseButtons.Left)
			{
				BasePopupForm pf = _pane.OwnerDropDown.PopupForm;
				if (pf != null)
				{
					pf.InternalResizing = false;
					pf.CutOffCorners();
				}
				_resizeMode = false;
			}
		}

		/// <summary>
		/// This routes to OnMouseUp, which leaves resize mode only when e.Button is Left.
		/// </summary>
		public override void OnMouseLostCapture(System.Windows.Forms.MouseEventArgs e)
		{
			OnMouseUp(e);
		}

		public override void OnMouseMove(System.Windows.Forms.MouseEventArgs e)
		{
			base.OnMouseMove(e);
			if (_resizeMode)
			{
				BasePopupForm pf = _pane.OwnerDropDown.PopupForm;
				XView xView = _pane.HostControl as XView;
				if (pf != null && xView != null)
				{
					bool rtl = _pane.OwnerDropDown.Rtl;
					Point pt = xView.PointToScreen(e.Location);
					// The deltas are taken from the start point. In right-to-left layout dw is
					// negated because the form grows toward the left. Example of the width clamp:
					// with _xView_w 300, MinWidth 200 and a 150-pixel shrink, dw goes from -150 to
					// -100.
					int dw = pt.X - _pt.X;
					int dh = pt.Y - _pt.Y;
					if (rtl)
						dw = -dw;
					if (_xView_w + dw < _pane.MinWidth)
						dw = _pane.MinWidth - _xView_w;
					// With the grip on top, dragging up (negative dh) grows the view, so height
					// uses minus dh and the top moves by dh. Example: _xView_h 400, MinHeight 150
					// and dh 300 would give 100, so dh becomes 250.
					if (_pane.GripOnTop)
					{
						if (_xView_h - dh < _pane.MinHeight)
							dh = _xView_h - _pane.MinHeight;
						if (!rtl)
							pf.SetBounds(0, _form_top + dh, _form_w + dw, _form_h - dh, System.Windows.Forms.BoundsSpecified.Y | System.Windows.Forms.BoundsSpecified.Width | System.Windows.Forms.BoundsSpecified.Height);
						else
							pf.SetBounds(_form_left - dw, _form_top + dh, _form_w + dw, _form_h - dh);
						xView.Size = new Size(_xView_w + dw, _xView_h - dh);
						_pane.ScrollBarPanel.Height = _pane_h - dh;
					}
					else
					{
						// With the grip at the bottom the height grows with dh, clamped the same
						// way: _xView_h 400, MinHeight 150 and dh -300 become dh -250.
						if (_xView_h + dh < _pane.MinHeight)
							dh = _pane.MinHeight - _xView_h;
						if (rtl)
							pf.Left = _form_left - dw;
						pf.Size = new Size(_form_w + dw, _form_h + dh);
						xView.Size = new Size(_xView_w + dw, _xView_h + dh);
						_pane.ScrollBarPanel.Height = _pane_h + dh;
					}
					// The scroll bar panel and its content element widen by the same dw as the
					// view.
					_pane.ScrollBarPanel.Width = _pane_w + dw;
					_pane.ScrollBarPanel.ContentElement.Width = _content_w + dw;
					_pane.Width = -1;
				}
			}
		}
	}
	#endregion

	#region XRibbonGroupPopupPane
	/// <summary>
	/// Items are the pane's own children. Only the first child is styled further, and only when it
	/// is an XRibbonGroup.
	/// </summary>
	internal class XRibbonGroupPopupPane: XRibbonDropDownPane
	{
		internal XRibbonGroupPopupPane(XRibbonDropDownBase groupPopup)
			: base(groupPopup)
		{
		}

		internal override ElementList GetElements(ItemListType listType)
		{
			if (listType == ItemListType.Items)
				return Children;
			return null;
		}

		internal override void ApplyStyleSet(XStyleSet xss)
		{
			Style = xss[XRibbonStyles.GroupPopup];
			if (Children[0] is XRibbonGroup g)
			{
				g.ApplyStyleSet(xss);
			}
		}
	}
	#endregion

	#region XRibbonMenuPane
	/// <summary>
	/// A MenuScrollablePanel holds the item column, and a grip panel sits below it, or above it
	/// when GripOnTop is set.
	/// </summary>
	internal class XRibbonMenuPane : XRibbonDropDownPane
	{
		private RowPanel _arrowPrev;
		private RowPanel _arrowNext;
		private RowPanel _gripHandle;
		private bool _gripOnTop = false;

		internal XRibbonMenuPane(XRibbonDropDownBase owner) : base(owner)
		{
			StackPanel = new MenuScrollablePanel(owner)
			{
				ForceScrollButtons = false,
				ScrollStep = 5,
				ScrollDelay = 200,
				ScrollInterval = 50,
				ScrollDelayHover = 200
			};
			// Scrolling the menu hides any visible KeyTips.
			StackPanel.ScrollablePanel.ScrollPositionChanged += new EventHandler(ScrollablePanel_ScrollPositionChanged);
			ItemPanel = new ColumnPanel();
			GripPanel = new MenuGripPanel(this);
			_gripHandle = new RowPanel();
			_arrowPrev = new RowPanel();
			_arrowNext = new RowPanel();
			// The default button contents are replaced by arrow panels, whose glyphs come from
			// UpdateStyle.
			StackPanel.ButtonPrevious.Children.Clear();
			StackPanel.ButtonPrevious.Children.Add(_arrowPrev);
			StackPanel.ButtonNext.Children.Clear();
			StackPanel.ButtonNext.Children.Add(_arrowNext);
			Children.Add(StackPanel);
			StackPanel.ContentElement = ItemPanel;
            Children.Add(GripPanel);
			GripPanel.Children.Add(_gripHandle);
		}

		internal ElementList Items
		{
			get { return ItemPanel.Children; }
		}

		internal int MinHeight
		{
			get;
			set;
		}

		internal int MaxHeight
		{
			get;
			set;
		}

		internal MenuScrollablePanel StackPanel
		{
			get;
		}

		internal ScrollablePanel ScrollablePanel
		{
			get { return StackPanel.ScrollablePanel; }
		}

		internal ColumnPanel ItemPanel
		{
			get;
		}

		internal MenuGripPanel GripPanel
		{
			get;
		}

		internal bool GripOnTop
		{
			get { return _gripOnTop; }
			set
			{
				// As in the gallery pane, the children are rebuilt only on a change. Only the
				// order of the grip panel and the scroll stack differs, and the theme is reapplied
				// because the grip style depends on position.
				if (_gripOnTop != value)
				{
					Children.Clear();
					_gripOnTop = value;
					if (value)
					{
						Children.Add(GripPanel);
						Children.Add(StackPanel);
					}
					else
					{
						Children.Add(StackPanel);
						Children.Add(GripPanel);
					}
					ReapplyTheme();
				}
			}
		}

		internal long ForbidMouseEnterTime
		{
			get;
			set;
		}

		internal override ElementList GetElements(ItemListType listType)
		{
			if (listType == ItemListType.Items)
				return Items;
			return null;
		}

		/// <summary>
		/// Handles the scroll button, arrow and gripper names. Any other name returns false.
		/// </summary>
		protected override bool UpdateStyle(DynamicStyle ds, Element te)
		{
#pragma warning disable CS0618 // Type or member is obsolete
            XStyleSet xss = (XStyleSet)ds.Owner;
#pragma warning restore CS0618 // Type or member is obsolete
			RibbonStyle rs = xss.RibbonStyle;
			StyleGlyphSet gs = rs.GlyphSet;
			StyleColorSet cs = rs.ColorSet;
			switch (ds.Name)
			{
			case "StackScrollButton":
				ds.Border = Util.ThickScale(1);
				// The hot brush is set only when the button is hot. Otherwise only the border
				// colour changes.
				if (te.IsHot)
				{
					ds.BorderBrush = cs.GetBrush(StyleColor.ButtonBoxHotBorder);
					ds.BackBrushProvider = rs.BrushSet.GetBrushProvider(StyleBrush.Hot);
				}
				else
					ds.BorderBrush = cs.GetBrush(StyleColor.ButtonBoxBorder);
				return true;
			case "StackScrollArrowVPrev":
				ds.BackImage = gs.GetColored(StyleGlyph.MenuScrollUp, (StackPanel.ButtonPrevious.IsHot ? cs[StyleColor.DisabledArrow] : cs[StyleColor.EnabledArrow]), false);
				return true;
			case "StackScrollArrowVNext":
				ds.BackImage = gs.GetColored(StyleGlyph.MenuScrollDown, (StackPanel.ButtonNext.IsHot ? cs[StyleColor.DisabledArrow] : cs[StyleColor.EnabledArrow]), false);
				return true;
			case "ComboGripHandle":
				ds.BackImage = gs.GetColored(StyleGlyph.PopupResizeGripper, rs.ColorSet[StyleColor.MenuResizeGripper], ds.RightToLeft);
				return true;
            }
			return false;
		}

        internal override void ApplyStyleSet(XStyleSet xss)
		{
			RibbonStyle rs = xss.RibbonStyle;
			Style = xss[XDropDownStyles.Panel];

			StackPanel.Style = xss[XMenuStyles.ScrollableStack];
			ItemPanel.Style = xss[XDropDownStyles.Panel];
			foreach (Element e in Items)
			{
				XRibbonElement re = e as XRibbonElement;
				if (re != null)
					re.ApplyStyleSet(xss);
			}

			Style gsbs = xss[XMenuStyles.StackScrollButton];
			StackPanel.ButtonPrevious.Style = gsbs;
			StackPanel.ButtonNext.Style = gsbs;
            // The scroll button size and the arrow sizes come from the style's constants and glyph
            // sizes, so they follow the current ribbon style.
            StackPanel.ButtonSize = rs.ConstSet[StyleConst.StackScrollButtonHeight];

            _arrowPrev.Style = xss[XMenuStyles.StackScrollArrowVPrev];
            _arrowPrev.Size = _arrowPrev.Style.Inflate(rs.GlyphSet.GetSize(StyleGlyph.SmallArrowUp));

            _arrowNext.Style = xss[XMenuStyles.StackScrollArrowVNext];
            _arrowNext.Size = _arrowNext.Style.Inflate(rs.GlyphSet.GetSize(StyleGlyph.SmallArrowDown));

            // The grip is never shown for application menu items, whatever GripHandleVisible says.
            if ((!OwnerDropDown.GripHandleVisible) || (OwnerDropDown.IsAppMenuItem))
			{
				GripPanel.Visible = false;
			}
			else
			{
				// Whether the grip is on top chooses between the top and bottom grip panel styles.
				// The height is a style constant.
				GripPanel.Style = (_gripOnTop ? xss[XDropDownStyles.ComboGripTopPanel] : xss[XDropDownStyles.ComboGripPanel]);
                GripPanel.Height = rs.ConstSet[StyleConst.GripPanelHeight];
                
                _gripHandle.Style = xss[XDropDownStyles.ComboGripHandle];
                _gripHandle.Size = rs.GlyphSet.GetSize(StyleGlyph.PopupResizeGripper);

				GripPanel.Visible = true;
			}
		}

		private void ScrollablePanel_ScrollPositionChanged(object sender, EventArgs e)
		{
			if (OwnerDropDown.RibbonItem.RibbonControl is IKeyTipControl keyTipControl)
			{
				// Dismiss KeyTips when Scroll Buttons are pressed
				keyTipControl.KeyTipService.DispatchHideKeyTips(true, false);
			}
		}

		
	}
	#endregion

	#region MenuScrollablePanel

    /// <summary>
    /// A stack panel with scroll buttons for menus. SetHotElement arms a one-time scroll adjustment
    /// for the next Layout.
    /// </summary>
    internal class MenuScrollablePanel : ScrollableStackPanel
	{
		private XRibbonDropDownBase _owner;
		private Element _hotElement;

		internal MenuScrollablePanel(XRibbonDropDownBase owner)
		{
			_owner = owner;
		}

		internal void SetHotElement(Element hotElement)
		{
			_hotElement = hotElement;
		}

		public override void Layout(Graphics g)
		{
			XView xView = null;
			if (_owner.PopupForm != null)
				xView = _owner.PopupForm.XView;
			// The name is used as it stands: it holds the previous button's visibility before base
			// layout, so !hidden below means the button was not visible before this layout.
			bool hidden = ButtonPrevious.Visible;
			bool hot = ButtonPrevious.IsHot || ButtonNext.IsHot;
			base.Layout(g);
			if (_hotElement != null && xView != null)
			{
				// This applies only when the scroll buttons have just appeared in this layout,
				// meaning the previous button was not visible before and both buttons are visible
				// now.
				if (!hidden && ButtonPrevious.Visible && ButtonNext.Visible)
				{
					// Get the height of the element over which the DropDown is dropping (_hotElement)
					int hotElementHeight = _hotElement.Height;

					// Get the height of the DropDown panel without the scrolling buttons
					int availableDropDownPanelHeight = Height - ButtonSize * 2;

					// Scroll one item down
					if(hotElementHeight <= availableDropDownPanelHeight)
					{
						Point scrollPosition = ScrollablePanel.ScrollPosition;
						// ScrollPosition.Y is lowered by one button size: with ButtonSize 20, a Y
						// of 0 becomes -20. This happens only if the hot element fits in Height
						// minus two button sizes.
						scrollPosition.Y -= ButtonSize;
						ScrollablePanel.ScrollPosition = scrollPosition;		
					}
				}
				// The hot element is cleared after one attempt, whether or not a scroll was
				// applied. It stays set when there is no XView.
				_hotElement = null;
			}
			// Buttons that were hot before layout are checked again against the current cursor.
			// Any button still under the pointer is set both hot and pressed. Buttons no longer
			// under it are left unchanged here.
			if (hot && xView != null)
			{
				Point pt = xView.PointToClient(System.Windows.Forms.Control.MousePosition);
				CheckButtonHot(xView, ButtonPrevious, pt);
				CheckButtonHot(xView, ButtonNext, pt);
			}
		}

		private static void CheckButtonHot(XView xView, RepeatButtonElement button, Point pt)
		{
			// Hidden buttons are never marked, even if the pointer lies within their last bounds.
			if (button.Visible)
			{
				if (xView.GetBounds(button).Contains(pt))
				{
					button.IsHot = true;
					button.IsPressed = true;
				}
			}
		}
	}
	#endregion
}
