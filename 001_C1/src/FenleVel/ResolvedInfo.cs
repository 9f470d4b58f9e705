using System;
using System.ComponentModel;
using C1.FenleVel.Localization;

namespace C1.FenleVel
{
	#region DocPoint

	internal class DocPoint
	{
		private PageColumn _column;
		private double _x;
		private double _y;

		public DocPoint() 
		{
		}

		public DocPoint(DocPoint source)
		{
			AssignFrom(source);
		}

		public DocPoint(PageColumn column, double x, double y)
		{
			_column = column;
			_x = x;
			_y = y;
		}

		public void AssignFrom(DocPoint source)
		{
			_column = source.Column;
			_x = source.X;
			_y = source.Y;
		}

		public PageColumn Column
		{
			get { return _column; }
			set { _column = value; }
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

		public double AvailWidth
		{
			// Space left from this point to the right edge of its column; needs Column to be set,
			// or it throws.
			get { return _column.Bounds.Right - _x; }
		}

		public double AvailHeight
		{
			get { return _column.Bounds.Bottom - _y; }
		}

		public C1Page Page
		{
			get { return _column.Page; }
		}
	}

	#endregion

	#region ResolvedInfo

	[EditorBrowsable(EditorBrowsableState.Never)]
	public class FragmentResolvedInfo
	{
		/// <summary>
		/// Each resolved dimension has one bit, set when its value is stored. HasDim compares these
		/// bits with RefDim values, so these bit positions must match the RefDim enum bits.
		/// </summary>
		internal const long c_flgLeft	= (1 << 0);
		internal const long c_flgTop	= (1 << 1);
		internal const long c_flgRight  = (1 << 2);
		internal const long c_flgBottom = (1 << 3);
		internal const long c_flgRelLeft = (1 << 4);
		internal const long c_flgRelTop = (1 << 5);
		internal const long c_flgWidth  = (1 << 6);
		internal const long c_flgHeight = (1 << 7);

		internal const long c_flgSpacingLeft = (1 << 8);
		internal const long c_flgSpacingTop = (1 << 9);
		internal const long c_flgSpacingRight = (1 << 10);
		internal const long c_flgSpacingBottom = (1 << 11);

		internal const long c_flgBorderLeft = (1 << 12);
		internal const long c_flgBorderTop = (1 << 13);
		internal const long c_flgBorderRight = (1 << 14);
		internal const long c_flgBorderBottom = (1 << 15);

		internal const long c_flgPaddingLeft = (1 << 16);
		internal const long c_flgPaddingTop = (1 << 17);
		internal const long c_flgPaddingRight = (1 << 18);
		internal const long c_flgPaddingBottom = (1 << 19);

		internal const long c_flgAutoWidth = (1 << 20);
		internal const long c_flgAutoHeight = (1 << 21);
		internal const long c_flgRadiusX = (1 << 22);
		internal const long c_flgRadiusY = (1 << 23);

		internal const long c_flgIsAutoLeft = (1 << 24);
		internal const long c_flgIsAutoTop = (1 << 25);

		internal const long c_flgNeedFullReresolving = (1 << 26);

		internal const long c_flgPageActionsBeforeProcessed = (1 << 27);

		internal const long c_flgIsAutoWidthResolving = (1 << 28);
		internal const long c_flgIsAutoHeightResolving = (1 << 29);

		/// <summary>
		/// First bit left free for derived classes; TableResolvedInfo starts its flags here.
		/// </summary>
		internal const long c_flgMax = (1 << 30);
		/// <summary>
		/// Combined masks: an offset on one side needs its spacing, border and padding all
		/// resolved.
		/// </summary>
		internal const long c_flgOffsetLeft = (c_flgSpacingLeft | c_flgBorderLeft | c_flgPaddingLeft);
		internal const long c_flgOffsetTop = (c_flgSpacingTop | c_flgBorderTop | c_flgPaddingTop);
		internal const long c_flgOffsetRight = (c_flgSpacingRight | c_flgBorderRight | c_flgPaddingRight);
		internal const long c_flgOffsetBottom = (c_flgSpacingBottom | c_flgBorderBottom | c_flgPaddingBottom);
		internal const long c_flgOffsetLeftRight = (c_flgOffsetLeft | c_flgOffsetRight);
		internal const long c_flgOffsetTopBottom = (c_flgOffsetTop | c_flgOffsetBottom);
		internal const long c_flgBordersAndRadiuses = (c_flgBorderLeft | c_flgBorderTop | c_flgBorderRight | c_flgBorderBottom | c_flgRadiusX | c_flgRadiusY);

