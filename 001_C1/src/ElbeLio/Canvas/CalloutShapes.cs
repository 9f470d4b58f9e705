/*
 * Defines a family of callout shape classes, each a FilledShape that only records two points and
 * reports which callout kind it is. Every class has four constructors, and all of them lead into
 * the one that takes an IShapeContainer plus four integers. The other three supply a null
 * container, unpack two Points, or fall back to the coordinates (0,0) and (-1,-1). The full
 * constructor hands the container to the FilledShape base and then assigns StartPoint and
 * EndPoint. Each class also overrides ShapeType with its own enum member and AnchorType with
 * AnchorType.Default, so the classes differ only in the ShapeType they return.
 */
using System.Drawing;

namespace C1.ElbeLio.Canvas
{
    #region AccentCallout3Shape
    /// <summary>
    /// The identity of this callout comes only from the ShapeType it reports. Its geometry is just
    /// the start and end points stored by the constructor below, and the class declares no fields
    /// of its own.
    /// </summary>
    internal class AccentCallout3Shape : FilledShape
    {
        /// <summary>
        /// Chains with a null container and the points (0,0) and (-1,-1). For example, new
        /// AccentCallout3Shape() ends with StartPoint (0,0) and EndPoint (-1,-1), so the end lies
        /// one unit left of and above the start.
        /// </summary>
        public AccentCallout3Shape() : this(null, 0, 0, -1, -1)
        { }

        /// <summary>
        /// Unpacks both Points into the integer overload. For example, pt1 (10,20) and pt2 (110,70)
        /// become x1=10, y1=20, x2=110, y2=70, giving StartPoint (10,20) and EndPoint (110,70). No
        /// container is attached on this path.
        /// </summary>
        public AccentCallout3Shape(Point pt1, Point pt2) : this(null, pt1.X, pt1.Y, pt2.X, pt2.Y)
        { }

        /// <summary>
        /// Keeps the coordinates exactly as given and supplies a null container. Nothing here
        /// reorders them, so an x2 smaller than x1 or a y2 smaller than y1 is stored unchanged.
        /// </summary>
        public AccentCallout3Shape(int x1, int y1, int x2, int y2) : this(null, x1, y1, x2, y2)
        { }

        /// <summary>
        /// All four overloads end up here. The container goes to the FilledShape base first, and
        /// the two points are assigned only after the base constructor has run.
        /// </summary>
        public AccentCallout3Shape(IShapeContainer container, int x1, int y1, int x2, int y2) : base(container)
        {
            StartPoint = new Point(x1, y1);
            EndPoint = new Point(x2, y2);
        }

        /// <summary>
        /// Every class in this file is otherwise identical, so this returned member is what tells
        /// them apart.
        /// </summary>
        internal override ShapeType ShapeType
        {
            get
            {
                return ShapeType.AccentCallout3;
            }
        }

        /// <summary>
        /// Fixed at Default for every instance, whatever points were stored.
        /// </summary>
        internal override AnchorType AnchorType
        {
            get
            {
                return AnchorType.Default;
            }
        }
    }
    #endregion

    #region BorderCallout1Shape
    /// <summary>
    /// A border callout variant built exactly like AccentCallout3Shape; only the ShapeType it
    /// returns differs.
    /// </summary>
    internal class BorderCallout1Shape : FilledShape
    {
        /// <summary>
        /// The default instance has no container, a start of (0,0) and an end of (-1,-1).
        /// </summary>
        public BorderCallout1Shape() : this(null, 0, 0, -1, -1)
        { }

        /// <summary>
        /// Each Point is split into X and Y before chaining. Only new Point values built from those
        /// integers end up in StartPoint and EndPoint.
        /// </summary>
        public BorderCallout1Shape(Point pt1, Point pt2) : this(null, pt1.X, pt1.Y, pt2.X, pt2.Y)
        { }

        public BorderCallout1Shape(int x1, int y1, int x2, int y2) : this(null, x1, y1, x2, y2)
        { }

