using System.Diagnostics;

namespace C1.FenleVel.Util
{
	/// <summary>
	/// Checks made for the developers of the library.
	/// </summary>
	internal static class Misc
	{
		/// <summary>
		/// In debug builds, reports a broken assumption with the message.
		/// </summary>
		[Conditional("DEBUG")]
		internal static void Assert(bool condition, string message)
		{
			Debug.Assert(condition, message);
		}
	}
}
