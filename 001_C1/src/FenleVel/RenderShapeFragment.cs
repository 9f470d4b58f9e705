/*
 * Lays out and draws line, rectangle and rounded-rectangle fragments in a rendered document. The
 * abstract base turns the shape's unit-based coordinates into document lengths once per fragment,
 * then uses the resolved values for auto sizing, emptiness checks and drawing, while subclasses
 * supply the resolution, fallback, extent and emptiness logic. Resolution runs lazily from
 * GetContentAutoSize and again from ResolveChildrenLayout, guarded by two flags in
 * ShapeResolvedInfo so that it happens once and a recursive request is caught. Rounded rectangles
 * also resolve their corner ellipse size on every child layout pass.
 */
using System;
using System.ComponentModel;
using System.Drawing;

namespace C1.FenleVel
{
	#region ** RenderShapeFragment class

	/// <summary>
	/// Represents the Shape element in the rendered document.
	/// </summary>
	public abstract class RenderShapeFragment : RenderFragment
	{
		[EditorBrowsable(EditorBrowsableState.Never)]
		protected abstract void ResolveShape();
		[EditorBrowsable(EditorBrowsableState.Never)]
		protected abstract void ResolveShapeCyclicReference();

		[EditorBrowsable(EditorBrowsableState.Never)]
		protected abstract void GetMaxWidthHeight(out double width, out double height);
		[EditorBrowsable(EditorBrowsableState.Never)]
		protected abstract bool IsShapeEmpty();

		#region ** private helpers
		/// <summary>
		/// Resolves the shape at most once while IsShapeResolved stays true. If resolution
		/// re-enters this fragment (for example, a CalcLength call that needs this fragment's own
		/// auto size), IsShapeResolving is still set. That path logs a cyclic-reference warning and
		/// lets the subclass store fallback values instead of recursing forever.
		/// </summary>
		private void CheckShapeResolved()
		{
			ShapeResolvedInfo info = RenderObject.ResolvedInfo;
			if (!info.IsShapeResolved)
			{
				if (info.IsShapeResolving)
				{
					//cyclic reference detected:
					Document.AddWarning(GenerateErrorEnum.ResolvingDimension, this, C1.FenleVel.Localization.Strings.RenderShapeFragment.Errors.CyclicReference);
					ResolveShapeCyclicReference();
				}
				else
				{
					info.IsShapeResolving = true;
					ResolveShape();
					info.IsShapeResolving = false;
				}
				// Set on both branches, so even the cyclic fallback counts as resolved and is not
				// retried.
				info.IsShapeResolved = true;
			}
		}
		#endregion

		// internal constructors
		internal RenderShapeFragment() : base()
		{
		}
		internal RenderShapeFragment(RenderObject ro) : base(ro)
		{
		}
		#region ** object model

		/// <summary>
		/// Gets back <see cref="RenderObject"/> casted to <see cref="RenderShapeBase"/>.
		/// </summary>
		public RenderShapeBase RenderObject
		{
			get
			{
				return (RenderShapeBase)base.RenderObject;
			}
		}
		/// <summary>
		/// Returns the shape props of the owning render object; subclasses cast this to their own
		/// props type.
		/// </summary>
		public ShapeProps Shape
		{
			get
			{
				return RenderObject.Shape;
			}
		}
		#endregion


		// overrides
		#region ** overrides

		[EditorBrowsable(EditorBrowsableState.Never)]
		protected internal override void GetContentAutoWidth(double height, ref double width)
		{
			GetContentAutoSize(ref width, ref height);
		}
		[EditorBrowsable(EditorBrowsableState.Never)]
		protected internal override void GetContentAutoHeight(double width, ref double height)
		{
			GetContentAutoSize(ref width, ref height);
		}

