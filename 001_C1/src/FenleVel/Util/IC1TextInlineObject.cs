/*
 * Inline text object that reports its size and draws into four corner points, which allows a
 * non-rectangular target area.
 */
using System.Drawing;
using System.Resources;
using C1.FenleVel.Util;


namespace C1.FenleVel.Util
{
  internal interface IC1TextInlineObject 
  {
    SizeD GetSize();
    void Draw(Graphics graphics, PointD topLeft, PointD topRight,
        PointD bottomRight, PointD bottomLeft);
  }
}
