using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using C1.Util.Win;
using C1.FenleVel.Scripting;

namespace C1.FenleVel.Util
{
	/// <summary>
	/// Lays out a run of styled text and inline objects: splits it into lines (by explicit breaks
	/// and, with word wrap, by the Unicode break opportunities), places tabs, aligns the lines and
	/// reports how much of the text fits. The measuring and drawing of glyphs is done by the
	/// derived classes (GDI in C1Text, GDI+ in C1GdiPlusText); positions are kept in their units.
	/// </summary>
	internal abstract class C1TextBase : IDisposable
	{
		#region Nested types

		/// <summary>
		/// Alignment along a line (Min is the start of the line) or of the lines in the block.
		/// </summary>
		public enum AlignmentEnum
		{
			Min,
			Center,
			Max,
			Justify,
			JustifyChars
		}

		/// <summary>
		/// Vertical: lines are stacked from top to bottom (horizontal text). Horizontal: lines are
		/// stacked side by side (text turned by about 90 degrees, vertical text).
		/// </summary>
		public enum LinesDirectionEnum
		{
			Horizontal,
			Vertical
		}

		/// <summary>
		/// A tab stop; Position is in the resolved units of the document, from the start of the line.
		/// </summary>
		public class TabPosition
		{
			public double Position;
			public TabAlignmentEnum Alignment;
			public char FillChar;

			public TabPosition(double position, TabAlignmentEnum alignment, char fillChar)
			{
				Position = position;
				Alignment = alignment;
				FillChar = fillChar;
			}
		}

		/// <summary>
		/// A run of the text that has one style and one hyperlink.
		/// </summary>
		public abstract class ItemBase : IDisposable
		{
			private Style _style;
			private int _from;
			private int _length;
			private C1Hyperlink _hyperlink;
			private C1LinkTarget _linkTarget;

			protected ItemBase(C1TextBase c1Text, Style style, int from, int length, C1Hyperlink hyperlink, C1LinkTarget linkTarget)
			{
				_style = style;
				_from = from;
				_length = length;
				_hyperlink = hyperlink;
				_linkTarget = linkTarget;
			}

			public Style Style { get { return _style; } }
			public int From { get { return _from; } }
			public int Length { get { return _length; } }
			public C1Hyperlink Hyperlink { get { return _hyperlink; } }
			public C1LinkTarget LinkTarget { get { return _linkTarget; } }

			/// <summary>
			/// Called before the layout; derived items measure their fonts or sizes here.
			/// </summary>
			public virtual void Prepare(C1TextBase c1Text)
			{
			}

			public virtual void Dispose()
			{
			}
		}

		public abstract class TextItemBase : ItemBase
		{
			private TextPositionEnum _textPosition;
			private float _charWidth;

			protected TextItemBase(C1TextBase c1Text, Style style, int from, int length, C1Hyperlink hyperlink, C1LinkTarget linkTarget)
				: base(c1Text, style, from, length, hyperlink, linkTarget)
			{
				_textPosition = style.GetTextPosition(c1Text.Context);
				_charWidth = (float)style.GetPropValue(Style.c_propCharWidth, c1Text.Context);
			}

			/// <summary>Normal, subscript or superscript.</summary>
			public TextPositionEnum TextPosition { get { return _textPosition; } }

			/// <summary>Width of the chars in percent of their normal width.</summary>
			public float CharWidth { get { return _charWidth; } }

			public abstract Style.FontRef GetFont();
			public abstract string FontFamilyName { get; }
			public abstract FontStyle FontStyle { get; }
		}

		/// <summary>
		/// An inline object; it takes one char position in the text.
		/// </summary>
		public abstract class ObjectItemBase : ItemBase
		{
			private IC1TextInlineObject _object;

			protected ObjectItemBase(C1TextBase c1Text, Style style, IC1TextInlineObject obj, int from, C1Hyperlink hyperlink, C1LinkTarget linkTarget)
				: base(c1Text, style, from, 1, hyperlink, linkTarget)
			{
				_object = obj;
			}

			public IC1TextInlineObject Object { get { return _object; } }
		}

		/// <summary>
		/// The part of a line that lies in one item. From is relative to the start of the line.
		/// </summary>
		public abstract class LineRangeBase
		{
			private ItemBase _item;
			private int _from;

			protected LineRangeBase(ItemBase item, int from)
			{
				_item = item;
				_from = from;
			}

			public ItemBase Item { get { return _item; } }
			public int From { get { return _from; } }
			public abstract int Length { get; }
		}

		/// <summary>
		/// A line of the text: From and the lengths index the whole text. Length includes the line
		/// break and the spaces after which the line was wrapped; LengthNoCrLf excludes the break,
		/// LengthNoSpaces also excludes the trailing spaces.
		/// </summary>
		public abstract class LineBase : IEnumerable
		{
			private int _from;
			private int _lengthNoCrLf;
			private int _length;
			private int _lengthNoSpaces;
			private bool _crLf;
			private List<LineRangeBase> _ranges = new List<LineRangeBase>();

