using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using C1.FenleVel.Design;
using C1.Zip;
using C1.FenleVel.Serialization;
using Microsoft.Win32;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using C1.FenleVel.Localization;

namespace C1.FenleVel.NativeSerialization
{
	#region Readers
	/// <summary>
	/// Shared base of the document's binary reader and writer, which defines the codes written to
	/// the stream ahead of each value.
	/// </summary>
	internal abstract class C1WriterReaderBase : IDisposable
	{
		#region Constants
		/// <summary>
		/// These codes are stored in saved files, so existing values must never change or be
		/// reused; 17 is not assigned.
		/// </summary>
		protected const int
			// object type stored in the stream
			c_otNativeSerializable = 1,		// serialized using NativeSerializable interface
			c_otObjectSerializer = 2,		// serialized using custom object serializer
			c_otCustom = 3,					// serialized using custom object serializer
			c_otByte = 4,					// byte
			c_otInt = 5,					// int
			c_otInt16 = 6,					// Int16
			c_otInt64 = 7,					// Int64
			c_otUint = 8,					// uint
			c_otUint16 = 9,					// UInt16
			c_otUint64 = 10,				// UInt64
			c_otDecimal = 11,				// decimal
			c_otFloat = 12,					// float
			c_otDouble = 13,				// double
			c_otString = 14,				// string
			c_otBool = 15,					// bool
			c_otColor = 16,					// Color
			c_otImageAlignHorzEnum = 18,	// ImageAlignHorzEnum
			c_otImageAlignVertEnum = 19,	// ImageAlignVertEnum
			c_otAlignHorzEnum = 20,			// AlignHorzEnum
			c_otAlignVertEnum = 21,			// AlignVertEnum
			c_otTextPositionEnum = 22,		// TextPositionEnum
			c_otFlowAlignEnum = 23,			// FlowAlignEnum
			c_otWordWrapMode = 24,			// WordWrapMode
			c_otDateTime = 25,				// DateTime
			c_otType = 26,					// Type object
			c_otRectangle = 27,				// Rectangle
			c_otChar = 28,					// char
			c_otCharArray = 29,				// char[]
			c_otRectangleD = 30,			// RectangleD structure
			c_otOffsetsD = 31,				// OffsetsD structure
			c_otIntArray = 32,				// int[]
			c_otStringArray = 33,			// string[]
			c_otFloatArray = 34,			// float[]
			c_otDoubleArray = 35,			// double[]
			c_otColorArray = 36,			// Color[]
			c_otWpfColorArray = 37,			// WpfColor[]
			c_otRectangleF = 38,			// RectangleF
			c_otPointF = 39,				// PointFs
			c_otByteArray = 40,				// byte[]
			c_otPointDArray = 41,			// PointD[]
			c_otUnitArray = 42,				// UnitD
			c_otPointD = 43,				// PointD
			c_otUnitPointArray = 44,		// UnitPoint[]
			c_otContentTypeEnum = 45,		// ContentTypeEnum
			c_otRectangleArray = 46,		// Rectangle[]
			c_otImage = 47,					// Image
			c_otIcon = 48,					// Icon
			c_otLength = 49,				// Length
			c_otOrientationEnum = 50,		// OrientationEnum
			c_otGrowShrinkModeEnum = 51,	// GrowShrinkModeEnum
			c_otHdrFtrEnum = 52,			// HdrFtrEnum
			c_otPaperKind = 53,				// PaperKind
			c_otDBNull = 54;				// System.DBNull

		// lenght kind:
		protected const int
			c_lenNull = 1,					// length is NULL
			c_lenAuto = 2,					// length is Auto
			c_lenAbs = 3,					// length is Abs(absolute length in points)
			c_lenRef = 4,					// length is Ref(reference)
			c_lenExp = 5;					// length is Exp(composite expression)

		// length expression identifiers:
		protected const int
			c_lexpidBracket = 1,			// (
			c_lexpidEmptyArg = 2,			// empty argument
			c_lexpidUnit = 3,				// measurement unit
			c_lexpidLength = 4,				// length
			c_lexpidCustom = 5,				// custom length expression operator/function
			c_lexpidOpAdd = 6,				// + operator
			c_lexpidOpSub = 7,				// - operator
			c_lexpidOpMul = 8,				// * operator
			c_lexpidOpDiv = 9,				// / operator
			c_lexpidOpPercent = 10,			// % operator
			c_lexpidOpUnMinus = 11,			// unirary - operator
			c_lexpidOpUnPlus = 12,			// unirary + operator
			c_lexpidMaxFunction = 13,		// Max() function
			c_lexpidMinFunction = 14;		// Min() function
		#endregion //Constants

		/// <summary>
		/// The stream is owned by the caller, and the empty Dispose here does not close it.
		/// </summary>
		private Stream _stream;
		/// <summary>
		/// Set after construction, so it is null until a caller assigns it.
		/// </summary>
		private NativeSerializer _serializer;

		public C1WriterReaderBase(Stream stream)
		{
			_stream = stream;
		}

		#region Implementation IDisposable
		public virtual void Dispose()
		{
		}
		#endregion //Implementation IDisposable
		#region Properties
		public Stream Stream
		{
			get { return _stream; }
		}
		public NativeSerializer Serializer
		{
			get { return _serializer; }
			set { _serializer = value; }
		}

		#endregion //Properties
	}

	#endregion Readers
}
