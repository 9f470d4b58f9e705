/*
 * Represents a hyperlink field inside a paragraph: a target, display colors, an underline style
 * and nested paragraph content that forms the visible text. RTF input goes through ReadContent,
 * which hands the nested elements to RtfContent.Read; the Read override itself does nothing.
 * BeforeWrite adds the colors to the document's color table and pushes the underline and colors
 * down onto every RtfString in the content. Write then emits a field group with a HYPERLINK
 * instruction and puts the content in the field result. Two static helpers classify link strings
 * as URL-like or as absolute paths.
 */
using System;
using System.Collections;
using System.Drawing;
using System.IO;
using System.Xml;

namespace C1.ElbeLio.Objects
{
	internal class RtfHyperlink : RtfField, IRtfContainer, IParagraphContent
	{
		private bool _history;
		private bool _bookmark;
		private string _target;
		private Color _foreColor;
		private Color _backColor;
		private RtfParagraphContent _content;
		private RtfUnderlineStyle _underline;

		public RtfHyperlink(string target)
			: this(target, Color.FromArgb(255, 0, 0, 255), RtfUnderlineStyle.Single)
		{
		}

		public RtfHyperlink(string target, Color color, RtfUnderlineStyle underline)
		{
			// Null and empty targets are both rejected.
			if (target == null || target.Length == 0)
			{
				throw new ArgumentNullException("Mast be not empty target object.");
			}

			_content = new RtfParagraphContent(this);
			// Init runs before the assignments below, so the given color and underline override
			// its defaults while the background keeps Init's alpha-0 value.
			Init();

			_underline = underline;
			_target = target;
			_foreColor = color;
		}

		internal RtfHyperlink(RtfObject owner)
			: base(owner)
		{
			// A hyperlink built from an owner has no target yet, so IsEmpty is true and Target
			// returns "" until it is set.
			_content = new RtfParagraphContent(this);
			Init();
		}

		void Init()
		{
			_underline = RtfUnderlineStyle.Single;
			_backColor = Color.FromArgb(0, 255, 255, 255);
			_foreColor = Color.FromArgb(255, 0, 0, 255);
		}

		#region IEnumerable

		IEnumerator IEnumerable.GetEnumerator()
		{
			return _content.GetEnumerator();
		}
		#endregion

		public string Target
		{
			get { if (_target == null) { return ""; } return _target; }
			internal set { _target = value; }
		}

		public RtfObject Current
		{
			get { return _content.Current; }
		}

		public int Count
		{
			get { return _content.Count; }
		}

		public Color ForeColor
		{
			get { return _foreColor; }
			set { _foreColor = value; }
		}

		public Color BackColor
		{
			get { return _backColor; }
			set { _backColor = value; }
		}

		public RtfUnderlineStyle Underline
		{
			get { return _underline; }
			set { _underline = value; }
		}

		public RtfParagraphContent Content
		{
			get { return _content; }
		}

		internal bool History
		{
			get { return _history; }
			set { _history = value; }
		}

		internal bool Bookmark
		{
			get { return _bookmark; }
			set
			{
				// When true, Write adds the \l switch, so the target is taken as a bookmark name
				// rather than an address.
				_bookmark = value;
			}
		}

		public void Add(RtfObject obj)
		{
			_content.Add(obj);
		}

		bool IRtfContainer.IsAttribure(RtfReader reader)
		{
			return false;
		}

		internal void ReadContent(RtfReader reader)
		{
			if (!RtfContent.Read(reader, this))
			{
				RtfInnerDocument.RtfFormat(reader);
			}
		}

		// Read this object from a reader
		internal override void Read(RtfReader reader)
		{
		}

