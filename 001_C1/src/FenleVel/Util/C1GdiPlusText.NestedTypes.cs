/*
 * Holds the nested types that lay out and paint one run of styled text with GDI+. GraphicsContext
 * switches a Graphics to Document page units and anti-aliased text and puts the old settings back
 * when disposed. TextItem owns the fonts of a run and gets its height, ascent and line gap from
 * GDI text metrics when Prepare is called. Line builds a LineTextRange or LineObjectRange for each
 * piece of an item that falls on it. The outer class's CalculateLineWidth gives each text range
 * its width and its tab stops, kept in TabStops. The range then measures, places and draws its
 * slice with those stops and with fill characters.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Drawing;
using System.Drawing.Drawing2D;
using C1.Util.Win;

namespace C1.FenleVel.Util
{
	internal partial class C1GdiPlusText: C1TextBase<double>
	{
		/// <summary>
		/// First-line indent, converted into layout units by InternalMeasure. GetLineTextIndent
		/// gives a positive value to the first line of a paragraph only. A negative value indents
		/// every other line by its absolute value, as a hanging indent.
		/// </summary>
		private double _textIndent;

		#region struct GraphicsContext

		/// <summary>
		/// Saves PageUnit and TextRenderingHint, then sets Document units and AntiAlias, so
		/// measuring and drawing inside a using block share one unit system. Dispose restores both
		/// and clears Graphics, so a second Dispose on the same value does nothing.
		/// </summary>
		private struct GraphicsContext : IDisposable
		{
			public Graphics Graphics;
			public GraphicsUnit PageUnit;
			public System.Drawing.Text.TextRenderingHint TextRenderingHint;

			public GraphicsContext(Graphics graphics)
			{
				this.Graphics = graphics;
				this.PageUnit = graphics.PageUnit;
				this.TextRenderingHint = graphics.TextRenderingHint;
				// Every width, height and metric produced while this context is active is in
				// Document page units. Code that mixes in values taken outside a context would be
				// working in another scale.
				this.Graphics.PageUnit = GraphicsUnit.Document;
				this.Graphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
			}

			#region IDisposable Members

			void IDisposable.Dispose()
			{
				if (this.Graphics != null)
				{
					this.Graphics.PageUnit = this.PageUnit;
					this.Graphics.TextRenderingHint = this.TextRenderingHint;
					this.Graphics = null;
				}
			}

			#endregion
		}

		#endregion

		#region class TextItem

		/// <summary>
		/// A run of text in one style, with its main font and, for sub- or superscript, a smaller
		/// script font. The font sizes filled in by Prepare drive line heights and vertical
		/// placement.
		/// </summary>
		public class TextItem: C1TextBase<double>.TextItem
		{
			private Font _font;
			private bool _disposeFont;
			private Font _scriptFont;

			public TextItem(C1GdiPlusText c1Text, Style style, int from, int length, string fontName, int fontGdiCharSet, C1Hyperlink hyperlink, C1LinkTarget linkTarget)
				: base(c1Text, style, from, length, hyperlink, linkTarget)
			{
				bool disposeFont;
				// disposeFont reports whether this item must dispose the font it got back. The
				// flag is carried into _disposeFont, or else used below to release the base font.
				Font baseFont = style.GetFont(c1Text.Context, out disposeFont);
				// Without a face name the style's font is reused with its ownership flag. With
				// one, a new font is built with that name and with the base font's size, style,
				// unit and vertical flag, and this item owns it.
				if (string.IsNullOrEmpty(fontName))
				{
					this._font = baseFont;
					this._disposeFont = disposeFont;
				}
				else
				{
					// 1 is the GDI default character set.
					this._font = new Font(fontName, baseFont.Size, baseFont.Style, baseFont.Unit,
						fontGdiCharSet == int.MinValue ? (byte)1 : (byte)fontGdiCharSet, baseFont.GdiVerticalFont);
					// The base font was only needed for its parameters, so it is released here
					// when the item owns it.
					if (disposeFont)
						baseFont.Dispose();
					this._disposeFont = true;
				}

				// Sub- and superscript runs get a second font at two thirds of the size, so 12 pt
				// becomes 8 pt. Normal runs leave _scriptFont null, and RealFont then falls back
				// to _font.
				switch (this.TextPosition)
				{
					case TextPositionEnum.Subscript:
						this._scriptFont = new Font(this._font.FontFamily,
							this._font.Size / 1.5f, this._font.Style, this._font.Unit,
							this._font.GdiCharSet, this._font.GdiVerticalFont);
						break;
					case TextPositionEnum.Superscript:
						this._scriptFont = new Font(this._font.FontFamily,
							this._font.Size / 1.5f, this._font.Style, this._font.Unit,
							this._font.GdiCharSet, this._font.GdiVerticalFont);
						break;
				}
			}

			/// <summary>
			/// FontHeight is the GDI+ height plus one unit. Ascents are that height scaled by the
			/// GDI ratio tmAscent / tmHeight. For example, FontHeight 50 with tmAscent 30 and
			/// tmHeight 40 gives an ascent of 37.5.
			/// </summary>
			private void CalculateFontParams(System.Drawing.Graphics measurementGraphics)
			{
				this.FontHeight = this._font.GetHeight(measurementGraphics);
				this.FontHeight += 1;

				if (this._scriptFont == null)
				{
					this.ScriptFontHeight = FontHeight;
				}
				else
				{
					this.ScriptFontHeight = this._scriptFont.GetHeight(measurementGraphics);
				}

				// The GDI+ fonts are turned into LOGFONT records so that equal HFONTs can be
				// created on the measurement DC and queried for TEXTMETRIC.
				Win32.LOGFONT lf = new Win32.LOGFONT();
				Win32.TEXTMETRIC tm = new Win32.TEXTMETRIC();

				GraphicsUtils.ToLogFont(this._font, lf);
				Win32.LOGFONT slf = new Win32.LOGFONT();

				if (this.TextPosition != TextPositionEnum.Normal)
				{
					GraphicsUtils.ToLogFont(this._scriptFont, slf);
				}

				// GetHdc locks the Graphics until ReleaseHdc. The finally block releases it even
				// if a metrics call throws.
				IntPtr hdc = measurementGraphics.GetHdc();
				try
				{
					IntPtr font = Win32.CreateFontIndirect(lf);
					// The old object is selected back before DeleteObject, because a font still
					// selected into a DC must not be deleted. If GetTextMetrics fails, the
					// fallback fills the ratio fields from the font family.
					IntPtr oldobj = Win32.SelectObject(hdc, font);
					if (!Win32.GetTextMetrics(hdc, ref tm))
						GetTextMetrics(this._font, ref tm);
					Win32.SelectObject(hdc, oldobj);
					Win32.DeleteObject(font);

					this.FontAscent = this.FontHeight * tm.tmAscent / tm.tmHeight;

					if (this.TextPosition != TextPositionEnum.Normal)
					{
						// A line gap is read only for TrueType fonts, from OUTLINETEXTMETRIC, and
						// is scaled the same way as the ascent. Other fonts get 0.
						// LineTextRange.MeasureTop raises superscript by this gap.
						if ((tm.tmPitchAndFamily & Win32.TMPF_TRUETYPE) != 0)
						{
							Win32.OUTLINETEXTMETRIC otm = new Win32.OUTLINETEXTMETRIC();
							Win32.GetOutlineTextMetrics(hdc, ref otm);
							this.LineGap = this.FontHeight * otm.otmLineGap / tm.tmHeight;
						}
						else
						{
							this.LineGap = 0;
						}

						// The same select, query, restore and delete sequence is run for the
						// script font and gives ScriptFontAscent.
						font = Win32.CreateFontIndirect(slf);
						oldobj = Win32.SelectObject(hdc, font);
						if (!Win32.GetTextMetrics(hdc, ref tm))
							GetTextMetrics(this._scriptFont, ref tm);
						Win32.SelectObject(hdc, oldobj);
						Win32.DeleteObject(font);

						this.ScriptFontAscent = this.ScriptFontHeight * tm.tmAscent / tm.tmHeight;
					}
					else
					{
						// For normal text the script metrics mirror the main ones, so range code
						// can always read the Script values.
						this.ScriptFontAscent = this.FontAscent;
						this.LineGap = 0;
					}
				}
				finally
				{
					measurementGraphics.ReleaseHdc(hdc);
				}
			}

			/// <summary>
			/// Where GDI is not at hand, the ascent and height the layout needs (only their ratio is
			/// used) are taken from the font family, in its design units.
			/// </summary>
			private static void GetTextMetrics(Font font, ref Win32.TEXTMETRIC tm)
			{
				FontFamily family = font.FontFamily;
				tm.tmAscent = family.GetCellAscent(font.Style);
				tm.tmDescent = family.GetCellDescent(font.Style);
				// Height is ascent plus descent in design units. The ratio used by
				// CalculateFontParams therefore lands between 0 and 1.
				tm.tmHeight = tm.tmAscent + tm.tmDescent;
			}

			#region IDisposable Members

			/// <summary>
			/// _font is released only when this item owns it. _scriptFont is always created in the
			/// constructor, so it is always released. Both fields are nulled so that a repeated
			/// Dispose skips them.
			/// </summary>
			public override void Dispose()
			{
				base.Dispose();
				if (this._font != null && this._disposeFont)
				{
					this._font.Dispose();
					this._font = null;
				}
				if (this._scriptFont != null)
				{
					this._scriptFont.Dispose();
					this._scriptFont = null;
				}
			}

			#endregion

			/// <summary>
			/// The metrics need DocumentCreationGraphics in Document units. InternalMeasure wraps
			/// its Prepare calls in a GraphicsContext for that reason.
			/// </summary>
			public override void Prepare(C1TextBase c1Text)
			{
				base.Prepare(c1Text);

				this.CalculateFontParams(c1Text.DocumentCreationGraphics);
			}

			public override Style.FontRef GetFont()
			{
				return new Style.FontRef(this._font, false);
			}

			public Font Font
			{
				get
				{
					return this._font;
				}
			}

			public Font ScriptFont
			{
				get
				{
					return this._scriptFont;
				}
			}

			/// <summary>
			/// The font actually used to measure and draw the run: the script font for sub- and
			/// superscript, the main font otherwise.
			/// </summary>
			public Font RealFont
			{
				get
				{
					if (this._scriptFont != null)
					{
						return this._scriptFont;
					}
					else
					{
						return this._font;
					}
				}
			}

			public override string FontFamilyName
			{
				get
				{
					return this._font.Name;
				}
			}

			public override FontStyle FontStyle
			{
				get
				{
					return this._font.Style;
				}
			}
		}

		#endregion

		#region class ObjectItem

		/// <summary>
		/// An inline object item. Its width and height are copied from the object's GetSize when
		/// Prepare is called.
		/// </summary>
		public class ObjectItem: C1TextBase<double>.ObjectItem
		{
			public ObjectItem(C1GdiPlusText c1Text, Style style, IC1TextInlineObject obj, int from, 
				C1Hyperlink hyperlink, C1LinkTarget linkTarget)
				: base(c1Text, style, obj, from, hyperlink, linkTarget)
			{
			}

			public override void Prepare(C1TextBase c1Text)
			{
				base.Prepare(c1Text);

				SizeD size = this.Object.GetSize();
				this.Width = size.Width;
				this.Height = size.Height;
			}
		}

		#endregion

		#region class Line

		public class Line: C1TextBase<double>.Line
		{
			public Line(int from, int lengthNoCrLf, int length, int lengthNoSpaces, bool crLf)
				: base(from, lengthNoCrLf, length, lengthNoSpaces, crLf)
			{
			}

			/// <summary>
			/// Items that are TextItem get a text range that can hold tab stops. Every other item
			/// gets an object range.
			/// </summary>
			protected override LineRangeBase CreateRange(ItemBase item, int from, int length)
			{
				if (item is TextItem)
					return new LineTextRange(item, from, length);
				else
					return new LineObjectRange(item, from);
			}
		}
		#endregion

		#region class TabStops

		/// <summary>
		/// Three parallel arrays with one entry per stop: the character index within the range, the
		/// position and the fill character. Positions are kept as offsets from the previous stop,
		/// which is the form StringFormat.SetTabStops takes.
		/// </summary>
		public class TabStops : ICloneable
		{
			public bool HasFilledTabStops;
			public int[] CharIndexes;
			public float[] Positions;
			public char[] FillChars;

			/// <summary>
			/// Grows each array by one and turns the offset from the range start into an offset
			/// from the previous stop by subtracting all earlier entries. Stops added at 100, then
			/// 250, then 300 are stored as 100, 150 and 50.
			/// </summary>
			public void AddTabStop(int charIndex, double positionFromStartOfRange, char fillChar)
			{
				Array.Resize<int>(ref CharIndexes, CharIndexes == null ? 1 : CharIndexes.Length + 1);
				Array.Resize<float>(ref Positions, Positions == null ? 1 : Positions.Length + 1);
				Array.Resize<char>(ref FillChars, FillChars == null ? 1 : FillChars.Length + 1);

				for (int i = 0; i < (Positions.Length - 1); ++i)
				{
					positionFromStartOfRange -= Positions[i];
				}

				CharIndexes[CharIndexes.Length - 1] = charIndex;
				Positions[Positions.Length - 1] = (float)positionFromStartOfRange;
				FillChars[FillChars.Length - 1] = fillChar;

				// Set once any stop has a fill character; a later stop without one keeps it.
				HasFilledTabStops |= !IsEmptyFillChar(fillChar);
			}

			/// <summary>
			/// Copies the arrays too, so a clone can gain stops without changing this instance.
			/// </summary>
			public TabStops Clone()
			{
				return new TabStops()
						{
							HasFilledTabStops = this.HasFilledTabStops,
							CharIndexes = this.CharIndexes == null ? null : (int[])this.CharIndexes.Clone(),
							Positions = this.Positions == null ? null : (float[])this.Positions.Clone(),
							FillChars = this.FillChars == null ? null : (char[])this.FillChars.Clone()
						};
			}

			#region ICloneable Members

			object ICloneable.Clone()
			{
				return Clone();
			}

			#endregion
		}

		#endregion

		#region class LineTextRange

		/// <summary>
		/// The part of a TextItem that lies on one line. _width is the advance the range takes in
		/// the line, set by CalculateLineWidth. _tabStops is created on the first AddTabStop call.
		/// </summary>
		public class LineTextRange: C1TextBase<double>.LineTextRange
		{
			private double _width;

			private TabStops _tabStops;

			public LineTextRange(ItemBase item, int from, int length)
				: base(item, from, length)
			{
			}

			public void AddTabStop(int charIndex, double positionFromStartOfRange, char fillChar)
			{
				if (_tabStops == null)
				{
					_tabStops = new TabStops();
				}
				// The position is narrowed to float here, matching the float Positions array.
				_tabStops.AddTabStop(charIndex, (float)positionFromStartOfRange, fillChar);
			}

			public override void MeasureHeight(C1TextBase<double>.Line line, C1TextBase<double> c1Text)
			{
			}

			/// <summary>
			/// Normal text puts its ascent on the line's ascent: line ascent 40 and range ascent 30
			/// give a top of 10. Superscript sits at the top, raised by the line gap, and subscript
			/// sits on the line bottom. The min and max arguments collect the extent of all ranges
			/// for MeasureLines.
			/// </summary>
			public override void MeasureTop(C1TextBase<double>.Line line, ref double minRangeTop, ref double maxRangeBottom)
			{
				switch (this.Item.TextPosition)
				{
					case TextPositionEnum.Normal:
						this.TopInLine = line.Ascent - this.Ascent;
						break;
					case TextPositionEnum.Superscript:
						this.TopInLine = -this.Item.LineGap;
						break;
					case TextPositionEnum.Subscript:
						this.TopInLine = line.Height - this.ScriptHeight;
						break;
				}

				if (s_FC.L(this.TopInLine, minRangeTop))
				{
					minRangeTop = this.TopInLine;
				}
				if (s_FC.G(this.TopInLine + this.ScriptHeight, maxRangeBottom))
				{
					maxRangeBottom = this.TopInLine + this.ScriptHeight;
				}
			}

			/// <summary>
			/// Measures the first length characters of the range, with the spaces in the given span
			/// turned into tabs. Justification stops already added to this range then take effect,
			/// since SetTabStops acts on tab characters.
			/// </summary>
			public double GetWidthForJustify(C1GdiPlusText c1Text, Line line, int length, int replaceStartIndex, int replaceLength)
			{
				System.Text.StringBuilder sb = new System.Text.StringBuilder(c1Text.Substring(line.From + this.From, length));
				sb.Replace(' ', '\t', replaceStartIndex, replaceLength);

				StringFormat format = c1Text.SF;
				if (this._tabStops != null)
				{
					// The shared static format is copied before SetTabStops so that no other range
					// sees these stops. The copy is disposed in finally only when it differs from
					// SF.
					format = new StringFormat(c1Text.SF);
					format.SetTabStops(0, this._tabStops.Positions);
				}

				try
				{
					return c1Text.MeasureStringWidth(c1Text.m_DocumentCreationGraphics, sb.ToString(), this.Item.RealFont, format);
				}
				finally
				{
					if (format != c1Text.SF)
						format.Dispose();
				}
			}

			/// <summary>
			/// Asks GDI+ for the bounds of one character by measuring the whole range text with a
			/// single CharacterRange in an unbounded layout box. The result is converted to page
			/// units. If the region count is not one, an empty rectangle is returned.
			/// </summary>
			public RectangleD GetCharRect(C1GdiPlusText c1Text, Line line, int charIndex)
			{
				using (StringFormat format = new StringFormat(c1Text.SF))
				{
					if (this._tabStops != null && this._tabStops.Positions.Length > 0)
					{
						format.SetTabStops(0, this._tabStops.Positions);
					}

					format.SetMeasurableCharacterRanges(new CharacterRange[] { new CharacterRange(charIndex, 1) });
					string str = c1Text.Substring(line.From + this.From, this.Length);
					Region[] regions = c1Text.m_DocumentCreationGraphics.MeasureCharacterRanges(str, this.Item.RealFont, new RectangleF(0, 0, float.MaxValue, float.MaxValue), format);

					try
					{
						if (regions == null || regions.Length != 1)
							return RectangleD.Empty;

						return (RectangleD)ToPageUnits(c1Text.m_DocumentCreationGraphics, regions[0].GetBounds(c1Text.m_DocumentCreationGraphics));
					}
					finally
					{
						// Every returned Region is disposed, whichever return path was taken.
						for (int i = 0; i < regions.Length; i++)
							regions[i].Dispose();
					}
				}
			}

			/// <summary>
			/// Returns the range text with a per-character width array for fragment callers.
			/// Without tab stops the array is null. With stops, spaces at stop indexes become tabs
			/// and fill characters are inserted. The width entry at each tab holds the distance
			/// from the previous tab to the stop, converted by ConvertToEm100. All other entries
			/// are NaN.
			/// </summary>
			public void GetInfo(C1GdiPlusText c1Text, Line line, Graphics graphics, out string text, out double[] charWidth)
			{
				text = c1Text.Substring(this.From + line.From, this.Length);

				if (this._tabStops == null || this._tabStops.Positions.Length <= 0)
				{
					charWidth = null;
					return;
				}

				System.Drawing.Font font = this.Item.RealFont;

				StringFormat format = c1Text.SF;
				if (this._tabStops != null && this._tabStops.Positions.Length > 0)
				{
					format = new StringFormat(c1Text.SF);
					format.SetTabStops(0, this._tabStops.Positions);
				}

				try
				{
					System.Text.StringBuilder sb = new System.Text.StringBuilder(c1Text.Substring(this.From + line.From, this.Length));
					for (int i = 0; i < this._tabStops.CharIndexes.Length; i++)
					{
						// Spaces recorded as stops, which includes justification spaces, become
						// tabs so that the stop array applies to them. Characters that are already
						// tabs are left as they are.
						if (sb[this._tabStops.CharIndexes[i]] == ' ')
							sb[this._tabStops.CharIndexes[i]] = '\t';
					}

					text = sb.ToString();

					List<double> result = new List<double>(text.Length);
					for (int i = 0; i < text.Length; i++)
					{
						result.Add(double.NaN);
					}

					// added counts the fill characters inserted so far. Each later CharIndexes
					// value is shifted by it to point at the same tab in the grown text.
					int added = 0;
					int prevTabStopAdjust = 0;

					for (int i = 0; i < this._tabStops.FillChars.Length; ++i)
					{
						char ch = this._tabStops.FillChars[i];
						int charIndex = this._tabStops.CharIndexes[i];

						if (!C1TextBase.IsEmptyFillChar(ch))
						{
							// One fill character is inserted before the tab and kept while the
							// measured string width still compares equal through s_FC to the range
							// width _width. The loop ends at the first insertion that changes the
							// width. Each kept character gets a NaN width entry.
							while (true)
							{
								string strWithTabStop = text.Insert(charIndex + added, new string(ch, 1));
								float strWithTabStopWidth = c1Text.MeasureStringWidth(graphics, strWithTabStop, font, format);
								if (!C1GdiPlusText.s_FC.EQ(strWithTabStopWidth, this._width))
								{
									break;
								}
								text = strWithTabStop;
								result.Insert(charIndex + added, double.NaN);
								added++;
							}
						}

						// The text from the previous tab up to this one is measured without tab
						// stops. The stop position less that width is the advance the tab itself
						// covers.
						string leftTabStr = text.Substring(prevTabStopAdjust, charIndex + added - prevTabStopAdjust);
						float leftTabStrWidth = c1Text.MeasureStringWidth(graphics, leftTabStr, font, c1Text.SF);
						result[charIndex + added] = c1Text.ConvertToEm100(this._tabStops.Positions[i] - leftTabStrWidth, font.SizeInPoints);
						prevTabStopAdjust = charIndex + added;
					}
					charWidth = result.ToArray();
				}
				finally
				{
					if (format != c1Text.SF)
						format.Dispose();
				}
			}

			/// <summary>
			/// Draws the range at bounds. A forced underline creates a temporary underlined font.
			/// The format is copied when tab stops or right-to-left must be set. Spaces at stop
			/// indexes become tabs, and fill characters are padded in the same way as in GetInfo.
			/// The finally block releases only the objects created here.
			/// </summary>
			public void Draw(C1GdiPlusText c1Text, Line line, Graphics graphics, RectangleD bounds, Color foreColor, bool forceUnderline)
			{
				System.Drawing.Font font = this.Item.RealFont;
				if (forceUnderline && !font.Underline)
					font = new Font(font, font.Style | FontStyle.Underline);

				StringFormat format = c1Text.SF;

				bool hasTabstop = this._tabStops != null && this._tabStops.Positions.Length > 0;
				if (hasTabstop || c1Text.RightToLeft)
				{
					format = new StringFormat(c1Text.SF);
					if (hasTabstop)
						format.SetTabStops(0, this._tabStops.Positions);
					if (c1Text.RightToLeft)
						format.FormatFlags |= StringFormatFlags.DirectionRightToLeft;
				}

				try
				{
					string txt;

					if (this._tabStops == null)
					{
						txt = c1Text.Substring(this.From + line.From, this.Length);
					}
					else
					{
						System.Text.StringBuilder sb = new System.Text.StringBuilder(c1Text.Substring(this.From + line.From, this.Length));
						for (int i = 0; i < this._tabStops.CharIndexes.Length; i++)
						{
							if (sb[this._tabStops.CharIndexes[i]] == ' ')
								sb[this._tabStops.CharIndexes[i]] = '\t';
						}
						txt = sb.ToString();
					}

					if (this._tabStops == null || !this._tabStops.HasFilledTabStops)
					{
						using (SolidBrush brush = new SolidBrush(foreColor))
						{
							if (c1Text.RightToLeft)
							{
								float width = c1Text.MeasureStringWidth(graphics, txt, font, format);
								// For right-to-left text the origin is moved to bounds.X plus the
								// measured width of the string.
								graphics.DrawString(txt, font, brush, ToTextOrigin(graphics, (float)bounds.X + width, (float)bounds.Y), format);
							}
							else
							{
								graphics.DrawString(txt, font, brush, ToTextOrigin(graphics, (float)bounds.X, (float)bounds.Y), format);
							}
						}
						return;
					}

					// The fill loop matches the one in GetInfo. added keeps later stop indexes
					// pointing at their tab after earlier insertions.
					int added = 0;
					for (int i = 0; i < this._tabStops.FillChars.Length; ++i)
					{
						char ch = this._tabStops.FillChars[i];
						int charIndex = this._tabStops.CharIndexes[i];

						if (!IsEmptyFillChar(ch))
						{
							while (true)
							{
								string strWithTabStop = txt.Insert(charIndex + added, new string(ch, 1));
								float strWithTabStopWidth = c1Text.MeasureStringWidth(graphics, strWithTabStop, font, format);
								if (!C1GdiPlusText.s_FC.EQ(strWithTabStopWidth, this._width))
								{
									break;
								}
								txt = strWithTabStop;
								added++;
							}
						}
					}

					using (SolidBrush brush = new SolidBrush(foreColor))
					{
						if (c1Text.RightToLeft)
						{
							float width = c1Text.MeasureStringWidth(graphics, txt, font, format);
							graphics.DrawString(txt, font, brush, ToTextOrigin(graphics, (float)bounds.X + width, (float)bounds.Y), format);
						}
						else
						{
							graphics.DrawString(txt, font, brush, ToTextOrigin(graphics, (float)bounds.X, (float)bounds.Y), format);
						}
					}
				}
				finally
				{
					if (font != this.Item.RealFont)
						font.Dispose();
					if (format != c1Text.SF)
						format.Dispose();
				}
			}

			/// <summary>
			/// Narrows the base item to TextItem. Line.CreateRange only builds text ranges for
			/// TextItem instances, so the cast holds for ranges made there.
			/// </summary>
			public new TextItem Item
			{
				get
				{
					return (TextItem)base.Item; 
				}
			}

			/// <summary>
			/// Set by CalculateLineWidth. It is read as the range's advance when drawing and
			/// locating characters, and as the target width when padding fill characters.
			/// </summary>
			public double Width
			{
				set
				{
					this._width = value;
				}
				get
				{
					return this._width;
				}
			}

			/// <summary>
			/// The vertical extent uses the script font height, which equals FontHeight for normal
			/// text, so sub- and superscript ranges are shorter.
			/// </summary>
			public override double ScriptHeight
			{
				get
				{
					return this.Item.ScriptFontHeight;
				}
			}

			public override double ScriptAscent
			{
				get
				{
					return this.Item.ScriptFontAscent;
				}
			}
		}

		#endregion

		#region class LineObjectRange

		public class LineObjectRange : C1TextBase<double>.LineObjectRange
		{
			public LineObjectRange(ItemBase item, int from)
				: base(item, from)
			{
			}

			public override void MeasureHeight(C1TextBase<double>.Line line, C1TextBase<double> c1Text)
			{
			}

			/// <summary>
			/// Objects always sit with their ascent on the line's ascent, whatever their position
			/// value. Their bottom is counted with Height rather than a script height.
			/// </summary>
			public override void MeasureTop(C1TextBase<double>.Line line, ref double minRangeTop, ref double maxRangeBottom)
			{
				this.TopInLine = line.Ascent - this.Ascent;

				if (C1GdiPlusText.s_FC.L(this.TopInLine, minRangeTop))
				{
					minRangeTop = this.TopInLine;
				}
				if (C1GdiPlusText.s_FC.G(this.TopInLine + this.Height, maxRangeBottom))
				{
					maxRangeBottom = this.TopInLine + this.Height;
				}
			}

			/// <summary>
			/// The clip is narrowed to the object's bounds while it paints. The previous clip is
			/// restored in finally, and the Region read from Graphics.Clip is disposed there.
			/// </summary>
			public void Draw(C1GdiPlusText c1Text, Line line, Graphics graphics, RectangleD bounds)
			{
				Region oldRgn = graphics.Clip;
				try
				{
					graphics.SetClip(bounds.ToRectangleF(), CombineMode.Intersect);
					this.Item.Object.Draw(graphics, bounds.TopLeft, bounds.TopRight, bounds.BottomRight, bounds.BottomLeft);
				}
				finally
				{
					graphics.Clip = oldRgn;
					oldRgn.Dispose();
				}
			}

			/// <summary>
			/// An object is reported as one character whose width is the object width, converted
			/// with the size of its style's font.
			/// </summary>
			public void GetInfo(C1GdiPlusText c1Text, Line line, Graphics graphics, out string text, out double[] charWidth)
			{
				text = c1Text.Substring(line.From + From, Length);
				charWidth = new double[] { c1Text.ConvertToEm100(this.Item.Width, this.Item.Style.GetFont(c1Text.Context).Font.SizeInPoints) };
			}

			public double Width
			{
				get
				{
					return this.Item.Width;
				}
			}
		}

		#endregion
	}
}
