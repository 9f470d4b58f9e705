using System;
using System.Text;

namespace C1.ElbeLio.Objects
{
	internal abstract class RtfField : RtfObject
	{
		/// <summary>
		/// Shared static counter; each new field takes the next number, so codes are unique within
		/// the process but not thread-safe.
		/// </summary>
		static internal int FieldCode = 16128160;
		private int _code;
		private string _format;
		private bool _merged;
		private bool _edited;
		private bool _locked;

		internal RtfField ()
		{
			_code = ++FieldCode;
		}
		
		internal RtfField (RtfObject owner) : base (owner)
		{
			_code = ++FieldCode;
		}
	
		internal int Code
		{
			get
			{
				return _code;
			}
		}
		
		internal virtual string Format 
		{
			get 
			{
				if (_format == null)
					return "";
				return _format;
			}
			set 
			{
				_format = value;
			}
		}

		internal virtual bool Merged
		{
			get
			{
				return _merged;
			}
		}

		internal virtual bool Edited
		{
			get
			{
				return _edited;
			}
		}

		internal virtual bool Locked
		{
			get
			{
				return _locked;
			}
		}

		internal FieldCharType CharType { get; set; }

		internal static RtfField ReadField(RtfReader reader, RtfObject owner)
		{
			int insrsid = -1;
			bool edited = false;
			bool locked = false;
			RtfField field = null;

			int startIndex = reader.Depth;
			while (reader.Read(false))
			{
				switch(reader.ElementType)
				{
					case RtfElementType.NameAttribure:
						switch (reader.Name)
						{
							case "fldinst":	// element for fields containing the field instructions to be performed
							case "hich":	// element for fields specifying the 7-bit characters in the specified font
							case "dbch":	// element for fields specifying characters in the font specified
								// Instruction and font-set markers carry no data; the following
								// text holds the instruction.
								continue;
							case "fldrslt":	// element for fields specifying a string of formatted characters
								// A hyperlink reads its result group as its own content; other
								// fields pass the result to their Read below.
								if (field is RtfHyperlink)
								{
									((RtfHyperlink)field).ReadContent(reader);
									continue;
								}
								break;
							case "fldedit":	// attribute for fields indicating that document has been edited after this field was last calculated
								edited = true;
								continue;
							case "fldlock":	// attribute for fields indicating that field results may not be recalculated
								locked = true;
								continue;
							default:
								RtfInnerDocument.RtfFormat(reader);
								continue;
						}
						if (field != null)
						{
							field.Read(reader);
						}
						break;
					case RtfElementType.NumberAttribure:
						RtfNumberElement attr = (RtfNumberElement)reader.Element;
						switch (reader.Name)
						{
							case "lang":		// attribute language
							case "langfe":		// language identifier for East Asian text
							case "af":			// language identifier for associated fonts
							case "f":			// font number
							case "cs":			// character style
								break;
							case "insrsid":		// revision session identifier
								insrsid = attr.Number;
								break;
							default:
								RtfInnerDocument.RtfFormat(reader);
								break;
						}
						break;
					case RtfElementType.OrdinaryGroup:
					case RtfElementType.SpecificGroup:
						RtfGroupElement groupElm = (RtfGroupElement)reader.Element;
						if (startIndex > reader.Depth && groupElm.Closed)
							return field;
						break;
					case RtfElementType.TextAttribute:
						string value = reader.Value.Trim();
						if (value.Length > 0)
						{
							bool mergeFormat = false;
							// Backslash character (\) indicates that the backslash, quote, equal sign, or 
							// space character is part of the field instruction and is not a parameter 
							// delimiter.
							int index = value.IndexOf(@"\\* MERGEFORMAT");
							if (index != -1)
							{
								value = value.Substring(0, index);
								mergeFormat = true;
							}

							string format = String.Empty;
							index = value.IndexOf(@"\\");
							if (index != -1)
								format = value.Substring(index);

							if (value.StartsWith("HYPERLINK"))	// element for fields specifying hypertext links to other documents
							{
								bool bookmark = false;
								field = new RtfHyperlink(owner);

								// Nine characters is the length of "HYPERLINK".
								string target = value.Substring(9).Trim();
								// on screen hyper link to "Chapter 1"
								// HYPERLINK \l "Chapter1"
								// Link to file "NTBACKUP.EXE"
								// HYPERLINK "c:\\winnt\\ntbackup.exe"
								if (target.StartsWith(@"\l"))
								{
									target = target.Substring(2);
									bookmark = true;
								}
								((RtfHyperlink)field).Target = target.Trim(' ', '"');
								((RtfHyperlink)field).Bookmark = bookmark;
							}
							else if (value.StartsWith("SHAPE"))	// element for fields specifying a piece of artwork that is anchored to the document
							{
								// Внедренная графика. Игнорируем.
							}
							else if (value.StartsWith("TOC"))	// element for fields containing a table of contents
							{
								RtfTocField rtfTocField = new RtfTocField(owner);
								RtfSdtContent sdt = owner is RtfSdtContent ? (RtfSdtContent)owner : owner.SdtOwner;
								if (sdt != null)
									sdt.TocField = rtfTocField;
								field = rtfTocField;
							}
							else if (value.StartsWith("PAGEREF"))	// element for fields containing a page reference instruction
							{
								field = new RtfPageRefField(owner);
							}
							else if (value.StartsWith("PAGE"))	// element for fields containing the page number instruction
							{
								field = new RtfPageField(owner);
							}
							else if (value.StartsWith("NUMPAGES"))	// element for fields containing the number of pages instruction
							{
								field = new RtfNumPagesField(owner);
							}
							else if (value.StartsWith("DATE"))	// element for fields containing the date/time instruction for displaying the current date
							{
								field = new RtfDateField(owner);
							}
							else if (value.StartsWith("TIME"))	// element for fields containing the date/time instruction for displaying the current time
							{
								field = new RtfTimeField(owner);
							}
							else if (value.StartsWith("FILENAME")) // element for fields containing a filename instruction
							{
								field = new RtfFileNameField(owner);
							}
							else
							{
								RtfInnerDocument.RtfFormat(reader);
							}

							if (field != null)
							{
								if (field is IFieldParameters)
									((IFieldParameters)field).ReadParameters(value.Trim().Split(' '));

								field._format = format;
								field._merged = mergeFormat;
								field._edited = edited;
								field._locked = locked;
								// The revision id read from the instruction replaces the generated
								// code; with no insrsid it becomes -1.
								field._code = insrsid;
							}
						}
						break;
					case RtfElementType.NewLine:
						break;
					default:
						RtfInnerDocument.RtfFormat(reader);
						break;
				}
			}
			return field;
		}

