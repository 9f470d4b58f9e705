using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Xml.Serialization;
using C1.FenleVel.NativeSerialization;

namespace C1.FenleVel
{
  /// <summary>
  /// Represents the rectangle properties.
  /// </summary>
	public class RectangleProps : ShapeProps
  {
    #region ** fields

    /// <summary>
    /// X and Y default to Empty, and Width and Height default to the object's own size. So by
    /// default the rectangle fills the object.
    /// </summary>
    [XmlAttribute("X")]
    private Unit _x;

    [XmlAttribute("Y")]
    private Unit _y;

    [XmlAttribute("Width")]
    private Unit _width;

    [XmlAttribute("Height")]
    private Unit _height;

    private static readonly Unit c_DefX = Unit.Empty;
    private static readonly Unit c_DefY = Unit.Empty;
    private static readonly Unit c_DefWidth = new Unit(LengthRef.Predefined.SelfWidth);
    private static readonly Unit c_DefHeight = new Unit(LengthRef.Predefined.SelfHeight);

    /// <summary>
    /// Width and height may be absolute, may refer to the object itself, or may be expressions.
    /// Every setter checks a value against this list before storing it.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    protected static System.Type[] s_PossibleLengthTypes = new System.Type[] { typeof(LengthAbs), typeof(LengthRef), typeof(LengthExp) };

    #endregion

    #region ** native serialization

    /// <include file='doc\NativeSerialization.uex' path='docs/internals/*'/>
    [EditorBrowsable(EditorBrowsableState.Never)]
    internal const int c_pidFirst = 1001;

    /// <summary>
    /// Ids 1001 to 1005 are the ids of this class. They must not be reused by a base or derived
    /// class, or stored documents read back into the wrong fields.
    /// </summary>
    private const int c_pidX = 1001;
    private const int c_pidY = 1002;
    private const int c_pidWidth = 1003;
    private const int c_pidHeight = 1004;
    private const int c_pidResolvedBounds = 1005;

    #endregion

    #region ** constructor
    /// <summary>
    /// Initializes a new instance of the <see cref="RectangleProps"/> class.
    /// </summary>
    public RectangleProps()
    {
      _x = c_DefX; _y = c_DefY;
      _width = c_DefWidth; _height = c_DefHeight;
    }
    #endregion

    #region ** overrides
    internal override void NS_Serialize(C1WriterBase writer)
    {
      base.NS_Serialize(writer);
      // Each value is written together with its default, so the writer can leave out values that
      // are unchanged.
      writer.WriteStructProp<Unit>(c_pidX, _x, c_DefX);
      writer.WriteStructProp<Unit>(c_pidY, _y, c_DefY);
      writer.WriteStructProp<Unit>(c_pidWidth, _width, c_DefWidth);
      writer.WriteStructProp<Unit>(c_pidHeight, _height, c_DefHeight);
      // ResolvedBounds is saved as well, so a loaded document can be drawn without resolving the
      // bounds again. It is written only when it is not empty.
      writer.WriteRectangleDPropIfNotEmpty(c_pidResolvedBounds, _resolvedBounds);
    }

    internal override void NS_DeserializeProp(C1ReaderBase reader)
    {
      switch (reader.PropId)
      {
        case c_pidX:
          // Each id reads back into its own field. Ids not owned by this class go on to the base
          // class.
          reader.ReadStruct<Unit>(ref _x);
          break;
        case c_pidY:
          reader.ReadStruct<Unit>(ref _y);
          break;
        case c_pidWidth:
          reader.ReadStruct<Unit>(ref _width);
          break;
        case c_pidHeight:
          reader.ReadStruct<Unit>(ref _height);
          break;
        case c_pidResolvedBounds:
          _resolvedBounds = reader.ReadRectangleD();
          break;
        default:
          base.NS_DeserializeProp(reader);
          break;
      }
    }

