using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Text;
using C1.Zip;

namespace C1.TorveRex
{
	/// <summary>
	/// The PDF writer: objects, dictionaries and streams, number/colour/reference formatting, and
	/// the document-wide resources (fonts, images, graphics states, fields, annotations, pages,
	/// bookmarks, security, document info). Everything written goes through _sw: during drawing
	/// it is the content stream of the current page, during Save it is the file.
	/// </summary>
	internal class TorveRexDocumentBase
	{
		internal StreamWriter _sw;
		internal PdfObjectCollection _objects;
		internal List<PdfFont> _fonts;
		internal int _currentFont;
		// the font (with its size) that SetOneFont last made current
		internal Font _textFont;
		internal PdfImageCollection _images;
		internal PdfGraphicsStateCollection _gss;
		internal PdfAcrofieldCollection _acrofields;
		internal List<PdfAnnot> _annots;
		internal PdfAnnotationCollection _links;
		internal PdfTargetCollection _targets;

		List<PdfPage> _pages;
		PdfBookmarkCollection _bookmarks;
		PdfSecurity _security;
		PdfDocumentInfo _documentInfo;
		PdfViewerPreferences _viewerPreferences;
		string _pdfVersion;
		// object whose strings and streams are being written; its number keys the encryption
		int _currentObjID;
		// the encryption dictionary itself is written in clear
		bool _writingEncrypt;

		internal TorveRexDocumentBase()
		{
			Compression = CompressionEnum.Default;
			ImageQuality = ImageQualityEnum.Default;
			FontType = FontTypeEnum.TrueType;
			_objects = new PdfObjectCollection(this);
			_fonts = new List<PdfFont>();
			_currentFont = -1;
			_images = new PdfImageCollection(this);
			_gss = new PdfGraphicsStateCollection(this);
			_acrofields = new PdfAcrofieldCollection(this);
			_annots = new List<PdfAnnot>();
			_links = new PdfAnnotationCollection(this);
			_targets = new PdfTargetCollection(this);
			_pages = new List<PdfPage>();
			_bookmarks = new PdfBookmarkCollection(this);
			_security = new PdfSecurity();
			_documentInfo = new PdfDocumentInfo();
			_viewerPreferences = new PdfViewerPreferences(this);
			_pdfVersion = "1.4";
		}

		#region properties
		internal CompressionEnum Compression { get; set; }
		internal ImageQualityEnum ImageQuality { get; set; }
		internal bool SaveAllImagesAsJpeg { get; set; }
		internal FontTypeEnum FontType { get; set; }
		internal PdfConformanceLevel ConformanceLevel { get; set; }

		internal bool EmbedTrueTypeFonts
		{
			get { return FontType == FontTypeEnum.Embedded; }
		}
		internal bool IsCompressed
		{
			get { return Compression != CompressionEnum.None; }
		}
		internal virtual RectangleF PageRectangle
		{
			get { return RectangleF.Empty; }
		}
		internal List<PdfPage> Pages
		{
			get { return _pages; }
		}
		internal PdfBookmarkCollection Bookmarks
		{
			get { return _bookmarks; }
		}
		internal PdfSecurity Security
		{
			get { return _security; }
		}
		internal PdfDocumentInfo DocumentInfo
		{
			get { return _documentInfo; }
		}
		internal PdfViewerPreferences ViewerPreferences
		{
			get { return _viewerPreferences; }
		}
		internal PdfFont PdfFont
		{
			get { return _currentFont >= 0 && _currentFont < _fonts.Count ? _fonts[_currentFont] : null; }
		}
		#endregion

		#region object writing
		internal int BeginObj(string comment)
		{
			_sw.Flush();
			int id = ++_objects._lastID;
			_objects.Add(new PdfObject(id, _sw.BaseStream.Position));
			_currentObjID = id;
			Write("{0} 0 obj\r\n", id);
			return id;
		}

		internal void EndObj()
		{
			Write("endobj\r\n");
		}

		internal void BeginDict()
		{
			Write("<<\r\n");
		}

		internal void EndDict()
		{
			Write(">>\r\n");
		}

		internal void AddDictEntry(string key, object value)
		{
			AddDictEntry(key, value, false);
		}

