/*
 * Measures, draws and splits rich-text render fragments by running C1RichText over the character
 * range each fragment owns, given by FirstCharIndex and Length. Measuring and splitting use the
 * document's creation graphics and resolved unit. A vertical split takes two calls in order:
 * FindVertSplitPosContent measures how many characters fit and stores the count in the split
 * parameters, then SplitVertContent hands that range to the new fragment and moves the old one
 * past it.
 */
namespace C1.FenleVel
{
    using C1.Util.Win;
    using System;
    using System.Collections.Generic;
    using System.Drawing;

    internal static class RichTextUtils
    {
        /// <summary>
        /// Measures at the given width with unbounded height (-1), starting at the fragment's first
        /// character. It adds each pass's height to the total and continues after the characters
        /// that fitted, stopping when all the rest fits or nothing fits. Returns 0 when the object
        /// has no RTF.
        /// </summary>
        public static double GetContentAutoHeight(RenderFragment rf, double width)
        {
            IRichRenderTextFragment fragment = (IRichRenderTextFragment) rf;
            IRichRenderTextObject renderObject = (IRichRenderTextObject) rf.RenderObject;
            double height = 0.0;
            if (renderObject.HasRtf)
            {
                using (C1RichText text = fragment.CreateC1RichText())
                {
                    int firstCharIndex = fragment.FirstCharIndex;
                    while (true)
                    {
                        C1RichText.MeasureInfo info = text.Measure(rf.Document.CreationGraphics, new RectangleD(0.0, 0.0, width, -1.0), rf.Document.ResolvedUnit, firstCharIndex, -1);
                        height += info.BoundsRect.Height;
                        // Stopping when nothing fits keeps the loop from repeating the same start
                        // index forever.
                        if (info.AllCharsFitted || (info.FittedCharsCount <= 0))
                        {
                            return height;
                        }
                        firstCharIndex += info.FittedCharsCount;
                    }
                }
            }
            return 0.0;
        }

        public static void Draw(RenderFragment rf, GraphicsUtils.GdiDc dc, Rectangle clipRect, Rectangle drawRect)
        {
            IRichRenderTextFragment fragment = (IRichRenderTextFragment) rf;
            _ = (IRichRenderTextObject) rf.RenderObject;
            // Clipping is set only when the clip rect is non-empty and does not already contain
            // the whole draw rect.
            if (!clipRect.IsEmpty && !clipRect.Contains(drawRect))
            {
                dc.SetClipRegion(clipRect);
            }
            // Converts the draw rect from dc's DPI to the document's creation DPI; with
            // CreationDpi 96 and DpiX 192, an X of 200 becomes 100.
            Rectangle drawRectangle = new Rectangle(Utils.Round((((float) drawRect.X) * rf.Document.CreationDpi) / dc.DpiX), Utils.Round((((float) drawRect.Y) * rf.Document.CreationDpi) / dc.DpiY), Utils.Round((((float) drawRect.Width) * rf.Document.CreationDpi) / dc.DpiX), Utils.Round((((float) drawRect.Height) * rf.Document.CreationDpi) / dc.DpiY));
            // The creation graphics' HDC is held only while drawing and is released in finally,
            // even if drawing throws.
            IntPtr hdc = rf.Document.CreationGraphics.GetHdc();
            try
            {
                drawRectangle.Height++;
                using (C1RichText text = fragment.CreateC1RichText())
                {
                    text.Draw(dc.Dc, hdc, drawRectangle, UnitTypeEnum.Pixel, fragment.FirstCharIndex, fragment.Length);
                }
            }
            finally
            {
                rf.Document.CreationGraphics.ReleaseHdc(hdc);
            }
        }

