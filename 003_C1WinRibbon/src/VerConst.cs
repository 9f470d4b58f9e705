/*
 * A global-namespace constant holding the same full version string as VersionConst.VerString.
 */
using System.Reflection;

static class VerConst
{
    // 構築されるアセンブリのバージョン番号
    internal const string Str = @"6.0.20213.530"; //AssemblyVersion。AssemblyFileVersion
}
