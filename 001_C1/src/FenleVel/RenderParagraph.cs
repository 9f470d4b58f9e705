using System.Drawing;
using System.ComponentModel;
using System.Drawing.Printing;
using System.Text;
using System.Xml.Serialization;
using C1.FenleVel.Serialization;

namespace C1.FenleVel
{
  /// <summary>
  /// Represents a single, self-contained paragraph of text.
  /// </summary>
  /// <remarks>
  /// <para>
  /// Paragraph objects inline text is set by using the <see cref="RenderParagraph.Text"/> property.
  /// </para>
  /// </remarks>
  public class RenderParagraph : RenderTextBase
  {
    #region Native serialization support

    // properties

    [XmlElement("Content")]
    [C1TypeSerialization(C1TypeSerializationEnum.None)]
    [C1CollectionSerialization(false, true)]
    ParagraphObjectCollection _content;

    // constants and fields
    const int c_pidContent = 2001;

    /// <summary>
    /// This shadows the base's first property id. Content uses 2001, so subclasses should number
    /// their ids above it.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    internal new const int c_pidFirst = 2001;

    internal override void NS_Serialize(NativeSerialization.C1WriterBase writer)
    {
      base.NS_Serialize(writer);

      // An empty content collection writes nothing, so on load _content stays null and HasContent
      // is false.
      writer.WriteListPropIfNotEmpty(c_pidContent, _content, NativeSerialization.OwnedCollectionBaseSerializer.Instance, false);
    }

    internal override void NS_DeserializeProp(NativeSerialization.C1ReaderBase reader)
    {
      switch (reader.PropId)
      {
        case c_pidContent:
          // Passing the current _content lets the reader fill an existing collection rather than
          // only create a new one.
          _content = (ParagraphObjectCollection)reader.ReadObject(_content, NativeSerialization.OwnedCollectionBaseSerializer.Instance, typeof(ParagraphObjectCollection));
          return;

        default:
          // Ids not handled here are passed to the base so its own properties still load.
          base.NS_DeserializeProp(reader);
          return;
      }
    }

    #endregion Native serialization support

    #region Constructors

    ///<overload>Initializes a new instance of the RenderParagraph class.</overload>
    ///<summary>
    /// Initializes a new instance of the RenderParagraph class.
    ///</summary>
    public RenderParagraph() : this((TelviLor)null) { }

    ///<summary>
    /// Initializes a new instance of the RenderParagraph class with Style.
    ///</summary>
    public RenderParagraph(Style style) : this((TelviLor)null, style) { }

    ///<summary>
    /// Initializes a new instance of the RenderParagraph class with Font.
    ///</summary>
    public RenderParagraph(Font font) : this((TelviLor)null, font) { }

    ///<summary>
    /// Initializes a new instance of the RenderParagraph class with Font and TextColor.
    ///</summary>
    public RenderParagraph(Font font, Color textColor) : this((TelviLor)null, font, textColor) { }

    ///<summary>
    /// Initializes a new instance of the RenderParagraph class with Font, TextColor and HorzAlign.
    ///</summary>
    public RenderParagraph(Font font, Color textColor, AlignHorzEnum horzAlign) : this((TelviLor)null, font, textColor, horzAlign) { }

    ///<summary>
    /// Initializes a new instance of the RenderParagraph class with Font and HorzAlign.
    ///</summary>
    public RenderParagraph(Font font, AlignHorzEnum horzAlign) : this((TelviLor)null, font, horzAlign) { }

    ///<summary>
    /// Initializes a new instance of the RenderParagraph class with HorzAlign.
    ///</summary>
    public RenderParagraph(AlignHorzEnum horzAlign) : this((TelviLor)null, horzAlign) { }
    [EditorBrowsable(EditorBrowsableState.Never)]
    ///<summary>
    /// Initializes a new instance of the RenderParagraph class with document.
    ///</summary>
    public RenderParagraph(TelviLor document) : base(document)
    {
    }

    ///<overload>Initializes a new instance of the RenderParagraph class with document</overload>
    ///<summary>
    /// Initializes a new instance of the RenderParagraph class with document and Style.
    ///</summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public RenderParagraph(TelviLor document, Style style)
      : this(document)
    {
      // Copies only non-inherited values, so ambient properties keep coming from the parent.
      if (style != null)
        Style.AssignNonInheritedFrom(style);
    }
    ///<summary>
    /// Initializes a new instance of the RenderParagraph class with document and Font.
    ///</summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public RenderParagraph(TelviLor document, Font font)
      : this(document)
    {
      if (font != null)
        Style.Font = font;
    }
    ///<summary>
    /// Initializes a new instance of the RenderParagraph class with document, Font and TextColor.
    ///</summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public RenderParagraph(TelviLor document, Font font, Color textColor)
      : this(document, font)
    {
      // TextColor is set after the font overload has run, so both apply.
      Style.TextColor = textColor;
    }
    ///<summary>
    /// Initializes a new instance of the RenderParagraph class with document, Font, TextColor and HorzAlign.
    ///</summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public RenderParagraph(TelviLor document, Font font, Color textColor, AlignHorzEnum horzAlign)
      : this(document, font, textColor)
    {
      Style.TextAlignHorz = horzAlign;
    }
    ///<summary>
    /// Initializes a new instance of the RenderParagraph class with document, Font and HorzAlign.
    ///</summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public RenderParagraph(TelviLor document, Font font, AlignHorzEnum horzAlign)
      : this(document, font)
    {
      Style.TextAlignHorz = horzAlign;
    }
    ///<summary>
    /// Initializes a new instance of the RenderParagraph class with document and HorzAlign.
    ///</summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public RenderParagraph(TelviLor document, AlignHorzEnum horzAlign)
      : this(document)
    {
      Style.TextAlignHorz = horzAlign;
    }

