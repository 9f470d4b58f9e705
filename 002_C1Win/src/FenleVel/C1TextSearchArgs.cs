namespace C1.Win.FenleVel
{
	/// <summary>
	/// Specifies a text search in a <see cref="FenleVelPane"/>
	/// (see <see cref="FenleVelPane.TextSearch"/> and <see cref="FenleVelPane.TextSearchAll"/>).
	/// </summary>
	public class C1TextSearchArgs
	{
		/// <summary>
		/// Gets or sets the text to find.
		/// </summary>
		public string Text { get; set; }

		/// <summary>
		/// Gets or sets a value indicating whether the case of letters is ignored.
		/// </summary>
		public bool IgnoreCase { get; set; }

		/// <summary>
		/// Gets or sets a value indicating whether only whole words match.
		/// </summary>
		public bool WholeWord { get; set; }

		/// <summary>
		/// Gets or sets a value indicating whether the search goes forward (towards the end of the document).
		/// </summary>
		public bool Forward { get; set; }

		/// <summary>
		/// Gets or sets a value indicating whether the search starts at the top of the document
		/// rather than at the current selection.
		/// </summary>
		public bool FromTop { get; set; }
	}
}