		IResolvedInfoOwner _owner;

		PageAreaBase _leftTopPageArea;
		double _left;
		double _top;
		PageAreaBase _rightBottomPageArea;
		double _right;
		double _bottom;
		double _width;
		double _height;

		double _relLeft;
		double _relTop;

		double _spacingLeft;
		double _spacingTop;
		double _spacingRight;
		double _spacingBottom;

		double _borderLeft;
		double _borderTop;
		double _borderRight;
		double _borderBottom;

		double _paddingLeft;
		double _paddingTop;
		double _paddingRight;
		double _paddingBottom;

		double _radiusX;
		double _radiusY;

		long _flags;

		double _autoWidth;
		double _autoHeight;

		internal double MaxHeight;
		internal PageActions PageActionsBefore;
		internal PageActions PageActionsAfter;

		internal SplitCollection VertSplits;
		internal SplitCollection HorzSplits;

		internal PointD CurPoint = PointD.Empty;

		public FragmentResolvedInfo(IResolvedInfoOwner owner)
		{
			_owner = owner;
		}

		BordersModeEnum BordersMode
		{
			// With no owner, the default borders mode is used.
			get { return _owner != null ? _owner.Document.CompatibilityOptions.BordersMode : BordersModeEnum.Default; }
		}

		#region Internals

		internal long Flags
		{
			get { return _flags; }
		}

		protected internal bool GetFlag(long flagMask)
		{
			return (_flags & flagMask) != 0;
		}

		protected internal void SetFlag(long flagMask, bool value)
		{
			if (value) _flags |= flagMask;
			else _flags &= ~flagMask;
		}

		#endregion

		#region Methods
		
		public void GetRightBottom(out PageAreaBase rightBottomPageArea, out double right, out double bottom)
		{
			// Throws only if neither side is resolved, so having just one of Right or Bottom is
			// enough to read both, and the other may be stale.
			if ((_flags & c_flgBottom) == 0 && (_flags & c_flgRight) == 0)
				throw new Exception(Strings.ResolvedInfo.Errors.RightBottomPageAreaNotResolved);
			rightBottomPageArea = _rightBottomPageArea;
			right = _right;
			bottom = _bottom;
		}

		public void GetLeftTop(out PageAreaBase leftTopPageArea, out double left, out double top)
		{
			// Same rule as GetRightBottom: Left or Top alone passes the check.
			if ((_flags & c_flgLeft) == 0 && (_flags & c_flgTop) == 0)
				throw new Exception(Strings.ResolvedInfo.Errors.LeftTopPageAreaNotResolved);
			leftTopPageArea = _leftTopPageArea;
			left = _left;
			top = _top;
		}

		public double GetDim(RefDim dim)
		{
			PageAreaBase pageArea;
			double value;
			GetDim(dim, out pageArea, out value);
			return value;
		}

		public void SetDim(RefDim dim, double value)
		{
			SetDim(dim, null, value);
		}

