using System;
using System.ComponentModel;

namespace C1.FenleVel.DataBinding
{
	/// <summary>
	/// Internal interface of data handlers
  ///	Data handlers provide interface to different data sources
  ///	to obtain values from the underliable data source using
  ///	different datasource specific logic
  ///	
	/// </summary>
  [EditorBrowsable(EditorBrowsableState.Never)]
  public interface IDataHandler : C1.FenleVel.Scripting.IScriptContext, IDisposable
	{
    /// <summary>
    /// Initialize data handler before data enumeration.
    /// </summary>
    void BeginDataEnumeration();

    /// <summary>
    /// Deinitialize data handler after data enumeration.
    /// </summary>
    void EndDataEnumeration();

    /// <summary>
    /// First record in enumeration.
    /// </summary>
    void First();

    /// <summary>
    /// Move to next record in enumeration.
    /// </summary>
    /// <returns>Returns true if dataenumeration is not terminated else false</returns>
    bool MoveNext();

    /// <summary>
    /// Initialize data handler before group enumeration.
    /// </summary>
    void BeginGroupEnumeration();

    /// <summary>
    /// Deinitialize data handler after group enumeration.
    /// </summary>
    void EndGroupEnumeration();

    /// <summary>
    /// First record in group enumeration.
    /// </summary>
    void GroupFirst();

    /// <summary>
    /// Move to next record in group enumeration.
    /// </summary>
    /// <returns>Returns true if group enumeration is not terminated else false</returns>
    bool GroupMoveNext();

    /// <summary>
    /// Get value from underliable data handler
    /// </summary>
    /// <param name="fieldName">Name of the field</param>
    /// <returns>Value of the filed</returns>
    object GetValue(string fieldName);

    /// <summary>
    /// Takes the owning binding and returns another handler. Because the result is an IDataHandler,
    /// it is also IDisposable.
    /// </summary>
    IDataHandler CreateGroupDataHandler(C1DataBinding owner);
    void GetFields(FieldCollection fields);

    /// <summary>
    /// Gets value which represents the data position this object
    /// </summary>
    DataHandlerPosition GetPosition();

    /// <summary>
    /// Sets position
    /// </summary>
    void SetPosition(DataHandlerPosition position);

    /// <summary>
    /// Lets callers test for the last record without calling MoveNext and advancing past it.
    /// </summary>
    bool IsOnLastRecord();

    /// <summary>
    /// Defining DataBinding object
    /// </summary>
    C1DataBinding Owner { get;}
    bool DataEnumerationStarted { get;}
    /// <summary>
    /// An int, so rows beyond int.MaxValue cannot be numbered.
    /// </summary>
    int RowNumber { get; }
  }
}
