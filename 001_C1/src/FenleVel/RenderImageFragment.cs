using System.Drawing;
using System.Drawing.Imaging;

namespace C1.FenleVel
{
  /// <summary>
  /// RenderImageFragment is used to access resolved
  /// RenderImage fragments in the RenderImage.MainFragment.
  /// </summary>
  public class RenderImageFragment : RenderFragment
  {
    internal RenderImageFragment() { }
    internal RenderImageFragment(RenderObject ro)
      : base(ro) { }

    protected override RenderFragment CreateSame()
    {
      return new RenderImageFragment(RenderObject);
    }
    /// <summary>Get content width for current height.</summary>
    /// <param name="height">content height.</param>
    /// <param name="width">Calculated content width.</param>
    protected internal override void GetContentAutoWidth(double height, ref double width)
    {
      // The image info is disposed after each size query, so every call fetches the image again.
      using (DictionaryImageLink.ImageInfo imageInfo = RenderObject.GetImage())
      {
        width = ImageUtils.GetContentAutoWidth(this, imageInfo.Image, height);
      }
    }
    /// <summary>Get content height for current width.</summary>
    /// <param name="width">Content width.</param>
    /// <param name="height">Calculated content height.</param>
    protected internal override void GetContentAutoHeight(double width, ref double height)
    {
      using (DictionaryImageLink.ImageInfo imageInfo = RenderObject.GetImage())
      {
        height = ImageUtils.GetContentAutoHeight(this, imageInfo.Image, width);
      }
    }
    /// <summary>Get content size for its original size.</summary>
    /// <param name="width">Content width in logical units.</param>
    /// <param name="height">Content height in logical units.</param>
    protected internal override void GetContentAutoSize(ref double width, ref double height)
    {
      using (DictionaryImageLink.ImageInfo imageInfo = RenderObject.GetImage())
      {
        ImageUtils.GetContentAutoSize(this, imageInfo.Image, ref width, ref height);
      }
    }
    protected override DrawingFlagsEnum GetDrawingFlags(bool renderInputControls)
    {
      DrawingFlagsEnum dflags = DrawingFlagsEnum.BeginHyperlink;
      // The hyperlink begin flag is always set. The content is marked empty when there is no
      // image, so the drawing step can skip it.
      if(!RenderObject.HasImage) dflags |= DrawingFlagsEnum.ContentIsEmpty;
      return dflags;
    }
    protected override void InternalDraw(Graphics graphics, DrawParams drawParams)
    {
      using (DictionaryImageLink.ImageInfo imageInfo = RenderObject.GetImage())
      {
        // The classic draw path and EMF-only output are both chosen from the document and render
        // object settings. Without a document, the EMF-only mode is taken as false.
        ImageUtils.Draw(this, imageInfo.Image, graphics, drawParams.ContentClip, drawParams.DrawInnerPx, Document != null && Document.EmfType == EmfType.EmfOnly, RenderObject.UseClassicDrawMethod);
      }
    }
    public RenderImage RenderObject
    {
      get { return (RenderImage)base.RenderObject; }
    }

  }
}
