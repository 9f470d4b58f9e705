using System;
using System.Collections.Generic;
using System.IO;

namespace C1.Util
{
	/// <summary>
	/// Builds TrueType font files from the tables of an installed font (read through
	/// <see cref="FontSubSet"/>). A subset keeps the glyph numbering of the font: glyphs that are
	/// not needed are left empty in 'glyf', so 'cmap', 'hmtx' and the other tables are copied
	/// unchanged.
	/// </summary>
	internal class FontBuilder
	{
		#region Fields
		/// <summary>
		/// The whole BMP (U+0000..U+FFFF): asking for it builds the full font.
		/// </summary>
		public static readonly CodeRanges FullCodeRange = CreateFullCodeRange();

		/// <summary>
		/// The tables copied into a built font, besides 'head', 'maxp', 'loca' and 'glyf'.
		/// </summary>
		private static readonly string[] s_copiedTables = new string[]
		{
			"OS/2", "cmap", "cvt ", "fpgm", "gasp", "hdmx", "hhea", "hmtx", "kern",
			"name", "post", "prep", "vhea", "vmtx",
		};
		#endregion

		#region Public
		/// <summary>
		/// Returns a TrueType font file built from the font of <paramref name="fss"/>. When
		/// <paramref name="subset"/> is true, the font allows subsetting and
		/// <paramref name="codeRanges"/> is not the full range, only the glyphs of the characters in
		/// <paramref name="codeRanges"/> (with the components of composite glyphs and glyph 0) keep
		/// their outlines. Returns null when the font tables cannot be read.
		/// </summary>
		public byte[] GetFontData(FontSubSet fss, CodeRanges codeRanges, bool subset)
		{
			if (fss == null)
				return null;
			bool full = !subset || codeRanges == null || codeRanges == FullCodeRange || !fss.CanSubset;
			return GetFontData(fss, full ? null : GlyphsOf(fss, codeRanges), s_copiedTables);
		}

		/// <summary>
		/// Returns a TrueType font file built from the font of <paramref name="fss"/>, with the
		/// tables <paramref name="copiedTables"/> copied. When <paramref name="glyphs"/> is not
		/// null, only these glyphs (with glyph 0 and the components of composite glyphs) keep their
		/// outlines. Returns null when the font tables cannot be read.
		/// </summary>
		internal static byte[] GetFontData(FontSubSet fss, IEnumerable<int> glyphs, string[] copiedTables)
		{
			byte[] head = ReadTable(fss, "head"), maxp = ReadTable(fss, "maxp");
			byte[] loca = ReadTable(fss, "loca"), glyf = ReadTable(fss, "glyf");
			if (head == null || head.Length < 54 || maxp == null || maxp.Length < 6 || loca == null || glyf == null)
				return null;

			bool shortLoca = U16(head, 50) == 0;
			int numGlyphs = U16(maxp, 4);
			if (loca.Length < (shortLoca ? 2 : 4) * (numGlyphs + 1))
				return null;
			int[] offsets = new int[numGlyphs + 1];
			for (int i = 0; i <= numGlyphs; i++)
			{
				offsets[i] = shortLoca ? 2 * U16(loca, 2 * i) : (int)U32(loca, 4 * i);
				if (offsets[i] > glyf.Length)
					offsets[i] = glyf.Length;
			}

			HashSet<int> keep = glyphs == null ? null : GetUsedGlyphs(glyphs, glyf, offsets, numGlyphs);

			// the new 'glyf' and its long 'loca'
			MemoryStream newGlyf = new MemoryStream();
			byte[] newLoca = new byte[4 * (numGlyphs + 1)];
			for (int g = 0; g < numGlyphs; g++)
			{
				Put32(newLoca, 4 * g, (uint)newGlyf.Length);
				int length = offsets[g + 1] - offsets[g];
				if (length > 0 && (keep == null || keep.Contains(g)))
				{
					newGlyf.Write(glyf, offsets[g], length);
					while (newGlyf.Length % 4 != 0)
						newGlyf.WriteByte(0);
				}
			}
			Put32(newLoca, 4 * numGlyphs, (uint)newGlyf.Length);

			head = (byte[])head.Clone();
			head[50] = 0;
			head[51] = 1;       // indexToLocFormat: long offsets
			Put32(head, 8, 0);  // checkSumAdjustment, set when the file is done

			SortedDictionary<string, byte[]> tables = new SortedDictionary<string, byte[]>(StringComparer.Ordinal);
			tables["head"] = head;
			tables["maxp"] = maxp;
			tables["loca"] = newLoca;
			tables["glyf"] = newGlyf.ToArray();
			foreach (string tag in copiedTables)
			{
				byte[] t = ReadTable(fss, tag);
				if (t != null)
					tables[tag] = t;
			}
			return WriteFontFile(tables);
		}
		#endregion