		/// <summary>
		/// Width and height auto sizing both come here, and both extents are always filled,
		/// whichever dimension was asked for.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		protected internal override void GetContentAutoSize(ref double width, ref double height)
		{
			CheckShapeResolved();
			GetMaxWidthHeight(out width, out height);
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		protected override DrawingFlagsEnum GetDrawingFlags(bool renderInputControls)
		{
			// Shape fragments always begin a hyperlink; the content is flagged empty when the
			// subclass reports nothing to draw.
			DrawingFlagsEnum flags = DrawingFlagsEnum.BeginHyperlink;
			if (IsShapeEmpty())
				flags |= DrawingFlagsEnum.ContentIsEmpty;
			return flags;
		}
		[EditorBrowsable(EditorBrowsableState.Never)]
		protected override void InternalDraw(Graphics graphics, DrawParams drawParams)
		{
			// The clip to ContentClip lasts only for the using block, so the shape cannot paint
			// outside its content area.
			using (GraphicsUtils.ClipRec cr = new GraphicsUtils.ClipRec(graphics, drawParams.ContentClip))
				RenderObject.DrawShape(graphics, this, drawParams.DrawInnerPx, drawParams.PageDrawParams);
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		protected override void InternalDrawShadow(Graphics graphics, DrawParams dp)
		{
			// A shadow is drawn only when the fragment has a border or a background, so a bare
			// shape outline casts none.
			if (RenderObject.Style.IsHasBorders(this) || RenderObject.Style.IsHasBackground(this))
				base.InternalDrawShadow(graphics, dp);
		}
		[EditorBrowsable(EditorBrowsableState.Never)]
		protected override void ResolveChildrenLayout(LengthBase width, LengthBase height)
		{
			// The base layout runs first, then the shape is resolved, so it gets resolved even if
			// no auto-size query happened.
			base.ResolveChildrenLayout(width, height);

			CheckShapeResolved();
		}
		#endregion
	}
	#endregion

	#region ** RenderLineBase class
	/// <summary>
	/// Represents the Line element in the rendered document.
	/// </summary>
	public class RenderLineFragment : RenderShapeFragment
	{
		#region ** internal constructors
		internal RenderLineFragment() : base()
		{
		}
		internal RenderLineFragment(RenderObject ro) : base(ro)
		{
		}
		#endregion

		#region ** object model
		/// <summary>
		/// Gets back <see cref="RenderObject"/> casted to <see cref="RenderLineBase"/>.
		/// </summary>
		public RenderLineBase RenderObject
		{
			get
			{
				return (RenderLineBase)base.RenderObject;
			}
		}
		/// <summary>
		/// Casts the shared Shape, so the render object's shape must be line props.
		/// </summary>
		public LinePropsBase Line
		{
			get
			{
				return (LinePropsBase)this.Shape;
			}
		}
		#endregion

		// overrides
		#region ** overrides

		/// <summary>
		/// Clones the fragment. The new fragment will have the same <see cref="RenderObject"/>.
		/// </summary>
		/// <returns>New fragment instance.</returns>
		protected override RenderFragment CreateSame()
		{
			return new RenderLineFragment(RenderObject);
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		protected override void ResolveShapeCyclicReference()
		{
			// Fallback for a cyclic reference sizes ResolvedPoints to match Points without
			// computing any length, so later loops see a consistent array.
			if (Line.Points == null)
				Line.ResolvedPoints = new PointD[0];
			else
			{
				Line.ResolvedPoints = new PointD[Line.Points.Length];
				for (int i = 0; i < Line.ResolvedPoints.Length; i++)
					Line.ResolvedPoints[0] = PointD.Empty;
			}
		}
		[EditorBrowsable(EditorBrowsableState.Never)]
		protected override void ResolveShape()
		{
			// A null Points list resolves to an empty array, which makes IsShapeEmpty return true
			// and the extent 0 by 0.
			if (Line.Points == null)
				Line.ResolvedPoints = new PointD[0];
			else
			{
				Line.ResolvedPoints = new PointD[Line.Points.Length];
				for (int i = 0; i < Line.Points.Length; i++)
				{
					PageAreaBase areaBase;
					double calcX;
					// X is resolved against RelLeft and Y against RelTop; the returned page area
					// is ignored.
					CalcLength(RefDim.RelLeft, Line.Points[i].X.AsUnit, true, out areaBase, out calcX);

					double calcY;
					CalcLength(RefDim.RelTop, Line.Points[i].Y.AsUnit, true, out areaBase, out calcY);

					Line.ResolvedPoints[i].X = calcX;
					Line.ResolvedPoints[i].Y = calcY;
				}
			}
		}
		/// <summary>
		/// The auto size is the largest resolved X and Y, starting from zero. For points (10,5) and
		/// (3,20) the result is width 10 and height 20, and negative coordinates never shrink it
		/// below 0.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		protected override void GetMaxWidthHeight(out double width, out double height)
		{
			width = 0;
			height = 0;

			for (int i = 0; i < Line.ResolvedPoints.Length; i++)
			{
				width = Math.Max(width, Line.ResolvedPoints[i].X);
				height = Math.Max(height, Line.ResolvedPoints[i].Y);
			}
		}
		[EditorBrowsable(EditorBrowsableState.Never)]
		protected override bool IsShapeEmpty()
		{
			return Line.ResolvedPoints == null || Line.ResolvedPoints.Length == 0;
		}
		#endregion
	}
	#endregion

	#region ** RenderRectangleBase class
	/// <summary>
	/// Represents the Rectangle element in the rendered document.
	/// </summary>
	public class RenderRectangleFragment : RenderShapeFragment
	{
		#region ** internal constructors
		internal RenderRectangleFragment() : base()
		{
		}
		internal RenderRectangleFragment(RenderObject ro) : base(ro)
		{
		}
		#endregion

		#region ** object model
		/// <summary>
		/// Gets back <see cref="RenderObject"/> casted to <see cref="RenderRectangle"/>.
		/// </summary>
		public RenderRectangle RenderObject
		{
			get
			{
				return (RenderRectangle)base.RenderObject;
			}
		}
		public RectangleProps Rectangle
		{
			get
			{
				return (RectangleProps)Shape;
			}
		}
		#endregion

		// overrides
		#region ** overriedes

		/// <summary>
		/// Clones the fragment. The new fragment will have the same <see cref="RenderObject"/>.
		/// </summary>
		/// <returns>New fragment instance.</returns>
		protected override RenderFragment CreateSame()
		{
			return new RenderRectangleFragment(RenderObject);
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		protected override void ResolveShapeCyclicReference()
		{
			// Fallback for a cyclic reference gives empty bounds, which IsShapeEmpty then reports
			// as empty.
			Rectangle.ResolvedBounds = RectangleD.Empty;
		}
		[EditorBrowsable(EditorBrowsableState.Never)]
		protected override void ResolveShape()
		{
			PageAreaBase areaBase;
			double calcX;
			// Position is resolved against RelLeft and RelTop, and size against ChildRight and
			// ChildBottom, each through CalcLength on this fragment.
			CalcLength(RefDim.RelLeft, Rectangle.X.AsUnit, true, out areaBase, out calcX);

			double calcY;
			CalcLength(RefDim.RelTop, Rectangle.Y.AsUnit, true, out areaBase, out calcY);

			double calcW;
			CalcLength(RefDim.ChildRight, Rectangle.Width.AsUnit, true, out areaBase, out calcW);

			double calcH;
			CalcLength(RefDim.ChildBottom, Rectangle.Height.AsUnit, true, out areaBase, out calcH);

			Rectangle.ResolvedBounds = new RectangleD(calcX, calcY, calcW, calcH);
		}

		/// <summary>
		/// Uses the far edges rather than the size, so a rectangle offset inside the fragment adds
		/// its offset to the auto size.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		protected override void GetMaxWidthHeight(out double width, out double height)
		{
			width = Rectangle.ResolvedBounds.Right;
			height = Rectangle.ResolvedBounds.Bottom;
		}
		[EditorBrowsable(EditorBrowsableState.Never)]
		protected override bool IsShapeEmpty()
		{
			// A width or height that is LEQ zero through Document.FC counts as empty, so a
			// zero-height rectangle is flagged ContentIsEmpty even when its width is positive.
			return Document.FC.LEQ(Rectangle.ResolvedBounds.Width, 0)
				|| Document.FC.LEQ(Rectangle.ResolvedBounds.Height, 0);
		}
		#endregion
	}
	#endregion

	#region ** RenderRoundRectangle class
	/// <summary>
	/// Represents the RoundRectangle element in the rendered document.
	/// </summary>
	public class RenderRoundRectangleFragment : RenderRectangleFragment
	{
		#region ** internal constructors
		internal RenderRoundRectangleFragment() : base()
		{
		}
		internal RenderRoundRectangleFragment(RenderObject ro) : base(ro)
		{
		}
		#endregion

		#region ** object model
		/// <summary>
		/// Gets back <see cref="RenderObject"/> casted to <see cref="RenderRoundRectangle"/>.
		/// </summary>
		public RenderRoundRectangle RenderObject
		{
			get
			{
				return (RenderRoundRectangle)base.RenderObject;
			}
		}
		public RoundRectangleProps RoundRectangle
		{
			get
			{
				return (RoundRectangleProps)Shape;
			}
		}
		#endregion

		// overrides
		#region ** overrides
		[EditorBrowsable(EditorBrowsableState.Never)]
		protected override void ResolveChildrenLayout(LengthBase width, LengthBase height)
		{
			// After the base layout and shape resolution, the corner ellipse is resolved relative
			// to the fragment's Width and Height. This is not guarded by the resolution flags, so
			// it is recomputed on every layout pass.
			base.ResolveChildrenLayout(width, height);

			//resolve Ellipse Width and Height:
			PageAreaBase areaBase;

			double calcEllipseWidth;
			CalcLength(RefDim.Width, RoundRectangle.EllipseWidth.AsUnit, true, out areaBase, out calcEllipseWidth);

			double calcEllipseHeight;
			CalcLength(RefDim.Height, RoundRectangle.EllipseHeight.AsUnit, true, out areaBase, out calcEllipseHeight);

			RoundRectangle.ResolvedEllipseWidth = calcEllipseWidth;
			RoundRectangle.ResolvedEllipseHeight = calcEllipseHeight;
		}
		#endregion
	}
	#endregion

	/// <summary>
	/// Contains resolved layout information for <see cref="RenderShapeFragment"/> objects.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class ShapeResolvedInfo : FragmentResolvedInfo
	{
		/// <summary>
		/// The two flag bits, stored through the base class GetFlag and SetFlag, drive the
		/// once-only and re-entrancy logic in CheckShapeResolved.
		/// </summary>
		internal const long c_flgIsShapeResolved = 0x40000000;
		internal const long c_flgIsShapeResolving = 0x80000000;

		public ShapeResolvedInfo(IResolvedInfoOwner owner) : base(owner)
		{
		}
		/// <summary>
		/// Specifies when dimension information has been resolved.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public bool IsShapeResolved
		{
			get
			{
				return GetFlag(c_flgIsShapeResolved);
			}
			set
			{
				SetFlag(c_flgIsShapeResolved, value);
			}
		}

		/// <summary>
		/// True only while ResolveShape is running; seeing it set on entry means the shape's
		/// resolution depends on itself.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public bool IsShapeResolving
		{
			get
			{
				return GetFlag(c_flgIsShapeResolving);
			}
			set
			{
				SetFlag(c_flgIsShapeResolving, value);
			}
		}
	}
}