        /// <summary>
        /// Measures the fragment's range in a box with the content width and the proposed split
        /// height. Returns false when no character fits, meaning no split at that position.
        /// Otherwise it records whether all characters fit and how many did, for SplitVertContent.
        /// When not all fit, it moves the split position up to the measured height of the fitted
        /// text.
        /// </summary>
        public static bool FindVertSplitPosContent(RenderFragment rf, SplitParams p)
        {
            IRichRenderTextFragment fragment = (IRichRenderTextFragment) rf;
            _ = (IRichRenderTextObject) rf.RenderObject;
            C1RichText.MeasureInfo info;
            using (C1RichText text = fragment.CreateC1RichText())
            {
                info = text.Measure(rf.Document.CreationGraphics, new RectangleD(0.0, 0.0, p.NonSplitDimensionContentSize, p.ContentRealSplitPos), rf.Document.ResolvedUnit, fragment.FirstCharIndex, fragment.Length);
            }
            if (info.FittedCharsCount <= 0)
            {
                return false;
            }
            ITextSplitParams textParams = (ITextSplitParams) p;
            textParams.AllCharsFitted = info.AllCharsFitted;
            textParams.FittedCharCount = info.FittedCharsCount;
            if (!textParams.AllCharsFitted)
            {
                p.ContentRealSplitPos = info.BoundsRect.Height;
            }
            return true;
        }

        /// <summary>
        /// Each pass measures what fits from the current character at unbounded height, then
        /// measures only those characters again to get their height. Running sums of these heights
        /// are added as candidate split positions. The loop stops when the rest fits or nothing
        /// fits, so the end of the text is never added.
        /// </summary>
        public static void GetVertSplits(RenderFragment rf, List<double> splits)
        {
            IRichRenderTextFragment fragment = (IRichRenderTextFragment) rf;
            _ = (IRichRenderTextObject) rf.RenderObject;
            using (C1RichText text = fragment.CreateC1RichText())
            {
                int firstCharIndex = fragment.FirstCharIndex;
                double splitPos = 0.0;
                while (true)
                {
                    C1RichText.MeasureInfo info = text.Measure(rf.Document.CreationGraphics, new RectangleD(0.0, 0.0, rf.RenderObject.ResolvedInfo.ChildWidth, -1.0), rf.Document.ResolvedUnit, firstCharIndex, -1);
                    if (info.AllCharsFitted || (info.FittedCharsCount <= 0))
                    {
                        return;
                    }
                    info = text.Measure(rf.Document.CreationGraphics, new RectangleD(0.0, 0.0, rf.RenderObject.ResolvedInfo.ChildWidth, -1.0), rf.Document.ResolvedUnit, firstCharIndex, info.FittedCharsCount);
                    splitPos += info.BoundsRect.Height;
                    firstCharIndex += info.FittedCharsCount;
                    splits.Add(splitPos);
                }
            }
        }

        /// <summary>
        /// The new fragment gets the same character range, because a horizontal split does not
        /// divide the text.
        /// </summary>
        public static void SplitHorzContent(RenderFragment thisFragment, RenderFragment newFragment, SplitParams p)
        {
            IRichRenderTextFragment fragment = (IRichRenderTextFragment) thisFragment;
            IRichRenderTextFragment newTextFragment = (IRichRenderTextFragment) newFragment;
            fragment.BaseSplitHorzContent(newFragment, p);
            newTextFragment.FirstCharIndex = fragment.FirstCharIndex;
            newTextFragment.Length = fragment.Length;
        }

        public static void SplitVertContent(RenderFragment thisFragment, RenderFragment newFragment, SplitParams p)
        {
            IRichRenderTextFragment fragment = (IRichRenderTextFragment) thisFragment;
            IRichRenderTextFragment newTextFragment = (IRichRenderTextFragment) newFragment;
            // A fragment with no characters falls back to the base vertical split.
            if (fragment.Length == 0)
            {
                fragment.BaseSplitVertContent(newFragment, p);
            }
            else
            {
                // The first FittedCharCount characters move to newFragment, and this fragment
                // keeps the rest: Length becomes 0 when all characters had fit and -1 otherwise.
                ITextSplitParams textParams = (ITextSplitParams) p;
                newTextFragment.FirstCharIndex = fragment.FirstCharIndex;
                newTextFragment.Length = textParams.FittedCharCount;
                fragment.FirstCharIndex = fragment.FirstCharIndex + textParams.FittedCharCount;
                if (textParams.AllCharsFitted)
                {
                    fragment.Length = 0;
                }
                else
                {
                    fragment.Length = -1;
                }
            }
        }
    }
}
