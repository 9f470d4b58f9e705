using System;
using System.ComponentModel;
using System.Drawing;

namespace C1.FenleVel
{
	public abstract partial class RenderFragment
	{
		/// <summary>
		/// Draws the shadow of the fragment: the outer (border) box scaled by the shadow size around
		/// its center, moved by the shadow distance along the shadow angle and filled with the
		/// shadow color at the shadow transparency.
		/// </summary>
		/// <param name="graphics">The graphics to draw on.</param>
		/// <param name="dp">The draw parameters of the fragment.</param>
		[EditorBrowsable(EditorBrowsableState.Never)]
		protected virtual void InternalDrawShadow(Graphics graphics, DrawParams dp)
		{
			if (!IsShadowVisible())
				return;
			RenderObject.ShadowParams sp = RenderObject.GetShadowParams(graphics, this);
			Rectangle r = dp.BordersPx;
			int w = Utils.Round(r.Width * sp.SizeKoef);
			int h = Utils.Round(r.Height * sp.SizeKoef);
			Rectangle shadow = new Rectangle(r.X + (r.Width - w) / 2 + sp.Dx, r.Y + (r.Height - h) / 2 + sp.Dy, w, h);
			using (SolidBrush b = new SolidBrush(GraphicsUtils.ConvertColor(sp.Color)))
				graphics.FillRectangle(b, shadow);
		}
	}
}
