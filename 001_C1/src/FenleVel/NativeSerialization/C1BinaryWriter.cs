/*
 * Encodes values and object graphs into the binary format that C1BinaryReader decodes. Primitive
 * writes go straight to a Unicode-encoded BinaryWriter subclass whose strings are a byte count
 * followed by raw UTF-16 code units. The general WriteObject tries several encodings in turn: the
 * object's own Serialize, a registered ObjectSerializerBase, the length, image and icon encoders,
 * a static table of per-type tag writers, and finally a string TypeConverter. Each object record
 * is a null flag, an int type tag and tag-specific data, and reference ids come from the shared
 * Serializer. Field order here must mirror the reader exactly.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Drawing;
using System.IO;
using System.ComponentModel.Design;
using System.ComponentModel;
using C1.FenleVel.NativeSerialization;
using System.Security.Cryptography;
using System.Security;
using System.Xml.Serialization;

namespace C1.FenleVel.NativeSerialization
{
	class C1BinaryWriter : C1WriterBase
	{
		delegate void WriteDelegate(C1BinaryWriter writer, object v);

		/// <summary>
		/// Keyed by exact runtime type, because lookup uses v.GetType(). A subclass of a listed
		/// type, or an enum not listed, is not found here and falls through to the type-converter
		/// path.
		/// </summary>
		static Dictionary<Type, WriteDelegate> s_WriteDelegateByType;

		static C1BinaryWriter()
		{
			// Each entry writes its TYP_ tag first and then the value. The pairing must match the
			// tag's case in C1BinaryReader.ReadObject. Enum entries cast to int, which WriteEnum
			// widens to an 8-byte long.
			s_WriteDelegateByType = new Dictionary<Type, WriteDelegate>();
			s_WriteDelegateByType.Add(typeof(DBNull), 
				(writer, v) =>
				{
					writer.WriteInt(TYP_DBNULL);
				});
			s_WriteDelegateByType.Add(typeof(byte),
				(writer, v) =>
				{
					writer.WriteInt(TYP_BYTE);
					writer.WriteByte((byte)v);
				});
			s_WriteDelegateByType.Add(typeof(int),
				(writer, v) =>
				{
					writer.WriteInt(TYP_INT);
					writer.WriteInt((int)v);
				});
			s_WriteDelegateByType.Add(typeof(short),
				(writer, v) =>
				{
					writer.WriteInt(TYP_SHORT);
					writer.WriteInt16((short)v);
				});
			s_WriteDelegateByType.Add(typeof(long),
				(writer, v) =>
				{
					writer.WriteInt(TYP_LONG);
					writer.WriteInt64((long)v);
				});
			s_WriteDelegateByType.Add(typeof(uint),
				(writer, v) =>
				{
					writer.WriteInt(TYP_UINT);
					writer.WriteUint((uint)v);
				});
			s_WriteDelegateByType.Add(typeof(ushort),
				(writer, v) =>
				{
					writer.WriteInt(TYP_USHORT);
					writer.WriteUint16((ushort)v);
				});
			s_WriteDelegateByType.Add(typeof(ulong),
				(writer, v) =>
				{
					writer.WriteInt(TYP_ULONG);
					writer.WriteUint64((ulong)v);
				});
			s_WriteDelegateByType.Add(typeof(decimal),
				(writer, v) =>
				{
					writer.WriteInt(TYP_DECIMAL);
					writer.WriteDecimal((decimal)v);
				});
			s_WriteDelegateByType.Add(typeof(float),
				(writer, v) =>
				{
					writer.WriteInt(TYP_FLOAT);
					writer.WriteFloat((float)v);
				});
			s_WriteDelegateByType.Add(typeof(double),
				(writer, v) =>
				{
					writer.WriteInt(TYP_DOUBLE);
					writer.WriteDouble((double)v);
				});
			s_WriteDelegateByType.Add(typeof(string),
				(writer, v) =>
				{
					writer.WriteInt(TYP_STRING);
					writer.WriteString((string)v);
				});
			s_WriteDelegateByType.Add(typeof(bool),
				(writer, v) =>
				{
					writer.WriteInt(TYP_BOOL);
					writer.WriteBool((bool)v);
				});
			s_WriteDelegateByType.Add(typeof(Color),
				(writer, v) =>
				{
					writer.WriteInt(TYP_COLOR);
					writer.WriteColor((Color)v);
				});
			s_WriteDelegateByType.Add(typeof(ImageAlignHorzEnum),
				(writer, v) =>
				{
					writer.WriteInt(TYP_IMAGEALIGNHORZ);
					writer.WriteEnum((int)(ImageAlignHorzEnum)v);
				});
			s_WriteDelegateByType.Add(typeof(ImageAlignVertEnum),
				(writer, v) =>
				{
					writer.WriteInt(TYP_IMAGEALIGNVERT);
					writer.WriteEnum((int)(ImageAlignVertEnum)v);
				});
			s_WriteDelegateByType.Add(typeof(AlignHorzEnum),
				(writer, v) =>
				{
					writer.WriteInt(TYP_ALIGNHORZ);
					writer.WriteEnum((int)(AlignHorzEnum)v);
				});
			s_WriteDelegateByType.Add(typeof(AlignVertEnum),
				(writer, v) =>
				{
					writer.WriteInt(TYP_ALIGNVERT);
					writer.WriteEnum((int)(AlignVertEnum)v);
				});
			s_WriteDelegateByType.Add(typeof(TextPositionEnum),
				(writer, v) =>
				{
					writer.WriteInt(TYP_TEXTPOSITION);
					writer.WriteEnum((int)(TextPositionEnum)v);
				});
			s_WriteDelegateByType.Add(typeof(FlowAlignEnum),
				(writer, v) =>
				{
					writer.WriteInt(TYP_FLOWALIGN);
					writer.WriteEnum((int)(FlowAlignEnum)v);
				});
			s_WriteDelegateByType.Add(typeof(WordWrapMode),
				(writer, v) =>
				{
					writer.WriteInt(TYP_WORDWRAPMODE);
					writer.WriteEnum((int)(WordWrapMode)v);
				});
			s_WriteDelegateByType.Add(typeof(DateTime),
				(writer, v) =>
				{
					writer.WriteInt(TYP_DATETIME);
					writer.WriteDateTime((DateTime)v);
				});
			s_WriteDelegateByType.Add(typeof(Type),
				(writer, v) =>
				{
					writer.WriteInt(TYP_TYPE);
					writer.WriteType((Type)v);
				});
			s_WriteDelegateByType.Add(typeof(Rectangle),
				(writer, v) =>
				{
					writer.WriteInt(TYP_RECTANGLE);
					writer.WriteRectangle((Rectangle)v);
				});
			s_WriteDelegateByType.Add(typeof(char),
				(writer, v) =>
				{
					writer.WriteInt(TYP_CHAR);
					writer.WriteChar((char)v);
				});
			s_WriteDelegateByType.Add(typeof(char[]),
				(writer, v) =>
				{
					writer.WriteInt(TYP_CHARARRAY);
					writer.WriteCharArray((char[])v);
				});
			s_WriteDelegateByType.Add(typeof(int[]),
				(writer, v) =>
				{
					writer.WriteInt(TYP_INTARRAY);
					writer.WriteIntArray((int[])v);
				});
			s_WriteDelegateByType.Add(typeof(string[]),
				(writer, v) =>
				{
					writer.WriteInt(TYP_STRINGARRAY);
					writer.WriteStringArray((string[])v);
				});
			s_WriteDelegateByType.Add(typeof(float[]),
				(writer, v) =>
				{
					writer.WriteInt(TYP_FLOATARRAY);
					writer.WriteFloatArray((float[])v);
				});
			s_WriteDelegateByType.Add(typeof(double[]),
				(writer, v) =>
				{
					writer.WriteInt(TYP_DOUBLEARRAY);
					writer.WriteDoubleArray((double[])v);
				});
			s_WriteDelegateByType.Add(typeof(Color[]),
				(writer, v) =>
				{
					writer.WriteInt(TYP_COLORARRAY);
					writer.WriteColorArray((Color[])v);
				});
			s_WriteDelegateByType.Add(typeof(RectangleF),
				(writer, v) =>
				{
					writer.WriteInt(TYP_RECTF);
					writer.WriteRectangleF((RectangleF)v);
				});
			s_WriteDelegateByType.Add(typeof(PointF),
				(writer, v) =>
				{
					writer.WriteInt(TYP_POINTF);
					writer.WritePointF((PointF)v);
				});
			s_WriteDelegateByType.Add(typeof(byte[]),
				(writer, v) =>
				{
					writer.WriteInt(TYP_BYTEARRAY);
					writer.WriteByteArray((byte[])v);
				});
			s_WriteDelegateByType.Add(typeof(Unit[]), 
				(writer, v) =>
				{
					writer.WriteInt(TYP_UNITARRAY);
					writer.WriteStructArray((Unit[])v);
				});
			s_WriteDelegateByType.Add(typeof(UnitPoint[]),
				(writer, v) =>
				{
					writer.WriteInt(TYP_UNITPOINTARRAY);
					writer.WriteStructArray((UnitPoint[])v);
				});
			s_WriteDelegateByType.Add(typeof(RectangleD),
				(writer, v) =>
				{
					writer.WriteInt(TYP_RECTD);
					writer.WriteRectangleD((RectangleD)v);
				});
			s_WriteDelegateByType.Add(typeof(OffsetsD),
				(writer, v) =>
				{
					writer.WriteInt(TYP_OFFSETSD);
					writer.WriteOffsetsD((OffsetsD)v);
				});
			s_WriteDelegateByType.Add(typeof(PointD[]),
				(writer, v) =>
				{
					writer.WriteInt(TYP_POINTDARRAY);
					writer.WritePointDArray((PointD[])v);
				});
			s_WriteDelegateByType.Add(typeof(PointD),
				(writer, v) =>
				{
					writer.WriteInt(TYP_POINTD);
					writer.WritePointD((PointD)v);
				});
			s_WriteDelegateByType.Add(typeof(System.Drawing.Printing.PaperKind),
				(writer, v) =>
				{
					writer.WriteInt(TYP_PAPERKIND);
					writer.WriteEnum((int)(System.Drawing.Printing.PaperKind)v);
				});
		}

		private Writer _writer;

		public C1BinaryWriter(Stream stream)
			: base(stream)
		{
			_writer = new Writer(stream);
		}

		/// <summary>
		/// 0 means "not referenced". It is written for nulls and for objects that must not be
		/// shared, so the reader always finds an id in the same position.
		/// </summary>
		private void WriteRefId(object v, bool canBeReferenced)
		{
			if(canBeReferenced && v != null)
				_writer.Write(Serializer.GetRefId(v));
			else
				_writer.Write(0);
		}

		public override void Dispose()
		{
			if(_writer != null)
			{
				_writer.Close();
				_writer = null;
			}
		}

		/// <summary>
		/// A known type id is stored with the high bit set to tell it apart from a name. Example:
		/// id 5 becomes 0x80000005. Otherwise the name is written through Writer.Write(string),
		/// whose byte-count prefix becomes the int the reader examines. 0 means no type.
		/// </summary>
		public override void WriteObjType(object o, bool writeType)
		{
			if(writeType)
			{
				Type type = o.GetType();
				int typeId = Serializer.GetTypeId(type);
				if(typeId != 0)
					WriteUint((uint)typeId | 0x80000000);
				else
				{
					_writer.Write(Serializer.GetTypeName(type));
				}
			}
			else
			{
				WriteUint(0);
			}
		}

		public override void WriteInt(int v)
		{
			_writer.Write(v);
		}

		public override void WriteInt64(long v)
		{
			_writer.Write(v);
		}

		/// <summary>
		/// A true flag means null, and no string data follows it.
		/// </summary>
		public override void WriteString(string v)
		{
			if(v == null)
				_writer.Write(true);
			else
			{
				_writer.Write(false);
				_writer.Write(v);
			}
		}

		public override void WriteBool(bool v)
		{
			_writer.Write(v);
		}

		/// <summary>
		/// Always 8 bytes, even though most callers pass an int-cast enum. C1BinaryReader.ReadEnum
		/// reads an Int64 to match.
		/// </summary>
		public override void WriteEnum(long v)
		{
			_writer.Write(v);
		}

		public override void WriteDouble(double v)
		{
			_writer.Write(v);
		}

		public override void WriteByte(byte v)
		{
			_writer.Write(v);
		}

		public override void WriteInt16(short v)
		{
			_writer.Write(v);
		}

		public override void WriteUint(uint v)
		{
			_writer.Write(v);
		}

		public override void WriteUint16(ushort v)
		{
			_writer.Write(v);
		}

		public override void WriteUint64(ulong v)
		{
			_writer.Write(v);
		}

		public override void WriteFloat(float v)
		{
			_writer.Write(v);
		}

		public override void WriteDecimal(decimal v)
		{
			_writer.Write(v);
		}

		public override void WriteColor(Color v)
		{
			// Stored as one packed ARGB int, which the reader turns back into a color with
			// Color.FromArgb.
			_writer.Write(v.ToArgb());
		}

		public override void WriteDateTime(DateTime v)
		{
			// Only the tick count is stored. The reader rebuilds the value with new
			// DateTime(ticks).
			_writer.Write(v.Ticks);
		}

		public override void WriteType(Type v)
		{
			// Null is encoded as an empty name because Writer.Write(string) cannot take null. The
			// reader maps an empty name back to null.
			if(v == null)
				_writer.Write(string.Empty);
			else
				_writer.Write(Serializer.GetTypeName(v));
		}

		public override void WriteChar(char v)
		{
			_writer.Write(v);
		}

		/// <summary>
		/// Writes the length and then copies the whole stream from its start, regardless of its
		/// current position. A null stream writes length 0, which the reader turns into null. An
		/// empty stream also writes 0 and reads back as null.
		/// </summary>
		public override void WriteStream(Stream v)
		{
			if(v == null)
				WriteInt(0);
			else
			{
				WriteInt((int)v.Length);
				v.Seek(0, SeekOrigin.Begin);
				Utils.CopyStream(v, _writer.BaseStream);
			}
		}

		public override void WriteStruct<T>(T v)
		{
			// The struct writes its own fields, and this method then appends the end-of-object
			// marker.
			v.Serialize(this);
			WriteInt(OBJECT_END);
		}

		/// <summary>
		/// The type tag is followed by the object's type, a reference id, its own fields and then
		/// OBJECT_END. The reader's TYP_IC1NATIVESERIALIZABLE case consumes these in the same
		/// order.
		/// </summary>
		public override void WriteObject(IC1NativeSerializable v, bool canBeReferenced, bool writeType)
		{
			if(v == null)
				_writer.Write(true);
			else
			{
				_writer.Write(false);

				_writer.Write(TYP_IC1NATIVESERIALIZABLE);
				WriteObjType(v, writeType);
				WriteRefId(v, canBeReferenced);
				v.Serialize(this);
				WriteInt(OBJECT_END);
				Serializer.CheckSerializeProgress(v);
			}
		}

		/// <summary>
		/// The type written is the serializer's, not the object's, because the reader uses it to
		/// find the serializer. The serializer itself handles writeType for the object. No
		/// OBJECT_END is appended on this path.
		/// </summary>
		public override void WriteObject(object v, ObjectSerializerBase objectSerializer, bool canBeReferenced, bool writeType, bool writeObjectSerializerType)
		{
			if(v == null)
				_writer.Write(true);
			else
			{
				_writer.Write(false);

				_writer.Write(TYP_OBJECTSERIALIZERBASE);
				WriteObjType(objectSerializer, writeObjectSerializerType);
				WriteRefId(v, canBeReferenced);
				objectSerializer.Serialize(this, v, writeType);
				Serializer.CheckSerializeProgress(v);
			}
		}

		public override void WriteObject(object v, bool canBeReferenced, bool throwExceptionIfCanNotBeSerialized)
        {
			// The checks run in a fixed order and the first match wins. For example, an Image that
			// implements IC1NativeSerializable is written through its own Serialize, not as image
			// bytes.
			if(v == null)
				WriteBool(true);
			else
			{
				IC1NativeSerializable s = v as IC1NativeSerializable;
				if(s != null)
					WriteObject(s, canBeReferenced, true);
				else
				{
					ObjectSerializerBase objectSerializer = NativeSerializer.GetObjectSerializer(v);
					if(objectSerializer != null)
						WriteObject(v, objectSerializer, canBeReferenced, true, true);
					else
					{
						LengthBase l = v as LengthBase;
						if(l != null)
						{
							WriteBool(false);
							WriteInt(TYP_LENGTH);
							WriteLength(l);
						}
						else
						{
							Image i = v as Image;
							if(i != null)
							{
								WriteBool(false);
								WriteInt(TYP_IMAGE);
								WriteImage(i);
							}
							else
							{
								Icon icon = v as Icon;
								if(icon != null)
								{
									WriteBool(false);
									WriteInt(TYP_ICON);
									WriteIcon(icon);
								}
								else
								{
									// Table entries write only the tag and the value, so the
									// non-null flag is written here first.
									if(s_WriteDelegateByType.TryGetValue(v.GetType(), out var wd))
									{
										WriteBool(false);
										wd(this, v);
									}
									else
									{

										Type type = v.GetType();
										TypeConverter tc = NativeSerializer.GetTypeConverter(type);

										// The converter must be able to convert in both
										// directions, because the reader converts back with
										// ConvertFromString.
										bool canNotBeSerialized = tc == null || !tc.CanConvertFrom(typeof(string)) || !tc.CanConvertTo(typeof(string));

										string str = null;
										if(!canNotBeSerialized)
										{
											try
											{
												str = (string)tc.ConvertTo(v, typeof(string));
											}
											catch
											{
												canNotBeSerialized = true;
											}
										}
										if(canNotBeSerialized)
										{
											if(throwExceptionIfCanNotBeSerialized)
												throw new Exception(String.Format(Localization.Strings.NativeSerializer.CannotSerializeObject, v.GetType().Name));
											// The object is skipped silently by writing the null
											// flag, so the reader returns null for it and the
											// stream stays aligned.
											_writer.Write(true); // this record will be deserialized as null
										}
										else
										{
											// if we reach here object can be serialized using type converter
											_writer.Write(false);
											_writer.Write(TYP_TYPECONVERTER);
											// Written without null flags, in the order the
											// reader's TYP_TYPECONVERTER case reads them: type
											// name, converted text, reference id.
											_writer.Write(Serializer.GetTypeName(type));
											_writer.Write(str);
											WriteRefId(v, canBeReferenced);
										}
									}
								}
							}
						}
					}
				}
			}
		}

		public override void WriteRef(object v)
		{
			WriteRefId(v, true);
		}

		public override void WriteImage(Image v)
		{
			if(v == null)
			{
				WriteInt(0);
				return;
			}

			// Tries the image's own format first and falls back to PNG when that save yields no
			// stream.
			MemoryStream ms = GraphicsUtils.SaveImageToStream(v, v.RawFormat);
			if(ms == null)
				ms = GraphicsUtils.SaveImageToStream(v, System.Drawing.Imaging.ImageFormat.Png);
			WriteStream(ms);
		}

		public override void WriteIcon(Icon v)
		{
			if(v == null)
			{
				WriteInt(0);
				return;
			}

			using(MemoryStream ms = new MemoryStream())
			{
				v.Save(ms);
				WriteStream(ms);
			}
		}

		public override void WriteLength(LengthBase v)
		{
			// The kind tags written here must match the cases in C1BinaryReader.ReadLength. A
			// LengthBase subclass that matches none of the checks below writes nothing at all.
			if(v == null)
			{
				WriteInt(LENGTH_NULL);
				return;
			}

			if(v is LengthAuto)
			{
				WriteInt(LENGTH_AUTO);
				return;
			}

			var a = v as LengthAbs;
			if(a != null)
			{
				WriteInt(LENGTH_ABS);
				WriteDouble(a.Value);
				WriteEnum((int)a.Units);
				return;
			}
			var r = v as LengthRef;
			if(r != null)
			{
				WriteInt(LENGTH_REF);
				WriteEnum((int)r.Dimension);
				WriteStructArray(r.Elements);
				return;
			}
			var e = v as LengthExp;
			if(e != null)
			{
				WriteInt(LENGTH_EXP);
				WriteInt(e.Elements.Length);
				for(int i = 0; i < e.Elements.Length; i++)
				{
					var ai = e.Elements[i];
					// The operator and marker elements are compared by reference against the
					// shared LengthExp singletons, so each writes only its tag, and the reader
					// puts back the same shared instances.
					if(ai == LengthExp.Add)
						WriteInt(EXP_ADD);
					else if(ai == LengthExp.Sub)
						WriteInt(EXP_SUB);
					else if(ai == LengthExp.Mul)
						WriteInt(EXP_MUL);
					else if(ai == LengthExp.Div)
						WriteInt(EXP_DIV);
					else if(ai == LengthExp.Percent)
						WriteInt(EXP_PERCENT);
					else if(ai == LengthExp.UnMinus)
						WriteInt(EXP_UNMINUS);
					else if(ai == LengthExp.UnPlus)
						WriteInt(EXP_UNPLUS);
					else if(ai == LengthExp.Bracket)
						WriteInt(EXP_BRACKET);
					else if(ai == LengthExp.EmptyArg)
						WriteInt(EXP_EMPTYARG);
					else
					{

						var f = e.Elements[i] as LengthExp.OpFunction;
						if(f != null)
						{
							if(f.FunctionAlg == LengthExp.Min)
								WriteInt(EXP_MIN);
							else if(f.FunctionAlg == LengthExp.Max)
								WriteInt(EXP_MAX);
							else
								throw new Exception();
							// The operand count follows the Min or Max tag, as
							// C1BinaryReader.ReadLength expects.
							WriteInt(f.OperandCount);
						}
						else
						{
							LengthBase l;
							if(e.Elements[i] is Unit)
							{
								WriteInt(EXP_UNIT);
								// A Unit element is stored as its underlying length and rewrapped
								// in a new Unit when read back.
								WriteLength(((Unit)e.Elements[i]).AsUnit);
							}
							else if((l = e.Elements[i] as LengthBase) != null)
							{
								WriteInt(EXP_LENGTH);
								WriteLength(l);
							}
							else
							{
								WriteInt(EXP_OBJ);
								// Written as a non-shareable object record (reference id 0), which
								// the reader reads with ReadObject.
								WriteObject(e.Elements[i], false, true);
							}
						}
					}
				}
				return;
			}
		}

		/// <summary>
		/// Encoding.Unicode also makes Write(char) emit 2-byte UTF-16 units. The empty Dispose
		/// override keeps Close from closing the caller's stream.
		/// </summary>
		class Writer : BinaryWriter
		{
			byte[] _buf;

			public Writer(Stream stream)
				: base(stream, Encoding.Unicode)
			{
			}

			protected override void Dispose(bool disposing)
			{
			}

			// .net framework BinaryWriter writes strings using UTF8.
			// we use our own implementation that writes strings as set of 16 - bit values

			public void Write(string s)
			{
				int n = s.Length * 2;
				if(_buf == null || _buf.Length < n)
					_buf = new byte[n];
				Buffer.BlockCopy(s.ToCharArray(), 0, _buf, 0, n);
				Write(n);
				Write(_buf, 0, n);
			}
		}
	}
}
