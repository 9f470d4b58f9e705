using System;
using System.Windows.Forms;
using System.Reflection;
using SmartAssembly.Attributes;

namespace C1.Win.FenleVel
{
	/// <summary>
	/// Message box helper class.
	/// </summary>
	[Obfuscation(Exclude=true, ApplyToMembers=true)]
	[DoNotObfuscateType]
	internal class ShowMessage
	{
		/// <summary>
		/// Shows an exception information as a ShowMessage dialog.
		/// </summary>
		/// <param name="e">Exception to show.</param>
		public static void Show(Exception e)
		{
			string text;
			// Includes the inner exception message when present, since it often carries the
			// underlying cause; deeper inner exceptions are not shown.
			if (e.InnerException != null)
				text = string.Format(Strings.ShowMessage.ExceptionInnerExceptionFmt, e.Message, e.InnerException.Message);
			else
				text = string.Format(Strings.ShowMessage.ExceptionFmt, e.Message);
			MessageBox.Show(text, Strings.ShowMessage.ErrorCaption, MessageBoxButtons.OK, MessageBoxIcon.Error);
		}

		/// <summary>
		/// Shows a custom message as a ShowMessage dialog.
		/// </summary>
		/// <param name="level">ShowMessage level which determines label and icon appearance.</param>
		/// <param name="text">Custom text to show.</param>
		public static void Show(Level level, string text) 
		{
			string caption;
			// The icon is always set in the switch; this starting value only satisfies definite
			// assignment.
			MessageBoxIcon icon = MessageBoxIcon.Error;
			switch(level) 
			{
				case ShowMessage.Level.Message:
					caption = Strings.ShowMessage.MessageCaption;
					icon = MessageBoxIcon.Information;
					break;
				case ShowMessage.Level.Warning:
					caption = Strings.ShowMessage.WarningCaption;
					icon = MessageBoxIcon.Warning;
					break;
				case ShowMessage.Level.Error:
					caption = Strings.ShowMessage.ErrorCaption;
					icon = MessageBoxIcon.Error;
					break;
				// Reached only for values outside the declared Level members, such as an integer
				// cast to Level; they show the critical caption with the error icon.
				default:
					caption = Strings.ShowMessage.CriticalCaption;
					icon = MessageBoxIcon.Error;
					break;
			}

			MessageBox.Show(text, caption, MessageBoxButtons.OK, icon);
		}

		/// <summary>
		/// Level which determines ShowMessage label and icon appearance.
		/// </summary>
		public enum Level { Message, Warning, Error }
	}
}
