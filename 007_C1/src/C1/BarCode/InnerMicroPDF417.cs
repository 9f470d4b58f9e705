using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text;
using ZXing.PDF417.Internal;

namespace C1.BarCode
{
	/// <summary>
	/// MicroPDF417 after ISO/IEC 24728: the codewords are PDF417's (compaction by ZXing.Net's
	/// PDF417 high-level encoder, Reed-Solomon error correction over GF(929), the bar/space
	/// patterns of the three clusters); each row is framed by row address patterns (RAPs) instead
	/// of start and stop patterns, and is two modules high. One of 34 symbol sizes is used.
	/// </summary>
	internal class InnerMicroPDF417 : InnerGridBarCode
	{
		public MicroPDF417SymbolCompactionMode CompactionMode;
		public int FileID;
		public int SegmentCount;
		public int SegmentIndex;
		public MicroPDF417SymbolVersion SymbolVersion;

		#region tables
		/// <summary>
		/// The 34 symbol sizes in the order of MicroPDF417SymbolVersion (from Version1X11): columns,
		/// rows, error correction codewords, the left, centre and right RAP of the first row (1-52;
		/// 0: no centre RAP) and the cluster of the first row (0, 3 or 6).
		/// </summary>
		internal static readonly int[][] Sizes = {
			new[] { 1, 11, 7, 1, 0, 9, 0 }, new[] { 1, 14, 7, 8, 0, 8, 3 }, new[] { 1, 17, 7, 36, 0, 36, 6 },
			new[] { 1, 20, 8, 19, 0, 19, 0 }, new[] { 1, 24, 8, 9, 0, 17, 6 }, new[] { 1, 28, 8, 25, 0, 33, 0 },
			new[] { 2, 8, 8, 1, 0, 1, 0 }, new[] { 2, 11, 9, 1, 0, 9, 0 }, new[] { 2, 14, 9, 8, 0, 8, 3 },
			new[] { 2, 17, 10, 36, 0, 36, 6 }, new[] { 2, 20, 11, 19, 0, 19, 0 }, new[] { 2, 23, 13, 9, 0, 17, 6 },
			new[] { 2, 26, 15, 27, 0, 35, 6 },
			new[] { 3, 6, 12, 1, 1, 1, 0 }, new[] { 3, 8, 14, 7, 7, 7, 0 }, new[] { 3, 10, 16, 15, 15, 15, 6 },
			new[] { 3, 12, 18, 25, 25, 25, 0 }, new[] { 3, 15, 21, 37, 37, 37, 0 }, new[] { 3, 20, 26, 1, 17, 33, 0 },
			new[] { 3, 26, 32, 1, 9, 17, 0 }, new[] { 3, 32, 38, 21, 29, 37, 6 }, new[] { 3, 38, 44, 15, 31, 47, 6 },
			new[] { 3, 44, 50, 1, 25, 49, 0 },
			new[] { 4, 4, 8, 47, 19, 43, 3 }, new[] { 4, 6, 12, 1, 1, 1, 0 }, new[] { 4, 8, 14, 7, 7, 7, 0 },
			new[] { 4, 10, 16, 15, 15, 15, 6 }, new[] { 4, 12, 18, 25, 25, 25, 0 }, new[] { 4, 15, 21, 37, 37, 37, 0 },
			new[] { 4, 20, 26, 1, 17, 33, 0 }, new[] { 4, 26, 32, 1, 9, 17, 0 }, new[] { 4, 32, 38, 21, 29, 37, 6 },
			new[] { 4, 38, 44, 15, 31, 47, 6 }, new[] { 4, 44, 50, 1, 25, 49, 0 } };

		/// <summary>
		/// Left and right RAPs 1-52: bar, space, bar, space, bar, space widths (10 modules). Each
		/// pattern moves one module between two neighbouring elements of the one before it.
		/// </summary>
		private static readonly string[] SideRaps = {
			"221311", "311311", "312211", "222211", "213211", "214111", "223111", "313111", "322111", "412111",
			"421111", "331111", "241111", "232111", "231211", "321211", "411211", "411121", "411112", "321112",
			"312112", "311212", "311221", "311131", "311122", "311113", "221113", "221122", "221131", "221221",
			"222121", "312121", "321121", "231121", "231112", "222112", "213112", "212212", "212221", "212131",
			"212122", "212113", "211213", "211123", "211132", "211141", "211231", "211222", "211312", "211321",
			"211411", "212311" };

