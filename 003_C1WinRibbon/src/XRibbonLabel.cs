/*
 * A ribbon label made of an icon and an inner text element. It shortens its text with a trailing
 * ellipsis to fit width limits, picks styles by where it is hosted, and passes mnemonic keys on to
 * a neighbour. During layout, LayoutChildren first restores the full text, then lets
 * InnerTextElement.UpdateText cut it to the smaller of MaxTextWidth and SbAvailableSpace. When the
 * text was cut and no tooltip exists, the full text is shown as a tooltip. ApplyStyleSet assigns
 * styles for the hosting context, and UpdateStyle fills in their colors, passing text colors
 * through the ribbon's UpdatingItemStyle event. Initialize must run before any member that reads
 * _textElement.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

namespace C1.Win.Ribbon
{
	/// <summary>
	/// Represents a label in the ribbon.
	/// </summary>
	internal class XRibbonLabel : XRibbonMediumElement, C1.Framework.IMnemonicElement
	{
		#region InnerTextElement

		/// <summary>
		/// Keeps the full text in _fullText while base.Text holds the displayed text, which may be
		/// shortened; every width setter that can loosen a limit copies the full text back into
		/// base.Text.
		/// </summary>
		internal class InnerTextElement : C1.Framework.TextElement
		{
			#region Constructors

			internal InnerTextElement()
			{
			}

			#endregion

			#region Fields (public)

			/// <summary>
			/// Returns the full text, not the displayed text; assigning null stores an empty
			/// string, and any assignment resets the displayed text to the full text.
			/// </summary>
			public string Text
			{
				get { return _fullText; }
				set
				{
					if (value == null)
					{
						value = string.Empty;
					}
					_fullText = value;
					base.Text = value;
				}
			}

			/// <summary>
			/// The displayed, possibly shortened text; XRibbonLabel compares its length with Text's
			/// to tell whether truncation happened.
			/// </summary>
			internal string InnerText
			{
				get { return base.Text; }
			}

			internal int MinTextWidth
			{
				get
				{
					return _minTextWidth;
				}
				set
				{
					_minTextWidth = value;
					SetDirty();
				}
			}

			/// <summary>
			/// Restores the full text so that the next UpdateText starts from the uncut string
			/// rather than shortening an already shortened one.
			/// </summary>
			internal int MaxTextWidth
			{
				get
				{
					return _maxTextWidth;
				}
				set
				{
					_maxTextWidth = value;
					base.Text = _fullText;
					SetDirty();
				}
			}

			internal int SbAvailableSpace
			{
				get
				{
					return _sbAvailableSpace;
				}
				set
				{
					if (_sbAvailableSpace != value)
					{
						int originValue = _sbAvailableSpace;
						_sbAvailableSpace = value;
						// Skips restoring only when a maximum width is set and both the old and
						// new values are at least the maximum and minimum widths. Example: with
						// max 100 and min 40, a change from 150 to 200 keeps the current text
						// because the maximum width still decides.
						if (_maxTextWidth == 0 ||
							value < _maxTextWidth ||
							value < _minTextWidth ||
							originValue < _maxTextWidth ||
							originValue < _minTextWidth)
						{
							base.Text = _fullText;
							SetDirty();
						}
					}
				}
			}

			#endregion

			#region Fields (private)

			private string _fullText = string.Empty;
			private int _minTextWidth;
			private int _maxTextWidth;
			private int _sbAvailableSpace;

			#endregion

			#region Methods (internal)

			/// <summary>
			/// MinTextWidth capped by a positive SbAvailableSpace. Example: min 80 and space 50
			/// gives 50; space 0 leaves 80; min 0 returns 0, meaning no minimum.
			/// </summary>
			internal int GetMinWidth()
			{
				int minWidth = _minTextWidth;
				if (minWidth > 0 && _sbAvailableSpace > 0 && minWidth > _sbAvailableSpace)
				{
					minWidth = _sbAvailableSpace;
				}
				return minWidth;
			}

			#endregion

			#region Methods (protected)

			/// <summary>
			/// Runs only when dirty. With AutoSize it measures the current value, unbounded when
			/// AutoWidth is set and otherwise within the current content width, widens the result
			/// to GetMinWidth, and adds the style's inflation. The dirty flag is cleared even
			/// without AutoSize.
			/// </summary>
			public override void Layout(Graphics g)
			{
				if (base.IsDirty)
				{
					if (base.AutoSize)
					{
						C1.Framework.Style style = this.RenderStyle;
						Rectangle rcBound = base.ContentBounds;
						rcBound.Size = base.Measure(style, g, this.GetValue(), (base.AutoWidth) ? -1 : rcBound.Width);
						//Ensure the rect's width is not smaller than MinTextWidth
						int minWidth = GetMinWidth();
						if (minWidth > 0 && rcBound.Width < minWidth)
						{
							rcBound.Width = minWidth;
						}
						rcBound = style.Inflate(rcBound);
						base.SetSize(rcBound.Size);
					}
					base.SetDirty(false);
				}
			}

			/// <summary>
			/// Measures the text with its style inflation and, while it is wider than the limit,
			/// removes one more character and makes the last character an ellipsis. The
			/// StringBuilder keeps earlier cuts, so each pass is one character shorter. The loop
			/// stops at length 1.
			/// </summary>
			internal void UpdateText(Graphics g)
			{
				bool updated = false;
				string text = _fullText;
				C1.Framework.Style style = this.RenderStyle;

				System.Text.StringBuilder sb = new System.Text.StringBuilder(text);
				int len = text.Length;
				bool passed = false;

				// The limit is the smallest positive value among MaxTextWidth and
				// SbAvailableSpace; if neither is positive, the 1000000 default means no practical
				// limit.
				int maxTextWidth = 1000000;
				if (_maxTextWidth > 0 && _maxTextWidth < maxTextWidth)
				{
					maxTextWidth = _maxTextWidth;
				}
				if (_sbAvailableSpace > 0 && _sbAvailableSpace < maxTextWidth)
				{
					maxTextWidth = _sbAvailableSpace;
				}

				while (len > 1 && !passed)
				{
					Rectangle rcBound = Rectangle.Empty;
					rcBound.Size = base.Measure(style, g, text, -1);
					rcBound = style.Inflate(rcBound);
					passed = true;

					if (rcBound.Width > maxTextWidth)
					{
						updated = true;

						len--;
						// check if it's a & or && prefix
						bool and = true;
						// Counts the run of '&' just before the new last position. An odd count
						// means a single hot-key prefix would precede the ellipsis, so one more
						// character is dropped. Example: "ab&cd" becomes "ab…", while "a&&cd"
						// becomes "a&&…", keeping the escaped literal '&'.
						int index = len - 2;
						while (index >= 0 && sb[index] == '&')
						{
							index--;
							and = !and;
						}
						if (!and)
						{
							// 1 more character is needed when we remove a single '&'
							len--;
						}
						sb.Length = len;
						sb[len - 1] = '…';
						text = sb.ToString();

						passed = false;
					}
				} // while

				// base.Text is written only when something was cut; otherwise it keeps the full
				// text restored before the call.
				if (updated)
				{
					base.Text = text;
				}
			}

			/// <summary>
			/// Does nothing when MaxTextWidth is set. Otherwise it fits the text within this
			/// element and each ancestor, up to the first XRibbonListItem. At each level the width
			/// compared is the text plus visible siblings, spacing and the parent's style
			/// inflation. On any overflow it removes one character using the same ampersand rule,
			/// then restarts the check from this element.
			/// </summary>
			internal void UpdateListItemText(Graphics g)
			{
				if (_maxTextWidth > 0)
				{
					return;
				}
				bool updated = false;
				string text = _fullText;
				C1.Framework.Style style = this.RenderStyle;

				System.Text.StringBuilder sb = new System.Text.StringBuilder(text);
				int len = text.Length;
				bool afterLayout = false;

                while (len > 1 && !afterLayout)
				{
					Rectangle rcBound = Rectangle.Empty;
					rcBound.Size = base.Measure(style, g, text, -1);
					rcBound = style.Inflate(rcBound);
					C1.Framework.Element elm = this;
					afterLayout = true;

					// Walks upward one level per pass; break either restarts the outer loop after
					// a cut or ends the check at the list item.
					while (true)
					{
						if (rcBound.Width > elm.Width)
						{
							updated = true;

							len--;
							// check if it's a & or && prefix
							bool and = true;
							int index = len - 2;
							while (index >= 0 && sb[index] == '&')
							{
								index--;
								and = !and;
							}
							if (!and)// 1 more character is needed when we remove a single '&'
							{
								len--;
							}
							sb.Length = len;
							sb[len - 1] = '…';
							text = sb.ToString();

							afterLayout = false;
							break;
						}
						else
						{
							if (elm is XRibbonListItem)
							{
								break;
							}
							// The parent's own padding is added after its siblings so that the
							// accumulated width is comparable with elm.Width at the next level.
							GetParentRect(elm, ref rcBound);
							elm = elm.Parent;
							rcBound = elm.RenderStyle.Inflate(rcBound);
						}
					} // while
				} // while

				if (updated)
				{
					base.Text = text;
				}
			}

			#endregion

			#region Methods (private)

			/// <summary>
			/// Adds the width of each visible sibling of e plus one ChildSpacing.Width per such
			/// sibling; nothing is added when e is its parent's only child. Example: visible
			/// siblings 16 and 20 wide with spacing 3 add 42.
			/// </summary>
			private static void GetParentRect(C1.Framework.Element e, ref Rectangle rc)
			{
				C1.Framework.Element parent = e.Parent;
				if ((parent.Children).Count > 1)
				{
					Size childSpacing = parent.RenderStyle.ChildSpacing;
					foreach (C1.Framework.Element parentChild in (ArrayList)parent.Children)
					{
						if (parentChild != e && parentChild.Visible)
						{
							rc.Width += parentChild.Bounds.Width + childSpacing.Width;
						}
					}
				}
			}

			#endregion
		}

		#endregion

		#region Constructors

		internal XRibbonLabel(IRibbonItem ribbonItem)
			: base(ribbonItem)
		{
		}

		#endregion

		#region Fields (public)

		internal InnerTextElement TextElement
		{
			get { return _textElement; }
		}

		/// <summary>
		/// Compares against the full text, so layout is redone only when the real text changes, not
		/// when the displayed text was shortened.
		/// </summary>
		internal string Text
		{
			get { return _textElement.Text; }
			set
			{
				if (_textElement.Text != value)
				{
					_textElement.Text = value;
					UpdateControlLayout();
				}
			}
		}

		/// <summary>
		/// Unlike Text, both width setters always redo the control layout, even when the value is
		/// unchanged.
		/// </summary>
		internal int MinTextWidth
		{
			get { return _textElement.MinTextWidth; }
			set
			{
				_textElement.MinTextWidth = value;
				UpdateControlLayout();
			}
		}

		internal int MaxTextWidth
		{
			get { return _textElement.MaxTextWidth; }
			set
			{
				_textElement.MaxTextWidth = value;
				UpdateControlLayout();
			}
		}

		#endregion

		#region Fields (private)

		private InnerTextElement _textElement;

		#endregion

        #region IMnemonicElement

        /// <summary>
        /// A label cannot act by itself. Inside a list item it clicks that item; otherwise it hands
        /// the mnemonic to the first later sibling that implements IMnemonicElement and returns
        /// that result. With no parent or no such sibling it returns false.
        /// </summary>
        bool C1.Framework.IMnemonicElement.HandleMnemonic()
        {
            if (Parent != null)
            {
                // In some cases (e.g. menuButton), should not trigger sibling to handle mnemonic.
                XRibbonListItem mbtn = Parent as XRibbonListItem;
                if (mbtn != null)
                {
                    mbtn.DoClick();
                    return true;
                }
                C1.Framework.ElementList children = Parent.Children;
                if (children != null)
                {
                    for (int i = children.IndexOf(this) + 1; i < children.Count; i++)
                    {
                        C1.Framework.IMnemonicElement mnemonicChild = children[i] as C1.Framework.IMnemonicElement;
                        if (mnemonicChild != null)
                        {
                            return mnemonicChild.HandleMnemonic();
                        }
                    }
                }
            }
            return false;
        }

        #endregion

        #region Methods (protected)

        /// <summary>
        /// Children are added icon first, then text, which fixes their visual order; _textElement
        /// is null until this runs.
        /// </summary>
        protected override void Initialize()
		{
			base.Initialize();

			_textElement = new InnerTextElement();
            ((ArrayList)Children).Add(IconElement);
            ((ArrayList)Children).Add(_textElement);
		}

		#endregion

		#region XRibbonMediumElement Properties (new, protected)

		// defines what role this object plays when speaking
		protected override AccessibleRole AccRole
		{
			get { return AccessibleRole.StaticText; }
		}

		// a string used by accessibility clients to describe the object
		protected override string AccName
		{
			get { return Text; }
		}

		// describe the state of the object, a bitset of states
		protected override AccessibleStates AccState
		{
			get
			{
				AccessibleStates state = base.AccState;
				// Adds ReadOnly to whatever state the base reports, since a label's text cannot be
				// edited.
				state |= AccessibleStates.ReadOnly;
				return state;
			}
		}

		#endregion

		#region XControlElement Methods (new, protected)

		/// <summary>
		/// Fills the dynamic style named by ds.Name and returns true when the name is known, false
		/// otherwise. Image styles get their color directly; text styles put a color in
		/// UpdatingItemStyleEventArgs and raise the ribbon's UpdatingItemStyle event, so handlers
		/// may replace e.ForeColor before it is copied into ds.
		/// </summary>
		protected override bool UpdateStyle(C1.Framework.DynamicStyle ds, C1.Framework.Element te)
		{
			UpdatingItemStyleEventArgs e = new UpdatingItemStyleEventArgs(RibbonItem as RibbonItem);
			e.IsEnabled = IsEnabled;
			RibbonStyle rs = ((XStyleSet)ds.Owner).RibbonStyle;
			StyleColorSet csTheme = ((XStyleSet)ds.Owner).RibbonStyle.ColorSet;

			switch (ds.Name)
			{
				case "ButtonImage":
				case "ButtonImageFlip":
				case "InnerButtonImage":
				case "InnerButtonImageFlip":
					ds.ForeColor = csTheme[StyleColor.Text];
					return true;
				case "MenuButtonImage":
				case "MenuButtonImageFlip":
					if (IsHostedInBackstageView)
					{
						ds.ForeColor = csTheme[StyleColor.AppMenuItemText];
					}
					else
					{
						ds.ForeColor = csTheme[StyleColor.DropDownText];
					}
					return true;
				case "QatButtonImage":
				case "QatButtonImageFlip":
					if (IsHostedInTopBar)
					{
						ds.ForeColor = csTheme[StyleColor.FormActiveTitleText];
					}
					else
					{
						ds.ForeColor = csTheme[IsHostedInShevron ? StyleColor.FormToolBarText : StyleColor.FormItemText];
					}
					return true;
				case "OuterButtonImage":
				case "OuterButtonImageFlip":
					ds.ForeColor = csTheme[StyleColor.StatusBarText];
					return true;
				case "HeaderPanel":
					ds.BackBrushProvider = rs.BrushSet.GetBrushProvider(IsHostedInBackstageView ? StyleBrush.BackstageCurtain : StyleBrush.DropDownHeader);
					// A header panel that is not its parent's first child, and whose brush color
					// equals the drop-down background, gets a border from Util.ThickScale(0, 1, 0,
					// 0) in the separator brush.
					if (Parent != null && ((ArrayList)Parent.Children).IndexOf(this) != 0 && csTheme[StyleColor.DropDownBackground] == ds.BackBrushProvider.GetBrushColor())
					{
						ds.Border = Util.ThickScale(0, 1, 0, 0);
						ds.BorderBrush = csTheme.GetBrush(StyleColor.DropDownItemSeparator);
					}
					return true;
				case "HeaderText":
					e.ForeColor = csTheme[IsHostedInBackstageView ? StyleColor.AppMenuHeader : StyleColor.MenuHeaderText];
					RibbonItem.RibbonControl.RaiseUpdatingItemStyle(e);
					ds.ForeColor = e.ForeColor;
					return true;
				case "NormalText":
					if (!IsEnabled)
					{
						e.ForeColor = csTheme[StyleColor.DisabledText];
					}
					else
					{
						e.ForeColor = csTheme[StyleColor.Text];
					}
					RibbonItem.RibbonControl.RaiseUpdatingItemStyle(e);
					ds.ForeColor = e.ForeColor;
					return true;
				case "ConfigText":
					if (!IsEnabled)
					{
						e.ForeColor = csTheme[StyleColor.ToolBarDisabledText];
					}
					else
					{
						e.ForeColor = csTheme[StyleColor.ToolBarText];
					}
					RibbonItem.RibbonControl.RaiseUpdatingItemStyle(e);
					ds.ForeColor = e.ForeColor;
					return true;
				case "QatText":
					if (IsHostedInTopBar)
					{
                        e.ForeColor = csTheme[IsEnabled ? StyleColor.FormActiveTitleText : StyleColor.FormInactiveTitleText];
					}
					else if (!IsEnabled)
					{
						e.ForeColor = csTheme[StyleColor.FormItemDisabledText];
					}
					else
					{
						e.ForeColor = csTheme[StyleColor.FormItemText];
					}
					RibbonItem.RibbonControl.RaiseUpdatingItemStyle(e);
					ds.ForeColor = e.ForeColor;
					return true;
				case "OuterText":
					if (!IsEnabled)
					{
						e.ForeColor = csTheme[StyleColor.StatusBarDisabledText];
					}
					else
					{
						e.ForeColor = csTheme[StyleColor.StatusBarText];
					}
					RibbonItem.RibbonControl.RaiseUpdatingItemStyle(e);
					ds.ForeColor = e.ForeColor;
					return true;
				case "BoldText":
				case "LabelText":
					if (!IsEnabled)
					{
						e.ForeColor = csTheme[StyleColor.DropDownDisabledText];
					}
					else if (Parent.HitTestable && Parent.IsHot)
					{
						e.ForeColor = csTheme[StyleColor.DropDownHotText];
					}
					else
					{
						e.ForeColor = csTheme[StyleColor.DropDownText];
					}
					RibbonItem.RibbonControl.RaiseUpdatingItemStyle(e);
					ds.ForeColor = e.ForeColor;
					return true;
				default:
					return false;
			}
		}

		#endregion

		#region XControlElement Methods (protected)

		/// <summary>
		/// The first matching host branch wins, so the order matters: the more-simplified panel and
		/// top/bottom bar come before simplified groups, and those before ordinary groups. In each
		/// branch the text height is the font height inflated by the text style. If no branch
		/// matches, the styles are left unchanged.
		/// </summary>
		internal override void ApplyStyleSet(XStyleSet xss)
		{
			RibbonStyle rs = xss.RibbonStyle;

			if (IsHostedInMoreSimplifiedPanel)
			{
				UpdateImages(rs, StyleImagePalette.RibbonItem);
				_textElement.Style = xss[XCommonStyles.NormalText];
				base.Height = rs.ConstSet[StyleConst.SmallItemHeight];
				base.Style = xss[XComboEditStyles.ComboEdit];
				_textElement.Height = _textElement.Style.InflateHeight(xss.TextFontHeight);
				IconElement.Style = xss[FlipImageRtl ? XCommonStyles.Image16FlipSb : XCommonStyles.Image16];
				SwitchToSmallImage();
			}
			else if (IsHostedInTopBottomBar)
			{
				UpdateImages(rs, StyleImagePalette.FormItem);
				base.Height = rs.ConstSet[StyleConst.QatItemHeight];
				base.Style = xss[XComboEditStyles.ComboEdit];
				_textElement.Style = xss[XQatStyles.QatText];
				_textElement.Height = _textElement.Style.InflateHeight(xss.TextFontHeight);
				IconElement.Style = xss[FlipImageRtl ? XQatStyles.QatImage16Flip : XQatStyles.QatImage16];
				SwitchToSmallImage();
			}
			else if ((IsHostedInGroup || IsHostedInToolConfigBar) && !IsHostedInConfigBar && IsHostedInSimplifiedView)
			{
				UpdateImages(rs, StyleImagePalette.RibbonItem);
				_textElement.Style = xss[XCommonStyles.NormalText];
				base.Height = xss.SimplifiedInnerContentAreaHeight;
				base.Style = xss[XComboEditStyles.ComboEdit];
				_textElement.Height = _textElement.Style.InflateHeight(xss.TextFontHeight);
				IconElement.Style = xss[FlipImageRtl ? XCommonStyles.Image16FlipSb : XCommonStyles.Image16];
				SwitchToMediumImage();
			}
			else if (IsHostedInGroup || IsHostedInToolConfigBar)
			{
				if (IsHostedInConfigBar)
				{
					UpdateImages(rs, StyleImagePalette.FormItem);
					_textElement.Style = xss[XCommonStyles.ConfigText];
				}
				else
				{
					UpdateImages(rs, StyleImagePalette.RibbonItem);
					_textElement.Style = xss[XCommonStyles.NormalText];
				}
                base.Height = rs.ConstSet[StyleConst.SmallItemHeight];
				base.Style = xss[XComboEditStyles.ComboEdit];
				_textElement.Height = _textElement.Style.InflateHeight(xss.TextFontHeight);
				IconElement.Style = xss[FlipImageRtl ? XCommonStyles.Image16FlipSb : XCommonStyles.Image16];
				SwitchToSmallImage();
			}
			else if (IsHostedInListItem)
			{
				UpdateImages(rs, StyleImagePalette.DropDown);
				// A parent that cannot be hit-tested is treated as a header: bold text and a
				// hidden icon. In both cases the label itself stops taking hits.
				if (!Parent.HitTestable)
				{
					base.Style = xss[XAppMenuStyles.ListItemHeaderLabel];
					_textElement.Style = xss[XMenuStyles.BoldText];
					_textElement.Height = _textElement.Style.InflateHeight(xss.MenuBoldFontHeight);
					IconElement.Visible = false;
				}
				else
				{
					base.Style = xss[XAppMenuStyles.ListItemLabel];
					_textElement.Style = xss[XMenuStyles.LabelText];
					_textElement.Height = _textElement.Style.InflateHeight(xss.TextFontHeight);
					IconElement.Style = xss[FlipImageRtl ? XMenuStyles.Image16SingleFlip : XMenuStyles.Image16Single];
					SwitchToSmallImage();
				}
				base.HitTestable = false;
			}
			else if (IsHostedInStatusBar)
			{
				UpdateImages(rs, StyleImagePalette.StatusBar);
				base.Height = rs.ConstSet[StyleConst.StatusBarHeight];
				base.Style = xss[XStatusBarStyles.TextArea];
				_textElement.Style = xss[XCommonStyles.OuterText];
				_textElement.Height = _textElement.Style.InflateHeight(xss.TextFontHeight);
				IconElement.Style = xss[FlipImageRtl ? XCommonStyles.OuterImage16Flip : XCommonStyles.OuterImage16];
				SwitchToSmallImage();
			}
			else if (IsHostedInComboBox || IsHostedInMenu || IsHostedInAppMenu || IsHostedInBackstageView)
			{
				base.Style = xss[XMenuStyles.HeaderPanel];
				_textElement.Style = xss[XMenuStyles.HeaderText];
				_textElement.Height = _textElement.Style.InflateHeight(xss.MenuHeaderFontHeight);
			}
		}

		internal override Rectangle GetTextRect(C1.Framework.XView xView)
		{
			return xView.GetBounds(_textElement);
		}

		/// <summary>
		/// A tooltip is cleared only if this code set it earlier, as tracked by LabelInToolTip, so
		/// a tooltip set elsewhere survives. After truncation, the full text without hot-key
		/// prefixes becomes the tooltip only if none is set.
		/// </summary>
		protected override void LayoutChildren(Graphics g)
		{
			if (LabelInToolTip)
			{
				ToolTip = string.Empty;
				LabelInToolTip = false;
			}
			// set innerText to Text:
			_textElement.Text = _textElement.Text;

			if (_textElement.MaxTextWidth > 0 || _textElement.SbAvailableSpace > 0)
			{
				_textElement.UpdateText(g);

				if (_textElement.InnerText.Length != _textElement.Text.Length && ToolTip.Length == 0)
				{
					ToolTip = Util.RemoveHotKeyPrefix(Text);
					LabelInToolTip = true;
				}
			}

			base.LayoutChildren(g);
		}

		protected override void OnStateChanged(C1.Framework.Element.ElementFlags oldFlags)
		{
			base.OnStateChanged(oldFlags);
			// The XOR is true exactly when the hot flag differs between oldFlags and the current
			// state, so OnHotChanged runs only when the hot state changes.
			if ((IsHot ^ ((((int)oldFlags) & ((int)ElementFlags.Hot)) == ((int)ElementFlags.Hot))) == true)
			{
				OnHotChanged();
			}
		}

		internal override bool DisableAutoHidden()
		{
			bool bRet = base.DisableAutoHidden();

			// Clearing SbAvailableSpace restores the full text through its setter, and this counts
			// as a change in the result.
			if (_textElement.SbAvailableSpace > 0)
			{
				_textElement.SbAvailableSpace = 0;
				bRet = true;
			}

			return bRet;
		}

		#endregion
	} // XRibbonLabel
} // C1.Win.Ribbon
