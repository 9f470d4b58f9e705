using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;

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

		/// <summary>
		/// Draws the fragment in <paramref name="boundsPx"/>: its shadow, background, content
		/// (<see cref="DrawContent"/>) and borders, in the order of the document's borders mode,
		/// and, when metafile comments are written, its hyperlink and anchors.
		/// </summary>
		internal void Draw(Graphics graphics, Rectangle boundsPx, Rectangle parentContentBoundsPx, bool renderChildren, PageDrawParams pdp)
		{
			DrawParams dp = new DrawParams();
			dp.PageDrawParams = pdp;
			dp.DrawingFlags = GetDrawingFlags(pdp.RenderInputControls);
			dp.BoundsPx = boundsPx;
			dp.ParentContentBoundsPx = parentContentBoundsPx;
			dp.RenderChildren = renderChildren;
			GetDrawRects(graphics, ref dp);

			GraphicsPath clipPath = null;
			IntPtr clipRegion = IntPtr.Zero;
			if (!_borders.IsEmpty || _borderRadiusX > 0 || _borderRadiusY > 0)
			{
				GetRoundBorderClipping(graphics, dp.BordersPx, dp.BordersOffsetsPx, dp.DrawingFlags, out clipPath, out clipRegion);
				dp.BorderPath = clipPath;
				dp.BorderClipRegion = clipRegion;
			}

			bool hyperlink = pdp.WriteMetafileComments && (dp.DrawingFlags & DrawingFlagsEnum.BeginHyperlink) != 0 && RenderObject.Hyperlink != null;
			try
			{
				if (hyperlink)
					HyperlinksHelper.BeginWriteHyperlinkToMetafile(graphics, RenderObject.Hyperlink, RenderObject.GetLinkTarget(this), dp.BordersPx);

				if (IsShadowVisible())
					DrawShadow(graphics, dp);
				if (Document.CompatibilityOptions.BordersMode == BordersModeEnum.Rdl)
					DrawRdl(graphics, dp);
				else
					DrawDefault(graphics, dp);

				if (pdp.WriteMetafileComments)
					WriteAnchors(graphics);
			}
			finally
			{
				if (hyperlink)
					HyperlinksHelper.EndWriteHyperlinkToMetafile(graphics);
				if (clipPath != null)
					clipPath.Dispose();
				if (clipRegion != IntPtr.Zero)
					C1.Util.Win.Win32.DeleteObject(clipRegion);
			}
		}

		/// <summary>
		/// Draws the content of the fragment (<see cref="InternalDraw(Graphics, DrawParams)"/>, or
		/// the device context version for fragments drawn with GDI) and then its children.
		/// </summary>
		internal void DrawContent(Graphics graphics, DrawParams dp)
		{
			if (dp.ContentVisible && (dp.DrawingFlags & DrawingFlagsEnum.ContentIsEmpty) == 0)
			{
				if ((dp.DrawingFlags & DrawingFlagsEnum.UseGdiDrawing) != 0)
				{
					using (GraphicsUtils.GdiDc dc = new GraphicsUtils.GdiDc(graphics, true))
						InternalDraw(dc, dp);
				}
				else
					InternalDraw(graphics, dp);
			}
			DrawChildren(graphics, dp);
		}
	}
}
