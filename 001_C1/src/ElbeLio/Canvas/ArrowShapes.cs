/*
 * Defines nine arrow shape classes: left, down, up, left-right, up-down, quad, left-up, bent-up
 * and bent. Each is a FilledShape that differs from the others only in the ShapeType value it
 * reports. Three convenience constructors chain into one that passes the container to FilledShape
 * and then stores StartPoint and EndPoint. Every class reports AnchorType.Default and adds no
 * state or drawing logic.
 */
using System.Drawing;

namespace C1.ElbeLio.Canvas
{
    #region class LeftArrowShape

    /// <summary>
    /// Identified solely by ShapeType.LeftArrow. Its position and size come from the two stored
    /// corners.
    /// </summary>
    internal class LeftArrowShape : FilledShape
    {
        #region ctor

        /// <summary>
        /// No container, with start (0,0) and end (-1,-1). Both end coordinates are below the start
        /// until real points are supplied.
        /// </summary>
        public LeftArrowShape()
            : this((IShapeContainer)null, 0, 0, -1, -1)
        {
        }

        /// <summary>
        /// Splits the two Points into coordinates. pt1 becomes StartPoint and pt2 becomes EndPoint.
        /// </summary>
        public LeftArrowShape(Point pt1, Point pt2)
            : this((IShapeContainer)null, pt1.X, pt1.Y, pt2.X, pt2.Y)
        {
        }

        /// <summary>
        /// Coordinate overload without a container. The corners are stored in the given order, even
        /// if the second lies left of or above the first.
        /// </summary>
        public LeftArrowShape(int x1, int y1, int x2, int y2)
            : this((IShapeContainer)null, x1, y1, x2, y2)
        {
        }

        /// <summary>
        /// All constructors end here. FilledShape's constructor runs with the container before
        /// either corner is assigned, and a null container is passed through as is.
        /// </summary>
        public LeftArrowShape(IShapeContainer container, int x1, int y1, int x2, int y2)
            : base(container)
        {
            this.StartPoint = new Point(x1, y1);
            this.EndPoint = new Point(x2, y2);
        }

        #endregion //ctor

        #region methods

        #region internal

        internal override ShapeType ShapeType
        {
            // Fixed tag. It does not change with the corners or the container.
            get { return ShapeType.LeftArrow; }
        }

        internal override AnchorType AnchorType
        {
            // Default anchoring. Every arrow class here returns the same value.
            get { return AnchorType.Default; }
        }

        #endregion //internal

        #endregion //methods
    }

    #endregion //class LeftArrowShape

    #region class DownArrowShape

    /// <summary>
    /// Same constructor chain as LeftArrowShape. Only the DownArrow tag differs.
    /// </summary>
    internal class DownArrowShape : FilledShape
    {
        #region ctor

        /// <summary>
        /// Placeholder corners (0,0) and (-1,-1), with no container.
        /// </summary>
        public DownArrowShape()
            : this((IShapeContainer)null, 0, 0, -1, -1)
        {
        }

        public DownArrowShape(Point pt1, Point pt2)
            : this((IShapeContainer)null, pt1.X, pt1.Y, pt2.X, pt2.Y)
        {
        }

        public DownArrowShape(int x1, int y1, int x2, int y2)
            : this((IShapeContainer)null, x1, y1, x2, y2)
        {
        }

        /// <summary>
        /// Stores (x1,y1) and (x2,y2) after the base constructor has taken the container.
        /// </summary>
        public DownArrowShape(IShapeContainer container, int x1, int y1, int x2, int y2)
            : base(container)
        {
            this.StartPoint = new Point(x1, y1);
            this.EndPoint = new Point(x2, y2);
        }

        #endregion //ctor

        #region methods

        #region internal

        internal override ShapeType ShapeType
        {
            // Reported as DownArrow.
            get { return ShapeType.DownArrow; }
        }

        internal override AnchorType AnchorType
        {
            get { return AnchorType.Default; }
        }

        #endregion //internal

        #endregion //methods
    }

    #endregion //class DownArrowShape

    #region class UpArrowShape

    /// <summary>
    /// FilledShape subclass tagged UpArrow, with no extra fields.
    /// </summary>
    internal class UpArrowShape : FilledShape
    {
        #region ctor

        public UpArrowShape()
            : this((IShapeContainer)null, 0, 0, -1, -1)
        {
        }

        public UpArrowShape(Point pt1, Point pt2)
            : this((IShapeContainer)null, pt1.X, pt1.Y, pt2.X, pt2.Y)
        {
        }

