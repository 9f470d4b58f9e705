/*
 * Builds theme brush descriptions from a theme's stored properties and caches the GDI+ Brush made
 * from one for a given rectangle. The static CreateThemeBrush methods read values through
 * C1ThemeProxy, choose between the older property-by-property layout and the newer single-value
 * layout by the theme's FormatVersion, and return a ThemeBrushBase subclass or null. An instance
 * holds either such a description in ThemeBrush or a caller-supplied Brush in ForeignBrush.
 * GetBrush turns that into a Brush and rebuilds it only when the description depends on the
 * rectangle and the rectangle has changed. Dispose and the finalizer release the cached Brush
 * unless it came from outside.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace C1.Win.Themes.Shared
{
	//http://msdn.microsoft.com/en-us/library/s6ec7x1a.aspx
	//Never call the Dispose method of a Brush object created by calling the Brush.Clone method. 
	//Do not call the Dispose method unless you create the Brush object by calling a constructor. 
	//If the Brush object has one or more clone objects, do not call the Dispose method of the object. 
	//Disposing the object while clones of it exist causes all clones to become invalid.

	internal class ThemeBrushHelper : IDisposable
	{
		/// <summary>
		/// Property names appended to the element path in the older layout; a path "Button" is
		/// normalized so the key becomes "Button\BackColor".
		/// </summary>
		private const string c_propBackColor = "BackColor";
		private const string c_propGradientMode = "GradientMode";
		private const string c_propBackColor2 = "BackColor2";
		private const string c_propBlend = "Blend";
		private const string c_propInterpolationColors = "InterpolationColors";
		private const string c_propGradientCenter = "GradientCenter";
		private const string c_propGammaCorrection = "GammaCorrection";
		private const string c_propBackImage = "BackImage";
		private const string c_propBackImageAlignment = "BackImageAlignment";
		private const string c_propBackImageScaling = "BackImageScaling";

		/// <summary>
		/// Description the cached brush is built from; while it is null, GetBrush returns whatever
		/// _brush holds, which is null unless a foreign brush was set.
		/// </summary>
		private ThemeBrushBase _themeBrush;
		private Rectangle _brushRect;
		private Brush _brush;
		/// <summary>
		/// True when _brush matches _themeBrush or is a foreign brush; it is set false when a new
		/// non-null description is assigned, so the next GetBrush rebuilds.
		/// </summary>
		private bool _brushValid;
		/// <summary>
		/// True when _brush came from ForeignBrush and so belongs to the caller; DisposeBrush then
		/// drops the reference without disposing the brush.
		/// </summary>
		private bool _foreignBrush;

		~ThemeBrushHelper()
		{
			DisposeBrush();
		}

		private void DisposeBrush()
		{
			if (_brush != null)
			{
				if (!_foreignBrush)
				{
					_brush.Dispose();
				}
				else
				{
					_foreignBrush = false;
				}
				_brush = null;
			}
		}

		#region IDisposable implementation
		public void Dispose()
		{
			DisposeBrush();
		}
		#endregion

		public Brush GetBrush(Rectangle brushRect)
		{
			// The cached result is reused when there is no description, when the description
			// ignores the rectangle, or when the rectangle is unchanged. A radial brush cached for
			// a 100x20 rectangle is rebuilt for a 100x30 request.
			if (_brushValid && (_themeBrush == null || !_themeBrush.DependOnRect() || _brushRect == brushRect))
			{
				return _brush;
			}
			if (_themeBrush == null)
			{
				_brush = null;
			}
			else
			{
				_brush = _themeBrush.GetBrush(brushRect);
			}
			// The rectangle is recorded so that later calls with the same bounds reuse this brush.
			_brushRect = brushRect;
			_brushValid = true;
			return _brush;
		}

		public Brush GetBrush(int x, int y, int width, int height)
		{
			return GetBrush(new Rectangle(x, y, width, height));
		}

		public ThemeBrushBase ThemeBrush
		{
			get
			{
				return _themeBrush;
			}
			set
			{
				// Assigning an equal description keeps the cached brush instead of rebuilding it.
				if (ThemeBrushBase.IsBrushesEqual(_themeBrush, value))
				{
					return;
				}
				DisposeBrush();
				_themeBrush = value;
				// DisposeBrush has just cleared _brush, so a null description is immediately valid
				// and yields null. A non-null one waits for the next GetBrush call.
				_brushValid = _themeBrush == null;
				_foreignBrush = false;
			}
		}

		public Brush ForeignBrush
		{
			get
			{
				return _foreignBrush ? _brush : null;
			}
			set
			{
				if (value == null)
				{
					throw new ArgumentNullException("Foreign brush cannot be null");
				}
				// Clearing ThemeBrush releases a brush built from a description before the
				// caller's brush takes its place. The foreign brush is then returned by GetBrush
				// for any rectangle while no description is set.
				ThemeBrush = null;
				_brush = value;
				_foreignBrush = true;
				_brushValid = true;
			}
		}

		/// <summary>
		/// BackColor wins; otherwise the first colour of InterpolationColors is used; otherwise the
		/// result is null. For example, interpolation colours Red, White, Blue with no BackColor
		/// give a solid Red.
		/// </summary>
		private static ThemeBrushBase BuildSolidBrush(C1ThemeProxy themeProxy, string path)
		{
			if (themeProxy.HasValue(path + c_propBackColor))
			{
				return new ThemeSolidBrush() { Color = themeProxy.GetColor(path + c_propBackColor) };
			}
			if (themeProxy.HasValue(path + c_propInterpolationColors))
			{
				ColorBlend blend = themeProxy.GetColorBlend(path + c_propInterpolationColors);
				if (blend != null && blend.Colors.Length > 0)
				{
					return new ThemeSolidBrush() { Color = blend.Colors[0] };
				}
				return null;
			}
			return null;
		}

		/// <summary>
		/// Each brush property is a separate key under path. A hidden or None gradient mode gives a
		/// solid brush, Radial gives a radial brush, and any other mode gives a linear one. Visible
		/// InterpolationColors select the multi-colour form. Otherwise the two-colour form uses
		/// BackColor and BackColor2 when both exist, or else the first and last interpolation
		/// colours. When neither is available the result is null.
		/// </summary>
		private static ThemeBrushBase CreateThemeBrush_1_0(C1ThemeProxy themeProxy, string path)
		{
			// The trailing backslash makes every key read as path\Property.
			if (!path.EndsWith("\\"))
			{
				path = path + "\\";
			}
			if (themeProxy.IsHidden(path + c_propGradientMode))
			{
				return BuildSolidBrush(themeProxy, path);
			}
			GradientMode gradientMode = themeProxy.GetEnum<GradientMode>(path + c_propGradientMode, GradientMode.None);
			if (gradientMode == GradientMode.None)
			{
				return BuildSolidBrush(themeProxy, path);
			}
			ColorBlend interpolationColors = themeProxy.GetColorBlend(path + c_propInterpolationColors, null);
			if (gradientMode == GradientMode.Radial)
			{
				if (interpolationColors != null && !themeProxy.IsHidden(path + c_propInterpolationColors))
				{
					// The centre is given in percent of the brush area and defaults to (50,50)
					// when unset.
					Point gradientCenter = themeProxy.GetPoint(path + c_propGradientCenter, new Point(50, 50));
					return new ThemeMultiColorRadialBrush()
					{
						InterpolationColors = interpolationColors, 
						Center = gradientCenter
					};
				}
				Color cCenter;
				Color cSurround;
				if (themeProxy.HasValue(path + c_propBackColor) && themeProxy.HasValue(path + c_propBackColor2))
				{
					cCenter = themeProxy.GetColor(path + c_propBackColor);
					cSurround = themeProxy.GetColor(path + c_propBackColor2);
				}
				else
				{
					if (interpolationColors == null)
					{
						return null;
					}
					// With hidden interpolation colours Red, White, Blue and no BackColor pair,
					// the centre is Red and the surround is Blue.
					cCenter = interpolationColors.Colors[0];
					cSurround = interpolationColors.Colors[interpolationColors.Colors.Length - 1];
				}
				Blend blend = themeProxy.GetBlend(path + c_propBlend, null);
				Point center = themeProxy.GetPoint(path + c_propGradientCenter, new Point(50, 50));
				return new ThemeTwoColorRadialBrush()
				{
					CenterColor = cCenter,
					SurroundColor = cSurround,
					Center = center,
					Blend = blend
				};
			}
			if (interpolationColors != null && !themeProxy.IsHidden(path + c_propInterpolationColors))
			{
				// For example, Vertical gives 90 degrees and DiagonalDown gives 45.
				float angle = Utils.Utils.GradientModeToAngle(gradientMode);
				// Gamma correction defaults to on when the key is absent.
				bool gammaCorrection = themeProxy.GetBool(path + c_propGammaCorrection, true);
				return new ThemeMultiColorLinearBrush()
				{
					Angle = angle,
					GammaCorrection = gammaCorrection,
					InterpolationColors = interpolationColors
				};
			}
			else
			{
				Color cStart;
				Color cEnd;
				if (themeProxy.HasValue(path + c_propBackColor) && themeProxy.HasValue(path + c_propBackColor2))
				{
					cStart = themeProxy.GetColor(path + c_propBackColor);
					cEnd = themeProxy.GetColor(path + c_propBackColor2);
				}
				else
				{
					if (interpolationColors == null)
					{
						return null;
					}
					cStart = interpolationColors.Colors[0];
					cEnd = interpolationColors.Colors[interpolationColors.Colors.Length - 1];
				}
				Blend blend = themeProxy.GetBlend(path + c_propBlend, null);
				float angle = Utils.Utils.GradientModeToAngle(gradientMode);
				bool gammaCorrection = themeProxy.GetBool(path + c_propGammaCorrection, true);
				return new ThemeTwoColorLinearBrush()
				{
					Angle = angle,
					Blend = blend,
					StartColor = cStart,
					EndColor = cEnd,
					GammaCorrection = gammaCorrection
				};
			}
		}

		/// <summary>
		/// In the newer layout the whole brush is one value stored at path itself, so the trailing
		/// backslash that the older layout needs is removed before the lookup.
		/// </summary>
		private static ThemeBrushBase CreateThemeBrush_1_1(C1ThemeProxy themeProxy, string path)
		{
			if (path.EndsWith("\\"))
			{
				path = path.Substring(0, path.Length - 1);
			}
			return themeProxy.GetBrush(path, null);
		}

		public static ThemeBrushBase CreateThemeBrush(C1ThemeProxy themeProxy, string path)
		{
			// Themes below format 1.1 use the older layout; 1.1 and every later format listed in
			// ThemeVersions use the newer one.
			if (themeProxy.FormatVersion < ThemeVersions.NewBackgroundsFormatVersion)
			{
				return CreateThemeBrush_1_0(themeProxy, path);
			}
			return CreateThemeBrush_1_1(themeProxy, path);
		}

		public static ThemeBrushBase CreateThemeBrush(C1ThemeProxy themeProxy, string path, ThemeBrushBase defaultValue)
		{
			ThemeBrushBase brush = CreateThemeBrush(themeProxy, path);
			if (brush != null)
			{
				return brush;
			}
			return defaultValue;
		}

		/// <summary>
		/// Only a solid result is inspected. A transparent or empty solid colour falls back to
		/// defaultValue, while gradient brushes pass through whatever their colours are.
		/// </summary>
		public static ThemeBrushBase CreateThemeBrushNoTransparentOrEmpty(C1ThemeProxy themeProxy, string path, ThemeBrushBase defaultValue)
		{
			ThemeBrushBase brush = CreateThemeBrush(themeProxy, path);
			if (brush == null)
			{
				return defaultValue;
			}
			ThemeSolidBrush solidBrush = brush as ThemeSolidBrush;
			if (solidBrush == null)
			{
				return brush;
			}
			if (solidBrush.Color == Color.Transparent || solidBrush.Color.IsEmpty)
			{
				return defaultValue;
			}
			return brush;
		}
	}
}
