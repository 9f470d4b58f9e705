using System.ComponentModel;

namespace C1.FenleVel
{
	/// <summary>
	/// Lets shared code test and reset each side one by one. Offsets always reports every side as
	/// present.
	/// </summary>
	public interface IOffsets
	{
		Unit Left { get; set; }
		Unit Top { get; set; }
		Unit Right { get; set; }
		Unit Bottom { get; set; }
		string LeftExpr { get; set; }
		string TopExpr { get; set; }
		string RightExpr { get; set; }
		string BottomExpr { get; set; }

		void ResetAll();

		void ResetLeft();
		bool HasLeft { get; }

		void ResetTop();
		bool HasTop { get; }

		void ResetRight();
		bool HasRight { get; }

		void ResetBottom();
		bool HasBottom { get; }
	}

	#region Offsets

	/// <summary>
	/// The Offsets object is used to specify margins in various objects and methods.
	/// </summary>
	[TypeConverter(typeof(C1.FenleVel.Design.OffsetsConverter))]
	public struct Offsets : IOffsets
	{
		#region ** extended

		#region ** fields

		/// <summary>
		/// A default(Offsets) holds default Unit values and null expressions on every side.
		/// </summary>
		private Unit  _left;
		private Unit  _top;
		private Unit  _right;
		private Unit  _bottom;

        // report parts extension
		private string	_leftExpr;
		private string	_topExpr;
		private string	_rightExpr;
		private string	_bottomExpr;

		#endregion

		#region ** ctor

		//------------------------------------------------------------------------------------
		/// <summary>
		/// Creates a new instance of Offsets with the specified properties.
		/// </summary>
		public Offsets(string left, string top, string right, string bottom)
		{
			// Each side string is parsed on its own by Unit, and any error from Unit comes out of
			// this constructor.
			_left = new Unit(left);
			_top = new Unit(top);
			_right = new Unit(right);
			_bottom = new Unit(bottom);

			_leftExpr = null;
			_topExpr = null;
			_rightExpr = null;
			_bottomExpr = null;
		}
		//------------------------------------------------------------------------------------
		/// <summary>
		/// Creates a new instance of Offsets with the specified properties.
		/// </summary>
		public Offsets(string all)
		{
			// The string is parsed once and the resulting Unit is copied to all four sides.
			_left	= new Unit(all);
			_top	= _left;
			_right	= _left;
			_bottom	= _left;

			_leftExpr = null;
			_topExpr = null;
			_rightExpr = null;
			_bottomExpr = null;
		}
		//------------------------------------------------------------------------------------
		/// <summary>
		/// Creates a new instance of Offsets with the specified properties.
		/// </summary>
		public Offsets(Unit all)
		{
			_left	= all;
			_top	= all;
			_right	= all;
			_bottom	= all;

			_leftExpr = null;
			_topExpr = null;
			_rightExpr = null;
			_bottomExpr = null;
		}
		//------------------------------------------------------------------------------------

		#endregion

		#region ** properties

		//------------------------------------------------------------------------------------
		/// <summary>
		/// Specifies or retrieves the value of Left in the Offsets struct.
		/// </summary>
		public Unit Left
		{
			get { return _left; }
			set { _left = value; }
		}
		//------------------------------------------------------------------------------------
		/// <summary>
		/// Specifies or retrieves the value of Top in the Offsets struct.
		/// </summary>
		public Unit Top
		{
			get { return _top; }
			set { _top = value; }
		}
		//------------------------------------------------------------------------------------
		/// <summary>
		/// Specifies or retrieves the value of Right in the Offsets struct.
		/// </summary>
		public Unit Right
		{
			get { return _right; }
			set { _right = value; }
		}
		//------------------------------------------------------------------------------------
		/// <summary>
		/// Specifies or retrieves the value of Bottom in the Offsets struct.
		/// </summary>
		public Unit Bottom
		{
			get { return _bottom; }
			set { _bottom = value; }
		}
		//------------------------------------------------------------------------------------
		/// <summary>
		/// Specifies the value of each offset (Left, Top, Right, Bottom) in the Offsets struct.
		/// </summary>
		public Unit All
		{
			// Write-only: the four sides may differ, so there is no single value to return.
			set
			{
				// Sets only the Unit values; the per-side expressions stay as they were.
				_left	= value;
				_top	= value;
				_right	= value;
				_bottom = value;
			}
		}
		//------------------------------------------------------------------------------------
		/// <summary>
		/// Left offset expression.
		/// </summary>
		public string LeftExpr
		{
			get { return _leftExpr; }
			set { _leftExpr = value; }
		}
		//----------------------------------------------------------
		/// <summary>
		/// Top offset expression.
		/// </summary>
		public string TopExpr
		{
			get { return _topExpr; }
			set { _topExpr = value; }
		}
		//----------------------------------------------------------
		/// <summary>
		/// Right offset expression.
		/// </summary>
		public string RightExpr
		{
			get { return _rightExpr; }
			set { _rightExpr = value; }
		}
		//----------------------------------------------------------
		/// <summary>
		/// Bottom offset expression.
		/// </summary>
		public string BottomExpr
		{
			get { return _bottomExpr; }
			set { _bottomExpr = value; }
		}
		//------------------------------------------------------------------------------------

		#endregion

		#endregion

		#region ** interface implementation
		void IOffsets.ResetAll()
		{
        }

		/// <summary>
		/// The Reset members do nothing and every Has member returns true, so every side always
		/// counts as present.
		/// </summary>
		void IOffsets.ResetLeft() { }
		bool IOffsets.HasLeft { get { return true; } }

		void IOffsets.ResetTop() { }
		bool IOffsets.HasTop { get { return true; } }

		void IOffsets.ResetRight() { }
		bool IOffsets.HasRight { get { return true; } }

		void IOffsets.ResetBottom() { }
		bool IOffsets.HasBottom { get { return true; } }
		#endregion
	}

	#endregion
}
