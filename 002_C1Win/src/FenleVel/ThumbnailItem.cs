/*
 * A list item for one page. It starts on placeholder slot 0 and counts as rendered once it has a
 * higher slot. It takes its caption from the owning view and keeps the page's rectangle inside its
 * thumbnail for zoom math.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel.Design;
using System.Drawing;
using C1.FenleVel;

namespace C1.Win.FenleVel
{
    public partial class FenleVelThumbnailView
    {
        class ThumbnailItem : ListViewItem
        {
            Rectangle _pageRect = Rectangle.Empty;

            public ThumbnailItem()
            {
                ImageIndex = 0;
            }

            public void RefreshText()
            {
                FenleVelThumbnailView tv = base.ListView as FenleVelThumbnailView;
                if (tv != null)
                    Text = tv._formatPageText(Index);
                else
                    Text = c_noPage;
            }

            /// <summary>
            /// Thumbnail pixels per page unit, taken from heights: a page rectangle 88 px tall over
            /// a page 1056 units tall gives 0.083.
            /// </summary>
            public double GetPageZoom(FenleVelPane pane)
            {
                if (pane == null)
                    return 1.0;
                return (double)PageRect.Height / pane.GetPageSize(PageIdx).Height;
            }

            public Rectangle PageRect
            {
                get
                {
                    return _pageRect;
                }
                set
                {
                    _pageRect = value;
                }
            }

            public bool IsValid
            {
                get
                {
                    return ImageIndex > 0;
                }
            }

            public int PageIdx
            {
                get
                {
                    return Index;
                }
            }
        }
    }
}