		public void GetDim(RefDim dim, out PageAreaBase pageArea, out double value)
		{
			// Every read checks the flag bits first, so reading any unresolved dimension throws
			// instead of returning a stale value.
			if (!HasDim(dim))
				throw new Exception(String.Format(Strings.ResolvedInfo.Errors.DimensionNotResolved, dim));
			// Only Left/Top/Right/Bottom report a page area; every other dimension reports null.
			pageArea = null;
			switch (dim)
			{
				case RefDim.Left:
					pageArea = _leftTopPageArea;
					value = _left;
					break;
				case RefDim.Top:
					pageArea = _leftTopPageArea;
					value = _top;
					break;
				case RefDim.Right:
					pageArea = _rightBottomPageArea;
					value = _right;
					break;
				case RefDim.Bottom:
					pageArea = _rightBottomPageArea;
					value = _bottom;
					break;
				case RefDim.RelLeft:
					value = _relLeft;
					break;
				case RefDim.RelTop:
					value = _relTop;
					break;
				case RefDim.RelRight:
					// Relative right and bottom are derived, not stored: 5 + 40 gives 45.
					value = _relLeft + _width;
					break;
				case RefDim.RelBottom:
					value = _relTop + _height;
					break;
				case RefDim.None:
					value = 0;
					break;
				case RefDim.ChildRight:
					// Inner width is total width minus both side offsets, using the auto width
					// while that is resolving. Example: 100 wide with offsets 4 and 6 gives 90.
					value = (IsAutoWidthResolving ? _autoWidth : _width) - this.LeftOffset - this.RightOffset;
					break;
				case RefDim.ChildBottom:
					value = (IsAutoHeightResolving ? _autoHeight : _height) - this.TopOffset - this.BottomOffset;
					break;
				case RefDim.Width:
					pageArea = null;
					// While auto-width resolving, Width reads and writes the auto value, so the
					// fixed width is kept separate until resolving ends.
					value = IsAutoWidthResolving ? _autoWidth : _width;
					break;
				case RefDim.Height:
					pageArea = null;
					value = IsAutoHeightResolving ? _autoHeight : _height;
					break;
				case RefDim.AutoWidth:
					pageArea = null;
					value = _autoWidth;
					break;
				case RefDim.AutoHeight:
					pageArea = null;
					value = _autoHeight;
					break;
				case RefDim.SpacingLeft:
					value = _spacingLeft;
					break;
				case RefDim.SpacingRight:
					value = _spacingRight;
					break;
				case RefDim.SpacingTop:
					value = _spacingTop;
					break;
				case RefDim.SpacingBottom:
					value = _spacingBottom;
					break;
				case RefDim.BorderLeft:
					value = _borderLeft;
					break;
				case RefDim.BorderRight:
					value = _borderRight;
					break;
				case RefDim.BorderTop:
					value = _borderTop;
					break;
				case RefDim.BorderBottom:
					value = _borderBottom;
					break;
				case RefDim.PaddingLeft:
					value = _paddingLeft;
					break;
				case RefDim.PaddingRight:
					value = _paddingRight;
					break;
				case RefDim.PaddingTop:
					value = _paddingTop;
					break;
				case RefDim.PaddingBottom:
					value = _paddingBottom;
					break;
				case RefDim.RadiusY:
					value = _radiusY;
					break;
				case RefDim.RadiusX:
					value = _radiusX;
					break;
				default:
					throw new Exception(String.Format(Strings.ResolvedInfo.Errors.UnsupportedDimension, dim));
			}
		}

