using System.ComponentModel;
using System.Xml.Serialization;

using C1.FenleVel.Serialization;

namespace C1.FenleVel
{
  /// <summary>
  /// Provides information about a <see cref="C1Anchor"/>.
  /// </summary>
  [EditorBrowsable(EditorBrowsableState.Advanced)]
  [C1ClassSerialization(true)]
  public class C1AnchorInfo
  {
    #region ** fields

    [XmlElement("Anchor")]
    C1Anchor _anchor;
    [XmlElement("DocumentLocation")]
    [C1TypeSerialization(C1TypeSerializationEnum.None)]
    DocumentLocation _documentLocation;

    #endregion fields
    
    #region ** ctor

    /// <summary>
    /// Parameterless constructor for XML deserialization.
    /// </summary>
    C1AnchorInfo()
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="C1AnchorInfo"/> class.
    /// </summary>
    /// <param name="anchor">The <see cref="C1Anchor"/>.</param>
    /// <param name="documentLocation">The document location of the anchor.</param>
    public C1AnchorInfo(C1Anchor anchor, DocumentLocation documentLocation)
    {
      _anchor = anchor;
      _documentLocation = documentLocation;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="C1AnchorInfo"/> class.
    /// </summary>
    /// <param name="anchor">The <see cref="C1Anchor"/>.</param>
    /// <param name="pageIndex">Zero-based page index of the anchor.</param>
    /// <param name="point">The measuring point of the anchor position (for vertical documents left-top corner of region, for hotizontal - right-top).</param>
    public C1AnchorInfo(C1Anchor anchor, int pageIndex, PointD point)
      : this(anchor, new DocumentLocation(pageIndex + 1, pageIndex, new RectangleD(point.X, point.Y, 0, 0),
                                          UnitTypeEnum.Pixel, GraphicsUtils.ScreenDpiX))
    {
    }
    
    /// <summary>
    /// Initializes a new instance of the <see cref="C1AnchorInfo"/> class.
    /// </summary>
    /// <param name="anchor">The <see cref="C1Anchor"/>.</param>
    /// <param name="page">The anchor page.</param>
    /// <param name="boundsOnPage">The region of the anchor on the page.</param>
    public C1AnchorInfo(C1Anchor anchor, C1Page page, RectangleD boundsOnPage)
      : this(anchor, new DocumentLocation(page, boundsOnPage))
    {
    }
    #endregion ctor

    #region ** object model

    /// <summary>
    /// Found by name through reflection by the serializer, so the name must stay as it is.
    /// </summary>
    [System.Reflection.Obfuscation(Exclude = true)]
    [SmartAssembly.Attributes.DoNotObfuscate]
    bool ShouldSerializeDocumentLocation()
    {
      return _documentLocation != null;
    }

    /// <summary>
    /// Null for a missing anchor or an empty name, so such entries stay out of the name cache.
    /// </summary>
    internal string Key
    {
      get
      {
        if (_anchor != null)
        {
          string name = _anchor.Name;
          if (!string.IsNullOrEmpty(name))
            return name;
          return null;
        }
        return null;
      }
    }
    /// <summary>
    /// Gets the <see cref="C1Anchor"/>.
    /// </summary>
    public C1Anchor Anchor
    {
      get { return _anchor; }
    }

    /// <summary>
    /// Gets the zero-based page index of the <see cref="C1Anchor"/>.
    /// </summary>
    public int PageIndex
    {
      // Throws NullReferenceException when no location was set.
      get { return _documentLocation.PageIndex; }
    }

    /// <summary>
    /// The measuring point of the anchor position (for vertical documents left-top corner of region, for hotizontal - right-top).
    /// </summary>
    public PointD Point
    {
      get { return _documentLocation.Bounds.TopLeft; }
    }

    public DocumentLocation DocumentLocation
    {
      get { return _documentLocation; }
    }
    #endregion//** object model
  }
}
