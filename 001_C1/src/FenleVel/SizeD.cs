/*
 * Holds a width and height as doubles. Size and SizeF convert to it implicitly without loss, and
 * ToSizeF narrows it back to floats.
 */
using System;
using System.ComponentModel;
using System.Drawing;

namespace C1.FenleVel
{
    #region ** SizeD
    /// <summary>
    /// A width and height in double precision, the size of <see cref="RectangleD"/>.
    /// </summary>
    public struct SizeD
    {
        /// <summary>
        /// Never assigned here, so Empty returns the default value with both sides zero, which
        /// IsEmpty reports as empty.
        /// </summary>
        private static SizeD s_Empty;

        private double _width, _height;

        public SizeD(double width, double height)
        {
            _width = width;
            _height = height;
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

        public bool IsEmpty
        {
            // Both sides must be exactly zero: a 0 by 5 size is not empty.
            get { return _width == 0.0 && _height == 0.0; }
        }

        public static SizeD Empty
        {
            get { return s_Empty; }
        }

        public override string ToString()
        {
            // Doubled braces print literal braces, so 2 by 3 gives "{Width=2, Height=3}".
            return string.Format("{{Width={0}, Height={1}}}", this._width, this._height);
        }

        public SizeF ToSizeF()
        {
            // The cast to float can drop precision that the doubles held.
            return new SizeF((float)this._width, (float)this._height);
        }

        public static implicit operator SizeD(Size value)
        {
            return new SizeD(value.Width, value.Height);
        }

        public static implicit operator SizeD(SizeF value)
        {
            return new SizeD(value.Width, value.Height);
        }
    }
    #endregion
}
