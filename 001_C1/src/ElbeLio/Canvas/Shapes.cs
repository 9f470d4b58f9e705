/*
 * Defines the kinds of shape a canvas can hold. Each kind is a thin subclass that fixes its
 * ShapeType tag and reports AnchorType.Default. Every class has four constructors: parameterless,
 * two Points, four coordinates, and four coordinates plus an IShapeContainer. The first three
 * chain into the last with a null container, so geometry is set in one place per class: after the
 * base constructor has taken the container, the coordinates are written to StartPoint and EndPoint
 * as given. A few shapes carry one extra setting: the rounded rectangle has a non-negative
 * ArcSize, and the plus and arc shapes have an Adjust fraction clamped to 0..1. The arc also holds
 * an integer vertex grid supplied by callers, and every class except the line derives from
 * FilledShape.
 */
using System;
using System.Drawing;

namespace C1.ElbeLio.Canvas
{
    #region -- Filled Shapes --
    //////////////////////////////////////////////////////////////////////////////
    internal class RoundRectangleShape : FilledShape
    {
        /// <summary>
        /// Rounding setting that the ArcSize setter keeps non-negative. The constructor seeds it
        /// directly, bypassing the setter.
        /// </summary>
        private int _arcSize;

        #region ** constructor

        /// <summary>
        /// The parameterless form passes no container, a start of (0,0) and an end of (-1,-1). The
        /// end therefore sits one unit left of and above the start until a caller sets real
        /// coordinates.
        /// </summary>
        public RoundRectangleShape()
            : this(null, 0, 0, -1, -1)
        { }

        /// <summary>
        /// Unpacks the two Point values into coordinates. Point is a value type, so later changes
        /// to the caller's variables do not reach this shape.
        /// </summary>
        public RoundRectangleShape(Point pt1, Point pt2)
            : this(null, pt1.X, pt1.Y, pt2.X, pt2.Y)
        { }

        /// <summary>
        /// Coordinates pass through unchanged to the container form, and no container is attached.
        /// </summary>
        public RoundRectangleShape(int x1, int y1, int x2, int y2)
            : this(null, x1, y1, x2, y2)
        { }

        /// <summary>
        /// The base constructor runs first with the container, then StartPoint and EndPoint are
        /// written, so any geometry the base set is replaced. Reversed corners are kept as given:
        /// (10, 20, 5, 5) stores a start of (10,20) and an end of (5,5), with no swapping.
        /// </summary>
        public RoundRectangleShape(IShapeContainer container, int x1, int y1, int x2, int y2)
            : base(container)
        {
            StartPoint = new Point(x1, y1);
            EndPoint = new Point(x2, y2);

            // The default goes straight to the field rather than through ArcSize. It is already
            // positive, so the setter's clamp would leave it the same.
            _arcSize = 10923;
        }
        #endregion

        #region ** public properties
        /// <summary>
        /// Negative values clamp to zero and there is no upper bound. ArcSize = -5 stores 0, while
        /// ArcSize = 50000 is kept as is.
        /// </summary>
        public int ArcSize
        {
            get { return _arcSize; }
            set { _arcSize = Math.Max(0, value); }
        }
        #endregion

        #region ** internal properties
        internal override ShapeType ShapeType
        {
            // The tag is a constant, independent of ArcSize and of the stored points.
            get { return ShapeType.RoundRectangle; }
        }

        internal override AnchorType AnchorType
        {
            // Anchor behaviour is Default here, as it is for every shape in this file.
            get { return AnchorType.Default; }
        }
        #endregion
    }
    //////////////////////////////////////////////////////////////////////////////
    internal class EllipseShape : FilledShape
    {
        #region ** constructor
        /// <summary>
        /// Like the other shapes, the default ellipse starts at (0,0), ends at (-1,-1) and has no
        /// container.
        /// </summary>
        public EllipseShape()
            : this(null, 0, 0, -1, -1)
        { }

        public EllipseShape(Point pt1, Point pt2)
            : this(null, pt1.X, pt1.Y, pt2.X, pt2.Y)
        { }

        public EllipseShape(int x1, int y1, int x2, int y2)
            : this(null, x1, y1, x2, y2)
        { }

        /// <summary>
        /// Only the two points are set. The ellipse adds no fields of its own beyond what
        /// FilledShape provides.
        /// </summary>
        public EllipseShape(IShapeContainer container, int x1, int y1, int x2, int y2)
            : base(container)
        {
            StartPoint = new Point(x1, y1);
            EndPoint = new Point(x2, y2);
        }
        #endregion

        #region ** internal properties
        internal override ShapeType ShapeType
        {
            // Reports ShapeType.Ellipse whatever the container or points are.
            get { return ShapeType.Ellipse; }
        }
        internal override AnchorType AnchorType
        {
            get { return AnchorType.Default; }
        }
        #endregion
    }
    //////////////////////////////////////////////////////////////////////////////
    internal class DiamondShape : FilledShape
    {
        #region ** constructor
        /// <summary>
        /// Gives the same (0,0) to (-1,-1) default as the other filled shapes, again with no
        /// container.
        /// </summary>
        public DiamondShape()
            : this(null, 0, 0, -1, -1)
        { }

