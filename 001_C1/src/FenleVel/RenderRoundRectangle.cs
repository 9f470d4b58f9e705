/*
 * Draws a rectangle with rounded corners as a document render object. It reuses the rectangle base
 * for geometry, line and fill settings, and adds corner ellipse sizes. The constructors only
 * forward to a base constructor, passing an optional owning document; the two overloads that take
 * ellipse sizes then store those sizes in the round-rectangle properties. CreateProps supplies the
 * property object that the RoundRectangle accessor casts back, and InternalBuildFragment yields
 * the fragment used for layout. At draw time InternalDrawShape paints an optional shadow first,
 * then the fill clipped to the rounded path, then the outline.
 */
using System;
using System.Linq;

using System.Drawing;
using System.Drawing.Drawing2D;
using System.ComponentModel;

namespace C1.FenleVel
{
	#region RenderRoundRectangle

	/// <summary>
	/// Represents rounded rectangle shape.
	/// </summary>
	public class RenderRoundRectangle : RenderRectangle
	{
		#region Constructors

		/// <summary>
		/// Public constructors pass a null document to the matching internal overload, so each
		/// signature reaches the base through one chain.
		/// </summary>
		public RenderRoundRectangle()
			: this(null)
		{ }

		public RenderRoundRectangle(Unit width, Unit height)
			: this(null, width, height)
		{ }

		public RenderRoundRectangle(Unit width, Unit height,
			LineDef shapeLine)
			: this(null, width, height, shapeLine)
		{ }

		public RenderRoundRectangle(Unit width, Unit height,
			LineDef shapeLine, Color shapeFillColor)
			: this(null, width, height, shapeLine, shapeFillColor)
		{ }

		public RenderRoundRectangle(Unit width, Unit height,
			LineDef shapeLine, Brush shapeFillBrush)
			: this(null, width, height, shapeLine, shapeFillBrush)
		{ }

		public RenderRoundRectangle(Unit x, Unit y, Unit width, Unit height)
			: this(null, x, y, width, height)
		{ }

		public RenderRoundRectangle(Unit x, Unit y, Unit width, Unit height,
			LineDef shapeLine)
			: this(null, x, y, width, height, shapeLine)
		{ }


		public RenderRoundRectangle(Unit x, Unit y, Unit width, Unit height,
			LineDef shapeLine, Color shapeFillColor)
			: this(null, x, y, width, height, shapeLine, shapeFillColor)
		{ }


		public RenderRoundRectangle(Unit x, Unit y, Unit width, Unit height,
			LineDef shapeLine, Brush shapeFillBrush)
			: this(null, x, y, width, height, shapeLine, shapeFillBrush)
		{ }


		/// <summary>
		/// Only the overloads taking ellipseWidth and ellipseHeight set the corner curve size; the
		/// others leave it at the round-rectangle properties' own default.
		/// </summary>
		public RenderRoundRectangle(Unit x, Unit y, Unit width, Unit height, 
			Unit ellipseWidth, Unit ellipseHeight, LineDef shapeLine, 
			Color shapeFillColor)
			: this(null, x, y, width, height, ellipseWidth, ellipseHeight, 
				shapeLine, shapeFillColor)
		{ }

		public RenderRoundRectangle(Unit x, Unit y, Unit width, Unit height,
			Unit ellipseWidth, Unit ellipseHeight, LineDef shapeLine, 
			Brush shapeFillBrush)
			: this(null, x, y, width, height, ellipseWidth, ellipseHeight, 
				shapeLine, shapeFillBrush)
		{ }

		//-------------------------------------------------------------------
		#region ** Internal constructors

		[EditorBrowsable(EditorBrowsableState.Never)]
		public RenderRoundRectangle(TelviLor document)
			: base(document)
		{ }

		[EditorBrowsable(EditorBrowsableState.Never)]
		public RenderRoundRectangle(TelviLor document,
			Unit width, Unit height)
			: base(document, width, height)
		{ }


		[EditorBrowsable(EditorBrowsableState.Never)]
		public RenderRoundRectangle(TelviLor document,
			Unit width, Unit height, LineDef shapeLine)
			: base(document, width, height, shapeLine)
		{ }

		[EditorBrowsable(EditorBrowsableState.Never)]
		public RenderRoundRectangle(TelviLor document, Unit width, 
			Unit height, LineDef shapeLine, Color shapeFillColor)
			: base(document, width, height, shapeLine, shapeFillColor)
		{ }

