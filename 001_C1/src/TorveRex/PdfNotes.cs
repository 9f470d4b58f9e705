/*
 * Annotation models for PDF notes: the base class holds contents, line thickness, colors, opacity
 * and popup state, with clamped setters. Rectangular notes add a fill color. A text note registers
 * graphics states for its border and fill colors in Prepare. DrawView then paints a bordered box
 * and draws the contents clipped to it.
 */
using System;
using System.ComponentModel;
using System.Drawing;


namespace C1.TorveRex
{
    internal abstract class PdfNoteBase
    {
        internal string _contents;
        internal int _thickness;
        internal Color _foreColor;
        internal float _opacity;
        internal bool _popupOpen;

        /// <summary>
        /// Also serves as the default Subject.
        /// </summary>
        internal abstract string TextType { get; }

        internal abstract void Prepare(TorveRexDocumentBase doc);
        internal abstract void DrawView(TorveRexDocumentBase doc, PdfAnnot acronote);

        [EditorBrowsable(EditorBrowsableState.Never)]
        protected PdfNoteBase()
        {
            // Defaults to opaque red and thickness 1; opacity stays 0 unless a subclass sets it.
            _foreColor = Color.FromArgb(255, 255, 0, 0);
            _thickness = 1;
        }

        public int Thickness
        {
            get { return _thickness; }
            // Clamped to 1..12, e.g. 20 becomes 12 and 0 becomes 1.
            set { _thickness = Math.Max(1, Math.Min(value, 12)); }
        }

        public Color ForeColor
        {
            get { return _foreColor; }
            set { _foreColor = value; }
        }

        public virtual float Opacity
        {
            // Clamped to 0..100 on both get and set, because subclasses write _opacity directly;
            // 150 reads back as 100.
            get { return Math.Max(0, Math.Min(_opacity, 100)); }
            set { _opacity = Math.Max(0, Math.Min(value, 100)); }
        }
        public virtual string Contents
        {
            // Never returns null.
            get { return (_contents == null) ? string.Empty : _contents; }
            set { _contents = value; }
        }
        public virtual bool PopupOpen
        {
            get { return _popupOpen; }
            set { _popupOpen = value; }
        }

        internal virtual string Subject { get { return TextType; } }
    }

    // annotation with rectangular location
    internal abstract class PdfRectNote: PdfNoteBase
    {
        internal Color _fillColor;

        [EditorBrowsable(EditorBrowsableState.Never)]
        protected PdfRectNote()
        {
            // Rectangle notes default to a fully transparent white fill at opacity 100.
            _fillColor = Color.FromArgb(0, 255, 255, 255);
            _opacity = 100;
        }

        public Color FillColor
        {
            get { return _fillColor; }
            set { _fillColor = value; }
        }
    }

    internal class PdfTextNote : PdfRectNote
    {
        internal Font _font;
        internal Color _borderColor;
        internal StringAlignment _align;

        public PdfTextNote()
        {
            // Text notes default to black text and border on an opaque yellow fill.
            _foreColor  = Color.FromArgb(255, 0, 0, 0);
            _borderColor = Color.FromArgb(255, 0, 0, 0);
            _fillColor  = Color.FromArgb(255, 255, 255, 0);
            _align = StringAlignment.Near;
        }

        public Font Font
        {
            get { return _font; }
            set { _font = value; }
        }

        public Color BorderColor
        {
            get { return _borderColor; }
            set { _borderColor = value; }
        }

        public StringAlignment Alignment
        {
            get { return _align; }
            set { _align = value; }
        }

        internal override string TextType { get { return "FreeText"; } }
        internal override string Subject { get { return "Text Box"; } }

        internal override void Prepare(TorveRexDocumentBase doc)
        {
            doc.SetGraphicsState(_borderColor);
            doc.SetGraphicsState(_fillColor);
        }

        internal override void DrawView(TorveRexDocumentBase doc, PdfAnnot acronote)
        {
            RectangleF rc = acronote._rc;
            // Shrinks the box by about one unit on each side, inside the annotation rectangle.
            rc.Inflate(-1.000306f, -1.000306f);

            doc.Write(_borderColor, true, "0");
            doc.Write(_fillColor, false);
            // Line width is written only above 1; otherwise the current width is used.
            if (_thickness > 1)
            {
                doc.Write("{0} w\r\n", _thickness);
            }
            doc.Write("{0} {1} {2} {3} re\r\n", doc.FmtDouble(rc.Left), doc.FmtDouble(rc.Top), doc.FmtDouble(rc.Width), doc.FmtDouble(rc.Height));
            // B fills and strokes the rectangle in one step.
            doc.Write("B\r\n");

            // The clip and text colour sit between q and Q, so they end with this note.
            doc.Write("q\r\n");
            doc.Write("1 0 0 1 0 0 cm\r\n");
            doc.Write("{0} {1} {2} {3} re\r\n", doc.FmtDouble(rc.Left), doc.FmtDouble(rc.Top), doc.FmtDouble(rc.Width), doc.FmtDouble(rc.Height));
            doc.Write("W\r\n");
            doc.Write("n\r\n");

            doc.Write(_foreColor, false, "0");
            // Text is written only for non-empty contents, wrapped in BT/ET.
            if (!string.IsNullOrEmpty(_contents))
            {
                doc.Write("BT\r\n");
                acronote.DrawText(doc as TorveRexDocument, rc, _contents, true);
                doc.Write("ET\r\n");
            }

            doc.Write("Q\r\n");
        }
    }
}
