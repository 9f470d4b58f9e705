/*
 * Adapts a GDI+ Graphics to the barcode library's IDrawingDevice by turning Interop points, sizes
 * and rectangles, which hold doubles, into float or int GDI+ calls. Each fill, text or ellipse
 * call makes a short-lived brush or pen in the fore color, and DrawRectangle takes its color from
 * the caller. The full constructor copies the base class Transform onto the supplied Graphics, so
 * every later call is drawn through it. The short constructor leaves that Graphics untouched and
 * keeps the white and black default colors.
 */
using System.Windows.Forms;

namespace C1.Win.BarCode
{
    using System.Drawing;
    using System.Linq;
    using C1.BarCode;
    using Interop = C1.Win.Interop;

    internal class BarCodeDrawingDevice : DrawingDeviceBase, IDrawingDevice
    {
        private Graphics _graphics;
        /// <summary>
        /// Both constructors replace this font with their argument, so this default is never used
        /// for drawing.
        /// </summary>
        private Font _font = new Font(FontFamily.GenericSansSerif, 20.0F);
        private Color _backColor = Color.White;
        private Color _foreColor = Color.Black;
        private BarCodeDirection _direction;
        private HorizontalAlignment _horizontalAlignment;

        public BarCodeDrawingDevice(Graphics graphics, Font font, HorizontalAlignment horizontalAlignment)
            : base(BarCodeDirection.LeftToRight, C1.Win.Interop.Rect.Empty)
        {
            this._graphics = graphics;
            this._font = font;
            _horizontalAlignment = horizontalAlignment;
        }

        public BarCodeDrawingDevice(Graphics graphics, BarCodeDirection direction, Interop.Rect bounds, Color backColor, Color foreColor, Font font, HorizontalAlignment horizontalAlignment)
            : base(direction, bounds)
        {
            this._graphics = graphics;
            _direction = direction;
            this._backColor = backColor;
            this._foreColor = foreColor;
            this._font = font;
            _horizontalAlignment = horizontalAlignment;

            // This changes the caller's Graphics and replaces any transform it already had.
            graphics.Transform = this.Transform;
        }

        public Interop.Size MeasureString(string text)
        {
            SizeF size = _graphics.MeasureString(text, _font);
            return new Interop.Size(size.Width, size.Height);
        }

        public void FillRectangle(Interop.Rect bounds)
        {
            using (SolidBrush brush = new SolidBrush(this._foreColor))
            {
                _graphics.FillRectangle(brush, (float)bounds.TopLeft.X, (float)bounds.TopLeft.Y, (float)bounds.Size.Width, (float)bounds.Size.Height);
            }
        }

        public void DrawRectangle(Interop.Rect bounds, int strokeThickness, Color stroke)
        {
            using (Pen pen = new Pen(stroke, (float)strokeThickness))
            {
                // The casts drop fractions, so an X of 10.7 is drawn at 10; the other drawing
                // methods keep float precision.
                _graphics.DrawRectangle(pen, (int)bounds.X, (int)bounds.Y, (int)bounds.Width, (int)bounds.Height);
            }
        }

        public void DrawString(string text, Interop.Point point)
        {
            using (SolidBrush brush = new SolidBrush(this._foreColor))
            {
                // For right alignment the anchor is moved to X plus the measured width and the
                // text is laid out Far from it. With X 10 and width 50 the anchor is 60, so the
                // text still fills 10 to 60 but each line ends on the right edge.
                if (_horizontalAlignment == HorizontalAlignment.Right)
                {
                    var textSize = MeasureString(text);
                    _graphics.DrawString(text, _font, brush, (float)point.X + (float)textSize.Width, (float)point.Y, new StringFormat(StringFormatFlags.NoClip) { LineAlignment = StringAlignment.Near, Alignment = StringAlignment.Far });
                }
                else
                {
                    _graphics.DrawString(text, _font, brush, (float)point.X, (float)point.Y);
                }
            }
        }

        public void FillPolygon(Interop.Point[] bounds)
        {
            using (SolidBrush brush = new SolidBrush(this._foreColor))
            {
                PointF[] points = bounds.Select(p => new PointF((float)p.X, (float)p.Y)).ToArray();
                _graphics.FillPolygon(brush, points);
            }
        }

        public void DrawEllipse(Interop.Point center, double rx, double ry, double width)
        {
            using (Pen pen = new Pen(this._foreColor, (float)width))
            {
                // GDI+ wants a bounding box, so the center minus the radii gives its corner and
                // twice each radius gives its size. A center of (50,40) with rx 10 and ry 5 gives
                // a 20 by 10 box at (40,35); width is only the pen thickness.
                _graphics.DrawEllipse(pen, (float)center.X - (float)rx, (float)center.Y - (float)ry, (float)rx * 2, (float)ry * 2);
            }
        }

        public Font Font => this._font;

        public Color ForeColor => this._foreColor;

        /// <summary>
        /// Returns the back color, which is White unless the full constructor set it.
        /// </summary>
        public Color FillColor => this._backColor;
    }
}
