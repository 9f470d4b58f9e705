using System.Collections;
using System.IO;
using System.Xml;

namespace C1.ElbeLio.Objects
{
	/// <summary>
	/// Shared body for page header and footer; the subclasses only add the group and its keyword.
	/// </summary>
	internal abstract class RtfHeaderFooter : RtfObject, IRtfContainer
	{
		RtfInnerContent _content;

		internal RtfHeaderFooter(RtfObject owner)
			: base(owner)
		{
			_content = new RtfInnerContent(this);
		}

		#region IEnumerable
		public IEnumerator GetEnumerator()
		{
			return _content.GetEnumerator();
		}

		public RtfObject Current
		{
			get { return _content.Current; }
		}

		public int Count
		{
			get { return _content.Count; }
		}
		#endregion

		internal RtfInnerContent Content
		{
			get { return _content; }
		}

		public void Add(RtfObject obj)
		{
			_content.Add(obj);
		}

		bool IRtfContainer.IsAttribure(RtfReader reader)
		{
			return false;
		}

		// Read this object from a reader
		internal override void Read(RtfReader reader)
		{
			// Content the shared reader cannot handle is passed to the document's format handler.
			if (!RtfContent.Read(reader, this))
			{
				RtfInnerDocument.RtfFormat(reader);
			}
		}

		// Write this object to a writer
		internal override void Write(RtfWriter writer)
		{
			// Separates the preceding keyword from the content's first text.
			writer.WriteSpace();
			_content.Write(writer);
		}

		// Read this object from a XmlReader
		internal override void Read(XmlReader reader)
		{
		}

		// Write this object to a XmlWriter
		internal override void Write(XmlWriter writer)
		{
		}

		/// <summary>
		/// Clears the content as well, so a reused header or footer starts empty.
		/// </summary>
		internal override void Reset()
		{
			base.Reset();
			_content.Clear();
		}

		internal override void BeforeWrite(ElbeLioDocument document)
		{
			_content.BeforeWrite(document);
		}
	}


	internal class RtfHeader : RtfHeaderFooter
	{
		internal RtfHeader(RtfObject owner)
			: base(owner)
		{
		}

		// Write this object to a writer
		internal override void Write(RtfWriter writer)
		{
			writer.WriteStartGroup();
			writer.WriteName("header");
			base.Write(writer);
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
	}

	internal class RtfFooter : RtfHeaderFooter
	{
		internal RtfFooter(RtfObject owner)
			: base(owner)
		{
		}

		// Write this object to a writer
		internal override void Write(RtfWriter writer)
		{
			writer.WriteStartGroup();
			writer.WriteName("footer");
			base.Write(writer);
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
	}
}
