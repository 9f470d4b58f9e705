using System;
using System.Linq;
using System.Reflection;

using Bounds = C1.Win.Interop.Rect;

using Point = C1.Win.Interop.Point;
using Size = C1.Win.Interop.Size;
using PointF = System.Drawing.PointF;
using Color = System.Drawing.Color;
using Matrix = System.Drawing.Drawing2D.Matrix;

#if GRAPECITY
namespace GrapeCity.Win.BarCode
#else
namespace C1.BarCode
#endif
{
    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    [SmartAssembly.Attributes.DoNotObfuscateType]
    abstract class DrawingDeviceBase : IDisposable
    {
        protected const float TwipsPerInch = 1440;

        protected DrawingDeviceBase(BarCodeDirection direction, Bounds bounds)
        {
            double scaleX;

            this.GetAngleAndScaleX(direction, bounds, out this._angle, out scaleX);

            this.Transform = this.GetTransform(bounds, this._angle, 1);
        }

        protected Matrix Transform { get; private set; }

        private readonly double _angle;

        protected double Angle
        {
            get { return _angle; }
        }

        internal Bounds RotateRectangle(Bounds bounds)
        {
            if (!Transform.IsIdentity)
            {
                var vals = new[]
                {
                    bounds.Location.ToPointF(),
                    new PointF((float)bounds.Right, (float)bounds.Bottom)
                };

                Transform.TransformPoints(vals);

                Point min = new Point(Math.Min(vals[0].X, vals[1].X), Math.Min(vals[0].Y, vals[1].Y));
                Point max = new Point(Math.Max(vals[0].X, vals[1].X), Math.Max(vals[0].Y, vals[1].Y));

                bounds = new Bounds(min, new C1.Win.Interop.Size(max.X - min.X, max.Y - min.Y));
            }

            return bounds;
        }

        private void GetAngleAndScaleX(BarCodeDirection direction, Bounds bounds, out double angle, out double scaleX)
        {
            angle = 0;
            scaleX = 1;
            switch (direction)
            {
                case BarCodeDirection.TopToBottom:
                    angle = 90;
                    scaleX = bounds.Height / bounds.Width;
                    break;
                case BarCodeDirection.BottomToTop:
                    angle = 270;
                    scaleX = bounds.Height / bounds.Width;
                    break;
                case BarCodeDirection.RightToLeft:
                    angle = 180;
                    break;
                default:
                    //none
                    break;
            }
        }

        private Matrix GetTransform(Bounds bounds, double angle, double scaleX)
        {
            Point center = new Point(bounds.X + bounds.Width / 2, bounds.Y + bounds.Height / 2);
            Matrix mat = new Matrix();

            if (angle != 0)
            {
                mat.Translate((float)center.X, (float)center.Y);
                mat.Rotate((float)angle);
                if (scaleX != 1)
                {
                    mat.Scale((float)scaleX, (float)(1 / scaleX));
                }
                mat.Translate((float)-center.X, (float)-center.Y);
            }
            return mat;
        }

        public virtual void Dispose()
        {
            this.Transform?.Dispose();
            this.Transform = null;
        }
    }

    sealed class EmptyDrawingDevice : DrawingDeviceBase
    {
        public EmptyDrawingDevice(BarCodeDirection direction, Bounds bounds) : base(direction, bounds)
        {
        }
    }

    class IsolateMeasurer : IDrawingDevice
    {
        private readonly IDrawingDevice _device;

        public IsolateMeasurer(IDrawingDevice device)
        {
            if (device == null)
            {
                throw new ArgumentNullException(nameof(device));
            }

            this._device = device;
        }

        public Size MeasureString(string text)
        {
            return this._device.MeasureString(text);
        }

        public void FillRectangle(Bounds bounds)
        {
            //suppress
        }

        public void DrawString(string text, Point point)
        {
            //suppress
        }

        public void FillPolygon(Point[] bounds)
        {
            //suppress
        }

        public void DrawEllipse(Point center, double rx, double ry, double width)
        {
            //suppress
        }

        public void DrawRectangle(Bounds bounds, int strokeThickness, Color stroke)
        {
            //suppress
        }
    }
    sealed class ScalingDrawingDevice : IDrawingDevice
    {
        private readonly IDrawingDevice _dc;
        private readonly double _scaleX;
        private readonly double _scaleY;

        public ScalingDrawingDevice(IDrawingDevice dc, double scaleX, double scaleY)
        {
            this._dc = dc;

            this._scaleX = scaleX;
            this._scaleY = scaleY;
        }

        public Size MeasureString(string text)
        {
            Size sz = this._dc.MeasureString(text);
            return new Size(sz.Width * this._scaleX, sz.Height * this._scaleY);
        }

        public void FillRectangle(Bounds bounds)
        {

            this._dc.FillRectangle(new Bounds(bounds.X / (this._scaleX == 0 ? 1 : this._scaleX), bounds.Y / this._scaleY,
                bounds.Width / (this._scaleX == 0 ? 1 : this._scaleX), bounds.Height / this._scaleY));
        }

        public void DrawString(string text, Point point)
        {
            this._dc.DrawString(text, new Point(point.X / this._scaleX, point.Y / this._scaleY));
        }

        public void FillPolygon(Point[] bounds)
        {
            Point[] pts = new Point[bounds.Length];

            for (int i = 0; i < bounds.Length; i++)
            {
                Point p = bounds[i];
                pts[i] = new Point(p.X / this._scaleX, p.Y / this._scaleY);
            }

            this._dc.FillPolygon(pts);
        }

        public void DrawEllipse(Point center, double rx, double ry, double width)
        {
            this._dc.DrawEllipse(new Point(center.X / this._scaleX, center.Y / this._scaleY), rx / this._scaleX, ry / this._scaleY,
                width / ((this._scaleX + this._scaleY) / 2));
        }

        public void DrawRectangle(Bounds bounds, int strokeThickness, Color stroke)
        {
            this._dc.DrawRectangle(new Bounds(bounds.X / this._scaleX, bounds.Y / this._scaleY,
                bounds.Width / this._scaleX, bounds.Height / this._scaleY), strokeThickness, stroke);
        }

        public void Dispose()
        {
        }
    }
}
