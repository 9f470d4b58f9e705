using System;

namespace com.google.zxing
{
	/// <summary>
	/// Thrown when barcode encoding fails.
	/// </summary>
	[Serializable]
	internal sealed class WriterException : System.Exception
	{
		/// <summary>
		/// MicroQRCodeWriter.encode turns this into a BarCodeException with ValueError.
		/// </summary>
		public WriterException() : base() { }

		public WriterException(string message) : base(message) { }
	}
}
