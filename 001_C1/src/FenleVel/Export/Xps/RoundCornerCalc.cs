/*
 * Decides which corners of a fragment's rectangle get rounded, from four edge flags and the
 * horizontal and vertical border split modes. A static constructor fills three 16-entry lookup
 * tables, one per split case, indexed by the 4-bit value packed from the edge flags. GetFlags
 * picks the table from the modes and reads the entry.
 */
namespace C1.FenleVel.Export.Xps
{
    internal static class RoundCornerCalc
    {
        /// <summary>
        /// Horz entries depend only on top and bottom: Top, Bottom, or All when both are set, with
        /// left and right ignored. Vert mirrors this for left and right.
        /// </summary>
        private static RectangleCornerFlags[] s_roundBordersHorz = new RectangleCornerFlags[16];
        private static RectangleCornerFlags[] s_roundBordersVert = new RectangleCornerFlags[16];
        /// <summary>
        /// None entries give a corner only where both edges meeting at it are set. For example, top
        /// plus left gives TopLeft, while top plus bottom alone gives None.
        /// </summary>
        private static RectangleCornerFlags[] s_roundBordersNone = new RectangleCornerFlags[16];

        /// <summary>
        /// Each of the 16 edge combinations is assigned once per table, so every index s_index can
        /// produce has an explicit value.
        /// </summary>
        static RoundCornerCalc()
        {
            s_roundBordersHorz[s_index(false, false, false, false)] = RectangleCornerFlags.None;
            s_roundBordersVert[s_index(false, false, false, false)] = RectangleCornerFlags.None;
            s_roundBordersNone[s_index(false, false, false, false)] = RectangleCornerFlags.None;

            s_roundBordersHorz[s_index(false, false, false, true)] = RectangleCornerFlags.None;
            s_roundBordersVert[s_index(false, false, false, true)] = RectangleCornerFlags.Left;
            s_roundBordersNone[s_index(false, false, false, true)] = RectangleCornerFlags.None;

            s_roundBordersHorz[s_index(false, false, true, false)] = RectangleCornerFlags.Bottom;
            s_roundBordersVert[s_index(false, false, true, false)] = RectangleCornerFlags.None;
            s_roundBordersNone[s_index(false, false, true, false)] = RectangleCornerFlags.None;

            s_roundBordersHorz[s_index(false, false, true, true)] = RectangleCornerFlags.Bottom;
            s_roundBordersVert[s_index(false, false, true, true)] = RectangleCornerFlags.Left;
            // Index 3 (bottom and left): Horz gives Bottom, Vert gives Left, and None gives only
            // the shared BottomLeft corner.
            s_roundBordersNone[s_index(false, false, true, true)] = RectangleCornerFlags.BottomLeft;

            s_roundBordersHorz[s_index(false, true, false, false)] = RectangleCornerFlags.None;
            s_roundBordersVert[s_index(false, true, false, false)] = RectangleCornerFlags.Right;
            s_roundBordersNone[s_index(false, true, false, false)] = RectangleCornerFlags.None;

            s_roundBordersHorz[s_index(false, true, false, true)] = RectangleCornerFlags.None;
            s_roundBordersVert[s_index(false, true, false, true)] = RectangleCornerFlags.All;
            s_roundBordersNone[s_index(false, true, false, true)] = RectangleCornerFlags.None;

            s_roundBordersHorz[s_index(false, true, true, false)] = RectangleCornerFlags.Bottom;
            s_roundBordersVert[s_index(false, true, true, false)] = RectangleCornerFlags.Right;
            s_roundBordersNone[s_index(false, true, true, false)] = RectangleCornerFlags.BottomRight;

            s_roundBordersHorz[s_index(false, true, true, true)] = RectangleCornerFlags.Bottom;
            s_roundBordersVert[s_index(false, true, true, true)] = RectangleCornerFlags.All;
            // With three edges set, None rounds the side whose two corners both touch set edges,
            // so right, bottom and left give Bottom.
            s_roundBordersNone[s_index(false, true, true, true)] = RectangleCornerFlags.Bottom;

            s_roundBordersHorz[s_index(true, false, false, false)] = RectangleCornerFlags.Top;
            s_roundBordersVert[s_index(true, false, false, false)] = RectangleCornerFlags.None;
            s_roundBordersNone[s_index(true, false, false, false)] = RectangleCornerFlags.None;

            s_roundBordersHorz[s_index(true, false, false, true)] = RectangleCornerFlags.Top;
            s_roundBordersVert[s_index(true, false, false, true)] = RectangleCornerFlags.Left;
            s_roundBordersNone[s_index(true, false, false, true)] = RectangleCornerFlags.TopLeft;

            s_roundBordersHorz[s_index(true, false, true, false)] = RectangleCornerFlags.All;
            s_roundBordersVert[s_index(true, false, true, false)] = RectangleCornerFlags.None;
            s_roundBordersNone[s_index(true, false, true, false)] = RectangleCornerFlags.None;

            s_roundBordersHorz[s_index(true, false, true, true)] = RectangleCornerFlags.All;
            s_roundBordersVert[s_index(true, false, true, true)] = RectangleCornerFlags.Left;
            s_roundBordersNone[s_index(true, false, true, true)] = RectangleCornerFlags.Left;

            s_roundBordersHorz[s_index(true, true, false, false)] = RectangleCornerFlags.Top;
            s_roundBordersVert[s_index(true, true, false, false)] = RectangleCornerFlags.Right;
            s_roundBordersNone[s_index(true, true, false, false)] = RectangleCornerFlags.TopRight;

            s_roundBordersHorz[s_index(true, true, false, true)] = RectangleCornerFlags.Top;
            s_roundBordersVert[s_index(true, true, false, true)] = RectangleCornerFlags.All;
            s_roundBordersNone[s_index(true, true, false, true)] = RectangleCornerFlags.Top;

            s_roundBordersHorz[s_index(true, true, true, false)] = RectangleCornerFlags.All;
            s_roundBordersVert[s_index(true, true, true, false)] = RectangleCornerFlags.Right;
            s_roundBordersNone[s_index(true, true, true, false)] = RectangleCornerFlags.Right;

            s_roundBordersHorz[s_index(true, true, true, true)] = RectangleCornerFlags.All;
            s_roundBordersVert[s_index(true, true, true, true)] = RectangleCornerFlags.All;
            // All four edges set give All in every table.
            s_roundBordersNone[s_index(true, true, true, true)] = RectangleCornerFlags.All;
            
        }

