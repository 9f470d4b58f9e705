/*
 * Contract for objects that supply the document, a parent binding and a location.
 */
namespace C1.FenleVel.DataBinding
{
  internal interface IDataBindingOwner
  {
    TelviLor GetDocument();
    C1DataBinding GetParentDataBinding(C1DataBinding child);
    IDocumentLocation GetDocumentLocation();
  }
}