		public void SetDim(RefDim dim, PageAreaBase pageArea, double value)
		{
			switch (dim)
			{
				case RefDim.Left:
					// Left and Top share one page area field, so setting either replaces the area
					// for both; Right and Bottom do the same.
					_leftTopPageArea = pageArea;
					_left = value;
					_flags |= c_flgLeft;
					break;
				case RefDim.Top:
					_leftTopPageArea = pageArea;
					_top = value;
					_flags |= c_flgTop;
					break;
				case RefDim.Right:
					_rightBottomPageArea = pageArea;
					_right = value;
					_flags |= c_flgRight;
					break;
				case RefDim.Bottom:
					_rightBottomPageArea = pageArea;
					_bottom = value;
					_flags |= c_flgBottom;
					break;
				case RefDim.RelLeft:
					_relLeft = value;
					_flags |= c_flgRelLeft;
					break;
				case RefDim.RelTop:
					_relTop = value;
					_flags |= c_flgRelTop;
					break;
				case RefDim.Width:
					if (IsAutoWidthResolving)
					{
						_autoWidth = value;
						_flags |= c_flgAutoWidth;
					}
					else
					{
						_width = value;
						_flags |= c_flgWidth;
					}
					break;
				case RefDim.Height:
					if (IsAutoHeightResolving)
					{
						_autoHeight = value;
						_flags |= c_flgAutoHeight;
					}
					else
					{
						_height = value;
						_flags |= c_flgHeight;
					}
					break;
				// This stores into _autoWidth and marks only the AutoWidth bit, so the Width bit is
				// not changed; AutoHeight works the same way.
				case RefDim.AutoWidth:
					_autoWidth = value;
					_flags |= c_flgAutoWidth;
					break;
				case RefDim.AutoHeight:
					_autoHeight = value;
					_flags |= c_flgAutoHeight;
					break;
				case RefDim.SpacingLeft:
					_spacingLeft = value;
					_flags |= c_flgSpacingLeft;
					break;
				case RefDim.SpacingTop:
					_spacingTop = value;
					_flags |= c_flgSpacingTop;
					break;
				case RefDim.SpacingRight:
					_spacingRight = value;
					_flags |= c_flgSpacingRight;
					break;
				case RefDim.SpacingBottom:
					_spacingBottom = value;
					_flags |= c_flgSpacingBottom;
					break;
				case RefDim.BorderLeft:
					_borderLeft = value;
					_flags |= c_flgBorderLeft;
					break;
				case RefDim.BorderTop:
					_borderTop = value;
					_flags |= c_flgBorderTop;
					break;
				case RefDim.BorderRight:
					_borderRight = value;
					_flags |= c_flgBorderRight;
					break;
				case RefDim.BorderBottom:
					_borderBottom = value;
					_flags |= c_flgBorderBottom;
					break;
				case RefDim.PaddingLeft:
					_paddingLeft = value;
					_flags |= c_flgPaddingLeft;
					break;
				case RefDim.PaddingTop:
					_paddingTop = value;
					_flags |= c_flgPaddingTop;
					break;
				case RefDim.PaddingRight:
					_paddingRight = value;
					_flags |= c_flgPaddingRight;
					break;
				case RefDim.PaddingBottom:
					_paddingBottom = value;
					_flags |= c_flgPaddingBottom;
					break;
				case RefDim.RadiusX:
					_radiusX = value;
					_flags |= c_flgRadiusX;
					break;
				case RefDim.RadiusY:
					_radiusY = value;
					_flags |= c_flgRadiusY;
					break;
				default:
					throw new Exception(String.Format(Strings.ResolvedInfo.Errors.UnsupportedDimension, dim));
			}
		}

		public bool HasDim(RefDim dim)
		{
			// While auto sizing, a check for Width or Height is turned into a check for the auto
			// value. Only one of the two is swapped: if both are requested and width is
			// auto-resolving, height is not swapped.
			if ((dim & RefDim.Width) != 0 && IsAutoWidthResolving)
			{
				dim &= ~RefDim.Width;
				dim |= RefDim.AutoWidth;
			}
			else if ((dim & RefDim.Height) != 0 && IsAutoHeightResolving)
			{
				dim &= ~RefDim.Height;
				dim |= RefDim.AutoHeight;
			}
			// True only when every bit in dim is set, so a combined mask asks that all its parts
			// are resolved.
			return ((int)dim & _flags) == (int)dim;
		}

		public void SetLeftTop(PageAreaBase pageArea, double left, double top)
		{
			_leftTopPageArea = pageArea;
			_left = left;
			_top = top;
			_flags |= (c_flgLeft | c_flgTop);
		}

		public void SetRightBottom(PageAreaBase pageArea, double right, double bottom)
		{
			_rightBottomPageArea = pageArea;
			_right = right;
			_bottom = bottom;
			_flags |= (c_flgRight | c_flgBottom);
		}

		public void ResetDim(RefDim dimensions)
		{
			// Clears the flags only; the stored values stay but can no longer be read through
			// GetDim.
			_flags &= ~((int)dimensions);
		}

        public double GetOffset(RefDim spacingDim, RefDim borderDim, RefDim paddingDim)
        {
            // How spacing, border and padding combine depends on the document's borders mode. All
            // three must be resolved or GetDim throws.
            return TelviLor.GetOffset(this.BordersMode, this.GetDim(spacingDim), this.GetDim(borderDim), this.GetDim(paddingDim));
        }

        #endregion

        #region Properties

		public PageAreaBase LeftTopPageArea
		{
			get
			{
				if ((_flags & c_flgLeft) == 0 && (_flags & c_flgTop) == 0)
					throw new Exception(Strings.ResolvedInfo.Errors.LeftTopPageAreaNotResolved);
				return _leftTopPageArea;
			}
		}

