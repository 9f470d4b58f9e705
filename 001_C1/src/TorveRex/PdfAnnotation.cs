/*
 * Writes PDF annotation objects: a plain text comment, and markup notes that carry a popup, an
 * appearance form and an optional border width. PdfAnnot.Write refers to later objects by offsets
 * from its own number, so BeginObj must hand out consecutive numbers. The objects must come in a
 * fixed order: the annotation, a page references array for the first annotation of a page, the
 * popup, the appearance form, then the width dictionary when Thickness exceeds 1. The appearance
 * stream is built by redirecting the document writer into memory while the note draws itself, and
 * DrawText and TextOut place the glyphs one at a time.
 */
using C1.Zip;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;

namespace C1.TorveRex {
  // base class for PDF annotations
  internal abstract class PdfAnnotation {
    internal int _objID;
    internal RectangleF _rc;
    internal PdfPage _page;
    /// <summary>
    /// Stays -1 until the collection's Resolve finds the page in the document.
    /// </summary>
    internal int _pageIndex;

    internal PdfAnnotation(PdfPage page, RectangleF rc) {
      _rc = rc;
      _page = page;
      _pageIndex = -1;
    }

    internal abstract void Prepare(TorveRexDocumentBase doc);
  }

  internal class PdfComment : PdfAnnotation {
    internal CommentState _state;
    internal DateTime _creation;
    internal DateTime _modified;
    internal Color _backColor;
    internal string _contents;
    internal PdfNoteBase _node;

    internal PdfComment(string contents, CommentState state, PdfNoteBase note, PdfPage page, RectangleF rc)
      : base(page, rc) {
      _creation = _modified = DateTime.Now;
      // Opaque yellow: alpha 255, red 255, green 255, blue 0.
      _backColor = Color.FromArgb(255, 255, 255, 0);
      _contents = contents;
      _state = state;
      _node = note;
    }

    internal override void Prepare(TorveRexDocumentBase doc) {
    }

    internal void Write(TorveRexDocumentBase doc) {
      _objID = doc.BeginObj("Comment annotation");
      doc.BeginDict();
      doc.AddDictEntry("Type", "/Annot");
      doc.AddDictEntry("Subtype", "/Text");
      doc.Write("/Rect [{0} {1} {2} {3}]\r\n", doc.FmtDouble(_rc.Left), doc.FmtDouble(_rc.Top), doc.FmtDouble(_rc.Right), doc.FmtDouble(_rc.Bottom));
      doc.EndDict();
      doc.EndObj();

    }
  }

  internal class PdfAnnot : PdfAnnotation {
    internal DateTime _creation;
    internal DateTime _modified;
    internal PdfNoteBase _note;
    internal PdfFont _font;
    /// <summary>
    /// Set for every annotation on a page once the first of them writes the page references array,
    /// so later ones on that page skip it.
    /// </summary>
    internal bool _used;

    internal PdfAnnot(PdfNoteBase note, PdfPage page, RectangleF rc)
      : base(page, rc) {
      _creation = _modified = DateTime.Now;
      _note = note;
    }

    /// <summary>
    /// Delegates to the note so it can get ready before writing; the collection's Resolve calls
    /// this.
    /// </summary>
    internal override void Prepare(TorveRexDocumentBase doc) {
      if (_note != null)
        _note.Prepare(doc);
    }

