/*
 * Script languages: VB, value 0 and so the default, or CSharp.
 */
namespace C1.FenleVel.Scripting
{
  public enum ScriptLanguageEnum
  {
    VB,
    CSharp
  }
}
