/*
 * Lets a caller get an owner's outline two ways: as a Region that the method name marks for
 * disposal, and as an array of rectangles.
 */
using System.Drawing;

namespace C1.Util.Design.Floaties
{
    /// <summary>
    /// 「Floatieクラス内部」から参照を行うインターフェイス。
    /// </summary>
    internal interface IShadowOwner
    {
        Region GetDisposableRegion();
        Rectangle[] GetRectangles();
    }
}
