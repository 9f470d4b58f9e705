/*
 * Shows an enlarged copy of a gallery item in a drop-down placed over the original item.
 * SetCurrentItem swaps in a zoom element for the item, reusing one cached per RibbonItem. It sizes
 * the hosted view to the item's image plus 2 pixels, records whether that exceeds the gallery's
 * item size, and returns the screen point at which to show the popup. The hosted view hides or
 * closes the popup when the pointer nears its edges or leaves it.
 */
#nullable disable
using System;
using C1.Framework;
using C1.Util;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace C1.Win.Ribbon
{
  internal class ZoomGalleryItemPopup : ToolStripDropDown
  {
    private XRibbonGallery _owner;
    private InternalView _xview;
    /// <summary>
    /// Keyed by RibbonItem so repeated hovers reuse a zoom element; cleared on dispose.
    /// </summary>
    private List<XRibbonGalleryZoomItem> _cache;

    public ZoomGalleryItemPopup(XRibbonGallery owner)
    {
      _cache = new List<XRibbonGalleryZoomItem>();
      _owner = owner;

      _xview = new InternalView(this);
      _xview.AutoSizeElement = AutoSizeElement.None;
      _xview.BorderStyle = BorderStyle.FixedSingle;

      // ToolStripDropDown
      AutoClose = true;
      AutoSize = true;

      Margin = Padding.Empty;
      Padding = Padding.Empty;
      DropShadowEnabled = false;

      // Add the control's host to the drop-down item collection.
      var cstrip = new ToolStripControlHost(_xview);
      cstrip.Margin = Padding.Empty;
      cstrip.Padding = Padding.Empty;
      // Zero margins and padding on the host, with host auto-size off, make the drop-down's size
      // follow the view's size.
      cstrip.AutoSize = false;
      cstrip.AutoToolTip = false;

      Items.Add(cstrip);
    }

    protected override void Dispose(bool disposing)
    {
      base.Dispose(disposing);

      if (disposing)
      {
        _cache.Clear();
      }
    }

    /// <summary>
    /// Gets the current item.
    /// </summary>
    public XRibbonGalleryItem CurrentItem { get; private set; }

    /// <summary>
    /// Gets the inner item.
    /// </summary>
    public XRibbonGalleryZoomItem InnerItem { get; private set; }

    /// <summary>
    /// Gets a value indicating whether the dropped down size is zoomed in terms of the size of the original <see cref="CurrentItem"/>.
    /// </summary>
    public bool IsNeedZooming { get; private set; }

    /// <summary>
    /// Example: a 40x30 image becomes 42x32; over a 32x24 original, dw = 10 gives left 5 and dh = 8
    /// gives top 4, so the popup is centred over the item. A smaller image gets offset 0 and aligns
    /// top-left.
    /// </summary>
    public Point SetCurrentItem(XRibbonGalleryItem item)
    {
      // Reset on every call and set again only when the zoomed size exceeds the gallery item size.
      IsNeedZooming = false;

      if (item != CurrentItem)
      {
        CurrentItem = item;

        var cachedItem = _cache.FirstOrDefault(x => x.RibbonItem == item.RibbonItem);
        if (cachedItem != null)
        {
          InnerItem = cachedItem;
        }
        else
        {
          InnerItem = new XRibbonGalleryZoomItem(item.RibbonItem);
          _cache.Add(InnerItem); // Add to the cache
        }
      }

      var ribbon = item.RibbonItem.RibbonControl;
      // The style set is applied on every call, including for cached elements.
      InnerItem.ApplyStyleSet(ribbon.XStyleSet);

      _xview.Element = InnerItem;

      // The item's host control must be an XView; its bounds for the item are mapped to screen
      // coordinates.
      var clientHost = CurrentItem.HostControl as XView;
      var originBounds = clientHost.GetBounds(item);
      _xview.OriginItemBounds = originBounds;
      var screenBounds = ((Control)clientHost).RectangleToScreen(originBounds);

      var imageSize = InnerItem.ImageSize;
      imageSize.Width += 2;
      imageSize.Height += 2;

      var galSize = _owner.ItemSize;
      if (imageSize.Width > galSize.Width || imageSize.Height > galSize.Height)
      {
        IsNeedZooming = true;
      }

      _xview.Size = imageSize;

      var dw = imageSize.Width - originBounds.Width;
      var left = dw > 0 ? dw / 2 : 0;
      var dh = imageSize.Height - originBounds.Height;
      var top = dh > 0 ? dh / 2 : 0;

      return new Point(screenBounds.X - left, screenBounds.Y - top);
    }

    #region InternalView
    private class InternalView : XView
    {
      private ZoomGalleryItemPopup _owner;

      public InternalView(ZoomGalleryItemPopup owner)
      {
        _owner = owner;
      }

      public Rectangle OriginItemBounds { get; set; }

      protected override void OnMouseMove(MouseEventArgs e)
      {
        base.OnMouseMove(e);

        // NOTE: Only for horizontal gallery
        // Swithing to the regular DropDown items passing over the edges
        // still in the popup
        int dw = ((Width / 2) - (OriginItemBounds.Width / 2)) + 1;
        // Edge bands: a 42-wide view over a 32-wide item gives dw = 21 - 16 + 1 = 6, so x <= 6 or
        // x >= 36 hides the popup; the vertical bands close it instead.
        int dh = ((Height / 2) - (OriginItemBounds.Height / 2)) + 1;
        if (e.X <= dw || e.X >= Width - dw)
        {
          _owner.Hide();
        }
        if (e.Y <= dh || e.Y >= Height - dh)
        {
          _owner.Close();
        }
      }

      protected override void OnMouseLeave(EventArgs e)
      {
        base.OnMouseLeave(e);
        // Leaving the view always closes the popup.
        _owner.Close();
      }
    }
    #endregion
  }
}