        /// <summary>
        /// The container may be null, which is what every shorter overload passes. The points are
        /// built from the integers after base(container) returns.
        /// </summary>
        public BorderCallout1Shape(IShapeContainer container, int x1, int y1, int x2, int y2) : base(container)
        {
            StartPoint = new Point(x1, y1);
            EndPoint = new Point(x2, y2);
        }

        /// <summary>
        /// Every instance reports ShapeType.BorderCallout1, regardless of how it was constructed.
        /// </summary>
        internal override ShapeType ShapeType
        {
            get
            {
                return ShapeType.BorderCallout1;
            }
        }

        /// <summary>
        /// Anchor behaviour is the Default member, the same as every other class in this file.
        /// </summary>
        internal override AnchorType AnchorType
        {
            get
            {
                return AnchorType.Default;
            }
        }
    }
    #endregion

    #region BorderCallout2Shape
    /// <summary>
    /// A second border callout kind. Its state is limited to what FilledShape holds plus the two
    /// points set in the constructor.
    /// </summary>
    internal class BorderCallout2Shape : FilledShape
    {
        public BorderCallout2Shape() : this(null, 0, 0, -1, -1)
        { }

        /// <summary>
        /// Equivalent to calling the integer overload with pt1.X, pt1.Y, pt2.X, pt2.Y and no
        /// container.
        /// </summary>
        public BorderCallout2Shape(Point pt1, Point pt2) : this(null, pt1.X, pt1.Y, pt2.X, pt2.Y)
        { }

        public BorderCallout2Shape(int x1, int y1, int x2, int y2) : this(null, x1, y1, x2, y2)
        { }

        /// <summary>
        /// For example, container c with (5,5,45,25) passes c to the base and leaves StartPoint
        /// (5,5) and EndPoint (45,25).
        /// </summary>
        public BorderCallout2Shape(IShapeContainer container, int x1, int y1, int x2, int y2) : base(container)
        {
            StartPoint = new Point(x1, y1);
            EndPoint = new Point(x2, y2);
        }

        /// <summary>
        /// This constant value is the only member that separates this class from
        /// BorderCallout1Shape and BorderCallout3Shape.
        /// </summary>
        internal override ShapeType ShapeType
        {
            get
            {
                return ShapeType.BorderCallout2;
            }
        }

        /// <summary>
        /// Does not depend on the instance, so it reads the same before and after the points
        /// change.
        /// </summary>
        internal override AnchorType AnchorType
        {
            get
            {
                return AnchorType.Default;
            }
        }
    }
    #endregion

    #region BorderCallout3Shape
    /// <summary>
    /// A third border callout kind, sharing the constructor chain and the Default anchor of the
    /// classes above.
    /// </summary>
    internal class BorderCallout3Shape : FilledShape
    {
        /// <summary>
        /// Uses the same fallback coordinates as the other parameterless constructors: start (0,0)
        /// and end (-1,-1).
        /// </summary>
        public BorderCallout3Shape() : this(null, 0, 0, -1, -1)
        { }

        public BorderCallout3Shape(Point pt1, Point pt2) : this(null, pt1.X, pt1.Y, pt2.X, pt2.Y)
        { }

        public BorderCallout3Shape(int x1, int y1, int x2, int y2) : this(null, x1, y1, x2, y2)
        { }

        /// <summary>
        /// Negative values are accepted as well, since they go straight into Point. For example,
        /// (-10,-10,30,30) gives StartPoint (-10,-10) and EndPoint (30,30).
        /// </summary>
        public BorderCallout3Shape(IShapeContainer container, int x1, int y1, int x2, int y2) : base(container)
        {
            StartPoint = new Point(x1, y1);
            EndPoint = new Point(x2, y2);
        }

        /// <summary>
        /// Returns the BorderCallout3 member on every call.
        /// </summary>
        internal override ShapeType ShapeType
        {
            get
            {
                return ShapeType.BorderCallout3;
            }
        }

        internal override AnchorType AnchorType
        {
            get
            {
                return AnchorType.Default;
            }
        }
    }
    #endregion

