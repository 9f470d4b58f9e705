/*
 * Turns a text into a Micro QR Code symbol matrix. The error-correction level and symbol version
 * come from the hints table. A version of -1 makes AutoDetectVersion try each version in turn
 * until the data fits. Empty input, a version of 0 and encoder failures surface as exceptions.
 */
using System;
using System.Collections;
using System.Linq;
using com.google.zxing.microqrcode.common;
using com.google.zxing.microqrcode.encoder;
using ByteMatrix = ZXing.QrCode.Internal.ByteMatrix;
using ErrorCorrectionLevel = ZXing.QrCode.Internal.ErrorCorrectionLevel;

namespace com.google.zxing.microqrcode
{
	/// <summary>
	/// This object renders a Micro QR Code as a BitMatrix 2D array of greyscale values.
	/// </summary>
	internal sealed class MicroQRCodeWriter 
	{
		/// <summary>
		/// Encodes.
		/// </summary>
		/// <param name="contents">Contents.</param>
		/// <returns></returns>
		public ByteMatrix encode(System.String contents)
		{
			return encode(contents, null);
		}

		/// <summary>
		/// Encode the specified contents and hints.
		/// </summary>
		/// <param name="contents">Contents.</param>
		/// <param name="hints">Hints.</param>
		public ByteMatrix encode(System.String contents, System.Collections.Hashtable hints)
		{
			if (string.IsNullOrEmpty(contents))
			{
				throw new ArgumentException("Found empty contents");
			}

			// Without hints the level stays L and the version stays -1, and both are passed
			// unchanged to Encoder.encode.
			ErrorCorrectionLevel errorCorrectionLevel = ErrorCorrectionLevel.L;
			int versionNumber = -1;
			if ((hints != null))
			{
				C1.BarCode.MicroQRCodeErrorLevel hintError = (C1.BarCode.MicroQRCodeErrorLevel)hints[EncodeHintType.ERROR_CORRECTION];
				// Only M and Q change the level; any other hint value leaves it at L.
				if (hintError == C1.BarCode.MicroQRCodeErrorLevel.M)
				{
					errorCorrectionLevel = ErrorCorrectionLevel.M;
				}
				if (hintError == C1.BarCode.MicroQRCodeErrorLevel.Q)
				{
					errorCorrectionLevel = ErrorCorrectionLevel.Q;
				}
				versionNumber = (int)((System.Int32)hints[EncodeHintType.MICROQRCODE_VERSION]);
				// A version of -1 asks for the smallest version that holds the contents.
				if (versionNumber == -1)
				{
					versionNumber = AutoDetectVersion(contents, errorCorrectionLevel, hints);
				}
				// Zero is what AutoDetectVersion returns when no version from 1 to 4 fits.
				if (0 == versionNumber)
				{
					throw new C1.BarCode.BarCodeException(C1.BarCode.BarCodeException.EnumErrorCode.ValueError);
				}
			}

			MicroQRCode qrCode = new MicroQRCode();
			try
			{
				Encoder.encode(contents, errorCorrectionLevel, hints, qrCode, versionNumber);
			}
			catch (WriterException)
			{
				// Encoder failures reach callers as a BarCodeException with ValueError, not as a
				// WriterException.
				throw new C1.BarCode.BarCodeException(C1.BarCode.BarCodeException.EnumErrorCode.ValueError);
			}

			return qrCode.Matrix;
		}

		private static System.Collections.Generic.IEnumerable<char> GetCharsInRange(string text, int min, int max)
		{
			return text.Where(e => e >= min && e <= max);
		}

		internal static int AutoDetectVersion(String contents, ErrorCorrectionLevel ecLevel, System.Collections.Hashtable hints)
		{
			MicroQRCode state = new MicroQRCode();

			// Versions 1 through 4 are tried in order, and the first one whose PrepareBitData call
			// does not throw is returned.
			for (int ver = 1; ver < 5; ver++)
			{
				try
				{
					Encoder.PrepareBitData(contents, ecLevel, state, ver, hints);
				}
				catch (Exception)
				{
					continue;
				}
				return ver;
			}
			return 0;
		}
	}
}
