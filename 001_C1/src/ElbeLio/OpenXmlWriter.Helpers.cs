/*
 * Helpers for the WordprocessingML writer. They turn the document model's enums and numbers into
 * the attribute strings the writer emits, write the border element of a cell, row or table, and
 * add part streams to the zip. WriteBorders is the only member that writes XML. For each side it
 * chooses which border object to use, then formats that object through GetBorderStyleText, ToText
 * and GetColorText, all under the shared _nsMain namespace. The other members are stateless
 * lookups: each takes one value and returns a string, with a fixed fallback for any value it does
 * not list.
 */
using System;

namespace C1.ElbeLio
{

    #region OpenXmlWriter
    internal partial class OpenXmlWriter
    {
        #region Constants
        /// <summary>
        /// Bit flags. Set, Settings and Document are unions of the single bits, so a test such as
        /// (Settings &amp; Math) != 0 is true, while Settings &amp; Vml is zero.
        /// </summary>
        [Flags]
        private enum AtributePart
        {
            Office = 1,
            Drawing = 4,
            Math = 8,
            Vml = 16,
            Word = 32,
            Group = 64,
            Ink = 128,
            ML = 256,
            Shape = 512,
            Canvas = 1024,
            Markup = 2048,
            SchemaLibrary = 4096,
            Relationships = 8192,
            Set = Word | Markup | Relationships,
            Settings = Set | Office | Math | SchemaLibrary,
            Document = Set | Office | Drawing | Math | Vml | Group | Ink | ML | Shape | Canvas
        }
        #endregion