    #region AccentBorderCallout1Shape
    /// <summary>
    /// Combines the accent and border naming. Its code matches the other callouts except for the
    /// ShapeType member it returns.
    /// </summary>
    internal class AccentBorderCallout1Shape : FilledShape
    {
        public AccentBorderCallout1Shape() : this(null, 0, 0, -1, -1)
        { }

        /// <summary>
        /// Point overload. Passing the same Point twice gives StartPoint equal to EndPoint, and
        /// nothing here rejects that.
        /// </summary>
        public AccentBorderCallout1Shape(Point pt1, Point pt2) : this(null, pt1.X, pt1.Y, pt2.X, pt2.Y)
        { }

        public AccentBorderCallout1Shape(int x1, int y1, int x2, int y2) : this(null, x1, y1, x2, y2)
        { }

        /// <summary>
        /// Sets the base container before storing the start point and then the end point.
        /// </summary>
        public AccentBorderCallout1Shape(IShapeContainer container, int x1, int y1, int x2, int y2) : base(container)
        {
            StartPoint = new Point(x1, y1);
            EndPoint = new Point(x2, y2);
        }

        /// <summary>
        /// Returns the AccentBorderCallout1 member.
        /// </summary>
        internal override ShapeType ShapeType
        {
            get
            {
                return ShapeType.AccentBorderCallout1;
            }
        }

        internal override AnchorType AnchorType
        {
            get
            {
                return AnchorType.Default;
            }
        }
    }
    #endregion

    #region AccentBorderCallout2Shape
    /// <summary>
    /// Same structure as AccentBorderCallout1Shape, with its own ShapeType member.
    /// </summary>
    internal class AccentBorderCallout2Shape : FilledShape
    {
        /// <summary>
        /// This overload attaches no container and uses start (0,0) and end (-1,-1).
        /// </summary>
        public AccentBorderCallout2Shape() : this(null, 0, 0, -1, -1)
        { }

        public AccentBorderCallout2Shape(Point pt1, Point pt2) : this(null, pt1.X, pt1.Y, pt2.X, pt2.Y)
        { }

        public AccentBorderCallout2Shape(int x1, int y1, int x2, int y2) : this(null, x1, y1, x2, y2)
        { }

        /// <summary>
        /// Receives the container and raw coordinates from every overload of this class.
        /// </summary>
        public AccentBorderCallout2Shape(IShapeContainer container, int x1, int y1, int x2, int y2) : base(container)
        {
            StartPoint = new Point(x1, y1);
            EndPoint = new Point(x2, y2);
        }

        /// <summary>
        /// Returns the AccentBorderCallout2 member, fixed for the class.
        /// </summary>
        internal override ShapeType ShapeType
        {
            get
            {
                return ShapeType.AccentBorderCallout2;
            }
        }

        internal override AnchorType AnchorType
        {
            get
            {
                return AnchorType.Default;
            }
        }
    }
    #endregion

    #region AccentBorderCallout3Shape
    /// <summary>
    /// The last numbered accent-border callout. Like the rest, it holds no state beyond the base
    /// class and the two assigned points.
    /// </summary>
    internal class AccentBorderCallout3Shape : FilledShape
    {
        public AccentBorderCallout3Shape() : this(null, 0, 0, -1, -1)
        { }

        public AccentBorderCallout3Shape(Point pt1, Point pt2) : this(null, pt1.X, pt1.Y, pt2.X, pt2.Y)
        { }

        /// <summary>
        /// Passes null as the container, so callers who need one attached at construction must use
        /// the next overload.
        /// </summary>
        public AccentBorderCallout3Shape(int x1, int y1, int x2, int y2) : this(null, x1, y1, x2, y2)
        { }

        public AccentBorderCallout3Shape(IShapeContainer container, int x1, int y1, int x2, int y2) : base(container)
        {
            StartPoint = new Point(x1, y1);
            EndPoint = new Point(x2, y2);
        }

        /// <summary>
        /// Returns AccentBorderCallout3 for every instance.
        /// </summary>
        internal override ShapeType ShapeType
        {
            get
            {
                return ShapeType.AccentBorderCallout3;
            }
        }

