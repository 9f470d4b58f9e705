/*
 * Supplies a design-time drop-down editor for Color values. EditValue creates a form of FormType,
 * seeds its Color property and hosts it through the editor service, then reads the color back only
 * when the form closes with DialogResult.OK. The FormClosed handler closes the drop-down, which
 * ends the blocking DropDownControl call, using the service kept from the latest EditValue.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Drawing;
using System.Windows.Forms;
using System.Reflection;
using System.Resources;
using System.Windows.Forms.Design;
using GrapeCity.Common;
using GrapeCity.Common.Resources;

namespace C1.Design
{
    internal class ColorPickerUITypeEditor : UITypeEditor
    {
        /// <summary>
        /// Assigned by each EditValue call and read later by frm_FormClosed, so it must be set
        /// before the hosted form can close.
        /// </summary>
        IWindowsFormsEditorService edSvc;
        Type _formType = typeof(ColorPickerOfficeForm);

        public ColorPickerUITypeEditor()
            : base()
        {
        }

        public Type FormType
        {
            get { return _formType; }
            set { _formType = value; }
        }

        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            // Without a context or an instance the base style is kept; the drop-down style is
            // offered only while a component is being edited.
            if (context == null || context.Instance == null)
                return base.GetEditStyle(context);
            return UITypeEditorEditStyle.DropDown;
        }

        public override bool GetPaintValueSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        public override void PaintValue(PaintValueEventArgs e)
        {
            Brush br = new SolidBrush((Color)e.Value);
            Rectangle rect = e.Bounds;
            // The whole bounds rectangle is filled with the value's color to form the swatch.
            e.Graphics.FillRectangle(br, e.Bounds);
            br.Dispose();
        }

        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            if (provider == null)
                return value;

            edSvc = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));
            if (edSvc == null)
                return value;

            // A new form is built on every edit; if FormType does not produce a Form, the value
            // comes back unchanged.
            Form frm = Activator.CreateInstance(_formType) as Form;
            if (frm == null)
                return value;

            // A non-top-level form can be placed inside the drop-down host.
            frm.TopLevel = false;

            frm.FormClosed += new FormClosedEventHandler(frm_FormClosed);

            PropertyDescriptor pd = TypeDescriptor.GetProperties(frm)["Color"];
            if (pd != null)
            {
                pd.SetValue(frm, value);
            }
            edSvc.DropDownControl(frm);
            if (frm.DialogResult == System.Windows.Forms.DialogResult.OK)
            {
                if (pd != null)
                    value = pd.GetValue(frm);
                if (context != null && context.Instance != null)
                    context.OnComponentChanged();
            }

            return value;
        }

        private void frm_FormClosed(object sender, FormClosedEventArgs e)
        {
            edSvc.CloseDropDown();
        }
    }
}
