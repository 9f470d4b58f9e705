using System;
using System.IO;
using System.Text;
using System.Security.Cryptography;
using System.Drawing;
using System.Drawing.Design;
using System.Globalization;
using System.Collections.Generic;

namespace C1.ElbeLio
{
	internal class RtfReader : RtfElementFormater
	{
		public RtfReader(ElbeLioDocument document, Stream stream) : base(document)
		{
			// ASCII decoding gives one char per byte, which the single-byte rewinds such as
			// --Position below rely on.
			_br = new BinaryReader(stream, System.Text.Encoding.ASCII);
			_dic = new Dictionary<int, object[]>();
			// Records a snapshot at the starting depth, so the downward searches in
			// LoadAttributes, GetCulture and GetFont find an entry.
			SaveAttributes();
		}

		public override void Dispose()
		{
			if (_br != null)
			{
				_br.Close();
				_br = null;
			}
		}

		#region Property
		/// <summary>
		/// True for non-empty text and for the listed character-formatting words, in both plain and
		/// parameter form, e.g. \b and \b0.
		/// </summary>
		public bool IsTextContent
		{
			get
			{
				switch (ElementType)
				{
				case RtfElementType.TextAttribute:
					if (Value != "")
					{
						return true;
					}
					break;
				case RtfElementType.NameAttribure:
					switch (Name)
					{
					case "i":
					case "v":
					case "b":
					case "outl":
					case "strike":
					case "ul":
					case "uld":
					case "uldb":
					case "ulw":
					case "ulnone":
					case "sub":
					case "super":
					case "chbrdr":
						return true;
					default:
						break;
					}
					break;
				case RtfElementType.NumberAttribure:
					switch (Name)
					{
					case "f":
					case "fs":
					case "cf":
					case "highlight":
					case "up":
					case "dn":
					case "expnd":
					case "expndtw":
					case "lang":
					case "strike":
					case "b":
					case "i":
					case "chbrdr":
						return true;
					default:
						break;
					}
					break;
				default:
					break;
				}
				return false;
			}
		}

		/// <summary>
		/// An empty text element comes from a lone delimiter space that ReadElement did not keep as
		/// text.
		/// </summary>
		public bool IsSpace
		{
			get
			{
				if (ElementType == RtfElementType.NewLine)
				{
					return true;
				}
				return ElementType == RtfElementType.TextAttribute && Value == "";
			}
		}

		public bool IsGroupOrSpace
		{
			get
			{
				if (ElementType == RtfElementType.OrdinaryGroup || ElementType == RtfElementType.SpecificGroup)
				{
					return true;
				}
				return IsSpace;
			}
		}

		public bool IsClosedGroup
		{
			get
			{
				return (ElementType == RtfElementType.OrdinaryGroup || ElementType == RtfElementType.SpecificGroup) && ((RtfGroupElement)Element).Closed;
			}
		}

		internal int Position
		{
			get
			{
				return (int)_br.BaseStream.Position;
			}
		}

		internal bool IsEnd
		{
			get
			{
				return _br.BaseStream.Position == _br.BaseStream.Length;
			}
		}

		internal Color ForeColor
		{
			get;
			set;
		}

		internal Font Font
		{
			get
			{
				if (_font == null)
				{
					return _document.CurrentFont;
				}
				return _font;
			}
			set
			{
				_font = value;
			}
		}
		#endregion

		#region Implementation
		/// <summary>
		/// Clears any pending Repeat so the element at the new position is really read; Read(false)
		/// also restores attributes if a closed group is popped.
		/// </summary>
		internal void SetPosition(int position)
		{
			_br.BaseStream.Position = position;
			_repeat = false;

			Read(false);
		}

		internal void SaveAttributes()
		{
			SaveAttributes(Depth);
		}

