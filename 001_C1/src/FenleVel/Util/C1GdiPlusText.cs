/*
 * Lays out and paints multi-line, possibly rotated rich text with GDI+ as the concrete form of
 * C1TextBase<double>. InternalMeasure converts limits into layout units and prepares every item
 * inside a GraphicsContext. It then fixes the length each line may take along the rotated
 * direction, splits the text into lines, and measures each line's height, ascent, tab stops and
 * justification. Next it places the line centers by the lines' alignment and records the fitted
 * size, line count and character count. InternalDraw, the fragment queries and the character-point
 * queries all reuse those centers, widths and tab stops. They rotate about each line center and
 * convert back into the caller's unit.
 */
using System;
using System.Drawing;
using C1.Util.Win;
using System.Drawing.Drawing2D;

namespace C1.FenleVel.Util
{
	internal partial class C1GdiPlusText : C1TextBase<double>
	{
		/// <summary>
		/// MeasureTrailingSpaces makes trailing spaces count in widths, which the tab and
		/// justification arithmetic relies on. NoWrap and NoClip are set because lines are already
		/// broken by this class before GDI+ sees them.
		/// </summary>
		internal const StringFormatFlags c_FormatFlags = StringFormatFlags.MeasureTrailingSpaces | StringFormatFlags.NoWrap | StringFormatFlags.NoClip;

		/// <summary>
		/// Built once with 0.02 in the static constructor. Every layout comparison in this class
		/// goes through it rather than through plain operators.
		/// </summary>
		private static Utils.FC s_FC;

		internal StringFormat SF
		{
			get
			{
				// These static formats are shared by all instances. Code that needs tab stops or a
				// direction flag first copies them, as the range methods do.
				return VerticalText ? s_VerticalSF : s_SF;
			}
		}
		private static StringFormat s_SF, s_VerticalSF;

		static C1GdiPlusText()
		{
			s_FC = new Utils.FC(0.02);
			// GenericTypographic is used as the base so measured widths leave out the padding GDI+
			// adds with its default format, and adjacent range widths add up.
			s_SF = new StringFormat(StringFormat.GenericTypographic);
			s_VerticalSF = new StringFormat(StringFormat.GenericTypographic);
			s_SF.FormatFlags = C1GdiPlusText.c_FormatFlags;
			s_VerticalSF.FormatFlags = C1GdiPlusText.c_FormatFlags | StringFormatFlags.DirectionVertical;
		}

		#region Conversion methods

		/// <summary>
		/// Converts a value from the caller's resolved unit into the layout units used internally,
		/// at the document creation DPI. ConvertToDocument does the reverse.
		/// </summary>
		private double ConvertFromDocument(double value)
		{
			return Utils.ConvertUnits(value, m_DocumentResolvedUnit, UnitTypeEnum.Document, m_DocumentCreationDpi, 0);
		}
		/// <summary>
		/// Scales a layout width by 24 over the font size in points. For example, 300 at 12 pt
		/// gives 300 * 72 / 3 / 12 = 600.
		/// </summary>
		private double ConvertToEm100(double v, float fontSizeInPoints)
		{
			return v * 72.0 / 3.0 / fontSizeInPoints;
		}

		private double ConvertToDocument(double value)
		{
			return Utils.ConvertUnits(value, UnitTypeEnum.Document, m_DocumentResolvedUnit, 0, m_DocumentCreationDpi);
		}

		private PointD ConvertToDocument(PointD value)
		{
			return Utils.ConvertUnits(value, UnitTypeEnum.Document, m_DocumentResolvedUnit, 0, 0, this.m_DocumentCreationDpi, this.m_DocumentCreationDpi);
		}

		#endregion

		#region Tools

		private void CheckFittedLines(double space, out double fittedSize, out int fittedCount)
		{
			fittedSize = 0.0;
			fittedCount = 0;

			double spacingLineSize = 0.0;
			double lineSize = 0.0;

			fittedCount = 0;
			while (fittedCount < m_Lines.Count)
			{
				Line line = (Line)m_Lines[fittedCount];
				double lineSpacingSize = GetLineSpacingRotatedHeight(line);
				double size = line.RotatedHeight;
				if (s_FC.G(fittedSize + lineSpacingSize, space) ||
					s_FC.G(fittedSize + size, space))
				{
					if (s_FC.G(fittedSize + size, space))
					{
						fittedSize -= spacingLineSize - lineSize;
					}
					else
					{
						fittedSize += size;
						fittedCount++;
					}
					fittedSize = ConvertToDocument(fittedSize);
					return;
				}
				fittedSize += lineSpacingSize;
				spacingLineSize = lineSpacingSize;
				lineSize = size;

				fittedCount++;
			}
			// All lines fit: the total drops the last line's spacing and adds its bare height
			// instead.
			fittedCount = m_Lines.Count;
			fittedSize = ConvertToDocument(fittedSize - spacingLineSize + lineSize);
		}

		private double GetLineTextIndent(int lineIndex)
		{
			if (lineIndex == 0 && this.IsNewParagraph ||
				lineIndex > 0 && m_Lines[lineIndex - 1].CrLf)
			{
				if (!s_FC.LEQ(this._textIndent, 0))
				{
					return this._textIndent;
				}
				return 0;
			}
			else
			{
				if (!s_FC.LEQ(this._textIndent, 0))
				{
					return 0;
				}
				return Math.Abs(this._textIndent);
			}
		}

		private double GetLineSpacingRotatedHeight(Line line)
		{
			return line.RotatedHeight * LineSpacing;
		}

		/// <summary>
		/// Returns the advance along the reading direction, which is the Height for vertical text.
		/// The int.MaxValue layout width keeps GDI+ from wrapping.
		/// </summary>
		private float MeasureStringWidth(Graphics g, string s, Font font, StringFormat sf)
		{
			SizeF size = ToPageUnits(g, g.MeasureString(s, font, int.MaxValue, sf));
			if (VerticalText)
			{
				return size.Height;
			}
			else
			{
				return size.Width;
			}
		}

		/// <summary>
		/// Objects report their own width. Text is measured as one string with the item's RealFont
		/// and the shared format, so tab stops play no part here.
		/// </summary>
		private double GetTextRangeWidth(ItemBase item, int from, int length)
		{
			if (item is ObjectItem)
			{
				return ((ObjectItem)item).Width;
			}
			else
			{
				string str = this.Substring(from, length);
				TextItem ti = (TextItem)item;
				return this.MeasureStringWidth(this.m_DocumentCreationGraphics, str, ti.RealFont, this.SF);
			}
		}

		private RectangleD GetCharRect(Line line, LineRange range, int charIndex)
		{
			if (range is LineObjectRange)
			{
				LineObjectRange objRange = (LineObjectRange)range;
				return new RectangleD(0, 0, objRange.Width, objRange.Height);
			}
			return ((LineTextRange)range).GetCharRect(this, line, charIndex);
		}

		#endregion

		/// <summary>
		/// Measures a character span that may cross items, one item at a time since each item has
		/// its own font. A length of -1 runs to the end of the last item. For example, a span from
		/// item 2 offset 3 to item 4 offset 1 measures the rest of item 2, all of item 3 and the
		/// first two characters of item 4.
		/// </summary>
		private double GetTextWidth(int from, int length)
		{
			int itemFrom, subItemFrom;
			this.GetItemByCharIndex(from, out itemFrom, out subItemFrom);

			int itemTo, subItemTo;
			if (length == -1)
			{
				itemTo = this.m_Items.Count - 1;
				subItemTo = this.m_Items[itemTo].Length - 1;
			}
			else
			{
				this.GetItemByCharIndex(from + length - 1, out itemTo, out subItemTo);
			}

			double width;
			if (itemFrom == itemTo)
			{
				width = this.GetTextRangeWidth(m_Items[itemFrom], from, length);
			}
			else
			{
				width = this.GetTextRangeWidth(m_Items[itemFrom], m_Items[itemFrom].From + subItemFrom, m_Items[itemFrom].Length - subItemFrom);
				for (int i = itemFrom + 1; i < itemTo; i++)
				{
					width += this.GetTextRangeWidth(m_Items[i], m_Items[i].From, m_Items[i].Length);
				}
				width += this.GetTextRangeWidth(m_Items[itemTo], m_Items[itemTo].From, subItemTo + 1);
			}

			return width;
		}