        internal override AnchorType AnchorType
        {
            get
            {
                return AnchorType.Default;
            }
        }
    }
    #endregion

    #region WedgeRectCalloutShape
    /// <summary>
    /// A wedge callout, defined the same way as the line callouts above; the kind is carried only
    /// by ShapeType.
    /// </summary>
    internal class WedgeRectCalloutShape : FilledShape
    {
        public WedgeRectCalloutShape() : this(null, 0, 0, -1, -1)
        { }

        /// <summary>
        /// For example, pt1 (0,0) and pt2 (200,100) store StartPoint (0,0) and EndPoint (200,100)
        /// with a null container.
        /// </summary>
        public WedgeRectCalloutShape(Point pt1, Point pt2) : this(null, pt1.X, pt1.Y, pt2.X, pt2.Y)
        { }

        public WedgeRectCalloutShape(int x1, int y1, int x2, int y2) : this(null, x1, y1, x2, y2)
        { }

        /// <summary>
        /// The final overload: the base receives the container, then StartPoint and EndPoint take
        /// the given pairs unchanged.
        /// </summary>
        public WedgeRectCalloutShape(IShapeContainer container, int x1, int y1, int x2, int y2) : base(container)
        {
            StartPoint = new Point(x1, y1);
            EndPoint = new Point(x2, y2);
        }

        /// <summary>
        /// Returns WedgeRectCallout, which is the only difference between this class and
        /// WedgeRRectCalloutShape.
        /// </summary>
        internal override ShapeType ShapeType
        {
            get
            {
                return ShapeType.WedgeRectCallout;
            }
        }

        internal override AnchorType AnchorType
        {
            get
            {
                return AnchorType.Default;
            }
        }
    }
    #endregion

    #region WedgeRRectCalloutShape
    /// <summary>
    /// A wedge callout kind whose code matches WedgeRectCalloutShape except for the returned
    /// ShapeType.
    /// </summary>
    internal class WedgeRRectCalloutShape : FilledShape
    {
        public WedgeRRectCalloutShape() : this(null, 0, 0, -1, -1)
        { }

        public WedgeRRectCalloutShape(Point pt1, Point pt2) : this(null, pt1.X, pt1.Y, pt2.X, pt2.Y)
        { }

        /// <summary>
        /// Stores the integers unchanged and leaves the container null.
        /// </summary>
        public WedgeRRectCalloutShape(int x1, int y1, int x2, int y2) : this(null, x1, y1, x2, y2)
        { }

        public WedgeRRectCalloutShape(IShapeContainer container, int x1, int y1, int x2, int y2) : base(container)
        {
            StartPoint = new Point(x1, y1);
            EndPoint = new Point(x2, y2);
        }

        /// <summary>
        /// Returns the WedgeRRectCallout member.
        /// </summary>
        internal override ShapeType ShapeType
        {
            get
            {
                return ShapeType.WedgeRRectCallout;
            }
        }

        internal override AnchorType AnchorType
        {
            get
            {
                return AnchorType.Default;
            }
        }
    }
    #endregion

    #region WedgeEllipseCalloutShape
    /// <summary>
    /// A wedge callout kind with the same constructor chain and Default anchor as the other wedge
    /// classes.
    /// </summary>
    internal class WedgeEllipseCalloutShape : FilledShape
    {
        public WedgeEllipseCalloutShape() : this(null, 0, 0, -1, -1)
        { }

        public WedgeEllipseCalloutShape(Point pt1, Point pt2) : this(null, pt1.X, pt1.Y, pt2.X, pt2.Y)
        { }

        public WedgeEllipseCalloutShape(int x1, int y1, int x2, int y2) : this(null, x1, y1, x2, y2)
        { }

        /// <summary>
        /// Nothing in this constructor keeps the stored points ordered; whichever pair is passed
        /// first becomes StartPoint.
        /// </summary>
        public WedgeEllipseCalloutShape(IShapeContainer container, int x1, int y1, int x2, int y2) : base(container)
        {
            StartPoint = new Point(x1, y1);
            EndPoint = new Point(x2, y2);
        }

