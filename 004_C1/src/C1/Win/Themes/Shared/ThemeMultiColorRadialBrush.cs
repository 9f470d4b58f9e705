/*
 * Describes a radial gradient with several colour stops. GetBrush builds the elliptical
 * PathGradientBrush through ThemeRadialBrush.CreateBrush and then applies the stops. Encoded data
 * holds the centre written by the base class followed by the stops, and DecodeValues reads them in
 * that order, failing on a missing or unparseable field.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using C1.Win.Themes.Shared.Utils;

namespace C1.Win.Themes.Shared
{
	internal class ThemeMultiColorRadialBrush : ThemeRadialBrush
	{
		private ColorBlend _interpolationColors;

		protected override void EncodeValues(ValuesStore store)
		{
			base.EncodeValues(store);
			store.Add(Utils.Utils.ColorBlendToString(_interpolationColors));
		}

		protected override bool DecodeValues(ValuesStore store)
		{
			if (!base.DecodeValues(store))
			{
				return false;
			}
			if (!store.Next() || !Utils.Utils.TryColorBlendFromString(store.Value, out _interpolationColors))
			{
				return false;
			}
			return true;
		}

		public override void AssignFrom(ThemeBrushBase source)
		{
			base.AssignFrom(source);
			ThemeMultiColorRadialBrush t = source as ThemeMultiColorRadialBrush;
			if (t != null)
			{
				_interpolationColors = t._interpolationColors;
			}
		}

		public override Brush GetBrush(Rectangle brushRect)
		{
			if (brushRect.Width == 0 || brushRect.Height == 0)
			{
				return null;
			}
			// The base class sizes the ellipse and places the centre; only the colours are set
			// here.
			PathGradientBrush brush = CreateBrush(brushRect);
			brush.InterpolationColors = _interpolationColors;
			return brush;
		}

		public override bool Equals(object obj)
		{
			ThemeMultiColorRadialBrush t = obj as ThemeMultiColorRadialBrush;
			// Stops are compared by position and ARGB value, so named and numeric forms of the
			// same colour match.
			return t != null && Center == t.Center && Utils.Utils.IsColorBlendEqual(_interpolationColors, t._interpolationColors);
		}

		public override int GetHashCode()
		{
			// The ColorBlend is compared by content in Equals, so only the center takes part in the hash.
			return Center.X ^ Center.Y;
		}

		public ColorBlend InterpolationColors
		{
			get
			{
				return _interpolationColors;
			}
			set
			{
				_interpolationColors = value;
			}
		}
	}
}
