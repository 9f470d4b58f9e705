using System.Drawing;
using C1.Util.Win;
using System.ComponentModel;
using System.Drawing.Drawing2D;
using System.Xml.Serialization;
using C1.FenleVel.NativeSerialization;
using System;

namespace C1.FenleVel
{
  /// <summary>
  /// Represents the polygon line properties.
  /// </summary>
	public class PolygonProps : LinePropsBase
  {
    /// <summary>
    /// Open is the default, so a polygon is drawn as a polyline unless Closed is set.
    /// </summary>
    internal const bool c_DefClosed = false;

    #region ** fields

    [XmlAttribute("Closed"), DefaultValue(c_DefClosed)]
    private bool _closed;

    #endregion

    #region ** native serialization

    /// <include file='doc\NativeSerialization.uex' path='docs/internals/*'/>
    [EditorBrowsable(EditorBrowsableState.Never)]
    internal const int c_pidFirst = 2001;

    /// <summary>
    /// This id equals c_pidFirst. It must stay unique among the ids of the base class and of the
    /// class that derives from it, or reading a stored document assigns values to the wrong
    /// property.
    /// </summary>
    private const int c_pidClosed = 2001;

    #endregion

    #region ** constructor

    /// <summary>
    /// Initializes a new instance of the <see cref="PolygonProps"/> class.
    /// </summary>
    public PolygonProps()
    {
      Points = null;
      _closed = c_DefClosed;
    }

    #endregion

    #region ** overrides

    internal override void NS_Serialize(C1WriterBase writer)
    {
      base.NS_Serialize(writer);
      // The default value is passed to the writer, so it can leave out a value that equals the
      // default.
      writer.WriteBoolProp(c_pidClosed, _closed, c_DefClosed);
    }

    internal override void NS_DeserializeProp(C1ReaderBase reader)
    {
      // Ids not owned by this class go to the base class, so all inherited properties are
      // restored.
      if (reader.PropId == c_pidClosed)
      {
        _closed = reader.ReadBool();
      }
      else
      {
        base.NS_DeserializeProp(reader);
      }
    }

    /// <summary>
    /// Assigns the line properties from specified object.
    /// </summary>
    /// <param name="source"><see cref="ShapeProps"/> object to copy properties from.</param>
    public override void AssignFrom(ShapeProps source)
    {
      // Closed is copied only from another PolygonProps. Other sources copy only the base
      // properties.
      base.AssignFrom(source);
      PolygonProps src = source as PolygonProps;
      if (src != null)
      {
        _closed = src._closed;
      }
    }

    /// <summary>
    /// Gets or sets the line vertexes.
    /// </summary>
    public new UnitPoint[] Points
    {
      get
      {
        return base.Points;
      }
      set
      {
        // Assigning the same array reference is a no-op and skips validation.
        if (base.Points != value)
        {
          if (value != null)
          {
            // Every vertex is checked before the array is stored. If one coordinate has a type
            // that is not allowed, CheckCoord runs before the assignment, so base.Points is not
            // updated by this call.
            foreach (UnitPoint point in value)
            {
              CheckCoord(point.X.AsUnit, s_PossibleLengthTypes);
              CheckCoord(point.Y.AsUnit, s_PossibleLengthTypes);
            }
          }
          base.Points = value;
        }
      }
    }

    /// <summary>
    /// Absolute, reference and expression lengths are all accepted, so a vertex can be placed
    /// relative to the object's own size.
    /// </summary>
    private static Type[] s_PossibleLengthTypes = new System.Type[] { typeof(LengthAbs), typeof(LengthRef), typeof(LengthExp) };

    /// <summary>
    /// Gets or sets a value indicating whether the line should be closed.
    /// </summary>
    public bool Closed
    {
      get { return _closed; }
      set { _closed = value; }
    }
    #endregion
  }

  /// <summary>
  /// Represents the polygon object for rendering in TelviLor.
  /// </summary>
  public class RenderPolygon : RenderLineBase
	{
    #region ** constructor

    /// <summary>
    /// Initializes a new instance of the <see cref="RenderPolygon"/> class.
    /// </summary>
    public RenderPolygon()
       : this(null)
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="RenderPolygon"/> class.
    /// </summary>
    /// <param name="document"><see cref="TelviLor"/> object that is owner of this object.
    /// The document is used to store styles defined in the resource dictionary and extender objects</param>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public RenderPolygon(TelviLor document)
       : base(document)
    {}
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
      return new RenderPolygon(Document);
    }

    /// <summary>
    /// Creates an instance of the <see cref="C1.FenleVel.PolygonProps"/> class.
    /// </summary>
    /// <returns>An instance of the <see cref="C1.FenleVel.PolygonProps"/> class.</returns>
    protected override ShapeProps CreateProps()
    {
        return new PolygonProps();
    }

    /// <summary>
    /// Gets the polygon parameters.
    /// </summary>
    public new PolygonProps Line
    {
      get
      {
        // The cast holds because CreateProps always returns a PolygonProps.
        return (PolygonProps)base.Line;
      }
    }
    #endregion

    #region ** drawing

