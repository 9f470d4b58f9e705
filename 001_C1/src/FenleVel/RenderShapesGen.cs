/*
 * Defines three shapes that share an ellipse's bounding rectangle (a full ellipse, a pie slice and
 * an arc) and the property classes that store their angles, the arc's closed flag and a round
 * rectangle's corner sizes. Each public constructor passes a null document to a matching hidden
 * constructor, which forwards geometry, line and fill to the base rectangle; pie and arc
 * constructors then set the angles through a property that casts the shared props object. Each
 * InternalDrawShape works in a fixed order: the shadow first, then the fill clipped to the shape's
 * path, then the outline on top. Each props class writes its values under numeric ids together
 * with their defaults, reads them back through a switch on the id that hands unknown ids to the
 * base class, and copies them in AssignFrom.
 */
namespace C1.FenleVel {
  using System;
  using System.ComponentModel;
  using System.ComponentModel.Design;
  using System.Drawing;
  using System.Windows.Forms;
  using System.Linq;
  using C1.Util;
  using System.Drawing.Drawing2D;
  using System.Drawing.Text;
  using System.Xml.Serialization;
  using NativeSerialization;
  using Util;


  /// <summary>
  /// An ellipse inscribed in the bounding rectangle of RenderRectangle; it keeps the rectangle's
  /// geometry and props and overrides only cloning and drawing.
  /// </summary>
  public class RenderEllipse : RenderRectangle {
    /// <summary>
    /// The public constructors all chain to the hidden overloads with a null document, so they
    /// differ only in which geometry, line and fill arguments reach the base.
    /// </summary>
    public RenderEllipse() : this(null) { }

    public RenderEllipse(Unit width, Unit height) :
      this(null, width, height) {
    }

    public RenderEllipse(Unit width, Unit height, LineDef shapeLine) :
      this(null, width, height, shapeLine) {
    }

    public RenderEllipse(Unit width, Unit height, LineDef shapeLine, Color shapeFillColor) :
      this(null, width, height, shapeLine, shapeFillColor) {
    }

    public RenderEllipse(Unit width, Unit height, LineDef shapeLine, Brush shapeFillBrush) :
      this(null, width, height, shapeLine, shapeFillBrush) {
    }

    /// <summary>
    /// Overloads with x and y also fix the position; those without pass only the size to the base.
    /// </summary>
    public RenderEllipse(Unit x, Unit y, Unit width, Unit height) :
      this(null, x, y, width, height) {
    }

    public RenderEllipse(Unit x, Unit y, Unit width, Unit height, LineDef shapeLine) :
      this(null, x, y, width, height, shapeLine) {
    }

    public RenderEllipse(Unit x, Unit y, Unit width, Unit height,
                         LineDef shapeLine, Color shapeFillColor) :
      this(null, x, y, width, height, shapeLine, shapeFillColor) {
    }

    public RenderEllipse(Unit x, Unit y, Unit width, Unit height,
                         LineDef shapeLine, Brush shapeFillBrush) :
      this(null, x, y, width, height, shapeLine, shapeFillBrush) {
    }

    /// <summary>
    /// The constructors that take a TelviLor are hidden from editor browsing and forward every
    /// argument unchanged to the RenderRectangle constructor with the same shape.
    /// </summary>
    [
      EditorBrowsable(EditorBrowsableState.Never)
    ]
    public RenderEllipse(TelviLor document) : base(document) {}

    [
      EditorBrowsable(EditorBrowsableState.Never)
    ]
    public RenderEllipse(TelviLor document,
                         Unit width, Unit height) :
      base(document, width, height) {
    }

    [
      EditorBrowsable(EditorBrowsableState.Never)
    ]
    public RenderEllipse(TelviLor document,
                         Unit width, Unit height, LineDef shapeLine) :
      base(document, width, height, shapeLine) {
    }

    [
      EditorBrowsable(EditorBrowsableState.Never)
    ]
    public RenderEllipse(TelviLor document,
                         Unit width, Unit height, LineDef shapeLine,
                         Color shapeFillColor) :
      base(document, width, height, shapeLine, shapeFillColor) {
    }

    [
      EditorBrowsable(EditorBrowsableState.Never)
    ]
    public RenderEllipse(TelviLor document,
                         Unit width, Unit height, LineDef shapeLine,
                         Brush shapeFillBrush) :
      base(document, width, height, shapeLine, shapeFillBrush) {
    }

    [
      EditorBrowsable(EditorBrowsableState.Never)
    ]
    public RenderEllipse(TelviLor document,
                         Unit x, Unit y, Unit width, Unit height) :
      base(document, x, y, width, height) {
    }

    [
      EditorBrowsable(EditorBrowsableState.Never)
    ]
    public RenderEllipse(TelviLor document,
                         Unit x, Unit y, Unit width, Unit height,
                         LineDef shapeLine) :
      base(document, x, y, width, height, shapeLine) {
    }

    [
      EditorBrowsable(EditorBrowsableState.Never)
    ]
    public RenderEllipse(TelviLor document,
                         Unit x, Unit y, Unit width, Unit height,
                         LineDef shapeLine, Color shapeFillColor) :
      base(document, x, y, width, height, shapeLine, shapeFillColor) {
    }