        public DiamondShape(Point pt1, Point pt2)
            : this(null, pt1.X, pt1.Y, pt2.X, pt2.Y)
        { }

        public DiamondShape(int x1, int y1, int x2, int y2)
            : this(null, x1, y1, x2, y2)
        { }

        /// <summary>
        /// The container reaches the base constructor, then x1, y1 become StartPoint and x2, y2
        /// become EndPoint, in that order.
        /// </summary>
        public DiamondShape(IShapeContainer container, int x1, int y1, int x2, int y2)
            : base(container)
        {
            StartPoint = new Point(x1, y1);
            EndPoint = new Point(x2, y2);
        }
        #endregion

        #region ** internal properties
        internal override ShapeType ShapeType
        {
            // Fixed tag. Nothing in the diamond's state can change it.
            get { return ShapeType.Diamond; }
        }
        internal override AnchorType AnchorType
        {
            get { return AnchorType.Default; }
        }
        #endregion
    }
    //////////////////////////////////////////////////////////////////////////////
    internal class IsoscelesTriangleShape : FilledShape
    {
        #region ** constructor
        /// <summary>
        /// Default triangle with no container and the usual (0,0) to (-1,-1) points.
        /// </summary>
        public IsoscelesTriangleShape()
            : this(null, 0, 0, -1, -1)
        { }

        public IsoscelesTriangleShape(Point pt1, Point pt2)
            : this(null, pt1.X, pt1.Y, pt2.X, pt2.Y)
        { }

        public IsoscelesTriangleShape(int x1, int y1, int x2, int y2)
            : this(null, x1, y1, x2, y2)
        { }

        /// <summary>
        /// Points are stored exactly as passed. Nothing checks that they differ, so a call such as
        /// (4, 4, 4, 4) is accepted.
        /// </summary>
        public IsoscelesTriangleShape(IShapeContainer container, int x1, int y1, int x2, int y2)
            : base(container)
        {
            StartPoint = new Point(x1, y1);
            EndPoint = new Point(x2, y2);
        }
        #endregion

        #region ** internal properties
        internal override ShapeType ShapeType
        {
            // The enum member is spelled IsocelesTriangle, unlike the class name, so code that
            // matches on the tag must use that spelling.
            get { return ShapeType.IsocelesTriangle; }
        }
        internal override AnchorType AnchorType
        {
            get { return AnchorType.Default; }
        }
        #endregion
    }
    //////////////////////////////////////////////////////////////////////////////
    internal class RightTriangleShape : FilledShape
    {
        #region ** constructor
        public RightTriangleShape()
            : this(null, 0, 0, -1, -1)
        { }

        /// <summary>
        /// Each Point is split into its X and Y before chaining, so this overload and the
        /// four-integer one give identical shapes.
        /// </summary>
        public RightTriangleShape(Point pt1, Point pt2)
            : this(null, pt1.X, pt1.Y, pt2.X, pt2.Y)
        { }

        public RightTriangleShape(int x1, int y1, int x2, int y2)
            : this(null, x1, y1, x2, y2)
        { }

        /// <summary>
        /// Uses the same two-point geometry as the other filled shapes. The right triangle has no
        /// extra setting to initialise.
        /// </summary>
        public RightTriangleShape(IShapeContainer container, int x1, int y1, int x2, int y2)
            : base(container)
        {
            StartPoint = new Point(x1, y1);
            EndPoint = new Point(x2, y2);
        }
        #endregion

        #region ** internal properties
        internal override ShapeType ShapeType
        {
            // Reports ShapeType.RightTriangle.
            get { return ShapeType.RightTriangle; }
        }
        internal override AnchorType AnchorType
        {
            get { return AnchorType.Default; }
        }
        #endregion
    }
    //////////////////////////////////////////////////////////////////////////////
    internal class ParallelogramShape : FilledShape
    {
        #region ** constructor
        public ParallelogramShape()
            : this(null, 0, 0, -1, -1)
        { }

        /// <summary>
        /// Convenience overload with no container that copies both points' coordinates.
        /// </summary>
        public ParallelogramShape(Point pt1, Point pt2)
            : this(null, pt1.X, pt1.Y, pt2.X, pt2.Y)
        { }

        public ParallelogramShape(int x1, int y1, int x2, int y2)
            : this(null, x1, y1, x2, y2)
        { }

        /// <summary>
        /// Stores the two points only. The parallelogram has no adjustable slant field of its own.
        /// </summary>
        public ParallelogramShape(IShapeContainer container, int x1, int y1, int x2, int y2)
            : base(container)
        {
            StartPoint = new Point(x1, y1);
            EndPoint = new Point(x2, y2);
        }
        #endregion

        #region ** internal properties
        internal override ShapeType ShapeType
        {
            // Constant ShapeType.Parallelogram tag.
            get { return ShapeType.Parallelogram; }
        }
        internal override AnchorType AnchorType
        {
            get { return AnchorType.Default; }
        }
        #endregion
    }
    //////////////////////////////////////////////////////////////////////////////
    internal class TrapezoidShape : FilledShape
    {
        #region ** constructor
        public TrapezoidShape()
            : this(null, 0, 0, -1, -1)
        { }

