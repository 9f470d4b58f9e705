/*
 * Data handler that adds a DataSet and field lookup by name to IDataHandler.
 */
using System;
using System.ComponentModel;

namespace C1.FenleVel.DataBinding
{
	[EditorBrowsable(EditorBrowsableState.Never)]
  public interface IDBDataHandler : IDataHandler, C1.FenleVel.Scripting.IScriptContext, IDisposable 
  {
    DataSet DataSet { get;}
    object GetFieldValue(string fieldName);
  }
}
