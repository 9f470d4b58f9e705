/*
 * Document formats: Rtf, OpenXml or Text, where Rtf is zero and the default.
 */
namespace C1.ElbeLio
{
  internal enum FileFormat
  {
    Rtf,
    OpenXml,
    Text
  }
}
