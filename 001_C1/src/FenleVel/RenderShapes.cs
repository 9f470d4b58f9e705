/*
 * Defines shape geometry objects and the base render classes that draw them. A RenderShapeBase
 * creates its ShapeProps through the abstract CreateProps during InitRenderObject, and afterwards
 * copies into, serializes and deserializes that same instance. At draw time it turns the style's
 * shape line and shadow settings into a ShapeParams and passes it to a subclass's DrawShape.
 * RenderLineBase maps the props' ResolvedPoints to pixel points inside the draw bounds and hands
 * them to a second abstract DrawShape. LineProps keeps a two-point line whose coordinates are
 * type-checked on every set.
 */
using System;
using System.Xml.Serialization;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using C1.FenleVel.Serialization;
using SmartAssembly.Attributes;
using System.Reflection;

#pragma warning disable 1591

namespace C1.FenleVel
{
    #region ** ShapeProps

    /// <summary>
    /// Represents base of properties of shape to which describes the geometry of the RenderShape.
    /// </summary>
    [C1ClassSerialization(true)]
    public abstract class ShapeProps : NativeSerialization.IC1NativeSerializable
    {
        #region NativeSerialization

        /// <summary>
        /// Base id for the shape props hierarchy; derived props hide it with their own value, so
        /// the properties they add get ids from 1001 upward.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        internal const int c_pidFirst = 1/*reserve 1 prop*/;

        /// <summary>
        /// Writes nothing at this level; derived props call base first and then append their own
        /// properties.
        /// </summary>
        internal virtual void NS_Serialize(NativeSerialization.C1WriterBase writer)
        {
        }

        /// <summary>
        /// Reads properties one at a time until ReadProp reports no more, and sends each to
        /// NS_DeserializeProp, where the reader's PropId picks the target field.
        /// </summary>
        internal virtual void NS_Deserialize(NativeSerialization.C1ReaderBase reader)
        {
            while (reader.ReadProp())
                NS_DeserializeProp(reader);
        }

        /// <summary>
        /// Default for unknown ids: the value is not read into any field here, so ids that no
        /// override handles are dropped.
        /// </summary>
        internal virtual void NS_DeserializeProp(NativeSerialization.C1ReaderBase reader)
        {
        }

        void NativeSerialization.IC1NativeSerializable.Serialize(NativeSerialization.C1WriterBase writer)
        {
            NS_Serialize(writer);
        }

        void NativeSerialization.IC1NativeSerializable.Deserialize(NativeSerialization.C1ReaderBase reader)
        {
            NS_Deserialize(reader);
        }

        #endregion
        #region ** ctor
        public ShapeProps()
        { }
        #endregion

        #region ** protected methods
        /// <summary>
        /// Returns when coord is an instance of any listed type, including subclasses; otherwise
        /// throws. With an empty type array it always throws.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        protected void CheckCoord(LengthBase coord, Type[] possibleTypes)
        {
            foreach(Type type in possibleTypes)
            {
                if (type.IsInstanceOfType(coord))
                    return;
            }
            throw new Exception(C1.FenleVel.Localization.Strings.RenderShapeBase.Errors.InvalidTypeOfCoord);
        }
        #endregion

        #region ** others
        /// <summary>
        /// Assigns all properties of a source <see cref="ShapeProps"/> class instance to this <see cref="ShapeProps"/> class.
        /// </summary>
        /// <param name="source">The <see cref="ShapeProps"/> class from which to copy properties.</param>
        public virtual void AssignFrom(ShapeProps source)
        { }
        #endregion
    }

    #endregion

    #region ** RenderShapeBase
    #region ** base class

    /// <summary>
    /// Provides access to RenderShapeBase class. It is base for all RenderShape classes.
    /// </summary>
    /// <remarks>
    /// <para>ExtendedX and ExtendedY are calculated according to shape schema.</para>
    /// </remarks>
    public abstract class RenderShapeBase : RenderObject
    {
        #region ** fields
        /// <summary>
        /// Stores xxxProps of RenderShape.
        /// </summary>
        /// <remarks>
        /// Serializes as xxxProps.
        /// </remarks>
        [XmlElement("Properties")]
        [C1TypeSerialization(C1TypeSerializationEnum.Content)]
        private ShapeProps _props;
        #endregion

        #region NativeSerialization
        /// <summary>
        /// Hides the base value so that this class's own property ids start at 1001; c_pidProps
        /// below takes that id.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        internal new const int c_pidFirst = 1001;
        private const int c_pidProps = c_pidFirst;

