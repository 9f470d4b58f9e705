/*
 * Represents rich text that covers one character range of its RenderRichText object, stored as a
 * first index and a length. Measuring, splitting and drawing all go to RichTextUtils.
 * RichTextUtils reaches back through the IRichRenderTextFragment members to read and update that
 * range, to run the base split logic, and to get a C1RichText loaded with the object's RTF. Native
 * serialization and AssignFrom carry the range, so split copies and deserialized fragments keep
 * their slice of text.
 */
using System.Xml.Serialization;
using System.ComponentModel;

namespace C1.FenleVel
{
  /// <summary>
  /// RenderRichTextFragment is used to access resolved
  /// RenderRichText fragments in the RenderRich.MainFragment.
  /// </summary>
  public class RenderRichTextFragment : RenderFragment, IRichRenderTextFragment
  {
    internal const int c_DefFirstCharIndex = 0;
    /// <summary>
    /// XmlSerializer honours DefaultValue, so this attribute is left out of the XML while the index
    /// is still 0.
    /// </summary>
    [XmlAttribute("FirstCharIndex")]
    [DefaultValue(c_DefFirstCharIndex)]
    int _firstCharIndex;

    /// <summary>
    /// A length of -1 means the fragment runs to the end of the text rather than covering an
    /// explicit count.
    /// </summary>
    internal const int c_DefLength = -1;
    [XmlAttribute("Length")]
    [DefaultValue(c_DefLength)]
    int _length = c_DefLength;

    [EditorBrowsable(EditorBrowsableState.Never)]
    internal const int c_pidFirst = 1001;
    /// <summary>
    /// NS_Serialize writes these ids and NS_DeserializeProp matches them, so the two must stay in
    /// step.
    /// </summary>
    private const int c_pidFirstCharIndex = c_pidFirst;
    private const int c_pidLength = c_pidFirst + 1;


    internal RenderRichTextFragment() { }
    internal RenderRichTextFragment(RenderObject ro) : base(ro) { }

    #region NativeSerialization
    internal override void NS_Serialize(NativeSerialization.C1WriterBase writer)
    {
      base.NS_Serialize(writer);

      writer.WriteIntProp(c_pidFirstCharIndex, _firstCharIndex, c_DefFirstCharIndex);
      writer.WriteIntProp(c_pidLength, _length, c_DefLength);
    }

    internal override void NS_DeserializeProp(NativeSerialization.C1ReaderBase reader)
    {
      switch (reader.PropId)
      {
        case c_pidFirstCharIndex:
          _firstCharIndex = reader.ReadInt();
          break;
        case c_pidLength:
          _length = reader.ReadInt();
          break;
        // Ids this class does not own are passed to the base reader, so inherited properties still
        // load.
        default:
          base.NS_DeserializeProp(reader);
          break;
      }
    }
    #endregion

    internal int FirstCharIndex { get { return _firstCharIndex; } set { _firstCharIndex = value; } }
    internal int Length { get { return _length; } set { _length = value; } }
    internal int LastCharIndex
    {
      get
      {
        // Returns an exclusive end. With first 10 and length 5 the result is 15; with length -1 it
        // is the object's TextLength whatever the first index is.
        if (_length == c_DefLength)
          return RenderObject.TextLength;
        else
          return _firstCharIndex + _length;
      }
    }

    protected override RenderFragment CreateSame()
    {
      return new RenderRichTextFragment(RenderObject);
    }
    /// <summary>Get the content auto height for specified width.</summary>
    /// <param name="width">Content width in the input units.</param>
    /// <param name="height">Content height in the output units.</param>
    protected internal override void GetContentAutoHeight(double width, ref double height)
    {
      height = RichTextUtils.GetContentAutoHeight(this, width);
    }

    protected override DrawingFlagsEnum GetDrawingFlags(bool renderInputControls)
    {
      DrawingFlagsEnum dflags = DrawingFlagsEnum.UseGdiDrawing | DrawingFlagsEnum.BeginHyperlink;
      if(!RenderObject.HasRtf) dflags |= DrawingFlagsEnum.ContentIsEmpty;
      return dflags;
    }

    protected override void InternalDraw(GraphicsUtils.GdiDc dc, DrawParams drawParams)
    {
      RichTextUtils.Draw(this, dc, drawParams.ContentClip, drawParams.DrawInnerPx);
    }

    protected override SplitParams CreateSplitParams()
    {
      return new TextSplitParams();
    }

    protected override bool FindVertSplitPosContent(SplitParams p)
    {
      // An empty range has no text to measure, so the generic content split is used instead of
      // RichTextUtils.
      if (Length == 0)
        return base.FindVertSplitPosContent(p);
      else
        return RichTextUtils.FindVertSplitPosContent(this, p);
    }

    protected override void GetVertSplits(System.Collections.Generic.List<double> splits)
    {
      // RichTextUtils adds the text-based split positions to the list first, then the base appends
      // its own.
      RichTextUtils.GetVertSplits(this, splits);
      base.GetVertSplits(splits);
    }

    protected override void SplitHorzContent(RenderFragment newFragment, SplitParams p)
    {
      RichTextUtils.SplitHorzContent(this, newFragment, p);
    }

    protected override void SplitVertContent(RenderFragment newFragment, SplitParams p)
    {
      RichTextUtils.SplitVertContent(this, newFragment, p);
    }

    public override void AssignFrom(RenderFragment source)
    {
      base.AssignFrom(source);
      // If the source is another fragment type, only the base state is copied and this fragment
      // keeps its own range.
      RenderRichTextFragment source1 = source as RenderRichTextFragment;
      if(source1 != null)
      {
        _firstCharIndex = source1._firstCharIndex;
        _length = source1._length;
      }
    }

    public RenderRichText RenderObject
    {
      get { return (RenderRichText)base.RenderObject; }
    }

    /// <summary>
    /// The explicit interface members let RichTextUtils set the range while the class's own range
    /// properties stay internal.
    /// </summary>
    int IRichRenderTextFragment.FirstCharIndex { get { return _firstCharIndex; } set { _firstCharIndex = value; } }
    int IRichRenderTextFragment.Length
    {
      get { return _length; }
      set { _length = value; }
    }
    /// <summary>
    /// This exposes the base implementation directly. The override would call RichTextUtils again,
    /// so calling it from there would loop.
    /// </summary>
    void IRichRenderTextFragment.BaseSplitHorzContent(RenderFragment rf, SplitParams p)
    {
      base.SplitHorzContent(rf, p);
    }
    void IRichRenderTextFragment.BaseSplitVertContent(RenderFragment rf, SplitParams p)
    {
      base.SplitVertContent(rf, p);
    }
    C1RichText IRichRenderTextFragment.CreateC1RichText()
    {
      // Each call builds a new C1RichText holding the object's full RTF, not only this fragment's
      // range.
      C1RichText rt = RenderObject.CreateC1RichText();
      rt.SetRtf(RenderObject.Rtf);
      return rt;
    }
  }
}