		/// <summary>
		/// Writes "/key value". Strings are PDF tokens as given, or with encodeText a text string
		/// (encrypted with the current object's key). A null or empty value writes nothing.
		/// </summary>
		internal void AddDictEntry(string key, object value, bool encodeText)
		{
			if (value == null)
				return;
			string s;
			if (value is string)
			{
				if (((string)value).Length == 0 && !encodeText)
					return;
				s = encodeText ? FmtText((string)value) : (string)value;
			}
			else if (value is bool)
				s = (bool)value ? "true" : "false";
			else if (value is double || value is float)
				s = FmtDouble(Convert.ToDouble(value));
			else
				s = Convert.ToString(value, CultureInfo.InvariantCulture);
			Write("/{0} {1}\r\n", key, s);
		}

		/// <summary>
		/// Writes fmt formatted with args (invariant culture); without args fmt is written as it is.
		/// </summary>
		internal void Write(string fmt, params object[] args)
		{
			if (args == null || args.Length == 0)
				_sw.Write(fmt);
			else
				_sw.Write(string.Format(CultureInfo.InvariantCulture, fmt, args));
		}

		/// <summary>
		/// Writes a stroke (RG) or fill (rg) colour, and the graphics state of its alpha; the
		/// optional width is written as line width.
		/// </summary>
		internal void Write(Color color, bool stroke, string width = null)
		{
			Write(GetColorText(color, !stroke));
			Write("\r\n");
			if (color.A < 255)
			{
				int index = _gss.IndexOf(GetGraphicsState(color));
				if (index >= 0)
					Write("/GS{0} gs\r\n", index);
			}
			if (width != null)
				Write("{0} w\r\n", width);
		}

		/// <summary>
		/// Writes the stream of object objId: its data encrypted when security is on.
		/// </summary>
		internal void WriteStream(int objId, byte[] data)
		{
			data = _security.Encrypt(objId, data);
			Write("stream\r\n");
			_sw.Flush();
			_sw.BaseStream.Write(data, 0, data.Length);
			Write("\r\nendstream\r\n");
		}

		/// <summary>
		/// Writes an object holding a stream dictionary (with the extra entries) and its data,
		/// compressed when the document is.
		/// </summary>
		internal int WriteStreamObj(string comment, byte[] data, params string[] entries)
		{
			int id = BeginObj(comment);
			if (IsCompressed)
				data = CompressData(data, Compression);
			BeginDict();
			if (IsCompressed)
				AddDictEntry("Filter", "/FlateDecode");
			AddDictEntry("Length", _security.GetStreamLength(data));
			for (int i = 0; i + 1 < entries.Length; i += 2)
				AddDictEntry(entries[i], entries[i + 1]);
			EndDict();
			WriteStream(id, data);
			EndObj();
			return id;
		}
		#endregion

		#region formatting
		internal string FmtDouble(double value)
		{
			if (Math.Abs(value) < 0.00005)
				return "0";
			return value.ToString("0.####", CultureInfo.InvariantCulture);
		}

		internal string FmtReference(int objId)
		{
			return string.Format(CultureInfo.InvariantCulture, "{0} 0 R", objId);
		}

		internal string FmtColor(Color color)
		{
			return string.Format("{0} {1} {2}", FmtDouble(color.R / 255.0), FmtDouble(color.G / 255.0), FmtDouble(color.B / 255.0));
		}

		/// <summary>
		/// Colour operator: "r g b rg " for fill, "r g b RG " for stroke.
		/// </summary>
		internal string GetColorText(Color color, bool fill)
		{
			return string.Format("{0} {1} ", FmtColor(color), fill ? "rg" : "RG");
		}

		/// <summary>
		/// Text as bytes: UTF-16BE with its byte order mark when unicode, else the ANSI code page.
		/// </summary>
		internal byte[] TextToBytes(string text, bool unicode)
		{
			if (!unicode)
				return CurrentEncoding.Encoding.GetBytes(text);
			byte[] bytes = Encoding.BigEndianUnicode.GetBytes(text);
			byte[] result = new byte[bytes.Length + 2];
			result[0] = 0xFE;
			result[1] = 0xFF;
			Array.Copy(bytes, 0, result, 2, bytes.Length);
			return result;
		}

		/// <summary>
		/// A text string as a hex string: ASCII text as it is, other text in UTF-16BE; encrypted
		/// with the current object's key when security is on.
		/// </summary>
		internal string FmtText(string text)
		{
			bool ascii = true;
			foreach (char ch in text)
				if (ch > 126 || ch < 32)
				{
					ascii = false;
					break;
				}
			byte[] bytes = ascii ? Encoding.ASCII.GetBytes(text) : TextToBytes(text, true);
			if (!_writingEncrypt)
				bytes = _security.Encrypt(_currentObjID, bytes);
			return FmtHex(bytes);
		}

