/*
 * Describes a linear gradient with several colour stops and turns it into a GDI+
 * LinearGradientBrush for a given rectangle. Its stored form appends the stops after the fields
 * written by the base class, and decoding reads them back in the same order.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using C1.Win.Themes.Shared.Utils;

namespace C1.Win.Themes.Shared
{
	internal class ThemeMultiColorLinearBrush : ThemeLinearBrush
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
			ThemeMultiColorLinearBrush t = source as ThemeMultiColorLinearBrush;
			if (t != null)
			{
				_interpolationColors = t._interpolationColors;
			}
		}

		public override Brush GetBrush(Rectangle brushRect)
		{
			// An empty rectangle yields no brush rather than a gradient of zero size.
			if (brushRect.Width == 0 || brushRect.Height == 0)
			{
				return null;
			}
			// White and Black only satisfy the constructor; setting InterpolationColors replaces
			// them with the stored stops.
			LinearGradientBrush brush = new LinearGradientBrush(brushRect, Color.White, Color.Black, Angle);
			brush.GammaCorrection = GammaCorrection;
			brush.InterpolationColors = _interpolationColors;
			return brush;
		}

		public override int GetHashCode()
		{
			// Colour stops are left out of the hash, so brushes that Equals accepts still hash
			// alike. For example, angle 90 with gamma correction gives 1 ^ 90 = 91.
			return (GammaCorrection ? 1 : 0) ^ (int)Angle;
		}

		public override bool Equals(object obj)
		{
			ThemeMultiColorLinearBrush t = obj as ThemeMultiColorLinearBrush;
			return t != null && GammaCorrection == t.GammaCorrection && Angle == t.Angle && Utils.Utils.IsColorBlendEqual(_interpolationColors, t._interpolationColors);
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
