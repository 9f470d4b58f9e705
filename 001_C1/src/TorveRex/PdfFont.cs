using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Text;
using C1.Util;
using C1.Util.Win;

namespace C1.TorveRex
{
	/// <summary>
	/// A font of the document. Three kinds are written: a standard Type1 font (Helvetica, Times,
	/// Courier, Symbol) or a TrueType font referenced by name, both single-byte with WinAnsi
	/// encoding; or a double-byte (_dbcs) Type0 font with Identity-H encoding, whose codes are the
	/// glyph indices of the TrueType font and whose subset is embedded when _embedded.
	/// Widths and metrics are in thousandths of an em.
	/// </summary>
	internal class PdfFont
	{
		internal int _objID;
		internal bool _closed;
		internal bool _vertical;
		internal bool _embedded;
		internal bool _used;
		internal bool _dbcs;
		internal FontSubSet _fss;
		// metrics a GDI font reports (PdfFontEUDC reads them through GetOutlineTextMetrics)
		internal Win32.OUTLINETEXTMETRIC _tm;

		// base-14 font name, or null
		string _standard;
		int[] _widths;
		int _firstChar;
		Dictionary<char, int> _measured = new Dictionary<char, int>();
		// glyph index -> character, for the widths and the ToUnicode map of a Type0 font
		SortedDictionary<int, char> _glyphs = new SortedDictionary<int, char>();

		static Encoding s_winAnsi;

		internal PdfFont(string faceName, bool vertical, Font font)
		{
			FaceName = faceName;
			_vertical = vertical;
			Font = font;
		}

		#region properties
		public Font Font { get; set; }
		public string FaceName { get; set; }
		public int Ascent { get; private set; }
		public int Descent { get; private set; }
		public int Height { get { return Ascent + Descent; } }
		public int ExternalLeading { get; private set; }

		static Encoding WinAnsi
		{
			get
			{
				if (s_winAnsi == null)
				{
					try
					{
						s_winAnsi = Encoding.GetEncoding(1252);
					}
					catch
					{
						s_winAnsi = Encoding.GetEncoding(28591);
					}
				}
				return s_winAnsi;
			}
		}
		#endregion

		#region creation
		/// <summary>
		/// The font for a GDI+ font: embedded Type0 when embedding is asked and the font allows it,
		/// or the text needs more than the WinAnsi characters; else a standard or named TrueType font.
		/// </summary>
		internal static PdfFont Create(Font font, bool embed, string chars)
		{
			PdfFont f = new PdfFont(null, font.GdiVerticalFont, font);
			try
			{
				f._fss = FontSubSet.GetFontSubSet(font);
				if (f._fss.IsInvalid)
					f._fss = null;
			}
			catch
			{
				f._fss = null;
			}
			if (f._fss != null && (embed || !IsWinAnsi(chars)))
			{
				f._dbcs = true;
				f._embedded = f._fss.CanEmbed;
			}
			else
			{
				f._fss = null;
				f._standard = GetStandardName(font);
			}
			f.FaceName = f.GetBaseFontName();
			f.InitMetrics();
			return f;
		}

		/// <summary>
		/// Whether the font's encoding holds the characters: a Type0 font holds all.
		/// </summary>
		internal bool CanEncode(string chars)
		{
			return _fss != null || IsWinAnsi(chars);
		}

		static bool IsWinAnsi(string chars)
		{
			if (string.IsNullOrEmpty(chars))
				return true;
			return WinAnsi.GetString(WinAnsi.GetBytes(chars)) == chars;
		}

		/// <summary>
		/// The base-14 font that stands for the family: Helvetica for sans serif faces, Times for
		/// Times faces, Courier for fixed faces, Symbol; null for other faces.
		/// </summary>
		static string GetStandardName(Font font)
		{
			string name = font.Name.ToLowerInvariant();
			string style;
			if (name.Contains("symbol"))
				return "Symbol";
			if (name.Contains("courier"))
			{
				style = font.Bold ? (font.Italic ? "-BoldOblique" : "-Bold") : (font.Italic ? "-Oblique" : "");
				return "Courier" + style;
			}
			if (name.Contains("times"))
			{
				style = font.Bold ? (font.Italic ? "-BoldItalic" : "-Bold") : (font.Italic ? "-Italic" : "-Roman");
				return "Times" + style;
			}
			if (name.Contains("helvetica") || name == "arial" || name.Contains("sans serif") || name == "liberation sans")
			{
				style = font.Bold ? (font.Italic ? "-BoldOblique" : "-Bold") : (font.Italic ? "-Oblique" : "");
				return "Helvetica" + style;
			}
			return null;
		}

