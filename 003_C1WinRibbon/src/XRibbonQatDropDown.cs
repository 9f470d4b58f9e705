/*
 * The QAT customize arrow button. Its menu is rebuilt on every ClickDropDown: one toggle per
 * parent-visible, non-separator RibbonItem in qat.MenuItems, pressed when that item is already on
 * the QAT. A group button counts as on the QAT when its inner group is. Optional above/below and
 * minimize entries follow the toggles. Each toggle carries its source item in Tag, which
 * tb_ElementClicked uses to add the item to Qat.Items or to remove and dispose the matching entry.
 * ClickDropDown depends on the pane that CreateDropDownPane stored in _pane.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using C1.Framework;
using C1.Win.Ribbon.Localization;

namespace C1.Win.Ribbon
{
  internal class XRibbonQatDropDown : XRibbonDropDownBase
  {
    private ImageElement _arrowElement;
    private XRibbonMenuPane _pane;

    internal XRibbonQatDropDown(IRibbonItem ribbonItem)
      : base(ribbonItem)
    {
      _arrowElement = new ImageElement();
      DropDownButton.Children.Add(_arrowElement);
      Children.Add(DropDownButton);
      ToolTip = Strings.RibbonCustomization.CustomizeQat;
    }

    /// <summary>
    /// Fixed key tip for the customize button.
    /// </summary>
    internal override string GetItemKeyTip() => "00";

    protected override string AccName => "Customize Toolbar";

    internal override bool CanBeAddedToQat => false;

    internal override bool IsDraggable => false;

    internal override bool SupportsImageProperty() => false;

    internal override bool SupportsLargeImage() => false;

    internal override bool SupportsMediumImage() => false;

    internal override Element ContentElement => DropDownButton;

    /// <summary>
    /// Kept so ClickDropDown can refill it before each opening.
    /// </summary>
    internal override XRibbonDropDownPane CreateDropDownPane()
    {
      _pane = new XRibbonMenuPane(this);
      return _pane;
    }

    internal override BasePopupForm CreatePopupForm() => new MenuPopupForm(this);

    protected override bool UpdateStyle(DynamicStyle ds, Element te)
    {
      RibbonStyle rs = ((XStyleSet)ds.Owner).RibbonStyle;
      StyleColorSet cs = rs.ColorSet;

      switch (ds.Name)
      {
        case "QatDropDown":
          // Below the ribbon or in the chevron the regular brushes are used, otherwise the form
          // brushes; in both cases only hot or pressed states set a background.
          if (((C1Ribbon)RibbonItem.RibbonControl).Qat.BelowRibbon || IsHostedInShevron)
          {
            if (IsDroppedDown)
            {
              ds.BackBrushProvider = rs.BrushSet.GetBrushProvider(StyleBrush.Pressed);
            }
            else if (IsHot)
            {
              ds.BackBrushProvider = rs.BrushSet.GetBrushProvider(StyleBrush.Hot);
            }
          }
          else
          {
            if (IsDroppedDown)
            {
              ds.BackBrushProvider = rs.BrushSet.GetBrushProvider(StyleBrush.FormPressedButton);
            }
            else if (IsHot)
            {
              ds.BackBrushProvider = rs.BrushSet.GetBrushProvider(StyleBrush.FormHotButton);
            }
          }

          break;
        case "QatDropDownArrow":
          StyleColor crIdx;
          if (((C1Ribbon)RibbonItem.RibbonControl).Qat.BelowRibbon || IsHostedInShevron)
          {
            crIdx = IsDroppedDown
              ? StyleColor.GlyphPressed
              : IsHot
                ? StyleColor.GlyphHot
                : IsEnabled
                  ? StyleColor.Glyph
                  : StyleColor.GlyphDisabled;
          }
          else
          {
            // In the form placement the glyph color depends only on IsEnabled.
            crIdx = IsEnabled ? StyleColor.FormActiveGlyph : StyleColor.FormDisabledGlyph;
          }

          ds.BackImage = rs.GlyphSet.GetColored(
            StyleGlyph.CustomizeQatArrow,
            cs[crIdx],
            false);
          break;
        default:
          return false;
      }

      return true;
    }

    internal override void ApplyStyleSet(XStyleSet xss)
    {
      DropDownButton.SetFlags(ElementFlags.TabStop, true);

      RibbonStyle rs = xss.RibbonStyle;
      Style = xss[XQatStyles.QatDropDownOuter];
      DropDownButton.Style = xss[XQatStyles.QatDropDown];
      DropDownButton.Height = rs.ConstSet[StyleConst.QatItemHeight];
      _arrowElement.Style = xss[XQatStyles.QatDropDownArrow];
      _arrowElement.Size = rs.GlyphSet.GetSize(StyleGlyph.CustomizeQatArrow);
    }

    protected override void ProcessPressedChanged() =>
      _arrowElement.IsPressed = DropDownButton.IsPressed;

    internal override void ClickDropDown()
    {
      // Toggles are recreated on each opening, so their pressed states reflect the current QAT
      // contents.
      _pane.Items.Clear();
      bool hasAnyToggles = false;
      var ribbon = (C1Ribbon)RibbonItem.RibbonControl;
      RibbonQat qat = ribbon.Qat;
      foreach (var val in qat.MenuItems)
      {
        var item = val as RibbonItem;
        // ParentVisible is reached through the interface cast.
        if (item != null && ((IRibbonItem)item).ParentVisible && !(item is RibbonSeparator))
        {
          var tb = new XRibbonToggleButton(RibbonItem);
          var gtb = item as RibbonQatGroupButton;
          string text = string.Empty;
          if (gtb != null)
          {
            tb.Pressed = qat.Items.Contains(gtb.InnerGroup);
            text = Util.RemoveHotKeyPrefix(gtb.InnerGroup.Text);
          }
          else
          {
            tb.Pressed = qat.Items.Contains(item);
            // The caption comes from a Label property if the type has one, else Text; an empty
            // result falls back to the tooltip with ampersands escaped so they are not read as
            // hotkey prefixes.
            var prop = item.GetType().GetProperty("Label");
            if (prop == null)
            {
              prop = item.GetType().GetProperty("Text");
            }

            text = (string)prop.GetValue(item, new object[] { });
            text = Util.RemoveHotKeyPrefix(text);
            if (text.Length == 0)
            {
              text = Util.EscapeAmpersands(item.ToolTip);
            }
          }

          tb.Text = text;
          tb.ElementClicked += tb_ElementClicked;
          tb.Tag = item;
          _pane.Items.Add(tb);
          hasAnyToggles = true;
        }
      }

      // The header label is inserted at index 0 after the toggles, and the separator is added only
      // when a below or minimize option is enabled.
      if (hasAnyToggles)
      {
        if (qat.ShowBelowItem || qat.ShowMinimizeItem)
        {
          _pane.Items.Add(new XRibbonSeparator(RibbonItem));
        }

        var lc = new XRibbonLabel(RibbonItem);
        lc.Text = Strings.RibbonCustomization.CustomizeQat + "   ";
        _pane.Items.Insert(0, lc);
      }

      if (qat.ShowBelowItem)
      {
        var tb1 = new XRibbonButton(RibbonItem);
        tb1.ElementClicked += belowRibbonButton_ItemClicked;
        tb1.Text = qat.BelowRibbon
          ? Strings.RibbonCustomization.ShowAboveRibbon
          : Strings.RibbonCustomization.ShowBelowRibbon;
        _pane.Items.Add(tb1);
      }

      // The minimize entry needs both the ribbon's AllowMinimize and the QAT's ShowMinimizeItem.
      if (ribbon.AllowMinimize && qat.ShowMinimizeItem)
      {
        _pane.Items.Add(new XRibbonSeparator(RibbonItem));
        var tb2 = new XRibbonToggleButton(RibbonItem);
        tb2.ElementClicked += minimizeRibbonButton_ElementClicked;
        tb2.Text = Strings.RibbonCustomization.MinimizeRibbon;
        tb2.Pressed = XRibbon.IsHidden;
        _pane.Items.Add(tb2);
      }

      base.ClickDropDown();
    }

    /// <summary>
    /// The Tag set in ClickDropDown identifies the item; a group button toggles its inner group.
    /// Index -1 adds the item, otherwise the entry at that index is removed and disposed.
    /// </summary>
    private void tb_ElementClicked(object sender, EventArgs e)
    {
      var items = ((C1Ribbon)RibbonItem.RibbonControl).Qat.Items;
      var item = (RibbonItem)((XRibbonToggleButton)sender).Tag;
      var gitem = item as RibbonQatGroupButton;
      if (gitem != null)
      {
        int index1 = items.IndexOf(gitem.InnerGroup);
        if (index1 < 0)
        {
          items.Add(gitem.InnerGroup);
        }
        else
        {
          var titem = items[index1];
          items.RemoveRef(titem);
          titem.Dispose();
        }

        return;
      }

      int index = items.IndexOf(item);
      if (index < 0)
      {
        items.Add(item);
      }
      else
      {
        var titem = items[index];
        items.RemoveRef(titem);
        titem.Dispose();
      }
    }

    /// <summary>
    /// Flips the QAT placement through XRibbonQat.SetBelowRibbon.
    /// </summary>
    private void belowRibbonButton_ItemClicked(object sender, EventArgs e)
    {
      XRibbonQat xqat = XRibbon.Qat;
      xqat.SetBelowRibbon(!xqat.BelowRibbon);
    }

    /// <summary>
    /// Open popups are closed before the ribbon is toggled, and nothing happens unless minimizing
    /// is allowed.
    /// </summary>
    private void minimizeRibbonButton_ElementClicked(object sender, EventArgs e)
    {
      var ribbon = (C1Ribbon)RibbonItem.RibbonControl;
      if (ribbon != null && ribbon.AllowMinimize)
      {
        if (BasePopupForm.TopForm != null)
        {
          BasePopupForm.TopForm.CloseAllPopups();
        }

        ribbon.XRibbon.ToggleRibbon();
      }
    }
  }
}
