/*
 * Type descriptor context that also exposes a Serializer.
 */
using System.ComponentModel;

namespace C1.FenleVel.Serialization
{
  [EditorBrowsable(EditorBrowsableState.Never)]
  public interface IC1SerializeContext : ITypeDescriptorContext
  {
    Serializer Serializer { get; }
  }
}