		/// <summary>Centre RAPs 1-52, the same way; all begin with a one-module bar.</summary>
		private static readonly string[] CentreRaps = {
			"112231", "121231", "122131", "131131", "131221", "132121", "141121", "141211", "142111", "133111",
			"132211", "131311", "122311", "123211", "124111", "115111", "114211", "114121", "123121", "123112",
			"122212", "122221", "121321", "121411", "112411", "113311", "113221", "113212", "113122", "122122",
			"131122", "131113", "122113", "113113", "112213", "112222", "112312", "112321", "111421", "111331",
			"111322", "111232", "111223", "111133", "111124", "111214", "112114", "121114", "121123", "121132",
			"112132", "112141" };

		/// <summary>
		/// ZXing.Net's PDF417 encoder keeps the bar/space patterns of the three clusters (17-bit
		/// values, first module in the high bit) and its compaction in internal types; they are
		/// read once through reflection.
		/// </summary>
		private static readonly int[][] CodewordPatterns = (int[][])typeof(ZXing.PDF417.PDF417Writer).Assembly
			.GetType("ZXing.PDF417.Internal.PDF417", true)
			.GetField("CODEWORD_TABLE", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);

		private static readonly MethodInfo HighLevelEncoder = typeof(ZXing.PDF417.PDF417Writer).Assembly
			.GetType("ZXing.PDF417.Internal.PDF417HighLevelEncoder", true)
			.GetMethod("encodeHighLevel", BindingFlags.NonPublic | BindingFlags.Static, null,
				new[] { typeof(string), typeof(Compaction), typeof(Encoding), typeof(bool), typeof(bool) }, null);
		#endregion

		protected override void OnConvertCode()
		{
			base.OnConvertCode();
			List<int> data = Compact(Value);
			List<int> macro = MacroBlock();
			int version = ChooseVersion(data.Count + macro.Count, SymbolVersion);
			int[] size = Sizes[version];
			// Pad codewords (900) go between the data and the macro control block.
			while (data.Count + macro.Count < size[0] * size[1] - size[2])
				data.Add(900);
			data.AddRange(macro);
			m_Modules = BuildRows(data, size, true);
			m_RowHeight = 2;
		}

		/// <summary>
		/// Smallest size that holds count data codewords, in the order of the enum (fewest columns
		/// first) or with the fewest rows first; a fixed version must hold them itself.
		/// </summary>
		internal static int ChooseVersion(int count, MicroPDF417SymbolVersion version)
		{
			int best = -1;
			for (int v = 0; v < Sizes.Length; v++)
			{
				int[] s = Sizes[v];
				if (version >= MicroPDF417SymbolVersion.Version1X11 && v != version - MicroPDF417SymbolVersion.Version1X11)
					continue;
				if (s[0] * s[1] - s[2] < count)
					continue;
				if (best < 0 || (version == MicroPDF417SymbolVersion.RowPriorAuto && s[1] < Sizes[best][1]))
					best = v;
			}
			if (best < 0)
				throw new BarCodeException(BarCodeException.EnumErrorCode.TooBigValue);
			return best;
		}

		/// <summary>
		/// Data codewords by PDF417 compaction; MicroPDF417 has no symbol length descriptor and
		/// starts in byte compaction (ISO/IEC 24728), where ZXing.Net's compaction takes text
		/// compaction to come first. A value outside the chosen compaction mode is refused.
		/// </summary>
		private List<int> Compact(string value)
		{
			Compaction compaction = Compaction.AUTO;
			bool ascii = true;
			foreach (char ch in value)
			{
				if (ch > 127)
					ascii = false;
				if ((CompactionMode == MicroPDF417SymbolCompactionMode.NumericCompactionMode && (ch < '0' || ch > '9'))
					|| (CompactionMode == MicroPDF417SymbolCompactionMode.TextCompactionMode && (ch > 126 || (ch < 32 && ch != '\t' && ch != '\n' && ch != '\r'))))
					throw new BarCodeException(BarCodeException.EnumErrorCode.MicroPDF417CompactionMode);
			}
			switch (CompactionMode)
			{
				case MicroPDF417SymbolCompactionMode.TextCompactionMode:
					compaction = Compaction.TEXT;
					break;
				case MicroPDF417SymbolCompactionMode.NumericCompactionMode:
					compaction = Compaction.NUMERIC;
					break;
				case MicroPDF417SymbolCompactionMode.ByteCompactionMode:
					compaction = Compaction.BYTE;
					break;
			}
			string codewords;
			try
			{
				// ASCII text is the same in every encoding and needs no ECI codeword.
				codewords = (string)HighLevelEncoder.Invoke(null, new object[] { value, compaction, Encoding, ascii, false });
			}
			catch (TargetInvocationException)
			{
				throw new BarCodeException(BarCodeException.EnumErrorCode.BadValue);
			}
			List<int> data = new List<int>();
			foreach (char ch in codewords)
				data.Add(ch);
			// Text (or a byte shift from text) at the start, after any ECI, takes the text latch.
			int start = data[0] == 925 || data[0] == 927 ? 2 : data[0] == 926 ? 3 : 0;
			if (data[start] < 900 || data[start] == 913)
				data.Insert(start, 900);
			return data;
		}

