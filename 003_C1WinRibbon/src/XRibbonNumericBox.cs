/*
 * Runs a ribbon numeric editor: a text box with a label, an icon and two repeat spin buttons,
 * where every keystroke is caught and applied to a model of the number rather than to the text
 * box's own text. The typed digits live in _formattedNumber as separate integer, decimal and
 * exponent digit strings, _number turns them into a decimal, and UpdateText rebuilds both the
 * shown text and _innerFormat, a tag string of the same length that records the role of each
 * character. The caret is saved as a section plus a digit offset by CheckPosition and put back by
 * RestorePosition after each rebuild, so edits keep it beside the same digit even when group
 * separators move. A snapshot taken on focus (_prevValue, _prevValueIsNull) is what Enter or
 * losing focus commits against and what Escape restores. The positive and negative display
 * patterns come from the Format string and a clone of the current culture's NumberFormatInfo,
 * built by UpdateFormat.
 */
using C1.Framework;
using System;
using System.Text;
using System.Drawing;
using System.Collections;
using System.Globalization;
using System.Threading;
using System.Windows.Forms;

namespace C1.Win.Ribbon
{
    /// <summary>
    /// Ribbon element that edits a decimal value, with keyboard, clipboard, spin buttons and
    /// accessibility all routed through the digit model described above.
    /// </summary>
    internal class XRibbonNumericBox : XRibbonMediumElement, C1.Framework.IMnemonicElement, IKeyTipOwner, ITextBoxHolder
    {
        /// <summary>
        /// Tag for an integer digit in _innerFormat; the tag characters are never shown, they only
        /// mark what each character of Text is.
        /// </summary>
        private const char IntDigitChar = '1';
        /// <summary>
        /// Tag for a decimal (fraction) digit in _innerFormat.
        /// </summary>
        private const char DecDigitChar = '2';
        /// <summary>
        /// Tag for each character of the exponent prefix, whether the positive or the negative one.
        /// </summary>
        private const char ExpPrefixChar = '3';
        /// <summary>
        /// Tag for an exponent digit in _innerFormat.
        /// </summary>
        private const char ExpDigitChar = '4';
        /// <summary>
        /// Tag for each character of the decimal separator, which may be longer than one character.
        /// </summary>
        private const char DecimalDotChar = '5';
        /// <summary>
        /// Tag for any literal: group separators, signs, currency symbols and other fixed text from
        /// the pattern.
        /// </summary>
        private const char LiteralChar = '0';

        /// <summary>
        /// The run the caret is in. Nothing means no caret has been worked out yet; RestorePosition
        /// treats it as "end of the number".
        /// </summary>
        private enum CurrentSection
        {
            Nothing,
            Integer,
            Decimal,
            Exponent
        }

        /// <summary>
        /// Optional caption; it stays hidden until Label gets a non-empty text.
        /// </summary>
        private RibbonTextElement _labelElement;
        private SizableTextBoxElement _textBoxElement;
        private HitTestableOuterPanel _outerPanel;
        private HitTestableTextPanel _textPanel;
        private DockPanel _spinPanel;
        private RibbonRepeatButtonElement _spinUpButton;
        private RibbonRepeatButtonElement _spinDownButton;
        private RowPanel _upArrowElement;
        private RowPanel _downArrowElement;
        private XView _toolTipHolder;
        /// <summary>
        /// Key tip text returned for ribbon key tip navigation.
        /// </summary>
        private string _keyTip = string.Empty;
        private HorizontalAlignment _textAlign;
        private decimal _minValue;
        /// <summary>
        /// Upper clamp used by spinning, CheckBounds and the Maximum setter; the setters never
        /// check that it is at least _minValue.
        /// </summary>
        private decimal _maxValue = 100;
        private decimal _increment = 1;
        /// <summary>
        /// Per-instance clone of the culture's number format, so CurrencySymbol and the pattern
        /// overrides never change the thread culture itself.
        /// </summary>
        private NumberFormatInfo _nfi;
        private string _format = string.Empty;
        /// <summary>
        /// Display pattern for zero and positive values; _negativeField is used while the number is
        /// negative.
        /// </summary>
        private NumericFormatField _positiveField;
        private NumericFormatField _negativeField;
        /// <summary>
        /// The numeric value built from the digit strings; IsEmpty on it is what ValueIsNull
        /// reports.
        /// </summary>
        private UniversalNumber _number;
        /// <summary>
        /// Integer, decimal and exponent digit strings plus their signs, as typed or as produced by
        /// formatting _number.
        /// </summary>
        private FormattedNumber _formattedNumber;
        /// <summary>
        /// Whichever of _positiveField or _negativeField matches the current sign; UpdateText
        /// renders with it.
        /// </summary>
        private NumericFormatField _formatField;
        private CurrentSection _section;
        /// <summary>
        /// Caret offset inside _section. For Integer and Exponent it counts the digits to the right
        /// of the caret; for Decimal it counts the digits to the left of it.
        /// </summary>
        private int _position;
        /// <summary>
        /// -1 by default; stored here and read back through DecimalPlaces.
        /// </summary>
        private int _decimalPlaces = -1;
        /// <summary>
        /// Committed value saved on focus or when Value is set; CommitChanges and CancelChanges
        /// compare against it.
        /// </summary>
        private decimal _prevValue;
        private int _gapBeforeTextArea;
        private string _currencySymbol = string.Empty;
        private int _positivePattern = -1;
        private int _negativePattern = -1;
        private bool _prevValueIsNull;
        /// <summary>
        /// Set when the numpad Decimal key has already inserted the separator in KeyDown, so that
        /// the KeyPress char that follows is not taken as a second separator. Every KeyDown clears
        /// it.
        /// </summary>
        private bool _skipNextDecimalSeparator;
        /// <summary>
        /// Tag string with one entry per character of Text, made of the tag constants above; empty
        /// when the value is null.
        /// </summary>
        private string _innerFormat = string.Empty;

        internal XRibbonNumericBox(RibbonNumericBox ribbonNumericBox) : base(ribbonNumericBox)
        {
            // Cloned so that later overrides in UpdateFormat stay local to this box.
            _nfi = (NumberFormatInfo)Thread.CurrentThread.CurrentCulture.NumberFormat.Clone();

            _positiveField = new NumericFormatField(this, false);
            _negativeField = new NumericFormatField(this, true);
            // Starts positive; a sign change or a negative value switches it to _negativeField.
            _formatField = _positiveField;

            _formattedNumber = new FormattedNumber();
            _number = new UniversalNumber();
        }

