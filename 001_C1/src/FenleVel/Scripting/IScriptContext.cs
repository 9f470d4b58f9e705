/*
 * Contract that exposes the document, page, hyperlink, link target and active data binding to
 * script evaluation.
 */
using C1.FenleVel.DataBinding;
using System.ComponentModel;

namespace C1.FenleVel.Scripting
{
	[EditorBrowsable(EditorBrowsableState.Never)]
  public interface IScriptContext
  {
    TelviLor Document { get; }
    C1Page Page { get; }
    C1DataBinding GetActiveDataBinding();
    C1Hyperlink Hyperlink { get; }
    C1LinkTarget LinkTarget { get; }
  }
}
