/*
 * Holds the settings and text of a text box shown as several XRibbonTextBox copies and keeps the
 * copies in step. Each property setter stores the new value and, when it differs from the stored
 * one, writes it to every element in SyncElements. LabelWidth is scaled on the way, and the
 * MaxLength, password and menu settings go to each element's inner TextBox. Text reaches the
 * copies through SetTextInternally, either from the Text setter, which updates all copies, or from
 * SetText, which spreads the text of one copy to the rest. Append seeds a new copy from the stored
 * fields.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using C1.Framework;

namespace C1.Win.Ribbon
{
    internal class SharedTextBox : SharedItem
    {
        internal SharedTextBox(XRibbonTextBox firstElement)
            : base(firstElement)
        {
        }

        private string _label = string.Empty;
        private string _keyTip = string.Empty;
        private string _text = string.Empty;
        /// <summary>
        /// -1 stands for any negative width; the field keeps the unscaled number.
        /// </summary>
        private int _labelWidth = -1;
        private int _textAreaWidth = 80;
        private string _cueBanner = string.Empty;
        private HorizontalAlignment _textAlign;
        /// <summary>
        /// Starts at 250 and is applied to each copy's inner TextBox.MaxLength.
        /// </summary>
        private int _maxLength = 250;
        private char _passwordChar;
        private bool _useSystemPasswordChar;
        private ContextMenuStrip _contextMenuStrip;
        private bool _readOnly;
        private int _gapBeforeTextArea;

        internal event EventHandler GotFocus;
        internal event EventHandler LostFocus;
        internal event KeyEventHandler KeyDown;
        internal event KeyPressEventHandler KeyPress;
        internal event KeyEventHandler KeyUp;
        internal event EventHandler TextChanged;
        internal event EventHandler ChangeCommitted;
        internal event EventHandler ChangeCanceled;

        internal override void Append(XRibbonElement newElement)
        {
            XRibbonTextBox textBox = (XRibbonTextBox)newElement;
            textBox.Label = _label;
            textBox.KeyTip = _keyTip;
            // The text goes in through SetTextInternally rather than through a Text property. This
            // is the same path that the Text setter and SetText use.
            textBox.SetTextInternally(_text);
            textBox.TextAlign = _textAlign;
            // Only a positive width is scaled: a stored 50 reaches the element as Util.Scale(50),
            // while -1 is passed as is.
            textBox.LabelWidth = (_labelWidth > 0) ? Util.Scale(_labelWidth) : _labelWidth;
            textBox.GapBeforeTextArea = _gapBeforeTextArea;
            textBox.TextAreaWidth = _textAreaWidth;
            textBox.CueBanner = _cueBanner;
            // The length limit, the password settings and the context menu are set on the
            // element's inner TextBox.
            textBox.TextBox.MaxLength = _maxLength;
            textBox.TextBox.PasswordChar = _passwordChar;
            textBox.TextBox.UseSystemPasswordChar = _useSystemPasswordChar;
            textBox.TextBox.ContextMenuStrip = _contextMenuStrip;
            textBox.ReadOnly = _readOnly;
            base.Append(newElement);
        }
        internal string Label
        {
            get { return _label; }
            set
            {
                // Null becomes an empty string before the comparison, so clearing an already empty
                // label writes nothing.
                if (value == null)
                    value = string.Empty;

                if (_label != value)
                {
                    _label = value;
                    foreach (XRibbonElement ele in this.SyncElements)
                        ((XRibbonTextBox)ele).Label = value;
                }
            }
        }
        internal string KeyTip
        {
            get { return _keyTip; }
            set
            {
                // Uppercased in the current culture before comparing, so "f" is stored as "F" and
                // setting "F" afterwards causes no writes. Null becomes an empty string.
                if (value != null)
                    value = value.ToUpper(System.Globalization.CultureInfo.CurrentCulture);
                else
                    value = string.Empty;

                if (_keyTip != value)
                {
                    _keyTip = value;
                    foreach (XRibbonElement ele in this.SyncElements)
                        ((XRibbonTextBox)ele).KeyTip = value;
                }
            }
        }

        internal string Text
        {
            get { return _text; }
            set
            {
                // Text is not null-normalized; the comparison and the writes use the value exactly
                // as given.
                if (_text != value)
                {
                    _text = value;
                    foreach (XRibbonElement ele in this.SyncElements)
                        ((XRibbonTextBox)ele).SetTextInternally(value);
                }
            }
        }

        /// <summary>
        /// Stores text coming from one copy and writes it to every other copy, skipping the source,
        /// which already shows it. It updates _text with no equality check, so it writes even when
        /// the text is unchanged.
        /// </summary>
        internal void SetText(string text, XRibbonTextBox textBox)
        {
            _text = text;
            // The foreach casts each element to XRibbonTextBox, so an element of a different type
            // would throw InvalidCastException.
            foreach (XRibbonTextBox ele in this.SyncElements)
            {
               
                    if (ele != textBox)
                        ele.SetTextInternally(text);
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
                        ((XRibbonTextBox)ele).TextAlign = value;
                }
            }
        }

        internal int LabelWidth
        {
            get { return _labelWidth; }
            set
            {
                // Negative widths collapse to -1 before comparing. Setting -10 when the field is
                // already -1 writes nothing, and setting 30 stores 30 but pushes Util.Scale(30).
                if (value < 0)
                    value = -1;
                if (_labelWidth != value)
                {
                    _labelWidth = value;
                    if (value > 0)
                        value = Util.Scale(value);
                    foreach (XRibbonElement ele in this.SyncElements)
                        ((XRibbonTextBox)ele).LabelWidth = value;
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
                    // with the property name before being stored. These checks run only for a
                    // changed value.
                    if (value < 0)
                        Util.ConstraintGE("RibbonTextBox.GapBeforeTextArea", value, 0);
                    if (value > 80)
                        Util.ConstraintLE("RibbonTextBox.GapBeforeTextArea", value, 80);
                    _gapBeforeTextArea = value;
                    foreach (XRibbonElement ele in this.SyncElements)
                        ((XRibbonTextBox)ele).GapBeforeTextArea = value;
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
                    // Same pattern as GapBeforeTextArea, for the range 1 to 2000.
                    if (value < 1)
                        Util.ConstraintGE("RibbonTextBox.TextAreaWidth", value, 1);
                    if (value > 2000)
                        Util.ConstraintLE("RibbonTextBox.TextAreaWidth", value, 2000);
                    _textAreaWidth = value;
                    foreach (XRibbonElement ele in this.SyncElements)
                        ((XRibbonTextBox)ele).TextAreaWidth = value;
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
                        ((XRibbonTextBox)ele).CueBanner = value;
                }
            }
        }

        internal int MaxLength
        {
            get { return _maxLength; }
            set
            {
                if (_maxLength != value)
                {
                    _maxLength = value;
                    foreach (XRibbonElement ele in this.SyncElements)
                        ((XRibbonTextBox)ele).TextBox.MaxLength = value;
                }
            }
        }

        internal char PasswordChar
        {
            get { return _passwordChar; }
            set
            {
                if (_passwordChar != value)
                {
                    _passwordChar = value;
                    foreach (XRibbonElement ele in this.SyncElements)
                        ((XRibbonTextBox)ele).TextBox.PasswordChar = value;
                }
            }
        }

        internal bool UseSystemPasswordChar
        {
            get { return _useSystemPasswordChar; }
            set
            {
                if (_useSystemPasswordChar != value)
                {
                    _useSystemPasswordChar = value;
                    foreach (XRibbonElement ele in this.SyncElements)
                        ((XRibbonTextBox)ele).TextBox.UseSystemPasswordChar = value;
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
                    foreach (XRibbonElement ele in this.SyncElements)
                        ((XRibbonTextBox)ele).TextBox.ContextMenuStrip = value;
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
                        ((XRibbonTextBox)ele).ReadOnly = value;
                }
            }
        }

        /// <summary>
        /// Each Get...Handler returns the current delegate of its event, or null when nothing is
        /// subscribed. The event itself can only be read or invoked inside this class.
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
    }
}