    /// <summary>
    /// Assigns the rectangle properties from specified object.
    /// </summary>
    /// <param name="source"><see cref="ShapeProps"/> object to copy properties from.</param>
    public override void AssignFrom(ShapeProps source)
    {
      base.AssignFrom(source);
      RectangleProps src = source as RectangleProps;
      if (src != null)
      {
        // ResolvedBounds is copied along with the Unit values, so the copy draws at the same place
        // until its bounds are resolved again.
        _x = src._x;
        _y = src._y;
        _width = src._width;
        _height = src._height;
        _resolvedBounds = src._resolvedBounds;
      }
    }
    #endregion

    #region ** public properties

    /// <summary>
    /// Gets or sets the abscissa of the left border.
    /// </summary>
    public Unit X
    {
      get { return _x; }
      set
      {
        // A value whose length type is not in s_PossibleLengthTypes is rejected by CheckCoord
        // before the field changes. The same check is made in each setter below.
        CheckCoord(value.AsUnit, s_PossibleLengthTypes);
        _x = value;
      }
    }

    /// <summary>
    /// Gets or sets the ordinate of the top border.
    /// </summary>
    public Unit Y
    {
      get { return _y; }
      set
      {
        CheckCoord(value.AsUnit, s_PossibleLengthTypes);
        _y = value;
      }
    }

    /// <summary>
    /// Gets or sets the width of the rectangle.
    /// </summary>
    public Unit Width
    {
      get { return _width; }
      set
      {
        CheckCoord(value.AsUnit, s_PossibleLengthTypes);
        _width = value;
      }
    }

    /// <summary>
    /// Gets or sets the height of the rectangle.
    /// </summary>
    public Unit Height
    {
      get { return _height; }
      set
      {
        CheckCoord(value.AsUnit, s_PossibleLengthTypes);
        _height = value;
      }
    }
    #endregion

    #region ** internal properties

    /// <summary>
    /// Holds the bounds in the document's resolved units, which DrawShape converts to device
    /// pixels. It is set from outside this class, so its value is only as current as the last
    /// resolve.
    /// </summary>
    [XmlAttribute("ResolvedBounds")]
    private RectangleD _resolvedBounds;
    internal RectangleD ResolvedBounds
    {
      get { return _resolvedBounds; }
      set { _resolvedBounds = value; }
    }

    #endregion
  }

  /// <summary>
  /// Represents a rectangle object for rendering in C1PrintCcument.
  /// </summary>
	public class RenderRectangle : RenderShapeBase
  {
    #region ** constructor

    /// <summary>
    /// Initializes a new instance of the <see cref="RenderRectangle"/> class.
    /// </summary>
    public RenderRectangle()
       : this(null)
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="RenderRectangle"/> class with specified size.
    /// </summary>
    /// <param name="width">A <see cref="Unit"/> value representing the width of the rectangle border, including the lines.</param>
    /// <param name="height">A <see cref="Unit"/> value representing the height of the rectangle border, including the lines.</param>
    public RenderRectangle(Unit width, Unit height)
       : this(null, width, height)
    {
    }
        
    /// <summary>
    /// Initializes a new instance of the <see cref="RenderRectangle"/> class with specified size and border line.
    /// </summary>
    /// <param name="width">A <see cref="Unit"/> value representing the width of the rectangle border, including the lines.</param>
    /// <param name="height">A <see cref="Unit"/> value representing the height of the rectangle border, including the lines.</param>
    /// <param name="shapeLine">A <see cref="LineDef"/> object representing the line definition to be used when drawing this rectangle.</param>
    public RenderRectangle(Unit width, Unit height, LineDef shapeLine)
      : this(null, width, height, shapeLine)
    {
    }
        
    /// <summary>
    /// Initializes a new instance of the <see cref="RenderRectangle"/> class with specified size and border line.
    /// </summary>
    /// <param name="width">A <see cref="Unit"/> value representing the width of the rectangle border, including the lines.</param>
    /// <param name="height">A <see cref="Unit"/> value representing the height of the rectangle border, including the lines.</param>
    /// <param name="shapeLine">A <see cref="LineDef"/> object representing the line definition to be used when drawing this rectangle.</param>
    /// <param name="shapeFillColor">A <see cref="Color"/> value representing the background color of this rectangle.</param>
    public RenderRectangle(Unit width, Unit height, LineDef shapeLine, Color shapeFillColor)
      : this(null, width, height, shapeLine, shapeFillColor)
    {
    }
        
