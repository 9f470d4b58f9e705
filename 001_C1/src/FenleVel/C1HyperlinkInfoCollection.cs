using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace C1.FenleVel
{
  /// <summary>
  /// Provides a collection of <see cref="C1HyperlinkInfo"/> objects.
  /// </summary>
  [EditorBrowsable(EditorBrowsableState.Advanced)]
  public class C1HyperlinkInfoCollection : CollectionBase
  {
    /// <summary>
    /// Finds a <see cref="C1HyperlinkInfo"/> object in the collection by page number and a point in the coordinate system of the page.
    /// </summary>
    /// <param name="pageIndex">Zero-based number of the page where the required <see cref="C1HyperlinkInfo"/> object is located.</param>
    /// <param name="pt">Position of the mouse where the required <see cref="C1HyperlinkInfo"/> object is located.</param>
    /// <returns>
    /// If search is successfull, a reference to the <see cref="C1HyperlinkInfo"/> object; otherwise null.
    /// </returns>
    public C1HyperlinkInfo FindHyperlink(int pageIndex, PointD pt)
    {
      PointF point = pt.ToPointF();
      // Searches from the end so later-added links, drawn on top, take precedence where areas
      // overlap.
      for (int i = Count - 1; i >= 0; i--)
      {
        C1HyperlinkInfo hli = this[i];
        foreach (C1HyperlinkInfo.Area a in hli.Areas)
        {
          if (a.PageIndex == pageIndex && a.Region.IsVisible(point))
            return hli;
        }
      }
      return null;
    }

    /// <summary>
    /// Adds an <see cref="C1HyperlinkInfo"/> to the <see cref="C1HyperlinkInfoCollection"/>.
    /// </summary>
    /// <param name="hyperlinkInfo">
    /// The <see cref="C1HyperlinkInfo"/> to add.
    /// </param>
    /// <returns>
    /// The zero-based index of the item in the collection.
    /// </returns>
    public int Add(C1HyperlinkInfo hyperlinkInfo)
    {
      return InnerList.Add(hyperlinkInfo);
    }

    /// <summary>
    /// Gets the <see cref="C1HyperlinkInfo"/> object stored at a specified index.
    /// </summary>
    public C1HyperlinkInfo this[int index]
    {
      get { return (C1HyperlinkInfo)InnerList[index]; }
    }
  }
}
