namespace C1.Win.Ribbon
{
	#region ThemeColor enum

	/// <summary>
	/// Specifies theme color.
	/// </summary>
	public enum ThemeColor
	{
		/// <summary>
		/// Azure color.
		/// </summary>
		Azure,
		/// <summary>
		/// Blue color.
		/// </summary>
		Blue,
		/// <summary>
		/// Green color.
		/// </summary>
		Green,
		/// <summary>
		/// Orange color.
		/// </summary>
		Orange,
		/// <summary>
		/// Orchid color.
		/// </summary>
		Orchid,
		/// <summary>
		/// Red color.
		/// </summary>
		Red,
		/// <summary>
		/// Teal color.
		/// </summary>
		Teal,
		/// <summary>
		/// Violet color.
		/// </summary>
		Violet,
	}

	#endregion

	#region ThemeLightness enum

	/// <summary>
	/// Specifies theme lightness.
	/// </summary>
	public enum ThemeLightness
	{
		/// <summary>
		/// Colorful.
		/// </summary>
		Colorful,
		/// <summary>
		/// Black.
		/// </summary>
		Black,
		/// <summary>
		/// Dark gray.
		/// </summary>
		DarkGray,
		/// <summary>
		/// White.
		/// </summary>
		White
	}

	#endregion
}
