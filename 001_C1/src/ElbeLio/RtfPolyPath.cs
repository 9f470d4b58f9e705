/*
 * An immutable coordinate pair with a Curve flag. The two-argument constructor leaves Curve false,
 * and the three-argument constructor sets it explicitly.
 */
using C1.ElbeLio.Objects;

namespace C1.ElbeLio
{
	internal struct RtfPolyPath
	{
		public readonly float X;
		public readonly float Y;
		public readonly bool Curve;
		public RtfPolyPath(float x, float y)
		{
			this.X = x;
			this.Y = y;
			this.Curve = false;
		}
		public RtfPolyPath(float x, float y, bool curve)
		{
			this.X = x;
			this.Y = y;
			this.Curve = curve;
		}
	}
}
