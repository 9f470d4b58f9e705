/*
 * Defines the barcode exception and its numbered error codes. The internal constructor taking a
 * code builds an ErrorMessage, which picks an English text for that code. It then passes the key
 * "Error_" plus the code name, together with that text, to Strings.Errors.GetError, and the result
 * becomes Message. The public constructors leave m_Message null, so Message falls back to the base
 * text, and they leave ErrorCode at 0, which matches no named member.
 */
using System;
using System.Security.Cryptography;
using System.Runtime.Serialization;

namespace C1.BarCode
{
	using C1.Win.BarCode.Localization;
	[Serializable]
	public class BarCodeException : ApplicationException
	{
		internal string m_Message = null;

		internal EnumErrorCode m_ErrorCode;

		/// <summary>
		/// Values are explicit and not contiguous: there is no 4, and the last two jump to 100 and
		/// 101.
		/// </summary>
		public enum EnumErrorCode
		{
			NotHaveValue = 1,
			ConvertBitmapStrideError = 2,
			ValueError = 3,
			BadValue = 5,
			TooBigValue = 6,
			NoMoreGroup = 7,
			ParameterError = 8,
			NoMoreConnection = 9,
			OverConnection = 10,
			Code49GroupNo = 11,
			PDF417ErrorLevel = 12,
			PDF417Col = 13,
			PDF417Row = 14,
			QRCodeModel1Version = 15,
			QRCodeModel2Version = 16,
			QRCodeConnectionNo = 17,
			RSSExpandedStackedCount = 18,
			DataMatrixStructureNumber = 19,
			DataMatrixFileIdentifier = 20,
			InvalidStructureNumberDM = 21,
			MicroPDF417SegmentIndex = 22,
			MicroPDF417SegmentCount = 23,
			MicroPDF417SegmentIndexCount = 24,
			MicroPDF417FileID = 25,
			MicroPDF417CompactionMode = 26,
			IncorrectCode128Selector = 27,
			IncorrectDataLength = 28,
			InternalErrorAtoL = 100,
			InternalErrorPDF417CodeConv = 101
		}

		private struct ErrorMessage
		{
			public readonly EnumErrorCode Code;
			public readonly string Message;

			public ErrorMessage(EnumErrorCode cd)
			{
				this.Code = cd;
				// This default survives only for a value outside the enum, since every named
				// member has a case below; (EnumErrorCode)4 keeps "Error_4".
				this.Message = "Error_" + cd.ToString();
				
				switch (cd)
				{
					case EnumErrorCode.BadValue:
						Message = "Invalid barcode data";
						break;
					case EnumErrorCode.Code49GroupNo:
						Message = "Code49 group number is out of range (should be between 0 and 8)";
						break;
					case EnumErrorCode.DataMatrixFileIdentifier:
						Message = "DataMatrix file identifier is out of range (should be between 0 and 254)";
						break;
					case EnumErrorCode.DataMatrixStructureNumber:
						Message = "DataMatrix structure number is out of range (should be between 0 and 15)";
						break;
					case EnumErrorCode.InvalidStructureNumberDM:
						Message = "DataMatrix invalid structure number";
						break;
					case EnumErrorCode.InternalErrorAtoL:
						Message = "Cannot parse value";
						break;
					case EnumErrorCode.InternalErrorPDF417CodeConv:
						Message = "Cannot convert value";
						break;
					case EnumErrorCode.MicroPDF417CompactionMode:
						Message = "Invalid value for current encoding mode.";
						break;
					case EnumErrorCode.MicroPDF417FileID:
						Message = "Invalid FileID Value, FileID should be from 0 to 899.";
						break;
					case EnumErrorCode.MicroPDF417SegmentCount:
						Message = "Invalid SegmentCount Value, SegmentCount should be from 0 to 99999.";
						break;
					case EnumErrorCode.MicroPDF417SegmentIndex:
						Message = "Invalid SegmentIndex Value, SegmentIndex should be from 0 to 99998.";
						break;
					case EnumErrorCode.MicroPDF417SegmentIndexCount:
						Message = "Segment Index should not bigger than Segment Count.";
						break;
					case EnumErrorCode.IncorrectCode128Selector:
						Message = "Incorrect Code128 selector.";
						break;
					case EnumErrorCode.NoMoreConnection:
						Message = "No more connection";
						break;
					case EnumErrorCode.NoMoreGroup:
						Message = "No more groups there";
						break;
					case EnumErrorCode.NotHaveValue:
						Message = "Not have value";
						break;
					case EnumErrorCode.ConvertBitmapStrideError:
						Message = "Convert bitmap stride error";
						break;
					case EnumErrorCode.OverConnection:
						Message = "Over connection";
						break;
					case EnumErrorCode.ParameterError:
						Message = "Barcode parameter error";
						break;
					case EnumErrorCode.PDF417Col:
						Message = "PDF417 columns is out of range (should be -1 or between 1 and 30)";
						break;
					case EnumErrorCode.PDF417ErrorLevel:
						Message = "PDF417 error level is out of range (should be -1 or between 0 and 8)";
						break;
					case EnumErrorCode.PDF417Row:
						Message = "PDF417 rows is out of range (should be -1 or between 3 and 90)";
						break;
					case EnumErrorCode.QRCodeConnectionNo:
						Message = "QRCode connection number is out of range (should be between 0 and 15)";
						break;
					case EnumErrorCode.QRCodeModel1Version:
						Message = "QRCode version is invalid for QRCode Model1 (should be -1 or between 1 and 14)";
						break;
					case EnumErrorCode.QRCodeModel2Version:
						Message = "QRCode version is invalid for QRCode Model2 (should be -1 or between 1 and 40)";
						break;
					case EnumErrorCode.RSSExpandedStackedCount:
						Message = "RSSExpandedStacked rows count is out of range (should be between 1 and 11)";
						break;
					// TooBigValue and IncorrectDataLength share this English text but keep
					// separate lookup keys.
					case EnumErrorCode.TooBigValue:
						Message = "Incorrect data length";
						break;
					case EnumErrorCode.ValueError:
						Message = "Value error";
						break;
					case EnumErrorCode.IncorrectDataLength:
						Message = "Incorrect data length";
						break;
				}

				// The key is built from the enum member name, not from the English text, so
				// renaming a member changes which entry is looked up.
				Message = Strings.Errors.GetError("Error_" + cd.ToString(), Message);
			}
		}

		public BarCodeException()
		{ }

		public BarCodeException(string message) : base(message)
		{ }

		public BarCodeException(string message, Exception innerException) : base (message, innerException)
		{ }

		protected BarCodeException(SerializationInfo info, StreamingContext context)
		{ }

		internal BarCodeException(EnumErrorCode code)
		{
			this.m_ErrorCode = code;
			// Only the message text is kept; the ErrorMessage struct itself is discarded.
			this.m_Message = new ErrorMessage(code).Message;
		}

		public override string Message
		{
			get
			{
				// m_Message is null only for exceptions made by the public constructors.
				return (this.m_Message == null) ? base.Message : this.m_Message;
			}
		}

		public EnumErrorCode ErrorCode
		{
			get
			{
				return this.m_ErrorCode;
			}
		}
	}
}