		/// <summary>
		/// Breaks the text into wrapped lines. The current x position starts at the indent and
		/// moves through characters and tab stops under each stop's alignment. The line ends at
		/// CR/LF or at the first character that would pass m_TextAlignSize. FindLineBreak then
		/// adjusts the break, the terminator is skipped, trailing spaces are counted and a Line is
		/// added.
		/// </summary>
		private void BuildLinesWrap()
		{
			int lineNoSpacesEnd;
			int lineStart = 0;
			while (lineStart < m_TextAsString.Length)
			{
				int lineRangesStart = lineStart;
				int segmentStart = lineStart;
				TabAlignmentEnum alignment = TabAlignmentEnum.Left;
				double lastEndOfLinePos = this.GetLineTextIndent(this.m_Lines.Count);
				double prevEndOfLinePos = lastEndOfLinePos;
				double nextEndOfLinePos = lastEndOfLinePos;
				double currentRangeWidth = lastEndOfLinePos;
				// Starts at 1 so that a line where not even the first character fits still
				// consumes at least one step, and the outer loop cannot stall.
				int addedChars = 1;
				while (lineStart < m_TextAsString.Length && 
					m_TextAsString[lineStart] != '\r' && m_TextAsString[lineStart] != '\n')
				{
					char ch = m_TextAsString[lineStart];
					// A tab jumps to the first stop that is not at or before the current position.
					// A stop past the align size, or a missing default stop, consumes the tab and
					// ends the line. The default stop is four times the height of the font at the
					// tab.
					if (ch == '\t')
					{
						int tabIndex;
						for (tabIndex = 0; tabIndex < m_TabPositions.Count; tabIndex++)
						{
							if (!s_FC.LEQ(this.GetTabPosition(tabIndex), currentRangeWidth))
								break;
						}
						if (tabIndex < m_TabPositions.Count)
						{
							// Exists next tab stop.
							if (s_FC.G(this.GetTabPosition(tabIndex), m_TextAlignSize))
							{
								lineStart++;
								break;
							}
							prevEndOfLinePos = currentRangeWidth;
							nextEndOfLinePos = this.GetTabPosition(tabIndex);
							alignment = m_TabPositions[tabIndex].Alignment;
						}
						else
						{
							int itemIndex, itemOffs;
							this.GetItemByCharIndex(lineStart, out itemIndex, out itemOffs);
							double defaultTabStop = (((TextItem)m_Items[itemIndex])).RealFont.GetHeight(this.m_DocumentCreationGraphics) * 4;
							if (s_FC.G(currentRangeWidth + defaultTabStop, m_TextAlignSize))
							{
								lineStart++;
								break;
							}
							prevEndOfLinePos = currentRangeWidth;
							nextEndOfLinePos = currentRangeWidth + defaultTabStop;
							alignment = TabAlignmentEnum.Left;
						}

						// Position moves to the stop, and the measured segment restarts after the
						// tab.
						currentRangeWidth = nextEndOfLinePos;
						segmentStart = lineStart = lineStart + 1;
					}
					else
					{
						byte surrogate;
						GetCharInfo(m_TextAsString, lineStart, out addedChars, out surrogate);
						// Width of the segment since the last tab, through this character.
						// addedChars from GetCharInfo is the step taken past it.
						double width = GetTextWidth(segmentStart, lineStart - segmentStart + addedChars);

						// Center: the segment is centered on the stop while its left half stays
						// right of the previous position. With stop 200 and previous end 150,
						// width 60 ends at 230, but width 120 flows from 150 and ends at 270.
						// Right: the segment ends at the stop while it fits before it. Left: the
						// segment starts at the stop.
						switch (alignment)
						{
							case TabAlignmentEnum.Center:
								if (s_FC.GEQ(nextEndOfLinePos - width / 2, prevEndOfLinePos))
								{
									currentRangeWidth = nextEndOfLinePos + width / 2;
								}
								else
								{
									currentRangeWidth = prevEndOfLinePos + width;
								}
								break;
							case TabAlignmentEnum.Right:
								if (s_FC.GEQ(nextEndOfLinePos - width, prevEndOfLinePos))
								{
									currentRangeWidth = nextEndOfLinePos;
								}
								else
								{
									currentRangeWidth = prevEndOfLinePos + width;
								}
								break;
							default:
								currentRangeWidth = nextEndOfLinePos + width;
								break;
						}
						// Overflow ends the line without consuming this character.
						if (s_FC.G(currentRangeWidth, m_TextAlignSize))
							break;

						lineStart += addedChars;
					}
				}

				bool hasCrLf = lineStart < m_TextAsString.Length &&
					(m_TextAsString[lineStart] == '\r' || m_TextAsString[lineStart] == '\n');

				// The line ended by overflow rather than by a terminator or the end of the text.
				// If nothing fit, one character is taken anyway. Otherwise FindLineBreak moves
				// lineStart back within the line.
				if (lineStart < m_TextAsString.Length && m_TextAsString[lineStart] != '\r' && m_TextAsString[lineStart] != '\n')
				{
					if (lineStart == lineRangesStart)
					{
						lineStart += addedChars;
					}
					else
					{
						FindLineBreak(lineRangesStart, ref lineStart);
					}
				}

				int lineContentEnd = lineStart;

				// Whatever FindEndOfLineBreak steps over is counted in length but not in
				// lengthNoCrLf.
				FindEndOfLineBreak(m_TextAsString, ref lineStart);

				// get number of spaces in the line
				lineNoSpacesEnd = lineContentEnd;
				while (lineNoSpacesEnd > lineRangesStart && m_TextAsString[lineNoSpacesEnd - 1] == ' ')
					lineNoSpacesEnd--;

				m_Lines.Add(this.CreateLine(lineRangesStart,
					lineContentEnd - lineRangesStart, 
					lineStart - lineRangesStart, 
					lineNoSpacesEnd - lineRangesStart,
					hasCrLf));
			}
		}

		/// <summary>
		/// Steps the character and in-range cursor. At the end of a range it skips any empty
		/// ranges, resets the in-range index to 0 and returns true to signal a range boundary.
		/// rangeIndex can then equal line.Count after the last range.
		/// </summary>
		private bool NextCharInLine(Line line, ref int charIndex, ref int rangeIndex, ref int charIndexInRange)
		{
			charIndex++;
			charIndexInRange++;
			if (charIndexInRange < line[rangeIndex].Length)
				return false;

			do
			{
				rangeIndex++;
			}
			while (rangeIndex < line.Count && line[rangeIndex].Length == 0);

			charIndexInRange = 0;

			return true;
		}

		private double GetTabPosition(int tabIndex)
		{
			return ConvertFromDocument(m_TabPositions[tabIndex].Position);
		}

