using System;
using System.Collections;
using System.Windows.Forms;

namespace C1.Win.Ribbon
{
	/// <summary>
	/// Provides access to style flags that allow for a specific <see cref="RibbonStyle"/>
	/// to visually modify the default ribbon appearance.
	/// </summary>
	public class StyleFlagSet
	{
		//--------------------------------------------------------------------
		#region ** fields

		private static string[] _flagNames;
		private static int      _count;

		private RibbonStyle _ribbonStyle;
		private BitArray    _flags;

		#endregion

		//--------------------------------------------------------------------
		#region ** ctors

		static StyleFlagSet()
		{
			_flagNames = Enum.GetNames(typeof(StyleFlag));
			_count     = _flagNames.Length;
		}
		// get appropriate flag from the style, as well as its index
		private static bool TryParseFlagName(string flagName, out int styleFlagIndex)
		{
			if (!String.IsNullOrEmpty(flagName))
			{
				// Index 0 is never matched, and the setter ignores it.
				for (int i = 1; i < _count; i++)
				{
					if (flagName.Equals(_flagNames[i], StringComparison.OrdinalIgnoreCase))
					{
						styleFlagIndex = i;
						return true;
					}
				}
			}
			styleFlagIndex = 0;
			return false;
		}

		internal StyleFlagSet(RibbonStyle ribbonStyle)
		{
			_ribbonStyle = ribbonStyle;
			_flags       = new BitArray(_count, false);
		}
		#endregion

		//--------------------------------------------------------------------
		#region ** public properties

		/// <summary>
		/// Provides access by index to the flag to use for the specified style flag.
		/// </summary>
		public bool this[StyleFlag styleFlag]
		{
			get
			{
				return _flags[(int)styleFlag];
			}
			set
			{
				int flagIndex = (int)styleFlag;
				// Slot 0 stays false; only a real change notifies the style.
				if ((_flags[flagIndex] != value) && (flagIndex > 0))
				{
					_flags[flagIndex] = value;
					_ribbonStyle.NotifyStyleChanged();
				}
			}
		}
		#endregion

		//--------------------------------------------------------------------
		#region ** clear

		internal void Clear()
		{
			// Clears without notifying, unlike the indexer.
			_flags.SetAll(false);
		}
		#endregion
	}
}
