using System;
using System.Xml.Serialization;
using System.Drawing;
using System.Drawing.Printing;
using System.Drawing.Imaging;
using System.Resources;
using C1.FenleVel.Serialization;
using C1.FenleVel.NativeSerialization;
using Debug = System.Diagnostics.Debug;
using C1.Util.Licensing;
 
namespace C1.FenleVel
{
    /// <summary>
    /// Defines Borders of a grid/table cell.
    /// </summary>
    public struct GridLines : IGridLines
    {
        /// <summary>
        /// This is a struct, so assigning it copies all six lines and expressions. Change the copy
        /// stored in its owner, not a temporary taken from a property getter.
        /// </summary>
        private LineDef _left;
        private LineDef _top;
        private LineDef _right;
        private LineDef _bottom;
        private LineDef _vert;
        private LineDef _horz;
        /// <summary>
        /// Each expression sits beside the LineDef of the same name. A null string is the
        /// default(GridLines) value.
        /// </summary>
        private string _leftExpr;
        private string _topExpr;
        private string _rightExpr;
        private string _bottomExpr;
        private string _vertExpr;
        private string _horzExpr;

        /// <summary>
        /// Defines the left border of the cell.
        /// </summary>
        public LineDef Left
        {
            get
            {
                return _left;
            }
            set
            {
                _left = value;
            }
        }

        /// <summary>
        /// Defines the top border of the cell.
        /// </summary>
        public LineDef Top
        {
            get
            {
                return _top;
            }
            set
            {
                _top = value;
            }
        }

        /// <summary>
        /// Defines the right border of the cell.
        /// </summary>
        public LineDef Right
        {
            get
            {
                return _right;
            }
            set
            {
                _right = value;
            }
        }

        /// <summary>
        /// Defines the bottom border of the cell.
        /// </summary>
        public LineDef Bottom
        {
            get
            {
                return _bottom;
            }
            set
            {
                _bottom = value;
            }
        }

        /// <summary>
        /// Defines the vertical lines between columns.
        /// </summary>
        public LineDef Vert
        {
            get
            {
                return _vert;
            }
            set
            {
                _vert = value;
            }
        }

        /// <summary>
        /// Defines the horizontal lines between rows.
        /// </summary>
        public LineDef Horz
        {
            get
            {
                return _horz;
            }
            set
            {
                _horz = value;
            }
        }

        /// <summary>
        /// Sets all borders at once.
        /// </summary>
        public LineDef All
        {
            // Write-only, because it has no single value to return once the sides differ. It sets
            // all six lines, including Vert and Horz, and leaves the six expression strings
            // untouched.
            set
            {
                _left = value;
                _top = value;
                _right = value;
                _bottom = value;
                _vert = value;
                _horz = value;
            }
        }

        /// <summary>
        /// Defines expression for <see cref="Left"/> property.
        /// </summary>
        public string LeftExpr
        {
            get
            {
                return _leftExpr;
            }
            set
            {
                _leftExpr = value;
            }
        }

        /// <summary>
        /// Defines expression for <see cref="Top"/> property.
        /// </summary>
        public string TopExpr
        {
            get
            {
                return _topExpr;
            }
            set
            {
                _topExpr = value;
            }
        }

        /// <summary>
        /// Defines expression for <see cref="Right"/> property.
        /// </summary>
        public string RightExpr
        {
            get
            {
                return _rightExpr;
            }
            set
            {
                _rightExpr = value;
            }
        }

        /// <summary>
        /// Defines expression for <see cref="Bottom"/> property.
        /// </summary>
        public string BottomExpr
        {
            get
            {
                return _bottomExpr;
            }
            set
            {
                _bottomExpr = value;
            }
        }

        /// <summary>
        /// Defines expression for <see cref="Vert"/> property.
        /// </summary>
        public string VertExpr
        {
            get
            {
                return _vertExpr;
            }
            set
            {
                _vertExpr = value;
            }
        }

        /// <summary>
        /// Defines expression for <see cref="Horz"/> property.
        /// </summary>
        public string HorzExpr
        {
            get
            {
                return _horzExpr;
            }
            set
            {
                _horzExpr = value;
            }
        }

        #region IGridLines
        /// <summary>
        /// Every border lives directly in this struct, so each Has* member reports true. The Reset*
        /// members leave the stored values as they are.
        /// </summary>
        void IGridLines.ResetAll()
        {
        }

        void IGridLines.ResetLeft()
        {
        }
        bool IGridLines.HasLeft
        {
            get { return true; }
        }
        void IGridLines.ResetTop()
        {
        }
        bool IGridLines.HasTop
        {
            get { return true; }
        }
        void IGridLines.ResetRight()
        {
        }
        bool IGridLines.HasRight
        {
            get { return true; }
        }
        void IGridLines.ResetBottom()
        {
        }
        bool IGridLines.HasBottom
        {
            get { return true; }
        }
        void IGridLines.ResetVert()
        {
        }
        bool IGridLines.HasVert
        {
            get { return true; }
        }
        void IGridLines.ResetHorz()
        {
        }
        bool IGridLines.HasHorz
        {
            get { return true; }
        }
        #endregion
    }

    /// <summary>
    /// Defines shadow that can be cast by the shapes.
    /// </summary>
    public struct Shadow : IShadow
    {
        /// <summary>
        /// Defines transparent degree of the shadow, from 0 (completely opaque) to 1 (completely transparent).
        /// </summary>
        private float _transparency;

