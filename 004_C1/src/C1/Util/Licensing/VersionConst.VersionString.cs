/*
 * VersionStr joins the major-minor part and the build suffix at compile time; VerString repeats
 * it.
 */
namespace C1.Util.Licensing
{
	static partial class VersionConst
	{
#pragma warning disable 0414
		private const string _build = ".20213.530";
		private const string _majorMinor = "6.0";
		internal const string VersionStr = _majorMinor + _build;
		internal const string VerString = VersionStr;
#pragma warning restore 0414
	}
}