    internal void Write(TorveRexDocumentBase doc) {
      // isNew is read before the loop below marks this annotation used; it decides whether the
      // references array sits at _objID + 1, which shifts every later offset by one.
      bool isNew = !_used;
      _objID = doc.BeginObj(string.Format("{0} annotation", _note.TextType));
      doc.BeginDict();
      // PDF date string: the ':' in the zzz offset becomes an apostrophe and one more is appended,
      // so +02:00 turns into +02'00'.
      doc.AddDictEntry("CreationDate", "D:" + _creation.ToString("yyyyMMddHHmmsszzz").Replace(':', '\'') + "'", true);
      doc.Write("/Rect [{0} {1} {2} {3}]\r\n", doc.FmtDouble(_rc.Left), doc.FmtDouble(_rc.Top), doc.FmtDouble(_rc.Right), doc.FmtDouble(_rc.Bottom));
      Guid annotationId = Guid.NewGuid();
      doc.AddDictEntry("NM", annotationId.ToString("D"), true); // should be unique
      doc.AddDictEntry("Subtype", string.Format("/{0}", _note.TextType));
      if (_note.Thickness > 1)
        doc.AddDictEntry("BS", doc.FmtReference(_objID + (isNew ? 4 : 3)));
      if (_note._opacity != 100)
        doc.AddDictEntry("CA", doc.FmtDouble(_note._opacity / 100F));
      // IC goes only to rectangle notes that are not text notes; text notes take C from FillColor,
      // all others from ForeColor.
      if (_note is PdfRectNote && !(_note is PdfTextNote))
        doc.AddDictEntry("IC", string.Format("[{0}]", doc.FmtColor(((PdfRectNote)_note).FillColor)));
      if (_note is PdfTextNote)
        doc.AddDictEntry("C", string.Format("[{0}]", doc.FmtColor(((PdfTextNote)_note).FillColor)));
      else
        doc.AddDictEntry("C", string.Format("[{0}]", doc.FmtColor(_note.ForeColor)));
      doc.AddDictEntry("F", "4");
      if (!string.IsNullOrEmpty(_note.Contents))
        doc.AddDictEntry("Contents", _note.Contents, true);
      // Line endpoints are written only when doc is a TorveRexDocument, after ConvertCoordinates
      // maps them.
      if (doc is TorveRexDocument && _note is PdfLineNote) {
        var begin = ((TorveRexDocument)doc).ConvertCoordinates(((PdfLineNote)_note).Begin);
        var end = ((TorveRexDocument)doc).ConvertCoordinates(((PdfLineNote)_note).End);
        doc.Write("/L [{0} {1} {2} {3}]\r\n", doc.FmtDouble(begin.X), doc.FmtDouble(begin.Y), doc.FmtDouble(end.X), doc.FmtDouble(end.Y));
      }
      doc.AddDictEntry("M", "D:" + _modified.ToString("yyyyMMddHHmmsszzz").Replace(':', '\'') + "'", true);
      doc.AddDictEntry("T", Environment.UserName, true);
      doc.AddDictEntry("Subj", _note.Subject, true);
      if (_note is PdfTextNote) {
        var pdfNote = (PdfTextNote)_note;
        var font = pdfNote.Font;
        // Without a font, the DA and DS strings fall back to Helv at 12.
        var fontName = font != null ? font.Name : "Helv";
        var fontSize = font != null ? font.Size : 12;
        doc.AddDictEntry("DA", string.Format("{0}/{1} {2} Tf", doc.GetColorText(pdfNote.BorderColor, false), fontName,
          doc.FmtDouble(fontSize)), true);
        string textAlign;
        switch (pdfNote.Alignment) {
          case StringAlignment.Center:
            textAlign = "center";
            break;
          case StringAlignment.Far:
            textAlign = "right";
            break;
          default:
            textAlign = "left";
            break;
        }
        var sb = new StringBuilder();
        sb.AppendFormat("font: {0} {1}pt; ", fontName, fontSize.ToString("F01", CultureInfo.InvariantCulture));
        // ToArgb gives AARRGGBB, and dropping the first two hex digits keeps RRGGBB, so opaque red
        // writes color:#FF0000; F01 gives one decimal, so 12 becomes 12.0.
        sb.AppendFormat("text-align:{0}; color:#{1} ", textAlign, pdfNote.ForeColor.ToArgb().ToString("X8").Substring(2));
        doc.AddDictEntry("DS", sb.ToString(), true);
      }
      if (_note is PdfRectNote)
        doc.Write("/RD [{0} {0} {0} {0}]\r\n", doc.FmtDouble(0.5001530051231384));
      doc.AddDictEntry("Type", "/Annot");
      // Popup and form offsets follow the same layout: popup at +2 and form at +3 when the
      // references array was written, otherwise +1 and +2.
      doc.AddDictEntry("Popup", doc.FmtReference(_objID + (isNew ? 2 : 1)));
      doc.AddDictEntry("AP", string.Format("<</N {0}>>", doc.FmtReference(_objID + (isNew ? 3 : 2))));
      doc.EndDict();
      doc.EndObj();

      if (isNew) {
        //write references for all other PdfAnnots belonging to the PdfPage this note is assigned to
        int objCurr = doc.BeginObj(string.Format("{0} page annotation references", _pageIndex));
        // Gathers the annotations from doc._annots that share this page and marks them used, so
        // none of them writes another array.
        var pageAnnotations = new List<PdfAnnot>();
        foreach (var annot in doc._annots) {
          if (annot._page == _page) {
            pageAnnotations.Add(annot);
            annot._used = true;
          }
        }
        var sb = new StringBuilder("[");
        // The entries assume this annotation is the first of its page in doc._annots and the rest
        // follow it with no other objects between. For thin notes with this one at 10: array 11,
        // popup 12, form 13, so the entries are 10 12; objCurr then becomes 14, and the next note
        // adds 14 15.
        for (int i = 0; i < pageAnnotations.Count; i++) {
          if (i == 0)
            sb.Append(doc.FmtReference(objCurr - 1)).Append(' ').Append(doc.FmtReference(objCurr + 1));
          else
            sb.Append(' ').Append(doc.FmtReference(objCurr)).Append(' ').Append(doc.FmtReference(objCurr + 1));
          // Each note takes an annotation, a popup and a form, plus a width dictionary when
          // Thickness > 1; objCurr starts on the array, so the first step also covers it.
          objCurr += (pageAnnotations[i]._note.Thickness > 1 ? 4 : 3);
        }
        sb.Append("]\r\n");
        doc.Write(sb.ToString());
        doc.EndObj();
      }

      // Popup
      doc.BeginObj(string.Format("{0} annotation popup", _note.TextType));
      doc.BeginDict();
      var pageRect = doc.PageRectangle;
      var x = pageRect.Right;
      // The popup is 180 by 120 at the page rectangle's right edge; with rc.Top 100 and page
      // bottom 800, y = min(7.75, 680) = 7.75.
      var y = Math.Min(_rc.Top - 92.25F, pageRect.Bottom - 120);
      var popupRect = new RectangleF(x, y, 180, 120);
      doc.Write("/Rect [{0} {1} {2} {3}]\r\n", doc.FmtDouble(popupRect.Left), doc.FmtDouble(popupRect.Top), doc.FmtDouble(popupRect.Right), doc.FmtDouble(popupRect.Bottom));
      doc.AddDictEntry("Subtype", "/Popup");
      doc.AddDictEntry("Parent", doc.FmtReference(_objID));
      doc.AddDictEntry("F", "28");
      doc.AddDictEntry("Open", _note.PopupOpen ? "true" : "false");
      doc.AddDictEntry("Type", "/Annot");
      doc.EndDict();

      doc.EndObj();

      // View
      WriteView(doc, false);

      // Only notes thicker than 1 get this last object, which matches the BS reference and the
      // 4-versus-3 step in the references loop.
      if (_note.Thickness > 1) {
        doc.BeginObj(string.Format("{0} annotation thickness", _note.TextType));
        doc.BeginDict();
        doc.AddDictEntry("W", doc.FmtDouble(_note.Thickness));
        doc.EndDict();
        doc.EndObj();
      }
    }

