using System.ComponentModel;

namespace C1.FenleVel
{
  /// <summary>
  /// Represents an empty placeholder of a specified size.
  /// </summary>
  public class RenderEmpty : RenderObject
  {
    #region Object model

    /// <summary>
    /// Initializes a new instance of the <see cref="C1.FenleVel.RenderEmpty" /> class.
    /// </summary>
    public RenderEmpty()
      : this((TelviLor)null)
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="C1.FenleVel.RenderEmpty" /> class with the specified width and height.
    /// </summary>
    /// <param name="width">The width.</param>
    /// <param name="height">The height.</param>
    public RenderEmpty(Unit width, Unit height)
      : this((TelviLor)null)
    {
      // Properties are set after the base constructor so they override the Unit.Empty defaults
      // below.
      Width = width;
      Height = height;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="C1.FenleVel.RenderEmpty" /> class with the specified height.
    /// </summary>
    /// <param name="height">The height.</param>
    public RenderEmpty(Unit height)
      : this((TelviLor)null)
    {
      Height = height;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="C1.FenleVel.RenderEmpty" /> class for the specified <see cref="C1.FenleVel.TelviLor" />.
    /// </summary>
    /// <param name="document">The owner document.</param>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public RenderEmpty(TelviLor document)
      : base(document)
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="C1.FenleVel.RenderEmpty" /> class with the specified break behavior.
    /// </summary>
    /// <param name="brk">The break behavior.</param>
    public RenderEmpty(BreakEnum brk)
      : this((TelviLor)null)
    {
      // Lets an empty block serve only to force a break after it.
      BreakAfter = brk;
    }

    #endregion

    #region Overrides

    /// <exclude/>
    protected override RenderObject CreateSame()
    {
      return new RenderEmpty(this.Document);
    }

    /// <exclude/>
    internal override RenderFragment InternalBuildFragment()
    {
      RenderFragment mainFragment = new RenderEmptyFragment(this);
      BuildMainFragmentProcessChildren(mainFragment);
      return mainFragment;
    }

    /// <exclude/>
    protected override Unit GetDefaultHeight()
    {
      // Both default sizes are empty, so an unsized placeholder takes no space unless Width or
      // Height is set.
      return Unit.Empty;
    }

    /// <exclude/>
    protected override Unit GetDefaultWidth()
    {
      return Unit.Empty;
    }

    #endregion
  }
}
