/*
 * Hosts design-time type editors inside combo-box controls built on UITypeEditorControl, so that
 * an Image, Font, DockStyle, AnchorStyles, collection or flags-enum value can be picked. Each
 * picker passes its editor to the base constructor, and reads and writes the shared Value kept by
 * the base. Most pickers force the DropDownList style through the base in their constructor and
 * expose a DropDownStyle whose setter ignores what it is given. ImagePicker and FontPicker
 * owner-draw the current value, and CollectionEditorControl shows it as text.
 */
#region

using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Design;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using SmartAssembly.Attributes;
using C1.Util.Win;

#endregion

namespace C1.Util.Design {
    #region ** ImagePicker

    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    [DoNotObfuscateType]
    internal class ImagePicker : UITypeEditorControl {
        /// <summary>
        /// Built once in the static constructor and shared by every instance, so each repaint does
        /// not allocate a new one; it centres the type name vertically.
        /// </summary>
        private static readonly StringFormat s_sf;

        /// <summary>
        /// Width of the image preview in pixels; an item narrower than this gives the swatch the
        /// whole width.
        /// </summary>
        private const int c_swatchWidth = 18;

        static ImagePicker() {

            s_sf = new StringFormat();
            s_sf.LineAlignment = StringAlignment.Center;
        }

        public ImagePicker()
            : base(new ImageEditor(), true) {
            // Set on the base, because this class's own DropDownStyle setter throws the value
            // away.
            base.DropDownStyle = ComboBoxStyle.DropDownList; // not resetable
        }

        [Browsable(false)]
        public ComboBoxStyle DropDownStyle {
            get { return ComboBoxStyle.DropDownList; } // not resetable
            // Assignments are dropped and the getter always returns DropDownList, so the style
            // cannot change after construction.
            set { return; }
        }

        public Image Value {
            get {
                // The as cast gives null for a missing or non-Image value, and OnDrawItem then
                // draws an empty swatch with no text.
                return base.Value as Image;
            }
            set {
                base.Value = value;
            }
        }

        protected override void OnKeyDown(KeyEventArgs e) {
            // Back or Delete clears the value, and the key still goes on to the base handler
            // afterwards.
            if (e.KeyCode == Keys.Back || e.KeyCode == Keys.Delete) {
                this.ResetValue();
            }
            base.OnKeyDown(e);
        }

        /// <summary>
        /// Paints the current Value and not a list entry. For 100x16 bounds at (0,0), r0 is
        /// (0,0,18,15) and r1 starts at x=19 with width 82; the height-1 keeps the swatch border
        /// inside the item.
        /// </summary>
        protected override void OnDrawItem(DrawItemEventArgs e) {
            var img = Value;
            var text = img == null ? String.Empty : img.GetType().Name;

            // draw preview image
            var r0 = new Rectangle(e.Bounds.X, e.Bounds.Y, Math.Min(e.Bounds.Width, c_swatchWidth), e.Bounds.Height - 1);

            // draw text
            var r1 = new Rectangle(r0.Right + 1, e.Bounds.Y, e.Bounds.Width - r0.Width, e.Bounds.Height);

            using (SolidBrush fill = new SolidBrush(e.BackColor)) {
                using (SolidBrush br = new SolidBrush(e.ForeColor))
                using (Pen border = new Pen(e.ForeColor)) {
                    e.Graphics.FillRectangle(fill, e.Bounds);
                    // The white fill gives transparent images a fixed backdrop instead of the
                    // selection colour.
                    e.Graphics.FillRectangle(Brushes.White, r0);
                    if (img != null) e.Graphics.DrawImage(img, r0);
                    e.Graphics.DrawRectangle(border, r0);

                    e.Graphics.DrawString(text, Font, br, r1, s_sf);
                }
            }
        }
    }

    #endregion

    #region ** FontPicker

    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    [DoNotObfuscateType]
    internal class FontPicker : UITypeEditorControl {
        public FontPicker()
            : base(new FontEditor(), true) {
            base.DropDownStyle = ComboBoxStyle.DropDownList; // not resetable
        }

