/*
 * Holds the document information properties: title, author, operator, subject, keywords, company,
 * manager, comment, version, and creation and revision times. It moves them between this object
 * and either an RTF info group or an XML DocumentProperties element. Init supplies the defaults,
 * and Reset applies them again. The string getters turn null into "", and Keywords turns null into
 * an empty array, so the writers can test Length directly. The RTF reader remembers the last
 * keyword name and stores following text in the matching field, while the XML reader handles only
 * title, author, company and the two times.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Text;
using System.Xml;

namespace C1.ElbeLio.Objects
{
	internal class RtfInfo : RtfObject, IC1WordInfo
	{
		private string _title;
		private string _author;
		private string _operator;
		private DateTime _create;
		private DateTime _revision;
		private string _subject;
		private string[] _keywords;
		private string _company;
		private string _manager;
		private string _comment;
		private int _version;

		internal RtfInfo(RtfInnerDocument owner)
			: base(owner)
		{
			Init();
		}

		void Init()
		{
			// Both times start at the local current time, so each Reset also refreshes them.
			_title = "Unknown";
			_author = _operator = "ElbeLio";
			_create = _revision = DateTime.Now;
		}

		[DefaultValue("Unknown")]
		public string Title
		{
			get { if (_title != null) { return _title; } return ""; }
			set { _title = value; }
		}

		[DefaultValue("ElbeLio")]
		public string Author
		{
			get { if (_author != null) { return _author; } return ""; }
			set { _author = value; }
		}

		[DefaultValue("ElbeLio")]
		public string Operator
		{
			get { if (_operator != null) { return _operator; } return ""; }
			set { _operator = value; }
		}

		public DateTime CreationTime
		{
			get { return _create; }
			set { _create = value; }
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public DateTime RevisionTime
		{
			get { return _revision; }
			set { _revision = value; }
		}

		[DefaultValue("")]
		public string Subject
		{
			get { if (_subject != null) { return _subject; } return ""; }
			set { _subject = value; }
		}

		public string[] Keywords
		{
			// A new empty array is returned on each call while the field is null.
			get { if (_keywords != null) { return _keywords; } return new string[0]; }
			set { _keywords = value; }
		}

		[DefaultValue("")]
		public string Company
		{
			get { if (_company != null) { return _company; } return ""; }
			set { _company = value; }
		}

		[DefaultValue("")]
		public string Manager
		{
			get { if (_manager != null) { return _manager; } return ""; }
			set { _manager = value; }
		}

		[DefaultValue("")]
		public string Comment
		{
			get { if (_comment != null) { return _comment; } return ""; }
			set { _comment = value; }
		}

		[DefaultValue(0)]
		public int Version
		{
			get { return _version; }
			set { _version = value; }
		}

		// Read this object from a reader
		internal override void Read(RtfReader reader)
		{
			// name holds the most recent keyword that is not a date, so text after \title lands in
			// _title; text after an unrecognized keyword is dropped.
			string name = "";
			// lev is the current depth, and the loop returns once a closed group brings the reader
			// below it.
			int lev = reader.Depth;
			while (reader.Read(true))
			{
				switch (reader.ElementType)
				{
					case RtfElementType.NameAttribure:
						RtfNameElement name_element = reader.Element as RtfNameElement;
						switch (name_element.Name)
						{
							case "creatim":
								RtfDateTime creatim = new RtfDateTime();
								creatim.Read(reader);
								_create = creatim.DateTime;
								break;
							case "revtim":
								RtfDateTime revtim = new RtfDateTime();
								revtim.Read(reader);
								_revision = revtim.DateTime;
								break;
							default:
								name = name_element.Name;
								break;
						}
						break;

					case RtfElementType.TextAttribute:
						RtfTextElement element = reader.Element as RtfTextElement;
						switch (name)
						{
							case "title":
								_title = element.Text;
								break;
							case "author":
								_author = element.Text;
								break;
							case "operator":
								_operator = element.Text;
								break;
							case "subject":
								_subject = element.Text;
								break;
							case "keywords":
								// Splits on commas and semicolons without trimming, so "a, b;c"
								// gives "a", " b" and "c".
								_keywords = element.Text.Split(',', ';');
								break;
							case "company":
								_company = element.Text;
								break;
							case "manager":
								_manager = element.Text;
								break;
							case "doccomm":
								_comment = element.Text;
								break;
						}
						break;

					case RtfElementType.NumberAttribure:
						RtfNumberElement number_element = reader.Element as RtfNumberElement;
						// Only the version number is kept; other numeric keywords are ignored.
						if (reader.Name == "version")
							_version = number_element.Number;
						break;

					case RtfElementType.OrdinaryGroup:
						RtfGroupElement gelem = reader.Element as RtfGroupElement;
						if (lev > reader.Depth && gelem.Closed)
						{
							return;
						}
						ElbeLioDocument.RtfTest(lev <= reader.Depth);
						break;

					case RtfElementType.SpecificGroup:
						break;

					case RtfElementType.NewLine:
						break;

					case RtfElementType.Semicolon:
						break;

				}
			}
		}

		// Write this object to a writer
		internal override void Write(RtfWriter writer)
		{
			// Each non-empty property gets its own group; both times are always written, and
			// version only when it is nonzero.
			writer.WriteStartGroup();
			writer.WriteName("info");
			if (Title.Length > 0)
			{
				writer.WriteStartGroup();
				writer.WriteName("title");
				writer.WriteText(Title, true);
				writer.WriteEndGroup();
			}
			if (Author.Length > 0)
			{
				writer.WriteStartGroup();
				writer.WriteName("author");
				writer.WriteText(Author, true);
				writer.WriteEndGroup();
			}
			if (Operator.Length > 0)
			{
				writer.WriteStartGroup();
				writer.WriteName("operator");
				writer.WriteText(Operator, true);
				writer.WriteEndGroup();
			}
			writer.WriteStartGroup();
			writer.WriteName("creatim");
			new RtfDateTime(CreationTime).Write(writer);
			writer.WriteEndGroup();
			writer.WriteStartGroup();
			writer.WriteName("revtim");
			new RtfDateTime(RevisionTime).Write(writer);
			writer.WriteEndGroup();
			if (Subject.Length > 0)
			{
				writer.WriteStartGroup();
				writer.WriteName("subject");
				writer.WriteText(Subject, true);
				writer.WriteEndGroup();
			}
			if (Keywords.Length > 0)
			{
				writer.WriteStartGroup();
				writer.WriteName("keywords");
				StringBuilder sb = new StringBuilder();
				// Blank or null keywords are skipped, and the rest are trimmed and joined with
				// commas, so { "a ", " b" } writes "a,b".
				for (int i = 0;i<Keywords.Length;i++)
				{
					string val = Keywords[i];
					if(val == null || val.Trim().Length == 0)
						continue;

					if (i > 0)
						sb.Append(',');
					sb.Append(val.Trim());
				}
				writer.WriteText(sb.ToString(), true);
				writer.WriteEndGroup();
			}
			if (Version != 0)
			{
				writer.WriteStartGroup();
				writer.WriteNumber("version", Version);
				writer.WriteEndGroup();
			}
			if (Company.Length > 0)
			{
				writer.WriteStartGroup();
				writer.WriteName("company");
				writer.WriteText(Company, true);
				writer.WriteEndGroup();
			}
			if (Manager.Length > 0)
			{
				writer.WriteStartGroup();
				writer.WriteName("manager");
				writer.WriteText(Manager, true);
				writer.WriteEndGroup();
			}
			if (Comment.Length > 0)
			{
				writer.WriteStartGroup();
				writer.WriteName("doccomm");
				writer.WriteText(Comment, true);
				writer.WriteEndGroup();
			}
			writer.WriteEndGroup();
		}

		// Read this object from a XmlReader
		internal override void Read(XmlReader reader)
		{
			// Reads to the end of the input and matches elements by name wherever they appear; any
			// other element name is ignored.
			while (reader.Read())
			{
				if (reader.NodeType == XmlNodeType.Element)
				{
					switch (reader.Name)
					{
						case "Title":
							_title = reader.ReadString();
							break;
						case "Author":
							_author = reader.ReadString();
							break;
						case "Created":
							RtfDateTime creatim = new RtfDateTime();
							creatim.Read(reader);
							_create = creatim.DateTime;
							break;
						case "LastSaved":
							RtfDateTime revtim = new RtfDateTime();
							revtim.Read(reader);
							_revision = revtim.DateTime;
							break;
						case "Company":
							_company = reader.ReadString();
							break;
					}
				}
			}
		}

		// Write this object to a XmlWriter
		internal override void Write(XmlWriter writer)
		{
			string urn = "urn:schemas-microsoft-com:office:office";
			writer.WriteStartElement("o", "DocumentProperties", urn);
			if (Title != null && Title.Length > 0)
			{
				writer.WriteStartElement("o", "Title", urn);
				writer.WriteString(Title);
				writer.WriteEndElement();
			}
			if (Author != null && Author.Length > 0)
			{
				writer.WriteStartElement("o", "Author", urn);
				writer.WriteString(Author);
				writer.WriteEndElement();

				// The author is also written as LastAuthor.
				writer.WriteStartElement("o", "LastAuthor", urn);
				writer.WriteString(Author);
				writer.WriteEndElement();
			}
			// The creation and save times are always written, formatted by RtfDateTime.
			writer.WriteStartElement("o", "Created", urn);
			new RtfDateTime(CreationTime).Write(writer);
			writer.WriteEndElement();
			writer.WriteStartElement("o", "LastSaved", urn);
			new RtfDateTime(RevisionTime).Write(writer);
			writer.WriteEndElement();
			if (Company != null && Company.Length > 0)
			{
				writer.WriteStartElement("o", "Company", urn);
				writer.WriteString(Company);
				writer.WriteEndElement();
			}
			writer.WriteEndElement();
		}

		// Read this object from a TextReader
		internal override void Read(TextReader reader)
		{
		}

		// Write this object to a TextWriter
		internal override void Write(TextWriter writer)
		{
		}

		internal override void Reset()
		{
			base.Reset();
			// Restores Init's title, author, operator and times after the base reset.
			Init();
		}
	}
}