		void InitMetrics()
		{
			if (_fss != null)
			{
				Ascent = _fss.Ascent;
				Descent = _fss.Descent;
				ExternalLeading = _fss.ExternalLeading;
				return;
			}
			FontFamily ff = Font.FontFamily;
			FontStyle style = Font.Style;
			float em = ff.GetEmHeight(style);
			Ascent = (int)Math.Round(ff.GetCellAscent(style) * 1000f / em);
			Descent = (int)Math.Round(ff.GetCellDescent(style) * 1000f / em);
			ExternalLeading = Math.Max(0, (int)Math.Round(ff.GetLineSpacing(style) * 1000f / em) - Ascent - Descent);
		}

		/// <summary>
		/// Handle of a GDI font for the font.
		/// </summary>
		internal static IntPtr CreateFontHandle(Font font)
		{
			return font.ToHfont();
		}

		/// <summary>
		/// A face name fit for a PDF name: spaces dropped, other characters outside printable
		/// ASCII written as #xx of their ANSI (double byte) code.
		/// </summary>
		internal static string EncodeDBCS(string name)
		{
			return TorveRexDocumentBase.EscapeName(CurrentEncoding.Encoding.GetBytes(name.Replace(" ", string.Empty)));
		}

		/// <summary>
		/// The /BaseFont name: "/Helvetica-Bold", "/Arial,Bold", or for an embedded subset a
		/// six-letter tag and '+' before the name.
		/// </summary>
		internal virtual string GetBaseFontName()
		{
			if (_standard != null)
				return "/" + _standard;
			string name = EncodeDBCS(_fss != null && !string.IsNullOrEmpty(_fss.FontFileName) ? _fss.FontFileName : Font.Name);
			if (_fss == null)
			{
				if (Font.Bold && Font.Italic) name += ",BoldItalic";
				else if (Font.Bold) name += ",Bold";
				else if (Font.Italic) name += ",Italic";
			}
			if (_embedded)
			{
				StringBuilder tag = new StringBuilder();
				uint h = (uint)((name + Font.Style).GetHashCode() ^ System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this));
				for (int i = 0; i < 6; i++, h /= 26)
					tag.Append((char)('A' + h % 26));
				name = tag + "+" + name;
			}
			return "/" + name;
		}
		#endregion

		#region widths and text
		/// <summary>
		/// Widths of the single-byte codes; the last one is the code 255.
		/// </summary>
		internal void SetCharWidths(int[] widths)
		{
			_widths = widths;
			_firstChar = 256 - widths.Length;
		}

		int GetCharWidth(char ch)
		{
			if (_fss != null)
			{
				GlyphMetrics gm = _fss.GetMetrics(ch, _vertical);
				if (!gm.IsEmpty)
					return gm.Width;
			}
			if (_widths != null)
			{
				byte[] b = WinAnsi.GetBytes(ch.ToString());
				if (b.Length == 1 && b[0] >= _firstChar)
					return _widths[b[0] - _firstChar];
			}
			int w;
			if (!_measured.TryGetValue(ch, out w))
			{
				using (Bitmap bmp = new Bitmap(1, 1))
				using (Graphics g = Graphics.FromImage(bmp))
				using (Font big = new Font(Font.FontFamily, 1000f, Font.Style, GraphicsUnit.Pixel))
				using (StringFormat sf = new StringFormat(StringFormat.GenericTypographic))
				{
					g.PageUnit = GraphicsUnit.Pixel;
					sf.FormatFlags |= StringFormatFlags.MeasureTrailingSpaces;
					w = (int)Math.Round(g.MeasureString(ch.ToString(), big, 100000, sf).Width);
				}
				_measured[ch] = w;
			}
			return w;
		}

		/// <summary>
		/// Width of the text in thousandths of an em.
		/// </summary>
		internal int MeasureWidth(string text)
		{
			int width = 0;
			foreach (char ch in text)
				width += GetCharWidth(ch);
			return width;
		}