        /// <summary>
        /// Writes element name with top, bottom, left, right, insideH and insideV children, plus
        /// tr2bl and tl2br when cbo carries diagonals. When nil is true, the four outer sides are
        /// always written, with val "nil" where no width is found. Inside and diagonal lines are
        /// written only when a width is found, whatever nil is. A width of 0 falls back to the row
        /// and then the table only when cbo is an RtfCell.
        /// </summary>
        private void WriteBorders(System.Xml.XmlWriter writer, string name, Objects.RtfBorderObject cbo, bool nil)
        {
            // Null unless cbo is an RtfCell; only cells borrow borders from their row and table
            // below.
            Objects.RtfCell cell = cbo as Objects.RtfCell;
            // Skip objects without any border
            if (!nil && cbo.TopBorderWidth <= 0 && cbo.BottomBorderWidth <= 0 && cbo.LeftBorderWidth <= 0 && cbo.RightBorderWidth <= 0
                && cbo.HorizontalGridWidth <= 0 && cbo.VerticalGridWidth <= 0
                && !(cbo is Objects.RtfDiagonalObject && (((Objects.RtfDiagonalObject)cbo).ForwardDiagonalWidth > 0 || ((Objects.RtfDiagonalObject)cbo).BackwardDiagonalWidth > 0)))
            {
                // A non-cell with no widths of its own returns before the container is opened, so
                // not even an empty element is written.
                if (cell == null)
                {
                    return;
                }

                // A cell with no widths of its own still continues when its row or table has an
                // outer width. For example, an all-zero cell in a table whose TopBorderWidth is 1
                // goes on to write its borders.
                if (!nil && cell.Row.TopBorderWidth <= 0 && cell.Row.BottomBorderWidth <= 0 && cell.Row.LeftBorderWidth <= 0 && cell.Row.RightBorderWidth <= 0 && cell.Table.TopBorderWidth <= 0 && cell.Table.BottomBorderWidth <= 0 && cell.Table.LeftBorderWidth <= 0 && cell.Table.RightBorderWidth <= 0)
                {
                    return;
                }
            }

            // Every child below is written inside this element, which is closed by the last
            // WriteEndElement.
            writer.WriteStartElement(name, _nsMain);
            float val;

            // w:top
            Objects.RtfBorderObject border = cbo;
            // A cell with TopBorderWidth exactly 0 takes the row's top border. If the row has
            // none, only the first row (Index 0) takes the table's top border, so inner rows do
            // not repeat the table's outer edge. Otherwise border stays the cell, and the side is
            // written as nil or not at all.
            if (border.TopBorderWidth == 0 && cell != null)
            {
                border = cell.Row.TopBorderWidth > 0 ? (Objects.RtfBorderObject)cell.Row : (cell.Row.Index == 0 ? cell.Table : border);
            }
            if (nil || border.TopBorderWidth > 0)
            {
                writer.WriteStartElement("top", _nsMain);
                // w:sz counts eighths of a point, so a width of 1.5 writes sz "12". The space
                // value is multiplied by the same 8 and formatted by ToText, and opaque black is
                // written as "auto".
                if (border.TopBorderWidth > 0)
                {
                    val = 8 * border.TopBorderWidth;
                    writer.WriteAttributeString("w", "val", _nsMain, GetBorderStyleText(border.TopBorderStyle));
                    writer.WriteAttributeString("w", "sz", _nsMain, val.ToString(System.Globalization.CultureInfo.InvariantCulture));
                    writer.WriteAttributeString("w", "space", _nsMain, ToText(8.0f * border.TopSpace));
                    writer.WriteAttributeString("w", "color", _nsMain, GetColorText(border.TopBorderColor, System.Drawing.Color.FromArgb(255, 0, 0, 0)));
                }
                else
                {
                    // Reached only when nil is true and no positive width was found; this marks
                    // the side as having no border.
                    writer.WriteAttributeString("w", "val", _nsMain, "nil");
                }
                writer.WriteEndElement();
            }

            // w:bottom
            border = cbo;
            if (border.BottomBorderWidth == 0 && cell != null)
            {
                // Mirrors the top rule. After the row's bottom border, only the last row (Index
                // equal to Rows.Count - 1) takes the table's bottom border. In a one-row table,
                // Index 0 is both first and last, so that row can take both table edges.
                border = cell.Row.BottomBorderWidth > 0 ? (Objects.RtfBorderObject)cell.Row : (cell.Row.Index == cell.Table.Rows.Count - 1 ? cell.Table : border);
            }
            if (nil || border.BottomBorderWidth > 0)
            {
                writer.WriteStartElement("bottom", _nsMain);
                if (border.BottomBorderWidth > 0)
                {
                    val = 8 * border.BottomBorderWidth;
                    writer.WriteAttributeString("w", "val", _nsMain, GetBorderStyleText(border.BottomBorderStyle));
                    writer.WriteAttributeString("w", "sz", _nsMain, val.ToString(System.Globalization.CultureInfo.InvariantCulture));
                    writer.WriteAttributeString("w", "space", _nsMain, ToText(8.0f * border.BottomSpace));
                    writer.WriteAttributeString("w", "color", _nsMain, GetColorText(border.BottomBorderColor, System.Drawing.Color.FromArgb(255, 0, 0, 0)));
                }
                else
                {
                    writer.WriteAttributeString("w", "val", _nsMain, "nil");
                }
                writer.WriteEndElement();
            }

            // w:left
            border = cbo;
            // The left side falls back only for the first cell in its row. It takes the row's left
            // border if that has a width, and the table's otherwise, even when the table's width
            // is also 0. In that case nothing, or nil, is written.
            if (border.LeftBorderWidth == 0 && cell != null && cell.Index == 0)
            {
                border = cell.Row.LeftBorderWidth > 0 ? (Objects.RtfBorderObject)cell.Row : cell.Table;
            }
            if (nil || border.LeftBorderWidth > 0)
            {
                writer.WriteStartElement("left", _nsMain);
                if (border.LeftBorderWidth > 0)
                {
                    val = 8 * border.LeftBorderWidth;
                    writer.WriteAttributeString("w", "val", _nsMain, GetBorderStyleText(border.LeftBorderStyle));
                    writer.WriteAttributeString("w", "sz", _nsMain, val.ToString(System.Globalization.CultureInfo.InvariantCulture));
                    writer.WriteAttributeString("w", "space", _nsMain, ToText(8.0f * border.LeftSpace));
                    writer.WriteAttributeString("w", "color", _nsMain, GetColorText(border.LeftBorderColor, System.Drawing.Color.FromArgb(255, 0, 0, 0)));
                }
                else
                {
                    writer.WriteAttributeString("w", "val", _nsMain, "nil");
                }
                writer.WriteEndElement();
            }

            // w:right
            border = cbo;
            // The right side falls back only for the last cell (Index equal to Cells.Count - 1),
            // with the same row-then-table order as the left side.
            if (border.RightBorderWidth == 0 && cell != null && cell.Index == cell.Row.Cells.Count - 1)
            {
                border = cell.Row.RightBorderWidth > 0 ? (Objects.RtfBorderObject)cell.Row : cell.Table;
            }
            if (nil || border.RightBorderWidth > 0)
            {
                writer.WriteStartElement("right", _nsMain);
                if (border.RightBorderWidth > 0)
                {
                    val = 8 * border.RightBorderWidth;
                    writer.WriteAttributeString("w", "val", _nsMain, GetBorderStyleText(border.RightBorderStyle));
                    writer.WriteAttributeString("w", "sz", _nsMain, val.ToString(System.Globalization.CultureInfo.InvariantCulture));
                    writer.WriteAttributeString("w", "space", _nsMain, ToText(8.0f * border.RightSpace));
                    writer.WriteAttributeString("w", "color", _nsMain, GetColorText(border.RightBorderColor, System.Drawing.Color.FromArgb(255, 0, 0, 0)));
                }
                else
                {
                    writer.WriteAttributeString("w", "val", _nsMain, "nil");
                }
                writer.WriteEndElement();
            }

            // w:insideH
            border = cbo.HorizontalGridWidth > 0 ? cbo : (cell == null ? cbo : (cell.Row.HorizontalGridWidth > 0 ? (Objects.RtfBorderObject)cell.Row : cell.Table));
            // The inside horizontal line comes from cbo, then from the cell's row, then from its
            // table. Unlike the outer sides it ignores nil, and its space is always "0".
            if (border.HorizontalGridWidth > 0)
            {
                writer.WriteStartElement("insideH", _nsMain);
                val = 8 * border.HorizontalGridWidth;
                writer.WriteAttributeString("w", "val", _nsMain, GetBorderStyleText(border.HorizontalGridStyle));
                writer.WriteAttributeString("w", "sz", _nsMain, val.ToString(System.Globalization.CultureInfo.InvariantCulture));
                writer.WriteAttributeString("w", "space", _nsMain, "0");
                writer.WriteAttributeString("w", "color", _nsMain, GetColorText(border.HorizontalGridColor, System.Drawing.Color.FromArgb(255, 0, 0, 0)));
                writer.WriteEndElement();
            }

            // w:insideV
            border = cbo.VerticalGridWidth > 0 ? cbo : (cell == null ? cbo : (cell.Row.VerticalGridWidth > 0 ? (Objects.RtfBorderObject)cell.Row : cell.Table));
            // The inside vertical line uses the same cbo, row, table order as insideH.
            if (border.VerticalGridWidth > 0)
            {
                writer.WriteStartElement("insideV", _nsMain);
                val = 8 * border.VerticalGridWidth;
                writer.WriteAttributeString("w", "val", _nsMain, GetBorderStyleText(border.VerticalGridStyle));
                writer.WriteAttributeString("w", "sz", _nsMain, val.ToString(System.Globalization.CultureInfo.InvariantCulture));
                writer.WriteAttributeString("w", "space", _nsMain, "0");
                writer.WriteAttributeString("w", "color", _nsMain, GetColorText(border.VerticalGridColor, System.Drawing.Color.FromArgb(255, 0, 0, 0)));
                writer.WriteEndElement();
            }

            // tr2bl takes the forward diagonal and tl2br the backward one, each with the same cbo,
            // row, table fallback and a space of "0".
            if (cbo is Objects.RtfDiagonalObject)
            {
                var diagonal = (Objects.RtfDiagonalObject)cbo;
                // w:tr2bl
                diagonal = diagonal.ForwardDiagonalWidth > 0 ? diagonal : (cell == null ? diagonal : (cell.Row.ForwardDiagonalWidth > 0 ? (Objects.RtfDiagonalObject)cell.Row : cell.Table));
                if (diagonal.ForwardDiagonalWidth > 0)
                {
                    writer.WriteStartElement("tr2bl", _nsMain);
                    val = 8 * diagonal.ForwardDiagonalWidth;
                    writer.WriteAttributeString("w", "val", _nsMain, GetBorderStyleText(diagonal.ForwardDiagonalStyle));
                    writer.WriteAttributeString("w", "sz", _nsMain, val.ToString(System.Globalization.CultureInfo.InvariantCulture));
                    writer.WriteAttributeString("w", "space", _nsMain, "0");
                    writer.WriteAttributeString("w", "color", _nsMain, GetColorText(diagonal.ForwardDiagonalColor, System.Drawing.Color.FromArgb(255, 0, 0, 0)));
                    writer.WriteEndElement();
                }

                // w:tl2br
                diagonal = (Objects.RtfDiagonalObject)cbo;
                // diagonal is reset to cbo first, because the forward search above may have
                // replaced it with the row or the table.
                diagonal = diagonal.BackwardDiagonalWidth > 0 ? diagonal : (cell == null ? diagonal : (cell.Row.BackwardDiagonalWidth > 0 ? (Objects.RtfDiagonalObject)cell.Row : cell.Table));
                if (diagonal.BackwardDiagonalWidth > 0)
                {
                    writer.WriteStartElement("tl2br", _nsMain);
                    val = 8 * diagonal.BackwardDiagonalWidth;
                    writer.WriteAttributeString("w", "val", _nsMain, GetBorderStyleText(diagonal.BackwardDiagonalStyle));
                    writer.WriteAttributeString("w", "sz", _nsMain, val.ToString(System.Globalization.CultureInfo.InvariantCulture));
                    writer.WriteAttributeString("w", "space", _nsMain, "0");
                    writer.WriteAttributeString("w", "color", _nsMain, GetColorText(diagonal.BackwardDiagonalColor, System.Drawing.Color.FromArgb(255, 0, 0, 0)));
                    writer.WriteEndElement();
                }
            }

            writer.WriteEndElement();
        }

