using System;
using System.Text;
using System.IO;

namespace C1.ElbeLio
{
	/// <summary>
	///  Provide methods for writing RTF document in Stream.
	/// </summary>
	internal class RtfWriter : RtfElementFormater
	{
		#region Constructor.

		/// <summary>
		/// Initializes a new instance of the <see cref="RtfWriter"></see> class
		/// </summary>
		public RtfWriter(ElbeLioDocument document, Stream stream)
			: this(document, stream, true)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="RtfWriter"></see> class.
		/// Need closable parameter.
		/// </summary>
		/// <param name="document">Represent ElbeLio document, whose RTF content will be writen.</param>
		/// <param name="stream">Stream for Writing RTF document.</param>
		/// <param name="closable">Represent writer's close method open or close the assosicated <see cref="T:System.IO.Stream"></see>.
		/// true, Close call the Dispose method and close the <see cref="T:System.IO.Stream"></see>, otherwise call
		/// IDipose method only.
		/// </param>
		public RtfWriter(ElbeLioDocument document, Stream stream, bool closable)
			: base(document)
		{
			_bw = new BinaryWriter(stream, System.Text.Encoding.ASCII);
			_closable = closable;
		}

		#endregion

		#region Fields, Properties

		BinaryWriter _bw;
		bool _closable;

		#endregion

		#region Methods

		/// <summary>
		/// Override. Releases the unmanaged resources used by the <see cref="T:System.IO.Stream"></see> and optionally releases the managed resources.
		/// </summary>
		public override void Dispose()
		{
			// Dispose may run more than once; clearing the field makes later calls do nothing.
			if (_bw != null)
			{
				// When not closable the stream stays open for the caller, and the buffered writer
				// is only dropped.
				if(_closable)
					_bw.Close();

				_bw = null;
			}
		}

		/// <summary>
		///  Write RTF Ordinary Group element beginning.
		///  Must match with the WriteEndGroup().
		/// </summary>
		public void WriteStartGroup()
		{
			WriteElement(new RtfGroupElement(_bw.BaseStream.Position), true);
		}

		/// <summary>
		///  Write RTF Specific Group element beginning.
		///  Must match with the WriteEndGroup().
		/// </summary>
		public void WriteStartSpecificGroup()
		{
			WriteElement(new RtfSpecificGroupElement(_bw.BaseStream.Position), true);
		}

		/// <summary>
		/// Write RTF Group element ended.
		/// Must match with the group has began.
		/// </summary>
		public void WriteEndGroup()
		{
			// The stack enumerates from the top, so this closes the innermost group still open.
			object[] elements = _stack.ToArray();
			foreach (RtfElement element in elements)
			{
				// Only the first open group found is closed; with no open group the call writes
				// nothing.
				if (element is RtfGroupElement && !((RtfGroupElement)element).Closed)
				{
					WriteElement(element);
					return;
				}
			}
		}

		/// <summary>
		/// Write a new line.
		/// </summary>
		public void WriteNewLine()
		{
			WriteElement(new RtfNewLineElement(), true);
		}

		/// <summary>
		/// Write a semicolon.
		/// </summary>
		public void WriteSemicolon()
		{
			WriteElement(new RtfSemicolonElement(), true);
		}

		/// <summary>
		/// Write a RTF element with a name.
		/// </summary>
		/// <param name="name">RTF element name.</param>
		public void WriteName(string name)
		{
			WriteElement(new RtfNameElement(name), true);
		}

		/// <summary>
		/// Write a RTF element with name and value.
		/// </summary>
		/// <param name="name">RTF element name.</param>
		///  <param name="value">Value feed to RTF element.</param>
		public void WriteNumber(string name, byte value)
		{
			WriteElement(new RtfNumberElement(name, value), true);
		}

		/// <summary>
		/// Write a RTF element with name and value.
		/// </summary>
		/// <param name="name">RTF element name.</param>
		///  <param name="value">Value feed to RTF element.</param>
		public void WriteNumber(string name, short value)
		{
			WriteElement(new RtfNumberElement(name, value), true);
		}

		/// <summary>
		/// Write a RTF element with name and value.
		/// </summary>
		/// <param name="name">RTF element name.</param>
		///  <param name="value">Value feed to RTF element.</param>
		public void WriteNumber(string name, int value)
		{
			WriteElement(new RtfNumberElement(name, value), true);
		}

		/// <summary>
		/// Write a RTF element with name and value.
		/// </summary>
		/// <param name="name">RTF element name.</param>
		///  <param name="value">Value feed to RTF element.</param>
		public void WriteNumber(string name, float value)
		{
			// Points are turned into twips, twenty per point, so 10.5 becomes 210.
			WriteElement(new RtfNumberElement(name, (int)Math.Round(20.0f * value)), true);
		}

		/// <summary>
		/// Write a RTF element with name and value.
		/// </summary>
		/// <param name="name">RTF element name.</param>
		///  <param name="value">Value feed to RTF element.</param>
		public void WriteNumber(string name, double value)
		{
			// Same twip conversion as the float overload: 12.25 points becomes 245.
			WriteElement(new RtfNumberElement(name, (int)Math.Round(20.0 * value)), true);
		}

		/// <summary>
		/// Write a space, which is a space in the RTF content.
		/// </summary>
		public void WriteSpace()
		{
			// An empty text element writes only the separating space that ends a preceding control
			// word.
			WriteText("", true);
		}

		/// <summary>
		/// Write a RTF element with text value.
		/// </summary>
		/// <param name="value">Text value.</param>
		/// <param name="replace">Replace the tab character by \tab and
		/// the new line character by \'b6.</param>
		public void WriteText(string value, bool replace = true)
		{
			WriteElement(new RtfTextElement(value), replace);
		}