		/// <summary>
		/// Adds an entry for depth if missing, then overwrites it and every deeper entry. Example:
		/// with keys 0, 1 and 3 and depth 1, entries 1 and 3 take the document's current culture
		/// and font, while entry 0 is kept.
		/// </summary>
		internal void SaveAttributes(int depth)
		{
			if (_dic.ContainsKey(depth) == false)
			{
				_dic.Add(depth, new object[2]);
			}
			foreach (int key in _dic.Keys)
			{
				if (key >= depth)
				{
					object[] objs = _dic[key];
					objs[0] = _document.CurrentCulture;
					objs[1] = _document.CurrentFont;
				}
			}
		}

		internal void LoadAttributes(bool init = false)
		{
			LoadAttributes(Depth, init);
		}

		/// <summary>
		/// Uses the nearest recorded depth at or below the one asked for; with keys 0 and 2, depth
		/// 4 reads entry 2. It then resaves everything deeper, so entries from the closed group no
		/// longer hold its state.
		/// </summary>
		internal void LoadAttributes(int depth, bool init = false)
		{
			while (_dic.ContainsKey(depth) == false)
			{
				--depth;
			}
			if (init == false)
			{
				object[] objs = _dic[depth];
				_document.CurrentCulture = (CultureInfo)objs[0];
				_document.SetFont((Font)objs[1], false);
			}
			SaveAttributes(depth + 1);
		}

		/// <summary>
		/// Same nearest-lower lookup as LoadAttributes, without changing the document or the
		/// dictionary.
		/// </summary>
		internal CultureInfo GetCulture(int depth)
		{
			while (_dic.ContainsKey(depth) == false)
			{
				--depth;
			}
			object[] objs = _dic[depth];
			return (CultureInfo)objs[0];
		}

		internal Font GetFont(int depth)
		{
			while (_dic.ContainsKey(depth) == false)
			{
				--depth;
			}
			object[] objs = _dic[depth];
			return (Font)objs[1];
		}

		/// <summary>
		/// Unlike SaveAttributes, this updates the given depth and every shallower one, and also
		/// sets the font that the Font property returns.
		/// </summary>
		internal void SetFont(Font font, int depth)
		{
			foreach (int key in _dic.Keys)
			{
				if (key <= depth)
				{
					var objs = _dic[key];
					objs[1] = font;
				}
			}
			_font = font;
		}
		#endregion

		#region Reader
		public void Repeat()
		{
			_repeat = true;
		}

		/// <param name="init">if true then does not call LoadAttributes when closed group is loaded.</param>
		public bool Read(bool init = false)
		{
			RtfElement element;
			do
			{
				element = ReadElement(init);
				if (element == null)
				{
					return false;
				}
			} while (element.Type == RtfElementType.NewLine);
			return true;
		}

		/// <summary>
		/// Reads a value such as a font name up to the next backslash or brace, leaving that
		/// character unread; recognised escapes are decoded into the text.
		/// </summary>
		public string ReadString()
		{
			StringBuilder builder = new StringBuilder();
			while (true)
			{
				char c = ReadChar();
				// Spaces at the start disappear
				if ((c == ' ') && (builder.Length == 0))
				{
					continue;
				}

				if (c == '\\')
				{
					long escapePosition = _br.BaseStream.Position;
					if (ReadEscape(builder))
					{
						continue;
					}
					// ReadEscape failed, so the stream goes back to just after the backslash, and
					// the break below ends the string there.
					_br.BaseStream.Position = escapePosition;
				}
				if ((c == '\\') || (c == '{') || (c == '}'))
				{
					break;
				}

				// A semicolon ends the value only when a control character follows it: "Arial;}"
				// returns "Arial" with the ';' consumed, while "a;b" keeps the ';'.
				if (c == ';')
				{
					c = this.ReadChar();
					if (c == '\\' || c == '{' || c == '}')
					{
						break;
					}
					--_br.BaseStream.Position;
					c = ';';
				}
				builder.Append(c);
			}
			--_br.BaseStream.Position;
			return builder.ToString();
		}
		#endregion