		public PageAreaBase RightBottomPageArea
		{
			get
			{
				if ((_flags & c_flgBottom) == 0 && (_flags & c_flgRight) == 0)
					throw new Exception(Strings.ResolvedInfo.Errors.RightBottomPageAreaNotResolved);
				return _rightBottomPageArea;
			}
		}

		public double Left { get { return GetDim(RefDim.Left); } }
		public double Top { get { return GetDim(RefDim.Top); } }
		public double RelLeft { get { return GetDim(RefDim.RelLeft); } set { SetDim(RefDim.RelLeft, value); } }
		public double RelTop { get { return GetDim(RefDim.RelTop); } set { SetDim(RefDim.RelTop, value); } }
		public double Width { get { return GetDim(RefDim.Width); } set { SetDim(RefDim.Width, value); } }
		public double Height { get { return GetDim(RefDim.Height); } set { SetDim(RefDim.Height, value); } }

		public double RelRight { get { return GetDim(RefDim.RelRight); } }
		public double RelBottom { get { return GetDim(RefDim.RelBottom); } }

		public double ChildWidth { get { return GetDim(RefDim.ChildRight); } }
		public double ChildHeight { get { return GetDim(RefDim.ChildBottom); } }

        public double LeftOffset { get { return this.GetOffset(RefDim.SpacingLeft, RefDim.BorderLeft, RefDim.PaddingLeft); } }
        public double RightOffset { get { return this.GetOffset(RefDim.SpacingRight, RefDim.BorderRight, RefDim.PaddingRight); } }
        public double TopOffset { get { return this.GetOffset(RefDim.SpacingTop, RefDim.BorderTop, RefDim.PaddingTop); } }
        public double BottomOffset { get { return this.GetOffset(RefDim.SpacingBottom, RefDim.BorderBottom, RefDim.PaddingBottom); } }

		public bool IsAutoLeft { get { return GetFlag(c_flgIsAutoLeft); } set { SetFlag(c_flgIsAutoLeft, value); } }
		public bool IsAutoTop { get { return GetFlag(c_flgIsAutoTop); } set { SetFlag(c_flgIsAutoTop, value); } }
		public bool IsAutoPos { get { return IsAutoLeft && IsAutoTop; } }

		/// <summary>
		/// Space left in the left-top page area from the resolved position; throws if Left or Top
		/// is unresolved.
		/// </summary>
		public double AvailWidth { get { return LeftTopPageArea.Bounds.Right - Left; } }
		public double AvailHeight { get { return LeftTopPageArea.Bounds.Bottom - Top; } }

		public bool NeedFullReresolving { get { return GetFlag(c_flgNeedFullReresolving); } set { SetFlag(c_flgNeedFullReresolving, value); } }

		public bool PageActionsBeforeProcessed { get { return GetFlag(c_flgPageActionsBeforeProcessed); } set { SetFlag(c_flgPageActionsBeforeProcessed, value); } }

		public bool IsAutoWidthResolving
		{
			get { return GetFlag(c_flgIsAutoWidthResolving); }
			set { SetFlag(c_flgIsAutoWidthResolving, value); }
		}
		
		public bool IsAutoHeightResolving
		{
			get { return GetFlag(c_flgIsAutoHeightResolving); } 
			set { SetFlag(c_flgIsAutoHeightResolving, value); }
		}

		#endregion
	}

	#endregion

	#region OffsetsD/OffsetsI

    [TypeConverter(typeof(OffsetsD.TypeConverter))]
    public struct OffsetsD
    {
        private static OffsetsD s_Empty = new OffsetsD();

        public class TypeConverter : TypeConverterBase
        {
            protected override object ObjFromString(ITypeDescriptorContext context, string str)
            {
                OffsetsD result;
                // Parse with throwException true, so bad text throws rather than returning Empty.
                Parse(str, out result, true);
                return result;
            }

            protected override string StringFromObj(ITypeDescriptorContext context, object o)
            {
                OffsetsD sz = (OffsetsD)o;
                // Writes four comma-separated numbers in the same format info Parse reads back.
                // The outer Format gets one argument and no placeholders, so it returns the inner
                // text unchanged unless that text has braces.
                return string.Format(string.Format(Utils.FloatFormatInfo, "{0},{1},{2},{3}", sz.Left, sz.Top, sz.Right, sz.Bottom));
            }
        }