        public static RectangleCornerFlags GetFlags(bool topEdge, bool rightEdge, bool bottomEdge, bool leftEdge, BordersSplitMode bordersSplitHorzMode, BordersSplitMode bordersSplitVertMode)
        {
            // With both modes Round, the answer is All whatever the edges are. Otherwise the edge
            // flags are packed into an index and one table is read.
            if (bordersSplitHorzMode == BordersSplitMode.Round
                && bordersSplitVertMode == BordersSplitMode.Round)
            {
                return RectangleCornerFlags.All;
            }

            int ind = s_index(topEdge, rightEdge, bottomEdge, leftEdge);

            // Horizontal Round is tested before vertical, but at this point only one of them can
            // be Round, since the both-Round case has already returned.
            if (bordersSplitHorzMode == BordersSplitMode.Round)
            {
                return s_roundBordersHorz[ind];
            }

            if (bordersSplitVertMode == BordersSplitMode.Round)
            {
                return s_roundBordersVert[ind];
            }

            // Neither mode is Round, so only corners lying between two set edges are rounded.
            return s_roundBordersNone[ind];
        }

        private static int s_index(bool top, bool right, bool bottom, bool left)
        {
            // Packs the flags as bits top=8, right=4, bottom=2, left=1. For example, top and left
            // set give 8|1 = 9; the result is always in 0..15, matching the 16-entry tables.
            return (top ? 1 : 0) << 3 | (right ? 1 : 0) << 2 | (bottom ? 1 : 0) << 1 | (left ? 1 : 0);
        }
    }
}