        /// <summary>
        /// Builds the element tree (icon, label, then outer panel holding the text box and the spin
        /// panel) and hooks the text box events that drive all editing.
        /// </summary>
        protected override void Initialize()
        {
            base.Initialize();

            _labelElement = new RibbonTextElement(null);

            _textBoxElement = new SizableTextBoxElement(this);

            // The spin panel stacks the two repeat buttons: "More" docked on top, "Less" on the
            // bottom.
            _spinPanel = new SpinDockPanel(this);
            _spinUpButton = new RibbonRepeatButtonElement(this, "More");
            _spinDownButton = new RibbonRepeatButtonElement(this, "Less");
            _spinPanel.AddChild(_spinUpButton, DockStyle.Top);
            _spinPanel.AddChild(_spinDownButton, DockStyle.Bottom);

            // Empty row panels whose styles later paint the arrow glyphs inside each spin button.
            _upArrowElement = new C1.Framework.RowPanel();
            _downArrowElement = new C1.Framework.RowPanel();
            _spinUpButton.Children.Add(_upArrowElement);
            _spinDownButton.Children.Add(_downArrowElement);

            _textPanel = new HitTestableTextPanel(this);
            _textPanel.Children.Add(_textBoxElement);
            _textPanel.Children.Add(_spinPanel);
            _textBoxElement.TextAreaWidth = Util.Scale(60);

            _outerPanel = new HitTestableOuterPanel(this);
            _outerPanel.Children.Add(_textPanel);

            Children.Add(IconElement);
            Children.Add(_labelElement);
            Children.Add(_outerPanel);

            // Hidden until Label is set, so an unlabeled box takes no caption space.
            _labelElement.Visible = false;

            // Every edit goes through these handlers; KeyPress marks almost every character as
            // handled, so the text box never changes its own text.
            Control c = _textBoxElement.TextBox;
            c.TextChanged += TextBox_TextChanged;
            c.GotFocus += TextBox_GotFocus;
            c.LostFocus += TextBox_LostFocus;
            c.KeyDown += TextBox_KeyDown;
            c.KeyUp += TextBox_KeyUp;
            c.KeyPress += TextBox_KeyPress;
            c.MouseDown += TextBox_MouseDown;
            c.MouseUp += TextBox_MouseUp;
            c.ParentChanged += TextBox_ParentChanged;

            // Repeat timing: the first repeat waits for Delay, then the click repeats every
            // Interval; SpinButtonPressDelay and SpinButtonPressInterval change both buttons
            // together.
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
        /// A mnemonic key moves focus into the text box with everything selected, so the next
        /// character replaces the value.
        /// </summary>
        bool IMnemonicElement.HandleMnemonic()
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
        /// Same effect as the mnemonic; returning null supplies no further key tip generator.
        /// </summary>
        IKeyTipGenerator IKeyTipOwner.PerformAction()
        {
            _textBoxElement.FocusAndSelectAll();
            return null;
        }

        internal string KeyTip
        {
            get { return _keyTip; }
            set { _keyTip = value; }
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
            get { return Focused; }
        }

        RibbonItem ITextBoxHolder.RibbonItem
        {
            get { return (RibbonItem)RibbonItem; }
        }

        protected override AccessibleRole AccRole
        {
            get { return AccessibleRole.Grouping; }
        }

        /// <summary>
        /// Accessible name is the label without its hot key prefix, or the base name when there is
        /// no label.
        /// </summary>
        protected override string AccName
        {
            get
            {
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
                return ((RibbonNumericBox)RibbonItem).Text;
            }
            // Accessibility clients can write the value only while the box is enabled and either
            // visible or auto-hidden; the text goes through the owning item's Text.
            set
            {
                if (IsEnabled && (IsVisible || AutoHidden))
                    ((RibbonNumericBox)RibbonItem).Text = value;
            }
        }

        /// <summary>
        /// Only the text box and the spin panel are exposed as accessible children.
        /// </summary>
        protected override ArrayList AccChildren
        {
            get
            {
                return new ArrayList { _textBoxElement, _spinPanel };
            }
        }

        /// <summary>
        /// True while there are edits not yet committed or cancelled; it makes Enter and Escape
        /// input keys and triggers the commit on lost focus.
        /// </summary>
        internal bool ValueChanged { get; set; }

        internal TextBox TextBox
        {
            get { return _textBoxElement.TextBox; }
        }

        internal bool ReadOnly
        {
            get { return _textBoxElement.ReadOnly; }
            set { _textBoxElement.ReadOnly = value; }
        }

        /// <summary>
        /// Besides the element tooltip, the same text is registered on the inner TextBox control
        /// with the host XView's tooltip. When the host has changed, the registration on the old
        /// holder is removed first; the holder is remembered only while the text is non-empty.
        /// </summary>
        internal override string ToolTip
        {
            get { return base.ToolTip; }
            set
            {
                if (ToolTip != value)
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
        /// Setting replays each character through ProcessKeyPress as if it were typed, so only
        /// characters the keyboard path accepts count. For example "-12.5" with "." as separator
        /// gives a sign change, digits 1 and 2, the separator, then 5; letters other than exponent
        /// or hex keys are dropped.
        /// </summary>
        internal string Text
        {
            get { return TextBox.Text; }
            set
            {
                // TextUpdating stays set during the replay, so the single keystrokes do not each
                // report the text to the owning item.
                bool oldTextUpdating = TextUpdating;
                TextUpdating = true;
                // Builds the display patterns on first use if UpdateFormat has not run yet.
                if (_formatField.IsEmpty)
                    UpdateFormat();
                _skipNextDecimalSeparator = false;
                // Replay starts from an empty positive number, so the old value never mixes with
                // the new text.
                ClearAll();
                for (int i = 0; i < value.Length; i++)
                    ProcessKeyPress(value[i]);
                TextUpdating = oldTextUpdating;
            }
        }

        internal HorizontalAlignment TextAlign
        {
            get { return _textAlign; }
            set
            {
                if (_textAlign != value)
                {
                    _textAlign = value;
                    ReapplyTheme();
                }
            }
        }

        /// <summary>
        /// Changing the label also toggles its visibility and restyles, because the layout depends
        /// on whether a caption is shown.
        /// </summary>
        internal string Label
        {
            get { return _labelElement.Text; }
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

        internal int LabelWidth
        {
            // -1 stands for auto width.
            get { return _labelElement.AutoWidth ? -1 : _labelElement.Width; }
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
                    UpdateControlLayout();
                }
            }
        }

        internal string CueBanner
        {
            get { return _textBoxElement.CueBanner; }
            set { _textBoxElement.CueBanner = value; }
        }

        /// <summary>
        /// Setting makes the new value the committed baseline and clears ValueChanged, so assigning
        /// from code never counts as an uncommitted edit. SetValue only runs when the value is null
        /// or differs.
        /// </summary>
        internal decimal Value
        {
            get { return _number.GetValue(); }
            set
            {
                _prevValue = value;
                _prevValueIsNull = false;
                ValueChanged = false;
                if (ValueIsNull || (value != Value))
                    SetValue(value, false, false);
            }
        }

        internal bool ValueIsNull
        {
            get { return _number.IsEmpty; }
            // Only assigning true clears anything: the number is emptied through SetValue and the
            // snapshot is marked null.
            set
            {
                _prevValueIsNull = true;
                if (value && !ValueIsNull)
                    SetValue(0, true, false);
            }
        }

        internal decimal Minimum
        {
            get { return _minValue; }
            // Lowering or raising a bound clamps a current value that falls outside it, and the
            // clamped value counts as changed (ValueChanged true) until committed.
            set
            {
                _minValue = value;
                if (!ValueIsNull && Value < value)
                    SetValue(value, false, true);
            }
        }

        internal decimal Maximum
        {
            get { return _maxValue; }
            set
            {
                _maxValue = value;
                if (!ValueIsNull && Value > value)
                    SetValue(value, false, true);
            }
        }

        internal decimal Increment
        {
            get { return _increment; }
            set { _increment = value; }
        }

        internal string Format
        {
            get { return _format; }
            // Setting the format rebuilds the patterns at once unless the owning item is still
            // initializing.
            set
            {
                _format = value;
                if (!RibbonItem.Initializing)
                    UpdateFormat();
            }
        }

        internal int DecimalPlaces
        {
            get { return _decimalPlaces; }
            set
            {
                _decimalPlaces = value;
                if (!RibbonItem.Initializing)
                    UpdateFormat();
            }
        }

        internal string CurrencySymbol
        {
            get { return _currencySymbol; }
            set
            {
                _currencySymbol = value;
                if (!RibbonNumericBox.Initializing)
                    UpdateFormat();
            }
        }

        internal int PositivePattern
        {
            get { return _positivePattern; }
            set
            {
                _positivePattern = value;
                if (!RibbonNumericBox.Initializing)
                    UpdateFormat();
            }
        }

        internal int NegativePattern
        {
            get { return _negativePattern; }
            set
            {
                _negativePattern = value;
                if (!RibbonItem.Initializing)
                    UpdateFormat();
            }
        }

        /// <summary>
        /// Returns both overrides to -1 (use culture defaults) without rebuilding the format.
        /// </summary>
        internal void ResetNumericPatterns()
        {
            _positivePattern = -1;
            _negativePattern = -1;
        }

        internal int SpinButtonPressDelay
        {
            get { return _spinUpButton.Delay; }
            set
            {
                _spinUpButton.Delay = value;
                _spinDownButton.Delay = value;
            }
        }

        internal int SpinButtonPressInterval
        {
            get { return _spinUpButton.Interval; }
            set
            {
                _spinUpButton.Interval = value;
                _spinDownButton.Interval = value;
            }
        }

        internal NumberFormatInfo NumberFormat
        {
            get { return _nfi; }
        }

        /// <summary>
        /// Spin up: handlers of SpinButtonClick get the first say through Handled; otherwise the
        /// text box must take focus before the value steps up by Increment.
        /// </summary>
        internal void IncValueEx()
        {
            SpinButtonClickEventArgs e = new SpinButtonClickEventArgs(1);
            RibbonNumericBox.RaiseSpinButtonClick(e);
            if (!e.Handled && FocusIfAvailable(TextBox))
                IncValue();
        }

        /// <summary>
        /// Spin down, the same as IncValueEx with a -1 direction.
        /// </summary>
        internal void DecValueEx()
        {
            SpinButtonClickEventArgs e = new SpinButtonClickEventArgs(-1);
            RibbonNumericBox.RaiseSpinButtonClick(e);
            if (!e.Handled && FocusIfAvailable(TextBox))
                DecValue();
        }

        internal override C1.Framework.Element ContentElement
        {
            get { return _outerPanel; }
        }

        /// <summary>
        /// The box only needs a repaint here; no background element is swapped.
        /// </summary>
        internal override void UpdateBackground(bool invalidate)
        {
            if (_textBoxElement != null)
            {
                if (invalidate)
                    Invalidate();
            }
        }

        /// <summary>
        /// Decides whether the label fits. Unless the group is collapsed to small with SmallToCG
        /// and the item has no own supported sizing, the label shows; otherwise the label text
        /// moves into the tooltip. LabelInToolTip records that the tooltip came from the label, so
        /// restoring the label clears only that text and never a tooltip set by the user.
        /// </summary>
        internal override bool UpdateGroupSizing(GroupSizing sizing, XStyleSet xss)
        {
            bool isSmallInRibbonTab = (sizing & GroupSizing.SmallToCG) == 0 ||
                SupportedGroupSizing != 0;
            _labelElement.Visible = isSmallInRibbonTab && Label.Length > 0;
            if (isSmallInRibbonTab)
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

            // In labeled mode the text area is indented by the scaled gap after the label; without
            // a label it has no margin.
            Style xstyle = _outerPanel.Style;
            Thickness newMargins = isSmallInRibbonTab
                ? new Thickness(Util.Scale(_gapBeforeTextArea), 0, 0, 0)
                : Thickness.Empty;
            if (xstyle != null && xstyle.Margins.Left != newMargins.Left)
            {
                xstyle.Margins = newMargins;

                // Mark layout dirty (so the size will not be cached).
                _outerPanel.SetDirty();
            }

            // Always reports that sizing was handled.
            return true;
        }

        /// <summary>
        /// Resolves the dynamic style names used by this box into colors and brushes from the
        /// current color set. The text cases pass the chosen color through RaiseUpdatingItemStyle,
        /// so application handlers can replace it. Unknown names return false so that the base
        /// handling applies.
        /// </summary>
        protected override bool UpdateStyle(DynamicStyle ds, Element te)
        {
            var e = new UpdatingItemStyleEventArgs(RibbonItem as RibbonItem) { IsEnabled = this.IsEnabled };
            RibbonStyle rs = ((XStyleSet)ds.Owner).RibbonStyle;
            StyleColorSet csCurrent = rs.ColorSet;
            switch (ds.Name)
            {
                case "ButtonImage":
                case "ButtonImageFlip":
                case "InnerButtonImage":
                case "InnerButtonImageFlip":
                    ds.ForeColor = csCurrent[StyleColor.Text];
                    return true;

                case "QatButtonImage":
                case "QatButtonImageFlip":
                    if (this.IsHostedInTopBar)
                        ds.ForeColor = csCurrent[StyleColor.FormActiveTitleText];
                    else
                        ds.ForeColor = csCurrent[IsHostedInShevron ? StyleColor.FormPopupText : StyleColor.FormItemText];
                    return true;

                case "OuterButtonImage":
                case "OuterButtonImageFlip":
                    ds.ForeColor = csCurrent[StyleColor.StatusBarText];
                    return true;

                case "OuterText":
                case "OuterTextWithHotKey":
                    if (!IsEnabled)
                        e.ForeColor = csCurrent[StyleColor.StatusBarDisabledText];
                    else
                        e.ForeColor = csCurrent[StyleColor.StatusBarText];
                    ((RibbonItem)RibbonItem).RibbonControl.RaiseUpdatingItemStyle(e);
                    ds.ForeColor = e.ForeColor;
                    return true;

                case "NormalText":
                    if (!IsEnabled)
                        e.ForeColor = csCurrent[StyleColor.DisabledText];
                    else
                        e.ForeColor = csCurrent[StyleColor.Text];
                    ((RibbonItem)RibbonItem).RibbonControl.RaiseUpdatingItemStyle(e);
                    ds.ForeColor = e.ForeColor;
                    return true;

                case "ConfigText":
                    if (!IsEnabled)
                        e.ForeColor = csCurrent[StyleColor.ToolBarDisabledText];
                    else
                        e.ForeColor = csCurrent[StyleColor.ToolBarText];
                    ((RibbonItem)RibbonItem).RibbonControl.RaiseUpdatingItemStyle(e);
                    ds.ForeColor = e.ForeColor;
                    return true;

                case "QatText":
                    if (this.IsHostedInTopBar)
                        e.ForeColor = csCurrent[IsEnabled ? StyleColor.FormActiveTitleText : StyleColor.FormTitleDisabledText];
                    else if (!IsEnabled)
                        e.ForeColor = csCurrent[StyleColor.FormItemDisabledText];
                    else
                        e.ForeColor = csCurrent[StyleColor.FormItemText];
                    ((RibbonItem)RibbonItem).RibbonControl.RaiseUpdatingItemStyle(e);
                    ds.ForeColor = e.ForeColor;
                    return true;

                case "UpDownOuterPanel":
                    ds.Border = Util.ThickScale(1);
                    if (!IsEnabled)
                    {
                        ds.BorderBrush = csCurrent.GetBrush(StyleColor.BoxDisabledBorder);
                        ds.BackBrushProvider = csCurrent.GetBrushProvider(StyleColor.BoxDisabledBackground);
                    }
                    else
                    {
                        // Hot border when hovered or focused; as a menu item, focus alone is not
                        // enough and the item must also be hot.
                        if (_outerPanel.IsHot || (HasFocus && !(IsMenuItem && !IsHot)))
                        {
                            ds.BorderBrush = csCurrent.GetBrush(StyleColor.BoxHotBorder);
                            ds.BackBrushProvider = csCurrent.GetBrushProvider(StyleColor.BoxBackground);
                        }
                        else
                        {
                            ds.BorderBrush = csCurrent.GetBrush(StyleColor.BoxBorder);
                            ds.BackBrushProvider = csCurrent.GetBrushProvider(StyleColor.BoxBackground);
                        }
                    }
                    return true;

                case "BoxText":
                    if (!IsEnabled)
                    {
                        e.ForeColorEditor = csCurrent[StyleColor.BoxDisabledText];
                        ds.BackBrushProvider = csCurrent.GetBrushProvider(StyleColor.BoxDisabledBackground);
                    }
                    else
                    {
                        e.ForeColorEditor = csCurrent[StyleColor.BoxText];
                        ds.BackBrushProvider = csCurrent.GetBrushProvider(StyleColor.BoxBackground);
                    }
                    ((RibbonItem)RibbonItem).RibbonControl.RaiseUpdatingItemStyle(e);
                    ds.ForeColor = e.ForeColorEditor;
                    return true;

                // The spin panel background changes only while enabled and hot; otherwise the
                // style keeps its default.
                case "SpinPanel":
                    if (_spinPanel.IsEnabled && _spinPanel.IsHot)
                        ds.BackBrushProvider = csCurrent.GetBrushProvider(StyleColor.BoxHotBorder);
                    return true;

                case "SpinUpButton":
                    if (!_spinUpButton.IsEnabled)
                        ds.BackBrushProvider = csCurrent.GetBrushProvider(StyleColor.BoxDisabledBackground);
                    else if (_spinUpButton.IsPressed)
                        ds.BackBrushProvider = rs.BrushSet.GetBrushProvider(StyleBrush.Pressed);
                    else if (_spinUpButton.IsHot)
                        ds.BackBrushProvider = rs.BrushSet.GetBrushProvider(StyleBrush.Hot);
                    else
                        ds.BackBrushProvider = csCurrent.GetBrushProvider(StyleColor.BoxBackground);
                    return true;

                case "SpinDownButton":
                    if (!_spinDownButton.IsEnabled)
                        ds.BackBrushProvider = csCurrent.GetBrushProvider(StyleColor.BoxDisabledBackground);
                    else if (_spinDownButton.IsPressed)
                        ds.BackBrushProvider = rs.BrushSet.GetBrushProvider(StyleBrush.Pressed);
                    else if (_spinDownButton.IsHot)
                        ds.BackBrushProvider = rs.BrushSet.GetBrushProvider(StyleBrush.Hot);
                    else
                        ds.BackBrushProvider = csCurrent.GetBrushProvider(StyleColor.BoxBackground);
                    return true;

                // The arrow glyph color follows the button state in priority order: disabled,
                // pressed, hot, normal.
                case "SpinUpArrow":
                    ds.BackImage = rs.GlyphSet.GetColored(StyleGlyph.SmallArrowUp,
                        csCurrent[!_spinUpButton.IsEnabled ? StyleColor.BoxDisabledText : (_spinUpButton.IsPressed ? StyleColor.BoxPressedText : (_spinUpButton.IsHot ? StyleColor.BoxHotText : StyleColor.BoxText))], false);
                    return true;

                case "SpinDownArrow":
                    ds.BackImage = rs.GlyphSet.GetColored(StyleGlyph.SmallArrowDown,
                        csCurrent[!_spinDownButton.IsEnabled ? StyleColor.BoxDisabledText : (_spinDownButton.IsPressed ? StyleColor.BoxPressedText : (_spinDownButton.IsHot ? StyleColor.BoxHotText : StyleColor.BoxText))], false);
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Picks styles, image palette, icon size and total height from where the box is hosted,
        /// then splits that height down through the outer panel, text panel and spin panel to size
        /// the two spin buttons.
        /// </summary>
        internal override void ApplyStyleSet(XStyleSet xss)
        {
            RibbonStyle rs = xss.RibbonStyle;
            _outerPanel.Height = -1;
            Style tbStyle = xss[XComboEditStyles.BoxText];
            // Styles from the set are shared, so alignment changes are made on a clone.
            if (_textAlign == HorizontalAlignment.Center)
            {
                tbStyle = tbStyle.Clone();
                tbStyle.HorizontalAlignment = Alignment.Center;
            }
            else if (_textAlign == HorizontalAlignment.Right)
            {
                tbStyle = tbStyle.Clone();
                tbStyle.HorizontalAlignment = Alignment.Far;
            }
            _textBoxElement.Style = tbStyle;
            _upArrowElement.Style = xss[XComboEditStyles.SpinUpArrow];
            _upArrowElement.Size = _upArrowElement.Style.Inflate(rs.GlyphSet.GetSize(StyleGlyph.SmallArrowUp));
            _downArrowElement.Style = xss[XComboEditStyles.SpinDownArrow];
            _downArrowElement.Size = _downArrowElement.Style.Inflate(rs.GlyphSet.GetSize(StyleGlyph.SmallArrowDown));

            // Height used when none of the host branches below matches.
            int totalHeight = 20;
            bool isHostedInGroup = IsHostedInGroup;

            if (IsHostedInTopBottomBar)
            {
                if (IsMenuItem)
                    SetupDefaultMode();
                UpdateImages(rs, StyleImagePalette.FormItem);
                totalHeight = rs.ConstSet[StyleConst.QatItemHeight];
                _labelElement.Style = xss[XQatStyles.QatText];
                _labelElement.Height = _labelElement.Style.InflateHeight(xss.TextFontHeight);
                IconElement.Style = xss[FlipImageRtl ? XQatStyles.QatButtonImageFlip : XQatStyles.QatButtonImage];
                SwitchToSmallImage();
            }
            else if (IsHostedInMoreSimplifiedPanel)
            {
                if (!IsMenuItem)
                    SetupMenuItemMode();
                UpdateImages(rs, StyleImagePalette.RibbonItem);
                _labelElement.Style = xss[XCommonStyles.NormalText];
                int size = Util.Scale(16);
                totalHeight = rs.ConstSet[StyleConst.SmallItemHeight];
                _labelElement.Height = _labelElement.Style.InflateHeight(xss.TextFontHeight);
                ImageCell.Visible = true;
                ImageCell.Style = xss[XMenuStyles.MenuImageCell];
                ImageCell.Size = ImageCell.Style.Inflate(size, size);
                IconElement.Style = xss[FlipImageRtl ? XCommonStyles.ButtonImageFlip : XCommonStyles.ButtonImage];
                SwitchToSmallImage();
            }
            else if (isHostedInGroup || IsHostedInToolConfigBar)
            {
                if (!IsHostedInConfigBar && IsHostedInSimplifiedView)
                {
                    if (IsMenuItem)
                        SetupDefaultMode();
                    UpdateImages(rs, StyleImagePalette.RibbonItem);
                    _labelElement.Style = xss[XCommonStyles.NormalText];
                    totalHeight = rs.ConstSet[StyleConst.MediumItemHeight];
                    // The simplified view removes edit padding from both the top and the bottom.
                    if (IsHostedInSimplifiedView)
                        totalHeight -= rs.ConstSet[StyleConst.SimplifiedEditPadding] * 2;
                    _labelElement.Height = _labelElement.Style.InflateHeight(xss.TextFontHeight);
                    IconElement.Style = xss[FlipImageRtl ? XCommonStyles.ButtonImageFlip : XCommonStyles.ButtonImage];
                    SwitchToMediumImage();
                }
                else if (isHostedInGroup || IsHostedInToolConfigBar)
                {
                    if (IsMenuItem)
                        SetupDefaultMode();
                    UpdateImages(rs, StyleImagePalette.RibbonItem);
                    _labelElement.Style = xss[XCommonStyles.NormalText];
                    totalHeight = rs.ConstSet[StyleConst.SmallItemHeight];
                    _labelElement.Height = _labelElement.Style.InflateHeight(xss.TextFontHeight);
                    IconElement.Style = xss[FlipImageRtl ? XCommonStyles.ButtonImageFlip : XCommonStyles.ButtonImage];
                    SwitchToSmallImage();
                }
            }
            else if (IsHostedInStatusBar)
            {
                if (IsMenuItem)
                    SetupDefaultMode();
                UpdateImages(rs, StyleImagePalette.StatusBar);
                totalHeight = rs.ConstSet[StyleConst.StatusBarHeight];
                C1StatusBar sb = RibbonItem.RibbonControl as C1StatusBar;
                if (sb != null && sb.AltMode)
                    _labelElement.Style = xss[XCommonStyles.OuterTextWithHotKey];
                else
                    _labelElement.Style = xss[XCommonStyles.OuterText];
                _labelElement.Height = _labelElement.Style.InflateHeight(xss.TextFontHeight);
                IconElement.Style = xss[FlipImageRtl ? XCommonStyles.OuterButtonImageFlip : XCommonStyles.OuterButtonImage];
                SwitchToSmallImage();
            }
            else if (IsHostedInQAT)
            {
                if (IsMenuItem)
                    SetupDefaultMode();
                UpdateImages(rs, StyleImagePalette.FormItem);
                totalHeight = rs.ConstSet[StyleConst.QatItemHeight];
                IconElement.Visible = false;
                _labelElement.Visible = false;
                // In the QAT the label and icon are hidden, so the label becomes the tooltip
                // unless the user set a tooltip of their own.
                if (LabelInToolTip || ToolTip.Length == 0)
                {
                    ToolTip = Util.RemoveHotKeyPrefix(Label);
                    LabelInToolTip = true;
                }
            }
            Height = totalHeight;

            // Note: Update the height of the combo edit based on the size of the combo box in menu
            if (IsHostedInMoreSimplifiedPanel)
            {
                Style = xss[XComboEditStyles.MorePaneComboBox];
                Height = Height + (Style.Padding.Height + Style.Margins.Height);
            }
            else
            {
                Style = xss[XComboEditStyles.ComboEdit];
            }

            tbStyle = xss[isHostedInGroup ? XComboEditStyles.UpDownOuterPanelSpecial : XComboEditStyles.UpDownOuterPanel];
            _outerPanel.Style = tbStyle;
            // Each panel's padding and border is removed from the remaining height before the next
            // one is sized.
            totalHeight = _outerPanel.Style.DeflateHeight(totalHeight);
            _textPanel.Style = xss[XComboEditStyles.UpDownTextPanel];
            totalHeight = _textPanel.Style.DeflateHeight(totalHeight);
            _spinPanel.Height = totalHeight;
            _spinPanel.Style = xss[XComboEditStyles.SpinPanel];
            // The extra 1 pixel is taken off the height shared by the two spin buttons.
            totalHeight = _spinPanel.Style.DeflateHeight(totalHeight) - 1;
            _spinUpButton.Width = -1;
            // The up button gets the larger half when the height is odd: for 15, up is 8 and down
            // is 7.
            _spinUpButton.Height = totalHeight - (totalHeight >> 1);  // Note: To avoid losing pixel when dividing by 2
            _spinUpButton.Style = xss[XComboEditStyles.SpinUpButton];
            _spinDownButton.Width = -1;
            _spinDownButton.Height = totalHeight >> 1;
            _spinDownButton.Style = xss[XComboEditStyles.SpinDownButton];

            // Group hosts re-run the label and tooltip decision with the new styles.
            if (isHostedInGroup)
            {
                UpdateGroupSizing(GroupSizing, xss);
            }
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
        /// A click on the item focuses the text box and selects all of its text. JustFocused is
        /// cleared so the following mouse up does not select again.
        /// </summary>
        internal override void HandleMouseDown()
        {
            if (IsEnabled)
            {
                if (!TextBox.Focused)
                    TextBox.Focus();
                JustFocused = false;
                TextBox.SelectAll();
            }
        }

        /// <summary>
        /// OnHotChanged runs only when the Hot flag actually flipped.
        /// </summary>
        protected override void OnStateChanged(ElementFlags oldFlags)
        {
            base.OnStateChanged(oldFlags);
            if (IsHot != ((oldFlags & ElementFlags.Hot) != 0))
                OnHotChanged();
        }

        /// <summary>
        /// Return and Escape are input keys only while edits are pending, so they reach
        /// TextBox_KeyDown to commit or cancel; otherwise they keep their default routing.
        /// </summary>
        public override bool IsInputKey(Keys keyData)
        {
            if (ValueChanged && (keyData == Keys.Return || keyData == Keys.Escape))
                return true;
            return base.IsInputKey(keyData);
        }

        /// <summary>
        /// A culture change rebuilds the patterns from the new culture. TextUpdating keeps the
        /// rebuilt text from being pushed to the owning item.
        /// </summary>
        internal override void UpdateCultureInfo()
        {
            bool oldTextUpdating = TextUpdating;
            TextUpdating = true;
            UpdateFormat();
            TextUpdating = oldTextUpdating;
        }

        private RowPanel ImageCell { get; set; }

        /// <summary>
        /// Menu item layout: the icon moves into ImageCell and the children are re-added in the
        /// order cell, label, panel.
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
        /// Undoes SetupMenuItemMode; the icon is released from ImageCell before being re-added
        /// directly.
        /// </summary>
        private void SetupDefaultMode()
        {
            if (ImageCell != null)
            {
                ImageCell.Children.Clear();
                ImageCell = null;
            }

            Children.Clear();
            Children.Add(IconElement);
            Children.Add(_labelElement);
            Children.Add(_outerPanel);
            IsMenuItem = false;
        }

        private RibbonNumericBox RibbonNumericBox
        {
            get { return (RibbonNumericBox)RibbonItem; }
        }

        /// <summary>
        /// Steps go through UpdateValue, which clamps, skips read-only boxes and reports through
        /// the owning item.
        /// </summary>
        private void IncValue()
        {
            UpdateValue(Value + _increment);
        }

        private void DecValue()
        {
            UpdateValue(Value - _increment);
        }

        /// <summary>
        /// Replaces the whole number and re-renders it. isEmpty clears to null, ignoring value;
        /// changed becomes ValueChanged. The caret state is reset, so a focused box then gets
        /// select-all.
        /// </summary>
        private void SetValue(decimal value, bool isEmpty, bool changed)
        {
            if (isEmpty)
                ClearAll();
            else
            {
                _position = 0;
                _section = CurrentSection.Nothing;
                // The field is chosen from the sign of the incoming value before formatting.
                _formatField = value < 0 ? _negativeField : _positiveField;
                _number.AssignValue(value);
                _number.Format(_formatField, _formattedNumber);
                // If the stored number reports zero although the value was negative, it is
                // formatted again with the positive field so that no minus sign is shown.
                if (_number.IsZero && value < 0)
                {
                    _formatField = _positiveField;
                    _number.Format(_formatField, _formattedNumber);
                }
            }
            ValueChanged = changed;
            UpdateText();

            // The text may have been set as the result of a SpinUp or SpinDown.
            // If the text box has focus, we should select its content again.
            if (HasFocus)
                TextBox.SelectAll();
        }

        /// <summary>
        /// Clamps to [_minValue, _maxValue] and applies the value through the owning item only when
        /// it really changes. With min 0, max 100 and value 100, a step up gives 101, which clamps
        /// to 100 and changes nothing.
        /// </summary>
        private void UpdateValue(decimal newValue)
        {
            if (!ReadOnly)
            {
                if (newValue < _minValue)
                    newValue = _minValue;
                if (newValue > _maxValue)
                    newValue = _maxValue;

                if (ValueIsNull || (Value != newValue))
                    RibbonNumericBox.SetValueInner(false, newValue);
            }
        }

        /// <summary>
        /// Clamps an out-of-range value to the nearer bound and marks it changed; a null value is
        /// left alone.
        /// </summary>
        internal void CheckBounds()
        {
            if (ValueIsNull || (_minValue <= Value && Value <= _maxValue))
                return;

            SetValue(Value < _minValue ? _minValue : _maxValue, false, true);
        }

        /// <summary>
        /// Commits pending edits. If the value or its nullness differs from the snapshot, the
        /// snapshot is updated and, after the text is redrawn, the owning item gets the value and
        /// ChangeCommitted is raised. Either way the text is rebuilt from the snapshot, with the
        /// caret state reset.
        /// </summary>
        internal void CommitChanges()
        {
            ValueChanged = false;
            bool isEmpty = ValueIsNull;
            decimal value = Value;
            bool textChanged = false;
            if ((_prevValueIsNull != isEmpty) || (!isEmpty && (_prevValue != value)))
            {
                _prevValueIsNull = isEmpty;
                _prevValue = value;
                textChanged = true;
            }
            // Assigning the snapshot back normalizes the digits before formatting; it is skipped
            // when null, leaving the number empty.
            if (!_prevValueIsNull)
                _number.AssignValue(_prevValue);
            _number.Format(_formatField, _formattedNumber);
            // Resetting the section also drops a trailing separator or exponent prefix that showed
            // only because the caret was in that empty run.
            _position = 0;
            _section = CurrentSection.Nothing;
            UpdateText();
            if (textChanged)
            {
                RibbonNumericBox.SetValueInner(_prevValueIsNull, _prevValue);
                RibbonNumericBox.RaiseChangeCommitted();
            }
        }

        /// <summary>
        /// Restores the snapshot when the value differs; otherwise only re-renders, which drops any
        /// empty decimal or exponent run that was showing.
        /// </summary>
        internal void CancelChanges()
        {
            if (_prevValueIsNull != ValueIsNull || (!_prevValueIsNull && _prevValue != Value))
            {
                if (_prevValueIsNull)
                    SetValue(0, true, false);
                else
                    SetValue(_prevValue, false, false);
            }
            else
            {
                ValueChanged = false;
                _number.Format(_formatField, _formattedNumber);
                _position = 0;
                _section = CurrentSection.Nothing;
                UpdateText();
            }
        }

        /// <summary>
        /// Rebuilds _nfi from the current culture plus the CurrencySymbol and pattern overrides,
        /// then splits Format into positive and negative patterns for the two fields and
        /// re-renders. Must run again after any of those inputs changes.
        /// </summary>
        private void UpdateFormat()
        {
            _nfi = (NumberFormatInfo)Thread.CurrentThread.CurrentCulture.NumberFormat.Clone();

            if (_currencySymbol.Length > 0)
                _nfi.CurrencySymbol = _currencySymbol;

            // negative
            int pattern = _negativePattern;
            // A negative pattern sets each property whose range it fits: 7 sets the currency and
            // percent negative patterns but not the number one.
            if (pattern >= 0)
            {
                if (pattern <= 15)
                    _nfi.CurrencyNegativePattern = pattern;
                if (pattern <= 4)
                    _nfi.NumberNegativePattern = pattern;
                if (pattern <= 11)
                    _nfi.PercentNegativePattern = pattern;
            }

            // positive
            pattern = _positivePattern;
            if (pattern >= 0)
            {
                if (pattern <= 3)
                    _nfi.CurrencyPositivePattern = pattern;
                if (pattern <= 3)
                    _nfi.PercentPositivePattern = pattern;
            }

            // Handlers can still change _nfi, through NumberFormat, before the fields are built
            // from it.
            RibbonNumericBox.RaisePrepareNumberFormat();

            string positiveFormat;
            string negativeFormat;
            int formatLen = _format.Length;
            bool isStandardFormat = false;
            if (formatLen == 0)
                isStandardFormat = true;
            else
            {
                char ch = _format[0];
                // A standard format is one of these letters alone or followed by one or two
                // digits: "N", "N2" and "C10" are standard, while "N123" and "#,##0" are not.
                if (ch == 'G' || ch == 'g' || ch == 'C' || ch == 'c' || ch == 'D' || ch == 'd' || ch == 'E' || ch == 'e' || ch == 'F' || ch == 'f' || ch == 'N' || ch == 'n' || ch == 'P' || ch == 'p' || ch == 'X' || ch == 'x')
                    isStandardFormat = (formatLen == 1) || ((_format[1] >= '0' && _format[1] <= '9') && ((formatLen == 2) || ((_format[2] >= '0' && _format[2] <= '9') && (formatLen == 3))));
            }

            negativeFormat = string.Empty;
            bool emptyNegativeFormat = false;
            if (isStandardFormat)
            {
                positiveFormat = _format;
                negativeFormat = _format;
            }
            else
            {
                // Custom format: find the ';' section breaks, ignoring those in quotes or after a
                // backslash. For "#,##0.00;(#,##0.00);Zero" the positive part is "#,##0.00", the
                // negative part is "(#,##0.00)", and the scan stops at the second ';', so the
                // third section is not used.
                int sectionIndex1 = -1;
                int sectionIndex2 = -1;
                bool inQuote = false;
                bool inDblQuote = false;
                bool escaped = false;
                for (int i = 0; i < formatLen; i++)
                {
                    char ch = _format[i];
                    if (escaped)
                        escaped = false;
                    else if (ch == '\\')
                        escaped = true;
                    else if (inQuote)
                    {
                        if (ch == '\'')
                            inQuote = false;
                    }
                    else if (inDblQuote)
                    {
                        if (ch == '"')
                            inDblQuote = false;
                    }
                    else if (ch == '\'')
                        inQuote = true;
                    else if (ch == '"')
                        inDblQuote = true;
                    else if (ch == ';')
                    {
                        if (sectionIndex1 == -1)
                            sectionIndex1 = i;
                        else
                        {
                            sectionIndex2 = i;
                            break;
                        }
                    }
                }

                if (sectionIndex2 == -1)
                {
                    if (sectionIndex1 == -1)
                        positiveFormat = _format;
                    else
                    {
                        positiveFormat = _format.Substring(0, sectionIndex1);
                        negativeFormat = _format.Substring(sectionIndex1 + 1);
                    }
                }
                else
                {
                    positiveFormat = _format.Substring(0, sectionIndex1);
                    negativeFormat = _format.Substring(sectionIndex1 + 1, sectionIndex2 - sectionIndex1 - 1);
                }

                // An empty negative section, as in "0.0;", reuses the positive pattern and passes
                // the flag to the negative field.
                if (negativeFormat.Length == 0)
                {
                    negativeFormat = positiveFormat;
                    emptyNegativeFormat = true;
                }
            }

            _positiveField.UpdateFormat(_nfi, positiveFormat, isStandardFormat, false);
            _negativeField.UpdateFormat(_nfi, negativeFormat, isStandardFormat, emptyNegativeFormat);

            _number.Format(_formatField, _formattedNumber);
            _position = 0;
            _section = CurrentSection.Nothing;
            UpdateText();
        }

        /// <summary>
        /// Renders _formattedNumber through the active field's pattern into Text and builds the
        /// matching _innerFormat tags, then writes the text box only when the text changed.
        /// </summary>
        private void UpdateText()
        {
            string newText;
            if (ValueIsNull)
            {
                // A null value can still show a lone minus sign typed ahead of any digit; it is
                // tagged as a literal.
                if (_formattedNumber.IsNegative)
                {
                    newText = _nfi.NegativeSign;
                    _innerFormat = new string(LiteralChar, newText.Length);
                }
                else
                {
                    _innerFormat = newText = string.Empty;
                }
            }
            else
            {
                string format = _formatField.Format;
                int formatLen = format.Length;
                StringBuilder textBuffer = new StringBuilder(formatLen);
                StringBuilder innerBuffer = new StringBuilder(formatLen);
                int intRunBegin = -1;
                int decRunBegin = -1;
                int expRunBegin = -1;
                bool expRunEnd = false;
                for (int i = 0; i < formatLen; i++)
                {
                    char ch = format[i];
                    if (ch == '\u0001')
                    {
                        if (_formattedNumber.IntDigits.Length > 0)
                            intRunBegin = textBuffer.Length;
                    }
                    else if (ch == '\u0002')
                    {
                        // The decimal run is rendered even without digits while the caret is in
                        // it, which is how a freshly typed separator stays visible.
                        if (_formattedNumber.DecDigits.Length > 0 || _section == CurrentSection.Decimal)
                            decRunBegin = textBuffer.Length;
                    }
                    else if (ch == '\u0003')
                    {
                        if (_formattedNumber.ExpDigits.Length > 0 || _section == CurrentSection.Exponent)
                        {
                            expRunBegin = textBuffer.Length;
                            // An exponent placeholder that comes before both other runs is
                            // flagged, so the later integer and decimal inserts do not shift its
                            // offset.
                            if (intRunBegin < 0 && decRunBegin < 0)
                                expRunEnd = true;
                        }
                    }
                    else
                    {
                        textBuffer.Append(ch);
                        innerBuffer.Append(LiteralChar);
                    }
                }

                // integer run
                if (intRunBegin >= 0)
                {
                    StringBuilder integerDigits = new StringBuilder(_formattedNumber.IntDigits);
                    int intRunEnd = integerDigits.Length;
                    StringBuilder integerBuffer = new StringBuilder(intRunEnd);
                    integerBuffer.Append(IntDigitChar, intRunEnd);
                    // Grouping inserts separators from the right; the last group size repeats
                    // until a size of 0 or the leftmost digit. Digits "1234567" with sizes {3}
                    // become "1,234,567", tagged "101110111".
                    int[] groupSizes = _formatField.GroupSizes;
                    if (groupSizes.Length > 0)
                    {
                        int gsIndex = 0;
                        while (groupSizes[gsIndex] > 0)
                        {
                            intRunEnd -= groupSizes[gsIndex];
                            if (intRunEnd <= 0)
                                break;
                            integerDigits.Insert(intRunEnd, _formatField.GroupSeparator);
                            integerBuffer.Insert(intRunEnd, new string(LiteralChar, _formatField.GroupSeparator.Length));
                            if (gsIndex != groupSizes.Length - 1)
                                gsIndex++;
                        }
                    }
                    textBuffer.Insert(intRunBegin, integerDigits.ToString());
                    innerBuffer.Insert(intRunBegin, integerBuffer.ToString());

                    if (decRunBegin >= 0)
                        decRunBegin += integerDigits.Length;
                    if (expRunBegin >= 0 && !expRunEnd)
                        expRunBegin += integerDigits.Length;
                }

                // decimal run
                if (decRunBegin >= 0)
                {
                    // With IntDigits "12", DecDigits "5" and separator "." the text becomes "12.5"
                    // and the tags "1152".
                    string decimalDigits = _formatField.DecimalSeparator + _formattedNumber.DecDigits;
                    string decBuffer = new string(DecimalDotChar, _formatField.DecimalSeparator.Length) + new string(DecDigitChar, _formattedNumber.DecDigits.Length);
                    textBuffer.Insert(decRunBegin, decimalDigits);
                    innerBuffer.Insert(decRunBegin, decBuffer);

                    if (expRunBegin >= 0 && !expRunEnd)
                        expRunBegin += decimalDigits.Length;
                }

                // exponent run
                if (expRunBegin >= 0)
                {
                    string expPrefix = _formattedNumber.IsExpNegative ? _formatField.NegativeExponentPrefix : _formatField.PositiveExponentPrefix;
                    textBuffer.Insert(expRunBegin, expPrefix + _formattedNumber.ExpDigits);
                    innerBuffer.Insert(expRunBegin, new string(ExpPrefixChar, expPrefix.Length) + new string(ExpDigitChar, _formattedNumber.ExpDigits.Length));
                }

                _innerFormat = innerBuffer.ToString();
                newText = textBuffer.ToString();
            }

            if (Text != newText)
            {
                // InternalTextChange tells TextBox_TextChanged that this write comes from here, so
                // it does not re-render in response.
                bool oldInternalTextChange = InternalTextChange;
                InternalTextChange = true;
                TextBox.Text = newText;
                InternalTextChange = oldInternalTextChange;
                // The owning item hears about the text only outside batched updates; the batching
                // callers report once at the end.
                if (!TextUpdating)
                    RibbonNumericBox.SetTextInner(this);
            }
        }

        /// <summary>
        /// Turns the text box caret into _section and _position by reading the tags around it. In
        /// "1,234.56" (tags "10111522"), a caret at 3 is in the integer run with position 2 (the
        /// digits "34" lie to its right), and a caret at 7 is in the decimal run with position 1.
        /// </summary>
        private void CheckPosition()
        {
            _section = CurrentSection.Nothing;
            _position = 0;
            // A null value has no runs, so the state stays at Nothing/0.
            if (ValueIsNull)
                return;

            int selStart = TextBox.SelectionStart;

            // exponent run
            if (selStart > 0 && (_innerFormat[selStart - 1] == ExpPrefixChar || _innerFormat[selStart - 1] == ExpDigitChar))
            {
                _section = CurrentSection.Exponent;
                while (selStart < _innerFormat.Length)
                {
                    char ch = _innerFormat[selStart];
                    if (ch == ExpDigitChar)
                        _position++;
                    else if (ch != ExpPrefixChar)
                        break;
                    selStart++;
                }
                return;
            }

            // decimal run
            int decRunEnd = _innerFormat.IndexOf(DecimalDotChar);
            // Decimal run: the caret lies after the first separator tag; the decimal digits
            // between the separator and the caret are counted.
            if (decRunEnd >= 0 && decRunEnd < selStart)
            {
                _section = CurrentSection.Decimal;
                decRunEnd++;
                for (; decRunEnd < selStart; decRunEnd++)
                    if (_innerFormat[decRunEnd] == DecDigitChar)
                        _position++;
                return;
            }

            // integer run
            _section = CurrentSection.Integer;
            // Integer run is the fallback; the integer digits from the caret to the end (or to the
            // separator) are counted.
            if (decRunEnd < 0)
                decRunEnd = _innerFormat.Length;
            decRunEnd--;
            for (; decRunEnd >= selStart; decRunEnd--)
                if (_innerFormat[decRunEnd] == IntDigitChar)
                    _position++;
        }

        /// <summary>
        /// Inverse of CheckPosition: places the caret from _section and _position after the text
        /// was rebuilt. Each run falls back to the next one when its tags are missing, in the order
        /// exponent, decimal, integer, so Nothing ends up after the last digit of the number.
        /// </summary>
        private void RestorePosition()
        {
            if (ValueIsNull)
            {
                // A null value puts the caret after any lone minus sign.
                TextBox.Select(_innerFormat.Length, 0);
                return;
            }

            if (_section == CurrentSection.Nothing)
            {
                _section = CurrentSection.Exponent;
                _position = 0;
            }

            // exponent run
            if (_section == CurrentSection.Exponent)
            {
                int pos = _innerFormat.LastIndexOf(ExpDigitChar);
                if (pos < 0)
                    pos = _innerFormat.LastIndexOf(ExpPrefixChar);
                if (pos >= 0)
                {
                    // Steps left over _position exponent digits from the last one and places the
                    // caret just after where it stops.
                    for (; _position > 0 && pos >= 0 && _innerFormat[pos] == ExpDigitChar; pos--)
                        _position--;
                    TextBox.Select(pos + 1, 0);
                    return;
                }

                _section = CurrentSection.Decimal;
                // When there is no exponent run, the caret goes to the end of the decimal run; 29
                // is larger than the loop below ever needs.
                _position = 29;  // NOTE: The last position of the decimal run
            }

            // decimal run
            if (_section == CurrentSection.Decimal)
            {
                int pos = _innerFormat.IndexOf(DecDigitChar);
                if (pos >= 0)
                {
                    int lastPos = pos;
                    // Moves right past _position decimal digits. If the text ends first, the caret
                    // goes after the last decimal digit seen, so it never lands past an exponent
                    // prefix.
                    while (_position > 0)
                    {
                        pos++;
                        if (pos == _innerFormat.Length)
                        {
                            pos = lastPos + 1;  // NOTE: This is to prevent the posibility of crossing the decimal run
                            break;
                        }
                        if (_innerFormat[pos] == DecDigitChar)
                        {
                            _position--;
                            lastPos = pos;
                        }
                    }
                    TextBox.Select(pos, 0);
                    return;
                }

                // A separator with no digits puts the caret right after it.
                pos = _innerFormat.LastIndexOf(DecimalDotChar);
                if (pos >= 0)
                {
                    TextBox.Select(pos + 1, 0);
                    return;
                }

                _section = CurrentSection.Integer;
                _position = 0;
            }

            // integer run
            {
                // Integer run: position 0 puts the caret after the last integer digit. Otherwise
                // it stands before the _position-th digit from the right; in "10111522", position
                // 2 gives caret 3. Without integer digits it skips leading literals.
                int pos = _innerFormat.LastIndexOf(IntDigitChar);
                if (pos < 0)
                {
                    pos = 0;
                    while (pos < _innerFormat.Length && _innerFormat[pos] == LiteralChar)
                        pos++;
                    TextBox.Select(pos, 0);
                    return;
                }
                if (_position == 0)
                {
                    TextBox.Select(pos + 1, 0);
                    return;
                }
                int lastPos = pos;
                for (; pos >= 0; pos--)
                {
                    if (_innerFormat[pos] == IntDigitChar)
                    {
                        lastPos = pos;
                        _position--;
                        if (_position == 0)
                            break;
                    }
                }
                TextBox.Select(lastPos, 0);
            }
        }

        /// <summary>
        /// Common finish for edits. It sets ValueChanged if asked and, when updateText is set,
        /// re-renders and restores the caret. Outside a batch, the rebuild itself is batched so
        /// that SetTextInner is called once, and only when the text differs from prevText or
        /// prevText is null.
        /// </summary>
        private void NotifyTextChanged(string prevText, bool updateText, bool selectAll, bool valueChanged)
        {
            if (valueChanged)
                ValueChanged = true;

            if (TextUpdating)
            {
                if (updateText)
                {
                    UpdateText();
                    RestorePosition();
                }
            }
            else
            {
                if (updateText)
                {
                    TextUpdating = true;
                    UpdateText();
                    TextUpdating = false;
                    RestorePosition();
                }
                if (selectAll && HasFocus)
                    TextBox.SelectAll();
                if (prevText == null || prevText != Text)
                    RibbonNumericBox.SetTextInner(this);
            }
        }

        /// <summary>
        /// Copies the selected characters of Text; errors from the clipboard are swallowed so that
        /// a busy clipboard does not throw out of the key handling.
        /// </summary>
        internal void CopySelection()
        {
            if (!ValueIsNull)
            {
                int selLen = TextBox.SelectionLength;
                if (selLen > 0)
                {
                    int selStart = TextBox.SelectionStart;
                    string str = Text.Substring(selStart, selLen);
                    if (str.Length > 0)
                    {
                        try
                        {
                            Clipboard.SetDataObject(str, true);
                        }
                        catch (Exception)
                        {
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Pastes clipboard text (Unicode preferred) by replacing the selection and replaying each
        /// character as a keystroke, so only characters the editor accepts take effect.
        /// </summary>
        internal void Paste()
        {
            IDataObject data = Clipboard.GetDataObject();
            if (data != null)
            {
                string src = null;
                if (data.GetDataPresent(DataFormats.UnicodeText))
                    src = (string)data.GetData(DataFormats.UnicodeText);
                else if (data.GetDataPresent(DataFormats.Text))
                    src = (string)data.GetData(DataFormats.Text);
                if (src != null)
                {
                    string prevText = Text;

                    bool oldValueIsEmpty = ValueIsNull;
                    decimal oldValue = Value;

                    _skipNextDecimalSeparator = false;
                    bool oldTextUpdating = TextUpdating;
                    TextUpdating = true;
                    ClearSelection();
                    for (int i = 0; i < src.Length; i++)
                        ProcessKeyPress(src[i]);
                    TextUpdating = oldTextUpdating;

                    // The keystrokes ran batched, so whether the value changed is worked out here
                    // by comparing with the state before the paste.
                    bool valueChanged = (oldValueIsEmpty != ValueIsNull || (!oldValueIsEmpty && oldValue != Value));

                    // updateText is false because each keystroke already re-rendered; this only
                    // flags the change and reports the text.
                    NotifyTextChanged(prevText, false, false, valueChanged);
                }
            }
        }

        /// <summary>
        /// Deletes the selected part of the number: a selection of the whole text empties the
        /// value, anything smaller is removed digit by digit with the caret set first.
        /// </summary>
        internal void ClearSelection()
        {
            int selLen = TextBox.SelectionLength;
            if (selLen > 0 && !ClearAll_IfSelected(selLen))
            {
                CheckPosition();
                ClearSelection(TextBox.SelectionStart, selLen);
            }
        }

        /// <summary>
        /// Removes every digit whose tag lies in [selStart, selStart+selLen) and re-renders;
        /// returns false only for an empty selection. The tags are walked right to left while
        /// counting down an index into each digit string, so each tag maps to its digit.
        /// </summary>
        private bool ClearSelection(int selStart, int selLen)
        {
            if (selLen == 0)
                return false;

            int selEnd = selStart + selLen;
            string prevText = Text;

            StringBuilder intBuffer = new StringBuilder(_formattedNumber.IntDigits);
            StringBuilder decBuffer = new StringBuilder(_formattedNumber.DecDigits);
            StringBuilder expBuffer = new StringBuilder(_formattedNumber.ExpDigits);
            int intPos = intBuffer.Length;
            int decPos = decBuffer.Length;
            int expPos = expBuffer.Length;
            bool posInIntSection = false;
            bool posInExpSection = false;
            bool valueChanged = false;
            for (int i = _innerFormat.Length - 1; i >= 0; i--)
            {
                if (_innerFormat[i] == IntDigitChar)
                {
                    intPos--;
                    if (i >= selStart && i < selEnd)
                    {
                        intBuffer.Remove(intPos, 1);
                        valueChanged = true;
                        // For the integer and exponent runs the rightmost removed digit sets the
                        // caret (digits left to its right). For the decimal run the leftmost
                        // removed digit sets it, because that branch overwrites on each hit.
                        if (!posInIntSection)
                        {
                            _section = CurrentSection.Integer;
                            _position = intBuffer.Length - intPos;
                            posInIntSection = true;
                        }
                    }
                }
                else if (_innerFormat[i] == DecDigitChar)
                {
                    decPos--;
                    if (i >= selStart && i < selEnd)
                    {
                        decBuffer.Remove(decPos, 1);
                        valueChanged = true;
                        _section = CurrentSection.Decimal;
                        _position = decPos;
                    }
                }
                else if (_innerFormat[i] == ExpDigitChar)
                {
                    expPos--;
                    if (i >= selStart && i < selEnd)
                    {
                        expBuffer.Remove(expPos, 1);
                        valueChanged = true;
                        if (!posInExpSection)
                        {
                            _section = CurrentSection.Exponent;
                            _position = expBuffer.Length - expPos;
                            posInExpSection = true;
                        }
                    }
                }
            }

            _formattedNumber.IntDigits = intBuffer.ToString();
            _formattedNumber.DecDigits = decBuffer.ToString();
            _formattedNumber.ExpDigits = expBuffer.ToString();
            // Example: in "1,234.56", removing "34.5" leaves IntDigits "12" and DecDigits "6", and
            // the caret ends up at integer position 0, so the text reads "12.6" with the caret
            // before the separator.
            _number.AssignNumber(_formattedNumber, true);

            // If all decimal digits are gone and the separator itself was selected, the caret
            // moves to the end of the integer run so that the empty run is not kept visible.
            if (decBuffer.Length == 0 && _section == CurrentSection.Decimal && _innerFormat.IndexOf(DecimalDotChar, selStart, selLen) >= 0)  // NOTE: This is to avoid crossing the decimal run
            {
                _section = CurrentSection.Integer;
                _position = 0;
            }
            if (expBuffer.Length == 0 && _section == CurrentSection.Exponent && _innerFormat.IndexOf(ExpPrefixChar, selStart, selLen) >= 0) // NOTE: This is to avoid crossing the exponent run
            {
                if (decBuffer.Length > 0)
                {
                    _section = CurrentSection.Decimal;
                    _position = 29;  // NOTE: The last position of the decimal run
                }
                else
                {
                    _section = CurrentSection.Integer;
                    _position = 0;
                }
            }

            // A selected minus sign is removed by making the number positive, which also
            // re-renders; otherwise a normal re-render follows.
            if (!ClearPrefixedMinus(selStart, selEnd, false, valueChanged) && !ClearSuffixedMinus(selStart, selEnd, false, valueChanged))
                NotifyTextChanged(prevText, true, false, valueChanged);
            return true;
        }

        /// <summary>
        /// Resets to an empty, positive number with no caret section; it does not re-render.
        /// </summary>
        private void ClearAll()
        {
            _position = 0;
            _section = CurrentSection.Nothing;
            _formatField = _positiveField;
            _formattedNumber.Clear(_formatField, false);
            _number.Clear();
        }

        /// <summary>
        /// True when the selection covers the whole text; the value is then emptied, and a change
        /// is flagged only if it was not already null.
        /// </summary>
        private bool ClearAll_IfSelected(int selLen)
        {
            if (selLen > 0 && selLen == _innerFormat.Length)
            {
                bool newValueEmpty = ValueIsNull;
                ClearAll();
                NotifyTextChanged(null, true, false, !newValueEmpty);
                return true;
            }
            return false;
        }

        /// <summary>
        /// True when every tag in [selStart, selEnd) is a literal; an empty range counts as true.
        /// </summary>
        private bool LiteralsOnly(int selStart, int selEnd)
        {
            bool literalsOnly = true;
            for (int i = selStart; i < selEnd; i++)
            {
                if (_innerFormat[i] != LiteralChar)
                {
                    literalsOnly = false;
                    break;
                }
            }
            return literalsOnly;
        }

        /// <summary>
        /// Removes a leading minus sign when the deleted region covers it. selEnd &lt; 0 means a
        /// single key: forward (Delete) needs the sign at or after the caret with only literals in
        /// between, backward (Backspace) needs it before the caret with only literals up to the
        /// caret. For "-12" with the caret at 1, Backspace makes it "12".
        /// </summary>
        private bool ClearPrefixedMinus(int selStart, int selEnd, bool forward, bool forceValueChanged)
        {
            if (_formatField.PrefixedByMinus)
            {
                // NOTE: Negative sign can't appear more than once in the string
                int negativeSignIndex = Text.IndexOf(_nfi.NegativeSign);
                if (negativeSignIndex >= 0 && LiteralsOnly(0, negativeSignIndex + 1))
                {
                    if ((selEnd < 0 && ((forward && negativeSignIndex >= selStart && LiteralsOnly(selStart, negativeSignIndex + 1)) || (!forward && negativeSignIndex < selStart && LiteralsOnly(negativeSignIndex, selStart)))) ||
                        (selEnd >= 0 && negativeSignIndex >= selStart && negativeSignIndex < selEnd))
                    {
                        return ChangeToPositive(forceValueChanged);
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Mirror of ClearPrefixedMinus for patterns that put the minus after the number; the sign
        /// must be followed only by literals up to the end of the text.
        /// </summary>
        private bool ClearSuffixedMinus(int selStart, int selEnd, bool forward, bool forceValueChanged)
        {
            if (_formatField.SuffixedByMinus)
            {
                // NOTE: Negative sign can't appear more than once in the string
                int negativeSignIndex = Text.LastIndexOf(_nfi.NegativeSign);
                if (negativeSignIndex >= 0 && LiteralsOnly(negativeSignIndex, _innerFormat.Length))
                {
                    if ((selEnd < 0 && ((forward && negativeSignIndex >= selStart && LiteralsOnly(selStart, negativeSignIndex + 1)) || (!forward && negativeSignIndex < selStart && LiteralsOnly(negativeSignIndex, selStart)))) ||
                        (selEnd >= 0 && negativeSignIndex >= selStart && negativeSignIndex < selEnd))
                    {
                        return ChangeToPositive(forceValueChanged);
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Applies a sign. inverse toggles it (F9); otherwise negative picks the target sign. The
        /// caret section decides what changes: a null value only flips the pending sign shown, the
        /// exponent run flips the exponent sign, and any other section negates the number itself.
        /// </summary>
        private void ChangeSign(bool inverse, bool negative, bool clearSelection)
        {
            string prevText = Text;
            bool oldTextUpdating = TextUpdating;
            TextUpdating = true;
            if (clearSelection)
                ClearSelection();
            CheckPosition();
            bool valueChanged = false;
            if (ValueIsNull)
            {
                if (inverse || (_formattedNumber.IsNegative ^ negative))
                {
                    _formattedNumber.IsNegative = !_formattedNumber.IsNegative;
                    if (_formattedNumber.IsNegative)
                        _formatField = _negativeField;
                    else
                        _formatField = _positiveField;
                }
            }
            else if (_section == CurrentSection.Exponent)
            {
                if (inverse || (_formattedNumber.IsExpNegative ^ negative))
                {
                    _formattedNumber.IsExpNegative = !_formattedNumber.IsExpNegative;
                    // An exponent sign with no exponent digits changes nothing numerically, so the
                    // value is reassigned only when digits exist.
                    if (_formattedNumber.ExpDigits.Length > 0)
                    {
                        _number.AssignNumber(_formattedNumber, false);
                        valueChanged = true;
                    }
                }
            }
            else
            {
                // The field switch and reformat happen only when Negate reports success.
                if ((inverse || (_number.IsNegative ^ negative)) && _number.Negate())
                {
                    if (_number.IsNegative)
                        _formatField = _negativeField;
                    else
                        _formatField = _positiveField;
                    _number.Format(_formatField, _formattedNumber);
                    valueChanged = true;
                }
            }
            TextUpdating = oldTextUpdating;
            NotifyTextChanged(prevText, true, false, valueChanged);
        }

        /// <summary>
        /// Turns the number or the pending sign positive and re-renders; returns false when it was
        /// not negative.
        /// </summary>
        private bool ChangeToPositive(bool forceValueChanged)
        {
            if (ValueIsNull && _formattedNumber.IsNegative)
            {
                _formatField = _positiveField;
                _formattedNumber.IsNegative = false;
                NotifyTextChanged(null, true, false, forceValueChanged);
                return true;
            }
            else if (_number.IsNegative && _number.Negate())
            {
                _formatField = _positiveField;
                _formattedNumber.IsNegative = false;
                NotifyTextChanged(null, true, false, true);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Starts the decimal run when the caret is in the integer run or unset: the caret moves to
        /// the start of the decimal run and any decimal digits are discarded. Returns false in the
        /// decimal or exponent run, so the key is left unhandled.
        /// </summary>
        private bool DisplayDecimalSeparator()
        {
            CheckPosition();
            if (_section == CurrentSection.Nothing || _section == CurrentSection.Integer)
            {
                string prevText = Text;
                bool valueChanged = false;
                bool oldTextUpdating = TextUpdating;
                TextUpdating = true;
                ClearSelection();
                _section = CurrentSection.Decimal;
                _position = 0;
                // A null value also counts as changed here, since starting the decimal run goes
                // through AssignNumber.
                if (ValueIsNull || (_formattedNumber.DecDigits.Length > 0))
                {
                    _formattedNumber.DecDigits = string.Empty;
                    _number.AssignNumber(_formattedNumber, false);
                    valueChanged = true;
                }
                TextUpdating = oldTextUpdating;
                NotifyTextChanged(prevText, true, false, valueChanged);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Starts the exponent run, discarding any exponent digits; it needs a value and a pattern
        /// that allows an exponent.
        /// </summary>
        private bool DisplayExponent()
        {
            if (!ValueIsNull && _formatField.ExponentPartAllowable)
            {
                string prevText = Text;
                bool valueChanged = false;
                bool oldTextUpdating = TextUpdating;
                TextUpdating = true;
                ClearSelection();
                _section = CurrentSection.Exponent;
                _position = 0;
                if (_formattedNumber.ExpDigits.Length > 0)
                {
                    _formattedNumber.ExpDigits = string.Empty;
                    _number.AssignNumber(_formattedNumber, false);
                    valueChanged = true;
                }
                TextUpdating = oldTextUpdating;
                NotifyTextChanged(prevText, true, false, valueChanged);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Moves the caret one stop left, jumping over literal runs to just after the nearest
        /// tagged character. It keeps going while the stop would sit right before a separator or
        /// exponent prefix that follows a literal or another character of the same tag, so the
        /// caret never stops inside a multi-character separator or prefix.
        /// </summary>
        private void ProcessLeftArrowKey()
        {
            int selStart = TextBox.SelectionStart;
            int nextPos;
            while (true)
            {
                nextPos = 0;
                for (int i = selStart - 1; i >= 0; i--)
                {
                    if (_innerFormat[i] != LiteralChar)
                    {
                        nextPos = i + 1;
                        if (nextPos != selStart)
                            break;
                        nextPos--;
                        break;
                    }
                }
                selStart = nextPos;
                if (nextPos > 0)
                {
                    if (_innerFormat[nextPos] == DecimalDotChar)
                    {
                        if (_innerFormat[nextPos - 1] == LiteralChar)
                            continue;
                        if (_innerFormat[nextPos - 1] == DecimalDotChar)
                            continue;
                    }
                    if (_innerFormat[nextPos] == ExpPrefixChar && (_innerFormat[nextPos - 1] == LiteralChar || _innerFormat[nextPos - 1] == ExpPrefixChar))
                        continue;
                }
                break;
            }
            TextBox.Select(nextPos, 0);
        }

        /// <summary>
        /// Mirror of ProcessLeftArrowKey moving right, with the same rules for skipping separators
        /// and prefixes.
        /// </summary>
        private void ProcessRightArrowKey()
        {
            int selStart = TextBox.SelectionStart;
            int nextPos;
            while (true)
            {
                nextPos = _innerFormat.Length;
                for (int i = selStart; i < nextPos; i++)
                {
                    if (_innerFormat[i] != LiteralChar)
                    {
                        if (i == selStart)
                            nextPos = i + 1;
                        else
                            nextPos = i;
                        break;
                    }
                }
                selStart = nextPos;
                if (nextPos < _innerFormat.Length)
                {
                    if (_innerFormat[nextPos] == DecimalDotChar)
                    {
                        if (_innerFormat[nextPos - 1] == LiteralChar)
                            continue;
                        if (_innerFormat[nextPos - 1] == DecimalDotChar)
                            continue;
                    }
                    if (_innerFormat[nextPos] == ExpPrefixChar && (_innerFormat[nextPos - 1] == LiteralChar || _innerFormat[nextPos - 1] == ExpPrefixChar))
                        continue;
                }
                break;
            }
            TextBox.Select(nextPos, 0);
        }

        /// <summary>
        /// Delete key: whole-text selection, partial selection and a trailing minus are handled
        /// first; otherwise the digit right of the caret is removed. With IntDigits "1234" at
        /// position 2 (caret before "3"), it leaves "124" with the caret before "4".
        /// </summary>
        private void ProcessDeleteKey()
        {
            int selLen = TextBox.SelectionLength;
            if (ClearAll_IfSelected(selLen))
                return;

            int selStart = TextBox.SelectionStart;

            CheckPosition();
            if (ClearSelection(selStart, selLen) || ClearPrefixedMinus(selStart, -1, true, false) || ClearSuffixedMinus(selStart, -1, true, false))
                return;

            string prevText = Text;
            bool valueChanged = true;
            string buffer;
            if (_section == CurrentSection.Integer && _position > 0)
            {
                buffer = _formattedNumber.IntDigits;
                _formattedNumber.IntDigits = buffer.Remove(buffer.Length - _position, 1);
                _position--;
            }
            else
            {
                buffer = _formattedNumber.DecDigits;
                // In the decimal run _position counts from the left, so the digit at _position is
                // the one right of the caret and the caret stays put.
                if (_section == CurrentSection.Decimal && _position < buffer.Length)
                    _formattedNumber.DecDigits = buffer.Remove(_position, 1);
                else if (_section == CurrentSection.Exponent && _position > 0)
                {
                    buffer = _formattedNumber.ExpDigits;
                    _formattedNumber.ExpDigits = buffer.Remove(buffer.Length - _position, 1);
                    _position--;
                }
                else
                    valueChanged = false;
            }
            if (valueChanged)
                _number.AssignNumber(_formattedNumber, true);
            // Called even when nothing was removed, so the caret is restored after the key.
            NotifyTextChanged(prevText, true, false, valueChanged);
        }

        /// <summary>
        /// Central keystroke dispatcher used by typing, Text and Paste. Digits (and A-F for hex
        /// patterns) insert, '+' and '-' set the sign, the first character of the separator starts
        /// the decimal run, 'e' or 'E' starts the exponent, and backspace deletes. Everything else
        /// is ignored.
        /// </summary>
        private void ProcessKeyPress(char c)
        {
            if ((c >= '0' && c <= '9') || (_formatField.IsHex && ((c >= 'A' && c <= 'F') || (c >= 'a' && c <= 'f'))))
                ProcessDigitKeyPress(c);
            else if (c == '+' || c == '-')
                ChangeSign(false, c == '-', true);
            else if (!_skipNextDecimalSeparator && _formatField.DecimalPartAllowable && _formatField.DecimalSeparator.Length > 0 && c == _formatField.DecimalSeparator[0])
                DisplayDecimalSeparator();
            else if (c == 'e' || c == 'E')
                DisplayExponent();
            else if (c == 8/*backspace*/)
                ProcessBackspaceKey();
        }

        /// <summary>
        /// Inserts a digit at the caret, replacing any selection first. The integer run takes it
        /// when the caret is there or unset and MaxIntDigitCount allows; the decimal and exponent
        /// runs take it only when the caret is in them and under their limit (the exponent keeps at
        /// most 2 digits). A full run drops the digit.
        /// </summary>
        private void ProcessDigitKeyPress(char c)
        {
            bool oldTextUpdating = TextUpdating;
            TextUpdating = true;
            ClearSelection();
            CheckPosition();
            bool valueChanged = true;

            // integer run
            string buffer = _formattedNumber.IntDigits;
            // Inserting at Length - _position keeps the same digits to the right: "12" at position
            // 1 plus "5" gives "152", with the caret still before "2". With an unset caret the
            // position is 0, so the digit is appended.
            if ((_section == CurrentSection.Integer || _section == CurrentSection.Nothing) && buffer.Length < _formatField.MaxIntDigitCount)
                _formattedNumber.IntDigits = buffer.Insert(buffer.Length - _position, new string(c, 1));
            else
            {
                // decimal run
                buffer = _formattedNumber.DecDigits;
                if (_section == CurrentSection.Decimal && buffer.Length < _formatField.MaxDecDigitCount)
                {
                    // In the decimal run the caret moves past the new digit.
                    _formattedNumber.DecDigits = buffer.Insert(_position, new string(c, 1));
                    _position++;
                }
                else
                {
                    // exponent run
                    buffer = _formattedNumber.ExpDigits;
                    if (_section == CurrentSection.Exponent && buffer.Length < 2)
                        _formattedNumber.ExpDigits = buffer.Insert(buffer.Length - _position, new string(c, 1));
                    else
                        valueChanged = false;
                }
            }

            TextUpdating = oldTextUpdating;
            if (valueChanged)
            {
                _number.AssignNumber(_formattedNumber, false);
                NotifyTextChanged(null, true, false, true);
            }

        }

        /// <summary>
        /// Backspace. After the selection and sign cases, backing over an empty decimal or exponent
        /// run just moves the caret to the end of the previous run, which hides that separator or
        /// prefix on the re-render. Otherwise the digit left of the caret is removed: IntDigits
        /// "1234" at position 1 becomes "124".
        /// </summary>
        private void ProcessBackspaceKey()
        {
            int selLen = TextBox.SelectionLength;
            if (ClearAll_IfSelected(selLen))
                return;

            int selStart = TextBox.SelectionStart;

            CheckPosition();
            if (ClearSelection(selStart, selLen) || ClearPrefixedMinus(selStart, -1, false, false) || ClearSuffixedMinus(selStart, -1, false, false))
                return;

            string prevText = Text;
            bool valueChanged = false;
            if (_section == CurrentSection.Decimal && _formattedNumber.DecDigits.Length == 0)
            {
                _section = CurrentSection.Integer;
                _position = 0;
            }
            else if (_section == CurrentSection.Exponent && _formattedNumber.ExpDigits.Length == 0)
            {
                if (_formattedNumber.DecDigits.Length > 0)
                {
                    _section = CurrentSection.Decimal;
                    // Back to the end of the decimal run, as in RestorePosition.
                    _position = 29;  // NOTE: The last position of the decimal run
                }
                else
                {
                    _section = CurrentSection.Integer;
                    _position = 0;
                }
            }
            else
            {
                string buffer = _formattedNumber.IntDigits;
                if (_section == CurrentSection.Integer && _position < buffer.Length)
                {
                    _formattedNumber.IntDigits = buffer.Remove(buffer.Length - _position - 1, 1);
                    valueChanged = true;
                }
                else if (_section == CurrentSection.Decimal && _position > 0)
                {
                    _position--;
                    _formattedNumber.DecDigits = _formattedNumber.DecDigits.Remove(_position, 1);
                    valueChanged = true;
                }
                else
                {
                    buffer = _formattedNumber.ExpDigits;
                    if (_section == CurrentSection.Exponent && _position < buffer.Length)
                    {
                        _formattedNumber.ExpDigits = buffer.Remove(buffer.Length - _position - 1, 1);
                        valueChanged = true;
                    }
                }
            }
            if (valueChanged)
                _number.AssignNumber(_formattedNumber, true);
            NotifyTextChanged(prevText, true, false, valueChanged);
        }

        private void SpinUpButton_Click(object sender, EventArgs e)
        {
            IncValueEx();
        }

        private void SpinDownButton_Click(object sender, EventArgs e)
        {
            DecValueEx();
        }

        /// <summary>
        /// Text changes not made by UpdateText: an empty text box makes the value null; anything
        /// else is overwritten by the model's own rendering.
        /// </summary>
        private void TextBox_TextChanged(object sender, EventArgs e)
        {
            if (!InternalTextChange)
            {
                if (Text.Length == 0)
                    ValueIsNull = true;
                else
                    UpdateText();
            }
        }

        /// <summary>
        /// Keys handled before KeyPress, after the owning item's KeyDown handlers got the chance to
        /// mark them handled.
        /// </summary>
        private void TextBox_KeyDown(object sender, KeyEventArgs e)
        {
            RibbonNumericBox.RaiseKeyDown(e);
            if (!e.Handled)
            {
                _skipNextDecimalSeparator = false;
                switch (e.KeyData)
                {
                    case Keys.Enter:
                        // Enter commits only when there are pending edits, after clamping to the
                        // bounds.
                        ClickElement();
                        if (ValueChanged)
                        {
                            CheckBounds();
                            CommitChanges();
                        }
                        Deselect(TextBox);
                        e.Handled = true;
                        break;

                    case Keys.Escape:
                        if (ValueChanged)
                        {
                            CancelChanges();
                            RibbonNumericBox.RaiseChangeCanceled();
                        }
                        Deselect(TextBox);
                        ClickElement();
                        e.Handled = true;
                        break;

                    case Keys.Control | Keys.A:
                        TextBox.SelectAll();
                        e.Handled = true;
                        break;

                    // F9 toggles the sign of the number, or of the exponent when the caret is in
                    // it.
                    case Keys.F9:
                        if (!ReadOnly)
                        {
                            ChangeSign(true, false, false);
                            e.Handled = true;
                        }
                        break;

                    case Keys.Left:
                        if (!ReadOnly)
                        {
                            ProcessLeftArrowKey();
                            e.Handled = true;
                        }
                        break;

                    case Keys.Right:
                        if (!ReadOnly)
                        {
                            ProcessRightArrowKey();
                            e.Handled = true;
                        }
                        break;

                    case Keys.Delete:
                        if (!ReadOnly)
                        {
                            ProcessDeleteKey();
                            e.Handled = true;
                        }
                        break;

                    // X starts the exponent run when allowed; when it does not, the key stays
                    // unhandled.
                    case Keys.X:
                        if (!ReadOnly && DisplayExponent())
                            e.Handled = true;
                        break;

                    case Keys.Decimal:
                        // The numpad separator is applied here, so the character its KeyPress
                        // brings must be skipped.
                        _skipNextDecimalSeparator = true;
                        if (!ReadOnly && _formatField.DecimalPartAllowable && DisplayDecimalSeparator())
                            e.Handled = true;
                        break;

                    // Arrow Up and Down step by Increment; UpdateValue ignores them on read-only
                    // boxes.
                    case Keys.Up:
                        IncValue();
                        e.Handled = true;
                        break;

                    case Keys.Down:
                        DecValue();
                        e.Handled = true;
                        break;
                }
            }
        }

        /// <summary>
        /// Every character except Ctrl+C, Ctrl+V and Ctrl+X (codes 3, 22, 24) is marked handled so
        /// that the text box never edits itself; on a read-only box it is swallowed without effect.
        /// </summary>
        private void TextBox_KeyPress(object sender, KeyPressEventArgs e)
        {
            RibbonNumericBox.RaiseKeyPress(e);
            if (!e.Handled)
            {
                switch ((int)e.KeyChar)
                {
                    case 3:  // copy
                    case 22:  // paste
                    case 24:  // cut
                        break;

                    default:
                        if (!ReadOnly)
                            ProcessKeyPress(e.KeyChar);
                        e.Handled = true;
                        break;
                }
            }
        }

        private void TextBox_KeyUp(object sender, KeyEventArgs e)
        {
            RibbonNumericBox.RaiseKeyUp(e);
        }

        /// <summary>
        /// Guards against re-entry and against focus while detached. It snapshots the value unless
        /// edits are pending, so a commit still compares with the value from before those edits.
        /// </summary>
        private void TextBox_GotFocus(object sender, EventArgs e)
        {
            if (InGotFocus || TextBox.Parent == null)
                return;

            InGotFocus = true;
            HasFocus = true;
            if (!ValueChanged)
            {
                _prevValueIsNull = ValueIsNull;
                _prevValue = Value;
            }

            UpdateBackground(true);  // change the background immediately
            RibbonNumericBox.RaiseGotFocus();

            // Focus given by FocusIfAvailable does not select. Focus taken by a mouse click waits
            // for mouse up to select all, so the click's own caret placement does not undo it. Any
            // other focus selects all at once.
            if (InFocusIfAvailable)
                JustFocused = false;
            else if (Util.IsMouseDownInControl(TextBox))
                JustFocused = true;
            else
                TextBox.SelectAll();
            InGotFocus = false;
        }

        /// <summary>
        /// Leaving the box commits pending edits after clamping, as Enter does.
        /// </summary>
        private void TextBox_LostFocus(object sender, EventArgs e)
        {
            if (ValueChanged)
            {
                CheckBounds();
                CommitChanges();
            }
            TextBox.Select(0, 0);  // remove selection, we don't want it kept when we gain focus again
            if (HasFocus)
            {
                HasFocus = false;
                UpdateBackground(true);
                RibbonNumericBox.RaiseLostFocus();
            }
        }

        /// <summary>
        /// While the focusing click is in progress, keep the whole text selected; mouse up ends
        /// that state.
        /// </summary>
        private void TextBox_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left && JustFocused)
                TextBox.SelectAll();
        }

        private void TextBox_MouseUp(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left && JustFocused)
            {
                JustFocused = false;
                TextBox.SelectAll();
            }
        }

        /// <summary>
        /// After the text box moves to another parent, its tooltip is taken off the old host view
        /// and registered on the new one.
        /// </summary>
        private void TextBox_ParentChanged(object sender, EventArgs e)
        {
            if (ToolTip.Length > 0)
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
    }
}
