using System;
using System.Reflection;
using System.Windows.Forms;

namespace C1.Win.FenleVel
{
	// The text box hosted by a ToolStripTextBox hooks a static system event
	// (SystemEvents.UserPreferenceChanged) while it is visible and unhooks it only when it is
	// hidden, so a text box disposed while visible stays referenced by the static event together
	// with its tool strip and form. The helper unhooks it when the text box is disposed.
	internal class ToolStripTextBoxDisposeHelper
	{
		private static readonly MethodInfo s_hookStaticEvents = typeof(ToolStripTextBox).GetNestedType("ToolStripTextBoxControl", BindingFlags.NonPublic)
			?.GetMethod("HookStaticEvents", BindingFlags.NonPublic | BindingFlags.Instance);

		private ToolStripTextBox _textBox;

		private ToolStripTextBoxDisposeHelper(ToolStripTextBox textBox)
		{
			_textBox = textBox;
			_textBox.Disposed += _textBox_Disposed;
		}

		/// <summary>
		/// Creates a helper for each text box of the tool strip.
		/// </summary>
		public static void CreateToolStripDisposeHelpers(ToolStrip toolStrip)
		{
			foreach (ToolStripItem item in toolStrip.Items)
			{
				ToolStripTextBox textBox = item as ToolStripTextBox;
				if (textBox != null)
					new ToolStripTextBoxDisposeHelper(textBox);
			}
		}

		private void _textBox_Disposed(object sender, EventArgs e)
		{
			_textBox.Disposed -= _textBox_Disposed;
			// the runtime's text box may have no such method (then there is nothing to unhook)
			if (s_hookStaticEvents != null && s_hookStaticEvents.DeclaringType.IsInstanceOfType(_textBox.Control))
				s_hookStaticEvents.Invoke(_textBox.Control, new object[] { false });
		}
	}
}