    void WriteView(TorveRexDocumentBase doc, bool active) {
      var data = GetData(doc as TorveRexDocument, active);
      // Length is the byte count GetData returns, which is already compressed when IsCompressed,
      // matching the Filter entry.
      int objView = doc.BeginObj("Form view (acrofield)");
      doc.BeginDict();
      doc.AddDictEntry("Subtype", "/Form");
      doc.AddDictEntry("Length", data.Length);
      if (doc.IsCompressed)
        doc.AddDictEntry("Filter", "/FlateDecode");
      // Matrix translates the form by minus the annotation rectangle's Left and Top; the same
      // rectangle is the BBox.
      doc.AddDictEntry("Matrix", string.Format("[1.0 0.0 0.0 1.0 {0} {1}]", doc.FmtDouble(-_rc.Left),
        doc.FmtDouble(-_rc.Top)));
      var sb = new StringBuilder();
      if (_note is PdfTextNote) {
        // Text notes name their font F plus its position in doc._fonts and refer to its font
        // object, so _font must be set before writing.
        sb.AppendFormat("/Font<</F{0} {1}>>/ProcSet[/PDF/Text]", doc._fonts.IndexOf(_font),
          doc.FmtReference(_font._objID));
      } else {
        sb.Append("/ProcSet[/PDF]");
      }
      sb.Append("/ExtGState<<");
      if (_note._opacity != 100) // note: opacity is transparent when < 100
        sb.AppendFormat("/R0<</CA {0}/ca {0}/AIS false/Type/ExtGState>>", doc.FmtDouble(_note.Opacity / 100F));
      int iref;
      // GetTextList appends the document's graphics states and returns iref; when iref is positive
      // and a conformance level is set, DevRGBCS refers to object iref + 1.
      sb.Append(doc._gss.GetTextList(out iref)).Append(">>");
      if (iref > 0 && doc.ConformanceLevel != PdfConformanceLevel.None)
        sb.AppendFormat("/ColorSpace<</DevRGBCS {0}>>", doc.FmtReference(iref + 1));
      sb.Insert(0, "<<").Append(">>");
      doc.AddDictEntry("Resources", sb.ToString());
      doc.AddDictEntry("Type", "/XObject");
      doc.AddDictEntry("BBox", string.Format("[{0} {1} {2} {3}]", doc.FmtDouble(_rc.Left), doc.FmtDouble(_rc.Top), doc.FmtDouble(_rc.Right), doc.FmtDouble(_rc.Bottom)));
      doc.AddDictEntry("FormType", 1);
      doc.EndDict();
      doc.WriteStream(objView, data);
      doc.EndObj();
    }