			protected LineBase(int from, int lengthNoCrLf, int length, int lengthNoSpaces, bool crLf)
			{
				_from = from;
				_lengthNoCrLf = lengthNoCrLf;
				_length = length;
				_lengthNoSpaces = lengthNoSpaces;
				_crLf = crLf;
			}

			public int From { get { return _from; } }
			public int LengthNoCrLf { get { return _lengthNoCrLf; } }
			public int Length { get { return _length; } }
			public int LengthNoSpaces { get { return _lengthNoSpaces; } }
			/// <summary>True if the line ends with an explicit line break.</summary>
			public bool CrLf { get { return _crLf; } }

			public int Count { get { return _ranges.Count; } }
			public LineRangeBase this[int index] { get { return _ranges[index]; } }

			protected abstract LineRangeBase CreateRange(ItemBase item, int from, int length);

			internal void ClearRanges()
			{
				_ranges.Clear();
			}

			internal void AddRange(ItemBase item, int from, int length)
			{
				_ranges.Add(CreateRange(item, from, length));
			}

			public IEnumerator GetEnumerator()
			{
				return _ranges.GetEnumerator();
			}
		}

		#endregion

		#region Static members

		/// <summary>
		/// Point types of a closed four-corner polygon (a rotated line or char rectangle).
		/// </summary>
		public static readonly byte[] s_rangePointsTypes = new byte[]
		{
			(byte)PathPointType.Start,
			(byte)PathPointType.Line,
			(byte)PathPointType.Line,
			(byte)(PathPointType.Line | PathPointType.CloseSubpath)
		};

		/// <summary>
		/// Compares angles in degrees.
		/// </summary>
		protected static readonly Utils.FC s_AngleFC = new Utils.FC(0.001);

		public static Utils.FC AngleFC
		{
			get { return s_AngleFC; }
		}

		/// <summary>
		/// GDI text (C1Text) needs gdi32, which is there on Windows only; elsewhere the text is
		/// measured and drawn with GDI+ (C1GdiPlusText).
		/// </summary>
		internal static bool IsGdiTextAvailable
		{
			get { return Environment.OSVersion.Platform == PlatformID.Win32NT; }
		}

		/// <summary>
		/// Vertical text is laid out as text turned by 270 degrees, so lines run top to bottom
		/// and follow each other from right to left.
		/// </summary>
		public static float GetRealTextAngle(float textAngle, bool verticalText)
		{
			return verticalText ? textAngle + 270 : textAngle;
		}

		public static bool IsAngle_0(float angle)
		{
			float a = Utils.NormalizeAngle(angle);
			return s_AngleFC.EQ(a, 0) || s_AngleFC.EQ(a, 360);
		}

		public static bool IsAngle_90(float angle)
		{
			return s_AngleFC.EQ(Utils.NormalizeAngle(angle), 90);
		}

		/// <summary>
		/// A tab with an empty fill char shows blank space.
		/// </summary>
		public static bool IsEmptyFillChar(char c)
		{
			return c == ' ' || c == '\0';
		}

		/// <summary>
		/// The attributes of a hyperlink item, by the state of the link.
		/// </summary>
		protected static C1HyperlinkAttrs GetHyperlinkAttrs(C1TextBase c1Text, ItemBase item)
		{
			if (item.Hyperlink != null && item.Hyperlink.State == C1HyperlinkStateEnum.Visited)
				return item.Style.GetVisitedHyperlinkAttrs(c1Text.Context);
			return item.Style.GetHyperlinkAttrs(c1Text.Context);
		}

		#endregion

		#region Fields

		protected string m_TextAsString = string.Empty;
		protected List<ItemBase> m_Items = new List<ItemBase>();
		protected List<LineBase> m_Lines = new List<LineBase>();
		protected List<TabPosition> m_TabPositions = new List<TabPosition>();
		protected Style m_Style;
		private IScriptContext _context;

		private bool _verticalText;
		private AlignHorzEnum _horzAlign;
		private AlignVertEnum _vertAlign;
		private LinesDirectionEnum _linesDirection = LinesDirectionEnum.Vertical;
		private bool _isNewParagraph = true;
		private bool _forceJustifyOfLastLine;
		private bool _rightToLeft;
		private bool _justifyLastLine;
		private bool _justifyEndOfLines;
		private bool _measureTrailingSpaces;
		private bool _autoTextSize;
		private bool _allCharsFitted;
		private bool _writeMetafileComments;

		/// <summary>Indent of the first line of a paragraph (a negative value is a hanging indent), in resolved units.</summary>
		protected double m_TextIndent;
		protected double m_LineSpacing = 1;