        /// <summary>
        /// Sets the stream's position to position before adding it to the zip's entries under
        /// entryName. The position is 3 unless the caller passes another value.
        /// </summary>
        private static void AddEntry(C1.Zip.C1ZipFile zip, System.IO.Stream zs, string entryName, int position = 3)
        {
            zs.Position = position;
            zip.Entries.Add(zs, entryName);
        }

        /// <summary>
        /// Maps a shape line style to a DrawingML compound line value; any unlisted style gives an
        /// empty string.
        /// </summary>
        private static string GetShapeLineText(Canvas.ShapeLineStyle lineStyle)
        {
            switch (lineStyle)
            {
                case Canvas.ShapeLineStyle.Simple:
                    return "sng";
                case Canvas.ShapeLineStyle.Double:
                    return "dbl";
                case Canvas.ShapeLineStyle.ThickThin:
                    return "thickThin";
                case Canvas.ShapeLineStyle.ThinThick:
                    return "thinThick";
                case Canvas.ShapeLineStyle.Triple:
                    return "tri";
            }
            return "";
        }

        /// <summary>
        /// Gives the preset dash name for a dashed line style. Dash, Dot, DashDot and DashDotDot
        /// map to the sys-prefixed names, while SquareDot maps to "dot"; unlisted styles give an
        /// empty string.
        /// </summary>
        private static string GetShapeDashedLineText(Canvas.ShapeDashedLineStyle lineStyle)
        {
            switch (lineStyle)
            {
                case Canvas.ShapeDashedLineStyle.Solid:
                    return "solid";
                case Canvas.ShapeDashedLineStyle.Dash:
                    return "sysDash";
                case Canvas.ShapeDashedLineStyle.Dot:
                    return "sysDot";
                case Canvas.ShapeDashedLineStyle.DashDot:
                    return "sysDashDot";
                case Canvas.ShapeDashedLineStyle.DashDotDot:
                    return "sysDashDotDot";
                case Canvas.ShapeDashedLineStyle.SquareDot:
                    return "dot";
                case Canvas.ShapeDashedLineStyle.ShortDash:
                    return "dash";
                case Canvas.ShapeDashedLineStyle.LongDash:
                    return "lgDash";
                case Canvas.ShapeDashedLineStyle.ShortDashDot:
                    return "dashDot";
                case Canvas.ShapeDashedLineStyle.LongDashDot:
                    return "lgDashDot";
                case Canvas.ShapeDashedLineStyle.LongDashDotDot:
                    return "lgDashDotDot";
            }
            return "";
        }

