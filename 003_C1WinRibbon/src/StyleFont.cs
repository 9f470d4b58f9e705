namespace C1.Win.Ribbon
{
	/// <summary>
	/// Represents the C1.Win.Ribbon font.
	/// </summary>
	public enum StyleFont
	{
		/// <summary>
		/// Not set.
		/// </summary>
		None,
		/// <summary>
		/// Form's title's font.
		/// </summary>
		FormTitle,
		/// <summary>
		/// General font.
		/// </summary>
		Text,
		/// <summary>
		/// App button's font.
		/// </summary>
		AppButtonText,
		/// <summary>
		/// App button's font when hot.
		/// </summary>
		AppButtonHotText,
		/// <summary>
		/// Contextual tab group caption's font.
		/// </summary>
		TabGroup,
		/// <summary>
		/// Tab's font.
		/// </summary>
		TabText,
		/// <summary>
		/// Tab's font when hot.
		/// </summary>
		TabHotText,
		/// <summary>
		/// Group caption's font.
		/// </summary>
		GroupText,
		/// <summary>
		/// Bold fonted menu's font.
		/// </summary>
		MenuBold,
		/// <summary>
		/// Menu header's font.
		/// </summary>
		MenuHeader,
		/// <summary>
		/// Tool tip's font.
		/// </summary>
		Tooltip,
		/// <summary>
		/// Font family sample's font.
		/// </summary>
		FontSample
	}
}
