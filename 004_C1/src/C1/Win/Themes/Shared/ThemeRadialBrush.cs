/*
 * Base for the radial theme brushes. It keeps the gradient centre in percent of the brush area,
 * writes it as the first stored field, and builds the elliptical PathGradientBrush that subclasses
 * then colour.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using C1.Win.Themes.Shared.Utils;

namespace C1.Win.Themes.Shared
{
	internal abstract class ThemeRadialBrush : ThemeBrushBase
	{
		private static readonly Point c_DefCenter = new Point(50, 50);

		private Point _center = c_DefCenter;

		protected PathGradientBrush CreateBrush(Rectangle brushRect)
		{
			PathGradientBrush brush;
			using (GraphicsPath path = new GraphicsPath())
			{
				// The rectangle grows by a quarter of its width and height on each side, so the
				// ellipse reaches past the corners; (0,0,100,40) becomes (-25,-10,150,60).
				brushRect.Inflate(brushRect.Width / 4, brushRect.Height / 4);
				path.AddEllipse(brushRect);
				brush = new PathGradientBrush(path);
			}
			// Centre percentages apply to the inflated rectangle, so the default (50,50) on
			// (-25,-10,150,60) lands at (-25+75, -10+30) = (50,20).
			brush.CenterPoint = new Point(brushRect.Left + (int)(_center.X * brushRect.Width / 100f), brushRect.Top + (int)(_center.Y * brushRect.Height / 100f));
			return brush;
		}

		protected override void EncodeValues(ValuesStore store)
		{
			store.Add(Utils.Utils.PointToString(_center));
		}

		protected override bool DecodeValues(ValuesStore store)
		{
			if (!store.Next() || !Utils.Utils.TryPointFromString(store.Value, out _center))
			{
				return false;
			}
			return true;
		}

		public override void AssignFrom(ThemeBrushBase source)
		{
			ThemeRadialBrush t = source as ThemeRadialBrush;
			if (t != null)
			{
				_center = t._center;
			}
		}

		/// <summary>
		/// The brush geometry follows the rectangle, so ThemeBrushHelper rebuilds it whenever the
		/// rectangle changes.
		/// </summary>
		public override bool DependOnRect()
		{
			return true;
		}

		public Point Center
		{
			get
			{
				return _center;
			}
			set
			{
				_center = value;
			}
		}
	}
}
