namespace C1.Win.Ribbon
{
	/// <summary>
	/// Specifies one of the predifined format.
	/// </summary>
	public enum RibbonTimeFormat
	{
		/// <summary>
		/// Short time pattern.
		/// </summary>
		ShortTime,
		/// <summary>
		/// Long time pattern.
		/// </summary>
		LongTime,
		/// <summary>
		/// Specifies user-defined format.
		/// </summary>
		Custom,
	}
}
