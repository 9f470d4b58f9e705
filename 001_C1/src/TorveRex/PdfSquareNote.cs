/*
 * Draws a rectangle annotation appearance, inset from the annotation bounds, and registers both
 * its fore and fill colors as graphics states in Prepare. The circle note reuses this Prepare and
 * Edge.
 */
using System.Drawing;

namespace C1.TorveRex
{
    // Square annotation dictionary.
    internal class PdfSquareNote : PdfRectNote
    {
        internal const float Edge = 0.500153f; // graph edge width.

        public PdfSquareNote()
        {
        }

        internal override string TextType { get { return "Square"; } }
        /// <summary>
        /// The subject text differs from the "Square" type name.
        /// </summary>
        internal override string Subject { get { return "Rectangle"; } }

        internal override void Prepare( TorveRexDocumentBase doc )
        {
            doc.SetGraphicsState( _foreColor );
            doc.SetGraphicsState( _fillColor );
        }

        internal override void DrawView( TorveRexDocumentBase doc, PdfAnnot acronote )
        {
            RectangleF rc = acronote._rc;
            rc.Inflate( -2 * Edge, -2 * Edge );
            doc.Write( _foreColor, true );
            if( _fillColor.A != 0 ) doc.Write( _fillColor, false );
            if( _thickness > 1 ) doc.Write( "{0} w\r\n", _thickness );
            if( _opacity != 100 ) doc.Write( "/R0 gs\r\n" );
            // The re operator takes the corner, then the width and height of the inset rectangle.
            doc.Write("{0} {1} {2} {3} re\r\n", doc.FmtDouble(rc.Left), doc.FmtDouble(rc.Top), doc.FmtDouble(rc.Width), doc.FmtDouble(rc.Height));
            // A fill color with zero alpha makes this stroke only, and any other alpha fills and
            // strokes.
            if( _fillColor.A != 0 ) doc.Write( "B\r\n\r\n" ); else doc.Write( "S\r\n\r\n" );
        }
    }
}
