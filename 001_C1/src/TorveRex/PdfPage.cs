/*
 * Holds one page's size in points and an in-memory content stream that drawing code writes into
 * through _sw. WriteContent emits that buffer as a stream object. Write emits the page dictionary,
 * which links to the parent, resources and content objects by the numbers the caller passes.
 */
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Text;

namespace C1.TorveRex
{
	/// <summary>
	/// A page: its size in points and its content stream, which the drawing calls write into.
	/// </summary>
	internal class PdfPage
	{
		internal TorveRexDocumentBase _doc;
		internal int _objID;
		internal SizeF _size;
		internal MemoryStream _content;
		internal StreamWriter _sw;

		internal PdfPage(TorveRexDocumentBase doc, SizeF size)
		{
			_doc = doc;
			_size = size;
			_content = new MemoryStream();
			// Code page 28591 turns each character up to U+00FF into a single byte of the content
			// stream.
			_sw = new StreamWriter(_content, Encoding.GetEncoding(28591));
		}

		internal void Write(TorveRexDocumentBase doc, int parentID, int resourcesID, int contentID, List<string> annots)
		{
			doc.BeginObj("Page");
			doc.BeginDict();
			doc.AddDictEntry("Type", "/Page");
			doc.AddDictEntry("Parent", doc.FmtReference(parentID));
			doc.AddDictEntry("MediaBox", string.Format("[0 0 {0} {1}]", doc.FmtDouble(_size.Width), doc.FmtDouble(_size.Height)));
			doc.AddDictEntry("Resources", doc.FmtReference(resourcesID));
			doc.AddDictEntry("Contents", doc.FmtReference(contentID));
			if (annots.Count > 0)
				doc.AddDictEntry("Annots", "[" + string.Join(" ", annots.ToArray()) + "]");
			doc.EndDict();
			doc.EndObj();
		}

		internal void WriteContent(TorveRexDocumentBase doc)
		{
			// Without this flush, text still buffered in the writer would be missing from ToArray.
			_sw.Flush();
			doc.WriteStreamObj("Page content", _content.ToArray());
		}
	}
}
