/*
 * Holds, for each StyleBrush value, one overridable fill source for a RibbonStyle: an explicit
 * color, a theme brush or a caller-supplied Brush, kept in parallel arrays indexed by the enum's
 * integer value. SetColor, SetBrush and SetThemeBrush each make their source the only one in the
 * slot, dispose any cached Brush and call NotifyStyleChanged. The nested BrushProvider reads its
 * slot at paint time, building and caching a brush from whichever source is present, so a provider
 * obtained once still sees later changes.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Design;

using C1.Framework;
using C1.Win.Themes.Shared;

namespace C1.Win.Ribbon
{
	/// <summary>
	/// Provides access to style brushes that allow for a specific <see cref="RibbonStyle"/> to
	/// visually modify the default ribbon appearance.
	/// </summary>
	public class StyleBrushSet
	{
		//--------------------------------------------------------------------
		#region ** fields

		private static string[] _brushNames;
		/// <summary>
		/// Number of StyleBrush names; every per-instance array has this length, so enum values are
		/// expected to run from 0 to _count - 1.
		/// </summary>
		private static int      _count;

		private RibbonStyle        _ribbonStyle;
		private Color[]            _colors;
		private ThemeBrushBase[]   _themeBrushes;
		/// <summary>
		/// Cached Brush per slot; the set owns these objects and disposes them whenever the slot
		/// changes or is cleared.
		/// </summary>
		private Brush[]            _brushes;

		#endregion

		//--------------------------------------------------------------------
		#region ** ctors

		static StyleBrushSet()
		{
			_brushNames = Enum.GetNames(typeof(StyleBrush));
			_count      = _brushNames.Length;
		}
		// get appropriate brush from the style, as well as its index
		private static bool TryParseBrushName(string brushName, out int styleBrushIndex)
		{
			if (!String.IsNullOrEmpty(brushName))
			{
				// The loop starts at 1, so the name of enum value 0 never matches; that value and
				// unknown or empty names all yield false with index 0.
				for (int i = 1; i < _count; i++)
				{
					if (brushName.Equals(_brushNames[i], StringComparison.OrdinalIgnoreCase))
					{
						styleBrushIndex = i;
						return true;
					}
				}
			}
			styleBrushIndex = 0;
			return false;
		}

		internal StyleBrushSet(RibbonStyle ribbonStyle)
		{
			_ribbonStyle   = ribbonStyle;
			_colors        = new Color[_count];
			_themeBrushes  = new ThemeBrushBase[_count];
			_brushes       = new Brush[_count];
		}

		#endregion

		//--------------------------------------------------------------------
		#region ** public methods

		#region ** getting brush providers
		internal IBrushProvider GetBrushProvider(StyleBrush styleBrush)
		{
			return new BrushProvider(this, styleBrush);
		}

		internal IBrushProvider GetBrushProvider(StyleBrush styleBrush, Rectangle fixedBrushRect)
		{
			return new BrushProvider(this, styleBrush, fixedBrushRect);
		}
		#endregion

		#region ** color
		/// <summary>
		/// Sets a new color to use for the specified style brush.
		/// </summary>
		public void SetColor(StyleBrush styleBrush, Color color)
		{
			int brushIndex = (int)styleBrush;
			// Slot 0 is never written here, and an unchanged color skips the cache flush and the
			// change notification.
			if ((_colors[brushIndex] != color) && (brushIndex > 0))
			{
				_colors[brushIndex]       = color;
				// Dropping the theme brush and the cached Brush makes the next GetBrush build a
				// SolidBrush from this color; setting Color.Empty leaves the slot with no source,
				// so providers then return null.
				_themeBrushes[brushIndex] = null;
				Brush cachedBrush         = _brushes[brushIndex];
				if (cachedBrush != null)
				{
					_brushes[brushIndex] = null;
					cachedBrush.Dispose();
				}
				_ribbonStyle.NotifyStyleChanged();
			}
		}

		/// <summary>
		/// Gets the color to use for the specified style brush.
		/// </summary>
		public Color GetColor(StyleBrush styleBrush)
		{
			return _colors[(int)styleBrush];
		}
		#endregion

		#region ** brush
		/// <summary>
		/// Sets a new brush to use for the specified style brush.
		/// </summary>
		public void SetBrush(StyleBrush styleBrush, Brush brush)
		{
			int brushIndex     = (int)styleBrush;
			Brush cachedBrush  = _brushes[brushIndex];
			// A different brush is handed to the set: it becomes the cached brush and is disposed
			// on the next change or Clear. A SolidBrush's color is also recorded so GetBrushColor
			// can report it; other brushes record Color.Empty.
			if ((cachedBrush != brush) && (brushIndex > 0))
			{
				SolidBrush solidBrush     = brush as SolidBrush;
				_colors[brushIndex]       = (solidBrush != null) ? solidBrush.Color : Color.Empty;
				_themeBrushes[brushIndex] = null;
				_brushes[brushIndex]      = brush;
				if (cachedBrush != null)
				{
					cachedBrush.Dispose();
				}
				_ribbonStyle.NotifyStyleChanged();
			}
		}

		internal void SetThemeBrush(StyleBrush styleBrush, ThemeBrushBase themeBrush)
		{
			int brushIndex = (int)styleBrush;
			if (!ThemeBrushBase.IsBrushesEqual(_themeBrushes[brushIndex], themeBrush))
			{
				_colors[brushIndex]  = Color.Empty;
				Brush cachedBrush    = _brushes[brushIndex];
				if (cachedBrush != null)
				{
					_brushes[brushIndex] = null;
					cachedBrush.Dispose();
				}
				_themeBrushes[brushIndex] = themeBrush;
				_ribbonStyle.NotifyStyleChanged();
			}
		}

		internal Color GetColor(int index)
		{
			return _colors[index];
		}

		internal ThemeBrushBase GetThemeBrush(int index)
		{
			return _themeBrushes[index];
		}

		internal Brush GetCachedBrush(int index)
		{
			return _brushes[index];
		}

		internal void SetCachedBrush(int index, Brush brush)
		{
			_brushes[index] = brush;
		}
		#endregion

		#region ** clear
		internal void Clear()
		{
			// Resets slots 1 onward without raising NotifyStyleChanged.
			for (int i = 1; i < _count; i++)
			{
				_colors[i]       = Color.Empty;
				_themeBrushes[i] = null;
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
			private StyleBrushSet _brushSet;
			private Rectangle     _fixedBrushRect;
			private int           _brushIndex;

			internal BrushProvider(StyleBrushSet brushSet, StyleBrush styleBrush)
			{
				_brushSet   = brushSet;
				_brushIndex = (int)styleBrush;
			}
			internal BrushProvider(StyleBrushSet brushSet, StyleBrush styleBrush, Rectangle fixedBrushRect)
			{
				_brushSet       = brushSet;
				_brushIndex     = (int)styleBrush;
				_fixedBrushRect = fixedBrushRect;
			}

			//----------------------------------------------------------------
			// IBrushProvider implementation

			#region ** IBrushProvider

			public bool DisposeBrushAfterUse
			{
				get
				{
					ThemeBrushBase themeBrush = _brushSet.GetThemeBrush(_brushIndex);
					// Only rectangle-dependent theme brushes are built fresh on each call and left
					// uncached, so the caller must dispose them; every other brush belongs to the
					// set's cache.
					return (themeBrush != null) ? themeBrush.DependOnRect() : false;
				}
			}

			public Brush GetBrush(Rectangle brushRect)
			{
				// Resolution order is cached brush, then color, then theme brush, else null.
				Brush brush = _brushSet.GetCachedBrush(_brushIndex);
				if (brush != null)
				{
					return brush;
				}
				Color color = _brushSet.GetColor(_brushIndex);
				if (!color.IsEmpty)
				{
					brush = new SolidBrush(color);
					_brushSet.SetCachedBrush(_brushIndex, brush);
					return brush;
				}
				ThemeBrushBase themeBrush = _brushSet.GetThemeBrush(_brushIndex);
				if (themeBrush != null)
				{
					if (!themeBrush.DependOnRect())
					{
						// A rectangle-independent theme brush is built once with Rectangle.Empty
						// and cached like a color brush.
						brush = themeBrush.GetBrush(Rectangle.Empty);
						_brushSet.SetCachedBrush(_brushIndex, brush);
						return brush;
					}
					// A fixed rectangle with positive width replaces the rectangle passed in; the
					// empty default from the two-argument constructor keeps the caller's.
					if (_fixedBrushRect.Width > 0)
					{
						brushRect = _fixedBrushRect;
					}
					// The brush covers one extra pixel on each side, for example (10,10,100,20)
					// becomes (9,9,102,22).
					brushRect.Inflate(1, 1);
					return themeBrush.GetBrush(brushRect);
				}
				return null;
			}

			public Color GetBrushColor()
			{
				Color color = _brushSet.GetColor(_brushIndex);
				if (!color.IsEmpty)
				{
					return color;
				}
				// Only a solid theme brush has a single color to report; other theme brushes give
				// Color.Empty.
				ThemeSolidBrush themeSolidBrush = _brushSet.GetThemeBrush(_brushIndex) as ThemeSolidBrush;
				if (themeSolidBrush != null)
				{
					return themeSolidBrush.Color;
				}
				return Color.Empty;
			}
			#endregion
		}
		#endregion
	}
}