		protected AlignmentEnum m_TextAlign;
		protected AlignmentEnum m_LinesAlign;
		/// <summary>The text angle in degrees, from 0 to 360.</summary>
		protected double m_NormalAngle;
		protected double m_Cos = 1;
		protected double m_Sin;
		/// <summary>How the lines follow each other: along X (1, -1) with m_VertDirection 0, or along Y.</summary>
		protected int m_HorzDirection;
		protected int m_VertDirection = 1;

		protected double m_FittedWidth;
		protected double m_FittedHeight;
		protected int m_FittedLineCount;
		protected int m_FittedCharCount;

		protected Graphics m_DocumentCreationGraphics;
		protected float m_DocumentCreationDpi;
		protected UnitTypeEnum m_DocumentResolvedUnit;
		protected UnitTypeEnum m_DocumentDefaultUnit;

		#endregion

		protected C1TextBase()
		{
		}

		#region Properties

		public Style Style
		{
			get { return m_Style; }
			set { m_Style = value; }
		}

		public IScriptContext Context
		{
			get { return _context; }
			set { _context = value; }
		}

		public string Text
		{
			get { return m_TextAsString; }
		}

		public List<ItemBase> Items
		{
			get { return m_Items; }
		}

		public List<LineBase> Lines
		{
			get { return m_Lines; }
		}

		public List<TabPosition> TabPositions
		{
			get { return m_TabPositions; }
		}

		public bool VerticalText
		{
			get { return _verticalText; }
			set { _verticalText = value; }
		}

		public AlignHorzEnum HorzAlign
		{
			get { return _horzAlign; }
			set { _horzAlign = value; }
		}

		public AlignVertEnum VertAlign
		{
			get { return _vertAlign; }
			set { _vertAlign = value; }
		}

		public LinesDirectionEnum LinesDirection
		{
			get { return _linesDirection; }
			set { _linesDirection = value; }
		}

		/// <summary>True if the text starts a paragraph, so its first line gets the text indent.</summary>
		public bool IsNewParagraph
		{
			get { return _isNewParagraph; }
			set { _isNewParagraph = value; }
		}

		public double TextIndent
		{
			get { return m_TextIndent; }
			set { m_TextIndent = value; }
		}

		/// <summary>True if the last line is justified too (the text continues in a next fragment).</summary>
		public bool ForceJustifyOfLastLine
		{
			get { return _forceJustifyOfLastLine; }
			set { _forceJustifyOfLastLine = value; }
		}

		public bool RightToLeft
		{
			get { return _rightToLeft; }
		}

		public bool JustifyLastLine
		{
			get { return _justifyLastLine; }
		}

		public bool JustifyEndOfLines
		{
			get { return _justifyEndOfLines; }
		}

		/// <summary>The line spacing as a factor of the line height (1 is single spacing).</summary>
		public double LineSpacing
		{
			get { return m_LineSpacing; }
		}

		public double NormalAngle
		{
			get { return m_NormalAngle; }
		}

		public AlignmentEnum TextAlign
		{
			get { return m_TextAlign; }
		}

		/// <summary>True if the size along the lines is auto, so lines are broken only at explicit breaks.</summary>
		public bool AutoTextSize
		{
			get { return _autoTextSize; }
			protected set { _autoTextSize = value; }
		}

		public bool WriteMetafileComments
		{
			get { return _writeMetafileComments; }
			set { _writeMetafileComments = value; }
		}

		public Graphics DocumentCreationGraphics
		{
			get { return m_DocumentCreationGraphics; }
		}

		public float DocumentCreationDpi
		{
			get { return m_DocumentCreationDpi; }
		}

		public double FittedWidth
		{
			get { return m_FittedWidth; }
		}

		public double FittedHeight
		{
			get { return m_FittedHeight; }
		}

		/// <summary>The number of lines that fit, or -1 if that can't be told (the text is turned).</summary>
		public int FittedLineCount
		{
			get { return m_FittedLineCount; }
		}

		public int FittedCharCount
		{
			get { return m_FittedCharCount; }
			protected set { m_FittedCharCount = value; }
		}

		public bool AllCharsFitted
		{
			get { return _allCharsFitted; }
			protected set { _allCharsFitted = value; }
		}

		#endregion

		#region Building the text