		/// <summary>
		/// Sets the width of each range and of the line. Without tabs each range is measured whole.
		/// With tabs the layout of BuildLinesWrap is replayed range by range, and each tab becomes
		/// a stop on the range holding it so GDI+ draws it at the same place. For justified lines,
		/// each space after the last tab then becomes a stop widened by an equal share of the
		/// leftover room.
		/// </summary>
		private void CalculateLineWidth(int lineIndex)
		{
			Line line = (Line)m_Lines[lineIndex];

			int lengthOfTextWithoutCrLf = GetLineTextLength(line);
			int charIndexWithoutCrLfEnd = line.From + lengthOfTextWithoutCrLf;

			// The cursor starts one character before the line, so the first NextCharInLine call
			// lands on index 0 of range 0.
			int charIndex = line.From - 1;
			int rangeIndex = 0;
			int charIndexInRange = -1;

			int lastTabCharIndex = -1;
			int lastTabRangeIndex = -1;
			int lastTabCharIndexInRange = -1;

			int numSpaces = 0;

			bool seenTab = false;
			for (int i = line.From; i < charIndexWithoutCrLfEnd && !seenTab; i++)
			{
				if (m_TextAsString[i] == '\t')
					seenTab = true;
			}

			if (!seenTab)
			{
				line.Width = 0;
				foreach (LineRangeBase rangeBase in line)
				{
					LineTextRange range = rangeBase as LineTextRange;
					if (range != null)
					{
						string str = this.Substring(line.From + range.From, range.Length);
						range.Width = MeasureStringWidth(m_DocumentCreationGraphics, str, range.Item.RealFont, this.SF);
						line.Width += range.Width;
					}
					else
					{
						line.Width += ((LineObjectRange)rangeBase).Width;
					}
				}

				// Reset so justification walks the whole line from before its first character.
				charIndex = line.From - 1;
				rangeIndex = 0;
				charIndexInRange = -1;

				for (int i = line.From; i < charIndexWithoutCrLfEnd; i++)
				{
					if (m_TextAsString[i] == ' ')
						numSpaces++;
				}
			}
			else
			{
				double startOfLinePos = this.GetLineTextIndent(lineIndex);
				double prevEndOfRangePos = startOfLinePos;
				double prevRangeWidth = 0;
				double currentRangeStart = startOfLinePos; // current position
				double nextEndOfLinePos = startOfLinePos;
				TabAlignmentEnum alignment = TabAlignmentEnum.Left;
				char fillChar = ' ';
				double prevEndOfLinePos = startOfLinePos;
				double currentRangeEndPos = startOfLinePos;
				double currentRangeWidth = 0;
				double itemRangeCurrentWidth = 0;
				double width = 0;
				int itemRangeStart = 0;

				bool currentRangeExceedsSpace = false;
				charIndex = line.From;
				rangeIndex = 0;
				charIndexInRange = 0;
				while (charIndex < charIndexWithoutCrLfEnd)
				{
					char ch = m_TextAsString[charIndex];

					if (ch == '\t')
					{
						// Closes the previous tab. Its stop is placed where the text after it now
						// starts, measured from where that tab's range began. The gap stored when
						// that range ended may have shrunk since, because a centered or
						// right-aligned segment moves left as text joins it. The difference is
						// taken off the range width.
						if (lastTabRangeIndex >= 0)
						{
							LineTextRange tabRange = line[lastTabRangeIndex] as LineTextRange;
							tabRange.AddTabStop(lastTabCharIndexInRange, currentRangeEndPos - currentRangeWidth - prevEndOfRangePos, fillChar);
							tabRange.Width -= (prevRangeWidth - (currentRangeEndPos - prevEndOfLinePos - currentRangeWidth));
						}

						int tabIndex;
						for (tabIndex = 0; tabIndex < m_TabPositions.Count; tabIndex++)
						{
							if (!s_FC.LEQ(this.GetTabPosition(tabIndex), currentRangeEndPos))
								break;
						}

						if (tabIndex < m_TabPositions.Count)
						{
							// Exists next tab stop.
							nextEndOfLinePos = this.GetTabPosition(tabIndex);
							alignment = m_TabPositions[tabIndex].Alignment;
							fillChar = m_TabPositions[tabIndex].FillChar;
						}
						else
						{
							// Same default stop as in BuildLinesWrap: four times the height of the
							// font of the range that holds the tab.
							TextItem textItem = ((LineTextRange)line[rangeIndex]).Item;
							double defaultTabStop = textItem.RealFont.GetHeight(this.m_DocumentCreationGraphics) * 4;
							nextEndOfLinePos = currentRangeEndPos + defaultTabStop;
							alignment = TabAlignmentEnum.Left;
							fillChar = ' ';
						}

						// A new segment begins after this tab. numSpaces restarts so justification
						// counts only the spaces after the last tab.
						currentRangeExceedsSpace = false;
						lastTabCharIndex = charIndex;
						lastTabRangeIndex = rangeIndex;
						lastTabCharIndexInRange = charIndexInRange;
						prevEndOfRangePos = currentRangeStart;
						prevEndOfLinePos = currentRangeEndPos;
						currentRangeEndPos = nextEndOfLinePos;
						currentRangeWidth = 0;
						itemRangeCurrentWidth = 0;
						itemRangeStart = charIndexInRange + 1;
						numSpaces = 0;
					}
					else
					{
						if (m_TextAsString[charIndex] == ' ')
							numSpaces++;
						LineRangeBase currentRange = line[rangeIndex];
						// Measures from the segment start within the current range up to this
						// character. Widths of earlier ranges in the same segment are held in
						// itemRangeCurrentWidth.
						width = GetTextRangeWidth(currentRange.Item, line.From + currentRange.From + itemRangeStart, charIndexInRange - itemRangeStart + 1);
						currentRangeWidth = itemRangeCurrentWidth + width;
						switch (alignment)
						{
							case TabAlignmentEnum.Center:
								if (s_FC.GEQ(nextEndOfLinePos - currentRangeWidth / 2, prevEndOfLinePos))
								{
									currentRangeEndPos = nextEndOfLinePos + currentRangeWidth / 2;
								}
								else
								{
									currentRangeEndPos = prevEndOfLinePos + currentRangeWidth;
									currentRangeExceedsSpace = true;
								}
								// When the segment has reached a range other than the tab's own,
								// that range's start is worked back from the aligned end, since
								// alignment may have moved it.
								if (lastTabRangeIndex != rangeIndex)
									if (lastTabRangeIndex >= 0)
										currentRangeStart = currentRangeEndPos - width;
								break;
							case TabAlignmentEnum.Right:
								if (s_FC.GEQ(nextEndOfLinePos - currentRangeWidth, prevEndOfLinePos))
								{
									currentRangeEndPos = nextEndOfLinePos;
								}
								else
								{
									currentRangeEndPos = prevEndOfLinePos + currentRangeWidth;
									currentRangeExceedsSpace = true;
								}
								if (lastTabRangeIndex != rangeIndex)
									if (lastTabRangeIndex >= 0)
										currentRangeStart = currentRangeEndPos - width;
								break;
							default:
								currentRangeEndPos = nextEndOfLinePos + currentRangeWidth;
								break;
						}
					}

					// On a range boundary the finished range gets the span from its start to the
					// current end. For the tab's own range the gap is kept for the correction made
					// at the next tab.
					int lastRangeIndex = rangeIndex;
					if (NextCharInLine(line, ref charIndex, ref rangeIndex, ref charIndexInRange))
					{
						LineTextRange lineRange = line[lastRangeIndex] as LineTextRange;
						if (lineRange != null)
						{
							lineRange.Width = currentRangeEndPos - currentRangeStart;
							if (lastRangeIndex == lastTabRangeIndex)
								prevRangeWidth = currentRangeEndPos - prevEndOfLinePos - currentRangeWidth;
						}
						currentRangeStart = currentRangeEndPos;
						itemRangeCurrentWidth += width;
						itemRangeStart = charIndexInRange;
					}
				}

				if (lastTabRangeIndex >= 0)
				{
					LineTextRange range = (line[lastTabRangeIndex] as LineTextRange);
					// Closes the last tab as in the loop above. When its segment could not keep
					// the alignment, one more unit is added to the stop.
					double strWidth = currentRangeEndPos - currentRangeWidth - prevEndOfRangePos;
					if (currentRangeExceedsSpace)
						strWidth++;
					range.AddTabStop(lastTabCharIndexInRange, strWidth, fillChar);
					range.Width -= (prevRangeWidth
						- (currentRangeEndPos - prevEndOfLinePos - currentRangeWidth));
				}

				line.Width = currentRangeEndPos - startOfLinePos;

				// Justification continues after the last tab.
				charIndex = lastTabCharIndex;
				rangeIndex = lastTabRangeIndex;
				charIndexInRange = lastTabCharIndexInRange;
			}

			// Under Justify, a line with no spaces in its justifiable part is left as measured.
			if (numSpaces <= 0 && m_TextAlign == AlignmentEnum.Justify)
				return;

			// The last line is justified only with JustifyLastLine or ForceJustifyOfLastLine. A
			// line ending in CR/LF is justified only with JustifyEndOfLines.
			bool lineIsJustified = m_TextAlign == AlignmentEnum.Justify || m_TextAlign == AlignmentEnum.JustifyChars;
			if (lineIsJustified)
			{
				if (lineIndex == m_Lines.Count - 1)
				{
					lineIsJustified = JustifyLastLine || ForceJustifyOfLastLine;
				}
				else if (line.CrLf)
				{
					lineIsJustified = JustifyEndOfLines;
				}
			}

			if (!lineIsJustified)
				return;

			// Leftover room is shared equally among spaces. Align size 1000, width 880, indent 20
			// and 4 spaces give 25 per space.
			double toAddPerSpace = (this.m_TextAlignSize - line.Width - GetLineTextIndent(lineIndex)) / numSpaces;

			NextCharInLine(line, ref charIndex, ref rangeIndex, ref charIndexInRange);
			int lastReplaceStartIndex = charIndexInRange;
			bool modified = false;

			while (charIndex < charIndexWithoutCrLfEnd)
			{
				// Each space becomes a stop at the measured width of the range text through it,
				// plus the share. The measurement already treats earlier spaces in the range as
				// tabs, so earlier widening is included, and AddTabStop turns the width into an
				// offset from the previous stop.
				if (m_TextAsString[charIndex] == ' ')
				{
					LineTextRange textRange = ((LineTextRange)line[rangeIndex]);
					double widthForJustify = textRange.GetWidthForJustify(this, line, charIndexInRange + 1, lastReplaceStartIndex, charIndexInRange - lastReplaceStartIndex);
					textRange.AddTabStop(charIndexInRange, widthForJustify + toAddPerSpace, ' ');
					modified = true;
				}

				int lastRangeIndex = rangeIndex;
				// A range that gained justification stops is measured again, with all its spaces
				// as tabs, to give its new width.
				if (this.NextCharInLine(line, ref charIndex, ref rangeIndex, ref charIndexInRange))
				{
					if (modified)
					{
						LineTextRange textRange = ((LineTextRange)line[lastRangeIndex]);
						textRange.Width = textRange.GetWidthForJustify(this, line, textRange.Length, lastReplaceStartIndex, textRange.Length - lastReplaceStartIndex);
					}
					modified = false;
					lastReplaceStartIndex = charIndexInRange;
				}
			}
		}

