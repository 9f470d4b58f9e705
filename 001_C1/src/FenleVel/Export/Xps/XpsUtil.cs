/*
 * Helpers that format values for XPS markup: legal names, invariant-culture numbers, ARGB color
 * strings and dash arrays. Also holds a small object that pairs a style with the script context it
 * is evaluated in.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;
using C1.FenleVel.Scripting;

namespace C1.FenleVel.Export.Xps
{
    internal class XpsStyleCookie
    {
        public Style Style;
        public IScriptContext Context;

        public XpsStyleCookie(Style style, IScriptContext context)
        {
            Style = style;
            Context = context;
        }
    }

    internal static class XpsUtil
    {
        public const int XpsDefaultDpi = 96;

        /// <summary>
        /// Matches, in order of the alternatives, a surrogate pair, a first character that is not a
        /// letter or underscore, or any later character outside letters, underscore, combining
        /// marks and decimal digits.
        /// </summary>
        private static Regex s_rxName = new Regex(
                @"([\uD800-\uDBFF][\uDC00-\uDFFF])|" +
                @"(^[^_\p{Lu}\p{Ll}\p{Lo}\p{Lt}\p{Nl}])|" +
                @"([^_\p{Lu}\p{Ll}\p{Lo}\p{Lt}\p{Nl}\p{Mn}\p{Mc}\p{Nd}])",
                RegexOptions.Singleline | RegexOptions.Compiled
            );

        /// <summary>
        /// Replaces each matched character with "__", its code point in decimal, and "_", and
        /// returns null or empty input as "_". For example, "1a b" becomes "__49_a__32_b".
        /// </summary>
        public static string MakeNormalizedName(string name)
        {
            if (string.IsNullOrEmpty(name))
                return "_";
            MatchCollection mc = s_rxName.Matches(name);
            if (mc.Count == 0)
                return name;
            StringBuilder sb = new StringBuilder();
            // i is where the unchanged text resumes and n is the length of that run, not an index,
            // because it is used as the Substring length.
            int i = 0, n = mc[0].Index;
            for (int j = 0; j < mc.Count; ++j)
            {
                Match m = mc[j];
                sb.Append(name.Substring(i, n));
                sb.AppendFormat("__{0}_", char.ConvertToUtf32(m.Value, 0));
                i = m.Index + m.Length;
                if (j < mc.Count - 1)
                    n = mc[j + 1].Index - i;
            }
            sb.Append(name.Substring(i));
            return sb.ToString();
        }

        public static string NumberToString(double n)
        {
            // Uses fixed-point format with the invariant culture's two decimals, so 12.3456
            // becomes "12.35" whatever the current culture.
            return n.ToString("F", CultureInfo.InvariantCulture);
        }

        public static string ColorToXpsColor(Color color)
        {
            if (color.IsEmpty)
                throw new System.Exception("tbd");
            // Formats the ARGB value as eight hex digits with alpha first, so opaque red becomes
            // "#FFFF0000". An empty color throws instead.
            return "#" + color.ToArgb().ToString("X8");
        }

        public static string GetDashArray(LineDef ld)
        {
            // A custom pattern is written as space-separated invariant numbers with a trailing
            // space, so [3, 1] becomes "3 1 ".
            if (ld.DashStyle == DashStyle.Custom && ld.DashPattern != null)
            {
                StringBuilder dashArray = new StringBuilder();
                foreach (float dash in ld.DashPattern)
                    dashArray.AppendFormat(CultureInfo.InvariantCulture, "{0} ", dash);
                return dashArray.ToString();
            }
            return s_dashes[ld.DashStyle];
        }
        
        /// <summary>
        /// Covers all six DashStyle values. Solid, and Custom without a pattern, map to null.
        /// </summary>
        private static readonly Dictionary<DashStyle, string> s_dashes = new Dictionary<DashStyle, string>()
        {
            { DashStyle.Solid, null },
            { DashStyle.Dash, "10 10" },
            { DashStyle.Dot, "1 1" },
            { DashStyle.DashDot, "10 5 1 5" },
            { DashStyle.DashDotDot, "10 5 1 5 1 5" },
            { DashStyle.Custom, null }
        };
    }
}
