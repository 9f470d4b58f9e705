namespace C1.Win.Ribbon
{
	/// <summary>
	/// Represents the C1.Win.Ribbon flag.
	/// </summary>
	public enum StyleFlag
	{
		/// <summary>
		/// Not set.
		/// </summary>
		None,
		/// <summary>
		/// Indicates if tool tip's border should be painted.
		/// </summary>
		TooltipBorder,
		/// <summary>
		/// Indicates if tool tip's shadow should be painted.
		/// </summary>
		TooltipShadow,
		/// <summary>
		/// Indicates if tool tip's corners are rounded.
		/// </summary>
		TooltipRoundedCorners,
		/// <summary>
		/// Indicates if tool tip uses fading.
		/// </summary>
		TooltipUseFading,
		/// <summary>
		/// Text font's padding.
		/// </summary>
		TextFontPadding,
		/// <summary>
		/// App button text's padding.
		/// </summary>
		AppButtonTextFontPadding,
		/// <summary>
		/// Contextual tab groups font's padding.
		/// </summary>
		TabGroupFontPadding,
		/// <summary>
		/// Tab text font's padding.
		/// </summary>
		TabTextFontPadding,
		/// <summary>
		/// Popup group's caption text font's padding.
		/// </summary>
		GroupTextFontPadding,
		/// <summary>
		/// Bold fonted menu's text font's padding.
		/// </summary>
		MenuBoldFontPadding,
		/// <summary>
		/// Menu's header text font's padding.
		/// </summary>
		MenuHeaderFontPadding
	}
}
