/*
 * Holds the split container's fixed defaults and limits in one place: localized tooltip texts, the
 * panel ratio range, pixel sizes for collapsing areas, lines, headers and splitters, and three
 * maxima that are scaled to the screen DPI when the type is first used.
 */
namespace C1.Win.SplitContainer
{
    static class ScConst
    {
		readonly static internal string CloseButton_DefaultToolTip = Localization.Strings.CloseButtonToolTip;
		readonly static internal string Collapsed_DefaultToolTip = Localization.Strings.Expand;
		readonly static internal string Expanded_DefaultToolTip = Localization.Strings.Minimize;

		internal const double Panel_DefaultRatio = 50;
        internal const double Panel_MinRatio = 0;
        internal const double Panel_MaxRatio = 100;

        internal const double Splitter_DefaultAlpha = 0.5;

        internal const int CollapsingAreaLargeWidth = 11;
        internal const int CollapsingAreaSmallWidth = 7;
        internal const int Container_DefaultBorderWidth = 0;
        internal const int FixedLine_DefaultWidth = 1;
        internal const int Panel_DefaultBorderWidth = 0;
        internal const int Panel_DefaultMinSize = 40;
        internal const int Panel_DefaultHeight = 100;
        internal const int Panel_DefaultWidth = 200;
        internal const int Header_DefaultHeight = 21;
        internal const int Header_DefaultOffset = 6;
        internal const int Splitter_DefaultWidth = 4;

        internal const int MaxFixedLineWidth    = 50;
        internal const int MaxHeaderLineWidth   = 20;

        /// <summary>
        /// These three are static readonly rather than const because ScUtil.Scale runs at type
        /// init. At a ScaleFactor of 1.25 they become 25, 125 and 62 (50*1.25=62.5, plus 0.499 is
        /// 62.999, truncated to 62).
        /// </summary>
        internal readonly static int MaxBorderWidth     = ScUtil.Scale(MaxHeaderLineWidth);
        internal readonly static int MaxHeaderHeight    = ScUtil.Scale(Panel_DefaultHeight);
        internal readonly static int MaxSplitterWidth   = ScUtil.Scale(MaxFixedLineWidth);
    }
}