		internal static string FmtHex(byte[] bytes)
		{
			StringBuilder sb = new StringBuilder(2 * bytes.Length + 2);
			sb.Append('<');
			foreach (byte b in bytes)
				sb.Append(b.ToString("X2"));
			sb.Append('>');
			return sb.ToString();
		}

		/// <summary>
		/// A PDF name token: characters outside the printable ASCII set and delimiters as #xx.
		/// </summary>
		internal static string FmtName(string name)
		{
			return "/" + EscapeName(Encoding.UTF8.GetBytes(name));
		}

		/// <summary>
		/// The bytes of a name, those outside the printable ASCII set and delimiters as #xx.
		/// </summary>
		internal static string EscapeName(byte[] bytes)
		{
			StringBuilder sb = new StringBuilder();
			foreach (byte b in bytes)
			{
				if (b <= 32 || b >= 127 || "#/%()<>[]{}".IndexOf((char)b) >= 0)
					sb.AppendFormat("#{0:X2}", b);
				else
					sb.Append((char)b);
			}
			return sb.ToString();
		}
		#endregion

		#region resources
		/// <summary>
		/// Adds an image unless an equal one is there; returns its index (the resource /I&lt;index&gt;).
		/// </summary>
		internal int AddImage(PdfImage image)
		{
			int index = _images.IndexOf(image);
			if (index < 0)
			{
				_images.Add(image);
				index = _images.Count - 1;
			}
			return index;
		}

		/// <summary>
		/// Makes the font current: an open font of the same face and style is reused, else a new
		/// one is added. chars are the characters it will show.
		/// </summary>
		internal void SetOneFont(Font font, string chars)
		{
			_textFont = font;
			PdfFont created = null;
			for (int pass = 0; pass < 2; pass++)
			{
				for (int i = 0; i < _fonts.Count; i++)
				{
					PdfFont f = _fonts[i];
					if (!f._closed && f.Font != null && f.Font.Name == font.Name && f.Font.Bold == font.Bold && f.Font.Italic == font.Italic
						&& f.GetType() == typeof(PdfFont) && (pass == 0 ? f.CanEncode(chars) : f._dbcs == created._dbcs))
					{
						_currentFont = i;
						return;
					}
				}
				// a font that can't hold the characters is taken when a new one would be no better
				if (pass == 0)
					created = PdfFont.Create(font, EmbedTrueTypeFonts, chars);
			}
			_fonts.Add(created);
			_currentFont = _fonts.Count - 1;
		}

		PdfGraphicsState GetGraphicsState(Color color)
		{
			PdfGraphicsState gs = new PdfGraphicsState();
			gs.ForeOpacity = gs.BackOpacity = 100f - color.A * 100f / 255f;
			return gs;
		}

		/// <summary>
		/// Registers the graphics state that gives a translucent colour its opacity.
		/// </summary>
		internal void SetGraphicsState(Color color)
		{
			if (color.A == 255)
				return;
			PdfGraphicsState gs = GetGraphicsState(color);
			if (!_gss.Contains(gs))
				_gss.Add(gs);
		}

		/// <summary>
		/// Size of the text in the current font at the size of _textFont, in points.
		/// </summary>
		internal SizeF MeasureText(string text)
		{
			PdfFont font = PdfFont;
			if (font == null || _textFont == null)
				return SizeF.Empty;
			float size = _textFont.SizeInPoints;
			return new SizeF(font.MeasureWidth(text) * size / 1000f, size);
		}

		/// <summary>
		/// Raises the version written in the header to at least version ("1.5").
		/// </summary>
		internal void SetMinPdfVersion(string version)
		{
			if (string.CompareOrdinal(version, _pdfVersion) > 0)
				_pdfVersion = version;
		}
		#endregion

		#region statics
		/// <summary>
		/// zlib (FlateDecode) data, or the data itself without compression.
		/// </summary>
		internal static byte[] CompressData(byte[] data, CompressionEnum compression)
		{
			if (compression == CompressionEnum.None)
				return data;
			using (MemoryStream ms = new MemoryStream())
			{
				using (C1ZStreamWriter zs = new C1ZStreamWriter(ms, (CompressionLevelEnum)compression))
					zs.Write(data, 0, data.Length);
				return ms.ToArray();
			}
		}