        /// <summary>
        /// Takes the same enum as GetShapeDashedLineText but returns a space-separated number
        /// pattern instead of a name. Solid and any unlisted style give an empty string.
        /// </summary>
        private static string GetShapeLineDashed(Canvas.ShapeDashedLineStyle lineStyle)
        {
            switch (lineStyle)
            {
                case Canvas.ShapeDashedLineStyle.Solid:
                    return "";
                case Canvas.ShapeDashedLineStyle.Dash:
                    return "3 1";
                case Canvas.ShapeDashedLineStyle.Dot:
                    return "1 1";
                case Canvas.ShapeDashedLineStyle.DashDot:
                    return "3 1 1 1";
                case Canvas.ShapeDashedLineStyle.DashDotDot:
                    return "3 1 1 1 1 1";
                case Canvas.ShapeDashedLineStyle.SquareDot:
                    return "2 2";
                case Canvas.ShapeDashedLineStyle.ShortDash:
                    return "2 1";
                case Canvas.ShapeDashedLineStyle.LongDash:
                    return "4 1";
                case Canvas.ShapeDashedLineStyle.ShortDashDot:
                    return "2 1 1 1";
                case Canvas.ShapeDashedLineStyle.LongDashDot:
                    return "4 1 1 1";
                case Canvas.ShapeDashedLineStyle.LongDashDotDot:
                    return "4 1 1 1 1 1";
            }
            return "";
        }

