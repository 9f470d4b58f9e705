/*
 * Represents a 2-D point in double precision that converts implicitly from the GDI+ Point and
 * PointF types and back through Ceiling, Truncate and ToPointF. Its TypeConverter writes the text
 * form "x,y" with Utils.FloatFormatInfo and reads it back through Parse with throwing enabled, so
 * bad text raises an exception instead of yielding a default. Adding or subtracting a SizeD
 * returns a new point. Because PointD is a struct, Offset changes only the variable it is called
 * on.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using C1.FenleVel.Localization;

namespace C1.FenleVel
{
    #region ** PointD
    [TypeConverter(typeof(TypeConverter))]
    public struct PointD
    {
        /// <summary>
        /// Never assigned, so Empty is (0,0) and reports IsEmpty as true.
        /// </summary>
        private static PointD s_Empty;

        public class TypeConverter : TypeConverterBase
        {
            protected override object ObjFromString(ITypeDescriptorContext context, string str)
            {
                PointD ret;
                PointD.Parse(str, out ret, true);
                return ret;
            }

            protected override string StringFromObj(ITypeDescriptorContext context, object o)
            {
                PointD pt = (PointD)o;
                return string.Format(string.Format(Utils.FloatFormatInfo, "{0},{1}", pt.X, pt.Y));
            }
        }

        private double _x, _y;
        public PointD(double x, double y)
        {
            _x = x;
            _y = y;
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

        public bool IsEmpty
        {
            // Exact comparison, so a point such as (1e-300, 0) does not count as empty.
            get { return _x == 0.0 && _y == 0.0; }
        }

        public static PointD Empty
        {
            get { return s_Empty; }
        }

        public override string ToString()
        {
            // Uses the current culture and wraps the values in braces with labels, so this text is
            // not the comma-separated form that Parse reads.
            return string.Format("{{X={0}, Y={1}}}", this._x, this._y);
        }

        /// <summary>
        /// Converts to Point with rounding coordinates upward
        /// </summary>
        /// <returns></returns>
        public Point Ceiling()
        {
            // Rounds toward positive infinity, so (1.2, -1.7) gives (2, -1).
            return new Point((int)Math.Ceiling(this._x), (int)Math.Ceiling(this._y));
        }
        
        /// <summary>
        /// Converts to Point with discarding fractional part
        /// </summary>
        /// <returns></returns>
        public Point Truncate()
        {
            // The int cast drops the fraction toward zero, so (1.7, -1.7) gives (1, -1), unlike
            // Ceiling.
            return new Point((int)this._x, (int)this._y);
        }
        public void Offset(double dx, double dy)
        {
            this._x += dx;
            this._y += dy;
        }

        public PointF ToPointF()
        {
            return new PointF((float)this._x, (float)this._y);
        }

        /// <summary>
        /// Parses string representation of point
        /// </summary>
        /// <param name="s">string representation in the format of "double,double"</param>
        /// <param name="result">resulting value</param>
        /// <param name="throwException">true if exception must be thrown in case of error</param>
        /// <returns>true if success</returns>
        public static bool Parse(string s, out PointD result, bool throwException)
        {
            // result must be assigned before any return, so it starts as Empty. On a failure after
            // the split, fields already written by TryParseDouble are not reset, so callers should
            // rely on the return value.
            result = Empty;
            // The text needs exactly one comma: "3.5,-2" splits into two parts, but "3,5,2" yields
            // three parts and fails.
            string[] strs = s.Split(',');

            if (strs.Length != 2)
            {
                if (throwException)
                    throw new Exception(string.Format(Strings.InvalidString, s, typeof(PointD).Name));
                return false;
            }

            if (Utils.TryParseDouble(strs[0], out result._x) && Utils.TryParseDouble(strs[1], out result._y))
                return true;

            if (throwException)
                throw new Exception(string.Format(Strings.InvalidString, s, typeof(PointD).Name));

            return false;
        }

        public static PointD Add(PointD pt, SizeD sz)
        {
            return new PointD(pt.X + sz.Width, pt.Y + sz.Height);
        }

        public static PointD Substract(PointD pt, SizeD sz)
        {
            return new PointD(pt.X - sz.Width, pt.Y - sz.Height);
        }

        public static implicit operator PointD(Point value)
        {
            return new PointD(value.X, value.Y);
        }

        public static implicit operator PointD(PointF value)
        {
            return new PointD(value.X, value.Y);
        }

        public static explicit operator SizeD(PointD value)
        {
            return new SizeD(value.X, value.Y);
        }

        public static PointD operator +(PointD pt, SizeD sz)
        {
            return PointD.Add(pt, sz);
        }

        public static PointD operator -(PointD pt, SizeD sz)
        {
            return PointD.Substract(pt, sz);
        }
    }
    #endregion
}