        /// <summary>
        /// Passes a null container and keeps the coordinate order.
        /// </summary>
        public UpArrowShape(int x1, int y1, int x2, int y2)
            : this((IShapeContainer)null, x1, y1, x2, y2)
        {
        }

        public UpArrowShape(IShapeContainer container, int x1, int y1, int x2, int y2)
            : base(container)
        {
            this.StartPoint = new Point(x1, y1);
            this.EndPoint = new Point(x2, y2);
        }

        #endregion //ctor

        #region methods

        #region internal

        internal override ShapeType ShapeType
        {
            // Constant UpArrow tag.
            get { return ShapeType.UpArrow; }
        }

        internal override AnchorType AnchorType
        {
            get { return AnchorType.Default; }
        }

        #endregion //internal

        #endregion //methods
    }

    #endregion //class UpArrowShape

    #region class LeftRightArrowShape

    /// <summary>
    /// Tagged LeftRightArrow. It is otherwise identical to the single-direction arrows.
    /// </summary>
    internal class LeftRightArrowShape : FilledShape
    {
        #region ctor

        /// <summary>
        /// Starts with the shared (0,0) to (-1,-1) placeholder.
        /// </summary>
        public LeftRightArrowShape()
            : this((IShapeContainer)null, 0, 0, -1, -1)
        {
        }

        public LeftRightArrowShape(Point pt1, Point pt2)
            : this((IShapeContainer)null, pt1.X, pt1.Y, pt2.X, pt2.Y)
        {
        }

        public LeftRightArrowShape(int x1, int y1, int x2, int y2)
            : this((IShapeContainer)null, x1, y1, x2, y2)
        {
        }

        /// <summary>
        /// Container first, through base, then both corners.
        /// </summary>
        public LeftRightArrowShape(IShapeContainer container, int x1, int y1, int x2, int y2)
            : base(container)
        {
            this.StartPoint = new Point(x1, y1);
            this.EndPoint = new Point(x2, y2);
        }

        #endregion //ctor

        #region methods

        #region internal

        internal override ShapeType ShapeType
        {
            // Reported as LeftRightArrow.
            get { return ShapeType.LeftRightArrow; }
        }

        internal override AnchorType AnchorType
        {
            get { return AnchorType.Default; }
        }

        #endregion //internal

        #endregion //methods
    }

    #endregion //class LeftRightArrowShape

    #region class UpDownArrowShape

    /// <summary>
    /// Tagged UpDownArrow, using the shared four-constructor pattern.
    /// </summary>
    internal class UpDownArrowShape : FilledShape
    {
        #region ctor

        public UpDownArrowShape()
            : this((IShapeContainer)null, 0, 0, -1, -1)
        {
        }

        /// <summary>
        /// The Point pair is unpacked and no container is attached.
        /// </summary>
        public UpDownArrowShape(Point pt1, Point pt2)
            : this((IShapeContainer)null, pt1.X, pt1.Y, pt2.X, pt2.Y)
        {
        }

        public UpDownArrowShape(int x1, int y1, int x2, int y2)
            : this((IShapeContainer)null, x1, y1, x2, y2)
        {
        }

        public UpDownArrowShape(IShapeContainer container, int x1, int y1, int x2, int y2)
            : base(container)
        {
            this.StartPoint = new Point(x1, y1);
            this.EndPoint = new Point(x2, y2);
        }

        #endregion //ctor

        #region methods

        #region internal

        internal override ShapeType ShapeType
        {
            // Constant UpDownArrow tag.
            get { return ShapeType.UpDownArrow; }
        }

        internal override AnchorType AnchorType
        {
            get { return AnchorType.Default; }
        }

        #endregion //internal

        #endregion //methods
    }

    #endregion //class UpDownArrowShape

    #region class QuadArrowShape

    /// <summary>
    /// Tagged QuadArrow. No override besides ShapeType distinguishes it from the other arrows.
    /// </summary>
    internal class QuadArrowShape : FilledShape
    {
        #region ctor

        public QuadArrowShape()
            : this((IShapeContainer)null, 0, 0, -1, -1)
        {
        }

        public QuadArrowShape(Point pt1, Point pt2)
            : this((IShapeContainer)null, pt1.X, pt1.Y, pt2.X, pt2.Y)
        {
        }

        public QuadArrowShape(int x1, int y1, int x2, int y2)
            : this((IShapeContainer)null, x1, y1, x2, y2)
        {
        }

        /// <summary>
        /// Receives every constructor call of this class and assigns the corners after FilledShape
        /// is built.
        /// </summary>
        public QuadArrowShape(IShapeContainer container, int x1, int y1, int x2, int y2)
            : base(container)
        {
            this.StartPoint = new Point(x1, y1);
            this.EndPoint = new Point(x2, y2);
        }

