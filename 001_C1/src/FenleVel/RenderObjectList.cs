namespace C1.FenleVel
{
  /// <summary>
  /// Use this collection to access a list of child RenderObjects
  /// of the current RenderObject.
  /// </summary>
  public class RenderObjectList : System.Collections.Generic.List<RenderObject>
  {
    /// <summary>Create a list for some RenderObject</summary>
    public RenderObjectList() { }
  }
}
