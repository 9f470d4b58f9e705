using ZXing.Common;
using ByteMatrix = ZXing.QrCode.Internal.ByteMatrix;
using Version = com.google.zxing.microqrcode.common.Version;

namespace com.google.zxing.microqrcode.encoder
{
	/// <summary>
	/// Encoder state of one Micro QR Code: the chosen version, the data bit stream and, once
	/// encoded, the mask and the module matrix (1 = dark).
	/// </summary>
	internal sealed class MicroQRCode
	{
		public Version Version;
		public BitArray DataBits;
		public int Mask = -1;
		public ByteMatrix Matrix;
	}
}
