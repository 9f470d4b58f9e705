/*
 * Abstract base for line shapes that adds nothing beyond DrawingShape.
 */
namespace C1.ElbeLio.Canvas
{
	internal abstract class LinedShape : DrawingShape
	{
		internal LinedShape()
			: this(null)
		{
		}
		internal LinedShape(IShapeContainer container)
			: base(container)
		{
		}
	}
}