		internal static bool IsCJK(char ch)
		{
			return (ch >= 0x1100 && ch <= 0x11FF) || (ch >= 0x2E80 && ch <= 0x9FFF) || (ch >= 0xA960 && ch <= 0xA97F)
				|| (ch >= 0xAC00 && ch <= 0xD7FF) || (ch >= 0xF900 && ch <= 0xFAFF) || (ch >= 0xFE30 && ch <= 0xFE4F)
				|| (ch >= 0xFF00 && ch <= 0xFFEF);
		}

		/// <summary>
		/// True when the text holds CJK characters and nothing else but spaces, so it may stand upright.
		/// </summary>
		internal static bool IsVerticalCJK(string text)
		{
			bool cjk = false;
			foreach (char ch in text)
			{
				if (IsCJK(ch))
					cjk = true;
				else if (!char.IsWhiteSpace(ch))
					return false;
			}
			return cjk;
		}
		#endregion

		#region saving
		/// <summary>
		/// Writes the whole file into stream. Object order: fonts, images, graphics states, notes,
		/// fields and the AcroForm, then the page tree root, the shared resources and the pages
		/// (a push button's GotoPage action counts on these two objects between the AcroForm and
		/// the first page), page contents, links, outline, viewer preferences, info, encryption,
		/// catalog.
		/// </summary>
		internal void WriteDocument(Stream stream)
		{
			MemoryStream ms = new MemoryStream();
			StreamWriter oldSW = _sw;
			_sw = new StreamWriter(ms, Encoding.GetEncoding(28591));
			try
			{
				_objects.Clear();
				byte[] fileID = Guid.NewGuid().ToByteArray();
				_security.Prepare(fileID);
				// the version is patched in at the end; "1.x" keeps the offsets
				Write("%PDF-1.4\r\n%\u00e2\u00e3\u00cf\u00d3\r\n");

				_annots.ForEach(a => a._used = false);
				foreach (PdfAnnotation a in _annots)
					if (_pages.Contains(a._page))
						a._pageIndex = _pages.IndexOf(a._page);
				foreach (PdfAnnot a in _annots)
					a.Prepare(this);
				_links.Resolve();
				_targets.Resolve();
				_acrofields.Resolve();

				foreach (PdfFont font in _fonts)
					if (font._used)
						font.Write(this);
				foreach (PdfImage img in _images)
					img.Write(this);
				foreach (PdfGraphicsState gs in _gss)
					if (gs._used)
						gs.Write(this);
				foreach (PdfAnnot a in _annots)
					a.Write(this);

				WriteZapfDingbats();
				_acrofields.Write();

				int pagesID = BeginObj("Page tree");
				int firstPage = pagesID + 2;
				int firstContent = firstPage + _pages.Count;
				int firstLink = firstContent + _pages.Count;
				BeginDict();
				AddDictEntry("Type", "/Pages");
				StringBuilder kids = new StringBuilder();
				for (int i = 0; i < _pages.Count; i++)
				{
					_pages[i]._objID = firstPage + i;
					kids.Append(FmtReference(firstPage + i)).Append(' ');
				}
				AddDictEntry("Kids", "[" + kids.ToString().Trim() + "]");
				AddDictEntry("Count", _pages.Count);
				EndDict();
				EndObj();

				int resourcesID = WriteResources();

				// links are written after the contents, one object each, in page order
				int linkID = firstLink;
				for (int i = 0; i < _pages.Count; i++)
				{
					List<string> annots = new List<string>();
					foreach (PdfAnnotation link in _links)
						if (link._page == _pages[i])
							annots.Add(FmtReference(linkID++));
					PdfPage prev = null;
					foreach (PdfAnnot a in _annots)
						if (a._page == _pages[i])
						{
							annots.Add(FmtReference(a._objID));
							annots.Add(FmtReference(a._objID + (prev == null ? 2 : 1)));
							prev = a._page;
						}
					foreach (PdfAcrofield af in _acrofields)
						if (af._page == _pages[i])
							annots.Add(FmtReference(af._objID));
					_pages[i].Write(this, pagesID, resourcesID, firstContent + i, annots);
				}
				foreach (PdfPage page in _pages)
					page.WriteContent(this);
				foreach (PdfPage page in _pages)
					foreach (PdfAnnotation link in _links)
						if (link._page == page)
							((PdfLink)link).Write(this);

				_bookmarks.Write();
				_viewerPreferences.WriteDictionary();
				int infoID = _documentInfo.Write(this);
				int metadataID = ConformanceLevel != PdfConformanceLevel.None ? _documentInfo.WriteMetadata(this) : 0;
				int encryptID = 0;
				if (_security.IsEncrypted)
				{
					_writingEncrypt = true;
					encryptID = _security.Write(this);
					_writingEncrypt = false;
				}

				int rootID = BeginObj("Catalog");
				BeginDict();
				AddDictEntry("Type", "/Catalog");
				AddDictEntry("Pages", FmtReference(pagesID));
				if (_bookmarks._valid.Count > 0)
					AddDictEntry("Outlines", FmtReference(_bookmarks._objID));
				if (_acrofields.Count > 0)
					AddDictEntry("AcroForm", FmtReference(_acrofields._objID));
				WriteDests();
				_viewerPreferences.WriteRootEntries();
				if (metadataID > 0)
					AddDictEntry("Metadata", FmtReference(metadataID));
				EndDict();
				EndObj();

				_sw.Flush();
				long xref = ms.Position;
				int size = _objects._lastID + 1;
				PdfObject[] offsets = new PdfObject[size];
				foreach (PdfObject obj in _objects)
					offsets[obj._objID] = obj;
				Write("xref\r\n0 {0}\r\n0000000000 65535 f\r\n", size);
				for (int i = 1; i < size; i++)
					Write("{0:D10} 00000 n\r\n", offsets[i] == null ? 0 : offsets[i]._offset);
				Write("trailer\r\n");
				BeginDict();
				AddDictEntry("Size", size);
				AddDictEntry("Root", FmtReference(rootID));
				AddDictEntry("Info", FmtReference(infoID));
				if (encryptID > 0)
					AddDictEntry("Encrypt", FmtReference(encryptID));
				AddDictEntry("ID", string.Format("[{0} {0}]", FmtHex(fileID)));
				EndDict();
				Write("startxref\r\n{0}\r\n%%EOF\r\n", xref);
				_sw.Flush();

				byte[] version = Encoding.ASCII.GetBytes(_pdfVersion);
				ms.Position = 5;
				ms.Write(version, 0, version.Length);
				ms.WriteTo(stream);
				stream.Flush();
			}
			finally
			{
				_sw = oldSW;
			}
		}

