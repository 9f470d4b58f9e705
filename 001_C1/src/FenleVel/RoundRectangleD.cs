/*
 * Pairs a RectangleD with horizontal and vertical corner radii and a set of flags choosing which
 * corners are rounded. The geometry properties read and write the wrapped rectangle field in
 * place. Each of the four Round* booleans tests or toggles one bit of the corner flags through
 * SetFlag. IsRound looks only at the radii, not at the corner flags, so callers must check both.
 */
using System.Drawing;

namespace C1.FenleVel
{
    #region ** RoundRectangleD
    internal struct RoundRectangleD
    {
        /// <summary>
        /// Never assigned, so Empty has zero radii and no corner flags set, unlike the first two
        /// constructors, which select RectangleCornerFlags.All.
        /// </summary>
        private static readonly RoundRectangleD s_Empty;
        private RectangleD _r;
        private double _radX, _radY;
        private RectangleCornerFlags _roundCorners;

        public RoundRectangleD(RectangleD r)
        {
            this._r = r;
            // With zero radii IsRound is false, even though all corners are flagged.
            this._radX = 0.0;
            this._radY = 0.0;
            this._roundCorners = RectangleCornerFlags.All;
        }

        public RoundRectangleD(RectangleD r, double radX, double radY)
        {
            this._r = r;
            this._radX = radX;
            this._radY = radY;
            this._roundCorners = RectangleCornerFlags.All;
        }

        public RoundRectangleD(RectangleD r, double radX, double radY, RectangleCornerFlags roundCorners)
        {
            this._r = r;
            this._radX = radX;
            this._radY = radY;
            this._roundCorners = roundCorners;
        }

        /// <summary>
        /// Intersects underlying rectangle with specified rectangle
        /// </summary>
        /// <param name="rect">rectangle to intersect with</param>
        public void Intersect(RectangleD rect)
        {
            // Calls Intersect on the field itself so the change sticks; calling it through the
            // Rectangle property would alter only a returned copy.
            _r.Intersect(rect);
        }

        public RectangleD Rectangle
        {
            get { return _r; }
            set { _r = value; }
        }

        public double X
        {
            get { return _r.X; }
            set { _r.X = value; }
        }
        public double Y
        {
            get { return _r.Y; }
            set { _r.Y = value; }
        }
        public double Width
        {
            get { return _r.Width; }
            set { _r.Width = value; }
        }
        public double Height
        {
            get { return _r.Height; }
            set { _r.Height = value; }
        }
        public double RadiusX
        {
            get { return _radX; }
            set { _radX = value; }
        }
        public double RadiusY
        {
            get { return _radY; }
            set { _radY = value; }
        }
        public RectangleCornerFlags RoundCorners
        {
            get { return _roundCorners; }
            set { _roundCorners = value; }
        }

        private void SetFlag(RectangleCornerFlags flag, bool value)
        {
            // A value of true ORs the bit in, while false clears it and keeps the rest, so
            // clearing TopLeft from All leaves the other three corners.
            if (value)
                _roundCorners |= flag;
            else
                _roundCorners &= ~flag;
        }

        public bool RoundTopLeft
        {
            // Each getter tests one bit, so with Empty's zero flags every Round* property is
            // false.
            get { return (_roundCorners & RectangleCornerFlags.TopLeft) != 0; }
            set { SetFlag(RectangleCornerFlags.TopLeft, value); }
        }
        public bool RoundTopRight
        {
            get { return (_roundCorners & RectangleCornerFlags.TopRight) != 0; }
            set { SetFlag(RectangleCornerFlags.TopRight, value); }
        }
        public bool RoundBottomRight
        {
            get { return (_roundCorners & RectangleCornerFlags.BottomRight) != 0; }
            set { SetFlag(RectangleCornerFlags.BottomRight, value); }
        }
        public bool RoundBottomLeft
        {
            get { return (_roundCorners & RectangleCornerFlags.BottomLeft) != 0; }
            set { SetFlag(RectangleCornerFlags.BottomLeft, value); }
        }

        public double Left
        {
            get { return _r.Left; }
        }
        public double Top
        {
            get { return _r.Top; }
        }
        public double Right
        {
            get { return _r.Right; }
        }
        public double Bottom
        {
            get { return _r.Bottom; }
        }

        public bool IsEmpty
        {
            get { return this.Rectangle.IsEmpty; }
        }

        public bool IsRound
        {
            // Both radii must be positive and the corner flags are not consulted, so radii (4,0)
            // do not count as round, while radii (4,4) with no corners flagged do.
            get { return this.RadiusX > 0.0 && this.RadiusY > 0.0; }
        }

        public static RoundRectangleD Empty
        {
            get { return s_Empty; }
        }
    }
    #endregion
}