        private double _left;
        private double _top;
        private double _right;
        private double _bottom;

        /// <summary>
        /// Initializes a new instance of the <see cref="OffsetsD"/> class using the specified left, top, right, bottom offsets.
        /// </summary>
        /// <param name="left">Left offset.</param>
        /// <param name="top">Top offset.</param>
        /// <param name="right">Right offset.</param>
        /// <param name="bottom">Bottom offset.</param>
        public OffsetsD(double left, double top, double right, double bottom)
        {
            _left = left;
            _top = top;
            _right = right;
            _bottom = bottom;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="OffsetsD"/> class using the specified single offset.
        /// </summary>
        /// <param name="offset">Left, top, right, bottom offset.</param>
        public OffsetsD(double offset)
        {
            _left = offset;
            _top = offset;
            _right = offset;
            _bottom = offset;
        }

        /// <summary>
        /// Converts the values of this <see cref="OffsetsD"/> structure into a string.
        /// </summary>
        /// <returns>String that includes the left, top, right and bottom offsets.</returns>
        public override string ToString()
        {
            return String.Format("{{Left={0}, Top={1}, Right={2}, Bottom={3}}}", _left, _top, _right, _bottom);
        }

        /// <summary>
        /// Determines whether the specified string is a valid representation of an offsets.
        /// </summary>
        /// <param name="s">String representation of an offsets.</param>
        /// <param name="result">Parse result.</param>
        /// <param name="throwException">Whether it throws an exceptionor just returns false in case of wrong <paramref name="s"/> format.</param>
        /// <returns><b>true</b> if the s parameter was converted successfully; otherwise, false.</returns>
        /// <exception cref="Exception">s parameter was not converted successfully and <paramref name="throwException"/> is true.</exception>
        static public bool Parse(string s, out OffsetsD result, bool throwException)
        {
            result = OffsetsD.Empty;
			// Splits on commas only, so spaces stay in each part and are left to TryParseDouble.
			// Exactly four parts are required; "1,2,3" or "1,2,3,4,5" fail.
			string[] split = s.Split(',');
            if (split.Length != 4)
            {
                if (throwException)
                    throw new Exception(String.Format(Strings.InvalidString, s, typeof(OffsetsD).Name));
                return false;
            }
            // Parsing stops at the first bad part, so on failure result may hold some parsed
            // values, not Empty.
            if (Utils.TryParseDouble(split[0], out result._left) &&
                Utils.TryParseDouble(split[1], out result._top) &&
                Utils.TryParseDouble(split[2], out result._right) &&
                Utils.TryParseDouble(split[3], out result._bottom))
            {
                return true;
            }

            if (throwException)
                throw new Exception(String.Format(Strings.InvalidString, s, typeof(OffsetsD).Name));
            return false;
        }

        /// <summary>
        /// Converts an <see cref="OffsetsI"/> structure to an <see cref="OffsetsD"/> structure.
        /// </summary>
        /// <param name="value">The value to convert.</param>
        /// <returns>The converted value.</returns>
        static public implicit operator OffsetsD(OffsetsI value)
        {
            return new OffsetsD(value.Left, value.Top, value.Right, value.Bottom);
        }

        #region Properties

        /// <summary>
        /// Gets or sets the left offset of a <see cref="OffsetsD"/> structure.
        /// </summary>
        public double Left { get { return _left; } set { _left = value; } }

        /// <summary>
        /// Gets or sets the top offset of a <see cref="OffsetsD"/> structure.
        /// </summary>
        public double Top { get { return _top; } set { _top = value; } }

        /// <summary>
        /// Gets or sets the right offset of a <see cref="OffsetsD"/> structure.
        /// </summary>
        public double Right { get { return _right; } set { _right = value; } }

        /// <summary>
        /// Gets or sets the bottom offset of a <see cref="OffsetsD"/> structure.
        /// </summary>
        public double Bottom { get { return _bottom; } set { _bottom = value; } }

        /// <summary>
        /// Tests whether all numeric properties of this  <see cref="OffsetsD"/> structure have values of 0.
        /// </summary>
        /// <returns>This property returns true when left, top, right and bottom offsets of the  <see cref="OffsetsD"/> are all 0; otherwise,it returns false.</returns>
        public bool IsEmpty { get { return _top == 0 && _left == 0 && _right == 0 && _bottom == 0; } }

        /// <summary>
        /// Gets an OffsetsD structure that has left, top, right and bottom offsets values of 0.
        /// </summary>
        /// <returns>Returns an OffsetsD structure that has left, top, right and bottom offsets values of 0.</returns>
        static public OffsetsD Empty { get { return s_Empty; } }

        #endregion
    }

