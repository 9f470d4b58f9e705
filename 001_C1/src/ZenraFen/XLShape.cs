/*
 * Shape model for sheet drawings. It keeps a shape's geometry, outline, fill, rotation and text
 * settings, and converts them to and from a dictionary of ushort property ids and int values.
 * ParseProperties reads the ids each class knows and returns the rest. The text subclass runs the
 * base parse first, then handles what the base left over. CreateProperties goes the other way: the
 * text subclass adds its ids and then calls the base to add the shared ones. Color values pass
 * through the owning workbook's palette when a sheet with a book is attached, and through
 * XLStyle's palette otherwise.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;

namespace C1.ZenraFen
{
  /// <summary>
  /// Abstract base for shapes. Each subclass must report its IsEmpty, ShapeType and
  /// IsClientTextbox.
  /// </summary>
  internal abstract class XLShape : ICloneable
  {
    #region fields

    internal XLSheet _sheet = null;
    internal int _id = -1;
    internal int _row = 0;
		internal int _col = 0;

    /// <summary>
    /// The two corners as stored, in any order; Rectangle normalizes them when read.
    /// </summary>
    private Point _start, _end;
    private object _tag;

    private float _rotation = 0;

    // hyperlink
    private string _hyperlink = null;

    // flags affecting layout, etc
    private ShapeFlags _options = 0;

    // outline
    private float _lineWidth = 0;
    private Color _lineColor = Color.Black;
    private XLShapeLineStyleEnum _lineStyle = XLShapeLineStyleEnum.Simple;
    private XLShapeDashedLineStyleEnum _dashedLineStyle = XLShapeDashedLineStyleEnum.Solid;

    // fill
    private Color _foreColor;
    private Color _fillColor;
    private int _fillOpacity;
    private int _filled;

    // shadow
    private Color _shadowColor;

    // name (macro, optional)
    private string _name = null;
    // description (alternative text optional)
    private string _description = null;
    // child anchor
    private byte[] _childAnchorData = null;
    // object option flags
    private ObjectOptionFlags _objOptionFlags = ObjectOptionFlags.Locked | ObjectOptionFlags.Printable | ObjectOptionFlags.AutoFill | ObjectOptionFlags.AutoLine;
    /// <summary>
    /// -1 is a sentinel meaning "not set", so the getter computes a default from ShapeType instead
    /// of returning this value.
    /// </summary>
    private long _objOptionExFlags = -1;
    // unused (preserved) properties
    private Dictionary<ushort, int> _knownOpaque = new Dictionary<ushort, int>();

    // macro property
    private OpaqueRecord _link = null;

    #endregion

    #region ctor

    /// <summary>
    /// Colors are set here rather than at their declarations, so fill and foreground start as
    /// Transparent, which CreateProperties treats as "write nothing".
    /// </summary>
    internal XLShape()
    {
      this.AnchorType = AnchorType.Default;
      _foreColor = Color.Transparent;
      _fillColor = Color.Transparent;
      _shadowColor = Color.Black;
      _lineColor = Color.Black;
      // 0x00010000 is the upper bound of FillOpacity and the value CreateProperties leaves out.
      _fillOpacity = 0x00010000;
      _objOptionExFlags = -1;
      _id = -1;
    }
    internal XLShape(XLSheet sheet)
      : this()
    {
      _sheet = sheet;
    }
    #endregion

    #region ICloneable
    object ICloneable.Clone()
    {
      return this.Clone();
    }
    public XLShape Clone()
    {
      return this.Clone(null);
    }
    internal virtual XLShape Clone(XLSheet sheet)
    {
      // MemberwiseClone is shallow, so the clone shares _knownOpaque, _childAnchorData, _link and
      // _tag with the source. Only the sheet is rebound, and it may be null.
      XLShape s = (XLShape)this.MemberwiseClone();
      s._sheet = sheet;
      return s;
    }
    #endregion

    #region public
    public abstract bool IsEmpty { get; }
    internal abstract ShapeType ShapeType { get; }
    internal abstract bool IsClientTextbox { get; }

    public int Id { get { return _id; } }

    /// <summary>
    /// Negative values clamp to 0, so Row = -3 stores 0.
    /// </summary>
    public int Row { get { return _row; } set { _row = Math.Max(0, value); } }
		public int Column { get { return _col; } set { _col = Math.Max(0, value); } }

    public XLSheet Sheet { get { return _sheet; } }

    public BelbeNix Workbook { get { return (_sheet != null) ? _sheet.Book : null; } }

    public Rectangle Rectangle
    {
      get
      {
        // Example: start (10,20) and end (4,5) give Location (4,5), width 6 and height 15.
        Point p = new Point(Math.Min(_start.X, _end.X), Math.Min(_start.Y, _end.Y));
        int h = Math.Abs(_start.Y - _end.Y);
        int w = Math.Abs(_start.X - _end.X);
        return new Rectangle(p.X, p.Y, w, h);
      }
      set
      {
        // A new value stores Location as the start and bottom-right as the end, so the corners are
        // normalized from then on.
        if (value != this.Rectangle)
        {
          _start = value.Location;
          _end = new Point(value.Right, value.Bottom);
        }
      }
    }
    public float Rotation
    {
      get { return _rotation; }
      set { _rotation = value; }
    }
    public float LineWidth
    {
      get { return _lineWidth; }
      set { _lineWidth = value; }
    }
    public Color LineColor
    {
      get { return _lineColor; }
      set { _lineColor = value; }
    }
    public XLShapeLineStyleEnum LineStyle
    {
      get { return _lineStyle; }
      set { _lineStyle = value; }
    }
    public XLShapeDashedLineStyleEnum DashedLineStyle
    {
      get { return _dashedLineStyle; }
      set { _dashedLineStyle = value; }
    }

    internal Color ForeColor { get { return _foreColor; } set { _foreColor = value; } }
    internal Color ShadowColor { get { return _shadowColor; } set { _shadowColor = value; } }
    /// <summary>
    /// Also sets _filled: 0x110010 for a transparent color, 0 otherwise. CreateProperties writes
    /// _filled under 0x01BF only when it is nonzero.
    /// </summary>
    internal Color FillColor { get { return _fillColor; } set { _filled = (XLStyle.IsTransparent(value)) ? 0x110010 : 0x00; _fillColor = value; } }
    /// <summary>
    /// Clamps to 0..0x00010000, so 0x20000 becomes 0x10000 and -5 becomes 0.
    /// </summary>
    internal int FillOpacity { get { return _fillOpacity; } set { _fillOpacity = Math.Max(0, Math.Min(value, 0x00010000)); } }

    public string Hyperlink { get { return _hyperlink == null ? string.Empty : _hyperlink; } set { _hyperlink = value; } }

    internal object Tag { get { return _tag; } set { _tag = value; } }

    internal Point StartPoint { get { return _start; } set { _start = value; } }
    internal Point EndPoint { get { return _end; } set { _end = value; } }

    internal virtual AnchorType AnchorType { get; set; }
    internal string Name { get { return _name == null ? string.Empty : _name; } set { _name = value; } }
    internal string Description { get { return _description == null ? string.Empty : _description; } set { _description = value; } }
    internal ShapeFlags Options { get { return _options; } set { _options = value; } }
    internal OpaqueRecord LinkRecord { get { return _link; } set { _link = value; } }
    internal byte[] ChildAnchorData { get { return _childAnchorData; } set { _childAnchorData = value; } }
    internal ObjectOptionFlags ObjectOptionFlags { get { return _objOptionFlags; } set { _objOptionFlags = value; } }
    internal long ObjectOptionExFlags
    {
      get
      {
        // The computed default is returned but not stored, so it follows later changes to
        // AnchorType. Rectangle, group and textbox shapes get 0 when anchored as a comment.
        if (_objOptionExFlags == -1)
        {
          switch (this.ShapeType)
          {
            case ShapeType.Rectangle:
            case ShapeType.Group:
            case ShapeType.TextBox:
              {
                return (this.AnchorType == AnchorType.Comment) ? (long)0 : (long)0x01584850012F1B44;
              }
            case ShapeType.PictureFrame:
              {
                return (long)0x012F1914;
              }
            default:
              {
                return (long)0x012F06E0;
              }
          }
        }
        return _objOptionExFlags;
      }
      set
      {
        _objOptionExFlags = value;
      }
    }
    #endregion

    #region internal
    /// <summary>
    /// Reads the properties this class knows into fields and returns a new dictionary of the rest,
    /// keyed by their original ids. Values are unboxed as int, so each value must be a boxed int.
    /// </summary>
    protected internal virtual IDictionary ParseProperties(IDictionary properties)
    {
      Dictionary<ushort, int> unrecognized = new Dictionary<ushort, int>();
      foreach (ushort id in properties.Keys)
      {
        int val = (int)properties[id];
        // The low 14 bits select the property; the top two bits of the id are ignored for
        // matching. For example, 0x4181 is handled as 0x0181.
        int pid = id & 0x3FFF;
        switch (pid)
        {
          // Rotation is fixed-point in 1/65536 units, so 5898240 gives 90 degrees.
          case 0x0004: _rotation = (float)(val / 65536f); break;
          case 0x0181:
            {
              // This exact raw value is replaced with 0x50 before the palette lookup. Only the low
              // 16 bits are used as the color index.
              if (val == 0x00E1FFFF) val = 0x50;
              _foreColor = (_sheet != null && _sheet.Book != null) ? _sheet.Book.ColorFromIndex(val & 0xFFFF) : XLStyle.ColorFromIndex(val & 0xFFFF); break;
            }
          case 0x0182:
            {
              this.FillOpacity = val & 0xFFFF; break;
            }
          case 0x0183:
            {
              if (val == 0x00E1FFFF) val = 0x50;
              _fillColor = (_sheet != null && _sheet.Book != null) ? _sheet.Book.ColorFromIndex(val & 0xFFFF) : XLStyle.ColorFromIndex(val & 0xFFFF); break;
            }
          case 0x01BF: _filled = val; break;
          case 0x01C0: _lineColor = (_sheet != null && _sheet.Book != null) ? _sheet.Book.ColorFromIndex(val & 0xFFFF) : XLStyle.ColorFromIndex(val & 0xFFFF); break;
          // Width is stored in 1/635 units, so 12700 gives 20.
          case 0x01CB: _lineWidth = (float)(val / 635f); break;
          case 0x01CD: _lineStyle = (XLShapeLineStyleEnum)val; break;
          case 0x01CE: _dashedLineStyle = (XLShapeDashedLineStyleEnum)val; break;
          // Only the first value seen for each full id is kept. A repeat, or an id already held
          // from an earlier parse on this instance, is ignored.
          case 0x7F: case 0x01FF: case 0x033F:
            if (!_knownOpaque.ContainsKey(id))
            {
              _knownOpaque.Add(id, val);
            }
            break;
          // Dictionary.Add throws if the same id arrives twice. That cannot happen here, because
          // the keys come from one source dictionary.
          default: unrecognized.Add(id, val); break;
        }
      }
      return unrecognized;
    }
    /// <summary>
    /// Adds only values that differ from their defaults, so a fresh shape contributes almost
    /// nothing. The inverse scalings of ParseProperties are applied here: rotation × 65536 and
    /// width × 635, both rounded.
    /// </summary>
    protected internal virtual void CreateProperties(IDictionary properties)
    {
      if (_rotation != 0)
        properties.Add((ushort)0x0004, (int)Math.Round(_rotation * 65536f));

      if (_foreColor != Color.Transparent)
      {
        int foreIndex = (_sheet != null && _sheet.Book != null) ? _sheet.Book.IndexFromColor(_foreColor) : XLStyle.IndexFromColor(_foreColor);
        // The palette index is OR-ed with 0x08000000 on write. Parsing masks to the low 16 bits,
        // so the index survives a round trip.
        properties.Add((ushort)0x0181, foreIndex | 0x08000000);
      }
      // Opacity is written unscaled and only when below the 0x00010000 maximum.
      if (_fillOpacity != 0x00010000)
      {
        properties.Add((ushort)0x0182, (int)_fillOpacity);
      }
      if (_fillColor != Color.Transparent)
      {
        int fillIndex = (_sheet != null && _sheet.Book != null) ? _sheet.Book.IndexFromColor(_fillColor) : XLStyle.IndexFromColor(_fillColor);
        properties.Add((ushort)0x0183, fillIndex | 0x08000000);
      }
      if (_filled != 0)
      {
        properties.Add((ushort)0x01BF, _filled);
      }
      if (_lineColor != Color.Black)
      {
        int lineIndex = (_sheet != null && _sheet.Book != null) ? _sheet.Book.IndexFromColor(_lineColor) : XLStyle.IndexFromColor(_lineColor);
        properties.Add((ushort)0x01C0, lineIndex | 0x08000000);
      }
      if (_lineWidth > 0.0)
      {
        properties.Add((ushort)0x01CB, (int)Math.Round(_lineWidth * 635f)); // line_width
      }
      // Line style and dash style are only written when a positive width exists, so a zero-width
      // outline omits all three entries.
      if (_lineWidth > 0.0 && (int)_lineStyle != 0)
      {
        properties.Add((ushort)0x01CD, (int)_lineStyle); // line_style
      }
      if (_lineWidth > 0.0)
      {
        properties.Add((ushort)0x01CE, (int)_dashedLineStyle); // dashed_line_style
      }
      // The preserved entries are written back under their full original ids. Their ids must not
      // collide with ones already added.
      if (_knownOpaque.Count > 0)
      {
        foreach (ushort key in _knownOpaque.Keys)
        {
          properties.Add(key, _knownOpaque[key]);
        }
      }
    }
    #endregion
  }

  // txo
  internal abstract class XLTextShape : XLShape
  {
    /// <summary>
    /// Text read by TxoLoad or assigned directly; null reads back as an empty string.
    /// </summary>
    private string _text;
    private const int FORMAT_RUN_ENCODED_SIZE = 8;

    #region ctor
    internal XLTextShape()
    {
      Init();
    }
    internal XLTextShape(XLSheet sheet)
      : base(sheet)
    {
      Init();
    }
    /// <summary>
    /// Runs after the base constructor. TextScale 1 is later omitted on write, while Bidirectional
    /// 2 is always written because it is above 0.
    /// </summary>
    private void Init()
    {
      this.Bidirectional = 2;
      this.TextScale = 1;
      this.Locked = true;
      this.HorizAlign = XLHorizTextAlign.Left;
      this.VertAlign = XLVertTextAlign.Top;
    }
    #endregion

    #region ICloneable
    internal override XLShape Clone(C1.ZenraFen.XLSheet sheet)
    {
      return (XLTextShape)base.Clone(sheet);
    }
    #endregion

    #region public
    public string Text { get { return _text == null ? string.Empty : _text; } set { _text = value; } }
    public XLTextOrientation Orientation { get; set; }
    public XLHorizTextAlign HorizAlign { get; set; }
    public XLVertTextAlign VertAlign { get; set; }

    public bool Locked { get; set; }
    public bool Wrapped { get; set; }
    public float TextScale { get; set; }
    public int TextId { get; set; }
    public int Bidirectional { get; set; }
    public bool TextToFit { get; set; }

    public int LeftMargin { get; set; }
    public int RightMargin { get; set; }
    public int TopMargin { get; set; }
    public int BottomMargin { get; set; }


    #endregion

    #region internal
    protected internal override IDictionary ParseProperties(IDictionary properties)
    {
      Dictionary<ushort, int> unrecognized = new Dictionary<ushort, int>();
      // The base parse runs first, so this loop only sees ids the base did not claim. Whatever is
      // returned here is unclaimed by both.
      properties = base.ParseProperties(properties);
      foreach (ushort id in properties.Keys)
      {
        int val = (int)properties[id];
        int pid = id & 0x3FFF;
        switch (pid)
        {
          case 0x0080: this.TextId = val; break;
          case 0x0082: this.TopMargin = val; break;
          case 0x0084: this.BottomMargin = val; break;
          case 0x0081: this.LeftMargin = val; break;
          case 0x0083: this.RightMargin = val; break;
          case 0x0085: this.Wrapped = (val != 0); break;
          // Example: 32768 gives a scale of 0.5.
          case 0x0086: this.TextScale = (float)(val / 65536.0); break;
          case 0x008B: this.Bidirectional = val; break;
          case 0x00BF:
            {
              // Only the exact value 0x00080008 means fit-to-text; any other value clears the
              // flag.
              this.TextToFit = (val == 0x00080008);
              break;
            }
          default: unrecognized.Add(id, val); break;
        }
      }
      return unrecognized;
    }
    protected internal override void CreateProperties(IDictionary properties)
    {
      // Written on every call, with 0x80008 when TextToFit is set and 0x80000 otherwise. Text ids
      // go in before the base's shared ids.
      properties.Add((ushort)0x00BF, (this.TextToFit) ? 0x80008 : 0x80000);
      if (this.TextId > 0) properties.Add((ushort)0x0080, this.TextId);
      if (this.TopMargin > 0) properties.Add((ushort)0x0082, this.TopMargin);
      if (this.BottomMargin > 0) properties.Add((ushort)0x0084, this.BottomMargin);
      if (this.LeftMargin > 0) properties.Add((ushort)0x0081, this.LeftMargin);
      if (this.RightMargin > 0) properties.Add((ushort)0x0083, this.RightMargin);
      if (this.Wrapped) properties.Add((ushort)0x0085, 0x01); // fWordWrap = TRUE
      // Truncated rather than rounded, so 0.5 writes 32768.
      if (this.TextScale != 1) properties.Add((ushort)0x0086, (int)(this.TextScale * 65536f)); // Scale factor for text.
      if (this.Bidirectional > 0) properties.Add((ushort)0x008B, this.Bidirectional); // Text direction flags
      base.CreateProperties(properties);
    }
    #endregion

    // TXO record header, followed by the text string
    internal void TxoLoad(BiffReader br)
    {
      // The fields are read in their fixed record order; skipping any read would misalign the
      // rest, including the final string.
      UInt16 flags = br.ReadUInt16();

      // Bits 1-3 hold the horizontal alignment, bits 4-6 the vertical, and bit 9 the lock flag.
      // For example, 0x0212 gives horizontal 1, vertical 1 and Locked true.
      this.HorizAlign = (XLHorizTextAlign)((((Int16)flags) & 0x000E) >> 1);
      this.VertAlign = (XLVertTextAlign)((((Int16)flags) & 0x0070) >> 4);
      this.Locked = (((Int16)flags) & 0x0200) != 0;

      this.Orientation = (XLTextOrientation)(Int16)br.ReadUInt16();
      // Three 16-bit fields are read and discarded.
      br.ReadUInt16();
      br.ReadUInt16();
      br.ReadUInt16();

      UInt16 cchText = br.ReadUInt16(); // Length of the string stored in the continue records

      // A further 16-bit and 32-bit field are skipped before the text.
      br.ReadUInt16();
      br.ReadInt32();
      // With a length of 0 no string is read, and Text keeps its previous value.
      if (cchText > 0)
      {
        // The string is read and assigned to Text.
        this.Text = br.ReadString(cchText);
      }
    }
  }
}
