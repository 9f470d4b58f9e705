/*
 * Decodes the binary stream produced by C1BinaryWriter back into primitive values and object
 * graphs. Each primitive is read straight from a Unicode-encoded BinaryReader subclass, whose
 * strings are a byte count followed by raw UTF-16 code units. ReadObject reads a null flag and an
 * integer type tag, then dispatches to a primitive reader, the object's own Deserialize, an
 * ObjectSerializerBase, or a TypeConverter. Reference ids read here are handed to the shared
 * Serializer so that objects and later references to them can be matched up. Each read must
 * consume exactly the bytes the writer emitted, in the same order, or every later read is
 * misaligned.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using C1.FenleVel.NativeSerialization;
using System.Drawing;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Collections;

namespace C1.FenleVel.NativeSerialization
{
	class C1BinaryReader : C1ReaderBase
	{
		/// <summary>
		/// Owned by this instance. Dispose closes it and sets it to null, so no read method may be
		/// called after Dispose.
		/// </summary>
		private Reader _reader;

		public C1BinaryReader(Stream stream)
			: base(stream)
		{
			_reader = new Reader(stream);
		}

		/// <summary>
		/// Every object record carries a reference id after its type, even when the writer wrote 0
		/// for "not referenced". Consuming it here keeps the stream aligned, and registering it
		/// lets ReadRef calls elsewhere resolve to o.
		/// </summary>
		private void ReadRefId(object o)
		{
			int id = _reader.ReadInt32();
			Serializer.AddRef(id, o);
		}

		public override void Dispose()
		{
			if(_reader != null)
			{
				_reader.Close();
				_reader = null;
			}
		}

		/// <summary>
		/// The first int is a combined code. 0 means no type was written. With the high bit clear
		/// it is the byte length of a UTF-16 type name that follows. With the high bit set the low
		/// 31 bits are a registered type id. Example: id 5 is stored as 0x80000005 and yields
		/// typeId 5 with a null name. A 6-byte name yields typeId 0 and a 3-char name.
		/// </summary>
		public override void ReadObjType(out string typeName, out int typeId)
		{
			typeName = null;

			typeId = ReadInt();
			if(typeId == 0)
				return;

			if((typeId & 0x80000000) == 0)
			{
				// The int already read is the length prefix that Writer.Write(string) emitted for
				// the name, so the overload taking a count is used here instead of reading a new
				// length.
				typeName = _reader.ReadString(typeId);
				typeId = 0;
			}
			else
			{
				typeId = typeId & 0x7fffffff;
			}
		}

		public override bool ReadProp()
		{
			// Positive ids mark a property record. Zero or a negative value tells the caller's
			// property loop to stop.
			PropId = _reader.ReadInt32();
			return PropId > 0;
		}

		public override int ReadInt()
		{
			return _reader.ReadInt32();
		}

		public override long ReadInt64()
		{
			return _reader.ReadInt64();
		}

		/// <summary>
		/// The leading bool is true for a null string, matching C1BinaryWriter.WriteString.
		/// Otherwise a byte-count-prefixed UTF-16 string follows.
		/// </summary>
		public override string ReadString()
		{
			bool fNull = _reader.ReadBoolean();
			return fNull ? null : _reader.ReadString();
		}

		public override bool ReadBool()
		{
			return _reader.ReadBoolean();
		}

		/// <summary>
		/// Enums are always stored as 8-byte values, because the writer's WriteEnum takes a long,
		/// even when the caller cast the enum to int.
		/// </summary>
		public override long ReadEnum()
		{
			return _reader.ReadInt64();
		}

		public override double ReadDouble()
		{
			return _reader.ReadDouble();
		}

		public override byte ReadByte()
		{
			return _reader.ReadByte();
		}

		public override short ReadInt16()
		{
			return _reader.ReadInt16();
		}

		public override uint ReadUint()
		{
			return _reader.ReadUInt32();
		}

		public override ushort ReadUint16()
		{
			return _reader.ReadUInt16();
		}

		public override ulong ReadUint64()
		{
			return _reader.ReadUInt64();
		}

		public override float ReadFloat()
		{
			return _reader.ReadSingle();
		}

		public override decimal ReadDecimal()
		{
			return _reader.ReadDecimal();
		}

		public override Color ReadColor()
		{
			return Color.FromArgb(_reader.ReadInt32());
		}

		public override DateTime ReadDateTime()
		{
			return new DateTime(_reader.ReadInt64());
		}

		public override Type ReadType()
		{
			// This string has no null flag. The writer stores a null Type as an empty string, so
			// both null and empty map back to null here.
			string s = _reader.ReadString();
			return string.IsNullOrEmpty(s) ? null : Serializer.GetTypeByName(s);
		}

		public override char ReadChar()
		{
			return _reader.ReadChar();
		}

		/// <summary>
		/// A length of 0 (what the writer emits for a null stream or image) or a negative length
		/// yields null, and no bytes are consumed after the length.
		/// </summary>
		public override MemoryStream ReadStream()
		{
			int n = ReadInt();
			if(n <= 0) return null;
			byte[] arr = new byte[n];
			_reader.Read(arr, 0, n);
			return new MemoryStream(arr);
		}

		public override void ReadStruct<T>(ref T v)
		{
			v.Deserialize(this);
		}

		/// <summary>
		/// Record layout: bool null flag, int type tag, then tag-specific data. Primitive tags
		/// return immediately. Object tags fall through to return v after it has been filled in or
		/// replaced.
		/// </summary>
		public override object ReadObject(object v, ObjectSerializerBase objectSerializer, Type type)
		{
			bool isNull;
			string typeName;
			int typeId;
			bool objectAlreadyDeserialized;

			isNull = _reader.ReadBoolean();
			if(isNull)
				return null;

			int typ = _reader.ReadInt32();
			switch(typ)
			{
				case TYP_IC1NATIVESERIALIZABLE:
					ReadObjType(out typeName, out typeId);
					// CheckObject may replace v (for example, by creating an instance of the
					// resolved type) and reports whether this object was already deserialized. In
					// that case it is not pushed onto the Serializer's stack of objects in
					// progress.
					Serializer.CheckObject(typeName, typeId, type, ref v, out objectAlreadyDeserialized);
					ReadRefId(v);

					if(!objectAlreadyDeserialized)
						Serializer.PushDeserializedObject(v);
					// Nested property reads inside Deserialize overwrite PropId. Restoring it
					// afterwards lets the caller's property loop continue with the id it was
					// handling.
					int parentPropId = PropId;
					if(v is C1.Util.CodeRange)
					{
						CodeRangeSerializer.Instance.Deserialize(this, typeof(C1.Util.CodeRange), -1, ref v);
						// The writer appends OBJECT_END after every native-serializable object's
						// data. This branch consumes it explicitly after the CodeRange serializer
						// has run.
						ReadEnd();
					}
					else
					{
						((IC1NativeSerializable)v).Deserialize(this);
					}
					PropId = parentPropId;
					if(!objectAlreadyDeserialized)
						Serializer.PopDeserializedObject();
					Serializer.CheckDeserializeProgress(v);
					break;

				case TYP_OBJECTSERIALIZERBASE:
					ReadObjType(out typeName, out typeId);
					// An explicit serializer from the caller takes precedence. Otherwise one is
					// looked up from the type name or id that was written for the serializer
					// itself.
					if(objectSerializer == null)
						objectSerializer = Serializer.GetObjectSerializer(typeName, typeId);
					// The reference id is passed to the serializer instead of being registered
					// here, so the serializer decides how and when to record it.
					int refId = _reader.ReadInt32();
					objectSerializer.Deserialize(this, type, refId, ref v);
					Serializer.CheckDeserializeProgress(v);
					break;

				case TYP_LENGTH:
					return ReadLength();

				case TYP_IMAGE:
					return ReadImage();

				case TYP_ICON:
					return ReadIcon();

				case TYP_TYPECONVERTER:
					{
						// Type name and value are plain length-prefixed strings without null
						// flags, matching the order the writer uses. If the type cannot be
						// resolved or conversion fails, v is left unchanged.
						string strType = _reader.ReadString();
						string str = _reader.ReadString();
						type = Serializer.GetTypeByName(strType);
						if(type != null)
						{
							TypeConverter tc = NativeSerializer.GetTypeConverter(type);
							if(tc != null && tc.CanConvertFrom(typeof(string)))
							{
								try
								{
									v = tc.ConvertFromString(str);
								}
								catch
								{
								}
							}
						}
						// Read even when conversion failed, because the writer always emits a
						// reference id after the converted string. Skipping it would misalign
						// every following record.
						ReadRefId(v);
					}
					break;

				case TYP_BOOL: return ReadBool();
				case TYP_BYTE: return ReadByte();
				case TYP_DECIMAL: return ReadDecimal();
				case TYP_DOUBLE: return ReadDouble();
				case TYP_FLOAT: return ReadFloat();
				case TYP_INT: return ReadInt();
				case TYP_SHORT: return ReadInt16();
				case TYP_LONG: return ReadInt64();
				case TYP_STRING: return ReadString();
				case TYP_UINT: return ReadUint();
				case TYP_USHORT: return ReadUint16();
				case TYP_ULONG: return ReadUint64();
				case TYP_COLOR: return ReadColor();
				case TYP_IMAGEALIGNHORZ: return (ImageAlignHorzEnum)ReadEnum();
				case TYP_IMAGEALIGNVERT: return (ImageAlignVertEnum)ReadEnum();
				case TYP_ALIGNHORZ: return (AlignHorzEnum)ReadEnum();
				case TYP_ALIGNVERT: return (AlignVertEnum)ReadEnum();
				case TYP_TEXTPOSITION: return (TextPositionEnum)ReadEnum();
				case TYP_FLOWALIGN: return (FlowAlignEnum)ReadEnum();
				case TYP_WORDWRAPMODE: return (WordWrapMode)ReadEnum();
				case TYP_DATETIME: return ReadDateTime();
				case TYP_TYPE: return ReadType();
				case TYP_RECTANGLE: return ReadRectangle();
				case TYP_CHAR: return ReadChar();
				case TYP_CHARARRAY: return ReadCharArray();
				case TYP_RECTD: return ReadRectangleD();
				case TYP_OFFSETSD: return ReadOffsetsD();
				case TYP_INTARRAY: return ReadIntArray();
				case TYP_STRINGARRAY: return ReadStringArray();
				case TYP_FLOATARRAY: return ReadFloatArray();
				case TYP_DOUBLEARRAY: return ReadDoubleArray();
				case TYP_COLORARRAY: return ReadColorArray();
				// Enum-based color arrays use the same on-stream layout as plain color arrays.
				case TYP_ENUMCOLORARRAY: return ReadColorArray();
				case TYP_RECTF: return ReadRectangleF();
				case TYP_POINTF: return ReadPointF();
				case TYP_BYTEARRAY: return ReadByteArray();
				case TYP_POINTDARRAY: return ReadPointDArray();
				case TYP_POINTD: return ReadPointD();
				case TYP_UNITARRAY: return ReadStructArray<Unit>();
				case TYP_UNITPOINTARRAY: return ReadStructArray<UnitPoint>();
				case TYP_IC1NATIVESERIALIZABLEREF:
				default:
					throw new Exception(Localization.Strings.NativeSerializer.InvalidStreamFormat);

				case TYP_PAPERKIND: return (System.Drawing.Printing.PaperKind)ReadEnum();
				case TYP_DBNULL: return DBNull.Value;
			}
			return v;
		}

		/// <summary>
		/// A zero id means a null reference, so the setter is called at once with null. Other ids
		/// are queued with the Serializer to be resolved once the referenced object has been read.
		/// </summary>
		public override void ReadRef(SetReferencedObjectDelegate method)
		{
			int refId = _reader.ReadInt32();
			if(refId != 0)
				Serializer.AddRefMethod(refId, method);
			else
				method(null);
		}

		/// <summary>
		/// Zero ids are skipped entirely, so nothing is added to the list for a null reference.
		/// </summary>
		public override void ReadRef(IList l)
		{
			int refId = _reader.ReadInt32();
			if(refId != 0)
				Serializer.AddRefList(refId, l);
		}

		/// <summary>
		/// Consumes the end-of-object marker. Any other value means reads and writes have drifted
		/// apart.
		/// </summary>
		public override void ReadEnd()
		{
			if(ReadInt() != OBJECT_END)
				throw new Exception(Localization.Strings.NativeSerializer.InvalidStreamFormat);
		}

		public override Image ReadImage()
		{
			MemoryStream m = ReadStream();
			if(m == null) return null;
			return Image.FromStream(m);
		}

		public override Icon ReadIcon()
		{
			MemoryStream m = ReadStream();
			if(m == null) return null;
			return new Icon(m);
		}

		/// <summary>
		/// Length records start with a kind tag. Absolute lengths store value then unit. Reference
		/// lengths store a dimension then an element array. Expressions store an element count and
		/// then each element with its own tag.
		/// </summary>
		public override LengthBase ReadLength()
		{
			int typ = ReadInt();
			switch(typ)
			{
				case LENGTH_NULL:
					return null;
				case LENGTH_AUTO:
					return LengthBase.Auto;
				case LENGTH_ABS:
					double val = ReadDouble();
					UnitTypeEnum u = (UnitTypeEnum)ReadEnum();
					return new LengthAbs(val, u);
				case LENGTH_REF:
					DimensionEnum de = (DimensionEnum)ReadEnum();
					var list = ReadStructArray<LengthRef.UnitRefElem>();
					return new LengthRef(list, de);
				case LENGTH_EXP:
					var cnt = ReadInt();
					var arr = new object[cnt];
					// Elements are restored in written order as a flat token sequence. Example: a
					// count of 3 with tags EXP_LENGTH, EXP_ADD, EXP_LENGTH rebuilds two nested
					// lengths around the shared Add marker.
					for(int i = 0; i < cnt; i++)
					{
						var et = ReadInt();
						switch(et)
						{
							case EXP_BRACKET:
								arr[i] = LengthExp.Bracket;
								break;
							case EXP_OBJ:
								arr[i] = ReadObject(null, null, null);
								break;
							case EXP_EMPTYARG:
								arr[i] = LengthExp.EmptyArg;
								break;
							case EXP_LENGTH:
								arr[i] = ReadLength();
								break;
							case EXP_MAX:
								// Min and Max are followed by their operand count, which the
								// writer emits right after the tag.
								arr[i] = new LengthExp.OpFunction(LengthExp.Max, ReadInt());
								break;
							case EXP_MIN:
								arr[i] = new LengthExp.OpFunction(LengthExp.Min, ReadInt());
								break;
							case EXP_ADD:
								arr[i] = LengthExp.Add;
								break;
							case EXP_DIV:
								arr[i] = LengthExp.Div;
								break;
							case EXP_MUL:
								arr[i] = LengthExp.Mul;
								break;
							case EXP_PERCENT:
								arr[i] = LengthExp.Percent;
								break;
							case EXP_SUB:
								arr[i] = LengthExp.Sub;
								break;
							case EXP_UNMINUS:
								arr[i] = LengthExp.UnMinus;
								break;
							case EXP_UNPLUS:
								arr[i] = LengthExp.UnPlus;
								break;
							case EXP_UNIT:
								arr[i] = new Unit(ReadLength());
								break;
							default:
								throw new Exception();
						}
					}
					return new LengthExp(arr);
				default:
					throw new Exception();
			}
		}

		/// <summary>
		/// Strings are stored as a byte count plus raw UTF-16 code units, rather than the 7-bit
		/// length and UTF-8 of the base class. Encoding.Unicode also makes ReadChar read 2-byte
		/// UTF-16 units.
		/// </summary>
		class Reader : BinaryReader
		{
			byte[] _buf;
			char[] _chars;

			public Reader(Stream stream)
				: base(stream, Encoding.Unicode)
			{
			}

			/// <summary>
			/// Empty so that disposing or closing this reader does not close the underlying stream
			/// passed to the constructor.
			/// </summary>
			protected override void Dispose(bool disposing)
			{
			}

			// .net BinaryReader uses UTF8 encoding for strings, but we use own approach 
			// that keeps strings as set of UTF16 chars.
			public string ReadString(int count)
			{
				// The buffers are reused across calls and grow only when a longer string arrives.
				// count is in bytes, so the char buffer needs count / 2 slots. Example: 4 bytes
				// give a 2-char string.
				if(_buf == null || _buf.Length < count)
				{
					_buf = new byte[count];
					_chars = new char[count / 2];
				}
				Read(_buf, 0, count);
				Buffer.BlockCopy(_buf, 0, _chars, 0, count);
				return new string(_chars, 0, count / 2);
			}

			public string ReadString()
			{
				// The prefix is a byte count, not a character count, as written by
				// C1BinaryWriter.Writer.Write(string).
				int n = ReadInt32();
				return ReadString(n);
			}
		}
	}
}
