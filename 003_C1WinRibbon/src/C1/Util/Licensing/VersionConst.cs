/*
 * Builds the version string at compile time from the major.minor part and the build suffix, giving
 * 6.0.20213.530.
 */
namespace C1.Util.Licensing
{
    /// <summary>
    /// バージョン文字列の定数を定義するクラスです。
    /// </summary>
    internal static class VersionConst
    {
        //構築されるアセンブリのバージョン番号
        private const string _build = ".20213.530"; //アセンブリのバージョンに追記されるビルド番号
        private const string _majorMinor = @"6.0"; //MajorVersion.MinorVersion

        //アセンブリバージョン
        internal const string VerString = _majorMinor + _build;
        /// <summary>
        /// Alias of VerString, so both names give the same constant.
        /// </summary>
        internal const string VersionStr = VerString;

    }
}