    /// <summary>
    /// Initializes a new instance of the <see cref="RenderRectangle"/> class with specified size and border line.
    /// </summary>
    /// <param name="width">A <see cref="Unit"/> value representing the width of the rectangle border, including the lines.</param>
    /// <param name="height">A <see cref="Unit"/> value representing the height of the rectangle border, including the lines.</param>
    /// <param name="shapeLine">A <see cref="LineDef"/> object representing the line definition to be used when drawing this rectangle.</param>
    /// <param name="shapeFillBrush">A <see cref="Brush"/> object to be used when filling the background of this rectangle.</param>
    public RenderRectangle(Unit width, Unit height, LineDef shapeLine, Brush shapeFillBrush)
      : this(null, width, height, shapeLine, shapeFillBrush)
    {
    }
    
    /// <summary>
    /// Initializes a new instance of the <see cref="RenderRectangle"/> class.
    /// </summary>
    /// <param name="x">A value in <see cref="Unit"/> that indicates the abscissa of the rectangle.</param>
    /// <param name="y">A value in <see cref="Unit"/> that indicates the ordinate of the rectangle.</param>
    /// <param name="width">A value in <see cref="Unit"/> that indicates the width of the rectangle.</param>
    /// <param name="height">A value in <see cref="Unit"/> that indicates the height of the rectangle.</param>
    public RenderRectangle(Unit x, Unit y, Unit width, Unit height)
       : this(null, x, y, width, height)
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="RenderRectangle"/> class.
    /// </summary>
    /// <param name="x">A value in <see cref="Unit"/> that indicates the abscissa of the rectangle.</param>
    /// <param name="y">A value in <see cref="Unit"/> that indicates the ordinate of the rectangle.</param>
    /// <param name="width">A value in <see cref="Unit"/> that indicates the width of the rectangle.</param>
    /// <param name="height">A value in <see cref="Unit"/> that indicates the height of the rectangle.</param>
    /// <param name="shapeLine">A <see cref="LineDef"/> object representing the line definition to be used when drawing this rectangle.</param>
    public RenderRectangle(Unit x, Unit y, Unit width, Unit height, LineDef shapeLine)
      : this(null, x, y, width, height, shapeLine)
    {
    }
       
    /// <summary>
    /// Initializes a new instance of the <see cref="RenderRectangle"/> class.
    /// </summary>
    /// <param name="x">A value in <see cref="Unit"/> that indicates the abscissa of the rectangle.</param>
    /// <param name="y">A value in <see cref="Unit"/> that indicates the ordinate of the rectangle.</param>
    /// <param name="width">A value in <see cref="Unit"/> that indicates the width of the rectangle.</param>
    /// <param name="height">A value in <see cref="Unit"/> that indicates the height of the rectangle.</param>
    /// <param name="shapeLine">A <see cref="LineDef"/> object representing the line definition to be used when drawing this rectangle.</param>
    /// <param name="shapeFillColor">A <see cref="Color"/> value representing the background color of this rectangle.</param>
    public RenderRectangle(Unit x, Unit y, Unit width, Unit height, LineDef shapeLine, Color shapeFillColor)
      : this(null, x, y, width, height, shapeLine, shapeFillColor)
    {
    }
    
