/*
 * Represents plain text that covers a slice of its RenderText's rendered text and feeds that
 * slice, run through the document's script engine, into a C1TextBase for layout or drawing.
 * Hyperlink listing and hit-testing first handle the object's own hyperlink over the whole
 * rendered text, and then defer to the base class.
 */
namespace C1.FenleVel
{
  /// <summary>
  /// RenderTextFragment is used to access resolved
  /// RenderText fragments in the RenderText.MainFragment.
  /// </summary>
  public class RenderTextFragment : RenderTextFragmentBase
  {
    internal RenderTextFragment() { }

    internal RenderTextFragment(RenderObject ro)
      : base(ro) { }

    protected override RenderFragment CreateSame()
    {
      return new RenderTextFragment(RenderObject);
    }

    internal override void InternalBuildC1Text(Util.C1TextBase c1Text, bool drawing)
    {
      // The slice must lie inside the rendered text. For "Hello world" with FirstCharIndex 6, a
      // Length of -1 gives "world" and a Length of 3 gives "wor".
      string s = RenderObject.GetRenderedText();
      if (Length == -1)
        s = s.Substring(FirstCharIndex);
      else
        s = s.Substring(FirstCharIndex, Length);
      string formatted = Document.ScriptEngine.Format(s, this, true);
      C1LinkTarget linkTarget = RenderObject.GetLinkTarget(this);
      c1Text.AddText(Document, formatted, RenderObject.Style, null, int.MinValue, RenderObject.Hyperlink, linkTarget, drawing);
    }

    public override void GetHyperlinks(C1HyperlinkInfoCollection hyperlinks)
    {
      if (RenderObject.Hyperlink != null)
      {
        System.Collections.Generic.Dictionary<RenderFragment, Util.C1TextBase> dict
          = new System.Collections.Generic.Dictionary<RenderFragment, Util.C1TextBase>();
        try
        {
          C1LinkTarget linkTarget = RenderObject.GetLinkTarget(this);
          // The link range spans the whole rendered text, from 0 to its length, not just this
          // fragment's slice.
          AddHyperlinkInfo(hyperlinks, dict, RenderObject.Hyperlink,
            linkTarget, 0, RenderObject.GetRenderedText().Length);
        }
        finally
        {
          // Every C1TextBase that AddHyperlinkInfo stored in the dictionary is disposed, even when
          // adding the links throws.
          foreach (Util.C1TextBase c1Text in dict.Values)
            c1Text.Dispose();
        }
      }
      base.GetHyperlinks(hyperlinks);
    }

    public override C1HyperlinkInfo FindHyperlink(PointD pt)
    {
      if (RenderObject.Hyperlink != null)
      {
        Util.C1TextBase c1Text = null;
        try
        {
          // CheckHyperlink may create the text object through the ref argument. The finally block
          // disposes it whether a link is returned or not.
          C1HyperlinkInfo hle = CheckHyperlink(pt, RenderObject.Hyperlink, 0, RenderObject.GetRenderedText().Length, ref c1Text);
          if (hle != null)
            return hle;
        }
        finally
        {
          if (c1Text != null)
            c1Text.Dispose();
        }
      }
      return base.FindHyperlink(pt);
    }

    public RenderText RenderObject
    {
      get { return (RenderText)base.RenderObject; }
    }
  }

}
