namespace C1.Win.Ribbon
{
	#region SupportedGroupSizing enum

	/// <summary>
	/// Specifies the supported sizing of a group when it overflows.
	/// </summary>
	public enum SupportedGroupSizing
	{
		/// <summary>
		/// Indicates that the group text is initially displayed when there's room 
		/// for it and then the group collapses to its large form.
		/// </summary>
		Any,
		/// <summary>
		/// Indicates that the group text is always displayed.
		/// </summary>
		TextAlwaysVisible,
		/// <summary>
		/// Indicates that the group text is never displayed. When the group overflows 
		/// it collapses to its large form.
		/// </summary>
		LargeImageOnly
	}

	#endregion
}
