/*
 * Joins the major-minor and build constants at compile time, so VerString and VersionStr both
 * equal "6.0.20213.530".
 */
namespace C1.Util.Licensing
{
    internal static class VersionConst
	{
		private const string _build = ".20213.530";
		private const string _majorMinor = "6.0";

        internal const string VerString = _majorMinor + _build;
        internal const string VersionStr = _majorMinor + _build;
    }
}
