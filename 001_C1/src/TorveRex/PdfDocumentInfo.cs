/*
 * Holds the document's descriptive fields and writes them twice: as the /Info dictionary through
 * Write and as an XMP metadata stream through WriteMetadata, so both carry the same title, author,
 * subject, keywords, creator, producer and creation time. Each writer opens one object on the
 * document, fills it and returns that object's number for the caller to reference.
 */
using System;
using System.Security;
using System.Text;

namespace C1.TorveRex
{
	/// <summary>
	/// The document information dictionary (/Info), and for PDF/A its XMP metadata.
	/// </summary>
	internal class PdfDocumentInfo
	{
		internal PdfDocumentInfo()
		{
			// Local time, so both date formats below carry the machine's UTC offset.
			CreationDate = DateTime.Now;
		}

		public string Author { get; set; }
		public string Creator { get; set; }
		public string Producer { get; set; }
		public string Subject { get; set; }
		public string Title { get; set; }
		public string Keywords { get; set; }
		public DateTime CreationDate { get; set; }

		/// <summary>
		/// Date in the PDF form D:YYYYMMDDHHmmSS+HH'mm'.
		/// </summary>
		string PdfDate
		{
			// The zzz offset, such as +02:00, becomes +02'00 once the colon is replaced, and the
			// trailing quote makes it +02'00'.
			get { return "D:" + CreationDate.ToString("yyyyMMddHHmmsszzz").Replace(':', '\'') + "'"; }
		}

		internal int Write(TorveRexDocumentBase doc)
		{
			int id = doc.BeginObj("Document info");
			doc.BeginDict();
			doc.AddDictEntry("Title", Title, true);
			doc.AddDictEntry("Author", Author, true);
			doc.AddDictEntry("Subject", Subject, true);
			doc.AddDictEntry("Keywords", Keywords, true);
			doc.AddDictEntry("Creator", Creator, true);
			doc.AddDictEntry("Producer", Producer, true);
			doc.AddDictEntry("CreationDate", PdfDate, true);
			doc.EndDict();
			doc.EndObj();
			return id;
		}

		/// <summary>
		/// The XMP metadata stream that PDF/A-2b asks for, with the same values as /Info.
		/// </summary>
		internal int WriteMetadata(TorveRexDocumentBase doc)
		{
			string date = CreationDate.ToString("yyyy-MM-ddTHH:mm:sszzz");
			StringBuilder sb = new StringBuilder();
			sb.Append("<?xpacket begin=\"\uFEFF\" id=\"W5M0MpCehiHzreSzNTczkc9d\"?>\n");
			sb.Append("<x:xmpmeta xmlns:x=\"adobe:ns:meta/\"><rdf:RDF xmlns:rdf=\"http://www.w3.org/1999/02/22-rdf-syntax-ns#\">\n");
			// Declares conformance part 2, level B, matching the PDF/A-2b level this stream is
			// written for.
			sb.Append("<rdf:Description rdf:about=\"\" xmlns:pdfaid=\"http://www.aiim.org/pdfa/ns/id/\"><pdfaid:part>2</pdfaid:part><pdfaid:conformance>B</pdfaid:conformance></rdf:Description>\n");
			sb.Append("<rdf:Description rdf:about=\"\" xmlns:dc=\"http://purl.org/dc/elements/1.1/\">");
			// Empty fields are left out here. SecurityElement.Escape turns &, <, >, quotes and
			// apostrophes into entities so that the values keep the XML well formed.
			if (!string.IsNullOrEmpty(Title))
				sb.AppendFormat("<dc:title><rdf:Alt><rdf:li xml:lang=\"x-default\">{0}</rdf:li></rdf:Alt></dc:title>", SecurityElement.Escape(Title));
			if (!string.IsNullOrEmpty(Author))
				sb.AppendFormat("<dc:creator><rdf:Seq><rdf:li>{0}</rdf:li></rdf:Seq></dc:creator>", SecurityElement.Escape(Author));
			if (!string.IsNullOrEmpty(Subject))
				sb.AppendFormat("<dc:description><rdf:Alt><rdf:li xml:lang=\"x-default\">{0}</rdf:li></rdf:Alt></dc:description>", SecurityElement.Escape(Subject));
			sb.Append("</rdf:Description>\n");
			sb.AppendFormat("<rdf:Description rdf:about=\"\" xmlns:xmp=\"http://ns.adobe.com/xap/1.0/\" xmlns:pdf=\"http://ns.adobe.com/pdf/1.3/\"><xmp:CreateDate>{0}</xmp:CreateDate>", date);
			if (!string.IsNullOrEmpty(Creator))
				sb.AppendFormat("<xmp:CreatorTool>{0}</xmp:CreatorTool>", SecurityElement.Escape(Creator));
			if (!string.IsNullOrEmpty(Producer))
				sb.AppendFormat("<pdf:Producer>{0}</pdf:Producer>", SecurityElement.Escape(Producer));
			if (!string.IsNullOrEmpty(Keywords))
				sb.AppendFormat("<pdf:Keywords>{0}</pdf:Keywords>", SecurityElement.Escape(Keywords));
			sb.Append("</rdf:Description>\n</rdf:RDF></x:xmpmeta>\n<?xpacket end=\"w\"?>");
			// The stream is measured in these UTF-8 bytes and not in string characters, since a
			// non-ASCII character takes several bytes.
			byte[] data = Encoding.UTF8.GetBytes(sb.ToString());
			int id = doc.BeginObj("Metadata");
			doc.BeginDict();
			doc.AddDictEntry("Type", "/Metadata");
			doc.AddDictEntry("Subtype", "/XML");
			// The length comes from the security handler. With AES it counts the 16-byte IV and
			// the padding, so 100 bytes become 16 + 7 * 16 = 128; otherwise it is the plain byte
			// count.
			doc.AddDictEntry("Length", doc.Security.GetStreamLength(data));
			doc.EndDict();
			doc.WriteStream(id, data);
			doc.EndObj();
			return id;
		}
	}
}
