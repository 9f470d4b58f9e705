using System.ComponentModel;
namespace C1.FenleVel
{
  /// <summary>
  /// Holds split parameters of a text fragment.
  /// </summary>
  [EditorBrowsable(EditorBrowsableState.Never)]
  public class TextSplitParams : SplitParams, ITextSplitParams
  {

    /// <summary>Indicates whether all text chars fitted into rectangle.</summary>
    public bool AllCharsFitted;
    /// <summary>Indicates whether this fragment is a paragraph.</summary>
    public bool IsNewParagraph;
    /// <summary>Count of chars fitted into rectangle.</summary>
    public int FittedCharCount;

    public TextSplitParams() { }

    /// <summary>
    /// The text fields are copied only when the source is also text split params. A plain
    /// SplitParams source leaves them unchanged.
    /// </summary>
    public override void AssignFrom(SplitParams source)
    {
      base.AssignFrom(source);
      TextSplitParams source1 = source as TextSplitParams;
      if (source1 != null)
      {
        AllCharsFitted = source1.AllCharsFitted;
        FittedCharCount = source1.FittedCharCount;
        IsNewParagraph = source1.IsNewParagraph;
      }
    }

    /// <summary>
    /// These explicit interface members give shared text-splitting code read and write access to
    /// the public fields.
    /// </summary>
    bool ITextSplitParams.AllCharsFitted { get { return AllCharsFitted; } set { AllCharsFitted = value; } }
    bool ITextSplitParams.IsNewParagraph { get { return IsNewParagraph; } set { IsNewParagraph = value; } }
    int ITextSplitParams.FittedCharCount { get { return FittedCharCount; } set { FittedCharCount = value; } }
  }
}
