/*
 * Turns a combo box into a host for any UITypeEditor. The control is the IServiceProvider and
 * IWindowsFormsEditorService given to the editor, so a control the editor drops down is placed in
 * a borderless top-most form under the combo box. DoDropDown runs an edit, either on entering the
 * box or on opening its list, and stores the editor's result in Value, which raises ValueChanged
 * and repaints. DropDownControl blocks by pumping messages until the popup stops being the active
 * form, then hides it and empties its panel.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Runtime.InteropServices;
using SmartAssembly.Attributes;

namespace C1.Util.Design
{
    [DefaultEvent("ValueChanged")]
    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    [DoNotObfuscateType()]
    internal class UITypeEditorControl : ComboBox, IServiceProvider, IWindowsFormsEditorService
    {
        #region Fields (7)
        private System.Drawing.Design.UITypeEditor _editor;
        private Form _form;
        private Control _controlParent;
        private object _value;
        private ITypeDescriptorContext _typeDescriptorContext;
        private Form _parentForm;
        /// <summary>
        /// Static, so it is shared by every instance: while one drop-down is open, a second
        /// DoDropDown anywhere in the process returns at once.
        /// </summary>
        private static bool s_inDropDown = false;
        private static readonly StringFormat s_sf = new StringFormat();
        private EventHandler _valueChanged = null;
        #endregion Fields

        #region Constructors (1)
        static UITypeEditorControl()
        {
            s_sf.Trimming = StringTrimming.EllipsisCharacter;
            s_sf.LineAlignment = StringAlignment.Center;
        }
        /// <summary>
        /// Screen rectangle of the combo box, captured by DoDropDown and used by DropDownControl to
        /// size and place the popup.
        /// </summary>
        private Rectangle _bounds = Rectangle.Empty;
        private bool _allowTyping = true;
        public UITypeEditorControl(UITypeEditor editor, bool allowTyping)
        {
            _editor = editor;
            _allowTyping = allowTyping;

            this.DropDownStyle = ComboBoxStyle.DropDownList;
            // Owner drawing lets OnDrawItem paint the current value as text.
            this.DrawMode = DrawMode.OwnerDrawFixed;

            // The popup form is created once and reused for every drop-down; the fixed-border
            // panel filling it gives the one-pixel frame that DropDownControl allows for with its
            // +2 size.
            _form = new Form();
            _form.StartPosition = FormStartPosition.Manual;
            _form.FormBorderStyle = FormBorderStyle.None;
            _form.ShowInTaskbar = false;
            _form.TopMost = true;

            _controlParent = new Panel();
            ((Panel)_controlParent).BorderStyle = BorderStyle.FixedSingle;
            _controlParent.Dock = DockStyle.Fill;
            _form.Controls.Add(_controlParent);
        }
        #endregion Constructors

        #region Properties (2)

        protected UITypeEditor Editor
        {
            get { return _editor; }
            set { _editor = value; }
        }

        protected virtual string GetValueAsString()
        {
            return (Value != null) ? Value.ToString() : string.Empty;
        }

        protected virtual void OnValueChanged()
        {
            if (this._valueChanged != null)
            {
                try
                {
                    // If any handler throws, the exception is swallowed and all subscribed
                    // handlers are removed, not just the failing one.
                    this._valueChanged(this, EventArgs.Empty);
                }
                catch
                {
                    _valueChanged = null;
                }
            }
        }

        public event System.EventHandler ValueChanged
        {
            add
            {
                this._valueChanged = (EventHandler)Delegate.Combine(_valueChanged, value);
            }
            remove
            {
                this._valueChanged = (EventHandler)Delegate.Remove(_valueChanged, value);
            }
        } // end of event UITypeEditorControl.ValueChanged

        public object Value
        {
            get
            {
                return _value;
            }
            set
            {
                // Compares references, so a newly boxed value equal to the old one still counts as
                // a change and raises ValueChanged.
                if (_value != value)
                {
                    _value = value;

                    OnValueChanged();

                    try
                    {
                        // The repaint is skipped after disposal and any exception from it is
                        // ignored; the value and event are already handled by then.
                        if(!this.IsDisposed)
                            this.Invalidate();
                    }
                    catch
                    {
                    }
                }
            }
        }

        public virtual bool ShouldSerializeValue()
        {
            return this.Value != null;
        }

        public virtual void ResetValue()
        {
            this.Value = null;
        }

        internal ITypeDescriptorContext TypeDescriptorContext
        {
            get { return _typeDescriptorContext; }
            set { _typeDescriptorContext = value; }
        }
        #endregion Properties

        #region Methods (4)
        // Protected Methods (4) 

        protected override void OnDrawItem(DrawItemEventArgs e)
        {
            base.OnDrawItem(e);
            using (SolidBrush bkgBrush = new SolidBrush(e.BackColor))
            {
                using (SolidBrush foreBrush = new SolidBrush(e.ForeColor))
                {
                    using (Pen foreBrushPen = new Pen(e.ForeColor))
                    {
                        // Draw background
                        e.Graphics.FillRectangle(bkgBrush, e.Bounds);

                        // Draw text
                        e.Graphics.DrawString(GetValueAsString(), this.Font, foreBrush, e.Bounds);
                    }
                }
            }
        }

        protected override void OnEnter(EventArgs e)
        {
            // With typing disallowed the editor opens as soon as the control gets focus; with
            // typing allowed it opens when the list is opened instead.
            if (!_allowTyping)
            {
                this.DoDropDown();
            }
        }

        protected override void OnDropDown(EventArgs e)
        {
            if (_allowTyping)
            {
                this.DoDropDown();
            }
        }

        protected override void CreateHandle()
        {
            try
            {
                base.CreateHandle();
            }
            catch
            {

            }
        }
        #endregion Methods

        private void DoDropDown()
        {
            if (s_inDropDown)
            {
                return;
            }

            s_inDropDown = true;

            try
            {
                // Parent must be set; with no parent this throws, the catch below swallows it, no
                // edit happens and the finally still clears the flag.
                _parentForm = this.Parent.FindForm();
                _bounds = this.Parent.RectangleToScreen(this.Bounds);

                base.OnDropDown(EventArgs.Empty);

                // EditValue calls back into this control through GetService and DropDownControl
                // and returns only after the popup closes; its result becomes Value.
                Value = _editor.EditValue(_typeDescriptorContext, this, Value);

                // DrawMode is switched away and back to refresh the owner-drawn display after the
                // edit.
                this.DrawMode = DrawMode.Normal;
                this.DrawMode = DrawMode.OwnerDrawFixed;

                // make sure that the drop down rect used to paint the splitbutton as 
                // toggled pressed is erased.
                if (this.DroppedDown)
                {
                    this.DroppedDown = false;
                }

                this.Capture = false;

                base.OnDropDownClosed(EventArgs.Empty);
            }
            catch (System.Exception)
            {
            }
            finally
            {
                s_inDropDown = false;

                // The popup took activation from the form holding this control, so that form is
                // activated again.
                if (_parentForm != null)
                {
                    _parentForm.Activate();
                    _parentForm = null;
                }
            }
        }

        private void _form_Deactivate(object sender, System.EventArgs e)
        {
            ((IWindowsFormsEditorService)this).CloseDropDown();
        }

        #region IServiceProvider Members

        object IServiceProvider.GetService(Type serviceType)
        {
            // Editors look up IWindowsFormsEditorService to drop controls down, so returning this
            // control routes those calls to the popup logic below; other services come from the
            // context when one is set, else null.
            if (serviceType == typeof(IWindowsFormsEditorService))
            {
                return this;
            }
            if (_typeDescriptorContext != null)
            {
                return _typeDescriptorContext.GetService(serviceType);
            }
            return null;
        }

        #endregion

        #region IWindowsFormsEditorService Members

        void IWindowsFormsEditorService.DropDownControl(Control control)
        {
            // Example: combo at screen (100, 200) sized 150x21 with a 120x80 control: the width
            // grows to 150, the client size becomes 152x82 and the popup sits at (100, 221); if
            // 221 + 80 passes the working area's bottom, it moves above to Y = 200 - 82 = 118.
            if (control.Width < _bounds.Width)
            {
                control.Width = _bounds.Width;
            }
            _form.ClientSize = new Size(control.Width + 2, control.Height + 2);
            Point loc = new Point(_bounds.Right - control.Width, _bounds.Bottom);
            Rectangle workingArea = Screen.GetWorkingArea(this);
            if (_bounds.Bottom + control.Height > workingArea.Bottom)
            {
                loc.Y = _bounds.Top - _form.Height;
            }
            // make sure it fits on the right bottom conner
            if (loc.Y < 0)
            {
                loc.Y = 0;
            }
            // Horizontal overflow is measured from the combo's left edge and handled by aligning
            // the popup's right edge with the working area; negative coordinates are then clamped
            // to 0.
            if (_bounds.X + control.Width > workingArea.Right)
            {
                loc.X = workingArea.Right - _form.Width;
            }
            // make sure it fits on the left bottom conner
            if (loc.X < 0)
            {
                loc.X = 0;
            }
            _form.Location = loc;
            control.Dock = DockStyle.Fill;
            control.Visible = true;
            // The control is parented to the panel only while dropped down; the Clear below
            // detaches it without disposing it.
            _controlParent.Controls.Add(control);

            _form.Show();

            // Pumps messages until the popup is no longer the active form, e.g. after a click
            // elsewhere or after CloseDropDown hides it; each pass waits up to 5 ms for new
            // messages so the loop does not spin.
            while (_form == Form.ActiveForm)
            {
                Application.DoEvents();

                MsgWaitForMultipleObjects(1,
                                            IntPtr.Zero,
                                            0,
                                            5,
                                            0xFF);
            }

            if (_form.Visible)
            {
                _form.Hide();
            }

            _controlParent.Controls.Clear();
        }

        void IWindowsFormsEditorService.CloseDropDown()
        {
            if (_form.Visible)
            {
                _form.Hide();
            }
            _controlParent.Controls.Clear();
        }

        DialogResult IWindowsFormsEditorService.ShowDialog(Form dialog)
        {
            // The dialog is made top-most while shown modally so it is not hidden behind the
            // top-most popup, and its earlier setting is restored afterwards.
            bool isTopMost = dialog.TopMost;
            dialog.TopMost = true;
            DialogResult result = dialog.ShowDialog();
            dialog.TopMost = isTopMost;
            return result;
        }
        [DllImport("user32.dll")]
        private static extern int MsgWaitForMultipleObjects(int nCount,
                                                            IntPtr pHandles,
                                                            short bWaitAll,
                                                            int dwMilliseconds,
                                                            int dwWakeMask);
        #endregion
    }

}