		/// <summary>
		/// The text in the font's encoding: two-byte glyph indices for a Type0 font (the glyphs are
		/// kept for the subset), else WinAnsi bytes. Marks the font used.
		/// </summary>
		internal byte[] GetBytes(string text, bool embed, bool vertical)
		{
			_used = true;
			if (_fss == null)
				return WinAnsi.GetBytes(text);
			byte[] result = new byte[2 * text.Length];
			for (int i = 0; i < text.Length; i++)
			{
				GlyphMetrics gm = _fss.GetMetrics(text[i], vertical);
				int glyph = gm.IsEmpty ? 0 : gm.Index;
				if (glyph != 0 && !_glyphs.ContainsKey(glyph))
					_glyphs.Add(glyph, text[i]);
				result[2 * i] = (byte)(glyph >> 8);
				result[2 * i + 1] = (byte)glyph;
			}
			return result;
		}
		#endregion

		#region writing
		internal virtual void Write(TorveRexDocumentBase doc)
		{
			if (_dbcs && _fss != null)
			{
				WriteType0(doc);
				return;
			}
			_objID = doc.BeginObj("Font");
			doc.BeginDict();
			doc.AddDictEntry("Type", "/Font");
			doc.AddDictEntry("Subtype", _standard != null ? "/Type1" : "/TrueType");
			doc.AddDictEntry("BaseFont", FaceName);
			if (_standard != "Symbol")
				doc.AddDictEntry("Encoding", "/WinAnsiEncoding");
			if (_standard == null)
			{
				StringBuilder sb = new StringBuilder("[");
				for (int code = 32; code < 256; code++)
					sb.Append(GetCharWidth(WinAnsi.GetChars(new byte[] { (byte)code })[0])).Append(code % 16 == 15 ? "\r\n" : " ");
				doc.AddDictEntry("FirstChar", 32);
				doc.AddDictEntry("LastChar", 255);
				doc.AddDictEntry("Widths", sb.ToString().TrimEnd() + "]");
				doc.AddDictEntry("FontDescriptor", doc.FmtReference(_objID + 1));
			}
			doc.EndDict();
			doc.EndObj();
			if (_standard == null)
				WriteDescriptor(doc, 0);
		}

		void WriteDescriptor(TorveRexDocumentBase doc, int fontFileID)
		{
			doc.BeginObj("Font descriptor");
			doc.BeginDict();
			doc.AddDictEntry("Type", "/FontDescriptor");
			doc.AddDictEntry("FontName", FaceName);
			doc.AddDictEntry("Flags", (_fss != null && _fss.IsFontSpecific ? 4 : 32) | (Font.Italic ? 64 : 0));
			if (_fss != null)
				doc.AddDictEntry("FontBBox", string.Format("[{0} {1} {2} {3}]", _fss.LeftBBox, _fss.TopBBox, _fss.RightBBox, _fss.BottomBBox));
			else
				doc.AddDictEntry("FontBBox", string.Format("[-200 {0} 1200 {1}]", -Descent, Ascent));
			doc.AddDictEntry("ItalicAngle", _fss != null ? _fss.ItalicAngle : (Font.Italic ? -12 : 0));
			doc.AddDictEntry("Ascent", Ascent);
			doc.AddDictEntry("Descent", -Descent);
			doc.AddDictEntry("CapHeight", _fss != null && _fss.CapHeight > 0 ? _fss.CapHeight : Ascent);
			doc.AddDictEntry("StemV", Font.Bold ? 120 : 80);
			if (fontFileID > 0)
				doc.AddDictEntry("FontFile2", doc.FmtReference(fontFileID));
			doc.EndDict();
			doc.EndObj();
		}