		/// <summary>
		/// Adds a text run. Chars the font of the style lacks are given, run by run, to the
		/// substitute fonts the document finds; when drawing, the glyphs are also registered in
		/// the document fonts. fontName overrides the font of the style; int.MinValue as
		/// fontGdiCharSet stands for the default charset.
		/// </summary>
		public void AddText(TelviLor document, string text, Style style, string fontName, int fontGdiCharSet,
			C1Hyperlink hyperlink, C1LinkTarget linkTarget, bool drawing)
		{
			if (string.IsNullOrEmpty(text))
				return;
			int from = m_TextAsString.Length;
			m_TextAsString += text;
			if (document == null || !string.IsNullOrEmpty(fontName))
			{
				m_Items.Add(CreateTextItem(style, from, text.Length, fontName, fontGdiCharSet, hyperlink, linkTarget));
				return;
			}
			using (Style.FontRef fr = style.GetFont(_context))
			{
				Font font = fr.Font;
				int pos = from;
				foreach (TelviLor.FontGlyphRange range in document.FindFonts(text, font.Name, font.Bold, font.Italic, drawing))
				{
					if (range.Length <= 0)
						continue;
					string rangeFont = null;
					if (range.FontSubSet != null && !range.FontSubSet.IsInvalid &&
						string.Compare(range.FontSubSet.FontFamilyName, font.Name, StringComparison.OrdinalIgnoreCase) != 0)
						rangeFont = range.FontSubSet.FontFamilyName;
					m_Items.Add(CreateTextItem(style, pos, range.Length, rangeFont, fontGdiCharSet, hyperlink, linkTarget));
					pos += range.Length;
				}
				if (pos < m_TextAsString.Length)
					m_Items.Add(CreateTextItem(style, pos, m_TextAsString.Length - pos, null, fontGdiCharSet, hyperlink, linkTarget));
			}
		}

		/// <summary>
		/// Adds an inline object; it takes one char (U+FFFC) of the text.
		/// </summary>
		public void AddInlineObject(TelviLor document, Style style, IC1TextInlineObject obj, C1Hyperlink hyperlink, C1LinkTarget linkTarget)
		{
			int from = m_TextAsString.Length;
			m_TextAsString += '\uFFFC';
			m_Items.Add(CreateObjectItem(style, obj, from, hyperlink, linkTarget));
		}

		public string Substring(int from, int length)
		{
			return m_TextAsString.Substring(from, length);
		}

		protected abstract TextItemBase CreateTextItem(Style style, int from, int length, string fontName, int fontGdiCharSet, C1Hyperlink hyperlink, C1LinkTarget linkTarget);

		protected abstract ObjectItemBase CreateObjectItem(Style style, IC1TextInlineObject obj, int from, C1Hyperlink hyperlink, C1LinkTarget linkTarget);

		protected abstract LineBase CreateLine(int from, int lengthNoCrLf, int length, int lengthNoSpaces, bool crLF);

		/// <summary>
		/// Finds the item holding the char and the char's offset in it. Past the end of the text
		/// the last item is returned with an offset past its end.
		/// </summary>
		protected void GetItemByCharIndex(int charIndex, out int itemIndex, out int charIndexInItem)
		{
			for (itemIndex = 0; itemIndex < m_Items.Count - 1; itemIndex++)
			{
				if (charIndex < m_Items[itemIndex].From + m_Items[itemIndex].Length)
					break;
			}
			charIndexInItem = m_Items.Count == 0 ? charIndex : charIndex - m_Items[itemIndex].From;
		}

		#endregion

		#region Measuring

		/// <summary>
		/// Lays out the text in a box of the given size (in the resolved units of the document).
		/// An auto dimension grows to the text; then FittedWidth/FittedHeight return it.
		/// </summary>
		public void Measure(TelviLor document, double maxWidth, double maxHeight, bool autoWidth, bool autoHeight)
		{
			m_DocumentCreationGraphics = document.CreationGraphics;
			m_DocumentCreationDpi = document.CreationDpi;
			m_DocumentResolvedUnit = document.ResolvedUnit;
			m_DocumentDefaultUnit = document.DefaultUnit;

			m_LineSpacing = m_Style.GetLineSpacing(_context) / 100.0;
			_rightToLeft = (bool)m_Style.GetPropValue(Style.c_propRightToLeft, _context);
			_justifyLastLine = m_Style.GetJustifyLastLine(_context);
			_justifyEndOfLines = m_Style.GetJustifyEndOfLines(_context);
			_measureTrailingSpaces = m_Style.GetMeasureTrailingSpaces(_context);

			m_Lines.Clear();
			if (m_TextAsString.Length == 0 || m_Items.Count == 0)
			{
				ClearCalcValuesWhenNoText();
				return;
			}
			InternalMeasure(maxWidth, maxHeight, autoWidth, autoHeight);
		}

		protected abstract void InternalMeasure(double maxWidth, double maxHeight, bool autoWidth, bool autoHeight);

		/// <summary>
		/// Resets what Measure computes when there is nothing to lay out.
		/// </summary>
		protected virtual void ClearCalcValuesWhenNoText()
		{
			m_Lines.Clear();
			m_FittedWidth = 0;
			m_FittedHeight = 0;
			m_FittedLineCount = 0;
			m_FittedCharCount = 0;
			_allCharsFitted = true;
			_autoTextSize = false;
		}

		/// <summary>
		/// Finishes the fitted char count made from the fitted lines: it can't pass the length of
		/// the text, and when it reaches it every char fitted.
		/// </summary>
		protected void CalculateFittedCharCount()
		{
			if (m_FittedCharCount >= m_TextAsString.Length)
			{
				m_FittedCharCount = m_TextAsString.Length;
				_allCharsFitted = true;
			}
		}

