/*
 * Defines the connector shape classes, built on the same pattern as the callouts. Each derives
 * from FilledShape and routes its three convenience constructors into one that takes an
 * IShapeContainer and two coordinate pairs, which are stored as StartPoint and EndPoint. Each
 * class returns its own ShapeType member: one straight connector, four bent and four curved. Every
 * one of them reports AnchorType.Default, so ShapeType is the only value that separates the
 * classes.
 */
using System.Drawing;

namespace C1.ElbeLio.Canvas
{
    #region StraightConnector1Shape
    /// <summary>
    /// A straight connector whose two stored points are its only geometry here. It reuses
    /// FilledShape as its base, like the other classes in this file.
    /// </summary>
    internal class StraightConnector1Shape : FilledShape
    {
        /// <summary>
        /// With no arguments, the container is null, the start is (0,0) and the end is (-1,-1).
        /// </summary>
        public StraightConnector1Shape() : this(null, 0, 0, -1, -1)
        { }

        /// <summary>
        /// For example, pt1 (0,0) and pt2 (100,0) store StartPoint (0,0) and EndPoint (100,0), so
        /// the two points differ only in X.
        /// </summary>
        public StraightConnector1Shape(Point pt1, Point pt2) : this(null, pt1.X, pt1.Y, pt2.X, pt2.Y)
        { }

        public StraightConnector1Shape(int x1, int y1, int x2, int y2) : this(null, x1, y1, x2, y2)
        { }

        /// <summary>
        /// Passes the container to the base, then records the start point before the end point.
        /// </summary>
        public StraightConnector1Shape(IShapeContainer container, int x1, int y1, int x2, int y2) :
            base(container)
        {
            StartPoint = new Point(x1, y1);
            EndPoint = new Point(x2, y2);
        }