    /// <summary>
    /// Initializes a new instance of the <see cref="RenderRectangle"/> class.
    /// </summary>
    /// <param name="x">A value in <see cref="Unit"/> that indicates the abscissa of the rectangle.</param>
    /// <param name="y">A value in <see cref="Unit"/> that indicates the ordinate of the rectangle.</param>
    /// <param name="width">A value in <see cref="Unit"/> that indicates the width of the rectangle.</param>
    /// <param name="height">A value in <see cref="Unit"/> that indicates the height of the rectangle.</param>
    /// <param name="shapeLine">A <see cref="LineDef"/> object representing the line definition to be used when drawing this rectangle.</param>
    /// <param name="shapeFillBrush">A <see cref="Brush"/> object representing the background brush of this rectangle.</param>
    public RenderRectangle(Unit x, Unit y, Unit width, Unit height, LineDef shapeLine, Brush shapeFillBrush)
      : this(null, x, y, width, height, shapeLine, shapeFillBrush)
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="RenderRectangle"/> class.
    /// </summary>
    /// <param name="document"><see cref="TelviLor"/> object that is owner of this object.
    /// The document is used to store styles defined in the resource dictionary and extender objects</param>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public RenderRectangle(TelviLor document)
       : base(document)
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="RenderRectangle"/> class with specified size.
    /// </summary>
    /// <param name="document"><see cref="TelviLor"/> object that is owner of this object.
    /// The document is used to store styles defined in the resource dictionary and extender objects</param>
    /// <param name="width">A <see cref="Unit"/> value representing the width of the rectangle border, including the lines.</param>
    /// <param name="height">A <see cref="Unit"/> value representing the height of the rectangle border, including the lines.</param>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public RenderRectangle(TelviLor document, Unit width, Unit height)
      : this(document)
    {
      // Only the size is set here. X and Y keep their defaults.
      Rectangle.Width = width;
      Rectangle.Height = height;
    }
    
    /// <summary>
    /// Initializes a new instance of the <see cref="RenderRectangle"/> class with specified size and border line.
    /// </summary>
    /// <param name="document"><see cref="TelviLor"/> object that is owner of this object.
    /// The document is used to store styles defined in the resource dictionary and extender objects</param>
    /// <param name="width">A <see cref="Unit"/> value representing the width of the rectangle border, including the lines.</param>
    /// <param name="height">A <see cref="Unit"/> value representing the height of the rectangle border, including the lines.</param>
    /// <param name="shapeLine">A <see cref="LineDef"/> object representing the line definition to be used when drawing this rectangle.</param>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public RenderRectangle(TelviLor document, Unit width, Unit height, LineDef shapeLine) : this(document, width, height)
    {
      // Each longer overload chains to a shorter one and then adds one style setting. A fill set
      // here is applied after the line definition.
      Style.ShapeLine = shapeLine;
    }
    
    /// <summary>
    /// Initializes a new instance of the <see cref="RenderRectangle"/> class with specified size and border line.
    /// </summary>
    /// <param name="document"><see cref="TelviLor"/> object that is owner of this object.
    /// The document is used to store styles defined in the resource dictionary and extender objects</param>
    /// <param name="width">A <see cref="Unit"/> value representing the width of the rectangle border, including the lines.</param>
    /// <param name="height">A <see cref="Unit"/> value representing the height of the rectangle border, including the lines.</param>
    /// <param name="shapeLine">A <see cref="LineDef"/> object representing the line definition to be used when drawing this rectangle.</param>
    /// <param name="shapeFillColor">A <see cref="Color"/> value representing the background color of this rectangle.</param>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public RenderRectangle(TelviLor document, Unit width, Unit height, LineDef shapeLine, Color shapeFillColor)
      : this(document, width, height, shapeLine)
    {
      Style.ShapeFillColor = shapeFillColor;
    }
    
    /// <summary>
    /// Initializes a new instance of the <see cref="RenderRectangle"/> class with specified size and border line.
    /// </summary>
    /// <param name="document"><see cref="TelviLor"/> object that is owner of this object.
    /// The document is used to store styles defined in the resource dictionary and extender objects</param>
    /// <param name="width">A <see cref="Unit"/> value representing the width of the rectangle border, including the lines.</param>
    /// <param name="height">A <see cref="Unit"/> value representing the height of the rectangle border, including the lines.</param>
    /// <param name="shapeLine">A <see cref="LineDef"/> object representing the line definition to be used when drawing this rectangle.</param>
    /// <param name="shapeFillBrush">A <see cref="Brush"/> object to be used when filling the background of this rectangle.</param>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public RenderRectangle(TelviLor document, Unit width, Unit height, LineDef shapeLine, Brush shapeFillBrush)
      : this(document, width, height, shapeLine)
    {
      Style.ShapeFillBrush = shapeFillBrush;
    }
    