        /// <summary>
        /// Returns the WedgeEllipseCallout member.
        /// </summary>
        internal override ShapeType ShapeType
        {
            get
            {
                return ShapeType.WedgeEllipseCallout;
            }
        }

        internal override AnchorType AnchorType
        {
            get
            {
                return AnchorType.Default;
            }
        }
    }
    #endregion

    #region LeftArrowCalloutShape
    /// <summary>
    /// The first of the arrow callout classes. It follows the shared pattern and is set apart only
    /// by ShapeType.
    /// </summary>
    internal class LeftArrowCalloutShape : FilledShape
    {
        /// <summary>
        /// Uses the same default coordinates, (0,0) and (-1,-1), as every class in this file.
        /// </summary>
        public LeftArrowCalloutShape() : this(null, 0, 0, -1, -1)
        { }

        public LeftArrowCalloutShape(Point pt1, Point pt2) : this(null, pt1.X, pt1.Y, pt2.X, pt2.Y)
        { }

        public LeftArrowCalloutShape(int x1, int y1, int x2, int y2) : this(null, x1, y1, x2, y2)
        { }

        /// <summary>
        /// The container passes to the base, then the coordinate pairs are stored as given.
        /// </summary>
        public LeftArrowCalloutShape(IShapeContainer container, int x1, int y1, int x2, int y2) : base(container)
        {
            StartPoint = new Point(x1, y1);
            EndPoint = new Point(x2, y2);
        }

        /// <summary>
        /// Returns LeftArrowCallout for every instance.
        /// </summary>
        internal override ShapeType ShapeType
        {
            get
            {
                return ShapeType.LeftArrowCallout;
            }
        }

        internal override AnchorType AnchorType
        {
            get
            {
                return AnchorType.Default;
            }
        }
    }
    #endregion

    #region RightArrowCalloutShape
    /// <summary>
    /// An arrow callout kind with no members of its own beyond the two overrides.
    /// </summary>
    internal class RightArrowCalloutShape : FilledShape
    {
        public RightArrowCalloutShape() : this(null, 0, 0, -1, -1)
        { }

        /// <summary>
        /// Splits both Points into coordinates and attaches no container.
        /// </summary>
        public RightArrowCalloutShape(Point pt1, Point pt2) : this(null, pt1.X, pt1.Y, pt2.X, pt2.Y)
        { }

        public RightArrowCalloutShape(int x1, int y1, int x2, int y2) : this(null, x1, y1, x2, y2)
        { }

        public RightArrowCalloutShape(IShapeContainer container, int x1, int y1, int x2, int y2) : base(container)
        {
            StartPoint = new Point(x1, y1);
            EndPoint = new Point(x2, y2);
        }

        /// <summary>
        /// Returns the RightArrowCallout member.
        /// </summary>
        internal override ShapeType ShapeType
        {
            get
            {
                return ShapeType.RightArrowCallout;
            }
        }

        internal override AnchorType AnchorType
        {
            get
            {
                return AnchorType.Default;
            }
        }
    }
    #endregion

    #region UpArrowCalloutShape
    /// <summary>
    /// An arrow callout kind sharing the standard four-constructor chain.
    /// </summary>
    internal class UpArrowCalloutShape : FilledShape
    {
        public UpArrowCalloutShape() : this(null, 0, 0, -1, -1)
        { }

        public UpArrowCalloutShape(Point pt1, Point pt2) : this(null, pt1.X, pt1.Y, pt2.X, pt2.Y)
        { }

        public UpArrowCalloutShape(int x1, int y1, int x2, int y2) : this(null, x1, y1, x2, y2)
        { }

        /// <summary>
        /// For example, (20,40,20,40) yields equal start and end points, and this code stores that
        /// without any check.
        /// </summary>
        public UpArrowCalloutShape(IShapeContainer container, int x1, int y1, int x2, int y2) : base(container)
        {
            StartPoint = new Point(x1, y1);
            EndPoint = new Point(x2, y2);
        }