		/// <summary>
		/// Type0 font, CIDFontType2 descendant, descriptor, ToUnicode map and (when embedded) the
		/// subset font file, as five consecutive objects.
		/// </summary>
		void WriteType0(TorveRexDocumentBase doc)
		{
			byte[] fontFile = _embedded ? BuildSubset() : null;
			_objID = doc.BeginObj("Font");
			doc.BeginDict();
			doc.AddDictEntry("Type", "/Font");
			doc.AddDictEntry("Subtype", "/Type0");
			doc.AddDictEntry("BaseFont", FaceName);
			doc.AddDictEntry("Encoding", _vertical ? "/Identity-V" : "/Identity-H");
			doc.AddDictEntry("DescendantFonts", string.Format("[{0}]", doc.FmtReference(_objID + 1)));
			doc.AddDictEntry("ToUnicode", doc.FmtReference(_objID + 3));
			doc.EndDict();
			doc.EndObj();

			doc.BeginObj("CID font");
			doc.BeginDict();
			doc.AddDictEntry("Type", "/Font");
			doc.AddDictEntry("Subtype", "/CIDFontType2");
			doc.AddDictEntry("BaseFont", FaceName);
			doc.AddDictEntry("CIDSystemInfo", "<< /Registry (Adobe) /Ordering (Identity) /Supplement 0 >>");
			doc.AddDictEntry("FontDescriptor", doc.FmtReference(_objID + 2));
			doc.AddDictEntry("DW", 1000);
			StringBuilder sb = new StringBuilder("[");
			foreach (KeyValuePair<int, char> g in _glyphs)
				sb.AppendFormat("{0} [{1}] ", g.Key, _fss.GetGlyphWidth(g.Key));
			doc.AddDictEntry("W", sb.ToString().TrimEnd() + "]");
			doc.AddDictEntry("CIDToGIDMap", "/Identity");
			doc.EndDict();
			doc.EndObj();

			WriteDescriptor(doc, fontFile != null ? _objID + 4 : 0);

			StringBuilder cmap = new StringBuilder();
			cmap.Append("/CIDInit /ProcSet findresource begin\n12 dict begin\nbegincmap\n");
			cmap.Append("/CIDSystemInfo << /Registry (Adobe) /Ordering (UCS) /Supplement 0 >> def\n");
			cmap.Append("/CMapName /Adobe-Identity-UCS def\n/CMapType 2 def\n");
			cmap.Append("1 begincodespacerange\n<0000> <FFFF>\nendcodespacerange\n");
			List<KeyValuePair<int, char>> pairs = new List<KeyValuePair<int, char>>(_glyphs);
			for (int i = 0; i < pairs.Count; i += 100)
			{
				int n = Math.Min(100, pairs.Count - i);
				cmap.AppendFormat("{0} beginbfchar\n", n);
				for (int j = i; j < i + n; j++)
					cmap.AppendFormat("<{0:X4}> <{1:X4}>\n", pairs[j].Key, (int)pairs[j].Value);
				cmap.Append("endbfchar\n");
			}
			cmap.Append("endcmap\nCMapName currentdict /CMap defineresource pop\nend\nend\n");
			doc.WriteStreamObj("ToUnicode", Encoding.ASCII.GetBytes(cmap.ToString()));

			if (fontFile != null)
				doc.WriteStreamObj("Font file", fontFile, "Length1", fontFile.Length.ToString());
		}
		#endregion

		#region subset
		byte[] ReadTable(string tag)
		{
			try
			{
				using (Stream s = _fss.GetFontTableStream(tag))
				{
					if (s == null || s.Length == 0)
						return null;
					byte[] data = new byte[s.Length];
					int read = 0, n;
					while (read < data.Length && (n = s.Read(data, read, data.Length - read)) > 0)
						read += n;
					return read == data.Length ? data : null;
				}
			}
			catch
			{
				return null;
			}
		}

		static int U16(byte[] b, int pos)
		{
			return (b[pos] << 8) | b[pos + 1];
		}

		static void Put32(byte[] b, int pos, uint v)
		{
			b[pos] = (byte)(v >> 24); b[pos + 1] = (byte)(v >> 16); b[pos + 2] = (byte)(v >> 8); b[pos + 3] = (byte)v;
		}

		static uint CheckSum(byte[] b, int pos, int length)
		{
			uint sum = 0;
			for (int i = 0; i < length; i += 4)
			{
				uint v = 0;
				for (int j = 0; j < 4; j++)
					v = (v << 8) | (uint)(pos + i + j < b.Length && i + j < length ? b[pos + i + j] : 0);
				sum += v;
			}
			return sum;
		}

