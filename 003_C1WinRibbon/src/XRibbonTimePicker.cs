/*
 * Hosts a time-of-day editor inside a ribbon: a label, an icon and a text box with up and down
 * spin buttons. The format string is split into a list of field objects (hour, minute, second,
 * AM/PM, separator, literal text), and the displayed text is rebuilt by having each field append
 * its piece. Keystrokes, spin clicks and mouse clicks move a current field and edit a working copy
 * held in TimeInfo. Enter or losing focus commits that copy to _value and notifies the owning
 * RibbonTimePicker, while Escape reloads it from _value. Styles, heights and label placement are
 * chosen by where the item is hosted.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Drawing;
using System.Globalization;
using System.Text;
using System.Windows.Forms;
using C1.Framework;

namespace C1.Win.Ribbon
{
	/// <summary>
	/// Ribbon element for a RibbonTimePicker item. It keeps two values: the committed
	/// _value/_valueIsEmpty and the editable working copy in _timeInfo, which every field object
	/// shares.
	/// </summary>
	internal class XRibbonTimePicker : XRibbonMediumElement, C1.Framework.IMnemonicElement, IKeyTipOwner, ITextBoxHolder
	{
		/// <summary>
		/// The working TimeInfo starts empty, with the current culture's formats.
		/// </summary>
		internal XRibbonTimePicker(RibbonTimePicker ribbonTimePicker) : base(ribbonTimePicker)
		{
			_timeInfo = new TimeInfo();
		}

		/// <summary>
		/// Builds the element tree: the outer panel holds a text panel, which holds the text box
		/// and a spin panel docking the up button on top and the down button at the bottom. Each
		/// button holds a row panel that draws its arrow. The label stays hidden until a non-empty
		/// Label is set.
		/// </summary>
		protected override void Initialize()
		{
			base.Initialize();

			_labelElement = new RibbonTextElement(null);
			_textBoxElement = new SizableTextBoxElement(this);
			_spinPanel = new SpinDockPanel(this);
			_spinUpButton = new RibbonRepeatButtonElement(this, "More");
			_spinDownButton = new RibbonRepeatButtonElement(this, "Less");
			_upArrowElement = new RowPanel();
			_downArrowElement = new RowPanel();

			_spinPanel.AddChild(_spinUpButton, System.Windows.Forms.DockStyle.Top);
			_spinPanel.AddChild(_spinDownButton, System.Windows.Forms.DockStyle.Bottom);
			_spinUpButton.Children.Add(_upArrowElement);
			_spinDownButton.Children.Add(_downArrowElement);

			_textPanel = new HitTestableTextPanel(this);
			_textPanel.Children.Add(_textBoxElement);
			_textPanel.Children.Add(_spinPanel);
			// Default width of the text area, used until TextAreaWidth is set.
			_textBoxElement.TextAreaWidth = 70;

			_outerPanel = new HitTestableOuterPanel(this);
			_outerPanel.Children.Add(_textPanel);

			Children.Add(IconElement);
			Children.Add(_labelElement);
			Children.Add(_outerPanel);
			_labelElement.Visible = false;

			// The handlers are attached to the real WinForms control, because typing, focus and
			// clicks arrive there, not at the element.
			Control textBox = _textBoxElement.TextBox;

			textBox.TextChanged += textBox_TextChanged;
			textBox.GotFocus += textBox_GotFocus;
			textBox.LostFocus += textBox_LostFocus;
			textBox.KeyDown += textBox_KeyDown;
			textBox.KeyUp += textBox_KeyUp;
			textBox.KeyPress += textBox_KeyPress;
			textBox.MouseDown += textBox_MouseDown;
			textBox.MouseUp += textBox_MouseUp;
			textBox.ParentChanged += textBox_ParentChanged;

			// Repeat timing for both spin buttons. SpinButtonPressDelay and
			// SpinButtonPressInterval later write the same value to both buttons, and read it back
			// from the up button.
			_spinUpButton.Delay = 500;
			_spinUpButton.Interval = 150;
			_spinUpButton.Click += SpinUpButton_Click;

			_spinDownButton.Delay = 500;
			_spinDownButton.Interval = 150;
			_spinDownButton.Click += SpinDownButton_Click;
		}

		internal override bool CanBeAddedToQat
		{
		    get { return true; }
		}

		/// <summary>
		/// Alt-key mnemonic: focuses the text box and selects all its text; true reports the
		/// mnemonic as handled.
		/// </summary>
		bool C1.Framework.IMnemonicElement.HandleMnemonic()
		{
			_textBoxElement.FocusAndSelectAll();
			return true;
		}

		string IKeyTipOwner.GetKeyTip()
		{
			return GetFinalKeyTip();
		}

		Point IKeyTipOwner.GetLocation(Size size, Rectangle rc)
		{
			return GetKeyTipLocation(size, rc);
		}

		/// <summary>
		/// Running the key tip only focuses the editor; returning null means no further level of
		/// key tips is opened.
		/// </summary>
		IKeyTipGenerator IKeyTipOwner.PerformAction()
		{
			_textBoxElement.FocusAndSelectAll();
			return null;
		}

		internal string KeyTip
		{
			get
			{
				return _keyTip;
			}
			set
			{
				_keyTip = value;
			}
		}

		internal override string GetItemKeyTip()
		{
			return _keyTip;
		}

		internal override string GetItemKeyLabel()
		{
			return Label;
		}

		bool ITextBoxHolder.Focused
		{
			get
			{
				return base.Focused;
			}
		}

		RibbonItem ITextBoxHolder.RibbonItem
		{
			get
			{
				return (RibbonItem)RibbonItem;
			}
		}

		protected override AccessibleRole AccRole
		{
			get
			{
				return AccessibleRole.Grouping;
			}
		}

		/// <summary>
		/// Accessible name is the label without its hot-key prefix, falling back to the base name
		/// when the label is empty.
		/// </summary>
		protected override string AccName
		{
			get
			{
				if (Label.Length > 0)
					return Util.RemoveHotKeyPrefix(Label);

				return base.AccName;
			}
		}

		protected override string AccValue
		{
			get
			{
				return RibbonTimePicker.Text;
			}
			// Accessibility writes are ignored while disabled, or while hidden unless the item is
			// only auto-hidden. Otherwise they go through the owning item's Text property.
			set
			{
				if (!IsEnabled)
					return;

				if (!IsVisible && !AutoHidden)
					return;
				
				RibbonTimePicker.Text = value;
			}
		}

		/// <summary>
		/// A new list on each call, exposing the text box and the spin panel as accessible
		/// children.
		/// </summary>
		protected override ArrayList AccChildren
		{
			get
			{
				ArrayList children = new ArrayList();

				children.Add(_textBoxElement);
				children.Add(_spinPanel);

				return children;
			}
		}

		internal TextBox TextBox
		{
			get
			{
				return _textBoxElement.TextBox;
			}
		}

		internal bool ReadOnly
		{
			get
			{
				return _textBoxElement.ReadOnly;
			}
			set
			{
				_textBoxElement.ReadOnly = value;
			}
		}

		internal string Text
		{
			get
			{
				return _textBoxElement.TextBox.Text;
			}
		}

		/// <summary>
		/// The tooltip is registered on the inner TextBox control, because that control receives
		/// the mouse itself. _toolTipHolder remembers which view registered it, so the entry can be
		/// removed if the host view has changed. It is kept only while the text is non-empty.
		/// </summary>
		internal override string ToolTip
		{
			get
			{
				return base.ToolTip;
			}
			set
			{
				if (base.ToolTip != value)
				{
					base.ToolTip = value;

					XView xView = HostControl as XView;

					if (xView != _toolTipHolder && _toolTipHolder != null)
					{
						if (_toolTipHolder.ShowToolTips)
							_toolTipHolder.EffectiveTooltip.SetToolTipInt(TextBox, null);

						_toolTipHolder = null;
					}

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

		/// <summary>
		/// Label visibility follows whether the text is non-empty, and ReapplyTheme recomputes
		/// styles and sizes for the new label.
		/// </summary>
		internal string Label
		{
			get
			{
				return _labelElement.Text;
			}
			set
			{
				if (_labelElement.Text != value)
				{
					_labelElement.Text = value;
					_labelElement.Visible = value.Length > 0;

					ReapplyTheme();
				}
			}
		}

		/// <summary>
		/// -1 stands for an auto-sized label; any other value is a fixed width and triggers a
		/// relayout.
		/// </summary>
		internal int LabelWidth
		{
			get
			{
				return _labelElement.AutoWidth ? -1 : _labelElement.Width;
			}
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
			get
			{
				return _gapBeforeTextArea;
			}
			set
			{
				if (_gapBeforeTextArea != value)
				{
					_gapBeforeTextArea = value;
					UpdateControlLayout();
				}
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

		internal int TextAreaWidth
		{
			get
			{
				return _textBoxElement.TextAreaWidth;
			}
			set
			{
				if (_textBoxElement.TextAreaWidth != value)
				{
					_textBoxElement.TextAreaWidth = value;
					UpdateControlLayout();
				}
			}
		}

		internal string CueBanner
		{
			get
			{
				return _textBoxElement.CueBanner;
			}
			set
			{
				_textBoxElement.CueBanner = value;
			}
		}

		/// <summary>
		/// Drops the current field without committing it, clears the empty flag and reloads the
		/// working copy, so any uncommitted typing is discarded and the text shows the new value.
		/// </summary>
		internal DateTime Value
		{
			get
			{
				return _value;
			}
			set
			{
				LeaveField(false);

				_valueIsEmpty = false;
				_value = value;
				UpdateTimeInfo();
			}
		}

		/// <summary>
		/// While focused, the answer comes from the working copy, because a cleared but uncommitted
		/// text is empty only there.
		/// </summary>
		internal bool ValueIsNull
		{
			get
			{
				if (!HasFocus)
					return _valueIsEmpty;
				else
					return _timeInfo.IsEmpty;
			}
			set
			{
				LeaveField(false);
				_valueIsEmpty = value;
				UpdateTimeInfo();
			}
		}

		/// <summary>
		/// Sets the value and the empty flag together, with a single reload of the working copy and
		/// text.
		/// </summary>
		internal void UpdateValue(DateTime value, bool isEmpty)
		{
			LeaveField(false);
			_valueIsEmpty = isEmpty;
			_value = value;
			UpdateTimeInfo();
		}

		/// <summary>
		/// The field list is rebuilt at once unless the item is still initializing.
		/// </summary>
		internal string Format
		{
			get
			{
				return _format;
			}
			set
			{
				_format = value;

				if (!RibbonItem.Initializing)
					UpdateFormat();
			}
		}

		internal int SpinButtonPressDelay
		{
			get
			{
				return _spinUpButton.Delay;
			}
			set
			{
				_spinUpButton.Delay = value;
				_spinDownButton.Delay = value;
			}
		}

		internal int SpinButtonPressInterval
		{
			get
			{
				return _spinUpButton.Interval;
			}
			set
			{
				_spinUpButton.Interval = value;
				_spinDownButton.Interval = value;
			}
		}

		/// <summary>
		/// The cloned culture format held by TimeInfo; textBox_TextChanged also uses it to parse
		/// typed or pasted text.
		/// </summary>
		internal DateTimeFormatInfo TimeFormat
		{
			get
			{
				return _timeInfo.DTFormat;
			}
		}

		/// <summary>
		/// Raises SpinButtonClick with +1 first, so a handler can set Handled and suppress the
		/// change. The field is incremented only when the text box can take focus.
		/// </summary>
		internal void IncFieldEx()
		{
			SpinButtonClickEventArgs e = new SpinButtonClickEventArgs(1);
			RibbonTimePicker.RaiseSpinButtonClick(e);

			if (!e.Handled && FocusIfAvailable(TextBox))
			{
				IncField();
			}
		}

		internal void DecFieldEx()
		{
			SpinButtonClickEventArgs e = new SpinButtonClickEventArgs(-1);
			RibbonTimePicker.RaiseSpinButtonClick(e);

			if (!e.Handled && FocusIfAvailable(TextBox))
			{
				DecField();
			}
		}

		/// <summary>
		/// Discards the current field's edit and, if the working copy had uncommitted changes,
		/// reloads it from the committed value. Returns true only when something was reverted.
		/// </summary>
		internal bool ResetValue()
		{
			bool result = false;

			LeaveField(true);

			if (_timeInfo.Changed)
			{
				UpdateTimeInfo();
				result = true;
			}

			return result;
		}

		internal override Element ContentElement
		{
			get
			{
				return _outerPanel;
			}
		}

		/// <summary>
		/// Only repaints; nothing is drawn here when the text box element does not exist yet.
		/// </summary>
		internal override void UpdateBackground(bool invalidate)
		{
			if (_textBoxElement != null && invalidate)
			{
				Invalidate();
			}
		}

		/// <summary>
		/// When a group collapses with SmallToCG and the item declares no SupportedGroupSizing, the
		/// label is hidden and copied into the tooltip. LabelInToolTip marks a tooltip that came
		/// from the label, so it is cleared again once the label is shown. A non-empty tooltip set
		/// by the user is never overwritten.
		/// </summary>
		internal override bool UpdateGroupSizing(GroupSizing sizing, XStyleSet xss)
		{
			bool showImg = (sizing & GroupSizing.SmallToCG) == 0 || SupportedGroupSizing != 0;

			_labelElement.Visible = showImg && Label.Length > 0;

			if (showImg)
			{
				if (LabelInToolTip)
				{
					ToolTip = string.Empty;
					LabelInToolTip = false;
				}
			}
			else if (LabelInToolTip || ToolTip.Length == 0)
			{
				ToolTip = Util.RemoveHotKeyPrefix(Label);
				LabelInToolTip = true;
			}

			Style style = _outerPanel.Style;
			// The scaled gap before the text area applies only when the label is shown; otherwise
			// the outer panel gets no left margin.
			Thickness margins = showImg ? new Thickness(Util.Scale(_gapBeforeTextArea), 0, 0, 0) : Thickness.Empty;

			if (style != null)
			{
				// Only the left margin is compared, because it is the only part that can differ
				// between the two choices above.
				if (style.Margins.Left != margins.Left)
				{
					style.Margins = margins;
					_outerPanel.SetDirty();
				}
			}

			return true;
		}

		/// <summary>
		/// Resolves the element's dynamic style names to theme colors. Text colors first go into
		/// UpdatingItemStyleEventArgs and are raised through the ribbon control, so a handler can
		/// replace them before they are applied. Any other name returns false.
		/// </summary>
		protected override bool UpdateStyle(DynamicStyle ds, Element te)
		{
			UpdatingItemStyleEventArgs e = new UpdatingItemStyleEventArgs(RibbonItem as RibbonItem);

			e.IsEnabled = IsEnabled;

			RibbonStyle @class = ((XStyleSet)ds.Owner).RibbonStyle;
			StyleColorSet colorSet = @class.ColorSet;

			switch (ds.Name)
			{
				case "ButtonImage":
				case "ButtonImageFlip":
				case "InnerButtonImage":
				case "InnerButtonImageFlip":
					ds.ForeColor = colorSet[StyleColor.Text];
					return true;

				case "QatButtonImage":
				case "QatButtonImageFlip":
					if (IsHostedInTopBar)
						ds.ForeColor = colorSet[StyleColor.FormActiveTitleText];
					else
						ds.ForeColor = colorSet[IsHostedInShevron ? StyleColor.OverflowButtonText : StyleColor.ButtonText];
					return true;

				case "OuterButtonImage":
				case "OuterButtonImageFlip":
					ds.ForeColor = colorSet[StyleColor.StatusBarText];
					return true;

				case "OuterText":
				case "OuterTextWithHotKey":
					if (!IsEnabled)
						e.ForeColor = colorSet[StyleColor.StatusBarDisabledText];
					else
						e.ForeColor = colorSet[StyleColor.StatusBarText];
					RibbonItem.RibbonControl.RaiseUpdatingItemStyle(e);
					ds.ForeColor = e.ForeColor;
					return true;

				case "NormalText":
					if (!IsEnabled)
						e.ForeColor = colorSet[StyleColor.DisabledText];
					else
						e.ForeColor = colorSet[StyleColor.Text];
					RibbonItem.RibbonControl.RaiseUpdatingItemStyle(e);
					ds.ForeColor = e.ForeColor;
					return true;

				case "ConfigText":
					if (!IsEnabled)
						e.ForeColor = colorSet[StyleColor.ToolBarDisabledText];
					else
						e.ForeColor = colorSet[StyleColor.ToolBarText];
					RibbonItem.RibbonControl.RaiseUpdatingItemStyle(e);
					ds.ForeColor = e.ForeColor;
					return true;

				case "QatText":
					if (IsHostedInTopBar)
						e.ForeColor = colorSet[IsEnabled ? StyleColor.TitleText : StyleColor.ChromeGlowText];
					else if (!IsEnabled)
						e.ForeColor = colorSet[StyleColor.FormItemDisabledText];
					else
						e.ForeColor = colorSet[StyleColor.FormItemText];

					RibbonItem.RibbonControl.RaiseUpdatingItemStyle(e);
					ds.ForeColor = e.ForeColor;
					return true;

				case "UpDownOuterPanel":
					ds.Border = Util.ThickScale(1);
					if (!IsEnabled)
					{
						ds.BorderBrush = colorSet.GetBrush(StyleColor.BoxDisabledBorder);
						ds.BackBrushProvider = colorSet.GetBrushProvider(StyleColor.BoxDisabledBackground);
					}
					else if (_outerPanel.IsHot || HasFocus && (!IsMenuItem || IsHot))
					{
						ds.BorderBrush = colorSet.GetBrush(StyleColor.BoxHotBorder);
						ds.BackBrushProvider = colorSet.GetBrushProvider(StyleColor.BoxBackground);
					}
					else
					{
						ds.BorderBrush = colorSet.GetBrush(StyleColor.BoxBorder);
						ds.BackBrushProvider = colorSet.GetBrushProvider(StyleColor.BoxBackground);
					}
					return true;

				// Editor text uses ForeColorEditor instead of ForeColor, so handlers can tell the
				// text-box color apart from the label colors.
				case "BoxText":
					if (!IsEnabled)
					{
						e.ForeColorEditor = colorSet[StyleColor.BoxDisabledText];
						ds.BackBrushProvider = colorSet.GetBrushProvider(StyleColor.BoxDisabledBackground);
					}
					else
					{
						e.ForeColorEditor = colorSet[StyleColor.BoxText];
						ds.BackBrushProvider = colorSet.GetBrushProvider(StyleColor.BoxBackground);
					}
					RibbonItem.RibbonControl.RaiseUpdatingItemStyle(e);
					ds.ForeColor = e.ForeColorEditor;
					return true;

				case "SpinPanel":
					if (_spinPanel.IsEnabled && _spinPanel.IsHot)
						ds.BackBrushProvider = colorSet.GetBrushProvider(StyleColor.BoxHotBorder);
					return true;

				case "SpinUpButton":
					if (!_spinUpButton.IsEnabled)
						ds.BackBrushProvider = colorSet.GetBrushProvider(StyleColor.BoxDisabledBackground);
					else if (_spinUpButton.IsPressed)
						ds.BackBrushProvider = @class.BrushSet.GetBrushProvider(StyleBrush.Pressed);
					else if (_spinUpButton.IsHot)
						ds.BackBrushProvider = @class.BrushSet.GetBrushProvider(StyleBrush.Hot);
					else
						ds.BackBrushProvider = colorSet.GetBrushProvider(StyleColor.BoxBackground);
					return true;

				case "SpinDownButton":
					if (!_spinDownButton.IsEnabled)
						ds.BackBrushProvider = colorSet.GetBrushProvider(StyleColor.BoxDisabledBackground);
					else if (_spinDownButton.IsPressed)
						ds.BackBrushProvider = @class.BrushSet.GetBrushProvider(StyleBrush.Pressed);
					else if (_spinDownButton.IsHot)
						ds.BackBrushProvider = @class.BrushSet.GetBrushProvider(StyleBrush.Hot);
					else
						ds.BackBrushProvider = colorSet.GetBrushProvider(StyleColor.BoxBackground);
					return true;

				// The arrow glyph is recolored for each state: disabled, pressed, hot or normal.
				case "SpinUpArrow":
					ds.BackImage = @class.GlyphSet.GetColored(StyleGlyph.SmallArrowUp,
						colorSet[!_spinUpButton.IsEnabled ? StyleColor.BoxDisabledBackground : 
						_spinUpButton.IsPressed ? StyleColor.BoxPressedText : 
						_spinUpButton.IsHot ? StyleColor.BoxHotBackground : StyleColor.BoxBackground], false);
					return true;

				case "SpinDownArrow":
					ds.BackImage = @class.GlyphSet.GetColored(StyleGlyph.SmallArrowDown,
						colorSet[!_spinDownButton.IsEnabled ? StyleColor.BoxDisabledBackground :
						_spinDownButton.IsPressed ? StyleColor.BoxPressedText :
						_spinDownButton.IsHot ? StyleColor.BoxHotBackground : StyleColor.BoxBackground], false);
					return true;
			}

			return false;
		}

		/// <summary>
		/// Picks the label style, icon size and item height by host: top/bottom bar, the "more"
		/// simplified panel, a simplified group, a normal group or tool/config bar, the status bar,
		/// or the QAT. It then deflates that height through the outer, text and spin panels to size
		/// the spin buttons. Text alignment is applied on a clone, so the shared BoxText style is
		/// never modified.
		/// </summary>
		internal override void ApplyStyleSet(XStyleSet xss)
		{
			RibbonStyle @class = xss.RibbonStyle;

			_outerPanel.Height = -1;

			Style style = xss[XComboEditStyles.BoxText];

			if (_textAlign == HorizontalAlignment.Center)
			{
				style = style.Clone();
				style.HorizontalAlignment = Alignment.Center;
			}
			else if (_textAlign == HorizontalAlignment.Right)
			{
				style = style.Clone();
				style.HorizontalAlignment = Alignment.Far;
			}

			_textBoxElement.Style = style;

			_upArrowElement.Style = xss[XComboEditStyles.SpinUpArrow];
			_upArrowElement.Size = _upArrowElement.Style.Inflate(@class.GlyphSet.GetSize(StyleGlyph.SmallArrowUp));

			_downArrowElement.Style = xss[XComboEditStyles.SpinDownArrow];
			_downArrowElement.Size = _downArrowElement.Style.Inflate(@class.GlyphSet.GetSize(StyleGlyph.SmallArrowDown));

			// Height used when none of the host branches below matches.
			int height = 20;
			bool isGrouped = IsHostedInGroup;

			if (IsHostedInTopBottomBar)
			{
				if (IsMenuItem)
					SetupDefaultMode();
				UpdateImages(@class, StyleImagePalette.FormItem);

				height = @class.ConstSet[StyleConst.QatItemHeight];

				_labelElement.Style = xss[XQatStyles.QatText];
				_labelElement.Height = _labelElement.Style.InflateHeight(xss.TextFontHeight);

				IconElement.Style = xss[FlipImageRtl ? XQatStyles.QatButtonImageFlip : XQatStyles.QatButtonImage];

				SwitchToSmallImage();
			}
			else if (IsHostedInMoreSimplifiedPanel)
			{
				// The "more" panel is the only host using menu-item layout, where the icon sits in
				// an ImageCell. Every other branch switches back to the default layout.
				if (!IsMenuItem)
					SetupMenuItemMode();
				UpdateImages(@class, StyleImagePalette.RibbonItem);

				_labelElement.Style = xss[XCommonStyles.NormalText];
				int imgSize = Util.Scale(16);

				height = @class.ConstSet[StyleConst.SmallItemHeight];

				_labelElement.Height = _labelElement.Style.InflateHeight(xss.TextFontHeight);
				ImageCell.Visible = true;
				ImageCell.Style = xss[XMenuStyles.MenuImageCell];
				ImageCell.Size = ImageCell.Style.Inflate(imgSize, imgSize);

				IconElement.Style = xss[FlipImageRtl ? XCommonStyles.ButtonImageFlip : XCommonStyles.ButtonImage];

				SwitchToSmallImage();
			}
			else if ((isGrouped || IsHostedInToolConfigBar) && !IsHostedInConfigBar && IsHostedInSimplifiedView)
			{
				if (IsMenuItem)
					SetupDefaultMode();
				UpdateImages(@class, StyleImagePalette.RibbonItem);

				_labelElement.Style = xss[XCommonStyles.NormalText];

				height = @class.ConstSet[StyleConst.MediumItemHeight];

				// Simplified groups shrink the medium height by the edit padding on both top and
				// bottom.
				if (IsHostedInSimplifiedView)
					height -= 2 * @class.ConstSet[StyleConst.SimplifiedEditPadding];

				int imgSize = Util.Scale(20);

				_labelElement.Height = _labelElement.Style.InflateHeight(xss.TextFontHeight);

				IconElement.Style = xss[FlipImageRtl ? XCommonStyles.ButtonImageFlip : XCommonStyles.ButtonImage];

				SwitchToMediumImage();
			}
			else if (isGrouped || IsHostedInToolConfigBar)
			{
				if (IsMenuItem)
					SetupDefaultMode();
				if (IsHostedInConfigBar)
				{
					UpdateImages(@class, StyleImagePalette.FormItem);

					_labelElement.Style = xss[XCommonStyles.ConfigText];
				}
				else
				{
					UpdateImages(@class, StyleImagePalette.RibbonItem);

					_labelElement.Style = xss[XCommonStyles.NormalText];
				}
				int imgSize = Util.Scale(16);

				height = @class.ConstSet[StyleConst.SmallItemHeight];

				_labelElement.Height = _labelElement.Style.InflateHeight(xss.TextFontHeight);

				IconElement.Style = xss[FlipImageRtl ? XCommonStyles.ButtonImageFlip : XCommonStyles.ButtonImage];

				SwitchToSmallImage();
			}
			else if (IsHostedInStatusBar)
			{
				if (IsMenuItem)
					SetupDefaultMode();
				UpdateImages(@class, StyleImagePalette.StatusBar);

				height = @class.ConstSet[StyleConst.StatusBarHeight];

				// In the status bar's alt mode the label uses the style that shows hot-key
				// underlines.
				C1StatusBar statusBar = RibbonItem.RibbonControl as C1StatusBar;
				if (statusBar != null && statusBar.AltMode)
					_labelElement.Style = xss[XCommonStyles.OuterTextWithHotKey];
				else
					_labelElement.Style = xss[XCommonStyles.OuterText];

				_labelElement.Height = _labelElement.Style.InflateHeight(xss.TextFontHeight);

				IconElement.Style = xss[FlipImageRtl ? XCommonStyles.OuterTextImageFlip : XCommonStyles.OuterTextImage];

				SwitchToSmallImage();
			}
			else if (IsHostedInQAT)
			{
				if (IsMenuItem)
					SetupDefaultMode();
				UpdateImages(@class, StyleImagePalette.FormItem);

				height = @class.ConstSet[StyleConst.QatItemHeight];

				// In the QAT the editor shows neither icon nor label; the label text moves into
				// the tooltip unless the user set a tooltip.
				IconElement.Visible = false;
				_labelElement.Visible = false;

				if (LabelInToolTip || ToolTip.Length == 0)
				{
					ToolTip = Util.RemoveHotKeyPrefix(Label);
					LabelInToolTip = true;
				}
			}

			Height = height;

			if (IsHostedInMoreSimplifiedPanel)
			{
				Style = xss[XComboEditStyles.MorePaneComboBox];
				// The "more" panel style adds its own padding and margins on top of the item
				// height.
				Height += Style.Padding.Height + Style.Margins.Height;
			}
			else
			{
				Style = xss[XComboEditStyles.ComboEdit];
			}

			style = xss[XComboEditStyles.UpDownOuterPanel];
			// Grouped items get a private clone, because UpdateGroupSizing writes Margins into
			// this style, and that change must not alter the style set's shared instance.
			if (isGrouped)
				style = style.Clone();
			_outerPanel.Style = style;
			height = _outerPanel.Style.DeflateHeight(height);

			_textPanel.Style = xss[XComboEditStyles.UpDownTextPanel];
			height = _textPanel.Style.DeflateHeight(height);

			_spinPanel.Height = height;
			_spinPanel.Style = xss[XComboEditStyles.SpinPanel];
			// One pixel is taken off before splitting between the two buttons.
			height = _spinPanel.Style.DeflateHeight(height) - 1;

			_spinUpButton.Width = -1;
			// The up button gets the larger half of an odd height. For example, height 15 gives
			// the up button 15 - 7 = 8 and the down button 15 >> 1 = 7.
			_spinUpButton.Height = height - (height >> 1);
			_spinUpButton.Style = xss[XComboEditStyles.SpinUpButton];

			_spinDownButton.Width = -1;
			_spinDownButton.Height = height >> 1;
			_spinDownButton.Style = xss[XComboEditStyles.SpinDownButton];

			// Reapplies collapse-dependent label and margin settings once the grouped style has
			// been set.
			if (isGrouped)
				UpdateGroupSizing(GroupSizing, xss);
		}

		internal override Rectangle GetLabelRect(XView xView)
		{
			if (!_labelElement.Visible)
				return Rectangle.Empty;

			return xView.GetBounds(_labelElement);
		}

		internal override Rectangle GetTextRect(XView xView)
		{
			return xView.GetBounds(_textBoxElement);
		}

		/// <summary>
		/// Clicks outside the text box focus it and select all of it. Clearing JustFocused stops
		/// the later mouse-up from handling the click as a fresh focus.
		/// </summary>
		internal override void HandleMouseDown()
		{
			if (!IsEnabled)
				return;

			if (!TextBox.Focused)
				TextBox.Focus();

			JustFocused = false;
			TextBox.SelectAll();
		}

		/// <summary>
		/// XOR of the current hot state and the previous Hot flag is true only when hotness
		/// actually changed.
		/// </summary>
		protected override void OnStateChanged(ElementFlags oldFlags)
		{
			base.OnStateChanged(oldFlags);

			// OnHotChanged
			if (IsHot ^ (oldFlags & ElementFlags.Hot) == ElementFlags.Hot)
				OnHotChanged();
		}

		/// <summary>
		/// When editable, arrows, Delete, Home and End are claimed, so the host does not use them
		/// for navigation and textBox_KeyDown gets them. Enter and Escape are claimed only while
		/// focused with uncommitted edits, so they commit or cancel here.
		/// </summary>
		public override bool IsInputKey(Keys keyData)
		{
			if (!ReadOnly)
			{
				switch (keyData)
				{
					case Keys.Up:
					case Keys.Down:

					case Keys.Left:
					case Keys.Right:
					case Keys.Delete:

					case Keys.Home:
					case Keys.End:
						return true;
				}
			}

			if (HasFocus && _timeInfo.Changed)
			{
				if (keyData == Keys.Enter ||
					keyData == Keys.Escape)
				{
					return true;
				}
			}

			return base.IsInputKey(keyData);
		}

		/// <summary>
		/// Rebuilds the fields with TextUpdating set, so UpdateText does not push the text to the
		/// item, and then restores the previous flag.
		/// </summary>
		internal override void UpdateCultureInfo()
		{
			bool tmpTextUpdating = TextUpdating;
			TextUpdating = true;
			UpdateFormat();
			TextUpdating = tmpTextUpdating;
		}

		#region Objects

		/// <summary>
		/// The inner text box that shows the time and receives input.
		/// </summary>
		SizableTextBoxElement _textBoxElement;
		RibbonTextElement _labelElement;

		/// <summary>
		/// Outer box drawing the border, and inner panel laying out the text box next to the spin
		/// panel.
		/// </summary>
		HitTestableOuterPanel _outerPanel;
		HitTestableTextPanel _textPanel;

		DockPanel _spinPanel;
		RibbonRepeatButtonElement _spinUpButton;
		RibbonRepeatButtonElement _spinDownButton;
		RowPanel _upArrowElement;
		RowPanel _downArrowElement;

		/// <summary>
		/// View that currently holds the tooltip registered for the TextBox, or null.
		/// </summary>
		XView _toolTipHolder;

		HorizontalAlignment _textAlign;
		int _gapBeforeTextArea;
		string _keyTip = string.Empty;

		/// <summary>
		/// Committed value. While focused, edits go to _timeInfo and reach these fields only in
		/// CommitChanges.
		/// </summary>
		DateTime _value;
		bool _valueIsEmpty;

		TimeInfo _timeInfo;
		string _format = string.Empty;

		/// <summary>
		/// Field objects in display order. _fieldIndex is _field's position in the list, or -1 when
		/// no field is current.
		/// </summary>
		List<TimeField> _fields = new List<TimeField>();
		int _fieldIndex = -1;
		TimeField _field;

		/// <summary>
		/// _mouseDownOccured pairs a left mouse-up with its mouse-down. _doubleClicked makes the
		/// mouse-up keep select-all after a double click.
		/// </summary>
		bool _mouseDownOccured;
		bool _doubleClicked;

		#endregion

		#region Internal impl

		/// <summary>
		/// Working copy shared by all field objects: the culture's text and time formats,
		/// hour/minute/second components, an empty flag and a Changed flag for edits not yet
		/// committed.
		/// </summary>
		class TimeInfo
		{
			TextInfo _textInfo;
			DateTimeFormatInfo _dtFormat;

			/// <summary>
			/// Starts empty, holding the minimum date.
			/// </summary>
			internal TimeInfo()
			{
				UpdateCulture(CultureInfo.CurrentCulture);
				SetData(Util.GetMinDate(), true);
			}

			internal TextInfo TextInfo
			{
				get
				{
					return _textInfo;
				}
			}

			internal DateTimeFormatInfo DTFormat
			{
				get
				{
					return _dtFormat;
				}
			}

			internal void UpdateCulture(CultureInfo culture)
			{
				_textInfo = culture.TextInfo;
				// The clone gives a writable DateTimeFormatInfo, independent of the culture object
				// it came from.
				_dtFormat = (DateTimeFormatInfo)culture.DateTimeFormat.Clone();
			}

			/// <summary>
			/// Time is the last accepted value. Fields write their component first, and
			/// TimeField.Update then checks it through GetTime.
			/// </summary>
			internal DateTime Time;
			internal int Hour;
			internal int Minute;
			internal int Second;
			internal bool IsEmpty;
			internal bool Changed;

			internal void SetData(DateTime time, bool isEmpty)
			{
				SetTime(time);
				IsEmpty = isEmpty;
				Changed = false;
			}

			internal void SetTime(DateTime time)
			{
				Hour = time.Hour;
				Minute = time.Minute;
				Second = time.Second;
				Time = time;
			}

			/// <summary>
			/// Builds a DateTime on 1/1/0001 from the components. An out-of-range component throws
			/// ArgumentOutOfRangeException, which TimeField.Update catches. An empty copy returns
			/// the minimum date.
			/// </summary>
			internal DateTime GetTime()
			{
				if (!IsEmpty)
				{
					return new DateTime(1, 1, 1, Hour, Minute, Second);
				}
				else
				{
					return Util.GetMinDate();
				}
			}

			/// <summary>
			/// Case-insensitive comparison using the culture's upper-casing rules.
			/// </summary>
			internal bool CharsEqual(char c1, char c2)
			{
				return ((c1 == c2) || (TextInfo.ToUpper(c1) == TextInfo.ToUpper(c2)));
			}
		}

		// TimeField

		abstract class TimeField
		{
			/// <summary>
			/// Set by UpdateFormat right after the field is created; every method below depends on
			/// it.
			/// </summary>
			internal TimeInfo TimeInfo;

			/// <summary>
			/// Appends this field's text and records where it landed, in Start and Length.
			/// </summary>
			internal abstract void GetText(StringBuilder sb);

			// tfFlags

			BitVector32 _tfFlags;

			/// <summary>
			/// Selected marks the current field. EditMode means digits were typed since entering,
			/// so leading zeros are hidden and the next digit may extend the number. ZeroMode means
			/// a lone 0 was typed, so the next digit completes the field.
			/// </summary>
			const int FLAG_IsSelectable = 0x00000001;
			const int FLAG_Selected = 0x00000002;
			const int FLAG_EditMode = 0x00000004;
			const int FLAG_ZeroMode = 0x00000008;
			const int FLAG_Mode24 = 0x00000010;
			const int FLAG_LeadingZero = 0x00000020;
			const int FLAG_Pm = 0x00000040;
			const int FLAG_OneChar = 0x00000080;

			/// <summary>
			/// Position and length of this field in the text built by the last UpdateText;
			/// selection and click mapping rely on them.
			/// </summary>
			internal int Start;
			internal int Length;

			internal bool IsSelectable
			{
				get
				{
					return _tfFlags[FLAG_IsSelectable];
				}
				set
				{
					_tfFlags[FLAG_IsSelectable] = value;
				}
			}

			internal bool Selected
			{
				get
				{
					return _tfFlags[FLAG_Selected];
				}
				set
				{
					_tfFlags[FLAG_Selected] = value;
				}
			}

			internal bool EditMode
			{
				get
				{
					return _tfFlags[FLAG_EditMode];
				}
				set
				{
					_tfFlags[FLAG_EditMode] = value;
				}
			}

			internal bool ZeroMode
			{
				get
				{
					return _tfFlags[FLAG_ZeroMode];
				}
				set
				{
					_tfFlags[FLAG_ZeroMode] = value;
				}
			}

			internal bool Mode24
			{
				get
				{
					return _tfFlags[FLAG_Mode24];
				}
				set
				{
					_tfFlags[FLAG_Mode24] = value;
				}
			}

			internal bool LeadingZero
			{
				get
				{
					return _tfFlags[FLAG_LeadingZero];
				}
				set
				{
					_tfFlags[FLAG_LeadingZero] = value;
				}
			}

			internal bool Pm
			{
				get
				{
					return _tfFlags[FLAG_Pm];
				}
				set
				{
					_tfFlags[FLAG_Pm] = value;
				}
			}

			internal bool OneChar
			{
				get
				{
					return _tfFlags[FLAG_OneChar];
				}
				set
				{
					_tfFlags[FLAG_OneChar] = value;
				}
			}

			/// <summary>
			/// Entering a field starts with no typed digits.
			/// </summary>
			internal virtual void Enter()
			{
				Selected = true;
				EditMode = false;
				ZeroMode = false;
			}

			/// <summary>
			/// With commitChanges true, the field's local value is written into TimeInfo before the
			/// field is deselected; otherwise it is dropped.
			/// </summary>
			internal void Leave(bool commitChanges)
			{
				if (commitChanges)
				{
					Update(true);
				}

				Selected = false;
				EditMode = false;
				ZeroMode = false;
			}

			/// <summary>
			/// Validates the components by rebuilding the time. If that fails, the components
			/// return to the last accepted Time, so the shared copy always holds a valid time of
			/// day.
			/// </summary>
			internal virtual void Update(bool stopEditMode)
			{
				if (stopEditMode)
				{
					EditMode = false;
				}
				DateTime time;
				try
				{
					time = TimeInfo.GetTime();
				}
				catch (ArgumentOutOfRangeException)
				{
					time = TimeInfo.Time;
				}
				TimeInfo.SetTime(time);
				ZeroMode = false;
			}

			/// <summary>
			/// Literal and separator fields cannot be incremented or decremented.
			/// </summary>
			internal virtual void Inc()
			{
			}

			internal virtual void Dec()
			{
			}

			internal virtual DateTimeKeyPressResult OnKeyPress(KeyPressEventArgs e)
			{
				return DateTimeKeyPressResult.Unhandled;
			}

			/// <summary>
			/// Lets a keypress in the previous field jump here when the typed character begins this
			/// field, for example typing the separator after the hour.
			/// </summary>
			internal virtual bool StartsWith(char c)
			{
				return false;
			}
		}

		// ConstantField

		class ConstantField : TimeField
		{
			string _fieldText;

			/// <summary>
			/// Literal text from the format, such as spaces or quoted strings.
			/// </summary>
			internal ConstantField(string text)
			{
				_fieldText = text;
			}

			internal override void GetText(StringBuilder sb)
			{
				Start = sb.Length;
				sb.Append(_fieldText);
				Length = sb.Length - Start;
			}

			/// <summary>
			/// Matches the first character, or, when the text begins with whitespace, the first
			/// non-whitespace character. For example, " - " matches '-'.
			/// </summary>
			internal override bool StartsWith(char c)
			{
				if (string.IsNullOrEmpty(_fieldText))
				{
					return false;
				}

				if (TimeInfo.CharsEqual(c, _fieldText[0]))
				{
					return true;
				}

				if (char.IsWhiteSpace(_fieldText, 0))
				{
					int i = 1;
					int len = _fieldText.Length;

					while (i < len && char.IsWhiteSpace(_fieldText, i))
						i++;

					if (i < len && TimeInfo.CharsEqual(c, _fieldText[i]))
					{
						return true;
					}
				}

				return false;
			}
		}

		// TimeSeparatorField

		class TimeSeparatorField : TimeField
		{
			/// <summary>
			/// The separator is read from the culture each time, not stored when the field is
			/// created.
			/// </summary>
			internal override void GetText(StringBuilder sb)
			{
				Start = sb.Length;
				sb.Append(TimeInfo.DTFormat.TimeSeparator);
				Length = sb.Length - Start;
			}

			internal override bool StartsWith(char c)
			{
				string separator = TimeInfo.DTFormat.TimeSeparator;
				return (!string.IsNullOrEmpty(separator) && TimeInfo.CharsEqual(c, separator[0]));
			}
		}

		// HourField

		class HourField : TimeField
		{
			/// <summary>
			/// _hour is the 0–23 value being edited; _currHour is the displayed value, 1–12 in
			/// 12-hour mode.
			/// </summary>
			int _hour;
			int _currHour;

			internal HourField(bool mode24, bool leadingZero)
			{
				Mode24 = mode24;
				LeadingZero = leadingZero;
				IsSelectable = true;
			}

			/// <summary>
			/// 12-hour mapping: 0 shows as 12 AM, 12 as 12 PM, 13 as 1 PM.
			/// </summary>
			void UpdateCurrHour()
			{
				if (Mode24)
				{
					_currHour = _hour;
				}
				else
				{
					if (_hour < 12)
					{
						Pm = false;
						_currHour = _hour;
					}
					else
					{
						Pm = true;
						_currHour = _hour - 12;
					}

					if (_currHour == 0)
					{
						_currHour = 12;
					}
				}
			}

			internal override void GetText(StringBuilder sb)
			{
				Start = sb.Length;

				// While selected, the field keeps showing its local value, so a partial entry is
				// not overwritten by TimeInfo.
				if (!Selected)
				{
					_hour = TimeInfo.Hour;
					UpdateCurrHour();
				}

				// Leading zeros are suppressed during editing, so a typed "1" shows as "1", not
				// "01".
				if (!EditMode && LeadingZero && _currHour < 10)
				{
					sb.Append('0');
				}

				sb.Append(_currHour);

				Length = sb.Length - Start;
			}

			internal override void Enter()
			{
				base.Enter();
				_hour = TimeInfo.Hour;
				UpdateCurrHour();
			}

			/// <summary>
			/// Only typed or spun values are written back; a field merely entered leaves TimeInfo
			/// as it is.
			/// </summary>
			internal override void Update(bool stopEditMode)
			{
				if (EditMode)
				{
					TimeInfo.Hour = _hour;
					base.Update(stopEditMode);
					_hour = TimeInfo.Hour;
					UpdateCurrHour();
				}
			}

			/// <summary>
			/// Wraps from 23 to 0 and applies the change at once, marking the copy changed.
			/// </summary>
			internal override void Inc()
			{
				if (_hour < 23)
				{
					_hour++;
				}
				else
				{
					_hour = 0;
				}

				EditMode = true;
				TimeInfo.Changed = true;
				Update(true);
			}

			internal override void Dec()
			{
				if (_hour > 0)
				{
					_hour--;
				}
				else
				{
					_hour = 23;
				}

				EditMode = true;
				TimeInfo.Changed = true;
				Update(true);
			}

			/// <summary>
			/// Example in 12-hour mode at 14:00 (2 PM), not editing. Typing '1' fails the two-digit
			/// check, so _hour becomes 1, and the PM step makes it 13, shown as 1. Typing '1'
			/// again: 13 becomes 1, 1*10+1 = 11 &lt; 24, so 11; since 11 &gt; 2 the result is
			/// NextField, and PM gives 23, shown as 11.
			/// </summary>
			internal override DateTimeKeyPressResult OnKeyPress(KeyPressEventArgs e)
			{
				DateTimeKeyPressResult result = DateTimeKeyPressResult.Handled;
				bool update = false;
				bool update2 = true;

				if (e.KeyChar >= '0' && e.KeyChar <= '9')
				{
					int number = e.KeyChar - '0';
					if (!Mode24 && _hour > 12)
					{
						_hour -= 12;
					}

					int value = _hour * 10 + number;
					bool zeroMode = ZeroMode;
					if (EditMode && value < 24)
					{
						_hour = value;
					}
					else
					{
						_hour = number;
						if (number == 0)
						{
							zeroMode = false;
							ZeroMode = true;
						}
					}

					EditMode = true;

					// A digit above 2 cannot start a longer hour, and a digit after a lone 0
					// completes the field; either way input moves to the next field.
					if (zeroMode || _hour > 2)
					{
						ZeroMode = false;
						result = DateTimeKeyPressResult.NextField;
					}
					update = true;
				}
				else if (e.KeyChar == (char)(int)Keys.Back && EditMode)
				{
					ZeroMode = false;
					if (!Mode24)
					{
						_hour = _currHour;
					}
					// Backspace drops the last digit by integer division; otherwise editing ends
					// and the stored hour is restored.
					if (_hour > 10)
					{
						_hour /= 10;
						update = true;
					}
					else
					{
						EditMode = false;
						_hour = TimeInfo.Hour;
					}
				}
				else
				{
					update2 = false;
					result = DateTimeKeyPressResult.Unhandled;
				}

				// In 12-hour mode the PM half is kept after typing, by adding 12 to hours below
				// 12.
				if (update && !Mode24)
				{
					if (Pm)
					{
						if (_hour < 12)
						{
							_hour += 12;
						}
					}
				}

				// Unhandled keys leave the displayed hour untouched.
				if (update2)
				{
					UpdateCurrHour();
				}

				return result;
			}
		}

		// MinuteField

		class MinuteField : TimeField
		{
			/// <summary>
			/// Minute being edited, 0–59.
			/// </summary>
			int _minute;

			internal MinuteField(bool leadingZero)
			{
				LeadingZero = leadingZero;
				IsSelectable = true;
			}

			internal override void GetText(StringBuilder sb)
			{
				Start = sb.Length;

				if (!Selected)
				{
					_minute = TimeInfo.Minute;
				}

				if (!EditMode && LeadingZero && _minute < 10)
				{
					sb.Append('0');
				}

				sb.Append(_minute);

				Length = sb.Length - Start;
			}

			internal override void Enter()
			{
				base.Enter();
				_minute = TimeInfo.Minute;
			}

			internal override void Update(bool stopEditMode)
			{
				if (EditMode)
				{
					TimeInfo.Minute = _minute;
					base.Update(stopEditMode);
					_minute = TimeInfo.Minute;
				}
			}

			/// <summary>
			/// Wraps from 59 to 0 and applies the change at once.
			/// </summary>
			internal override void Inc()
			{
				if (_minute < 59)
				{
					_minute++;
				}
				else
				{
					_minute = 0;
				}

				EditMode = true;
				TimeInfo.Changed = true;
				Update(true);
			}

			internal override void Dec()
			{
				if (_minute > 0)
				{
					_minute--;
				}
				else
				{
					_minute = 59;
				}

				EditMode = true;
				TimeInfo.Changed = true;
				Update(true);
			}

			/// <summary>
			/// Typing '4' then '5' gives 4, then 4*10+5 = 45 and NextField. Typing '7' alone gives
			/// 7, which cannot be extended, so it moves on at once.
			/// </summary>
			internal override DateTimeKeyPressResult OnKeyPress(KeyPressEventArgs e)
			{
				DateTimeKeyPressResult result = DateTimeKeyPressResult.Handled;

				if (e.KeyChar >= '0' && e.KeyChar <= '9')
				{
					int number = e.KeyChar - '0';
					int value = _minute * 10 + number;
					bool zeroMode = ZeroMode;
					if (EditMode && value < 60)
					{
						_minute = value;
					}
					else
					{
						_minute = number;
						if (number == 0)
						{
							zeroMode = false;
							ZeroMode = true;
						}
					}

					EditMode = true;

					if (zeroMode || _minute > 5)
					{
						ZeroMode = false;
						result = DateTimeKeyPressResult.NextField;
					}
				}
				else if (e.KeyChar == (char)(int)Keys.Back && EditMode)
				{
					ZeroMode = false;
					// Backspace removes the last typed digit, or else ends editing and restores
					// the stored minute.
					if (_minute > 10)
					{
						_minute /= 10;
					}
					else
					{
						EditMode = false;
						_minute = TimeInfo.Minute;
					}
				}
				else
				{
					result = DateTimeKeyPressResult.Unhandled;
				}

				return result;
			}
		}

		// SecondField

		class SecondField : TimeField
		{
			/// <summary>
			/// Second being edited; the rules match the minute field.
			/// </summary>
			int _second;

			internal SecondField(bool leadingZero)
			{
				LeadingZero = leadingZero;
				IsSelectable = true;
			}

			internal override void GetText(StringBuilder sb)
			{
				Start = sb.Length;

				if (!Selected)
				{
					_second = TimeInfo.Second;
				}

				if (!EditMode && LeadingZero && _second < 10)
				{
					sb.Append('0');
				}

				sb.Append(_second);

				Length = sb.Length - Start;
			}

			internal override void Enter()
			{
				base.Enter();
				_second = TimeInfo.Second;
			}

			internal override void Update(bool stopEditMode)
			{
				if (EditMode)
				{
					TimeInfo.Second = _second;
					base.Update(stopEditMode);
					_second = TimeInfo.Second;
				}
			}

			/// <summary>
			/// Wraps from 59 to 0 and applies the change at once.
			/// </summary>
			internal override void Inc()
			{
				if (_second < 59)
				{
					_second++;
				}
				else
				{
					_second = 0;
				}

				EditMode = true;
				TimeInfo.Changed = true;
				Update(true);
			}

			internal override void Dec()
			{
				if (_second > 0)
				{
					_second--;
				}
				else
				{
					_second = 59;
				}

				EditMode = true;
				TimeInfo.Changed = true;
				Update(true);
			}

			/// <summary>
			/// Same digit handling as minutes: a second digit is accepted only while the result
			/// stays below 60, and a first digit above 5 moves on.
			/// </summary>
			internal override DateTimeKeyPressResult OnKeyPress(KeyPressEventArgs e)
			{
				DateTimeKeyPressResult result = DateTimeKeyPressResult.Handled;

				if (e.KeyChar >= '0' && e.KeyChar <= '9')
				{
					int number = e.KeyChar - '0';
					int value = _second * 10 + number;
					bool zeroMode = ZeroMode;
					if (EditMode && value < 60)
					{
						_second = value;
					}
					else
					{
						_second = number;
						if (number == 0)
						{
							zeroMode = false;
							ZeroMode = true;
						}
					}

					EditMode = true;

					if (zeroMode || _second > 5)
					{
						ZeroMode = false;
						result = DateTimeKeyPressResult.NextField;
					}
				}
				else if (e.KeyChar == (char)(int)Keys.Back && EditMode)
				{
					ZeroMode = false;
					if (_second > 10)
					{
						_second /= 10;
					}
					else
					{
						EditMode = false;
						_second = TimeInfo.Second;
					}
				}
				else
				{
					result = DateTimeKeyPressResult.Unhandled;
				}

				return result;
			}
		}

		// AMPMField

		class AMPMField : TimeField
		{
			/// <summary>
			/// Hour in 0–23, used to pick the half of the day and to shift it by 12.
			/// </summary>
			int _hour;

			internal AMPMField(bool oneChar)
			{
				OneChar = oneChar;
				IsSelectable = true;
			}

			internal override void GetText(StringBuilder sb)
			{
				Start = sb.Length;

				if (!Selected)
				{
					_hour = TimeInfo.Hour;
				}

				DateTimeFormatInfo dtfi = TimeInfo.DTFormat;

				if (!string.IsNullOrEmpty(dtfi.AMDesignator))
				{
					// AM for hours below 12, PM otherwise; OneChar (single 't') shows only the
					// first character. When the culture has no AM designator nothing is appended
					// and Length stays 0.
					string desig = (_hour < 12) ? dtfi.AMDesignator : dtfi.PMDesignator;

					if (OneChar)
						sb.Append(desig[0]);
					else
						sb.Append(desig);
				}

				Length = sb.Length - Start;
			}

			internal override void Enter()
			{
				base.Enter();
				_hour = TimeInfo.Hour;
			}

			internal override void Update(bool stopEditMode)
			{
				if (EditMode)
				{
					TimeInfo.Hour = _hour;
					base.Update(stopEditMode);
					_hour = TimeInfo.Hour;
				}
			}

			/// <summary>
			/// Inc and Dec both switch the half of the day by adding or subtracting 12.
			/// </summary>
			internal override void Inc()
			{
				_hour += (_hour < 12) ? 12 : unchecked(-12);
				EditMode = true;
				TimeInfo.Changed = true;
				Update(true);
			}

			internal override void Dec()
			{
				_hour += (_hour < 12) ? 12 : unchecked(-12);
				EditMode = true;
				TimeInfo.Changed = true;
				Update(true);
			}

			/// <summary>
			/// Matches the first character of the AM or PM designator case-insensitively, with 'A'
			/// and 'P' used when the culture has no AM designator. Either choice moves to the next
			/// field.
			/// </summary>
			internal override DateTimeKeyPressResult OnKeyPress(KeyPressEventArgs e)
			{
				char amChar = 'A';
				char pmChar = 'P';

				DateTimeFormatInfo dtfi = TimeInfo.DTFormat;
				if (!string.IsNullOrEmpty(dtfi.AMDesignator))
				{
					amChar = dtfi.AMDesignator[0];
					pmChar = dtfi.PMDesignator[0];
				}

				DateTimeKeyPressResult result = DateTimeKeyPressResult.Unhandled;

				if (TimeInfo.CharsEqual(e.KeyChar, amChar))
				{
					if (_hour >= 12)
					{
						_hour -= 12;
					}
					EditMode = true;
					result = DateTimeKeyPressResult.NextField;
				}
				else if (TimeInfo.CharsEqual(e.KeyChar, pmChar))
				{
					if (_hour < 12)
					{
						_hour += 12;
					}
					EditMode = true;
					result = DateTimeKeyPressResult.NextField;
				}
				else if (e.KeyChar == (char)(int)Keys.Back && EditMode)
				{
					EditMode = false;
					_hour = TimeInfo.Hour;
					result = DateTimeKeyPressResult.Handled;
				}

				return result;
			}
		}

		#endregion

		#region Private implementation
		/// <summary>
		/// Exists only in menu-item mode, where it wraps the icon.
		/// </summary>
		RowPanel ImageCell { get; set; }

		/// <summary>
		/// Rebuilds the children with an image cell around the icon, for layout inside the "more"
		/// panel.
		/// </summary>
		private void SetupMenuItemMode()
		{
			ImageCell = new RowPanel();

			Children.Clear();

			Children.Add(ImageCell);
			Children.Add(_labelElement);
			Children.Add(_outerPanel);

			ImageCell.Children.Add(IconElement);

			IsMenuItem = true;
		}

		/// <summary>
		/// Restores the default icon, label and box order and drops the image cell.
		/// </summary>
		private void SetupDefaultMode()
		{
			if (ImageCell != null)
				ImageCell.Children.Clear();
			ImageCell = null;

			Children.Clear();
			Children.Add(IconElement);
			Children.Add(_labelElement);
			Children.Add(_outerPanel);

			IsMenuItem = false;
		}

		RibbonTimePicker RibbonTimePicker
		{
			get
			{
				return RibbonItem as RibbonTimePicker;
			}
		}

		/// <summary>
		/// If the copy was empty, the first spin only fills in the current time without stepping
		/// it. Returns true only when a field was actually incremented.
		/// </summary>
		bool IncField()
		{
			bool result = false;

			if (!ReadOnly)
			{
				bool initialized = InitializeTimeInfo();

				if (_field == null)
				{
					GoToFirstField();
				}

				if (!initialized && _field != null)
				{
					_field.Inc();
					result = true;
				}

				UpdateText();
			}

			return result;
		}

		bool DecField()
		{
			bool result = false;

			if (!ReadOnly)
			{
				bool initialized = InitializeTimeInfo();

				if (_field == null)
				{
					GoToFirstField();
				}

				if (!initialized && _field != null)
				{
					_field.Dec();
					result = true;
				}

				UpdateText();
			}

			return result;
		}

		/// <summary>
		/// Copies the working copy into the committed value. The item is told, and ChangeCommitted
		/// raised, only when the empty flag or the time really differs; Changed is cleared either
		/// way.
		/// </summary>
		void CommitChanges()
		{
			bool isEmpty = _timeInfo.IsEmpty;
			DateTime time = _timeInfo.GetTime();

			bool valueChanged = false;

			if (_valueIsEmpty != isEmpty || (!isEmpty && _value != time))
			{
				_valueIsEmpty = isEmpty;
				_value = time;
				valueChanged = true;
			}

			_timeInfo.Changed = false;
			UpdateText();

			if (valueChanged)
			{
				RibbonTimePicker.SetValueInner(_valueIsEmpty, _value);
				RibbonTimePicker.RaiseChangeCommitted();
			}
		}

		/// <summary>
		/// An empty, editable copy is filled with the current time and marked changed; returns true
		/// when that happened.
		/// </summary>
		bool InitializeTimeInfo()
		{
			bool result = false;
			if (_timeInfo.IsEmpty && !ReadOnly)
			{
				_timeInfo.SetTime(DateTime.Now);
				_timeInfo.IsEmpty = false;
				_timeInfo.Changed = true;
				result = true;
			}
			return result;
		}

		/// <summary>
		/// Reloads the working copy from the committed value, clearing Changed, and redraws.
		/// </summary>
		void UpdateTimeInfo()
		{
			_timeInfo.SetData(_value, _valueIsEmpty);
			UpdateText();
		}

		/// <summary>
		/// An empty copy shows no text. Otherwise each field appends its piece and records its
		/// Start and Length. InternalTextChange keeps textBox_TextChanged from parsing text written
		/// here. The current field's range is then selected.
		/// </summary>
		void UpdateText()
		{
			string newText;

			if (_timeInfo.IsEmpty)
			{
				LeaveField(false);
				newText = string.Empty;
			}
			else
			{
				StringBuilder sb = new StringBuilder();

				for (int f = 0; f < _fields.Count; f++)
				{
					_fields[f].GetText(sb);
				}

				newText = sb.ToString();
			}

			if (Text != newText)
			{
				bool tmpInternalTextChange = InternalTextChange;
				InternalTextChange = true;

				TextBox.Text = newText;

				InternalTextChange = tmpInternalTextChange;

				if (!TextUpdating)
				{
					RibbonTimePicker.SetTextInner(this);
				}
			}

			if (_field != null)
			{
				TextBox.Select(_field.Start, _field.Length);
			}
			else
			{
				TextBox.Select(0, 0);
			}
		}

		/// <summary>
		/// Raises PrepareTimeFormat, then expands "" or "t" to the short time pattern and "T" to
		/// the long one. A run of one letter becomes one field, with two or more letters meaning
		/// leading zeros ("hh", "mm", "ss") or the full designator ("tt"). For example, "h:mm tt"
		/// gives hour (12-hour), separator, minute (zero-padded), literal " ", AM/PM.
		/// </summary>
		void UpdateFormat()
		{
			RibbonTimePicker.RaisePrepareTimeFormat();

			string format = _format;

			if (format.Length == 0 || format == "t")
			{
				format = _timeInfo.DTFormat.ShortTimePattern;
			}
			else if (format == "T")
			{
				format = _timeInfo.DTFormat.LongTimePattern;
			}

			_fields.Clear();
			StringBuilder fsb = new StringBuilder(format);
			StringBuilder sb = new StringBuilder(30);
			TimeField timeField;

			int remLen = fsb.Length;

			while (remLen > 0)
			{
				// "%t" or "%T" drops the percent sign, so the following letter is read as a field.
				if (fsb[0] == '%' && remLen > 1)
				{
					if (fsb[1] == 't' || fsb[1] == 'T')
					{
						fsb.Remove(0, 1);
						remLen--;
					}
				}

				int i = 1;

				switch (fsb[0])
				{
					case 'h':
						while (i < remLen && fsb[i] == 'h')
							i++;
						timeField = new HourField(false, (i > 1));
						break;
					case 'H':
						while (i < remLen && fsb[i] == 'H')
							i++;
						timeField = new HourField(true, (i > 1));
						break;
					case 'm':
						while (i < remLen && fsb[i] == 'm')
							i++;
						timeField = new MinuteField((i > 1));
						break;
					case 's':
						while (i < remLen && fsb[i] == 's')
							i++;
						timeField = new SecondField((i > 1));
						break;
					case 't':
						while (i < remLen && fsb[i] == 't')
							i++;
						timeField = new AMPMField(i == 1);
						break;
					case ':':
						timeField = new TimeSeparatorField();
						break;
					default:
						// Gathers literal text up to the next field character. A backslash escapes
						// the next character, and text between double or single quotes is copied
						// without the quotes.
						sb.Length = 0;
						i = 0;
						while (i < remLen)
						{
							char ch = fsb[i];
							if (i > 0 && (ch == 'h' || ch == 'H' || ch == 'm' || ch == 's' || ch == 't' || ch == ':' || ch == '%'))
							{
								break;
							}
							i++;
							if (ch == '\\' && i < remLen)
							{
								sb.Append(fsb[i]);
								i++;
							}
							else if (ch == '"')
							{
								while (i < remLen && fsb[i] != '"')
								{
									sb.Append(fsb[i]);
									i++;
								}
								if (i < remLen)
								{
									i++;
								}
							}
							else if (ch == '\'')
							{
								while (i < remLen && fsb[i] != '\'')
								{
									sb.Append(fsb[i]);
									i++;
								}
								if (i < remLen)
								{
									i++;
								}
							}
							else
							{
								sb.Append(ch);
							}
						}
						timeField = new ConstantField(sb.ToString());
						break;
				}

				timeField.TimeInfo = _timeInfo;

				_fields.Add(timeField);

				// Consumes the characters this field used and continues with the rest of the
				// format.
				fsb.Remove(0, i);
				remLen -= i;
			}

			// The old field objects are gone, so no field is current.
			_fieldIndex = -1;
			_field = null;

			UpdateText();
		}

		/// <summary>
		/// Leaves the current field, committing or discarding its local value.
		/// </summary>
		void LeaveField(bool commitChanges)
		{
			if (_field != null)
			{
				_field.Leave(commitChanges);
				_field = null;
			}
		}

		/// <summary>
		/// First selectable field becomes current; if none exists, no field is current.
		/// </summary>
		void GoToFirstField()
		{
			for (int i = 0; i < _fields.Count; i++)
			{
				_field = _fields[i];
				if (_field.IsSelectable)
				{
					_fieldIndex = i;
					_field.Enter();
					return;
				}
			}

			_fieldIndex = -1;
			_field = null;
		}

		void GoToLastField()
		{
			for (int i = _fields.Count - 1; i >= 0; i--)
			{
				_field = _fields[i];
				if (_field.IsSelectable)
				{
					_fieldIndex = i;
					_field.Enter();
					return;
				}
			}
			_fieldIndex = -1;
			_field = null;
		}

		/// <summary>
		/// At the last selectable field, rounding wraps to the first. Without rounding, the last
		/// field is left and entered again, so typing past the end stays there.
		/// </summary>
		void GoToNextField(bool rounding)
		{
			if (_field == null)
			{
				GoToFirstField();
				return;
			}

			for (int i = _fieldIndex + 1; i < _fields.Count; i++)
			{
				if (_fields[i].IsSelectable)
				{
					LeaveField(true);
					_field = _fields[i];
					_fieldIndex = i;
					_field.Enter();
					return;
				}
			}

			LeaveField(true);

			if (rounding)
				GoToFirstField();
			else
				GoToLastField();
		}

		/// <summary>
		/// Mirror of GoToNextField, moving backwards and wrapping to the last field.
		/// </summary>
		void GoToPrevField(bool rounding)
		{
			if (_field == null)
			{
				GoToLastField();
				return;
			}

			for (int i = _fieldIndex - 1; i >= 0; i--)
			{
				if (_fields[i].IsSelectable)
				{
					LeaveField(true);
					_field = _fields[i];
					_fieldIndex = i;
					_field.Enter();
					return;
				}
			}

			LeaveField(true);

			if (rounding)
				GoToLastField();
			else
				GoToFirstField();
		}

		/// <summary>
		/// Sums field lengths to find the first selectable field ending at or after the caret. With
		/// pieces "9", ":", "05", " ", "PM" (lengths 1, 1, 2, 1, 2), a caret at 2 passes the
		/// separator and lands on the minute field, whose end is 4.
		/// </summary>
		void AdjustSelection(int selStart)
		{
			int pos = 0;
			for (int i = 0; i < _fields.Count; i++)
			{
				TimeField timeField = _fields[i];
				pos += timeField.Length;
				if (selStart <= pos)
				{
					if (timeField.IsSelectable)
					{
						if (timeField != _field)
						{
							LeaveField(true);
							_field = timeField;
							_fieldIndex = i;
							_field.Enter();
						}
						break;
					}
				}
			}
			UpdateText();
		}

		/// <summary>
		/// Both spin buttons go through the Ex methods, so the SpinButtonClick event can cancel
		/// them.
		/// </summary>
		void SpinUpButton_Click(object sender, EventArgs e)
		{
			IncFieldEx();
		}

		void SpinDownButton_Click(object sender, EventArgs e)
		{
			DecFieldEx();
		}

		/// <summary>
		/// Handles text changed by other means, such as paste or the text being set. Empty text
		/// clears the value, and text parsed with the culture's format is accepted. When unfocused
		/// it goes straight to the item; when focused it becomes the uncommitted working copy.
		/// Unparseable text is replaced by the fields' text.
		/// </summary>
		void textBox_TextChanged(object sender, EventArgs e)
		{
			if (InternalTextChange)
				return;

			string text = TextBox.Text;

			if (text.Length == 0)
			{
				if (!HasFocus)
				{
					RibbonTimePicker.ValueIsNull = true;
					return;
				}
				else
				{
					LeaveField(false);
					_timeInfo.IsEmpty = true;
					_timeInfo.Changed = true;

					if (!TextUpdating)
					{
						RibbonTimePicker.SetTextInner(this);
					}
					return;
				}
			}

			DateTime tempTime;

			if (DateTime.TryParse(text, TimeFormat, DateTimeStyles.NoCurrentDateDefault, out tempTime))
			{
				if (!HasFocus)
				{
					RibbonTimePicker.Value = tempTime.TimeOfDay;
					return;
				}

				LeaveField(false);
				_timeInfo.SetData(tempTime, false);
				_timeInfo.Changed = true;

				if (!TextUpdating)
				{
					RibbonTimePicker.SetTextInner(this);
				}

				TextBox.SelectAll();
			}
			else
			{
				UpdateText();
			}
		}

		void textBox_KeyDown(object sender, KeyEventArgs e)
		{
			// The item's KeyDown handlers run first and can claim the key.
			RibbonTimePicker.RaiseKeyDown(e);
			if (!e.Handled)
			{
				switch (e.KeyData)
				{
					// Enter commits the current field and then the whole value, and deselects the
					// text.
					case Keys.Enter:
						LeaveField(true);
						ClickElement();

						if (_timeInfo.Changed)
						{
							CommitChanges();
						}
						Deselect(TextBox);
						e.Handled = true;
						break;

					// Escape discards the field edit and, if anything was uncommitted, reloads the
					// committed value and raises ChangeCanceled.
					case Keys.Escape:
						LeaveField(false);

						if (_timeInfo.Changed)
						{
							UpdateTimeInfo();
							RibbonTimePicker.RaiseChangeCanceled();
						}
						Deselect(TextBox);
						ClickElement();
						e.Handled = true;
						break;

					case Keys.Control | Keys.A:
						LeaveField(true);
						TextBox.SelectAll();
						e.Handled = true;
						break;

					case Keys.Up:
						IncField();
						e.Handled = true;
						break;

					case Keys.Down:
						DecField();
						e.Handled = true;
						break;

					case Keys.Left:
						if (!ReadOnly)
						{
							GoToPrevField(true);
							UpdateText();
							e.Handled = true;
						}
						break;

					case Keys.Right:
						if (!ReadOnly)
						{
							GoToNextField(true);
							UpdateText();
							e.Handled = true;
						}
						break;

					// Home and End fill in the current time when empty, then jump to the first or
					// last field.
					case Keys.Home:
						if (!ReadOnly)
						{
							LeaveField(true);
							InitializeTimeInfo();
							GoToFirstField();
							UpdateText();
							e.Handled = true;
						}
						break;

					case Keys.End:
						if (!ReadOnly)
						{
							LeaveField(true);
							InitializeTimeInfo();
							GoToLastField();
							UpdateText();
							e.Handled = true;
						}
						break;

					// Delete clears the value only when the whole text is selected from position
					// 0; any other Delete is swallowed, so single characters cannot be removed.
					case Keys.Delete:
						if (!ReadOnly)
						{
							if (TextBox.SelectionStart == 0)
							{
								int len = TextBox.Text.Length;

								if (len > 0 && TextBox.SelectionLength == len)
								{
									LeaveField(false);
									_timeInfo.IsEmpty = true;
									_timeInfo.Changed = true;
									UpdateText();
								}
							}
						}
						e.Handled = true;
						break;
				}
			}
		}

		void textBox_KeyPress(object sender, KeyPressEventArgs e)
		{
			// The item's KeyPress handlers run first and can claim the key.
			RibbonTimePicker.RaiseKeyPress(e);
			if (!e.Handled)
			{
				switch (e.KeyChar)
				{
					// Ctrl+A, Enter and Escape characters are swallowed, since KeyDown already
					// acted on these keys.
					case '\x01':
					case '\r':
					case '\x1b':
						e.Handled = true;
						break;
					default:
						// Character 3 (Ctrl+C) is left to the text box, so copying still works in
						// read-only mode.
						if (e.KeyChar != 3 && !ReadOnly)
						{
							// Control characters on an empty editor are ignored instead of filling
							// in the current time.
							if (_timeInfo.IsEmpty && char.IsControl(e.KeyChar))
							{
								// Ignore
							}
							else
							{
								InitializeTimeInfo();

								if (_field == null)
								{
									GoToFirstField();
								}

								if (_field != null)
								{
									// The current field interprets the character; Handled keeps
									// the field current, and NextField moves on without wrapping.
									DateTimeKeyPressResult result = _field.OnKeyPress(e);

									if (result == DateTimeKeyPressResult.Handled)
									{
										_timeInfo.Changed = true;
										e.Handled = true;
									}
									else if (result == DateTimeKeyPressResult.NextField)
									{
										_timeInfo.Changed = true;
										GoToNextField(false);
										e.Handled = true;
									}
									else
									{
										// Unhandled control characters pass through, except
										// backspace, which is swallowed.
										if (char.IsControl(e.KeyChar))
										{
											if (e.KeyChar == '\b')
											{
												e.Handled = true;
											}
											break;
										}
										else if (_fieldIndex + 1 < _fields.Count && _fields[_fieldIndex + 1].StartsWith(e.KeyChar))
										{
											GoToNextField(false);
											e.Handled = true;
										}
									}
								}

								// Every character that reaches the fields redraws the text,
								// undoing anything the text box itself inserted.
								UpdateText();
							}
						}
						break;
				}
			}
		}

		void textBox_KeyUp(object sender, KeyEventArgs e)
		{
			RibbonTimePicker.RaiseKeyUp(e);
		}

		/// <summary>
		/// InGotFocus guards against re-entry, and a text box with no parent is ignored. Focus not
		/// caused by the mouse selects all at once. A mouse focus sets JustFocused, so the
		/// following mouse-up selects all instead of picking a field.
		/// </summary>
		void textBox_GotFocus(object sender, EventArgs e)
		{
			if (InGotFocus || TextBox.Parent == null)
				return;

			InGotFocus = true;

			HasFocus = true;
			UpdateBackground(true);
			RibbonTimePicker.RaiseGotFocus();

			if (InFocusIfAvailable)
				JustFocused = false;
			else if (!Util.IsMouseDownInControl(TextBox))
				TextBox.SelectAll();
			else
				JustFocused = true;

			InGotFocus = false;
		}

		/// <summary>
		/// Leaving the editor commits the current field and any uncommitted value, and then clears
		/// the selection.
		/// </summary>
		void textBox_LostFocus(object sender, EventArgs e)
		{
			LeaveField(true);
			if (_timeInfo.Changed)
			{
				CommitChanges();
			}
			TextBox.Select(0, 0);

			if (HasFocus)
			{
				HasFocus = false;
				UpdateBackground(true);
				RibbonTimePicker.RaiseLostFocus();
			}
		}

		/// <summary>
		/// A double click selects all, filling in the current time when empty. A single click picks
		/// the field at the caret position. Both are skipped for the click that just gave focus.
		/// </summary>
		void textBox_MouseDown(object sender, MouseEventArgs e)
		{
			_doubleClicked = false;

			if (e.Button == MouseButtons.Left)
			{
				_mouseDownOccured = true;

				if (!JustFocused)
				{
					if (e.Clicks > 1)
					{
						LeaveField(true);
						if (InitializeTimeInfo())
						{
							UpdateText();
						}
						TextBox.SelectAll();
						_doubleClicked = true;
					}
					else
					{
						if (!_timeInfo.IsEmpty)
						{
							AdjustSelection(TextBox.SelectionStart);
						}
					}
				}
			}
		}

		/// <summary>
		/// Restores select-all after a focusing click or a double click; otherwise redraws, so the
		/// whole clicked field is selected.
		/// </summary>
		void textBox_MouseUp(object sender, MouseEventArgs e)
		{
			if (_mouseDownOccured && e.Button == MouseButtons.Left)
			{
				_mouseDownOccured = false;

				if (JustFocused || _doubleClicked)
				{
					TextBox.SelectAll();
					_doubleClicked = false;
				}
				else
				{
					if (!_timeInfo.IsEmpty)
					{
						UpdateText();
					}
				}
			}

			JustFocused = false;
		}

		/// <summary>
		/// When the text box moves to another parent, the tooltip is removed from the old view and
		/// registered with the new host view.
		/// </summary>
		void textBox_ParentChanged(object sender, EventArgs e)
		{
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
		}
		#endregion
	}
}