		#region Implementation
		private char PeekChar()
		{
			long position = _br.BaseStream.Position;

			ElbeLioDocument.RtfTest(_br.BaseStream.Position < _br.BaseStream.Length);
			var c = _br.ReadChar();
			_br.BaseStream.Position = position;

			return c;
		}

		private char ReadChar()
		{
			ElbeLioDocument.RtfTest(_br.BaseStream.Position < _br.BaseStream.Length);
			return _br.ReadChar();
		}

		private int ReadInt()
		{
			int count;
			if (this.ReadInt(0, out count))
			{
				return count;
			}
			return -1;
		}

		/// <summary>
		/// With count 0, reads a signed decimal and stops before the first non-digit or a second
		/// '-'; "3-4" gives 3. With count greater than 0, takes exactly count characters as hex, so
		/// "e9" keeps 'e' because fewer than two characters are held, then '9' completes the pair,
		/// giving 233. No characters read means the position is restored and false is returned.
		/// </summary>
		private bool ReadInt(int count, out int value)
		{
			value = -1;
			long position = _br.BaseStream.Position;
			StringBuilder builder = new StringBuilder();
			while (true)
			{
				char c = this.ReadChar();
				if ((c != '-') && !char.IsDigit(c))
				{
					if ((count > 0) && (builder.Length < count))
					{
						builder.Append(c);
						if (count == builder.Length)
						{
							break;
						}
						continue;
					}

					if (builder.Length > 0)
					{
						--_br.BaseStream.Position;
						break;
					}

					_br.BaseStream.Position = position;
					return false;
				}
				if ((c == '-') && (builder.Length > 0))
				{
					--_br.BaseStream.Position;
					break;
				}
				builder.Append(c);
				if ((count > 0) && (count == builder.Length))
				{
					break;
				}
			}
			value = Convert.ToInt32(builder.ToString(), (count > 0) ? 0x10 : 10);
			return true;
		}

