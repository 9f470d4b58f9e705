/*
 * Lays out and paints styled text with inline objects through GDI. It handles word wrap, tab stops
 * with alignment and fill characters, first-line and hanging indents, justification,
 * super/subscript and arbitrary rotation. InternalMeasure runs first while holding a measurement
 * device context: it prepares the items, builds a width for every character, breaks and measures
 * lines in integer pixels at the document creation DPI, and gives each line a centre. Drawing and
 * the fragment and character queries then go through CalcLine, which re-measures one line for the
 * target DC, fits its widths back to the measured width and places ranges with RotateLineRect.
 * Values returned to callers are converted back to document units.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Text;
using C1.FenleVel;
using C1.Util;
using C1.Util.Win;
using C1.FenleVel.FontProcessing;

namespace C1.FenleVel.Util
{
	#region C1Text

	internal partial class C1Text : C1TextBase<int>
	{
		#region Common functions

		/// <summary>
		/// Divisor applied in GetInfo to the item's point size for subscript and superscript items,
		/// so em-based widths are taken against the smaller size; a 12 pt item is treated as 12 /
		/// 1.5 = 8 pt.
		/// </summary>
		internal const float c_SuperSubScriptKoef = 1.5f;
		/// <summary>
		/// Per-family height factors. CalculateFontParams adds Round(height × factor) to the
		/// measured heights of fonts whose family is listed. For example, a 20 px Courier New
		/// height becomes 20 + Round(3.1) = 23.
		/// </summary>
		private static Dictionary<string, double> s_HeightKoef = new Dictionary<string, double>();
		static C1Text()
		{
			s_HeightKoef.Add("Courier New", 0.155);
		}

		/// <summary>
		/// Rescales a layout value measured at DocumentCreationDpi to a DC of another resolution,
		/// rounding the result. For example, 100 px at a creation DPI of 96 drawn on a 600 dpi DC
		/// gives Round(100 × 600 / 96) = 625.
		/// </summary>
		private int ToRealDc(int value, float realDcDpi)
		{
			return Utils.Round(value * realDcDpi / DocumentCreationDpi);
		}

		/// <summary>
		/// Converts a length from the document's resolved unit into integer pixels at the creation
		/// DPI. The ConvertToDocument overloads perform the reverse step for every value handed
		/// back to callers, so the layout arithmetic itself stays in ints.
		/// </summary>
		private int ConvertFromDocument(double value)
		{
			return Utils.Round(Utils.ConvertUnits(value, m_DocumentResolvedUnit, UnitTypeEnum.Pixel, m_DocumentCreationDpi, m_DocumentCreationDpi));
		}

		private double ConvertToDocument(int value)
		{
			return Utils.ConvertUnits(value, UnitTypeEnum.Pixel, m_DocumentResolvedUnit, m_DocumentCreationDpi, m_DocumentCreationDpi);
		}

		/// <summary>
		/// Converts a pixel width into hundredths of an em. Pixels become inches at the creation
		/// DPI, are multiplied by 72 to give points, then by 100, and are divided by the point
		/// size. At 96 dpi, 16 px with a 12 pt font gives 12 pt and therefore 100.
		/// </summary>
		private double ConvertToEm100(int v, float fontSizeInPoints)
		{
			return Utils.ConvertUnits(v, UnitTypeEnum.Pixel, UnitTypeEnum.Inch, DocumentCreationDpi, 0) * 72 * 100 / fontSizeInPoints;
		}

		private PointD ConvertToDocument(Point value)
		{
			return Utils.ConvertUnits((PointD)value, UnitTypeEnum.Pixel, m_DocumentResolvedUnit, m_DocumentCreationDpi, m_DocumentCreationDpi, m_DocumentCreationDpi, m_DocumentCreationDpi);
		}

		/// <summary>
		/// Applies the rotation matrix built from m_Cos and m_Sin in a y-up frame and rounds each
		/// coordinate; callers flip Y afterwards. With m_Cos 0 and m_Sin 1, the point (10,0)
		/// becomes (0,10).
		/// </summary>
		private Point RotatePoint(Point point)
		{
			Point ret = Point.Empty;
			ret.X = Utils.Round(point.X * m_Cos - point.Y * m_Sin);
			ret.Y = Utils.Round(point.X * m_Sin + point.Y * m_Cos);
			return ret;
		}

        /// <summary>
        /// Splits m_TextAsString into Lines using the width map. Each line accumulates character
        /// widths, honouring tab stops and their alignment, until a CR or LF ends it or the width
        /// passes m_TextAlignSize. It then adjusts the end with FindLineBreak and
        /// FindEndOfLineBreak and adds a Line. Lines.Count is passed for the indent because it is
        /// the index the line being built will get.
        /// </summary>
        private void BuildLinesWrap(int[] charMap)
		{
			int charsFit;
			int lineFrom = 0;
			while (lineFrom < charMap.Length)
			{
				int pos = lineFrom;
				TabAlignmentEnum tabAlign = TabAlignmentEnum.Left;
				// Before the first tab, the text behaves like a left tab at the indent, so
				// lineWidth is the indent plus the text width.
				int tabPrevPos = GetLineTextIndent(Lines.Count);
				int tabPos = tabPrevPos;
				int lineWidth = tabPrevPos;
				int textWidth = 0;
				int lineTextLen = 1;

				while ((lineFrom < charMap.Length) && (m_TextAsString[lineFrom] != '\r') && (m_TextAsString[lineFrom] != '\n'))
				{
					//Tabulation
					if (m_TextAsString[lineFrom] == '\t')
					{
						int tabIndex;
						// Scans the stops in list order and takes the first one whose position
						// exceeds the current lineWidth. If no stop qualifies, the tab falls
						// through and is measured like an ordinary character.
						for (tabIndex = 0; (tabIndex < m_TabPositions.Count) && (GetTabPosition(tabIndex) <= lineWidth); tabIndex++)
						{
						}
						if (tabIndex < m_TabPositions.Count)
						{
							// A stop beyond the wrap width ends the line. The tab is consumed and
							// the scan stops, which leaves the rest of the text to the break
							// handling below.
							if (GetTabPosition(tabIndex) > m_TextAlignSize)
							{
								lineFrom++;
								break;
							}
							// Opens a new tab segment. Text after the tab is placed relative to
							// tabPos according to the stop's alignment, and textWidth restarts
							// from zero.
							tabPrevPos = lineWidth;
							tabPos = GetTabPosition(tabIndex);
							tabAlign = m_TabPositions[tabIndex].Alignment;
							lineWidth = tabPos;
							textWidth = 0;
							lineFrom++;
							continue;
						}
					}

					//Get charCount & Character
					byte ch;
					// GetCharInfo reports in lineTextLen how many chars make up the next
					// character, and all of their widths are added together. Such a group is
					// therefore measured and advanced as one unit.
					GetCharInfo(m_TextAsString, lineFrom, out lineTextLen, out ch);
					for (int i = 0; i < lineTextLen; i++)
						textWidth += charMap[lineFrom + i];

					// Worked example with a Center stop at 100, the previous segment ending at 40
					// and text 30 wide: 100 − 15 ≥ 40, so lineWidth is 115. With text 150 wide,
					// 100 − 75 < 40, so the text flows from 40 to 190. A Right stop at 100 keeps
					// lineWidth at 100 while the text is at most 60 wide.
					switch (tabAlign)
					{
						case TabAlignmentEnum.Center:
							if ((tabPos - textWidth / 2) >= tabPrevPos)
								lineWidth = tabPos + textWidth / 2;
							else
								lineWidth = tabPrevPos + textWidth;
							break;
						case TabAlignmentEnum.Right:
							if ((tabPos - textWidth) >= tabPrevPos)
								lineWidth = tabPos;
							else
								lineWidth = tabPrevPos + textWidth;
							break;
						default:
							lineWidth = tabPos + textWidth;
							break;
					}
					// The loop stops before advancing, so lineFrom is left on the first character
					// that did not fit.
					if (lineWidth > m_TextAlignSize)
						break;
					lineFrom += lineTextLen;
				}
				// crLF is taken before any break adjustment, so it records whether the line ended
				// at a hard line break rather than by wrapping. GetLineTextIndent and the
				// justification rules in CalcLine read it.
				bool crLF = (lineFrom < charMap.Length) && ((m_TextAsString[lineFrom] == '\r') || (m_TextAsString[lineFrom] == '\n'));
				if ((lineFrom < charMap.Length) &&
					(m_TextAsString[lineFrom] != '\r') && (m_TextAsString[lineFrom] != '\n'))
				{
					// If not even the first character fits, it is taken anyway, so every line
					// holds at least one character and the outer loop always advances. Otherwise
					// FindLineBreak adjusts lineFrom, starting from the overflow point.
					if (lineFrom == pos)
						lineFrom += lineTextLen;
					else
						FindLineBreak(pos, ref lineFrom);
				}

				// charsFit marks the end of the line's text without line-end characters.
				// FindEndOfLineBreak then moves lineFrom further, and the new lineFrom gives both
				// the full line length and the start of the next line.
				charsFit = lineFrom;
				FindEndOfLineBreak(m_TextAsString, ref lineFrom);

				// Trailing spaces are counted back toward pos to get the length without spaces;
				// for example, "ab  " gives 2.
				int lineLengthNoCrLf = charsFit;
				for (; (lineLengthNoCrLf > pos) && (m_TextAsString[lineLengthNoCrLf - 1] == ' ');
					lineLengthNoCrLf--)
				{
				}
				// The arguments follow CreateLine's order: start, length without CR/LF, full
				// length, length without trailing spaces, and the hard-break flag.
				Lines.Add(new Line(pos, charsFit - pos, lineFrom - pos, lineLengthNoCrLf - pos, crLF));
			}
		}

		/// <summary>
		/// A line's advance along the lines axis is its rotated height times m_LineSpacing; for
		/// example, 20 × 1.5 = 30. The last line of the text uses its plain RotatedHeight instead.
		/// </summary>
		private int GetLineSpacingRotatedHeight(Line line)
        {
			return Utils.Round(line.RotatedHeight * m_LineSpacing);
		}


		private int GetLineTextIndent(int lineIndex)
		{
			//paragraph's first line indent
			if ((lineIndex == 0 && IsNewParagraph || lineIndex > 0 &&
				m_Lines[lineIndex - 1].CrLf))
			{
				if (this._textIndent >= 0)
					return this._textIndent;
				return 0;
			}
			if (this._textIndent >= 0)
				return 0;
			return Math.Abs(this._textIndent);
		}

		/// <summary>
		/// The stop position is converted from document units to layout pixels on every call.
		/// </summary>
		private int GetTabPosition(int tabIndex)
		{
			return ConvertFromDocument(m_TabPositions[tabIndex].Position);
		}

		/// <summary>
		/// The length comes from GetLineTextLength, and the line's own From is used as the start in
		/// the full text.
		/// </summary>
		private string GetLineText(Line line)
		{
			return m_TextAsString.Substring(line.From, GetLineTextLength(line));
		}

		/// <summary>
		/// Builds a box in a y-up frame around the line centre, with its top at top and its bottom
		/// at top − height. Each corner is rotated with RotatePoint and then mapped to device
		/// space: X is shifted by the centre, Y is flipped about the centre, and both get the
		/// offsets. With m_Cos 1 and m_Sin 0, centre (200,300), left −50, top 10, width 100 and
		/// height 20, top-left is (150,290) and bottom-right is (250,310).
		/// </summary>
		private void RotateLineRect(
			int lineCenterX, int lineCenterY,
			int rectOffsetX, int rectOffsetY,
			int left, int top, int width, int height,
			out Point topLeft,
			out Point topRight,
			out Point bottomRight,
			out Point bottomLeft)
		{
			topLeft = Point.Empty;
			topRight = Point.Empty;
			bottomRight = Point.Empty;
			bottomLeft = Point.Empty;

			topLeft.X = left;
			topLeft.Y = top;
			bottomRight.X = left + width;
			bottomRight.Y = top - height;
			topRight.X = bottomRight.X;
			topRight.Y = topLeft.Y;
			bottomLeft.X = topLeft.X;
			bottomLeft.Y = bottomRight.Y;

			//rotate
			topLeft = RotatePoint(topLeft);
			topLeft.X += lineCenterX;
			topLeft.Y = lineCenterY - topLeft.Y;
			topLeft.X += rectOffsetX;
			topLeft.Y += rectOffsetY;

			topRight = RotatePoint(topRight);
			topRight.X += lineCenterX;
			topRight.Y = lineCenterY - topRight.Y;
			topRight.X += rectOffsetX;
			topRight.Y += rectOffsetY;

			bottomRight = RotatePoint(bottomRight);
			bottomRight.X += lineCenterX;
			bottomRight.Y = lineCenterY - bottomRight.Y;
			bottomRight.X += rectOffsetX;
			bottomRight.Y += rectOffsetY;

			bottomLeft = RotatePoint(bottomLeft);
			bottomLeft.X += lineCenterX;
			bottomLeft.Y = lineCenterY - bottomLeft.Y;
			bottomLeft.X += rectOffsetX;
			bottomLeft.Y += rectOffsetY;
		}

		/// <summary>
		/// Returns the laid-out width of a span, excluding the indent. As a side effect it rewrites
		/// each tab's slot in charMap with the gap that puts the following text on its stop. A
		/// tab's gap is only known once the text after it is measured, so the slot is written when
		/// the next tab is met or at the end. charMapFirstIndex and textFirstIndex differ when a
		/// line-local map is used with absolute text positions.
		/// </summary>
		private void PerformLineTabsLayout(int lineIndex, int[] charMap, int charMapFirstIndex, int textFirstIndex, int length,
			bool buildLineFilledTabs, out int layoutLineWidth, out List<FilledTab> lineFilledTabs)
		{
			layoutLineWidth = 0;
			lineFilledTabs = null;

			// Without tab stops the width is the plain sum of the character widths, and tab slots
			// keep the widths they were measured with.
			if (m_TabPositions.Count <= 0)
			{
				for (int i = 0; i < length; i++)
					layoutLineWidth += charMap[i + charMapFirstIndex];
				return;
			}

			TabAlignmentEnum tabAlign = TabAlignmentEnum.Left;
			int tabPrevPos = GetLineTextIndent(lineIndex);
			int tabPos = tabPrevPos;
			int lineWidth = tabPrevPos;
			int textWidth = 0;
			int itemTabIndex = -1;
			for (int i = 0; i < length; i++)
			{
				//Tabulation
				if (m_TextAsString[i + textFirstIndex] == '\t')
				{
					int tabIndex;
					for (tabIndex = 0; (tabIndex < m_TabPositions.Count) && (GetTabPosition(tabIndex) <= lineWidth); tabIndex++)
					{
					}
					if (tabIndex < m_TabPositions.Count)
					{
						// Worked example: "ab" at 10 px each, a left stop at 50, then "c" at 10
						// px. The tab starts at 20 and lineWidth reaches 60, so the tab slot gets
						// 60 − 20 − 10 = 30 and "c" lands at 50.
						if (itemTabIndex >= 0)
							charMap[itemTabIndex + charMapFirstIndex] = lineWidth - tabPrevPos - textWidth;

						// i counts from the start of the span, which is the line start when called
						// from BuildLineCharMap. That matches how Draw and GetInfo look the tabs
						// up using From plus an offset.
						if (buildLineFilledTabs)
						{
							if (lineFilledTabs == null)
								lineFilledTabs = new List<FilledTab>();
							lineFilledTabs.Add(new FilledTab(i, m_TabPositions[tabIndex].FillChar));
						}
						
						itemTabIndex = i;
						tabPrevPos = lineWidth;
						tabPos = GetTabPosition(tabIndex);
						tabAlign = m_TabPositions[tabIndex].Alignment;
						lineWidth = tabPos;
						textWidth = 0;
						continue;
					}
				}

				textWidth += charMap[i + charMapFirstIndex];

				switch (tabAlign)
				{
					case TabAlignmentEnum.Center:
						if ((tabPos - textWidth / 2) >= tabPrevPos)
							lineWidth = tabPos + textWidth / 2;
						else
							lineWidth = tabPrevPos + textWidth;
						break;
					case TabAlignmentEnum.Right:
						if ((tabPos - textWidth) >= tabPrevPos)
							lineWidth = tabPos;
						else
							lineWidth = tabPrevPos + textWidth;
						break;
					default:
						lineWidth = tabPos + textWidth;
						break;
				}
			}
			// The last tab segment is closed here, because no later tab will close it.
			layoutLineWidth = lineWidth - GetLineTextIndent(lineIndex);
			if (itemTabIndex >= 0)
				charMap[itemTabIndex + charMapFirstIndex] = lineWidth - tabPrevPos - textWidth;
		}

		/// <summary>
		/// Builds ranges, then for each line computes its width through tab layout (which writes
		/// tab gaps into the shared charMap), its height and ascent as maxima over its ranges,
		/// range tops, and rotated height. It also tracks the widest line, the tallest line, the
		/// right bound and m_SummaryHeight. The last line adds its rotated height and the others
		/// add their spacing, so three lines of 20 at spacing 1.5 sum to 30 + 30 + 20 = 80.
		/// </summary>
		private void MeasureLines(int[] charMap)
		{
			// Ranges must exist before the lines can be measured.
			BuildLinesRanges();

			m_MaxRightBound = 0;

			//Calculate each line
			m_MaxLineWidth = 0;
			m_MaxLineHeight = 0;
			m_SummaryHeight = 0;
            for (int i = 0; i < m_Lines.Count; i++)
			{
				var line = (Line)m_Lines[i];

				//MeasureWidth
				line.Width = 0;
				//Measure Tab widths recursively
				int layoutLineWidth;
            	List<FilledTab> lineFilledTabs;
				PerformLineTabsLayout(i, charMap, line.From, line.From, GetLineTextLength(line),
					false, out layoutLineWidth, out lineFilledTabs);
				line.Width = layoutLineWidth;

				//MeasureHeight
				line.Height = 0;
				line.Ascent = 0;
				// Height and Ascent must be final before MeasureTop runs, because normal and
				// subscript ranges position themselves from line.Ascent and line.Height.
				for (int j = 0; j < line.Count; j++)
				{
					LineRange lineRange;
					lineRange = (LineRange)line[j];
					lineRange.MeasureHeight(line, this);
					if (lineRange.Height > line.Height)
						line.Height = lineRange.Height;
					if (lineRange.Ascent > line.Ascent)
						line.Ascent = lineRange.Ascent;
				}

				//Measure tops of ranges in line
				int minRangeTop = int.MaxValue;
				// These extremes start at the opposite limits so that the first range sets both.
				int maxRangeBottom = int.MinValue;
				foreach (C1TextBase.LineRangeBase range in line)
				{
                    ((LineRange)range).MeasureTop(line, ref minRangeTop, ref maxRangeBottom);
				}

				// Clamping to 0 means only ranges sticking out above the line top, such as a
				// superscript at −LineGap, cause a shift. For example, tops of −4 and 0 move every
				// range down by 4.
				minRangeTop = Math.Min(0, minRangeTop);
				if (minRangeTop < 0) //if scriptPosition==Superscript then move lineRange down to be inside line
				{
					foreach (C1TextBase.LineRangeBase range in line)
					{
                        ((LineRange)range).TopInLine -= minRangeTop;
					}
				}
				// minRangeTop is still the pre-shift value, so the line grows to cover the span.
				// With a bottom of 20 and a top of −4, the height becomes 24. The rotated height
				// below is the height divided by m_Cos, or by m_Sin for vertical direction; for
				// example, 20 / 0.8 = 25.
				maxRangeBottom = Math.Max(line.Height, maxRangeBottom);
				if (line.Height < maxRangeBottom - minRangeTop)
				{
					line.Height = maxRangeBottom - minRangeTop;
				}
				//calculate RotatedSummHeight
				if (m_HorzDirection == 0)
					line.RotatedHeight = Math.Abs(Utils.Round(line.Height / m_Cos));
				else
					line.RotatedHeight = Math.Abs(Utils.Round(line.Height / m_Sin));

				//MaxLineWidth & MaxLineHeight
				if (m_MaxLineWidth < line.Width)
					m_MaxLineWidth = line.Width;
				// These maxima feed the rotate offset and the auto-size results in
				// InternalMeasure.
				if (m_MaxLineHeight < line.Height)
					m_MaxLineHeight = line.Height;

				//MaxRightBound
				int indent = GetLineTextIndent(i);
				// Unlike m_MaxLineWidth, the right bound includes the indent; it becomes the align
				// width when AutoTextSize is set.
				if (m_MaxRightBound < line.Width + indent)
					m_MaxRightBound = line.Width + indent;

				//SummaryHeight
				if (i == Lines.Count - 1)
					m_SummaryHeight += line.RotatedHeight;
				else
					m_SummaryHeight += GetLineSpacingRotatedHeight(line);
			}
		}
		/// <summary>
		/// Selects the item's font on dc and fills charMap from charMapPos with per-character
		/// advances for s. GetTextExtentExPoint returns cumulative extents for chunks of up to 1000
		/// chars, and each width is the difference between neighbouring extents. Tabs get four
		/// average character widths, and CharSpacing is added to every slot. For example, extents
		/// 7, 14, 18 with spacing 1 give 8, 8, 5.
		/// </summary>
		private unsafe void CalcCharsWidths(IntPtr dc, string s, ref int[] charMap, int charMapPos, TextItem textItem, float fontAngle,
			bool forceUnderline, float dcDpiX, float dcDpiY, bool verticalText)
		{
			using (GdiFont font = GetFont(dc, textItem, fontAngle, true, forceUnderline, dcDpiX, dcDpiY,
				verticalText))
			{
				// The previous font is kept and selected back after measuring, so the DC's
				// selection is restored.
				IntPtr hFontOld = Win32.SelectObject(dc, font.Font);
				// This is the placeholder width for a tab; when tab stops exist,
				// PerformLineTabsLayout overwrites it.
				int tabWidth = textItem.GetAverageCharWidth(this, dcDpiX) * 4;
				for (int retPos = 0; retPos < s.Length; )
				{
					int lpnFitLen;
					const int maxFitLen = 1000;
					int fitLen = Math.Min(maxFitLen, s.Length - retPos);
					Size size = Size.Empty;
					int[] tmpCharMap = new int[fitLen];
					int l;
					fixed (int* pCharMap = tmpCharMap)
						Win32.GetTextExtentExPoint(dc, s.Substring(retPos, fitLen), fitLen, int.MaxValue,
							out lpnFitLen, pCharMap, ref size);
					Size size1 = Size.Empty;
					Win32.GetTextExtentPoint32(dc, s.Substring(retPos, fitLen), 1, ref size1);
					// The loop stops at index 1 because a chunk's first char has no neighbour; it
					// takes its full extent below, so each chunk is measured on its own.
					for (int i = fitLen - 1; i > 0; i--)
					{
						if (s[retPos + i] == '\t')
						{
							charMap[charMapPos + retPos + i] = tabWidth + textItem.CharSpacing;
						}
						else
						{
							l = tmpCharMap[i] - tmpCharMap[i - 1];
							charMap[charMapPos + retPos + i] = l + textItem.CharSpacing;
						}
					}
					if (s[retPos] == '\t')
						charMap[charMapPos + retPos] = tabWidth + textItem.CharSpacing;
					else
						charMap[charMapPos + retPos] = tmpCharMap[0] + textItem.CharSpacing;
					retPos += fitLen;
				}
				Win32.SelectObject(dc, hFontOld);
			}
		}

        /// <summary>
        /// Text items are measured on MeasurementDc at the creation DPI with the layout angle.
        /// Object items store their pixel width in their first slot. charMapPos then moves by the
        /// item length so items fill the map in text order; items of length 0 add nothing.
        /// </summary>
        private void BuildItemCharMap(ItemBase item, ref int[] charMap, ref int charMapPos)
		{
			if (item.Length == 0)
				return;
            TextItem textItem = item as TextItem;
			if (textItem != null)
			{
				CalcCharsWidths(MeasurementDc, m_TextAsString.Substring(textItem.From, textItem.Length),
					ref charMap, charMapPos, textItem, (float)NormalAngle, false, DocumentCreationDpi, DocumentCreationDpi,
					VerticalText);
			}
			else
			{
                ObjectItem objectItem = (ObjectItem)item;
				charMap[charMapPos] = objectItem.Width;
			}
			charMapPos += item.Length;
		}

		/// <summary>
		/// Builds one slot per char of m_TextAsString. It must run while MeasurementDc is acquired,
		/// as it is in InternalMeasure.
		/// </summary>
		private int[] BuildCharMap()
		{
			int[] ret = new int[m_TextAsString.Length];
			int charMapPos = 0;
			foreach (ItemBase item in m_Items)
			{
				BuildItemCharMap(item, ref ret, ref charMapPos);
			}
			return ret;
		}

		internal partial struct GdiFont : IDisposable
		{
			private FontHandle _fontHandle;
			private IntPtr _hFont;

			public GdiFont(FontHandle fontHandle)
			{
				_fontHandle = fontHandle;
				_hFont = IntPtr.Zero;
			}

			public GdiFont(IntPtr hFont)
			{
				_fontHandle = null;
				_hFont = hFont;
			}

			/// <summary>
			/// Returns the raw handle when one was given; otherwise the cached FontHandle's Handle.
			/// GetFont produces the raw form when it builds a width-scaled font.
			/// </summary>
			public IntPtr Font
			{
				get
				{
					if (_hFont != IntPtr.Zero)
						return _hFont;
					return _fontHandle.Handle;
				}
			}
		}

		/// <summary>
		/// Re-measures one line at the target DC's DPI into a line-local map, where index 0 is the
		/// line start, and scales object widths with ToRealDc. It then runs tab layout with
		/// fill-tab collection, so lineWidth is in DC pixels. fixedFont stays true only if every
		/// non-empty text range uses a fixed-pitch font.
		/// </summary>
		private int[] BuildLineCharMap(IntPtr dc, int lineIndex, string lineText,
			float dcDpiX, float dcDpiY, out bool fixedFont, out int lineWidth, out List<FilledTab> lineFilledTabs)
		{
			Line line = (Line)m_Lines[lineIndex];
			fixedFont = true;
			int[] charMap = new int[GetLineTextLength(line)];
			int charMapPos = 0;
			for (int j = 0; j < line.Count; j++)
			{
				LineRange range = (LineRange)line[j];
				if (range.Length != 0)
				{
                    if (range is LineTextRange)
					{
                        LineTextRange lineTextRange = (LineTextRange)range;
						CalcCharsWidths(dc, lineText.Substring(range.From, range.Length),
							ref charMap,
							charMapPos, lineTextRange.Item, (float)NormalAngle, false, dcDpiX, dcDpiY, VerticalText);
						fixedFont = fixedFont && ((TextItem)range.Item).IsFixedFont;
					}
					else if (range is LineObjectRange)
					{
                        LineObjectRange lineObjectRange = (LineObjectRange)range;
						charMap[charMapPos] = ToRealDc(lineObjectRange.Width, dcDpiX);
					}
					charMapPos += range.Length;
				}
			}

			PerformLineTabsLayout(lineIndex, charMap, 0, line.From, charMap.Length,
                true, out lineWidth, out lineFilledTabs);
			return charMap;
		}

		/// <summary>
		/// Shared per-line preparation for drawing and queries. It builds the DC width map, scales
		/// the line size and centre from layout pixels to the DC, stretches or shrinks the map to
		/// the target width, and finds where the first range starts relative to the line centre.
		/// </summary>
		private void CalcLine(IntPtr dc, int lineIndex,float dcDpiX, float dcDpiY,
			out string lineText, out int[] charMap, out int lineWidth,
			out Size lineSizeScaled, out Point lineCenterScaled, out int textAlignSizeScaled,
			out int rangeStartPosScaled, out List<FilledTab> lineFilledTabs)
		{
			Line line = (Line)m_Lines[lineIndex];
			lineText = GetLineText(line);
			bool fixedFont;
            // Widths come from the target DC, so they can differ from the layout widths; the
            // fitting step below compensates.
            charMap = BuildLineCharMap(dc, lineIndex, lineText, dcDpiX, dcDpiY, out fixedFont, out lineWidth, out lineFilledTabs);

			//Scale to Dc
			if (m_HorzDirection == 0)
			{
				lineSizeScaled = new Size(ToRealDc(line.Width, dcDpiX), ToRealDc(line.Height, dcDpiY));
				textAlignSizeScaled = ToRealDc(m_TextAlignSize, dcDpiX);
			}
			else
			{
				// In vertical direction the line runs along Y, so its length is scaled with dpiY
				// and its thickness with dpiX.
				lineSizeScaled = new Size(ToRealDc(line.Width, dcDpiY), ToRealDc(line.Height, dcDpiX));
				textAlignSizeScaled = ToRealDc(m_TextAlignSize, dcDpiY);
			}
			lineCenterScaled = new Point(ToRealDc(line.CenterX, dcDpiX), ToRealDc(line.CenterY, dcDpiY));

			//Justify
			bool justify = (TextAlign == AlignmentEnum.Justify || TextAlign == AlignmentEnum.JustifyChars) && lineSizeScaled.Width < textAlignSizeScaled;
			if (justify)
			{
				if (lineIndex == m_Lines.Count - 1)
					justify = JustifyLastLine || ForceJustifyOfLastLine;
				else if (line.CrLf)
					justify = JustifyEndOfLines;
			}

			//Indent
			int indent = GetLineTextIndent(lineIndex);
			// JustifyChars passes false,false and Justify passes true,true. When not justifying, a
			// map whose DC width differs from the layout width is fitted back to it, so drawing
			// matches the measured layout; there the third argument depends on fixedFont.
			if (justify)
			{
				if (TextAlign == AlignmentEnum.JustifyChars)
					JustifyCharsArray(ref charMap, textAlignSizeScaled - indent, lineWidth, lineText,
						false, false);
				else
					JustifyCharsArray(ref charMap, textAlignSizeScaled - indent, lineWidth, lineText,
						true, true);
			}
			else if (lineWidth != lineSizeScaled.Width)
				JustifyCharsArray(ref charMap, lineSizeScaled.Width, lineWidth, lineText,
					!fixedFont, false);

			// Worked Center example with a wrap width of 400, indent 0 and width 100: the start is
			// 150, and subtracting 200 gives −50, so the line spans −50..50 around its centre. Max
			// puts the line's end at the wrap width.
			switch (TextAlign)
			{
				case AlignmentEnum.Center:
					rangeStartPosScaled = indent + (textAlignSizeScaled - indent - lineSizeScaled.Width) / 2;
					break;
				case AlignmentEnum.Max:
					rangeStartPosScaled = textAlignSizeScaled - lineSizeScaled.Width;
					break;
				default:
					rangeStartPosScaled = indent;
					break;
			}

			//rangeStartPosScaled to textAlignSize origin
			rangeStartPosScaled -= textAlignSizeScaled / 2;
		}

		#endregion

		/// <summary>
		/// Nonzero only between GetHdc and ReleaseHdc in InternalMeasure and the query methods; it
		/// is reset to zero afterwards.
		/// </summary>
		private IntPtr _measurementDc = IntPtr.Zero;
        public IntPtr MeasurementDc { get { return _measurementDc; } }
        /// <summary>
        /// Indent in layout pixels, set at the start of InternalMeasure. Its sign selects a
        /// first-line indent or a hanging indent.
        /// </summary>
        private int _textIndent;
        /// <summary>
        /// Lines-axis coordinate of the first line's top border, chosen by the lines alignment in
        /// InternalMeasure.
        /// </summary>
        private int m_FirstLineY;
		#region Draw Text

		/// <summary>
		/// Prepares the line with CalcLine and returns early when a non-empty clip misses the
		/// line's box, which may be rotated. It then walks the ranges, working out each range's
		/// rotated box, colours, background and hyperlink markers before calling the range's own
		/// Draw. priorHyperlink is passed by ref, so hyperlink state carries across lines.
		/// </summary>
		private void DrawLine(IntPtr dc, int lineIndex, float dcDpiX, float dcDpiY, int X, int Y, Rectangle clip,
			ref C1Hyperlink priorHyperlink)
		{
			int[] charMap;
			string lineText;
			int lineWidth;
			Size lineSizeScaled;
			Point lineCenterScaled;
			int textAlignSizeScaled;
			int rangeStartPosScaled;
			List<FilledTab> lineFilledTabs;
			CalcLine(dc, lineIndex, dcDpiX, dcDpiY, out lineText, out charMap,
				out lineWidth, out lineSizeScaled, out lineCenterScaled, out textAlignSizeScaled,
				out rangeStartPosScaled, out lineFilledTabs);


			//Test for visible line
			if (!clip.IsEmpty)
			{
				// rangeStartPosScaled is relative to the line centre, so half the align width is
				// added back; Y is centred on the line centre.
				Rectangle rect = new Rectangle(X + rangeStartPosScaled + textAlignSizeScaled / 2,
					Y + lineCenterScaled.Y - lineSizeScaled.Height / 2, lineSizeScaled.Width, lineSizeScaled.Height);
				if (s_AngleFC.EQ(m_NormalAngle, 0))
				{
					if (!rect.IntersectsWith(clip))
						return;
				}
				else
				{
					Point lineTopLeft, lineTopRight, lineBottomRight, lineBottomLeft;
					RotateLineRect(lineCenterScaled.X, lineCenterScaled.Y, X, Y,
						rangeStartPosScaled, lineSizeScaled.Height / 2, lineSizeScaled.Width, lineSizeScaled.Height,
						out lineTopLeft,
						out lineTopRight,
						out lineBottomRight,
						out lineBottomLeft);

					// For rotated text, the four rotated corners form a polygon region that is
					// tested against the clip.
					using (GraphicsPath gpline = new GraphicsPath(new Point[] { lineTopLeft, lineTopRight, lineBottomRight, lineBottomLeft }, C1TextBase.s_rangePointsTypes))
					using (Region rgLine = new Region(gpline))
					{
						//Need to test visibility first for check - if text fits in clipRect 
						if (!rgLine.IsVisible(clip))
							return;
					}
				}
			}

			//Draw
			int prevBkMode = Win32.SetBkMode(dc, Win32.TRANSPARENT);

			// text is left aligned
			Line line = (Line)m_Lines[lineIndex];
			int i, first, step;
			int j;
			// Right-to-left lines visit ranges from last to first, with j walking the map down
			// from its end, while drawing positions still advance rightward.
			if (RightToLeft)
			{
				first = line.Count - 1;
				step = -1;
				j = charMap.Length;
			}
			else
			{
				first = 0;
				step = 1;
				j = 0;
			}
			for (i = first; i < line.Count && i >= 0; i += step)
			{
                LineRange range = (LineRange)line[i];
				if (range.Length != 0)
				{
					// calculate width of this range
					int lrWidth = 0;
					// absolute position
					int rangePosition;
					if (RightToLeft)
					{
						for (int k = 0; k < range.Length; k++)
						{
							--j;
							lrWidth += charMap[j];
						}
						rangePosition = j;
					}
					else
					{
						rangePosition = j;
						for (int k = 0; k < range.Length; k++)
						{
							lrWidth += charMap[j];
							++j;
						}
					}

					//Calc each range text positions
					int scriptH, scriptY;
					// TopInLine and the script height are scaled along the thickness axis, which
					// is Y for horizontal lines and X for vertical ones.
					if (m_HorzDirection == 0)
					{
						scriptY = ToRealDc(range.TopInLine, dcDpiY);
						scriptH = ToRealDc(range.ScriptHeight, dcDpiY);
					}
					else
					{
						scriptY = ToRealDc(range.TopInLine, dcDpiX);
						scriptH = ToRealDc(range.ScriptHeight, dcDpiX);
					}

					Point rangeTopLeft, rangeTopRight, rangeBottomRight, rangeBottomLeft;
					// The box top is half the line height minus the range's top offset in
					// RotateLineRect's y-up frame, so a range with TopInLine 0 touches the line
					// top.
					RotateLineRect(lineCenterScaled.X, lineCenterScaled.Y, X, Y,
						rangeStartPosScaled, lineSizeScaled.Height / 2 - scriptY, lrWidth, scriptH,
						out rangeTopLeft, out rangeTopRight, out rangeBottomRight, out rangeBottomLeft);

					// Calc hyperlink colors
					Color foreColor = Color.Empty;
					Color backColor = Color.Empty;
					bool underline = false;
					// Hyperlink attributes take priority; any that are empty fall back to the item
					// style's colours below.
					if (range.Item.Hyperlink != null)
					{
						C1HyperlinkTextAttrs attrs = GetHyperlinkAttrs(this, range.Item) as C1HyperlinkTextAttrs;
						if (attrs != null)
						{
							foreColor = Utils.FromWpfColor(attrs.ForeColor);
							backColor = Utils.FromWpfColor(attrs.BackColor);
							underline = attrs.Underline;
						}
					}

					// Draw text
					if (Utils.IsColorEmpty(foreColor))
						foreColor = Utils.FromWpfColor(range.Item.Style.GetTextColor(Context));
					// A background is taken from the item's style only when that style is a
					// different object from the text's own Style; this is a reference comparison.
					if (Utils.IsColorEmpty(backColor) &&
						!((object)this.Style == range.Item.Style))
					{
						backColor = Utils.FromWpfColor(range.Item.Style.GetBackColor(Context));
						if (Utils.IsColorEmpty(backColor))
						{
							SolidBrush brush = range.Item.Style.GetPropValue(Style.c_propBrush, Context) as SolidBrush;
							if (brush != null)
								backColor = brush.Color;
						}
					}

					// When the hyperlink changes between ranges, the open link is closed and the
					// new one opened. InternalDraw closes the last link after all lines.
					if (WriteMetafileComments && range.Item.Hyperlink != priorHyperlink)
					{
						if (priorHyperlink != null)
							HyperlinksHelper.EndWriteHyperlinkToMetafile(dc);
						if (range.Item.Hyperlink != null)
							HyperlinksHelper.BeginWriteHyperlinkToMetafile(dc, range.Item.Hyperlink, range.Item.LinkTarget, Rectangle.Empty);
						priorHyperlink = range.Item.Hyperlink;
					}

					//Draw range backgroud
					if (!Utils.IsColorEmpty(backColor))
					{
						IntPtr hBrushBk = Win32.CreateSolidBrush(ColorTranslator.ToWin32(backColor));
						// An offset of 0, as set for angles that are multiples of 90, lets an
						// axis-aligned rectangle fill do the job. Otherwise the rotated quad is
						// filled as a polygon without an outline.
						if (m_RotateOffset == 0)
						{
							Win32.RECT backColorRect;
							backColorRect.left = rangeTopLeft.X;
							backColorRect.top = rangeTopLeft.Y;
							backColorRect.right = rangeBottomRight.X;
							backColorRect.bottom = rangeBottomRight.Y;

							Win32.FillRect(dc, ref backColorRect, hBrushBk);
						}
						else
						{
							// null pen
							IntPtr hPen = Win32.CreatePen(5, 1, 0);
							IntPtr hPenOld = Win32.SelectObject(dc, hPen);
							IntPtr hBrushOld = Win32.SelectObject(dc, hBrushBk);
							Win32.POINT[] linePoints = new Win32.POINT[4];
							linePoints[0].CopyFrom(rangeTopLeft);
							linePoints[1].CopyFrom(rangeTopRight);
							linePoints[2].CopyFrom(rangeBottomRight);
							linePoints[3].CopyFrom(rangeBottomLeft);
							Win32.Polygon(dc, linePoints, 4);
							Win32.SelectObject(dc, hBrushOld);
							Win32.SelectObject(dc, hPenOld);
							Win32.DeleteObject(hPen);
						}
						Win32.DeleteObject(hBrushBk);
					}

					if (range is LineTextRange)
					{
						LineTextRange textRange = (LineTextRange)range;
						//Draw script
						textRange.Draw(this, lineText, dc, dcDpiX, dcDpiY, clip,
							rangeTopLeft,
							rangeTopRight,
							rangeBottomRight,
							rangeBottomLeft,
							ref charMap, rangePosition,
							foreColor, underline,
							lineFilledTabs);
					}
					else
					{
						LineObjectRange objectRange = (LineObjectRange)range;
                        objectRange.Draw(this, dc, dcDpiX, dcDpiY, clip,
							rangeTopLeft,
							rangeTopRight,
							rangeBottomRight,
							rangeBottomLeft);
					}
					rangeStartPosScaled += lrWidth;
				}
			}

			Win32.SetBkMode(dc, prevBkMode);
		}

		#endregion

		#region Draw Graphics

		/// <summary>
		/// Returns line Rectangle (DOC) relative to text origin.
		/// </summary>
		private Rectangle GetLineRect(int lineIndex)
		{
			Rectangle rect = new Rectangle();

			int indent = GetLineTextIndent(lineIndex);
			Line line = (Line)m_Lines[lineIndex];
			// AutoTextSize forces start alignment, since the align width then equals the widest
			// line. Justified lines span from the indent to the wrap width.
			switch (AutoTextSize ? AlignmentEnum.Min : TextAlign)
			{
				case AlignmentEnum.Max:
					rect.X = m_TextAlignSize - line.Width;
					rect.Width = line.Width;
					break;
				case AlignmentEnum.Center:
					rect.X = indent + (m_TextAlignSize - indent - line.Width) / 2;
					rect.Width = line.Width;
					break;
				case AlignmentEnum.Justify:
				case AlignmentEnum.JustifyChars:
					rect.X = indent;
					rect.Width = m_TextAlignSize - indent;
					break;
				default:
					rect.X = indent;
					rect.Width = line.Width;
					break;
			}

			// The rectangle is centred vertically on line.CenterY.
			rect.Y = line.CenterY - line.Height / 2;
			rect.Height = line.Height;

			return rect;
		}

		#endregion

		#region Measure Text

		/// <summary>
		/// Counts how many lines fit into space, in layout pixels along the lines axis. Each line
		/// that fits advances the total by its spacing. The last line counted contributes its own
		/// height instead of its spacing.
		/// </summary>
		private void CheckFittedLines(int space, out double fittedSize, out int fittedCount)
		{
			//Check fitted lines
			int total = 0;
			int prevLineSpacing = 0;
			int prevLineRotatedHeight = 0;
			fittedCount = 0;

			fittedCount = 0;
			while (fittedCount < Lines.Count)
			{
				Line line = (Line)m_Lines[fittedCount];
				int spacing = GetLineSpacingRotatedHeight(line);
				int height = line.RotatedHeight;
				// Worked example with space 55 and lines of height 20 and spacing 30: the first
				// line fits and the total is 30. For the second, 60 > 55 but 50 ≤ 55, so it is
				// counted by height, giving a total of 50 and 2 lines. With space 45 the second
				// line does not fit, and the total becomes 30 − (30 − 20) = 20 with 1 line.
				if (total + spacing > space || total + height > space)
				{
					if (total + height > space)
						total -= prevLineSpacing - prevLineRotatedHeight;
					else
					{
						total += height;
						fittedCount++;
					}
					fittedSize = ConvertToDocument(total);
					return;
				}
				else
				{
					total += spacing;
					prevLineSpacing = spacing;
					prevLineRotatedHeight = height;
					fittedCount++;
				}
			}
			// When all lines fit, the last spacing is replaced by the last line's height. With no
			// lines both values are 0, so the size is 0.
			fittedSize = ConvertToDocument(total - prevLineSpacing + prevLineRotatedHeight);
			fittedCount = Lines.Count;
		}

		/// <summary>
		/// Builds the text block's bounding box, aligns it inside the align sizes, and scales it to
		/// the DC at (X,Y). It returns true when that box is not contained in the clip.
		/// </summary>
		protected override bool InternalIsClippingNeeded(int X, int Y, Rectangle clipRect, float dpiX, float dpiY)
		{
			Rectangle boundsRect = Rectangle.Empty;
			// In vertical direction the widest line runs along Y, and the lines stack along X.
			if (m_HorzDirection == 0)
			{
				boundsRect.Width = m_MaxLineWidth;
				boundsRect.Height = m_SummaryHeight;
			}
			else
			{
				boundsRect.Width = m_SummaryHeight;
				boundsRect.Height = m_MaxLineWidth;
			}

			switch (m_TextAlign)
			{
				case AlignmentEnum.Center:
					boundsRect.X = (m_TextAlignSize - boundsRect.Width) / 2;
					break;
				case AlignmentEnum.Max:
				case AlignmentEnum.Justify:
				case AlignmentEnum.JustifyChars:
					boundsRect.X = m_TextAlignSize - boundsRect.Width;
					break;
			}

			switch (m_LinesAlign)
			{
				case AlignmentEnum.Center:
					boundsRect.Y = (m_LinesAlignSize - boundsRect.Height) / 2;
					break;
				case AlignmentEnum.Max:
				case AlignmentEnum.Justify:
				case AlignmentEnum.JustifyChars:
					boundsRect.Y = m_LinesAlignSize - boundsRect.Height;
					break;
			}

			boundsRect.X = X + ToRealDc(boundsRect.X, dpiX);
			boundsRect.Width = ToRealDc(boundsRect.Width, dpiX);

			boundsRect.Y = Y + ToRealDc(boundsRect.Y, dpiY);
			boundsRect.Height = ToRealDc(boundsRect.Height, dpiY);

			// Growing the clip by one pixel on each side keeps rounding differences from forcing
			// clipping.
			clipRect.Inflate(1, 1);
			return !clipRect.Contains(boundsRect);
		}

		/// <summary>
		/// Zeroes the layout results, so later draws and queries see an empty layout.
		/// </summary>
		protected override void ClearCalcValuesWhenNoText()
        {
			base.ClearCalcValuesWhenNoText();
			m_TextAlignSize = 0;
			m_MaxRightBound = 0;
			m_MaxLineWidth = 0;
			m_MaxLineHeight = 0;
			m_SummaryHeight = 0;
			m_RotateOffset = 0;
			m_LinesAlignSize = 0;
		}

        /// <summary>
        /// These factories let the base class build this class's pixel-based items and lines.
        /// </summary>
        protected override TextItemBase CreateTextItem(Style style, int from, int length, string fontName, int fontGdiCharSet, C1Hyperlink hyperlink, C1LinkTarget linkTarget)
        {
			return new TextItem(this, style, from, length, fontName, fontGdiCharSet, hyperlink, linkTarget);
        }

		protected override ObjectItemBase CreateObjectItem(Style style, IC1TextInlineObject obj, int from, C1Hyperlink hyperlink, C1LinkTarget linkTarget)
        {
			return new ObjectItem(this, style, obj, from, hyperlink, linkTarget);
        }

		protected override LineBase CreateLine(int from, int lengthNoCrLf, int length, int lengthNoSpaces, bool crLF)
        {
			return new Line(from, lengthNoCrLf, length, lengthNoSpaces, crLF);
        }

		/// <summary>
		/// Performs layout in integer pixels at the creation DPI while holding an HDC from the
		/// document creation graphics, which is released in finally. The order is: prepare items,
		/// directions and alignments, wrap width, width map, line breaking, line measuring, rotate
		/// offset, lines alignment, line centres, then fitted sizes and counts.
		/// </summary>
		protected override void InternalMeasure(
			double maxWidth, double maxHeight,
			bool autoWidth, bool autoHeight)
		{
			_textIndent = ConvertFromDocument(m_TextIndent);
			int maxWidthInPixels = ConvertFromDocument(maxWidth);
			int maxHeightInPixels = ConvertFromDocument(maxHeight);

            // The DC must be acquired before items are prepared, because TextItem.Prepare measures
            // fonts on MeasurementDc.
            _measurementDc = m_DocumentCreationGraphics.GetHdc();
            try
            {
                foreach (ItemBase item in Items)
                    item.Prepare(this);

                CalculateDirections(maxWidthInPixels, maxHeightInPixels, autoWidth, autoHeight);
                CalculateAlignments();
                // For angles of 0 and 180 the wrap width is the available width; for 90 and 270 it
                // is the available height. For other angles it is the space left after the font
                // height's projection, divided by m_Cos (or m_Sin). For example, width 200, font
                // height 20, m_Sin 0.6 and m_Cos 0.8 give |(200 − 12) / 0.8| = 235.
                if (s_AngleFC.EQ(m_NormalAngle, 0) || s_AngleFC.EQ(m_NormalAngle, 180))
                    m_TextAlignSize = maxWidthInPixels;
                else if (s_AngleFC.EQ(m_NormalAngle, 90) || s_AngleFC.EQ(m_NormalAngle, 270))
                    m_TextAlignSize = maxHeightInPixels;
                else
                {
                    int fontHeight = 0;
                    foreach (ItemBase item in Items)
                    {
                        if (item.Length > 0)
                        {
                            if (item is TextItem)
                                fontHeight = Math.Max(fontHeight, ((TextItem)item).Height);
                            else
                                fontHeight = Math.Max(fontHeight, ((ObjectItem)item).Height);
                        }
                    }
                    if (m_HorzDirection == 0)
                        m_TextAlignSize = Utils.Round(Math.Abs((maxWidthInPixels - Math.Abs(fontHeight * m_Sin)) / m_Cos));
                    else
                        m_TextAlignSize = Utils.Round(Math.Abs((maxHeightInPixels - Math.Abs(fontHeight * m_Cos)) / m_Sin));
                }

                int[] charMap = BuildCharMap();

                // AutoTextSize, or a style without word wrap, uses BuildLinesWithoutWrap. Only
                // wrapping uses the width map to break lines.
                if (AutoTextSize || !Style.GetWordWrap(Context))
                    BuildLinesWithoutWrap();
                else
                    BuildLinesWrap(charMap);

                MeasureLines(charMap);
                // With AutoTextSize, the align width shrinks to the widest line plus its indent.
                if (AutoTextSize)
                    m_TextAlignSize = m_MaxRightBound;
                // For angles that are not multiples of 90, the widest line box's top corners are
                // rotated. The offset is how far the higher corner sticks out past half the
                // rotated line height, and the block is inset by that offset at both ends of the
                // lines axis.
                if (s_AngleFC.EQ(m_NormalAngle % 90, 0))
                    m_RotateOffset = 0;
                else //RotateOffset
                {
                    int realMaxWidth;
                    if (AutoTextSize)
                        realMaxWidth = m_MaxRightBound;
                    else
                        realMaxWidth = m_TextAlignSize;

                    Point topLeftScaled = Point.Empty;
                    Point topRightScaled = Point.Empty;
                    topLeftScaled.X = -realMaxWidth / 2;
                    topLeftScaled.Y = m_MaxLineHeight / 2;

                    topRightScaled.X = realMaxWidth + topLeftScaled.X;
                    topRightScaled.Y = topLeftScaled.Y;

                    topLeftScaled = RotatePoint(topLeftScaled);
                    topRightScaled = RotatePoint(topRightScaled);

                    if (m_HorzDirection == 0)
                    {
                        int topLeftRotY = Math.Max(Math.Abs(topLeftScaled.Y), Math.Abs(topRightScaled.Y));
                        m_RotateOffset = Math.Abs(
                            topLeftRotY - Utils.Round(Math.Abs(m_MaxLineHeight / m_Cos / 2)));
                    }
                    else
                    {
                        int topLeftRotX = Math.Max(Math.Abs(topLeftScaled.X), Math.Abs(topRightScaled.X));
                        m_RotateOffset = Math.Abs(
                            topLeftRotX - Utils.Round(Math.Abs(m_MaxLineHeight / m_Sin / 2)));
                    }
                }

                //Line spacings
                int[] linesSpacing = new int[m_Lines.Count];
                // The per-line advances are spacing for every line except the last, which uses its
                // rotated height, so they sum to m_SummaryHeight.
                for (int i = 0; i < m_Lines.Count; i++)
                {
                    var line = (Line)m_Lines[i];
                    // Last line is partially not rotated
                    if (i == this.m_Lines.Count - 1)
                        linesSpacing[i] = line.RotatedHeight;
                    else
                        linesSpacing[i] = GetLineSpacingRotatedHeight(line);
                }

                //SummaryHeght & LinesAlign
                if (m_HorzDirection == 0)
                    m_LinesAlignSize = maxHeightInPixels - m_RotateOffset * 2;
                else
                    m_LinesAlignSize = maxWidthInPixels - m_RotateOffset * 2;
                // Text that does not fit is aligned to the start, so the overflow goes past the
                // far end.
                if (m_SummaryHeight >= m_LinesAlignSize)
                    m_LinesAlign = AlignmentEnum.Min;
                // vertScaleFactor is the direction sign along the lines axis. At 1, lines run
                // toward growing coordinates starting at m_FirstLineY; otherwise m_FirstLineY is
                // the far end and lines run back from it.
                int vertScaleFactor, linesAlignSize;
                if (m_HorzDirection == 0)
                {
                    vertScaleFactor = m_VertDirection;
                    linesAlignSize = maxHeightInPixels;
                }
                else
                {
                    vertScaleFactor = m_HorzDirection;
                    linesAlignSize = maxWidthInPixels;
                }
                //SummaryHeight
                switch (m_LinesAlign)
                {
                    case AlignmentEnum.Max:
                        if (vertScaleFactor == 1)
                            m_FirstLineY = linesAlignSize - m_SummaryHeight - m_RotateOffset;
                        else
                            m_FirstLineY = linesAlignSize - m_RotateOffset;
                        break;
                    case AlignmentEnum.Center:
                        // Worked example with size 300, offset 0 and a total of 100: the spare
                        // space is 100, split as 100 above. With sign 1 the first top is 100;
                        // otherwise the start is 100 + 100 = 200.
                        int linesSpacingTotal = (linesAlignSize - m_RotateOffset * 2 - m_SummaryHeight) / 2;
                        if (vertScaleFactor == 1)
                            m_FirstLineY = linesSpacingTotal + m_RotateOffset;
                        else
                            m_FirstLineY = linesSpacingTotal + m_SummaryHeight + m_RotateOffset;
                        break;
                    // For justified lines, the line advances are stretched so that their sum fills
                    // the lines-align size, which already excludes the rotate offset.
                    case AlignmentEnum.Justify:
                        JustifyCharsArray(ref linesSpacing, m_LinesAlignSize, m_SummaryHeight, null, false, false);
                        if (vertScaleFactor == 1)
                            m_FirstLineY = m_RotateOffset;
                        else
                            m_FirstLineY = linesAlignSize - m_RotateOffset;
                        break;
                    default:
                        if (vertScaleFactor == 1)
                            m_FirstLineY = m_RotateOffset;
                        else
                            m_FirstLineY = m_SummaryHeight + m_RotateOffset;
                        break;
                }

                // The cross-axis coordinate sits at the middle of the box and the lines-axis
                // coordinate at m_FirstLineY.
                Point curLineTopBorder;
                //FittedWidth & FittedHeight
                if (m_HorzDirection == 0)
                {
                    int horzValue;
                    if (autoWidth)
                    {
                        // The auto width is the rotated bounding width of the widest line and the
                        // tallest line. For example, 100 × 0.8 + 20 × 0.6 = 92.
                        horzValue = Utils.Round(Math.Abs(m_MaxRightBound * m_Cos) +
                            Math.Abs(m_MaxLineHeight * m_Sin));
                        m_FittedWidth = ConvertToDocument(horzValue);
                    }
                    else
                    {
                        horzValue = maxWidthInPixels;
                        m_FittedWidth = maxWidth;
                    }
                    curLineTopBorder = new Point(horzValue / 2, m_FirstLineY);
                }
                else
                {
                    int vertValue;
                    if (autoHeight)
                    {
                        vertValue = Utils.Round(Math.Abs(m_MaxRightBound * m_Sin) +
                            Math.Abs(m_MaxLineHeight * m_Cos));
                        m_FittedHeight = ConvertToDocument(vertValue);
                    }
                    else
                    {
                        vertValue = maxHeightInPixels;
                        m_FittedHeight = maxHeight;
                    }
                    curLineTopBorder = new Point(m_FirstLineY, vertValue / 2);
                }

                //Lines center
                for (int i = 0; i < m_Lines.Count; i++)
                {
                    // Each centre sits half its rotated height past the current top border, and
                    // the border then moves by the line's advance. A direction of 0 leaves that
                    // axis fixed. For example, with vertical direction 1, a top of 10 and a height
                    // of 20, CenterY is 20.
                    var line = (Line)m_Lines[i];
                    //Line CenterX,CenterY
                    line.CenterX = curLineTopBorder.X + m_HorzDirection * line.RotatedHeight / 2;
                    line.CenterY = curLineTopBorder.Y + m_VertDirection * line.RotatedHeight / 2;
                    curLineTopBorder.X += m_HorzDirection * linesSpacing[i];
                    curLineTopBorder.Y += m_VertDirection * linesSpacing[i];
                }

                //FittedHeight
                if (m_HorzDirection == 0)
                {
                    // Everything fits when height is automatic or the total fits, and the reported
                    // size includes the rotate offset at both ends. Per-line fitting is checked
                    // only at exactly 0 degrees; other angles report the full size, −1 lines and
                    // not all fitted.
                    if (autoHeight || m_LinesAlignSize >= m_SummaryHeight)
                    {
                        m_FittedHeight = ConvertToDocument(m_SummaryHeight + m_RotateOffset * 2);
                        m_FittedLineCount = m_Lines.Count;
                        AllCharsFitted = true;
                    }
                    else if (s_AngleFC.EQ(m_NormalAngle, 0))
                    {
                        CheckFittedLines(maxHeightInPixels, out m_FittedHeight, out m_FittedLineCount);
                        AllCharsFitted = m_FittedLineCount >= m_Lines.Count;
                    }
                    else
                    {
                        m_FittedHeight = maxHeight;
                        m_FittedLineCount = -1;
                        AllCharsFitted = false;
                    }
                }
                else
                {
                    if (autoWidth || m_LinesAlignSize >= m_SummaryHeight)
                    {
                        m_FittedWidth = ConvertToDocument(m_SummaryHeight + m_RotateOffset * 2);
                        m_FittedLineCount = m_Lines.Count;
                        AllCharsFitted = true;
                    }
                    else if (s_AngleFC.EQ(m_NormalAngle, 90))
                    {
                        CheckFittedLines(maxWidthInPixels, out m_FittedWidth, out m_FittedLineCount);
                        AllCharsFitted = m_FittedLineCount >= m_Lines.Count;
                    }
                    else
                    {
                        m_FittedWidth = maxWidth;
                        m_FittedLineCount = -1;
                        AllCharsFitted = false;
                    }
                }

                //FittedCharCount
                if (m_FittedLineCount <= 0)
                    FittedCharCount = 0;
                else
                {
                    // Sums Length over the fitted lines; a count of −1 or 0 gives 0.
                    FittedCharCount = 0;
                    for (int i = 0; i < m_FittedLineCount; i++)
                        FittedCharCount += m_Lines[i].Length;
                }
            }
            finally
			{
                // The HDC is released even if measuring throws, and the field is cleared so
                // MeasurementDc reads zero outside measuring.
                m_DocumentCreationGraphics.ReleaseHdc(_measurementDc);
                _measurementDc = IntPtr.Zero;
            }
		}

		#endregion

		#region Base Methods

		/// <summary>
		/// Draws every line on the GDI DC, threading priorHyperlink through so one open hyperlink
		/// comment can span lines, and closes any link still open at the end.
		/// </summary>
		protected override void InternalDraw(GraphicsUtils.GdiDc dc, int X, int Y, System.Drawing.Rectangle clip)
		{
			C1Hyperlink priorHyperlink = null;
			for (int lineIndex = 0; lineIndex < Lines.Count; lineIndex++)
				DrawLine(dc.Dc, lineIndex, dc.DpiX, dc.DpiY, X, Y, clip, ref priorHyperlink);
			if (WriteMetafileComments && priorHyperlink != null)
				HyperlinksHelper.EndWriteHyperlinkToMetafile(dc.Dc);
		}

		protected override void InternalDraw(System.Drawing.Graphics graphics, int X, int Y, System.Drawing.Rectangle clip)
		{
		}

		/// <summary>
		/// Returns a character's four corners in document units relative to the text origin, using
		/// offset (0,0) and the creation DPI. The HDC is held only for this call.
		/// </summary>
		protected override PointD[] InternalGetCharPoints(int charIndex, int lineIndexOfChar, int rangeIndex, int charIndexInLine, int charIndexInRange)
		{
            _measurementDc = m_DocumentCreationGraphics.GetHdc();
            try
            {
                Line line = (Line)m_Lines[lineIndexOfChar];
                LineRange lineRange = (LineRange)line[rangeIndex];

                int[] charMap;
                string lineText;
                int lineWidth;
                Size lineSizeScaled;
                Point lineCenterScaled;
                int textAlignSizeScaled;
                int rangeStartPosScaled;
                List<FilledTab> lineFilledTabs;
                CalcLine(_measurementDc, lineIndexOfChar, DocumentCreationDpi, DocumentCreationDpi, out lineText, out charMap,
                    out lineWidth, out lineSizeScaled, out lineCenterScaled, out textAlignSizeScaled,
                    out rangeStartPosScaled, out lineFilledTabs);

                //Draw Char
                Point lineTopLeft; Point lineTopRight; Point lineBottomRight; Point lineBottomLeft;
                // An empty line yields a box 1 px wide and a full line high at the line start.
                if (charMap.Length == 0)
                    RotateLineRect(lineCenterScaled.X, lineCenterScaled.Y,
                        0, 0,
                        rangeStartPosScaled, lineSizeScaled.Height / 2, 1, lineSizeScaled.Height,
                        out lineTopLeft,
                        out lineTopRight,
                        out lineBottomRight,
                        out lineBottomLeft);
                else
                {
                    // The left edge is the start of the line plus the widths of every earlier
                    // character in the line.
                    for (int i = 0; i < charIndexInLine; i++)
                        rangeStartPosScaled += charMap[i];
                    RotateLineRect(lineCenterScaled.X, lineCenterScaled.Y,
                        0, 0,
                        rangeStartPosScaled, lineSizeScaled.Height / 2 - lineRange.TopInLine,
                        charMap[charIndexInRange + lineRange.From],
                        lineRange.ScriptHeight,
                        out lineTopLeft,
                        out lineTopRight,
                        out lineBottomRight,
                        out lineBottomLeft);
                }

                return new PointD[] { ConvertToDocument(lineTopLeft), ConvertToDocument(lineTopRight),
				    ConvertToDocument(lineBottomRight), ConvertToDocument(lineBottomLeft)
			    };
            }
			finally
			{
                m_DocumentCreationGraphics.ReleaseHdc(_measurementDc);
                _measurementDc = IntPtr.Zero;
            }
		}

		#endregion

		#region GDI Wrappers

		/// <summary>
		/// Fetches a cached font for the item's family, charset, angle, position, underline and
		/// DPI. useTextPosition false forces normal position. When CharWidth is 100 the cached font
		/// is used as is. Otherwise its LOGFONT is copied, the cached handle released, and a new
		/// font created with width = average width × CharWidth / 100; for example, 8 × 150 / 100 =
		/// 12.
		/// </summary>
		internal GdiFont GetFont(IntPtr dc, TextItem textItem, float fontAngle, bool useTextPosition, bool forceUnderline,
			float destDcDpiX, float destDcDpiY, bool verticalText)
		{
			var fontHandle = FontHandleCache.GetFont(textItem.Font, textItem.FontFamilyName, textItem.FontGdiCharSet,
				fontAngle, useTextPosition ? textItem.TextPosition : TextPositionEnum.Normal, forceUnderline,
				destDcDpiX, destDcDpiY, verticalText);
			if (textItem.CharWidth == 100)
				return new GdiFont(fontHandle);

			Win32.LOGFONT lfData = fontHandle.CreateLogFont(forceUnderline);
            fontHandle.Release();
			lfData.lfWidth = Utils.Round(textItem.GetAverageCharWidth(this, destDcDpiX) * textItem.CharWidth / 100);
			return new GdiFont(Win32.CreateFontIndirect(lfData));
		}

		#endregion

		#region public methods

		/// <summary>
		/// Draws particular line fragment of the text at indicated position using the specified <see cref="Graphics"/> object.
		/// </summary>
		/// <param name="graphics"><see cref="Graphics"/> object used to produce drawing.</param>
		/// <param name="X">Specifies the X coordinate of the top-left corner of the line fragment to be drawn.</param>
		/// <param name="Y">Specifies the Y coordinate of the top-left corner of the line fragment to be drawn.</param>
		/// <param name="lineIndex">Specifies the index of the line the fragment is located on.</param>
		/// <param name="fragmentIndex">Specifies the index of the line fragment to be drawn.</param>
		public override void DrawLineFragment(Graphics graphics, double X, double Y, int lineIndex, int fragmentIndex)
		{
            // Fragments of length 0 or less draw nothing.
            Line line = (Line)m_Lines[lineIndex];
            LineRange range = (LineRange)line[fragmentIndex];
			if (range.Length <= 0)
				return;

			int x = Utils.Round(X);
			int y = Utils.Round(Y);

			float dcDpiX = graphics.DpiX;
			float dcDpiY = graphics.DpiY;
			IntPtr dc = graphics.GetHdc();
			try
			{
				int[] charMap;
				string lineText;
				int lineWidth;
				Size lineSizeScaled;
				Point lineCenterScaled;
				int textAlignSizeScaled;
				int rangeStartPosScaled;
				List<FilledTab> lineFilledTabs;
				CalcLine(dc, lineIndex, dcDpiX, dcDpiY, out lineText, out charMap,
					out lineWidth, out lineSizeScaled, out lineCenterScaled, out textAlignSizeScaled,
					out rangeStartPosScaled, out lineFilledTabs);

				int prevBkMode = Win32.SetBkMode(dc, Win32.TRANSPARENT);

				// text is left aligned
				// calculate width of this range
				int lrWidth = 0;
				// absolute position
				int rangePosition = 0;
				// The fragment's start in the line map is the sum of the lengths of the fragments
				// before it.
				for (int fi = 0; fi < fragmentIndex; fi++)
				{
					rangePosition += line[fi].Length;
				}
				lrWidth = 0;
				for (int k = rangePosition; k < rangePosition + range.Length; k++)
				{
					lrWidth += charMap[k];
				}

				//Calc each range text positions
				int scriptH;
				if (m_HorzDirection == 0)
				{
					scriptH = ToRealDc(range.ScriptHeight, dcDpiY);
				}
				else
				{
					scriptH = ToRealDc(range.ScriptHeight, dcDpiX);
				}

				Point rangeTopLeft, rangeTopRight, rangeBottomRight, rangeBottomLeft;
				// The first pass rotates the box about (0,0) only to find its rotated bounding
				// extents. The second pass centres the box at half those extents plus (x,y), so
				// the rotated fragment's bounding box starts at (x,y).
				RotateLineRect(0, 0, 0, 0, -lrWidth / 2, -scriptH / 2,
					lrWidth, scriptH,
					out rangeTopLeft, out rangeTopRight, out rangeBottomRight, out rangeBottomLeft);
				// adjust rotated lineRange so that the center is at 0,0.
				int minX = Math.Min(Math.Min(Math.Min(rangeTopLeft.X, rangeTopRight.X), rangeBottomRight.X), rangeBottomLeft.X);
				int minY = Math.Min(Math.Min(Math.Min(rangeTopLeft.Y, rangeTopRight.Y), rangeBottomRight.Y), rangeBottomLeft.Y);
				int maxX = Math.Max(Math.Max(Math.Max(rangeTopLeft.X, rangeTopRight.X), rangeBottomRight.X), rangeBottomLeft.X);
				int maxY = Math.Max(Math.Max(Math.Max(rangeTopLeft.Y, rangeTopRight.Y), rangeBottomRight.Y), rangeBottomLeft.Y);
				RotateLineRect(
					(maxX - minX) / 2, (maxY - minY) / 2,
					x, y,
					-lrWidth / 2, scriptH / 2,
					lrWidth, scriptH,
					out rangeTopLeft, out rangeTopRight, out rangeBottomRight, out rangeBottomLeft);

				// Draw text
				Rectangle visibleRect = new Rectangle(int.MinValue / 2, int.MinValue / 2, int.MaxValue, int.MaxValue);
				// Fragments are drawn in the style's text colour, without hyperlink colours,
				// background or forced underline.
				if (range is LineTextRange)
				{
					LineTextRange textRange = (LineTextRange)range;
					//Draw script
					textRange.Draw(this, lineText, dc, dcDpiX, dcDpiY, visibleRect,
						rangeTopLeft,
						rangeTopRight,
						rangeBottomRight,
						rangeBottomLeft,
						ref charMap, rangePosition,
                            Utils.FromWpfColor(range.Item.Style.GetTextColor(Context)), false,
                            lineFilledTabs);
				}
				else
				{
					LineObjectRange objectRange = (LineObjectRange)range;
					objectRange.Draw(this, dc, dcDpiX, dcDpiY, visibleRect,
						rangeTopLeft,
						rangeTopRight,
						rangeBottomRight,
						rangeBottomLeft);
				}

				Win32.SetBkMode(dc, prevBkMode);
			}
			finally
			{
				graphics.ReleaseHdc();
			}

		}

		/// <summary>
		/// Gets the text and character width information from particular line fragment.
		/// </summary>
		/// <param name="lineIndex">Specifies the index of the line.</param>
		/// <param name="fragmentIndex">Specifies the index of the line fragment.</param>
		/// <param name="fragmentText">Returns the text of the line fragment.</param>
		/// <param name="charWidth">Returns the width of the characters of indicated line fragment.</param>
		public override void GetLineFragmentInfo(int lineIndex, int fragmentIndex, out string fragmentText, out double[] charWidth)
		{
            // Works at the creation DPI. Text ranges report their text with filled tabs expanded
            // and widths in hundredths of an em; objects report a single character. textRange.From
            // is passed as the map position because CalcLine returns a line-local map.
            _measurementDc = DocumentCreationGraphics.GetHdc();
			try
			{
                Line line = (Line)Lines[lineIndex];
                LineRange range = (LineRange)line[fragmentIndex];

				int[] charMap;
				string lineText;
				int lineWidth;
				Size lineSizeScaled;
				Point lineCenterScaled;
				int textAlignSizeScaled;
				int rangeStartPosScaled;
				List<FilledTab> lineFilledTabs;
                CalcLine(_measurementDc, lineIndex, DocumentCreationDpi, DocumentCreationDpi, out lineText, out charMap,
					out lineWidth, out lineSizeScaled, out lineCenterScaled, out textAlignSizeScaled,
					out rangeStartPosScaled, out lineFilledTabs);

				if (range is LineTextRange)
				{
                    LineTextRange textRange = (LineTextRange)range;
                    textRange.GetInfo(this, lineText, _measurementDc, DocumentCreationDpi, DocumentCreationDpi,
                        ref charMap, textRange.From, lineFilledTabs,
						out fragmentText, out charWidth);
				}
				else
				{
					LineObjectRange objectRange = (LineObjectRange)range;
					objectRange.GetInfo(this, lineText, out fragmentText, out charWidth);
				}
			}
			finally
			{
                DocumentCreationGraphics.ReleaseHdc(_measurementDc);
                _measurementDc = IntPtr.Zero;
            }
		}
		/// <summary>
		/// Gets the line fragment's bounding rectangle.
		/// </summary>
		/// <param name="lineIndex">Specifies the index of the line.</param>
		/// <param name="fragmentIndex">Specifies the index of the line fragment.</param>
		/// <param name="topLeft">Returns the top left point of the bounding rectangle of the specified line fragment.</param>
		/// <param name="width">Returns the width of the line fragment's bounding rectangle.</param>
		/// <param name="height">Returns the height of the line fragment's bounding rectangle.</param>
		public override void GetLineFragmentPos(int lineIndex, int fragmentIndex, out PointD topLeft, out double width, out double height)
		{
            // The left edge is the sum of the widths before the range. The top-left corner is
            // rotated about the line centre, and both loops are bounded by the map length.
            _measurementDc = DocumentCreationGraphics.GetHdc();
            try
            {
                Line line = (Line)Lines[lineIndex];
                LineRange range = (LineRange)line[fragmentIndex];

                int[] charMap;
                string lineText;
                int lineWidth;
                Size lineSizeScaled;
                Point lineCenterScaled;
                int textAlignSizeScaled;
                int rangeStartPosScaled;
                List<FilledTab> lineFilledTabs;
                CalcLine(_measurementDc, lineIndex, DocumentCreationDpi, DocumentCreationDpi, out lineText, out charMap,
                    out lineWidth, out lineSizeScaled, out lineCenterScaled, out textAlignSizeScaled,
                    out rangeStartPosScaled, out lineFilledTabs);

                for (int i = 0; i < charMap.Length && i < range.From; i++)
                    rangeStartPosScaled += charMap[i];

                Point rangeTopLeft;
                rangeTopLeft = new Point(
                    rangeStartPosScaled,
                    lineSizeScaled.Height / 2 - range.TopInLine);
                rangeTopLeft = RotatePoint(rangeTopLeft);
                rangeTopLeft.X += lineCenterScaled.X;
                rangeTopLeft.Y = lineCenterScaled.Y - rangeTopLeft.Y;

                topLeft = ConvertToDocument(rangeTopLeft);
                // The height is the range's script height in layout pixels, unscaled because
                // CalcLine ran at the creation DPI.
                height = ConvertToDocument(range.ScriptHeight);
                int widthInPixels = 0;
                for (int i = range.From; i < charMap.Length && i < range.From + range.Length; i++)
                    widthInPixels += charMap[i];
                width = ConvertToDocument(widthInPixels);
            }
            finally
			{
                DocumentCreationGraphics.ReleaseHdc(_measurementDc);
                _measurementDc = IntPtr.Zero;
            }
		}

		/// <summary>
		/// Returns the points in document units of the corners of a line.
		/// </summary>
		/// <param name="lineIndex">The index of the line.</param>
		/// <param name="topLeft">The top left corner of the line.</param>
		/// <param name="topRight">The top right corner of the line.</param>
		/// <param name="bottomRight">The bottom right corner of the line.</param>
		/// <param name="bottomLeft">The bottom left corner of the line.</param>
		public override void GetLineCorners(int lineIndex, out PointD topLeft, out PointD topRight, out PointD bottomRight, out PointD bottomLeft)
		{
			// GetLineRect's rectangle is shifted into RotateLineRect's frame: X becomes relative
			// to the centre of the align width, and the top sits half the height above the centre.
			// For example, with CenterY 50 and height 20, rect.Y 40 becomes 40 − 50 + 20 = 10, and
			// the bottom becomes −10.
			Line line = (Line)m_Lines[lineIndex];
			Rectangle rect = GetLineRect(lineIndex);
			rect.Offset(-m_TextAlignSize / 2, -line.CenterY + line.Height);
			Point lineTopLeft, lineTopRight, lineBottomRight, lineBottomLeft;
			RotateLineRect(line.CenterX, line.CenterY, 0, 0, rect.Left, rect.Top, rect.Width, rect.Height,
				out lineTopLeft,
				out lineTopRight,
				out lineBottomRight,
				out lineBottomLeft);
			topLeft = ConvertToDocument(lineTopLeft);
			topRight = ConvertToDocument(lineTopRight);
			bottomRight = ConvertToDocument(lineBottomRight);
			bottomLeft = ConvertToDocument(lineBottomLeft);
		}

		public override double GetLineRangeAscent(LineRangeBase lineRange)
		{
            var range = lineRange as LineRange;
			return ConvertToDocument(range.ScriptAscent);
		}

		public override double GetMaxLineHeight()
		{
			return ConvertToDocument(m_MaxLineHeight);
		}

		#endregion
		#region class FilledTab

		/// <summary>
		/// Holds the line-relative index of a tab character and the character that fills its gap;
		/// entries are built in PerformLineTabsLayout.
		/// </summary>
		internal class FilledTab
		{
			public int TabIndex;
			public char FillChar;
			public FilledTab(int tabIndex, char fillChar)
			{
				TabIndex = tabIndex;
				FillChar = fillChar;
			}
		}

		#endregion

		#region class Line

		public class Line : C1TextBase<int>.Line
		{
			public Line(int from, int lengthNoCrLf, int length, int lengthNoSpaces, bool crLf)
				: base(from, lengthNoCrLf, length, lengthNoSpaces, crLf)
			{
			}
            /// <summary>
            /// Text items get text ranges; any other item gets an object range.
            /// </summary>
            protected override LineRangeBase CreateRange(ItemBase item, int from, int length)
            {
                if (item is TextItem)
                    return new LineTextRange(item, from, length);

                return new LineObjectRange(item, from);
            }
        }

		#endregion

		#region class LineTextRange

		public class LineTextRange : C1TextBase<int>.LineTextRange
		{
			public LineTextRange(ItemBase item, int from, int length)
			: base(item, from, length)
			{
			}

			#region Measuring

			public override void MeasureHeight(C1TextBase<int>.Line line, C1TextBase<int> c1Text)
			{
			}

			#region MeasureTop

			/// <summary>
			/// Normal ranges align baselines, with top = line ascent − range ascent; for example,
			/// 16 − 12 = 4. Superscripts sit LineGap above the line top, and subscripts put their
			/// bottom on the line's bottom. The shared extremes are widened in place.
			/// </summary>
			public override void MeasureTop(C1TextBase<int>.Line line, ref int minRangeTop, ref int maxRangeBottom)
			{
				switch (Item.TextPosition)
				{
					case TextPositionEnum.Normal:
						TopInLine = line.Ascent - Ascent;
						break;
					case TextPositionEnum.Superscript:
						TopInLine = -Item.LineGap;
						break;
					case TextPositionEnum.Subscript:
						TopInLine = line.Height - ScriptHeight;
						break;
				}
				if (TopInLine < minRangeTop)
					minRangeTop = TopInLine;
				if (TopInLine + ScriptHeight > maxRangeBottom)
					maxRangeBottom = TopInLine + ScriptHeight;
			}

			#endregion

			#endregion

			#region Drawing

			/// <summary>
			/// Draws the range with ExtTextOut in runs between tabs, passing the per-character map
			/// as spacing so glyphs land at their laid-out positions. Each tab becomes a single
			/// space spanning its gap, or repeated fill characters. An empty colour draws nothing,
			/// and the font and text colour are restored afterwards.
			/// </summary>
			internal unsafe void Draw(C1Text c1Text, string lineText, IntPtr dc, float dcDpiX, float dcDpiY, Rectangle clip,
				Point rangeTopLeft,
				Point rangeTopRight,
				Point rangeBottomRight,
				Point rangeBottomLeft,
				ref int[] charMap, int charMapPos, Color foreColor, bool forceUnderline, List<FilledTab> lineFilledTabs)
			{
				if (Utils.IsColorEmpty(foreColor))
					return;

				using (GdiFont font = c1Text.GetFont(dc, Item, (float)c1Text.NormalAngle, true, forceUnderline,
					dcDpiX, dcDpiY, c1Text.VerticalText))
				{
					IntPtr hFontOld = Win32.SelectObject(dc, font.Font);
					int prevTextColor = Win32.SetTextColor(dc, ColorTranslator.ToWin32(foreColor));
					// When the platform value is 1 or lower and both DPIs are at least 300, a
					// start point 1 to 4 pixels before the clip's left or top edge is moved onto
					// that edge.
					if ((!clip.IsEmpty) &&
						((int)Environment.OSVersion.Platform <= 1) && (dcDpiX >= 300) && (dcDpiY >= 300))
					{
						int dx = clip.Left - rangeTopLeft.X;
						if (dx > 0 && dx < 5)
						{
							rangeTopLeft.X = clip.Left;
						}
						dx = clip.Top - rangeTopLeft.Y;
						if (dx > 0 && dx < 5)
						{
							rangeTopLeft.Y = clip.Top;
						}
					}

					uint options = Win32.ETO_CLIPPED;
					if (c1Text.RightToLeft)
						options |= Win32.ETO_RTLREADING;

					int prevRangeTopLeftX = rangeTopLeft.X;
					for (int i = 0; i < Length; i++)
					{
						// Each pass draws one run of non-tab characters from t to i, then at most
						// one tab; the for loop's i++ steps past that tab.
						int t = i;
						int prevPos = prevRangeTopLeftX;
						while (i < Length)
						{
							if (lineText[From + i] == '\t')
								break;
							prevRangeTopLeftX += charMap[charMapPos + i];
							i++;
						}
						if (t < i)
						{
							fixed (int* pCharMap = &charMap[charMapPos + t])
								Win32.ExtTextOut(dc, prevPos, rangeTopLeft.Y, options, null,
								lineText.Substring(From + t, i - t), i - t, pCharMap);
						}

						if (i < Length)
						{
							// fill the space of a tab with the filling char.
							char fillChar = ' ';
							if (lineFilledTabs != null)
							{
								foreach (var filledTab in lineFilledTabs)
								{
									if (filledTab.TabIndex == (i + From))
									{
										fillChar = filledTab.FillChar;
										break;
									}
								}
							}

							if (fillChar == ' ')
							{
								// show space as tab
								fixed (int* pCharMap = &charMap[charMapPos + i])
									Win32.ExtTextOut(dc, prevRangeTopLeftX, rangeTopLeft.Y, options, null, " ", 1, pCharMap);
							}
							else
							{
								// Worked example: a 50 px tab filled with a 6 px char gives n = 8
								// and r = 2. The string is a space plus 8 fill chars, with
								// advances 2 then 6 each, which exactly covers 50.
								int tabWidth = charMap[charMapPos + i]; // width of the tab
								if (tabWidth > 0)
								{
									// measure width of filledChar.
									Size size = Size.Empty;
									Win32.GetTextExtentPoint32(dc, new String(fillChar, 1), 1, ref size);
									// get repetition of the filling char
									int n = tabWidth / size.Width;
									// get remaining space
									int r = tabWidth - n * size.Width;

									int[] tabCharMap;
									string tabText = new String(fillChar, n);
									if (r > 0)
									{
										// if there is any space left, fill the space with a space char first
										tabText = " " + tabText;
										tabCharMap = new int[n + 1];
										tabCharMap[0] = r;
										for (int ci = 1; ci < tabCharMap.Length; ci++)
										{
											tabCharMap[ci] = size.Width;
										}
									}
									else
									{
										tabCharMap = new int[n];
										for (int ci = 0; ci < tabCharMap.Length; ci++)
										{
											tabCharMap[ci] = size.Width;
										}
									}

									fixed (int* pCharMap = &tabCharMap[0])
										Win32.ExtTextOut(dc, prevRangeTopLeftX, rangeTopLeft.Y, options, null, tabText, tabText.Length, pCharMap);
								}

							}

							prevRangeTopLeftX += charMap[charMapPos + i];
						}
					}

					Win32.SetTextColor(dc, prevTextColor);
					Win32.SelectObject(dc, hFontOld);
				}
			}

			/// <summary>
			/// Returns the range text and per-character widths in hundredths of an em of the item's
			/// point size, divided by c_SuperSubScriptKoef for scripts. A filled tab keeps the
			/// leftover width r, and n fill characters with their widths are inserted after it, so
			/// text and widths stay the same length.
			/// </summary>
			internal void GetInfo(C1Text c1Text, string lineText, IntPtr dc, float dcDpiX, float dcDpiY, ref int[] charMap, int charMapPos, List<FilledTab> lineFilledTabs,
				out string text, out double[] charWidth)
			{
				TextItem item = Item;
				float fontSize = item.Font.SizeInPoints;
				if (item.TextPosition == TextPositionEnum.Subscript || item.TextPosition == TextPositionEnum.Superscript)
					fontSize /= c_SuperSubScriptKoef;

				using (GdiFont font = c1Text.GetFont(dc, item, (float)c1Text.NormalAngle, true, false,
					dcDpiX, dcDpiY, c1Text.VerticalText))
				{
					IntPtr hFontOld = Win32.SelectObject(dc, font.Font);

					StringBuilder textBuilder = new StringBuilder(lineText.Substring(From, Length));
					List<double> charWidthList = new List<double>(Length);
					// pos is the output index, which runs ahead of c once fill characters have
					// been inserted.
					int pos = 0;
					for (int c = 0; c < Length; c++)
					{
						if (lineText[From + c] != '\t')
						{
							charWidthList.Insert(pos++, c1Text.ConvertToEm100(charMap[charMapPos + c], fontSize));
						}
						else 
						{
							// fill the space of a tab with the filling char.
							char fillChar = ' ';
							if (lineFilledTabs != null)
							{
								foreach (var filledTab in lineFilledTabs)
								{
									if (filledTab.TabIndex == (c + From))
									{
										fillChar = filledTab.FillChar;
										break;
									}
								}
							}

							if (fillChar == ' ')
							{
								charWidthList.Insert(pos++, c1Text.ConvertToEm100(charMap[charMapPos + c], fontSize));
							}
							else
							{
								// measure width of filledChar.
								Size size = Size.Empty;
								Win32.GetTextExtentPoint32(dc, new String(fillChar, 1), 1, ref size);
								// get repetition of the filling char
								int width = charMap[charMapPos + c];
								int n = width / size.Width;
								// get remaining space
								int r = width - n * size.Width;

								// The tab's own slot keeps only the remainder; the fill characters
								// inserted after it carry the rest.
								charWidthList.Insert(pos++, c1Text.ConvertToEm100(r, fontSize));
								double ccWidth = c1Text.ConvertToEm100(size.Width, fontSize);
								for (int i = 0; i < n; i++)
								{
									textBuilder.Insert(pos, fillChar);
									charWidthList.Insert(pos, ccWidth);
									pos++;
								}
							}
							
						}
					}

					text = textBuilder.ToString();
					charWidth = charWidthList.ToArray();

					Win32.SelectObject(dc, hFontOld);
				}
			}

			#endregion

			public TextItem Item
			{
				get { return (TextItem)base.Item; }
			}

			public override int ScriptHeight
			{
				get { return Item.ScriptFontHeight; }
			}

			public override int ScriptAscent
			{
				get { return Item.ScriptFontAscent; }
			}
		}

		#endregion

		#region class LineObjectRange

		public class LineObjectRange : C1TextBase<int>.LineObjectRange
		{
			public LineObjectRange(ItemBase item, int from)
				: base(item, from)
			{
			}
			#region Measuring

			public override void MeasureHeight(C1TextBase<int>.Line line, C1TextBase<int> c1Text)
			{
			}

			public override void MeasureTop(C1TextBase<int>.Line line, ref int minRangeTop, ref int maxRangeBottom)
			{
				TopInLine = line.Ascent - Ascent;
				if (TopInLine < minRangeTop)
					minRangeTop = TopInLine;
				if (TopInLine + Height > maxRangeBottom)
					maxRangeBottom = TopInLine + Height;
			}

			#endregion

			/// <summary>
			/// Wraps the DC in a pixel-unit Graphics, converts the corners from DC pixels to
			/// document units at the DC's DPI, and lets the inline object draw itself.
			/// </summary>
			internal void Draw(C1Text c1Text, IntPtr dc, float dcDpiX, float dcDpiY, Rectangle clip,
				Point rangeTopLeft,
				Point rangeTopRight,
				Point rangeBottomRight,
				Point rangeBottomLeft)
			{
				using (Graphics gr = Graphics.FromHdc(dc))
				{
					gr.PageUnit = GraphicsUnit.Pixel;
					PointD rangeTopLeftDoc = Utils.ConvertUnits((PointD)rangeTopLeft,
						UnitTypeEnum.Pixel, UnitTypeEnum.Document,
						dcDpiX, dcDpiY, 0, 0);
					PointD rangeTopRightDoc = Utils.ConvertUnits((PointD)rangeTopRight,
						UnitTypeEnum.Pixel, UnitTypeEnum.Document,
						dcDpiX, dcDpiY, 0, 0);
					PointD rangeBottomRightDoc = Utils.ConvertUnits((PointD)rangeBottomRight,
						UnitTypeEnum.Pixel, UnitTypeEnum.Document,
						dcDpiX, dcDpiY, 0, 0);
					PointD rangeBottomLeftDoc = Utils.ConvertUnits((PointD)rangeBottomLeft,
						UnitTypeEnum.Pixel, UnitTypeEnum.Document,
						dcDpiX, dcDpiY, 0, 0);

					Item.Object.Draw(gr, rangeTopLeftDoc, rangeTopRightDoc, rangeBottomRightDoc, rangeBottomLeftDoc);
				}
			}

			/// <summary>
			/// An object is reported as one character whose width is in hundredths of an em of the
			/// style font's size.
			/// </summary>
			internal void GetInfo(C1Text c1Text, string lineText, out string text, out double[] charWidth)
			{
				text = lineText.Substring(From, 1);
				charWidth = new double[] { c1Text.ConvertToEm100(Item.Width, Item.Style.GetFont(c1Text.Context).Font.SizeInPoints) };
			}

			public int Width
			{
				get { return Item.Width; }
			}
		}

		#endregion

		#region class TextItem

		/// <summary>
		/// Holds the resolved font, family name and charset, plus metrics measured through GDI; the
		/// TrueType and fixed-pitch flags are bits in _flags.
		/// </summary>
		public class TextItem : C1TextBase<int>.TextItem
		{
			#region Measuring
			internal const byte c_flgIsTrueTypeFont = 0x01;
            internal const byte c_flgIsFixedFont = 0x02;

            Font _font;
            private bool _disposeFont;
            private string _fontName;
            private byte _fontGdiCharSet;
            private byte _flags;
            private int _aveCharWidth;

			public TextItem(C1Text c1Text, Style style, int from, int length, string fontName, int fontGdiCharSet, C1Hyperlink hyperlink, C1LinkTarget linkTarget)
				: base(c1Text, style, from, length, hyperlink, linkTarget)
			{
                // _disposeFont says whether this item must dispose the font it got, and Dispose
                // honours it. A null or empty fontName keeps the style font's name and charset; a
                // charset of int.MinValue selects DEFAULT_CHARSET.
                _font = style.GetFont(c1Text.Context, out _disposeFont);
                if (fontName == null || fontName == string.Empty)
                {
                    _fontName = _font.Name;
                    _fontGdiCharSet = _font.GdiCharSet;
                }
                else
                {
                    _fontName = fontName;
                    _fontGdiCharSet = fontGdiCharSet == int.MinValue ? (byte)SafeNativeMethods.DEFAULT_CHARSET : (byte)fontGdiCharSet;
                }
			}

			/// <summary>
			/// Reads CharSpacing from the style, using 0 when it is missing or empty. It measures
			/// the position-adjusted font for script metrics and average width. For subscripts and
			/// superscripts it also measures the normal-position font for FontAscent, FontHeight
			/// and, with TrueType, the line gap; other items copy the script metrics and use a gap
			/// of 0.
			/// </summary>
			private void CalculateFontParams(C1Text c1Text)
			{
				LengthAbs charSpacing = Style.GetPropValue(Style.c_propCharSpacing, c1Text.Context) as LengthAbs;
				if (charSpacing == null || charSpacing.IsEmpty)
                    CharSpacing = 0;
				else
					CharSpacing = c1Text.ConvertFromDocument(TelviLor.GetLengthAbsValue(charSpacing,
						Style, c1Text.Context, c1Text.m_DocumentDefaultUnit, c1Text.m_DocumentResolvedUnit,
						c1Text.m_DocumentCreationDpi));

				//Measure first font
				using (GdiFont font = c1Text.GetFont(c1Text.MeasurementDc, this, (float)c1Text.NormalAngle, true, false,
					c1Text.DocumentCreationDpi, c1Text.DocumentCreationDpi, c1Text.VerticalText))
				{
					IntPtr hFontOld = Win32.SelectObject(c1Text.MeasurementDc, font.Font);
					Win32.TEXTMETRIC tm = new Win32.TEXTMETRIC();
					Win32.GetTextMetrics(c1Text.MeasurementDc, ref tm);

					_aveCharWidth = tm.tmAveCharWidth;
                    ScriptFontAscent = tm.tmAscent;
                    ScriptFontHeight = tm.tmHeight;
					double heightKoef;
					if (s_HeightKoef.TryGetValue(FontFamilyName, out heightKoef))
						ScriptFontHeight += Utils.Round(ScriptFontHeight * heightKoef);
                    IsTrueTypeFont = (tm.tmPitchAndFamily &
						(byte)Win32.TMPF_TRUETYPE) != 0;
                    // By GDI's convention TMPF_FIXED_PITCH is set for variable-pitch fonts, so a
                    // cleared bit means fixed pitch.
                    IsFixedFont = (tm.tmPitchAndFamily & Win32.TMPF_FIXED_PITCH) == 0;
					Win32.SelectObject(c1Text.MeasurementDc, hFontOld);
				}

				if (TextPosition == TextPositionEnum.Subscript ||
					TextPosition == TextPositionEnum.Superscript)
				{
					//Measure SubSup font
					using (GdiFont font = c1Text.GetFont(c1Text.MeasurementDc, this, (float)c1Text.NormalAngle, false, false,
						c1Text.DocumentCreationDpi, c1Text.DocumentCreationDpi, c1Text.VerticalText))
					{
						IntPtr hFontOld = Win32.SelectObject(c1Text.MeasurementDc, font.Font);
						Win32.TEXTMETRIC tm = new Win32.TEXTMETRIC();
						Win32.GetTextMetrics(c1Text.MeasurementDc, ref tm);
                        FontAscent = tm.tmAscent;
                        FontHeight = tm.tmHeight;
						double heightKoef;
						if (s_HeightKoef.TryGetValue(FontFamilyName, out heightKoef))
							FontHeight += Utils.Round(FontHeight * heightKoef);

						//LineGap
						if ((tm.tmPitchAndFamily & (byte)Win32.TMPF_TRUETYPE) != 0)
						{
							Win32.OUTLINETEXTMETRIC fontMetrics = new Win32.OUTLINETEXTMETRIC();
							Win32.GetOutlineTextMetrics(c1Text.MeasurementDc, ref fontMetrics);
                            LineGap = (int)fontMetrics.otmLineGap;
						}
						else
							LineGap = 0;

						Win32.SelectObject(c1Text.MeasurementDc, hFontOld);
					}
				}
				else
				{
					FontAscent = ScriptFontAscent;
					FontHeight = ScriptFontHeight;
					LineGap = 0;
				}
			}

			#endregion

			#region Base methods

			/// <summary>
			/// Only a font this item owns is disposed, and the field is cleared after disposing.
			/// </summary>
			public override void Dispose()
			{
                if (_font != null && _disposeFont)
                {
                    _font.Dispose();
                    _font = null;
                }
			}

			/// <summary>
			/// Performs item preparations before the layout. Calculates the char positions and text extension,
			/// allocates fonts for both internal and external usage.
			/// </summary>
			public override void Prepare(C1TextBase c1Text)
			{
				// The base preparation runs first. Font parameters are measured on MeasurementDc,
				// which InternalMeasure holds when it calls Prepare.
				base.Prepare(c1Text);
				CalculateFontParams((C1Text)c1Text);
			}

			/// <summary>
			/// Gets the font with which text is painted.
			/// </summary>
			public override Style.FontRef GetFont()
			{
				// Returns a new Font with this item's name and charset but the style font's size,
				// style, unit and vertical flag.
				return new Style.FontRef(new Font(
					_fontName,
					_font.Size,
					_font.Style,
					_font.Unit,
					_fontGdiCharSet,
					_font.GdiVerticalFont), true);
			}


			#endregion

			/// <summary>
			/// Scales the average width from the creation DPI to dpiX; for example, 8 px at 96
			/// becomes 50 at 600.
			/// </summary>
			public int GetAverageCharWidth(C1Text c1Text, float dpiX)
			{
				return Utils.Round(_aveCharWidth * dpiX / c1Text.DocumentCreationDpi);
			}
			#region Properties

			/// <summary>
			/// The flags are set in CalculateFontParams.
			/// </summary>
			public bool IsTrueTypeFont
            {
                get { return Utils.GetFlag(_flags, c_flgIsTrueTypeFont); }
                set { Utils.SetFlag(ref _flags, c_flgIsTrueTypeFont, value); }
            }

            public bool IsFixedFont
            {
                get { return Utils.GetFlag(_flags, c_flgIsFixedFont); }
                set { Utils.SetFlag(ref _flags, c_flgIsFixedFont, value); }
            }

            public Font Font 
			{
				get { return _font; }
			}

			public override string FontFamilyName
			{
				get { return _fontName; }
			}

			public override FontStyle FontStyle
			{
				get { return _font.Style; }
			}

			public byte FontGdiCharSet
			{
				get { return _fontGdiCharSet; }
			}

			#endregion

		}


		#endregion

		#region class ObjectItem

		protected class ObjectItem : C1TextBase<int>.ObjectItem
		{
			public ObjectItem(C1Text c1Text, Style style, IC1TextInlineObject obj, int from, C1Hyperlink hyperlink, C1LinkTarget linkTarget)
				: base(c1Text, style, obj, from, hyperlink, linkTarget)
			{
			}

			/// <summary>
			/// Converts the object's size from document units to pixels at the creation DPI and
			/// stores it as Width and Height for layout.
			/// </summary>
			public override void Prepare(C1TextBase c1Text)
			{
				base.Prepare(c1Text);
				C1.FenleVel.SizeD size = Object.GetSize();
				Width = Utils.Round(Utils.ConvertUnits(size.Width, UnitTypeEnum.Document, UnitTypeEnum.Pixel, 0, c1Text.DocumentCreationDpi));
				Height = Utils.Round(Utils.ConvertUnits(size.Height, UnitTypeEnum.Document, UnitTypeEnum.Pixel, 0, c1Text.DocumentCreationDpi));
			}
		}

		#endregion
	}
	#endregion
}
