/*
 * Describes a radial gradient from one centre colour to one surround colour with an optional
 * Blend, and builds the matching PathGradientBrush. Encoded data is the base class's centre, then
 * the centre colour, the surround colour and the blend, and they are decoded in that same order. A
 * null blend is written as an empty field and read back as null.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using C1.Win.Themes.Shared.Utils;

namespace C1.Win.Themes.Shared
{
	internal class ThemeTwoColorRadialBrush : ThemeRadialBrush
	{
		/// <summary>
		/// Both colours default to transparent, so a brush with nothing set paints nothing visible.
		/// </summary>
		private static readonly Color c_DefCenterColor = Color.Transparent;
		private static readonly Color c_DefSurroundColor = Color.Transparent;

		private Color _centerColor = c_DefCenterColor;
		private Color _surroundColor = c_DefSurroundColor;
		private Blend _blend;

		protected override void EncodeValues(ValuesStore store)
		{
			base.EncodeValues(store);
			store.Add(Utils.Utils.ColorToString(_centerColor));
			store.Add(Utils.Utils.ColorToString(_surroundColor));
			store.Add(Utils.Utils.BlendToString(_blend));
		}

		protected override bool DecodeValues(ValuesStore store)
		{
			if (!base.DecodeValues(store))
			{
				return false;
			}
			if (!store.Next() || !Utils.Utils.TryColorFromString(store.Value, out _centerColor))
			{
				return false;
			}
			if (!store.Next() || !Utils.Utils.TryColorFromString(store.Value, out _surroundColor))
			{
				return false;
			}
			// An empty blend field decodes successfully to a null blend.
			if (!store.Next() || !Utils.Utils.TryBlendFromString(store.Value, out _blend))
			{
				return false;
			}
			return true;
		}

		public override void AssignFrom(ThemeBrushBase source)
		{
			base.AssignFrom(source);
			ThemeTwoColorRadialBrush t = source as ThemeTwoColorRadialBrush;
			if (t != null)
			{
				_centerColor = t._centerColor;
				_surroundColor = t._surroundColor;
				_blend = t._blend;
			}
		}

		public override Brush GetBrush(Rectangle brushRect)
		{
			if (brushRect.Width == 0 || brushRect.Height == 0)
			{
				return null;
			}
			PathGradientBrush brush = CreateBrush(brushRect);
			brush.CenterColor = _centerColor;
			// A single surround colour is applied around the whole edge of the ellipse.
			brush.SurroundColors = new Color[] { _surroundColor };
			// A null blend leaves the brush's own Blend untouched.
			if (_blend != null)
			{
				brush.Blend = _blend;
			}
			return brush;
		}

		public override bool Equals(object obj)
		{
			ThemeTwoColorRadialBrush t = obj as ThemeTwoColorRadialBrush;
			// Colours are compared by ARGB value, so a named colour equals its numeric form.
			return t != null && Center == t.Center && _centerColor.ToArgb() == t._centerColor.ToArgb() && _surroundColor.ToArgb() == t._surroundColor.ToArgb() && Utils.Utils.IsBlendEqual(_blend, t._blend);
		}

		public override int GetHashCode()
		{
			// The blend is left out of the hash, so brushes that Equals accepts hash alike. With
			// centre (50,50), the centre coordinates cancel to 0 and leave the XOR of the two ARGB
			// values.
			return Center.X ^ Center.Y ^ _centerColor.ToArgb() ^ _surroundColor.ToArgb();
		}

		public Color CenterColor
		{
			get
			{
				return _centerColor;
			}
			set
			{
				_centerColor = value;
			}
		}

		public Color SurroundColor
		{
			get
			{
				return _surroundColor;
			}
			set
			{
				_surroundColor = value;
			}
		}

		public Blend Blend
		{
			get
			{
				return _blend;
			}
			set
			{
				_blend = value;
			}
		}
	}
}
