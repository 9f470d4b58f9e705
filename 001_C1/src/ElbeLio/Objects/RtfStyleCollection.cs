/*
 * Reads and writes the stylesheet group of an RTF document, creating one style object for each
 * entry according to its leading control. It also serves lookups by name, and by prefix and id.
 * The two id counters live here and are restored by Reset. Clone copies styles into the target
 * document's existing Styles collection instead of building a new one.
 */
using System;
using System.IO;
using System.Xml;

namespace C1.ElbeLio.Objects
{
	/// <summary>
	/// Holds every style of one document and gives each style without an id one when it is added.
	/// The first ten paragraph styles get ids from 0 upward. All other kinds, and any further
	/// paragraph styles, get ids from 10 upward, so the two ranges stay apart.
	/// </summary>
	internal class RtfStyleCollection : RtfCollection
	{
		#region * fields
		private int _ordinary;
		private int _specific;
		#endregion

		#region ** initializatoin

		internal RtfStyleCollection(RtfInnerDocument owner) : base(owner)
		{
			Init();
		}

		private void Init()
		{
			_specific = 10;
			_ordinary = 0;
		}
		#endregion

		#region ** object models

		public RtfStyle this[string name]
		{
			get
			{
				// The match is case-insensitive, and name must not be null. Without an exact
				// match, the first style whose last four characters match is returned, so "my
				// heading 1" finds "Heading 1" through "ng 1". Names shorter than four characters
				// match only exactly, and the result is null when nothing matches.
				string cmp = name.ToLower();
				RtfStyle unknown = null;

				foreach (RtfStyle st in this)
				{
					string nm = st.Name.ToLower();
					if (cmp.Equals(nm)) return st;
					if (unknown == null)
					{
						if (cmp.Length >= 4 && nm.Length >= 4)
						{
							string cs = cmp.Substring(cmp.Length - 4);
							string bs = nm.Substring(nm.Length - 4);
							if (cs.Equals(bs)) unknown = st;
						}
					}
				}
				return unknown;
			}
		}
		#endregion

		#region ** C1RtfCollection.


		internal int OrdinaryCount { get{ return _ordinary; }}
		internal int SpecificCount { get{ return _specific; } }

		internal RtfStyle GetStyleByIndex(string prefix, int index = -1)
		{
			RtfStyle first = null;
			foreach (RtfStyle st in this)
			{
				// Prefix is compared case-insensitively, and table styles answer "ts", not "s".
				// With a negative index the first match returns at once; otherwise the style with
				// that Id wins, with a fallback to the first style of that prefix, or null.
				if (prefix.ToLower().Equals(st.Prefix.ToLower()))
				{
					if (first == null) first = st;
					if (index < 0 || index == st.Id) return st;
				}
			}
			return first;
		}

		#region ** implementation


		internal override void Read(RtfReader reader)
		{
			int depth = reader.Depth;

			while (reader.Read(true))
			{
				switch (reader.ElementType)
				{
					case RtfElementType.OrdinaryGroup:
					case RtfElementType.SpecificGroup:
						RtfGroupElement gel = (RtfGroupElement)reader.Element;
						// Returns only on a closed group whose depth is below the depth recorded
						// on entry.
						if (depth > reader.Depth && gel.Closed) return;
						// Reads one element ahead to learn the control name, then calls Repeat
						// before the chosen style's Read runs.
						if (!reader.Read(false)) continue;
						reader.Repeat();

						string tag = reader.Name;
						switch (tag)
						{
							case RtfParagraphStyle.Symbol:
								RtfParagraphStyle pstyle = new RtfParagraphStyle(this);
								pstyle.Read(reader);
								Add(pstyle);
								continue;
							case RtfCharacterStyle.Symbol:
								RtfCharacterStyle cstyle = new RtfCharacterStyle(this);
								cstyle.Read(reader);
								Add(cstyle);
								continue;
							case RtfTableStyle.Symbol:
								RtfTableStyle tstyle = new RtfTableStyle(this);
								tstyle.Read(reader);
								Add(tstyle);
								continue;
							case RtfListStyle.Symbol:
								RtfListStyle lstyle = new RtfListStyle(this);
								lstyle.Read(reader);
								Add(lstyle);
								continue;
						}
						// A group with no known tag becomes a paragraph style only while the
						// collection is empty, which covers style 0, since RtfParagraphStyle.Write
						// emits it without an s control.
						if (Count == 0)
						{
							RtfParagraphStyle first = new RtfParagraphStyle(this);
							first.Read(reader);
							Add(first);
						}
						continue;
					case RtfElementType.NewLine:
						continue;
					case RtfElementType.TextAttribute:
						continue;
				}
				RtfInnerDocument.RtfFormat(reader);
			}
		}

		internal override void Write(RtfWriter writer)
		{
			writer.WriteStartGroup();
			writer.WriteName("stylesheet");
			foreach (RtfStyle st in this) st.Write(writer);
			writer.WriteEndGroup();
		}

		internal override void Read(XmlReader reader)
		{
		}

		internal override void Write(XmlWriter writer)
		{
			string ns = "http://schemas.microsoft.com/office/word/2003/wordml";
			writer.WriteStartElement("w", "styles", ns);

			writer.WriteStartElement("w", "versionOfBuiltInStylenames", ns);
			writer.WriteAttributeString("w", "val", ns, "4");
			writer.WriteEndElement();

			foreach (RtfStyle st in this) st.Write(writer);

			writer.WriteEndElement();
		}

		internal override void Read(TextReader reader)
		{
		}

		internal override void Write(TextWriter writer)
		{
		}


		#endregion

		#region ** units

		new public RtfStyle this[int index]
		{
			get
			{
				return (RtfStyle)base[index];
			}
			set
			{
				base[index] = value;
			}
		}

		public override RtfCollection Clone(RtfObject owner)
		{
			if (!(owner is RtfInnerDocument)) throw new FormatException("The owner is RTF document main section only.");

			RtfStyleCollection target = ((RtfInnerDocument)owner).Styles;
			target.Clear();
			for (int i = 0; i < Count; i++)
			{
				RtfStyle st = (RtfStyle)this[i].Clone();
				target.Add(st);
			}

			return target;
		}
		internal override bool OnValidate(RtfObject value)
		{
			if (!(value is RtfStyle)) throw new ArgumentException("Collection for only RTF style objects.");

			if (((RtfStyle)value).Id < 0)
			{
				if (value is RtfParagraphStyle)
				{
					((RtfStyle)value).Id = _ordinary < 10 ? _ordinary : _specific++;
					_ordinary++;
				}
				else
				{
					((RtfStyle)value).Id = _specific;
					_specific++;
				}
			}
			return base.OnValidate(value);
		}
		internal override void Reset()
		{
			base.Reset();
			Init();
		}
		#endregion

		#endregion
	}
}
