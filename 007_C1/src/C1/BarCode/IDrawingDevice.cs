using System.ComponentModel;

using C1.Win.Interop;
using Size = C1.Win.Interop.Size;
using Color = System.Drawing.Color;

namespace C1.BarCode
{
    /// <summary>
    /// Defines a device that can draw barcodes.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public interface IDrawingDevice
    {
        /// <summary>
        /// Measures the size of a string.
        /// </summary>
        /// <param name="text"> String to be measured.</param>
        /// <returns> Returns the size of the string.</returns>
        Size MeasureString(string text);

        /// <summary>
        /// Draws a rectangle filled with the current color.
        /// </summary>
        /// <param name="bounds">The rectangle to be filled.</param>
        void FillRectangle(Rect bounds);

        /// <summary>
        /// Draws a rectangle.
        /// </summary>
        /// <param name="bounds">Bounds of the rectangle.</param>
        /// <param name="strokeThickness"> Stroke thickness.</param>
        /// <param name="stroke">Stroke color.</param>
        void DrawRectangle(Rect bounds, int strokeThickness, Color stroke);

        /// <summary>
        /// Draws a string.
        /// </summary>
        /// <param name="text">String to be drawn.</param>
        /// <param name="point">Location of the string.</param>
        void DrawString(string text, Point point);

        /// <summary>
        /// Draws a polygon filled with the current color.
        /// </summary>
        /// <param name="bounds">List of points of the polygon.</param>
        void FillPolygon(Point[] bounds);

        /// <summary>
        /// Draws an ellipse filled with the current color.
        /// </summary>
        /// <param name="center">Center of the ellipse.</param>
        /// <param name="rx">Radius of the ellipse on the horizontal direction.</param>
        /// <param name="ry">Radius of the ellipse on the vertical direction. </param>
        /// <param name="width">The width of the ellipse's outline.</param>
        void DrawEllipse(Point center, double rx, double ry, double width);
    }
}
