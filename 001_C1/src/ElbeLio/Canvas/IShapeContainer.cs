namespace C1.ElbeLio.Canvas
{
	/// <summary>
	/// An object that owns drawing shapes (the Owner of a <see cref="DrawingShape"/> and of a
	/// <see cref="ShapeCollection"/>), such as an RTF shape.
	/// </summary>
	internal interface IShapeContainer
	{
	}
}
