/*
 * Presents an InnerTextBox as a zoomable text field. The outer control paints the frame through
 * the style's painter and places the inner box inside it; text, read-only state and password
 * character live in the inner box. Focus and key presses go to the inner box, and its mouse
 * events, text changes and keys are routed back through this control. Text changes surface as
 * ValueChanged, which also serves IValueProvider, except while an update lock is held.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;


namespace C1.FenleVel
{
    [ToolboxItem(false)]
    internal class ScalableTextControl : ScalableParentControl, IValueProvider, IScalableControl
    {
        #region Fields

        InnerTextBox _textBox;
        bool _acceptsReturn;
        bool _borderVisible;

        #endregion

        #region Construction

        /// <summary>
        /// Init must create the inner box before UpdateLayout, which sizes it.
        /// </summary>
        public ScalableTextControl()
        {
            Init();
            UpdateLayout();
        }

        #endregion

        #region Init

        /// <summary>
        /// Setup runs under the update lock, so changes made while the inner box is being wired up
        /// raise no ValueChanged.
        /// </summary>
        protected virtual void Init()
        {
            BeginUpdate();
            try
            {
                _textBox = new InnerTextBox();
                _textBox.Parent = this;
                _textBox.KeyDown += OnTextBoxKeyDown;
                _textBox.TextChanged += OnTextBoxTextChanged;
                // The inner box takes the colors this control has at this point, before BackColor
                // is switched to the window color below.
                _textBox.BackColor = BackColor;
                _textBox.ForeColor = ForeColor;
                RegisterControl(_textBox);

                BackColor = SystemColors.Window;
                TabStop = true;

                // The outer control is not selectable itself and draws its own frame; OnEnter
                // passes focus on to the inner box.
                SetStyle(ControlStyles.Selectable, false);
                SetStyle(ControlStyles.UserPaint, true);
                SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            }
            finally
            {
                EndUpdate();
            }
        }

        #endregion

        #region Events

        public event EventHandler ValueChanged;

        #endregion

        #region Event Invocators

        protected virtual void OnValueChanged()
        {
            if (ValueChanged != null)
            {
                ValueChanged(this, EventArgs.Empty);
            }
        }

        #endregion

        #region Event Handlers

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            ProcessKeyDown(e);
        }

        /// <summary>
        /// Keys typed in the inner box reach the same ProcessKeyDown hook as keys sent to this
        /// control.
        /// </summary>
        protected void OnTextBoxKeyDown(object sender, KeyEventArgs e)
        {
            ProcessKeyDown(e);
        }

        /// <summary>
        /// Suppressed while UpdateLocked, so a change made between BeginUpdate and EndUpdate raises
        /// no ValueChanged.
        /// </summary>
        protected void OnTextBoxTextChanged(object sender, EventArgs e)
        {
            if (UpdateLocked)
            {
                return;
            }

            OnValueChanged();
        }

        #endregion

        #region Get/Set Value

        protected virtual string GetValue()
        {
            return Text;
        }

        /// <summary>
        /// Any value that is not a string becomes null.
        /// </summary>
        protected virtual void SetValue(object value)
        {
            Text = value as string;
        }

        #endregion

        #region Overridden members

        protected override void OnEnter(EventArgs e)
        {
            _textBox.Focus();
            base.OnEnter(e);
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose (disposing);
            // The null check and the reset below let a second Dispose skip this block.
            if (_textBox != null)
            {
                UnregisterControl(_textBox);
                _textBox.KeyDown -= OnTextBoxKeyDown;
                _textBox.KeyUp -= OnTextBoxTextChanged;
                _textBox.Dispose();
                _textBox = null;
            }
        }

        /// <summary>
        /// While locked, the font is neither copied to the inner box nor passed to the base
        /// handler, so FontChanged is not raised either; ForeColor below works the same way.
        /// </summary>
        protected override void OnFontChanged(EventArgs e)
        {
            if (UpdateLocked)
            {
                return;
            }

            _textBox.Font = Font;
            base.OnFontChanged(e);
        }

        protected override void OnForeColorChanged(EventArgs e)
        {
            if (UpdateLocked)
            {
                return;
            }

            _textBox.ForeColor = ForeColor;
            base.OnForeColorChanged(e);
        }

        protected override void OnEnabledChanged(EventArgs e)
        {
            base.OnEnabledChanged(e);
            // Disabled text is shown in GrayText; re-enabling restores ForeColor.
            _textBox.ForeColor = Enabled ? ForeColor : SystemColors.GrayText;
        }

        protected override void OnCursorChanged(EventArgs e)
        {
            _textBox.Cursor = Cursor;
            base.OnCursorChanged(e);
        }

        /// <summary>
        /// A back or fore color still equal to the Control default is passed as Color.Empty,
        /// leaving that color to the painter.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            Painter.DrawTextBox(Handle, e.Graphics, ClientRectangle, State,
                BackColor == Control.DefaultBackColor ? Color.Empty : BackColor, ForeColor == Control.DefaultForeColor ? Color.Empty : ForeColor, ZoomFactor, _borderVisible);
        }

        /// <summary>
        /// With a border, the inner box is inset to the painter's edit area for the current zoom;
        /// without one, it fills the client area. Either way the control then repaints.
        /// </summary>
        protected override void UpdateLayout()
        {
            Rectangle rect;

            if(_borderVisible)
            {
                rect = Painter.GetTextBoxEditAreaBounds(ClientRectangle, ZoomFactor);
            }
            else
            {
                rect = ClientRectangle;
            }

            _textBox.SetBounds(rect, ZoomFactor);
            Refresh();
        }
        #endregion

        #region Public Properties

        protected override ControlStateEnum State
        {
            get
            {
                ControlStateEnum state = base.State;

                if (ReadOnly)
                {
                    state |= ControlStateEnum.ReadOnly;
                }

                return state;
            }
        }

        protected InnerTextBox TextBox
        {
            get
            {
                return _textBox;
            }
        }

        /// <summary>
        /// Focus normally sits in the inner box, so this also returns true when only the inner box
        /// has it. That keeps the Focused state flag right for painting.
        /// </summary>
        public override bool Focused
        {
            get
            {
                if (base.Focused)
                {
                    return true;
                }

                if ((_textBox != null) && _textBox.Focused)
                {
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// Reads and writes the inner box's text rather than the control's own Text.
        /// </summary>
        public string Text
        {
            get
            {
                return _textBox.Text;
            }
            set
            {
                _textBox.Text = value;
            }
        }

        /// <summary>
        /// Repaints on change because State includes ReadOnly.
        /// </summary>
        public bool ReadOnly
        {
            get
            {
                return _textBox.ReadOnly;
            }
            set
            {
                if (_textBox.ReadOnly == value)
                {
                    return;
                }

                _textBox.ReadOnly = value;
                Refresh();
            }
        }

        public char PasswordChar
        {
            get
            {
                return _textBox.PasswordChar;
            }
            set
            {
                _textBox.PasswordChar = value;
            }
        }

        /// <summary>
        /// Only stored; nothing in this class passes it to the inner box.
        /// </summary>
        public bool AcceptsReturn
        {
            get
            {
                return _acceptsReturn;
            }
            set
            {
                _acceptsReturn = value;
            }
        }

        /// <summary>
        /// Setting this neither relayouts nor repaints; it takes effect on the next UpdateLayout or
        /// paint.
        /// </summary>
        public bool BorderVisible
        {
            get
            {
                return _borderVisible;
            }
            set
            {
                _borderVisible = value;
            }
        }

        #endregion

        #region IValueProvider Members

        /// <summary>
        /// Value maps to GetValue and SetValue, and the interface event adds to and removes from
        /// the public ValueChanged.
        /// </summary>
        object IValueProvider.Value
        {
            get { return GetValue(); }
            set { SetValue(value); }
        }

        event EventHandler IValueProvider.ValueChanged
        {
            add { ValueChanged += value; }
            remove { ValueChanged -= value; }
        }

        #endregion
    }
}
