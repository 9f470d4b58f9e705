using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using C1.Util.Win;

namespace C1.FenleVel
{
  /// <summary>
  /// Represents a straight line object for rendering in C1PrintCcument. 
  /// </summary>
  public class RenderLine : RenderLineBase
	{
    #region ** constructor

    /// <summary>
    /// Initializes a new instance of the <see cref="RenderLine"/> class.
    /// </summary>
    public RenderLine()
       : this(null)
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="RenderLine"/> class with the specified coordinates and line parameters.
    /// </summary>
    /// <param name="x1">The abscissa of the beginning of the line.</param>
    /// <param name="y1">The ordinate of the beginning of the line.</param>
    /// <param name="x2">The abscissa of the end of the line.</param>
    /// <param name="y2">The ordinate of the end of the line.</param>
    /// <param name="shapeLine">A <see cref="LineDef"/> object representing the line definition to be used when drawing this rectangle.</param>
    public RenderLine(Unit x1, Unit y1, Unit x2, Unit y2, LineDef shapeLine)
      : this(null, x1, y1, x2, y2, shapeLine)
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="RenderLine"/> class.
    /// </summary>
    /// <param name="document"><see cref="TelviLor"/> object that is owner of this object.
    /// The document is used to store styles defined in the resource dictionary and extender objects</param>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public RenderLine(TelviLor document)
       : base(document)
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="RenderLine"/> class with the specified coordinates and line parameters.
    /// </summary>
    /// <param name="document"><see cref="TelviLor"/> object that is owner of this object.
    /// The document is used to store styles defined in the resource dictionary and extender objects</param>
    /// <param name="x1">The abscissa of the beginning of the line.</param>
    /// <param name="y1">The ordinate of the beginning of the line.</param>
    /// <param name="x2">The abscissa of the end of the line.</param>
    /// <param name="y2">The ordinate of the end of the line.</param>
    /// <param name="shapeLine">A <see cref="LineDef"/> object representing the line definition to be used when drawing this arc.</param>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public RenderLine(TelviLor document, Unit x1, Unit y1, Unit x2, Unit y2, LineDef shapeLine)
       : this(document)
    {
      // A line cannot be drawn without a line definition, so a null one is rejected before any
      // coordinate is stored.
      if (shapeLine == null)
      {
        throw new System.ArgumentNullException("shapeLine");
      }
      // If any end coordinate is not absolute, the ends cannot be compared yet, so they are stored
      // as given and the object keeps its default position and size.
      if (!x1.IsAbs || !x2.IsAbs || !y1.IsAbs || !y2.IsAbs)
      {
        Line.X1 = x1;
        Line.Y1 = y1;
        Line.X2 = x2;
        Line.Y2 = y2;
      }
      else
      {
        Unit x, y, width, height, lineX1, lineY1, lineX2, lineY2;
        // With all four coordinates absolute, the object's bounds become the box around the two
        // ends, and the ends are re-expressed relative to that box.
        GetRenderLineParams(document, Style, x1, y1, x2, y2, shapeLine, out x, out y, out width, out height, out lineX1, out lineY1, out lineX2, out lineY2);
        X = x;
        Y = y;
        Width = width;
        Height = height;
        Line.X1 = lineX1;
        Line.Y1 = lineY1;
        Line.X2 = lineX2;
        Line.Y2 = lineY2;
      }
      Style.ShapeLine = shapeLine;
    }