        /// <summary>
        /// Formats a number with at most two decimals and no leading zero before the point; zero is
        /// special-cased to "0".
        /// </summary>
        private static string ToText(float value)
        {
            if (value == 0)
                return "0";
            // Traces: 0.5 gives "0.50", then ".50". -0.25 gives "-0.25", then "-.25". 12 gives
            // "12.00", then "12". 1.5 stays "1.50", because only an exact ".00" tail is removed.
            var result = value.ToString("F2", System.Globalization.CultureInfo.InvariantCulture);
            if (result.StartsWith("0."))
                result = result.Substring(1);
            else if (result.StartsWith("-0."))
                result = "-" + result.Substring(2);
            else if (result.EndsWith(".00"))
                result = result.Substring(0, result.Length - 3);
            return result;
        }

        /// <summary>
        /// Appends a pt unit to ToText's result, so 12.5 gives "12.50pt". Zero stays a bare "0"
        /// with no unit.
        /// </summary>
        private static string PointToText(float value)
        {
            if (value == 0)
                return "0";
            return string.Format("{0}pt", ToText(value));
        }

        /// <summary>
        /// There are twenty twips per point, so 10.5 gives 210. Math.Round rounds an exact half to
        /// the even neighbour before the cast to int.
        /// </summary>
        private static string PointToTwips(float value)
        {
            var twips = System.Math.Round(value * 20);
            return ((int)twips).ToString();
        }

        /// <summary>
        /// Maps a list type to a numbering format name. All four zero-padded Arabic variants share
        /// "decimalZero", and None and any unlisted type give "none".
        /// </summary>
        private static string GetListTypeText(RtfListType listType)
        {
            switch (listType)
            {
                case RtfListType.ArabicNumeral:
                    return "decimal";
                case RtfListType.Bullet:
                    return "bullet";
                case RtfListType.LowerLetter:
                    return "lowerLetter";
                case RtfListType.UpperLetter:
                    return "upperLetter";
                case RtfListType.LowerRomanNumeral:
                    return "lowerRoman";
                case RtfListType.UpperRomanNumeral:
                    return "upperRoman";
                case RtfListType.EnclosedCircle:
                    return "decimalEnclosedCircle";
                case RtfListType.FullWidthBullet:
                    return "aiueoFullWidth";
                case RtfListType.OrdinalNumber:
                    return "ordinal";
                case RtfListType.OrdinalTextNumber:
                    return "ordinalText";
                case RtfListType.CardinalTextNumber:
                    return "cardinalText";
                case RtfListType.ZeroArabicNumeral:
                case RtfListType.Zero2ArabicNumeral:
                case RtfListType.Zero3ArabicNumeral:
                case RtfListType.Zero4ArabicNumeral:
                    return "decimalZero";
                case RtfListType.None:
                    return "none";
            }
            return "none";
        }

        /// <summary>
        /// Justify is written as "both". Undefined and any unlisted value give "none".
        /// </summary>
        private static string GetAlignmentText(RtfHorizontalAlignment alignment)
        {
            switch (alignment)
            {
                case RtfHorizontalAlignment.Undefined:
                    return "none";
                case RtfHorizontalAlignment.Left:
                    return "left";
                case RtfHorizontalAlignment.Right:
                    return "right";
                case RtfHorizontalAlignment.Center:
                    return "center";
                case RtfHorizontalAlignment.Justify:
                    return "both";
            }
            return "none";
        }

