/*
 * A drop-down element that stands in for a ribbon group. It shows a vertical button with the group
 * icon, the caption wrapped over two lines, and an arrow, and its popup pane holds the group
 * itself. AssignGroup must run before key tips, tooltips, accessibility, layout or styling, since
 * all of them read _group. Caption wrapping is deferred: AssignGroup sets NeedWrapText, and
 * whichever of Layout or Render runs first with a Graphics splits the text between the two text
 * elements. UpdateStyle picks colors from the pressed, hot and enabled states per named style, and
 * ApplyStyleSet sizes every sub-element from the style set's constants.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using C1.Framework;
using C1.Win.Ribbon.Localization;

namespace C1.Win.Ribbon
{
  internal class XRibbonGroupButton : XRibbonDropDownBase
  {
    private ColumnPanel _iconPanel;
    private IconElementWithStates _iconElement;
    private TextElement _textElement;
    /// <summary>
    /// Second caption line; it shares the bottom row with the arrow.
    /// </summary>
    protected TextElement _text2Element;
    private ImageElement _arrowElement;
    protected RowPanel _bottomCell;

    private XRibbonGroup _group;

    internal XRibbonGroupButton(IRibbonItem ribbonItem)
      : base(ribbonItem)
    {
    }

    /// <summary>
    /// Children order is the vertical order: icon box, first caption line, then the bottom row with
    /// the second line and the arrow.
    /// </summary>
    protected override void Initialize()
    {
      base.Initialize();

      _iconElement = new IconElementWithStates(RibbonItem);
      _textElement = new TextElement();
      _arrowElement = new ImageElement();
      _text2Element = new TextElement();
      _bottomCell = new RowPanel();

      _iconPanel = new ColumnPanel();
      _iconPanel.Children.Add(_iconElement);

      DropDownButton.Orientation = Orientation.Vertical;
      DropDownButton.Children.Add(_iconPanel);
      DropDownButton.Children.Add(_textElement);
      DropDownButton.Children.Add(_bottomCell);

      Children.Add(DropDownButton);

      _bottomCell.Children.Add(_text2Element);
      _bottomCell.Children.Add(_arrowElement);
    }

    internal void AssignGroup(XRibbonGroup group)
    {
      _group = group;
      // The group becomes the drop-down pane's content, so opening the button shows the whole
      // group.
      DropDownPane.Children.Add(group);
      _textElement.Text = group.Text;
      // Cleared here and filled when the deferred wrap runs.
      _text2Element.Text = string.Empty;
      NeedWrapText = true;
      UpdateToolTip();
      // Visibility is copied once; later changes to the group are not followed here.
      Visible = group.Visible;
    }

    internal override bool IsDraggable => false;

    /// <summary>
    /// Empty when not visible; otherwise the group's own key tip, or one derived from the caption's
    /// mnemonic when that is empty.
    /// </summary>
    internal override string GetFinalKeyTip()
    {
      string res = string.Empty;
      if (IsVisible)
      {
        res = _group.GroupKeyTip;
        if (res.Length == 0)
        {
          res = RibbonUtil.GetKeyTipFromMnemonic(_group.Text);
        }
      }

      return res;
    }

    internal override Point GetKeyTipLocation(Size size, Rectangle rc)
    {
      // Centers the tip horizontally and lets it hang over the bottom edge; e.g. rc (10,20,60,80)
      // and size 20x12 give x = 20+10 = 30 and y = 100-4-1 = 95.
      int x = (rc.Width - size.Width) / 2 + rc.X;
      int y = rc.Bottom - size.Height / 3 - 1;
      return new Point(x, y);
    }

    internal override string GetItemKeyTip() => _group.GroupKeyTip;

    internal override string GetItemKeyLabel() => _group.Text;

    internal override void EnumerateKeyTipElements(List<IKeyTipOwner> list) =>
      _group.EnumerateKeyTipElements(list);

    protected override AccessibleRole AccRole => AccessibleRole.ButtonDropDownGrid;

    protected override string AccName => Util.RemoveHotKeyPrefix(_group.Text);

    internal XRibbonGroup Group => _group;

    /// <summary>
    /// Falls back to the caption without its hotkey prefix when the group has no tooltip.
    /// </summary>
    internal void UpdateToolTip()
    {
      string tt = _group.GroupToolTip;
      if (tt.Length == 0)
      {
        tt = Util.RemoveHotKeyPrefix(_group.Text);
      }

      ToolTip = tt;
    }

    internal override XRibbonDropDownPane CreateDropDownPane() => new XRibbonGroupPopupPane(this);

    internal override BasePopupForm CreatePopupForm() => new GroupPopupForm(this);

    internal override Element GetDropDownSpot() => _arrowElement;

    internal override void OnDroppedDown()
    {
      base.OnDroppedDown();
      // The group, now shown inside the popup, starts without its hot state.
      _group.IsHot = false;
    }

    public override void Layout(Graphics g)
    {
      // The flag is cleared before wrapping, so the split happens once per AssignGroup whether
      // Layout or Render comes first.
      if (NeedWrapText)
      {
        NeedWrapText = false;
        Util.WrapText(g, _group.Text, _textElement, _text2Element);
      }

      base.Layout(g);
    }

    public override void Render(Graphics g, Rectangle r)
    {
      if (NeedWrapText)
      {
        NeedWrapText = false;
        Util.WrapText(g, _group.Text, _textElement, _text2Element);
      }

      base.Render(g, r);
    }

    /// <summary>
    /// Returns false for style names it does not handle.
    /// </summary>
    protected override bool UpdateStyle(DynamicStyle ds, Element te)
    {
      RibbonStyle rs = ((XStyleSet)ds.Owner).RibbonStyle;
      StyleColorSet cs = rs.ColorSet;

      switch (ds.Name)
      {
        case "GroupButtonInner":
          // A one-unit scaled border on a single side in the group separator color; when disabled,
          // the back brush is left unchanged.
          ds.Border = Util.ThickScale(0, 0, 1, 0);
          ds.BorderBrush = cs.GetBrush(StyleColor.GroupSeparator);
          if (IsEnabled)
          {
            if (IsDroppedDown)
            {
              ds.BackBrushProvider = rs.BrushSet.GetBrushProvider(StyleBrush.GroupButtonPressed);
            }
            else if (IsHot)
            {
              ds.BackBrushProvider = rs.BrushSet.GetBrushProvider(StyleBrush.GroupButtonHot);
            }
            else
            {
              ds.BackBrushProvider = rs.BrushSet.GetBrushProvider(StyleBrush.GroupButton);
            }
          }

          break;
        case "GroupButtonText":
        case "CenteredText":
          if (IsEnabled)
          {
            if (IsDroppedDown)
            {
              ds.ForeColor = cs[StyleColor.PressedText];
            }
            else if (IsHot)
            {
              ds.ForeColor = cs[StyleColor.HotText];
            }
            else
            {
              ds.ForeColor = cs[StyleColor.Text];
            }
          }
          else
          {
            ds.ForeColor = cs[StyleColor.DisabledText];
          }

          break;
        case "DropDownArrow":
          // Dropped-down wins over disabled: a pressed button uses the pressed glyph color even if
          // IsEnabled is false.
          ds.BackImage = rs.GlyphSet.GetColored(
            StyleGlyph.SmallArrowDown,
            cs[IsDroppedDown ?
              StyleColor.GlyphPressed :
              IsEnabled ?
                IsHot ? StyleColor.GlyphHot : StyleColor.Glyph :
                StyleColor.GlyphDisabled],
            false);
          break;
        default:
          return false;
      }

      return true;
    }

    protected bool HasImage => !_iconElement.IsDefaultImage;

    internal override void ApplyStyleSet(XStyleSet xss)
    {
      RibbonStyle rs = xss.RibbonStyle;

      // Example: ContentAreaHeight 100 with paddings 4 and 6 gives a button height of 90.
      int contH = rs.ConstSet[StyleConst.ContentAreaHeight];
      contH -= xss[XRibbonStyles.TabContentArea].Padding.Height;
      contH -= xss[XRibbonStyles.TabPagesArea].Padding.Height;
      Height = contH;
      Style = xss[XGroupStyles.GroupButtonOuter];
      DropDownButton.Height = -1;
      DropDownButton.Style = xss[XGroupStyles.GroupButtonInner];

      _iconPanel.Width = rs.ConstSet[StyleConst.GroupButtonBoxSize];
      _iconPanel.Height = rs.ConstSet[StyleConst.GroupButtonBoxSize];
      _iconPanel.Style = xss[XGroupStyles.GroupImageBox];
      int iconSize = Util.Scale(16);
      _iconElement.Style = xss[XGroupStyles.GroupImage];

      // On the QAT the icon turns monochrome only on dark themes; elsewhere a non-transparent
      // drop-down palette color tints it.
      if(IsHostedInQAT)
      {
        _iconElement.ShowAsMonochrome = ShowAsMonochrome.OnDarkTheme;
      }
      else
      {
        Color crSub = rs != null ? rs.GetPaletteColor(StyleImagePalette.DropDown) : Color.Transparent;
        if (crSub.A != 0)
        {
          _iconElement.Style.ForeColor = crSub;
        }
        _iconElement.ShowAsMonochrome = ShowAsMonochrome.OnMatchedControlColor;
      }

      IconSet icons = _group.Icons;
      if (icons != null)
      {
        _iconElement.AddVisualStateGroup(IconVisualState.Normal, icons);
        // The icon shows only when a non-default image resolved; without an IconSet its visibility
        // is left as is.
        _iconElement.Visible = HasImage;
      }

      _iconElement.AllowImageScaling = AllowImageScaling;
      _iconElement.ChangeSize(new Size(iconSize, iconSize));

      _textElement.Style = xss[XGroupStyles.GroupButtonText];
      // Each text line is one font height plus the style's vertical padding.
      _textElement.Height = _textElement.Style.InflateHeight(xss.TextFontHeight);
      _text2Element.Style = xss[XCommonStyles.CenteredText];
      _text2Element.Height = _text2Element.Style.InflateHeight(xss.TextFontHeight);

      _arrowElement.Image = null;
      _arrowElement.Style = xss[XCommonStyles.DropDownArrow];
      _arrowElement.Width = _arrowElement.Style.InflateWidth(
        rs.GlyphSet.GetSize(StyleGlyph.SmallArrowDown).Width);
      _arrowElement.Height = xss.TextFontHeight;
      _bottomCell.Style = xss[XElementStyles.Text2ArrowCell];
    }
  }
}
