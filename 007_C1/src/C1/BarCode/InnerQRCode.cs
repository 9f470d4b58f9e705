/*
 * Builds QR Code module grids from Value, with both models sharing the settings and the mapping of
 * error levels to ZXing.Net's. Model 2 checks the version, then either hands the value, character
 * set, version and mask to ZXing.Net's encoder, or, for structured append, builds the bit stream
 * itself. That stream is a header, one byte-mode slice of m_Symbol, a terminator and pad bytes;
 * the Reed-Solomon blocks are interleaved and the lowest-penalty mask is kept. Model 1 checks its
 * version range and then refuses every value.
 */
using System;
using System.Collections.Generic;
using ZXing;
using ZXing.QrCode.Internal;

namespace C1.BarCode
{
	/// <summary>
	/// QR Code symbol; the model classes below make the module grid.
	/// </summary>
	internal abstract class InnerQRCode : InnerGridBarCode
	{
		public QRCodeErrorLevel ErrorLevel = QRCodeErrorLevel.Medium;
		/// <summary>-1 takes the smallest version that holds the data.</summary>
		public int Version = -1;
		public QRCodeMask Mask = QRCodeMask.Auto;
		public bool Connection;
		public int ConnectionNo;

		/// <summary>
		/// Low, Quality and High map to L, Q and H; every other value, Medium included, falls to M.
		/// </summary>
		protected static ErrorCorrectionLevel ToZXing(QRCodeErrorLevel level)
		{
			switch (level)
			{
				case QRCodeErrorLevel.Low: return ErrorCorrectionLevel.L;
				case QRCodeErrorLevel.Quality: return ErrorCorrectionLevel.Q;
				case QRCodeErrorLevel.High: return ErrorCorrectionLevel.H;
				default: return ErrorCorrectionLevel.M;
			}
		}
	}

	/// <summary>
	/// QR Code Model 2, encoded by ZXing.Net (mode selection, Reed-Solomon, placement, masking).
	/// </summary>
	internal class InnerQRCodeMode2 : InnerQRCode
	{
		protected override void OnConvertCode()
		{
			base.OnConvertCode();
			// -1 passes; 0 and anything outside 1-40 are refused before any encoding.
			if (Version != -1 && (Version < 1 || Version > 40))
			{
				throw new BarCodeException(BarCodeException.EnumErrorCode.QRCodeModel2Version);
			}
			if (Connection)
			{
				EncodeConnected();
				return;
			}
			Dictionary<EncodeHintType, object> hints = new Dictionary<EncodeHintType, object>();
			hints[EncodeHintType.CHARACTER_SET] = Encoding.WebName;
			// With Version -1 no hint is set, and the encoder picks the smallest version that
			// holds the data.
			if (Version > 0)
			{
				hints[EncodeHintType.QR_VERSION] = Version;
			}
			if (Mask != QRCodeMask.Auto)
			{
				hints[EncodeHintType.QR_MASK_PATTERN] = (int)Mask;
			}
			ZXing.QrCode.Internal.QRCode code;
			try
			{
				code = Encoder.encode(Value, ToZXing(ErrorLevel), hints);
			}
			catch (WriterException)
			{
				throw new BarCodeException(BarCodeException.EnumErrorCode.TooBigValue);
			}
			SetModules(code.Matrix);
		}

