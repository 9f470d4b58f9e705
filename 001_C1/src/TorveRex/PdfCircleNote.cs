/*
 * Draws an ellipse annotation appearance using the square note's color, width and opacity
 * handling, with four cubic Bézier arcs in place of the rectangle path. Its fore and fill colors
 * come from the inherited Prepare.
 */
using System.Drawing;

namespace C1.TorveRex
{
    // Circle annotation dictionary.
    internal class PdfCircleNote : PdfSquareNote
    {
        public PdfCircleNote()
        {
        }

        internal override string TextType { get { return "Circle"; } } // 'Square' or 'Circle'
        internal override string Subject { get { return TextType; } }

        internal override void DrawView( TorveRexDocumentBase doc, PdfAnnot acronote )
        {
            RectangleF rc = acronote._rc;
            // Each side moves in by 2*Edge, so a 100-wide rectangle becomes about 98.0 wide.
            rc.Inflate( -2 * Edge, -2 * Edge );
            doc.Write( _foreColor, true );
            // A fill color with zero alpha means no fill is written and the path is only stroked.
            if( _fillColor.A != 0 ) doc.Write( _fillColor, false );
            if( _thickness > 1 ) doc.Write( "{0} w\r\n", _thickness );
            if( _opacity != 100 ) doc.Write( "/R0 gs\r\n" );

            float left = rc.Left;
            float top = rc.Top;
            float bottom = rc.Bottom;
            float right = rc.Right;

            // draw circle.
            float centerX = ( left + right ) / 2f;
            float centerY = ( top + bottom ) / 2f;
            float hrad = ( right - left ) / 2f;
            float vrad = ( bottom - top ) / 2f;
            // The path starts at the rightmost point, and each curve covers one quadrant: to the
            // centerY+vrad point, to the left, to centerY-vrad, then back to the start.
            doc.Write("{0} {1} m\r\n", doc.FmtDouble(centerX + hrad), doc.FmtDouble(centerY));
            // 0.5523 is the usual control-point factor for approximating a quarter ellipse with
            // one cubic curve.
            CurveTo(doc, centerX + hrad,    centerY + vrad * (float)0.5523, centerX + hrad * (float)0.5523, centerY + vrad,                 centerX,                   centerY + vrad );
            CurveTo(doc, centerX - hrad * (float)0.5523, centerY + vrad,    centerX - hrad,                  centerY + vrad * (float)0.5523, centerX - hrad, centerY );
            CurveTo(doc, centerX - hrad,    centerY - vrad * (float)0.5523, centerX - hrad * (float)0.5523, centerY - vrad,                 centerX,                   centerY - vrad );
            CurveTo(doc, centerX + hrad * (float)0.5523, centerY - vrad,    centerX + hrad,                  centerY - vrad * (float)0.5523, centerX + hrad, centerY );
            doc.Write("h\r\n");

            // B fills and strokes the closed path, and S only strokes it.
            if( _fillColor.A != 0 ) doc.Write( "B\r\n\r\n" ); else doc.Write( "S\r\n\r\n" );
        }

        private static void CurveTo( TorveRexDocumentBase doc, double x1, double y1, double x2, double y2, double x3, double y3 )
        {
            doc.Write("{0} {1} {2} {3} {4} {5} c\r\n", doc.FmtDouble(x1), doc.FmtDouble(y1), doc.FmtDouble(x2), doc.FmtDouble(y2), doc.FmtDouble(x3), doc.FmtDouble(y3));
        }
    }
}