        /// <summary>
        /// Builds the trapezoid from two Points without a container.
        /// </summary>
        public TrapezoidShape(Point pt1, Point pt2)
            : this(null, pt1.X, pt1.Y, pt2.X, pt2.Y)
        { }

        public TrapezoidShape(int x1, int y1, int x2, int y2)
            : this(null, x1, y1, x2, y2)
        { }

        /// <summary>
        /// The base constructor takes the container, then both points are assigned as given,
        /// without normalising their order.
        /// </summary>
        public TrapezoidShape(IShapeContainer container, int x1, int y1, int x2, int y2)
            : base(container)
        {
            StartPoint = new Point(x1, y1);
            EndPoint = new Point(x2, y2);
        }
        #endregion

        #region ** internal properties
        internal override ShapeType ShapeType
        {
            // Reports ShapeType.Trapezoid.
            get { return ShapeType.Trapezoid; }
        }
        internal override AnchorType AnchorType
        {
            get { return AnchorType.Default; }
        }
        #endregion
    }
    //////////////////////////////////////////////////////////////////////////////
    internal class HexagonShape : FilledShape
    {
        #region ** constructor
        public HexagonShape()
            : this(null, 0, 0, -1, -1)
        { }

        public HexagonShape(Point pt1, Point pt2)
            : this(null, pt1.X, pt1.Y, pt2.X, pt2.Y)
        { }

        /// <summary>
        /// Four-coordinate overload that forwards a null container to the full constructor.
        /// </summary>
        public HexagonShape(int x1, int y1, int x2, int y2)
            : this(null, x1, y1, x2, y2)
        { }

        /// <summary>
        /// Sets the start and end points after the base has been constructed. The hexagon keeps no
        /// other state.
        /// </summary>
        public HexagonShape(IShapeContainer container, int x1, int y1, int x2, int y2)
            : base(container)
        {
            StartPoint = new Point(x1, y1);
            EndPoint = new Point(x2, y2);
        }
        #endregion

        #region ** internal properties
        internal override ShapeType ShapeType
        {
            // Constant tag for the hexagon kind.
            get { return ShapeType.Hexagon; }
        }
        internal override AnchorType AnchorType
        {
            get { return AnchorType.Default; }
        }
        #endregion
    }
    //////////////////////////////////////////////////////////////////////////////
    internal class OctagonShape : FilledShape
    {
        #region ** constructor
        public OctagonShape()
            : this(null, 0, 0, -1, -1)
        { }

        public OctagonShape(Point pt1, Point pt2)
            : this(null, pt1.X, pt1.Y, pt2.X, pt2.Y)
        { }

        /// <summary>
        /// Forwards the coordinates unchanged and supplies no container.
        /// </summary>
        public OctagonShape(int x1, int y1, int x2, int y2)
            : this(null, x1, y1, x2, y2)
        { }

        /// <summary>
        /// Only StartPoint and EndPoint are assigned. The octagon has no corner-size setting,
        /// unlike the rounded rectangle's ArcSize.
        /// </summary>
        public OctagonShape(IShapeContainer container, int x1, int y1, int x2, int y2)
            : base(container)
        {
            StartPoint = new Point(x1, y1);
            EndPoint = new Point(x2, y2);
        }
        #endregion

        #region ** internal properties
        internal override ShapeType ShapeType
        {
            // Reports ShapeType.Octagon.
            get { return ShapeType.Octagon; }
        }
        internal override AnchorType AnchorType
        {
            get { return AnchorType.Default; }
        }
        #endregion
    }
    //////////////////////////////////////////////////////////////////////////////
    internal class PlusShape : FilledShape
    {
        /// <summary>
        /// Fraction kept between 0 and 1 by the Adjust setter, and started at 0.5 by the
        /// constructor.
        /// </summary>
        private float _adjust;

        #region ** constructor
        public PlusShape()
            : this(null, 0, 0, -1, -1)
        { }

        public PlusShape(Point pt1, Point pt2)
            : this(null, pt1.X, pt1.Y, pt2.X, pt2.Y)
        { }

        public PlusShape(int x1, int y1, int x2, int y2)
            : this(null, x1, y1, x2, y2)
        { }

        /// <summary>
        /// The points are assigned after the base constructor, then the fraction starts at the
        /// midpoint.
        /// </summary>
        public PlusShape(IShapeContainer container, int x1, int y1, int x2, int y2)
            : base(container)
        {
            StartPoint = new Point(x1, y1);
            EndPoint = new Point(x2, y2);

            // Written to the field directly. This is safe to skip the clamp because 0.5 already
            // lies inside 0..1.
            _adjust = 0.5f;
        }
        #endregion

        #region ** public properties
        /// <summary>
        /// Clamps with Max(0, Min(1, value)): 1.7 becomes 1, -0.2 becomes 0 and 0.3 stays 0.3.
        /// </summary>
        public float Adjust
        {
            get { return _adjust; }
            set { _adjust = Math.Max(0f, Math.Min(1f, value)); }
        }
        #endregion

        #region ** internal properties
        internal override ShapeType ShapeType
        {
            // The tag is ShapeType.Plus, and the Adjust value does not affect it.
            get { return ShapeType.Plus; }
        }
        internal override AnchorType AnchorType
        {
            get { return AnchorType.Default; }
        }
        #endregion
    }
    //////////////////////////////////////////////////////////////////////////////
    internal class StarShape : FilledShape
    {
        #region ** constructor
        public StarShape()
            : this(null, 0, 0, -1, -1)
        { }

