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
	/// Drop down editor of a string property holding the full name of a form class: lists the
	/// classes of the project derived from the base form named by <see cref="GetBaseFormClassNameEx"/>.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public abstract class DropDownFormClassNameEditor : UITypeEditor
	{
		/// <summary>
		/// Returns the full name of the base form class, or null if no list can be offered.
		/// </summary>
		protected abstract string GetBaseFormClassNameEx(ITypeDescriptorContext context, IServiceProvider provider, object instance);

		/// <summary>
		/// This editor is a drop down editor.
		/// </summary>
		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			return UITypeEditorEditStyle.DropDown;
		}

		/// <summary>
		/// Shows the list of class names; the selected name becomes the value. An empty first
		/// entry clears the value.
		/// </summary>
		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			if (provider == null)
				return value;
			IWindowsFormsEditorService editorService = provider.GetService(typeof(IWindowsFormsEditorService)) as IWindowsFormsEditorService;
			ITypeDiscoveryService discovery = provider.GetService(typeof(ITypeDiscoveryService)) as ITypeDiscoveryService;
			if (editorService == null || discovery == null)
				return value;
			string baseName = GetBaseFormClassNameEx(context, provider, context != null ? context.Instance : null);
			if (string.IsNullOrEmpty(baseName))
				return value;

			using (ListBox list = new ListBox())
			{
				list.BorderStyle = BorderStyle.None;
				list.Items.Add(string.Empty);
				foreach (Type t in discovery.GetTypes(typeof(Form), false))
				{
					if (t.IsAbstract || t.FullName == baseName)
						continue;
					for (Type b = t.BaseType; b != null; b = b.BaseType)
					{
						if (b.FullName == baseName)
						{
							list.Items.Add(t.FullName);
							break;
						}
					}
				}
				list.SelectedItem = value as string ?? string.Empty;
				list.Click += delegate { editorService.CloseDropDown(); };
				editorService.DropDownControl(list);
				if (list.SelectedItem == null)
					return value;
				string selected = (string)list.SelectedItem;
				return selected.Length == 0 ? null : selected;
			}
		}
	}
}
