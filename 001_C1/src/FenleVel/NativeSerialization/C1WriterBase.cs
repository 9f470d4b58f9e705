/*
 * Declares the write side of the same property-based binary format that C1ReaderBase reads.
 * Subclasses supply the primitive writes, and this class layers two kinds of helper over them. The
 * property helpers write an Int32 property id and then the value; most come in variants that write
 * nothing at all when the value equals a given default, is null, or is empty, so a reader must
 * keep its default for any id that never appears. The value helpers write composite values field
 * by field and write collections as an Int32 count followed by the elements, with null written as
 * count 0, so null and empty both read back as null.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Text;
using System.Windows.Forms;
using C1.FenleVel;

namespace C1.FenleVel.NativeSerialization
{
    internal abstract class C1WriterBase : C1WriterReaderBase
    {
        /// <summary>
        /// The writeType flag lets callers choose whether type information is emitted for the
        /// object.
        /// </summary>
        public abstract void WriteObjType(object v, Boolean writeType);
        public abstract void WriteInt(int v);
        public abstract void WriteInt64(long v);
        public abstract void WriteString(String v);
        public abstract void WriteBool(Boolean v);
        public abstract void WriteEnum(long v);
        public abstract void WriteDouble(double v);
        public abstract void WriteByte(byte v);
        public abstract void WriteInt16(short v);
        public abstract void WriteUint(uint v);
        public abstract void WriteUint16(ushort v);
        public abstract void WriteUint64(ulong v);
        public abstract void WriteFloat(float v);
        public abstract void WriteDecimal(decimal v);
        public abstract void WriteColor(Color v);
        public abstract void WriteDateTime(DateTime v);
        public abstract void WriteType(Type v);
        public abstract void WriteChar(char v);
        public abstract void WriteStream(Stream v);
        public abstract void WriteStruct<T>(T v) where T : IC1NativeSerializable;
        /// <summary>
        /// Three WriteObject overloads exist, and each WriteObjectProp variant forwards to a
        /// different one: the first for objects that serialize themselves, the second with an
        /// explicit ObjectSerializerBase, the third for arbitrary objects with a flag controlling
        /// whether an unserializable object throws.
        /// </summary>
        public abstract void WriteObject(IC1NativeSerializable v, bool canBeReferenced = true, bool writeType = true);
        public abstract void WriteObject(object v, ObjectSerializerBase objectSerializer, bool canBeReferenced = true, bool writeType = false, bool writeObjectSerializerType = false);
        public abstract void WriteObject(object v, bool canBeReferenced, bool throwExceptionIfCanNotBeSerialized);
        public abstract void WriteRef(object v);
        public abstract void WriteImage(Image v);
        public abstract void WriteIcon(Icon v);
        public abstract void WriteLength(LengthBase v);


        /// <summary>
        /// The stream is passed unchanged to the shared base class.
        /// </summary>
        public C1WriterBase(Stream stream) : base(stream) { }
        //for write property id and property value
        public void WriteImageProp(Int32 id, Image v)
        {
            // Every property helper writes the id before the value; the reader relies on this
            // order to know which property the following value belongs to.
            WriteInt(id);
            WriteImage(v);
        }
        public void WriteImagePropIfNotNull(Int32 id, Image v)
        {
            // When the image is null neither the id nor a value is written, so the property is
            // absent from the stream rather than stored as null.
            if (v != null)
            {
                WriteImageProp(id, v);
            }
        }
        public void WriteIconProp(Int32 id, Icon v)
        {
            WriteInt(id);
            WriteIcon(v);
        }
        public void WriteIconPropIfNotNull(Int32 id, Icon v)
        {
            if (v != null)
            {
                WriteIconProp(id, v);
            }
        }
        public void WriteEncodingProp(Int32 id, Encoding v)
        {
            // Stores only the code page number, which ReadEncoding resolves again; v must not be
            // null, because CodePage is read from it before anything is checked.
            WriteInt(id);
            WriteInt(v.CodePage);
        }
        public void WriteIntProp(Int32 id, Int32 v)
        {
            WriteInt(id);
            WriteInt(v);
        }
        public void WriteIntProp(Int32 id, Int32 v, Int32 def)
        {
            // Skips the property when it equals its default, so the reader must already hold that
            // default. For example, with def 0, a value of 0 writes nothing, while a value of 3
            // writes the id and then 3.
            if (v != def)
            {
                WriteIntProp(id, v);
            }
        }
        public void WriteInt64Prop(Int32 id, Int64 v)
        {
            WriteInt(id);
            WriteInt64(v);
        }

        public void WriteStringProp(Int32 id, String v)
        {
            WriteInt(id);
            WriteString(v);
        }
        public void WriteStringPropIfNotEmpty(Int32 id, String v)
        {
            // Both null and "" are skipped, so a reader cannot tell an empty string from a missing
            // one.
            if (!string.IsNullOrEmpty(v))
            {
                WriteStringProp(id, v);
            }
        }

        public void WriteBoolProp(Int32 id, Boolean v)
        {
            WriteInt(id);
            WriteBool(v);
        }
        public void WriteBoolProp(Int32 id, Boolean v, Boolean def)
        {
            if (v != def)
            {
                WriteBoolProp(id, v);
            }
        }

        public void WriteEnumProp(Int32 id, Int64 v)
        {
            WriteInt(id);
            WriteEnum(v);
        }
        public void WriteEnumProp(Int32 id, Int64 v, Int64 def)
        {
            if (v != def)
            {
                WriteEnumProp(id, v);
            }
        }

        public void WriteDoubleProp(Int32 id, Double v)
        {
            WriteInt(id);
            WriteDouble(v);
        }
        public void WriteDoubleProp(Int32 id, Double v, Double def)
        {
            // Uses !=, so NaN is always written, because NaN != NaN is true even when def is also
            // NaN.
            if (v != def)
            {
                WriteDoubleProp(id, v);
            }
        }

        public void WriteByteProp(Int32 id, byte v)
        {
            WriteInt(id);
            WriteByte(v);
        }
        public void WriteByteProp(Int32 id, byte v, byte def)
        {
            if (v != def)
            {
                WriteByteProp(id, v);
            }
        }

        public void WriteInt16Prop(Int32 id, Int16 v)
        {
            WriteInt(id);
            WriteInt16(v);
        }

        public void WriteUintProp(Int32 id, UInt32 v)
        {
            WriteInt(id);
            WriteUint(v);
        }

        public void WriteUint16Prop(Int32 id, UInt16 v)
        {
            WriteInt(id);
            WriteUint16(v);
        }

        public void WriteUint64Prop(Int32 id, UInt64 v)
        {
            WriteInt(id);
            WriteUint64(v);
        }
        public void WriteUint64Prop(Int32 id, UInt64 v, UInt64 def)
        {
            if (v != def)
            {
                WriteUint64Prop(id, v);
            }
        }

        public void WriteFloatProp(Int32 id, Single v)
        {
            WriteInt(id);
            WriteFloat(v);
        }
        public void WriteFloatProp(Int32 id, Single v, Single def)
        {
            if (v != def)
            {
                WriteFloatProp(id, v);
            }
        }

        public void WriteDecimalProp(Int32 id, Decimal v)
        {
            WriteInt(id);
            WriteDecimal(v);
        }
        public void WriteDecimalProp(Int32 id, Decimal v, Decimal def)
        {
            if (v != def)
            {
                WriteDecimalProp(id, v);
            }
        }

        public void WriteColorProp(Int32 id, Color v)
        {
            WriteInt(id);
            WriteColor(v);
        }
        public void WriteColorProp(Int32 id, Color v, Color def)
        {
            // The comparison goes through Utils.IsColorEquals instead of Color's == operator, so
            // whatever that helper treats as equal to the default is omitted.
            if (!Utils.IsColorEquals(v, def))
            {
                WriteColorProp(id, v);
            }
        }

        public void WriteDateTimeProp(Int32 id, DateTime v)
        {
            WriteInt(id);
            WriteDateTime(v);
        }
        public void WriteDateTimeProp(Int32 id, DateTime v, DateTime def)
        {
            if (v != def)
            {
                WriteDateTimeProp(id, v);
            }
        }

        public void WriteTypeProp(Int32 id, Type v)
        {
            WriteInt(id);
            WriteType(v);
        }
        public void WriteTypePropIfNotNull(Int32 id, Type v)
        {
            if (v != null)
            {
                WriteTypeProp(id, v);
            }
        }
        public void WriteCharProp(Int32 id, Char v)
        {
            WriteInt(id);
            WriteChar(v);
        }
        public void WriteCharProp(Int32 id, Char v, Char def)
        {
            if (v != def)
            {
                WriteCharProp(id, v);
            }
        }

        public void WriteStreamProp(Int32 id, Stream v)
        {
            WriteInt(id);
            WriteStream(v);
        }

        public void WriteStructProp<T>(Int32 id, T v) where T : IC1NativeSerializable
        {
            WriteInt(id);
            WriteStruct(v);
        }
        public void WriteStructProp<T>(Int32 id, T v, T def) where T : IC1NativeSerializable
        {
            // Compares through Equals, which boxes a struct T; for a reference-type T, v must not
            // be null, or the call throws before anything is written.
            if (!v.Equals(def))
            {
                WriteStructProp(id, v);
            }
        }

        public void WriteObjectProp(Int32 id, IC1NativeSerializable v, bool canBeReferenced = true, bool writeType = true)
        {
            WriteInt(id);
            WriteObject(v, canBeReferenced, writeType);
        }
        public void WriteObjectPropIfNotNull(Int32 id, IC1NativeSerializable v, bool canBeReferenced = true, bool writeType = true)
        {
            if (v != null)
            {
                WriteObjectProp(id, v, canBeReferenced, writeType);
            }
        }

        public void WriteObjectProp(Int32 id, object v, ObjectSerializerBase objectSerializer, bool canBeReferenced = true, bool writeType = false, bool writeObjectSerializerType = false)
        {
            WriteInt(id);
            WriteObject(v, objectSerializer, canBeReferenced, writeType, writeObjectSerializerType);
        }

        public void WriteObjectPropIfNotNull(Int32 id, object v, ObjectSerializerBase objectSerializer, bool canBeReferenced = true, bool writeType = false, bool writeObjectSerializerType = false)
        {
            if (v != null)
            {
                WriteObjectProp(id, v, objectSerializer, canBeReferenced, writeType, writeObjectSerializerType);
            }
        }

        public void WriteObjectProp(Int32 id, object v, bool canBeReferenced = true, bool throwExceptionIfCanNotBeSerialized = false)
        {
            WriteInt(id);
            WriteObject(v, canBeReferenced, throwExceptionIfCanNotBeSerialized);
        }
        public void WriteObjectPropIfNotNull(Int32 id, object v, bool canBeReferenced = true, bool throwExceptionIfCanNotBeSerialized = false)
        {
            if (v != null)
            {
                WriteObjectProp(id, v, canBeReferenced, throwExceptionIfCanNotBeSerialized);
            }
        }

        public void WriteRefProp(Int32 id, object v)
        {
            // Unlike the other helpers without an IfNotNull suffix, this one writes nothing for a
            // null reference.
            if (v != null)
            {
                WriteInt(id);
                WriteRef(v);
            }
        }

        public void WriteStructArrayProp<T>(Int32 id, T[] v) where T : IC1NativeSerializable
        {
            // Writes the id even for a null or empty array; WriteStructArray then writes count 0,
            // which ReadStructArray turns into null.
            WriteInt(id);
            WriteStructArray(v);
        }

        public void WriteObjectArrayProp(Int32 id, object[] v, bool itemsCanBeReferenced, bool throwExceptionIfItemCanNotBeSerialized)
        {
            // Null and empty arrays are both skipped entirely, the id included, like the other
            // array property helpers that check Length.
            if (v != null && v.Length > 0)
            {
                WriteInt(id);
                WriteObjectArray(v, itemsCanBeReferenced, throwExceptionIfItemCanNotBeSerialized);
            }
        }

        public void WriteIntArrayProp(Int32 id, Int32[] v)
        {
            if (v != null && v.Length > 0)
            {
                WriteInt(id);
                WriteIntArray(v);
            }
        }

        public void WriteStringArrayProp(Int32 id, String[] v)
        {
            if (v != null && v.Length > 0)
            {
                WriteInt(id);
                WriteStringArray(v);
            }
        }

        public void WriteStringDictionaryProp(Int32 id, Dictionary<String, String> v)
        {
            if (v != null && v.Count > 0)
            {
                WriteInt(id);
                WriteStringDictionary(v);
            }
        }

        public void WriteFloatArrayProp(Int32 id, Single[] v)
        {
            if (v != null && v.Length > 0)
            {
                WriteInt(id);
                WriteFloatArray(v);
            }
        }

        public void WriteDoubleArrayProp(Int32 id, Double[] v)
        {
            if (v != null && v.Length > 0)
            {
                WriteInt(id);
                WriteDoubleArray(v);
            }
        }

        public void WriteColorArrayProp(Int32 id, Color[] v)
        {
            // Unlike most array property helpers, this one always writes the id; a null array
            // becomes count 0.
            WriteInt(id);
            WriteColorArray(v);
        }

        public void WriteRectangleFProp(Int32 id, RectangleF v)
        {
            WriteInt(id);
            WriteRectangleF(v);
        }
        public void WritePointFProp(Int32 id, PointF v)
        {
            WriteInt(id);
            WritePointF(v);
        }

        public void WriteRectangleProp(Int32 id, Rectangle v)
        {
            WriteInt(id);
            WriteRectangle(v);
        }

        public void WriteByteArrayProp(Int32 id, Byte[] v)
        {
            if (v != null && v.Length > 0)
            {
                WriteInt(id);
                WriteByteArray(v);
            }
        }

        public void WriteCharArrayProp(Int32 id, Char[] v)
        {
            if (v != null && v.Length > 0)
            {
                WriteInt(id);
                WriteCharArray(v);
            }
        }

        public void WriteRectangleDProp(Int32 id, RectangleD v)
        {
            WriteInt(id);
            WriteRectangleD(v);
        }
        public void WriteRectangleDPropIfNotEmpty(int id, RectangleD v)
        {
            // The rectangle counts as empty only when all four fields are exactly 0. For example,
            // (0, 0, 0, 5) is written, but (0, 0, 0, 0) is skipped.
            if (v.X!=0 || v.Y!=0 || v.Width!=0 || v.Height!=0)
            {
                WriteRectangleDProp(id, v);
            }
            
        }

        public void WriteOffsetsDProp(Int32 id, OffsetsD v)
        {
            WriteInt(id);
            WriteOffsetsD(v);
        }
        public void WriteOffsetsDPropIfNotEmpty(int id, OffsetsD v)
        {
            // Emptiness is decided by OffsetsD.IsEmpty, not by a field check here.
            if (!v.IsEmpty)
            {
                WriteOffsetsDProp(id, v);
            }

        }

        public void WritePointDProp(Int32 id, PointD v)
        {
            WriteInt(id);
            WritePointD(v);
        }

        public void WritePointDArrayProp(Int32 id, PointD[] v)
        {
            if (v != null && v.Length > 0)
            {
                WriteInt(id);
                WritePointDArray(v);
            }
        }


        public void WriteListPropIfNotEmpty(int id, IList v, ObjectSerializerBase objectSerializer, bool canBeReferenced = true)
        {
            // A list is written through the explicit-serializer overload with writeType and
            // writeObjectSerializerType both false, and only when it has at least one item.
            if (v != null && v.Count > 0)
            {
                WriteObjectProp(id, v, objectSerializer, canBeReferenced, false, false);
            }
        }

        public void WriteStylePropIfNotEmpty(int id, Style style)
        {
            // The style is written only when it is non-null and its ShouldSerialize returns true;
            // the two flags passed are true and false.
            if (style != null && style.ShouldSerialize())
            {
                WriteObjectProp(id, style, true, false);
            }
        }

        public void WriteRectangleArrayProp(Int32 id, Rectangle[] v)
        {
            if(v!=null && v.Length>0)
            {
                WriteInt(id);
                WriteRectangleArray(v);
            }
        }


        //for write property value without id
        public void WriteStructArray<T>(T[] v) where T : IC1NativeSerializable
        {
            // A null array is written as count 0, the same as an empty array, and both read back
            // as null.
            if (v == null)
            {
                WriteInt(0);
                return;
            }
            WriteInt(v.Length);
            foreach (T t in v)
            {
                WriteStruct(t);
            }
        }

        public void WriteObjectArray(Object[] v, bool itemsCanBeReferenced, bool throwExceptionIfItemCanNotBeSerialized)
        {
            if (v == null)
            {
                WriteInt(0);
                return;
            }
            WriteInt(v.Length);
            for (int i = 0; i < v.Length; i++)
            {
                // Each item goes through the overload whose third flag decides whether an
                // unserializable item throws.
                WriteObject(v[i], itemsCanBeReferenced, throwExceptionIfItemCanNotBeSerialized);
            }
        }

        public void WriteIntArray(Int32[] v)
        {
            if (v == null)
            {
                WriteInt(0);
                return;
            }
            WriteInt(v.Length);
            for (int i = 0; i < v.Length; i++)
            {
                WriteInt(v[i]);
            }
        }

        public void WriteStringArray(String[] v)
        {
            if (v == null)
            {
                WriteInt(0);
                return;
            }
            WriteInt(v.Length);
            for (int i = 0; i < v.Length; i++)
            {
                WriteString(v[i]);
            }
        }

        public void WriteStringDictionary(Dictionary<String, String> v)
        {
            if (v == null)
            {
                WriteInt(0);
                return;
            }
            // Entries are written in the dictionary's enumeration order, key string then value
            // string, and the count comes first so the reader knows how many pairs follow.
            WriteInt(v.Count);
            foreach (KeyValuePair<String, String> pair in v)
            {
                WriteString(pair.Key);
                WriteString(pair.Value);
            }
        }

        public void WriteFloatArray(Single[] v)
        {
            if (v == null)
            {
                WriteInt(0);
                return;
            }
            WriteInt(v.Length);
            for (int i = 0; i < v.Length; i++)
            {
                WriteFloat(v[i]);
            }
        }

        public void WriteDoubleArray(Double[] v)
        {
            if (v == null)
            {
                WriteInt(0);
                return;
            }
            WriteInt(v.Length);
            for (int i = 0; i < v.Length; i++)
            {
                WriteDouble(v[i]);
            }
        }

        public void WriteColorArray(Color[] v)
        {
            if (v == null)
            {
                WriteInt(0);
                return;
            }
            WriteInt(v.Length);
            for (int i = 0; i < v.Length; i++)
            {
                WriteColor(v[i]);
            }
        }
        /// <summary>
        /// Six zeros, written in place of a null matrix so that ReadMatrixObject always finds six
        /// elements to index.
        /// </summary>
        private static readonly Single[] s_EmptyTransformElements = new Single[6];

        public void WriteMatrix(Matrix v)
        {
            // A null matrix is stored as six zeros instead of as count 0; it therefore reads back
            // as an all-zero Matrix, not as null.
            if (v == null)
            {
                WriteFloatArray(s_EmptyTransformElements);
                return;
            }
            // Matrix.Elements gives the six affine elements in the order the Matrix constructor
            // used by ReadMatrixObject takes them.
            WriteFloatArray(v.Elements);
        }

        public void WriteRectangleF(RectangleF v)
        {
            // Fields are written as X, Y, Width, Height; ReadRectangleF reads them in the same
            // order.
            WriteFloat(v.X);
            WriteFloat(v.Y);
            WriteFloat(v.Width);
            WriteFloat(v.Height);
        }
        public void WritePointF(PointF v)
        {
            WriteFloat(v.X);
            WriteFloat(v.Y);
        }

        public void WriteRectangle(Rectangle v)
        {
            // Int32 counterpart of WriteRectangleF, in the same field order, read back by
            // ReadRectangle.
            WriteInt(v.X);
            WriteInt(v.Y);
            WriteInt(v.Width);
            WriteInt(v.Height);
        }

        public void WriteByteArray(Byte[] v)
        {
            if (v == null)
            {
                WriteInt(0);
                return;
            }
            WriteInt(v.Length);
            for (int i = 0; i < v.Length; i++)
            {
                WriteByte(v[i]);
            }
        }

        public void WriteCharArray(Char[] v)
        {
            if (v == null)
            {
                WriteInt(0);
                return;
            }
            WriteInt(v.Length);
            for (int i = 0; i < v.Length; i++)
            {
                WriteChar(v[i]);
            }
        }

        public void WriteRectangleD(RectangleD v)
        {
            // Four doubles in the order X, Y, Width, Height, matching ReadRectangleD.
            WriteDouble(v.X);
            WriteDouble(v.Y);
            WriteDouble(v.Width);
            WriteDouble(v.Height);
        }
        public void WriteOffsetsD(OffsetsD v)
        {
            // Sides are written as Left, Top, Right, Bottom, the order ReadOffsetsD expects.
            WriteDouble(v.Left);
            WriteDouble(v.Top);
            WriteDouble(v.Right);
            WriteDouble(v.Bottom);
        }

        public void WritePointD(PointD v)
        {
            WriteDouble(v.X);
            WriteDouble(v.Y);
        }

        public void WritePointDArray(PointD[] v)
        {
            if (v == null)
            {
                WriteInt(0);
                return;
            }
            // The count is followed by each point as two doubles, X then Y, matching
            // ReadPointDArray.
            WriteInt(v.Length);
            for (int i = 0; i < v.Length; i++)
            {
                WritePointD(v[i]);
            }
        }

        public void WriteRectangleArray(Rectangle[] v)
        {
            if (v == null)
            {
                WriteInt(0);
                return;
            }
            // The count is followed by each rectangle as four Int32 values, matching
            // ReadRectangleArray.
            WriteInt(v.Length);
            for (int i = 0; i < v.Length; i++)
            {
                WriteRectangle(v[i]);
            }
        }


    } //end of class C1WriterBase
} //end of namespace
