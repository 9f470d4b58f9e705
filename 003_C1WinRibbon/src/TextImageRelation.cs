namespace C1.Win.Ribbon
{
	#region TextImageRelation enum

	/// <summary>
	/// Represents the Text and Image relation.
	/// </summary>
	public enum TextImageRelation
	{
		/// <summary>
		/// Automatic.
		/// </summary>
		Automatic = 0,
		/// <summary>
		/// Image before text.
		/// </summary>
		ImageBeforeText = 2,
		/// <summary>
		/// Image above text.
		/// </summary>
		ImageAboveText = 1
	}

	#endregion
}
