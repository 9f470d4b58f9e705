/*
 * Holds one set of time-picker settings and copies each change to every XRibbonTimePicker in
 * SyncElements, so several copies of the same picker show the same label, layout, value and
 * format. Append copies the stored state into a picker joining the set before handing it to the
 * base class. Property setters update the field first and then loop over SyncElements. The value
 * is kept as a DateTime plus a separate null flag, and direct writes through UpdateValue are
 * always wrapped by setting TextUpdating to true and then back to false.
 */
namespace C1.Win.Ribbon
{
    using System;
    using System.Globalization;
    using System.Windows.Forms;

    internal class SharedTimePicker : SharedItem
    {
        #region private variables

        private string _label = string.Empty;
        private string _keyTip = string.Empty;
        /// <summary>
        /// A value of -1 means no explicit label width. The field keeps the unscaled number, and
        /// only the copy sent to elements goes through Util.Scale.
        /// </summary>
        private int _labelWidth = -1;

        private int _gapBeforeTextArea;
        /// <summary>
        /// Starts at 70. The TextAreaWidth setter checks the range 1 to 2000 against this value.
        /// </summary>
        private int _textAreaWidth = 70;
        private string _cueBanner = string.Empty;
        private HorizontalAlignment _textAlign;
        private ContextMenuStrip _contextMenuStrip;
        private bool _readOnly;

        /// <summary>
        /// Starts as true, so the picker has no value until Value is assigned or ValueIsNull is set
        /// to false. _value keeps its last content while this flag is true.
        /// </summary>
        private bool _valueIsNull = true;
        private DateTime _value;
        private string _format = String.Empty;

        /// <summary>
        /// Spin timing values are passed to elements unchanged, with no range or change check.
        /// </summary>
        private int _spinButtonPressDelay = 500;
        private int _spinButtonPressInterval = 150;

        #endregion

        #region methods
        /// <summary>
        /// The first element receives the initial time from Util.TimeAsDateTime here rather than
        /// through Append. The null flag is still true, so UpdateValue is given both the time and
        /// the null state.
        /// </summary>
        internal SharedTimePicker(XRibbonTimePicker firstElement)
            : base(firstElement)
        {
            _value = Util.TimeAsDateTime;
            firstElement.TextUpdating = true;
            firstElement.UpdateValue(_value, _valueIsNull);
            firstElement.TextUpdating = false;
        }

        /// <summary>
        /// The order matters: the value is written with TextUpdating set, Format follows, and
        /// base.Append runs last, so the picker is fully configured before the base class takes it.
        /// A label width of zero or less is passed raw and a positive one is scaled, which is the
        /// same rule the LabelWidth setter uses. For example, 60 becomes Util.Scale(60) and -1
        /// stays -1.
        /// </summary>
        internal override void Append(XRibbonElement newElement)
        {
            XRibbonTimePicker picker = (XRibbonTimePicker)newElement;
            picker.Label = this.Label;
            picker.LabelWidth = _labelWidth <= 0 ? _labelWidth : Util.Scale(_labelWidth);
            picker.KeyTip = _keyTip;

            picker.GapBeforeTextArea = _gapBeforeTextArea;
            picker.TextAreaWidth = _textAreaWidth;
            picker.CueBanner = _cueBanner;
            picker.TextAlign = _textAlign;
            // The context menu belongs to the picker's inner TextBox, not to the picker itself.
            picker.TextBox.ContextMenuStrip = _contextMenuStrip;
            picker.ReadOnly = _readOnly;
            picker.TextUpdating = true;
            picker.UpdateValue(_value, _valueIsNull);
            picker.TextUpdating = false;
            picker.Format = _format;
            picker.SpinButtonPressDelay = _spinButtonPressDelay;
            picker.SpinButtonPressInterval = _spinButtonPressInterval;

            base.Append(picker);
        }
        #endregion

        #region properties
        internal string Label
        {
            get
            {
                return _label;
            }
            set
            {
                // Null becomes an empty string, so the comparison and the elements never see null.
                if (value == null)
                    value = string.Empty;

                if (_label != value)
                {
                    _label = value;
                    foreach (XRibbonTimePicker item in this.SyncElements)
                    {
                        item.Label = value;
                    }
                }
            }
        }