        [Browsable(false)]
        public ComboBoxStyle DropDownStyle {
            get { return ComboBoxStyle.DropDownList; } // not resetable
            set { return; }
        }

        public Font Value {
            get {
                return base.Value as Font;
            }
            set {
                base.Value = value;
            }
        }

        protected override void OnDrawItem(DrawItemEventArgs e) {
            var font = Value;
            // For example, a 9pt regular Arial font gives "Arial, 9pt, Regular".
            var text = font == null ? string.Empty : string.Format("{0}, {1}pt, {2}", font.FontFamily.Name, font.SizeInPoints, font.Style.ToString());
            using (SolidBrush fill = new SolidBrush(e.BackColor)) {
                using (SolidBrush br = new SolidBrush(e.ForeColor))
                using (Pen border = new Pen(e.ForeColor)) {
                    e.Graphics.FillRectangle(fill, e.Bounds);
                    // The text is drawn in the font it describes; with no value it falls back to
                    // the control's own Font.
                    e.Graphics.DrawString(text, font == null ? this.Font : font, br, e.Bounds);
                }
            }
        }
    }

    #endregion

    #region ** DockPicker

    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    [DoNotObfuscateType]
    internal class DockPicker : UITypeEditorControl {
        public DockPicker()
            : base(new System.Windows.Forms.Design.DockEditor(), true) {
        }
    }

    #endregion

    #region ** AnchorPicker

    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    [DoNotObfuscateType]
    internal class AnchorPicker : UITypeEditorControl {
        public AnchorPicker()
            : base(new System.Windows.Forms.Design.AnchorEditor(), true) {
        }
    }


    #endregion

    #region ** ExternalEditorWrapper

    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    [DoNotObfuscateType]
    internal class ExternalEditorWrapper : UITypeEditorControl {
        /// <summary>
        /// Starts with no editor; one is supplied later through the Editor property.
        /// </summary>
        public ExternalEditorWrapper()
            : base(null, true) {
            base.DropDownStyle = ComboBoxStyle.DropDownList; // not resetable
        }

        [Browsable(false)]
        [DefaultValue(null)]
        public new UITypeEditor Editor {
            get {
                return base.Editor;
            }
            set {
                base.Editor = value;
            }
        }

        [Browsable(false)]
        [DefaultValue(ComboBoxStyle.DropDownList)]
        public new ComboBoxStyle DropDownStyle {
            get { return ComboBoxStyle.DropDownList; } // not resetable
            set { return; }
        }
    }

    #endregion

    #region ** CollectionEditorControl

    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    [DoNotObfuscateType]
    internal class CollectionEditorControl : ExternalEditorWrapper {
        public CollectionEditorControl()
            : base() {
        }

        [Browsable(false)]
        public new ComboBoxStyle DropDownStyle {
            get { return ComboBoxStyle.DropDownList; } // not resetable
            set { return; }
        }

        /// <summary>
        /// Joins the items with ", " and then trims the trailing separator, so items A and B give
        /// "A, B". A null or non-collection value gives an empty string, and so does an empty
        /// collection.
        /// </summary>
        protected override string GetValueAsString() {

            var l = Value as ICollection;
            if (l == null) return string.Empty;
            var sb = new StringBuilder();
            foreach (var item in l) {
                sb.AppendFormat("{0}, ", item);
            }

            if (sb.Length > 2) sb.Remove(sb.Length - 2, 2);   // trim trailing comma

            return sb.ToString();
        }
    }

    #endregion

    #region ** FlagsEnumPicker

    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    [DoNotObfuscateType]
    internal class FlagsEnumPicker : UITypeEditorControl {
        public FlagsEnumPicker()
            : base(new FenleVel.Design.FlagsEnumEditor(), true) {
            base.DropDownStyle = ComboBoxStyle.DropDownList; // not resetable
        }

        [Browsable(false)]
        public new ComboBoxStyle DropDownStyle {
            get { return ComboBoxStyle.DropDownList; } // not resetable
            set { return; }
        }
    }

#endregion
}