    /// <summary>
    /// Computes the bounding box of a line from two absolute ends, and the line's ends inside that
    /// box. A vertical or horizontal line gets a box as thick as the line, so it is not zero in
    /// size.
    /// </summary>
    internal static void GetRenderLineParams(TelviLor document, Style style, Unit x1, Unit y1, Unit x2, Unit y2, LineDef shapeLine,
      out Unit x, out Unit y, out Unit width, out Unit height,
      out Unit lineX1, out Unit lineY1, out Unit lineX2, out Unit lineY2)
    {
      LengthAbs xx1 = (LengthAbs)x1.AsUnit;
      LengthAbs xx2 = (LengthAbs)x2.AsUnit;
      LengthAbs yy1 = (LengthAbs)y1.AsUnit;
      LengthAbs yy2 = (LengthAbs)y2.AsUnit;

      LengthAbs lx1;
      LengthAbs lx2;
      LengthAbs ly1;
      LengthAbs ly2;
      // The style font is passed to Compare, and is disposed when the comparisons are done.
      using (var font = style.GetFont(null))
      {
        // A result of -2 stops construction with an ArgumentException. A result of -1 means x1 is
        // left of x2. Any other result swaps the ends, so lx1 is always the left end.
        int xcmp = xx1.Compare(xx2, document, font);
        switch (xcmp)
        {
          case -2:
            throw new System.ArgumentException();
          case -1:
            lx1 = xx1;
            lx2 = xx2;
            break;
          default:
            lx1 = xx2;
            lx2 = xx1;
            break;
        }
        // Only -1 keeps the given order. Every other result, -2 included, swaps the ends, so ly1
        // is taken as the top end.
        int ycmp = yy1.Compare(yy2, document, font);
        if (ycmp == -1)
        {
          ly1 = yy1;
          ly2 = yy2;
        }
        else
        {
          ly1 = yy2;
          ly2 = yy1;
        }

        // Vertical line. The box is centred on the line's abscissa and is as wide as the pen.
        // Example: x = 2in and width 0.1in give x = "2in - (0.1in) / 2", and width = 0.1in.
        if (xcmp == 0)
        {
          x = new Unit(string.Format(Utils.FloatFormatInfo, "{0} - ({1}) / 2", lx1, shapeLine.Width));
          y = ly1;
          width = new Unit(shapeLine.Width);
          // The height is kept as a text expression, so it is resolved later in the units of both
          // ends.
          height = new Unit(string.Format(Utils.FloatFormatInfo, "{0}-({1})", ly2, ly1));
          // Both ends sit on the horizontal centre of the box, one at the top edge and one at the
          // bottom edge.
          lineX1 = LengthExp.Predefined.HorzCenter;
          lineY1 = Unit.Empty;
          lineX2 = LengthExp.Predefined.HorzCenter;
          lineY2 = LengthRef.Predefined.SelfHeight;
        }
        else if (ycmp == 0)
        {
          x = lx1;
          y = new Unit(string.Format(Utils.FloatFormatInfo, "{0} - ({1}) / 2", ly1, shapeLine.Width));
          width = new Unit(string.Format(Utils.FloatFormatInfo, "{0}-({1})", lx2, lx1));
          height = new Unit(shapeLine.Width);
          lineX1 = Unit.Empty;
          lineY1 = LengthExp.Predefined.VertCenter;
          lineX2 = LengthRef.Predefined.SelfWidth;
          lineY2 = LengthExp.Predefined.VertCenter;
        }
        else
        {
          x = lx1;
          y = ly1;
          width = new Unit(string.Format(Utils.FloatFormatInfo, "{0}-({1})", lx2, lx1));
          height = new Unit(string.Format(Utils.FloatFormatInfo, "{0}-({1})", ly2, ly1));
          // Each end stays on the near edge (Empty) if it matches the left or top corner, and
          // otherwise takes the far edge (SelfWidth or SelfHeight). This keeps the line's
          // direction when the box is normalised. Example: a line from (3,1) to (1,2) gives X1 =
          // SelfWidth and X2 = Empty.
          lineX1 = lx1.Compare(xx1, document, font) == 0 ? Unit.Empty : (Unit)LengthRef.Predefined.SelfWidth;
          lineY1 = ly1.Compare(yy1, document, font) == 0 ? Unit.Empty : (Unit)LengthRef.Predefined.SelfHeight;
          lineX2 = lx1.Compare(xx2, document, font) == 0 ? Unit.Empty : (Unit)LengthRef.Predefined.SelfWidth;
          lineY2 = ly1.Compare(yy2, document, font) == 0 ? Unit.Empty : (Unit)LengthRef.Predefined.SelfHeight;
        }
      }
    }

