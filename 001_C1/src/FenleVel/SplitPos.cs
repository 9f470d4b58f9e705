using System.ComponentModel;

namespace C1.FenleVel
{
  /// <summary>Describes a split position of a fragment.</summary>
  [EditorBrowsable(EditorBrowsableState.Never)]
  public struct SplitPos
  {
    /// <summary>Split position.</summary>
    public double Pos;
    /// <summary>Space that remains after a hard break.</summary>
    public double SpaceForHardBreak;
    /// <summary>Indicates whether the split is a hard break.</summary>
    public bool HardBreak;

    /// <summary>Initializes a new instance of the <see cref="SplitPos"/> structure.</summary>
    /// <param name="pos">Split position.</param>
    /// <param name="hardBreak">Indicates whether the split is a hard break.</param>
    /// <param name="spaceForHardBreak">Space that remains after a hard break.</param>
    public SplitPos(double pos, bool hardBreak, double spaceForHardBreak)
    {
      // The constructor parameters are in a different order from the fields: pos, hardBreak,
      // spaceForHardBreak.
      Pos = pos;
      HardBreak = hardBreak;
      SpaceForHardBreak = spaceForHardBreak;
    }
  }
}
