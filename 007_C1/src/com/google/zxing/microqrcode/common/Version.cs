using System;
using ErrorCorrectionLevel = ZXing.QrCode.Internal.ErrorCorrectionLevel;

namespace com.google.zxing.microqrcode.common
{
	/// <summary>
	/// Micro QR Code symbol versions M1-M4 with their error correction levels: size, data
	/// capacity in bits, data and error correction codewords, and the symbol number written in
	/// the format information.
	/// </summary>
	internal sealed class Version
	{
		public readonly int VersionNumber;
		public readonly ErrorCorrectionLevel ECLevel;
		public readonly int DataBits;
		public readonly int DataCodewords;
		public readonly int ECCodewords;
		public readonly int SymbolNumber;

		private Version(int version, ErrorCorrectionLevel level, int dataBits, int dataCodewords, int ecCodewords, int symbolNumber)
		{
			VersionNumber = version;
			ECLevel = level;
			DataBits = dataBits;
			DataCodewords = dataCodewords;
			ECCodewords = ecCodewords;
			SymbolNumber = symbolNumber;
		}

		private static readonly Version[] Versions = {
			new Version(1, null, 20, 3, 2, 0),
			new Version(2, ErrorCorrectionLevel.L, 40, 5, 5, 1),
			new Version(2, ErrorCorrectionLevel.M, 32, 4, 6, 2),
			new Version(3, ErrorCorrectionLevel.L, 84, 11, 6, 3),
			new Version(3, ErrorCorrectionLevel.M, 68, 9, 8, 4),
			new Version(4, ErrorCorrectionLevel.L, 128, 16, 8, 5),
			new Version(4, ErrorCorrectionLevel.M, 112, 14, 10, 6),
			new Version(4, ErrorCorrectionLevel.Q, 80, 10, 14, 7) };

		/// <summary>Modules on a side: 11, 13, 15 or 17.</summary>
		public int Dimension
		{
			get { return 2 * VersionNumber + 9; }
		}

		/// <summary>M1 and M3 end their data with a four-bit codeword.</summary>
		public bool HasHalfCodeword
		{
			get { return DataBits % 8 != 0; }
		}

		/// <summary>
		/// M1 has error detection only and takes any level; the other versions take the levels
		/// listed. Returns null for a combination that does not exist.
		/// </summary>
		public static Version For(int version, ErrorCorrectionLevel level)
		{
			foreach (Version v in Versions)
			{
				if (v.VersionNumber == version && (version == 1 || v.ECLevel == level))
				{
					return v;
				}
			}
			return null;
		}
	}
}