        public StarShape(Point pt1, Point pt2)
            : this(null, pt1.X, pt1.Y, pt2.X, pt2.Y)
        { }

        public StarShape(int x1, int y1, int x2, int y2)
            : this(null, x1, y1, x2, y2)
        { }

        /// <summary>
        /// Assigns the two points. The star has no setting for its number of points, so its
        /// geometry comes only from StartPoint, EndPoint and the tag.
        /// </summary>
        public StarShape(IShapeContainer container, int x1, int y1, int x2, int y2)
            : base(container)
        {
            StartPoint = new Point(x1, y1);
            EndPoint = new Point(x2, y2);
        }
        #endregion

        #region ** internal properties
        internal override ShapeType ShapeType
        {
            // Constant ShapeType.Star.
            get { return ShapeType.Star; }
        }
        internal override AnchorType AnchorType
        {
            get { return AnchorType.Default; }
        }
        #endregion
    }
    //////////////////////////////////////////////////////////////////////////////
    internal class ArrowShape : FilledShape
    {
        #region ** constructor
        public ArrowShape()
            : this(null, 0, 0, -1, -1)
        { }

        public ArrowShape(Point pt1, Point pt2)
            : this(null, pt1.X, pt1.Y, pt2.X, pt2.Y)
        { }

        public ArrowShape(int x1, int y1, int x2, int y2)
            : this(null, x1, y1, x2, y2)
        { }

        /// <summary>
        /// The arrow is a filled shape rather than a lined one, so it inherits FilledShape
        /// behaviour even though a LineShape exists in this file.
        /// </summary>
        public ArrowShape(IShapeContainer container, int x1, int y1, int x2, int y2)
            : base(container)
        {
            StartPoint = new Point(x1, y1);
            EndPoint = new Point(x2, y2);
        }
        #endregion

        #region ** internal properties
        internal override ShapeType ShapeType
        {
            // Reports ShapeType.Arrow, which is a separate tag from ThickArrow.
            get { return ShapeType.Arrow; }
        }
        internal override AnchorType AnchorType
        {
            get { return AnchorType.Default; }
        }
        #endregion
    }
    //////////////////////////////////////////////////////////////////////////////
    internal class ThickArrowShape : FilledShape
    {
        #region ** constructor
        public ThickArrowShape()
            : this(null, 0, 0, -1, -1)
        { }

        public ThickArrowShape(Point pt1, Point pt2)
            : this(null, pt1.X, pt1.Y, pt2.X, pt2.Y)
        { }

        public ThickArrowShape(int x1, int y1, int x2, int y2)
            : this(null, x1, y1, x2, y2)
        { }

        /// <summary>
        /// Assigns the points in the same way as ArrowShape. Only the class and its tag tell the
        /// two arrow kinds apart.
        /// </summary>
        public ThickArrowShape(IShapeContainer container, int x1, int y1, int x2, int y2)
            : base(container)
        {
            StartPoint = new Point(x1, y1);
            EndPoint = new Point(x2, y2);
        }
        #endregion

        #region ** internal properties
        internal override ShapeType ShapeType
        {
            // Reports ShapeType.ThickArrow.
            get { return ShapeType.ThickArrow; }
        }
        internal override AnchorType AnchorType
        {
            get { return AnchorType.Default; }
        }
        #endregion
    }
    //////////////////////////////////////////////////////////////////////////////
    internal class HomePlateShape : FilledShape
    {
        #region ** constructor
        public HomePlateShape()
            : this(null, 0, 0, -1, -1)
        { }

        public HomePlateShape(Point pt1, Point pt2)
            : this(null, pt1.X, pt1.Y, pt2.X, pt2.Y)
        { }

        public HomePlateShape(int x1, int y1, int x2, int y2)
            : this(null, x1, y1, x2, y2)
        { }

        /// <summary>
        /// Stores the two points as given. The home plate shape has no extra fields.
        /// </summary>
        public HomePlateShape(IShapeContainer container, int x1, int y1, int x2, int y2)
            : base(container)
        {
            StartPoint = new Point(x1, y1);
            EndPoint = new Point(x2, y2);
        }
        #endregion

        #region ** internal properties
        internal override ShapeType ShapeType
        {
            // Constant ShapeType.HomePlate tag.
            get { return ShapeType.HomePlate; }
        }
        internal override AnchorType AnchorType
        {
            get { return AnchorType.Default; }
        }
        #endregion
    }
    //////////////////////////////////////////////////////////////////////////////
    internal class CubeShape : FilledShape
    {
        #region ** constructor
        public CubeShape()
            : this(null, 0, 0, -1, -1)
        { }

        public CubeShape(Point pt1, Point pt2)
            : this(null, pt1.X, pt1.Y, pt2.X, pt2.Y)
        { }

        public CubeShape(int x1, int y1, int x2, int y2)
            : this(null, x1, y1, x2, y2)
        { }

        /// <summary>
        /// The cube keeps only the two points. It has no depth setting, so any depth effect can
        /// only come from those points and the tag.
        /// </summary>
        public CubeShape(IShapeContainer container, int x1, int y1, int x2, int y2)
            : base(container)
        {
            StartPoint = new Point(x1, y1);
            EndPoint = new Point(x2, y2);
        }
        #endregion

