/*
 * Defines twelve action-button shape classes. Each is a FilledShape that differs from the others
 * only in the ShapeType value it reports. Every class has four constructors, and all of them chain
 * into the one that takes an IShapeContainer. That constructor hands the container to FilledShape
 * and then stores the two corner points as StartPoint and EndPoint. None of the classes adds
 * fields or drawing code, and all of them report AnchorType.Default.
 */
using System.Drawing;

namespace C1.ElbeLio.Canvas
{
    #region class ActionButtonBlankShape

    /// <summary>
    /// Holds no data of its own. Its identity is the ShapeType.ActionButtonBlank tag, and its
    /// geometry is the StartPoint/EndPoint pair that FilledShape keeps.
    /// </summary>
    internal class ActionButtonBlankShape : FilledShape
    {
        #region ctor

        /// <summary>
        /// Parameterless form with no container. The start is (0,0) and the end is (-1,-1), so the
        /// end lies before the start on both axes until real points are set.
        /// </summary>
        public ActionButtonBlankShape()
            : this((IShapeContainer)null, 0, 0, -1, -1)
        {
        }

        /// <summary>
        /// Unpacks both Points into coordinates, with pt1 becoming StartPoint and pt2 becoming
        /// EndPoint. No container is attached, and the points are not copied anywhere else.
        /// </summary>
        public ActionButtonBlankShape(Point pt1, Point pt2)
            : this((IShapeContainer)null, pt1.X, pt1.Y, pt2.X, pt2.Y)
        {
        }

        /// <summary>
        /// Coordinate form without a container. The corners are not reordered, so an x2 smaller
        /// than x1 (or y2 smaller than y1) is stored exactly as given.
        /// </summary>
        public ActionButtonBlankShape(int x1, int y1, int x2, int y2)
            : this((IShapeContainer)null, x1, y1, x2, y2)
        {
        }

        /// <summary>
        /// Every other constructor ends up here. base(container) runs before this body, so
        /// FilledShape's constructor runs before either point is assigned. A null container is
        /// passed on unchanged.
        /// </summary>
        public ActionButtonBlankShape(IShapeContainer container, int x1, int y1, int x2, int y2)
            : base(container)
        {
            this.StartPoint = new Point(x1, y1);
            this.EndPoint = new Point(x2, y2);
        }

        #endregion //ctor

        #region methods

        #region internal

        /// <summary>
        /// Fixed tag for the class. It does not depend on the points or the container, so two
        /// instances with different geometry still report the same type.
        /// </summary>
        internal override ShapeType ShapeType
        {
            get { return ShapeType.ActionButtonBlank; }
        }

        /// <summary>
        /// AnchorType.Default. Every class in this file returns the same value, so anchoring cannot
        /// be used to tell these shapes apart.
        /// </summary>
        internal override AnchorType AnchorType
        {
            get { return AnchorType.Default; }
        }

        #endregion //internal

        #endregion //methods
    }

    #endregion //class ActionButtonBlankShape

    #region class ActionButtonHomeShape

    /// <summary>
    /// Built the same way as ActionButtonBlankShape. Only the ShapeType it reports differs.
    /// </summary>
    internal class ActionButtonHomeShape : FilledShape
    {
        #region ctor

        /// <summary>
        /// Starts as the (0,0) to (-1,-1) placeholder, with no container.
        /// </summary>
        public ActionButtonHomeShape()
            : this((IShapeContainer)null, 0, 0, -1, -1)
        {
        }

        public ActionButtonHomeShape(Point pt1, Point pt2)
            : this((IShapeContainer)null, pt1.X, pt1.Y, pt2.X, pt2.Y)
        {
        }

        public ActionButtonHomeShape(int x1, int y1, int x2, int y2)
            : this((IShapeContainer)null, x1, y1, x2, y2)
        {
        }

        /// <summary>
        /// Chained target of the other three constructors. It stores (x1,y1) as StartPoint and
        /// (x2,y2) as EndPoint after the base constructor has taken the container.
        /// </summary>
        public ActionButtonHomeShape(IShapeContainer container, int x1, int y1, int x2, int y2)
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
            // Reported as ActionButtonHome, whatever points were given.
            get { return ShapeType.ActionButtonHome; }
        }

        internal override AnchorType AnchorType
        {
            get { return AnchorType.Default; }
        }

        #endregion //internal