		/// <summary>
		/// For each line this takes the tallest range height and ascent, then calls
		/// CalculateLineWidth and places every range vertically. If a range rises above the line
		/// top, the line is shifted down, and the line grows to cover all ranges. The line's extent
		/// along the stacking axis is then derived. The method also tracks the widest line, the
		/// tallest line and the right bound with indent, and sums the stacked height, with spacing
		/// on every line but the last.
		/// </summary>
		private void MeasureLines()
		{
			this.BuildLinesRanges();
			this.m_MaxRightBound = 0;
			this.m_MaxLineWidth = 0;
			this.m_MaxLineHeight = 0;
			this.m_SummaryHeight = 0;
			for (int lineIndex = 0; lineIndex < m_Lines.Count; lineIndex++)
			{
				Line line = (Line)m_Lines[lineIndex];
				line.Height = 0;
				line.Width = 0;
				line.Ascent = 0;

				// Measure range heights and ascents.
				for (int rangeIndex = 0; rangeIndex < line.Count; rangeIndex++)
				{
					LineRange range = (LineRange)line[rangeIndex];

					((LineRange)line[rangeIndex]).MeasureHeight(line, this);

					if (range.Height > line.Height)
						line.Height = range.Height;
					if (range.Ascent > line.Ascent)
						line.Ascent = range.Ascent;
				}

				// calculate the line width including tab positions.
				CalculateLineWidth(lineIndex);

				// Measure vertical positions of ranges in line.
				double minRangeTop = double.MaxValue;
				double maxRangeBottom = double.MinValue;
				foreach (LineRangeBase rangeBase in line)
				{
					LineRange range = (LineRange)rangeBase;
					range.MeasureTop(line, ref minRangeTop, ref maxRangeBottom);
				}

				// Only a negative top causes a shift; any other value is treated as 0.
				if (s_FC.GEQ(minRangeTop, 0))
				{
					minRangeTop = 0;
				}

				// align line relative to line ascent
				if (s_FC.L(minRangeTop, 0))
				{
					foreach (LineRangeBase rangeBase in line)
					{
						LineRange range = (LineRange)rangeBase;
						range.TopInLine -= minRangeTop;
					}
				}

				// calculate line height
				if (s_FC.GEQ(line.Height, maxRangeBottom))
				{
					maxRangeBottom = line.Height;
				}

				// Calculate full line height.
				if (s_FC.L(line.Height, maxRangeBottom - minRangeTop))
				{
					line.Height = maxRangeBottom - minRangeTop;
				}

				// Calculate line height and for changed direction.
				if (m_HorzDirection == 0)
				{
					// A tilted line takes more room along the stacking axis: a 30-high line at a
					// cosine of 0.866 takes about 34.6.
					line.RotatedHeight = Math.Abs(line.Height / m_Cos);
				}
				else
				{
					line.RotatedHeight = Math.Abs(line.Height / m_Sin);
				}

				if (s_FC.L(m_MaxLineWidth, line.Width))
					m_MaxLineWidth = line.Width;

				if (s_FC.L(m_MaxLineHeight, line.Height))
					m_MaxLineHeight = line.Height;

				// Max right bound accounting the full line width, but not rotations on
				// the angle.
				double decSize = GetLineTextIndent(lineIndex);
				if (s_FC.L(m_MaxRightBound, line.Width + decSize))
					m_MaxRightBound = line.Width + decSize;

				if (lineIndex == m_Lines.Count - 1)
				{
					// The last line in the text measured relative to the rotated normal
					// (not to the specified normal!) direction.
					m_SummaryHeight += line.RotatedHeight;
				}
				else
				{
					// Not last lines in the text measured relative to the 
					// rotated normal direction (not to the specified normal!),
					// line spacing accounted.
					m_SummaryHeight += GetLineSpacingRotatedHeight(line);
				}
			}
		}

		/// <summary>
		/// Rotates a point by the angle whose cosine and sine are cached in m_Cos and m_Sin.
		/// </summary>
		private PointD RotatePoint(PointD point)
		{
			return
				new PointD(point.X * m_Cos - point.Y * m_Sin,
							point.X * m_Sin + point.Y * m_Cos);
		}

