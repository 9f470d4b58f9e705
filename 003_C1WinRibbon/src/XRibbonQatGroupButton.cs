/*
 * A drop-down button that stands in for one whole ribbon group, shown as a single icon. Initialize
 * builds the element tree, and AssignGroup then puts the group into the drop-down pane and copies
 * its visibility and tooltip. Key tips, the accessible name, the icons and the host-dependent
 * styling are all read from that group. Most members use _group without a null check, so
 * AssignGroup has to run before them. Only UpdateCultureInfo allows _group to be null.
 */
using System.Collections.Generic;
using System.Drawing;
using C1.Framework;
using C1.Win.Ribbon.Localization;
using System.Windows.Forms;

namespace C1.Win.Ribbon
{
	internal class XRibbonQatGroupButton : XRibbonDropDownBase
	{
		/// <summary>
		/// Shows the group's icons. ProcessHotChanged and ProcessPressedChanged copy this button's
		/// hot and pressed state onto it.
		/// </summary>
		IconElementWithStates _iconElement;
		XRibbonGroup _group;

		internal override bool IsDraggable
		{
			get { return false; }
		}

		internal XRibbonQatGroupButton(IRibbonItem ribbonItem) : base(ribbonItem)
		{
		}

		protected override void Initialize()
		{
			base.Initialize();
			// The icon goes inside DropDownButton, and the button goes inside this element, so the
			// icon is drawn within the clickable area.
			_iconElement = new IconElementWithStates(RibbonItem);
			DropDownButton.Children.Add(_iconElement);
			Children.Add(DropDownButton);
		}

		internal void AssignGroup(XRibbonGroup group)
		{
			_group = group;
			// The group element itself becomes the pane's content, so opening the drop-down shows
			// the full group.
			DropDownPane.Children.Add(group);
			UpdateToolTip();
			// Visibility is copied from the group only at assignment time.
			Visible = group.Visible;
		}

        internal override void EnumerateKeyTipElements(List<IKeyTipOwner> list)
        {
            // The key-tip list is filled from the group's own key-tip elements rather than from an
            // entry for this button.
            _group.EnumerateKeyTipElements(list);
        }

		protected override AccessibleRole AccRole
		{
			get
			{
				return AccessibleRole.ButtonDropDownGrid;
			}
		}

		protected override string AccName
		{
			get
			{
				return Util.RemoveHotKeyPrefix(_group.Text);
			}
		}

		internal XRibbonGroup Group
		{
			get { return _group; }
		}

		internal void UpdateToolTip()
		{
			string toolTip = _group.GroupToolTip;
			// An empty GroupToolTip falls back to the group's text with its hot-key prefix
			// removed, the same value AccName returns.
			if (toolTip.Length == 0)
			{
				toolTip = Util.RemoveHotKeyPrefix(_group.Text);
			}
			ToolTip = toolTip;
		}


		internal override XRibbonDropDownPane CreateDropDownPane()
		{
			return new XRibbonGroupPopupPane(this);
		}

		internal override BasePopupForm CreatePopupForm()
		{
			return new GroupPopupForm(this);
		}

		internal override void UpdateCultureInfo()
		{
			// _group may be null in design mode
			if (_group != null)
			{
				_group.Group.Items.UpdateCultureInfo();
			}
		}

		internal override void OnDroppedDown()
		{
			base.OnDroppedDown();
			// When the pane opens, the group's hot state is cleared.
			_group.IsHot = false;
		}

		#region Style & Layout
		protected override bool UpdateStyle(C1.Framework.DynamicStyle ds, C1.Framework.Element te)
		{
			var style = ((XStyleSet)ds.Owner).RibbonStyle;
			var colors = style.ColorSet;
			switch (ds.Name)
			{
				case "SmallButton":
					// MS Office behaviour:
					// - while not DD, it's the same as other items
					// - while DD, only one qat item is highlighted
					// - while DD, other items don't show hot state
					// - while DD, other items show pressed state on hover
					// - disabled items: no hot etc 
					if (IsHostedInTopBar && !IsHostedInShevron)
					{
						if (IsDroppedDown)
							ds.BackBrushProvider = style.BrushSet.GetBrushProvider(StyleBrush.FormPressedButton);
						else if (IsHot)
							ds.BackBrushProvider = style.BrushSet.GetBrushProvider(StyleBrush.FormHotButton);
					}
					else
					{
						if (IsDroppedDown)
							ds.BackBrushProvider = style.BrushSet.GetBrushProvider(StyleBrush.Pressed);
						else if (IsHot)
							ds.BackBrushProvider = style.BrushSet.GetBrushProvider(StyleBrush.Hot);
					}
					break;
				// The image color depends on where the button is hosted: the overflow drop-down,
				// the title bar, or anywhere else.
				case "ButtonImage":
					if (IsHostedInShevron)
					{
						ds.ForeColor = colors[StyleColor.DropDownText];
					}
					else if (IsHostedInTopBar)
					{
						ds.ForeColor = colors[StyleColor.FormActiveTitleText];
					}
					else
					{
						ds.ForeColor = colors[StyleColor.FormItemText];
					}
					break;
				default:
					return false;
			}
			return true;
		}

		internal override void ApplyStyleSet(XStyleSet xss)
		{
			RibbonStyle style = xss.RibbonStyle;
			Height = style.ConstSet[StyleConst.QatItemHeight];
			Style = xss[XCommonStyles.SpreadContents];

			// button & image
			DropDownButton.Style = xss[XElementStyles.SmallButton];

			// Inside the QAT the icon turns monochrome only on a dark theme. Elsewhere it is
			// tinted with the FormItem palette color unless that color is fully transparent (alpha
			// 0).
			if (_group.IsHostedInQAT)
			{
				_iconElement.ShowAsMonochrome = ShowAsMonochrome.OnDarkTheme;
			}
			else
			{
				Color c = Color.Transparent;
				if (style != null)
					c = style.GetPaletteColor(StyleImagePalette.FormItem);
				if (c.A != 0)
					_iconElement.Style.ForeColor = c;
				_iconElement.ShowAsMonochrome = ShowAsMonochrome.OnMatchedControlColor;
			}
			_iconElement.AddVisualStateGroup(IconVisualState.Normal, _group.Icons);
			_iconElement.AllowImageScaling = true;
			_iconElement.Style = xss[XCommonStyles.ButtonImage];
			// Size is calculated without inflation!
			int cx = Util.Scale(16);
			_iconElement.Size = _iconElement.Style.Inflate(cx, cx);
		}
		#endregion Style & Layout

		protected override void ProcessHotChanged()
		{
			_iconElement.IsHot = IsHot;
		}

		protected override void ProcessPressedChanged()
		{
			_iconElement.IsPressed = IsPressed;
		}
	}
}
