/*
 * Turns markup or plain text into a column of wrapped paragraphs, and lays each paragraph out as
 * lines of words, images and line breaks. HtmlText.Parse walks the text once. It keeps a stack of
 * styles for open tags, buffers characters in a run, and flushes that run into the current
 * paragraph as word or link elements whenever a tag arrives or the text ends. Each
 * ParagraphElement measures its children and then wraps them with Flow into lines whose words
 * share a baseline, placing them by the paragraph's alignment. Words are measured and drawn with
 * the same typographic format, so their widths add up to the drawn text.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Text;
using System.Windows.Forms;

namespace C1.Framework
{
	/// <summary>
	/// A paragraph of inline elements (words, images, line breaks) that wraps them into lines
	/// at the width it is given. Words on a line share its baseline.
	/// </summary>
	public class ParagraphElement : BasePanel
	{
		public ParagraphElement()
		{
		}

		public ParagraphElement(Style style) : base(style)
		{
		}

		/// <summary>Adds text as one word element per word (each keeps its trailing space).</summary>
		public void AddText(string text)
		{
			AddText(text, null);
		}

		/// <summary>Adds text in the given style (null: the paragraph's).</summary>
		public void AddText(string text, Style style)
		{
			// Splits at each space and newline. A space stays on the end of its word and a newline
			// becomes a LineBreakElement, so "ab cd\nef" gives "ab ", "cd", a line break and "ef".
			if (string.IsNullOrEmpty(text))
				return;
			int start = 0;
			// The loop runs one step past the end so that i == text.Length flushes the last word;
			// Math.Min keeps end inside the string in that case.
			for (int i = 0; i <= text.Length; i++)
			{
				if (i == text.Length || text[i] == ' ')
				{
					int end = Math.Min(text.Length, i + 1);
					// A second space in a row becomes a word of just that space: "a  b" gives "a
					// ", " " and "b".
					if (end > start)
						Children.Add(new WordElement(style, text.Substring(start, end - start)));
					start = end;
				}
				else if (text[i] == '\n')
				{
					if (i > start)
						Children.Add(new WordElement(style, text.Substring(start, i - start)));
					Children.Add(new LineBreakElement());
					start = i + 1;
				}
			}
		}

		/// <summary>
		/// Children are laid out first so each has its size, and each word its trimmed width,
		/// before Flow adds them up; a maxWidth of zero or less wraps only at line breaks.
		/// </summary>
		protected override Size MeasureContent(Graphics g, Style s, int maxWidth)
		{
			if (HasChildren)
				foreach (Element e in Children)
					e.Layout(g);
			return Flow(g, maxWidth, false);
		}

		/// <summary>
		/// Runs the same wrapping as measuring, this time placing the children, at the content
		/// width actually given.
		/// </summary>
		protected override void LayoutChildren(Graphics g)
		{
			Flow(g, ContentBounds.Width, true);
		}

		/// <summary>Wraps the children into lines of at most width (-1: no wrapping); places them when place.</summary>
		private Size Flow(Graphics g, int width, bool place)
		{
			Rectangle cb = ContentBounds;
			Alignment align = RenderStyle.HorizontalAlignment;
			List<Element> line = new List<Element>();
			int y = 0, maxWidth = 0;
			int x = 0;
			ElementList children = HasChildren ? Children : null;
			int count = children != null ? children.Count : 0;
			// Runs one step past the last child with e null, which closes the last line the same
			// way a line break does.
			for (int i = 0; i <= count; i++)
			{
				Element e = i < count ? children[i] : null;
				bool lineBreak = e is LineBreakElement;
				// Hidden elements take no room, but a line break counts even when hidden.
				if (e != null && !lineBreak && !e.Visible)
					continue;
				// The wrap test uses the incoming element's width without its trailing space, so a
				// word still fits when only its space would overflow. A line never wraps before
				// its first element, so an element wider than width sits alone on its line.
				int w = e != null && !lineBreak ? TrimmedWidth(e) : 0;
				if (e == null || lineBreak || (width > 0 && line.Count > 0 && x + w > width))
				{
					// close the line
					int lineHeight = 0, ascent = 0, descent = 0;
					foreach (Element le in line)
					{
						lineHeight = Math.Max(lineHeight, le.Height);
						ascent = Math.Max(ascent, le.Height - Descent(le));
						descent = Math.Max(descent, Descent(le));
					}
					// An empty line ended by a line break still takes the break's height, one line
					// of the paragraph's font.
					if (line.Count == 0 && lineBreak)
						lineHeight = e.Height;
					// The line's width drops the trailing space of its last element. At width 100,
					// words of 30 (25 trimmed), 40 (35) and 40 (40) reach x = 70 before the third;
					// 70 + 40 > 100 wraps, and the first line measures 70 - 5 = 65.
					int lineWidth = 0;
					if (line.Count > 0)
						lineWidth = x - (line[line.Count - 1].Width - TrimmedWidth(line[line.Count - 1]));
					maxWidth = Math.Max(maxWidth, lineWidth);
					if (place)
					{
						// Center splits the spare width in two, Far puts all of it before the
						// line, and Near leaves offset 0.
						int offset = 0;
						if (align == Alignment.Center)
							offset = (cb.Width - lineWidth) / 2;
						else if (align == Alignment.Far)
							offset = cb.Width - lineWidth;
						int lx = 0;
						foreach (Element le in line)
						{
							// Lowers each element so that its baseline meets the line's ascent.
							int top = ascent - (le.Height - Descent(le));
							// Right-to-left lines are laid from the right edge inward, with the
							// offset mirrored.
							int left = RightToLeft ? cb.Right - offset - lx - le.Width : cb.X + offset + lx;
							le.SetBounds(g, new Rectangle(left, cb.Y + y + top, le.Width, le.Height));
							lx += le.Width;
						}
						// The break gets a zero-width box at the start of the line it ends.
						if (lineBreak)
							e.SetBounds(g, new Rectangle(cb.X, cb.Y + y, 0, lineHeight));
					}
					y += Math.Max(lineHeight, ascent + descent);
					line.Clear();
					x = 0;
					if (e == null || lineBreak)
						continue;
				}
				// x grows by the full width, trailing space included, so the next word starts
				// after the space.
				line.Add(e);
				x += e.Width;
			}
			return new Size(maxWidth, y);
		}

		/// <summary>Width without a trailing space.</summary>
		private static int TrimmedWidth(Element e)
		{
			WordElement w = e as WordElement;
			return w != null ? w.TrimmedWidth : e.Width;
		}

		private static int Descent(Element e)
		{
			// Only text elements report a descent; anything else sits with its bottom on the
			// baseline.
			TextElement t = e as TextElement;
			return t != null ? t.LineDescent : 0;
		}

		/// <summary>One word of a paragraph; measured without GDI+ padding so words join up.</summary>
		public class WordElement : TextElement
		{
			/// <summary>
			/// Set by MeasureContent, so it is current only after the word has been laid out.
			/// </summary>
			private int _trimmedWidth;

			public WordElement(Style style, string text) : base(style)
			{
				Text = text;
			}

			public int TrimmedWidth
			{
				get { return _trimmedWidth; }
			}

			/// <summary>
			/// Words added without a style (AddText(text) passes null) render in the paragraph's
			/// style.
			/// </summary>
			public override Style RenderStyle
			{
				get
				{
					// a word without its own style uses the paragraph's
					if (Style == null && Parent != null)
						return Parent.RenderStyle;
					return base.RenderStyle;
				}
			}

			protected override Size MeasureContent(Graphics g, Style s, int maxWidth)
			{
				// GenericTypographic drops the padding GDI+ adds around measured text.
				// MeasureTrailingSpaces keeps the trailing space in the full width, and
				// HotkeyPrefix.None keeps '&' as a literal character. The shared
				// GenericTypographic is cloned before its flags are changed.
				Font font = s.Font ?? GetFont(this);
				using (StringFormat sf = (StringFormat)StringFormat.GenericTypographic.Clone())
				{
					sf.FormatFlags |= StringFormatFlags.MeasureTrailingSpaces | StringFormatFlags.NoWrap;
					sf.HotkeyPrefix = System.Drawing.Text.HotkeyPrefix.None;
					string text = Text;
					SizeF full = g.MeasureString(text, font, PointF.Empty, sf);
					// Measuring twice gives both widths: the full one for advancing along the
					// line, the trimmed one for wrapping and line width. Both are rounded up to
					// whole pixels.
					SizeF trimmed = g.MeasureString(text.TrimEnd(' '), font, PointF.Empty, sf);
					_trimmedWidth = (int)Math.Ceiling(trimmed.Width);
					return new Size((int)Math.Ceiling(full.Width), (int)Math.Ceiling(font.GetHeight(g)));
				}
			}

			/// <summary>
			/// Draws with the same format flags as MeasureContent, so the drawn text matches the
			/// measured width.
			/// </summary>
			public override void RenderContent(Graphics g, Rectangle r)
			{
				Style s = RenderStyle;
				Font font = s.Font ?? GetFont(this);
				// An empty ForeColor falls back to GetForeColor.
				Color c = s.ForeColor.IsEmpty ? GetForeColor(this, false) : s.ForeColor;
				using (StringFormat sf = (StringFormat)StringFormat.GenericTypographic.Clone())
				using (SolidBrush b = new SolidBrush(c))
				{
					sf.FormatFlags |= StringFormatFlags.MeasureTrailingSpaces | StringFormatFlags.NoWrap;
					sf.HotkeyPrefix = System.Drawing.Text.HotkeyPrefix.None;
					g.DrawString(Text, font, b, r.Location, sf);
				}
			}
		}

		/// <summary>Ends a line.</summary>
		internal class LineBreakElement : Element
		{
			public LineBreakElement()
			{
				HitTestable = false;
			}

			protected override Size MeasureContent(Graphics g, Style s, int maxWidth)
			{
				// Zero width, with the height of one line of the parent paragraph's font; an
				// otherwise empty line takes this height in Flow.
				Font font = (Parent != null ? Parent.RenderStyle.Font : null) ?? GetFont(this);
				return new Size(0, (int)Math.Ceiling(font.GetHeight(g)));
			}
		}
	}

	/// <summary>A word of a link: HRef and Target say where it points.</summary>
	public class LinkElement : ParagraphElement.WordElement
	{
		public LinkElement(Style style, string text, string href, string target) : base(style, text)
		{
			HRef = href;
			Target = target;
			HitTestable = true;
		}

		public string HRef { get; private set; }
		public string Target { get; private set; }
	}

	/// <summary>
	/// Turns the rich text of a tooltip or label into elements: a column of paragraphs made of
	/// words and images. The markup is the inline subset of HTML: b/strong, i/em, u, s/strike,
	/// font (face, size, color), span/div/p style colors, br, p, div, table/tr/td (cells in
	/// columns), a href (links), img src (a key of the component's images) and character
	/// entities. Anything that is not markup is plain text.
	/// </summary>
	public static class HtmlText
	{
		/// <summary>Whether text contains markup (else it is shown as plain text).</summary>
		public static bool IsHtml(string text)
		{
			// True only when a '<' appears and the first '>' comes after the first '<': "1 < 2 >
			// 0" counts as markup, "a > b < c" does not.
			return !string.IsNullOrEmpty(text) && text.IndexOf('<') >= 0 && text.IndexOf('>') > text.IndexOf('<');
		}

		/// <summary>
		/// Builds the element tree of text in the base style; getImage returns the image of an
		/// img src (null: skipped).
		/// </summary>
		public static ColumnPanel Parse(string text, Style baseStyle, Func<string, Image> getImage)
		{
			ColumnPanel root = new ColumnPanel(baseStyle);
			Stack<Style> styles = new Stack<Style>();
			// The running style starts from the base but drops padding, margins, border,
			// background and alignment, so the words do not repeat the root's box. paraStyle is
			// copied for each new paragraph.
			Style cur = baseStyle.Clone();
			cur.Padding = cur.Margins = cur.Border = Thickness.Empty;
			cur.BackColor = Color.Empty;
			cur.BackImage = null;
			cur.HorizontalAlignment = Alignment.Near;
			Style paraStyle = cur.Clone();
			ParagraphElement para = null;
			// the table being read: its cells are paragraphs in the columns of a grid
			GridPanel table = null;
			int row = -1, col = 0;
			string href = null, target = null;
			// Plain text keeps its spacing and, after CRLF becomes LF, turns each newline into a
			// line break; markup text collapses whitespace instead.
			bool html = IsHtml(text);
			if (!html)
				text = (text ?? string.Empty).Replace("\r\n", "\n");
			int i = 0;
			StringBuilder run = new StringBuilder();

			// Turns the buffered characters into elements in the current style, creating a
			// paragraph in the root on first use. Inside a link each word becomes a LinkElement,
			// all sharing one style: blue unless a color other than the base's is set, underlined,
			// with a hand cursor. The run is cleared, so each character is emitted once.
			Action flush = delegate
			{
				if (run.Length == 0)
					return;
				if (para == null)
				{
					para = new ParagraphElement(paraStyle.Clone());
					root.Children.Add(para);
				}
				string s = run.ToString();
				run.Length = 0;
				if (href != null)
				{
					Style ls = cur.Clone();
					if (ls.ForeColor.IsEmpty || ls.ForeColor == baseStyle.ForeColor) ls.ForeColor = Color.Blue;
					ls.Font = new Font(ls.Font ?? Control.DefaultFont, (ls.Font ?? Control.DefaultFont).Style | FontStyle.Underline);
					ls.Cursor = Cursors.Hand;
					foreach (string word in SplitWords(s))
						para.Children.Add(new LinkElement(ls, word, href, target));
				}
				else
					para.AddText(s, cur.Clone());
			};
			// Ends the current paragraph so the next text starts a new one.
			Action newParagraph = delegate
			{
				flush();
				para = null;
			};

			while (i < text.Length)
			{
				char c = text[i];
				if (html && c == '<')
				{
					// A '<' with no later '>' ends parsing, and the rest of the text is kept as
					// plain characters.
					int end = text.IndexOf('>', i);
					if (end < 0)
					{
						run.Append(text, i, text.Length - i);
						break;
					}
					string tag = text.Substring(i + 1, end - i - 1).Trim();
					i = end + 1;
					// Comments and declarations are dropped up to the first '>'.
					if (tag.StartsWith("!"))
						continue;
					bool closing = tag.StartsWith("/");
					if (closing)
						tag = tag.Substring(1).Trim();
					// A trailing slash, as in <br/>, is cut off; inline tags written that way
					// change no style.
					bool selfClosing = tag.EndsWith("/");
					if (selfClosing)
						tag = tag.Substring(0, tag.Length - 1).Trim();
					int sp = 0;
					while (sp < tag.Length && !char.IsWhiteSpace(tag[sp])) sp++;
					string name = tag.Substring(0, sp).ToLowerInvariant();
					Dictionary<string, string> attrs = ParseAttributes(tag.Substring(sp));
					// Text before a tag is flushed first so it keeps the style in effect before
					// the tag. Tags not listed below are dropped, and their content is read as
					// text.
					flush();
					switch (name)
					{
						case "br":
							if (para == null)
							{
								para = new ParagraphElement(paraStyle.Clone());
								root.Children.Add(para);
							}
							para.Children.Add(new ParagraphElement.LineBreakElement());
							break;
						// Block tags end the current paragraph. An opening one pushes the style
						// and applies its style attribute, and its align sets the alignment of
						// paragraphs made after it. Its closing tag pops the style and returns
						// alignment to Near. Closing tags pop the top of the one stack that inline
						// tags share, whatever tag pushed it.
						case "p":
						case "div":
						case "table":
						case "tr":
						case "td":
						case "th":
						case "li":
							newParagraph();
							if (closing)
							{
								if (styles.Count > 0) cur = styles.Pop();
								paraStyle.HorizontalAlignment = Alignment.Near;
								if (name == "table")
									table = null;
							}
							else
							{
								styles.Push(cur);
								cur = cur.Clone();
								ApplyStyleAttribute(cur, attrs);
								string a;
								if (attrs.TryGetValue("align", out a))
									paraStyle.HorizontalAlignment = a.Equals("center", StringComparison.OrdinalIgnoreCase) ? Alignment.Center : a.Equals("right", StringComparison.OrdinalIgnoreCase) ? Alignment.Far : Alignment.Near;
								// A table is a GridPanel in the root. row starts at -1 so the
								// first tr makes row 0, and a cell before any tr also goes to row
								// 0.
								if (name == "table")
								{
									table = new GridPanel();
									root.Children.Add(table);
									row = -1;
								}
								else if (name == "tr")
								{
									row++;
									col = 0;
								}
								else if (table != null && name != "li")
								{
									// a cell stands apart from its neighbours by its padding
									para = new ParagraphElement(paraStyle.Clone());
									para.Style.Padding = new Thickness(2, 1, 2, 1);
									// While a table is open, each opening p, div, td or th becomes
									// the next cell of the current row and also the current
									// paragraph, so the text that follows lands in that cell.
									table[Math.Max(0, row), col++].Element = para;
								}
							}
							break;
						case "img":
							{
								string src;
								// An img needs a src for which getImage returns an image;
								// otherwise the tag adds nothing.
								Image img = attrs.TryGetValue("src", out src) && getImage != null ? getImage(src) : null;
								if (img != null)
								{
									if (para == null)
									{
										para = new ParagraphElement(paraStyle.Clone());
										root.Children.Add(para);
									}
									ImageElement ie = new ImageElement(new Style(), img);
									string w, h;
									// Only when both width and height are whole numbers is the
									// image given that size and stretched to it; otherwise it
									// keeps its own size.
									if (attrs.TryGetValue("width", out w) && attrs.TryGetValue("height", out h))
									{
										int iw, ih;
										if (int.TryParse(w, out iw) && int.TryParse(h, out ih))
										{
											ie.Size = new Size(iw, ih);
											ie.Style.ImageScaling = ImageScaling.Stretch;
										}
									}
									para.Children.Add(ie);
								}
								break;
							}
						// href becomes empty when missing, so the text up to </a> is still made
						// into links; the closing tag clears both values.
						case "a":
							if (closing)
							{
								href = target = null;
							}
							else
							{
								attrs.TryGetValue("href", out href);
								attrs.TryGetValue("target", out target);
								href = href ?? string.Empty;
							}
							break;
						case "b":
						case "strong":
						case "i":
						case "em":
						case "u":
						case "s":
						case "strike":
						case "font":
						case "span":
						case "small":
						case "big":
							// Inline tags push a copy of the style and change it, and the closing
							// tag restores the pushed one.
							if (closing)
							{
								if (styles.Count > 0) cur = styles.Pop();
							}
							else if (!selfClosing)
							{
								styles.Push(cur);
								cur = cur.Clone();
								ApplyTag(cur, name, attrs);
							}
							break;
					}
					continue;
				}
				if (html && c == '&')
				{
					// An entity counts only when its ';' is at most 10 characters after the '&'
					// and Entity knows the name; otherwise the '&' stays an ordinary character. In
					// "&amp;" the ';' is 4 characters on.
					int end = text.IndexOf(';', i);
					if (end > i && end - i <= 10)
					{
						string entity = Entity(text.Substring(i + 1, end - i - 1));
						if (entity != null)
						{
							run.Append(entity);
							i = end + 1;
							continue;
						}
					}
				}
				// In markup, newlines and tabs are plain spaces. A space is skipped when the run
				// already ends in one, or, with the run empty, when the paragraph has nothing yet.
				// Text between tags keeps one separating space, but paragraphs start without one.
				if (html && (c == '\r' || c == '\n' || c == '\t'))
					c = ' ';
				if (html && c == ' ' && (run.Length > 0 ? run[run.Length - 1] == ' ' : para == null || !para.HasChildren))
				{
					i++;
					continue;
				}
				// In plain text each newline becomes a line break in the current paragraph, placed
				// after the text before it.
				if (!html && c == '\n')
				{
					flush();
					if (para == null)
					{
						para = new ParagraphElement(paraStyle.Clone());
						root.Children.Add(para);
					}
					para.Children.Add(new ParagraphElement.LineBreakElement());
					i++;
					continue;
				}
				run.Append(c);
				i++;
			}
			flush();
			return root;
		}

		private static IEnumerable<string> SplitWords(string s)
		{
			// Splits like AddText, each word keeping its trailing space: "go to " gives "go " and
			// "to ".
			int start = 0;
			for (int i = 0; i < s.Length; i++)
				if (s[i] == ' ')
				{
					yield return s.Substring(start, i + 1 - start);
					start = i + 1;
				}
			if (start < s.Length)
				yield return s.Substring(start);
		}

		private static void ApplyTag(Style s, string name, Dictionary<string, string> attrs)
		{
			// Each tag adds to the current font rather than replacing it, so <b><i> gives bold
			// italic, starting from Control.DefaultFont when no font is set. small and big scale
			// the point size: 9 pt becomes about 7.47 or 10.8.
			Font f = s.Font ?? Control.DefaultFont;
			switch (name)
			{
				case "b":
				case "strong":
					s.Font = new Font(f, f.Style | FontStyle.Bold);
					break;
				case "i":
				case "em":
					s.Font = new Font(f, f.Style | FontStyle.Italic);
					break;
				case "u":
					s.Font = new Font(f, f.Style | FontStyle.Underline);
					break;
				case "s":
				case "strike":
					s.Font = new Font(f, f.Style | FontStyle.Strikeout);
					break;
				case "small":
					s.Font = new Font(f.FontFamily, f.SizeInPoints * 0.83f, f.Style);
					break;
				case "big":
					s.Font = new Font(f.FontFamily, f.SizeInPoints * 1.2f, f.Style);
					break;
				case "font":
					{
						string v;
						// font takes color, the first family of a face list and size; a new font
						// is made only when face or size changes.
						if (attrs.TryGetValue("color", out v))
							s.ForeColor = ParseColor(v, s.ForeColor);
						string face = attrs.TryGetValue("face", out v) ? v.Split(',')[0].Trim() : null;
						float size = f.SizeInPoints;
						if (attrs.TryGetValue("size", out v))
							size = FontSize(v, size);
						if (face != null || size != f.SizeInPoints)
							s.Font = NewFont(face, size, f);
						break;
					}
			}
			// The style attribute is applied last, so its values win over the tag's own.
			ApplyStyleAttribute(s, attrs);
		}

		/// <summary>Applies color, background-color, font-family, font-size, font-weight and font-style of a style attribute.</summary>
		private static void ApplyStyleAttribute(Style s, Dictionary<string, string> attrs)
		{
			string css;
			if (!attrs.TryGetValue("style", out css))
				return;
			// Declarations are read left to right, with later ones overwriting earlier ones; font
			// changes are collected and applied once at the end. Keys are lowercased, but values
			// are compared as written, and any font-weight other than bold or 700 clears bold.
			Font f = s.Font ?? Control.DefaultFont;
			string face = null;
			float size = f.SizeInPoints;
			FontStyle fs = f.Style;
			foreach (string decl in css.Split(';'))
			{
				int colon = decl.IndexOf(':');
				if (colon < 0)
					continue;
				string key = decl.Substring(0, colon).Trim().ToLowerInvariant();
				string val = decl.Substring(colon + 1).Trim();
				switch (key)
				{
					case "color": s.ForeColor = ParseColor(val, s.ForeColor); break;
					case "background-color": s.BackColor = ParseColor(val, s.BackColor); break;
					// Only the first family is used, with its quotes removed.
					case "font-family": face = val.Split(',')[0].Trim().Trim('\'', '"'); break;
					case "font-size": size = FontSize(val, size); break;
					case "font-weight": fs = val == "bold" || val == "700" ? fs | FontStyle.Bold : fs & ~FontStyle.Bold; break;
					case "font-style": fs = val == "italic" ? fs | FontStyle.Italic : fs & ~FontStyle.Italic; break;
					case "text-decoration": if (val.Contains("underline")) fs |= FontStyle.Underline; break;
				}
			}
			if (face != null || size != f.SizeInPoints || fs != f.Style)
				s.Font = new Font(NewFont(face, size, f), fs);
		}

		private static Font NewFont(string face, float size, Font f)
		{
			try
			{
				// Builds the font by family name; if that throws ArgumentException, the current
				// family is kept at the new size.
				return new Font(face ?? f.FontFamily.Name, size, f.Style);
			}
			catch (ArgumentException)
			{
				return new Font(f.FontFamily, size, f.Style);
			}
		}

		/// <summary>A font size: HTML sizes 1..7, +n/-n relative ones, or points/pixels.</summary>
		private static float FontSize(string v, float current)
		{
			// "12pt" gives 12, "16px" 12, "+1" the fourth HTML size 13.5, "-1" 10 and "5" 18. A
			// bare number is an HTML size 1 to 7, clamped, and anything unparsed leaves the
			// current size.
			v = v.Trim().ToLowerInvariant();
			float n;
			float[] htmlSizes = { 7.5f, 10, 12, 13.5f, 18, 24, 36 };
			if (v.EndsWith("pt") && float.TryParse(v.Substring(0, v.Length - 2), NumberStyles.Float, CultureInfo.InvariantCulture, out n))
				return n;
			if (v.EndsWith("px") && float.TryParse(v.Substring(0, v.Length - 2), NumberStyles.Float, CultureInfo.InvariantCulture, out n))
				return n * 0.75f;
			if ((v.StartsWith("+") || v.StartsWith("-")) && float.TryParse(v, NumberStyles.Float, CultureInfo.InvariantCulture, out n))
				return htmlSizes[Math.Max(0, Math.Min(6, 2 + (int)n))];
			if (float.TryParse(v, NumberStyles.Float, CultureInfo.InvariantCulture, out n))
				return htmlSizes[Math.Max(0, Math.Min(6, (int)n - 1))];
			return current;
		}

		private static Color ParseColor(string v, Color fallback)
		{
			try
			{
				v = v.Trim();
				// Short hex "#abc" is widened to "#aabbcc" before ColorTranslator reads it; any
				// value it cannot read gives the fallback.
				if (v.StartsWith("#") && v.Length == 4)
					v = "#" + v[1] + v[1] + v[2] + v[2] + v[3] + v[3];
				return ColorTranslator.FromHtml(v);
			}
			catch (Exception)
			{
				return fallback;
			}
		}

		private static Dictionary<string, string> ParseAttributes(string s)
		{
			// Names match without regard to case, and a repeated name keeps its last value. A name
			// without '=' gets an empty value. Quoted values run to the matching quote, or to the
			// end, and may hold spaces; unquoted ones stop at whitespace. Entities in values are
			// decoded.
			Dictionary<string, string> attrs = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
			int i = 0;
			while (i < s.Length)
			{
				while (i < s.Length && char.IsWhiteSpace(s[i])) i++;
				int start = i;
				while (i < s.Length && s[i] != '=' && !char.IsWhiteSpace(s[i])) i++;
				// A character that cannot start a name, such as a stray '=', is skipped.
				if (i == start)
				{
					i++;
					continue;
				}
				string name = s.Substring(start, i - start);
				while (i < s.Length && char.IsWhiteSpace(s[i])) i++;
				string value = string.Empty;
				if (i < s.Length && s[i] == '=')
				{
					i++;
					while (i < s.Length && char.IsWhiteSpace(s[i])) i++;
					if (i < s.Length && (s[i] == '"' || s[i] == '\''))
					{
						char q = s[i++];
						int end = s.IndexOf(q, i);
						if (end < 0) end = s.Length;
						value = s.Substring(i, end - i);
						i = end + 1;
					}
					else
					{
						start = i;
						while (i < s.Length && !char.IsWhiteSpace(s[i])) i++;
						value = s.Substring(start, i - start);
					}
				}
				attrs[name] = DecodeEntities(value);
			}
			return attrs;
		}

		private static string DecodeEntities(string s)
		{
			// Unlike Parse, this applies no length limit, and an unknown entity is copied as
			// written.
			if (s.IndexOf('&') < 0)
				return s;
			StringBuilder sb = new StringBuilder();
			for (int i = 0; i < s.Length; i++)
			{
				int end = s[i] == '&' ? s.IndexOf(';', i) : -1;
				string e = end > i ? Entity(s.Substring(i + 1, end - i - 1)) : null;
				if (e != null)
				{
					sb.Append(e);
					i = end;
				}
				else
					sb.Append(s[i]);
			}
			return sb.ToString();
		}

		private static string Entity(string name)
		{
			// Named entities match case exactly. "#65" and "#x41" are numeric code points, both
			// giving "A", and null means the name is not an entity.
			switch (name)
			{
				case "amp": return "&";
				case "lt": return "<";
				case "gt": return ">";
				case "quot": return "\"";
				case "apos": return "'";
				case "nbsp": return "\u00a0";
				case "copy": return "\u00a9";
				case "reg": return "\u00ae";
			}
			int code;
			if (name.StartsWith("#x", StringComparison.OrdinalIgnoreCase) && int.TryParse(name.Substring(2), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out code))
				return char.ConvertFromUtf32(code);
			if (name.StartsWith("#") && int.TryParse(name.Substring(1), NumberStyles.Integer, CultureInfo.InvariantCulture, out code))
				return char.ConvertFromUtf32(code);
			return null;
		}
	}
}
