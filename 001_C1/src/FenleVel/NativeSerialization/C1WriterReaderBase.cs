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
		/// reused; 17 (TYP_IC1NATIVESERIALIZABLEREF) is never written, and reading it is an error.
		/// </summary>
		protected const int
			// object type stored in the stream
			TYP_IC1NATIVESERIALIZABLE = 1,		// serialized using NativeSerializable interface
			TYP_OBJECTSERIALIZERBASE = 2,		// serialized using custom object serializer
			TYP_TYPECONVERTER = 3,					// serialized as a string by the type's TypeConverter
			TYP_BYTE = 4,					// byte
			TYP_INT = 5,					// int
			TYP_SHORT = 6,					// Int16
			TYP_LONG = 7,					// Int64
			TYP_UINT = 8,					// uint
			TYP_USHORT = 9,					// UInt16
			TYP_ULONG = 10,				// UInt64
			TYP_DECIMAL = 11,				// decimal
			TYP_FLOAT = 12,					// float
			TYP_DOUBLE = 13,				// double
			TYP_STRING = 14,				// string
			TYP_BOOL = 15,					// bool
			TYP_COLOR = 16,					// Color
			TYP_IC1NATIVESERIALIZABLEREF = 17,	// never written
			TYP_IMAGEALIGNHORZ = 18,	// ImageAlignHorzEnum
			TYP_IMAGEALIGNVERT = 19,	// ImageAlignVertEnum
			TYP_ALIGNHORZ = 20,			// AlignHorzEnum
			TYP_ALIGNVERT = 21,			// AlignVertEnum
			TYP_TEXTPOSITION = 22,		// TextPositionEnum
			TYP_FLOWALIGN = 23,			// FlowAlignEnum
			TYP_WORDWRAPMODE = 24,			// WordWrapMode
			TYP_DATETIME = 25,				// DateTime
			TYP_TYPE = 26,					// Type object
			TYP_RECTANGLE = 27,				// Rectangle
			TYP_CHAR = 28,					// char
			TYP_CHARARRAY = 29,				// char[]
			TYP_RECTD = 30,			// RectangleD structure
			TYP_OFFSETSD = 31,				// OffsetsD structure
			TYP_INTARRAY = 32,				// int[]
			TYP_STRINGARRAY = 33,			// string[]
			TYP_FLOATARRAY = 34,			// float[]
			TYP_DOUBLEARRAY = 35,			// double[]
			TYP_COLORARRAY = 36,			// Color[]
			TYP_ENUMCOLORARRAY = 37,			// WpfColor[]
			TYP_RECTF = 38,			// RectangleF
			TYP_POINTF = 39,				// PointFs
			TYP_BYTEARRAY = 40,				// byte[]
			TYP_POINTDARRAY = 41,			// PointD[]
			TYP_UNITARRAY = 42,				// UnitD
			TYP_POINTD = 43,				// PointD
			TYP_UNITPOINTARRAY = 44,		// UnitPoint[]
			c_otContentTypeEnum = 45,		// ContentTypeEnum
			c_otRectangleArray = 46,		// Rectangle[]
			TYP_IMAGE = 47,					// Image
			TYP_ICON = 48,					// Icon
			TYP_LENGTH = 49,				// Length
			c_otOrientationEnum = 50,		// OrientationEnum
			c_otGrowShrinkModeEnum = 51,	// GrowShrinkModeEnum
			c_otHdrFtrEnum = 52,			// HdrFtrEnum
			TYP_PAPERKIND = 53,				// PaperKind
			TYP_DBNULL = 54;				// System.DBNull

		/// <summary>
		/// Written after the properties of an object; ReadProp stops at any id of 0 or less.
		/// </summary>
		protected const int OBJECT_END = 0;

		// lenght kind:
		protected const int
			LENGTH_NULL = 1,					// length is NULL
			LENGTH_AUTO = 2,					// length is Auto
			LENGTH_ABS = 3,					// length is Abs(absolute length in points)
			LENGTH_REF = 4,					// length is Ref(reference)
			LENGTH_EXP = 5;					// length is Exp(composite expression)

		// length expression identifiers:
		protected const int
			EXP_BRACKET = 1,			// (
			EXP_EMPTYARG = 2,			// empty argument
			EXP_UNIT = 3,				// measurement unit
			EXP_LENGTH = 4,				// length
			EXP_OBJ = 5,				// custom length expression operator/function
			EXP_ADD = 6,				// + operator
			EXP_SUB = 7,				// - operator
			EXP_MUL = 8,				// * operator
			EXP_DIV = 9,				// / operator
			EXP_PERCENT = 10,			// % operator
			EXP_UNMINUS = 11,			// unirary - operator
			EXP_UNPLUS = 12,			// unirary + operator
			EXP_MAX = 13,		// Max() function
			EXP_MIN = 14;		// Min() function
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
