using System;
using System.ComponentModel;

namespace C1.FenleVel.Design
{
	/// <summary>
	/// Provides design-time UI to edit PageSettings.Layout property.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class PageLayoutEditor : DropDownEditorBase
	{
		/// <summary>
		/// Returns the type of the control to be displayed in drop-down window
		/// </summary>
		protected override Type GetControlType() { return typeof(PageLayoutEditorControl); }
	}
}
