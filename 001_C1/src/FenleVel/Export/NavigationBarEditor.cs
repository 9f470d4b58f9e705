using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing.Design;

namespace C1.FenleVel.Export
{
	/// <summary>
	/// Editor of <see cref="HtmlExporter.ExportNavBar"/>: the navigation bar is an HTML template
	/// of several lines, in which the exporter replaces, in this order, "%s" by the links to the
	/// first and previous pages, "%d" by the current page number and the page count, and "%s" by
	/// the links to the next and last pages.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class NavigationBarEditor : UITypeEditor
	{
		private readonly MultilineStringEditor _editor = new MultilineStringEditor();

		/// <summary>
		/// The template is edited in a drop down box of several lines.
		/// </summary>
		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			return _editor.GetEditStyle(context);
		}

		/// <summary>
		/// Edits the template.
		/// </summary>
		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			return _editor.EditValue(context, provider, value);
		}
	}
}
