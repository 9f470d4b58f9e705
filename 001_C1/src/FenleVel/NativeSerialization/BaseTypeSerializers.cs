/*
 * Writes and reads base-library and GDI+ objects field by field through C1WriterBase and
 * C1ReaderBase, and each class exposes one shared Instance. Each Deserialize must read values in
 * exactly the order its Serialize wrote them. Most of them register the rebuilt object with
 * reader.Serializer.AddRef under refId, so later references to that id resolve to it. The brush
 * serializers nest the Blend and ColorBlend serializers through WriteObject and ReadObject. The
 * list serializers share one read flow: read the type header, resolve the target with CheckObject,
 * push it, clear and refill it, then pop it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.ComponentModel;
using C1.FenleVel.Util;
using System.Collections;
using System.Collections.Specialized;

namespace C1.FenleVel.NativeSerialization
{
    /// <summary>
    /// Writes a StringCollection as a count followed by that many strings.
    /// </summary>
    internal class StringCollectionSerializer : ObjectSerializerBase
    {
        [System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = true)]
        [SmartAssembly.Attributes.DoNotObfuscate]
        public readonly static StringCollectionSerializer Instance = new StringCollectionSerializer();

        //Serializer
        public StringCollectionSerializer() { }

        public override void Serialize(C1WriterBase writer, object o, bool writeType)
        {
            StringCollection col = (StringCollection)o;
            // The count goes first so Deserialize knows how many strings to read; an empty
            // collection writes just 0 and nothing else.
            writer.WriteInt(col.Count);
            for (int i = 0; i < col.Count; ++i)
                writer.WriteString(col[i]);
        }

        public override void Deserialize(C1ReaderBase reader, Type type, int refId, ref object o)
        {
            // Reuses a collection passed in through o and creates one only when o is null; the
            // Clear below drops any earlier contents so the result matches the stream exactly.
            if (o == null)
                o = new StringCollection();

            StringCollection col = (StringCollection)o;
            int count = reader.ReadInt();
            col.Clear();
            for (int i = 0; i < count; ++i)
                col.Add(reader.ReadString());

            // Registered after filling, so anything that later refers to refId gets the complete
            // collection.
            reader.Serializer.AddRef(refId, o);
        }
    }

    internal class VersionSerializer : ObjectSerializerBase
    {
        [System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = true)]
        [SmartAssembly.Attributes.DoNotObfuscate]
        public readonly static VersionSerializer Instance = new VersionSerializer();

        //Serializer
        public VersionSerializer() { }

        public override void Serialize(C1WriterBase writer, object o, bool writeType)
        {
            Version version = (Version)o;
            writer.WriteString(o.ToString());
        }

        public override void Deserialize(C1ReaderBase reader, Type type, int refId, ref object o)
        {
            string str = reader.ReadString();
            // Unlike the collection serializers, this always replaces o with a new instance.
            o = new Version(str);
            reader.Serializer.AddRef(refId, o);
        }
    }

    internal class FontSerializer : ObjectSerializerBase
    {
        #region ** fields

        [System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = true)]
        [SmartAssembly.Attributes.DoNotObfuscate]
        public static readonly FontSerializer Instance = new FontSerializer();

        #endregion

        #region ** Serializer
        public FontSerializer()
        { }

        public override void Serialize(C1WriterBase writer, object o, bool writeType)
        {
            Font font = (Font)o;
            // The Font TypeConverter is used with the invariant culture, so the written text does
            // not depend on the machine's culture settings.
            string str = TypeDescriptor.GetConverter(typeof(Font)).ConvertToString(null, System.Globalization.CultureInfo.InvariantCulture, font);
            writer.WriteString(str);
        }

        public override void Deserialize(C1ReaderBase reader, Type type, int refId, ref object o)
        {
            o = reader.ReadString();
            reader.Serializer.AddRef(refId, o);
        }

        #endregion
    }


    #region ** brushes

    /// <summary>
    /// A solid brush is stored as its single color.
    /// </summary>
    internal class SolidBrushSerializer : ObjectSerializerBase
    {
        #region ** fields

        [System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = true)]
        [SmartAssembly.Attributes.DoNotObfuscate]
        public static readonly SolidBrushSerializer Instance = new SolidBrushSerializer();

        #endregion

        #region ** Serializer
        public SolidBrushSerializer()
        { }

        public override void Serialize(C1WriterBase writer, object o, bool writeType)
        {
            SolidBrush solidBrush = (SolidBrush)o;
            writer.WriteColor(solidBrush.Color);
        }

        public override void Deserialize(C1ReaderBase reader, Type type, int refId, ref object o)
        {
            o = new SolidBrush(reader.ReadColor());
            reader.Serializer.AddRef(refId, o);
        }
        #endregion
    }

    internal class HatchBrushSerializer : ObjectSerializerBase
    {
        #region ** fields

        [System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = true)]
        [SmartAssembly.Attributes.DoNotObfuscate]
        public static readonly HatchBrushSerializer Instance = new HatchBrushSerializer();

        #endregion

        #region ** Serializer
        public HatchBrushSerializer()
        { }

        public override void Serialize(C1WriterBase writer, object o, bool writeType)
        {
            HatchBrush hatchBrush = (HatchBrush)o;
            writer.WriteColor(hatchBrush.BackgroundColor);
            writer.WriteColor(hatchBrush.ForegroundColor);
            // HatchStyle is written as its integer value and cast back on read.
            writer.WriteEnum((int)hatchBrush.HatchStyle);
        }

        public override void Deserialize(C1ReaderBase reader, Type type, int refId, ref object o)
        {
            // Background is read before foreground to match the write order; the HatchBrush
            // constructor takes the foreground first, so the colors appear swapped in the call
            // below.
            Color backColor = reader.ReadColor();
            Color foreColor = reader.ReadColor();
            HatchStyle style = (HatchStyle)reader.ReadEnum();
            o = new HatchBrush(style, foreColor, backColor);
            reader.Serializer.AddRef(refId, o);
        }

        #endregion
    }

    /// <summary>
    /// A Blend is written as two float arrays, factors first and then positions.
    /// </summary>
    internal class BlendSerializer : ObjectSerializerBase
    {
        #region ** fields

        [System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = true)]
        [SmartAssembly.Attributes.DoNotObfuscate]
        public static readonly BlendSerializer Instance = new BlendSerializer();

        #endregion

        #region ** Serializer

        public BlendSerializer()
        { }

        public override void Serialize(C1WriterBase writer, object o, bool writeType)
        {
            Blend blend = (Blend)o;
            writer.WriteFloatArray(blend.Factors);
            writer.WriteFloatArray(blend.Positions);
        }

        public override void Deserialize(C1ReaderBase reader, Type type, int refId, ref object o)
        {
            float[] factors = reader.ReadFloatArray();
            float[] positions = reader.ReadFloatArray();

            // Blend(count) only allocates Factors and Positions of that length, so the values are
            // copied in one by one; positions is indexed with the factors bound, so both arrays
            // must have the same length, as they do when both come from one Blend.
            Blend blend = new System.Drawing.Drawing2D.Blend(factors.Length);
            for (int i = 0; i < factors.Length; ++i)
            {
                blend.Factors[i] = factors[i];
                blend.Positions[i] = positions[i];
            }
            o = blend;

            reader.Serializer.AddRef(refId, o);
        }

        #endregion
    }


    /// <summary>
    /// A ColorBlend is written as a color array followed by a float array of positions.
    /// </summary>
    internal class ColorBlendSerializer : ObjectSerializerBase
    {
        #region ** fields

        [System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = true)]
        [SmartAssembly.Attributes.DoNotObfuscate]
        public static readonly ColorBlendSerializer Instance = new ColorBlendSerializer();

        #endregion

        #region ** Serializer

        public ColorBlendSerializer()
        { }

        public override void Serialize(C1WriterBase writer, object o, bool writeType)
        {
            ColorBlend blend = (ColorBlend)o;
            writer.WriteColorArray(blend.Colors);
            writer.WriteFloatArray(blend.Positions);
        }

        public override void Deserialize(C1ReaderBase reader, Type type, int refId, ref object o)
        {
            Color[] colors = reader.ReadColorArray();
            float[] positions = reader.ReadFloatArray();

            // ColorBlend(count) only sizes Colors and Positions, so the values are copied in
            // afterwards; positions must be at least as long as colors.
            ColorBlend blend = new ColorBlend(colors.Length);
            for (int i = 0; i < colors.Length; ++i)
            {
                blend.Colors[i] = colors[i];
                blend.Positions[i] = positions[i];
            }
            o = blend;

            reader.Serializer.AddRef(refId, o);
        }

        #endregion
    }


    internal class LinearGradientBrushSerializer : ObjectSerializerBase
    {
        #region ** fields

        [System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = true)]
        [SmartAssembly.Attributes.DoNotObfuscate]
        public static readonly LinearGradientBrushSerializer Instance = new LinearGradientBrushSerializer();

        #endregion

        #region ** Serializer

        public LinearGradientBrushSerializer()
        { }

        public override void Serialize(C1WriterBase writer, object o, bool writeType)
        {
            LinearGradientBrush brush = (LinearGradientBrush)o;

            // Field order is the contract with Deserialize: transform, linear colors, rectangle,
            // blend, gamma flag, optional interpolation colors, wrap mode.
            writer.WriteMatrix(brush.Transform);
            writer.WriteColorArray(brush.LinearColors);
            writer.WriteRectangleF(brush.Rectangle);
            writer.WriteObject(brush.Blend, BlendSerializer.Instance);
            writer.WriteBool(brush.GammaCorrection);
            // Interpolation colors are written only when GraphicsUtils reports that the brush has
            // them; otherwise a null object fills the same slot, so the reader still finds an
            // entry there and gets null back.
            if (GraphicsUtils.IsLinearGradientBrushHasInterpolationColors(brush)
                && brush.InterpolationColors != null)
                writer.WriteObject(brush.InterpolationColors, ColorBlendSerializer.Instance);
            else writer.WriteObject(null);
            writer.WriteEnum((int)brush.WrapMode);
        }

        public override void Deserialize(C1ReaderBase reader, Type type, int refId, ref object o)
        {
            float[] matrix = reader.ReadMatrix();
            // The brush is rebuilt from a rectangle, colors and an angle instead of assigning the
            // matrix; GraphicsUtils recovers the angle from matrix elements 1 to 5, and the factor
            // 180/π turns it into degrees, e.g. π/2 becomes 90.
            double angle = GraphicsUtils.GetAngleFromTransformMatrix(matrix[1], matrix[2], matrix[3], matrix[4], matrix[5]) * 180 / Math.PI;

            Color[] colors = reader.ReadColorArray();
            // Only the first two entries of the color array are used; the rectangle is read here,
            // between the colors and the blend, to match the write order.
            LinearGradientBrush brush = new LinearGradientBrush(reader.ReadRectangleF(), colors[0], colors[1], (float)angle);

            //Blend Blend
            Blend blend = (Blend)reader.ReadObject(null, BlendSerializer.Instance, null);
            // When the blend is null, the constructor's default blend stays in place.
            if (blend != null)
                brush.Blend = blend;

            brush.GammaCorrection = reader.ReadBool();

            // This null check pairs with the null that Serialize writes when the brush has no
            // interpolation colors.
            ColorBlend colorBlend = (ColorBlend)reader.ReadObject(null, ColorBlendSerializer.Instance, null);
            if (colorBlend != null)
                brush.InterpolationColors = colorBlend;

            brush.WrapMode = (WrapMode)reader.ReadEnum();

            o = brush;
            reader.Serializer.AddRef(refId, o);
        }

        #endregion
    }

    /// <summary>
    /// Writes a path gradient brush as blend, center color and point, focus scales, interpolation
    /// colors, rectangle, surround colors, transform and wrap mode.
    /// </summary>
    internal class PathGradientBrushSerializer : ObjectSerializerBase
    {
        #region ** fields

        [System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = true)]
        [SmartAssembly.Attributes.DoNotObfuscate]
        public static readonly PathGradientBrushSerializer Instance = new PathGradientBrushSerializer();

        #endregion

        #region ** Serializer

        public PathGradientBrushSerializer()
        { }

        public override void Serialize(C1WriterBase writer, object o, bool writeType)
        {
            PathGradientBrush brush = (PathGradientBrush)o;

            writer.WriteObject(brush.Blend, BlendSerializer.Instance);
            writer.WriteColor(brush.CenterColor);
            writer.WritePointF(brush.CenterPoint);
            writer.WritePointF(brush.FocusScales);
            // If reading InterpolationColors throws, a null object is written instead, so the
            // stream layout stays the same for the reader.
            try
            {
                writer.WriteObject(brush.InterpolationColors, ColorBlendSerializer.Instance);
            }
            catch { writer.WriteObject(null); }
            writer.WriteRectangleF(brush.Rectangle);

            writer.WriteColorArray(brush.SurroundColors);
            writer.WriteMatrix(brush.Transform);
            writer.WriteEnum((int)brush.WrapMode);
        }

        public override void Deserialize(C1ReaderBase reader, Type type, int refId, ref object o)
        {
            // Starts from a brush built on an empty point array and then sets each property from
            // the stream.
            PathGradientBrush brush = new PathGradientBrush(new PointF[] { });

            brush.Blend = (Blend)reader.ReadObject(null, BlendSerializer.Instance, typeof(Blend));
            brush.CenterColor = reader.ReadColor();
            brush.CenterPoint = reader.ReadPointF();
            brush.FocusScales = reader.ReadPointF();

            ColorBlend blend = (ColorBlend)reader.ReadObject(null, ColorBlendSerializer.Instance, typeof(ColorBlend));
            if (blend != null)
                brush.InterpolationColors = blend;

            // PathGradientBrush.Rectangle has no setter, so the value is read and dropped only to
            // keep the fields after it aligned.
            reader.ReadRectangleF();

            brush.SurroundColors = reader.ReadColorArray();
            // ReadMatrixObject returns a Matrix that can be assigned directly, while the linear
            // brush reads its transform as a float array.
            brush.Transform = reader.ReadMatrixObject();
            brush.WrapMode = (WrapMode)reader.ReadEnum();

            o = brush;
            reader.Serializer.AddRef(refId, o);
        }

        #endregion
    }


    /// <summary>
    /// Writes a texture brush as its image, its transform and its wrap mode.
    /// </summary>
    internal class TextureBrushSerializer : ObjectSerializerBase
    {
        #region ** fields

        [System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = true)]
        [SmartAssembly.Attributes.DoNotObfuscate]
        public static readonly TextureBrushSerializer Instance = new TextureBrushSerializer();

        #endregion

        #region ** Serializer
        public TextureBrushSerializer()
        { }

        public override void Serialize(C1WriterBase writer, object o, bool writeType)
        {
            TextureBrush brush = (TextureBrush)o;

            writer.WriteImage(brush.Image);
            writer.WriteMatrix(brush.Transform);
            writer.WriteEnum((int)brush.WrapMode);
        }

        public override void Deserialize(C1ReaderBase reader, Type type, int refId, ref object o)
        {
            // The image is read first because the TextureBrush constructor needs it.
            TextureBrush brush = new TextureBrush(reader.ReadImage());
            brush.Transform = reader.ReadMatrixObject();
            brush.WrapMode = (WrapMode)reader.ReadEnum();

            o = brush;
            reader.Serializer.AddRef(refId, o);
        }
        #endregion
    }
    #endregion

    #region ** lists

    /// <summary>
    /// Writes a list as a type header, a count and its items; subclasses change how the items are
    /// written through the three properties below.
    /// </summary>
    internal class ListSerializer : ObjectSerializerBase
    {
        #region ** fields

        [System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = true)]
        [SmartAssembly.Attributes.DoNotObfuscate]
        public static readonly ListSerializer Instance = new ListSerializer();

        #endregion

        #region ** Serializer
        public ListSerializer()
        { }

        /// <summary>
        /// Passed to WriteObject for each item when the items are written in full.
        /// </summary>
        protected virtual bool ItemsCanBeReferenced => true;
        /// <summary>
        /// When true, items go through WriteRef and ReadRef instead of being written as full
        /// objects.
        /// </summary>
        protected virtual bool ItemsAreReferences => false;
        /// <summary>
        /// Passed through to WriteObject as its third argument for each item.
        /// </summary>
        protected virtual bool ThrowExceptionIfItemCanNotBeSerialized => true;

        public override void Serialize(C1WriterBase writer, object o, bool writeType)
        {
            IList list = (IList)o;
            // This type header is what ReadObjType reads back in Deserialize.
            writer.WriteObjType(o, writeType);
            writer.WriteInt(list.Count);
            if (ItemsAreReferences)
            {
                for (int i = 0; i < list.Count; ++i)
                    writer.WriteRef(list[i]);
            }
            else
            {
                for (int i = 0; i < list.Count; ++i)
                    writer.WriteObject(list[i], ItemsCanBeReferenced, ThrowExceptionIfItemCanNotBeSerialized);
            }
        }

        public override void Deserialize(C1ReaderBase reader, Type type, int refId, ref object o)
        {
            string name;
            int key;
            // Reads back the type header that WriteObjType wrote.
            reader.ReadObjType(out name, out key);

            bool fromSerializer;
            // CheckObject resolves the name and key against type and may replace o.
            reader.Serializer.CheckObject(name, key, type, ref o, out fromSerializer);
            // When fromSerializer is false, the list stays pushed while its items are read and is
            // popped at the end; the push and the pop must stay paired.
            if (!fromSerializer) reader.Serializer.PushDeserializedObject(o);

            IList list = (IList)o;
            // Cleared and registered before any items are read, so an item that refers back to
            // this list by refId gets this same instance.
            list.Clear();
            reader.Serializer.AddRef(refId, o);
            int count = reader.ReadInt();
            if (ItemsAreReferences)
            {
                for (int i = 0; i < count; ++i)
                    reader.ReadRef(list);
            }
            else
            {
                for (int i = 0; i < count; ++i)
                    list.Add(reader.ReadObject());
            }

            if (!fromSerializer) reader.Serializer.PopDeserializedObject();
        }
        #endregion
    }

    /// <summary>
    /// Each item is written and read as a reference through WriteRef and ReadRef instead of as a
    /// full object.
    /// </summary>
    internal class ListRefsSerializer : ListSerializer
    {
        #region ** fields

        [System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = true)]
        [SmartAssembly.Attributes.DoNotObfuscate]
        public new static readonly ListRefsSerializer Instance = new ListRefsSerializer();

        #endregion

        protected override bool ItemsCanBeReferenced => false;
        protected override bool ItemsAreReferences => true;
    }

    /// <summary>
    /// Items are written as full objects with referencing turned off in WriteObject.
    /// </summary>
    internal class ListItemsNoReferencedSerializer : ListSerializer
    {
        #region ** fields

        [System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = true)]
        [SmartAssembly.Attributes.DoNotObfuscate]
        public new static readonly ListItemsNoReferencedSerializer Instance = new ListItemsNoReferencedSerializer();

        #endregion

        protected override bool ItemsCanBeReferenced => false;
        protected override bool ItemsAreReferences => false;
    }

    #endregion

    #region ** some special collections

    /// <summary>
    /// Uses the ListSerializer stream layout; on read, items are appended with AddWhenDeserialize,
    /// which skips FastList's sorted insert, so the list keeps the written order.
    /// </summary>
    internal class FastListSerializer : ListSerializer
    {
        #region ** fields

        [System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = true)]
        [SmartAssembly.Attributes.DoNotObfuscate]
        public new static readonly FastListSerializer Instance = new FastListSerializer();

        #endregion

        public override void Deserialize(C1ReaderBase reader, Type type, int refId, ref object o)
        {
            string name;
            int key;
            reader.ReadObjType(out name, out key);

            bool fromSerializer;
            reader.Serializer.CheckObject(name, key, type, ref o, out fromSerializer);
            if (!fromSerializer) reader.Serializer.PushDeserializedObject(o);

            FastList list = (FastList)o;
            list.Clear();
            reader.Serializer.AddRef(refId, o);
            int count = reader.ReadInt();
            if (ItemsAreReferences)
            {
                for (int i = 0; i < count; ++i)
                    reader.ReadRef(list);
            }
            else
            {
                for (int i = 0; i < count; ++i)
                    list.AddWhenDeserialize(reader.ReadObject());
            }

            if (!fromSerializer) reader.Serializer.PopDeserializedObject();
        }

        #region Serializer Implementation
        public FastListSerializer()
        { }
        #endregion
    }

    /// <summary>
    /// Same flow as ListSerializer, but it also attaches the collection to the serializer's
    /// ParentObject and appends items without a sorted insert.
    /// </summary>
    internal class OwnedCollectionBaseSerializer : ListSerializer
    {
        #region ** fields

        [System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = true)]
        [SmartAssembly.Attributes.DoNotObfuscate]
        public new static readonly OwnedCollectionBaseSerializer Instance = new OwnedCollectionBaseSerializer();

        #endregion

        public override void Deserialize(C1ReaderBase reader, Type type, int refId, ref object o)
        {
            string name;
            int key;
            reader.ReadObjType(out name, out key);

            bool fromSerializer;
            reader.Serializer.CheckObject(name, key, type, ref o, out fromSerializer);
            if (!fromSerializer) reader.Serializer.PushDeserializedObject(o);

            OwnedCollectionBase list = (OwnedCollectionBase)o;
            // Owner is set before Clear and before any items are added.
            list.Owner = reader.Serializer.ParentObject;
            list.Clear();
            reader.Serializer.AddRef(refId, o);
            int count = reader.ReadInt();
            if (ItemsAreReferences)
            {
                for (int i = 0; i < count; ++i)
                    reader.ReadRef(list);
            }
            else
            {
                for (int i = 0; i < count; ++i)
                    list.AddWhenDeserialize(reader.ReadObject());
            }

            if (!fromSerializer) reader.Serializer.PopDeserializedObject();
        }
    }

    /// <summary>
    /// The owned-collection version of ListRefsSerializer: items are written and read as
    /// references.
    /// </summary>
    internal class OwnedCollectionBaseRefsSerializer : OwnedCollectionBaseSerializer
    {
        #region ** fields

        [System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = true)]
        [SmartAssembly.Attributes.DoNotObfuscate]
        public new static readonly OwnedCollectionBaseRefsSerializer Instance = new OwnedCollectionBaseRefsSerializer();

        #endregion

        protected override bool ItemsCanBeReferenced => false;
        protected override bool ItemsAreReferences => true;
    }

    /// <summary>
    /// The owned-collection version of ListItemsNoReferencedSerializer: items are written in full
    /// with referencing turned off.
    /// </summary>
    internal class OwnedCollectionBaseItemsNoReferencedSerializer : OwnedCollectionBaseSerializer
    {
        #region ** fields

        [System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = true)]
        [SmartAssembly.Attributes.DoNotObfuscate]
        public new static readonly OwnedCollectionBaseItemsNoReferencedSerializer Instance = new OwnedCollectionBaseItemsNoReferencedSerializer();

        #endregion

        protected override bool ItemsCanBeReferenced => false;
        protected override bool ItemsAreReferences => false;
    }



    /// <summary>
    /// Writes the _first and _last fields of a CodeRange as two unsigned 16-bit values.
    /// </summary>
    internal class CodeRangeSerializer : ObjectSerializerBase
    {
        #region ** fields

        [System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = true)]
        [SmartAssembly.Attributes.DoNotObfuscate]
        public static readonly CodeRangeSerializer Instance = new CodeRangeSerializer();

        #endregion

        #region serializer

        public CodeRangeSerializer()
        { }

        public override void Serialize(C1WriterBase writer, object o, bool writeType)
        {
            C1.Util.CodeRange range = (C1.Util.CodeRange)o;
            writer.WriteUint16(range._first);
            writer.WriteUint16(range._last);
        }

        public override void Deserialize(C1ReaderBase reader, Type type, int refId, ref object o)
        {
            // Fills a CodeRange passed in through o, or creates one when o holds none.
            C1.Util.CodeRange range = o as C1.Util.CodeRange;
            if (range == null)
            {
                range = new C1.Util.CodeRange();
                o = range;
            }

            range._first = reader.ReadUint16();
            range._last = reader.ReadUint16();
        }
        #endregion
    }
    #endregion

    #region ** special objects

    /// <summary>
    /// Writes a TelviLor's fragments grouped by page: the page count, then for each page a fragment
    /// count and each fragment.
    /// </summary>
    internal class DocumentFragmentsSerializer : ObjectSerializerBase
    {
        #region ** fields

        [System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = true)]
        [SmartAssembly.Attributes.DoNotObfuscate]
        public static readonly DocumentFragmentsSerializer Instance = new DocumentFragmentsSerializer();

        #endregion

        #region ** Serializer
        public DocumentFragmentsSerializer()
        { }

        /// <summary>
        /// Recursively adds a fragment and then its descendants, depth first, to the Fragments list
        /// of each one's own RenderObject.
        /// </summary>
        void AddFragmentToRenderObject(RenderFragment rf)
        {
            rf.RenderObject.Fragments.AddWhenDeserialize(rf);
            if (rf.HasChildren)
            {
                foreach (RenderFragment child in rf.Children)
                {
                    AddFragmentToRenderObject(child);
                }
            }
        }

        public override void Serialize(C1WriterBase writer, object o, bool writeType)
        {
            TelviLor doc = (TelviLor)o;
            writer.WriteInt(doc.Pages.Count);
            foreach (C1Page p in doc.Pages)
            {
                writer.WriteInt(p.Fragments.Count);
                foreach (RenderFragment rf in p.Fragments)
                {
                    // Each fragment is written as a referenceable object, with an exception raised
                    // if it can't be serialized (the same two flags ListSerializer passes).
                    writer.WriteObject(rf, true, true);
                }
            }
        }

        public override void Deserialize(C1ReaderBase reader, Type type, int refId, ref object o)
        {
            // Expects o to already hold the document; this only re-links the fragments it reads
            // and creates nothing.
            TelviLor doc = (TelviLor)o;
            int pageCount = reader.ReadInt();
            for (int i = 0; i < pageCount; ++i)
            {
                int renderObjsCount = reader.ReadInt();
                for (int j = 0; j < renderObjsCount; ++j)
                {
                    RenderFragment rf = (RenderFragment)reader.ReadObject();
                    // The page comes from the fragment itself, not from the loop index. Only
                    // top-level fragments are added to pages; their children go only into render
                    // objects through AddFragmentToRenderObject.
                    rf.Page.Fragments.AddWhenDeserialize(rf);
                    AddFragmentToRenderObject(rf);
                }
            }
        }
        #endregion
    }
    #endregion

}
