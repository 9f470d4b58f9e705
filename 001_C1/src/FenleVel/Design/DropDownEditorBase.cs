using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Drawing.Design;

namespace C1.FenleVel.Design
{
	/// <summary>
	/// Base class for a drop down based editor.
	/// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
	public abstract class DropDownEditorBase : UITypeEditor
	{
		/// <summary>
		/// Control to show in the drop down part
		/// </summary>
        /// <returns>A System.Type value.</returns>
		protected abstract Type GetControlType();

		/// <summary>
		/// This class is a drop down editor
		/// </summary>
        /// <param name="context">A System.ComponentModel.ITypeDescriptorContext value.</param>
        /// <returns>A System.Drawing.Design.UITypeEditorEditStyle value.</returns>
		public override UITypeEditorEditStyle GetEditStyle(System.ComponentModel.ITypeDescriptorContext context)
		{
			return UITypeEditorEditStyle.DropDown;
		}

		/// <summary>
		/// Size of drop down is not resizable.
		/// </summary>
        /// <returns>boolean value</returns>
		public override bool IsDropDownResizable
		{
			get
			{
				return false;
			}
		}

		/// <summary>
		/// Called when the property should be edited.
		/// </summary>
        /// <param name="context">A System.ComponentModel.ITypeDescriptorContext value.</param>
        /// <param name="provider">A System.IServiceProvider value.</param>
        /// <param name="value">A System.Object value.</param>
        /// <returns>value</returns>
		public override object EditValue(System.ComponentModel.ITypeDescriptorContext context, System.IServiceProvider provider, object value)
		{
			// With no provider or editor service no drop-down can be shown, so the value comes
			// back unchanged.
			if(provider == null)
				return value;

			IWindowsFormsEditorService editorService = provider.GetService(typeof(IWindowsFormsEditorService)) as IWindowsFormsEditorService;

			if(editorService == null)
				return value;

			object o = null;
			if(context != null)
				o = context.Instance;

			// GetControlType must name a DropDownEditorControlBase subclass with a parameterless
			// constructor, or creation or the cast throws. A new control is built and disposed on
			// every edit.
			using(DropDownEditorControlBase control = (DropDownEditorControlBase)Activator.CreateInstance(GetControlType()))
			{
				control.EditorService = editorService;
				control.ServiceProvider = provider;
				control.TypeDescriptorContext = context;
				control.Value = value;
				// DropDownControl blocks until the drop-down closes, so the Value returned below
				// is whatever the control holds at that point.
				editorService.DropDownControl(control);
				return control.Value;
			}
		}
	}
}
