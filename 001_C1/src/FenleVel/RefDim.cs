using System;
using System.ComponentModel;

namespace C1.FenleVel
{
	/// <summary>
	/// A dimension of a fragment resolved during layout. The stored dimensions are single bits,
	/// equal to the flags of <see cref="FragmentResolvedInfo"/> (c_flgLeft ... c_flgRadiusY), so
	/// <see cref="FragmentResolvedInfo.HasDim"/> can test them, and several of them can be reset at
	/// once. The derived dimensions (relative right/bottom, the children's right/bottom) are the
	/// union of the dimensions they are computed from, so they count as resolved when those are.
	/// </summary>
	[Flags]
	[EditorBrowsable(EditorBrowsableState.Never)]
	public enum RefDim
	{
		None = 0,

		Left = 1 << 0,
		Top = 1 << 1,
		Right = 1 << 2,
		Bottom = 1 << 3,
		RelLeft = 1 << 4,
		RelTop = 1 << 5,
		Width = 1 << 6,
		Height = 1 << 7,

		SpacingLeft = 1 << 8,
		SpacingTop = 1 << 9,
		SpacingRight = 1 << 10,
		SpacingBottom = 1 << 11,

		BorderLeft = 1 << 12,
		BorderTop = 1 << 13,
		BorderRight = 1 << 14,
		BorderBottom = 1 << 15,

		PaddingLeft = 1 << 16,
		PaddingTop = 1 << 17,
		PaddingRight = 1 << 18,
		PaddingBottom = 1 << 19,

		AutoWidth = 1 << 20,
		AutoHeight = 1 << 21,
		RadiusX = 1 << 22,
		RadiusY = 1 << 23,

		/// <summary>RelLeft + Width.</summary>
		RelRight = RelLeft | Width,
		/// <summary>RelTop + Height.</summary>
		RelBottom = RelTop | Height,
		/// <summary>The width available to children: Width less the left and right offsets.</summary>
		ChildRight = Width | SpacingLeft | BorderLeft | PaddingLeft | SpacingRight | BorderRight | PaddingRight,
		/// <summary>The height available to children: Height less the top and bottom offsets.</summary>
		ChildBottom = Height | SpacingTop | BorderTop | PaddingTop | SpacingBottom | BorderBottom | PaddingBottom,

		/// <summary>
		/// The horizontal coordinates: values of these lie on one page, so they are compared by value
		/// only (min/max of length expressions).
		/// </summary>
		Coord = Left | Right | RelLeft,
	}
}
