/*
 * Models bookmark start and end markers plus page, line and column breaks, each able to write
 * itself as RTF control words or groups, as WordML 2003 elements, or as plain text.
 * RtfBookmarkCollection keeps start bookmarks in a list beside a name-to-index dictionary. Its
 * Validate rejects a start whose name is already present. It links an end to the start of the same
 * name through Pair instead of storing the end. WordML output takes a bookmark's id from the
 * 1-based position of its name in Document.Inner.Bookmarks, so a start and its end share one id.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace C1.ElbeLio.Objects
{
	/// <summary>
	/// The list and dictionary must stay in step: _hash[name] is the position in _list of the start
	/// bookmark with that name, which is why both removal paths call ShiftIndices.
	/// </summary>
	internal class RtfBookmarkCollection : IEnumerable
	{
		internal RtfBookmarkCollection()
		{
			_list = new List<RtfBookmark>();
			_hash = new Dictionary<string, int>();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return _list.GetEnumerator();
		}

		private List<RtfBookmark> _list;
		private Dictionary<string, int> _hash;

		public int Count
		{
			get
			{
				return _list.Count;
			}
		}

		public virtual RtfBookmark this[int index]
		{
			get
			{
				return _list[index];
			}
			set
			{
				// The replacement is stored only when it is a different object and Validate
				// accepts it, so an end bookmark or a start with a taken name leaves the slot
				// unchanged.
				if (_list[index] != value && Validate(value))
				{
					_hash[value.Name] = index;
					_list[index] = value;
				}
			}
		}

		public virtual RtfBookmark this[string name]
		{
			get
			{
				// An unknown name yields null rather than an exception.
				if (_hash.ContainsKey(name))
					return _list[_hash[name]];
				else
					return null;
			}
		}

		/// <summary>
		/// When Validate rejects obj, the index of the existing start of that name is returned
		/// instead; e.g. adding end "B" after start "B" at index 2 pairs them and returns 2. An end
		/// with no start throws FormatException inside Validate before this lookup.
		/// </summary>
		public int Add(RtfBookmark obj)
		{
			if (Validate(obj))
			{
				int index = _list.Count;
				_list.Add(obj);
				_hash[obj.Name] = index;
				return index;
			}
			else
			{
				return _hash[obj.Name];
			}
		}

		public void Clear()
		{
			_list.Clear();
			_hash.Clear();
		}

		public bool Contains(RtfBookmark obj)
		{
			return _list.Contains(obj);
		}

		public bool Contains(string name)
		{
			return _hash.ContainsKey(name);
		}

		public int IndexOf(RtfBookmark obj)
		{
			return _list.IndexOf(obj);
		}

		/// <summary>
		/// Returns -1 for an unknown name; the WordML writers add 1 to this value to form the
		/// annotation id.
		/// </summary>
		public int IndexOf(string name)
		{
			if (_hash.ContainsKey(name))
				return _hash[name];
			else
				return -1;
		}

		public void Insert(int index, RtfBookmark obj)
		{
			if (Validate(obj))
				_list.Insert(index, obj);
		}

		public void Remove(RtfBookmark obj)
		{
			// The position is taken before removal so that entries behind it can be shifted; the
			// shift runs only when obj was found in the list.
			int index = _list.IndexOf(obj);
			_hash.Remove(obj.Name);
			_list.Remove(obj);
			if (index >= 0)
				ShiftIndices(index);
		}

		public void RemoveAt(int index)
		{
			_hash.Remove(_list[index].Name);
			_list.RemoveAt(index);
			ShiftIndices(index);
		}

		/// <summary>
		/// Decrements every stored index above the removed one. Removing index 1 from [A, B, C]
		/// moves C from 2 to 1 and leaves A at 0. The loop walks a copy of the keys so the
		/// dictionary can be written during it.
		/// </summary>
		private void ShiftIndices(int removed)
		{
			foreach (string key in new List<string>(_hash.Keys))
				if (_hash[key] > removed)
					_hash[key]--;
		}

		private bool Validate(RtfBookmark value)
		{
			// The start bookmark must new and only one.
			if (value is RtfBookmarkStart && _hash.ContainsKey(value.Name))
				return false;

			if (value is RtfBookmarkEnd)
			{
				if (_hash.ContainsKey(value.Name))
				{
					int index = _hash[value.Name];
					// Only accepted values are ever stored, and ends are never stored, so the
					// entry under this name is a start.
					RtfBookmarkStart start = (RtfBookmarkStart)_list[index];
					// If it's from same pair, it's closed already.
					if (start.Pair != value || value.Pair != start)
					{
						// Throws only when both sides already have a partner. An unpaired end
						// given for a start that is already closed takes over the start's Pair.
						if (start.Pair != null && value.Pair != null)
							throw new FormatException("Try add end bookmark some once.");

						// Set the end bookmark's pair is the start bookmark.
						start.Pair = value;
						value.Pair = start;
					}
				}
				else
					throw new FormatException("Try add end bookmark without start bookmark.");
				
				// The end bookmark is not added to the collection.
				return false;
			}

			return true;
		}
	}

	/// <summary>
	///  Represent bookmark in Elbelio document.
	/// </summary>
	internal abstract class RtfBookmark : RtfObject, IDocumentContent, IParagraphContent
	{
		// e.g: {\*\bkmkstart MyBookmark}
		internal RtfBookmark(string name)
		{
			this._name = name;
		}

		internal RtfBookmark(RtfObject owner)
			: base(owner)
		{ }

		/// <summary>
		/// Gets or sets a bookmark name.
		/// </summary>
		public string Name
		{
			// Name never returns null, so IsEmpty and the writers can rely on Length.
			get { return _name == null ? "" : _name; }
			internal set { _name = value; }
		}
		private string _name;

		public RtfBookmark Pair { get; internal set; }

		internal int Identifier { get; set; }

		public override bool IsEmpty
		{
			get { return Name.Length == 0; }
		}

		/// <summary>
		/// Consumes elements until the group enclosing the bookmark closes. Each non-empty text run
		/// overwrites the name, so the last one wins. Other control words are passed to
		/// RtfInnerDocument.RtfFormat.
		/// </summary>
		internal override void Read(RtfReader reader)
		{
			// {\*\bkmkstart MyBookmark}
			int depth = reader.Depth;
			while (reader.Read(false))
			{
				switch (reader.ElementType)
				{
					case RtfElementType.TextAttribute:
						if (reader.Value != "")
							_name = reader.Value;
						break;
					case RtfElementType.NameAttribure:
						RtfInnerDocument.RtfFormat(reader);
						break;
					case RtfElementType.NumberAttribure:
						RtfInnerDocument.RtfFormat(reader);
						break;
					case RtfElementType.OrdinaryGroup:
					case RtfElementType.SpecificGroup:
						RtfGroupElement group = (RtfGroupElement)reader.Element;
						// Stops only at a closed group shallower than the depth where reading
						// began, so nested groups inside the bookmark do not end it early.
						if (depth > reader.Depth && group.Closed) // reach the parent group ends.
							return;
						break;
					case RtfElementType.NewLine:
					case RtfElementType.Semicolon:
						break;
					default:
						RtfInnerDocument.RtfFormat(reader);
						break;
				}
			}
		}
	}

	/// <summary>
	///  Represent start bookmark in Elbelio document.
	/// </summary>
	internal class RtfBookmarkStart : RtfBookmark
	{
		public RtfBookmarkStart(string name)
			: base(name)
		{ }

		internal RtfBookmarkStart(RtfObject owner)
			: base(owner)
		{ }

		internal override void Write(RtfWriter writer)
		{
			writer.WriteStartSpecificGroup();	// {\*
			writer.WriteName("bkmkstart");
			writer.WriteText(Name, true);		// MyBookmark
			writer.WriteEndGroup();				// }
		}

		internal override void Read(System.Xml.XmlReader reader)
		{
		}

		internal override void Write(System.Xml.XmlWriter writer)
		{
			string wordmlns = "http://schemas.microsoft.com/office/word/2003/wordml";
			// A name missing from the document's collection gives IndexOf -1 and therefore id 0.
			int number = Document.Inner.Bookmarks.IndexOf(this.Name) + 1;

			writer.WriteStartElement("aml", "annotation", wordmlns);
			writer.WriteAttributeString("aml", "id", wordmlns, number.ToString());
			writer.WriteAttributeString("w", "type", wordmlns, "Word.Bookmark.Start");
			writer.WriteAttributeString("w", "name", wordmlns, this.Name);
			writer.WriteEndElement();
		}

		internal override void Read(System.IO.TextReader reader)
		{
		}

		internal override void Write(System.IO.TextWriter writer)
		{
			// There is no equivalent element in HTML.
		}
	}

	/// <summary>
	///  Represent end bookmark in Elbelio document.
	/// </summary>
	internal class RtfBookmarkEnd : RtfBookmark
	{
		public RtfBookmarkEnd(string name)
			: base(name)
		{ }

		internal RtfBookmarkEnd(RtfObject owner)
			: base(owner)
		{ }

		internal override void Write(RtfWriter writer)
		{
			writer.WriteStartSpecificGroup();	// {\*
			writer.WriteName("bkmkend");
			writer.WriteText(Name, true);		// MyBookmark
			writer.WriteEndGroup();				// }
		}

		internal override void Read(System.Xml.XmlReader reader)
		{
		}

		internal override void Write(System.Xml.XmlWriter writer)
		{
			string wordmlns = "http://schemas.microsoft.com/office/word/2003/wordml";
			// The end carries no name; readers match it to its start through the shared id.
			int number = Document.Inner.Bookmarks.IndexOf(this.Name) + 1;

			writer.WriteStartElement("aml", "annotation", wordmlns);
			writer.WriteAttributeString("aml", "id", wordmlns, number.ToString());
			writer.WriteAttributeString("w", "type", wordmlns, "Word.Bookmark.End");
			writer.WriteEndElement();
		}

		internal override void Read(System.IO.TextReader reader)
		{
		}

		internal override void Write(System.IO.TextWriter writer)
		{
			// There is no equivalent element in HTML.
		}
	}

	/// <summary>
	///  Represent RTF break.
	/// </summary>
	internal abstract class RtfBreak : RtfObject, IDocumentContent
	{
		// e.g: \page

		internal RtfBreak()
		{ }

		internal RtfBreak(RtfObject owner)
			: base(owner)
		{ }
	}

	/// <summary>
	///  Represent page break.
	/// </summary>
	internal class RtfPageBreak : RtfBreak, IParagraphContent
	{
		public RtfPageBreak()
			: base()
		{ }

		internal RtfPageBreak(RtfObject owner)
			: base(owner)
		{ }

		internal override void Read(RtfReader reader)
		{
		}

		internal override void Write(RtfWriter writer)
		{
			writer.WriteName("page");
		}

		internal override void Read(System.Xml.XmlReader reader)
		{
		}

		internal override void Write(System.Xml.XmlWriter writer)
		{
			string wordmlns = "http://schemas.microsoft.com/office/word/2003/wordml";

			writer.WriteStartElement("w", "br", wordmlns);
			writer.WriteAttributeString("w", "type", wordmlns, "page");
			writer.WriteEndElement();
		}

		internal override void Read(System.IO.TextReader reader)
		{
		}

		internal override void Write(System.IO.TextWriter writer)
		{
			writer.WriteLine();
		}
	}

	/// <summary>
	///  Represent line break.
	/// </summary>
	internal class RtfLineBreak : RtfBreak, IParagraphContent
	{
		public RtfLineBreak()
			: base()
		{ }

		internal RtfLineBreak(RtfObject owner)
			: base(owner)
		{ }

		internal override void Read(RtfReader reader)
		{
		}

		internal override void Write(RtfWriter writer)
		{
			// Writes \line only for a break inside a paragraph that is not in a table cell; every
			// other case writes \par.
			if (CellOwner == null && ParagraphOwner != null)
				writer.WriteName("line");
			else // Issure to fix line break in the table cell
				writer.WriteName("par");
		}

		internal override void Read(System.Xml.XmlReader reader)
		{
		}

		internal override void Write(System.Xml.XmlWriter writer)
		{
			string wordmlns = "http://schemas.microsoft.com/office/word/2003/wordml";

			writer.WriteStartElement("w", "br", wordmlns);
			// WordML text-wrapping break with clear set to all.
			writer.WriteAttributeString("w", "type", wordmlns, "text-wrapping");
			writer.WriteAttributeString("w", "clear", wordmlns, "all");
			writer.WriteEndElement();
		}

		internal override void Read(System.IO.TextReader reader)
		{
		}

		internal override void Write(System.IO.TextWriter writer)
		{
			writer.WriteLine();
		}
	}

	/// <summary>
	/// Represent column break.
	/// </summary>
	internal class RtfColumnBreak : RtfBreak
	{
		public RtfColumnBreak()
			: base()
		{ }

		internal RtfColumnBreak(RtfObject owner)
			: base(owner)
		{ }

		internal override void Read(RtfReader reader)
		{
		}

		internal override void Write(RtfWriter writer)
		{
			writer.WriteName("column");
		}

		internal override void Read(System.Xml.XmlReader reader)
		{
		}

		internal override void Write(System.Xml.XmlWriter writer)
		{
			string wordmlns = "http://schemas.microsoft.com/office/word/2003/wordml";

			writer.WriteStartElement("w", "br", wordmlns);
			writer.WriteAttributeString("w", "type", wordmlns, "column");
			writer.WriteEndElement();
		}

		internal override void Read(System.IO.TextReader reader)
		{
		}

		/// <summary>
		/// A column break has no plain-text output.
		/// </summary>
		internal override void Write(System.IO.TextWriter writer)
		{
		}
	}
}