    byte[] GetData(TorveRexDocument doc, bool active) {
      // Converts the drawn text to bytes and, when the document is compressed, deflates them with
      // C1ZStreamWriter.
      var data = C1.Util.FontSubSet.GetDefaultBytes(GetTextData(doc));
      if (doc.IsCompressed) {
        using (var ms = new MemoryStream()) {
          using (var zs = new C1ZStreamWriter(ms)) {
            zs.Write(data, 0, data.Length);
            zs.Flush();
          }
          // ToArray is taken after the writer's using block ends, so output it emits on disposal
          // is included; MemoryStream.ToArray also works after the stream is closed.
          data = ms.ToArray();
        }
      }
      return data;
    }

    string GetTextData(TorveRexDocument doc) {
      MemoryStream ms = new MemoryStream();
      // Swaps the document's writer for one over a memory stream so everything DrawView writes
      // through doc._sw is captured; finally restores the original even when drawing throws.
      StreamWriter newSW = doc._sw;
      doc._sw = new StreamWriter(ms);
      try {
        _note.DrawView(doc, this);
        doc._sw.Flush();
        var data = ms.ToArray();
        return C1.Util.FontSubSet.GetDefaultString(data);
      } finally {
        doc._sw.Dispose();
        doc._sw = newSW;
        ms.Dispose();
      }
    }

