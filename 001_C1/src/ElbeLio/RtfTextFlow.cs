/*
 * Text flow directions, where LeftToRight is zero and the default.
 */
namespace C1.ElbeLio
{
  internal enum RtfTextFlow
  {
    LeftToRight = 0,
    TopToBottom = 1,
    BottomToTop = 2
  }
}
