using System;
using System.Windows.Forms;

namespace C1.Util.Win
{
	/// <summary>
	/// A text box for editors hosted in element views and popups: Tab and Shift+Tab move the
	/// focus to the next or previous control of its parent (also where no dialog key processing
	/// takes place, as in a popup), and WM_SETFOCUS is handed to WmSetFocus.
	/// </summary>
	internal class TextBoxWithTabHandling : TextBox
	{
		/// <summary>The clipboard commands a text box receives as window messages.</summary>
		protected static class C1Cmd
		{
			internal const int WM_CUT = 0x0300;
			internal const int WM_COPY = 0x0301;
			internal const int WM_PASTE = 0x0302;
			internal const int WM_CLEAR = 0x0303;
		}

		/// <summary>
		/// The text box receives the focus; m.WParam is the window that lost it. The base does
		/// nothing; hosts record where the focus came from.
		/// </summary>
		protected virtual void WmSetFocus(ref Message m)
		{
		}

		protected override bool IsInputKey(Keys keyData)
		{
			if ((keyData & Keys.KeyCode) == Keys.Tab && (keyData & (Keys.Control | Keys.Alt)) == Keys.None)
				return true;
			return base.IsInputKey(keyData);
		}

		protected override void OnKeyDown(KeyEventArgs e)
		{
			base.OnKeyDown(e);
			if (!e.Handled && e.KeyCode == Keys.Tab && !e.Control && !e.Alt)
			{
				Control parent = Parent;
				if (parent != null && parent.SelectNextControl(this, !e.Shift, true, true, true))
				{
					e.Handled = true;
					e.SuppressKeyPress = true;
				}
			}
		}
	}
}