		/// <summary>
		/// All-or-nothing match: on any mismatch the stream returns to where the test began.
		/// </summary>
		private bool ReadTest(string text)
		{
			long position = _br.BaseStream.Position;
			for (int i = 0; i < text.Length; i++)
			{
				if (this.ReadChar() != text[i])
				{
					_br.BaseStream.Position = position;
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Consumes a symbol control word and the one space that ends it, as ReadElement does for
		/// the same word; otherwise the position is left unchanged.
		/// </summary>
		private bool ReadSymbol(string word)
		{
			if (ReadTest(word) == false)
			{
				return false;
			}
			ReadTest(" ");
			return true;
		}

		/// <summary>
		/// Called with the stream just past a backslash; returns false for an escape it does not
		/// recognise.
		/// </summary>
		private bool ReadEscape(StringBuilder text)
		{
			bool hStart = false;
			bool lStart = false;
			if (text.Length > 0)
			{
				hStart = char.IsHighSurrogate(text[text.Length - 1]);
				lStart = char.IsLowSurrogate(text[text.Length - 1]);
			}

			if (ReadSymbol("tab"))
			{
				text.Append('\t');
				return true;
			}

			if (ReadSymbol("emdash"))
			{
				text.Append((char)0x97);      // --
				return true;
			}

			if (ReadSymbol("endash"))
			{
				text.Append((char)0x96);      // -
				return true;
			}

			if (ReadSymbol("bullet"))
			{
				text.Append((char)0x95);      // <bullet>
				return true;
			}

			if (ReadSymbol("lquote"))
			{
				text.Append((char)0x91);      // <special-quote>
				return true;
			}

			if (ReadSymbol("rquote"))
			{
				text.Append((char)0x92);
				return true;
			}

			if (ReadSymbol("ldblquote"))
			{
				text.Append((char)0x93);      // <special-double-quote>
				return true;
			}

			if (ReadSymbol("rdblquote"))
			{
				text.Append((char)0x94);
				return true;
			}

			char c;
			c = ReadChar();
			if ((c == '\\') || (c == '{') || (c == '}'))
			{
				text.Append(c);
				return true;
			}

			if (c == '\'')
			{
				// Consecutive \'hh pairs are gathered and decoded together with GetEncoding, so a
				// multi-byte character split across pairs decodes as one.
				List<byte> lst = new List<byte>();
				do
				{
					int integer;
					if (this.ReadInt(2, out integer) == false)
					{
						return false;
					}
					lst.Add((byte)integer);
				} while (ReadTest("\\'"));

				if (_double == true)
				{
					Encoding.Unicode.GetChars(lst.ToArray());
				}
				else
				{
					char[] bytes = GetEncoding().GetChars(lst.ToArray());
					if ((hStart || lStart) == false)
					{
						text.Append(bytes);
					}
				}
				return true;
			}

			if (c == 'u')
			{
				StringBuilder lText = new StringBuilder();
				while (_br.BaseStream.Position < _br.BaseStream.Length)
				{
					c = ReadChar();
					if (c == '-' || char.IsDigit(c))
					{
						lText.Append(c);
					}
					else
					{
						if (lText.Length > 0)
						{
							break;
						}
						return false;
					}
				}

				char uC = (char)Convert.ToInt16(lText.ToString(), 10);
				text.Append(uC);
				// A space delimiter is consumed, and so is a '?' right after it; any other
				// following character is stepped back over.
				if (c == ' ')
				{
					c = ReadChar();
					if (c != '?')
					{
						--_br.BaseStream.Position;
					}
				}
				else if (c != '?')
				{
					--_br.BaseStream.Position;
				}
				// If no '?' placeholder was found, one \'hh fallback byte pair is skipped instead;
				// if none is there, the stream is rewound.
				if ((c != '?') && (char.IsSurrogate(uC) == false))
				{
					long fallbackPosition = _br.BaseStream.Position;
					int fallback;
					if ((ReadTest("\\'") == false) || (ReadInt(2, out fallback) == false))
					{
						_br.BaseStream.Position = fallbackPosition;
					}
				}
				return true;
			}
			return false;
		}

		private RtfElement ReadElement(bool init = false)
		{
			// After Repeat, the last element is returned again without touching the stream.
			if (this._repeat)
			{
				this._repeat = false;
				return this.Element;
			}
			// Ends up as the place where the next read starts: just past a group brace, semicolon
			// or line break, but at the terminating character for other elements, so that
			// character is read again.
			long position = 0L;
			RtfElement element = null;
			char previous;
			char ch = '\0';
			bool escape = false;
			StringBuilder name = new StringBuilder();
			StringBuilder text = new StringBuilder();
			StringBuilder number = new StringBuilder();
			RtfElementType type = RtfElementType.Unknown;
			bool skipSpace = false;
			this._double = false;
			while (this._br.BaseStream.Position < this._br.BaseStream.Length)
			{
				position = this._br.BaseStream.Position;
				previous = ch;
				ch = this.ReadChar();
				if (ch == 0)
				{
					return null;
				}
				// After a symbol word becomes text, the one space that delimits it is dropped.
				if ((ch == ' ') && skipSpace)
				{
					skipSpace = false;
					continue;
				}
				skipSpace = false;
				// Line breaks are ignored inside text; otherwise they end a pending element or
				// form a NewLine element, and a following LF is absorbed so CRLF counts once.
				if ((ch == '\n') || (ch == '\r'))
				{
					if (type != RtfElementType.TextAttribute)
					{
						if (type != RtfElementType.Unknown)
						{
							break;
						}
						type = RtfElementType.NewLine;
						if ((this._br.BaseStream.Position < this._br.BaseStream.Length) && (this.ReadChar() == '\n'))
						{
							position += 1L;
						}
						position += 1L;
						break;
					}
					continue;
				}
				ElbeLioDocument.RtfTest(ch >= ' ');
				if (ch == '\\')
				{
					// ReadEscape is tried only inside a text run; if it fails, position still
					// points before this backslash, so the control word starts the next element.
					if ((type == RtfElementType.TextAttribute) && this.ReadEscape(text))
					{
						continue;
					}
					if ((type != RtfElementType.Unknown) || escape)
					{
						break;
					}
					escape = true;
					continue;
				}
				if (ch == '{')
				{
					// One ForeColor and Font pair is saved for each open level, until the stacks
					// hold more entries than Depth.
					while (this.Depth >= this._fontStack.Count)
					{
						this._foreStack.Push(this.ForeColor);
						this._fontStack.Push(this.Font);
					}
					if (type != RtfElementType.Unknown)
					{
						break;
					}
					type = RtfElementType.OrdinaryGroup;
					// A "\*" right after the brace marks a starred group, and the position moves
					// past it.
					if ((this.ReadChar() == '\\') && (this.ReadChar() == '*'))
					{
						type = RtfElementType.SpecificGroup;
						position += 2L;
					}
					position += 1L;
					break;
				}
				if (ch == '}')
				{
					while (Depth <= this._fontStack.Count)
					{
						this.ForeColor = this._foreStack.Pop();
						this.Font = this._fontStack.Pop();
					}
					if (type != RtfElementType.Unknown)
					{
						break;
					}
					ElbeLioDocument.RtfTest(Element != null);
					// A non-group top is dropped first; if the group found is already closed, it
					// is popped and its parent is the group marked closed. The group is returned
					// without being pushed again.
					element = this._stack.Peek();
					if ((element is RtfGroupElement) == false)
					{
						this._stack.Pop();
						element = this._stack.Peek();
					}
					if (element is RtfGroupElement)
					{
						if (((RtfGroupElement)element).Closed)
						{
							this._stack.Pop();
							element = this._stack.Peek();
						}
						((RtfGroupElement)element).Closed = true;
						return element;
					}
					ElbeLioDocument.RtfTest(false);
				}
				if (ch == ' ')
				{
					if (type == RtfElementType.TextAttribute)
					{
						text.Append(ch);
						continue;
					}
					if (type == RtfElementType.Unknown)
					{
						// The space that delimits a control word is dropped, but after a closed
						// group it is kept when text follows, as the comment below says.
						type = RtfElementType.TextAttribute;
						// After a group's closing brace there is no control word to delimit, so
						// the space is text when text follows it.
						if (this.IsClosedGroup && !this.IsEnd && ("{}\\\r\n".IndexOf(this.PeekChar()) < 0))
						{
							text.Append(ch);
						}
						continue;
					}
					break;
				}
				if ((ch == ';') && (text.Length == 0))
				{
					if (type != RtfElementType.Unknown)
					{
						break;
					}
					type = RtfElementType.Semicolon;
					position += 1L;
					break;
				}
				// For a \' at the start of an element, the stream steps back to the backslash so
				// the next pass reads it inside text and ReadEscape decodes the hex.
				if ((ch == '\'') && escape && (previous == '\\'))
				{
					type = RtfElementType.TextAttribute;
					this._br.BaseStream.Position -= 2L;
					continue;
				}
				if ((ch == '?') && (name.Length == 1) && (name[0] == 'u') && (number.Length > 0))
				{
					int code = Convert.ToInt32(number.ToString());
					type = RtfElementType.TextAttribute;
					number.Remove(0, number.Length);
					name.Remove(0, name.Length);
					text.Append((char)code);
					continue;
				}
				// Digits after a control-word name form its parameter. A '-' read after the name
				// was stored at the end of the name and moves here: "\li-720" gives name "li" and
				// number -720.
				if (char.IsDigit(ch) && ((name.Length > 0) && (type != RtfElementType.TextAttribute)))
				{
					if (type == RtfElementType.UnicodeText)
					{
						if (ch == '2')
						{
							type = RtfElementType.TextAttribute;
							this._double = true;
							continue;
						}
						type = RtfElementType.NumberAttribure;
					}
					else if (type == RtfElementType.NameAttribure)
					{
						type = RtfElementType.NumberAttribure;
					}
					if (name[name.Length - 1] == '-')
					{
						name.Remove(name.Length - 1, 1);
						number.Append('-');
					}
					number.Append(ch);
					continue;
				}
				// The first non-digit after a parameter ends the element and is read again next
				// time.
				if (number.Length != 0)
				{
					break;
				}
				if (type == RtfElementType.Unknown)
				{
					if (escape)
					{
						type = RtfElementType.NameAttribure;
					}
					else
					{
						type = RtfElementType.TextAttribute;
					}
				}
				if (type != RtfElementType.NameAttribure)
				{
					text.Append(ch);
					continue;
				}
				name.Append(ch);
				// The name grows while letters follow. Once it is complete, symbol words become
				// their characters and make the element text, and "uc" waits for its digit.
				if (char.IsLetter(this.PeekChar()))
				{
					continue;
				}
				string word = name.ToString();
				if (word != null)
				{
					if (!(word == "uc"))
					{
						if (!(word == "tab"))
						{
							if (!(word == "emdash"))
							{
								if (!(word == "endash"))
								{
									if (!(word == "bullet"))
									{
										if (!(word == "lquote"))
										{
											if (!(word == "rquote"))
											{
												if (!(word == "ldblquote"))
												{
													if (word == "rdblquote")
													{
														text.Append((char)0x94);
													}
												}
												else
												{
													text.Append((char)0x93);
												}
											}
											else
											{
												text.Append((char)0x92);
											}
										}
										else
										{
											text.Append((char)0x91);
										}
									}
									else
									{
										text.Append((char)0x95);
									}
								}
								else
								{
									text.Append((char)0x96);
								}
							}
							else
							{
								text.Append((char)0x97);
							}
						}
						else
						{
							text.Append('\t');
						}
					}
					else
					{
						type = RtfElementType.UnicodeText;
					}
				}
				if (text.Length > 0)
				{
					type = RtfElementType.TextAttribute;
					skipSpace = true;
				}
				continue;
			}
			// Before a new element is pushed, the previous top is popped unless it is an open
			// group. A closed group also restores attributes here, which init suppresses.
			if (this._stack.Count > 0)
			{
				element = this._stack.Peek();
				if ((element is RtfGroupElement) && ((RtfGroupElement)element).Closed)
				{
					this._stack.Pop();
					this.LoadAttributes(init);
				}
				else if ((element is RtfGroupElement) == false)
				{
					this._stack.Pop();
				}
			}
			switch (type)
			{
				case RtfElementType.OrdinaryGroup:
					element = new RtfGroupElement(position);
					break;

				case RtfElementType.SpecificGroup:
					element = new RtfSpecificGroupElement(position);
					break;

				case RtfElementType.NameAttribure:
					element = new RtfNameElement(name.ToString());
					break;

				case RtfElementType.NumberAttribure:
					element = new RtfNumberElement(name.ToString(), Convert.ToInt32(number.ToString(), 10));
					break;

				case RtfElementType.Semicolon:
					element = new RtfSemicolonElement();
					break;

				case RtfElementType.TextAttribute:
					element = new RtfTextElement(text.ToString());
					break;

				case RtfElementType.NewLine:
					element = new RtfNewLineElement();
					break;

				default:
					return null;
			}
			// Rewinds so the terminating character starts the next element; at end of stream the
			// position is left alone.
			if (this._br.BaseStream.Position < this._br.BaseStream.Length)
			{
				this._br.BaseStream.Position = position;
			}
			// Depth counts the elements still on the stack, in effect the groups still open.
			element.Depth = this._stack.Count;
			this._stack.Push(element);
			return element;
		}
		#endregion

		#region Fields
		/// <summary>
		/// Set by Repeat; makes the next ReadElement return the current element again.
		/// </summary>
		private bool _repeat;
		/// <summary>
		/// Maps a group depth to a two-slot array: culture in slot 0, font in slot 1.
		/// </summary>
		private Dictionary<int, object[]> _dic;
		private BinaryReader _br;
		private Font _font;
		private bool _double;
		#endregion
	}
}
