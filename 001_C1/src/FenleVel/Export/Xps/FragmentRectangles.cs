/*
 * Computes a render fragment's pixel rectangles at a given XPS resolution by asking the fragment
 * for its draw rectangles, then keeps them as public fields. Helper members test which rectangles
 * have area and whether the fragment sticks out of a given rectangle or must be split as a
 * picture.
 */
using System;
using System.Drawing;

namespace C1.FenleVel.Export.Xps
{
    internal class FragmentRectangles
    {
        public Rectangle Spacing;
        public Rectangle Borders;
        public Rectangle Padding;
        public Rectangle Clip;
        public Rectangle InnerDraw;
        public Rectangle Background;

        public OffsetsI BordersThickness;

        public Rectangle BackgroundClip;

        /// <summary>
        /// Converts the fragment's page bounds from render units to pixels at xpsDpi on both axes,
        /// then delegates to the other constructor.
        /// </summary>
        public FragmentRectangles(RenderFragment rf, float xpsDpi)
            : this(rf, xpsDpi, rf.Document.FromRU(rf.BoundsOnPage, xpsDpi, xpsDpi, false)) { }
        public FragmentRectangles(RenderFragment rf, float xpsDpi, Rectangle bounds)
        {
            DrawParams prm = new DrawParams();
            prm.BoundsPx = bounds;

            rf.GetDrawRects(xpsDpi, xpsDpi, ref prm);

            Spacing = prm.SpacingPx;
            Borders = prm.BordersPx;
            Padding = prm.PaddingPx;
            Clip = prm.InnerPx;
            InnerDraw = prm.DrawInnerPx;
            Background = prm.BackgroundPx;
            BordersThickness = prm.BordersOffsetsPx;

            // BackgroundClip starts out identical to Background, but it is its own public field
            // and can be changed without touching Background.
            BackgroundClip = prm.BackgroundPx;
        }

        public bool ClippedBy(Rectangle rc)
        {
            // True when any of the border, inner-draw or background rectangles is not fully inside
            // rc.
            return !rc.Contains(Borders) || !rc.Contains(InnerDraw) || !rc.Contains(Background);
        }

        public bool SplitAsPicture
        {
            get
            {
                return !Clip.Equals(InnerDraw);
            }
        }

        public bool HasBackground
        {
            get
            {
                return Background.Height > 0 && Background.Width > 0;
            }
        }
        public bool HasInnerDraw
        {
            get
            {
                return InnerDraw.Height > 0 && InnerDraw.Width > 0;
            }
        }
        public bool HasBorders
        {
            get
            {
                return Borders.Height > 0 && Borders.Width > 0;
            }
        }
    }
}