		/// <summary>
		/// Works out the text angle and how the lines follow each other. Horizontal text stacks
		/// lines downwards (upwards when upside down); text turned to the side stacks them to the
		/// right (angle about 90) or to the left (about 270).
		/// </summary>
		protected void CalculateDirections(double maxWidth, double maxHeight, bool autoWidth, bool autoHeight)
		{
			m_NormalAngle = Utils.NormalizeAngle(GetRealTextAngle(m_Style.GetTextAngle(_context), _verticalText));
			if (s_AngleFC.EQ(m_NormalAngle, 0) || s_AngleFC.EQ(m_NormalAngle, 360))
			{
				m_NormalAngle = 0;
				m_Cos = 1;
				m_Sin = 0;
			}
			else if (s_AngleFC.EQ(m_NormalAngle, 90))
			{
				m_Cos = 0;
				m_Sin = 1;
			}
			else if (s_AngleFC.EQ(m_NormalAngle, 180))
			{
				m_Cos = -1;
				m_Sin = 0;
			}
			else if (s_AngleFC.EQ(m_NormalAngle, 270))
			{
				m_Cos = 0;
				m_Sin = -1;
			}
			else
			{
				double rad = m_NormalAngle * Math.PI / 180;
				m_Cos = Math.Cos(rad);
				m_Sin = Math.Sin(rad);
			}

			// The direction asked for is kept unless the angle leaves no extent along it.
			bool linesVertical = _linesDirection == LinesDirectionEnum.Vertical;
			if (linesVertical && m_Cos == 0)
				linesVertical = false;
			else if (!linesVertical && m_Sin == 0)
				linesVertical = true;

			if (linesVertical)
			{
				m_HorzDirection = 0;
				m_VertDirection = m_Cos > 0 ? 1 : -1;
				_autoTextSize = autoWidth;
			}
			else
			{
				m_VertDirection = 0;
				m_HorzDirection = m_Sin > 0 ? 1 : -1;
				_autoTextSize = autoHeight;
			}
		}

		/// <summary>
		/// Maps the alignments of the style to the alignment along the lines and of the lines.
		/// </summary>
		protected void CalculateAlignments()
		{
			switch (_horzAlign)
			{
				case AlignHorzEnum.Center: m_TextAlign = AlignmentEnum.Center; break;
				case AlignHorzEnum.Right: m_TextAlign = AlignmentEnum.Max; break;
				case AlignHorzEnum.Justify: m_TextAlign = AlignmentEnum.Justify; break;
				case AlignHorzEnum.JustifyChars: m_TextAlign = AlignmentEnum.JustifyChars; break;
				default: m_TextAlign = AlignmentEnum.Min; break;
			}
			if (_rightToLeft)
			{
				// Right-to-left text starts at the right edge.
				if (m_TextAlign == AlignmentEnum.Min)
					m_TextAlign = AlignmentEnum.Max;
				else if (m_TextAlign == AlignmentEnum.Max)
					m_TextAlign = AlignmentEnum.Min;
			}
			switch (_vertAlign)
			{
				case AlignVertEnum.Center: m_LinesAlign = AlignmentEnum.Center; break;
				case AlignVertEnum.Bottom: m_LinesAlign = AlignmentEnum.Max; break;
				case AlignVertEnum.Justify: m_LinesAlign = AlignmentEnum.Justify; break;
				default: m_LinesAlign = AlignmentEnum.Min; break;
			}
		}

		/// <summary>
		/// The number of chars of the line that are laid out: the trailing spaces are left out
		/// unless the style measures them.
		/// </summary>
		protected int GetLineTextLength(LineBase line)
		{
			return _measureTrailingSpaces ? line.LengthNoCrLf : line.LengthNoSpaces;
		}

		/// <summary>
		/// Gives the char count of the text element at pos (a surrogate pair and the combining
		/// marks after a char stay with it) and the surrogate type of its first char.
		/// </summary>
		protected static void GetCharInfo(string s, int pos, out int charCount, out byte surrogate)
		{
			C1SurrogateTypeEnum st = C1UnicodeBreakInfo.GetSurrogateType(s[pos]);
			surrogate = (byte)st;
			charCount = 1;
			if (st == C1SurrogateTypeEnum.High && pos + 1 < s.Length &&
				C1UnicodeBreakInfo.GetSurrogateType(s[pos + 1]) == C1SurrogateTypeEnum.Low)
				charCount = 2;
			while (pos + charCount < s.Length && s[pos + charCount] != '\t' &&
				C1UnicodeBreakInfo.GetBreakClass(s[pos + charCount]) == C1UnicodeBreakInfo.BC_CM)
				charCount++;
		}

