/*
 * Builds the full-window backstage pane: a top strip (left spacer, form caption, window buttons)
 * sits above a scrollable area whose content is a dock panel. That dock panel holds the left panel
 * (application button, tab list, bottom list) and one right-hand element, which is either the
 * empty right pane or the selected tab's control host. SetSelectedTab swaps that right-hand
 * element. Layout runs top strip first, then lays out the scroll container twice, so the minimum
 * size it derives from the left panel and tab control can settle the scroll bars. The scroll bar
 * panel and the inner scrollable panel keep each other in step through events, with scroll bar
 * values being the negated scroll position. ApplyStyleSet and UpdateStyle push the ribbon style
 * set onto every part.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using C1.Util.Licensing;

namespace C1.Win.Ribbon
{
  internal class XBackstageViewPane : XRibbonDropDownPane
  {
    private XBackstageView _backstageView;
    private C1.Framework.DockPanel _topPanel;
    /// <summary>
    /// Spacer at the left of the top strip; its width follows the left panel, so the caption starts
    /// where the right-hand area starts.
    /// </summary>
    private C1.Framework.RowPanel _topAppButtonPanel;
    private CaptionPanel _captionPanel;
    private XRibbonWindowButtons _windowButtons;
    private LeftPanel _leftPanel;
    private C1.Framework.StackPanel _rightPane;
    /// <summary>
    /// Scroll container whose single content element is _mainPanel; everything below the top strip
    /// scrolls inside it.
    /// </summary>
    private ScrollBarPanelInternal _contentPane;
    private C1.Framework.DockPanel _mainPanel;
    /// <summary>
    /// Null means the empty right pane is shown; otherwise that tab's control host fills the right
    /// side.
    /// </summary>
    private XBackstageViewTab _selectedTab;
    /// <summary>
    /// Logical width before DPI scaling; UpdateLeftPanels scales it when pushing it to the panels.
    /// </summary>
    private int _leftWidth;

    internal XBackstageViewPane(XBackstageView backstageView) 
      : base(backstageView)
    {
      _backstageView = backstageView;
      _topPanel = new C1.Framework.DockPanel();
      _topAppButtonPanel = new C1.Framework.RowPanel();
      _captionPanel = new CaptionPanel(backstageView);
      _windowButtons = new XRibbonWindowButtons(backstageView.RibbonItem);

      // Caption fills whatever width the spacer on the left and the window buttons on the right
      // leave over.
      _topPanel.AddChild(_topAppButtonPanel, System.Windows.Forms.DockStyle.Left);
      _topPanel.AddChild(_captionPanel, System.Windows.Forms.DockStyle.Fill);
      _topPanel.AddChild(_windowButtons, System.Windows.Forms.DockStyle.Right);

      // Left Panel with a default app button
      _leftPanel = new LeftPanel();
      // Clicking the application button leaves backstage mode (see AppButtonElement_Click).
      _leftPanel.AppButtonElement.Click += new EventHandler(AppButtonElement_Click);

      // Content Panel
      _rightPane = new C1.Framework.ColumnPanel();
      _mainPanel = new C1.Framework.DockPanel();
      _mainPanel.HitTestable = true;

      // Child order matters: index 0 is the left panel and index 1 the right-hand element, which
      // SetSelectedTab replaces by index.
      _mainPanel.AddChild(_leftPanel, DockStyle.Left);
      _mainPanel.AddChild(_rightPane, DockStyle.Fill);

      _contentPane = new ScrollBarPanelInternal();
      _contentPane.ContentElement = _mainPanel;

      Children.Add(_topPanel);
      Children.Add(_contentPane);

      // _leftWidth starts at 0, so this assignment counts as a change and the setter sizes both
      // the left panel and the spacer.
      LeftWidth = 150;
    }

    /// <summary>
    /// Setter works only on change; a value of 150 becomes Util.Scale(150) pixels on both the left
    /// panel and the top spacer.
    /// </summary>
    internal int LeftWidth
    {
      get
      {
        return _leftWidth;
      }
      set
      {
        if (_leftWidth != value)
        {
          _leftWidth = value;
          UpdateLeftPanels();
        }
      }
    }

    internal C1.Framework.ButtonElement ApplicationButtonElement
    {
      get
      {
        return _leftPanel.AppButtonElement;
      }
    }

    internal XRibbonWindowButtons WindowButtons
    {
      get
      {
        return _windowButtons;
      }
    }

    internal C1.Framework.StackPanel LeftPane
    {
      get 
      {
        return _leftPanel.LeftPane;
      }
    }

    internal C1.Framework.StackPanel LeftBottomPane
    {
      get
      {
        return _leftPanel.LeftBottomPane;
      }
    }

    internal C1.Framework.RowPanel WindowCaption
    {
      get
      {
        return _captionPanel;
      }
    }

    /// <summary>
    /// Compares only the vertical offset before and after, so the result is true only when the
    /// content scrolled vertically; a purely horizontal adjustment returns false.
    /// </summary>
    internal bool ScrollIntoView(C1.Framework.Element el)
    {
      ScrollablePanelInternal p = _contentPane.ScrollablePanel;
      int y = p.ScrollPosition.Y;
      p.ScrollIntoView(el);
      return y != p.ScrollPosition.Y ? true : false;
    }

    /// <summary>
    /// Other tabs are deselected first, in both lists. The passed tab is not selected here. Then
    /// the element at index 1 of _mainPanel is swapped: a tab's control host goes in when a tab is
    /// given, and the right pane goes back when it is null.
    /// </summary>
    internal void SetSelectedTab(XBackstageViewTab tab)
    {
      _selectedTab = tab;
      DeselectAllTabs(tab);
      if (_selectedTab != null)
      {
        _rightPane.Visible = false;
        _mainPanel.Children.Remove(_rightPane);
        // Once the right pane is removed, a remaining second child can only be a previously
        // selected tab's host, so it is dropped before the new one is added.
        if (_mainPanel.Children.Count>1)
          _mainPanel.Children.RemoveAt(1);
        _mainPanel.AddChild(tab.ControlHostElement, DockStyle.Fill);
      }
      else
      {
        // Removes the previous tab's host, if any, so the right pane does not end up next to it.
        if (_mainPanel.Children.Count > 1)
          _mainPanel.Children.RemoveAt(1);
        _mainPanel.AddChild(_rightPane, DockStyle.Fill);
        _rightPane.Visible = true;
      }
    }

    /// <summary>
    /// Plain type test: true only for the caption strip itself, false for the window buttons or any
    /// other element.
    /// </summary>
    internal bool IsCaption(C1.Framework.Element el)
    {
      return el is CaptionPanel;
    }

    internal void WindowStateChanged(FormWindowState state)
    {
      _windowButtons.WindowStateChanged(state);
    }

    /// <summary>
    /// Does nothing unless dirty. The spacer width adds the horizontal scroll X, which is 0 or
    /// negative, so it follows the scrolled left panel: a 150 px left panel scrolled by -30 gives a
    /// 120 px spacer.
    /// </summary>
    public override void Layout(Graphics g)
    {
      if (IsDirty)
      {
        _topAppButtonPanel.Width = _leftPanel.Width + _contentPane.ScrollablePanel.ScrollPosition.X;

        SizeToParent();
        LayoutChildren(g);
        SetDirty(false);
      }
    }

    /// <summary>
    /// Measures the top strip and scroll container, sizes the pane to the result, then gives the
    /// top strip its height from the top and the container everything below.
    /// </summary>
    protected override void LayoutChildren(Graphics g)
    {
      Size cp = Size.Empty;

      // Caption
      if (_topPanel.Visible)
      {
        _topPanel.Layout(g);
        cp.Height += _topPanel.Height;
        cp.Width = Math.Max(cp.Width, _topPanel.Width);
      }

      // Content
      if (_contentPane.Visible)
      {
        // The scroll container lays itself out only when dirty, so it is forced dirty before each
        // pass.
        _contentPane.SetDirty();
        _contentPane.Layout(g);

        // Ajust min width and height
        int minHeight = _leftPanel.GetMinHeight();
        // Minimum width is LeftWidth plus the tab control's minimum width; minimum height is the
        // larger of the control's minimum and the left panel's stacked height. With LeftWidth 150,
        // a 400x300 control and a left panel of 350, the result is 550x350.
        if (_selectedTab != null && _selectedTab.Control != null)
        {
          _contentPane.MinimumSize = new Size(LeftWidth + _selectedTab.Control.MinimumSize.Width, Math.Max(_selectedTab.Control.MinimumSize.Height, minHeight));
        }
        else
        {
          _contentPane.MinimumSize = new Size(LeftWidth, minHeight);
        }

        // 2nd pass to refresh scrollbars visibility
        _contentPane.SetDirty();
        _contentPane.ScrollablePanel.SetDirty();
        _contentPane.Layout(g);

        cp.Width = Math.Max(cp.Width, _contentPane.Width);
        // Height is the larger of the two measurements, not their sum.
        cp.Height = Math.Max(cp.Height, _contentPane.Height);
      }


      SizeToContent(g, false, cp);

      // Update bounds
      Rectangle contentBounds = ContentBounds;

      if (_topPanel.Visible)
      {
        Rectangle rt = contentBounds;
        // The top strip never gets more than the available height: a 30 px strip in 20 px of
        // bounds gets 20 and leaves 0 for the content.
        int ch = Math.Min(_topPanel.Height, contentBounds.Height);
        rt.Height = ch;
        contentBounds.Y += ch;
        contentBounds.Height -= ch;
        _topPanel.SetBounds(g, rt);
      }

      if (_contentPane.Visible)
      {
        _contentPane.SetBounds(g, contentBounds);
      }
    }

    /// <summary>
    /// Accessibility children are the application button and the two tab lists; the caption, window
    /// buttons and right-hand content are not listed.
    /// </summary>
    internal override System.Collections.ArrayList GetAccChildren()
    {
      System.Collections.ArrayList children = new System.Collections.ArrayList();
      children.Add(_leftPanel.AppButtonElement);
      children.Add(_leftPanel.LeftPane);
      children.Add(_leftPanel.LeftBottomPane);
      return children;
    }

    #region  IRibbonItemsContainer
    /// <summary>
    /// Items maps to the tab list and ExtraItems to the bottom list; any other list type yields
    /// null.
    /// </summary>
    internal override C1.Framework.ElementList GetElements(ItemListType listType)
    {
      switch (listType)
      {
        case ItemListType.Items:
          return _leftPanel.LeftPane.Children;
        case ItemListType.ExtraItems:
          return this._leftPanel.LeftBottomPane.Children;
      }
      return null;
    }
    #endregion

    #region Styling
    /// <summary>
    /// Returns true when the dynamic style name is one handled here and false for any other name.
    /// For AppPaneButton, hover wins over selection, and the element is cast to ISelectableItem, so
    /// that style name is expected only on selectable elements such as AppButtonElement.
    /// </summary>
    protected override bool UpdateStyle(C1.Framework.DynamicStyle ds, C1.Framework.Element te)
    {
      RibbonStyle rs = ((XStyleSet)ds.Owner).RibbonStyle;
      switch (ds.Name)
      {
        case "TopArea":
          ds.BackBrushProvider = rs.BrushSet.GetBrushProvider(StyleBrush.TabBackground2);
          return true;
        case "LeftPane":
          ds.BackBrushProvider = rs.BrushSet.GetBrushProvider(StyleBrush.AppMenuBackground);
          return true;
        case "RightPane":
          ds.BackBrushProvider = rs.BrushSet.GetBrushProvider(StyleBrush.TabBackground2);
          return true;
        case "AppPaneButton":
          if (te.IsHot)
          {
            ds.BackBrushProvider = rs.BrushSet.GetBrushProvider(StyleBrush.AppMenuHotItem);
          }
          else
          {
            if (((ISelectableItem)te).Selected)
            {
              ds.BackBrushProvider = rs.BrushSet.GetBrushProvider(StyleBrush.AppMenuPressedItem);
            }
            else
            {
              ds.BackBrushProvider = rs.BrushSet.GetBrushProvider(StyleBrush.AppMenuBackground);
            }
          }
          return true;
        case "AppButtonText":
          ds.ForeColor = rs.ColorSet[StyleColor.AppMenuItemText];
          return true;
      }
      return false;
    }

    /// <summary>
    /// Assigns styles to the pane, both lists and their ribbon children, the top strip, right pane
    /// and spacer. It then sets up the application button and its arrow, and shows the caption and
    /// window buttons only when a ribbon form hosts the ribbon.
    /// </summary>
    internal override void ApplyStyleSet(XStyleSet xss)
    {
      RibbonStyle rs = xss.RibbonStyle;

      Style = xss[XBackStageViewStyles.BackstageView];

      _leftPanel.Style = xss[XBackStageViewStyles.LeftPane];
      _leftPanel.LeftPane.Style = xss[XBackStageViewStyles.LeftPane];
      // Only XRibbonElement children get the style set; other element types in the list are
      // skipped.
      foreach (object item in _leftPanel.LeftPane.Children)
      {
        XRibbonElement re = item as XRibbonElement;
        if (re != null)
        {
          re.ApplyStyleSet(xss);
        }
      }

      _leftPanel.LeftBottomPane.Style = xss[XBackStageViewStyles.LeftPane];
      foreach (object item in _leftPanel.LeftBottomPane.Children)
      {
        XRibbonElement re = item as XRibbonElement;
        if (re != null)
        {
          re.ApplyStyleSet(xss);
        }
      }
      _topPanel.Style = xss[XBackStageViewStyles.TopArea];
      _topPanel.Height = -1;
      _rightPane.Style = xss[XBackStageViewStyles.RightPane];

      _topAppButtonPanel.Style = xss[XBackStageViewStyles.LeftPane];

      C1.Framework.Element aem = _leftPanel.AppButtonElement;
      aem.Style = xss[XBackStageViewStyles.AppPaneButton];
      aem.Width = -1;
      aem.Height = -1;

      // A clone is flipped so the right-to-left mirror changes only this pane's copy of the arrow
      // image.
      Image im = (Image)ImageUtil.AppMenuBackArrow.Clone();
      if (RightToLeft)
      {
        im.RotateFlip(RotateFlipType.RotateNoneFlipX);
      }
      _leftPanel.ArrowElement.Image = im;

      // When the ribbon has no ribbon form, there is no title or window buttons to mirror, so both
      // are hidden.
      C1RibbonForm f = (C1RibbonForm)(object)_backstageView.XRibbon.Ribbon.RibbonForm;
      if (f != null)
      {
        _captionPanel.Visible = true;
        _windowButtons.Visible = true;

        // Window buttons copy the form's help, minimize, maximize and close visibility and enabled
        // state.
        _windowButtons.UpdateButtonState(
            f.HelpButton,
            f.MinimizeButton.Visible,
            f.MinimizeButton.Enabled,
            f.MaximizeButton.Visible,
            f.MaximizeButton.Enabled,
            f.CloseButton.Visible,
            f.CloseButton.Enabled);
        _windowButtons.ApplyStyleSet(xss);
      }
      else
      {
        _captionPanel.Visible = false;
        _windowButtons.Visible = false;
      }
    }
    #endregion Styling

    /// <summary>
    /// Both get the same scaled width, which keeps the top spacer aligned with the left panel.
    /// </summary>
    private void UpdateLeftPanels()
    {
      _leftPanel.Width = Util.Scale(LeftWidth);
      _topAppButtonPanel.Width = Util.Scale(LeftWidth);
    }

    /// <summary>
    /// Tab lookups use type tests, so non-tab elements in the lists are ignored; passing null
    /// deselects every tab.
    /// </summary>
    private void DeselectAllTabs(XBackstageViewTab excludedTab)
    {
      foreach (object item in _leftPanel.LeftPane.Children)
      {
        XBackstageViewTab t = item as XBackstageViewTab;
        if (t != null)
        {
          if (t != excludedTab)
          {
            t.AppMenuTab.Selected = false;
          }
        }
      }

      foreach (object item in _leftPanel.LeftBottomPane.Children)
      {
        XBackstageViewTab t = item as XBackstageViewTab;
        if (t != null)
        {
          if (t != excludedTab)
          {
            t.AppMenuTab.Selected = false;
          }
        }
      }
    }

    /// <summary>
    /// Backstage closes first, then the view checks the click for a double click.
    /// </summary>
    private void AppButtonElement_Click(object sender, EventArgs e)
    {
      // exit BackstageView mode
      _backstageView.IsDroppedDown = false;
      _backstageView.TestForDoubleClick();
    }


    #region Private class definitions...

    #region ScrollBarPanelInternal
    /// <summary>
    /// Children are fixed by position: 0 is the scrollable panel, 1 the vertical bar and 2 the
    /// horizontal bar, and the accessors below index them that way. Scroll bar values are the
    /// negated scroll position, since positions run from a negative limit up to 0.
    /// </summary>
    private class ScrollBarPanelInternal : C1.Framework.BasePanel
    {
      private bool _forceScrollBars = false;
      private ScrollBars _scrollBars = ScrollBars.Both;
      /// <summary>
      /// Pushed to both scroll bars on every layout; -1 until set.
      /// </summary>
      private int _buttonSize = -1;
      /// <summary>
      /// Applied before each measurement, so the content size, not the previous frame's size,
      /// drives auto sizing.
      /// </summary>
      private Size _defaultSize = new Size(200, 200);

      public ScrollBarPanelInternal(C1.Framework.Style style) : base(style)
      {
        // setup children elements
        Children.Add(new ScrollablePanelInternal());
        Children.Add(new C1.Framework.ScrollBarElement(false));
        Children.Add(new C1.Framework.ScrollBarElement(true));

        ScrollablePanel.ScrollPositionChanged += new EventHandler(scrollablePanel_ScrollPositionChanged);
        ScrollBarVertical.ValueChanged += new EventHandler(scrollBar_ValueChanged);
        ScrollBarHorizontal.ValueChanged += new EventHandler(scrollBar_ValueChanged);
      }

      public ScrollBarPanelInternal() : this(null)
      {
      }

      public Size MinimumSize
      {
        get
        {
          return ScrollablePanel.MinimumSize;
        }
        set
        {
          ScrollablePanel.MinimumSize = value;
        }
      }

      public ScrollBars ScrollBars
      {
        get { return _scrollBars; }
        set
        {
          if (_scrollBars != value)
          {
            _scrollBars = value;
            SetDirty();
            Invalidate();
          }
        }
      }

      public bool ForceScrollBars
      {
        get { return _forceScrollBars; }
        set
        {
          if (_forceScrollBars != value)
          {
            _forceScrollBars = value;
            SetDirty();
            Invalidate();
          }
        }
      }

      public int ButtonSize
      {
        get { return _buttonSize; }
        set
        {
          if (_buttonSize != value)
          {
            _buttonSize = value;
            SetDirty();
          }
        }
      }

      public ScrollablePanelInternal ScrollablePanel
      {
        get { return Children[0] as ScrollablePanelInternal; }
      }

      public C1.Framework.Element ContentElement
      {
        get { return ScrollablePanel.ContentElement; }
        set { ScrollablePanel.ContentElement = value; }
      }

      public C1.Framework.ScrollBarElement ScrollBarVertical
      {
        get { return Children[1] as C1.Framework.ScrollBarElement; }
      }

      public C1.Framework.ScrollBarElement ScrollBarHorizontal
      {
        get { return Children[2] as C1.Framework.ScrollBarElement; }
      }

      /// <summary>
      /// Sequence: reset to default size, lay out the scrollable panel, size this panel to the
      /// content clipped to the parent, then decide which bars show, place everything, and set the
      /// bar ranges.
      /// </summary>
      public override void Layout(Graphics g)
      {
        if (IsDirty)
        {
          C1.Framework.Element sp = ScrollablePanel;
          C1.Framework.ScrollBarElement scrollBarHrz = ScrollBarHorizontal;
          C1.Framework.ScrollBarElement scrollBarVer = ScrollBarVertical;
          scrollBarHrz.ButtonSize = scrollBarVer.ButtonSize = ButtonSize;
          bool rtl = RightToLeft;

          // Set default size
          SetSize(_defaultSize.Width, _defaultSize.Height);

          // Forward to ScrollablePanel
          sp.Layout(g);

          // Get contentSize...
          Size contentSize = Size.Empty;
          if (ContentElement != null)
          {
            contentSize = ContentElement.Size;
            Size space = new Size();
            // Available height is the parent's height less the scrollable panel's current height;
            // both width and height are clipped to what the parent offers.
            int h = Parent.Height - Children[0].Height;
            space.Width = Math.Min(contentSize.Width, Parent.Width);
            space.Height = Math.Min(contentSize.Height, h);

            // With AutoSize, this panel takes the clipped content size, grown by its style's
            // inflation.
            if (AutoSize)
            {
              Rectangle rt = new Rectangle(Point.Empty, space);
              rt = this.RenderStyle.Inflate(rt);
              SetSizeToContent(rt.Width, rt.Height, false);
            }
          }

          // Adjust scroll bar sizes to support ZoomFactor property
          scrollBarVer.SetWidth((int)(SystemInformation.VerticalScrollBarWidth * scrollBarVer.ZoomFactor + 0.5f));
          scrollBarHrz.SetHeight((int)(SystemInformation.HorizontalScrollBarHeight * scrollBarHrz.ZoomFactor + 0.5f));

          // Figure out visible scroll bars
          Rectangle contentBounds = ContentBounds;

          // Vertical is decided first and narrows the bounds, so the horizontal test sees the
          // reduced width; a horizontal bar can then steal enough height to need a vertical bar
          // after all.
          bool showVertical = false;
          if (_scrollBars == ScrollBars.Both || _scrollBars == ScrollBars.Vertical)
          {
            showVertical = (contentSize.Height > contentBounds.Height || _forceScrollBars);
          }
          if (showVertical)
          {
            if (rtl)
            {
              contentBounds.X += scrollBarVer.Width;
            }
            contentBounds.Width -= scrollBarVer.Width;
          }

          scrollBarVer.Visible = showVertical;
          // Visibility and enablement differ when bars are forced: a forced bar shows but stays
          // disabled if the content fits.
          scrollBarVer.Enabled = contentSize.Height > contentBounds.Height;

          bool showHorizontal = false;
          if (_scrollBars == ScrollBars.Both || _scrollBars == ScrollBars.Horizontal)
          {
            showHorizontal = (contentSize.Width > contentBounds.Width || _forceScrollBars);
          }
          if (showHorizontal)
          {
            contentBounds.Height -= scrollBarHrz.Height;
            // Second chance for the vertical bar, only under ScrollBars.Both. Content 500x400 in
            // 490x410 bounds: no vertical bar at first, the horizontal bar is needed (500 > 490),
            // height drops to 410-17=393 < 400, so the vertical bar is added.
            if (!showVertical && contentSize.Height > contentBounds.Height && _scrollBars == ScrollBars.Both)
            {
              if (rtl)
              {
                contentBounds.X += scrollBarVer.Width;
              }
              contentBounds.Width -= scrollBarVer.Width;
              scrollBarVer.Visible = true;
              scrollBarVer.Enabled = true;
            }
          }

          scrollBarHrz.Visible = showHorizontal;
          scrollBarHrz.Enabled = contentSize.Width > contentBounds.Width;

          // Update bounds
          sp.Location = contentBounds.Location;
          sp.Size = contentBounds.Size;

          scrollBarVer.Height = contentBounds.Height;
          if (!rtl)
          {
            scrollBarVer.Location = new Point(contentBounds.Right, contentBounds.Y);
          }
          else
          {
            scrollBarVer.Location = new Point(contentBounds.X - scrollBarVer.Width, contentBounds.Y);
          }

          scrollBarHrz.Width = contentBounds.Width;
          scrollBarHrz.Location = new Point(contentBounds.X, contentBounds.Bottom);

          // Update scrollBar max values
          scrollBarVer.Maximum = Math.Max(0, contentSize.Height - contentBounds.Height);
          scrollBarHrz.Maximum = Math.Max(0, contentSize.Width - contentBounds.Width);

          // then on the child elements
          foreach (C1.Framework.Element child in Children)
          {
            child.Layout(g);
          }

          SetDirty(false);
        }
      }

      /// <summary>
      /// Position (0,-120) becomes vertical value 120. The resulting ValueChanged writes the same
      /// point back, and the ScrollPosition setter ignores unchanged values, so the two handlers do
      /// not loop.
      /// </summary>
      private void scrollablePanel_ScrollPositionChanged(object sender, EventArgs e)
      {
        Point p = ScrollablePanel.ScrollPosition;

        ScrollBarHorizontal.Value = -p.X;
        ScrollBarVertical.Value = -p.Y;
      }

      private void scrollBar_ValueChanged(object sender, EventArgs e)
      {
        ScrollablePanel.ScrollPosition = new Point(-ScrollBarHorizontal.Value, -ScrollBarVertical.Value);
      }
    }
    #endregion

    #region ScrollablePanelInternal
    /// <summary>
    /// Scrolls a single content element by offsetting it. The offset on each axis stays between
    /// _scrollLimit (0 or negative) and 0, and changes raise ScrollPositionChanged.
    /// </summary>
    private class ScrollablePanelInternal : C1.Framework.BasePanel
    {
      private Point _scrollPosition = new Point();
      /// <summary>
      /// Most negative offset allowed per axis, recomputed in each layout from how far the children
      /// overhang the content bounds.
      /// </summary>
      private Point _scrollLimit;
      /// <summary>
      /// Limits Layout to one extra pass when clamping moves the scroll position.
      /// </summary>
      private bool _inRecursion = false;

      public ScrollablePanelInternal(C1.Framework.Style s) : base(s)
      {
      }

      public ScrollablePanelInternal() : this(null)
      {
      }

      /// <summary>
      /// Content is sized to this panel, but never smaller than MinimumSize plus the opposite bar's
      /// thickness: a 550x350 minimum with 17 px bars gives at least 567x367. The parent is
      /// expected to be a ScrollBarPanelInternal.
      /// </summary>
      public override void Layout(Graphics g)
      {
        if (IsDirty)
        {
          SizeToParent();

          // get the content size
          Size contentSize = Size;
          ScrollBarPanelInternal sbp = Parent as ScrollBarPanelInternal;
          contentSize.Width = Math.Max(MinimumSize.Width + sbp.ScrollBarVertical.Width, contentSize.Width);
          contentSize.Height = Math.Max(MinimumSize.Height + sbp.ScrollBarHorizontal.Height, contentSize.Height);

          ContentElement.Size = contentSize;
          LayoutChildren(g);

          Point limit = Point.Empty;
          bool rtl = RightToLeft;
          Rectangle contentBounds = ContentBounds;
          Point p = contentBounds.Location;
          // In right-to-left, children are anchored to the right edge, and a negative scroll X
          // moves them right. Bounds 0..400, scroll -50 and a 600 px child give p.X 450 and child
          // X -150.
          p.X += rtl ? contentBounds.Width - ScrollPosition.X : ScrollPosition.X;
          p.Y += ScrollPosition.Y;

          foreach (C1.Framework.Element child in Children)
          {
            child.Location = rtl ? new Point(p.X - child.Width, p.Y) : p;
            // Limit starts at 0 and takes the smallest overhang: a 600 px child in 400 px of
            // height gives -200.
            limit.X = Math.Min(limit.X, contentBounds.Width - child.Width);
            limit.Y = Math.Min(limit.Y, contentBounds.Height - child.Height);
          }
          _scrollLimit = limit;

          // Reassigning clamps to the newly computed limit. If content shrank and the position
          // moved, one more layout places the children at the clamped offset; that inner pass
          // clears the dirty flag.
          Point sp = ScrollPosition;
          ScrollPosition = sp; // validate
                               // Adjusting max scroll values changes scrollPosition on ScrollBarElement.
                               // In that case I have to layout again
          if (!_inRecursion && ScrollPosition != sp)
          {
            _inRecursion = true;
            Layout(g);
            _inRecursion = false;
          }
          else
          {
            SetDirty(false);
          }
        }
      }

      /// <summary>
      /// Scroll amount is wheel notches times system scroll lines times 10 px, and ten times that
      /// with Shift. One 120-unit notch with 3 lines gives +30 on Y, and on X with Ctrl. Integer
      /// division makes deltas smaller than one notch scroll nothing.
      /// </summary>
      public override bool OnMouseWheel(MouseEventArgs e)
      {
        int delta = e.Delta / SystemInformation.MouseWheelScrollDelta;
        delta *= SystemInformation.MouseWheelScrollLines;
        if ((Control.ModifierKeys & Keys.Shift) != 0)
        {
          delta *= 10;
        }

        Point p = ScrollPosition;
        if ((Control.ModifierKeys & Keys.Control) != 0)
        {
          p.X += delta * 10;
        }
        else
        {
          p.Y += delta * 10;
        }

        // Returns true only if the whole requested position was accepted; a move that clamping cut
        // short still scrolls but returns false.
        if (p != ScrollPosition)
        {
          ScrollPosition = p;
          if (p == ScrollPosition)
          {
            return true;
          }
        }
        return false;
      }

      /// <summary>
      /// When the content reports a non-empty scroll origin, the area above and left of it stays
      /// fixed. Painting is split into four clipped passes: the corner unscrolled, the top band
      /// shifted only horizontally, the left band shifted only vertically, and the rest shifted
      /// both ways. The saved clip is restored after each pass. Otherwise the normal render runs.
      /// </summary>
      public override void Render(Graphics g, Rectangle rect)
      {
        if (ContentElement != null && ScrollPosition != Point.Empty)
        {
          Point csp = ContentElement.GetScrollOrigin();
          if (csp != Point.Empty)
          {
            Point sp = ScrollPosition;
            // In right-to-left, the horizontal offset is mirrored against the scroll limit.
            if (RightToLeft)
              sp.X = _scrollLimit.X - ScrollPosition.X;

            Rectangle cr = ContentElement.Bounds;
            cr.Location = rect.Location;

            Region r = g.Clip;
            Rectangle r1, r2;
            Point csp2 = new Point();
            csp2.Offset(csp);
            csp2.Offset(rect.Location);
            if (RightToLeft)
            {
              // Content narrower than the area is pushed to the right edge in right-to-left.
              if (cr.Width < rect.Width)
              {
                sp.X += rect.Width - cr.Width;
                csp2.X += sp.X;
              }
            }

            // First part of content: intersection between original content and scrolled one
            if (csp.X > 0 && csp.Y > 0)
            {
              r1 = r2 = cr;
              r1.Size = new Size(csp2.X, csp2.Y);
              g.IntersectClip(r1);
              ContentElement.Render(g, r2);
              g.Clip = r;
            }

            // Second part of content: horizontal band after original content
            if (csp.Y > 0)
            {
              r1 = r2 = cr;
              r1.X = csp2.X;
              r1.Height = csp2.Y;
              g.IntersectClip(r1);
              r2.Offset(sp.X, 0);
              ContentElement.Render(g, r2);
              g.Clip = r;
            }

            // Third part of content: vertical band after original content
            if (csp.X > 0)
            {
              r1 = r2 = cr;
              r1.Y = csp2.Y;
              r1.Width = csp2.X;
              g.IntersectClip(r1);
              r2.Offset(0, sp.Y);
              ContentElement.Render(g, r2);
              g.Clip = r;
            }

            // Fourth part of content
            r2 = cr;
            r1 = new Rectangle(csp2.X, csp2.Y,
                               rect.Width - csp.X, rect.Height - csp.Y);
            g.IntersectClip(r1);
            r2.Offset(sp);
            ContentElement.Render(g, r2);
            g.Clip = r;

            return;
          }
        }

        base.Render(g, rect);
      }

      // properties
      public Size MinimumSize { get; set; }

      /// <summary>
      /// Each axis is clamped to [limit, 0]: with limit (0,-200), setting (10,-250) stores
      /// (0,-200). The event is raised and the panel marked dirty only when the clamped value
      /// differs.
      /// </summary>
      public Point ScrollPosition
      {
        get
        {
          return _scrollPosition;
        }
        set
        {
          value.X = Math.Min(0, Math.Max(value.X, _scrollLimit.X));
          value.Y = Math.Min(0, Math.Max(value.Y, _scrollLimit.Y));
          if (value != _scrollPosition)
          {
            _scrollPosition = value;
            OnScrollPositionChanged(EventArgs.Empty);
            SetDirty(true, true);
          }
        }
      }

      /// <summary>
      /// Holds at most one child; the setter clears first, so assigning null removes the content.
      /// </summary>
      public C1.Framework.Element ContentElement
      {
        get
        {
          if (Children.Count > 0)
          {
            return Children[0];
          }
          return null;
        }
        set
        {
          Children.Clear();
          if (value != null)
          {
            Children.Add(value);
          }
        }
      }

      public void ScrollIntoView(C1.Framework.Element e)
      {
        if (e != null)
        {
          // Bounds are taken relative to this panel so they compare directly with ContentBounds.
          Rectangle r = e.GetBounds(this);
          ScrollIntoView(r);
        }
      }
      public void ScrollIntoView(Rectangle r)
      {
        C1.Framework.Element el = ContentElement;
        Point csp = (el != null) ? el.GetScrollOrigin() : Point.Empty;
        Rectangle cb = ContentBounds;
        // With a scroll origin, only the region right of and below it counts as visible.
        if (csp != Point.Empty)
        {
          cb = new Rectangle(csp.X, csp.Y, cb.Width - csp.X, cb.Height - csp.Y);
        }

        Point delta = Point.Empty;
        // Bottom overflow shifts up, then the top is checked with that shift applied, so a
        // too-tall element is top-aligned. Visible 0..400: an element at 350..450 gives -50, one
        // at 380..880 gives -380.
        if (r.Bottom > cb.Bottom) { delta.Y = cb.Bottom - r.Bottom; }
        if (r.Top + delta.Y < cb.Top) { delta.Y = cb.Top - r.Top; }
        if (!RightToLeft)
        {
          if (r.Right > cb.Right) { delta.X = cb.Right - r.Right; }
          if (r.Left + delta.X < cb.Left) { delta.X = cb.Left - r.Left; }
        }
        else
        {
          // Signs are mirrored because in right-to-left layout a more negative X moves content
          // right.
          if (r.Left < cb.Left) { delta.X = r.Left - cb.Left; }
          if (r.Right - delta.X > cb.Right) { delta.X = r.Right - cb.Right; }
        }

        // Delta is added to the current position and passed through the clamping setter.
        if (delta != Point.Empty)
        {
          delta.Offset(ScrollPosition);
          ScrollPosition = delta;
        }
      }

      public bool SmoothScrolling
      {
        get
        {
          // Looks for an ancestor of the framework ScrollBarPanel type; with none found, the
          // getter reports false and the setter does nothing.
          C1.Framework.ScrollBarPanel p = (C1.Framework.ScrollBarPanel)GetParentOfType(typeof(C1.Framework.ScrollBarPanel));
          if (p == null)
            return false;
          return p.ScrollBarVertical.SmoothScrolling;
        }
        set
        {
          C1.Framework.ScrollBarPanel p = (C1.Framework.ScrollBarPanel)GetParentOfType(typeof(C1.Framework.ScrollBarPanel));
          if (p != null)
          {
            p.ScrollBarVertical.SmoothScrolling = p.ScrollBarHorizontal.SmoothScrolling = value;
          }
        }
      }
      #region Events ScrollPositionChanged
      public event EventHandler ScrollPositionChanged;

      protected void OnScrollPositionChanged(EventArgs e)
      {
        if (ScrollPositionChanged != null)
          ScrollPositionChanged(this, e);
      }

      #endregion Events ScrollPositionChanged
    }
    #endregion

    #region CaptionPanel class

    private class CaptionPanel : C1.Framework.RowPanel
    {
      private XBackstageView _appMenu;

      public CaptionPanel(XBackstageView appMenu)
      {
        HitTestable = true;
        _appMenu = appMenu;
      }

      private C1Ribbon Ribbon
      {
        get
        {
          return _appMenu.XRibbon.Ribbon;
        }
      }

      private C1RibbonForm Form
      {
        get
        {
          return (C1RibbonForm)Ribbon.RibbonForm;
        }
      }

      /// <summary>
      /// Draws the form title, but draws nothing when no ribbon form exists, the caption is empty,
      /// the form has no border, or under 20 scaled pixels remain after the offsets.
      /// </summary>
      public override void RenderContent(Graphics g, Rectangle r)
      {
        // base rendering
        base.RenderContent(g, r);

        if (Form == null) return;

        // helper items
        C1Ribbon ribbon = Ribbon;
        bool dummy = ribbon.ChildCaptionInSquareBrackets;
        XRibbon xrib = ribbon.XRibbon;
        C1RibbonForm form = Form;

        // check if caption is empty or not
        string caption = form.FormTitle.WindowCaption;
        if (caption.Length == 0) return;

        // check if border is visible
        if (!ribbon.FormHasBorder) return;

        HorizontalAlignment alignment = ribbon.CaptionAlignment;
        bool rtl = ribbon.Rtl;
        // In right-to-left, Left and Right alignment swap; Center is unchanged.
        if (rtl)
        {
          if (alignment == HorizontalAlignment.Left)
          {
            alignment = HorizontalAlignment.Right;
          }
          else if (alignment == HorizontalAlignment.Right)
          {
            alignment = HorizontalAlignment.Left;
          }
        }

        // horz. alignment
        int offset1 = ribbon.RibbonStyle.ConstSet[StyleConst.FormTextOffsetX];
        // Half the offset, rounded up. With offset1 7, offset2 is 4: Left moves X by 7 and narrows
        // by 11, Center moves by 4 and narrows by 8, Right moves by 4 and narrows by 11.
        int offset2 = (offset1 + 1) / 2;
        switch (alignment)
        {
          case HorizontalAlignment.Center:
            r.X += offset2;
            r.Width -= (offset2 + offset2);
            break;
          case HorizontalAlignment.Left:
            r.X += offset1;
            r.Width -= (offset1 + offset2);
            break;
          case HorizontalAlignment.Right:
            r.X += offset2;
            r.Width -= (offset1 + offset2);
            break;
        }

        if (r.Width < Util.Scale(20))
          return; // no space to render title

        // other elements
        Font font = form.CaptionFontInner;
        RibbonStyle rs = ribbon.RibbonStyle;
        Color c = rs.ColorSet[form.CaptionActive ? StyleColor.FormActiveTitleText : StyleColor.FormInactiveTitleText];
        TextFormatFlags dtFlags = TextFormatFlags.SingleLine
          | TextFormatFlags.EndEllipsis;

        // Outside the default DPI mode the text is centered vertically; in the default mode it is
        // shifted down by the style's Y offset instead.
        if (Util.DpiMode != DpiMode.Default)
        {
          dtFlags |= TextFormatFlags.VerticalCenter;
        }
        else
        {
          // vert. alignment
          int offsetY = rs.ConstSet[StyleConst.FormTextOffsetY];
          r.Height -= offsetY;
          r.Y += offsetY;
        }

        if (alignment == HorizontalAlignment.Center)
        {
          dtFlags |= TextFormatFlags.HorizontalCenter;
        }
        else if (alignment == HorizontalAlignment.Right)
        {
          dtFlags |= TextFormatFlags.Right;
        }

        if (rtl)
        {
          dtFlags |= TextFormatFlags.RightToLeft;
        }

        // drawing
        TextRenderer.DrawText(g, caption, font, r, c, dtFlags);
      }
    }

    #endregion

    #region LeftPanel class

    /// <summary>
    /// Docks the application button at the top and the tab list in the fill area. The 16 px spacer
    /// and the bottom list are both docked at the bottom.
    /// </summary>
    private class LeftPanel : C1.Framework.DockPanel
    {
      public LeftPanel()
      {
        LeftPane = new XRibbonColumnPanel("Left Pane");
        LeftBottomPane = new XRibbonColumnPanel("Left Bottom Pane");
        AppButtonElement = new AppButtonElement();
        ArrowElement = new C1.Framework.ImageElement();
        // The back arrow is a child of the button, so it shares the button's hover and click area.
        AppButtonElement.Children.Add(ArrowElement);

        // Vertical spacer to separate LeftPane and LeftBottomPane
        C1.Framework.RowPanel rowPanel = new C1.Framework.RowPanel();
        rowPanel.Height = Util.Scale(16);

        AddChild(AppButtonElement, DockStyle.Top);
        AddChild(LeftPane, DockStyle.Fill);
        AddChild(rowPanel, DockStyle.Bottom);
        AddChild(LeftBottomPane, DockStyle.Bottom);
      }

      #region Children elements
      public C1.Framework.ColumnPanel LeftPane { get; private set; }

      public C1.Framework.ColumnPanel LeftBottomPane { get; private set; }

      public AppButtonElement AppButtonElement { get; private set; }

      public C1.Framework.ImageElement ArrowElement { get; private set; }
      #endregion Children elements

      // helper method
      public int GetMinHeight()
      {
        // Sum of the bottom list, the application button and every tab-list child; the spacer row
        // is not counted. A 60 px bottom list, a 40 px button and five 30 px tabs give 250.
        int height = LeftBottomPane.Height + AppButtonElement.Height;
        foreach (C1.Framework.Element child in LeftPane.Children)
        {
          height += child.Height;
        }
        return height;
      }
    }

    /// <summary>
    /// Application button that also acts as a selectable item and an accessible element. Selection
    /// changes raise ItemSelected and repaint only when the value actually changes. The explicit
    /// accessibility members forward to protected virtual properties so subclasses can override
    /// them.
    /// </summary>
    private class AppButtonElement : C1.Framework.ButtonElement, ISelectableItem, IRibbonAccessibleElement
    {
      private bool _selected;
      private ElementAccessibleObject _accObject;

      #region ISelectableItem
      bool ISelectableItem.Selected
      {
        get
        {
          return _selected;
        }
        set
        {
          if (_selected != value)
          {
            _selected = value;
            OnItemSelected();
            Invalidate();
          }
        }
      }

      bool ISelectableItem.HasRightContent
      {
        get
        {
          return false;
        }
      }

      bool ISelectableItem.ContentContainsFocus
      {
        get
        {
          return false;
        }
      }

      void ISelectableItem.FocusToContent()
      {
      }

      public event EventHandler ItemSelected;
      private void OnItemSelected()
      {
        if (ItemSelected != null)
        {
          ItemSelected(this, EventArgs.Empty);
        }
      }
      #endregion ISelectableItem

      #region IRibbonAccessibleElement
      C1.Framework.Element IRibbonAccessibleElement.Element
      {
        get { return this; }
      }
      AccessibleObject IRibbonAccessibleElement.AccessibleObject
      {
        get { return this.AccObject; }
      }
      AccessibleRole IRibbonAccessibleElement.Role
      {
        get { return this.AccRole; }
      }
      string IRibbonAccessibleElement.Name
      {
        get { return this.AccName; }
      }
      string IRibbonAccessibleElement.Value
      {
        get
        {
          return this.AccValue;
        }
        set
        {
          this.AccValue = value;
        }
      }
      AccessibleStates IRibbonAccessibleElement.State
      {
        get { return this.AccState; }
      }
      ArrayList IRibbonAccessibleElement.Children
      {
        get { return this.AccChildren; }
      }
      string IRibbonAccessibleElement.DefaultAction
      {
        get { return this.AccDefaultAction; }
      }
      void IRibbonAccessibleElement.DoDefaultAction()
      {
        DoAccDefaultAction();
      }

      void IRibbonAccessibleElement.Focus()
      {
        if (IsEnabled && IsFocusable) Focus();
      }
      #endregion IRibbonAccessibleElement

      protected virtual AccessibleObject AccObject
      {
        get
        {
          // Created on first request and reused afterwards.
          if (this._accObject == null)
            this._accObject = new ElementAccessibleObject(this);
          return this._accObject;
        }
      }

      protected virtual AccessibleRole AccRole
      {
        get
        {
          return AccessibleRole.PushButton;
        }
      }

      protected virtual string AccName
      {
        get
        {
          // always use the Text property to allow overriding it
          if (Text == null || Text.Length <= 0)
            return "Application Button";
          return Util.RemoveHotKeyPrefix(Text);
        }
      }

      protected virtual string AccValue
      {
        get { return string.Empty; }
        set { }
      }

      protected virtual AccessibleStates AccState
      {
        get
        {
          AccessibleStates str = AccessibleStates.None;
          // Disabled takes precedence, so a disabled button is never reported as hot-tracked.
          if (!IsEnabled)
            str |= AccessibleStates.Unavailable;
          else if (IsHot)
            str |= AccessibleStates.HotTracked;

          return str;
        }
      }

      protected virtual ArrayList AccChildren
      {
        get
        {
          return null;
        }
      }

      protected virtual string AccDefaultAction
      {
        get { return "Press"; }
      }

      protected virtual void DoAccDefaultAction()
      {
        // The accessible default action does nothing while the button is disabled.
        if (IsEnabled)
          OnClick();
      }
    }

    #endregion
    #endregion

  }
}