		public override string ToString()
		{
			return base.ToString();
		}
	}

	internal abstract class RtfSimpleField : RtfField, IDocumentContent, IParagraphContent
	{
		private System.Globalization.CultureInfo _culture;
		private bool _proof;
		private int _id;

		internal RtfSimpleField ()
		{
			Init();
		}
		
		internal RtfSimpleField (RtfObject owner) : base (owner)
		{
			Init();
		}

		private void Init()
		{
			// Defaults are restored on Reset as well, so fields start with UI culture, proofing on
			// and no identifier.
			_culture = System.Globalization.CultureInfo.CurrentUICulture;
			_proof = true;
			_id = -1;
		}

		public abstract string UniqueName
		{
			get;
		}

		public abstract string ValueText 
		{
			get;
			set;
		}

		public abstract object Value
		{
			get;
		}

		internal System.Globalization.CultureInfo Culture
		{
			get { return _culture; }
			set { _culture = value; }
		}

		internal bool Proof
		{
			get { return _proof; }
		}

		internal int Identifier
		{
			get { return _id; }
		}

		internal override void Read(RtfReader reader)
		{
			int startIndex = reader.Depth;
			while (reader.Read(false))
			{
				switch(reader.ElementType)
				{
					case RtfElementType.TextAttribute:
						// Each non-empty text run replaces the previous value, so only the last
						// run is kept.
						if (reader.Value != "")
							ValueText = reader.Value.Trim();
						break;
					case RtfElementType.NameAttribure:	// zero argument
						if (reader.Name == "noproof")
						{
							// Проверку выключено
							_proof = false;
						}
						else
						{
							RtfInnerDocument.RtfFormat(reader);
						}
						break;
					case RtfElementType.NumberAttribure:	// one argument
						RtfNumberElement attr = (RtfNumberElement)reader.Element;
						switch (reader.Name)
						{
							case "langfe":		// language identifier for East Asian text
							case "langnp":		// language identifier for Nepali text
							case "langfenp":	// language identifier for East Asian text stored in a Nepali language
								break;
							case "lang":		// attribute indicating the current language
								System.Globalization.CultureInfo info = ElbeLioDocument.GetCultureInfo(attr.Number);
								// The language also becomes the document's current culture for
								// following text.
								reader.Document.CurrentCulture = _culture = info;
								reader.SaveAttributes();
								break;
							case "insrsid":		// revision session identifier
								_id = attr.Number;
								break;
							default:
								RtfInnerDocument.RtfFormat(reader);
								break;
						}
						break;
					case RtfElementType.OrdinaryGroup:
					{
						RtfGroupElement element = (RtfGroupElement)reader.Element;
						if (startIndex > reader.Depth && element.Closed)
							return;
						break;
					}
					case RtfElementType.NewLine:
						break;
					case RtfElementType.SpecificGroup:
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
			writer.WriteName("field");
			writer.WriteStartSpecificGroup();
			writer.WriteName("fldinst");
			writer.WriteSpace();
			writer.WriteStartGroup();
			WriteLanguage(writer);
			// Code goes into the instruction group while Identifier goes into the result group.
			writer.WriteNumber("insrsid", Code);
			writer.WriteSpace();
			writer.WriteText(UniqueName, true);
			StringBuilder append = new StringBuilder();
			append.Append(AppendName);
			if (Merged)
				append.Append(@"  \\* MERGEFORMAT");

			if (append.Length > 0)
				writer.WriteText(append.ToString(), true);

			writer.WriteSpace();
			writer.WriteEndGroup();
			writer.WriteEndGroup();
			writer.WriteStartGroup();
			writer.WriteName("fldrslt");
			writer.WriteSpace();
			writer.WriteStartGroup();
			WriteLanguage(writer);
			if (!Proof)
				writer.WriteName("noproof");
			writer.WriteNumber("insrsid", Identifier);
			writer.WriteText(this.ValueText, true);
			writer.WriteEndGroup();
			writer.WriteEndGroup();
			writer.WriteEndGroup();
		}

		internal void WriteLanguage(RtfWriter writer)
		{
			writer.WriteNumber("lang", Culture.TextInfo.LCID);
			// The same LCID is written for both the main and East Asian language.
			writer.WriteNumber("langfe", Culture.TextInfo.LCID);
		}

		internal override void Read(System.Xml.XmlReader reader) {}
		internal override void Write(System.Xml.XmlWriter writer) {}

		public override string ToString()
		{
			StringBuilder sb = new StringBuilder();
			sb.Append(UniqueName);
			sb.Append(AppendName);
			if (Merged)
				sb.Append(@"  \\* MERGEFORMAT");
			return sb.ToString();
		}

		internal override void Reset()
		{
			base.Reset();
			Init();
		}

		internal virtual string AppendName
		{
			get { return String.Empty; }
		}
	}
}
