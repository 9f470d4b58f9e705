/*
 * Declares the read side of a property-based binary format. Concrete subclasses supply the
 * primitive reads (numbers, strings, colors, objects, references, images), and the helpers here
 * build arrays, geometry values, a string dictionary, an encoding and a style on top of them. Each
 * collection is read as an Int32 count followed by that many elements, and a count of zero yields
 * null rather than an empty array. Composite values are read field by field in a fixed order that
 * must match the writer's order exactly, because fields are matched by position alone.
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
    internal abstract class C1ReaderBase : C1WriterReaderBase
    {
        /// <summary>
        /// The stream is handed straight to the shared base class; how primitives are decoded from
        /// it is left to the subclass.
        /// </summary>
        public C1ReaderBase(Stream stream) : base(stream) { }

        public abstract void ReadObjType(out String typeName, out Int32 typeId);
        public abstract bool ReadProp();
        public abstract Int32 ReadInt();
        public abstract Int64 ReadInt64();
        public abstract String ReadString();
        public abstract bool ReadBool();
        public abstract Int64 ReadEnum();
        public abstract Double ReadDouble();
        public abstract byte ReadByte();
        public abstract Int16 ReadInt16();
        public abstract UInt32 ReadUint();
        public abstract UInt16 ReadUint16();
        public abstract UInt64 ReadUint64();
        public abstract Single ReadFloat();
        public abstract Decimal ReadDecimal();
        public abstract Color ReadColor();
        public abstract DateTime ReadDateTime();
        public abstract Type ReadType();
        public abstract Char ReadChar();
        public abstract MemoryStream ReadStream();
        /// <summary>
        /// Takes the target by ref so the caller's slot is filled in place; ReadStructArray passes
        /// each new array element, which starts as default(T), so for a reference-type T it starts
        /// as null.
        /// </summary>
        public abstract void ReadStruct<T>(ref T v) where T : IC1NativeSerializable;
        /// <summary>
        /// All three arguments are optional: ReadObjectArray passes none of them, while ReadStyle
        /// passes an existing Style and typeof(Style) as the expected type.
        /// </summary>
        public abstract Object ReadObject(Object v = null, ObjectSerializerBase objectSerializer = null, System.Type type = null);
        public abstract void ReadRef(SetReferencedObjectDelegate method);
        public abstract void ReadRef(IList l);
        public abstract void ReadEnd();
        public abstract Image ReadImage();
        public abstract Icon ReadIcon();
        public abstract LengthBase ReadLength();

        //for read property value and id
        private Int32 _propId;
        /// <summary>
        /// The setter is internal, so only code in this assembly can change the current property
        /// id.
        /// </summary>
        public Int32 PropId { get { return _propId; } internal set { _propId = value; } }

        public Encoding ReadEncoding()
        {
            // Reads a code page number, the form WriteEncodingProp produces from
            // Encoding.CodePage, and resolves it with Encoding.GetEncoding, which throws for a
            // code page the runtime does not know.
            return Encoding.GetEncoding(ReadInt());
        }

        public T[] ReadStructArray<T>() where T : IC1NativeSerializable
        {
            Int32 len = ReadInt();
            // A zero count gives null, not an empty array, so a null array and an empty one
            // written by WriteStructArray both read back as null.
            if (len == 0)
            {
                return null;
            }
            T[] v = new T[len];
            for (Int32 i = 0; i < len; i++)
            {
                ReadStruct(ref v[i]);
            }
            return v;
        }

        public T[] ReadObjectArray<T>()
        {
            Int32 len = ReadInt();
            if (len == 0)
            {
                return null;
            }
            T[] v = new T[len];
            for (Int32 i = 0; i < len; i++)
            {
                // Each element is cast to T, so an object of another type in the stream throws
                // InvalidCastException at that index and the partly filled array is lost.
                v[i] = (T)ReadObject(
                    null, //object v
                    null, //ObjectSerializerBase objectSerializer
                    null  //System.Type type
                );
            }
            return v;
        }

        public Int32[] ReadIntArray()
        {
            Int32 len = ReadInt();
            if (len == 0)
            {
                return null;
            }
            Int32[] v = new Int32[len];
            for (Int32 i = 0; i < len; i++)
            {
                v[i] = ReadInt();
            }
            return v;
        }

        public String[] ReadStringArray()
        {
            Int32 len = ReadInt();
            if (len == 0)
            {
                return null;
            }
            String[] v = new String[len];
            for (Int32 i = 0; i < len; i++)
            {
                v[i] = ReadString();
            }
            return v;
        }

        public Single[] ReadFloatArray()
        {
            Int32 len = ReadInt();
            if (len == 0)
            {
                return null;
            }
            Single[] v = new Single[len];
            for (Int32 i = 0; i < len; i++)
            {
                v[i] = ReadFloat();
            }
            return v;
        }

        public Double[] ReadDoubleArray()
        {
            Int32 len = ReadInt();
            if (len == 0)
            {
                return null;
            }
            Double[] v = new Double[len];
            for (Int32 i = 0; i < len; i++)
            {
                v[i] = ReadDouble();
            }
            return v;
        }

        public Color[] ReadColorArray()
        {
            Int32 len = ReadInt();
            if (len == 0)
            {
                return null;
            }
            Color[] v = new Color[len];
            for (Int32 i = 0; i < len; i++)
            {
                v[i] = ReadColor();
            }
            return v;
        }

        /// <summary>
        /// Returns the raw element list; ReadMatrixObject is the variant that builds a Matrix from
        /// it.
        /// </summary>
        public Single[] ReadMatrix()
        {
            return ReadFloatArray();
        }
        public Matrix ReadMatrixObject()
        {
            // Expects at least six floats in the order Matrix.Elements gives them. WriteMatrix
            // always writes six, writing zeros for a null matrix, so a null matrix comes back as a
            // Matrix whose six elements are all 0 rather than as null. A stored count of zero
            // would leave elements null and make the indexing below throw.
            Single[] elements = ReadFloatArray();
            return new Matrix(elements[0], elements[1], elements[2], elements[3], elements[4], elements[5]);
        }
 
        public RectangleF ReadRectangleF()
        {
            // Fields are read as X, Y, Width, Height, the same order WriteRectangleF writes them;
            // changing either side alone shifts every later value in the stream.
            RectangleF v = new RectangleF();
            v.X = ReadFloat();
            v.Y = ReadFloat();
            v.Width = ReadFloat();
            v.Height = ReadFloat();
            return v;
        }
        public PointF ReadPointF()
        {
            PointF v = new PointF();
            v.X = ReadFloat();
            v.Y = ReadFloat();
            return v;
        }

        public Rectangle ReadRectangle()
        {
            // Same order as ReadRectangleF but with Int32 fields, matching WriteRectangle.
            Rectangle v = new Rectangle();
            v.X = ReadInt();
            v.Y = ReadInt();
            v.Width = ReadInt();
            v.Height = ReadInt();
            return v;
        }

        public Byte[] ReadByteArray()
        {
            Int32 len = ReadInt();
            if (len == 0)
            {
                return null;
            }
            Byte[] v = new Byte[len];
            for (Int32 i = 0; i < len; i++)
            {
                v[i] = ReadByte();
            }
            return v;
        }

        public Char[] ReadCharArray()
        {
            Int32 len = ReadInt();
            if (len == 0)
            {
                return null;
            }
            Char[] v = new Char[len];
            for (Int32 i = 0; i < len; i++)
            {
                v[i] = ReadChar();
            }
            return v;
        }

        public RectangleD ReadRectangleD()
        {
            // Four doubles in the order X, Y, Width, Height, matching WriteRectangleD.
            RectangleD v = new RectangleD();
            v.X = ReadDouble();
            v.Y = ReadDouble();
            v.Width = ReadDouble();
            v.Height = ReadDouble();
            return v;
        }

        public OffsetsD ReadOffsetsD()
        {
            // Sides are read as Left, Top, Right, Bottom, matching WriteOffsetsD.
            OffsetsD v = new OffsetsD();
            v.Left = ReadDouble();
            v.Top = ReadDouble();
            v.Right = ReadDouble();
            v.Bottom = ReadDouble();
            return v;
        }

        public PointD ReadPointD()
        {
            PointD v = new PointD();
            v.X = ReadDouble();
            v.Y = ReadDouble();
            return v;
        }

        public PointD[] ReadPointDArray()
        {
            Int32 len = ReadInt();
            if (len == 0)
            {
                return null;
            }
            PointD[] v = new PointD[len];
            for (Int32 i = 0; i < len; i++)
            {
                v[i] = ReadPointD();
            }
            return v;
        }

        public Rectangle[] ReadRectangleArray()
        {
            Int32 len = ReadInt();
            if (len == 0)
            {
                return null;
            }
            Rectangle[] v = new Rectangle[len];
            for (Int32 i = 0; i < len; i++)
            {
                v[i] = ReadRectangle();
            }
            return v;
        }
        
        public Dictionary<String,String> ReadStringDictionary()
        {
            Int32 len = ReadInt();
            if (len == 0)
            {
                return null;
            }
            // Each entry is a key string followed by its value string, as WriteStringDictionary
            // writes them.
            Dictionary<String, String> v = new Dictionary<String, String>();
            for (Int32 i = 0; i < len; i++)
            {
                string key = ReadString();
                string value = ReadString();
                // Dictionary.Add throws on a repeated key or a null key, so such a stream fails
                // partway through and returns nothing.
                v.Add(key, value);
            }
            return v;
        }

        public Style ReadStyle(Style style)
        {
            // The caller's style is passed as the target object and Style as the expected type,
            // and the result is cast back to Style.
            return (Style)ReadObject(
                style
                , null
                , typeof(Style)
            );
        }
    } //end of class C1ReaderBase
}
