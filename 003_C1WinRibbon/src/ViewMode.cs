namespace C1.Win.Ribbon
{
	/// <summary>
	/// Indicates Ribbon view mode.
	/// </summary>
	public enum ViewMode
	{
		/// <summary>
		/// Ribbon displays in full mode.
		/// </summary>
		Full,
		/// <summary>
		/// Ribbon displays in simplified mode.
		/// </summary>
		Simplified
	}
}
