/*
 * Two states: Normal is 0 and the default; Pressed is 1.
 */
namespace C1.Win.Ribbon
{
    internal enum IconVisualState
    {
        Normal,
        Pressed,
    }
}