        internal override ShapeType ShapeType
        {
            get
            {
                // Returns the StraightConnector1 member; no other class in this file uses it.
                return ShapeType.StraightConnector1;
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

    #region BentConnector2Shape
    /// <summary>
    /// The first of four bent connector classes. Their code matches except for the number in the
    /// ShapeType member each one returns.
    /// </summary>
    internal class BentConnector2Shape : FilledShape
    {
        public BentConnector2Shape() : this(null, 0, 0, -1, -1)
        { }

        public BentConnector2Shape(Point pt1, Point pt2) : this(null, pt1.X, pt1.Y, pt2.X, pt2.Y)
        { }

        public BentConnector2Shape(int x1, int y1, int x2, int y2) : this(null, x1, y1, x2, y2)
        { }

        /// <summary>
        /// Stores the two pairs as given. For example, (10,10,60,80) gives StartPoint (10,10) and
        /// EndPoint (60,80), with no reordering.
        /// </summary>
        public BentConnector2Shape(IShapeContainer container, int x1, int y1, int x2, int y2) : base(container)
        {
            StartPoint = new Point(x1, y1);
            EndPoint = new Point(x2, y2);
        }

        internal override ShapeType ShapeType
        {
            get
            {
                // Returns BentConnector2.
                return ShapeType.BentConnector2;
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

    #region BentConnector3Shape
    /// <summary>
    /// A bent connector kind following the same constructor chain as BentConnector2Shape.
    /// </summary>
    internal class BentConnector3Shape : FilledShape
    {
        public BentConnector3Shape() : this(null, 0, 0, -1, -1)
        { }

        public BentConnector3Shape(Point pt1, Point pt2) : this(null, pt1.X, pt1.Y, pt2.X, pt2.Y)
        { }

        /// <summary>
        /// Leaves the container null and keeps the coordinates unchanged.
        /// </summary>
        public BentConnector3Shape(int x1, int y1, int x2, int y2) : this(null, x1, y1, x2, y2)
        { }

        public BentConnector3Shape(IShapeContainer container, int x1, int y1, int x2, int y2) : base(container)
        {
            StartPoint = new Point(x1, y1);
            EndPoint = new Point(x2, y2);
        }

        internal override ShapeType ShapeType
        {
            get
            {
                // Returns BentConnector3.
                return ShapeType.BentConnector3;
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

    #region BentConnector4Shape
    /// <summary>
    /// A bent connector kind with the shared four constructors and the Default anchor.
    /// </summary>
    internal class BentConnector4Shape : FilledShape
    {
        public BentConnector4Shape() : this(null, 0, 0, -1, -1)
        { }

        public BentConnector4Shape(Point pt1, Point pt2) : this(null, pt1.X, pt1.Y, pt2.X, pt2.Y)
        { }

        public BentConnector4Shape(int x1, int y1, int x2, int y2) : this(null, x1, y1, x2, y2)
        { }

        /// <summary>
        /// Receives the calls of the three shorter overloads of this class.
        /// </summary>
        public BentConnector4Shape(IShapeContainer container, int x1, int y1, int x2, int y2) : base(container)
        {
            StartPoint = new Point(x1, y1);
            EndPoint = new Point(x2, y2);
        }

        internal override ShapeType ShapeType
        {
            get
            {
                // Returns BentConnector4.
                return ShapeType.BentConnector4;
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

    #region BentConnector5Shape
    /// <summary>
    /// The last bent connector kind; its only distinguishing member is ShapeType.
    /// </summary>
    internal class BentConnector5Shape : FilledShape
    {
        public BentConnector5Shape() : this(null, 0, 0, -1, -1)
        { }

        public BentConnector5Shape(Point pt1, Point pt2) : this(null, pt1.X, pt1.Y, pt2.X, pt2.Y)
        { }

        public BentConnector5Shape(int x1, int y1, int x2, int y2) : this(null, x1, y1, x2, y2)
        { }

        /// <summary>
        /// The signature is split over two lines, but the behaviour is the same as the other full
        /// constructors.
        /// </summary>
        public BentConnector5Shape(IShapeContainer container, int x1, int y1, int x2, int y2) :
            base(container)
        {
            StartPoint = new Point(x1, y1);
            EndPoint = new Point(x2, y2);
        }

        internal override ShapeType ShapeType
        {
            get
            {
                // Returns BentConnector5.
                return ShapeType.BentConnector5;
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

    #region CurvedConnector2Shape
    /// <summary>
    /// The first of four curved connector classes, mirroring the bent ones one for one except for
    /// the ShapeType member.
    /// </summary>
    internal class CurvedConnector2Shape : FilledShape
    {
        public CurvedConnector2Shape() : this(null, 0, 0, -1, -1)
        { }

        public CurvedConnector2Shape(Point pt1, Point pt2) : this(null, pt1.X, pt1.Y, pt2.X, pt2.Y)
        { }

        public CurvedConnector2Shape(int x1, int y1, int x2, int y2) : this(null, x1, y1, x2, y2)
        { }

        /// <summary>
        /// The container goes to the base, then StartPoint and EndPoint are set from the integers.
        /// </summary>
        public CurvedConnector2Shape(IShapeContainer container, int x1, int y1, int x2, int y2) : base(container)
        {
            StartPoint = new Point(x1, y1);
            EndPoint = new Point(x2, y2);
        }

        internal override ShapeType ShapeType
        {
            get
            {
                // Returns CurvedConnector2.
                return ShapeType.CurvedConnector2;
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

    #region CurvedConnector3Shape
    /// <summary>
    /// A curved connector kind with no fields or logic beyond the shared pattern.
    /// </summary>
    internal class CurvedConnector3Shape : FilledShape
    {
        public CurvedConnector3Shape() : this(null, 0, 0, -1, -1)
        { }

        public CurvedConnector3Shape(Point pt1, Point pt2) : this(null, pt1.X, pt1.Y, pt2.X, pt2.Y)
        { }

        public CurvedConnector3Shape(int x1, int y1, int x2, int y2) : this(null, x1, y1, x2, y2)
        { }

        /// <summary>
        /// The coordinates may come in any order; an end left of or above the start is stored as
        /// is.
        /// </summary>
        public CurvedConnector3Shape(IShapeContainer container, int x1, int y1, int x2, int y2) :
            base(container)
        {
            StartPoint = new Point(x1, y1);
            EndPoint = new Point(x2, y2);
        }

        internal override ShapeType ShapeType
        {
            get
            {
                // Returns CurvedConnector3.
                return ShapeType.CurvedConnector3;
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

    #region CurvedConnector4Shape
    /// <summary>
    /// A curved connector kind, built like CurvedConnector3Shape.
    /// </summary>
    internal class CurvedConnector4Shape : FilledShape
    {
        public CurvedConnector4Shape() : this(null, 0, 0, -1, -1)
        { }

        public CurvedConnector4Shape(Point pt1, Point pt2) : this(null, pt1.X, pt1.Y, pt2.X, pt2.Y)
        { }

        public CurvedConnector4Shape(int x1, int y1, int x2, int y2) : this(null, x1, y1, x2, y2)
        { }

        /// <summary>
        /// The final constructor of this class; the parameterless form reaches it with (0,0,-1,-1).
        /// </summary>
        public CurvedConnector4Shape(IShapeContainer container, int x1, int y1, int x2, int y2) :
            base(container)
        {
            StartPoint = new Point(x1, y1);
            EndPoint = new Point(x2, y2);
        }

        internal override ShapeType ShapeType
        {
            get
            {
                // Returns CurvedConnector4.
                return ShapeType.CurvedConnector4;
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

    #region CurvedConnector5Shape
    /// <summary>
    /// The last class in this file, completing the curved connector set.
    /// </summary>
    internal class CurvedConnector5Shape : FilledShape
    {
        public CurvedConnector5Shape() : this(null, 0, 0, -1, -1)
        { }

        public CurvedConnector5Shape(Point pt1, Point pt2) : this(null, pt1.X, pt1.Y, pt2.X, pt2.Y)
        { }

        public CurvedConnector5Shape(int x1, int y1, int x2, int y2) : this(null, x1, y1, x2, y2)
        { }

        /// <summary>
        /// As with every class here, base(container) runs before the start and end points are
        /// assigned.
        /// </summary>
        public CurvedConnector5Shape(IShapeContainer container, int x1, int y1, int x2, int y2) :
            base(container)
        {
            StartPoint = new Point(x1, y1);
            EndPoint = new Point(x2, y2);
        }

        internal override ShapeType ShapeType
        {
            get
            {
                // Returns CurvedConnector5.
                return ShapeType.CurvedConnector5;
            }
        }

        internal override AnchorType AnchorType
        {
            get
            {
                // Default again, like every connector and callout in this document.
                return AnchorType.Default;
            }
        }
    }
    #endregion
}