		#region Private
		private static CodeRanges CreateFullCodeRange()
		{
			CodeRanges result = new CodeRanges();
			result.AddNoCheck(new CodeRange((char)0, (char)0xFFFF));
			return result;
		}

		/// <summary>
		/// The glyphs of the characters of <paramref name="codeRanges"/>.
		/// </summary>
		private static IEnumerable<int> GlyphsOf(FontSubSet fss, CodeRanges codeRanges)
		{
			foreach (CodeRange cr in codeRanges)
			{
				for (int c = cr._first; c <= cr._last; c++)
				{
					GlyphMetrics gm = fss.GetMetrics((char)c, false);
					if (gm.Index != 0)
						yield return gm.Index;
				}
			}
		}

		/// <summary>
		/// Glyph 0 (.notdef), <paramref name="glyphs"/>, and the components of the composite ones
		/// among them.
		/// </summary>
		private static HashSet<int> GetUsedGlyphs(IEnumerable<int> glyphs, byte[] glyf, int[] offsets, int numGlyphs)
		{
			HashSet<int> keep = new HashSet<int>();
			Stack<int> todo = new Stack<int>(glyphs);
			todo.Push(0);
			while (todo.Count > 0)
			{
				int g = todo.Pop();
				if (g < 0 || g >= numGlyphs || !keep.Add(g))
					continue;
				int pos = offsets[g];
				if (offsets[g + 1] - pos < 10 || (short)U16(glyf, pos) >= 0)
					continue;
				// composite glyph: push its components
				pos += 10;
				int flags;
				do
				{
					if (pos + 4 > glyf.Length)
						break;
					flags = U16(glyf, pos);
					todo.Push(U16(glyf, pos + 2));
					pos += 4 + ((flags & 0x01) != 0 ? 4 : 2)
						+ ((flags & 0x08) != 0 ? 2 : (flags & 0x40) != 0 ? 4 : (flags & 0x80) != 0 ? 8 : 0);
				}
				while ((flags & 0x20) != 0);
			}
			return keep;
		}

		private static byte[] WriteFontFile(SortedDictionary<string, byte[]> tables)
		{
			int count = tables.Count;
			int entrySelector = 0;
			while ((2 << entrySelector) <= count)
				entrySelector++;
			int searchRange = 16 << entrySelector;
			int rangeShift = count * 16 - searchRange;
			int size = 12 + 16 * count;
			foreach (byte[] t in tables.Values)
				size += (t.Length + 3) & ~3;

			byte[] file = new byte[size];
			Put32(file, 0, 0x00010000);
			Put16(file, 4, count);
			Put16(file, 6, searchRange);
			Put16(file, 8, entrySelector);
			Put16(file, 10, rangeShift);
			int dir = 12, offset = 12 + 16 * count, headOffset = -1;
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
			if (headOffset >= 0)
				Put32(file, headOffset + 8, unchecked(0xB1B0AFBA - CheckSum(file, 0, file.Length)));
			return file;
		}

		private static byte[] ReadTable(FontSubSet fss, string tag)
		{
			try
			{
				using (Stream s = fss.GetFontTableStream(tag))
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
			catch (Exception)
			{
				return null;
			}
		}

		private static int U16(byte[] b, int pos)
		{
			return (b[pos] << 8) | b[pos + 1];
		}

		private static uint U32(byte[] b, int pos)
		{
			return ((uint)b[pos] << 24) | ((uint)b[pos + 1] << 16) | ((uint)b[pos + 2] << 8) | b[pos + 3];
		}

		private static void Put16(byte[] b, int pos, int v)
		{
			b[pos] = (byte)(v >> 8);
			b[pos + 1] = (byte)v;
		}

		private static void Put32(byte[] b, int pos, uint v)
		{
			b[pos] = (byte)(v >> 24);
			b[pos + 1] = (byte)(v >> 16);
			b[pos + 2] = (byte)(v >> 8);
			b[pos + 3] = (byte)v;
		}

		private static uint CheckSum(byte[] b, int pos, int length)
		{
			uint sum = 0;
			for (int i = 0; i < length; i += 4)
			{
				uint v = 0;
				for (int j = 0; j < 4; j++)
					v = (v << 8) | (uint)(i + j < length && pos + i + j < b.Length ? b[pos + i + j] : 0);
				unchecked { sum += v; }
			}
			return sum;
		}
		#endregion
	}
}
