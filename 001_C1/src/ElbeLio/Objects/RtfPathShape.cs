/*
 * Collects the points of a path shape, skipping any point equal to the one before it, and marks
 * the shape as curved once a curve point is added. ApplyPath hands the collected points to the
 * owning canvas. Contains tests whether a point set's bounding box, widened by a tolerance based
 * on line width, covers this shape's bounds.
 */
using System.Collections.Generic;
using System.Drawing;
using C1.ElbeLio.Canvas;

namespace C1.ElbeLio.Objects
{
    internal class RtfPathShape : RtfShape
    {
        private bool _curve;
        private List<RtfPolyPath> _polyPath;

        internal RtfPathShape(RtfObject owner) : base(owner, ShapeType.None)
        {
            _polyPath = new List<RtfPolyPath>();
        }

        public bool IsCurve
        {
            get { return _curve; }
        }

        public void AddPolyLine(double x, double y)
        {
            int last = _polyPath.Count - 1;
            // The duplicate test runs after casting to float, so two doubles that round to the
            // same float count as one point.
            if (last < 0 || _polyPath[last].X != (float)x || _polyPath[last].Y != (float)y)
            {
                _polyPath.Add(new RtfPolyPath((float)x, (float)y));
            }
        }

        public void AddPolyCurve(double x, double y)
        {
            int last = _polyPath.Count - 1;
            if (last < 0 || _polyPath[last].X != (float)x || _polyPath[last].Y != (float)y)
            {
                _polyPath.Add(new RtfPolyPath((float)x, (float)y, true));
                _curve = true;
            }
        }

        internal void ApplyPath(bool closed)
        {
            RtfDrawingCanvas canvas = Owner as RtfDrawingCanvas;

            RtfPolyPath[] pts = _polyPath.ToArray();
            canvas.AddPolyShape(this, pts, closed);
        }

        internal bool Contains(PointF[] pts)
        {
            // Two or fewer points give no area, so they never count as containing the shape.
            if (pts.Length <= 2)
            {
                return false;
            }

            double left = double.MaxValue;
            double top = double.MaxValue;
            double right = double.MinValue;
            double bottom = double.MinValue;
            float lineTolerance;
            for (int i = 0; i < pts.Length; i++)
            {
                left = System.Math.Min(pts[i].X, left);
                right = System.Math.Max(pts[i].X, right);
                top = System.Math.Min(pts[i].Y, top);
                bottom = System.Math.Max(pts[i].Y, bottom);
            }
            lineTolerance = LineWidth / 9525f;
            // The tolerance is at least 1 and ten times larger for curves: a LineWidth of 19050
            // gives 2, or 20 when curved.
            lineTolerance = System.Math.Max(lineTolerance, 1.0f) * (_curve ? 10 : 1);
            // Each edge of the point set may fall short of the shape's edge by up to the
            // tolerance.
            if (left - lineTolerance <= base.Left
                && top - lineTolerance <= base.Top
                && right + lineTolerance >= base.Right
                && bottom + lineTolerance >= base.Bottom)
            {
                return true;
            }

            return false;
        }
    }
}
