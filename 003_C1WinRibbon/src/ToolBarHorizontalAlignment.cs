namespace C1.Win.Ribbon
{
	#region ToolBarHorizontalAlignment enum

	/// <summary>
	/// Specifies horizontal alignment of the tool bar items.
	/// </summary>
	public enum ToolBarHorizontalAlignment
	{
		/// <summary>
		/// Left alignment.
		/// </summary>
		Left,
		/// <summary>
		/// Right alignment.
		/// </summary>
		Right
	}

	#endregion
}