		/// <summary>
		/// The font of check marks, shared by check boxes and radio buttons.
		/// </summary>
		void WriteZapfDingbats()
		{
			foreach (PdfAcrofield af in _acrofields)
				if (af._field is PdfRadioCheckBase)
				{
					_acrofields._zadbObjID = BeginObj("ZapfDingbats font (acrofield)");
					BeginDict();
					AddDictEntry("Type", "/Font");
					AddDictEntry("Subtype", "/Type1");
					AddDictEntry("BaseFont", "/ZapfDingbats");
					AddDictEntry("Name", "/ZaDb");
					EndDict();
					EndObj();
					return;
				}
		}

		/// <summary>
		/// The resources dictionary shared by all pages: fonts, images, graphics states.
		/// </summary>
		int WriteResources()
		{
			int id = BeginObj("Resources");
			BeginDict();
			Write("/ProcSet [/PDF /Text /ImageB /ImageC /ImageI]\r\n");
			StringBuilder fonts = new StringBuilder();
			for (int i = 0; i < _fonts.Count; i++)
				if (_fonts[i]._used)
					fonts.AppendFormat("/F{0} {1} ", i, FmtReference(_fonts[i]._objID));
			if (fonts.Length > 0)
				Write("/Font << {0}>>\r\n", fonts);
			if (_images.Count > 0)
			{
				Write("/XObject <<");
				_images.Write();
				Write(" >>\r\n");
			}
			_gss.Write();
			EndDict();
			EndObj();
			return id;
		}

		/// <summary>
		/// Named destinations of the targets: /Dests &lt;&lt; /name [page /XYZ left top null] &gt;&gt;.
		/// </summary>
		void WriteDests()
		{
			StringBuilder sb = new StringBuilder();
			foreach (PdfTarget target in _targets)
				if (target._pageIndex >= 0)
					sb.AppendFormat("{0} [{1} /XYZ {2} {3} null] ", FmtName(target._name), FmtReference(target._page._objID),
						FmtDouble(target._rc.Left), FmtDouble(target._rc.Bottom));
			if (sb.Length > 0)
				AddDictEntry("Dests", "<< " + sb.ToString() + ">>");
		}
		#endregion
	}
}
