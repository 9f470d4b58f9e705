namespace C1.FenleVel
{
	/// <summary>
	/// Specifies the action that is performed after mouse down, and using left mouse button.
	/// </summary>
	public enum UserActionEnum
	{
		/// <summary>Click event.</summary>
		Click,
		/// <summary>MouseUp event.</summary>
		MouseUp,
		/// <summary>MouseDown event.</summary>
		MouseDown,
		/// <summary>MouseEnter event.</summary>
		MouseEnter,
		/// <summary>MouseLeave event.</summary>
		MouseLeave,
		/// <summary>Enter event.</summary>
		Enter,
		/// <summary>Leave event.</summary>
		Leave,
	}
}
