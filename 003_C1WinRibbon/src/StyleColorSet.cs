/*
 * Holds one overridable Color per StyleColor value for a RibbonStyle, with a lazily built
 * SolidBrush cached beside each color. The indexer setter stores a color, disposes the stale
 * cached brush and calls NotifyStyleChanged, and GetBrush rebuilds the brush on demand. The nested
 * BrushProvider forwards to GetBrush and the indexer, so it reflects the current color.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Design;

using C1.Framework;

namespace C1.Win.Ribbon
{
	/// <summary>
	/// Provides access to style colors that allow for a specific <see cref="RibbonStyle"/> to
	/// visually modify the default ribbon appearance.
	/// </summary>
	public class StyleColorSet
	{
		//--------------------------------------------------------------------
		#region ** fields

		private static string[] _colorNames;
		/// <summary>
		/// Count of StyleColor names; both arrays have this length and enum values index them
		/// directly.
		/// </summary>
		private static int      _count;

		private RibbonStyle _ribbonStyle;
		private Color[]     _colors;
		/// <summary>
		/// Cached SolidBrush per color, owned and disposed by the set.
		/// </summary>
		private Brush[]     _brushes;

		#endregion

		//--------------------------------------------------------------------
		#region ** ctors

		static StyleColorSet()
		{
			_colorNames = Enum.GetNames(typeof(StyleColor));
			_count      = _colorNames.Length;
		}
		// get appropriate color from the style, as well as its index
		private static bool TryParseColorName(string colorName, out int styleColorIndex)
		{
			if (!String.IsNullOrEmpty(colorName))
			{
				// Starting at 1 means the name of enum value 0 never matches; failure reports
				// index 0.
				for (int i = 1; i < _count; i++)
				{
					if (colorName.Equals(_colorNames[i], StringComparison.OrdinalIgnoreCase))
					{
						styleColorIndex = i;
						return true;
					}
				}
			}
			styleColorIndex = 0;
			return false;
		}

		internal StyleColorSet(RibbonStyle ribbonStyle)
		{
			_ribbonStyle = ribbonStyle;
			_colors      = new Color[_count];
			_brushes     = new Brush[_count];
		}
		#endregion

		//--------------------------------------------------------------------
		#region ** public properties
		/// <summary>
		/// Provides access by index to the color to use for the specified style color.
		/// </summary>
		public Color this[StyleColor styleColor]
		{
			get
			{
				return _colors[(int)styleColor];
			}
			set
			{
				int colorIndex = (int)styleColor;
				// Index 0 is never written, and assigning the same color does nothing, so no
				// notification is raised.
				if ((_colors[colorIndex] != value) && (colorIndex > 0))
				{
					_colors[colorIndex] = value;
					Brush cachedBrush   = _brushes[colorIndex];
					if (cachedBrush != null)
					{
						_brushes[colorIndex] = null;
						cachedBrush.Dispose();
					}
					_ribbonStyle.NotifyStyleChanged();
				}
			}
		}
		#endregion

		//--------------------------------------------------------------------
		#region ** public methods

		/// <summary>
		/// Gets a brush corresponding to the current color for the specified style color.
		/// </summary>
		public Brush GetBrush(StyleColor styleColor)
		{
			int colorIndex = (int)styleColor;
			Brush brush    = _brushes[colorIndex];
			if (brush == null)
			{
				Color color = _colors[colorIndex];
				// An empty color yields null and caches nothing, so callers must handle a null
				// brush; a set color gets one SolidBrush reused until the color changes.
				if (!color.IsEmpty)
				{
					brush = new SolidBrush(color);
					_brushes[colorIndex] = brush;
				}
				return brush;
			}
			return brush;
		}

		internal IBrushProvider GetBrushProvider(StyleColor styleColor)
		{
			return new BrushProvider(this, styleColor);
		}

		#region ** clear
		internal void Clear()
		{
			// Clearing skips index 0 and raises no change notification.
			for (int i = 1; i < _count; i++)
			{
				_colors[i]  = Color.Empty;
				Brush cachedBrush = _brushes[i];
				if (cachedBrush != null)
				{
					_brushes[i] = null;
					cachedBrush.Dispose();
				}
			}
		}
		#endregion

		#endregion

		//--------------------------------------------------------------------
		#region ** BrushProvider nested class

		private class BrushProvider : IBrushProvider
		{
			private StyleColorSet _colorSet;
			private StyleColor    _styleColor;

			internal BrushProvider(StyleColorSet colorSet, StyleColor styleColor)
			{
				_colorSet  = colorSet;
				_styleColor = styleColor;
			}

			//----------------------------------------------------------------
			// IBrushProvider implementation

			#region ** IBrushProvider

			public bool DisposeBrushAfterUse
			{
				get
				{
					// Brushes come from the set's cache, which disposes them itself, so users of
					// the provider must not.
					return false;
				}
			}

			public Brush GetBrush(Rectangle brushRect)
			{
				return _colorSet.GetBrush(_styleColor);
			}

			public Color GetBrushColor()
			{
				return _colorSet[_styleColor];
			}
			#endregion
		}
		#endregion
	}
}