        /// <summary>
        /// Any unlisted style gives "none", the same as RtfUnderlineStyle.None. The heavy dot-dash
        /// variants map to names that begin with "dash".
        /// </summary>
        private static string GetUnderlineText(RtfUnderlineStyle underline)
        {
            switch (underline)
            {
                case RtfUnderlineStyle.None:
                    return "none";
                case RtfUnderlineStyle.Single:
                    return "single";
                case RtfUnderlineStyle.ByWord:
                    return "words";
                case RtfUnderlineStyle.Double:
                    return "double";
                case RtfUnderlineStyle.Dotted:
                    return "dotted";
                case RtfUnderlineStyle.Hidden:
                    return "hidden";
                case RtfUnderlineStyle.Thick:
                    return "thick";
                case RtfUnderlineStyle.Dash:
                    return "dash";
                case RtfUnderlineStyle.DashedHeavy:
                    return "dashedHeavy";
                case RtfUnderlineStyle.DashLong:
                    return "dashLong";
                case RtfUnderlineStyle.DashLongHeavy:
                    return "dashLongHeavy";
                case RtfUnderlineStyle.Dot:
                    return "dot";
                case RtfUnderlineStyle.DotDash:
                    return "dotDash";
                case RtfUnderlineStyle.DotDashHeavy:
                    return "dashDotHeavy";
                case RtfUnderlineStyle.DotDotDash:
                    return "dotDotDash";
                case RtfUnderlineStyle.DotDotDashHeavy:
                    return "dashDotDotHeavy";
                case RtfUnderlineStyle.Wave:
                    return "wave";
                case RtfUnderlineStyle.WavyDouble:
                    return "wavyDouble";
                case RtfUnderlineStyle.WavyHeavy:
                    return "wavyHeavy";
            }
            return "none";
        }

        /// <summary>
        /// Undefined is written as "single", so a border that has a width but no style still draws
        /// a plain line. Any unlisted value gives "none".
        /// </summary>
        private static string GetBorderStyleText(RtfBorderStyle borderStyle)
        {
            switch (borderStyle)
            {
                case RtfBorderStyle.Undefined:
                case RtfBorderStyle.Single:
                    return "single";
                case RtfBorderStyle.DoubleThick:
                    return "doubleThick";
                case RtfBorderStyle.Shadowed:
                    return "shadowed";
                case RtfBorderStyle.Dotted:
                    return "dotted";
                case RtfBorderStyle.Dashed:
                    return "dashed";
                case RtfBorderStyle.DashSmall:
                    return "dashSmallGap";
                case RtfBorderStyle.Hairline:
                    return "hairline";
                case RtfBorderStyle.Triple:
                    return "triple";
                case RtfBorderStyle.Double:
                    return "double";
                case RtfBorderStyle.DotDash:
                    return "dotDash";
                case RtfBorderStyle.DotDotDash:
                    return "dotDotDash";
                case RtfBorderStyle.ThickThin:
                    return "thickThinSmallGap";
                case RtfBorderStyle.ThinThick:
                    return "thinThickSmallGap";
                case RtfBorderStyle.ThinThickThin:
                    return "thinThickThinSmallGap";
                case RtfBorderStyle.ThickThinMedium:
                    return "thickThinMediumGap";
                case RtfBorderStyle.ThinThickMedium:
                    return "thinThickMediumGap";
                case RtfBorderStyle.ThinThickThinMedium:
                    return "thinThickThinMediumGap";
                case RtfBorderStyle.ThickThinLarge:
                    return "thickThinLargeGap";
                case RtfBorderStyle.ThinThickLarge:
                    return "thinThickLargeGap";
                case RtfBorderStyle.ThinThickThinLarge:
                    return "thinThickThinLargeGap";
                case RtfBorderStyle.Wavy:
                    return "wave";
                case RtfBorderStyle.DoubleWavy:
                    return "doubleWave";
                case RtfBorderStyle.DashDotStroked:
                    return "dashDotStroked";
                case RtfBorderStyle.Emboss:
                    return "threeDEmboss";
                case RtfBorderStyle.Engrave:
                    return "threeDEngrave";
            }
            return "none";
        }