        #region ** internal properties
        internal override ShapeType ShapeType
        {
            // Reports ShapeType.Cube.
            get { return ShapeType.Cube; }
        }
        internal override AnchorType AnchorType
        {
            get { return AnchorType.Default; }
        }
        #endregion
    }
    //////////////////////////////////////////////////////////////////////////////
    internal class BalloonShape : FilledShape
    {
        #region ** constructor
        public BalloonShape()
            : this(null, 0, 0, -1, -1)
        { }

        public BalloonShape(Point pt1, Point pt2)
            : this(null, pt1.X, pt1.Y, pt2.X, pt2.Y)
        { }

        public BalloonShape(int x1, int y1, int x2, int y2)
            : this(null, x1, y1, x2, y2)
        { }

        /// <summary>
        /// Assigns the two points. The balloon has no separate point for its tail, so only
        /// StartPoint and EndPoint describe it.
        /// </summary>
        public BalloonShape(IShapeContainer container, int x1, int y1, int x2, int y2)
            : base(container)
        {
            StartPoint = new Point(x1, y1);
            EndPoint = new Point(x2, y2);
        }
        #endregion

        #region ** internal properties
        internal override ShapeType ShapeType
        {
            // Constant ShapeType.Balloon.
            get { return ShapeType.Balloon; }
        }
        internal override AnchorType AnchorType
        {
            get { return AnchorType.Default; }
        }
        #endregion
    }
    //////////////////////////////////////////////////////////////////////////////
    internal class SealShape : FilledShape
    {
        #region ** constructor
        public SealShape()
            : this(null, 0, 0, -1, -1)
        { }

        public SealShape(Point pt1, Point pt2)
            : this(null, pt1.X, pt1.Y, pt2.X, pt2.Y)
        { }

        public SealShape(int x1, int y1, int x2, int y2)
            : this(null, x1, y1, x2, y2)
        { }

        /// <summary>
        /// Stores the points as given, as for the numbered Seal classes further down.
        /// </summary>
        public SealShape(IShapeContainer container, int x1, int y1, int x2, int y2)
            : base(container)
        {
            StartPoint = new Point(x1, y1);
            EndPoint = new Point(x2, y2);
        }
        #endregion

        #region ** internal properties
        internal override ShapeType ShapeType
        {
            // Reports ShapeType.Seal, which is a separate tag from Seal8, Seal16 and Seal32.
            get { return ShapeType.Seal; }
        }
        internal override AnchorType AnchorType
        {
            get { return AnchorType.Default; }
        }
        #endregion
    }
    //////////////////////////////////////////////////////////////////////////////
    internal class ArcShape : FilledShape
    {
        /// <summary>
        /// Same 0-to-1 fraction as on the plus shape, with the same start value of 0.5 and the same
        /// clamping setter.
        /// </summary>
        private float _adjust;
        /// <summary>
        /// Two-dimensional integer array supplied by callers. The constructor never assigns it, so
        /// it is null until Verticies is set.
        /// </summary>
        private int[,] _verticies;

        #region ** constructor
        public ArcShape()
            : this(null, 0, 0, -1, -1)
        { }

        public ArcShape(Point pt1, Point pt2)
            : this(null, pt1.X, pt1.Y, pt2.X, pt2.Y)
        { }

        public ArcShape(int x1, int y1, int x2, int y2)
            : this(null, x1, y1, x2, y2)
        { }

        /// <summary>
        /// Sets the points and the fraction. The vertex array is left at its default null.
        /// </summary>
        public ArcShape(IShapeContainer container, int x1, int y1, int x2, int y2)
            : base(container)
        {
            StartPoint = new Point(x1, y1);
            EndPoint = new Point(x2, y2);

            // Written directly to the field. This value lies inside the range the setter enforces.
            _adjust = 0.5f;
        }
        #endregion

        #region ** public properties
        /// <summary>
        /// Works like PlusShape.Adjust: values above 1 become 1 and values below 0 become 0.
        /// </summary>
        public float Adjust
        {
            get { return _adjust; }
            set { _adjust = Math.Max(0f, Math.Min(1f, value)); }
        }
        /// <summary>
        /// Stores and returns the same array reference, with no copy, no size check and no null
        /// check. Edits made through the caller's array show up here, and edits made here show up
        /// there.
        /// </summary>
        public int[,] Verticies
        {
            get { return _verticies; }
            set { _verticies = value; }
        }
        #endregion

        #region ** internal properties
        internal override ShapeType ShapeType
        {
            // ArcShape derives from FilledShape, not LinedShape, and reports ShapeType.Arc.
            get { return ShapeType.Arc; }
        }
        internal override AnchorType AnchorType
        {
            get { return AnchorType.Default; }
        }
        #endregion
    }
    //////////////////////////////////////////////////////////////////////////////
    internal class LineShape : LinedShape
    {
        #region ** constructor
        /// <summary>
        /// The default line runs from (0,0) to (-1,-1), like the other defaults, and has no
        /// container.
        /// </summary>
        public LineShape()
            : this(null, 0, 0, -1, -1)
        { }

