/*
 * Draws an image into a target rectangle using one of several scaling modes and, for the scale and
 * clip modes, one of nine alignments. RenderImage is the entry point: it paints directly for
 * stretch and tile, and hands the nine-slice modes to TileStretchImage. For scale and clip it
 * sizes an image rectangle at the target's location, moves it with AlignRectangle, and clips
 * drawing to the target when the image overhangs it.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;

using C1.Win.Themes.Shared;

namespace C1.Win.Themes.Shared
{
    /// <summary>
    /// Contains helper methods for drawing.
    /// </summary>
    internal static class DrawHelper
    {
        /// <summary>
        /// Offsets are added to r's current position, so r must start at bounds' top-left. Centring
        /// uses integer division: bounds width 100 and r width 33 give an X offset of 33. An r
        /// larger than bounds gets a negative offset and overhangs; LeftTop and any unlisted value
        /// leave r unchanged.
        /// </summary>
        private static Rectangle AlignRectangle(Rectangle bounds, Rectangle r, ImageAlignment align)
        {
            switch (align)
            {
                case ImageAlignment.LeftTop:
                    break;

                case ImageAlignment.RightTop:
                    r.Offset(bounds.Width - r.Width, 0);
                    break;

                case ImageAlignment.CenterTop:
                    r.Offset((bounds.Width - r.Width) / 2, 0);
                    break;

                case ImageAlignment.LeftCenter:
                    r.Offset(0, (bounds.Height - r.Height) / 2);
                    break;

                case ImageAlignment.RightCenter:
                    r.Offset(bounds.Width - r.Width, (bounds.Height - r.Height) / 2);
                    break;

                case ImageAlignment.CenterCenter:
                    r.Offset((bounds.Width - r.Width) / 2, (bounds.Height - r.Height) / 2);
                    break;

                case ImageAlignment.LeftBottom:
                    r.Offset(0, bounds.Height - r.Height);
                    break;

                case ImageAlignment.RightBottom:
                    r.Offset(bounds.Width - r.Width, bounds.Height - r.Height);
                    break;

                case ImageAlignment.CenterBottom:
                    r.Offset((bounds.Width - r.Width) / 2, bounds.Height - r.Height);
                    break;
            }

            return r;
        }

        /// <summary>
        /// Nine-slice drawing: corners are copied at pixel size, edges are stretched along one axis
        /// and the centre along both. Each slice is a third of the smaller of image and target per
        /// axis, at least 1. For example, a 30x30 image in a 120x60 rectangle gives 10x10 corners,
        /// a 100x10 top edge from a 10x10 source strip, and a 100x40 centre.
        /// </summary>
        private static void TileStretchImage(Graphics g, Image img, Rectangle r, ImageScaling scale)
        {
            Size tileSize = new Size(
                Math.Max(1, Math.Min(img.Width / 3, r.Width / 3)),
                Math.Max(1, Math.Min(img.Height / 3, r.Height / 3)));
            // The one-axis variants zero the other dimension, which skips the corners.
            // TileStretchHorizontal then draws left and right columns at full height plus the
            // centre; TileStretchVertical draws top and bottom rows at full width plus the centre.
            switch (scale)
            {
                case ImageScaling.TileStretchHorizontal:
                    tileSize.Height = 0;
                    break;

                case ImageScaling.TileStretchVertical:
                    tileSize.Width = 0;
                    break;
            }

            Rectangle src;
            Rectangle dest;

            // corners
            if (tileSize.Height > 0 && tileSize.Width > 0)
            {
                // left top                              top left
                dest = new Rectangle(r.Location, tileSize);
                src = new Rectangle(Point.Empty, tileSize);
                // GraphicsUnit.Pixel makes src measured in image pixels, so slices follow the
                // bitmap's own pixel grid.
                g.DrawImage(img, dest, src, GraphicsUnit.Pixel);

                // right top                             top right
                dest.X = r.Right - tileSize.Width;
                src.X = img.Width - tileSize.Width;
                g.DrawImage(img, dest, src, GraphicsUnit.Pixel);

                // left bottom                            bottom left
                dest = new Rectangle(new Point(r.X, r.Bottom - tileSize.Height), tileSize);
                src = new Rectangle(new Point(0, img.Height - tileSize.Height), tileSize);
                g.DrawImage(img, dest, src, GraphicsUnit.Pixel);

                // right bottom                           bottom right
                dest.X = r.Right - tileSize.Width;
                src.X = img.Width - tileSize.Width;
                g.DrawImage(img, dest, src, GraphicsUnit.Pixel);
            }

            // horisontal
            if (tileSize.Height > 0)
            {
                // top                                    top
                dest = new Rectangle(r.X + tileSize.Width, r.Y, r.Width - (2 * tileSize.Width), tileSize.Height);
                src = new Rectangle(tileSize.Width, 0, img.Width - (2 * tileSize.Width), tileSize.Height);
                g.DrawImage(img, dest, src, GraphicsUnit.Pixel);

                // bottom                                 bottom
                dest.Y = r.Bottom - tileSize.Height;
                src.Y = img.Height - tileSize.Height;
                g.DrawImage(img, dest, src, GraphicsUnit.Pixel);
            }

            // vertical
            if (tileSize.Width > 0)
            {
                // left                                   left
                dest = new Rectangle(r.X, r.Y + tileSize.Height, tileSize.Width, r.Height - (2 * tileSize.Height));
                src = new Rectangle(0, tileSize.Height, tileSize.Width, img.Height - (2 * tileSize.Height));
                g.DrawImage(img, dest, src, GraphicsUnit.Pixel);

                // right                                  right
                dest.X = r.Right - tileSize.Width;
                src.X = img.Width - tileSize.Width;
                g.DrawImage(img, dest, src, GraphicsUnit.Pixel);
            }

            // center                                      center
            dest = new Rectangle(r.X + tileSize.Width, r.Y + tileSize.Height, r.Width - (2 * tileSize.Width), r.Height - (2 * tileSize.Height));
            src = new Rectangle(tileSize.Width, tileSize.Height, img.Width - (2 * tileSize.Width), img.Height - (2 * tileSize.Height));
            g.DrawImage(img, dest, src, GraphicsUnit.Pixel);
        }

        internal static void RenderImage(Graphics g, Image img, Rectangle rc, ImageScaling scale, ImageAlignment align)
        {
            float hScale = 1;
            float vScale = 1;
            Size sizeImg;
            Rectangle rcImg;

            switch (scale)
            {
                case ImageScaling.Default:
                case ImageScaling.Hide:
                    break;

                case ImageScaling.Stretch:
                    g.DrawImage(img, rc);
                    break;

                case ImageScaling.TileStretch:
                case ImageScaling.TileStretchHorizontal:
                case ImageScaling.TileStretchVertical:
                    TileStretchImage(g, img, rc, scale);
                    break;

                case ImageScaling.Tile:
                    // The brush is translated to rc's corner so the first tile starts at rc's
                    // top-left rather than at the surface origin; the using block disposes it
                    // after the fill.
                    using (TextureBrush brush = new TextureBrush(img, WrapMode.Tile))
                    {
                        brush.TranslateTransform(rc.X, rc.Y);
                        g.FillRectangle(brush, rc);
                    }
                    break;

                case ImageScaling.Scale:
                case ImageScaling.Clip:
                    if (scale == ImageScaling.Scale)
                    {
                        sizeImg = img.Size;
                        if (sizeImg.Width > 0 && sizeImg.Height > 0)
                        {
                            // A single factor for both axes keeps the aspect ratio and fits the
                            // whole image. For example, a 200x100 image in a 100x100 rc gives
                            // min(0.5, 1) = 0.5 and draws 100x50. A zero-sized image keeps factor
                            // 1.
                            hScale = vScale = Math.Min((float)rc.Width / sizeImg.Width, (float)rc.Height / sizeImg.Height);
                        }
                    }

                    rcImg = rc;
                    // Clip leaves both factors at 1, so the image keeps its natural size. Adding
                    // 0.5 before the int cast rounds to nearest, so 49.6 becomes 50.
                    rcImg.Width = (int)(img.Width * hScale + 0.5f);
                    rcImg.Height = (int)(img.Height * vScale + 0.5f);
                    rcImg = AlignRectangle(rc, rcImg, align);

                    // Only an image that overhangs rc needs clipping; one fully inside is drawn
                    // straight.
                    if (rc.Contains(rcImg) == true)
                    {
                        g.DrawImage(img, rcImg);
                    }
                    else
                    {
                        if (img is Metafile)
                        {
                            img = new Bitmap(img);	// for GDI (GDI is able to clip only bitmaps).
                        }

                        // Reading g.Clip returns a copy of the current clip region. The copy is
                        // put back after drawing and then disposed by the using block.
                        using (Region rgn = g.Clip) // for GDI+ preservation.
                        {
                            g.IntersectClip(rc);
                            g.DrawImage(img, rcImg);
                            // Restore default clipping to avoid shifting image when control with 
                            // automatic scrolling will be scrolled (C1Diag.C1GroupBox, C1Input.C1ComboBox)
                            g.Clip = rgn;
                        }
                    }
                    break;
            }
        }
    }
}