		/// <summary>
		/// Structured append: the value, as bytes, is cut into the parts that fit the version,
		/// and this symbol carries part ConnectionNo, led by the structured append header (part,
		/// count, parity of all bytes) and written in byte mode.
		/// </summary>
		private void EncodeConnected()
		{
			if (ConnectionNo < 0 || ConnectionNo > 15)
				throw new BarCodeException(BarCodeException.EnumErrorCode.QRCodeConnectionNo);
			// Without a fixed version, structured append uses version 1, so each part must fit
			// that size.
			ZXing.QrCode.Internal.Version version = ZXing.QrCode.Internal.Version.getVersionForNumber(Version > 0 ? Version : 1);
			ErrorCorrectionLevel level = ToZXing(ErrorLevel);
			ZXing.QrCode.Internal.Version.ECBlocks blocks = version.getECBlocksForLevel(level);
			int dataBytes = version.TotalCodewords - blocks.TotalECCodewords;
			int countBits = Mode.BYTE.getCharacterCountBits(version);
			// 20 bits of structured append header (mode, index, count, parity), 4 for the byte
			// mode indicator, then the count field; for version 1 at M, (16 * 8 - 20 - 4 - 8) / 8
			// = 12 bytes per symbol.
			int perSymbol = (dataBytes * 8 - 20 - 4 - countBits) / 8;
			byte[] data = m_Symbol;
			// Ceiling division: 30 bytes at 12 per symbol give 3 parts; an empty value gives 0
			// parts, so every ConnectionNo is refused below.
			int parts = (data.Length + perSymbol - 1) / perSymbol;
			// The header stores parts - 1 in four bits, so at most 16 symbols.
			if (parts > 16)
				throw new BarCodeException(BarCodeException.EnumErrorCode.OverConnection);
			if (ConnectionNo >= parts)
				throw new BarCodeException(BarCodeException.EnumErrorCode.NoMoreConnection);
			// The parity is the XOR of every byte of the whole value, the same in each part.
			int parity = 0;
			foreach (byte b in data)
				parity ^= b;
			int start = ConnectionNo * perSymbol;
			// The last part takes the remainder: of 30 bytes, part 2 starts at 24 and holds 6.
			int length = Math.Min(perSymbol, data.Length - start);

			ZXing.Common.BitArray bits = new ZXing.Common.BitArray();
			bits.appendBits(Mode.STRUCTURED_APPEND.Bits, 4);
			bits.appendBits(ConnectionNo, 4);
			bits.appendBits(parts - 1, 4);
			bits.appendBits(parity, 8);
			bits.appendBits(Mode.BYTE.Bits, 4);
			bits.appendBits(length, countBits);
			for (int i = 0; i < length; i++)
				bits.appendBits(data[start + i], 8);
			// The terminator is up to four zero bits, fewer when the data nearly fills the
			// capacity.
			bits.appendBits(0, Math.Min(4, dataBytes * 8 - bits.Size));
			while (bits.Size % 8 != 0)
				bits.appendBit(false);
			// The pad bytes 0xEC and 0x11 alternate until the data capacity is full.
			for (int pad = 0; bits.Size < dataBytes * 8; pad ^= 1)
				bits.appendBits(pad == 0 ? 0xEC : 0x11, 8);

			// Data and error correction codewords of each block, interleaved.
			byte[] bytes = new byte[dataBytes];
			bits.toBytes(0, bytes, 0, dataBytes);
			List<int[]> dataBlocks = new List<int[]>();
			List<int[]> ecBlocks = new List<int[]>();
			int offset = 0;
			// Each block holds its data codewords followed by room that rs.encode fills with the
			// error correction codewords.
			ZXing.Common.ReedSolomon.ReedSolomonEncoder rs = new ZXing.Common.ReedSolomon.ReedSolomonEncoder(ZXing.Common.ReedSolomon.GenericGF.QR_CODE_FIELD_256);
			foreach (ZXing.QrCode.Internal.Version.ECB ecb in blocks.getECBlocks())
			{
				for (int k = 0; k < ecb.Count; k++)
				{
					int[] block = new int[ecb.DataCodewords + blocks.ECCodewordsPerBlock];
					for (int i = 0; i < ecb.DataCodewords; i++)
						block[i] = bytes[offset++];
					rs.encode(block, blocks.ECCodewordsPerBlock);
					int[] dataPart = new int[ecb.DataCodewords];
					int[] ecPart = new int[blocks.ECCodewordsPerBlock];
					Array.Copy(block, dataPart, dataPart.Length);
					Array.Copy(block, dataPart.Length, ecPart, 0, ecPart.Length);
					dataBlocks.Add(dataPart);
					ecBlocks.Add(ecPart);
				}
			}
			ZXing.Common.BitArray final = new ZXing.Common.BitArray();
			// All data blocks are interleaved first, then all EC blocks: the first codeword of
			// each block, then the second, skipping blocks that have run out.
			foreach (List<int[]> list in new[] { dataBlocks, ecBlocks })
			{
				int longest = 0;
				foreach (int[] block in list)
					longest = Math.Max(longest, block.Length);
				for (int i = 0; i < longest; i++)
					foreach (int[] block in list)
						if (i < block.Length)
							final.appendBits(block[i], 8);
			}

			int dimension = version.DimensionForVersion;
			ByteMatrix best = null;
			int bestPenalty = int.MaxValue;
			// Tries each of the eight masks, or only the fixed one, and keeps the lowest total of
			// the four penalty rules; on a tie the earlier mask stays.
			for (int mask = 0; mask < 8; mask++)
			{
				if (Mask != QRCodeMask.Auto && mask != (int)Mask)
					continue;
				ByteMatrix matrix = new ByteMatrix(dimension, dimension);
				MatrixUtil.buildMatrix(final, level, version, mask, matrix);
				int penalty = MaskUtil.applyMaskPenaltyRule1(matrix) + MaskUtil.applyMaskPenaltyRule2(matrix)
					+ MaskUtil.applyMaskPenaltyRule3(matrix) + MaskUtil.applyMaskPenaltyRule4(matrix);
				if (penalty < bestPenalty)
				{
					bestPenalty = penalty;
					best = matrix;
				}
			}
			SetModules(best);
		}
	}

	/// <summary>
	/// QR Code Model 1. Its symbol layout (extension patterns, its own capacity tables) is not
	/// written in this build, so encoding refuses.
	/// </summary>
	internal class InnerQRCodeMode1 : InnerQRCode
	{
		protected override void OnConvertCode()
		{
			base.OnConvertCode();
			// The version is checked first, so a bad version gets its own error code rather than
			// the refusal.
			if (Version != -1 && (Version < 1 || Version > 14))
			{
				throw new BarCodeException(BarCodeException.EnumErrorCode.QRCodeModel1Version);
			}
			throw new BarCodeException("QR Code Model 1 is not encoded in this build.");
		}
	}
}