        public LineShape(Point pt1, Point pt2)
            : this(null, pt1.X, pt1.Y, pt2.X, pt2.Y)
        { }

        public LineShape(int x1, int y1, int x2, int y2)
            : this(null, x1, y1, x2, y2)
        { }

        /// <summary>
        /// The container goes to LinedShape rather than FilledShape; this is the only class in this
        /// file with that base. Both points are then stored as given.
        /// </summary>
        public LineShape(IShapeContainer container, int x1, int y1, int x2, int y2)
            : base(container)
        {
            StartPoint = new Point(x1, y1);
            EndPoint = new Point(x2, y2);
        }
        #endregion

        #region ** internal properties
        internal override ShapeType ShapeType
        {
            // Reports ShapeType.Line.
            get { return ShapeType.Line; }
        }
        internal override AnchorType AnchorType
        {
            get { return AnchorType.Default; }
        }
        #endregion
    }
    //////////////////////////////////////////////////////////////////////////////
    internal class PlaqueShape : FilledShape
    {
        #region ** constructor
        public PlaqueShape()
            : this(null, 0, 0, -1, -1)
        { }

        public PlaqueShape(Point pt1, Point pt2)
            : this(null, pt1.X, pt1.Y, pt2.X, pt2.Y)
        { }

        public PlaqueShape(int x1, int y1, int x2, int y2)
            : this(null, x1, y1, x2, y2)
        { }

        /// <summary>
        /// Assigns the two points. The plaque has no corner setting of its own, unlike the rounded
        /// rectangle.
        /// </summary>
        public PlaqueShape(IShapeContainer container, int x1, int y1, int x2, int y2)
            : base(container)
        {
            StartPoint = new Point(x1, y1);
            EndPoint = new Point(x2, y2);
        }
        #endregion

        #region ** internal properties
        internal override ShapeType ShapeType
        {
            // Constant ShapeType.Plaque.
            get { return ShapeType.Plaque; }
        }
        internal override AnchorType AnchorType
        {
            get { return AnchorType.Default; }
        }
        #endregion
    }
    //////////////////////////////////////////////////////////////////////////////
    internal class CanShape : FilledShape
    {
        #region ** constructor
        public CanShape()
            : this(null, 0, 0, -1, -1)
        { }

        public CanShape(Point pt1, Point pt2)
            : this(null, pt1.X, pt1.Y, pt2.X, pt2.Y)
        { }

        public CanShape(int x1, int y1, int x2, int y2)
            : this(null, x1, y1, x2, y2)
        { }

        /// <summary>
        /// The can keeps only the two points and no separate end-cap size.
        /// </summary>
        public CanShape(IShapeContainer container, int x1, int y1, int x2, int y2)
            : base(container)
        {
            StartPoint = new Point(x1, y1);
            EndPoint = new Point(x2, y2);
        }
        #endregion

        #region ** internal properties
        internal override ShapeType ShapeType
        {
            // Reports ShapeType.Can.
            get { return ShapeType.Can; }
        }
        internal override AnchorType AnchorType
        {
            get { return AnchorType.Default; }
        }
        #endregion
    }
    //////////////////////////////////////////////////////////////////////////////
    internal class DonutShape : FilledShape
    {
        #region ** constructor
        public DonutShape()
            : this(null, 0, 0, -1, -1)
        { }

        public DonutShape(Point pt1, Point pt2)
            : this(null, pt1.X, pt1.Y, pt2.X, pt2.Y)
        { }

        public DonutShape(int x1, int y1, int x2, int y2)
            : this(null, x1, y1, x2, y2)
        { }

        /// <summary>
        /// Assigns the points. The donut has no field for its hole size, so only the points and the
        /// tag describe it.
        /// </summary>
        public DonutShape(IShapeContainer container, int x1, int y1, int x2, int y2)
            : base(container)
        {
            StartPoint = new Point(x1, y1);
            EndPoint = new Point(x2, y2);
        }
        #endregion

        #region ** internal properties
        internal override ShapeType ShapeType
        {
            // Constant ShapeType.Donut.
            get { return ShapeType.Donut; }
        }
        internal override AnchorType AnchorType
        {
            get { return AnchorType.Default; }
        }
        #endregion
    }
    //////////////////////////////////////////////////////////////////////////////
    internal class ChevronShape : FilledShape
    {
        #region ** constructor
        public ChevronShape()
            : this(null, 0, 0, -1, -1)
        { }

        public ChevronShape(Point pt1, Point pt2)
            : this(null, pt1.X, pt1.Y, pt2.X, pt2.Y)
        { }

        public ChevronShape(int x1, int y1, int x2, int y2)
            : this(null, x1, y1, x2, y2)
        { }

        /// <summary>
        /// Stores the two points as given, with the container handled by FilledShape.
        /// </summary>
        public ChevronShape(IShapeContainer container, int x1, int y1, int x2, int y2)
            : base(container)
        {
            StartPoint = new Point(x1, y1);
            EndPoint = new Point(x2, y2);
        }
        #endregion

