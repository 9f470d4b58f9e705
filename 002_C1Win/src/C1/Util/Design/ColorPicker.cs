/*
 * Shows a Color in a list-only combo box and edits it through the UITypeEditorControl machinery.
 * EditorStyle chooses the editor: Classic uses the standard ColorEditor, and every other style
 * uses ColorPickerUITypeEditor with the office form. Value narrows the base object value to Color,
 * and OnDrawItem paints a swatch plus the color's name or RGB text.
 */
using System;
using System.Drawing;
using System.Drawing.Design;
using System.Reflection;
using System.Windows.Forms;
using System.ComponentModel;
using SmartAssembly.Attributes;

namespace C1.Util.Design
{
    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    [DoNotObfuscateType()]
    internal class ColorPicker : UITypeEditorControl
    {
        private static readonly StringFormat s_sf = new StringFormat();
        private const int c_swatchWidth = 18;

        static ColorPicker()
        {
            s_sf.LineAlignment = StringAlignment.Center;
        }

        /// <summary>
        /// Starts as Classic so the constructor's switch to Office differs from it; the base is
        /// constructed with no editor, and that switch installs the first one.
        /// </summary>
        private EditorStyleEnum _editorStyle = EditorStyleEnum.Classic;

        public ColorPicker() : base(null, true)
        {
            _setEditorStyle(EditorStyleEnum.Office);

            // user cannot type field names into the
            // color picker control.
            base.DropDownStyle = ComboBoxStyle.DropDownList;
        }

        private void _setEditorStyle(EditorStyleEnum editorStyle)
        {
            _editorStyle = editorStyle;
            switch (_editorStyle)
            {
                case EditorStyleEnum.Classic:
                    this.Editor = new System.Drawing.Design.ColorEditor();
                    break;
                // Chart and any other value get the office editor, while _editorStyle still
                // records the requested value.
                default:
                case EditorStyleEnum.Office:
                    this.Editor = new C1.Design.ColorPickerUITypeEditor();
                    (this.Editor as C1.Design.ColorPickerUITypeEditor).FormType = typeof(C1.Design.ColorPickerOfficeForm);
                    break;
            }
        }




        [Browsable(false)]
        public new ComboBoxStyle DropDownStyle
        {
            // Always reports DropDownList and ignores writes; the constructor sets the base
            // property directly because this one hides it.
            get { return ComboBoxStyle.DropDownList; }
            set { } // do nothing, force ColorPicker to ComboBoxStyle.DropDownList
        } // end of property ColorPicker.DropDownStyle

        public EditorStyleEnum EditorStyle
        {
            get { return _editorStyle; }
            set
            {
                // The editor is rebuilt only on an actual change, so assigning the current style
                // keeps the existing editor instance.
                if (value != _editorStyle) {
                    _setEditorStyle(value);
                        }
            }
        }

        public Color Value
        {
            get
            {
                // Any stored value that is not a Color, including null, reads as Color.Empty.
                return (base.Value as Color?) ?? Color.Empty;
            }
            set
            {
                base.Value = value;
            }
        }

        public override bool ShouldSerializeValue()
        {
            // Color.Empty counts as the default, so only a set color is serialized and ResetValue
            // returns to it.
            return !this.Value.IsEmpty;
        }

        public override void ResetValue()
        {
            this.Value = Color.Empty;
        }

        protected override void OnDrawItem(DrawItemEventArgs e)
        {
            // draw the current color
            Color currentColor = this.Value;
            // Named colors show their name, e.g. Color.Red gives "Red"; others show RGB, e.g.
            // Color.FromArgb(12, 34, 56) gives "12, 34, 56", with alpha not shown.
            string colorString = (currentColor.IsNamedColor) ? currentColor.Name : String.Format("{0}, {1}, {2}", currentColor.R, currentColor.G, currentColor.B);

            // The swatch is at most 18 pixels wide and one pixel shorter than the item so its
            // outline fits; with bounds 100 wide, text starts at X+19 and is 82 wide.
            Rectangle swatchRectangle = new Rectangle(
                e.Bounds.X,
                e.Bounds.Y,
                Math.Min(e.Bounds.Width, c_swatchWidth),
                e.Bounds.Height - 1);

            Rectangle textRectangle = new Rectangle(
                swatchRectangle.Right + 1,
                e.Bounds.Y,
                e.Bounds.Width - swatchRectangle.Width,
                e.Bounds.Height);

            using (SolidBrush foregroundBrush = new SolidBrush(e.ForeColor))
            {
                using (SolidBrush backgroundBrush = new SolidBrush(e.BackColor))
                {
                    using (SolidBrush colorBrush = new SolidBrush(currentColor))
                    {
                        using (Pen outlinePen = new Pen(e.ForeColor))
                        {
                            // The background is filled first so the previous drawing is covered
                            // before the swatch and text.
                            e.Graphics.FillRectangle(backgroundBrush, e.Bounds);

                            e.Graphics.FillRectangle(colorBrush, swatchRectangle);
                            e.Graphics.DrawRectangle(outlinePen, swatchRectangle);

                            e.Graphics.DrawString(colorString,
                                this.Font,
                                foregroundBrush,
                                textRectangle,
                                s_sf
                                );
                        }
                    }
                }
            }
        }

        #region EditorStyleEnum - Choices of different colorpicker styles
        public enum EditorStyleEnum { Office, Classic, Chart }
        #endregion

    } //end of class ColorPicker
} // end of root namespace