		[EditorBrowsable(EditorBrowsableState.Never)]
		public RenderRoundRectangle(TelviLor document, Unit width,
			Unit height, LineDef shapeLine, Brush shapeFillBrush)
			: base(document, width, height, shapeLine, shapeFillBrush)
		{ }

		[EditorBrowsable(EditorBrowsableState.Never)]
		public RenderRoundRectangle(TelviLor document,
			Unit x, Unit y, Unit width, Unit height)
			: base(document, x, y, width, height)
		{ }


		[EditorBrowsable(EditorBrowsableState.Never)]
		public RenderRoundRectangle(TelviLor document,
			Unit x, Unit y, Unit width, Unit height, LineDef shapeLine)
			: base(document, x, y, width, height, shapeLine)
		{ }


		[EditorBrowsable(EditorBrowsableState.Never)]
		public RenderRoundRectangle(TelviLor document, Unit x, Unit y,
			Unit width, Unit height, LineDef shapeLine, Color shapeFillColor)
			: base(document, x, y, width, height, shapeLine, shapeFillColor)
		{ }

		[EditorBrowsable(EditorBrowsableState.Never)]
		public RenderRoundRectangle(TelviLor document, Unit x, Unit y,
			Unit width, Unit height, LineDef shapeLine, Brush shapeFillBrush)
			: base(document, x, y, width, height, shapeLine, shapeFillBrush)
		{ }


