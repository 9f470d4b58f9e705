/*
 * Property-grid editor that shows a resizable drop-down for enum values marked with
 * FlagsAttribute. EditValue returns the value unchanged when the context, provider, value or
 * editor service is missing, or when the type is not a flags enum. Otherwise it hosts a
 * FlagsEnumEditorControl and returns the edited value only when the control reports Ok.
 */
using System;
using System.Drawing.Design;
using System.Windows.Forms.Design;
using System.ComponentModel;

namespace C1.FenleVel.Design
{ 
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class FlagsEnumEditor : UITypeEditor
	{
		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			return UITypeEditorEditStyle.DropDown;
		}

		public override bool IsDropDownResizable
		{
			get { return true; }
		}

		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			if ((context == null) || (provider == null) || (value == null))
				return value;

			IWindowsFormsEditorService editorService = provider.GetService(typeof(IWindowsFormsEditorService)) as IWindowsFormsEditorService;
			if (editorService == null)
				return value;

			Type type = value.GetType();
			if (!type.IsEnum)
				return value;
			AttributeCollection attributes = TypeDescriptor.GetAttributes(type);
			// This is a linear scan of the type's attributes; reaching Count means FlagsAttribute
			// is absent.
			int index = 0;
			while (index < attributes.Count && !(attributes[index] is FlagsAttribute))
				++index;
			if (index >= attributes.Count)
				return value;

			using (C1.Util.FlagsEnumEditorControl control = new C1.Util.FlagsEnumEditorControl(editorService))
			{
				control.Value = value;
				editorService.DropDownControl(control);
				return control.Ok ? control.Value : value;
			}
		}
	}
}