		/// <summary>
		/// pos is the first char that does not fit on the line that starts at lineStart. Moves
		/// pos back to the last place where the line may break; if there is none, the word is
		/// broken at pos. A space at pos is a break place itself (the spaces stay on the line).
		/// </summary>
		protected void FindLineBreak(int lineStart, ref int pos)
		{
			string s = m_TextAsString;
			if (pos >= s.Length || s[pos] == ' ')
				return;
			for (int k = pos; k > lineStart; k--)
			{
				if (CanBreakBefore(s, lineStart, k))
				{
					pos = k;
					return;
				}
			}
		}

		private static bool CanBreakBefore(string s, int lineStart, int k)
		{
			byte after = C1UnicodeBreakInfo.GetBreakClass(s[k]);
			int b = k - 1;
			bool spaces = false;
			while (b > lineStart && s[b] == ' ')
			{
				b--;
				spaces = true;
			}
			if (s[b] == ' ')
				return after != C1UnicodeBreakInfo.BC_SP;
			// A combining mark takes the class of the char it is attached to.
			while (b > lineStart && C1UnicodeBreakInfo.GetBreakClass(s[b]) == C1UnicodeBreakInfo.BC_CM)
				b--;
			byte before = C1UnicodeBreakInfo.GetBreakClass(s[b]);
			if (before == C1UnicodeBreakInfo.BC_CM)
				before = C1UnicodeBreakInfo.BC_AL;
			switch (C1UnicodeBreakInfo.GetBreakOpportunity(before, after))
			{
				case C1BreakOpportunityEnum.Direct:
					return true;
				case C1BreakOpportunityEnum.Indirect:
					return spaces;
				default:
					return spaces && after != C1UnicodeBreakInfo.BC_CL && after != C1UnicodeBreakInfo.BC_EX &&
						after != C1UnicodeBreakInfo.BC_IS && after != C1UnicodeBreakInfo.BC_SY &&
						after != C1UnicodeBreakInfo.BC_CM && after != C1UnicodeBreakInfo.BC_GL &&
						after != C1UnicodeBreakInfo.BC_WJ && after != C1UnicodeBreakInfo.BC_ZW;
			}
		}

		/// <summary>
		/// pos is where the visible part of a line ends. Moves it past what ends the line: one
		/// explicit line break (CR LF counts as one), or else the spaces at which it was wrapped.
		/// </summary>
		protected static void FindEndOfLineBreak(string s, ref int pos)
		{
			if (pos >= s.Length)
				return;
			if (s[pos] == '\r')
			{
				pos++;
				if (pos < s.Length && s[pos] == '\n')
					pos++;
				return;
			}
			if (s[pos] == '\n')
			{
				pos++;
				return;
			}
			while (pos < s.Length && s[pos] == ' ')
				pos++;
		}

		/// <summary>
		/// Breaks the text into lines at the explicit line breaks only.
		/// </summary>
		protected void BuildLinesWithoutWrap()
		{
			string s = m_TextAsString;
			int pos = 0;
			while (pos < s.Length)
			{
				int from = pos;
				while (pos < s.Length && s[pos] != '\r' && s[pos] != '\n')
					pos++;
				int end = pos;
				bool crLf = pos < s.Length;
				FindEndOfLineBreak(s, ref pos);
				int endNoSpaces = end;
				while (endNoSpaces > from && s[endNoSpaces - 1] == ' ')
					endNoSpaces--;
				m_Lines.Add(CreateLine(from, end - from, pos - from, endNoSpaces - from, crLf));
			}
		}

		/// <summary>
		/// Splits each line into ranges, one per item it crosses. A line with no laid out chars
		/// gets an empty range of the item at its start, so that it still has a height.
		/// </summary>
		protected void BuildLinesRanges()
		{
			foreach (LineBase line in m_Lines)
			{
				line.ClearRanges();
				int lineEnd = line.From + GetLineTextLength(line);
				int itemIndex, offset;
				GetItemByCharIndex(line.From, out itemIndex, out offset);
				if (lineEnd <= line.From)
				{
					line.AddRange(m_Items[itemIndex], 0, 0);
					continue;
				}
				for (int i = itemIndex; i < m_Items.Count; i++)
				{
					ItemBase item = m_Items[i];
					int from = Math.Max(item.From, line.From);
					int to = Math.Min(item.From + item.Length, lineEnd);
					if (from >= lineEnd)
						break;
					if (to > from)
						line.AddRange(item, from - line.From, to - from);
				}
			}
		}

