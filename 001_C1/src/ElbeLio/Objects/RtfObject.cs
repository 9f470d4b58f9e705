/*
 * Holds a tree of RTF document objects in which each node keeps a link to its owner, reads and
 * writes itself as RTF, XML or plain text, and finds ancestors by walking that owner chain upward.
 * RtfListLevel parses and emits one list level; the RTF form of its level text is a
 * length-prefixed string with control characters as placeholders, and in memory these become "%n"
 * markers. RtfListOverride reads a list override entry. RtfListText is a paragraph that renders a
 * list label. It counts list labels in earlier paragraphs of the same container to get its
 * counters, finds its level definition in the document's list table by ListId and ListLevel, and
 * formats each "%n" through GetIndexText.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Text;
using System.Xml;
using System.Collections.Generic;

namespace C1.ElbeLio.Objects
{
	/// <summary>
	/// Represents an object in the document;
	/// </summary>
	internal abstract class RtfObject : ICloneable
	{

		// properties fields
		private RtfObject _owner;

		#region ** constructor/destructor

		internal RtfObject()
			: this(null) { }

		internal RtfObject(RtfObject owner)
		{
			// Goes through the setter, so an object passed as its own owner is ignored and every
			// ancestor walk below stops instead of looping on itself.
			Owner = owner;
		}

		#endregion

		#region ** readers/writer

		internal abstract void Read(RtfReader reader);

		internal abstract void Write(RtfWriter writer);

		internal abstract void Read(XmlReader reader);

		internal abstract void Write(XmlWriter writer);

		internal abstract void Read(TextReader reader);

		internal abstract void Write(TextWriter writer);

		#endregion

		#region ** object model

		/// <summary>
		/// Delegates to the typed virtual Clone so that overrides in subclasses also apply to
		/// ICloneable callers.
		/// </summary>
		object ICloneable.Clone()
		{
			return Clone();
		}

		/// <summary>
		/// Gets or sets a value indicating whether object is empty.
		/// </summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public virtual bool IsEmpty
		{
			get { return false; }
		}

		/// <summary>
		/// Gets or sets owner of object.
		/// </summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public RtfObject Owner
		{
			get { return _owner; }
			internal set
			{
				if (value == this)
					return;
				_owner = value;
			}
		}

		/// <summary>
		/// Gets or sets a reference to document owner of object.
		/// </summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public virtual ElbeLioDocument Document
		{
			get
			{
				// Objects with no RtfInnerDocument ancestor, including detached ones, resolve to
				// the shared default document.
				return DocumentOwner ?? ElbeLioDocument.DefaultDocument;
			}
		}

		internal ElbeLioDocument DocumentOwner
		{
			get
			{
				// Starts from the owner, not from this object, so an RtfInnerDocument does not
				// find itself; only an ancestor's document is returned.
				for (RtfObject owner = _owner; owner != null; owner = owner._owner)
				{
					if (owner is RtfInnerDocument)
						return ((RtfInnerDocument)owner).Document;
				}

				return null;
			}
		}

		/// <summary>
		/// Gets or sets a value indicating that docs object breaks line in document.
		/// </summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool BreakLine
		{
			get
			{
				// Type tests also match subclasses, so an RtfListText, being an RtfParagraph,
				// breaks a line too.
				if (this is RtfParagraph || this is RtfTable)
					return true;
				return false;
			}
		}

		/// <summary>
		/// Gets or sets a reference to cell which owner object.
		/// </summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public RtfCell CellOwner
		{
			get
			{
				// Returns the nearest enclosing cell. A section or drawing canvas met first ends
				// the search with null, so a cell outside that boundary is not reported.
				for (RtfObject owner = _owner; owner != null; owner = owner._owner)
				{
					if (owner is RtfCell)
						return (RtfCell)owner;

					if (owner is RtfSection || owner is RtfDrawingCanvas)
						return null;
				}

				return null;
			}
		}

		/// <summary>
		/// Gets or sets a reference to shape which owner object.
		/// </summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public RtfShape ShapeOwner
		{
			get
			{
				for (RtfObject owner = _owner; owner != null; owner = owner._owner)
				{
					if (owner is RtfShape)
						return (RtfShape)owner;
				}

				return null;
			}
		}

		/// <summary>
		/// Gets or sets a reference to paragraph which owner object.
		/// </summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public RtfParagraph ParagraphOwner
		{
			get
			{
				// Nearest paragraph, unless a cell or section lies between, in which case null is
				// returned even if a paragraph exists further up.
				for (RtfObject owner = _owner; owner != null; owner = owner._owner)
				{
					if (owner is RtfParagraph)
						return (RtfParagraph)owner;

					if (owner is RtfCell || owner is RtfSection)
						return null;
				}

				return null;
			}
		}

		/// <summary>
		/// Gets or sets a reference to section which owner object.
		/// </summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public RtfSection SectionOwner
		{
			get
			{
				for (RtfObject owner = _owner; owner != null; owner = owner._owner)
				{
					if (owner is RtfSection)
						return (RtfSection)owner;
				}

				return null;
			}
		}

		/// <summary>
		/// Gets or sets a reference to header/footer which owner object.
		/// </summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public RtfHeaderFooter HeaderFooter
		{
			get
			{
				// Unlike the other owner lookups, this one counts the object itself, so a
				// header/footer returns itself.
				if (this is RtfHeaderFooter)
					return (RtfHeaderFooter)this;

				for (RtfObject owner = _owner; owner != null; owner = owner._owner)
				{
					if (owner is RtfHeaderFooter)
						return (RtfHeaderFooter)owner;
				}

				return null;
			}
		}

		/// <summary>
		/// Gets or sets a reference to sdt which owner object.
		/// </summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public RtfSdtContent SdtOwner
		{
			get
			{
				for (RtfObject owner = _owner; owner != null; owner = owner._owner)
				{
					if (owner is RtfSdtContent)
						return (RtfSdtContent)owner;
				}

				return null;
			}
		}

		/// <summary>
		/// Crates a copy of the current object.
		/// </summary>
		/// <returns>Returns a new copy of an object.</returns>
		public virtual RtfObject Clone()
		{
			// MemberwiseClone is shallow, so reference-type fields still point at the original's
			// objects. Clearing the owner makes the copy detached until someone assigns it.
			RtfObject clone = (RtfObject)this.MemberwiseClone();
			clone._owner = null;
			return clone;
		}

		/// <summary>
		/// Resets the current object.
		/// </summary>
		internal virtual void Reset() { }

		/// <summary>
		/// Interface types match any ancestor that implements them, but class types match only the
		/// exact runtime type. Asking for typeof(RtfParagraph) therefore skips an RtfListText
		/// ancestor. A null type yields null.
		/// </summary>
		internal RtfObject GetNearOwner(Type type)
		{
			if (type != null)
			{
				for (RtfObject owner = _owner; owner != null; owner = owner._owner)
				{
					Type otype = owner.GetType();
					if (type.IsInterface && type.IsAssignableFrom(otype))
						return owner;
					if (otype == type)
						return owner;
				}
			}

			return null;
		}

		/// <summary>
		/// Counts ancestors whose runtime type equals the given type exactly; a null type counts
		/// every ancestor in the chain.
		/// </summary>
		internal int GetCountOwners(Type type)
		{
			int res = 0;
			for (RtfObject owner = _owner; owner != null; owner = owner._owner)
			{
				if (type == null || owner.GetType() == type)
					res++;
			}

			return res;
		}

		#endregion

		#region ** internal

		internal virtual void BeforeWrite(ElbeLioDocument document) { }

		public override string ToString()
		{
			var document = Document;
			if (document == null)
				return base.ToString();

			// Renders the object as RTF into memory and decodes the bytes as ASCII, so any byte
			// above 0x7F comes back as '?'.
			using (MemoryStream stream = new MemoryStream())
			using (RtfWriter writer = new RtfWriter(document, stream))
			{
				Write(writer);
				return new string(Encoding.ASCII.GetChars(stream.ToArray()));
			}
		}

		#endregion
	}

	/// <summary>
	/// Represents a list level definition.
	/// </summary>
	internal class RtfListLevel : RtfObject
	{
		#region ** constructor

		/// <summary>
		/// The owner is the list template; Write later reads its TemplateId through Owner.
		/// </summary>
		internal RtfListLevel(RtfListTemplate owner)
			: base(owner)
		{
			init();
		}

		private void init()
		{
			// Gives the level a private paragraph holding exactly one RtfString. Text relies on
			// that string being Content[0] to store the label's font and character attributes, and
			// Paragraph stores the indents.
			_paragraph = new RtfParagraph(this);
			_paragraph.Add(new RtfString(_paragraph));
			ListType = RtfListType.ArabicNumeral;
		}

		#endregion

		#region ** fields

		/// <summary>
		/// Set from \levelold; nothing shown here reads it back.
		/// </summary>
		private bool _word6;
		private string _text;
		/// <summary>
		/// Level numbers are kept one per char, the char code being the number; LevelNumbers
		/// converts this to and from int arrays.
		/// </summary>
		private string _numbers;

		private RtfParagraph _paragraph;

		#endregion

		#region ** object FLevel model

		/// <summary>
		/// Gets or sets a list level value - indicating which list template level information to use (for use several levels list).
		/// Range: 0 - 9. Default value: 0.
		/// </summary>
		public int Level { get; internal set; }

		/// <summary>
		/// Gets or sets a value - indicates starts number continuing.
		/// Default value: 1.
		/// </summary>
		public int StartAt { get; set; }

		/// <summary>
		/// Gets or sets a value of left indent for list.
		/// </summary>
		public float LevelIndent { get; set; }

		/// <summary>
		/// Gets or sets a value of leven space.
		/// </summary>
		public float LevelSpace { get; set; }

		/// <summary>
		/// Gets or sets a string text which used as list level.
		/// </summary>
		public string LevelText
		{
			get { return _text == null ? string.Empty : _text; }
			set
			{
				_text = value;
			}
		}

		/// <summary>
		/// Gets or sets a array of integer which used at list levels for numbering list level's.
		/// </summary>
		public int[] LevelNumbers
		{
			get
			{
				string s = _numbers != null ? _numbers : string.Empty;
				int[] res = new int[s.Length];
				for (int i = 0; i < s.Length; i++)
					res[i] = s[i];

				return res;
			}
			set
			{
				// An array that is null or empty leaves _numbers null, so the getter then returns
				// an empty array. For example, {1, 3} is stored as the chars 1 and 3.
				_numbers = null;
				if (value != null)
				{
					StringBuilder stb = new StringBuilder();
					for (int i = 0; i < value.Length; i++)
						stb.Append((char)value[i]);

					if (stb.Length > 0)
						_numbers = stb.ToString();
				}
			}
		}

		/// <summary>
		/// Gets or sets a value which indicates list type for list level.
		/// </summary>
		public RtfListType ListType { get; set; }

		/// <summary>
		/// Gets or sets a value indicating what character follows list number. 
		/// Default value: Tab.
		/// </summary>
		public RtfListLevelChar LevelChar { get; set; }

		/// <summary>
		/// Gets or sets a value of list level horizontal aignment. Default is Left alignment.
		/// </summary>
		public RtfHorizontalAlignment Alignment { get; set; }

		/// <summary>
		/// Created in init and replaced on Reset; callers must not keep old references across a
		/// Reset.
		/// </summary>
		internal RtfParagraph Paragraph { get { return _paragraph; } }

		internal RtfString Text { get { return _paragraph.Content[0] as RtfString; } }

		#endregion

		#region ** internal

		string ReadNumbers(RtfReader reader)
		{
			bool uc = false;
			int depth = reader.Depth;
			StringBuilder result = new StringBuilder();

			// Consumes elements until the group that was open on entry closes, gathering the
			// group's text into one string.
			while (reader.Read(false))
			{
				switch (reader.ElementType)
				{
				case RtfElementType.NameAttribure:
					RtfNameElement nameElement = (RtfNameElement)reader.Element;
					string name = reader.Name;
					switch (name)
					{
					default:
						RtfInnerDocument.RtfFormat(reader);
						break;
					}
					break;
				case RtfElementType.NumberAttribure:
					RtfNumberElement numElement = (RtfNumberElement)reader.Element;
					name = reader.Name;

					switch (name)
					{
					case "leveltemplateid":
						break;
					case "uc":
						uc = true;
						break;
					case "u":
						if (!uc)
							break;

						int value = numElement.Number;
						if (value < 0)
							value = 65536 + value;
						// ignores debugger character:
						if (value <= 0xff)
							break;
						result.Append((char)value);
						break;
					default:
						RtfInnerDocument.RtfFormat(reader);
						break;
					}

					break;
				case RtfElementType.OrdinaryGroup:
				case RtfElementType.SpecificGroup:
					RtfGroupElement gElement = (RtfGroupElement)reader.Element;
					// A closed group seen below the starting depth means the enclosing group has
					// ended. The trailing ';' that terminates RTF level strings is trimmed.
					if (depth > reader.Depth && gElement.Closed)
						return result.ToString().TrimEnd(';');

					ElbeLioDocument.RtfTest(depth <= reader.Depth);
					break;
				case RtfElementType.TextAttribute:
					if (!uc || reader.Value != "?")
						result.Append(reader.Value);
					uc = false;
					break;
				case RtfElementType.NewLine:
					break;
				case RtfElementType.Semicolon:
					break;
				default:
					RtfInnerDocument.RtfFormat(reader);
					break;
				}
			}

			return result.ToString().TrimEnd(';');
		}

		#endregion

		#region ** reader/write

		internal override void Read(RtfReader reader)
		{
			// Captured before reading so the loop can tell when the \listlevel group itself
			// closes.
			int depth = reader.Depth;
			while (reader.Read(false))
			{
				switch (reader.ElementType)
				{
				case RtfElementType.NameAttribure:
					RtfNameElement nElement = (RtfNameElement)reader.Element;
					switch (reader.Name)
					{
					case "lvltentative":
					case "levelpicturenosize":
					case "jclisttab":
						break;
					case "levelnumbers":
						{
							string s = ReadNumbers(reader);
							if (s.Length > 0)
								_numbers = s;
						}
						break;
					case "leveltext":
						{
							string t = ReadNumbers(reader);
							// The first char is a length prefix and the text is accepted only when
							// it matches the rest. For "\x02\x00.", the length is 3 and t[0] is 2,
							// so the text is accepted and becomes "%1.".
							if (t.Length > 0 && t.Length - 1 == t[0])
							{
								_text = GetListText(t.Substring(1));
								// Overwrites any \levelnumbers value read earlier in the same
								// group. If \levelnumbers comes after \leveltext, that value wins
								// instead.
								_numbers = ((char)1).ToString(CultureInfo.InvariantCulture);
							}
						}
						break;
					default:
						RtfInnerDocument.RtfFormat(reader);
						break;
					}
					break;
				case RtfElementType.NumberAttribure:
					RtfNumberElement nElement2 = (RtfNumberElement)reader.Element;
					switch (reader.Name)
					{
					case "levelprev":
					case "levelprevspace":
					case "levellegal":
					case "levelnorestart":
					case "levelpicture":
						break;
					case "levelstartat":
						StartAt = nElement2.Number;
						break;
					case "levelnfc":
					case "levelnfcn":
						// The numeric codes are cast straight to the enums, so the enum values
						// must equal the RTF codes.
						ListType = (RtfListType)nElement2.Number;
						break;
					case "leveljc":
					case "leveljcn":
						Alignment = (RtfHorizontalAlignment)nElement2.Number;
						break;
					case "levelold":
						_word6 = nElement2.Number == 1;
						break;
					case "levelindent":
						// RTF measures in twips and the properties hold points: 360 twips becomes
						// 18.
						LevelIndent = (nElement2.Number / (float)20);
						break;
					case "levelspace":
						LevelSpace = (nElement2.Number / (float)20);
						break;
					case "levelfollow":
						LevelChar = (RtfListLevelChar)nElement2.Number;
						break;
					case "f":
					case "fs":
					case "b":
					case "i":
					case "strike":
						// Font-affecting keywords update the label string and then rebuild its
						// font; the keywords below only store the attribute.
						if (!Text.ReadAttribure(reader))
							break;
						Text.SetFont(reader, Text.Font);
						break;
					case "lang":
					case "cf":
					case "highlight":
					case "expndtw":
						Text.ReadAttribure(reader);
						break;
					case "fi":
					case "li":
					case "lin":
						// Indents go to the level's paragraph, which Write reads back as fi, li
						// and lin.
						Paragraph.ReadAttribure(reader);
						break;
					default:
						RtfInnerDocument.RtfFormat(reader);
						break;
					}
					break;
				case RtfElementType.OrdinaryGroup:
				case RtfElementType.SpecificGroup:
					RtfGroupElement gElement = (RtfGroupElement)reader.Element;
					if (depth > reader.Depth && gElement.Closed)
						return;

					ElbeLioDocument.RtfTest(depth <= reader.Depth);
					break;
				case RtfElementType.NewLine:
					break;
				case RtfElementType.TextAttribute:
					break;
				default:
					RtfInnerDocument.RtfFormat(reader);
					break;
				}
			}
		}

		internal override void Write(RtfWriter writer)
		{
			writer.WriteStartGroup();
			writer.WriteName("listlevel");

			// Each value is written under both keyword variants so that readers knowing either
			// form get it.
			writer.WriteNumber("levelnfc", (int)ListType);
			writer.WriteNumber("levelnfcn", (int)ListType);
			writer.WriteNumber("leveljc", (int)Alignment);
			writer.WriteNumber("leveljcn", (int)Alignment);
			writer.WriteNumber("levelfollow", (int)LevelChar);
			writer.WriteNumber("levelstartat", StartAt);
			writer.WriteNumber("levelspace", LevelSpace);
			writer.WriteNumber("levelindent", LevelIndent);

			RtfListTemplate template = Owner as RtfListTemplate;

			writer.WriteStartGroup();
			writer.WriteName("leveltext");
			// debugger lost this information if not write.
			if (template != null)
				writer.WriteNumber("leveltemplateid", template.TemplateId);

			// GetListRtf turns "%1." into "\x00.". Its length, 2, is then written as the prefix
			// char, mirroring the check in Read.
			if (!string.IsNullOrEmpty(_text))
			{
				// bullet: \'01
				// %#: \'01
				string text = GetListRtf(_text);
				writer.WriteText(new string((char)(text.Length), 1), false);
				writer.WriteText(text, true);
			}

			writer.WriteSemicolon();
			writer.WriteEndGroup();

			writer.WriteStartGroup();
			writer.WriteName("levelnumbers");
			// Written as raw chars, matching the one-char-per-number storage.
			if (!string.IsNullOrEmpty(_numbers))
				writer.WriteText(_numbers, true);

			writer.WriteSemicolon();
			writer.WriteEndGroup();

			Text.WriteFont(writer);
			Text.WriteAttributes(writer);

			// li and lin are both taken from LeftIndent.
			float indent = Paragraph.LeftIndent;
			writer.WriteNumber("fi", Paragraph.FirstLineIndent);
			writer.WriteNumber("li", indent);
			writer.WriteNumber("lin", indent);

			writer.WriteEndGroup();
		}

		internal override void Read(XmlReader reader)
		{
		}

		internal override void Write(XmlWriter writer)
		{
			string amlns = "http://schemas.microsoft.com/office/word/2003/wordml";

			// Writes an empty aml:annotation element in the WordML 2003 namespace and nothing from
			// the level.
			writer.WriteStartElement("aml", "annotation", amlns);
			writer.WriteEndElement();
		}

		internal override void Read(TextReader reader)
		{
		}

		internal override void Write(TextWriter writer)
		{
		}

		internal override void Reset()
		{
			base.Reset();

			// Rebuilds the paragraph and restores ListType. StartAt, indents, text and numbers
			// keep their values.
			init();
		}

		internal override void BeforeWrite(ElbeLioDocument document)
		{
			base.BeforeWrite(document);

			// Lets the paragraph that holds the label formatting prepare itself before output.
			if (_paragraph != null)
				_paragraph.BeforeWrite(document);
		}

		#endregion

		#region ** static methods

		// convert list text to rft coding
		static string GetListRtf(string text)
		{
			StringBuilder result = new StringBuilder();
			for (int i = 0; i < text.Length; i++)
			{
				// A '%' followed by digits becomes the char (n - 1), so "%10" becomes char 9. A
				// '%' without digits is copied as is.
				if (text[i] == '%')
				{
					StringBuilder snum = new StringBuilder();
					while (i + 1 < text.Length && char.IsDigit(text[i + 1]))
					{
						i++;
						snum.Append(text[i]);
					}

					if (snum.Length > 0)
					{
						int num = int.Parse(snum.ToString());
						result.Append((char)(num - 1));
						continue;
					}
				}
				result.Append(text[i]);
			}

			return result.ToString();
		}

		// convert list text from rtf coding to string
		static string GetListText(string text, out int[] numbers)
		{
			List<int> res = new List<int>();
			StringBuilder result = new StringBuilder();
			for (int i = 0; i < text.Length; i++)
			{
				if (text[i] == '%')
				{
					StringBuilder snum = new StringBuilder();
					while (i + 1 < text.Length && char.IsDigit(text[i + 1]))
					{
						i++;
						snum.Append(text[i]);
					}

					if (snum.Length > 0)
					{
						int num = int.Parse(snum.ToString());
						result.Append((char)(num - 1));
						res.Add(num);
						continue;
					}
				}
				result.Append(text[i]);
			}

			numbers = res.ToArray();
			return result.ToString();
		}

		static string GetListText(string text)
		{
			StringBuilder result = new StringBuilder();
			var chars = text;
			foreach (char c in chars)
			{
				// Inverse of GetListRtf: every char below 32 becomes "%n" with n = code + 1. A tab
				// (9) therefore reads back as "%10".
				if ((int)c >= 32)
					result.Append(c);
				else
					result.AppendFormat("%{0}", 1 + (int)c);
			}

			return result.ToString();
		}

		#endregion

	}

	/// <summary>
	/// Represents a list override definition.
	/// </summary>
	internal class RtfListOverride : RtfObject
	{
		#region ** constructor

		internal RtfListOverride(RtfListTable owner)
			: base(owner)
		{
			init();
		}

		private void init()
		{
		}

		#endregion

		#region ** fields

		/// <summary>
		/// Raw values as set; LevelCount and FormatLevelCount clamp them on read. Setting 12 reads
		/// back as 9, and -1 reads back as 0.
		/// </summary>
		private int _levels = 0;
		private int _formats = 0;

		#endregion

		#region ** object model

		/// <summary>
		/// Gets or sets an id of the list this list override is a template for.
		/// </summary>
		public int Id { get; internal set; }

		/// <summary>
		/// Gets or sets the number of levels in the list, from 0 through 9.
		/// </summary>
		public int LevelCount { get { return Math.Max(0, Math.Min(_levels, 9)); } set { _levels = value; } }

		/// <summary>
		/// Gets or sets the number of levels that will have at least one formatting override.
		/// </summary>
		public int FormatLevelCount { get { return Math.Max(0, Math.Min(_formats, 9)); } set { _formats = value; } }

		/// <summary>
		/// Gets or sets the list number to which the list refers.
		/// </summary>
		public int ListOrder { get; set; }

		/// <summary>
		/// Gets or sets the order of User-type entries.
		/// </summary>
		public bool IsOverrideStartAt { get; set; }

		#endregion

		#region ** reader/write

		internal override void Read(RtfReader reader)
		{
			int depth = reader.Depth;
			while (reader.Read(false))
			{
				switch (reader.ElementType)
				{
				case RtfElementType.NameAttribure:
					RtfNameElement nElement = (RtfNameElement)reader.Element;
					switch (reader.Name)
					{
					// The keyword carries no number, so its presence alone sets the flag.
					case "listoverridestartat":
						IsOverrideStartAt = true;
						break;
					default:
						RtfInnerDocument.RtfFormat(reader);
						break;
					}
					break;
				case RtfElementType.NumberAttribure:
					RtfNumberElement nElement2 = (RtfNumberElement)reader.Element;
					switch (reader.Name)
					{
					case "listid":
						Id = nElement2.Number;
						break;
					case "listoverridecount":
						LevelCount = nElement2.Number;
						break;
					case "ls":
						ListOrder = nElement2.Number;
						break;
					case "listoverrideformat":
						FormatLevelCount = nElement2.Number;
						break;
					default:
						RtfInnerDocument.RtfFormat(reader);
						break;
					}
					break;
				case RtfElementType.OrdinaryGroup:
				case RtfElementType.SpecificGroup:
					RtfGroupElement gElement = (RtfGroupElement)reader.Element;
					if (depth > reader.Depth && gElement.Closed)
						return;

					ElbeLioDocument.RtfTest(depth <= reader.Depth);
					break;
				case RtfElementType.NewLine:
					break;
				case RtfElementType.TextAttribute:
					break;
				default:
					RtfInnerDocument.RtfFormat(reader);
					break;
				}
			}
		}

		internal override void Write(RtfWriter writer)
		{
		}

		internal override void Read(XmlReader reader)
		{
		}

		internal override void Write(XmlWriter writer)
		{
			string amlns = "http://schemas.microsoft.com/office/word/2003/wordml";

			writer.WriteStartElement("aml", "annotation", amlns);
			writer.WriteEndElement();
		}

		internal override void Read(TextReader reader)
		{
		}

		internal override void Write(TextWriter writer)
		{
		}

		internal override void Reset()
		{
			base.Reset();

			init();
		}

		#endregion
	}

	/// <summary>
	/// Represents an RFT listtext class.
	/// </summary>
	internal class RtfListText : RtfParagraph, IParagraphContent, IContent
	{
		#region ** fields

		private int _level, _id;

		#endregion

		#region ** constructor

		internal RtfListText(RtfObject owner)
			: base(owner)
		{
			if (owner != null)
			{
				_level = 0;
				// Takes the document's current list id, so a new label joins the list most
				// recently assigned through ListId.
				_id = owner.Document.ListId;
			}
		}

		#endregion

		#region ** object model

		/// <summary>
		/// Gets or sets list id.
		/// </summary>
		public int ListId { get { return _id; } set { Document.ListId = _id = value; } }

		/// <summary>
		/// Gets or sets list level.
		/// </summary>
		public int ListLevel { get { return _level; } set { Document.ListLevel = _level = value; } }

		#endregion

		#region ** internal

		internal int[] GetIndexes()
		{
			// The counters hold one slot per level down to this one, starting at zero with the
			// last slot at 1. Level 3 starts as [0, 0, 1], and level 0 or below gives an empty
			// array.
			int level = Math.Max(0, ListLevel);
			List<int> List = new List<int>(level + 1);
			RtfObject owner = this;

			for (int i = 0; i < level; i++)
				List.Add(i < level - 1 ? 0 : 1);

			// start indexing from main table for this listtext logic:
			owner = owner.ParagraphOwner;
			// Counting runs over the nearest IRtfContent container above the owning paragraph.
			// That lookup matches by interface, so any implementing type qualifies.
			if (owner != null)
			{
				owner = owner.GetNearOwner(typeof(IRtfContent));
				if (owner != null)
				{
					foreach (var obj in ((IRtfContent)owner))
					{
						if (obj is RtfParagraph)
						{
							// Only paragraphs before this label's paragraph are counted.
							if (((RtfParagraph)obj) == ParagraphOwner)
								break;

							foreach (var pobj in ((RtfParagraph)obj).Content)
							{
								RtfListText text = pobj as RtfListText;
								// Labels are counted whatever their ListId. Each one bumps its own
								// level's slot and resets deeper slots to 1. Trace for level 2:
								// [0,1], then a level-1 label gives [1,1], then two level-2 labels
								// give [1,3], so this item is numbered 3.
								if (text != null && text.ListLevel > 0 && text.ListLevel <= level)
								{
									List[text.ListLevel - 1]++;

									for (int i = text.ListLevel; i < List.Count; i++)
										List[i] = 1;
								}
							}
						}
					}
				}
			}

			return List.ToArray();
		}

		internal RtfListLevel GetListLevel(ElbeLioDocument document = null)
		{
			if (document == null)
				document = Document;

			// Matching uses ListId against each template's ListId and the 1-based ListLevel
			// against the template's level order. ListLevel 0 never matches, so null is returned.
			RtfListTable table = document.Inner.ListTable;
			if (table != null)
			{
				foreach (RtfListTemplate template in table)
				{
					if (ListId == template.ListId)
					{
						int index = 0;
						foreach (RtfListLevel level in template)
						{
							if (ListLevel == index + 1)
								return level;

							index++;
						}
					}
				}
			}

			return null;
		}

		internal void Fill(ElbeLioDocument document = null, bool fillStyle = false)
		{
			if (document == null)
				document = Document;

			RtfListTable table = document.Inner.ListTable;
			int[] indexes = GetIndexes();

			if (table != null)
			{
				foreach (RtfListTemplate template in table)
				{
					if (ListId == template.ListId)
					{
						int index = 0;
						foreach (RtfListLevel level in template)
						{
							if (ListLevel == index + 1)
							{
								// Content is replaced only when a matching level exists; otherwise
								// the current content stays.
								Content.Clear();

								RtfString str = new RtfString(this);
								str.Text = GetIndexText(level, indexes);
								Content.Add(str);

								// The label is followed by nothing, a space or a tab, as the
								// level's follow setting says.
								switch (level.LevelChar)
								{
								case RtfListLevelChar.Nothing:
									break;
								case RtfListLevelChar.Space:
									Content.Add(new RtfString(" "));
									break;
								case RtfListLevelChar.Tab:
									Content.Add(new RtfString("\t"));
									break;
								}

								break;
							}

							index++;
						}
					}
				}
			}
		}

		static string ToRomanNumeral(int number)
		{
			// Only 1 to 3999 are converted; other values give an empty string. For example, 1994
			// gives "MCMXCIV".
			if (number > 0 && number < 4000)
			{
				if (number >= 1000)
					return "M" + ToRomanNumeral(number - 1000);
				if (number >= 900)
					return "CM" + ToRomanNumeral(number - 900);
				if (number >= 500)
					return "D" + ToRomanNumeral(number - 500);
				if (number >= 400)
					return "CD" + ToRomanNumeral(number - 400);
				if (number >= 100)
					return "C" + ToRomanNumeral(number - 100);
				if (number >= 90)
					return "XC" + ToRomanNumeral(number - 90);
				if (number >= 50)
					return "L" + ToRomanNumeral(number - 50);
				if (number >= 40)
					return "XL" + ToRomanNumeral(number - 40);
				if (number >= 10)
					return "X" + ToRomanNumeral(number - 10);
				if (number >= 9)
					return "IX" + ToRomanNumeral(number - 9);
				if (number >= 5)
					return "V" + ToRomanNumeral(number - 5);
				if (number >= 4)
					return "IV" + ToRomanNumeral(number - 4);
				if (number >= 1)
					return "I" + ToRomanNumeral(number - 1);
			}

			return string.Empty;
		}

		internal static string GetIndexText(RtfListLevel listLevel, int[] indexes)
		{
			StringBuilder s = new StringBuilder();
			string text = listLevel.LevelText;
			// Counts '%' signs. StartAt is applied only to the placeholder whose number equals
			// this count, normally the last one: in "%1.%2.", nc is 2, so only %2 is offset.
			int nc = text.Split('%').Length - 1;

			for (int i = 0; i < text.Length; i++)
			{
				switch (text[i])
				{
				case '%':
					StringBuilder snum = new StringBuilder();
					while (i + 1 < text.Length && char.IsDigit(text, i + 1))
					{
						i++;
						snum.Append(text[i]);
					}

					if (snum.Length == 0)
					{
						s.Append(text[i]);
						break;
					}

					int num = int.Parse(snum.ToString());
					string res = String.Empty;
					// Takes the counter for "%n" from slot n-1, or uses 1 when n is 0 or past the
					// array's end.
					int value = num > 0
						&& indexes.Length >= num
						? indexes[num - 1] : 1;
					// StartAt shifts the counter, and values below 1 count as 1. With StartAt 5
					// and counter 3, the value is 5 + 3 - 1 = 7.
					value = Math.Max(1,
						nc == num ? listLevel.StartAt : 1) + value - 1;

					switch (listLevel.ListType)
					{
					case RtfListType.ArabicNumeral:
						res = value.ToString();
						break;
					case RtfListType.Bullet:
						res = "·";
						break;
					case RtfListType.CardinalTextNumber:
						res = NumberToText(value, true);
						break;
					case RtfListType.LowerLetter:
						// Letters count from 'a' as value 1, so 3 gives "c".
						res = new string((char)('a' + value - 1), 1);
						break;
					case RtfListType.LowerRomanNumeral:
						res = ToRomanNumeral(value).ToLower(CultureInfo.CurrentCulture);
						break;
					case RtfListType.OrdinalNumber:
						res = value.ToString();
						break;
					case RtfListType.OrdinalTextNumber:
						res = NumberToText(value);
						break;
					case RtfListType.UpperLetter:
						res = new string((char)('A' + value - 1), 1);
						break;
					case RtfListType.UpperRomanNumeral:
						res = ToRomanNumeral(value);
						break;
					case RtfListType.Zero2ArabicNumeral:
						// The digit count is the width: D3 pads 7 to "007", and
						// ZeroArabicNumeral's D2 gives "07".
						res = value.ToString("D3");
						break;
					case RtfListType.Zero3ArabicNumeral:
						res = value.ToString("D4");
						break;
					case RtfListType.Zero4ArabicNumeral:
						res = value.ToString("D5");
						break;
					case RtfListType.ZeroArabicNumeral:
						res = value.ToString("D2");
						break;
					case RtfListType.None:
						break;
					default:
						break;
					}

					s.AppendFormat("{0}", res);
					break;
				default:
					s.Append(text[i]);
					break;
				}
			}

			return s.ToString();
		}

		/// <summary>
		/// Converts a Number to ITS Text Representation.
		/// </summary>
		/// <returns>String representation of the Number.</returns>
		public static string NumberToText(int number, bool firstUpper = false)
		{
			// Zero and negatives are handled before the scale steps, so those steps only see
			// positive values.
			if (number == 0)
				return "zero";

			if (number < 0)
				return "minus " + NumberToText(Math.Abs(number), firstUpper);

			string words = "";

			// Each scale is spelled by recursion on its quotient, and the remainder carries on.
			// 1234 gives "one thousand two hundred and thirty-four".
			if ((number / 1000000) > 0)
			{
				words += NumberToText(number / 1000000, firstUpper) + " million ";
				number %= 1000000;
			}

			if ((number / 1000) > 0)
			{
				words += NumberToText(number / 1000, firstUpper) + " thousand ";
				number %= 1000;
			}

			if ((number / 100) > 0)
			{
				words += NumberToText(number / 100, firstUpper) + " hundred ";
				number %= 100;
			}

			if (number > 0)
			{
				// "and" joins the part below one hundred to any higher part. An exact multiple
				// such as 1000 ends with a trailing space instead.
				if (words != "")
					words += "and ";

				string[] unitsMap = new[] { "zero", "one", "two", "three", "four", "five", "six", "seven", "eight", "nine", "ten", "eleven", "twelve", "thirteen", "fourteen", "fifteen", "sixteen", "seventeen", "eighteen", "nineteen" };
				string[] tensMap = new[] { "zero", "ten", "twenty", "thirty", "forty", "fifty", "sixty", "seventy", "eighty", "ninety" };

				if (number < 20)
					words += unitsMap[number];
				else
				{
					words += tensMap[number / 10];
					if ((number % 10) > 0)
						words += "-" + unitsMap[number % 10];
				}

				// Recursive calls receive firstUpper too, so every scale part is capitalized: 1234
				// gives "One thousand Two hundred and thirty-four".
				if (firstUpper)
					words = words.Substring(0, 1).ToUpper() + words.Substring(1);
			}

			return words;
		}

		#endregion

		#region ** internal - IO

		internal override void Write(RtfWriter writer)
		{
			writer.WriteStartGroup();
			writer.WriteName("listtext");

			RtfListTable table = Document.Inner.ListTable;
			// Labels are built from the template in the list table whose ListId matches this one.
			RtfListLevel tm = table != null ? GetListLevel() : null;

			// ListLevel is 1-based here, so GetListLevel returns the matching level definition.
			if (tm != null)
			{
				// Copies the level's label string so that setting Text here leaves the template's
				// formatting object unchanged.
				RtfString rs = tm.Text.Clone() as RtfString;
				rs.Text = GetIndexText(tm, GetIndexes());
				rs.Write(writer);
				// The same copy is reused to emit the tab that follows the label.
				rs.Text = "\t";
				rs.Write(writer);
			}
			else
				base.Write(writer);

			writer.WriteEndGroup();
			// \ls and \ilvl are written only for positive values, after the \listtext group
			// closes.
			if (ListId > 0)
			{
				writer.WriteNumber("ls", ListId);
				if (ListLevel > 0)
					writer.WriteNumber("ilvl", ListLevel);
			}
		}

		internal override void Read(XmlReader reader)
		{
		}

		internal override void Write(XmlWriter writer)
		{
			string amlns = "http://schemas.microsoft.com/office/word/2003/wordml";

			writer.WriteStartElement("aml", "annotation", amlns);
			writer.WriteEndElement();
		}

		internal override void Read(TextReader reader)
		{
		}

		internal override void Write(TextWriter writer)
		{
		}

		#endregion
	}
}
