/*
 * Holds the assembly's title and description as constants, which compile directly into any code
 * that uses them.
 */
using System.ComponentModel;
namespace C1.Util.Licensing
{
    /// <summary>
    /// アセンブリのタイトルと説明を定義するクラスです。
    /// </summary>
    [Browsable(false)]
    [EditorBrowsable(EditorBrowsableState.Never)]
    internal static class AssemblyNames
    {
        public const string Title = "C1.Win.Ribbon";
        public const string Desc = "Ribbon for .NET";
    }
}