		// Write this object to a writer
		internal override void Write(RtfWriter writer)
		{
			// Emits a field group holding an fldinst group with the HYPERLINK instruction,
			// followed by an fldrslt group with the written content.
			writer.WriteStartGroup();
			writer.WriteName("field");
			writer.WriteStartSpecificGroup();
			writer.WriteName("fldinst");
			writer.WriteStartGroup();
			writer.WriteNumber("lang", Document.CurrentCulture.TextInfo.LCID);
			writer.WriteNumber("langfe", Document.CurrentCulture.TextInfo.LCID);
			writer.WriteNumber("insrsid", Code);
			// Microsoft Word have problem, if first charactar is '{'
			// See the next
			writer.WriteText("", true);
			writer.WriteName("hich");
			writer.WriteNumber("af", 0);
			writer.WriteName("dbch");
			writer.WriteNumber("af", 13);
			writer.WriteNumber("f", 0);
			if (_bookmark)
			{
				// For example, target " top " gives HYPERLINK  \l "top"; the target is always
				// trimmed and quoted.
				writer.WriteText(string.Format("HYPERLINK  \\l \"{0}\"", _target.Trim()), true);
			}
			else
			{
				writer.WriteText(string.Format("HYPERLINK \"{0}\"", _target.Trim()), true);
			}
			writer.WriteEndGroup();
			writer.WriteEndGroup();
			writer.WriteStartGroup();
			writer.WriteName("fldrslt");
			writer.WriteStartGroup();
			_content.Write(writer);
			writer.WriteEndGroup();
			writer.WriteEndGroup();
			writer.WriteEndGroup();
		}

		// Read this object from a XmlReader
		internal override void Read(XmlReader reader)
		{
		}

		// Write this object to a XmlWriter
		internal override void Write(XmlWriter writer)
		{
		}

		// Read this object from a TextReader
		internal override void Read(TextReader reader)
		{
		}

		// Write this object to a TextWriter
		internal override void Write(TextWriter writer)
		{
		}

		public override bool IsEmpty
		{
			get
			{
				// Emptiness depends only on the target; content is not considered.
				return _target == null || _target.Length == 0;
			}
		}

		internal override void Reset()
		{
			base.Reset();
			_content.Clear();
			// Clears the content and restores Init's styles; _target, _history and _bookmark are
			// not changed here.
			Init();
		}

		internal override void BeforeWrite(ElbeLioDocument document)
		{
			if (!RtfColor.IsTransparent(_foreColor))
				document.GetColorIndex(_foreColor);

			if (!RtfColor.IsTransparent(_backColor))
				document.GetColorIndex(_backColor);

			// Applying the attributes here sets them on the strings before Write outputs the
			// content.
			foreach (RtfObject obj in _content)
				SetTextAttributes(obj);
		}

		/// <summary>
		/// Recurses through paragraphs and collections down to RtfString leaves; an underline of
		/// None or a transparent color leaves the string's own setting unchanged.
		/// </summary>
		void SetTextAttributes(RtfObject obj)
		{
			if (obj is RtfString)
			{
				if (_underline != RtfUnderlineStyle.None)
					((RtfString)obj).Underline = _underline;

				if (!RtfColor.IsTransparent(_foreColor))
					((RtfString)obj).ForeColor = _foreColor;

				if (!RtfColor.IsTransparent(_backColor))
					((RtfString)obj).BackColor = _backColor;

				return;
			}

			if (obj is RtfParagraph)
			{
				foreach (RtfObject o in ((RtfParagraph)obj).Content)
					SetTextAttributes(o);
			}

			if (obj is RtfCollection)
			{
				foreach (RtfObject o in (RtfCollection)obj)
					SetTextAttributes(o);
			}
		}

		internal static bool IsAbsoluteLink(string link)
		{
			// True for URL-like links, or for paths that start with a drive letter and colon, or
			// with "..", followed by a slash or backslash; "C:/x" and "../x" return true, "docs/x"
			// returns false.
			if (IsUrlLink(link))
			{
				return true;
			}

			if (link.Length >= 3)
			{
				if (char.IsLetter(link, 0) && link[1] == ':')
				{
					if (link[2] == '\\' || link[2] == '/')
					{
						return true;
					}
				}

				if (link[0] == '.' && link[1] == '.')
				{
					if (link[2] == '\\' || link[2] == '/')
					{
						return true;
					}
				}
			}
			return false;
		}

		internal static bool IsUrlLink(string link)
		{
			// Prefix and suffix checks are case-sensitive, and a link ending in / or one of the
			// page extensions counts even without a scheme, so "index.html" returns true.
			if (link != null && link.Length > 0)
			{
				if (link.StartsWith("http:") || link.StartsWith("https:")
					|| link.StartsWith("mailto:") || link.StartsWith("ftp:")
					|| link.StartsWith("file:"))
				{
					return true;
				}

				if (link.EndsWith("/") || link.EndsWith(".htm") 
					|| link.EndsWith(".html") || link.EndsWith(".asp")
					|| link.EndsWith(".aspx"))
				{
					return true;
				}
			}

			return false;
		}
	}
}
