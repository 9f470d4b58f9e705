using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace C1.FenleVel.Design
{
	/// <summary>
	/// Edits a form class name: the drop-down lists the classes of the project (and of the
	/// referenced assemblies) that derive from the form class the derived editor names.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public abstract class DropDownFormClassNameEditor : UITypeEditor
	{
		/// <summary>
		/// The full name of the class the listed forms must derive from, or null for no list.
		/// </summary>
		protected abstract string GetBaseFormClassNameEx(ITypeDescriptorContext context, IServiceProvider provider, object instance);

		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			return UITypeEditorEditStyle.DropDown;
		}

		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			if (provider == null)
				return value;
			IWindowsFormsEditorService editorService = provider.GetService(typeof(IWindowsFormsEditorService)) as IWindowsFormsEditorService;
			ITypeDiscoveryService discovery = provider.GetService(typeof(ITypeDiscoveryService)) as ITypeDiscoveryService;
			string baseName = GetBaseFormClassNameEx(context, provider, context == null ? null : context.Instance);
			if (editorService == null || discovery == null || string.IsNullOrEmpty(baseName))
				return value;

			Type baseType = null;
			ICollection types = discovery.GetTypes(typeof(Form), false);
			foreach (Type t in types)
				if (t.FullName == baseName)
					baseType = t;
			if (baseType == null)
				baseType = Utils.FindType(baseName);
			if (baseType == null)
				return value;

			ListBox list = new ListBox();
			list.BorderStyle = BorderStyle.None;
			list.Items.Add(string.Empty);
			foreach (Type t in types)
				if (baseType.IsAssignableFrom(t) && !t.IsAbstract)
					list.Items.Add(t.FullName);
			list.SelectedItem = value as string;
			list.Click += delegate { editorService.CloseDropDown(); };
			editorService.DropDownControl(list);
			string selected = list.SelectedItem as string;
			return selected == null ? value : (selected.Length == 0 ? null : selected);
		}
	}
}
