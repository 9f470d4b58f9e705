using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

namespace C1.FenleVel.Forms
{
	/// <summary>
	/// The dialog that asks the user for the values of the tags of a document before it is
	/// generated. This class shows one row per tag marked <see cref="Tag.ShowInDialog"/>, with the
	/// control its input params make; a class derived from it can be set as
	/// <see cref="TelviLor.TagsInputDialogClass"/> to show its own controls.
	/// </summary>
	[Obfuscation(Exclude = true, ApplyToMembers = true)]
	[SmartAssembly.Attributes.DoNotObfuscateType]
	[ToolboxItem(false)]
	public class TagsInputFormBase : BaseForm
	{
		private const int c_Margin = 12, c_LabelWidth = 140, c_ControlWidth = 220, c_Gap = 6;

		private TelviLor _document;
		private List<KeyValuePair<Tag, Control>> _editors = new List<KeyValuePair<Tag, Control>>();

		/// <summary>
		/// Initializes a new instance of the <see cref="TagsInputFormBase"/> class.
		/// </summary>
		public TagsInputFormBase()
		{
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MinimizeBox = false;
			MaximizeBox = false;
		}

		/// <summary>
		/// Gets the document whose tags are edited.
		/// </summary>
		[Browsable(false)]
		public TelviLor Document
		{
			get { return _document; }
		}

		/// <summary>
		/// Builds the rows of the dialog for the tags of the document and fills them with the
		/// current tag values.
		/// </summary>
		protected virtual void Init(TelviLor document)
		{
			_document = document;
			int y = c_Margin;
			foreach (Tag tag in document.Tags)
			{
				TagInputParams ip = tag.ShowInDialog ? tag.GetInputParams() : null;
				if (ip == null)
					continue;
				Control control = ip.CreateControl(tag, c_ControlWidth);
				int x = c_Margin;
				if (ip.IsShowLabel())
				{
					Label label = new Label();
					label.Text = tag.LabelText;
					label.AutoSize = false;
					label.Bounds = new Rectangle(x, y + 3, c_LabelWidth, control.Height);
					Controls.Add(label);
				}
				x += c_LabelWidth + c_Gap;
				control.Location = new Point(x, y);
				Controls.Add(control);
				ip.TagValueToControl(control, tag);
				_editors.Add(new KeyValuePair<Tag, Control>(tag, control));
				y += control.Height + c_Gap;
			}

			Button ok = new Button();
			ok.Text = "&OK";
			ok.DialogResult = DialogResult.OK;
			Button cancel = new Button();
			cancel.Text = "&Cancel";
			cancel.DialogResult = DialogResult.Cancel;
			int width = c_Margin * 2 + c_LabelWidth + c_Gap + c_ControlWidth;
			cancel.Location = new Point(width - c_Margin - cancel.Width, y + c_Gap);
			ok.Location = new Point(cancel.Left - c_Gap - ok.Width, y + c_Gap);
			Controls.Add(ok);
			Controls.Add(cancel);
			AcceptButton = ok;
			CancelButton = cancel;
			ClientSize = new Size(width, ok.Bottom + c_Margin);
		}

		/// <summary>
		/// Checks the values entered; a value that is not valid is reported and keeps the dialog open.
		/// </summary>
		protected override void OnFormClosing(FormClosingEventArgs e)
		{
			base.OnFormClosing(e);
			if (DialogResult != DialogResult.OK)
				return;
			foreach (KeyValuePair<Tag, Control> editor in _editors)
			{
				string errorMessage = null;
				if (!editor.Key.GetInputParams().CheckValue(editor.Value, editor.Key, ref errorMessage))
				{
					MessageBox.Show(this, errorMessage, Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
					editor.Value.Focus();
					e.Cancel = true;
					return;
				}
			}
		}

		/// <summary>
		/// Copies the values entered to the tags.
		/// </summary>
		protected virtual void ApplyValues()
		{
			foreach (KeyValuePair<Tag, Control> editor in _editors)
				editor.Key.GetInputParams().ControlValueToTag(editor.Value, editor.Key);
		}

		/// <summary>
		/// Shows the tags dialog of the document (its <see cref="TelviLor.TagsInputDialogClass"/>
		/// or this class). Returns false if the user cancelled; without an interactive user the
		/// tags keep their values and true is returned.
		/// </summary>
		public static bool DoEditTags(TelviLor document)
		{
			if (!TelviLor.IsUserInteractive)
				return true;
			Type formClass = document.TagsInputDialogClass ?? typeof(TagsInputFormBase);
			using (TagsInputFormBase form = (TagsInputFormBase)Activator.CreateInstance(formClass))
			{
				if (document.DocumentInfo != null)
					form.Text = document.DocumentInfo.Title;
				form.Init(document);
				if (form.ShowDialog() != DialogResult.OK)
					return false;
				form.ApplyValues();
			}
			return true;
		}
	}
}