    /// <summary>
    /// Lays out text in rc line by line with per-glyph positioning. Returns 0 for an empty
    /// rectangle, the index just past the last drawn character when the text ends or the next line
    /// would not fit, or int.MaxValue if the loop ends without that stop.
    /// </summary>
    internal int DrawText(TorveRexDocument doc, RectangleF rc, string text, bool drawFont) {
      if (rc.Width <= 0 || rc.Height <= 0)
        return 0;
      var font = _font.Font;
      if (drawFont) {
        if (font == null)
          font = new Font(_font.FaceName.Trim(' ', '/'), 12, FontStyle.Regular);
        doc.SetFont(font);
        doc.Write(doc._cmdFont);
      }
      var sf = new StringFormat(StringFormat.GenericDefault);
      sf.FormatFlags |= StringFormatFlags.NoWrap;
      // Vertical alignment is fixed to Center, so the centering branch below always applies.
      sf.LineAlignment = StringAlignment.Center;
      sf.Alignment = _note is PdfTextNote ? ((PdfTextNote)_note).Alignment : StringAlignment.Near;
      var pt0 = new PointF(rc.X, rc.Bottom);
      // Each point holds a line's start index in X and its length in Y, as the Substring call
      // reads them.
      var pts = doc.BreakLines(text, font, rc, sf, 0);
      var lineHeight = doc.GetLineSpacing(font);
      double baseHeight;
      if (_font != null && _font.Height > 0) {
        var metricsHeight = _font.Height;
        var metricsAscent = _font.Ascent;
        var metricsInternalLeading = _font.ExternalLeading;
        // Baseline offset: lineHeight 12, ascent 800, leading 0 and height 1000 give 9.6; a 14 pt
        // font exceeds 4/3 of 9.6, which is 12.8, so 14 is used.
        baseHeight = lineHeight * ((float)(metricsAscent + metricsInternalLeading) / (float)(metricsHeight + metricsInternalLeading));
        // if font height > metrics height, use increased height (GDI+)
        if (font.Size > 4D * baseHeight / 3D)
          baseHeight = font.Size;
      } else
        baseHeight = font != null ? font.Size : 10;
      if (sf.LineAlignment != StringAlignment.Near) {
        var totalHeight = pts.Length * lineHeight;
        var dy = rc.Height - totalHeight;
        if (dy > 0)
          switch (sf.LineAlignment) {
            case StringAlignment.Center:
              // Starting from rc.Bottom: rc.Height 40 with two 12-unit lines gives dy 16, so pt0.Y
              // decreases by 8.
              pt0.Y -= dy / 2.0F;
              break;
            case StringAlignment.Far:
              pt0.Y -= dy;
              break;
          }
      }
      var ptLineStart = pt0.X;
      var y = pt0.Y;
      var isFirstLine = false;
      int lastChar = int.MaxValue;
      foreach (PointF p in pts) {
        if (isFirstLine) {
          // Every line after the first closes the text object and opens a new one so its relative
          // Td moves start fresh; the font command is repeated there.
          doc.Write("ET\r\n");
          doc.Write("BT\r\n");
          if (drawFont)
            doc.Write(doc._cmdFont);
        }
        isFirstLine = true;
        var isLastLine = p.X + p.Y >= text.Length;
        // A line is trimmed by GetTrimmedString and ends the loop when it is the last, or when
        // pt0.Y minus one line height falls below rc.Y plus the font size (10 without a font).
        var doesNotFit = pt0.Y - lineHeight < rc.Y + (font != null ? font.Size : 10);
        // calculate trimmed string
        var parsedStr = text.Substring((int)p.X, (int)p.Y);
        if (isLastLine || doesNotFit) {
          parsedStr = doc.GetTrimmedString(parsedStr, isLastLine, font, rc.Width, sf);
        }
        float textWidth = 0;
        SortedList<float, string> charArray = new SortedList<float, string>();
        //Calculates the zero point. This can be used to adjust the sum problem.
        float zeroPointWidth = doc.MeasureString("[]", font).Width;
        for (int i = 0; i < parsedStr.Length; i++) {
          String subStr = parsedStr.Substring(i, 1);
          //Have to use MeasureString because Fontmetrics messes it up
          charArray.Add(textWidth, parsedStr.Substring(i, 1));
          textWidth += doc.MeasureString(string.Format("[{0}]", subStr), font).Width - zeroPointWidth;
        }
        // calculating pt0.X coordinate depending on an alignment
        if (sf.Alignment != StringAlignment.Near) {
          switch (sf.Alignment) {
            case StringAlignment.Center:
              pt0.X += (rc.Width - textWidth) / 2;
              break;
            case StringAlignment.Far:
              pt0.X += rc.Width - textWidth;
              break;
          }
        }
        foreach (float key in charArray.Keys) {
          string value = charArray[key];
          // Td moves relative to the start of the current line, so after the first glyph each move
          // is the previous glyph's width, with Y set to baseHeight so TextOut's subtraction
          // leaves 0. Offsets 0, 6, 13 give moves (pt0.X, pt0.Y - baseHeight), (6, 0), (7, 0).
          if (key > 0)
            pt0 = new PointF(key - textWidth, (float)baseHeight);
          textWidth = key;
          TextOut(doc, value, pt0, font.Size, (float)baseHeight);

        }
        // to account interline space
        y -= lineHeight;
        // Resets X and steps Y down one line height for the next text object.
        pt0.X = ptLineStart;
        pt0.Y = y;
        if (isLastLine || doesNotFit) {
          lastChar = (int)(p.X + p.Y);
          break;
        }
      }
      return lastChar;
    }

    void TextOut(TorveRexDocumentBase doc, string text, PointF pt, float fontSize, float baseHeight) {
      if (text == null || text.Length == 0)
        return;
      text = TorveRexDocument.Tabulation(text);
      pt.Y -= baseHeight;
      // Writes one Td move and one hex string made from the first two bytes of TextToBytes, with
      // 00 added when there is only one byte.
      string pts = string.Format("{0} {1} Td\r\n", doc.FmtDouble(pt.X), doc.FmtDouble(pt.Y));
      string cmd = " Tj\r\n";
      doc.Write(pts);
      var tmp = doc.TextToBytes(text, false);
      doc.Write(string.Format("<{0}{1}>", tmp[0].ToString("X2"), tmp.Length > 1 ? tmp[1].ToString("X2") : "00"));
      doc.Write(cmd);
    }

    /// <summary>
    /// Bounding box of two points grown by 5.5 on every side: (10, 20) and (30, 5) give left 4.5,
    /// top -0.5, width 31, height 26.
    /// </summary>
    internal static RectangleF GetRectangle(PointF pt1, PointF pt2) {
      const float dlt = 5.5F;
      float left = Math.Min(pt1.X, pt2.X) - dlt;
      float top = Math.Min(pt1.Y, pt2.Y) - dlt;
      float right = Math.Max(pt1.X, pt2.X) + dlt;
      float bottom = Math.Max(pt1.Y, pt2.Y) + dlt;
      return new RectangleF(left, top, right - left, bottom - top);
    }
  }
}
