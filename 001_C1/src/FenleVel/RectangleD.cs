/*
 * Represents an axis-aligned rectangle in double precision, stored as a location and a size, with
 * Right, Bottom and the corner points computed from them on each read. Callers can test points and
 * rectangles against it, grow, clip or move it in place, or combine two rectangles into a new one.
 * It converts implicitly from the GDI+ Rectangle and RectangleF and back through ToRectangle and
 * ToRectangleF. The TypeConverter writes the text form "x,y,width,height" with
 * Utils.FloatFormatInfo and reads it back through Parse with throwing enabled. As a struct,
 * instance methods change only the variable they run on, while the static Inflate and Intersect
 * copy their argument first and return the changed copy.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using C1.FenleVel.Localization;

namespace C1.FenleVel
{
    #region ** RectangleD
    [Serializable]
    [TypeConverter(typeof(TypeConverter))]
    public struct RectangleD
    {
        /// <summary>
        /// Never assigned, so Empty is all zeros, and IsEmpty reports it as empty because its width
        /// is 0.
        /// </summary>
        private static RectangleD s_Empty;

        public class TypeConverter : TypeConverterBase
        {
            protected override object ObjFromString(ITypeDescriptorContext context, string str)
            {
                RectangleD ret;
                RectangleD.Parse(str, out ret, true);
                return ret;
            }

            protected override string StringFromObj(ITypeDescriptorContext context, object o)
            {
                RectangleD r = (RectangleD)o;
                return string.Format(string.Format(Utils.FloatFormatInfo, "{0},{1},{2},{3}", r.X, r.Y, r.Width, r.Height));
            }
        }

        private double _x, _y, _width, _height;

        public RectangleD(PointD location, SizeD size)
        {
            _x = location.X;
            _y = location.Y;
            _width = size.Width;
            _height = size.Height;
        }

        public RectangleD(double x, double y, double width, double height)
        {
            this._x = x;
            this._y = y;
            this._width = width;
            this._height = height;
        }

        /// <summary>
        /// Checks whether the specified rectange intersects with this one after rounding coordinates to integers
        /// </summary>
        /// <param name="FC"></param>
        /// <param name="rect"></param>
        /// <returns></returns>
        internal bool IntersectsWith(Utils.FC FC, RectangleD rect)
        {
            return FC.IsIntersect(this, rect);
        }

        public override string ToString()
        {
            return string.Format("{{X={0}, Y={1}, Width={2}, Height={3}}}", this._x, this._y, this._width, this._height);
        }

        public bool Contains(PointD pt)
        {
            return this.Contains(pt.X, pt.Y);
        }

        public bool Contains(RectangleD rc)
        {
            // Inclusive on all edges, so a rectangle contains itself; Contains(x, y) differs,
            // because it excludes the right and bottom edges.
            return this.X <= rc.X && rc.Right <= this.Right && this.Y <= rc.Y && rc.Bottom <= this.Bottom;
        }

        public bool Contains(double x, double y)
        {
            // Half-open test: for (0,0,10,10) the point (0,5) is inside but (10,5) is not.
            return x >= this._x && x < this._x + this._width && y >= this._y && y < this._y + this._height;
        }

        public void Inflate(double left, double top, double right, double bottom)
        {
            // Each side moves outward by its own amount, so (10,10,20,20) inflated by (1,2,3,4)
            // becomes (9,8,24,26). Negative amounts shrink it, and the width or height may drop
            // below zero.
            this._x -= left;
            this._y -= top;
            this._width += left + right;
            this._height += top + bottom;
        }

        public void Inflate(SizeD size)
        {
            this.Inflate(size.Width, size.Height);
        }

        public void Inflate(double x, double y)
        {
            // Moves both opposite sides out by the same amount, so the width grows by twice x:
            // (10,10,20,20) inflated by (1,2) becomes (9,8,22,24).
            this._x -= x;
            this._y -= y;
            this._width += x * 2.0;
            this._height += y * 2.0;
        }

        public void Intersect(RectangleD rect)
        {
            // The right and bottom limits are taken before _x and _y are overwritten, because
            // Right and Bottom read _x and _y; reordering these lines would measure them from the
            // new origin.
            double a = Math.Min(this.Right, rect.Right);
            this._x = Math.Max(this._x, rect._x);
            double b = Math.Min(this.Bottom, rect.Bottom);
            this._y = Math.Max(this._y, rect._y);
            // Rectangles that only touch keep a zero-size result at the shared edge: (0,0,5,5)
            // with (5,0,5,5) gives (5,0,0,5). Disjoint input such as (0,0,5,5) with (10,0,5,5)
            // gives a=5, which is below x=10, and so falls to the all-zero rectangle.
            if (a >= this._x && b >= this._y)
            {
                this._width = a - this._x;
                this._height = b - this._y;
            }
            else
            {
                this._x = 0.0;
                this._y = 0.0;
                this._width = 0.0;
                this._height = 0.0;
            }
        }

        public bool IntersectsWith(RectangleD rc)
        {
            // Strict comparisons, so rectangles that only share an edge do not intersect here,
            // even though Intersect returns a zero-width result for them.
            return rc.X < this.Right && this.X < rc.Right && rc.Y < this.Bottom && this.Y < rc.Bottom;
        }

        public void Offset(double x, double y)
        {
            this._x += x;
            this._y += y;
        }

        public void Offset(PointD pt)
        {
            this.Offset(pt.X, pt.Y);
        }

        public RectangleF ToRectangleF()
        {
            return new RectangleF((float)this._x, (float)this._y, (float)this._width, (float)this._height);
        }

        public Rectangle ToRectangle()
        {
            // Each value is rounded on its own with Math.Round, which sends halves to the even
            // integer, so x=0.5 with width=0.5 becomes x 0 and width 0 although the right edge
            // lies at 1.0.
            return new Rectangle((int)System.Math.Round(this._x), (int)System.Math.Round(this._y), (int)System.Math.Round(this._width), (int)System.Math.Round(this._height));
        }

        public double X
        {
            get { return _x; }
            set { _x = value; }
        }
        public double Y
        {
            get { return _y; }
            set { _y = value; }
        }
        public double Width
        {
            get { return _width; }
            set { _width = value; }
        }
        public double Height
        {
            get { return _height; }
            set { _height = value; }
        }
        public double Left
        {
            get { return _x; }
        }
        public double Top
        {
            get { return _y; }
        }
        public double Right
        {
            get { return _x + _width; }
        }
        public double Bottom
        {
            get { return _y + _height; }
        }

        public PointD Location
        {
            get { return new PointD(_x, _y); }
            set
            {
                _x = value.X;
                _y = value.Y;
            }
        }
        public SizeD Size
        {
            get { return new SizeD(_width, _height); }
            set
            {
                _width = value.Width;
                _height = value.Height;
            }
        }

        public bool IsEmpty
        {
            // A width or height of zero or below counts as empty, so a negative size from FromLTRB
            // or Inflate is empty too; the position plays no part.
            get { return _width <= 0.0 || _height <= 0.0; }
        }
        public PointD TopLeft
        {
            get { return new PointD(_x, _y); }
        }
        public PointD TopRight
        {
            get { return new PointD(_x + _width, _y); }
        }
        public PointD BottomRight
        {
            get { return new PointD(_x + _width, _y + _height); }
        }
        public PointD BottomLeft
        {
            get { return new PointD(_x, _y + _height); }
        }

        public static RectangleD Empty
        {
            get { return s_Empty; }
        }

        /// <summary>
        /// Parses string representation of rectangle
        /// </summary>
        /// <param name="s">string representation in the format of "x,y,width,height"</param>
        /// <param name="result">resulting value</param>
        /// <param name="throwException">true if exception must be thrown in case of error</param>
        /// <returns>true if success</returns>
        public static bool Parse(string s, out RectangleD result, bool throwException)
        {
            // result must be set before returning; a failure after the split may leave in it the
            // fields already written by TryParseDouble.
            result = Empty;
            // Requires exactly three commas, so the numbers themselves cannot use a comma as a
            // decimal separator.
            string[] strs = s.Split(',');

            if (strs.Length != 4)
            {
                if (throwException)
                    throw new Exception(string.Format(Strings.InvalidString, s, typeof(RectangleD).Name));
                return false;
            }

            if (Utils.TryParseDouble(strs[0], out result._x)
                && Utils.TryParseDouble(strs[1], out result._y)
                && Utils.TryParseDouble(strs[2], out result._width)
                && Utils.TryParseDouble(strs[3], out result._height))
                return true;

            if (throwException)
                throw new Exception(string.Format(Strings.InvalidString, s, typeof(RectangleD).Name));

            return false;
        }

        public static RectangleD FromLTRB(double left, double top, double right, double bottom)
        {
            // No normalisation: a right value less than left gives a negative width, which IsEmpty
            // then reports as empty.
            return new RectangleD(left, top, right - left, bottom - top);
        }

        public static RectangleD Inflate(RectangleD rc, double x, double y)
        {
            RectangleD rect = rc;
            rect.Inflate(x, y);
            return rect;
        }

        public static RectangleD Intersect(RectangleD a, RectangleD b)
        {
            RectangleD r = a;
            r.Intersect(b);
            return r;
        }

        public static RectangleD Union(RectangleD a, RectangleD b)
        {
            // Emptiness is not checked, so a union with Empty also takes in the origin: (5,5,1,1)
            // with Empty gives (0,0,6,6).
            double x = Math.Min(a.X, b.X);
            double right = Math.Max((a.X + a.Width), (b.X + b.Width));
            double y = Math.Min(a.Y, b.Y);
            double bottom = Math.Max((a.Y + a.Height), (b.Y + b.Height));
            return new RectangleD(x, y, right - x, bottom - y);
        }

        public static implicit operator RectangleD(Rectangle value)
        {
            return new RectangleD(value.X, value.Y, value.Width, value.Height);
        }

        public static implicit operator RectangleD(RectangleF value)
        {
            // The float values widen to double without loss.
            return new RectangleD(value.X, value.Y, value.Width, value.Height);
        }
    }
    #endregion ** RectangleD
}