    #endregion

    #region ** overrides

    /// <summary>
    /// Creates new object, of the same type as the current object and copying all its properties.
    /// </summary>
    /// <returns>New object, of the same type as the current object and copying all its properties.</returns>
    protected override RenderObject CreateSame()
    {
      // Only an empty instance with the same owner is made here; the properties are copied by the
      // caller of CreateSame.
      return new RenderLine(Document);
    }

    /// <summary>
    /// Creates new instance of the <see cref="ShapeProps"/> inherited class and returns a reference to it.
    /// </summary>
    /// <returns>New instance of the <see cref="ShapeProps"/> inherited class.</returns>
    [EditorBrowsable(EditorBrowsableState.Never)]
    protected override ShapeProps CreateProps()
    {
      return new LineProps();
    }

    /// <summary>
    /// Gets the line parameters of this object.
    /// </summary>
    public new LineProps Line
    {
      get
      {
        // The cast holds because CreateProps always returns a LineProps.
        return (LineProps)base.Line;
      }
    }

    /// <summary>
    /// Draws the shape, defined by collection of points, attributes and shadow parameters.
    /// </summary>
    /// <param name="g">The <see cref="System.Drawing.Graphics"/> object to use when drawing the shape.</param>
    /// <param name="points">An array of <see cref="Point"/> structures that represent the vertexes of the shape.</param>
    /// <param name="shapeParams">A <see cref="RenderShapeBase.ShapeParams"/> structure that contains the shape parameters.</param>
    /// <param name="pdp">The <see cref="PageDrawParams"/> structure that defines the parameters of page drawing for performance.</param>
    [EditorBrowsable(EditorBrowsableState.Never)]
    protected override void DrawShape(Graphics g, Point[] points, ShapeParams shapeParams, PageDrawParams pdp)
    {
      // Without a pen there is nothing to draw, and the shadow is skipped too, since it is drawn
      // with the same pen.
      if (shapeParams.Pen == null)
      {
        return;
      }

      // The shadow is the line scaled about its midpoint by SizeKoef and then moved by (Dx, Dy).
      // Example: ends (0,0)-(100,0) with SizeKoef 0.5 give a span of 50 starting at 25, that is
      // 25..75, plus Dx. It is drawn first so the line paints over it.
      if (shapeParams.ShadowVisible)
      {
        int shadowPenWidth = Utils.Round((points[1].X - points[0].X) * shapeParams.ShadowParams.SizeKoef);
        int shadowPenHeight = Utils.Round((points[1].Y - points[0].Y) * shapeParams.ShadowParams.SizeKoef);

        int shadowPenX = points[0].X + (points[1].X - points[0].X - shadowPenWidth) / 2 + shapeParams.ShadowParams.Dx;
        int shadowPenY = points[0].Y + (points[1].Y - points[0].Y - shadowPenHeight) / 2 + shapeParams.ShadowParams.Dy;

        int shadowX1 = shadowPenX + shadowPenWidth;
        int shadowY1 = shadowPenY + shadowPenHeight;

        shapeParams.Pen.DrawLine(g, shapeParams.PenWidth, shapeParams.ShadowParams.Color, Utils.TransparentColor,
          shadowPenX, shadowPenY, shadowX1, shadowY1);
      }

      // The GDI device context is created and released within this block. Drawing through it
      // replaces, not adds to, the GDI+ call below.
      if (pdp.UseGdiToDrawLinesWhenPossible)
      {
        using (GraphicsUtils.GdiDc dc = new GraphicsUtils.GdiDc(g, false))
        {
          shapeParams.Pen.DrawLine(dc, shapeParams.PenWidth, points[0].X, points[0].Y, points[1].X, points[1].Y);
        }
      }
      else
      {
        shapeParams.Pen.DrawLine(g, shapeParams.PenWidth, points[0].X, points[0].Y, points[1].X, points[1].Y);
      }
    }

    #endregion
  }
}