		/// <summary>
		/// Spreads the difference between the needed and the current total over the entries of
		/// map. With bySpaces, only the entries of spaces in text get it; if there are no spaces,
		/// spacesOnly leaves the map as is, otherwise all entries get it.
		/// </summary>
		protected static void JustifyCharsArray(ref int[] map, int neededWidth, int currentWidth, string text, bool bySpaces, bool spacesOnly)
		{
			int diff = neededWidth - currentWidth;
			if (diff == 0 || map == null || map.Length == 0)
				return;
			List<int> indices = new List<int>();
			if (bySpaces && text != null)
			{
				for (int i = 0; i < map.Length && i < text.Length; i++)
					if (text[i] == ' ')
						indices.Add(i);
			}
			if (indices.Count == 0)
			{
				if (bySpaces && spacesOnly)
					return;
				for (int i = 0; i < map.Length; i++)
					indices.Add(i);
			}
			int part = diff / indices.Count;
			int rest = diff - part * indices.Count;
			int sign = Math.Sign(rest);
			for (int i = 0; i < indices.Count; i++)
			{
				map[indices[i]] += part;
				if (rest != 0)
				{
					map[indices[i]] += sign;
					rest -= sign;
				}
			}
		}

		#endregion

		#region Drawing

		/// <summary>
		/// Draws the measured text with its top left corner at X, Y (pixels of graphics). The
		/// drawing is clipped to clip if the text goes past it.
		/// </summary>
		public void Draw(Graphics graphics, int X, int Y, Rectangle clip, bool writeMetafileComments)
		{
			_writeMetafileComments = writeMetafileComments;
			if (m_Lines.Count == 0)
				return;
			if (clip.IsEmpty || !IsClippingNeeded(X, Y, clip, graphics.DpiX, graphics.DpiY))
			{
				InternalDraw(graphics, X, Y, clip);
				return;
			}
			Region oldClip = graphics.Clip;
			try
			{
				graphics.SetClip(clip, CombineMode.Intersect);
				InternalDraw(graphics, X, Y, clip);
			}
			finally
			{
				graphics.SetClip(oldClip, CombineMode.Replace);
				oldClip.Dispose();
			}
		}

		/// <summary>
		/// Draws the measured text on a GDI device context; see the Graphics overload.
		/// </summary>
		public void Draw(GraphicsUtils.GdiDc dc, int X, int Y, Rectangle clip, bool writeMetafileComments)
		{
			_writeMetafileComments = writeMetafileComments;
			if (m_Lines.Count == 0)
				return;
			if (clip.IsEmpty || !IsClippingNeeded(X, Y, clip, dc.DpiX, dc.DpiY))
			{
				InternalDraw(dc, X, Y, clip);
				return;
			}
			IntPtr oldClip = dc.GetClipRegion();
			try
			{
				dc.SetClipRegion(clip, Win32.RGN_AND);
				InternalDraw(dc, X, Y, clip);
			}
			finally
			{
				dc.SetClipRegion(oldClip, Win32.RGN_COPY);
				if (oldClip != IntPtr.Zero)
					Win32.DeleteObject(oldClip);
			}
		}

		protected abstract void InternalDraw(GraphicsUtils.GdiDc dc, int X, int Y, Rectangle clip);

		protected abstract void InternalDraw(Graphics graphics, int X, int Y, Rectangle clip);

		/// <summary>
		/// Tells whether the text drawn at X, Y with the given DPI goes past clipRect.
		/// </summary>
		public bool IsClippingNeeded(int X, int Y, Rectangle clipRect, float dpiX, float dpiY)
		{
			return m_Lines.Count > 0 && InternalIsClippingNeeded(X, Y, clipRect, dpiX, dpiY);
		}

		protected abstract bool InternalIsClippingNeeded(int X, int Y, Rectangle clipRect, float dpiX, float dpiY);

		public abstract void DrawLineFragment(Graphics graphics, double X, double Y, int lineIndex, int fragmentIndex);

		#endregion

		#region Char positions

		/// <summary>
		/// Returns the four corners (top left, top right, bottom right, bottom left) of the char
		/// in resolved units from the origin of the text; null if nothing is laid out. A char that
		/// is not laid out (a line break, a trailing space) gets the corners of the char before it.
		/// </summary>
		public PointD[] GetCharPoints(int charIndex)
		{
			if (m_Lines.Count == 0)
				return null;
			int lineIndex = FindLine(charIndex);
			LineBase line = m_Lines[lineIndex];
			int charIndexInLine = Math.Max(0, Math.Min(charIndex - line.From, GetLineTextLength(line) - 1));
			int rangeIndex = 0;
			for (int i = 0; i < line.Count; i++)
			{
				LineRangeBase r = line[i];
				if (charIndexInLine >= r.From && charIndexInLine < r.From + r.Length)
				{
					rangeIndex = i;
					break;
				}
			}
			int charIndexInRange = line.Count == 0 ? 0 : Math.Max(0, charIndexInLine - line[rangeIndex].From);
			return InternalGetCharPoints(charIndex, lineIndex, rangeIndex, charIndexInLine, charIndexInRange);
		}

		protected abstract PointD[] InternalGetCharPoints(int charIndex, int lineIndexOfChar, int rangeIndex, int charIndexInLine, int charIndexInRange);

