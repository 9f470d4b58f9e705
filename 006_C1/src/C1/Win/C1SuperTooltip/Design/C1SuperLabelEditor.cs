/*
 * Edits a C1SuperLabel value in a modal C1SuperLabelWizard, and binds that wizard to the label
 * being edited. EditValue stores its context only while the dialog is open. The wizard reads that
 * context back through its Context property when it needs design services for new images.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing.Design;
using System.Windows.Forms.Design;
using SuperTooltip = C1.Win.SuperTooltip;

namespace C1.Win.C1SuperTooltip.Design
{
    internal class C1SuperLabelEditor : UITypeEditor
    {
        /// <summary>
        /// Non-null only while EditValue has the dialog open.
        /// </summary>
        private ITypeDescriptorContext _context;
        internal ITypeDescriptorContext Context
        {
            get { return _context; }
        }

        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.Modal;
        }

        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            // With no context, no provider, or an instance that is not a C1SuperLabel, the value
            // returns unchanged and no dialog opens.
            if (context == null || provider == null)
                return value;

            SuperTooltip.C1SuperLabel label = context.Instance as SuperTooltip.C1SuperLabel;
            if (label == null)
                return value;

            _context = context;

            IWindowsFormsEditorService edSvc =
                (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));

            // The dialog's value replaces the input only on OK; clearing EditValue before disposal
            // drops the form's reference to the edited value.
            using (C1SuperLabelWizard _dlgLabel = new C1SuperLabelWizard(label, this))
            {
                _dlgLabel.EditValue = value;
                if (edSvc.ShowDialog(_dlgLabel) == System.Windows.Forms.DialogResult.OK)
                {
                    value = _dlgLabel.EditValue;
                }
                _dlgLabel.EditValue = null;
            }

            _context = null;

            return value;
        }
    }

    internal class C1SuperLabelWizard : LabelBaseEditorForm
    {
        private SuperTooltip.C1SuperLabel _ownerLabel;
        private C1SuperLabelEditor _labelEditor;

        internal C1SuperLabelWizard(SuperTooltip.C1SuperLabel ownerLabel, C1SuperLabelEditor labelEditor)
        {
            _ownerLabel = ownerLabel;
            _labelEditor = labelEditor;
            InitializeLabelForm();
        }

        public override SuperTooltip.C1SuperLabelBase OwnerLabel
        {
            get { return _ownerLabel; }
        }
        public override ITypeDescriptorContext Context
        {
            get { return _labelEditor.Context; }
        }
        public override SuperTooltip.ImageCollection Images
        {
            get { return _ownerLabel.Images; }
        }

        /// <summary>
        /// Returns null for a missing entry or one lacking a key or image. A key already in Images
        /// returns the label's existing entry without adding anything. A new entry is added between
        /// changing and changed notifications on Images when the context supplies a change service,
        /// so the designer records it; otherwise it is added directly.
        /// </summary>
        public override SuperTooltip.ImageEntry GetNewImage()
        {
            SuperTooltip.ImageEntry item = SuperTooltip.ImageEntry.NewEntry();
            if (item != null)
            {
                if (string.IsNullOrEmpty(item.Key) || item.Image == null)
                    return null;

                int index = _ownerLabel.Images.IndexOf(item.Key);
                if (index >= 0)
                {
                    item = _ownerLabel.Images[index];
                }
                else
                {
                    IComponentChangeService componentChangeSvc = (IComponentChangeService)
                        Context.GetService(typeof(IComponentChangeService));
                    if (componentChangeSvc == null)
                        _ownerLabel.Images.Add(item);
                    else
                    {
                        PropertyDescriptor _pd = TypeDescriptor.GetProperties(_ownerLabel)["Images"];
                        componentChangeSvc.OnComponentChanging(_ownerLabel, _pd);
                        _ownerLabel.Images.Add(item);
                        componentChangeSvc.OnComponentChanged(_ownerLabel, _pd, null, null);
                    }
                }
            }

            return item;
        }
    }
}