        internal int LabelWidth
        {
            get
            {
                return _labelWidth;
            }
            set
            {
                // Every negative input collapses to -1, so setting -3 when the width is already -1
                // counts as no change and nothing is sent.
                if (value < 0)
                    value = -1;

                if (_labelWidth != value)
                {
                    _labelWidth = value;
                    // Zero and -1 are sent as they are. Only a positive width is scaled, and the
                    // field keeps the unscaled value.
                    if (value > 0)
                        value = Util.Scale(value);
                    foreach (XRibbonTimePicker item in this.SyncElements)
                    {
                        item.LabelWidth = value;
                    }
                }
            }
        }

        internal string KeyTip
        {
            get
            {
                return _keyTip;
            }
            set
            {
                if (value != null)
                {
                    // The key tip is upper-cased before the comparison, so setting "a" after "A"
                    // counts as no change.
                    value = value.ToUpper(CultureInfo.CurrentCulture);
                }
                else
                {
                    value = string.Empty;
                }

                if (_keyTip != value)
                {
                    _keyTip = value;
                    foreach (XRibbonTimePicker item in this.SyncElements)
                    {
                        item.KeyTip = value;
                    }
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
                // The range 0 to 80 is checked only when the value differs from the current one,
                // by calling Util.ConstraintGE and Util.ConstraintLE with the property name, the
                // value and the limit.
                if (_gapBeforeTextArea != value)
                {
                    if (value < 0)
                        Util.ConstraintGE("RibbonTimePicker.GapBeforeTextArea", value, 0);

                    if (value > 80)
                        Util.ConstraintLE("RibbonTimePicker.GapBeforeTextArea", value, 80);

                    _gapBeforeTextArea = value;
                    foreach (XRibbonTimePicker item in this.SyncElements)
                    {
                        item.GapBeforeTextArea = value;
                    }
                }
            }
        }

        internal int TextAreaWidth
        {
            get
            {
                return _textAreaWidth;
            }
            set
            {
                // As with GapBeforeTextArea, the limits of 1 and 2000 are checked only on an
                // actual change.
                if (_textAreaWidth != value)
                {
                    if (value < 1)
                        Util.ConstraintGE("RibbonTimePicker.TextAreaWidth", value, 1);
                    if (value > 2000)
                        Util.ConstraintLE("RibbonTimePicker.TextAreaWidth", value, 2000);

                    _textAreaWidth = value;
                    foreach (XRibbonTimePicker item in this.SyncElements)
                    {
                        item.TextAreaWidth = value;
                    }
                }
            }
        }

        internal string CueBanner
        {
            get
            {
                return _cueBanner;
            }
            set
            {
                if (value == null)
                    value = string.Empty;
                if (_cueBanner != value)
                {
                    _cueBanner = value;
                    foreach (XRibbonTimePicker item in this.SyncElements)
                    {
                        item.CueBanner = value;
                    }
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
                    foreach (XRibbonTimePicker item in this.SyncElements)
                    {
                        item.TextAlign = value;
                    }
                }
            }
        }

        internal ContextMenuStrip ContextMenuStrip
        {
            get
            {
                return _contextMenuStrip;
            }
            set
            {
                // This compares references, and each element receives the menu on its TextBox.
                if (_contextMenuStrip != value)
                {
                    _contextMenuStrip = value;
                    foreach (XRibbonTimePicker item in this.SyncElements)
                    {
                        item.TextBox.ContextMenuStrip = value;
                    }
                }
            }
        }

        internal bool ReadOnly
        {
            get
            {
                return _readOnly;
            }
            set
            {
                if (_readOnly != value)
                {
                    _readOnly = value;
                    foreach (XRibbonTimePicker item in this.SyncElements)
                    {
                        item.ReadOnly = value;
                    }
                }
            }
        }

        /// <summary>
        /// Copies the raw text of the picker being edited into the other pickers, without parsing
        /// it into Value.
        /// </summary>
        internal void SetInnerText(XRibbonTimePicker xPicker)
        {
            string text = xPicker.TextBox.Text;
            foreach (XRibbonTimePicker item in this.SyncElements)
            {
                // Don't update the picker that originally fired the event
                // in order to not get focus removed from the active text box
                if (item != xPicker)
                {
                    // The previous InternalTextChange flag is saved and restored rather than reset
                    // to false. This keeps whatever state the element was already in when the
                    // update is nested inside another internal change.
                    bool oldTextChanged = item.InternalTextChange;
                    item.InternalTextChange = true;
                    item.TextBox.Text = text;
                    item.InternalTextChange = oldTextChanged;
                }
            }
        }

        internal DateTime Value
        {
            get
            {
                return _value;
            }
            // There is no equality check: every assignment clears the null flag and sets Value on
            // every element, even when the time is unchanged.
            set
            {
                _valueIsNull = false;
                _value = value;
                foreach (XRibbonTimePicker item in this.SyncElements)
                {
                    item.Value = value;
                }
            }
        }

        /// <summary>
        /// Calls ResetValue on each element and ORs the results, so it returns true if any element
        /// reports true. Because |= does not short-circuit, every element is reset. With no
        /// elements it returns false. The shared _value and _valueIsNull fields are left as they
        /// are.
        /// </summary>
        internal bool ResetValue()
        {
            bool result = false;
            foreach (XRibbonTimePicker item in this.SyncElements)
            {
                result |= item.ResetValue();
            }
            return result;
        }

        internal bool ValueIsNull
        {
            get
            {
                return _valueIsNull;
            }
            set
            {
                // Setting true only raises the flag and sends it to the elements, keeping _value.
                if (value)
                {
                    _valueIsNull = true;
                    foreach (XRibbonTimePicker item in this.SyncElements)
                    {
                        item.ValueIsNull = true;
                    }
                }
                else
                {
                    // Setting false after a null state replaces the old value with
                    // Util.TimeAsDateTime. If the picker already had a value, the current _value
                    // is sent to every element again.
                    if (_valueIsNull)
                    {
                        _valueIsNull = false;
                        _value = Util.TimeAsDateTime;
                    }
                    foreach (XRibbonTimePicker item in this.SyncElements)
                    {
                        item.Value = _value;
                    }

                }
            }
        }

        internal string Format
        {
            get
            {
                return _format;
            }
            set
            {
                // Null is stored and sent without normalization, and there is no change check.
                _format = value;
                foreach (XRibbonTimePicker item in this.SyncElements)
                {
                    item.Format = value;
                }
            }
        }

        internal int SpinButtonPressDelay
        {
            get
            {
                return _spinButtonPressDelay;
            }
            set
            {
                _spinButtonPressDelay = value;
                foreach (XRibbonTimePicker item in this.SyncElements)
                {
                    item.SpinButtonPressDelay = value;
                }
            }
        }

        internal int SpinButtonPressInterval
        {
            get
            {
                return _spinButtonPressInterval;
            }
            set
            {
                _spinButtonPressInterval = value;
                foreach (XRibbonTimePicker item in this.SyncElements)
                {
                    item.SpinButtonPressInterval = value;
                }
            }
        }
        #endregion

        #region Events
        internal event EventHandler GotFocus;

        internal event EventHandler LostFocus;

        internal event KeyEventHandler KeyDown;

        internal event KeyPressEventHandler KeyPress;

        internal event KeyEventHandler KeyUp;

        internal event EventHandler TextChanged;

        internal event EventHandler ChangeCommitted;

        internal event EventHandler ChangeCanceled;

        internal event EventHandler ValueChanged;

        internal event EventHandler<PrepareDateTimeFormatEventArgs> PrepareTimeFormat;

        internal event EventHandler FormatChanged;

        internal event EventHandler<SpinButtonClickEventArgs> SpinButtonClick;

        /// <summary>
        /// Each Get...Handler method returns the event's current delegate, which is null when no
        /// handler is attached, so a caller must check it before invoking.
        /// </summary>
        internal EventHandler GetGotFocusHandler()
        {
            return this.GotFocus;
        }

        internal EventHandler GetLostFocusHandler()
        {
            return this.LostFocus;
        }

        internal KeyEventHandler GetKeyDownHandler()
        {
            return this.KeyDown;
        }

        internal KeyPressEventHandler GetKeyPressHandler()
        {
            return this.KeyPress;
        }

        internal KeyEventHandler GetKeyUpHandler()
        {
            return this.KeyUp;
        }

        internal EventHandler GetTextChangedHandler()
        {
            return this.TextChanged;
        }

        internal EventHandler GetChangeCommittedHandler()
        {
            return this.ChangeCommitted;
        }

        internal EventHandler GetChangeCanceledHandler()
        {
            return this.ChangeCanceled;
        }

        internal EventHandler GetValueChangedHandler()
        {
            return this.ValueChanged;
        }

        internal EventHandler<PrepareDateTimeFormatEventArgs> GetPrepareTimeFormatHandler()
        {
            return this.PrepareTimeFormat;
        }

        internal EventHandler GetFormatChangedHandler()
        {
            return this.FormatChanged;
        }

        internal EventHandler<SpinButtonClickEventArgs> GetSpinButtonClickHandler()
        {
            return this.SpinButtonClick;
        }
        #endregion

    }
}