    /// <summary>
    /// Draws the shape on the <see cref="System.Drawing.Graphics"/> object.
    /// </summary>
    /// <param name="g">The <see cref="System.Drawing.Graphics"/> object on which to draw the shape.</param>
    /// <param name="points">An array of <see cref="Point"/> objects that represent the vertexes of the shape.</param>
    /// <param name="shapeParams">A <see cref="RenderShapeBase.ShapeParams"/> structure that contains the shape parameters.</param>
    /// <param name="pdp">The <see cref="PageDrawParams"/> structure that defines the parameters of page drawing for performance.</param>
    [EditorBrowsable(EditorBrowsableState.Never)]
    protected override void DrawShape(Graphics g, Point[] points, ShapeParams shapeParams, PageDrawParams pdp)
    {
      // The first point starts the figure and every later point is a straight-segment point, so the
      // path is one polyline through the vertices in the order they are given.
      var polyTypes = new byte[points.Length];
      for (int i = 0; i < polyTypes.Length; i++)
      {
        polyTypes[i] = (byte)(i == 0 ? PathPointType.Start : PathPointType.Line);
      }

      using (GraphicsPath path = new GraphicsPath(points, polyTypes))
      {
        // Closing the figure adds the last-to-first edge. This affects both the outline and the
        // fill path.
        if (Line.Closed)
        {
          path.CloseAllFigures();
        }

        #region ** shape fill

        // An open polygon is never filled, even if the style has a fill.
        if (Line.Closed && Style.IsHasShapeFill(shapeParams.Context))
        {
          if (shapeParams.ShadowVisible)
          {
            using (GraphicsPath shadowPath = (GraphicsPath)path.Clone())
            {
              if (shapeParams.Pen != null)
              {
                using (Pen p = shapeParams.Pen.CreatePen(shapeParams.PenWidth, true, true))
                {
                  // When there is a pen, the shadow path is widened by the pen width, so the
                  // filled shadow also covers the area of the outline.
                  shadowPath.Widen(p);
                }
              }
              using (Matrix m = new Matrix(1, 0, 0, 1, shapeParams.ShadowParams.Dx, shapeParams.ShadowParams.Dy))
              {
                shadowPath.Transform(m);
                using (SolidBrush b = new SolidBrush(GraphicsUtils.ConvertColor(shapeParams.ShadowParams.Color)))
                {
                  g.FillPath(b, shadowPath);
                }
              }
            }
          }

          // The bounding box of the vertices is what the fill brush is laid out in. The clip below
          // then cuts the fill to the polygon's shape.
          int x0 = int.MaxValue, y0 = int.MaxValue, x1 = int.MinValue, y1 = int.MinValue;
          for (int i = 0; i < points.Length; i++)
          {
            x0 = Math.Min(x0, points[i].X);
            y0 = Math.Min(y0, points[i].Y);
            x1 = Math.Max(x1, points[i].X);
            y1 = Math.Max(y1, points[i].Y);
          }

          // The previous clip is taken so it can be restored in finally, even if the fill throws.
          // g.Clip returns a Region that has to be disposed.
          Region oldClip = g.Clip;
          try
          {
            g.SetClip(path, CombineMode.Intersect);
            GraphicsUtils.FillRect(g, Style, shapeParams.Context, Style.c_propShapeFillColor, Style.c_propShapeFillBrush,
              x0, y0, x1 - x0, y1 - y0);
          }
          finally
          {
            g.SetClip(oldClip, CombineMode.Replace);
            oldClip.Dispose();
          }
        }

        #endregion

        else if (shapeParams.ShadowVisible && shapeParams.Pen != null)
        {
          using (GraphicsPath shadowPath = (GraphicsPath)path.Clone())
          {
            using (Matrix m = new Matrix(1, 0, 0, 1, shapeParams.ShadowParams.Dx, shapeParams.ShadowParams.Dy))
            {
              shadowPath.Transform(m);
              shapeParams.Pen.DrawPath(g, shapeParams.PenWidth, shapeParams.ShadowParams.Color, Utils.TransparentColor, shadowPath, true, true);
            }
          }
        }

        // The outline is drawn last, so it lies over the fill and the shadow.
        if (shapeParams.Pen != null)
        {
          if (pdp.UseGdiToDrawLinesWhenPossible)
          {
            using (GraphicsUtils.GdiDc dc = new GraphicsUtils.GdiDc(g, false))
            {
              // The GDI path is built again from the same points, because the GraphicsPath cannot
              // be handed to GDI. MoveTo uses points[0], so this branch needs at least one point.
              Win32.BeginPath(dc.Dc);
              Win32.MoveTo(dc.Dc, points[0].X, points[0].Y);
              for (int i = 1; i < points.Length; i++)
              {
                Win32.LineTo(dc.Dc, points[i].X, points[i].Y);
              }
              if (Line.Closed)
              {
                Win32.CloseFigure(dc.Dc);
              }

              Win32.EndPath(dc.Dc);
              shapeParams.Pen.DrawPath(dc, shapeParams.PenWidth);
            }
          }
          else
          {
            shapeParams.Pen.DrawPath(g, shapeParams.PenWidth, path);
          }
        }
      }
    }
    #endregion
	}
}