		/// <summary>
		/// The bounds of the char. prevLiesWithin returns 1 if the char before it is on the same
		/// line, else 0.
		/// </summary>
		public RectangleD GetCharRect(int charIndex, out int prevLiesWithin)
		{
			prevLiesWithin = 0;
			PointD[] pts = GetCharPoints(charIndex);
			if (pts == null)
				return RectangleD.Empty;
			prevLiesWithin = charIndex > m_Lines[FindLine(charIndex)].From ? 1 : 0;
			return GetBounds(pts);
		}

		/// <summary>
		/// The bounds of the chars of the range, one rectangle per line.
		/// </summary>
		public RectangleD[] GetCharRangeRects(int startCharIndex, int length)
		{
			List<PointD[]> polygons = GetRangePolygons(startCharIndex, length);
			if (polygons == null)
				return null;
			RectangleD[] ret = new RectangleD[polygons.Count];
			for (int i = 0; i < ret.Length; i++)
				ret[i] = GetBounds(polygons[i]);
			return ret;
		}

		/// <summary>
		/// The area of the chars of the range (turned with the text), or null.
		/// </summary>
		public Region GetCharsRegion(int startCharIndex, int length)
		{
			List<PointD[]> polygons = GetRangePolygons(startCharIndex, length);
			if (polygons == null)
				return null;
			Region region = null;
			foreach (PointD[] p in polygons)
			{
				PointF[] pts = new PointF[] { p[0].ToPointF(), p[1].ToPointF(), p[2].ToPointF(), p[3].ToPointF() };
				using (GraphicsPath path = new GraphicsPath(pts, s_rangePointsTypes))
				{
					if (region == null)
						region = new Region(path);
					else
						region.Union(path);
				}
			}
			return region;
		}

		/// <summary>
		/// For each line the range crosses, the polygon from the first to the last of its chars.
		/// </summary>
		private List<PointD[]> GetRangePolygons(int startCharIndex, int length)
		{
			if (m_Lines.Count == 0 || length <= 0)
				return null;
			int end = startCharIndex + length;
			List<PointD[]> ret = new List<PointD[]>();
			for (int i = FindLine(startCharIndex); i < m_Lines.Count; i++)
			{
				LineBase line = m_Lines[i];
				if (line.From >= end)
					break;
				int first = Math.Max(startCharIndex, line.From);
				int last = Math.Min(end, line.From + Math.Max(1, GetLineTextLength(line))) - 1;
				if (last < first)
					continue;
				PointD[] p1 = GetCharPoints(first);
				PointD[] p2 = GetCharPoints(last);
				ret.Add(new PointD[] { p1[0], p2[1], p2[2], p1[3] });
			}
			return ret.Count > 0 ? ret : null;
		}

		private int FindLine(int charIndex)
		{
			int lineIndex = m_Lines.Count - 1;
			for (int i = 0; i < m_Lines.Count; i++)
			{
				if (charIndex < m_Lines[i].From + m_Lines[i].Length)
				{
					lineIndex = i;
					break;
				}
			}
			return lineIndex;
		}

		private static RectangleD GetBounds(PointD[] pts)
		{
			double left = pts[0].X, top = pts[0].Y, right = pts[0].X, bottom = pts[0].Y;
			for (int i = 1; i < pts.Length; i++)
			{
				left = Math.Min(left, pts[i].X);
				top = Math.Min(top, pts[i].Y);
				right = Math.Max(right, pts[i].X);
				bottom = Math.Max(bottom, pts[i].Y);
			}
			return new RectangleD(left, top, right - left, bottom - top);
		}

		#endregion

		#region Line fragments

		public abstract void GetLineFragmentInfo(int lineIndex, int fragmentIndex, out string fragmentText, out double[] charWidth);

		public abstract void GetLineFragmentPos(int lineIndex, int fragmentIndex, out PointD topLeft, out double width, out double height);

		public abstract void GetLineCorners(int lineIndex, out PointD topLeft, out PointD topRight, out PointD bottomRight, out PointD bottomLeft);

		public abstract double GetLineRangeAscent(LineRangeBase lineRange);

		public abstract double GetMaxLineHeight();

		/// <summary>
		/// The text of a line fragment, as it stands in the text.
		/// </summary>
		public void GetLineFragmentText(int lineIndex, int fragmentIndex, out string text)
		{
			LineBase line = m_Lines[lineIndex];
			LineRangeBase range = line[fragmentIndex];
			text = m_TextAsString.Substring(line.From + range.From, range.Length);
		}

		public RectangleD GetLineFragmentRectangle(int lineIndex, int fragmentIndex)
		{
			PointD topLeft;
			double width, height;
			GetLineFragmentPos(lineIndex, fragmentIndex, out topLeft, out width, out height);
			return new RectangleD(topLeft.X, topLeft.Y, width, height);
		}

		#endregion

		/// <summary>
		/// Frees the fonts of the items.
		/// </summary>
		public void Dispose()
		{
			foreach (ItemBase item in m_Items)
				item.Dispose();
			m_Items.Clear();
			m_Lines.Clear();
		}
	}
}
