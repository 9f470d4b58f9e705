/*
 * Contract letting serialized objects receive a parent, run a step after deserialization with the
 * serializer, and read or write a Text value.
 */
using System.ComponentModel;

namespace C1.FenleVel.Serialization
{
  [EditorBrowsable(EditorBrowsableState.Never)]
  public interface IC1SerializableObject
  {
    [EditorBrowsable(EditorBrowsableState.Never)]
    void SetParent(object parent);

    [EditorBrowsable(EditorBrowsableState.Never)]
    void AfterDeserialization(SerializerBase serializer);

    [EditorBrowsable(EditorBrowsableState.Never)]
    string Text { get;set; }
  }
}
