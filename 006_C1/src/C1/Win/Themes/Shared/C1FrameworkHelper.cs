/*
 * Copies theme settings from a C1ThemeProxy into a C1.Framework Style. ApplyStyle appends fixed
 * key names to a base path, reads each value through the proxy, and falls back to a default when a
 * key is missing. The background is read as a theme brush and mapped onto the style's colour and
 * gradient fields. ApplyHotStyle repeats this for the style's Hot sub-style. GetThickness,
 * GetCorners and GetBorderEdges read one value per side or corner from child keys of a path.
 */
using System;
using System.ComponentModel;
using System.Text;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using C1.Framework;
using C1.Win.Themes.Shared.Utils;

namespace C1.Win.Themes.Shared
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    internal static class C1FrameworkHelper
    {
        #region Style defininition

        /// <summary>
        /// Adds a trailing backslash so that key names become children of the path. For example,
        /// "Label" becomes "Label\" and the font key becomes "Label\Font".
        /// </summary>
        internal static void ApplyStyle(C1ThemeProxy tp, Style style, string path)
        {
            if (!path.EndsWith("\\"))
            {
                path = path + "\\";
            }
            String sPath = path + "Font";
            // The font is only replaced when the key exists, so a missing key keeps the current
            // font. Most other properties are reset to their defaults even when their keys are
            // missing.
            if (tp.HasValue(sPath))
            {
                style.Font = tp.GetFont(sPath);
            }
            style.WordWrap = tp.GetBool(path + "WordWrap", true);
            style.Trimming = tp.GetEnum(path + "Trimming", StringTrimming.None);
            style.ForeColor = tp.GetColor(path + "ForeColor", Color.Transparent);
            // With a null default, a missing or undecodable background gives a null brush. None of
            // the branches below then match, and the style ends up solid and transparent.
            ThemeBrushBase brush = ThemeBrushHelper.CreateThemeBrush(tp, path + "Background", null);
            // Resets every colour and gradient field first, so values from an earlier brush cannot
            // survive. Each branch below sets only the fields its brush kind has.
            style.BackColor = Color.Transparent;
            style.BackColor2 = Color.Transparent;

            style.GradientMode = C1.Framework.GradientMode.Solid;
            style.GradientInterpolationColors = null;
            style.GradientBlend = null;
            style.GradientCenter = new Point(50, 50);
            style.GammaCorrection = true;
            if (brush is ThemeSolidBrush)
            {
                style.BackColor = ((ThemeSolidBrush)brush).Color;
            }
            else if (brush is ThemeTwoColorLinearBrush)
            {
                ThemeTwoColorLinearBrush b = (ThemeTwoColorLinearBrush)brush;
                // Converts the brush angle with AngleToGradientMode and casts the result to the
                // framework's GradientMode.
                style.GradientMode = (C1.Framework.GradientMode)Utils.Utils.AngleToGradientMode(b.Angle);
                style.GammaCorrection = b.GammaCorrection;
                style.BackColor = b.StartColor;
                style.BackColor2 = b.EndColor;
                style.GradientBlend = b.Blend;
            }
            else if (brush is ThemeTwoColorRadialBrush)
            {
                ThemeTwoColorRadialBrush b = (ThemeTwoColorRadialBrush)brush;
                style.GradientCenter = b.Center;
                style.GradientMode = C1.Framework.GradientMode.FromCenter;
                style.BackColor = b.CenterColor;
                style.BackColor2 = b.SurroundColor;
                style.GradientBlend = b.Blend;
            }
            else if (brush is ThemeMultiColorLinearBrush)
            {
                ThemeMultiColorLinearBrush b = (ThemeMultiColorLinearBrush)brush;
                style.GradientMode = (C1.Framework.GradientMode)Utils.Utils.AngleToGradientMode(b.Angle);
                style.GammaCorrection = b.GammaCorrection;
                // Multi-colour brushes leave BackColor and BackColor2 transparent. Their colours
                // come only from InterpolationColors.
                style.GradientInterpolationColors = b.InterpolationColors;
            }
            else if (brush is ThemeMultiColorRadialBrush)
            {
                ThemeMultiColorRadialBrush b = (ThemeMultiColorRadialBrush)brush;
                style.GradientCenter = b.Center;
                style.GradientMode = C1.Framework.GradientMode.FromCenter;
                style.GradientInterpolationColors = b.InterpolationColors;
            }

            // Themes older than NewBackgroundsFormatVersion store the back-image keys under the
            // Background subtree. Newer themes store them directly under the path.
            if (tp.FormatVersion < ThemeVersions.NewBackgroundsFormatVersion)
            {
                style.BackImage = tp.GetImage(path + "Background\\BackImage", null);
                style.BackImageAlignment = tp.GetEnum(path + "Background\\BackImageAlignment", default(C1.Framework.ImageAlignment));
                style.BackImageScaling = tp.GetEnum(path + "Background\\BackImageScaling", C1.Framework.ImageScaling.Tile);
            }
            else
            {
                style.BackImage = tp.GetImage(path + "BackImage", null);
                style.BackImageAlignment = tp.GetEnum(path + "BackImageAlignment", default(C1.Framework.ImageAlignment));
                style.BackImageScaling = tp.GetEnum(path + "BackImageScaling", C1.Framework.ImageScaling.Tile);
            }

            // Each sub-path ends with a backslash because the helpers append side names such as
            // "Left" directly.
            style.Padding = GetThickness(tp, path + "Padding\\");
            style.Margins = GetThickness(tp, path + "Margins\\");
            style.Corners = GetCorners(tp, path + "Corners\\");
            style.Border = GetThickness(tp, path + "Border\\Thickness\\");
            style.BorderColor = tp.GetColor(path + "Border\\Color", Color.Black);
            // Changes style.BorderEdges in place. Sides without a key keep their current colours.
            GetBorderEdges(tp, path + "Border\\BorderEdges\\", style.BorderEdges);
            style.HorizontalAlignment = tp.GetEnum(path + "HorizontalAlignment", C1.Framework.Alignment.Near);
            style.VerticalAlignment = tp.GetEnum(path + "VerticalAlignment", C1.Framework.Alignment.Near);
            style.ImageAlignment = tp.GetEnum(path + "ImageAlignment", default(C1.Framework.ImageAlignment));
            style.ImageScaling = tp.GetEnum(path + "ImageScaling", C1.Framework.ImageScaling.None);
            style.Shadow = tp.GetBool(path + "Shadow", false);

            // Format is assigned only when the key exists and the value is non-empty. Otherwise
            // the style keeps its current format.
            if (tp.HasValue(path + "Format"))
            {
                String format = tp.GetString(path + "Format", String.Empty);
                if (!String.IsNullOrEmpty(format))
                {
                    style.Format = format;
                }
            }
        }

        /// <summary>
        /// When the subtree has any values, the existing Hot style is reused, or a clone of the
        /// base style is created, and then filled from this path. An empty subtree removes the Hot
        /// style.
        /// </summary>
        internal static void ApplyHotStyle(C1ThemeProxy tp, Style style, string path)
        {
            if (!tp.IsTreeEmpty(path))
            {
                if (style.Hot == null)
                    style.Hot = style.Clone();
                ApplyStyle(tp, style.Hot, path);
            }
            else
                style.Hot = null;
        }


        /// <summary>
        /// Missing sides count as 0. If all four are 0, Thickness.Empty is returned. For example,
        /// only Left=2 gives new Thickness(2, 0, 0, 0).
        /// </summary>
        internal static C1.Framework.Thickness GetThickness(C1ThemeProxy tp, string path)
        {
            int el = 0;
            int et = 0;
            int er = 0;
            int eb = 0;
            if (tp.HasValue(path + "Left"))
            {
                el = tp.GetInt(path + "Left");
            }
            if (tp.HasValue(path + "Top"))
            {
                et = tp.GetInt(path + "Top");
            }
            if (tp.HasValue(path + "Right"))
            {
                er = tp.GetInt(path + "Right");
            }
            if (tp.HasValue(path + "Bottom"))
            {
                eb = tp.GetInt(path + "Bottom");
            }
            if (el == 0 && er == 0 && et == 0 && eb == 0)
            {
                return Thickness.Empty;
            }
            return new Thickness(el, et, er, eb);
        }

        /// <summary>
        /// Writes into the passed instance rather than returning a new one, and assigns only the
        /// sides that have a key.
        /// </summary>
        internal static void GetBorderEdges(C1ThemeProxy tp, string path, C1.Framework.BorderEdges edges)
        {
            if (tp.HasValue(path + "Left"))
            {
                edges.Left = tp.GetColor(path + "Left", Color.Empty);
            }
            if (tp.HasValue(path + "Top"))
            {
                edges.Top = tp.GetColor(path + "Top", Color.Empty);
            }
            if (tp.HasValue(path + "Right"))
            {
                edges.Right = tp.GetColor(path + "Right", Color.Empty);
            }
            if (tp.HasValue(path + "Bottom"))
            {
                edges.Bottom = tp.GetColor(path + "Bottom", Color.Empty);
            }
        }

        /// <summary>
        /// Missing corners count as 0, and all zeros return Corners.Empty. The constructor takes
        /// the corners in the order lt, rt, lb, rb. For example, LeftTop=4 and RightBottom=2 give
        /// new Corners(4, 0, 0, 2).
        /// </summary>
        internal static C1.Framework.Corners GetCorners(C1ThemeProxy tp, string path)
        {
            int lt = 0;
            int rt = 0;
            int rb = 0;
            int lb = 0;
            if (tp.HasValue(path + "LeftTop"))
            {
                lt = tp.GetInt(path + "LeftTop");
            }
            if (tp.HasValue(path + "RightTop"))
            {
                rt = tp.GetInt(path + "RightTop");
            }
            if (tp.HasValue(path + "RightBottom"))
            {
                rb = tp.GetInt(path + "RightBottom");
            }
            if (tp.HasValue(path + "LeftBottom"))
            {
                lb = tp.GetInt(path + "LeftBottom");
            }
            if (lt == 0 && rt == 0 && rb == 0 && lb == 0)
            {
                return C1.Framework.Corners.Empty;
            }

            return new Corners(lt, rt, lb, rb);
        }

        #endregion
    }
}
