namespace C1.FenleVel.Util
{
	/// <summary>
	/// GDI values used by the text layout.
	/// </summary>
	internal static class SafeNativeMethods
	{
		/// <summary>The charset of a font chosen by its name alone.</summary>
		internal const int DEFAULT_CHARSET = 1;
	}
}