        #endregion //methods
    }

    #endregion //class ActionButtonHomeShape

    #region class ActionButtonHelpShape

    /// <summary>
    /// Same four-constructor pattern as the other action buttons. Only the ShapeType tag is
    /// specific to this class.
    /// </summary>
    internal class ActionButtonHelpShape : FilledShape
    {
        #region ctor

        public ActionButtonHelpShape()
            : this((IShapeContainer)null, 0, 0, -1, -1)
        {
        }

        /// <summary>
        /// Point overload. It has no container and keeps the order of pt1 and pt2.
        /// </summary>
        public ActionButtonHelpShape(Point pt1, Point pt2)
            : this((IShapeContainer)null, pt1.X, pt1.Y, pt2.X, pt2.Y)
        {
        }

        public ActionButtonHelpShape(int x1, int y1, int x2, int y2)
            : this((IShapeContainer)null, x1, y1, x2, y2)
        {
        }

        /// <summary>
        /// The base constructor receives the container first, and the corner points are assigned
        /// afterwards.
        /// </summary>
        public ActionButtonHelpShape(IShapeContainer container, int x1, int y1, int x2, int y2)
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
            // The ActionButtonHelp tag is the only member that sets this class apart from its
            // siblings.
            get { return ShapeType.ActionButtonHelp; }
        }

        internal override AnchorType AnchorType
        {
            get { return AnchorType.Default; }
        }

        #endregion //internal

        #endregion //methods
    }

    #endregion //class ActionButtonHelpShape

    #region class ActionButtonInformationShape

    /// <summary>
    /// FilledShape subclass that identifies itself as ActionButtonInformation.
    /// </summary>
    internal class ActionButtonInformationShape : FilledShape
    {
        #region ctor

        /// <summary>
        /// Defaults to a null container and the (0,0) to (-1,-1) corner pair.
        /// </summary>
        public ActionButtonInformationShape()
            : this((IShapeContainer)null, 0, 0, -1, -1)
        {
        }

        public ActionButtonInformationShape(Point pt1, Point pt2)
            : this((IShapeContainer)null, pt1.X, pt1.Y, pt2.X, pt2.Y)
        {
        }

        public ActionButtonInformationShape(int x1, int y1, int x2, int y2)
            : this((IShapeContainer)null, x1, y1, x2, y2)
        {
        }

        /// <summary>
        /// The two corners are stored as given, without normalising them into a top-left and
        /// bottom-right pair.
        /// </summary>
        public ActionButtonInformationShape(IShapeContainer container, int x1, int y1, int x2, int y2)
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
            // Constant ActionButtonInformation tag.
            get { return ShapeType.ActionButtonInformation; }
        }

        internal override AnchorType AnchorType
        {
            get { return AnchorType.Default; }
        }

        #endregion //internal

        #endregion //methods
    }

    #endregion //class ActionButtonInformationShape

    #region class ActionButtonForwardNextShape

    /// <summary>
    /// Shape tagged ActionButtonForwardNext. Its constructors and anchoring match the other action
    /// buttons.
    /// </summary>
    internal class ActionButtonForwardNextShape : FilledShape
    {
        #region ctor

        public ActionButtonForwardNextShape()
            : this((IShapeContainer)null, 0, 0, -1, -1)
        {
        }

        public ActionButtonForwardNextShape(Point pt1, Point pt2)
            : this((IShapeContainer)null, pt1.X, pt1.Y, pt2.X, pt2.Y)
        {
        }

        /// <summary>
        /// Passes a null container. The shape is therefore created without a container and keeps
        /// the given coordinates.
        /// </summary>
        public ActionButtonForwardNextShape(int x1, int y1, int x2, int y2)
            : this((IShapeContainer)null, x1, y1, x2, y2)
        {
        }

        /// <summary>
        /// Container first, via the base constructor, and points second. This is the same order as
        /// in every class here.
        /// </summary>
        public ActionButtonForwardNextShape(IShapeContainer container, int x1, int y1, int x2, int y2)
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
            // Returns ActionButtonForwardNext regardless of the stored corner order.
            get { return ShapeType.ActionButtonForwardNext; }
        }

        internal override AnchorType AnchorType
        {
            get { return AnchorType.Default; }
        }

        #endregion //internal

        #endregion //methods
    }

    #endregion //class ActionButtonForwardNextShape

    #region class ActionButtonBackPreviousShape

    /// <summary>
    /// Shape tagged ActionButtonBackPrevious. It is otherwise identical to
    /// ActionButtonForwardNextShape.
    /// </summary>
    internal class ActionButtonBackPreviousShape : FilledShape
    {
        #region ctor

        /// <summary>
        /// Placeholder corners (0,0) and (-1,-1), with no container.
        /// </summary>
        public ActionButtonBackPreviousShape()
            : this((IShapeContainer)null, 0, 0, -1, -1)
        {
        }

        public ActionButtonBackPreviousShape(Point pt1, Point pt2)
            : this((IShapeContainer)null, pt1.X, pt1.Y, pt2.X, pt2.Y)
        {
        }

        public ActionButtonBackPreviousShape(int x1, int y1, int x2, int y2)
            : this((IShapeContainer)null, x1, y1, x2, y2)
        {
        }

        /// <summary>
        /// Assigns StartPoint from (x1,y1) and EndPoint from (x2,y2) once FilledShape has been
        /// constructed.
        /// </summary>
        public ActionButtonBackPreviousShape(IShapeContainer container, int x1, int y1, int x2, int y2)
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
            // Constant ActionButtonBackPrevious tag.
            get { return ShapeType.ActionButtonBackPrevious; }
        }

        internal override AnchorType AnchorType
        {
            get { return AnchorType.Default; }
        }

        #endregion //internal

        #endregion //methods
    }

    #endregion //class ActionButtonBackPreviousShape

    #region class ActionButtonEndShape

    /// <summary>
    /// Shape tagged ActionButtonEnd, built on FilledShape with no extra state.
    /// </summary>
    internal class ActionButtonEndShape : FilledShape
    {
        #region ctor

        public ActionButtonEndShape()
            : this((IShapeContainer)null, 0, 0, -1, -1)
        {
        }

        /// <summary>
        /// pt1 maps to StartPoint and pt2 maps to EndPoint, without a container.
        /// </summary>
        public ActionButtonEndShape(Point pt1, Point pt2)
            : this((IShapeContainer)null, pt1.X, pt1.Y, pt2.X, pt2.Y)
        {
        }

        public ActionButtonEndShape(int x1, int y1, int x2, int y2)
            : this((IShapeContainer)null, x1, y1, x2, y2)
        {
        }

        public ActionButtonEndShape(IShapeContainer container, int x1, int y1, int x2, int y2)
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
            // ActionButtonEnd tag. It is independent of the geometry.
            get { return ShapeType.ActionButtonEnd; }
        }

        internal override AnchorType AnchorType
        {
            get { return AnchorType.Default; }
        }

        #endregion //internal

        #endregion //methods
    }

    #endregion //class ActionButtonEndShape

    #region class ActionButtonBeginningShape

    /// <summary>
    /// Shape tagged ActionButtonBeginning, sharing the constructor chain of the other action
    /// buttons.
    /// </summary>
    internal class ActionButtonBeginningShape : FilledShape
    {
        #region ctor

        public ActionButtonBeginningShape()
            : this((IShapeContainer)null, 0, 0, -1, -1)
        {
        }

        public ActionButtonBeginningShape(Point pt1, Point pt2)
            : this((IShapeContainer)null, pt1.X, pt1.Y, pt2.X, pt2.Y)
        {
        }

        public ActionButtonBeginningShape(int x1, int y1, int x2, int y2)
            : this((IShapeContainer)null, x1, y1, x2, y2)
        {
        }

        /// <summary>
        /// Hands the container to FilledShape before the corners are set.
        /// </summary>
        public ActionButtonBeginningShape(IShapeContainer container, int x1, int y1, int x2, int y2)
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
            // Constant ActionButtonBeginning tag.
            get { return ShapeType.ActionButtonBeginning; }
        }

        internal override AnchorType AnchorType
        {
            get { return AnchorType.Default; }
        }

        #endregion //internal

        #endregion //methods
    }

    #endregion //class ActionButtonBeginningShape

    #region class ActionButtonReturnShape

    /// <summary>
    /// Shape tagged ActionButtonReturn. Its only override that differs from its siblings is
    /// ShapeType.
    /// </summary>
    internal class ActionButtonReturnShape : FilledShape
    {
        #region ctor

        public ActionButtonReturnShape()
            : this((IShapeContainer)null, 0, 0, -1, -1)
        {
        }

        public ActionButtonReturnShape(Point pt1, Point pt2)
            : this((IShapeContainer)null, pt1.X, pt1.Y, pt2.X, pt2.Y)
        {
        }

        /// <summary>
        /// No container, and the corners are kept in the caller's order.
        /// </summary>
        public ActionButtonReturnShape(int x1, int y1, int x2, int y2)
            : this((IShapeContainer)null, x1, y1, x2, y2)
        {
        }

        public ActionButtonReturnShape(IShapeContainer container, int x1, int y1, int x2, int y2)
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
            // Reported as ActionButtonReturn.
            get { return ShapeType.ActionButtonReturn; }
        }

        internal override AnchorType AnchorType
        {
            get { return AnchorType.Default; }
        }

        #endregion //internal

        #endregion //methods
    }

    #endregion //class ActionButtonReturnShape

    #region class ActionButtonDocumentShape

    /// <summary>
    /// Shape tagged ActionButtonDocument, with the shared four-constructor chain.
    /// </summary>
    internal class ActionButtonDocumentShape : FilledShape
    {
        #region ctor

        public ActionButtonDocumentShape()
            : this((IShapeContainer)null, 0, 0, -1, -1)
        {
        }

        public ActionButtonDocumentShape(Point pt1, Point pt2)
            : this((IShapeContainer)null, pt1.X, pt1.Y, pt2.X, pt2.Y)
        {
        }

        public ActionButtonDocumentShape(int x1, int y1, int x2, int y2)
            : this((IShapeContainer)null, x1, y1, x2, y2)
        {
        }

        /// <summary>
        /// Container to the base constructor, then the two corner points.
        /// </summary>
        public ActionButtonDocumentShape(IShapeContainer container, int x1, int y1, int x2, int y2)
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
            // Constant ActionButtonDocument tag.
            get { return ShapeType.ActionButtonDocument; }
        }

        internal override AnchorType AnchorType
        {
            get { return AnchorType.Default; }
        }

        #endregion //internal

        #endregion //methods
    }

    #endregion //class ActionButtonDocumentShape

    #region class ActionButtonSoundShape

    /// <summary>
    /// Shape tagged ActionButtonSound. It has no fields beyond those FilledShape provides.
    /// </summary>
    internal class ActionButtonSoundShape : FilledShape
    {
        #region ctor

        /// <summary>
        /// Null container, start (0,0), end (-1,-1).
        /// </summary>
        public ActionButtonSoundShape()
            : this((IShapeContainer)null, 0, 0, -1, -1)
        {
        }

        public ActionButtonSoundShape(Point pt1, Point pt2)
            : this((IShapeContainer)null, pt1.X, pt1.Y, pt2.X, pt2.Y)
        {
        }

        public ActionButtonSoundShape(int x1, int y1, int x2, int y2)
            : this((IShapeContainer)null, x1, y1, x2, y2)
        {
        }

        public ActionButtonSoundShape(IShapeContainer container, int x1, int y1, int x2, int y2)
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
            // Reported as ActionButtonSound.
            get { return ShapeType.ActionButtonSound; }
        }

        internal override AnchorType AnchorType
        {
            get { return AnchorType.Default; }
        }

        #endregion //internal

        #endregion //methods
    }

    #endregion //class ActionButtonSoundShape

    #region class ActionButtonMovieShape

    /// <summary>
    /// Shape tagged ActionButtonMovie, the last of the action-button classes here, following the
    /// same pattern.
    /// </summary>
    internal class ActionButtonMovieShape : FilledShape
    {
        #region ctor

        public ActionButtonMovieShape()
            : this((IShapeContainer)null, 0, 0, -1, -1)
        {
        }

        public ActionButtonMovieShape(Point pt1, Point pt2)
            : this((IShapeContainer)null, pt1.X, pt1.Y, pt2.X, pt2.Y)
        {
        }

        public ActionButtonMovieShape(int x1, int y1, int x2, int y2)
            : this((IShapeContainer)null, x1, y1, x2, y2)
        {
        }

        /// <summary>
        /// Receives every constructor call of this class. It assigns the corners after
        /// base(container) has run.
        /// </summary>
        public ActionButtonMovieShape(IShapeContainer container, int x1, int y1, int x2, int y2)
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
            // Constant ActionButtonMovie tag.
            get { return ShapeType.ActionButtonMovie; }
        }

        internal override AnchorType AnchorType
        {
            get { return AnchorType.Default; }
        }

        #endregion //internal

        #endregion //methods
    }

    #endregion //class ActionButtonMovieShape
}