        /// <summary>
        /// Returns the UpArrowCallout member.
        /// </summary>
        internal override ShapeType ShapeType
        {
            get
            {
                return ShapeType.UpArrowCallout;
            }
        }

        internal override AnchorType AnchorType
        {
            get
            {
                return AnchorType.Default;
            }
        }
    }
    #endregion

    #region DownArrowCalloutShape
    /// <summary>
    /// An arrow callout kind, structurally identical to UpArrowCalloutShape.
    /// </summary>
    internal class DownArrowCalloutShape : FilledShape
    {
        public DownArrowCalloutShape() : this(null, 0, 0, -1, -1)
        { }

        public DownArrowCalloutShape(Point pt1, Point pt2) : this(null, pt1.X, pt1.Y, pt2.X, pt2.Y)
        { }

        /// <summary>
        /// Chains to the container overload with null.
        /// </summary>
        public DownArrowCalloutShape(int x1, int y1, int x2, int y2) : this(null, x1, y1, x2, y2)
        { }

        public DownArrowCalloutShape(IShapeContainer container, int x1, int y1, int x2, int y2) : base(container)
        {
            StartPoint = new Point(x1, y1);
            EndPoint = new Point(x2, y2);
        }

        /// <summary>
        /// Returns the DownArrowCallout member.
        /// </summary>
        internal override ShapeType ShapeType
        {
            get
            {
                return ShapeType.DownArrowCallout;
            }
        }

        internal override AnchorType AnchorType
        {
            get
            {
                return AnchorType.Default;
            }
        }
    }
    #endregion

    #region LeftRightArrowCalloutShape
    /// <summary>
    /// An arrow callout kind; only its ShapeType differs from the single-direction arrow callouts.
    /// </summary>
    internal class LeftRightArrowCalloutShape : FilledShape
    {
        public LeftRightArrowCalloutShape() : this(null, 0, 0, -1, -1)
        { }

        public LeftRightArrowCalloutShape(Point pt1, Point pt2) : this(null, pt1.X, pt1.Y, pt2.X, pt2.Y)
        { }

        public LeftRightArrowCalloutShape(int x1, int y1, int x2, int y2) : this(null, x1, y1, x2, y2)
        { }

        /// <summary>
        /// Base construction with the container comes before both point assignments.
        /// </summary>
        public LeftRightArrowCalloutShape(IShapeContainer container, int x1, int y1, int x2, int y2) : base(container)
        {
            StartPoint = new Point(x1, y1);
            EndPoint = new Point(x2, y2);
        }

        /// <summary>
        /// Returns LeftRightArrowCallout.
        /// </summary>
        internal override ShapeType ShapeType
        {
            get
            {
                return ShapeType.LeftRightArrowCallout;
            }
        }

        internal override AnchorType AnchorType
        {
            get
            {
                return AnchorType.Default;
            }
        }
    }
    #endregion

    #region UpDownArrowCalloutShape
    /// <summary>
    /// An arrow callout kind with the same shape of code as LeftRightArrowCalloutShape.
    /// </summary>
    internal class UpDownArrowCalloutShape : FilledShape
    {
        public UpDownArrowCalloutShape() : this(null, 0, 0, -1, -1)
        { }

        /// <summary>
        /// Point overload that attaches no container.
        /// </summary>
        public UpDownArrowCalloutShape(Point pt1, Point pt2) : this(null, pt1.X, pt1.Y, pt2.X, pt2.Y)
        { }

        public UpDownArrowCalloutShape(int x1, int y1, int x2, int y2) : this(null, x1, y1, x2, y2)
        { }

        public UpDownArrowCalloutShape(IShapeContainer container, int x1, int y1, int x2, int y2) : base(container)
        {
            StartPoint = new Point(x1, y1);
            EndPoint = new Point(x2, y2);
        }

        /// <summary>
        /// Returns the UpDownArrowCallout member.
        /// </summary>
        internal override ShapeType ShapeType
        {
            get
            {
                return ShapeType.UpDownArrowCallout;
            }
        }