        internal override void NS_Serialize(NativeSerialization.C1WriterBase writer)
        {
            base.NS_Serialize(writer);
            // A null props object writes no property, so on reading it back the props created at
            // init are left as they are.
            writer.WriteObjectPropIfNotNull(c_pidProps, _props, false, false);
        }

        internal override void NS_DeserializeProp(NativeSerialization.C1ReaderBase reader)
        {
            switch (reader.PropId)
            {
                case c_pidProps:
                    // Reads into the existing props instance instead of assigning a new one, so it
                    // depends on InitRenderObject having already created _props through
                    // CreateProps.
                    reader.ReadObject(_props);
                    break;
                default:
                    base.NS_DeserializeProp(reader);
                    break;
            }
        }

        #endregion

        #region ** ctor

        public RenderShapeBase()
            : this((TelviLor)null)
        {
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public RenderShapeBase(TelviLor document)
            : base(document)
        {
        }

        #endregion

        #region ** overrides
        [EditorBrowsable(EditorBrowsableState.Never)]
        protected override void InitRenderObject()
        {
            base.InitRenderObject();
            // Each shape gets its concrete props from the subclass factory here; later code in
            // this class uses _props without a null check.
            _props = CreateProps();
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        protected override bool GetDefaultClip()
        {
            // Shapes are not clipped by default.
            return false;
        }

        public override void AssignFrom(RenderObject source, bool assignDataBinding, bool assignChildren, bool assignAnchors, bool assignHyperlink, bool assignName, bool assignStyle)
        {
            base.AssignFrom(source, assignDataBinding, assignChildren, assignAnchors, assignHyperlink, assignName, assignStyle);
            RenderShapeBase shape = source as RenderShapeBase;
            // Copies geometry into this shape's own props object rather than sharing the source's.
            // A source that is not a shape copies only the base RenderObject state.
            if (shape != null)
                _props.AssignFrom(shape._props);
        }

        #endregion

        #region ** public properties        
        /// <summary>
        /// Gets xxxProps of RenderShape.
        /// </summary>
        /// <remarks>
        /// Serializes as xxxProps.
        /// </remarks>
        public ShapeProps Shape { get { return _props; } }
        #endregion


        #region ** internal
        /// <summary>
        /// Factory for the subclass's concrete props; it is called once per object from
        /// InitRenderObject.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        protected abstract ShapeProps CreateProps();

        /// <summary>
        /// Layouts is changed.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        protected override void InternalResetLayoutDimensions(RefDim dimensions)
        { 
            base.InternalResetLayoutDimensions(dimensions);
            // Clears the resolved flag so the shape's geometry is worked out again for the new
            // layout dimensions.
            ResolvedInfo.IsShapeResolved = false;
        }

        internal void DrawShape(Graphics g, C1.FenleVel.Scripting.IScriptContext context, Rectangle drawBoundsPx, PageDrawParams pdp)
        {
            // ShapeParams starts with PenWidth 0 and a null pen, which means no outline unless the
            // style supplies a usable line.
            ShapeParams shapeParams = new ShapeParams();
            shapeParams.Context = context;
            // pen
            shapeParams.PenWidth = 0;
            shapeParams.Pen = Style.GetShapeLine(context);
            if (shapeParams.Pen != null)
            {
                // A line that is empty, or that has an empty width, is treated as no pen, so
                // subclasses only have to test Pen for null.
                if (shapeParams.Pen.IsEmpty())
                {
                    shapeParams.Pen = null;
                }
                else if (shapeParams.Pen.Width.IsEmpty)
                {
                    shapeParams.Pen = null;
                }
                else
                {
                    // Resolves the width to an absolute length for this style and context, then
                    // converts it to device pixels at the horizontal DPI.
                    shapeParams.PenWidth = Document.FromRU(Document.GetLengthAbsValue((LengthAbs)shapeParams.Pen.Width.AsUnit, Style, context), g.DpiX, false); 
                    // Keeps a visible line at least one pixel wide. A hairline width that converts
                    // to 0 px still draws at 1 px.
                    shapeParams.PenWidth = Math.Max(shapeParams.PenWidth, 1);
                }
            }

            // shadow
            shapeParams.ShadowVisible = Style.IsShadowVisible(context) && !Style.IsHasBorders(context) && !Style.IsHasBackground(context);
            // The shadow is drawn only when the style asks for it and the object has neither
            // borders nor a background; only then are the shadow parameters computed.
            if (shapeParams.ShadowVisible)
            {
                shapeParams.ShadowParams = GetShadowParams(g, this);
            }

            DrawShape(g, drawBoundsPx, shapeParams, pdp);
        }

        /// <summary>
        /// Per-draw values passed to the subclass. Pen is null when there is no outline, and
        /// ShadowParams is only filled when ShadowVisible is true.
        /// </summary>
        protected struct ShapeParams
        {
            public LineDef Pen;
            public int PenWidth;
            public bool ShadowVisible;
            public RenderObject.ShadowParams ShadowParams;
            public C1.FenleVel.Scripting.IScriptContext Context;
        }

        protected abstract void DrawShape(Graphics g, Rectangle drawBoundsPx, ShapeParams shapeParams, PageDrawParams pdp);

        internal override FragmentResolvedInfo CreateResolvedInfo()
        {
            // Supplies the shape-specific resolved info that the ResolvedInfo property below casts
            // to.
            return new ShapeResolvedInfo(this);
        }

        internal ShapeResolvedInfo ResolvedInfo
        {
            get { return (ShapeResolvedInfo)base.ResolvedInfo; }
        }

        #endregion    
    }

    #endregion
    #endregion
    #region ** base line classes

    #region ** base props class

    /// <summary>
    /// Represents base class for LineProps classes to describe all properties of the particular kind of line. 
    /// Also serves as the abstract factory class for the RenderLine properties constructing objects.
    /// </summary>
    public abstract class LinePropsBase : ShapeProps
    {
        #region ** fields
        /// <summary>
        /// points
        /// </summary>
        [XmlElement("Points")]
        [C1TypeSerialization(C1TypeSerializationEnum.None)]
        private UnitPoint[] _points;

        /// <summary>
        /// processed points
        /// </summary>
        [XmlElement("ResolvedPoints")]
        [C1TypeSerialization(C1TypeSerializationEnum.None)]
        private PointD[] _resolvedPoints;
        #endregion

        #region NativeSerialization
        /// <summary>
        /// This level's property ids are 1001 for Points and 1002 for ResolvedPoints.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        internal new const int c_pidFirst = 1001;
        private const int c_pidPoints = c_pidFirst;
        private const int c_pidResolvedPoints = c_pidFirst + 1;

        internal override void NS_Serialize(NativeSerialization.C1WriterBase writer)
        {
            base.NS_Serialize(writer);
            // Both the unresolved unit coordinates and the already-resolved points are written, so
            // a loaded shape has both arrays.
            writer.WriteStructArrayProp(c_pidPoints, _points);
            writer.WritePointDArrayProp(c_pidResolvedPoints, _resolvedPoints);
        }

        internal override void NS_DeserializeProp(NativeSerialization.C1ReaderBase reader)
        {
            switch (reader.PropId)
            {
                case c_pidPoints:
                    _points = reader.ReadStructArray<UnitPoint>();
                    break;
                case c_pidResolvedPoints:
                    _resolvedPoints = reader.ReadPointDArray();
                    break;
                default:
                    base.NS_DeserializeProp(reader);
                    break;
            }
        }
        #endregion

        #region ** ctor
        public LinePropsBase()
        {
        }
        #endregion

        #region ** internal        
        /// <summary>
        /// Gets or sets the points.
        /// </summary>
        /// <remarks>
        /// Serializes in sequence of coordinate objects.
        /// </remarks>
        internal UnitPoint[] Points { get { return _points; } set { _points = value; } }
        #endregion

        #region ** others
        /// <summary>
        /// Array Clone gives this object its own arrays, so a later change to one shape's points
        /// does not change the source's array. A null array on the source stays null here.
        /// </summary>
        public override void AssignFrom(ShapeProps source)
        {
            LinePropsBase lp = source as LinePropsBase;
            if (lp != null)
            {
                if (lp._points == null)
                {
                    _points = null;
                }
                else
                {
                    _points = (UnitPoint[])lp._points.Clone();
                }
                if (lp._resolvedPoints == null)
                {
                    _resolvedPoints = null;
                }
                else
                {
                    _resolvedPoints = (PointD[])lp._resolvedPoints.Clone();
                }
            }
            // The base class is called after the copy even when the source is not line props, in
            // which case the points are left unchanged.
            base.AssignFrom(source);
        }
        #endregion

        #region ** internals
        /// <summary>
        /// Gets the processed points.
        /// </summary>
        /// <remarks>
        /// Serializes in sequence of double values.
        /// </remarks>
        internal PointD[] ResolvedPoints { get { return _resolvedPoints; } set { _resolvedPoints = value; } }

        /// <summary>
        /// The length kinds accepted for a line coordinate; passing any other LengthBase type to
        /// CheckCoord throws.
        /// </summary>
        private static Type[] s_PossibleLengthTypes = { typeof(LengthAbs), typeof(LengthRef), typeof(LengthExp) };
        #endregion
    }

    #endregion
    #region ** base render class

    /// <summary>
    /// Represents base class for representing various lines.
    /// </summary>
    public abstract class RenderLineBase : RenderShapeBase
    {
        #region ** ctors

        public RenderLineBase()
            : this((TelviLor)null)
        {
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public RenderLineBase(TelviLor document)
            : base(document)
        {
        }
		
		#endregion

		#region ** public properties
		/// <summary>
		/// Gets the shape props.
		/// </summary>
		/// <remarks>
		/// Serializes in the LineProps field.
		/// </remarks>
		public LinePropsBase Line { get { return (LinePropsBase)Shape; } }
		#endregion

		#region ** internal
		protected override void DrawShape(Graphics g, Rectangle drawBoundsPx, ShapeParams shapeParams, PageDrawParams pdp)
		{
			// ResolvedPoints must already be set by the time the line is drawn, because its length
			// sets the size of the pixel array.
			Point[] points = new Point[Line.ResolvedPoints.Length];
			for(int i = 0; i < points.Length; i++)
			{
				// Each resolved point is relative to the shape's own box. It is converted to
				// pixels, with DpiX for X and DpiY for Y, and shifted by the draw bounds' origin,
				// so a resolved point at (0,0) lands on drawBoundsPx's top-left corner.
				points[i].X = drawBoundsPx.X + Document.FromRU(Line.ResolvedPoints[i].X, g.DpiX, true);
				points[i].Y = drawBoundsPx.Y + Document.FromRU(Line.ResolvedPoints[i].Y, g.DpiY, true);
			}

			// Hands the pixel polyline to the concrete line class, which decides how to stroke it
			// with the pen and shadow in shapeParams.
			DrawShape(g, points, shapeParams, pdp);
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		protected abstract void DrawShape(Graphics g, Point[] points, ShapeParams shapeParams, PageDrawParams pdp);
        internal override RenderFragment InternalBuildFragment()
        {
            // Lines build a RenderLineFragment instead of a plain fragment, and children are
            // processed as for other render objects.
            RenderFragment fragment = new RenderLineFragment(this);
            BuildMainFragmentProcessChildren(fragment);
            return fragment;
        }
		#endregion
	}

	#endregion
	#endregion

	#region ** LineProps
	/// <summary>
	/// Represents class to describe all properties of the Line. Also serves as the abstract factory class for the Line properties constructing.
	/// </summary>
	public class LineProps : LinePropsBase
	{
		#region ** fields
		static readonly Unit c_DefX1 = Unit.Empty;
		static readonly Unit c_DefY1 = Unit.Empty;
		/// <summary>
		/// The second point's default refers to the object's own width and height, so the default
		/// line ends at its far corner in both directions.
		/// </summary>
		static readonly Unit c_DefX2 = new Unit(LengthRef.Predefined.SelfWidth);
		static readonly Unit c_DefY2 = new Unit(LengthRef.Predefined.SelfHeight);
		#endregion

		#region ** ctor
        public LineProps()
        {
            // Always creates exactly two points. The X1/Y1/X2/Y2 properties index entries 0 and 1
            // directly and need at least two.
            Points = new UnitPoint[] { 
				new UnitPoint(c_DefX1, c_DefY1), 
				new UnitPoint(c_DefX2, c_DefY2) };
        }
		#endregion

		#region ** public properties
		/// <summary>
		/// Gets or sets X1 coordinate.
		/// </summary>
		public Unit X1 { get { return Points[0].X; } set { CheckCoord(value.AsUnit, s_PossibleLengthTypes); Points[0].X = value; } }
        /// <summary>
        /// Gets or sets Y1 coordinate.
        /// </summary>
		public Unit Y1 { get { return Points[0].Y; } set { CheckCoord(value.AsUnit, s_PossibleLengthTypes); Points[0].Y = value; } }
        /// <summary>
        /// Gets or sets X2 coordinate.
        /// </summary>
        public Unit X2 { get { return Points[1].X; } set { CheckCoord(value.AsUnit, s_PossibleLengthTypes); Points[1].X = value; } }
        /// <summary>
        /// Gets or sets Y2 coordinate.
        /// </summary>
		public Unit Y2 { get { return Points[1].Y; } set { CheckCoord(value.AsUnit, s_PossibleLengthTypes); Points[1].Y = value; } }
		#endregion

		#region ** static fields
		/// <summary>
		/// The length types that LineProps coordinate setters accept. A value whose AsUnit is
		/// another type makes the setter throw before the point is changed.
		/// </summary>
		private static Type[] s_PossibleLengthTypes = { typeof(LengthAbs), typeof(LengthRef), typeof(LengthExp) };
		#endregion
	}

	#endregion
}