        #region ** internal properties
        internal override ShapeType ShapeType
        {
            // Reports ShapeType.Chevron.
            get { return ShapeType.Chevron; }
        }
        internal override AnchorType AnchorType
        {
            get { return AnchorType.Default; }
        }
        #endregion
    }
    //////////////////////////////////////////////////////////////////////////////
    internal class PentagonShape : FilledShape
    {
        #region ** constructor
        public PentagonShape()
            : this(null, 0, 0, -1, -1)
        { }

        public PentagonShape(Point pt1, Point pt2)
            : this(null, pt1.X, pt1.Y, pt2.X, pt2.Y)
        { }

        public PentagonShape(int x1, int y1, int x2, int y2)
            : this(null, x1, y1, x2, y2)
        { }

        /// <summary>
        /// The pentagon keeps no state beyond the points set here and what FilledShape holds.
        /// </summary>
        public PentagonShape(IShapeContainer container, int x1, int y1, int x2, int y2)
            : base(container)
        {
            StartPoint = new Point(x1, y1);
            EndPoint = new Point(x2, y2);
        }
        #endregion

        #region ** internal properties
        internal override ShapeType ShapeType
        {
            // Constant ShapeType.Pentagon.
            get { return ShapeType.Pentagon; }
        }
        internal override AnchorType AnchorType
        {
            get { return AnchorType.Default; }
        }
        #endregion
    }
    //////////////////////////////////////////////////////////////////////////////
    internal class NoSmokingShape : FilledShape
    {
        #region ** constructor
        public NoSmokingShape()
            : this(null, 0, 0, -1, -1)
        { }

        public NoSmokingShape(Point pt1, Point pt2)
            : this(null, pt1.X, pt1.Y, pt2.X, pt2.Y)
        { }

        public NoSmokingShape(int x1, int y1, int x2, int y2)
            : this(null, x1, y1, x2, y2)
        { }

        /// <summary>
        /// Assigns both points after the base constructor.
        /// </summary>
        public NoSmokingShape(IShapeContainer container, int x1, int y1, int x2, int y2)
            : base(container)
        {
            StartPoint = new Point(x1, y1);
            EndPoint = new Point(x2, y2);
        }
        #endregion

        #region ** internal properties
        internal override ShapeType ShapeType
        {
            // Reports ShapeType.NoSmoking.
            get { return ShapeType.NoSmoking; }
        }
        internal override AnchorType AnchorType
        {
            get { return AnchorType.Default; }
        }
        #endregion
    }
    //////////////////////////////////////////////////////////////////////////////
    internal class Seal8Shape : FilledShape
    {
        #region ** constructor
        public Seal8Shape()
            : this(null, 0, 0, -1, -1)
        { }

        public Seal8Shape(Point pt1, Point pt2)
            : this(null, pt1.X, pt1.Y, pt2.X, pt2.Y)
        { }

        public Seal8Shape(int x1, int y1, int x2, int y2)
            : this(null, x1, y1, x2, y2)
        { }

        /// <summary>
        /// Seal8Shape, Seal16Shape and Seal32Shape are separate classes. None stores a point count
        /// as a field, so the variant is fixed by the class chosen and its tag.
        /// </summary>
        public Seal8Shape(IShapeContainer container, int x1, int y1, int x2, int y2)
            : base(container)
        {
            StartPoint = new Point(x1, y1);
            EndPoint = new Point(x2, y2);
        }
        #endregion

        #region ** internal properties
        internal override ShapeType ShapeType
        {
            // Reports ShapeType.Seal8.
            get { return ShapeType.Seal8; }
        }
        internal override AnchorType AnchorType
        {
            get { return AnchorType.Default; }
        }
        #endregion
    }
    //////////////////////////////////////////////////////////////////////////////
    internal class Seal16Shape : FilledShape
    {
        #region ** constructor
        public Seal16Shape()
            : this(null, 0, 0, -1, -1)
        { }

        public Seal16Shape(Point pt1, Point pt2)
            : this(null, pt1.X, pt1.Y, pt2.X, pt2.Y)
        { }

        public Seal16Shape(int x1, int y1, int x2, int y2)
            : this(null, x1, y1, x2, y2)
        { }

        /// <summary>
        /// Same setup as Seal8Shape. Changing the variant means creating a different class, not
        /// changing a property.
        /// </summary>
        public Seal16Shape(IShapeContainer container, int x1, int y1, int x2, int y2)
            : base(container)
        {
            StartPoint = new Point(x1, y1);
            EndPoint = new Point(x2, y2);
        }
        #endregion

        #region ** internal properties
        internal override ShapeType ShapeType
        {
            // Reports ShapeType.Seal16.
            get { return ShapeType.Seal16; }
        }
        internal override AnchorType AnchorType
        {
            get { return AnchorType.Default; }
        }
        #endregion
    }
    //////////////////////////////////////////////////////////////////////////////
    internal class Seal32Shape : FilledShape
    {
        #region ** constructor
        public Seal32Shape()
            : this(null, 0, 0, -1, -1)
        { }

        public Seal32Shape(Point pt1, Point pt2)
            : this(null, pt1.X, pt1.Y, pt2.X, pt2.Y)
        { }

        public Seal32Shape(int x1, int y1, int x2, int y2)
            : this(null, x1, y1, x2, y2)
        { }