		/// <summary>
		/// Macro (structured append) control block when SegmentCount is set: 928, the segment index
		/// in two numeric codewords, the file ID, the segment count field (923 1) and 922 on the
		/// last segment.
		/// </summary>
		private List<int> MacroBlock()
		{
			List<int> macro = new List<int>();
			if (SegmentCount <= 0)
				return macro;
			if (SegmentIndex >= SegmentCount)
				throw new BarCodeException(BarCodeException.EnumErrorCode.MicroPDF417SegmentIndexCount);
			macro.Add(928);
			macro.AddRange(Base900(100000 + SegmentIndex));
			macro.Add(FileID);
			macro.Add(923);
			macro.Add(1);
			macro.AddRange(Base900(100000 + SegmentCount));
			if (SegmentIndex == SegmentCount - 1)
				macro.Add(922);
			return macro;
		}

		/// <summary>Numeric compaction of a number whose leading 1 precedes the digits.</summary>
		private static List<int> Base900(long value)
		{
			List<int> codewords = new List<int>();
			for (; value > 0; value /= 900)
				codewords.Insert(0, (int)(value % 900));
			return codewords;
		}

		/// <summary>
		/// Reed-Solomon check codewords over GF(929) for the generator (x - 3)(x - 3^2)...(x - 3^k),
		/// as PDF417 computes them, appended to the data.
		/// </summary>
		internal static int[] AddErrorCorrection(List<int> data, int count)
		{
			// Coefficients a[0..k-1] of g(x) = x^k + a[k-1]x^(k-1) + ... + a[0].
			int[] a = new int[count + 1];
			a[0] = 1;
			int root = 1;
			for (int i = 1; i <= count; i++)
			{
				root = root * 3 % 929;
				for (int j = i; j >= 0; j--)
					a[j] = ((j > 0 ? a[j - 1] : 0) + 929 - a[j] * root % 929) % 929;
			}
			int[] ec = new int[count];
			foreach (int d in data)
			{
				int t = (d + ec[count - 1]) % 929;
				for (int j = count - 1; j > 0; j--)
					ec[j] = (ec[j - 1] + 929 - t * a[j] % 929) % 929;
				ec[0] = (929 - t * a[0] % 929) % 929;
			}
			int[] all = new int[data.Count + count];
			data.CopyTo(all);
			for (int j = 0; j < count; j++)
				all[data.Count + j] = (929 - ec[count - 1 - j]) % 929;
			return all;
		}

		/// <summary>
		/// Module rows of a symbol of the given size (columns, rows, EC count, first left, centre
		/// and right RAP, first cluster): left RAP (unless left out), the codewords with the centre
		/// RAP after the first of three or the second of four columns, right RAP and a one-module
		/// stop bar. RAPs advance by one and the cluster by one step (0, 3, 6) each row.
		/// </summary>
		internal static bool[,] BuildRows(List<int> data, int[] size, bool leftRap)
		{
			int columns = size[0];
			int rows = size[1];
			int[] codewords = AddErrorCorrection(data, size[2]);
			int width = (leftRap ? 10 : 0) + 17 * columns + (columns >= 3 ? 10 : 0) + 11;
			bool[,] modules = new bool[rows, width];
			for (int r = 0; r < rows; r++)
			{
				int x = 0;
				int cluster = (size[6] / 3 + r) % 3;
				if (leftRap)
					x = Rap(modules, r, x, SideRaps, size[3] + r);
				for (int c = 0; c < columns; c++)
				{
					if (c == (columns == 3 ? 1 : 2) && columns >= 3)
						x = Rap(modules, r, x, CentreRaps, size[4] + r);
					int pattern = CodewordPatterns[cluster][codewords[r * columns + c]];
					for (int m = 16; m >= 0; m--)
						modules[r, x++] = (pattern >> m & 1) != 0;
				}
				x = Rap(modules, r, x, SideRaps, size[5] + r);
				modules[r, x] = true;
			}
			return modules;
		}

		private static int Rap(bool[,] modules, int row, int x, string[] raps, int number)
		{
			string widths = raps[(number - 1) % 52];
			for (int e = 0; e < widths.Length; e++)
				for (int k = 0; k < widths[e] - '0'; k++)
					modules[row, x++] = e % 2 == 0;
			return x;
		}
	}
}