        /// <summary>
        /// Half-percent steps keep only the whole part in the name: Percent12_5 gives "pct12" and
        /// Percent2_5 gives "pct2". Forward diagonals map to the reverseDiag names and backward
        /// ones to the diag names. Automatic and any unlisted value give "clear".
        /// </summary>
        private static string GetPatternText(RtfPatternType pattern)
        {
            switch (pattern)
            {
                case RtfPatternType.Automatic:
                    return "clear";
                case RtfPatternType.Solid:
                    return "solid";
                case RtfPatternType.DarkHorizontal:
                    return "horzStripe";
                case RtfPatternType.DarkVertical:
                    return "vertStripe";
                case RtfPatternType.DarkForwardDiagonal:
                    return "reverseDiagStripe";
                case RtfPatternType.DarkBackwardDiagonal:
                    return "diagStripe";
                case RtfPatternType.DarkCross:
                    return "horzCross";
                case RtfPatternType.DarkDiagonalCross:
                    return "diagCross";
                case RtfPatternType.Horizontal:
                    return "thinHorzStripe";
                case RtfPatternType.Vertical:
                    return "thinVertStripe";
                case RtfPatternType.ForwardDiagonal:
                    return "thinReverseDiagStripe";
                case RtfPatternType.BackwardDiagonal:
                    return "thinDiagStripe";
                case RtfPatternType.Cross:
                    return "thinHorzCross";
                case RtfPatternType.DiagonalCross:
                    return "thinDiagCross";
                case RtfPatternType.Percent10:
                    return "pct10";
                case RtfPatternType.Percent12_5:
                    return "pct12";
                case RtfPatternType.Percent15:
                    return "pct15";
                case RtfPatternType.Percent17_5:
                    return "pct17";
                case RtfPatternType.Percent2_5:
                    return "pct2";
                case RtfPatternType.Percent20:
                    return "pct20";
                case RtfPatternType.Percent22_5:
                    return "pct22";
                case RtfPatternType.Percent25:
                    return "pct25";
                case RtfPatternType.Percent27_5:
                    return "pct27";
                case RtfPatternType.Percent30:
                    return "pct30";
                case RtfPatternType.Percent32_5:
                    return "pct32";
                case RtfPatternType.Percent35:
                    return "pct35";
                case RtfPatternType.Percent37_5:
                    return "pct37";
                case RtfPatternType.Percent40:
                    return "pct40";
                case RtfPatternType.Percent42_5:
                    return "pct42";
                case RtfPatternType.Percent45:
                    return "pct45";
                case RtfPatternType.Percent47_5:
                    return "pct47";
                case RtfPatternType.Percent5:
                    return "pct5";
                case RtfPatternType.Percent50:
                    return "pct50";
                case RtfPatternType.Percent52_5:
                    return "pct52";
                case RtfPatternType.Percent55:
                    return "pct55";
                case RtfPatternType.Percent57_5:
                    return "pct57";
                case RtfPatternType.Percent60:
                    return "pct60";
                case RtfPatternType.Percent62_5:
                    return "pct62";
                case RtfPatternType.Percent65:
                    return "pct65";
                case RtfPatternType.Percent67_5:
                    return "pct67";
                case RtfPatternType.Percent7_5:
                    return "pct7";
                case RtfPatternType.Percent70:
                    return "pct70";
                case RtfPatternType.Percent72_5:
                    return "pct72";
                case RtfPatternType.Percent75:
                    return "pct75";
                case RtfPatternType.Percent77_5:
                    return "pct77";
                case RtfPatternType.Percent80:
                    return "pct80";
                case RtfPatternType.Percent82_5:
                    return "pct82";
                case RtfPatternType.Percent85:
                    return "pct85";
                case RtfPatternType.Percent87_5:
                    return "pct87";
                case RtfPatternType.Percent90:
                    return "pct90";
                case RtfPatternType.Percent92_5:
                    return "pct92";
                case RtfPatternType.Percent95:
                    return "pct95";
                case RtfPatternType.Percent97_5:
                    return "pct97";
            }
            return "clear";
        }

        /// <summary>
        /// Around is written as "square", and any value other than the three listed gives
        /// "default".
        /// </summary>
        private static string GetWrapText(Canvas.ShapeWrapType wrapType)
        {
            switch (wrapType)
            {
                case Canvas.ShapeWrapType.Around:
                    return "square";
                case Canvas.ShapeWrapType.Through:
                    return "through";
                case Canvas.ShapeWrapType.Tight:
                    return "tight";
            }
            return "default";
        }