        internal override AnchorType AnchorType
        {
            get
            {
                return AnchorType.Default;
            }
        }
    }
    #endregion

    #region QuadArrowCalloutShape
    /// <summary>
    /// An arrow callout kind that follows the same pattern as the other arrow callouts.
    /// </summary>
    internal class QuadArrowCalloutShape : FilledShape
    {
        public QuadArrowCalloutShape() : this(null, 0, 0, -1, -1)
        { }

        public QuadArrowCalloutShape(Point pt1, Point pt2) : this(null, pt1.X, pt1.Y, pt2.X, pt2.Y)
        { }

        public QuadArrowCalloutShape(int x1, int y1, int x2, int y2) : this(null, x1, y1, x2, y2)
        { }

        /// <summary>
        /// Coordinates are stored without any clamping or swapping.
        /// </summary>
        public QuadArrowCalloutShape(IShapeContainer container, int x1, int y1, int x2, int y2) : base(container)
        {
            StartPoint = new Point(x1, y1);
            EndPoint = new Point(x2, y2);
        }

        /// <summary>
        /// Returns QuadArrowCallout.
        /// </summary>
        internal override ShapeType ShapeType
        {
            get
            {
                return ShapeType.QuadArrowCallout;
            }
        }

        internal override AnchorType AnchorType
        {
            get
            {
                return AnchorType.Default;
            }
        }
    }
    #endregion

    #region CloudCalloutShape
    /// <summary>
    /// A callout whose behaviour in this file is again limited to two points, a ShapeType and the
    /// Default anchor.
    /// </summary>
    internal class CloudCalloutShape : FilledShape
    {
        public CloudCalloutShape() : this(null, 0, 0, -1, -1)
        { }

        public CloudCalloutShape(Point pt1, Point pt2) : this(null, pt1.X, pt1.Y, pt2.X, pt2.Y)
        { }

        public CloudCalloutShape(int x1, int y1, int x2, int y2) : this(null, x1, y1, x2, y2)
        { }

        /// <summary>
        /// Assigns the container through the base, then builds the start point and the end point
        /// from the four integers.
        /// </summary>
        public CloudCalloutShape(IShapeContainer container, int x1, int y1, int x2, int y2) : base(container)
        {
            StartPoint = new Point(x1, y1);
            EndPoint = new Point(x2, y2);
        }

        /// <summary>
        /// Returns the CloudCallout member.
        /// </summary>
        internal override ShapeType ShapeType
        {
            get
            {
                return ShapeType.CloudCallout;
            }
        }

        internal override AnchorType AnchorType
        {
            get
            {
                return AnchorType.Default;
            }
        }
    }
    #endregion

    #region Callout90Shape
    /// <summary>
    /// The first of the four classes named with 90 in this file. Its code follows the same pattern,
    /// and the ShapeType member is the only thing it sets itself.
    /// </summary>
    internal class Callout90Shape : FilledShape
    {
        public Callout90Shape() : this(null, 0, 0, -1, -1)
        { }

        /// <summary>
        /// For example, pt1 (30,10) and pt2 (5,60) give StartPoint (30,10) and EndPoint (5,60); the
        /// order is kept as passed.
        /// </summary>
        public Callout90Shape(Point pt1, Point pt2) : this(null, pt1.X, pt1.Y, pt2.X, pt2.Y)
        { }

        public Callout90Shape(int x1, int y1, int x2, int y2) : this(null, x1, y1, x2, y2)
        { }

        /// <summary>
        /// Full constructor for Callout90Shape; every other overload reaches it.
        /// </summary>
        public Callout90Shape(IShapeContainer container, int x1, int y1, int x2, int y2) : base(container)
        {
            StartPoint = new Point(x1, y1);
            EndPoint = new Point(x2, y2);
        }

        /// <summary>
        /// Returns the Callout90 member.
        /// </summary>
        internal override ShapeType ShapeType
        {
            get
            {
                return ShapeType.Callout90;
            }
        }