		/// <summary>
		/// Builds the rectangle corners with y pointing up, so the bottom is top minus height, and
		/// rotates them. It then flips each y around lineCenterY, shifts x by lineCenterX and adds
		/// the offsets.
		/// </summary>
		private void RotateLineRect(double lineCenterX, double lineCenterY, double rectOffsetX, double rectOffsetY, double left, double top, double width, double height, out PointD topLeft, out PointD topRight, out PointD bottomRight, out PointD bottomLeft)
		{
			topLeft = PointD.Empty;
			topRight = PointD.Empty;
			bottomRight = PointD.Empty;
			bottomLeft = PointD.Empty;

			topLeft.X = left;
			topLeft.Y = top;
			bottomRight.X = left + width;
			bottomRight.Y = top - height;
			topRight.X = bottomRight.X;
			topRight.Y = topLeft.Y;
			bottomLeft.X = topLeft.X;
			bottomLeft.Y = bottomRight.Y;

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
		/// Sets the line's horizontal span by text alignment, with AutoTextSize treated as Min.
		/// Centered: align 1000, indent 20 and width 500 give X = 20 + 240 = 260. Justified lines
		/// span from the indent to the align size. The vertical span is centered on CenterY.
		/// </summary>
		private RectangleD GetLineRect(int lineIndex)
		{
			RectangleD lineRect = new RectangleD();

			double decSize = GetLineTextIndent(lineIndex);

			Line line = (Line)m_Lines[lineIndex];
			switch (this.AutoTextSize ? AlignmentEnum.Min : m_TextAlign)
			{
				case C1TextBase.AlignmentEnum.Max:
					lineRect.X = m_TextAlignSize - line.Width;
					lineRect.Width = line.Width;
					break;
				case C1TextBase.AlignmentEnum.Center:
					lineRect.X = decSize + (m_TextAlignSize - decSize - line.Width) / 2;
					lineRect.Width = line.Width;
					break;
				case C1TextBase.AlignmentEnum.Justify:
				case C1TextBase.AlignmentEnum.JustifyChars:
					lineRect.X = decSize;
					lineRect.Width = m_TextAlignSize - decSize;
					break;
				default:
					lineRect.X = decSize;
					lineRect.Width = line.Width;
					break;
			}
			lineRect.Y = line.CenterY - line.Height / 2;
			lineRect.Height = line.Height;

			return lineRect;
		}


		/// <summary>
		/// Horizontal text: x counts from the left end of the line's align span, and y from the
		/// line top plus the range's TopInLine. Vertical text swaps the axes, with x measured
		/// inward from the line's right edge.
		/// </summary>
		private RectangleD GetRangeRect(Line line, LineRange range, double rangeStartPos, double width, double height)
		{
			if (VerticalText)
			{
				return new RectangleD(
					line.CenterX + line.Height / 2 - range.TopInLine - range.ScriptHeight,
					line.CenterY - m_TextAlignSize / 2 + rangeStartPos,
					height,
					width);
			}
			else
			{
				return new RectangleD(
					line.CenterX - m_TextAlignSize / 2 + rangeStartPos,
					line.CenterY - line.Height / 2 + range.TopInLine,
					width,
					height);
			}
		}


		/// <summary>
		/// Approximates the text block as widest line by total stacked height, with the two swapped
		/// when lines stack horizontally. The block is offset by both alignments, converted to
		/// pixels at the given DPI and moved to X, Y. Clipping is needed if the block leaves the
		/// clip rectangle inflated by one pixel.
		/// </summary>
		protected override bool InternalIsClippingNeeded(int X, int Y, Rectangle clipRect, float dpiX, float dpiY)
		{
			RectangleD textSize = RectangleD.Empty;
			if (m_HorzDirection == 0)
			{
				textSize.Width = m_MaxLineWidth;
				textSize.Height = m_SummaryHeight;
			}
			else
			{
				textSize.Width = m_SummaryHeight;
				textSize.Height = m_MaxLineWidth;
			}

			switch (m_TextAlign)
			{
				case C1TextBase.AlignmentEnum.Center:
					textSize.X = (m_TextAlignSize - textSize.Width) / 2;
					break;
				case C1TextBase.AlignmentEnum.Max:
				case C1TextBase.AlignmentEnum.Justify:
				case C1TextBase.AlignmentEnum.JustifyChars:
					textSize.X = m_TextAlignSize - textSize.Width;
					break;
			}

			switch (m_LinesAlign)
			{
				case C1TextBase.AlignmentEnum.Center:
					textSize.Y = (m_LinesAlignSize - textSize.Height) / 2;
					break;
				case C1TextBase.AlignmentEnum.Max:
				case C1TextBase.AlignmentEnum.Justify:
				case C1TextBase.AlignmentEnum.JustifyChars:
					textSize.Y = m_LinesAlignSize - textSize.Height;
					break;
			}

			{
				textSize = Utils.ConvertUnits(textSize, UnitTypeEnum.Document, UnitTypeEnum.Pixel, 0, 0, dpiX, dpiY);
				textSize.X += X;
				textSize.Y += Y;

				clipRect.Inflate(1, 1);
				if (!clipRect.Contains(Utils.Round(textSize)))
					return true;
			}
			return false;
		}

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
		/// The order matters. Items are prepared inside a GraphicsContext so their metrics come out
		/// in Document units. Directions and alignments come before the align size, which depends
		/// on the angle. Line building needs the align size, and MeasureLines needs the lines. The
		/// rotate offset, start position and line centers follow, then the fitted values.
		/// </summary>
		protected override void InternalMeasure(double maxWidth, double maxHeight, bool autoWidth, bool autoHeight)
		{
			this._textIndent = ConvertFromDocument(this.m_TextIndent);
			double maxWidthPixels = ConvertFromDocument(maxWidth);
			double maxHeightPixels = ConvertFromDocument(maxHeight);

			using (GraphicsContext g = new GraphicsContext(m_DocumentCreationGraphics))
			{
				foreach (ItemBase item in m_Items)
				{
					item.Prepare(this);
				}

				this.CalculateDirections(maxWidthPixels, maxHeightPixels, autoWidth, autoHeight);

				// Calculate the length of the text line along the normal.
				this.CalculateAlignments();

				// Lines along the x axis take the width and lines along the y axis take the
				// height. For other angles the tallest item's slanted extent is subtracted and the
				// rest is projected onto the line. For example, width 1000, height 40 and 30
				// degrees give (1000 - 20) / 0.866, about 1131.6.
				if (s_AngleFC.EQ(m_NormalAngle, 0) || s_AngleFC.EQ(m_NormalAngle, 180.0))
				{
					m_TextAlignSize = maxWidthPixels;
				}
				else if (s_AngleFC.EQ(m_NormalAngle, 90.0) || s_AngleFC.EQ(m_NormalAngle, 270.0))
				{
					m_TextAlignSize = maxHeightPixels;
				}
				else
				{
					// Get the max range height.
					double maxHeightOnNormal = 0;
					foreach (ItemBase item in m_Items)
					{
						if (item.Length > 0)
						{
							double rangeHeight;
							if (item is TextItem)
								rangeHeight = ((TextItem)item).Height;
							else
								rangeHeight = ((ObjectItem)item).Height;

							if (s_FC.G(rangeHeight, maxHeightOnNormal))
								maxHeightOnNormal = rangeHeight;
						}
					}
					if (m_HorzDirection == 0)
					{
						m_TextAlignSize = Math.Abs((maxWidthPixels - Math.Abs(maxHeightOnNormal * m_Sin)) / m_Cos);
					}
					else
					{
						m_TextAlignSize = Math.Abs((maxHeightPixels - Math.Abs(maxHeightOnNormal * m_Cos)) / m_Sin);
					}
				}

				// Algorithms of a multiline text measurement and layout depend on
				// wordwrap.
				if (AutoTextSize || !m_Style.GetWordWrap(Context))
				{
					BuildLinesWithoutWrap();
				}
				else
				{
					BuildLinesWrap();
				}

				this.MeasureLines();

				if (AutoTextSize)
				{
					// With automatic sizing the align size becomes the widest line plus its
					// indent.
					m_TextAlignSize = m_MaxRightBound;
				}

				// Calculate line center offset from rotation center.
				if (s_AngleFC.EQ((m_NormalAngle % 90), 0))
				{
					// Lines perpendicular or parallel not rotate their center.
					m_RotateOffset = 0;
				}
				else
				{
					// For autosize (because width can change) we should apply max right bound
					// as align size.
					double alignSize;

					if (AutoTextSize)
						alignSize = m_MaxRightBound;
					else
						alignSize = m_TextAlignSize;

					// In some cases this formula is incorrect:
					// 1. When rect is larger than line and text aligned by x center.
					// Its because we don't know the real line width.
					PointD topLeft = PointD.Empty;
					PointD topRight = PointD.Empty;

					topLeft.X = -alignSize / 2;
					topLeft.Y = m_MaxLineHeight / 2;
					topRight.X = alignSize + topLeft.X;
					topRight.Y = topLeft.Y;

					topLeft = RotatePoint(topLeft);
					topRight = RotatePoint(topRight);

					if (m_HorzDirection == 0)
					{
						double maxShift = Math.Max(Math.Abs(topLeft.Y), Math.Abs(topRight.Y));
						m_RotateOffset = Math.Abs(maxShift - Math.Abs(m_MaxLineHeight / m_Cos / 2));
					}
					else
					{
						double maxShift = Math.Max(Math.Abs(topLeft.X), Math.Abs(topRight.X));
						m_RotateOffset = Math.Abs(maxShift - Math.Abs(m_MaxLineHeight / m_Sin / 2));
					}
				}

				// Calculate the size of the summary text area along normal, acconting
				// line spacings. The last lines is measured not rotated along normal.
				double[] lineRotatedSpacingSizes = new double[m_Lines.Count];
				for (int j = 0; j < m_Lines.Count; j++)
				{
					Line line = (Line)m_Lines[j];
					if (j == m_Lines.Count - 1)
					{
						lineRotatedSpacingSizes[j] = line.RotatedHeight;
					}
					else
					{
						lineRotatedSpacingSizes[j] = GetLineSpacingRotatedHeight(line);
					}
				}

				if (m_HorzDirection == 0)
				{
					m_LinesAlignSize = maxHeightPixels - m_RotateOffset * 2;
				}
				else
				{
					m_LinesAlignSize = maxWidthPixels - m_RotateOffset * 2;
				}

				// Text that does not fit falls back to Min line alignment, so it starts at the
				// near edge.
				if (s_FC.GEQ(m_SummaryHeight, m_LinesAlignSize))
				{
					m_LinesAlign = AlignmentEnum.Min;
				}

				// A direction of 1 stacks lines forward from lineStartPos. Otherwise lines stack
				// backward from it, so the start is placed at the far end of the block.
				int vertHorzDirection;
				double maxSize;
				if (m_HorzDirection == 0)
				{
					vertHorzDirection = m_VertDirection;
					maxSize = maxHeightPixels;
				}
				else
				{
					vertHorzDirection = m_HorzDirection;
					maxSize = maxWidthPixels;
				}

				// Calculate the start of summary text area.
				double lineStartPos;
				switch (m_LinesAlign)
				{
					case C1TextBase.AlignmentEnum.Max:
						if (vertHorzDirection == 1)
						{
							lineStartPos = maxSize - m_SummaryHeight - m_RotateOffset;
						}
						else
						{
							lineStartPos = maxSize - m_RotateOffset;
						}
						break;
					case C1TextBase.AlignmentEnum.Center:
						// With maxSize 500, no offset and a summary height of 300, the block
						// starts at 100. A forward stack starts at 100 and a backward one at 400.
						double centeredPos = (maxSize - m_RotateOffset * 2 - m_SummaryHeight) / 2;

						if (vertHorzDirection == 1)
						{
							lineStartPos = centeredPos + m_RotateOffset;
						}
						else
						{
							lineStartPos = centeredPos + m_SummaryHeight + m_RotateOffset;
						}
						break;
					case C1TextBase.AlignmentEnum.Justify:
						// Modify line spacings.
						if (m_Lines.Count > 1)
						{
							// Room left over is spread across the gaps. Align size 500, summary
							// 400 and 3 lines add 50 to each of the first two advances.
							double sharedSpacing = (m_LinesAlignSize - m_SummaryHeight) / (m_Lines.Count - 1);
							for (int i = 0; i < m_Lines.Count - 1; i++)
							{
								lineRotatedSpacingSizes[i] += sharedSpacing;
							}
						}
						if (vertHorzDirection == 1)
						{
							lineStartPos = m_RotateOffset;
						}
						else
						{
							lineStartPos = maxSize - m_RotateOffset;
						}
						break;
					default:
						if (vertHorzDirection == 1)
						{
							lineStartPos = m_RotateOffset;
						}
						else
						{
							lineStartPos = m_SummaryHeight + m_RotateOffset;
						}
						break;
				}

				// The cross-axis coordinate of every line center is half the text extent. That is
				// the fitted width or height when sizing automatically, else the given maximum.
				PointD currentRelativePos;
				if (m_HorzDirection == 0)
				{
					double textWidth;
					if (autoWidth)
					{
						textWidth = Math.Abs(m_MaxRightBound * m_Cos) + Math.Abs(m_MaxLineHeight * m_Sin);
						m_FittedWidth = ConvertToDocument(textWidth);
					}
					else
					{
						textWidth = maxWidthPixels;
						m_FittedWidth = maxWidth;
					}
					currentRelativePos = new PointD(textWidth / 2, lineStartPos);
				}
				else
				{
					double textHeight;
					if (autoHeight)
					{
						textHeight = Math.Abs(m_MaxRightBound * m_Sin) + Math.Abs(m_MaxLineHeight * m_Cos);
						m_FittedHeight = ConvertToDocument(textHeight);
					}
					else
					{
						textHeight = maxHeightPixels;
						m_FittedHeight = maxHeight;
					}
					currentRelativePos = new PointD(lineStartPos, textHeight / 2);
				}

				// Calculate line centers.
				for (int i = 0; i < m_Lines.Count; i++)
				{
					Line line = (Line)m_Lines[i];
					// The direction fields act as signs. Each center sits half a rotated height
					// past the current position, then the position advances by the line's spaced
					// size.
					line.CenterX = currentRelativePos.X + m_HorzDirection * line.RotatedHeight / 2;
					line.CenterY = currentRelativePos.Y + m_VertDirection * line.RotatedHeight / 2;
					currentRelativePos.X += m_HorzDirection * lineRotatedSpacingSizes[i];
					currentRelativePos.Y += m_VertDirection * lineRotatedSpacingSizes[i];
				}

				// Everything fits when sizing automatically or when there is room. For
				// axis-aligned text CheckFittedLines counts the lines that fit. Other angles
				// report -1 lines and not all characters fitted.
				if (m_HorzDirection == 0)
				{
					if (autoHeight || s_FC.GEQ(m_LinesAlignSize, m_SummaryHeight))
					{
						m_FittedHeight = ConvertToDocument(m_SummaryHeight + m_RotateOffset * 2);
						m_FittedLineCount = m_Lines.Count;
						this.AllCharsFitted = true;
					}
					else if (s_AngleFC.EQ(m_NormalAngle, 0))
					{
						CheckFittedLines(maxHeightPixels, out m_FittedHeight, out m_FittedLineCount);
						this.AllCharsFitted = m_FittedLineCount >= m_Lines.Count;
					}
					else
					{
						m_FittedHeight = maxHeight;
						m_FittedLineCount = -1;
						this.AllCharsFitted = false;
					}
				}
				else
				{
					if (autoWidth || s_FC.GEQ(m_LinesAlignSize, m_SummaryHeight))
					{
						m_FittedWidth = ConvertToDocument(m_SummaryHeight + m_RotateOffset * 2);
						m_FittedLineCount = m_Lines.Count;
						this.AllCharsFitted = true;
					}
					else if (s_FC.EQ(m_NormalAngle, 90))
					{
						CheckFittedLines(maxWidthPixels, out m_FittedWidth, out m_FittedLineCount);
						this.AllCharsFitted = m_FittedLineCount >= m_Lines.Count;
					}
					else
					{
						m_FittedWidth = maxWidth;
						m_FittedLineCount = -1;
						this.AllCharsFitted = false;
					}
				}

				// The fitted character count sums whole line lengths, terminators included, before
				// CalculateFittedCharCount is called.
				if (m_FittedLineCount <= 0)
				{
					m_FittedCharCount = 0;
				}
				else
				{
					m_FittedCharCount = 0;
					for (int i = 0; i < m_FittedLineCount; i++)
					{
						m_FittedCharCount += m_Lines[i].Length;
					}
				}

				this.CalculateFittedCharCount();
			}
		}

		/// <summary>
		/// Offsets the line by alignment, with justified lines starting at the indent since their
		/// widths already fill the line. The line is rotated about its center and skipped when it
		/// misses the clip: an axis-aligned test at angle 0, a region test otherwise. Ranges are
		/// drawn in order, or in reverse for right-to-left, each starting where the previous ended.
		/// </summary>
		protected void DrawLine(System.Drawing.Graphics graphics, int lineIndex, double X, double Y, RectangleD clip,
			ref C1Hyperlink priorHyperlink)
		{
			Line line = (Line)m_Lines[lineIndex];

			double indent = GetLineTextIndent(lineIndex);

			double decSize;
			switch (m_TextAlign)
			{
				case AlignmentEnum.Center:
					decSize = indent + (m_TextAlignSize - indent - line.Width) / 2;
					break;
				case AlignmentEnum.Max:
					decSize = m_TextAlignSize - line.Width;
					break;
				default:
					decSize = indent;
					break;
			}

			using (Matrix lineMatrix = new Matrix())
			{
				lineMatrix.RotateAt(-(float)m_NormalAngle,
					new PointF((float)(X + line.CenterX), (float)(Y + line.CenterY)));

				if (!clip.IsEmpty)
				{
					if (s_AngleFC.EQ(m_NormalAngle, 0))
					{
						RectangleD rect = new RectangleD(X + decSize, Y + line.CenterY - line.Height / 2, line.Width, line.Height);
						if (!rect.IntersectsWith(s_FC, clip))
							return;
					}
					else
					{
						PointF[] rectPoints = new PointF[4];

						rectPoints[0].X = (float)(X + decSize + line.CenterX - m_TextAlignSize / 2);
						rectPoints[0].Y = (float)(Y + line.CenterY - line.Height / 2);

						rectPoints[1].X = rectPoints[0].X + (float)line.Width;
						rectPoints[1].Y = rectPoints[0].Y;

						rectPoints[2].X = rectPoints[1].X;
						rectPoints[2].Y = rectPoints[1].Y + (float)line.Height;

						rectPoints[3].X = rectPoints[0].X;
						rectPoints[3].Y = rectPoints[2].Y;

						lineMatrix.TransformPoints(rectPoints);

						using (GraphicsPath path = new GraphicsPath(rectPoints, C1TextBase.s_rangePointsTypes))
						using (Region rgn = new Region(path))
						{
							if (!rgn.IsVisible(clip.ToRectangleF()))
								return;
						}
					}
				}

				if (VerticalText)
				{
					// Vertical text uses a rotation of 270 degrees less than normal text, around
					// the same center.
					lineMatrix.Reset();
					lineMatrix.RotateAt(-((float)m_NormalAngle - 270), new PointF((float)(X + line.CenterX), (float)(Y + line.CenterY)));
				}

				// Graphics.Transform returns a copy, so the saved matrix is restored in finally
				// and then disposed.
				Matrix oldGraphicsMatrix = graphics.Transform;
				graphics.Transform = lineMatrix;

				int startRangeIndex, changeRangeIndex;
				if (RightToLeft)
				{
					startRangeIndex = line.Count - 1;
					changeRangeIndex = -1;
				}
				else
				{
					startRangeIndex = 0;
					changeRangeIndex = +1;
				}

				try
				{
					for (int rangeIter = startRangeIndex;
						rangeIter >= 0 && rangeIter < line.Count;
						rangeIter += changeRangeIndex)
					{
						LineRange range = (LineRange)line[rangeIter];
						if (range.Length == 0)
							continue;

						double rangeWidth = GetLineRangeWidth(range);

						Color foreColor = Color.Empty;
						Color backColor = Color.Empty;
						bool forceUnderline = false;
						// Hyperlink attributes override the fore and back colors and can force an
						// underline. The style's text color is used when no fore color results.
						if (range.Item.Hyperlink != null)
						{
							C1HyperlinkTextAttrs attrs = GetHyperlinkAttrs(this, range.Item) as C1HyperlinkTextAttrs;
							if (attrs != null)
							{
								foreColor = Utils.FromWpfColor(attrs.ForeColor);
								backColor = Utils.FromWpfColor(attrs.BackColor);
								forceUnderline = attrs.Underline;
							}
						}
						if (Utils.IsColorEmpty(foreColor))
						{
							foreColor = Utils.FromWpfColor(range.Item.Style.GetTextColor(Context));
						}

						// A metafile hyperlink group is closed and opened only when the link
						// changes. priorHyperlink is passed by ref across lines, so a link
						// spanning lines stays one group, and InternalDraw closes the last one.
						if (WriteMetafileComments && range.Item.Hyperlink != priorHyperlink)
						{
							if (priorHyperlink != null)
								HyperlinksHelper.EndWriteHyperlinkToMetafile(graphics);
							if (range.Item.Hyperlink != null)
								HyperlinksHelper.BeginWriteHyperlinkToMetafile(graphics, range.Item.Hyperlink,
									range.Item.LinkTarget, System.Drawing.Rectangle.Empty);
							priorHyperlink = range.Item.Hyperlink;
						}

						RectangleD rangeRect = GetRangeRect(line, range, decSize, rangeWidth, range.ScriptHeight);

						rangeRect.Offset(X, Y);

						// The background is the hyperlink back color if any. Otherwise, a range
						// whose style differs from the text's own style is filled by that style.
						if (!Utils.IsColorEmpty(backColor))
						{
							using (SolidBrush brush = new SolidBrush(backColor))
								graphics.FillRectangle(brush,
									(float)rangeRect.X,
									(float)rangeRect.Y,
									(float)rangeRect.Width,
									(float)rangeRect.Height);
						}
						else if (range.Item.Style != this.Style)
						{
							GraphicsUtils.FillRect(graphics, range.Item.Style, Context,
								(float)rangeRect.X,
								(float)rangeRect.Y,
								(float)rangeRect.Width,
								(float)rangeRect.Height);
						}

						if (range is LineTextRange)
							((LineTextRange)range).Draw(this, line, graphics, rangeRect, foreColor, forceUnderline);
						else
							((LineObjectRange)range).Draw(this, line, graphics, rangeRect);

						decSize += rangeWidth;
					}
				}
				finally
				{
					graphics.Transform = oldGraphicsMatrix;
					oldGraphicsMatrix.Dispose();
				}
			}
		}

		/// <summary>
		/// Clip and origin arrive in device pixels and are converted to layout units at the target
		/// DPI. The origin is rounded.
		/// </summary>
		protected override void InternalDraw(Graphics graphics, int X, int Y, Rectangle clip)
		{
			// convert clip from device units into document units
			RectangleD clipd = Utils.ConvertUnits((RectangleD)clip, UnitTypeEnum.Pixel, UnitTypeEnum.Document,
				graphics.DpiX, graphics.DpiY, 0, 0);
			double offsX = Utils.Round(Utils.ConvertUnits(X, UnitTypeEnum.Pixel, UnitTypeEnum.Document, graphics.DpiX, 0));
			double offsY = Utils.Round(Utils.ConvertUnits(Y, UnitTypeEnum.Pixel, UnitTypeEnum.Document, graphics.DpiY, 0));

			using (GraphicsContext g = new GraphicsContext(graphics))
			{
				C1Hyperlink priorHyperlink = null;
				for (int i = 0; i < m_Lines.Count; ++i)
					this.DrawLine(graphics, i, offsX, offsY, clipd, ref priorHyperlink);
				if (WriteMetafileComments && priorHyperlink != null)
					HyperlinksHelper.EndWriteHyperlinkToMetafile(graphics);
			}
		}

		/// <summary>
		/// Drawing through a GdiDc produces no output from this class.
		/// </summary>
		protected override void InternalDraw(GraphicsUtils.GdiDc dc, int X, int Y, Rectangle clip)
		{
		}

		protected double GetLineRangeWidth(LineRangeBase range)
		{
			LineTextRange tr = range as LineTextRange;
			if (tr == null)
				return ((LineObjectRange)range).Width;
			else
				return tr.Width;
		}

		/// <summary>
		/// Uses the same start offset as DrawLine plus the widths of earlier ranges. GetCharRect
		/// gives the character box, which is swapped for vertical text. Its four corners are
		/// rotated about the line center and converted to the caller's unit. No drawing origin is
		/// added, so the points are relative to the text's own origin.
		/// </summary>
		protected override PointD[] InternalGetCharPoints(int charIndex, int lineIndexOfChar, int rangeIndex, int charIndexInLine, int charIndexInRange)
		{
			using (GraphicsContext g = new GraphicsContext(this.m_DocumentCreationGraphics))
			{
				Line line = (Line)m_Lines[lineIndexOfChar];
				LineRange range = (LineRange)line[rangeIndex];

				double indent = GetLineTextIndent(lineIndexOfChar);

				double decSize;
				switch (m_TextAlign)
				{
					case AlignmentEnum.Center:
						decSize = indent + (m_TextAlignSize - indent - line.Width) / 2;
						break;
					case AlignmentEnum.Max:
						decSize = m_TextAlignSize - line.Width;
						break;
					default:
						decSize = indent;
						break;
				}

				for (int i = 0; i < rangeIndex; i++)
				{
					decSize += GetLineRangeWidth(line[i]);
				}

				RectangleD rect = GetCharRect(line, range, charIndexInRange);

				using (Matrix matrix = new Matrix())
				{
					if (this.VerticalText)
					{
						matrix.RotateAt(-((float)this.m_NormalAngle - 270), new PointF((float)line.CenterX, (float)line.CenterY));
						double t = rect.Height;
						rect.Height = rect.Width;
						rect.Width = t;
					}
					else
					{
						matrix.RotateAt(-(float)this.m_NormalAngle, new PointF((float)line.CenterX, (float)line.CenterY));
					}

					RectangleD charRect = GetRangeRect(line, range, decSize, rect.Width, rect.Height);
					charRect.Offset(rect.X, rect.Y);

					PointF[] p = new PointF[4];

					p[0].X = (float)charRect.Left;
					p[0].Y = (float)charRect.Top;

					p[1].X = (float)charRect.Right;
					p[1].Y = (float)charRect.Top;

					p[2].X = (float)charRect.Right;
					p[2].Y = (float)charRect.Bottom;

					p[3].X = (float)charRect.Left;
					p[3].Y = (float)charRect.Bottom;

					matrix.TransformPoints(p);

					return new PointD[]{
										ConvertToDocument((PointD)p[0]),
										ConvertToDocument((PointD)p[1]),
										ConvertToDocument((PointD)p[2]),
										ConvertToDocument((PointD)p[3])
									   };
				}
			}
		}

		#region GetInfo

		/// <summary>
		/// The context switches to Document units so the widths measured by the range match those
		/// used in layout.
		/// </summary>
		public override void GetLineFragmentInfo(int lineIndex, int fragmentIndex, out string fragmentText, out double[] charWidth)
		{
			using (GraphicsContext g = new GraphicsContext(this.m_DocumentCreationGraphics))
			{
				Line line = (Line)this.Lines[lineIndex];
				LineRangeBase range = line[fragmentIndex];

				LineTextRange tr = range as LineTextRange;
				if (tr == null)
					((LineObjectRange)range).GetInfo(this, line, m_DocumentCreationGraphics, out fragmentText, out charWidth);
				else
					tr.GetInfo(this, line, m_DocumentCreationGraphics, out fragmentText, out charWidth);
			}
		}

		/// <summary>
		/// Locates the fragment as DrawLine does, rotates only its top-left corner about the line
		/// center and converts position and size to the caller's unit.
		/// </summary>
		public override void GetLineFragmentPos(int lineIndex, int fragmentIndex, out PointD topLeft, out double width, out double height)
		{
			using (GraphicsContext g = new GraphicsContext(this.m_DocumentCreationGraphics))
			{
				Line line = (Line)this.Lines[lineIndex];
				LineRange range = (LineRange)line[fragmentIndex];

				double indent = GetLineTextIndent(lineIndex);

				double decSize;
				switch (m_TextAlign)
				{
					case AlignmentEnum.Center:
						decSize = indent + (m_TextAlignSize - indent - line.Width) / 2;
						break;
					case AlignmentEnum.Max:
						decSize = m_TextAlignSize - line.Width;
						break;
					default:
						decSize = indent;
						break;
				}

				for (int i = 0; i < fragmentIndex; ++i)
				{
					decSize += this.GetLineRangeWidth(line[i]);
				}

				using (Matrix lineMatrix = new Matrix())
				{
					double mwidth, mheight;
					if (this.VerticalText)
					{
						lineMatrix.RotateAt(-((float)this.m_NormalAngle - 270), new PointF((float)line.CenterX, (float)line.CenterY));
						mwidth = range.ScriptHeight;
						mheight = this.GetLineRangeWidth(range);
					}
					else
					{
						lineMatrix.RotateAt(-(float)this.m_NormalAngle, new PointF((float)line.CenterX, (float)line.CenterY));
						mwidth = this.GetLineRangeWidth(range);
						mheight = range.ScriptHeight;
					}

					RectangleD rect = GetRangeRect(line, range, decSize, mwidth, mheight);
					PointF[] p = new PointF[1];

					p[0].X = (float)rect.X;
					p[0].Y = (float)rect.Y;

					lineMatrix.TransformPoints(p);

					topLeft = ConvertToDocument((PointD)p[0]);
					width = ConvertToDocument(mwidth);
					height = ConvertToDocument(mheight);
				}
			}
		}

		/// <summary>
		/// Draws one range on its own at X, Y, rotated about its own center, with the style text
		/// color and no background or hyperlink handling. The rotated corners give an axis-aligned
		/// bounding box. The rotation is then cancelled and redone about the center of that box, so
		/// the fragment is drawn inside the box starting at the origin.
		/// </summary>
		public override void DrawLineFragment(Graphics graphics, double X, double Y, int lineIndex, int fragmentIndex)
		{
			Line line = (Line)m_Lines[lineIndex];
			LineRange range = (LineRange)line[fragmentIndex];

			if (range.Length <= 0)
				return;

			double offsX = Utils.Round(Utils.ConvertUnits(X, UnitTypeEnum.Pixel, UnitTypeEnum.Document, graphics.DpiX, 0));
			double offsY = Utils.Round(Utils.ConvertUnits(Y, UnitTypeEnum.Pixel, UnitTypeEnum.Document, graphics.DpiY, 0));

			using (GraphicsContext g = new GraphicsContext(graphics))
			using (Matrix matrix = new Matrix())
			{
				double width = GetLineRangeWidth(range);
				matrix.RotateAt(-(float)this.m_NormalAngle, new PointF((float)(offsX + width / 2), (float)(offsY + range.ScriptHeight / 2)));

				PointF[] points = new PointF[] {
					new PointF((float)offsX, (float)offsY),
					new PointF((float)(offsX + width), (float)offsY),
					new PointF((float)(offsX + width), (float)(offsY + range.ScriptHeight)),
					new PointF((float)offsX, (float)(offsY + range.ScriptHeight))
				};
				matrix.TransformPoints(points);

				float minX = float.MaxValue, minY = float.MaxValue, maxX = float.MinValue, maxY = float.MinValue;
				for (int i = 0; i < points.Length; i++)
				{
					minX = Math.Min(minX, points[i].X);
					minY = Math.Min(minY, points[i].Y);
					maxX = Math.Max(maxX, points[i].X);
					maxY = Math.Max(maxY, points[i].Y);
				}
				RectangleF bounds = new RectangleF(minX, minY, maxX - minX, maxY - minY);

				// RotateAt prepends by default, so this pair turns the first rotation into the
				// identity and then rotates about the bounding box center.
				matrix.RotateAt((float)this.m_NormalAngle, new PointF((float)(offsX + width / 2), (float)(offsY + range.ScriptHeight / 2)));
				matrix.RotateAt(-(float)this.m_NormalAngle, new PointF((float)(offsX + bounds.Width / 2), (float)(offsY + bounds.Height / 2)));
				
				Matrix oldGraphicsMatrix = graphics.Transform;
				graphics.Transform = matrix;
				try
				{
					RectangleD rangeRect = new RectangleD(offsX + bounds.Width / 2 - width / 2, offsY + bounds.Height / 2 - range.ScriptHeight / 2, width, range.ScriptHeight);
					if (range is LineTextRange)
						((LineTextRange)range).Draw(this, line, graphics, rangeRect, Utils.FromWpfColor(range.Item.Style.GetTextColor(Context)), false);
					else
						((LineObjectRange)range).Draw(this, line, graphics, rangeRect);
				}
				finally
				{
					graphics.Transform = oldGraphicsMatrix;
					oldGraphicsMatrix.Dispose();
				}
			}
		}

		#endregion

		/// <summary>
		/// Takes the aligned line rectangle, moves it so it is relative to the line center, and
		/// rotates and flips it with RotateLineRect. The corners are returned in the caller's unit.
		/// </summary>
		public override void GetLineCorners(int lineIndex, out PointD topLeft, out PointD topRight, out PointD bottomRight, out PointD bottomLeft)
		{
			Line line = (Line)m_Lines[lineIndex];
			RectangleD lineRect = GetLineRect(lineIndex);

			lineRect.Offset(-m_TextAlignSize / 2, -line.CenterY + line.Height);
			RotateLineRect(line.CenterX, line.CenterY,
				  0, 0, lineRect.Left, lineRect.Top, lineRect.Width, lineRect.Height,
				  out topLeft, out topRight, out bottomRight, out bottomLeft);

			topLeft = ConvertToDocument(topLeft);
			topRight = ConvertToDocument(topRight);
			bottomRight = ConvertToDocument(bottomRight);
			bottomLeft = ConvertToDocument(bottomLeft);
		}

		/// <summary>
		/// Reports the script ascent, which equals the normal ascent for non-script text and
		/// objects, in the caller's unit.
		/// </summary>
		public override double GetLineRangeAscent(LineRangeBase lineRange)
		{
			LineRange lRange = lineRange as LineRange;
			return ConvertToDocument(lRange.ScriptAscent);
		}

		public override double GetMaxLineHeight()
		{
			return ConvertToDocument(this.m_MaxLineHeight);
		}
	}
}
