using System.Drawing;
using System.Drawing.Drawing2D;
using System.ComponentModel;

namespace C1.FenleVel
{
  /// <summary>Contains render info for a single fragment.</summary>
  [EditorBrowsable(EditorBrowsableState.Never)]
  public struct DrawParams
  {
    /// <summary>
    /// Each visibility or render option takes one bit of _flags. The values must stay distinct
    /// powers of two that fit in a byte.
    /// </summary>
    private const byte c_flgRenderInputControls = 0x01;
    private const byte c_flgRenderChildren = 0x02;
    private const byte c_flgWriteMetafileComments = 0x04;
    private const byte c_flgBordersVisible = 0x08;
    private const byte c_flgBackgroundVisible = 0x010;
    private const byte c_flgContentVisible = 0x20;
    private const byte c_flgChildrenVisible = 0x40;

    private byte _flags;

    /// <summary>Drawing flags of this fragment.</summary>
    public DrawingFlagsEnum DrawingFlags;
    /// <summary>Boundary of a fragment.</summary>
    public Rectangle BoundsPx;
    /// <summary>Boundary of a parent content area where this fragment will be painted.</summary>
    public Rectangle ParentContentBoundsPx;
    /// <summary>Inner area of a fragment.</summary>
    public Rectangle InnerPx;
    /// <summary>Inner rectangle of a fragment, where this fragment will be painted.</summary>
    public Rectangle PaddingPx;
    public Rectangle BordersPx;
    public Rectangle SpacingPx;
    public Rectangle DrawInnerPx;
    public Rectangle BackgroundPx;
    public OffsetsI BordersOffsetsPx;
    /// <summary>Where content will be painted.</summary>
    public Rectangle BorderClip;
    /// <summary>Where content will be painted.</summary>
    public Rectangle ContentClip;
    /// <summary>Where children will be painted.</summary>
    public Rectangle ChildrenClip;
    /// <summary>Where backgroound will be painted.</summary>
    public Rectangle BackgroundClip;
    public System.IntPtr BorderClipRegion;
    public GraphicsPath BorderPath;

    /// <summary>Each fragment can be drawn content and/or its children in
    /// the other places, than it bounds (each page individually).
    /// This means that in this place content clip must be inside the mediating 
    /// area between main page and continuation pages. So we calculate 
    /// new clip rectangle starting up from parent elements and
    /// if current child must be painted in intermediate area, we apply
    /// the inner rectangle of the fragment as a clip. </summary>
    /// <param name="applyInnerAreaClip">Specifies whether we must apply inner
    /// clip rectangle of a fragment in the intermediate area.</param>
    public bool CalcContentClip(bool applyInnerAreaClip, out Rectangle contentClip)
    {
      Rectangle parentBoundsPx = ParentContentBoundsPx;
      // The parent area is grown by one pixel on each side to absorb rounding, so edge pixels of
      // children are not clipped.
      if (!parentBoundsPx.IsEmpty) parentBoundsPx.Inflate(1, 1);//we have a small problem with rounding, when pr.ShrinkToFit==True
      
      if (applyInnerAreaClip)
      {
        if (parentBoundsPx.IsEmpty)
        {
          contentClip = InnerPx;
          return true;
        }
        // The overlap test uses the inflated parent rectangle, but the clip is the intersection
        // with the uninflated one. A fragment lying only in the one-pixel margin therefore gets an
        // empty clip while the method still returns true.
        if (parentBoundsPx.IntersectsWith(InnerPx))
        {
          contentClip = Rectangle.Intersect(InnerPx, ParentContentBoundsPx);
          return true;
        }
        // Returning false means the inner area is fully outside the parent content, so nothing
        // needs drawing.
        contentClip = Rectangle.Empty;
        return false;
      }
      else
      {
        // Without inner clipping, the parent content bounds are used unchanged, even when they are
        // empty.
        contentClip = ParentContentBoundsPx;
        return true;
      }
    }

    /// <summary>Indicates whether this should be rendered as a picture.</summary>
    public bool SplitAsPicture {
      // The drawn inner rectangle differs from the real inner area only when content is offset for
      // a split, so it is drawn as a clipped picture.
      get { return DrawInnerPx != InnerPx; }
    }
    /// <summary>Indicates whether borders are visible.</summary>
    public bool BordersVisible
    {
      get { return Utils.GetFlag(_flags, c_flgBordersVisible); }
      set { Utils.SetFlag(ref _flags, c_flgBordersVisible, value);  }
    }
    /// <summary>Indicates whether background is visible.</summary>
    public bool BackgroundVisible
    {
      get { return Utils.GetFlag(_flags, c_flgBackgroundVisible); }
      set { Utils.SetFlag(ref _flags, c_flgBackgroundVisible, value); }
    }
    /// <summary>Indicates whether content is visible.</summary>
    public bool ContentVisible
    {
      get { return Utils.GetFlag(_flags, c_flgContentVisible); }
      set { Utils.SetFlag(ref _flags, c_flgContentVisible, value); }
    }
    /// <summary>Indicates whether children is visible.</summary>
    public bool ChildrenVisible
    {
      get { return Utils.GetFlag(_flags, c_flgChildrenVisible); }
      set { Utils.SetFlag(ref _flags, c_flgChildrenVisible, value); }
    }
    /// <summary>Indicates whether the input controls should be rendered.</summary>
    public bool RenderInputControls
    {
      // These two options live in the shared page parameters, not in this fragment's flag byte.
      // The c_flgRenderInputControls and c_flgWriteMetafileComments bits are not read here.
      get { return PageDrawParams.RenderInputControls; }
      set { PageDrawParams.RenderInputControls = value; }
    }
    /// <summary>Indicates whether the children should be rendered.</summary>
    public bool RenderChildren
    {
      get { return Utils.GetFlag(_flags, c_flgRenderChildren);}
      set { Utils.SetFlag(ref _flags, c_flgRenderChildren, value); }
    }
    /// <summary>Indicates whether metafile comments should be written.</summary>
    public bool WriteMetafileComments
    {
      get { return PageDrawParams.WriteMetafileComments; }
      set { PageDrawParams.WriteMetafileComments = value; }
    }

    public PageDrawParams PageDrawParams;
  }
}