    [
      EditorBrowsable(EditorBrowsableState.Never)
    ]
    public RenderEllipse(TelviLor document,
                         Unit x, Unit y, Unit width, Unit height,
                         LineDef shapeLine, Brush shapeFillBrush) :
      base(document, x, y, width, height, shapeLine, shapeFillBrush) {
    }

    /// <summary>
    /// Returns an empty shape of the same concrete type bound to the same Document; it copies no
    /// properties and sets no angles.
    /// </summary>
    protected override RenderObject CreateSame() {
      return new RenderEllipse(Document);
    }

    /// <summary>
    /// Returns the same object as Rectangle, so a change made through either property is visible
    /// through the other; Pie and Arc cast this object.
    /// </summary>
    public RectangleProps Ellipse {
      get { return Rectangle; }
    }

    /// <summary>
    /// rectanglePx is the shape's box in pixels, while shadowPenPx and shadowFillPx are the shadow
    /// boxes used for an outlined shadow and a filled shadow; the shadow is drawn first so the
    /// shape covers it.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    protected override void InternalDrawShape(Graphics g,
                                              Rectangle rectanglePx,
                                              Rectangle shadowPenPx,
                                              Rectangle shadowFillPx,
                                              ShapeParams shapeParams,
                                              PageDrawParams pdp) {

      if (shapeParams.ShadowVisible) {
        // A filled shape casts a solid shadow of its whole area; an unfilled one casts only an
        // outline shadow, drawn with the shape's pen in the shadow color.
        if (Style.IsHasShapeFill(shapeParams.Context)) {
          using (GraphicsPath path = new GraphicsPath()) {
            path.AddEllipse(shadowFillPx);
            // The shadow is always a plain solid color, whatever brush the shape uses; the brush
            // and the path are disposed as soon as the shadow is painted.
            using (SolidBrush shadowFillSolidBrush = new SolidBrush(GraphicsUtils.ConvertColor(shapeParams.ShadowParams.Color))) {
              g.FillPath(shadowFillSolidBrush, path);
            }
          }
        }
        else {
          shapeParams.Pen.DrawEllipse(g, shapeParams.PenWidth,
                                      shapeParams.ShadowParams.Color,
                                      Utils.TransparentColor,
                                      shadowPenPx.X, shadowPenPx.Y,
                                      shadowPenPx.Width, shadowPenPx.Height
                                     );
        }
      }

      // The fill clips to the ellipse and then fills the whole bounding rectangle, so every fill
      // kind that FillRect supports (a color or a brush from the style) shows only inside the
      // ellipse.
      if (Style.IsHasShapeFill(shapeParams.Context)) {
        using (GraphicsPath path = new GraphicsPath()) {
          path.AddEllipse(rectanglePx);
          // The current clip is saved so that the finally block can put it back with Replace even
          // if the fill throws; later drawing on g would otherwise stay clipped to the ellipse.
          Region oldClip = g.Clip;
          try {
            // Intersect narrows any clip already set on g instead of replacing it, so the fill
            // cannot spill outside an existing clip area.
            g.SetClip(path, CombineMode.Intersect);
            GraphicsUtils.FillRect(g, Style, shapeParams.Context,
              Style.c_propShapeFillColor,
              Style.c_propShapeFillBrush,
              rectanglePx.X,
              rectanglePx.Y,
              rectanglePx.Width,
              rectanglePx.Height);
          }
          finally {
            g.SetClip(oldClip , CombineMode.Replace);
            oldClip.Dispose();
          }
        }
      }

      // The outline comes last so it sits on top of the fill; a null pen means no outline at all,
      // while the shadow and fill are still drawn.
      if (shapeParams.Pen != null) {
        // When the page parameters ask for it, the outline is drawn through a GdiDc wrapped around
        // g, which the using block disposes right after the call; otherwise it is drawn through g
        // itself.
        if (pdp.UseGdiToDrawLinesWhenPossible) {
          using (GraphicsUtils.GdiDc gdiDc = new GraphicsUtils.GdiDc(g, false)) {
            shapeParams.Pen.DrawEllipse(gdiDc, shapeParams.PenWidth,
                                        rectanglePx.X, rectanglePx.Y,
                                        rectanglePx.Width, rectanglePx.Height
                                       );
          }
        }
        else {
          shapeParams.Pen.DrawEllipse(g, shapeParams.PenWidth,
                                      rectanglePx.X, rectanglePx.Y,
                                      rectanglePx.Width, rectanglePx.Height
                                     );
        }
      }
    }
  }

  /// <summary>
  /// Ellipse part properties.
  /// </summary>
  public class EllipsePartProps : RectangleProps {
    /// <summary>
    /// The start angle's default is 0, which equals the field's own default, so _startAngle needs
    /// no initializer to match its DefaultValue.
    /// </summary>
    internal const float c_DefStartAngle = 0;
    /// <summary>
    /// Starting angle of the ellipse part of the ellipse.
    /// </summary>
    [
      XmlAttribute("StartAngle"), DefaultValue(c_DefStartAngle)
    ]
    private float _startAngle;

    /// <summary>
    /// new hides the base class's constant; ids for this class count up from 2001, so StartAngle is
    /// 2001 and SweepAngle 2002.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    internal new const int c_pidFirst = 2001;
    private const int c_pidStartAngle = c_pidFirst;

    /// <summary>
    /// The sweep defaults to 360 degrees, a full turn, so an EllipsePartProps with default values
    /// describes the whole ellipse.
    /// </summary>
    internal const float c_DefSweepAngle = 360;
    /// <summary>
    /// Sweep angle of the ellipse part of the ellipse.
    /// </summary>
    [
      XmlAttribute("SweepAngle"), DefaultValue(c_DefSweepAngle)
    ]
    private float _sweepAngle = c_DefSweepAngle;
    private const int c_pidSweepAngle = c_pidFirst + 1;

    public EllipsePartProps() {
      // do nothing.
    }

    /// <summary>
    /// Base properties are written first, then each angle under its own id together with its
    /// default, which lets the writer compare each value against its default.
    /// </summary>
    internal override void NS_Serialize(C1WriterBase writer) {
      base.NS_Serialize(writer);
      writer.WriteFloatProp(c_pidStartAngle, _startAngle, c_DefStartAngle);
      writer.WriteFloatProp(c_pidSweepAngle, _sweepAngle, c_DefSweepAngle);
    }

    /// <summary>
    /// Dispatches on the id of the property being read; any id not handled here goes to the base
    /// class, so each level of the hierarchy reads only its own ids.
    /// </summary>
    internal override void NS_DeserializeProp(C1ReaderBase reader) {
      switch (reader.PropId) {
        case c_pidStartAngle:
          _startAngle = reader.ReadFloat();
          break;
        case c_pidSweepAngle:
          _sweepAngle = reader.ReadFloat();
          break;
        default:
          base.NS_DeserializeProp(reader);
          break;
      }
    }

    /// <summary>
    /// Copies the base properties first; the angles are copied only when the source is also an
    /// EllipsePartProps, otherwise they keep their current values.
    /// </summary>
    public override void AssignFrom(ShapeProps source) {
      base.AssignFrom(source);
      EllipsePartProps sourceEPP = source as EllipsePartProps;
      if (sourceEPP != null) {
        _startAngle = sourceEPP._startAngle;
        _sweepAngle = sourceEPP._sweepAngle;
      }
    }

    /// <summary>
    /// No range check is made: any float is stored, and with GDI+ a negative sweep runs
    /// counterclockwise and a sweep above 360 is drawn as a full turn.
    /// </summary>
    public float StartAngle {
      get { return _startAngle; }
      set {
        _startAngle = value;
      }
    }

    public float SweepAngle {
      get { return _sweepAngle; }
      set {
        _sweepAngle = value;
      }
    }
  }

  /// <summary>
  /// A pie slice of the ellipse: GDI+ measures its start and sweep angles in degrees, clockwise
  /// from the positive x axis.
  /// </summary>
  public class RenderPie : RenderEllipse {
    public RenderPie() : this(null) { }

    public RenderPie(Unit width, Unit height,
                     float startAngle, float sweepAngle) :
      this(null, width, height, startAngle, sweepAngle) {
    }

    public RenderPie(Unit width, Unit height,
                     float startAngle, float sweepAngle, LineDef shapeLine) :
      this(null, width, height, startAngle, sweepAngle, shapeLine) {
    }

    public RenderPie(Unit width, Unit height,
                     float startAngle, float sweepAngle,
                     LineDef shapeLine, Color shapeFillColor) :
      this(null, width, height, startAngle, sweepAngle, shapeLine, shapeFillColor) {
    }

    public RenderPie(Unit width, Unit height,
                     float startAngle, float sweepAngle,
                     LineDef shapeLine, Brush shapeFillBrush) :
      this(null, width, height, startAngle, sweepAngle, shapeLine, shapeFillBrush) {
    }

    public RenderPie(Unit x, Unit y, Unit width, Unit height,
                     float startAngle, float sweepAngle) :
      this(null, x, y, width, height, startAngle, sweepAngle) {
    }

    public RenderPie(Unit x, Unit y, Unit width, Unit height,
                     float startAngle, float sweepAngle, LineDef shapeLine) :
      this(null, x, y, width, height, startAngle, sweepAngle, shapeLine) {
    }

    public RenderPie(Unit x, Unit y, Unit width, Unit height,
                     float startAngle, float sweepAngle,
                     LineDef shapeLine, Color shapeFillColor) :
      this(null, x, y, width, height, startAngle, sweepAngle, shapeLine, shapeFillColor) {
    }

    public RenderPie(Unit x, Unit y, Unit width, Unit height,
                     float startAngle, float sweepAngle,
                     LineDef shapeLine, Brush shapeFillBrush) :
      this(null, x, y, width, height, startAngle, sweepAngle, shapeLine, shapeFillBrush) {
    }

    [
      EditorBrowsable(EditorBrowsableState.Never)
    ]
    public RenderPie(TelviLor document) : base(document) {}

    /// <summary>
    /// The base constructor runs first, then the angles are set through Pie, which casts the shared
    /// props object to EllipsePartProps.
    /// </summary>
    [
      EditorBrowsable(EditorBrowsableState.Never)
    ]
    public RenderPie(TelviLor document,
      Unit width, Unit height, float startAngle, float sweepAngle) :
      base(document, width, height) {
        Pie.StartAngle = startAngle;
        Pie.SweepAngle = sweepAngle;
    }

    [
      EditorBrowsable(EditorBrowsableState.Never)
    ]
    public RenderPie(TelviLor document, Unit width, Unit height,
                     float startAngle, float sweepAngle, LineDef shapeLine) :
      base(document, width, height, shapeLine) {
        Pie.StartAngle = startAngle;
        Pie.SweepAngle = sweepAngle;
    }

    [
      EditorBrowsable(EditorBrowsableState.Never)
    ]
    public RenderPie(TelviLor document, Unit width, Unit height,
                     float startAngle, float sweepAngle,
                     LineDef shapeLine, Color shapeFillColor) :
      base(document, width, height, shapeLine, shapeFillColor) {
        Pie.StartAngle = startAngle;
        Pie.SweepAngle = sweepAngle;
    }

    [
      EditorBrowsable(EditorBrowsableState.Never)
    ]
    public RenderPie(TelviLor document, Unit width, Unit height,
                     float startAngle, float sweepAngle,
                     LineDef shapeLine, Brush shapeFillBrush) :
      base(document, width, height, shapeLine, shapeFillBrush) {
        Pie.StartAngle = startAngle;
        Pie.SweepAngle = sweepAngle;
    }

    [
      EditorBrowsable(EditorBrowsableState.Never)
    ]
    public RenderPie(TelviLor document,
      Unit x, Unit y, Unit width, Unit height, float startAngle, float sweepAngle) :
      base(document, x, y, width, height) {
        Pie.StartAngle = startAngle;
        Pie.SweepAngle = sweepAngle;
    }

    [
      EditorBrowsable(EditorBrowsableState.Never)
    ]
    public RenderPie(TelviLor document,
                     Unit x, Unit y, Unit width, Unit height, float startAngle, float sweepAngle,
                     LineDef shapeLine) :
      base(document, x, y, width, height, shapeLine) {
        Pie.StartAngle = startAngle;
        Pie.SweepAngle = sweepAngle;
    }

    [
      EditorBrowsable(EditorBrowsableState.Never)
    ]
    public RenderPie(TelviLor document,
                     Unit x, Unit y, Unit width, Unit height,
                     float startAngle, float sweepAngle,
                     LineDef shapeLine, Color shapeFillColor) :
      base(document, x, y, width, height, shapeLine, shapeFillColor) {
        Pie.StartAngle = startAngle;
        Pie.SweepAngle = sweepAngle;
    }

    [
      EditorBrowsable(EditorBrowsableState.Never)
    ]
    public RenderPie(TelviLor document,
                     Unit x, Unit y, Unit width, Unit height,
                     float startAngle, float sweepAngle,
                     LineDef shapeLine, Brush shapeFillBrush) :
      base(document, x, y, width, height, shapeLine, shapeFillBrush) {
        Pie.StartAngle = startAngle;
        Pie.SweepAngle = sweepAngle;
    }

    /// <summary>
    /// Returns an empty RenderPie for the same Document, so the copy is built with props from
    /// CreateProps.
    /// </summary>
    protected override RenderObject CreateSame() {
      return new RenderPie(Document);
    }

    /// <summary>
    /// Returns EllipsePartProps, the props type that the Pie property casts to; any other type
    /// there would make the Pie getter throw InvalidCastException.
    /// </summary>
    [
      EditorBrowsable(EditorBrowsableState.Never)
    ]
    protected override ShapeProps CreateProps() {
      return new EllipsePartProps();
    }

    /// <summary>
    /// Returns the same props object as Ellipse and Rectangle, seen as EllipsePartProps.
    /// </summary>
    public EllipsePartProps Pie {
      get { return (EllipsePartProps)base.Ellipse; }
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    protected override void InternalDrawShape(Graphics g,
                                              Rectangle rectanglePx,
                                              Rectangle shadowPenPx,
                                              Rectangle shadowFillPx,
                                              ShapeParams shapeParams,
                                              PageDrawParams pdp) {

      // The same three steps as RenderEllipse, with AddPie and DrawPie using the angles from Pie
      // instead of a full ellipse.
      if (shapeParams.ShadowVisible) {
        if (Style.IsHasShapeFill(shapeParams.Context)) {
          using (GraphicsPath path = new GraphicsPath()) {
            // The shadow path is the sector within shadowFillPx, closed by its two radii, so the
            // shadow has the pie's shape.
            path.AddPie(shadowFillPx, Pie.StartAngle, Pie.SweepAngle);
            using (SolidBrush shadowFillSolidBrush = new SolidBrush(GraphicsUtils.ConvertColor(shapeParams.ShadowParams.Color))) {
              g.FillPath(shadowFillSolidBrush, path);
            }
          }
        }
        else {
          shapeParams.Pen.DrawPie(g, shapeParams.PenWidth,
                                  shapeParams.ShadowParams.Color,
                                  Utils.TransparentColor,
                                  shadowPenPx,
                                  Pie.StartAngle, Pie.SweepAngle);
        }
      }

      // The fill is clipped to the sector; for example, start 0 with sweep 90 fills the lower
      // right quarter, because GDI+ angles turn clockwise with y pointing down.
      if (Style.IsHasShapeFill(shapeParams.Context)) {
        using (GraphicsPath path = new GraphicsPath()) {
          path.AddPie(rectanglePx, Pie.StartAngle, Pie.SweepAngle);
          Region oldClip = g.Clip;
          try {
            g.SetClip(path, CombineMode.Intersect);
            GraphicsUtils.FillRect(g, Style, shapeParams.Context,
              Style.c_propShapeFillColor,
              Style.c_propShapeFillBrush,
              rectanglePx.X, rectanglePx.Y, rectanglePx.Width, rectanglePx.Height);
          }
          finally {
            g.SetClip(oldClip , CombineMode.Replace);
            oldClip.Dispose();
          }
        }
      }

      // The outline always goes through DrawPie on g; unlike RenderEllipse there is no GDI branch,
      // so pdp is not consulted here.
      if (shapeParams.Pen != null) {
        shapeParams.Pen.DrawPie(g, shapeParams.PenWidth, rectanglePx,
                                Pie.StartAngle, Pie.SweepAngle);
      }
    }
  }

  /// <summary>
  /// Arc part properties.
  /// </summary>
  public class ArcProps : EllipsePartProps {
    /// <summary>
    /// Is arc closed.
    /// </summary>
    [
      XmlAttribute("Closed"), DefaultValue(c_DefClosed)
    ]
    private bool _closed;
    /// <summary>
    /// The default for Closed is false, so an arc with default props is drawn as an open curve.
    /// </summary>
    internal const bool c_DefClosed = false;

    /// <summary>
    /// Ids for this class start at 2001 + 1000 = 3001, which keeps Closed apart from StartAngle
    /// (2001) and SweepAngle (2002) in the base class it inherits from.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    internal new const int c_pidFirst = EllipsePartProps.c_pidFirst + 1000;
    private const int c_pidClosed = c_pidFirst;

    public ArcProps() {
      // do nothing.
    }

    /// <summary>
    /// Writes the angles through the base class, then the Closed flag with its default of false.
    /// </summary>
    internal override void NS_Serialize(C1WriterBase writer) {
      base.NS_Serialize(writer);
      writer.WriteBoolProp(c_pidClosed, _closed, c_DefClosed);
    }

    /// <summary>
    /// Reads only the Closed id and passes every other id to EllipsePartProps, which reads the
    /// angles or passes the id further up.
    /// </summary>
    internal override void NS_DeserializeProp(C1ReaderBase reader) {
      switch (reader.PropId) {
        case c_pidClosed:
          _closed = reader.ReadBool();
          break;
        default:
          base.NS_DeserializeProp(reader);
          break;
      }
    }

    /// <summary>
    /// Closed is copied only from another ArcProps; when the source is a plain EllipsePartProps,
    /// only the angles are taken and Closed keeps its current value.
    /// </summary>
    public override void AssignFrom(ShapeProps source) {
      base.AssignFrom(source);
      ArcProps sourceAP = source as ArcProps;
      if (sourceAP != null) {
        _closed = sourceAP._closed;
      }
    }

    /// <summary>
    /// Closed changes only the outline and the unfilled shadow; the fill is always closed by a
    /// straight chord, whatever the flag says.
    /// </summary>
    public bool Closed {
      get { return _closed; }
      set {
        _closed = value;
      }
    }
  }
  
  /// <summary>
  /// An arc of the ellipse that has the same geometry as RenderPie, but its figure is closed by a
  /// chord between the arc's ends instead of by two radii.
  /// </summary>
  public class RenderArc : RenderEllipse {
    public RenderArc() : this(null) { }

    public RenderArc(Unit width, Unit height,
                     float startAngle, float sweepAngle) :
      this(null, width, height, startAngle, sweepAngle) {
    }

    public RenderArc(Unit width, Unit height,
                     float startAngle, float sweepAngle, LineDef shapeLine) :
      this(null, width, height, startAngle, sweepAngle, shapeLine) {
    }

    public RenderArc(Unit width, Unit height,
                     float startAngle, float sweepAngle,
                     LineDef shapeLine, Color shapeFillColor) :
      this(null, width, height, startAngle, sweepAngle, shapeLine, shapeFillColor) {
    }

    public RenderArc(Unit width, Unit height,
                     float startAngle, float sweepAngle,
                     LineDef shapeLine, Brush shapeFillBrush) :
      this(null, width, height, startAngle, sweepAngle, shapeLine, shapeFillBrush) {
    }

    public RenderArc(Unit x, Unit y, Unit width, Unit height,
                     float startAngle, float sweepAngle) :
      this(null, x, y, width, height, startAngle, sweepAngle) {
    }

    public RenderArc(Unit x, Unit y, Unit width, Unit height,
                     float startAngle, float sweepAngle, LineDef shapeLine) :
      this(null, x, y, width, height, startAngle, sweepAngle, shapeLine) {
    }

    public RenderArc(Unit x, Unit y, Unit width, Unit height,
                     float startAngle, float sweepAngle,
                     LineDef shapeLine, Color shapeFillColor) :
      this(null, x, y, width, height, startAngle, sweepAngle, shapeLine, shapeFillColor) {
    }

    public RenderArc(Unit x, Unit y, Unit width, Unit height,
                     float startAngle, float sweepAngle,
                     LineDef shapeLine, Brush shapeFillBrush) :
      this(null, x, y, width, height, startAngle, sweepAngle, shapeLine, shapeFillBrush) {
    }

    [
      EditorBrowsable(EditorBrowsableState.Never)
    ]
    public RenderArc(TelviLor document) : base(document) {}

    /// <summary>
    /// The angles are set after the base constructor through Arc, which needs the ArcProps created
    /// by CreateProps.
    /// </summary>
    [
      EditorBrowsable(EditorBrowsableState.Never)
    ]
    public RenderArc(TelviLor document,
      Unit width, Unit height, float startAngle, float sweepAngle) :
      base(document, width, height) {
        Arc.StartAngle = startAngle;
        Arc.SweepAngle = sweepAngle;
    }

    [
      EditorBrowsable(EditorBrowsableState.Never)
    ]
    public RenderArc(TelviLor document, Unit width, Unit height,
                     float startAngle, float sweepAngle, LineDef shapeLine) :
      base(document, width, height, shapeLine) {
        Arc.StartAngle = startAngle;
        Arc.SweepAngle = sweepAngle;
    }

    [
      EditorBrowsable(EditorBrowsableState.Never)
    ]
    public RenderArc(TelviLor document, Unit width, Unit height,
                     float startAngle, float sweepAngle,
                     LineDef shapeLine, Color shapeFillColor) :
      base(document, width, height, shapeLine, shapeFillColor) {
        Arc.StartAngle = startAngle;
        Arc.SweepAngle = sweepAngle;
    }

    [
      EditorBrowsable(EditorBrowsableState.Never)
    ]
    public RenderArc(TelviLor document, Unit width, Unit height,
                     float startAngle, float sweepAngle,
                     LineDef shapeLine, Brush shapeFillBrush) :
      base(document, width, height, shapeLine, shapeFillBrush) {
        Arc.StartAngle = startAngle;
        Arc.SweepAngle = sweepAngle;
    }

    [
      EditorBrowsable(EditorBrowsableState.Never)
    ]
    public RenderArc(TelviLor document,
      Unit x, Unit y, Unit width, Unit height, float startAngle, float sweepAngle) :
      base(document, x, y, width, height) {
        Arc.StartAngle = startAngle;
        Arc.SweepAngle = sweepAngle;
    }

    [
      EditorBrowsable(EditorBrowsableState.Never)
    ]
    public RenderArc(TelviLor document,
                     Unit x, Unit y, Unit width, Unit height, float startAngle, float sweepAngle,
                     LineDef shapeLine) :
      base(document, x, y, width, height, shapeLine) {
        Arc.StartAngle = startAngle;
        Arc.SweepAngle = sweepAngle;
    }

    [
      EditorBrowsable(EditorBrowsableState.Never)
    ]
    public RenderArc(TelviLor document,
                     Unit x, Unit y, Unit width, Unit height,
                     float startAngle, float sweepAngle,
                     LineDef shapeLine, Color shapeFillColor) :
      base(document, x, y, width, height, shapeLine, shapeFillColor) {
        Arc.StartAngle = startAngle;
        Arc.SweepAngle = sweepAngle;
    }

    [
      EditorBrowsable(EditorBrowsableState.Never)
    ]
    public RenderArc(TelviLor document,
                     Unit x, Unit y, Unit width, Unit height,
                     float startAngle, float sweepAngle,
                     LineDef shapeLine, Brush shapeFillBrush) :
      base(document, x, y, width, height, shapeLine, shapeFillBrush) {
        Arc.StartAngle = startAngle;
        Arc.SweepAngle = sweepAngle;
    }

    /// <summary>
    /// Returns an empty RenderArc for the same Document, with default props and angles.
    /// </summary>
    protected override RenderObject CreateSame() {
      return new RenderArc(Document);
    }

    /// <summary>
    /// Returns ArcProps so that the cast in the Arc property succeeds and Closed is available.
    /// </summary>
    [
      EditorBrowsable(EditorBrowsableState.Never)
    ]
    protected override ShapeProps CreateProps() {
      return new ArcProps();
    }

    /// <summary>
    /// Returns the shared props object seen as ArcProps; this is the same object as Ellipse and
    /// Rectangle.
    /// </summary>
    public ArcProps Arc {
      get { return (ArcProps)base.Ellipse; }
    }

    /// <summary>
    /// The order matches the other shapes: shadow, then fill, then outline; only the outline and
    /// the outlined shadow depend on Closed.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    protected override void InternalDrawShape(Graphics g,
                                              Rectangle rectanglePx,
                                              Rectangle shadowPenPx,
                                              Rectangle shadowFillPx,
                                              ShapeParams shapeParams,
                                              PageDrawParams pdp) {

      if (shapeParams.ShadowVisible) {
        if (Style.IsHasShapeFill(shapeParams.Context)) {
          using (GraphicsPath path = new GraphicsPath()) {
            // CloseAllFigures joins the arc's end back to its start with a straight line, so the
            // filled shadow is a segment bounded by the chord.
            path.AddArc(shadowFillPx, Arc.StartAngle, Arc.SweepAngle);
            path.CloseAllFigures();
            using (SolidBrush shadowFillSolidBrush = new SolidBrush(GraphicsUtils.ConvertColor(shapeParams.ShadowParams.Color))) {
              g.FillPath(shadowFillSolidBrush, path);
            }
          }
        }
        else {
          // A closed arc's shadow outline includes the chord, so it is built as a closed path; an
          // open arc's shadow is only the curve.
          if (Arc.Closed) {
            using (GraphicsPath path = new GraphicsPath()) {
              path.AddArc(shadowPenPx, Arc.StartAngle, Arc.SweepAngle);
              path.CloseAllFigures();
              shapeParams.Pen.DrawPath(g, shapeParams.PenWidth,
                shapeParams.ShadowParams.Color,
                Utils.TransparentColor,
                path,
                true, true);
            }
          }
          else {
            shapeParams.Pen.DrawArc(g, shapeParams.PenWidth,
              shapeParams.ShadowParams.Color,
              Utils.TransparentColor,
              shadowPenPx,
              Arc.StartAngle, Arc.SweepAngle);
          }
        }
      }

      // The fill is always the chord segment; for example, start 0 with sweep 180 fills the lower
      // half of the ellipse, and sweep 360 fills the whole ellipse.
      if (Style.IsHasShapeFill(shapeParams.Context)) {
        using (GraphicsPath path = new GraphicsPath()) {
          path.AddArc(rectanglePx, Arc.StartAngle, Arc.SweepAngle);
          // Without closing the figure, the clip would still be built from the arc, but the result
          // would depend on how GDI+ closes an open figure on its own.
          path.CloseAllFigures();
          Region oldClip = g.Clip;
          try {
            // As in the other shapes, the fill is clipped to the path and restored in finally, so
            // no clip from this arc carries over to later drawing.
            g.SetClip(path, CombineMode.Intersect);
            GraphicsUtils.FillRect(g, Style, shapeParams.Context,
              Style.c_propShapeFillColor,
              Style.c_propShapeFillBrush,
              rectanglePx.X,
              rectanglePx.Y,
              rectanglePx.Width,
              rectanglePx.Height);
          }
          finally {
            g.SetClip(oldClip, CombineMode.Replace);
            oldClip.Dispose();
          }
        }
      }

      // With Closed set, the outline draws the arc and its chord as one closed path; otherwise
      // DrawArc draws only the curve, leaving the chord edge of any fill unstroked.
      if (shapeParams.Pen != null) {
        if (Arc.Closed) {
          using (GraphicsPath path = new GraphicsPath()) {
            path.AddArc(rectanglePx, Arc.StartAngle, Arc.SweepAngle);
            path.CloseAllFigures();
            shapeParams.Pen.DrawPath(g, shapeParams.PenWidth, path);
          }
        }
        else {
          shapeParams.Pen.DrawArc(g, shapeParams.PenWidth, rectanglePx,
                                  Arc.StartAngle, Arc.SweepAngle);
        }
      }
    }
  }

  /// <summary>
  /// Round rectangle properties.
  /// </summary>
  public class RoundRectangleProps : RectangleProps {
    /// <summary>
    /// Width of the ellipse of the round corner of the round rectangle.
    /// </summary>
    [
      XmlAttribute("EllipseWidth")
    ]
    private Unit _ellipseWidth;
    /// <summary>
    /// The corner ellipse's width defaults to the Unit parsed from "5%width"; this default is
    /// compared against in the serializer and in ShouldSerializeEllipseWidth.
    /// </summary>
    internal static readonly Unit s_DefEllipseWidth = (Unit)"5%width";

    /// <summary>
    /// Height of the ellipse of the round corner of the round rectangle.
    /// </summary>
    [
      XmlAttribute("EllipseHeight")
    ]
    private Unit _ellipseHeight;
    /// <summary>
    /// The height default is the Unit parsed from "5%height".
    /// </summary>
    internal static readonly Unit s_DefEllipseHeight = (Unit)"5%height";

    /// <summary>
    /// Ids start at 2001 like EllipsePartProps; they do not clash, since this class is on a
    /// separate branch under RectangleProps and reading goes through only the object's own class
    /// and its bases.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    internal new const int c_pidFirst = 2001;
    private const int c_pidEllipseWidth = c_pidFirst;
    private const int c_pidEllipseHeight = c_pidFirst + 1;
    /// <summary>
    /// The resolved sizes have ids of their own (2003 and 2004), so they are stored next to the
    /// unresolved Unit values.
    /// </summary>
    private const int c_pidResolvedEllipseWidth = c_pidFirst + 2;
    private const int c_pidResolvedEllipseHeight = c_pidFirst + 3;

    /// <summary>
    /// Holds a numeric corner width set through the internal ResolvedEllipseWidth; it starts at 0,
    /// which is also the default that is passed when it is written.
    /// </summary>
    [
      XmlAttribute("ResolvedEllipseWidth")
    ]
    private double _resolvedEllipseWidth;

    [
      XmlAttribute("ResolvedEllipseHeight")
    ]
    private double _resolvedEllipseHeight;

    /// <summary>
    /// The Unit fields are set to the defaults here; left at default(Unit), they would not equal
    /// s_DefEllipseWidth or s_DefEllipseHeight, and ShouldSerialize would report them as changed.
    /// </summary>
    public RoundRectangleProps() {
      _ellipseWidth = s_DefEllipseWidth;
      _ellipseHeight = s_DefEllipseHeight;
    }

    /// <summary>
    /// Writes the two Unit values against their static defaults and the two resolved doubles
    /// against 0.
    /// </summary>
    internal override void NS_Serialize(C1WriterBase writer) {
      base.NS_Serialize(writer);
      writer.WriteStructProp(c_pidEllipseWidth, _ellipseWidth, s_DefEllipseWidth);
      writer.WriteStructProp(c_pidEllipseHeight, _ellipseHeight, s_DefEllipseHeight);
      writer.WriteDoubleProp(c_pidResolvedEllipseWidth, _resolvedEllipseWidth, 0);
      writer.WriteDoubleProp(c_pidResolvedEllipseHeight, _resolvedEllipseHeight, 0);
    }

    internal override void NS_DeserializeProp(C1ReaderBase reader) {
      switch (reader.PropId) {
        case c_pidEllipseWidth:
          // ReadStruct fills the Unit field in place through ref.
          reader.ReadStruct(ref _ellipseWidth);
          break;
        case c_pidEllipseHeight:
          reader.ReadStruct(ref _ellipseHeight);
          break;
        case c_pidResolvedEllipseWidth:
          _resolvedEllipseWidth = reader.ReadDouble();
          break;
        case c_pidResolvedEllipseHeight:
          _resolvedEllipseHeight = reader.ReadDouble();
          break;
        default:
          base.NS_DeserializeProp(reader);
          break;
      }
    }

    /// <summary>
    /// Follows the ShouldSerialize plus property name pattern that reflection-based serializers and
    /// designers look for; it returns true only when EllipseWidth differs from its default.
    /// </summary>
    [System.Reflection.Obfuscation(Exclude = true)]
    [SmartAssembly.Attributes.DoNotObfuscate]
    protected bool ShouldSerializeEllipseWidth() {
      return !_ellipseWidth.Equals(s_DefEllipseWidth);
    }

    /// <summary>
    /// Returns true only when EllipseHeight differs from s_DefEllipseHeight.
    /// </summary>
    [System.Reflection.Obfuscation(Exclude = true)]
    [SmartAssembly.Attributes.DoNotObfuscate]
    protected bool ShouldSerializeEllipseHeight() {
      return !_ellipseHeight.Equals(s_DefEllipseHeight);
    }

    /// <summary>
    /// Copies both the Unit values and their resolved numbers, so the copy holds the same resolved
    /// sizes as the source without resolving them again.
    /// </summary>
    public override void AssignFrom(ShapeProps source) {
      base.AssignFrom(source);
      RoundRectangleProps sourceRRP = source as RoundRectangleProps;
      if (sourceRRP != null) {
        _ellipseWidth = sourceRRP._ellipseWidth;
        _ellipseHeight = sourceRRP._ellipseHeight;
        _resolvedEllipseWidth = sourceRRP._resolvedEllipseWidth;
        _resolvedEllipseHeight = sourceRRP._resolvedEllipseHeight;
      }
    }

    /// <summary>
    /// The value is stored only after CheckCoord, which is given the Unit from value.AsUnit and the
    /// length types allowed for RectangleProps.
    /// </summary>
    public Unit EllipseWidth {
      get { return _ellipseWidth; }
      set {
        CheckCoord(value.AsUnit, RectangleProps.s_PossibleLengthTypes);
        _ellipseWidth = value;
      }
    }

    /// <summary>
    /// Validated in the same way as EllipseWidth before it is stored.
    /// </summary>
    public Unit EllipseHeight {
      get { return _ellipseHeight; }
      set {
        CheckCoord(value.AsUnit, RectangleProps.s_PossibleLengthTypes);
        _ellipseHeight = value;
      }
    }

    /// <summary>
    /// Internal and not validated; the stored number is written by NS_Serialize and copied by
    /// AssignFrom.
    /// </summary>
    internal double ResolvedEllipseWidth {
      get { return _resolvedEllipseWidth; }
      set { _resolvedEllipseWidth = value; }
    }

    internal double ResolvedEllipseHeight {
      get { return _resolvedEllipseHeight; }
      set { _resolvedEllipseHeight = value; }
    }
  }
}