    /// <summary>
    /// Initializes a new instance of the <see cref="RenderRectangle"/> class.
    /// </summary>
    /// <param name="document"><see cref="TelviLor"/> object that is owner of this object.
    /// The document is used to store styles defined in the resource dictionary and extender objects</param>
    /// <param name="x">A value in <see cref="Unit"/> that indicates the abscissa of the rectangle.</param>
    /// <param name="y">A value in <see cref="Unit"/> that indicates the ordinate of the rectangle.</param>
    /// <param name="width">A value in <see cref="Unit"/> that indicates the width of the rectangle.</param>
    /// <param name="height">A value in <see cref="Unit"/> that indicates the height of the rectangle.</param>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public RenderRectangle(TelviLor document, Unit x, Unit y, Unit width, Unit height)
      : this(document, width, height)
    {
      // The chained constructor has already set the width and height. They are set again here
      // after X and Y, and end with the same values.
      Rectangle.X = x;
      Rectangle.Y = y;
      Rectangle.Width = width;
      Rectangle.Height = height;
    }
    
    /// <summary>
    /// Initializes a new instance of the <see cref="RenderRectangle"/> class.
    /// </summary>
    /// <param name="document"><see cref="TelviLor"/> object that is owner of this object.
    /// The document is used to store styles defined in the resource dictionary and extender objects</param>
    /// <param name="x">A value in <see cref="Unit"/> that indicates the abscissa of the rectangle.</param>
    /// <param name="y">A value in <see cref="Unit"/> that indicates the ordinate of the rectangle.</param>
    /// <param name="width">A value in <see cref="Unit"/> that indicates the width of the rectangle.</param>
    /// <param name="height">A value in <see cref="Unit"/> that indicates the height of the rectangle.</param>
    /// <param name="shapeLine">A <see cref="LineDef"/> object representing the line definition to be used when drawing this rectangle.</param>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public RenderRectangle(TelviLor document, Unit x, Unit y, Unit width, Unit height, LineDef shapeLine)
      : this(document, x, y, width, height)
    {
      Style.ShapeLine = shapeLine;
    }
        
