using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace C1.Util
{
	/// <summary>
	/// Drop down part of the editor of a flags enumeration: one check box per flag, and OK and
	/// Cancel buttons. <see cref="Ok"/> tells whether the edit was confirmed.
	/// </summary>
	[ToolboxItem(false)]
	internal class FlagsEnumEditorControl : UserControl
	{
		private readonly IWindowsFormsEditorService _editorService;
		private readonly CheckedListBox _list = new CheckedListBox();
		private Type _type;
		private object _value;
		private bool _ok;

		public FlagsEnumEditorControl(IWindowsFormsEditorService editorService)
		{
			_editorService = editorService;

			_list.Dock = DockStyle.Fill;
			_list.CheckOnClick = true;
			_list.BorderStyle = BorderStyle.None;

			Button ok = new Button();
			ok.Text = "OK";
			ok.Dock = DockStyle.Right;
			ok.Click += delegate { Confirm(); };
			Button cancel = new Button();
			cancel.Text = "Cancel";
			cancel.Dock = DockStyle.Right;
			cancel.Click += delegate { _editorService.CloseDropDown(); };
			Panel buttons = new Panel();
			buttons.Dock = DockStyle.Bottom;
			buttons.Height = ok.Height;
			buttons.Controls.Add(ok);
			buttons.Controls.Add(cancel);

			Controls.Add(_list);
			Controls.Add(buttons);
		}

		/// <summary>
		/// Gets whether the edit was confirmed with OK.
		/// </summary>
		public bool Ok
		{
			get { return _ok; }
		}

		/// <summary>
		/// Gets or sets the edited enumeration value. Setting it lists the flags of its type
		/// (the zero value is not a flag) and checks those contained in the value.
		/// </summary>
		public object Value
		{
			get { return _value; }
			set
			{
				_value = value;
				_type = value.GetType();
				long bits = Convert.ToInt64(value);
				_list.Items.Clear();
				foreach (object flag in Enum.GetValues(_type))
				{
					long flagBits = Convert.ToInt64(flag);
					if (flagBits != 0)
						_list.Items.Add(flag, (bits & flagBits) == flagBits);
				}
			}
		}

		private void Confirm()
		{
			long bits = 0;
			foreach (object flag in _list.CheckedItems)
				bits |= Convert.ToInt64(flag);
			_value = Enum.ToObject(_type, bits);
			_ok = true;
			_editorService.CloseDropDown();
		}
	}
}