        #endregion //ctor

        #region methods

        #region internal

        internal override ShapeType ShapeType
        {
            // Reported as QuadArrow.
            get { return ShapeType.QuadArrow; }
        }

        internal override AnchorType AnchorType
        {
            get { return AnchorType.Default; }
        }

        #endregion //internal

        #endregion //methods
    }

    #endregion //class QuadArrowShape

    #region class LeftUpArrowShape

    /// <summary>
    /// Tagged LeftUpArrow, with the same construction as the others.
    /// </summary>
    internal class LeftUpArrowShape : FilledShape
    {
        #region ctor

        public LeftUpArrowShape()
            : this((IShapeContainer)null, 0, 0, -1, -1)
        {
        }

        public LeftUpArrowShape(Point pt1, Point pt2)
            : this((IShapeContainer)null, pt1.X, pt1.Y, pt2.X, pt2.Y)
        {
        }

        /// <summary>
        /// Null container. x2 and y2 are stored even if they precede x1 and y1.
        /// </summary>
        public LeftUpArrowShape(int x1, int y1, int x2, int y2)
            : this((IShapeContainer)null, x1, y1, x2, y2)
        {
        }

        public LeftUpArrowShape(IShapeContainer container, int x1, int y1, int x2, int y2)
            : base(container)
        {
            this.StartPoint = new Point(x1, y1);
            this.EndPoint = new Point(x2, y2);
        }

        #endregion //ctor

        #region methods

        #region internal

        internal override ShapeType ShapeType
        {
            // Constant LeftUpArrow tag.
            get { return ShapeType.LeftUpArrow; }
        }

        internal override AnchorType AnchorType
        {
            get { return AnchorType.Default; }
        }

        #endregion //internal

        #endregion //methods
    }

    #endregion //class LeftUpArrowShape

    #region class BentUpArrowShape

    /// <summary>
    /// Tagged BentUpArrow, adding nothing beyond what FilledShape provides.
    /// </summary>
    internal class BentUpArrowShape : FilledShape
    {
        #region ctor

        /// <summary>
        /// Null container and the (0,0) to (-1,-1) corner pair.
        /// </summary>
        public BentUpArrowShape()
            : this((IShapeContainer)null, 0, 0, -1, -1)
        {
        }

        public BentUpArrowShape(Point pt1, Point pt2)
            : this((IShapeContainer)null, pt1.X, pt1.Y, pt2.X, pt2.Y)
        {
        }

        public BentUpArrowShape(int x1, int y1, int x2, int y2)
            : this((IShapeContainer)null, x1, y1, x2, y2)
        {
        }

        public BentUpArrowShape(IShapeContainer container, int x1, int y1, int x2, int y2)
            : base(container)
        {
            this.StartPoint = new Point(x1, y1);
            this.EndPoint = new Point(x2, y2);
        }

        #endregion //ctor

        #region methods

        #region internal

        internal override ShapeType ShapeType
        {
            // Reported as BentUpArrow.
            get { return ShapeType.BentUpArrow; }
        }

        internal override AnchorType AnchorType
        {
            get { return AnchorType.Default; }
        }

        #endregion //internal

        #endregion //methods
    }

    #endregion //class BentUpArrowShape

    #region class BentArrowShape

    /// <summary>
    /// Tagged BentArrow, the last arrow class here, following the same pattern.
    /// </summary>
    internal class BentArrowShape : FilledShape
    {
        #region ctor

        public BentArrowShape()
            : this((IShapeContainer)null, 0, 0, -1, -1)
        {
        }

        public BentArrowShape(Point pt1, Point pt2)
            : this((IShapeContainer)null, pt1.X, pt1.Y, pt2.X, pt2.Y)
        {
        }

        public BentArrowShape(int x1, int y1, int x2, int y2)
            : this((IShapeContainer)null, x1, y1, x2, y2)
        {
        }

        /// <summary>
        /// Base constructor with the container first, then StartPoint and EndPoint from the given
        /// coordinates.
        /// </summary>
        public BentArrowShape(IShapeContainer container, int x1, int y1, int x2, int y2)
            : base(container)
        {
            this.StartPoint = new Point(x1, y1);
            this.EndPoint = new Point(x2, y2);
        }

        #endregion //ctor

        #region methods

        #region internal

        internal override ShapeType ShapeType
        {
            // Constant BentArrow tag.
            get { return ShapeType.BentArrow; }
        }
         
        internal override AnchorType AnchorType
        {
            get { return AnchorType.Default; }
        }

        #endregion //internal

        #endregion //methods
    }

    #endregion //class BentArrowShape
}
