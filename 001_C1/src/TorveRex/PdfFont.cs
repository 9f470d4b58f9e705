using System;
using System.Collections.Generic;
using System.Drawing;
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

		internal void InitMetrics()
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
		/// <summary>
		/// The tables copied into the subset font file, besides 'head', 'maxp', 'loca' and 'glyf'.
		/// </summary>
		static readonly string[] s_subsetTables = { "hhea", "hmtx", "cvt ", "fpgm", "prep", "OS/2", "post", "name", "cmap" };

		/// <summary>
		/// The TrueType font with only the used glyphs (and the components of composite ones)
		/// left in 'glyf'; glyph numbers do not change. Null when the tables can't be read.
		/// </summary>
		byte[] BuildSubset()
		{
			return FontBuilder.GetFontData(_fss, _glyphs.Keys, s_subsetTables);
		}
		#endregion
	}
}