    #endregion

    #region Overrided OBJECT

    // create not-initialized object of the same class
    protected override RenderObject CreateSame()
    {
      // Passes the document so the clone belongs to the same document as this paragraph.
      return new RenderParagraph(Document);
    }

    #endregion Overrided OBJECT

    // get fonts used by the paragraph
    internal override void GetFonts(TelviLor.UniqueFonts fonts)
    {
      base.GetFonts(fonts);

      if (HasContent)
        foreach (ParagraphObject pgi in Content)
          pgi.GetFonts(fonts);
    }

    #region Public functions

    #region AssignFrom

    ///<summary>
    /// Initializes this object with the another's properties.
    ///</summary>
    public override void AssignFrom(RenderObject source, bool assignDataBinding, bool assignChildren, bool assignAnchors, bool assignHyperlink, bool assignName, bool assignStyle)
    {
      base.AssignFrom(source, assignDataBinding, assignChildren, assignAnchors, assignHyperlink, assignName, assignStyle);
      // continue after casting to RenderParagraph
      RenderParagraph ts = source as RenderParagraph;
      if (ts != null)
      {
        // A source with no content clears ours completely instead of leaving stale items behind.
        if (ts.HasContent)
          Content.AssignFrom(ts.Content);
        else
          _content = null;
      }
    }

    #endregion

    ///<summary>
    /// The content of paragraph object as collection of ParagraphText, ParagraphSpace, ParagraphTab or ParagraphFieldInfo element.
    ///</summary>
    public ParagraphObjectCollection Content
    {
      get
      {
        // Created on first access, so just reading Content makes a collection exist. Use
        // HasContent to test without allocating one.
        if (_content == null)
          _content = new ParagraphObjectCollection(this);
        return _content;
      }
    }

    /// <summary>
    /// Indicates whether paragraph object has any content element.
    /// </summary>
    public bool HasContent
    {
      get
      {
        return _content != null && _content.Count > 0;
      }
    }

    /// <summary>
    /// Indicates whether paragraph object has any content element.
    /// </summary>
    public override bool HasText
    {
      get
      {
        return HasContent;
      }
    }

    /// <summary>
    /// Tells number of characters of all content elements (text + tab + space).
    /// </summary>
    public override int TextLength
    {
      get
      {
        int len = 0;
        if (HasContent)
        {
          foreach (ParagraphObject po in _content)
          {
            // Each element supplies its own length, so tabs and spaces add to it as well as text.
            // This can exceed Text.Length, which counts ParagraphText only.
            len += po.TextLength;
          }
        }
        return len;
      }
    }

    /// <summary>
    /// The inline text of paragraph object.
    /// </summary>
    /// <remarks>
    /// <para><c>Text</c> returns an empty string if no element exists in the content.
    /// If it is set to <c>null</c> or an empty string, the content is cleared.</para>
    /// </remarks>
    public string Text
    {
      get
      {
        if (!HasContent)
          return string.Empty;

        StringBuilder sb = new StringBuilder();
        foreach (ParagraphObject po in _content)
        {
          ParagraphText txtElem = po as ParagraphText;
          if (txtElem != null)
            sb.Append(txtElem.Text);
        }

        return sb.ToString();
      }
      set
      {
        if (value == null || value.Length == 0)
        {
          // Setting null rather than clearing keeps HasContent false and saves an empty
          // collection.
          _content = null; // this will clear content but does not restore default
          return;
        }

        // The text replaces the existing content as a single run, so styles and links on earlier
        // pieces are lost.
        Content.Clear();
        Content.AddText(value);
      }
    }

    #endregion

    [EditorBrowsable(EditorBrowsableState.Never)]
    protected override void InternalResolvingFinished()
    {
      // Fonts are reported only when the document alters font handling. Only text pieces reach the
      // handler, each with its own resolved font.
      if (Document.FontHandling != FontHandling.None && HasContent)
      {
        foreach (ParagraphObject po in Content)
        {
          if (po is ParagraphText)
          {
            ParagraphText pt = (ParagraphText)po;
            // The FontRef is disposed as soon as the handler returns.
            using (Style.FontRef f = pt.Style.GetFont(null))
              Document.HandleFont(pt.GetRenderedText(), f.Font.Name, f.Font.GdiCharSet, f.Font.Style);
          }
        }
      }
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    protected override void InternalClearCalculatedValues(bool clearDataBindingDependent)
    {
      if (HasContent)
      {
        // Pieces are cleared before the base, which is the reverse of the order used when
        // resolving.
        foreach (ParagraphObject po in Content)
          po.ClearCalculatedValues(clearDataBindingDependent);
      }

      base.InternalClearCalculatedValues(clearDataBindingDependent);
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    protected override void InternalResolveCalculatedValues()
    {
      // The paragraph resolves first, so its pieces resolve after their owner's values exist.
      base.InternalResolveCalculatedValues();

      if (HasContent)
      {
        foreach (ParagraphObject po in Content)
          po.ResolveCalculatedValues();
      }
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    protected override void InternalResolveStyles()
    {
      RenderParagraph original = Original as RenderParagraph;
      // A copy resolves styles from its template's pieces into its own pieces by index. This
      // assumes both have at least _content.Count items in the same order.
      ParagraphObjectCollection origContent = original != null ? original._content : _content;
      if (origContent != null)
      {
        // A copy with no content of its own resolves nothing, even if the template has content.
        int count = _content == null ? 0 : _content.Count;
        for (int i = 0; i < count; i++)
          origContent[i].ResolveStyles(_content[i]);
      }

      base.InternalResolveStyles();
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    protected override RenderTextFragmentBase CreateFragment()
    {
      return new RenderParagraphFragment(this);
    }
  }
}
