/*
 * Holds the state of a numeric input box that appears as several XRibbonNumericBox copies and
 * keeps every copy in step. The label, layout, menu, ReadOnly and Increment setters skip the
 * writes when the value is unchanged. Value, ValueIsNull and the range, number-format and
 * spin-timing setters write to every element in SyncElements on each call. Append seeds a new copy
 * from the stored fields. SetInnerText and SetInnerValue take state coming from a single copy, and
 * ResetValue cancels pending edits on all copies. The Get...Handler methods return the event
 * delegates collected on this shared object.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using System.ComponentModel;
using System.Globalization;
using C1.Framework;

namespace C1.Win.Ribbon
{
    internal class SharedNumericBox : SharedItem
    {
        internal SharedNumericBox(XRibbonNumericBox firstElement)
            : base(firstElement)
        {
        }

        private string _label = string.Empty;
        private string _keyTip = string.Empty;
        private int _gapBeforeTextArea;
        /// <summary>
        /// -1 is the stored form of any negative width. Positive widths are kept unscaled here and
        /// scaled through Util.Scale only when written to an element.
        /// </summary>
        private int _labelWidth = -1;
        private int _textAreaWidth = 60;
        private string _cueBanner = string.Empty;
        private System.Windows.Forms.HorizontalAlignment _textAlign;
        private System.Windows.Forms.ContextMenuStrip _contextMenuStrip;
        private bool _readOnly;
        /// <summary>
        /// Starts true, so a copy appended before any Value is set gets ValueIsNull instead of the
        /// zero held in _value.
        /// </summary>
        private bool _valueIsNull = true;
        private decimal _value;
        private decimal _maximum = 100;
        private decimal _minimum;
        private decimal _increment = 1;
        private string _format = String.Empty;
        /// <summary>
        /// -1 in this field and in the two pattern fields is the initial value that Append hands to
        /// new copies until a setter replaces it.
        /// </summary>
        private int _decimalPlaces = -1;
        private string _currencySymbol = String.Empty;
        private int _positivePattern = -1;
        private int _negativePattern = -1;
        private int _spinButtonPressDelay = 500;
        private int _spinButtonPressInterval = 150;

        internal event EventHandler GotFocus;
        internal event EventHandler LostFocus;
        internal event KeyEventHandler KeyDown;
        internal event KeyPressEventHandler KeyPress;
        internal event KeyEventHandler KeyUp;
        internal event EventHandler TextChanged;
        internal event EventHandler ChangeCommitted;
        internal event EventHandler ChangeCanceled;
        internal event EventHandler ValueChanged;
        internal event EventHandler<PrepareNumberFormatEventArgs> PrepareNumberFormat;
        internal event EventHandler FormatChanged;
        internal event EventHandler<SpinButtonClickEventArgs> SpinButtonClick;

        internal override void Append(XRibbonElement newElement)
        {
            XRibbonNumericBox numericBox = (XRibbonNumericBox)newElement;
            numericBox.Label = _label;
            // Only positive widths are scaled; -1 passes through as is. For example, a stored 40
            // reaches the element as Util.Scale(40).
            numericBox.LabelWidth = (_labelWidth > 0) ? Util.Scale(_labelWidth) : _labelWidth;
            numericBox.KeyTip = _keyTip;
            numericBox.GapBeforeTextArea = _gapBeforeTextArea;
            numericBox.TextAreaWidth = _textAreaWidth;
            numericBox.CueBanner = _cueBanner;
            numericBox.TextAlign = _textAlign;
            numericBox.TextBox.ContextMenuStrip = _contextMenuStrip;
            numericBox.ReadOnly = _readOnly;
            // TextUpdating is raised only around the value assignment. It is lowered again before
            // the range and format settings are applied.
            numericBox.TextUpdating = true;
            // A null state is copied as ValueIsNull rather than as the zero held in _value, so the
            // new copy matches the empty state of the others.
            if (_valueIsNull)
                numericBox.ValueIsNull = true;
            else
                numericBox.Value = _value;
            numericBox.TextUpdating = false;
            // Minimum and Maximum are applied after the value, so the new copy receives its value
            // before its range is set.
            numericBox.Minimum = _minimum;
            numericBox.Maximum = _maximum;
            numericBox.Increment = _increment;
            numericBox.Format = _format;
            numericBox.DecimalPlaces = _decimalPlaces;
            numericBox.CurrencySymbol = _currencySymbol;
            numericBox.PositivePattern = _positivePattern;
            numericBox.NegativePattern = _negativePattern;
            numericBox.SpinButtonPressDelay = _spinButtonPressDelay;
            numericBox.SpinButtonPressInterval = _spinButtonPressInterval;
            base.Append(newElement);
        }
        internal string Label
        {
            get { return _label; }
            set
            {
                // Null is normalized to an empty string before the comparison, so setting null
                // when the label is already empty writes nothing.
                if (value == null)
                    value = string.Empty;

                if (_label != value)
                {
                    _label = value;
                    foreach (XRibbonElement ele in this.SyncElements)
                        ((XRibbonNumericBox)ele).Label = value;
                }
            }
        }

        internal int LabelWidth
        {
            get { return _labelWidth; }
            set
            {
                // Every negative input collapses to -1. Setting -5 stores -1 and pushes -1
                // unscaled, while setting 40 stores 40 and pushes Util.Scale(40).
                if (value < 0)
                    value = -1;
                if (_labelWidth != value)
                {
                    _labelWidth = value;
                    // The scaled figure goes only to the elements; _labelWidth keeps the unscaled
                    // input that the getter returns.
                    if (value > 0)
                        value = Util.Scale(value);
                    foreach (XRibbonElement ele in this.SyncElements)
                        ((XRibbonNumericBox)ele).LabelWidth = value;
                }
            }
        }
        internal string KeyTip
        {
            get { return _keyTip; }
            set
            {
                // Key tips are uppercased with the current culture before the comparison, so "ab"
                // is stored as "AB" and a later "AB" counts as no change. Null becomes an empty
                // string.
                if (value != null)
                    value = value.ToUpper(CultureInfo.CurrentCulture);
                else
                    value = string.Empty;

                if (_keyTip != value)
                {
                    _keyTip = value;
                    foreach (XRibbonElement ele in this.SyncElements)
                        ((XRibbonNumericBox)ele).KeyTip = value;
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
                    // Values outside 0 to 80 are passed to Util.ConstraintGE or Util.ConstraintLE
                    // with the property name before being stored. These checks run only when the
                    // value differs from the stored one.
                    if (value < 0)
                        Util.ConstraintGE("RibbonNumericBox.GapBeforeTextArea", value, 0);
                    if (value > 80)
                        Util.ConstraintLE("RibbonNumericBox.GapBeforeTextArea", value, 80);
                    _gapBeforeTextArea = value;
                    foreach (XRibbonElement ele in this.SyncElements)
                        ((XRibbonNumericBox)ele).GapBeforeTextArea = value;
                }
            }
        }

        internal int TextAreaWidth
        {
            get { return _textAreaWidth; }
            set
            {
                if (_textAreaWidth != value)
                {
                    // Same pattern as GapBeforeTextArea, with the range 1 to 2000.
                    if (value < 1)
                        Util.ConstraintGE("RibbonNumericBox.TextAreaWidth", value, 1);
                    if (value > 2000)
                        Util.ConstraintLE("RibbonNumericBox.TextAreaWidth", value, 2000);
                    _textAreaWidth = value;
                    foreach (XRibbonElement ele in this.SyncElements)
                        ((XRibbonNumericBox)ele).TextAreaWidth = value;
                }
            }
        }

        internal string CueBanner
        {
            get { return _cueBanner; }
            set
            {
                if (value == null)
                    value = string.Empty;

                if (_cueBanner != value)
                {
                    _cueBanner = value;
                    foreach (XRibbonElement ele in this.SyncElements)
                        ((XRibbonNumericBox)ele).CueBanner = value;
                }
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
                    foreach (XRibbonElement ele in this.SyncElements)
                        ((XRibbonNumericBox)ele).TextAlign = value;
                }
            }
        }
        internal ContextMenuStrip ContextMenuStrip
        {
            get { return _contextMenuStrip; }
            set
            {
                if (_contextMenuStrip != value)
                {
                    _contextMenuStrip = value;
                    // The menu is set on each element's inner TextBox rather than on the element
                    // itself.
                    foreach (XRibbonElement ele in this.SyncElements)
                        ((XRibbonNumericBox)ele).TextBox.ContextMenuStrip = value;
                }
            }
        }
        internal bool ReadOnly
        {
            get { return _readOnly; }
            set
            {
                if (_readOnly != value)
                {
                    _readOnly = value;
                    foreach (XRibbonElement ele in this.SyncElements)
                        ((XRibbonNumericBox)ele).ReadOnly = value;
                }
            }
        }

        internal void SetInnerText(XRibbonNumericBox xBox)
        {
            // apply to other synced elements text
            string text = xBox.Text;
            foreach (XRibbonNumericBox ele in this.SyncElements)
            {
                // The copy the text came from is skipped, since it already holds that text.
                if (ele != xBox)
                {
                    // The element's InternalTextChange flag is raised around the assignment and
                    // then restored to its prior value rather than cleared. A call made while the
                    // flag is already set therefore leaves it set.
                    bool internalBoxChange = ele.InternalTextChange;
                    ele.InternalTextChange = true;
                    ele.TextBox.Text = text;
                    ele.InternalTextChange = internalBoxChange;
                }
            }
        }

        internal decimal Value
        {
            get { return _value; }
            set
            {
                // Assigning a number always clears the null state and writes to every copy, even
                // when the value equals the stored one.
                _valueIsNull = false;
                _value = value;
                foreach (XRibbonNumericBox ele in this.SyncElements)
                {
                    ele.Value = value;
                }
            }
        }

        /// <summary>
        /// Records a value in the shared field only: no copy is updated, and _valueIsNull is left
        /// as it was.
        /// </summary>
        internal void SetInnerValue(decimal value)
        {
            _value = value;
        }

        /// <summary>
        /// Calls CancelChanges on each copy whose ValueChanged flag is set and returns true if at
        /// least one did. With no pending edits it returns false.
        /// </summary>
        internal bool ResetValue()
        {
            bool changed = false;
            foreach (XRibbonNumericBox ele in this.SyncElements)
            {
                if (ele.ValueChanged)
                {
                    ele.CancelChanges();
                    changed = true;
                }
            }

            return changed;
        }

        internal bool ValueIsNull
        {
            get { return _valueIsNull; }
            set
            {
                if (value)
                {
                    _valueIsNull = true;
                    foreach (XRibbonElement ele in this.SyncElements)
                    {
                        ((XRibbonNumericBox)ele).ValueIsNull = true;
                    }
                }
                else
                {
                    // Clearing the null state re-sends the last stored number. After Value = 5 and
                    // then ValueIsNull = true, setting it back to false writes 5 to every copy
                    // again.
                    _valueIsNull = false;
                    foreach (XRibbonElement ele in this.SyncElements)
                        ((XRibbonNumericBox)ele).Value = _value;
                }
            }
        }

        /// <summary>
        /// Written to every copy on each call, even when unchanged.
        /// </summary>
        internal decimal Minimum
        {
            get { return _minimum; }
            set
            {
                _minimum = value;
                foreach (XRibbonElement ele in this.SyncElements)
                    ((XRibbonNumericBox)ele).Minimum = value;
            }
        }

        internal decimal Maximum
        {
            get { return _maximum; }
            set
            {
                _maximum = value;
                foreach (XRibbonElement ele in this.SyncElements)
                    ((XRibbonNumericBox)ele).Maximum = value;
            }
        }
        internal decimal Increment
        {
            get { return _increment; }
            set
            {
                if (_increment != value)
                {
                    _increment = value;
                    foreach (XRibbonElement ele in this.SyncElements)
                        ((XRibbonNumericBox)ele).Increment = value;
                }
            }
        }

        /// <summary>
        /// The number-format setters from here down to SpinButtonPressInterval write on every call
        /// with no normalization, so a null Format is stored and pushed as given.
        /// </summary>
        internal string Format
        {
            get { return _format; }
            set
            {
                _format = value;
                foreach (XRibbonElement ele in this.SyncElements)
                    ((XRibbonNumericBox)ele).Format = value;
            }
        }

        internal int DecimalPlaces
        {
            get { return _decimalPlaces; }
            set
            {
                _decimalPlaces = value;
                foreach (XRibbonElement ele in this.SyncElements)
                    ((XRibbonNumericBox)ele).DecimalPlaces = value;
            }
        }

        internal string CurrencySymbol
        {
            get { return _currencySymbol; }
            set
            {
                _currencySymbol = value;
                foreach (XRibbonElement ele in this.SyncElements)
                    ((XRibbonNumericBox)ele).CurrencySymbol = value;
            }
        }

        internal int PositivePattern
        {
            get { return _positivePattern; }
            set
            {
                _positivePattern = value;
                foreach (XRibbonElement ele in this.SyncElements)
                    ((XRibbonNumericBox)ele).PositivePattern = value;
            }
        }

        internal int NegativePattern
        {
            get { return _negativePattern; }
            set
            {
                _negativePattern = value;
                foreach (XRibbonElement ele in this.SyncElements)
                    ((XRibbonNumericBox)ele).NegativePattern = value;
            }
        }

        internal int SpinButtonPressDelay
        {
            get { return _spinButtonPressDelay; }
            set
            {
                _spinButtonPressDelay = value;
                foreach (XRibbonElement ele in this.SyncElements)
                    ((XRibbonNumericBox)ele).SpinButtonPressDelay = value;
            }
        }

        internal int SpinButtonPressInterval
        {
            get { return _spinButtonPressInterval; }
            set
            {
                _spinButtonPressInterval = value;
                foreach (XRibbonElement ele in this.SyncElements)
                    ((XRibbonNumericBox)ele).SpinButtonPressInterval = value;
            }
        }

        /// <summary>
        /// Each Get...Handler returns the current delegate of the matching event, or null when
        /// nothing is subscribed. This is the only way code outside this class can read the
        /// subscriber list.
        /// </summary>
        internal EventHandler GetGotFocusHandler()
        {
            return GotFocus;
        }
        internal EventHandler GetLostFocusHandler()
        {
            return LostFocus;
        }
        internal KeyEventHandler GetKeyDownHandler()
        {
            return KeyDown;
        }
        internal KeyPressEventHandler GetKeyPressHandler()
        {
            return KeyPress;
        }
        internal KeyEventHandler GetKeyUpHandler()
        {
            return KeyUp;
        }
        internal EventHandler GetTextChangedHandler()
        {
            return TextChanged;
        }
        internal EventHandler GetChangeCommittedHandler()
        {
            return ChangeCommitted;
        }
        internal EventHandler GetChangeCanceledHandler()
        {
            return ChangeCanceled;
        }
        internal EventHandler GetValueChangedHandler()
        {
            return ValueChanged;
        }
        internal EventHandler<PrepareNumberFormatEventArgs> GetPrepareNumberFormatHandler()
        {
            return PrepareNumberFormat;
        }
        internal EventHandler GetFormatChangedHandler()
        {
            return FormatChanged;
        }
        internal EventHandler<SpinButtonClickEventArgs> GetSpinButtonClickHandler()
        {
            return SpinButtonClick;
        }
    }
}
