using System;
using System.Windows.Forms;

namespace C1.Win.Ribbon
{
	/// <summary>
	/// Provides access to style constants that allow for a specific <see cref="RibbonStyle"/>
	/// to visually modify the default ribbon appearance.
	/// </summary>
	public class StyleConstSet
	{
		//--------------------------------------------------------------------
		#region ** fields

		private static string[] _constNames;
		private static int      _count;

		private RibbonStyle _ribbonStyle;
		private int[]       _constants;

		#endregion

		//--------------------------------------------------------------------
		#region ** ctors

		static StyleConstSet()
		{
			_constNames = Enum.GetNames(typeof(StyleConst));
			_count      = _constNames.Length;
		}
		// get appropriate constant from the style, as well as its index
		private static bool TryParseConstName(string constName, out int styleConstIndex)
		{
			if (!String.IsNullOrEmpty(constName))
			{
				// Index 0 is never matched, and the setter ignores it.
				for (int i = 1; i < _count; i++)
				{
					if (constName.Equals(_constNames[i], StringComparison.OrdinalIgnoreCase))
					{
						styleConstIndex = i;
						return true;
					}
				}
			}
			styleConstIndex = 0;
			return false;
		}

		internal StyleConstSet(RibbonStyle ribbonStyle)
		{
			_ribbonStyle = ribbonStyle;
			_constants   = new int[_count];
		}
		#endregion

		//--------------------------------------------------------------------
		#region ** public properties

		/// <summary>
		/// Provides access by index to the constant to use for the specified style constant.
		/// </summary>
		public int this[StyleConst styleConst]
		{
			get
			{
				return _constants[(int)styleConst];
			}
			set
			{
				int constIndex = (int)styleConst;
				// Negative values are clamped to 0 before the comparison, so setting -5 on a slot
				// that holds 0 changes nothing and does not notify.
				if (value < 0)
				{
					value = 0;
				}
				if ((_constants[constIndex] != value) && (constIndex > 0))
				{
					_constants[constIndex] = value;
					_ribbonStyle.NotifyStyleChanged();
				}
			}
		}

		#endregion

		//--------------------------------------------------------------------
		#region ** clear
		internal void Clear()
		{
			// Unlike the setter, this also clears slot 0 and does not notify the style.
			Array.Clear(_constants, 0, _count);
		}
		#endregion
	}
}
