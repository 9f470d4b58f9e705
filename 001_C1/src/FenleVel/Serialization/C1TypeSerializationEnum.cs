/*
 * Serialization modes None, Default and Content, all hidden from editor IntelliSense by
 * EditorBrowsable(Never).
 */
using System.ComponentModel;

namespace C1.FenleVel.Serialization
{
  [EditorBrowsable(EditorBrowsableState.Never)]
  public enum C1TypeSerializationEnum
  {
    [EditorBrowsable(EditorBrowsableState.Never)]
    None,
    [EditorBrowsable(EditorBrowsableState.Never)]
    Default,
    [EditorBrowsable(EditorBrowsableState.Never)]
    Content
  }
}
