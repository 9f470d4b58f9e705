using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace C1.FenleVel.Export
{
	/// <summary>
	/// Edits the HTML of the navigation bar of <see cref="HtmlExporter"/> as multi-line text in a
	/// dialog; in the text, the first and second %s stand for the links to the first and previous
	/// pages, the two %d for the current and last page numbers, and the next two %s for the links
	/// to the next and last pages.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class NavigationBarEditor : UITypeEditor
	{
		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			return UITypeEditorEditStyle.Modal;
		}

		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			IWindowsFormsEditorService editorService = provider == null ? null :
				provider.GetService(typeof(IWindowsFormsEditorService)) as IWindowsFormsEditorService;
			if (editorService == null)
				return value;
			using (Form form = new Form())
			using (TextBox text = new TextBox())
			using (Button ok = new Button())
			using (Button cancel = new Button())
			{
				form.Text = "ExportNavBar";
				form.ClientSize = new Size(400, 200);
				form.ShowInTaskbar = false;
				text.Multiline = true;
				text.AcceptsReturn = true;
				text.ScrollBars = ScrollBars.Both;
				text.Bounds = new Rectangle(8, 8, 384, 148);
				text.Anchor = AnchorStyles.Left | AnchorStyles.Top | AnchorStyles.Right | AnchorStyles.Bottom;
				text.Text = value as string;
				ok.Text = "&OK";
				ok.DialogResult = DialogResult.OK;
				ok.Location = new Point(236, 166);
				ok.Anchor = AnchorStyles.Right | AnchorStyles.Bottom;
				cancel.Text = "&Cancel";
				cancel.DialogResult = DialogResult.Cancel;
				cancel.Location = new Point(317, 166);
				cancel.Anchor = AnchorStyles.Right | AnchorStyles.Bottom;
				form.Controls.AddRange(new Control[] { text, ok, cancel });
				form.CancelButton = cancel;
				if (editorService.ShowDialog(form) == DialogResult.OK)
					return text.Text;
			}
			return value;
		}
	}
}