		/// <summary>
		/// Builds the shape through the seven-argument overload of this class and then writes the
		/// corner sizes into RoundRectangle; the assignments must follow the chained constructor so
		/// that the shape properties already exist.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public RenderRoundRectangle(TelviLor document, Unit x, Unit y,
			Unit width, Unit height, Unit ellipseWidth, Unit ellipseHeight,
			LineDef shapeLine, Color shapeFillColor)
			: this(document, x, y, width, height, shapeLine, shapeFillColor)
		{
			RoundRectangle.EllipseWidth = ellipseWidth;
			RoundRectangle.EllipseHeight = ellipseHeight;
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public RenderRoundRectangle(TelviLor document, Unit x, Unit y,
			Unit width, Unit height, Unit ellipseWidth, Unit ellipseHeight,
			LineDef shapeLine, Brush shapeFillBrush)
			: base(document, x, y, width, height, shapeLine, shapeFillBrush)
		{
			RoundRectangle.EllipseWidth = ellipseWidth;
			RoundRectangle.EllipseHeight = ellipseHeight;
		}

		#endregion
		//-------------------------------------------------------------------

		#endregion


		//-------------------------------------------------------------------
		#region ** object model

		/// <summary>
		/// Returns a <see cref="RenderRoundRectangle"/> object that is a clone
		/// of this instance.
		/// </summary>
		/// <returns>A clone of this shape object.</returns>
		protected override RenderObject CreateSame()
		{
			// Returns a bare instance in the same document as the target for cloning; nothing is
			// copied at this point.
			return new RenderRoundRectangle(Document);
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		protected override ShapeProps CreateProps()
		{
			// Supplying RoundRectangleProps here is what makes the cast in the RoundRectangle
			// getter valid; returning another props type would make that getter throw
			// InvalidCastException.
			return new RoundRectangleProps();
		}
		
		/// <summary>
		/// Returns a <see cref="RoundRectangleProps"/> object that contains
		/// rectangle attributes.
		/// </summary>
		public RoundRectangleProps RoundRectangle
		{
			get { return (RoundRectangleProps)Shape; }
		}

		#endregion
		//-------------------------------------------------------------------

		//-------------------------------------------------------------------
		#region ** fragments

		internal override RenderFragment InternalBuildFragment()
		{
			// Wraps this object in its own fragment type, then lets the shared helper add child
			// fragments before the fragment goes to layout.
			RenderFragment f = new RenderRoundRectangleFragment(this);
			BuildMainFragmentProcessChildren(f);
			return f;
		}
		#endregion
		//-------------------------------------------------------------------

		//-------------------------------------------------------------------
		#region ** drawing

		[EditorBrowsable(EditorBrowsableState.Never)]
		protected override void InternalDrawShape(Graphics g,
			Rectangle rectanglePx, Rectangle shadowPenPx, Rectangle shadowFillPx,
			RenderShapeBase.ShapeParams shapeParams, PageDrawParams pdp)
		{
			// Reused for the shadow and then the main shape; each branch assigns it before use.
			Size ellipseSizePx;

			// pre-render shadow path
			if (shapeParams.ShadowVisible)
			{
				// Use either pen or brush, depending style, to draw shadow
				if ( ! Style.IsHasShapeFill(shapeParams.Context) )
				{
					// Outline-only shadow: the corner size is scaled by SizeKoef just like the
					// shadow, e.g. a SizeKoef of 1.5 turns a 20-unit corner into 30 units before
					// conversion to pixels at the device DPI. The path is stroked with the shape's
					// pen in the shadow colour over a transparent fill.
					ellipseSizePx = new Size(
						Document.FromRU(RoundRectangle.ResolvedEllipseWidth *
							shapeParams.ShadowParams.SizeKoef, g.DpiX, false),
						Document.FromRU(RoundRectangle.ResolvedEllipseHeight *
							shapeParams.ShadowParams.SizeKoef, g.DpiY, false));

					using (GraphicsPath shadowPath =
						GraphicsUtils.CreateRoundRectPath(shadowPenPx,
						ellipseSizePx))
					{
						shapeParams.Pen.DrawPath(g, shapeParams.PenWidth,
							shapeParams.ShadowParams.Color, Utils.TransparentColor,
							shadowPath, true, true);
					}
				}
				else
				{
					// Filled shadow: half the pen width is added to each axis of the scaled
					// corner, using integer division, so a pen width of 3 adds 1 pixel; the path
					// is built on the fill shadow rectangle rather than the pen one.
					ellipseSizePx = new Size(
						Document.FromRU(RoundRectangle.ResolvedEllipseWidth *
							shapeParams.ShadowParams.SizeKoef, g.DpiX, false) +
							(shapeParams.PenWidth / 2),
						Document.FromRU(RoundRectangle.ResolvedEllipseHeight *
							shapeParams.ShadowParams.SizeKoef, g.DpiY, false) +
							(shapeParams.PenWidth / 2));

					using (GraphicsPath shadowPath =
						GraphicsUtils.CreateRoundRectPath(shadowFillPx,
						ellipseSizePx))
					using (SolidBrush shadowFillBrush = new SolidBrush(
								GraphicsUtils.ConvertColor(shapeParams.ShadowParams.Color)))
					{
						// The shadow is painted before the main shape, so the shape covers the
						// overlapping part.
						g.FillPath(shadowFillBrush, shadowPath);
					}
				}
			}
			// draw main shape

			ellipseSizePx = new Size(
				Document.FromRU(RoundRectangle.ResolvedEllipseWidth, g.DpiX, false),
				Document.FromRU(RoundRectangle.ResolvedEllipseHeight, g.DpiY, false));

			// The main corner uses the unscaled resolved ellipse size, converted separately with
			// horizontal and vertical DPI; the same path serves both the clip and the outline, and
			// the using block disposes it.
			using (GraphicsPath path = GraphicsUtils.CreateRoundRectPath(
				rectanglePx, ellipseSizePx))
			{
				if (Style.IsHasShapeFill(shapeParams.Context) )
				{
					// Clip to the shape path while filling.
					Region prevClip = g.Clip;
					try
					{
						// FillRect paints the whole bounding rectangle, so intersecting the clip
						// with the rounded path keeps the fill inside the corners.
						g.SetClip(path, CombineMode.Intersect);
						GraphicsUtils.FillRect(g, Style, shapeParams.Context, 
							Style.c_propShapeFillColor, Style.c_propShapeFillBrush,
							rectanglePx.X, rectanglePx.Y, rectanglePx.Width, rectanglePx.Height);
					}
					finally
					{
						// Runs in finally so the saved clip comes back even if filling throws;
						// g.Clip hands back a Region copy, which is disposed once it has been
						// reapplied.
						g.SetClip(prevClip, CombineMode.Replace);
						prevClip.Dispose();
					}
				}

				if (shapeParams.Pen != null)
				{
					// The outline is drawn after the fill so the border lies on top; a shape with
					// no pen gets the fill only.
					shapeParams.Pen.DrawPath(g, shapeParams.PenWidth, path);
				}
			}
		}

		#endregion
		//-------------------------------------------------------------------
	}

	#endregion

}
