/*
 * Sizes and draws images for render fragments. The auto-size methods take the image's natural size
 * in the document's unit at its creation DPI, rescale one side from the other only when the style
 * keeps the aspect ratio and stretches along the given side, then add the fragment's DrawInner
 * offsets. The Draw overloads convert EMF+ metafiles to plain EMF on request, clip only when the
 * drawing would spill out of the clip rectangle, and dispose any converted copy.
 */
using System;
using System.Linq;
using System.Drawing;
using System.Drawing.Imaging;
using C1.FenleVel;

namespace C1.FenleVel
{
    static class ImageUtils
    {
        #region ** Image Size

        /// <summary>
        /// A null image yields 0. With keep-aspect and vertical stretch, a 2 by 1 image at height 3
        /// becomes 6 wide, then DrawInner.Left minus DrawInner.Right is added.
        /// </summary>
        public static double GetContentAutoWidth(RenderFragment rf, Image image, double height)
        {
            if (image == null)
                return 0;
            SizeF imgSize = GraphicsUtils.GetImageSize(image, rf.Document.ResolvedUnit, rf.Document.CreationDpi, rf.Document.CreationDpi);
            // The width is scaled only when both flags are set, keeping the aspect ratio for the
            // given height.
            if ((bool)rf.RenderObject.Style.GetPropValue(Style.c_propImageAlignKeepAspectRatio, rf))
            {
                if ((bool)rf.RenderObject.Style.GetPropValue(Style.c_propImageAlignStretchVert, rf))
                    imgSize.Width *= (float)(height / imgSize.Height);
            }
            return imgSize.Width + rf.DrawInner.Left - rf.DrawInner.Right;
        }

        /// <summary>
        /// Mirrors GetContentAutoWidth: height is scaled by width over image width only with
        /// keep-aspect and horizontal stretch.
        /// </summary>
        public static double GetContentAutoHeight(RenderFragment rf, Image image, double width)
        {
            if (image == null)
                return 0;
            SizeF imgSize = GraphicsUtils.GetImageSize(image, rf.Document.ResolvedUnit, rf.Document.CreationDpi, rf.Document.CreationDpi);
            if ((bool)rf.RenderObject.Style.GetPropValue(Style.c_propImageAlignKeepAspectRatio, rf))
            {
                if ((bool)rf.RenderObject.Style.GetPropValue(Style.c_propImageAlignStretchHorz, rf))
                    imgSize.Height *= (float)(width / imgSize.Width);
            }
            return imgSize.Height + rf.DrawInner.Top - rf.DrawInner.Bottom;
        }

        /// <summary>
        /// Unlike the single-side methods, it ignores the alignment style and returns the natural
        /// size plus the DrawInner offsets.
        /// </summary>
        public static void GetContentAutoSize(RenderFragment rf, Image image, ref double width, ref double height)
        {
            if (image == null)
            {
                width = 0;
                height = 0;
                return;
            }
            SizeF imgSize = GraphicsUtils.GetImageSize(image, rf.Document.ResolvedUnit, rf.Document.CreationDpi, rf.Document.CreationDpi);
            width = imgSize.Width;
            height = imgSize.Height;
            
            width += rf.DrawInner.Left - rf.DrawInner.Right;
            height += rf.DrawInner.Top - rf.DrawInner.Bottom;
        }
        #endregion

        public static void Draw(Image image, ImageAlign align, Graphics graphics, Rectangle clipRect, Rectangle drawRect, bool convertToEmf, bool clip, bool useClassicDrawMethod)
        {
            if (image == null)
                return;

            Image img = image;

            // Only EMF+ dual and EMF+ only metafiles are converted; other images and metafile
            // types are drawn as given.
            if (convertToEmf)
            {
                Metafile mf = image as Metafile;
                if (mf != null)
                {
                    MetafileType mfType = mf.GetMetafileHeader().Type;
                    if (mfType == MetafileType.EmfPlusDual || mfType == MetafileType.EmfPlusOnly)
                        img = GraphicsUtils.ConvertToEmf(mf, graphics);
                }                
            }

            try
            {
                // A clip is set only when clipping is requested, a clip rectangle is given and the
                // draw rectangle reaches outside it.
                using (GraphicsUtils.ClipRec cr = new GraphicsUtils.ClipRec(graphics, clipRect, clip && !clipRect.IsEmpty && !clipRect.Contains(drawRect)))
                    GraphicsUtils.DrawImage(graphics, img, drawRect, clipRect, align, null, useClassicDrawMethod);
            }
            finally
            {
                // Disposes only the converted copy, never the caller's image, even when drawing
                // throws.
                if (img != image)
                    img.Dispose();
            }
        }

        public static void Draw(RenderFragment rf, Image image, Graphics graphics, Rectangle clipRect, Rectangle drawRect, bool convertToEmf, bool useClassicDrawMethod)
        {
            ImageAlign align = rf.RenderObject.Style.GetImageAlign(rf);
            // The clip flag from the render object is passed on, and the called overload clips
            // only when it is set.
            Draw(image, align, graphics, clipRect, drawRect, convertToEmf, rf.RenderObject.Clip, useClassicDrawMethod);
        }
    }
}
