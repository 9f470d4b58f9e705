/*
 * Kinds of RTF tokens, stored as a byte; Unknown is zero.
 */
namespace C1.ElbeLio
{
  internal enum RtfElementType : byte
  {
    Unknown,
    NewLine,
    Semicolon,
    OrdinaryGroup,
    SpecificGroup,
    NameAttribure,
    NumberAttribure,
    TextAttribute,
    UnicodeText
  }
}