        /// <summary>
        /// Defines the blur size of the shadow, in points. The valid range is from 0 to 1000. When the value is 0, the blur size is automatically calculated.
        /// </summary>
        private float _size;

        /// <summary>
        /// Defines the distance of the shadow from the shape. The valid range is from 0 to 1000.
        /// </summary>
        private Unit _distance;

        /// <summary>
        /// Defines the shadow angle, in degree. The valid range is from 0 to 360.
        /// </summary>
        private float _angle;

        /// <summary>
        /// Defines the shadow color.
        /// </summary>
        private Color _color;

        private string _transparencyExpr;
        private string _sizeExpr;
        private string _distanceExpr;
        private string _angleExpr;
        private string _colorExpr;

        /// <summary>
        /// Initialize a new instance of the <see cref="Shadow"/> class
        /// </summary>
        /// <param name="transparency">One of <see cref="Shadow"/> properties</param>
        /// <param name="size">One of <see cref="Shadow"/> properties</param>
        /// <param name="distance">One of <see cref="Shadow"/> properties</param>
        /// <param name="angle">One of <see cref="Shadow"/> properties</param>
        /// <param name="color">One of <see cref="Shadow"/> properties</param>
        public Shadow(float transparency, float size, Unit distance, float angle, Color color)
        {
            // A struct constructor must assign every field before it returns. That is why the
            // expressions are set to null explicitly.
            _transparency = transparency;
            _size = size;
            _distance = distance;
            _angle = angle;
            _color = color;

            // The expression fields start as null, the same state default(Shadow) gives them.
            _transparencyExpr = null;
            _sizeExpr = null;
            _distanceExpr = null;
            _angleExpr = null;
            _colorExpr = null;
        }

        /// <summary>
        /// Gets or sets the transparent degree of the shadow, from 0 (completely opaque) to 1 (completely transparent). 
        /// </summary>
        public float Transparency
        {
            // The setters store values as given. The ranges in the comments above are not checked
            // here.
            get
            {
                return _transparency;
            }
            set
            {
                _transparency = value;
            }
        }

        /// <summary>
        /// Gets or sets the blur size of the shadow. The valid range is from 0 to 1000. When the value is 0, the blur size is automatically calculated.
        /// </summary>
        public float Size
        {
            get
            {
                return _size;
            }
            // Zero is a meaningful value here, since the comments above say it means automatic
            // blur size. It is also the value in default(Shadow).
            set
            {
                _size = value;
            }
        }

        /// <summary>
        /// Gets or sets the distance of the shadow from the shape. The valid range is from 0 to 1000.
        /// </summary>
        public Unit Distance
        {
            get
            {
                return _distance;
            }
            // Unit is stored as given. Any conversion to points happens wherever the distance is
            // used.
            set
            {
                _distance = value;
            }
        }

        /// <summary>
        /// Gets or sets the shadow angle, in degree. The valid range is from 0 to 360.
        /// </summary>
        public float Angle
        {
            get
            {
                return _angle;
            }
            // No wrapping is applied, so values outside 0 to 360 are kept as they are.
            set
            {
                _angle = value;
            }
        }

        /// <summary>
        /// Gets or sets the shadow color.
        /// </summary>
        public Color Color
        {
            get
            {
                return _color;
            }
            // default(Shadow) leaves this as Color.Empty, and a transparency of 0 means fully
            // opaque.
            set
            {
                _color = value;
            }
        }

        /// <summary>
        /// Defines expression for <see cref="Transparency"/> property.
        /// </summary>
        public string TransparencyExpr
        {
            get
            {
                return _transparencyExpr;
            }
            set
            {
                _transparencyExpr = value;
            }
        }

        /// <summary>
        /// Defines expression for <see cref="Size"/> property.
        /// </summary>
        public string SizeExpr
        {
            get
            {
                return _sizeExpr;
            }
            set
            {
                _sizeExpr = value;
            }
        }

        /// <summary>
        /// Defines expression for <see cref="Distance"/> property.
        /// </summary>
        public string DistanceExpr
        {
            get
            {
                return _distanceExpr;
            }
            set
            {
                _distanceExpr = value;
            }
        }

        /// <summary>
        /// Defines expression for <see cref="Angle"/> property.
        /// </summary>
        public string AngleExpr
        {
            get
            {
                return _angleExpr;
            }
            set
            {
                _angleExpr = value;
            }
        }

        /// <summary>
        /// Defines expression for <see cref="Color"/> property.
        /// </summary>
        public string ColorExpr
        {
            get
            {
                return _colorExpr;
            }
            set
            {
                _colorExpr = value;
            }
        }

        #region IShadow
        /// <summary>
        /// The struct holds each setting directly, so each Has* member reports true. The Reset*
        /// members do not change any field.
        /// </summary>
        void IShadow.ResetAll()
        { 
        }

        void IShadow.ResetTransparency()
        {
        }
        bool IShadow.HasTransparency
        {
            get { return true; }
        }
        void IShadow.ResetSize()
        {
        }
        bool IShadow.HasSize
        {
            get { return true; }
        }
        void IShadow.ResetDistance()
        {
        }
        bool IShadow.HasDistance
        {
            get { return true; }
        }
        void IShadow.ResetAngle()
        {
        }
        bool IShadow.HasAngle
        {
            get { return true; }
        }
        void IShadow.ResetColor()
        {
        }
        bool IShadow.HasColor
        {
            get { return true; }
        }
        #endregion
    }
}
