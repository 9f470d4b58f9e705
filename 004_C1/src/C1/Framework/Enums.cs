using System;

namespace C1.Framework
{
	/// <summary>
	/// Places an element or its content inside the space its parent gives it. The Stretch values
	/// fill the space; StretchNear and StretchFar fill it too but keep the element's own size when
	/// the parent is auto-sized and align it to the near or far side.
	/// </summary>
	public enum Alignment
	{
		Near,
		Center,
		Far,
		Stretch,
		StretchNear,
		StretchFar,
	}

	/// <summary>
	/// Where an image is placed inside its rectangle.
	/// </summary>
	public enum ImageAlignment
	{
		Center,
		MiddleCenter = Center,
		/// <summary>At the left (right in right-to-left elements), centered vertically.</summary>
		Left,
	}

	/// <summary>
	/// How an image (element image or background image) is fitted into its rectangle.
	/// LeftRightSplit keeps both ends of the image and stretches its middle column, which is how
	/// button backgrounds of any width are drawn from one bitmap.
	/// </summary>
	public enum ImageScaling
	{
		None,
		NoScale = None,
		Stretch,
		Scale,
		ScaleBoth = Scale,
		ScaleV,
		Tile,
		LeftRightSplit,
	}

	/// <summary>
	/// How the back colors of a style fill the background.
	/// </summary>
	public enum GradientMode
	{
		Solid,
		Horizontal,
		Vertical,
		DiagonalDown,
		DiagonalUp,
		FromCenter,
	}

	/// <summary>
	/// Which dimensions of an <see cref="XView"/> follow the size of its root element.
	/// </summary>
	public enum AutoSizeElement
	{
		None,
		Width,
		Height,
		Vertical = Height,
		Both,
	}
}