    /// <summary>
    /// Initializes a new instance of the <see cref="RenderRectangle"/> class.
    /// </summary>
    /// <param name="document"><see cref="TelviLor"/> object that is owner of this object.
    /// The document is used to store styles defined in the resource dictionary and extender objects</param>
    /// <param name="x">A value in <see cref="Unit"/> that indicates the abscissa of the rectangle.</param>
    /// <param name="y">A value in <see cref="Unit"/> that indicates the ordinate of the rectangle.</param>
    /// <param name="width">A value in <see cref="Unit"/> that indicates the width of the rectangle.</param>
    /// <param name="height">A value in <see cref="Unit"/> that indicates the height of the rectangle.</param>
    /// <param name="shapeLine">A <see cref="LineDef"/> object representing the line definition to be used when drawing this rectangle.</param>
    /// <param name="shapeFillColor">A <see cref="Color"/> value representing the background color of this rectangle.</param>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public RenderRectangle(TelviLor document, Unit x, Unit y, Unit width, Unit height, LineDef shapeLine, Color shapeFillColor)
      : this(document, x, y, width, height, shapeLine)
    {
      Style.ShapeFillColor = shapeFillColor;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="RenderRectangle"/> class.
    /// </summary>
    /// <param name="document"><see cref="TelviLor"/> object that is owner of this object.
    /// The document is used to store styles defined in the resource dictionary and extender objects</param>
    /// <param name="x">A value in <see cref="Unit"/> that indicates the abscissa of the rectangle.</param>
    /// <param name="y">A value in <see cref="Unit"/> that indicates the ordinate of the rectangle.</param>
    /// <param name="width">A value in <see cref="Unit"/> that indicates the width of the rectangle.</param>
    /// <param name="height">A value in <see cref="Unit"/> that indicates the height of the rectangle.</param>
    /// <param name="shapeLine">A <see cref="LineDef"/> object representing the line definition to be used when drawing this rectangle.</param>
    /// <param name="shapeFillBrush">A <see cref="Brush"/> object to be used when filling the background of this rectangle.</param>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public RenderRectangle(TelviLor document, Unit x, Unit y, Unit width, Unit height, LineDef shapeLine, Brush shapeFillBrush)
      : this(document, x, y, width, height, shapeLine)
    {
      Style.ShapeFillBrush = shapeFillBrush;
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
      return new RenderRectangle(Document);
    }

    /// <summary>
    /// Creates new instance of the <see cref="ShapeProps"/> inherited class and returns a reference to it.
    /// </summary>
    /// <returns>New instance of the <see cref="ShapeProps"/> inherited class.</returns>
    [EditorBrowsable(EditorBrowsableState.Never)]
    protected override ShapeProps CreateProps()
    {
      return new RectangleProps();
    }

    /// <summary>
    /// Gets the rectangle parameters of this object.
    /// </summary>
    public new RectangleProps Rectangle
    {
      get
      {
        // The cast holds because CreateProps always returns a RectangleProps.
        return (RectangleProps)base.Shape;
      }
    }

    #endregion

    #region ** drawing

    /// <summary>
    /// Draws the shape, defined bounds, attributes and shadow parameters.
    /// </summary>
    /// <remarks>
    /// User overrides shape drawing implementation by overriding this method.
    /// </remarks>
    /// <param name="g">The <see cref="System.Drawing.Graphics"/> object to use when drawing the shape.</param>
    /// <param name="rectanglePx">The boundaries of the shape in device units. This parameter determines the extent of the drawing area for the operation and sets the alignment for output text.</param>
    /// <param name="shadowPenPx">Area of the shadow for pen in device units.</param>
    /// <param name="shadowFillPx">Area of the shadow fir fill in device units.</param>
    /// <param name="shapeParams">A <see cref="RenderShapeBase.ShapeParams"/> structure that contains the shape parameters.</param>
    /// <param name="pdp">The <see cref="PageDrawParams"/> structure that defines the parameters of page drawing for performance.</param>
    [EditorBrowsable(EditorBrowsableState.Never)]
    protected virtual void InternalDrawShape(Graphics g,
      Rectangle rectanglePx,
      Rectangle shadowPenPx,
      Rectangle shadowFillPx,
      ShapeParams shapeParams,
      PageDrawParams pdp)
    {
      // The drawing order is shadow, then fill, then outline, so each later layer paints over the
      // earlier one. A filled shape casts a solid shadow. An unfilled shape casts an outline
      // shadow, and only if it has a pen.
      if (shapeParams.ShadowVisible)
      {
        if (Style.IsHasShapeFill(shapeParams.Context))
        {
          using (SolidBrush b = new SolidBrush(GraphicsUtils.ConvertColor(shapeParams.ShadowParams.Color)))
          {
            g.FillRectangle(b, shadowFillPx);
          }
        }
        else if (shapeParams.Pen != null)
        {
          shapeParams.Pen.DrawRectangle(g, shapeParams.PenWidth, shapeParams.ShadowParams.Color, Utils.TransparentColor,
            shadowPenPx.X, shadowPenPx.Y, shadowPenPx.Width, shadowPenPx.Height);
        }
      }

      // The fill is laid out in the full rectangle, from the shape fill color or brush.
      if (Style.IsHasShapeFill(shapeParams.Context))
      {
        GraphicsUtils.FillRect(g, Style, shapeParams.Context, Style.c_propShapeFillColor, Style.c_propShapeFillBrush,
          rectanglePx.X, rectanglePx.Y, rectanglePx.Width, rectanglePx.Height);
      }

      if (shapeParams.Pen != null)
      {
        // The GDI device context is created and released within this block. Drawing through it
        // replaces, not adds to, the GDI+ call below.
        if (pdp.UseGdiToDrawLinesWhenPossible)
        {
          using (GraphicsUtils.GdiDc dc = new GraphicsUtils.GdiDc(g, false))
          {
            shapeParams.Pen.DrawRectangle(dc, shapeParams.PenWidth, rectanglePx.X, rectanglePx.Y, rectanglePx.Width, rectanglePx.Height);
          }
        }
        else
        {
          shapeParams.Pen.DrawRectangle(g, shapeParams.PenWidth, rectanglePx.X, rectanglePx.Y, rectanglePx.Width, rectanglePx.Height);
        }
      }
    }

    /// <summary>
    /// Draws the shape, defined bounds, attributes and shadow parameters.
    /// </summary>
    /// <param name="g">The <see cref="System.Drawing.Graphics"/> object to use when drawing the shape.</param>
    /// <param name="drawBoundsPx">Bounds of the page in device units to draw at</param>
    /// <param name="shapeParams">A <see cref="RenderShapeBase.ShapeParams"/> structure that contains the shape parameters.</param>
    /// <param name="pdp">The <see cref="PageDrawParams"/> structure that defines the parameters of page drawing for performance.</param>
    [EditorBrowsable(EditorBrowsableState.Never)]
    protected override void DrawShape(Graphics g, Rectangle drawBoundsPx, ShapeParams shapeParams, PageDrawParams pdp)
    {
      // ResolvedBounds is given relative to the object's page area. It is converted with the DPI
      // of the Graphics object, then moved by the draw origin to give device pixels.
      Rectangle rectanglePx = this.Document.FromRU(Rectangle.ResolvedBounds, g.DpiX, g.DpiY, true);
      rectanglePx.Offset(drawBoundsPx.Left, drawBoundsPx.Top);

      // The outline shadow is the rectangle scaled about its centre by SizeKoef, then moved by
      // (Dx, Dy). Example: a width of 100 with SizeKoef 0.9 gives 90, and X moves by (100 - 90) /
      // 2 = 5.
      Rectangle shadowPenPx = rectanglePx;
      shadowPenPx.Width = Utils.Round(shadowPenPx.Width * shapeParams.ShadowParams.SizeKoef);
      shadowPenPx.Height = Utils.Round(shadowPenPx.Height * shapeParams.ShadowParams.SizeKoef);
      shadowPenPx.X += (rectanglePx.Width - shadowPenPx.Width) / 2;
      shadowPenPx.Y += (rectanglePx.Height - shadowPenPx.Height) / 2;
      shadowPenPx.Offset(shapeParams.ShadowParams.Dx, shapeParams.ShadowParams.Dy);

      Rectangle shadowFillPx;
      if (shapeParams.Pen != null)
      {
        shadowFillPx = rectanglePx;
        shadowFillPx.Width = Utils.Round(shadowFillPx.Width * shapeParams.ShadowParams.SizeKoef);
        shadowFillPx.Height = Utils.Round(shadowFillPx.Height * shapeParams.ShadowParams.SizeKoef);
        shadowFillPx.X += (rectanglePx.Width - shadowFillPx.Width) / 2;
        shadowFillPx.Y += (rectanglePx.Height - shadowFillPx.Height) / 2;
        shadowFillPx.Offset(shapeParams.ShadowParams.Dx, shapeParams.ShadowParams.Dy);
        // A pen straddles the edge, so the solid shadow is grown by half the scaled pen width on
        // each side to match the outer edge of the outline. Example: PenWidth 4 and SizeKoef 1
        // grow it by 2 on every side.
        shadowFillPx.Inflate(
          Utils.Round(shapeParams.PenWidth * shapeParams.ShadowParams.SizeKoef / 2.0),
          Utils.Round(shapeParams.PenWidth * shapeParams.ShadowParams.SizeKoef / 2.0));
      }
      else
      {
        // Without a pen there is no outline to match, so the solid shadow has the same area as the
        // scaled rectangle.
        shadowFillPx = shadowPenPx;
      }

      InternalDrawShape(g, rectanglePx, shadowPenPx, shadowFillPx, shapeParams, pdp);
    }
    #endregion

    #region fragment support
    internal override RenderFragment InternalBuildFragment()
    {
      // Child objects are laid out into the rectangle's main fragment before it is returned.
      RenderRectangleFragment fr = new RenderRectangleFragment(this);
      BuildMainFragmentProcessChildren(fr);
      return fr;
    }
    #endregion
	}
}