        /// <summary>
        /// Stores the two points with the container passed to FilledShape, as in the other seal
        /// classes.
        /// </summary>
        public Seal32Shape(IShapeContainer container, int x1, int y1, int x2, int y2)
            : base(container)
        {
            StartPoint = new Point(x1, y1);
            EndPoint = new Point(x2, y2);
        }
        #endregion

        #region ** internal properties
        internal override ShapeType ShapeType
        {
            // Reports ShapeType.Seal32.
            get { return ShapeType.Seal32; }
        }
        internal override AnchorType AnchorType
        {
            get { return AnchorType.Default; }
        }
        #endregion
    }
    //////////////////////////////////////////////////////////////////////////////
    internal class WaveShape : FilledShape
    {
        #region ** constructor
        public WaveShape()
            : this(null, 0, 0, -1, -1)
        { }

        public WaveShape(Point pt1, Point pt2)
            : this(null, pt1.X, pt1.Y, pt2.X, pt2.Y)
        { }

        public WaveShape(int x1, int y1, int x2, int y2)
            : this(null, x1, y1, x2, y2)
        { }

        /// <summary>
        /// Assigns the points. The wave has no amplitude setting, so only StartPoint, EndPoint and
        /// the tag describe it.
        /// </summary>
        public WaveShape(IShapeContainer container, int x1, int y1, int x2, int y2)
            : base(container)
        {
            StartPoint = new Point(x1, y1);
            EndPoint = new Point(x2, y2);
        }
        #endregion

        #region ** internal properties
        internal override ShapeType ShapeType
        {
            // Constant ShapeType.Wave.
            get { return ShapeType.Wave; }
        }
        internal override AnchorType AnchorType
        {
            get { return AnchorType.Default; }
        }
        #endregion
    }
    //////////////////////////////////////////////////////////////////////////////
    internal class FoldedCornerShape : FilledShape
    {
        #region ** constructor
        public FoldedCornerShape()
            : this(null, 0, 0, -1, -1)
        { }

        public FoldedCornerShape(Point pt1, Point pt2)
            : this(null, pt1.X, pt1.Y, pt2.X, pt2.Y)
        { }

        public FoldedCornerShape(int x1, int y1, int x2, int y2)
            : this(null, x1, y1, x2, y2)
        { }

        /// <summary>
        /// The folded corner keeps no fold-size field and sets only the two points.
        /// </summary>
        public FoldedCornerShape(IShapeContainer container, int x1, int y1, int x2, int y2)
            : base(container)
        {
            StartPoint = new Point(x1, y1);
            EndPoint = new Point(x2, y2);
        }
        #endregion

        #region ** internal properties
        internal override ShapeType ShapeType
        {
            // Reports ShapeType.FoldedCorner.
            get { return ShapeType.FoldedCorner; }
        }
        internal override AnchorType AnchorType
        {
            get { return AnchorType.Default; }
        }
        #endregion
    }
    //////////////////////////////////////////////////////////////////////////////
    internal class IrregularSeal1Shape : FilledShape
    {
        #region ** constructor
        public IrregularSeal1Shape()
            : this(null, 0, 0, -1, -1)
        { }

        public IrregularSeal1Shape(Point pt1, Point pt2)
            : this(null, pt1.X, pt1.Y, pt2.X, pt2.Y)
        { }

        public IrregularSeal1Shape(int x1, int y1, int x2, int y2)
            : this(null, x1, y1, x2, y2)
        { }

        /// <summary>
        /// IrregularSeal1Shape and IrregularSeal2Shape share identical construction. Only their
        /// ShapeType tags differ.
        /// </summary>
        public IrregularSeal1Shape(IShapeContainer container, int x1, int y1, int x2, int y2)
            : base(container)
        {
            StartPoint = new Point(x1, y1);
            EndPoint = new Point(x2, y2);
        }
        #endregion

        #region ** internal properties
        internal override ShapeType ShapeType
        {
            // Reports ShapeType.IrregularSeal1.
            get { return ShapeType.IrregularSeal1; }
        }
        internal override AnchorType AnchorType
        {
            get { return AnchorType.Default; }
        }
        #endregion
    }
    //////////////////////////////////////////////////////////////////////////////
    internal class IrregularSeal2Shape : FilledShape
    {
        #region ** constructor
        public IrregularSeal2Shape()
            : this(null, 0, 0, -1, -1)
        { }

        public IrregularSeal2Shape(Point pt1, Point pt2)
            : this(null, pt1.X, pt1.Y, pt2.X, pt2.Y)
        { }

        public IrregularSeal2Shape(int x1, int y1, int x2, int y2)
            : this(null, x1, y1, x2, y2)
        { }

        /// <summary>
        /// Stores the two points as given, exactly as IrregularSeal1Shape does.
        /// </summary>
        public IrregularSeal2Shape(IShapeContainer container, int x1, int y1, int x2, int y2)
            : base(container)
        {
            StartPoint = new Point(x1, y1);
            EndPoint = new Point(x2, y2);
        }
        #endregion

        #region ** internal properties
        internal override ShapeType ShapeType
        {
            // Reports ShapeType.IrregularSeal2, the only member that sets this class apart from
            // IrregularSeal1Shape.
            get { return ShapeType.IrregularSeal2; }
        }
        internal override AnchorType AnchorType
        {
            get { return AnchorType.Default; }
        }
        #endregion
    }
    #endregion
}
