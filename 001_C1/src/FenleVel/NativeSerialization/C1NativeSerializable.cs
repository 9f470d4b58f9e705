/*
 * Contract for objects that write and read themselves through C1WriterBase and C1ReaderBase, plus
 * delegates for creating objects and setting referenced values.
 */
using System.Drawing.Imaging;
using C1.FenleVel.Scripting;

namespace C1.FenleVel.NativeSerialization
{
  internal interface IC1NativeSerializable
  {
    void Serialize(C1WriterBase writer);
    void Deserialize(C1ReaderBase reader);
  }

  internal delegate object CreateObjectDelegate();
  internal delegate object CreateMagicObjectDelegate(string magicInfo);
  internal delegate void SetReferencedObjectDelegate(object v);
}