		/// <summary>
		/// The TrueType font with only the used glyphs (and the components of composite ones)
		/// left in 'glyf'; glyph numbers do not change. Null when the tables can't be read.
		/// </summary>
		byte[] BuildSubset()
		{
			byte[] head = ReadTable("head"), maxp = ReadTable("maxp"), loca = ReadTable("loca"), glyf = ReadTable("glyf");
			if (head == null || maxp == null || loca == null || glyf == null)
				return null;
			bool shortLoca = U16(head, 50) == 0;
			int numGlyphs = U16(maxp, 4);
			int[] offsets = new int[numGlyphs + 1];
			for (int i = 0; i <= numGlyphs; i++)
				offsets[i] = shortLoca ? 2 * U16(loca, 2 * i) : (U16(loca, 4 * i) << 16) | U16(loca, 4 * i + 2);

			// glyphs to keep, with the components of composite glyphs
			HashSet<int> keep = new HashSet<int> { 0 };
			Stack<int> todo = new Stack<int>(_glyphs.Keys);
			while (todo.Count > 0)
			{
				int g = todo.Pop();
				if (g >= numGlyphs || !keep.Add(g) && g != 0)
					continue;
				int pos = offsets[g];
				if (offsets[g + 1] - pos < 10 || (short)U16(glyf, pos) >= 0)
					continue;
				pos += 10;
				int flags;
				do
				{
					flags = U16(glyf, pos);
					todo.Push(U16(glyf, pos + 2));
					pos += 4 + ((flags & 1) != 0 ? 4 : 2) + ((flags & 8) != 0 ? 2 : (flags & 0x40) != 0 ? 4 : (flags & 0x80) != 0 ? 8 : 0);
				}
				while ((flags & 0x20) != 0);
			}

			MemoryStream newGlyf = new MemoryStream();
			byte[] newLoca = new byte[4 * (numGlyphs + 1)];
			for (int g = 0; g < numGlyphs; g++)
			{
				Put32(newLoca, 4 * g, (uint)newGlyf.Length);
				if (keep.Contains(g))
				{
					newGlyf.Write(glyf, offsets[g], offsets[g + 1] - offsets[g]);
					while (newGlyf.Length % 4 != 0)
						newGlyf.WriteByte(0);
				}
			}
			Put32(newLoca, 4 * numGlyphs, (uint)newGlyf.Length);
			head = (byte[])head.Clone();
			head[50] = 0;
			head[51] = 1;
			Put32(head, 8, 0);

			SortedDictionary<string, byte[]> tables = new SortedDictionary<string, byte[]>(StringComparer.Ordinal);
			tables["head"] = head;
			tables["maxp"] = maxp;
			tables["loca"] = newLoca;
			tables["glyf"] = newGlyf.ToArray();
			foreach (string tag in new[] { "hhea", "hmtx", "cvt ", "fpgm", "prep", "OS/2", "post", "name", "cmap" })
			{
				byte[] t = ReadTable(tag);
				if (t != null)
					tables[tag] = t;
			}

			int count = tables.Count;
			int entrySelector = (int)Math.Floor(Math.Log(count, 2));
			int searchRange = 16 << entrySelector;
			int size = 12 + 16 * count;
			foreach (byte[] t in tables.Values)
				size += (t.Length + 3) & ~3;
			byte[] file = new byte[size];
			Put32(file, 0, 0x00010000);
			file[4] = (byte)(count >> 8); file[5] = (byte)count;
			file[6] = (byte)(searchRange >> 8); file[7] = (byte)searchRange;
			file[8] = (byte)(entrySelector >> 8); file[9] = (byte)entrySelector;
			int rangeShift = count * 16 - searchRange;
			file[10] = (byte)(rangeShift >> 8); file[11] = (byte)rangeShift;
			int dir = 12, offset = 12 + 16 * count, headOffset = 0;
			foreach (KeyValuePair<string, byte[]> t in tables)
			{
				for (int i = 0; i < 4; i++)
					file[dir + i] = (byte)t.Key[i];
				Put32(file, dir + 4, CheckSum(t.Value, 0, t.Value.Length));
				Put32(file, dir + 8, (uint)offset);
				Put32(file, dir + 12, (uint)t.Value.Length);
				Array.Copy(t.Value, 0, file, offset, t.Value.Length);
				if (t.Key == "head")
					headOffset = offset;
				dir += 16;
				offset += (t.Value.Length + 3) & ~3;
			}
			Put32(file, headOffset + 8, 0xB1B0AFBA - CheckSum(file, 0, file.Length));
			return file;
		}
		#endregion
	}
}
