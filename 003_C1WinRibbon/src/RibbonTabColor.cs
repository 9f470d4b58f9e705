namespace C1.Win.Ribbon
{
	#region RibbonTabColor enum

	/// <summary>
	/// Ribbon contextual tabs color
	/// </summary>
	public enum RibbonTabColor
	{
		/// <summary>
		/// Default
		/// </summary>
		Default,
		/// <summary>
		/// Blue
		/// </summary>
		Blue,
		/// <summary>
		/// Cyan
		/// </summary>
		Cyan,
		/// <summary>
		/// Green
		/// </summary>
		Green,
		/// <summary>
		/// Orange
		/// </summary>
		Orange,
		/// <summary>
		/// Red
		/// </summary>
		Red,
		/// <summary>
		/// Violet
		/// </summary>
		Violet,
		/// <summary>
		/// Yellow
		/// </summary>
		Yellow
	}

	#endregion
}