        internal override AnchorType AnchorType
        {
            get
            {
                return AnchorType.Default;
            }
        }
    }
    #endregion

    #region AccentCallout90Shape
    /// <summary>
    /// The accent counterpart of Callout90Shape, identical apart from ShapeType.
    /// </summary>
    internal class AccentCallout90Shape : FilledShape
    {
        public AccentCallout90Shape() : this(null, 0, 0, -1, -1)
        { }

        public AccentCallout90Shape(Point pt1, Point pt2) : this(null, pt1.X, pt1.Y, pt2.X, pt2.Y)
        { }

        public AccentCallout90Shape(int x1, int y1, int x2, int y2) : this(null, x1, y1, x2, y2)
        { }

        /// <summary>
        /// Hands the container to the base, then stores both coordinate pairs.
        /// </summary>
        public AccentCallout90Shape(IShapeContainer container, int x1, int y1, int x2, int y2) : base(container)
        {
            StartPoint = new Point(x1, y1);
            EndPoint = new Point(x2, y2);
        }

        /// <summary>
        /// Returns AccentCallout90.
        /// </summary>
        internal override ShapeType ShapeType
        {
            get
            {
                return ShapeType.AccentCallout90;
            }
        }

        internal override AnchorType AnchorType
        {
            get
            {
                return AnchorType.Default;
            }
        }
    }
    #endregion

    #region BorderCallout90Shape
    /// <summary>
    /// The border counterpart of Callout90Shape, with the shared constructors and anchor.
    /// </summary>
    internal class BorderCallout90Shape : FilledShape
    {
        public BorderCallout90Shape() : this(null, 0, 0, -1, -1)
        { }

        public BorderCallout90Shape(Point pt1, Point pt2) : this(null, pt1.X, pt1.Y, pt2.X, pt2.Y)
        { }

        public BorderCallout90Shape(int x1, int y1, int x2, int y2) : this(null, x1, y1, x2, y2)
        { }

        /// <summary>
        /// The container may be null here, as the shorter overloads pass.
        /// </summary>
        public BorderCallout90Shape(IShapeContainer container, int x1, int y1, int x2, int y2) : base(container)
        {
            StartPoint = new Point(x1, y1);
            EndPoint = new Point(x2, y2);
        }

        /// <summary>
        /// Returns BorderCallout90.
        /// </summary>
        internal override ShapeType ShapeType
        {
            get
            {
                return ShapeType.BorderCallout90;
            }
        }

        internal override AnchorType AnchorType
        {
            get
            {
                return AnchorType.Default;
            }
        }
    }
    #endregion

    #region AccentBorderCallout90Shape
    /// <summary>
    /// The last class in this file; it combines the accent and border naming with the 90 suffix and
    /// follows the same pattern.
    /// </summary>
    internal class AccentBorderCallout90Shape : FilledShape
    {
        public AccentBorderCallout90Shape() : this(null, 0, 0, -1, -1)
        { }

        public AccentBorderCallout90Shape(Point pt1, Point pt2) : this(null, pt1.X, pt1.Y, pt2.X, pt2.Y)
        { }

        public AccentBorderCallout90Shape(int x1, int y1, int x2, int y2) : this(null, x1, y1, x2, y2)
        { }

        /// <summary>
        /// Wrapped across two lines but identical in behaviour to the other full constructors:
        /// base(container) first, then the two points.
        /// </summary>
        public AccentBorderCallout90Shape(IShapeContainer container, int x1, int y1, int x2, int y2) :
            base(container)
        {
            StartPoint = new Point(x1, y1);
            EndPoint = new Point(x2, y2);
        }

        /// <summary>
        /// Returns AccentBorderCallout90, the last distinct ShapeType member used in this file.
        /// </summary>
        internal override ShapeType ShapeType
        {
            get
            {
                return ShapeType.AccentBorderCallout90;
            }
        }

        /// <summary>
        /// Reports Default like every class above, so the anchor never varies within this file.
        /// </summary>
        internal override AnchorType AnchorType
        {
            get
            {
                return AnchorType.Default;
            }
        }
    }
    #endregion
}
