using System.Diagnostics;

namespace C1.FenleVel
{
	/// <summary>
	/// Diagnostic output of the engine, written to the debug listeners in debug builds only.
	/// </summary>
	internal static class DebugUtils
	{
		[Conditional("DEBUG")]
		public static void WriteLine(string format, params object[] args)
		{
			Debug.WriteLine(args == null || args.Length == 0 ? format : string.Format(format, args));
		}

		[Conditional("DEBUG")]
		public static void WriteLine(string message)
		{
			Debug.WriteLine(message);
		}
	}
}