        /// <summary>
        /// Background, and any value without its own case, falls through to the lowercased enum
        /// name; Background gives "background".
        /// </summary>
        private static string GetFillTypeText(Canvas.FillType fillType)
        {
            switch (fillType)
            {
                case Canvas.FillType.Picture:
                    return "frame";
                case Canvas.FillType.ShadeScale:
                    return "gradient";
                case Canvas.FillType.Solid:
                    return "solid";
                case Canvas.FillType.Background:
                default:
                    return fillType.ToString().ToLower();
            }
        }

        /// <summary>
        /// Compares the four channels instead of using Color equality, which in System.Drawing also
        /// compares names. A named color such as Color.Black therefore still matches an ARGB black
        /// passed as clrAuto and gives "auto".
        /// </summary>
        private static string GetColorText(System.Drawing.Color clr, System.Drawing.Color clrAuto)
        {
            if (clr.A == clrAuto.A && clr.B == clrAuto.B && clr.G == clrAuto.G && clr.R == clrAuto.R)
            {
                return "auto";
            }
            else
                return ElbeLioDocument.GetColorText(clr);
        }

        /// <summary>
        /// Uses the default invariant format with no fixed decimals, and drops only the leading
        /// zero of a positive value below 1. 0.75 gives ".75", 2.5 stays "2.5", and -0.5 stays
        /// "-0.5".
        /// </summary>
        private static string GetFloatText(float value)
        {
            var result = value.ToString(System.Globalization.CultureInfo.InvariantCulture);
            if (result.StartsWith("0."))
            {
                return result.Substring(1);
            }
            return result;
        }

        /// <summary>
        /// For a target under media or ending in .xml, returns the letters of its last path segment
        /// up to the first digit or dot. "media/image12.png" gives "image" and "theme/theme1.xml"
        /// gives "theme". Every other target is treated as "hyperlink".
        /// </summary>
        private static string GetRelationType(string relation)
        {
            if (relation.StartsWith("media") || relation.EndsWith(".xml"))
            {
                System.Text.StringBuilder parser = new System.Text.StringBuilder();
                // Each slash or backslash clears what was collected, so only the last segment
                // counts. Collection stops at that segment's first digit or dot.
                foreach (var ch in relation)
                {
                    if (ch == '/' || ch == '\\')
                    {
                        parser.Remove(0, parser.Length);
                    }
                    else
                    {
                        if (char.IsDigit(ch) || ch == '.')
                        {
                            break;
                        }
                        parser.Append(ch);
                    }
                }
                return parser.ToString();
            }
            return "hyperlink";
        }

        /// <summary>
        /// Converts to UTC first; DateTime treats an Unspecified kind as local time for this. The
        /// "u" pattern's space between date and time is then replaced by 'T', giving the
        /// yyyy-MM-ddTHH:mm:ssZ form.
        /// </summary>
        private static string GetUniversalTime(DateTime dt)
        {
            var sb = new System.Text.StringBuilder(dt.ToUniversalTime().ToString("u"));
            sb.Replace(' ', 'T');
            return sb.ToString();
        }

        /// <summary>
        /// The format is first reduced by RtfPicture.GetBaseImageFormat, then matched against the
        /// known formats. Anything unmatched is named "png".
        /// </summary>
        private static string GetImageExt(System.Drawing.Imaging.ImageFormat format)
        {
            format = Objects.RtfPicture.GetBaseImageFormat(format);
            if (format == System.Drawing.Imaging.ImageFormat.Emf)
                return "emf";
            if (format == System.Drawing.Imaging.ImageFormat.Wmf)
                return "wmf";
            if (format == System.Drawing.Imaging.ImageFormat.Tiff)
                return "tif";
            if (format == System.Drawing.Imaging.ImageFormat.Icon)
                return "ico";
            if (format == System.Drawing.Imaging.ImageFormat.Jpeg)
                return "jpeg";
            if (format == System.Drawing.Imaging.ImageFormat.Png)
                return "png";
            if (format == System.Drawing.Imaging.ImageFormat.Gif)
                return "gif";
            if (format == System.Drawing.Imaging.ImageFormat.Bmp)
                return "bmp";
            return "png";
        }
    }
    #endregion
}
