using System.Collections.Generic;
using System.Reflection;
using System.ComponentModel;

namespace C1.FenleVel
{
  /// <summary>Holds split parameters.</summary>
  [EditorBrowsable(EditorBrowsableState.Never)]
  public class SplitParams
  {
    /// <summary>Collection of SplitParams structures, that must be
    /// initialized, when we split content fragment</summary>
    public Dictionary<RenderFragment, SplitParams> ChildrenSplitParams;
    /// <summary>Descripes possible split positions of split</summary>
    public SplitPos SplitPos;
    /// <summary>sum of fragment inner spacings</summary>
    public double SpacingMin, SpacingMax;
    /// <summary>sum of fragment inner paddings</summary>
    public double PaddingMin, PaddingMax;
    /// <summary>sums of fragment inner borders</summary>
    public double BorderMin, BorderMax;
    /// <summary>fragment size ant its inner area (MinHeight, MinWidth)</summary>
    public double SplitDimensionSize, NonSplitDimensionContentSize;
    /// <summary>Specifies borders split mode</summary>
    public BordersSplitMode BordersSplitMode;
    /// <summary>Specifies whether we split vertical or horizontal</summary>
    public bool SplitVert;
    /// <summary>Specifies if we can split child fragment, if this is not possible in parent</summary>
    public bool ChildrenAlwaysCanSplit;
    public SplitContext SplitContext;
    /// <summary>Specifies whether this fragment is in the top of current split context hierarchy.</summary>
    public bool TopParentHardBreak;
    internal ChildrenSplitModeEnum ChildrenSplitMode;

    /// <summary>Size of new fragment.</summary>
    public double NewFragmentSize;
    /// <summary>Offset of split position of content in fragments area.</summary>
    public double ContentSplitOffset;
    /// <summary>Real split position of content in fragments area.</summary>
    public double ContentRealSplitPos;
    /// <summary>Offset of split position of the first split child in the fragment area.</summary>
    public double ChildrenSplitPosOffset;

    /// <summary>Size of reprint footer.</summary>
    public double ReprintFooterSize;
    /// <summary>Size of reprint header.</summary>
    public double ReprintHeaderSize;
    /// <summary>True if we need to re-resolve an original fragment.</summary>
    public bool NeedReresolving;
    /// <summary>True if all children splits are split in the same place vert or horz.</summary>
    public bool AllChildrenSplitInSamePlace;

    public SplitParams() { }
    public SplitParams Clone()
    {
      // The constructor is found through GetType(), so subclasses such as TextSplitParams clone as
      // their own type. Every subclass therefore needs a public parameterless constructor.
      SplitParams clone = (SplitParams)GetType().GetConstructor(BindingFlags.Instance | BindingFlags.Public, null, new System.Type[0], null).Invoke(new object[0]);
      clone.AssignFrom(this);
      return clone;
    }
    public virtual void AssignFrom(SplitParams source)
    {
      SplitPos = source.SplitPos;
      NewFragmentSize = source.NewFragmentSize;
      ContentSplitOffset = source.ContentSplitOffset;
      ContentRealSplitPos = source.ContentRealSplitPos;
      ChildrenSplitPosOffset = source.ChildrenSplitPosOffset;
      SpacingMin = source.SpacingMin;
      SpacingMax = source.SpacingMax;
      PaddingMin = source.PaddingMin;
      PaddingMax = source.PaddingMax;
      BorderMin = source.BorderMin;
      BorderMax = source.BorderMax;
      SplitDimensionSize = source.SplitDimensionSize;
      NonSplitDimensionContentSize = source.NonSplitDimensionContentSize;
      ReprintFooterSize = source.ReprintFooterSize;
      ReprintHeaderSize = source.ReprintHeaderSize;
      BordersSplitMode = source.BordersSplitMode;
      SplitVert = source.SplitVert;
      ChildrenAlwaysCanSplit = source.ChildrenAlwaysCanSplit;
      // The dictionary and the split context are shared by reference with the source, not copied,
      // so changes through a clone affect the original.
      ChildrenSplitParams = source.ChildrenSplitParams;
      NeedReresolving = source.NeedReresolving;
      SplitContext = source.SplitContext;
      AllChildrenSplitInSamePlace = source.AllChildrenSplitInSamePlace;
      TopParentHardBreak = source.TopParentHardBreak;
      ChildrenSplitMode = source.ChildrenSplitMode;
    }

    /// <summary>Calculates the whole inner offset size</summary>
    public double InnerMin { get { return SpacingMin + BorderMin + PaddingMin; } }
    /// <summary>Calculates the whole inner offset size</summary>
    public double InnerMax { get { return SpacingMax + BorderMax + PaddingMax; } }
    /// <summary>Indicates whether this contains a children which were splitted from an original fragment.</summary>
    public bool ExistSplittedChildren { get { return ChildrenSplitParams != null && ChildrenSplitParams.Count > 0; } }
  }
}
