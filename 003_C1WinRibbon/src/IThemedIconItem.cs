/*
 * Has one parameterless method, so implementers decide the answer from their own state.
 */
namespace C1.Win.Ribbon
{
    // テーマが暗色かどうかを判定するために使用
    internal interface IThemedIconItem
    {
        bool IsDarkTheme();
    }
}