		/// <summary>
		/// More speed write a RTF binary buffer to the document content.
		/// It do not convert the codes.
		/// For example write a image.
		/// </summary>
		/// <param name="buffer">Binary buffer in the RTF format.</param>
		public void WriteRtfCode(byte[] buffer)
		{
			// A separating space keeps the buffer from running into the last control word; the
			// bytes then go out unchanged.
			WriteText("", true);
			_bw.Write(buffer, 0, buffer.Length);
		}

		#endregion

		#region Internal methods.

		public void WriteElement(RtfElement element, bool replace = true)
		{
			RtfElement previous = null;
			if (_stack.Count > 0)
			{
				previous = _stack.Peek() as RtfElement;
				// Non-group elements and closed groups are replaced by the next element, so the
				// stack holds only open groups plus the latest element.
				if (!(previous is RtfGroupElement) || ((RtfGroupElement)previous).Closed)
					_stack.Pop();

				// Writing a group that is already on the stack closes it with a brace instead of
				// opening a new one.
				if (_stack.Count > 0 && element is RtfGroupElement && element.Equals(_stack.Peek()))
				{
					((RtfGroupElement)element).Closed = true;
					_bw.Write((byte)'}');
					return;
				}
			}

			// A depth of -1 means not yet placed; the element takes the current stack depth.
			if (element.Depth == -1)
			{
				element.Depth = _stack.Count;
			}
			else if (element.Depth == _stack.Count)
			{
				throw new ArgumentException("Incorrect depth of the RTF Element.");
			}

			_stack.Push(element);

			StringBuilder str = new StringBuilder();
			switch (element.Type)
			{
				case RtfElementType.NewLine:
					str.Append(Environment.NewLine);
					break;
				case RtfElementType.Semicolon:
					str.Append(';');
					break;
				case RtfElementType.OrdinaryGroup:
					str.Append('{');
					break;
				case RtfElementType.SpecificGroup:
					str.Append("{\\*");
					break;
				case RtfElementType.NameAttribure:
					str.Append('\\').Append(((RtfNameElement)element).Name);
					break;
				case RtfElementType.NumberAttribure:
					str.Append('\\').Append(((RtfNameElement)element).Name);
					str.Append(((RtfNumberElement)element).Number.ToString());
					break;
				case RtfElementType.TextAttribute:
					// Text right after a control word needs a space so it does not become part of
					// the control word name.
					if (!(previous is RtfGroupElement) && !(previous is RtfTextElement))
						_bw.Write((byte)' ');

					WriteRtfText(((RtfTextElement)element).Text, replace);

					return;
				default:
					throw new ArgumentException("Unknown RTF element.");
			}

			// Control words must be plain ASCII; any character of 128 or more is rejected.
			for (int n = 0; n < str.Length; ++n)
				if (str[n] < 128)
					_bw.Write(str[n]);
				else
					throw new ArgumentException(string.Format("Bad RTF element: {0}.", str.ToString()));
		}

		#endregion

		private void WriteRtfText(string value, bool replace)
		{
			foreach (var ch in value.ToCharArray())
			{
				// Backslash and braces are RTF syntax, so they are prefixed with a backslash
				// before being written.
				if (ch == '\\' || ch == '{' || ch == '}')
					_bw.Write('\\');
				if (replace && ch == '\t')
				{
					_bw.Write('\\');
					_bw.Write("tab".ToCharArray());
					_bw.Write(' ');
				}
				else if (replace && ch == '\n') //it means new line.
				{
					_bw.Write('\\');
					_bw.Write("'b6".ToCharArray());
				}
				else if (ch < ' ')
				{
					_bw.Write('\\');
					_bw.Write('\'');
					_bw.Write(((int)ch).ToString("x2").ToCharArray());
				}
				else if (ch == 151)
				{
					_bw.Write('\\');
					_bw.Write("emdash".ToCharArray());
					_bw.Write(' ');
				}
				else if (ch == 150)
				{
					_bw.Write('\\');
					_bw.Write("endash".ToCharArray());
					_bw.Write(' ');
				}
				else if (ch == 149)
				{
					_bw.Write('\\');
					_bw.Write("bullet".ToCharArray());
					_bw.Write(' ');
				}
				else if (ch == 145)
				{
					_bw.Write('\\');
					_bw.Write("lquote".ToCharArray());
					_bw.Write(' ');
				}
				else if (ch == 146)
				{
					_bw.Write('\\');
					_bw.Write("rquote".ToCharArray());
					_bw.Write(' ');
				}
				else if (ch == 147)
				{
					_bw.Write('\\');
					_bw.Write("ldblquote".ToCharArray());
					_bw.Write(' ');
				}
				else if (ch == 148)
				{
					_bw.Write('\\');
					_bw.Write("rdblquote".ToCharArray());
					_bw.Write(' ');
				}
				else if (ch > '~') //127
				{
					if (ch <= 255)
					{
						var bytes = GetEncoding().GetBytes(new char[] { ch });
						for (int i = 0; i < bytes.Length; ++i)
						{
							_bw.Write('\\');
							_bw.Write('\'');
							_bw.Write(bytes[i].ToString("x2").ToCharArray());
						}
					}
					else
					{ // Unicode charactor. //Old RTF reader convert this to 3F, replace it by \'3F'
						_bw.Write('\\');
						_bw.Write('u');
						_bw.Write(((short)ch).ToString().ToCharArray());
						_bw.Write(' ');
						_bw.Write('?');
					}
				}
				else
				{
					_bw.Write(ch);
				}
			}
		}
	}
}