    /// <summary>
    /// Represents ordered quadruple of integers (left, top, right, bottom offsets).
    /// </summary>
    public struct OffsetsI
    {
        private static OffsetsI s_Empty = new OffsetsI();

        private int _left;
        private int _top;
        private int _right;
        private int _bottom;

        /// <summary>
        /// Initializes a new instance of the <see cref="OffsetsI"/> class using the specified left, top, right, bottom offsets.
        /// </summary>
        /// <param name="left">Left offset.</param>
        /// <param name="top">Top offset.</param>
        /// <param name="right">Right offset.</param>
        /// <param name="bottom">Bottom offset.</param>
        public OffsetsI(int left, int top, int right, int bottom)
        {
            _left = left;
            _top = top;
            _right = right;
            _bottom = bottom;
        }

        /// <summary>
        /// Converts the value of this <see cref="OffsetsI"/> structure into a string.
        /// </summary>
        /// <returns>String that includes the left, top, right and bottom offsets.</returns>
        public override string ToString()
        {
            return String.Format("{{Left={0}, Top={1}, Right={2}, Bottom={3}}}", _left, _top, _right, _bottom);
        }

        /// <summary>
        /// Converts the specified <see cref="OffsetsD"/> structure to an <see cref="OffsetsI"/> structure by rounding each
        /// <see cref="OffsetsD"/> offset upward to the nearest whole number. 
        /// </summary>
        /// <param name="value">The <see cref="OffsetsD"/> structure to be converted.</param>
        /// <returns>The <see cref="OffsetsI"/> structure that is the result of the conversion.</returns>
        static public OffsetsI Ceiling(OffsetsD value)
        {
            // Each side is rounded up on its own: 1.2 becomes 2 and -1.7 becomes -1. Values
            // outside the int range do not convert to a meaningful int.
            return new OffsetsI((int)Math.Ceiling(value.Left), (int)Math.Ceiling(value.Top), (int)Math.Ceiling(value.Right), (int)Math.Ceiling(value.Bottom));
        }

        #region Properties

        /// <summary>
        /// Gets or sets the left offset of a <see cref="OffsetsI"/> structure.
        /// </summary>
        public int Left { get { return _left; } set { _left = value; } }

        /// <summary>
        /// Gets or sets the top offset of a <see cref="OffsetsI"/> structure.
        /// </summary>
        public int Top { get { return _top; } set { _top = value; } }

        /// <summary>
        /// Gets or sets the right offset of a <see cref="OffsetsI"/> structure.
        /// </summary>
        public int Right { get { return _right; } set { _right = value; } }

        /// <summary>
        /// Gets or sets the bottom offset of a <see cref="OffsetsI"/> structure.
        /// </summary>
        public int Bottom { get { return _bottom; } set { _bottom = value; } }

        /// <summary>
        /// Tests whether all numeric properties of this  <see cref="OffsetsI"/> structure have values of zero.
        /// </summary>
        /// <returns>This property returns true when left, top, right and bottom offsets of the  <see cref="OffsetsI"/> are all zero; otherwise,it returns false.</returns>
        public bool IsEmpty { get { return _bottom == 0 && _top == 0 && _left == 0 && _right == 0; } }

        /// <summary>
        /// Gets an <see cref="OffsetsI"/> structure that has left, top, right and bottom offsets values of 0.
        /// </summary>
        /// <returns>Returns an OffsetsI structure that has left, top, right and bottom offsets values of 0.</returns>
        static public OffsetsI Empty { get { return s_Empty; } }

        #endregion
    }

	#endregion
}
